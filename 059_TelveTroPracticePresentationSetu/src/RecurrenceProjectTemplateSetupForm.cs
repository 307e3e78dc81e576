/*
 * A dialog that hosts a ScheduleItemSeriesSetupScreen bound to a ScheduleItemSeriesViewModel, with
 * OK and Cancel buttons docked along the bottom. SetDataBinding must run before closing or saving,
 * since both read the model, and the model's PropertyChanged keeps the form's IsDirty in step with
 * it. Both buttons and the close path end in SaveChanges or CancelChanges, and saving raises Save
 * so subscribers can veto it. Outside the designer, OnLoad fits the form to the screen's working
 * area and keeps its minimum width tied to the hosted screen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Practice.Core.Facade;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup
{
	public class RecurrenceProjectTemplateSetupForm : JalsaLiaForm
	{
		#region Fields (6)

		private ScheduleItemSeriesViewModel _model;
		private System.ComponentModel.IContainer components;
		protected ScheduleItemSeriesSetupScreen _scheduleItemSeriesSetupScreen;
		private FlowLayoutPanel _buttonFlowLayoutPanel;
		private Button _cancelButton;
		private Button _okButton;

		#endregion Fields

		#region Constructors (1)

		public RecurrenceProjectTemplateSetupForm()
		{
			InitializeComponent();
		}

		#endregion Constructors

		#region Events (1)

		/// <summary>
		/// Raised only when the screen reports no errors; a handler that sets Cancel keeps the
		/// dialog open and the model dirty.
		/// </summary>
		[System.ComponentModel.Category("Action")]
		public event CancelEventHandler Save;

		#endregion Events

		#region Methods (11)

		// Public Methods (2) 

		public void SetDataBinding([NotNull] ScheduleItemSeriesViewModel model)
		{
			// Unhooking the previous model stops it from changing IsDirty after a rebind.
			if (_model != null)
				_model.PropertyChanged -= ScheduleItemSeriesSetupScreen_PropertyChanged;
			_model = model;
			_scheduleItemSeriesSetupScreen.SetDataBinding(_model);
			_model.PropertyChanged += ScheduleItemSeriesSetupScreen_PropertyChanged;
		}

		/// <summary>
		/// Perform localization of all GUI elements that have translation provisions
		/// </summary>
		public override void PerformTranslation()
		{
			base.PerformTranslation();

			_cancelButton.Text = ControlStrings.Dialog_Cancel_Button;
			_okButton.Text = ControlStrings.Dialog_OK_Button;
			this.Text = SetupStrings.RecurrenceSetupForm_RecurrenceFormTitle;
		}

		// Protected Methods (4) 

		private void ScheduleItemSeriesSetupScreen_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Copies the model's flag on any property change, whichever property it was.
			IsDirty = _model.IsDirty;
		}

		protected override void OnLoad(EventArgs e)
		{
			if (!ZenlelixEnvironment.InVisualStudio)
			{
				// Fit form dimensions to the screen...
				_scheduleItemSeriesSetupScreen.AutoScrollMinSize = new Size(AutoScrollMinSize.Width, ClientSize.Height - _buttonFlowLayoutPanel.Height);
			}

			base.OnLoad(e);

			if (!ZenlelixEnvironment.InVisualStudio)
			{
				// Fit form dimensions to the screen...
				AcceptButton = _okButton;
				CancelButton = _cancelButton;

				Rectangle screen = Screen.FromControl(this).WorkingArea;
				// Example: with Bottom at 900 and a working-area bottom of 800, delta is 100, so
				// the form moves up 100 but never above the area's top, and its height is clamped
				// if it is still too tall.
				int delta = Bottom - screen.Bottom;
				if (delta > 0)
				{
					Top = Math.Max(screen.Top, Top - delta);
					if (Height > screen.Height)
						Height = screen.Height;
				}

				UpdateMinWidth();
				// Removing before adding leaves a single subscription if OnLoad runs again.
				_scheduleItemSeriesSetupScreen.SizeChanged -= _scheduleItemSeriesSetupScreen_SizeChanged;
				_scheduleItemSeriesSetupScreen.SizeChanged += _scheduleItemSeriesSetupScreen_SizeChanged;
			}
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);

			if (!e.Cancel)
			{
				Validate(); // Move binding content updates and errors resolutions to the current controls.
				if (_model.IsDirty)
				{
					// Yes keeps the form open when the save fails or is vetoed; No discards the
					// changes; Cancel or dismissing the box keeps the form open.
					switch (MessageBox.Show(this, SetupStrings.RecurrenceProjectTemplateSetupForm_DoYouWantToSaveChangesPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
					{
						case DialogResult.Yes:
							e.Cancel = !SaveChanges();
							break;
						case DialogResult.No:
							CancelChanges();
							break;
						default:
							e.Cancel = true;
							break;
					}
				}
				else if (DialogResult != DialogResult.OK)
				{
					// A clean form closed by anything but a successful save reports Cancel.
					CancelChanges();
				}
			}
		}

		// Private Methods (5) 

		private void CancelChanges()
		{
			DialogResult = DialogResult.Cancel;
			_model.IsDirty = false;
		}

		private bool SaveChanges()
		{
			// With errors present, Save is never raised and control falls through to refresh the
			// errors.
			if (!_scheduleItemSeriesSetupScreen.HasErrors)
			{
				// Here, external validators and 
				//  data object targets are allowed
				//  to cancel the movement...
				var e = new CancelEventArgs();
				var handler = Save;
				if (handler != null)
					handler(this, e);

				if (!e.Cancel)
				{
					DialogResult = DialogResult.OK;
					_model.IsDirty = false;
					return true;
				}
			}

			_scheduleItemSeriesSetupScreen.RefreshErrors();

			return false;
		}

		private void UpdateMinWidth()
		{
			// Size minus ClientSize is the border and title width, so the client area can always
			// hold the screen's minimum width; the minimum height is kept.
			MinimumSize = new Size(_scheduleItemSeriesSetupScreen.MinimumSize.Width + Size.Width - ClientSize.Width, MinimumSize.Height);
		}

		void _scheduleItemSeriesSetupScreen_SizeChanged(object sender, EventArgs e)
		{
			UpdateMinWidth();
		}

		private void _scheduleItemSeriesSetupScreen_CancelButtonClick(object sender, EventArgs e)
		{
			// Setting DialogResult closes a modal dialog, and because IsDirty is cleared the close
			// path does not prompt.
			CancelChanges();
		}

		private void _scheduleItemSeriesSetupScreen_OkButtonClick(object sender, EventArgs e)
		{
			// On success DialogResult becomes OK, which closes a modal dialog without a prompt; on
			// failure the form stays open with errors shown.
			SaveChanges();
		}

		#endregion Methods

		#region Overrides

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._scheduleItemSeriesSetupScreen = new ScheduleItemSeriesSetupScreen();
			this._buttonFlowLayoutPanel = new FlowLayoutPanel();
			this._cancelButton = new Button();
			this._okButton = new Button();
			this._buttonFlowLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _scheduleItemSeriesSetupScreen
			// 
			this._scheduleItemSeriesSetupScreen.AutoScroll = true;
			this._scheduleItemSeriesSetupScreen.Dock = DockStyle.Fill;
			this._scheduleItemSeriesSetupScreen.HideRecurrence = true;
			this._scheduleItemSeriesSetupScreen.Location = new Point(0, 0);
			this._scheduleItemSeriesSetupScreen.Name = "_scheduleItemSeriesSetupScreen";
			this._scheduleItemSeriesSetupScreen.Size = new Size(616, 579);
			this._scheduleItemSeriesSetupScreen.TabIndex = 0;
			// 
			// _buttonFlowLayoutPanel
			// 
			this._buttonFlowLayoutPanel.AutoSize = true;
			this._buttonFlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this._buttonFlowLayoutPanel.Controls.Add(this._cancelButton);
			this._buttonFlowLayoutPanel.Controls.Add(this._okButton);
			this._buttonFlowLayoutPanel.Dock = DockStyle.Bottom;
			this._buttonFlowLayoutPanel.Location = new Point(0, 579);
			this._buttonFlowLayoutPanel.Margin = new Padding(0);
			this._buttonFlowLayoutPanel.Name = "_buttonFlowLayoutPanel";
			this._buttonFlowLayoutPanel.RightToLeft = RightToLeft.Yes;
			this._buttonFlowLayoutPanel.Size = new Size(616, 29);
			this._buttonFlowLayoutPanel.TabIndex = 7;
			this._buttonFlowLayoutPanel.WrapContents = false;
			// 
			// _cancelButton
			// 
			this._cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this._cancelButton.AutoSize = true;
			this._cancelButton.FlatStyle = FlatStyle.System;
			this._cancelButton.Location = new Point(533, 3);
			this._cancelButton.Margin = new Padding(8, 3, 3, 3);
			this._cancelButton.MinimumSize = new Size(75, 23);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new Size(75, 23);
			this._cancelButton.TabIndex = 5;
			this._cancelButton.Click += _scheduleItemSeriesSetupScreen_CancelButtonClick;
			// 
			// _okButton
			// 
			this._okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this._okButton.AutoSize = true;
			this._okButton.FlatStyle = FlatStyle.System;
			this._okButton.Location = new Point(447, 3);
			this._okButton.Margin = new Padding(8, 3, 0, 3);
			this._okButton.MinimumSize = new Size(75, 23);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new Size(75, 23);
			this._okButton.TabIndex = 4;
			this._okButton.Click += _scheduleItemSeriesSetupScreen_OkButtonClick;
			// 
			// RecurrenceProjectTemplateSetupForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(616, 732);
			this.Controls.Add(this._scheduleItemSeriesSetupScreen);
			this.Controls.Add(this._buttonFlowLayoutPanel);
			this.MinimizeBox = false;
			this.Name = "RecurrenceProjectTemplateSetupForm";
			this.Controls.SetChildIndex(this._buttonFlowLayoutPanel, 0);
			this.Controls.SetChildIndex(this._scheduleItemSeriesSetupScreen, 0);
			this._buttonFlowLayoutPanel.ResumeLayout(false);
			this._buttonFlowLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

	}
}
