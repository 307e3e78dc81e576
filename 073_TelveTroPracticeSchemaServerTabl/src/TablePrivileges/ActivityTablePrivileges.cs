/*
 * Table privileges for activities, with a separate privilege per operation: CSP_Data_Activity_View
 * for columns, and _Add, _Edit and _Delete for the matching row changes. Instance holds one
 * eagerly built object.
 */
using TelveTro.Common.DataService;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
	public class ActivityTablePrivileges : BasicTablePrivilegesBase
	{		
		#region static stuff
		private static readonly ActivityTablePrivileges instance = new ActivityTablePrivileges();

		public static ActivityTablePrivileges Instance
		{
			get { return instance; }
		}
		#endregion static stuff

		public ActivityTablePrivileges()
			: base(ActivityEntity.Instance, Privileges.CSP_Data_Activity_View, Privileges.CSP_Data_Activity_Add, Privileges.CSP_Data_Activity_Edit, Privileges.CSP_Data_Activity_Delete)
		{
			
		}
	}
}
