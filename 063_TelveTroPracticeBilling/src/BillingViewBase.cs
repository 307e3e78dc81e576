/*
 * Provides the shared base for billing tab views. It raises LoadData when a view is asked to load,
 * and it shows message boxes, a wait cursor, a modal progress dialog and an in-place throbber
 * panel. It also reloads the view when the firm's period end date changes. The progress dialog is
 * reached through a nested proxy that caches its settings and creates a fresh dialog on demand, so
 * callers can hold one IProgressIndicator across several dialog lifetimes. OnLoad sets up the
 * filter and the firm settings subscription, and Dispose removes that subscription.
 */
using System;
using TelveTro.Practice.AppCommon;
using System.Windows.Forms;
using TelveTro.PracticeSchema;
using TelveTro.Common.ProgressDialog;
using Common = TelveTro.Common;
using TelveTro.Common.Controls;
using System.ComponentModel;
using TelveTro.PracticeSchema.Reports;
using TelveTro.Common.Glossary;
using Infragistics.Win.UltraWinGrid;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.Enumerations;
using Microsoft.Practices.CompositeUI.Utility;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Practice.Billing.Models;
using Microsoft.Practices.CompositeUI.Commands;
using TelveTro.Practice.Presentation;
using Microsoft.Practices.CompositeUI.EventBroker;
using TelveTro.Common.Controls.Filters;
using JetBrains.Annotations;

namespace TelveTro.Practice.Billing
{
	public class BillingViewBase : Common.Controls.SmartControls.UserControl.SmartUserControl, IBillingView, Common.Glossary.ITranslator
	{

		public BillingViewBase()
		{
			InitializeComponent();

		}

		/// <summary>
		/// Resets our focus after operations like Fetch are peformed on the view.
		/// </summary>
		public virtual void ResetFocus()
		{
		}

		/// <summary>
		/// Returns null by default; the workitem stores whatever is returned under the view's Name
		/// and passes it back to RestoreState.
		/// </summary>
		public virtual object SaveState()
		{
			return null;
		}

		public virtual void RestoreState(object state)
		{
		}

		/// <summary>
		/// Clears the state of our view.
		/// </summary>
		protected virtual void ClearState()
		{
		}

		#region events
		public event System.EventHandler LoadData;
		#endregion

		#region IBillingView Members

		/// <summary>
		/// Drops the wait cursor and closes any open progress dialog; the workitem calls this when
		/// a tab is deselected or the module is cleaned up.
		/// </summary>
		public virtual void CleanUp()
		{
			IndicateWait(false);
			IndicateProgress(false);
		}

		[NotNullAttribute]
		public TelveTro.Common.ProgressIndicator.IProgressIndicator ProgressIndicator
		{
			get { return _progressIndicatorProxy; }
		}

		public virtual void LoadView()
		{
			OnLoadData(EventArgs.Empty);
		}

