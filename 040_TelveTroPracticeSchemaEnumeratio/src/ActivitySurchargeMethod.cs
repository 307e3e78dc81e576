/*
 * How an activity surcharge applies: none, per unit or percent.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum ActivitySurchargeMethod
    {
        NoSurcharge = 1,
        PerUnit = 2,
        Percent = 3
    }
}
