/*
 * Bundles the interaction grid's link settings, a recent-only flag and the single-line filter
 * data, all hidden from designer serialization.
 */
using System.ComponentModel;
using TelveTro.Common.Controls.Filters;
using TelveTro.Practice.AppCommon;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
    public class InteractionViewLinkInfo
    {
        public InteractionViewLinkInfo()
        {
            InteractionGridLinkInfo = new GridLinkInfo();

            // New instances start with the flag on and a fresh GridLinkInfo, while FilterData
            // starts null.
            LastThirtyDaysOnly = true;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridLinkInfo InteractionGridLinkInfo { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool LastThirtyDaysOnly { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FilterSingleLineData FilterData { get; set; }
    }
}
