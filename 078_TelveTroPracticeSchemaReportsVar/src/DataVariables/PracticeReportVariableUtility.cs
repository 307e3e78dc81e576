/*
 * Provides the shared helpers behind the report option variables: it reads custom report options,
 * resolves detail line options and their date windows, and computes firm year and period boundary
 * dates. Every member reads from the PracticeReportFormulaEngine taken from the common engine
 * passed to the constructor. Firm dates all go through GetFirmDate, which finds the interval
 * holding a date, moves it by an offset and evaluates a named firm date variable on the result.
 * The detail line helpers check the parameter text, pick DetailLine1 or DetailLine2, and then
 * derive the actual from/to dates or a per-column date range.
 */
using System;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.Settings;
using static TelveTro.PracticeSchema.TableModules.Firm;
using JetBrains.Annotations;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.PracticeSchema.Resources.Reports;
using TelveTro.Common;

namespace TelveTro.PracticeSchema.Reports.Variables.DataVariables
{
	internal class PracticeReportVariableUtility
	{
		private readonly PracticeReportFormulaEngine _practiceReportFormulaEngine;

		internal PracticeReportVariableUtility(CommonFormulaEngine commonFormulaEngine)
		{
			// The `as` cast leaves the field null when the engine is some other type, and every
			// other member reads through this field.
			_practiceReportFormulaEngine = commonFormulaEngine as PracticeReportFormulaEngine;
		}

		internal DateTime ReportDate
		{ 
			get { return _practiceReportFormulaEngine.ReportDate; } 
		}

		internal PracticeReportFormulaEngine ReportEngine => _practiceReportFormulaEngine;

		internal UserReportOptions ReportOptions => _practiceReportFormulaEngine.Options;

		/// <summary>
		/// True only when the option text is exactly "DebitItems"; a missing option returns the
		/// engine's PoundError text and so compares false.
		/// </summary>
		internal bool FilterLedgerEntryDebitItems => GetOptionValueString("LedgerEntryDebitCredit") == "DebitItems";

		/// <summary>
		/// Null when the option is absent, otherwise the option's integer value.
		/// </summary>
		internal int? FilterByEngagementOfficeKey => GetOptionValueInt32("FilterByEngagementOfficeKey");

		/// <summary>
		/// With an office filter, the by-office format gets the open date followed by the office
		/// key; without one, the no-filter format gets only the open date.
		/// </summary>
		internal string FilterByEngagementOfficeKeyFunctionName(string openDate, string tableFunctionNoFilter, string tableFunctionByOffice)
		{
			int? officeFilter = FilterByEngagementOfficeKey;
			if (officeFilter.HasValue)
				return InvariantCulture.Format(tableFunctionByOffice, openDate, officeFilter);

			return StringFormatter.Format(tableFunctionNoFilter, openDate);
		}

		/// <summary>
		/// The boolean becomes the firm date variable name that GetFirmDate evaluates; because the
		/// name lacks the "Period" prefix, year intervals are used.
		/// </summary>
		internal object GetFirmYearDate(object date, ParameterItemBase yearOffset, bool isYearStart)
		{
			return GetFirmDate(date, yearOffset, isYearStart ? "Year Start" : "Year End");
		}

		/// <summary>
		/// Names starting with "Period" make GetFirmDate step through period intervals instead of
		/// years.
		/// </summary>
		internal object GetFirmPeriodDate(object date, ParameterItemBase periodOffset, bool isPeriodStart)
		{
			return GetFirmDate(date, periodOffset, isPeriodStart ? "Period Start" : "Period End");
		}

		/// <summary>
		/// A resolved period date equal to PeriodBeginDateColumnDescriptor.MinValue counts as not
		/// existing, and that value is the only one that gives false.
		/// </summary>
		internal bool DoesPeriodDateExist(object date, ParameterItemBase periodOffset, bool isPeriodStart)
		{
			object periodDate = GetFirmPeriodDate(date, periodOffset, isPeriodStart);
			return !(PeriodBeginDateColumnDescriptor.MinValue.Equals(periodDate));
		}

