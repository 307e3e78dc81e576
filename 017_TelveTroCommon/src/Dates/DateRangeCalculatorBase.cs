// Stand-in for the missing TelveTro.Common.Dates.DateRangeCalculatorBase: written from this program's calls.
using System;

namespace TelveTro.Common.Dates
{
    /// <summary>
    /// A named way to work out a date range (this week, last quarter, ...); the range itself is
    /// calculated by derived classes. <see cref="BaseOffset"/> counts periods from the current one.
    /// </summary>
    public abstract class DateRangeCalculatorBase
    {
        private readonly string _displayName;

        protected DateRangeCalculatorBase(int baseOffset, string name, string displayName)
        {
            BaseOffset = baseOffset;
            Name = name;
            _displayName = displayName;
        }

        /// <summary>When set (at start-up), gives every calculator's display name, e.g. from the glossary.</summary>
        public static Func<DateRangeCalculatorBase, string> DisplayNameOverride { get; set; }

        public int BaseOffset { get; }

        /// <summary>The invariant name that identifies the calculator.</summary>
        public string Name { get; }

        public string DisplayName
        {
            get
            {
                var overrideName = DisplayNameOverride;
                return overrideName != null ? overrideName(this) : _displayName;
            }
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
