namespace TelveTro.Practice.Presentation.Setup {
    public partial class SetupStrings {
        
        public static string ContactSync_OtherPostalCode {
            get {
                return ResourceManager.GetString("ContactSync_OtherPostalCode", resourceCulture);
            }
        }
        
        public static string ContactSync_OtherState {
            get {
                return ResourceManager.GetString("ContactSync_OtherState", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Business_Address_Line_1 {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Business_Address_Line_1", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Business_City {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Business_City", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Business_Country {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Business_Country", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Business_Postal_Code {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Business_Postal_Code", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Business_State {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Business_State", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Business_Telephone_Number {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Business_Telephone_Number", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Car_Telephone_Number {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Car_Telephone_Number", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_City {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_City", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Client_ID {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Client_ID", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Company {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Company", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Contact_Type {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Contact_Type", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_E_mail_2_Address {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_E_mail_2_Address", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_E_mail_3_Address {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_E_mail_3_Address", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_E_mail_Address {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_E_mail_Address", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_E_mail_Address_1_Display_As {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_E_mail_Address_1_Display_As", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Fax_Number {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Fax_Number", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_File_As {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_File_As", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_First_Name {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_First_Name", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Home_Address {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Home_Address", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Home_City {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Home_City", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Home_Country {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Home_Country", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Home_Postal_Code {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Home_Postal_Code", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Home_State {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Home_State", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Home_Telephone_Number {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Home_Telephone_Number", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Last_Name {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Last_Name", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Middle_Name {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Middle_Name", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Mobile_Telephone_Number {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Mobile_Telephone_Number", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Other_Address_Line {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Other_Address_Line", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Other_City {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Other_City", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Other_Country {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Other_Country", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Other_Postal_Code {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Other_Postal_Code", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Other_State {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Other_State", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Other_Telephone_Number {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Other_Telephone_Number", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Pager_Number {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Pager_Number", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_PrimaryAddress {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_PrimaryAddress", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_PrimaryPhone {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_PrimaryPhone", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Salutation {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Salutation", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Suffix {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Suffix", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Title {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Title", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Unique_Identifier {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Unique_Identifier", resourceCulture);
            }
        }
        
        public static string ContactSync_PracticeContact_Web_Site {
            get {
                return ResourceManager.GetString("ContactSync_PracticeContact_Web_Site", resourceCulture);
            }
        }
        
        public static string ContactSync_Salutation {
            get {
                return ResourceManager.GetString("ContactSync_Salutation", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationApplyChangeError_CommitToOutlookContactError {
            get {
                return ResourceManager.GetString("ContactSynchronizationApplyChangeError_CommitToOutlookContactError", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationApplyChangeError_CommitToPracticeContactError {
            get {
                return ResourceManager.GetString("ContactSynchronizationApplyChangeError_CommitToPracticeContactError", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationApplyChangeError_ContactSecurityAddError {
            get {
                return ResourceManager.GetString("ContactSynchronizationApplyChangeError_ContactSecurityAddError", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationApplyChangeError_ContactSecurityEditError {
            get {
                return ResourceManager.GetString("ContactSynchronizationApplyChangeError_ContactSecurityEditError", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationApplyChangeError_ContactSecurityExportError {
            get {
                return ResourceManager.GetString("ContactSynchronizationApplyChangeError_ContactSecurityExportError", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationApplyChangeError_CreateNewContactError {
            get {
                return ResourceManager.GetString("ContactSynchronizationApplyChangeError_CreateNewContactError", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationApplyChangeError_MessageSeparator {
            get {
                return ResourceManager.GetString("ContactSynchronizationApplyChangeError_MessageSeparator", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationApplyChangeError_OutlookContactNotFoundError {
            get {
                return ResourceManager.GetString("ContactSynchronizationApplyChangeError_OutlookContactNotFoundError", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationApplyChangeError_OutlookContactNotFoundUpdateError {
            get {
                return ResourceManager.GetString("ContactSynchronizationApplyChangeError_OutlookContactNotFoundUpdateError", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationApplyChangeError_OutlookIntegrationError {
            get {
                return ResourceManager.GetString("ContactSynchronizationApplyChangeError_OutlookIntegrationError", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationApplyChangeError_PracticeContactNotFoundError {
            get {
                return ResourceManager.GetString("ContactSynchronizationApplyChangeError_PracticeContactNotFoundError", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationApplyChangeError_UnspecifiedError {
            get {
                return ResourceManager.GetString("ContactSynchronizationApplyChangeError_UnspecifiedError", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationApplyChangesErrorForm_Change {
            get {
                return ResourceManager.GetString("ContactSynchronizationApplyChangesErrorForm_Change", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationApplyChangesErrorForm_Company {
            get {
                return ResourceManager.GetString("ContactSynchronizationApplyChangesErrorForm_Company", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationApplyChangesErrorForm_ContactType {
            get {
                return ResourceManager.GetString("ContactSynchronizationApplyChangesErrorForm_ContactType", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationApplyChangesErrorForm_Details {
            get {
                return ResourceManager.GetString("ContactSynchronizationApplyChangesErrorForm_Details", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationApplyChangesErrorForm_FileAs {
            get {
                return ResourceManager.GetString("ContactSynchronizationApplyChangesErrorForm_FileAs", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationApplyChangesErrorForm_Message {
            get {
                return ResourceManager.GetString("ContactSynchronizationApplyChangesErrorForm_Message", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationApplyChangesErrorForm_Title {
            get {
                return ResourceManager.GetString("ContactSynchronizationApplyChangesErrorForm_Title", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationChange_AddToOutlook {
            get {
                return ResourceManager.GetString("ContactSynchronizationChange_AddToOutlook", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationChange_DeleteFromOutlook {
            get {
                return ResourceManager.GetString("ContactSynchronizationChange_DeleteFromOutlook", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationFieldChangesForm_AddToPractice {
            get {
                return ResourceManager.GetString("ContactSynchronizationFieldChangesForm_AddToPractice", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationFieldChangesForm_Company {
            get {
                return ResourceManager.GetString("ContactSynchronizationFieldChangesForm_Company", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationFieldChangesForm_ContactAddToOutlook {
            get {
                return ResourceManager.GetString("ContactSynchronizationFieldChangesForm_ContactAddToOutlook", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationFieldChangesForm_ContactModifiedInOutlook {
            get {
                return ResourceManager.GetString("ContactSynchronizationFieldChangesForm_ContactModifiedInOutlook", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationFieldChangesForm_ContactWillBeDeleted {
            get {
                return ResourceManager.GetString("ContactSynchronizationFieldChangesForm_ContactWillBeDeleted", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationFieldChangesForm_ContactWillBeModified {
            get {
                return ResourceManager.GetString("ContactSynchronizationFieldChangesForm_ContactWillBeModified", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationFieldChangesForm_CouldNotBeUpdated {
            get {
                return ResourceManager.GetString("ContactSynchronizationFieldChangesForm_CouldNotBeUpdated", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationFieldChangesForm_DialogTitle {
            get {
                return ResourceManager.GetString("ContactSynchronizationFieldChangesForm_DialogTitle", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationFieldChangesForm_DoNotDisplay {
            get {
                return ResourceManager.GetString("ContactSynchronizationFieldChangesForm_DoNotDisplay", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationFieldChangesForm_Field {
            get {
                return ResourceManager.GetString("ContactSynchronizationFieldChangesForm_Field", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationFieldChangesForm_ModifiedInPractice {
            get {
                return ResourceManager.GetString("ContactSynchronizationFieldChangesForm_ModifiedInPractice", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationFieldChangesForm_Outlook {
            get {
                return ResourceManager.GetString("ContactSynchronizationFieldChangesForm_Outlook", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationFieldChangesForm_OutlookContactDelete {
            get {
                return ResourceManager.GetString("ContactSynchronizationFieldChangesForm_OutlookContactDelete", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationFieldChangesForm_OverwriteMessage {
            get {
                return ResourceManager.GetString("ContactSynchronizationFieldChangesForm_OverwriteMessage", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationFieldChangesForm_SyncError {
            get {
                return ResourceManager.GetString("ContactSynchronizationFieldChangesForm_SyncError", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationFormatter_PhoneNumberWithExtension {
            get {
                return ResourceManager.GetString("ContactSynchronizationFormatter_PhoneNumberWithExtension", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationMonitor_ContactSynchronizationIsNotEnabled {
            get {
                return ResourceManager.GetString("ContactSynchronizationMonitor_ContactSynchronizationIsNotEnabled", resourceCulture);
            }
        }
        
        public static string ContactSynchronizationMonitor_NoOutlookContactSynchronizationFolder {
            get {
                return ResourceManager.GetString("ContactSynchronizationMonitor_NoOutlookContactSynchronizationFolder", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_AnAdditional {
            get {
                return ResourceManager.GetString("ContactViewInfo_AnAdditional", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_APrimary {
            get {
                return ResourceManager.GetString("ContactViewInfo_APrimary", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_Associations {
            get {
                return ResourceManager.GetString("ContactViewInfo_Associations", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_Billing {
            get {
                return ResourceManager.GetString("ContactViewInfo_Billing", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_CityMailing {
            get {
                return ResourceManager.GetString("ContactViewInfo_CityMailing", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_CityMailingAddress {
            get {
                return ResourceManager.GetString("ContactViewInfo_CityMailingAddress", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_CityPrimary {
            get {
                return ResourceManager.GetString("ContactViewInfo_CityPrimary", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_CityPrimaryAddress {
            get {
                return ResourceManager.GetString("ContactViewInfo_CityPrimaryAddress", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_Company {
            get {
                return ResourceManager.GetString("ContactViewInfo_Company", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_Extension {
            get {
                return ResourceManager.GetString("ContactViewInfo_Extension", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_FileAs {
            get {
                return ResourceManager.GetString("ContactViewInfo_FileAs", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_IsAdditionalContact {
            get {
                return ResourceManager.GetString("ContactViewInfo_IsAdditionalContact", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_IsBillingContact {
            get {
                return ResourceManager.GetString("ContactViewInfo_IsBillingContact", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_IsPreferredContact {
            get {
                return ResourceManager.GetString("ContactViewInfo_IsPreferredContact", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_IsPrimaryContact {
            get {
                return ResourceManager.GetString("ContactViewInfo_IsPrimaryContact", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_Name {
            get {
                return ResourceManager.GetString("ContactViewInfo_Name", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_PortalEmail {
            get {
                return ResourceManager.GetString("ContactViewInfo_PortalEmail", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_PortalFirstName {
            get {
                return ResourceManager.GetString("ContactViewInfo_PortalFirstName", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_PortalLastName {
            get {
                return ResourceManager.GetString("ContactViewInfo_PortalLastName", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_PortalLogin {
            get {
                return ResourceManager.GetString("ContactViewInfo_PortalLogin", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_Preferred {
            get {
                return ResourceManager.GetString("ContactViewInfo_Preferred", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_PrimaryEmail {
            get {
                return ResourceManager.GetString("ContactViewInfo_PrimaryEmail", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_PrimaryPhone {
            get {
                return ResourceManager.GetString("ContactViewInfo_PrimaryPhone", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_StateMailing {
            get {
                return ResourceManager.GetString("ContactViewInfo_StateMailing", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_StateMailingAddress {
            get {
                return ResourceManager.GetString("ContactViewInfo_StateMailingAddress", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_StatePrimary {
            get {
                return ResourceManager.GetString("ContactViewInfo_StatePrimary", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_StatePrimaryAddress {
            get {
                return ResourceManager.GetString("ContactViewInfo_StatePrimaryAddress", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_Title {
            get {
                return ResourceManager.GetString("ContactViewInfo_Title", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_Zip__MailingAddress {
            get {
                return ResourceManager.GetString("ContactViewInfo_Zip__MailingAddress", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_ZipMailing {
            get {
                return ResourceManager.GetString("ContactViewInfo_ZipMailing", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_ZipPrimary {
            get {
                return ResourceManager.GetString("ContactViewInfo_ZipPrimary", resourceCulture);
            }
        }
        
        public static string ContactViewInfo_ZipPrimaryAddress {
            get {
                return ResourceManager.GetString("ContactViewInfo_ZipPrimaryAddress", resourceCulture);
            }
        }
        
        public static string CopyStaffRatePresenter_CopyStaffError_Header {
            get {
                return ResourceManager.GetString("CopyStaffRatePresenter_CopyStaffError_Header", resourceCulture);
            }
        }
        
        public static string CopyStaffRateView_Description {
            get {
                return ResourceManager.GetString("CopyStaffRateView_Description", resourceCulture);
            }
        }
        
        public static string CopyStaffRateView_EffectiveDate {
            get {
                return ResourceManager.GetString("CopyStaffRateView_EffectiveDate", resourceCulture);
            }
        }
        
        public static string CopyStaffRateView_EffectiveDateLabel {
            get {
                return ResourceManager.GetString("CopyStaffRateView_EffectiveDateLabel", resourceCulture);
            }
        }
        
        public static string CopyStaffRateView_Rate {
            get {
                return ResourceManager.GetString("CopyStaffRateView_Rate", resourceCulture);
            }
        }
        
        public static string CopyStaffRateView_SelectStaffAndEffectiveDate {
            get {
                return ResourceManager.GetString("CopyStaffRateView_SelectStaffAndEffectiveDate", resourceCulture);
            }
        }
        
        public static string CustomFieldGroupingSetupControl_Description {
            get {
                return ResourceManager.GetString("CustomFieldGroupingSetupControl_Description", resourceCulture);
            }
        }
        
        public static string CustomFieldGroupingSetupControl_ID {
            get {
                return ResourceManager.GetString("CustomFieldGroupingSetupControl_ID", resourceCulture);
            }
        }
        
        public static string CustomFieldGroupingSetupControl_IdentificationHeaderLabelText {
            get {
                return ResourceManager.GetString("CustomFieldGroupingSetupControl_IdentificationHeaderLabelText", resourceCulture);
            }
        }
        
        public static string CustomFieldGroupingSetupControl_List_Item {
            get {
                return ResourceManager.GetString("CustomFieldGroupingSetupControl_List_Item", resourceCulture);
            }
        }
        
        public static string CustomFieldGroupingSetupForm_FormTitleText {
            get {
                return ResourceManager.GetString("CustomFieldGroupingSetupForm_FormTitleText", resourceCulture);
            }
        }
        
        public static string CustomFieldSetupControl_CustomFieldNotAvailable {
            get {
                return ResourceManager.GetString("CustomFieldSetupControl_CustomFieldNotAvailable", resourceCulture);
            }
        }
        
        public static string CustomFieldSetupControl_CustomGrouping_ListItem {
            get {
                return ResourceManager.GetString("CustomFieldSetupControl_CustomGrouping_ListItem", resourceCulture);
            }
        }
        
        public static string CustomFieldSetupControl_CustomGrouping_ListItemFirst {
            get {
                return ResourceManager.GetString("CustomFieldSetupControl_CustomGrouping_ListItemFirst", resourceCulture);
            }
        }
        
        public static string CustomFieldSetupControl_DeleteFailurePrompt {
            get {
                return ResourceManager.GetString("CustomFieldSetupControl_DeleteFailurePrompt", resourceCulture);
            }
        }
        
        public static string CustomFieldSetupControl_DeletePrompt {
            get {
                return ResourceManager.GetString("CustomFieldSetupControl_DeletePrompt", resourceCulture);
            }
        }
        
        public static string CustomFieldSetupControl_ReceiptAdjustmentEntry {
            get {
                return ResourceManager.GetString("CustomFieldSetupControl_ReceiptAdjustmentEntry", resourceCulture);
            }
        }
        
        public static string CustomFieldSetupControl_SavePrompt {
            get {
                return ResourceManager.GetString("CustomFieldSetupControl_SavePrompt", resourceCulture);
            }
        }
        
        public static string CustomFieldSetupControl_TimeExpenseEntry {
            get {
                return ResourceManager.GetString("CustomFieldSetupControl_TimeExpenseEntry", resourceCulture);
            }
        }
        
        public static string CustomFieldsForm_AddCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("CustomFieldsForm_AddCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string CustomFieldsForm_AddReceiptAndAdjustmentEntryCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("CustomFieldsForm_AddReceiptAndAdjustmentEntryCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string CustomFieldsForm_AddTimeAndExpenseEntryCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("CustomFieldsForm_AddTimeAndExpenseEntryCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string CustomFieldsForm_CustomFieldsFormText {
            get {
                return ResourceManager.GetString("CustomFieldsForm_CustomFieldsFormText", resourceCulture);
            }
        }
        
        public static string CustomFieldsForm_DeleteCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("CustomFieldsForm_DeleteCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string CustomFieldsForm_DeleteReceiptAdjustmentEntryCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("CustomFieldsForm_DeleteReceiptAdjustmentEntryCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string CustomFieldsForm_DeleteTimeAndExpenseEntryCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("CustomFieldsForm_DeleteTimeAndExpenseEntryCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string CustomFieldsForm_EditCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("CustomFieldsForm_EditCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string CustomFieldsForm_EditReceiptAndAdjustmentEntryCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("CustomFieldsForm_EditReceiptAndAdjustmentEntryCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string CustomFieldsForm_EditTimeAndExpenseEntryCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("CustomFieldsForm_EditTimeAndExpenseEntryCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string CustomFieldsForm_ItemModifiedSavePrompt {
            get {
                return ResourceManager.GetString("CustomFieldsForm_ItemModifiedSavePrompt", resourceCulture);
            }
        }
        
        public static string CustomValueGrid_AddCustomFieldGenericMenuItemText {
            get {
                return ResourceManager.GetString("CustomValueGrid_AddCustomFieldGenericMenuItemText", resourceCulture);
            }
        }
        
        public static string CustomValueGrid_DeleteCustomFieldGenericMenuItemText {
            get {
                return ResourceManager.GetString("CustomValueGrid_DeleteCustomFieldGenericMenuItemText", resourceCulture);
            }
        }
        
        public static string CustomValueGrid_EditCustomFieldGenericMenuItemText {
            get {
                return ResourceManager.GetString("CustomValueGrid_EditCustomFieldGenericMenuItemText", resourceCulture);
            }
        }
        
        public static string DatasharingCreateClientsAsyncOperation_BuildingDatasharingInformation {
            get {
                return ResourceManager.GetString("DatasharingCreateClientsAsyncOperation_BuildingDatasharingInformation", resourceCulture);
            }
        }
        
        public static string DatasharingDeleteClientsAsyncOperation_PreparingDatasharingLocations {
            get {
                return ResourceManager.GetString("DatasharingDeleteClientsAsyncOperation_PreparingDatasharingLocations", resourceCulture);
            }
        }
        
        public static string DatasharingPathGroupControl_DatasharingPath {
            get {
                return ResourceManager.GetString("DatasharingPathGroupControl_DatasharingPath", resourceCulture);
            }
        }
        
        public static string DatasharingPathGroupControl_ProductDataPath {
            get {
                return ResourceManager.GetString("DatasharingPathGroupControl_ProductDataPath", resourceCulture);
            }
        }
        
        public static string DatasharingSync_DatasharingSynchronizationComplete {
            get {
                return ResourceManager.GetString("DatasharingSync_DatasharingSynchronizationComplete", resourceCulture);
            }
        }
        
        public static string DatasharingSyncAsyncOperation_DetectingDatasharingSynchronizationChanges {
            get {
                return ResourceManager.GetString("DatasharingSyncAsyncOperation_DetectingDatasharingSynchronizationChanges", resourceCulture);
            }
        }
        
        public static string DigitaVatPeriodsControl__ClosedPeriodsCannotBeEdited {
            get {
                return ResourceManager.GetString("DigitaVatPeriodsControl__ClosedPeriodsCannotBeEdited", resourceCulture);
            }
        }
        
        public static string DigitaVatPeriodsControl__ClosedPeriodsCannotBeReopened {
            get {
                return ResourceManager.GetString("DigitaVatPeriodsControl__ClosedPeriodsCannotBeReopened", resourceCulture);
            }
        }
        
        public static string DigitaVatPeriodsControl_Basis_Accrual {
            get {
                return ResourceManager.GetString("DigitaVatPeriodsControl_Basis_Accrual", resourceCulture);
            }
        }
        
        public static string DigitaVatPeriodsControl_Basis_Cash {
            get {
                return ResourceManager.GetString("DigitaVatPeriodsControl_Basis_Cash", resourceCulture);
            }
        }
        
        public static string DigitaVatPeriodsControl_CannotReopenPeriod {
            get {
                return ResourceManager.GetString("DigitaVatPeriodsControl_CannotReopenPeriod", resourceCulture);
            }
        }
        
        public static string DigitaVatPeriodsControl_CanOnlyChangeEndDateForLastPeriod {
            get {
                return ResourceManager.GetString("DigitaVatPeriodsControl_CanOnlyChangeEndDateForLastPeriod", resourceCulture);
            }
        }
        
        public static string DigitaVatPeriodsControl_CanOnlyDeleteLastPeriod {
            get {
                return ResourceManager.GetString("DigitaVatPeriodsControl_CanOnlyDeleteLastPeriod", resourceCulture);
            }
        }
    }
}
