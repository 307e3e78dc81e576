using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;

namespace TelveTro.Practice.Infolets
{
    /// <summary>
    /// What the interactions portlet asks for: the interactions of a client (or its family) or of
    /// a staff member, through the user's filter, optionally only those of the last thirty days.
    /// </summary>
    internal class InteractionsDataOptions
    {
        public int? ClientKey { get; set; }

        public bool ByClientFamily { get; set; }

        public int? StaffKey { get; set; }

        public ICommonDataService DataService { get; set; }

        public ApplyFilterEventArgs FilterArgs { get; set; }

        public bool ShowLastThirtyDaysOnly { get; set; }
    }
}
