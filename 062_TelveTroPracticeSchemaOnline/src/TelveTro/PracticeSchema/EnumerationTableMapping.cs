/*
 * Maps enumeration types to database table names in both directions. A hand-written dictionary
 * holds the type-to-name pairs, and a reverse dictionary keyed by the upper-cased table name is
 * built from it once, when the class is initialized. Lookups by type match the type exactly.
 * Lookups by name ignore case. Both lookups return null instead of throwing when the input is null
 * or has no mapping.
 */
using System;
using System.Collections.Generic;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema
{
    public static class EnumerationTableMapping
    {
        #region Helpers

        /// <summary>
        /// Builds the reverse lookup by swapping each pair, so every table name in the forward map
        /// gets one entry here. Dictionary.Add throws on a repeated key, so two table names that
        /// differ only in letter case would make class initialization fail.
        /// </summary>
        static Dictionary<string, Type> Populate(Dictionary<Type, string> etMap)
        {
            Dictionary<string, Type> retval = new Dictionary<string, Type>();
            foreach (KeyValuePair<Type, string> item in etMap)
            {
                // Keys are stored upper-cased with the invariant culture so that EnumForTableName
                // can normalize its argument the same way and match regardless of case or current
                // culture.
                retval.Add(item.Value.ToUpperInvariant(), item.Key);
            }

            return retval;
        }

        #endregion

        #region EnumerationType <--> Table Name

        /// <summary>
        /// Table names are listed explicitly rather than derived from the type name, because some
        /// do not follow the word-split pattern. For example, HistoryActions maps to
        /// "History_Action" and ProjectTemplateDefinitionDescription maps to
        /// "Project_Template_Definition". A new enumeration must be added here to be found by
        /// either lookup.
        /// </summary>
        private static readonly Dictionary<Type, string> _enumToTableNameMap = new Dictionary<Type, string>()
        {
            { typeof(ActivityClass), "Activity_Class" },
            { typeof(ActivityMethod), "Activity_Method" },
            { typeof(ActivityStatus), "Activity_Status" },
            { typeof(ActivitySurchargeMethod), "Activity_Surcharge_Method" },
            { typeof(AdministrativeActivityType), "Administrative_Activity_Type" },
            { typeof(AlertLevel), "Alert_Level" },
            { typeof(BenefitEntryType), "Benefit_Entry_Type" },
            { typeof(BenefitType), "Benefit_Type" },
            { typeof(BillingMethod), "Billing_Method" },
            { typeof(BudgetGeneration), "Budget_Generation" },
            { typeof(ClientClass), "Client_Class" },
            { typeof(ClientStaffGroupingType), "Client_Staff_Grouping_Type" },
            { typeof(ClientStatus), "Client_Status" },
            { typeof(ContactAddressType), "Contact_Address_Type" },
            { typeof(ContactEmailType), "Contact_Email_Type" },
            { typeof(ContactPhoneType), "Contact_Phone_Type" },
            { typeof(ContactType), "Contact_Type" },
            { typeof(CreditCardType), "Credit_Card_Type" },
            { typeof(CustomChartType), "Custom_Chart_Type" },
            { typeof(CustomFieldType), "Custom_Field_Type" },
            { typeof(CustomFormulaDataType), "Custom_Formula_Data_Type" },
            { typeof(DashboardLayoutType), "Dashboard_Layout_Type" },
            { typeof(DatasharingApplication), "Datasharing_Application" },
            { typeof(DepartmentGroupingType), "Department_Grouping_Type" },
            { typeof(EducationDeliveryFormat), "Education_Delivery_Format" },
            { typeof(EngagementStatus), "Engagement_Status" },
            { typeof(EngagementSurchargeMethod), "Engagement_Surcharge_Method" },
            { typeof(EventClassPropertyType), "Event_Class_Property_Type" },
            { typeof(EventClassType), "Event_Class_Type" },
            { typeof(EventType), "Event_Type" },
            { typeof(FileTransferEventType), "File_Transfer_Event_Type" },
            { typeof(FileTransferFileSignatureStatus), "File_Transfer_File_Signature_Status" },
            { typeof(FileTransferFileStatus), "File_Transfer_File_Status" },
            { typeof(FileTransferStatus), "File_Transfer_Status" },
            { typeof(FileTransferType), "File_Transfer_Type" },
            { typeof(FirmDateType), "Firm_Date_Type" },
            { typeof(GLEntryExportAccountingMethod), "GL_Entry_Export_Accounting_Method" },
            { typeof(GLEntryExportBillAmountBasis), "GL_Entry_Export_Bill_Amount_Basis" },
            { typeof(GLEntryExportTaxBasis), "GL_Entry_Export_Tax_Basis" },
            { typeof(GLEntryExportType), "GL_Entry_Export_Type" },
            { typeof(HistoryActions), "History_Action" },
            { typeof(InteractionAssociation), "Interaction_Association" },
            { typeof(InteractionSubtype), "Interaction_Subtype" },
            { typeof(InteractionType), "Interaction_Type" },
            { typeof(InvoiceFormatStorageStyle), "Invoice_Format_Storage_Style" },
            { typeof(LedgerEntryType), "Ledger_Entry_Type" },
            { typeof(LedgerEntryTypeId), "Ledger_Entry_Type_Id" },
            { typeof(LinkType), "Link_Type" },
            { typeof(OfficeGroupingType), "Office_Grouping_Type" },
            { typeof(PortalUserType), "Portal_User_Type" },
            { typeof(Priority), "Priority" },
            { typeof(ProjectTemplateDefinitionDescription), "Project_Template_Definition" },
            { typeof(ProjectTemplateDefinitionLongDescription), "Project_Template_Definition_Long" },
            { typeof(RateType), "Rate_Type" },
            { typeof(RecurrenceExpirationMethod), "Recurrence_Expiration_Method" },
            { typeof(RecurrenceGenerationMethod), "Recurrence_Generation_Method" },
            { typeof(RecurrenceMethod), "Recurrence_Method" },
            { typeof(RecurringBillMethod), "Recurring_Bill_Method" },
            { typeof(ReferralType), "Referral_Type" },
            { typeof(ReportCategory), "Report_Category" },
            { typeof(ReportType), "Report_Type" },
            { typeof(RoundingMethod), "Rounding_Method" },
            { typeof(ScheduledBenefitStatus), "Scheduled_Benefit_Status" },
            { typeof(ScheduledPhoneCallStatus), "Scheduled_Phone_Call_Status" },
            { typeof(ScheduleItemType), "Schedule_Item_Type" },
            { typeof(SecurityGroup), "Security_Group" },
            { typeof(ServiceChargeType), "Service_Charge_Type" },
            { typeof(SheetEntryType), "Sheet_Entry_Type" },
            { typeof(SqlErrorMessage), "Sql_Error_Message" },
            { typeof(StaffAssignmentMethod), "Staff_Assignment_Method" },
            { typeof(StaffGroupingType), "Staff_Grouping_Type" },
            { typeof(StaffLocatorStatus), "Staff_Locator_Status" },
            { typeof(StaffStatus), "Staff_Status" },
            { typeof(SubmittalStatus), "Submittal_Status" },
            { typeof(TargetDateMethod), "Target_Date_Method" },
            { typeof(TaxingAuthorityType), "Taxing_Authority_Type" },
            { typeof(TimeStyle), "Time_Style" },
            { typeof(TrackingDescription), "Tracking_Description" },
            { typeof(UserPreferenceDefaultEntryDate), "User_Preference_Default_Entry_Date" },
            { typeof(UserPreferenceDefaultInvoiceDate), "User_Preference_Default_Invoice_Date" },
            { typeof(UserPreferenceDefaultSheetDate), "User_Preference_Default_Sheet_Date" },
            { typeof(UserPreferenceDefaultWipDate), "User_Preference_Default_Wip_Date" },
            { typeof(UserSessionStatus), "User_Session_Status" },
        };

        /// <summary>
        /// Static field initializers run in declaration order, so this must stay below
        /// _enumToTableNameMap. If it were moved above, Populate would receive null and the foreach
        /// would throw during type initialization.
        /// </summary>
        private static readonly Dictionary<string, Type> _tableNameToEnumMap = Populate(_enumToTableNameMap);

        /// <summary>
        /// Returns the table name registered for the exact enumeration type given. For example,
        /// typeof(Priority) yields "Priority". Any type that is not a key, including a non-enum
        /// type, yields null.
        /// </summary>
        public static string TableNameForEnum(Type enumType)
        {
            // The null check comes first because Dictionary.TryGetValue throws
            // ArgumentNullException on a null key. The && short-circuits so null input returns
            // null instead.
            return enumType != null && _enumToTableNameMap.TryGetValue(enumType, out string tableName)
                ? tableName
                : null;
        }
        /// <summary>
        /// Reverse of TableNameForEnum. A name returned by that method always maps back to the same
        /// type here, because every forward pair is copied into the reverse map.
        /// </summary>
        public static Type EnumForTableName(string tableName)
        {
            // The name is upper-cased before the lookup to match how the keys were stored. For
            // example, "activity_class" becomes "ACTIVITY_CLASS" and finds typeof(ActivityClass).
            // Checking for null first also keeps ToUpperInvariant from being called on null.
            return tableName != null && _tableNameToEnumMap.TryGetValue(tableName.ToUpperInvariant(), out Type retVal)
                ? retVal
                : null;
        }

        #endregion
    }
}
