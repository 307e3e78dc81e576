namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Kinds of event. The numbers are explicit and run from 1 to 19, so a new event type must take
    /// the next free number.
    /// </summary>
    public enum EventType
    {
        PropertyChanged = 1,
        DateIsNearing = 2,
        DateHasBeenReached = 3,
        DateExceeded = 4,
        SendEmail = 5,
        Ready = 6,
        Extended = 7,
        Refresh = 8,
        Received = 9,
        TimeEarned = 10,
        TimeUsed = 11,
        TimeLost = 12,
        Reminder = 13,
        Entered = 14,
        Completed = 15,
        ValueExceeded = 16,
        Registered = 17,
        Signed = 18,
        Downloaded = 19,
        IncomingContact = 20,
        ScheduleItemActivity = 21,
        ScheduledBenefit_Scheduled = 22,
        CompleteSetEventType = 23,
        StaffBenefitAdjusted = 24,
        StaffBenefitAdjustedInjuryOrCompTimeEarned = 25,
        StaffBenefitAdjustedInjuryOrCompTimeUsed = 26,
        UpdateSetEventType = 27,
        Benefit_Request_Entered = 28,
        Benefit_Time_Earned_Entered = 29,
        Benefit_Time_Lost = 30,
        Benefit_Time_Used = 31,
        Client_AR_Limit_Exceeded = 32,
        Data_Transfer_Signed = 33,
        File_Available = 34,
        File_Downloaded = 35,
        File_Transfer_Completed = 36,
        Notification = 37,
        Phone_Message = 38,
        Portal_Registered = 39,
        Project_Was_Extended = 40,
        Schedule_Item_Is_Completed = 41,
        Task_Is_Ready = 42,
    }
}
