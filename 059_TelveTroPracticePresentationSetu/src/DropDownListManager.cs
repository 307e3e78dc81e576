/*
 * Supplies the application-specific half of a drop-down list manager: which lists exist, where
 * their rows come from, which columns they show and who may edit them on the fly. A static table
 * maps each DefinedLists value to a table name and key column and is registered with the base
 * class when the type is first used. For a given table, ConfigureDropDownUsingAppSchema sets
 * display and value members and edit rights and stores the table name in the control's Tag.
 * FinishConfigureDropDownUsingAppSchema binds the data source, and InitializeLayoutUsingAppSchema
 * reads that Tag back to pick visible columns and add row filters, so it depends on the configure
 * step having run first. Tables known to EnumCache are served from cached enumeration data and
 * entity schema; every other table is loaded, cached and reloaded through ListFacade.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Schema;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Holds no per-instance state: the list table is static and built in the static constructor,
    /// and the single instance is created through InitializeInstance because the constructor is
    /// private. The remaining members are overrides that the base class's configuration flow
    /// reaches with a table name, so each one has to recognise the same set of table-name strings.
    /// </summary>
    public class DropDownListManager : DropDownListManagerBase
    {
        /// <summary>
        /// Names every list this manager can configure. The first seven members are built into
        /// OurDefinedList with no table or key, while the rest name a database table there.
        /// InvoiceFormats and ReportDefinition both point at the Report_Definition table, and
        /// InvoiceType points at Ledger_Entry_Subtype, so code that needs to tell such lists apart
        /// must compare the enum value, not the table name.
        /// </summary>
        public enum DefinedLists
        {
            None,
            CALCULATORDROPDOWN,
            CALCULATORDROPDOWNDOLLAR,
            CALCULATORDROPDOWNHOURS,
            CALCULATORDROPDOWNPERCENT,
            CALCULATORDROPDOWNRATE,
            CALENDARDROPDOWN,
            ActivityAdministratorType,
            ActivityCategory,
            ActivityClass,
            ActivityMethod,
            ActivityStatus,
            BankAccount,
            BenefitEntryType,
            BillingRateType,
            BudgetGeneration,
            ClientClass,
            ClientStatus,
            ContactAddressType,
            ContactPhoneType,
            ContactType,
            CustomFieldType,
            CustomGrouping,
            Department,
            EngagementStatus,
            EngagementTemplate,
            EngagementType,
            Entity,
            Filter,
            InteractionSubtype,
            InvoiceFormats,
            LedgerEntryType,
            LostReason,
            LostTo,
            PortalUserType,
            Priority,
            BEProjectTemplate,
            RecurringBill,
            RecurringBillMethod,
            ReferralSource,
            ReportDefinition,
            ScheduledBenefitStatus,
            SecurityGroup,
            ServiceCharge,
            StaffBillingRate,
            StaffLevel,
            StaffLocatorStatus,
            StaffStatus,
            StandardText,
            TargetDateMethod,
            TaxArea,
            TaxingAuthority,
            TaxingAuthorityType,
            TrackingDescription,
            WonReason,
            InvoiceType,
        }

        /// <summary>
        /// Filled once by the static constructor and then read by HaveDefinedList and handed to the
        /// base class; it is a public mutable field, so replacing it after type initialization does
        /// not re-register anything with the base.
        /// </summary>
        public static ListDefinition[] OurDefinedList;

        /// <summary>
        /// Runs once, before the first use of the type, so the table is registered before
        /// InitializeInstance or any override can run. OurDefinedList has to be assigned before the
        /// loop below, because HaveDefinedList reads it.
        /// </summary>
        static DropDownListManager()
        {
            // Entries are not in enum order (ActivityClass comes before ActivityCategory,
            // ClientStatus after CustomGrouping); lookups here go by enum value, so position does
            // not matter. The Filter and report-definition entries give their key columns as
            // literal strings instead of entity constants, and the last entry ties InvoiceType to
            // the Ledger_Entry_Subtype table.
            OurDefinedList = new ListDefinition[]
                {
                    new ListDefinition(DefinedLists.None),
                    new ListDefinition(DefinedLists.CALCULATORDROPDOWN),
                    new ListDefinition(DefinedLists.CALCULATORDROPDOWNDOLLAR),
                    new ListDefinition(DefinedLists.CALCULATORDROPDOWNHOURS),
                    new ListDefinition(DefinedLists.CALCULATORDROPDOWNPERCENT),
                    new ListDefinition(DefinedLists.CALCULATORDROPDOWNRATE),
                    new ListDefinition(DefinedLists.CALENDARDROPDOWN),
                    new ListDefinition(DefinedLists.ActivityAdministratorType, "Administrative_Activity_Type",
                                       AdministrativeActivityTypeEntity.AdministrativeActivityTypeKey),
                    new ListDefinition(DefinedLists.ActivityClass, "Activity_Class", ActivityClassEntity.ActivityClassKey),
                    new ListDefinition(DefinedLists.ActivityMethod, "Activity_Method",
                                       ActivityMethodEntity.ActivityMethodKey),
                    new ListDefinition(DefinedLists.ActivityStatus, "Activity_Status",
                                       ActivityStatusEntity.ActivityStatusKey),
                    new ListDefinition(DefinedLists.ActivityCategory, "Activity_Category",
                                       ActivityCategoryEntity.ActivityCategoryKey),
                    new ListDefinition(DefinedLists.BankAccount, "Bank_Account", BankAccountEntity.BankAccountKey),
                    new ListDefinition(DefinedLists.BenefitEntryType, "Benefit_Entry_Type",
                                       BenefitEntryTypeEntity.BenefitEntryTypeKey),
                    new ListDefinition(DefinedLists.BillingRateType, "Billing_Rate_Type",
                                       BillingRateTypeEntity.BillingRateTypeKey),
                    new ListDefinition(DefinedLists.BudgetGeneration, "Budget_Generation",
                                       BudgetGenerationEntity.BudgetGenerationKey),
                    new ListDefinition(DefinedLists.ClientClass, "Client_Class", ClientClassEntity.ClientClassKey),
                    new ListDefinition(DefinedLists.ContactAddressType, "Contact_Address_Type",
                                       ContactAddressTypeEntity.ContactAddressTypeKey),
                    new ListDefinition(DefinedLists.ContactPhoneType, "Contact_Phone_Type",
                                       ContactPhoneTypeEntity.ContactPhoneTypeKey),
                    new ListDefinition(DefinedLists.ContactType, "Contact_Type", ContactTypeEntity.ContactTypeKey),
                    new ListDefinition(DefinedLists.CustomFieldType, "Custom_Field_Type",
                                       CustomFieldTypeEntity.CustomFieldTypeKey),
                    new ListDefinition(DefinedLists.CustomGrouping, "Custom_Grouping",
                                       CustomGroupingEntity.CustomGroupingKey),
                    new ListDefinition(DefinedLists.ClientStatus, "Client_Status", ClientStatusEntity.ClientStatusKey),
                    new ListDefinition(DefinedLists.Department, "Department", DepartmentEntity.DepartmentKey),
                    new ListDefinition(DefinedLists.EngagementStatus, "Engagement_Status",
                                       EngagementStatusEntity.EngagementStatusKey),
                    new ListDefinition(DefinedLists.EngagementTemplate, "Engagement_Template",
                                       EngagementTemplateEntity.EngagementTemplateKey),
                    new ListDefinition(DefinedLists.EngagementType, "Engagement_Type",
                                       EngagementTypeEntity.EngagementTypeKey),
                    new ListDefinition(DefinedLists.Entity, "Entity", EntityEntity.EntityKey),
                    new ListDefinition(DefinedLists.Filter, "Filter", "filter_KEY"),
                    new ListDefinition(DefinedLists.InteractionSubtype, "Interaction_Subtype",
                                       InteractionSubtypeEntity.InteractionSubtypeKey),
                    new ListDefinition(DefinedLists.InvoiceFormats, "Report_Definition", "report_definition_KEY"),
                    new ListDefinition(DefinedLists.LedgerEntryType, "Ledger_Entry_Type",
                                       LedgerEntryTypeEntity.LedgerEntryTypeKey),
                    new ListDefinition(DefinedLists.LostReason, "Lost_Reason", LostReasonEntity.LostReasonKey),
                    new ListDefinition(DefinedLists.LostTo, "Lost_To", LostToEntity.LostToKey),
                    new ListDefinition(DefinedLists.PortalUserType, "Portal_User_Type",
                                       PortalUserTypeEntity.PortalUserTypeKey),
                    new ListDefinition(DefinedLists.Priority, "Priority", PriorityEntity.PriorityKey),
                    new ListDefinition(DefinedLists.BEProjectTemplate, "Project_Template",
                                       ProjectTemplateEntity.ProjectTemplateKey),
                    new ListDefinition(DefinedLists.RecurringBill, "Recurring_Bill", RecurringBillEntity.RecurringBillKey),
                    new ListDefinition(DefinedLists.RecurringBillMethod, "Recurring_Bill_Method",
                                       RecurringBillMethodEntity.RecurringBillMethodKey),
                    new ListDefinition(DefinedLists.ReferralSource, "Referral_Source",
                                       ReferralSourceEntity.ReferralSourceKey),
                    new ListDefinition(DefinedLists.ReportDefinition, "Report_Definition", "report_definition_KEY"),
                    new ListDefinition(DefinedLists.ScheduledBenefitStatus, "Scheduled_Benefit_Status",
                                       ScheduledBenefitStatusEntity.ScheduledBenefitStatusKey),
                    new ListDefinition(DefinedLists.SecurityGroup, "Security_Group", SecurityGroupEntity.SecurityGroupKey),
                    new ListDefinition(DefinedLists.ServiceCharge, "Service_Charge", ServiceChargeEntity.ServiceChargeKey),
                    new ListDefinition(DefinedLists.StaffBillingRate, "Staff_Billing_Rate", StaffBillingRateEntity.StaffBillingRateKey),
                    new ListDefinition(DefinedLists.StaffLevel, "Staff_Level", StaffLevelEntity.StaffLevelKey),
                    new ListDefinition(DefinedLists.StaffLocatorStatus, "Staff_Locator_Status", StaffLocatorStatusEntity.StaffLocatorStatusKey),
                    new ListDefinition(DefinedLists.StaffStatus, "Staff_Status", StaffStatusEntity.StaffStatusKey),
                    new ListDefinition(DefinedLists.StandardText, "Standard_Text", StandardTextEntity.StandardTextKey),
                    new ListDefinition(DefinedLists.TargetDateMethod, "Target_Date_Method", TargetDateMethodEntity.TargetDateMethodKey),
                    new ListDefinition(DefinedLists.TaxArea, "Tax_Area", TaxAreaEntity.TaxAreaKey),
                    new ListDefinition(DefinedLists.TaxingAuthority, "Taxing_Authority", TaxingAuthorityEntity.TaxingAuthorityKey),
                    new ListDefinition(DefinedLists.TaxingAuthorityType, "Taxing_Authority_Type", TaxingAuthorityTypeEntity.TaxingAuthorityTypeKey),
                    new ListDefinition(DefinedLists.TrackingDescription, "Tracking_Description", TrackingDescriptionEntity.TrackingDescriptionKey),
                    new ListDefinition(DefinedLists.WonReason, "Won_Reason", WonReasonEntity.WonReasonKey),
                    new ListDefinition(DefinedLists.InvoiceType, "Ledger_Entry_Subtype", LedgerEntrySubtypeEntity.LedgerEntrySubtypeKey)

                };

            // Walks every member of DefinedLists and collects those that have no entry in
            // OurDefinedList, using the linear scan below for each one.
            List<Enum> values = new List<Enum>();
            foreach (Enum e in Enum.GetValues(typeof(DefinedLists)))
            {
                // HaveDefinedList matches by integer value, so an entry counts no matter where it
                // sits in the array.
                if (!HaveDefinedList(e))
                {
                    values.Add(e);
                }
            }
            // Hands the finished table to the base class; this happens after the array is fully
            // built, so the base never sees a partial list.
            AddListDefinitions(OurDefinedList);
        }

        /// <summary>
        /// Reports whether any entry in OurDefinedList carries the given enum value, scanning the
        /// whole array and returning true at the first match or false after the last entry. Both
        /// sides go through Convert.ToInt32 because the argument arrives as a boxed Enum. For
        /// example, ActivityCategory is the ninth member and has value 8, but it sits after
        /// ActivityStatus in the array; the scan reaches it there and returns true.
        /// </summary>
        private static bool HaveDefinedList(Enum value)
        {
            foreach (ListDefinition definedListInfo in OurDefinedList)
            {
                // Compares underlying integer values with the invariant culture, which also keeps
                // Convert from applying any culture-specific formatting to the enum.
                if (Convert.ToInt32(value, CultureInfo.InvariantCulture) ==
                    Convert.ToInt32(definedListInfo.DefinedList, CultureInfo.InvariantCulture))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The private constructor makes this the only way to create the manager; calling it again
        /// replaces the base-class Instance with a fresh object, which is harmless because the
        /// object holds no state of its own.
        /// </summary>
        public static void InitializeInstance()
        {
            Instance = new DropDownListManager();
        }

        /// <summary>
        /// Private so that instances come only from InitializeInstance; there is nothing to
        /// initialize because all list data is static.
        /// </summary>
        private DropDownListManager()
        {
        }

        /// <summary>
        /// Binds the drop-down to its rows by one of three routes. The InvoiceFormats list is
        /// fetched straight from the current data service with a report_type_KEY filter and returns
        /// early, so it bypasses the ListFacade cache and ignores forceRefresh. A table that
        /// EnumCache recognises gets a DataView over the cached enumeration rows. Any other table
        /// is loaded through ListFacade, reloading when forceRefresh is true, and the drop-down
        /// gets a DataView over the table that LoadList names.
        /// </summary>
        protected override void FinishConfigureDropDownUsingAppSchema(CommonDropDownList dropDownList, bool forceRefresh, string listTable, Enum definedList, ListDefinition ti)
        {
            // Restricts Report_Definition rows to those whose report type is Categories; the
            // InitializeLayout handler added for this list applies the same condition again on the
            // grid side.
            var reportDefinitionFilter = NameValuePair.Build("report_type_KEY", ReportType.Categories);
            // The ReportDefinition list uses the same table but does not match here, so it takes
            // the cached ListFacade route below.
            if (definedList.Equals(DefinedLists.InvoiceFormats))
            {
                dropDownList.DataSource = ServiceManager.CurrentDataService.Get("Report_Definition",null,reportDefinitionFilter);
                return;
            }

            // A non-null type means the table is an enumeration held in EnumCache rather than a
            // list loaded on demand.
            Type type = EnumCache.GetEnumType(listTable);
            if (type != null)
            {
                dropDownList.DataSource = new DataView(EnumCache.GetEnumDataSource(listTable, type));
            }
            else
            {
                // Uses the name returned by LoadList, not listTable, as the key into Tables.
                var newListName = ListFacade.Instance.LoadList(listTable, forceRefresh); 
                dropDownList.DataSource = new DataView(ListFacade.Instance.Tables[newListName]);
            }
        }

        /// <summary>
        /// Reverses the only schema-dependent subscription made in ConfigureDropDownUsingAppSchema,
        /// so a drop-down that is reconfigured does not keep adding the InvoiceFormats category
        /// filters on every layout pass.
        /// </summary>
        protected override void RemoveEventSubscriptionsDependentOnAppSchema(CommonDropDownList dropDownList)
        {
            dropDownList.InitializeLayout -= dropDownList_InitializeLayoutForInvoiceFormats;
        }

        /// <summary>
        /// Sets up one drop-down for a table. Enumeration tables go through ConfigureEnum, and the
        /// rest are matched by name. Any table that is neither enum-backed nor named in the switch
        /// throws ArgumentException. That includes tables such as Client_Class or Priority from
        /// OurDefinedList if EnumCache does not know them, so adding a list means adding a case
        /// here or an EnumCache type.
        /// </summary>
        protected override void ConfigureDropDownUsingAppSchema(CommonDropDownList dropDownList, string listTable, string subListTable, Enum definedList)
        {
            // Every branch that sets RequireValidEntry sets it to true, so typed text must match
            // an existing row.
            const bool isLookupList = true;
            Type type = EnumCache.GetEnumType(listTable);
            if (type != null)
            {
                ConfigureEnum(dropDownList, listTable);
            }
            else
            {
                switch (listTable)
                {
                    // Filter gets no on-the-fly strings and leaves the add, edit and delete flags
                    // as they were; only the popup menu is switched off.
                    case "Filter":
                        dropDownList.DisplayMember = "description";
                        dropDownList.ValueMember = "filter_KEY";
                        dropDownList.RequireValidEntry = isLookupList;
                        dropDownList.AllowPopupMenu = false;
                        dropDownList.MaxLength = FilterEntity.DescriptionColumnDescriptor.Precision;
                        break;
                    // Serves both InvoiceFormats and ReportDefinition, which share this table;
                    // only InvoiceFormats gets the category filtering, through the
                    // InitializeLayout handler.
                    case "Report_Definition":
                        // The length limit comes from the description column's declared precision,
                        // so typed text cannot exceed what the column stores.
                        ConfigureSimpleNonAOF(dropDownList, "description", "report_definition_KEY", ReportDefinitionEntity.DescriptionColumnDescriptor.Precision);
                        if (definedList.Equals(DefinedLists.InvoiceFormats))
                        {
                            dropDownList.InitializeLayout += dropDownList_InitializeLayoutForInvoiceFormats;
                        }
                        break;
                    // Shows the billable rate rather than a description, and uses the overload
                    // with no length limit.
                    case "Staff_Billing_Rate":
                        ConfigureSimpleNonAOF(dropDownList, StaffBillingRateEntity.BillableRate, StaffBillingRateEntity.StaffBillingRateKey);
                        break;
                    // The only named case besides Filter with no on-the-fly strings; it switches
                    // add, edit and delete off for every user.
                    case "Staff_Locator_Status":
                        dropDownList.DisplayMember = StaffLocatorStatusEntity.Description;
                        dropDownList.ValueMember = StaffLocatorStatusEntity.StaffLocatorStatusKey;
                        dropDownList.MaxLength = StaffLocatorStatusEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        dropDownList.AllowAdd = false;
                        // Edit and delete copy AllowAdd so the three rights always agree; many of
                        // the cases below follow the same pattern.
                        dropDownList.AllowEdit = dropDownList.AllowAdd;
                        dropDownList.AllowDelete = dropDownList.AllowAdd;
                        break;
                    case "Recurring_Bill":
                        // The on-the-fly strings object gives the add and edit UI its wording for
                        // this list; each editable case below installs its own.
                        dropDownList.OnTheFlyStrings = new RecurringBillDescriptionOnTheFlyStrings();
                        dropDownList.DisplayMember = RecurringBillEntity.Description;
                        dropDownList.ValueMember = RecurringBillEntity.RecurringBillKey;
                        dropDownList.MaxLength = RecurringBillEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        // Add, edit and delete all hinge on the user holding the groupings-setup
                        // privilege at the moment the drop-down is configured; a privilege change
                        // later does not reach an already configured control.
                        dropDownList.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Groupings);
                        dropDownList.AllowEdit = dropDownList.AllowAdd;
                        dropDownList.AllowDelete = dropDownList.AllowAdd;
                        break;
                    case "Security_Group":
                        dropDownList.OnTheFlyStrings = new SecurityGroupOnTheFlyStrings();
                        dropDownList.DisplayMember = SecurityGroupEntity.Description;
                        dropDownList.ValueMember = SecurityGroupEntity.SecurityGroupKey;
                        dropDownList.MaxLength = SecurityGroupEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        dropDownList.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Security);
                        dropDownList.AllowEdit = dropDownList.AllowAdd;
                        dropDownList.AllowDelete = dropDownList.AllowAdd;
                        break;
                    case "Service_Charge":
                        dropDownList.OnTheFlyStrings = new ServiceChargeOnTheFlyStrings();
                        dropDownList.DisplayMember = ServiceChargeEntity.Description;
                        dropDownList.ValueMember = ServiceChargeEntity.ServiceChargeKey;
                        dropDownList.MaxLength = ServiceChargeEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        dropDownList.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_ServCharge);
                        dropDownList.AllowEdit = dropDownList.AllowAdd;
                        dropDownList.AllowDelete = dropDownList.AllowAdd;
                        break;
                    case "Tax_Area":
                        dropDownList.OnTheFlyStrings = new TaxAreaOnTheFlyStrings();
                        dropDownList.DisplayMember = TaxAreaEntity.Description;
                        dropDownList.ValueMember = TaxAreaEntity.TaxAreaKey;
                        dropDownList.MaxLength = TaxAreaEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        // Asks HasRole separately for each right, all with the same taxes
                        // privilege, instead of copying AllowAdd.
                        dropDownList.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Taxes);
                        dropDownList.AllowEdit = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Taxes);
                        dropDownList.AllowDelete = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Taxes);
                        break;
                    case "Activity_Category":
                        dropDownList.OnTheFlyStrings = new ActivityCategoryOnTheFlyStrings();
                        dropDownList.DisplayMember = ActivityCategoryEntity.Description;
                        dropDownList.ValueMember = ActivityCategoryEntity.ActivityCategoryKey;
                        dropDownList.MaxLength = ActivityCategoryEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        dropDownList.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Groupings);
                        dropDownList.AllowEdit = dropDownList.AllowAdd;
                        dropDownList.AllowDelete = dropDownList.AllowAdd;
                        break;
                    case "Bank_Account":
                        dropDownList.OnTheFlyStrings = new BankAccountOnTheFlyStrings();
                        dropDownList.DisplayMember = BankAccountEntity.Description;
                        dropDownList.ValueMember = BankAccountEntity.BankAccountKey;
                        dropDownList.MaxLength = BankAccountEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        dropDownList.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_BankAcc);
                        // Same three separate privilege checks as Tax_Area, here against the
                        // bank-account privilege.
                        dropDownList.AllowEdit = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_BankAcc);
                        dropDownList.AllowDelete = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_BankAcc);
                        break;
                    case "Billing_Rate_Type":
                        dropDownList.OnTheFlyStrings = new BillingRateTypeOnTheFlyStrings();
                        dropDownList.DisplayMember = BillingRateTypeEntity.Description;
                        dropDownList.ValueMember = BillingRateTypeEntity.BillingRateTypeKey;
                        dropDownList.MaxLength = BillingRateTypeEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        dropDownList.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_BillRates);
                        dropDownList.AllowEdit = dropDownList.AllowAdd;
                        dropDownList.AllowDelete = dropDownList.AllowAdd;
                        break;
                    case "Department":
                        dropDownList.OnTheFlyStrings = new DepartmentOnTheFlyStrings();
                        dropDownList.DisplayMember = DepartmentEntity.Description;
                        dropDownList.ValueMember = DepartmentEntity.DepartmentKey;
                        dropDownList.MaxLength = DepartmentEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        dropDownList.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Groupings);
                        dropDownList.AllowEdit = dropDownList.AllowAdd;
                        dropDownList.AllowDelete = dropDownList.AllowAdd;
                        break;
                    case "Engagement_Template":
                        dropDownList.OnTheFlyStrings = new EngagementTemplateOnTheFlyStrings();
                        dropDownList.DisplayMember = EngagementTemplateEntity.Description;
                        dropDownList.ValueMember = EngagementTemplateEntity.EngagementTemplateKey;
                        dropDownList.MaxLength = EngagementTemplateEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        dropDownList.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Templates_TempEngage);
                        dropDownList.AllowEdit = dropDownList.AllowAdd;
                        dropDownList.AllowDelete = dropDownList.AllowAdd;
                        break;
                    case "Engagement_Type":
                        dropDownList.OnTheFlyStrings = new EngagementTypeOnTheFlyStrings();
                        dropDownList.DisplayMember = EngagementTypeEntity.Description;
                        dropDownList.ValueMember = EngagementTypeEntity.EngagementTypeKey;
                        dropDownList.MaxLength = EngagementTypeEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        dropDownList.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Groupings);
                        dropDownList.AllowEdit = dropDownList.AllowAdd;
                        dropDownList.AllowDelete = dropDownList.AllowAdd;
                        break;
                    case "Entity":
                        dropDownList.OnTheFlyStrings = new EntityOnTheFlyStrings();
                        dropDownList.DisplayMember = EntityEntity.Description;
                        dropDownList.ValueMember = EntityEntity.EntityKey;
                        dropDownList.MaxLength = EntityEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        dropDownList.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Groupings);
                        dropDownList.AllowEdit = dropDownList.AllowAdd;
                        dropDownList.AllowDelete = dropDownList.AllowAdd;
                        break;
                    case "Lost_Reason":
                        dropDownList.OnTheFlyStrings = new LostReasonOnTheFlyStrings();
                        dropDownList.DisplayMember = LostReasonEntity.Description;
                        dropDownList.ValueMember = LostReasonEntity.LostReasonKey;
                        dropDownList.MaxLength = LostReasonEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        dropDownList.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Retention_LostReason);
                        dropDownList.AllowEdit = dropDownList.AllowAdd;
                        dropDownList.AllowDelete = dropDownList.AllowAdd;
                        break;
                    case "Lost_To":
                        dropDownList.OnTheFlyStrings = new LostToOnTheFlyStrings();
                        dropDownList.DisplayMember = LostToEntity.Description;
                        dropDownList.ValueMember = LostToEntity.LostToKey;
                        dropDownList.MaxLength = LostToEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        dropDownList.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Retention_LostTo);
                        dropDownList.AllowEdit = dropDownList.AllowAdd;
                        dropDownList.AllowDelete = dropDownList.AllowAdd;
                        break;
                    case "Project_Template":
                        dropDownList.OnTheFlyStrings = new ProjectTemplateOnTheFlyStrings();
                        dropDownList.DisplayMember = ProjectTemplateEntity.Description;
                        dropDownList.ValueMember = ProjectTemplateEntity.ProjectTemplateKey;
                        dropDownList.MaxLength = ProjectTemplateEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        dropDownList.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Templates_TempProj);
                        dropDownList.AllowEdit = dropDownList.AllowAdd;
                        dropDownList.AllowDelete = dropDownList.AllowAdd;
                        break;
                    case "Referral_Source":
                        dropDownList.OnTheFlyStrings = new ReferralSourceOnTheFlyStrings();
                        dropDownList.DisplayMember = ReferralSourceEntity.Description;
                        dropDownList.ValueMember = ReferralSourceEntity.ReferralSourceKey;
                        dropDownList.MaxLength = ReferralSourceEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        dropDownList.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Retention_Referral);
                        dropDownList.AllowEdit = dropDownList.AllowAdd;
                        dropDownList.AllowDelete = dropDownList.AllowAdd;
                        break;
                    case "Staff_Level":
                        dropDownList.OnTheFlyStrings = new StaffLevelOnTheFlyStrings();
                        dropDownList.DisplayMember = StaffLevelEntity.Description;
                        dropDownList.ValueMember = StaffLevelEntity.StaffLevelKey;
                        dropDownList.MaxLength = StaffLevelEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        dropDownList.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Groupings);
                        dropDownList.AllowEdit = dropDownList.AllowAdd;
                        dropDownList.AllowDelete = dropDownList.AllowAdd;
                        break;
                    case "Standard_Text":
                        dropDownList.OnTheFlyStrings = new StandardTextOnTheFlyStrings();
                        // Displays the standard-text identifier instead of a description, and
                        // limits input to that column's precision.
                        dropDownList.DisplayMember = StandardTextEntity.StandardTextId;
                        dropDownList.ValueMember = StandardTextEntity.StandardTextKey;
                        dropDownList.MaxLength = StandardTextEntity.StandardTextId.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        dropDownList.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_StdText);
                        dropDownList.AllowEdit = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_StdText);
                        dropDownList.AllowDelete = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_StdText);
                        break;
                    case "Taxing_Authority":
                        dropDownList.OnTheFlyStrings = new TaxingAuthorityOnTheFlyStrings();
                        dropDownList.DisplayMember = TaxingAuthorityEntity.Description;
                        dropDownList.ValueMember = TaxingAuthorityEntity.TaxingAuthorityKey;
                        dropDownList.MaxLength = TaxingAuthorityEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        dropDownList.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Taxes);
                        dropDownList.AllowEdit = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Taxes);
                        dropDownList.AllowDelete = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Taxes);
                        break;
                    case "Tracking_Description":
                        dropDownList.OnTheFlyStrings = new TrackingDescriptionOnTheFlyStrings();
                        dropDownList.DisplayMember = TrackingDescriptionEntity.Description;
                        dropDownList.ValueMember = TrackingDescriptionEntity.TrackingDescriptionKey;
                        dropDownList.MaxLength = TrackingDescriptionEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        dropDownList.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Tracking);
                        dropDownList.AllowEdit = dropDownList.AllowAdd;
                        dropDownList.AllowDelete = dropDownList.AllowAdd;
                        break;
                    case "Won_Reason":
                        dropDownList.OnTheFlyStrings = new WonReasonOnTheFlyStrings();
                        dropDownList.DisplayMember = WonReasonEntity.Description;
                        dropDownList.ValueMember = WonReasonEntity.WonReasonKey;
                        dropDownList.MaxLength = WonReasonEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        dropDownList.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Retention_WonReason);
                        dropDownList.AllowEdit = dropDownList.AllowAdd;
                        dropDownList.AllowDelete = dropDownList.AllowAdd;
                        break;
                    case "Custom_Grouping":
                        dropDownList.DisplayMember = CustomGroupingEntity.Description;
                        dropDownList.ValueMember = CustomGroupingEntity.CustomGroupingKey;
                        dropDownList.MaxLength = CustomGroupingEntity.Description.Precision;
                        dropDownList.RequireValidEntry = isLookupList;
                        // The only case that uses subListTable: whether this grouping can be
                        // edited on the fly depends on the sub-list it belongs to, and the same
                        // answer also controls the popup menu.
                        bool allowAdd = CustomGroupingSearchTextBox.AllowAddOnTheFly(subListTable);
                        dropDownList.AllowAdd = allowAdd;
                        dropDownList.AllowEdit = allowAdd;
                        dropDownList.AllowDelete = allowAdd;
                        dropDownList.AllowPopupMenu = allowAdd;
                        break;
                    default:
                        // Fails loudly, with the table name in the message, instead of leaving an
                        // unconfigured drop-down.
                        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The {0} list does not exist.", listTable), "listTable");
                }
            }
            // These three settings apply to both the enumeration path and every named case.
            dropDownList.AllowShrinkingList = false;
            // InitializeLayoutUsingAppSchema reads the table name back from Tag with ToString, so
            // it relies on this assignment having been made.
            dropDownList.Tag = listTable;
            dropDownList.FilterTypeListName = string.Empty;
        }

        /// <summary>
        /// Only a GroupingSetupControl is touched: it receives the entity as an EntityBase, or null
        /// when the entity is of another type, and any other on-the-fly control is left unchanged.
        /// </summary>
        protected override void ConfigureControlsEntity(IOnTheFlyControl onTheFlyControl, CommonDropDownList dropDownList,
                                                 Control setupScreen, IEntity entity, object itemValue)
        {
            var gscTypeLabel = onTheFlyControl as GroupingSetupControl;
            if (gscTypeLabel != null)
            {                
                gscTypeLabel.BusinessEntity = entity as EntityBase;
            }
        }

        /// <summary>
        /// Configures an enumeration table from its entity schema. The value member is the entity's
        /// primary key, the display member is the "description" column and the length limit is that
        /// column's precision. First throws if the entity has no column named "description", and
        /// GetEntity throws if the table has no entity at all.
        /// </summary>
        private static void ConfigureEnum(CommonDropDownList dropDownList, string listTable)
        {
            IEntity entity = GetEntity(ServiceManager.CurrentDataService, listTable);
            DataColumnDescriptor descriptionColumn = entity.ColumnDescriptors.First(columnDescriptor => columnDescriptor.ColumnName == "description");
            ConfigureSimpleNonAOF(dropDownList, "description", entity.PrimaryKeyName, descriptionColumn.Precision);

            // Referral_Type is the one enumeration switched to an editable combo style; every
            // other one keeps the style the base class gives it.
            if (listTable == "Referral_Type")
            {
                dropDownList.DropDownStyle = UltraComboStyle.DropDown;  // Allow free-form entry. No existing values to choose from.
            }
        }

        /// <summary>
        /// Wraps TryGetEntity so callers get an exception instead of a null entity. ConfigureEnum
        /// and InitializeEnum both depend on this, so an enumeration table with no matching entity
        /// fails when it is configured or laid out.
        /// </summary>
        private static IEntity GetEntity(IDataService dataService, string listTable)
        {
            IEntity enumerationEntity;
            if (!dataService.TryGetEntity(listTable, out enumerationEntity))
            {
                throw new InvalidOperationException("This enumeration does not have a matching entity");
            }
            return enumerationEntity;
        }

        /// <summary>
        /// Chooses the visible columns for an enumeration drop-down. When the entity has an
        /// identifier whose name ends in "_id", both that identifier and the description are shown;
        /// otherwise only the description is. The check ignores case, so an identifier ending in
        /// "_ID" also qualifies.
        /// </summary>
        private static void InitializeEnum(UltraGridBand band, string listTable)
        {
            IEntity entity = GetEntity(ServiceManager.CurrentDataService, listTable);
            if (entity.HasIdentifier && 
                entity.IdentifierName.EndsWith("_id", StringComparison.OrdinalIgnoreCase))
            {
                InitializeDropDown(band, entity.IdentifierName, "description");
            }
            else
            {
                InitializeDropDown(band,"description");
            }
        }

        /// <summary>
        /// Returns a new setup screen on each call, for use when a list is edited on the fly.
        /// Tables without a case, such as Filter, Report_Definition, Staff_Billing_Rate and the
        /// enumerations, get null. The screen class does not always follow the table name;
        /// Billing_Rate_Type opens StaffRateDescriptionSetupScreen, for example.
        /// </summary>
        protected override Control GetSetupScreen(string tableName, CommonDropDownList dropDownList)
        {
            switch (tableName)
            {
                case "Activity_Category":
                    return new ActivityCategorySetupScreen();
                case "Bank_Account":
                    return new BankAccountSetupScreen();
                case "Billing_Rate_Type":
                    return new StaffRateDescriptionSetupScreen();
                case "Custom_Grouping":

                    CustomFieldGroupingSetupScreen setupScreen = new CustomFieldGroupingSetupScreen();

                    // Passes the drop-down's current custom-field condition to the screen so it
                    // works on the same subset of groupings. This reads condition 0 of the
                    // CustomFieldKey column filter, so it assumes that at least one condition has
                    // already been set there.
                    setupScreen.ListFilterCondition =
                        dropDownList.DisplayLayout.Bands[0].ColumnFilters[CustomGroupingEntity.CustomFieldKey].
                            FilterConditions[0];
                    return setupScreen;

                case "Department":
                    return new StaffDepartmentSetupScreen();
                case "Engagement_Template":
                    return new EngagementTemplateScreen();
                case "Engagement_Type":
                    return new EngagementCategorySetupScreen();
                case "Entity":
                    return new ClientEntitySetupScreen();
                case "Lost_Reason":
                    return new ManageClients.LostReasonSetupScreen();
                case "Lost_To":
                    return new ManageClients.LostToSetupScreen();
                case "Project_Template":
                    return new ProjectTemplateSetupScreen();
                case "Recurring_Bill":
                    return new RecurringBillDescriptionSetupScreen();
                case "Referral_Source":
                    return new ManageClients.ReferralSourceSetupScreen();
                case "Security_Group":
                    return new SecurityGroupSetupScreen();
                case "Service_Charge":
                    return new ServiceChargesSetupScreen();
                case "Staff_Level":
                    return new StaffLevelSetupScreen();
                case "Staff_Locator_Status" :
                    return new StaffLocatorStatusSetupScreen();
                case "Standard_Text":
                    return new StandardTextSetupScreen();
                case "Tax_Area":
                    return new TaxAreaSetupScreen();
                case "Taxing_Authority":
                    return new TaxAuthoritySetupScreen();
                case "Tracking_Description":
                    return new TrackingDescriptionSetupScreen();
                case "Won_Reason":
                    return new ManageClients.WonReasonSetupScreen();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Static handler attached only for the InvoiceFormats list. It adds two conditions to the
        /// grid's first band: report type equal to Categories, and no parent report definition. The
        /// conditions are added alongside any that already exist.
        /// </summary>
        private static void dropDownList_InitializeLayoutForInvoiceFormats(object sender, InitializeLayoutEventArgs e)
        {
            e.Layout.Bands[0].ColumnFilters["report_type_KEY"].
                FilterConditions.Add(FilterComparisionOperator.Equals, (int)ReportType.Categories);
            // Do not allow nested report categories
            e.Layout.Bands[0].ColumnFilters["parent__report_definition_KEY"].
                FilterConditions.Add(FilterComparisionOperator.Equals, DBNull.Value);
        }

        /// <summary>
        /// Lays out the drop-down grid once the control raises InitializeLayout, using the table
        /// name stored in Tag. Enumeration tables get their columns from InitializeEnum, and
        /// Ledger_Entry_Subtype also gets row filters. The other tables each pick a display column,
        /// or an identifier and description pair, and Project_Template also adds tagged filters. A
        /// table that matches no branch is left with the base layout.
        /// </summary>
        protected override void InitializeLayoutUsingAppSchema(ref int activeStatusKey, CommonDropDownList dropDownList, InitializeLayoutEventArgs e, ref string statusColumnName)
        {
            string listTable = dropDownList.Tag.ToString();
            Type type = EnumCache.GetEnumType(listTable);
            if (type != null)
            {
                InitializeEnum(e.Layout.Bands[0], listTable);
                switch (listTable)
                {
                    // Reached through the InvoiceType list. Both column filters are cleared first,
                    // so laying the grid out again replaces the conditions rather than stacking
                    // duplicates. Rows must have ledger entry type 1, and the subtype filter
                    // excludes 15 to 18 in every case. It also excludes 2 when the firm does not
                    // number zero invoices separately, and 14 when the user lacks the proforma
                    // billing privilege.
                    case "Ledger_Entry_Subtype":
                        FilterConditionsCollection filterConditions1 = e.Layout.Bands[0].ColumnFilters[LedgerEntrySubtypeEntity.LedgerEntryTypeKey].FilterConditions;
                        filterConditions1.Clear();
                        filterConditions1.Add(FilterComparisionOperator.Equals, 1);
                        FilterConditionsCollection filterConditions2 = e.Layout.Bands[0].ColumnFilters[LedgerEntrySubtypeEntity.LedgerEntrySubtypeKey].FilterConditions;
                        filterConditions2.Clear();
                        if (!FirmSettings.Instance.SeparateZeroInvoiceNumbering)
                            filterConditions2.Add(FilterComparisionOperator.NotEquals, 2);
                        filterConditions2.Add(FilterComparisionOperator.NotEquals, 15);
                        filterConditions2.Add(FilterComparisionOperator.NotEquals, 16);
                        filterConditions2.Add(FilterComparisionOperator.NotEquals, 17);
                        filterConditions2.Add(FilterComparisionOperator.NotEquals, 18);
                        if (!ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Billing_Proforma))
                            filterConditions2.Add(FilterComparisionOperator.NotEquals, 14);
                        break;
                }
            }
            else if (listTable == "Filter")
            {
                // Filter and Report_Definition both show just the description column, matching the
                // display member set during configuration.
                InitializeDropDown(e.Layout.Bands[0], "description");
            }
            else if (listTable == "Report_Definition")
            {
                InitializeDropDown(e.Layout.Bands[0], "description");
            }
            else if (listTable == "Staff_Billing_Rate")
            {
                InitializeDropDown(e.Layout.Bands[0], StaffBillingRateEntity.BillableRate);
            }
            else if (listTable == "Staff_Locator_Status")
            {
                InitializeDropDown(e.Layout.Bands[0], StaffLocatorStatusEntity.Description);
            }
            else if (listTable == "Recurring_Bill")
            {
                InitializeDropDown(e.Layout.Bands[0], RecurringBillEntity.Description);
            }
            else if (listTable == "Security_Group")
            {
                // Uses the two-column overload but passes an empty first column name, unlike the
                // cases that pass an identifier column.
                InitializeDropDown(e.Layout.Bands[0],string.Empty, SecurityGroupEntity.Description);
            }
            else if (listTable == "Service_Charge")
            {
                InitializeDropDown(e.Layout.Bands[0], ServiceChargeEntity.Description);
            }
            else if (listTable == "Tax_Area")
            {
                InitializeDropDown(e.Layout.Bands[0], TaxAreaEntity.Description);
            }
            else if (listTable == "Activity_Category")
            {
                // This and the similar cases below show an identifier column beside the
                // description, while the single-column cases show only the display text.
                InitializeDropDown(e.Layout.Bands[0], ActivityCategoryEntity.ActivityCategoryId, ActivityCategoryEntity.Description);
            }
            else if (listTable == "Bank_Account")
            {
                InitializeDropDown(e.Layout.Bands[0], BankAccountEntity.BankAccountId, BankAccountEntity.Description);
            }
            else if (listTable == "Billing_Rate_Type")
            {
                InitializeDropDown(e.Layout.Bands[0], BillingRateTypeEntity.Description);
            }
            else if (listTable == "Custom_Grouping")
            {
                InitializeDropDown(e.Layout.Bands[0], CustomGroupingEntity.CustomGroupingId, CustomGroupingEntity.Description);
            }
            else if (listTable == "Department")
            {
                InitializeDropDown(e.Layout.Bands[0], DepartmentEntity.DepartmentId, DepartmentEntity.Description);
            }
            else if (listTable == "Engagement_Template")
            {
                InitializeDropDown(e.Layout.Bands[0], EngagementTemplateEntity.EngagementTemplateId, EngagementTemplateEntity.Description);
            }
            else if (listTable == "Engagement_Type")
            {
                InitializeDropDown(e.Layout.Bands[0], EngagementTypeEntity.EngagementTypeId, EngagementTypeEntity.Description);
            }
            else if (listTable == "Entity")
            {
                InitializeDropDown(e.Layout.Bands[0], EntityEntity.EntityId, EntityEntity.Description);
            }
            else if (listTable == "Lost_Reason")
            {
                InitializeDropDown(e.Layout.Bands[0], LostReasonEntity.Description);
            }
            else if (listTable == "Lost_To")
            {
                InitializeDropDown(e.Layout.Bands[0], LostToEntity.Description);
            }
            else if (listTable == "Project_Template")
            {
                // Besides choosing columns, adds two NotEquals conditions on the tracking
                // description key, for 998 and 999, without clearing earlier ones.
                InitializeDropDown(e.Layout.Bands[0], ProjectTemplateEntity.ProjectTemplateId, ProjectTemplateEntity.Description);

                // Initialize the necessary filters
                const string TRACKING_NOT_CANCELLED = "SYSTEM_NOTCANCELLED";
                const string TRACKING_NOT_COMPLETED = "SYSTEM_NOTCOMPLETED";

                ColumnFilter trackingDescriptionKeyFilter = e.Layout.Bands[0].ColumnFilters[ProjectTemplateEntity.TrackingDescriptionKey] ;
                // Each condition is tagged with a fixed string so the two can be picked out from
                // other conditions on the same column.
                FilterCondition  fc1 = trackingDescriptionKeyFilter.FilterConditions.Add(FilterComparisionOperator.NotEquals, 998);
                fc1.Tag = TRACKING_NOT_CANCELLED;

                FilterCondition fc2 = trackingDescriptionKeyFilter.FilterConditions.Add(FilterComparisionOperator.NotEquals, 999);
                fc2.Tag = TRACKING_NOT_COMPLETED;
            }
            else if (listTable == "Referral_Source")
            {
                InitializeDropDown(e.Layout.Bands[0], ReferralSourceEntity.Description);
            }
            else if (listTable == "Staff_Level")
            {
                InitializeDropDown(e.Layout.Bands[0], StaffLevelEntity.StaffLevelId, StaffLevelEntity.Description);
            }
            else if (listTable == "Standard_Text")
            {
                InitializeDropDown(e.Layout.Bands[0], StandardTextEntity.StandardTextId);
            }
            else if (listTable == "Taxing_Authority")
            {
                InitializeDropDown(e.Layout.Bands[0], TaxingAuthorityEntity.Description);
            }
            else if (listTable == "Tracking_Description")
            {
                InitializeDropDown(e.Layout.Bands[0], TrackingDescriptionEntity.Description);
            }
            else if (listTable == "Won_Reason")
            {
                InitializeDropDown(e.Layout.Bands[0], WonReasonEntity.Description);
            }
        }

        /// <summary>
        /// Forces a reload only for ListFacade-backed lists; enumeration tables are served from
        /// EnumCache and are left as they are.
        /// </summary>
        public override void RefreshData(string listTable)
        {
            if (EnumCache.GetEnumType(listTable) == null)
                ListFacade.Instance.LoadList(listTable, true);
        }

        /// <summary>
        /// Reloads a ListFacade-backed table before the base method runs, so a row just added or
        /// edited on the fly is already in the cached table when the base updates the drop-down's
        /// value.
        /// </summary>
        public override void UpdateCurrentValue(CommonDropDownList dropDownList, string tableName,
                                                string identifierName, string newItem, object currentValue)
        {
            if (EnumCache.GetEnumType(tableName) == null)
                ListFacade.Instance.LoadList(tableName, true);
            base.UpdateCurrentValue(dropDownList, tableName, identifierName, newItem, currentValue);
        }

        /// <summary>
        /// Same reload-then-delegate order as the five-argument overload, for callers that only
        /// pass the table name.
        /// </summary>
        public override void UpdateCurrentValue(CommonDropDownList dropDownList, string tableName)
        {
            if (EnumCache.GetEnumType(tableName) == null)
                ListFacade.Instance.LoadList(tableName, true);
            base.UpdateCurrentValue(dropDownList, tableName);
        }
    }
}
