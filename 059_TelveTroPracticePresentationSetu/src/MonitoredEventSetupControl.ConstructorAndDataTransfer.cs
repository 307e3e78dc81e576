/*
 * Connects the monitored-event notification settings screen to a MonitoredEventSetupFacade, with
 * one row of controls for each event. The constructor groups each event's controls into an
 * EventRowData and passes null for any control that row lacks. When the control loads, RefreshData
 * asks the facade to Load, sets every caption through PerformTranslation, and copies each facade
 * record into its row with LoadOneRow. PrepareSave runs the reverse copy for every row with
 * TransferDataFromUserInterface, then calls PrepareUpdate on the same facade. Loading and saving
 * share the pairing of each row with its facade record, so a new event needs a matching line in
 * both lists.
 */
using System;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;

namespace TelveTro.Practice.Presentation.Setup
{
  public partial class MonitoredEventSetupControl : UserControl, ITranslator
  {
    /// <summary>
    /// Builds the facade and the designer controls, then fills the EventRowData fields from those
    /// controls. No data is read from the facade here; that waits for OnLoad and RefreshData.
    /// </summary>
    public MonitoredEventSetupControl()
    {
      // The facade exists before any control is created, so DataSource can be read or set as soon
      // as construction finishes.
      _facade = new MonitoredEventSetupFacade();

      // The control fields read by the EventRowData constructors below are set up here, so this
      // call must stay ahead of them or every row would capture null controls.
      InitializeComponent();

      // Each row bundles the controls for one monitored event, and positions with nothing to hold
      // get null. LoadOneRow and TransferDataFromUserInterface skip null optional members. Both
      // read SelectedCheckbox without a null check, so each row needs one. This row and the WIP
      // row below are the only ones that fill the last two positions, with the partner and manager
      // checkboxes.
      _clientArLimitExceededRowData = new EventRowData(
        _clientArStaffSearchTextBox,
        _clientArLimitExceededCheckBox,
        _clientArStaffSearchTextBox,
        null,
        null,
        _clientArNotifyByEmailCheckBox,
        null,
        _clientArPartnerCheckBox,
        _clientArManagerCheckBox);
      _clientWipLimitExceededRowData = new EventRowData(
        _clientWipStaffSearchTextBox,
        _clientWipLimitExceededCheckBox,
        _clientWipStaffSearchTextBox,
        null,
        null,
        _clientWipNotifyByEmailCheckBox,
        null,
        _clientWipPartnerCheckBox,
        _clientWipManagerCheckBox);
      // The four project rows fill the fourth and fifth positions with their responsible and
      // assigned checkboxes. The task row below fills only the fifth.
      _projectAssignedStaffRowData = new EventRowData(
        _projectAssignedStaffSearchTextBoxList,
        _projectAssignedStaffCheckbox,
        _projectAssignedStaffSearchTextBoxList,
        _projectAssignedStaffResponsibleCheckbox,
        _projectAssignedStaffAssignedCheckbox,
        _projectAssignedEmailCheckbox,
        null,
        null,
        null);
      _projectDueDateRowData = new EventRowData(
        _projectDueDateSearchTextBox,
        _projectDueDateCheckbox,
        _projectDueDateSearchTextBox,
        _projectDueDateResponsibleCheckbox,
        _projectDueDateAssignedCheckbox,
        _projectDueDateEmailCheckbox,
        null,
        null,
        null);
      _projectReceivedDateRowData = new EventRowData(
        _projectReceivedDateSearchTextBox,
        _projectReceivedDateCheckbox,
        _projectReceivedDateSearchTextBox,
        _projectReceivedDateResponsibleCheckbox,
        _projectReceivedDateAssignedCheckbox,
        _projectReceivedDateEmailCheckbox,
        null,
        null,
        null);
      _projectWasExtendedRowData = new EventRowData(
        _projectWasExtendedSearchTextBox,
        _projectWasExtendedCheckbox,
        _projectWasExtendedSearchTextBox,
        _projectWasExtendedResponsibleCheckbox,
        _projectWasExtendedAssignedCheckbox,
        _projectWasExtendedEmailCheckbox,
        null,
        null,
        null);
      _taskAssignedStaffRowData = new EventRowData(
        _taskAssignedStaffSearchTextBoxList,
        _taskAssignedStaffCheckbox,
        _taskAssignedStaffSearchTextBoxList,
        null,
        _taskAssignedStaffAssignedCheckbox,
        _taskAssignedEmailCheckbox,
        null,
        null,
        null);
      // These two rows pass the same checkbox in the first two positions and null where other rows
      // pass a staff search box. LoadOneRow therefore leaves any stored staff key out of the
      // screen for them, and TransferDataFromUserInterface writes 0 for it when the row is
      // checked.
      _taskIsReadyRowData = new EventRowData(_taskIsReadyCheckbox, _taskIsReadyCheckbox, null, null, null, _taskIsReadyEmailCheckbox, null, null, null);
      _phoneMessageReceivedRowData = new EventRowData(_phoneMessageCheckBox, _phoneMessageCheckBox, null, null, null, _phoneMessageEmailCheckBox, null, null, null);
      // The portal and file transfer rows put their event checkbox first and add a staff search
      // box, but no assigned, responsible or supervisor checkbox. The signed row below also adds
      // partner and manager checkboxes.
      _portalRegisteredRowData = new EventRowData(
        _portalRegisteredCheckBox,
        _portalRegisteredCheckBox,
        _portalRegisteredStaffSearchTextBox,
        null,
        null,
        _portalRegisteredEmailCheckBox,
        null,
        null,
        null);
      _fileTransferCompletedRowData = new EventRowData(
        _fileTransferCompleteCheckBox,
        _fileTransferCompleteCheckBox,
        _fileTransferCompleteStaffSearchTextBox,
        null,
        null,
        _fileTransferCompleteEmailCheckBox,
        null,
        null,
        null);
      _fileAvailableRowData = new EventRowData(
        _fileAvailableCheckBox,
        _fileAvailableCheckBox,
        _fileAvailableStaffSearchTextBox,
        null,
        null,
        _fileAvailableEmailCheckBox,
        null,
        null,
        null);
      _fileTransferSignedRowData = new EventRowData(
        _fileTransferSignedCheckBox,
        _fileTransferSignedCheckBox,
        _fileTransferSignedStaffSearchTextBox,
        null,
        null,
        _fileTransferSignedEmailCheckBox,
        null,
        _fileTransferSignedPartnerCheckBox,
        _fileTransferSignedManagerCheckBox);
      _fileTransferDownloadedRowData = new EventRowData(
        _fileTransferDownloadedCheckBox,
        _fileTransferDownloadedCheckBox,
        _fileTransferDownloadedStaffSearchTextBox,
        null,
        null,
        _fileTransferDownloadedEmailCheckBox,
        null,
        null,
        null);
      // The benefit and schedule-item rows pass their email checkbox first as well as sixth, and
      // add a supervisor checkbox in the seventh position. Only the benefit-status and two
      // schedule-date rows also pass an assigned checkbox.
      _benefitTimeUsedRowData = new EventRowData(
        _benefitTimeUsedEmailCheckBox,
        _benefitTimeUsedCheckBox,
        _benefitTimeUsedStaffSearchTextBoxList,
        null,
        null,
        _benefitTimeUsedEmailCheckBox,
        _benefitTimeUsedSupervisorCheckBox,
        null,
        null);
      _benefitTimeLostRowData = new EventRowData(
        _benefitTimeLostEmailCheckBox,
        _benefitTimeLostCheckBox,
        _benefitTimeLostStaffSearchTextBoxList,
        null,
        null,
        _benefitTimeLostEmailCheckBox,
        _benefitTimeLostSupervisorCheckBox,
        null,
        null);
      _benefitTimeEarnedEnteredRowData = new EventRowData(
        _benefitTimeEarnedEnteredEmailCheckBox,
        _benefitTimeEarnedEnteredCheckBox,
        _benefitTimeEarnedEnteredStaffSearchTextBoxList,
        null,
        null,
        _benefitTimeEarnedEnteredEmailCheckBox,
        _benefitTimeEarnedEnteredSupervisorCheckBox,
        null,
        null);
      _benefitRequestEnteredRowData = new EventRowData(
        _benefitRequestEnteredEmailCheckBox,
        _benefitRequestEnteredCheckBox,
        _benefitRequestEnteredStaffSearchTextBoxList,
        null,
        null,
        _benefitRequestEnteredEmailCheckBox,
        _benefitRequestEnteredSupervisorCheckBox,
        null,
        null);
      _benefitStatusChangedRowData = new EventRowData(
        _benefitStatusChangedEmailCheckBox,
        _benefitStatusChangedCheckBox,
        _benefitStatusChangedStaffTextBox,
        null,
        _benefitStatusChangedAssignedCheckBox,
        _benefitStatusChangedEmailCheckBox,
        _benefitStatusChangedSupervisorCheckBox,
        null,
        null);
      _scheduleItemStartDateEnteredRowData = new EventRowData(
        _scheduleItemStartDateEmailCheckBox,
        _scheduleItemStartDateEnteredCheckBox,
        _siStartDateStaffSearchTextBox,
        null,
        _scheduleItemStartDateChangedAssignedCheckBox,
        _scheduleItemStartDateEmailCheckBox,
        _scheduleItemStartDateSupervisorCheckBox,
        null,
        null);
      _scheduleItemCompleteDateEnteredRowData = new EventRowData(
        _scheduleItemCompleteDateEmailCheckBox,
        _scheduleItemCompleteDateChangedEnteredCheckBox,
        _scheduleItemCompleteDateChangedStaffTextBox,
        null,
        _scheduleItemCompleteDateChangedAssignedCheckBox,
        _scheduleItemCompleteDateEmailCheckBox,
        _scheduleItemCompleteDateSupervisorCheckBox,
        null,
        null);
      _scheduleItemCompletedEnteredRowData = new EventRowData(
        _scheduleItemIsCompletedEmailCheckBox,
        _scheduleItemIsCompletedEnteredCheckBox,
        _scheduleItemIsCompletedStaffListTextBox,
        null,
        null,
        _scheduleItemIsCompletedEmailCheckBox,
        _scheduleItemIsCompletedSupervisorCheckBox,
        null,
        null);
      _scheduleItemNotCompletedEnteredRowData = new EventRowData(
        _scheduleItemNotCompletedOnTimeEmailCheckBox,
        _scheduleItemNotCompletedOnTimeEnteredCheckBox,
        _scheduleItemNotCompletedOnTimeStaffListTextBox,
        null,
        null,
        _scheduleItemNotCompletedOnTimeEmailCheckBox,
        _scheduleItemNotCompletedOnTimeSupervisorCheckBox,
        null,
        null);
      _scheduleItemUnassignedEnteredRowData = new EventRowData(
        _scheduleItemUnassignedEmailCheckBox,
        _scheduleItemUnassignedEnteredCheckBox,
        _scheduleItemUnassignedStaffListTextBox,
        null,
        null,
        _scheduleItemUnassignedEmailCheckBox,
        _scheduleItemUnassignedSupervisorCheckBox,
        null,
        null);
      // Captions are set here only when ZenlelixEnvironment.InVisualStudio is false. RefreshData
      // calls PerformTranslation again at load time in any case.
      if (!ZenlelixEnvironment.InVisualStudio)
      {
        PerformTranslation();
      }
    }

