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
        Donated = BenefitYearToDate,
        Accrued = CurrentBenefitYear,
        Used = AllEntries,
        PriorYear = CurrentBenefitYear,
    }
}
