using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TelveTro.Common
{
#pragma warning disable 1591
    /// <summary>
    /// One run of a string for natural sorting, either all digits or all non-digits.
    /// </summary>
    public class SortSegment : IComparable<SortSegment>
    {
		private SortSegment(string text, bool segmentIsNumeric)
		{
			IsNumeric = segmentIsNumeric;

			if (segmentIsNumeric)
			{
				// remove leading zeros
				LeadingZeros = text.TakeWhile(ch => ch == '0').Count();
				// An all-zero run becomes "0", not empty. CompareTo ignores LeadingZeros, so "007"
				// and "7" compare equal.
				Text = LeadingZeros == text.Length ? "0" : text.TrimStart('0');
			}
			else
			{
				Text = text;
			}
		}

		public string Text { get; private set; }
		public int LeadingZeros { get; private set; }
		public bool IsNumeric { get; private set; }

		public int CompareTo(SortSegment other)
		{
			if (other == null)
				return 1;

			if (IsNumeric && other.IsNumeric)
			{
				// compare the overall length first
				// note that if Text = "123000abc" and other.Text = "4567" then we only return
				//  a non-zero comparison result if they are different lengths. IsNumeric means
				//  the entire string has to be numeric, so including non-numeric characters in
				//  the comparison doesn't make sense.

				var result1 = Text.Length.CompareTo(other.Text.Length);
				// Without leading zeros, a longer digit run is larger, e.g. "12" beats "9" as
				// length 2 > 1. Equal lengths fall to the ordinal compare.
				if (result1 != 0)
					return result1;
			}

			// base case: just do a string compare
			return String.Compare(Text, other.Text, StringComparison.Ordinal);
		}

        /// <summary>
        /// Yields alternating runs, e.g. "a10b" gives "a", "10", "b". Empty input yields nothing.
        /// char.IsDigit accepts any Unicode decimal digit.
        /// </summary>
        public static IEnumerable<SortSegment> SplitStringToSortableBlocks(string input)
        {
            var block = new StringBuilder();
            bool? currentlyNumeric = null;

            foreach (var currentChar in input)
            {
                bool charIsNumeric = char.IsDigit(currentChar);
                // The first character fixes the kind of the first run.
                currentlyNumeric = currentlyNumeric ?? charIsNumeric;

                if (currentlyNumeric != charIsNumeric)
                {
                    yield return new SortSegment(block.ToString(), currentlyNumeric.Value);
                    block.Clear();
                    currentlyNumeric = charIsNumeric;
                }

                block.Append(currentChar);
            }

            if (currentlyNumeric.HasValue)
                yield return new SortSegment(block.ToString(), currentlyNumeric.Value);
        }
	}
#pragma warning restore 1591
}
