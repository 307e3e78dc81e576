namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Which benefit entries are selected.
    /// </summary>
    public enum BenefitSelectionType
    {
        BenefitYearToDate = 1,
        CurrentBenefitYear = 2,
        AllEntries = 3,
        Donated = 4,
        Accrued = 5,
        Used = 6,
        PriorYear = 7,
    }
}
