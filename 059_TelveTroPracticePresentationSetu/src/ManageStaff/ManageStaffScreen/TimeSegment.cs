namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    /// <summary>
    /// Provides an selection for date range selection in relation to current date
    /// </summary>
    internal enum TimeSegment
    {
        /// <summary>
        /// Represents for the day of - day chosen
        /// </summary>
        DayOf, //for the day of - day chosen
        /// <summary>
        /// Represents from the end of the week to the end of the week
        /// </summary>
        WeekOf, //From the end of the week to end of the week
        /// <summary>
        /// Represents from the end of the month to the end of the month
        /// </summary>
        MonthOf, //From the end of the month to the end of the month
        /// <summary>
        /// For the next 14 days for the week of from the end of the week to the end of the week
        /// </summary>
        TwoWeeksOf, //for the next 14 days for the week of -  from the end of the week to the end of the week
        /// <summary>
        /// For the quarter of - the current quarter
        /// </summary>
        QuarterOf, //for the quarter of - the current quarter
        /// <summary>
        /// For the Period of - the established period in val table
        /// </summary>
        PeriodOf, //for the Period of - the established period in val table
        /// <summary>
        /// Represents a custom date range
        /// </summary>
        Custom //Custom date range
    }
}
