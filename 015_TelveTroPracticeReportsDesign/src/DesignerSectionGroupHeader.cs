/*
 * Exposes a group header's page-break and repeat settings to the designer's property grid. Each
 * property reads and writes the wrapped GroupHeader directly, with defaults that let the grid mark
 * changed values in bold.
 */
using System.ComponentModel;
using TelveTro.Practice.Reports.CustomLayout;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.Design
{
    internal class DesignerSectionGroupHeader : DesignerSection
    {
        /// <summary>
        /// Typed view of the section given to the base class, used only to reach the group header's
        /// own properties.
        /// </summary>
        private readonly GroupHeader _arGroupHeader;

        internal DesignerSectionGroupHeader(GroupHeader arGroupHeader, ReportSection csGroupHeader, LayoutDesigner layoutDesigner)
            : base(arGroupHeader, csGroupHeader, layoutDesigner)
        {
            _arGroupHeader = arGroupHeader;
        }

        [DefaultValue(false)]
        [DesignCategory("Category_Behavior")]
        [DesignDescription("Description_Behavior_KeepTogether_Section")]
        [DesignDisplayName("DisplayName_KeepTogether")]
        public bool KeepTogether
        {
            get { return _arGroupHeader.KeepTogether; }
            set { _arGroupHeader.KeepTogether = value; }
        }

        [DefaultValue(NewPage.None)]
        [DesignCategory("Category_Behavior")]
        [DesignDescription("Description_Behavior_NewPage_Section")]
        [DesignDisplayName("DisplayName_NewPage")]
        public NewPage NewPage
        {
            get { return _arGroupHeader.NewPage; }
            set { _arGroupHeader.NewPage = value; }
        }

        /// <summary>
        /// Forwarded unchanged; the default None marks which setting the grid treats as unchanged.
        /// </summary>
        [DefaultValue(RepeatStyle.None)]
        [DesignCategory("Category_Behavior")]
        [DesignDescription("Description_Behavior_RepeatStyle_SectionHeader")]
        [DesignDisplayName("DisplayName_RepeatStyle")]
        public RepeatStyle RepeatStyle
        {
            get { return _arGroupHeader.RepeatStyle; }
            set { _arGroupHeader.RepeatStyle = value; }
        }
    }
}
