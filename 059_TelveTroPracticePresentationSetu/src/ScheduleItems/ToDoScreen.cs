using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems {
    // ReSharper disable once InconsistentNaming
    public partial class ToDoScreen : ApplicationScreenBase, IScheduleMeetingView, IScheduleItemBaseView {

        #region Member Variables

        /// <summary>
        /// Taken from DropDownListManagerBase.Instance in OnLoad; it is null until then.
        /// </summary>
        private DropDownListManager _listManager;

        /// <summary>
        /// Holds the start and end dates in local time for the two date pickers;
        /// _dateRangeDisplayManager_PropertyChanged copies them back into the model as UTC.
        /// </summary>
        private readonly DateTimeRangeDisplayManager _dateRangeDisplayManager = new DateTimeRangeDisplayManager();
        /// <summary>
        /// Null when running inside Visual Studio, so OnLoad reads it only after its design-mode
        /// check.
        /// </summary>
        private readonly IDataService _dataService;

        #endregion

        #region Events
        /// <summary>
        /// Raised at the end of OnLoad, after the lists, lock states and focus are set up but
        /// before client changes are listened for.
        /// </summary>
        public event EventHandler<EventArgs> OnLoadView;

        #endregion

        #region Properties

        public ToDoModel DataSource {
            get {
                return _todoBindingSource.DataSource as ToDoModel;
            }
            set {
                // A reference check, so assigning the model already bound does not rebind.
                if (_todoBindingSource.DataSource != value) {
                    SetBinding(value);
                }
            }
        }

        public Object ClientKey {
            get {
                return _clientSearchTextBox.Key;
            }
            set {
                _clientSearchTextBox.Key = value;
            }
        }

        public Object FilterByClientKey {
            get {
                return _engagementSearchTextBox.FilterByClientKey;
            }

            set {
                _engagementSearchTextBox.FilterByClientKey = value;
            }
        }

        public event EventHandler ClientChanged;

        /// <summary>
        /// Subscribers are attached to the start picker's own Validated event, so the sender they
        /// receive is that picker.
        /// </summary>
        public event EventHandler StartDateValidated {
            add { _startDateTimeControl.Validated += value; }
            remove { _startDateTimeControl.Validated -= value; }
        }

        public event EventHandler EndDateValidated {
            add { _endDateTimeControl.Validated += value; }
            remove { _endDateTimeControl.Validated -= value; }
        }

        /// <summary>
        /// true limits the activity search to administrative activities, false to
        /// non-administrative ones, and null lifts both limits. The getter reads only the
        /// administrative flag, so after setting null or false it returns false either way.
        /// </summary>
        public bool? FilterActivityByAdministrative {
            get {
                return _activitySearchTextBox.FilterAdministrativeOnly;
            }
            set {
                if (value.HasValue) {
                    _activitySearchTextBox.FilterAdministrativeOnly = value.Value;
                    _activitySearchTextBox.FilterNonAdministrativeOnly = !value.Value;
                } else {
                    _activitySearchTextBox.FilterAdministrativeOnly = false;
                    _activitySearchTextBox.FilterNonAdministrativeOnly = false;
                }
            }
        }

        /// <summary>
        /// Read by OnLoad and ChangeControlState only; changing it later has no effect until one of
        /// them runs again.
        /// </summary>
        public bool ReadOnly { get; set; }

        #endregion

        #region Constructors

        public ToDoScreen() {
            InitializeComponent();

            // Limits the description length and the budgeted-hours decimals to the column sizes of
            // the schedule item table.
            _descriptionUltraTextBox.MaxLength = ScheduleItemEntity.Description.Precision;
            _budgetedHoursDropDownCalculator.DecimalDigits = ScheduleItemEntity.BudgetedHours.Scale;

            // Replaces the designer's type placeholder with the live manager so the start and end
            // pickers bind to real values.
            _dateRangeBindingSource.DataSource = _dateRangeDisplayManager;

            if (!ZenlelixEnvironment.InVisualStudio) {
                _dataService = ServiceManager.CurrentDataService;
            }

            // Once a picker passes validation its error marker is cleared; the two lines below do
            // the same for the end date and the staff control.
            _startDateTimeControl.Validated += (sender, e) => { _errorProvider.SetError(_startDateTimeControl, string.Empty); };

            _endDateTimeControl.Validated += (sender, e) => { _errorProvider.SetError(_endDateTimeControl, string.Empty); };

            _assignedStaffControl.Validated += (sender, e) => { _errorProvider.SetError(_assignedStaffControl, string.Empty); };

            _assignedStaffControl.OnTheFlyStrings = new StaffOnTheFlyStrings();

            // An empty reminder date or tracking description holds DBNull, which the nullable value
            // takes as null (as .NET's formatting parses it; Mono's binding passes DBNull on).
            _reminderDateTimeControl.DataBindings["Value"].Parse += (sender, e) => { if (e.Value == DBNull.Value) e.Value = null; };
            _trackingDescriptionDropDownList.DataBindings["Value"].Parse += (sender, e) => { if (e.Value == DBNull.Value) e.Value = null; };
        }

        #endregion

        #region Methods

        /// <summary>
        /// Pushes any pending edit from the bound controls into the model, via the BindingContext
        /// manager for _todoBindingSource.
        /// </summary>
        public void EndCurrentEdit() {
            BindingManagerBase bindingManagerBase = BindingContext[_todoBindingSource];
            bindingManagerBase.EndCurrentEdit();
        }

        /// <summary>
        /// Refreshes the error provider from the current binding before reading its error flag, so
        /// errors reflect the latest values.
        /// </summary>
        public bool HasErrors() {
            _errorProvider.UpdateBinding();
            return (_errorProvider.HasErrors);
        }

        /// <summary>
        /// Handlers are attached to the model current at subscription time; DataSource must already
        /// be set, and a model assigned later does not receive them.
        /// </summary>
        public event PropertyChangedEventHandler DataChanged {
            add { DataSource.PropertyChanged += value; }
            remove { DataSource.PropertyChanged -= value; }
        }

        public DialogResult ShowWarningMessage(string message, MessageBoxButtons buttons, MessageBoxIcon icon) {
            return DialogResult.No;
        }

        /// <summary>
        /// Refreshes the assignment view first, then shows the message owned by the parent form
        /// with the product name for the current UI culture as title.
        /// </summary>
        public void DisplayError(string errorInformation) {
            _assignmentView.UpdateBinding();
            MessageBox.Show(FindForm(), errorInformation, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion

        #region Control Events

        /// <summary>
        /// Only Start and End are mapped; any other property name is ignored. For example, a new
        /// Start date is relabelled as Utc by DateTimeTools.ChangeKind and stored in
        /// TargetStartDateUtc.
        /// </summary>
        private void _dateRangeDisplayManager_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "Start") {
                DataSource.TargetStartDateUtc = DateTimeTools.ChangeKind(_dateRangeDisplayManager.Start, DateTimeKind.Utc);
            } else if (e.PropertyName == "End") {
                DataSource.TargetCompleteDateUtc = DateTimeTools.ChangeKind(_dateRangeDisplayManager.End, DateTimeKind.Utc);
            }
        }

        /// <summary>
        /// An engagement or activity chosen for the old client no longer applies, so both are
        /// cleared in the model and in their boxes before engagements are filtered by the new
        /// client.
        /// </summary>
        private void ClientSearchTextBox_KeyChanged(object sender, EventArgs e) {
            DataSource.ActivityKey = null;
            DataSource.EngagementKey = null;

            _engagementSearchTextBox.Key = DBNull.Value;
            _activitySearchTextBox.Key = DBNull.Value;
            _engagementSearchTextBox.Text = string.Empty;
            _activitySearchTextBox.Text = string.Empty;
            _engagementSearchTextBox.FilterByClientKey = ClientKey;
            ChangeControlState();
            if (ClientChanged != null) {
                ClientChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // Stops before _dataService is used, since it is not set in the designer.
            if (ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this)) {
                return;
            }

            _assignmentView.QualificationsVisible = _dataService.License.IsStaffManagementEnabled;

            _listManager = (DropDownListManager)DropDownListManagerBase.Instance;
            _listManager.Configure(_priorityDropDownList, "Priority");
            _listManager.Configure(_trackingDescriptionDropDownList, "Tracking_Description");

            // The reminder date can be edited only when the reminder box is checked and the screen
            // is not read-only, and it leaves the tab order while locked.
            _reminderDateTimeControl.ReadOnly = !_reminderCheckBox.Checked || ReadOnly;
            _reminderDateTimeControl.TabStop = !_reminderDateTimeControl.ReadOnly;

            RefreshDatesFromModel();

            _engagementSearchTextBox.FilterByClientKey = DataSource.ClientKey;

            ChangeControlState();

            _descriptionUltraTextBox.Focus();

            if (OnLoadView != null) {
                OnLoadView(this, EventArgs.Empty);
            }

            // Removing before adding keeps exactly one handler across repeated loads. Attaching it
            // last means client keys set during setup or by OnLoadView handlers do not clear the
            // engagement and activity.
            _clientSearchTextBox.KeyChanged -= ClientSearchTextBox_KeyChanged;
            _clientSearchTextBox.KeyChanged += ClientSearchTextBox_KeyChanged;
        }

        public void RefreshBindingData() {
            // Shows data copied into the bound model after binding: the bound fields and the dates.
            _todoBindingSource.ResetBindings(false);
            RefreshDatesFromModel();
        }

        /// <summary>
        /// Does nothing without a model. Both target dates are read through Value, so they are
        /// expected to be set here.
        /// </summary>
        private void RefreshDatesFromModel() {
            ToDoModel entity = DataSource;
            if (entity != null) {
                // The handler is detached while the manager is filled, so copying model dates into
                // it does not write them straight back into the model.
                _dateRangeDisplayManager.PropertyChanged -= _dateRangeDisplayManager_PropertyChanged;
                _dateRangeDisplayManager.Start = DateTimeTools.ChangeKind(entity.TargetStartDateUtc.Value, DateTimeKind.Local);
                _dateRangeDisplayManager.End = DateTimeTools.ChangeKind(entity.TargetCompleteDateUtc.Value, DateTimeKind.Local);
                _dateRangeDisplayManager.PropertyChanged += _dateRangeDisplayManager_PropertyChanged;
            }
        }

        /// <summary>
        /// Unlike OnLoad, this does not take ReadOnly into account and leaves TabStop unchanged.
        /// </summary>
        private void _reminderCheckBox_CheckedChanged(object sender, EventArgs e) {
            _reminderDateTimeControl.ReadOnly = !_reminderCheckBox.Checked;
        }

        /// <summary>
        /// The engagement box is locked when the screen is read-only or when neither the model nor
        /// the client box holds a client. For example, a null model ClientKey with a DBNull box key
        /// locks it; a box key of 5 unlocks it.
        /// </summary>
        private void ChangeControlState() {
            bool state = ReadOnly || (!DataSource.ClientKey.HasValue && (_clientSearchTextBox.Key == null || _clientSearchTextBox.Key == DBNull.Value));
            _engagementSearchTextBox.ReadOnly = state;
            _engagementSearchTextBox.TabStop = !state;
        }

        /// <summary>
        /// Binding order matters: the staff and search controls are bound before the model is
        /// assigned, and the dates are copied afterwards because the date manager is not bound to
        /// the model.
        /// </summary>
        private void SetBinding(ScheduleItemGroupModel todoModel) {
            _assignedStaffControl.CreateOnTheFlyScreenDelegate = a => new StaffSetupScreen();

            // Binds the staff list to the Schedule_Item_Assignment table of the model's own
            // DataSet, linking schedule item keys to staff keys.
            _assignedStaffControl.BindData(
                todoModel.DataSourceRow.Table.DataSet, "Schedule_Item_Assignment",
                StaffEntity.Instance, StaffEntity.StaffKeyColumnDescriptor, StaffEntity.StaffIdColumnDescriptor, StaffEntity.DescriptionColumnDescriptor,
                ScheduleItemAssignmentEntity.ScheduleItemKey, ScheduleItemAssignmentEntity.StaffKey,
                new TelveTro.PracticeSchema.AutoComplete.StaffAutoCompleter());
            // Ties the staff selections to this schedule item's key.
            _assignedStaffControl.ParentPrimaryKey = todoModel.ScheduleItemKey;

            _assignmentView.BindData(todoModel, _assignedStaffControl);

            _clientSearchTextBox.KeyMember = "ClientKey";
            _clientSearchTextBox.IdMember = "ClientId";
            _clientSearchTextBox.DescriptionMember = "GalsaVelscription";
            _clientSearchTextBox.FilterActiveOnly = true;
            _clientSearchTextBox.UseDescriptionForDisplayMember = true;
            // DataBindings.Add is called on every SetBinding call, so the earlier binding is
            // removed first.
            _clientSearchTextBox.DataBindings.Clear();
            // OnPropertyChanged writes a newly chosen client key to the model at once, without
            // waiting for validation.
            _clientSearchTextBox.DataBindings.Add("Key", _todoBindingSource, "ClientKey", true, DataSourceUpdateMode.OnPropertyChanged);

            _activitySearchTextBox.KeyMember = "ActivityKey";
            _activitySearchTextBox.IdMember = "ActivityId";
            _activitySearchTextBox.DescriptionMember = "ActivityDescription";
            _activitySearchTextBox.FilterActiveOnly = true;
            _activitySearchTextBox.UseDescriptionForDisplayMember = true;
            _activitySearchTextBox.DataBindings.Clear();
            _activitySearchTextBox.DataBindings.Add("Key", _todoBindingSource, "ActivityKey", true, DataSourceUpdateMode.OnPropertyChanged);

            _engagementSearchTextBox.KeyMember = "EngagementKey";
            _engagementSearchTextBox.IdMember = "EngagementId";
            _engagementSearchTextBox.DescriptionMember = "EngagementDescription";
            _engagementSearchTextBox.FilterActiveOnly = true;
            _engagementSearchTextBox.UseDescriptionForDisplayMember = true;
            _engagementSearchTextBox.DataBindings.Clear();
            _engagementSearchTextBox.DataBindings.Add("Key", _todoBindingSource, "EngagementKey", true, DataSourceUpdateMode.OnPropertyChanged);

            // Setting the data source last makes every binding configured above pick up the new
            // model together.
            _todoBindingSource.DataSource = todoModel;

            RefreshDatesFromModel();
        }

        /// <summary>
        /// Labels for client, engagement, activity, to-do and assigned come from the glossary's
        /// singular terms; the rest come from the resource strings.
        /// </summary>
        public override void PerformTranslation() {
            base.PerformTranslation();

            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
            _clientLabel.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.client).Singular;
            _engagementLabel.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.engagement).Singular;
            _activityLabel.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.activity).Singular;
            _toDoHeaderLabel.Text = StringFormatter.Format(Strings.ToDoScreen_ToDo_information, glossaryTerms.GetGlossaryTerm(CustomTerm.todo).Singular);
            _assignedHeaderLabel.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.assigned).Singular;
            headerLabel4.Text = Strings.ToDoScreen_Notes;
            _reminderCheckBox.Text = Strings.ToDoScreen_Reminder;
            label7.Text = Strings.ToDoScreen_Tracking;
            label8.Text = Strings.ToDoScreen_Priority;
            label4.Text = Strings.ToDoScreen_Complete;
            label5.Text = Strings.ToDoScreen_PerformTranslation_Start;
            label6.Text = Strings.ToDoScreen_Hours;
            _datesHeaderLabel.Text = Strings.ToDoScreen_Dates;
            _dunningMessage1Label.Text = Strings.ToDoScreen_Description;
            _IdentificationHeaderLabel.Text = Strings.ToDoScreen_PerformTranslation_Identification;
            // The drop-downs recompute their minimum width from their list text.
            _priorityDropDownList.UpdateMinWidthFromListText();
            _trackingDescriptionDropDownList.UpdateMinWidthFromListText();
        }

        /// <summary>
        /// The screen reports the size its table layout needs.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize) {
            return _tableLayoutPanel.GetPreferredSize(proposedSize);
        }

        #endregion

        #region IScheduleMeetingView Properties

        /// <summary>
        /// Exposes the recurrence button through the IScheduleMeetingView interface.
        /// </summary>
        public IScheduleItemRecurrenceButton RecurrenceButton {
            get { return _recurrenceButton; }
        }

        Form IScheduleMeetingView.FindForm() {
            return FindForm();
        }

        #endregion
    }
}
