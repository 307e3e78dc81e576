/*
 * Specialises the receipt/adjustment grid for receipt entry. Ledger_Entry rows are hidden unless
 * their entry type is a receipt and their control date matches the grid's ControlDate. New rows
 * never start with an adjustment type, and the entry type lookup band drops seven more types on
 * top of the base filtering. Layout first runs the base with no grid settings, then unhides the
 * type column, adjusts widths and attaches settings under the grid's own name.
 */
namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    using System;
    using System.Data;

    using TelveTro.Common;
    using TelveTro.Common.Settings.Client;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;

    using Infragistics.Win.UltraWinGrid;

    public class ReceiptEntryGrid : ReceiptAdjustmentEntryGridBase
    {
        public ReceiptEntryGrid()
        {
        }

        protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            // Settings are detached while the base lays out the grid. They are attached again,
            // under the ReceiptEntryGrid key, only after the column and width changes.
            this.GridSettings = null;
            base.OnInitializeLayout(e);

            e.Layout.Bands["Ledger_Entry"].Columns["ledger_entry_type_KEY"].Hidden = false;
            this.AdjustColumnWidths(8);
            this.GridSettings = new CommonGridSettings("ReceiptEntryGrid");
        }

        protected override void OnInitializeRow(InitializeRowEventArgs e)
        {
            base.OnInitializeRow(e);

            // Add and template add rows are skipped so the row for new entries stays visible.
            if (e.Row.Band.Key == "Ledger_Entry"
                && !e.Row.IsAddRow
                && !e.Row.IsTemplateAddRow)
            {
                object ledgerEntryType = e.Row.Cells["ledger_entry_type_KEY"].Value;
                // Empty type values pass through, while any non-receipt type hides the row.
                if (ledgerEntryType != null
                    && ledgerEntryType != DBNull.Value
                    && ledgerEntryType.ToString().Length > 0
                    && !((LedgerEntryType)ledgerEntryType).IsReceipt())
                {
                    e.Row.Hidden = true;
                }

                var controlDate = e.Row.Cells["control_date"].Value;
                // Example: if ControlDate is one day, a row dated the next day is hidden. A row
                // without a control date stays visible.
                if (controlDate != null
                    && controlDate != DBNull.Value
                    && controlDate.ToString().Length > 0
                    && this.ControlDate != (DateTime)controlDate)
                {
                    e.Row.Hidden = true;
                }
            }
        }

        protected override DataRow GetDefaultValues()
        {
            DataRow row = base.GetDefaultValues();

            // A base default that is an adjustment type is cleared, so a new receipt row starts
            // with no type rather than an adjustment.
            if (row["ledger_entry_type_KEY"] != DBNull.Value)
            {
                var type = (LedgerEntryType)row["ledger_entry_type_KEY"];

                if (type.IsAdjustment())
                {
                    row["ledger_entry_type_KEY"] = DBNull.Value;
                }
            }

            return row;
        }

        /// <summary>
        /// Builds a row filter expression, ledger_entry_type_KEY = n OR ..., over four types,
        /// formatting the integer values with the invariant culture.
        /// </summary>
        protected override string PreviousEntryFilter => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} = {1} OR {0} = {2} OR {0} = {3} OR {0} = {4}", "ledger_entry_type_KEY", (int)LedgerEntryType.ChargeReversal, (int)LedgerEntryType.ReceiptReversal, (int)LedgerEntryType.CreditCardPayment, (int)LedgerEntryType.AchPayment);

        protected override void FilterLedgerEntryType(UltraGridBand ledgerEntryTypeBand)
        {
            // Base filtering runs first. The conditions added below go to the same key column
            // filter, each excluding one more type and tagged SYSTEM_RECEIPT.
            base.FilterLedgerEntryType(ledgerEntryTypeBand);

            ColumnFilter ft = ledgerEntryTypeBand.ColumnFilters[(string)LedgerEntryTypeEntity.LedgerEntryTypeKey];
            var c = ft.FilterConditions.Add(FilterComparisionOperator.NotEquals, LedgerEntryType.CreditCardRefund);
            c.Tag = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_RECEIPT", "SYSTEM");
            c = ft.FilterConditions.Add(FilterComparisionOperator.NotEquals, LedgerEntryType.Refund);
            c.Tag = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_RECEIPT", "SYSTEM");
            c = ft.FilterConditions.Add(FilterComparisionOperator.NotEquals, LedgerEntryType.CreditNoteApplication);
            c.Tag = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_RECEIPT", "SYSTEM");
            c = ft.FilterConditions.Add(FilterComparisionOperator.NotEquals, LedgerEntryType.Retainer);
            c.Tag = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_RECEIPT", "SYSTEM");
            c = ft.FilterConditions.Add(FilterComparisionOperator.NotEquals, LedgerEntryType.RetainerUsed);
            c.Tag = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_RECEIPT", "SYSTEM");
            c = ft.FilterConditions.Add(FilterComparisionOperator.NotEquals, LedgerEntryType.RetainerRefund);
            c.Tag = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_RECEIPT", "SYSTEM");
            c = ft.FilterConditions.Add(FilterComparisionOperator.NotEquals, LedgerEntryType.Consideration);
            c.Tag = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_RECEIPT", "SYSTEM");
        }
    }
}
