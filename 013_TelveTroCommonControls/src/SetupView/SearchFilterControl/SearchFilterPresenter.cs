/*
 * Connects a search filter view to its model. On the view's first Initialized event it copies the
 * model's values and filter handlers into a LoadFilterArgs and calls the view's Setup. On each
 * Resized event it writes the new width to the model, which publishes it again. The global "Search
 * filter apply current filter" topic makes the view reapply its current filter. Dispose detaches
 * both view handlers.
 */
using System;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using TelveTro.Common.Controls.Filters;

namespace TelveTro.Common.Controls.SetupView.SearchFilterControl
{
    public class SearchFilterPresenter : IDisposable
    {
        private readonly ISearchFilterView _view;
        private readonly ISearchFilterModel _model;
        /// <summary>
        /// Stops setup from running a second time if Initialized fires again.
        /// </summary>
        private bool _initializedOnce;
        private bool _alreadyDisposed;

        #region Event Subscriptions

        [EventSubscription("Search filter apply current filter")]
        public void CabApplyFilter(object sender, EventArgs eventArgs)
        {
            _view.ApplyCurrentFilter();
        }

        #endregion

        public SearchFilterPresenter([State]ISearchFilterView view, [State]ISearchFilterModel model)
        {
            _view = view;
            _model = model;

            RegisterViewEvents();
        }

        private void RegisterViewEvents()
        {
            _view.Initialized += _view_Initialized;

            _view.Resized += _view_Resized;
        }

        private void _view_Resized(object sender, DataEventArgs<int> e)
        {
            // Setting Width on the model raises its resize publication.
            _model.Width = e.Data;
        }

        private void _view_Initialized(object sender, EventArgs e)
        {
            if (_initializedOnce)
                return;

            _initializedOnce = true;

            // The model's handler methods go in as delegates, so the filter control's apply events
            // flow back through the model's global publications.
            var loadFilterArgs = new LoadFilterArgs
                                     {
                                         FilterListName = _model.EntityName,
                                         FilterId = _model.FilterId,
                                         HideFilterControls = _model.HideFilterControls,
                                         ApplyingFilterEventHandler = _model.ApplyingFilterEventHandler,
                                         ApplyFilterEventHandler = _model.ApplyFilterEventHandler,
                                         FilterSettings = _model.FilterSettings,
                                         DefaultSearch = _model.DefaultSearchText,
                                         AdditionalSearchFields = _model.SearchFields
                                     };

            _view.Setup(loadFilterArgs);
        }

        ~SearchFilterPresenter()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only an explicit Dispose detaches the view handlers; the finalizer path leaves the view
        /// untouched.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            // Repeated calls return here without detaching again.
            if (_alreadyDisposed)
                return;

            if (isDisposing)
            {
                _view.Initialized -= _view_Initialized;
                _view.Resized -= _view_Resized;
            }

            // must be the very last thing we do
            _alreadyDisposed = true;
        }
    }
}
