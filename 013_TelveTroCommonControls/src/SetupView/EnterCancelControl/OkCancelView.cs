using System;
using System.Windows.Forms;
using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.Common.Controls.Windows;
using TelveTro.Common.Model.Controls;
using TelveTro.Common.Model.SetupView.EnterCancelControl;
using TelveTro.Common.SetupView;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.ObjectBuilder;

namespace TelveTro.Common.Controls.SetupView.EnterCancelControl
{
    /// <summary>
    /// User Control for editing setup records
    /// </summary>
    [SmartPart]
    public partial class OkCancelView : SmartUserControl, IEnterCancelView
	{
		#region Fields

		private bool _disposed;

	    /// <summary>
	    /// Set by the "Saved item" event and reset at the start of every OK click. Only a save
	    /// reported before EnterClick returns makes that click close the view.
	    /// </summary>
	    private bool _savedCompleted;

	    /// <summary>
	    /// Holds the last "Dirty flag changed" value. It starts false, so OK closes the view if no
	    /// change was ever reported.
	    /// </summary>
	    private bool _isDirty;

	    private Form _lastUsedForm;

	    #endregion

	    #region Constructors

		/// <summary>
		/// Empty constructor that initializes the main controls
		/// </summary>
		public OkCancelView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Constructor that registers the controls with the controller and
		/// initializes the main controls
		/// </summary>
		/// <param name="model">model instance</param>
		[InjectionConstructor]
		public OkCancelView([State] IEnterCancelModel model)
			: this()
		{
			//at the point the presenter is created, there is no datasource hooked up so just make this always true, but it doesn't really do anything with ok cancel anway
			model.CanSave = true;
			// The model is not bound to the OK or Cancel buttons here, so these values never
			// enable or disable them.
			model.CanCancel = true;

			//create controllers
			new CancelButtonController(this._cancel);
		}
		#endregion // Constructors

        #region Event Handlers

        /// <summary>
        /// OnCabEnterCancelGetDoneButtonVisible event handler
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">DataEventArgs{bool} instance containing event data</param>
        [EventSubscription("Get done button visible")]
        public void OnCabEnterCancelGetDoneButtonVisible(object sender, DataRequestEventArgs<bool> e)
        {
            //this will simulate the done is visible result that Enter Cancel returns
            e.Data = true;
        }

	    /// <summary>
	    /// Event Handler for the SavedItem event.
	    /// </summary>
	    /// <param name="sender">Event sender.</param>
	    /// <param name="e">Event arguments.</param>
	    [EventSubscription("Saved item")]
        public void OnCabSavedItem(object sender, SavedEventArgs e)
	    {
	        this._savedCompleted = true;
	    }

	    /// <summary>
	    /// Event Handler for the SetDirtyFlag event.
	    /// </summary>
	    /// <param name="sender">Event sender.</param>
	    /// <param name="e">Event arguments.</param>
	    [EventSubscription("Dirty flag changed")]
        public void OnCabSetDirtyFlag(object sender, DataEventArgs<bool> e)
	    {
	        this._isDirty = e.Data;
	    }

        #endregion

        #region Public Events

        /// <summary>
        /// Occurs when the user chooses to save edits made in the document
        /// </summary>
        public event EventHandler EnterClick;
		/// <summary>
		/// Occurs when the user chooses to cancel any edits made on the document
		/// </summary>
		public event EventHandler<DataEventArgs<bool>> CancelClick;

		/// <summary>
		/// Occurs when the user chooses dismisses the document
		/// </summary>
		public event EventHandler DoneClick;
        #endregion // Public Events

        #region Public Methods

        /// <summary>
        /// Sets the form that contains this control to use the save and cancel buttons as the form's default buttons.
        /// </summary>
        public void SetDefaultButton()
		{
			// This reuses the EnterCancelView helper, which sets Cancel's DialogResult to None.
			// Closing the form therefore goes through DoneClick, not through the button itself.
			this._lastUsedForm = EnterCancelView.SetDefaultButton(this.FindForm(), this._ok, this._cancel);
		}

