/*
 * Keeps the shell's navigation pane in step with the current staff member's navigator settings, in
 * both directions. SetupNavigationPane registers a checkmark menu button through the element
 * builder and applies the stored pinned state. LoadNavigatorSettings applies the stored pinned
 * state, width and visibility to the pane and to that button. Going the other way, the button's
 * command handler and the pane's expand, collapse and resize events write visibility, pinned state
 * and pinned width back into the settings. A flag set during loading stops the pane's own events
 * from writing back the values being loaded.
 */
namespace TelveTro.Common.Shell.Controllers.NavigationPane
{
	using System;
	using System.Windows.Forms;
	using Controls;
	using Microsoft.Practices.CompositeUI.Commands;
	using Microsoft.Practices.CompositeUI.Services;
	using Microsoft.Practices.CompositeUI;
	using Infragistics.Practices.CompositeUI.WinForms;
	using Infragistics.Win.UltraWinExplorerBar;
	using Infragistics.Win.UltraWinToolbars;
	using WorkItems;
	using ClientSettings = Settings.Client.ClientSettings;

	/// <summary>
	/// Handles the commands for the navigator pane
	/// </summary>
	internal class NavigationPaneController
	{
		private readonly IUIElementBuilder _elementBuilder;
		private readonly WorkItem _workItem;
		/// <summary>
		/// True only while LoadNavigatorSettings is applying stored values;
		/// explorerBarWorkspace_PinnedChanged returns early while it is set, so the expand or
		/// collapse raised by that load is not saved back as a user change.
		/// </summary>
		private bool _inChangeNavigatorSettings;
		/// <summary>
		/// Width to apply on the next expand; -1 means none is pending, and
		/// explorerBarWorkspace_PinnedChanged uses it only when greater than zero, then resets it
		/// to -1.
		/// </summary>
		private int _navigatorNextPinnedWidth = -1;

		/// <summary>
		/// Initializes a new instance of the <see cref="NavigationPaneController"/> class.
		/// </summary>
		/// <param name="workItem">The work item we should be added to.</param>
		/// <param name="elementBuilder">The element builder.</param>
		public NavigationPaneController([ServiceDependency] WorkItem workItem, [ServiceDependency] IUIElementBuilder elementBuilder)
		{
			_workItem = workItem;

			// The work item is stored without a check, but a missing element builder fails
			// construction here, before any event is subscribed.
			if (elementBuilder == null)
				throw new ServiceMissingException(typeof(IUIElementBuilder));

			_elementBuilder = elementBuilder;
			// Subscription happens once, at construction, and only if the navigation pane
			// workspace already exists then; otherwise the pane's events never reach this
			// controller.
			SubscribeWorkspaceEvents();
		}

		/// <summary>
		/// Handles the ViewNaigatorPane command.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		[CommandHandler("ViewNavigationPane")]
		public void ViewNavigatorPane(object sender, EventArgs e)
		{
			// Each lookup returns quietly on failure, so the command does nothing unless the menu
			// workspace, a StateButtonTool named ViewNavigationPane, the staff settings and the
			// pane all exist.
			UltraToolbarsManagerWorkspace workspace = _workItem.Workspaces.Get<UltraToolbarsManagerWorkspace>("_menuUltraToolbarsManager");
			if (workspace == null)
				return;

			StateButtonTool navigationPaneButton = workspace.Tools["ViewNavigationPane"] as StateButtonTool;

			if (navigationPaneButton == null)
				return;

			Settings.Client.StaffSettings staffSettings = ClientSettings.Instance.CurrentStaffSettings;
			if (staffSettings == null) return;

			UltraExplorerBarWorkspace explorerBarWorkspace = _workItem.Workspaces.Get<UltraExplorerBarWorkspace>("_shellNavigationPane");
			if (explorerBarWorkspace == null) return;

			// The button's Checked value is read as the state to apply: checked shows the pane and
			// is saved as Hidden = false.
			explorerBarWorkspace.Visible = navigationPaneButton.Checked;
			staffSettings.NavigatorSettings.Hidden = !navigationPaneButton.Checked;
		}

