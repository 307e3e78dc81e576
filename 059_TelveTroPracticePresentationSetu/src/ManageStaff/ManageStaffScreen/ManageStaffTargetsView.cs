/*
 * A WinForms user control that shows a staff-target summary grid above a detail grid, with a date
 * range, two "under target" check boxes, a single-line filter and a view drop-down above them. It
 * holds no business logic. Each user action, such as applying a filter, changing dates, toggling a
 * check box, selecting or double-clicking a row, picking a menu item, changing the view or laying
 * out a grid, is raised as a public event for a listener. The listener pushes data back through
 * StaffTargetDataSource and StaffTargetDetailDataSource. Static column tables drive both grid
 * layout and PerformTranslation, so captions and editors stay consistent across the two paths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinEditors;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Common.Models;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    public partial class ManageStaffTargetsView : UserControl, ITranslator
    {
        /// <summary>
        /// Key under which the single-line filter keeps its saved settings; OnLoad wraps it in
        /// CommonFilterSettings.
        /// </summary>
        public const string ScreenSettingsKey = "Actions.ManageStaff.StaffTargets";

        /// <summary>
        /// Raised with the filter control's own arguments each time it applies, whether the user
        /// triggers it or ApplyFilter does.
        /// </summary>
        public event EventHandler<ApplyFilterEventArgs> FilterApplied;

        public event EventHandler<EventArgs> DateRangeChanged;

        public event EventHandler<EventArgs> UnderTargetWorkHoursFilterChanged;

        public event EventHandler<EventArgs> UnderTargetBillableHoursFilterChanged;

        /// <summary>
        /// Raised only when exactly one summary row is selected, it is not a group-by row and it
        /// has a bound object; the args carry that model and whether it is the add row.
        /// </summary>
        public event EventHandler<ModelEventArgs> RowSelected;

        public event EventHandler<EventArgs> LoadView;

        /// <summary>
        /// Raised for a double-click over a data row of the summary grid; headers, expansion
        /// indicators, group-by rows and empty space raise nothing.
        /// </summary>
        public event EventHandler<ModelEventArgs> RowDoubleClicked;

        /// <summary>
        /// Raised after the view has applied its own defaults, summaries and column configurations,
        /// so a handler sees them and can override them.
        /// </summary>
        public event EventHandler<InitializeLayoutEventArgs> InitializeGridLayout;

        /// <summary>
        /// Same as InitializeGridLayout, but for the detail grid, after
        /// ColumnConfigurationsDetailGrid has been applied.
        /// </summary>
        public event EventHandler<InitializeLayoutEventArgs> InitializeDetailGridLayout;

        /// <summary>
        /// Forwards every InitializeRow of the summary grid unchanged, so a handler can style or
        /// validate each row as it is bound.
        /// </summary>
        public event EventHandler<InitializeRowEventArgs> InitializeRow;

        /// <summary>
        /// Raised on every ValueChanged of the view drop-down; a handler reads the new choice from
        /// DetailView.
        /// </summary>
        public event EventHandler<EventArgs> DetailViewChanged;

        /// <summary>
        /// Raised for the add menu item even with nothing selected; the edit and delete events
        /// below are raised only when at least one row is selected.
        /// </summary>
        public event EventHandler AddStaffMenuClicked;

        public event EventHandler EditStaffMenuClicked;

        public event EventHandler DeleteStaffMenuClicked;


        /// <summary>
        /// Starts empty so the header label can be formatted by PerformTranslation before any staff
        /// description is assigned.
        /// </summary>
        private string _staffDetailDescription = string.Empty;


        public ManageStaffTargetsView()
        {
            InitializeComponent();
            // Lays out the filter's inner controls using an offset of 117 and the filter's current
            // width, which is only known after InitializeComponent has applied the designed size.
            _filterSingleLine.RepositionControls(117, _filterSingleLine.Width);
        }


        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad raises Load, whose handler raises LoadView, so LoadView handlers run
            // before the filter is loaded and before a default view is chosen below.
            base.OnLoad(e);

            // The filter works on the "Staff" list and gets the search descriptors from
            // GridSearchColumns as extra fields; its apply callback is routed to FilterApplied.
            var filterArgs = new LoadFilterArgs
            {
                FilterListName = "Staff",
                ApplyFilterEventHandler = FilterSingleLine_ApplyFilter,
                FilterSettings = new CommonFilterSettings(ScreenSettingsKey),
                AdditionalSearchFields = GridSearchColumns.Values
            };

            _filterSingleLine.LoadFilter(filterArgs);


            ///---- begin translation items
            GridEffects.SetTranslationDataFilter(viewDropDownList.DisplayLayout.Bands[0].Columns[0], (string key) =>
            {
                // Turns each stored view value into its localized display text; any value not
                // listed here displays as an empty string.
                switch (key)
                {
                    case "Daily":
                        return SetupStrings.ManageStaffTargetsView_Daily;

                    case "Weekly":
                        return SetupStrings.ManageStaffTargetsView_Weekly;

                    case "Monthly":
                        return SetupStrings.ManageStaffTargetsView_Monthly;

                    case "Period":
                        return SetupStrings.ManageStaffTargetsView_Period;

                    case "Annually":
                        return SetupStrings.ManageStaffTargetsView_Annually;

                    default:
                        return string.Empty;
                }
            });
            ///---- end translation items

            if (viewDropDownList.SelectedRow == null)
            {
                // Defaults the view to the first row of the designer's list when nothing is
                // selected yet, so DetailView returns a value rather than null after load.
                viewDropDownList.SelectedRow = viewDropDownList.Rows[0];
            }
        }


        /// <summary>
        /// Setting the value rewrites the detail header from the localized format string and
        /// recomputes minimum widths, because the label's preferred width changes with its text.
        /// </summary>
        public string StaffDetailDescription
        {
            get { return _staffDetailDescription; }
            set
            {
                _staffDetailDescription = value;

                detailHeaderLabel.Text = StringFormatter.Format(SetupStrings.ManageStaff_TargetsTabStaffDescriptionLabel,
                    this.StaffDetailDescription);

                SetMinWidth();
            }
        }

        public ModelList<StaffTargetModel> StaffTargetDataSource
        {
            // Until a list is assigned, the binding source holds only the model type set in the
            // designer, so this getter returns null.
            get { return staffTargetsBindingSource.DataSource as ModelList<StaffTargetModel>; }
            set
            {
                staffTargetsBindingSource.DataSource = value;
                // After rebinding, the first row is made active and selected so the detail side
                // has a staff to follow; with no rows nothing is selected and RowSelected is not
                // raised from here.
                if (staffTargetUltraGrid.Rows.Count > 0)
                {
                    // Selecting the row goes through AfterSelectChange, which raises RowSelected
                    // only when exactly one row ends up selected.
                    staffTargetUltraGrid.Rows[0].Activate();
                    staffTargetUltraGrid.Rows[0].Selected = true;
                }
            }
        }

        public ModelList<StaffTargetModel> StaffTargetDetailDataSource
        {
            get { return staffTargetDetailBindingSource.DataSource as ModelList<StaffTargetModel>; }
            // Only rebinds; unlike the summary setter it does not activate or select any row.
            set { staffTargetDetailBindingSource.DataSource = value; }
        }

        public bool UnderTargetWorkHoursOnlyFilter
        {
            // Reads the check box directly, so a handler of UnderTargetWorkHoursFilterChanged sees
            // the new state.
            get { return underTargetWorkHoursUltraCheckEditor.Checked; }
            set { underTargetWorkHoursUltraCheckEditor.Checked = value; }
        }

        public bool UnderTargetBillableHoursOnlyFilter
        {
            get { return underTargetBillableHoursUltraCheckEditor.Checked; }
            set { underTargetBillableHoursUltraCheckEditor.Checked = value; }
        }


        internal DateRangeControlData DateRange
        {
            // Passes straight through to the date control; a change there reaches listeners as
            // DateRangeChanged through DateRangesControl1_ValueChanged.
            get { return dateRangesControl1.Value; }
            set { dateRangesControl1.Value = value; }
        }

        public string DetailView
        {
            get
            {
                // Reads column 0 of the data-source row behind the selected drop-down row, for
                // example "Weekly"; returns null when nothing is selected.
                if (viewDropDownList.SelectedRow != null)
                {
                    return (((Infragistics.Win.UltraWinDataSource.UltraDataRow)viewDropDownList.SelectedRow.ListObject).GetCellValue(0) as string);
                }
                return null;
            }
            set
            {
                // Scans all rows and selects each one whose first cell equals the value by ordinal
                // string comparison. A null or unknown value leaves the selection as it was; if
                // several rows matched, the last would win.
                foreach (UltraGridRow row in viewDropDownList.Rows)
                {
                    var item = (Infragistics.Win.UltraWinDataSource.UltraDataRow)row.ListObject;
                    if ((string)item.GetCellValue(0) == value)
                    {
                        viewDropDownList.SelectedRow = row;
                    }
                }
            }
        }

        /// <summary>
        /// Read by the context menu's Popup handler to decide which staff items to show; the view
        /// does not enforce these itself.
        /// </summary>
        public bool AllowAddStaff { get; set; }

        public bool AllowEditStaff { get; set; }

        public bool AllowDeleteStaff { get; set; }

        public StaffTargetModel CurrentStaffTarget
        {
            get
            {
                // Returns the first entry of the Selected collection, so with several rows
                // selected the others are ignored; null when nothing is selected or the row is not
                // bound to a StaffTargetModel.
                if (staffTargetUltraGrid.Selected.Rows.Count > 0)
                {
                    return staffTargetUltraGrid.Selected.Rows[0].ListObject as StaffTargetModel;
                }
                return null;
            }
        }
        
        public void ApplyFilter()
        {
            // Makes the filter raise its apply event, which reaches FilterApplied through
            // FilterSingleLine_ApplyFilter just as a user-triggered apply would.
            this._filterSingleLine.FireRaiseApplyFilterEvent(raiseEventOnly: false);
        }
        
        private void ManageStaffTargetsView_Load(object sender, EventArgs e)
        {
            // Runs during base.OnLoad, before OnLoad goes on to load the filter.
            OnLoadView();
        }

        private void OnLoadView()
        {
            if (LoadView != null)
            {
                LoadView(this, EventArgs.Empty);
            }
        }

        private void FilterSingleLine_ApplyFilter(object sender, ApplyFilterEventArgs e)
        {
            OnApplyFilter(e);
        }

        /// <summary>
        /// Virtual so a subclass can intercept the filter before listeners are told; the same
        /// pattern is used by the other protected On methods here.
        /// </summary>
        protected virtual void OnApplyFilter(ApplyFilterEventArgs e)
        {
            if (FilterApplied != null)
            {
                FilterApplied(this, e);
            }
        }

        private void DateRangesControl1_ValueChanged(object sender, EventArgs e)
        {
            // Every value change of the date control, including one made through the DateRange
            // setter, ends up as DateRangeChanged.
            OnDateRangeChanged();
        }

        private void OnDateRangeChanged()
        {
            if (DateRangeChanged != null)
            {
                DateRangeChanged(this, EventArgs.Empty);
            }
        }

        private void underTargetWorkHoursUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            OnUnderTargetWorkHoursFilterChanged();
        }

        private void OnUnderTargetWorkHoursFilterChanged()
        {
            if (UnderTargetWorkHoursFilterChanged != null)
            {
                UnderTargetWorkHoursFilterChanged(this, EventArgs.Empty);
            }
        }

        private void underTargetBillableHoursUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            OnUnderTargetBillableHoursFilterChanged();
        }

        private void OnUnderTargetBillableHoursFilterChanged()
        {
            if (UnderTargetBillableHoursFilterChanged != null)
            {
                UnderTargetBillableHoursFilterChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Order matters here. Layout defaults come first, then the summary totals, then the column
        /// table and listeners, and the settings object is reattached only at the end, after every
        /// change has been made.
        /// </summary>
        private void staffTargetUltraGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            ///----disable ultrapreferencegrid layout management since it is irrelevant in this context
            staffTargetUltraGrid.GridSettings = null;

            // These overrides replace designer values for the whole layout; AllowAddNew set to No
            // here supersedes the FixedAddRowOnTop chosen in the designer.
            e.Layout.Override.RowSelectors = DefaultableBoolean.True;
            e.Layout.Override.AllowGroupBy = DefaultableBoolean.True;
            e.Layout.BorderStyle = UIElementBorderStyle.Inset;
            e.Layout.Appearance.BorderColor = SystemColors.ControlDark;

            // Lets the grid show row and cell errors reported by the bound model through
            // IDataErrorInfo.
            e.Layout.Override.SupportDataErrorInfo = SupportDataErrorInfo.RowsAndCells;

            e.Layout.Override.BorderStyleCell = UIElementBorderStyle.Default;
            e.Layout.Override.BorderStyleRow = UIElementBorderStyle.Default;

            // Make the background of the row selectors and row that of the control (for contrast).
            e.Layout.Appearance.BackColor = SystemColors.Control;

            // Make the grid appear flat with little dimension.
            e.Layout.Grid.UseFlatMode = DefaultableBoolean.True;

            e.Layout.Override.AllowAddNew = AllowAddNew.No;
            // Clicking a cell selects the whole row instead of entering edit mode, which keeps
            // AfterSelectChange driving RowSelected.
            e.Layout.Override.CellClickAction = CellClickAction.RowSelect;
            // Zero puts no cap on how many rows can be selected, which RetrieveSelectedStaffKeys
            // and the edit and delete menu items rely on.
            e.Layout.Override.MaxSelectedRows = 0;

            
            // Adds footer sums to the hours and amount columns of the first band; the key check
            // inside avoids duplicates if layout runs again.
            SetupHashTotals(this.staffTargetUltraGrid.DisplayLayout.Bands[0], true);

            OnInitializeGridLayout(e);

            ///---while ultrapreferencegrid is not managed by initializelayout event, permanently manage with its GridSettings property
            staffTargetUltraGrid.GridSettings = new CommonGridSettings("StaffManagement.StaffTargetGrid");
        }

        protected virtual void OnInitializeGridLayout(InitializeLayoutEventArgs e)
        {
            // Captions, widths and editors come from ColumnConfigurations and are applied to the
            // first band before listeners run, so a listener can still change any of them.
            GridEffects.InitializeLayout(GridEffects.FirstOrDefault(staffTargetUltraGrid.DisplayLayout.Bands),
                    ColumnConfigurations, null);
            if (InitializeGridLayout != null)
            {
                InitializeGridLayout(this, e);
            }
        }


        private void targetDetailAccessGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Unlike the summary grid, the detail grid keeps its designer appearance and only
            // gains footer totals before its column table and listeners run.
            SetupHashTotals(this.targetDetailAccessGrid.DisplayLayout.Bands[0], true);

            OnInitializeDetailGridLayout(e);

            ///---while ultrapreferencegrid is not managed by initializelayout event, permanently manage with its GridSettings property
            targetDetailAccessGrid.GridSettings = new CommonGridSettings("StaffManagement.TargetDetailGrid");
        }


        private static IEnumerable<ColumnConfiguration> ColumnConfigurations
        {
            get
            {
                // Built fresh on every read, so glossary terms and localized strings are looked up
                // at call time; the same table serves both InitializeLayout and
                // PerformTranslation.
                return new[]
                {
                    new ColumnConfiguration("StaffId",
                        dataColumn => dataColumn.Header.Caption = SetupStrings.ManageStaffTargetsPresenter_ID,
                        dataColumn => dataColumn.Width = 75),
                    new ColumnConfiguration("StaffDescription",
                        dataColumn =>
                            dataColumn.Header.Caption =
                                PracticeSchema.DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Staff", "description"),
                        dataColumn => dataColumn.Width = 125),
                    new ColumnConfiguration("OfficeId",
                        dataColumn =>
                            dataColumn.Header.Caption =
                                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Singular),
                    new ColumnConfiguration("DepartmentId",
                        dataColumn =>
                            dataColumn.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Department).Singular),
                    new ColumnConfiguration("SupervisorId",
                        dataColumn =>
                            dataColumn.Header.Caption =
                                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Supervisor).Singular),
                    new ColumnConfiguration("TargetWorkHours",
                        dataColumn =>
                            dataColumn.Header.Caption =
                                SetupStrings.ManageStaffTargetsPresenter_TargetWorkHours,
                        col =>
                        {
                            // Hours columns get a calculator editor formatted by the sheet-entry
                            // units descriptor and are marked editable.
                            GridEffects.SetColumnCalculatorHours(
                                col, PracticeSchema.SheetEntryEntity.UnitsColumnDescriptor);
                            col.CellActivation = Activation.AllowEdit;
                        }),
                    new ColumnConfiguration("TargetBillableHours",
                        (dataColumn) =>
                            dataColumn.Header.Caption =
                                SetupStrings.ManageStaffTargetsPresenter_TargetBillableHours,
                        col =>
                        {
                            GridEffects.SetColumnCalculatorHours(
                                col, PracticeSchema.SheetEntryEntity.UnitsColumnDescriptor);
                            col.CellActivation = Activation.AllowEdit;
                        }),
                    new ColumnConfiguration("TargetBillableAmount",
                        dataColumn =>
                            dataColumn.Header.Caption =
                                SetupStrings.ManageStaffTargetsPresenter_TargetBillableAmount,
                        col =>
                        {
                            // Amount columns get a currency calculator editor instead of the hours
                            // one.
                            GridEffects.SetColumnCalculatorCurrency(col);
                            col.CellActivation = Activation.AllowEdit;
                        }),
                    new ColumnConfiguration("ActualBillableUnits",
                        dataColumn =>
                            dataColumn.Header.Caption =
                                SetupStrings.ManageStaffTargetsPresenter_ActualBillableHours,
                        col =>
                        {
                            GridEffects.SetColumnCalculatorHours(
                                col, PracticeSchema.SheetEntryEntity.UnitsColumnDescriptor);
                            col.CellActivation = Activation.AllowEdit;
                        }),
                    new ColumnConfiguration("ActualNonBillableUnits",
                        dataColumn =>
                            dataColumn.Header.Caption =
                                SetupStrings.ManageStaffTargetsPresenter_ActualNonbillableHours,
                        col =>
                        {
                            GridEffects.SetColumnCalculatorHours(
                                col, PracticeSchema.SheetEntryEntity.UnitsColumnDescriptor);
                            col.CellActivation = Activation.AllowEdit;
                        }),
                    new ColumnConfiguration("ActualAdminUnits",
                        dataColumn =>
                            dataColumn.Header.Caption =
                                SetupStrings.ManageStaffTargetsPresenter_ActualAdminHours,
                        col =>
                        {
                            GridEffects.SetColumnCalculatorHours(
                                col, PracticeSchema.SheetEntryEntity.UnitsColumnDescriptor);
                            col.CellActivation = Activation.AllowEdit;
                        }),
                    new ColumnConfiguration("ActualBillableAmount",
                        dataColumn =>
                            dataColumn.Header.Caption =
                                SetupStrings.ManageStaffTargetsPresenter_ActualBillableAmount,
                        col =>
                        {
                            GridEffects.SetColumnCalculatorCurrency(col);
                            col.CellActivation = Activation.AllowEdit;
                        }),
                };
            }
        }


        ///---DETAIL GRID-----
        private static IEnumerable<ColumnConfiguration> ColumnConfigurationsDetailGrid
        {
            get
            {
                // Both date columns share one caption; the designer hides TargetDate and shows
                // TargetSummaryDate, so by default only one date column is visible.
                return new[]
                {
                    new ColumnConfiguration("TargetDate",
                        c => c.Header.Caption = SetupStrings.ManageStaffTargetsView_Date),
                    new ColumnConfiguration("TargetSummaryDate",
                        c => c.Header.Caption = SetupStrings.ManageStaffTargetsView_Date),
                    new ColumnConfiguration("TargetWorkHours",
                        c => c.Header.Caption = SetupStrings.ManageStaffTargetsView_TargetWorkHours,
                        col =>
                        {
                            GridEffects.SetColumnCalculatorHours(
                                col, PracticeSchema.SheetEntryEntity.UnitsColumnDescriptor);
                            col.CellActivation = Activation.AllowEdit;
                        }),
                    new ColumnConfiguration("ActualWorkUnits",
                        c => c.Header.Caption = SetupStrings.ManageStaffTargetsView_ActualWorkHours,
                        col =>
                        {
                            GridEffects.SetColumnCalculatorHours(
                                col, PracticeSchema.SheetEntryEntity.UnitsColumnDescriptor);
                            col.CellActivation = Activation.AllowEdit;
                        }),
                    new ColumnConfiguration("TargetBillableHours",
                        c => c.Header.Caption = SetupStrings.ManageStaffTargetsView_TargetBillableHours,
                        col =>
                        {
                            GridEffects.SetColumnCalculatorHours(
                                col, PracticeSchema.SheetEntryEntity.UnitsColumnDescriptor);
                            col.CellActivation = Activation.AllowEdit;
                        }),
                    new ColumnConfiguration("ActualBillableUnits",
                        c => c.Header.Caption = SetupStrings.ManageStaffTargetsView_ActualBillableHours,
                        col =>
                        {
                            GridEffects.SetColumnCalculatorHours(
                                col, PracticeSchema.SheetEntryEntity.UnitsColumnDescriptor);
                            col.CellActivation = Activation.AllowEdit;
                        }),
                    new ColumnConfiguration("ActualNonBillableUnits",
                        c => c.Header.Caption = SetupStrings.ManageStaffTargetsView_ActualNonbillableHours,
                        col =>
                        {
                            GridEffects.SetColumnCalculatorHours(
                                col, PracticeSchema.SheetEntryEntity.UnitsColumnDescriptor);
                            col.CellActivation = Activation.AllowEdit;
                        }),
                    new ColumnConfiguration("ActualAdminUnits",
                        c => c.Header.Caption = SetupStrings.ManageStaffTargetsView_ActualAdminHours,
                        col =>
                        {
                            GridEffects.SetColumnCalculatorHours(
                                col, PracticeSchema.SheetEntryEntity.UnitsColumnDescriptor);
                            col.CellActivation = Activation.AllowEdit;
                        }),
                    new ColumnConfiguration("TargetBillableAmount",
                        c => c.Header.Caption = SetupStrings.ManageStaffTargetsView_TargetBillableAmount,
                        col =>
                        {
                            GridEffects.SetColumnCalculatorCurrency(col);
                            col.CellActivation = Activation.AllowEdit;
                        }),
                    new ColumnConfiguration("ActualBillableAmount",
                        c => c.Header.Caption = SetupStrings.ManageStaffTargetsView_ActualBillableAmount,
                        col =>
                        {
                            GridEffects.SetColumnCalculatorCurrency(col);
                            col.CellActivation = Activation.AllowEdit;
                        }),
                };
            }
        }
        /// ---DETAIL GRID-----

        protected virtual void OnInitializeDetailGridLayout(InitializeLayoutEventArgs e)
        {
            // Applies the detail table to the detail grid's first band before telling listeners.
            GridEffects.InitializeLayout(GridEffects.FirstOrDefault(targetDetailAccessGrid.DisplayLayout.Bands),
                ColumnConfigurationsDetailGrid, null);
            if (InitializeDetailGridLayout != null)
            {
                InitializeDetailGridLayout(this, e);
            }
        }


        private void staffTargetUltraGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            // A multi-row selection or an emptied selection raises nothing, so a listener keeps
            // showing the last single staff it was given.
            if (staffTargetUltraGrid.Selected.Rows.Count == 1)
            {
                OnRowSelected(staffTargetUltraGrid.Selected.Rows[0]);
            }
        }

        protected virtual void OnRowSelected(UltraGridRow selectedRow)
        {
            // Group-by rows carry no model and are skipped, as are rows with no bound object; the
            // add row passes through with IsAddNewModel set.
            if (RowSelected != null && !selectedRow.IsGroupByRow)
            {
                if (selectedRow.ListObject != null)
                {
                    var args = new ModelEventArgs
                    {
                        Model = selectedRow.ListObject as StaffTargetModel,
                        IsAddNewModel = selectedRow.IsAddRow
                    };

                    RowSelected(this, args);
                }
            }
        }

        private void staffTargetUltraGrid_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Hit-tests at the current cursor position converted to grid coordinates, rather than
            // at the event's own coordinates.
            var gridElement = staffTargetUltraGrid.MainUIElement;
            UIElement elem = gridElement.ElementFromPoint(staffTargetUltraGrid.PointToClient(Cursor.Position));
            if (elem != null)
            {
                // A double-click on an expansion indicator or a header is meant for expanding or
                // sorting, so it must not open the row.
                if (elem is ExpansionIndicatorUIElement || elem is HeaderUIElement)
                {
                    return;
                }

                // GetContext walks up from the element hit to its row; it yields null over empty
                // space, which is then ignored.
                var row = (UltraGridRow)elem.GetContext(typeof(UltraGridRow));
                if (row != null && !row.IsGroupByRow)
                {
                    OnRowDoubleClicked(row);
                }
            }
        }

        protected virtual void OnRowDoubleClicked(UltraGridRow selectedRow)
        {
            if (RowDoubleClicked != null)
            {
                // IsAddNewModel is always false here, unlike in OnRowSelected.
                RowDoubleClicked(this, new ModelEventArgs
                {
                    IsAddNewModel = false,
                    Model = selectedRow.ListObject as StaffTargetModel,
                });
            }
        }

        private void staffTargetUltraGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            OnInitializeRow(e);
        }

        protected virtual void OnInitializeRow(InitializeRowEventArgs e)
        {
            if (InitializeRow != null)
            {
                InitializeRow(this, e);
            }
        }

        private void staffTargetUltraGrid_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Every key press over the grid moves focus to the filter box. Only a character that
            // StringTools.IsAlphaNumeric accepts is also passed on as search text, so typing "a"
            // seeds the filter with "a" while Enter just moves focus.
            _filterSingleLine.Focus();
            var enteredValue = e.KeyChar.ToString(Formatter.CurrentCulture);
            if (enteredValue.Length == 1 && StringTools.IsAlphaNumeric(e.KeyChar))
            {
                _filterSingleLine.DefaultSearchText(e.KeyChar.ToString(Formatter.CurrentCulture));
            }
        }


        ///---HASH TOTALS SET UP---
        private static void SetupHashTotals(UltraGridBand band, bool onOff)
        {
            // Summary collection of the band. Each handled column's summary is keyed as its column
            // key plus "Hash", for example TargetWorkHours gives "TargetWorkHoursHash". onOff true
            // adds a missing summary and false removes an existing one.
            var hashTotals = band.Summaries;

            band.Override.SummaryFooterCaptionVisible = DefaultableBoolean.False;
            band.Override.SummaryFooterAppearance.BorderColor = SystemColors.ControlDark;

            // Shared step for one column. The captured onOff chooses add or remove; useCurrency
            // picks a currency sum, otherwise a numeric sum formatted by the given descriptor.
            Action<UltraGridColumn, string, Common.DataService.DataColumnDescriptor, bool> processColumn = (column, hashKey, columnDescriptor, useCurrency) =>
            {
                if (onOff)
                {
                    // Checking the key first means a repeated InitializeLayout never adds a second
                    // summary for the same column.
                    if (!hashTotals.Exists(hashKey))
                    {
                        SummarySettings hashTotal = useCurrency ? GridEffects.AddColumnHashCurrency(column, hashTotals, hashKey) : GridEffects.AddColumnHashNumeric(column, columnDescriptor, hashTotals, hashKey);

                        hashTotal.Appearance.BorderColor = SystemColors.ControlDark;
                    }
                }
                else
                {
                    if (hashTotals.Exists(hashKey))
                    {
                        hashTotals.Remove(hashTotals[hashKey]);
                    }
                }
            };

            foreach (var column in band.Columns)
            {
                string hashKey = StringFormatter.Format("{0}Hash", column.Key);

                // Only the six hours columns and the two amount columns get totals; identifiers,
                // dates and variance columns fall to default and are left alone.
                switch (column.Key)
                {
                    case "TargetWorkHours":
                    case "TargetBillableHours":
                    case "ActualBillableUnits":
                    case "ActualNonBillableUnits":
                    case "ActualWorkUnits":
                    case "ActualAdminUnits":
                        processColumn(column, hashKey, PracticeSchema.SheetEntryEntity.UnitsColumnDescriptor, false);
                        break;
                    case "TargetBillableAmount":
                    case "ActualBillableAmount":
                        processColumn(column, hashKey, null, true);
                        break;
                    default:
                        break;
                }
            }
        }


        private void ManageStaffTargetsView_SizeChanged(object sender, EventArgs e)
        {
            // Panel1 is the fixed panel, so the split only changes here. Height 398 gives 199-300
            // < 0, so the summary takes half (199), provided that exceeds Panel1MinSize. Height
            // 800 gives 100 ≥ 0, so the distance becomes 500 and the detail keeps the bottom 300
            // pixels.
            if (Height > 0)
            {
                if ((Height / 2) - 300 < 0)
                {
                    if ((Convert.ToInt32(Height / 2)) > mainSplitContainer.Panel1MinSize)
                        mainSplitContainer.SplitterDistance = Height / 2;
                }
                else
                {
                    // From a height of 600 upward, the detail panel keeps a constant 300 pixels
                    // less the splitter, and all extra height goes to the summary grid.
                    mainSplitContainer.SplitterDistance = Height - 300;
                }
            }

        }

        private void viewDropDownList_ValueChanged(object sender, EventArgs e)
        {
            // Raised for every value change, whether made by the user, by the DetailView setter or
            // by the default selection in OnLoad.
            OnDetailViewChanged();
        }

        protected virtual void OnDetailViewChanged()
        {
            if (DetailViewChanged != null)
            {
                DetailViewChanged(this, EventArgs.Empty);
            }
        }

        public IList<int> RetrieveSelectedStaffKeys()
        {
            // Collects the StaffKey of every selected row in the order of the Selected collection;
            // an empty selection yields an empty list. Each selected row must be bound to a
            // StaffTargetModel for the direct cast to succeed.
            var keys = new List<Int32>(staffTargetUltraGrid.Selected.Rows.Count);
            foreach (UltraGridRow selectedRow in staffTargetUltraGrid.Selected.Rows)
            {
                keys.Add(((StaffTargetModel)selectedRow.ListObject).StaffKey);
            }
            return keys;
        }

        private void addStaffMenuItem_Click(object sender, EventArgs e)
        {
            OnAddStaffMenuClicked();
        }

        private void OnAddStaffMenuClicked()
        {
            if (AddStaffMenuClicked != null)
            {
                AddStaffMenuClicked(this, EventArgs.Empty);
            }
        }

        private void editStaffMenuItem_Click(object sender, EventArgs e)
        {
            // With nothing selected the click is dropped, so an EditStaffMenuClicked handler can
            // assume CurrentStaffTarget is set.
            if (staffTargetUltraGrid.Selected.Rows.Count > 0)
            {
                OnEditStaffMenuClicked();
            }
        }

        private void OnEditStaffMenuClicked()
        {
            if (EditStaffMenuClicked != null)
            {
                EditStaffMenuClicked(this, EventArgs.Empty);
            }
        }

        private void deleteStaffMenuItem_Click(object sender, EventArgs e)
        {
            // Same guard as for edit: the delete event is raised only while at least one row is
            // selected.
            if (staffTargetUltraGrid.Selected.Rows.Count > 0)
            {
                OnDeleteStaffMenuClicked();
            }
        }

        private void OnDeleteStaffMenuClicked()
        {
            if (DeleteStaffMenuClicked != null)
            {
                DeleteStaffMenuClicked(this, EventArgs.Empty);
            }
        }

        private void printGridMenuItem_Click(object sender, EventArgs e)
        {
            // This menu belongs to the summary grid; the detail grid prints through
            // printGridToolStripMenuItem.
            staffTargetUltraGrid.PrintPreviewSafely();
        }

        ///---begin translation
        public void PerformTranslation()
        {
            // Reapplies every localized text on the control: check boxes, menu items, both grids'
            // captions, labels, and the minimum widths that depend on them.
            underTargetWorkHoursUltraCheckEditor.Text = SetupStrings.ManageStaffTargetsView_UnderTargetWorkHours;
            underTargetBillableHoursUltraCheckEditor.Text = SetupStrings.ManageStaffTargetsView_UnderTargetBillableHours;

            printGridToolStripMenuItem.Text = SetupStrings.ManageStaffTargetsView_PrintGrid;


            // The glossary's singular staff term is substituted into the add, edit and delete
            // captions.
            var staffTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular;
            addStaffMenuItem.Text = StringFormatter.Format(SetupStrings.ManageStaffTargetsView_AddStaff, staffTerm);
            editStaffMenuItem.Text = StringFormatter.Format(SetupStrings.ManageStaffTargetsView_EditStaff, staffTerm);
            deleteStaffMenuItem.Text = StringFormatter.Format(SetupStrings.ManageStaffTargetsView_DeleteStaff, staffTerm);

            printGridMenuItem.Text = SetupStrings.ManageStaffTargetsView_PrintGrid;


            // Captions come from the same column tables used at layout time, with their current
            // strings.
            GridEffects.PerformTranslation(GridEffects.FirstOrDefault(staffTargetUltraGrid.DisplayLayout.Bands), ColumnConfigurations);
            GridEffects.PerformTranslation(GridEffects.FirstOrDefault(targetDetailAccessGrid.DisplayLayout.Bands), ColumnConfigurationsDetailGrid);


            // Applied after the column tables, so for shared keys the search label wins. For
            // example, StaffId ends up captioned ManageStaffTargetsView_ID rather than
            // ManageStaffTargetsPresenter_ID.
            var gridSearchColumns = GridSearchColumns;
            foreach (var column in staffTargetUltraGrid.DisplayLayout.Bands[0].Columns)
            {
                GridColumnDescriptor searchDescriptor;
                if (gridSearchColumns.TryGetValue(column.Key, out searchDescriptor))
                {
                    column.Header.Caption = searchDescriptor.Label;
                }
            }

            viewUltraLabel.Text = SetupStrings.ManageStaff_TargetsTabViewLabel;

            // Uses the stored description, so a translation pass keeps the current staff name in
            // the header.
            detailHeaderLabel.Text = StringFormatter.Format(SetupStrings.ManageStaff_TargetsTabStaffDescriptionLabel,
                this.StaffDetailDescription);

            SetMinWidth();
        }

        private void SetMinWidth()
        {
            // Runs first so the drop-down's preferred width reflects its translated list text.
            viewDropDownList.UpdateMinWidthFromListText();

            // The header row must fit the view label, the detail label and the drop-down side by
            // side. Their summed preferred widths become panel2's minimum, so translated text is
            // never squeezed.
            var width = viewUltraLabel.PreferredWidth + detailHeaderLabel.PreferredWidth + viewDropDownList.PreferredSize.Width;
            panel2.MinimumSize = new Size(width, 0);
            // Keeps the top strip at least as large as the date control's preferred size, however
            // narrow the control is made.
            flowLayoutPanel1.MinimumSize = dateRangesControl1.PreferredSize;
        }
        ///---end translation

        private static Dictionary<string, GridColumnDescriptor> GridSearchColumns
        {
            get
            {
                // Glossary terms are read on each access, so the returned labels follow the
                // current glossary.
                string officeTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Singular;
                string departmentTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Department).Singular;
                string supervisorTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Supervisor).Singular;

                // Maps summary-grid column keys to filter search descriptors. OnLoad hands the
                // values to the filter, and PerformTranslation uses the labels as captions. Text
                // columns use ForString; SupervisorId searches the supervisor description path
                // rather than an identifier field.
                return new Dictionary<string, GridColumnDescriptor>
                {
                    {"StaffId",  GridColumnDescriptor.ForString(PracticeSchema.Fields.StaffId.Name, SetupStrings.ManageStaffTargetsView_ID)},
                    {"StaffDescription", GridColumnDescriptor.ForString(PracticeSchema.Fields.Description.Name, PracticeSchema.DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Staff", "description"))},
                    {"OfficeId", GridColumnDescriptor.ForString(PracticeSchema.Fields.OfficeId.Name, officeTerm)},
                    {"DepartmentId", GridColumnDescriptor.ForString(PracticeSchema.Fields.DepartmentId.Name, departmentTerm)},
                    {"SupervisorId", GridColumnDescriptor.ForString("supervisor__description", supervisorTerm)},
                    {"TargetWorkHours", new GridColumnDescriptor(PracticeSchema.StaffTargetEntity.TargetHours){Label = SetupStrings.ManageStaffTargetsView_TargetWorkHours}},
                    {"TargetBillableHours", new GridColumnDescriptor(PracticeSchema.StaffTargetEntity.TargetBillableHours){Label = SetupStrings.ManageStaffTargetsView_TargetBillableHours}},
                    {"TargetBillableAmount", new GridColumnDescriptor(PracticeSchema.StaffTargetEntity.TargetBillableAmount){Label = SetupStrings.ManageStaffTargetsView_TargetBillableAmount}},
                    {"ActualBillableUnits", new GridColumnDescriptor(PracticeSchema.StaffTargetEntity.ActualBillableHours){Label = SetupStrings.ManageStaffTargetsView_ActualBillableHours}},
                    {"ActualNonBillableUnits", new GridColumnDescriptor(PracticeSchema.StaffTargetEntity.ActualNonbillableHours){Label = SetupStrings.ManageStaffTargetsView_ActualNonbillableHours}},
                    {"ActualAdminUnits", new GridColumnDescriptor(PracticeSchema.StaffTargetEntity.ActualAdministrativeHours){Label = SetupStrings.ManageStaffTargetsView_ActualAdminHours}},
                    {"ActualBillableAmount", new GridColumnDescriptor(PracticeSchema.StaffTargetEntity.ActualBillableAmount){Label = SetupStrings.ManageStaffTargetsView_ActualBillableAmount}},
                };
            }
        }


        private void staffTargetContextMenuStrip_Popup(object sender, EventArgs e)
        {
            // Visibility is recomputed each time the menu opens; the print item is never touched
            // and so stays visible.
            var anyRows = staffTargetUltraGrid.Selected.Rows.Count > 0;

            // Add depends only on permission, while edit and delete also need a selection. For
            // example, AllowAddStaff false with no selection leaves only the print item.
            addStaffMenuItem.Visible = this.AllowAddStaff;
            editStaffMenuItem.Visible = anyRows && this.AllowEditStaff;
            deleteStaffMenuItem.Visible = anyRows && this.AllowDeleteStaff;

            // The separator shows only when at least one staff item sits above it, so the menu
            // never opens with a lone separator.
            menuItem2.Visible = addStaffMenuItem.Visible || editStaffMenuItem.Visible || deleteStaffMenuItem.Visible;
        }

        private void printGridToolStripMenuItem_Click(object sender, EventArgs e)
        {
            targetDetailAccessGrid.PrintPreviewSafely();
        }

        private void staffTargetUltraGrid_MouseDown(object sender, MouseEventArgs e)
        {
            // Left and middle clicks keep the grid's normal selection behaviour.
            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            UltraGridRow row = null;

            if (staffTargetUltraGrid.DataSource != null)
            {
                // Hit-tests at the event's coordinates, which are already relative to the grid, to
                // find the element under the pointer.
                UIElement elem = this.staffTargetUltraGrid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
                if (elem != null)
                {
                    row = (UltraGridRow)elem.GetContext(typeof(UltraGridRow));

                    // Right-clicking a group-by row or empty space clears the selection, so the
                    // popup then hides edit and delete.
                    if (row == null || row.IsGroupByRow)
                    {
                        staffTargetUltraGrid.Selected.Rows.Clear();
                    }
                    else if (!row.Selected)
                    {
                        // Right-clicking an unselected row makes it the only selection, while
                        // right-clicking inside an existing multi-selection keeps that selection
                        // for the menu to act on.
                        staffTargetUltraGrid.Selected.Rows.Clear();
                        row.Selected = true;
                    }
                }
                else
                {
                    staffTargetUltraGrid.Selected.Rows.Clear();
                }
            }

            // The active row follows the click and becomes null over empty space, group-by row
            // aside, or when the grid has no data source.
            staffTargetUltraGrid.ActiveRow = row;
        }
    }
}
