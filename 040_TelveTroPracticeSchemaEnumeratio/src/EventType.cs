namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Kinds of event. The numbers are explicit and run from 1 to 19, so a new event type must take
    /// the next free number.
    /// </summary>
    public enum EventType
    {
        UpdateSetEventType = PropertyChanged,
        PropertyChanged = 1,
        Notification = PropertyChanged,
        DateIsNearing = 2,
        DateHasBeenReached = 3,
        DateExceeded = 4,
        SendEmail = 5,
        File_Available = Ready,
        Task_Is_Ready = Ready,
        Ready = 6,
        Project_Was_Extended = Extended,
        Extended = 7,
        Refresh = 8,
        IncomingContact = Received,
        Received = 9,
        Phone_Message = Received,
        StaffBenefitAdjustedInjuryOrCompTimeEarned = TimeEarned,
        TimeEarned = 10,
        Benefit_Time_Earned_Entered = TimeEarned,
        StaffBenefitAdjustedInjuryOrCompTimeUsed = TimeUsed,
        TimeUsed = 11,
        Benefit_Time_Used = TimeUsed,
        TimeLost = 12,
        StaffBenefitAdjusted = TimeLost,
        Benefit_Time_Lost = TimeLost,
        Reminder = 13,
        ScheduledBenefit_Scheduled = Entered,
        Benefit_Request_Entered = Entered,
        Entered = 14,
        ScheduleItemActivity = Completed,
        CompleteSetEventType = Completed,
        Completed = 15,
        File_Transfer_Completed = Completed,
        Schedule_Item_Is_Completed = Completed,
        ValueExceeded = 16,
        Client_AR_Limit_Exceeded = ValueExceeded,
        Registered = 17,
        Portal_Registered = Registered,
        Data_Transfer_Signed = Signed,
        Signed = 18,
        Downloaded = 19,
        File_Downloaded = Downloaded,
    }
}
