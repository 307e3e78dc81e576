namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// None is 0, meaning generation succeeded.
    /// </summary>
    public enum GenerationErrorType
    {
        None = 0,
        SeriesIssue = ItemRecurrenceNotSupported,
        ItemRecurrenceNotSupported = 1,
        NoMoreInstancesInMonth = ItemRecurrenceNotSupported,
        ItemNotRecurring = 2,
        PerpetualRecurrenceLimit = ItemNotRecurring,
        ItemRecurrenceExists = 3,
        JulianDateOverlap = ItemRecurrenceExists,
        GenerationComplete = OccurrencesHaveBeenGenerated,
        MaximumOccurrencesLimit = OccurrencesHaveBeenGenerated,
        OccurrencesHaveBeenGenerated = 4,
        ClientIssue = Other,
        Other = 5,
        Required = Other,
    }
}
