/*
 * Binds the Staff_Locator_Status table to the behaviour inherited from DescriptionTableModule and
 * adds nothing of its own.
 */
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules {
	public class StaffLocatorStatus : DescriptionTableModule {
		#region Constructors
		public StaffLocatorStatus(DataSet data, IDataService dataService) : base(data, "Staff_Locator_Status", dataService) {
			// intentionally left blank
		}
		#endregion
	}
}
