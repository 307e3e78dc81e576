/*
 * Connects a search-results grid view to its model and subscribes to both in the constructor.
 * Model events for add, delete, save, undo and populate set selection options on the model, move
 * the view into or out of add mode, and often repopulate. View events pass selection checks,
 * selection changes and double-clicks on to the model. When the grid reports that its data has
 * loaded, the presenter applies any pending on-the-fly key, selects a row and publishes a
 * work-item event carrying the current key.
 */
using System;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Model.SetupView.SearchResultsControl;

namespace TelveTro.Common.Controls.SetupView.SearchResultsControl
{
	public class SearchResultsPresenter : IDisposable
	{
	#region Variables

		/// <summary>
		/// Injected through the state topic and read once in _view_GridDataLoaded, where it is
		/// cleared after use.
		/// </summary>
		private OnTheFlyContext _onTheFlyContext;

		private readonly ISearchResultsView _view;
		private readonly ISearchResultsModel _model;

		/// <summary>
		/// Neither flag is ever reset, so each stays set for the life of the presenter once its
		/// event has fired.
		/// </summary>
		private bool _savedEventFired;
		private bool _allSaveActionsEventFired;

		private bool _initialized;
	    private bool _alreadyDisposed;

	#endregion

	#region Events

		#region Publications

		[EventPublication( @"Search results data loaded", PublicationScope.WorkItem )] public event EventHandler<DataEventNullableArgs<object>> CabDataLoaded;

		#endregion

		#endregion

		#region Constructor

		public SearchResultsPresenter( [State] ISearchResultsView view, [State] ISearchResultsModel model )
		{
			_view = view;
			_model = model;

			RegisterViewEvents();
			RegisterModelEvents();
		}

		#endregion

	#region Properties

		[State( @"topic://SetupViews/ontheflycontext" )]
		public OnTheFlyContext OnTheFlyContext
		{
			get { return _onTheFlyContext; }
			set { _onTheFlyContext = value; }
		}

	#endregion

	#region Event Registration

		#region View

		private void RegisterViewEvents()
		{
			_view.ViewLoad += ViewLoaded;
            _view.CanSelectionChange += _view_CanSelectionChange;
            _view.SelectionChanged += _view_SelectionChanged;
            _view.DoubleClicked += _view_DoubleClicked;
            _view.GridDataLoaded += _view_GridDataLoaded;
        }

		private void RegisterModelEvents()
		{
			_model.Added += _model_Added;
			_model.Deleted += _model_Deleted;
			_model.Saved += _model_Saved;
			_model.AllSaveActionsComplete += _model_AllSaveActionsComplete;
			// This is an assignment rather than +=, so it replaces any delegate that Populated
			// already held.
			_model.Populated = _model_Populated;
			_model.Undo += _model_Undo;
		}
		
		#endregion

	#endregion

	#region Event Handlers

		#region Model

		private void _model_Populated()
		{
			_view.HaveSelectedItem = false;
		}

		private void _model_Undo( object sender, EventArgs e )
		{
			_view.ExitAddMode( ExitAddModeOptions.CancelAdd, _model.CurrentSelectionKey );
		}

		private void _model_Added( object sender, EventArgs e )
		{
			_model.CurrentSelectionKey = null;
			_model.ItemSelectionIndex = null;
			_model.ItemSelectionOptions = ItemSelectionOptions.SelectInitial;
			_model.ItemSelectionActivationOptions = ItemSelectionActivationOptions.EnableActivations;

			// Add mode starts only when there is no pager, or when the pager is initialized and
			// not building its index.
			if( null == _model.DataPager || ( _model.DataPager.IsInitialized && !_model.DataPager.BuildingIndex ) )
			{
				_view.EnterAddMode();
			}
		}

		private void _model_Saved( object sender, DataEventArgs<object> e )
		{
			_savedEventFired = true;

			ValidateSaveEvents();
			Reload( e.Data );
		}

		private void _model_AllSaveActionsComplete( object sender, DataEventArgs<object> e )
		{
			_allSaveActionsEventFired = true;

			ValidateSaveEvents();
			Reload( e.Data );
		}