		/// <summary>
		/// Setups the navigation pane.
		/// </summary>
		public void SetupNavigationPane()
		{
			// BuildMyUIElement is the callback that creates the button when the builder reaches
			// the NavigationPaneItem position.
			_elementBuilder.Add("ViewNavigationPane", BuildMyUIElement, _elementBuilder.NavigationPaneItem);

			ShowNavPanel();
		}

		/// <summary>
		/// Loads the navigator settings.
		/// </summary>
		public void LoadNavigatorSettings()
		{
			UltraToolbarsManagerWorkspace menuWorkspace = _workItem.Workspaces.Get<UltraToolbarsManagerWorkspace>("_menuUltraToolbarsManager");
			if (menuWorkspace == null)
				return;

			UltraExplorerBarWorkspace explorerBarWorkspace = _workItem.Workspaces.Get<UltraExplorerBarWorkspace>("_shellNavigationPane");
			if (explorerBarWorkspace == null)
				return;

			try
			{
				// Setting NavigationPaneExpandedState below can raise the pane's expand or
				// collapse event; the flag makes that handler ignore it, and the finally block
				// clears it even if loading throws.
				_inChangeNavigatorSettings = true;
				Settings.Client.NavigatorSettings navigatorSettings = ClientSettings.Instance.CurrentStaffSettings.NavigatorSettings;
			
				// set the size of the Ultra Explorer Bar
				if (navigatorSettings.Pinned)
				{
					explorerBarWorkspace.NavigationPaneExpandedState = NavigationPaneExpandedState.Expanded;
					// A stored width of zero means none has been recorded, so the pane keeps its
					// current width.
					if (navigatorSettings.PinnedWidth != 0)
						explorerBarWorkspace.Width = navigatorSettings.PinnedWidth;
				}
				else
				{
					explorerBarWorkspace.NavigationPaneExpandedState = NavigationPaneExpandedState.Collapsed;
					_navigatorNextPinnedWidth = -1;
				}				

				explorerBarWorkspace.Visible = !navigatorSettings.Hidden;

				// Update GUI
				if (menuWorkspace.Tools.Contains("ViewNavigationPane"))
				{
					var navigationPaneButton = menuWorkspace.Tools["ViewNavigationPane"] as StateButtonTool;
					// The button's check mark is synced only while an authorization token is
					// active; the pane's visibility above is applied either way.
					if (CommonServiceManager.IsCurrentAuthorizationTokenActive && navigationPaneButton != null)
					{
						navigationPaneButton.Checked = !navigatorSettings.Hidden;
					}
				}
			}
			finally
			{
				_inChangeNavigatorSettings = false;
			}
		}

		private void SubscribeWorkspaceEvents()
		{
			UltraExplorerBarWorkspace explorerBarWorkspace = _workItem.Workspaces.Get<UltraExplorerBarWorkspace>("_shellNavigationPane");
			if (explorerBarWorkspace == null)
				return;

			explorerBarWorkspace.NavigationPaneExpanded += explorerBarWorkspace_PinnedChanged;
			explorerBarWorkspace.NavigationPaneCollapsed += explorerBarWorkspace_PinnedChanged;
			explorerBarWorkspace.SizeChanged += explorerBarWorkspace_SizeChanged;
		}

		private void ShowNavPanel()
		{
			UltraExplorerBarWorkspace explorerBarWorkspace = _workItem.Workspaces.Get<UltraExplorerBarWorkspace>("_shellNavigationPane");
			if (explorerBarWorkspace == null)
				return;

			// Only the expanded state is applied here; width and visibility are left to
			// LoadNavigatorSettings.
			explorerBarWorkspace.NavigationPaneExpandedState = ClientSettings.Instance.CurrentStaffSettings.NavigatorSettings.Pinned
			? NavigationPaneExpandedState.Expanded
			: NavigationPaneExpandedState.Collapsed;
		}

