/*
 * Sets firm date table privileges with CSP first and CSP_Actions_EditPeriod in the remaining three
 * slots, exposing one shared Instance.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class FirmDateTablePrivileges : BasicTablePrivilegesBase
    {
        public FirmDateTablePrivileges()
            : base(FirmDateEntity.Instance, Privileges.CSP, Privileges.CSP_Actions_EditPeriod, Privileges.CSP_Actions_EditPeriod, Privileges.CSP_Actions_EditPeriod)
        { }
        public static FirmDateTablePrivileges Instance => instance;
        private static readonly FirmDateTablePrivileges instance = new FirmDateTablePrivileges();
    }
}
