/*
 * Places a ContactSetupControl under a fixed toolbar whose label tool serves as a header, and
 * exposes the inner control and the header caption.
 */
namespace TelveTro.Practice.Presentation.Setup
{
	using System.ComponentModel;

	using Resources;

	public partial class ContactSetupControlWithHeader : System.Windows.Forms.UserControl
	{
		public ContactSetupControlWithHeader()
		{
			InitializeComponent();
		}

		#region Properties

		internal ContactSetupControl ContactSetupControl
		{
			get
			{
				return _contactSetupControl;
			}
		}

		/// <summary>
		/// Hidden keeps the designer from saving the caption. The caption is read and written on
		/// the tool named "contactHeader" in the toolbar manager.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal string ContactHeaderText
		{
			get
			{
				return _toolbarsManager.Tools["contactHeader"].SharedProps.Caption;
			}
			set
			{
				_toolbarsManager.Tools["contactHeader"].SharedProps.Caption = value;
			}
		}

		#endregion

	}
}
