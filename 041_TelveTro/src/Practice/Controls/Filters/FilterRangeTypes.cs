namespace TelveTro.Practice.Controls.Filters
{
    /// <summary>
    /// Date range kinds a default filter can use (CurrentPeriodDateRangeDefaultFilterArgs.FilterRangeTypeId).
    /// </summary>
    public enum FilterRangeTypes
    {
        CurrentPeriod = 1
    }
}