    /// <summary>
    /// Passes straight through to the facade's DataSet so callers can share data with it without
    /// touching the facade.
    /// </summary>
    public DataSet DataSource
    {
      // Returns null instead of throwing if the facade has not been created.
      get => _facade?.DataSource;
      set
      {
        // A value assigned while there is no facade is dropped, not stored for later.
        if (_facade is not null)
        {
          _facade.DataSource = value;
        }
      }
    }

    /// <summary>
    /// Copies one facade record into its row of controls. Optional controls that are null in the
    /// row are left out, and their record values are ignored.
    /// </summary>
    private static void LoadOneRow(EventRowData rowData, MonitoredEventSetupRecordData recordData)
    {
      // The main checkbox is set without a null check, so every row must supply one.
      rowData.SelectedCheckbox.Checked = recordData.Checkbox;
      if (rowData.StaffSearchTextBox is not null)
      {
        // A stored staff key of 0 means no staff member is chosen. For example, StaffKey 42
        // selects key 42, while 0 clears the box by setting DBNull.Value.
        // TransferDataFromUserInterface maps DBNull back to 0.
        if (recordData.StaffKey != 0)
        {
          rowData.StaffSearchTextBox.Key = recordData.StaffKey;
        }
        else
        {
          rowData.StaffSearchTextBox.Key = DBNull.Value;
        }
      }

      // Each remaining flag is copied only when the row has the matching checkbox. A record value
      // of true for a missing control has no effect on screen.
      if (rowData.AssignedCheckbox is not null)
      {
        rowData.AssignedCheckbox.Checked = recordData.AssignedStaff;
      }

      if (rowData.ResponsibleCheckbox is not null)
      {
        rowData.ResponsibleCheckbox.Checked = recordData.ResponsibleStaff;
      }

      if (rowData.EmailCheckbox is not null)
      {
        rowData.EmailCheckbox.Checked = recordData.SendEmail;
      }

      if (rowData.SupervisorCheckBox is not null)
      {
        rowData.SupervisorCheckBox.Checked = recordData.Supervisor;
      }

      if (rowData.PartnerCheckBox is not null)
      {
        rowData.PartnerCheckBox.Checked = recordData.Partner;
      }

      // The row member that holds the manager checkbox is named Manager rather than
      // ManagerCheckBox, but it is used the same way as the partner checkbox above.
      if (rowData.Manager is not null)
      {
        rowData.Manager.Checked = recordData.Manager;
      }
    }

