using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using Infragistics.Shared;
using Infragistics.Win.UltraWinToolbars;

using JetBrains.Annotations;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.DataService;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.Settings.Client;

using TelveTro.Practice.Resources;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using static TelveTro.Practice.Presentation.Setup.ScheduleItems.SchedulingItemForm;
using TelveTro.Practice.Presentation.View.CalendarControls;

using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win.UltraWinTabControl;

namespace TelveTro.Practice.Presentation.View.CalendarView
{
	/// <summary>Represents calendar with multiple views control view.</summary>
	[NoZenlelixHelp ("Misc")]
	public class CalendarBaseScreen : ApplicationScreenBase, IAddScheduleItemToolBarAction, IAddOnTheFlyData
	{ 
		private readonly bool _hasFirmSetUpRolePrivileges;

		private readonly BackgroundWorker _operation = new BackgroundWorker();
		private bool _refreshAgain;

		private CalendarBaseView _calendarBaseView;
		private CalendarHeaderControl _calendarHeaderControl;
		private UltraToolbarsManager _toolbarsManager;

		private CalendarSettings _calendarSettings;
		private ScreenSettings _screenSettings;
		private CommonStringKeyValueSettings _settings;

		private DynamicallyBindable<bool> _systemToolBarUpdate = new DynamicallyBindable<bool>(false);

		/// <summary>Needed for VS2008 Designer</summary>
		private System.ComponentModel.IContainer components = null;

		#region Constructor
		/// <summary>Initializes a new instance of the <see cref="CalendarBaseScreen"/> class.</summary>
		public CalendarBaseScreen()
		{
			// Settings and the privilege check are skipped in the designer, where no services
			// exist.
			if(!DesignMode && !ZenlelixEnvironment.InVisualStudio)
			{
				InitializeClientSettings();

				_hasFirmSetUpRolePrivileges = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Firm);
			}

			InitializeComponent();

			//Setup Background worker
			_operation = new BackgroundWorker();
			_operation.WorkerReportsProgress = true;
			_operation.WorkerSupportsCancellation = true;

			_operation.ProgressChanged += OperationProgressChanged;
			_operation.RunWorkerCompleted += OperationRunWorkerCompleted;
			_operation.DoWork += OperationDoWork;

			ContextMenuStrip = new ContextMenuStrip();
		} 
		#endregion Constructor

		/// <summary>
		/// Adds the schedule item.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="scheduleItemType">The type of schedule item that has just been added.</param>
		private void AddScheduleItem(object sender, ScheduleItemType scheduleItemType)
		{
			// Pass the schedule item type
			var args = new OpenScheduleItemArgs
				{
					ScheduleItemType = scheduleItemType,
					OpenMode = OpenMode.Add,
					AddOnTheFlyData = this
				};

			// Open the new schedule item form. If the schedule item was added, refresh the view with the information
			if(SchedulingItemForm.OpenScheduleItem(FindForm(), args) != null)
				ScheduleItemAdded(scheduleItemType);
		}

		#region Background Worker

		/// <summary>
		/// Reacts to the specific of DoWork
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="worker">The worker.</param>
		/// <param name="exceptionList">The exception list.</param>
		/// <param name="e">The <see cref="DoWorkEventArgs" /> instance containing the event data.</param>
		protected virtual void LoadData(CalendarPaneSelections data, BackgroundWorker worker, System.Collections.ObjectModel.Collection<Exception> exceptionList, DoWorkEventArgs e)
		{ }

		private void OperationDoWork(object sender, DoWorkEventArgs e)
		{
			// The argument must be the selections passed by StartBackgroundWorker. The result
			// object is set before loading so its exception list is filled as the load runs.
			var data = e.Argument as CalendarPaneSelections;
			if(data == null)
				throw new ArgumentNullException("e");

			var exceptionList = new System.Collections.ObjectModel.Collection<Exception>();
			e.Result = new OperationCompletedArgs(exceptionList);


			// LoadData runs on a worker thread and should only send rows through ReportProgress,
			// which raises ProgressChanged back on the UI thread.
			LoadData(data, _operation, exceptionList, e);
		}

		private void OperationRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// The status indicator is hidden on error and on success. On cancel it stays visible
			// when a repeat load is started straight away.
			if(e.Error != null)
			{
				HandleException(e.Error);

				if(_refreshAgain)
					StartBackgroundWorker();

				return;
			}

			// On cancel, appointments are cleared here and not when the next load starts. The next
			// load could itself be cancelled and would then leave nothing to show, so its own
			// results refill the view.
			if(e.Cancelled)
			{
				//clear data (items will be added back from the completing of the the next opperation
				//this can not also be done from the begining opperation becuase the new opperation might be cancled
				CalendarBaseView.RemoveAllAppointments();

				if(_refreshAgain)
					StartBackgroundWorker();

				return;
			}

			var operationCompletedArgs = e.Result as OperationCompletedArgs;
			if(operationCompletedArgs == null)
				throw new ArgumentException("e.Result expected to be instance of OperationCompletedArgs");

			// Collected exceptions do not stop the load; only Outlook wrapper errors are shown to
			// the user, and any others are not reported here.
			foreach(var exception in operationCompletedArgs.Exceptions)
			{
				var outlookComWrapperException = exception as OutlookComWrapperException;
				if(outlookComWrapperException != null)
					OutlookErrorForm.Show(this, outlookComWrapperException);
			}

