/*
 * Benefit selections numbered 1 to 3; Donated, PriorYear, Accrued and Used only alias them.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum BenefitSelectionType
    {
        BenefitYearToDate = 1,
        Donated = BenefitYearToDate,
        CurrentBenefitYear = 2,
        PriorYear = CurrentBenefitYear,
        Accrued = CurrentBenefitYear,
        AllEntries = 3,
        Used = AllEntries,
    }
}
