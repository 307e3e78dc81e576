/*
 * Formula result types: string, numeric, date and boolean, numbered 1 to 4.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum CustomFormulaDataType
    {
        String = 1,
        Numeric = 2,
        Date = 3,
        Boolean = 4,
    }
}
