/*
 * Hosts a grid of staff target ranges and relays the grid's editing, activation, selection and
 * delete events to a parent through public events, so the parent holds the business rules. The
 * parent supplies rows through DataSource, which feeds the designer's binding source and hooks the
 * list's ItemDeleted so Deleting can be raised. Three flags shape editing: ReadOnly and AllowAdd
 * both write the band's add-row setting, so the one set last wins, and AllowEdit switches the grid
 * between cell editing and row-only selection. Several steps are deferred with BeginInvoke so they
 * run after the grid finishes its current event: the rate filter, add-row cancelling and the
 * override reset.
 */
using System;
using static TelveTro.PracticeSchema.TableModules.StaffTargetRange;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Security.Permissions;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Controls.SmartControls;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.Reports.Design;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Controls.SmartControls;

namespace TelveTro.Practice.Presentation.Setup {
    public partial class StaffTargetView : UserControl, ITranslator {
        #region Member Variables

        /// <summary>
        /// Built in OnInitializeGridLayout and used as the hidden editor for the
        /// BillingRateTypeDescription column; stays null when that setup is skipped in the Visual
        /// Studio designer.
        /// </summary>
        private BillingRateTypeSearchTextBox _billingRateTypeSearchTextBox;
        private bool _readOnly;
        /// <summary>
        /// Kept alongside the binding source so the ItemDeleted handler is attached to the list the
        /// grid shows.
        /// </summary>
        private ModelList<StaffTargetRangeModel> _dataSource;

        #endregion Member Variables

        #region Events

        /// <summary>
        /// Raised from the control's Load event through OnLoadView.
        /// </summary>
        public event EventHandler<EventArgs> LoadView;
        public event EventHandler<EventArgs> InitializeGridLayout;
        public event EventHandler<InitializeRowEventArgs> InitializeRow;

        /// <summary>
        /// Raised by Refresh(true); the parent is expected to reload and assign DataSource again.
        /// </summary>
        public event EventHandler<EventArgs> DataRefreshRequested;
        public event EventHandler<CancelableRowEventArgs> UpdatingRow;
        public event EventHandler<RowEventArgs> RowActivating;
        public event EventHandler<RowEventArgs> RowActivated;
        public event EventHandler<CellEventArgs> CellUpdated;
        /// <summary>
        /// Carries the active row's model; a subscriber that sets Cancel keeps the grid on the
        /// current row.
        /// </summary>
        public event EventHandler<ModelEventArgs<StaffTargetRangeModel>> RowDeactivating;
        public event EventHandler<ModelEventArgs<StaffTargetRangeModel>> AddingNew;
        public event EventHandler<ModelEventArgs<StaffTargetRangeModel>> CancelEntryUpdate;

        /// <summary>
        /// Fires before a row is deleted
        ///
        /// This allows the form behind to update everything dependent on a list of rows that are being deleted
        ///
        /// </summary>
        public event EventHandler<ModelEventArgs<StaffTargetRangeModel>> Deleting;

        /// <summary>
        /// Fires after the view's row selection has changed.
        /// </summary>
        public event EventHandler<EventArgs> SelectionChanged;

        #endregion Events

        /// <summary>
        /// Mirrors the add-row state last written by AllowAdd; ReadOnly also changes the grid
        /// setting without touching this field.
        /// </summary>
        private bool _allowAdd = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="StaffTargetView" /> class.
        /// </summary>
        public StaffTargetView() {
            // Builds the grid, menu and binding source; the grid's InitializeLayout, and with it
            // OnInitializeGridLayout, runs when the grid first lays out its bands.
            InitializeComponent();
        }

        /// <summary>
        /// The setter changes band 0's add-row and delete permissions and then rewrites every
        /// column's CellActivation, so any per-column activation set earlier, including the
        /// designer's Disabled on WeeklyWorkHours and BillableHours, is replaced by NoEdit or
        /// AllowEdit.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        /// <summary>
        /// Gets or sets the read-only.
        /// </summary>
        /// <value>The read-only.</value>
        public bool ReadOnly {
            get { return _readOnly; }
            set {
                _readOnly = value;
                if (!_readOnly) {
                    commonAccessGrid1.DisplayLayout.Bands[0].Override.AllowAddNew = AllowAddNew.TemplateOnBottom;
                    commonAccessGrid1.DisplayLayout.Bands[0].Override.AllowDelete = DefaultableBoolean.True;
                } else {
                    commonAccessGrid1.DisplayLayout.Bands[0].Override.AllowAddNew = AllowAddNew.No;
                    commonAccessGrid1.DisplayLayout.Bands[0].Override.AllowDelete = DefaultableBoolean.False;
                }

                foreach (UltraGridColumn c in commonAccessGrid1.DisplayLayout.Bands[0].Columns) {
                    if (_readOnly) {
                        c.CellActivation = Activation.NoEdit;
                    } else {
                        c.CellActivation = Activation.AllowEdit;
                    }
                }
            }
        }

