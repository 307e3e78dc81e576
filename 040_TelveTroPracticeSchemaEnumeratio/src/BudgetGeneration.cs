/*
 * Values 998 to 1000, which IsSystemDescription also matches; NoChange and Manually equal
 * Template.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum BudgetGeneration
    {
        Budgeted = 998,
        Actual = 999,
        Template = 1000,
        NoChange = Template,
        Manually = Template,
    }
}
