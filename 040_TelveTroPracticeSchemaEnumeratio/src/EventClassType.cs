namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Kinds of record that can raise events. ScheduleItem, EducationCourse, LedgerEntry and
    /// SheetEntry come after the specific schedule types.
    /// </summary>
    public enum EventClassType
    {
        Quota_AR = Client,
        Client = 1,
        Client_AR_Limit_Exceeded = Client,
        Engagement = 2,
        Invoice = 3,
        ProjectReminder = Project,
        Project_Assigned_Staff_Changed = Project,
        Project = 4,
        Complete = ProjectTask,
        ProjectTaskReminder = ProjectTask,
        ProjectTask = 5,
        Task_Assigned_Staff_Changed = ProjectTask,
        Timer = 6,
        InteractionPhoneMessage = Interaction,
        Notification_Options_Changed = Interaction,
        Interaction = 7,
        StaffBenefit = Benefit,
        Benefit_Record_Changed = Benefit,
        Benefit = 8,
        Meeting = 9,
        MeetingReminder = Meeting,
        ToDo = 10,
        ToDoReminder = ToDo,
        ScheduledPhoneCall = 11,
        PhoneCallReminder = ScheduledPhoneCall,
        ScheduleItemAssigned = ScheduledBenefit,
        ScheduledBenefit = 12,
        Benefit_Change_Request_Entered = ScheduledBenefit,
        ScheduledBenefitReminder = ScheduledBenefit,
        ScheduleItemCompleted = ScheduleItem,
        ScheduleItemNotCompleted = ScheduleItem,
        ScheduleItemNotStarted = ScheduleItem,

        ScheduleItem = 13,
        ScheduleItemType = ScheduleItem,
        Schedule_Item_Date_Entered = ScheduleItem,

        EducationCourse = 14,
        CpeCourseReminder = EducationCourse,

        LedgerEntry = 15,

        SheetEntry = 16,
        Portal_User_Changed = File_Transfer,
        File_Transfer = 17,
        Quota_WIP = Client_WIP_Limit_Exceeded,
        Client_WIP_Limit_Exceeded = 31,
    }
}
