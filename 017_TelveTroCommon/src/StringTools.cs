// Stand-in for the missing TelveTro.Common.StringTools: written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using JetBrains.Annotations;

namespace TelveTro.Common
{
    /// <summary>String helpers shared by the parts.</summary>
    public static class StringTools
    {
        /// <summary>Every index at which <paramref name="value"/> occurs in <paramref name="text"/>, in increasing order.</summary>
        public static IEnumerable<int> IndexOfAll([NotNull] string text, char value, CultureInfo culture)
        {
            for (var index = text.IndexOf(value); index >= 0; index = text.IndexOf(value, index + 1))
                yield return index;
        }

        /// <summary>Appends the block so that its later lines line up under its first character.</summary>
        public static void AppendIndentedBlock(string textBlock, [NotNull] StringBuilder builder)
        {
            builder.AppendBlockWithHangingIndent(new StringBuilder(textBlock ?? string.Empty));
        }

        /// <summary>Appends the block as the other overload does and returns the builder, so calls chain.</summary>
        public static StringBuilder AppendIndentedBlock([NotNull] this StringBuilder builder, string textBlock)
        {
            AppendIndentedBlock(textBlock, builder);
            return builder;
        }

        /// <summary>The number of characters after the builder's last line feed.</summary>
        public static int GetLastLineLength([NotNull] StringBuilder builder)
        {
            var length = 0;
            for (var i = builder.Length - 1; i >= 0 && builder[i] != '\n'; i--)
                length++;
            return length;
        }

        /// <summary>The items' texts joined with ", ".</summary>
        public static string ToSeparatedList(IEnumerable items)
        {
            return ToSeparatedList(items, ", ");
        }

        /// <summary>The items' texts (null as empty) joined with the separator.</summary>
        public static string ToSeparatedList(this IEnumerable items, string separator)
        {
            return string.Join(separator, items.Cast<object>().Select(item => Convert.ToString(item, CultureInfo.InvariantCulture)));
        }

        public static string ToSeparatedList<T>(IEnumerable<T> items, string separator, Func<T, string> toText)
        {
            return string.Join(separator, items.Select(toText));
        }

        public static string ToSeparatedList(DataRowCollection rows, string separator, Func<DataRow, string> toText)
        {
            return ToSeparatedList(rows.Cast<DataRow>(), separator, toText);
        }
        private static readonly Dictionary<string, Regex> _ignoreCaseRegexes = new Dictionary<string, Regex>();

        /// <summary>Doubles single quotes, for text put inside a SQL string literal.</summary>
        public static string EscapeForSql(string text)
        {
            return text?.Replace("'", "''");
        }

        /// <summary>Makes the LIKE wildcards [, % and _ match themselves.</summary>
        public static string EscapeForSqlLike(string text)
        {
            return text?.Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]");
        }

        /// <summary>The key column of a table: "Contact_Phone_Type" gives "contact_phone_type_KEY".</summary>
        public static string GetKeyColumnNameFromTableName(this string tableName)
        {
            return tableName.ToLowerInvariant() + "_KEY";
        }

        /// <summary>The id column of a table: "Ledger_Entry_Type" gives "ledger_entry_type_id".</summary>
        public static string GetIdColumnNameFromTableName(this string tableName)
        {
            return tableName.ToLowerInvariant() + "_id";
        }

