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
        InteractionPhoneMessage = Interaction,
        Quota_AR = Client,
        Quota_WIP = Client_WIP_Limit_Exceeded,
        Complete = ProjectTask,
        ScheduleItemAssigned = ScheduledBenefit,
        ScheduleItemCompleted = ScheduleItem,
        ScheduleItemNotCompleted = ScheduleItem,
        ScheduleItemNotStarted = ScheduleItem,
        ScheduleItemType = ScheduleItem,
        StaffBenefit = Benefit,
        Benefit_Change_Request_Entered = ScheduledBenefit,
        Benefit_Record_Changed = Benefit,
        Client_AR_Limit_Exceeded = Client,
        Client_WIP_Limit_Exceeded = 31,
        CpeCourseReminder = EducationCourse,
        MeetingReminder = Meeting,
        Notification_Options_Changed = Interaction,
        PhoneCallReminder = ScheduledPhoneCall,
        Portal_User_Changed = File_Transfer,
        ProjectReminder = Project,
        ProjectTaskReminder = ProjectTask,
        Project_Assigned_Staff_Changed = Project,
        Schedule_Item_Date_Entered = ScheduleItem,
        ScheduledBenefitReminder = ScheduledBenefit,
        Task_Assigned_Staff_Changed = ProjectTask,
        ToDoReminder = ToDo,
    }
}
