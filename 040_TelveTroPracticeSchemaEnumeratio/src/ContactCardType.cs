/*
 * Four contact card kinds, numbered 1 to 4 without aliases.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum ContactCardType
    {
        FileAsCard = 1,
        NameCard = 2,
        PrimaryCard = 3,
        BusinessCard = 4
    }
}
