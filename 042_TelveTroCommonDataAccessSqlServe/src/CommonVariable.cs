/*
 * Base for formula variables that evaluate to a SQL column expression and read their value from
 * the formula engine's current row. A variable's expression is built once by the overridable
 * BuildDataColumnExpression. It may be wrapped in coalesce with a default from its database
 * attribute. It is then cached both in the instance and in the engine's lowercase-keyed map, so
 * later variables with the same text reuse it. Static helpers parse a text into its first formula
 * and first parsed item to get a variable's expression, data type or child table link. The
 * protected helpers compose CASE WHEN expressions from other variables' text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Common.Security;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.SqlServer
{
    public abstract class CommonVariable : VariableBase
    {
        /// <summary>
        /// Null until first built or found in the engine map. An empty string means the variable
        /// has no expression, which evaluation rejects with NotSupportedException.
        /// </summary>
        private string _dataColumnExpression;
        private readonly CommonFormulaEngine _commonFormulaEngine;
        private DatabaseVariableAttribute _databaseVariableAttribute;
        /// <summary>
        /// Starts true and turns false once the attribute lookup finds none, so the cast in
        /// DatabaseVariableAttribute is not retried on later reads.
        /// </summary>
        private bool _isDatabaseVariable = true;
        /// <summary>
        /// Cleared by IgnoreCoalesceDefault. It only has an effect if cleared before the expression
        /// is first built, because the built text is cached afterwards.
        /// </summary>
        private bool _useCoalesceDefault = true;

        protected CommonVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
          : base(variableDefinition, parameters, containingFormula)
        {
            // The base engine must be a CommonFormulaEngine; any other engine makes this cast
            // throw InvalidCastException during construction.
            this._commonFormulaEngine = (CommonFormulaEngine)base.FormulaEngine;
        }

        public override object EvaluateVariable()
        {
            return this.EvaluateVariableForDataColumnExpression();
        }

        public override FormatBase ValueFormat
        {
            get
            {
                return null;
            }
        }

        public CommonFormulaEngine CommonFormulaEngine
        {
            get
            {
                return this._commonFormulaEngine;
            }
        }

        public string DataColumnExpression
        {
            get
            {
                // The lookup uses the lowercased string representation, so "Sales" and "sales"
                // share one cached expression. On a miss TryGetValue leaves the field null, and
                // the forced build fills both the field and the map.
                if (this._dataColumnExpression == null)
                {
                    Dictionary<string, string> dataColumnExpressionMapper = this.CommonFormulaEngine.VariableStringRepresentationToDataColumnExpression;
                    if (!dataColumnExpressionMapper.TryGetValue(InvariantCulture.ToLower(this.StringRepresentation), out this._dataColumnExpression))
                        this.BuildDataColumnExpressionForced(dataColumnExpressionMapper);
                }
                return this._dataColumnExpression;
            }
        }

        public DatabaseVariableAttribute DatabaseVariableAttribute
        {
            get
            {
                // Lazy lookup: the definition's OtherInfo is cast once, and a failed cast is
                // remembered through _isDatabaseVariable.
                if (this._isDatabaseVariable && this._databaseVariableAttribute == null)
                {
                    this._databaseVariableAttribute = base.VariableDefinition.OtherInfo as DatabaseVariableAttribute;
                    this._isDatabaseVariable = this._databaseVariableAttribute != null;
                }
                return this._databaseVariableAttribute;
            }
        }

        public virtual object DefaultValue
        {
            get
            {
                return DBNull.Value;
            }
        }

        /// <summary>
        /// Builds the expression into the field and records it in a map under the lowercased
        /// representation. With an explicit map the entry is always added, and Dictionary.Add
        /// throws if the key is already present. With null the engine map is used, and when the key
        /// already exists nothing is added and no coalesce is applied.
        /// </summary>
        public void BuildDataColumnExpressionForced(Dictionary<string, string> dataColumnExpressions)
        {
            this._dataColumnExpression = this.BuildDataColumnExpression();
            // Overrides must return non-null. The base returns an empty string, which passes this
            // check but skips the coalesce wrapping below.
            if (this._dataColumnExpression == null)
                throw new InvalidOperationException(StringFormatter.Format("[{0}].BuildDataColumnExpression() == null", this.VariableName));
            string key = InvariantCulture.ToLower(this.StringRepresentation);
            int writeToMap = dataColumnExpressions != null ? 1 : 0;
            if (dataColumnExpressions == null)
            {
                dataColumnExpressions = this.CommonFormulaEngine.VariableStringRepresentationToDataColumnExpression;
                writeToMap = dataColumnExpressions.ContainsKey(key) ? 0 : 1;
            }
            if (writeToMap == 0)
                return;
            // Coalescing requires the engine switch, this instance's switch, a non-empty
            // expression and a database attribute. Example: expression t.Amount with default text
            // 0 becomes coalesce(t.Amount, 0), and that wrapped text is what gets cached and
            // returned.
            if (this.CommonFormulaEngine.UseCoalesceDefault && this._useCoalesceDefault && (this.GotDataColumnExpression() && this.DatabaseVariableAttribute != null))
            {
                Func<CultureInfo, string> getCoalesceDefault = this.DatabaseVariableAttribute.GetCoalesceDefault;
                string coalesceDefaultText = getCoalesceDefault != null ? getCoalesceDefault(this.LanguageInfo) : null;
                if (!string.IsNullOrEmpty(coalesceDefaultText))
                    this._dataColumnExpression = StringFormatter.Format("coalesce({0}, {1})", this._dataColumnExpression, coalesceDefaultText);
            }
            dataColumnExpressions.Add(key, this._dataColumnExpression);
        }

        /// <summary>
        /// Returns the named table from the engine's DataSet, first merging it in from the data
        /// service when it is absent. Later calls for the same name find it already merged. The
        /// result is whatever the second lookup by name finds.
        /// </summary>
        public DataTable GetDataTable(string tableName)
        {
            DataSet dataSet = this.CommonFormulaEngine.DataSet;
            DataTable dataTable = dataSet.Tables[tableName];
            if (dataTable == null)
            {
                dataSet.Merge(this.CommonFormulaEngine.DataService.Get(tableName));
                dataTable = dataSet.Tables[tableName];
            }
            return dataTable;
        }

        /// <summary>
        /// Only the first formula in the text is used and any further formulas are ignored. Text
        /// with no formulas throws with a localized message.
        /// </summary>
        public static Formula GetSingleFormula(TextWithFormulas twf, CultureInfo languageInfo)
        {
            if (twf.Formulas.Length == 0)
                throw new InvalidOperationException(StringFormatter.Format(SqlServerStrings.ErrorFormat_FailedToParseText(languageInfo), twf.RawText));
            return twf.Formulas[0];
        }

        public static object GetSingleParsedFormula(TextWithFormulas twf, CultureInfo languageInfo)
        {
            Formula singleFormula = CommonVariable.GetSingleFormula(twf, languageInfo);
            if (singleFormula.ParsedFormula.Count == 0)
                throw new InvalidOperationException(StringFormatter.Format(SqlServerStrings.ErrorFormat_FailedToParseFormula(languageInfo), twf.RawText));
            return singleFormula.ParsedFormula[0];
        }

        /// <summary>
        /// Any exception from parsing, including an empty formula or parsed list, is turned into
        /// null.
        /// </summary>
        public static object GetSingleParsedFormulaSafely(TextWithFormulas twf, CultureInfo languageInfo)
        {
            try
            {
                return CommonVariable.GetSingleParsedFormula(twf, languageInfo);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The text must parse to a CommonRowVariable, otherwise the cast throws
        /// InvalidCastException. The TextWithFormulas is disposed after the link is built.
        /// </summary>
        public static ChildTableLink GetChildTableLink(string rowVariable, FormulaEngine engine)
        {
            using (TextWithFormulas twf = new TextWithFormulas(rowVariable, (FormatBase)new GeneralFormat(), engine))
                return ((CommonRowVariable)CommonVariable.GetSingleParsedFormula(twf, engine.LanguageInfo)).BuildChildTableLink();
        }

        /// <summary>
        /// Yields null when parsing fails, when the parsed item is not a CommonVariable, or when
        /// the variable has no database attribute.
        /// </summary>
        public static SqlDbType? GetDataType(string variable, FormulaEngine engine)
        {
            using (TextWithFormulas twf = new TextWithFormulas(variable, new GeneralFormat(), engine))
            {
                return (CommonVariable.GetSingleParsedFormulaSafely(twf, engine.LanguageInfo) as CommonVariable)?.GetDataType();
            }
        }

        public static string GetDataColumnExpression(string variable, FormulaEngine engine)
        {
            using (TextWithFormulas twf = new TextWithFormulas(variable, new GeneralFormat(), engine))
                return ((CommonVariable)CommonVariable.GetSingleParsedFormula(twf, engine.LanguageInfo)).DataColumnExpression;
        }

        /// <summary>
        /// Parses the text once to get both the expression and, when the variable's only parameter
        /// is a row variable, that row variable's child table link. In every other case the link is
        /// null.
        /// </summary>
        internal static void GetDataColumnExpressionAndChildTableLink(string variable, FormulaEngine engine, out string dataColumnExpression, out ChildTableLink childTableLink)
        {
            using (TextWithFormulas twf = new TextWithFormulas(variable, new GeneralFormat(), engine))
            {
                CommonVariable singleParsedFormula = (CommonVariable)CommonVariable.GetSingleParsedFormula(twf, engine.LanguageInfo);
                dataColumnExpression = singleParsedFormula.DataColumnExpression;
                if (singleParsedFormula.HasRowVariableAsSingleParameter())
                {
                    CommonRowVariable parameter = (CommonRowVariable)singleParsedFormula.Parameters[0];
                    childTableLink = parameter.BuildChildTableLink();
                }
                else
                    childTableLink = null;
            }
        }

        protected string GetDataColumnExpression(string variable)
        {
            return CommonVariable.GetDataColumnExpression(variable, (FormulaEngine)this.CommonFormulaEngine);
        }

        protected bool GotDataColumnExpression()
        {
            return !string.IsNullOrEmpty(this._dataColumnExpression);
        }

        protected void IgnoreCoalesceDefault()
        {
            this._useCoalesceDefault = false;
        }

        protected bool HasRowVariableAsSingleParameter()
        {
            if (base.Parameters.Length == 1)
                return base.Parameters[0] is CommonRowVariable;
            return false;
        }

        /// <summary>
        /// Returns the value of the first engine parameter whose name matches exactly
        /// (case-sensitive ==), converted with the invariant culture. Returns an empty string when
        /// there are no parameters or no match.
        /// </summary>
        protected string GetFormulaEngineParameterValue(string parameterName)
        {
            NameValuePair[] parameters = this.CommonFormulaEngine.Parameters;
            if (parameters != null && parameters.Length != 0)
            {
                foreach (NameValuePair nameValuePair in parameters)
                {
                    if (nameValuePair.Name == parameterName)
                        return InvariantCulture.ToString(nameValuePair.Value);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Qualifies the attribute's column with the alias of the child table reached through the
        /// single row-variable parameter, e.g. alias c1 and column Name give c1.Name. Throws
        /// NotSupportedException without such a parameter, and it also needs a database attribute.
        /// </summary>
        protected string BuildDataColumnExpressionForRowVariable()
        {
            if (!this.HasRowVariableAsSingleParameter())
                throw new NotSupportedException();
            return ((CommonRowVariable)base.Parameters[0]).BuildChildTableLink().TableAlias + "." + this.DatabaseVariableAttribute.ColumnName;
        }

        /// <summary>
        /// Builds the expression on first use, then reads the value for it from the engine's
        /// current row, passing DefaultValue to that lookup. Throws NotSupportedException when the
        /// built expression is empty. It also throws when a current row exists but the engine has
        /// no non-aggregate alias for the expression.
        /// </summary>
        protected object EvaluateVariableForDataColumnExpression()
        {
            if (!this.GotDataColumnExpression())
            {
                string dataColumnExpression = this.DataColumnExpression;
                bool getCurrentValueFromCurrentRow = this.CommonFormulaEngine.CurrentRow != null;
                if (!this.GotDataColumnExpression() || getCurrentValueFromCurrentRow && this.CommonFormulaEngine.GetNonAggregateDataColumnAlias(dataColumnExpression) == null)
                    throw new NotSupportedException();
            }
            return this.CommonFormulaEngine.GetCurrentRowFieldValue(this._dataColumnExpression, this.DefaultValue);
        }

        /// <summary>
        /// Example: a when text resolving to t.Qty, condition &gt; 5 and whenIsDecimal false give
        /// (case when coalesce(t.Qty, 0) &gt; 5 then 1 else 0 end). Decimal inputs are compared
        /// without coalesce.
        /// </summary>
        protected string GetDataColumnExpressionForCaseWhenBoolean(string whenFormula, string condition, bool whenIsDecimal)
        {
            string format = whenIsDecimal ? "{0}" : "coalesce({0}, 0)";
            string arg0 = StringFormatter.Format(format, this.GetDataColumnExpression(whenFormula));
            return StringFormatter.Format("(case when {0} {1} then 1 else 0 end)", arg0, condition);
        }

        /// <summary>
        /// Compares the coalesced when-expression against the condition and yields the
        /// then-expression, or else 0 for decimal results and null otherwise. Example: (case when
        /// coalesce(a, 0) &gt; 1 then b else 0 end).
        /// </summary>
        protected string GetDataColumnExpressionForCaseWhenColumn(string whenFormula, string condition, string thenFormula, bool thenIsDecimal)
        {
            string dataColumnExpression = this.GetDataColumnExpression(whenFormula);
            string str = this.GetDataColumnExpression(thenFormula);
            string arg3 = thenIsDecimal ? "0" : "null";
            return StringFormatter.Format("(case when coalesce({0}, 0) {1} then {2} else {3} end)", dataColumnExpression, condition, str, arg3);
        }

        /// <summary>
        /// Subclasses return their SQL expression here. Null is rejected by
        /// BuildDataColumnExpressionForced, and the base empty string marks a variable without an
        /// expression.
        /// </summary>
        [NotNull]
        protected virtual string BuildDataColumnExpression()
        {
            return string.Empty;
        }

        /// <summary>
        /// Empty (null) when the variable has no database attribute; otherwise the attribute's
        /// declared type.
        /// </summary>
        protected virtual SqlDbType? GetDataType()
        {
            if (this.DatabaseVariableAttribute != null)
                return new SqlDbType?(this.DatabaseVariableAttribute.DataType);
            return new SqlDbType?();
        }
    }
}
