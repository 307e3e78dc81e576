/*
 * Turns a parsed report formula into one SQL expression, so that its value can be read from a
 * column of the current query row instead of being computed item by item. The builder needs three
 * phases in order: InitializeDataColumnExpression starts an empty expression,
 * BuildDataColumnExpression is called once for each parsed item in index order and appends an SQL
 * fragment, and FinishDataColumnExpression checks the operators, adds a division-by-zero guard and
 * wraps comparisons. Setting the expression to null at any step cancels the build, and a cancelled
 * top-level formula records a query feedback message that GetReportQueryFeedbackList later
 * decodes. Evaluate, ShouldRecalculate and AggregateFunctionIsValidForQuery then use the finished
 * expression. The static helpers format select filters, SQL string literals and error text, and
 * find item data types.
 */
using System;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Resources;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    /// <summary>
    /// Serializable formula whose nested formulas are also PracticeFormula instances linked through
    /// ParentFormula, so state such as the mixed-type flag and the CASE WHEN counts can be pushed
    /// up that parent chain.
    /// </summary>
    [Serializable]
    public class PracticeFormula : Formula
    {
        #region Constructors

        public PracticeFormula(string formula, FormulaEngine formulaEngine, IFormulaContainer formulaContainer)
            : base(formula, formulaEngine, formulaContainer)
        {
        }

        public PracticeFormula(string formula, FormulaEngine formulaEngine, IFormulaContainer formulaContainer,
            PracticeFormula parentFormula)
            : base(formula, formulaEngine, formulaContainer, parentFormula)
        {
        }

        /// <summary>
        /// Builds a nested formula from an already parsed formula and is reached only through the
        /// CreateNewNestedFormula override below.
        /// </summary>
        protected PracticeFormula(ParsedFormula parsedFormula, IFormulaContainer formulaContainer,
            PracticeFormula parentFormula)
            : base(parsedFormula, formulaContainer, parentFormula)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Creates a nested formula with this one as its parent. A parse error is raised at once as
        /// InvalidFormulaException, reporting the outer formula's original string rather than the
        /// nested text.
        /// </summary>
        protected override Formula CreateNewNestedFormula(string formula, FormulaEngine formulaEngine)
        {
            var parameterTempTextWithFormulas = new PracticeFormula(formula, formulaEngine, FormulaContainer, this);

            if (parameterTempTextWithFormulas.FormulaParsingError != null) {
                throw new InvalidFormulaException(OriginalFormulaString, parameterTempTextWithFormulas.FormulaParsingError, formulaEngine.LanguageInfo);
            }

            return parameterTempTextWithFormulas;
        }

        /// <summary>
        /// The cast needs the parent to be a PracticeFormula, otherwise it throws
        /// InvalidCastException.
        /// </summary>
        protected override Formula CreateNewNestedFormula(ParsedFormula parsedFormula, IFormulaContainer formulaContainer,
            Formula parentFormula)
        {
            return new PracticeFormula(parsedFormula, formulaContainer, (PracticeFormula) parentFormula);
        }

        /// <summary>
        /// Any non-empty parameter text becomes a StringParameter, which GetDataTypeExpression
        /// later turns into a quoted SQL literal. Only empty text falls back to the base behaviour.
        /// </summary>
        protected override ParameterItemBase CreateSpecialParameter(string parameterText,
            ExpectedParameterTypeCollection expectedParameterTypes)
        {
            return parameterText.Length > 0 ? new StringParameter(parameterText) : base.CreateSpecialParameter(parameterText, expectedParameterTypes);
        }

        /// <summary>
        /// When a finished SQL expression is in use, the value comes from the current data row,
        /// looked up by the expression text with DBNull.Value as the second argument, and value
        /// formatting is switched off for the text-with-formulas calculation.
        /// </summary>
        public override object Evaluate()
        {
            if (EvaluateDataColumnExpression) {
                IgnoreValueFormatInTextWithFormulasCalculateValue = true;
                return PracticeFormulaEngine.GetCurrentRowFieldValue(_dataColumnExpression, DBNull.Value);
            }

            return base.Evaluate();
        }

        /// <summary>
        /// A formula read from a row column has to be recalculated each time the current row moves.
        /// Any other reason is left to the base class.
        /// </summary>
        public override bool ShouldRecalculate(RecalculationReasonBase reason)
        {
            if (EvaluateDataColumnExpression) {
                if (reason.Equals(CurrentRowChangedReason.Instance)) {
                    return true;
                }
            }

            return base.ShouldRecalculate(reason);
        }

        /// <summary>
        /// The aggregate function is validated first, with aggregates counted as disabled when no
        /// report engine info exists. The result is true only when a data type is known, an
        /// expression exists, and either the type is Numeric or the function accepts non-numeric
        /// data.
        /// </summary>
        public override bool AggregateFunctionIsValidForQuery(string aggregateFunction)
        {
            var reportEngineInfo = ReportDataContext.GetReportEngineInfo(PracticeFormulaEngine.Context);
            var aggregatesEnabled = reportEngineInfo != null && reportEngineInfo.AggregatesEnabled;

            PracticeFormulaEngine.ValidateAggregateFunction(aggregateFunction, aggregatesEnabled);

            // Checking HasValue first avoids the exception that DataTypeEx.Value throws when no
            // type has been recorded.
            CustomFormulaDataType? dataType = _dataTypeEx.HasValue ? _dataTypeEx.Value : null;
            if (!dataType.HasValue || string.IsNullOrEmpty(_dataColumnExpression)) {
                return false;
            }

            return dataType == CustomFormulaDataType.Numeric || AggregateFunction.IsCompatibleWithNonNumericDataType(aggregateFunction);
        }

        /// <summary>
        /// Parses the text as a single formula and loads its data columns, which runs the
        /// expression build, and then reports whether any if variable inside it had branches of
        /// types that could not be reconciled. Text that does not yield a PracticeFormula gives
        /// false.
        /// </summary>
        public static bool ContainsIfVariableWithMixedDataTypes(string formulaText, PracticeFormulaEngine formulaEngine)
        {
            if (PracticeFormulaUtility.GetSingleFormula(formulaText, formulaEngine) is PracticeFormula pf) {
                formulaEngine.LoadDataColumns(pf);
                return pf._containsIfVariableWithMixedDataTypes;
            }
            return false;
        }

        /// <summary>
        /// Puts the formula error on a new line below the main message, using the localized error
        /// format for the given culture.
        /// </summary>
        public static string FormatError(string errorMessage, string formulaError, System.Globalization.CultureInfo languageInfo)
        {
            return errorMessage + Environment.NewLine + StringFormatter.Format(Resources.Reports.VariableStrings.ErrorFormat_FormulaError(languageInfo), formulaError);
        }

        /// <summary>
        /// Builds a dataset filter of the form "column IN (v1,v2)". The column goes through
        /// DataSetExpressionFormatter with the "@" format.
        /// </summary>
        public static string FormatSelectValues(string column, object value1, object value2)
        {
            return string.Format(new DataSetExpressionFormatter(), "{0:@} IN ({1},{2})", column, value1, value2);
        }

        /// <summary>
        /// Both the column and the comparison operator use the formatter's "@" format, and the
        /// value uses the default one.
        /// </summary>
        public static string FormatSelect(string column, string comparison, object value)
        {
            return string.Format(new DataSetExpressionFormatter(), "{0:@} {1:@} {2}", column, comparison, value);
        }

        public static string FormatSelectEquals(string column, object value)
        {
            return FormatSelect(column, "=", value);
        }

        /// <summary>
        /// Joins two equality filters, so columns "A" and "B" give "&lt;A = v1&gt; AND &lt;B =
        /// v2&gt;", each part formatted by FormatSelectEquals.
        /// </summary>
        public static string FormatSelectEquals(string column1, object value1, string column2, object value2)
        {
            return StringFormatter.Format("{0} AND {1}",
                FormatSelectEquals(column1, value1), FormatSelectEquals(column2, value2));
        }

        /// <summary>
        /// Escapes the text and wraps it in single quotes, so abc becomes 'abc'. Every string
        /// literal placed in a data column expression goes through here.
        /// </summary>
        public static string GetStringForSql(string stringValue)
        {
            return StringFormatter.Format("'{0}'", StringTools.EscapeForSql(stringValue));
        }

        /// <summary>
        /// Returns null when the context holds no feedback. Plain messages become keys with a null
        /// value. A message carrying the abort prefix can join several aborted entries, and each
        /// entry maps its normalized text to the formula string.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, string> GetReportQueryFeedbackList(System.Data.DataSet context)
        {
            var queryFeedbacks = ReportDataContext.GetReportQueryFeedbackMessages(context);
            if (queryFeedbacks == null) {
                return null;
            }

            var queryFeedbackList = new System.Collections.Generic.Dictionary<string, string>();
            foreach (var queryFeedback in queryFeedbacks) {
                // Ordinal comparison is used because the prefix is a fixed marker, not user text.
                if (!queryFeedback.StartsWith(QueryFeedbackPrefix_FormulaDCEAborted, StringComparison.Ordinal)) {
                    queryFeedbackList[queryFeedback] = null;
                } else {
                    // For example "::Formula DCE aborted::F::TextWithFormulas::T" yields the pair
                    // "F" and "T", and the dictionary stores key T with value F. Splitting on the
                    // abort prefix with RemoveEmptyEntries drops the empty piece in front of the
                    // first marker.
                    foreach (var queryFeedbackCombined in queryFeedback.Split(new[] { QueryFeedbackPrefix_FormulaDCEAborted }, StringSplitOptions.RemoveEmptyEntries)) {
                        string[] queryFeedbackSplit = queryFeedbackCombined.Split(new[] { QueryFeedbackPrefix_TextWithFormulas }, StringSplitOptions.None);
                        queryFeedbackList[queryFeedbackSplit[1]] = queryFeedbackSplit[0];
                    }
                }
            }
            return queryFeedbackList;
        }

        /// <summary>
        /// Throws InvalidOperationException when the resource is missing, empty or only whitespace,
        /// so callers never receive a blank layout string.
        /// </summary>
        public static string GetLayoutStringResource(string resourceName, System.Globalization.CultureInfo languageInfo)
        {
            var resourceManager = ResourceManagers.GetManager("Reports.LayoutStrings");
            var matchingString = resourceManager.GetString(resourceName, languageInfo);
            if (string.IsNullOrWhiteSpace(matchingString)) {
                throw new InvalidOperationException();
            }
            return matchingString;
        }

        /// <summary>
        /// Wraps the if variable in brackets so it is parsed as a formula, loads its data columns
        /// through the minimal engine, and returns the data type recorded during that build.
        /// </summary>
        internal static CustomFormulaDataType? GetIfVariableDataTypeForDiagnostics(IfVariable ifVariable,
            DataVariables.PracticeReportMinimalEngine formulaEngine)
        {
            using (var formula = new TextWithFormulas("[" + ifVariable.StringRepresentation + "]", formulaEngine)) {
                var pf = formulaEngine.LoadDataColumnsForSingleFormula(formula);
                return pf._dataTypeEx.Value;
            }
        }

        /// <summary>
        /// Works out the SQL-side data type of one parsed item. A null result means the type is
        /// unknown, and items not handled here fall through to
        /// CustomFieldValueVariable.GetItemDataType.
        /// </summary>
        internal static CustomFormulaDataType? GetItemDataType(object item)
        {
            if (item is PracticeFormula pf) {
                // A formula with no recorded type is parsed again from its bracketed text to get
                // one.
                return pf._dataTypeEx.HasValue ? pf._dataTypeEx.Value : PracticeFormulaUtility.GetFormulaDataType("[" + pf.StringRepresentation + "]", pf.FormulaEngine, false);
            }
            if (item is IfVariable iv) {
                return PracticeFormulaUtility.GetFormulaDataType("[" + iv.StringRepresentation + "]", iv.FormulaEngine, false);
            }
            if (item is BooleanVariable || item is BooleanValue) {
                return CustomFormulaDataType.Numeric;
            }
            // Key variables count as Numeric. A variable with a non-string database type counts as
            // Numeric only for Bit, and any other non-string SQL type gives null.
            if (item is StringVariable sv) {
                if (sv.VariableNameIsKey) {
                    return CustomFormulaDataType.Numeric;
                }
                var databaseVariableAttribute = sv.DatabaseVariableAttribute;
                if (databaseVariableAttribute != null && !SqlDataTypeTools.IsStringType(databaseVariableAttribute.DataType)) {
                    return databaseVariableAttribute.DataType == System.Data.SqlDbType.Bit ? CustomFormulaDataType.Numeric : (CustomFormulaDataType?) null;
                }
            }
            return CustomFieldValueVariable.GetItemDataType(item);
        }

        /// <summary>
        /// Only a top-level formula with more than one item, or with a single IfVariable or
        /// decimal-building variable, is evaluated from the built expression. "[A] + [B]" has three
        /// items and qualifies, while a lone plain variable does not.
        /// </summary>
        internal void InitializeDataColumnExpression()
        {
            if (BuildDataColumnExpressions) {
                _evaluateDataColumnExpression = ParentFormula == null &&
                    (ParsedFormula.Count > 1 || (ParsedFormula.Count == 1 &&
                    (ParsedFormula[0] is IfVariable || ParsedFormula[0] is IDecimalVariableBuildingDataColumnExpressionWithFormulaParameters)));
                // An empty string, as opposed to null, marks the build as active.
                // BuildDataColumnExpression cancels at once if this step was skipped.
                _dataColumnExpression = string.Empty;
            }
        }

        /// <summary>
        /// Called once for each parsed item, in index order. Operands add their SQL fragment,
        /// operators add their text between spaces, and anything else that is not
        /// EmptyContainerText is rejected.
        /// </summary>
        internal void BuildDataColumnExpression(object item, int itemIndex)
        {
            if (CancelDataColumnExpression) {
                return;
            }

            // A null tuple means the item is an Operator or EmptyContainerText, and both are
            // handled below.
            Tuple<CustomFormulaDataType?, string> dte = GetDataTypeExpression(item, true);
            if (dte != null) {
                BuildDataColumnExpression(dte, item, itemIndex);
                return;
            }
            if (item is Operator prevOperator) {
                if (prevOperator.OperatorType == OperatorType.Arithmetic) {
                    // Arithmetic on dates is not translated, and on strings only "+" is, so
                    // "[Name] + 'x'" continues while "[Date] - 1" cancels the build. This reads
                    // the type recorded from the previous operand.
                    if (_dataTypeEx.Value == CustomFormulaDataType.Date || (_dataTypeEx.Value == CustomFormulaDataType.String && prevOperator.OperatorString != "+")) {
                        StopBuildingDataColumnExpression();
                        return;
                    }
                }
                // The exponent operator is not written out, because the operand before it opens
                // "power(" and the operand after it closes the call.
                if (!IsExponentOperator(prevOperator)) {
                    _dataColumnExpression += StringFormatter.Format(" {0} ", prevOperator.OperatorString);
                }
                return;
            }
            if (!(item is EmptyContainerText)) {
                throw new NotSupportedException(); // programming error
            }
        }

        /// <summary>
        /// Runs after every item has been built. The result is null when the build was cancelled,
        /// when it is not evaluated from a column, or when a CASE WHEN limit is hit. Cancelled
        /// builds report feedback first.
        /// </summary>
        internal string FinishDataColumnExpression(FieldFormula fieldFormula)
        {
            // Operator validation can still cancel the build, so the cancel check has to come
            // after it.
            ValidateOperators();
            if (CancelDataColumnExpression) {
                UpdateReportQueryFeedbackMessage(fieldFormula);
                return null;
            }
            // Every collected divisor is tested against zero, so divisors x and y turn E into
            // "case when x = 0 OR y = 0 then 0 else E end".
            if (_divisorList.Count > 0) {
                string conditionString = string.Empty;
                foreach(var condition in _divisorList) {
                    conditionString += StringFormatter.Format("{0}{1} = 0", conditionString.Length == 0 ? string.Empty : " OR ", condition);
                }
                _dataColumnExpression = GetCaseWhenExpression(conditionString, "0", _dataColumnExpression);
                if (_dataColumnExpression == null) {
                    UpdateReportQueryFeedbackMessage(fieldFormula);
                    return null;
                }
            }
            // A comparison expression yields 'True' or 'False' strings and the whole result is put
            // in parentheses. A build that is not evaluated from a column still keeps its
            // expression for parent formulas to read.
            if (EvaluateDataColumnExpression) {
                if (_isComparisonExpression) {
                    _dataColumnExpression = GetCaseWhenExpressionTrueFalse(_dataColumnExpression);
                    if (_dataColumnExpression == null) {
                        UpdateReportQueryFeedbackMessage(fieldFormula);
                        return null;
                    }
                }
                _dataColumnExpression = StringFormatter.Format("({0})", _dataColumnExpression);
                return _dataColumnExpression;
            }
            return null;
        }

        /// <summary>
        /// The argument is only checked for null. The returned value is this formula's current
        /// expression, which is null when the build was cancelled.
        /// </summary>
        [CanBeNull]
        internal string GetDataColumnExpression([NotNull] IDecimalVariableBuildingDataColumnExpressionWithFormulaParameters decimalVariable)
        {
            if (decimalVariable == null) {
                throw new ArgumentNullException(nameof(decimalVariable));
            }

            return _dataColumnExpression;
        }
        #endregion Methods

        #region Properties

        internal bool IsDecimalVariableBuildingDataColumnExpressionWithFormulaParameters { get; set; }

        /// <summary>
        /// True when the feature is off or a step has set the expression to null.
        /// </summary>
        private bool CancelDataColumnExpression => !BuildDataColumnExpressions || _dataColumnExpression == null;

        /// <summary>
        /// An empty expression counts as absent, so InitializeDataColumnExpression alone never
        /// makes Evaluate read from a column.
        /// </summary>
        private bool EvaluateDataColumnExpression => BuildDataColumnExpressions && _evaluateDataColumnExpression && !string.IsNullOrEmpty(_dataColumnExpression);

        /// <summary>
        /// Lazily casts the base engine once and caches it. An engine of any other type throws
        /// InvalidCastException.
        /// </summary>
        private PracticeFormulaEngine PracticeFormulaEngine => _practiceFormulaEngine ?? (_practiceFormulaEngine = (PracticeFormulaEngine) FormulaEngine);

        #endregion Properties

        #region Fields

        /// <summary>
        /// Read from the application config once per process. Setting
        /// DisableFormulaDataColumnExpressions to true switches off every expression build.
        /// </summary>
        private static readonly bool BuildDataColumnExpressions = !AppConfigFile.GetKeyData("DisableFormulaDataColumnExpressions", false);

        /// <summary>
        /// Null means cancelled or never started, empty means started with nothing appended yet,
        /// and any other value is the SQL built so far.
        /// </summary>
        private string _dataColumnExpression;
        private bool _evaluateDataColumnExpression;
        private bool _isComparisonExpression;
        private bool _containsIfVariableWithMixedDataTypes;
        /// <summary>
        /// Highest CASE WHEN count reached by an if variable inside this formula or its nested
        /// formulas. IfVariableMonitor writes it and reads it to enforce the limit of 10.
        /// </summary>
        private int _ifVariableMonitorMaximumCaseWhenCount;

        /// <summary>
        /// Running data type of the expression, possibly set to null to mean unknown. Each
        /// operand's type must match it, or the build stops.
        /// </summary>
        [NonSerialized] [NotNull] private readonly DataTypeEx _dataTypeEx = new DataTypeEx();
        [NonSerialized] private PracticeFormulaEngine _practiceFormulaEngine;
        [NonSerialized] [NotNull] private readonly IfVariableMonitor _ifVariableMonitor = new IfVariableMonitor();

        /// <summary>
        /// Expressions that appeared right after "/" and need a zero guard in
        /// FinishDataColumnExpression.
        /// </summary>
        [NotNull] private readonly System.Collections.Generic.List<string> _divisorList = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Markers that FinishDataColumnExpression writes and GetReportQueryFeedbackList splits on,
        /// so the two constants must stay in step with both methods.
        /// </summary>
        private const string QueryFeedbackPrefix_FormulaDCEAborted = "::Formula DCE aborted::";
        private const string QueryFeedbackPrefix_TextWithFormulas = "::TextWithFormulas::";

        #endregion Fields

        #region Private methods

        /// <summary>
        /// Returns null for indexes outside the parsed list or for items that are not operators, so
        /// callers can look at neighbours of the first and last items without a bounds check.
        /// </summary>
        private Operator GetOperator(int operatorIndex)
        {
            return 0 > operatorIndex || operatorIndex >= ParsedFormula.Count ? null : ParsedFormula[operatorIndex] as Operator;
        }

        /// <summary>
        /// Nulling the expression cancels the rest of the build, and every later step checks
        /// CancelDataColumnExpression.
        /// </summary>
        private void StopBuildingDataColumnExpression()
        {
            _dataColumnExpression = null;
        }

        /// <summary>
        /// Appends one operand's SQL after adapting it to its neighbouring operators. A missing
        /// expression or a type that differs from the running type cancels the build.
        /// </summary>
        private void BuildDataColumnExpression([NotNull] Tuple<CustomFormulaDataType?, string> dte, object item, int itemIndex)
        {
            Operator prevOperator = GetOperator(itemIndex - 1);
            Operator nextOperator = GetOperator(itemIndex + 1);

            // May coerce a string literal to the running type, or rewrite "= ''" as "is null",
            // before the type check below.
            AdjustDataTypeExpression(ref dte, item, prevOperator, nextOperator);

            CustomFormulaDataType? dataType = dte.Item1;
            string dataColumnExpression = dte.Item2;

            if (string.IsNullOrEmpty(dataColumnExpression) || _dataTypeEx.Value != dataType) {
                StopBuildingDataColumnExpression();
                return;
            }

            if (dataType == CustomFormulaDataType.Numeric) {

                // A nested comparison used in arithmetic, such as ([A] > 1) + 2, is turned into 1
                // or 0 with CASE WHEN.
                if (IsComparisonExpressionFormula(item)) {
                    if (IsNonLogicOperator(prevOperator) || IsNonLogicOperator(nextOperator)) {
                        dataColumnExpression = GetCaseWhenExpression(dataColumnExpression, "1", "0");
                        if (dataColumnExpression == null) {
                            StopBuildingDataColumnExpression();
                            return;
                        }
                    }
                }

                // For "a ^ b", a becomes "power(a, " and b becomes "b)", giving "power(a, b)". An
                // operand with an exponent on both sides, as in a ^ b ^ c, cannot be expressed
                // this way and stops the build.
                bool prevIsExponent = IsExponentOperator(prevOperator);
                bool nextIsExponent = IsExponentOperator(nextOperator);

                if (prevIsExponent && nextIsExponent) {
                    StopBuildingDataColumnExpression();
                    return;
                }
                if (nextIsExponent) {
                    dataColumnExpression = StringFormatter.Format("power({0}, ", dataColumnExpression);
                }
                else if (prevIsExponent) {
                    dataColumnExpression = dataColumnExpression + ")";
                }
                else {
                    // Only an operand that directly follows "/" is a divisor. Exponent operands
                    // skip this check.
                    if (prevOperator?.OperatorString == "/") {
                        UpdateDivisorList(dataColumnExpression, item); // divisor
                    }
                    dataColumnExpression = WrapFormulaDataColumnExpressionWithParentheses(item, dataColumnExpression);
                }
            }
            else if (dataType == CustomFormulaDataType.String && !(item is StringInQuotes || item is StringParameter)) {
                // A non-literal string column that is compared is wrapped in isnull(..., ''), so a
                // NULL column compares like an empty string.
                if (IsComparisonOperator(prevOperator) || IsComparisonOperator(nextOperator)) {
                    dataColumnExpression = StringFormatter.Format("isnull({0}, '')", dataColumnExpression);
                }
            }
            _dataColumnExpression += dataColumnExpression;
        }

        /// <summary>
        /// Sets the running type and may rewrite the operand's type and SQL through the ref tuple.
        /// The running type resets after a logic operator, so each side of a logic operator can
        /// have its own type.
        /// </summary>
        private void AdjustDataTypeExpression(ref Tuple<CustomFormulaDataType?, string> dte, object item, Operator prevOperator, Operator nextOperator)
        {
            CustomFormulaDataType? dataType = dte.Item1;
            string dataColumnExpression = dte.Item2;

            bool dataColumnExpressionEmptyOrNull = string.IsNullOrEmpty(dataColumnExpression);

            // The first operand sets the type, and so does any non-empty operand that follows a
            // logic operator.
            if (!_dataTypeEx.HasValue || (!dataColumnExpressionEmptyOrNull && IsLogicOperator(prevOperator))) {
                _dataTypeEx.Value = dataType;
            }

            CustomFormulaDataType? _dataType = _dataTypeEx.Value;

            if (!dataColumnExpressionEmptyOrNull) {
                // A numeric operand next to a logic operator stands for a truth test, so "[A]"
                // becomes "[A] <> 0", with parentheses if it is a nested formula.
                if (IsNumericNotZeroLogicComparisonImplied(_dataType, prevOperator, nextOperator) && !IsComparisonExpressionFormula(item)) {
                    dataColumnExpression = WrapFormulaDataColumnExpressionWithParentheses(item, dataColumnExpression) + " <> 0";
                }
                else if (_dataType != dataType && IsComparisonOperator(prevOperator) && ChangedIncompatibleDataType(_dataType, ref dte)) {
                    // After a comparison operator, a string literal that can be coerced takes the
                    // running type. For example '1' becomes 1 when the type is Numeric.
                    if (dte.Item2 != "null") {
                        dataType = dte.Item1;
                        dataColumnExpression = dte.Item2;
                    }
                    else if (prevOperator.OperatorString == "=" || prevOperator.OperatorString == "<>") {
                        // "= ''" against a numeric or date value becomes "is null" and "<> ''"
                        // becomes "is not null". The cut removes the operator text and the space
                        // written after it, so "x = " is left as "x " before "is null" is
                        // appended.
                        dataType = dte.Item1;
                        dataColumnExpression = prevOperator.OperatorString == "=" ? "is null" : "is not null";
                        int cutOffIndex = _dataColumnExpression.Length - prevOperator.OperatorString.Length - 1;
                        _dataColumnExpression = _dataColumnExpression.Substring(0, cutOffIndex);
                    }
                }
            }
            // GetNewTuple turns an empty expression into null, so the check in the caller treats
            // both the same way.
            dte = GetNewTuple(dataType, dataColumnExpression);
        }

        /// <summary>
        /// Gives an item's data type and SQL. isMainItem is false for parts of an if variable,
        /// which keeps top-level-only handling from applying to them. Operators and
        /// EmptyContainerText return null.
        /// </summary>
        private Tuple<CustomFormulaDataType?, string> GetDataTypeExpression(object item, bool isMainItem)
        {
            if (item is PracticeFormula pf) {
                // A nested formula hands over the type and expression it has already built.
                // Reading Value throws if that formula never recorded a type.
                return GetNewTuple(pf._dataTypeEx.Value, pf._dataColumnExpression);
            }
            if (item is CommonVariable commonVariable) {
                return GetCommonVariableDataTypeExpression(commonVariable, isMainItem);
            }
            if (item is IfVariable ifVariable) {
                try {
                    // Only the outermost if variable starts the CASE WHEN count. Nested if
                    // variables in the branches add to the same count.
                    _ifVariableMonitor.Initialize(ifVariable);
                    var valueIfTrueDte = GetIfVariableOutputValue(ifVariable.ValueIfTrue, isMainItem);
                    var valueIfFalseDte = GetIfVariableOutputValue(ifVariable.ValueIfFalse, isMainItem);

                    // When the branch types differ, each branch in turn is tried as a coercion
                    // target for the other. If neither works, the if variable yields no
                    // expression.
                    if (valueIfTrueDte.Item1 != valueIfFalseDte.Item1) {
                        if (valueIfTrueDte.Item2 == null || !ChangedIncompatibleDataType(valueIfTrueDte.Item1, ref valueIfFalseDte)) {
                            if (valueIfFalseDte.Item2 == null || !ChangedIncompatibleDataType(valueIfFalseDte.Item1, ref valueIfTrueDte)) {
                                if (valueIfTrueDte.Item2 != null && valueIfFalseDte.Item2 != null) {
                                    // The mixed-type flag is set on this formula and every parent,
                                    // so ContainsIfVariableWithMixedDataTypes sees it from the
                                    // top.
                                    for (var pf1 = this; pf1 != null; pf1 = pf1.ParentFormula as PracticeFormula) {
                                        pf1._containsIfVariableWithMixedDataTypes = true;
                                    }
                                }
                                return GetNewTuple(null, null);
                            }
                        }
                    }

                    // A condition that is not itself a comparison is tested with "<> 0".
                    var conditionDte = GetDataTypeExpression(ifVariable.Condition, false);
                    var conditionString = conditionDte.Item2;
                    if (conditionString != null) {
                        conditionString += IsComparisonExpressionFormula(ifVariable.Condition) ? string.Empty : " <> 0";
                    }

                    return GetNewTuple(valueIfTrueDte.Item1, GetCaseWhenExpression(conditionString, valueIfTrueDte.Item2, valueIfFalseDte.Item2));
                }
                finally {
                    // Runs even when an exception is thrown, so the outermost if variable always
                    // records its count up the parent chain and the monitor is reset.
                    _ifVariableMonitor.Analyze(ifVariable, this);
                }
            }
            if (item is ExplicitText et) {
                return GetNewTupleForStringValue(et.Text);
            }
            if (item is StringInQuotes siq) {
                return GetNewTupleForStringValue(siq.Text);
            }
            if (item is StringParameter sp) {
                return GetNewTupleForStringValue(sp.Text);
            }
            if (item is Value v) {
                string vs = v.StringRepresentation;
                // Numeric literals get ".0" unless they already have a decimal point or an
                // exponent, so 5 becomes 5.0 while 2.5 and 1E+10 stay as they are.
                string decimalPoint = vs.Contains(".") || vs.Contains("E-") || vs.Contains("E+") ? string.Empty : ".0";
                return GetNewTuple(CustomFormulaDataType.Numeric, vs + decimalPoint);
            }
            // TRUE becomes 1 and any other boolean literal becomes 0.
            if (item is BooleanValue bv) {
                return GetNewTupleForBooleanValue(bv.StringRepresentation == "TRUE");
            }
            if (item is Operator || item is EmptyContainerText) {
                return null;
            }
            throw new NotSupportedException(); // programming error
        }

        /// <summary>
        /// A variable whose SQL is the engine's pound-error marker yields no expression. A blank
        /// expression on an item other than the top-level main item may be replaced by the
        /// variable's evaluated constant.
        /// </summary>
        private Tuple<CustomFormulaDataType?, string> GetCommonVariableDataTypeExpression(CommonVariable commonVariable, bool isMainItem)
        {
            string dataColumnExpression = commonVariable.DataColumnExpression;
            if (dataColumnExpression == PracticeFormulaEngine.PoundErrorForSql) {
                return GetNewTuple(null, null);
            }
            if (dataColumnExpression.Length == 0 && !(ParentFormula == null && isMainItem)) {
                var commonVariableWithUsedEvaluatedValue = commonVariable as IStringVariableWithBlankDataColumnExpressionAndConstantValue;
                if (commonVariableWithUsedEvaluatedValue != null) {
                    // The evaluated value is used only when its runtime type matches: a bool for
                    // boolean variables and a string for the others. The variable is then flagged
                    // as having used its value in the expression.
                    object evaluatedValue = commonVariable.EvaluateVariable();
                    if (commonVariable is BooleanVariable) {
                        if (evaluatedValue is bool b) {
                            commonVariableWithUsedEvaluatedValue.UsedEvaluatedValueInFormulaDataColumnExpression = true;
                            return GetNewTupleForBooleanValue(b);
                        }
                    }
                    else {
                        if (evaluatedValue is string s) {
                            commonVariableWithUsedEvaluatedValue.UsedEvaluatedValueInFormulaDataColumnExpression = true;
                            return GetNewTupleForStringValue(s);
                        }
                    }
                }
            }
            // Otherwise the variable keeps its own expression, and a blank expression becomes null
            // through GetNewTuple.
            return GetNewTuple(GetItemDataType(commonVariable), dataColumnExpression);
        }

        /// <summary>
        /// Gives the SQL for one if branch. In a formula that is only a top-level if, a TRUE or
        /// FALSE branch becomes the string 'True' or 'False', and a comparison branch becomes
        /// 'True' or 'False' through CASE WHEN.
        /// </summary>
        private Tuple<CustomFormulaDataType?, string> GetIfVariableOutputValue(object item, bool isMainItem)
        {
            if (ParentFormula == null && ParsedFormula.Count == 1 && isMainItem) {
                var booleanValue = item as BooleanValue;
                if (booleanValue == null) {
                    if (item is PracticeFormula pf && pf.ParsedFormula.Count == 1) {
                        booleanValue = pf.ParsedFormula[0] as BooleanValue;
                    }
                }
                if (booleanValue != null) {
                    return GetNewTuple(CustomFormulaDataType.String, booleanValue.StringRepresentation == "TRUE" ? "'True'" : "'False'");
                }
            }

            var dte = GetDataTypeExpression(item, false);
            if (IsComparisonExpressionFormula(item)) {
                return GetNewTuple(CustomFormulaDataType.String, GetCaseWhenExpressionTrueFalse(dte.Item2));
            }
            return dte;
        }

        /// <summary>
        /// Literal divisors that are neither 0 nor FALSE need no guard, so "x / 2" adds nothing,
        /// while "x / y" and "x / 0" add their divisor.
        /// </summary>
        private void UpdateDivisorList(string dataColumnExpression, object item)
        {
            var v = item as Value;
            var bv = item as BooleanValue;
            if (v == null && bv == null ||
                v != null && v.StringRepresentation == "0" ||
                bv != null && bv.StringRepresentation == "FALSE") {
                _divisorList.Add(dataColumnExpression);
            }
        }

        /// <summary>
        /// Marks the formula as a comparison expression when it has any non-arithmetic operator. A
        /// comparison that is followed two items later by a non-logic operator stops the build, as
        /// in "a = b + c".
        /// </summary>
        private void ValidateOperators()
        {
            if (CancelDataColumnExpression) {
                return;
            }

            for (int i = 0; i < ParsedFormula.Count; ++i) {
                if (ParsedFormula[i] is Operator op && op.OperatorType != OperatorType.Arithmetic) {
                    _isComparisonExpression = true;
                    var prevPrevOperator = GetOperator(i - 2);
                    var nextNextOperator = GetOperator(i + 2);
                    if (op.OperatorType == OperatorType.Comparison) {
                        if (IsNonLogicOperator(nextNextOperator)) {
                            StopBuildingDataColumnExpression();
                            return;
                        }
                    }
                    else {
                        // Each side of a logic operator has to be a truth value: a comparison
                        // formula, an operand of a comparison, or a numeric value that implies "<>
                        // 0". Otherwise the build stops.
                        var leftItem = ParsedFormula[i - 1];
                        var rightItem = ParsedFormula[i + 1];
                        if (!IsComparisonExpressionFormulaOrIsComparisonOperator(leftItem, prevPrevOperator) && !IsNumericNotZeroLogicComparisonImplied(GetItemDataType(leftItem), prevPrevOperator, op)
                            || !IsComparisonExpressionFormulaOrIsComparisonOperator(rightItem, nextNextOperator) && !IsNumericNotZeroLogicComparisonImplied(GetItemDataType(rightItem), op, nextNextOperator)) {
                            StopBuildingDataColumnExpression();
                            return;
                        }
                    }
                }
            }
        }

        private string GetCaseWhenExpressionTrueFalse(string condition)
        {
            return GetCaseWhenExpression(condition, "'True'", "'False'");
        }

        /// <summary>
        /// Returns null, which cancels the caller's build, when any part is missing or the CASE
        /// WHEN limit tracked by IfVariableMonitor is reached. Each call counts towards that limit.
        /// </summary>
        private string GetCaseWhenExpression(string condition, string valueIfTrue, string valueIfFalse)
        {
            if (condition == null || valueIfTrue == null || valueIfFalse == null) {
                return null;
            }
            if (_ifVariableMonitor.CannotAddCaseWhen(this)) {
                return null;
            }
            return StringFormatter.Format("case when {0} then {1} else {2} end", condition, valueIfTrue, valueIfFalse);
        }

        /// <summary>
        /// Only top-level formulas report. The message holds the original formula string and the
        /// normalized field text, joined by the two prefixes, and is skipped when fieldFormula is
        /// null.
        /// </summary>
        private void UpdateReportQueryFeedbackMessage([CanBeNull] FieldFormula fieldFormula)
        {
            if (ParentFormula == null) {
                var variableBase = ParsedFormula.Count == 1 ? ParsedFormula[0] as VariableBase : null;
                // A single variable that is known to have no SQL expression is not reported, since
                // its abort is expected.
                if (UpdateReportQueryFeedbackMessage(variableBase)) {
                    if (fieldFormula != null) {
                        var rawText = fieldFormula.TextWithFormulas.RawText;
                        var normalizedTextWithFormulas = PracticeFormulaUtility.NormalizeTextWithFormulas(rawText, FormulaEngine, false);
                        ReportDataContext.AddReportQueryFeedbackMessage(PracticeFormulaEngine.Context,
                            QueryFeedbackPrefix_FormulaDCEAborted + OriginalFormulaString + QueryFeedbackPrefix_TextWithFormulas + normalizedTextWithFormulas);
                    }
                }
            }
        }

        /// <summary>
        /// Only nested formulas get parentheses, which keeps their operator precedence inside the
        /// outer expression.
        /// </summary>
        private static string WrapFormulaDataColumnExpressionWithParentheses(object item, string dataColumnExpression)
        {
            return item is Formula ? StringFormatter.Format("({0})", dataColumnExpression) : dataColumnExpression;
        }

        /// <summary>
        /// Normalizes an empty expression to null, so later checks need only test for null.
        /// </summary>
        private static Tuple<CustomFormulaDataType?, string> GetNewTuple(CustomFormulaDataType? dataType, string dataColumnExpression)
        {
            return new Tuple<CustomFormulaDataType?, string>(dataType, string.IsNullOrEmpty(dataColumnExpression) ? null : dataColumnExpression);
        }

        private static Tuple<CustomFormulaDataType?, string> GetNewTupleForBooleanValue(bool booleanValue)
        {
            return GetNewTuple(CustomFormulaDataType.Numeric, booleanValue ? "1" : "0");
        }

        private static Tuple<CustomFormulaDataType?, string> GetNewTupleForStringValue(string stringValue)
        {
            return GetNewTuple(CustomFormulaDataType.String, GetStringForSql(stringValue));
        }

        /// <summary>
        /// Converts a string literal to a numeric or date target where it has a clear meaning. ''
        /// becomes the text null, and for numbers '0', '0.00' or 'False' become 0 and '1', '1.00'
        /// or 'True' become 1, with case ignored for the words. Returns false and leaves the tuple
        /// alone otherwise.
        /// </summary>
        private static bool ChangedIncompatibleDataType(CustomFormulaDataType? targetType, ref Tuple<CustomFormulaDataType?, string> dte)
        {
            if (dte.Item1 == CustomFormulaDataType.String && (targetType == CustomFormulaDataType.Numeric || targetType == CustomFormulaDataType.Date)) {
                string dataColumnExpression = dte.Item2;
                if (dataColumnExpression == "''") {
                    dte = GetNewTuple(targetType, "null");
                    return true;
                }
                if (targetType == CustomFormulaDataType.Numeric) {
                    if (dataColumnExpression == "'0'" || dataColumnExpression == "'0.00'" || StringOrdinal.EqualsIgnoreCase(dataColumnExpression, "'False'")) {
                        dte = GetNewTuple(targetType, "0");
                        return true;
                    }
                    if (dataColumnExpression == "'1'" || dataColumnExpression == "'1.00'" || StringOrdinal.EqualsIgnoreCase(dataColumnExpression, "'True'")) {
                        dte = GetNewTuple(targetType, "1");
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True for a numeric operand that is the last item after a logic operator, or that comes
        /// before a logic operator and does not follow a comparison.
        /// </summary>
        private static bool IsNumericNotZeroLogicComparisonImplied(CustomFormulaDataType? dataType, Operator prevOperator, Operator nextOperator)
        {
            return dataType == CustomFormulaDataType.Numeric && (
                   IsLogicOperator(prevOperator) && nextOperator == null ||
                   IsLogicOperator(nextOperator) && !IsComparisonOperator(prevOperator));
        }

        /// <summary>
        /// Relies on _isComparisonExpression, which ValidateOperators sets, so a nested formula has
        /// to be finished before its parent reads this.
        /// </summary>
        private static bool IsComparisonExpressionFormula(object item)
        {
            return item is PracticeFormula pf && pf._isComparisonExpression;
        }

        private static bool IsComparisonExpressionFormulaOrIsComparisonOperator(object item, Operator o)
        {
            return IsComparisonExpressionFormula(item) || IsComparisonOperator(o);
        }

        /// <summary>
        /// The following operator tests treat a null operator, meaning no neighbour, as not
        /// matching.
        /// </summary>
        private static bool IsComparisonOperator(Operator o)
        {
            return o != null && o.OperatorType == OperatorType.Comparison;
        }

        private static bool IsLogicOperator(Operator o)
        {
            return o != null && o.OperatorType == OperatorType.Logic;
        }

        private static bool IsNonLogicOperator(Operator o)
        {
            return o != null && o.OperatorType != OperatorType.Logic;
        }

        private static bool IsExponentOperator(Operator o)
        {
            return o != null && o.OperatorString == "^";
        }

        /// <summary>
        /// An if variable passes only when every variable among its parameters passes. A null
        /// variable, and any variable with a normal expression, passes.
        /// </summary>
        private static bool UpdateReportQueryFeedbackMessage(VariableBase variableBase)
        {
            if (variableBase is IfVariable ifVariable) {
                var variables = ifVariable.Parameters.Select(parameter => parameter as VariableBase);
                if (variables.Any(variable => variable != null && !UpdateReportQueryFeedbackMessage(variable))) {
                    return false;
                }
            }
            return variableBase == null || !HasBlankDataColumnExpression(variableBase);
        }

        /// <summary>
        /// Lists the variable types and names that are known to have no SQL expression. Names are
        /// matched with an exact ordinal comparison.
        /// </summary>
        private static bool HasBlankDataColumnExpression([NotNull] VariableBase variableBase)
        {
            return variableBase is BenefitStringVariable ||
                   StringComparer.Ordinal.Compare(variableBase.VariableName, "Client Fiscal Year End Date") == 0 ||
                   variableBase is ComposeDescriptionVariable ||
                   variableBase is CountVariable ||
                   StringComparer.Ordinal.Compare(variableBase.VariableName, "Date Format") == 0 ||
                   StringComparer.Ordinal.Compare(variableBase.VariableName, "Date Time Now") == 0 ||
                   StringComparer.Ordinal.Compare(variableBase.VariableName, "Today's Date") == 0 ||
                   StringComparer.Ordinal.Compare(variableBase.VariableName, "Number Format") == 0 ||
                   StringComparer.Ordinal.Compare(variableBase.VariableName, "Week End Date") == 0 ||
                   StringComparer.Ordinal.Compare(variableBase.VariableName, "Month End Date") == 0 ||
                   StringComparer.Ordinal.Compare(variableBase.VariableName, "Period Aging Header") == 0 ||
                   variableBase is DataVariables.FirmDateVariable ||
                   variableBase is DataVariables.GroupingStringVariable ||
                   variableBase is InvoiceStringVariable ||
                   variableBase is LoggedInStaffVariable ||
                   variableBase is DataVariables.MailingVariable ||
                   variableBase is DataVariables.ReportOptionBooleanVariable ||
                   StringComparer.Ordinal.Compare(variableBase.VariableName, "Report Date Aging Period") == 0 ||
                   StringComparer.Ordinal.Compare(variableBase.VariableName, "Detail Line Aging Period") == 0 ||
                   StringComparer.Ordinal.Compare(variableBase.VariableName, "Detail Line Column Date From") == 0 ||
                   StringComparer.Ordinal.Compare(variableBase.VariableName, "Detail Line Column Date To") == 0 ||
                   variableBase is DataVariables.ReportOptionStringVariable ||
                   variableBase is ScheduleItemDateVariable ||
                   variableBase is TranslateVariable ||
                   variableBase is UnitTestVariable ||
                   variableBase is DataVariables.VariableTextVariable;
        }
        #endregion Private methods

        #region Helper classes

        /// <summary>
        /// Tells "type not yet set" apart from "type set to null, unknown". Reading Value before
        /// any assignment throws InvalidOperationException.
        /// </summary>
        private class DataTypeEx
        {
            #region Properties

            internal bool HasValue { get; private set; }

            internal CustomFormulaDataType? Value {
                get {
                    if (!HasValue) {
                        throw new InvalidOperationException();
                    }
                    return _value;
                }
                set {
                    HasValue = true;
                    _value = value;
                }
            }

            #endregion Properties

            #region Fields

            private CustomFormulaDataType? _value;

            #endregion Fields
        }

        /// <summary>
        /// Caps the CASE WHEN nesting for the outermost if variable being built, starting from the
        /// highest count already recorded by its nested formulas.
        /// </summary>
        private class IfVariableMonitor
        {
            #region Methods

            internal void Initialize(IfVariable ifVariable)
            {
                // Nested if variables seen while one is active do not replace it.
                if (_ifVariableParent == null) {
                    var conditionPF = ifVariable.Condition as PracticeFormula;
                    var valueIfTruePF = ifVariable.ValueIfTrue as PracticeFormula;
                    var valueIfFalsePF = ifVariable.ValueIfFalse as PracticeFormula;
                    _ifVariableParent = ifVariable;
                    // The start count is the highest one recorded by the condition and both
                    // branches, so CASE WHENs built inside nested formulas are counted too.
                    _ifVariableParentCaseWhenCount = Math.Max(conditionPF == null ? 0 : conditionPF._ifVariableMonitorMaximumCaseWhenCount,
                        Math.Max(valueIfTruePF == null ? 0 : valueIfTruePF._ifVariableMonitorMaximumCaseWhenCount,
                        valueIfFalsePF == null ? 0 : valueIfFalsePF._ifVariableMonitorMaximumCaseWhenCount));
                }
            }

            internal void Analyze(IfVariable ifVariable, PracticeFormula practiceFormula)
            {
                // Only the if variable that started the count finishes it. It raises the maximum
                // on this formula and each parent, then clears the state.
                if (_ifVariableParent == ifVariable) {
                    for (var pf = practiceFormula; pf != null; pf = pf.ParentFormula as PracticeFormula) {
                        if (pf._ifVariableMonitorMaximumCaseWhenCount < _ifVariableParentCaseWhenCount) {
                            pf._ifVariableMonitorMaximumCaseWhenCount = _ifVariableParentCaseWhenCount;
                        }
                    }
                    _ifVariableParentCaseWhenCount = 0;
                    _ifVariableParent = null;
                }
            }

            /// <summary>
            /// While an if variable is active, each call adds one and the eleventh CASE WHEN fails.
            /// Outside one, a formula whose recorded maximum has reached 10 can take no more.
            /// </summary>
            internal bool CannotAddCaseWhen(PracticeFormula practiceFormula)
            {
                if (_ifVariableParent != null) {
                    return ++_ifVariableParentCaseWhenCount > 10;
                }
                return practiceFormula._ifVariableMonitorMaximumCaseWhenCount >= 10;
            }

            #endregion Methods

            #region Fields

            /// <summary>
            /// Null when no if variable is being built.
            /// </summary>
            private IfVariable _ifVariableParent;
            private int _ifVariableParentCaseWhenCount;

            #endregion Fields
        }
        #endregion Helper classes
    }
}
