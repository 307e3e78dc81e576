/*
 * Pairs a grid link-info object with an interaction link-info object, and the constructor fills
 * both so callers can use them without a null check.
 */
using System.ComponentModel;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
    public class ContactViewLinkInfo
    {
        public ContactViewLinkInfo()
        {
            ContactGridLinkInfo = new GridLinkInfo();
            InteractionLinkInfo = new InteractionViewLinkInfo();
        }

        /// <summary>
        /// Hidden keeps this property out of designer-generated code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridLinkInfo ContactGridLinkInfo { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public InteractionViewLinkInfo InteractionLinkInfo { get; set; }
    }
}
