/*
 * Chart kinds 1 and 2; None and Chart both alias CustomChart.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum CustomChartType
    {
        StandardChart = 1,
        CustomChart = 2,
        None = CustomChart,
        Chart = CustomChart,
    }
}
