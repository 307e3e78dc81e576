using System;
using System.Collections.Generic;
using TelveTro.Common.Controls.Grid;
using Microsoft.Practices.CompositeUI;

namespace TelveTro.Common.Controls.SetupView.DefaultItemDetail
{
	/// <summary>
	/// Presenter for the Setup Document View.
	/// </summary>
	public class DefaultItemDetailPresenter : IDisposable
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the default item detail presenter.
		/// </summary>
		/// <param name="view">The default item detail view.</param>
		/// <param name="model">The default item detail model.</param>
		/// <remarks>
		/// The annotations for the constructor parameters request that the named item
		/// will be retrieved from State at the time of construction, and injected into
		/// the parameter.
		/// </remarks>
		public DefaultItemDetailPresenter([State] IDefaultItemDetailView view, [State] IDefaultItemDetailModel model)
		{
			this._view = view;
			this._model = model;
			// The view's Load must happen after this constructor runs, or no controls are created.
			this.RegisterViewEvents();
		}
		#endregion // Constructors

		#region View Event Handling & Helpers

		private void RegisterViewEvents()
		{
			this._view.ViewLoad += this._view_Initialize;
		}

		private void _view_Initialize(object sender, EventArgs e)
		{
			//we want to show the searchresultscontrol columns if we have them, if not use the alternate
			List<GridColumnDescriptor> columns = this._model.ColumnDescriptors;
			// The alternate descriptors are used only when the search columns are empty. In that
			// same case CreateControl gets noColumnsDefined = true, so every box writes back on
			// each keystroke.
			if (columns.Count == 0)
			{
				columns = this._model.AlternateColumnDescriptors;
			}
			//go through all the searchresult's current columns and create controls for them
			foreach (GridColumnDescriptor desc in columns)
			{
				//add control
				this._view.CreateControl(desc, this._model.ColumnDescriptors.Count == 0);
			}
		}
		#endregion // View Event Handling & Helpers

        #region IDisposable Members

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="isDisposing">
        /// <see langword="true"/> to release both managed and unmanaged resources; 
        /// <see langword="false"/> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool isDisposing)
        {
            if (this._alreadyDisposed)
            {
                return;
            }

            // On the finalizer path the view may already be collected, so the view is not touched.
            if (isDisposing)
            {
				//unregister events
				this._view.ViewLoad -= this._view_Initialize;
            }

            this._alreadyDisposed = true;
        }
        #endregion

        #region Finalizers

        /// <summary>
        /// Finalizes an instance of the <see cref="T:DefaultItemDetailPresenter"/> class.
        /// </summary>
        ~DefaultItemDetailPresenter()
        {
            this.Dispose(false);
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases all resources used by this <see cref="DefaultItemDetailPresenter"/>.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Once disposed, the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Private

        private IDefaultItemDetailView _view;
        private IDefaultItemDetailModel _model;

        private bool _alreadyDisposed;
        #endregion
	}
}
