// Stand-in for the missing TelveTro.Common.NaturalOrderComparer: written from this program's calls.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;

namespace TelveTro.Common
{
    /// <summary>
    /// Compares texts so that runs of digits compare by their number ("Item 2" before "Item 10");
    /// other text compares case-insensitively in the given culture. Null sorts first.
    /// </summary>
    public class NaturalOrderComparer : IComparer, IComparer<string>
    {
        /// <summary>
        /// One comparer per culture name, shared by every caller of GetInstance across threads.
        /// </summary>
        private static readonly ConcurrentDictionary<string, NaturalOrderComparer> _instances = new ConcurrentDictionary<string, NaturalOrderComparer>();
        private readonly CompareInfo _compareInfo;

        public NaturalOrderComparer(IFormatProvider formatProvider)
        {
            // A provider that is not a CultureInfo falls back to the culture current at
            // construction time.
            _compareInfo = (formatProvider as CultureInfo ?? CultureInfo.CurrentCulture).CompareInfo;
        }

        /// <summary>One shared comparer per culture.</summary>
        public static NaturalOrderComparer GetInstance(IFormatProvider formatProvider)
        {
            var culture = formatProvider as CultureInfo ?? CultureInfo.CurrentCulture;
            return _instances.GetOrAdd(culture.Name, name => new NaturalOrderComparer(culture));
        }

        public virtual int Compare(object x, object y)
        {
            // Objects that are not strings are compared by their ToString text; null stays null.
            return Compare(x as string ?? x?.ToString(), y as string ?? y?.ToString());
        }

        public int Compare(string x, string y)
        {
            // This also makes two nulls equal; a single null sorts first.
            if (ReferenceEquals(x, y)) return 0;
            if (x == null) return -1;
            if (y == null) return 1;
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                int startX = i, startY = j;
                // A digit run compares as a number only when both texts have one at this point.
                // Otherwise the side starting with a digit gives an empty segment, so "1a" sorts
                // before "a1".
                bool digits = char.IsDigit(x[i]);
                if (digits && char.IsDigit(y[j]))
                {
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    // Leading zeros are dropped, so "007" and "7" tie here.
                    string numberX = x.Substring(startX, i - startX).TrimStart('0'), numberY = y.Substring(startY, j - startY).TrimStart('0');
                    // A longer number is larger, so "12" sorts after "9"; numbers of equal length
                    // compare digit by digit.
                    int result = numberX.Length != numberY.Length ? numberX.Length.CompareTo(numberY.Length) : string.CompareOrdinal(numberX, numberY);
                    if (result != 0) return result;
                }
                else
                {
                    while (i < x.Length && !char.IsDigit(x[i])) i++;
                    while (j < y.Length && !char.IsDigit(y[j])) j++;
                    int result = _compareInfo.Compare(x, startX, i - startX, y, startY, j - startY, CompareOptions.IgnoreCase);
                    if (result != 0) return result;
                }
            }
            // When all segments tie, the text with more left over sorts after the other.
            if (i < x.Length) return 1;
            if (j < y.Length) return -1;
            // Breaks ties between texts such as "Item 07" and "Item 7", which equal each other
            // segment by segment.
            return _compareInfo.Compare(x, y, CompareOptions.IgnoreCase);
        }
    }
}
