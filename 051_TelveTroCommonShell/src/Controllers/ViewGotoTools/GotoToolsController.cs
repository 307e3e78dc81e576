/*
 * Maintains a back-and-forward history of screens as work item mementos in an IGotoTools list
 * whose index 0 is the newest entry. InitializeGotoTools must run first: it hooks smart part
 * activation in the shell deck workspace, registers the ViewGoTo elements with the element builder
 * and takes the tools list. Each activated smart part of the active work item adds an entry; Back,
 * Forward and toolbar clicks restore a chosen memento into a created or reactivated work item.
 * After each change EnableGoToButtons recomputes the ViewGoTo, back and forward command states,
 * and a favorite command opens the user's startup window.
 */
namespace TelveTro.Common.Shell.Controllers.ViewGotoTools
{
	using System;
	using Common.Controls.CommonShell;
	using Common.Services;
	using Common.Services.Cab;
	using DropDownListManagerWorkItem = Common.Controls.SmartControls.Combo.DropDownListManagerBase;
	using Microsoft.Practices.CompositeUI;
	using Microsoft.Practices.CompositeUI.Commands;
	using Microsoft.Practices.CompositeUI.Services;
	using Microsoft.Practices.CompositeUI.WinForms;
	using Microsoft.Practices.CompositeUI.SmartParts;
	using Microsoft.Practices.CompositeUI.Utility;
	using WorkItems;
	using ClientSettings = Common.Settings.Client.ClientSettings;
	using SetupViewWorkItemBase = Common.Controls.SetupView.SetupViewWorkItemBase;
	using MainMenuController = Common.Controls.CommonShell.MainMenuController;

	internal class GotoToolsController : Controller, IDisposable, IGotoToolsController
	{
		/// <summary>
		/// Name given to the tool strip element that BuildMyUIElement creates for the
		/// GoToToolStripItem position.
		/// </summary>
		private const string GotoButtonName = "GotoButton";

		private IGotoTools _tools;
		/// <summary>
		/// Index of the history entry last checked; set to 0 when a new entry is added and to the
		/// clicked index after a successful restore, and used to restore the check when a restore
		/// does not leave the work item active.
		/// </summary>
		private int _toolStripCheckedItemIndex; 
		private IUserPreferencesService _userPreferences;
		private readonly IUIElementBuilder _elementBuilder;
		private bool _alreadyDisposed;
		
		/// <summary>
		/// Once set by SetSpecialMementoBehavior it is never cleared here; it makes new entries
		/// restore their memento at once and makes clicks re-read the memento after activation.
		/// </summary>
		private bool _specialMementoBehavior = false;

		public GotoToolsController([ServiceDependency] IUIElementBuilder elementBuilder)
		{
			if (elementBuilder == null)
				throw new ServiceMissingException(typeof(IUIElementBuilder));

			_elementBuilder = elementBuilder;
		}

		public void InitializeGotoTools(IGotoTools tools)
		{
			// Each subscription is removed before it is added, so calling InitializeGotoTools
			// again leaves one handler per event instead of doubling them.
			RootWorkItem.Workspaces["_shellDeckWorkspace"].SmartPartActivated -= GotoToolsPresenter_SmartPartActivated;
			RootWorkItem.Workspaces["_shellDeckWorkspace"].SmartPartActivated += GotoToolsPresenter_SmartPartActivated;

			_elementBuilder.AddDefaultMenuItems(new Enum[] { _elementBuilder.GoToSubmenu });
			// ViewGoTo is built at both the tool strip and the Go To submenu positions through
			// BuildMyUIElement, and ViewGoToSubItemCommandStatus supplies its state.
			_elementBuilder.Add("ViewGoTo", BuildMyUIElement, ViewGoToSubItemCommandStatus,
				_elementBuilder.GoToToolStripItem, _elementBuilder.GoToSubmenu);

			_elementBuilder.DetermineUIElementSecurity -= UIElementBuilder_DetermineUIElementSecurity;
			_elementBuilder.DetermineUIElementSecurity += UIElementBuilder_DetermineUIElementSecurity;

			_elementBuilder.UIElementsBuilt -= UIElementBuilder_AfterBuildUIElements;
			_elementBuilder.UIElementsBuilt += UIElementBuilder_AfterBuildUIElements;

			if (UserPreferences != null)
			{
				UserPreferences.UserPreferencesChanged -= Instance_UserPreferencesChanged;
				UserPreferences.UserPreferencesChanged += Instance_UserPreferencesChanged;
			}

			_tools = tools;
			// Any UI elements the list already holds are removed before this controller starts
			// handling its clicks.
			_tools.RemoveAllUiElements();
			_tools.ToolbarItemClicked -= GotoTools_ToolbarItemClicked;
			_tools.ToolbarItemClicked += GotoTools_ToolbarItemClicked;
		}

