/*
 * Keys identifying a scheduled item, its optional entry and staff member.
 */
namespace TelveTro.Practice.Core.Facade
{
    public interface IScheduleItemKeyModel
    {
        int? ScheduleEntryKey { get; set; }
        int ScheduleItemKey { get; set; }
        int StaffKey { get; set; }
    }
}
