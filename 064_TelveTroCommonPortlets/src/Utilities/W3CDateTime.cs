using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace TelveTro.Common.Portlets.Utilities {
	/// <summary>
	/// A date in the W3C date-time profile of ISO 8601 used by feeds: YYYY, YYYY-MM, YYYY-MM-DD or
	/// YYYY-MM-DDThh:mm[:ss[.s+]] followed by Z or +hh:mm/-hh:mm.
	/// </summary>
	public sealed class W3CDateTime {
		private static readonly Regex Pattern = new Regex(
			@"^\s*(?<y>\d{4})(-(?<mo>\d{2})(-(?<d>\d{2})(T(?<h>\d{2}):(?<mi>\d{2})(:(?<s>\d{2})(\.(?<f>\d+))?)?(?<tz>Z|[+-]\d{2}:\d{2}))?)?)?\s*$",
			RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

		private W3CDateTime(DateTime utc, TimeSpan utcOffset) {
			UtcTime = utc;
			UtcOffset = utcOffset;
		}

		/// <summary>The instant in coordinated universal time.</summary>
		public DateTime UtcTime { get; }

		/// <summary>The offset from UTC written in the text (zero for Z or a date alone).</summary>
		public TimeSpan UtcOffset { get; }

		/// <summary>The instant in local time.</summary>
		public DateTime DateTime => UtcTime.ToLocalTime();

		/// <exception cref="FormatException">The text is not a W3C date-time.</exception>
		public static W3CDateTime Parse(string text) {
			Match m = text == null ? Match.Empty : Pattern.Match(text);
			if (!m.Success) {
				throw new FormatException("Not a W3C date-time: " + text);
			}
			try {
				Func<string, int, int> part = (name, empty) => m.Groups[name].Success ? int.Parse(m.Groups[name].Value, CultureInfo.InvariantCulture) : empty;
				var value = new DateTime(part("y", 1), part("mo", 1), part("d", 1), part("h", 0), part("mi", 0), part("s", 0), DateTimeKind.Utc);
				if (m.Groups["f"].Success) {
					value = value.AddTicks((long)(double.Parse("0." + m.Groups["f"].Value, CultureInfo.InvariantCulture) * TimeSpan.TicksPerSecond));
				}
				TimeSpan offset = TimeSpan.Zero;
				string tz = m.Groups["tz"].Value;
				if (tz.Length > 1) {
					offset = new TimeSpan(int.Parse(tz.Substring(1, 2), CultureInfo.InvariantCulture), int.Parse(tz.Substring(4, 2), CultureInfo.InvariantCulture), 0);
					if (tz[0] == '-') {
						offset = offset.Negate();
					}
				}
				return new W3CDateTime(value - offset, offset);
			}
			catch (ArgumentOutOfRangeException e) {
				throw new FormatException("Not a W3C date-time: " + text, e);
			}
		}
	}
}