		[CommandHandler("ViewGoToBack")]
		public void BackButtonClick(object sender, EventArgs args)
		{
			// Back moves to a higher index because higher indices are older entries; with entry 1
			// checked, Back restores entry 2.
			HandleGotoItemsClick(_tools.IndexOfCheckedToolbarItem() + 1); 
		}

		[CommandHandler("ViewGoToForward")]
		public void ForwardButtonClick(object sender, EventArgs args)
		{
			// Forward moves toward index 0, the newest entry; from entry 2 it restores entry 1.
			HandleGotoItemsClick(_tools.IndexOfCheckedToolbarItem() - 1); 
		}

		[CommandHandler("ViewGoToFavorite")]
		public void FavoriteButtonClick(object sender, EventArgs args)
		{
			StartFavoriteWindow();
		}

		private WorkItem RootWorkItem
		{
			get { return WorkItem.RootWorkItem; }
		}

		private IUserPreferencesService UserPreferences
		{
			// The service is looked up once and cached; if it is missing, the value stays null and
			// the lookup repeats on the next access.
			get
			{
				if (_userPreferences == null)
				{
					_userPreferences = RootWorkItem.Services.Get<IUserPreferencesService>();
				}

				return _userPreferences;
			}
		}

		private void UIElementBuilder_DetermineUIElementSecurity(object sender, UIElementSecurityEventArgs e)
		{
			if (e.CommandName == "ViewGoToBack"
				|| e.CommandName == "ViewGoToForward")
			{
				// Back and forward start disabled when elements are built; EnableGoToButtons
				// enables them once the history allows a move.
				e.UIElementState = UIElementState.Disabled;
			} 
			else if (e.CommandName == "ViewGoToFavorite")
			{
				e.UIElementState = FavoriteCommandIsAvailable() ? UIElementState.Enabled : UIElementState.Disabled;
			}
		}

		private void UIElementBuilder_AfterBuildUIElements(object sender, EventArgs e)
		{
			_tools.AfterUIElementsAreBuilt();
			// The handler removes itself, so AfterUIElementsAreBuilt runs only for the first
			// completed build after InitializeGotoTools.
			_elementBuilder.UIElementsBuilt -= UIElementBuilder_AfterBuildUIElements;
		}

		private void GotoToolsPresenter_SmartPartActivated(object sender, WorkspaceEventArgs e)
		{
			if (!_tools.UiElementsExist())
				return;

			// This runs before the workspace and work item checks, so it happens even when no
			// entry ends up added.
			_tools.RemoveUiElementsWithRegardToCheckedItem();

			CommonDeckWorkspace ws = RootWorkItem.Workspaces.Get<CommonDeckWorkspace>("_shellDeckWorkspace");
			if (ws == null)
			{
				return;
			}
			
			WorkItem smartPartWorkItem = null;
			// The first active child work item of the root that is not excluded from management is
			// taken as the owner; the activated smart part must belong to it or nothing is added.
			foreach (System.Collections.Generic.KeyValuePair<string, WorkItem> wi in RootWorkItem.WorkItems)
			{
				bool excludeWorkItemDuringMgmt = wi.Value.ExcludeWorkItemDuringManagement();
				if ((wi.Value.Status == WorkItemStatus.Active) && (excludeWorkItemDuringMgmt == false))
				{
					smartPartWorkItem = wi.Value;
					break;
				}
			}

			if ((smartPartWorkItem == null) || (!smartPartWorkItem.SmartParts.ContainsObject(e.SmartPart)))
			{
				return;
			}

			IMementoWorkItem workItem = smartPartWorkItem as IMementoWorkItem;

			if (workItem != null)
			{
				// Only when the list accepts the work item is the new entry, at index 0, checked
				// and the buttons refreshed.
				if (_tools.AddItem(workItem))
				{
					_toolStripCheckedItemIndex = 0;
					EnableGoToButtons();

					if (_specialMementoBehavior)
					{
						// In special memento behavior the new entry's memento is restored straight
						// into the work item that was just activated.
						IMemento memento = _tools.GetMemento(_toolStripCheckedItemIndex);
						workItem.Restore(memento);
					}
				}
			}
		}

