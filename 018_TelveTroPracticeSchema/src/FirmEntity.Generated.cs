/*
 * Describes the Firm table to the data layer through one shared FirmEntity object. It gives the
 * table and key names, each column's SQL Server type and settings, and the table's links to
 * Office, Report_Definition and Service_Charge. Callers reach the object through Instance and read
 * the properties that override EntityBase. AddRelations is the only method, and it passes a
 * DataSet it is given on to DataSetTools.AddRelation. Column names are kept as constants but
 * written again as literals inside the descriptors, so the two must change together. Most
 * descriptors are static readonly fields, three are built lazily, and ColumnDescriptors gathers
 * them all into one cached collection.
 */
namespace TelveTro.PracticeSchema
{
    using JetBrains.Annotations;

    using System;
    using System.Data;
    using System.Diagnostics;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Glossary;


    using TelveTro.PracticeSchema.Resources;
    using TelveTro.PracticeSchema.Enumerations;
    using TelveTro.Common.Model;

    /// <summary>
    /// CLSCompliant(false) exempts this type from CLS-compliance checks when the assembly declares
    /// itself compliant.
    /// </summary>
    [CLSCompliant(false)]
    public class FirmEntity : EntityBase
    {
        #region Construction

        /// <summary>
        /// Created once during type initialization, before any static field declared further down
        /// in the class, because static initializers run in the order they are written.
        /// </summary>
        private static readonly FirmEntity instance = new FirmEntity();

        /// <summary>
        /// The private constructor makes this the only way to get a FirmEntity from outside, so
        /// every caller works with this one object.
        /// </summary>
        public static FirmEntity Instance
        {
            // Makes the debugger step over this one-line getter instead of stepping into it.
            [DebuggerStepThrough]
            get { return instance; }
        }

        /// <summary>
        /// Private and empty, so no other instance can be made. It runs while the descriptor fields
        /// further down are still null, so it must not read ColumnDescriptors or any of those
        /// fields.
        /// </summary>
        private FirmEntity()
        {
        }

        #endregion

        #region DataSet Construction

        /// <summary>
        /// Adds four relations to the dataset, one for each Firm column that refers to another
        /// table. Each call passes the dataset, the other table's name and its key column, then
        /// this table's name and the Firm column that points at it.
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            // The Office key column comes from OfficeEntity's constant, so a rename there reaches
            // this call without editing this file.
            DataSetTools.AddRelation(
                ds, "Office", OfficeEntity.OfficeKey, _TableName, OfficeKey);
            // Report_Definition is linked twice, with the same parent column written as a literal.
            // This call uses invoice__report_definition_KEY and the next one uses
            // statement__report_definition_KEY.
            DataSetTools.AddRelation(
                ds, "Report_Definition", "report_definition_KEY", _TableName, InvoiceReportDefinitionKey);
            DataSetTools.AddRelation(
                ds, "Report_Definition", "report_definition_KEY", _TableName, StatementReportDefinitionKey);
            // Takes the Service_Charge key column from ServiceChargeEntity, as the Office call
            // does.
            DataSetTools.AddRelation(
                ds, "Service_Charge", ServiceChargeEntity.ServiceChargeKey, _TableName, ServiceChargeKey);
        }

        #endregion

        #region Explicit Implementations

        /// <summary>
        /// Returns the same "Firm" constant that AddRelations passes as this table's name.
        /// </summary>
        public override string TableName
        {
            get { return _TableName; }
        }

        /// <summary>
        /// Names firm_KEY as the primary key. FirmKeyColumnDescriptor gives that column its Int
        /// type.
        /// </summary>
        public override string PrimaryKeyName
        {
            get { return FirmKey; }
        }

