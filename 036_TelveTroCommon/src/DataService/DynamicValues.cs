namespace TelveTro.Common.DataService
{
    using System;
    using System.Collections.Generic;

    using TelveTro.Common.Dates;
    using TelveTro.Common.TypedDataSets;

    /// <summary>
    /// Dynamic Values that can be inserted into the filter panel.
    /// </summary>
    public abstract class DynamicValues
    {
        /// <summary>
        /// Gets the instance of the currently registered Dynamic Values
        /// </summary>
        public static DynamicValues Instance { get; protected set; } 

        /// <summary>
        /// The prefix for the 'input' dynamic value
        /// </summary>
        public const string ValuePrefix = @"[DynamicValue:";

        /// <summary>
        /// The prefix for 'output' dynamic values
        /// </summary>
        public const string OptionPrefix = @"[DynamicOption:";

        /// <summary>
        /// Evaluate's dynamic parameters and returns values for values pertinent in the current situation.
        /// </summary>
        /// <param name="line">The current filter line</param>
        /// <param name="inputValue">The dynamic input value keyword</param>
        /// <param name="optionValue">The dynamic option keyword</param>
        /// <param name="dataService">The data service</param>
        /// <param name="output1">The first output value</param>
        /// <param name="output2">The second output value</param>
        public abstract void Evaluate(FilterConfigurationDataSet.FilterLineRow line, string inputValue, string optionValue, ICommonDataService dataService, out object? output1, out object? output2);

        /// <summary>
        /// Returns the default single date options to be used with the dynamic values
        /// </summary>
        public abstract IEnumerable<DateRangeCalculator?> DefaultSingleDates { get; }

        /// <summary>
        /// Returns the custom single date option for when the input is the Logged In Staff
        /// </summary>
        public abstract DateRangeCalculator? CustomSingleDate { get; }

        /// <summary>
        /// Returns the default range date options to be used with the dynamic values
        /// </summary>
        public abstract IEnumerable<DateRangeCalculator?> DefaultRangeDates { get; }

        /// <summary>
        /// Returns the custom range date option for when the input is the Logged In Staff
        /// </summary>
        public abstract DateRangeCalculator? CustomRangeDate { get; }

        /// <summary>
        /// Builds a see dynamic string from the input
        /// </summary>
        public static string BuildDynamicString(string input, string prefix)
        {
            // For example, an input of "Today" with ValuePrefix gives "[DynamicValue:Today]".
            return prefix + input + "]";
        }

        /// <summary>
        /// Parse the provided string to remove any dynamic character sequencing
        /// </summary>
        public static string ParseDynamicString(string input, string prefix)
        {
            // Contains finds the prefix anywhere in the text, but Remove always cuts the first
            // prefix.Length characters, so the result is correct only when the prefix is at the
            // start.
            if (input != null && input.Contains(prefix))
            {
                string result = input.Remove(0, prefix.Length);
                // Only one trailing bracket is removed, and only if it is there.
                if (result.EndsWith(@"]", StringComparison.Ordinal))
                {
                    result = result.Remove(result.Length - 1, 1);
                }
                return result;
            }

            // An input that is null, or that does not contain the prefix, comes back unchanged.
            return input;
        }

        /// <summary>
        /// Determines if the provided input remains or once contained a provided dynamic string.
        /// </summary>
        public static bool LooksLikeDynamicString(string input, string prefix)
        {
            // This matches the prefix anywhere in the text, not only at the start.
            return input != null && input.Contains(prefix);
        }

        /// <summary>
        /// The logged in staff keyword
        /// </summary>
        public const string LoggedInStaff = @"Logged In Staff";

        /// <summary>
        /// the specified staff keyword
        /// </summary>
        public const string SpecifiedStaff = @"Specified Staff";
    }
}
