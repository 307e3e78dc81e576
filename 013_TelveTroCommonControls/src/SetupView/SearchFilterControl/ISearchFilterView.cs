// Missing from the tree: written from this program's calls (SearchFilterPresenter, SearchFilterView).
using System;
using Microsoft.Practices.CompositeUI.Utility;
using TelveTro.Common.Controls.Filters;

namespace TelveTro.Common.Controls.SetupView.SearchFilterControl
{
    /// <summary>The filter line above a search result that SearchFilterPresenter drives.</summary>
    public interface ISearchFilterView
    {
        event EventHandler<EventArgs> Initialized;
        event EventHandler<DataEventArgs<int>> Resized;
        void Setup(LoadFilterArgs loadFilterArgs);
        void ApplyCurrentFilter();
        FilterMemento GenerateFilterMemento();
        void RestoreWithMemento(FilterMemento filterMemento);
        /// <summary>True while a filter change has begun and its search is still to come.</summary>
        bool FilterChangeIsComing { get; }
    }
}
