using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;

using StaffAutoComplete = TelveTro.PracticeSchema.AutoComplete.StaffAutoCompleter;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema.Enumerations;
using System.ComponentModel;
namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    public class ScheduledPhoneCallScreen : ApplicationScreenBase, IScheduledPhoneCallView
    {
        private DropDownListManager _listManager;
        private readonly IDataService _dataService;
        private object _prevContactKey;
        private IContainer components;
        private AssignmentView _assignmentView;
        private UltraTextEditor _notesUltraTextEditor;
        private UltraCheckEditor _reminderCheckBox;
        private AssociationSearchTextBox _OfSearchTextBox;
        private ContactSearchTextBox _contactSearchTextBox;
        private CaptionHeaderLabel _datesHeaderLabel;
        private UltraTextEditor _descriptionUltraTextBox;
        private CaptionHeaderLabel _IdentificationHeaderLabel;
        private BindingSource _bindingSource;
        private CommonDropDownList _priorityDropDownList;
        private CommonDropDownList _scheduledPhoneCallStatusDropDownList;
        private LinkedMultiSelectionControl _assignedStaffControl;
        private PracticeErrorProvider _errorProvider;
        private ReminderControl _reminderDropDownList;
        private DateTimeComboBox _endDateTimeControl;
        private DateTimeComboBox _startDateTimeControl;
        private BindingSource _dateRangeBindingSource;
        private TableLayoutPanel _tableLayoutPanel;
        private ScheduleItemRecurrenceButton _recurrenceButton;
        private CaptionHeaderLabel headerLabel4;
        private CaptionHeaderLabel _assignedHeaderLabel;
        private CaptionLabel label7;
        private CaptionLabel label8;
        private CaptionHeaderLabel _headerLabel;
        private CaptionLabel label4;
        private CaptionLabel label5;
        private CaptionLabel _engagementLabel;
        private CaptionLabel _clientLabel;
        private CaptionLabel _dunningMessage1Label;
        private readonly DateTimeRangeDisplayManager _dateRangeDisplayManager = new DateTimeRangeDisplayManager();

        public ScheduledPhoneCallScreen()
        {
            InitializeComponent();

            _descriptionUltraTextBox.MaxLength = ScheduleItemEntity.Description.Precision;

            _dateRangeBindingSource.DataSource = _dateRangeDisplayManager;

            if (!ZenlelixEnvironment.InVisualStudio)
            {
                _dataService = ServiceManager.CurrentDataService;
            }

            _startDateTimeControl.Validated += (sender, e) => _errorProvider.SetError(_startDateTimeControl, string.Empty);
            _endDateTimeControl.Validated += (sender, e) => _errorProvider.SetError(_endDateTimeControl, string.Empty);
            _assignedStaffControl.Validated += (sender, e) => _errorProvider.SetError(_assignedStaffControl, string.Empty);

            _contactSearchTextBox.KeyChanged += ContactSearchTextBox_KeyChanged;
            _contactSearchTextBox.Validated += ContactSearchTextBox_ValueChanged;
            _contactSearchTextBox.UseDescriptionForDisplayMember = false;

            _OfSearchTextBox.KeyChanged += OfSearchTextBox_KeyChanged;
            _OfSearchTextBox.UseDescriptionForDisplayMember = true;
            _assignedStaffControl.OnTheFlyStrings = new StaffOnTheFlyStrings();
        }

        private void _dateRangeDisplayManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DateTimeRangeDisplayManager.StartUtc))
            {
                DataSource.TargetStartDateUtc = _dateRangeDisplayManager.StartUtc;
            }
            else if (e.PropertyName == nameof(DateTimeRangeDisplayManager.EndUtc))
            {
                DataSource.TargetCompleteDateUtc = _dateRangeDisplayManager.EndUtc;
            }
        }

        public void EndCurrentEdit()
        {
            var bindingManger = BindingContext[_bindingSource];

            bindingManger.EndCurrentEdit();
        }

        public bool HasErrors()
        {
            _errorProvider.UpdateBinding();
            return _errorProvider.HasErrors;
        }

        public event PropertyChangedEventHandler DataChanged
        {
            add
            {
                DataSource.PropertyChanged += value;
            }
            remove
            {
                DataSource.PropertyChanged -= value;
            }
        }

        public event EventHandler<EventArgs> OnLoadView;

        public event EventHandler<EventArgs> OnContactChanged;

        public event EventHandler StartDateValidated
        {
            add => _startDateTimeControl.Validated += value;
            remove => _startDateTimeControl.Validated -= value;
        }

        public event EventHandler EndDateValidated
        {
            add => _endDateTimeControl.Validated += value;
            remove => _endDateTimeControl.Validated -= value;
        }

        public ScheduledPhoneCallModel DataSource
        {
            get
            {
                return _bindingSource.DataSource as ScheduledPhoneCallModel;
            }
            set
            {
                if (_bindingSource.DataSource != value)
                {
                    _bindingSource.DataSource = value;
                    OnBindingChanged(value);
                }
            }
        }

        public object WithContactKey
        {
            get
            {
                return _contactSearchTextBox.Key;
            }

            set
            {
                _contactSearchTextBox.Key = value;
                _OfSearchTextBox.FilterByParentsOfKey = value as int?;
            }
        }

        public object OfContactKey
        {
            get
            {
                return _OfSearchTextBox.Key;
            }
            set
            {
                _OfSearchTextBox.Key = value;
                _contactSearchTextBox.FilterByChildrenOfKey = value as int?;
            }
        }

        public IScheduleItemFormView ParentControl
        {
            get { return ParentForm as IScheduleItemFormView; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _assignmentView.QualificationsVisible = _dataService.License.IsStaffManagementEnabled;
            _listManager = (DropDownListManager)DropDownListManager.Instance;
            _listManager.Configure(_priorityDropDownList, "Priority", true);
            _listManager.Configure(_scheduledPhoneCallStatusDropDownList, "Scheduled_Phone_Call_Status", true);
            _reminderDropDownList.ReadOnly = !_reminderCheckBox.Checked || ReadOnly;
            _reminderDropDownList.TabStop = !_reminderDropDownList.ReadOnly;

            //Fire the OnLoad event so that the presenter can bind to this view
            if (OnLoadView != null)
            {
                OnLoadView(this, EventArgs.Empty);
            }
        }

        private void ContactSearchTextBox_KeyChanged(object sender, EventArgs e)
        {
            //This is here in case the contact is replaced by keyboard input
            WithContactKey = _contactSearchTextBox.Key;
        }

        private void ContactSearchTextBox_ValueChanged(object sender, EventArgs e)
        {
            //This is here in case the key doesn't change but you leave the textbox
            if (!Equals(_contactSearchTextBox.Key, _prevContactKey))
            {
                //track the previous with contact key
                _prevContactKey = _contactSearchTextBox.Key;
                //re-evaluate the of contact key
                WithContactKey = _prevContactKey;

                if (OnContactChanged != null)
                {
                    OnContactChanged(this, EventArgs.Empty);
                }
            }
        }

        private void OfSearchTextBox_KeyChanged(object sender, EventArgs e)
        {
            OfContactKey = _OfSearchTextBox.Key;
        }

        private void _reminderCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _reminderDropDownList.ReadOnly = !_reminderCheckBox.Checked;
        }

        private void OnBindingChanged(ScheduledPhoneCallModel scheduledPhoneCallModel)
        {
            _assignedStaffControl.CreateOnTheFlyScreenDelegate = delegate { return new StaffSetupScreen(); };
            _assignedStaffControl.BindData(
                    scheduledPhoneCallModel.DataSourceRow.Table.DataSet,
                    "Schedule_Item_Assignment",
                    StaffEntity.Instance,
                    StaffEntity.StaffKeyColumnDescriptor,
                    StaffEntity.StaffIdColumnDescriptor,
                    StaffEntity.DescriptionColumnDescriptor,
                    (string)ScheduleItemAssignmentEntity.ScheduleItemKey,
                    (string)ScheduleItemAssignmentEntity.StaffKey, new StaffAutoComplete());

            _assignedStaffControl.ParentPrimaryKey = scheduledPhoneCallModel.ScheduleItemKey;
            _assignmentView.BindData(scheduledPhoneCallModel, _assignedStaffControl);

            RefreshBindingData();
        }

        public void RefreshBindingData()
        {
            var model = DataSource;
            if (model == null)
                return;

            _dateRangeDisplayManager.PropertyChanged -= _dateRangeDisplayManager_PropertyChanged;
            _dateRangeDisplayManager.StartUtc = model.TargetStartDateUtc.Value;
            _dateRangeDisplayManager.EndUtc = model.TargetCompleteDateUtc.Value;
            _dateRangeDisplayManager.PropertyChanged += _dateRangeDisplayManager_PropertyChanged;

            WithContactKey = model.WithContactKey;
            OfContactKey = model.OfContactKey;
        }

        public void DisplayError(string errorInformation)
        {
            _assignmentView.UpdateBinding();
            MessageBox.Show(FindForm(), errorInformation, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        public DialogResult ShowWarningMessage(string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(FindForm(), message, BrandManager.GetProductName(Formatter.CurrentUICulture), buttons, icon);
        }

        public bool ReadOnly { get; set; }

        public override void PerformTranslation()
        {
            GlossaryTerms glossary = GlossaryTerms.Instance;

            var scheduledPhoneCallTerm = glossary.GetGlossaryTerm(CustomTerm.ScheduledPhoneCall);
            _headerLabel.Text = StringFormatter.Format(SetupStrings.ScheduledPhoneCallScreen_Schedule_Phone_Call_Information,
                scheduledPhoneCallTerm.Singular);

            _assignedHeaderLabel.Text = glossary.GetGlossaryTerm(CustomTerm.StaffMemberAssigned).Singular;
            headerLabel4.Text = Strings.ScheduledPhoneCallScreen_Notes;
            _reminderCheckBox.Text = Strings.ScheduledPhoneCallScreen_Reminder;

            label7.Text = Strings.ScheduledPhoneCallScreen_Status;
            label8.Text = Strings.ScheduledPhoneCallScreen_Priority;
            label4.Text = Strings.ScheduledPhoneCallScreen_Complete;
            label5.Text = Strings.ScheduledPhoneCallScreen_Start;
            _datesHeaderLabel.Text = Strings.ScheduledPhoneCallScreen_Dates;
            _engagementLabel.Text = Strings.ScheduledPhoneCallScreen_Of;
            _clientLabel.Text = StringFormatter.Format(Strings.ScheduledPhoneCallScreen_With_Contact,
                glossary.GetGlossaryTerm(CustomTerm.ClientProspect).Singular);

            _dunningMessage1Label.Text = Strings.ScheduledPhoneCallScreen_Description;
            _IdentificationHeaderLabel.Text = Strings.ScheduledPhoneCallScreen_Identification;
        }

        public IScheduleItemRecurrenceButton RecurrenceButton => _recurrenceButton;
        System.Windows.Forms.Form IScheduledPhoneCallView.FindForm()
        {
            return base.FindForm();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._notesUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.headerLabel4 = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._reminderCheckBox = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._assignedHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this.label7 = new TelveTro.Common.Controls.CaptionLabel();
            this.label8 = new TelveTro.Common.Controls.CaptionLabel();
            this._headerLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this.label4 = new TelveTro.Common.Controls.CaptionLabel();
            this.label5 = new TelveTro.Common.Controls.CaptionLabel();
            this._datesHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._engagementLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._clientLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._dunningMessage1Label = new TelveTro.Common.Controls.CaptionLabel();
            this._descriptionUltraTextBox = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._IdentificationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._priorityDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._scheduledPhoneCallStatusDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._reminderDropDownList = new ReminderControl();
            this._assignmentView = new AssignmentView();
            this._startDateTimeControl = new TelveTro.Practice.Controls.DateTimeComboBox();
            this._dateRangeBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._contactSearchTextBox = new TelveTro.Practice.Controls.Grid.ContactSearchTextBox();
            this._OfSearchTextBox = new TelveTro.Practice.Controls.Grid.AssociationSearchTextBox();
            this._assignedStaffControl = new LinkedMultiSelectionControl();
            this._endDateTimeControl = new TelveTro.Practice.Controls.DateTimeComboBox();
            this._recurrenceButton = new ScheduleItemRecurrenceButton();
            this._errorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._notesUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._reminderCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._priorityDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._scheduledPhoneCallStatusDropDownList)).BeginInit();
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dateRangeBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._contactSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._OfSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _bindingSource
            // 
            this._bindingSource.DataSource = typeof(ModelList<ScheduledPhoneCallModel>);
            // 
            // _notesUltraTextEditor
            // 
            this._notesUltraTextEditor.AlwaysInEditMode = true;
            this._tableLayoutPanel.SetColumnSpan(this._notesUltraTextEditor, 8);
            this._notesUltraTextEditor.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._bindingSource, "ScheduleItemNote", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._notesUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._notesUltraTextEditor.Location = new System.Drawing.Point(19, 302);
            this._notesUltraTextEditor.Multiline = true;
            this._notesUltraTextEditor.Name = "_notesUltraTextEditor";
            this._notesUltraTextEditor.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this._notesUltraTextEditor.Size = new System.Drawing.Size(935, 168);
            this._notesUltraTextEditor.TabIndex = 24;
            // 
            // headerLabel4
            // 
            this.headerLabel4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanel.SetColumnSpan(this.headerLabel4, 10);
            this.headerLabel4.Location = new System.Drawing.Point(11, 272);
            this.headerLabel4.Margin = new System.Windows.Forms.Padding(3, 0, 9, 0);
            this.headerLabel4.Name = "headerLabel4";
            this.headerLabel4.Size = new System.Drawing.Size(949, 27);
            this.headerLabel4.TabIndex = 23;
            // 
            // _reminderCheckBox
            // 
            this._reminderCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("CheckedValue", this._bindingSource, "Reminder", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._reminderCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._reminderCheckBox.Location = new System.Drawing.Point(485, 239);
            this._reminderCheckBox.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this._reminderCheckBox.Name = "_reminderCheckBox";
            this._reminderCheckBox.Size = new System.Drawing.Size(97, 30);
            this._reminderCheckBox.TabIndex = 21;
            this._reminderCheckBox.CheckedChanged += new System.EventHandler(this._reminderCheckBox_CheckedChanged);
            // 
            // _assignedHeaderLabel
            // 
            this._tableLayoutPanel.SetColumnSpan(this._assignedHeaderLabel, 6);
            this._assignedHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._assignedHeaderLabel.Location = new System.Drawing.Point(475, 118);
            this._assignedHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 0, 9, 0);
            this._assignedHeaderLabel.Name = "_assignedHeaderLabel";
            this._assignedHeaderLabel.Size = new System.Drawing.Size(485, 16);
            this._assignedHeaderLabel.TabIndex = 18;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Dock = System.Windows.Forms.DockStyle.Top;
            this.label7.Location = new System.Drawing.Point(19, 169);
            this.label7.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(126, 13);
            this.label7.TabIndex = 10;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label8.Location = new System.Drawing.Point(19, 134);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(126, 28);
            this.label8.TabIndex = 8;
            // 
            // _headerLabel
            // 
            this._tableLayoutPanel.SetColumnSpan(this._headerLabel, 3);
            this._headerLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._headerLabel.Location = new System.Drawing.Point(11, 118);
            this._headerLabel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this._headerLabel.Name = "_headerLabel";
            this._headerLabel.Size = new System.Drawing.Size(453, 16);
            this._headerLabel.TabIndex = 7;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this.label4, 2);
            this.label4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label4.Location = new System.Drawing.Point(485, 62);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(109, 29);
            this.label4.TabIndex = 15;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this.label5, 2);
            this.label5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label5.Location = new System.Drawing.Point(485, 32);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(109, 30);
            this.label5.TabIndex = 13;
            // 
            // _datesHeaderLabel
            // 
            this._tableLayoutPanel.SetColumnSpan(this._datesHeaderLabel, 6);
            this._datesHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._datesHeaderLabel.Location = new System.Drawing.Point(475, 8);
            this._datesHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 0, 9, 0);
            this._datesHeaderLabel.Name = "_datesHeaderLabel";
            this._datesHeaderLabel.Size = new System.Drawing.Size(485, 24);
            this._datesHeaderLabel.TabIndex = 12;
            // 
            // _engagementLabel
            // 
            this._engagementLabel.AutoSize = true;
            this._engagementLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._engagementLabel.Location = new System.Drawing.Point(19, 91);
            this._engagementLabel.Name = "_engagementLabel";
            this._engagementLabel.Size = new System.Drawing.Size(126, 27);
            this._engagementLabel.TabIndex = 5;
            // 
            // _clientLabel
            // 
            this._clientLabel.AutoSize = true;
            this._clientLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._clientLabel.Location = new System.Drawing.Point(19, 62);
            this._clientLabel.Name = "_clientLabel";
            this._clientLabel.Size = new System.Drawing.Size(126, 29);
            this._clientLabel.TabIndex = 3;
            // 
            // _dunningMessage1Label
            // 
            this._dunningMessage1Label.AutoSize = true;
            this._dunningMessage1Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dunningMessage1Label.Location = new System.Drawing.Point(19, 32);
            this._dunningMessage1Label.Name = "_dunningMessage1Label";
            this._dunningMessage1Label.Size = new System.Drawing.Size(126, 30);
            this._dunningMessage1Label.TabIndex = 1;
            // 
            // _descriptionUltraTextBox
            // 
            this._descriptionUltraTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._bindingSource, "Description", true));
            this._descriptionUltraTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionUltraTextBox.Location = new System.Drawing.Point(151, 35);
            this._descriptionUltraTextBox.Name = "_descriptionUltraTextBox";
            this._descriptionUltraTextBox.Size = new System.Drawing.Size(310, 21);
            this._descriptionUltraTextBox.TabIndex = 2;
            // 
            // _IdentificationHeaderLabel
            // 
            this._tableLayoutPanel.SetColumnSpan(this._IdentificationHeaderLabel, 3);
            this._IdentificationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._IdentificationHeaderLabel.Location = new System.Drawing.Point(11, 8);
            this._IdentificationHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this._IdentificationHeaderLabel.Name = "_IdentificationHeaderLabel";
            this._IdentificationHeaderLabel.Size = new System.Drawing.Size(453, 24);
            this._IdentificationHeaderLabel.TabIndex = 0;
            // 
            // _priorityDropDownList
            // 
            this._priorityDropDownList.AllowPopupMenu = false;
            this._priorityDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            this._priorityDropDownList.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._bindingSource, "PriorityKey", true));
            this._priorityDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._priorityDropDownList.Location = new System.Drawing.Point(151, 137);
            this._priorityDropDownList.Name = "_priorityDropDownList";
            this._priorityDropDownList.Size = new System.Drawing.Size(310, 22);
            this._priorityDropDownList.TabIndex = 9;
            // 
            // _scheduledPhoneCallStatusDropDownList
            // 
            this._scheduledPhoneCallStatusDropDownList.AllowPopupMenu = false;
            this._scheduledPhoneCallStatusDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            this._scheduledPhoneCallStatusDropDownList.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._bindingSource, "ScheduledPhoneCallStatusKey", true));
            this._scheduledPhoneCallStatusDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._scheduledPhoneCallStatusDropDownList.Location = new System.Drawing.Point(151, 165);
            this._scheduledPhoneCallStatusDropDownList.Name = "_scheduledPhoneCallStatusDropDownList";
            this._scheduledPhoneCallStatusDropDownList.Size = new System.Drawing.Size(310, 22);
            this._scheduledPhoneCallStatusDropDownList.TabIndex = 11;
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.ColumnCount = 11;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 44F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._tableLayoutPanel.Controls.Add(this._reminderDropDownList, 8, 9);
            this._tableLayoutPanel.Controls.Add(this._dunningMessage1Label, 2, 2);
            this._tableLayoutPanel.Controls.Add(this._assignmentView, 6, 6);
            this._tableLayoutPanel.Controls.Add(this._startDateTimeControl, 8, 2);
            this._tableLayoutPanel.Controls.Add(this._descriptionUltraTextBox, 3, 2);
            this._tableLayoutPanel.Controls.Add(this._clientLabel, 2, 3);
            this._tableLayoutPanel.Controls.Add(this._contactSearchTextBox, 3, 3);
            this._tableLayoutPanel.Controls.Add(this.label4, 6, 3);
            this._tableLayoutPanel.Controls.Add(this._scheduledPhoneCallStatusDropDownList, 3, 7);
            this._tableLayoutPanel.Controls.Add(this._notesUltraTextEditor, 2, 11);
            this._tableLayoutPanel.Controls.Add(this._engagementLabel, 2, 4);
            this._tableLayoutPanel.Controls.Add(this.label5, 6, 2);
            this._tableLayoutPanel.Controls.Add(this._priorityDropDownList, 3, 6);
            this._tableLayoutPanel.Controls.Add(this._OfSearchTextBox, 3, 4);
            this._tableLayoutPanel.Controls.Add(this.label7, 2, 7);
            this._tableLayoutPanel.Controls.Add(this.label8, 2, 6);
            this._tableLayoutPanel.Controls.Add(this._reminderCheckBox, 6, 9);
            this._tableLayoutPanel.Controls.Add(this._headerLabel, 1, 5);
            this._tableLayoutPanel.Controls.Add(this._IdentificationHeaderLabel, 1, 1);
            this._tableLayoutPanel.Controls.Add(this.headerLabel4, 1, 10);
            this._tableLayoutPanel.Controls.Add(this._datesHeaderLabel, 5, 1);
            this._tableLayoutPanel.Controls.Add(this._assignedHeaderLabel, 5, 5);
            this._tableLayoutPanel.Controls.Add(this._assignedStaffControl, 8, 8);
            this._tableLayoutPanel.Controls.Add(this._endDateTimeControl, 8, 3);
            this._tableLayoutPanel.Controls.Add(this._recurrenceButton, 9, 2);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 13;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(969, 481);
            this._tableLayoutPanel.TabIndex = 0;
            // 
            // _reminderDropDownList
            // 
            this._tableLayoutPanel.SetColumnSpan(this._reminderDropDownList, 2);
            this._reminderDropDownList.DataBindings.Add(new System.Windows.Forms.Binding("Duration", this._bindingSource, "ReminderDuration", true));
            this._reminderDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._reminderDropDownList.Duration = 0L;
            this._reminderDropDownList.Location = new System.Drawing.Point(600, 242);
            this._reminderDropDownList.Name = "_reminderDropDownList";
            this._reminderDropDownList.Padding = new System.Windows.Forms.Padding(0, 0, 1, 0);
            this._reminderDropDownList.ReadOnly = false;
            this._reminderDropDownList.Size = new System.Drawing.Size(354, 27);
            this._reminderDropDownList.TabIndex = 22;
            // 
            // _assignmentView
            // 
            this._tableLayoutPanel.SetColumnSpan(this._assignmentView, 5);
            this._assignmentView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._assignmentView.Location = new System.Drawing.Point(482, 134);
            this._assignmentView.Margin = new System.Windows.Forms.Padding(0);
            this._assignmentView.Name = "_assignmentView";
            this._tableLayoutPanel.SetRowSpan(this._assignmentView, 2);
            this._assignmentView.Size = new System.Drawing.Size(487, 77);
            this._assignmentView.TabIndex = 19;
            // 
            // _startDateTimeControl
            // 
            this._startDateTimeControl.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this._startDateTimeControl.BackColor = System.Drawing.Color.Transparent;
            this._startDateTimeControl.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._dateRangeBindingSource, "Start", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._startDateTimeControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._startDateTimeControl.Location = new System.Drawing.Point(597, 35);
            this._startDateTimeControl.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this._startDateTimeControl.Name = "_startDateTimeControl";
            this._startDateTimeControl.Size = new System.Drawing.Size(316, 27);
            this._startDateTimeControl.TabIndex = 14;
            // 
            // _dateRangeBindingSource
            // 
            this._dateRangeBindingSource.DataSource = typeof(DateTimeRangeDisplayManager);
            // 
            // _contactSearchTextBox
            // 
            this._contactSearchTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Key", this._bindingSource, "WithContactKey", true));
            this._contactSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._contactSearchTextBox.Location = new System.Drawing.Point(151, 65);
            this._contactSearchTextBox.Name = "_contactSearchTextBox";
            this._contactSearchTextBox.Size = new System.Drawing.Size(310, 21);
            this._contactSearchTextBox.TabIndex = 4;
            // 
            // _OfSearchTextBox
            // 
            this._OfSearchTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Key", this._bindingSource, "OfContactKey", true));
            this._OfSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._OfSearchTextBox.Location = new System.Drawing.Point(151, 94);
            this._OfSearchTextBox.Name = "_OfSearchTextBox";
            this._OfSearchTextBox.Size = new System.Drawing.Size(310, 21);
            this._OfSearchTextBox.TabIndex = 6;
            // 
            // _assignedStaffControl
            // 
            this._assignedStaffControl.BackColor = System.Drawing.Color.Transparent;
            this._tableLayoutPanel.SetColumnSpan(this._assignedStaffControl, 2);
            this._assignedStaffControl.DataBindings.Add(new System.Windows.Forms.Binding("StaffAssignments", this._bindingSource, "StaffAssignments", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this._assignedStaffControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._assignedStaffControl.Location = new System.Drawing.Point(597, 211);
            this._assignedStaffControl.Margin = new System.Windows.Forms.Padding(0);
            this._assignedStaffControl.Name = "_assignedStaffControl";
            this._assignedStaffControl.OnlyAllowOneSelection = false;
            this._assignedStaffControl.Size = new System.Drawing.Size(360, 28);
            this._assignedStaffControl.TabIndex = 20;
            // 
            // _endDateTimeControl
            // 
            this._endDateTimeControl.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this._endDateTimeControl.BackColor = System.Drawing.Color.Transparent;
            this._endDateTimeControl.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._dateRangeBindingSource, "End", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._endDateTimeControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._endDateTimeControl.Location = new System.Drawing.Point(597, 65);
            this._endDateTimeControl.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this._endDateTimeControl.Name = "_endDateTimeControl";
            this._endDateTimeControl.Size = new System.Drawing.Size(316, 26);
            this._endDateTimeControl.TabIndex = 16;
            // 
            // _recurrenceButton
            // 
            this._recurrenceButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._recurrenceButton.Location = new System.Drawing.Point(916, 34);
            this._recurrenceButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 4);
            this._recurrenceButton.Name = "_recurrenceButton";
            this._tableLayoutPanel.SetRowSpan(this._recurrenceButton, 2);
            this._recurrenceButton.Size = new System.Drawing.Size(38, 53);
            this._recurrenceButton.TabIndex = 17;
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            this._errorProvider.DataSource = this._bindingSource;
            // 
            // ScheduledPhoneCallScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "ScheduledPhoneCallScreen";
            this.Size = new System.Drawing.Size(969, 481);
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._notesUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._reminderCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._priorityDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._scheduledPhoneCallStatusDropDownList)).EndInit();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dateRangeBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._contactSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._OfSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
