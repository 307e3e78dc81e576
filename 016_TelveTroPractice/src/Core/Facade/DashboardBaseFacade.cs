using System;
using System.Data;
using TelveTro.Common;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Core.Facade
{
	/// <summary>
	/// Class container methods that are still needed by data sharing client WCF service.
	/// </summary>
	public class DashboardBaseFacade : SetupFacade
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public DashboardBaseFacade()
		{
			DataService = ServiceManager.CurrentDataService;
		}

		/// <summary>
		/// Get the current user name in the format of fist last name.
		/// </summary>
		/// <returns>The current user's name.</returns>
		public string GetCurrentUserName()
		{
			// The lookup uses the signed-in staff key from the current authorization.
			var ds = DataService.GetByKey("Staff", "staff_KEY", ServiceManager.CurrentAuthorization.StaffKey);
			var staffTable = ds.Tables["Staff"];
			// Zero rows or more than one row both count as an unusable identity, rather than
			// picking a row.
			if (staffTable.Rows.Count != 1) throw new Exception("Invalid Current User.");

			// The name order comes from the resource format, not from this code.
			return StringFormatter.Format(FacadeStrings.DashboardBaseFacade_FirstLastName, staffTable.Rows[0].Field<string>("first_name"),
				staffTable.Rows[0].Field<string>("last_name"));
		}
	}
}
