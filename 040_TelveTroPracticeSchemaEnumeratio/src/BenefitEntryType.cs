/*
 * Benefit entry types numbered 1 to 4; the other names are aliases equal to these values.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum BenefitEntryType
    {
        ManualAdjustment = 1,
        CarryoverAdjustment = 2,
        Lost = CarryoverAdjustment,
        Hour = CarryoverAdjustment,
        Earned = 3,
        EarnedAnnualBalance = Earned,
        Used = 4,
        Disbursal = Used,
    }
}
