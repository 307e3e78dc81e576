using TelveTro.Common.Portlets.Configuration;
using TelveTro.Common.Portlets.Templates;
using TelveTro.Common.Security;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.ReportViewer;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Infolets.ReportBased
{
    public class ReportBasedPortletTemplate : CustomPortletTemplateBase, ICustomPortletTemplate
    {
        /// <summary>
        /// The same caption appears in the Portlet attribute on ReportBasedPortlet, so the two must
        /// be changed together.
        /// </summary>
        public const string PortletCaptionText = "<<<Report-Based Portlet>>>";
        #region Member Variables & Properties

        public string Description
        {
            get { return Strings.ReportBasedPortletConfigurationText; }
        }
        public string PortletFullTypeName
        {
            get { return typeof(ReportBasedPortlet).FullName; }
        }
        #endregion
        protected override ICustomPortletConfiguration CreateConfiguration()
        {
            return new ReportBasedPortletConfiguration();
        }
        #region IPortletTemplateComponent Members

        /// <summary>
        /// The template is available only when the user holds the view privilege and at least one
        /// standard layout exists to base a report on. A false result shows the template as
        /// disabled rather than hiding it.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                // If the user does not have privilege to view the portlet, show the 
                // portlet template in the gallery as disabled. Do not hide it.
                if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_View_HomeDash_CustPort_ReportView))
                {
                    // Check so see if we have any standard layouts that the user can use as a basis
                    ReportGUIPresenter reportPresenter = new ReportGUIPresenter();
                    // Loading the layouts here queries the data on every check of this property.
                    reportPresenter.LoadStandardLayoutsAndOptions(ReportType.Standard, true);
                    return reportPresenter.ReportDefinitionTable.Rows.Count > 0;
                }
                return false;
            }
        }
        public string PortletInternalDisplayName
        {
            get { return PortletCaptionText; }
        }
        #endregion
    }
}
