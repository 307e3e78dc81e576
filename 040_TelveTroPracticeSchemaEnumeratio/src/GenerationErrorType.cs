namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// None is 0, meaning generation succeeded.
    /// </summary>
    public enum GenerationErrorType
    {
        None = 0,
        ItemRecurrenceNotSupported = 1,
        ItemNotRecurring = 2,
        ItemRecurrenceExists = 3,
        OccurrencesHaveBeenGenerated = 4,
        Other = 5,
        ClientIssue = Other,
        GenerationComplete = OccurrencesHaveBeenGenerated,
        Required = Other,
        SeriesIssue = ItemRecurrenceNotSupported,
        PerpetualRecurrenceLimit = ItemNotRecurring,
        MaximumOccurrencesLimit = OccurrencesHaveBeenGenerated,
        JulianDateOverlap = ItemRecurrenceExists,
        NoMoreInstancesInMonth = ItemRecurrenceNotSupported,
    }
}
