namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Kinds of record that can raise events. ScheduleItem, EducationCourse, LedgerEntry and
    /// SheetEntry come after the specific schedule types.
    /// </summary>
    public enum EventClassType
    {
        Client = 1,
        Engagement = 2,
        Invoice = 3,
        Project = 4,
        ProjectTask = 5,
        Timer = 6,
        Interaction = 7,
        Benefit = 8,
        Meeting = 9,
        ToDo = 10,
        ScheduledPhoneCall = 11,
        ScheduledBenefit = 12,

        ScheduleItem = 13,

        EducationCourse = 14,

        LedgerEntry = 15,

        SheetEntry = 16,
        File_Transfer = 17,
        InteractionPhoneMessage = 18,
        Quota_AR = 19,
        Quota_WIP = 20,
        Complete = 21,
        ScheduleItemAssigned = 22,
        ScheduleItemCompleted = 23,
        ScheduleItemNotCompleted = 24,
        ScheduleItemNotStarted = 25,
        ScheduleItemType = 26,
        StaffBenefit = 27,
    }
}
