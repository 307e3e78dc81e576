/*
 * Declares table privileges for the benefit entity by passing its Instance and four privileges to
 * the basic base class, with CSP_Data_Activity_Edit filling the last three slots.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class BenefitTablePrivileges : BasicTablePrivilegesBase
    {
        public BenefitTablePrivileges()
            : base(BenefitEntity.Instance, Privileges.CSP, Privileges.CSP_Data_Activity_Edit, Privileges.CSP_Data_Activity_Edit, Privileges.CSP_Data_Activity_Edit)
        { }
        public static BenefitTablePrivileges Instance => instance;
        private static readonly BenefitTablePrivileges instance = new BenefitTablePrivileges();
    }
}
