/*
 * Fills a one-table DataSet with one row per InvoiceInfo, for display in an UltraGrid context
 * list. Each row carries the invoice and principal client key, the client id and sort text, and
 * two flags, billed and visited, that start false. InitializeLayout hides the key columns and the
 * visited column, and PerformTranslation sets culture-specific captions on the columns that stay
 * visible.
 */
using System.Collections.Generic;
using System.Data;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common;
using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.Practice.AppCommon.ContextView;
using TelveTro.Practice.Billing.Models;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Billing.DetailBilling
{
    /// <summary>
    /// Presenter for the detail billing invoice list.
    /// </summary>
    public class DetailBillingContextListPresenter : ContextListPresenterBase
    {
        public DetailBillingContextListPresenter(SmartUserControl smartPart, IEnumerable<InvoiceInfo> invoices)
            : base(smartPart)
        {

            // The DataSet field is initialized at its declaration, so it already exists when the
            // constructor body runs.
            DataTable invoicesTable = _ds.Tables.Add("Invoices");

            invoicesTable.Columns.Add("invoice_key", typeof(int)).DefaultValue = 0;
            invoicesTable.Columns.Add("client_key", typeof(int)).DefaultValue = 0;
            invoicesTable.Columns.Add("client_id", typeof(string)).DefaultValue = "";
            invoicesTable.Columns.Add("client_sort", typeof(string)).DefaultValue = "";
            invoicesTable.Columns.Add("billed", typeof(bool)).DefaultValue = false;
            invoicesTable.Columns.Add("visited", typeof(bool)).DefaultValue = false;

            foreach (InvoiceInfo invoice in invoices)
            {
                // Values follow column order; billed and visited start false for every invoice,
                // and an empty sequence leaves the table with no rows.
                invoicesTable.Rows.Add(new object[]{invoice.InvoiceKey, invoice.PrincipalClientKey,
                                                        invoice.PrincipalId, invoice.PrincipalSort, false, false});
                
            }

        }

        public DataSet DataSet
        {
            get { return _ds; }
        }


        /// <summary>
        /// Initializes the layout and display of the visible columns.
        /// </summary>
        public override void InitializeLayout(UltraGrid grid)
        {
            // Only the first band is set up; the column names must match those added in the
            // constructor, or the indexer lookup fails.
            UltraGridBand band = grid.DisplayLayout.Bands[0];


            band.Columns["invoice_key"].Hidden = true;
            band.Columns["client_key"].Hidden = true;
            band.Columns["visited"].Hidden = true;



        }

        public override void PerformTranslation(UltraGrid grid)
        {
            base.PerformTranslation(grid);

            UltraGridBand band = grid.DisplayLayout.Bands[0];

            // Client id and sort columns take their captions from the culture's Client captions;
            // the billed column uses a billing resource string.
            band.Columns["client_id"].Header.Caption = Formatter.CurrentUICulture.GetCaption("Client", "client_id");
            band.Columns["client_sort"].Header.Caption = Formatter.CurrentUICulture.GetCaption("Client", "description");
            band.Columns["billed"].Header.Caption = BillingStrings.DetailBillingContextListPresenter_BilledColumnCaption;

        }

        /// <summary>
        /// Invariant locale keeps the DataSet's string comparisons independent of the user's
        /// culture.
        /// </summary>
        readonly DataSet _ds = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };

    }
}
