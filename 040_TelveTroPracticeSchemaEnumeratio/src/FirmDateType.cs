/*
 * Firm date kinds 1 to 3; RulesBeginDate and Distribution alias Period.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum FirmDateType
    {
        Year = 1,
        Period = 2,
        RulesBeginDate = Period,
        Distribution = Period,
        BenefitYear = 3,
    }
}
