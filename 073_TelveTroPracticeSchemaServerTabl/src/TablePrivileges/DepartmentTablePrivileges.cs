/*
 * Gives the department table CSP as its first privilege and CSP_Setup_Groupings for the other
 * three, exposing one shared Instance.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class DepartmentTablePrivileges : BasicTablePrivilegesBase
    {
        public DepartmentTablePrivileges()
            : base(DepartmentEntity.Instance, Privileges.CSP, Privileges.CSP_Setup_Groupings, Privileges.CSP_Setup_Groupings, Privileges.CSP_Setup_Groupings)
        { }
        public static DepartmentTablePrivileges Instance => instance;
        private static readonly DepartmentTablePrivileges instance = new DepartmentTablePrivileges();
    }
}