		private bool BuildMyUIElement(UIElementInfo uiElementInfo, MainWorkItem mainWorkItem, UIElementType uiElementType, Enum position, Enum seperatorEnum)
		{
			// Navigation bar requests are reported as handled without building anything; any
			// position other than the two registered ones throws.
			if (uiElementType == UIElementType.NavigationBar)
				return true;

			if (!position.Equals(_elementBuilder.GoToToolStripItem) && !position.Equals(_elementBuilder.GoToSubmenu))
				throw new ArgumentException("position is not coded in BuildMyUIElement", "position");
			
			if (position.Equals(_elementBuilder.GoToToolStripItem))
				_tools.BuildToolStripUIElement(mainWorkItem, uiElementInfo, GotoButtonName);
			else
				_tools.BuildMenuUIElement(mainWorkItem, uiElementInfo, _elementBuilder.GetMenuSiteName(_elementBuilder.GoToSubmenu));
			
			return true;
		}

		private void EnableGoToButtons()
		{
			if (!_tools.UiElementsExist() || 
				!RootWorkItem.Commands.Contains("ViewGoTo") || 
				!RootWorkItem.Commands.Contains("ViewGoToBack") || 
				!RootWorkItem.Commands.Contains("ViewGoToForward"))
			{
				return;
			}

			CommandStatus gotoCommandStatus = CommandStatus.Enabled;
			CommandStatus backCommandStatus = CommandStatus.Enabled;
			CommandStatus forwardCommandStatus = CommandStatus.Enabled;
			
			int checkedIndx = _tools.IndexOfCheckedToolbarItem();

			// Worked cases with Count 3: checked 0 disables only Forward, checked 2 disables only
			// Back, checked 1 enables all; nothing checked or a single entry disables all three
			// commands.
			if (checkedIndx == -1 || _tools.Count == 1)
			{
				gotoCommandStatus = CommandStatus.Disabled;
				backCommandStatus = CommandStatus.Disabled;
				forwardCommandStatus = CommandStatus.Disabled;
			}
			else if (checkedIndx == 0)
			{
				forwardCommandStatus = CommandStatus.Disabled;
				
			}
			else if (checkedIndx == _tools.Count - 1)
			{
				backCommandStatus = CommandStatus.Disabled;
				
			}

			RootWorkItem.Commands["ViewGoTo"].Status = gotoCommandStatus;
			RootWorkItem.Commands["ViewGoToBack"].Status = backCommandStatus;
			RootWorkItem.Commands["ViewGoToForward"].Status = forwardCommandStatus;
		}

		public void SetRestoreInformationOnCheckedItem()
		{
			if (!_tools.UiElementsExist())
				return;

			IMemento memento = _tools.GetMemento(_toolStripCheckedItemIndex);
			if (memento == null)
				return;

			WorkItem item = null;
			// The active work item comes from the activation service of
			// DropDownListManagerWorkItem's work item, and only when that service is a
			// CancelableWorkItemActivationService.
			CancelableWorkItemActivationService service = DropDownListManagerWorkItem.WorkItem.Services.Get<IWorkItemActivationService>() as CancelableWorkItemActivationService;
			if (service != null)
			{
				item = service.ActiveWorkItem;
			}

			IMementoWorkItem mementoWI = item as IMementoWorkItem;
			// The checked entry is overwritten only when the active work item has exactly the type
			// recorded in its memento, so another screen's state is not stored in it.
			if (mementoWI != null && item != null && (item.GetType() == memento.WorkItemType))
			{
				_tools.SetMemento(_toolStripCheckedItemIndex, mementoWI.GetRestorationInformation());
			}
		}

		public void SetSpecialMementoBehavior()
		{
			_specialMementoBehavior = true;
			// The flag is kept here and the same mode is switched on in the tools list.
			_tools.SetSpecialMementoBehavior();
		}

