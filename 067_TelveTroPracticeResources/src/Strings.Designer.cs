namespace TelveTro.Practice.Resources
{
    public partial class Strings
    {
        public static string DisconnectedTimeEntry {
            get {
                return ResourceManager.GetString("DisconnectedTimeEntry", resourceCulture);
            }
        }

        public static string DisplayNo {
            get {
                return ResourceManager.GetString("DisplayNo", resourceCulture);
            }
        }

        public static string DisplayYes {
            get {
                return ResourceManager.GetString("DisplayYes", resourceCulture);
            }
        }

        public static string EditCommentForm_Comment {
            get {
                return ResourceManager.GetString("EditCommentForm_Comment", resourceCulture);
            }
        }

        public static string EditCommentForm_DoYouWantToKeepChanges {
            get {
                return ResourceManager.GetString("EditCommentForm_DoYouWantToKeepChanges", resourceCulture);
            }
        }

        public static string EditCommentScreen_CheckSpelling {
            get {
                return ResourceManager.GetString("EditCommentScreen_CheckSpelling", resourceCulture);
            }
        }

        public static string EditCommentScreen_InsertVariableDate {
            get {
                return ResourceManager.GetString("EditCommentScreen_InsertVariableDate", resourceCulture);
            }
        }

        public static string EditCommentScreen_StandardText {
            get {
                return ResourceManager.GetString("EditCommentScreen_StandardText", resourceCulture);
            }
        }

        public static string EditMultipleClientsPresenter_GridLabel {
            get {
                return ResourceManager.GetString("EditMultipleClientsPresenter_GridLabel", resourceCulture);
            }
        }

        public static string EditMultipleClientsPresenter_ReferralTypeNotSpecifiedError {
            get {
                return ResourceManager.GetString("EditMultipleClientsPresenter_ReferralTypeNotSpecifiedError", resourceCulture);
            }
        }

        public static string EditMultipleClientsPresenter_ResultLimitWarning {
            get {
                return ResourceManager.GetString("EditMultipleClientsPresenter_ResultLimitWarning", resourceCulture);
            }
        }

        public static string EditMultipleClientsPresenter_RightLabelMessage {
            get {
                return ResourceManager.GetString("EditMultipleClientsPresenter_RightLabelMessage", resourceCulture);
            }
        }

        public static string EditMultipleClientsPresenter_SettingActiveClientsWithInactiveEngagementsPrompt {
            get {
                return ResourceManager.GetString("EditMultipleClientsPresenter_SettingActiveClientsWithInactiveEngagementsPrompt", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_AddEngagementsRadioButton {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_AddEngagementsRadioButton", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_AddProjectsRadioButton {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_AddProjectsRadioButton", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_ChangeClientInformationRadioButton {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_ChangeClientInformationRadioButton", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_ChangeEngagementRadioButton {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_ChangeEngagementRadioButton", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_ChangeProjectRadioButton {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_ChangeProjectRadioButton", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_CheckForScheduleItemsClosingMessageCancelButton {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_CheckForScheduleItemsClosingMessageCancelButton", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_CheckForScheduleItemsClosingMessageDetailHeader {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_CheckForScheduleItemsClosingMessageDetailHeader", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_CheckForScheduleItemsClosingMessageInstruction {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_CheckForScheduleItemsClosingMessageInstruction", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_CheckForScheduleItemsClosingMessageNoButton {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_CheckForScheduleItemsClosingMessageNoButton", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_CheckForScheduleItemsClosingMessageYesButton {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_CheckForScheduleItemsClosingMessageYesButton", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_ChooseAction {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_ChooseAction", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_DefaultAddError {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_DefaultAddError", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_DefaultEditError {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_DefaultEditError", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_EditClientEngagementLabel {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_EditClientEngagementLabel", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_ExceptionColumnHeader {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_ExceptionColumnHeader", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_MergeClientsConfirmCheckbox {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_MergeClientsConfirmCheckbox", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_MergeClientsRadioButton {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_MergeClientsRadioButton", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_SelectClientsAddEngagementsLabel {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_SelectClientsAddEngagementsLabel", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_SelectClientsAddProjects {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_SelectClientsAddProjects", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_SelectClientsChangeClients {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_SelectClientsChangeClients", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_SelectClientsChangeEngagements {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_SelectClientsChangeEngagements", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_SelectClientsChangeProject {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_SelectClientsChangeProject", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_SelectClientsMergeClient {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_SelectClientsMergeClient", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_SelectDestinationClient {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_SelectDestinationClient", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_SelectEngagements {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_SelectEngagements", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_SelectProjects {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_SelectProjects", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_TitleBarText {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_TitleBarText", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_UserCanceledGeneration {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_UserCanceledGeneration", resourceCulture);
            }
        }

        public static string EditMultipleClientsScreen_UserCanceledMerge {
            get {
                return ResourceManager.GetString("EditMultipleClientsScreen_UserCanceledMerge", resourceCulture);
            }
        }

        public static string EditMultipleProjectsExtension_MainHeader {
            get {
                return ResourceManager.GetString("EditMultipleProjectsExtension_MainHeader", resourceCulture);
            }
        }

        public static string EditMultipleProjectsForm_AddExtension {
            get {
                return ResourceManager.GetString("EditMultipleProjectsForm_AddExtension", resourceCulture);
            }
        }

        public static string EditMultipleProjectsForm_AddTasks {
            get {
                return ResourceManager.GetString("EditMultipleProjectsForm_AddTasks", resourceCulture);
            }
        }

        public static string EditMultipleProjectsForm_ChangeProjectInfo {
            get {
                return ResourceManager.GetString("EditMultipleProjectsForm_ChangeProjectInfo", resourceCulture);
            }
        }

        public static string EditMultipleProjectsForm_ChooseActionMainLabel {
            get {
                return ResourceManager.GetString("EditMultipleProjectsForm_ChooseActionMainLabel", resourceCulture);
            }
        }

        public static string EditMultipleProjectsForm_EditSelectedProjects {
            get {
                return ResourceManager.GetString("EditMultipleProjectsForm_EditSelectedProjects", resourceCulture);
            }
        }

        public static string EditMultipleProjectsPresenter_BudgetAmounCalculateAutomaticallyFieldItem {
            get {
                return ResourceManager.GetString("EditMultipleProjectsPresenter_BudgetAmounCalculateAutomaticallyFieldItem", resourceCulture);
            }
        }

        public static string EditMultipleProjectsPresenter_BudgetBaseonTasksFieldItem {
            get {
                return ResourceManager.GetString("EditMultipleProjectsPresenter_BudgetBaseonTasksFieldItem", resourceCulture);
            }
        }

        public static string EditMultipleProjectsPresenter_RecurrenceFieldItemName {
            get {
                return ResourceManager.GetString("EditMultipleProjectsPresenter_RecurrenceFieldItemName", resourceCulture);
            }
        }

        public static string EditMultipleProjectsPresenter_ResultLimitWarningText {
            get {
                return ResourceManager.GetString("EditMultipleProjectsPresenter_ResultLimitWarningText", resourceCulture);
            }
        }

        public static string EditMultipleProjectsPresenter_RightLabelText {
            get {
                return ResourceManager.GetString("EditMultipleProjectsPresenter_RightLabelText", resourceCulture);
            }
        }

        public static string EditMultipleProjectsTasks_MainLabel {
            get {
                return ResourceManager.GetString("EditMultipleProjectsTasks_MainLabel", resourceCulture);
            }
        }

        public static string EditMultipleStaffScreen_AddSecurityGroupsRadioButton {
            get {
                return ResourceManager.GetString("EditMultipleStaffScreen_AddSecurityGroupsRadioButton", resourceCulture);
            }
        }

        public static string EditMultipleStaffScreen_AddStaffSkillsRadioButton {
            get {
                return ResourceManager.GetString("EditMultipleStaffScreen_AddStaffSkillsRadioButton", resourceCulture);
            }
        }

        public static string EditMultipleStaffScreen_BenefitsMainLabel {
            get {
                return ResourceManager.GetString("EditMultipleStaffScreen_BenefitsMainLabel", resourceCulture);
            }
        }

        public static string EditMultipleStaffScreen_ChangeStaffBenefitsRadioButton {
            get {
                return ResourceManager.GetString("EditMultipleStaffScreen_ChangeStaffBenefitsRadioButton", resourceCulture);
            }
        }

        public static string EditMultipleStaffScreen_ChooseActionLabel {
            get {
                return ResourceManager.GetString("EditMultipleStaffScreen_ChooseActionLabel", resourceCulture);
            }
        }

        public static string EditMultipleStaffScreen_CompTime {
            get {
                return ResourceManager.GetString("EditMultipleStaffScreen_CompTime", resourceCulture);
            }
        }

        public static string EditMultipleStaffScreen_CopyStaffRatesRadioButton {
            get {
                return ResourceManager.GetString("EditMultipleStaffScreen_CopyStaffRatesRadioButton", resourceCulture);
            }
        }

        public static string EditMultipleStaffScreen_CopyTargetsMainLabel {
            get {
                return ResourceManager.GetString("EditMultipleStaffScreen_CopyTargetsMainLabel", resourceCulture);
            }
        }

        public static string EditMultipleStaffScreen_CopyTargetsRadioButton {
            get {
                return ResourceManager.GetString("EditMultipleStaffScreen_CopyTargetsRadioButton", resourceCulture);
            }
        }

        public static string EditMultipleStaffScreen_EditStaffRadioButton {
            get {
                return ResourceManager.GetString("EditMultipleStaffScreen_EditStaffRadioButton", resourceCulture);
            }
        }

        public static string EditMultipleStaffScreen_SelectBenefits_DescriptionColumnHeader {
            get {
                return ResourceManager.GetString("EditMultipleStaffScreen_SelectBenefits_DescriptionColumnHeader", resourceCulture);
            }
        }

        public static string EditMultipleStaffScreen_SelectSecurityGroup_DescriptionColumnHeader {
            get {
                return ResourceManager.GetString("EditMultipleStaffScreen_SelectSecurityGroup_DescriptionColumnHeader", resourceCulture);
            }
        }

        public static string EditMultipleStaffScreen_SelectStaffLabel {
            get {
                return ResourceManager.GetString("EditMultipleStaffScreen_SelectStaffLabel", resourceCulture);
            }
        }

        public static string EditMultipleStaffScreen_SkillInstructionsMainLabel {
            get {
                return ResourceManager.GetString("EditMultipleStaffScreen_SkillInstructionsMainLabel", resourceCulture);
            }
        }

        public static string EditMultipleStaffScreen_StaffSecurityGroupMainLabel {
            get {
                return ResourceManager.GetString("EditMultipleStaffScreen_StaffSecurityGroupMainLabel", resourceCulture);
            }
        }

        public static string EducationCourseScreen__CPECourseHeader {
            get {
                return ResourceManager.GetString("EducationCourseScreen__CPECourseHeader", resourceCulture);
            }
        }

        public static string EducationCourseScreen_Accountancy {
            get {
                return ResourceManager.GetString("EducationCourseScreen_Accountancy", resourceCulture);
            }
        }

        public static string EducationCourseScreen_All_day_event {
            get {
                return ResourceManager.GetString("EducationCourseScreen_All_day_event", resourceCulture);
            }
        }

        public static string EducationCourseScreen_AssignedStaffDialogTitle {
            get {
                return ResourceManager.GetString("EducationCourseScreen_AssignedStaffDialogTitle", resourceCulture);
            }
        }

        public static string EducationCourseScreen_Category {
            get {
                return ResourceManager.GetString("EducationCourseScreen_Category", resourceCulture);
            }
        }

        public static string EducationCourseScreen_Cost_per_attendee {
            get {
                return ResourceManager.GetString("EducationCourseScreen_Cost_per_attendee", resourceCulture);
            }
        }

        public static string EducationCourseScreen_CPE_Course_Information {
            get {
                return ResourceManager.GetString("EducationCourseScreen_CPE_Course_Information", resourceCulture);
            }
        }

        public static string EducationCourseScreen_Credit {
            get {
                return ResourceManager.GetString("EducationCourseScreen_Credit", resourceCulture);
            }
        }

        public static string EducationCourseScreen_CreditAmountErrorMessage {
            get {
                return ResourceManager.GetString("EducationCourseScreen_CreditAmountErrorMessage", resourceCulture);
            }
        }

        public static string EducationCourseScreen_Credits {
            get {
                return ResourceManager.GetString("EducationCourseScreen_Credits", resourceCulture);
            }
        }

        public static string EducationCourseScreen_Dates_Time {
            get {
                return ResourceManager.GetString("EducationCourseScreen_Dates_Time", resourceCulture);
            }
        }

        public static string EducationCourseScreen_Delete {
            get {
                return ResourceManager.GetString("EducationCourseScreen_Delete", resourceCulture);
            }
        }

        public static string EducationCourseScreen_DeleteEntriesConfirmation {
            get {
                return ResourceManager.GetString("EducationCourseScreen_DeleteEntriesConfirmation", resourceCulture);
            }
        }

        public static string EducationCourseScreen_DeleteEntryMenuItem {
            get {
                return ResourceManager.GetString("EducationCourseScreen_DeleteEntryMenuItem", resourceCulture);
            }
        }

        public static string EducationCourseScreen_Delivery_Format {
            get {
                return ResourceManager.GetString("EducationCourseScreen_Delivery_Format", resourceCulture);
            }
        }

        public static string EducationCourseScreen_Description {
            get {
                return ResourceManager.GetString("EducationCourseScreen_Description", resourceCulture);
            }
        }

        public static string EducationCourseScreen_End_time {
            get {
                return ResourceManager.GetString("EducationCourseScreen_End_time", resourceCulture);
            }
        }

        public static string EducationCourseScreen_Hours {
            get {
                return ResourceManager.GetString("EducationCourseScreen_Hours", resourceCulture);
            }
        }

        public static string EducationCourseScreen_Identification {
            get {
                return ResourceManager.GetString("EducationCourseScreen_Identification", resourceCulture);
            }
        }

        public static string EducationCourseScreen_Instructor {
            get {
                return ResourceManager.GetString("EducationCourseScreen_Instructor", resourceCulture);
            }
        }

        public static string EducationCourseScreen_Location {
            get {
                return ResourceManager.GetString("EducationCourseScreen_Location", resourceCulture);
            }
        }

        public static string EducationCourseScreen_Notes {
            get {
                return ResourceManager.GetString("EducationCourseScreen_Notes", resourceCulture);
            }
        }

        public static string EducationCourseScreen_Reminder {
            get {
                return ResourceManager.GetString("EducationCourseScreen_Reminder", resourceCulture);
            }
        }

        public static string EducationCourseScreen_Sponsor {
            get {
                return ResourceManager.GetString("EducationCourseScreen_Sponsor", resourceCulture);
            }
        }

        public static string EducationCourseScreen_Start_time {
            get {
                return ResourceManager.GetString("EducationCourseScreen_Start_time", resourceCulture);
            }
        }

        public static string EducationCourseScreen_Type {
            get {
                return ResourceManager.GetString("EducationCourseScreen_Type", resourceCulture);
            }
        }

        public static string Ellipsis {
            get {
                return ResourceManager.GetString("Ellipsis", resourceCulture);
            }
        }

        public static string EngagementSetup_DefaultEngagementForNewClient {
            get {
                return ResourceManager.GetString("EngagementSetup_DefaultEngagementForNewClient", resourceCulture);
            }
        }

        public static string EngagementSetup_EngagementInformation {
            get {
                return ResourceManager.GetString("EngagementSetup_EngagementInformation", resourceCulture);
            }
        }

        public static string EngagementSetup_Exception_MissingRequiredTable {
            get {
                return ResourceManager.GetString("EngagementSetup_Exception_MissingRequiredTable", resourceCulture);
            }
        }

        public static string EngagementSetup_GroupingsSection {
            get {
                return ResourceManager.GetString("EngagementSetup_GroupingsSection", resourceCulture);
            }
        }

        public static string EngagementSetup_IDChangeConfirmation {
            get {
                return ResourceManager.GetString("EngagementSetup_IDChangeConfirmation", resourceCulture);
            }
        }

        public static string EngagementSetup_IdentificationSection {
            get {
                return ResourceManager.GetString("EngagementSetup_IdentificationSection", resourceCulture);
            }
        }

        public static string EngagementSetup_InactivateEngagementConfirmation {
            get {
                return ResourceManager.GetString("EngagementSetup_InactivateEngagementConfirmation", resourceCulture);
            }
        }

        public static string EngagementSetup_ProgressAdjustmentEntryInformation {
            get {
                return ResourceManager.GetString("EngagementSetup_ProgressAdjustmentEntryInformation", resourceCulture);
            }
        }

        public static string EngagementSetup_RatesTab {
            get {
                return ResourceManager.GetString("EngagementSetup_RatesTab", resourceCulture);
            }
        }

        public static string EngagementSetup_RecurringBillAmount {
            get {
                return ResourceManager.GetString("EngagementSetup_RecurringBillAmount", resourceCulture);
            }
        }

        public static string EngagementSetup_RecurringBillDescription {
            get {
                return ResourceManager.GetString("EngagementSetup_RecurringBillDescription", resourceCulture);
            }
        }

        public static string EngagementSetup_RecurringBillMethod {
            get {
                return ResourceManager.GetString("EngagementSetup_RecurringBillMethod", resourceCulture);
            }
        }

        public static string EngagementSetup_RecurringBillsTab {
            get {
                return ResourceManager.GetString("EngagementSetup_RecurringBillsTab", resourceCulture);
            }
        }

        public static string EngagementSetup_SurchargesTab {
            get {
                return ResourceManager.GetString("EngagementSetup_SurchargesTab", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_AddingPortalIntegration {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_AddingPortalIntegration", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_CancelledDownloading {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_CancelledDownloading", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_CouldNotAddNetFirmCSAsIntegrationApp {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_CouldNotAddNetFirmCSAsIntegrationApp", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_CouldNotCommitPortalEventData {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_CouldNotCommitPortalEventData", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_CouldNotDownloadFileTransferEvent {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_CouldNotDownloadFileTransferEvent", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_CouldNotParsePollInterval {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_CouldNotParsePollInterval", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_CouldNotParseSomeFileTranferEvents {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_CouldNotParseSomeFileTranferEvents", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_DataServiceUpdated {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_DataServiceUpdated", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_DownloadedFileTranfer {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_DownloadedFileTranfer", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_DownloadingFileTransferEvents {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_DownloadingFileTransferEvents", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_DownloadingPortalEvents {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_DownloadingPortalEvents", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_ErrorWhileDownloading {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_ErrorWhileDownloading", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_FileTransferEventsCommitCount {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_FileTransferEventsCommitCount", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_FileTransferFileCommitCount {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_FileTransferFileCommitCount", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_FindingLastKnownEvent {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_FindingLastKnownEvent", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_FindingPortalIntegration {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_FindingPortalIntegration", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_FoundEventNotInCurrentDatabase {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_FoundEventNotInCurrentDatabase", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_NoChangesToCommit {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_NoChangesToCommit", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_ParsingEvents {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_ParsingEvents", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_ParsingPoolIntervel {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_ParsingPoolIntervel", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_PortalServerUnavailable {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_PortalServerUnavailable", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_PreparingToUpdateFileTransferEvents {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_PreparingToUpdateFileTransferEvents", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_QueryingExistingFileTransfer {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_QueryingExistingFileTransfer", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_SomeFileTransferEvnetsCouldNotCommittedToDatabaseTryAgain {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_SomeFileTransferEvnetsCouldNotCommittedToDatabaseTryAgain", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_SuccessfullyRetrievedFileTransferEvents {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_SuccessfullyRetrievedFileTransferEvents", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_UnKnownRowError {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_UnKnownRowError", resourceCulture);
            }
        }

        public static string EventDownloadPortalOperation_UpdatingFileTransferEventsInfo {
            get {
                return ResourceManager.GetString("EventDownloadPortalOperation_UpdatingFileTransferEventsInfo", resourceCulture);
            }
        }

        public static string ExportClientPresenter_ExportCancelled {
            get {
                return ResourceManager.GetString("ExportClientPresenter_ExportCancelled", resourceCulture);
            }
        }

        public static string ExportClientPresenter_Exporting {
            get {
                return ResourceManager.GetString("ExportClientPresenter_Exporting", resourceCulture);
            }
        }

        public static string ExportClientPresenter_ExportSuccess {
            get {
                return ResourceManager.GetString("ExportClientPresenter_ExportSuccess", resourceCulture);
            }
        }

        public static string ExportClientPresenter_PartialSuccess {
            get {
                return ResourceManager.GetString("ExportClientPresenter_PartialSuccess", resourceCulture);
            }
        }

        public static string ExportClientScreen_HeaderLabelText {
            get {
                return ResourceManager.GetString("ExportClientScreen_HeaderLabelText", resourceCulture);
            }
        }

        public static string ExportClientView_Export_Selected {
            get {
                return ResourceManager.GetString("ExportClientView_Export_Selected", resourceCulture);
            }
        }

        public static string ExportClientView_OtherPathEmpty {
            get {
                return ResourceManager.GetString("ExportClientView_OtherPathEmpty", resourceCulture);
            }
        }

        public static string ExportClientView_PathEmpty {
            get {
                return ResourceManager.GetString("ExportClientView_PathEmpty", resourceCulture);
            }
        }

        public static string ExportDestinationControl_AllFilesTypeCaption {
            get {
                return ResourceManager.GetString("ExportDestinationControl_AllFilesTypeCaption", resourceCulture);
            }
        }

        public static string ExportDestinationControl_BAKBDFFileTypeCaption {
            get {
                return ResourceManager.GetString("ExportDestinationControl_BAKBDFFileTypeCaption", resourceCulture);
            }
        }

        public static string ExportDestinationControl_CFXFileTypeCaption {
            get {
                return ResourceManager.GetString("ExportDestinationControl_CFXFileTypeCaption", resourceCulture);
            }
        }

        public static string ExportDestinationControl_CreateDirectory {
            get {
                return ResourceManager.GetString("ExportDestinationControl_CreateDirectory", resourceCulture);
            }
        }

        public static string ExportDestinationControl_CreateFCFolder {
            get {
                return ResourceManager.GetString("ExportDestinationControl_CreateFCFolder", resourceCulture);
            }
        }

        public static string ExportDestinationControl_DirectoryDNE {
            get {
                return ResourceManager.GetString("ExportDestinationControl_DirectoryDNE", resourceCulture);
            }
        }

        public static string ExportDestinationControl_EnterValidFilePath {
            get {
                return ResourceManager.GetString("ExportDestinationControl_EnterValidFilePath", resourceCulture);
            }
        }

        public static string ExportDestinationControl_EnterValidPath {
            get {
                return ResourceManager.GetString("ExportDestinationControl_EnterValidPath", resourceCulture);
            }
        }

        public static string ExportDestinationControl_ExportFileName {
            get {
                return ResourceManager.GetString("ExportDestinationControl_ExportFileName", resourceCulture);
            }
        }

        public static string ExportDestinationControl_ExportTo {
            get {
                return ResourceManager.GetString("ExportDestinationControl_ExportTo", resourceCulture);
            }
        }

        public static string ExportDestinationControl_RootDirectoryError {
            get {
                return ResourceManager.GetString("ExportDestinationControl_RootDirectoryError", resourceCulture);
            }
        }

        public static string ExportDestinationControl_SelectFolder {
            get {
                return ResourceManager.GetString("ExportDestinationControl_SelectFolder", resourceCulture);
            }
        }

        public static string ExportDestinationControl_XMLFileTypeCaption {
            get {
                return ResourceManager.GetString("ExportDestinationControl_XMLFileTypeCaption", resourceCulture);
            }
        }

        public static string ExportGLEntryPresenter_ExportedWithErrors {
            get {
                return ResourceManager.GetString("ExportGLEntryPresenter_ExportedWithErrors", resourceCulture);
            }
        }

        public static string ExportGLEntryPresenter_Exporting {
            get {
                return ResourceManager.GetString("ExportGLEntryPresenter_Exporting", resourceCulture);
            }
        }

        public static string ExportGLEntryPresenter_ExportSuccess {
            get {
                return ResourceManager.GetString("ExportGLEntryPresenter_ExportSuccess", resourceCulture);
            }
        }

        public static string ExportGLEntryPresenter_ExportWithTrunc {
            get {
                return ResourceManager.GetString("ExportGLEntryPresenter_ExportWithTrunc", resourceCulture);
            }
        }
    }
}
