/*
 * Gives the schedule item table CSP for all four privileges through the basic base class, exposing
 * one shared Instance.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class ScheduleItemTablePrivileges : BasicTablePrivilegesBase
    {
        public ScheduleItemTablePrivileges()
            : base(ScheduleItemEntity.Instance, Privileges.CSP, Privileges.CSP, Privileges.CSP, Privileges.CSP)
        { }
        public static ScheduleItemTablePrivileges Instance => instance;
        private static readonly ScheduleItemTablePrivileges instance = new ScheduleItemTablePrivileges();
    }
}