        /// <summary>Replaces every occurrence of <paramref name="oldValue"/>, in any letter case, with <paramref name="newValue"/> as written.</summary>
        public static string ReplaceIgnoreCase(string text, string oldValue, string newValue)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(oldValue))
                return text;
            Regex regex;
            lock (_ignoreCaseRegexes)
            {
                if (!_ignoreCaseRegexes.TryGetValue(oldValue, out regex))
                    _ignoreCaseRegexes[oldValue] = regex = new Regex(Regex.Escape(oldValue), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            }
            return regex.Replace(text, (newValue ?? string.Empty).Replace("$", "$$"));
        }

        /// <summary>Drops the patterns <see cref="ReplaceIgnoreCase"/> has kept.</summary>
        public static void ResetRegExCache()
        {
            lock (_ignoreCaseRegexes)
                _ignoreCaseRegexes.Clear();
        }

        /// <summary>
        /// Writes the numbers of a list such as "2;5;" into <paramref name="values"/> from its start,
        /// in place; entries the text does not give keep their values.
        /// </summary>
        public static void StringToIntArray(string text, string separator, [NotNull] int[] values)
        {
            var parts = (text ?? string.Empty).Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < parts.Length && i < values.Length; i++)
            {
                int value;
                if (int.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                    values[i] = value;
            }
        }

        public static bool IsAlphaNumeric(char c)
        {
            return char.IsLetterOrDigit(c);
        }

        /// <summary>True when every character is a letter, a digit or one of <paramref name="additionalAllowedCharacters"/>.</summary>
        public static bool IsAlphaNumeric(string text, string additionalAllowedCharacters = null)
        {
            return text != null && text.All(c => char.IsLetterOrDigit(c) || (additionalAllowedCharacters != null && additionalAllowedCharacters.IndexOf(c) >= 0));
        }

        /// <summary>True when every character is a letter or one of <paramref name="additionalAllowedCharacters"/>.</summary>
        public static bool IsAlpha(string text, string additionalAllowedCharacters = null)
        {
            return text != null && text.All(c => char.IsLetter(c) || (additionalAllowedCharacters != null && additionalAllowedCharacters.IndexOf(c) >= 0));
        }

        /// <summary>True when every character is a digit 0-9 or one of <paramref name="additionalAllowedCharacters"/>.</summary>
        public static bool IsNumeric(string text, string additionalAllowedCharacters = null)
        {
            return text != null && text.All(c => (c >= '0' && c <= '9') || (additionalAllowedCharacters != null && additionalAllowedCharacters.IndexOf(c) >= 0));
        }

        /// <summary>True for a number such as "-12.5" or "1e3" in the invariant culture.</summary>
        public static bool IsRealNumber(string text)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>The text without <paramref name="end"/> when it ends with it.</summary>
        public static string RemoveEnd(string text, string end, StringComparison comparison)
        {
            return text != null && !string.IsNullOrEmpty(end) && text.EndsWith(end, comparison) ? text.Substring(0, text.Length - end.Length) : text;
        }

        /// <summary>Cuts the text to at most <paramref name="maxLength"/> characters.</summary>
        public static string Truncate([NotNull] string text, int maxLength)
        {
            if (text == null)
                throw new ArgumentNullException(nameof(text));
            if (maxLength < 0)
                throw new ArgumentOutOfRangeException(nameof(maxLength));
            return text.Length > maxLength ? text.Substring(0, maxLength) : text;
        }

        /// <summary>The first index at which the texts differ, or the shorter length when one starts the other.</summary>
        public static int FindFirstDifference([NotNull] string first, [NotNull] string second)
        {
            var length = Math.Min(first.Length, second.Length);
            for (var i = 0; i < length; i++)
                if (first[i] != second[i])
                    return i;
            return length;
        }

        /// <summary>Each word (split at <paramref name="separator"/>) with its first letter upper case and the rest lower case.</summary>
        public static string ToTitleCase(string text, char separator, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            culture = culture ?? CultureInfo.CurrentCulture;
            return string.Join(separator.ToString(), text.Split(separator).Select(word =>
                word.Length == 0 ? word : char.ToUpper(word[0], culture) + word.Substring(1).ToLower(culture)));
        }

        /// <summary>"client_id" gives "ClientId": words split at '_' or ' ' are joined, each capitalised.</summary>
        public static string ToPascalCase(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return string.Concat(text.Split(new[] { '_', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(word =>
                char.ToUpperInvariant(word[0]) + word.Substring(1).ToLowerInvariant()));
        }
    }
}
