/*
 * Contact relationships numbered 1 to 5; Self is an alias of Primary.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum ContactRelationship
    {
        Primary = 1,
        Self = Primary,
        Preferred = 2,
        Billing = 3,
        Additional = 4,
        Associations = 5,
    }
}