		/// <summary>
		/// Builds aging header text. The period offset is the parameter just before firstLastIndex,
		/// and an optional "first" or "last" counts only when it is the final parameter. For
		/// example, with firstLastIndex 1 and parameters ["3", "last"], the offset is "3" and
		/// isLast is true.
		/// </summary>
		[NotNull]
		internal object GetPeriodAgingHeader([NotNull]VariableBase variableBase, [NotNull]object date, int firstLastIndex)
		{
			ParameterItemBase[] parameters = variableBase.Parameters;
			ParameterItemBase periodOffset = parameters[firstLastIndex - 1];
			ParameterItemBase firstLastOptional = parameters.Length == (firstLastIndex + 1) ? parameters[firstLastIndex] : null;

			bool isFirst = false, isLast = false;
			if (firstLastOptional != null)
			{
				string firstLast = ((StringParameter)firstLastOptional).Text;
				isFirst = firstLast == "first";
				isLast = firstLast == "last";
				if (!isFirst && !isLast)
					throw new ParameterNotSupportedException(variableBase, VariableStrings.ParameterName_First_Last);
			}

			// Only the start of the offset period is checked here; the end is checked later, and
			// only when it is needed.
			var periodStartExists = DoesPeriodDateExist(date, periodOffset, true);
			// "first" returns the passed-in date itself, formatted, with a trailing "+" when the
			// offset period has no start.
			if (isFirst)
			{
				var sendBackDate = GetFormattedDate_FullShortDate(date);
				return periodStartExists ? sendBackDate : AddPlusSignToDate(sendBackDate);
			}

			object endDate = GetFormattedDate_FullShortDate(GetFirmPeriodDate(date, periodOffset, false));
			// With no first/last flag and an existing start, the plain formatted end date is the
			// header.
			if (!isLast && periodStartExists)
				return endDate;

			// For "last", or when the start is missing, the result is the end date with "+" if
			// that end exists, and otherwise an empty string.
			var periodEndExists = DoesPeriodDateExist(date, periodOffset, false);
			return periodEndExists ? AddPlusSignToDate(endDate) : string.Empty;
		}

		/// <summary>
		/// Converts the value to display text before appending "+", so the result is always a
		/// string.
		/// </summary>
		private string AddPlusSignToDate(object formattedDate)
		{
			return ReportEngine.ConvertToDisplayString(formattedDate) + "+";
		}
		/// <summary>
		/// A missing option returns the engine's PoundError text instead of null, and a null value
		/// becomes an empty string. Invariant formatting is the default, so comparisons such as
		/// "DebitItems" do not depend on the user's locale.
		/// </summary>
		[NotNull]
		internal string GetOptionValueString(string optionName, bool invariantCulture = true)
		{
			var customOption = ReportOptions.CustomOptions[optionName];
			if (customOption == null)
				return ReportEngine.PoundError;

			var v = customOption.ValuePerType ?? string.Empty;
			return invariantCulture ? InvariantCulture.ToString(v) : ReportEngine.ConvertToDisplayString(v);
		}

		internal int? GetOptionValueInt32(string optionName)
		{
			var customOption = ReportOptions.CustomOptions[optionName];
			// A missing option gives null; otherwise the option's ValueAsInt32 is returned as an
			// int?.
			return customOption == null ? null : (int?)customOption.ValueAsInt32;
		}

		/// <summary>
		/// A null option returns PoundError instead of a date, so callers that cast the result to
		/// DateTime need a non-null option. The dates are resolved against the report date, the
		/// Firm_Date table and the firm settings.
		/// </summary>
		internal object DetailLineDate(DetailLineOption detailLineOption, bool isFromDate)
		{
			if (detailLineOption == null)
				return ReportEngine.PoundError;
			var firmDateTable = ReportEngine.Context.Tables["Firm_Date"];
			FirmSettings firmSettings = ReportEngine.FirmSettings;
			return
				isFromDate
				? detailLineOption.GetActualFromDate(ReportDate, firmDateTable, firmSettings)
				: detailLineOption.GetActualToDate(ReportDate, firmDateTable, firmSettings);
		}

