using System.ComponentModel;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
	/// <summary>
	/// Contains settings related to the manage clients setup screen.
	/// </summary>
	public class ManageClientsLinkInfo
	{
		/// <summary>
		/// Every nested link info starts non-null, so callers can read its members without a null
		/// check.
		/// </summary>
		public ManageClientsLinkInfo()
		{
			ClientLinkInfo = new ClientViewLinkInfo();
			ContactLinkInfo = new ContactViewLinkInfo();
			InteractionLinkInfo = new InteractionViewLinkInfo();
			FileTransferLinkInfo = new FileTransferLinkInfo();
		}

		/// <summary>
		/// Gets or sets the selected tab index for the tab control in the Manage Clients view.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedTabIndex { get; set; }

        /// <summary>
        /// Gets or sets the client view link info to use.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ClientViewLinkInfo ClientLinkInfo { get; set; }

        /// <summary>
        /// Gets or sets the contact lookup view link info.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContactViewLinkInfo ContactLinkInfo { get; set; }

        /// <summary>
        /// Gets or sets the interaction view link info.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public InteractionViewLinkInfo InteractionLinkInfo { get; set; }

        /// <summary>
        /// Hidden from designer serialization like the other settings, so the designer never writes
        /// this object into generated code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    public FileTransferLinkInfo FileTransferLinkInfo { get; set; }
  }
}
