/*
 * Formats recurrence arguments for string.Format in a fixed language. GetFormat hands back this
 * object as the custom formatter, so Format sees every placeholder argument.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.PracticeSchema.Enumerations;
using EWSoftware.PDI;

namespace TelveTro.PracticeSchema.TableModules
{
	//// Description: IFormatProvider for reccurence objects.
	public class RecurrenceFormatProvider : IFormatProvider, ICustomFormatter
	{
		private readonly CultureInfo _language;

		public RecurrenceFormatProvider(CultureInfo language)
		{
			this._language = language;
		}

		public object GetFormat(Type formatType)
		{
			if (formatType == typeof(ICustomFormatter))
			{
				return this;
			}

			return null;
		}

		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			if (arg == null)
			{
				throw new ArgumentNullException("arg");
			}

			var enumerable = arg as IEnumerable;
			// Days of week and months get localized names from ProjectRecurrence. Place enums are
			// lowercased with the caller's culture, and other enums use their description.
			if (arg is Enum)
			{
				if (arg is DaysOfWeek)
				{
					return ProjectRecurrence.GetDaysOfWeekDescription((DaysOfWeek)arg, this._language, formatProvider);
				}
				if (arg is MonthOfYear)
				{
					return ProjectRecurrence.GetMonthNameDescription((int)(MonthOfYear)arg, formatProvider);
				}
				var s = this._language.GetEnumDescription(arg);
				if (arg is YearlyPlace || arg is MonthlyPlace || arg is QuarterlyPlace)
				{
					s = s.ToLower(CurrentCultureInfo.GetInstance(formatProvider));
				}
				return s;
			}
			// Strings are excluded so they are not split into characters. Other sequences are
			// formatted item by item and joined with the language's list separator.
			if (enumerable != null && !(arg is string))
			{
				return String.Join(PracticeSchemaStrings.RecurrenceFormatProvider_ListSeparator(this._language), enumerable.Cast<object>().Select(o => this.Format(format, o, formatProvider)));
			}

			return arg.ToString();
		}
	}
}
