/*
 * Sets staff benefit table privileges with CSP first and CSP_Setup in the remaining three slots,
 * exposing one shared Instance.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class StaffBenefitTablePrivileges : BasicTablePrivilegesBase
    {
        public StaffBenefitTablePrivileges()
            : base(StaffBenefitEntity.Instance, Privileges.CSP, Privileges.CSP_Setup, Privileges.CSP_Setup, Privileges.CSP_Setup)
        { }
        public static StaffBenefitTablePrivileges Instance => instance;
        private static readonly StaffBenefitTablePrivileges instance = new StaffBenefitTablePrivileges();
    }
}