			CalendarBaseView.StatusIndicatorVisible = false;

			if(_refreshAgain)
				StartBackgroundWorker();
		}

		private void OperationProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Progress must carry a sequence of fetch results; any other state is treated as a
			// programming error.
			var results = e.UserState as IEnumerable<FetchOperationResult>;
			if(results == null)
				throw new ArgumentException("e.UserState expected to be instance of IEnumerable<FetchOperationResult>");

			foreach(var result in results)
				ProgressChanged(result);
		}

		/// <summary>
		/// Reacts to the specific of progress changing
		/// </summary>
		/// <param name="result">The result.</param>
		protected virtual void ProgressChanged(FetchOperationResult result)
		{
			var row = result.Data as DataRow;
			if (row != null)
				AddScheduleItemAppointmentToView(row, result.OwnerKey, result.DateType);
		}

		/// <summary>
		/// Adds the schedule item appointment to view.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="ownerKey">The owner key.</param>
		/// <param name="dateType">Type of the date.</param>
		protected void AddScheduleItemAppointmentToView(DataRow row, int? ownerKey, ScheduleItemDateType dateType)
		{
			//setup description
			var description = GetScheduleItemDescription(row, ownerKey, dateType);

			CalendarBaseView.AddAppointment(CalendarUtils.MakeScheduleItemAppointment(row, dateType, ownerKey, description));
		}

		/// <summary>
		/// Gets the schedule item description.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="ownerKey">The owner key.</param>
		/// <param name="dateType">Type of the date.</param>
		/// <returns></returns>
		protected virtual string GetScheduleItemDescription(DataRow row, int? ownerKey, ScheduleItemDateType dateType)
		{
			return string.Empty;
		}

		/// <summary>
		/// Starts the background worker.
		/// </summary>
		protected void StartBackgroundWorker()
		{
			StartBackgroundWorker(null);
		}

		/// <summary>
		/// Starts the background worker. If it is busy, it will cancel the operation
		/// for just for one schedule item key
		/// </summary>
		/// <param name="scheduleItemKey">The schedule item key.</param>
		protected virtual void StartBackgroundWorker(int? scheduleItemKey)
		{
			// Only one load may run at a time. A new request cancels the running one and sets
			// _refreshAgain, and the completed handler then starts the new load once the old one
			// has ended.
			if(_operation.IsBusy)
			{ 
				_refreshAgain = true;
				_operation.CancelAsync();
				return;
			}

			// The flag is cleared before the selections are checked, so a pending repeat is
			// dropped even when there is nothing to query.
			_refreshAgain = false;

			var calendarPaneSelections = CalendarPaneSelections;
			if(calendarPaneSelections == null)
				return;

			// For a single item, only that item's appointments are cleared and the Outlook options
			// are dropped from the query, so just that item is fetched again. Otherwise every
			// appointment is cleared.
			if(scheduleItemKey != null)
			{
				CalendarBaseView.RemoveAllAppointments(scheduleItemKey.Value);

				//We need to filter the calendar pane selections if 
				//the user is only updating a single event. If we do not
				//filter here, we will query for every appointments even
				//a very specific one. This is a easy way to make things faster.
				calendarPaneSelections.Items =
					calendarPaneSelections.Items.
						Where(x => x is OutlookAppointmentTypeOption == false);
			}
			else
				CalendarBaseView.RemoveAllAppointments();

			calendarPaneSelections.ScheduleItemKey = scheduleItemKey;
			CalendarBaseView.StatusIndicatorVisible = true;
			_operation.RunWorkerAsync(calendarPaneSelections);
		}

		/// <summary>
		/// Indicates whether or not an asynchronous operation is in progress.
		/// </summary>
		/// <value>
		/// 	<see langword="true" /> if there is an active calculation running; otherwise <see langword="false"/>. 
		///   </value>
		protected bool WorkerIsBusy
		{
			get { return _operation.IsBusy; }
		}
		#endregion

		/// <summary>
		/// Actions triggered when screen active
		/// </summary>
		/// <param name="e"></param>
		protected override void OnScreenChange(ScreenChangeEventArgs e)
		{
			base.OnScreenChange(e);

			//Restore Calendar toollbar
			//we only need to do this if we have already applied them to the form
			if(_toolbarsManager != null)
			{
				ToggleCalendarToolBarItems();
				UnsubscribeFromToolbarEvents();
			}

			CalendarBaseView.OnScreenChangeEventSubscription();

			OnShowScreenFired = false;
		}

		/// <summary>Refreshes the screen.</summary>
		public override void RefreshData()
		{
			base.RefreshData();

			var holidaysTable = ServiceManager.CurrentDataService.QueryTable(
				Entities.ObservedHoliday);

			CalendarBaseView.ClearAndAddHolidays(holidaysTable);

			StartBackgroundWorker();
		}

		/// <summary>Performs the translation.</summary>
		public override void PerformTranslation()
		{
			base.PerformTranslation();

			CalendarBaseView.PerformTranslation();
		}


		/// <summary>Gets or sets the text associated with this control.</summary>
		/// <value></value>
		/// <returns>The text associated with this control.</returns>
		public override string Text
		{
			get { return base.Text; }
			set
			{
				base.Text = value;
				// The header control is created in InitializeComponent, so setting Text before
				// that would throw.
				_calendarHeaderControl.Text = value;
			}
		}

		/// <summary>
		/// Allow the screen to do tasks before it stops being active
		/// </summary>
		/// <param name="e"></param>
		protected override void OnScreenChanging(ScreenChangingEventArgs e)
		{
			// A running load is cancelled when the screen is left, so results do not arrive at an
			// inactive screen.
			_operation.CancelAsync();
			base.OnScreenChanging(e);
		}

		/// <summary>
		/// Allows the screen to do tasks when screen is loaded.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if(!DesignMode && !ZenlelixEnvironment.InVisualStudio)
			{
				InitializeToolbar();

				_calendarHeaderControl.DateRangeText = CalendarBaseView.GetDateRangeHeaderText();

				//Subscribe to the header control changed because it is a user control
				CalendarBaseView.DateRangeHeaderTextChanged += _calendarBaseView_DateRangeHeaderTextChanged;

				// Settings can only be restored once the main form's toolbar manager has been
				// found.
				if(_toolbarsManager != null)
					RestoreClientSettings();
			}
		}

		/// <summary>
		/// Actions triggered when screen is shown for the first time
		/// </summary>
		protected override void OnShowScreen()
		{
			base.OnShowScreen();

			CalendarBaseView.OnShowScreenEventSubscription();

			// The toggle flips visibility and enablement, so it must be called exactly once when
			// shown and once when leaving, or the tools end up in the wrong state.
			if(_toolbarsManager != null)
				ToggleCalendarToolBarItems();

			RefreshData();
			OnShowScreenFired = true;

			//When the form activates, we will need to 
			//refresh the data
			if (_toolbarsManager != null)
				SubscribeToToolbarEvents();
		}

		/// <summary>
		/// Gets or sets a value indicating whether the screen has been "shown" or not.
		/// </summary>
		/// <value><c>true</c> if [on show screen fired]; otherwise, <c>false</c>.</value>
		public bool OnShowScreenFired { get; private set; }

		#region Screen properties used main for special view screens

		/// <summary>
		/// Gets the value to used for the calendar control in regards to the data that
		/// will eventually be queried for. Anything that will be used to query for needs to be here.
		/// </summary>
		/// <value></value>
		[CanBeNull]
		protected virtual CalendarPaneSelections CalendarPaneSelections
		{
			// Null means there is nothing to load; derived screens return their selections here.
			get { return null; }
		}

		/// <summary>
		/// Gets the calendar settings.
		/// </summary>
		/// <value>The calendar settings.</value>
		protected CalendarSettings CalendarSettings
		{
			get { return _calendarSettings; }
		}

		/// <summary>
		/// Gets the screen settings.
		/// </summary>
		/// <value>The screen settings.</value>
		protected ScreenSettings ScreenSettings
		{
			get { return _screenSettings; }
		}

		/// <summary>
		/// Gets the settings.
		/// </summary>
		/// <value>The settings from MasterListing.</value>
		protected CommonStringKeyValueSettings Settings
		{
			get { return _settings; }
		}

		/// <summary>
		/// Gets or sets the calendar with multiple views control.
		/// </summary>
		/// <value>The calendar with multiple views control.</value>
		protected CalendarBaseView CalendarBaseView
		{
			get { return _calendarBaseView; }
			// The setter subscribes and never unsubscribes, so assigning a view twice would attach
			// the handlers twice.
			set
			{ 
				_calendarBaseView = value;

				//Subscribe to the changed
				_calendarBaseView.CalendarPaneSelectionsChanged += _calendarBaseView_CalendarPaneSelectionsChanged;
				_calendarBaseView.HolidayClicked += _calendarBaseView_HolidayClicked;
				_calendarBaseView.ScheduleItemClicked += _calendarBaseView_ScheduleItemClicked; 
				_calendarBaseView.CalendarOptionUnselected += _calendarBaseView_CalendarOptionUnselected; 
				_calendarBaseView.CalendarMenuItemOptionChanged += _calendarBaseView_CalendarMenuItemOptionChanged;
				_calendarBaseView.ItemChanging += _calendarBaseView_ItemChanging;
				_calendarBaseView.ScheduleItemDeleteMultipleClick += _calendarBaseView_ScheduleItemDeleteMultipleClick;
				_calendarBaseView.EditTasksProjectClick += _calendarBaseView_EditTasksProjectClick;
				_calendarBaseView.ScheduleItemAddClick += AddScheduleItem;
			}
		}

		/// <summary>
		/// A project edit that returns a result reloads every appointment.
		/// </summary>
		private void _calendarBaseView_EditTasksProjectClick(object sender, ScheduleItemClickArgs e)
		{
			var result = ProjectSetupForm.OpenTasksProject(FindForm(), e.ScheduleItemKey);
			if(result != null)
				StartBackgroundWorker();
		}

		/// <summary>
		/// Schedules the entry appointment moving or resizing handler.
		/// </summary>
		/// <param name="parent">The parent.</param>
		/// <param name="dataService">The data service.</param>
		/// <param name="e">The <see cref="ScheduleEntryAppointmentChangingArgs" /> instance containing the event data.</param>
		/// <param name="cancelledByUser">if set to <c>true</c> [cancelled by user].</param>
		/// <returns></returns>
		private static string ScheduleEntryAppointmentMovingOrResizingHandler(Control parent, IDataService dataService, ScheduleEntryAppointmentChangingArgs e, out bool cancelledByUser)
		{
			cancelledByUser = false;
			var scheduleItemType = (ScheduleItemType)e.ScheduleItemTypeKey;
			if(!ScheduleItemTypes.SupportsIsAllDayEvent(scheduleItemType))
			{
				//Update the not all day event
				var scheduleItemName = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Schedule_Item).Singular;
				var scheduleModel = GetNonAllDayEventScheduleItemGroupModel(dataService, e.ScheduleItemKey, scheduleItemType);
				var scheduleModelDataSet = scheduleModel.DataSourceRow.Table.DataSet;
				var scheduleAssignmentTable = scheduleModelDataSet.Tables["Schedule_Item_Assignment"];
				var numberOfAssignments = scheduleAssignmentTable.Rows.Count;
				// The match and non-match counts are taken before any assignment rows are deleted
				// or added below, so they describe the item as it was stored, not after the move.
				var numberOfMatches = scheduleAssignmentTable.Select(
					string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ScheduleItemAssignmentEntity.StaffKey, e.StaffKey)).Length;
				var numberOfNonMatches = numberOfAssignments - numberOfMatches;

				//If we are moving a non all day event but there if it is a LooselyScheduled event, we do not need to do anything
				if(e.OrignalStaffKey != null && e.OrignalStaffKey.Value != e.StaffKey)
				{
					//When an event is moved from being owned by one staff member to another, we would need to remove the assigment back with the orignal staff key
					foreach(var row in scheduleAssignmentTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ScheduleItemAssignmentEntity.StaffKey, e.OrignalStaffKey.Value)))
						row.Delete();
				}

				//If there are no matches, we need to corrilate the assignment 
				if(numberOfMatches <= 0)
				{
					var newRow = scheduleAssignmentTable.NewRow();
					newRow[ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey] = dataService.AllocateUniqueIdentifier(ScheduleItemAssignmentEntity.Instance);
					newRow[ScheduleItemAssignmentEntity.StaffKey] = e.StaffKey;
					newRow[ScheduleItemAssignmentEntity.ScheduleItemKey] = e.ScheduleItemKey;
					scheduleAssignmentTable.Rows.Add(newRow);
				}

				//If there are other matches on that event, ask the user if they would like to continue
				if(numberOfNonMatches > 0 &&
					MessageBox.Show(parent,
						StringFormatter.Format(Resources.Strings.CalendarScreens_OtherStaffAssignedErrorMessage,
						               EnumCache.GetTranslatedEnumDescription(scheduleModel.ScheduleItemType), scheduleItemName, Environment.NewLine),
						BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				{
					e.Cancel = true;
					cancelledByUser = true;
					return Resources.Strings.CalendarScreens_CancelledByUserErrorMessage;
				}

				//check for looseing
				scheduleModel.TargetStartDateLocal = e.StartDateTimeInclusiveLocal;
				if(!e.IsLooselyScheduled)
				{
					// A missing scheduled length falls back to 480 minutes, so an item dropped at
					// 09:00 with no length ends at 17:00; budgeted hours are then recalculated
					// from the new start and end.
					scheduleModel.TargetCompleteDateExclusiveLocal = e.StartDateTimeInclusiveLocal.AddMinutes(e.ScheduleEntryScheduled ?? 480);
					scheduleModel.ScheduleItemModel.CalculateBudgetedHours();
				}
				else
				{
					scheduleModel.TargetCompleteDateExclusiveLocal = e.StartDateTimeInclusiveLocal.AddDays(1);
					scheduleModel.BudgetedHours = 8m;
				}

				var dataSet = dataService.Update(scheduleModelDataSet);
				if(dataSet.HasErrors)
				{
					e.Cancel = true;
					return GlossaryTerms.Instance.Translate(dataSet.GetFirstError());
				}
				return null;
			}
			
			// Items that support all-day events are stored as schedule entries, not as target
			// dates. With no original length the entry is updated in place with the new staff,
			// duration and start.
			if(e.OriginalScheduleEntryScheduled == null)
			{
				//If we are moving a schedule item, but does not have a orignal duration, we are assuming this is a new schedule entry
				var dataSet = ScheduleItemData.UpdateScheduleEntry(dataService, new ScheduleItemKeyModel
				{
					ScheduleItemKey = e.ScheduleItemKey,
					ScheduleEntryKey = e.ScheduleEntryKey
				}, e.StaffKey, e.Duration, e.ScheduleEntryScheduled, e.StartDateTimeInclusiveLocal);
				if(dataSet.HasErrors)
				{
					e.Cancel = true;
					return GlossaryTerms.Instance.Translate(dataSet.GetFirstError());
				}
			}
			else
			{ 
				// With an original length, the move is written as new entry rows for the dropped
				// range. The stored entry is then reduced by the time those rows now hold, so the
				// total scheduled time stays the same.
				var dataSet = ScheduleItemData.ScheduleItemDataSet;

				//we need to create the rows manually because there is now way to put expressing AND and dynamic identifier in the table pack
				ScheduleItemData.CreateScheduleEntryRows(dataService, dataSet.Tables["Schedule_Entry"], new[] { e.ScheduleItemKey }, e.StaffKey,
					e.StartDateTimeInclusiveLocal, e.DateTimeRange.LowerInclusive, e.DateTimeRange.UpperExclusive, false, e.OriginalScheduleEntryScheduled, e.ScheduleEntryKey
					);

				ScheduleItemData.MergeInAssignments(dataService, e.StaffKey, dataSet, e.ScheduleItemKey);
				ScheduleItemData.CreateMissingAssignmentRows(dataService, dataSet, e.StaffKey); 

				//import the time entry values -- we need the ScheduleEntryScheduled value and 
				//Because the ScheduleEntryScheduled time is now split up between two dataSets, we need to subtract them to make them match
				var scheduleEntryRow = dataService.QueryRow(Entities.ScheduleEntry.Restrict(Fields.ScheduleEntryKey == e.ScheduleEntryKey));
				if (scheduleEntryRow != null)
				{
					dataSet.Tables["Schedule_Entry"].ImportRow(scheduleEntryRow);

					var row = dataSet.Tables["Schedule_Entry"].Rows.Find(e.ScheduleEntryKey);

					// The scheduled time is read from the first row of the table, which comes
					// before the imported row. If the remainder is zero or below, the original
					// entry is deleted instead of left with no time.
					var scheduleEntryScheduled = ((int)dataSet.Tables["Schedule_Entry"].Rows[0][ScheduleEntryEntity.ScheduleEntryScheduled]);
					var removeScheduledtime = e.OriginalScheduleEntryScheduled - scheduleEntryScheduled; 

					//if the subtractions go below zero, then we need to delete the row
					if(removeScheduledtime > 0)
						row[ScheduleEntryEntity.ScheduleEntryScheduled] = removeScheduledtime;
					else
						row.Delete();
				}

				//now update all the rows
				var updatedDataSet = dataService.Update(dataSet);

				//return out error if found
				if(updatedDataSet.HasErrors)
				{
					e.Cancel = true;
					return GlossaryTerms.Instance.Translate(updatedDataSet.GetFirstError());
				}
			}

			return null;
		}

		//moving or resizing an appointment on the calendar
		private void _calendarBaseView_ItemChanging(object sender, ScheduleEntryAppointmentChangingArgs e)
		{
			bool cancelledByUser;
			// After an error nothing is reloaded; after a success only the moved item is reloaded
			// through its key.
			var error = ScheduleEntryAppointmentMovingOrResizingHandler(this, ServiceManager.CurrentDataService, e, out cancelledByUser);
			if(!string.IsNullOrEmpty(error))
			{
				if(!cancelledByUser)
					MessageBox.Show(this, StringFormatter.Format(Resources.Strings.CalendarScreens_UpdatesCancelled, Environment.NewLine, error),
									BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			StartBackgroundWorker(e.ScheduleItemKey);
		}

		/// <summary>
		/// Used when the view changes from inside the calendar; the matching toolbar button is
		/// checked before the view is shown, and a missing button leaves the view as it is.
		/// </summary>
		private void _calendarBaseView_CalendarMenuItemOptionChanged(object sender, CalendarMenuItemOptionChangedArgs e)
		{
			switch(e.CalendarMenuItemOption)
			{
				case CalendarMenuItemOption.Day:
					var item = _toolbarsManager.Tools["CalendarViewDay"] as StateButtonTool;
					if(item != null)
					{
						item.Checked = true;
						CalendarBaseView.ShowDayView();
					}
					break;

				case CalendarMenuItemOption.Week:
					var workWeekItem = _toolbarsManager.Tools["CalendarViewWeek"] as StateButtonTool;
					if(workWeekItem != null)
					{
						workWeekItem.Checked = true;
						CalendarBaseView.ShowWeekView();
					}
					break;

				case CalendarMenuItemOption.Month:
					var monthItem = _toolbarsManager.Tools["CalendarViewMonth"] as StateButtonTool;
					if(monthItem != null)
					{
						monthItem.Checked = true;
						CalendarBaseView.ShowMonthView();
					}
					break;

				case CalendarMenuItemOption.Timeline:
					var timelineItem = _toolbarsManager.Tools["CalendarViewTimeline"] as StateButtonTool;
					if(timelineItem != null)
					{
						timelineItem.Checked = true;
						CalendarBaseView.ShowTimelineView();
					}
					break;
			}
		}

		/// <summary>
		/// Gets the calendar header control.
		/// </summary>
		/// <value>The calendar header control.</value>
		protected CalendarHeaderControl CalendarHeaderControl
		{
			get { return _calendarHeaderControl; }
		}

		private void _calendarBaseView_CalendarPaneSelectionsChanged(object sender, EventArgs e)
		{
			StartBackgroundWorker();
		}
		#endregion

		private void _calendarBaseView_DateRangeHeaderTextChanged(object sender, EventArgs e)
		{
			_calendarHeaderControl.DateRangeText = CalendarBaseView.GetDateRangeHeaderText();
		}

		/// <summary>
		/// Handles the ScheduleItemDeleteMultipleClick event of the CalendarBaseView control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="ScheduleItemDeleteClickMultipleArgs"/> instance containing the event data.</param>
		private void _calendarBaseView_ScheduleItemDeleteMultipleClick(object sender, ScheduleItemDeleteClickMultipleArgs e)
		{
			// Target-date containers are deleted through the item form first. If the user
			// declines, e.Cancel is set, but the loop and the bulk delete below still run.
			foreach(var container in e.Containers)
			{
				//If we are deleteing a non scheduled item, we can delete at the same time because we are not deleting the actual 
				//schedule item we are just deleting the target date
				if(container.DateType == ScheduleItemDateType.Target)
				{
					//Before deleting a schedule assignment row, we would need to controll the values (which includes alerts from the user and deleting from outlook) checkUtils.CancelDeletedAssignmentControlls
					//Only targeted date types and there for the delete happens here
					//the other validations still take place with the form
					var args = new OpenScheduleItemArgs
					{	
						ScheduleItemType = container.ScheduleItemType,
						ScheduleItemKey = container.ScheduleItemKey,
						OpenMode = OpenMode.Delete
					};

					if(SchedulingItemForm.OpenScheduleItem(this, args) != null)
						_calendarBaseView.RemoveScheduleItemTargetAppointment(container.ScheduleItemKey);
					else
						e.Cancel = true;
				}
			}

			// A failed bulk delete cancels the whole event and leaves the scheduled appointments
			// on screen.
			var error = CalendarUtils.ScheduleAppointmentDeleteMultipleClickHandler(ServiceManager.CurrentDataService, e.Containers);
			if(!string.IsNullOrEmpty(error))
			{
				MessageBox.Show(this, StringFormatter.Format(ControlStrings.CalendarBaseScreen_DeleteMultipleScheduleItemsError, error),
					               BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
				return;
			}
			//remove only the schedule items appointments – if the calendar is currently showing
			//a different tab even such as a targeted date tab, we would not be able to delete from this property
			//because it is theck corilated against the current datatable
			foreach(var container in e.Containers)
			{
				if(container.ScheduleEntryKey != null)
					CalendarBaseView.RemoveScheduleItemScheduledAppointment(container.ScheduleEntryKey.Value, container.OwnerKey);
				
			}
		}

		private bool OpenScheduleItemOrEntryForm(int scheduleItemKey, int scheduleEntryKey, ScheduleItemType sType)
		{
		    bool shouldRefreshScreen;
			// Types that support all-day events open the entry form; others open the item form.
			if(ScheduleItemTypes.SupportsIsAllDayEvent(sType))
			{
				//open the schedule entry form
				shouldRefreshScreen = ScheduleEntryForm.Show(FindForm(), ServiceManager.CurrentDataService, scheduleEntryKey, scheduleItemKey);
			}
			else
			{
				var args = new OpenScheduleItemArgs
					{
						ScheduleItemType = sType,
						ScheduleItemKey = scheduleItemKey
					};

				shouldRefreshScreen = SchedulingItemForm.OpenScheduleItem(this, args) != null;
			}

            return shouldRefreshScreen;
		}

		private void _calendarBaseView_ScheduleItemClicked(object sender, ScheduleItemClickArgs e)
		{
		    bool shouldRefreshScreen;
			//Open the schedule entry form
			if(e.DateType == ScheduleItemDateType.Schedule)
				shouldRefreshScreen = OpenScheduleItemOrEntryForm(e.ScheduleItemKey, e.ScheduleEntryKey.Value, e.ScheduleItemType);
			else
			{
				var args = new OpenScheduleItemArgs
					{
						ScheduleItemType = e.ScheduleItemType,
						ScheduleItemKey = e.ScheduleItemKey
					};

				shouldRefreshScreen = SchedulingItemForm.OpenScheduleItem(this, args) != null;
			}

			if(shouldRefreshScreen)
				StartBackgroundWorker(e.ScheduleItemKey);
		} 

		private void _calendarBaseView_HolidayClicked(object sender, EventArgs e)
		{
			// Without the firm setup privilege, clicking a holiday does nothing.
			if(_hasFirmSetUpRolePrivileges)
			{
				ScreenContainer.DoLink(
					typeof(FirmSetupScreen),
					new SetupLinkInfo { TabSelectedIndex = 6 }
					);
			}
		}

		#region Calendar Toolbar
		/// <summary>
		/// Restores the client settings.
		/// </summary>
		protected virtual void RestoreClientSettings()
		{
			var calendarOptionSet = _toolbarsManager.OptionSets["CalendarOptionSet"];

			//Reselect the last view that is choosen.

			//View clear out the StateButtonTool for the view instanecs
			if(CalendarBaseView.CalendarSettings.ViewOptionSetKey != null)
			{
				var viewStateToolButton = calendarOptionSet.Tools[CalendarBaseView.CalendarSettings.ViewOptionSetKey];
				if(viewStateToolButton != null)
					viewStateToolButton.Checked = true;
			}

			//If we are using Day or Week. Because it is normal behavior to unselected it, there is no setting
			//The settings would return null. lets check the state first
			if(calendarOptionSet.SelectedTool != null)
			{
				switch(calendarOptionSet.SelectedTool.Key)
				{
					case "CalendarViewDay":
					case "CalendarViewWorkWeek":
						CalendarBaseView.RestoreClientSettings(CalendarMenuItemOption.Day);
						break;

					case "CalendarViewWeek":
						CalendarBaseView.RestoreClientSettings(CalendarMenuItemOption.Week);
						break;

					case "CalendarViewMonth":
						CalendarBaseView.RestoreClientSettings(CalendarMenuItemOption.Month);
						break;

					case "CalendarViewTimeline":
						CalendarBaseView.RestoreClientSettings(CalendarMenuItemOption.Timeline);
						break;
				}

				return;
			}

			// When no button is selected, the Day button is checked and the day view is shown.
			var dayViewStateToolButton = calendarOptionSet.Tools["CalendarViewDay"];
			if(dayViewStateToolButton != null)
			{
				dayViewStateToolButton.Checked = true;
			}

			CalendarBaseView.ShowDayView();
		}

		/// <summary>
		/// Initializes the calendar toolbar.
		/// </summary>
		private void InitializeToolbar()
		{
			var providesToolBar = ScreenContainer.MainForm as IToolBarsProvider;
			if(providesToolBar != null)
				_toolbarsManager = providesToolBar.ToolBars;
		}
		#endregion

		/// <summary>
		/// Initializes the client settings.
		/// </summary>
		private void InitializeClientSettings()
		{
			if(!DesignMode && !ZenlelixEnvironment.InVisualStudio)
			{
				// Settings are kept per screen type, so each screen that derives from this class
				// has its own stored calendar and screen settings.
				var screenSettingsKey = GetType().UnderlyingSystemType.Name;
				var staffSettings = ClientSettings.Instance.CurrentStaffSettings;
				_calendarSettings = staffSettings.CalendarSettingsCollection[screenSettingsKey];
				_settings = new CommonStringKeyValueSettings(screenSettingsKey);
				_screenSettings = staffSettings.ScreenSettingsCollection[screenSettingsKey];

				//if screen settings are empty, add keys
				if(_screenSettings == null)
				{
					_screenSettings = new ScreenSettings();
					_screenSettings.Key = screenSettingsKey;

					if(_screenSettings.Strings == null)
						_screenSettings.Strings = new StringKeyValueSettingsCollection();

					staffSettings.ScreenSettingsCollection.Add(_screenSettings);
				}

				// Missing calendar settings are created with default check boxes based on the
				// licence, and added so they persist for the staff member.
				if(_calendarSettings == null)
				{
					_calendarSettings = new CalendarSettings();
					var dataService = ServiceManager.CurrentDataService;
					CalendarUtils.SetCalendarSettingsCheckBoxDefaults(_calendarSettings,
						dataService.License.IsProjectManagementEnabled, dataService.License.IsProjectManagementEnabled); 
					_calendarSettings.Key = screenSettingsKey;
					staffSettings.CalendarSettingsCollection.Add(_calendarSettings);
				}
			}
		}

		/// <summary>
		/// Handles the exception.
		/// </summary>
		/// <param name="ex">The ex.</param>
		protected void HandleException(Exception ex)
		{
			CalendarBaseView.StatusIndicatorVisible = false;

			Logger.Error(ex);

			MessageBox.Show(this, StringFormatter.Format(ControlStrings.CalendarBaseScreen_ExceptionMessage, ex.Message),
				BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		private void SubscribeToToolbarEvents()
		{
				_toolbarsManager.ToolClick += ToolbarsManagerToolClick;
				_toolbarsManager.OptionSets["CalendarOptionSet"].SubObjectPropChanged += OptionSetSubObjectPropChanged;
		}

		private void ToolbarsManagerToolClick(object sender, ToolClickEventArgs e)
		{
			// Clicks are ignored while the toolbar is being updated by the system.
			if(_systemToolBarUpdate.Value)
				return;
			// Refresh is handled even though it is not in the Calendar category.
			if(e.Tool.SharedProps.Category == "Calendar" || e.Tool.Key == "ViewGoToRefresh")
			{
				switch(e.Tool.Key)
				{
					case "ViewGoToRefresh": //refresh
						CalendarBaseView.ChangeCalendarViewControl(CalendarMenuItemOption.Refresh);
						break;
					case "CalendarViewPrint": //Print
						CalendarBaseView.ChangeCalendarViewControl(CalendarMenuItemOption.Print);
						break;
					case "CalendarViewToday": //Today
						CalendarBaseView.ChangeCalendarViewControl(CalendarMenuItemOption.Today);
						break;
					case "CalendarViewDay": //Day
						CalendarBaseView.ChangeCalendarViewControl(CalendarMenuItemOption.Day);
						break;
					case "CalendarViewWorkWeek": //WorkWeek
						CalendarBaseView.ChangeCalendarViewControl(CalendarMenuItemOption.WorkWeek);
						break;
					case "CalendarViewWeek": //Week
						CalendarBaseView.ChangeCalendarViewControl(CalendarMenuItemOption.Week);
						break;
					case "CalendarViewMonth": //Month
						CalendarBaseView.ChangeCalendarViewControl(CalendarMenuItemOption.Month);
						break;
					case "CalendarViewTimeline": //Timeline
						CalendarBaseView.ChangeCalendarViewControl(CalendarMenuItemOption.Timeline);
						break;
				}
			}
		}

		private void UnsubscribeFromToolbarEvents()
		{
			if (_toolbarsManager != null)
			{ 
				_toolbarsManager.ToolClick -= ToolbarsManagerToolClick;
				var calendarOptionSet = _toolbarsManager.OptionSets["CalendarOptionSet"];
				calendarOptionSet.SubObjectPropChanged -= OptionSetSubObjectPropChanged;
			}
		}

		private void OptionSetSubObjectPropChanged(PropChangeInfo propChange)
		{
			if(propChange.PropId.Equals(PropertyIds.SelectedTool))
			{
				var calendarOptionSet = _toolbarsManager.OptionSets["CalendarOptionSet"];

				//reset the setting when deselecting something because null is not allowed
				if(calendarOptionSet.SelectedTool != null)
				{
					if(calendarOptionSet.SelectedTool.Key == "CalendarViewDay")
					{
						CalendarBaseView.CalendarSettings.ViewOptionSetKey = null;
					}
					else
					{
						CalendarBaseView.CalendarSettings.ViewOptionSetKey = calendarOptionSet.SelectedTool.Key;
					}
				}
			}
		}

		private void ToggleCalendarToolBarItems()
		{
			// Every tool in the Calendar category is flipped, not set to a fixed value, so the
			// calls must stay paired.
			foreach(ToolBase tool in _toolbarsManager.Tools)
			{
				if(tool.SharedProps.Category == "Calendar")
				{
					tool.SharedProps.Visible = !tool.SharedProps.Visible;
					tool.SharedProps.Enabled = !tool.SharedProps.Enabled;
				}
			}
		}

		/// <summary>
		/// Called when the calendar option has been unselected.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="TelveTro.Practice.Presentation.View.CalendarControls.CancelableEventArgs"/> instance containing the event data.</param>
		private void _calendarBaseView_CalendarOptionUnselected(object sender, CancelableEventArgs e)
		{
			//we can not select that option if we are doing work
			if(WorkerIsBusy)
				e.Cancel = true;
		}

		#region Helpers
		/// <summary>
		/// Gets the non-all day event schedule item group model.
		/// </summary>
		/// <param name="dataService">The data service.</param>
		/// <param name="scheduleItemKey">The schedule item key.</param>
		/// <param name="sType">Type of the schedule item.</param>
		/// <returns></returns>
		[NotNull]
		private static ScheduleItemGroupModel GetNonAllDayEventScheduleItemGroupModel(IDataService dataService, int scheduleItemKey, ScheduleItemType sType)
		{
			// 6247: call the view codes to do the select as well, as we need to make sure the data is as current as possible before update
			if(sType == ScheduleItemType.EducationCourse)
				return EducationCoursePresenter.LoadEducationCourse(dataService, ScheduleItemType.EducationCourse, scheduleItemKey);
			if(sType == ScheduleItemType.ToDo)
				return ToDoPresenter.LoadScheduleItem(dataService, sType, scheduleItemKey);
			if(sType == ScheduleItemType.ScheduledBenefit)
				return ScheduledBenefitPresenter.LoadExistingScheduledBenefit(dataService, Fields.ScheduleItemKey == scheduleItemKey);
			if(sType == ScheduleItemType.ScheduledPhoneCall)
				return ScheduledPhoneCallPresenter.LoadExistingScheduledPhoneCall(dataService, Fields.ScheduleItemKey == scheduleItemKey);

			var errorMessage = StringFormatter.Format(Resources.Strings.CalendarScreen_GetNonAllDayEventScheduleItemGroupModel_ExceptionMessage,
				EnumCache.GetTranslatedEnumDescription(sType),
				Environment.NewLine,
				EnumCache.GetTranslatedEnumDescription(ScheduleItemType.EducationCourse),
				EnumCache.GetTranslatedEnumDescription(ScheduleItemType.ScheduledBenefit),
				EnumCache.GetTranslatedEnumDescription(ScheduleItemType.ScheduledPhoneCall),
				EnumCache.GetTranslatedEnumDescription(ScheduleItemType.ToDo));
			throw new InvalidOperationException(errorMessage);
		}
		#endregion

		#region ScheduleItemAction Interface

		/// <summary>
		/// Notifies the Calendar that a schedule item has been added for the specified type...if it is already displayed, refresh it
		/// If not, display it (unselect first, then select so that the refresh fires
		/// </summary> 
		/// <param name="scheduleItemType">Type of the schedule item.</param>
		public void ScheduleItemAdded(ScheduleItemType scheduleItemType)
		{
			// Selecting a hidden option raises the selections change, which starts a load; an
			// option that is already selected needs an explicit reload.
			var appointmentOption = CalendarBaseView.ScheduleItemTypeToScheduleItemAppointmentTypeOption(scheduleItemType);
			if(!appointmentOption.Selected)
				appointmentOption.Selected = true;
			else
				StartBackgroundWorker();
		}
		#endregion

		#region IAddOnTheFlyData Members
			/// <summary>
			/// Gets the data.
			/// </summary>
			/// <param name="data">The data.</param>
			/// <returns></returns>
			public virtual bool GetData(object data)
			{
				return CalendarUtils.SetScheduleItemGroupModelData(data, CalendarBaseView.CalendarWithMultipleViewsControl);
			} 
		#endregion

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// The worker is cancelled and disposed after the base dispose; a load may still be
			// ending in the background at this point.
			base.Dispose(disposing);

			if(disposing)
			{
				_operation.CancelAsync();
				_operation.Dispose();

				if(components != null)
					components.Dispose();
			}
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._calendarHeaderControl = new TelveTro.Practice.Presentation.View.CalendarView.CalendarHeaderControl();
			this.SuspendLayout();
			// 
			// _calendarHeaderControl
			// 
			this._calendarHeaderControl.ClientDropDownPanelVisible = true;
			this._calendarHeaderControl.Dock = System.Windows.Forms.DockStyle.Top;
			this._calendarHeaderControl.Location = new System.Drawing.Point(0, 0);
			this._calendarHeaderControl.Name = "_calendarHeaderControl";
			this._calendarHeaderControl.Size = new System.Drawing.Size(632, 48);
			this._calendarHeaderControl.TabIndex = 1;
			// 
			// CalendarBaseScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._calendarHeaderControl);
			this.Name = "CalendarBaseScreen";
			this.Size = new System.Drawing.Size(632, 540);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
