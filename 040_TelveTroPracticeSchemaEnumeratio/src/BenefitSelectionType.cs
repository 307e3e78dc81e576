namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Which benefit entries are selected.
    /// </summary>
    public enum BenefitSelectionType
    {
        Donated = BenefitYearToDate,
        BenefitYearToDate = 1,
        Accrued = CurrentBenefitYear,
        CurrentBenefitYear = 2,
        PriorYear = CurrentBenefitYear,
        AllEntries = 3,
        Used = AllEntries,
    }
}
