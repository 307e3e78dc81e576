/*
 * Table privileges for the accruable benefit entity: CSP to view its columns and
 * CSP_Data_Activity_Edit to add, edit or delete rows. Instance returns one eagerly created object.
 */
using TelveTro.Common.DataService;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
	public class AccruableBenefitTablePrivileges : BasicTablePrivilegesBase
	{		
		#region static stuff
		private static readonly AccruableBenefitTablePrivileges instance = new AccruableBenefitTablePrivileges();

		public static AccruableBenefitTablePrivileges Instance
		{
			get { return instance; }
		}
		#endregion static stuff
		public AccruableBenefitTablePrivileges()
			: base(AccruableBenefitEntity.Instance, Privileges.CSP, Privileges.CSP_Data_Activity_Edit, Privileges.CSP_Data_Activity_Edit, Privileges.CSP_Data_Activity_Edit)
		{
			
		}
	}
}
