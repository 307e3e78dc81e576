/*
 * Represents one grouping level of a composed document as a filtered, sorted view of the
 * ReportData Main table. The first view has an empty filter and is sorted by its group's field.
 * RowsInGroup picks one row per distinct group value and orders those rows by the sort field. For
 * each picked row, CreateGroupNodeForCurrentRow copies values into the group's own table, and
 * GetNextViewFromCurrentRow builds the child level's view. Each child filter adds the picked row's
 * group value to its parent's conditions. ComputeSummariesOfRow fills aggregate columns using the
 * Main table restricted by this view's filter. The views share ReportData.FieldDictionary: each
 * constructor records its group's key column, and later lookups read those entries.
 */
using TelveTro.Common;
using TelveTro.Practice.Reports;
using TelveTro.PracticeSchema.Reports.Variables;
using System;
using System.Collections.Generic;
using System.Data;
using JetBrains.Annotations;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
    internal class ReportDataView : DataView
    {
        private readonly ReportData _reportData;
        /// <summary>
        /// Ancestor group field names mapped to the values this view is restricted to; a DBNull
        /// value becomes an IS NULL condition.
        /// </summary>
        private readonly Dictionary<string, object> _filterKeyValuePairs;
        private readonly DocumentData.Group _documentDataGroup;

        /// <summary>
        /// Starts with no filter conditions, so the view covers every current row of the Main
        /// table.
        /// </summary>
        internal ReportDataView(DocumentData.Group group, ReportData reportData)
            : this(group, reportData, new Dictionary<string, object>())
        {
        }

        private readonly string _groupKey = string.Empty;

        private readonly string _sortKey = string.Empty;
 
        private readonly string _sortDirection = string.Empty;

        /// <summary>
        /// The base view is sorted by the group field. If the group-by formula does not resolve,
        /// that name is empty and no sort is applied. The base arguments come from static helpers
        /// because instance fields are not yet set.
        /// </summary>
        private ReportDataView(DocumentData.Group group, ReportData reportData,
            Dictionary<string, object> filterKeyValuePairs)
            : base(reportData.Table, GetFilter(filterKeyValuePairs),
                GetGroupByFieldName(reportData, group), DataViewRowState.CurrentRows)
        {
           _documentDataGroup = group;
           _reportData = reportData;
           _filterKeyValuePairs = filterKeyValuePairs;
            _groupKey = reportData.GetFieldName(group.GroupByFormula);
            _sortKey = reportData.GetFieldName(group.SortOnFormula);
            _sortDirection = group.SortDirection;
            // Overwrites the entry each time a view is built for the group, so the group table's
            // key column maps to the most recent group field name.
            _reportData.FieldDictionary[group.GroupByTableKeyName] = _groupKey;
        }


        public DocumentData.Group Group
        {
            get { return _documentDataGroup; }
        }


        private string GetFieldName(string formula)
        {
            return _reportData.GetFieldName(formula);
        }

        private string GetFieldNameFromColumnName(string columnName)
        {
            string result;
            return _reportData.FieldDictionary.TryGetValue(columnName, out result) ? result : string.Empty;
        }


        internal ReportDataView GetNextViewFromCurrentRow([NotNull] DataRow currentRow)
        {
            if (currentRow == null)
            {
                throw new ArgumentNullException("currentRow");
            }

            // A null next group marks the innermost level, so there is no child view.
            DocumentData.Group nextGroup = Group.GetNextGroup();
            if (nextGroup == null)
            {
                return null;
            }

            // Copying the dictionary keeps sibling child views from sharing filter state. For
            // example, a parent filter {Client=5} and a row with Matter 12 give the child
            // {Client=5, Matter=12}.
            Dictionary<string, object> filterKeyValuePairs =
                new Dictionary<string, object>(_filterKeyValuePairs);
            filterKeyValuePairs[_groupKey] = currentRow[_groupKey];

            return new ReportDataView(nextGroup, _reportData, filterKeyValuePairs);
        }

        internal List<DataRow> RowsInGroup
        {
            get
            {
                // The view is sorted by the group field, so equal keys are adjacent and the first
                // row of each run is kept. Keys A, A, B, B, B, C yield three rows. Starting from
                // null always adds the first row, because a missing value is DBNull, which does
                // not equal null.
                List<DataRow> rowsInGroup = new List<DataRow>();
                object groupKey = null;
                foreach (DataRowView rowData in this)
                {
                    object key = rowData[_groupKey];
                    if (!key.Equals(groupKey))
                    {
                        groupKey = key;
                        rowsInGroup.Add(rowData.Row);
                    }
                }

                // Representative rows are reordered with a natural-order comparison of their sort
                // values as invariant strings, using the current culture. DESC negates each
                // result. Only each group's first row is compared.
                if (!string.IsNullOrEmpty(_sortKey))
                {
                    NaturalOrderComparer comparer = NaturalOrderComparer.GetInstance(Formatter.CurrentCulture);
                    Comparison<DataRow> comparison = (a, b) =>
                        {
                            string aValue = InvariantCulture.ToString(a[_sortKey]);
                            string bValue = InvariantCulture.ToString(b[_sortKey]);
                            int value = comparer.Compare(aValue, bValue);
                            if (_sortDirection == "DESC")
                            {
                                return value * -1;
                            }
                            return value;
                        };
                    rowsInGroup.Sort(comparison);
                }
                return rowsInGroup;
            }
        }

        internal void ComputeSummariesOfRow(DataRow row, DocumentData.ColumnInfosDataTable columnInfoTable)
        {
            // The column info table is searched by primary key with the column name, so only
            // columns listed there with a summary function are computed.
            foreach (DataColumn column in row.Table.Columns)
            {
                DocumentData.ColumnInfo columnInfo = (DocumentData.ColumnInfo) columnInfoTable.Rows.Find(column.ColumnName);
                if (columnInfo != null && !string.IsNullOrEmpty(columnInfo.SummaryFunction))
                {
                    try
                    {
                        // For example, Sum on column amount mapped to field F7 computes Sum over
                        // F7's summary column, restricted by this view's RowFilter. That column
                        // must already have been added by AddSummarizableFieldForField. A null or
                        // DBNull result falls back to the first view row's field value. Any
                        // failure, such as a missing dictionary entry, leaves the column
                        // unchanged.
                        string key = _reportData.FieldDictionary[column.ColumnName];
                        string newColumnName = ReportDocumentHelper.GetSummaryColumnName(key, columnInfo.SummaryFunction);
                        string expression = StringFormatter.Format("{0}({1})",
                            columnInfo.SummaryFunction, newColumnName);
                        object value = _reportData.Table.Compute(expression, RowFilter);
                        row[column] = value != null && value != DBNull.Value ? value : base[0][key];
                    }
                    catch
                    {
                    }
                }
            }
        }


        internal DocumentGroupNode CreateGroupNodeForCurrentRow([NotNull] DataRow currentRow,
            DocumentGroupNode parent, DocumentGroup group)
        {
            if (currentRow == null)
            {
                throw new ArgumentNullException("currentRow");
            }

            // The new row is filled before being added to the group table, then attached to the
            // node, so the table only receives complete rows.
            DocumentGroupNode documentGroupNode = new DocumentGroupNode(parent, group);

            DataTable table = _documentDataGroup.GetTable();
            DataRow newRow = table.NewRow();
            SetColumnValues(currentRow, newRow);

            table.Rows.Add(newRow);
        	documentGroupNode.Row = newRow;

            return documentGroupNode;
        }

        private void SetColumnValues([NotNull] DataRow currentRow, [NotNull] DataRow row)
        {
            foreach (DataColumn column in row.Table.Columns)
            {
                // Read-only columns are skipped, as are columns with no FieldDictionary mapping;
                // null source values are stored as empty strings.
                if (!column.ReadOnly)
                {
                    string fieldName = GetFieldNameFromColumnName(column.ColumnName);
                    if (!string.IsNullOrEmpty(fieldName))
                    {
                        if (currentRow.IsNull(fieldName))
                        {
                            row[column] = string.Empty;
                        }
                        else
                        {
                            row[column] = currentRow[fieldName];
                        }
                    }
                }
            }

            // Both the generic key column and the group's own key column receive the group value,
            // with an empty string standing in for null.
            if (currentRow.IsNull(_groupKey))
            {
                row["key"] = row[_documentDataGroup.GroupByTableKeyName] = string.Empty;
            }
            else
            {
                row["key"] = row[_documentDataGroup.GroupByTableKeyName] = currentRow[_groupKey];
            }

            // Only detail rows carry the billing decision guid and the system-added amount,
            // adjustment and units closed values.
            if (_documentDataGroup.IsDetail)
            {
                string guid = GetFieldName("[Billing Decision billing decision guid(Billing Decision)]");
                row["guid_billing_decision_guid"] = currentRow[guid];
                SetSystemAddedColumn(currentRow, row, "system_added_bill_amount", "[Billing Decision Bill Amount(Billing Decision)]");
                SetSystemAddedColumn(currentRow, row, "system_added_adjustment", "[Billing Decision Adjustment(Billing Decision)]");
                SetSystemAddedColumn(currentRow, row, "system_added_units_closed", "[Billing Decision Units Closed(Billing Decision)]");
            }
        }

        private void SetSystemAddedColumn([NotNull] DataRow currentRow, [NotNull] DataRow row, string columnName, string formula)
        {
            // Copies a value only when the target table has the column and the formula resolves to
            // a field; otherwise the column keeps its default.
            if (row.Table.Columns.Contains(columnName))
            {
                string fieldName = GetFieldName(formula);
                if (!string.IsNullOrEmpty(fieldName))
                {
                    row[columnName] = currentRow[fieldName];
                }
            }
        }

        private static string GetFilter(Dictionary<string, object> filterKeyValuePairs)
        {
            // Conditions are joined with AND. For example, {A=DBNull, B=3} gives A IS NULL AND
            // followed by the equality text for B. An empty dictionary gives an empty filter,
            // which selects all rows.
            var filterBuilder = new System.Text.StringBuilder();

            foreach (KeyValuePair<string, object> pair in filterKeyValuePairs)
            {
                if (filterBuilder.Length > 0)
                {
                    filterBuilder.Append(" AND ");
                }
                if (pair.Value == DBNull.Value)
                {
                    InvariantCulture.AppendFormat(filterBuilder, "{0} IS NULL", pair.Key);
                }
                else
                {
                    filterBuilder.Append(PracticeFormula.FormatSelectEquals(pair.Key, pair.Value));
                }
            }

            return filterBuilder.ToString();
        }

        private static string GetGroupByFieldName(ReportData reportData, DocumentData.Group group)
        {
            return reportData.GetFieldName(group.GroupByFormula);
        }
    }
}
