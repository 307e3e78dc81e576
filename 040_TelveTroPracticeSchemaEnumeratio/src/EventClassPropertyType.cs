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
        WIP = 16
    }
}
