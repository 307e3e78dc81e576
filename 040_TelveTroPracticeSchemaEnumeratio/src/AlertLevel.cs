/*
 * Alert severities, numbered from 1 for Critical to 4 for Information.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum AlertLevel
    {
        Critical = 1,
        Warning = 2,
        Alert = 3,
        Information = 4
    }
}