		public void ShowInformation(string info)
		{
			System.Windows.Forms.MessageBox.Show(this, info, Common.BrandManager.GetProductName(Common.Formatter.CurrentUICulture),
				System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
		}

		public void ShowError(string error)
		{
			System.Windows.Forms.MessageBox.Show(FindForm(), error, Common.BrandManager.GetProductName(Common.Formatter.CurrentUICulture),
				System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
		}
		public bool Prompt(string question)
		{
			System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(
				this, question, Common.BrandManager.GetProductName(Common.Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			return (result == DialogResult.Yes);
		}

		/// <summary>
		/// The proxy disposes the dialog once ShowDialog returns, so each show uses a newly created
		/// dialog seeded with the cached settings; Close does nothing when no dialog exists.
		/// </summary>
		public void IndicateProgress(bool indicate)
		{
			if (indicate)
				_progressIndicatorProxy.ShowDialog(this);
			else
				_progressIndicatorProxy.Close();
		}

		public void ShowThrobberPanel()
		{
			// The panel is built once, on first show, and attached to the control given to
			// InitializeThrobberParent, or to this view if none was given; a later parent change
			// does not move it. The panel starts at the indicator's size, so the indicator begins
			// centred, and AnchorStyles.None keeps it centred as Dock Fill stretches the panel.
			if (_progressPanel == null)
			{
				_progressIndicator = new Common.ProgressDialog.ProgressIndicator();
				_progressPanel = new Panel { Size = _progressIndicator.Size, Dock = DockStyle.Fill };
				_progressIndicator.Anchor = AnchorStyles.None;
				_progressPanel.Controls.Add(_progressIndicator);

				Control parentControl = _thobberParentControl ?? this;
				parentControl.Controls.Add(_progressPanel);
			}
			_progressPanel.BringToFront();
			_progressPanel.Show();
		}

		public void HideThrobberPanel()
		{
			if (_progressPanel != null)
			{
				_progressPanel.Hide();
				Focus();
			}
		}

		public void IndicateWait(bool indicate)
		{
			this.UseWaitCursor = indicate;
		}
		#endregion

		protected virtual void OnLoadData(EventArgs e)
		{
			if (LoadData != null)
				LoadData(this, e);
		}

		protected virtual void InitializeFilter()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			if (disposing)
			{
				if (_progressIndicatorProxy != null)
				{
					_progressIndicatorProxy.Dispose();
				}
				// FirmSettingsChanged is a static event, so without this removal it would keep the
				// disposed view reachable and keep calling its handler.
				FirmSettings.FirmSettingsChanged -= FirmSettings_FirmSettingsChanged;
			}

			base.Dispose(disposing);
		}

		public ApplyFilterEventArgs ApplyFilterEventArgs { get; private set; }

		protected virtual void HandleApplyFilter(object sender, ApplyFilterEventArgs e)
		{
			// The arguments are stored before the reload so handlers of LoadData can read the
			// filter from ApplyFilterEventArgs.
			ApplyFilterEventArgs = e;
			LoadView();
		}

		protected override void OnLoad(EventArgs e)
		{
			if (!DesignMode)
			{
				InitializeFilter();
				// Records the period end date at load so the handler can tell a real period change
				// from other settings changes.
				_currentPeriodEnd = FirmSettings.Instance.PeriodEndDate;
				FirmSettings.FirmSettingsChanged += FirmSettings_FirmSettingsChanged;
			}
			base.OnLoad(e);
		}

		protected void InitializeThrobberParent(Control parentControl)
		{
			_thobberParentControl = parentControl;
		}

		private void FirmSettings_FirmSettingsChanged(object sender, EventArgs e)
		{
			// The stored date is updated before the role and visibility checks, so a change seen
			// while the view is hidden or the user lacks the billing role is not replayed later.
			if (_currentPeriodEnd.Equals(FirmSettings.Instance.PeriodEndDate))
				return;

			_currentPeriodEnd = FirmSettings.Instance.PeriodEndDate;
			if (!ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_Billing_Bill))
				return;

			if (!Visible)
				return;

			LoadView();
		}

		public virtual void PerformTranslation()
		{
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// BillingViewBase
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "BillingViewBase";
			this.ResumeLayout(false);
		}

		#endregion

		#region private members

		private DateTime _currentPeriodEnd;
		private Control _thobberParentControl;
		private Panel _progressPanel;
		private Common.ProgressDialog.ProgressIndicator _progressIndicator;
		private System.ComponentModel.IContainer components;
		private readonly ProgressIndicatorProxy _progressIndicatorProxy = new ProgressIndicatorProxy();

		#endregion

		#region nested classes

		private class ProgressIndicatorProxy : Component, TelveTro.Common.ProgressIndicator.IProgressIndicator
		{

			#region IProgressIndicator Members

			/// <summary>
			/// Each setter writes both the live dialog and a cached field, and the cache seeds the
			/// next dialog that the ProgressIndicator property creates; PercentComplete has no
			/// cache and is not carried over.
			/// </summary>
			public bool AllowCancel
			{
				get { return ProgressIndicator.AllowCancel; }
				set
				{
					ProgressIndicator.AllowCancel = _allowCancel = value;
				}
			}

			/// <summary>
			/// Subscribers attach to the proxy rather than to a dialog, so they keep receiving
			/// cancellations after the dialog is replaced; ProgressIndicator_Canceled forwards each
			/// dialog's Canceled here.
			/// </summary>
			public event EventHandler Canceled;

			public bool ImmediateUpdating
			{
				get { return ProgressIndicator.ImmediateUpdating; }
				set
				{
					ProgressIndicator.ImmediateUpdating = _immediateUpdating = value;
				}
			}

			public int PercentComplete
			{
				get { return ProgressIndicator.PercentComplete; }
				set { ProgressIndicator.PercentComplete = value; }
			}

			public void PerformCancel()
			{
				ProgressIndicator.PerformCancel();
			}

			public string StatusMessage
			{
				get { return ProgressIndicator.StatusMessage; }
				set
				{
					ProgressIndicator.StatusMessage = _statusMessage = value;
				}
			}

			public void UpdateProgress(object sender, ProgressChangedEventArgs e)
			{
				ProgressIndicator.UpdateProgress(sender, e);
			}

			public void UpdateProgress(object sender, Common.ProgressIndicator.ProgressIndicatorChangedEventArgs e)
			{
				ProgressIndicator.UpdateProgress(sender, e);
			}

			public void ShowDialog(IWin32Window owner)
			{
				ProgressIndicator.ShowDialog(owner);
				DisposeProgressIndicator();
			}

			public void Close()
			{
				if (_progressIndicator != null)
				{
					_progressIndicator.Close();
				}
			}

			#endregion

			protected virtual void OnCanceled(EventArgs e)
			{
				if (Canceled != null)
					Canceled(this, e);
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					DisposeProgressIndicator();
				}
				base.Dispose(disposing);
			}

			/// <summary>
			/// Creates the dialog lazily, so any call through this property builds a new dialog
			/// when the previous one was disposed, even a plain read of AllowCancel.
			/// </summary>
			private ProgressIndicatorDialog ProgressIndicator
			{
				get
				{
					if (_progressIndicator == null)
					{
						_progressIndicator = new ProgressIndicatorDialog(null)
						{
							StatusMessage = _statusMessage,
							AllowCancel = _allowCancel,
							ImmediateUpdating = _immediateUpdating,
						};
						_progressIndicator.Canceled += ProgressIndicator_Canceled;
					}
					return _progressIndicator;
				}
			}

			/// <summary>
			/// Canceled is unhooked before disposal, and clearing the field lets the next access
			/// create a new dialog.
			/// </summary>
			private void DisposeProgressIndicator()
			{
				if (_progressIndicator == null)
				{
					return;
				}
				_progressIndicator.Hide();
				_progressIndicator.Canceled -= ProgressIndicator_Canceled;
				_progressIndicator.Dispose();
				_progressIndicator = null;
			}

			private void ProgressIndicator_Canceled(object sender, EventArgs e)
			{
				OnCanceled(e);
			}

			#region private members

			private ProgressIndicatorDialog _progressIndicator;
			private string _statusMessage = string.Empty;
			private bool _allowCancel;
			private bool _immediateUpdating;

			#endregion
		}

		#endregion

	}

}
