// Stand-in for the missing InvoiceModel (the invoice model over the billing DataSets), written from this
// program's calls; the rest of the class is in InvoiceModel.Fields.cs, .Billing.cs and .Load.cs.
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;

namespace TelveTro.Practice.Billing.Models
{
    /// <summary>Wraps the "Invoice" row of an invoice DataSet (DetailBillingDataSet shape).</summary>
    public partial class InvoiceModel : ModelBase
    {
        public const string InvoiceTableName = "Invoice";

        public InvoiceModel()
        {
        }

        /// <summary>A null row throws ArgumentException.</summary>
        public InvoiceModel(DataRow dr, ICommonDataService dataService)
            : base(dataService)
        {
            if (dr == null)
                throw new ArgumentException("Parameter: dr cannot be null!");
            DataSourceRow = dr;
        }

        /// <summary>Takes the first Invoice row of the set; no such row leaves the model without a row.</summary>
        public InvoiceModel(DataSet ds)
        {
            if (ds == null)
                throw new ArgumentException("Parameter: ds cannot be null!");
            UseFirstInvoiceRow(ds);
        }

        /// <summary>The DataSet that holds the invoice row, or null with no row.</summary>
        public DataSet DataSet => DataSourceRow?.Table.DataSet;

        /// <summary>Points the model at the first Invoice row of the set (none: no row).</summary>
        public void UseFirstInvoiceRow(DataSet ds)
        {
            DataTable table = ds?.Tables[InvoiceTableName];
            DataSourceRow = table != null && table.Rows.Count > 0 ? table.Rows[0] : null;
        }
    }
}
