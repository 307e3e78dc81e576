namespace TelveTro.Practice.Presentation.Setup {
    public partial class SetupStrings {

        public static string ScheduleItemSeriesSetupScreen_RecurrenceUseSpecifiedRuleRadioButton {
            get {
                return ResourceManager.GetString("ScheduleItemSeriesSetupScreen_RecurrenceUseSpecifiedRuleRadioButton", resourceCulture);
            }
        }
        
        public static string ScheduleItemSeriesSetupScreen_TargetDatesCompleteDaysLabel {
            get {
                return ResourceManager.GetString("ScheduleItemSeriesSetupScreen_TargetDatesCompleteDaysLabel", resourceCulture);
            }
        }
        
        public static string ScheduleItemSeriesSetupScreen_TargetDatesCompleteLabel {
            get {
                return ResourceManager.GetString("ScheduleItemSeriesSetupScreen_TargetDatesCompleteLabel", resourceCulture);
            }
        }
        
        public static string ScheduleItemSeriesSetupScreen_TargetDatesCompleteMonthsLabel {
            get {
                return ResourceManager.GetString("ScheduleItemSeriesSetupScreen_TargetDatesCompleteMonthsLabel", resourceCulture);
            }
        }
        
        public static string ScheduleItemSeriesSetupScreen_TargetDatesHeaderLabel {
            get {
                return ResourceManager.GetString("ScheduleItemSeriesSetupScreen_TargetDatesHeaderLabel", resourceCulture);
            }
        }
        
        public static string ScheduleItemSeriesSetupScreen_TargetDatesStartDaysBeforeCompleteDate {
            get {
                return ResourceManager.GetString("ScheduleItemSeriesSetupScreen_TargetDatesStartDaysBeforeCompleteDate", resourceCulture);
            }
        }
        
        public static string ScheduleItemSeriesSetupScreen_TargetDatesStartDaysLabel {
            get {
                return ResourceManager.GetString("ScheduleItemSeriesSetupScreen_TargetDatesStartDaysLabel", resourceCulture);
            }
        }
        
        public static string ScheduleItemSeriesSetupScreen_TargetDatesStartLabel {
            get {
                return ResourceManager.GetString("ScheduleItemSeriesSetupScreen_TargetDatesStartLabel", resourceCulture);
            }
        }
        
        public static string ScheduleItemSeriesSetupScreen_TargetDatesStartMonthsLabel {
            get {
                return ResourceManager.GetString("ScheduleItemSeriesSetupScreen_TargetDatesStartMonthsLabel", resourceCulture);
            }
        }
        
        public static string ScheduleItemSeriesSetupScreen_TaskGenerationOptionsHeaderLabel {
            get {
                return ResourceManager.GetString("ScheduleItemSeriesSetupScreen_TaskGenerationOptionsHeaderLabel", resourceCulture);
            }
        }
        
        public static string ScheduleItemsManageStaffOnTheFlyForm_CloseButtonText {
            get {
                return ResourceManager.GetString("ScheduleItemsManageStaffOnTheFlyForm_CloseButtonText", resourceCulture);
            }
        }
        
        public static string ScheduleItemsManageStaffOnTheFlyForm_TitleText {
            get {
                return ResourceManager.GetString("ScheduleItemsManageStaffOnTheFlyForm_TitleText", resourceCulture);
            }
        }
        
        public static string ScheduleItemUrgentTabControl_CientId {
            get {
                return ResourceManager.GetString("ScheduleItemUrgentTabControl_CientId", resourceCulture);
            }
        }
        
        public static string ScheduleItemUrgentTabControl_Description {
            get {
                return ResourceManager.GetString("ScheduleItemUrgentTabControl_Description", resourceCulture);
            }
        }
        
        public static string ScheduleItemUrgentTabControl_ItemNotRecurringGenerationError {
            get {
                return ResourceManager.GetString("ScheduleItemUrgentTabControl_ItemNotRecurringGenerationError", resourceCulture);
            }
        }
        
        public static string ScheduleItemUrgentTabControl_MultipleDeleteError {
            get {
                return ResourceManager.GetString("ScheduleItemUrgentTabControl_MultipleDeleteError", resourceCulture);
            }
        }
        
        public static string ScheduleItemUrgentTabControl_TargetComplete {
            get {
                return ResourceManager.GetString("ScheduleItemUrgentTabControl_TargetComplete", resourceCulture);
            }
        }
        
        public static string ScheduleItemUrgentTabControl_TargetStart {
            get {
                return ResourceManager.GetString("ScheduleItemUrgentTabControl_TargetStart", resourceCulture);
            }
        }
        
        public static string ScheduleItemUtilities_ShowRegenerateMeetingSeriesPrompt_DetailText {
            get {
                return ResourceManager.GetString("ScheduleItemUtilities_ShowRegenerateMeetingSeriesPrompt_DetailText", resourceCulture);
            }
        }
        
        public static string ScheduleItemUtilities_ShowRegenerateMeetingSeriesPrompt_InstructionText {
            get {
                return ResourceManager.GetString("ScheduleItemUtilities_ShowRegenerateMeetingSeriesPrompt_InstructionText", resourceCulture);
            }
        }
        
        public static string ScheduleItemUtilities_ShowRegenerateMeetingSeriesPrompt_NoButtonText {
            get {
                return ResourceManager.GetString("ScheduleItemUtilities_ShowRegenerateMeetingSeriesPrompt_NoButtonText", resourceCulture);
            }
        }
        
        public static string ScheduleItemUtilities_ShowRegenerateMeetingSeriesPrompt_YesButtonDateText {
            get {
                return ResourceManager.GetString("ScheduleItemUtilities_ShowRegenerateMeetingSeriesPrompt_YesButtonDateText", resourceCulture);
            }
        }
        
        public static string ScheduleItemUtilities_ShowRegenerateMeetingSeriesPrompt_YesButtonTodayText {
            get {
                return ResourceManager.GetString("ScheduleItemUtilities_ShowRegenerateMeetingSeriesPrompt_YesButtonTodayText", resourceCulture);
            }
        }
        
        public static string ScheduleItemUtilities_ShowRegenerateProjectSeries_InstructionText {
            get {
                return ResourceManager.GetString("ScheduleItemUtilities_ShowRegenerateProjectSeries_InstructionText", resourceCulture);
            }
        }
        
        public static string ScheduleItemUtilities_ShowRegenerateProjectSeriesPrompt_DetailText {
            get {
                return ResourceManager.GetString("ScheduleItemUtilities_ShowRegenerateProjectSeriesPrompt_DetailText", resourceCulture);
            }
        }
        
        public static string ScheduleItemUtilities_ShowRegenerateProjectSeriesPrompt_InstructionText {
            get {
                return ResourceManager.GetString("ScheduleItemUtilities_ShowRegenerateProjectSeriesPrompt_InstructionText", resourceCulture);
            }
        }
        
        public static string ScheduleItemUtilities_ShowRegenerateProjectSeriesPrompt_YesButtonDateText {
            get {
                return ResourceManager.GetString("ScheduleItemUtilities_ShowRegenerateProjectSeriesPrompt_YesButtonDateText", resourceCulture);
            }
        }
        
        public static string ScheduleItemUtilities_ShowRegenerateProjectSeriesPrompt_YesButtonTodayText {
            get {
                return ResourceManager.GetString("ScheduleItemUtilities_ShowRegenerateProjectSeriesPrompt_YesButtonTodayText", resourceCulture);
            }
        }
        
        public static string ScheduleItemUtilities_ShowRegenerateScheduledPhoneCallSeriesPrompt_DetailText {
            get {
                return ResourceManager.GetString("ScheduleItemUtilities_ShowRegenerateScheduledPhoneCallSeriesPrompt_DetailText", resourceCulture);
            }
        }
        
        public static string ScheduleItemUtilities_ShowRegenerateScheduledPhoneCallSeriesPrompt_InstructionText {
            get {
                return ResourceManager.GetString("ScheduleItemUtilities_ShowRegenerateScheduledPhoneCallSeriesPrompt_InstructionText", resourceCulture);
            }
        }
        
        public static string ScheduleItemUtilities_ShowRegenerateScheduledPhoneCallSeriesPrompt_NoButtonText {
            get {
                return ResourceManager.GetString("ScheduleItemUtilities_ShowRegenerateScheduledPhoneCallSeriesPrompt_NoButtonText", resourceCulture);
            }
        }
        
        public static string ScheduleItemUtilities_ShowRegenerateScheduledPhoneCallSeriesPrompt_YesButtonDateText {
            get {
                return ResourceManager.GetString("ScheduleItemUtilities_ShowRegenerateScheduledPhoneCallSeriesPrompt_YesButtonDateText", resourceCulture);
            }
        }
        
        public static string ScheduleItemUtilities_ShowRegenerateScheduledPhoneCallSeriesPrompt_YesButtonTodayText {
            get {
                return ResourceManager.GetString("ScheduleItemUtilities_ShowRegenerateScheduledPhoneCallSeriesPrompt_YesButtonTodayText", resourceCulture);
            }
        }
        
        public static string ScheduleItemUtilities_ShowRegenerateTodoSeriesPrompt_DetailText {
            get {
                return ResourceManager.GetString("ScheduleItemUtilities_ShowRegenerateTodoSeriesPrompt_DetailText", resourceCulture);
            }
        }
        
        public static string ScheduleItemUtilities_ShowRegenerateTodoSeriesPrompt_InstructionText {
            get {
                return ResourceManager.GetString("ScheduleItemUtilities_ShowRegenerateTodoSeriesPrompt_InstructionText", resourceCulture);
            }
        }
        
        public static string ScheduleItemUtilities_ShowRegenerateTodoSeriesPrompt_NoButtonText {
            get {
                return ResourceManager.GetString("ScheduleItemUtilities_ShowRegenerateTodoSeriesPrompt_NoButtonText", resourceCulture);
            }
        }
        
        public static string ScheduleItemUtilities_ShowRegenerateTodoSeriesPrompt_YesButtonDateText {
            get {
                return ResourceManager.GetString("ScheduleItemUtilities_ShowRegenerateTodoSeriesPrompt_YesButtonDateText", resourceCulture);
            }
        }
        
        public static string ScheduleItemUtilities_ShowRegenerateTodoSeriesPrompt_YesButtonTodayText {
            get {
                return ResourceManager.GetString("ScheduleItemUtilities_ShowRegenerateTodoSeriesPrompt_YesButtonTodayText", resourceCulture);
            }
        }
        
        public static string SecurityGroupSetupControl_ConfirmDeletePrompt {
            get {
                return ResourceManager.GetString("SecurityGroupSetupControl_ConfirmDeletePrompt", resourceCulture);
            }
        }
        
        public static string SecurityGroupSetupControl_DeleteFailurePrompt {
            get {
                return ResourceManager.GetString("SecurityGroupSetupControl_DeleteFailurePrompt", resourceCulture);
            }
        }
        
        public static string SecurityGroupSetupControl_DoYouWantToSaveChangesPrompt {
            get {
                return ResourceManager.GetString("SecurityGroupSetupControl_DoYouWantToSaveChangesPrompt", resourceCulture);
            }
        }
        
        public static string SecurityGroupSetupControl_PrivilegeSelectionLabelText {
            get {
                return ResourceManager.GetString("SecurityGroupSetupControl_PrivilegeSelectionLabelText", resourceCulture);
            }
        }
        
        public static string SecurityGroupSetupControl_ResultLabelText {
            get {
                return ResourceManager.GetString("SecurityGroupSetupControl_ResultLabelText", resourceCulture);
            }
        }
        
        public static string SecurityGroupSetupControl_SecurityGroupHeaderLabelText {
            get {
                return ResourceManager.GetString("SecurityGroupSetupControl_SecurityGroupHeaderLabelText", resourceCulture);
            }
        }
        
        public static string ServiceChargesSetupControl_ConfirmDeletePrompt {
            get {
                return ResourceManager.GetString("ServiceChargesSetupControl_ConfirmDeletePrompt", resourceCulture);
            }
        }
        
        public static string ServiceChargesSetupControl_DeleteFailurePrompt {
            get {
                return ResourceManager.GetString("ServiceChargesSetupControl_DeleteFailurePrompt", resourceCulture);
            }
        }
        
        public static string ServiceChargesSetupControl_DoYouWantToSaveChangesPrompt {
            get {
                return ResourceManager.GetString("ServiceChargesSetupControl_DoYouWantToSaveChangesPrompt", resourceCulture);
            }
        }
        
        public static string SetupGridUtilities_CustomFieldsToolTip {
            get {
                return ResourceManager.GetString("SetupGridUtilities_CustomFieldsToolTip", resourceCulture);
            }
        }
        
        public static string SetupGridUtilities_LinksToolTip {
            get {
                return ResourceManager.GetString("SetupGridUtilities_LinksToolTip", resourceCulture);
            }
        }
        
        public static string ShowExpiredPortalsShortcutFilterControl_CheckEditorText {
            get {
                return ResourceManager.GetString("ShowExpiredPortalsShortcutFilterControl_CheckEditorText", resourceCulture);
            }
        }
        
        public static string StaffBenefitEntryModel_BeginningBalance {
            get {
                return ResourceManager.GetString("StaffBenefitEntryModel_BeginningBalance", resourceCulture);
            }
        }
        
        public static string StaffBenefitEntryModel_BenefitEntryDatesError {
            get {
                return ResourceManager.GetString("StaffBenefitEntryModel_BenefitEntryDatesError", resourceCulture);
            }
        }
        
        public static string StaffBenefitEntryModel_DecimalGreaterThanZeroError {
            get {
                return ResourceManager.GetString("StaffBenefitEntryModel_DecimalGreaterThanZeroError", resourceCulture);
            }
        }
        
        public static string StaffBenefitEntryModel_EffectiveDateNotFound {
            get {
                return ResourceManager.GetString("StaffBenefitEntryModel_EffectiveDateNotFound", resourceCulture);
            }
        }
        
        public static string StaffBenefitEntryModel_EntryDateEffectiveDateError {
            get {
                return ResourceManager.GetString("StaffBenefitEntryModel_EntryDateEffectiveDateError", resourceCulture);
            }
        }
        
        public static string StaffBenefitEntryModel_MissingDescriptionError {
            get {
                return ResourceManager.GetString("StaffBenefitEntryModel_MissingDescriptionError", resourceCulture);
            }
        }
        
        public static string StaffBenefitEntryModel_MissingEffectiveDate {
            get {
                return ResourceManager.GetString("StaffBenefitEntryModel_MissingEffectiveDate", resourceCulture);
            }
        }
        
        public static string StaffBenefitEntryModel_SheetDateEffectiveDateError {
            get {
                return ResourceManager.GetString("StaffBenefitEntryModel_SheetDateEffectiveDateError", resourceCulture);
            }
        }
        
        public static string StaffBenefitEntryPresenter_AccruableBenefitInstructionText {
            get {
                return ResourceManager.GetString("StaffBenefitEntryPresenter_AccruableBenefitInstructionText", resourceCulture);
            }
        }
        
        public static string StaffBenefitEntryPresenter_BenefitDoYouWantToSaveChangesPrompt {
            get {
                return ResourceManager.GetString("StaffBenefitEntryPresenter_BenefitDoYouWantToSaveChangesPrompt", resourceCulture);
            }
        }
        
        public static string StaffBenefitEntryPresenter_BenefitTitle {
            get {
                return ResourceManager.GetString("StaffBenefitEntryPresenter_BenefitTitle", resourceCulture);
            }
        }
        
        public static string StaffBenefitEntryPresenter_CompTimeDoYouWantToSaveChangesPrompt {
            get {
                return ResourceManager.GetString("StaffBenefitEntryPresenter_CompTimeDoYouWantToSaveChangesPrompt", resourceCulture);
            }
        }
        
        public static string StaffBenefitEntryPresenter_CompTimeTitle {
            get {
                return ResourceManager.GetString("StaffBenefitEntryPresenter_CompTimeTitle", resourceCulture);
            }
        }
        
        public static string StaffBenefitEntryPresenter_InvalidRecordsErrorPrompt {
            get {
                return ResourceManager.GetString("StaffBenefitEntryPresenter_InvalidRecordsErrorPrompt", resourceCulture);
            }
        }
        
        public static string StaffBenefitEntryPresenter_NonAccruableBenefitInstructionText {
            get {
                return ResourceManager.GetString("StaffBenefitEntryPresenter_NonAccruableBenefitInstructionText", resourceCulture);
            }
        }
        
        public static string StaffBenefitEntryPresenter_StaffBenefitDescription_ManualAdjustment {
            get {
                return ResourceManager.GetString("StaffBenefitEntryPresenter_StaffBenefitDescription_ManualAdjustment", resourceCulture);
            }
        }
        
        public static string StaffBenefitModel_Unlimited {
            get {
                return ResourceManager.GetString("StaffBenefitModel_Unlimited", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_AddStaffCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("StaffSetupControl_AddStaffCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_AreaRatingGrid_AreaColumnHeaderCaption {
            get {
                return ResourceManager.GetString("StaffSetupControl_AreaRatingGrid_AreaColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_AreaRatingGrid_RatingColumnHeaderCaption {
            get {
                return ResourceManager.GetString("StaffSetupControl_AreaRatingGrid_RatingColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_BenefitsGrid_ActiveColumnHeaderCaption {
            get {
                return ResourceManager.GetString("StaffSetupControl_BenefitsGrid_ActiveColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_BenefitsGrid_BalanceYTDColumnHeaderCaption {
            get {
                return ResourceManager.GetString("StaffSetupControl_BenefitsGrid_BalanceYTDColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_BenefitsGrid_BeginningBalColumnHeaderCaption {
            get {
                return ResourceManager.GetString("StaffSetupControl_BenefitsGrid_BeginningBalColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_BenefitsGrid_DescriptionColumnHeaderCaption {
            get {
                return ResourceManager.GetString("StaffSetupControl_BenefitsGrid_DescriptionColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_BenefitsGrid_EarnedYTDColumnHeaderCaption {
            get {
                return ResourceManager.GetString("StaffSetupControl_BenefitsGrid_EarnedYTDColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_BenefitsGrid_UsedYTDColumnHeaderCaption {
            get {
                return ResourceManager.GetString("StaffSetupControl_BenefitsGrid_UsedYTDColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_BillingRatesGrid_DescriptionColumnHeaderCaption {
            get {
                return ResourceManager.GetString("StaffSetupControl_BillingRatesGrid_DescriptionColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_BillingRatesGrid_HourlyRateColumnHeaderCaption {
            get {
                return ResourceManager.GetString("StaffSetupControl_BillingRatesGrid_HourlyRateColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_BillingRatesLabel {
            get {
                return ResourceManager.GetString("StaffSetupControl_BillingRatesLabel", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_CertificationNumberLabel {
            get {
                return ResourceManager.GetString("StaffSetupControl_CertificationNumberLabel", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_ChangingEffectiveDatePrompt {
            get {
                return ResourceManager.GetString("StaffSetupControl_ChangingEffectiveDatePrompt", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_ChangingEffectiveDatePromptWithDate {
            get {
                return ResourceManager.GetString("StaffSetupControl_ChangingEffectiveDatePromptWithDate", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_ConfirmDeletePrompt {
            get {
                return ResourceManager.GetString("StaffSetupControl_ConfirmDeletePrompt", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_ConfirmResetPasswordPrompt {
            get {
                return ResourceManager.GetString("StaffSetupControl_ConfirmResetPasswordPrompt", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_ContactInfoTabPageText {
            get {
                return ResourceManager.GetString("StaffSetupControl_ContactInfoTabPageText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_CostRateLabel {
            get {
                return ResourceManager.GetString("StaffSetupControl_CostRateLabel", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_CustomFieldsTabPageText {
            get {
                return ResourceManager.GetString("StaffSetupControl_CustomFieldsTabPageText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_DateCertifiedLabel {
            get {
                return ResourceManager.GetString("StaffSetupControl_DateCertifiedLabel", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_DeleteFailurePrompt {
            get {
                return ResourceManager.GetString("StaffSetupControl_DeleteFailurePrompt", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_DeleteMenuItemText {
            get {
                return ResourceManager.GetString("StaffSetupControl_DeleteMenuItemText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_DeleteStaffCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("StaffSetupControl_DeleteStaffCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_DoYouWantToSaveChangesPrompt {
            get {
                return ResourceManager.GetString("StaffSetupControl_DoYouWantToSaveChangesPrompt", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_EditMultipleStaffLinkLabelText {
            get {
                return ResourceManager.GetString("StaffSetupControl_EditMultipleStaffLinkLabelText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_EditStaffCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("StaffSetupControl_EditStaffCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_EducationMetLabel {
            get {
                return ResourceManager.GetString("StaffSetupControl_EducationMetLabel", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_ExamPassedLabel {
            get {
                return ResourceManager.GetString("StaffSetupControl_ExamPassedLabel", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_ExperienceMetLabel {
            get {
                return ResourceManager.GetString("StaffSetupControl_ExperienceMetLabel", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_FirstNameLabel {
            get {
                return ResourceManager.GetString("StaffSetupControl_FirstNameLabel", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_HiredDateNotPopulatedErrorPrompt {
            get {
                return ResourceManager.GetString("StaffSetupControl_HiredDateNotPopulatedErrorPrompt", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_HiredLabel {
            get {
                return ResourceManager.GetString("StaffSetupControl_HiredLabel", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_IdentificationHeaderLabelText {
            get {
                return ResourceManager.GetString("StaffSetupControl_IdentificationHeaderLabelText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_InsufficientAddSecurityPrompt {
            get {
                return ResourceManager.GetString("StaffSetupControl_InsufficientAddSecurityPrompt", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_InsufficientDeleteSecurityPrompt {
            get {
                return ResourceManager.GetString("StaffSetupControl_InsufficientDeleteSecurityPrompt", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_InsufficientEditSecurityPrompt {
            get {
                return ResourceManager.GetString("StaffSetupControl_InsufficientEditSecurityPrompt", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_LastNameLabel {
            get {
                return ResourceManager.GetString("StaffSetupControl_LastNameLabel", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_LeftLabel {
            get {
                return ResourceManager.GetString("StaffSetupControl_LeftLabel", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_MainCPAHeaderLabelText {
            get {
                return ResourceManager.GetString("StaffSetupControl_MainCPAHeaderLabelText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_MainGroupingsHeaderLabelText {
            get {
                return ResourceManager.GetString("StaffSetupControl_MainGroupingsHeaderLabelText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_MainStaffInfoHeaderLabelText {
            get {
                return ResourceManager.GetString("StaffSetupControl_MainStaffInfoHeaderLabelText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_MainTabPageText {
            get {
                return ResourceManager.GetString("StaffSetupControl_MainTabPageText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_MainUserpreferencesHeaderLabelText {
            get {
                return ResourceManager.GetString("StaffSetupControl_MainUserpreferencesHeaderLabelText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_MainUserPrefLabelText {
            get {
                return ResourceManager.GetString("StaffSetupControl_MainUserPrefLabelText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_MiddleNameLabel {
            get {
                return ResourceManager.GetString("StaffSetupControl_MiddleNameLabel", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_MustHaveEditPrivilegesToAddStaffErrorPrompt {
            get {
                return ResourceManager.GetString("StaffSetupControl_MustHaveEditPrivilegesToAddStaffErrorPrompt", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_MustHaveStaffAllowancesErrorPrompt {
            get {
                return ResourceManager.GetString("StaffSetupControl_MustHaveStaffAllowancesErrorPrompt", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_MustSaveNewStaffFirstErrorPrompt {
            get {
                return ResourceManager.GetString("StaffSetupControl_MustSaveNewStaffFirstErrorPrompt", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_NotesTabPageText {
            get {
                return ResourceManager.GetString("StaffSetupControl_NotesTabPageText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_RateListGrid_EffectiveDateColumnHeaderCaption {
            get {
                return ResourceManager.GetString("StaffSetupControl_RateListGrid_EffectiveDateColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_RatesResetPasswordLabelText {
            get {
                return ResourceManager.GetString("StaffSetupControl_RatesResetPasswordLabelText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_RatesTabPageText {
            get {
                return ResourceManager.GetString("StaffSetupControl_RatesTabPageText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_SecurityHeaderLabelText {
            get {
                return ResourceManager.GetString("StaffSetupControl_SecurityHeaderLabelText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_SecurityMemberofLabelText {
            get {
                return ResourceManager.GetString("StaffSetupControl_SecurityMemberofLabelText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_SecurityPrivilegesLabelText {
            get {
                return ResourceManager.GetString("StaffSetupControl_SecurityPrivilegesLabelText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_SecurityTabPageText {
            get {
                return ResourceManager.GetString("StaffSetupControl_SecurityTabPageText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_SkillsHeaderLabelText {
            get {
                return ResourceManager.GetString("StaffSetupControl_SkillsHeaderLabelText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_SkillsTabPageText {
            get {
                return ResourceManager.GetString("StaffSetupControl_SkillsTabPageText", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_StaffInactivateConfirmationPrompt {
            get {
                return ResourceManager.GetString("StaffSetupControl_StaffInactivateConfirmationPrompt", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_StaffNoLongerAvailablePrompt {
            get {
                return ResourceManager.GetString("StaffSetupControl_StaffNoLongerAvailablePrompt", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_StatusLabel {
            get {
                return ResourceManager.GetString("StaffSetupControl_StatusLabel", resourceCulture);
            }
        }
        
        public static string StaffSetupControl_TargetsTabPageText {
            get {
                return ResourceManager.GetString("StaffSetupControl_TargetsTabPageText", resourceCulture);
            }
        }
        
        public static string StaffTargetModel_TargetSummaryDateAnnually {
            get {
                return ResourceManager.GetString("StaffTargetModel_TargetSummaryDateAnnually", resourceCulture);
            }
        }
        
        public static string StaffTargetModel_TargetSummaryDateDaily {
            get {
                return ResourceManager.GetString("StaffTargetModel_TargetSummaryDateDaily", resourceCulture);
            }
        }
        
        public static string StaffTargetModel_TargetSummaryDateMonthly {
            get {
                return ResourceManager.GetString("StaffTargetModel_TargetSummaryDateMonthly", resourceCulture);
            }
        }
        
        public static string StaffTargetModel_TargetSummaryDateWeekly {
            get {
                return ResourceManager.GetString("StaffTargetModel_TargetSummaryDateWeekly", resourceCulture);
            }
        }
        
        public static string StaffTargetPresenter_StaffDoesNotHaveRatesError {
            get {
                return ResourceManager.GetString("StaffTargetPresenter_StaffDoesNotHaveRatesError", resourceCulture);
            }
        }
        
        public static string StandardTextSetupControl_CheckSpellingButtonText {
            get {
                return ResourceManager.GetString("StandardTextSetupControl_CheckSpellingButtonText", resourceCulture);
            }
        }
        
        public static string StandardTextSetupControl_DeleteFailurePromptMessage {
            get {
                return ResourceManager.GetString("StandardTextSetupControl_DeleteFailurePromptMessage", resourceCulture);
            }
        }
        
        public static string StandardTextSetupControl_DeletePromptMessage {
            get {
                return ResourceManager.GetString("StandardTextSetupControl_DeletePromptMessage", resourceCulture);
            }
        }
        
        public static string StandardTextSetupControl_DescriptionLabelText {
            get {
                return ResourceManager.GetString("StandardTextSetupControl_DescriptionLabelText", resourceCulture);
            }
        }
        
        public static string StandardTextSetupControl_IdentificationHeaderLabelText {
            get {
                return ResourceManager.GetString("StandardTextSetupControl_IdentificationHeaderLabelText", resourceCulture);
            }
        }
        
        public static string StandardTextSetupControl_InsertTextPromptButtonToolTip {
            get {
                return ResourceManager.GetString("StandardTextSetupControl_InsertTextPromptButtonToolTip", resourceCulture);
            }
        }
        
        public static string StandardTextSetupControl_InsertVariableDateButtonToolTip {
            get {
                return ResourceManager.GetString("StandardTextSetupControl_InsertVariableDateButtonToolTip", resourceCulture);
            }
        }
    }
}
