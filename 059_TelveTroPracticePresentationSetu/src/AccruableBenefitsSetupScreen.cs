/*
 * Provides a setup screen for one accruable benefit: its recurrence, how the allowance is set (a
 * fixed amount, amounts by months of employment, or amounts by staff level) and its carryover
 * limits. SetDataBinding copies the caller's DataSet into a new ActivitySetupFacade, picks the
 * allowance mode from the rows it holds and binds the controls. The fixed amount is kept in the
 * first live row of the by-month table, and that table always ends in an open-ended row whose
 * ToMonth is int.MaxValue. The two allowance dialogs merge their edits back into the facade and
 * delete the other allowance table's rows. Save and Undo raise cancellable events and need
 * SetDataBinding to have run first, as DisplayErrorForm does when OnLoad posts it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinEditors.UltraWinCalc;

namespace TelveTro.Practice.Presentation.Setup
{
    public class AccruableBenefitsSetupScreen : ApplicationScreenBase
    {
        #region Fields

        /// <summary>
        /// Backing value for ReadOnly.
        /// </summary>
        private bool _readOnly;
        /// <summary>
        /// Read from the Allowance column's DefaultValue in SetDataBinding. It is used when a new
        /// open-ended row has no amount from the calculator, and when a shown error is cleared.
        /// </summary>
        private decimal _defaultFixedAllowanceValue;
        /// <summary>
        /// Given the three allowance-mode check editors in the constructor.
        /// </summary>
        private readonly CheckEditorToRadioButtonGroupMaker _checkEditorToRadioButtonGroupMakerAllowanceInformation;

        #endregion

        #region Properties

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ActivitySetupFacade ActivityFacade { get; private set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BenefitKey { get; set; }

        /// <summary>
        /// The setter always reapplies the edit state, even when the value does not change.
        /// </summary>
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                OnReadOnlyChanged();
            }
        }

        private void OnReadOnlyChanged()
        {
            this.SetEditMode(ReadOnly);
            // The calculator is editable only when the screen is editable and the fixed mode is
            // chosen.
            _allowanceFixedHoursDropDownCalculator.ReadOnly = ReadOnly || !_fixedHoursRadioButton.Checked;
        }

        /// <summary>
        /// Check if the table must contain an open-ended row, adding one if necessary.
        /// </summary>
        private void MaybeAddOpenEndedRow()
        {
            // Finds the highest ToMonth among rows not marked Deleted. Example: live rows 0–11 and
            // 12–MaxValue give MaxValue, so nothing is added. Rows 0–11 alone give 11, so a row
            // 12–MaxValue with allowance 0 is added.
            if (ActivityFacade != null)
            {
                DataTable dataTable = ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Month"];

                var highestToMonth = 0;
                foreach (DataRow r in ActivityFacade.RowsOfTable("Accruable_Benefit_Allowance_By_Month"))
                    if (r.RowState != DataRowState.Deleted && r.Field<int>(AccruableBenefitAllowanceByMonthEntity.ToMonth) > highestToMonth)
                        highestToMonth = r.Field<int>(AccruableBenefitAllowanceByMonthEntity.ToMonth);

                // True whenever no live row reaches int.MaxValue, so the open-ended row is
                // missing. For an empty table it is also true, because highestToMonth stays 0.
                var lastMonthHasBeenAdded = highestToMonth != int.MaxValue;
                // Select() leaves out rows marked Deleted, so a table holding only deleted rows
                // counts as empty.
                var tableHasNoRows = dataTable.Select().Length == 0;
                // The null check on dataTable comes after dataTable has already been read, so
                // the table must exist before this method is called.
                if (dataTable != null && (tableHasNoRows || lastMonthHasBeenAdded))
                {
                    // A gap after existing rows gets 0. An empty table takes the calculator's
                    // value, or the column default when the calculator holds no number.
                    decimal? fixedHours = lastMonthHasBeenAdded && !tableHasNoRows ? (decimal?)0 : GetFixedHours();
                    DataRow newRow = dataTable.NewRow();
                    newRow[AccruableBenefitAllowanceByMonthEntity.FromMonth] = tableHasNoRows ? 0 : highestToMonth + 1;
                    newRow[AccruableBenefitAllowanceByMonthEntity.ToMonth] = int.MaxValue;
                    newRow[AccruableBenefitAllowanceByMonthEntity.Allowance] = fixedHours ?? _defaultFixedAllowanceValue;
                    // Each new row gets its key from the data service, not from the table.
                    newRow[AccruableBenefitAllowanceByMonthEntity.AccruableBenefitAllowanceByMonthKey] =
                            ServiceManager.CurrentDataService.AllocateUniqueIdentifier(AccruableBenefitAllowanceByMonthEntity.Instance);
                    newRow[AccruableBenefitAllowanceByMonthEntity.BenefitKey] = BenefitKey;
                    dataTable.Rows.Add(newRow);
                }
            }
        }

        /// <summary>
        /// Runs for each of the three CheckedChanged events, so one click can run it more than
        /// once. It always marks the screen dirty, which SetDataBinding clears after its own call.
        /// </summary>
        private void OnAllowanceCheckedChanged()
        {
            _allowanceFixedHoursDropDownCalculator.ReadOnly = ReadOnly || !_fixedHoursRadioButton.Checked;
            // TabStop follows ReadOnly, so tabbing skips the calculator while it cannot be edited.
            _allowanceFixedHoursDropDownCalculator.TabStop = !_allowanceFixedHoursDropDownCalculator.ReadOnly;
            _employmentMonthAllowancebutton.Enabled = _emplomentBasedRadioButton.Checked;
            _staffLevelAllowancebutton.Enabled = _statusLevelRadioButton.Checked;
            SetDirty(true);
        }

        /// <summary>
        /// Walks backwards because Delete on a row still in the Added state removes it from Rows,
        /// which would shift later indexes. Rows loaded earlier are only marked Deleted and stay in
        /// the collection.
        /// </summary>
        private static void DeleteTableRows(DataTable dataTable)
        {
            if (dataTable == null)
            {
                throw new ArgumentNullException("dataTable");
            }

            int count = dataTable.Rows.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                dataTable.Rows[i].Delete();
            }
        }

        void DisplayMonthlyAllowanceForm()
        {
            if (ActivityFacade != null)
            {
                DataTable dataTable = ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Month"];
                // Ensures the by-month table has its open-ended row before the dialog opens.
                MaybeAddOpenEndedRow();

                var form = new AllowanceBasedOnEmploymentMonthForm
                {
                    RecurrenceType = _benefitControl.SelectedRecurrenceType,
                    BenefitKey = BenefitKey,
                    SetupFacade = ActivityFacade,
                    ReadOnly = this.ReadOnly
                };
                // Runs when the dialog saves. Changes are applied only if the dialog's facade is
                // dirty.
                form.Saving += (a, b) =>
                {
                    ClearFixedAllowanceError();

                    if (form.SetupFacade.IsDirty)
                    {
                        // Builds a filter expression that matches only this benefit's rows, using
                        // the formatter's own "@" column format.
                        string benefitFilter = string.Format(new DataSetExpressionFormatter(),
                            "{0:@} = {1}", AccruableBenefitAllowanceByMonthEntity.BenefitKey, BenefitKey);

                        ProjectSetupScreen.RemoveDeletedRows(ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Month"],
                            form.SetupFacade.Tables["Accruable_Benefit_Allowance_By_Month"],
                            AccruableBenefitAllowanceByMonthEntity.AccruableBenefitAllowanceByMonthKey, benefitFilter);
                        ActivityFacade.Merge(form.SetupFacade);
                        // Months mode and staff-level mode exclude each other, so merging month
                        // rows deletes every staff-level row.
                        DeleteTableRows(ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Staff_Level"]);
                        // The calculator shows the allowance of the first live row.
                        _allowanceFixedHoursDropDownCalculator.Value =
                            dataTable.Select()[0][AccruableBenefitAllowanceByMonthEntity.Allowance];
                        // Rows.Count still includes rows marked Deleted, so those are subtracted.
                        // Example: 3 rows with 2 deleted leaves 1, which switches to the fixed
                        // mode. GetChanges returns null when nothing is deleted.
                        DataTable deleted = dataTable.GetChanges(DataRowState.Deleted);
                        int deletedRows = (deleted != null) ? deleted.Rows.Count : 0;
                        _fixedHoursRadioButton.Checked =
                            (dataTable.Rows.Count - deletedRows) == 1;
                    }
                };
                // ShowDialog blocks until the dialog closes. A form shown this way is not disposed
                // on close, hence the explicit Dispose.
                form.ShowDialog();
                form.Dispose();
            }
        }

        private void ClearFixedAllowanceError()
        {
            // When an error is showing, the calculator is reset to the default amount before the
            // error text is cleared, so the invalid entry does not remain.
            if (_errorProvider.GetError(_allowanceFixedHoursDropDownCalculator).Length > 0)
                _allowanceFixedHoursDropDownCalculator.Value = _defaultFixedAllowanceValue;
            _errorProvider.SetError(_allowanceFixedHoursDropDownCalculator, string.Empty);
        }

        /// <summary>
        /// Works like the monthly dialog, but for staff-level rows.
        /// </summary>
        void DisplayStaffLevelAllowanceForm()
        {
            if (ActivityFacade != null)
            {
                var staffForm = new AllowanceBasedOnStaffLevelForm
                {
                    RecurrenceType = _benefitControl.SelectedRecurrenceType,
                    BenefitKey = BenefitKey,
                    ActivityFacade = ActivityFacade,
                    ReadOnly = this.ReadOnly
                };

                staffForm.Saving += (a, b) =>
                {
                    ClearFixedAllowanceError();

                    if (staffForm.ActivityFacade != null && staffForm.ActivityFacade.IsDirty)
                    {
                        string benefitFilter = string.Format(new DataSetExpressionFormatter(),
                            "{0:@} = {1}", AccruableBenefitAllowanceByStaffLevelEntity.BenefitKey, BenefitKey);
                        ProjectSetupScreen.RemoveDeletedRows(ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Staff_Level"],
                            staffForm.ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Staff_Level"],
                            AccruableBenefitAllowanceByStaffLevelEntity.AccruableBenefitAllowanceByStaffLevelKey, benefitFilter);
                        ActivityFacade.Merge(staffForm.ActivityFacade);
                        // Staff-level allowances replace the monthly ones, so all by-month rows
                        // are deleted. Save's fixed branch or MaybeAddOpenEndedRow can rebuild the
                        // open-ended row later.
                        DeleteTableRows(ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Month"]);
                    }
                };
                staffForm.ShowDialog();
                staffForm.Dispose();
            }
        }

        private decimal? GetFixedHours()
        {
            // Null when the calculator holds no usable decimal. The Validating handler treats that
            // as an invalid number.
            return _allowanceFixedHoursDropDownCalculator.DecimalValue;
        }

        #endregion

        #region Methods

        public AccruableBenefitsSetupScreen()
        {
            InitializeComponent();
            _checkEditorToRadioButtonGroupMakerAllowanceInformation = new CheckEditorToRadioButtonGroupMaker();
            // The three editors added here are the ones whose CheckedChanged events are hooked
            // below.
            _checkEditorToRadioButtonGroupMakerAllowanceInformation.AddRange(new[] { _fixedHoursRadioButton,
                    _emplomentBasedRadioButton,
                    _statusLevelRadioButton });

            // The calculator's decimal digits follow the Allowance column's Scale.
            _allowanceFixedHoursDropDownCalculator.DecimalDigits =
                AccruableBenefitAllowanceByMonthEntity.Allowance.Scale;

            _fixedHoursRadioButton.CheckedChanged += (sender, e) => OnAllowanceCheckedChanged();

            _emplomentBasedRadioButton.CheckedChanged += (sender, e) => OnAllowanceCheckedChanged();

            _statusLevelRadioButton.CheckedChanged += (sender, e) => OnAllowanceCheckedChanged();

            // Keeps the fixed-mode caption in step with the recurrence type chosen in the benefit
            // control.
            _benefitControl.DescriptionChanged += (sender, e) => _fixedHoursRadioButton.Text = FixedButtonText;
        }

        private string FixedButtonText
        {
            get
            {
                // Example: Weekly gives the weekly caption. Any other value, including one with no
                // case here, falls back to the generic fixed-hours caption.
                switch (_benefitControl.SelectedRecurrenceType)
                {
                    case RecurrenceType.Daily: return Strings.AccruableBenefitsSetupScreen_DailyRecurrence_FixedButtonText;
                    case RecurrenceType.Weekly: return Strings.AccruableBenefitsSetupScreen_WeeklyRecurrence_FixedButtonText;
                    case RecurrenceType.Monthly: return Strings.AccruableBenefitsSetupScreen_MonthlyRecurrence_FixedButtonText;
                    case RecurrenceType.Yearly: return Strings.AccruableBenefitsSetupScreen_AnnualRecurrence_FixedButtonText;
                    default: return SetupStrings.AccruableBenefitsSetupScreen_FixedHoursRadioButtonText;
                }
            }
        }

        public void CancelCurrentEdit()
        {
            if (ActivityFacade != null)
            {
                // Uses the currency manager for the facade's "Benefit" table, the same data member
                // the benefit and carryover bindings use.
                var cm = BindingContext[ActivityFacade, "Benefit"];
                cm.CancelCurrentEdit();
            }
        }

        public void EndCurrentEdit()
        {
            if (ActivityFacade != null)
            {
                var cm = BindingContext[ActivityFacade, "Benefit"];
                // Pushes pending control edits into the Benefit row. Save calls this before it
                // validates.
                cm.EndCurrentEdit();
            }
        }

        /// <summary>
        /// Adds setup data to the project
        /// </summary>
        /// <param name="dataSource"></param>
        public void SetDataBinding(DataSet dataSource)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException("dataSource");
            }

            // Each call replaces the facade with a fresh one, so the caller's DataSet is never
            // edited directly.
            ActivityFacade = new ActivitySetupFacade();
            ActivityFacade.Initialize();
            // Dirty tracking is suspended while loading, so the merge is not counted as a user
            // change. The finally block restores it even if Merge throws.
            ActivityFacade.IsDirtySuspended = true;
            try
            {
                ActivityFacade.Merge(dataSource);
            }
            finally
            {
                ActivityFacade.IsDirtySuspended = false;
            }
            // The column's DefaultValue must be a boxed decimal. Any other value, DBNull included,
            // makes this cast throw InvalidCastException.
            _defaultFixedAllowanceValue = (decimal) ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Month"].Columns[AccruableBenefitAllowanceByMonthEntity.Allowance]
                .DefaultValue;

            CultureInfo currentCulture = Formatter.CurrentUICulture;
            currentCulture.SetCaptions(ActivityFacade, AccruableBenefitAllowanceByMonthEntity.Instance);
            currentCulture.SetCaptions(ActivityFacade, AccruableBenefitAllowanceByStaffLevelEntity.Instance);

            DataTable allowanceByMonthTable = ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Month"];
            DataTable allowanceByStaffLevelTable = ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Staff_Level"];

            // From here on, any dirty change in the facade is mirrored on the screen.
            ActivityFacade.IsDirtyChanged += (sender, e) => SetDirty(ActivityFacade.IsDirty);

            // Decision logic for the radio-buttons.  If there are any staff level allowances, that must be used.
            // Otherwise, if there are some employment level allowances, use that.
            // Otherwise, check the fixed allowance.
            bool checkFixed = false;
            bool checkByStaffLevel = allowanceByStaffLevelTable.Rows.Count > 0;
            if (!checkByStaffLevel)
            {
                // Make sure there is at least one row in the allowance-by-month table, because the staffLevelForm
                // can add allowances-by-staff-level rows that we have to clean up when we're done.
                ActivityFacade.IsDirtySuspended = true;
                // Adding the row here is not counted as a user change.
                MaybeAddOpenEndedRow();
                ActivityFacade.IsDirtySuspended = false;
                // Rows.Count includes every row in the table. Example: a single open-ended row
                // 0–MaxValue selects the fixed mode and loads that row's amount into the
                // calculator.
                checkFixed = allowanceByMonthTable.Rows.Count == 1;
                if (checkFixed) _allowanceFixedHoursDropDownCalculator.Value = allowanceByMonthTable.Rows[0][AccruableBenefitAllowanceByMonthEntity.Allowance];
            }
            // Exactly one of the three modes ends up checked.
            _statusLevelRadioButton.Checked = checkByStaffLevel;
            _fixedHoursRadioButton.Checked = checkFixed;
            _emplomentBasedRadioButton.Checked = !(checkByStaffLevel || checkFixed);

            // Called directly because setting Checked to a value it already holds raises no
            // CheckedChanged event. The fixed editor, for example, starts checked from the
            // designer.
            OnAllowanceCheckedChanged();
            SetDirty(false);  // Clear the dirty flag set by initializing these controls, above

            // These bindings are added on every call. Binding the same property twice makes
            // DataBindings.Add throw, so SetDataBinding should run once per screen.
            _benefitControl.DataBindings.Add("Value",
                                                ActivityFacade,
                                                StringFormatter.Format("{0}.{1}", "Benefit", BenefitEntity.RecurrenceRule));

            _allowanceControl.DataBindings.Add("UseMaximumCarryover",
                                               ActivityFacade,
                                               StringFormatter.Format("{0}.{1}", "Benefit",
                                                                      BenefitEntity.UseMaximumCarryover));

            _allowanceControl.DataBindings.Add("MaximumCarryover",
                                               ActivityFacade,
                                               StringFormatter.Format("{0}.{1}", "Benefit",
                                                                      BenefitEntity.MaximumCarryover));
        }

        /// <summary>
        /// Reopens the dialog that owns the failing rows. More than one by-month row, deleted rows
        /// included, opens the monthly dialog; otherwise any staff-level row opens the staff
        /// dialog.
        /// </summary>
        public void DisplayErrorForm()
        {
            if (ActivityFacade.HasErrors)
            {
                if (ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Month"].Rows.Count > 1)
                {
                    DisplayMonthlyAllowanceForm();
                }
                else if (ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Staff_Level"].Rows.Count > 0)
                {
                    DisplayStaffLevelAllowanceForm();
                }
            }
        }
        #endregion

        #region Event Handlers
        // buttons
        private void _employmentMonthAllowancebutton_Click(object sender, EventArgs e)
        {
            DisplayMonthlyAllowanceForm();
        }

        private void _staffLevelAllowancebutton_Click(object sender, EventArgs e)
        {
            DisplayStaffLevelAllowanceForm();
        }
        private void _okButton_Click(object sender, EventArgs e)
        {
            // Sets OK on the hosting form only when Save succeeds. That closes the form if it is
            // shown modally.
            if (Save())
            {
                var form = FindForm();
                if (form != null)
                {
                    form.DialogResult = DialogResult.OK;
                }
            }
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            // Sets Cancel on the hosting form when Undo is not cancelled by an Undoing handler.
            if (Undo())
            {
                var form = FindForm();
                if (form != null)
                {
                    form.DialogResult = DialogResult.Cancel;
                }
            }
        }

        private void _allowanceFixedHoursDropDownCalculator_Validating(object sender, CancelEventArgs e)
        {
            // Does nothing while the facade is unset or the calculator is read-only. e.Cancel is
            // never set, so focus can leave with an invalid entry; the error text then blocks
            // Save.
            if (ActivityFacade != null && !_allowanceFixedHoursDropDownCalculator.ReadOnly)
            {
                decimal? fixedHours = GetFixedHours();
                if (fixedHours != null)
                {
                    // Values above the calculator's MaxValue reset the control to 0, and 0 is
                    // the value rounded and stored below.
                    if (fixedHours.Value > _allowanceFixedHoursDropDownCalculator.MaxValue)
                    {
                        _allowanceFixedHoursDropDownCalculator.Value = 0d;
                        fixedHours = 0m;
                    }
                    // Rounds to two places, with halves going away from zero. Example: 7.125
                    // becomes 7.13.
                    fixedHours = Math.Round(fixedHours.Value, 2, MidpointRounding.AwayFromZero);
                    _errorProvider.SetError(_allowanceFixedHoursDropDownCalculator, String.Empty);

                    DataTable dataTable = ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Month"];
                    // An empty table gets its first, open-ended row, which takes its allowance
                    // from the calculator.
                    // Select leaves out the rows marked Deleted.
                    DataRow[] liveRows = dataTable.Select();
                    if (liveRows.Length == 0)
                    {
                        MaybeAddOpenEndedRow();
                    }
                    else
                    {
                        DataRow firstRow = liveRows[0];

                        // fixedHours is compared against the boxed cell value, so a DBNull cell
                        // never matches and is overwritten. The row is written and its edit
                        // committed only when the value differs.
                        if (!fixedHours.Equals(firstRow[AccruableBenefitAllowanceByMonthEntity.Allowance]))
                        {
                            firstRow[AccruableBenefitAllowanceByMonthEntity.Allowance] = fixedHours;
                            firstRow.EndEdit();
                        }
                    }
                }
                else
                {
                    _errorProvider.SetError(_allowanceFixedHoursDropDownCalculator,
                        SetupStrings.AccruableBenefitsSetupScreen_InvalidNumberError);
                }
            }
        }

        /// <summary>
        /// Lets DisplayErrorForm be queued through BeginInvoke.
        /// </summary>
        private delegate void ShowError();

        private void Control_ValueChanged(object sender, EventArgs e)
        {
            // Mirrors the facade's dirty state after either carryover value changes.
            SetDirty(ActivityFacade.IsDirty);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Skipped in the designer, where no data is bound.
            if (!ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this))
            {
                var form = FindForm();
                if (form != null)
                {
                    form.CancelButton = _cancelButton;
                    form.AcceptButton = _okButton;
                }
                // Queued so the error dialog opens after loading finishes and the screen is shown,
                // not during OnLoad.
                BeginInvoke(new ShowError(DisplayErrorForm));
            }
        }

        public override void PerformTranslation()
        {
            _statusLevelRadioButton.Text = StringFormatter.Format(SetupStrings.AccruableBenefitsSetupScreen_StatusLevelRadioButtonText,
                                                   GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EmploymentClassification).Singular,
                                                   GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EmploymentClassificationType).Singular); //Staff level/type
            _identificationHeaderLabel.Text = SetupStrings.AccruableBenefitsSetupScreen_IdentificationHeaderLabelText;
            headerLabel1.Text = SetupStrings.AccruableBenefitsSetupScreen_AllowanceHeaderLabelText;
            _fixedHoursRadioButton.Text = FixedButtonText;   //Fixed hours
            _emplomentBasedRadioButton.Text = SetupStrings.AccruableBenefitsSetupScreen_BasedOnRadioButtonText;  //Based on months at service
            _employmentMonthAllowancebutton.Text = Strings.Ellipsis;
            _staffLevelAllowancebutton.Text = Strings.Ellipsis;
            headerLabel2.Text = SetupStrings.AccruableBenefitsSetupScreen_CarryoverHeaderLabelText;
            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;
            base.PerformTranslation();

            // Run after every caption has changed, since new text can change the benefit control's
            // preferred width.
            UpdateMinimumWidth();
        }

        private void UpdateMinimumWidth()
        {
            // Example: a preferred width of 400 gives 408.
            int benefitControlWidth = _benefitControl.TableLayoutPreferredWidth + 8; // margin included

            // Only ever grows the minimum width. Math.Max keeps any larger width already set, and
            // the height is unchanged.
            MinimumSize = new Size(Math.Max(benefitControlWidth, MinimumSize.Width), MinimumSize.Height);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // Queued with BeginInvoke, so the width is read after the current ValueChanged
            // handling completes.
            _benefitControl.ValueChanged += (sender, e) => BeginInvoke(new Action(UpdateMinimumWidth));
        }

        [Category("Action")]
        public event CancelEventHandler Saving;

        [Category("Action")]
        public event CancelEventHandler Undoing;

        /// <summary>
        /// Checks run in this order: shown errors, the mode's row counts, the dirty state, clearing
        /// data for the fixed mode, validation, then Saving. A clean screen returns true without
        /// validating or raising Saving.
        /// </summary>
        internal bool Save()
        {
            if (_errorProvider.GetError(_allowanceFixedHoursDropDownCalculator).Length > 0 || _allowanceControl.HasErrors)
            {
                return false;
            }

            // The open-ended row alone does not count as a months table. Example: a lone row
            // 0–MaxValue fails, while 0–11 plus 12–MaxValue passes.
            if (_emplomentBasedRadioButton.Checked && ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Month"].Select().Length <= 1)
            {
                MessageBox.Show(FindForm(), SetupStrings.AccruableBenefitsSetupScreen_EnterMonthsOfEmploymentAllowancesErrorPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (_statusLevelRadioButton.Checked && ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Staff_Level"].Select().Length == 0)
            {
                string prompt = StringFormatter.Format(
                    SetupStrings.AccruableBenefitsSetupScreen_EnterStaffTypeAllowancesErrorPrompt,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EmploymentClassification).Singular,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EmploymentClassificationType).Singular);
                MessageBox.Show(FindForm(), prompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (!IsDirty)
            {
                return true;
            }

            if (_fixedHoursRadioButton.Checked)
            {
                // If an allowance was carefully crafted with the GUI, and then the "fixed hours" radio button
                // is subsequently used, delete the existing allowance data
                if (ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Month"].Rows.Count > 1
                    || ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Staff_Level"].Rows.Count >= 1)
                {
                    DeleteTableRows(ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Month"]);
                    DeleteTableRows(ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Staff_Level"]);
                    MaybeAddOpenEndedRow();
                }
            }

            EndCurrentEdit();
            DataSetTools.ClearErrors(ActivityFacade);

            var dataService = ServiceManager.CurrentDataService;
            // Combined with &= rather than &&, so all three validations run and each can mark its
            // own errors.
            bool result = new Benefit(ActivityFacade, dataService).DataValidation();

            result &= new AccruableBenefit(ActivityFacade, dataService).DataValidation();

            result &= new AccruableBenefitAllowanceByMonth(ActivityFacade, dataService).DataValidation();

            if (!result)
            {
                _allowanceControl.SetMaximumCarryoverError(ActivityFacade.Tables["Benefit"]);

                var allowanceByMonth = ActivityFacade.Tables["Accruable_Benefit_Allowance_By_Month"];
                if (allowanceByMonth.HasErrors)
                {
                    // The error text of row 0 of the by-month table is shown on the calculator,
                    // because that row carries the fixed amount.
                    var myFirstErroredMonthRow = allowanceByMonth.Rows[0];
                    _errorProvider.SetError(_allowanceFixedHoursDropDownCalculator,
                        myFirstErroredMonthRow.GetColumnError(AccruableBenefitAllowanceByMonthEntity.Allowance));
                }

                _errorProvider.CheckForErrors(this);
            }

            CancelEventArgs e = new CancelEventArgs(false);
            if (!ActivityFacade.HasErrors && Saving != null)
            {
                Saving(this, e);
            }

            // Fails when the facade has errors or when a Saving handler cancelled.
            return !ActivityFacade.HasErrors && !e.Cancel;
        }

        internal bool Undo()
        {
            // A clean screen returns true without raising Undoing.
            if (IsDirty)
            {
                CancelEventArgs e = new CancelEventArgs(false);
                if (Undoing != null)
                {
                    Undoing(this, e);
                }

                if (!e.Cancel)
                {
                    // Reverts the facade, then refreshes the carryover error display and clears
                    // the dirty flag so the screen matches the reverted data.
                    ActivityFacade.Undo();
                    _allowanceControl.SetMaximumCarryoverError(ActivityFacade.Tables["Benefit"]);
                    SetDirty(false);
                }

                return !e.Cancel;
            }

            return true;
        }
        #endregion

        #region Component Designer generated code

        private IContainer components;
        private CaptionHeaderLabel _identificationHeaderLabel;
        /// <summary>
        /// Shows the fixed amount, which lives in the first live by-month row.
        /// </summary>
        private SmartCalculatorDropDown _allowanceFixedHoursDropDownCalculator;
        private Button _okButton;
        private Button _staffLevelAllowancebutton;
        private Button _cancelButton;
        private Button _employmentMonthAllowancebutton;
        private CaptionUltraCheckEditor _statusLevelRadioButton;
        private CaptionHeaderLabel headerLabel1;
        private BenefitRecurrenceControl _benefitControl;
        private CaptionHeaderLabel headerLabel2;
        private CaptionUltraCheckEditor _emplomentBasedRadioButton;
        private CaptionUltraCheckEditor _fixedHoursRadioButton;
        /// <summary>
        /// Save refuses while this provider shows any error text on the calculator.
        /// </summary>
        private PracticeErrorProvider _errorProvider;
        private AllowanceCarryoverControl _allowanceControl;
        private TableLayoutPanel _tableLayoutPanelAccrubleBenefits;
        private FlowLayoutPanel flowLayoutPanel1;

        /// <summary>
        /// Disposes the designer container when one is present, then lets the base class release
        /// the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays the controls out in a 7-column, 9-row table with the OK and Cancel buttons docked
        /// at the bottom. The fixed mode starts checked, and both dialog buttons start disabled
        /// until OnAllowanceCheckedChanged runs.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this._identificationHeaderLabel = new CaptionHeaderLabel();
            this._okButton = new Button();
            this._staffLevelAllowancebutton = new Button();
            this._cancelButton = new Button();
            this._employmentMonthAllowancebutton = new Button();
            this._statusLevelRadioButton = new CaptionUltraCheckEditor();
            this.headerLabel1 = new CaptionHeaderLabel();
            this.headerLabel2 = new CaptionHeaderLabel();
            this._allowanceFixedHoursDropDownCalculator = new SmartCalculatorDropDown();
            this._fixedHoursRadioButton = new CaptionUltraCheckEditor();
            this._emplomentBasedRadioButton = new CaptionUltraCheckEditor();
            this._errorProvider = new PracticeErrorProvider();
            this._tableLayoutPanelAccrubleBenefits = new TableLayoutPanel();
            this._allowanceControl = new AllowanceCarryoverControl();
            this._benefitControl = new BenefitRecurrenceControl();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            ((ISupportInitialize)(this._statusLevelRadioButton)).BeginInit();
            ((ISupportInitialize)(this._allowanceFixedHoursDropDownCalculator)).BeginInit();
            ((ISupportInitialize)(this._fixedHoursRadioButton)).BeginInit();
            ((ISupportInitialize)(this._emplomentBasedRadioButton)).BeginInit();
            ((ISupportInitialize)(this._errorProvider)).BeginInit();
            this._tableLayoutPanelAccrubleBenefits.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _identificationHeaderLabel
            // 
            this._tableLayoutPanelAccrubleBenefits.SetColumnSpan(this._identificationHeaderLabel, 7);
            this._identificationHeaderLabel.Dock = DockStyle.Fill;
            this._identificationHeaderLabel.Location = new Point(3, 0);
            this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
            this._identificationHeaderLabel.Size = new Size(369, 28);
            this._identificationHeaderLabel.TabIndex = 32;
            // 
            // _okButton
            // 
            this._okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._okButton.Location = new Point(211, 3);
            this._okButton.MinimumSize = new Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new Size(75, 23);
            this._okButton.TabIndex = 9;
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new EventHandler(this._okButton_Click);
            // 
            // _staffLevelAllowancebutton
            // 
            this._staffLevelAllowancebutton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._staffLevelAllowancebutton.Enabled = false;
            this._staffLevelAllowancebutton.Location = new Point(238, 172);
            this._staffLevelAllowancebutton.Name = "_staffLevelAllowancebutton";
            this._staffLevelAllowancebutton.Size = new Size(22, 22);
            this._staffLevelAllowancebutton.TabIndex = 7;
            this._staffLevelAllowancebutton.UseVisualStyleBackColor = true;
            this._staffLevelAllowancebutton.Click += new EventHandler(this._staffLevelAllowancebutton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Location = new Point(292, 3);
            this._cancelButton.MinimumSize = new Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new Size(75, 23);
            this._cancelButton.TabIndex = 10;
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new EventHandler(this._cancelButton_Click);
            // 
            // _employmentMonthAllowancebutton
            // 
            this._employmentMonthAllowancebutton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._employmentMonthAllowancebutton.Enabled = false;
            this._employmentMonthAllowancebutton.Location = new Point(238, 144);
            this._employmentMonthAllowancebutton.Name = "_employmentMonthAllowancebutton";
            this._employmentMonthAllowancebutton.Size = new Size(22, 22);
            this._employmentMonthAllowancebutton.TabIndex = 5;
            this._employmentMonthAllowancebutton.UseVisualStyleBackColor = true;
            this._employmentMonthAllowancebutton.Click += new EventHandler(this._employmentMonthAllowancebutton_Click);
            // 
            // _statusLevelRadioButton
            // 
            this._statusLevelRadioButton.AddColon = true;
            this._statusLevelRadioButton.AutoSize = true;
            this._statusLevelRadioButton.Dock = DockStyle.Fill;
            this._statusLevelRadioButton.Location = new Point(16, 172);
            this._statusLevelRadioButton.Margin = new Padding(8, 3, 3, 3);
            this._statusLevelRadioButton.Name = "_statusLevelRadioButton";
            this._statusLevelRadioButton.Size = new Size(178, 22);
            this._statusLevelRadioButton.TabIndex = 6;
            // 
            // headerLabel1
            // 
            this._tableLayoutPanelAccrubleBenefits.SetColumnSpan(this.headerLabel1, 7);
            this.headerLabel1.Dock = DockStyle.Fill;
            this.headerLabel1.Location = new Point(3, 85);
            this.headerLabel1.Name = "headerLabel1";
            this.headerLabel1.Size = new Size(369, 28);
            this.headerLabel1.TabIndex = 33;
            // 
            // headerLabel2
            // 
            this._tableLayoutPanelAccrubleBenefits.SetColumnSpan(this.headerLabel2, 7);
            this.headerLabel2.Dock = DockStyle.Fill;
            this.headerLabel2.Location = new Point(3, 197);
            this.headerLabel2.Name = "headerLabel2";
            this.headerLabel2.Size = new Size(369, 28);
            this.headerLabel2.TabIndex = 35;
            // 
            // _allowanceFixedHoursDropDownCalculator
            // 
            appearance1.TextHAlignAsString = "Right";
            this._allowanceFixedHoursDropDownCalculator.Appearance = appearance1;
            this._allowanceFixedHoursDropDownCalculator.CalculatorDropDownStyle = CalculatorDropDownStyle.DropDownList;
            this._allowanceFixedHoursDropDownCalculator.CalculatorShowMemoryButtons = false;
            this._allowanceFixedHoursDropDownCalculator.Dock = DockStyle.Fill;
            this._allowanceFixedHoursDropDownCalculator.ImpliedDecimal = ImpliedDecimalType.None;
            this._allowanceFixedHoursDropDownCalculator.Location = new Point(200, 116);
            this._allowanceFixedHoursDropDownCalculator.Name = "_allowanceFixedHoursDropDownCalculator";
            this._allowanceFixedHoursDropDownCalculator.Size = new Size(60, 21);
            this._allowanceFixedHoursDropDownCalculator.TabIndex = 3;
            this._allowanceFixedHoursDropDownCalculator.Validating += new CancelEventHandler(this._allowanceFixedHoursDropDownCalculator_Validating);
            // 
            // _fixedHoursRadioButton
            // 
            this._fixedHoursRadioButton.AddColon = true;
            this._fixedHoursRadioButton.AutoSize = true;
            this._fixedHoursRadioButton.Checked = true;
            this._fixedHoursRadioButton.CheckState = CheckState.Checked;
            this._fixedHoursRadioButton.Dock = DockStyle.Fill;
            this._fixedHoursRadioButton.Location = new Point(16, 116);
            this._fixedHoursRadioButton.Margin = new Padding(8, 3, 3, 3);
            this._fixedHoursRadioButton.Name = "_fixedHoursRadioButton";
            this._fixedHoursRadioButton.Size = new Size(178, 22);
            this._fixedHoursRadioButton.TabIndex = 2;
            // 
            // _emplomentBasedRadioButton
            // 
            this._emplomentBasedRadioButton.AddColon = true;
            this._emplomentBasedRadioButton.AutoSize = true;
            this._emplomentBasedRadioButton.Dock = DockStyle.Fill;
            this._emplomentBasedRadioButton.Location = new Point(16, 144);
            this._emplomentBasedRadioButton.Margin = new Padding(8, 3, 3, 3);
            this._emplomentBasedRadioButton.Name = "_emplomentBasedRadioButton";
            this._emplomentBasedRadioButton.Size = new Size(178, 22);
            this._emplomentBasedRadioButton.TabIndex = 4;
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _tableLayoutPanelAccrubleBenefits
            // 
            this._tableLayoutPanelAccrubleBenefits.ColumnCount = 7;
            this._tableLayoutPanelAccrubleBenefits.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            this._tableLayoutPanelAccrubleBenefits.ColumnStyles.Add(new ColumnStyle());
            this._tableLayoutPanelAccrubleBenefits.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 66F));
            this._tableLayoutPanelAccrubleBenefits.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this._tableLayoutPanelAccrubleBenefits.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
            this._tableLayoutPanelAccrubleBenefits.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
            this._tableLayoutPanelAccrubleBenefits.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            this._tableLayoutPanelAccrubleBenefits.Controls.Add(this._statusLevelRadioButton, 1, 5);
            this._tableLayoutPanelAccrubleBenefits.Controls.Add(this._allowanceControl, 1, 7);
            this._tableLayoutPanelAccrubleBenefits.Controls.Add(this._emplomentBasedRadioButton, 1, 4);
            this._tableLayoutPanelAccrubleBenefits.Controls.Add(this.headerLabel2, 0, 6);
            this._tableLayoutPanelAccrubleBenefits.Controls.Add(this._fixedHoursRadioButton, 1, 3);
            this._tableLayoutPanelAccrubleBenefits.Controls.Add(this._identificationHeaderLabel, 0, 0);
            this._tableLayoutPanelAccrubleBenefits.Controls.Add(this._benefitControl, 0, 1);
            this._tableLayoutPanelAccrubleBenefits.Controls.Add(this.headerLabel1, 0, 2);
            this._tableLayoutPanelAccrubleBenefits.Controls.Add(this._allowanceFixedHoursDropDownCalculator, 2, 3);
            this._tableLayoutPanelAccrubleBenefits.Controls.Add(this._employmentMonthAllowancebutton, 2, 4);
            this._tableLayoutPanelAccrubleBenefits.Controls.Add(this._staffLevelAllowancebutton, 2, 5);
            this._tableLayoutPanelAccrubleBenefits.Dock = DockStyle.Fill;
            this._tableLayoutPanelAccrubleBenefits.Location = new Point(0, 0);
            this._tableLayoutPanelAccrubleBenefits.Name = "_tableLayoutPanelAccrubleBenefits";
            this._tableLayoutPanelAccrubleBenefits.RowCount = 9;
            this._tableLayoutPanelAccrubleBenefits.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelAccrubleBenefits.RowStyles.Add(new RowStyle());
            this._tableLayoutPanelAccrubleBenefits.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelAccrubleBenefits.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelAccrubleBenefits.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelAccrubleBenefits.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelAccrubleBenefits.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelAccrubleBenefits.RowStyles.Add(new RowStyle());
            this._tableLayoutPanelAccrubleBenefits.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this._tableLayoutPanelAccrubleBenefits.Size = new Size(375, 317);
            this._tableLayoutPanelAccrubleBenefits.TabIndex = 36;
            // 
            // _allowanceControl
            // 
            this._tableLayoutPanelAccrubleBenefits.SetColumnSpan(this._allowanceControl, 5);
            this._allowanceControl.Dock = DockStyle.Fill;
            this._allowanceControl.Location = new Point(11, 228);
            this._allowanceControl.Name = "_allowanceControl";
            this._allowanceControl.ReadOnly = false;
            this._allowanceControl.Size = new Size(353, 56);
            this._allowanceControl.TabIndex = 8;
            this._allowanceControl.UseMaximumCarryoverChanged += new EventHandler(this.Control_ValueChanged);
            this._allowanceControl.MaximumCarryoverChanged += new EventHandler(this.Control_ValueChanged);
            // 
            // _benefitControl
            // 
            this._benefitControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._tableLayoutPanelAccrubleBenefits.SetColumnSpan(this._benefitControl, 7);
            this._benefitControl.Location = new Point(3, 31);
            this._benefitControl.Name = "_benefitControl";
            this._benefitControl.ReadOnly = false;
            this._benefitControl.Size = new Size(369, 51);
            this._benefitControl.TabIndex = 1;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this._cancelButton);
            this.flowLayoutPanel1.Controls.Add(this._okButton);
            this.flowLayoutPanel1.Dock = DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new Point(0, 288);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new Padding(0, 0, 5, 0);
            this.flowLayoutPanel1.Size = new Size(375, 29);
            this.flowLayoutPanel1.TabIndex = 37;
            // 
            // AccruableBenefitsSetupScreen
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this._tableLayoutPanelAccrubleBenefits);
            this.Name = "AccruableBenefitsSetupScreen";
            this.Size = new Size(375, 317);
            ((ISupportInitialize)(this._statusLevelRadioButton)).EndInit();
            ((ISupportInitialize)(this._allowanceFixedHoursDropDownCalculator)).EndInit();
            ((ISupportInitialize)(this._fixedHoursRadioButton)).EndInit();
            ((ISupportInitialize)(this._emplomentBasedRadioButton)).EndInit();
            ((ISupportInitialize)(this._errorProvider)).EndInit();
            this._tableLayoutPanelAccrubleBenefits.ResumeLayout(false);
            this._tableLayoutPanelAccrubleBenefits.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
