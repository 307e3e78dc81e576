/*
 * Gives the staff locator status table CSP as its first privilege and CSP_Setup_Groupings for the
 * remaining three, exposing one shared Instance.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class StaffLocatorStatusTablePrivileges : BasicTablePrivilegesBase
    {
        public StaffLocatorStatusTablePrivileges()
            : base(StaffLocatorStatusEntity.Instance, Privileges.CSP, Privileges.CSP_Setup_Groupings, Privileges.CSP_Setup_Groupings, Privileges.CSP_Setup_Groupings)
        { }
        public static StaffLocatorStatusTablePrivileges Instance => instance;
        private static readonly StaffLocatorStatusTablePrivileges instance = new StaffLocatorStatusTablePrivileges();
    }
}
