/*
 * A deck workspace that, whenever a control is added, walks its controls and sets plain user
 * controls and panels to a transparent back color. It then gives a lone child a theme-dependent
 * system color, which is refreshed when the XP theme changes. When ResizeToChildControl is set,
 * the workspace copies the shown smart part's size and follows its later resizes through a
 * SizeChanged handler. That handler is moved from the old active part to the new one on each show
 * and removed on dispose. Activating a different part hides the previous one, and F1 help is
 * routed to the active work item.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Infragistics.Win;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.WinForms;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.Controls.SetupView.AddEditDeleteControl;
using TelveTro.Common.Controls.SetupView.EnterCancelControl;
using TelveTro.Common.Controls.SetupView.SearchFilterControl;
using TelveTro.Common.Controls.SetupView.SearchResultsControl;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Services;

namespace TelveTro.Common.Controls.CommonShell
{
	public class CommonDeckWorkspace : DeckWorkspace
	{
		/// <summary>
		/// Holds the injected activation service only when it is the cancelable kind; any other
		/// implementation leaves this null, and help requests then reach no work item.
		/// </summary>
		private CancelableWorkItemActivationService _workItemActivationService;
		/// <summary>
		/// Guards Dispose so the event unhooking and base disposal run once even when Dispose is
		/// called repeatedly.
		/// </summary>
		private bool _disposed;

		/// <summary>
		/// Static, so it affects every workspace created afterwards; the constructor checks it only
		/// once, so it must be set before construction to skip the theme subscription.
		/// </summary>
		public static bool SkipChangingFirstControlsBackColor { get; set; }

		public CommonDeckWorkspace()
		{
			//Don't change for some designers
			if (!SkipChangingFirstControlsBackColor)
			{
				// Subscribes to a static event, which keeps this workspace reachable until Dispose
				// unsubscribes it.
				XPThemes.ThemeChanged += XPThemes_ThemeChanged;
			}

			ControlAdded += CommonDeckWorkspace_ControlAdded;
		}

		/// <summary>
		/// When true, OnShow sizes the workspace to the shown part: a 400x300 part makes the
		/// workspace 400x300, and later resizes of that part are followed.
		/// </summary>
		[DefaultValue(false)]
		public bool ResizeToChildControl { get; set; }

		[ServiceDependency]
		public IWorkItemActivationService WorkItemActivationService
		{
			set
			{
				_workItemActivationService = value as CancelableWorkItemActivationService;
			}
		}

		/// <summary>
		/// Getting returns the active smart part. Setting null does nothing, a part not yet in
		/// SmartParts is shown (added), and a part already present is only activated. The value
		/// must be a Control or the cast throws.
		/// </summary>
		public object CurrentSmartPart
		{
			get
			{
				return ActiveSmartPart;
			}
			set
			{
				if (value != null)
				{
					if (!SmartParts.Contains((Control) value))
					{
						Show(value);
					}
					else
					{
						Activate(value);
					}
				}
			}
		}

		/// <summary>
		/// The size handler is detached from the outgoing part before the base show replaces
		/// ActiveSmartPart, because afterwards the old part can no longer be reached here.
		/// </summary>
		protected override void OnShow(Control smartPart, SmartPartInfo smartPartInfo)
		{
			var oldSmartPart = ActiveSmartPart;
			if (oldSmartPart != null)
			{
				oldSmartPart.SizeChanged -= ActiveSmartPart_SizeChanged;
			}

			if (ResizeToChildControl && smartPart != null)
			{
				// Sized before the base show so the part appears in a workspace that already fits
				// it.
				Size = smartPart.Size;
			}
			base.OnShow(smartPart, smartPartInfo);
			
			if (ResizeToChildControl && smartPart != null)
			{
				// Attached after the base show, so ActiveSmartPart_SizeChanged reads the new part
				// as the active one.
				smartPart.SizeChanged += ActiveSmartPart_SizeChanged;
			}
		}

		/// <summary>
		/// The previous active part is captured before the base call changes it. Hiding it
		/// afterwards leaves only the newly activated part visible, and reactivating the same part
		/// hides nothing.
		/// </summary>
		protected override void OnActivate(Control smartPart)
		{
			var oldSmartPart = ActiveSmartPart;
			
			base.OnActivate(smartPart);

			if (oldSmartPart != null && oldSmartPart != smartPart)
			{
				oldSmartPart.Visible = false;
			}
		}

		protected override void OnHelpRequested(HelpEventArgs hArgs)
		{
			hArgs.Handled = true; //Don't let the support text window come open

			// Help reaches the active work item only when it derives from CommonWorkItemBase;
			// otherwise the event is just marked handled.
			if (_workItemActivationService != null)
			{
				var workItem = _workItemActivationService.ActiveWorkItem as CommonWorkItemBase;
				if (workItem != null)
				{
					workItem.OnHelpRequest();
				}
			}

			base.OnHelpRequested(hArgs);
		}

		protected override void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			try
			{
				if (disposing)
				{
					// Unhooks the static theme event and the active part's size handler so that
					// neither keeps a reference to this workspace after disposal.
					XPThemes.ThemeChanged -= XPThemes_ThemeChanged;
					var smartPart = ActiveSmartPart;
					if (smartPart != null)
					{
						smartPart.SizeChanged -= ActiveSmartPart_SizeChanged;
					}
				}
			}
			finally
			{
				base.Dispose(disposing);
				// Set in finally, so a failure while unhooking still leaves the workspace marked
				// disposed after the base disposal.
				_disposed = true;
			}
		}

		/// <summary>
		/// Runs for every added control and re-walks all children, not only the new one, so earlier
		/// controls are processed again.
		/// </summary>
		private void CommonDeckWorkspace_ControlAdded(object sender, ControlEventArgs e)
		{
			foreach (var ctrl in Controls)
			{
				MakeBackgroundColorTransparent((Control)ctrl);
			}

			//Don't change for some designers
			if (!SkipChangingFirstControlsBackColor)
			{
				ChangeFirstControlsBackColor();
			}
		}

		/// <summary>
		/// Recursive walk: workspaces, tab controls, application screens and the setup view parts
		/// are skipped together with their whole subtree. Other user controls and panels become
		/// transparent, and their children are visited.
		/// </summary>
		private static void MakeBackgroundColorTransparent(Control control)
		{
			if (control is CommonTabWorkspace ||
				control is TabControl ||
				control is DeckWorkspace ||
				control is ApplicationScreenBase ||
				control is SetupView.SetupView ||
				control is SearchFilterView ||
				control is SearchResultsView ||
				control is EnterCancelView ||
				control is AddEditDeleteView)
			{
				return;
			}

			if (control is UserControl || control is Panel)
			{
				control.BackColor = System.Drawing.Color.Transparent;
			}

			foreach (var child in control.Controls)
			{
				MakeBackgroundColorTransparent((Control)child);
			}
		}

		private void XPThemes_ThemeChanged(object sender, System.EventArgs e)
		{
			ChangeFirstControlsBackColor();
		}

		/// <summary>
		/// Acts only when the workspace holds exactly one child; with zero or several children,
		/// control stays null and both type checks fail. The color is Window under an active app
		/// theme and Control otherwise.
		/// </summary>
		private void ChangeFirstControlsBackColor()
		{
			Control control = null;

			if (Controls.Count == 1)
			{
				control = Controls[0];
			}

			if ((control is UserControl) || (control is Panel))
			{
				if (XPThemes.IsAppThemeActive)
				{
					control.BackColor = System.Drawing.SystemColors.Window;
				}
				else
				{
					control.BackColor = System.Drawing.SystemColors.Control;
				}
			}
		}

		/// <summary>
		/// Reads ActiveSmartPart rather than the sender, so the workspace always takes the active
		/// part's size.
		/// </summary>
		private void ActiveSmartPart_SizeChanged(object sender, System.EventArgs e)
		{
			Control smartPart = ActiveSmartPart;
			if (smartPart != null)
			{
				Size = smartPart.Size;
			}
		}
	}
}
