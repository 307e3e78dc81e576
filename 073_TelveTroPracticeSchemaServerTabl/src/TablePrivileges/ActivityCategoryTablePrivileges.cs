/*
 * Table privileges for activity categories. Columns are viewable with CSP, and every change,
 * whether add, edit or delete, needs CSP_Setup_Groupings. Instance returns one eagerly created
 * object.
 */
using TelveTro.Common.DataService;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
	public class ActivityCategoryTablePrivileges : BasicTablePrivilegesBase
	{		
		#region static stuff
		private static readonly ActivityCategoryTablePrivileges instance = new ActivityCategoryTablePrivileges();

		public static ActivityCategoryTablePrivileges Instance
		{
			get { return instance; }
		}
		#endregion static stuff
		public ActivityCategoryTablePrivileges()
			: base(ActivityCategoryEntity.Instance, Privileges.CSP, Privileges.CSP_Setup_Groupings, Privileges.CSP_Setup_Groupings, Privileges.CSP_Setup_Groupings)
		{
			
		}
	}
}
