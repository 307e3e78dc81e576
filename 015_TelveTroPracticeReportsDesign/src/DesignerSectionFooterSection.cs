/*
 * Lets one designer class present either a group footer or the report footer in the property grid.
 * Each constructor wraps its footer in a small private adapter implementing IFooterSection. The
 * three public properties forward through that adapter, so they work the same whichever footer
 * type was given. Values are read from and written to the wrapped footer object at once.
 */
using System.ComponentModel;
using TelveTro.Practice.Reports.CustomLayout;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.Design
{
    internal class DesignerSectionFooterSection : DesignerSection
    {
        /// <summary>
        /// Set once by whichever constructor runs, so it is never null after construction and
        /// always matches the footer type given.
        /// </summary>
        private readonly IFooterSection _footerSection;

        internal DesignerSectionFooterSection(GroupFooter arGroupFooter, ReportSection csGroupFooter, LayoutDesigner layoutDesigner)
            : base(arGroupFooter, csGroupFooter, layoutDesigner)
        {
            // The GroupFooter also goes to the base class; the adapter only forwards the three
            // footer settings.
            _footerSection = new GroupFooterSection(arGroupFooter);
        }

        internal DesignerSectionFooterSection(ReportFooter arReportFooter, ReportSection csReportFooter, LayoutDesigner layoutDesigner)
            : base(arReportFooter, csReportFooter, layoutDesigner)
        {
            // Same forwarding as the group footer constructor, but for the report footer.
            _footerSection = new ReportFooterSection(arReportFooter);
        }

        [DefaultValue(false)]
        [DesignCategory("Category_Behavior")]
        [DesignDescription("Description_Behavior_KeepTogether_Section")]
        [DesignDisplayName("DisplayName_KeepTogether")]
        public bool KeepTogether
        {
            get { return _footerSection.KeepTogether; }
            set { _footerSection.KeepTogether = value; }
        }

        [DefaultValue(NewPage.None)]
        [DesignCategory("Category_Behavior")]
        [DesignDescription("Description_Behavior_NewPage_Section")]
        [DesignDisplayName("DisplayName_NewPage")]
        public NewPage NewPage
        {
            get { return _footerSection.NewPage; }
            set { _footerSection.NewPage = value; }
        }

        /// <summary>
        /// Forwarded like the other two properties, so it applies to whichever footer type the
        /// adapter wraps.
        /// </summary>
        [DefaultValue(false)]
        [DesignCategory("Category_Behavior")]
        [DesignDescription("Description_Behavior_PrintAtBottom_SectionFooter")]
        [DesignDisplayName("DisplayName_PrintAtBottom")]
        public bool PrintAtBottom
        {
            get { return _footerSection.PrintAtBottom; }
            set { _footerSection.PrintAtBottom = value; }
        }

        /// <summary>
        /// Forwards each setting unchanged to a GroupFooter.
        /// </summary>
        private class GroupFooterSection : IFooterSection
        {
            private readonly GroupFooter _arGroupFooter;

            internal GroupFooterSection(GroupFooter arGroupFooter)
            {
                _arGroupFooter = arGroupFooter;
            }

            public bool KeepTogether
            {
                get { return _arGroupFooter.KeepTogether; }
                set { _arGroupFooter.KeepTogether = value; }
            }

            public NewPage NewPage
            {
                get { return _arGroupFooter.NewPage; }
                set { _arGroupFooter.NewPage = value; }
            }

            public bool PrintAtBottom
            {
                get { return _arGroupFooter.PrintAtBottom; }
                set { _arGroupFooter.PrintAtBottom = value; }
            }
        }

        /// <summary>
        /// Forwards each setting unchanged to a ReportFooter, mirroring GroupFooterSection member
        /// for member.
        /// </summary>
        private class ReportFooterSection : IFooterSection
        {
            private readonly ReportFooter _arReportFooter;

            internal ReportFooterSection(ReportFooter arReportFooter)
            {
                _arReportFooter = arReportFooter;
            }

            public bool KeepTogether
            {
                get { return _arReportFooter.KeepTogether; }
                set { _arReportFooter.KeepTogether = value; }
            }

            public NewPage NewPage
            {
                get { return _arReportFooter.NewPage; }
                set { _arReportFooter.NewPage = value; }
            }

            public bool PrintAtBottom
            {
                get { return _arReportFooter.PrintAtBottom; }
                set { _arReportFooter.PrintAtBottom = value; }
            }
        }

        /// <summary>
        /// The three settings both footer adapters provide, which lets the outer properties avoid
        /// type checks.
        /// </summary>
        private interface IFooterSection
        {
            bool KeepTogether { get; set; }
            NewPage NewPage { get; set; }
            bool PrintAtBottom { get; set; }
        }
    }
}
