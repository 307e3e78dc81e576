using System;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.Resources.Reports;
using static TelveTro.PracticeSchema.TableModules.Firm;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    /// <summary>
    /// This variable handles the following special types of data date formulas:
    ///
    /// System formulas:
    /// Maximum Date                    function returns the max date ()
    /// Minimum Date                    function returns the min date ()
    /// Today's Date                    function returns the current date without time ()
    /// Date Time Now                   function returns the current date with a time
    ///
    /// parametered functions:
    /// Add Days(date, days to add)     function returns a new date with the days to add added
    /// Add Months(date, months to add) function returns a new date with the months to add added
    /// 
    /// Date Format(standard practice date parameter, date format output pattern)   function returns a string with the item formatted to the output row:
    ///                                                                             Just like PracticeFormulaEngine.FormatToString()
    /// 
    /// New 10.3 extended functions...
    /// Date(year parameter, month parameter, day parameter)
    /// </summary>
    [VariableTypeDefinition]
    [VariableTypeDefinition(false, typeof(PracticeVariable), typeof(StringParameter))]
    [VariableTypeDefinition(false, typeof(PracticeVariable), typeof(StringInQuotes))]
    [VariableTypeDefinition(false, typeof(StringParameter), typeof(StringParameter))]
    [VariableTypeDefinition(false, typeof(StringParameter), typeof(StringInQuotes))]
    [CustomVariable("Maximum Date")]
    [CustomVariable("Minimum Date")]
    [CustomVariable("Today's Date")]
    [CustomVariable("Date Time Now")]
    [CustomVariable("Add Days")]
    [CustomVariable("Add Months")]
    [CustomVariable("Date Format")]
    public class DateFunctionVariable : DateVariableWithTWF
    {
        /// <summary>
        /// constructor
        /// </summary>
        public DateFunctionVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
        }

        #region dispose

        private bool _isDisposed;
        private bool _isDisposing;

        /// <summary>
        /// Use this code to clean up any unmanaged resources that have been allocated. 
        /// Use the disposing parameter to signify whether this call is from a Dispose() 
        /// call, or a deconstruction call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The guard flags are checked and set under a lock, so concurrent or repeated Dispose
            // calls release the utilities only once.
            lock (this)
            {
                if (_isDisposed || _isDisposing)
                {
                    return;
                }

                try
                {
                    // This flag is set before cleanup so that a reentrant call during cleanup
                    // returns early.
                    _isDisposing = true;

                    if (disposing)
                    {
                        // Both utilities are created together only for the three-parameter Date
                        // form, so they are either both set or both null.
                        if (_twfUtility2 != null && _twfUtility3 != null)
                        {
                            _twfUtility2.Dispose();
                            _twfUtility3.Dispose();
                        }
                    }

                    // there are no unmanaged resources to cleanup
                }
                finally
                {
                    // The base dispose runs in the finally block, so it still happens if disposing
                    // the utilities throws.
                    base.Dispose(disposing);

                    _isDisposed = true;
                    _isDisposing = false;
                }
            }
        }

        #endregion

        #region private variables used in multiple methods

        // This string is used in text with formula's and is a parameter override for the Date Format variable
        private string _textParameter;

        // Text with formulas utilities for the month and day parameters of Date(year, month, day)
        private TextWithFormulasUtility _twfUtility2;
        private TextWithFormulasUtility _twfUtility3;

        #endregion

        #region DateVariableWithTWF implementation, EvaluateVariable and ShouldRecalculate implmentation
        // based on:
        // VariableName     ClassName

        // Maximum Date     DateFunctionVariable
        // Minimum Date     DateFunctionVariable
        // Today's Date     DateFunctionVariable
        // Date Time Now    DateFunctionVariable

        // Add Days         DateFunctionVariable
        // Add Months       DateFunctionVariable
        // Date Format      DateFunctionVariable


        /// <summary>
        /// Builds the expression to be used in building the data column
        /// </summary>
        protected override string BuildDataColumnExpression()
        {
            // Parameter-dependent variants cannot be a constant column. Their text-with-formulas
            // inputs are loaded and an empty expression is returned so the value is evaluated per
            // row.
            if (ShouldRecalculate(CurrentRowChangedReason.Instance))
            {
                InitializeTextWithFormulas(true);
                LoadDataColumnsForTextWithFormulas();
                return string.Empty;
            }

            // Constant variants are evaluated once and written into the SQL as a formatted date
            // literal.
            return EvaluateVariableAndGetSqlFormattedDateForDataColumnExpression();
        }

        public override object EvaluateVariable()
        {
            const string DateFormat = "Date Format";

            // Initialization returns early once TWFUtility is set up, so this call is cheap after
            // BuildDataColumnExpression has run.
            InitializeTextWithFormulas(false);

            if (Parameters.Length == 0)
            {
                // Maximum Date
                // Minimum Date
                // Today's Date
                // Date Time Now

                switch (VariableName)
                {
                    case "Maximum Date":
                        // The max and min dates come from the period begin date descriptor, so
                        // they match that column's allowed range.
                        return PeriodBeginDateColumnDescriptor.MaxValue;
                    case "Minimum Date":
                        return PeriodBeginDateColumnDescriptor.MinValue;
                    case "Today's Date":
                        // Both current-time variants are returned as formatted strings, not
                        // DateTime values.
                        return PracticeFormulaEngine.FormatToString(DateTimeNow, DataEnumerations.OutputFormatDate.RegionalShortDate);
                    case "Date Time Now":
                        return PracticeFormulaEngine.FormatToString(DateTimeNow, DataEnumerations.OutputFormatDate.RegionalShortDateLongTime);
                    default:
                        break;
                }
            }
            else if (Parameters.Length == 2)
            {
                // Add Days
                // Add Months
                // Date Format

                object dateArgument = GetDateValue(Parameters[0], FormulaEngine, TWFUtility);
                // A non-date result, such as an error value, is passed through unchanged so the
                // failure reaches the output.
                if (!(dateArgument is DateTime))
                {
                    return dateArgument;
                }

                var dateArg = (DateTime)dateArgument;
                switch (VariableName)
                {
                    case "Add Days":
                        // The interval text must parse as an invariant-culture integer, for
                        // example "30" adds 30 days. Negative values move the date backward.
                        return dateArg.AddDays(InvariantCulture.ToInt32(_textParameter));
                    case "Add Months":
                        // AddMonths clamps to the end of the month, for example Jan 31 plus 1
                        // month gives Feb 28 or Feb 29.
                        return dateArg.AddMonths(InvariantCulture.ToInt32(_textParameter));
                    case DateFormat:
                        try
                        {
                            // The pattern was already resolved by GetDateFormatPattern during
                            // initialization.
                            return PracticeFormulaEngine.FormatToString(dateArg, _textParameter);
                        }
                        catch (FormatException)
                        {
                            // used for invalid arguments to the format "{0:_textParameter}"
                            // example:  "{0:r!}"
                            return _textParameter;
                        }
                    default:
                        break;
                }
            }
            else if (Parameters.Length == 3)
            {
                // The three-parameter form is registered only on DateFunctionVariableExtended,
                // under the name Date.
                if (VariableName == "Date")
                {
                    // Each part is re-evaluated for the current row before conversion, so the
                    // values reflect that row.
                    var year = InvariantCulture.ToInt32(TWFUtility.InvalidateAndEvaluate());
                    var month = InvariantCulture.ToInt32(_twfUtility2.InvalidateAndEvaluate());
                    var day = InvariantCulture.ToInt32(_twfUtility3.InvalidateAndEvaluate());

                    try
                    {
                        // Out-of-range parts, such as month 13 or Feb 30, throw here and become
                        // PoundError instead of failing the report.
                        return new DateTime(year, month, day);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // Invalid value for the year, month or day parameter.
                    } 
                    catch (ArgumentException)
                    {
                        // math error on a calendar overflow.
                    }

                    return PracticeFormulaEngine.PoundError;
                } 
            }

            throw new VariableNotSupportedException(this);
        }

        public override bool ShouldRecalculate(RecalculationReasonBase reason)
        {
            switch(VariableName)
            {
                case "Maximum Date":
                case "Minimum Date":
                case "Today's Date":
                case "Date Time Now":
                    // These have no parameters, so no reason ever requires a recalculation.
                    return false;

                case "Add Days":
                case "Add Months":
                case "Date Format":
                case "Date":
                    // These recalculate only when one of their parameters does.
                    return PracticeVariable.ShouldRecalculate(reason, Parameters);

                default:
                    // Unknown names recalculate every time by default.
                    return true;
            }
        }

        private static DateTime DateTimeNow
        {
            get
            {
                // The fixed date is passed to GetTimestampValue along with the override clock.
                return PracticeReportFormulaEngine.GetTimestampValue(TrainingDateOverride.Instance.Now, new DateTime(2010, 10, 6));
            }
        }

        /// <summary>
        /// Gets the text value of the second parameter.  For date functions, that is the date type.  Set this in InitializeTextWithFormulas.
        /// </summary>
        private string GetTextParameter(bool isDateFormat)
        {
            // Date Format(parameter, Second parameter)

            var stringParameter = Parameters[1] as StringParameter;
            // An unquoted text parameter is accepted for every two-parameter function.
            if (stringParameter != null)
            {
                return stringParameter.Text;
            }
            
            var quotedString = Parameters[1] as StringInQuotes;
            // A quoted string is accepted only as a Date Format pattern; for Add Days and Add
            // Months it gives null and initialization throws.
            if (quotedString != null && isDateFormat)
            {
                return quotedString.Text;
            }
            
            return null;
        }

        #endregion

        #region TextWithFormulas initialization and values

        /// <summary>
        /// Initializes the text with formulas; throws when the parameters are not supported.
        /// </summary>
        /// <param name="loadDataColumn">
        /// When true the DataColumn is loaded when parameter is a StringParameter, when <paramref name="loadDataColumn"/>
        /// is false the DataColumn is not loaded.  For example, a non-static Variable will 
        /// evalulate to an expression, in which case the DataColumn is not loaded.
        /// </param>
        private void InitializeTextWithFormulas(bool loadDataColumn)
        {
            // Only the first call does any work; later calls, including ones with a different
            // loadDataColumn value, return here.
            if (TWFUtility.IsInitialized())
            {
                return;
            }

            string variableName = VariableName;
            int parametersLength;

            if (variableName == "Maximum Date" || variableName == "Minimum Date" || variableName == "Today's Date" || variableName == "Date Time Now")
            {
                parametersLength = 0;
            }
            else if (variableName == "Add Days" || variableName == "Add Months" || variableName == "Date Format")
            {
                parametersLength = 2;
            }
            else if (variableName == "Date")
            {
                parametersLength = 3;
            }
            else
            {
                throw new ParameterNotSupportedException(this);
            }

            // The parameter count must match the count implied by the name, otherwise the formula
            // is rejected.
            if (Parameters.Length != parametersLength)
            {
                throw new ParameterNotSupportedException(this);
            }

            if (Parameters.Length == 2)
            {
                // Add Days
                // Add Months
                // Date Format

                object parameter = Parameters[0];

                var stringParameter = (parameter as StringParameter);
                if (stringParameter != null)
                {
                    if (loadDataColumn)
                    {
                        // A bare text parameter is wrapped in brackets so it parses as a formula
                        // variable reference.
                        TWFUtility.Initialize("[" + stringParameter.Text + "]");
                        TWFUtility.LoadDataColumns();
                    }
                }
                else
                {
                    PracticeVariable variable = parameter as StringVariable;
                    if (variable == null)
                    {
                        // Anything that is not a string variable must validate as a date type,
                        // otherwise that call throws.
                        variable = GetParameterValidatedAsDateDataType(0);
                    }
                    if (loadDataColumn)
                    {
                        PracticeFormulaEngine.LoadDataColumn(variable);
                    }
                }

                var isDateFormat = variableName == "Date Format";
                _textParameter = GetTextParameter(isDateFormat);
                if (isDateFormat)
                {
                    // The raw text is replaced by the resolved pattern; EvaluateVariable uses only
                    // the resolved value.
                    _textParameter = PracticeFormulaEngine.GetDateFormatPattern(_textParameter, this);
                }
                else
                {
                    // Add Days and Add Months need an interval. Null or empty text is reported as
                    // a bad Interval parameter.
                    if (string.IsNullOrEmpty(_textParameter))
                    {
                        throw new ParameterNotSupportedException(this, VariableStrings.ParameterName_Interval);
                    }
                }
            }
            else if (Parameters.Length == 3)
            {
                // Date(year, month, day)

                _twfUtility2 = new TextWithFormulasUtility(CommonFormulaEngine);
                // Both extra utilities are created before any part is initialized, so a throw
                // partway leaves them allocated for Dispose.
                _twfUtility3 = new TextWithFormulasUtility(CommonFormulaEngine);

                InitializeTextWithFormulas(Parameters[0], TWFUtility);
                InitializeTextWithFormulas(Parameters[1], _twfUtility2);
                InitializeTextWithFormulas(Parameters[2], _twfUtility3);
            }
        }

        private void InitializeTextWithFormulas(ParameterItemBase parameter, TextWithFormulasUtility twfUtility)
        {
            if (CustomFieldValueVariable.IsNumericDataType(parameter))
            {
                // Only numeric-typed parameters are accepted for the year, month and day parts.
                twfUtility.Initialize("[" + parameter.StringRepresentation + "]");
                return;
            }

            throw new ParameterNotSupportedException(this);
        }

        /// <summary>
        /// Loads the DataColumns for all the parameters, in preparation for calling EvaluateVariableAndGetSqlFormattedDateForDataColumnExpression
        /// </summary>
        private void LoadDataColumnsForTextWithFormulas()
        {
            // Only the three-part Date form uses the extra utilities; the two-parameter forms
            // loaded their columns during initialization.
            if (Parameters.Length == 3)
            {
                TWFUtility.LoadDataColumns();
                _twfUtility2.LoadDataColumns();
                _twfUtility3.LoadDataColumns();
            }
        }
        #endregion

        #region static helpers

        public static bool IsDateFormatVariable(string formula)
        {
            return StringOrdinal.StartsWith(formula, "Date Format(");
        }

        public static string GetDateFormatParameter(string formula)
        {
            // The offset 12 is the length of "Date Format(". This returns the text up to the first
            // comma, so it assumes IsDateFormatVariable is true and a comma is present; otherwise
            // Substring throws.
            return formula.Substring(12, StringOrdinal.IndexOf(formula, ",") - 12);
        }

        /// <summary>
        /// Transforms special single date formulas to parameters for alternate processing.  Returns null when it doesn't handle the formula.
        /// Works for Ledger Entry Opened on Date Format(Ledger Entry Opened), Ledger Entry Posted Date Format(Ledger Entry Date), 
        /// but not on Date Format(Firm Fiscal Period End for Date(Ledger Entry Date), FormatDate)
        /// </summary>
        public static Tuple<string, string> GetSingleDateFormatDateVariableParameters(string formula, FormulaEngine formulaEngine)
        {
            // The formula must be the bracketed form.
            if (StringOrdinal.StartsWith(formula, "[Date Format("))
            {
                var formulaParameters = PracticeFormulaUtility.GetSingleVariableFromSingleFormula(formula, formulaEngine)
                    as DateFunctionVariable;
                if (formulaParameters != null && formulaParameters.VariableName == "Date Format")
                {
                    // be a single date format formula
                    var dateVariable = formulaParameters.Parameters[0] as DateVariable;

                    // Date-format, aging and current-time variables are excluded, so only plain
                    // column dates are rewritten.
                    var excludedFormat = new[] 
                    {
                        "Date Format",
                        "Date Time Now",
                        "Detail Line Aging Period",
                        "Period Aging Header",
                        "Report Date Aging Period",
                        "Today's Date",
                    };

                    if (dateVariable != null && !excludedFormat.Contains(dateVariable.VariableName))
                    {
                        // The date variable is rebracketed and paired with the raw pattern text,
                        // not the resolved pattern.
                        return Tuple.Create("[" + dateVariable.StringRepresentation + "]", formulaParameters.GetTextParameter(true));
                    }
                }
            }

            return null;
        }

        #endregion
    }
}