		private void HandleGotoItemsClick(int index)
		{
			// A null memento for the index ends the click with no change.
			IMemento memento = _tools.GetMemento(index);
			if (memento != null)
			{
				// End if button clicked and workspace does not exist 
				CommonDeckWorkspace workspace = RootWorkItem.Workspaces.Get<CommonDeckWorkspace>("_shellDeckWorkspace");
				if (workspace == null)
				{
					return;
				}

				// Remove subscription to prevent workitems being put into GOTO twice
				workspace.SmartPartActivated -= GotoToolsPresenter_SmartPartActivated;

				// RestoringWorkItem stays true while the target work item is created or activated
				// and restored, and is cleared before populate is allowed again.
				MainMenuController.RestoringWorkItem = true;

				WorkItem workItem;
				// A memento with a command name is replayed by executing that command; otherwise
				// the work item is created or activated from the memento's WorkItemType.
				if (memento.CommandName != null)
				{
					// Activate the command.  This will create a new work item
					RootWorkItem.RootWorkItem.Commands[memento.CommandName].Execute();

					// Get the work item that is now active
					workItem = ((CancelableWorkItemActivationService) RootWorkItem.RootWorkItem.Services
					            	.Get<IWorkItemActivationService>()).ActiveWorkItem;
				}
				else
				{
					workItem = MainMenuController.CreateOrActivateWorkItem(memento.WorkItemType, null, DropDownListManagerWorkItem.WorkItem, true);
				}

				IMementoWorkItem mementoWorkItem = workItem as IMementoWorkItem;
				if (mementoWorkItem != null)
				{
					if (_specialMementoBehavior)
					{
						// In special behavior the memento is read again after activation, so the
						// restore uses what the list holds now rather than the copy read before
						// the command ran.
						memento = _tools.GetMemento(index);
					}

					mementoWorkItem.Restore(memento);
				}

				MainMenuController.RestoringWorkItem = false;

				SetupViewWorkItemBase.AllowPopulateToHappen(workItem, true);

				// If the target did not end up active, the previously checked entry is checked
				// again, so the selection shown matches the screen still displayed.
				if ((workItem != null) && (workItem.Status == WorkItemStatus.Active))
				{
					_tools.CheckItem(index);
					_toolStripCheckedItemIndex = index;
				}
				else
				{
					_tools.CheckItem(_toolStripCheckedItemIndex);
				}
				EnableGoToButtons();

				// Resubscribe to event now so change of workitems will be picked up
				workspace.SmartPartActivated += GotoToolsPresenter_SmartPartActivated;
			}
		}
		
		private void GotoTools_ToolbarItemClicked(object sender, DataEventArgs<int> e)
		{
			// The event data is the index of the clicked item in the list.
			HandleGotoItemsClick(e.Data);
		}

		private void Instance_UserPreferencesChanged(object sender, EventArgs e)
		{
			SetFavoriteCommandStatus();
		}

		private void SetFavoriteCommandStatus()
		{
			if (RootWorkItem.Commands.Contains("ViewGoToFavorite"))
			{
				// Recomputed on every preference change, since the startup window may now name a
				// different command.
				RootWorkItem.Commands["ViewGoToFavorite"].Status = FavoriteCommandIsAvailable() ? CommandStatus.Enabled : CommandStatus.Disabled;
			}
		}

		private bool FavoriteCommandIsAvailable()
		{
			IUserPreferencesService userPreferences = RootWorkItem.Services.Get<IUserPreferencesService>();

			// All must hold: the favorite command exists, the preference service exists, and
			// StartupWindow names an existing command whose status is Enabled.
			return RootWorkItem.Commands.Contains("ViewGoToFavorite") && userPreferences != null
			       && !string.IsNullOrEmpty(userPreferences.StartupWindow)
			       && RootWorkItem.Commands.Contains(userPreferences.StartupWindow)
			       && RootWorkItem.Commands[userPreferences.StartupWindow].Status == CommandStatus.Enabled;
		}

		private void StartFavoriteWindow()
		{
			IUserPreferencesService userPreferences = RootWorkItem.Services.Get<IUserPreferencesService>();
			if (userPreferences != null && FavoriteCommandIsAvailable())
			{
				RootWorkItem.ExecuteCommand(userPreferences.StartupWindow);
			}
		}

		private UIElementState ViewGoToSubItemCommandStatus(UIElementInfo arg)
		{
			// Refreshing the back and forward states is a side effect of this status query; the
			// ViewGoTo element itself is always reported enabled.
			EnableGoToButtons();
			return UIElementState.Enabled;
		}

		#region IDisposable

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~GotoToolsController()
		{
			// From the finalizer only the disposed flag is set; event handlers are removed only by
			// an explicit Dispose call.
			Dispose(false);
		}

		protected virtual void Dispose(bool isDisposing)
		{
			// Repeat calls return here, so unsubscribing happens at most once.
			if (_alreadyDisposed)
				return;

			if (isDisposing)
			{
				_elementBuilder.DetermineUIElementSecurity -= UIElementBuilder_DetermineUIElementSecurity;
				_elementBuilder.UIElementsBuilt -= UIElementBuilder_AfterBuildUIElements;

				if (UserPreferences != null)
				{
					UserPreferences.UserPreferencesChanged -= Instance_UserPreferencesChanged;
				}
			}

			_alreadyDisposed = true;
		}

		#endregion
	}
}
