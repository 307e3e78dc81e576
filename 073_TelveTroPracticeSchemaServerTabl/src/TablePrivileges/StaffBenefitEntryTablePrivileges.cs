/*
 * Gives the staff benefit entry table CSP in all four privilege slots through the basic base
 * class, exposing one shared Instance.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class StaffBenefitEntryTablePrivileges : BasicTablePrivilegesBase
    {
        public StaffBenefitEntryTablePrivileges()
            : base(StaffBenefitEntryEntity.Instance, Privileges.CSP, Privileges.CSP, Privileges.CSP, Privileges.CSP)
        { }
        public static StaffBenefitEntryTablePrivileges Instance => instance;
        private static readonly StaffBenefitEntryTablePrivileges instance = new StaffBenefitEntryTablePrivileges();
    }
}
