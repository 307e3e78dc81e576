/*
 * A staff dashboard portlet that shows two read-only grids: the user's running timers and today's
 * time entries. RefreshData hides the content, shows a throbber and starts an
 * AsyncOperationLimiter wrapping a DailyTimeAsyncOperation. The limiter's Completed, Failed or
 * Cancelled handler then binds the result tables or hides the content. A one-second WinForms timer
 * recomputes each running timer's elapsed and total time in place. Clicking a link cell in either
 * grid, or the portlet header, opens the Time Entry screen, but only when the user holds both
 * time-entry privileges.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Security;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Resources;
using TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets.FinancialSummary
{
    /// <summary>
    /// Marks the class as a dashboard portlet; the static PortletName, IsAvailable and
    /// ContextPrivileges members below describe it to the dashboard.
    /// </summary>
    [Portlet]
    public class DailyTimePortlet : PortletBase
    {
        /// <summary>
        /// Width given to every column of the active-timers grid.
        /// </summary>
        private const int ColumnWidth = 75;
        private Panel _primaryPanel;
        private Label _todaysTimeLabel;
        private CommonAccessGrid _activeTimersGrid;
        private Label _activeTimersLabel;
        private Panel _activeTimersPanel;
        private Panel _todaysTimePanel;
        private Splitter _splitter;
        private System.Windows.Forms.Timer _timer;
        private CommonAccessGrid _todaysTimeGrid;
        private IContainer components;
        /// <summary>
        /// Supplies the Results tables for both grids, not only the active timers; it is created
        /// once and reused on every refresh.
        /// </summary>
        private readonly DailyTimeAsyncOperation _activeTimersAsyncOperation;
        /// <summary>
        /// Null only after Dispose; RefreshData calls Start on it.
        /// </summary>
        private AsyncOperationLimiter _limiter;
        private bool _disposed;

        /// <summary>
        /// Unsubscribes from the limiter before disposing it, so no completion event reaches a
        /// disposed portlet. It also detaches from the static UserPreferences.Instance, which would
        /// otherwise keep a reference to this control. base.Dispose runs on every call, even
        /// repeated ones.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }

                    if (_limiter != null)
                    {
                        _limiter.Cancelled -= _limiter_Cancelled;
                        _limiter.Completed -= _limiter_Completed;
                        _limiter.Failed -= _limiter_Failed;
                        _limiter.Dispose();
                        _limiter = null;
                    }

                    UserPreferences.Instance.UserPreferencesChanged -= Instance_UserPreferencesChanged;
                }

                _disposed = true;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the active-timers panel is docked to the top at 88 pixels, the splitter
        /// sits under it and today's-time panel fills the rest. WinForms docks children based on
        /// the order they are added to _primaryPanel, so keep that order. Both grids disallow
        /// editing, selection, moving, grouping and filtering. The timer interval is 1000 ms.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            _primaryPanel = new Panel();
            _splitter = new Splitter();
            _todaysTimePanel = new Panel();
            _todaysTimeGrid = new CommonAccessGrid();
            _todaysTimeLabel = new Label();
            _activeTimersPanel = new Panel();
            _activeTimersGrid = new CommonAccessGrid();
            _activeTimersLabel = new Label();
            _timer = new System.Windows.Forms.Timer(components);
            _primaryPanel.SuspendLayout();
            _todaysTimePanel.SuspendLayout();
            ((ISupportInitialize)_todaysTimeGrid).BeginInit();
            _activeTimersPanel.SuspendLayout();
            ((ISupportInitialize)_activeTimersGrid).BeginInit();
            SuspendLayout();
            // 
            // _primaryPanel
            // 
            _primaryPanel.Controls.Add(_splitter);
            _primaryPanel.Controls.Add(_todaysTimePanel);
            _primaryPanel.Controls.Add(_activeTimersPanel);
            _primaryPanel.Dock = DockStyle.Fill;
            _primaryPanel.Location = new System.Drawing.Point(0, 0);
            _primaryPanel.Name = "_primaryPanel";
            _primaryPanel.Size = new System.Drawing.Size(328, 264);
            _primaryPanel.TabIndex = 4;
            // 
            // _splitter
            // 
            _splitter.BackColor = System.Drawing.SystemColors.ControlDark;
            _splitter.Dock = DockStyle.Top;
            _splitter.Location = new System.Drawing.Point(0, 88);
            _splitter.Name = "_splitter";
            _splitter.Size = new System.Drawing.Size(328, 5);
            _splitter.TabIndex = 17;
            _splitter.TabStop = false;
            // 
            // _todaysTimePanel
            // 
            _todaysTimePanel.Controls.Add(_todaysTimeGrid);
            _todaysTimePanel.Controls.Add(_todaysTimeLabel);
            _todaysTimePanel.Dock = DockStyle.Fill;
            _todaysTimePanel.Location = new System.Drawing.Point(0, 88);
            _todaysTimePanel.Name = "_todaysTimePanel";
            _todaysTimePanel.Size = new System.Drawing.Size(328, 176);
            _todaysTimePanel.TabIndex = 16;
            // 
            // _todaysTimeGrid
            // 
            _todaysTimeGrid.Cursor = Cursors.Default;
            _todaysTimeGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            _todaysTimeGrid.DisplayLayout.Override.AllowColMoving = AllowColMoving.NotAllowed;
            _todaysTimeGrid.DisplayLayout.Override.AllowColSwapping = AllowColSwapping.NotAllowed;
            _todaysTimeGrid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
            _todaysTimeGrid.DisplayLayout.Override.AllowGroupBy = DefaultableBoolean.False;
            _todaysTimeGrid.DisplayLayout.Override.AllowGroupMoving = AllowGroupMoving.NotAllowed;
            _todaysTimeGrid.DisplayLayout.Override.AllowGroupSwapping = AllowGroupSwapping.NotAllowed;
            _todaysTimeGrid.DisplayLayout.Override.AllowRowFiltering = DefaultableBoolean.False;
            _todaysTimeGrid.DisplayLayout.Override.AllowRowLayoutCellSizing = RowLayoutSizing.None;
            _todaysTimeGrid.DisplayLayout.Override.AllowRowSummaries = AllowRowSummaries.False;
            _todaysTimeGrid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
            _todaysTimeGrid.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
            _todaysTimeGrid.DisplayLayout.Override.SelectTypeCell = SelectType.None;
            _todaysTimeGrid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
            _todaysTimeGrid.DisplayLayout.Override.SelectTypeGroupByRow = SelectType.None;
            _todaysTimeGrid.DisplayLayout.Override.SelectTypeRow = SelectType.None;
            _todaysTimeGrid.Dock = DockStyle.Fill;
            _todaysTimeGrid.Location = new System.Drawing.Point(0, 24);
            _todaysTimeGrid.Name = "_todaysTimeGrid";
            _todaysTimeGrid.Size = new System.Drawing.Size(328, 64);
            _todaysTimeGrid.TabIndex = 4;
            // 
            // _todaysTimeLabel
            // 
            _todaysTimeLabel.Dock = DockStyle.Top;
            _todaysTimeLabel.Location = new System.Drawing.Point(0, 0);
            _todaysTimeLabel.Name = "_todaysTimeLabel";
            _todaysTimeLabel.Size = new System.Drawing.Size(328, 32);
            _todaysTimeLabel.TabIndex = 3;
            _todaysTimeLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // _activeTimersPanel
            // 
            _activeTimersPanel.Controls.Add(_activeTimersGrid);
            _activeTimersPanel.Controls.Add(_activeTimersLabel);
            _activeTimersPanel.Dock = DockStyle.Top;
            _activeTimersPanel.Location = new System.Drawing.Point(0, 0);
            _activeTimersPanel.Name = "_activeTimersPanel";
            _activeTimersPanel.Size = new System.Drawing.Size(328, 88);
            _activeTimersPanel.TabIndex = 15;
            // 
            // _activeTimersGrid
            // 
            _activeTimersGrid.Cursor = Cursors.Default;
            _activeTimersGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            _activeTimersGrid.DisplayLayout.Override.AllowColMoving = AllowColMoving.NotAllowed;
            _activeTimersGrid.DisplayLayout.Override.AllowColSwapping = AllowColSwapping.NotAllowed;
            _activeTimersGrid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
            _activeTimersGrid.DisplayLayout.Override.AllowGroupBy = DefaultableBoolean.False;
            _activeTimersGrid.DisplayLayout.Override.AllowGroupMoving = AllowGroupMoving.NotAllowed;
            _activeTimersGrid.DisplayLayout.Override.AllowGroupSwapping = AllowGroupSwapping.NotAllowed;
            _activeTimersGrid.DisplayLayout.Override.AllowRowFiltering = DefaultableBoolean.False;
            _activeTimersGrid.DisplayLayout.Override.AllowRowLayoutCellSizing = RowLayoutSizing.None;
            _activeTimersGrid.DisplayLayout.Override.AllowRowSummaries = AllowRowSummaries.False;
            _activeTimersGrid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
            _activeTimersGrid.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
            _activeTimersGrid.DisplayLayout.Override.SelectTypeCell = SelectType.None;
            _activeTimersGrid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
            _activeTimersGrid.DisplayLayout.Override.SelectTypeGroupByRow = SelectType.None;
            _activeTimersGrid.DisplayLayout.Override.SelectTypeRow = SelectType.None;
            _activeTimersGrid.Dock = DockStyle.Fill;
            _activeTimersGrid.Location = new System.Drawing.Point(0, 24);
            _activeTimersGrid.Name = "_activeTimersGrid";
            _activeTimersGrid.Size = new System.Drawing.Size(328, 64);
            _activeTimersGrid.TabIndex = 4;
            // 
            // _activeTimersLabel
            // 
            _activeTimersLabel.Dock = DockStyle.Top;
            _activeTimersLabel.Location = new System.Drawing.Point(0, 0);
            _activeTimersLabel.Name = "_activeTimersLabel";
            _activeTimersLabel.Size = new System.Drawing.Size(328, 24);
            _activeTimersLabel.TabIndex = 5;
            _activeTimersLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // _timer
            // 
            _timer.Interval = 1000;
            _timer.Tick += _timer_Tick;
            // 
            // DailyTimePortlet
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_primaryPanel);
            Name = "DailyTimePortlet";
            Size = new System.Drawing.Size(328, 264);
            Controls.SetChildIndex(_primaryPanel, 0);
            _primaryPanel.ResumeLayout(false);
            _todaysTimePanel.ResumeLayout(false);
            ((ISupportInitialize)_todaysTimeGrid).EndInit();
            _activeTimersPanel.ResumeLayout(false);
            ((ISupportInitialize)_activeTimersGrid).EndInit();
            ResumeLayout(false);
        }

        public DailyTimePortlet()
        {
            // Must run first, so the grids exist before the limiter and grid effects below touch
            // them.
            InitializeComponent();
            _activeTimersAsyncOperation = new DailyTimeAsyncOperation(this);
            _limiter = new AsyncOperationLimiter(_activeTimersAsyncOperation, this);
            _limiter.Cancelled += _limiter_Cancelled;
            _limiter.Completed += _limiter_Completed;
            _limiter.Failed += _limiter_Failed;

            GridEffects.ApplyStandardEffect(_activeTimersGrid);
            GridEffects.ApplyStandardEffect(_todaysTimeGrid);
            // A link cell click passes its row to the matching Open… method, which checks
            // privileges itself.
            GridEffects.ApplyLinkGridEffect(_activeTimersGrid, cell => OpenTimeEntryFromActiveTimersGrid(cell.Row));
            GridEffects.ApplyLinkGridEffect(_todaysTimeGrid, cell => OpenTimeEntryFromTodaysTimeGrid(cell.Row));
            // Only today's-time grid gets summary rows; its column configuration adds the
            // per-column totals.
            GridEffects.ApplyHashTotalEffect(_todaysTimeGrid);
        }

        public static string PortletName
        {
            get { return Strings.DailyTimePortlet_PortletName; }
        }

        /// <summary>
        /// Logs the error and leaves the grids hidden until the next RefreshData.
        /// </summary>
        private void _limiter_Failed(object sender, ThreadExceptionEventArgs e)
        {
            Logger.Warning(e.Exception);
            _primaryPanel.Visible = false;
            ThrobberVisible = false;
        }

        /// <summary>
        /// Runs when the async load finishes. Both DataSources are set to null first, so a table
        /// that is absent from this result leaves its grid empty rather than showing the previous
        /// load. Each table is bound only if Results contains it.
        /// </summary>
        private void _limiter_Completed(object sender, EventArgs e)
        {
            try
            {
                if (_activeTimersGrid == null || _todaysTimeGrid == null)
                {
                    return;
                }

                DataBindings.Clear();

                _activeTimersGrid.DataSource = null;
                _todaysTimeGrid.DataSource = null;

                if (_activeTimersAsyncOperation.Results.Tables.Contains(ActiveTimersResultsTableColumnNames._TableName))
                {
                    _activeTimersGrid.DataSource = _activeTimersAsyncOperation.Results.Tables[ActiveTimersResultsTableColumnNames._TableName];
                    _activeTimersGrid.DataBind();

                    // Runs after DataBind, since the Client column only exists once the grid is
                    // bound; the caption uses the firm's glossary term.
                    _activeTimersGrid.DisplayLayout.Bands[0].Columns[ActiveTimersResultsTableColumnNames.Client].Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
                }

                if (_activeTimersAsyncOperation.Results.Tables.Contains(TodaysTimeResultsTableColumnNames._TableName))
                {
                    _todaysTimeGrid.DataSource = _activeTimersAsyncOperation.Results.Tables[TodaysTimeResultsTableColumnNames._TableName];

                    // Guards the caption change so a missing band or Hours column does not throw.
                    // If the user enters time as units, the column is captioned as minutes;
                    // otherwise it is captioned as hours.
                    if (_todaysTimeGrid.DisplayLayout.Bands.Count > 0 &&
                        _todaysTimeGrid.DisplayLayout.Bands[0].Columns.Exists(TodaysTimeResultsTableColumnNames.Hours))
                    {
                        if (UserPreferences.Instance.TimeEntryMethod == PracticeSchema.Enumerations.TimeStyle.Units)
                        {
                            _todaysTimeGrid.DisplayLayout.Bands[0].Columns[TodaysTimeResultsTableColumnNames.Hours].Header.Caption = PortletStrings.DailyTimePortlet_Minutes;
                        }
                        else
                        {
                            _todaysTimeGrid.DisplayLayout.Bands[0].Columns[TodaysTimeResultsTableColumnNames.Hours].Header.Caption = PortletStrings.DailyTimePortlet_Hours;
                        }
                    }
                }

                ThrobberVisible = false;
                _primaryPanel.Visible = true;
            }
            catch (SecurityException ex)
            {
                Logger.Warning(ex);
                return;
            }
        }

        /// <summary>
        /// Hides the content and the throbber without logging anything.
        /// </summary>
        private void _limiter_Cancelled(object sender, EventArgs e)
        {
            _primaryPanel.Visible = false;
            ThrobberVisible = false;
        }

        /// <summary>
        /// Gives both grids the dashboard context menu. It hooks their InitializeLayout, which
        /// fires when a DataSource is bound. The elapsed-time clock only starts at run time. The
        /// preference subscription is removed in Dispose.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();

            ContextMenu = DashboardContextMenu;

            _activeTimersGrid.InitializeLayout += _activeTimersGrid_InitializeLayout;
            _activeTimersGrid.ContextMenu = ContextMenu;

            _todaysTimeGrid.InitializeLayout += _todaysTimeGrid_InitializeLayout;
            _todaysTimeGrid.ContextMenu = ContextMenu;

            // stop the clock from running if we're in designer mode
            if (!DesignMode)
            {
                _timer.Start();
            }

            UserPreferences.Instance.UserPreferencesChanged += Instance_UserPreferencesChanged;
        }

        /// <summary>
        /// The preference event can arrive after disposal, hence the guard. Reloading refreshes the
        /// Hours/Minutes caption for a changed time entry method.
        /// </summary>
        private void Instance_UserPreferencesChanged(object sender, EventArgs e)
        {
            if (IsDisposed) return;
            RefreshData();
        }

        /// <summary>
        /// Rebuilt on every read. The hash-total actions capture the current first band's Summaries
        /// collection, so totals land on that band. Each entry pairs a column key with a caption
        /// action (reapplied by PerformTranslation) and a setup action (applied by
        /// InitializeLayout). Returns an empty sequence before the grid has any band.
        /// </summary>
        [NotNull]
        private IEnumerable<ColumnConfiguration> ColumnConfigurationTodaysTimeGrid
        {
            get
            {
                UltraGridBand todaysTimeBand = _todaysTimeGrid.DisplayLayout.Bands.FirstOrDefault();
                if (todaysTimeBand == null)
                {
                    return Enumerable.Empty<ColumnConfiguration>();
                }

                SummarySettingsCollection hashTotals = todaysTimeBand.Summaries;

                var result = new List<ColumnConfiguration>
                {
                    new ColumnConfiguration(
                        "Client",
                        column => { column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular; },
                        column => GridEffects.AddColumnHashString(column, hashTotals)),
                    new ColumnConfiguration(
                        "Engagement",
                        column => { column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular; },
                        column => GridEffects.AddColumnHashString(column, hashTotals)),
                    new ColumnConfiguration(
                        "Activity",
                        column => { column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular; },
                        column => GridEffects.AddColumnHashString(column, hashTotals)),
                    new ColumnConfiguration(
                        "Hours",
                        column => { column.Header.Caption = PortletStrings.DailyTimePortlet_Hours; },
                        column =>
                        {
                            // Hours is treated as a decimal using the scale of SheetEntryEntity's
                            // units column, and its total is summed with the same descriptor.
                            GridEffects.SetColumnCalculator(column, ImpliedDecimalType.General, false, SheetEntryEntity.UnitsColumnDescriptor.Scale);
                            GridEffects.AddColumnHashNumeric(column, SheetEntryEntity.UnitsColumnDescriptor, hashTotals);
                        }),
                };
                return result;
            }
        }

        /// <summary>
        /// Grid settings are cleared while columns are configured, then reattached under a key
        /// built from the control Name, e.g. "Staff.Dashboard.DailyTimePortlet" with the designer
        /// name.
        /// </summary>
        private void _todaysTimeGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            _todaysTimeGrid.GridSettings = null;
            GridEffects.InitializeLayout(e.Layout.Bands[0], ColumnConfigurationTodaysTimeGrid, null);
            _todaysTimeGrid.GridSettings = new CommonGridSettings("Staff.Dashboard." + Name);
        }

        /// <summary>
        /// Only starts the load; the grids are shown later by _limiter_Completed. Translation runs
        /// at once, against whatever bands the grids currently have.
        /// </summary>
        public override void RefreshData()
        {
            base.RefreshData();

            _primaryPanel.Visible = false;
            ThrobberVisible = true;

            _limiter.Start();
            PerformTranslation();
        }

        /// <summary>
        /// Opens a new Time Entry screen on its first tab for the signed-in staff member. Without
        /// both privileges nothing happens.
        /// </summary>
        public override void HeaderClickAction()
        {
            base.HeaderClickAction();

            // launch new Time Entry screen
            PrivilegesBase auth = ServiceManager.CurrentAuthorization.Privileges;
            if (auth.HasRole(Privileges.CSP_Actions_TEEntry_EnterTE) &&
                auth.HasRole(Privileges.CSP_Data_TEEntry_EnterTE))
            {
                var tli = new TimeExpenseEntryLinkInfo();
                tli.TimeExpenseControlLinkInfo.StaffKey = ServiceManager.CurrentAuthorization.StaffKey;
                tli.TabSelectedIndex = 0;
                tli.DoLink(ScreenContainerPanel.GetMyScreenContainer(this));
            }
        }

        #region Infolet Properties

        /// <summary>
        /// The portlet is offered unconditionally.
        /// </summary>
        public static bool IsAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// Maps the "Staff" dashboard context to the privilege needed to view this portlet; a new
        /// table is built on each read.
        /// </summary>
        public static Hashtable ContextPrivileges
        {
            get
            {
                var privileges = new Hashtable();
                privileges["Staff"] = Privileges.CSP_View_StaffDash_DailyTime;
                return privileges;
            }
        }
        #endregion

        /// <summary>
        /// Reapplies column captions to the first band of each grid (no-op for a grid without
        /// bands), then sets both section labels.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            GridEffects.PerformTranslation(_todaysTimeGrid.DisplayLayout.Bands.AsEnumerable().FirstOrDefault(), ColumnConfigurationTodaysTimeGrid);
            GridEffects.PerformTranslation(_activeTimersGrid.DisplayLayout.Bands.AsEnumerable().FirstOrDefault(), ColumnConfigurationsActiveTimers);

            _todaysTimeLabel.Text = PortletStrings.DailyTimePortlet_Todays_Time;
            _activeTimersLabel.Text = PortletStrings.DailyTimePortlet_Active_Timers;
        }

        /// <summary>
        ///     Returns the time elapsed since <paramref name="startTime"/>, truncated to whole seconds.
        /// </summary>
        private static TimeSpan CalculateElapsedTime(DateTime startTime)
        {
            // startTime is subtracted from UTC now, so the Start value must be UTC. Example: a
            // difference of 1:02:03.75 gives 01:02:03; the fraction of a second is dropped.
            TimeSpan difference = DateTime.UtcNow - startTime;
            return new TimeSpan(difference.Days, difference.Hours, difference.Minutes, difference.Seconds);
        }

        /// <summary>
        ///     The API returns units as a floating-point value indicating hours.
        /// </summary>
        private static TimeSpan CalculateTotalTime(TimeSpan elapsedTime, decimal units)
        {
            // Adds the hours already recorded on the entry. Example: elapsed 00:10:20 with units
            // 1.5 gives 01:40:20, again truncated to whole seconds.
            TimeSpan total = elapsedTime + TimeSpan.FromHours(Convert.ToDouble(units));
            return new TimeSpan(total.Days, total.Hours, total.Minutes, total.Seconds);
        }

        /// <summary>
        /// Static, so it captures no band state and adds no totals. The Elapsed column is
        /// explicitly unhidden.
        /// </summary>
        [NotNull]
        private static IEnumerable<ColumnConfiguration> ColumnConfigurationsActiveTimers
        {
            get
            {
                var result = new List<ColumnConfiguration>
                {
                    new ColumnConfiguration(
                        "Client",
                        column => { column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular; },
                        column => { column.Width = ColumnWidth; }),
                    new ColumnConfiguration(
                        "Start",
                        column => { column.Header.Caption = PortletStrings.DailyTimePortlet_Start; },
                        column =>
                        {
                            column.CellAppearance.TextHAlign = HAlign.Center;
                            // Start is stored in UTC; the filter shows it in local time with the
                            // long time format "T".
                            GridEffects.SetDateTimeUtcToLocalTimeDataFilter(column, "T");
                            column.Header.Appearance.TextHAlign = HAlign.Center;
                            column.Width = ColumnWidth;
                        }),
                    new ColumnConfiguration(
                        ActiveTimersResultsTableColumnNames.ElapsedString,
                        column => { column.Header.Caption = PortletStrings.DailyTimePortlet_Elapsed; },
                        column =>
                        {
                            column.Header.Appearance.TextHAlign = HAlign.Center;
                            column.CellAppearance.TextHAlign = HAlign.Center;
                            column.Width = ColumnWidth;
                            column.Hidden = false;
                        }),
                    new ColumnConfiguration(
                        ActiveTimersResultsTableColumnNames.TotalString,
                        column => { column.Header.Caption = PortletStrings.DailyTimePortlet_Total; },
                        column =>
                        {
                            column.CellAppearance.TextHAlign = HAlign.Center;
                            column.Header.Appearance.TextHAlign = HAlign.Center;
                            column.Width = ColumnWidth;
                        })
                };
                return result;
            }
        }

        /// <summary>
        /// Same clear-configure-reattach sequence as today's grid, but under a fixed settings key.
        /// </summary>
        private void _activeTimersGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            _activeTimersGrid.GridSettings = null;

            GridEffects.InitializeLayout(_activeTimersGrid.DisplayLayout.Bands.AsEnumerable().FirstOrDefault(), ColumnConfigurationsActiveTimers, null);
            _activeTimersGrid.GridSettings = new CommonGridSettings("Staff.Dashboard.DailyTime.ActiveTimers");
        }

        /// <summary>
        /// Recomputes one active-timer row in place. Column lookups use literal names that match
        /// ActiveTimersResultsTableColumnNames, so a missing column throws. Start must hold a
        /// DateTime. Units may be DBNull (counted as 0) or must be a decimal. Strings use the "c"
        /// TimeSpan format, e.g. 1.02:03:04 for over a day.
        /// </summary>
        private static void UpdateTimeSpans(UltraGridRow row)
        {
            UltraGridColumn elapsedStringColumn = row.Band.Columns["ElapsedString"];
            UltraGridColumn elapsedTimeSpanColumn = row.Band.Columns["ElapsedTimeSpan"];
            UltraGridColumn startColumn = row.Band.Columns["Start"];

            UltraGridColumn totalTimeSpanColumn = row.Band.Columns["TotalTimeSpan"];
            UltraGridColumn totalStringColumn = row.Band.Columns["TotalString"];

            UltraGridColumn unitsColumn = row.Band.Columns["Units"];

            // calculate elapsed time
            TimeSpan elapsedTime = CalculateElapsedTime((DateTime) row.Cells[startColumn].Value);
            row.Cells[elapsedTimeSpanColumn].Value = new TimeSpan(elapsedTime.Days, elapsedTime.Hours, elapsedTime.Minutes, elapsedTime.Seconds);
            row.Cells[elapsedStringColumn].Value = elapsedTime.ToString("c", Formatter.CurrentCulture);

            // calculate total time
            TimeSpan total = CalculateTotalTime((TimeSpan) row.Cells[elapsedTimeSpanColumn].Value, row.Cells[unitsColumn].Value == DBNull.Value ? 0.0m : (decimal) row.Cells[unitsColumn].Value);
            row.Cells[totalTimeSpanColumn].Value = total;

            row.Cells[totalStringColumn].Value = total.ToString("c", Formatter.CurrentCulture);
        }

        /// <summary>
        /// Each tick updates every active-timer row; with no rows bound it does nothing.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            foreach (UltraGridRow row in _activeTimersGrid.Rows)
            {
                UpdateTimeSpans(row);
            }
        }

        /// <summary>
        /// Event data carrying a screen container panel in a public field.
        /// </summary>
        public class LinkEventArgs : EventArgs
        {
            public ScreenContainerPanel _screenContainerPanel;

            public LinkEventArgs(ScreenContainerPanel scp)
            {
                _screenContainerPanel = scp;
            }
        }

        /// <summary>
        /// Opens the clicked entry from today's grid by sheet entry key and sheet date. It reads
        /// the literal columns "sheet_entry_KEY" and "sheet_date", which are not among
        /// TodaysTimeResultsTableColumnNames. Both cells must hold non-null values, or the casts
        /// throw.
        /// </summary>
        private void OpenTimeEntryFromTodaysTimeGrid(UltraGridRow row)
        {
            PrivilegesBase auth = ServiceManager.CurrentAuthorization.Privileges;
            if (auth.HasRole(Privileges.CSP_Actions_TEEntry_EnterTE) &&
                auth.HasRole(Privileges.CSP_Data_TEEntry_EnterTE))
            {
                var tli = new TimeExpenseEntryLinkInfo();
                tli.TimeExpenseControlLinkInfo.StaffKey = ServiceManager.CurrentAuthorization.StaffKey;
                tli.TimeExpenseControlLinkInfo.SheetEntryKey = (int) row.Cells["sheet_entry_KEY"].Value;
                tli.TimeExpenseControlLinkInfo.SheetDate = (DateTime) row.Cells["sheet_date"].Value;
                tli.TabSelectedIndex = 0;
                tli.DoLink(ScreenContainerPanel.GetMyScreenContainer(this));
            }
        }

        /// <summary>
        /// Same as the today's-time version, but it reads the key and date through the active-timer
        /// column constants.
        /// </summary>
        private void OpenTimeEntryFromActiveTimersGrid(UltraGridRow row)
        {
            PrivilegesBase auth = ServiceManager.CurrentAuthorization.Privileges;
            if (auth.HasRole(Privileges.CSP_Actions_TEEntry_EnterTE) &&
                auth.HasRole(Privileges.CSP_Data_TEEntry_EnterTE))
            {
                var tli = new TimeExpenseEntryLinkInfo();
                tli.TimeExpenseControlLinkInfo.StaffKey = ServiceManager.CurrentAuthorization.StaffKey;
                tli.TimeExpenseControlLinkInfo.SheetEntryKey = (int) row.Cells[ActiveTimersResultsTableColumnNames.SheetEntryKey].Value;
                tli.TimeExpenseControlLinkInfo.SheetDate = (DateTime) row.Cells[ActiveTimersResultsTableColumnNames.SheetDate].Value;
                tli.TabSelectedIndex = 0;

                ScreenContainerPanel myPanel = ScreenContainerPanel.GetMyScreenContainer(this);
                tli.DoLink(myPanel);
            }
        }

        /// <summary>
        /// Table and column names that the Completed handler, the column configurations and
        /// UpdateTimeSpans depend on. _TableName is the table looked up in the async operation's
        /// Results.
        /// </summary>
        public static class ActiveTimersResultsTableColumnNames
        {
            public const string _TableName = @"ActiveTimers";
            public const string Client = @"Client";
            public const string Start = @"Start";
            public const string ElapsedTimeSpan = @"ElapsedTimeSpan";
            public const string ElapsedString = @"ElapsedString";
            public const string TotalTimeSpan = @"TotalTimeSpan";
            public const string TotalString = @"TotalString";
            public const string Units = @"Units";
            public const string SheetEntryKey = @"SheetEntryKey";
            public const string SheetDate = @"SheetDate";
            public const string StaffKey = @"StaffKey";
        }

        /// <summary>
        /// Table and column names for today's time; Hours is the column whose caption switches
        /// between hours and minutes.
        /// </summary>
        public static class TodaysTimeResultsTableColumnNames
        {
            public const string _TableName = @"TodaysTime";
            public const string Client = @"Client";
            public const string Engagement = @"Engagement";
            public const string Activity = @"Activity";
            public const string Hours = @"Hours";
        }
    }
}
