using System;
using System.Collections.Generic;

namespace TelveTro.Practice.Presentation.File.Export.Report
{
    /// <summary>
    /// Interfaces the report tree view.
    /// </summary>
    /// <typeparam name="TItem">The type of items.</typeparam>
    public interface IReportTreeView<TItem>
    {
        event EventHandler SelectedChanged;

        /// <summary>
        /// Lets callers test for a selection without enumerating SelectedItems.
        /// </summary>
        bool HasSelections { get; }
        IEnumerable<TItem> SelectedItems { get; }

        void Clear();
    }
}
