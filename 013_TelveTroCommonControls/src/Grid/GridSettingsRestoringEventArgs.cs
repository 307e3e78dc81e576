/*
 * Cancelable event data exposing a BandsCollection that is fixed at construction. Handlers inspect
 * the bands and may set the inherited Cancel flag.
 */
using System.ComponentModel;

using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls.Grid {
    public class GridSettingsRestoringEventArgs : System.ComponentModel.CancelEventArgs {
        private BandsCollection _bands;

        public GridSettingsRestoringEventArgs(BandsCollection bands) {
            _bands = bands;
        }

        public BandsCollection Bands {
            get { return _bands; }
        }
    }
}
