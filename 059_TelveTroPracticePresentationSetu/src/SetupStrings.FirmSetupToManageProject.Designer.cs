namespace TelveTro.Practice.Presentation.Setup {
    public partial class SetupStrings {
        
        public static string FirmSetupScreen_PreferencesTabDashboardLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_PreferencesTabDashboardLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_PreferencesTabDefaultUserPreferencesLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_PreferencesTabDefaultUserPreferencesLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_PreferencesTabHomeDashboardLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_PreferencesTabHomeDashboardLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_PreferencesTabIntegrationOptionsHeaderLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_PreferencesTabIntegrationOptionsHeaderLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_PreferencesTabPageText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_PreferencesTabPageText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_PreferencesTabRememberLogonAllowedUltraCheckEditorText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_PreferencesTabRememberLogonAllowedUltraCheckEditorText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_PreferencesTabRequiredBillingApprovalUltraCheckEditorText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_PreferencesTabRequiredBillingApprovalUltraCheckEditorText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_PreferencesTabRequiredReceiptApprovalUltraCheckEditorText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_PreferencesTabRequiredReceiptApprovalUltraCheckEditorText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_PreferencesTabRequiredSheetApprovalExpenseUltraCheckEditorText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_PreferencesTabRequiredSheetApprovalExpenseUltraCheckEditorText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_PreferencesTabSecurityOptionsHeaderLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_PreferencesTabSecurityOptionsHeaderLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_PreferencesTabUserPreferencesLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_PreferencesTabUserPreferencesLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_TermTabPageText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_TermTabPageText", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingUserControl_CustomField_Description {
            get {
                return ResourceManager.GetString("GoFileRoomMappingUserControl_CustomField_Description", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingUserControl_DateTimeValue_Example {
            get {
                return ResourceManager.GetString("GoFileRoomMappingUserControl_DateTimeValue_Example", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingUserControl_DateTimeValue_Format {
            get {
                return ResourceManager.GetString("GoFileRoomMappingUserControl_DateTimeValue_Format", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingUserControl_DateValue_Example {
            get {
                return ResourceManager.GetString("GoFileRoomMappingUserControl_DateValue_Example", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingUserControl_DateValue_Format {
            get {
                return ResourceManager.GetString("GoFileRoomMappingUserControl_DateValue_Format", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingUserControl_Description {
            get {
                return ResourceManager.GetString("GoFileRoomMappingUserControl_Description", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingUserControl_DynamicValue_Description {
            get {
                return ResourceManager.GetString("GoFileRoomMappingUserControl_DynamicValue_Description", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingUserControl_GoFileRoomList_Description {
            get {
                return ResourceManager.GetString("GoFileRoomMappingUserControl_GoFileRoomList_Description", resourceCulture);
            }
        }
        
        public static string GoFileRoomSelectionForm_Selected {
            get {
                return ResourceManager.GetString("GoFileRoomSelectionForm_Selected", resourceCulture);
            }
        }
        
        public static string GoFileRoomSetupForm_Always_display_GoFileRoom_print_indexing_dialog {
            get {
                return ResourceManager.GetString("GoFileRoomSetupForm_Always_display_GoFileRoom_print_indexing_dialog", resourceCulture);
            }
        }
        
        public static string GoFileRoomSetupForm_GoFileRoom_Index_Mapping {
            get {
                return ResourceManager.GetString("GoFileRoomSetupForm_GoFileRoom_Index_Mapping", resourceCulture);
            }
        }
        
        public static string GoFileRoomSetupForm_Invoices_Statements {
            get {
                return ResourceManager.GetString("GoFileRoomSetupForm_Invoices_Statements", resourceCulture);
            }
        }
        
        public static string GoFileRoomSetupForm_Reports {
            get {
                return ResourceManager.GetString("GoFileRoomSetupForm_Reports", resourceCulture);
            }
        }
        
        public static string GoFileRoomSetupForm_Save_Error {
            get {
                return ResourceManager.GetString("GoFileRoomSetupForm_Save_Error", resourceCulture);
            }
        }
        
        public static string GridView_DueDateColumnHeader {
            get {
                return ResourceManager.GetString("GridView_DueDateColumnHeader", resourceCulture);
            }
        }
        
        public static string GridView_ImportedColumnHeader {
            get {
                return ResourceManager.GetString("GridView_ImportedColumnHeader", resourceCulture);
            }
        }
        
        public static string GridView_RecursColumnHeader {
            get {
                return ResourceManager.GetString("GridView_RecursColumnHeader", resourceCulture);
            }
        }
        
        public static string GroupByWeekStaffModel_NotQualified {
            get {
                return ResourceManager.GetString("GroupByWeekStaffModel_NotQualified", resourceCulture);
            }
        }
        
        public static string GroupByWeekStaffModel_Qualified {
            get {
                return ResourceManager.GetString("GroupByWeekStaffModel_Qualified", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ClientEntityTitle {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ClientEntityTitle", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ConfirmDeleteActivityCategory {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ConfirmDeleteActivityCategory", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ConfirmDeleteClientEntity {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ConfirmDeleteClientEntity", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ConfirmDeleteContactCategory {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ConfirmDeleteContactCategory", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ConfirmDeleteCpeAccountancyCategory {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ConfirmDeleteCpeAccountancyCategory", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ConfirmDeleteCpeAccountancyType {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ConfirmDeleteCpeAccountancyType", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ConfirmDeleteCpeSponsor {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ConfirmDeleteCpeSponsor", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ConfirmDeleteDepartment {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ConfirmDeleteDepartment", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ConfirmDeleteEngagementType {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ConfirmDeleteEngagementType", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ConfirmDeleteListItem {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ConfirmDeleteListItem", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ConfirmDeleteLostReason {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ConfirmDeleteLostReason", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ConfirmDeleteLostTo {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ConfirmDeleteLostTo", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ConfirmDeleteRecurringBillDescription {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ConfirmDeleteRecurringBillDescription", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ConfirmDeleteReferralSource {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ConfirmDeleteReferralSource", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ConfirmDeleteStaffAvailability {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ConfirmDeleteStaffAvailability", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ConfirmDeleteStaffLevel {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ConfirmDeleteStaffLevel", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ConfirmDeleteStaffRate {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ConfirmDeleteStaffRate", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ConfirmDeleteStaffSkillArea {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ConfirmDeleteStaffSkillArea", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ConfirmDeleteStaffSkillRating {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ConfirmDeleteStaffSkillRating", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ConfirmDeleteTrackingDescription {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ConfirmDeleteTrackingDescription", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ConfirmDeleteWonReason {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ConfirmDeleteWonReason", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DescriptionLabel {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DescriptionLabel", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DoYouWantToSaveChangesActivityCategory {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DoYouWantToSaveChangesActivityCategory", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DoYouWantToSaveChangesClientEntity {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DoYouWantToSaveChangesClientEntity", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DoYouWantToSaveChangesContactCategory {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DoYouWantToSaveChangesContactCategory", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DoYouWantToSaveChangesCpeAccountancyCategory {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DoYouWantToSaveChangesCpeAccountancyCategory", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DoYouWantToSaveChangesCpeAccountancyType {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DoYouWantToSaveChangesCpeAccountancyType", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DoYouWantToSaveChangesCpeSponsor {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DoYouWantToSaveChangesCpeSponsor", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DoYouWantToSaveChangesDepartment {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DoYouWantToSaveChangesDepartment", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DoYouWantToSaveChangesEngagementType {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DoYouWantToSaveChangesEngagementType", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DoYouWantToSaveChangesListItem {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DoYouWantToSaveChangesListItem", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DoYouWantToSaveChangesLostReason {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DoYouWantToSaveChangesLostReason", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DoYouWantToSaveChangesLostTo {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DoYouWantToSaveChangesLostTo", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DoYouWantToSaveChangesRecurringBillDescription {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DoYouWantToSaveChangesRecurringBillDescription", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DoYouWantToSaveChangesReferralSource {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DoYouWantToSaveChangesReferralSource", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DoYouWantToSaveChangesStaffAvailability {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DoYouWantToSaveChangesStaffAvailability", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DoYouWantToSaveChangesStaffLevel {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DoYouWantToSaveChangesStaffLevel", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DoYouWantToSaveChangesStaffRate {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DoYouWantToSaveChangesStaffRate", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DoYouWantToSaveChangesStaffSkillArea {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DoYouWantToSaveChangesStaffSkillArea", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DoYouWantToSaveChangesStaffSkillRating {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DoYouWantToSaveChangesStaffSkillRating", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DoYouWantToSaveChangesTrackingDescription {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DoYouWantToSaveChangesTrackingDescription", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_DoYouWantToSaveChangesWonReason {
            get {
                return ResourceManager.GetString("GroupingSetupControl_DoYouWantToSaveChangesWonReason", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_IDLabel {
            get {
                return ResourceManager.GetString("GroupingSetupControl_IDLabel", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_InvoiceDescriptionLabel {
            get {
                return ResourceManager.GetString("GroupingSetupControl_InvoiceDescriptionLabel", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ItemNoLongerAvailablePrompt {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ItemNoLongerAvailablePrompt", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_ListItemTitle {
            get {
                return ResourceManager.GetString("GroupingSetupControl_ListItemTitle", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_RecurringBillDescriptionTitle {
            get {
                return ResourceManager.GetString("GroupingSetupControl_RecurringBillDescriptionTitle", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_StaffAvailabilityTitle {
            get {
                return ResourceManager.GetString("GroupingSetupControl_StaffAvailabilityTitle", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_StaffDepartmentTitle {
            get {
                return ResourceManager.GetString("GroupingSetupControl_StaffDepartmentTitle", resourceCulture);
            }
        }
        
        public static string GroupingSetupControl_StaffRateDescriptionTitle {
            get {
                return ResourceManager.GetString("GroupingSetupControl_StaffRateDescriptionTitle", resourceCulture);
            }
        }
        
        public static string HistoricalActivityQuery_AccruedBenefitEntriesGroupName {
            get {
                return ResourceManager.GetString("HistoricalActivityQuery_AccruedBenefitEntriesGroupName", resourceCulture);
            }
        }
        
        public static string HistoricalDataExtension_ActivityIDColumnHeaderCaption {
            get {
                return ResourceManager.GetString("HistoricalDataExtension_ActivityIDColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string HistoricalDataExtension_ClientIDColumnHeaderCaption {
            get {
                return ResourceManager.GetString("HistoricalDataExtension_ClientIDColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string HistoricalDataExtension_CompleteDateColumnHeaderCaption {
            get {
                return ResourceManager.GetString("HistoricalDataExtension_CompleteDateColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string HistoricalDataExtension_ControlDateColumnHeaderCaption {
            get {
                return ResourceManager.GetString("HistoricalDataExtension_ControlDateColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string HistoricalDataExtension_CreateDateColumnHeaderCaption {
            get {
                return ResourceManager.GetString("HistoricalDataExtension_CreateDateColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string HistoricalDataExtension_DateColumnHeaderCaption {
            get {
                return ResourceManager.GetString("HistoricalDataExtension_DateColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string HistoricalDataExtension_DueDateColumnHeaderCaption {
            get {
                return ResourceManager.GetString("HistoricalDataExtension_DueDateColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string HistoricalDataExtension_EngagementIDColumnHeaderCaption {
            get {
                return ResourceManager.GetString("HistoricalDataExtension_EngagementIDColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string HistoricalDataExtension_EntryDateColumnHeaderCaption {
            get {
                return ResourceManager.GetString("HistoricalDataExtension_EntryDateColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string HistoricalDataExtension_ProjectTemplateIdColumnHeaderCaption {
            get {
                return ResourceManager.GetString("HistoricalDataExtension_ProjectTemplateIdColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string HistoricalDataExtension_StaffIDColumnHeaderCaption {
            get {
                return ResourceManager.GetString("HistoricalDataExtension_StaffIDColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string HistoricalEngagementQuery_RecurringBillsGroup {
            get {
                return ResourceManager.GetString("HistoricalEngagementQuery_RecurringBillsGroup", resourceCulture);
            }
        }
        
        public static string HistoricalFileTransferQuery_OfGroup {
            get {
                return ResourceManager.GetString("HistoricalFileTransferQuery_OfGroup", resourceCulture);
            }
        }
        
        public static string HistoricalFileTransferQuery_ToContactGroup {
            get {
                return ResourceManager.GetString("HistoricalFileTransferQuery_ToContactGroup", resourceCulture);
            }
        }
        
        public static string HistoricalLedgerEntryQuery_BilledByGroup {
            get {
                return ResourceManager.GetString("HistoricalLedgerEntryQuery_BilledByGroup", resourceCulture);
            }
        }
        
        public static string HistoricalLedgerEntryQuery_InvoicesGroup {
            get {
                return ResourceManager.GetString("HistoricalLedgerEntryQuery_InvoicesGroup", resourceCulture);
            }
        }
        
        public static string HistoricalLedgerEntryQuery_ReceiptAndAdjustmentEntriesGroup {
            get {
                return ResourceManager.GetString("HistoricalLedgerEntryQuery_ReceiptAndAdjustmentEntriesGroup", resourceCulture);
            }
        }
        
        public static string HistoricalLedgerEntryQuery_ServiceChargesPostedByGroup {
            get {
                return ResourceManager.GetString("HistoricalLedgerEntryQuery_ServiceChargesPostedByGroup", resourceCulture);
            }
        }
        
        public static string HistoricalProjectQuery_ScheduledGroup {
            get {
                return ResourceManager.GetString("HistoricalProjectQuery_ScheduledGroup", resourceCulture);
            }
        }
        
        public static string HistoricalRelatedDataPresenter_GroupByRowDescription {
            get {
                return ResourceManager.GetString("HistoricalRelatedDataPresenter_GroupByRowDescription", resourceCulture);
            }
        }
        
        public static string HistoricalRelatedDataPresenter_GroupByRowDescription_one {
            get {
                return ResourceManager.GetString("HistoricalRelatedDataPresenter_GroupByRowDescription_one", resourceCulture);
            }
        }
        
        public static string HistoricalScheduleItemQuery_ApprovedByGroup {
            get {
                return ResourceManager.GetString("HistoricalScheduleItemQuery_ApprovedByGroup", resourceCulture);
            }
        }
        
        public static string HistoricalScheduleItemQuery_OfGroup {
            get {
                return ResourceManager.GetString("HistoricalScheduleItemQuery_OfGroup", resourceCulture);
            }
        }
        
        public static string HistoricalScheduleItemQuery_WithContactGroup {
            get {
                return ResourceManager.GetString("HistoricalScheduleItemQuery_WithContactGroup", resourceCulture);
            }
        }
        
        public static string HistoricalSheetEntryQuery_AdjustmentEntriesGroup {
            get {
                return ResourceManager.GetString("HistoricalSheetEntryQuery_AdjustmentEntriesGroup", resourceCulture);
            }
        }
        
        public static string HistoricalSheetEntryQuery_EnteredForGroup {
            get {
                return ResourceManager.GetString("HistoricalSheetEntryQuery_EnteredForGroup", resourceCulture);
            }
        }
        
        public static string HistoricalSheetEntryQuery_ProgressBillEntriesGroup {
            get {
                return ResourceManager.GetString("HistoricalSheetEntryQuery_ProgressBillEntriesGroup", resourceCulture);
            }
        }
        
        public static string HistoricalSheetEntryQuery_TimeAndExpenseEntriesGroup {
            get {
                return ResourceManager.GetString("HistoricalSheetEntryQuery_TimeAndExpenseEntriesGroup", resourceCulture);
            }
        }
        
        public static string HistoricalSheetEntryQuery_TimerEntriesGroup {
            get {
                return ResourceManager.GetString("HistoricalSheetEntryQuery_TimerEntriesGroup", resourceCulture);
            }
        }
        
        public static string ImportFeedbackView_Cancelled {
            get {
                return ResourceManager.GetString("ImportFeedbackView_Cancelled", resourceCulture);
            }
        }
        
        public static string ImportFeedbackView_DoneButtonText {
            get {
                return ResourceManager.GetString("ImportFeedbackView_DoneButtonText", resourceCulture);
            }
        }
        
        public static string ImportFeedbackView_Failed {
            get {
                return ResourceManager.GetString("ImportFeedbackView_Failed", resourceCulture);
            }
        }
        
        public static string ImportFeedbackView_IdColumnText {
            get {
                return ResourceManager.GetString("ImportFeedbackView_IdColumnText", resourceCulture);
            }
        }
        
        public static string ImportFeedbackView_ImportCancelled {
            get {
                return ResourceManager.GetString("ImportFeedbackView_ImportCancelled", resourceCulture);
            }
        }
        
        public static string ImportFeedbackView_ImportComplete {
            get {
                return ResourceManager.GetString("ImportFeedbackView_ImportComplete", resourceCulture);
            }
        }
        
        public static string ImportFeedbackView_Importing {
            get {
                return ResourceManager.GetString("ImportFeedbackView_Importing", resourceCulture);
            }
        }
        
        public static string ImportFeedbackView_InProgress {
            get {
                return ResourceManager.GetString("ImportFeedbackView_InProgress", resourceCulture);
            }
        }
        
        public static string ImportFeedbackView_MessageColumnText {
            get {
                return ResourceManager.GetString("ImportFeedbackView_MessageColumnText", resourceCulture);
            }
        }
        
        public static string ImportFeedbackView_Pending {
            get {
                return ResourceManager.GetString("ImportFeedbackView_Pending", resourceCulture);
            }
        }
        
        public static string ImportFeedbackView_StatusColumnText {
            get {
                return ResourceManager.GetString("ImportFeedbackView_StatusColumnText", resourceCulture);
            }
        }
        
        public static string ImportFeedbackView_Success {
            get {
                return ResourceManager.GetString("ImportFeedbackView_Success", resourceCulture);
            }
        }
        
        public static string InteractionSetupPresenter_MissingRequired_Note {
            get {
                return ResourceManager.GetString("InteractionSetupPresenter_MissingRequired_Note", resourceCulture);
            }
        }
        
        public static string InteractionSetupPresenter_MissingRequired_PhoneCall {
            get {
                return ResourceManager.GetString("InteractionSetupPresenter_MissingRequired_PhoneCall", resourceCulture);
            }
        }
        
        public static string InteractionSetupPresenter_MissingRequired_PhoneMessage {
            get {
                return ResourceManager.GetString("InteractionSetupPresenter_MissingRequired_PhoneMessage", resourceCulture);
            }
        }
        
        public static string InteractionSetupPresenter_SavePrompt {
            get {
                return ResourceManager.GetString("InteractionSetupPresenter_SavePrompt", resourceCulture);
            }
        }
        
        public static string InteractionSetupPresenter_Undo {
            get {
                return ResourceManager.GetString("InteractionSetupPresenter_Undo", resourceCulture);
            }
        }
        
        public static string InteractionSetupScreen_ItemNotFound {
            get {
                return ResourceManager.GetString("InteractionSetupScreen_ItemNotFound", resourceCulture);
            }
        }
        
        public static string InteractionSetupView_AddInteractionNoteCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("InteractionSetupView_AddInteractionNoteCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string InteractionSetupView_AddInteractionPhoneCallCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("InteractionSetupView_AddInteractionPhoneCallCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string InteractionSetupView_AddInteractionPhoneMsgCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("InteractionSetupView_AddInteractionPhoneMsgCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string InteractionSetupView_DeleteInteractionNoteCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("InteractionSetupView_DeleteInteractionNoteCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string InteractionSetupView_DeleteInteractionPhoneCallCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("InteractionSetupView_DeleteInteractionPhoneCallCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string InteractionSetupView_DeleteInteractionPhoneMsgCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("InteractionSetupView_DeleteInteractionPhoneMsgCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string InteractionSetupView_EditInteractionNoteCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("InteractionSetupView_EditInteractionNoteCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string InteractionSetupView_EditInteractionPhoneCallCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("InteractionSetupView_EditInteractionPhoneCallCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string InteractionSetupView_EditInteractionPhoneMsgCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("InteractionSetupView_EditInteractionPhoneMsgCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string InteractionView_DeleteEmailError {
            get {
                return ResourceManager.GetString("InteractionView_DeleteEmailError", resourceCulture);
            }
        }
        
        public static string InteractionView_DeleteItemsConfirmation {
            get {
                return ResourceManager.GetString("InteractionView_DeleteItemsConfirmation", resourceCulture);
            }
        }
        
        public static string LinkedMultiSelection_OnlyOneCanBeAssignedPrompt {
            get {
                return ResourceManager.GetString("LinkedMultiSelection_OnlyOneCanBeAssignedPrompt", resourceCulture);
            }
        }
        
        public static string LinkedMultiSelection_PrimaryRequiredFieldError {
            get {
                return ResourceManager.GetString("LinkedMultiSelection_PrimaryRequiredFieldError", resourceCulture);
            }
        }
        
        public static string LinkedMultiSelection_StaffQualificationsNotMatchSelectedStaffErrorPrompt {
            get {
                return ResourceManager.GetString("LinkedMultiSelection_StaffQualificationsNotMatchSelectedStaffErrorPrompt", resourceCulture);
            }
        }
        
        public static string LinksControl_EnterComment {
            get {
                return ResourceManager.GetString("LinksControl_EnterComment", resourceCulture);
            }
        }
        
        public static string LinksControl_LinkToolTip {
            get {
                return ResourceManager.GetString("LinksControl_LinkToolTip", resourceCulture);
            }
        }
        
        public static string LinksControl_LinkToolTip_MissingTargetDir {
            get {
                return ResourceManager.GetString("LinksControl_LinkToolTip_MissingTargetDir", resourceCulture);
            }
        }
        
        public static string LinksControl_NewGroupName {
            get {
                return ResourceManager.GetString("LinksControl_NewGroupName", resourceCulture);
            }
        }
        
        public static string LinksSetupForm_Title {
            get {
                return ResourceManager.GetString("LinksSetupForm_Title", resourceCulture);
            }
        }
        
        public static string ManageProjectPresenter_DeleteMultipleProjects_DefaultError {
            get {
                return ResourceManager.GetString("ManageProjectPresenter_DeleteMultipleProjects_DefaultError", resourceCulture);
            }
        }
        
        public static string ManageProjectPresenter_DeleteMultipleProjects_UserCanceledMessage {
            get {
                return ResourceManager.GetString("ManageProjectPresenter_DeleteMultipleProjects_UserCanceledMessage", resourceCulture);
            }
        }
    }
}
