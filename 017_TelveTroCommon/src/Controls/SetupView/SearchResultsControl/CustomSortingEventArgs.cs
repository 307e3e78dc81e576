namespace TelveTro.Common.Controls.SetupView.SearchResultsControl;

using System;
using System.Collections.Generic;

/// <summary>
/// For using the CustomSorting event.
/// </summary>
public class CustomSortingEventArgs : EventArgs
{
    private string _selectedSortColumn;
    /// <summary>
    /// Null until a handler sets it; the first entry is the lead sort column.
    /// </summary>
    private List<string> _columnsToUseForNewSort;

    /// <summary>
    /// Gets or sets the column that was selected.
    /// </summary>
    public string SelectedSortColumn
    {
        // May be null if no column has been set.
        get => _selectedSortColumn; 
        set => _selectedSortColumn = value;
    }

    /// <summary>
    /// Gets or sets the columns that will be used for sorting the Search Results Grid.  The grid will render these columns in the
    /// order they appear in this collection.  Thus, the first column in the collection will be the lead column.
    /// </summary>
    public List<string> ColumnsToUseForNewSort
    {
        get => _columnsToUseForNewSort; 
        set => _columnsToUseForNewSort = value;
    }
}
