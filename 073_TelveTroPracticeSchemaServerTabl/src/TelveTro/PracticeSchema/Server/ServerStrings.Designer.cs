namespace TelveTro.PracticeSchema.Server {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("StaticResourceFileGenerator.Code", "1.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class ServerStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TelveTro.PracticeSchema.Server.ServerStrings", typeof(ServerStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        public static string InteractionConstraints_ContactTypeInteractionTypeError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InteractionConstraints_ContactTypeInteractionTypeError", currentCulture);
        }
        
        public static string InteractionConstraints_DuplicateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InteractionConstraints_DuplicateError", currentCulture);
        }
        
        public static string InteractionConstraints_ContactAndOfIncompatible(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InteractionConstraints_ContactAndOfIncompatible", currentCulture);
        }
        
        public static string InteractionConstraints__ContactIsRequired(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InteractionConstraints__ContactIsRequired", currentCulture);
        }
        
        public static string FilterModule_FilterReferenceError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FilterModule_FilterReferenceError", currentCulture);
        }
        
        public static string FilterModule_FilterMustHaveTestError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FilterModule_FilterMustHaveTestError", currentCulture);
        }
        
        public static string FilterModule_MissingValueError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FilterModule_MissingValueError", currentCulture);
        }
        
        public static string FilterModule_ImproperFilterSetup(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FilterModule_ImproperFilterSetup", currentCulture);
        }
        
        public static string FilterModule_FromMustBeLessThanToValue(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FilterModule_FromMustBeLessThanToValue", currentCulture);
        }
        
        public static string FilterModule_MissingRangeValueError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FilterModule_MissingRangeValueError", currentCulture);
        }
        
        public static string FilterModule_MissingLineDataFilter_RowKeyNull(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FilterModule_MissingLineDataFilter_RowKeyNull", currentCulture);
        }
        
        public static string FilterModule_MissingLineDataFilter(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FilterModule_MissingLineDataFilter", currentCulture);
        }
        
        public static string FirmModule_DeleteFirmError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmModule_DeleteFirmError", currentCulture);
        }
        
        public static string FirmModule_DefaultInvoiceDeleted(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmModule_DefaultInvoiceDeleted", currentCulture);
        }
        
        public static string FirmModule_InvalidReportForDefaultInvoice(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmModule_InvalidReportForDefaultInvoice", currentCulture);
        }
        
        public static string FirmModule_DefaultStatementFormatDeleted(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmModule_DefaultStatementFormatDeleted", currentCulture);
        }
        
        public static string FirmModule_InvalidReportSelectedForStatement(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmModule_InvalidReportSelectedForStatement", currentCulture);
        }
        
        public static string FirmModule_BenefitYearMustHaveFirmDateRecord(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmModule_BenefitYearMustHaveFirmDateRecord", currentCulture);
        }
        
        public static string FirmModule_PeriodMustHaveFirmDateRecord(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmModule_PeriodMustHaveFirmDateRecord", currentCulture);
        }
        
        public static string FirmModule_YearMustHaveFirmDateRecord(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmModule_YearMustHaveFirmDateRecord", currentCulture);
        }
        
        public static string FirmSecurity_AccessingTablePermissionNotGranted(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmSecurity_AccessingTablePermissionNotGranted", currentCulture);
        }
        
        public static string FirmSecurity_AddingTableRecordPermissionNotGranted(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmSecurity_AddingTableRecordPermissionNotGranted", currentCulture);
        }
        
        public static string FirmSecurity_DeleteTablePermissionNotGranted(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmSecurity_DeleteTablePermissionNotGranted", currentCulture);
        }
        
        public static string FirmSecurity_EditingTableRecordPermissionNotGranted(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmSecurity_EditingTableRecordPermissionNotGranted", currentCulture);
        }
        
        public static string InteractionContactModule_UpdateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InteractionContactModule_UpdateError", currentCulture);
        }
        
        public static string InvoiceSecurity_EditingColumnNotGranted(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceSecurity_EditingColumnNotGranted", currentCulture);
        }
        
        public static string LedgerEntryModule_InsertingInvoiceError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryModule_InsertingInvoiceError", currentCulture);
        }
        
        public static string LedgerEntryModule_PostError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryModule_PostError", currentCulture);
        }
        
        public static string LedgerEntryModule_ApproveError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryModule_ApproveError", currentCulture);
        }
        
        public static string ProjectModule_ProjectRecordedEventDescription(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectModule_ProjectRecordedEventDescription", currentCulture);
        }
        
        public static string ProjectModule_TrialLicenseLimit(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectModule_TrialLicenseLimit", currentCulture);
        }
        
        public static string LedgerEntryModule_ModifyApprovedValueError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryModule_ModifyApprovedValueError", currentCulture);
        }
        
        public static string ProjectModule_UnspecifiedRow(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectModule_UnspecifiedRow", currentCulture);
        }
        
        public static string InteractionModule_TrialLicenseError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InteractionModule_TrialLicenseError", currentCulture);
        }
        
        public static string InvoiceModule_BillAmountChangesProgressBill(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceModule_BillAmountChangesProgressBill", currentCulture);
        }
        
        public static string InvoiceModule_BillAmountMustBeLessThanWip(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceModule_BillAmountMustBeLessThanWip", currentCulture);
        }
        
        public static string InvoiceModule_BillAmountMustBeLessThanZero(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceModule_BillAmountMustBeLessThanZero", currentCulture);
        }
        
        public static string InvoiceModule_CannotBillSheetEntry(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceModule_CannotBillSheetEntry", currentCulture);
        }
        
        public static string InvoiceModule_CannotBillSheetEntryWithTimer(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceModule_CannotBillSheetEntryWithTimer", currentCulture);
        }
        
        public static string InvoiceModule_CannotDeleteInvoiceWithServiceCharge(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceModule_CannotDeleteInvoiceWithServiceCharge", currentCulture);
        }
        
        public static string InvoiceModule_InvoiceFormatInMultipleLocations(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceModule_InvoiceFormatInMultipleLocations", currentCulture);
        }
        
        public static string InvoiceModule_InvoiceFormatNotFound(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceModule_InvoiceFormatNotFound", currentCulture);
        }
        
        public static string InvoiceModule_InvoiceFormatStoredError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceModule_InvoiceFormatStoredError", currentCulture);
        }
        
        public static string InvoiceModule_NonBillableTimeCannotHavePartialRelief(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceModule_NonBillableTimeCannotHavePartialRelief", currentCulture);
        }
        
        public static string InvoiceModule_ProgressBillMustBeGreaterThanZero(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceModule_ProgressBillMustBeGreaterThanZero", currentCulture);
        }
        
        public static string InvoiceModule_ProgressBillMustBeZero(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceModule_ProgressBillMustBeZero", currentCulture);
        }
        
        public static string InvoiceModule_ReceiptApplied(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceModule_ReceiptApplied", currentCulture);
        }
        
        public static string InvoiceModule_ServiceChargesApplied(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceModule_ServiceChargesApplied", currentCulture);
        }
        
        public static string InvoiceModule_UnpostToDeleteError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceModule_UnpostToDeleteError", currentCulture);
        }
        
        public static string ActivityModule_RelatedRecordsError_ActivityClass(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ActivityModule_RelatedRecordsError_ActivityClass", currentCulture);
        }
        
        public static string ActivityModule_RelatedRecordsError_ActivityMethod(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ActivityModule_RelatedRecordsError_ActivityMethod", currentCulture);
        }
        
        public static string BenefitModule_AccrueByMonthAndStaffType(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitModule_AccrueByMonthAndStaffType", currentCulture);
        }
        
        public static string BenefitModule_AccrueByMonthOrStaffType(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitModule_AccrueByMonthOrStaffType", currentCulture);
        }
        
        public static string BenefitModule_DoesNotAccrueByMonth(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitModule_DoesNotAccrueByMonth", currentCulture);
        }
        
        public static string BenefitModule_InvalidRecord(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitModule_InvalidRecord", currentCulture);
        }
        
        public static string BenefitModule_MissingRecord(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitModule_MissingRecord", currentCulture);
        }
        
        public static string BillingDecisionModule_UpdateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BillingDecisionModule_UpdateError", currentCulture);
        }
        
        public static string BillingDecisionTaxingAuthorityModule_UpdateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BillingDecisionTaxingAuthorityModule_UpdateError", currentCulture);
        }
        
        public static string ErrorMessage_SecurityNotGranted_Add(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_SecurityNotGranted_Add", currentCulture);
        }
        
        public static string ErrorMessage_SecurityNotGranted_Delete(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_SecurityNotGranted_Delete", currentCulture);
        }
        
        public static string ErrorMessage_SecurityNotGranted_Edit(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_SecurityNotGranted_Edit", currentCulture);
        }
        
        public static string ErrorMessage_SecurityNotGranted_Read(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_SecurityNotGranted_Read", currentCulture);
        }
        
        public static string ReceiptEntrySecurity_EditNotGranted(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReceiptEntrySecurity_EditNotGranted", currentCulture);
        }
        
        public static string ReceiptEntrySecurity_EditSecurityError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReceiptEntrySecurity_EditSecurityError", currentCulture);
        }
        
        public static string ReceiptEntrySecurity_PermissionNotGranted(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReceiptEntrySecurity_PermissionNotGranted", currentCulture);
        }
        
        public static string ScheduleItemAssignmentModule_StaffAlreadyAssigned(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemAssignmentModule_StaffAlreadyAssigned", currentCulture);
        }
        
        public static string ScheduleItemConstraints_AdministrativeClientActivityError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_AdministrativeClientActivityError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_BenefitOnlyOneStaffError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_BenefitOnlyOneStaffError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_EngagementCannotBeTemplateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_EngagementCannotBeTemplateError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_EngagementEditErrorDueToEnteredExpenses(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_EngagementEditErrorDueToEnteredExpenses", currentCulture);
        }
        
        public static string ScheduleItemConstraints_OnlyOneStaffAssignedError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_OnlyOneStaffAssignedError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_PendingReminderError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_PendingReminderError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_ProjectBudgedHoursUpdateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_ProjectBudgedHoursUpdateError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_ProjectCanceledCompletedEngagementInactiveError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_ProjectCanceledCompletedEngagementInactiveError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_ProjectCompletedCompleteDateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_ProjectCompletedCompleteDateError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_ProjectDeleteError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_ProjectDeleteError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_ProjectEngagementMismatch(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_ProjectEngagementMismatch", currentCulture);
        }
        
        public static string ScheduleItemConstraints_ProjectScheduleItemError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_ProjectScheduleItemError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_ProjectStartDateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_ProjectStartDateError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_ProjectsWithInactiveEngagementError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_ProjectsWithInactiveEngagementError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_ProjectTaskLoadError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_ProjectTaskLoadError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_ProjectTaskTrackingDescription(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_ProjectTaskTrackingDescription", currentCulture);
        }
        
        public static string ScheduleItemConstraints_ReminderDateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_ReminderDateError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_RequireSameClientError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_RequireSameClientError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_ScheduleItemClientKeyError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_ScheduleItemClientKeyError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_TargetDateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_TargetDateError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_TaskCompletedCompleteDateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_TaskCompletedCompleteDateError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_TaskCurrentDueDateUpdateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_TaskCurrentDueDateUpdateError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_TaskEngagementCorrectionMatchClientError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_TaskEngagementCorrectionMatchClientError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_TaskPriorityCorrectionMatchProjectError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_TaskPriorityCorrectionMatchProjectError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_TaskLoadError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_TaskLoadError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_TaskScheduleItemClientError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_TaskScheduleItemClientError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_TaskScheduleItemPriorityError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_TaskScheduleItemPriorityError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_TaskScheduleItemError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_TaskScheduleItemError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_TaskStartDateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_TaskStartDateError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_TrialLicenseScheduleItemLimitError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_TrialLicenseScheduleItemLimitError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_UnableToStartProjectOrTask(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_UnableToStartProjectOrTask", currentCulture);
        }
        
        public static string ScheduleItemConstraints_UnassignedError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_UnassignedError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_UnassignedProjectTemplateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_UnassignedProjectTemplateError", currentCulture);
        }
        
        public static string ScheduleItemConstraints_UnassignedTaskTemplateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemConstraints_UnassignedTaskTemplateError", currentCulture);
        }
        
        public static string FilterLineModule_RowUpdateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FilterLineModule_RowUpdateError", currentCulture);
        }
        
        public static string ErrorMessage_MissingRequired(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_MissingRequired", currentCulture);
        }
        
        public static string ScheduleItemModule_ScheduleItemEngagementClientError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemModule_ScheduleItemEngagementClientError", currentCulture);
        }
        
        public static string SheetEntryConstraints_ChangeClientError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntryConstraints_ChangeClientError", currentCulture);
        }
        
        public static string SheetEntryConstraints_EngagementSheetEntryClientError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntryConstraints_EngagementSheetEntryClientError", currentCulture);
        }
        
        public static string SheetEntryModule_ModifyApprovedEntryError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntryModule_ModifyApprovedEntryError", currentCulture);
        }
        
        public static string SheetEntryModule_NotApprovedPostError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntryModule_NotApprovedPostError", currentCulture);
        }
        
        public static string SheetEntryModule_TaskDoesNotBelongToProjectError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntryModule_TaskDoesNotBelongToProjectError", currentCulture);
        }
        
        public static string SheetEntrySecurity_AddEntriesToOtherStaffError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntrySecurity_AddEntriesToOtherStaffError", currentCulture);
        }
        
        public static string SheetEntrySecurity_AddEntryError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntrySecurity_AddEntryError", currentCulture);
        }
        
        public static string SheetEntrySecurity_DeleteEntriesForOtherStaffError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntrySecurity_DeleteEntriesForOtherStaffError", currentCulture);
        }
        
        public static string SheetEntrySecurity_DeleteEntryError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntrySecurity_DeleteEntryError", currentCulture);
        }
        
        public static string SheetEntrySecurity_EditEntriesForOtherStaffError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntrySecurity_EditEntriesForOtherStaffError", currentCulture);
        }
        
        public static string SheetEntrySecurity_EditEntryError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntrySecurity_EditEntryError", currentCulture);
        }
        
        public static string SheetEntrySecurity_EnterNegativeWipError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntrySecurity_EnterNegativeWipError", currentCulture);
        }
        
        public static string SheetEntrySecurity_LinkCustomValueError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntrySecurity_LinkCustomValueError", currentCulture);
        }
        
        public static string SheetEntrySecurity_PriorPeriodEditDateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntrySecurity_PriorPeriodEditDateError", currentCulture);
        }
        
        public static string SheetEntrySecurity_PriorPeriodEditError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntrySecurity_PriorPeriodEditError", currentCulture);
        }
        
        public static string SheetEntrySecurity_PriorPeriodEditHoursError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntrySecurity_PriorPeriodEditHoursError", currentCulture);
        }
        
        public static string SheetEntrySecurity_TableAccessError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntrySecurity_TableAccessError", currentCulture);
        }
        
        public static string SheetEntryStaffRateConstraints_BillingRateNotInEffect(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntryStaffRateConstraints_BillingRateNotInEffect", currentCulture);
        }
        
        public static string SheetEntryStaffRateConstraints_BillingRateSelectedStaffError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntryStaffRateConstraints_BillingRateSelectedStaffError", currentCulture);
        }
        
        public static string SheetEntryStaffRateConstraints_StaffBillingRateTimeActivityError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntryStaffRateConstraints_StaffBillingRateTimeActivityError", currentCulture);
        }
        
        public static string SheetEntryStaffRrateConstraints_EffectiveDateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntryStaffRrateConstraints_EffectiveDateError", currentCulture);
        }
        
        public static string StaffBenefitEntryModule_AccruableBenefitAddEditError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_AccruableBenefitAddEditError", currentCulture);
        }
        
        public static string StaffBenefitEntryModule_CarryoverAdjustmentDateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_CarryoverAdjustmentDateError", currentCulture);
        }
        
        public static string StaffBenefitEntryModule_CreateStaffBenefitError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_CreateStaffBenefitError", currentCulture);
        }
        
        public static string StaffBenefitEntryModule_GenerateBenefitEntryError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_GenerateBenefitEntryError", currentCulture);
        }
        
        public static string StaffRateChangeManager_HistoricalData(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffRateChangeManager_HistoricalData", currentCulture);
        }
        
        public static string StaffRateTableModule_EffectiveDateTransferError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffRateTableModule_EffectiveDateTransferError", currentCulture);
        }
        
        public static string ErrorMessage_AddOtherPermissionNotGranted(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_AddOtherPermissionNotGranted", currentCulture);
        }
        
        public static string ErrorMessage_AddPermissionNotGranted(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_AddPermissionNotGranted", currentCulture);
        }
        
        public static string ErrorMessage_AddToOtherOfficesPermissionNotGranted(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_AddToOtherOfficesPermissionNotGranted", currentCulture);
        }
        
        public static string ErrorMessage_DeleteFromOtherOfficesPermissionError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_DeleteFromOtherOfficesPermissionError", currentCulture);
        }
        
        public static string ErrorMessage_DeleteOtherPermissionNotGranted(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_DeleteOtherPermissionNotGranted", currentCulture);
        }
        
        public static string ErrorMessage_EditFromOtherOfficesPermissionError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_EditFromOtherOfficesPermissionError", currentCulture);
        }
        
        public static string ErrorMessage_EditOtherPermissionError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_EditOtherPermissionError", currentCulture);
        }
        
        public static string ErrorMessage_EditPermissionNotGranted(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_EditPermissionNotGranted", currentCulture);
        }
        
        public static string ErrorMessage_ViewPermissionNotGranted(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_ViewPermissionNotGranted", currentCulture);
        }
        
        public static string StaffTargetRangeModule_StaffModifyError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffTargetRangeModule_StaffModifyError", currentCulture);
        }
        
        public static string DataService_AssignmentListCacheError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DataService_AssignmentListCacheError", currentCulture);
        }
        
        public static string DataService_CreateFirmError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DataService_CreateFirmError", currentCulture);
        }
        
        public static string DataService_LicenseErrorNoSaves(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DataService_LicenseErrorNoSaves", currentCulture);
        }
        
        public static string DataService_LicenseVersionError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DataService_LicenseVersionError", currentCulture);
        }
        
        public static string ErrorMessage_NoLongerExist(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_NoLongerExist", currentCulture);
        }
        
        public static string TaskModule_UpdateTrackingDescriptionError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("TaskModule_UpdateTrackingDescriptionError", currentCulture);
        }
        
        public static string DataService_BenefitYearEndDateChanged(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DataService_BenefitYearEndDateChanged", currentCulture);
        }
        
        public static string DataService_ErrorWhenRunning(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DataService_ErrorWhenRunning", currentCulture);
        }
        
        public static string DataService_NameInUse(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DataService_NameInUse", currentCulture);
        }
        
        public static string ActivityConstraints_AdminBenefitMustHaveRow(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ActivityConstraints_AdminBenefitMustHaveRow", currentCulture);
        }
        
        public static string ActivityConstraints_BenefitMustHaveRow(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ActivityConstraints_BenefitMustHaveRow", currentCulture);
        }
        
        public static string ActivityConstraints_InactiveActivityUsedOnRecurringBilError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ActivityConstraints_InactiveActivityUsedOnRecurringBilError", currentCulture);
        }
        
        public static string ActivityConstraints_RequiredEntriesMissing(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ActivityConstraints_RequiredEntriesMissing", currentCulture);
        }
        
        public static string AttachmentConstraints_RemoveOrphanedAttachmentsError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("AttachmentConstraints_RemoveOrphanedAttachmentsError", currentCulture);
        }
        
        public static string BenefitConstraints_StatusError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitConstraints_StatusError", currentCulture);
        }
        
        public static string BenefitFactorConstraints_MustBeCompTime(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitFactorConstraints_MustBeCompTime", currentCulture);
        }
        
        public static string BenefitFactorConstraints_NoBenefitFactor(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitFactorConstraints_NoBenefitFactor", currentCulture);
        }
        
        public static string BenefitFactorConstraints_TypeMustBeEarned(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitFactorConstraints_TypeMustBeEarned", currentCulture);
        }
        
        public static string CheckLedgerEntrySubmittalRecordExistenceConstraint_ReceiptError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CheckLedgerEntrySubmittalRecordExistenceConstraint_ReceiptError", currentCulture);
        }
        
        public static string CheckLedgerEntrySubmittalRecordExistenceConstraint_TurnOptionOff(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CheckLedgerEntrySubmittalRecordExistenceConstraint_TurnOptionOff", currentCulture);
        }
        
        public static string CheckLedgerEntrySubmittalRecordExistenceConstraint_TurnOptionOn(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CheckLedgerEntrySubmittalRecordExistenceConstraint_TurnOptionOn", currentCulture);
        }
        
        public static string ClientConstraints_BillingAndPreferredMustBePrimaryOrAdditional(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ClientConstraints_BillingAndPreferredMustBePrimaryOrAdditional", currentCulture);
        }
        
        public static string ClientConstraints_LeftDateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ClientConstraints_LeftDateError", currentCulture);
        }
        
        public static string ClientConstraints_LicenseError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ClientConstraints_LicenseError", currentCulture);
        }
        
        public static string ClientConstraints_PrincipalClientError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ClientConstraints_PrincipalClientError", currentCulture);
        }
        
        public static string ClientConstraints_PrincipalClientError_Unknown(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ClientConstraints_PrincipalClientError_Unknown", currentCulture);
        }
        
        public static string ContactConstraints_ClientContactClientRecordError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactConstraints_ClientContactClientRecordError", currentCulture);
        }
        
        public static string ContactConstraints_MissingOfficeRecordError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactConstraints_MissingOfficeRecordError", currentCulture);
        }
        
        public static string ContactConstraints_MissingStaffRecordError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactConstraints_MissingStaffRecordError", currentCulture);
        }
        
        public static string ContactConstraints_InvalidPortal(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactConstraints_InvalidPortal", currentCulture);
        }
        
        public static string ContactConstraints_PortalSingleContactError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactConstraints_PortalSingleContactError", currentCulture);
        }
        
        public static string CSPayment_ChangeAcceptedTransactionError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CSPayment_ChangeAcceptedTransactionError", currentCulture);
        }
        
        public static string CSPayment_ChangeReceiptTypeError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CSPayment_ChangeReceiptTypeError", currentCulture);
        }
        
        public static string CSPayment_DeleteResultError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CSPayment_DeleteResultError", currentCulture);
        }
        
        public static string CSPayment_RightClick_Accepted(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CSPayment_RightClick_Accepted", currentCulture);
        }
        
        public static string CSPayment_RightClick_Default(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CSPayment_RightClick_Default", currentCulture);
        }
        
        public static string CSPayment_RightClick_Error(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CSPayment_RightClick_Error", currentCulture);
        }
        
        public static string CSPayment_RightClick_Pending(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CSPayment_RightClick_Pending", currentCulture);
        }
        
        public static string CustomChartConstraints_ModifyStandardChartError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CustomChartConstraints_ModifyStandardChartError", currentCulture);
        }
        
        public static string CustomValueConstraints_ListItemInvalid(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CustomValueConstraints_ListItemInvalid", currentCulture);
        }
        
        public static string CustomValueConstraints_ListItemMissing(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CustomValueConstraints_ListItemMissing", currentCulture);
        }
        
        public static string CustomValueConstraints_StaffMissing(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CustomValueConstraints_StaffMissing", currentCulture);
        }
        
        public static string CustomValueConstraints_ValueNotInRangeError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CustomValueConstraints_ValueNotInRangeError", currentCulture);
        }
        
        public static string EngagementConstraints_InactiveClientEngagementError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("EngagementConstraints_InactiveClientEngagementError", currentCulture);
        }
        
        public static string EngagementConstraints_InactiveError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("EngagementConstraints_InactiveError", currentCulture);
        }
        
        public static string EngagementConstraints_InactiveStaffWithEngagementError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("EngagementConstraints_InactiveStaffWithEngagementError", currentCulture);
        }
        
        public static string EngagementConstraints_InactiveStaffWithRecurringBillError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("EngagementConstraints_InactiveStaffWithRecurringBillError", currentCulture);
        }
        
        public static string FileTransferEventConstraints_ModifyStateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FileTransferEventConstraints_ModifyStateError", currentCulture);
        }
        
        public static string FirmConstraints_OneFirmRowError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmConstraints_OneFirmRowError", currentCulture);
        }
        
        public static string FirmConstraints_Post_Billing(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmConstraints_Post_Billing", currentCulture);
        }
        
        public static string FirmConstraints_Post_ReceiptEntry(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmConstraints_Post_ReceiptEntry", currentCulture);
        }
        
        public static string FirmConstraints_Post_TimeEntry(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmConstraints_Post_TimeEntry", currentCulture);
        }
        
        public static string FirmConstraints_Post_Unknown(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmConstraints_Post_Unknown", currentCulture);
        }
        
        public static string FirmConstraints_UpdateData_Default(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmConstraints_UpdateData_Default", currentCulture);
        }
        
        public static string FirmConstraints_UpdateError_Invoice(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmConstraints_UpdateError_Invoice", currentCulture);
        }
        
        public static string FirmConstraints_UpdateError_LedgerEntry(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmConstraints_UpdateError_LedgerEntry", currentCulture);
        }
        
        public static string FirmConstraints_UpdateError_Password(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmConstraints_UpdateError_Password", currentCulture);
        }
        
        public static string FirmConstraints_UpdateError_SheedEntry(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmConstraints_UpdateError_SheedEntry", currentCulture);
        }
        
        public static string InvoiceConstraints_EntryDateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceConstraints_EntryDateError", currentCulture);
        }
        
        public static string InvoiceConstraints_InvalidReportFormat(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceConstraints_InvalidReportFormat", currentCulture);
        }
        
        public static string InvoiceConstraints_ProgressBillingZeroAdjustmentError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceConstraints_ProgressBillingZeroAdjustmentError", currentCulture);
        }
        
        public static string InvoiceConstraints_ProgressReliefAmountError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceConstraints_ProgressReliefAmountError", currentCulture);
        }
        
        public static string LeadgerEntryApplicationConstraints_NSFError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LeadgerEntryApplicationConstraints_NSFError", currentCulture);
        }
        
        public static string LedgerEntryApplicationCheckForOverApplied_Error(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryApplicationCheckForOverApplied_Error", currentCulture);
        }
        
        public static string LedgerEntryApplicationConstraintsNSF_CorrectiveActionError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryApplicationConstraintsNSF_CorrectiveActionError", currentCulture);
        }
        
        public static string LedgerEntryApplicationConstraintsNSF_DistributeError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryApplicationConstraintsNSF_DistributeError", currentCulture);
        }
        
        public static string LedgerEntryApplicationNsfApplicationsMatchCheck_Error(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryApplicationNsfApplicationsMatchCheck_Error", currentCulture);
        }
        
        public static string LedgerEntryApplicationNsfAppliedToOneCheckDifferentAmountCheck_Error(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryApplicationNsfAppliedToOneCheckDifferentAmountCheck_Error", currentCulture);
        }
        
        public static string LedgerEntryApplicationConstraintsAutoDistribute_Error(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryApplicationConstraintsAutoDistribute_Error", currentCulture);
        }
        
        public static string LedgerEntryApplicationConstraintsAutoDistribute_FailedToDistribute(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryApplicationConstraintsAutoDistribute_FailedToDistribute", currentCulture);
        }
        
        public static string LedgerEntryApplicationConstraints_TooMuchCollectedError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryApplicationConstraints_TooMuchCollectedError", currentCulture);
        }
        
        public static string LedgerEntryApplicationConstraints_TooMuchCollectedError_delimiter(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryApplicationConstraints_TooMuchCollectedError_delimiter", currentCulture);
        }
        
        public static string LedgerEntryApplicationConstraints_TooMuchCollectedError_one(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryApplicationConstraints_TooMuchCollectedError_one", currentCulture);
        }
        
        public static string LedgerEntryApplicationMultipleValidationCheck_ClientDoesNotMatch(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryApplicationMultipleValidationCheck_ClientDoesNotMatch", currentCulture);
        }
        
        public static string LedgerEntryApplicationMultipleValidationCheck_FromSideIsUnposted(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryApplicationMultipleValidationCheck_FromSideIsUnposted", currentCulture);
        }
        
        public static string LedgerEntryApplicationMultipleValidationCheck_InvalidTypes(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryApplicationMultipleValidationCheck_InvalidTypes", currentCulture);
        }
        
        public static string LedgerEntryConstraints_AlreadyHaveServiceChargeError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryConstraints_AlreadyHaveServiceChargeError", currentCulture);
        }
        
        public static string LedgerEntryConstraints_FutureServiceChargeError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryConstraints_FutureServiceChargeError", currentCulture);
        }
        
        public static string LedgerEntryConstraints_PastDueError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryConstraints_PastDueError", currentCulture);
        }
        
        public static string LedgerEntryWithApplicationsOnFromUpdateCheck_AppliedReceiptError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryWithApplicationsOnFromUpdateCheck_AppliedReceiptError", currentCulture);
        }
        
        public static string LedgerEntryWithApplicationsOnFromUpdateCheck_ItemError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryWithApplicationsOnFromUpdateCheck_ItemError", currentCulture);
        }
        
        public static string OrphanProtector_CouldNotRemoveError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("OrphanProtector_CouldNotRemoveError", currentCulture);
        }
        
        public static string OrphanProtector_NoParentRowError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("OrphanProtector_NoParentRowError", currentCulture);
        }
        
        public static string OrphanProtector_RowsNotSupportedForTableError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("OrphanProtector_RowsNotSupportedForTableError", currentCulture);
        }
        
        public static string ReportDefinitionConstraints_AddOrDeleteStandardLayoutError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportDefinitionConstraints_AddOrDeleteStandardLayoutError", currentCulture);
        }
        
        public static string ReportDefinitionConstraints_ModifyStandardLayoutDescriptionError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportDefinitionConstraints_ModifyStandardLayoutDescriptionError", currentCulture);
        }
        
        public static string ReportDefinitionConstraints_ModifySubreportLayoutDescriptionError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportDefinitionConstraints_ModifySubreportLayoutDescriptionError", currentCulture);
        }
        
        public static string ClientModule_ClientClassChangeError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ClientModule_ClientClassChangeError", currentCulture);
        }
        
        public static string ClientModule_DefaultFormatDeletedError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ClientModule_DefaultFormatDeletedError", currentCulture);
        }
        
        public static string ClientModule_DefaultStatementFormateDeletedError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ClientModule_DefaultStatementFormateDeletedError", currentCulture);
        }
        
        public static string ClientModule_InvalidReportFormatSelectedForDefaultStatement(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ClientModule_InvalidReportFormatSelectedForDefaultStatement", currentCulture);
        }
        
        public static string ClientModule_InvalidReportSelectedForDefaultInvoice(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ClientModule_InvalidReportSelectedForDefaultInvoice", currentCulture);
        }
        
        public static string ProjectConstraints_ApplyGenerationOptionsError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectConstraints_ApplyGenerationOptionsError", currentCulture);
        }
        
        public static string ProjectConstraints_AttachErrors(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectConstraints_AttachErrors", currentCulture);
        }
        
        public static string ProjectConstraints_AttachErrors_one(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectConstraints_AttachErrors_one", currentCulture);
        }
        
        public static string ProjectConstraints_ProjectNumberAndError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectConstraints_ProjectNumberAndError", currentCulture);
        }
        
        public static string ProjectExtensionConstraints_Error(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectExtensionConstraints_Error", currentCulture);
        }
        
        public static string ProjectTemplateConstraints_BudgetBasedOnTasks(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectTemplateConstraints_BudgetBasedOnTasks", currentCulture);
        }
        
        public static string ProjectTemplateConstraints_TargetStartDateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectTemplateConstraints_TargetStartDateError", currentCulture);
        }
        
        public static string ProjectTemplateConstraints_TemplateDatesConflictError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectTemplateConstraints_TemplateDatesConflictError", currentCulture);
        }
        
        public static string ProjectTemplateExtensionConstraints_Error(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectTemplateExtensionConstraints_Error", currentCulture);
        }
        
        public static string ScheduleEntryConstraints_ErrorDefault(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleEntryConstraints_ErrorDefault", currentCulture);
        }
        
        public static string ScheduleEntryConstraints_ErrorFuture(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleEntryConstraints_ErrorFuture", currentCulture);
        }
        
        public static string ScheduleEntryConstraints_ErrorUnknownType(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleEntryConstraints_ErrorUnknownType", currentCulture);
        }
        
        public static string ScheduleEntryConstraints_TrialLimitError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleEntryConstraints_TrialLimitError", currentCulture);
        }
        
        public static string ScheduleItemSeriesConstraints_ProjectsMustUseSameTemplateAndClient(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemSeriesConstraints_ProjectsMustUseSameTemplateAndClient", currentCulture);
        }
        
        public static string ScheduleItemSeriesConstraints_RemoveOrphanedRecordsError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemSeriesConstraints_RemoveOrphanedRecordsError", currentCulture);
        }
        
        public static string ScheduleItemSeriesConstraints_TemplateAssociatedWithOneProjectTemplateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemSeriesConstraints_TemplateAssociatedWithOneProjectTemplateError", currentCulture);
        }
        
        public static string ScheduleItemSeriesConstraints_UpdateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemSeriesConstraints_UpdateError", currentCulture);
        }
        
        public static string SheetEntryConstraints_CPEMustHaveAdminActivity(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntryConstraints_CPEMustHaveAdminActivity", currentCulture);
        }
        
        public static string SheetEntryConstraints_InactiveClientError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntryConstraints_InactiveClientError", currentCulture);
        }
        
        public static string SheetEntryConstraints_InactiveEngagementError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntryConstraints_InactiveEngagementError", currentCulture);
        }
        
        public static string SheetEntryConstraints_InactiveStaffTimeEntryError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntryConstraints_InactiveStaffTimeEntryError", currentCulture);
        }
        
        public static string SheetEntryConstraints_SheetEntryModifyError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntryConstraints_SheetEntryModifyError", currentCulture);
        }
        
        public static string SheetEntryConstraints_StaffAssignedToCPEError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntryConstraints_StaffAssignedToCPEError", currentCulture);
        }
        
        public static string SheetEntryConstraints_UnableToAssignStaffToCPE(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntryConstraints_UnableToAssignStaffToCPE", currentCulture);
        }
        
        public static string StaffBenefitConstraints_EffectiveDateMustHaveValue(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitConstraints_EffectiveDateMustHaveValue", currentCulture);
        }
        
        public static string StaffBenefitConstraints_EffectiveDateRangeError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitConstraints_EffectiveDateRangeError", currentCulture);
        }
        
        public static string StaffBenefitConstraints_HireDateRequired(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitConstraints_HireDateRequired", currentCulture);
        }
        
        public static string StaffBenefitConstraints_HireDateRequired_Unknown(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitConstraints_HireDateRequired_Unknown", currentCulture);
        }
        
        public static string StaffBenefitConstraints_NoAllowanceDefined(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitConstraints_NoAllowanceDefined", currentCulture);
        }
        
        public static string StaffBenefitConstraints_NoStaffLevelDefined(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitConstraints_NoStaffLevelDefined", currentCulture);
        }
        
        public static string StaffConstraints_Error(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffConstraints_Error", currentCulture);
        }
        
        public static string StaffModule_AdminGroupError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffModule_AdminGroupError", currentCulture);
        }
        
        public static string StaffModule_PermissionNotGranted(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffModule_PermissionNotGranted", currentCulture);
        }
        
        public static string StaffSecurityGroupConstraints_Error(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffSecurityGroupConstraints_Error", currentCulture);
        }
        
        public static string StaffTargetRangeConstraints_Error(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffTargetRangeConstraints_Error", currentCulture);
        }
        
        public static string StaffTargetRangeRateConstraints_Error(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffTargetRangeRateConstraints_Error", currentCulture);
        }
        
        public static string TimeEntryExport_Duration(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("TimeEntryExport_Duration", currentCulture);
        }
        
        public static string TimerConstraints_ApprovedSheetEntryWithTimerError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("TimerConstraints_ApprovedSheetEntryWithTimerError", currentCulture);
        }
        
        public static string TimerConstraints_CannotHaveRunningTimersError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("TimerConstraints_CannotHaveRunningTimersError", currentCulture);
        }
        
        public static string TimerConstraints_CannotHaveTimerError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("TimerConstraints_CannotHaveTimerError", currentCulture);
        }
        
        public static string TimerConstraints_ExpenseWithTimerError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("TimerConstraints_ExpenseWithTimerError", currentCulture);
        }
        
        public static string TimerConstraints_InactiveEngagementError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("TimerConstraints_InactiveEngagementError", currentCulture);
        }
        
        public static string TimerConstraints_InactiveOnHoldClientError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("TimerConstraints_InactiveOnHoldClientError", currentCulture);
        }
        
        public static string TimerConstraints_OneActiveTimerError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("TimerConstraints_OneActiveTimerError", currentCulture);
        }
        
        public static string TimerConstraints_SecurityError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("TimerConstraints_SecurityError", currentCulture);
        }
        
        public static string ProjectTemplateConstraints_EntityRecurringProjectError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectTemplateConstraints_EntityRecurringProjectError", currentCulture);
        }
        
        public static string ScheduleItemAssignmentConstraints_AssignedStaffError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemAssignmentConstraints_AssignedStaffError", currentCulture);
        }
        
        public static string ScheduleItemAssignmentConstraints_ExactlyOneAssignedStaffError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemAssignmentConstraints_ExactlyOneAssignedStaffError", currentCulture);
        }
        
        public static string ScheduleItemAssignmentConstraints_PrimaryStaffError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemAssignmentConstraints_PrimaryStaffError", currentCulture);
        }
        
        public static string ScheduleItemGenerationDateConstraints_UpdateNextGenerationDateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemGenerationDateConstraints_UpdateNextGenerationDateError", currentCulture);
        }
        
        public static string MonitoredEventActionModule_Error(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MonitoredEventActionModule_Error", currentCulture);
        }
        
        public static string MonitoredEventModule_MustSelectAtLeastOneStaff(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MonitoredEventModule_MustSelectAtLeastOneStaff", currentCulture);
        }
        
        public static string FirmDateModule_FirmDateInvalidError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmDateModule_FirmDateInvalidError", currentCulture);
        }
        
        public static string FilterSelectModule_ParentFilterLineRowUpdateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FilterSelectModule_ParentFilterLineRowUpdateError", currentCulture);
        }
        
        public static string FilterSelectModule_RowCannotBeUpdated(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FilterSelectModule_RowCannotBeUpdated", currentCulture);
        }
        
        public static string StaffTargetRangeModule_StaffTargetRatesInvalidDateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffTargetRangeModule_StaffTargetRatesInvalidDateError", currentCulture);
        }
        
        public static string StaffRateTableModule_StaffAlreadyHasEffectiveDateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffRateTableModule_StaffAlreadyHasEffectiveDateError", currentCulture);
        }
        
        public static string LedgerEntryModule_DeleteServiceChargesWithHistoricalDataError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryModule_DeleteServiceChargesWithHistoricalDataError", currentCulture);
        }
        
        public static string SheetEntrySecurity_SecurityPrivilegeError_EditPriorToCurrentPeriod(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntrySecurity_SecurityPrivilegeError_EditPriorToCurrentPeriod", currentCulture);
        }
        
        public static string SheetEntrySecurity_ApproveOrUnapproveEntriesError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntrySecurity_ApproveOrUnapproveEntriesError", currentCulture);
        }
        
        public static string SheetEntrySecurity_PostOrUnpostEntriesError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntrySecurity_PostOrUnpostEntriesError", currentCulture);
        }
        
        public static string DisconnectedImportTool_No_Remote_Entry_databases(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DisconnectedImportTool_No_Remote_Entry_databases", currentCulture);
        }
        
        public static string DisconnectedImportTool_input_file_does_not_exist(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DisconnectedImportTool_input_file_does_not_exist", currentCulture);
        }
        
        public static string DisconnectedImportTool_Input_File_Incomplete(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DisconnectedImportTool_Input_File_Incomplete", currentCulture);
        }
        
        public static string DisconnectedImportTool_Input_File_Incorrect_Version(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DisconnectedImportTool_Input_File_Incorrect_Version", currentCulture);
        }
        
        public static string DisconnectedImportTool_Cannot_Create_Directory_For_Temp_Files(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DisconnectedImportTool_Cannot_Create_Directory_For_Temp_Files", currentCulture);
        }
        
        public static string DisconnectedImportTool_Could_not_find_entity(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DisconnectedImportTool_Could_not_find_entity", currentCulture);
        }
        
        public static string DisconnectedImportTool_Unable_to_find_ImportInfoTable_element_in_XML_file(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DisconnectedImportTool_Unable_to_find_ImportInfoTable_element_in_XML_file", currentCulture);
        }
        
        public static string StaffRateChangeManager_AddEffectiveDateErrorMessage(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffRateChangeManager_AddEffectiveDateErrorMessage", currentCulture);
        }
        
        public static string StaffRateChangeManager_AddStaffRateErrorMessage(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffRateChangeManager_AddStaffRateErrorMessage", currentCulture);
        }
        
        public static string ProjectConstraints_ProjectGenerationOptionsValidErrorPart1(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectConstraints_ProjectGenerationOptionsValidErrorPart1", currentCulture);
        }
        
        public static string ProjectConstraints_ProjectGenerationOptionsValidErrorPart2(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectConstraints_ProjectGenerationOptionsValidErrorPart2", currentCulture);
        }
        
        public static string ProjectConstraints_HasClosedItemsGenerationError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectConstraints_HasClosedItemsGenerationError", currentCulture);
        }
        
        public static string ProjectConstraints_GenerationErrorsFormat(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectConstraints_GenerationErrorsFormat", currentCulture);
        }
        
        public static string BenefitConstraints_CompTimeBenefitsCannotBeAddedOrRemovedError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitConstraints_CompTimeBenefitsCannotBeAddedOrRemovedError", currentCulture);
        }
        
        public static string SheetEntryConstraints_SheetEntryWithRequireProjectEntry(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntryConstraints_SheetEntryWithRequireProjectEntry", currentCulture);
        }
        
        public static string InvoiceConstraints_ValidateUnitsCloseIsZeroError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceConstraints_ValidateUnitsCloseIsZeroError", currentCulture);
        }
        
        public static string EngagementTemplateConstraints_MustHaveAtLeastOneDefaultEngagementTemplateError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("EngagementTemplateConstraints_MustHaveAtLeastOneDefaultEngagementTemplateError", currentCulture);
        }
        
        public static string EngagementTemplateConstraints_DefaultEngagementTemplatesMustBeActiveError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("EngagementTemplateConstraints_DefaultEngagementTemplatesMustBeActiveError", currentCulture);
        }
        
        public static string InvoiceConstraint_DeleteOrModifyError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceConstraint_DeleteOrModifyError", currentCulture);
        }
        
        public static string InvoiceConstraint_ApproveError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceConstraint_ApproveError", currentCulture);
        }
        
        public static string InvoiceConstraint_PostError(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InvoiceConstraint_PostError", currentCulture);
        }
    }
}
