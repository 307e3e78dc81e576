/*
 * Runs a multi-step wizard that applies one bulk change to a set of selected staff. Assigning the
 * screen property subscribes every button and selection handler, and shows or hides each action
 * according to privileges and the staff management license. The Next and Back handlers switch on
 * the active tab key. They move the user from chooseAction to selectStaff to one action tab, and
 * they reset which buttons are enabled at each step. Finish dispatches on the active tab either to
 * a child presenter or to a local routine that writes a DataSet through the data service, and on
 * most tabs it closes the parent form when that reports success. Staff keys are always read from
 * the screen's current selection and wrapped in Expression objects for server queries.
 */
namespace TelveTro.Practice.Presentation.Setup
{
    using TelveTro.Common.Glossary;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using Common;
    using Common.Glossary;
    using Common.DataService;
    using Models;
    using MessageBox = System.Windows.Forms.MessageBox;
    using PracticeSchema;
    using Collection = System.Collections.ObjectModel.Collection<StaffTargetRangeModel>;

    /// <summary>
    /// Presenter class for the "Change Multiple Staff" wizard.
    /// </summary>
    public class EditMultipleStaffPresenter
    {
        /// <summary>
        /// Captured once at construction and used for the benefits, targets and skills paths, while
        /// the other paths read ServiceManager.CurrentDataService again at call time.
        /// </summary>
        private readonly IDataService _currentDataService;
        /// <summary>
        /// The edit-staff and benefits presenters share one StaffUpdateView. NavigateToEditStaff
        /// and the benefitSelection Next step detach whichever presenter is attached before
        /// attaching the other.
        /// </summary>
        private readonly ManageStaff.UpdateMultipleStaffPresenter _multipleUpdatePresenter = new ManageStaff.UpdateMultipleStaffPresenter();
        private readonly CopyStaffRatePresenter _copyStaffRatePresenter = new CopyStaffRatePresenter();
        /// <summary>
        /// Not readonly and null until the copy targets action is first reached in
        /// SelectStaffNextAction, which creates it and binds it to the targets screen.
        /// </summary>
        private CopyStaffTargetsPresenter _copyStaffTargetsPresenter;
        private readonly EditMultipleStaffBenefitsPresenter _editMultipleStaffBenefitsPresenter = new EditMultipleStaffBenefitsPresenter();

        public EditMultipleStaffPresenter()
        {
            _currentDataService = ServiceManager.CurrentDataService;
        }

