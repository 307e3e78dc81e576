/*
 * Formats with the invariant culture. Arguments are already strings, so callers must convert
 * numbers themselves before passing them.
 */
using System.Globalization;
using JetBrains.Annotations;

namespace TelveTro.Common
{
    public static class StringFormatter
    {
        #region Methods (1) 

        // Public Methods (1) 

        public static string Format([NotNull]string format, [NotNull]params string[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        #endregion Methods 

    }
}
