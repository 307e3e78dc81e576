using System;

namespace TelveTro.Common.Model.SetupView.SearchResultsControl
{
    /// <summary>
    /// CurrentSelectionKey comes from ISearchResultsModelBase, so every search results model
    /// exposes it.
    /// </summary>
    public interface ISearchResultsModel : ISearchResultsModelBase
    {
        event EventHandler Deleted;

        event EventHandler Added;

        event EventHandler Undo;

        /// <summary>
        /// Saved event from a saveable.
        /// </summary>
        event EventHandler<Microsoft.Practices.CompositeUI.Utility.DataEventArgs<object>> Saved;

        /// <summary>
        /// Uses the same argument type as Saved, so one handler signature can serve both events.
        /// </summary>
        event EventHandler<Microsoft.Practices.CompositeUI.Utility.DataEventArgs<object>> AllSaveActionsComplete;

        /// <summary>
        /// Gets or sets a value determining whether the search results model is reloaded after all save actions are
        /// complete.
        /// </summary>
        bool ReloadAfterAllSaveActionsComplete { get; set; }

        TelveTro.Common.DataService.DataPaging.IDataPager DataPager { get; }

        TelveTro.Common.Controls.SetupView.SearchResultsControl.ItemSelectionActivationOptions ItemSelectionActivationOptions { get; set; }

        TelveTro.Common.Controls.SetupView.SearchResultsControl.ItemSelectionOptions ItemSelectionOptions { get; set; }

        /// <summary>
        /// This is nullable, so readers must handle having no index at all.
        /// </summary>
        int? ItemSelectionIndex { get; set; }

        TelveTro.Common.DataService.CommonEntityBase Entity { get; }

        /// <summary>
        /// Gets a <see cref="GridColumnDescriptor"/> array for the search results control.
        /// </summary>
        TelveTro.Common.Controls.Grid.GridColumnDescriptor[] ColumnDescriptors { get; }
 
        /// <summary>
        /// Gets the grid setting name for the search results grid for the current user.
        /// </summary>
        string GridSettingName { get; }
        string DefaultSortColumn { get; set; }

        bool DefaultSortColumnDescending { get; set; }

        /// <summary>
        /// Gets the caption for the search results column that has the description.
        /// </summary>
        string DescriptionColumnCaption { get; }

        /// <summary>
        /// Takes the key being moved to, so the current selection is still in place when this is
        /// asked.
        /// </summary>
        bool CanSelectionChange(object keyNavigatingTo);

        /// <summary>
        /// The row argument defaults to null, so callers may pass only the key.
        /// </summary>
        void SelectionChanged(object key, object row = null);

        /// <summary>
        /// Works the same as double clicking the enter button on the search results grid. It is intended to be used when no
        /// search results are returned and we want to act like they double clicked on the grid.
        /// </summary>
        void DoubleClicked();

        /// <summary>
        /// Gets a value saying whether or not there are non filtered records found in the scope. Specifically if you are on a search results screen, and you
        /// have filtered your data, and go to the linked screen from the filtered context menu there will be times when the search results screen says there are no records found
        /// at all. This method is intended to tell the scope whether or not there really are records in the search results model. When a filter is used on non filtered values
        /// this method should return a value appropriately so the scope can inform the user. This really only applies to the BasicEntityApplyFilterContextMenu, but it does
        /// take filter lists into account.
        /// </summary>
        bool HasNonFilteredRecords { get; }

        TelveTro.Common.DataService.Expression CustomExpression { get; set; }

        void Populate();

        bool AllowPopulateToHappen { get; set; }

        /// <summary>
        /// This is a property, not an event, so assigning it replaces any callback already set
        /// rather than adding to it.
        /// </summary>
        Action Populated { get; set; }
    }
}
