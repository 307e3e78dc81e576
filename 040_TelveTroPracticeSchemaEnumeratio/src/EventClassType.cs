/*
 * Event classes numbered 1 to 17 plus 31, most with aliases; e.g. Complete and ProjectTaskReminder
 * equal ProjectTask (5).
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum EventClassType
    {
        Client = 1,
        /// <summary>
        /// Client_AR_Limit_Exceeded and Quota_AR both read as Client, value 1.
        /// </summary>
        Client_AR_Limit_Exceeded = Client,
        Quota_AR = Client,
        Engagement = 2,
        Invoice = 3,
        Project = 4,
        ProjectReminder = Project,
        Project_Assigned_Staff_Changed = Project,
        ProjectTask = 5,
        Task_Assigned_Staff_Changed = ProjectTask,
        Complete = ProjectTask,
        ProjectTaskReminder = ProjectTask,
        Timer = 6,
        Interaction = 7,
        InteractionPhoneMessage = Interaction,
        /// <summary>
        /// Notification_Options_Changed equals Interaction (7), as does InteractionPhoneMessage.
        /// </summary>
        Notification_Options_Changed = Interaction,
        Benefit = 8,
        StaffBenefit = Benefit,
        Benefit_Record_Changed = Benefit,
        Meeting = 9,
        MeetingReminder = Meeting,
        ToDo = 10,
        ToDoReminder = ToDo,
        ScheduledPhoneCall = 11,
        PhoneCallReminder = ScheduledPhoneCall,
        ScheduledBenefit = 12,
        Benefit_Change_Request_Entered = ScheduledBenefit,
        ScheduledBenefitReminder = ScheduledBenefit,
        /// <summary>
        /// ScheduleItemAssigned is 12, an alias of ScheduledBenefit, not of ScheduleItem at 13.
        /// </summary>
        ScheduleItemAssigned = ScheduledBenefit,

        ScheduleItem = 13,
        ScheduleItemType = ScheduleItem,
        Schedule_Item_Date_Entered = ScheduleItem,
        ScheduleItemCompleted = ScheduleItem,
        ScheduleItemNotCompleted = ScheduleItem,
        ScheduleItemNotStarted = ScheduleItem,

        EducationCourse = 14,
        CpeCourseReminder = EducationCourse,

        LedgerEntry = 15,

        SheetEntry = 16,
        /// <summary>
        /// File_Transfer (17) is the last value in the unbroken run, and Portal_User_Changed shares
        /// it.
        /// </summary>
        File_Transfer = 17,
        Portal_User_Changed = File_Transfer,
        /// <summary>
        /// The jump to 31 leaves 18 through 30 without names; Quota_WIP aliases this value.
        /// </summary>
        Client_WIP_Limit_Exceeded = 31,
        Quota_WIP = Client_WIP_Limit_Exceeded,
    }
}
