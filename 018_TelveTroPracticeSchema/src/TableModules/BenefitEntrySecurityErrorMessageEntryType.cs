/*
 * Entry kinds named in benefit entry security error messages.
 */
namespace TelveTro.PracticeSchema.TableModules {
    public enum BenefitEntrySecurityErrorMessageEntryType {
        ManualAdjustmentCompTime,
        ManualAdjustmentAccruableBenefit,
        EarnedCompTime,
        UsedCompTime
    }
}
