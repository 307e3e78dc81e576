/*
 * Sets staff level table privileges with CSP first and CSP_Setup_Groupings in the other three
 * slots of the basic base class.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class StaffLevelTablePrivileges : BasicTablePrivilegesBase
    {
        public StaffLevelTablePrivileges()
            : base(StaffLevelEntity.Instance, Privileges.CSP, Privileges.CSP_Setup_Groupings, Privileges.CSP_Setup_Groupings, Privileges.CSP_Setup_Groupings)
        { }
        public static StaffLevelTablePrivileges Instance => instance;
        private static readonly StaffLevelTablePrivileges instance = new StaffLevelTablePrivileges();
    }
}
