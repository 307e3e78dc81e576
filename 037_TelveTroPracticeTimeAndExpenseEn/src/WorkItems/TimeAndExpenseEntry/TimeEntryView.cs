/*
 * Hosts the time-entry grid and its bottom info tabs, and passes grid, button and timer events on
 * to the presenter. OnLoad calls LoadView, which loads sheet entry data through the presenter,
 * binds the "Sheet_Entry" table to the grid through bindingSource, hands the whole dataset to the
 * bottom tabs and then calls InitializeView. The grid's InitializeRow and AfterRowActivate
 * handlers store the row in _currentGridRow, which TimerRunning and UpdateUnitsToolTipAndColor
 * read later. Timer start, stop and failure events from the ActiveTimerManager singleton are
 * subscribed in the constructor, handled only while the view is Visible, and removed in Dispose.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.ProgressDialog;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI.SmartParts;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.AppCommon;

using TelveTro.Practice.Presentation.ActiveTimers;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using static TelveTro.PracticeSchema.Settings.UserPreferences;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    using SheetEntryEntity = TelveTro.PracticeSchema.SheetEntryEntity;

    [SmartPart]
    public partial class TimeEntryView : TimeAndExpenseBaseView, ITimeEntryView
    {

        /// <summary>
        /// Raised after a row backed by the Sheet_Entry table becomes active; the model wraps that
        /// row's DataRow.
        /// </summary>
        public event EventHandler<ModelEventArgs<TimeEntry_SheetEntryModel>> RowActivated;

        /// <summary>
        /// InitializeComponent must run first, because it creates the grid and tab controls that
        /// are then assigned to the base properties BottomInfoTabs and SheetEntryGrid.
        /// </summary>
        public TimeEntryView()
        {
            InitializeComponent();
            BottomInfoTabs = _bottomInfoTabs;

            timeEntryGrid.AfterRowInsert += timeEntryGrid_AfterRowInsert;
            timeEntryGrid.BeforeRowCancelUpdate += timeEntryGrid_BeforeRowCancelUpdate;
            // The manager is a singleton, so these subscriptions keep this view reachable until
            // Dispose removes them.
            ActiveTimerManager.Instance.TimerStarted += ActiveTimersModified;
            ActiveTimerManager.Instance.TimerStopped += ActiveTimerStopped;
            ActiveTimerManager.Instance.TimerActionFailed += Instance_TimerActionFailed;
            SheetEntryGrid = timeEntryGrid;
        }

        #region ITimeEntryView Members

        private void timeEntryGrid_BeforeRowCancelUpdate(object sender, CancelableRowEventArgs e)
        {
            // Lets the base view react before the grid throws away the pending edits on this row.
            OnUpdateCanceling(e.Row);
        }

        #region Properties

          /// <summary>
          /// The timer state is read from which image object the start button shows, compared by
          /// reference, so it is true only when that exact _timerStopImage instance is set on
          /// _currentGridRow.
          /// </summary>
          public bool TimerRunning
        {
            get
            {
                return ReferenceEquals(_currentGridRow.Cells["start_button"].ButtonAppearance.Image, _timerStopImage);
            }
            set
            {
                bool displayStart=true;

                // Rows whose band has no start_button column are left unchanged. Example: value
                // true gives displayStart false, so the stop image and the stop tooltip are shown.
                if (_currentGridRow.Band.Columns.Exists("start_button"))
                {
                    displayStart = !value;
                    _currentGridRow.Cells["start_button"].ButtonAppearance.Image = displayStart ? _timerStartImage : _timerStopImage;
                    _currentGridRow.Cells["start_button"].ToolTipText = displayStart
                        ? TimeAndExpenseEntryStrings.TimeEntryView_StartTimerButtonToolTipText 
                        : TimeAndExpenseEntryStrings.TimeEntryView_StopTimerButtonToolTipText;
                }
            }
        }


        /// <summary>
        /// Finds the grid row for the model by matching its SheetEntryKEY against the
        /// sheet_entry_KEY cell, first on _currentGridRow and then on the grid's active row; it
        /// does nothing if neither matches or the matched row is disabled.
        /// </summary>
        public void UpdateUnitsToolTipAndColor(TimeEntry_SheetEntryModel model, decimal actualUnitsValue)
        {
            var correctRow = false;
            UltraGridRow row = null;
            if (_currentGridRow != null && _currentGridRow.Cells != null )
            {
                if (_currentGridRow.Band.Columns.Exists("sheet_entry_KEY"))
                {
                    if (model.SheetEntryKEY
                        .Equals(_currentGridRow.Cells["sheet_entry_KEY"].Value))
                    {
                        correctRow = true;
                        row = _currentGridRow;
                    }
                }
            }
            
            if (!correctRow && timeEntryGrid.ActiveRow != null && timeEntryGrid.ActiveRow.Cells != null)
            {
                if (timeEntryGrid.ActiveRow.Band.Columns.Exists("sheet_entry_KEY"))
                {
                    if(model.SheetEntryKEY.Equals(timeEntryGrid.ActiveRow.Cells["sheet_entry_KEY"].Value))
                    {
                        correctRow = true;
                        row = timeEntryGrid.ActiveRow;
                    }
                }
            }

            if (correctRow && row.Activation != Activation.Disabled)
            {
                var unitsCell = row.Cells["units"];
                if(unitsCell != null)
                {
                    // The tooltip always shows the actual units, formatted to the units column's
                    // scale.
                    unitsCell.ToolTipText = Formatter.FormatNumber(actualUnitsValue, Formatter.CurrentCulture, SheetEntryEntity.UnitsColumnDescriptor.Scale);

                    // An empty or non-decimal cell counts as zero. Example: cell empty and actual
                    // 1.5 gives red text; cell 1.5 and actual 1.5 gives the row's own fore color.
                    var value = unitsCell.Value as decimal?;
                    value = value ?? decimal.Zero;
                    if (value != actualUnitsValue)
                    {
                        unitsCell.Appearance.ForeColor = Color.Red;
                    }
                    else
                    {
                        unitsCell.Appearance.ForeColor = row.Appearance.ForeColor;
                    }
                }
            }
        }

        #region Data Bindings

        public BindingSource BindingSource
        {
            get { return bindingSource; }
        }

        #endregion

        public int? GridResultLimit
        {
            get { return null; }
        }

        public BindingSource TimerBindingSource
        {
            get
            {
                return _infoPanel.TimerBindingSource;
            }
        }



        /// <summary>
        /// While projects are shown, the solution buttons follow the user's preferences and the
        /// info panel shows its projects box; while projects are hidden, both solution buttons are
        /// hidden whatever the preferences say.
        /// </summary>
        public override void UpdateProjectsVisible(bool value)
        {
            base.UpdateProjectsVisible(value);
            if (value)
            {
                HideProjectSolution = UserPreferences.Instance.EntryProjectSolutionButtonHide;
                HideTaskSolution = UserPreferences.Instance.EntryTaskSolutionButtonHide;
                _infoPanel.ShowProjectsBox();
            }
            else
            {
                HideProjectSolution = true;
                HideTaskSolution = true;
            }
        }
        #endregion

        #endregion

        #region Events

        #region Form Events

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadView();
        }

        public void LoadView()
        {
            var presenter = Presenter as TimeAndExpenseBasePresenter;
            // The grid gets its presenter before any rows are bound.
            timeEntryGrid.Presenter = presenter;

            var loadResults = presenter.LoadSheetEntryDataWork(presenter.SheetEntryData, ActivityMethod.Time, false,
                                                               presenter.CustomFieldValueQueryReference, null,
                                                               null, true);

            // The query reference returned by this load is stored on the presenter, so the next
            // load can pass it back in.
            presenter.CustomFieldValueQueryReference = loadResults.CustomFieldValueQueryReference;

            bindingSource.DataSource = loadResults.DataSet.Tables["Sheet_Entry"];
            // The grid is bound through bindingSource rather than to the table itself, so the
            // BindingSource property exposes the same list the grid shows.
            timeEntryGrid.DataSource = bindingSource;

            BottomTabsDataSet = loadResults.DataSet;


            // Runs last, after the grid and the bottom tabs already hold the loaded data.
            presenter.InitializeView();
        }

        /// <summary>
        /// Runs for each row the grid creates or refreshes. Each accepted row also replaces
        /// _currentGridRow, so that field tracks the row handled most recently and not always the
        /// active row; this is why UpdateUnitsToolTipAndColor also checks ActiveRow.
        /// </summary>
        private void timeEntryGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            //Need to check to see if the datakey is a non-null value

            if (setCurrentRow(e.Row))
            {
                if (e.Row.ListObject != null)
                {
                    ((TimeEntryPresenter)Presenter).InitializeDataRow(((DataRowView)e.Row.ListObject).Row);
                }
            }
        }

        /// <summary>
        /// A row counts only if its list object is a DataRowView from the table named
        /// "Sheet_Entry"; any other row returns false and leaves _currentGridRow as it was.
        /// </summary>
        private bool setCurrentRow(UltraGridRow row)
        {
            var drView = row.ListObject as DataRowView;

            if (drView != null && drView.Row.Table.TableName == "Sheet_Entry")
            {
                _currentGridRow = row;
                return true;
            }
            return false;
        }


        private void timeEntryGrid_AfterRowActivate(object sender, EventArgs e)
        {
            // Makes the newly active row current, lets the presenter prepare it, and then notifies
            // RowActivated subscribers.
            if (setCurrentRow(timeEntryGrid.ActiveRow))
            {
                ((TimeEntryPresenter)Presenter).InitializeActiveDataRow((DataRowView)_currentGridRow.ListObject);

                OnRowActivated();
            }
        }


        /// <summary>
        /// The model is built from the grid's active row, and only when someone is subscribed and
        /// that row is backed by a DataRowView.
        /// </summary>
        protected void OnRowActivated()
        {
            var handler = RowActivated;
            var drView = timeEntryGrid.ActiveRow.ListObject as DataRowView;
            if (handler != null && drView != null)
            {
                var args = new ModelEventArgs<TimeEntry_SheetEntryModel>()
                {
                    Model =
                        new TimeEntry_SheetEntryModel()
                        {
                            DataSourceRow = drView.Row
                        }
                };
                handler( this, args );
            }
        }


        #endregion

        public void SetUpStaffBillingRates(int staffKey, DateTime effectiveDate, bool hasFixed)
        {
            timeEntryGrid.SetUpStaffBillingRates(staffKey, effectiveDate, hasFixed);
        }


        #region Active Timer functions

        //Active Timer functions
        private void ActiveTimersModified(object sender, ActiveTimerEventArgs e)
        {
            // Hidden views skip the reload; visible ones reload sheet entry data for the timer's
            // sheet entry key.
            if (Visible)
            {
                var presenter = Presenter as TimeAndExpenseBasePresenter;
                presenter.LoadSheetEntryData(presenter.SheetEntryData, e.SheetEntryKey);
            }
        }

        private void ActiveTimerStopped(object sender, ActiveTimerEventArgs e)
        {
            // Hands the stop event and the current sheet data to the presenter, and only while the
            // view is visible.
            if (Visible)
            {
                var presenter = Presenter as TimeEntryPresenter;
                presenter.StoppedTimer(e, presenter.SheetEntryData);
            }
        }


        private void Instance_TimerActionFailed(object sender, ActiveTimerFailedEventArgs e)
        {
            // The message shows only when this view started the action or no sender was recorded,
            // so other open views do not show the same failure again.
            if(Visible)
            {
                //if we where the sender pass along:
                if (e.InitialSender == null || e.InitialSender == this)
                {
                    // The failure reason is translated through the glossary, and the dialog
                    // caption is the product name for the current UI culture.
                    MessageBox.Show(FindForm(), 
                                    GlossaryTerms.Instance.Translate(e.ReasonFailed, null),
                                    BrandManager.GetProductName(Formatter.CurrentUICulture));
                }
            }
        }

        public bool SafeRefreshData()
        {
            //if you are already in the grid, you can't refresh SheetEntryData
            //unless you are being asked. Otherwise your edits will all get reverted.
            //Thus the "safefreshdata"
            if (TimeAndExpenseBasePresenter.AllowRefresh(Presenter as TimeAndExpenseBasePresenter, RefreshReason.UserIsLeavingScreen))
            {
                // Returns true only when the presenter allowed the refresh and the data was
                // reloaded.
                UnsafeRefreshData();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reloads without the AllowRefresh check, so pending grid edits can be replaced by stored
        /// data.
        /// </summary>
        public void UnsafeRefreshData()
        {
            var presenter = Presenter as TimeEntryPresenter;
            presenter.LoadSheetEntryData(presenter.SheetEntryData);
        }
        public void RefreshTimerGrid()
        {
            // Reloads the timer rows from their data, but only when the timer grid has a rows
            // collection.
            if (_infoPanel.TimerCommonAccessGrid.Rows != null)
            {
                _infoPanel.TimerCommonAccessGrid.Rows.Refresh(RefreshRow.ReloadData);
            }
        }
        #endregion

        #region CellButton Click Events

        /// <summary>
        /// Acts only on buttons in the active row that is backed by a DataRowView; clicks in any
        /// other column key are left to the base handling.
        /// </summary>
        protected override void OnClickCellButton(UltraGridCell cell)
        {
            base.OnClickCellButton(cell);
            if (Presenter != null && cell.Row.IsActiveRow)
            {
                var drView = cell.Row.ListObject as DataRowView;
                if (drView != null)
                {
                    if (cell.Column.Key == "start_button")
                    {
                        if (cell.Row.IsActiveRow)
                        {
                            // Sets the clicked row as current before the toggle, so TimerRunning
                            // reads and writes that row's button.
                            _currentGridRow = cell.Row;
                        }
                        ((TimeEntryPresenter)Presenter).ToggleTimer(drView);
                    }
                    else if (cell.Column.Key == "project_solution")
                    {
                        ((TimeEntryPresenter)Presenter).StartProjectSolution(drView);
                    }
                    else if (cell.Column.Key == "task_solution")
                    {
                        ((TimeEntryPresenter)Presenter).StartTaskSolution(drView);
                    }
                }
            }
        }
        #endregion

        public void SetActiveCell(string cellName)
        {
            if (SheetEntryGrid.ActiveRow != null)
            {
                SheetEntryGrid.ActiveCell = SheetEntryGrid.ActiveRow.Cells[cellName];
            }
        }

        /// <summary>
        /// These setters are write-only and just pass the text on to the info panel.
        /// </summary>
        public override string GalsaVelscription
        {
            set { _infoPanel.GalsaVelscription = value; }
        }

        public override string EngagementDescription
        {
            set { _infoPanel.EngagementDescription = value; }
        }

        public override string ProjectDescription
        {
            set { _infoPanel.ProjectDescription = value; }
        }

        public override string ActivityDescription
        {
            set { _infoPanel.ActivityDescription = value; }
        }

        /// <summary>
        /// The units header says minutes or hours, following the user's time entry method; nothing
        /// changes while the layout has no Sheet_Entry band.
        /// </summary>
        public void UpdateUnitCaption()
        {
            if (timeEntryGrid.DisplayLayout != null && timeEntryGrid.DisplayLayout.Bands.Exists("Sheet_Entry"))
            {
                timeEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["units"].Header.Caption
                        = UserPreferences.Instance.TimeEntryMethod == TimeStyle.Minutes
                        ? TimeAndExpenseEntryStrings.TimeEntryView_MinutesColumnHeader
                        : TimeAndExpenseEntryStrings.TimeEntryView_HoursColumnHeader;
            }
        }


        /// <summary>
        /// True means the timer button column is left out of the tab order; the value is stored as
        /// the inverse of the column's TabStop.
        /// </summary>
        public bool SkipTimer
        {
            get
            {
                return !SheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["start_button"].TabStop;
            }

            set
            {
                if (SheetEntryGrid.DisplayLayout != null)
                {
                    SheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["start_button"].TabStop = !value;
                }
            }
        }

        /// <summary>
        /// Shows or hides the timer button column in the Sheet_Entry band.
        /// </summary>
        public bool HideTimer
        {
            get
            {
                return SheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["start_button"].Hidden;
            }

            set
            {
                if (SheetEntryGrid.DisplayLayout != null)
                {
                    SheetEntryGrid.DisplayLayout.Bands["Sheet_Entry"].Columns["start_button"].Hidden = value;
                }
            }
        }
        private void timeEntryGrid_AfterRowInsert(object sender, RowEventArgs e)
        {
            // Order matters here: default values are set first, the engagement and project lists
            // are then reset for the new row, and the presenter finally prepares it as the active
            // row.
            var activeRow = e.Row;           
            
            var presenter = Presenter as TimeEntryPresenter;
            presenter.SetDefaultValues(activeRow.ListObject as DataRowView);
                        
            SheetEntryGrid.ResetEngagementList(activeRow);
            SheetEntryGrid.ResetProjectList(activeRow);

            presenter.InitializeActiveDataRow(activeRow.ListObject as DataRowView);
        }

        /// <summary>
        /// Commits pending edits in the active row to its data source; nothing happens when no row
        /// is active.
        /// </summary>
        public void PostRow()
        {
            if (SheetEntryGrid.ActiveRow != null)
            {
                SheetEntryGrid.ActiveRow.Update();
            }
        }


        public void LoadSplitterSize()
        {
            splitContainer1.LoadSplitSize();
        }

        #endregion


        /// <summary>
        /// The grid's data source is cleared before the components are disposed, unless the grid is
        /// already disposed. The timer unsubscriptions run whether or not disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && ( components != null ))
            {
                if (!timeEntryGrid.IsDisposed
                    && timeEntryGrid.DataSource != null)
                {
                    timeEntryGrid.DataSource = null;
                }
                components.Dispose();
            }
            TelveTro.Practice.Presentation.ActiveTimers.ActiveTimerManager.Instance.TimerStarted -= ActiveTimersModified;
            TelveTro.Practice.Presentation.ActiveTimers.ActiveTimerManager.Instance.TimerStopped -= ActiveTimerStopped;
            TelveTro.Practice.Presentation.ActiveTimers.ActiveTimerManager.Instance.TimerActionFailed -= Instance_TimerActionFailed;
            base.Dispose(disposing);
        }
    }
}