    /// <summary>
    /// Data is loaded here and not in the constructor, so the facade's Load runs only when the
    /// control is actually shown.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      SetBackColorStuff();
      // In the designer, the facade is not loaded and the rows keep their designer defaults.
      if (!DesignMode)
      {
        RefreshData();
      }
    }

    /// <summary>
    /// Sets every caption from resource strings, filling in placeholders with the firm's glossary
    /// terms. It can be called more than once; each call overwrites the same Text properties with
    /// current values.
    /// </summary>
    public void PerformTranslation()
    {
      // Each term below is read through GetGlossaryTerm and its Singular property, including those
      // stored in variables named as plurals. For example, clientPlural holds the singular Client
      // term and fileTransferPluralTerm holds the singular form of the FileTransfers term.
      var glossaryTerms = GlossaryTerms.Instance;

      var clientPlural = glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Singular;
      var staffTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.StaffFull).Singular;
      var projectTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Singular;
      var taskTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Task).Singular;
      var fileTransferTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.FileTransfer).Singular;
      var timeOff = glossaryTerms.GetGlossaryTerm(CustomTerm.TimeOff).Singular;
      var benefitRequestTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.BenefitRequest).Singular;
      var scheduleTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Schedule).Singular;
      var fileTransferPluralTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.FileTransfers).Singular;
      var clientsPluralTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.ClientsPlural).Singular;
      var partnerTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Partner).Singular;
      var managerTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Manager).Singular;

      // The AR and WIP captions use their resource text as-is. The other event captions go through
      // StringFormatter.Format, which fills the resource string's placeholders with the terms in
      // the order given.
      _clientArLimitExceededCheckBox.Text = SetupStrings.FirmSetup_NotificationTabClientArLimitExceededCheckBoxText;
      _clientWipLimitExceededCheckBox.Text = SetupStrings.FirmSetup_NotificationTabClientWipLimitExceededCheckBoxText;
      // Argument order follows the placeholders in each resource string. Swapping staffTerm and
      // projectTerm here would swap the words in the caption.
      _projectAssignedStaffCheckbox.Text = StringFormatter.Format(
        SetupStrings.FirmSetup_NotificationTabProjectAssignedStaffCheckboxText,
        staffTerm,
        projectTerm);
      _projectDueDateCheckbox.Text = StringFormatter.Format(SetupStrings.FirmSetup_NotificationTabProjectDueDateCheckboxText, projectTerm);
      _projectReceivedDateCheckbox.Text = StringFormatter.Format(
        SetupStrings.FirmSetup_NotificationTabProjectReceivedDateCheckboxText,
        projectTerm);
      _projectWasExtendedCheckbox.Text = StringFormatter.Format(SetupStrings.FirmSetup_NotificationTabProjectWasExtendedCheckboxText, projectTerm);
      _taskAssignedStaffCheckbox.Text = StringFormatter.Format(
        SetupStrings.FirmSetup_NotificationTabTaskAssignedStaffCheckboxText,
        projectTerm,
        taskTerm,
        clientPlural);
      _taskIsReadyCheckbox.Text = StringFormatter.Format(SetupStrings.FirmSetup_NotificationTabTaskIsReadyCheckboxText, clientPlural, taskTerm);
      _phoneMessageCheckBox.Text = StringFormatter.Format(
        SetupStrings.FirmSetup_NotificationTabPhoneMessageCheckBoxText,
        clientPlural,
        fileTransferPluralTerm);
      _portalRegisteredCheckBox.Text = StringFormatter.Format(SetupStrings.FirmSetup_NotificationTabPortalRegisteredCheckBoxText, clientPlural);
      _fileTransferCompleteCheckBox.Text = StringFormatter.Format(
        SetupStrings.FirmSetup_NotificationTabFileTransferCompleteCheckBoxText,
        clientPlural);
      _fileAvailableCheckBox.Text = StringFormatter.Format(
        SetupStrings.FirmSetup_NotificationTabFileAvailableCheckBoxText,
        clientPlural,
        fileTransferTerm);
      _fileTransferSignedCheckBox.Text = StringFormatter.Format(
        SetupStrings.FirmSetup_NotificationTabFileTransferSignedCheckBoxText,
        clientPlural);
      _fileTransferDownloadedCheckBox.Text = StringFormatter.Format(
        SetupStrings.FirmSetup_NotificationTabFileTransferDownloadedCheckBoxText,
        clientPlural);
      _benefitTimeLostCheckBox.Text = StringFormatter.Format(SetupStrings.FirmSetup_NotificationTabBenefitTimeLostCheckBoxText, timeOff);
      _benefitTimeUsedCheckBox.Text = StringFormatter.Format(SetupStrings.FirmSetup_NotificationTabBenefitTimeUsedCheckBoxText, timeOff);
      _benefitRequestEnteredCheckBox.Text = StringFormatter.Format(
        SetupStrings.FirmSetup_NotificationTabBenefitRequestEnteredCheckBoxText,
        benefitRequestTerm);
      _benefitStatusChangedCheckBox.Text = StringFormatter.Format(
        SetupStrings.FirmSetup_NotificationTabBenefitStatusChangedCheckBoxText,
        benefitRequestTerm);
      _scheduleItemStartDateEnteredCheckBox.Text = StringFormatter.Format(
        SetupStrings.FirmSetup_NotificationTabScheduleItemStartDateEnteredCheckBoxText,
        scheduleTerm);
      _scheduleItemCompleteDateChangedEnteredCheckBox.Text = StringFormatter.Format(
        SetupStrings.FirmSetup_NotificationTabScheduleItemCompleteDateChangedEnteredCheckBoxText,
        scheduleTerm);
      _scheduleItemIsCompletedEnteredCheckBox.Text = StringFormatter.Format(
        SetupStrings.FirmSetup_NotificationTabScheduleItemIsCompletedEnteredCheckBoxText,
        scheduleTerm);
      _scheduleItemNotCompletedOnTimeEnteredCheckBox.Text = StringFormatter.Format(
        SetupStrings.FirmSetup_NotificationTabScheduleItemNotCompletedOnTimeEnteredCheckBoxText,
        scheduleTerm);
      _scheduleItemUnassignedEnteredCheckBox.Text = StringFormatter.Format(
        SetupStrings.FirmSetup_NotificationTabScheduleItemUnassignedEnteredCheckBoxText,
        scheduleTerm);

      // Section headers use the same glossary terms as the event captions, so a renamed term
      // changes headers and rows together.
      _securityOptionsHeaderLabel.Text = StringFormatter.Format(SetupStrings.FirmSetup_NotificationTabSecurityOptionsHeaderLabelText, clientPlural);
      _clientManagementHeaderLabel.Text = StringFormatter.Format(
        SetupStrings.FirmSetup_NotificationTabClientManagementHeaderLabelText,
        clientsPluralTerm);
      _projectManagementHeaderLabel.Text = StringFormatter.Format(
        SetupStrings.FirmSetup_NotificationTabProjectManagementHeaderLabelText,
        projectTerm);

      // The time-earned caption takes no glossary term. The time-used and time-lost captions are
      // set again here with the same values as above, so the result does not depend on which
      // assignment runs last.
      _benefitTimeEarnedEnteredCheckBox.Text = SetupStrings.FirmSetup_NotificationTabBenefitTimeEarnedEnteredCheckBoxText;
      _benefitTimeUsedCheckBox.Text = StringFormatter.Format(SetupStrings.FirmSetup_NotificationTabBenefitTimeUsedCheckBoxText, timeOff);
      _benefitTimeLostCheckBox.Text = StringFormatter.Format(SetupStrings.FirmSetup_NotificationTabBenefitTimeLostCheckBoxText, timeOff);

      // The column headers for the notify, monitored-event and notify-by-email columns repeat once
      // for each section of the table, so each copy gets the same resource string.
      _clientNotifyLabel.Text = SetupStrings.FirmSetup_NotificationTabNotifyLabelText;
      _staffManagementNotifyLabel.Text = SetupStrings.FirmSetup_NotificationTabNotifyLabelText;
      _notifyLabel.Text = SetupStrings.FirmSetup_NotificationTabNotifyLabelText;
      _descriptionLabel.Text = SetupStrings.FirmSetup_NotificationTabMonitoredEventLabelText;
      _galsaVelscriptionLabel.Text = SetupStrings.FirmSetup_NotificationTabMonitoredEventLabelText;
      _clientManagementMonitoredEventHeaderLabel.Text = SetupStrings.FirmSetup_NotificationTabMonitoredEventLabelText;
      _staffManagementMonitoredEventLabel.Text = SetupStrings.FirmSetup_NotificationTabMonitoredEventLabelText;
      _clientNotifyByEmailTextBox.Text = SetupStrings.FirmSetup_NotificationTabNotifyByEmailLabel;
      _notifyEmailTextBox.Text = SetupStrings.FirmSetup_NotificationTabNotifyByEmailLabel;
      _clientManagementNotifyByEmailTextBox.Text = SetupStrings.FirmSetup_NotificationTabNotifyByEmailLabel;
      _staffManagementNotifyByEmailTextBoxHeader.Text = SetupStrings.FirmSetup_NotificationTabNotifyByEmailLabel;
      _clientManagementNotifyLabel.Text = SetupStrings.FirmSetup_NotificationTabNotifyLabelText;
      // Partner, manager and staff column headers show the firm's glossary words directly, with no
      // resource string.
      _clientPartnerTextBox.Text = partnerTerm;
      _clientManagerTextBox.Text = managerTerm;
      _clientManagementPartnerTextBoxHeader.Text = partnerTerm;
      _clientManagementManagerTextBoxHeader.Text = managerTerm;
      _staffManagementAssignedStaffTextBoxHeader.Text = staffTerm;
      _assignedStaffTextBox.Text = staffTerm;

      _responsibleStaffTextBox.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.ResponsibleStaff).Singular;
      _taskAssignedTextBox.Text = clientPlural;
      _staffManagementTextBoxHeader.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular;
      _clientHeaderLabel1.Text = clientsPluralTerm;

      // The captions just set can change the table's preferred size. Copying that size into
      // AutoScrollMinSize makes the control scroll when the relabeled table no longer fits.
      AutoScrollMinSize = tableLayoutPanel1.PreferredSize;
    }

    /// <summary>
    /// Reloads every row from a fresh facade Load. The order matters: load the data, set captions,
    /// configure the staff boxes, fill the rows, then call SetErrors on the filled controls.
    /// </summary>
    public void RefreshData()
    {
      // _refreshing is true from here until every row is filled and SetErrors has run, covering
      // all the programmatic control changes below.
      _refreshing = true;

      // A facade is created again only if it is null, so a facade set up by the constructor is
      // reused and reloaded, not replaced.
      if (_facade is null)
      {
        _facade = new MonitoredEventSetupFacade();
      }

      // LoadOneRow below reads the facade's record properties, so they must be filled by this call
      // before any row is copied.
      _facade.Load();

      // Captions are reapplied on every refresh, so glossary changes made since construction
      // appear on screen.
      PerformTranslation();

      // Every staff box is set to list only active staff and to show descriptions. This happens
      // before LoadOneRow assigns keys, so each key is resolved under these settings.
      Action<StaffSearchTextBox> updateStaffSearchTextBox = staffSearchTextBox =>
      {
        staffSearchTextBox.FilterActiveOnly = true;
        staffSearchTextBox.UseDescriptionForDisplayMember = true;
      };

      updateStaffSearchTextBox(_projectAssignedStaffSearchTextBoxList);
      updateStaffSearchTextBox(_projectDueDateSearchTextBox);
      updateStaffSearchTextBox(_projectReceivedDateSearchTextBox);
      updateStaffSearchTextBox(_projectWasExtendedSearchTextBox);
      updateStaffSearchTextBox(_taskAssignedStaffSearchTextBoxList);
      updateStaffSearchTextBox(_benefitTimeEarnedEnteredStaffSearchTextBoxList);
      updateStaffSearchTextBox(_benefitTimeLostStaffSearchTextBoxList);
      updateStaffSearchTextBox(_benefitTimeUsedStaffSearchTextBoxList);
      updateStaffSearchTextBox(_scheduleItemCompleteDateChangedStaffTextBox);
      updateStaffSearchTextBox(_scheduleItemIsCompletedStaffListTextBox);
      updateStaffSearchTextBox(_scheduleItemNotCompletedOnTimeStaffListTextBox);
      updateStaffSearchTextBox(_siStartDateStaffSearchTextBox);
      updateStaffSearchTextBox(_scheduleItemUnassignedStaffListTextBox);
      // The benefit staff boxes are configured a second time here. The lambda only assigns fixed
      // values, so a repeat call has no further effect.
      updateStaffSearchTextBox(_benefitTimeUsedStaffSearchTextBoxList);
      updateStaffSearchTextBox(_benefitTimeLostStaffSearchTextBoxList);
      updateStaffSearchTextBox(_benefitTimeEarnedEnteredStaffSearchTextBoxList);
      updateStaffSearchTextBox(_benefitRequestEnteredStaffSearchTextBoxList);
      updateStaffSearchTextBox(_benefitStatusChangedStaffTextBox);
      updateStaffSearchTextBox(_clientWipStaffSearchTextBox);
      updateStaffSearchTextBox(_clientArStaffSearchTextBox);
      updateStaffSearchTextBox(_fileTransferDownloadedStaffSearchTextBox);
      updateStaffSearchTextBox(_portalRegisteredStaffSearchTextBox);
      updateStaffSearchTextBox(_fileTransferCompleteStaffSearchTextBox);
      updateStaffSearchTextBox(_fileAvailableStaffSearchTextBox);
      updateStaffSearchTextBox(_fileTransferSignedStaffSearchTextBox);

      // Each row is paired with one facade record property. PrepareSave must keep the same
      // pairings, or values would be saved under a different event than the one they were loaded
      // from.
      LoadOneRow(_clientArLimitExceededRowData, _facade.ClientARLimitExceededChangedData);
      LoadOneRow(_clientWipLimitExceededRowData, _facade.ClientWipLimitExceededChangedData);
      LoadOneRow(_projectAssignedStaffRowData, _facade.ProjectAssignedStaffChangedData);
      LoadOneRow(_projectDueDateRowData, _facade.ProjectDueDateChangedData);
      LoadOneRow(_projectReceivedDateRowData, _facade.ProjectInfoReceivedChangedData);
      LoadOneRow(_projectWasExtendedRowData, _facade.ProjectWasExtendedData);
      LoadOneRow(_taskAssignedStaffRowData, _facade.TaskAssignedStaffChangedData);
      LoadOneRow(_taskIsReadyRowData, _facade.TaskIsReadyData);
      LoadOneRow(_phoneMessageReceivedRowData, _facade.PhoneMessageData);
      LoadOneRow(_portalRegisteredRowData, _facade.PortalRegisteredData);
      LoadOneRow(_fileTransferCompletedRowData, _facade.FileTransferCompletedData);
      LoadOneRow(_fileAvailableRowData, _facade.FileAvailableData);
      LoadOneRow(_fileTransferSignedRowData, _facade.FileTransferSignedData);
      LoadOneRow(_fileTransferDownloadedRowData, _facade.FileTransferDownloadedData);
      LoadOneRow(_benefitTimeUsedRowData, _facade.BenefitTimeUsedChangedData);
      LoadOneRow(_benefitTimeEarnedEnteredRowData, _facade.BenefitTimeEarnedEnteredChangedData);
      LoadOneRow(_benefitTimeLostRowData, _facade.BenefitTimeLostChangedData);
      LoadOneRow(_benefitRequestEnteredRowData, _facade.BenefitRequestEnteredChangedData);
      LoadOneRow(_benefitStatusChangedRowData, _facade.BenefitStatusChangedData);
      LoadOneRow(_scheduleItemStartDateEnteredRowData, _facade.SIStartDateEnteredChangeData);
      LoadOneRow(_scheduleItemCompleteDateEnteredRowData, _facade.SICompleteDateEnteredChangeData);
      LoadOneRow(_scheduleItemCompletedEnteredRowData, _facade.SIisCompleteDateEnteredChangeData);
      LoadOneRow(_scheduleItemNotCompletedEnteredRowData, _facade.ScheduleItemNotCompletedChangeData);
      LoadOneRow(_scheduleItemUnassignedEnteredRowData, _facade.SIUnassignedEnteredChangeData);

      // Runs after every row is filled, so it sees the final loaded state of all the controls.
      SetErrors();

      // Cleared only at the end, so _refreshing stays true through SetErrors as well.
      _refreshing = false;
    }

    /// <summary>
    /// Copies one row's controls back into its facade record, reversing LoadOneRow.
    /// </summary>
    private void TransferDataFromUserInterface(MonitoredEventSetupRecordData recordData, EventRowData uiRowData)
    {
      // The enabled flag is always copied. The fields after it are written only when the row is
      // checked.
      recordData.Checkbox = uiRowData.SelectedCheckbox.Checked;
      // Setting an empty error string clears any error icon that the ErrorProvider shows beside
      // the row's first control.
      _errorProvider.SetError(uiRowData.BangControl, string.Empty);

      // For an unchecked row, the record keeps whatever staff key and flags it already held, so
      // those settings return if the event is enabled again later.
      if (uiRowData.SelectedCheckbox.Checked)
      {
        // Both null and DBNull.Value mean no staff is chosen. Any other key is cast to int. For
        // example, a key of 42 stores 42, while an empty box stores 0, the same value LoadOneRow
        // maps back to DBNull.
        if (uiRowData.StaffSearchTextBox is not null && uiRowData.StaffSearchTextBox.Key is not null && uiRowData.StaffSearchTextBox.Key != DBNull.Value)
        {
          recordData.StaffKey = (int)uiRowData.StaffSearchTextBox.Key;
        }
        else
        {
          recordData.StaffKey = 0;
        }

        // When a row has no control for a flag, that flag is forced to false for a checked row
        // rather than kept. For example, the task-is-ready row always saves AssignedStaff,
        // ResponsibleStaff, Supervisor, Partner and Manager as false.
        if (uiRowData.AssignedCheckbox is not null)
        {
          recordData.AssignedStaff = uiRowData.AssignedCheckbox.Checked;
        }
        else
        {
          recordData.AssignedStaff = false;
        }

        if (uiRowData.ResponsibleCheckbox is not null)
        {
          recordData.ResponsibleStaff = uiRowData.ResponsibleCheckbox.Checked;
        }
        else
        {
          recordData.ResponsibleStaff = false;
        }

        if (uiRowData.EmailCheckbox is not null)
        {
          recordData.SendEmail = uiRowData.EmailCheckbox.Checked;
        }
        else
        {
          recordData.SendEmail = false;
        }

        if (uiRowData.SupervisorCheckBox is not null)
        {
          recordData.Supervisor = uiRowData.SupervisorCheckBox.Checked;
        }
        else
        {
          recordData.Supervisor = false;
        }

        if (uiRowData.PartnerCheckBox is not null)
        {
          recordData.Partner = uiRowData.PartnerCheckBox.Checked;
        }
        else
        {
          recordData.Partner = false;
        }

        if (uiRowData.Manager is not null)
        {
          recordData.Manager = uiRowData.Manager.Checked;
        }
        else
        {
          recordData.Manager = false;
        }
      }
    }

    /// <summary>
    /// Writes every row back into the facade records and then calls PrepareUpdate. It uses the
    /// facade created by the constructor or RefreshData and does not check it for null.
    /// </summary>
    public void PrepareSave()
    {
      // The pairings must match those in RefreshData. The order here differs only among the
      // benefit rows, and each call touches only its own record.
      TransferDataFromUserInterface(_facade.ClientARLimitExceededChangedData, _clientArLimitExceededRowData);
      TransferDataFromUserInterface(_facade.ClientWipLimitExceededChangedData, _clientWipLimitExceededRowData);
      TransferDataFromUserInterface(_facade.ProjectAssignedStaffChangedData, _projectAssignedStaffRowData);
      TransferDataFromUserInterface(_facade.ProjectDueDateChangedData, _projectDueDateRowData);
      TransferDataFromUserInterface(_facade.ProjectInfoReceivedChangedData, _projectReceivedDateRowData);
      TransferDataFromUserInterface(_facade.ProjectWasExtendedData, _projectWasExtendedRowData);
      TransferDataFromUserInterface(_facade.TaskAssignedStaffChangedData, _taskAssignedStaffRowData);
      TransferDataFromUserInterface(_facade.TaskIsReadyData, _taskIsReadyRowData);
      TransferDataFromUserInterface(_facade.PhoneMessageData, _phoneMessageReceivedRowData);
      TransferDataFromUserInterface(_facade.PortalRegisteredData, _portalRegisteredRowData);
      TransferDataFromUserInterface(_facade.FileTransferCompletedData, _fileTransferCompletedRowData);
      TransferDataFromUserInterface(_facade.FileAvailableData, _fileAvailableRowData);
      TransferDataFromUserInterface(_facade.FileTransferSignedData, _fileTransferSignedRowData);
      TransferDataFromUserInterface(_facade.FileTransferDownloadedData, _fileTransferDownloadedRowData);
      TransferDataFromUserInterface(_facade.BenefitTimeEarnedEnteredChangedData, _benefitTimeEarnedEnteredRowData);
      TransferDataFromUserInterface(_facade.BenefitTimeLostChangedData, _benefitTimeLostRowData);
      TransferDataFromUserInterface(_facade.BenefitTimeUsedChangedData, _benefitTimeUsedRowData);
      TransferDataFromUserInterface(_facade.BenefitRequestEnteredChangedData, _benefitRequestEnteredRowData);
      TransferDataFromUserInterface(_facade.BenefitStatusChangedData, _benefitStatusChangedRowData);
      TransferDataFromUserInterface(_facade.SIStartDateEnteredChangeData, _scheduleItemStartDateEnteredRowData);
      TransferDataFromUserInterface(_facade.SICompleteDateEnteredChangeData, _scheduleItemCompleteDateEnteredRowData);
      TransferDataFromUserInterface(_facade.SIisCompleteDateEnteredChangeData, _scheduleItemCompletedEnteredRowData);
      TransferDataFromUserInterface(_facade.ScheduleItemNotCompletedChangeData, _scheduleItemNotCompletedEnteredRowData);
      TransferDataFromUserInterface(_facade.SIUnassignedEnteredChangeData, _scheduleItemUnassignedEnteredRowData);
      // Called after all the transfers, so the update the facade prepares sees every row's current
      // values.
      _facade.PrepareUpdate();
    }
  }
}
