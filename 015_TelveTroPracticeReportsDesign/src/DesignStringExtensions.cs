using System.Globalization;
using TelveTro.Common;

namespace TelveTro.Practice.Reports.Design
{
    /// <summary>Text helpers the field tree calls as extensions (the plain ones are TelveTro.Common's).</summary>
    internal static class DesignStringExtensions
    {
        /// <summary>"won_reason" gives "Won Reason": words split at <paramref name="separator"/>, each capitalised, joined by spaces.</summary>
        internal static string ToTitleCase(this string text, char separator) =>
            StringTools.ToTitleCase(text, separator, CultureInfo.CurrentCulture)?.Replace(separator, ' ');

        /// <summary>"file_as" gives "File as": underscores become spaces, only the first letter is upper case.</summary>
        internal static string ToSentenceCase(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            string words = text.Replace('_', ' ').ToLower(CultureInfo.CurrentCulture);
            return char.ToUpper(words[0], CultureInfo.CurrentCulture) + words.Substring(1);
        }
    }
}
