/*
 * Defines the designer sections for page sections, with a page-header subclass that adds a setting
 * for which pages it prints on. Unlike the other section properties, that setting is kept on the
 * custom ReportSection rather than on the page header object.
 */
using System.ComponentModel;
using TelveTro.Practice.Reports.CustomLayout;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.Design
{
    internal class DesignerSectionPageSection : DesignerSection
    {
        /// <summary>
        /// Adds no properties of its own; it only passes any page Section on to DesignerSection.
        /// </summary>
        internal DesignerSectionPageSection(Section arPageSection, ReportSection csPageSection, LayoutDesigner layoutDesigner)
            : base(arPageSection, csPageSection, layoutDesigner)
        {
        }
    }

    internal class DesignerSectionPageHeader : DesignerSectionPageSection
    {
        /// <summary>
        /// The custom section, not the PageHeader, holds PageHeaderPrintOnPages, so the property
        /// needs this reference.
        /// </summary>
        private readonly ReportSection _csPageHeader;

        internal DesignerSectionPageHeader(PageHeader arPageHeader, ReportSection csPageHeader, LayoutDesigner layoutDesigner)
            : base(arPageHeader, csPageHeader, layoutDesigner)
        {
            _csPageHeader = csPageHeader;
        }

        [DefaultValue(PageHeaderPrintOnPages.AllPages)]
        [DesignCategory("Category_Behavior")]
        [DesignDescription("Description_Behavior_PrintOnPages_PageHeader")]
        [DesignDisplayName("DisplayName_PrintOnPages")]
        public PageHeaderPrintOnPages PageHeaderPrintOnPages
        {
            get { return _csPageHeader.PageHeaderPrintOnPages; }
            // Writes only the ReportSection; the PageHeader passed to the constructor is not
            // changed by this property.
            set { _csPageHeader.PageHeaderPrintOnPages = value; }
        }
    }
}
