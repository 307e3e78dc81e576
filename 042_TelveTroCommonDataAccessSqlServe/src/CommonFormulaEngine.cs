/*
 * Turns field formulas into column expressions, aliases and SQL select text for a two-level query,
 * then maps result rows back through those aliases. Each expression is registered through
 * LoadDataColumn into one of two stores. The first is a per-expression list of alias and
 * aggregate-function pairs, used when column info is enabled and aliasing is on. The second is a
 * single expression-to-alias hashtable, used otherwise. BuildQuerySelectClause,
 * AddDataColumnsToTable and the alias lookups all read the same store, so columns must be loaded
 * first and the mode flags left unchanged until the table is shaped. ResetEngineData clears this
 * state so the engine can serve another query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.SqlServer
{
    public abstract class CommonFormulaEngine : FormulaEngine
    {
        #region Constructors
        /// <summary>
        /// The context data set is held as given, while a new working data set is created here and
        /// replaced again by ResetEngineData.
        /// </summary>
        protected CommonFormulaEngine(ICommonDataService dataService, DataSet context, VariableSubsetCriteriaBase variableSubsetCriteria, bool useDataColumnInfo = false)
            : base(dataService, variableSubsetCriteria)
        {
            _context = context;
            _dataSet = InvariantCulture.NewDataSet();
            _useDataColumnInfo = useDataColumnInfo;
        }
        #endregion Constructors

        #region Fields

        private readonly DataSet _context;
        private DataSet _dataSet;
        private readonly bool _useDataColumnInfo;

        /// <summary>
        /// Set by BuildQuerySelectClause to whether every field formula allows its aggregate in the
        /// query; GetNonAggregateDataColumnAlias reads it later, so that lookup depends on the
        /// clause having been built.
        /// </summary>
        private bool _useDataColumnInfoAggregateFunctionsInQuery;
        /// <summary>
        /// Counter behind generated aliases; it is incremented before use, so the first generated
        /// alias is data_column_1, and ResetEngineData sets it back to zero.
        /// </summary>
        private int _dataColumnCount;
        private readonly Dictionary<string, string> _dataColumnExpressions = new Dictionary<string, string>();
        /// <summary>
        /// Column-info store: each expression maps to every alias registered for it with its
        /// aggregate function (null when none), in registration order; the first entry's alias
        /// names the inner select column.
        /// </summary>
        private readonly Dictionary<string, List<NameValuePair>> _dataColumnInfo = new Dictionary<string, List<NameValuePair>>();
        /// <summary>
        /// Entries recorded for the formula currently being loaded, cleared before each formula, so
        /// that a later call for the whole field formula can remove them from the column-info
        /// store.
        /// </summary>
        private readonly Dictionary<string, List<NameValuePair>> _dataColumnInfoAddedByLoadDataColumns = new Dictionary<string, List<NameValuePair>>();

        /// <summary>
        /// Hashtable store used when column info is off: one alias per expression, and the first
        /// registration wins.
        /// </summary>
        private readonly Hashtable _fieldHash = new Hashtable();
        private readonly Hashtable _joinHash = new Hashtable();
        private readonly Hashtable _scratchHash = new Hashtable();

        #endregion Fields

        #region Properties

        /// <summary>
        /// Column info applies only when enabled at construction and aliasing is not disabled;
        /// because DisableAliasing is settable, changing it between loading and building switches
        /// which store the other members read.
        /// </summary>
        private bool UseDataColumnInfo
        {
            get
            {
                return _useDataColumnInfo && DisableAliasing == false;
            }
        }

        /// <summary>
        /// Reading the column-info store in hashtable mode throws, and FieldHash does the reverse,
        /// so each mode only touches its own store.
        /// </summary>
        private Dictionary<string, List<NameValuePair>> DataColumnInfo
        {
            get
            {
                if (UseDataColumnInfo == false)
                {
                    throw new InvalidOperationException();
                }
                return _dataColumnInfo;
            }
        }

        public Hashtable FieldHash
        {
            get
            {
                if (UseDataColumnInfo == true)
                {
                    throw new InvalidOperationException();
                }
                return _fieldHash;
            }
        }

        internal Dictionary<string, string> VariableStringRepresentationToDataColumnExpression
        {
            get
            {
                return _dataColumnExpressions;
            }
        }

        public System.Data.DataSet Context
        {
            get
            {
                return _context;
            }
        }

        public DataSet DataSet
        {
            get
            {
                return _dataSet;
            }
        }

        public DataRow CurrentRow { get; set; }

        public NameValuePair[] Parameters { get; set; }

        public Hashtable JoinHash
        {
            get
            {
                return _joinHash;
            }
        }

        public Hashtable ScratchHash
        {
            get
            {
                return _scratchHash;
            }
        }

        public bool DisableAliasing { get; set; }

        #endregion Properties

        #region Query Building

        /// <summary>
        /// Derived engines register the columns one formula needs through LoadDataColumn; the
        /// returned value becomes the field formula's NeedsEvaluation.
        /// </summary>
        protected abstract bool LoadDataColumns([NotNull]Formula formula, FieldFormula fieldFormula);

        /// <summary>
        /// Each column goes on its own indented line followed by ", ", which
        /// QueryClausePrependAndTrim strips from the last one; a null alias omits the " as " part.
        /// </summary>
        private static void QueryClauseAppendDataColumn(StringBuilder sbQueryClause, string dataColumnExpression, string dataColumnAlias)
        {
            sbQueryClause.Append("\n\t");
            sbQueryClause.Append(dataColumnExpression);
            if (dataColumnAlias != null)
            {
                sbQueryClause.Append(" as ");
                sbQueryClause.Append(dataColumnAlias);
            }
            sbQueryClause.Append(", ");
        }

        /// <summary>
        /// Needs at least one appended column: on an empty builder the length would go negative and
        /// StringBuilder throws ArgumentOutOfRangeException.
        /// </summary>
        private static string QueryClausePrependAndTrim(StringBuilder sbQueryClause, string prependText)
        {
            sbQueryClause.Length -= 2; // trim trailing ", "
            return prependText + sbQueryClause;
        }

        private static void AddDataColumnToTable(DataTable table, string columnName)
        {
            table.Columns.Add(columnName, typeof(object));
        }

        /// <summary>
        /// When an alias is needed a new numbered one replaces the field name, e.g. data_column_3
        /// after two earlier ones; otherwise the field name stays as the alias and the value read
        /// back is final, so no evaluation is required.
        /// </summary>
        private void SetDataColumnAlias(ref string dataColumnAlias, ref bool willNeedEvaluation, bool dataColumnAliasNeeded)
        {
            if (dataColumnAliasNeeded)
            {
                dataColumnAlias = InvariantCulture.Format("data_column_{0}", ++_dataColumnCount);
            }
            else
            {
                willNeedEvaluation = false;
            }
        }

        /// <summary>
        /// Appends rather than replaces, so the same expression registered twice keeps both alias
        /// entries.
        /// </summary>
        private static void UpdateDataColumnInfo(Dictionary<string, List<NameValuePair>> thisDataColumnInfo, string dataColumnExpression, NameValuePair dataColumn)
        {
            List<NameValuePair> thisDataColumnInfoForExpression;
            if (thisDataColumnInfo.TryGetValue(dataColumnExpression, out thisDataColumnInfoForExpression) == false)
            {
                thisDataColumnInfoForExpression = new List<NameValuePair>();
                thisDataColumnInfo.Add(dataColumnExpression, thisDataColumnInfoForExpression);
            }
            thisDataColumnInfoForExpression.Add(dataColumn);
        }

        /// <summary>
        /// Registers one column expression and returns whether the field still needs formula
        /// evaluation after the query. A non-null fieldFormula requires a formula; a null
        /// fieldFormula means a plain expression, which gets a generated alias.
        /// </summary>
        protected bool LoadDataColumn([NotNull]string dataColumnExpression, Formula formula, FieldFormula fieldFormula, bool isComplexFormulaFromLoadDataColumns)
        {
            // An empty expression registers nothing and reports that evaluation is needed.
            if (dataColumnExpression.Length == 0)
            {
                return true;
            }

            bool isEntityFieldFormula = fieldFormula != null;

            if (isEntityFieldFormula && formula == null)
            {
                throw new InvalidOperationException();
            }

            string aggFunction = isEntityFieldFormula ? fieldFormula.AggregateFunction : null;
            string dataColumnAlias = isEntityFieldFormula ? fieldFormula.FieldName : string.Empty;
            // A field counts as simple when its text is one formula and that formula parses to a
            // single element, or when this call covers the whole field formula.
            bool isSimpleField = isEntityFieldFormula && fieldFormula.TextWithFormulas.AllTextWithinOneFormula && (isComplexFormulaFromLoadDataColumns || formula.ParsedFormula.Count == 1);

            // Example: field Amount whose text is one single-element formula keeps alias Amount
            // and returns false; any other shape gets data_column_N and returns true.
            bool dataColumnAliasNeeded = dataColumnAlias.Length == 0 || isSimpleField == false;
            bool willNeedEvaluation = true;

            if (UseDataColumnInfo)
            {
                SetDataColumnAlias(ref dataColumnAlias, ref willNeedEvaluation, dataColumnAliasNeeded);

                var dataColumnInfo = new NameValuePair(dataColumnAlias, aggFunction);
                UpdateDataColumnInfo(DataColumnInfo, dataColumnExpression, dataColumnInfo);

                // Calls from per-formula loading are tracked so that a later whole-field call can
                // undo them.
                if (!isComplexFormulaFromLoadDataColumns)
                {
                    UpdateDataColumnInfo(_dataColumnInfoAddedByLoadDataColumns, dataColumnExpression, dataColumnInfo);
                }
                else if (isEntityFieldFormula)
                {
                    // this is a field formula consisting of 2 or more simple formulas - and the data column info added by
                    //  LoadDataColumns for those simple formulas need to be removed and replaced by the data column info
                    //  for the entire field formula

                    foreach (var kvp in _dataColumnInfoAddedByLoadDataColumns)
                    {
                        // Each tracked expression was added to both stores in the same call, so
                        // its key is present here; the key is dropped once its list empties so the
                        // query builders skip it.
                        var dataColumnInfoForExpression = DataColumnInfo[kvp.Key];
                        kvp.Value.ForEach(removeItem => dataColumnInfoForExpression.Remove(removeItem));
                        if (dataColumnInfoForExpression.Count == 0)
                        {
                            DataColumnInfo.Remove(kvp.Key);
                        }
                    }
                }
            }
            else if (FieldHash[dataColumnExpression] == null)
            {
                if (DisableAliasing)
                {
                    // With aliasing disabled the expression serves as its own alias, and
                    // evaluation stays required.
                    dataColumnAlias = dataColumnExpression;
                }
                else
                {
                    SetDataColumnAlias(ref dataColumnAlias, ref willNeedEvaluation, dataColumnAliasNeeded);
                }

                FieldHash[dataColumnExpression] = dataColumnAlias;
            }

            return willNeedEvaluation;
        }

        protected virtual void VerifyQuerySelectClause(string innerSelect, string outerSelect, string groupBy)
        { }

        #endregion Query Building

        #region Public Methods

        internal void LoadDataColumns([NotNull]FieldFormulasCollection fieldFormulas)
        {
            // The tracking store is cleared before each formula and NeedsEvaluation is reassigned
            // per formula, so a field formula with several formulas keeps the result for its last
            // one.
            foreach (FieldFormula fieldFormula in fieldFormulas)
            {
                foreach (Formula formula in fieldFormula.TextWithFormulas.Formulas)
                {
                    _dataColumnInfoAddedByLoadDataColumns.Clear();
                    fieldFormula.NeedsEvaluation = LoadDataColumns(formula, fieldFormula);
                }
            }
        }

        /// <summary>
        /// Produces the inner select (expression as alias), and in column-info mode an outer select
        /// over those aliases plus a group by clause; an output stays empty where its clause does
        /// not apply.
        /// </summary>
        internal void BuildQuerySelectClause([NotNull]FieldFormulasCollection fieldFormulas, out string innerSelect, out string outerSelect, out string groupBy)
        {
            innerSelect = outerSelect = groupBy = string.Empty;
            var sbInnerSelect = new StringBuilder();
            if (UseDataColumnInfo)
            {
                var sbOuterSelect = new StringBuilder();
                var sbGroupBy = new StringBuilder();
                // All() is true for an empty collection, so no field formulas means aggregates are
                // allowed.
                _useDataColumnInfoAggregateFunctionsInQuery = fieldFormulas.Cast<FieldFormula>().All(fieldFormula => fieldFormula.AggregateFunctionIsValidForQuery);
                bool containsAggregateFunctions = false;
                // Example: expression t.Amount with entries (Amount, sum) and (data_column_1,
                // null) yields inner t.Amount as Amount, outer sum(Amount) as Amount and Amount as
                // data_column_1, and group by Amount.
                foreach (KeyValuePair<string, List<NameValuePair>> expressionKvp in DataColumnInfo)
                {
                    bool groupByAdded = false;
                    string innerColumnAlias = null;
                    foreach (NameValuePair nvp in expressionKvp.Value)
                    {
                        // Only the first entry is selected in the inner query; later entries for
                        // the same expression reuse its alias in the outer query.
                        if (innerColumnAlias == null)
                        {
                            innerColumnAlias = nvp.Name;
                            QueryClauseAppendDataColumn(sbInnerSelect, expressionKvp.Key, innerColumnAlias);
                        }
                        string outerExpression = innerColumnAlias;
                        string aggregateFunction = nvp.Value as string;
                        if (_useDataColumnInfoAggregateFunctionsInQuery && string.IsNullOrEmpty(aggregateFunction) == false)
                        {
                            containsAggregateFunctions = true;
                            outerExpression = StringFormatter.Format("{0}({1})", aggregateFunction, outerExpression);
                        }
                        else if (groupByAdded == false)
                        {
                            QueryClauseAppendDataColumn(sbGroupBy, outerExpression, null);
                            groupByAdded = true;
                        }
                        QueryClauseAppendDataColumn(sbOuterSelect, outerExpression, nvp.Name);
                    }
                }
                outerSelect = QueryClausePrependAndTrim(sbOuterSelect, "select ");

                // A group by is kept only when some column is aggregated; otherwise the outer
                // select is a plain projection and the group by text is dropped.
                if (containsAggregateFunctions == false)
                {
                    sbGroupBy.Length = 0;
                }
                if (sbGroupBy.Length > 0)
                {
                    groupBy = QueryClausePrependAndTrim(sbGroupBy, "\ngroup by ");
                }
            }
            else
            {
                // In hashtable mode only the inner select is produced; with aliasing disabled each
                // expression is selected without an alias.
                foreach (DictionaryEntry kvp in _fieldHash)
                {
                    string dataColumnAlias = DisableAliasing ? null : InvariantCulture.ToString(kvp.Value);
                    QueryClauseAppendDataColumn(sbInnerSelect, InvariantCulture.ToString(kvp.Key), dataColumnAlias);
                }
            }

            innerSelect = QueryClausePrependAndTrim(sbInnerSelect, "select ");

            // Derived engines can check the finished clauses through this hook; the base version
            // does nothing.
            VerifyQuerySelectClause(innerSelect, outerSelect, groupBy);
        }

        /// <summary>
        /// Adds one object-typed column per alias, matching the names the select clauses produce,
        /// so rows read from the query fit the table.
        /// </summary>
        internal void AddDataColumnsToTable(DataTable table)
        {
            if (UseDataColumnInfo)
            {
                foreach (var kvp in DataColumnInfo)
                {
                    kvp.Value.ForEach(dataColumn => AddDataColumnToTable(table, dataColumn.Name));
                }
            }
            else
            {
                foreach (DictionaryEntry entry in _fieldHash)
                {
                    if (DisableAliasing)
                    {
                        string key = InvariantCulture.ToString(entry.Key);
                        // With aliasing disabled the table column takes the text after the first
                        // dot of the expression, e.g. t.Amount gives Amount.
                        AddDataColumnToTable(table, key.Substring(StringOrdinal.IndexOf(key, ".") + 1));
                    }
                    else
                    {
                        AddDataColumnToTable(table, InvariantCulture.ToString(entry.Value));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the alias holding the raw, non-aggregated value of an expression, or null when
        /// it has none.
        /// </summary>
        internal object GetNonAggregateDataColumnAlias(string dataColumnExpression)
        {
            object dataColumnAlias = null;
            if (UseDataColumnInfo)
            {
                List<NameValuePair> dataColumnInfoForExpression;
                if (DataColumnInfo.TryGetValue(dataColumnExpression, out dataColumnInfoForExpression))
                {
                    // When aggregates are in the query only an entry without an aggregate function
                    // carries the raw value; otherwise the outer select aggregates nothing, so the
                    // first entry does.
                    var info = _useDataColumnInfoAggregateFunctionsInQuery ? dataColumnInfoForExpression.Find(dci => dci.Value == null) : dataColumnInfoForExpression[0];
                    if (info != null)
                    {
                        dataColumnAlias = info.Name;
                    }
                }
            }
            else
            {
                dataColumnAlias = _fieldHash[dataColumnExpression];
            }
            return dataColumnAlias;
        }

        /// <summary>
        /// Default hook values for derived engines: no cross joins, entity field formulas added, no
        /// coalesce default, and no inner joins.
        /// </summary>
        public virtual ChildTableLink[] RequiredCrossJoins
        {
            get
            {
                return new ChildTableLink[0];
            }
        }

        public virtual bool AddEntityFieldFormula
        {
            get
            {
                return true;
            }
        }

        public virtual bool UseCoalesceDefault
        {
            get
            {
                return false;
            }
        }

        public virtual bool UseInnerJoin(ChildTableLink grandchildTable, ChildTableLink childTable)
        {
            return false;
        }

        /// <summary>
        /// Reads the raw value for an expression from CurrentRow through its alias; with no current
        /// row or a DBNull value the default is returned.
        /// </summary>
        public object GetCurrentRowFieldValue(string dataColumnExpression, object defaultValue)
        {
            if (CurrentRow != null)
            {
                string dataColumnAlias = InvariantCulture.ToString(GetNonAggregateDataColumnAlias(dataColumnExpression));
                object value = CurrentRow[dataColumnAlias];
                if (value != DBNull.Value)
                {
                    return value;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns the engine to its post-construction state, apart from the context, CurrentRow,
        /// Parameters and DisableAliasing, and restarts generated aliases at data_column_1.
        /// </summary>
        public virtual void ResetEngineData()
        {
            _scratchHash.Clear();
            _joinHash.Clear();
            _fieldHash.Clear();
            _dataColumnCount = 0;

            _useDataColumnInfoAggregateFunctionsInQuery = false;
            _dataColumnInfoAddedByLoadDataColumns.Clear();
            _dataColumnInfo.Clear();
            _dataColumnExpressions.Clear();
            _dataSet = InvariantCulture.NewDataSet();
        }

        #endregion Public Methods
    }
}
