// Stand-in for the missing typed DataSet RecurringBillDataSet (its .xsd is absent), written from this
// program's calls (RecurringBillService, RecurringBillLoader, RecurringBillModel): only the members used.
using System;
using System.Data;

namespace TelveTro.Practice.Billing.TypedDataSets
{
    /// <summary>
    /// Holds two tables. Recurring_Bill_Item is typed, with fixed columns and typed rows.
    /// Sheet_Entry_Recurring is a plain table that starts with no columns.
    /// </summary>
    public class RecurringBillDataSet : DataSet
    {
        public RecurringBillDataSet()
        {
            DataSetName = "RecurringBillDataSet";
            // The table is added in the same step that assigns the property, so the property and
            // Tables["Recurring_Bill_Item"] are the same instance.
            Tables.Add(Recurring_Bill_Item = new Recurring_Bill_ItemDataTable());
            // This table has no columns, so its schema comes from whatever is merged into it.
            Tables.Add(Sheet_Entry_Recurring = new DataTable("Sheet_Entry_Recurring"));
        }

        /// <summary>Engagements with a recurring bill method, as RecurringBillService queries them.</summary>
        public Recurring_Bill_ItemDataTable Recurring_Bill_Item { get; }

        /// <summary>Recurring sheet entries; columns come from the merged query result.</summary>
        public DataTable Sheet_Entry_Recurring { get; }

        public class Recurring_Bill_ItemDataTable : TypedTableBase<Recurring_Bill_ItemRow>
        {
            public Recurring_Bill_ItemDataTable() : base()
            {
                TableName = "Recurring_Bill_Item";
                Columns.Add("engagement_KEY", typeof(int));
                Columns.Add("engagement_description", typeof(string));
                Columns.Add("galsavelscription", typeof(string));
                Columns.Add("client_KEY", typeof(int));
                Columns.Add("client_id", typeof(string));
                Columns.Add("principal__client_KEY", typeof(int));
                Columns.Add("principal__client_id", typeof(string));
            }

            /// <summary>
            /// DataTable calls this for each new row it builds, including rows from NewRow,
            /// Rows.Add and merges, so every row can be cast to Recurring_Bill_ItemRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new Recurring_Bill_ItemRow(builder);
            protected override Type GetRowType() => typeof(Recurring_Bill_ItemRow);
            /// <summary>
            /// Clone and Copy create the new table through this, so the result is again a
            /// Recurring_Bill_ItemDataTable.
            /// </summary>
            protected override DataTable CreateInstance() => new Recurring_Bill_ItemDataTable();
        }

        public class Recurring_Bill_ItemRow : DataRow
        {
            internal Recurring_Bill_ItemRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// The int properties unbox directly, so a DBNull value throws InvalidCastException.
            /// The string properties use an as cast and give null instead.
            /// </summary>
            public int engagement_KEY => (int)this["engagement_KEY"];
            public string engagement_description => this["engagement_description"] as string;
            public string galsavelscription => this["galsavelscription"] as string;
            public int client_KEY => (int)this["client_KEY"];
            public string client_id => this["client_id"] as string;
            public int principal__client_KEY => (int)this["principal__client_KEY"];
            public string principal__client_id => this["principal__client_id"] as string;
        }
    }
}
