/*
 * Sets staff target range table privileges with CSP first and CSP_Data_Staff_Targets_Edit in the
 * other three slots of the basic base class.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class StaffTargetRangeTablePrivileges : BasicTablePrivilegesBase
    {
        public StaffTargetRangeTablePrivileges()
            : base(StaffTargetRangeEntity.Instance, Privileges.CSP, Privileges.CSP_Data_Staff_Targets_Edit, Privileges.CSP_Data_Staff_Targets_Edit, Privileges.CSP_Data_Staff_Targets_Edit)
        { }
        public static StaffTargetRangeTablePrivileges Instance => instance;
        private static readonly StaffTargetRangeTablePrivileges instance = new StaffTargetRangeTablePrivileges();
    }
}
