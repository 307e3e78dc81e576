/*
 * Declares part of a user control for setting up who gets notified when monitored events occur,
 * and holds only its state and its cleanup. The state comes in three kinds: child controls laid
 * out as one row per event, a set of EventRowData objects (one per event), and a facade field with
 * two boolean flags. Most rows pair an enabling check box with role check boxes, an email check
 * box and a staff search box. Events are grouped under project management, staff management,
 * client management and portal or file transfer headings. The class also implements ITranslator,
 * whose members are not declared in this part.
 */
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Datasharing;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
namespace TelveTro.Practice.Presentation.Setup
{
    public partial class MonitoredEventSetupControl : UserControl, ITranslator
    {
        // ReSharper disable NotAccessedField.Local
        private CaptionLabel _notifyLabel;

        /// <summary>
        /// Each project or task event row starts with an enabling check box followed by a
        /// StaffSearchTextBox. Keeping the pairs adjacent makes it easy to match each enabling box
        /// with the staff list that belongs to the same row.
        /// </summary>
        private CheckBox _projectAssignedStaffCheckbox;
        private StaffSearchTextBox _projectAssignedStaffSearchTextBoxList;

        /// <summary>
        /// The due date, received date and extended rows follow the same check box and search box
        /// pattern as the assigned staff row.
        /// </summary>
        private CheckBox _projectDueDateCheckbox;
        private StaffSearchTextBox _projectDueDateSearchTextBox;

        private CheckBox _projectReceivedDateCheckbox;
        private StaffSearchTextBox _projectReceivedDateSearchTextBox;

        private CheckBox _taskAssignedStaffCheckbox;
        private StaffSearchTextBox _taskAssignedStaffSearchTextBoxList;

        /// <summary>
        /// This field is held alongside the row controls; how it is used cannot be seen in this
        /// part of the class.
        /// </summary>
        private PracticeErrorProvider _errorProvider;
        private CheckBox _projectWasExtendedCheckbox;
        private StaffSearchTextBox _projectWasExtendedSearchTextBox;
        /// <summary>
        /// The task ready and phone message rows declare an enabling check box here with no
        /// StaffSearchTextBox, so their rows carry fewer controls than the project rows.
        /// </summary>
        private CheckBox _taskIsReadyCheckbox;
        private CheckBox _phoneMessageCheckBox;
        /// <summary>
        /// The Assigned and Responsible check boxes are per-row role options; each project row
        /// appears with one of each, declared apart from the row's enabling box.
        /// </summary>
        private CheckBox _projectAssignedStaffAssignedCheckbox;
        private CheckBox _projectAssignedStaffResponsibleCheckbox;
        private CheckBox _projectDueDateAssignedCheckbox;
        private CheckBox _projectReceivedDateAssignedCheckbox;
        private CheckBox _projectWasExtendedAssignedCheckbox;
        private CheckBox _taskAssignedStaffAssignedCheckbox;
        private CheckBox _projectWasExtendedResponsibleCheckbox;
        private CheckBox _projectReceivedDateResponsibleCheckbox;
        private CheckBox _projectDueDateResponsibleCheckbox;
        private CaptionLabel _assignedStaffTextBox;
        private CaptionLabel _responsibleStaffTextBox;

