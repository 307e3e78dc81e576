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
        ClientIssue = 6,
        GenerationComplete = 7,
        Required = 8,
        SeriesIssue = 9,
        PerpetualRecurrenceLimit = 10,
        MaximumOccurrencesLimit = 11,
        JulianDateOverlap = 12,
        NoMoreInstancesInMonth = 13,
    }
}
