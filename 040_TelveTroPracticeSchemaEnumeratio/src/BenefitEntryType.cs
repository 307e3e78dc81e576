namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Kinds of entries in a benefit ledger.
    /// </summary>
    public enum BenefitEntryType
    {
        ManualAdjustment = 1,
        Lost = CarryoverAdjustment,
        Hour = CarryoverAdjustment,
        CarryoverAdjustment = 2,
        EarnedAnnualBalance = Earned,
        Earned = 3,
        Used = 4,
        Disbursal = Used,
    }
}
