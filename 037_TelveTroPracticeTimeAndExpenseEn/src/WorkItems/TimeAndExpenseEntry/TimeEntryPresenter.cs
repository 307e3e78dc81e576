/*
 * Drives the time-only entry screen. The presenter attaches to a TimeEntryView and, when a row is
 * activated, loads that sheet entry's Timer rows into the view's timer binding source. It starts,
 * stops or toggles timers through ActiveTimerManager, saving the row with UpdateRow first. A
 * one-second WinForms timer owned by the presenter updates the running total of the last timer
 * row, so the timer grid shows live time. The view must be assigned through
 * TimeAndExpenseEntryView before rows are initialized or timers started, because those methods
 * dereference _timeEntryView. While StartTimer runs, StartingTimer is true and OnDataUpdated
 * treats every update as a data-only refresh.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Presentation.ActiveTimers;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.Common.Log;
using System.Globalization;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Controls;
using TelveTro.Common.Glossary;


namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
	using Settings = TelveTro.PracticeSchema.Settings;
	using PrivilegesBase = TelveTro.Common.Security.PrivilegesBase;

	public class TimeEntryPresenter : TimeAndExpenseBasePresenter, IDisposable
	{
		//****************************************************************************
		private TimeEntryView _timeEntryView;
		/// <summary>
		/// Guards Dispose so the display timer is stopped and released once, however many times
		/// Dispose is called.
		/// </summary>
		private bool _disposed;
		/// <summary>
		/// Created with the presenter and started in the constructor, so it ticks even before a
		/// view is assigned; the tick handler logs and returns in that case.
		/// </summary>
		private System.Windows.Forms.Timer _timerDisplayTimer = new System.Windows.Forms.Timer();
		private readonly IDataService _dataService = ServiceManager.CurrentDataService;


		//****************************************************************************
		public TimeEntryPresenter()
		{
			// 1000 ms, so the last timer row's accumulated time is recomputed once a second.
			_timerDisplayTimer.Interval = 1000;
			_timerDisplayTimer.Tick += _timerDisplayTimer_Tick;
#pragma warning disable Analyzer0043
			_timerDisplayTimer.Start();
#pragma warning restore Analyzer0043
        }


		//****************************************************************************
		public override ITimeAndExpenseEntryView TimeAndExpenseEntryView
		{
			get { return base.TimeAndExpenseEntryView; }
			set
			{
				// The RowActivated handler is detached from the old view before the replacement,
				// so the old view can no longer push rows into this presenter.
				if (base.TimeAndExpenseEntryView != null)
				{
					ITimeEntryView current = base.TimeAndExpenseEntryView as ITimeEntryView;

					if (current != null)
					{
						current.RowActivated -= _timeEntryView_RowActivated;
					}
				}

				base.TimeAndExpenseEntryView = value;
				// The cast yields null for any view that is not a TimeEntryView; no handler is
				// attached then, and the methods that use _timeEntryView would fail.
				_timeEntryView = value as TimeEntryView;

				if (_timeEntryView != null)
				{
					_timeEntryView.RowActivated += _timeEntryView_RowActivated;
				}
			}
		}

		private void _timeEntryView_RowActivated(object sender, ModelEventArgs<TimeEntry_SheetEntryModel> e)
		{
			ModelList<AccumulatedTimerModel> timers;
			// An added row has not been saved yet, so it gets an empty list instead of a Timer
			// query.
			if (e.Model.IsRowAdded)
				timers = new ModelList<AccumulatedTimerModel>();
			else
				timers = LoadTimerData(e.Model.SheetEntryKEY);
			_timeEntryView.TimerBindingSource.DataSource = timers;
		}


		/// <summary>
		/// Builds a DataSet holding only the Timer schema and queries the Timer rows of one sheet
		/// entry, limited to the schema's columns. Each row is wrapped in an AccumulatedTimerModel
		/// that carries a running total in row order.
		/// </summary>
		private ModelList<AccumulatedTimerModel> LoadTimerData(int sheetEntryKey)
		{
			DataSet ds = new DataSet
			{
				Locale = System.Globalization.CultureInfo.InvariantCulture
			};
			TimerEntity.Instance.FillSchema(ds);
			DataTable dt = ds.Tables["Timer"];
			ModelList<AccumulatedTimerModel> ret = new ModelList<AccumulatedTimerModel>();
			// The query result merges into the schema's table of the same name, which fills dt.
			ds.Merge(_dataService.QueryTable("Timer", Entities.Timer
				.Restrict(Fields.SheetEntryKey == sheetEntryKey)
				.DropAllBut(FieldReference.FromDataTable(dt))));
			TimeSpan accumulatedTimeSpan = new TimeSpan();
			foreach (DataRow drow in dt.Rows)
			{
				AccumulatedTimerModel model = new AccumulatedTimerModel
				{
					DataService = _dataService,
					DataSourceRow = drow
				};
				ret.Add(model);
				// The difference equals ElapsedSeconds as a TimeSpan. For example, rows with 600
				// and 300 seconds get running totals of 00:10:00 and 00:15:00.
				accumulatedTimeSpan = accumulatedTimeSpan + (model.TimerStartUtc.AddSeconds(model.ElapsedSeconds) - model.TimerStartUtc);
				model.AccumulatedTimeSpan = accumulatedTimeSpan;
			}
			return ret;
		}


		//****************************************************************************
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "You could argue that this method should be broken up, but the way the code is laid out, I don't think it would be less complex this way.")]
		public override void InitializeDataRow(DataRow timeEntryRowView)
		{
			// Rows from any table other than the sheet entry table are ignored, as is a null row.
			if (timeEntryRowView == null || timeEntryRowView.Table.TableName != SheetEntryEntity._TableName)
				return;

			base.InitializeDataRow(timeEntryRowView);

			TimeEntry_SheetEntryModel model = new TimeEntry_SheetEntryModel(timeEntryRowView, ServiceManager.CurrentDataService);

			if (model.ProjectView != null)
			{
				string type = model.ProjectView.SolutionTypeName;
				string target = model.ProjectView.Target;
				TimeAndExpenseEntryView.UpdateProjectSolutionButtonImage(type, target);
				// For the "Other" solution type the tooltip shows the target, otherwise the type
				// name.
				TimeAndExpenseEntryView.ProjectSolutionButtonToolTip = (type == "Other") ? target : type;
			}
			else
			{
				TimeAndExpenseEntryView.UpdateProjectSolutionButtonImage(null, null);
				TimeAndExpenseEntryView.ProjectSolutionButtonToolTip = null;
			}
			if (model.TaskView != null)
			{
				string type = model.TaskView.SolutionTypeName;
				string target = model.TaskView.Target;
				TimeAndExpenseEntryView.UpdateTaskSolutionButtonImage(type, target);
				TimeAndExpenseEntryView.TaskSolutionButtonToolTip = (type == "Other") ? target : type;
			}
			else
			{
				TimeAndExpenseEntryView.UpdateTaskSolutionButtonImage(null, null);
				TimeAndExpenseEntryView.TaskSolutionButtonToolTip = null;
			}
			_timeEntryView.TimerRunning = model.TimerRunning;
			_timeEntryView.ActivityMethodFilter = ActivityMethod.Time;

			// The units tooltip and colour are only updated for entries that have timers.
			if (model.AllTimers.Count > 0)
			{
				decimal units = TimerModel.GetTimerUnits(model.AllTimers);
				// Converts timer units to whole minutes. For example, 0.5 gives 30, and 0.075
				// gives 4.5, which rounds away from zero to 5.
				if (Settings.UserPreferences.Instance.TimeEntryMethod == TimeStyle.Minutes)
					units = Math.Round(60 * units, MidpointRounding.AwayFromZero);
				_timeEntryView.UpdateUnitsToolTipAndColor(model, units);
			}
		}


		//****************************************************************************
		/// <summary>
		/// Override of the LoadSheetEntryData
		/// </summary>
		/// ------------------------------------------------------------------------
		public override void LoadSheetEntryData(DataSet sheetEntryData)
		{
			// Nothing is loaded until both a sheet date and a staff member are selected.
			if (!SelectedSheetDate.HasValue)
			{
				return;
			}

			if (!SelectedStaffKey.HasValue)
				return;

			base.LoadSheetEntryData(sheetEntryData, ActivityMethod.Time, null);
		}


		//****************************************************************************
		protected override ICommonDataAdapter CreateDataAdapterForLoad(ICommonDataService dataService, DataSet dataSet)
		{
			// Clone copies only the schema, so the sheet entry to Timer relation is added to a
			// copy and the caller's DataSet is left unchanged.
			DataSet temp = dataSet.Clone();
			DataSetTools.AddRelation(temp, SheetEntryEntity._TableName, SheetEntryEntity.SheetEntryKey, "Timer", TimerEntity.SheetEntryKey);
			return base.CreateDataAdapterForLoad(dataService, temp);
		}


		//****************************************************************************
		protected override ActivityMethod? Activity
		{
			get
			{
				return ActivityMethod.Time;
			}
		}


		#region Set defaults

		//****************************************************************************
		public override void SetDefaultValues(DataRowView dataRowView)
		{

			base.SetDefaultValues(dataRowView);

			var row = GetSheetEntryModel(dataRowView.Row);
			// An activity left by the base defaults is cleared when it is not a Time activity; a
			// row with no activity is left as is.
			if (row.ActivityView != null && row.ActivityView.ActivityMethodKEY != (int)ActivityMethod.Time)
				row.ActivityKEY = null;

			// New rows are stamped with the staff member and date currently selected on the
			// screen.
			row.StaffKEY = SelectedStaffKey;
			row.SheetDate = SelectedSheetDate;
		}

		//****************************************************************************
		public override void InitializeView()
		{
			base.InitializeView();
			_timeEntryView.ActivityMethodFilter = ActivityMethod.Time;
			_timeEntryView.UpdateUnitCaption();
			_timeEntryView.SkipTimer = Settings.UserPreferences.Instance.EntryTimerSkip;
			_timeEntryView.HideTimer = Settings.UserPreferences.Instance.EntryTimerHide;
		}

		#endregion Set defaults

		public void ToggleTimer(DataRowView sheetEntryRow)
		{
			// Whether to start or stop is decided from the running state read from the row's
			// model.
			TimeEntry_SheetEntryModel model = new TimeEntry_SheetEntryModel(sheetEntryRow.Row, ServiceManager.CurrentDataService);

			if (model.TimerRunning)
			{
				StopTimer(sheetEntryRow);
				return;
			}
			StartTimer(sheetEntryRow);
		}

		public void StoppedTimer(ActiveTimerEventArgs e, DataSet timeAndExpenseEntryDataSet)
		{
			// Reloads only the stopped entry, then rebinds its timer rows.
			LoadSheetEntryData(timeAndExpenseEntryDataSet, e.SheetEntryKey);
			_timeEntryView.TimerBindingSource.DataSource = LoadTimerData(e.SheetEntryKey);
		}

		public bool StartingTimer { get; private set; }

		public void StartTimer(DataRowView sheetEntryRow)
		{
			try
			{
				// Set before any check and cleared in the finally block, so the flag also resets
				// on each early return.
				StartingTimer = true;
				if (sheetEntryRow == null)
				{
					return;
				}
				TimeEntry_SheetEntryModel model = new TimeEntry_SheetEntryModel(sheetEntryRow.Row, ServiceManager.CurrentDataService);

				PrivilegesBase privileges = DataService.Authorization.Privileges;
				// Entering time for oneself needs the ForSelf role, and for another staff member
				// the ForOthers role. With no staff selected, neither check applies.
				if (
					(SelectedStaffKey.HasValue && SelectedStaffKey.Value == this.DataService.Authorization.StaffKey && !privileges.HasRole(Privileges.CSP_Data_TEEntry_EnterTE_ForSelf))
					||
					(SelectedStaffKey.HasValue && SelectedStaffKey.Value != this.DataService.Authorization.StaffKey && !privileges.HasRole(Privileges.CSP_Data_TEEntry_EnterTE_ForOthers))
					)
				{
					MessageBox.Show(_timeEntryView.FindForm(), StringFormatter.Format(TimeAndExpenseEntryStrings.TimeEntryPresenter_InsufficientPrivilegesToStartTimer, new[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Employee).Singular }), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				// Without the NegWIP role, a negative amount or negative units blocks the start.
				if (!privileges.HasRole(Privileges.CSP_Data_TEEntry_NegWIP))
				{
					if ((model.Amount.HasValue && model.Amount.Value < 0) || (model.Units.HasValue && model.Units.Value < 0))
					{
						MessageBox.Show(_timeEntryView.FindForm(), TimeAndExpenseEntryStrings.TimeEntryPresenter_InsufficientPrivilegesToStartTimerWithNegativeWip, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return;
					}
				}

				// A new row gets staff, sheet date and today's entry date before it is saved, each
				// filled only if empty.
				if (model.IsNewRecord.Value)
				{
					if (!model.StaffKEY.HasValue)
					{
						model.StaffKEY = SelectedStaffKey;
					}
					if (model.SheetDate == null)
					{
						model.SheetDate = SelectedSheetDate;
					}
					if (model.EntryDate == null)
					{
						model.EntryDate = DateTime.Today;
					}
				}
				// The table property holds the key only while UpdateRow runs; the finally block
				// removes it even if the save throws.
				sheetEntryRow.Row.Table.ExtendedProperties["IsStoppingTimerForKey"] = model.SheetEntryKEY;
				try
				{
					UpdateRow(sheetEntryRow, false);
				}
				finally
				{
					sheetEntryRow.Row.Table.ExtendedProperties.Remove("IsStoppingTimerForKey");
				}
				// With no billing rate data for the sheet date, the row gets an error and no timer
				// is started, but the timer grid is still reloaded below.
				if (model.GetBillingRateTableData(SelectedSheetDate.Value) == null)
				{
					sheetEntryRow.Row.RowError = StringFormatter.Format(TimeAndExpenseEntryStrings.TimeAndExpenseBasePresenter_StaffHasNoRatesPrompt, new[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Employee).Singular });
				}
				else
				{
					// Begin start the timer
					_timeEntryView.GoToRecord(model.SheetEntryKEY);
					// The timer is started before the try block, so a failure inside it is logged
					// and the sheet data reloaded, but the timer is not stopped.
					ActiveTimerManager.Instance.StartTimer(model.SheetEntryKEY, _timeEntryView, null);
					try
					{
						_timeEntryView.PostRow();
						// UpdateRow saves and refreshes SheetEntryData table, so we need to find the timeAndExpenseEntryData row
						// that was just saved and hence just updated the SheetEntryData table.
						LoadSheetEntryData(SheetEntryData, (int)sheetEntryRow["sheet_entry_KEY"]);

						//this is here to give the unit to update the tool tip
						DataRowView drv = _timeEntryView.CurrentDataRowView(true);
						if (drv != null)
						{
							InitializeDataRow(drv.Row);
						}
						else
						{
							throw new Exception("The CurrentDataRowView is null.");
						}
						//this is so it is safe to tab should the user need to update the notes
						_timeEntryView.SetActiveCell("start_button");
					}
					catch (Exception ex)
					{
						Logger.Warning(new Exception("Warning Exception", ex));
						LoadSheetEntryData(SheetEntryData);
					}
					// End start the timer
				}
				// Runs on both branches, so the timer grid matches the entry whether or not the
				// timer started.
				_timeEntryView.TimerBindingSource.DataSource = LoadTimerData(model.SheetEntryKEY);
			}
			finally
			{
				StartingTimer = false;
			}
		}

		public void StopTimer(DataRowView sheetEntryRow)
		{
			TimeEntry_SheetEntryModel model = new TimeEntry_SheetEntryModel(sheetEntryRow.Row, ServiceManager.CurrentDataService);	// ref needed later in method

			// Begin stop the timer
			// UpdateRow calls Validate and then saves; we want to validate and save here so that the unit calculations will happen
			UpdateRow(sheetEntryRow, false);
			// Only stop the timer if the record is not invalid
			if (!sheetEntryRow.Row.HasErrors)
			{
				ActiveTimerManager.Instance.StopSheetEntryTimer(model.SheetEntryKEY, _timeEntryView, true);
			}
			// Reloads whether or not the timer was stopped, so a row with errors is refreshed too.
			LoadSheetEntryData(SheetEntryData, model.SheetEntryKEY);
			_timeEntryView.TimerBindingSource.DataSource = LoadTimerData(model.SheetEntryKEY);
			if (sheetEntryRow.Row.RowState == DataRowState.Unchanged)
			{
				// this row was already saved to the database, but we want to make sure the time displays.
				sheetEntryRow.Row.SetModified();
			}
			// End stop the timer
		}

		//****************************************************************************
		private void _timerDisplayTimer_Tick(object sender, EventArgs e)
		{
			// The presenter's display timer can tick before a view is assigned.
			if (_timeEntryView == null)
			{
				Logger.Warning("_timerDisplayTimer_Tick:  this._timeEntryView is null - this should not happen.");
				return;
			}
			ModelList<AccumulatedTimerModel> ds = _timeEntryView.TimerBindingSource.DataSource as ModelList<AccumulatedTimerModel>;
			if (ds != null && ds.Count > 0)
			{
				if (ds.Count == 1)
				{
					// Only the last row is recomputed, as the previous row's total plus its own
					// elapsed time; earlier rows keep the totals from LoadTimerData. For example,
					// a previous total of 00:15:00 and 120 elapsed seconds give 00:17:00.
					ds[0].AccumulatedTimeSpan = ds[0].TimerStartUtc.AddSeconds(ds[0].ElapsedSeconds) - ds[0].TimerStartUtc;
				}
				else
				{
					ds[ds.Count - 1].AccumulatedTimeSpan = ds[ds.Count - 2].AccumulatedTimeSpan + (ds[ds.Count - 1].TimerStartUtc.AddSeconds(ds[ds.Count - 1].ElapsedSeconds) - ds[ds.Count - 1].TimerStartUtc);
				}
				_timeEntryView.RefreshTimerGrid();
			}
		}

		#region Solutions

		public void StartProjectSolution(DataRowView dataRowView)
		{
			TimeEntry_SheetEntryModel model = GetSheetEntryModel(dataRowView.Row);

			// UpdateRow runs only when a project is set, and the project timer starts only when
			// UpdateRow returns false.
			if (model.ProjectView != null && !UpdateRow(dataRowView, false))
			{
				ActiveTimerManager.Instance.StartTimerForProject(model.ProjectView.DataSourceRow, true, this, false, model.SheetEntryKEY);
				_timeEntryView.PostRow();
				_timeEntryView.TimerBindingSource.DataSource = LoadTimerData(model.SheetEntryKEY);
			}
		}

		public void StartTaskSolution(DataRowView dataRowView)
		{
			TimeEntry_SheetEntryModel model = GetSheetEntryModel(dataRowView.Row);

			// UpdateRow runs only when a task is set, and the task timer starts only when
			// UpdateRow returns false.
			if (model.TaskView != null && !UpdateRow(dataRowView, false))
			{
				ActiveTimerManager.Instance.StartTimerForTask(model.TaskView.DataSourceRow, true, this, false, model.SheetEntryKEY);
				_timeEntryView.PostRow();
				_timeEntryView.TimerBindingSource.DataSource = LoadTimerData(model.SheetEntryKEY);
			}
		}

		#endregion

		//****************************************************************************
		protected override void OnDataUpdated(bool refreshDataOnly)
		{
			// During StartTimer, every data update is forced into a data-only refresh.
			refreshDataOnly = refreshDataOnly || StartingTimer;
			base.OnDataUpdated(refreshDataOnly);
		}


		#region IDisposable

		//****************************************************************************
		~TimeEntryPresenter()
		{
			// The finalizer passes false, so it only marks the presenter disposed and does not
			// touch the WinForms timer.
			Dispose(false);
		}

		//****************************************************************************
		protected virtual void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					if (_timerDisplayTimer != null)
					{
						// The timer is stopped and its handler detached before disposal, so no
						// tick reaches a disposed presenter.
						_timerDisplayTimer.Stop();
						_timerDisplayTimer.Tick -= _timerDisplayTimer_Tick;
						_timerDisplayTimer.Dispose();
						_timerDisplayTimer = null;
					}
				}
				_disposed = true;
			}
		}

		//****************************************************************************
		/// <summary>
		/// Performs application-defined tasks associated with freeing,
		/// releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// The managed cleanup is done, so the finalizer has nothing left to do.
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
