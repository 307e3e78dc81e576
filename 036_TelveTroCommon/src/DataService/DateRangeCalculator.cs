namespace TelveTro.Common.DataService
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using TelveTro.Common.Dates;

    using JetBrains.Annotations;

    /// <summary>
    /// Calculates <see cref="DateRange"/> from system time. 
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Mostly date stuff.")]
    public abstract class DateRangeCalculator : DateRangeCalculatorBase
    {
        /// <summary>
        /// As of a particular time...
        /// </summary>
        [CanBeNull]
        public abstract DateRange? Calculate(DateTime asOfDate, DayOfWeek weekEndsOn, ICommonDataService dataService);

        /// <summary>
        /// Initializes a new instance of the <see cref="DateRangeCalculator"/> class.
        /// </summary>
        protected DateRangeCalculator(int baseOffset, string name, string displayName)
            : base(baseOffset, name, displayName)
        {
        }
    }
}
