/*
 * Places one ProgressIndicator docked to fill a dialog with no control box. Each property and
 * UpdateProgress overload forwards straight to the indicator. The indicator's Canceled is raised
 * again with the dialog as sender, so callers subscribe to the dialog only.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.ProgressIndicator;

namespace TelveTro.Common.ProgressDialog
{
	/// <summary>
	/// A small fixed dialog around a ProgressIndicator, captioned with the given text (none for null).
	/// Its Cancel button raises Canceled; the dialog stays open until its owner closes it.
	/// </summary>
	public class ProgressIndicatorDialog : Form, IProgressIndicator
	{
		private readonly ProgressIndicator _indicator = new ProgressIndicator();

		public ProgressIndicatorDialog() : this(null)
		{
		}

		public ProgressIndicatorDialog(string caption)
		{
			Text = caption ?? string.Empty;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			// Without a control box there is no title-bar close button, so only code closes the
			// dialog.
			ControlBox = false;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			// The client area takes the indicator's own size (360×96) before the indicator is set
			// to fill it.
			ClientSize = _indicator.Size;
			_indicator.Dock = DockStyle.Fill;
			// Raised again through OnCanceled, so subclasses can override it to react to Cancel.
			_indicator.Canceled += (s, e) => OnCanceled(e);
			Controls.Add(_indicator);
		}

		public event EventHandler Canceled;

		[DefaultValue(-1)]
		public int PercentComplete
		{
			get { return _indicator.PercentComplete; }
			set { _indicator.PercentComplete = value; }
		}

		public string StatusMessage
		{
			get { return _indicator.StatusMessage; }
			set { _indicator.StatusMessage = value; }
		}

		[DefaultValue(false)]
		public bool AllowCancel
		{
			get { return _indicator.AllowCancel; }
			set { _indicator.AllowCancel = value; }
		}

		[DefaultValue(false)]
		public bool ImmediateUpdating
		{
			get { return _indicator.ImmediateUpdating; }
			set { _indicator.ImmediateUpdating = value; }
		}

		public void UpdateProgress(object sender, ProgressIndicatorChangedEventArgs e)
		{
			_indicator.UpdateProgress(sender, e);
		}

		public void UpdateProgress(object sender, ProgressChangedEventArgs e)
		{
			_indicator.UpdateProgress(sender, e);
		}

		public void PerformCancel()
		{
			_indicator.PerformCancel();
		}

		protected virtual void OnCanceled(EventArgs e)
		{
			Canceled?.Invoke(this, e);
		}
	}
}
