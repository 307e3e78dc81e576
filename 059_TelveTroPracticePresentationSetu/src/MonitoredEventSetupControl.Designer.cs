// Missing designer part of MonitoredEventSetupControl (its constructor calls InitializeComponent, which
// nothing defined), written from the fields, PerformTranslation and the EventRowData rows of the class:
// four sections (clients, projects, client management/portal, staff management), each a header, a
// column-caption row and one row per monitored event: event check box, two recipient check boxes,
// staff list and e-mail check box. Every check box and staff list reports edits to Control_ValueChanged.
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class MonitoredEventSetupControl
    {
        private void InitializeComponent()
        {
            _errorProvider = new PracticeErrorProvider();
            tableLayoutPanel1 = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 6, Name = "tableLayoutPanel1" };
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            for (var i = 0; i < 2; i++) tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
            SuspendLayout();

            Section(_clientHeaderLabel1 = new HeaderLabel(),
                _galsaVelscriptionLabel = new CaptionLabel(), _clientPartnerTextBox = new CaptionLabel(), _clientManagerTextBox = new CaptionLabel(),
                _clientNotifyLabel = new CaptionLabel(), _clientNotifyByEmailTextBox = new CaptionLabel(), null);
            Row(_clientArLimitExceededCheckBox = new CheckBox(), _clientArPartnerCheckBox = new CheckBox(), _clientArManagerCheckBox = new CheckBox(),
                _clientArStaffSearchTextBox = new StaffSearchTextBox(), _clientArNotifyByEmailCheckBox = new CheckBox());
            Row(_clientWipLimitExceededCheckBox = new CheckBox(), _clientWipPartnerCheckBox = new CheckBox(), _clientWipManagerCheckBox = new CheckBox(),
                _clientWipStaffSearchTextBox = new StaffSearchTextBox(), _clientWipNotifyByEmailCheckBox = new CheckBox());

            Section(_projectManagementHeaderLabel = new HeaderLabel(),
                _descriptionLabel = new CaptionLabel(), _responsibleStaffTextBox = new CaptionLabel(), _assignedStaffTextBox = new CaptionLabel(),
                _notifyLabel = new CaptionLabel(), _notifyEmailTextBox = new CaptionLabel(), _taskAssignedTextBox = new CaptionLabel());
            Row(_projectAssignedStaffCheckbox = new CheckBox(), _projectAssignedStaffResponsibleCheckbox = new CheckBox(), _projectAssignedStaffAssignedCheckbox = new CheckBox(),
                _projectAssignedStaffSearchTextBoxList = new StaffSearchTextBox(), _projectAssignedEmailCheckbox = new CheckBox());
            Row(_projectDueDateCheckbox = new CheckBox(), _projectDueDateResponsibleCheckbox = new CheckBox(), _projectDueDateAssignedCheckbox = new CheckBox(),
                _projectDueDateSearchTextBox = new StaffSearchTextBox(), _projectDueDateEmailCheckbox = new CheckBox());
            Row(_projectReceivedDateCheckbox = new CheckBox(), _projectReceivedDateResponsibleCheckbox = new CheckBox(), _projectReceivedDateAssignedCheckbox = new CheckBox(),
                _projectReceivedDateSearchTextBox = new StaffSearchTextBox(), _projectReceivedDateEmailCheckbox = new CheckBox());
            Row(_projectWasExtendedCheckbox = new CheckBox(), _projectWasExtendedResponsibleCheckbox = new CheckBox(), _projectWasExtendedAssignedCheckbox = new CheckBox(),
                _projectWasExtendedSearchTextBox = new StaffSearchTextBox(), _projectWasExtendedEmailCheckbox = new CheckBox());
            Row(_taskAssignedStaffCheckbox = new CheckBox(), null, _taskAssignedStaffAssignedCheckbox = new CheckBox(),
                _taskAssignedStaffSearchTextBoxList = new StaffSearchTextBox(), _taskAssignedEmailCheckbox = new CheckBox());
            Row(_taskIsReadyCheckbox = new CheckBox(), null, null, null, _taskIsReadyEmailCheckbox = new CheckBox());
            Row(_phoneMessageCheckBox = new CheckBox(), null, null, null, _phoneMessageEmailCheckBox = new CheckBox());

            Section(_clientManagementHeaderLabel = new HeaderLabel(),
                _clientManagementMonitoredEventHeaderLabel = new CaptionLabel(), _clientManagementPartnerTextBoxHeader = new CaptionLabel(),
                _clientManagementManagerTextBoxHeader = new CaptionLabel(), _clientManagementNotifyLabel = new CaptionLabel(),
                _clientManagementNotifyByEmailTextBox = new CaptionLabel(), null);
            Row(_portalRegisteredCheckBox = new CheckBox(), null, null, _portalRegisteredStaffSearchTextBox = new StaffSearchTextBox(), _portalRegisteredEmailCheckBox = new CheckBox());
            Row(_fileTransferCompleteCheckBox = new CheckBox(), null, null, _fileTransferCompleteStaffSearchTextBox = new StaffSearchTextBox(), _fileTransferCompleteEmailCheckBox = new CheckBox());
            Row(_fileAvailableCheckBox = new CheckBox(), null, null, _fileAvailableStaffSearchTextBox = new StaffSearchTextBox(), _fileAvailableEmailCheckBox = new CheckBox());
            Row(_fileTransferSignedCheckBox = new CheckBox(), _fileTransferSignedPartnerCheckBox = new CheckBox(), _fileTransferSignedManagerCheckBox = new CheckBox(),
                _fileTransferSignedStaffSearchTextBox = new StaffSearchTextBox(), _fileTransferSignedEmailCheckBox = new CheckBox());
            Row(_fileTransferDownloadedCheckBox = new CheckBox(), null, null, _fileTransferDownloadedStaffSearchTextBox = new StaffSearchTextBox(), _fileTransferDownloadedEmailCheckBox = new CheckBox());

            Section(_securityOptionsHeaderLabel = new HeaderLabel(),
                _staffManagementMonitoredEventLabel = new CaptionLabel(), _staffManagementTextBoxHeader = new CaptionLabel(),
                _staffManagementAssignedStaffTextBoxHeader = new CaptionLabel(), _staffManagementNotifyLabel = new CaptionLabel(),
                _staffManagementNotifyByEmailTextBoxHeader = new CaptionLabel(), null);
            Row(_benefitTimeEarnedEnteredCheckBox = new CheckBox(), _benefitTimeEarnedEnteredSupervisorCheckBox = new CheckBox(), null,
                _benefitTimeEarnedEnteredStaffSearchTextBoxList = new StaffSearchTextBox(), _benefitTimeEarnedEnteredEmailCheckBox = new CheckBox());
            Row(_benefitTimeUsedCheckBox = new CheckBox(), _benefitTimeUsedSupervisorCheckBox = new CheckBox(), null,
                _benefitTimeUsedStaffSearchTextBoxList = new StaffSearchTextBox(), _benefitTimeUsedEmailCheckBox = new CheckBox());
            Row(_benefitTimeLostCheckBox = new CheckBox(), _benefitTimeLostSupervisorCheckBox = new CheckBox(), null,
                _benefitTimeLostStaffSearchTextBoxList = new StaffSearchTextBox(), _benefitTimeLostEmailCheckBox = new CheckBox());
            Row(_benefitRequestEnteredCheckBox = new CheckBox(), _benefitRequestEnteredSupervisorCheckBox = new CheckBox(), null,
                _benefitRequestEnteredStaffSearchTextBoxList = new StaffSearchTextBox(), _benefitRequestEnteredEmailCheckBox = new CheckBox());
            Row(_benefitStatusChangedCheckBox = new CheckBox(), _benefitStatusChangedSupervisorCheckBox = new CheckBox(), _benefitStatusChangedAssignedCheckBox = new CheckBox(),
                _benefitStatusChangedStaffTextBox = new StaffSearchTextBox(), _benefitStatusChangedEmailCheckBox = new CheckBox());
            Row(_scheduleItemStartDateEnteredCheckBox = new CheckBox(), _scheduleItemStartDateSupervisorCheckBox = new CheckBox(), _scheduleItemStartDateChangedAssignedCheckBox = new CheckBox(),
                _siStartDateStaffSearchTextBox = new StaffSearchTextBox(), _scheduleItemStartDateEmailCheckBox = new CheckBox());
            Row(_scheduleItemCompleteDateChangedEnteredCheckBox = new CheckBox(), _scheduleItemCompleteDateSupervisorCheckBox = new CheckBox(), _scheduleItemCompleteDateChangedAssignedCheckBox = new CheckBox(),
                _scheduleItemCompleteDateChangedStaffTextBox = new StaffSearchTextBox(), _scheduleItemCompleteDateEmailCheckBox = new CheckBox());
            Row(_scheduleItemIsCompletedEnteredCheckBox = new CheckBox(), _scheduleItemIsCompletedSupervisorCheckBox = new CheckBox(), null,
                _scheduleItemIsCompletedStaffListTextBox = new StaffSearchTextBox(), _scheduleItemIsCompletedEmailCheckBox = new CheckBox());
            Row(_scheduleItemNotCompletedOnTimeEnteredCheckBox = new CheckBox(), _scheduleItemNotCompletedOnTimeSupervisorCheckBox = new CheckBox(), null,
                _scheduleItemNotCompletedOnTimeStaffListTextBox = new StaffSearchTextBox(), _scheduleItemNotCompletedOnTimeEmailCheckBox = new CheckBox());
            Row(_scheduleItemUnassignedEnteredCheckBox = new CheckBox(), _scheduleItemUnassignedSupervisorCheckBox = new CheckBox(), null,
                _scheduleItemUnassignedStaffListTextBox = new StaffSearchTextBox(), _scheduleItemUnassignedEmailCheckBox = new CheckBox());

            AutoScroll = true;
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "MonitoredEventSetupControl";
            Size = new System.Drawing.Size(760, 620);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>Adds a section header across the table, then its row of column captions.</summary>
        private void Section(Label header, params Control[] captions)
        {
            header.Dock = DockStyle.Fill;
            header.AutoSize = true;
            var row = tableLayoutPanel1.RowCount++;
            tableLayoutPanel1.Controls.Add(header, 0, row);
            tableLayoutPanel1.SetColumnSpan(header, 6);
            AddRow(captions);
        }

        /// <summary>Adds one monitored event: event box, two recipient boxes, staff list and e-mail box.</summary>
        private void Row(CheckBox eventCheckBox, CheckBox recipient1, CheckBox recipient2, StaffSearchTextBox staffList, CheckBox emailCheckBox)
        {
            eventCheckBox.AutoSize = true;
            foreach (var checkBox in new[] { eventCheckBox, recipient1, recipient2, emailCheckBox })
                if (checkBox != null) checkBox.CheckedChanged += Control_ValueChanged;
            if (staffList != null)
            {
                staffList.Dock = DockStyle.Fill;
                staffList.ValueChanged += Control_ValueChanged;
            }
            AddRow(eventCheckBox, recipient1, recipient2, staffList, emailCheckBox, null);
        }

        private void AddRow(params Control[] cells)
        {
            var row = tableLayoutPanel1.RowCount++;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            for (var column = 0; column < cells.Length; column++)
            {
                if (cells[column] == null) continue;
                tableLayoutPanel1.Controls.Add(cells[column], column, row);
            }
        }
    }
}
