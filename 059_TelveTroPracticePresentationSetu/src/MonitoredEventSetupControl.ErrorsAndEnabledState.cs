/*
 * Handles the monitored-event setup control's error display, saving, change notification, text box
 * colours and which event rows can be edited. Saving runs PrepareSave, then _facade.Update, then
 * checks DataSource.HasErrors, and calls SetErrors only when that check fails. SetErrors asks the
 * facade to work out errors before it reads them back per event. The Enabled setter and
 * OnEnabledChanged decide which rows can be edited from three inputs: the stored _enabled flag,
 * the user's firm-edit privilege and the license flags from the current data service. User edits
 * reach subscribers through ValueChanged unless a refresh is in progress.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.License;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Control = System.Windows.Forms.Control;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// UserControl for Monitored Event Setup info.
    /// </summary>
    public partial class MonitoredEventSetupControl : UserControl, ITranslator
    {
        /// <summary>
        /// Each email checkbox gets its own facade event data's Error text, passed through the
        /// glossary translation. A new monitored event needs its own line here, or its errors will
        /// never show.
        /// </summary>
        public void SetErrors()
        {
            // This runs first so that the Error properties read below reflect the facade's current
            // validation and not a stale result.
            _facade.SetErrors();

            // One glossary instance is fetched once and reused for every translation below.
            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;

            _errorProvider.SetError(_projectAssignedEmailCheckbox, glossaryTerms.Translate(_facade.ProjectAssignedStaffChangedData.Error));
            _errorProvider.SetError(_projectDueDateEmailCheckbox, glossaryTerms.Translate(_facade.ProjectDueDateChangedData.Error));
            _errorProvider.SetError(_projectReceivedDateEmailCheckbox, glossaryTerms.Translate(_facade.ProjectInfoReceivedChangedData.Error));
            _errorProvider.SetError(_projectWasExtendedEmailCheckbox, glossaryTerms.Translate(_facade.ProjectWasExtendedData.Error));
            _errorProvider.SetError(_taskAssignedEmailCheckbox, glossaryTerms.Translate(_facade.TaskAssignedStaffChangedData.Error));
            _errorProvider.SetError(_taskIsReadyEmailCheckbox, glossaryTerms.Translate(_facade.TaskIsReadyData.Error));
            _errorProvider.SetError(_phoneMessageEmailCheckBox, glossaryTerms.Translate(_facade.PhoneMessageData.Error));
            _errorProvider.SetError(_portalRegisteredEmailCheckBox, glossaryTerms.Translate(_facade.PortalRegisteredData.Error));

            _errorProvider.SetError(_fileTransferCompleteEmailCheckBox, glossaryTerms.Translate(_facade.FileTransferCompletedData.Error));
            _errorProvider.SetError(_fileAvailableEmailCheckBox, glossaryTerms.Translate(_facade.FileAvailableData.Error));
            _errorProvider.SetError(_fileTransferSignedEmailCheckBox, glossaryTerms.Translate(_facade.FileTransferSignedData.Error));
            _errorProvider.SetError(_fileTransferDownloadedEmailCheckBox, glossaryTerms.Translate(_facade.FileTransferDownloadedData.Error));

            _errorProvider.SetError(_benefitTimeUsedEmailCheckBox, glossaryTerms.Translate(_facade.BenefitTimeUsedChangedData.Error));
            _errorProvider.SetError(_benefitTimeEarnedEnteredEmailCheckBox, glossaryTerms.Translate(_facade.BenefitTimeEarnedEnteredChangedData.Error));
            _errorProvider.SetError(_benefitTimeLostEmailCheckBox, glossaryTerms.Translate(_facade.BenefitTimeLostChangedData.Error));
            _errorProvider.SetError(_benefitRequestEnteredEmailCheckBox, glossaryTerms.Translate(_facade.BenefitRequestEnteredChangedData.Error));
            _errorProvider.SetError(_benefitStatusChangedEmailCheckBox, glossaryTerms.Translate(_facade.BenefitStatusChangedData.Error));

            _errorProvider.SetError(_scheduleItemStartDateEmailCheckBox, glossaryTerms.Translate(_facade.SIStartDateEnteredChangeData.Error));
            _errorProvider.SetError(_scheduleItemCompleteDateEmailCheckBox, glossaryTerms.Translate(_facade.SICompleteDateEnteredChangeData.Error));
            _errorProvider.SetError(_scheduleItemIsCompletedEmailCheckBox, glossaryTerms.Translate(_facade.SIisCompleteDateEnteredChangeData.Error));
            _errorProvider.SetError(_scheduleItemNotCompletedOnTimeEmailCheckBox, glossaryTerms.Translate(_facade.ScheduleItemNotCompletedChangeData.Error));
            _errorProvider.SetError(_scheduleItemUnassignedEmailCheckBox, glossaryTerms.Translate(_facade.SIUnassignedEnteredChangeData.Error));

            _errorProvider.SetError(_clientArNotifyByEmailCheckBox, glossaryTerms.Translate(_facade.ClientARLimitExceededChangedData.Error));
            _errorProvider.SetError(_clientWipNotifyByEmailCheckBox, glossaryTerms.Translate(_facade.ClientWipLimitExceededChangedData.Error));
        }

        /// <summary>
        /// Saves control values.
        /// </summary>
        /// <returns>True if no errors, else false.</returns>
        public bool OnSave()
        {
            // Control values must be moved into the data before Update, or the facade would save
            // and validate the old values.
            PrepareSave();

            _facade.Update();

            // This checks the whole DataSource. HasErrors below checks only the two named tables.
            bool noErrors = !_facade.DataSource.HasErrors;
            if (!noErrors)
            {
                // Error icons are refreshed only on failure, so a successful save leaves any icons
                // already shown as they were.
                SetErrors();
            }

            return noErrors;
        }

        public void OnCancelEdits()
        {
            // Cancel is handled entirely by reloading through RefreshData.
            RefreshData();
        }

        public bool HasErrors
        {
            // Looks up the Monitored_Event and Monitored_Event_Action tables by name and reports
            // true if either has row errors.
            get { return _facade.DataSource.Tables["Monitored_Event"].HasErrors || _facade.DataSource.Tables["Monitored_Event_Action"].HasErrors; }
        }

        /// <summary>
        /// Raised by Control_ValueChanged, which passes on the original sender and arguments.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Checkbox value change event handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The E.</param>
        private void Control_ValueChanged(object sender, EventArgs e)
        {
            // Changes made while _refreshing is set are swallowed, so loading data is not reported
            // to subscribers as a user edit.
            if (_refreshing)
            {
                return;
            }

            // With no subscribers the event is null, and invoking it would throw.
            if (ValueChanged == null)
            {
                return;
            }

            ValueChanged(sender, e);
        }

        private delegate void BackColorSetter(Control control);

        private void SetBackColorStuff()
        {
            // Each listed text box copies its parent's BackColor so it blends into its container.
            // Every listed control must have a non-null Parent when this runs.
            var setBackColor = new BackColorSetter((control) => control.BackColor = control.Parent.BackColor);
            setBackColor(_clientPartnerTextBox);
            setBackColor(_clientManagerTextBox);
            setBackColor(_clientNotifyByEmailTextBox);
            setBackColor(_responsibleStaffTextBox);
            setBackColor(_assignedStaffTextBox);
            setBackColor(_taskAssignedTextBox);
            setBackColor(_notifyEmailTextBox);
            setBackColor(_staffManagementNotifyByEmailTextBoxHeader);
            setBackColor(_staffManagementAssignedStaffTextBoxHeader);
            setBackColor(_staffManagementTextBoxHeader);
            setBackColor(_clientManagementPartnerTextBoxHeader);
            setBackColor(_clientManagementManagerTextBoxHeader);
            setBackColor(_clientManagementNotifyByEmailTextBox);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            // The base call comes first so the control's own colour change is fully applied before
            // the text boxes are updated.
            base.OnBackColorChanged(e);
            SetBackColorStuff();
        }

        private void OnEnabledChanged()
        {
            IDataService dataService = ServiceManager.CurrentDataService;
            var privileges = dataService.Authorization.Privileges;
            PracticeLicenseData licenseData = dataService.License;

            // Editing needs both the control's stored _enabled flag and the firm-edit role. Every
            // module flag below is ANDed with this value.
            var isEditor = _enabled && privileges.HasRole(Privileges.CSP_Data_Firm_Edit);

            bool projectMgmtEnabled = licenseData.IsProjectManagementEnabled && isEditor;
            bool clientMgmtEnabled = licenseData.IsClientManagementEnabled && isEditor;
            // Portal rows also depend on client management. For example, with the portal licensed
            // but client management not licensed, portalEnabled is false.
            bool portalEnabled = licenseData.IsPracticePortal && clientMgmtEnabled;
            bool staffMgmtEnabled = licenseData.IsStaffManagementEnabled && isEditor;

            // The client WIP and AR limit rows follow only _enabled. They ignore both the license
            // flags and the edit role.
            _clientWipLimitExceededRowData.Enabled = _enabled;
            _clientArLimitExceededRowData.Enabled = _enabled;

            _projectAssignedStaffRowData.Enabled = projectMgmtEnabled;
            _projectDueDateRowData.Enabled = projectMgmtEnabled;
            _projectReceivedDateRowData.Enabled = projectMgmtEnabled;
            _projectWasExtendedRowData.Enabled = projectMgmtEnabled;
            _taskAssignedStaffRowData.Enabled = projectMgmtEnabled;
            _taskIsReadyRowData.Enabled = projectMgmtEnabled;

            _phoneMessageReceivedRowData.Enabled = clientMgmtEnabled;
            _portalRegisteredRowData.Enabled = portalEnabled;
            _fileTransferCompletedRowData.Enabled = portalEnabled;
            _fileAvailableRowData.Enabled = portalEnabled;
            _fileTransferSignedRowData.Enabled = portalEnabled;
            _fileTransferDownloadedRowData.Enabled = portalEnabled;

            _benefitTimeEarnedEnteredRowData.Enabled = staffMgmtEnabled;
            _benefitTimeUsedRowData.Enabled = staffMgmtEnabled;
            _benefitTimeLostRowData.Enabled = staffMgmtEnabled;
            _benefitRequestEnteredRowData.Enabled = staffMgmtEnabled;
            _benefitStatusChangedRowData.Enabled = staffMgmtEnabled;

            // Schedule-item rows are controlled by the staff-management license, the same as the
            // benefit rows.
            _scheduleItemStartDateEnteredRowData.Enabled = staffMgmtEnabled;
            _scheduleItemCompleteDateEnteredRowData.Enabled = staffMgmtEnabled;
            _scheduleItemCompletedEnteredRowData.Enabled = staffMgmtEnabled;
            _scheduleItemNotCompletedEnteredRowData.Enabled = staffMgmtEnabled;
            _scheduleItemUnassignedEnteredRowData.Enabled = staffMgmtEnabled;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="MonitoredEventSetupControl"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                // The setter stores the flag and recomputes row enablement on every assignment,
                // even when the value is unchanged. It never assigns the base control's Enabled.
                _enabled = value;
                OnEnabledChanged();
            }
        }

        private delegate void UpdateStaffSearchTextBox(StaffSearchTextBox staffSearchTextBox);
    }
}
