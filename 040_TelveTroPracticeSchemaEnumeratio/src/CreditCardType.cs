/*
 * Card brands 1 to 4; None, Unknown and Other all share zero, the default value.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum CreditCardType
    {
        None = 0,
        Unknown = None,
        Other = None,
        MasterCard = 1,
        Visa = 2,
        AmericanExpress = 3,
        Discover = 4,
    }
}
