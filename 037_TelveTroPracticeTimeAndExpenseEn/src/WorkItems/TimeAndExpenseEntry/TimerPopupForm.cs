/*
 * A small top-most popup, with magenta as its transparency key, that shows one sheet entry's
 * client, its running elapsed time and a start/stop image button, plus a button that swaps to
 * TimerPopupDetailForm. The constructor subscribes to ActiveTimerManager and glossary events, and
 * Dispose unsubscribes from the same five. The current entry is a DataRow from TimerPopupFacade.
 * RefreshData reloads the facade and reselects the entry by key, falling back to the entry with
 * the latest activated timer. A WinForms timer redraws the fields while the form is visible. Timer
 * events arriving on other threads are re-posted with BeginInvoke, and _activeTimersModified
 * suppresses field updates until a pending reset finishes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using TelveTro.Common;
using TelveTro.Practice.Core.Facade;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Glossary;
using static TelveTro.Common.ResourceLoader;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Images;
using TelveTro.Practice.Presentation.ActiveTimers;
using Infragistics.Win.UltraWinEditors;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
	public class TimerPopupForm : IrregularForm
	{
		private readonly TimerPopupFacade _facade;

		private ScreenContainerPanel _screenContainerPanel;
		private DataRow _currentSheetEntry;
		private ClientSearchTextBox clientDropDownList;
		private UltraTextEditor elapsedTimeUltraTextEditor;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Timer elapsedTimer;

		private Image _timerStartImage;
		private Image _timerStopImage;
		private UltraPictureBox startStopUltraButton;
		private UltraPictureBox maximizeUltraButton;
		private Image _maximizeImage;

		private bool _togglingDetailView = false;
		private bool _activeTimersModified = false;

		/// <summary>
		/// The detail form is created up front; ToggleDetailView replaces it if it has been
		/// disposed.
		/// </summary>
		private TimerPopupDetailForm detailPopup = new TimerPopupDetailForm();

		public TimerPopupForm()
			: base()
		{
			InitializeComponent();

			ActiveTimerManager.Instance.TimerStarted += ActiveTimersModified;
			ActiveTimerManager.Instance.TimerStopped += ActiveTimerStopped;
			ActiveTimerManager.Instance.TimerActionFailed += Instance_TimerActionFailed;
			ActiveTimerManager.Instance.TimerFormPrompted += Instance_TimerFormPrompted;
			GlossaryTerms.Instance.GlossaryTermsChanged += Instance_GlossaryTermsChanged;
			
			if (startStopUltraButton.Image != _timerStopImage)
			{
				startStopUltraButton.Image = _timerStartImage;
			}

			_facade = new TimerPopupFacade();
			_facade.Initialize();

			RefreshData();
			// A key of -1 makes the setter pick the entry with the latest activated timer.
			CurrentSheetEntryKey = -1;

			elapsedTimer.Start();
			// The scale factor is form size over image size, so the new bitmap ends up the size of
			// the form.
			BackgroundImage = ResizeImage(BackgroundImage, new SizeF((float)Width / BackgroundImage.Width, (float)Height / BackgroundImage.Height));
			LoadImages();
		}

		private void Instance_GlossaryTermsChanged(object sender, GlossaryTermsChangedEventArgs e)
		{
			PerformTranslation();
		}

		/// <summary>
		/// Returns the same instance at a factor of exactly 1; otherwise draws a new
		/// nearest-neighbour bitmap whose size is truncated to int. For example, 100x10 scaled by
		/// 3.15x2.3 gives 315x23.
		/// </summary>
		private static Image ResizeImage(Image img, SizeF factor)
		{
			if (factor.Width == 1f && factor.Height == 1f)
				return img;

			var originalWidth = img.Width;
			var originalHeight = img.Height;

			var destWidth = (int)(originalWidth * factor.Width);
			var destHeight = (int)(originalHeight * factor.Height);

			var newImage = new Bitmap(destWidth, destHeight);
			var newGraphics = Graphics.FromImage(newImage);
			newGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;

			newGraphics.DrawImage(img, 0, 0, destWidth, destHeight);
			newGraphics.Dispose();

			return newImage;
		}

		private void LoadImages()
		{
			_timerStartImage = Loader.LoadImage("TimerStart2", ImageTypes.Bmp);
			_timerStopImage = Loader.LoadImage("TimerStop2", ImageTypes.Bmp);
			_maximizeImage = Loader.LoadImage("winMax", ImageTypes.Bmp);

			maximizeUltraButton.Image = _maximizeImage;
		}

		public ScreenContainerPanel ScreenContainerPanel
		{
			get { return _screenContainerPanel; }
			set { _screenContainerPanel = value; }
		}

		/// <summary>
		/// Gives -1 when there is no current row or the row has been detached from its table.
		/// </summary>
		public int CurrentSheetEntryKey
		{
			get
			{
				if (_currentSheetEntry != null && _currentSheetEntry.RowState != DataRowState.Detached)
					return (int)_currentSheetEntry["sheet_entry_KEY"];

				return -1;
			}
			set
			{
				// A negative key, or a key the facade cannot find, falls back to the entry with
				// the latest activated timer, which may itself be null.
				DataRow sheetEntry = value >= 0 ? _facade.GetSheetEntry(value) : null;

				if (sheetEntry == null)
					_currentSheetEntry = _facade.GetSheetEntryWithLatestActivatedTimer();
				else
					_currentSheetEntry = sheetEntry;
			}
		}

		public void RefreshData()
		{
			// The key is captured before the refresh so the same entry can be looked up again
			// afterwards. The row is cleared first so nothing reads it mid-refresh.
			int sheetEntryKey = CurrentSheetEntryKey;

			_currentSheetEntry = null;
			_facade.Refresh(false);

			CurrentSheetEntryKey = sheetEntryKey;
		}

		public void ShowMiniView()
		{
			// An open detail view is closed first; the method then returns early if either form is
			// still visible.
			if (detailPopup.Visible)
				ToggleDetailView();

			if (Visible || detailPopup.Visible)
				return;

			// The tick is paused so it cannot draw from a row that is being reloaded.
			elapsedTimer.Stop();

			RefreshData();
			UpdateFormFields();

			elapsedTimer.Start();
			Show();
		}

		public void CloseDetailView()
		{
			detailPopup.Close();
		}

		public void ToggleDetailView()
		{
			// Re-entrancy guard: a call made while a toggle is in progress is ignored.
			if (_togglingDetailView)
				return;

			_togglingDetailView = true;

			if (detailPopup == null || detailPopup.IsDisposed)
				detailPopup = new TimerPopupDetailForm();

			if (!detailPopup.Visible)
			{
				detailPopup.DataFacade = _facade;
				detailPopup.TimerPopup = this;

				// Note: On ocassion, BeingInvoke call made on the UI thread will block until the call is released (for as long as 30 seconds)
				// This has been observed by using the active timers with more than one client. Activating a timer for one of the clients
				// worked, and then activating the timer for the other one resulted in a 30 second delay. Use the Handle call to force creation
				// of handle such that BeginInvoke won't be blocked asking for a handle that if created would block.
				_ = Handle;

				// Showing the detail form is posted to the message loop, and this mini view hides
				// itself.
				BeginInvoke(new Action(detailPopup.Show));
				Hide();
			}
			else
				detailPopup.Close();

			_togglingDetailView = false;
		}

		private void elapsedTimer_Tick(object sender, EventArgs e)
		{
			if (Visible)
				UpdateFormFields();
		}

		private void startstopUltraButton_Click(object sender, EventArgs e)
		{
			// Three cases: with no entry, a timer is started on a new entry (-1); with an entry
			// but no timer, a timer is started on that entry; otherwise the running timer is
			// stopped. The client is passed when one is selected.
			if (_currentSheetEntry == null) // if no sheet entry, start a new one with the timer
			{
				if (clientDropDownList.Key is int)
					ActiveTimerManager.Instance.StartTimer(-1, this, "client_KEY", clientDropDownList.Key);
				else
					ActiveTimerManager.Instance.StartTimer(-1, this);

				startStopUltraButton.Image = _timerStopImage;
			}
			else if (_currentSheetEntry["timer_KEY"].Equals(DBNull.Value)) // timer doesn't exist, start a new one
			{
				if (clientDropDownList.Key is int)
					ActiveTimerManager.Instance.StartTimer((int)_currentSheetEntry["sheet_entry_KEY"], this, "client_KEY", (int)clientDropDownList.Key);
				else
					ActiveTimerManager.Instance.StartTimer((int)_currentSheetEntry["sheet_entry_KEY"], this);

				startStopUltraButton.Image = _timerStopImage;
			}
			else // timer exists, stop it
			{
				ActiveTimerManager.Instance.StopTimer((int)_currentSheetEntry["timer_KEY"], this);
				startStopUltraButton.Image = _timerStartImage;
			}

			// Reloads so the row reflects the timer_KEY change made by the manager.
			RefreshData();
		}

		private void maximizeUltraButton_Click(object sender, EventArgs e)
		{
			ToggleDetailView();
		}

		private void clientDropDownList_ValueChanged(object sender, EventArgs e)
		{
			// The change is written and saved through the facade only when an entry is loaded and
			// an int client key is chosen.
			if (_currentSheetEntry != null && clientDropDownList.Key is int)
			{
				_currentSheetEntry["client_KEY"] = clientDropDownList.Key;
				_facade.Update();

				RefreshData();
			}
		}

		private void ActiveTimersModified(object sender, ActiveTimerEventArgs e)
		{
			// The flag is set before the thread check, so ticks that arrive before the marshalled
			// call runs skip UpdateFormFields.
			_activeTimersModified = true;

			if (InvokeRequired)
			{
				BeginInvoke(new EventHandler<ActiveTimerEventArgs>(ActiveTimersModified), sender, e);

				return;
			}

			// reset contents
			elapsedTimer.Stop();

			RefreshData();
			// Switches the view to the entry named in the event.
			CurrentSheetEntryKey = e.SheetEntryKey;
			UpdateFormFields();

			elapsedTimer.Start();
			_activeTimersModified = false;
		}

		private void ActiveTimerStopped(object sender, ActiveTimerEventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new EventHandler<ActiveTimerEventArgs>(ActiveTimerStopped), sender, e);

				return;
			}

			// Stops begun by this form already refreshed through the click handler.
			if (e.InitialSender == this)
				return;

			// Refreshes only when the stopped timer belongs to the entry on display.
			if (Visible && CurrentSheetEntryKey == e.SheetEntryKey)
			{
				RefreshData();
				UpdateFormFields();
			}
		}

		private void UpdateFormFields()
		{
			if (_activeTimersModified)
				return;

			string timeSeparator = Formatter.CurrentCulture.DateTimeFormat.TimeSeparator;

			// Needs a live row with a client_KEY column; otherwise the form is blanked.
			if (_currentSheetEntry != null && _currentSheetEntry.RowState != DataRowState.Detached && _currentSheetEntry.Table.Columns.Contains("client_KEY")) // if a sheet entry has been selected
			{
				try
				{
					// The handler is detached while Key is set in code, so the assignment is not
					// saved back as a user change.
					clientDropDownList.ValueChanged -= clientDropDownList_ValueChanged;
					clientDropDownList.Key = _currentSheetEntry["client_KEY"];
					clientDropDownList.ValueChanged += clientDropDownList_ValueChanged;

					elapsedTimeUltraTextEditor.Text = _facade.CalcElapsedTimeString(_currentSheetEntry, DateTime.UtcNow, false);

					if (_currentSheetEntry.IsNull("timer_KEY"))
						startStopUltraButton.Image = _timerStartImage;
					else
						startStopUltraButton.Image = _timerStopImage;
				}
				catch (IndexOutOfRangeException)
				{
					// On IndexOutOfRangeException the controls are left as they were.
					return;
				}
			}
			else // blank out the form
			{
				// Invariant culture fixes the digits and the separator follows the current
				// culture; with ":" this gives "00:00:00".
				elapsedTimeUltraTextEditor.Text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:00}" + timeSeparator + "{1:00}" + timeSeparator + "{2:00}", 0, 0, 0);
				startStopUltraButton.Image = _timerStartImage;
			}
		}

		private void Instance_TimerActionFailed(object sender, ActiveTimerFailedEventArgs e)
		{
			// Shows a message only for failures started by this form, its detail popup, or no
			// sender.
			if (e.InitialSender == null || e.InitialSender == this || e.InitialSender == detailPopup)
				System.Windows.Forms.MessageBox.Show(GlossaryTerms.Instance.Translate(e.ReasonFailed), BrandManager.GetProductName(Formatter.CurrentUICulture));
		}

		private void Instance_TimerFormPrompted(object sender, ActiveTimerEventArgs e)
		{
			RefreshData();

			if (e.ShowMiniView)
				ShowMiniView();
			else if (!detailPopup.Visible)
				ToggleDetailView();

			// The entry is selected last, after the refresh and any view switch.
			CurrentSheetEntryKey = e.SheetEntryKey;
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// The base runs first so a handler can cancel; the detail view is closed only if
			// closing goes ahead.
			base.OnClosing(e);

			if (e.Cancel)
				return;

			if (detailPopup.Visible)
				detailPopup.Close();
		}

		public override void PerformTranslation()
		{
			base.PerformTranslation();
			clientDropDownList.PerformTranslation();
			Text = Strings.TimerPopupForm_TimerTitle.Format(BrandManager.GetProductName(Formatter.CurrentUICulture)); 
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();

				// Detaches from the singleton events so the disposed form is no longer called by
				// them.
				ActiveTimerManager.Instance.TimerStarted -= ActiveTimersModified;
				ActiveTimerManager.Instance.TimerStopped -= ActiveTimerStopped;
				ActiveTimerManager.Instance.TimerActionFailed -= Instance_TimerActionFailed;
				ActiveTimerManager.Instance.TimerFormPrompted -= Instance_TimerFormPrompted;
				GlossaryTerms.Instance.GlossaryTermsChanged -= Instance_GlossaryTermsChanged;
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimerPopupForm));
			this.clientDropDownList = new TelveTro.Practice.Controls.Grid.ClientSearchTextBox();
			this.elapsedTimeUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.elapsedTimer = new System.Windows.Forms.Timer(this.components);
			this.startStopUltraButton = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
			this.maximizeUltraButton = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
			((System.ComponentModel.ISupportInitialize)(this.clientDropDownList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.elapsedTimeUltraTextEditor)).BeginInit();
			this.SuspendLayout();
			// 
			// clientDropDownList
			// 
			this.clientDropDownList.FilterActiveOnly = true;
			this.clientDropDownList.FilterByNotLeft = false;
			this.clientDropDownList.Location = new System.Drawing.Point(51, 1);
			this.clientDropDownList.Name = "clientDropDownList";
			this.clientDropDownList.Size = new System.Drawing.Size(104, 21);
			this.clientDropDownList.TabIndex = 0;
			// 
			// elapsedTimeUltraTextEditor
			// 
			this.elapsedTimeUltraTextEditor.Location = new System.Drawing.Point(159, 1);
			this.elapsedTimeUltraTextEditor.Name = "elapsedTimeUltraTextEditor";
			this.elapsedTimeUltraTextEditor.Size = new System.Drawing.Size(93, 21);
			this.elapsedTimeUltraTextEditor.TabIndex = 4;
			// 
			// elapsedTimer
			// 
			this.elapsedTimer.Tick += new System.EventHandler(this.elapsedTimer_Tick);
			// 
			// startStopUltraButton
			// 
			this.startStopUltraButton.BackColor = System.Drawing.Color.Transparent;
			this.startStopUltraButton.BorderShadowColor = System.Drawing.Color.Empty;
			this.startStopUltraButton.Location = new System.Drawing.Point(258, 2);
			this.startStopUltraButton.Name = "startStopUltraButton";
			this.startStopUltraButton.Size = new System.Drawing.Size(21, 20);
			this.startStopUltraButton.TabIndex = 5;
			this.startStopUltraButton.Click += new System.EventHandler(this.startstopUltraButton_Click);
			// 
			// maximizeUltraButton
			// 
			this.maximizeUltraButton.BackColor = System.Drawing.Color.Transparent;
			this.maximizeUltraButton.BorderShadowColor = System.Drawing.Color.Empty;
			this.maximizeUltraButton.Location = new System.Drawing.Point(283, 1);
			this.maximizeUltraButton.Name = "maximizeUltraButton";
			this.maximizeUltraButton.Size = new System.Drawing.Size(19, 22);
			this.maximizeUltraButton.TabIndex = 6;
			this.maximizeUltraButton.Click += new System.EventHandler(this.maximizeUltraButton_Click);
			// 
			// TimerPopupForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Magenta;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.ClientSize = new System.Drawing.Size(315, 23);
			this.Controls.Add(this.maximizeUltraButton);
			this.Controls.Add(this.startStopUltraButton);
			this.Controls.Add(this.elapsedTimeUltraTextEditor);
			this.Controls.Add(this.clientDropDownList);
			this.Name = "TimerPopupForm";
			this.TopMost = true;
			this.TransparencyKey = System.Drawing.Color.Magenta;
			this.Controls.SetChildIndex(this.clientDropDownList, 0);
			this.Controls.SetChildIndex(this.elapsedTimeUltraTextEditor, 0);
			this.Controls.SetChildIndex(this.startStopUltraButton, 0);
			this.Controls.SetChildIndex(this.maximizeUltraButton, 0);
			((System.ComponentModel.ISupportInitialize)(this.clientDropDownList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.elapsedTimeUltraTextEditor)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
