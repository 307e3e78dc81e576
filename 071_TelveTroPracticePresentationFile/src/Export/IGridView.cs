using System;
using System.Collections.Generic;

namespace TelveTro.Practice.Presentation.File.Export
{
    // Built from RowSelectedChangedEventArgs.cs (the (selected, rows) form callers use); this older copy stays out.
#if OLD_ROW_SELECTED_ARGS
    #region RowSelectedChangedEventArgs
    /// <summary>
    /// Provides data for the RowSelectedChanged event.
    /// </summary>
    /// <typeparam name="R">The row type.</typeparam>
    public class RowSelectedChangedEventArgs<R>:EventArgs where R : GridRowBase
    {
        /// <summary>
        /// The collection of currently selected rows.
        /// </summary>
        List<R> _selectedRows;

        /// <summary>
        /// Indicating if message should be shown when changing selections.
        /// </summary>
        /// <value>The show message.</value>
        public bool ShowMessage { get; set; }

        /// <summary>
        /// Gets the SelectedRows.
        /// </summary>
        /// <value>The selected rows.</value>
        public List<R> SelectedRows
        {
            // There is no setter. The list is fixed at construction and is null if null was
            // passed.
            get
            {
                return _selectedRows;
            }
        }

        /// <summary>
        /// Initializes a new instance of the RowSelectedChangedEventArgs class.
        /// </summary>
        /// <param name="selectedRows">The currently selected rows.</param>
        public RowSelectedChangedEventArgs(List<R> selectedRows)
        {
            // The given list is kept as is, not copied, so later changes to it show through
            // SelectedRows.
            _selectedRows = selectedRows;
        }
    }
    #endregion
#endif

    #region IGridView`1
    /// <summary>
    /// Interfaces the grid view.
    /// </summary>
    /// <typeparam name="R">The type of row.</typeparam>
    public interface IGridView<R> where R:GridRowBase
    {
        /// <summary>
        /// Handlers receive the selection as typed rows of R, not as plain objects.
        /// </summary>
        event EventHandler<RowSelectedChangedEventArgs<R>> RowSelectedChanged;

        /// <summary>
        /// Both properties return List&lt;R&gt;, so callers can change the lists in place.
        /// </summary>
        List<R> Rows { get; }
        List<R> SelectedRows { get; }

        /// <summary>
        /// Updates the grid.
        /// </summary>
        void UpdateGrid();

        /// <summary>
        /// Indicates the loading.
        /// </summary>
        /// <param name="loading">if set to <c>true</c> [loading].</param>
        void IndicateLoading(bool loading);
    }
    #endregion
}
