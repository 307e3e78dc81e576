/*
 * Extracts a slice of a string bounded by two marker substrings, or cuts a string down to a
 * maximum length.
 */
using System;
using System.Linq;

namespace CyvaVio.MobileCs.Common
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// From http://stackoverflow.com/a/44166/2502814
        /// </summary>
        /// <param name="includeFromAndTo"></param>
        /// <returns></returns>
        public static string Substring(this string input, string from, string to, bool includeFromAndTo = true)
        {
            var posFrom = input.IndexOf(from);
            var posTo = input.IndexOf(to);

            // Both markers are found by their first occurrence, and the slice must have a positive
            // length. For "a[b]c" with "[" and "]", posFrom is 1 and posTo is 3: included gives
            // start 1, length 3 and the result "[b]"; excluded gives start 2, length 1 and the
            // result "b".
            if (posFrom != -1 && posTo != -1 &&
                (includeFromAndTo ? posFrom < posTo + to.Length : posFrom + from.Length < posTo))
            {
                return input.Substring(
                    includeFromAndTo ? posFrom : posFrom + from.Length, 
                    includeFromAndTo ? posTo + to.Length - posFrom : posTo - (posFrom + from.Length)
                );
            }

            return string.Empty;
        }

        /// <summary>
        /// From http://stackoverflow.com/a/3266454/2502814
        /// </summary>
        /// <param name="input"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static string LimitLength(this string input, int count)
        {
            // A negative count is treated as 0, and a count at or beyond the length returns the
            // whole string: "hello" with 3 gives "hel", and with 10 gives "hello".
            return input.Substring(0, input.Length > count ? (count < 0 ? 0 : count) : input.Length);
        }
    }
}