		/// <summary>
		/// Simulates a click of the cancel button.
		/// </summary>
		public void ClickCancelButton()
		{
			// This is queued on the UI thread like EnterCancelView.ClickCancelButton and needs a
			// created handle.
			this.BeginInvoke(new MethodInvoker(() => this._cancel_Click(this, EventArgs.Empty)));
		}

		/// <summary>
		/// Show message box prompting
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public CommonDialogResult ShowPrompt(MessageBoxEventArgs e)
		{
			return MessageBoxHelpers.ShowPrompt(e);
		}
		#endregion // Public Methods

		#region Protected Methods

		/// <summary>
		/// Called during a Dispose call.
		/// </summary>
		/// <param name="disposing">True, if script is explicitly disposing object; false otherwise</param>
		protected override void Dispose(bool disposing)
		{
			// Repeat calls return early, so the form's defaults are cleared only once.
			if (this._disposed)
			{
				// Return, no need to dispose more than once
				return;
			}
			if (disposing)
			{
				//if ok to do so, remove buttons from form
				if (this._lastUsedForm != null)
				{
					//unregister defaults
					this._lastUsedForm.AcceptButton = null;
					this._lastUsedForm.CancelButton = null;
				}

				//check for valid components reference
				if (this.components != null)
				{
					//dispose of components instance
					this.components.Dispose();
				}
			}
			// This is set for finalizer calls too, so a later explicit Dispose does nothing.
			this._disposed = true;
			//traverse heirarchy
			base.Dispose(disposing);
		}
		#endregion // Protected Methods

		#region Event Handlers

		/// <summary>
		/// Cancel always raises DoneClick after CancelClick, even when CancelClick has no
		/// subscribers, so the host closes on every cancel.
		/// </summary>
		private void _cancel_Click(object sender, EventArgs e)
		{
			//get instance cancel click event object
			var onCancelClick = this.CancelClick;
			//check for valid handlers
			if (onCancelClick != null)
			{
				//alert subscribers the cancel button has been clicked
				onCancelClick(this, new DataEventArgs<bool>(this._cancel.Focused));
			}
			
			//needed so the form will be closed automatically
			this.SimulateDone();
		}

		/// <summary>
		/// OK closes the view in two cases: a save was reported during this click, or the data was
		/// not dirty. If the data is dirty and no save was reported, for example because the save
		/// failed, the view stays open.
		/// </summary>
		private void _ok_Click(object sender, EventArgs e)
		{
			//re-instantiate
            this._savedCompleted = false;

			//get instance ok back to the document presenter's save command
			var onEnterClick = this.EnterClick;
			//check for valid handlers
			if (onEnterClick != null)
			{
				//wire through to the ok event that is subscribed by the document presenter
				onEnterClick(this, EventArgs.Empty);
			}

			//now check to see if necessary to close the window after pushing the OK button
            //or either if save completed without error, or it was indirty (so no need to check under this circumstance since that can never totally happen, it will return false)
			if (this._savedCompleted || (!this._isDirty))
			{
                //done event will not be raised from the EnterClick call above
                //the save view will handle this is a different winform implementation which doesn't fire done after the save
                this.SimulateDone();
			}
		}

        /// <summary>
        /// Simulates the Done event if necessary.
        /// </summary>
		private void SimulateDone()
		{
			//get instance done event object
			var onDoneClick = this.DoneClick;
			
            //check for valid handlers
			if (onDoneClick != null)
			{
				//alert subscribers the done button has been clicked
				onDoneClick(this, EventArgs.Empty);
			}
		}
		#endregion // Event Handlers

        #region Public Properties

        /// <summary>
        /// Gets or sets the ok button's text.
        /// </summary>
        public string OkButtonText
        {
            get { return this._ok.Text; }
            set { _ok.Text = value; }
        }
        #endregion // Public Properties
    }
}