        /// <summary>
        /// The facade field is not readonly, so it can be reassigned after construction, unlike the
        /// EventRowData fields beside it.
        /// </summary>
        private MonitoredEventSetupFacade _facade;
        /// <summary>
        /// Defaults to false, like any bool field, until some code sets it.
        /// </summary>
        private bool _refreshing;
        /// <summary>
        /// Every EventRowData field is readonly with no initializer, so a constructor of this class
        /// must assign it. After construction each field keeps referring to the same object for the
        /// life of the control.
        /// </summary>
        private readonly EventRowData _clientArLimitExceededRowData;
        private readonly EventRowData _clientWipLimitExceededRowData;
        private readonly EventRowData _benefitTimeEarnedEnteredRowData;
        private readonly EventRowData _benefitTimeLostRowData;
        private readonly EventRowData _benefitTimeUsedRowData;
        private readonly EventRowData _benefitRequestEnteredRowData;
        private readonly EventRowData _benefitStatusChangedRowData;
        private readonly EventRowData _scheduleItemStartDateEnteredRowData;
        private readonly EventRowData _scheduleItemCompleteDateEnteredRowData;
        private readonly EventRowData _scheduleItemCompletedEnteredRowData;
        private readonly EventRowData _scheduleItemNotCompletedEnteredRowData;
        private readonly EventRowData _scheduleItemUnassignedEnteredRowData;
        private readonly EventRowData _projectAssignedStaffRowData;
        private readonly EventRowData _projectDueDateRowData;
        private readonly EventRowData _projectReceivedDateRowData;
        private readonly EventRowData _projectWasExtendedRowData;
        private readonly EventRowData _taskAssignedStaffRowData;
        /// <summary>
        /// Unlike the EventRowData fields around it, this label is not readonly, even though it is
        /// declared in the middle of them.
        /// </summary>
        private CaptionLabel _taskAssignedTextBox;
        private readonly EventRowData _taskIsReadyRowData;
        private readonly EventRowData _phoneMessageReceivedRowData;
        private readonly EventRowData _portalRegisteredRowData;
        private readonly EventRowData _fileTransferCompletedRowData;
        private readonly EventRowData _fileAvailableRowData;
        private readonly EventRowData _fileTransferSignedRowData;
        private readonly EventRowData _fileTransferDownloadedRowData;
        /// <summary>
        /// Email check boxes are declared as one block per section rather than beside their rows.
        /// To match one to its row, go by the event name in the field name.
        /// </summary>
        private CheckBox _projectAssignedEmailCheckbox;
        private CheckBox _taskIsReadyEmailCheckbox;
        private CheckBox _taskAssignedEmailCheckbox;
        private CheckBox _projectWasExtendedEmailCheckbox;
        private CheckBox _projectReceivedDateEmailCheckbox;
        private CheckBox _projectDueDateEmailCheckbox;
        private CaptionLabel _notifyEmailTextBox;
        private CheckBox _phoneMessageEmailCheckBox;
        /// <summary>
        /// Three header labels split the layout into sections, with one more client header declared
        /// further down.
        /// </summary>
        private HeaderLabel _securityOptionsHeaderLabel;
        private HeaderLabel _clientManagementHeaderLabel;
        private HeaderLabel _projectManagementHeaderLabel;
        /// <summary>
        /// Benefit status changed has the fullest row in the staff management section: email,
        /// enabling, supervisor and assigned check boxes plus a staff search box.
        /// </summary>
        private CheckBox _benefitStatusChangedEmailCheckBox;
        private CheckBox _benefitStatusChangedCheckBox;
        private CheckBox _benefitStatusChangedSupervisorCheckBox;
        private StaffSearchTextBox _benefitStatusChangedStaffTextBox;
        private CheckBox _scheduleItemUnassignedEmailCheckBox;
        private CheckBox _scheduleItemNotCompletedOnTimeEmailCheckBox;
        private CheckBox _scheduleItemIsCompletedEmailCheckBox;
        private CheckBox _scheduleItemCompleteDateEmailCheckBox;
        private CheckBox _scheduleItemStartDateEmailCheckBox;
        private CheckBox _benefitRequestEnteredEmailCheckBox;
        private CheckBox _benefitTimeEarnedEnteredEmailCheckBox;
        private CheckBox _benefitTimeUsedEmailCheckBox;
        private CheckBox _benefitTimeLostEmailCheckBox;
        /// <summary>
        /// Each schedule item event uses an Entered check box, a Supervisor check box and a staff
        /// list box, declared in groups of three.
        /// </summary>
        private CheckBox _scheduleItemUnassignedEnteredCheckBox;
        private CheckBox _scheduleItemUnassignedSupervisorCheckBox;
        private StaffSearchTextBox _scheduleItemUnassignedStaffListTextBox;

        private CheckBox _scheduleItemNotCompletedOnTimeEnteredCheckBox;
        private CheckBox _scheduleItemNotCompletedOnTimeSupervisorCheckBox;
        private StaffSearchTextBox _scheduleItemNotCompletedOnTimeStaffListTextBox;

        private CheckBox _scheduleItemIsCompletedEnteredCheckBox;
        private CheckBox _scheduleItemIsCompletedSupervisorCheckBox;
        private StaffSearchTextBox _scheduleItemIsCompletedStaffListTextBox;

        private CheckBox _scheduleItemCompleteDateChangedEnteredCheckBox;
        private CheckBox _scheduleItemCompleteDateSupervisorCheckBox;
        private StaffSearchTextBox _scheduleItemCompleteDateChangedStaffTextBox;

        private CheckBox _scheduleItemStartDateEnteredCheckBox;
        private CheckBox _scheduleItemStartDateSupervisorCheckBox;
        /// <summary>
        /// This search box belongs to the start date row even though its name does not follow the
        /// naming pattern of the other rows.
        /// </summary>
        private StaffSearchTextBox _siStartDateStaffSearchTextBox;

