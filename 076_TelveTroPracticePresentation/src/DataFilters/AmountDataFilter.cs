/*
 * Helps amount editors show ledger amounts with the right sign. One member builds a predicate that
 * decides from the row's ledger entry type whether to flip the sign. The other parses
 * implied-decimal text into a decimal and negates it when its toggleSign flag is true. The
 * predicate's bool is the kind of value that flag takes.
 */
using TelveTro.Common;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Practice.Controls.DataFilters;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.DataFilters {
    public static class AmountDataFilter {
        /// <summary>
        /// Should toggle sign.
        /// </summary>
        /// <param name="ledgerEntryTypeKeyColumnName">Name of the ledger entry type key column.</param>
        /// <returns></returns>
        public static System.Func<ConversionDirection, object, decimal, bool> ShouldToggleSign(string ledgerEntryTypeKeyColumnName = "ledger_entry_type_KEY") {
            // The lambda captures the column name. Any context other than a grid cell, and any
            // other direction, ends in false.
            return (direction, context, amount) => {
                if (direction == ConversionDirection.EditorToDisplay || direction == ConversionDirection.DisplayToEditor) {
                    var cell = context as UltraGridCell;
                    if (cell != null) {
                        // The entry type is read from the same row by column key, which defaults
                        // to "ledger_entry_type_KEY"; the column must exist in the row.
                        var ledgerEntryTypeCell = cell.Row.Cells[ledgerEntryTypeKeyColumnName];
                        // A null or DBNull type cell skips the enum cast and gives false.
                        if (ledgerEntryTypeCell.Value != null && ledgerEntryTypeCell.Value != System.DBNull.Value) {
                            var ledgerEntryType = (LedgerEntryType)ledgerEntryTypeCell.Value;

                            // These types toggle whatever the amount's sign.
                            if (ledgerEntryType == LedgerEntryType.SalesPaid
                             || ledgerEntryType == LedgerEntryType.PayrollExpense
                             || ledgerEntryType == LedgerEntryType.CompanyCheckRegister
                             || ledgerEntryType == LedgerEntryType.PersonalCheckRegister
                             || ledgerEntryType == LedgerEntryType.MasterCardCheckRegister
                             || ledgerEntryType == LedgerEntryType.ACH
                             || ledgerEntryType == LedgerEntryType.ServiceCharge
                             || ledgerEntryType == LedgerEntryType.CreditCardTransaction) {
                                return true;
                            }

                            // These types toggle only for negative amounts: a SalesBill of -25
                            // toggles, one of 25 does not.
                            if ((ledgerEntryType == LedgerEntryType.SalesBill ||
                                 ledgerEntryType == LedgerEntryType.SalesCredit ||
                                 ledgerEntryType == LedgerEntryType.PayrollAccrual)
                                && amount < 0) {
                                return true;
                            }
                        }
                    }
                }

                return false;
            };
        }

        /// <summary>
        /// Converts the with implied decimal.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public static object ConvertWithImpliedDecimal(string text, bool toggleSign) {
            decimal? value;
            // A failed parse and a null result both give DBNull, so the value is cleared rather
            // than an exception being thrown.
            if (!SmartCalculatorDropDown.TryParseFractionImpliedDecimal(text, ImpliedDecimalType.ReceiptEntry, Formatter.CurrentCulture, out value) || value == null) {
                return System.DBNull.Value;
            }

            if (toggleSign) {
                // The value is non-null here, so 12.50 becomes -12.50.
                value = -value; // negate the value
            }

            return value;
        }
    }
}
