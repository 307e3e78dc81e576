/*
 * Engagement surcharge: none is 1, based on activity is 2, flat amount is 3.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum EngagementSurchargeMethod
    {
        NoSurcharge = 1,
        BasedOnActivity = 2,
        FlatAmount = 3
    }
}
