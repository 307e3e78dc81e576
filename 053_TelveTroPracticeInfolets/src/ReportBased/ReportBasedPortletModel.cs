/*
 * Model for a report-based portlet. It exposes the chosen report definition key and the
 * dashboard-context flag as fields read from the data source. An unset key reads as -1 and an
 * unset flag reads as true.
 */
using TelveTro.Common.Models;
using TelveTro.Common.Portlets.Models;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets.ReportBased
{
	class ReportBasedPortletModel : CustomPortletModel
	{

		public int ReportDefinitionKey
		{
			get
			{
				return GetValue_Int(ReportBasedPortletEntity.ReportDefinitionKey, -1, FieldLocation.DataSource);
			}
			set { SetValue_Int(ReportBasedPortletEntity.ReportDefinitionKey, value); }
		}

		public bool FilterByDashboardContext
		{
			get { return GetValue_Bool(ReportBasedPortletEntity.FilterByDashboardContext, true, FieldLocation.DataSource); }
			set { SetValue_Bool(ReportBasedPortletEntity.FilterByDashboardContext, value); }
		}
	}
}
