/*
 * Properties an event class can watch, numbered 1 to 16, with snake-case names that alias several
 * of them.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum EventClassPropertyType
    {
        Active = 1,
        DueDate = 2,
        Project_Due_Date_Changed = DueDate,
        AssignedStaff = 3,
        Project_Assigned_Staff_Changed = AssignedStaff,
        Task_Assigned_Staff_Changed = AssignedStaff,
        ResponsibleStaff = 4,
        ReceivedDate = 5,
        Project_Info_Received_Changed = ReceivedDate,
        TargetStartDate = 6,
        Schedule_Item_Start_Date = TargetStartDate,
        TargetCompleteDate = 7,
        Schedule_Item_Complete_Date = TargetCompleteDate,
        ActualStartDate = 8,
        ActualCompleteDate = 9,
        TrackingDescription = 10,
        Hours = 11,
        Benefit_Type_Entered = Hours,
        /// <summary>
        /// The Utc variants, 12 and 13, are values separate from TargetStartDate and
        /// TargetCompleteDate.
        /// </summary>
        TargetStartDateUtc = 12,
        TargetCompleteDateUtc = 13,
        Status = 14,
        Benefit_Status = Status,
        /// <summary>
        /// Client_AR_Limit_Exceeded is 15 here but 1 in EventClassType and 16 in EventType, so a
        /// name does not carry one value across enums.
        /// </summary>
        AR = 15,
        Client_AR_Limit_Exceeded = AR,
        WIP = 16,
        Client_WIP_Limit_Exceeded = WIP,
    }
}