		private bool BuildMyUIElement(UIElementInfo uiElementInfo, MainWorkItem mainWorkItem, UIElementType uiElementType, Enum position, Enum separatorEnum)
		{
			// Only the NavigationPaneItem position is built here; any other position returns false
			// without creating a tool.
			if (position.Equals(_elementBuilder.NavigationPaneItem))
			{
				var navigationPaneButton = new StateButtonTool(uiElementInfo.CommandName)
				                           	{
				                           		SharedProps =
				                           			{
				                           				Caption = ControlStrings.NavigationPaneController_PaneCaption,
				                           				Shortcut = Shortcut.AltF1
				                           			},
				                           		MenuDisplayStyle = StateButtonMenuDisplayStyle.DisplayCheckmark
				                           	};
				
				// The site name comes from the menu that is the parent of NavigationPaneItem, and
				// the tool returned by Add is the one wired to the command.
				StateButtonTool myTool = mainWorkItem.UIExtensionSites[_elementBuilder.GetMenuSiteName(_elementBuilder.DetermineParentMenuEnum(_elementBuilder.NavigationPaneItem))].Add(navigationPaneButton);
				mainWorkItem.Commands[uiElementInfo.CommandName].AddInvoker(myTool, "ToolClick");
				// A separator enum passed by the builder starts a new group above the button.
				myTool.InstanceProps.IsFirstInGroup = separatorEnum != null;
				return true;
			}
			else
			{
				return false;
			}
		}

		private void explorerBarWorkspace_SizeChanged(object sender, EventArgs e)
		{
			// Without an active authorization token no width is recorded.
			if (CommonServiceManager.IsCurrentAuthorizationTokenActive == false)
				return;

			Settings.Client.NavigatorSettings navigatorSettings = ClientSettings.Instance.CurrentStaffSettings.NavigatorSettings;
			
			// checks done to determine whether the navigator is pinned or floating

			UltraExplorerBarWorkspace explorerBarWorkspace = _workItem.Workspaces.Get<UltraExplorerBarWorkspace>("_shellNavigationPane");
			if (explorerBarWorkspace == null)
				return;

			// Width is recorded only while expanded, so a collapsed width never replaces the
			// stored pinned width; for example, resizing an expanded pane to 250 pixels stores
			// PinnedWidth 250.
			if (explorerBarWorkspace.NavigationPaneExpandedState == NavigationPaneExpandedState.Expanded)
			{
				navigatorSettings.PinnedWidth = explorerBarWorkspace.Width;
			}		
		}

		private void explorerBarWorkspace_PinnedChanged(object sender, EventArgs e)
		{
			if (_inChangeNavigatorSettings)
				return;

			UltraExplorerBarWorkspace explorerBarWorkspace = _workItem.Workspaces.Get<UltraExplorerBarWorkspace>("_shellNavigationPane");
			if (explorerBarWorkspace == null)
				return;

			// A pending width is applied before Pinned is saved, and only once, since it is reset
			// to -1 right after use.
			if (explorerBarWorkspace.NavigationPaneExpandedState == NavigationPaneExpandedState.Expanded)
			{
				if (_navigatorNextPinnedWidth > 0)
				{
					explorerBarWorkspace.Width = _navigatorNextPinnedWidth;
					_navigatorNextPinnedWidth = -1;
				}
			}

			// Pinned is saved as true on expand and false on collapse, the value ShowNavPanel and
			// LoadNavigatorSettings read back.
			ClientSettings.Instance.CurrentStaffSettings.NavigatorSettings.Pinned =
				(explorerBarWorkspace.NavigationPaneExpandedState ==
				 NavigationPaneExpandedState.Expanded);
		}
	}
}
