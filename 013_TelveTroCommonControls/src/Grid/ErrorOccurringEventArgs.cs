/*
 * Carries the row, and for cell checks the column, that ErrorProviderGrid is about to mark with an
 * error icon. Handlers set the inherited Cancel flag to suppress the icon, and Column is null for
 * the row-level check.
 */
using System.ComponentModel;

using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls.Grid {
    public class ErrorOccurringEventArgs : CancelEventArgs {
        #region Private Fields

        private UltraGridRow _row;
        private UltraGridColumn _column;
        #endregion
        #region Instance Constructor/Destructor

        public ErrorOccurringEventArgs(UltraGridRow row, UltraGridColumn column) {
            _row = row;
            _column = column;
        }
        #endregion
        #region Public Properties, Read-Only

        public UltraGridRow Row {
            get { return _row; }
        }

        public UltraGridColumn Column {
            get { return _column; }
        }

        #endregion
    }
}
