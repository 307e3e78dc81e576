/*
 * Provides a two-tab dialog: the first tab edits lock settings held by LockDatabaseViewModel
 * (administrator-only access, extra permitted staff, a lock message) through data bindings, and
 * the second lists logged-in sessions from SendNotificationViewModel so the user can send a
 * notification or log sessions out. Lock edits are written by the view model's Save, which this
 * form reaches only through its own Save, called from OK, Apply and the close prompt in OnClosing.
 * The view model's IsDirty drives both the Apply button and that prompt. Two one-shot timers share
 * the form: one delays the restricted-staff grid reload after authorized staff change, the other
 * re-enables the send buttons after a notification is saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using static TelveTro.Common.Controls.OnTheFlyStarter;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Images;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Timer = System.Windows.Forms.Timer;

namespace TelveTro.Practice.Presentation.Main.ToolActions {
    /// <summary>Locks the database for restricted access and sends notifications to logged-in staff</summary>
    [RememberSizeAndLocation]
    public partial class LockDatabaseForm : JalsaLiaForm {
        /// <summary>
        /// Holds the lock settings and the DataSet bound to the multi-selection control; its
        /// IsDirty feeds the Apply button and the form's own IsDirty binding.
        /// </summary>
        readonly LockDatabaseViewModel _viewModel;
        /// <summary>
        /// Stays null when no current authorization token exists; RefreshLoggedInStaffGrid then
        /// returns without loading the logged-in grid.
        /// </summary>
        readonly SendNotificationViewModel _notificationViewModel;

        /// <summary>
        /// One-shot delay started by ViewModelAuthorizedStaffChanged; its tick restores the cursor
        /// and reloads the restricted staff grid.
        /// </summary>
        readonly Timer _userChangingDataTimer = new Timer();
        /// <summary>
        /// One-shot cooldown started after a notification is saved; its tick turns the two send
        /// buttons back on.
        /// </summary>
        readonly Timer _lockSendNotificationTimer = new Timer();

        /// <summary>
        /// Read from the application config on every access, with 60 passed as the default; the
        /// constructor raises it to at least 10 seconds for the cooldown, and
        /// SaveNotificationMessage warns when it is 0.
        /// </summary>
        private static int NotificationDesktopAlertCheckSecondsConfigSetting => AppConfigFile.GetKeyData("NotificationDesktopAlertCheckSeconds", 60);

        /// <summary>
        /// Set by the Cancel button so OnClosing discards unsaved lock changes without asking.
        /// </summary>
        bool _userCanceled;

        /// <summary>Creates a LockDatabaseForm</summary>
        public LockDatabaseForm() {
            // Must run first because everything below binds to or sets controls it creates.
            InitializeComponent();

            // The notification view model needs the current session guid and authorization string;
            // without a token the send-message tab stays empty.
            AuthorizationToken token = ServiceManager.TryGetCurrentAuthorization;
            if (token != null) {
                _notificationViewModel = new SendNotificationViewModel(token.UserSessionGuid, token.AuthorizationString);
                
                RefreshLoggedInStaffGrid();

                _refreshButton.Image = Loader.LoadImage("ViewGoToRefresh");
            }

            _viewModel = new LockDatabaseViewModel();
            // Loads the lock settings before the bindings are added, so the check boxes and
            // message box start with the stored values.
            _viewModel.RefreshData();

            _restrictAdministratorCheckBox.DataBindings.Add(@"Checked", _viewModel, @"RestrictToAdministrators", false, DataSourceUpdateMode.OnPropertyChanged);
            _permitRestrictedStaffCheckBox.DataBindings.Add(@"Checked", _viewModel, @"PermitAdditionalStaff", false, DataSourceUpdateMode.OnPropertyChanged);
            _lockMessageTextBox.DataBindings.Add(@"Text", _viewModel, @"Message", false, DataSourceUpdateMode.OnPropertyChanged);
            // Apply is enabled only while the view model reports unsaved changes.
            _applyButton.DataBindings.Add(@"Enabled", _viewModel, @"IsDirty", false, DataSourceUpdateMode.OnPropertyChanged);

            // Mirrors the view model's IsDirty onto the form so OnClosing and Save can test it
            // directly.
            DataBindings.Add(@"IsDirty", _viewModel, @"IsDirty", false, DataSourceUpdateMode.OnPropertyChanged);

            RefreshRestrictedStaffGrid();

            _lockSendNotificationTimer.Enabled = false;
            // Worked values: a setting of 60 gives 60 seconds; 5, 0 or a negative value all give
            // 10 seconds.
            int interval = NotificationDesktopAlertCheckSecondsConfigSetting <= 10 ? 10 : NotificationDesktopAlertCheckSecondsConfigSetting;
            // The checked multiplication throws OverflowException for a setting above about
            // 2,147,483 seconds instead of wrapping to a negative interval.
            _lockSendNotificationTimer.Interval = checked(interval * 1000); // setting is seconds
            _lockSendNotificationTimer.Tick += LockSendNotificationTimerTick;

            //this timer will briefly let us put up an hour glass when Additional Logins are cleared out so we can refresh RestrictedStaffGrid
            _userChangingDataTimer.Enabled = false;
            // Half a second between an authorized staff change and the grid reload.
            _userChangingDataTimer.Interval = 500;
            _userChangingDataTimer.Tick += UserChangingDataTimerTick;
            
            _multiSelectionControl.OnTheFlyStrings = new StaffOnTheFlyStrings();
        }
        /// <summary>
        /// Disables itself first so it fires once per start. The buttons are toggled rather than
        /// set, so this restores them only because SaveNotificationMessage disabled both before
        /// starting the timer.
        /// </summary>
        void LockSendNotificationTimerTick(object sender, EventArgs e) {
            _lockSendNotificationTimer.Enabled = false;
            _sendToSelectedButton.Enabled = !_sendToSelectedButton.Enabled;
            _sendToAllButton.Enabled = !_sendToAllButton.Enabled;
        }

        /// <summary>
        /// Stops itself so it runs once per start, resets the AppStarting cursor set by
        /// ViewModelAuthorizedStaffChanged and rebinds the restricted grid to a freshly retrieved
        /// authorized staff table.
        /// </summary>
        void UserChangingDataTimerTick(object sender, EventArgs e) {
            _userChangingDataTimer.Enabled = false;
            Cursor = Cursors.Default;
            RefreshRestrictedStaffGrid();
        }

        /// <summary>Called by the presentation framework after the FormCompleteEvent. 
        /// Use this method to make anyfinal initializations of look and feel or research to perform.</summary>
        /// <param name="e">Event arguments</param>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // Lets the multi-selection control create a StaffSetupScreen when it needs an
            // on-the-fly screen.
            _multiSelectionControl.CreateOnTheFlyScreenDelegate = delegate {
                return new StaffSetupScreen();
            };

            // Binds the control to table "Restricted_Clearance_Staff" of the view model's DataSet,
            // linked through firm__authorized_staff_KEY and staff_KEY, so its edits land in the
            // DataSet the view model holds.
            _multiSelectionControl.BindData(_viewModel.DataSet,
                "Restricted_Clearance_Staff", StaffEntity.Instance, StaffEntity.StaffKeyColumnDescriptor, 
                StaffEntity.StaffIdColumnDescriptor, StaffEntity.DescriptionColumnDescriptor, "firm__authorized_staff_KEY",
                "staff_KEY", new StaffAutoCompleter());
            _multiSelectionControl.ParentPrimaryKey = 1;
            // Each authorized staff change from now on starts the delayed restricted-grid reload.
            _viewModel.AuthorizedStaffChanged += ViewModelAuthorizedStaffChanged;
        }

        /// <summary>Provides an opportunity to cancel a close of the source</summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnClosing(CancelEventArgs e) {
            // The base runs first so a cancel it sets is honoured by the check below; timers stop
            // so no tick runs while the form closes.
            base.OnClosing(e);

            _userChangingDataTimer.Enabled = false;
            _lockSendNotificationTimer.Enabled = false;

            // check for dirty data in viewmodel that's not yet saved
            if (!e.Cancel && DialogResult != DialogResult.OK && IsDirty) {
                // Both a Cancel-button exit and a No answer close with changes discarded; Yes
                // saves, and a failed save sets e.Cancel so the form stays open. The prompt is
                // skipped after OK because OkButtonClick sets DialogResult.OK only after a
                // successful save.
                if (_userCanceled || (MessageBox.Show(this, MainStrings.LockDataBaseForm_SaveChangesPrompt,
                                                      BrandManager.GetProductName(Formatter.CurrentUICulture),
                                                      MessageBoxButtons.YesNo,
                                                      MessageBoxIcon.Question) != DialogResult.Yes)) {
                    return;
                }
                e.Cancel = !Save();
            }
        }

        /// <summary>PerformTranslation</summary>
        public override void PerformTranslation() {
            base.PerformTranslation();
            GlossaryTerms terms = GlossaryTerms.Instance;
            Text = MainStrings.LockDatabaseForm_FormtitleText;
            tabPage1.Text = MainStrings.LockDatabaseForm_LockDatabaseTabtitleText;
            // Staff-related captions insert the plural or singular of the glossary's staff term
            // rather than fixed wording.
            label3.Text = StringFormatter.Format(MainStrings.LockDatabaseForm_DeniedAccessMessageLabelText, terms.GetGlossaryTerm(CustomTerm.StaffTerm).Plural);
            _restrictAdministratorCheckBox.Text = MainStrings.LockDatabaseForm_RestrictAccessMessageCheckboxText;
            _permitRestrictedStaffCheckBox.Text = StringFormatter.Format(MainStrings.LockDatabaseForm_PermitAdditionalCheckboxText, terms.GetGlossaryTerm(CustomTerm.StaffTerm).Plural);
            label2.Text = StringFormatter.Format(MainStrings.LockDatabaseForm_AuthorisedAccessLabelText, terms.GetGlossaryTerm(CustomTerm.StaffTerm).Plural);

            tabPage2.Text = MainStrings.LockDatabaseForm_SendMesagetabText;
            label4.Text = StringFormatter.Format(MainStrings.LockDatabaseForm_LoggedinStaffLabelText, terms.GetGlossaryTerm(CustomTerm.StaffTerm).Plural);
            label1.Text = MainStrings.LockDatabaseForm_SendaMessageLabelText;

            _sendToAllButton.Text = MainStrings.LockDatabaseForm_SendtoAllButtonText;
            _sendToSelectedButton.Text = MainStrings.LockDatabaseForm_SendtoSelectedButtonText;
            _logoutSelectedButton.Text = MainStrings.LockDatabaseForm_LogoutSelectedButtonText;

            _okButton.Text = Resources.Strings.OK;
            _cancelButton.Text = Resources.Strings.Cancel;
            _applyButton.Text = MainStrings.LockDatabaseForm_ApplyButtonText;
        }

        /// <summary>
        /// Shows nothing for null or empty text; serves both view model errors and validation
        /// notices, all with the error icon.
        /// </summary>
        void PresentMessage(string error) {
            if (!string.IsNullOrEmpty(error)) {
                MessageBox.Show(this, error, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Rather than reloading at once, shows the AppStarting cursor and lets the 500 ms timer
        /// reload the grid.
        /// </summary>
        void ViewModelAuthorizedStaffChanged(object sender, EventArgs e) {
            _userChangingDataTimer.Enabled = true;
            Cursor = Cursors.AppStarting;
        }

        /// <summary>
        /// Grid settings are detached while default captions and visibility are applied to the
        /// "Staff" band, then a new CommonGridSettings keyed "LoggedInStaffGrid" is attached.
        /// </summary>
        void GridLoggedInStaffInitializeLayout(object sender, InitializeLayoutEventArgs e) {
            CommonAccessGrid grid = sender as CommonAccessGrid;
            if (grid == null) {
                return;
            }
            grid.GridSettings = null;
            GridInitializeLayoutHelper(e.Layout.Bands["Staff"]);
            grid.GridSettings = new CommonGridSettings("LoggedInStaffGrid");
        }

        /// <summary>
        /// Same sequence as the logged-in grid, on the "Authorized_Staff_View" band with key
        /// "RestrictedClearanceStaffGrid".
        /// </summary>
        void GridRestrictedStaffInitializeLayout(object sender, InitializeLayoutEventArgs e) {
            CommonAccessGrid grid = sender as CommonAccessGrid;
            if (grid == null) {
                return;
            }
            grid.GridSettings = null;
            GridInitializeLayoutHelper(e.Layout.Bands["Authorized_Staff_View"]);
            grid.GridSettings = new CommonGridSettings("RestrictedClearanceStaffGrid");
        }

        /// <summary>
        /// Every column starts hidden and only the nine recognised keys are shown with captions, so
        /// any other column in the band stays hidden. The email column is underlined and blue, and
        /// that underline is the marker both mouse handlers test to treat a cell as a mail link.
        /// </summary>
        static void GridInitializeLayoutHelper(UltraGridBand band) {
            foreach (UltraGridColumn column in band.Columns) {
                Console.WriteLine(column.Key);
                column.Hidden = true;

                string key = column.Key;
                if (key == "staff_id") {
                    column.Header.Caption = StringFormatter.Format(MainStrings.LockDatabaseForm_StaffIDGridColumnText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffTerm).Singular);
                    column.Hidden = false;
                } else if (key == "staff__description") {
                    column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffTerm).Singular;
                    column.Hidden = false;
                } else if (key == "office__description") {
                    column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.OfficeTerm).Singular;
                    column.Hidden = false;
                } else if (key == "department__description") {
                    column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.DepartmentTerm).Singular;
                    column.Hidden = false;
                } else if (key == ContactEmailEntity.Email) {
                    column.CellAppearance.FontData.Underline = DefaultableBoolean.True;
                    
                    column.CellAppearance.ForeColor = Color.Blue;
                    column.Header.Caption = MainStrings.LockDatabaseForm_EmailColumnHeader;
                    column.Hidden = false;
                } else if (key == ContactPhoneEntity.Phone) {
                    column.Header.Caption = MainStrings.LockDatabaseForm_PhoneColumnHeader;
                    column.Hidden = false;
                } else if (key == ContactPhoneEntity.Extension) {
                    column.Header.Caption = MainStrings.LockDatabaseForm_ExtensionColumnHeader;
                    column.Hidden = false;
                } else if (key == "host_name") {
                    column.Header.Caption = MainStrings.LockDatabaseForm_MachineColumnHeader;
                    column.Hidden = false;
                } else if (key == "last_access_date") {
                    column.Header.Caption = MainStrings.LockDatabaseForm_LastAccessDateColumnHeader;
                    // Values are converted from UTC to local time and shown with the "G" general
                    // date/time pattern.
                    column.SetDateTimeUtcToLocalTimeDataFilter("G");
                    column.Hidden = false;
                }
                
            }

            // Fixes the display order of the shown columns, starting with the staff name and
            // ending with machine and last access date.
            band.Columns.SetColumnVisibleOrder(new string[] { "staff__description",           "office__description",                 "department__description", 
                                                              ContactEmailEntity.Email,       ContactPhoneEntity.Phone,              ContactPhoneEntity.Extension,                             
                                                              "staff_id",                     "host_name",                           "last_access_date"});
        }

        /// <summary>
        /// Shows the hand cursor only over non-empty cells in underlined columns and the default
        /// cursor elsewhere, set on each cell's own appearance.
        /// </summary>
        void GridMouseEnterElement(object sender, UIElementEventArgs e) {
            if (!(e.Element.GetContext(typeof(UltraGridCell)) is UltraGridCell cell)) {
                return;
            }

            if (cell.Column.CellAppearance.FontData.Underline == DefaultableBoolean.True && !String.IsNullOrEmpty(cell.Text)) {

                cell.Appearance.Cursor = Cursors.Hand;
            } else {
                cell.Appearance.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Also wired to the tab control's MouseDown, where this sender check returns at once; only
        /// left clicks go further.
        /// </summary>
        void GridMouseDown(object sender, MouseEventArgs e) {
            if (!(sender is CommonAccessGrid grid)) {
                return;
            }

            if (e.Button != MouseButtons.Left) {
                return;
            }

            // Hit-tests at the current cursor position converted to grid client coordinates.
            UIElement element = grid.DisplayLayout.UIElement.ElementFromPoint(grid.PointToClient(Cursor.Position));
            if (element == null) {
                return;
            }

            if (!(element.GetContext(typeof(UltraGridCell)) is UltraGridCell cell) || string.IsNullOrEmpty(cell.Text)) {
                return;
            }

            // For an underlined, non-empty cell, opens and displays a new mail item addressed to
            // the cell text; an Outlook COM failure is shown in OutlookErrorForm instead of
            // propagating.
            if (cell.Column.CellAppearance.FontData.Underline == DefaultableBoolean.True) {
                try {
                    Mail.CreateNewItem(new [] { cell.Text }, new string[0], string.Empty, string.Empty, MailActionTypes.Display);
                }
                catch (OutlookComWrapperException outlookComWrapperException) {
                    OutlookErrorForm.Show(ParentForm, outlookComWrapperException);
                }
                Cursor = Cursors.Default;
            }
        }

        void OkButtonClick(object sender, EventArgs e) {
            // DialogResult, and with it closing, is set only after Save succeeds; a failed save
            // leaves the dialog open with the error shown.
            if (Save()) {
                DialogResult = DialogResult.OK;
            }
        }

        void ApplyButtonClick(object sender, EventArgs e) {
            // Saves without closing; the result is ignored because Save already shows any error.
            Save();
        }

        void CancelButtonClick(object sender, EventArgs e) {
            // The designer gives this button DialogResult.Cancel, so the form closes after this
            // click; the flag tells OnClosing to skip the save prompt.
            _userCanceled = true;

        }

        /// <summary>
        /// Returns true without calling the view model when nothing is dirty; on failure shows the
        /// view model's Error and returns false so callers keep the form open.
        /// </summary>
        bool Save() {
            if (IsDirty) {
                if (!_viewModel.Save()) {
                    PresentMessage(_viewModel.Error);
                    return false;
                }
            }
            return true;
        }

        void TabControl1SelectedIndexChanged(object sender, EventArgs e) {
            // Index 1 is the send-message tab; its grid is reloaded every time that tab is
            // selected.
            if (tabControl1.SelectedIndex == 1) {
                RefreshLoggedInStaffGrid();
            }
        }

        void RefreshRestrictedStaffGrid() {
            _gridRestrictedStaff.DataSource = _viewModel.RetrieveAuthorizedStaffTable();
        }

        void RefreshLoggedInStaffGrid() {
            if (_notificationViewModel == null) {
                return;
            }
            DataTable dataTable = _notificationViewModel.GetLoggedInStaffTable();
            _gridLoggedInStaff.DataSource = dataTable;
            // An empty session table leaves send-to-all disabled.
            _sendToAllButton.Enabled = dataTable.Rows.Count > 0;
        }

        void LogoutSelectedButtonClick(object sender, EventArgs e) {
            // Collects the user_session_guid of each selected row, so two selected sessions of one
            // staff member are both logged out.
            List<Guid> sessionGuids = new List<Guid>();
            foreach (UltraGridRow selectedRow in _gridLoggedInStaff.Selected.Rows) {
                sessionGuids.Add((Guid)selectedRow.Cells["user_session_guid"].Value);
            }

            if (sessionGuids.Count <= 0) {
                PresentMessage(MainStrings.LockDatabaseForm_SendToSelectedNoItemsMessage);
                return;
            }

            // LogoutStaff returns the sessions that failed; only their count is reported, and the
            // grid reloads either way.
            IEnumerable<Guid> failedLogoutSessions = _notificationViewModel.LogoutStaff(sessionGuids);
            var failureCount = failedLogoutSessions.Count();
            if (failureCount > 0) {
                MessageBox.Show(this, StringFormatter.Format(MainStrings.LockDatabaseForm_LogoutFailureMessage, Formatter.FormatInteger(failureCount, Formatter.CurrentCulture, true)), BrandManager.GetProductName(Formatter.CurrentUICulture));
            }
            RefreshLoggedInStaffGrid();
        }

        void SendToSelectedButtonClick(object sender, EventArgs e) {
            if (string.IsNullOrEmpty(_notificationTextBox.Text)) {
                PresentMessage(MainStrings.LockDatabaseForm_SendToSelectedErrorMessage);
                return;
            }

            // One row is one session, so staff_KEY is deduplicated: rows with keys 7, 7 and 12
            // yield [7, 12].
            List<int> staffPrimaryKeys = new List<int>();

            foreach (UltraGridRow selectedRow in _gridLoggedInStaff.Selected.Rows) {
                int staffPK = (int)selectedRow.Cells["staff_KEY"].Value;
                if (!staffPrimaryKeys.Contains(staffPK)) {
                    staffPrimaryKeys.Add(staffPK);
                }
            }
            if (staffPrimaryKeys.Count <= 0) {
                PresentMessage(MainStrings.LockDatabaseForm_SendToSelectedNoItemsMessage);
                return;
            }
            SaveNotificationMessage(staffPrimaryKeys);
        }

        void SaveNotificationMessage(IEnumerable<int> list) {
            // The zero-seconds warning does not stop the save; the message is still recorded.
            if (NotificationDesktopAlertCheckSecondsConfigSetting == 0) {
                MessageBox.Show(this, StringFormatter.Format(MainStrings.LockDatabaseForm_SaveNotificationErrorMessage, Environment.NewLine, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffTerm).Singular), 
                                BrandManager.GetProductName(Formatter.CurrentUICulture),
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            //build the DataSet
            DataSet saveDataSet = RecordedEvent.CreateSystemEvent(ServiceManager.CurrentDataService, _notificationTextBox.Text, list);

            //save the data
            DataSet results = ServiceManager.CurrentDataService.Update(saveDataSet);

            if (results.HasErrors) {
                PresentMessage(results.GetFirstError());
            }
            // Both send buttons are disabled and the cooldown started even when the update
            // reported errors, so another send waits for the timer tick.
            _sendToSelectedButton.Enabled = false;
            _sendToAllButton.Enabled = false;
            _lockSendNotificationTimer.Enabled = true;
        }

        void SendToAllButtonClick(object sender, EventArgs e) {
            if (string.IsNullOrEmpty(_notificationTextBox.Text)) {
                PresentMessage(MainStrings.LockDatabaseForm_SendToSelectedErrorMessage);
                return;
            }

            List<int> staffPrimaryKeys = new List<int>();

            // Same validation and deduplication as SendToSelectedButtonClick, but over every row
            // in the grid regardless of selection.
            foreach (UltraGridRow row in _gridLoggedInStaff.Rows) {
                int staffPK = (int)row.Cells["staff_KEY"].Value;
                if (!staffPrimaryKeys.Contains(staffPK)) {
                    staffPrimaryKeys.Add(staffPK);
                }
            }

            if (staffPrimaryKeys.Count <= 0) {
                PresentMessage(MainStrings.LockDatabaseForm_SendToSelectedNoItemsMessage);
                return;
            }

            SaveNotificationMessage(staffPrimaryKeys);
            _sendToSelectedButton.Enabled = false;
            _sendToAllButton.Enabled = false;
            _lockSendNotificationTimer.Enabled = true;
        }

        void RefreshButtonClick(object sender, EventArgs e) {
            RefreshLoggedInStaffGrid();
        }

        void GridLoggedInStaffAfterSelectChange(object sender, AfterSelectChangeEventArgs e) {
            // Send-to-selected and logout follow whether any row is selected; send-to-all is
            // governed by RefreshLoggedInStaffGrid and the cooldown instead.
            var anySelected = _gridLoggedInStaff.Selected.Rows.Count > 0;

            _sendToSelectedButton.Enabled = anySelected;
            _logoutSelectedButton.Enabled = anySelected;
        }
    }
}
