/*
 * Converts between output format type names, report masks, culture-specific UI patterns and date
 * patterns. Numeric mappings are generated for Number, Currency and Percentage at every decimal
 * count from 0 to the custom-field scale maximum; date mappings come from each OutputFormatDate
 * value. One OutputFormatConverter is cached in a static field on first use with the provider
 * passed then, and later calls reuse it whatever provider they pass until Reset clears it. Lookups
 * of format types go through GetMatch, which throws for an unknown name other than "Custom".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables.Data
{
	using CustomDataType = DataEnumerations.OutputFormatCategory;
	using Number = Tuple<DataEnumerations.OutputFormatCategory, int, bool, bool>;

	public static class OutputFormatManager
	{
		/// <summary>
		/// Numeric type names read as category, a dot, one decimal-places digit, then ',' for digit
		/// grouping or 'x' for none, then 'p' for parentheses on negatives or '-' for none; names
		/// without a dot are date or time types.
		/// </summary>
		public const string DefaultNegativeFormatType = "Number.2,p";
		public const string DefaultNumericFormatType = "Number.2,-";
		public const string DefaultCurrencyFormatType = "Currency.2,-";
		public const string DefaultPercentageFormatType = "Percentage.2,-";
		public const string DefaultDateFormatType = "FullShortDate";
		public const string CustomOutputFormatType = "Custom";

		private const string UnexpectedDateFormatPattern = "unexpected date format pattern";

		private static OutputFormatConverter _outputFormatConverter;

		public static void Reset()
		{
			_outputFormatConverter = null;
		}

		/// <summary>
		/// Only the five default types map here; any other name throws NotSupportedException.
		/// </summary>
		public static string GetDefaultOutputFormatMask(string defaultOutputFormatType)
		{
			switch (defaultOutputFormatType)
			{
				case DefaultNegativeFormatType:
					return @"#,##0.00;(#,##0.00)";
				case DefaultNumericFormatType:
					return @"#,##0.00";
				case DefaultCurrencyFormatType:
					return @"$#,##0.00";
				case DefaultPercentageFormatType:
					return @"#,##0.00%";
				case DefaultDateFormatType:
					return @"MM/dd/yyyy";
				default:
					throw new NotSupportedException();
			}
		}

		public static string GetDefaultNumericFormatMask(string value)
		{
			// Doubled braces give literal braces, so value "Amount" yields "{Amount:#,##0.00}".
			return StringFormatter.Format("{{{0}:{1}}}", value, GetDefaultOutputFormatMask(DefaultNumericFormatType));
		}

		public static string GetDefaultNumericFormatType(int decimalPlaces)
		{
			// Swaps the '2' in "Number.2,-" for the requested count, so 4 gives "Number.4,-".
			return DefaultNumericFormatType.Replace("2", InvariantCulture.ToString(decimalPlaces));
		}

		public static string GetNumericFormatType(string formatType, int decimalPlaces, bool useDigitGroupingSymbol, bool useParenthesesForNegatives)
		{
			// For example ("Currency", 2, true, false) gives "Currency.2,-", and ("Number", 0,
			// false, true) gives "Number.0xp".
			return InvariantCulture.Format("{0}.{1}{2}{3}", formatType, decimalPlaces, (useDigitGroupingSymbol ? "," : "x"), (useParenthesesForNegatives ? "p" : "-"));
		}

		/// <summary>
		/// Null, "Custom" and dotless date names all return null here.
		/// </summary>
		public static Number GetNumericFormatInfo(string outputFormatType)
		{
			if (!IsNumericFormatType(outputFormatType))
				return null;

			string[] formatPieces = outputFormatType.Split('.');

			string prefix = formatPieces[0];
			string suffix = formatPieces[1];

			// Any prefix other than Number or Currency is read as Percentage.
			CustomDataType dataType = prefix == "Number" ? CustomDataType.Number :
										prefix == "Currency" ? CustomDataType.Currency : CustomDataType.Percentage;

			// Only one character is read, so '2' (code 50) minus 48 gives 2 decimal places.
			int decimalPlaces = suffix[0] - 48; // subtract '0'
			bool useDigitGroupingSymbol = suffix[1] == ',';
			bool useNegativeParentheses = suffix[2] == 'p';

			return Tuple.Create(dataType, decimalPlaces, useDigitGroupingSymbol, useNegativeParentheses);
		}
		[NotNull]
		public static string GetAlignDecimalsSuffix(string outputFormat)
		{
			// Returns what follows the last '0', so "#,##0.00%" gives "%" and
			// "#,##0.00;(#,##0.00)" gives ")"; a mask with no '0' throws.
			int zeroIndex = StringOrdinal.LastIndexOf(outputFormat, "0");
			if (zeroIndex == -1)
				throw new InvalidOperationException();

			return outputFormat.Substring(zeroIndex + 1);
		}

		public static bool IsCurrencyFormatType([NotNull] string outputFormatType)
		{
			return StringOrdinal.StartsWith(outputFormatType, "Currency.");
		}

		public static bool IsNumericFormatType([CanBeNull] string outputFormatType)
		{
			return IsNonCustomType(outputFormatType, true);
		}

		public static bool IsDateTimeFormatType([CanBeNull] string outputFormatType)
		{
			return IsNonCustomType(outputFormatType, false);
		}

		public static bool IsDateFormatType([CanBeNull] string outputFormatType)
		{
			return IsDateTimeFormatType(outputFormatType) && !StringOrdinal.EndsWith(outputFormatType, "Time");
		}

		public static bool IsTimeFormatType([CanBeNull] string outputFormatType)
		{
			return IsDateTimeFormatType(outputFormatType) && StringOrdinal.EndsWith(outputFormatType, "Time");
		}

		private static bool IsNonCustomType([CanBeNull] string outputFormatType, bool isNumericFormatType)
		{
			// Null and "Custom" are neither kind; otherwise the presence of a dot separates
			// numeric types from date and time types.
			return outputFormatType != null && outputFormatType != CustomOutputFormatType && StringOrdinal.Contains(outputFormatType, ".") == isNumericFormatType;
		}

		[NotNull]
		public static Dictionary<string, string> MapOutputFormatTypeToARMask([NotNull] IFormatProvider formatProvider)
		{
			// Hands back the cached converter's own dictionary, so a caller's changes show up in
			// every later lookup.
			return GetOutputFormatConverter(formatProvider)._outputFormatTypeToARMask;
		}

		[CanBeNull]
		public static string GetARMask([NotNull] Dictionary<string, string> outputFormatTypeToARMask, [CanBeNull] string outputFormatType, [CanBeNull] string outputFormat)
		{
			if (outputFormatTypeToARMask == null)
				throw new ArgumentNullException("outputFormatTypeToARMask");

			// Null or empty types give null; a type missing from the map throws unless it is
			// "Custom", which returns outputFormat.
			return OutputFormatConverter.GetMatch(outputFormatTypeToARMask, outputFormatType, outputFormat, true);
		}

		[CanBeNull]
		public static string GetARMask([NotNull] IFormatProvider formatProvider, [CanBeNull] string outputFormatType, string outputFormat = null)
		{
			return GetOutputFormatConverter(formatProvider).GetARMask(outputFormatType, outputFormat, true);
		}

		[NotNull]
		public static string GetUIPattern([NotNull] IFormatProvider formatProvider, [CanBeNull] string outputFormatType, string outputFormat = null)
		{
			return GetOutputFormatConverter(formatProvider).GetUIPattern(outputFormatType, outputFormat);
		}

		[CanBeNull]
		public static string GetOutputFormatType([NotNull] IFormatProvider formatProvider, [CanBeNull] string uiPattern)
		{
			return GetOutputFormatConverter(formatProvider).GetOutputFormatType(uiPattern);
		}

		public static void ValidateOutputFormatType([NotNull] IFormatProvider formatProvider, string outputFormatType, string outputFormat)
		{
			FormulaEngine.ValidateEnglishFormatProviderForUnitTest(formatProvider);

			// A known type passes only when Currency types contain "2," and Percentage types end
			// in ",-", so "Currency.0,-" and "Percentage.2,p" fail; "Custom" falls through to the
			// custom date pattern check.
			if (GetARMask(formatProvider, outputFormatType) != null)
			{
				if ((!StringOrdinal.StartsWith(outputFormatType, "Currency.") || StringOrdinal.Contains(outputFormatType, "2,")) &&
					(!StringOrdinal.StartsWith(outputFormatType, "Percentage.") || StringOrdinal.EndsWith(outputFormatType, ",-")))
				{
					return;
				}
			}
			else if (DataEnumerations.OutputFormatDates.ValidateCustomDatePattern(outputFormat))
			{
				return;
			}

			throw new InvalidOperationException("unexpected output format type");
		}

		internal static bool GetDateFormatPatternCanRetryForTest(InvalidOperationException e, ref string variableText, PracticeFormulaEngine formulaEngine)
		{
			// Runs only under testing and only for the unexpected-date message; returns true when
			// rewriting the Date Format parameters changed the text, and false otherwise, since a
			// retry with unchanged text would fail the same way.
			if (DataEnumerations.OutputFormatDates.IsTesting() && e.Message == UnexpectedDateFormatPattern)
			{
				string updatedText = PracticeFormulaUtility.UpdateTextWithFormulas(variableText, formulaEngine, OutputFormatManager_2014_1_0_25.ConvertDateFormatPatternToOutputFormatDate);
				if (variableText != updatedText)
				{
					variableText = updatedText;
					return true;
				}
			}
			return false;
		}

		internal static string GetDateFormatPattern([NotNull] IFormatProvider formatProvider, [NotNull] string outputFormat)
		{
			// Known date type names give the culture's pattern; anything else is taken as a custom
			// pattern and returned as is, though under testing an invalid one throws.
			string formatPattern = GetOutputFormatConverter(formatProvider).GetDatePattern(outputFormat);
			if (formatPattern != null)
				return formatPattern;

			if (DataEnumerations.OutputFormatDates.IsTesting() && !DataEnumerations.OutputFormatDates.ValidateCustomDatePattern(outputFormat))
				throw new InvalidOperationException(UnexpectedDateFormatPattern);

			return outputFormat;
		}

		internal static string GetNumberFormatPattern([NotNull] IFormatProvider formatProvider, [NotNull] string outputFormat)
		{
			// The lookup flag is false here, so an unknown name gives null instead of throwing.
			string numberFormatPattern = GetOutputFormatConverter(formatProvider).GetARMask(outputFormat, null, false);
			if (numberFormatPattern != null)
				return numberFormatPattern;

			if (DataEnumerations.OutputFormatDates.IsTesting())
				throw new InvalidOperationException("unexpected number format pattern");

			return outputFormat;
		}

		internal static Dictionary<string, string> MapNumericFormatTypeToPattern(IFormatProvider formatProvider = null, bool isARMask = false)
		{
			NumberFormatInfo numberFormatInfo;
			// With no provider, fixed separators are used: comma grouping, dot decimals and "$"
			// before the number.
			if (formatProvider == null)
			{
				numberFormatInfo = new NumberFormatInfo
				{
					NumberGroupSeparator = ",",
					NumberDecimalSeparator = ".",
					CurrencySymbol = "$",
					CurrencyPositivePattern = 0,
				};
			}
			else
			{
				numberFormatInfo = CurrentCultureInfo.GetInstance(formatProvider).NumberFormat;
				// A fresh NumberFormatInfo is built instead of changing the culture's; AR masks
				// force "," and "." while UI patterns keep the culture's separators, with a
				// no-break space turned into a plain space.
				numberFormatInfo = new NumberFormatInfo
				{
					NumberGroupSeparator = isARMask ? "," : numberFormatInfo.NumberGroupSeparator.Replace('\u00A0', ' '),
					NumberDecimalSeparator = isARMask ? "." : numberFormatInfo.NumberDecimalSeparator,
					CurrencySymbol = numberFormatInfo.CurrencySymbol,
					CurrencyPositivePattern = numberFormatInfo.CurrencyPositivePattern,
				};
			}

			// With defaults this gives "#,##" and "0.".
			string groupingPattern = StringFormatter.Format("#{0}##", numberFormatInfo.NumberGroupSeparator);
			string decimalPattern = StringFormatter.Format("0{0}", numberFormatInfo.NumberDecimalSeparator);
			string currencyPattern;
			// {0} is the currency symbol and {1} the number, so pattern 1 puts the symbol after
			// the number.
			switch (numberFormatInfo.CurrencyPositivePattern)
			{
				case 0: // $n
					currencyPattern = "{0}{1}";
					break;
				case 1: // n$
					currencyPattern = "{1}{0}";
					break;
				case 2: // $ n
					currencyPattern = "{0} {1}";
					break;
				default: // Should never happen
					Debug.Assert(numberFormatInfo.CurrencyPositivePattern == 3);
					currencyPattern = "{1} {0}";
					break;
			}

			var numberFormatTypeToPattern = new Dictionary<string, string>();
			int maxDecimalPlaces = TableModules.CustomField.ScaleColumnDescriptor.MaxValue;
			// With defaults at 2 places: decimals "0.00", decimalGroups "#,##0.00", currency
			// "$0.00" and "$#,##0.00", percentage "0.00%" and "#,##0.00%".
			for (int decimalPlaces = 0; decimalPlaces <= maxDecimalPlaces; ++decimalPlaces)
			{
				// Zero places gives plain "0" with no decimal separator.
				string decimals = decimalPlaces == 0 ? "0" : decimalPattern + new string('0', decimalPlaces);
				string decimalGroups = groupingPattern + decimals;

				AddNumericFormatTypes(numberFormatTypeToPattern, "Number", decimalPlaces, decimals, decimalGroups);
				string decimalCurrency = StringFormatter.Format(currencyPattern, numberFormatInfo.CurrencySymbol, decimals);
				string decimalCurrencyGroups = StringFormatter.Format(currencyPattern, numberFormatInfo.CurrencySymbol, decimalGroups);
				AddNumericFormatTypes(numberFormatTypeToPattern, "Currency", decimalPlaces, decimalCurrency, decimalCurrencyGroups);
				AddNumericFormatTypes(numberFormatTypeToPattern, "Percentage", decimalPlaces, decimals + "%", decimalGroups + "%");
			}

			return numberFormatTypeToPattern;
		}
		private static void AddNumericFormatTypes(Dictionary<string, string> typeToPattern, string formatType, int decimalPlaces, string decimalFormat, string decimalGrouping)
		{
			// The semicolon splits positive and negative sections, so "#,##0.00" becomes
			// "#,##0.00;(#,##0.00)".
			var decimalParenthesesFormat = StringFormatter.Format("{0};({0})", decimalFormat);
			var decimalGroupingParentheses = StringFormatter.Format("{0};({0})", decimalGrouping);
			typeToPattern.Add(InvariantCulture.Format("{0}.{1}x-", formatType, decimalPlaces), decimalFormat);
			typeToPattern.Add(InvariantCulture.Format("{0}.{1},-", formatType, decimalPlaces), decimalGrouping);

			// Percentage gets only the '-' forms, so no "Percentage.N,p" key exists; Number and
			// Currency get four keys per decimal count, and a repeated key would make Add throw.
			if (formatType != "Percentage")
			{
				typeToPattern.Add(InvariantCulture.Format("{0}.{1}xp", formatType, decimalPlaces), decimalParenthesesFormat);
				typeToPattern.Add(InvariantCulture.Format("{0}.{1},p", formatType, decimalPlaces), decimalGroupingParentheses);
			}
		}

		private static OutputFormatConverter GetOutputFormatConverter([NotNull] IFormatProvider formatProvider)
		{
			// Only the first provider shapes the cache; call Reset before switching culture.
			if (_outputFormatConverter == null)
				_outputFormatConverter = new OutputFormatConverter(formatProvider);

			return _outputFormatConverter;
		}

		private class OutputFormatConverter
		{
			private readonly Dictionary<string, string> _outputFormatTypeToDatePattern;
			/// <summary>
			/// Exposed to the outer class so MapOutputFormatTypeToARMask can return it.
			/// </summary>
			internal readonly Dictionary<string, string> _outputFormatTypeToARMask;
			private readonly Dictionary<string, string> _outputFormatTypeToUIPattern;
			private readonly Dictionary<string, string> _uiPatternToOutputFormatType;

			internal OutputFormatConverter([NotNull] IFormatProvider formatProvider)
			{
				if (formatProvider == null)
					throw new ArgumentNullException("formatProvider");

				_outputFormatTypeToDatePattern = new Dictionary<string, string>();
				// Starts with the numeric masks; the loop below adds the date entries to this same
				// dictionary.
				_outputFormatTypeToARMask = MapNumericFormatTypeToPattern(formatProvider, true);
				_outputFormatTypeToUIPattern = MapNumericFormatTypeToPattern(formatProvider);
				// ToDictionary throws on a repeated value, so each numeric UI pattern must be
				// distinct at this point.
				_uiPatternToOutputFormatType = _outputFormatTypeToUIPattern.ToDictionary(entry => entry.Value, entry => entry.Key); // Reverse meaning of dictionary keys and values
				var dateTimeFormatInfo = CurrentCultureInfo.GetInstance(formatProvider).DateTimeFormat;
				// Each date type maps to the culture's converted date pattern in both the date map
				// and the AR mask map.
				foreach (DataEnumerations.OutputFormatDate outputFormatDate in Enum.GetValues(typeof(DataEnumerations.OutputFormatDate)))
				{
					string outputFormatText = outputFormatDate.ToString();
					string formatPattern = DataEnumerations.OutputFormatDates.GetConvertedDatePattern(outputFormatDate, formatProvider);

					_outputFormatTypeToDatePattern.Add(outputFormatText, formatPattern);
					_outputFormatTypeToARMask.Add(outputFormatText, formatPattern);

					//
					//	NOTE: DataEnumerations.GetConvertedDatePattern will always returned a standard pattern for the given 'formatProvider'. For the English US
					//	current-culture only, the shorthand format pattern will also have an associated standard format pattern (i.e., "d" = "shortDatePattern").
					//	However, GetConvertedDatePattern will not provide the shorthand pattern for any other current-culture.
					//	The user could still request a custom formula or reference parameter of "ModifiedDate.L()", which would then call OutputFormatDates.FormatDateForUIEntry.
					//	In that case, the date-pattern result will still be derived by way of OutputFormatManager.OutputFormatConverter.GetMatch.
					//	Therefore, we guard against non-US English by not adding the shorthand date-format pattern to the UI-to-OutputFormat type lookup.
					//
					if (formatPattern.Length == 1) // A "d" shorthand pattern?
					{
						// Is this a single character shorthand pattern?
						_uiPatternToOutputFormatType.Add(formatPattern, outputFormatText);
						// A one-character pattern also maps itself and any equivalent shorthand
						// back to the type, and is then expanded into the full culture pattern
						// stored as the UI pattern.
						string equivalentShorthandPattern = DataEnumerations.OutputFormatDates.GetEquivalentShorthandPattern(formatPattern);
						if (equivalentShorthandPattern != null)
							_uiPatternToOutputFormatType.Add(equivalentShorthandPattern, outputFormatText);

						formatPattern = DataEnumerations.OutputFormatDates.GetUIPatternFromShorthandPattern(formatPattern, dateTimeFormatInfo);
					}
					_outputFormatTypeToUIPattern.Add(outputFormatText, formatPattern);
					// The first date type to claim a pattern keeps the reverse entry.
					if (!_uiPatternToOutputFormatType.ContainsKey(formatPattern)) //You can get duplicate patterns in England as some formats are the same.
					{
						_uiPatternToOutputFormatType.Add(formatPattern, outputFormatText);
					}
				}
			}

			[CanBeNull]
			internal string GetDatePattern([NotNull] string outputFormat)
			{
				return GetMatch(_outputFormatTypeToDatePattern, outputFormat, null);
			}

			[CanBeNull]
			internal string GetARMask([CanBeNull] string outputFormatType, string outputFormat = null, bool isOutputFormatTypeLookup = false)
			{
				return GetMatch(_outputFormatTypeToARMask, outputFormatType, outputFormat, isOutputFormatTypeLookup);
			}

			[NotNull]
			internal string GetUIPattern([CanBeNull] string outputFormatType, [CanBeNull] string outputFormat)
			{
				// A null or empty type gives an empty string instead of null.
				return GetMatch(_outputFormatTypeToUIPattern, outputFormatType, outputFormat, true) ?? string.Empty;
			}

			[CanBeNull]
			internal string GetOutputFormatType([CanBeNull] string uiPattern)
			{
				// The lookup flag is false, so an unknown UI pattern falls back to "Custom"
				// instead of throwing.
				return GetMatch(_uiPatternToOutputFormatType, uiPattern, CustomOutputFormatType);
			}

			[CanBeNull]
			internal static string GetMatch([NotNull] Dictionary<string, string> map, [CanBeNull] string keyValue, [CanBeNull] string defaultValue, bool isOutputFormatTypeLookup = false)
			{
				// The early return also keeps null away from TryGetValue, which would throw on a
				// null key.
				if (String.IsNullOrEmpty(keyValue))
					return null;

				string patternOrType;
				if (map.TryGetValue(keyValue, out patternOrType))
					return patternOrType;

				// For example "Number.9,q" throws here, while "Custom" returns defaultValue.
				if (isOutputFormatTypeLookup && keyValue != CustomOutputFormatType)
					throw new InvalidOperationException("OutputFormatType != Custom");

				return defaultValue;
			}
		}
	}
}
