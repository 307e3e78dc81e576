/*
 * Monthly position 1 to 4, or Last at -1; zero has no name.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum MonthlyPlace
    {
        Last = -1,
        First = 1,
        Second = 2,
        Third = 3,
        Fourth = 4
    }
}