        /// <summary>
        /// Builds a new collection and array on every read instead of caching them, so each caller
        /// gets a fresh object. The array has a single entry, for Office.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                return new RelatedTableEntryCollection(new []
                {
                    new RelatedTableEntry("Office", OfficeKey, _TableName, OfficeKey)
                });
            }
        }

        #endregion

        #region Column Descriptors

        /// <summary>
        /// Lazy cache for the descriptor below. It stays null until the property is first read and
        /// then holds that same object.
        /// </summary>
        private static DataColumnDescriptor _EnableCreditCardProcessing;

        /// <summary>
        /// The first read builds the descriptor and stores it in the static field, and every later
        /// read returns the stored object. Reading ColumnDescriptors triggers that first read,
        /// because its array lists this property.
        /// </summary>
        public static DataColumnDescriptor EnableCreditCardProcessingColumnDescriptor
        {
            get
            {
                if (_EnableCreditCardProcessing == null)
                {
                    // The literal "enable_credit_card_processing" equals the
                    // EnableCreditCardProcessing constant further down, and the two must stay the
                    // same.
                    _EnableCreditCardProcessing = new DataColumnDescriptor(
                        "enable_credit_card_processing",
                        SqlDbType.Bit,
                        1,
                        0,
                        true,
                        false,
                        true);
                }

                return _EnableCreditCardProcessing;
            }
        }


        private static DataColumnDescriptor _IndexEmail;

        /// <summary>
        /// Uses the same lazy pattern as the credit-card descriptor: built on the first read and
        /// kept in _IndexEmail after that.
        /// </summary>
        public static DataColumnDescriptor IndexEmailColumnDescriptor
        {
            get
            {
                if (_IndexEmail == null)
                {
                    // Passes false in the fifth argument where the credit-card descriptor passes
                    // true. The other arguments are the same.
                    _IndexEmail = new DataColumnDescriptor(
                        "index_email",
                        SqlDbType.Bit,
                        1,
                        0,
                        false,
                        false,
                        true);
                }

                return _IndexEmail;
            }
        }


        /// <summary>
        /// Lazy cache for the third of the three lazily built descriptors.
        /// </summary>
        private static DataColumnDescriptor _EnableAchProcessing;

        public static DataColumnDescriptor EnableAchProcessingColumnDescriptor
        {
            get
            {
                if (_EnableAchProcessing == null)
                {
                    // Unlike its two neighbours, this descriptor reads its name from the
                    // EnableAchProcessing constant, so its name always matches that constant.
                    _EnableAchProcessing = new DataColumnDescriptor(
                        EnableAchProcessing,
                        SqlDbType.Bit,
                        1,
                        0,
                        true,
                        false,
                        true);
                }

                return _EnableAchProcessing;
            }
        }

        #endregion

        #region Column Descriptors

        /// <summary>
        /// Static cache for the combined collection, shared by every reader and filled on the first
        /// read of ColumnDescriptors.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Builds the collection of all column descriptors once and returns the same object after
        /// that. The array mixes static readonly fields with the three lazy properties, whose
        /// getters run here and fill their own caches. The array takes the field values as they are
        /// when it is built. A first read before type initialization finishes, such as from the
        /// private constructor, would therefore see those fields still null.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // The entries follow the order of the column name constants.
                    // SeparateZeroInvoiceNumbering comes last and has no name constant.
                    _columnDescriptors = new DataColumnDescriptorCollection(new []
                    {
                        FirmKeyColumnDescriptor, UpdateStaffKeyColumnDescriptor, UpdateDateUtcColumnDescriptor, ZenlelixFirmIdColumnDescriptor, FirmAliasColumnDescriptor, SecurityEnabledColumnDescriptor, RememberLogonAllowedColumnDescriptor, OfficeKeyColumnDescriptor, Name1ColumnDescriptor, Name2ColumnDescriptor, FederalTinColumnDescriptor, DaysToDueDateColumnDescriptor, AssessServiceChargeColumnDescriptor, ServiceChargeKeyColumnDescriptor, RequireSheetApprovalColumnDescriptor, RequireBillingApprovalColumnDescriptor, RequireReceiptApprovalColumnDescriptor, PeriodBeginDateColumnDescriptor, PeriodEndDateColumnDescriptor, YearBeginDateColumnDescriptor, YearEndDateColumnDescriptor, AccountsReceivableDunning1ColumnDescriptor, AccountsReceivableDunning2ColumnDescriptor, AccountsReceivableDunning3ColumnDescriptor, AccountsReceivableDunning4ColumnDescriptor, AccountsReceivableDunning5ColumnDescriptor, AccountsReceivableTermsColumnDescriptor, ThisDataPathColumnDescriptor, InvoiceReportDefinitionKeyColumnDescriptor, StatementReportDefinitionKeyColumnDescriptor, EnableCreditCardProcessingColumnDescriptor, IndexEmailColumnDescriptor, InvoiceEmailSubjectColumnDescriptor, InvoiceEmailBodyColumnDescriptor, StatementEmailSubjectColumnDescriptor, StatementEmailBodyColumnDescriptor, GofileroomConfigurationColumnDescriptor, BenefitYearBeginDateColumnDescriptor, BenefitYearEndDateColumnDescriptor, OnlineBillPayEnabledColumnDescriptor, EnableAchProcessingColumnDescriptor, InvoiceReferenceNumberLayoutColumnDescriptor, CreatePortalsForNewClientsColumnDescriptor, CreatePortalsForNewProspectsColumnDescriptor, CreatePortalsForNewStaffColumnDescriptor, CreateFileCabinetFolderForNewClientsColumnDescriptor, FileCabinetDataLocationForNewClientsColumnDescriptor, RequireEntryProjectColumnDescriptor, RelieveNonBillableWipColumnDescriptor, PhoneNumberFormatColumnDescriptor, CurrencySymbolColumnDescriptor, CurrencyDecimalDigitsColumnDescriptor, DigitaIntegrationConfigColumnDescriptor, DigitaUsingContinuousSupplyColumnDescriptor, SeparateZeroInvoiceNumbering
                    });
                }

                return _columnDescriptors;
            }
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// Always true for Firm, whereas GLEntryExportAccountingMethodEntity always returns false.
        /// </summary>
        public override bool PersistChanges
        {
            get { return true; }
        }

        #endregion

        #region Partial Methods



        #endregion

        #region Column Names

        /// <summary>
        /// Used by TableName, AddRelations and RelatedTables. The leading underscore is needed
        /// because a constant cannot share its name with the TableName property.
        /// </summary>
        public const string _TableName = "Firm";

        /// <summary>
        /// Each column constant below must equal the name literal in its descriptor, because the
        /// descriptors do not read these constants. EnableAchProcessing is the one exception.
        /// </summary>
        public const string FirmKey = "firm_KEY";

        /// <summary>
        /// A double underscore appears wherever a prefix comes before another table's key name, as
        /// in invoice__report_definition_KEY.
        /// </summary>
        public const string UpdateStaffKey = "update__staff_KEY";

        public const string UpdateDateUtc = "update_date_utc";

        public const string ZenlelixFirmId = "ZENLELIX_firm_ID";

        public const string FirmAlias = "firm_alias";

        public const string SecurityEnabled = "security_enabled";

        public const string RememberLogonAllowed = "remember_logon_allowed";

        /// <summary>
        /// Also passed as the Firm column for the Office relation in AddRelations and
        /// RelatedTables.
        /// </summary>
        public const string OfficeKey = "office_KEY";

        public const string Name1 = "name_1";

        public const string Name2 = "name_2";

        public const string FederalTin = "federal_tin";

        public const string DaysToDueDate = "days_to_due_date";

        public const string AssessServiceCharge = "assess_service_charge";

        public const string ServiceChargeKey = "service_charge_KEY";

        public const string RequireSheetApproval = "require_sheet_approval";

        public const string RequireBillingApproval = "require_billing_approval";

        public const string RequireReceiptApproval = "require_receipt_approval";

        public const string PeriodBeginDate = "period_begin_date";

        public const string PeriodEndDate = "period_end_date";

        public const string YearBeginDate = "year_begin_date";

        public const string YearEndDate = "year_end_date";

        public const string AccountsReceivableDunning1 = "accounts_receivable_dunning_1";

        public const string AccountsReceivableDunning2 = "accounts_receivable_dunning_2";

        public const string AccountsReceivableDunning3 = "accounts_receivable_dunning_3";

        public const string AccountsReceivableDunning4 = "accounts_receivable_dunning_4";

        public const string AccountsReceivableDunning5 = "accounts_receivable_dunning_5";

        public const string AccountsReceivableTerms = "accounts_receivable_terms";

        public const string ThisDataPath = "this_data_path";

        /// <summary>
        /// Two Firm columns point at Report_Definition, which is why AddRelations calls for that
        /// table twice.
        /// </summary>
        public const string InvoiceReportDefinitionKey = "invoice__report_definition_KEY";

        public const string StatementReportDefinitionKey = "statement__report_definition_KEY";

        /// <summary>
        /// The lazy descriptor is built from a literal that must stay equal to this value.
        /// </summary>
        public const string EnableCreditCardProcessing = "enable_credit_card_processing";

        public const string IndexEmail = "index_email";

        public const string InvoiceEmailSubject = "invoice_email_subject";

        public const string InvoiceEmailBody = "invoice_email_body";

        public const string StatementEmailSubject = "statement_email_subject";

        public const string StatementEmailBody = "statement_email_body";

        public const string GofileroomConfiguration = "gofileroom_configuration";

        public const string BenefitYearBeginDate = "benefit_year_begin_date";

        public const string BenefitYearEndDate = "benefit_year_end_date";

        public const string OnlineBillPayEnabled = "online_bill_pay_enabled";

        /// <summary>
        /// The only constant that a descriptor reads, in EnableAchProcessingColumnDescriptor.
        /// </summary>
        public const string EnableAchProcessing = "enable_ach_processing";

        public const string InvoiceReferenceNumberLayout = "invoice_reference_number_layout";

        public const string CreatePortalsForNewClients = "create_portals_for_new_clients";

        public const string CreatePortalsForNewProspects = "create_portals_for_new_prospects";

        public const string CreatePortalsForNewStaff = "create_portals_for_new_staff";

        public const string CreateFileCabinetFolderForNewClients = "create_file_cabinet_folder_for_new_clients";

        public const string FileCabinetDataLocationForNewClients = "file_cabinet_data_location_for_new_clients";

        public const string RequireEntryProject = "require_entry_project";

        public const string RelieveNonBillableWip = "relieve_nonbillable_wip";

        public const string PhoneNumberFormat = "phone_number_format";

        public const string CurrencySymbol = "currency_symbol";

        public const string CurrencyDecimalDigits = "currency_decimal_digits";

        public const string DigitaIntegrationConfig = "digita_integration_config";

        public const string DigitaUsingContinuousSupply = "digita_using_continuous_supply";

        #endregion

        #region Column Descriptors

        /// <summary>
        /// Assigned during type initialization in the order written, after the singleton at the top
        /// of the class. The third and fourth arguments match the precision and scale SQL Server
        /// reports for each type, for example 10 and 0 for int. Key and date columns pass
        /// DBNull.Value in the fifth argument.
        /// </summary>
        public static readonly DataColumnDescriptor FirmKeyColumnDescriptor = new DataColumnDescriptor(
            "firm_KEY",
            SqlDbType.Int,
            10,
            0,
            DBNull.Value,
            false,
            true);

        /// <summary>
        /// Differs from firm_KEY only in the sixth argument, which is true here and false there.
        /// UpdateDateUtc and ServiceChargeKey also pass true in that argument.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKeyColumnDescriptor = new DataColumnDescriptor(
            "update__staff_KEY",
            SqlDbType.Int,
            10,
            0,
            DBNull.Value,
            true,
            true);

        /// <summary>
        /// Size 23 and scale 3 are the total digits and the fractional-second digits of SQL Server
        /// datetime.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateDateUtcColumnDescriptor = new DataColumnDescriptor(
            "update_date_utc",
            SqlDbType.DateTime,
            23,
            3,
            DBNull.Value,
            true,
            true);

        public static readonly DataColumnDescriptor ZenlelixFirmIdColumnDescriptor = new DataColumnDescriptor(
            "ZENLELIX_firm_ID",
            SqlDbType.Int,
            10,
            0,
            DBNull.Value,
            false,
            true);

        /// <summary>
        /// Text columns in this seven-argument form pass an empty string in the fifth argument,
        /// where key columns pass DBNull.Value. Here 50 is the length in characters.
        /// </summary>
        public static readonly DataColumnDescriptor FirmAliasColumnDescriptor = new DataColumnDescriptor(
            "firm_alias",
            SqlDbType.NVarChar,
            50,
            0,
            "",
            false,
            true);

        public static readonly DataColumnDescriptor SecurityEnabledColumnDescriptor = new DataColumnDescriptor(
            "security_enabled",
            SqlDbType.Bit,
            1,
            0,
            false,
            false,
            true);

        public static readonly DataColumnDescriptor RememberLogonAllowedColumnDescriptor = new DataColumnDescriptor(
            "remember_logon_allowed",
            SqlDbType.Bit,
            1,
            0,
            true,
            false,
            true);

        public static readonly DataColumnDescriptor OfficeKeyColumnDescriptor = new DataColumnDescriptor(
            "office_KEY",
            SqlDbType.Int,
            10,
            0,
            DBNull.Value,
            false,
            true);

        public static readonly DataColumnDescriptor Name1ColumnDescriptor = new DataColumnDescriptor(
            "name_1",
            SqlDbType.NVarChar,
            250,
            0,
            "",
            false,
            true);

        public static readonly DataColumnDescriptor Name2ColumnDescriptor = new DataColumnDescriptor(
            "name_2",
            SqlDbType.NVarChar,
            250,
            0,
            "",
            false,
            true);

        /// <summary>
        /// Declared as 11 characters long.
        /// </summary>
        public static readonly DataColumnDescriptor FederalTinColumnDescriptor = new DataColumnDescriptor(
            "federal_tin",
            SqlDbType.NVarChar,
            11,
            0,
            "",
            false,
            true);

        /// <summary>
        /// The only Int column that passes a number, 30, in the fifth argument. Every other Int
        /// column passes DBNull.Value there.
        /// </summary>
        public static readonly DataColumnDescriptor DaysToDueDateColumnDescriptor = new DataColumnDescriptor(
            "days_to_due_date",
            SqlDbType.Int,
            10,
            0,
            30,
            false,
            true);

        /// <summary>
        /// Bit columns pass a bool in the fifth argument: false here, and true for the three
        /// approval flags below.
        /// </summary>
        public static readonly DataColumnDescriptor AssessServiceChargeColumnDescriptor = new DataColumnDescriptor(
            "assess_service_charge",
            SqlDbType.Bit,
            1,
            0,
            false,
            false,
            true);

        public static readonly DataColumnDescriptor ServiceChargeKeyColumnDescriptor = new DataColumnDescriptor(
            "service_charge_KEY",
            SqlDbType.Int,
            10,
            0,
            DBNull.Value,
            true,
            true);

        public static readonly DataColumnDescriptor RequireSheetApprovalColumnDescriptor = new DataColumnDescriptor(
            "require_sheet_approval",
            SqlDbType.Bit,
            1,
            0,
            true,
            false,
            true);

        public static readonly DataColumnDescriptor RequireBillingApprovalColumnDescriptor = new DataColumnDescriptor(
            "require_billing_approval",
            SqlDbType.Bit,
            1,
            0,
            true,
            false,
            true);

        public static readonly DataColumnDescriptor RequireReceiptApprovalColumnDescriptor = new DataColumnDescriptor(
            "require_receipt_approval",
            SqlDbType.Bit,
            1,
            0,
            true,
            false,
            true);

        /// <summary>
        /// 16 is SQL Server's precision for smalldatetime. All four period and year dates pass
        /// DBNull.Value.
        /// </summary>
        public static readonly DataColumnDescriptor PeriodBeginDateColumnDescriptor = new DataColumnDescriptor(
            "period_begin_date",
            SqlDbType.SmallDateTime,
            16,
            0,
            DBNull.Value,
            false,
            true);

        public static readonly DataColumnDescriptor PeriodEndDateColumnDescriptor = new DataColumnDescriptor(
            "period_end_date",
            SqlDbType.SmallDateTime,
            16,
            0,
            DBNull.Value,
            false,
            true);

        public static readonly DataColumnDescriptor YearBeginDateColumnDescriptor = new DataColumnDescriptor(
            "year_begin_date",
            SqlDbType.SmallDateTime,
            16,
            0,
            DBNull.Value,
            false,
            true);

        public static readonly DataColumnDescriptor YearEndDateColumnDescriptor = new DataColumnDescriptor(
            "year_end_date",
            SqlDbType.SmallDateTime,
            16,
            0,
            DBNull.Value,
            false,
            true);

        /// <summary>
        /// A six-argument form starts here, with DataColumnDescriptorOptions.None in place of the
        /// two trailing bools. 1073741823 is 2^30 − 1, the character count SQL Server gives for
        /// nvarchar(max).
        /// </summary>
        public static readonly DataColumnDescriptor AccountsReceivableDunning1ColumnDescriptor = new DataColumnDescriptor(
            "accounts_receivable_dunning_1",
            SqlDbType.NVarChar,
            1073741823,
            0,
            "",
            DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor AccountsReceivableDunning2ColumnDescriptor = new DataColumnDescriptor(
            "accounts_receivable_dunning_2",
            SqlDbType.NVarChar,
            1073741823,
            0,
            "",
            DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor AccountsReceivableDunning3ColumnDescriptor = new DataColumnDescriptor(
            "accounts_receivable_dunning_3",
            SqlDbType.NVarChar,
            1073741823,
            0,
            "",
            DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor AccountsReceivableDunning4ColumnDescriptor = new DataColumnDescriptor(
            "accounts_receivable_dunning_4",
            SqlDbType.NVarChar,
            1073741823,
            0,
            "",
            DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor AccountsReceivableDunning5ColumnDescriptor = new DataColumnDescriptor(
            "accounts_receivable_dunning_5",
            SqlDbType.NVarChar,
            1073741823,
            0,
            "",
            DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor AccountsReceivableTermsColumnDescriptor = new DataColumnDescriptor(
            "accounts_receivable_terms",
            SqlDbType.NVarChar,
            1073741823,
            0,
            "",
            DataColumnDescriptorOptions.None);

        /// <summary>
        /// Declared as 260 characters long, unlike the nvarchar(max) text columns around it.
        /// </summary>
        public static readonly DataColumnDescriptor ThisDataPathColumnDescriptor = new DataColumnDescriptor(
            "this_data_path",
            SqlDbType.NVarChar,
            260,
            0,
            "",
            false,
            true);

        public static readonly DataColumnDescriptor InvoiceReportDefinitionKeyColumnDescriptor = new DataColumnDescriptor(
            "invoice__report_definition_KEY",
            SqlDbType.Int,
            10,
            0,
            DBNull.Value,
            false,
            true);

        public static readonly DataColumnDescriptor StatementReportDefinitionKeyColumnDescriptor = new DataColumnDescriptor(
            "statement__report_definition_KEY",
            SqlDbType.Int,
            10,
            0,
            DBNull.Value,
            false,
            true);

        /// <summary>
        /// Subjects are limited to 255 characters, while the matching bodies are nvarchar(max).
        /// </summary>
        public static readonly DataColumnDescriptor InvoiceEmailSubjectColumnDescriptor = new DataColumnDescriptor(
            "invoice_email_subject",
            SqlDbType.NVarChar,
            255,
            0,
            "",
            false,
            true);

        public static readonly DataColumnDescriptor InvoiceEmailBodyColumnDescriptor = new DataColumnDescriptor(
            "invoice_email_body",
            SqlDbType.NVarChar,
            1073741823,
            0,
            "",
            DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor StatementEmailSubjectColumnDescriptor = new DataColumnDescriptor(
            "statement_email_subject",
            SqlDbType.NVarChar,
            255,
            0,
            "",
            false,
            true);

        public static readonly DataColumnDescriptor StatementEmailBodyColumnDescriptor = new DataColumnDescriptor(
            "statement_email_body",
            SqlDbType.NVarChar,
            1073741823,
            0,
            "",
            DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor GofileroomConfigurationColumnDescriptor = new DataColumnDescriptor(
            "gofileroom_configuration",
            SqlDbType.NVarChar,
            1073741823,
            0,
            "",
            DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor BenefitYearBeginDateColumnDescriptor = new DataColumnDescriptor(
            "benefit_year_begin_date",
            SqlDbType.SmallDateTime,
            16,
            0,
            DBNull.Value,
            false,
            true);

        public static readonly DataColumnDescriptor BenefitYearEndDateColumnDescriptor = new DataColumnDescriptor(
            "benefit_year_end_date",
            SqlDbType.SmallDateTime,
            16,
            0,
            DBNull.Value,
            false,
            true);

        public static readonly DataColumnDescriptor OnlineBillPayEnabledColumnDescriptor = new DataColumnDescriptor(
            "online_bill_pay_enabled",
            SqlDbType.Bit,
            1,
            0,
            false,
            false,
            true);

        public static readonly DataColumnDescriptor InvoiceReferenceNumberLayoutColumnDescriptor = new DataColumnDescriptor(
            "invoice_reference_number_layout",
            SqlDbType.NVarChar,
            1073741823,
            0,
            "",
            DataColumnDescriptorOptions.None);

        /// <summary>
        /// A further form: null in the fifth argument, then false, then the options value. The
        /// three portal flags and the file-cabinet flag all use it.
        /// </summary>
        public static readonly DataColumnDescriptor CreatePortalsForNewClientsColumnDescriptor = new DataColumnDescriptor(
            "create_portals_for_new_clients",
            SqlDbType.Bit,
            1,
            0, null,
            false, DataColumnDescriptorOptions.None);

        /// <summary>
        /// Declared between the portal flags but listed after them in ColumnDescriptors.
        /// Declaration order here affects only the order of initialization.
        /// </summary>
        public static readonly DataColumnDescriptor CreateFileCabinetFolderForNewClientsColumnDescriptor = new DataColumnDescriptor(
            "create_file_cabinet_folder_for_new_clients",
            SqlDbType.Bit,
            1,
            0, null,
            false, DataColumnDescriptorOptions.None);

        /// <summary>
        /// Declared as 2048 characters long, in the seven-argument form.
        /// </summary>
        public static readonly DataColumnDescriptor FileCabinetDataLocationForNewClientsColumnDescriptor = new DataColumnDescriptor(
            "file_cabinet_data_location_for_new_clients",
            SqlDbType.NVarChar,
            2048,
            0,
            "",
            false,
            true);

        public static readonly DataColumnDescriptor CreatePortalsForNewProspectsColumnDescriptor = new DataColumnDescriptor(
            "create_portals_for_new_prospects",
            SqlDbType.Bit,
            1,
            0, null,
            false, DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor CreatePortalsForNewStaffColumnDescriptor = new DataColumnDescriptor(
            "create_portals_for_new_staff",
            SqlDbType.Bit,
            1,
            0, null,
            false, DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor RequireEntryProjectColumnDescriptor = new DataColumnDescriptor(
            "require_entry_project",
            SqlDbType.Bit,
            1,
            0,
            true,
            false,
            true);

        public static readonly DataColumnDescriptor RelieveNonBillableWipColumnDescriptor = new DataColumnDescriptor(
            "relieve_nonbillable_wip",
            SqlDbType.Bit,
            1,
            0,
            true,
            false,
            true);

        /// <summary>
        /// The fifth argument here is a SQL Server collation name, case-sensitive (CS) and
        /// accent-sensitive (AS), followed by a value and the options.
        /// </summary>
        public static readonly DataColumnDescriptor PhoneNumberFormatColumnDescriptor = new DataColumnDescriptor(
            "phone_number_format",
            SqlDbType.NVarChar,
            30,
            0,
            "Latin1_General_CS_AS",
            "",
            DataColumnDescriptorOptions.None);

        /// <summary>
        /// string.Intern on a literal returns the same pooled string the literal already is, so
        /// this equals a plain "Latin1_General_CI_AS". CI makes comparisons case-insensitive, and
        /// the following value "$" fits the length of 3.
        /// </summary>
        public static readonly DataColumnDescriptor CurrencySymbolColumnDescriptor = new DataColumnDescriptor(
            "currency_symbol",
            SqlDbType.NVarChar,
            3,
            0,
            string.Intern("Latin1_General_CI_AS"),
            "$",
            DataColumnDescriptorOptions.None);

        /// <summary>
        /// Passes null in the collation argument, since collations apply only to text, and 2 as the
        /// following value. 5 is SQL Server's precision for smallint.
        /// </summary>
        public static readonly DataColumnDescriptor CurrencyDecimalDigitsColumnDescriptor = new DataColumnDescriptor(
            "currency_decimal_digits",
            SqlDbType.SmallInt,
            5,
            0,
            null,
            2,
            DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor DigitaIntegrationConfigColumnDescriptor = new DataColumnDescriptor(
            "digita_integration_config",
            SqlDbType.NVarChar,
            1073741823,
            0,
            string.Intern("Latin1_General_CI_AS"),
            "",
            DataColumnDescriptorOptions.None);

        /// <summary>
        /// Six-argument form with a bool where the dunning columns pass an empty string.
        /// </summary>
        public static readonly DataColumnDescriptor DigitaUsingContinuousSupplyColumnDescriptor = new DataColumnDescriptor(
            "digita_using_continuous_supply",
            SqlDbType.Bit,
            1,
            0,
            false,
            DataColumnDescriptorOptions.None);

        /// <summary>
        /// Describes separate_zero_invoice_numbering and is listed last in ColumnDescriptors. No
        /// name constant exists for it, so code that needs the name must get it from this
        /// descriptor.
        /// </summary>
        public static readonly DataColumnDescriptor SeparateZeroInvoiceNumbering = new DataColumnDescriptor(
            "separate_zero_invoice_numbering",
            SqlDbType.Bit,
            1,
            0,
            false,
            DataColumnDescriptorOptions.None);

        #endregion

        #region Relations

        /// <summary>
        /// Relation names follow the pattern FK_Firm__ followed by the other table's name.
        /// </summary>
        public const string RelationToEngagement = "FK_Firm__Engagement";

        public const string RelationToOffice = "FK_Firm__Office";

        /// <summary>
        /// The two Report_Definition names also include the Firm column, so that they differ from
        /// each other.
        /// </summary>
        public const string RelationToReportDefinitionByInvoiceReportDefinitionKey = "FK_Firm__Report_Definition__invoice__report_definition_KEY";

        public const string RelationToReportDefinitionByStatementReportDefinitionKey = "FK_Firm__Report_Definition__statement__report_definition_KEY";

        public const string RelationToServiceCharge = "FK_Firm__Service_Charge";

        #endregion
    }
}
