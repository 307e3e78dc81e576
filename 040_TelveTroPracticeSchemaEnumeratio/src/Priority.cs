namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>Keys of the Priority table.</summary>
    public enum Priority
    {
        UnKnown = 0,
        Low = 1,
        High = 3,
        MostImportant = High,
        Normal = 999,
    }
}
