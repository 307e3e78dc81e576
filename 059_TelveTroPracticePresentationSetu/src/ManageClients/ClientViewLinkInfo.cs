/*
 * Holds a grid link-info object and an interaction link-info object, both created in the
 * constructor so neither property starts as null.
 */
using System.ComponentModel;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
    public class ClientViewLinkInfo
    {
        public ClientViewLinkInfo()
        {
            ClientGridLinkInfo = new GridLinkInfo();
            InteractionLinkInfo = new InteractionViewLinkInfo();
        }

        /// <summary>
        /// Hidden stops the Windows Forms designer from writing this property into generated code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridLinkInfo ClientGridLinkInfo { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public InteractionViewLinkInfo InteractionLinkInfo { get; set; }
    }
}
