// Stand-in for the missing DataSet DocumentData (its .xsd is absent), written from this program's calls
// (Document, ReportDocument, ReportDataView, BillingDataMerger, DocumentGroupNode, ComposeInvoicePresenter):
// the composed invoice's data: the group meta table, column infos, document properties and one table per group.
using System;
using System.Data;
using System.Linq;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
    /// <summary>
    /// The constructor adds only the group, column-info and properties tables; each per-group table
    /// must be added to Tables under its group's GroupByTableName before GetTableForGroup,
    /// GetTableForGroupLevel or Group.GetTable can find it.
    /// </summary>
    public class DocumentData : DataSet
    {
        /// <summary>
        /// Shared by CreateTableNameFromLevel and Group.IsDetail, so a group counts as the detail
        /// group exactly when its table name equals this text, whatever its level.
        /// </summary>
        public const string DetailTableName = "Detail_Table";

        public DocumentData()
        {
            DataSetName = "DocumentData";
            Tables.Add(new GroupDataTable());
            Tables.Add(new ColumnInfosDataTable());
            Tables.Add(new PropertiesDataTable());
        }

        /// <summary>
        /// Each accessor looks its table up by the fixed name the table sets on itself; a table of
        /// the wrong type under that name would fail the cast.
        /// </summary>
        public GroupDataTable GroupTable => (GroupDataTable)Tables[GroupDataTable.Name];
        public ColumnInfosDataTable ColumnInfos => (ColumnInfosDataTable)Tables[ColumnInfosDataTable.Name];
        public PropertiesDataTable IDocument_Properties => (PropertiesDataTable)Tables[PropertiesDataTable.Name];

        /// <summary>The detail (lowest) group, or null before the groups are built.</summary>
        public Group DetailGroup => GroupTable.Rows.Cast<Group>().FirstOrDefault(g => g.IsDetail);

        /// <summary>
        /// DataTableCollection returns null for an unknown name, so this gives null both for a null
        /// group and for a group whose table has not been added yet.
        /// </summary>
        public DataTable GetTableForGroup(Group group) => group == null ? null : Tables[group.GroupByTableName];

        /// <summary>Stores the document's page margins, page size and layout (read back by Document when it loads).</summary>
        internal void SaveDocumentProperties(IDocument document)
        {
            // Each value is serialized to text and stored under a fixed property name;
            // SetPropertyValue overwrites an existing row, so saving twice keeps one row per name.
            IDocument_Properties.SetPropertyValue("PageMargins", ReportDocumentHelper.GetSerializedStringFromObject(document.PageMargins, typeof(PageMargins)));
            IDocument_Properties.SetPropertyValue("PageSize", ReportDocumentHelper.GetSerializedStringFromObject(document.PageSize, typeof(System.Drawing.SizeF)));
            IDocument_Properties.SetPropertyValue("Layout", ReportDocumentHelper.GetSerializedStringFromObject(document.Layout, typeof(DocumentLayout)));
        }

        /// <summary>
        /// Takes the first group with that level, for example level 2 gives the group whose
        /// group_by_level is 2 and then its table; with no such group, null goes to
        /// GetTableForGroup, which returns null.
        /// </summary>
        public DataTable GetTableForGroupLevel(int level) => GetTableForGroup(GroupTable.Rows.Cast<Group>().FirstOrDefault(g => g.GroupByLevel == level));

        /// <summary>
        /// Level 1 and not detail gives "Group_Level_1"; the detail flag wins over the level, so
        /// any detail level gives "Detail_Table".
        /// </summary>
        public static string CreateTableNameFromLevel(int level, bool isDetail) => isDetail ? DetailTableName : "Group_Level_" + level;

        /// <summary>
        /// Level 3 gives "level_3_key".
        /// </summary>
        public static string CreateKeyColumnNameFromLevel(int level) => "level_" + level + "_key";

        /// <summary>
        /// "Group_Level_0" and "Group_Level_1" give "Group_Level_0_Group_Level_1".
        /// </summary>
        public static string GetRelationName(string parentTableName, string childTableName) => parentTableName + "_" + childTableName;

        /// <summary>Sets the child's parent key columns from the parent row (the first parent-key-count columns of its key).</summary>
        public static void AdoptDocumentRow(DataRow parentRow, DataRow childRow)
        {
            // Copies every primary-key column of the parent's table into the child by column name,
            // so the child table must have columns of the same names.
            foreach (DataColumn key in parentRow.Table.PrimaryKey)
                childRow[key.ColumnName] = parentRow[key.ColumnName];
        }

        /// <summary>Copies a row in the same table under the given parent, with a new key of its own level.</summary>
        public static DataRow CloneDocumentRow(DataTable table, DataRow parentRow)
        {
            DataRow row = table.NewRow();
            if (parentRow != null) AdoptDocumentRow(parentRow, row);
            // The row's own key is taken to be the last primary-key column, after the parent key
            // columns; a table with no primary key makes Last throw.
            DataColumn ownKey = table.PrimaryKey.Last();
            // A fresh GUID string keeps the new row's own key unique among its siblings. Only the
            // parent key columns and this key are set here; other columns keep their defaults.
            row[ownKey] = Guid.NewGuid().ToString();
            // Adding the row enforces the table's primary key and constraints, so a parent key
            // copy that clashes throws here.
            table.Rows.Add(row);
            return row;
        }

        public class GroupDataTable : TypedTableBase<Group>
        {
            internal const string Name = "Group";

            public GroupDataTable()
            {
                TableName = Name;
                GroupByTableNameColumn = Columns.Add("group_by_table_name", typeof(string));
                GroupByLevelColumn = Columns.Add("group_by_level", typeof(int));
                Columns.Add("group_by_table_key_name", typeof(string));
                Columns.Add("group_by_formula", typeof(string));
                Columns.Add("sort_on_formula", typeof(string));
                Columns.Add("sort_direction", typeof(string));
                // Keyed on the table name, so two groups cannot point at the same table, and
                // FindByGroupByTableName can use Rows.Find.
                PrimaryKey = new[] { GroupByTableNameColumn };
            }

            public DataColumn GroupByTableNameColumn { get; }
            public DataColumn GroupByLevelColumn { get; }

            public Group NewGroup() => (Group)NewRow();
            public void AddGroup(Group group) => Rows.Add(group);
            public Group FindByGroupByTableName(string tableName) => (Group)Rows.Find(tableName);
            /// <summary>
            /// The top group is the one at level 0.
            /// </summary>
            public Group GetTopLevelGroup() => Rows.Cast<Group>().FirstOrDefault(g => g.GroupByLevel == 0);

            /// <summary>
            /// These overrides make NewRow and Rows hand back Group instances, which the casts in
            /// NewGroup and elsewhere rely on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new Group(builder);
            protected override Type GetRowType() => typeof(Group);
            protected override DataTable CreateInstance() => new GroupDataTable();
        }

        public class Group : DataRow
        {
            internal Group(DataRowBuilder builder) : base(builder) { }

            private GroupDataTable GroupTable => (GroupDataTable)Table;

            public string GroupByTableName { get => this["group_by_table_name"] as string; set => this["group_by_table_name"] = value; }
            /// <summary>
            /// A row whose group_by_level is still DBNull makes this cast throw.
            /// </summary>
            public int GroupByLevel { get => (int)this["group_by_level"]; set => this["group_by_level"] = value; }
            public string GroupByTableKeyName { get => this["group_by_table_key_name"] as string; set => this["group_by_table_key_name"] = value; }
            public string GroupByFormula { get => this["group_by_formula"] as string; set => this["group_by_formula"] = value; }
            /// <summary>
            /// A null sort formula is stored as DBNull, and the getter turns that back into null
            /// through the as cast.
            /// </summary>
            public string SortOnFormula { get => this["sort_on_formula"] as string; set => this["sort_on_formula"] = (object)value ?? DBNull.Value; }
            public string SortDirection { get => this["sort_direction"] as string; set => this["sort_direction"] = value; }
            public bool IsDetail => GroupByTableName == DetailTableName;

            /// <summary>
            /// The next group is one level deeper and the previous one level shallower; either is
            /// null at the ends of the chain.
            /// </summary>
            public Group GetNextGroup() => GroupTable.Rows.Cast<Group>().FirstOrDefault(g => g.GroupByLevel == GroupByLevel + 1);
            public Group GetPreviousGroup() => GroupTable.Rows.Cast<Group>().FirstOrDefault(g => g.GroupByLevel == GroupByLevel - 1);
            /// <summary>
            /// Null when the group table is not inside a DataSet.
            /// </summary>
            public DataTable GetTable() => Table.DataSet?.Tables[GroupByTableName];
        }

        public class ColumnInfosDataTable : TypedTableBase<ColumnInfo>
        {
            internal const string Name = "ColumnInfos";

            public ColumnInfosDataTable()
            {
                TableName = Name;
                // Column infos are keyed by column name, which FindByColumnName relies on.
                PrimaryKey = new[] { Columns.Add("column_name", typeof(string)) };
                Columns.Add("control_name", typeof(string));
                GroupByTableNameColumn = Columns.Add("group_by_table_name", typeof(string));
                FormulaColumn = Columns.Add("formula", typeof(string));
                Columns.Add("summary_function", typeof(string));
                // New rows are not read-only unless set.
                Columns.Add("read_only", typeof(bool)).DefaultValue = false;
            }

            public DataColumn GroupByTableNameColumn { get; }
            public DataColumn FormulaColumn { get; }

            public ColumnInfo NewColumnInfo() => (ColumnInfo)NewRow();
            public void AddColumnInfo(ColumnInfo row) => Rows.Add(row);
            public ColumnInfo FindByColumnName(string columnName) => (ColumnInfo)Rows.Find(columnName);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new ColumnInfo(builder);
            protected override Type GetRowType() => typeof(ColumnInfo);
            protected override DataTable CreateInstance() => new ColumnInfosDataTable();
        }

        public class ColumnInfo : DataRow
        {
            internal ColumnInfo(DataRowBuilder builder) : base(builder) { }

            public string ColumnName { get => this["column_name"] as string; set => this["column_name"] = value; }
            public string ControlName { get => this["control_name"] as string; set => this["control_name"] = (object)value ?? DBNull.Value; }
            public string GroupByTableName { get => this["group_by_table_name"] as string; set => this["group_by_table_name"] = value; }
            public string Formula { get => this["formula"] as string; set => this["formula"] = (object)value ?? DBNull.Value; }
            public string SummaryFunction { get => this["summary_function"] as string; set => this["summary_function"] = (object)value ?? DBNull.Value; }
            /// <summary>
            /// A DBNull or non-bool value reads as false.
            /// </summary>
            public bool ReadOnly { get => this["read_only"] is bool b && b; set => this["read_only"] = value; }
        }

        /// <summary>Name/value document properties (page margins, page size, layout).</summary>
        public class PropertiesDataTable : DataTable
        {
            internal const string Name = "IDocument_Properties";

            public PropertiesDataTable()
            {
                TableName = Name;
                PrimaryKey = new[] { Columns.Add("name", typeof(string)) };
                Columns.Add("value", typeof(string));
            }

            /// <summary>The stored value, or null when the property is not set.</summary>
            public string GetPropertyValue(string name) => Rows.Find(name)?["value"] as string;

            public void SetPropertyValue(string name, string value)
            {
                // A missing name gets a new row holding only the name, then its value is set, so
                // one row per name is kept.
                DataRow row = Rows.Find(name) ?? Rows.Add(name);
                row["value"] = value;
            }

            /// <summary>
            /// Lets Clone and Copy build a table of this type with its columns and key.
            /// </summary>
            protected override DataTable CreateInstance() => new PropertiesDataTable();
        }
    }
}
