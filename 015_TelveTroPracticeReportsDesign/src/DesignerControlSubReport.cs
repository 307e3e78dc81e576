/*
 * Lets the designer's property grid toggle whether a SubReport can grow or shrink, writing both
 * flags straight to the wrapped SubReport.
 */
using System.ComponentModel;
using TelveTro.Practice.Reports.CustomLayout;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.Design
{
    internal class DesignerControlSubReport : DesignerControl
    {
        /// <summary>
        /// Typed reference to the SubReport passed to the base class, kept for direct access to its
        /// sizing flags.
        /// </summary>
        private readonly SubReport _arSubReport;

        internal DesignerControlSubReport(SubReport arSubReport, ReportControl csSubReport, LayoutDesigner layoutDesigner)
            : base(arSubReport, csSubReport, layoutDesigner)
        {
            _arSubReport = arSubReport;
        }

        /// <summary>
        /// Both flags default to true, so the grid shows them in bold only after the user turns one
        /// off.
        /// </summary>
        [DefaultValue(true)]
        [DesignCategory("Category_Behavior")]
        [DesignDescription("Description_Behavior_CanGrow_Control")]
        [DesignDisplayName("DisplayName_CanGrow")]
        public bool CanGrow
        {
            get { return _arSubReport.CanGrow; }
            set { _arSubReport.CanGrow = value; }
        }

        [DefaultValue(true)]
        [DesignCategory("Category_Behavior")]
        [DesignDescription("Description_Behavior_CanShrink_Control")]
        [DesignDisplayName("DisplayName_CanShrink")]
        public bool CanShrink
        {
            get { return _arSubReport.CanShrink; }
            set { _arSubReport.CanShrink = value; }
        }
    }
}
