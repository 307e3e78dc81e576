// Missing from the tree: written from this program's calls (DropDownListManagerBase).
using System;

namespace TelveTro.Common.Controls.Filters
{
    /// <summary>How the filter selection dialog closed: cancelled, or with the chosen filter (-1: none) of a filter type.</summary>
    public class FilterSelectionCloseArgs : EventArgs
    {
        public FilterSelectionCloseArgs(bool isCancelled, int newFilterId, int filterType)
        {
            IsCancelled = isCancelled;
            NewFilterId = newFilterId;
            FilterType = filterType;
        }

        public bool IsCancelled { get; private set; }
        public int NewFilterId { get; private set; }
        public int FilterType { get; private set; }
    }
}
