/*
 * Carries the row, the column (null for the row selector) and the error text that
 * ErrorProviderGrid is about to show as a tooltip. Text is writable so an ErrorTextChanging
 * handler can replace the message, and the grid displays whatever Text holds once the handlers
 * return.
 */
using System;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls.Grid {
    public class ErrorTextChangingEventArgs : EventArgs {
        #region Private Fields
        private UltraGridRow _row;
        private UltraGridColumn _column;
        private string _text;
        #endregion


        #region Instance Constructor/Destructor

        public ErrorTextChangingEventArgs(UltraGridRow row, UltraGridColumn column, string text) {
            _row = row;
            _column = column;
            _text = text;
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
        #region Public Properties, Read/Write

        public string Text {
            get { return _text; }
            set { _text = value; }
        }
        #endregion
    }
}
