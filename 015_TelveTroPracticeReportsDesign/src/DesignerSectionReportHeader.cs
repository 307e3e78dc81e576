/*
 * Exposes a report header section's page-break setting to the layout designer's property grid,
 * forwarding reads and writes directly to the wrapped ActiveReports ReportHeader.
 */
using System.ComponentModel;
using DataDynamics.ActiveReports;
using TelveTro.Practice.Reports.CustomLayout;

namespace TelveTro.Practice.Reports.Design
{
    /// <summary>
    /// Adds to the base section wrapper only the NewPage property.
    /// </summary>
    internal class DesignerSectionReportHeader : DesignerSection
    {
        private readonly ReportHeader _arReportHeader;

        internal DesignerSectionReportHeader(ReportHeader arReportHeader, ReportSection csReportHeader, LayoutDesigner layoutDesigner) : base(arReportHeader, csReportHeader, layoutDesigner)
        {
            _arReportHeader = arReportHeader;
        }

        #region Properties

        /// <summary>
        /// NewPage.None is the value the property grid treats as unchanged; any other value is
        /// written straight to the header section.
        /// </summary>
        [DefaultValue(DataDynamics.ActiveReports.NewPage.None)]
        [DesignCategory("Category_Behavior"), DesignDescription("Description_Behavior_NewPage_Section", null), DesignDisplayName("DisplayName_NewPage")]
        public NewPage NewPage
        {
            get => _arReportHeader.NewPage;
            set => _arReportHeader.NewPage = value;
        }

        #endregion
    }
}
