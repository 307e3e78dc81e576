namespace TelveTro.Practice.Presentation.Setup {
    public partial class SetupStrings {
        
        public static string StandardTextSetupControl_SavePromptMessage {
            get {
                return ResourceManager.GetString("StandardTextSetupControl_SavePromptMessage", resourceCulture);
            }
        }
        
        public static string TaskOnTheFlyControl_DeleteConfirmationPrompt {
            get {
                return ResourceManager.GetString("TaskOnTheFlyControl_DeleteConfirmationPrompt", resourceCulture);
            }
        }
        
        public static string TaskOnTheFlyControl_DeleteFailurePrompt {
            get {
                return ResourceManager.GetString("TaskOnTheFlyControl_DeleteFailurePrompt", resourceCulture);
            }
        }
        
        public static string TaskSetupForm_DeleteConfirmationPrompt {
            get {
                return ResourceManager.GetString("TaskSetupForm_DeleteConfirmationPrompt", resourceCulture);
            }
        }
        
        public static string TaskSetupForm_DoYouWantToSaveChangesPrompt {
            get {
                return ResourceManager.GetString("TaskSetupForm_DoYouWantToSaveChangesPrompt", resourceCulture);
            }
        }
        
        public static string TaskSetupForm_InsufficientSecurityToAccessTaskPrompt {
            get {
                return ResourceManager.GetString("TaskSetupForm_InsufficientSecurityToAccessTaskPrompt", resourceCulture);
            }
        }
        
        public static string TaskSetupScreen_AddTaskCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("TaskSetupScreen_AddTaskCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string TaskSetupScreen_BudgetedAmount_CalculatedAmountToolTip {
            get {
                return ResourceManager.GetString("TaskSetupScreen_BudgetedAmount_CalculatedAmountToolTip", resourceCulture);
            }
        }
        
        public static string TaskSetupScreen_DeleteTaskCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("TaskSetupScreen_DeleteTaskCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string TaskSetupScreen_EditTaskCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("TaskSetupScreen_EditTaskCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string TaskSetupScreen_RemainingHours_CalculatedValueTooltip {
            get {
                return ResourceManager.GetString("TaskSetupScreen_RemainingHours_CalculatedValueTooltip", resourceCulture);
            }
        }
        
        public static string TaskTemplateSetupForm_DoYouWishToSaveChangesPrompt {
            get {
                return ResourceManager.GetString("TaskTemplateSetupForm_DoYouWishToSaveChangesPrompt", resourceCulture);
            }
        }
        
        public static string TaskTemplateSetupForm_FormTitleText {
            get {
                return ResourceManager.GetString("TaskTemplateSetupForm_FormTitleText", resourceCulture);
            }
        }
        
        public static string TaskTemplateSetupScreen_AddSolutionDialogText {
            get {
                return ResourceManager.GetString("TaskTemplateSetupScreen_AddSolutionDialogText", resourceCulture);
            }
        }
        
        public static string TaskTemplateSetupScreen_BudgetedAmountLabelText {
            get {
                return ResourceManager.GetString("TaskTemplateSetupScreen_BudgetedAmountLabelText", resourceCulture);
            }
        }
        
        public static string TaskTemplateSetupScreen_BudgetedHoursLabelText {
            get {
                return ResourceManager.GetString("TaskTemplateSetupScreen_BudgetedHoursLabelText", resourceCulture);
            }
        }
        
        public static string TaskTemplateSetupScreen_BudgetInfoHeaderLabelText {
            get {
                return ResourceManager.GetString("TaskTemplateSetupScreen_BudgetInfoHeaderLabelText", resourceCulture);
            }
        }
        
        public static string TaskTemplateSetupScreen_CalculateAmountUltraCheckEditorText {
            get {
                return ResourceManager.GetString("TaskTemplateSetupScreen_CalculateAmountUltraCheckEditorText", resourceCulture);
            }
        }
        
        public static string TaskTemplateSetupScreen_CommentHeaderLabelText {
            get {
                return ResourceManager.GetString("TaskTemplateSetupScreen_CommentHeaderLabelText", resourceCulture);
            }
        }
        
        public static string TaskTemplateSetupScreen_CustomFieldsTabPageText {
            get {
                return ResourceManager.GetString("TaskTemplateSetupScreen_CustomFieldsTabPageText", resourceCulture);
            }
        }
        
        public static string TaskTemplateSetupScreen_DayLabelText {
            get {
                return ResourceManager.GetString("TaskTemplateSetupScreen_DayLabelText", resourceCulture);
            }
        }
        
        public static string TaskTemplateSetupScreen_IdentificationHeaderLabelText {
            get {
                return ResourceManager.GetString("TaskTemplateSetupScreen_IdentificationHeaderLabelText", resourceCulture);
            }
        }
        
        public static string TaskTemplateSetupScreen_LinksTabPageText {
            get {
                return ResourceManager.GetString("TaskTemplateSetupScreen_LinksTabPageText", resourceCulture);
            }
        }
        
        public static string TaskTemplateSetupScreen_MonthLabelText {
            get {
                return ResourceManager.GetString("TaskTemplateSetupScreen_MonthLabelText", resourceCulture);
            }
        }
        
        public static string TaskTemplateSetupScreen_SolutionHeaderLabelText {
            get {
                return ResourceManager.GetString("TaskTemplateSetupScreen_SolutionHeaderLabelText", resourceCulture);
            }
        }
        
        public static string TaskTemplateSetupScreen_TargetCompleteDateLabelText {
            get {
                return ResourceManager.GetString("TaskTemplateSetupScreen_TargetCompleteDateLabelText", resourceCulture);
            }
        }
        
        public static string TaskTemplateSetupScreen_TargetDatesHeaderLabelText {
            get {
                return ResourceManager.GetString("TaskTemplateSetupScreen_TargetDatesHeaderLabelText", resourceCulture);
            }
        }
        
        public static string TaskTemplateSetupScreen_TargetStartDateLabelText {
            get {
                return ResourceManager.GetString("TaskTemplateSetupScreen_TargetStartDateLabelText", resourceCulture);
            }
        }
        
        public static string TaskTemplateSetupScreen_TaskInfoHeaderLabelText {
            get {
                return ResourceManager.GetString("TaskTemplateSetupScreen_TaskInfoHeaderLabelText", resourceCulture);
            }
        }
        
        public static string TaskTemplateSetupScreen_TrackingDescriptionLabelText {
            get {
                return ResourceManager.GetString("TaskTemplateSetupScreen_TrackingDescriptionLabelText", resourceCulture);
            }
        }
        
        public static string TaskTrackingDescriptionUpdater_CompleteTaskMenuItem {
            get {
                return ResourceManager.GetString("TaskTrackingDescriptionUpdater_CompleteTaskMenuItem", resourceCulture);
            }
        }
        
        public static string TaxAreaControl_ConfirmDeletePrompt {
            get {
                return ResourceManager.GetString("TaxAreaControl_ConfirmDeletePrompt", resourceCulture);
            }
        }
        
        public static string TaxAreaControl_DeleteFailedPrompt {
            get {
                return ResourceManager.GetString("TaxAreaControl_DeleteFailedPrompt", resourceCulture);
            }
        }
        
        public static string TaxAreaControl_DoYouWantToSaveChangesPrompt {
            get {
                return ResourceManager.GetString("TaxAreaControl_DoYouWantToSaveChangesPrompt", resourceCulture);
            }
        }
        
        public static string TaxAreaControl_NoLongerAvailablePrompt {
            get {
                return ResourceManager.GetString("TaxAreaControl_NoLongerAvailablePrompt", resourceCulture);
            }
        }
        
        public static string TaxingAuthorityControl_ConfirmDeletePrompt {
            get {
                return ResourceManager.GetString("TaxingAuthorityControl_ConfirmDeletePrompt", resourceCulture);
            }
        }
        
        public static string TaxingAuthorityControl_DeleteFailurePrompt {
            get {
                return ResourceManager.GetString("TaxingAuthorityControl_DeleteFailurePrompt", resourceCulture);
            }
        }
        
        public static string TaxingAuthorityControl_DoYouWantToSaveChangesPrompt {
            get {
                return ResourceManager.GetString("TaxingAuthorityControl_DoYouWantToSaveChangesPrompt", resourceCulture);
            }
        }
        
        public static string TaxingAuthorityControl_NoLongerAvailablePrompt {
            get {
                return ResourceManager.GetString("TaxingAuthorityControl_NoLongerAvailablePrompt", resourceCulture);
            }
        }
        
        public static string ToDoPresenter_AddToDoCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("ToDoPresenter_AddToDoCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string ToDoPresenter_DeleteToDoCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("ToDoPresenter_DeleteToDoCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string ToDoPresenter_EditToDoCustomFieldMenuItemText {
            get {
                return ResourceManager.GetString("ToDoPresenter_EditToDoCustomFieldMenuItemText", resourceCulture);
            }
        }
        
        public static string ToDoPresenter_ErrorLoadingScheduleItem {
            get {
                return ResourceManager.GetString("ToDoPresenter_ErrorLoadingScheduleItem", resourceCulture);
            }
        }
        
        public static string ToDoPresenter_ShowRecurrencePatternPrompt_DetailText {
            get {
                return ResourceManager.GetString("ToDoPresenter_ShowRecurrencePatternPrompt_DetailText", resourceCulture);
            }
        }
        
        public static string ToDoPresenter_ShowRecurrencePatternPrompt_InstructionText {
            get {
                return ResourceManager.GetString("ToDoPresenter_ShowRecurrencePatternPrompt_InstructionText", resourceCulture);
            }
        }
        
        public static string TrackingDescriptionUpdater_ChangeTrackingToolTip {
            get {
                return ResourceManager.GetString("TrackingDescriptionUpdater_ChangeTrackingToolTip", resourceCulture);
            }
        }
        
        public static string UpdateMultipleStaffPresenter_ConfirmationPrompt {
            get {
                return ResourceManager.GetString("UpdateMultipleStaffPresenter_ConfirmationPrompt", resourceCulture);
            }
        }
        
        public static string UpdateMultipleStaffPresenter_FailurePrompt {
            get {
                return ResourceManager.GetString("UpdateMultipleStaffPresenter_FailurePrompt", resourceCulture);
            }
        }
        
        public static string UpdateMultipleStaffPresenter_SelectedStaffGridLabelText {
            get {
                return ResourceManager.GetString("UpdateMultipleStaffPresenter_SelectedStaffGridLabelText", resourceCulture);
            }
        }
        
        public static string UpdateMultipleStaffPresenter_StaffStatusCannotBeNullError {
            get {
                return ResourceManager.GetString("UpdateMultipleStaffPresenter_StaffStatusCannotBeNullError", resourceCulture);
            }
        }
        
        public static string UpdateMultipleStaffPresenter_Title {
            get {
                return ResourceManager.GetString("UpdateMultipleStaffPresenter_Title", resourceCulture);
            }
        }
        
        public static string UserPreferences_AutoCheckSpellingCheckBoxText {
            get {
                return ResourceManager.GetString("UserPreferences_AutoCheckSpellingCheckBoxText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl__FavoriteScreenLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl__FavoriteScreenLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_AdjustmentBankAccountRow {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_AdjustmentBankAccountRow", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_ArePastDueCheckBoxText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_ArePastDueCheckBoxText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_AutoApplyOpenCredits {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_AutoApplyOpenCredits", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_AutoApplyToCheckEditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_AutoApplyToCheckEditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_AutoDisplayCheckEditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_AutoDisplayCheckEditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_AutoDisplayCustomFieldsCheckEditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_AutoDisplayCustomFieldsCheckEditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_AutoDisplayOpenCredits {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_AutoDisplayOpenCredits", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_AutoSelectChildCheckEditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_AutoSelectChildCheckEditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_BillAtStandardHeaderLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_BillAtStandardHeaderLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_BillbyLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_BillbyLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_BillerNoteCheckEditortext {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_BillerNoteCheckEditortext", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_BillingDefaultInvoiceDate_LastDateUsed {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_BillingDefaultInvoiceDate_LastDateUsed", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_BillingDefaultInvoiceDate_PeriodEndDate {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_BillingDefaultInvoiceDate_PeriodEndDate", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_BillingDefaultInvoiceDate_Today {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_BillingDefaultInvoiceDate_Today", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_BillingStartupTab_Summary {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_BillingStartupTab_Summary", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_BillingStartupTab_TimeExpenses {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_BillingStartupTab_TimeExpenses", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_BillingTabPageText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_BillingTabPageText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_bottomLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_bottomLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_CommentCheckEditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_CommentCheckEditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_ConfirmResetDontShowMessageAgainPrompt {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_ConfirmResetDontShowMessageAgainPrompt", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_daysnotassignedlabeltext {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_daysnotassignedlabeltext", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_daysnotscheduledlabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_daysnotscheduledlabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_DefaultColumnHeaderCaption {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_DefaultColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_DefaultInvoiceDateLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_DefaultInvoiceDateLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_DefaultWIPthroughLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_DefaultWIPthroughLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_DescriptionColumnHeaderCaption {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_DescriptionColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_DescriptionsHeaderLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_DescriptionsHeaderLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_DetailBillingHeaderLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_DetailBillingHeaderLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_DisplayhashtotalsText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_DisplayhashtotalsText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_DisplayLinksCheckEditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_DisplayLinksCheckEditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_DisplaysettingsHeaderLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_DisplaysettingsHeaderLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_dollarslabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_dollarslabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_dollarslabelText_one {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_dollarslabelText_one", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_DoYouWantToSavePrompt {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_DoYouWantToSavePrompt", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_DueDatesLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_DueDatesLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_DuewithinAssignedCheckboxText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_DuewithinAssignedCheckboxText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_DueWithinScheduledCheckboxText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_DueWithinScheduledCheckboxText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_EnableUrgentCheckboxText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_EnableUrgentCheckboxText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_EntryFieldColumnHeaderCaption {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_EntryFieldColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_EntryGrid_CpeSelectionRow {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_EntryGrid_CpeSelectionRow", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_EntryGrid_CustomFieldsButtonRow {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_EntryGrid_CustomFieldsButtonRow", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_EntryGrid_ProjectSolutionButtonRow {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_EntryGrid_ProjectSolutionButtonRow", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_EntryGrid_TaskSelectionButtonRow {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_EntryGrid_TaskSelectionButtonRow", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_EntryGrid_TaskSolutionButtonRow {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_EntryGrid_TaskSolutionButtonRow", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_EntryGrid_TimeRateRow {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_EntryGrid_TimeRateRow", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_EntryGrid_TimerRow {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_EntryGrid_TimerRow", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_HideColumnHeaderCaption {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_HideColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_HighPriorityNotAssignedCheckEditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_HighPriorityNotAssignedCheckEditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_HighPrioritynotScheduledCheckeditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_HighPrioritynotScheduledCheckeditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_ImpliedDecimalAmountsCheckEditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_ImpliedDecimalAmountsCheckEditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_ImplieddecimalCheckEditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_ImplieddecimalCheckEditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_InvoiceSearchRow {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_InvoiceSearchRow", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_LinksButtonRow {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_LinksButtonRow", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_MarkZeroInvoicesCheckEditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_MarkZeroInvoicesCheckEditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_MatchFiltercheckBoxText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_MatchFiltercheckBoxText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_MustSelectValueErrorPrompt {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_MustSelectValueErrorPrompt", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_NoroundingRadioButtonText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_NoroundingRadioButtonText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_OtherLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_OtherLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_OverScheduledcheckboxText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_OverScheduledcheckboxText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_PriorityLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_PriorityLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_ReceiptAndAdjustmentEntryTabText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_ReceiptAndAdjustmentEntryTabText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_ReceiptDateDropDownList_ControlDateItem {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_ReceiptDateDropDownList_ControlDateItem", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_ReceiptEntryHeaderLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_ReceiptEntryHeaderLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_ReceiptEntrySettingsHeaderLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_ReceiptEntrySettingsHeaderLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_ResetButtonText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_ResetButtonText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_ResetMessageLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_ResetMessageLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_ResetToDefaultsConfirmationPrompt {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_ResetToDefaultsConfirmationPrompt", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_RoundingIncrementMustBeGreaterThanOneErrorPrompt {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_RoundingIncrementMustBeGreaterThanOneErrorPrompt", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_RoundingIncrementMustBeGreaterThanZeroErrorPrompt {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_RoundingIncrementMustBeGreaterThanZeroErrorPrompt", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_RoundingIncrementMustBeNumberErrorPrompt {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_RoundingIncrementMustBeNumberErrorPrompt", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_RoundingLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_RoundingLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_RoundUpRadioButtonText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_RoundUpRadioButtonText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_SchedulingTabNameText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_SchedulingTabNameText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_SelectAFilterError {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_SelectAFilterError", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_SelectionHeaderLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_SelectionHeaderLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_SettingsHeaderLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_SettingsHeaderLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_ShowWipUltaCheckEditorText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_ShowWipUltaCheckEditorText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_SkipColumnHeaderCaption {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_SkipColumnHeaderCaption", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_StandardRoundingRadioButtonText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_StandardRoundingRadioButtonText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_StartupDropdownListItem_Entry {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_StartupDropdownListItem_Entry", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_StartupDropdownListItem_Overview {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_StartupDropdownListItem_Overview", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_StartupDropdownListItem_Review {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_StartupDropdownListItem_Review", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_StartUpTabLabelText {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_StartUpTabLabelText", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_StartupWindowDropDownItem_NoSelection {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_StartupWindowDropDownItem_NoSelection", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_SystemChecklistExplanation_AlternateBackgroundColor {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_SystemChecklistExplanation_AlternateBackgroundColor", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_SystemChecklistExplanation_AlternateBackgroundColorExplanation {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_SystemChecklistExplanation_AlternateBackgroundColorExplanation", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_SystemChecklistExplanation_AutomaticallySignoutUponExit {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_SystemChecklistExplanation_AutomaticallySignoutUponExit", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_SystemChecklistExplanation_AutomaticallySignoutUponExitExplanation {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_SystemChecklistExplanation_AutomaticallySignoutUponExitExplanation", resourceCulture);
            }
        }
        
        public static string UserPreferencesSetupControl_SystemChecklistExplanation_EnterAsTab {
            get {
                return ResourceManager.GetString("UserPreferencesSetupControl_SystemChecklistExplanation_EnterAsTab", resourceCulture);
            }
        }
    }
}
