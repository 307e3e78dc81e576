/*
 * Supplies the "Compose Description" and "Compose Sort" report variables from data edited in an
 * invoice's composed format. The first parameter is quoted text with embedded formulas, held
 * lazily in OriginalFormula. The second parameter evaluates to an invoice key, and the remaining
 * parameters are group-by variables. GetComposedValue loads the invoice's composed DataSet, which
 * is cached in the engine's ScratchHash for each invoice key. It then finds the group table for
 * the number of group-by levels and the column for this formula, filters on the current group-by
 * values, and reads the single matching row. "Compose Description" falls back to evaluating the
 * text when no rich text is stored; "Compose Sort" prefixes the stored display order, or "0", to
 * the evaluated text. BuildDataColumnExpression only makes sure the needed data columns are
 * loaded, and Dispose releases the lazily built formula.
 */
using System;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using JetBrains.Annotations;
using TelveTro.Common.DataService;
using System.Data;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    /// <summary>
    /// Both names share this class; EvaluateVariable and GetColumnName switch on VariableName to
    /// tell them apart.
    /// </summary>
    [CustomVariable("Compose Description")]
    [CustomVariable("Compose Sort")]
    [VariableTypeDefinition(true, typeof(StringInQuotes), typeof(CommonVariable))]
    [UsedImplicitly]
    public sealed class ComposeDescriptionVariable : StringVariable, IDisposable
    {
        #region - Constructor & Destructor -

        /// <summary>
        /// No parameters are checked here; the parameter count is checked the first time
        /// OriginalFormula is read.
        /// </summary>
        public ComposeDescriptionVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
        }

        private bool _isDisposed;
        private bool _isDisposing; // Protects from reentrant calls
        /// <summary>
        /// Dispose is idempotent: a second call, or a nested call made while the formula is being
        /// disposed, returns immediately. The finally block marks the object disposed even if
        /// disposing the formula throws.
        /// </summary>
        public void Dispose()
        {
            // either it has finished disposing, or is in the middle of disposing
            if (_isDisposed || _isDisposing)
            {
                return;
            }
            try
            {
                _isDisposing = true; // note that we're disposing at the moment

                // make sure we dispose of the original formula
                if (_originalFormula != null)
                {
                    _originalFormula.Dispose();
                    // Clearing the field means a later read of OriginalFormula would build a new
                    // TextWithFormulas.
                    _originalFormula = null;
                }
            }
            finally
            {
                _isDisposed = true;
                _isDisposing = false;
            }
        }

        #endregion - Constructor & Destructor -

        #region - Public -

        /// <summary>
        /// No SQL column is produced, so an empty string is returned. The purpose is to make the
        /// engine load the data columns that the embedded formulas and the group-by parameters
        /// need, so they have values when EvaluateVariable runs for each row.
        /// </summary>
        protected override string BuildDataColumnExpression()
        {
            var engine = PracticeFormulaEngine;

            // load columns for original formulas
            TextWithFormulas textWithFormulas = OriginalFormula;
            // Reading OriginalFormula here can throw ParameterNotSupportedException when there are
            // fewer than two parameters.
            foreach (Formula formula in textWithFormulas.Formulas)
            {
                engine.LoadDataColumns(formula);
            }

            // ensure that the remaining parameters exist if they are data columns (starting at index 1 because the first one is the text)
            for (int i = 1; i < Parameters.Length; ++i)
            {
                var dataColumn = Parameters[i] as CommonVariable;
                engine.LoadDataColumn(dataColumn);
            }

            return string.Empty;
        }

        /// <summary>
        /// Used to return the compose entry description or its sort order.
        /// </summary>
        /// <returns>The description or sort value.</returns>
        /// <exception cref="VariableNotSupportedException">If the variable is neither "Compose Description" nor "Compose Sort".</exception>
        public override object EvaluateVariable()
        {
            // The stored value is looked up first for both names. It is DBNull when nothing usable
            // is stored, including non-RTF text for "Compose Description".
            object composedValue = GetComposedValue();

            switch (VariableName)
            {
                case "Compose Description":
                    if (composedValue == null || composedValue == DBNull.Value)
                    {
                        // The formula is invalidated with a current-row reason before it is
                        // evaluated, so the fallback text is computed for the current row.
                        OriginalFormula.InvalidateValue(CurrentRowChangedReason.Instance);
                        composedValue = CommonFormulaEngine.EvaluateText(OriginalFormula);
                    }

                    return composedValue;

                case "Compose Sort":
                    // return the value in the specified format, if it exists
                    if (composedValue == null || composedValue == DBNull.Value)
                    {
                        // With no stored display order, the sort key starts with "0".
                        composedValue = "0";
                    }

                    OriginalFormula.InvalidateValue(CurrentRowChangedReason.Instance);
                    // For example, a stored display_order of 3 and evaluated text "Fees" give "3
                    // ## Fees".
                    return InvariantCulture.Format("{0} ## {1}", composedValue, CommonFormulaEngine.EvaluateText(OriginalFormula));
            }

            // The two attribute names are the only cases handled; any other name ends here.
            throw new VariableNotSupportedException(this);
        }

        /// <summary>
        /// Uses a case-insensitive prefix test on the raw formula text, so the formula must begin
        /// exactly with "[Compose Description(", with no leading spaces.
        /// </summary>
        public static bool IsLegacyComposeDescription([NotNull] string formula)
        {
            return StringOrdinal.StartsWithIgnoreCase(formula, "[Compose Description(");
        }

        /// <summary>
        /// Works like IsLegacyComposeDescription, but tests for the "[Compose Sort(" prefix.
        /// </summary>
        public static bool IsLegacyComposeSort([NotNull] string formula)
        {
            return StringOrdinal.StartsWithIgnoreCase(formula, "[Compose Sort(");
        }

        #endregion - Public -

        #region - Private -

        #region - Implementation -

        #region - TextWithFormulas -

        /// <summary>
        /// Built on first read of OriginalFormula and released by Dispose.
        /// </summary>
        private TextWithFormulas _originalFormula;

        internal TextWithFormulas OriginalFormula
        {
            get
            {
                if (_originalFormula == null)
                {
                    // initialize from first parameter
                    if (Parameters.Length < 2)
                    {
                        // At least the text and the invoice key parameters are required; the check
                        // runs on the first access, not in the constructor.
                        throw new ParameterNotSupportedException(this);
                    }

                    // The first parameter must be a StringInQuotes, or the cast throws
                    // InvalidCastException.
                    var firstParameter = (StringInQuotes)Parameters[0];
                    _originalFormula = new TextWithFormulas(firstParameter.Text, CommonFormulaEngine);
                }

                return _originalFormula;
            }
        }

        #endregion - TextWithFormulas -

        #region - Composed Format -

        /// <summary>
        /// When a group-by parameter's text equals this value and the group table has the guid
        /// column, the filter matches on the billing decision guid instead of on the level's key
        /// column.
        /// </summary>
        private const string DetailGroupByVariable = @"Key(Billing Decision)";
        public const string DetailGuidFormula = "[Billing Decision billing decision guid(Billing Decision)]";
        public const string DetailGuidColumnName = "guid_billing_decision_guid";
        /// <summary>
        /// The yyyy.MM.dd pattern makes the formatted entry dates sort in date order when they are
        /// compared as text.
        /// </summary>
        public const string EntryDateSortFormat = "[Date Format(Sheet Entry Entry Date(Billing Decision Sheet Entry(Billing Decision)), yyyy.MM.dd)]";
        internal const string EntryDateDescription = "[Date Format(Sheet Entry Entry Date(Billing Decision Sheet Entry(Billing Decision)), FullShortDate)]";

        /// <summary>
        /// Returns DBNull.Value unless every step succeeds: a group table name is found, the table
        /// exists, a writable column is found and exists, and exactly one row matches.
        /// </summary>
        private object GetComposedValue()
        {
            object composedValue = DBNull.Value;

            var data = FindInvoiceFormatData();

            if (data != null)
            {
                // keyColumnNames gets one entry for each group-by level, in level order.
                string groupTableName = GetGroupTableName(data, out var keyColumnNames);

                if (groupTableName.Length > 0)
                {
                    var groupTable = data.Tables[groupTableName];

                    if (groupTable != null)
                    {
                        string sourceColumnName = GetColumnName(data, groupTableName);

                        if (sourceColumnName.Length > 0)
                        {
                            DataColumn sourceColumn = groupTable.Columns[sourceColumnName];

                            if (sourceColumn != null)
                            {
                                var select = new StringBuilder();
                                // keyColumnNames[i] is paired with Parameters[i + 1], so the first
                                // group-by parameter (index 2) is matched with level 1, and level
                                // 0 is never filtered. For example, with four parameters the
                                // filter checks level 1 against Parameters[2] AND level 2 against
                                // Parameters[3].
                                for (int i = 1; i < keyColumnNames.Length; i++)
                                {
                                    if (i > 1)
                                    {
                                        select.Append(" AND ");
                                    }
                                    var groupByVariable = Parameters[i + 1];
                                    string columnName;
                                    object input;
                                    if (StringOrdinal.Equals(groupByVariable.StringRepresentation, DetailGroupByVariable) && groupTable.Columns.Contains(DetailGuidColumnName))
                                    {
                                        columnName = DetailGuidColumnName;
                                        // The detail level is matched on the current row's billing
                                        // decision guid.
                                        input = CommonFormulaEngine.EvaluateText(DetailGuidFormula);
                                    }
                                    else
                                    {
                                        columnName = keyColumnNames[i];
                                        // Any other group-by parameter must be a CommonVariable;
                                        // its value for the current row is what the key column is
                                        // compared with.
                                        input = ((CommonVariable)groupByVariable).EvaluateVariable();
                                    }
                                    // The value is converted with the invariant culture, so the
                                    // filter text does not depend on the current culture.
                                    select.Append(PracticeFormula.FormatSelectEquals(columnName, InvariantCulture.ToString(input)));
                                }

                                // With only two parameters, the filter is empty and
                                // DataTable.Select returns every row. In that case, a value is
                                // used only if the table has exactly one row.
                                DataRow[] rows = groupTable.Select(select.ToString());

                                // only a single matching row is used
                                if (rows.Length == 1)
                                {
                                    composedValue = rows[0][sourceColumn];

                                    // for "Compose Description", only rich text is used
                                    if (VariableName == "Compose Description" && !IsRichText(composedValue as string))
                                    {
                                        // Plain text in the column is discarded, so "Compose
                                        // Description" falls back to evaluating the formula text.
                                        composedValue = DBNull.Value;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return composedValue;
        }

        /// <summary>
        /// Caches the result for each invoice key in the engine's ScratchHash. An empty DataSet is
        /// cached too when the invoice is missing or has no composed data, so a failed lookup is
        /// not repeated for later rows.
        /// </summary>
        private DataSet FindInvoiceFormatData()
        {
            const string DataTableName = "Invoice";
            // The second parameter must be a StringVariable whose value is the invoice key.
            var formatKey = ((StringVariable)Parameters[1]).EvaluateVariable();

            string scratchKey = "Invoice_Composed_Format_Data_" + InvariantCulture.ToString(formatKey);
            object o = CommonFormulaEngine.ScratchHash[scratchKey];
            var retval = o as DataSet;
            if (retval == null)
            {
                retval = InvariantCulture.NewDataSet();

                DataSet invoiceData = CommonFormulaEngine.DataService.Get(DataTableName, null, NameValuePair.Build("invoice_KEY", formatKey));

                var invoiceTable = invoiceData.Tables[DataTableName];

                // Composed data is read only when exactly one invoice row is returned; otherwise
                // the empty DataSet is kept.
                if (invoiceTable.Rows.Count == 1)
                {
                    var invoiceFormat = new InvoiceFormat(invoiceTable.Rows[0]);
                    var resultData = invoiceFormat.ComposedData;
                    if (resultData != null)
                    {
                        retval = resultData;
                    }
                }
                CommonFormulaEngine.ScratchHash.Add(scratchKey, retval);
            }

            return retval;
        }

        /// <summary>
        /// Selects the Editor_Group_Table rows whose group_by_level is below Parameters.Length - 1,
        /// ordered by level, and requires exactly that many rows. For example, with four
        /// parameters, levels 0, 1 and 2 must all be present. The key names come from each row in
        /// level order, and the table name comes from the deepest level. Otherwise the method
        /// returns an empty string and every entry in keyColumnNames stays null.
        /// </summary>
        private string GetGroupTableName(DataSet invoiceFormatData, out string[] keyColumnNames)
        {
            keyColumnNames = new string[Parameters.Length - 1];

            // look up names
            var editorTable = invoiceFormatData.Tables["Editor_Group_Table"];
            if (editorTable != null)
            {
                var matches = editorTable.Select(PracticeFormula.FormatSelect("group_by_level", "<", Parameters.Length - 1), "group_by_level");
                if (matches.Length == keyColumnNames.Length) // note that one of these matches may be replaced by detail group by
                {
                    for (int i = 0; i < keyColumnNames.Length; i++)
                    {
                        keyColumnNames[i] = (string)matches[i]["group_by_table_key_name"];
                    }

                    return (string)matches[keyColumnNames.Length - 1]["group_by_table_name"];
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// "Compose Sort" always reads display_order. "Compose Description" looks for an
        /// Editor_Column_Info_Table row whose group table and formula text equal this formula's
        /// original string.
        /// </summary>
        private string GetColumnName(DataSet invoiceFormatData, string groupTableName)
        {
            if (VariableName == "Compose Sort")
            {
                return "display_order";
            }

            var editorTable = invoiceFormatData.Tables["Editor_Column_Info_Table"];
            if (editorTable != null)
            {
                // if the verion of the formula includes the "Evaluated" activity or assignment long description, translate it
                string formula = ContainingFormula.OriginalFormulaString;
                // The "Evaluated" forms are rewritten to their base names, so the text can match
                // the formula stored for the column.
                if (StringOrdinal.Contains(formula, " Evaluated("))
                {
                    formula = StringTools.ReplaceIgnoreCase(formula, "Activity Long Description Evaluated(", "Activity Long Description(");
                    formula = StringTools.ReplaceIgnoreCase(formula, "Engagement Long Description Evaluated(", "Engagement Long Description(");
                    formula = StringTools.ReplaceIgnoreCase(formula, "Project Long Description Evaluated(", "Project Long Description(");
                    formula = StringTools.ReplaceIgnoreCase(formula, "Project Template Long Description Evaluated(", "Project Template Long Description(");
                    formula = StringTools.ReplaceIgnoreCase(formula, "Sheet Entry Biller Note Evaluated(", "Sheet Entry Biller Note(");
                    formula = StringTools.ReplaceIgnoreCase(formula, "Sheet Entry Comment Evaluated(", "Sheet Entry Comment(");
                    formula = StringTools.ReplaceIgnoreCase(formula, "Ledger Entry Comments Evaluated(", "Ledger Entry Comments(");
                }

                var matches = editorTable.Select(PracticeFormula.FormatSelectEquals("group_by_table_name", groupTableName, "formula", formula));

                // Only the first matching row is considered, and a read-only column yields an
                // empty name, which makes GetComposedValue return DBNull.
                if (matches.Length > 0 && !InvariantCulture.ToBoolean(matches[0]["read_only"]))
                {
                    return (string)matches[0]["column_name"];
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Only the leading "{\rtf" is tested; anything after it is accepted.
        /// </summary>
        private static bool IsRichText(string dataString)
        {
            // NOTE: RTF can optionally have additional stuff after the mandatory "{\rtf" ("{" plus backslash "\" plus "r" "t" then "f")
            return StringOrdinal.StartsWith(dataString, @"{\rtf");
        }

        #endregion - Composed Format -

        #endregion - Implementation -

        #endregion - Private -
    }
}