		/// <summary>
		/// The parameter text must be exactly "1" or "2"; anything else throws, and the selected
		/// option itself is annotated as possibly null.
		/// </summary>
		[CanBeNull]
		internal DetailLineOption DetailLineOption([NotNull]VariableBase variableBase, int detailLineIndex = 0)
		{
			var detailLineNumber = variableBase.Parameters[detailLineIndex].StringRepresentation;
			if (detailLineNumber != "1" && detailLineNumber != "2")
				throw new ParameterNotSupportedException(variableBase, VariableStrings.ParameterName_DetailLineNumber);

			return detailLineNumber == "1"
					? ReportOptions.DetailLine1 
					: ReportOptions.DetailLine2;
		}

		[CanBeNull]
		internal Tuple<DateTime, DateTime> DetailLineColumnDateRange([NotNull]VariableBase variableBase, int detailLineIndex = 0)
		{
			DetailLineOption detailLineOption = DetailLineOption(variableBase, detailLineIndex);
			if (detailLineOption == null)
				throw new InvalidOperationException();

			// The column number is the parameter right after the detail line number, and a
			// prebuilt exception is handed over for reporting a bad value.
			int detailLineColumnNumber = Data.DetailLineOption.GetValidColumnNumber(
				variableBase.Parameters[detailLineIndex + 1].StringRepresentation,
				new ParameterNotSupportedException(variableBase, VariableStrings.ParameterName_ColumnNumber));

			return DetailLineColumnDateRange(detailLineOption, detailLineColumnNumber, variableBase);
		}

		[CanBeNull]
		internal Tuple<DateTime, DateTime> DetailLineColumnDateRange(
			[NotNull]DetailLineOption detailLineOption, int detailLineColumnNumber, VariableBase variableBase = null)
		{
			// Column numbers start at 1, so column 1 becomes index 0; column 0 or a negative
			// number throws.
			var index = detailLineColumnNumber - 1;
			if (index < 0)
				throw new InvalidOperationException();

			var detailLineDateFrom = (DateTime)DetailLineDate(detailLineOption, true);
			var detailLineDateTo = (DateTime)DetailLineDate(detailLineOption, false);

			Tuple<DateTime, DateTime> result;
			DateRangeBasedOn dateRangeBasedOn = detailLineOption.DateRangeBasedOn;
			switch (dateRangeBasedOn)
			{
				// Each day column is a single day, so a from date D and column 3 give index 2 and
				// the range D+2 to D+2.
				case DateRangeBasedOn.ReportColumnsByDay:
					var dateResult = detailLineDateFrom.AddDays(index);
					result = Tuple.Create(dateResult, dateResult);
					break;
				// Week columns advance 7 days per index, then GetActualDateRange widens that day
				// to its week, with Saturday passed as the day-of-week argument.
				case DateRangeBasedOn.ReportColumnsByWeek:
					result = Data.DetailLineOption.GetActualDateRange(detailLineDateFrom.AddDays(index * 7), ReportEngine.FirmSettings, DetailDateRange.Week, DateRangeBasedOn.None, DayOfWeek.Saturday);
					break;
				case DateRangeBasedOn.ReportColumnsByMonth:
					// Month columns advance one month per index from the from date before widening
					// to the whole month.
					result = Data.DetailLineOption.GetActualDateRange(detailLineDateFrom.AddMonths(index), ReportEngine.FirmSettings, DetailDateRange.Month, DateRangeBasedOn.None, DayOfWeek.Saturday);
					break;
				case DateRangeBasedOn.ReportColumnsByPeriod:
					// The column index is used as the period offset from the period that holds the
					// from date.
					ParameterItemBase periodOffset = new StringParameter(InvariantCulture.ToString(index));
					DateTime periodStart = (DateTime)GetFirmPeriodDate(detailLineDateFrom, periodOffset, true);
					DateTime periodEnd = (DateTime)GetFirmPeriodDate(detailLineDateFrom, periodOffset, false);
					// An end equal to MaxValue means that period has no end. For column 1 the
					// detail line to date is used instead. Otherwise, when the previous period
					// does end, this column is capped at the to date; if the previous period has
					// no end either, the end stays MaxValue.
					if (periodEnd == PeriodBeginDateColumnDescriptor.MaxValue)
					{
						if (index == 0)
						{
							periodEnd = detailLineDateTo;
						}
						else
						{
							periodOffset = new StringParameter(InvariantCulture.ToString(index - 1));
							periodEnd = (DateTime)GetFirmPeriodDate(detailLineDateFrom, periodOffset, false);
							if (periodEnd != PeriodBeginDateColumnDescriptor.MaxValue)
								periodEnd = detailLineDateTo;
						}
					}
					result = Tuple.Create(periodStart, periodEnd);
					break;
				default:
					// Only the ReportColumns options define columns. Without a variable the error
					// is a NotSupportedException with a formatted message; with one it is a
					// ParameterNotSupportedException.
					if (variableBase == null)
						throw new NotSupportedException(ReportEngine.FormatDisplayString(VariableStrings.ErrorFormat_BasedOn_InvalidColumnBasedOn, dateRangeBasedOn));
					throw new ParameterNotSupportedException(variableBase, dateRangeBasedOn.ToString());
			}

			// A column whose end falls after the detail line to date does not exist, and null is
			// returned for it; callers test for null to hide such columns.
			if (result.Item2 > detailLineDateTo)
				return null;
			return result;
		}

