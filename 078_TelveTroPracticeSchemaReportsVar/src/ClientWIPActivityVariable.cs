/*
 * Turns one of the listed "Client WIP …" variable names into a SQL column expression over a client
 * work-in-progress table function. The full name is mapped to a result column name, and an array
 * index of 1, 2 or 3 is picked from whether the name contains " Administrative" or " Nonbillable".
 * The method then finds or creates a multi-date-range child table link for that index, built on
 * dbo.itf_Client_Wip_Activity, under the row variable's child table link. It registers the
 * requested date range and column on that link and returns a coalesce expression over the child
 * table alias. The link is stored in the parent's Children under a lowercase alias, so every
 * variable with the same index shares one child table.
 */
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    // Each name registered here has to be matched in BuildDataColumnExpression, either exactly in
    // the outer switch or, for the Produced family, after the " Administrative" and " Nonbillable"
    // words are removed; any other name throws VariableNotSupportedException. The two type
    // definitions allow a row variable or a string as the first parameter, followed by a lower and
    // an upper date.
    [CustomVariable("Client WIP Adjusted")]
    [CustomVariable("Client WIP Adjusted Expense Credit")]
    [CustomVariable("Client WIP Adjusted Expense Debit")]
    [CustomVariable("Client WIP Adjusted Time Credit")]
    [CustomVariable("Client WIP Adjusted Time Debit")]
    [CustomVariable("Client WIP Aged Expense")]
    [CustomVariable("Client WIP Aged Time")]
    [CustomVariable("Client WIP Billed")]
    [CustomVariable("Client WIP Current Expense")]
    [CustomVariable("Client WIP Current Time")]
    [CustomVariable("Client WIP Discount")]
    [CustomVariable("Client WIP Recovered Time")]
    [CustomVariable("Client WIP Recovered Expense")]
    [CustomVariable("Client WIP Recovered Time Adjusted")]
    [CustomVariable("Client WIP Recovered Expense Adjusted")]
    [CustomVariable("Client WIP Sales Tax")]
    [CustomVariable("Client WIP Service Tax")]
    [CustomVariable("Client WIP Surcharge")]
    [CustomVariable("Client WIP Progress")]
    [CustomVariable("Client WIP Progress Plus Billed")]
    [CustomVariable("Client WIP Progress Plus Standard")]
    [CustomVariable("Client WIP Standard")]
    [CustomVariable("Client WIP Standard Expense")]
    [CustomVariable("Client WIP Standard Time")]
    [CustomVariable("Client WIP Total Invoiced")]
    [CustomVariable("Client WIP Aged Billed Expense Units")]
    [CustomVariable("Client WIP Aged Billed Time Units")]
    [CustomVariable("Client WIP Billed Expense Units")]
    [CustomVariable("Client WIP Billed Time Units")]
    [CustomVariable("Client WIP Billed Units")]
    [CustomVariable("Client WIP Current Billed Expense Units")]
    [CustomVariable("Client WIP Current Billed Time Units")]
    [CustomVariable("Client WIP Produced Administrative")]
    [CustomVariable("Client WIP Produced Administrative Expense")]
    [CustomVariable("Client WIP Produced Administrative Time")]
    [CustomVariable("Client WIP Produced")]
    [CustomVariable("Client WIP Produced Expense")]
    [CustomVariable("Client WIP Produced Time")]
    [CustomVariable("Client WIP Produced Nonbillable")]
    [CustomVariable("Client WIP Produced Nonbillable Expense")]
    [CustomVariable("Client WIP Produced Nonbillable Time")]
    [CustomVariable("Client WIP Produced Administrative Expense Units")]
    [CustomVariable("Client WIP Produced Administrative Time Units")]
    [CustomVariable("Client WIP Produced Administrative Units")]
    [CustomVariable("Client WIP Produced Expense Units")]
    [CustomVariable("Client WIP Produced Time Units")]
    [CustomVariable("Client WIP Produced Units")]
    [CustomVariable("Client WIP Produced Nonbillable Expense Units")]
    [CustomVariable("Client WIP Produced Nonbillable Time Units")]
    [CustomVariable("Client WIP Produced Nonbillable Units")]
    [VariableTypeDefinition(false, typeof(RowVariable), typeof(DateVariable), typeof(DateVariable))]
    [VariableTypeDefinition(false, typeof(StringVariable), typeof(DateVariable), typeof(DateVariable))]
    [UsedImplicitly]
    public class ClientWIPActivityVariable : DecimalVariable
    {
        /// <summary>
        /// The constructor only passes its arguments to DecimalVariable; all the work happens when
        /// the column expression is built.
        /// </summary>
        public ClientWIPActivityVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
        }

        /// <summary>
        /// Builds the SQL for this variable and, as a side effect, adds the needed child table,
        /// date range and column to the row variable's child table link tree.
        /// </summary>
        protected override string BuildDataColumnExpression()
        {
            // This check runs before the parameter count test, so an older string-based form is
            // handled before the three-parameter rule applies.
            CheckForObsoleteVersionWithStringVariable();

            // Both type definitions declare exactly three parameters (row or string, lower date,
            // upper date), so any other count is rejected here.
            if (Parameters.Length != 3)
                throw new ParameterNotSupportedException(this);

            // " Administrative" is tested first, so a name containing both words would get 3. For
            // example, "Client WIP Produced Nonbillable Time" gives 2, and "Client WIP Billed"
            // gives 1.
            int arrayIndex = StringOrdinal.Contains(VariableName, " Administrative") ? 3 : StringOrdinal.Contains(VariableName, " Nonbillable") ? 2 : 1;
            // Removing both words lets all three Produced variants share one set of cases. For
            // example, "Client WIP Produced Administrative Time Units" becomes "Client WIP
            // Produced Time Units", which maps to produced_time_units with index 3.
            string modifiedVariableName = VariableName.Replace(" Administrative", string.Empty).Replace(" Nonbillable", string.Empty);

            string columnNameWithoutSuffix;
            // The outer switch matches the full, unmodified name, so only names outside its list
            // reach the default branch and the stripped-name lookup.
            switch (VariableName)
            {
                case "Client WIP Adjusted": columnNameWithoutSuffix = "adjusted_amount"; break;
                case "Client WIP Adjusted Time Credit": columnNameWithoutSuffix = "adjusted_time_credit"; break;
                case "Client WIP Adjusted Time Debit": columnNameWithoutSuffix = "adjusted_time_debit"; break;
                case "Client WIP Adjusted Expense Credit": columnNameWithoutSuffix = "adjusted_expense_credit"; break;
                case "Client WIP Adjusted Expense Debit": columnNameWithoutSuffix = "adjusted_expense_debit"; break;
                case "Client WIP Aged Expense": columnNameWithoutSuffix = "aged_billed_expense_amount"; break;
                case "Client WIP Aged Time": columnNameWithoutSuffix = "aged_billed_time_amount"; break;
                case "Client WIP Billed": columnNameWithoutSuffix = "billed_amount"; break;
                case "Client WIP Current Expense": columnNameWithoutSuffix = "current_billed_expense_amount"; break;
                case "Client WIP Current Time": columnNameWithoutSuffix = "current_billed_time_amount"; break;
                case "Client WIP Discount": columnNameWithoutSuffix = "discount"; break;
                case "Client WIP Recovered Time": columnNameWithoutSuffix = "recovered_time_amount"; break;
                case "Client WIP Recovered Expense": columnNameWithoutSuffix = "recovered_expense_amount"; break;
                case "Client WIP Recovered Time Adjusted": columnNameWithoutSuffix = "recovered_time_amount_adjusted"; break;
                case "Client WIP Recovered Expense Adjusted": columnNameWithoutSuffix = "recovered_expense_amount_adjusted"; break;
                case "Client WIP Sales Tax": columnNameWithoutSuffix = "sales_tax"; break;
                case "Client WIP Service Tax": columnNameWithoutSuffix = "service_tax"; break;
                case "Client WIP Surcharge": columnNameWithoutSuffix = "surcharge"; break;
                case "Client WIP Progress": columnNameWithoutSuffix = "progress_amount"; break;
                case "Client WIP Progress Plus Billed": columnNameWithoutSuffix = "progress_plus_billed_amount"; break;
                case "Client WIP Progress Plus Standard": columnNameWithoutSuffix = "progress_plus_standard_amount"; break;
                case "Client WIP Standard": columnNameWithoutSuffix = "standard_billed_amount"; break;
                case "Client WIP Standard Expense": columnNameWithoutSuffix = "standard_billed_expense_amount"; break;
                case "Client WIP Standard Time": columnNameWithoutSuffix = "standard_billed_time_amount"; break;
                case "Client WIP Total Invoiced": columnNameWithoutSuffix = "total_invoiced_amount"; break;
                case "Client WIP Aged Billed Expense Units": columnNameWithoutSuffix = "aged_billed_expense_units"; break;
                case "Client WIP Aged Billed Time Units": columnNameWithoutSuffix = "aged_billed_time_units"; break;
                case "Client WIP Billed Expense Units": columnNameWithoutSuffix = "billed_expense_units"; break;
                case "Client WIP Billed Time Units": columnNameWithoutSuffix = "billed_time_units"; break;
                case "Client WIP Billed Units": columnNameWithoutSuffix = "billed_units"; break;
                case "Client WIP Current Billed Expense Units": columnNameWithoutSuffix = "current_billed_expense_units"; break;
                case "Client WIP Current Billed Time Units": columnNameWithoutSuffix = "current_billed_time_units"; break;
                default:
                    // Only Produced names get here; they differ solely by arrayIndex, which
                    // selects the function variant, while the column name stays the same.
                    switch (modifiedVariableName)
                    {
                        case "Client WIP Produced": columnNameWithoutSuffix = "produced_amount"; break;
                        case "Client WIP Produced Expense": columnNameWithoutSuffix = "produced_expense_amount"; break;
                        case "Client WIP Produced Time": columnNameWithoutSuffix = "produced_time_amount"; break;
                        case "Client WIP Produced Expense Units": columnNameWithoutSuffix = "produced_expense_units"; break;
                        case "Client WIP Produced Time Units": columnNameWithoutSuffix = "produced_time_units"; break;
                        case "Client WIP Produced Units": columnNameWithoutSuffix = "produced_units"; break;
                        // A name that matches neither switch cannot be mapped to a column.
                        default: throw new VariableNotSupportedException(this);
                    }
                    break;
            }

            // Supplies the row variable that anchors the child table together with the lower and
            // upper dates, which are used later for the column name and the date range.
            PracticeVariable.RowVariableAndDateParameters rowVariableAndDateParameters = GetRowVariableAndDateParameters(false);

            ChildTableLink topChildTableLink = rowVariableAndDateParameters._rowVariable.BuildChildTableLink();
            // The alias includes arrayIndex, so ordinary, nonbillable and administrative figures
            // each get their own child table rather than sharing one.
            string childTableAlias = RowVariable.GetChildTableAlias(topChildTableLink, "Client_Wip_Activity__" + arrayIndex, null);
            string tableArrayName = "ClientWipActivity__" + arrayIndex;

            // The same lowercased key is used both to look up the link and to store it at the end
            // of the if block; both uses must stay lowercase, or later variables would not find
            // the stored link.
            string lowerChildTableAlias = InvariantCulture.ToLower(childTableAlias);
            MultiDateRangeChildTableLink dateRangeChildTableLink = topChildTableLink.Children[lowerChildTableAlias] as MultiDateRangeChildTableLink;
            // When no MultiDateRangeChildTableLink is stored under this alias yet, a new one is
            // built and stored, so only the first variable for each index creates it.
            if (dateRangeChildTableLink == null)
            {
                // Rows from the table function are grouped by the client family column supplied by
                // the base class.
                string groupingExpression = GroupByColumnForClientFamilyVariable;
                // The '##DATEARRAY##' marker is left in the SQL text as is, and the index is
                // formatted into the call. For example, index 2 gives
                // dbo.itf_Client_Wip_Activity('##DATEARRAY##', 2).
                string outputColumnExpression = InvariantCulture.Format("dbo.itf_Client_Wip_Activity('##DATEARRAY##', {0})", arrayIndex);
                string parentKeyColumnName = rowVariableAndDateParameters._rowVariable.GetChildTableParentColumn(topChildTableLink);
                dateRangeChildTableLink = CreateMultiDateRangeChildTableLinkForClientFunction(outputColumnExpression, tableArrayName, groupingExpression, parentKeyColumnName, childTableAlias, rowVariableAndDateParameters._rowVariable, true);
                // Storing the link here lets later variables with the same alias add their own
                // date ranges and columns to it instead of creating a second child table.
                topChildTableLink.Children[lowerChildTableAlias] = dateRangeChildTableLink;
            }

            // The column name is built from "Total_" plus the column name, combined with the two
            // dates. This way, the same measure requested for different date ranges gets different
            // column names in the shared child table.
            string dataColumnName = FormatDateRangeColumnName("Total_" + columnNameWithoutSuffix, rowVariableAndDateParameters._lowerDate, rowVariableAndDateParameters._upperDate, "");
            // Registers this date range and the source column on the shared link, so that one
            // output column is produced for it.
            AddDateRangeAndColumnExpression(dateRangeChildTableLink, rowVariableAndDateParameters._lowerDate, rowVariableAndDateParameters._upperDate, dataColumnName, tableArrayName, columnNameWithoutSuffix, string.Empty, false);
            // The returned expression refers to the alias-qualified column added above through the
            // base class's coalesce wrapper.
            return GetCoalesceExpression(childTableAlias, dataColumnName);
        }
    }
}
