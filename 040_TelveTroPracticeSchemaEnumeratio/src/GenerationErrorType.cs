/*
 * Recurrence generation outcomes 0 to 5; None is zero and so the default, and the other names
 * alias 1 to 5.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum GenerationErrorType
    {
        None = 0,
        ItemRecurrenceNotSupported = 1,
        NoMoreInstancesInMonth = ItemRecurrenceNotSupported,
        SeriesIssue = ItemRecurrenceNotSupported,
        ItemNotRecurring = 2,
        PerpetualRecurrenceLimit = ItemNotRecurring,
        ItemRecurrenceExists = 3,
        JulianDateOverlap = ItemRecurrenceExists,
        /// <summary>
        /// GenerationComplete shares 4 with MaximumOccurrencesLimit, so the value alone cannot tell
        /// the two apart.
        /// </summary>
        OccurrencesHaveBeenGenerated = 4,
        GenerationComplete = OccurrencesHaveBeenGenerated,
        MaximumOccurrencesLimit = OccurrencesHaveBeenGenerated,
        Other = 5,
        Required = Other,
        ClientIssue = Other,
    }
}
