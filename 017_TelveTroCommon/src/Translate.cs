// Stand-in for the missing TelveTro.Common.Translate: written from this program's calls.
using System.Globalization;
using JetBrains.Annotations;

namespace TelveTro.Common
{
    /// <summary>
    /// Marks texts meant for developers (exception messages about misuse), which are never
    /// translated for users.
    /// </summary>
    public static class Translate
    {
        /// <summary>
        /// Returns the text as it is, or formatted with <paramref name="args"/> in the invariant
        /// culture when any are given.
        /// </summary>
        [StringFormatMethod("text")]
        public static string DeveloperInfo(string text, params object[] args)
        {
            return args == null || args.Length == 0 ? text : string.Format(CultureInfo.InvariantCulture, text, args);
        }
    }
}
