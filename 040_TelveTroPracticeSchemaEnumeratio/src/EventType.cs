/*
 * Event kinds numbered 1 to 19, each with up to four aliases, so many names test equal.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum EventType
    {
        PropertyChanged = 1,
        /// <summary>
        /// Notification and UpdateSetEventType are PropertyChanged (1), so a switch may name only
        /// one of the three.
        /// </summary>
        Notification = PropertyChanged,
        UpdateSetEventType = PropertyChanged,
        DateIsNearing = 2,
        DateHasBeenReached = 3,
        DateExceeded = 4,
        SendEmail = 5,
        Ready = 6,
        File_Available = Ready,
        Task_Is_Ready = Ready,
        Extended = 7,
        Project_Was_Extended = Extended,
        Refresh = 8,
        Received = 9,
        Phone_Message = Received,
        IncomingContact = Received,
        TimeEarned = 10,
        Benefit_Time_Earned_Entered = TimeEarned,
        /// <summary>
        /// TimeEarned, TimeUsed and TimeLost are 10, 11 and 12; StaffBenefitAdjusted aliases
        /// TimeLost, not TimeUsed.
        /// </summary>
        StaffBenefitAdjustedInjuryOrCompTimeEarned = TimeEarned,
        TimeUsed = 11,
        Benefit_Time_Used = TimeUsed,
        StaffBenefitAdjustedInjuryOrCompTimeUsed = TimeUsed,
        TimeLost = 12,
        StaffBenefitAdjusted = TimeLost,
        Benefit_Time_Lost = TimeLost,
        Reminder = 13,
        Entered = 14,
        ScheduledBenefit_Scheduled = Entered,
        Benefit_Request_Entered = Entered,
        Completed = 15,
        /// <summary>
        /// Completed (15) has four aliases, the most here, and ToString may print any of them.
        /// </summary>
        File_Transfer_Completed = Completed,
        Schedule_Item_Is_Completed = Completed,
        ScheduleItemActivity = Completed,
        CompleteSetEventType = Completed,
        ValueExceeded = 16,
        /// <summary>
        /// Client_AR_Limit_Exceeded is 16 here.
        /// </summary>
        Client_AR_Limit_Exceeded = ValueExceeded,
        Registered = 17,
        Portal_Registered = Registered,
        Signed = 18,
        Data_Transfer_Signed = Signed,
        Downloaded = 19,
        File_Downloaded = Downloaded,
    }
}
