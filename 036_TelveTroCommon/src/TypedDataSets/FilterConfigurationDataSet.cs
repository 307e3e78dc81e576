// Stand-in for the typed DataSet FilterConfigurationDataSet, whose designer file is not in the tree: written from
// the callers and from 036's Schema.Filter*Entity (tables and columns as FilterProvider names them: no underscores,
// "Key" as "ID"). Keys count down from -1 so that new rows stay temporary until the service saves them.
using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.Common.TypedDataSets
{
    public partial class FilterConfigurationDataSet : DataSet
    {
        /// <summary>
        /// Builds the eight tables first, then joins them by eleven named relations, which the row
        /// properties later look up by name.
        /// </summary>
        public FilterConfigurationDataSet()
        {
            DataSetName = "FilterConfigurationDataSet";
            // The tables must exist before the relations, because Rel finds tables and columns by
            // name.
            Tables.AddRange(new DataTable[] { new FilterTypeDataTable(), new FilterLineTypeDataTable(), new FilterRangeTypeDataTable(),
                new FilterBaseTypeDataTable(), new FilterDataTable(), new FilterLineDataTable(), new FilterSelectDataTable(), new FilterResultDataTable() });
            // Rel arguments: relation name, parent table, parent key column, child table, child
            // column.
            Rel("FilterTypeFilter", "FilterType", "FilterTypeID", "Filter", "FilterTypeID");
            Rel("FilterTypeFilterBaseType", "FilterType", "FilterTypeID", "FilterBaseType", "FilterTypeID");
            // A line type that uses a subfilter names the filter type that subfilter must have.
            Rel("FilterTypeFilterLineType", "FilterType", "FilterTypeID", "FilterLineType", "SubfilterFilterTypeID");
            Rel("FilterLineTypeFilterBaseType", "FilterLineType", "FilterLineTypeID", "FilterBaseType", "FilterLineTypeID");
            Rel("FilterLineTypeFilterRangeType", "FilterLineType", "FilterLineTypeID", "FilterRangeType", "FilterLineTypeID");
            Rel("FilterFilterLine", "Filter", "FilterID", "FilterLine", "FilterID");
            // A second relation from Filter to FilterLine: FilterID names the filter that owns the
            // line, while SubfilterFilterID names a filter the line uses as its subfilter.
            Rel("FilterFilterLineBySubfilterFilterID", "Filter", "FilterID", "FilterLine", "SubfilterFilterID");
            Rel("FilterBaseTypeFilterLine", "FilterBaseType", "FilterBaseTypeID", "FilterLine", "FilterBaseTypeID");
            Rel("FilterRangeTypeFilterLine", "FilterRangeType", "FilterRangeTypeID", "FilterLine", "FilterRangeTypeID");
            Rel("FilterLineFilterSelect", "FilterLine", "FilterLineID", "FilterSelect", "FilterLineID");
            Rel("FilterFilterResult", "Filter", "FilterID", "FilterResult", "FilterID");
        }

        /// <summary>
        /// Passing false creates no constraints. Child rows may carry IDs with no parent row in
        /// this set, and deleting a parent does not cascade. A misspelt table name throws a
        /// NullReferenceException here.
        /// </summary>
        private void Rel(string name, string parentTable, string parentColumn, string childTable, string childColumn) =>
            Relations.Add(name, Tables[parentTable].Columns[parentColumn], Tables[childTable].Columns[childColumn], false);

        /// <summary>
        /// Each accessor casts by table name, so a table replaced under the same name with another
        /// class throws InvalidCastException.
        /// </summary>
        public FilterTypeDataTable FilterType => (FilterTypeDataTable)Tables["FilterType"];
        public FilterLineTypeDataTable FilterLineType => (FilterLineTypeDataTable)Tables["FilterLineType"];
        public FilterRangeTypeDataTable FilterRangeType => (FilterRangeTypeDataTable)Tables["FilterRangeType"];
        public FilterBaseTypeDataTable FilterBaseType => (FilterBaseTypeDataTable)Tables["FilterBaseType"];
        public FilterDataTable Filter => (FilterDataTable)Tables["Filter"];
        public FilterLineDataTable FilterLine => (FilterLineDataTable)Tables["FilterLine"];
        public FilterSelectDataTable FilterSelect => (FilterSelectDataTable)Tables["FilterSelect"];
        public FilterResultDataTable FilterResult => (FilterResultDataTable)Tables["FilterResult"];

        /// <summary>Table with typed rows; columns are looked up by name so that clones and merges stay bound.</summary>
        public abstract class TableBase<TRow> : TypedTableBase<TRow> where TRow : DataRow
        {
            /// <summary>
            /// TableName must be set here, because the data set, Rel and the accessors find tables
            /// only by this name.
            /// </summary>
            protected TableBase(string name) { TableName = name; }

            /// <summary>
            /// A key counts down from -1, so rows added here get -1, -2, -3 and cannot clash with
            /// positive keys from the store. The key is also the primary key, which FindKey uses.
            /// </summary>
            protected DataColumn Key(string name)
            {
                var c = Add(name, typeof(int), null);
                c.AutoIncrement = true; c.AutoIncrementSeed = -1; c.AutoIncrementStep = -1;
                // Read-only means the key cannot be changed once the row is in a table; Unique and
                // AllowDBNull false make each key distinct and always present.
                c.AllowDBNull = false; c.ReadOnly = true; c.Unique = true;
                PrimaryKey = new[] { c };
                return c;
            }

            /// <summary>
            /// A null default leaves the column's default as DBNull, so its typed getter throws
            /// until a value is written.
            /// </summary>
            protected DataColumn Add(string name, Type type, object defaultValue)
            {
                var c = Columns.Add(name, type);
                if (defaultValue != null) c.DefaultValue = defaultValue;
                return c;
            }

            /// <summary>
            /// The update columns have no default, so reading UpdateStaffID or UpdateDate on a new
            /// row throws until they are set.
            /// </summary>
            protected void Stamp() { Add("UpdateStaffID", typeof(int), null); Add("UpdateDate", typeof(DateTime), null); }

            /// <summary>
            /// Count and the indexer expose rows by position as the typed row class.
            /// </summary>
            public int Count => Rows.Count;
            public TRow this[int index] => (TRow)Rows[index];
            /// <summary>
            /// Rows.Find searches by the primary key and returns null when no row has that key.
            /// </summary>
            protected TRow FindKey(int id) => (TRow)Rows.Find(id);
            /// <summary>
            /// GetRowType and each table's NewRowFromBuilder together make the table create its
            /// typed row class instead of a plain DataRow.
            /// </summary>
            protected override Type GetRowType() => typeof(TRow);
        }

        /// <summary>Typed row: a DBNull read throws StrongTypingException, as generated rows do.</summary>
        public abstract class RowBase : DataRow
        {
            protected RowBase(DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Reads by column name. DBNull throws StrongTypingException, and a stored value of
            /// another type throws InvalidCastException when unboxed. Example: Description defaults
            /// to an empty string, so a new row returns "" instead of throwing.
            /// </summary>
            protected T Get<T>(string column)
            {
                object v = this[column];
                if (v == DBNull.Value)
                    throw new StrongTypingException($"The value for column '{column}' in table '{Table.TableName}' is DBNull.");
                return (T)v;
            }

            /// <summary>
            /// The relation is found in the owning data set by name. GetParentRow gives null when
            /// no parent row has a matching key.
            /// </summary>
            protected DataRow Parent(string relation) => GetParentRow(Table.DataSet.Relations[relation]);
            /// <summary>
            /// SetParentRow copies the parent's key into this row's child column.
            /// </summary>
            protected void SetParent(string relation, DataRow row) => SetParentRow(row, Table.DataSet.Relations[relation]);
            protected T[] Children<T>(string relation) where T : DataRow
            {
                // When this table is not the parent in the named relation, an empty array is
                // returned instead of a lookup.
                if (Table.ChildRelations[relation] == null) return new T[0];
                return Array.ConvertAll(GetChildRows(Table.DataSet.Relations[relation]), r => (T)r);
            }

            /// <summary>
            /// Null when the row's table belongs to another kind of data set.
            /// </summary>
            public FilterConfigurationDataSet FilterConfigurationDataSet => Table.DataSet as FilterConfigurationDataSet;

            public int UpdateStaffID { get => Get<int>("UpdateStaffID"); set => this["UpdateStaffID"] = value; }
            public DateTime UpdateDate { get => Get<DateTime>("UpdateDate"); set => this["UpdateDate"] = value; }
        }

        public class FilterTypeDataTable : TableBase<FilterTypeRow>
        {
            public FilterTypeDataTable() : base("FilterType")
            {
                // Column order matters wherever ItemArray is used, because it is positional. The
                // key always comes first.
                Key("FilterTypeID"); Add("ListName", typeof(string), null); Stamp(); Add("Description", typeof(string), "");
            }
            /// <summary>
            /// Returns null when no row has the given ID.
            /// </summary>
            public FilterTypeRow FindByFilterTypeID(int filterTypeID) => FindKey(filterTypeID);
            /// <summary>
            /// Clone and Copy create tables through CreateInstance, so copies keep the typed table
            /// class.
            /// </summary>
            protected override DataTable CreateInstance() => new FilterTypeDataTable();
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new FilterTypeRow(builder);
        }

        public class FilterTypeRow : RowBase
        {
            internal FilterTypeRow(DataRowBuilder rb) : base(rb) { }
            public int FilterTypeID { get => Get<int>("FilterTypeID"); set => this["FilterTypeID"] = value; }
            public string ListName { get => Get<string>("ListName"); set => this["ListName"] = value; }
            public string Description { get => Get<string>("Description"); set => this["Description"] = value; }
            public FilterRow[] GetFilterRows() => Children<FilterRow>("FilterTypeFilter");
            public FilterBaseTypeRow[] GetFilterBaseTypeRows() => Children<FilterBaseTypeRow>("FilterTypeFilterBaseType");
        }

        public class FilterLineTypeDataTable : TableBase<FilterLineTypeRow>
        {
            public FilterLineTypeDataTable() : base("FilterLineType")
            {
                // LookupListName and LookupValueMember have no default and stay DBNull until set.
                Key("FilterLineTypeID"); Add("Description", typeof(string), ""); Add("LookupListName", typeof(string), null);
                // SubfilterFilterTypeID is DBNull for line types without a subfilter, so check
                // IsSubfilterFilterTypeIDNull before reading it.
                Add("LookupValueMember", typeof(string), null); Add("SubfilterFilterTypeID", typeof(int), null); Stamp();
            }
            public FilterLineTypeRow NewFilterLineTypeRow() => (FilterLineTypeRow)NewRow();
            protected override DataTable CreateInstance() => new FilterLineTypeDataTable();
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new FilterLineTypeRow(builder);
        }

        public class FilterLineTypeRow : RowBase
        {
            internal FilterLineTypeRow(DataRowBuilder rb) : base(rb) { }
            public int FilterLineTypeID { get => Get<int>("FilterLineTypeID"); set => this["FilterLineTypeID"] = value; }
            public string Description { get => Get<string>("Description"); set => this["Description"] = value; }
            public string LookupListName { get => Get<string>("LookupListName"); set => this["LookupListName"] = value; }
            public string LookupValueMember { get => Get<string>("LookupValueMember"); set => this["LookupValueMember"] = value; }
            /// <summary>
            /// Throws on DBNull; test IsSubfilterFilterTypeIDNull first.
            /// </summary>
            public int SubfilterFilterTypeID { get => Get<int>("SubfilterFilterTypeID"); set => this["SubfilterFilterTypeID"] = value; }
            public bool IsSubfilterFilterTypeIDNull() => IsNull("SubfilterFilterTypeID");
            public void SetSubfilterFilterTypeIDNull() => this["SubfilterFilterTypeID"] = DBNull.Value;
            /// <summary>
            /// Setting this copies the parent's FilterTypeID into SubfilterFilterTypeID.
            /// </summary>
            public FilterTypeRow FilterTypeRow { get => (FilterTypeRow)Parent("FilterTypeFilterLineType"); set => SetParent("FilterTypeFilterLineType", value); }
            public FilterBaseTypeRow[] GetFilterBaseTypeRows() => Children<FilterBaseTypeRow>("FilterLineTypeFilterBaseType");
            public FilterRangeTypeRow[] GetFilterRangeTypeRows() => Children<FilterRangeTypeRow>("FilterLineTypeFilterRangeType");
        }

        public class FilterRangeTypeDataTable : TableBase<FilterRangeTypeRow>
        {
            public FilterRangeTypeDataTable() : base("FilterRangeType")
            {
                // Each range type belongs to one line type through FilterLineTypeID.
                Key("FilterRangeTypeID"); Add("FilterLineTypeID", typeof(int), null); Add("Description", typeof(string), "");
                Add("LookupDisplayMember", typeof(string), null); Stamp();
            }
            public FilterRangeTypeRow NewFilterRangeTypeRow() => (FilterRangeTypeRow)NewRow();
            public FilterRangeTypeRow FindByFilterRangeTypeID(int filterRangeTypeID) => FindKey(filterRangeTypeID);
            protected override DataTable CreateInstance() => new FilterRangeTypeDataTable();
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new FilterRangeTypeRow(builder);
        }

        public class FilterRangeTypeRow : RowBase
        {
            internal FilterRangeTypeRow(DataRowBuilder rb) : base(rb) { }
            public int FilterRangeTypeID { get => Get<int>("FilterRangeTypeID"); set => this["FilterRangeTypeID"] = value; }
            public int FilterLineTypeID { get => Get<int>("FilterLineTypeID"); set => this["FilterLineTypeID"] = value; }
            public string Description { get => Get<string>("Description"); set => this["Description"] = value; }
            public string LookupDisplayMember { get => Get<string>("LookupDisplayMember"); set => this["LookupDisplayMember"] = value; }
            public FilterLineTypeRow FilterLineTypeRow { get => (FilterLineTypeRow)Parent("FilterLineTypeFilterRangeType"); set => SetParent("FilterLineTypeFilterRangeType", value); }
        }

        public class FilterBaseTypeDataTable : TableBase<FilterBaseTypeRow>
        {
            public FilterBaseTypeDataTable() : base("FilterBaseType")
            {
                // A base type links a filter type to a line type; FilterColumn defaults to an
                // empty string.
                Key("FilterBaseTypeID"); Add("FilterTypeID", typeof(int), null); Add("FilterLineTypeID", typeof(int), null);
                Add("Description", typeof(string), ""); Add("FilterColumn", typeof(string), ""); Stamp();
            }
            public FilterBaseTypeRow NewFilterBaseTypeRow() => (FilterBaseTypeRow)NewRow();
            public FilterBaseTypeRow FindByFilterBaseTypeID(int filterBaseTypeID) => FindKey(filterBaseTypeID);
            protected override DataTable CreateInstance() => new FilterBaseTypeDataTable();
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new FilterBaseTypeRow(builder);
        }

        public class FilterBaseTypeRow : RowBase
        {
            internal FilterBaseTypeRow(DataRowBuilder rb) : base(rb) { }
            public int FilterBaseTypeID { get => Get<int>("FilterBaseTypeID"); set => this["FilterBaseTypeID"] = value; }
            public int FilterTypeID { get => Get<int>("FilterTypeID"); set => this["FilterTypeID"] = value; }
            public int FilterLineTypeID { get => Get<int>("FilterLineTypeID"); set => this["FilterLineTypeID"] = value; }
            public string Description { get => Get<string>("Description"); set => this["Description"] = value; }
            public string FilterColumn { get => Get<string>("FilterColumn"); set => this["FilterColumn"] = value; }
            public FilterTypeRow FilterTypeRow { get => (FilterTypeRow)Parent("FilterTypeFilterBaseType"); set => SetParent("FilterTypeFilterBaseType", value); }
            public FilterLineTypeRow FilterLineTypeRow { get => (FilterLineTypeRow)Parent("FilterLineTypeFilterBaseType"); set => SetParent("FilterLineTypeFilterBaseType", value); }
        }

        public class FilterDataTable : TableBase<FilterRow>
        {
            public FilterDataTable() : base("Filter")
            {
                // The key must stay the first column, because AddFilterResultRow reads a filter's
                // ID as column 0. MatchAll defaults to true.
                Key("FilterID"); Stamp(); Add("FilterTypeID", typeof(int), null); Add("Description", typeof(string), "");
                Add("MatchAll", typeof(bool), true);
            }
            public FilterRow NewFilterRow() => (FilterRow)NewRow();
            /// <summary>
            /// The added row keeps the negative key it got from the countdown key column.
            /// </summary>
            public void AddFilterRow(FilterRow row) => Rows.Add(row);
            public FilterRow FindByFilterID(int filterID) => FindKey(filterID);
            protected override DataTable CreateInstance() => new FilterDataTable();
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new FilterRow(builder);
        }

        public class FilterRow : RowBase
        {
            internal FilterRow(DataRowBuilder rb) : base(rb) { }
            public int FilterID { get => Get<int>("FilterID"); set => this["FilterID"] = value; }
            public int FilterTypeID { get => Get<int>("FilterTypeID"); set => this["FilterTypeID"] = value; }
            public string Description { get => Get<string>("Description"); set => this["Description"] = value; }
            public bool MatchAll { get => Get<bool>("MatchAll"); set => this["MatchAll"] = value; }
            public FilterTypeRow FilterTypeRow { get => (FilterTypeRow)Parent("FilterTypeFilter"); set => SetParent("FilterTypeFilter", value); }
            public FilterLineRow[] GetFilterLineRowsByFilterFilterLine() => Children<FilterLineRow>("FilterFilterLine");
        }

        public class FilterLineDataTable : TableBase<FilterLineRow>
        {
            public FilterLineDataTable() : base("FilterLine")
            {
                // FilterBaseTypeID, SubfilterFilterID and FilterRangeTypeID start as DBNull.
                // IsMethodAll starts false, and FromValue and ToValue start empty.
                Key("FilterLineID"); Stamp(); Add("FilterID", typeof(int), null); Add("FilterBaseTypeID", typeof(int), null);
                Add("IsMethodAll", typeof(bool), false); Add("SubfilterFilterID", typeof(int), null);
                Add("FilterRangeTypeID", typeof(int), null); Add("FromValue", typeof(string), ""); Add("ToValue", typeof(string), "");
            }
            /// <summary>
            /// The subfilter column is exposed directly so callers can work with it as a column.
            /// </summary>
            public DataColumn SubfilterFilterIDColumn => Columns["SubfilterFilterID"];
            public FilterLineRow NewFilterLineRow() => (FilterLineRow)NewRow();
            public void AddFilterLineRow(FilterLineRow row) => Rows.Add(row);
            public void RemoveFilterLineRow(FilterLineRow row) => Rows.Remove(row);
            /// <summary>Adds a line matching one value (see FilterConfigurationTools.AddFilterLineSingle).</summary>
            public FilterLineRow AddFilterLineRowSingle(FilterRow filterRow, FilterBaseTypeRow filterBaseTypeRow, string value) =>
                TelveTro.Common.DataService.FilterConfigurationTools.AddFilterLineSingle(filterRow, filterBaseTypeRow, value);
            protected override DataTable CreateInstance() => new FilterLineDataTable();
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new FilterLineRow(builder);
        }

        public class FilterLineRow : RowBase
        {
            internal FilterLineRow(DataRowBuilder rb) : base(rb) { }
            public int FilterLineID { get => Get<int>("FilterLineID"); set => this["FilterLineID"] = value; }
            public int FilterID { get => Get<int>("FilterID"); set => this["FilterID"] = value; }
            public int FilterBaseTypeID { get => Get<int>("FilterBaseTypeID"); set => this["FilterBaseTypeID"] = value; }
            public bool IsMethodAll { get => Get<bool>("IsMethodAll"); set => this["IsMethodAll"] = value; }
            public int SubfilterFilterID { get => Get<int>("SubfilterFilterID"); set => this["SubfilterFilterID"] = value; }
            public int FilterRangeTypeID { get => Get<int>("FilterRangeTypeID"); set => this["FilterRangeTypeID"] = value; }
            public string FromValue { get => Get<string>("FromValue"); set => this["FromValue"] = value; }
            public string ToValue { get => Get<string>("ToValue"); set => this["ToValue"] = value; }
            public bool IsFilterBaseTypeIDNull() => IsNull("FilterBaseTypeID");
            public void SetFilterBaseTypeIDNull() => this["FilterBaseTypeID"] = DBNull.Value;
            public bool IsSubfilterFilterIDNull() => IsNull("SubfilterFilterID");
            public void SetSubfilterFilterIDNull() => this["SubfilterFilterID"] = DBNull.Value;
            public bool IsFilterRangeTypeIDNull() => IsNull("FilterRangeTypeID");
            public void SetFilterRangeTypeIDNull() => this["FilterRangeTypeID"] = DBNull.Value;
            public bool IsFromValueNull() => IsNull("FromValue");
            public bool IsToValueNull() => IsNull("ToValue");
            /// <summary>
            /// This is the filter used as this line's subfilter, not the filter that owns the line.
            /// </summary>
            public FilterRow FilterRowByFilterFilterLineBySubfilterFilterID { get => (FilterRow)Parent("FilterFilterLineBySubfilterFilterID"); set => SetParent("FilterFilterLineBySubfilterFilterID", value); }
            public FilterBaseTypeRow FilterBaseTypeRow { get => (FilterBaseTypeRow)Parent("FilterBaseTypeFilterLine"); set => SetParent("FilterBaseTypeFilterLine", value); }
            public FilterRangeTypeRow FilterRangeTypeRow { get => (FilterRangeTypeRow)Parent("FilterRangeTypeFilterLine"); set => SetParent("FilterRangeTypeFilterLine", value); }
            /// <summary>
            /// The selected values of this line, matched through FilterLineID.
            /// </summary>
            public FilterSelectRow[] GetFilterSelectRows() => Children<FilterSelectRow>("FilterLineFilterSelect");

            /// <summary>
            /// A line is complete when it names what it filters and has what its method needs: a subfilter, selected
            /// values, a method that takes no value (blank or selected tests), or a from value (either end of a range).
            /// </summary>
            public bool IsFilterLineComplete()
            {
                // Deleted and detached rows are ruled out first, because reading the columns of a
                // deleted row throws.
                if (RowState == DataRowState.Deleted || RowState == DataRowState.Detached || IsFilterBaseTypeIDNull())
                    return false;
                // A subfilter or at least one selected value is enough, whatever FromValue and
                // ToValue hold.
                if (!IsSubfilterFilterIDNull() || GetFilterSelectRows().Length > 0)
                    return true;
                // Null ends count as empty, so the checks below only look at lengths.
                string from = IsFromValueNull() ? string.Empty : FromValue;
                string to = IsToValueNull() ? string.Empty : ToValue;
                // ToValue may hold an operator that names the method instead of an upper bound.
                // Selected, Subfilter and Filter then count as incomplete, because they rely on
                // the subfilter or select rows checked above.
                if (TelveTro.Common.DataService.FilterMethodHelper.IsValueAnOperator(to))
                {
                    var method = TelveTro.Common.DataService.FilterMethodHelper.ConvertFromOperator(to);
                    if (method == FilterMethod.Selected || method == FilterMethod.Subfilter || method == FilterMethod.Filter)
                        return false;
                    // Other methods need a from value only when NeedsFromValue says so. A method
                    // that takes no value is complete even with an empty FromValue.
                    return from.Length > 0 || !TelveTro.Common.DataService.FilterMethodHelper.NeedsFromValue(method);
                }
                // A plain range needs just one end. Example: FromValue "" and ToValue "10" is
                // complete, while two empty ends are not.
                return from.Length > 0 || to.Length > 0;
            }
        }

        public class FilterSelectDataTable : TableBase<FilterSelectRow>
        {
            public FilterSelectDataTable() : base("FilterSelect")
            {
                // Each select row ties one value, Selected, to a line through FilterLineID;
                // Selected is DBNull until set.
                Key("FilterSelectID"); Stamp(); Add("FilterLineID", typeof(int), null); Add("Selected", typeof(int), null);
            }
            public FilterSelectRow NewFilterSelectRow() => (FilterSelectRow)NewRow();
            public void AddFilterSelectRow(FilterSelectRow row) => Rows.Add(row);
            public void RemoveFilterSelectRow(FilterSelectRow row) => Rows.Remove(row);
            protected override DataTable CreateInstance() => new FilterSelectDataTable();
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new FilterSelectRow(builder);
        }

        public class FilterSelectRow : RowBase
        {
            internal FilterSelectRow(DataRowBuilder rb) : base(rb) { }
            public int FilterLineID { get => Get<int>("FilterLineID"); set => this["FilterLineID"] = value; }
            public int Selected { get => Get<int>("Selected"); set => this["Selected"] = value; }
            /// <summary>
            /// Check this before reading Selected, whose getter throws on DBNull.
            /// </summary>
            public bool IsSelectedNull() => IsNull("Selected");
            public FilterLineRow FilterLineRow { get => (FilterLineRow)Parent("FilterLineFilterSelect"); set => SetParent("FilterLineFilterSelect", value); }
        }

        /// <summary>The keys (as text) of the rows a filter selected, filled by the data service.</summary>
        public class FilterResultDataTable : TableBase<FilterResultRow>
        {
            /// <summary>
            /// This table has no key column, so rows can repeat and FindKey cannot be used on it.
            /// </summary>
            public FilterResultDataTable() : base("FilterResult") { Add("FilterID", typeof(int), null); Add("Value", typeof(string), null); }
            public FilterResultRow AddFilterResultRow(FilterRow parentFilterRowByFilterFilterResult, string value)
            {
                var row = (FilterResultRow)NewRow();
                // ItemArray fills the columns by position, FilterID then Value. The parent's
                // column 0 is its FilterID, and a null parent passes null for FilterID.
                row.ItemArray = new object[] { parentFilterRowByFilterFilterResult?[0], value };
                Rows.Add(row);
                return row;
            }
            protected override DataTable CreateInstance() => new FilterResultDataTable();
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new FilterResultRow(builder);
        }

        public class FilterResultRow : RowBase
        {
            /// <summary>
            /// No typed properties of its own; its FilterID and Value columns are read through the
            /// indexer by name.
            /// </summary>
            internal FilterResultRow(DataRowBuilder rb) : base(rb) { }
        }
    }
}
