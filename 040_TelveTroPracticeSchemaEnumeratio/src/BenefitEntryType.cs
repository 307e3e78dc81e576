namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Kinds of entries in a benefit ledger.
    /// </summary>
    public enum BenefitEntryType
    {
        ManualAdjustment = 1,
        CarryoverAdjustment = 2,
        Earned = 3,
        Used = 4,
        Lost = CarryoverAdjustment,
        Hour = CarryoverAdjustment,
        Disbursal = Used,
        EarnedAnnualBalance = Earned,
    }
}