        private EditMultipleStaffScreen _editMultipleStaffScreen;
        /// <summary>
        /// The setter must run before the wizard is used, because it is the only place where the
        /// presenter subscribes to the screen's events and sets the visibility of each action
        /// option.
        /// </summary>
        public EditMultipleStaffScreen EditMultipleStaffScreen
        {
            get => this._editMultipleStaffScreen;
            set
            {
                this._editMultipleStaffScreen = value;
                this._editMultipleStaffScreen.NextButtonClicked += this._editMultipleStaffScreen_NextButtonClicked;
                this._editMultipleStaffScreen.BackButtonClicked += this._editMultipleStaffScreen_BackButtonClicked;
                this._editMultipleStaffScreen.FinishButtonClicked += this._editMultipleStaffScreen_FinishButtonClicked;
                this._editMultipleStaffScreen.CancelButtonClicked += this._editMultipleStaffScreen_CancelButtonClicked;
                this._editMultipleStaffScreen.SecuritySelectionChanged += this._editMultipleStaffScreen_SecuritySelectionChanged;
                this._editMultipleStaffScreen.BenefitSelectionChanged += this._editMultipleStaffScreen_BenefitSelectionChanged;
                this._editMultipleStaffScreen.CopyStaffRateView.StaffSelectionChanged += this.CopyStaffRateView_StaffSelectionChanged;
                this._editMultipleStaffScreen.CopyStaffRateView.EffectDateChanged += this.CopyStaffRateView_EffectDateChanged;
                this._editMultipleStaffScreen.CopyTargetsScreen.StaffTargetView.SelectionChanged += this.StaffTargetView_SelectionChanged;
                this._editMultipleStaffScreen.EditMultipleStaffSkills.RowCountChanged += this.EditMultipleStaffSkills_RowCountChanged;

                // The security copy needs security enabled plus the edit privilege. Targets and
                // benefits need their privilege plus the staff management license. Skills need
                // only the license, and rates need only their privilege.
                var dataService = ServiceManager.CurrentDataService;
                this._editMultipleStaffScreen.CopyStaffSecurityGroupsVisible = dataService.Authorization.SecurityEnabled
                    && dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Security_Edit);
                this._editMultipleStaffScreen.CopyStaffRatesVisible = dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Rates_Edit);
                this._editMultipleStaffScreen.CopyStaffTargetsVisible = dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Targets_Edit)
                                                                       && dataService.License.IsStaffManagementEnabled;
                this._editMultipleStaffScreen.ChangeStaffBenefitsVisible = dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Benefits_Adjust)
                                                                           && dataService.License.IsStaffManagementEnabled;

                this._editMultipleStaffScreen.AddStaffSkillsVisible = dataService.License.IsStaffManagementEnabled;
            }
        }

        /// <summary>
        /// This method is called when the EMS skill row counts changes
        /// </summary>
        /// <param name="sender">The object sender</param>
        /// <param name="e">The event arguments</param>
        private void EditMultipleStaffSkills_RowCountChanged(object sender, EventArgs e)
        {
            // Finish stays disabled until at least one skill-area rating row is selected, so zero
            // rows means no finish.
            this._editMultipleStaffScreen.FinishButtonEnabled = this._editMultipleStaffScreen.EditMultipleStaffSkills.SelectedSkillAreaRatings().Count > 0;
        }

        /// <summary>
        /// This method is called when the EMS benefit selection changes
        /// </summary>
        /// <param name="sender">The object sender</param>
        /// <param name="e">The event arguments</param>
        private void _editMultipleStaffScreen_BenefitSelectionChanged(object sender, EventArgs e)
        {
            // The benefit tab drives Next rather than Finish, because benefits continue to the
            // editStaff grid before they can be applied.
            this._editMultipleStaffScreen.NextButtonEnabled = this._editMultipleStaffScreen.BenefitSelectionCount > 0;
        }

        /// <summary>
        /// This method is called when the targets count changes
        /// </summary>
        /// <param name="sender">The object sender</param>
        /// <param name="e">The event arguments</param>
        private void StaffTargetView_SelectionChanged(object sender, EventArgs e)
        {
            // Finish is enabled only while at least one target range is selected in the
            // copy-targets view.
            this._editMultipleStaffScreen.FinishButtonEnabled = this._editMultipleStaffScreen.CopyTargetsScreen.StaffTargetView.SelectedTargetRanges.Count > 0;
        }

        /// <summary>
        /// This method is called when the EMS security selection changes
        /// </summary>
        /// <param name="sender">The object sender</param>
        /// <param name="e">The event arguments</param>
        private void _editMultipleStaffScreen_SecuritySelectionChanged(object sender, EventArgs e)
        {
            // Finish requires at least one security group to be selected, since the copy replaces
            // each staff member's groups with exactly this set.
            this._editMultipleStaffScreen.FinishButtonEnabled = this._editMultipleStaffScreen.SecurityGroupSelectionCount > 0;
        }

        /// <summary>
        /// This method is called when the effective date changes
        /// </summary>
        /// <param name="sender">The object sender</param>
        /// <param name="e">The event arguments</param>
        private void CopyStaffRateView_EffectDateChanged(object sender, EventArgs e)
        {
            // This handler and the staff-selection handler compute the same condition, so Finish
            // needs both a source staff and an effective date no matter which one changed last.
            this._editMultipleStaffScreen.FinishButtonEnabled = this._editMultipleStaffScreen.CopyStaffRateView.StaffKey != null
                                                                && this._editMultipleStaffScreen.CopyStaffRateView.EffectiveDate != null;
        }

        /// <summary>
        /// This method is called when stafff selection changes
        /// </summary>
        /// <param name="sender">The object sender</param>
        /// <param name="e">The event arguments</param>
        private void CopyStaffRateView_StaffSelectionChanged(object sender, EventArgs e)
        {
            this._editMultipleStaffScreen.FinishButtonEnabled = this._editMultipleStaffScreen.CopyStaffRateView.StaffKey != null
                                                                && this._editMultipleStaffScreen.CopyStaffRateView.EffectiveDate != null;
        }

        /// <summary>
        /// This method is called when the EMS cancel is clicked
        /// </summary>
        /// <param name="sender">The object sender</param>
        /// <param name="e">The event arguments</param>
        private void _editMultipleStaffScreen_CancelButtonClicked(object sender, EventArgs e)
        {
            // Cancel closes the hosting form only when the screen has one; otherwise the click has
            // no effect.
            if (this.EditMultipleStaffScreen.ParentForm != null)
            {
                this._editMultipleStaffScreen.ParentForm.Close();
            }
        }

        /// <summary>
        /// This method is called when the EMS finish is clicked
        /// </summary>
        /// <param name="sender">The object sender</param>
        /// <param name="e">The event arguments</param>
        private void _editMultipleStaffScreen_FinishButtonClicked(object sender, EventArgs e)
        {
            // Finish dispatches on the tab the user is on, and each action tab maps to its own
            // update routine.
            switch (this.EditMultipleStaffScreen.ActiveTabKey)
            {
                case "editStaff":
                    // The editStaff tab serves both the edit-staff and the change-benefits
                    // actions. EditStaffChecked is tested first, the same priority
                    // SelectStaffNextAction uses, and this tab does not close the form afterwards.
                    if (this.EditMultipleStaffScreen.EditStaffChecked)
                    {
                        this._multipleUpdatePresenter.ProcessUpdates();
                    }
                    else if (this.EditMultipleStaffScreen.ChangeStaffBenefitsChecked)
                    {
                        this._editMultipleStaffBenefitsPresenter.ProcessUpdates();
                    }

                    break;

                case "selectRateTable":
                    // The form is closed only when the rate presenter reports success, so on
                    // failure the user stays on the tab.
                    if (this._copyStaffRatePresenter.ProcessUpdates())
                    {
                        if (this._editMultipleStaffScreen.ParentForm != null)
                        {
                            this._editMultipleStaffScreen.ParentForm.Close();
                        }
                    }

                    break;

                case "securitySelection":
                    // CopySecurityGroups shows its own error message and returns false on the
                    // first failing row, which keeps the wizard open.
                    if (this.CopySecurityGroups())
                    {
                        if (this._editMultipleStaffScreen.ParentForm != null)
                        {
                            this._editMultipleStaffScreen.ParentForm.Close();
                        }
                    }

                    break;

                case "copyTargets":
                    if (this.CopyStaffTargets())
                    {
                        if (this.EditMultipleStaffScreen.ParentForm != null)
                        {
                            this._editMultipleStaffScreen.ParentForm.Close();
                        }
                    }

                    break;

                case "addStaffSkillAreas":
                    // The skills control serves as the owner window for the duplicate-selection
                    // message box shown inside AddStaffSkillAreas.
                    if (AddStaffSkillAreas(this._editMultipleStaffScreen.EditMultipleStaffSkills, this._editMultipleStaffScreen.StaffKeySelection,
                        this._editMultipleStaffScreen.EditMultipleStaffSkills.SelectedSkillAreaRatings(), this._currentDataService))
                    {
                        if (this._editMultipleStaffScreen.ParentForm != null)
                        {
                            this._editMultipleStaffScreen.ParentForm.Close();
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// This method is called when the EMS back is clicked
        /// </summary>
        /// <param name="sender">The object sender</param>
        /// <param name="e">The event arguments</param>
        private void _editMultipleStaffScreen_BackButtonClicked(object sender, EventArgs e)
        {
            // Back is keyed on the current tab, and each case restores the button states that the
            // previous step expects.
            switch (this.EditMultipleStaffScreen.ActiveTabKey)
            {
                // chooseAction has no previous tab, so only the Next and Finish states are reset.
                case "chooseAction":
                    _editMultipleStaffScreen.NextButtonEnabled = true;
                    _editMultipleStaffScreen.FinishButtonEnabled = false;
                    break;

                case "selectStaff":
                    _editMultipleStaffScreen.SetActiveTab("chooseAction");
                    _editMultipleStaffScreen.BackButtonEnabled = false;
                    _editMultipleStaffScreen.NextButtonEnabled = true;
                    break;

                case "editStaff":
                    // editStaff is reached through benefitSelection for the benefits action but
                    // directly from selectStaff for the edit action, so Back returns to whichever
                    // tab led here.
                    if (this.EditMultipleStaffScreen.ChangeStaffBenefitsChecked)
                    {
                        _editMultipleStaffScreen.SetActiveTab("benefitSelection");
                        _editMultipleStaffScreen.BackButtonEnabled = true;
                        this._editMultipleStaffScreen.NextButtonEnabled = this._editMultipleStaffScreen.BenefitSelectionCount > 0;
                        _editMultipleStaffScreen.FinishButtonEnabled = false;
                    }
                    else
                    {
                        _editMultipleStaffScreen.SetActiveTab("selectStaff");
                        _editMultipleStaffScreen.BackButtonEnabled = true;
                        _editMultipleStaffScreen.NextButtonEnabled = _editMultipleStaffScreen.StaffSelectionCount > 0;
                        _editMultipleStaffScreen.FinishButtonEnabled = false;
                    }

                    break;
                // Every single-step action tab returns to staff selection, where Next is
                // re-enabled only if at least one staff member is still selected.
                case "selectRateTable":
                case "securitySelection":
                case "benefitSelection":
                case "copyTargets":
                case "addStaffSkillAreas":
                    _editMultipleStaffScreen.SetActiveTab("selectStaff");
                    _editMultipleStaffScreen.BackButtonEnabled = true;
                    _editMultipleStaffScreen.NextButtonEnabled = _editMultipleStaffScreen.StaffSelectionCount > 0;
                    _editMultipleStaffScreen.FinishButtonEnabled = false;
                    break;
            }
        }

        /// <summary>
        /// This method is called when the EMS next is clicked
        /// </summary>
        /// <param name="sender">The object sender</param>
        /// <param name="e">The event arguments</param>
        private void _editMultipleStaffScreen_NextButtonClicked(object sender, EventArgs e)
        {
            // Next moves forward from the tab that is active. Action tabs other than
            // benefitSelection are final and use Finish instead.
            switch (this.EditMultipleStaffScreen.ActiveTabKey)
            {
                case "chooseAction":
                    // The wizard advances only when some action option is checked. With nothing
                    // checked it stays on chooseAction, but Back is still enabled below.
                    if (_editMultipleStaffScreen.EditStaffChecked || _editMultipleStaffScreen.CopyStaffRatesChecked || _editMultipleStaffScreen.CopyStaffSecurityGroupsChecked || _editMultipleStaffScreen.CopyStaffTargetsChecked
                        || _editMultipleStaffScreen.ChangeStaffBenefitsChecked || _editMultipleStaffScreen.AddStaffSkills)
                    {
                        this._editMultipleStaffScreen.SetActiveTab("selectStaff");
                        this._editMultipleStaffScreen.NextButtonEnabled = this._editMultipleStaffScreen.StaffSelectionCount > 0;
                    }

                    _editMultipleStaffScreen.BackButtonEnabled = true;

                    break;

                case "selectStaff":
                    this.SelectStaffNextAction();
                    break;

                case "benefitSelection":
                    // Both arrays are sized from the selection counts and then filled by
                    // enumeration, so each count must match the number of keys its selection
                    // yields.
                    var staffKeys = new Expression[this._editMultipleStaffScreen.StaffSelectionCount];
                    var benefitKeys = new Expression[this._editMultipleStaffScreen.BenefitSelectionCount];
                    var index = 0;
                    foreach (var staffKey in this._editMultipleStaffScreen.StaffKeySelection)
                    {
                        staffKeys[index++] = new Expression(staffKey);
                    }

                    index = 0;
                    foreach (var benefitKey in this._editMultipleStaffScreen.BenefitKeySelection)
                    {
                        benefitKeys[index++] = new Expression(benefitKey);
                    }

                    // Detaching the edit-staff presenter first keeps it from remaining bound to
                    // the shared view once the benefits presenter takes over.
                    if (this._multipleUpdatePresenter.View != null)
                    {
                        this._multipleUpdatePresenter.View = null;
                    }

                    this._editMultipleStaffScreen.StaffUpdateView.Presenter = this._editMultipleStaffBenefitsPresenter;
                    this._editMultipleStaffBenefitsPresenter.View = this._editMultipleStaffScreen.StaffUpdateView;
                    // Loads benefit data for the selected staff against the selected benefits. The
                    // editStaff grid then shows it, and Finish applies it through the benefits
                    // presenter.
                    this._editMultipleStaffBenefitsPresenter.DataSource = EditMultipleStaffBenefitsPresenter.LoadStaffBenefitData(staffKeys, benefitKeys, this._currentDataService);

                    this._editMultipleStaffScreen.SetActiveTab("editStaff");
                    this._editMultipleStaffScreen.NextButtonEnabled = false;
                    this._editMultipleStaffScreen.FinishButtonEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// Perform Change Multiple Staff next action
        /// </summary>
        private void SelectStaffNextAction()
        {
            // Loads the selected Staff rows into a DataSet, then opens the first checked action in
            // the fixed order edit, rates, security, targets, benefits, skills. Only the edit and
            // rates branches use the loaded rows.
            var staffKeys = new Expression[this._editMultipleStaffScreen.StaffSelectionCount];
            var index = 0;
            foreach (var staffKey in this._editMultipleStaffScreen.StaffKeySelection)
            {
                staffKeys[index++] = new Expression(staffKey);
            }

            // The schema is filled before the merge so that the query result lands in a "Staff"
            // table with the entity's columns, which is the table the navigate methods read.
            var dataSet = InvariantCulture.NewDataSet();
            StaffEntity.Instance.FillSchema(dataSet, false);
            dataSet.Merge(ServiceManager.CurrentDataService.QueryTable(
                "Staff",
                Entities.Staff.Restrict(Fields.StaffKey.In(staffKeys))));

            // If several options were checked, only the first in this order is carried out.
            if (this._editMultipleStaffScreen.EditStaffChecked)
            {
                this.NavigateToEditStaff(dataSet);
                this._editMultipleStaffScreen.FinishButtonEnabled = true;
                this._editMultipleStaffScreen.NextButtonEnabled = false;
            }
            else if (_editMultipleStaffScreen.CopyStaffRatesChecked)
            {
                this.NavigateToSelectRateTable(dataSet);
                // Finish state is recomputed on arrival because a staff member and a date may
                // still be set from an earlier visit to this tab.
                this._editMultipleStaffScreen.FinishButtonEnabled = this._editMultipleStaffScreen.CopyStaffRateView.StaffKey != null &&
                                                                    this._editMultipleStaffScreen.CopyStaffRateView.EffectiveDate != null;
                this._editMultipleStaffScreen.NextButtonEnabled = false;
            }
            else if (this._editMultipleStaffScreen.CopyStaffSecurityGroupsChecked)
            {
                this._editMultipleStaffScreen.SetActiveTab("securitySelection");
                this._editMultipleStaffScreen.FinishButtonEnabled = this._editMultipleStaffScreen.SecurityGroupSelectionCount > 0;
                this._editMultipleStaffScreen.NextButtonEnabled = false;
            }
            else if (this._editMultipleStaffScreen.CopyStaffTargetsChecked)
            {
                // The targets presenter is created and bound only on the first visit, and later
                // visits reuse it.
                if (this._copyStaffTargetsPresenter == null)
                {
                    this._copyStaffTargetsPresenter = new CopyStaffTargetsPresenter();
                    _copyStaffTargetsPresenter.CopyStaffRateView = this._editMultipleStaffScreen.CopyTargetsScreen;
                }

                this._editMultipleStaffScreen.SetActiveTab("copyTargets");
                this._editMultipleStaffScreen.NextButtonEnabled = false;
                this._editMultipleStaffScreen.FinishButtonEnabled = this._editMultipleStaffScreen.CopyTargetsScreen.StaffTargetView.SelectedTargetRanges.Count > 0;
            }
            else if (this._editMultipleStaffScreen.ChangeStaffBenefitsChecked)
            {
                // Benefits need one more step: Next on benefitSelection loads the data and moves
                // to editStaff.
                this._editMultipleStaffScreen.SetActiveTab("benefitSelection");
                this._editMultipleStaffScreen.NextButtonEnabled = this._editMultipleStaffScreen.BenefitSelectionCount > 0;
            }
            else if (this._editMultipleStaffScreen.AddStaffSkills)
            {
                this._editMultipleStaffScreen.SetActiveTab("addStaffSkillAreas");
                this._editMultipleStaffScreen.NextButtonEnabled = false;
                // A skill selection kept from an earlier visit enables Finish right away.
                this._editMultipleStaffScreen.FinishButtonEnabled = this._editMultipleStaffScreen.EditMultipleStaffSkills.SelectedSkillAreaRatings().Count > 0;
            }
        }

        /// <summary>
        /// Prepare for the Copy Staff Rates section
        /// </summary>
        /// <param name="staffData">The Staff data</param>
        private void NavigateToSelectRateTable(DataSet staffData)
        {
            // The view is rebound and the list is cleared on every visit, so returning with a
            // different staff selection replaces the rows instead of appending to them.
            this._copyStaffRatePresenter.CopyStaffRateView = this._editMultipleStaffScreen.CopyStaffRateView;
            this._copyStaffRatePresenter.DataSource.Clear();
            var dataService = ServiceManager.CurrentDataService;
            foreach (DataRow staffRow in staffData.Tables["Staff"].Rows)
            {
                this._copyStaffRatePresenter.DataSource.Add(new Models.StaffModel(staffRow, dataService));
            }

            this._editMultipleStaffScreen.SetActiveTab("selectRateTable");
        }

        /// <summary>
        /// Prepare for the Edit Staff section
        /// </summary>
        /// <param name="staffData">The Staff data</param>
        private void NavigateToEditStaff(DataSet staffData)
        {
            // Releases the benefits presenter's hold on the shared StaffUpdateView before the
            // edit-staff presenter is attached to it.
            if (this._editMultipleStaffBenefitsPresenter.View != null)
            {
                this._editMultipleStaffBenefitsPresenter.View = null;
            }

            this._editMultipleStaffScreen.StaffUpdateView.Presenter = this._multipleUpdatePresenter;
            this._multipleUpdatePresenter.View = this._editMultipleStaffScreen.StaffUpdateView;

            var dataService = ServiceManager.CurrentDataService;
            // A fresh BindingList is built on each navigation, with one StaffModel for each Staff
            // row loaded in SelectStaffNextAction.
            var bindingList = new BindingList<Models.StaffModel>();
            foreach (DataRow staffRow in staffData.Tables["Staff"].Rows)
            {
                bindingList.Add(new Models.StaffModel(staffRow, dataService));
            }

            this._multipleUpdatePresenter.Datasource = bindingList;

            this._editMultipleStaffScreen.SetActiveTab("editStaff");
        }

        /// <summary>
        /// Copies the staff security groups.
        /// </summary>
        /// <returns>
        /// True if the copy was successful.
        /// </returns>
        private bool CopySecurityGroups()
        {
            // Replaces the security group memberships of the selected staff. It loads their
            // existing rows, marks all of them for deletion, then adds one row per staff and group
            // pair, so 3 staff and 2 groups give 6 new rows in a single Update.
            var exps = new Expression[this._editMultipleStaffScreen.StaffSelectionCount];
            var index = 0;
            foreach (var staffKey in this._editMultipleStaffScreen.StaffKeySelection)
            {
                exps[index++] = new Expression(staffKey);
            }

            var dataSet = InvariantCulture.NewDataSet();
            StaffSecurityGroupEntity.Instance.FillSchema(dataSet, false);

            // Schema columns are filled before the query so that DropAllBut can limit the fetched
            // fields to exactly the columns of the target table.
            var targetTable = dataSet.Tables["Staff_Security_Group"];
            dataSet.Merge(
                ServiceManager.CurrentDataService.QueryTable(
                    "Staff_Security_Group",
                    Entities.StaffSecurityGroup.Restrict(Fields.StaffKey.In(exps))
                        .DropAllBut(FieldReference.FromDataTable(targetTable))));

            // Delete all rows that are in the target table already
            foreach (DataRow targetRow in targetTable.Select())
            {
                // Marking the loaded rows as deleted makes the later Update remove every existing
                // membership of the selected staff, including groups that are not reselected.
                targetRow.Delete();
            }

            // A group a staff member already had and that is selected again ends up as one deleted
            // row plus one added row in the same DataSet.
            foreach (var staffKey in _editMultipleStaffScreen.StaffKeySelection)
            {
                foreach (var securityGroupKey in _editMultipleStaffScreen.SecurityGroupKeySelection)
                {
                    var row = targetTable.NewRow();
                    row[StaffSecurityGroupEntity.StaffKey] = staffKey;
                    row[StaffSecurityGroupEntity.SecurityGroupKey] = securityGroupKey;
                    targetTable.Rows.Add(row);
                }
            }

            // On errors, the first row with a non-empty RowError is translated, shown with a stop
            // icon, and false is returned. If no row carries a RowError, the method returns true.
            var updateResults = ServiceManager.CurrentDataService.Update(dataSet);
            if (updateResults.HasErrors)
            {
                foreach (DataRow dataRow in updateResults.Tables["Staff_Security_Group"].Rows)
                {
                    if (dataRow.RowError.Length > 0)
                    {
                        MessageBox.Show(this._editMultipleStaffScreen.ParentForm, GlossaryTerms.Instance.Translate(dataRow.RowError), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the staff Targets.
        /// </summary>
        /// <returns>
        /// True if the copy was successful.
        /// </returns>
        private bool CopyStaffTargets()
        {
            // The static helper builds the changes from the selected ranges and the staff keys,
            // and the variable is then replaced by the DataSet that Update returns, which carries
            // the row errors.
            var updateResults =
                CopyStaffTargetsPresenter.CopyStaffTargets(
                    this._editMultipleStaffScreen.CopyTargetsScreen.StaffTargetView.SelectedTargetRanges,
                    this._editMultipleStaffScreen.StaffKeySelection,
                    this._currentDataService);

            updateResults = this._currentDataService.Update(updateResults);
            if (updateResults.HasErrors)
            {
                // All row and column errors are combined into one message by ProcessErrors, and
                // FindForm supplies the owner window for the dialog.
                MessageBox.Show(this._editMultipleStaffScreen.FindForm(), GlossaryTerms.Instance.Translate(ProcessErrors(updateResults)), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

            return !updateResults.HasErrors;
        }

        /// <summary>
        /// Performs Actual calls to the server to update staff, select existing staff, then validates selection and applies skills
        /// </summary>
        /// <param name="parentWindow">The parent window</param>
        /// <param name="targetStaffKeys">The collection of staff keys</param>
        /// <param name="selectedSkillAreaRatings">The html form selection</param>
        /// <param name="dataService">The data service</param>
        /// <returns>Whether or not the call succeeded</returns>
        private static bool AddStaffSkillAreas(IWin32Window parentWindow,
            IEnumerable targetStaffKeys,
            IList<StaffSkillRatingHelper> selectedSkillAreaRatings,
            ICommonDataService dataService)
        {
            // Duplicate area and rating pairs are rejected before any server call. The message
            // names the captions of the skill area and skill rating columns, and false keeps the
            // wizard open.
            if (FindDuplicateSkillAreaRating(selectedSkillAreaRatings))
            {
                var format = Formatter.CurrentUICulture;
                MessageBox.Show(parentWindow, StringFormatter.Format(DataServiceStrings.ErrorFormat_ColumnMustBeUniquePerOtherColumns(format),
                    DesktopEntityExtensions.GetCaption(format, "Staff_Area_Rating", StaffAreaRatingEntity.StaffSkillAreaKey),
                    DesktopEntityExtensions.GetCaption(format, "Staff_Area_Rating", StaffAreaRatingEntity.StaffSkillRatingKey)), BrandManager.GetProductName(format), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            // targetStaffKeys is enumerated here and again in the loop below, so both passes must
            // yield the same keys.
            var staffKeyExps = new List<Expression>();
            foreach (var staffKey in targetStaffKeys)
            {
                staffKeyExps.Add(new Expression(staffKey));
            }

            // This result set include all skills for all targeted staff
            var ds = InvariantCulture.NewDataSet();
            StaffAreaRatingEntity.Instance.FillSchema(ds, false);
            // Fetches every existing rating of the targeted staff, limited to the key, staff,
            // rating and area fields, so that the loop can skip pairs a staff member already
            // holds.
            ds.Merge(
                dataService.QueryTable(
                    "Staff_Area_Rating",
                    Entities.StaffAreaRating.Restrict(Fields.StaffKey.In(staffKeyExps))
                        .DropAllBut(
                            Fields.StaffAreaRatingKey,
                            Fields.StaffKey,
                            Fields.StaffSkillRatingKey,
                            Fields.StaffSkillAreaKey)));

            var skillTable = ds.Tables["Staff_Area_Rating"];

            // For each selected staff, add the selected skills, if not already there for that person
            foreach (var staffKey in targetStaffKeys)
            {
                // get the skills for each selected staff
                foreach (var skillAreaRating in selectedSkillAreaRatings)
                {
                    // See if they have this combo already
                    var rows = skillTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3} AND {4:@} = {5}",
                        StaffAreaRatingEntity.StaffKey,
                        staffKey,
                        StaffAreaRatingEntity.StaffSkillAreaKey,
                        skillAreaRating.StaffAreaKey,
                        StaffAreaRatingEntity.StaffSkillRatingKey,
                        skillAreaRating.StaffSkillKey));

                    // With 2 staff and 2 selected ratings, where the first staff already holds the
                    // first rating, 3 rows are added.
                    if (rows.Length == 0)
                    {
                        // If not, we need to add it
                        var newRow = skillTable.NewRow();
                        newRow[StaffAreaRatingEntity.StaffKey] = staffKey;
                        newRow[StaffAreaRatingEntity.StaffSkillAreaKey] = skillAreaRating.StaffAreaKey;
                        newRow[StaffAreaRatingEntity.StaffSkillRatingKey] = skillAreaRating.StaffSkillKey;
                        newRow.EndEdit();

                        skillTable.Rows.Add(newRow);
                    }
                }
            }

            // No message is shown when the update fails. The method only returns false, and the
            // caller then leaves the form open.
            var updateResults = dataService.Update(ds);
            return !updateResults.HasErrors;
        }

        /// <summary>
        /// Determines if the list contains skill area/skill combinations that are the same
        /// </summary>
        /// <param name="selectedSkillAreaRatings">The html form selection</param>
        /// <returns>True if there are duplicates, false otherwise</returns>
        private static bool FindDuplicateSkillAreaRating(IList<StaffSkillRatingHelper> selectedSkillAreaRatings)
        {
            // Compares every pair once, with j starting after i. Lists of 0 or 1 entries return
            // false without the loop, and the same area with different ratings does not count as a
            // duplicate.
            if (selectedSkillAreaRatings.Count > 1)
            {
                // Find duplicate skill@area combinations
                for (var i = 0; i < selectedSkillAreaRatings.Count; i++)
                {
                    for (var j = i + 1; j < selectedSkillAreaRatings.Count; j++)
                    {
                        // If they are the same, show validation error and leave
                        if (selectedSkillAreaRatings[j].StaffAreaKey == selectedSkillAreaRatings[i].StaffAreaKey &&
                            selectedSkillAreaRatings[j].StaffSkillKey == selectedSkillAreaRatings[i].StaffSkillKey)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gathers Update errors and formats accordingly
        /// </summary>
        /// <param name="dataSet">The DataSet changed</param>
        /// <returns>The error message string</returns>
        private static string ProcessErrors(DataSet dataSet)
        {
            // Builds one message from every table that has errors. Row errors are added once each,
            // column errors are formatted with table and column captions, and the result is
            // translated at the end.
            var processText = string.Empty;
            foreach (DataTable dataTable in dataSet.Tables)
            {
                if (dataTable.HasErrors)
                {
                    foreach (DataRow errorRow in dataTable.GetErrors())
                    {
                        string rowErrorMessage = errorRow.RowError;
                        if (!string.IsNullOrEmpty(rowErrorMessage))
                        {
                            // This is a culture-aware substring test, so a row message that
                            // already appears anywhere in the text, even inside a longer message,
                            // is skipped.
                            if (Formatter.CurrentCulture.CompareInfo.IndexOf(processText, rowErrorMessage, CompareOptions.None) < 0)
                            {
                                processText += rowErrorMessage + Environment.NewLine + Environment.NewLine;
                            }
                        }

                        // Column errors are not deduplicated, so the same column error on several
                        // rows appears once for each row.
                        foreach (var column in errorRow.GetColumnsInError())
                        {
                            string columnErrorMessage = errorRow.GetColumnError(column.ColumnName);

                            // The format receives the table caption, the column caption and the
                            // column's error text, and two line breaks separate each entry.
                            processText += StringFormatter.Format(
                                SetupStrings.EditMultipleStaffPresenter_GenericTableColumnError +
                                Environment.NewLine + Environment.NewLine,
                                DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, dataTable.TableName),
                                DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, dataTable.TableName, column.ColumnName),
                                columnErrorMessage);
                        }
                    }
                }
            }

            return GlossaryTerms.Instance.Translate(processText);
        }
    }
}
