/*
 * Shows disconnected-export sheet entries in a grid so the user can review, correct and then
 * accept or reject them, and passes almost every user action on as an event to whoever subscribes.
 * On load it raises LoadView, creates the attachment drop-down once and subscribes to user
 * preference changes. The grid's InitializeLayout then creates hidden lookup and calculator
 * editors and adds three unbound button columns. It raises InitializeGridLayout and applies
 * captions and editors from ColumnConfigurations, then restores the saved grid settings.
 * DataSource swaps the list under the grid, and the info panel and bottom tabs show descriptions
 * and custom fields for the current row. A few edits are handled here: the Selected checkbox
 * toggles on a single click, lookup edits with no resolved key are reverted, and related fields
 * are filled from the task when no activity is chosen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using static TelveTro.Common.ResourceLoader;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;
using TelveTro.Common.Security;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Common.Glossary;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;
using Nullable = Infragistics.Win.UltraWinGrid.Nullable;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    public partial class DisconnectedImportView : UserControl, IDisconnectedImportView, ITimeAndExpenseView, ITranslator
    {
        /// <summary>
        /// Key for the CommonGridSettings that holds this grid's saved layout. InitializeLayout
        /// sets the grid's settings to null first and assigns settings built from this key only as
        /// its last step, after every column exists and has been configured.
        /// </summary>
        private const string GridSettingsKey = "TimeEntry.DisconnectedImportGrid.1";

        #region Events
        /// <summary>
        /// Each event below is raised by a protected virtual On... method that first checks for
        /// subscribers, so an action with no subscriber is ignored.
        /// </summary>
        public event EventHandler<EventArgs> ImportButtonClicked;
        public event EventHandler<EventArgs> AcceptButtonClicked;
        public event EventHandler<EventArgs> SelectAllButtonClicked;
        public event EventHandler<RowEventArgs> ProjectTaskButtonClicked;
        public event EventHandler<RowEventArgs> CustomFieldButtonClicked;
        public event EventHandler<EventArgs> DeselectAllButtonClicked;
        public event EventHandler<EventArgs> RejectButtonClicked;
        public event EventHandler<EventArgs> LoadView;
        public event EventHandler<InitializeLayoutEventArgs> InitializeGridLayout;
        public event EventHandler<InitializeRowEventArgs> InitializeRow;
        /// <summary>
        /// The bool in the args tells the subscriber whether to check the web service.
        /// Refresh(bool) raises it, and the user-preferences handler calls Refresh with false.
        /// </summary>
        public event EventHandler<DataCancelEventArgs<bool>> DataRefreshRequested;
        /// <summary>
        /// Subscribers veto a row commit by setting Cancel on the args. OnUpdatingRow returns that
        /// flag and the BeforeRowUpdate handler copies it back to the grid.
        /// </summary>
        public event EventHandler<CancelableRowEventArgs> UpdatingRow;
        public event EventHandler<RowEventArgs> BeforeRowActivate;
        public event EventHandler<RowEventArgs> AfterRowActivate;
        public event EventHandler<CellEventArgs> AfterCellUpdate;
        /// <summary>
        /// Subscribers are only notified with the active row. OnBeforeRowDeactivate always returns
        /// false, so row deactivation is never cancelled from here.
        /// </summary>
        public event EventHandler<RowEventArgs> BeforeRowDeactivate;
        #endregion

        /// <summary>
        /// Lookup editors for the key columns. Each is created the first time InitializeLayout
        /// runs, added hidden to the grid's controls, and reused on later layout passes.
        /// </summary>
        private ClientSearchTextBox _clientList;
        private EngagementSearchTextBox _engagementList;
        private StaffSearchTextBox _staffList;
        private ProjectBandedSearchTextBox _projectList;
        private TaskSearchTextBox _taskList;
        private ActivitySearchTextBox _activityList;
        /// <summary>
        /// Unlike the lazily created editors, this list and the unit price calculator exist from
        /// construction. Their properties are set again, and they are added to the grid's controls
        /// again, on every layout pass.
        /// </summary>
        private StaffBillingRatesSearchTextBox staffBillingRatesList = new StaffBillingRatesSearchTextBox();
        /// <summary>
        /// Must be assigned before the grid lays out or a row edit is cancelled, because the layout
        /// callback and AfterRowCancelUpdate dereference it without a null check.
        /// </summary>
        public CustomFieldValueQueryReference CustomFieldValueQueryReference { get; set; }
        private DropDownCalculator unitPriceCalculator = new DropDownCalculator();
        private DropDownCalculator _amountCalculator;
        private DropDownCalculator _unitCalculator;
        /// <summary>
        /// Created in the first OnLoad with this view as its argument. Its AttachmentActionChanged
        /// event re-initializes the active row and marks it changed.
        /// </summary>
        private IntegrationImportAttachmentContextMenu _attachmentCombo;

        #region Constructor
        /// <summary>
        /// InitializeComponent already attaches InitializeLayout and BeforeRowUpdate, so only the
        /// remaining grid events are attached here.
        /// </summary>
        public DisconnectedImportView()
        {
            InitializeComponent();

            // Must run after InitializeComponent, because it passes the filter line's width as set
            // there.
            _filterSingleLine.RepositionControls(150, _filterSingleLine.Width);
            disconnectedExportGrid.BeforeExitEditMode += disconnectedExportGrid_BeforeExitEditMode;
            disconnectedExportGrid.InitializeRow += disconnectedExportGrid_InitializeRow;
            disconnectedExportGrid.BeforeRowActivate += disconnectedExportGrid_BeforeRowActivate;
            disconnectedExportGrid.AfterRowActivate += disconnectedExportGrid_AfterRowActivate;
            disconnectedExportGrid.BeforeRowDeactivate += disconnectedExportGrid_BeforeRowDeactivate;
            disconnectedExportGrid.AfterCellUpdate += disconnectedExportGrid_AfterCellUpdate;
            disconnectedExportGrid.MouseDown += disconnectedExportGrid_MouseDown;
            disconnectedExportGrid.ClickCellButton += disconnectedExportGrid_ClickCellButton;
            disconnectedExportGrid.BeforeCellDeactivate += disconnectedExportGrid_BeforeCellDeactivate;
            disconnectedExportGrid.AfterRowCancelUpdate += disconnectedExportGrid_AfterRowCancelUpdate;
        }
        #endregion

        /// <summary>
        /// After the user cancels a row edit, reads every item property of the bound collection.
        /// For custom field value columns it writes the current value back with null replaced by
        /// DBNull.Value, so those cells hold DBNull rather than null afterward. Entries of any
        /// other type are skipped. It needs both DataSource and CustomFieldValueQueryReference to
        /// be set.
        /// </summary>
        private void disconnectedExportGrid_AfterRowCancelUpdate(object sender, RowEventArgs e)
        {
            var sheetEntry = (e.Row.ListObject as DisconnectedExportSheetEntry);
            if (sheetEntry != null)
            {
                foreach (PropertyDescriptor p in DataSource.GetItemProperties(null))
                {
                    if (CustomFieldValueQueryReference.IsCustomFieldValueColumn(p.Name))
                    {
                        p.SetValue(sheetEntry, p.GetValue(sheetEntry) ?? DBNull.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Runs when focus leaves the ActivityID cell. It calls
        /// PopulateClientEngagementProjectActivityFromTask only when no activity key is set and a
        /// task key is. A row that already has an activity, or has neither key, is left unchanged,
        /// and so is any other column.
        /// </summary>
        private void disconnectedExportGrid_BeforeCellDeactivate(object sender, CancelEventArgs e)
        {
            var cell = disconnectedExportGrid.ActiveCell;
            if (cell != null && cell.Column.Key == "ActivityID")
            {
                var sheetEntry = (cell.Row.ListObject as DisconnectedExportSheetEntry);
                if (sheetEntry != null)
                {
                    if (!sheetEntry.ActivityKEY.HasValue)
                    {
                        if (sheetEntry.TaskKEY.HasValue)
                        {
                            sheetEntry.PopulateClientEngagementProjectActivityFromTask();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fires row initialization again for the active row, with the reinitialize flag true, so
        /// subscribers can update its display after the attachment action changed. It then calls
        /// SetActiveRowDirty so the row counts as changed. Nothing happens when no row is active.
        /// </summary>
        private void _attachmentCombo_AttachmentActionChanged(object sender, EventArgs e)
        {
            var row = disconnectedExportGrid.ActiveRow;
            if (row != null)
            {
                OnInitializeRow(new InitializeRowEventArgs(row, true));
                SetActiveRowDirty();
            }
        }

        #region Events
        /// <summary>
        /// A left click in a Selected cell flips its value at once, rather than only activating the
        /// cell. The handler hit-tests the click point to find the cell under the mouse, then
        /// writes the opposite value. The cell must hold a bool, since its value is unboxed
        /// directly. Other buttons, other columns and clicks outside a cell are ignored.
        /// </summary>
        private static void disconnectedExportGrid_MouseDown(object sender, MouseEventArgs e)
        {
            CommonAccessGrid grid = sender as CommonAccessGrid;
            Point point = new Point(e.X, e.Y);
            if (grid != null)
            {
                UIElement element = grid.DisplayLayout.UIElement.ElementFromPoint(point);
                if (element != null)
                {
                    UltraGridCell cell = element.GetContext(typeof(UltraGridCell)) as UltraGridCell;
                    if (e.Button == MouseButtons.Left && cell != null && cell.Column.Key.Equals("Selected"))
                    {
                        // Drops any uncommitted edit of the cell, so the value read next is the
                        // stored one and the toggle starts from it.
                        cell.CancelUpdate();
                        if ((bool) cell.Value)
                        {
                            cell.SetValue(false, true);
                        }
                        else
                        {
                            cell.SetValue(true, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exposes the filter line so the subscriber can read and drive the filters itself.
        /// </summary>
        public FilterSingleLine FilterSingleLine { get { return _filterSingleLine; } }

        public IGridSettings GridSettings
        {
            get { return disconnectedExportGrid.GridSettings; }
        }


        /// <summary>
        /// The getter returns null when the binding source holds anything other than this
        /// collection type. The setter detaches the grid, replaces the binding source's list, and
        /// then reattaches the grid, so the grid binds afresh to the new list instead of updating
        /// in place.
        /// </summary>
        public CustomFieldModelCollection<DisconnectedExportSheetEntry> DataSource
        {
            get { return sheetEntryBindingSource.DataSource as CustomFieldModelCollection<DisconnectedExportSheetEntry>; }
            set
            {
                disconnectedExportGrid.DataSource = null;
                sheetEntryBindingSource.DataSource = value;
                disconnectedExportGrid.DataSource = sheetEntryBindingSource;
            }
        }

        /// <summary>
        /// The getter reports only the accept button. The setter switches both buttons and both
        /// matching context menu items together, so all four stay in step.
        /// </summary>
        public bool AcceptRejectButtonEnabled
        {
            get { return acceptButton.Enabled; }
            set
            {
                acceptButton.Enabled = value;
                rejectButton.Enabled = value;
                acceptSelectedToolStripMenuItem.Enabled = value;
                rejectSelectedToolStripMenuItem.Enabled = value;
            }
        }

        /// <summary>
        /// Passing false hides the project column, the task button column and the task column.
        /// Passing true shows them and also shows the info panel's projects box; passing false does
        /// not hide that box again.
        /// </summary>
        public void SetProjectsEnabled(bool enabled)
        {
            SetColumnHidden("ProjectID", enabled == false);
            SetColumnHidden("TaskButton", enabled == false);
            SetColumnHidden("TaskTaskOrderDescription", enabled == false);
            if (enabled)
            {
                _infoPanel.ShowProjectsBox();
            }
        }

        /// <summary>
        /// Fires InitializeRow for every row so subscribers can reapply per-row formatting.
        /// PerformTranslation uses this after changing captions. Nothing happens while the grid has
        /// no rows collection.
        /// </summary>
        public void ReinitializeRows()
        {
            if (disconnectedExportGrid.Rows != null)
            {
                disconnectedExportGrid.Rows.Refresh(RefreshRow.FireInitializeRow);
            }
        }

        /// <summary>
        /// Does nothing for an unknown column key. The column is made to accept null, then the
        /// shared custom field setup is applied with the current user's privileges. Text custom
        /// fields are set back to the default column style afterward.
        /// </summary>
        public void InitializeCustomFieldColumn(string columnKey, CustomFieldValueColumn cfc)
        {
            if (disconnectedExportGrid.DisplayLayout.Bands[0].Columns.Exists(columnKey))
            {
                UltraGridColumn column = disconnectedExportGrid.DisplayLayout.Bands[0].Columns[columnKey];

                column.Nullable = Nullable.Null;

                TimeExpenseEntrySmartGridBase.SetupCustomFieldColumn(disconnectedExportGrid, column, ServiceManager.CurrentAuthorization.Privileges, cfc);

                if (cfc.CustomFieldType == CustomFieldType.Text)
                {
                    column.Style = ColumnStyle.Default;
                }
            }
        }


        /// <summary>
        /// Sets the captions of the buttons and menu items, then re-captions the grid columns
        /// through ColumnConfigurations. It re-initializes the rows last, so row-level text also
        /// follows the new language.
        /// </summary>
        public void PerformTranslation()
        {
            acceptButton.Text = TimeAndExpenseEntryStrings.DisconnectedImportView_AcceptSelectedButton;
            rejectButton.Text = TimeAndExpenseEntryStrings.DisconnectedImportView_RejectSelectedButton;
            acceptSelectedToolStripMenuItem.Text = TimeAndExpenseEntryStrings.DisconnectedImportView_AcceptSelectedButton;
            rejectSelectedToolStripMenuItem.Text = TimeAndExpenseEntryStrings.DisconnectedImportView_RejectSelectedButton;
            selectAllToolStripMenuItem.Text = TelveTro.Practice.Resources.Strings.SelectAll;
            deselectAllToolStripMenuItem.Text = TelveTro.Practice.Resources.Strings.DeselectAll;
            printGridToolStripMenuItem.Text = TelveTro.Practice.Resources.Strings.PrintGrid;

            // GetBandOrNull keeps this from indexing a band that does not exist yet, for example
            // when translation runs before the grid has been bound.
            GridEffects.PerformTranslation(GridEffects.GetBandOrNull(disconnectedExportGrid.DisplayLayout.Bands, 0), ColumnConfigurations);
            ReinitializeRows();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The order is: base load, then LoadView so the subscriber can bind data, then the
        /// attachment menu once, then the preferences subscription. Removing the handler before
        /// adding it keeps a repeated load from subscribing twice. Dispose removes it again.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            OnLoadView();
            if (_attachmentCombo == null)
            {
                _attachmentCombo = new IntegrationImportAttachmentContextMenu(this);
                _attachmentCombo.AttachmentActionChanged += _attachmentCombo_AttachmentActionChanged;
            }
            UserPreferences.Instance.UserPreferencesChanged -= Instance_UserPreferencesChanged;
            UserPreferences.Instance.UserPreferencesChanged += Instance_UserPreferencesChanged;
        }

        /// <summary>
        /// Requests a data refresh without a web service check, and only while the view is visible.
        /// A hidden view ignores preference changes.
        /// </summary>
        void Instance_UserPreferencesChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                this.Refresh(false);
            }
        }

        protected virtual void OnLoadView()
        {
            if (LoadView != null)
                LoadView.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns the Cancel flag the subscribers left on the grid's own args. With no subscriber
        /// it returns false.
        /// </summary>
        protected virtual bool OnUpdatingRow(CancelableRowEventArgs cancelableRowEventArgs)
        {
            bool result = false;
            if (UpdatingRow != null)
            {
                UpdatingRow.Invoke(this, cancelableRowEventArgs);
                result = cancelableRowEventArgs.Cancel;
            }
            return result;
        }

        /// <summary>
        /// Assigns the result back, so with no subscriber any Cancel already set is cleared to
        /// false.
        /// </summary>
        private void disconnectedExportGrid_BeforeRowUpdate(object sender, CancelableRowEventArgs e)
        {
            e.Cancel = OnUpdatingRow(e);
        }

        private void disconnectedExportGrid_AfterCellUpdate(object sender, CellEventArgs e)
        {
            OnAfterCellUpdate(e);
        }

        protected virtual void OnAfterCellUpdate(CellEventArgs e)
        {
            if (AfterCellUpdate != null)
                AfterCellUpdate.Invoke(this, e);
        }

        private void disconnectedExportGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            OnInitializeRow(e);
        }

        protected virtual void OnInitializeRow(InitializeRowEventArgs e)
        {
            if (InitializeRow != null)
                InitializeRow.Invoke(this, e);
        }

        /// <summary>
        /// Builds a new list on every access. Each entry holds a column key, an action that sets
        /// the header caption and an action that configures the column. The configuration actions
        /// read editor fields such as _staffList when they run, not when the list is built. They
        /// must therefore run after InitializeLayout has created those editors, or the columns
        /// would get null editors. The Staff, Client, Engagement, Project, Task and Activity
        /// captions come from glossary terms, so renamed terms show up in the headers.
        /// </summary>
        IEnumerable<ColumnConfiguration> ColumnConfigurations
        {
            get
            {
                return new List<ColumnConfiguration>
                {
                    new ColumnConfiguration("Selected", col => col.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_CheckboxColumnHeader, col => { }),
                    new ColumnConfiguration("SheetDate", col => col.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_SheetDateColumnHeader, col => { col.Nullable = Nullable.Nothing; }),
                    new ColumnConfiguration("StaffID", col => col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, col =>
                    {
                        // StaffID and EngagementID are explicitly made editable. The other lookup
                        // columns keep the grid's default activation.
                        col.CellActivation = Activation.AllowEdit;
                        col.EditorComponent = _staffList;
                        col.Nullable = Nullable.EmptyString;
                    }),
                    new ColumnConfiguration("ClientID", col => col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular, col =>
                    {
                        col.EditorComponent = _clientList;
                        col.Nullable = Nullable.EmptyString;
                    }),
                    new ColumnConfiguration("EngagementID", col => col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular, col =>
                    {
                        col.CellActivation = Activation.AllowEdit;
                        col.EditorComponent = _engagementList;
                        col.Nullable = Nullable.EmptyString;
                    }),
                    new ColumnConfiguration("ProjectID", col => col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular, col =>
                    {
                        col.EditorComponent = _projectList;
                        col.Nullable = Nullable.EmptyString;
                    }),
                    new ColumnConfiguration("TaskButton", col =>
                    {
                        // The three button columns share one pattern: an empty caption, an
                        // identifying header image, and a fixed 20-pixel width because min and max
                        // equal the width. They cannot be grouped, and their button is always
                        // drawn.
                        col.Header.Caption = string.Empty;
                    }, col =>
                    {
                        col.Header.Appearance.Image = Images.Loader.LoadImage("ActionsAddTask");
                        col.Width = 20;
                        col.MinWidth = 20;
                        col.MaxWidth = 20;
                        col.AllowGroupBy = DefaultableBoolean.False;
                        col.ButtonDisplayStyle = ButtonDisplayStyle.Always;
                        col.Style = ColumnStyle.Button;
                        col.CellAppearance.TextHAlign = HAlign.Center;
                    }),
                    new ColumnConfiguration("TaskTaskOrderDescription", col => col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular, col =>
                    {
                        col.EditorComponent = _taskList;
                        col.Nullable = Nullable.EmptyString;
                    }),
                    new ColumnConfiguration("ActivityID", col => col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular, col =>
                    {
                        col.EditorComponent = _activityList;
                        col.Nullable = Nullable.EmptyString;
                    }),
                    new ColumnConfiguration("EntryDate", col => col.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_DateColumnHeader, col => col.Nullable = Nullable.Nothing),
                    new ColumnConfiguration("BillingRateTypeDescription", col => col.Header.Caption = TimeAndExpenseEntryStrings.TimeExpenseEntrySmartGridBase_TimeEntryRatesColumnHeader,
                        col => 
                        {
                            col.EditorComponent = staffBillingRatesList;
                            col.Nullable = Nullable.EmptyString;
                        }),
                    new ColumnConfiguration("Units", col => col.Header.Caption = UserPreferences.Instance.TimeEntryMethod == TimeStyle.Minutes ? TimeAndExpenseEntryStrings.DisconnectedImportView_MinutesUnitsColumnHeader : TimeAndExpenseEntryStrings.DisconnectedExportView_HoursUnitsColumnHeader,
                        col =>
                        {
                            // The unit calculator's data filter uses the scale of the Units column
                            // descriptor.
                            col.EditorComponent = _unitCalculator;
                            col.Nullable = Nullable.Nothing;
                            col.CellAppearance.TextHAlign = HAlign.Right;
                        }),
                    new ColumnConfiguration("UnitPrice", col => col.Header.Caption = TimeAndExpenseEntryStrings.ExpenseEntryGrid_UnitPriceColumnHeader,
                        col =>
                        {
                            col.EditorComponent = unitPriceCalculator;
                            col.Nullable = Nullable.Nothing;
                            col.CellAppearance.TextHAlign = HAlign.Right;
                        }),
                    new ColumnConfiguration("Amount", col => col.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_AmountColumnHeader,
                        col =>
                        {
                            col.EditorComponent = _amountCalculator;
                            col.Nullable = Nullable.Nothing;
                            col.CellAppearance.TextHAlign = HAlign.Right;
                        }),
                    new ColumnConfiguration("Comment", col => col.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_CommentColumnHeader, col => col.Nullable = Nullable.EmptyString),
                    new ColumnConfiguration("BillerNote", col => col.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_BillerNoteColumnHeader, col => col.Nullable = Nullable.EmptyString),
                    new ColumnConfiguration("CustomFieldButton", col =>
                    {
                        col.Header.Caption = string.Empty;
                    }, col =>
                    {
                        col.Header.Appearance.Image = Images.Loader.LoadImage("SetupTimeExpenseCustomFields");
                        col.Width = 20;
                        col.MinWidth = 20;
                        col.MaxWidth = 20;
                        col.AllowGroupBy = DefaultableBoolean.False;
                        col.ButtonDisplayStyle = ButtonDisplayStyle.Always;
                        col.Style = ColumnStyle.Button;
                        col.CellAppearance.TextHAlign = HAlign.Center;
                    }),
                    new ColumnConfiguration("AttachmentButton", col =>
                    {
                        col.Header.Caption = string.Empty;
                    }, col =>
                    {
                        col.Header.Appearance.Image = Images.Loader.LoadImage("AttachmentActionRequired");
                        col.Width = 20;
                        col.MinWidth = 20;
                        col.MaxWidth = 20;
                        col.AllowGroupBy = DefaultableBoolean.False;
                        col.ButtonDisplayStyle = ButtonDisplayStyle.Always;
                        col.Style = ColumnStyle.Button;
                        col.CellAppearance.TextHAlign = HAlign.Center;
                    }),
                };
            }
        }

        /// <summary>
        /// Sets up the grid whenever it lays out a newly bound list. First it creates each lookup
        /// and calculator editor once and sets how the hidden key and description columns store
        /// empty values. It adds the unbound button columns if they are missing and raises
        /// InitializeGridLayout. It then links the project and task columns and applies
        /// ColumnConfigurations plus a custom field callback. Saved grid settings are attached
        /// last. It requires the bound list to expose every column named here, because it indexes
        /// those columns directly.
        /// </summary>
        private void disconnectedExportGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            disconnectedExportGrid.GridSettings = null;

            ColumnsCollection columns = disconnectedExportGrid.DisplayLayout.Bands[0].Columns;

            if (_clientList == null)
            {
                _clientList = new ClientSearchTextBox
                {
                    DescriptionMember = "GalsaVelscription",
                    IdMember = "ClientID",
                    KeyMember = "ClientKEY",
                    FilterActiveOnly = true,
                    Visible = false
                };
                disconnectedExportGrid.Controls.Add(_clientList);
            }
            // The hidden description columns store an empty string when cleared; the key columns
            // use Nullable.Nothing.
            columns["GalsaVelscription"].Nullable = Nullable.EmptyString;
            columns["ClientKey"].Nullable = Nullable.Nothing;

            if (_engagementList == null)
            {
                _engagementList = new EngagementSearchTextBox
                {
                    DescriptionMember = "EngagementDescription",
                    IdMember = "EngagementID",
                    KeyMember = "EngagementKEY",
                    FilterActiveOnly = true,
                    Visible = false
                };
                disconnectedExportGrid.Controls.Add(_engagementList);
            }
            columns["EngagementDescription"].Nullable = Nullable.EmptyString;
            columns["EngagementKey"].Nullable = Nullable.Nothing;

            if (_staffList == null)
            {
                _staffList = new StaffSearchTextBox
                {
                    DescriptionMember = "StaffDescription",
                    IdMember = "StaffID",
                    KeyMember = "StaffKEY",
                    FilterActiveOnly = true,
                    Visible = false
                };
                disconnectedExportGrid.Controls.Add(_staffList);
            }
            columns["StaffDescription"].Nullable = Nullable.EmptyString;
            columns["StaffKey"].Nullable = Nullable.Nothing;

            if (_projectList == null)
            {
                _projectList = new ProjectBandedSearchTextBox
                {
                    DescriptionMember = "ProjectDescription",
                    IdMember = "ProjectID",
                    KeyMember = "ProjectKEY",
                    Visible = false
                };
                disconnectedExportGrid.Controls.Add(_projectList);
            }
            columns["ProjectDescription"].Nullable = Nullable.EmptyString;
            columns["ProjectKey"].Nullable = Nullable.Nothing;

            if (_taskList == null)
            {
                _taskList = new TaskSearchTextBox
                {
                    IdMember = "TaskTaskOrderDescription",
                    KeyMember = "TaskKEY",
                    Visible = false
                };
                disconnectedExportGrid.Controls.Add(_taskList);
            }
            columns["TaskKEY"].Nullable = Nullable.Nothing;

            if (_activityList == null)
            {
                _activityList = new ActivitySearchTextBox
                {
                    DescriptionMember = "ActivityDescription",
                    IdMember = "ActivityID",
                    KeyMember = "ActivityKEY",
                    Visible = false
                };
                disconnectedExportGrid.Controls.Add(_activityList);
            }
            columns["ActivityDescription"].Nullable = Nullable.EmptyString;
            columns["ActivityKey"].Nullable = Nullable.Nothing;

            // Set again and added to the grid's controls on each layout pass, unlike the editors
            // above, which are created only when their field is still null.
            staffBillingRatesList.DescriptionMember = "BillingRateTypeDescription";
            staffBillingRatesList.KeyMember = "StaffBillingRateKeyOrFixed";
            staffBillingRatesList.Visible = false;
            disconnectedExportGrid.Controls.Add(staffBillingRatesList);

            // Unit price editor
            unitPriceCalculator.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.FloatingMiddle;
            unitPriceCalculator.CalculatorShowMemoryButtons = false;
            unitPriceCalculator.Visible = false;
            // Unit price entry is filtered with the scale of the UnitPrice column descriptor.
            unitPriceCalculator.DataFilterWithFormatting = new TimeEntryUnitPriceDataFilter(SheetEntryEntity.UnitPriceColumnDescriptor.Scale);
            disconnectedExportGrid.Controls.Add(unitPriceCalculator);

            // Initialize the Amount calculator
            if (_amountCalculator == null)
            {
                // The amount filter takes the current culture's currency decimal digits. A culture
                // with 2 currency digits therefore formats amounts to two places.
                _amountCalculator = new DropDownCalculator
                {
                    CalculatorDropDownStyle =
                        Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.FloatingMiddle,
                    CalculatorShowMemoryButtons = false,
                    DataFilterWithFormatting = new TimeImpliedDecimalDataFilter(
                        TelveTro.Common.Formatter.CurrentCulture.NumberFormat.CurrencyDecimalDigits,
                        NumberStyle.Currency, false),
                    Visible = false
                };
                disconnectedExportGrid.Controls.Add(_amountCalculator);
            }

            if (_unitCalculator == null)
            {
                _unitCalculator = new DropDownCalculator
                {
                    CalculatorDropDownStyle =
                        Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.FloatingMiddle,
                    CalculatorShowMemoryButtons = false,
                    DataFilterWithFormatting =
                        new TimeImpliedDecimalDataFilter(SheetEntryEntity.UnitsColumnDescriptor.Scale, NumberStyle.Number, true),
                    Visible = false
                };
                disconnectedExportGrid.Controls.Add(_unitCalculator);
            }

            // Unbound button columns, each added only if absent, so repeated layout passes do not
            // duplicate them. ClickCellButton tells them apart by key.
            if (!columns.Exists("TaskButton"))
            {
                columns.Add("TaskButton");
            }

            if (!columns.Exists("CustomFieldButton"))
            {
                columns.Add("CustomFieldButton");
            }

            if (!columns.Exists("AttachmentButton"))
            {
                columns.Add("AttachmentButton");
            }

            // Subscribers see the layout after the editors and button columns exist, but before
            // the link and the column configurations below are applied.
            OnInitializeGridLayout(e);

            // Keeps the project, task button and task columns together when the user moves one of
            // them.
            GridEffects.ApplyLinkToMoveColumnsTogether(disconnectedExportGrid, columns["ProjectID"], columns["TaskButton"], columns["TaskTaskOrderDescription"]);

            // The callback treats each column it receives as a possible custom field. A custom
            // field column that is not marked Invisible gets its display name and the shared
            // custom field setup, and the user's preferences decide whether it is hidden.
            GridEffects.InitializeLayout(disconnectedExportGrid.DisplayLayout.Bands[0], ColumnConfigurations, col =>
            {
                CustomFieldValueColumn cfc = CustomFieldValueQueryReference.Columns[col.Key, false];
                if (cfc != null && cfc.Invisible == false)
                {
                    col.Header.Caption = cfc.DisplayName;
                    int customFieldKey = cfc.CustomFieldRow.Field<int>(CustomFieldEntity.CustomFieldKey);
                    UserPreferenceCustomField user = UserPreferences.Instance.GetCustomFieldDataRow(customFieldKey);
                    InitializeCustomFieldColumn(col.Key, cfc);

                    // Non-persisted columns whose name contains "_description" follow the user's
                    // HideDescriptionColumn choice; every other visible custom field follows
                    // HideColumn.
                    if (cfc.IsPersisted == false && cfc.ColumnName.Contains("_description"))
                    {
                        col.Hidden = user.HideDescriptionColumn;
                    }
                    else
                    {
                        col.Hidden = user.HideColumn;
                    }
                }
                else
                {
                    // A column that is not a visible custom field is hidden and made
                    // activate-only, so it cannot be edited even if the user shows it again.
                    col.Hidden = true;
                    col.CellActivation = Activation.ActivateOnly;
                }
            });

            disconnectedExportGrid.GridSettings = new TelveTro.Common.Settings.Client.CommonGridSettings(GridSettingsKey);
        }

        /// <summary>
        /// For the six lookup columns, leaving edit mode normally reverts the cell when the
        /// editor's Key is not an int, meaning the typed text did not resolve to a record. For
        /// example, typing a client name that matches nothing keeps the previous client. Cancelled
        /// edits and other columns are left alone, and a column whose editor is not a
        /// SearchUltraTextEditor is never reverted. This relies on an active cell existing while
        /// edit mode ends.
        /// </summary>
        private void disconnectedExportGrid_BeforeExitEditMode(object sender, BeforeExitEditModeEventArgs e)
        {
            if (!e.CancellingEditOperation)
            {
                SearchUltraTextEditor textEditor;
                string columnKey = disconnectedExportGrid.ActiveCell.Column.Key;
                if (columnKey == "ClientID" ||
                    columnKey == "StaffID" ||
                    columnKey == "EngagementID" ||
                    columnKey == "ProjectID" ||
                    columnKey == "ActivityID" ||
                    columnKey == "TaskTaskOrderDescription"
                    )
                {
                    textEditor =
                        disconnectedExportGrid.DisplayLayout.Bands[0].Columns[disconnectedExportGrid.ActiveCell.Column.Key].EditorComponent as SearchUltraTextEditor;
                    if (textEditor != null && (textEditor.Key is int) == false)
                    {
                        disconnectedExportGrid.ActiveCell.CancelUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to OnBeforeRowActivate, which passes the grid's args on to subscribers
        /// unchanged.
        /// </summary>
        private void disconnectedExportGrid_BeforeRowActivate(object sender, RowEventArgs e)
        {
            OnBeforeRowActivate(e);
        }

        protected virtual void OnBeforeRowActivate(RowEventArgs e)
        {
            if (BeforeRowActivate != null)
                BeforeRowActivate.Invoke(this, e);
        }

        private void disconnectedExportGrid_AfterRowActivate(object sender, EventArgs e)
        {
            OnAfterRowActivate();
        }

        /// <summary>
        /// The args are built from the grid's ActiveRow when the event is raised, which at that
        /// point is the row that has just been activated.
        /// </summary>
        protected virtual void OnAfterRowActivate()
        {
            if (AfterRowActivate != null)
            {
                RowEventArgs args = new RowEventArgs(disconnectedExportGrid.ActiveRow);
                AfterRowActivate.Invoke(this, args);
            }
        }

        private void disconnectedExportGrid_BeforeRowDeactivate(object sender, CancelEventArgs e)
        {
            e.Cancel = OnBeforeRowDeactivate();
        }

        /// <summary>
        /// Always returns false, so subscribers can observe the row being left but cannot keep it
        /// active.
        /// </summary>
        protected virtual bool OnBeforeRowDeactivate()
        {
            if (BeforeRowDeactivate != null)
            {
                RowEventArgs args = new RowEventArgs(disconnectedExportGrid.ActiveRow);
                BeforeRowDeactivate.Invoke(this, args);
            }
            return false;
        }

        #endregion

        #region HelperMethods
        protected virtual void OnInitializeGridLayout(InitializeLayoutEventArgs initializeLayoutEventArgs)
        {
            if (InitializeGridLayout != null)
                InitializeGridLayout.Invoke(this, initializeLayoutEventArgs);
        }

        /// <summary>
        /// Silently ignores a key that band 0 does not have, so callers may pass columns that only
        /// some data sources provide.
        /// </summary>
        public void SetColumnHidden(string columnKey, bool value)
        {
            if (disconnectedExportGrid.DisplayLayout.Bands[0].Columns.Exists(columnKey))
                disconnectedExportGrid.DisplayLayout.Bands[0].Columns[columnKey].Hidden = value;
        }
        #endregion

        #region Buttons Methods
        private void rejectButton_Click(object sender, EventArgs e)
        {
            OnRejectButtonClicked();
        }

        /// <summary>
        /// The reject menu item and the reject button raise the same event.
        /// </summary>
        private void rejectSelectedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnRejectButtonClicked();
        }

        protected virtual void OnRejectButtonClicked()
        {
            if (RejectButtonClicked != null)
                RejectButtonClicked.Invoke(this, EventArgs.Empty);
        }

        private void acceptButton_Click(object sender, EventArgs e)
        {
            OnAcceptButtonClicked();
        }

        /// <summary>
        /// Unlike the accept button, the accept menu item calls UpdateData first, so pending grid
        /// edits reach the data source before subscribers act on them.
        /// </summary>
        private void acceptSelectedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            disconnectedExportGrid.UpdateData();
            OnAcceptButtonClicked();
        }

        protected virtual void OnAcceptButtonClicked()
        {
            if (AcceptButtonClicked != null)
                AcceptButtonClicked.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnImportButtonClicked()
        {
            if (ImportButtonClicked != null)
                ImportButtonClicked.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Dispatches by column key to the task, custom field or attachment action. Buttons in any
        /// other column are ignored.
        /// </summary>
        private void disconnectedExportGrid_ClickCellButton(object sender, CellEventArgs e)
        {
            if (e.Cell.Column.Key == "TaskButton")
            {
                OnProjectTaskButtonClicked(e.Cell.Row);
            }
            else if (e.Cell.Column.Key == "CustomFieldButton")
            {
                OnCustomFieldButtonClicked(e.Cell.Row);
            } else if (e.Cell.Column.Key == "AttachmentButton")
            {
                OnAttachmentButtonClicked(e.Cell);
            }
        }

        /// <summary>
        /// Opens the attachment menu at the clicked cell for that row's entry. The entry is null
        /// when the row is bound to another type. The menu is created in OnLoad, so the view must
        /// have loaded first.
        /// </summary>
        private void OnAttachmentButtonClicked(UltraGridCell cell)
        {
            DisconnectedExportSheetEntry sheetEntry = (cell.Row.ListObject as DisconnectedExportSheetEntry);
            _attachmentCombo.ShowDropDown(disconnectedExportGrid, cell, sheetEntry);
        }


        protected virtual void OnProjectTaskButtonClicked(UltraGridRow ultraGridRow)
        {
            if (ProjectTaskButtonClicked != null)
            {
                ProjectTaskButtonClicked.Invoke(this, new RowEventArgs(ultraGridRow));
            }
        }

        protected virtual void OnCustomFieldButtonClicked(UltraGridRow ultraGridRow)
        {
            if (CustomFieldButtonClicked != null)
            {
                CustomFieldButtonClicked.Invoke(this, new RowEventArgs(ultraGridRow));
            }
        }

        /// <summary>
        /// Raises DataRefreshRequested with the web-service flag. Despite the name of Refresh, it
        /// does not repaint the control itself.
        /// </summary>
        protected virtual void OnDataRefreshRequested(bool checkWebService)
        {
            if (DataRefreshRequested != null)
            {
                DataRefreshRequested(this, new DataCancelEventArgs<bool>(checkWebService));
            }
        }

        public void Refresh(bool checkWebService)
        {
            OnDataRefreshRequested(checkWebService);
        }


        /// <summary>
        /// Sets the three filters of the billing rate lookup together. This is one editor shared by
        /// the whole column, so filters set for one row apply to every row until they are set
        /// again.
        /// </summary>
        public void SetUpStaffBillingRates(int? staffKey, DateTime? effectiveDate, bool hasFixed)
        {
            staffBillingRatesList.FilterByStaffKey = staffKey;
            staffBillingRatesList.FilterByEffectiveDate = effectiveDate;
            staffBillingRatesList.FilterAllowFixed = hasFixed;
        }

        /// <summary>
        /// Reaches the staff lookup through the StaffID column's editor. It does nothing when that
        /// editor is missing or is not a StaffSearchTextBox.
        /// </summary>
        public void SetStaffKeyFilter(int? staffKey)
        {
            var grid = disconnectedExportGrid.DisplayLayout.Bands[0].Columns["StaffID"].EditorComponent as StaffSearchTextBox;
            if (grid != null)
            {
                grid.FilterByStaffKey = staffKey;
            }
        }

        /// <summary>
        /// Reaches the same staff lookup as SetStaffKeyFilter, with the same no-op when no
        /// StaffSearchTextBox is attached.
        /// </summary>
        public void SetStaffOtherOfficeSecurityFilter(Privilege privilege)
        {
            var grid = disconnectedExportGrid.DisplayLayout.Bands[0].Columns["StaffID"].EditorComponent as StaffSearchTextBox;
            if (grid != null)
            {
                grid.FilterByOtherOfficeSecurityPrivilege = privilege;
            }
        }
        #endregion

        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnSelectAllClicked();
        }

        /// <summary>
        /// Raises the event and then repaints the grid so changed Selected values show. The repaint
        /// happens even when nobody subscribes.
        /// </summary>
        protected virtual void OnSelectAllClicked()
        {
            if (SelectAllButtonClicked != null)
                SelectAllButtonClicked.Invoke(this, EventArgs.Empty);
            disconnectedExportGrid.Refresh();
        }

        private void deselectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDeselectAllClicked();
        }

        /// <summary>
        /// Same flow as select all: notify the subscribers, then repaint the grid.
        /// </summary>
        protected virtual void OnDeselectAllClicked()
        {
            if (DeselectAllButtonClicked != null)
                DeselectAllButtonClicked.Invoke(this, EventArgs.Empty);
            disconnectedExportGrid.Refresh();
        }

        /// <summary>
        /// Opens a print preview of the grid with every row property category included.
        /// </summary>
        private void printGridToolStripMenuItem_Click(object sender, EventArgs e)
        {
            disconnectedExportGrid.PrintPreviewSafely(RowPropertyCategories.All);
        }


        /// <summary>
        /// Marks the active row as changed. For the add row it sets AddRowModifiedByUser; for an
        /// existing row it writes the current time into the OpenDate cell, so the row differs from
        /// its stored values. Existing rows need an OpenDate column. Nothing happens when no row is
        /// active.
        /// </summary>
        public virtual void SetActiveRowDirty()
        {
            UltraGridRow activeRow = disconnectedExportGrid.ActiveRow;
            if (activeRow != null)
            {
                if (activeRow.IsAddRow)
                {
                    disconnectedExportGrid.Rows.AddRowModifiedByUser = true;
                }
                else
                {
                    disconnectedExportGrid.ActiveRow.Cells["OpenDate"].SetValue(DateTime.Now, true);
                }
            }
        }

        /// <summary>
        /// Returns Control.Visible, which in Windows Forms is false when any parent is hidden, not
        /// just this control.
        /// </summary>
        public bool IsVisible()
        {
            return this.Visible;
        }

        /// <summary>
        /// Explicit interface member that returns the form hosting this control, or null when it
        /// has no form.
        /// </summary>
        System.Windows.Forms.Form IDisconnectedImportView.FindForm()
        {
            return this.FindForm();
        }

        /// <summary>
        /// This and the following description properties store nothing here; they read and write
        /// the info panel directly.
        /// </summary>
        public string ProjectDescription
        {
            get { return _infoPanel.ProjectDescription; }
            set { _infoPanel.ProjectDescription = value; }
        }

        public string StaffDescription
        {
            get { return _infoPanel.StaffDescription; }
            set { _infoPanel.StaffDescription = value; }
        }

        public string EngagementDescription
        {
            get { return _infoPanel.EngagementDescription; }
            set { _infoPanel.EngagementDescription = value; }
        }

        public string GalsaVelscription
        {
            get { return _infoPanel.GalsaVelscription; }
            set { _infoPanel.GalsaVelscription = value; }
        }

        public string ActivityDescription
        {
            get { return _infoPanel.ActivityDescription; }
            set { _infoPanel.ActivityDescription = value; }
        }


        /// <summary>
        /// A non-null model binds the bottom tabs to the model's data set and custom value row key,
        /// so CustomValueRowKey must have a value. A null model clears only the key and leaves the
        /// previous data set in place.
        /// </summary>
        public void SetCustomFieldsBinding([CanBeNull] ModelBaseWithCustomFields model)
        {
            if (model != null)
            {
                _bottomInfoTabs.DataSet = model.DataSourceRow.Table.DataSet;
                _bottomInfoTabs.SheetEntryKey = model.CustomValueRowKey.Value;
            }
            else
            {
                _bottomInfoTabs.SheetEntryKey = null;
            }
        }

        /// <summary>
        /// Applies the saved splitter size. Until it is called, the split keeps the distance from
        /// InitializeComponent.
        /// </summary>
        public void LoadSplitterSize()
        {
            splitContainer1.LoadSplitSize();
        }

        /// <summary>
        /// Required by the view interface. The view takes no action when it is shown.
        /// </summary>
        public void ShowingView()
        {
        }
    }
}
