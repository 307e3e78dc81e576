/*
 * Shows a dashboard grid of days, each expanded into the schedule items, firm closures and Outlook
 * appointments and tasks that fall within the next few days. RefreshData clears the shared
 * DataSet, stamps a new request Guid and starts up to two limited async operations, one for the
 * practice database and one for Outlook. Each completion, cancel or failure handler acts only when
 * the Guid in its output matches the current one, then merges its rows into _displayedData under a
 * lock through UpdateDisplayedData. Grid row events style each item row and compute its duration
 * text, and a click that presses and releases on one spot opens the item. Outlook folder monitors
 * and the options dialog both feed back into RefreshData.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Dates;
using TelveTro.Common.Log;
using TelveTro.Common.Office;
using TelveTro.Common.Office.Outlook;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Images;
using TelveTro.Practice.Infolets.Outlook;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.Practice.Presentation.View.CalendarView;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Practice.Presentation;
using JetBrains.Annotations;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Appearance = Infragistics.Win.Appearance;
using ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle;

namespace TelveTro.Practice.Infolets
{
	[Portlet]
	public class SchedulePortlet : PortletBase
	{
		/// <summary>
		/// Fallback day count, used when State cannot be parsed; with 4, RefreshData asks for
		/// today's midnight through midnight four days later.
		/// </summary>
		private const int DaysToDisplayDefault = 4;
		/// <summary>
		/// Item type codes handled next to ScheduleItemType values; SetItemTypeIcon tests
		/// Enum.IsDefined first, so these reach its switch only when the enum does not define them.
		/// </summary>
		private const int FirmClosureItemType = 8;
		private const int OutlookCalendarItemType = 9;
		private const int OutlookTaskItemType = 10;
		/// <summary>
		/// The output Tuple carries the request Guid back, letting the handlers drop results of a
		/// refresh that has since been superseded.
		/// </summary>
		private readonly LimitedAsyncOperation<Tuple<DateRange, Guid>, Tuple<DataSet, Guid>> _databaseLimiter;
		/// <summary>
		/// The input adds the ShowOutlookTasks flag, and the output has an Exception slot next to
		/// the DataSet and the request Guid.
		/// </summary>
		private readonly LimitedAsyncOperation<Tuple<DateRange, Guid, bool>, Tuple<DataSet, Exception, Guid>> _outlookLimiter;
		private readonly OutlookFolderMonitor _outlookAppointmentEventMonitor;
		private readonly OutlookFolderMonitor _outlookTaskEventMonitor;
		private readonly MenuItem _optionsMenuItem;
		private readonly MenuItem _printGridMenuItem;
		/// <summary>
		/// Grid data source that both async results are merged into; ClearDisplayedData and
		/// UpdateDisplayedData touch it only while holding _displayedDataLock.
		/// </summary>
		private DataSet _displayedData;
		/// <summary>
		/// Set only when a press lands on a hovered item row; MouseUp opens the item only if the
		/// release point is identical.
		/// </summary>
		private Point? _mouseDownLocation;
		private const string ItemIconColumnName = "ItemIcon";
		private const string ActiveItemColumnName = "ActiveItem";
		/// <summary>
		/// Replaced on every RefreshData; handlers compare it with each output's Guid to ignore
		/// stale results.
		/// </summary>
		private Guid _currentRequestId;
		/// <summary>
		/// Set from the limiter handlers and read in UpdateDisplayedData; both must be true before
		/// the wait cursor is reset.
		/// </summary>
		private volatile bool _databaseLimiterDone;
		private volatile bool _outlookLimiterDone;
		private bool _disposed;
		private IContainer components;
		private UltraGrid _grid;
		private int _daysToDisplay = DaysToDisplayDefault;
		private readonly object _displayedDataLock = new object();
		/// <summary>
		/// Snapshot of "now" taken by RefreshData so every row styled in one refresh is compared
		/// against the same instant.
		/// </summary>
		private DateTime _grid_InitializeRow_NowLocal = TrainingDateOverride.Instance.Now;

		public SchedulePortlet()
		{
			// Must run first: it creates _grid, which the print menu item and the mouse handlers
			// below depend on.
			InitializeComponent();
			_optionsMenuItem = new MenuItem(PortletStrings.SchedulePortlet_Options_Menu_Item, _optionsMenuItem_Click);
			_printGridMenuItem = Utilities.CreatePrintGridMenuItem(_grid);
			_grid.DrawFilter = new NoFocusRect();
			_grid.MouseDown += _grid_MouseDown;
			_grid.MouseUp += _grid_MouseUp;
			_grid.MouseEnterElement += _grid_MouseEnterElement;
			_grid.MouseLeaveElement += _grid_MouseLeaveElement;
			// Handlers are bound here once; RefreshData only calls Start with a fresh range and
			// Guid.
			_databaseLimiter = new LimitedAsyncOperation<Tuple<DateRange, Guid>, Tuple<DataSet, Guid>>(new ScheduleDataPracticeAsyncOperation(this), this, _databaseLimiter_Completed, _databaseLimiter_Cancelled, _databaseLimiter_Failed);
			_outlookLimiter = new LimitedAsyncOperation<Tuple<DateRange, Guid, bool>, Tuple<DataSet, Exception, Guid>>(new ScheduleDataOutlookAsyncOperation(this), this, _outlookLimiter_Completed, _outlookLimiter_Cancelled, _outlookLimiter_Failed);
			// An empty schema gives the grid its bands before any data arrives.
			_displayedData = ScheduleData.GetSchema();
			_outlookAppointmentEventMonitor = new OutlookFolderMonitor();
			_outlookTaskEventMonitor = new OutlookFolderMonitor();
			// All three options default to on; ShowOutlookTasks is read again in
			// MonitorOutlookFolders and RefreshData.
			ShowHours = true;
			ShowOutlookTasks = true;
			ShowScheduleItems = true;
		}

		public static string PortletName
		{
			get { return Strings.SchedulePortlet_PortletName; }
		}

		/// <summary>
		/// Opens an item only on a true click: press and release at the same pixel, so a drag from
		/// (10,20) to (11,20) does nothing.
		/// </summary>
		private void _grid_MouseUp(object sender, MouseEventArgs e)
		{
			if (!_mouseDownLocation.HasValue)
			{
				return;
			}
			Point mouseUpLocation = e.Location;
			// Point is compared with the nullable field through lifted equality; any movement at
			// all cancels the open.
			if (mouseUpLocation != _mouseDownLocation)
			{
				return;
			}

			UltraGridCell clickedCell = GridEffects.GetClickedCell(sender, e);
			if (clickedCell == null)
			{
				return;
			}

			// Safe to treat as an item row because MouseDown only records a location for rows in
			// the item band.
			int type = (int)clickedCell.Row.Cells["Type"].Value;
			OpenItem(clickedCell.Row, type);
		}

		private void _grid_MouseDown(object sender, MouseEventArgs e)
		{
			UltraGridCell clickedCell = GridEffects.GetClickedCell(sender, e);
			if (clickedCell != null)
			{
				UltraGridRow row = clickedCell.Row;
				// The hand cursor is present only while the row is hovered, since
				// MouseEnterElement sets it and MouseLeaveElement restores the saved appearance.
				if (row.Band.Key == "Day__Item__DayKey" && row.Appearance.Cursor == Cursors.Hand)
				{
					_mouseDownLocation = e.Location;
					return;
				}
			}
			// Cleared for any other press so a later release cannot reuse an old location.
			_mouseDownLocation = null;
		}

		protected override void OnInitialized()
		{
			base.OnInitialized();
			// Portlet options and print come first, then a separator, then the dashboard's own
			// menu merged in below.
			ContextMenu = new ContextMenu(new[] { _optionsMenuItem, _printGridMenuItem, new MenuItem("-") });
			ContextMenu.MergeMenu(DashboardContextMenu);
			// The grid is bound here rather than in the constructor, once the portlet is
			// initialized.
			_grid.DataSource = _displayedData;
			if (OutlookManager.IsOutlookInstalled)
			{
				MonitorOutlookFolders();
			}
		}

		private void MonitorOutlookFolders()
		{
			// The calendar folder is always watched; tasks only when ShowOutlookTasks is true at
			// this moment, so later changes to that flag do not add or remove the task
			// subscription.
			_outlookAppointmentEventMonitor.FolderItemsChanged += _outlookAppointmentEventMonitor_FolderItemsChanged;
			try
			{
				_outlookAppointmentEventMonitor.SetFolderToMonitor(OlDefaultFolders.olFolderCalendar);
				if (ShowOutlookTasks)
				{
					_outlookTaskEventMonitor.FolderItemsChanged += _outlookTaskEventMonitor_FolderItemsChanged;
					_outlookTaskEventMonitor.SetFolderToMonitor(OlDefaultFolders.olFolderTasks);
				}
			}
			catch (OutlookComWrapperException exception)
			{
				// The warning is logged, then a pool thread marshals OutlookErrorForm.Show back
				// onto the UI thread with Invoke, so the dialog appears after initialization
				// finishes rather than inside it.
				Logger.Warning(exception);
				ThreadPool.QueueUserWorkItem(x => Invoke(new Action<IWin32Window, OutlookComWrapperException>(OutlookErrorForm.Show), this, exception));
			}
		}

		private void ClearDisplayedData()
		{
			lock (_displayedDataLock)
			{
				DataSetTools.Clear(_displayedData);
			}
		}

		private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// Band 0 holds the day rows and band 1 the items under each day.
			ConfigureDayBand(e.Layout.Bands[0]);
			ConfigureItemBand(e.Layout.Bands[1]);
			// Everything is read-only and unselectable; clicks are handled by the mouse events
			// rather than by grid selection.
			_grid.DisplayLayout.BorderStyle = UIElementBorderStyle.None;
			_grid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
			_grid.DisplayLayout.Override.AllowColMoving = AllowColMoving.NotAllowed;
			_grid.DisplayLayout.Override.AllowColSwapping = AllowColSwapping.NotAllowed;
			_grid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
			_grid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
			_grid.DisplayLayout.Override.ExpansionIndicator = ShowExpansionIndicator.Never;
			_grid.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
			_grid.DisplayLayout.Override.SelectTypeCell = SelectType.None;
			_grid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
			_grid.DisplayLayout.Override.SelectTypeRow = SelectType.None;
			_grid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
			_grid.DisplayLayout.RowConnectorStyle = RowConnectorStyle.None;
			_grid.DisplayLayout.AutoFitStyle = AutoFitStyle.ExtendLastColumn;
			_grid.DisplayLayout.MaxRowScrollRegions = 1;
			_grid.DisplayLayout.MaxColScrollRegions = 1;
		}

		[NotNull]
		private static string GetDurationDescription([NotNull] ScheduleItemResolvedDates resolved)
		{
			if (resolved.IsPushed && resolved.Lateness != ScheduleItemLateness.None)
			{
				return GetLatenessDescription(resolved.Lateness);
			}
			return GetDurationDescription(resolved.IsAllDayEvent, resolved.TargetsLocal.LowerInclusive, resolved.TargetsLocal.UpperExclusive);
		}

		[NotNull]
		private static string GetDurationDescription(bool allDayEvent, DateTime start, DateTime end)
		{
			if (allDayEvent)
			{
				return PortletStrings.SchedulePortlet_All_Day_Event;
			}
			return StringFormatter.Format(PortletStrings.SchedulePortlet_Date_Range_Format_String, start.ToString("t", Formatter.CurrentCulture), end.ToString("t", Formatter.CurrentCulture));
		}

		[NotNull]
		private static string GetLatenessDescription(ScheduleItemLateness lateness)
		{
			if ((lateness & ScheduleItemLateness.PastCurrentDue) != ScheduleItemLateness.None)
			{
				return PortletStrings.SchedulePortlet_Lateness_Past_Due_Date;
			}
			if ((lateness & ScheduleItemLateness.PastTargetComplete) != ScheduleItemLateness.None)
			{
				return PortletStrings.SchedulePortlet_Lateness_Past_Complete_Date;
			}
			if ((lateness & ScheduleItemLateness.PastTargetStart) != ScheduleItemLateness.None)
			{
				return PortletStrings.SchedulePortlet_Lateness_Past_Start_Date;
			}
			return string.Empty;
		}

		/// <summary>
		/// Shows only Date (origin 0, spanning 4) and Hours (origin 5, spanning 2) on one line;
		/// every other column of the day table is hidden.
		/// </summary>
		private void ConfigureDayBand([NotNull] UltraGridBand band)
		{
			band.RowLayoutStyle = RowLayoutStyle.ColumnLayout;
			band.Override.BorderStyleCell = UIElementBorderStyle.None;
			band.Override.BorderStyleRow = UIElementBorderStyle.RaisedSoft;
			band.Override.RowSizing = RowSizing.AutoFixed;
			band.Override.RowSizingAutoMaxLines = 6;
			foreach (UltraGridColumn c in band.Columns)
			{
				c.RowLayoutColumnInfo.LabelPosition = LabelPosition.None;
				if (c.Key == "Date")
				{
					c.RowLayoutColumnInfo.LabelPosition = LabelPosition.None;
					c.RowLayoutColumnInfo.OriginX = 0;
					c.RowLayoutColumnInfo.OriginY = 0;
					c.RowLayoutColumnInfo.PreferredCellSize = new Size(150, 0);
					c.RowLayoutColumnInfo.SpanX = 4;
					c.RowLayoutColumnInfo.SpanY = 2;
					c.Hidden = false;
					// "D" is the long date pattern; the band is then sorted by Date ascending,
					// because the second argument of Add is the descending flag.
					c.Format = "D";
					c.CellAppearance.FontData.Bold = DefaultableBoolean.True;
					c.CellAppearance.FontData.Name = "Microsoft Sans Serif";
					c.CellAppearance.FontData.SizeInPoints = 8.25f;
					band.SortedColumns.Add(c, false);
				}
				else if (c.Key == "Hours")
				{
					c.RowLayoutColumnInfo.LabelPosition = LabelPosition.None;
					c.RowLayoutColumnInfo.OriginX = 5;
					c.RowLayoutColumnInfo.OriginY = 0;
					c.RowLayoutColumnInfo.PreferredCellSize = new Size(80, 0);
					c.RowLayoutColumnInfo.SpanX = 2;
					c.RowLayoutColumnInfo.SpanY = 2;
					// Hours stays in the layout but is hidden when ShowHours is off.
					c.Hidden = !ShowHours;
					c.CellAppearance.TextHAlign = HAlign.Right;
					c.CellAppearance.FontData.Bold = DefaultableBoolean.False;
					c.CellAppearance.FontData.Name = "Microsoft Sans Serif";
					c.CellAppearance.FontData.SizeInPoints = 8f;
				}
				else
				{
					c.Hidden = true;
				}
			}
		}

		private static void ConfigureItemBand([NotNull] UltraGridBand band)
		{
			band.RowLayoutStyle = RowLayoutStyle.ColumnLayout;
			band.Override.BorderStyleCell = UIElementBorderStyle.None;
			band.Override.BorderStyleRow = UIElementBorderStyle.None;
			band.Override.RowSizing = RowSizing.AutoFixed;
			band.Override.RowSizingAutoMaxLines = 6;
			band.Indentation = 0;
			// Unbound image columns are added only if missing, so repeated layout passes, such as
			// after UpdateDisplayedData rebinds the grid, do not add them again.
			if (!band.Columns.Exists(ItemIconColumnName))
			{
				UltraGridColumn column = band.Columns.Add(ItemIconColumnName);
				column.CellActivation = Activation.Disabled;
				column.CellAppearance.ImageHAlign = HAlign.Center;
				column.CellAppearance.ImageVAlign = VAlign.Top;
				column.ButtonDisplayStyle = ButtonDisplayStyle.Always;
				column.Hidden = false;
			}
			if (!band.Columns.Exists(ActiveItemColumnName))
			{
				UltraGridColumn column = band.Columns.Add(ActiveItemColumnName);
				column.CellActivation = Activation.Disabled;
				column.CellAppearance.ImageHAlign = HAlign.Left;
				column.CellAppearance.ImageVAlign = VAlign.Top;
				column.ButtonDisplayStyle = ButtonDisplayStyle.Always;
				column.Hidden = false;
			}

			// Visible order left to right is ActiveItem, DurationDescription, ItemIcon,
			// Description; all other data columns are hidden but still usable for sorting and
			// lookups.
			foreach (UltraGridColumn c in band.Columns)
			{
				c.RowLayoutColumnInfo.LabelPosition = LabelPosition.None;
				if (c.Key == ActiveItemColumnName)
				{
					c.RowLayoutColumnInfo.LabelPosition = LabelPosition.None;
					c.RowLayoutColumnInfo.OriginX = 0;
					c.RowLayoutColumnInfo.OriginY = 0;
					c.RowLayoutColumnInfo.PreferredCellSize = new Size(10, 0);
					c.RowLayoutColumnInfo.SpanX = 1;
					c.RowLayoutColumnInfo.SpanY = 1;
					c.Hidden = false;
				}
				else if (c.Key == "DurationDescription")
				{
					c.RowLayoutColumnInfo.LabelPosition = LabelPosition.None;
					c.RowLayoutColumnInfo.OriginX = 1;
					c.RowLayoutColumnInfo.OriginY = 0;
					c.RowLayoutColumnInfo.PreferredCellSize = new Size(120, 0);
					c.RowLayoutColumnInfo.SpanX = 1;
					c.RowLayoutColumnInfo.SpanY = 1;
					c.Hidden = false;
				}
				else if (c.Key == ItemIconColumnName)
				{
					c.RowLayoutColumnInfo.LabelPosition = LabelPosition.None;
					c.RowLayoutColumnInfo.OriginX = 2;
					c.RowLayoutColumnInfo.OriginY = 0;
					c.RowLayoutColumnInfo.PreferredCellSize = new Size(25, 0);
					c.RowLayoutColumnInfo.SpanX = 1;
					c.RowLayoutColumnInfo.SpanY = 1;
					c.Hidden = false;
				}
				else if (c.Key == "Description")
				{
					c.Hidden = false;
					c.RowLayoutColumnInfo.LabelPosition = LabelPosition.None;
					c.RowLayoutColumnInfo.OriginX = 3;
					c.RowLayoutColumnInfo.OriginY = 0;
					c.RowLayoutColumnInfo.PreferredCellSize = new Size(100, 0);
					c.RowLayoutColumnInfo.SpanX = 1;
					c.RowLayoutColumnInfo.SpanY = 1;
					c.CellMultiLine = DefaultableBoolean.True;
				}
				else
				{
					c.Hidden = true;
				}
			}
			// Rows with time-of-day data come first (descending on a bool puts true first), then
			// non-overdue before overdue, then by start time and description.
			band.SortedColumns.Add(band.Columns["HasTimeOfDayData"], true);
			band.SortedColumns.Add(band.Columns["Overdue"], false);
			band.SortedColumns.Add(band.Columns["StartTime"], false);
			band.SortedColumns.Add(band.Columns["Description"], false);
		}

		protected bool ShowScheduleItems { get; set; }

		protected bool ShowHours { get; set; }

		protected bool ShowOutlookTasks { get; set; }

		public override void RefreshData()
		{
			base.RefreshData();
			// Old rows are cleared before the new request starts so the grid never shows the
			// previous range mixed with the new one.
			ClearDisplayedData();
			// Any result still in flight from an earlier call now carries a non-matching Guid and
			// will be ignored.
			_currentRequestId = Guid.NewGuid();
			Cursor = Cursors.AppStarting;
			DateTime nowLocal = TrainingDateOverride.Instance.Now;
			DateTime startDate = nowLocal.Date;
			// Example: at 14:30 on day D with 4 days, the range runs from D 00:00 to D+4 00:00.
			DateTime endDate = startDate.AddDays(_daysToDisplay).Date;
			var data = new DateRange(startDate, endDate);
			var dataArg = Tuple.Create(data, _currentRequestId, ShowOutlookTasks);

			ThrobberVisible = true;
			// Both flags are reset before either operation starts; a source that is skipped is
			// marked done right away so the completion checks can still pass.
			_outlookLimiterDone = false;
			_databaseLimiterDone = false;

			if (OutlookManager.IsOutlookInstalled)
			{
				_outlookLimiter.Start(dataArg);
			}
			else
			{
				_outlookLimiterDone = true;
			}

			// Stored before the database request starts so rows initialized from its results use
			// this snapshot.
			_grid_InitializeRow_NowLocal = nowLocal;

			if (ShowScheduleItems)
			{
				_databaseLimiter.Start(Tuple.Create(data, _currentRequestId));
			}
			else
			{
				_databaseLimiterDone = true;
			}
		}

		private void _outlookLimiter_Cancelled(object sender, EventArgs e)
		{
			// Only the current request counts; a cancel still merges an empty schema so the
			// throbber and cursor logic runs.
			if (_currentRequestId == _outlookLimiter.Output.Item3)
			{
				_outlookLimiterDone = true;
				UpdateDisplayedData(ScheduleData.GetSchema());
			}
		}

		private void _outlookLimiter_Failed(object sender, ThreadExceptionEventArgs e)
		{
			// A failure is logged and treated like an empty result for the current request.
			if (_currentRequestId == _outlookLimiter.Output.Item3)
			{
				_outlookLimiterDone = true;
				Logger.Warning(e.Exception);
				UpdateDisplayedData(ScheduleData.GetSchema());
			}
		}

		private void _outlookLimiter_Completed(object sender, EventArgs e)
		{
			// Item1 holds the Outlook rows; the Exception slot in Item2 is not consulted here.
			if (_currentRequestId == _outlookLimiter.Output.Item3)
			{
				_outlookLimiterDone = true;
				UpdateDisplayedData(_outlookLimiter.Output.Item1);
			}
		}

		private void _databaseLimiter_Failed(object sender, ThreadExceptionEventArgs e)
		{
			if (_currentRequestId == _databaseLimiter.Output.Item2)
			{
				_databaseLimiterDone = true;
				Logger.Warning(e.Exception);
				UpdateDisplayedData(ScheduleData.GetSchema());
			}
		}

		private void _databaseLimiter_Completed(object sender, EventArgs e)
		{
			if (_currentRequestId == _databaseLimiter.Output.Item2)
			{
				_databaseLimiterDone = true;
				UpdateDisplayedData(_databaseLimiter.Output.Item1);
			}
		}

		private void _databaseLimiter_Cancelled(object sender, EventArgs e)
		{
			if (_currentRequestId == _databaseLimiter.Output.Item2)
			{
				_databaseLimiterDone = true;
				UpdateDisplayedData(ScheduleData.GetSchema());
			}
		}

		/// <summary>
		/// Called from the limiter handlers; returns early once disposed so late completions do not
		/// touch a disposed grid.
		/// </summary>
		private void UpdateDisplayedData([NotNull] DataSet dataSet)
		{
			if (_disposed)
			{
				return;
			}
			if (dataSet == null)
			{
				return;
			}

			lock (_displayedDataLock)
			{
				UltraGrid grid = _grid;
				if (grid == null)
				{
					return;
				}
				// The grid is unbound during Merge and rebound afterwards, so it picks up the
				// merged rows in one pass.
				grid.DataSource = null;
				try
				{
					_displayedData.Merge(dataSet);
				}
				catch (InvalidOperationException exception)
				{
					Logger.Warning(exception);
					_displayedData = ScheduleData.GetSchema();
					dataSet = _displayedData;
				}
				grid.DataSource = _displayedData;
				DataTable dayTable = dataSet.Tables["Day"];
				// The throbber hides as soon as any batch brings day rows, or once both sources
				// are done even if both came back empty.
				if ((dayTable != null && dayTable.Rows.Count > 0) ||
				    (_databaseLimiterDone && _outlookLimiterDone))
				{
					ThrobberVisible = false;
				}
				// The wait cursor set by RefreshData stays until both sources have reported.
				if (_databaseLimiterDone && _outlookLimiterDone)
				{
					Cursor = Cursors.Default;
				}
				// Rebinding collapses rows, so all levels are expanded again to show items under
				// their days.
				grid.Rows.ExpandAll(true);
			}
		}

		public static bool IsAvailable
		{
			get { return ServiceManager.CurrentDataService.License.IsStaffManagementEnabled; }
		}

		#region IPortletState Members

		/// <summary>
		/// Persists only the day count, written with the invariant culture so it round-trips across
		/// locales.
		/// </summary>
		public override string State
		{
			get { return _daysToDisplay.ToString(CultureInfo.InvariantCulture); }
			set
			{
				// TryParse writes into the field directly; on failure it is overwritten with the
				// default, and StateInitialized is set either way.
				if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out _daysToDisplay))
				{
					_daysToDisplay = DaysToDisplayDefault;
				}
				StateInitialized = true;
			}
		}

		#endregion

		#region IContextPrivilegeSupplier Members

		public static Hashtable ContextPrivileges
		{
			get
			{
				// A new table is built on each call, mapping the "Staff" context to the schedule
				// view privilege.
				var hashtable = new Hashtable();
				hashtable["Staff"] = Privileges.CSP_View_StaffDash_Schedule;
				return hashtable;
			}
		}

		#endregion

		private void _grid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			UltraGridRow row = e.Row;
			// Only item rows are styled; day rows keep the band defaults.
			if (row.Band.Key == "Day__Item__DayKey")
			{
				UpdateItemRowAppearance(row, _grid_InitializeRow_NowLocal);
			}
		}

		public override void PerformTranslation()
		{
			base.PerformTranslation();
			if (_grid.DisplayLayout.Bands.Count > 0)
			{
				UltraGridBand dayBand = _grid.DisplayLayout.Bands[0];
				if (dayBand.Columns.Exists("Hours"))
				{
					// The Hours format comes from translated strings, so it is reapplied on each
					// translation.
					dayBand.Columns["Hours"].Format = PortletStrings.SchedulePortlet_Hours_Format;
				}
				// Firing InitializeRow again recomputes DurationDescription and styling in the new
				// language for both bands.
				dayBand.Layout.Rows.Refresh(RefreshRow.FireInitializeRow, true);
				if (_grid.DisplayLayout.Bands.Count > 1)
				{
					_grid.DisplayLayout.Bands[1].Layout.Rows.Refresh(RefreshRow.FireInitializeRow, true);
				}
			}
			_optionsMenuItem.Text = PortletStrings.SchedulePortlet_Options_Menu_Item;
			Utilities.PerformTranslationOnMenuItems(_printGridMenuItem, null);
		}

		[NotNull]
		private static string GetDurationDescription([NotNull] DataRow itemRow)
		{
			// Field<T> reads typed values, so these columns are expected to hold non-null bool,
			// DateTime and int values.
			bool allDayEvent = itemRow.Field<bool>("AllDayEvent");
			DateTime startTime = itemRow.Field<DateTime>("StartTime");
			DateTime stopTime = itemRow.Field<DateTime>("StopTime");
			bool overdue = itemRow.Field<bool>("Overdue");
			int type = itemRow.Field<int>("Type");
			// Outlook appointments show a time range or the all-day text; Outlook tasks show
			// nothing unless overdue, then the past-due text; firm closures always show the
			// all-day text.
			if (type == OutlookCalendarItemType)
			{
				if (!allDayEvent)
				{
					return StringFormatter.Format(PortletStrings.SchedulePortlet_Date_Range_Format_String, startTime.ToString("t", Formatter.CurrentCulture), stopTime.ToString("t", Formatter.CurrentCulture));
				}
				return PortletStrings.SchedulePortlet_All_Day_Event;
			}
			if (type == OutlookTaskItemType)
			{
				if (!overdue)
				{
					return string.Empty;
				}
				return GetLatenessDescription(ScheduleItemLateness.PastCurrentDue);
			}
			if (type == FirmClosureItemType)
			{
				return GetDurationDescription(true, startTime, stopTime);
			}
			// Practice items are resolved through ScheduleItemModel at the current time, not at
			// the refresh snapshot used for row colors.
			using (var model = new ScheduleItemModel(ServiceManager.CurrentDataService))
			{
				model.DataSourceRow = itemRow;
				ScheduleItemResolvedDates resolved = model.ResolveDates(TrainingDateOverride.Instance.Now);
				return GetDurationDescription(resolved);
			}
		}

		private static void UpdateItemRowAppearance([NotNull] UltraGridRow row, DateTime nowLocal)
		{
			UltraGridCell activeCell = row.Cells[ActiveItemColumnName];
			DateTime? targetDue = Utilities.GetRowValue<DateTime?>(row, "StartTime");
			DateTime? targetComplete = Utilities.GetRowValue<DateTime?>(row, "StopTime");
			bool? completed = Utilities.GetRowValue<bool?>(row, "Completed");
			int type = (int)row.Cells["Type"].Value;
			bool appointmentOrEvent = false;
			// A missing start becomes MinValue and a missing stop MaxValue, so an open end always
			// counts as already started or not yet finished.
			targetDue = targetDue.HasValue ? targetDue : DateTime.MinValue;
			targetComplete = targetComplete.HasValue ? targetComplete : DateTime.MaxValue;
			bool overdue = GetOverdue(row);
			bool taskNotComplete = type == (int)ScheduleItemType.MasterTask && completed.HasValue && !completed.Value;
			bool allDayEventOrAppointment = Utilities.GetRowValue<bool>(row, "AllDayEvent");
			// Red wins: the row is overdue, or it is an incomplete master task whose start has
			// passed.
			if (overdue || (taskNotComplete && nowLocal > targetDue.Value))
			{
				row.Appearance.ForeColor = Color.Red;
			}
			else if ((nowLocal >= targetDue.Value) && (nowLocal <= targetComplete.Value))
			{
				activeCell.Appearance.Image = Loader.LoadImage("ActiveArrow", ResourceLoader.ImageTypes.Small);
				row.Appearance.ForeColor = SystemColors.ControlText;
			}
			else if (nowLocal > targetComplete.Value && !allDayEventOrAppointment ||
			         (completed.HasValue && completed.Value))
			{
				activeCell.Appearance.Image = null;
				appointmentOrEvent = true;
				row.Appearance.ForeColor = SystemColors.ControlDark;
			}
			UltraGridCell itemIconCell = row.Cells[ItemIconColumnName];
			// The icon is drawn disabled only for greyed rows that are neither overdue nor an
			// incomplete task.
			SetItemTypeIcon(type, !(overdue || taskNotComplete) && appointmentOrEvent, itemIconCell);
			// The finished appearance is saved in Tag so MouseLeaveElement can undo the hover
			// styling.
			row.Tag = row.Appearance.Clone();
			row.Cells["DurationDescription"].Value = GetDurationDescription(((DataRowView)row.ListObject).Row);
		}

		private static void SetItemTypeIcon(int scheduleType, bool disabled, [NotNull] UltraGridCell cell)
		{
			// Known ScheduleItemType values get their own icon and translated tooltip; an unknown
			// value outside the three extra codes leaves the cell as it was.
			if (Enum.IsDefined(typeof(ScheduleItemType), scheduleType))
			{
				var type = (ScheduleItemType)scheduleType;
				cell.Appearance.Image = ScheduleItemIcons.GetScheduleItemTypeImage(type, disabled);
				cell.ToolTipText = TelveTro.Practice.Controls.EnumCache.GetTranslatedEnumDescription(type);
				return;
			}
			switch (scheduleType)
			{
				case FirmClosureItemType:
					{
						cell.ToolTipText = PortletStrings.SchedulePortlet_Holiday;
						cell.Appearance.Image = Loader.LoadImage("Holiday", ResourceLoader.ImageTypes.Small, disabled);
						break;
					}
				case OutlookCalendarItemType:
					{
						cell.Appearance.Image = Loader.LoadImage("ViewOutlookCalendar", ResourceLoader.ImageTypes.Small, disabled);
						cell.ToolTipText = PortletStrings.SchedulePortlet_Outlook_Appointment;
						break;
					}
				case OutlookTaskItemType:
					{
						cell.Appearance.Image = Loader.LoadImage("ViewOutlookTasks", ResourceLoader.ImageTypes.Small, disabled);
						cell.ToolTipText = PortletStrings.SchedulePortlet_Outlook_Task;
						break;
					}
			}
		}

		private void _optionsMenuItem_Click(object sender, EventArgs e)
		{
			using (var form = new SchedulePortletOptionsForm())
			{
				// The dialog is owned by the dashboard form; only OK applies the new day count and
				// reloads.
				form.DaysToDisplay = _daysToDisplay;
				if (form.ShowDialog(Dashboard.FindForm()) == DialogResult.OK)
				{
					_daysToDisplay = form.DaysToDisplay;
					RefreshData();
				}
			}
		}

		private static void _grid_MouseLeaveElement(object sender, UIElementEventArgs e)
		{
			var cell = e.Element.GetContext(typeof (UltraGridCell)) as UltraGridCell;
			if (cell != null && cell.Row.Band.Key == "Day__Item__DayKey")
			{
				var appearance = cell.Row.Tag as Appearance;
				if (appearance != null)
				{
					// A clone is assigned so the copy in Tag stays untouched for the next hover.
					cell.Row.Appearance = (Appearance)appearance.Clone();
				}
			}
		}

		private static void _grid_MouseEnterElement(object sender, UIElementEventArgs e)
		{
			var cell = e.Element.GetContext(typeof (UltraGridCell)) as UltraGridCell;
			if (cell != null && cell.Row.Band.Key == "Day__Item__DayKey")
			{
				// Hover styling is written onto the live row appearance; the hand cursor also arms
				// MouseDown for opening.
				cell.Row.Appearance.FontData.Underline = DefaultableBoolean.True;
				cell.Row.Appearance.ForeColor = Color.Blue;
				cell.Row.Appearance.Cursor = Cursors.Hand;
			}
		}

		[CanBeNull]
		private static string GetEntryId([NotNull] UltraGridRow row)
		{
			// The as cast yields null when the cell holds anything other than a string, for
			// example DBNull.
			return row.Cells["OutlookEntryID"].Value as string;
		}

		[CanBeNull]
		private static string GetStoreId([NotNull] UltraGridRow row)
		{
			return row.Cells["OutlookStoreID"].Value as string;
		}

		private static int GetScheduleItemKey(UltraGridRow row)
		{
			// Unboxing cast that expects the cell to hold an int key.
			return (int)row.Cells["ScheduleItemKey"].Value;
		}

		private static bool GetOverdue([NotNull] UltraGridRow row)
		{
			return (bool)row.Cells["Overdue"].Value;
		}

		public override void HeaderClickAction()
		{
			base.HeaderClickAction();
			// Opens the staff calendar for users with the staff calendar privilege when Outlook is
			// installed, or when either management privilege check grants it.
			if ((ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_View_StaffCal) &&
			     OutlookManager.IsOutlookInstalled) ||
				(PresentationUtility.GetProjectManagementPrivilege(ServiceManager.CurrentAuthorization.Privileges, Privileges.CSP_View_StaffCal) ||
				 PresentationUtility.GetStaffManagementPrivilege(ServiceManager.CurrentAuthorization.Privileges, Privileges.CSP_View_StaffCal)))
			{
				OpenStaffCalendarScreen();
			}
		}

		private void OpenStaffCalendarScreen()
		{
			ScreenContainerPanel container = ScreenContainerPanel.GetMyScreenContainer(this);
			container.DoLink(typeof(StaffCalendarScreen), new CalendarViewLinkInfo());
		}

		private void OpenItem(UltraGridRow row, int itemType)
		{
			switch (itemType)
			{
				// Firm closures open firm setup on the Benefit tab, and schedule portlets are
				// refreshed whatever the user did there.
				case FirmClosureItemType:
					Utilities.OpenFirmSetupScreen(this, FirmSetupControlTab.Benefit);
					Utilities.RefreshScheduleItemPortlets(Dashboard);
					break;
				case (int)ScheduleItemType.MasterEvent:
				case (int)ScheduleItemType.SingleEvent:
				case (int)ScheduleItemType.MasterAppointment:
				case (int)ScheduleItemType.SingleAppointment:
				case (int)ScheduleItemType.MasterTask:
				case (int)ScheduleItemType.SingleTask:
				case (int)ScheduleItemType.MasterMilestone:
					{
						ScheduleItemType scheduleItemType = (ScheduleItemType)itemType;
						var options = new OpenScheduleItemArgs { ScheduleItemType = scheduleItemType, ScheduleItemKey = GetScheduleItemKey(row) };
						// Portlets are refreshed only when the item form returns a value.
						if (SchedulingItemForm.OpenScheduleItem(this, options).HasValue)
						{
							Utilities.RefreshScheduleItemPortlets(Dashboard);
						}
						break;
					}
				case OutlookCalendarItemType:
				case OutlookTaskItemType:
					{
						string storeId = GetStoreId(row);
						string entryId = GetEntryId(row);
						// Both Outlook IDs are needed to look the item up; if either is missing or
						// empty the click does nothing.
						if (!string.IsNullOrEmpty(storeId) && !string.IsNullOrEmpty(entryId))
						{
							try
							{
								using (Item item = OutlookManager.Instance.MapiNamespace.GetItemFromID(entryId, storeId) as Item)
								{
									if (item != null)
									{
										var startTime = row.Cells["StartTime"].Value as DateTime?;
										// The row's start time is passed along with the item, or
										// null when the cell holds no DateTime.
										OutlookManager.DisplayItem(this, item, startTime);
									}
								}
							}
							catch (OutlookComWrapperException e)
							{
								// COM errors while opening are logged at info level and shown to
								// the user.
								Logger.Info(e);
								OutlookErrorForm.Show(this, e);
							}
						}
						break;
					}
			}
		}

		private void _outlookTaskEventMonitor_FolderItemsChanged(object o, EventArgs e)
		{
			// BeginInvoke queues the reload on the UI thread and returns at once.
			BeginInvoke(new Action(RefreshData));
		}

		private void _outlookAppointmentEventMonitor_FolderItemsChanged(object a, EventArgs b)
		{
			BeginInvoke(new Action(RefreshData));
		}

		protected override void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}
			// _disposed is set only on an explicit dispose; UpdateDisplayedData checks it to
			// ignore completions that arrive afterwards.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				_outlookAppointmentEventMonitor.Dispose();
				_outlookTaskEventMonitor.Dispose();
				_databaseLimiter.Dispose();
				_outlookLimiter.Dispose();
				_disposed = true;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the grid docked to fill the portlet and hooks InitializeLayout and InitializeRow;
		/// the mouse events are hooked later in the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			Appearance gridAppearance = new Appearance();
			_grid = new UltraGrid();
			((ISupportInitialize)_grid).BeginInit();
			SuspendLayout();
			//
			// _grid
			//
			gridAppearance.BackColor = SystemColors.Window;
			_grid.DisplayLayout.Appearance = gridAppearance;
			_grid.DisplayLayout.ScrollStyle = ScrollStyle.Immediate;
			_grid.Dock = DockStyle.Fill;
			_grid.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			_grid.Location = new Point(0, 0);
			_grid.Name = "_grid";
			_grid.Size = new Size(250, 195);
			_grid.TabIndex = 0;
			_grid.InitializeLayout += _grid_InitializeLayout;
			_grid.InitializeRow += _grid_InitializeRow;
			//
			// SchedulePortlet
			//
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_grid);
			Name = "SchedulePortlet";
			Size = new Size(250, 195);
			((ISupportInitialize)_grid).EndInit();
			ResumeLayout(false);
		}
	}
}
