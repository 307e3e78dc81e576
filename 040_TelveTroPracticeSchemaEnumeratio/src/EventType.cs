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
        IncomingContact = Received,
        ScheduleItemActivity = Completed,
        ScheduledBenefit_Scheduled = Entered,
        CompleteSetEventType = Completed,
        StaffBenefitAdjusted = TimeLost,
        StaffBenefitAdjustedInjuryOrCompTimeEarned = TimeEarned,
        StaffBenefitAdjustedInjuryOrCompTimeUsed = TimeUsed,
        UpdateSetEventType = PropertyChanged,
        Benefit_Request_Entered = Entered,
        Benefit_Time_Earned_Entered = TimeEarned,
        Benefit_Time_Lost = TimeLost,
        Benefit_Time_Used = TimeUsed,
        Client_AR_Limit_Exceeded = ValueExceeded,
        Data_Transfer_Signed = Signed,
        File_Available = Ready,
        File_Downloaded = Downloaded,
        File_Transfer_Completed = Completed,
        Notification = PropertyChanged,
        Phone_Message = Received,
        Portal_Registered = Registered,
        Project_Was_Extended = Extended,
        Schedule_Item_Is_Completed = Completed,
        Task_Is_Ready = Ready,
    }
}
