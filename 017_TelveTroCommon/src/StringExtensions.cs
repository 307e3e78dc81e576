// Stand-in for the missing string.Format extension of TelveTro.Common: written from this program's calls
// ("... {0} ...".Format(args)).
using System.Globalization;
using JetBrains.Annotations;

namespace TelveTro.Common
{
    public static class StringExtensions
    {
        /// <summary>Fills the format's {0}.. places, in the invariant culture like <see cref="StringFormatter"/>.</summary>
        [StringFormatMethod("format")]
        public static string Format([NotNull] this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args ?? new object[0]);
        }
    }
}