		/// <summary>
		/// Throws once both flags are set, including when the two events fire for different saves.
		/// </summary>
		private void ValidateSaveEvents()
		{
			if( _savedEventFired && _allSaveActionsEventFired )
			{
				throw new InvalidOperationException( @"Both Saved or AllSaveActionsComplete events fired.  They're mutually exclusive, so only one should have." );
			}
		}

		/// <summary>
		/// The key comes from the save event's data. Add mode is committed with that key before
		/// repopulating, and SelectByKey is applied later in _view_GridDataLoaded.
		/// </summary>
		private void Reload( object keyValue )
		{
			_model.ItemSelectionOptions = ItemSelectionOptions.SelectByKey;
			_model.ItemSelectionActivationOptions = ItemSelectionActivationOptions.EnableActivations;

			_view.ExitAddMode( ExitAddModeOptions.CommitAdd, keyValue );

			_view.PopulatingModelNow();
			_model.Populate();
		}

		private void _model_Deleted( object sender, EventArgs e )
		{
			//figure out next record to select, and save it
			object nextKey;
			int nextIndex;
			// The view picks the row that follows the deleted one. Its key and index are stored,
			// and SelectByIndex tells the next load to select by position.
			_view.GetNextItemInfo( out nextKey, out nextIndex );

			_model.CurrentSelectionKey = nextKey;
			_model.ItemSelectionIndex = nextIndex;
			_model.ItemSelectionOptions = ItemSelectionOptions.SelectByIndex;
			_model.ItemSelectionActivationOptions = ItemSelectionActivationOptions.EnableActivations;

			//refresh
			_model.Populate();
		}

		#endregion

		#region View

		private void _view_DoubleClicked( object sender, EventArgs e )
		{
			_model.DoubleClicked();
		}
		
		private void _view_SelectionChanged( object sender, DataEventArgs<Tuple<object, UltraGridRow>> e ) { _model.SelectionChanged( e.Data.Item1, e.Data.Item2 ); }
		private void _view_CanSelectionChange( object sender, DataCancelEventArgs<object> e ) { e.Cancel = !_model.CanSelectionChange( e.Data ); }

		[EventSubscription( @"Main view loaded" )]
		public void ViewLoaded( object sender, EventArgs e )
		{
			// Runs once only: later "Main view loaded" notifications are ignored, so the view is
			// not initialized twice.
			if ( _initialized )
				return;

			_initialized = true;

			_view.Initialize( _model.DataPager, _model.Entity.TableName, _model.GridSettingName, _model.ColumnDescriptors, _model.DescriptionColumnCaption, _model.DefaultSortColumn, _model.DefaultSortColumnDescending );
		}

		private void _view_GridDataLoaded( object sender, DataEventNullableArgs<object> e )
		{
			// A pending on-the-fly key overrides the current selection once. It is then cleared,
			// so later loads do not reuse it.
			if ( null != OnTheFlyContext )
			{
				_model.CurrentSelectionKey = OnTheFlyContext.KeyValue;
				OnTheFlyContext = null;
			}

            //notify view
            _view.FinishedPopulatingModel();

            //refresh
            _view.RefreshGroupBySort();

            //select item in grid
            _view.SelectItem( e.Data ?? _model.CurrentSelectionKey, _model.ItemSelectionIndex, _model.ItemSelectionOptions, _model.ItemSelectionActivationOptions );

			//event
			var handler = CabDataLoaded;
			// The published key is the model's CurrentSelectionKey, which can differ from e.Data
			// when the view supplied the key used for selection.
			handler?.Invoke( this, Tools.MakeNullableEventArgs<object>( _model.CurrentSelectionKey ) );
		}
		
		#endregion

	#endregion

	#region IDisposable

		public void Dispose()
		{
			Dispose( true );

			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// The flag turns repeated calls into no-ops. No other cleanup happens here.
		/// </summary>
		protected virtual void Dispose( bool isDisposing )
		{
			if ( _alreadyDisposed )
				return;

			_alreadyDisposed = true;
		}

	#endregion
	}
}
