using System;

namespace TelveTro.Common {
    /// <summary>
    /// Convenience functions around culture-independent (Ordinal) <see cref="System.String"/> comparisons.
    /// </summary>
    /// <example><c>Equals(str, comp)</c> becomes <c>StringOrdinal.Equals(str, comp)</c></example>
    public static class StringOrdinal {
        /// <summary>
        /// U+00A0. Ordinal comparisons treat it as different from an ordinary space.
        /// </summary>
        public const char NonBreakingSpace = '\u00A0';

        /// <summary>
        /// Compare two strings with ordinal comparison.
        /// </summary>
        /// <param name="left">The first string to compare.</param>
        /// <param name="right">The second string to compare.</param>
        /// <returns>True if <c>left</c> is equal to <c>right</c>; otherwise, false.</returns>
        public static bool Equals(string left, string right) {
            // Both null gives true; one null gives false. UTF-16 code units are compared with no
            // culture rules, so "ß" does not equal "ss".
            return string.Equals(left, right, StringComparison.Ordinal);
        }

        /// <summary>
        /// Compare two strings with ordinal, case-insensitive comparison.
        /// </summary>
        /// <param name="left">The first string to compare.</param>
        /// <param name="right">The second string to compare.</param>
        /// <returns>True if <c>left</c> is case-insensitively equal to <c>right</c>; otherwise, false.</returns>
        public static bool EqualsIgnoreCase(this string left, string right) {
            // The static string.Equals is used, so a null receiver is allowed. For example
            // "abc".EqualsIgnoreCase("ABC") is true.
            return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Determines whether the beginning of the input string instance matches the specified <paramref name="compare"/> string using Ordinal comparison. 
        /// </summary>
        /// <param name="input">The string to compare with <paramref name="compare"/></param>
        /// <param name="compare">The string to compare with the beginning of the current string.</param>
        /// <returns>True if <c>compare</c> matches the beginning of the <c>input</c> string; otherwise, false.</returns>
        public static bool StartsWith(string input, string compare) {
            // A null input throws NullReferenceException. An empty compare always returns true.
            return input.StartsWith(compare, StringComparison.Ordinal);
        }

        /// <summary>
        /// Determines whether the beginning of the input string instance matches the specified <paramref name="compare"/> string using Ordinal case-insenstive comparison. 
        /// </summary>
        /// <param name="input">The string to compare with <paramref name="compare"/></param>
        /// <param name="compare">The string to compare with the beginning of the current string.</param>
        /// <returns>True if <c>compare</c> case-insensitively matches the beginning of the <c>input</c> string; otherwise, false.</returns>
        public static bool StartsWithIgnoreCase(this string input, string compare) {
            // An extension method, but a null receiver still throws here, because the instance
            // StartsWith is called.
            return input.StartsWith(compare, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Determines whether the end of the string instance matches the specified string using Ordinal comparison. 
        /// </summary>
        /// <param name="input">The string to compare with <paramref name="compare"/></param>
        /// <param name="compare">The string to compare to the substring at the end of the string.</param>
        /// <returns>True if <c>compare</c> matches the end of the <c>input</c> string; otherwise, false.</returns>
        public static bool EndsWith(string input, string compare) {
            // A null input throws. An empty compare always returns true.
            return input.EndsWith(compare, StringComparison.Ordinal);
        }

        /// <summary>
        /// Determines whether the end of the string instance case-insensitively matches the specified string, using Ordinal comparison. 
        /// </summary>
        /// <param name="input">The string to compare with <paramref name="compare"/></param>
        /// <param name="compare">The string to compare to the substring at the end of the string.</param>
        /// <returns>True if <c>compare</c> case-insensitively matches the end of the <c>input</c> string; otherwise, false.</returns>
        public static bool EndsWithIgnoreCase(string input, string compare) {
            // Case is folded per character with invariant rules, not the current culture.
            return input.EndsWith(compare, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reports whether the string instance contains a specified string, using ordinal comparison.
        /// </summary>
        /// <param name="input">The string to compare with <paramref name="compare"/></param>
        /// <param name="compare">The string to compare to the contents of <paramref name="input"/>.</param>
        /// <returns>True if <paramref name="compare"/> occurs within <paramref name="input"/>; otherwise, False.</returns>
        public static bool Contains(string input, string compare) {
            // An empty compare is found at index 0, so this returns true. A null input throws.
            return IndexOf(input, compare) != -1;
        }

        /// <summary>
        /// Reports whether the string instance contains a specified string, using ordinal case-insensitive comparison.
        /// </summary>
        /// <param name="input">The string to compare with <paramref name="compare"/></param>
        /// <param name="compare">The string to compare to the contents of <paramref name="input"/>.</param>
        /// <returns>True if <paramref name="compare"/> occurs within <paramref name="input"/> case insensitively; otherwise, False.</returns>
        public static bool ContainsIgnoreCase(this string input, string compare) {
            // Though an extension method, a null input throws through IndexOf.
            return IndexOfIgnoreCase(input, compare) != -1;
        }

        /// <summary>
        /// Reports the index of the first occurrence of the comparison string in this instance, using Ordinal comparison.
        /// </summary>
        /// <param name="input">The string to get the index of <paramref name="compare"/></param>
        /// <param name="compare">The string to get the index of from <paramref name="input"/>.</param>
        /// <returns>A 32-bit signed integer that is the index of the first occurrence of comparison string in src, 
        /// using the specified comparison culture.</returns>
        public static int IndexOf(string input, string compare) {
            // -1 means not found. An empty compare returns 0.
            return input.IndexOf(compare, StringComparison.Ordinal);
        }

        /// <summary>
        /// Reports the index of the first occurrence of the comparison string in this instance, using Ordinal case-insensitive comparison.
        /// </summary>
        /// <param name="input">The string to get the index of <paramref name="compare"/></param>
        /// <param name="compare">The string to get the index of from <paramref name="input"/>.</param>
        /// <returns>A 32-bit signed integer that is the index of the first occurrence of comparison string in src, 
        /// using the specified comparison culture.</returns>
        public static int IndexOfIgnoreCase(string input, string compare) {
            // -1 means not found. Casing is compared per character without culture rules.
            return input.IndexOf(compare, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reports the index of the first occurrence of the comparison string in this instance, using Ordinal comparison.
        /// </summary>
        /// <param name="input">The string to get the index of <paramref name="compare"/></param>
        /// <param name="compare">The string to get the index of from <paramref name="input"/>.</param>
        /// <param name="startIndex">The search starting position.</param>
        /// <returns>A 32-bit signed integer that is the index of the first occurrence of comparison string in src, 
        /// using the specified comparison culture.</returns>
        public static int IndexOf(string input, string compare, int startIndex) {
            // startIndex must lie from 0 to input.Length, otherwise ArgumentOutOfRangeException is
            // thrown.
            return input.IndexOf(compare, startIndex, StringComparison.Ordinal);
        }

        /// <summary>
        /// Reports the index of the first occurrence of the comparison string in this instance, using Ordinal case-insensitive comparison.
        /// </summary>
        /// <param name="input">The string to get the index of <paramref name="compare"/></param>
        /// <param name="compare">The string to get the index of from <paramref name="input"/>.</param>
        /// <param name="startIndex">The search starting position.</param>
        /// <returns>A 32-bit signed integer that is the index of the first occurrence of comparison string in src, 
        /// using the specified comparison culture.</returns>
        public static int IndexOfIgnoreCase(string input, string compare, int startIndex) {
            // The same range rule for startIndex applies as in the case-sensitive overload.
            return input.IndexOf(compare, startIndex, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reports the last index of the specified character or string in this instance. 
        /// </summary>
        /// <param name="input">The string to get the index of <paramref name="compare"/></param>
        /// <param name="compare">The string to get the index of from <paramref name="input"/>.</param>
        /// <returns>A 32-bit signed integer that is the index of the last occurrence of compare within input.</returns>
        public static int LastIndexOf(string input, string compare) {
            // -1 means not found. The search runs backwards from the end of input.
            return input.LastIndexOf(compare, StringComparison.Ordinal);
        }

        /// <summary>
        /// Reports the last index of the specified character or string in this instance, using Ordinal case-insensitive comparison. 
        /// </summary>
        /// <param name="input">The string to get the index of <paramref name="compare"/></param>
        /// <param name="compare">The string to get the index of from <paramref name="input"/>.</param>
        /// <returns>A 32-bit signed integer that is the index of the last occurrence of compare within input, using case-insensitive comparison.</returns>
        public static int LastIndexOfIgnoreCase(string input, string compare) {
            // -1 means not found. Case is ignored per character without culture rules.
            return input.LastIndexOf(compare, StringComparison.OrdinalIgnoreCase);
        }
    }
}
