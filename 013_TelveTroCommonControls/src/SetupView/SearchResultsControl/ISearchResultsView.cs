// Missing from the tree: written from this program's calls (SearchResultsPresenter, SearchResultsView).
using System;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Practices.CompositeUI.Utility;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService.DataPaging;

namespace TelveTro.Common.Controls.SetupView.SearchResultsControl
{
    /// <summary>The grid of search results that SearchResultsPresenter drives.</summary>
    public interface ISearchResultsView
    {
        /// <summary>
        /// Raised when the view loads.
        /// </summary>
        event EventHandler ViewLoad;
        /// <summary>
        /// The object in the args travels with a cancelable flag, so a handler can refuse a change
        /// of selection by setting Cancel.
        /// </summary>
        event EventHandler<DataCancelEventArgs<object>> CanSelectionChange;
        /// <summary>
        /// The selected item's object is paired with the grid row that shows it.
        /// </summary>
        event EventHandler<DataEventArgs<Tuple<object, UltraGridRow>>> SelectionChanged;
        event EventHandler DoubleClicked;
        event EventHandler<DataEventNullableArgs<object>> GridDataLoaded;
        bool HaveSelectedItem { get; set; }
        /// <summary>
        /// The nullable index lets a caller select by key alone.
        /// </summary>
        bool SelectItem(object key, int? index, ItemSelectionOptions itemSelectionOptions, ItemSelectionActivationOptions itemSelectionActivationOptions);
        /// <summary>
        /// Reports the next item's key and index through out parameters. These are the same kinds
        /// of values SelectItem accepts, so they can be passed back to it.
        /// </summary>
        void GetNextItemInfo(out object key, out int index);
        void Initialize(IDataPager dataPager, string tableName, string gridSettingName, GridColumnDescriptor[] commonVirtualGridColumnDescriptors, string descriptionColumnCaption, string defaultColumnToSortOn, bool defaultColumnSortDescending);
        void RefreshGroupBySort();
        /// <summary>
        /// The saved key is given alongside the option, so the view can act on the saved record
        /// when it leaves add mode.
        /// </summary>
        void ExitAddMode(ExitAddModeOptions priorSelectionAction, object savedKeyValue);
        void EnterAddMode();
        void FinishedPopulatingModel();
        void PopulatingModelNow();
    }
}
