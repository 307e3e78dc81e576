/*
 * Maps a grid band key and a column key to header text for the review grid and the receipt entry
 * grid. Ledger columns take their schema caption from DesktopEntityExtensions under the
 * Ledger_Entry entity, even when they appear in child bands. Computed or aggregate columns take
 * ReceiptEntryStrings resources, and some columns get an empty header. Any unknown band or column
 * falls through to the column key itself. Keys are compared with ordinal, case-sensitive string
 * equality.
 */
using TelveTro.Common;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    internal static class GridUtilities
    {
        /// <summary>
        /// These are constants so they can serve as case labels below. The column keys must match
        /// the names the grid uses for these unbound columns.
        /// </summary>
        public const string InvoiceSearchColumnName = "InvoiceSearch";
        public const string AppliedButtonColumnName = "AppliedButton";

        /// <summary>
        /// For example, ("review_ledger_entry", "amount") matches no case in the top-band switch
        /// and returns "amount".
        /// </summary>
        public static string GetReviewGridCaptionValue(string entityKey, string columnKey)
        {
            if (entityKey == "review_ledger_entry")
            {
                switch (columnKey)
                {
                    case "control_date":
                        // The top band's entity key is review_ledger_entry, but control_date is
                        // looked up under Ledger_Entry so it shares the ledger caption.
                        return DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture,
                                                                  "Ledger_Entry",
                                                                  columnKey);
                    case "selected_for_review":
                        return ReceiptEntryStrings
                            .ReceiptEntry_ReviewTab_ReviewGridTopBand_SelectedColumnText;
                    case "entry_count_by_control_date":
                        return ReceiptEntryStrings
                            .ReceiptEntry_ReviewTab_ReviewGridTopBand_EntryCountColumnText;
                    case "debit_amount_by_control_date":
                        return ReceiptEntryStrings
                            .ReceiptEntry_ReviewTab_ReviewGridTopBand_DebitAmountColumnText;
                    case "credit_amount_by_control_date":
                        return ReceiptEntryStrings
                            .ReceiptEntry_ReviewTab_ReviewGridTopBand_CreditAmountColumnText;
                    case "approved_by_control_date":
                        return ReceiptEntryStrings
                            .ReceiptEntry_ReviewTab_ReviewGridTopBand_ApprovedColumnText;
                    case "posted_by_control_date":
                        return ReceiptEntryStrings
                            .ReceiptEntry_ReviewTab_ReviewGridTopBand_PostedColumnText;
                }
            }
            else if (entityKey == "FK_review_ledger_entry__Ledger_Entry")
            {
                switch (columnKey)
                {
                    // These child-band columns are ledger entry fields, so all of them share the
                    // Ledger_Entry schema captions.
                    case "bank_account__description":
                    case "bank_account_KEY":
                    case "entry_date":
                    case "client__client_id":
                    case "client__description":
                    case "ledger_entry_type_KEY":
                    case "ledger_entry_type__description":
                    case "reference":
                    case "comments":
                    case "internal_comments":
                    case "approved__staff__staff_id":
                    case "posted__staff__staff_id":
                    case "amount":
                        return DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Ledger_Entry", columnKey);
                    // The live closed amount is labelled with the same Applied text used for
                    // application amounts.
                    case "live_closed_amount":
                        return ReceiptEntryStrings.ReceiptEntryGrid_AppliedColumnText;
                }
            }
            else if (entityKey == "FK_Ledger_Entry_Application__Ledger_Entry__from__ledger_entry_KEY")
            {
                // This is the application child band of the review grid. Only these four column
                // keys get captions; the rest fall through to the final return.
                if (columnKey == "entry_date" ||
                    columnKey == "reference")
                {
                    return DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Ledger_Entry", columnKey);
                }

                if (columnKey == (string)LedgerEntryApplicationEntity.AppliedAmount)
                {
                    return ReceiptEntryStrings.ReceiptEntryGrid_AppliedColumnText;
                }

                // The type key column is captioned with the description header text, matching the
                // description column of the receipt grid's application band.
                if (columnKey == "ledger_entry_type_KEY")
                {
                    return ReceiptEntryStrings
                        .ReceiptEntryGrid_ReceiptApplicationChildBand_DescriptionGridColumnHeaderText;
                }

                if (columnKey == "amount")
                {
                    return ReceiptEntryStrings.ReceiptEntryGrid_OriginalAmountColumnText;
                }
            }

            // This is the fallback for any unmatched entity or column: the raw column key becomes
            // the header.
            return columnKey;
        }

        /// <summary>
        /// Covers the receipt entry grid: the Ledger_Entry top band and its receipt application
        /// child band.
        /// </summary>
        public static string GetBaseGridCaptionValue(string entityKey, string columnKey)
        {
            if (entityKey == "Ledger_Entry")
            {
                switch (columnKey)
                {
                    case "client_KEY":
                    case "control_date":
                    case "bank_account__description":
                    case "bank_account_KEY":
                    case "entry_date":
                    case "client__description":
                    case "client__client_id":
                    case "ledger_entry_type_KEY":
                    case "ledger_entry_type__description":
                    case "reference":
                    case "amount":
                    case "comments":
                    case "internal_comments":
                        // Here entityKey is already Ledger_Entry, so it is passed straight
                        // through.
                        return DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, entityKey, columnKey);
                    case "CustomField":
                    case "LinkColumn":
                    case AppliedButtonColumnName:
                        // Custom field, link and applied-button columns show no header text, which
                        // is an empty string rather than the column key.
                        return string.Empty;
                    case InvoiceSearchColumnName:
                        return ReceiptEntryStrings.ReceiptGrid_InvoiceSearchGridColumnText;
                    case "live_closed_amount":
                        return ReceiptEntryStrings.Grid_LiveClosedAmountAsAppliedAmountGridColumnText;
                }
            }
            else if (entityKey == "FK_Receipt_Entry_Ledger_Entry_Application__Ledger_Entry")
            {
                if (columnKey == "entry_date" ||
                    columnKey == "reference")
                {
                    return DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Ledger_Entry", columnKey);
                }

                // In this band the description column, not ledger_entry_type_KEY, carries the
                // description header.
                if (columnKey == "description")
                {
                    return ReceiptEntryStrings
                        .ReceiptEntryGrid_ReceiptApplicationChildBand_DescriptionGridColumnHeaderText;
                }

                if (columnKey == "amount")
                {
                    return ReceiptEntryStrings.ReceiptEntryGrid_OriginalAmountColumnText;
                }

                if (columnKey == (string)LedgerEntryApplicationEntity.AppliedAmount)
                {
                    return ReceiptEntryStrings.ReceiptEntryGrid_AppliedColumnText;
                }
            }
            // Unmatched keys return unchanged; for example, ("Ledger_Entry", "foo") yields "foo".
            return columnKey;
        }
    }
}
