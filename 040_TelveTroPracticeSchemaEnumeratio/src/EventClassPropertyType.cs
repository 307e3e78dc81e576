namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Properties whose changes can raise events. The numbers are explicit, so a new property must
    /// take the next free number. The UTC dates have their own numbers, separate from the local
    /// dates.
    /// </summary>
    public enum EventClassPropertyType
    {
        Active = 1,
        DueDate = 2,
        AssignedStaff = 3,
        ResponsibleStaff = 4,
        ReceivedDate = 5,
        TargetStartDate = 6,
        TargetCompleteDate = 7,
        ActualStartDate = 8,
        ActualCompleteDate = 9,
        TrackingDescription = 10,
        Hours = 11,
        TargetStartDateUtc = 12,
        TargetCompleteDateUtc = 13,
        Status = 14,
        AR = 15,
        WIP = 16,
        Benefit_Status = Status,
        Benefit_Type_Entered = Hours,
        Client_AR_Limit_Exceeded = AR,
        Client_WIP_Limit_Exceeded = WIP,
        Project_Assigned_Staff_Changed = AssignedStaff,
        Project_Due_Date_Changed = DueDate,
        Project_Info_Received_Changed = ReceivedDate,
        Schedule_Item_Complete_Date = TargetCompleteDate,
        Schedule_Item_Start_Date = TargetStartDate,
        Task_Assigned_Staff_Changed = AssignedStaff,
    }
}
