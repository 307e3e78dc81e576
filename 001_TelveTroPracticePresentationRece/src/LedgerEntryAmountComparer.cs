using System;
using System.Collections;
using System.Data;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    /// <summary>
    /// Sorts ledger entry amounts by their signed value: the amount times the normal sign of the
    /// entry's type, which the facade keeps in the "amount_times_normal_sign" column. A row
    /// without that column sorts by the amount itself.
    /// </summary>
    public class LedgerEntryAmountComparer : IComparer
    {
        private const string SignedAmountColumnName = "amount_times_normal_sign";

        public int Compare(object x, object y)
        {
            return System.Nullable.Compare(GetSignedAmount(x), GetSignedAmount(y));
        }

        private static decimal? GetSignedAmount(object value)
        {
            var cell = value as UltraGridCell;
            if (cell == null)
            {
                return value is decimal ? (decimal?)value : null;
            }

            var rowView = cell.Row.ListObject as DataRowView;
            object amount = rowView != null && rowView.Row.Table.Columns.Contains(SignedAmountColumnName)
                                ? rowView.Row[SignedAmountColumnName]
                                : cell.Value;
            return amount == null || amount == DBNull.Value ? (decimal?)null : Convert.ToDecimal(amount);
        }
    }
}
