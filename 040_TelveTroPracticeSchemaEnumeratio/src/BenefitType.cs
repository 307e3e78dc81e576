namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Kinds of benefit. The stored values start at 1.
    /// </summary>
    public enum BenefitType
    {
        CompTime = 1,
        Accruable = 2,
        ProgramPlan = CompTime,
        Sick = Accruable,
        Holiday = CompTime,
    }
}
