using System;
using System.Windows.Forms;
using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.Common.Controls.Windows;
using TelveTro.Common.Model.Controls;
using TelveTro.Common.Model.SetupView.EnterCancelControl;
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
	public partial class EnterCancelView : SmartUserControl, IEnterCancelView
	{
		#region Fields

		/// <summary>
		/// Set on the first Dispose call, including a finalizer call, so later calls do nothing.
		/// </summary>
		private bool _disposed = false;

		/// <summary>
		/// The form whose AcceptButton and CancelButton were last assigned by SetDefaultButton. It
		/// stays null until a parent form is found, and Dispose clears the defaults only on this
		/// form.
		/// </summary>
		private Form _lastUsedForm = null;

		#endregion

		#region Constructors

		/// <summary>
		/// Empty constructor that initializes the main controls
		/// </summary>
		public EnterCancelView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Constructor that registers the controls with the controller and
		/// initializes the main controls
		/// </summary>
		/// <param name="model">model instance</param>
		[InjectionConstructor]
		public EnterCancelView([State] IEnterCancelModel model)
			: this()
		{
			//bind controls
			this.iEnterCancelBindingSource.DataSource = model;

			//create controllers
			new CancelButtonController(this.cancelButton);
		}
		#endregion // Constructors

		#region Event Handlers

		/// <summary>
		/// OnCabEnterCancelSetDoneButtonVisible event handler
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">DataEventArgs{bool} instance containing event data</param>
		[EventSubscription("Set done button visible")]
		public void OnCabEnterCancelSetDoneButtonVisible(object sender, DataEventArgs<bool> e)
		{
			//hide or show the done button
			this.doneButton.TabStop = this.doneButton.Visible = e.Data;
		}

		/// <summary>
		/// OnCabEnterCancelGetDoneButtonVisible event handler
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">DataEventArgs{bool} instance containing event data</param>
		[EventSubscription("Get done button visible")]
		public void OnCabEnterCancelGetDoneButtonVisible(object sender, DataRequestEventArgs<bool> e)
		{
			//return whether the done button is visible
			e.Data = this.doneButton.Visible;
		}

		/// <summary>
		/// OnCabEnterCancelSetEnterCancelButtonsVisible event handler
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">DataEventArgs{bool} instance containing event data</param>
		[EventSubscription("Set enter/cancel buttons visible")]
		public void OnCabEnterCancelSetEnterCancelButtonsVisible(object sender, DataEventArgs<bool> e)
		{
			//hide or show the enter and cancel buttons
			this.enterButton.TabStop = this.enterButton.Visible = e.Data;
			// Enter and Cancel share one flag, so the Get handler reports true only while both are
			// visible.
			this.cancelButton.TabStop = this.cancelButton.Visible = e.Data;
		}

		/// <summary>
		/// OnCabEnterCancelGetEnterCancelButtonsVisible event handler
		/// </summary>
		/// <param name="sender">event sender</param>
		/// <param name="e">DataEventArgs{bool} instance containing event data</param>
		[EventSubscription("Get enter/cancel buttons visible")]
		public void OnCabEnterCancelGetEnterCancelButtonsVisible(object sender, DataRequestEventArgs<bool> e)
		{
			//return whether the enter and cancel buttons are visible
			e.Data = this.enterButton.Visible && this.cancelButton.Visible;
		}
		#endregion // Event Handlers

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

		#region Protected Methods

		/// <summary>
		/// Called during a Dispose call.
		/// </summary>
		/// <param name="disposing">True, if script is explicitly disposing object; false otherwise</param>
		protected override void Dispose(bool disposing)
		{
			// A second call returns here, so handlers are not removed twice and the form's
			// defaults are not cleared again.
			if (this._disposed)
			{
				// Return, no need to dispose more than once
				return;
			}
			// Buttons and the form are managed objects, so they are touched only on an explicit
			// Dispose and never from a finalizer.
			if (disposing)
			{
				//unregister for button click events
				this.enterButton.Click -= this._enter_Click;
				this.cancelButton.Click -= this._cancel_Click;
				this.doneButton.Click -= this._done_Click;

				//if ok to do so, remove buttons from form
				if (this._lastUsedForm != null)
				{
					//unregister defaults
					this._lastUsedForm.AcceptButton = null;
					// This clears both defaults whatever they point to now, so Enter and Escape no
					// longer reach this control once it is disposed.
					this._lastUsedForm.CancelButton = null;
				}

				//check for valid components reference
				if (this.components != null)
				{
					//dispose of components instance
					this.components.Dispose();
				}
			}
			// This is set even when disposing is false, so a later explicit Dispose skips the
			// managed cleanup.
			this._disposed = true;
			//traverse heirarchy
			base.Dispose(disposing);
		}
		#endregion // Protected Methods

		#region Public Methods

		/// <summary>
		/// Sets the form that contains this control to use the save and cancel buttons as the form's default buttons.
		/// </summary>
		public void SetDefaultButton()
		{
			// FindForm returns null while the control has no parent form. In that case nothing is
			// assigned and _lastUsedForm becomes null, so a call made before the control is placed
			// has no lasting effect.
			this._lastUsedForm = SetDefaultButton(this.FindForm(), this.enterButton, this.cancelButton);
		}

		/// <summary>
		/// Simulates a click of the cancel button.
		/// </summary>
		public void ClickCancelButton()
		{
			// BeginInvoke queues the click on the UI thread, so CancelClick runs after the current
			// handler returns. It needs the control's handle to exist already.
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

		#region Internal Static Methods

		/// <summary>
		/// Assigns the specified form's accept and cancel buttons to the specified buttons.
		/// </summary>
		/// <param name="form">The form whose default buttons you want to set.</param>
		/// <param name="saveButton">The button to assign as the form's accept button.</param>
		/// <param name="undoButton">The button to assign as the form's cancel button.</param>
		/// <returns>Form on which the defaults have been set</returns>
		internal static Form SetDefaultButton(Form form, Button saveButton, Button undoButton)
		{
			//check for valid instance
			if (form == null)
			{
				//return with no action
				return null;
			}
			//check for existing default button
			var existingDefaultButton = form.AcceptButton as Button;
			//set the form's default button to the save button
			form.AcceptButton = saveButton;

			//set the form's cancel button to the undo button
			form.CancelButton = undoButton;
			// Reset the undo button so it doesn't try to close the form.  This
			//  is necessary because the design may be set to the name of another
			//  button with a DialogResult of OK or Cancel.
			undoButton.DialogResult = DialogResult.None;

			//check for valid existing default button
			if (existingDefaultButton != null)
			{
				//refresh/re-render the previous default button
				existingDefaultButton.Invalidate();
			}
			//refresh/re-render save button
			saveButton.Invalidate();
			//return form
			return form;
		}
		#endregion // Internal Static Methods

		#region Event Handlers

		//wire up the button click events
		private void _enter_Click(object sender, EventArgs e)
		{
			//get instance Enter Change event
			var onEnterClick = this.EnterClick;
			//check for valid handlers
			if (onEnterClick != null)
			{
				//alert subscribers the enter button has been clicked
				onEnterClick(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The event data is whether the cancel button has focus when this runs. For a queued
		/// ClickCancelButton that may be false.
		/// </summary>
		private void _cancel_Click(object sender, EventArgs e)
		{
			//get instance cancel click event object
			var onCancelClick = this.CancelClick;
			//check for valid handlers
			if (onCancelClick != null)
			{
				//alert subscribers the cancel button has been clicked
				onCancelClick(this, new DataEventArgs<bool>(this.cancelButton.Focused));
			}
		}

		/// <summary>
		/// The Done button starts hidden and only shows after a "Set done button visible" event
		/// with true.
		/// </summary>
		private void _done_Click(object sender, EventArgs e)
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
	}
}
