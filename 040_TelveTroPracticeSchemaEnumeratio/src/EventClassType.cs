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
        Benefit_Change_Request_Entered = 28,
        Benefit_Record_Changed = 29,
        Client_AR_Limit_Exceeded = 30,
        Client_WIP_Limit_Exceeded = 31,
        CpeCourseReminder = 32,
        MeetingReminder = 33,
        Notification_Options_Changed = 34,
        PhoneCallReminder = 35,
        Portal_User_Changed = 36,
        ProjectReminder = 37,
        ProjectTaskReminder = 38,
        Project_Assigned_Staff_Changed = 39,
        Schedule_Item_Date_Entered = 40,
        ScheduledBenefitReminder = 41,
        Task_Assigned_Staff_Changed = 42,
        ToDoReminder = 43,
    }
}
