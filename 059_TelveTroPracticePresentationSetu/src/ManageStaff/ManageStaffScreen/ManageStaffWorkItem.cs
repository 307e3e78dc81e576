/*
 * Builds the staff management tabs and coordinates switching between them. Run adds each tab only
 * when the user has view privileges, so TabControl must be set before it, and the toolbars manager
 * too if the schedule tabs are to get it. A tab switch cancels queued background reads and
 * activates the new tab. It then translates the tab's controls on first activation, syncs the
 * calendar toolbar, refreshes data and saves the tab key. ShowScreen picks the tab from LinkInfo
 * or the saved setting and pushes link filters into the targets view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Presentation.View.CalendarControls;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
	public class ManageStaffWorkItem
		: Disposable
	{
		private readonly IDataService _dataService;
		private readonly CommonStringKeyValueSettings _screenSettings;
		/// <summary>
		/// One queue is shared by every tab; it is cancelled on each tab switch and by
		/// CancelBackgroundTasks.
		/// </summary>
		private readonly BackgroundTaskQueue _readQueue = new BackgroundTaskQueue();
		private UltraToolbarsManager _toolbarsManager;
		private UltraTabControl _tabControl;

		/// <summary>
		/// Translates toolbar tool keys into calendar commands; clicks on keys missing from this
		/// map are ignored by ToolbarsManagerToolClick.
		/// </summary>
		private readonly Dictionary<string, CalendarMenuItemOption> _toolKeyToCalendarMenuItemOptionMap = new Dictionary<string, CalendarMenuItemOption>
					{
						{"ViewGoToRefresh", CalendarMenuItemOption.Refresh},
						{"CalendarViewPrint", CalendarMenuItemOption.Print},
						{"CalendarViewToday", CalendarMenuItemOption.Today},
						{"CalendarViewDay", CalendarMenuItemOption.Day},
						{"CalendarViewWorkWeek", CalendarMenuItemOption.WorkWeek},
						{"CalendarViewWeek", CalendarMenuItemOption.Week},
						{"CalendarViewMonth", CalendarMenuItemOption.Month},
						{"CalendarViewTimeline", CalendarMenuItemOption.Timeline}
					};

		public ManageStaffWorkItem(
			CommonStringKeyValueSettings screenSettings,
			IDataService dataService)
		{
			this._dataService = dataService;
			this._screenSettings = screenSettings;
		}

		public ManageStaffLinkInfo LinkInfo { get; set; }

		/// <summary>
		/// Tabs appear in the order of these Add calls. Both schedule tabs forward HolidayClicked
		/// through this work item. The selection handler is attached only after all tabs are added.
		/// </summary>
		public void Run()
		{
			var tab = new AssignmentsTab(_dataService, _readQueue);
			if (tab.HasViewPrivileges)
			{
				this.TabControl.Tabs.Add(tab);
			}

			var schedulesTab = new SchedulesTab(_dataService, _readQueue, _toolbarsManager);
			if (schedulesTab.HasViewPrivileges)
			{
				schedulesTab.HolidayClicked += this.schedulesView_HolidayClicked;
				this.TabControl.Tabs.Add(schedulesTab);
			}

			var scheduleItemsTab = new ScheduleItemsTab(_dataService, _readQueue, _toolbarsManager);
			if (scheduleItemsTab.HasViewPrivileges)
			{
				scheduleItemsTab.HolidayClicked += this.schedulesView_HolidayClicked;
				this.TabControl.Tabs.Add(scheduleItemsTab);
			}

			var benefitsTab = new BenefitsTab(_dataService, _readQueue);
			if (benefitsTab.HasViewPrivileges)
			{
				this.TabControl.Tabs.Add(benefitsTab);
			}

			var targetsTab = new TargetsTab(_dataService, _readQueue);
			if (targetsTab.HasViewPrivileges)
			{
				this.TabControl.Tabs.Add(targetsTab);
			}

			this.TabControl.SelectedTabChanged += this.TabControl_SelectedTabChanged;
		}
		private void TabControl_SelectedTabChanged(object sender, SelectedTabChangedEventArgs e)
		{
			// Pending reads queued for any tab are cancelled before the newly selected tab starts
			// its own work.
			this._readQueue.CancelAllTasksAsync();
			var activatedTab = e.Tab as ManageStaffTabBase;
			if (activatedTab != null)
			{
				// The flag is read before Activate, so translation below runs only on the first
				// activation of this tab.
				bool initialized = activatedTab.IsInitialized;
				activatedTab.Activate();
				if (!initialized)
				{
					// This needs to happen AFTER the activation of the tab.
					ApplicationScreenBase.PerformTranslationOnThisAndChildControls(e.Tab.TabPage);
				}
				// The tab page's first control is treated as the view. The saved key is what
				// GetLastSavedTabOrDefault later restores.
				this.SetCalendarToolBarItemsVisibility(e.Tab.TabPage.Controls[0]);
				this.RefreshData();
				_screenSettings.SetString("selectedTab", activatedTab.Key);
			}

			// The previous tab is deactivated only after the new tab has been activated, refreshed
			// and saved.
			var deactivatedTab = e.PreviousSelectedTab as ManageStaffTabBase;
			if (deactivatedTab != null)
			{
				deactivatedTab.Deactivate();
			}
		}
		internal event EventHandler HolidayClicked;
		/// <summary>
		/// Re-raises the schedule tab's event with this work item as sender.
		/// </summary>
		private void schedulesView_HolidayClicked(object sender, EventArgs e)
		{
			if (this.HolidayClicked != null)
			{
				this.HolidayClicked(this, e);
			}
		}

		public void RefreshData()
		{
			var currentTab = this.TabControl.SelectedTab as ManageStaffTabBase;
			if (currentTab != null)
			{
				currentTab.RefreshData();
			}
		}

		/// <summary>
		/// Stores null in SelectedTab when no tab is selected.
		/// </summary>
		public void GetLinkInfo([NotNull]ManageStaffLinkInfo linkInfo)
		{
			linkInfo.SelectedTab = this.GetActiveTab();
		}

		/// <summary>
		/// Tab keys must equal ManageStaffScreenTab names, since Enum.Parse throws on any other
		/// key.
		/// </summary>
		private ManageStaffScreenTab? GetActiveTab()
		{
			var selectedTab = this.TabControl.SelectedTab;
			return selectedTab == null
						? (ManageStaffScreenTab?)null
						: (ManageStaffScreenTab)Enum.Parse(typeof(ManageStaffScreenTab), selectedTab.Key);
		}

		/// <summary>
		/// LinkInfo must be set before this call. The linked tab may not have been added, for
		/// example without view privileges, so a missing tab falls back to the saved or default
		/// one. Format "G" yields the enum name, which is the tab key.
		/// </summary>
		internal void ShowScreen()
		{
			// We must ensure that the tab in the link is still valid!
			var tabToSelect = LinkInfo.SelectedTab;
			if (!tabToSelect.HasValue || !this.TabControl.Tabs.Exists(tabToSelect.Value.ToString("G")))
			{
				tabToSelect = this.GetLastSavedTabOrDefault();
			}

			// Bail if we can't find a good one...
			if (!tabToSelect.HasValue)
			{
				return;
			}

			// When a targets tab is chosen, the link's date range and both under-target filters
			// are applied after selection, then ApplyFilter runs.
			var tab = this.TabControl.Tabs[tabToSelect.Value.ToString("G")];
			if (tab != null)
			{
				this.TabControl.SelectedTab = tab;

				var targetsTab = tab as TargetsTab;
				if (targetsTab != null)
				{
					ManageStaffTargetsView targetsView = targetsTab.View;
					ManageStaffTargetsLinkInfo targetsInfo = LinkInfo.TargetsLinkInfo;
					if (targetsInfo != null)
					{
						targetsView.DateRange = new DateRangeControlData(
							targetsInfo.BeginDate,
							targetsInfo.EndDate,
							targetsInfo.NamedDateRange,
							targetsInfo.WeekEndsOn);
						targetsView.UnderTargetBillableHoursOnlyFilter = targetsInfo.UnderTargetBillableHoursOnlyFilter;
						targetsView.UnderTargetWorkHoursOnlyFilter = targetsInfo.UnderTargetWorkHoursOnlyFilter;
						targetsView.ApplyFilter();
					}
				}
			}
		}

		/// <summary>
		/// Preference order is the saved key, if it is both a valid enum name and an added tab,
		/// then Assignments, then the first tab. Returns null only when no tabs exist. Example: a
		/// saved key naming a tab that was not added falls through to Assignments if that tab
		/// exists.
		/// </summary>
		private ManageStaffScreenTab? GetLastSavedTabOrDefault()
		{
			if (this.TabControl.Tabs.Count > 0)
			{
				// A missing setting becomes an empty string, which matches no enum name and so
				// skips the first branch.
				string lastSelectedTabString = _screenSettings.GetString("selectedTab") ?? "";
				var tabNames = Enum.GetNames(typeof(ManageStaffScreenTab));
				if (tabNames.Contains(lastSelectedTabString) && this.TabControl.Tabs.Exists(lastSelectedTabString))
				{
					return (ManageStaffScreenTab)Enum.Parse(typeof(ManageStaffScreenTab), lastSelectedTabString);
				}
				else if (this.TabControl.Tabs.Exists(Enum.GetName(typeof(ManageStaffScreenTab), ManageStaffScreenTab.Assignments)))
				{
					// Assignments is the desired default.
					return ManageStaffScreenTab.Assignments;
				}
				else
				{
					// Use the first one, whatever it may be.
					return (ManageStaffScreenTab)Enum.Parse(typeof(ManageStaffScreenTab), this.TabControl.Tabs[0].Key);
				}
			}
			return null;
		}

		#region // Ultra tool bar stuff
		internal UltraToolbarsManager ToolsBarManager
		{
			set { this._toolbarsManager = value; }
			get { return this._toolbarsManager; }
		}
		public UltraTabControl TabControl
		{
			set { this._tabControl = value; }
			get { return this._tabControl; }
		}
		/// <summary>
		/// Calendar tools are shown and enabled only when the view is schedule based. The click
		/// handler is removed first and re-added only for schedule views, so it is never attached
		/// twice. A schedule view with an empty key falls back to the timeline key.
		/// </summary>
		internal void SetCalendarToolBarItemsVisibility(object smartPart)
		{
			if (_toolbarsManager == null)
			{
				return;
			}
			UnsubscribeFromToolbarEvents();
			var calendarToolsEnabled = false;
			
			var scheduleView = smartPart as ScheduleBaseView;
			var selectedCalendarToolBarKey = "CalendarViewTimeline"; // The hard coded default for when the view is not schedule based.
			if (scheduleView != null)
			{
				calendarToolsEnabled = true;
				if (!String.IsNullOrEmpty(scheduleView.CalendarToolBarKey))
				{
					selectedCalendarToolBarKey = scheduleView.CalendarToolBarKey;
				}
				scheduleView.ShowCalendarControl(selectedCalendarToolBarKey);
				SubscribeToToolbarEvents();
			}

			// Show the calendar tools as defined in the toolbar.
			foreach (var toolItem in _toolbarsManager.Tools)
			{
				var tool = toolItem;
				if(tool.SharedProps.Category == "Calendar")
				{
					tool.SharedProps.Visible = calendarToolsEnabled;
					tool.SharedProps.Enabled = calendarToolsEnabled;

					// Only the tool matching the selected key is checked here; other state buttons
					// are left as they are.
					if(selectedCalendarToolBarKey == tool.Key)
					{
						var stateTool = tool as StateButtonTool;
						if (stateTool != null)
						{
							stateTool.Checked = true;
						}
					}
				}
			}
		}

		private void UnsubscribeFromToolbarEvents()
		{
			if (_toolbarsManager != null)
			{
				_toolbarsManager.ToolClick -= this.ToolbarsManagerToolClick;
			}
		}
		private void SubscribeToToolbarEvents()
		{
			if (_toolbarsManager != null)
			{
				_toolbarsManager.ToolClick += this.ToolbarsManagerToolClick;
			}
		}
		/// <summary>
		/// Clicks do nothing unless the active view is schedule based and the tool key is in the
		/// map.
		/// </summary>
		private void ToolbarsManagerToolClick(object sender, ToolClickEventArgs e)
		{
			var  scheduleView = this.GetActiveView() as ScheduleBaseView;
			CalendarMenuItemOption calendarMenuItemOption;
			if (scheduleView != null && _toolKeyToCalendarMenuItemOptionMap.TryGetValue(e.Tool.Key, out calendarMenuItemOption))
			{
				scheduleView.ChangeCalendarViewControl(calendarMenuItemOption);
			}
		}
		/// <summary>
		/// Returns the selected tab page's first control, or null when no tab is selected or the
		/// page is empty.
		/// </summary>
		internal Control GetActiveView()
		{
			var selectedTab = this.TabControl.SelectedTab;
			if (selectedTab == null)
			{
				return null;
			}

			return selectedTab.TabPage.Controls.Cast<Control>().FirstOrDefault();
		}
		#endregion

		/// <summary>
		/// Cancels pending reads queued by any tab.
		/// </summary>
		public void CancelBackgroundTasks()
		{
			this._readQueue.CancelAllTasksAsync();
		}


		/// <summary>
		/// Only a schedule-based active view is refreshed; any other active view ignores the added
		/// item.
		/// </summary>
		internal void ScheduleItemAdded(ScheduleItemType scheduleItemType)
		{
			var scheduleView = this.GetActiveView() as ScheduleBaseView;
			if (scheduleView == null)
			{
				return;
			}
			scheduleView.RefreshData(scheduleItemType);
		}
	}
}
