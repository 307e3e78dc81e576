namespace TelveTro.Practice.Controls.Filters
{
    /// <summary>
    /// Filter base kinds a default filter can start from (CurrentPeriodDateRangeDefaultFilterArgs.FilterBaseTypeId).
    /// </summary>
    public enum FilterBaseTypes
    {
        PeriodRange = 1
    }
}
