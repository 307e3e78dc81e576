namespace TelveTro.Practice.Presentation.Setup {
    
    
    public partial class SetupStrings {
        
        public static string EngagementClientSetupControl_MainCaptionText {
            get {
                return ResourceManager.GetString("EngagementClientSetupControl_MainCaptionText", resourceCulture);
            }
        }
        
        public static string EngagementClientSetupControl_MustHaveAtLeastOneEngagementPrompt {
            get {
                return ResourceManager.GetString("EngagementClientSetupControl_MustHaveAtLeastOneEngagementPrompt", resourceCulture);
            }
        }
        
        public static string EngagementControl_AddEngagementCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("EngagementControl_AddEngagementCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string EngagementControl_DeleteEngagementCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("EngagementControl_DeleteEngagementCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string EngagementControl_EditEngagementCustomFieldMenuItem {
            get {
                return ResourceManager.GetString("EngagementControl_EditEngagementCustomFieldMenuItem", resourceCulture);
            }
        }
        
        public static string EngagementModel_BasedOnActivity {
            get {
                return ResourceManager.GetString("EngagementModel_BasedOnActivity", resourceCulture);
            }
        }
        
        public static string EngagementModel_FlatRate {
            get {
                return ResourceManager.GetString("EngagementModel_FlatRate", resourceCulture);
            }
        }
        
        public static string EngagementModel_NoCharge {
            get {
                return ResourceManager.GetString("EngagementModel_NoCharge", resourceCulture);
            }
        }
        
        public static string EngagementSetupControl_CannotChangeOfficeBecauseOfProjectPrivilegesError {
            get {
                return ResourceManager.GetString("EngagementSetupControl_CannotChangeOfficeBecauseOfProjectPrivilegesError", resourceCulture);
            }
        }
        
        public static string EngagementSetupControl_ChangingOfficeLockedProjectsPrompt {
            get {
                return ResourceManager.GetString("EngagementSetupControl_ChangingOfficeLockedProjectsPrompt", resourceCulture);
            }
        }
        
        public static string EngagementSetupControl_ConfirmDeletePrompt {
            get {
                return ResourceManager.GetString("EngagementSetupControl_ConfirmDeletePrompt", resourceCulture);
            }
        }
        
        public static string EngagementSetupControl_DeleteEngagementHasProjectsMessage {
            get {
                return ResourceManager.GetString("EngagementSetupControl_DeleteEngagementHasProjectsMessage", resourceCulture);
            }
        }
        
        public static string EngagementSetupControl_DeleteFailurePrompt {
            get {
                return ResourceManager.GetString("EngagementSetupControl_DeleteFailurePrompt", resourceCulture);
            }
        }
        
        public static string EngagementTemplateSetupControl_ConfirmDeletePrompt {
            get {
                return ResourceManager.GetString("EngagementTemplateSetupControl_ConfirmDeletePrompt", resourceCulture);
            }
        }
        
        public static string EngagementTemplateSetupControl_ControlTitleText {
            get {
                return ResourceManager.GetString("EngagementTemplateSetupControl_ControlTitleText", resourceCulture);
            }
        }
        
        public static string EngagementTemplateSetupControl_DeleteFailurePrompt {
            get {
                return ResourceManager.GetString("EngagementTemplateSetupControl_DeleteFailurePrompt", resourceCulture);
            }
        }
        
        public static string EngagementTemplateSetupControl_DeletingDefaultTemplateErrorPrompt {
            get {
                return ResourceManager.GetString("EngagementTemplateSetupControl_DeletingDefaultTemplateErrorPrompt", resourceCulture);
            }
        }
        
        public static string EngagementTemplateSetupControl_DoYouWantToSaveChangesPrompt {
            get {
                return ResourceManager.GetString("EngagementTemplateSetupControl_DoYouWantToSaveChangesPrompt", resourceCulture);
            }
        }
        
        public static string ErrorMessage_ValidateLowerBoundError {
            get {
                return ResourceManager.GetString("ErrorMessage_ValidateLowerBoundError", resourceCulture);
            }
        }
        
        public static string ErrorMessage_ValidateRangeError {
            get {
                return ResourceManager.GetString("ErrorMessage_ValidateRangeError", resourceCulture);
            }
        }
        
        public static string FileTransferSetupForm_FileSizeInKilobytes {
            get {
                return ResourceManager.GetString("FileTransferSetupForm_FileSizeInKilobytes", resourceCulture);
            }
        }
        
        public static string FileTransferSetupForm_Required {
            get {
                return ResourceManager.GetString("FileTransferSetupForm_Required", resourceCulture);
            }
        }
        
        public static string FileTransferSetupForm_Signature {
            get {
                return ResourceManager.GetString("FileTransferSetupForm_Signature", resourceCulture);
            }
        }
        
        public static string FindPortalForm_FindPortalText {
            get {
                return ResourceManager.GetString("FindPortalForm_FindPortalText", resourceCulture);
            }
        }
        
        public static string FindPortalForm_SelectButtonText {
            get {
                return ResourceManager.GetString("FindPortalForm_SelectButtonText", resourceCulture);
            }
        }
        
        public static string FirmEmailSetupScreen_SubjectLabelText {
            get {
                return ResourceManager.GetString("FirmEmailSetupScreen_SubjectLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabBenefitRequestEnteredCheckBoxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabBenefitRequestEnteredCheckBoxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabBenefitStatusChangedCheckBoxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabBenefitStatusChangedCheckBoxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabBenefitTimeEarnedEnteredCheckBoxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabBenefitTimeEarnedEnteredCheckBoxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabBenefitTimeLostCheckBoxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabBenefitTimeLostCheckBoxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabBenefitTimeUsedCheckBoxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabBenefitTimeUsedCheckBoxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabClientArLimitExceededCheckBoxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabClientArLimitExceededCheckBoxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabClientManagementHeaderLabelText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabClientManagementHeaderLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabClientWipLimitExceededCheckBoxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabClientWipLimitExceededCheckBoxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabFileAvailableCheckBoxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabFileAvailableCheckBoxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabFileTransferCompleteCheckBoxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabFileTransferCompleteCheckBoxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabFileTransferDownloadedCheckBoxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabFileTransferDownloadedCheckBoxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabFileTransferSignedCheckBoxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabFileTransferSignedCheckBoxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabMonitoredEventLabelText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabMonitoredEventLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabNotifyByEmailLabel {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabNotifyByEmailLabel", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabNotifyLabelText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabNotifyLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabPhoneMessageCheckBoxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabPhoneMessageCheckBoxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabPortalRegisteredCheckBoxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabPortalRegisteredCheckBoxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabProjectAssignedStaffCheckboxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabProjectAssignedStaffCheckboxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabProjectDueDateCheckboxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabProjectDueDateCheckboxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabProjectManagementHeaderLabelText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabProjectManagementHeaderLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabProjectReceivedDateCheckboxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabProjectReceivedDateCheckboxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabProjectWasExtendedCheckboxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabProjectWasExtendedCheckboxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabScheduleItemCompleteDateChangedEnteredCheckBoxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabScheduleItemCompleteDateChangedEnteredCheckBoxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabScheduleItemIsCompletedEnteredCheckBoxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabScheduleItemIsCompletedEnteredCheckBoxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabScheduleItemNotCompletedOnTimeEnteredCheckBoxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabScheduleItemNotCompletedOnTimeEnteredCheckBoxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabScheduleItemStartDateEnteredCheckBoxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabScheduleItemStartDateEnteredCheckBoxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabScheduleItemUnassignedEnteredCheckBoxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabScheduleItemUnassignedEnteredCheckBoxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabSecurityOptionsHeaderLabelText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabSecurityOptionsHeaderLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabTaskAssignedStaffCheckboxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabTaskAssignedStaffCheckboxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_NotificationTabTaskIsReadyCheckboxText {
            get {
                return ResourceManager.GetString("FirmSetup_NotificationTabTaskIsReadyCheckboxText", resourceCulture);
            }
        }
        
        public static string FirmSetup_PreferencesTabEnableFirmSecurity {
            get {
                return ResourceManager.GetString("FirmSetup_PreferencesTabEnableFirmSecurity", resourceCulture);
            }
        }
        
        public static string FirmSetup_PreferencesTabIntegrateOtherSoltutionsCheckEditorLabelText {
            get {
                return ResourceManager.GetString("FirmSetup_PreferencesTabIntegrateOtherSoltutionsCheckEditorLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetup_PreferencesTabSetupOptionsHeaderLabel {
            get {
                return ResourceManager.GetString("FirmSetup_PreferencesTabSetupOptionsHeaderLabel", resourceCulture);
            }
        }
        
        public static string FirmSetupControl__PhoneNumberFormatVistaStyleDialogDetailText {
            get {
                return ResourceManager.GetString("FirmSetupControl__PhoneNumberFormatVistaStyleDialogDetailText", resourceCulture);
            }
        }
        
        public static string FirmSetupControl__PhoneNumberFormatVistaStyleDialogText {
            get {
                return ResourceManager.GetString("FirmSetupControl__PhoneNumberFormatVistaStyleDialogText", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_AddNewBenefitYearConfirmPrompt {
            get {
                return ResourceManager.GetString("FirmSetupControl_AddNewBenefitYearConfirmPrompt", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_CannotAddBenefitYearInTrail {
            get {
                return ResourceManager.GetString("FirmSetupControl_CannotAddBenefitYearInTrail", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_CannotAddBenefitYearUntilCurrentYearEndPrompt {
            get {
                return ResourceManager.GetString("FirmSetupControl_CannotAddBenefitYearUntilCurrentYearEndPrompt", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_ConfirmHolidayDeletePrompt {
            get {
                return ResourceManager.GetString("FirmSetupControl_ConfirmHolidayDeletePrompt", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_ContactSetupOptionsHeaderLabel {
            get {
                return ResourceManager.GetString("FirmSetupControl_ContactSetupOptionsHeaderLabel", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_CurrencyDecimalDigitsLabel {
            get {
                return ResourceManager.GetString("FirmSetupControl_CurrencyDecimalDigitsLabel", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_CurrencyInformationHeaderLabel {
            get {
                return ResourceManager.GetString("FirmSetupControl_CurrencyInformationHeaderLabel", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_CurrencySymbolLabel {
            get {
                return ResourceManager.GetString("FirmSetupControl_CurrencySymbolLabel", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_DeleteEntryContextMenuItem {
            get {
                return ResourceManager.GetString("FirmSetupControl_DeleteEntryContextMenuItem", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_DisableIntegrationConfirmPrompt {
            get {
                return ResourceManager.GetString("FirmSetupControl_DisableIntegrationConfirmPrompt", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_DisablingFirmSecurityPrompt {
            get {
                return ResourceManager.GetString("FirmSetupControl_DisablingFirmSecurityPrompt", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_DoYouWantToSaveChangesPrompt {
            get {
                return ResourceManager.GetString("FirmSetupControl_DoYouWantToSaveChangesPrompt", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_EnablingFirmSecurityPrompt {
            get {
                return ResourceManager.GetString("FirmSetupControl_EnablingFirmSecurityPrompt", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_ErrorVerifyingCsPaymentAccountPrompt {
            get {
                return ResourceManager.GetString("FirmSetupControl_ErrorVerifyingCsPaymentAccountPrompt", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_FeatureNotAvailableInTrialPrompt {
            get {
                return ResourceManager.GetString("FirmSetupControl_FeatureNotAvailableInTrialPrompt", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_InsufficientAddPrivilegesPrompt {
            get {
                return ResourceManager.GetString("FirmSetupControl_InsufficientAddPrivilegesPrompt", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_InsufficientEditPrivilegesPrompt {
            get {
                return ResourceManager.GetString("FirmSetupControl_InsufficientEditPrivilegesPrompt", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_IntegrationEnabledOnDifferentFirmPromptDifferentServer {
            get {
                return ResourceManager.GetString("FirmSetupControl_IntegrationEnabledOnDifferentFirmPromptDifferentServer", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_IntegrationEnabledOnDifferentFirmPromptSameServer {
            get {
                return ResourceManager.GetString("FirmSetupControl_IntegrationEnabledOnDifferentFirmPromptSameServer", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_InvalidBenefitYearEndPrompt {
            get {
                return ResourceManager.GetString("FirmSetupControl_InvalidBenefitYearEndPrompt", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_InvoiceEmailMessagePromptTitle {
            get {
                return ResourceManager.GetString("FirmSetupControl_InvoiceEmailMessagePromptTitle", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_MustSaveChangesBeforeAddingBenefitYearPrompt {
            get {
                return ResourceManager.GetString("FirmSetupControl_MustSaveChangesBeforeAddingBenefitYearPrompt", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_NotLoggedInForIntercept {
            get {
                return ResourceManager.GetString("FirmSetupControl_NotLoggedInForIntercept", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_PhoneNumberFormatVistaStyleDialogInstructionText {
            get {
                return ResourceManager.GetString("FirmSetupControl_PhoneNumberFormatVistaStyleDialogInstructionText", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_PhoneNumberFormatVistaStyleDialogNoChangeText {
            get {
                return ResourceManager.GetString("FirmSetupControl_PhoneNumberFormatVistaStyleDialogNoChangeText", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_PhoneNumberFormatVistaStyleDialogUpdateText {
            get {
                return ResourceManager.GetString("FirmSetupControl_PhoneNumberFormatVistaStyleDialogUpdateText", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_PreferencesTabFileCabinetLabelText {
            get {
                return ResourceManager.GetString("FirmSetupControl_PreferencesTabFileCabinetLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_PreferencesTabTimeEntryHeaderLabelText {
            get {
                return ResourceManager.GetString("FirmSetupControl_PreferencesTabTimeEntryHeaderLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_StatementEmailMessagePromptTitle {
            get {
                return ResourceManager.GetString("FirmSetupControl_StatementEmailMessagePromptTitle", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_TerminologyPluralColumnHeader {
            get {
                return ResourceManager.GetString("FirmSetupControl_TerminologyPluralColumnHeader", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_TerminologySingularColumnHeader {
            get {
                return ResourceManager.GetString("FirmSetupControl_TerminologySingularColumnHeader", resourceCulture);
            }
        }
        
        public static string FirmSetupControl_UpdatePhoneNumberFailureMessage {
            get {
                return ResourceManager.GetString("FirmSetupControl_UpdatePhoneNumberFailureMessage", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BenefitsTab_AllowanceFactorLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BenefitsTab_AllowanceFactorLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BenefitsTab_AllowanceFactorSpecifiedRadioButtonText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BenefitsTab_AllowanceFactorSpecifiedRadioButtonText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BenefitsTab_BenefitsTrackedEndLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BenefitsTab_BenefitsTrackedEndLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BenefitsTab_CompTimeActiveCheckEditorText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BenefitsTab_CompTimeActiveCheckEditorText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BenefitsTab_CompTimeHeaderLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BenefitsTab_CompTimeHeaderLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BenefitsTab_HoldayLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BenefitsTab_HoldayLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BenefitsTab_HolidayHeaderLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BenefitsTab_HolidayHeaderLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BenefitsTab_HoursLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BenefitsTab_HoursLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BenefitsTab_NewBenefitYearButtonText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BenefitsTab_NewBenefitYearButtonText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BenefitsTabBenefitsTrackedFromLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BenefitsTabBenefitsTrackedFromLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BenefitsTabBenefitYearHeaderLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BenefitsTabBenefitYearHeaderLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BenefitsTabCurrentYearUltraCheckEditorText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BenefitsTabCurrentYearUltraCheckEditorText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BenefitsTabEnterHolidaysLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BenefitsTabEnterHolidaysLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BenefitsTabInvoiceFormatLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BenefitsTabInvoiceFormatLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BenefitsTabStatementFormatLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BenefitsTabStatementFormatLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BillingAndARTab_AchUltraCheckEditorText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BillingAndARTab_AchUltraCheckEditorText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BillingAndARTab_ArOptionsHeaderLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BillingAndARTab_ArOptionsHeaderLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BillingAndARTab_ArTermsLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BillingAndARTab_ArTermsLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BillingAndARTab_AssessServiceChargeUltraCheckEditorText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BillingAndARTab_AssessServiceChargeUltraCheckEditorText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BillingAndARTab_BillingOptionsHeaderLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BillingAndARTab_BillingOptionsHeaderLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BillingAndARTab_CreditCardUltraCheckEditorText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BillingAndARTab_CreditCardUltraCheckEditorText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BillingAndARTab_DaysUntilInvoiceDueUltraLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BillingAndARTab_DaysUntilInvoiceDueUltraLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BillingAndARTab_DunningMessage1LabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BillingAndARTab_DunningMessage1LabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BillingAndARTab_DunningMessage2LabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BillingAndARTab_DunningMessage2LabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BillingAndARTab_DunningMessage3LabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BillingAndARTab_DunningMessage3LabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BillingAndARTab_DunningMessage4LabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BillingAndARTab_DunningMessage4LabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BillingAndARTab_DunningMessage5LabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BillingAndARTab_DunningMessage5LabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BillingAndARTab_DunningMessagesLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BillingAndARTab_DunningMessagesLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BillingAndARTab_EnableInvoiceReferenceNumberUltraCheckEditorText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BillingAndARTab_EnableInvoiceReferenceNumberUltraCheckEditorText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BillingAndARTab_InvoiceEmailLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BillingAndARTab_InvoiceEmailLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BillingAndARTab_OnlineBillPayEnabledUltraCheckEditorText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BillingAndARTab_OnlineBillPayEnabledUltraCheckEditorText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BillingAndARTab_SecurePayRequiredLinkLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BillingAndARTab_SecurePayRequiredLinkLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BillingAndARTab_SetupCSPaymentAccountLinkLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BillingAndARTab_SetupCSPaymentAccountLinkLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BillingAndARTab_StatementEmailLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BillingAndARTab_StatementEmailLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_BillingARTabPageText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_BillingARTabPageText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_ContactInfoTabPageText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_ContactInfoTabPageText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_FirmInfoHeaderLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_FirmInfoHeaderLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_IdentificationHeaderLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_IdentificationHeaderLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_MainTab_EventTabText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_MainTab_EventTabText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_MainTabPageText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_MainTabPageText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_Name1LabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_Name1LabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_Name2LabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_Name2LabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_PreferencesTabApprovalProcessHeaderLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_PreferencesTabApprovalProcessHeaderLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_PreferencesTabCreateBillingClientPortalLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_PreferencesTabCreateBillingClientPortalLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_PreferencesTabCreateBillingContactPortalLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_PreferencesTabCreateBillingContactPortalLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_PreferencesTabCreateFolderForNewClientLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_PreferencesTabCreateFolderForNewClientLabelText", resourceCulture);
            }
        }
        
        public static string FirmSetupScreen_PreferencesTabCreateStaffPortalLabelText {
            get {
                return ResourceManager.GetString("FirmSetupScreen_PreferencesTabCreateStaffPortalLabelText", resourceCulture);
            }
        }
    }
}
