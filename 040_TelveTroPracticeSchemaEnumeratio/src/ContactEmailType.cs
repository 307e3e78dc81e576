/*
 * Three contact email slots, numbered 1 to 3 without aliases.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum ContactEmailType
    {
        Email = 1,
        Email2 = 2,
        Email3 = 3
    }
}