        private CaptionLabel _staffManagementMonitoredEventLabel;
        private CaptionLabel _staffManagementNotifyLabel;
        private CheckBox _benefitTimeLostCheckBox;
        private CheckBox _benefitTimeUsedCheckBox;
        private CheckBox _benefitTimeEarnedEnteredCheckBox;
        private CheckBox _benefitRequestEnteredCheckBox;
        private StaffSearchTextBox _benefitTimeLostStaffSearchTextBoxList;
        private CheckBox _benefitRequestEnteredSupervisorCheckBox;
        private StaffSearchTextBox _benefitTimeUsedStaffSearchTextBoxList;
        private CheckBox _benefitTimeEarnedEnteredSupervisorCheckBox;
        private StaffSearchTextBox _benefitTimeEarnedEnteredStaffSearchTextBoxList;
        private CheckBox _benefitTimeUsedSupervisorCheckBox;
        private StaffSearchTextBox _benefitRequestEnteredStaffSearchTextBoxList;
        private CheckBox _benefitTimeLostSupervisorCheckBox;
        private CaptionLabel _staffManagementTextBoxHeader;
        private CheckBox _benefitStatusChangedAssignedCheckBox;
        private CaptionLabel _staffManagementNotifyByEmailTextBoxHeader;
        private CaptionLabel _staffManagementAssignedStaffTextBoxHeader;
        private CaptionLabel _clientManagementNotifyByEmailTextBox;
        private CheckBox _scheduleItemCompleteDateChangedAssignedCheckBox;
        private CheckBox _scheduleItemStartDateChangedAssignedCheckBox;
        /// <summary>
        /// The two client limit rows use Partner and Manager check boxes instead of Assigned or
        /// Responsible, along with email boxes and staff search boxes.
        /// </summary>
        private CheckBox _clientWipLimitExceededCheckBox;
        private CheckBox _clientArLimitExceededCheckBox;
        private HeaderLabel _clientHeaderLabel1;
        private CaptionLabel _galsaVelscriptionLabel;
        private CaptionLabel _clientNotifyByEmailTextBox;
        private CaptionLabel _clientNotifyLabel;
        private CaptionLabel _clientManagerTextBox;
        private CaptionLabel _clientPartnerTextBox;
        private CaptionLabel _descriptionLabel;
        private CheckBox _clientWipNotifyByEmailCheckBox;
        private CheckBox _clientArNotifyByEmailCheckBox;
        private CheckBox _clientWipPartnerCheckBox;
        private CheckBox _clientWipManagerCheckBox;
        private CheckBox _clientArPartnerCheckBox;
        private CheckBox _clientArManagerCheckBox;
        private StaffSearchTextBox _clientWipStaffSearchTextBox;
        private StaffSearchTextBox _clientArStaffSearchTextBox;
        private CaptionLabel _clientManagementManagerTextBoxHeader;
        private CaptionLabel _clientManagementNotifyLabel;
        private CaptionLabel _clientManagementPartnerTextBoxHeader;
        /// <summary>
        /// Portal and file transfer rows follow the enabling, email and search box pattern. Only
        /// the signed row also has Manager and Partner check boxes.
        /// </summary>
        private CheckBox _fileTransferDownloadedEmailCheckBox;
        private CheckBox _fileTransferDownloadedCheckBox;
        private StaffSearchTextBox _fileTransferDownloadedStaffSearchTextBox;
        private CheckBox _fileTransferSignedEmailCheckBox;
        private CheckBox _fileAvailableEmailCheckBox;
        private CheckBox _fileTransferCompleteEmailCheckBox;
        private CheckBox _portalRegisteredEmailCheckBox;
        private CheckBox _portalRegisteredCheckBox;
        private CheckBox _fileTransferCompleteCheckBox;
        private CheckBox _fileAvailableCheckBox;
        private CheckBox _fileTransferSignedCheckBox;
        private StaffSearchTextBox _portalRegisteredStaffSearchTextBox;
        private StaffSearchTextBox _fileTransferCompleteStaffSearchTextBox;
        private StaffSearchTextBox _fileAvailableStaffSearchTextBox;
        private StaffSearchTextBox _fileTransferSignedStaffSearchTextBox;
        private CheckBox _fileTransferSignedManagerCheckBox;
        private CheckBox _fileTransferSignedPartnerCheckBox;
        private CaptionLabel _clientManagementMonitoredEventHeaderLabel;

        // ReSharper restore NotAccessedField.Local

        private TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Defaults to false until assigned; it is separate from the Enabled property that
        /// UserControl inherits.
        /// </summary>
        private bool _enabled;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Cleanup is left entirely to the base UserControl. Any resource this class comes to
            // own directly must be released before this call.
            base.Dispose(disposing);
        }
    }
}
