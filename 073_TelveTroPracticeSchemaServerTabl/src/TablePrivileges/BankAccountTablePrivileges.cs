/*
 * Table privileges for bank accounts. CSP_Setup_BankAcc alone governs viewing columns as well as
 * adding, editing and deleting rows. Instance holds one eagerly built object, though the
 * constructor is public.
 */
using TelveTro.Common.DataService;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
	public class BankAccountTablePrivileges : BasicTablePrivilegesBase
	{		
		#region static stuff
		private static readonly BankAccountTablePrivileges instance = new BankAccountTablePrivileges();

		public static BankAccountTablePrivileges Instance
		{
			get { return instance; }
		}
		#endregion static stuff
		public BankAccountTablePrivileges()
			: base(BankAccountEntity.Instance, Privileges.CSP_Setup_BankAcc, Privileges.CSP_Setup_BankAcc, Privileges.CSP_Setup_BankAcc, Privileges.CSP_Setup_BankAcc)
		{
			
		}
	}
}
