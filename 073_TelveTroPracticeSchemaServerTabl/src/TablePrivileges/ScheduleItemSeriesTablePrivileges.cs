/*
 * Sets schedule item series table privileges with CSP in all four slots, the same as the other
 * schedule item tables.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class ScheduleItemSeriesTablePrivileges : BasicTablePrivilegesBase
    {
        public ScheduleItemSeriesTablePrivileges()
            : base(ScheduleItemSeriesEntity.Instance, Privileges.CSP, Privileges.CSP, Privileges.CSP, Privileges.CSP)
        { }
        public static ScheduleItemSeriesTablePrivileges Instance => instance;
        private static readonly ScheduleItemSeriesTablePrivileges instance = new ScheduleItemSeriesTablePrivileges();
    }
}
