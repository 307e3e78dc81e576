/*
 * Shows a throbber, a status text, a progress bar and a Cancel button that starts hidden.
 * PercentComplete and StatusMessage are stored in fields, and every change goes through
 * DisplayChanged. DisplayChanged repaints at once when ImmediateUpdating is on or a second has
 * passed since the last refresh. Otherwise it starts a one-second timer whose tick shows the
 * newest values, so a burst of reports costs one repaint. A negative percent shows a marquee, and
 * values above 100 are capped. Clicking Cancel switches the button to its canceling state, then
 * raises Canceled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.ProgressIndicator;

namespace TelveTro.Common.ProgressDialog
{
	/// <summary>
	/// Shows a throbber, a status message, a progress bar (marquee while PercentComplete is below 0)
	/// and an optional Cancel button. Unless ImmediateUpdating, shown values refresh at most once a second.
	/// </summary>
	public class ProgressIndicator : UserControl, IProgressIndicator
	{
		private readonly Throbber _throbber = new Throbber();
		private readonly Label _statusLabel = new Label();
		private readonly ProgressBar _progressBar = new ProgressBar();
		private readonly Button _cancelButton = new Button();
		/// <summary>
		/// This is the Windows Forms timer, so ticks run on the UI thread. Its one-second interval
		/// matches the throttle in DisplayChanged.
		/// </summary>
		private readonly Timer _refreshTimer = new Timer { Interval = 1000 };
		/// <summary>
		/// -1 keeps the bar in marquee mode until the first report.
		/// </summary>
		private int _percentComplete = -1;
		private string _statusMessage;
		/// <summary>
		/// MinValue makes the first change paint immediately.
		/// </summary>
		private DateTime _lastRefresh = DateTime.MinValue;

		public ProgressIndicator()
		{
			_statusMessage = CommonStrings.ProgressIndicatorDialog_DefaultMessage(Formatter.CurrentUICulture);
			Size = new Size(360, 96);
			_throbber.Location = new Point(8, 8);
			_statusLabel.SetBounds(46, 8, 306, 30);
			_progressBar.SetBounds(8, 46, 344, 16);
			_cancelButton.SetBounds(277, 68, 75, 23);
			_cancelButton.Text = CommonStrings.ProgressIndicator_CancelButtonText(Formatter.CurrentUICulture);
			_cancelButton.Visible = false;
			// The button is disabled before Canceled is raised, so later clicks cannot raise it
			// again.
			_cancelButton.Click += (s, e) => { PerformCancel(); OnCanceled(EventArgs.Empty); };
			_refreshTimer.Tick += (s, e) => RefreshDisplay();
			Controls.AddRange(new Control[] { _throbber, _statusLabel, _progressBar, _cancelButton });
			// Paints the starting state: a marquee bar and the default message.
			RefreshDisplay();
		}

		public event EventHandler Canceled;

		[DefaultValue(-1)]
		public int PercentComplete
		{
			get { return _percentComplete; }
			set { _percentComplete = value; DisplayChanged(); }
		}

		public string StatusMessage
		{
			get { return _statusMessage; }
			set { _statusMessage = value ?? string.Empty; DisplayChanged(); }
		}

		[DefaultValue(false)]
		public bool AllowCancel
		{
			get { return _cancelButton.Visible; }
			set { _cancelButton.Visible = value; }
		}

		[DefaultValue(false)]
		public bool ImmediateUpdating { get; set; }

		public void UpdateProgress(object sender, ProgressIndicatorChangedEventArgs e)
		{
			// The percent goes straight into the field, so the StatusMessage setter alone calls
			// DisplayChanged, once; a null message becomes empty.
			_percentComplete = e.PercentComplete;
			StatusMessage = e.StatusMessage;
		}

		public void UpdateProgress(object sender, ProgressChangedEventArgs e)
		{
			_percentComplete = e.ProgressPercentage;
			// A UserState that is not a string keeps the previous message.
			if (e.UserState is string message) _statusMessage = message;
			DisplayChanged();
		}

		/// <summary>
		/// Shows the canceling state without raising Canceled.
		/// </summary>
		public void PerformCancel()
		{
			_cancelButton.Enabled = false;
			_cancelButton.Text = CommonStrings.ProgressIndicator_CancelingButtonText(Formatter.CurrentUICulture);
		}

		protected virtual void OnCanceled(EventArgs e)
		{
			Canceled?.Invoke(this, e);
		}

		private void DisplayChanged()
		{
			// Example: a change 0.3 seconds after the last refresh starts the timer, and within a
			// second the tick paints the latest values. Starting an already running timer does not
			// restart it, so further reports cannot postpone that paint.
			if (ImmediateUpdating || DateTime.Now - _lastRefresh >= TimeSpan.FromSeconds(1))
				RefreshDisplay();
			else
				_refreshTimer.Start();
		}

		private void RefreshDisplay()
		{
			_refreshTimer.Stop();
			_lastRefresh = DateTime.Now;
			_statusLabel.Text = _statusMessage;
			if (_percentComplete < 0)
			{
				_progressBar.Style = ProgressBarStyle.Marquee;
			}
			else
			{
				_progressBar.Style = ProgressBarStyle.Continuous;
				// Example: 120 shows as 100; negative values never reach here.
				_progressBar.Value = Math.Min(100, _percentComplete);
			}
			// Update paints synchronously, so the new values appear even while the UI thread stays
			// busy.
			if (ImmediateUpdating) Update();
		}

		protected override void Dispose(bool disposing)
		{
			// The timer is not in Controls, so it has to be disposed here.
			if (disposing) _refreshTimer.Dispose();
			base.Dispose(disposing);
		}
	}
}
