/*
 * Produces a decimal from date parameters of a report formula, either as a SQL expression for a
 * data column or as a value computed in memory. Both paths first check for the two span names; if
 * one matches, a helper that holds the interval and two dates and is built on first use does the
 * work. Otherwise the single date parameter is validated and one component is taken from it, such
 * as the year, month, day, weekday, day of year or days in that month. The SQL path wraps each
 * expression so that a null date gives 0, and the in-memory path returns zero when the parameter
 * value is not a DateTime.
 */
using System;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    /// <summary>
    /// The second type definition is the single-date form, and the first is the span form: a quoted
    /// interval, then a start date, then an end date, in the order DateDiffParameters reads them by
    /// index.
    /// </summary>
    [CustomVariableAttribute( "Day"         )]
    [CustomVariableAttribute( "Day Of Week" )]
    [CustomVariableAttribute( "Day Of Year" )]
    [CustomVariableAttribute( "Days In Month" )]
    [CustomVariableAttribute( "Month"       )]
    [CustomVariableAttribute( "Year"        )]
    [CustomVariableAttribute( "Date Span"   )]
    [CustomVariableAttribute( "Time Span"   )]
    [Common.Reports.Formulas.VariableTypeDefinition( false, typeof( TelveTro.Common.Reports.Formulas.StringInQuotes ),
      typeof( PracticeVariable ), typeof( PracticeVariable ) )]
    [Common.Reports.Formulas.VariableTypeDefinition( false, typeof( PracticeVariable) )]
    public class DateDecimalVariable : DecimalVariable
    {
        /// <summary>
        /// Built on first access through DateDiffParams, so the interval and both dates are
        /// validated once and reused by both the SQL and the in-memory paths.
        /// </summary>
        private DateDiffParameters _dateDiffParams;

        public DateDecimalVariable(Common.Reports.Formulas.VariableDefinition variableDefinition,
            Common.Reports.Formulas.ParameterItemBase[] parameters,
            Common.Reports.Formulas.Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
        }

        protected override string BuildDataColumnExpression()
        {
            if (IsDateDiff)
            {
                return DateDiffParams.BuildDataColumnExpression();
            }

            var firstParameter = GetFirstParameterValidated();
            PracticeFormulaEngine.LoadDataColumn(firstParameter);
            var dataColumnExpression = firstParameter.DataColumnExpression;
            // An empty expression from the loaded column is passed on as an empty string, not
            // wrapped in a null check.
            if (dataColumnExpression.Length == 0)
            {
                return String.Empty;
            }

            switch (VariableName)
            {
                case "Year":
                    // For a column expression X this gives "(case when X is null then 0 else
                    // YEAR(X) end)".
                    return GetCaseWhenExpression(dataColumnExpression, "YEAR({0})");

                case "Month":
                    return GetCaseWhenExpression(dataColumnExpression, "MONTH({0})");

                case "Day":
                    return GetCaseWhenExpression(dataColumnExpression, "DAY({0})");

                case "Day Of Week":
                    // DATEPART(DW) numbers weekdays by the server's DATEFIRST setting, while
                    // EvaluateVariable uses DayOfWeek below, where Sunday is 1.
                    return GetCaseWhenExpression(dataColumnExpression, "DATEPART(DW, {0})");

                case "Day Of Year":
                    return GetCaseWhenExpression(dataColumnExpression, "DATEPART(DY, {0})");

                case "Days In Month":
                    // Gregorian rule: a year divisible by 4 but not by 100 has 29 days in
                    // February, a year divisible by 400 also does, and a multiple of 100 that is
                    // not a multiple of 400 gets 28.
                    return GetCaseWhenExpression(dataColumnExpression,
                        "case when MONTH({0}) in (1, 3, 5, 7, 8, 10, 12) then 31 when MONTH({0}) in (4, 6, 9, 11) " +
                        "then 30 " +
                        " when (YEAR({0}) % 4 = 0 and YEAR({0}) % 100 != 0) or YEAR({0}) % 400 = 0 then 29 else 28 end");

                default:
                    throw new VariableNotSupportedException(this);
            }
        }

        public override object EvaluateVariable()
        {
            if (IsDateDiff)
            {
                return DateDiffParams.EvaluateVariable();
            }

            var firstParameter = GetFirstParameterValidated();
            var dateTimeValue = DateVariable.GetDateValue(firstParameter);
            // A null or non-date value gives a boxed decimal zero, while the component branches
            // below return boxed ints.
            if (!(dateTimeValue is DateTime))
            {
                return decimal.Zero;
            }

            var date = (DateTime)dateTimeValue;
            switch (VariableName)
            {
                case "Year":
                    return date.Year;

                case "Month":
                    return date.Month;

                case "Day":
                    return date.Day;

                case "Day Of Week":
                    return DayOfWeek(date);

                case "Day Of Year":
                    return date.DayOfYear;

                case "Days In Month":
                    return DateTime.DaysInMonth(date.Year, date.Month);

                default:
                    throw new VariableNotSupportedException(this);
            }
        }

        public override bool ShouldRecalculate(Common.Reports.Formulas.RecalculationReasonBase reason)
        {
            return ShouldRecalculatePerDataColumnExpression(reason);
        }

        [NotNull]
        private PracticeVariable GetFirstParameterValidated()
        {
            // Single-date names take exactly one parameter; that parameter must also pass the date
            // data type check at index 0.
            if (Parameters.Length != 1)
            {
                throw new ParameterNotSupportedException(this);
            }

            return GetParameterValidatedAsDateDataType(0);
        }

        [NotNull]
        private static string GetCaseWhenExpression([NotNull] string dataColumnExpression,
            [NotNull] string datePart)
        {
            // Formats in two steps, first putting the column into the date part, where {0} may
            // appear several times as in Days In Month, then wrapping that result in the null
            // check.
            datePart = Common.StringFormatter.Format( datePart, dataColumnExpression );
            return Common.StringFormatter.Format("(case when {0} is null then 0 else {1} end)",
                dataColumnExpression, datePart);
        }

        private static int DayOfWeek(DateTime dateTime)
        {
            // System.DayOfWeek has Sunday as 0, so Sunday maps to 1 and Saturday to 7.
            return (int)dateTime.DayOfWeek + 1;
        }

        private bool IsDateDiff
        {
            get
            {
                return VariableName == "Date Span" || VariableName == "Time Span";
            }
        }

        private DateDiffParameters DateDiffParams
        {
            get
            {
                // A constructor that throws leaves the field null, so invalid parameters throw
                // again on each later access rather than being cached.
                if (_dateDiffParams == null)
                {
                    _dateDiffParams = new DateDiffParameters(this);
                }

                return _dateDiffParams;
            }
        }

        /// <summary>
        /// Holds the validated interval and the two date parameters of a span, and computes the
        /// span as SQL DATEDIFF or in memory.
        /// </summary>
        private class DateDiffParameters
        {
            private readonly DatePartType _datePart;
            private readonly PracticeVariable _startDate;
            private readonly PracticeVariable _endDate;
            private readonly PracticeFormulaEngine PracticeFormulaEngine;

            internal DateDiffParameters( DateDecimalVariable dateDecimalVariable)
            {
                if ( !dateDecimalVariable.IsDateDiff )
                {
                    throw new InvalidOperationException();
                }

                // Span names take three parameters: index 0 is the interval, 1 the start date and
                // 2 the end date.
                if ( dateDecimalVariable.Parameters.Length != 3 )
                {
                    throw new ParameterNotSupportedException(dateDecimalVariable);
                }

                _datePart = GetDatePartTypeValidated( dateDecimalVariable );
                _startDate = dateDecimalVariable.GetParameterValidatedAsDateDataType(1);
                _endDate = dateDecimalVariable.GetParameterValidatedAsDateDataType(2);
                // The engine is kept for loading the date columns and for the language of the
                // overflow message in ToInt.
                PracticeFormulaEngine = dateDecimalVariable.PracticeFormulaEngine;
            }

            internal string BuildDataColumnExpression()
            {
                PracticeFormulaEngine.LoadDataColumn(_startDate);
                PracticeFormulaEngine.LoadDataColumn(_endDate);
                var startDateDataColumnExpression = _startDate.DataColumnExpression;
                var endDateDataColumnExpression = _endDate.DataColumnExpression;
                if ((startDateDataColumnExpression.Length == 0) || (endDateDataColumnExpression.Length == 0))
                {
                    return String.Empty;
                }

                // The enum formats as its member name, so a Month interval over columns A and B
                // gives "(case when A is null or B is null then 0 else DATEDIFF(Month, A, B)
                // end)".
                return
                    Common.InvariantCulture.Format(
                        "(case when {1} is null or {2} is null then 0 else DATEDIFF({0}, {1}, {2}) end)",
                        _datePart, startDateDataColumnExpression, endDateDataColumnExpression);
            }

            internal object EvaluateVariable()
            {
                var startDateValue = DateVariable.GetDateValue(_startDate);
                var endDateValue = DateVariable.GetDateValue(_endDate);
                // If either date is missing or not a DateTime the span is zero.
                if ( !( startDateValue is DateTime ) || !( endDateValue is DateTime ) )
                {
                    return decimal.Zero;
                }

                var dateStart = (DateTime) startDateValue;
                var dateEnd = (DateTime) endDateValue;
                switch ( _datePart )
                {
                    case DatePartType.Year:
                        // Counts calendar year changes, not whole years: the last day of one year
                        // to the first day of the next gives 1.
                        return Years( dateStart, dateEnd );

                    case DatePartType.Quarter:
                        // Start in month 11 of one year and end in month 2 of the next: 1 * 4 + 1
                        // - 4 = 1. The checked block turns int overflow into an OverflowException.
                        return checked( Years( dateStart, dateEnd ) * 4 + Quarter( dateEnd ) - Quarter( dateStart ) );

                    case DatePartType.Month:
                        // Start in month 12 and end in month 1 of the next year: 1 * 12 + 1 - 12 =
                        // 1.
                        return checked( Years( dateStart, dateEnd ) * 12 + dateEnd.Month - dateStart.Month );

                    case DatePartType.DayOfYear:
                    // Day of year is treated as a day count, as DATEDIFF does. The time of day
                    // is dropped, so the count is of midnights crossed.
                    case DatePartType.Day:
                        var span = dateEnd.Date - dateStart.Date;
                        return span.Days;

                    case DatePartType.Week:
                        return Weeks( dateStart, dateEnd );

                    default:
                        // The time parts use the exact elapsed time, and ToInt truncates toward
                        // zero, so 90 minutes is 1 hour and minus 90 minutes is -1.
                        var timeSpan = dateEnd - dateStart;
                        switch ( _datePart )
                        {
                            case DatePartType.Hour:
                                return ToInt( timeSpan.TotalHours );

                            case DatePartType.Minute:
                                return ToInt( timeSpan.TotalMinutes );

                            case DatePartType.Second:
                                return ToInt( timeSpan.TotalSeconds );

                            case DatePartType.Millisecond:
                                return ToInt( timeSpan.TotalMilliseconds );

                            default:
                                throw new InvalidOperationException();
                        }
                }
            }

            private int ToInt(double value)
            {
                // Checked before the cast, which does not itself report an out-of-range double.
                // Milliseconds pass int.MaxValue after about 24.8 days of difference.
                if (value < int.MinValue || int.MaxValue < value)
                {
                    throw new InvalidOperationException(
                        Resources.Reports.VariableStrings.ErrorMessage_DateTimeDifferenceOverflow(
                            PracticeFormulaEngine.LanguageInfo));
                }

                return (int) value;
            }

            private static int Weeks(DateTime dateStart, DateTime dateEnd)
            {
                // Moves each date back to the Sunday that starts its week, with time dropped, so
                // the difference is a whole number of weeks. Saturday to the next day, a Sunday,
                // is 1 week; Sunday to the following Saturday is 0.
                dateStart = dateStart.Date.AddDays(1 - DayOfWeek(dateStart));
                dateEnd = dateEnd.Date.AddDays(1 - DayOfWeek(dateEnd));
                var span = dateEnd - dateStart;
                return span.Days / 7;
            }

            private static int Years(DateTime dateStart, DateTime dateEnd)
            {
                return dateEnd.Year - dateStart.Year;
            }

            private static int Quarter(DateTime dateTime)
            {
                // Months 1 to 3 give 1, 4 to 6 give 2, and 12 gives 14 / 3 = 4.
                return (dateTime.Month + 2) / 3;
            }

            private static DatePartType GetDatePartTypeValidated(DateDecimalVariable dateDecimalVariable)
            {
                var parameterItemBase = dateDecimalVariable.Parameters[0];
                var stringInQuotation = parameterItemBase as TelveTro.Common.Reports.Formulas.StringInQuotes;
                if (stringInQuotation == null)
                {
                    throw new ParameterNotSupportedException( dateDecimalVariable,
                        Resources.Reports.VariableStrings.ParameterName_Interval );
                }

                // Lowercased with the invariant culture, so "YYYY" and "yyyy" both match.
                var interval = Common.InvariantCulture.ToLower(stringInQuotation.Text);

                // Date Span accepts only date-level intervals and Time Span only time-level ones;
                // an interval of the other kind falls to the default and throws. The message lists
                // only a sample of the accepted words.
                if (dateDecimalVariable.VariableName == "Date Span")
                {
                    switch (interval)
                    {
                        case "year":
                        case "yy":
                        case "yyyy":
                            return DatePartType.Year;

                        case "quarter":
                        case "qq":
                        case "q":
                            return DatePartType.Quarter;

                        case "month":
                        case "mm":
                        case "m":
                            return DatePartType.Month;

                        case "dayofyear":
                        case "dy":
                        case "y":
                            return DatePartType.DayOfYear;

                        case "day":
                        case "dd":
                        case "d":
                            return DatePartType.Day;

                        case "week":
                        case "wk":
                        case "ww":
                            return DatePartType.Week;

                        default:
                            throw PracticeVariable.GetNotSupportedException(
                                Resources.Reports.VariableStrings
                                    .ErrorFormat_Variable_DatePart_ParameterIntervalInvalid, dateDecimalVariable,
                                "\"year\", \"month\", \"day\"", null);
                    }
                }

                if (dateDecimalVariable.VariableName == "Time Span")
                {
                    switch (interval)
                    {
                        case "hour":
                        case "hh":
                            return DatePartType.Hour;

                        case "minute":
                        case "mi":
                        case "n":
                            return DatePartType.Minute;

                        case "second":
                        case "ss":
                        case "s":
                            return DatePartType.Second;

                        case "millisecond":
                        case "ms":
                            return DatePartType.Millisecond;

                        default:
                            throw PracticeVariable.GetNotSupportedException(
                                Resources.Reports.VariableStrings
                                    .ErrorFormat_Variable_TimePart_ParameterIntervalInvalid,
                                dateDecimalVariable, "\"hour\", \"minute\", \"second\"", null);
                    }
                }

                throw new VariableNotSupportedException(dateDecimalVariable);
            }

            /// <summary>
            /// The member names are written into the SQL DATEDIFF by BuildDataColumnExpression, so
            /// renaming one changes the generated SQL.
            /// </summary>
            private enum DatePartType
            {
                Year,
                Quarter,
                Month,
                DayOfYear,
                Day,
                Week,
                Hour,
                Minute,
                Second,
                Millisecond,
            }
        }
    }
}
