/*
 * Binds one ScheduledBenefitModel to the designer's editors through a single BindingSource, which
 * the error provider also reads. A presenter drives the screen through events: OnLoadView once the
 * status list and read-only flags are set, and the change events as staff, benefit or status
 * change. The presenter answers by setting filters, approval text and the model. Description,
 * hours and notes reach the model only on validation or EndCurrentEdit.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    /// <summary>
    /// Edits one scheduled benefit: whose benefit it is, which benefit, its status, dates, hours,
    /// reminder and notes. Staff and benefit filter each other through the presenter.
    /// </summary>
    public partial class ScheduledBenefitScreen : ApplicationScreenBase, IScheduledBenefitView
    {
        private object _filterStaffByBenefitKey;

        public event EventHandler<EventArgs> OnLoadView;
        public event EventHandler<EventArgs> OnStaffChanged;
        public event EventHandler<EventArgs> OnBenefitChanged;
        public event EventHandler<EventArgs> OnStatusChanged;

        public ScheduledBenefitScreen()
        {
            InitializeComponent();

            // Limits come from the schema's Description and BudgetedHours definitions, so typed
            // text and decimal places fit the stored columns.
            _descriptionUltraTextEditor.MaxLength = ScheduleItemEntity.Description.Precision;
            _hoursDropDownCalculator.DecimalDigits = ScheduleItemEntity.BudgetedHours.Scale;

            _staffSearchTextBox.KeyChanged += (sender, e) => OnStaffChanged?.Invoke(this, EventArgs.Empty);
            _benefitSearchTextBox.KeyChanged += (sender, e) => OnBenefitChanged?.Invoke(this, EventArgs.Empty);
            _statusDropDownList.ValueChanged += (sender, e) => OnStatusChanged?.Invoke(this, EventArgs.Empty);

            // An empty key box holds DBNull, which a nullable key takes as null (as .NET's formatting
            // parses it; Mono's binding passes DBNull on).
            _staffSearchTextBox.DataBindings["Key"].Parse += (sender, e) => { if (e.Value == DBNull.Value) e.Value = null; };
            _benefitSearchTextBox.DataBindings["Key"].Parse += (sender, e) => { if (e.Value == DBNull.Value) e.Value = null; };
        }

        public ScheduledBenefitModel DataSource
        {
            get { return _scheduledBenefitBindingSource.DataSource as ScheduledBenefitModel; }
            set
            {
                // Reassigning the same model is skipped, because setting DataSource on a
                // BindingSource rebinds every control.
                if (_scheduledBenefitBindingSource.DataSource != value)
                {
                    _scheduledBenefitBindingSource.DataSource = value;
                }
            }
        }

        public object StaffKey => _staffSearchTextBox.Key;

        public object BenefitKey => _benefitSearchTextBox.Key;

        /// <summary>
        /// Lists only the benefits the staff member holds; null lists all benefits.
        /// </summary>
        public object FilterBenefitsByStaffKey
        {
            get { return _benefitSearchTextBox.FilterByStaffKey; }
            // as int? turns anything that is not a boxed int, such as DBNull or null, into null,
            // so all benefits are listed. A boxed 5 filters to staff 5.
            set { _benefitSearchTextBox.FilterByStaffKey = value as int?; }
        }

        /// <summary>
        /// Lists only the staff members who hold the benefit; null lists all staff.
        /// </summary>
        public object FilterStaffByBenefitKey
        {
            get { return _filterStaffByBenefitKey; }
            set
            {
                _filterStaffByBenefitKey = value;
                // Only a boxed int builds a filter; null, DBNull or any other type clears it. The
                // design-mode check keeps the designer from querying the data service.
                if (value is int benefitKey && !ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this))
                {
                    // Reads this benefit's StaffBenefit rows, keeping only StaffKey, on every set.
                    // A benefit no staff hold yields an empty array, not null.
                    DataTable staffBenefits = ServiceManager.CurrentDataService.QueryTable(
                        Entities.StaffBenefit.Restrict(Fields.BenefitKey == benefitKey).DropAllBut(Fields.StaffKey));
                    _staffSearchTextBox.FilterByStaffKeys = staffBenefits.Rows.Cast<DataRow>().Select(row => (int)row[Fields.StaffKey.Name]).ToArray();
                }
                else
                {
                    _staffSearchTextBox.FilterByStaffKeys = null;
                }
            }
        }

        public int? BenefitStatus => _statusDropDownList.Value as int?;

        /// <summary>
        /// Read from the control, not the model: the reminder duration has no binding, unlike the
        /// Reminder flag.
        /// </summary>
        public long ReminderPeriod => _reminderControl.Duration;

        /// <summary>
        /// Applied in OnLoad to the staff, benefit, status and reminder controls only, so it must
        /// be set before the screen loads.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Handlers attach to whichever model is current. After DataSource is replaced they stay on
        /// the old one, so remove must run before that swap.
        /// </summary>
        public event PropertyChangedEventHandler DataChanged
        {
            // The model must be assigned before anyone subscribes.
            add { DataSource.PropertyChanged += value; }
            remove { DataSource.PropertyChanged -= value; }
        }

        public void SetApprovalInformation(string value)
        {
            _approvalInformationLabel.Text = value;
        }

        /// <summary>
        /// The description, hours and notes bindings update the model only on validation; this
        /// commits their pending text.
        /// </summary>
        public void EndCurrentEdit()
        {
            BindingContext[_scheduledBenefitBindingSource].EndCurrentEdit();
        }

        public bool HasErrors()
        {
            // UpdateBinding re-reads errors from the bound model, so HasErrors reflects current
            // values.
            _errorProvider.UpdateBinding();
            return _errorProvider.HasErrors;
        }

        public void DisplayError(string errorInformation)
        {
            // FindForm makes the host form the owner; the caption is the product name for the UI
            // culture.
            MessageBox.Show(FindForm(), errorInformation, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public DialogResult ShowWarningMessage(string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(FindForm(), message, BrandManager.GetProductName(Formatter.CurrentUICulture), buttons, icon);
        }

        /// <summary>
        /// Shows values that were written into the model after it was bound.
        /// </summary>
        public void RefreshBindingData()
        {
            _scheduledBenefitBindingSource.ResetBindings(false);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this))
            {
                return;
            }

            // The status list is filled before the presenter runs, so a bound status key can show
            // as an item.
            DropDownListManagerBase.Instance.Configure(_statusDropDownList, "Scheduled_Benefit_Status");

            _staffSearchTextBox.ReadOnly = ReadOnly;
            _benefitSearchTextBox.ReadOnly = ReadOnly;
            _statusDropDownList.ReadOnly = ReadOnly;
            _reminderControl.ReadOnly = ReadOnly;

            _descriptionUltraTextEditor.Focus();

            OnLoadView?.Invoke(this, EventArgs.Empty);
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
            // The header and staff captions use the glossary's singular terms, so they follow
            // renamed terms.
            _identificationHeaderLabel.Text = StringFormatter.Format(Strings.ScheduledBenefitScreen__Scheduled_Benefit__information, glossaryTerms.GetGlossaryTerm(CustomTerm.ScheduledBenefit).Singular);
            _staffLabel.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular;
            _benefitLabel.Text = Strings.ScheduledBenefitScreen_PerformTranslation_Accruable_Benefit;
            _descriptionLabel.Text = Strings.ToDoScreen_Description;
            _statusLabel.Text = Strings.ScheduledBenefitScreen_Status;
            _approvedByLabel.Text = Strings.ScheduledBenefitScreen_PerformTranslation_Approved_By;
            _datesHeaderLabel.Text = Strings.ScheduledBenefitScreen_PerformTranslation_Date_And_Time;
            _startLabel.Text = Strings.ScheduledBenefitScreen_Start;
            _endLabel.Text = Strings.ScheduledBenefitScreen_End;
            _hoursLabel.Text = Strings.ScheduledBenefitScreen_PerformTranslation_Hours;
            _reminderCheckBox.Text = Strings.ScheduledBenefitScreen_Reminder;
            _notesHeaderLabel.Text = Strings.ScheduledBenefitScreen_Notes;
            // Translated list text can change length, so the minimum width is recomputed after the
            // captions are set.
            _statusDropDownList.UpdateMinWidthFromListText();
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // Size follows the table's content rather than the designer's fixed 640 by 330.
            return _tableLayoutPanel.GetPreferredSize(proposedSize);
        }
    }
}
