/*
 * Table privileges for benefit factors. Viewing columns needs CSP, and adding, editing and
 * deleting rows all need CSP_Data_Activity_Edit. Instance holds one eagerly built object.
 */
using TelveTro.Common.DataService;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
	public class BenefitFactorTablePrivileges : BasicTablePrivilegesBase
	{		
		#region static stuff
		private static readonly BenefitFactorTablePrivileges instance = new BenefitFactorTablePrivileges();

		public static BenefitFactorTablePrivileges Instance
		{
			get { return instance; }
		}
		#endregion static stuff
		public BenefitFactorTablePrivileges()
			: base(BenefitFactorEntity.Instance, Privileges.CSP, Privileges.CSP_Data_Activity_Edit, Privileges.CSP_Data_Activity_Edit, Privileges.CSP_Data_Activity_Edit)
		{
			
		}
	}
}
