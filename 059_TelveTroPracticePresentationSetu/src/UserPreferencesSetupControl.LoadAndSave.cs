/*
 * Loads, edits and saves one staff member's preference row through _userPreferencesSetupFacade.
 * OnLoad turns off dirty tracking, loads the row for StaffKey and creates one if none exists. It
 * then configures the grid editors and drop-downs, removes the tabs the current user has no role
 * for, and calls LoadPreferences, which fills only the tabs still present. OnSave first copies
 * entry and receipt edits into the row, then saves through the facade. If the save fails it
 * reloads the tabs, and if it succeeds it publishes the alternate-row-colour setting. The
 * scheduling tab pushes each control change back into the row through StoreNewValue handlers.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Entities=TelveTro.PracticeSchema.Entities;
using Fields=TelveTro.PracticeSchema.Fields;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class UserPreferencesSetupControl : SetupControl, ITranslator
    {
        /// <summary>
        /// Does all of its work only when ZenlelixEnvironment.InVisualStudio is false; otherwise
        /// the control keeps just what base.OnLoad sets up.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if(!ZenlelixEnvironment.InVisualStudio)
            {
                // Dirty tracking stays suspended while the default row and bindings are built, so
                // those setup writes do not count as user edits; the finally block turns it back
                // on even if a step throws.
                _userPreferencesSetupFacade.IsDirtySuspended = true;
                try
                {
                    this.SetItemTableName("User_Preference");

                    _userPreferencesSetupFacade.Initialize();

                    _userPreferencesSetupFacade.Load(this.StaffKey);

                    // Taken after Load so the binding manager points at the loaded User_Preference
                    // table rather than an empty one.
                    _userPreferencesBindingManager = BindingContext[_userPreferencesSetupFacade, "User_Preference"];
                    this.DataBindingManagers.Add(_userPreferencesBindingManager);

                    // When the staff member has no row yet, one is added and committed first, so
                    // CurrentUserPreferencesDataRowView returns the new row. StaffKey is then set
                    // and the row committed again.
                    if (_userPreferencesSetupFacade.UserPreferencesTable.Rows.Count == 0)
                    {
                        Add();
                        EndCurrentEdit();
                        DataRowView row = CurrentUserPreferencesDataRowView;
                        // Only an int key gets the template values copied into the new row; a null
                        // or non-int _staffKey leaves the row with a DBNull StaffKey and no
                        // template values.
                        if(_staffKey is int)
                        {
                            row[UserPreferenceEntity.StaffKey] = _staffKey;
                            UserPreferencesSetupFacade.CopyUserPreferenceTemplate(row.Row);
                        }
                        else
                        {
                            row[UserPreferenceEntity.StaffKey] = DBNull.Value;
                        }
                        EndCurrentEdit();
                    }

                    // Both search boxes are hosted inside _fieldDefaultAccessGrid as cell editors,
                    // show the description column as their text and list only active records.
                    _activitySearchTextBox.DescriptionMember = GRID_PREFERENCE_DEFAULT;
                    _activitySearchTextBox.FilterActiveOnly = true;
                    _activitySearchTextBox.UseDescriptionForDisplayMember = true;
                    _fieldDefaultAccessGrid.Controls.Add(_activitySearchTextBox);

                    _clientSearchTextBox.DescriptionMember = GRID_PREFERENCE_DEFAULT;
                    _clientSearchTextBox.FilterActiveOnly = true;
                    _clientSearchTextBox.UseDescriptionForDisplayMember = true;
                    _fieldDefaultAccessGrid.Controls.Add(_clientSearchTextBox);

                    DropDownListManagerBase.Instance.Configure(_engagementDropDownList, "Engagement_Template", true, null);
                    _fieldDefaultAccessGrid.Controls.Add(_engagementDropDownList);

                    DropDownListManagerBase.Instance.Configure(_receiptEntryBankDropDownList, "Bank_Account", true, null);
                    _receiptEntryPracticeAccessGrid.Controls.Add(_receiptEntryBankDropDownList);

                    // The layout handler is attached before Configure, so it is already in place
                    // for any layout initialization that Configure causes. The list is then made
                    // pick-only: no add, edit or delete, and typed text must match an item.
                    _receiptEntryTypeDropDownList.InitializeLayout += _receiptEntryTypeDropDownList_InitializeLayout;
                    DropDownListManagerBase.Instance.Configure(_receiptEntryTypeDropDownList, "Ledger_Entry_Type", true, null);
                    _receiptEntryTypeDropDownList.AllowAdd = false;
                    _receiptEntryTypeDropDownList.AllowEdit = false;
                    _receiptEntryTypeDropDownList.AllowDelete = false;
                    _receiptEntryTypeDropDownList.RequireValidEntry = true;
                    _receiptEntryPracticeAccessGrid.Controls.Add(_receiptEntryTypeDropDownList);

                    // The sheet-date and entry-date lists bind to lookup tables inside the facade,
                    // chosen by DataMember, with RequireValidEntry keeping entries to existing
                    // keys.
                    _sheetDateDefaultDropDownList.AllowPopupMenu = false;
                    _sheetDateDefaultDropDownList.AllowShrinkingList = false;
                    _sheetDateDefaultDropDownList.DisplayMember = UserPreferenceDefaultSheetDateEntity.Description;
                    _sheetDateDefaultDropDownList.ValueMember = UserPreferenceDefaultSheetDateEntity.UserPreferenceDefaultSheetDateKey;
                    _sheetDateDefaultDropDownList.DataMember = "User_Preference_Default_Sheet_Date";
                    _sheetDateDefaultDropDownList.DataSource = _userPreferencesSetupFacade;
                    _sheetDateDefaultDropDownList.RequireValidEntry = true;

                    _dateDefaultDropDownList.AllowPopupMenu = false;
                    _dateDefaultDropDownList.AllowShrinkingList = false;
                    _dateDefaultDropDownList.DisplayMember = UserPreferenceDefaultEntryDateEntity.Description;
                    _dateDefaultDropDownList.ValueMember = UserPreferenceDefaultEntryDateEntity.UserPreferenceDefaultEntryDateKey;
                    _dateDefaultDropDownList.DataMember = "User_Preference_Default_Entry_Date";
                    _dateDefaultDropDownList.DataSource = _userPreferencesSetupFacade;
                    _dateDefaultDropDownList.RequireValidEntry = true;

                    _receiptDateDropDownList.AllowPopupMenu = false;
                    _receiptDateDropDownList.AllowShrinkingList = false;
                    _receiptDateDropDownList.DisplayMember = UserPreferenceDefaultEntryDateEntity.Description;
                    _receiptDateDropDownList.ValueMember = UserPreferenceDefaultEntryDateEntity.UserPreferenceDefaultEntryDateKey;
                    // Clone copies only the schema of the entry-date table, so the receipt list
                    // offers exactly two rows. Values go in by column position: key 1 gets a
                    // receipt-specific caption and key 2 the Ledger_Entry_Date description, unlike
                    // _dateDefaultDropDownList, which shows every facade row.
                    DataTable dataTable = _userPreferencesSetupFacade.Tables["User_Preference_Default_Entry_Date"].Clone();
                    dataTable.Rows.Add(1, SetupStrings.UserPreferencesSetupControl_ReceiptDateDropDownList_ControlDateItem);
                    dataTable.Rows.Add(2, UserPreferenceDefaultEntryDate.Ledger_Entry_Date.GetEnumDescription());
                    _receiptDateDropDownList.DataSource = dataTable;
                    _receiptDateDropDownList.RequireValidEntry = true;

                    // Must run before the two lists below, which bind to tables in _billingData by
                    // name.
                    LoadBillingDropDowns();

                    _billByDropDownList.AllowPopupMenu = false;
                    _billByDropDownList.AllowShrinkingList = false;
                    _billByDropDownList.DisplayMember = "description";
                    _billByDropDownList.ValueMember = "billing_method_KEY";
                    _billByDropDownList.DataMember = BILLING_METHOD;
                    _billByDropDownList.DataSource = _billingData;
                    _billingDefaultInvoiceDateDropDownList.AllowPopupMenu = false;
                    _billingDefaultInvoiceDateDropDownList.AllowShrinkingList = false;
                    _billingDefaultInvoiceDateDropDownList.DisplayMember = "description";
                    _billingDefaultInvoiceDateDropDownList.ValueMember = "user_preference_default_invoice_date_KEY";
                    _billingDefaultInvoiceDateDropDownList.DataMember = BILLING_DEFAULT_INVOICE_DATE;
                    _billingDefaultInvoiceDateDropDownList.DataSource = _billingData;

                    _billingDefaultWipDateDropDownList.AllowPopupMenu = false;
                    _billingDefaultWipDateDropDownList.AllowShrinkingList = false;
                    _billingDefaultWipDateDropDownList.DisplayMember = UserPreferenceDefaultWipDateEntity.Description;
                    _billingDefaultWipDateDropDownList.ValueMember = UserPreferenceDefaultWipDateEntity.UserPreferenceDefaultWipDateKey;
                    // The WIP-date lookup is queried directly with only its key and description
                    // columns. Setting the key column as PrimaryKey lets rows be found by that
                    // value.
                    DataTable billingDefaultWipDates = ServiceManager.CurrentDataService.QueryTable(Entities.UserPreferenceDefaultWipDate.DropAllBut(Fields.UserPreferenceDefaultWipDateKey, Fields.Description));
                    billingDefaultWipDates.PrimaryKey = new[] { billingDefaultWipDates.Columns[UserPreferenceDefaultWipDateEntity.UserPreferenceDefaultWipDateKey] };
                    _billingDefaultWipDateDropDownList.DataSource = billingDefaultWipDates;

                    _fieldDefaultAccessGrid.BeforeExitEditMode += _fieldDefaultAccessGrid_BeforeExitEditMode;
                    _receiptEntryPracticeAccessGrid.BeforeExitEditMode += _receiptEntryPracticeAccessGrid_BeforeExitEditMode;

                    //filter tabs
                    if (!ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_UserPref_System))
                    {
                        _userPreferencesTabControl.TabPages.Remove(_systemTabPage);
                    }
                    else
                    {
                        // With the system role, the clear-prompt-history button and its label show
                        // only when the signed-in staff member is the one whose preferences are
                        // open.
                        var isCurrentAdminUser = ServiceManager.CurrentAuthorization.StaffKey.Equals(StaffKey);
                        _btnClearOptionalPromptHistory.Visible = isCurrentAdminUser;
                        _lblClearOptPromptHistory.Visible = isCurrentAdminUser;
                    }

                    if (!ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_UserPref_EnterTE))
                    {
                        _userPreferencesTabControl.TabPages.Remove(_timeExpenseEntryTabPage);
                    }

                    if (!ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_UserPref_Billing))
                    {
                        _userPreferencesTabControl.TabPages.Remove(_billingTabPage);
                    }

                    if (!ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_UserPref_Receipt))
                    {
                        _userPreferencesTabControl.TabPages.Remove(_receiptEntryTabPage);
                    }

                    // Scheduling needs both the staff-management licence and the role; missing
                    // either removes the tab.
                    if (!ServiceManager.CurrentDataService.License.IsStaffManagementEnabled || !ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_UserPref_Scheduling))
                    {
                        _userPreferencesTabControl.TabPages.Remove(_schedulingTabPage);
                    }

                    // Runs after the tab filtering because LoadPreferences loads only the tabs
                    // still contained in the tab control.
                    LoadPreferences();
                }
                finally
                {
                    _userPreferencesSetupFacade.IsDirtySuspended = false;
                }
            }
        }

        /// <summary>
        /// The two Save*Preferences calls move pending entry and receipt edits into the row first,
        /// so the facade save includes them.
        /// </summary>
        protected override bool OnSave()
        {
            SaveEntryPreferences();
            SaveReceiptEntryPreferences();

            if(!this._userPreferencesSetupFacade.Save())
            {
                // After a failed save, the visible values are reloaded from the row unless the
                // system tab is selected, and false is returned to the caller.
                if(_userPreferencesTabControl.SelectedTab != _systemTabPage)
                {
                    LoadPreferences();
                }
                return false;
            }
            else
            {
               // The cast needs a non-null bool in the row. The value is copied to the shared
               // UserPreferences instance so other code reading UseAlternateRowColor sees the
               // saved choice.
               bool alternateRowColorActive = (bool)CurrentUserPreferencesDataRowView[UserPreferenceEntity.AlternateRowColor];
               UserPreferences.Instance.UseAlternateRowColor = alternateRowColorActive;
            }

            return true;
        }

        protected override bool OnUndo()
        {
            // IsDirty is read before the facade Undo, and the dirty flag is cleared only if the
            // control was dirty, before base.OnUndo runs.
            bool wasDirty = this.IsDirty;
            this._userPreferencesSetupFacade.Undo();
            if(wasDirty)
            {
                this.SetDirty(false);
            }
            return base.OnUndo();
        }

        /// <summary>
        /// The ValueChanged handler is detached while the list is rebuilt and its value restored,
        /// so clearing and reselecting do not write back into the row.
        /// </summary>
        private void LoadStartupWindows()
        {
            _startupWindowUltraComboEditor.ValueChanged -= StartupWindowUltraComboEditor_ValueChanged;
            ValueListItemsCollection items = _startupWindowUltraComboEditor.Items;
            items.Clear();
            // Only windows flagged IsAvailable are listed, sorted by description. An empty-string
            // "no selection" item is appended last, so it stays at the bottom whatever the sort
            // gives.
            foreach (IAvailableStartupWindow startupWindow in UserPreferences.AvailableStartupWindows.Where(startupWindow => startupWindow.IsAvailable).OrderBy(startupWindow => startupWindow.Description))
            {
                items.Add(startupWindow.Key, startupWindow.Description);
            }
            items.Add(string.Empty, SetupStrings.UserPreferencesSetupControl_StartupWindowDropDownItem_NoSelection);

            _startupWindowUltraComboEditor.Value = CurrentUserPreferencesDataRowView[UserPreferenceEntity.StartupWindow];
            _startupWindowUltraComboEditor.ValueChanged += StartupWindowUltraComboEditor_ValueChanged;
        }

        private void LoadPreferences()
        {
            // _loadingPreferences stays true while the tab loaders run, and one invariant-culture
            // DataSet is shared by the time-entry and receipt loaders.
            _loadingPreferences = true;
            DataSet preferencesData = new DataSet("PreferencesData")
            {
                Locale = CultureInfo.InvariantCulture
            };
            // Each loader runs only for a tab that survived the role and licence filtering in
            // OnLoad, so removed tabs never read their columns.
            if(_userPreferencesTabControl.Contains(_systemTabPage))
            {
                LoadSystemPreferences();
            }
            if (_userPreferencesTabControl.Contains(_timeExpenseEntryTabPage))
            {
                LoadTimeEntryPreferences(preferencesData);
            }

            if (_userPreferencesTabControl.Contains(_billingTabPage))
            {
                LoadBillingPreferences();
            }

            if (_userPreferencesTabControl.Contains(_receiptEntryTabPage))
            {
                LoadReceiptEntryPreferences(preferencesData);
            }

            if(_userPreferencesTabControl.Contains(_schedulingTabPage))
            {
               LoadSchedulingPreferences();
            }

            _loadingPreferences = false;
        }

        /// <summary>
        /// Enables or disables every urgent-tab option from the UrgentTabEnabled column of the
        /// current row. The cast fails if that column holds DBNull.
        /// </summary>
        private void SetSchedulingControlsEditState()
        {
            bool isEnableUrgentTabChecked = (bool)this.CurrentUserPreferencesDataRowView[UserPreferenceEntity.UrgentTabEnabled];
            _highPriorityNotAssigned.Enabled = isEnableUrgentTabChecked;
            _highPriorityNotScheduled.Enabled = isEnableUrgentTabChecked;
            _targetPastNotAssigned.Enabled = isEnableUrgentTabChecked;
            _targetPastNotScheduled.Enabled = isEnableUrgentTabChecked;
            _pastDueCheckBox.Enabled = isEnableUrgentTabChecked;
            _dueWithInNotAssignedCheckBox.Enabled = isEnableUrgentTabChecked;
            _dueWithinNotScheduledCheckBox.Enabled = isEnableUrgentTabChecked;
            _overscheduledCheckBox.Enabled = isEnableUrgentTabChecked;
            _dueWithinNotAssignedDaysNumericUpDown.Enabled = isEnableUrgentTabChecked;
            _dueWithinNotScheduledDaysNumericUpDown.Enabled = isEnableUrgentTabChecked;
            _matchFilter1CheckBox.Enabled = isEnableUrgentTabChecked;
            _subFilterControl.Enabled = isEnableUrgentTabChecked;
        }

        private void LoadSchedulingPreferences()
        {
            // Each control below is set from the row before its handler is attached, so loading
            // the value does not call StoreNewValue.
            _enableUrgentTabCheckBox.Checked = (bool) this.CurrentUserPreferencesDataRowView[UserPreferenceEntity.UrgentTabEnabled];
            SetSchedulingControlsEditState();

            // Toggling the urgent tab stores the new flag first, then refreshes the enabled state,
            // which reads that flag back from the row.
            _enableUrgentTabCheckBox.CheckedChanged += delegate
            {
                StoreNewValue(UserPreferenceEntity.UrgentTabEnabled, _enableUrgentTabCheckBox.Checked);
                SetSchedulingControlsEditState();
            };

            _highPriorityNotAssigned.Checked = (bool)this.CurrentUserPreferencesDataRowView[UserPreferenceEntity.UrgentHighPriorityUnassigned];
            _highPriorityNotAssigned.CheckedChanged += delegate { StoreNewValue(UserPreferenceEntity.UrgentHighPriorityUnassigned, _highPriorityNotAssigned.Checked); };

            _highPriorityNotScheduled.Checked = (bool)this.CurrentUserPreferencesDataRowView[UserPreferenceEntity.UrgentHighPriorityUnscheduled];
            _highPriorityNotScheduled.CheckedChanged += delegate { StoreNewValue(UserPreferenceEntity.UrgentHighPriorityUnscheduled, _highPriorityNotScheduled.Checked); };

            _targetPastNotAssigned.Checked = (bool)this.CurrentUserPreferencesDataRowView[UserPreferenceEntity.UrgentTargetStartPastUnassigned];
            _targetPastNotAssigned.CheckedChanged += delegate { StoreNewValue(UserPreferenceEntity.UrgentTargetStartPastUnassigned, _targetPastNotAssigned.Checked); };

            _targetPastNotScheduled.Checked = (bool)this.CurrentUserPreferencesDataRowView[UserPreferenceEntity.UrgentTargetStartPastUnscheduled];
            _targetPastNotScheduled.CheckedChanged += delegate { StoreNewValue(UserPreferenceEntity.UrgentTargetStartPastUnscheduled, _targetPastNotScheduled.Checked); };

            _pastDueCheckBox.Checked = (bool)this.CurrentUserPreferencesDataRowView[UserPreferenceEntity.UrgentPastDue];
            _pastDueCheckBox.CheckedChanged += delegate { StoreNewValue(UserPreferenceEntity.UrgentPastDue, _pastDueCheckBox.Checked); };

            _dueWithInNotAssignedCheckBox.Checked = (bool)this.CurrentUserPreferencesDataRowView[UserPreferenceEntity.UrgentDueWithinUnassigned];
            _dueWithInNotAssignedCheckBox.CheckedChanged += delegate { StoreNewValue(UserPreferenceEntity.UrgentDueWithinUnassigned, _dueWithInNotAssignedCheckBox.Checked); };

            _dueWithinNotScheduledCheckBox.Checked = (bool)this.CurrentUserPreferencesDataRowView[UserPreferenceEntity.UrgentDueWithinUnscheduled];
            _dueWithinNotScheduledCheckBox.CheckedChanged += delegate { StoreNewValue(UserPreferenceEntity.UrgentDueWithinUnscheduled, _dueWithinNotScheduledCheckBox.Checked); };

            _overscheduledCheckBox.Checked = (bool)this.CurrentUserPreferencesDataRowView[UserPreferenceEntity.UrgentOverscheduled];
            _overscheduledCheckBox.CheckedChanged += delegate { StoreNewValue(UserPreferenceEntity.UrgentOverscheduled, _overscheduledCheckBox.Checked); };

            // The row stores int day counts, and they are cast to set the NumericUpDown. Its
            // change handler passes the control's decimal Value to StoreNewValue.
            _dueWithinNotAssignedDaysNumericUpDown.Value = (int) this.CurrentUserPreferencesDataRowView[UserPreferenceEntity.UrgentDueWithinUnassignedDays];
            _dueWithinNotAssignedDaysNumericUpDown.ValueChanged += delegate { StoreNewValue(UserPreferenceEntity.UrgentDueWithinUnassignedDays, _dueWithinNotAssignedDaysNumericUpDown.Value); };

            _dueWithinNotScheduledDaysNumericUpDown.Value = (int)this.CurrentUserPreferencesDataRowView[UserPreferenceEntity.UrgentDueWithinUnscheduledDays];
            _dueWithinNotScheduledDaysNumericUpDown.ValueChanged += delegate { StoreNewValue(UserPreferenceEntity.UrgentDueWithinUnscheduledDays, _dueWithinNotScheduledDaysNumericUpDown.Value); };

            // "as int?" turns DBNull or any non-int UrgentFilterKey into null. The match checkbox
            // is then checked exactly when a filter key exists: a stored 7 checks it, DBNull
            // unchecks it.
            var setFilters = new Action(() => SelectedFilterKey = this.CurrentUserPreferencesDataRowView[UserPreferenceEntity.UrgentFilterKey] as int?);
            var setMatchFilterCheckBox = new Action(() => _matchFilter1CheckBox.Checked = SelectedFilterKey.HasValue);
            setFilters();
            setMatchFilterCheckBox();

            // Unchecking clears the selected filter and stores DBNull. Checking by itself stores
            // nothing; a key is written only when _subFilterControl changes.
            _matchFilter1CheckBox.CheckedChanged += delegate
            {
                errorProvider1.Clear();

                if (!_matchFilter1CheckBox.Checked)
                {
                    SelectedFilterKey = null;
                    StoreNewValue(UserPreferenceEntity.UrgentFilterKey, DBNull.Value);
                }
            };

            // A sub-filter change stores the selected key, or DBNull when none is selected, then
            // syncs the checkbox. If that sync unchecks the box, the handler above runs and stores
            // DBNull again, which matches what was just written.
            _subFilterControl.ValueChanged += delegate
            {
                errorProvider1.Clear();

                if (SelectedFilterKey.HasValue)
                {
                    StoreNewValue(UserPreferenceEntity.UrgentFilterKey, SelectedFilterKey.Value);
                }
                else
                {
                    StoreNewValue(UserPreferenceEntity.UrgentFilterKey, DBNull.Value);
                }

                setMatchFilterCheckBox();
            };
        }
    }
}
