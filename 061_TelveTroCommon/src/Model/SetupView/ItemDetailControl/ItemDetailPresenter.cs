/*
 * Connects an item detail view to its model. It hands the view's enable-state method to the model
 * as a delegate, forwards the view's dirty flag event to the model, copies a setting into the view
 * on load, and relays event broker requests to clear or show errors. Dispose undoes this wiring.
 */
using TelveTro.Common.Models;

using Microsoft.Practices.CompositeUI.Utility;

using System;
using System.ComponentModel;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;

namespace TelveTro.Common.Model.SetupView.ItemDetailControl
{
	public class ItemDetailPresenter: IDisposable
	{
		private readonly IItemDetailView _view;
		private readonly IItemDetailModel _model;
		private bool _alreadyDisposed;
		
		public ItemDetailPresenter(
			[State] IItemDetailView view,
			[State] IItemDetailModel model
		)
		{
			_view = view;
			_model = model;

			RegisterViewEvents();
			RegisterModelEvents();
		}

		private void RegisterModelEvents()
		{
			_model.UpdateViewEnabledState = _view.UpdateViewEnabledState;
		}

		private void RegisterViewEvents()
		{
			_view.Loading += ViewLoading;
			_view.SetDirtyFlag += ViewSetDirtyFlag;
		}

		private void ViewSetDirtyFlag(object sender, DataEventArgs<bool> e)
		{
			_model.SetDirtyFlag(e.Data);
		}
		
		private void ViewLoading(object sender, EventArgs e)
		{
			// Copied when the view raises Loading, so the model's setting must be in place before
			// then.
			_view.SetDirtyFlagOnControlValueChange = _model.SetDirtyOnControlValueChanged;
		}

		#region OnClearErrorProviders

		[EventSubscription("Clear error providers")]
		public void OnClearErrorProviders(object sender, EventArgs e)
		{
			_view.ClearErrorProviders();
		}
		#endregion

		#region OnSetColumnErrors

		[EventSubscription("Show errors")]
		public void OnSetColumnErrors(object sender, HandledEventArgs e)
		{
			// The bool returned by the view becomes Handled for the publisher.
			e.Handled = _view.ShowErrorsInActiveTab();
		}
		#endregion

		#region Dispose Pattern
		~ItemDetailPresenter()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool isDisposing)
		{
			if (_alreadyDisposed == false)
			{
				// Only the explicit Dispose path detaches handlers and clears the model's
				// delegate; the finalizer path just marks the instance disposed.
				if (isDisposing)
				{
					_model.UpdateViewEnabledState = null;
					_view.Loading -= ViewLoading;
					_view.SetDirtyFlag -= ViewSetDirtyFlag;
				}
				_alreadyDisposed = true;
			}
		}
		#endregion
	}
}
