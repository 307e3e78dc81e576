/*
 * Extends the grid's row-initialization event data with a DataRow given alongside the grid row, so
 * a handler receives the grid row, the reInitialize flag and that data row together.
 */
using Infragistics.Win.UltraWinGrid;
using System.Data;

namespace TelveTro.Common.Controls.SetupView.SearchResultsControl
{
    public class InitializeRowPagedEventArgs : InitializeRowEventArgs
    {
        private readonly DataRow _dataRow;

        public InitializeRowPagedEventArgs(UltraGridRow gridRow, DataRow dataRow, bool reInitialize)
            : base(gridRow, reInitialize)
        {
            _dataRow = dataRow;
        }

        public DataRow DataRow
        {
            get { return _dataRow; }
        }
    }
}
