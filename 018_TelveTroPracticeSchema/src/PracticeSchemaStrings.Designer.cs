namespace TelveTro.PracticeSchema {
    /// <summary>
    ///    A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // WARNING: Generated code! Do not modify by hand!
    [System.CodeDom.Compiler.GeneratedCodeAttribute("StaticResourceFileGenerator.Code", "1.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class PracticeSchemaStrings {
        private static global::System.Resources.ResourceManager resourceMan;

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    resourceMan = new System.Resources.ResourceManager("TelveTro.PracticeSchema.PracticeSchemaStrings", typeof(PracticeSchemaStrings).Assembly);
                }
                return resourceMan;
            }
        }
        #region ClientSecurityConstraint
        public static string ClientSecurityConstraint_Client_Add(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ClientSecurityConstraint_Client_Add", currentCulture);
        }
        public static string ClientSecurityConstraint_GalsaVellete(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ClientSecurityConstraint_GalsaVellete", currentCulture);
        }
        public static string ClientSecurityConstraint_Client_Edit(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ClientSecurityConstraint_Client_Edit", currentCulture);
        }
        public static string ClientSecurityConstraint_Client_Merge(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ClientSecurityConstraint_Client_Merge", currentCulture);
        }
        public static string Client_Merge_Security_Error(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Client_Merge_Security_Error", currentCulture);
        }
        #endregion
        #region ContactSecurityConstraints
        public static string ContactSecurityConstraints_ClientAdded(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactSecurityConstraints_ClientAdded", currentCulture);
        }
        public static string ContactSecurityConstraints_GalsaVelleted(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactSecurityConstraints_GalsaVelleted", currentCulture);
        }
        public static string ContactSecurityConstraints_ClientModified(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactSecurityConstraints_ClientModified", currentCulture);
        }
        public static string ContactSecurityConstraints_OfficeAdded(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactSecurityConstraints_OfficeAdded", currentCulture);
        }
        public static string ContactSecurityConstraints_OfficeDeleted(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactSecurityConstraints_OfficeDeleted", currentCulture);
        }
        public static string ContactSecurityConstraints_OfficeModified(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactSecurityConstraints_OfficeModified", currentCulture);
        }
        public static string ContactSecurityConstraints_StaffAdded(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactSecurityConstraints_StaffAdded", currentCulture);
        }
        public static string ContactSecurityConstraints_StaffDeleted(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactSecurityConstraints_StaffDeleted", currentCulture);
        }
        public static string ContactSecurityConstraints_StaffModified(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactSecurityConstraints_StaffModified", currentCulture);
        }
        public static string ContactSecurityConstraints_StandaloneAdded(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactSecurityConstraints_StandaloneAdded", currentCulture);
        }
        public static string ContactSecurityConstraints_StandaloneDeleted(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactSecurityConstraints_StandaloneDeleted", currentCulture);
        }
        public static string ContactSecurityConstraints_StandaloneModified(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactSecurityConstraints_StandaloneModified", currentCulture);
        }
        #endregion
        #region EngagementSecurityConstraint
        public static string EngagementSecurityConstraint_ClientOrEngagement_Add(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("EngagementSecurityConstraint_ClientOrEngagement_Add", currentCulture);
        }
        public static string EngagementSecurityConstraint_ClientOrEngagement_Delete(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("EngagementSecurityConstraint_ClientOrEngagement_Delete", currentCulture);
        }
        public static string EngagementSecurityConstraint_ClientOrEngagement_Edit(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("EngagementSecurityConstraint_ClientOrEngagement_Edit", currentCulture);
        }
        #endregion
        #region LinksControlData
        public static string LinksControlData_CreatedByPrintToFile(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LinksControlData_CreatedByPrintToFile", currentCulture);
        }
        public static string LinksControlData_CreatedByPrintToFileCabinet(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LinksControlData_CreatedByPrintToFileCabinet", currentCulture);
        }
        public static string LinksControlData_CreatedByPrintToGoFileRoom(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LinksControlData_CreatedByPrintToGoFileRoom", currentCulture);
        }
        public static string LinksControlData_LinkExistsAlready(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LinksControlData_LinkExistsAlready", currentCulture);
        }
        public static string LinksControlData_LinksToPrintedInvoices(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LinksControlData_LinksToPrintedInvoices", currentCulture);
        }
        #endregion
        #region ReceiptEntrySecurity
        public static string ReceiptEntrySecurity_Error_Add(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReceiptEntrySecurity_Error_Add", currentCulture);
        }
        public static string ReceiptEntrySecurity_Error_Delete(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReceiptEntrySecurity_Error_Delete", currentCulture);
        }
        public static string ReceiptEntrySecurity_Error_Edit(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReceiptEntrySecurity_Error_Edit", currentCulture);
        }
        #endregion
        #region ScheduleItem
        public static string ScheduleItem_Project_Add_Error(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItem_Project_Add_Error", currentCulture);
        }
        public static string ScheduleItem_Project_Delete_Error(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItem_Project_Delete_Error", currentCulture);
        }
        public static string ScheduleItem_Task_Add_Error(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItem_Task_Add_Error", currentCulture);
        }
        public static string ScheduleItem_Task_Delete_Error(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItem_Task_Delete_Error", currentCulture);
        }
        #endregion
        #region SheetEntrySecurity
        public static string SheetEntrySecurity_Error_Add(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntrySecurity_Error_Add", currentCulture);
        }
        public static string SheetEntrySecurity_Error_Delete(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntrySecurity_Error_Delete", currentCulture);
        }
        public static string SheetEntrySecurity_Error_Edit(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntrySecurity_Error_Edit", currentCulture);
        }
        #endregion
        #region StaffBenefitEntryModule
        public static string StaffBenefitEntryModule_OtherOffice_EarnedCompTime_Add(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_OtherOffice_EarnedCompTime_Add", currentCulture);
        }
        public static string StaffBenefitEntryModule_OtherOffice_EarnedCompTime_Delete(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_OtherOffice_EarnedCompTime_Delete", currentCulture);
        }
        public static string StaffBenefitEntryModule_OtherOffice_EarnedCompTime_Edit(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_OtherOffice_EarnedCompTime_Edit", currentCulture);
        }
        public static string StaffBenefitEntryModule_OtherOffice_ManualAdjustment_Benefit_Add(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_OtherOffice_ManualAdjustment_Benefit_Add", currentCulture);
        }
        public static string StaffBenefitEntryModule_OtherOffice_ManualAdjustment_Benefit_Delete(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_OtherOffice_ManualAdjustment_Benefit_Delete", currentCulture);
        }
        public static string StaffBenefitEntryModule_OtherOffice_ManualAdjustment_Benefit_Edit(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_OtherOffice_ManualAdjustment_Benefit_Edit", currentCulture);
        }
        public static string StaffBenefitEntryModule_OtherOffice_ManualAdjustment_CompTime_Add(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_OtherOffice_ManualAdjustment_CompTime_Add", currentCulture);
        }
        public static string StaffBenefitEntryModule_OtherOffice_ManualAdjustment_CompTime_Delete(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_OtherOffice_ManualAdjustment_CompTime_Delete", currentCulture);
        }
        public static string StaffBenefitEntryModule_OtherOffice_ManualAdjustment_CompTime_Edit(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_OtherOffice_ManualAdjustment_CompTime_Edit", currentCulture);
        }
        public static string StaffBenefitEntryModule_OtherOffice_UsedCompTime_Add(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_OtherOffice_UsedCompTime_Add", currentCulture);
        }
        public static string StaffBenefitEntryModule_OtherOffice_UsedCompTime_Delete(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_OtherOffice_UsedCompTime_Delete", currentCulture);
        }
        public static string StaffBenefitEntryModule_OtherOffice_UsedCompTime_Edit(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_OtherOffice_UsedCompTime_Edit", currentCulture);
        }
        public static string StaffBenefitEntryModule_SameOffice_EarnedCompTime_Add(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SameOffice_EarnedCompTime_Add", currentCulture);
        }
        public static string StaffBenefitEntryModule_SameOffice_EarnedCompTime_Delete(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SameOffice_EarnedCompTime_Delete", currentCulture);
        }
        public static string StaffBenefitEntryModule_SameOffice_EarnedCompTime_Edit(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SameOffice_EarnedCompTime_Edit", currentCulture);
        }
        public static string StaffBenefitEntryModule_SameOffice_ManualAdjustment_Benefit_Add(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SameOffice_ManualAdjustment_Benefit_Add", currentCulture);
        }
        public static string StaffBenefitEntryModule_SameOffice_ManualAdjustment_Benefit_Delete(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SameOffice_ManualAdjustment_Benefit_Delete", currentCulture);
        }
        public static string StaffBenefitEntryModule_SameOffice_ManualAdjustment_Benefit_Edit(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SameOffice_ManualAdjustment_Benefit_Edit", currentCulture);
        }
        public static string StaffBenefitEntryModule_SameOffice_ManualAdjustment_CompTime_Add(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SameOffice_ManualAdjustment_CompTime_Add", currentCulture);
        }
        public static string StaffBenefitEntryModule_SameOffice_ManualAdjustment_CompTime_Delete(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SameOffice_ManualAdjustment_CompTime_Delete", currentCulture);
        }
        public static string StaffBenefitEntryModule_SameOffice_ManualAdjustment_CompTime_Edit(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SameOffice_ManualAdjustment_CompTime_Edit", currentCulture);
        }
        public static string StaffBenefitEntryModule_SameOffice_UsedCompTime_Add(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SameOffice_UsedCompTime_Add", currentCulture);
        }
        public static string StaffBenefitEntryModule_SameOffice_UsedCompTime_Delete(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SameOffice_UsedCompTime_Delete", currentCulture);
        }
        public static string StaffBenefitEntryModule_SameOffice_UsedCompTime_Edit(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SameOffice_UsedCompTime_Edit", currentCulture);
        }
        public static string StaffBenefitEntryModule_SelfAdd_EarnedCompTime(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SelfAdd_EarnedCompTime", currentCulture);
        }
        public static string StaffBenefitEntryModule_SelfAdd_ManualAdjustment_Benefit(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SelfAdd_ManualAdjustment_Benefit", currentCulture);
        }
        public static string StaffBenefitEntryModule_SelfAdd_ManualAdjustment_CompTime(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SelfAdd_ManualAdjustment_CompTime", currentCulture);
        }
        public static string StaffBenefitEntryModule_SelfAdd_UsedCompTime(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SelfAdd_UsedCompTime", currentCulture);
        }
        public static string StaffBenefitEntryModule_SelfDelete_EarnedCompTime(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SelfDelete_EarnedCompTime", currentCulture);
        }
        public static string StaffBenefitEntryModule_SelfDelete_ManualAdjustment_Benefit(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SelfDelete_ManualAdjustment_Benefit", currentCulture);
        }
        public static string StaffBenefitEntryModule_SelfDelete_ManualAdjustment_CompTime(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SelfDelete_ManualAdjustment_CompTime", currentCulture);
        }
        public static string StaffBenefitEntryModule_SelfDelete_UsedCompTime(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SelfDelete_UsedCompTime", currentCulture);
        }
        public static string StaffBenefitEntryModule_SelfEdit_EarnedCompTime(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SelfEdit_EarnedCompTime", currentCulture);
        }
        public static string StaffBenefitEntryModule_SelfEdit_ManualAdjustment_Benefit(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SelfEdit_ManualAdjustment_Benefit", currentCulture);
        }
        public static string StaffBenefitEntryModule_SelfEdit_ManualAdjustment_CompTime(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SelfEdit_ManualAdjustment_CompTime", currentCulture);
        }
        public static string StaffBenefitEntryModule_SelfEdit_UsedCompTime(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntryModule_SelfEdit_UsedCompTime", currentCulture);
        }
        #endregion
        #region StaffSecurityConstraint
        public static string StaffSecurityConstraint_Staff_Add(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffSecurityConstraint_Staff_Add", currentCulture);
        }
        public static string StaffSecurityConstraint_Staff_Delete(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffSecurityConstraint_Staff_Delete", currentCulture);
        }
        public static string StaffSecurityConstraint_Staff_Edit(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffSecurityConstraint_Staff_Edit", currentCulture);
        }
        #endregion
        public static string Activity_ChargeServiceTaxNotBillableError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Activity_ChargeServiceTaxNotBillableError", currentCulture);
        }
        public static string Activity_ChargeSalesTaxNotBillableError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Activity_ChargeSalesTaxNotBillableError", currentCulture);
        }
        public static string Client_EmailFormatError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Client_EmailFormatError", currentCulture);
        }
        public static string Client_ClientManagementDataReset(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Client_ClientManagementDataReset", currentCulture);
        }
        public static string ContactCategory_SemicolonError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactCategory_SemicolonError", currentCulture);
        }
        public static string ContactEmail_DisplayAs(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactEmail_DisplayAs", currentCulture);
        }
        public static string CustomFieldValueColumn_ID_WithCategory(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CustomFieldValueColumn_ID_WithCategory", currentCulture);
        }
        public static string CustomFieldValueColumn_Description_WithCategory(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CustomFieldValueColumn_Description_WithCategory", currentCulture);
        }
        public static string CustomFieldValueColumn_ID(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CustomFieldValueColumn_ID", currentCulture);
        }
        public static string CustomFieldValueColumn_Description(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CustomFieldValueColumn_Description", currentCulture);
        }
        public static string CustomFieldValueColumn_DisplayName_WithCategory(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CustomFieldValueColumn_DisplayName_WithCategory", currentCulture);
        }
        public static string LedgerEntryApplication_InvoiceDescriptionWithEntryNumber(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryApplication_InvoiceDescriptionWithEntryNumber", currentCulture);
        }
        public static string Project_InvalidProjectTemplateError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Project_InvalidProjectTemplateError", currentCulture);
        }
        public static string Project_InvalidClientError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Project_InvalidClientError", currentCulture);
        }
        public static string ContactEntity_NewContactDefaultFileAs(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactEntity_NewContactDefaultFileAs", currentCulture);
        }
        public static string ContactAddressEntity_AddressLineSeparator(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactAddressEntity_AddressLineSeparator", currentCulture);
        }
        public static string ContactAddressEntity_CityStateZipAddressFormat(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ContactAddressEntity_CityStateZipAddressFormat", currentCulture);
        }
        public static string CustomFormula_ReferencingFormulaError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("CustomFormula_ReferencingFormulaError", currentCulture);
        }
        public static string Firm_DateLessThanError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Firm_DateLessThanError", currentCulture);
        }
        public static string Firm_DateOneDayFromDateError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Firm_DateOneDayFromDateError", currentCulture);
        }
        public static string Firm_DateGreaterThanError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Firm_DateGreaterThanError", currentCulture);
        }
        public static string Firm_DateMustBeGreaterThanError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Firm_DateMustBeGreaterThanError", currentCulture);
        }
        public static string Firm_DateCannotBeLessThanError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Firm_DateCannotBeLessThanError", currentCulture);
        }
        public static string Invoice_EditInvoicePriorToCurrentPeriodError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Invoice_EditInvoicePriorToCurrentPeriodError", currentCulture);
        }
        public static string Invoice_TaxPointError_WithinClosedVatPeriod(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Invoice_TaxPointError_WithinClosedVatPeriod", currentCulture);
        }
        public static string Receipt_TaxPointError_WithinClosedVatPeriod(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Receipt_TaxPointError_WithinClosedVatPeriod", currentCulture);
        }
        public static string Invoice_ApprovedDateSetError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Invoice_ApprovedDateSetError", currentCulture);
        }
        public static string Invoice_PostedDateSetError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Invoice_PostedDateSetError", currentCulture);
        }
        public static string Invoice_PostingSecurityNotGranted(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Invoice_PostingSecurityNotGranted", currentCulture);
        }
        public static string Invoice_RowAlreadyPosted(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Invoice_RowAlreadyPosted", currentCulture);
        }
        public static string Invoice_InvoicesMustBeApprovedBeforePosted(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Invoice_InvoicesMustBeApprovedBeforePosted", currentCulture);
        }
        public static string Invoice_ApprovalSecurityNotGranted(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Invoice_ApprovalSecurityNotGranted", currentCulture);
        }
        public static string Invoice_RowAlreadyApprovedMustUnapprove(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Invoice_RowAlreadyApprovedMustUnapprove", currentCulture);
        }
        public static string Invoice_RowIsPostedMustUnpostedBeforeUnapprove(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Invoice_RowIsPostedMustUnpostedBeforeUnapprove", currentCulture);
        }
        public static string Invoice_CannotUnapproveInvoiceWithApplications(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Invoice_CannotUnapproveInvoiceWithApplications", currentCulture);
        }
        public static string Invoice_CannotUnpostInvoiceWithApplicationsAssigned(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Invoice_CannotUnpostInvoiceWithApplicationsAssigned", currentCulture);
        }
        public static string Invoice_AdjustedError_CarryoverLessThanZero(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Invoice_AdjustedError_CarryoverLessThanZero", currentCulture);
        }
        public static string Invoice_AdjustedError_CarryoverGreaterThanZero(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Invoice_AdjustedError_CarryoverGreaterThanZero", currentCulture);
        }
        public static string Invoice_AdjustedError_CarryoverGreaterThanWip(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Invoice_AdjustedError_CarryoverGreaterThanWip", currentCulture);
        }
        public static string LedgerEntryApplication_DeleteItemWithReceiptError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntryApplication_DeleteItemWithReceiptError", currentCulture);
        }
        public static string MonitoredEventAction_MustSpecifyStaffMemberOrRole(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MonitoredEventAction_MustSpecifyStaffMemberOrRole", currentCulture);
        }
        public static string MonitoredEventAction_MustSpecifyStaffMember(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MonitoredEventAction_MustSpecifyStaffMember", currentCulture);
        }
        public static string PrintOption_PrintDestinationNotCompleted(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("PrintOption_PrintDestinationNotCompleted", currentCulture);
        }
        public static string ProjectTemplate_RequiredFieldError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectTemplate_RequiredFieldError", currentCulture);
        }
        public static string ErrorMessage_InvalidExtensionDueDateGreater(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_InvalidExtensionDueDateGreater", currentCulture);
        }
        public static string ErrorMessage_InvalidExtensionDueDateLess(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_InvalidExtensionDueDateLess", currentCulture);
        }
        public static string ReportDefinition_InvoicesAndStatementsAssignedToReportCategory(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportDefinition_InvoicesAndStatementsAssignedToReportCategory", currentCulture);
        }
        public static string ReportDefinition_StandardReportsAndLabelsCannotBeCreated(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportDefinition_StandardReportsAndLabelsCannotBeCreated", currentCulture);
        }
        public static string ReportDefinition_ReportsAndLabelsReportCategoryError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportDefinition_ReportsAndLabelsReportCategoryError", currentCulture);
        }
        public static string ReportDefinition_ReportsAndLabelsReportCategorySubreportsError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportDefinition_ReportsAndLabelsReportCategorySubreportsError", currentCulture);
        }
        public static string ReportDefinition_StandardReportsAndLabelsCannotBeDeleted(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportDefinition_StandardReportsAndLabelsCannotBeDeleted", currentCulture);
        }
        public static string ScheduleItem_StaffManagementLicenseError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItem_StaffManagementLicenseError", currentCulture);
        }
        public static string ErrorMessage_MissingRequired(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_MissingRequired", currentCulture);
        }
        public static string ErrorMessage_ValidateBoundError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_ValidateBoundError", currentCulture);
        }
        public static string ErrorMessage_ValidateLessOrEqualError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_ValidateLessOrEqualError", currentCulture);
        }
        public static string ScheduleItem_StaffManagementLicenseError_ClearField(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItem_StaffManagementLicenseError_ClearField", currentCulture);
        }
        public static string ScheduleItem_ScheduleItemTypeActiveClientError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItem_ScheduleItemTypeActiveClientError", currentCulture);
        }
        public static string ScheduleItem_ClientActiveEngagementError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItem_ClientActiveEngagementError", currentCulture);
        }
        public static string ScheduleItem_RecurrenceSettingsDisabled(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItem_RecurrenceSettingsDisabled", currentCulture);
        }
        public static string ScheduleItem_NotRecurring(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItem_NotRecurring", currentCulture);
        }
        public static string ScheduleItem_AllOccurrencesGenerated(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItem_AllOccurrencesGenerated", currentCulture);
        }
        public static string ScheduleItem_NextRecurrenceExists(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItem_NextRecurrenceExists", currentCulture);
        }
        public static string ScheduleItem_ItemTypeNotValid(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItem_ItemTypeNotValid", currentCulture);
        }
        public static string ScheduleItem_UnableToGenerate(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItem_UnableToGenerate", currentCulture);
        }
        public static string ScheduleItem_GenerationFailed(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItem_GenerationFailed", currentCulture);
        }
        public static string SheetEntry_TimeEntryApprovalSecurityNotGranted(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntry_TimeEntryApprovalSecurityNotGranted", currentCulture);
        }
        public static string SheetEntry_TimeEntryPostingSecurityNotGranted(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntry_TimeEntryPostingSecurityNotGranted", currentCulture);
        }
        public static string SheetEntry_ApprovedDateApprovedStaffKeyError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntry_ApprovedDateApprovedStaffKeyError", currentCulture);
        }
        public static string SheetEntry_PostedDatePostedStaffKeyError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SheetEntry_PostedDatePostedStaffKeyError", currentCulture);
        }
        public static string SecurityGroup_AdministratorSecurityGroupChangeOrDeleteError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SecurityGroup_AdministratorSecurityGroupChangeOrDeleteError", currentCulture);
        }
        public static string TrackingDescription_ChangeError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("TrackingDescription_ChangeError", currentCulture);
        }
        public static string ErrorMessage_DeleteSecurityNotGranted(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_DeleteSecurityNotGranted", currentCulture);
        }
        public static string StaffBenefit_DeleteOnlyWithStaffDeletions(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefit_DeleteOnlyWithStaffDeletions", currentCulture);
        }
        public static string UserPreference_SkippedWithoutDefaultValueError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("UserPreference_SkippedWithoutDefaultValueError", currentCulture);
        }
        public static string LedgerEntry_LedgerEntryAlreadyApproved(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntry_LedgerEntryAlreadyApproved", currentCulture);
        }
        public static string LedgerEntry_AmountMustBeLessThanOrEqualToZero(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntry_AmountMustBeLessThanOrEqualToZero", currentCulture);
        }
        public static string LedgerEntry_AmountMustBeGreaterThanOrEqualToZero(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntry_AmountMustBeGreaterThanOrEqualToZero", currentCulture);
        }
        public static string LedgerEntry_ApprovedDateApprovedStaffKeyFieldError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntry_ApprovedDateApprovedStaffKeyFieldError", currentCulture);
        }
        public static string LedgerEntry_PostedDateCannotBeSetWithoutPostedStaffKey(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntry_PostedDateCannotBeSetWithoutPostedStaffKey", currentCulture);
        }
        public static string LedgerEntry_RowAlreadyPosted(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntry_RowAlreadyPosted", currentCulture);
        }
        public static string LedgerEntry_Row_ApprovedBeforePostError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntry_Row_ApprovedBeforePostError", currentCulture);
        }
        public static string LedgerEntry_RowAlreadyApprovedError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntry_RowAlreadyApprovedError", currentCulture);
        }
        public static string LedgerEntry_RowIsPostedError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntry_RowIsPostedError", currentCulture);
        }
        public static string LedgerEntry_RowMustBeApprovedError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntry_RowMustBeApprovedError", currentCulture);
        }
        public static string LedgerEntry_LedgerEntryTypeMustBeSet(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LedgerEntry_LedgerEntryTypeMustBeSet", currentCulture);
        }
        public static string StaffBenefitEntry_Earned(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntry_Earned", currentCulture);
        }
        public static string StaffBenefitEntry_CarryoverAdjustmentOrUsedMustHaveZeroOrNegativeHours(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefitEntry_CarryoverAdjustmentOrUsedMustHaveZeroOrNegativeHours", currentCulture);
        }
        public static string ErrorMessage_ValidateLowerBoundError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_ValidateLowerBoundError", currentCulture);
        }
        public static string ScheduleItemSeries_MustSelectAtLeastOneDay(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemSeries_MustSelectAtLeastOneDay", currentCulture);
        }
        public static string ScheduleItemSeries_InvalidRecurrenceRule(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemSeries_InvalidRecurrenceRule", currentCulture);
        }
        public static string ScheduleItemSeries_SeriesMustHaveExpirationDate(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemSeries_SeriesMustHaveExpirationDate", currentCulture);
        }
        public static string ScheduleItemSeries_SeriesMustHaveExpirationOccurrences(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemSeries_SeriesMustHaveExpirationOccurrences", currentCulture);
        }
        public static string ScheduleItemSeries_SeriesNeedsExpiration(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemSeries_SeriesNeedsExpiration", currentCulture);
        }
        public static string ScheduleItemSeries_Error(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemSeries_Error", currentCulture);
        }
        public static string ProjectSetupRules_TrackingDescriptionError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectSetupRules_TrackingDescriptionError", currentCulture);
        }
        public static string InconsistentDataException_ErrorMessage(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("InconsistentDataException_ErrorMessage", currentCulture);
        }
        public static string DetailModel_InvoiceComponent_BilledAmount(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DetailModel_InvoiceComponent_BilledAmount", currentCulture);
        }
        public static string DetailModel_InvoiceComponent_Discount(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DetailModel_InvoiceComponent_Discount", currentCulture);
        }
        public static string DetailModel_InvoiceComponent_Surcharge(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DetailModel_InvoiceComponent_Surcharge", currentCulture);
        }
        public static string DetailModel_EntryType_Standard(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DetailModel_EntryType_Standard", currentCulture);
        }
        public static string DetailModel_EntryType_RecoveredWIP(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DetailModel_EntryType_RecoveredWIP", currentCulture);
        }
        public static string DetailModel_EntryType_BillableRecoveredWIP(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DetailModel_EntryType_BillableRecoveredWIP", currentCulture);
        }
        public static string DetailModel_EntryType_Adjustment(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DetailModel_EntryType_Adjustment", currentCulture);
        }
        public static string DetailModel_EntryType_ProgressRelief(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DetailModel_EntryType_ProgressRelief", currentCulture);
        }
        public static string DetailModel_EntryType_Progress(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DetailModel_EntryType_Progress", currentCulture);
        }
        public static string EducationCreditModel_PleaseComplete(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("EducationCreditModel_PleaseComplete", currentCulture);
        }
        public static string EducationCreditModel_PleaseCompleteType(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("EducationCreditModel_PleaseCompleteType", currentCulture);
        }
        public static string EducationCreditModel_CompleteCategoryPropertyName(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("EducationCreditModel_CompleteCategoryPropertyName", currentCulture);
        }
        public static string EducationCreditModel_CreditRangeError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("EducationCreditModel_CreditRangeError", currentCulture);
        }
        public static string ModelBaseWithCustomFields_CustomFieldMissing(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ModelBaseWithCustomFields_CustomFieldMissing", currentCulture);
        }
        public static string ProjectViewModel_NotExtended(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectViewModel_NotExtended", currentCulture);
        }
        public static string ProjectViewModel_ExtensionNumber(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectViewModel_ExtensionNumber", currentCulture);
        }
        public static string ScheduledBenefitModel_ApprovedStaff(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduledBenefitModel_ApprovedStaff", currentCulture);
        }
        public static string StaffTargetRangeModel_BillablePercentageError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffTargetRangeModel_BillablePercentageError", currentCulture);
        }
        public static string ErrorMessage_ValidateRangeError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorMessage_ValidateRangeError", currentCulture);
        }
        public static string StaffTargetRangeModel_UpperAndLowerDateRangeError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffTargetRangeModel_UpperAndLowerDateRangeError", currentCulture);
        }
        public static string StaffTargetRangeModel_BillableRateRequiredError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffTargetRangeModel_BillableRateRequiredError", currentCulture);
        }
        public static string TaskModel_ProjectTargetStartDateTargetCompleteDateError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("TaskModel_ProjectTargetStartDateTargetCompleteDateError", currentCulture);
        }
        public static string TaskModel_DateCheck_Error(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("TaskModel_DateCheck_Error", currentCulture);
        }
        public static string TaskModel_DateCheck_Error2(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("TaskModel_DateCheck_Error2", currentCulture);
        }
        public static string TaskModel_DateCheck_Error3(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("TaskModel_DateCheck_Error3", currentCulture);
        }
        public static string TaskModel_DateCheck_Error4(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("TaskModel_DateCheck_Error4", currentCulture);
        }
        public static string MergeClients_FromAndToClientMergeError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_FromAndToClientMergeError", currentCulture);
        }
        public static string MergeClients_FromClientNoLongerExists(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_FromClientNoLongerExists", currentCulture);
        }
        public static string MergeClients_ToClientNoLongerExists(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_ToClientNoLongerExists", currentCulture);
        }
        public static string MergeClients_AdministrativeClientError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_AdministrativeClientError", currentCulture);
        }
        public static string MergeClients_OpenScheduleItemError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_OpenScheduleItemError", currentCulture);
        }
        public static string MergeClients_SourceDeleteError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_SourceDeleteError", currentCulture);
        }
        public static string MergeClients_TableCaption_InteractionLink(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_TableCaption_InteractionLink", currentCulture);
        }
        public static string MergeClients_TableCaption_Link(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_TableCaption_Link", currentCulture);
        }
        public static string MergeClients_TableCaption_LinkGroup(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_TableCaption_LinkGroup", currentCulture);
        }
        public static string MergeClients_TableCaption_CustomValue(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_TableCaption_CustomValue", currentCulture);
        }
        public static string MergeClients_TableCaption_ContactAddress(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_TableCaption_ContactAddress", currentCulture);
        }
        public static string MergeClients_TableCaption_ContactContactCategory(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_TableCaption_ContactContactCategory", currentCulture);
        }
        public static string MergeClients_TableCaption_ContactEmail(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_TableCaption_ContactEmail", currentCulture);
        }
        public static string MergeClients_TableCaption_ContactPhone(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_TableCaption_ContactPhone", currentCulture);
        }
        public static string MergeClients_TableCaption_AdditionalContact(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_TableCaption_AdditionalContact", currentCulture);
        }
        public static string MergeClients_TableCaption_FileTransfer(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_TableCaption_FileTransfer", currentCulture);
        }
        public static string MergeClients_TableCaption_InteractionContact(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_TableCaption_InteractionContact", currentCulture);
        }
        public static string MergeClients_TableCaption_RecordedEvent(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_TableCaption_RecordedEvent", currentCulture);
        }
        public static string MergeClients_TableCaption_SheetEntry(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_TableCaption_SheetEntry", currentCulture);
        }
        public static string MergeClients_TableCaption_IntegrationSheetEntry(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_TableCaption_IntegrationSheetEntry", currentCulture);
        }
        public static string MergeClients_TableCaption_LedgerEntry(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_TableCaption_LedgerEntry", currentCulture);
        }
        public static string MergeClients_TableCaption_LedgerEntryServiceCharge(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_TableCaption_LedgerEntryServiceCharge", currentCulture);
        }
        public static string MergeClients_TableCaption_LedgerEntryApplication(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_TableCaption_LedgerEntryApplication", currentCulture);
        }
        public static string MergeClients_MissingTable(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("MergeClients_MissingTable", currentCulture);
        }
        public static string RequestProcessor_NoChangesRequested(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("RequestProcessor_NoChangesRequested", currentCulture);
        }
        public static string XmlTableRecordLoadError_UnknownSource(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("XmlTableRecordLoadError_UnknownSource", currentCulture);
        }
        public static string XmlTableRecordLoadError_UnknownType(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("XmlTableRecordLoadError_UnknownType", currentCulture);
        }
        public static string XmlTableRecordLoadError_ToString(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("XmlTableRecordLoadError_ToString", currentCulture);
        }
        public static string Project_Generate_ProjectNoLongerValidError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Project_Generate_ProjectNoLongerValidError", currentCulture);
        }
        public static string Project_Generate_ProjectTemplateTableNotFoundError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Project_Generate_ProjectTemplateTableNotFoundError", currentCulture);
        }
        public static string Project_Generate_EngagementNotActiveError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Project_Generate_EngagementNotActiveError", currentCulture);
        }
        public static string Project_Generate_ClientNotActiveError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Project_Generate_ClientNotActiveError", currentCulture);
        }
        public static string Project_Generate_ProjectNotRecurringError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Project_Generate_ProjectNotRecurringError", currentCulture);
        }
        public static string Project_Generate_AllOccurrencesGeneratedError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Project_Generate_AllOccurrencesGeneratedError", currentCulture);
        }
        public static string Project_Generate_ItemRecurrenceNotSupportedError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Project_Generate_ItemRecurrenceNotSupportedError", currentCulture);
        }
        public static string Project_Generate_UnableToGenerateError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Project_Generate_UnableToGenerateError", currentCulture);
        }
        public static string Project_Generate_GenerationUpdateFailed(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Project_Generate_GenerationUpdateFailed", currentCulture);
        }
        public static string Project_StartDateMustBeLessThanCompleteError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Project_StartDateMustBeLessThanCompleteError", currentCulture);
        }
        public static string TaskTemplate_TargetStartMustBeLessThanComplete(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("TaskTemplate_TargetStartMustBeLessThanComplete", currentCulture);
        }
        public static string TaskTemplate_TargetCompleteMustBeLessThanStart(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("TaskTemplate_TargetCompleteMustBeLessThanStart", currentCulture);
        }
        public static string AppliedAmountModelLoader_AppliedAmountRangeError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("AppliedAmountModelLoader_AppliedAmountRangeError", currentCulture);
        }
        public static string ProjectModel_ProjectOpenTrackingDescriptionMismatchErrorMessage(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectModel_ProjectOpenTrackingDescriptionMismatchErrorMessage", currentCulture);
        }
        public static string DisplayNo(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DisplayNo", currentCulture);
        }
        public static string DisplayYes(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DisplayYes", currentCulture);
        }
        public static string ErrorFormat_ProfileDescriptionReservedByTheSystem(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ErrorFormat_ProfileDescriptionReservedByTheSystem", currentCulture);
        }
        public static string ReportType_Label(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportType_Label", currentCulture);
        }
        public static string ReportType_LabelLetter(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportType_LabelLetter", currentCulture);
        }
        public static string ReportType_Letter(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportType_Letter", currentCulture);
        }
        public static string ReportType_Report(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportType_Report", currentCulture);
        }
        public static string ScheduleItemBudgetRemainingEntryModel_Description_BudgetedHours(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemBudgetRemainingEntryModel_Description_BudgetedHours", currentCulture);
        }
        public static string ScheduleItemBudgetRemainingEntryModel_Description_TimeEntered(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemBudgetRemainingEntryModel_Description_TimeEntered", currentCulture);
        }
        public static string ScheduleItemBudgetRemainingEntryModel_Description_TimeEnteredUnposted(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemBudgetRemainingEntryModel_Description_TimeEnteredUnposted", currentCulture);
        }
        public static string ScheduleItemBudgetRemainingEntryModel_Description_EstimatedTimeRemainingAdj(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ScheduleItemBudgetRemainingEntryModel_Description_EstimatedTimeRemainingAdj", currentCulture);
        }
        public static string StaffBenefit_CompTime(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StaffBenefit_CompTime", currentCulture);
        }
        public static string FieldHistory_KeyAndId(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FieldHistory_KeyAndId", currentCulture);
        }
        public static string UnknownOldValueFieldHistory__UnknownOldValue(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("UnknownOldValueFieldHistory__UnknownOldValue", currentCulture);
        }
        public static string FieldHistory_LastUpdatedDateUTCFieldName(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FieldHistory_LastUpdatedDateUTCFieldName", currentCulture);
        }
        public static string StringColumnDescriptor_WrongTypeError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StringColumnDescriptor_WrongTypeError", currentCulture);
        }
        public static string StringColumnDescriptor_NotCompleteError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StringColumnDescriptor_NotCompleteError", currentCulture);
        }
        public static string StringColumnDescriptor_ExceedsMaximumLengthError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StringColumnDescriptor_ExceedsMaximumLengthError", currentCulture);
        }
        public static string StringColumnDescriptor_AlphaOnlyWithAdditionalError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StringColumnDescriptor_AlphaOnlyWithAdditionalError", currentCulture);
        }
        public static string StringColumnDescriptor_AlphaOnlyError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StringColumnDescriptor_AlphaOnlyError", currentCulture);
        }
        public static string StringColumnDescriptor_AlphaNumericOnlyWithAdditionalError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StringColumnDescriptor_AlphaNumericOnlyWithAdditionalError", currentCulture);
        }
        public static string StringColumnDescriptor_AlphaNumericOnlyError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StringColumnDescriptor_AlphaNumericOnlyError", currentCulture);
        }
        public static string StringColumnDescriptor_NumericOnlyWithAdditionalError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StringColumnDescriptor_NumericOnlyWithAdditionalError", currentCulture);
        }
        public static string StringColumnDescriptor_NumericOnlyError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("StringColumnDescriptor_NumericOnlyError", currentCulture);
        }
        public static string KeyColumnDescriptor_IncorrectTypeError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("KeyColumnDescriptor_IncorrectTypeError", currentCulture);
        }
        public static string IntegerColumnDescriptor_MustEnterValueGreaterThanError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("IntegerColumnDescriptor_MustEnterValueGreaterThanError", currentCulture);
        }
        public static string IntegerColumnDescriptor_MustEnterValueBetweenError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("IntegerColumnDescriptor_MustEnterValueBetweenError", currentCulture);
        }
        public static string FormattedTextColumnDescriptor_InvalidFormatError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FormattedTextColumnDescriptor_InvalidFormatError", currentCulture);
        }
        public static string DecimalColumnDescriptor_InvalidRangeError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DecimalColumnDescriptor_InvalidRangeError", currentCulture);
        }
        public static string DecimalColumnDescriptor_TooManyDecimalPlacesError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DecimalColumnDescriptor_TooManyDecimalPlacesError", currentCulture);
        }
        public static string DateTimeColumnDescriptor_InvalidTypeError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateTimeColumnDescriptor_InvalidTypeError", currentCulture);
        }
        public static string DateTimeColumnDescriptor_InvalidRangeError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateTimeColumnDescriptor_InvalidRangeError", currentCulture);
        }
        public static string ColumnDescriptorBase_FieldNotCompletedError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ColumnDescriptorBase_FieldNotCompletedError", currentCulture);
        }
        public static string ColumnDescriptorBase_FieldRequiredError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ColumnDescriptorBase_FieldRequiredError", currentCulture);
        }
        public static string ByteArrayColumnDescriptor_WrongTypeError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ByteArrayColumnDescriptor_WrongTypeError", currentCulture);
        }
        public static string BooleanColumnDescriptor_WrongTypeError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BooleanColumnDescriptor_WrongTypeError", currentCulture);
        }
        public static string Recorded_Event_Reminder__ProjectWithClient(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Recorded_Event_Reminder__ProjectWithClient", currentCulture);
        }
        public static string Recorded_Event_Reminder__ProjectWithoutClient(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Recorded_Event_Reminder__ProjectWithoutClient", currentCulture);
        }
        public static string Recorded_Event_Reminder__TaskWithoutClient(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Recorded_Event_Reminder__TaskWithoutClient", currentCulture);
        }
        public static string Recorded_Event_Reminder__TaskWithClient(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Recorded_Event_Reminder__TaskWithClient", currentCulture);
        }
        public static string Recorded_Event_Reminder__MeetingWithClient(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Recorded_Event_Reminder__MeetingWithClient", currentCulture);
        }
        public static string Recorded_Event_Reminder__MeetingWithoutClient(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Recorded_Event_Reminder__MeetingWithoutClient", currentCulture);
        }
        public static string Recorded_Event_Reminder__ScheduledBenefitWithTime(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Recorded_Event_Reminder__ScheduledBenefitWithTime", currentCulture);
        }
        public static string Recorded_Event_Reminder__ScheduledPhoneCall(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Recorded_Event_Reminder__ScheduledPhoneCall", currentCulture);
        }
        public static string ReminderGeneratorCronTask_Schedule_Item_TargetStartColumnName(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReminderGeneratorCronTask_Schedule_Item_TargetStartColumnName", currentCulture);
        }
        public static string ReminderGeneratorCronTask_Schedule_Item_TargetCompleteColumnName(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReminderGeneratorCronTask_Schedule_Item_TargetCompleteColumnName", currentCulture);
        }
        public static string ReminderGeneratorCronTask_Schedule_Item_StartColumnName(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReminderGeneratorCronTask_Schedule_Item_StartColumnName", currentCulture);
        }
        public static string ReminderGeneratorCronTask_Schedule_Item_CompleteColumnName(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReminderGeneratorCronTask_Schedule_Item_CompleteColumnName", currentCulture);
        }
        public static string Recorded_Event_Reminder__ScheduledPhoneCallWithoutClient(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Recorded_Event_Reminder__ScheduledPhoneCallWithoutClient", currentCulture);
        }
        public static string SecurityGroup_UnknownPrivilege(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SecurityGroup_UnknownPrivilege", currentCulture);
        }
        public static string SecurityGroup_RequiredPrivilegeNotEnabledError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("SecurityGroup_RequiredPrivilegeNotEnabledError", currentCulture);
        }
        public static string ProjectRecurrence_DaysOfWeek_EveryDay(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectRecurrence_DaysOfWeek_EveryDay", currentCulture);
        }
        public static string ProjectRecurrence_DaysOfWeek_WeekDay(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectRecurrence_DaysOfWeek_WeekDay", currentCulture);
        }
        public static string ProjectRecurrence_DaysOfWeek_WeekendDay(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectRecurrence_DaysOfWeek_WeekendDay", currentCulture);
        }
        public static string RecurrenceFormatProvider_ListSeparator(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("RecurrenceFormatProvider_ListSeparator", currentCulture);
        }
        public static string BenefitRecurrenceControl_WeeklyFormat1(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitRecurrenceControl_WeeklyFormat1", currentCulture);
        }
        public static string BenefitRecurrenceControl_WeeklyFormat2(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitRecurrenceControl_WeeklyFormat2", currentCulture);
        }
        public static string BenefitRecurrenceControl_WeeklyFormat1_one(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitRecurrenceControl_WeeklyFormat1_one", currentCulture);
        }
        public static string BenefitRecurrenceControl_WeeklyFormat2_one(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitRecurrenceControl_WeeklyFormat2_one", currentCulture);
        }
        public static string BenefitRecurrenceControl_MonthlyFormat1(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitRecurrenceControl_MonthlyFormat1", currentCulture);
        }
        public static string BenefitRecurrenceControl_MonthlyFormat1_one(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitRecurrenceControl_MonthlyFormat1_one", currentCulture);
        }
        public static string BenefitRecurrenceControl_MonthlyFormat2(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitRecurrenceControl_MonthlyFormat2", currentCulture);
        }
        public static string BenefitRecurrenceControl_MonthlyFormat2_one(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitRecurrenceControl_MonthlyFormat2_one", currentCulture);
        }
        public static string BenefitRecurrenceControl_YearlyFormat1(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitRecurrenceControl_YearlyFormat1", currentCulture);
        }
        public static string BenefitRecurrenceControl_YearlyFormat2(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitRecurrenceControl_YearlyFormat2", currentCulture);
        }
        public static string BenefitRecurrenceControl_YearlyFormat4(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("BenefitRecurrenceControl_YearlyFormat4", currentCulture);
        }
        public static string ProjectRecurrence_DayOfWeek_None(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectRecurrence_DayOfWeek_None", currentCulture);
        }
        public static string ProjectRecurrence_InvalidMonthError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectRecurrence_InvalidMonthError", currentCulture);
        }
        public static string ProjectRecurrence_InvalidDayError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ProjectRecurrence_InvalidDayError", currentCulture);
        }
        public static string DatabaseLockedMessage(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DatabaseLockedMessage", currentCulture);
        }
        public static string DatabaseLockedWithStaffMessage(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DatabaseLockedWithStaffMessage", currentCulture);
        }
        public static string Notification_ScheduleItem_TargetStartDateChangedWithClient(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_ScheduleItem_TargetStartDateChangedWithClient", currentCulture);
        }
        public static string Notification_ScheduleItem_TargetStartDateChanged(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_ScheduleItem_TargetStartDateChanged", currentCulture);
        }
        public static string Notifications_Unassigned(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notifications_Unassigned", currentCulture);
        }
        public static string Notification_BenefitCompleted(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_BenefitCompleted", currentCulture);
        }
        public static string Notification_BenefitCompletedWithClient(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_BenefitCompletedWithClient", currentCulture);
        }
        public static string Notification_EmailSubject_TargetStartChangedOnScheduleItem(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailSubject_TargetStartChangedOnScheduleItem", currentCulture);
        }
        public static string Notification_EmailSubject_TargetCompleteChangedOnScheduleItem(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailSubject_TargetCompleteChangedOnScheduleItem", currentCulture);
        }
        public static string Notification_EmailSubject_ScheduleItemCompleted(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailSubject_ScheduleItemCompleted", currentCulture);
        }
        public static string Notification_BenefitStatusChanged(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_BenefitStatusChanged", currentCulture);
        }
        public static string Notification_BenefitRequestEntered(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_BenefitRequestEntered", currentCulture);
        }
        public static string Notification_HoursEarnedEnteredBy(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_HoursEarnedEnteredBy", currentCulture);
        }
        public static string Notification_HoursUsedBy(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_HoursUsedBy", currentCulture);
        }
        public static string Notification_TimeLost(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_TimeLost", currentCulture);
        }
        public static string Notification_HoursEarnedEnteredBy_one(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_HoursEarnedEnteredBy_one", currentCulture);
        }
        public static string Notification_HoursUsedBy_one(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_HoursUsedBy_one", currentCulture);
        }
        public static string Notification_TimeLost_one(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_TimeLost_one", currentCulture);
        }
        public static string Notification_BenefitTimeUsed(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_BenefitTimeUsed", currentCulture);
        }
        public static string Notification_BenefitTimeUsed_one(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_BenefitTimeUsed_one", currentCulture);
        }
        public static string Notification_EmailSubject_ScheduledBenefitStatusChanged(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailSubject_ScheduledBenefitStatusChanged", currentCulture);
        }
        public static string Notification_EmailSubject_ScheduledBenefitRequestEntered(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailSubject_ScheduledBenefitRequestEntered", currentCulture);
        }
        public static string Notification_EmailSubject_ScheduledBenefitCompTimeEarnedEntered(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailSubject_ScheduledBenefitCompTimeEarnedEntered", currentCulture);
        }
        public static string Notification_EmailSubject_ScheduledBenefitTimeUsed(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailSubject_ScheduledBenefitTimeUsed", currentCulture);
        }
        public static string Notification_EmailSubject_ScheduledBenefitTimeLost(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailSubject_ScheduledBenefitTimeLost", currentCulture);
        }
        public static string Notification_ProjectPropertyChangedWithoutClient(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_ProjectPropertyChangedWithoutClient", currentCulture);
        }
        public static string Notification_ProjectPropertyChangedToUnassignedWithoutClient(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_ProjectPropertyChangedToUnassignedWithoutClient", currentCulture);
        }
        public static string Notification_ProjectReceivedDateEnteredWithoutClient(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_ProjectReceivedDateEnteredWithoutClient", currentCulture);
        }
        public static string Notification_EmailSubject_Project_AssignedChanged(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailSubject_Project_AssignedChanged", currentCulture);
        }
        public static string Notification_EmailSubject_Project_DueDateChanged(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailSubject_Project_DueDateChanged", currentCulture);
        }
        public static string Notification_EmailSubject_Project_ReceivedDateChanged(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailSubject_Project_ReceivedDateChanged", currentCulture);
        }
        public static string Notification_ProjectExtended(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_ProjectExtended", currentCulture);
        }
        public static string Notification_TaskIsReady(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_TaskIsReady", currentCulture);
        }
        public static string Notification_ARLimitExceeded(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_ARLimitExceeded", currentCulture);
        }
        public static string Notification_WIPLimitExceeded(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_WIPLimitExceeded", currentCulture);
        }
        public static string Notification_EmailSubject_ARLimitExceeded(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailSubject_ARLimitExceeded", currentCulture);
        }
        public static string Notification_EmailSubject_WIPLimitExceeded(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailSubject_WIPLimitExceeded", currentCulture);
        }
        public static string Notification_InteractionPhoneMessage_New(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_InteractionPhoneMessage_New", currentCulture);
        }
        public static string Notification_InteractionPhoneMessage_Taken(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_InteractionPhoneMessage_Taken", currentCulture);
        }
        public static string Notification_EmailBody_InteractionPhoneMessage_Taken(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailBody_InteractionPhoneMessage_Taken", currentCulture);
        }
        public static string Notification_EmailSubject_NewInteractionPhoneMessage(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailSubject_NewInteractionPhoneMessage", currentCulture);
        }
        public static string Notification_EmailSubject_TaskIsReady(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailSubject_TaskIsReady", currentCulture);
        }
        public static string Notification_EmailSubject_ProjectExtended(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailSubject_ProjectExtended", currentCulture);
        }
        public static string Notification_FileTransferDownloadedWithClient(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_FileTransferDownloadedWithClient", currentCulture);
        }
        public static string Notification_FileTransferDownloaded(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_FileTransferDownloaded", currentCulture);
        }
        public static string Notification_FileTransfer_FileRejected_WithClient(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_FileTransfer_FileRejected_WithClient", currentCulture);
        }
        public static string Notification_FileTransfer_FileRejected(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_FileTransfer_FileRejected", currentCulture);
        }
        public static string Notification_FileTransfer_FileSigned_WithClient(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_FileTransfer_FileSigned_WithClient", currentCulture);
        }
        public static string Notification_FileTransfer_FileSigned(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_FileTransfer_FileSigned", currentCulture);
        }
        public static string RecordedEvent_EmailSubject_FileTransferRejected(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("RecordedEvent_EmailSubject_FileTransferRejected", currentCulture);
        }
        public static string RecordedEvent_EmailSubject_FileTransferSigned(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("RecordedEvent_EmailSubject_FileTransferSigned", currentCulture);
        }
        public static string RecordedEvent_EmailSubject_FileTransferDownloaded(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("RecordedEvent_EmailSubject_FileTransferDownloaded", currentCulture);
        }
        public static string Notification_FileTransferCompleted(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_FileTransferCompleted", currentCulture);
        }
        public static string Notification_FileTransferCompleted_WithoutClient(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_FileTransferCompleted_WithoutClient", currentCulture);
        }
        public static string Notification_FileTransfer_FilesReadyWithClient(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_FileTransfer_FilesReadyWithClient", currentCulture);
        }
        public static string Notification_FileTransfer_FilesReady(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_FileTransfer_FilesReady", currentCulture);
        }
        public static string Notification_PortalRegistered(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_PortalRegistered", currentCulture);
        }
        public static string Notification_EmailSubject_FileTransferCompleted(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailSubject_FileTransferCompleted", currentCulture);
        }
        public static string Notification_EmailSubject_FilesReadyForDownload(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailSubject_FilesReadyForDownload", currentCulture);
        }
        public static string Notification_EmailSubject_PortalUserRegistered(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailSubject_PortalUserRegistered", currentCulture);
        }
        public static string Notification_EmailSubject_TaskStaffChanged(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailSubject_TaskStaffChanged", currentCulture);
        }
        public static string Notification_ProjectAssignedChangedFromWorkQueue(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_ProjectAssignedChangedFromWorkQueue", currentCulture);
        }
        public static string Notification_ProjectAssignedChangedFromWorkQueueToUnassigned(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_ProjectAssignedChangedFromWorkQueueToUnassigned", currentCulture);
        }
        public static string Notification_ProjectAssignedChangedFromStaffListToWorkQueue(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_ProjectAssignedChangedFromStaffListToWorkQueue", currentCulture);
        }
        public static string Notification_ProjectAssignedChangedFromUnassignedToWorkQueue(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_ProjectAssignedChangedFromUnassignedToWorkQueue", currentCulture);
        }
        public static string Notification_ProjectAssignedChangedFromUnassignedToStaffList(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_ProjectAssignedChangedFromUnassignedToStaffList", currentCulture);
        }
        public static string Notification_ProjectAssignedChangedFromStaffListToUnassigned(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_ProjectAssignedChangedFromStaffListToUnassigned", currentCulture);
        }
        public static string Notification_ProjectAssignedChangedStaffList(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_ProjectAssignedChangedStaffList", currentCulture);
        }
        public static string Notification_TaskAssignedChangedFromWorkQueue(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_TaskAssignedChangedFromWorkQueue", currentCulture);
        }
        public static string Notification_TaskAssignedChangedFromWorkQueueToUnassigned(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_TaskAssignedChangedFromWorkQueueToUnassigned", currentCulture);
        }
        public static string Notification_TaskAssignedChangedFromStaffListToWorkQueue(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_TaskAssignedChangedFromStaffListToWorkQueue", currentCulture);
        }
        public static string Notification_TaskAssignedChangedFromUnassignedToWorkQueue(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_TaskAssignedChangedFromUnassignedToWorkQueue", currentCulture);
        }
        public static string Notification_TaskAssignedChangedFromUnassignedToStaffList(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_TaskAssignedChangedFromUnassignedToStaffList", currentCulture);
        }
        public static string Notification_TaskAssignedChangedFromStaffListToUnassigned(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_TaskAssignedChangedFromStaffListToUnassigned", currentCulture);
        }
        public static string Notification_TaskAssignedChangedStaffList(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_TaskAssignedChangedStaffList", currentCulture);
        }
        public static string Notification_SystemEvent(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_SystemEvent", currentCulture);
        }
        public static string FilterTranslationHelper_CustomFieldFilterString_CustomOnCategory(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FilterTranslationHelper_CustomFieldFilterString_CustomOnCategory", currentCulture);
        }
        public static string FilterTranslationHelper_CustomFieldFilterString_Custom(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FilterTranslationHelper_CustomFieldFilterString_Custom", currentCulture);
        }
        public static string Notification_Project_Received_Date(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_Project_Received_Date", currentCulture);
        }
        public static string Notification_Schedule_Item_Current_Due_Date_Exclusive(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_Schedule_Item_Current_Due_Date_Exclusive", currentCulture);
        }
        public static string ClientEntity_System_ChangeError(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ClientEntity_System_ChangeError", currentCulture);
        }
        public static string DigitaVatPeriodsControl_EndDateMustBeAfterStartDate(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DigitaVatPeriodsControl_EndDateMustBeAfterStartDate", currentCulture);
        }
        public static string Notification_EmailBody_NotEntered(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Notification_EmailBody_NotEntered", currentCulture);
        }
        public static string Contact_LocaleNotSupported(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Contact_LocaleNotSupported", currentCulture);
        }
        public static string Invoice_EditProformaInvoicesNotGranted(global::System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Invoice_EditProformaInvoicesNotGranted", currentCulture);
        }
    }
}