		internal FilterReportOption FilterReportOption(ParameterItemBase stringParameter)
		{
			if (ReportEngine.Filters == null)
				return null;

			// The filter option list is loaded once and cached in ScratchHash under this key, so
			// later calls in the same report reuse it.
			var list = ReportEngine.ScratchHash["Filter_Report_Option_List"] as System.Collections.Generic.List<FilterReportOption>;
			if (list == null)
			{
				list = ReportEngine.Filters.GetFilterReportOptionList(ReportOptions.FilterKey, ReportOptions.FilterDataSet, ReportEngine.DataService);
				ReportEngine.ScratchHash.Add("Filter_Report_Option_List", list);
			}

			// The parameter is a 1-based position; a position past the end of the list returns
			// null.
			int index = InvariantCulture.ToInt32(((StringParameter)stringParameter).Text) - 1;
			if (index >= list.Count)
				return null;

			return list[index];
		}

		internal GroupingStringVariable GroupingStringVariable(string formula)
		{
			// Returns null when the parsed formula is not a GroupingStringVariable.
			return TextWithFormulasUtility.GetSingleParsedFormula(formula, ReportEngine) as GroupingStringVariable;
		}

		internal ReportGroup ReportGroup(ParameterItemBase stringParameter)
		{
			// The group number in the parameter is 1-based.
			int index = InvariantCulture.ToInt32(((StringParameter)stringParameter).Text) - 1;
			return ReportOptions.ReportGroups[index];
		}

		internal string GetFormattedDate_RegionalLongDate(DateTime dateTime)
		{
			return ReportEngine.FormatToString(dateTime, OutputFormatDate.RegionalLongDate);
		}

		internal string GetFormattedDate_RegionalYearLongMonthNameDay(object dateValue)
		{
			// A DateTime is formatted; any other value must already be a string.
			return dateValue is DateTime ?
					ReportEngine.FormatToString((DateTime)dateValue, OutputFormatDate.RegionalYearLongMonthNameDay) :
					(string)dateValue;
		}




		private object GetFormattedDate_FullShortDate(object dateToFormat)
		{
			// A null value becomes DBNull.Value, and non-DateTime values pass through unformatted.
			var date = dateToFormat ?? DBNull.Value;
			return date is DateTime ? ReportEngine.FormatToString((DateTime)date, OutputFormatDate.FullShortDate) : date;
		}

		private object GetFirmDate(object date, ParameterItemBase offset, string variableName)
		{
			// The "Period" prefix chooses period intervals over year intervals. The interval
			// holding the date is shifted by the offset, and the named variable is evaluated on
			// the shifted interval.
			var isPeriod = StringOrdinal.StartsWith(variableName, "Period");

			var currentInterval = FirmDateRowVariable.FindContainingInterval(isPeriod, ReportEngine, date);
			var otherInterval = FirmDateRowVariable.AddInterval(isPeriod, ReportEngine, currentInterval, offset);
			return FirmDateVariable.EvaluateVariable(variableName, ReportEngine, otherInterval);
		}
	}
}
