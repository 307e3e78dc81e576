/*
 * Defines enums for Outlook item kinds, schedule item date kinds fixed at 0 and 1, and description
 * formats.
 */
namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    public enum OutlookDataType
    {
        Appointment,
        Task
    }

    public enum ScheduleItemDateType
    {
        Target = 0,
        Schedule = 1,
    }

    public enum ScheduleItemDescriptionFormatType
    {
        Client,
        Item
    }
}
