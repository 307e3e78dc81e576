/*
 * Two benefit types, 1 and 2; Holiday, ProgramPlan and Sick are aliases.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum BenefitType
    {
        CompTime = 1,
        ProgramPlan = CompTime,
        Holiday = CompTime,
        Accruable = 2,
        Sick = Accruable,
    }
}
