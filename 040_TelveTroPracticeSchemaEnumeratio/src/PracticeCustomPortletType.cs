/*
 * One portlet type, ReportBased, at 100; other values have no name.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum PracticeCustomPortletType
    {
        ReportBased = 100
    }
}
