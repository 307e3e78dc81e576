/*
 * Gives the schedule item assignment table CSP in all four privilege slots of the basic base class
 * and exposes one shared Instance.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class ScheduleItemAssignmentTablePrivileges : BasicTablePrivilegesBase
    {
        public ScheduleItemAssignmentTablePrivileges()
            : base(ScheduleItemAssignmentEntity.Instance, Privileges.CSP, Privileges.CSP, Privileges.CSP, Privileges.CSP)
        { }
        public static ScheduleItemAssignmentTablePrivileges Instance => instance;
        private static readonly ScheduleItemAssignmentTablePrivileges instance = new ScheduleItemAssignmentTablePrivileges();
    }
}
