/*
 * Lists summary granularities, from daily through period to annual.
 */
namespace TelveTro.Practice.Presentation.Setup.ManageStaff.Models
{
    public enum DetailSummaryView
    {
        Daily,
        Weekly,
        Monthly,
        Period,
        Annually
    }
}
