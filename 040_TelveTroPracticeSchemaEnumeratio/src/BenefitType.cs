namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Kinds of benefit. The stored values start at 1.
    /// </summary>
    public enum BenefitType
    {
        ProgramPlan = CompTime,
        Holiday = CompTime,
        CompTime = 1,
        Accruable = 2,
        Sick = Accruable,
    }
}