        /// <summary>
        /// The setter commits any row being edited before switching lists, so pending cell edits go
        /// to the old list and not the new one.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        /// <value>The data source.</value>
        public ModelList<StaffTargetRangeModel> DataSource {
            get { return _dataSource; }
            set {
                commonAccessGrid1.PerformAction(UltraGridAction.CommitRow);
                staffTargetBindingSource.DataSource = value;
                _dataSource = value;
                // Each assignment attaches the handler to the new list; the previous list's
                // subscription is not removed here.
                _dataSource.ItemDeleted += _dataSource_ItemDeleted;
            }
        }

        /// <summary>
        /// Turns a list deletion into the Deleting event, but only when the view is editable, at
        /// least one grid row is selected and someone is subscribed.
        /// </summary>
        private void _dataSource_ItemDeleted(object sender, DataEventNullableArgs<StaffTargetRangeModel> e) {
            if (!ReadOnly && commonAccessGrid1.Selected.Rows.Count > 0 && Deleting != null) {
                Deleting(this, new ModelEventArgs<StaffTargetRangeModel> { IsAddNewModel = false, Model = e.Data });
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="StaffTargetView" /> has errors.
        /// </summary>
        /// <value><c>true</c> if has errors; otherwise, <c>false</c>.</value>
        public bool HasErrors {
            get {
                // Validates rows in binding order and stops at the first one whose Error text is
                // non-empty, so rows after it are not validated by this call; an empty list gives
                // false.
                foreach (StaffTargetRangeModel r in staffTargetBindingSource) {
                    r.Validate();
                    if (r.Error.Length > 0) {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Used by setup to allow the grid to show in a read-only state
        /// 
        /// ReadOnly (Set by PermissionLevel) should also do these things
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowAdd {
            get { return _allowAdd; }
            // Only the add-row template changes here; delete and cell activation are left as
            // ReadOnly set them.
            set {
                _allowAdd = value;
                if (_allowAdd) {
                    commonAccessGrid1.DisplayLayout.Bands[0].Override.AllowAddNew = AllowAddNew.TemplateOnBottom;
                }
                else {
                    commonAccessGrid1.DisplayLayout.Bands[0].Override.AllowAddNew = AllowAddNew.No;
                }
            }
        }

        /// <summary>
        /// Read by the mouse and cell-activation handlers to decide whether clicks select whole
        /// rows.
        /// </summary>
        private bool _allowEdit = true;

        /// <summary>
        /// Used by setup to allow the grid to show in a read-only state
        ///
        /// ReadOnly (Set by PermissionLevel) should also do these things
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowEdit {
            get { return _allowEdit; }
            // Row selection stays Extended in both modes; turning editing off also turns off cell
            // and column selection and makes a click select the row.
            set {
                _allowEdit = value;
                UltraGridOverride uo = commonAccessGrid1.DisplayLayout.Bands["StaffTargetRangeModel"].Override;
                if (!_allowEdit) {
                    uo.SelectTypeRow = SelectType.Extended;
                    uo.SelectTypeCell = SelectType.None;
                    uo.SelectTypeCol = SelectType.None;
                    uo.CellClickAction = CellClickAction.RowSelect;
                }
                else {
                    uo.SelectTypeRow = SelectType.Extended;
                    uo.SelectTypeCell = SelectType.Extended;
                    uo.SelectTypeCol = SelectType.Extended;
                    uo.CellClickAction = CellClickAction.Edit;
                }
            }
        }

        /// <summary>
        /// Used by Setup to pull selected rows.
        /// </summary>
        public ModelList<StaffTargetRangeModel> SelectedTargetRanges {
            get {
                // A new list each call, in the grid's selection order; selected rows whose
                // ListObject is not a StaffTargetRangeModel are skipped, so nothing selected gives
                // an empty list.
                ModelList<StaffTargetRangeModel> list = new ModelList<StaffTargetRangeModel>();
                foreach (UltraGridRow row in commonAccessGrid1.Selected.Rows) {
                    StaffTargetRangeModel model = row.ListObject as StaffTargetRangeModel;
                    if (model != null) {
                        list.Add(model);
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Used by setup to allow the grid to show in a read-only state
        ///
        /// ReadOnly (Set by PermissionLevel) should also do these things
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool WeekdayDetailHidden {
            // Only the Sunday column is read, on the assumption that the setter keeps all seven
            // day columns in step.
            get { return commonAccessGrid1.DisplayLayout.Bands["StaffTargetRangeModel"].Columns["SundayTargetHours"].Hidden; }
            set {
                ColumnsCollection columns = commonAccessGrid1.DisplayLayout.Bands["StaffTargetRangeModel"].Columns;
                columns["SundayTargetHours"].Hidden = value;
                columns["MondayTargetHours"].Hidden = value;
                columns["TuesdayTargetHours"].Hidden = value;
                columns["WednesdayTargetHours"].Hidden = value;
                columns["ThursdayTargetHours"].Hidden = value;
                columns["FridayTargetHours"].Hidden = value;
                columns["SaturdayTargetHours"].Hidden = value;
            }
        }

        /// <summary>
        /// hide the print, delete... popup
        /// </summary>
        [DefaultValue(false)]
        public bool HideGridMenu {
            // Hiding detaches the designer's menu from the grid; showing it again reattaches the
            // same menu, so its items and Opening handler are kept.
            get { return commonAccessGrid1.ContextMenuStrip == null; }
            set {
                if (value) {
                    commonAccessGrid1.ContextMenuStrip = null;
                }
                else {
                    commonAccessGrid1.ContextMenuStrip = contextMenuStrip;
                }
            }
        }

        #region Event Handlers

        /// <summary>
        /// Handles the Load event of the StaffTargetView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void StaffTargetView_Load(object sender, EventArgs e) {
            OnLoadView();
        }

        /// <summary>
        /// Virtual so a derived view can run extra work before or after LoadView is raised.
        /// </summary>
        protected virtual void OnLoadView() {
            if (LoadView != null)
                LoadView(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handles the InitializeLayout event of the commonAccessGrid1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs" /> instance containing the event data.</param>
        private void CommonAccessGrid1_InitializeLayout(object sender, InitializeLayoutEventArgs e) {
            OnInitializeGridLayout();
        }

        protected virtual void OnInitializeGridLayout() {
            // The editor, calculators and saved grid settings are set up only outside the Visual
            // Studio designer; the InitializeGridLayout event below is raised either way.
            if (!ZenlelixEnvironment.InVisualStudio) {
                // Hidden and non-editable: it serves only as the cell editor, matching text to
                // BillingRateTypeDescription and the key to BillingRateTypeKey, and unmatched text
                // is allowed.
                _billingRateTypeSearchTextBox = new BillingRateTypeSearchTextBox {
                    DescriptionMember = "BillingRateTypeDescription", KeyMember = "BillingRateTypeKey",
                    Visible = false,
                    AllowUnmatchedText = true, AllowAdd = false, AllowDelete = false, AllowEdit = false
                };

                UltraGridBand band = commonAccessGrid1.DisplayLayout.Bands[0];

                // Calculated columns get calculator editors; the hours columns take their decimal
                // places from the entity's TargetHoursSunday scale so display matches stored
                // precision.
                GridEffects.SetColumnCalculator(band.Columns["BillableAmount"], ImpliedDecimalType.Billing, useSymbols: false);
                GridEffects.SetColumnCalculator(band.Columns["BillableHours"], ImpliedDecimalType.Hours, useSymbols: false,
                    decimalDigits: StaffTargetRangeEntity.TargetHoursSunday.Scale);
                GridEffects.SetColumnCalculator(band.Columns["WeeklyWorkHours"], ImpliedDecimalType.Hours, useSymbols: false, 
                    decimalDigits: StaffTargetRangeEntity.TargetHoursSunday.Scale);

                // Each weekday column takes its scale and its min and max from that day's schema
                // descriptor, and the drop-down button is forced visible so the calculator can be
                // opened from any cell.
                SmartCalculatorDropDown ed = GridEffects.SetColumnCalculator(band.Columns["SundayTargetHours"],
                    ImpliedDecimalType.Hours, useSymbols: false, decimalDigits: StaffTargetRangeEntity.TargetHoursSunday.Scale,
                    minValue: TargetHoursSundayColumnDescriptor.MinValue, maxValue: TargetHoursSundayColumnDescriptor.MaxValue);
                ed.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;

                ed = GridEffects.SetColumnCalculator(band.Columns["MondayTargetHours"],
                    ImpliedDecimalType.Hours, useSymbols: false, decimalDigits: StaffTargetRangeEntity.TargetHoursMonday.Scale,
                    minValue: TargetHoursMondayColumnDescriptor.MinValue, maxValue: TargetHoursMondayColumnDescriptor.MaxValue);
                ed.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;

                ed = GridEffects.SetColumnCalculator(band.Columns["TuesdayTargetHours"],
                    ImpliedDecimalType.Hours, useSymbols: false, decimalDigits: StaffTargetRangeEntity.TargetHoursTuesday.Scale,
                    minValue: TargetHoursTuesdayColumnDescriptor.MinValue, maxValue: TargetHoursTuesdayColumnDescriptor.MaxValue);
                ed.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;

                ed = GridEffects.SetColumnCalculator(band.Columns["WednesdayTargetHours"],
                    ImpliedDecimalType.Hours, useSymbols: false, decimalDigits: StaffTargetRangeEntity.TargetHoursWednesday.Scale,
                    minValue: TargetHoursWednesdayColumnDescriptor.MinValue, maxValue: TargetHoursWednesdayColumnDescriptor.MaxValue);
                ed.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;

                ed = GridEffects.SetColumnCalculator(band.Columns["ThursdayTargetHours"],
                    ImpliedDecimalType.Hours, useSymbols: false, decimalDigits: StaffTargetRangeEntity.TargetHoursThursday.Scale,
                    minValue: TargetHoursThursdayColumnDescriptor.MinValue, maxValue: TargetHoursThursdayColumnDescriptor.MaxValue);
                ed.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;

                ed = GridEffects.SetColumnCalculator(band.Columns["FridayTargetHours"],
                    ImpliedDecimalType.Hours, useSymbols: false, decimalDigits: StaffTargetRangeEntity.TargetHoursFriday.Scale,
                    minValue: TargetHoursFridayColumnDescriptor.MinValue, maxValue: TargetHoursFridayColumnDescriptor.MaxValue);
                ed.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;

                ed = GridEffects.SetColumnCalculator(band.Columns["SaturdayTargetHours"],
                    ImpliedDecimalType.Hours, useSymbols: false, decimalDigits: StaffTargetRangeEntity.TargetHoursSaturday.Scale,
                    minValue: TargetHoursSaturdayColumnDescriptor.MinValue, maxValue: TargetHoursSaturdayColumnDescriptor.MaxValue);
                ed.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;

                GridEffects.SetColumnCalculator(band.Columns["BillablePercent"], ImpliedDecimalType.Percent, useSymbols: false);

                // The reset column is used only as a write target by DeleteOverrideMenuItemClick,
                // so it is kept out of view.
                commonAccessGrid1.DisplayLayout.Bands["StaffTargetRangeModel"].Columns["BillableAmountReset"].Hidden = true;

                // The editor control must be parented to the grid before it is assigned as a
                // column editor.
                commonAccessGrid1.Controls.Add(_billingRateTypeSearchTextBox);
                band
                    .Columns["BillingRateTypeDescription"]
                    .EditorComponent = _billingRateTypeSearchTextBox;

                // The key column is given Nullable.Nothing for when the grid stores an empty key
                // value.
                band.Columns["BillingRateTypeKey"].Nullable = Infragistics.Win.UltraWinGrid.Nullable.Nothing;

                //preferences for the grid for Name and View
                commonAccessGrid1.GridSettings = new CommonGridSettings("StaffSetup.StaffTargetView");
            }

            if (InitializeGridLayout != null)
                InitializeGridLayout(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handles the AfterCellUpdate event of the commonAccessGrid1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.CellEventArgs" /> instance containing the event data.</param>
        private void CommonAccessGrid1_AfterCellUpdate(object sender, CellEventArgs e) {
            OnAfterCellUpdate(e);
        }

        /// <summary>
        /// Subscribers hear about every cell change first; only date changes then queue the
        /// rate-filter update.
        /// </summary>
        protected virtual void OnAfterCellUpdate(CellEventArgs e) {
            if (CellUpdated != null)
                CellUpdated(this, e);

            if (e.Cell.Column.Key == "UpperDate" || e.Cell.Column.Key == "LowerDate") {
                // Handle invoking this methods logic after the cell updates and the virtual methods & events for other UI effects 
                BeginInvoke(new TargetRangeDateChanged(SetRateFilter), e);
            }
        }

        /// <summary>
        /// Delegate type for BeginInvoke so SetRateFilter receives the original CellEventArgs when
        /// it runs.
        /// </summary>
        private delegate void TargetRangeDateChanged(CellEventArgs e);

        /// <summary>
        /// Copies the row model's PossibleBillingRateTypeKeys onto the description column's search
        /// editor, so the rate lookup offers only those keys. The cast needs the editor assigned in
        /// OnInitializeGridLayout.
        /// </summary>
        private static void SetRateFilter(CellEventArgs e) {
            var val = (StaffTargetRangeModel)e.Cell.Row.ListObject;
            var obDropDown = (BillingRateTypeSearchTextBox)e.Cell.Row.Cells["BillingRateTypeDescription"].EditorComponentResolved;

            obDropDown.FilterByRateTypeKeys = val.PossibleBillingRateTypeKeys;
        }

        /// <summary>
        /// Handles the InitializeRow event of the commonAccessGrid1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.InitializeRowEventArgs" /> instance containing the event data.</param>
        private void CommonAccessGrid1_InitializeRow(object sender, InitializeRowEventArgs e) {
            OnInitializeRow(e);
        }

        protected virtual void OnInitializeRow(InitializeRowEventArgs e) {
            // On the add-row template the two computed columns can be focused but not edited;
            // subscribers of InitializeRow run afterwards and can change this.
            if (e.Row.IsTemplateAddRow || e.Row.IsUnmodifiedTemplateAddRow) {
                e.Row.Cells["WeeklyWorkHours"].Activation = Activation.ActivateOnly;
                e.Row.Cells["BillableHours"].Activation = Activation.ActivateOnly;
            }

            if (InitializeRow != null)
                InitializeRow(this, e);
        }

        protected virtual void OnDataRefreshRequested() {
            if (DataRefreshRequested != null) {
                DataRefreshRequested(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// allow parent to specify refresh data or regenerates rows
        /// </summary>
        /// <param name="refreshData"></param>
        public void Refresh(bool refreshData) {
            // true asks the parent to reload the data; false only re-fires InitializeRow for each
            // row, reapplying per-row settings without reading new data.
            if (refreshData) {
                OnDataRefreshRequested();
            }
            else {
                commonAccessGrid1.Rows.Refresh(RefreshRow.FireInitializeRow);
            }
        }

        /// <summary>
        /// clears errors after model save
        /// </summary>
        public void ClearErrors() {
            // Walks the top-level rows only and skips rows whose ListObject is not a
            // StaffTargetRangeModel.
            foreach (UltraGridRow r in commonAccessGrid1.Rows) {
                StaffTargetRangeModel SM = r.ListObject as StaffTargetRangeModel;
                if (SM != null) {
                    SM.ClearErrors();
                }
            }
        }

        /// <summary>
        /// Returns the Cancel value left by subscribers, or false when nobody is subscribed;
        /// because the grid's own args object is passed, a Cancel set here also stops the grid's
        /// update.
        /// </summary>
        protected virtual bool OnUpdatingRow(CancelableRowEventArgs cancelableRowEventArgs) {
            if (UpdatingRow != null) {
                UpdatingRow(this, cancelableRowEventArgs);
                return cancelableRowEventArgs.Cancel;
            }

            return false;
        }

        /// <summary>
        /// Handles the BeforeRowUpdate event of the commonAccessGrid1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.CancelableRowEventArgs" /> instance containing the event data.</param>
        private void CommonAccessGrid1_BeforeRowUpdate(object sender, CancelableRowEventArgs e) {
            // The returned flag is not needed here since the cancel travels in e.
            OnUpdatingRow(e);
        }

        protected virtual void OnAfterRowActivate() {
            if (RowActivated != null) {
                // ActiveRow is read after activation, so the args hold the newly active row.
                RowEventArgs e = new RowEventArgs(commonAccessGrid1.ActiveRow);
                RowActivated(this, e);
            }
        }

        private void CommonAccessGrid1_AfterRowActivate(object sender, EventArgs e) {
            OnAfterRowActivate();
        }

        /// <summary>
        /// The cancel decision goes back through e.Cancel, which the grid reads; the return value
        /// is false on every path.
        /// </summary>
        protected virtual bool OnBeforeRowDeactivate(CancelEventArgs e) {
            if (RowDeactivating != null) {
                ModelEventArgs<StaffTargetRangeModel> modelEventArgs = new ModelEventArgs<StaffTargetRangeModel>{
                    IsAddNewModel = false,
                    Cancel = false,
                    Model =
                        (StaffTargetRangeModel)commonAccessGrid1.ActiveRow.ListObject
                };
                RowDeactivating(this, modelEventArgs);
                e.Cancel = modelEventArgs.Cancel;
            }
            return false;
        }

        private void CommonAccessGrid1_BeforeRowDeactivate(object sender, CancelEventArgs e) {
            OnBeforeRowDeactivate(e);
        }

        private void CommonAccessGrid1_BeforeRowActivate(object sender, RowEventArgs e) {
            OnBeforeRowActivate(e);
        }

        protected virtual void OnBeforeRowActivate(RowEventArgs e) {
            if (RowActivating != null)
                RowActivating(this, e);
        }

        private void staffTargetBindingSource_AddingNew(object sender, AddingNewEventArgs e) {
            // The binding source may already carry an object; only when it does not is a new model
            // made against the current data service.
            if (!(e.NewObject is StaffTargetRangeModel))
                e.NewObject = new StaffTargetRangeModel(ServiceManager.CurrentDataService);

            OnAddingNew((StaffTargetRangeModel)e.NewObject);

            // Queued so the check runs after the grid has finished adding the row and moving
            // activation.
            BeginInvoke(new MethodInvoker(CancelAddNew));
        }

        /// <summary>
        /// Runs only when the active row is an existing row, not the add row, and its model
        /// validates; it then takes the last item in the binding source as the pending new one and
        /// discards it, first through the model, then through the binding source's ICancelAddNew.
        /// </summary>
        private void CancelAddNew() {
            if (commonAccessGrid1.ActiveRow != null && !commonAccessGrid1.ActiveRow.IsAddRow
                && ((StaffTargetRangeModel)commonAccessGrid1.ActiveRow.ListObject).Validate()) {
                StaffTargetRangeModel m = (StaffTargetRangeModel)staffTargetBindingSource[staffTargetBindingSource.Count - 1];
                m.CancelAddNewRecord();

                ((ICancelAddNew)staffTargetBindingSource).CancelNew(staffTargetBindingSource.Count - 1);
            }
        }

        protected virtual void OnAddingNew(StaffTargetRangeModel staffTargetRangeModel) {
            if (AddingNew != null)
                AddingNew(this, new ModelEventArgs<StaffTargetRangeModel> { IsAddNewModel = true, Model = staffTargetRangeModel });
        }

        private void CommonAccessGrid1_AfterRowCancelUpdate(object sender, RowEventArgs e) {
            OnCancelEntryUpdate(e);
        }

        /// <summary>
        /// Model is null when the row's ListObject is not a StaffTargetRangeModel; IsAddNewModel
        /// reports whether the cancelled row was the add row.
        /// </summary>
        protected virtual void OnCancelEntryUpdate(RowEventArgs e) {
            if (CancelEntryUpdate != null)
                CancelEntryUpdate(this,
                    new ModelEventArgs<StaffTargetRangeModel> { Model = e.Row.ListObject as StaffTargetRangeModel, IsAddNewModel = e.Row.IsAddRow });
        }

        private void CommonAccessGrid1_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e) {
            // The grid's own prompt is turned off because this handler shows its own.
            e.DisplayPromptMsg = false;
            // Deleting just an untouched template row is treated as cancelling the entry: no
            // question is asked and the delete is not cancelled.
            if (e.Rows.Length == 1 && e.Rows[0].IsUnmodifiedTemplateAddRow) {
                OnCancelEntryUpdate(new RowEventArgs(e.Rows[0]));
                return;
            }
            DialogResult result = MessageBox.Show(this.FindForm(), Strings.StaffTargetView_DeleteAlert, BrandManager.GetProductName(Formatter.CurrentUICulture),
                   MessageBoxButtons.YesNo);

            // Only an explicit No keeps the rows; Yes lets the grid delete them, which removes
            // them from the list and can raise Deleting.
            if (result == DialogResult.No) {
                e.Cancel = true;
            }
        }

        private void CommonAccessGrid1_BeforeExitEditMode(object sender, BeforeExitEditModeEventArgs e) {
            // When the description text has been cleared, an empty string is written into the cell
            // so the emptied value is kept on leaving edit mode.
            if (string.IsNullOrEmpty(commonAccessGrid1.ActiveCell.Text) && commonAccessGrid1.ActiveCell.Column.Key == "BillingRateTypeDescription") {
                commonAccessGrid1.ActiveCell.SetValue(string.Empty, true);
            }
        }

        #endregion Event Handlers

        #region Context Menu Handlers

        /// <summary>
        /// delete row
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e) {
            // With nothing selected the active row is selected first, so the menu deletes the row
            // the user was on; with no active row nothing is deleted.
            if (commonAccessGrid1.Selected.Rows.Count == 0) {
                if (commonAccessGrid1.ActiveRow != null) commonAccessGrid1.ActiveRow.Selected = true;
            }

            // The confirmation comes from CommonAccessGrid1_BeforeRowsDeleted, which still runs
            // for this call.
            commonAccessGrid1.DeleteSelectedRows(false);
        }

        private void printGridToolStripMenuItem_Click(object sender, EventArgs e) {
            commonAccessGrid1.PrintPreviewSafely();
        }

        private void CommonAccessGrid1_InitializePrintPreview(object sender, CancelablePrintPreviewEventArgs e) {
            // Printed in landscape so the wide row of day and billing columns fits; margins are in
            // hundredths of an inch, so 50 gives half an inch on each side.
            e.PrintDocument.DefaultPageSettings.Landscape = true;

            e.PrintDocument.DefaultPageSettings.Margins.Bottom = 50;
            e.PrintDocument.DefaultPageSettings.Margins.Left = 50;
            e.PrintDocument.DefaultPageSettings.Margins.Right = 50;
            e.PrintDocument.DefaultPageSettings.Margins.Top = 50;
        }

        private void CommonAccessGrid1_MouseDown(object sender, MouseEventArgs e) {
            // Only in row-select mode does a right click pick rows; in edit mode the grid's own
            // handling is left alone.
            if (!AllowEdit && e.Button == MouseButtons.Right) {
                UltraGridRow hitRow = null;
                if (DataSource != null) {
                    UIElement elem = commonAccessGrid1.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
                    if (elem != null) {
                        hitRow = (UltraGridRow)elem.GetContext(typeof(UltraGridRow));
                        // A row already in the selection is left as is, so a right click inside a
                        // multi-row selection keeps every selected row for the menu.
                        if (hitRow != null && !hitRow.Selected) {
                            commonAccessGrid1.Selected.Rows.Clear();
                            hitRow.Selected = true;
                        }
                    }
                    else {
                        // A click outside any grid element clears the selection.
                        commonAccessGrid1.Selected.Rows.Clear();
                    }
                }
                // The right-clicked row becomes active; when no row was hit, or DataSource is
                // null, the active row is cleared.
                commonAccessGrid1.ActiveRow = hitRow;
            }
        }

        private void CommonAccessGrid1_AfterSelectChange(object sender, AfterSelectChangeEventArgs e) {
            OnSelectionChanged();
        }

        protected virtual void OnSelectionChanged() {
            if (SelectionChanged != null) {
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        private void CommonAccessGrid1_AfterCellActivate(object sender, EventArgs e) {
            // With editing off, activating a cell selects its row and then clears the active cell,
            // so no cell enters edit mode.
            if (!AllowEdit) {
                commonAccessGrid1.ActiveRow.Selected = true;
                commonAccessGrid1.ActiveCell = null;
            }
        }

        #endregion Context Menu Handlers

        #region ToolStrip Handlers

        private void contextMenuStrip_Opening(object sender, CancelEventArgs e) {
            // Delete and its separator are hidden for read-only views; print stays available.
            deleteToolStripMenuItem.Visible = !ReadOnly;
            toolStripMenuItem2.Visible = !ReadOnly;

            var billableAmountOverridden = false;
            if (!ReadOnly) {
                var cell = GetCellFromPoint();
                if (cell != null) {
                    // Activating and committing first means the model holds any pending edits
                    // before its override flag is read below.
                    cell.Activate(); // ensures target row is active
                    commonAccessGrid1.PerformAction(UltraGridAction.CommitRow);
                    if (cell.Row.ListObject is StaffTargetRangeModel model && model.BillableAmountOverridden) {
                        billableAmountOverridden = true;
                    }
                }
            }

            // The delete-override item is enabled only when the row under the pointer has an
            // overridden billable amount; read-only views or no cell under the pointer leave it
            // disabled.
            _deleteOverrideMenuItem.Enabled = billableAmountOverridden;
        }

        [UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
        protected override bool ProcessDialogKey(Keys keyData) {
            // When Enter does not act as Tab, pressing it on a changed cell commits the whole row
            // before normal key handling.
            if (!UserPreferences.Instance.EnterAsTab && keyData == Keys.Return && commonAccessGrid1.ActiveCell != null && commonAccessGrid1.ActiveCell.DataChanged) {
                commonAccessGrid1.PerformAction(UltraGridAction.CommitRow);
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Works on the active cell, which contextMenuStrip_Opening has set to the cell under the
        /// pointer.
        /// </summary>
        private void DeleteOverrideMenuItemClick(object sender, EventArgs e) {
            var activeCell = commonAccessGrid1.ActiveCell;
            if (activeCell == null) {
                return;
            }

            if (!(activeCell.Row.ListObject is StaffTargetRangeModel model)) {
                return;
            }

            // setting the reset value causes the backing model to update its BillableAmount
            activeCell.Row.Cells["BillableAmountReset"].Value = model.CalculateBillableAmount();

            // The row refresh is queued so it runs after the cell write and the menu click have
            // finished.
            BeginInvoke(new MethodInvoker(HandleActiveCellModelDataChange));
        }

        /// <summary>
        /// Reloads the row from its model so the recalculated BillableAmount shows, then leaves
        /// edit mode and commits the row in that order.
        /// </summary>
        private void HandleActiveCellModelDataChange() {
            var activeCell = commonAccessGrid1.ActiveCell;
            if (activeCell == null) {
                return;
            }

            // ListObject was changed, notify rows to reload their data so UI is updated
            activeCell.Row.Refresh(RefreshRow.ReloadData);
            commonAccessGrid1.PerformAction(UltraGridAction.ExitEditMode);
            commonAccessGrid1.PerformAction(UltraGridAction.CommitRow);
        }

        /// <summary>
        /// The cursor position is screen-based, so it is turned into grid coordinates before
        /// hit-testing; null only when no element is under the point.
        /// </summary>
        private Infragistics.Win.UltraWinGrid.UltraGridCell GetCellFromPoint() {
            var grid = commonAccessGrid1;
            var cursorPoint = grid.PointToClient(Cursor.Position);
            var element = grid.DisplayLayout.UIElement.ElementFromPoint(cursorPoint);
            if (element != null) {
                return element.GetContext(typeof(UltraGridCell)) as UltraGridCell
                    ?? grid.ActiveCell // a bit of a hack where we use whatever the target cell was last time if we are in the 15px grey button area
                ;
            }

            return null;
        }

        #endregion ToolStrip Handlers

        #region ITranslator Members

        /// <summary>
        /// Menu texts come from resources; column captions are refreshed on the existing grid so
        /// user layout is kept.
        /// </summary>
        public void PerformTranslation() {
            deleteToolStripMenuItem.Text = Strings.StaffTargetView_Delete;
            _deleteOverrideMenuItem.Text = Strings.StaffTargetView_Delete_Override;
            printGridToolStripMenuItem.Text = Strings.StaffTargetView_Print_Grid;
            RefreshGridColumnCaptionsFromDataSource();
        }

        /// <summary>
        /// The only way to retranslate grid headers without damaging grid settings 
        /// like column positions is to set the captions on an existing grid
        /// </summary>
        public void RefreshGridColumnCaptionsFromDataSource() {
            // Entity captions use the UI culture, while day headers use the formatting culture's
            // abbreviated names, e.g. "Sun" for Sunday under en-US; columns not matched here keep
            // their current captions.
            CultureInfo uiCulture = Formatter.CurrentUICulture;
            DateTimeFormatInfo cultureDateFormat = Formatter.CurrentCulture.DateTimeFormat;
            foreach (UltraGridBand band in commonAccessGrid1.DisplayLayout.Bands) {
                foreach (UltraGridColumn column in band.Columns) {
                    if (column.Key == "StaffTargetRangeKey") {
                        column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Staff_Target_Range", (string)StaffTargetRangeEntity.StaffTargetRangeKey);
                    } else if (column.Key == "LowerDate") {
                        column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Staff_Target_Range", (string)StaffTargetRangeEntity.LowerDateInclusive);
                    } else if (column.Key == "UpperDate") {
                        column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Staff_Target_Range", (string)StaffTargetRangeEntity.UpperDateExclusive);
                    } else if (column.Key == "SundayTargetHours") {
                        column.Header.Caption = cultureDateFormat.GetAbbreviatedDayName(DayOfWeek.Sunday);
                    } else if (column.Key == "MondayTargetHours") {
                        column.Header.Caption = cultureDateFormat.GetAbbreviatedDayName(DayOfWeek.Monday);
                    } else if (column.Key == "TuesdayTargetHours") {
                        column.Header.Caption = cultureDateFormat.GetAbbreviatedDayName(DayOfWeek.Tuesday);
                    } else if (column.Key == "WednesdayTargetHours") {
                        column.Header.Caption = cultureDateFormat.GetAbbreviatedDayName(DayOfWeek.Wednesday);
                    } else if (column.Key == "ThursdayTargetHours") {
                        column.Header.Caption = cultureDateFormat.GetAbbreviatedDayName(DayOfWeek.Thursday);
                    } else if (column.Key == "FridayTargetHours") {
                        column.Header.Caption = cultureDateFormat.GetAbbreviatedDayName(DayOfWeek.Friday);
                    } else if (column.Key == "SaturdayTargetHours") {
                        column.Header.Caption = cultureDateFormat.GetAbbreviatedDayName(DayOfWeek.Saturday);
                    } else if (column.Key == "WeeklyWorkHours") {
                        column.Header.Caption = Strings.StaffTargetView_WeeklyWorkHours;
                    } else if (column.Key == "BillablePercent") {
                        column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Staff_Target_Range", (string)StaffTargetRangeEntity.BillablePercent);
                    } else if (column.Key == "BillableHours") {
                        column.Header.Caption = Strings.StaffTargetView_BillableHours;
                    } else if (column.Key == "BillableAmount") {
                        column.Header.Caption = Strings.StaffTargetView_GridColumnCaptionsFromDataSource_BillableAmount;
                    } else if (column.Key == "BillingRateTypeDescription") {
                        column.Header.Caption = Strings.StaffTargetView_BillingRateTypeDescription;
                    }
                }
            }
        }

        #endregion ITranslator Members
    }
}
