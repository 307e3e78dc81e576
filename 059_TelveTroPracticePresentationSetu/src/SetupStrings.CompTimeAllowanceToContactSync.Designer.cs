namespace TelveTro.Practice.Presentation.Setup {
    public partial class SetupStrings {
        
        public static string CompTimeAllowanceFactorSetupScreen_FromDayColumnHeader {
            get {
                return ResourceManager.GetString("CompTimeAllowanceFactorSetupScreen_FromDayColumnHeader", resourceCulture);
            }
        }
        
        public static string CompTimeAllowanceFactorSetupScreen_FromMonthColumnHeader {
            get {
                return ResourceManager.GetString("CompTimeAllowanceFactorSetupScreen_FromMonthColumnHeader", resourceCulture);
            }
        }
        
        public static string CompTimeAllowanceFactorSetupScreen_InvalidDayError {
            get {
                return ResourceManager.GetString("CompTimeAllowanceFactorSetupScreen_InvalidDayError", resourceCulture);
            }
        }
        
        public static string CompTimeAllowanceFactorSetupScreen_InvalidMonthError {
            get {
                return ResourceManager.GetString("CompTimeAllowanceFactorSetupScreen_InvalidMonthError", resourceCulture);
            }
        }
        
        public static string CompTimeAllowanceFactorSetupScreen_ToDayColumnHeader {
            get {
                return ResourceManager.GetString("CompTimeAllowanceFactorSetupScreen_ToDayColumnHeader", resourceCulture);
            }
        }
        
        public static string CompTimeAllowanceFactorSetupScreen_ToMonthColumnHeader {
            get {
                return ResourceManager.GetString("CompTimeAllowanceFactorSetupScreen_ToMonthColumnHeader", resourceCulture);
            }
        }
        
        public static string ContactCardListView_BusinessCard {
            get {
                return ResourceManager.GetString("ContactCardListView_BusinessCard", resourceCulture);
            }
        }
        
        public static string ContactCardListView_FileAsCard {
            get {
                return ResourceManager.GetString("ContactCardListView_FileAsCard", resourceCulture);
            }
        }
        
        public static string ContactCardListView_NameCard {
            get {
                return ResourceManager.GetString("ContactCardListView_NameCard", resourceCulture);
            }
        }
        
        public static string ContactCardListView_PrimaryCard {
            get {
                return ResourceManager.GetString("ContactCardListView_PrimaryCard", resourceCulture);
            }
        }
        
        public static string ContactCardListView_ViewCurrent {
            get {
                return ResourceManager.GetString("ContactCardListView_ViewCurrent", resourceCulture);
            }
        }
        
        public static string ContactCardView_LabelSeparator {
            get {
                return ResourceManager.GetString("ContactCardView_LabelSeparator", resourceCulture);
            }
        }
        
        public static string ContactExportScreen_ContactsExported {
            get {
                return ResourceManager.GetString("ContactExportScreen_ContactsExported", resourceCulture);
            }
        }
        
        public static string ContactExportScreen_EditContactMenuText {
            get {
                return ResourceManager.GetString("ContactExportScreen_EditContactMenuText", resourceCulture);
            }
        }
        
        public static string ContactExportScreen_ExportContactsToOutlookFolderLabelText {
            get {
                return ResourceManager.GetString("ContactExportScreen_ExportContactsToOutlookFolderLabelText", resourceCulture);
            }
        }
        
        public static string ContactExportScreen_ExportContactsToOutlookTitle {
            get {
                return ResourceManager.GetString("ContactExportScreen_ExportContactsToOutlookTitle", resourceCulture);
            }
        }
        
        public static string ContactExportScreen_ExportFolderError {
            get {
                return ResourceManager.GetString("ContactExportScreen_ExportFolderError", resourceCulture);
            }
        }
        
        public static string ContactExportScreen_ExportSelectedButtonText {
            get {
                return ResourceManager.GetString("ContactExportScreen_ExportSelectedButtonText", resourceCulture);
            }
        }
        
        public static string ContactExportScreen_PrintGridMenuText {
            get {
                return ResourceManager.GetString("ContactExportScreen_PrintGridMenuText", resourceCulture);
            }
        }
        
        public static string ContactExportScreen_Selected {
            get {
                return ResourceManager.GetString("ContactExportScreen_Selected", resourceCulture);
            }
        }
        
        public static string ContactExportScreen_Type {
            get {
                return ResourceManager.GetString("ContactExportScreen_Type", resourceCulture);
            }
        }
        
        public static string ContactOnTheFlyControl_DeleteFailurePrompt {
            get {
                return ResourceManager.GetString("ContactOnTheFlyControl_DeleteFailurePrompt", resourceCulture);
            }
        }
        
        public static string ContactOnTheFlyControl_DeletePrompt {
            get {
                return ResourceManager.GetString("ContactOnTheFlyControl_DeletePrompt", resourceCulture);
            }
        }
        
        public static string ContactOnTheFlyControl_SavePrompt {
            get {
                return ResourceManager.GetString("ContactOnTheFlyControl_SavePrompt", resourceCulture);
            }
        }
        
        public static string ContactOnTheFlyControl_SecurityError {
            get {
                return ResourceManager.GetString("ContactOnTheFlyControl_SecurityError", resourceCulture);
            }
        }
        
        public static string ContactOnTheFlyScreen_SecurityError {
            get {
                return ResourceManager.GetString("ContactOnTheFlyScreen_SecurityError", resourceCulture);
            }
        }
        
        public static string ContactRelationshipsView_HeaderCaption {
            get {
                return ResourceManager.GetString("ContactRelationshipsView_HeaderCaption", resourceCulture);
            }
        }
        
        public static string ContactRelationshipsView_Of {
            get {
                return ResourceManager.GetString("ContactRelationshipsView_Of", resourceCulture);
            }
        }
        
        public static string ContactRelationshipsView_Relationship {
            get {
                return ResourceManager.GetString("ContactRelationshipsView_Relationship", resourceCulture);
            }
        }
        
        public static string ContactRelationshipsView_Type {
            get {
                return ResourceManager.GetString("ContactRelationshipsView_Type", resourceCulture);
            }
        }
        
        public static string ContactSetup_AdditionalContactsHeaderLabelText {
            get {
                return ResourceManager.GetString("ContactSetup_AdditionalContactsHeaderLabelText", resourceCulture);
            }
        }
        
        public static string ContactSetup_AddressesHeaderLabelText {
            get {
                return ResourceManager.GetString("ContactSetup_AddressesHeaderLabelText", resourceCulture);
            }
        }
        
        public static string ContactSetup_AddressPortalExpiredUltraLabelText {
            get {
                return ResourceManager.GetString("ContactSetup_AddressPortalExpiredUltraLabelText", resourceCulture);
            }
        }
        
        public static string ContactSetup_AddressPortalLabelText {
            get {
                return ResourceManager.GetString("ContactSetup_AddressPortalLabelText", resourceCulture);
            }
        }
        
        public static string ContactSetup_AssociationsTabPageText {
            get {
                return ResourceManager.GetString("ContactSetup_AssociationsTabPageText", resourceCulture);
            }
        }
        
        public static string ContactSetup_AssociationsUltraLabelText {
            get {
                return ResourceManager.GetString("ContactSetup_AssociationsUltraLabelText", resourceCulture);
            }
        }
        
        public static string ContactSetup_CityLabel {
            get {
                return ResourceManager.GetString("ContactSetup_CityLabel", resourceCulture);
            }
        }
        
        public static string ContactSetup_CountyLabel {
            get {
                return ResourceManager.GetString("ContactSetup_CountyLabel", resourceCulture);
            }
        }
        
        public static string ContactSetup_CustomFieldsTabPageText {
            get {
                return ResourceManager.GetString("ContactSetup_CustomFieldsTabPageText", resourceCulture);
            }
        }
        
        public static string ContactSetup_InternetLabelText {
            get {
                return ResourceManager.GetString("ContactSetup_InternetLabelText", resourceCulture);
            }
        }
        
        public static string ContactSetup_LinksTabPageText {
            get {
                return ResourceManager.GetString("ContactSetup_LinksTabPageText", resourceCulture);
            }
        }
        
        public static string ContactSetup_PhoneHeaderLabelText {
            get {
                return ResourceManager.GetString("ContactSetup_PhoneHeaderLabelText", resourceCulture);
            }
        }
        
        public static string ContactSetup_PortalLabelText {
            get {
                return ResourceManager.GetString("ContactSetup_PortalLabelText", resourceCulture);
            }
        }
        
        public static string ContactSetup_PrimaryEmailAddressCheckBoxLabel {
            get {
                return ResourceManager.GetString("ContactSetup_PrimaryEmailAddressCheckBoxLabel", resourceCulture);
            }
        }
        
        public static string ContactSetup_PrimaryPhoneNumberLabelText {
            get {
                return ResourceManager.GetString("ContactSetup_PrimaryPhoneNumberLabelText", resourceCulture);
            }
        }
        
        public static string ContactSetup_RelationshipsTabPageText {
            get {
                return ResourceManager.GetString("ContactSetup_RelationshipsTabPageText", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_AddClientMenuItem {
            get {
                return ResourceManager.GetString("ContactSetupControl_AddClientMenuItem", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_AddContactCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("ContactSetupControl_AddContactCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_AdditionalContactErrors {
            get {
                return ResourceManager.GetString("ContactSetupControl_AdditionalContactErrors", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_AddOfficeMenuItem {
            get {
                return ResourceManager.GetString("ContactSetupControl_AddOfficeMenuItem", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_AddStaffMenuItem {
            get {
                return ResourceManager.GetString("ContactSetupControl_AddStaffMenuItem", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_AssignedToMultipleStaff_PromptText {
            get {
                return ResourceManager.GetString("ContactSetupControl_AssignedToMultipleStaff_PromptText", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_AssignedToMultipleStaff_Reassign {
            get {
                return ResourceManager.GetString("ContactSetupControl_AssignedToMultipleStaff_Reassign", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_AssignedToMultipleStaff_Remove {
            get {
                return ResourceManager.GetString("ContactSetupControl_AssignedToMultipleStaff_Remove", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_BillingClientDoesNotNeedPortal {
            get {
                return ResourceManager.GetString("ContactSetupControl_BillingClientDoesNotNeedPortal", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_BillingContactCannotHavePortal {
            get {
                return ResourceManager.GetString("ContactSetupControl_BillingContactCannotHavePortal", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_ChangeBillingContact {
            get {
                return ResourceManager.GetString("ContactSetupControl_ChangeBillingContact", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_CommitMappingError {
            get {
                return ResourceManager.GetString("ContactSetupControl_CommitMappingError", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_DeleteContactCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("ContactSetupControl_DeleteContactCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_EditContactCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("ContactSetupControl_EditContactCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_ExtraDetail_AfterWarning {
            get {
                return ResourceManager.GetString("ContactSetupControl_ExtraDetail_AfterWarning", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_KeepBillingContactPrompt {
            get {
                return ResourceManager.GetString("ContactSetupControl_KeepBillingContactPrompt", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_AddNewPortal {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_AddNewPortal", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Detail_Client_CrossMappedFalse_PortalKeyFalse_MultiMappingFalse {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Detail_Client_CrossMappedFalse_PortalKeyFalse_MultiMappingF" +
                        "alse", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Detail_Client_CrossMappedFalse_PortalKeyFalse_MultiMappingTrue {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Detail_Client_CrossMappedFalse_PortalKeyFalse_MultiMappingT" +
                        "rue", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Detail_Client_CrossMappedFalse_PortalKeyTrue_MultiMappingFalse {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Detail_Client_CrossMappedFalse_PortalKeyTrue_MultiMappingFa" +
                        "lse", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Detail_Client_CrossMappedFalse_PortalKeyTrue_MultiMappingTrue {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Detail_Client_CrossMappedFalse_PortalKeyTrue_MultiMappingTr" +
                        "ue", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Detail_Client_CrossMappedTrue_PortalKeyFalse_MultiMappingFalse {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Detail_Client_CrossMappedTrue_PortalKeyFalse_MultiMappingFal" +
                        "se", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Detail_Client_CrossMappedTrue_PortalKeyFalse_MultiMappingTrue {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Detail_Client_CrossMappedTrue_PortalKeyFalse_MultiMappingTru" +
                        "e", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Detail_Client_CrossMappedTrue_PortalKeyTrue_MultiMappingFalse {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Detail_Client_CrossMappedTrue_PortalKeyTrue_MultiMappingFal" +
                        "se", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Detail_Client_CrossMappedTrue_PortalKeyTrue_MultiMappingTrue {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Detail_Client_CrossMappedTrue_PortalKeyTrue_MultiMappingTru" +
                        "e", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Detail_Staff_CrossMappedFalse_PortalKeyFalse_MultiMappingFalse {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Detail_Staff_CrossMappedFalse_PortalKeyFalse_MultiMappingFa" +
                        "lse", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Detail_Staff_CrossMappedFalse_PortalKeyFalse_MultiMappingTrue {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Detail_Staff_CrossMappedFalse_PortalKeyFalse_MultiMappingTr" +
                        "ue", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Detail_Staff_CrossMappedFalse_PortalKeyTrue_MultiMappingFalse {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Detail_Staff_CrossMappedFalse_PortalKeyTrue_MultiMappingFal" +
                        "se", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Detail_Staff_CrossMappedFalse_PortalKeyTrue_MultiMappingTrue {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Detail_Staff_CrossMappedFalse_PortalKeyTrue_MultiMappingTru" +
                        "e", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Detail_Staff_CrossMappedTrue_PortalKeyFalse_MultiMappingFalse {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Detail_Staff_CrossMappedTrue_PortalKeyFalse_MultiMappingFal" +
                        "se", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Detail_Staff_CrossMappedTrue_PortalKeyFalse_MultiMappingTrue {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Detail_Staff_CrossMappedTrue_PortalKeyFalse_MultiMappingTru" +
                        "e", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Detail_Staff_CrossMappedTrue_PortalKeyTrue_MultiMappingFalse {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Detail_Staff_CrossMappedTrue_PortalKeyTrue_MultiMappingFals" +
                        "e", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Detail_Staff_CrossMappedTrue_PortalKeyTrue_MultiMappingTrue {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Detail_Staff_CrossMappedTrue_PortalKeyTrue_MultiMappingTrue", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_HelpFindPortal {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_HelpFindPortal", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Ignore_Client_CrossMappedFalse_PortalKeyFalse {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Ignore_Client_CrossMappedFalse_PortalKeyFalse", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Ignore_Client_CrossMappedFalse_PortalKeyTrue {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Ignore_Client_CrossMappedFalse_PortalKeyTrue", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Ignore_Client_CrossMappedTrue_PortalKeyFalse {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Ignore_Client_CrossMappedTrue_PortalKeyFalse", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Ignore_Client_CrossMappedTrue_PortalKeyTrue {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Ignore_Client_CrossMappedTrue_PortalKeyTrue", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Ignore_Staff_CrossMappedFalse_PortalKeyFalse {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Ignore_Staff_CrossMappedFalse_PortalKeyFalse", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Ignore_Staff_CrossMappedFalse_PortalKeyTrue {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Ignore_Staff_CrossMappedFalse_PortalKeyTrue", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Ignore_Staff_CrossMappedTrue_PortalKeyFalse {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Ignore_Staff_CrossMappedTrue_PortalKeyFalse", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Ignore_Staff_CrossMappedTrue_PortalKeyTrue {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Ignore_Staff_CrossMappedTrue_PortalKeyTrue", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Instruction_Client_CrossMappedFalse_PortalKeyFalse_MultiMappingFalse {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Instruction_Client_CrossMappedFalse_PortalKeyFalse_MultiMapp" +
                        "ingFalse", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Instruction_Client_CrossMappedFalse_PortalKeyFalse_MultiMappingTrue {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Instruction_Client_CrossMappedFalse_PortalKeyFalse_MultiMapp" +
                        "ingTrue", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Instruction_Client_CrossMappedFalse_PortalKeyTrue_MultiMappingFalse {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Instruction_Client_CrossMappedFalse_PortalKeyTrue_MultiMappi" +
                        "ngFalse", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Instruction_Client_CrossMappedFalse_PortalKeyTrue_MultiMappingTrue {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Instruction_Client_CrossMappedFalse_PortalKeyTrue_MultiMappi" +
                        "ngTrue", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Instruction_Client_CrossMappedTrue_PortalKeyFalse_MultiMappingFalse {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Instruction_Client_CrossMappedTrue_PortalKeyFalse_MultiMapp" +
                        "ingFalse", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Instruction_Client_CrossMappedTrue_PortalKeyFalse_MultiMappingTrue {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Instruction_Client_CrossMappedTrue_PortalKeyFalse_MultiMapp" +
                        "ingTrue", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Instruction_Client_CrossMappedTrue_PortalKeyTrue_MultiMappingFalse {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Instruction_Client_CrossMappedTrue_PortalKeyTrue_MultiMappin" +
                        "gFalse", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Instruction_Client_CrossMappedTrue_PortalKeyTrue_MultiMappingTrue {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Instruction_Client_CrossMappedTrue_PortalKeyTrue_MultiMappin" +
                        "gTrue", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Instruction_Staff {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Instruction_Staff", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Prompt_BillingContact {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Prompt_BillingContact", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_Mapping_Prompt_Staff {
            get {
                return ResourceManager.GetString("ContactSetupControl_Mapping_Prompt_Staff", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_MappingError_ActivePortalLoginNotFound {
            get {
                return ResourceManager.GetString("ContactSetupControl_MappingError_ActivePortalLoginNotFound", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_MappingError_AddNewPortal {
            get {
                return ResourceManager.GetString("ContactSetupControl_MappingError_AddNewPortal", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_MappingError_DetailText_Client {
            get {
                return ResourceManager.GetString("ContactSetupControl_MappingError_DetailText_Client", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_MappingError_DetailText_Staff {
            get {
                return ResourceManager.GetString("ContactSetupControl_MappingError_DetailText_Staff", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_MappingError_ExtraDetail {
            get {
                return ResourceManager.GetString("ContactSetupControl_MappingError_ExtraDetail", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_MappingError_ExtraDetail_CrossMapped {
            get {
                return ResourceManager.GetString("ContactSetupControl_MappingError_ExtraDetail_CrossMapped", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_MappingError_HelpFindAPortal {
            get {
                return ResourceManager.GetString("ContactSetupControl_MappingError_HelpFindAPortal", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_MappingError_InstructionText_Client {
            get {
                return ResourceManager.GetString("ContactSetupControl_MappingError_InstructionText_Client", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_MappingError_InstructionText_Staff {
            get {
                return ResourceManager.GetString("ContactSetupControl_MappingError_InstructionText_Staff", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_MappingError_KeepPortalAssignment {
            get {
                return ResourceManager.GetString("ContactSetupControl_MappingError_KeepPortalAssignment", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_MappingError_MultipleMapping {
            get {
                return ResourceManager.GetString("ContactSetupControl_MappingError_MultipleMapping", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_MappingError_NotNotAssignPortal {
            get {
                return ResourceManager.GetString("ContactSetupControl_MappingError_NotNotAssignPortal", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_MappingError_PromptText_Client {
            get {
                return ResourceManager.GetString("ContactSetupControl_MappingError_PromptText_Client", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_MappingError_PromptText_Staff {
            get {
                return ResourceManager.GetString("ContactSetupControl_MappingError_PromptText_Staff", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_MappingError_StaffAssignedAfterWarningRecorded {
            get {
                return ResourceManager.GetString("ContactSetupControl_MappingError_StaffAssignedAfterWarningRecorded", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_PortalAlreadyAssigned {
            get {
                return ResourceManager.GetString("ContactSetupControl_PortalAlreadyAssigned", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_PortalAssignedToAnotherOfficeOrStaff {
            get {
                return ResourceManager.GetString("ContactSetupControl_PortalAssignedToAnotherOfficeOrStaff", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_PortalAssociatedWithSingleStaffOrOffice {
            get {
                return ResourceManager.GetString("ContactSetupControl_PortalAssociatedWithSingleStaffOrOffice", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_ReassignPortalError {
            get {
                return ResourceManager.GetString("ContactSetupControl_ReassignPortalError", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_RefreshAdditionalContactValues_Error {
            get {
                return ResourceManager.GetString("ContactSetupControl_RefreshAdditionalContactValues_Error", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_RefreshCategoryValuesError {
            get {
                return ResourceManager.GetString("ContactSetupControl_RefreshCategoryValuesError", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_WrongContactType_Detail_Client {
            get {
                return ResourceManager.GetString("ContactSetupControl_WrongContactType_Detail_Client", resourceCulture);
            }
        }
        
        public static string ContactSetupControl_WrongContactType_Detail_Prospect {
            get {
                return ResourceManager.GetString("ContactSetupControl_WrongContactType_Detail_Prospect", resourceCulture);
            }
        }
        
        public static string ContactSync_ApplyChangeErrorFormModel_Unavailable {
            get {
                return ResourceManager.GetString("ContactSync_ApplyChangeErrorFormModel_Unavailable", resourceCulture);
            }
        }
        
        public static string ContactSync_ApplyChangesAsyncOperation_ApplyingChanges {
            get {
                return ResourceManager.GetString("ContactSync_ApplyChangesAsyncOperation_ApplyingChanges", resourceCulture);
            }
        }
        
        public static string ContactSync_BusinessTelephoneNumber {
            get {
                return ResourceManager.GetString("ContactSync_BusinessTelephoneNumber", resourceCulture);
            }
        }
        
        public static string ContactSync_Car_Telephone_Number {
            get {
                return ResourceManager.GetString("ContactSync_Car_Telephone_Number", resourceCulture);
            }
        }
        
        public static string ContactSync_ChangeCalculatorBaseAsyncOperation_DetectingChanges {
            get {
                return ResourceManager.GetString("ContactSync_ChangeCalculatorBaseAsyncOperation_DetectingChanges", resourceCulture);
            }
        }
        
        public static string ContactSync_ContactExportAsyncOperation_ExportingContacts {
            get {
                return ResourceManager.GetString("ContactSync_ContactExportAsyncOperation_ExportingContacts", resourceCulture);
            }
        }
        
        public static string ContactSync_ContactSynchronizationChange_AddToPractice {
            get {
                return ResourceManager.GetString("ContactSync_ContactSynchronizationChange_AddToPractice", resourceCulture);
            }
        }
        
        public static string ContactSync_ContactSynchronizationChange_ChangeOutlook {
            get {
                return ResourceManager.GetString("ContactSync_ContactSynchronizationChange_ChangeOutlook", resourceCulture);
            }
        }
        
        public static string ContactSync_ContactSynchronizationChange_ModifyInPractice {
            get {
                return ResourceManager.GetString("ContactSync_ContactSynchronizationChange_ModifyInPractice", resourceCulture);
            }
        }
        
        public static string ContactSync_ContactSynchronizationChange_Standalone {
            get {
                return ResourceManager.GetString("ContactSync_ContactSynchronizationChange_Standalone", resourceCulture);
            }
        }
        
        public static string ContactSync_ContactSynchronizationFieldChangesForm_FileAs {
            get {
                return ResourceManager.GetString("ContactSync_ContactSynchronizationFieldChangesForm_FileAs", resourceCulture);
            }
        }
        
        public static string ContactSync_dPracticeContact_Primary_E_mail_Address {
            get {
                return ResourceManager.GetString("ContactSync_dPracticeContact_Primary_E_mail_Address", resourceCulture);
            }
        }
        
        public static string ContactSync_HomeAddress {
            get {
                return ResourceManager.GetString("ContactSync_HomeAddress", resourceCulture);
            }
        }
        
        public static string ContactSync_HomeCity {
            get {
                return ResourceManager.GetString("ContactSync_HomeCity", resourceCulture);
            }
        }
        
        public static string ContactSync_HomeCountry {
            get {
                return ResourceManager.GetString("ContactSync_HomeCountry", resourceCulture);
            }
        }
        
        public static string ContactSync_HomePostalCode {
            get {
                return ResourceManager.GetString("ContactSync_HomePostalCode", resourceCulture);
            }
        }
        
        public static string ContactSync_HomeState {
            get {
                return ResourceManager.GetString("ContactSync_HomeState", resourceCulture);
            }
        }
        
        public static string ContactSync_JobTitle {
            get {
                return ResourceManager.GetString("ContactSync_JobTitle", resourceCulture);
            }
        }
        
        public static string ContactSync_OtherAddress {
            get {
                return ResourceManager.GetString("ContactSync_OtherAddress", resourceCulture);
            }
        }
        
        public static string ContactSync_OtherCity {
            get {
                return ResourceManager.GetString("ContactSync_OtherCity", resourceCulture);
            }
        }
        
        public static string ContactSync_OtherCountry {
            get {
                return ResourceManager.GetString("ContactSync_OtherCountry", resourceCulture);
            }
        }
    }
}
