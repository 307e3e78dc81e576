/*
 * Kinds of administrative activity, numbered 1 to 3 with no aliases.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum AdministrativeActivityType
    {
        General = 1,
        AccruableBenefit = 2,
        CPE = 3
    }
}
