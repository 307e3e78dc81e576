#pragma warning disable 1591

namespace TelveTro.PracticeSchema {
    /// <summary>
    ///Holds information about clients.
    ///</summary>
    [global::System.CLSCompliant(false)]
    public partial class ClientEntity : EntityBase {
        /// <summary>
        ///The name of the table associated with the ClientEntity entity.
        ///</summary>
        public const string _TableName = "Client";
        /// <summary>
        ///The name of the ClientKey column.
        ///</summary>
        public const string ClientKey = "client_KEY";
        /// <summary>
        ///The name of the UpdateStaffKey column.
        ///</summary>
        public const string UpdateStaffKey = "update__staff_KEY";
        /// <summary>
        ///The name of the ClientId column.
        ///</summary>
        public const string ClientId = "client_id";
        /// <summary>
        ///The name of the Description column.
        ///</summary>
        public const string Description = "description";
        /// <summary>
        ///The name of the ClientClassKey column.
        ///</summary>
        public const string ClientClassKey = "client_class_KEY";
        /// <summary>
        ///The name of the Name1 column.
        ///</summary>
        public const string Name1 = "name_1";
        /// <summary>
        ///The name of the Name2 column.
        ///</summary>
        public const string Name2 = "name_2";
        /// <summary>
        ///The name of the FederalTin column.
        ///</summary>
        public const string FederalTin = "federal_tin";
        /// <summary>
        ///The name of the SpouseFederalTin column.
        ///</summary>
        public const string SpouseFederalTin = "spouse_federal_tin";
        /// <summary>
        ///The name of the IndividualFirstName column.
        ///</summary>
        public const string IndividualFirstName = "individual_first_name";
        /// <summary>
        ///The name of the IndividualLastName column.
        ///</summary>
        public const string IndividualLastName = "individual_last_name";
        /// <summary>
        ///The name of the IndividualDateOfBirth column.
        ///</summary>
        public const string IndividualDateOfBirth = "individual_date_of_birth";
        /// <summary>
        ///The name of the SpouseFirstName column.
        ///</summary>
        public const string SpouseFirstName = "spouse_first_name";
        /// <summary>
        ///The name of the SpouseLastName column.
        ///</summary>
        public const string SpouseLastName = "spouse_last_name";
        /// <summary>
        ///The name of the SpouseDateOfBirth column.
        ///</summary>
        public const string SpouseDateOfBirth = "spouse_date_of_birth";
        /// <summary>
        ///The name of the ClientStatusKey column.
        ///</summary>
        public const string ClientStatusKey = "client_status_KEY";
        /// <summary>
        ///The name of the OfficeKey column.
        ///</summary>
        public const string OfficeKey = "office_KEY";
        /// <summary>
        ///The name of the EntityKey column.
        ///</summary>
        public const string EntityKey = "entity_KEY";
        /// <summary>
        ///The name of the PartnerStaffKey column.
        ///</summary>
        public const string PartnerStaffKey = "partner__staff_KEY";
        /// <summary>
        ///The name of the ManagerStaffKey column.
        ///</summary>
        public const string ManagerStaffKey = "manager__staff_KEY";
        /// <summary>
        ///The name of the AssociateStaffKey column.
        ///</summary>
        public const string AssociateStaffKey = "associate__staff_KEY";
        /// <summary>
        ///The name of the IndustryCode column.
        ///</summary>
        public const string IndustryCode = "industry_code";
        /// <summary>
        ///The name of the FiscalYearEndMonth column.
        ///</summary>
        public const string FiscalYearEndMonth = "fiscal_year_end_month";
        /// <summary>
        ///The name of the DateOpened column.
        ///</summary>
        public const string DateOpened = "date_opened";
        /// <summary>
        ///The name of the DateLeft column.
        ///</summary>
        public const string DateLeft = "date_left";
        /// <summary>
        ///The name of the Comments column.
        ///</summary>
        public const string Comments = "comments";
        /// <summary>
        ///The name of the ClientNoteData column.
        ///</summary>
        public const string ClientNoteData = "client_note_data";
        /// <summary>
        ///The name of the PrincipalClientKey column.
        ///</summary>
        public const string PrincipalClientKey = "principal__client_KEY";
        /// <summary>
        ///The name of the AssessServiceCharge column.
        ///</summary>
        public const string AssessServiceCharge = "assess_service_charge";
        /// <summary>
        ///The name of the ServiceChargeKey column.
        ///</summary>
        public const string ServiceChargeKey = "service_charge_KEY";
        /// <summary>
        ///The name of the PrintStatements column.
        ///</summary>
        public const string PrintStatements = "print_statements";
        /// <summary>
        ///The name of the UseWipLimit column.
        ///</summary>
        public const string UseWipLimit = "use_wip_limit";
        /// <summary>
        ///The name of the WipLimit column.
        ///</summary>
        public const string WipLimit = "wip_limit";
        /// <summary>
        ///The name of the UseAccountsReceivableLimit column.
        ///</summary>
        public const string UseAccountsReceivableLimit = "use_accounts_receivable_limit";
        /// <summary>
        ///The name of the AccountsReceivableLimit column.
        ///</summary>
        public const string AccountsReceivableLimit = "accounts_receivable_limit";
        /// <summary>
        ///The name of the ContactKey column.
        ///</summary>
        public const string ContactKey = "contact_KEY";
        /// <summary>
        ///The name of the PreferredContactKey column.
        ///</summary>
        public const string PreferredContactKey = "preferred__contact_KEY";
        /// <summary>
        ///The name of the DaysToDueDate column.
        ///</summary>
        public const string DaysToDueDate = "days_to_due_date";
        /// <summary>
        ///The name of the BillingInstructions column.
        ///</summary>
        public const string BillingInstructions = "billing_instructions";
        /// <summary>
        ///The name of the InvoiceReportDefinitionKey column.
        ///</summary>
        public const string InvoiceReportDefinitionKey = "invoice__report_definition_KEY";
        /// <summary>
        ///The name of the StatementReportDefinitionKey column.
        ///</summary>
        public const string StatementReportDefinitionKey = "statement__report_definition_KEY";
        /// <summary>
        ///The name of the DateOfLastServiceCharge column.
        ///</summary>
        public const string DateOfLastServiceCharge = "date_of_last_service_charge";
        /// <summary>
        ///The name of the ReferralTypeKey column.
        ///</summary>
        public const string ReferralTypeKey = "referral_type_KEY";
        /// <summary>
        ///The name of the ReferredByClientKey column.
        ///</summary>
        public const string ReferredByClientKey = "referred_by__client_KEY";
        /// <summary>
        ///The name of the ReferredByContactKey column.
        ///</summary>
        public const string ReferredByContactKey = "referred_by__contact_KEY";
        /// <summary>
        ///The name of the ReferredByReferralSourceKey column.
        ///</summary>
        public const string ReferredByReferralSourceKey = "referred_by__referral_source_KEY";
        /// <summary>
        ///The name of the ReferredByStaffKey column.
        ///</summary>
        public const string ReferredByStaffKey = "referred_by__staff_KEY";
        /// <summary>
        ///The name of the WonDate column.
        ///</summary>
        public const string WonDate = "won_date";
        /// <summary>
        ///The name of the WonReasonKey column.
        ///</summary>
        public const string WonReasonKey = "won_reason_KEY";
        /// <summary>
        ///The name of the LostReasonKey column.
        ///</summary>
        public const string LostReasonKey = "lost_reason_KEY";
        /// <summary>
        ///The name of the LostToKey column.
        ///</summary>
        public const string LostToKey = "lost_to_KEY";
        /// <summary>
        ///The name of the ClientGuid column.
        ///</summary>
        public const string ClientGuid = "client_guid";
        /// <summary>
        ///The name of the BillingContactKey column.
        ///</summary>
        public const string BillingContactKey = "billing__contact_KEY";
        /// <summary>
        ///The name of the BillingEmailRecipients column.
        ///</summary>
        public const string BillingEmailRecipients = "billing_email_recipients";
        /// <summary>
        ///The name of the relation of to the ClientClassEntity entity.
        ///</summary>
        public const string RelationToClientClass = "FK_Client__Client_Class";
        /// <summary>
        ///The name of the relation of to the ClientStatusEntity entity.
        ///</summary>
        public const string RelationToClientStatus = "FK_Client__Client_Status";
        /// <summary>
        ///The name of the relation of to the ContactEntity entity.
        ///</summary>
        public const string RelationToContact = "FK_Client__Contact";
        /// <summary>
        ///The name of the relation of to the EntityEntity entity.
        ///</summary>
        public const string RelationToEntity = "FK_Client__Entity";
        /// <summary>
        ///The name of the relation of to the OfficeEntity entity.
        ///</summary>
        public const string RelationToOffice = "FK_Client__Office";
        /// <summary>
        ///The name of the relation of to the ReportDefinitionEntity entity by the StatementReportDefinitionKey field.
        ///</summary>
        public const string RelationToReportDefinitionByStatementReportDefinitionKey = "FK_Client__Report_Definition__statement__report_definition_KEY";
        /// <summary>
        ///The name of the relation of to the ReportDefinitionEntity entity by the InvoiceReportDefinitionKey field.
        ///</summary>
        public const string RelationToReportDefinitionByInvoiceReportDefinitionKey = "FK_Client__Report_Definition__invoice__report_definition_KEY";
        /// <summary>
        ///The name of the relation of to the ServiceChargeEntity entity.
        ///</summary>
        public const string RelationToServiceCharge = "FK_Client__Service_Charge";
        /// <summary>
        ///The name of the relation of to the StaffEntity entity by the AssociateStaffKey field.
        ///</summary>
        public const string RelationToStaffByAssociateStaffKey = "FK_Client__Staff__associate__staff_KEY";
        /// <summary>
        ///The name of the relation of to the StaffEntity entity by the PartnerStaffKey field.
        ///</summary>
        public const string RelationToStaffByPartnerStaffKey = "FK_Client__Staff__partner__staff_KEY";
        /// <summary>
        ///The name of the relation of to the StaffEntity entity by the ManagerStaffKey field.
        ///</summary>
        public const string RelationToStaffByManagerStaffKey = "FK_Client__Staff__manager__staff_KEY";

        /// <summary>
        ///Retrieves all the historical versions of all of the Clients that match the specified restriction.
        ///</summary>
        public override void GetHistory(HistoryContext context, TelveTro.Common.DataService.Expression restriction, History parent) {
            // Base history for the matching clients is gathered first; the related tables below
            // are then walked separately, each with no parent history.
            base.GetHistory(context, restriction, parent);
            // Rows keyed by the client key (engagements and staff groupings) are found by reducing
            // the matching clients to their client_KEY values.
            TelveTro.Common.DataService.Expression relatedRowRestriction = Fields.ClientKey.In(Entities.Client.Restrict(restriction).DropAllBut(Fields.ClientKey));
            EngagementEntity.Instance.GetHistory(context, relatedRowRestriction, default(History));
            ClientStaffGroupingEntity.Instance.GetHistory(context, relatedRowRestriction, default(History));
            // The contact restriction goes the other way: it takes the contact_KEY values held on
            // the matching clients, not rows that point back at the client.
            relatedRowRestriction = Fields.ContactKey.In(Entities.Client.Restrict(restriction).DropAllBut(Fields.ContactKey));
            ContactEntity.Instance.GetHistory(context, relatedRowRestriction, default(History));
            // Custom values match only when both hold: the custom field appears in
            // History_Of_Custom_Field for the Client table, and the row key is one of the matching
            // client keys.
            relatedRowRestriction = Fields.CustomFieldKey.In(new TelveTro.Common.DataService.TableReference("History_Of_Custom_Field").Restrict(Fields.TableInformationKey == TableInfo.Client.TableInformationKey).DropAllBut(Fields.CustomFieldKey)) & Fields.RowKey.In(Entities.Client.Restrict(restriction).DropAllBut(Fields.ClientKey));
            CustomValueEntity.Instance.GetHistory(context, relatedRowRestriction, default(History));
            // Link groups are shared across tables, so the table information key must be pinned to
            // Client as well as the row key; otherwise rows of other tables with the same key
            // would match.
            relatedRowRestriction = Fields.TableInformationKey == TableInfo.Client.TableInformationKey & Fields.RowKey.In(Entities.Client.Restrict(restriction).DropAllBut(Fields.ClientKey));
            LinkGroupEntity.Instance.GetHistory(context, relatedRowRestriction, default(History));
        }

        /// <summary>
        ///Gets an instance of this table.
        ///</summary>
        public static ClientEntity Instance {
            // Always the single shared instance; the constructor is private, so no other instance
            // can exist.
            get {
                return ClientEntity.instance;
            }
        }
        /// <summary>
        ///Construct the singleton instance
        ///</summary>
        private ClientEntity() {
        }
        /// <summary>
        ///Add any relation that is in this table to the dataSet.
        ///</summary>
        public override void AddRelations(global::System.Data.DataSet ds) {
            // Each relation is child Client to a parent table; the parent table and its key column
            // are named first, then the Client table and its column.
            TelveTro.Common.DataSetTools.AddRelation(ds, "Client_Class", ClientClassEntity.ClientClassKey, ClientEntity._TableName, ClientEntity.ClientClassKey);
            TelveTro.Common.DataSetTools.AddRelation(ds, "Client_Status", ClientStatusEntity.ClientStatusKey, ClientEntity._TableName, ClientEntity.ClientStatusKey);
            // The parent key column name here is "contact_KEY", the same string as the Client
            // column.
            TelveTro.Common.DataSetTools.AddRelation(ds, "Contact", ClientEntity.ContactKey, ClientEntity._TableName, ClientEntity.ContactKey);
            TelveTro.Common.DataSetTools.AddRelation(ds, "Entity", EntityEntity.EntityKey, ClientEntity._TableName, ClientEntity.EntityKey);
            TelveTro.Common.DataSetTools.AddRelation(ds, "Office", OfficeEntity.OfficeKey, ClientEntity._TableName, ClientEntity.OfficeKey);
            // Report_Definition is the parent twice, once for statements and once for invoices, so
            // these two relations differ only by the child column.
            TelveTro.Common.DataSetTools.AddRelation(ds, "Report_Definition", "report_definition_KEY", ClientEntity._TableName, ClientEntity.StatementReportDefinitionKey);
            TelveTro.Common.DataSetTools.AddRelation(ds, "Report_Definition", "report_definition_KEY", ClientEntity._TableName, ClientEntity.InvoiceReportDefinitionKey);
            TelveTro.Common.DataSetTools.AddRelation(ds, "Service_Charge", ServiceChargeEntity.ServiceChargeKey, ClientEntity._TableName, ClientEntity.ServiceChargeKey);
            // Staff is the parent three times, for the associate, partner and manager columns; the
            // update__staff_KEY and referral columns get no relation here.
            TelveTro.Common.DataSetTools.AddRelation(ds, "Staff", "staff_KEY", ClientEntity._TableName, ClientEntity.AssociateStaffKey);
            TelveTro.Common.DataSetTools.AddRelation(ds, "Staff", "staff_KEY", ClientEntity._TableName, ClientEntity.PartnerStaffKey);
            TelveTro.Common.DataSetTools.AddRelation(ds, "Staff", "staff_KEY", ClientEntity._TableName, ClientEntity.ManagerStaffKey);
            // The referral, won and lost lookups get in-memory relations here even though no
            // relation name constant is declared for them above.
            TelveTro.Common.DataSetTools.AddRelation(ds, "Referral_Type", ReferralTypeEntity.ReferralTypeKey, ClientEntity._TableName, ClientEntity.ReferralTypeKey);
            TelveTro.Common.DataSetTools.AddRelation(ds, "Won_Reason", WonReasonEntity.WonReasonKey, ClientEntity._TableName, ClientEntity.WonReasonKey);
            TelveTro.Common.DataSetTools.AddRelation(ds, "Lost_Reason", LostReasonEntity.LostReasonKey, ClientEntity._TableName, ClientEntity.LostReasonKey);
            TelveTro.Common.DataSetTools.AddRelation(ds, "Lost_To", LostToEntity.LostToKey, ClientEntity._TableName, ClientEntity.LostToKey);
        }

        /// <summary>
        ///The name of the table that rows of this entity represent.
        ///</summary>
        public override string TableName {
            get {
                // Returns the same string as the _TableName constant, so the two always agree.
                return ClientEntity._TableName;
            }
        }

        /// <summary>
        ///The name of the primary key column for this table.
        ///</summary>
        public override string PrimaryKeyName {
            get {
                // client_KEY is the primary key; DefaultValues fills it when it is null.
                return ClientEntity.ClientKey;
            }
        }

        /// <summary>
        ///Gets a value indicating if this entity has an identifier.
        ///</summary>
        public override bool HasIdentifier {
            get {
                // Clients carry a readable identifier besides the numeric key; IdentifierName
                // names its column.
                return true;
            }
        }

        /// <summary>
        ///Gets the name of the identifier.
        ///</summary>
        public override string IdentifierName {
            get {
                // client_id is NVarChar(11), so identifiers longer than 11 characters will not
                // fit.
                return ClientEntity.ClientId;
            }
        }

        /// <summary>
        ///Gets a collection containing information about tables that have a foreign key reference to this table.
        ///</summary>
        public override TelveTro.Common.DataService.RelatedTableEntryCollection RelatedTables {
            get {
                // A new collection is built on every read, so callers may not rely on getting the
                // same instance back.
                return new TelveTro.Common.DataService.RelatedTableEntryCollection(new TelveTro.Common.DataService.RelatedTableEntry[] {
                            new TelveTro.Common.DataService.RelatedTableEntry("Engagement", "client_KEY", ClientEntity._TableName, ClientEntity.ClientKey),
                            new TelveTro.Common.DataService.RelatedTableEntry("Client_Staff_Grouping", "client_KEY", ClientEntity._TableName, ClientEntity.ClientKey),
                            new TelveTro.Common.DataService.RelatedTableEntry("Invoice", "client_KEY", ClientEntity._TableName, ClientEntity.ClientKey),
                            new TelveTro.Common.DataService.RelatedTableEntry("Ledger_Entry", "client_KEY", ClientEntity._TableName, ClientEntity.ClientKey),
                            new TelveTro.Common.DataService.RelatedTableEntry("Ledger_Entry_Application", "from__ledger_entry_KEY", "Ledger_Entry", "ledger_entry_KEY"),
                            new TelveTro.Common.DataService.RelatedTableEntry("Ledger_Entry_Application", "to__ledger_entry_KEY", "Ledger_Entry", "ledger_entry_KEY"),
                            new TelveTro.Common.DataService.RelatedTableEntry("Service_Charge", ServiceChargeEntity.ServiceChargeKey, ClientEntity._TableName, ClientEntity.ServiceChargeKey),
                            new TelveTro.Common.DataService.RelatedTableEntry("Sheet_Entry", "client_KEY", ClientEntity._TableName, ClientEntity.ClientKey)});
            }
        }

        /// <summary>
        ///Gets a value indicating if changes to this table are persisted.
        ///</summary>
        public override bool PersistChanges {
            // Changes to client rows are kept by the persistence layer.
            get {
                return true;
            }
        }

        /// <summary>
        ///Gets the override of the auto numbering of the primary key.
        ///</summary>
        public override global::System.Nullable<bool> PrimaryKeyAutoNumberOverride {
            get {
                // false, not null, turns off auto numbering of client_KEY; DefaultValues takes the
                // key from AllocateUniqueIdentifier instead.
                return false;
            }
        }
        /// <summary>
        /// Static fields start up in the order they are written, so this instance is created before
        /// the column descriptors below. The constructor is empty and must stay free of any use of
        /// those descriptors.
        /// </summary>
        private static readonly ClientEntity instance = new ClientEntity();
        /// <summary>
        /// Integer key with precision 10 and no default value; the key itself comes from
        /// DefaultValues.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ClientKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("client_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, true, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor UpdateStaffKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("update__staff_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, true, true);

        /// <summary>
        /// The default is an empty string, not DBNull, so the empty string check in DefaultValues
        /// also catches a new row that never had client_id set.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ClientIdColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("client_id", global::System.Data.SqlDbType.NVarChar, 11, 0, string.Empty, false, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor DescriptionColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("description", global::System.Data.SqlDbType.NVarChar, 250, 0, string.Empty, false, true);

        /// <summary>
        /// The default key 1 means a new client points at Client_Class row 1 unless one is given.
        /// That row must exist wherever FK_Client__Client_Class is enforced.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ClientClassKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("client_class_KEY", global::System.Data.SqlDbType.Int, 10, 0, 1, false, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor Name1ColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("name_1", global::System.Data.SqlDbType.NVarChar, 250, 0, string.Empty, false, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor Name2ColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("name_2", global::System.Data.SqlDbType.NVarChar, 250, 0, string.Empty, false, true);

        /// <summary>
        /// NVarChar(11) leaves room for a nine digit tax number with two separators, for example
        /// 123-45-6789.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor FederalTinColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("federal_tin", global::System.Data.SqlDbType.NVarChar, 11, 0, string.Empty, false, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor IndividualFirstNameColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("individual_first_name", global::System.Data.SqlDbType.NVarChar, 100, 0, string.Empty, false, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor IndividualLastNameColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("individual_last_name", global::System.Data.SqlDbType.NVarChar, 100, 0, string.Empty, false, true);

        /// <summary>
        /// SmallDateTime only holds dates from 1900-01-01 through 2079-06-06, to the minute. Dates
        /// of birth outside that range will not store.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor IndividualDateOfBirthColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("individual_date_of_birth", global::System.Data.SqlDbType.SmallDateTime, 16, 0, global::System.DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.AllowNull);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor SpouseFirstNameColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("spouse_first_name", global::System.Data.SqlDbType.NVarChar, 100, 0, string.Empty, false, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor SpouseLastNameColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("spouse_last_name", global::System.Data.SqlDbType.NVarChar, 100, 0, string.Empty, false, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor SpouseDateOfBirthColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("spouse_date_of_birth", global::System.Data.SqlDbType.SmallDateTime, 16, 0, global::System.DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.AllowNull);

        /// <summary>
        /// As with the client class, the default key 1 depends on Client_Status having a row 1.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ClientStatusKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("client_status_KEY", global::System.Data.SqlDbType.Int, 10, 0, 1, false, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor OfficeKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("office_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, true, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor EntityKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("entity_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, true, true);

        /// <summary>
        /// Uses the options overload instead of the two flags; PersistChanges and AllowNull are set
        /// here explicitly.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor PartnerStaffKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("partner__staff_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.PersistChanges | TelveTro.Common.DataService.DataColumnDescriptorOptions.AllowNull);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ManagerStaffKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("manager__staff_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, true, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor AssociateStaffKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("associate__staff_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, true, true);

        /// <summary>
        /// Industry codes are limited to 6 characters.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor IndustryCodeColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("industry_code", global::System.Data.SqlDbType.NVarChar, 6, 0, string.Empty, false, true);

        /// <summary>
        /// The default 12 makes December the year end unless another month is given. The type
        /// allows any Int, so this declaration does not enforce the range 1 to 12.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor FiscalYearEndMonthColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("fiscal_year_end_month", global::System.Data.SqlDbType.Int, 10, 0, 12, false, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor DateOpenedColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("date_opened", global::System.Data.SqlDbType.SmallDateTime, 16, 0, global::System.DBNull.Value, true, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor DateLeftColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("date_left", global::System.Data.SqlDbType.SmallDateTime, 16, 0, global::System.DBNull.Value, true, true);

        /// <summary>
        /// 1073741823 is 2^30 - 1, the length SQL Server reports for nvarchar(max), so this column
        /// has no practical length limit.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor CommentsColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("comments", global::System.Data.SqlDbType.NVarChar, 1073741823, 0, string.Empty, TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ClientNoteDataColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("client_note_data", global::System.Data.SqlDbType.NVarChar, 1073741823, 0, string.Empty, TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

        /// <summary>
        /// Left null here; DefaultValues points it at the client's own key, so a new client is its
        /// own principal client.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor PrincipalClientKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("principal__client_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, true, true);

        /// <summary>
        /// The default false means new clients are not assessed service charges unless set.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor AssessServiceChargeColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("assess_service_charge", global::System.Data.SqlDbType.Bit, 1, 0, false, false, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ServiceChargeKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("service_charge_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, true, true);

        /// <summary>
        /// Unlike the other bit columns, this one defaults to true, so statements print for new
        /// clients by default.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor PrintStatementsColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("print_statements", global::System.Data.SqlDbType.Bit, 1, 0, true, false, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor UseWipLimitColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("use_wip_limit", global::System.Data.SqlDbType.Bit, 1, 0, false, false, true);

        /// <summary>
        /// Decimal(17,2) holds at most 15 digits before the point, for example 999999999999999.99;
        /// the default is 0.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor WipLimitColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("wip_limit", global::System.Data.SqlDbType.Decimal, 17, 2, 0, false, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor UseAccountsReceivableLimitColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("use_accounts_receivable_limit", global::System.Data.SqlDbType.Bit, 1, 0, false, false, true);

        /// <summary>
        /// Same precision as the WIP limit; the limit has effect only together with
        /// use_accounts_receivable_limit.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor AccountsReceivableLimitColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("accounts_receivable_limit", global::System.Data.SqlDbType.Decimal, 17, 2, 0, false, true);

        /// <summary>
        /// The default is DBNull; DefaultValues then creates a main organization contact when the
        /// row sits in a DataSet.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ContactKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("contact_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, false, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor PreferredContactKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("preferred__contact_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, false, true);

        /// <summary>
        /// A new client's invoices fall due 30 days out unless another value is set.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor DaysToDueDateColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("days_to_due_date", global::System.Data.SqlDbType.Int, 10, 0, 30, false, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor BillingInstructionsColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("billing_instructions", global::System.Data.SqlDbType.NVarChar, 1073741823, 0, string.Empty, TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor InvoiceReportDefinitionKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("invoice__report_definition_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, true, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor StatementReportDefinitionKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("statement__report_definition_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, true, true);

        /// <summary>
        /// The last flag differs from the columns around it: false here, where the others pass
        /// true.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor DateOfLastServiceChargeColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("date_of_last_service_charge", global::System.Data.SqlDbType.SmallDateTime, 16, 0, global::System.DBNull.Value, true, false);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ReferralTypeKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("referral_type_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, true, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ReferredByClientKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("referred_by__client_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, true, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ReferredByContactKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("referred_by__contact_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, true, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ReferredByReferralSourceKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("referred_by__referral_source_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, true, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ReferredByStaffKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("referred_by__staff_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, true, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor WonDateColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("won_date", global::System.Data.SqlDbType.SmallDateTime, 16, 0, global::System.DBNull.Value, true, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor WonReasonKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("won_reason_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, true, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor LostReasonKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("lost_reason_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, true, true);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor LostToKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("lost_to_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, true, true);

        /// <summary>
        /// A UniqueIdentifier takes no size, hence 0. A new GUID is assigned in DefaultValues when
        /// none is present.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ClientGuidColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("client_guid", global::System.Data.SqlDbType.UniqueIdentifier, 0, 0, global::System.DBNull.Value, false, true);

        /// <summary>
        /// Same 11 character limit as federal_tin.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor SpouseFederalTinColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("spouse_federal_tin", global::System.Data.SqlDbType.NVarChar, 11, 0, string.Empty, false, true);

        /// <summary>
        /// Null by default; DefaultValues copies contact_KEY into it.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor BillingContactKeyColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("billing__contact_KEY", global::System.Data.SqlDbType.Int, 10, 0, global::System.DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.None);

        /// <summary>
        /// The complexity columns use a longer overload that has an extra null argument before the
        /// DBNull default.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor Complexity = new TelveTro.Common.DataService.DataColumnDescriptor("complexity", global::System.Data.SqlDbType.Int, 10, 0, null, global::System.DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.AllowNull);

        /// <summary>
        /// DateTime with scale 3 gives millisecond-level text such as 2000-01-01 00:00:00.000, 23
        /// characters; the name marks the value as UTC.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ComplexityEventDateUtc = new TelveTro.Common.DataService.DataColumnDescriptor("complexity_event_date_utc", global::System.Data.SqlDbType.DateTime, 23, 3, null, global::System.DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.AllowNull);

        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ComplexityProductYear = new TelveTro.Common.DataService.DataColumnDescriptor("complexity_product_year", global::System.Data.SqlDbType.Int, 10, 0, null, global::System.DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.AllowNull);

        /// <summary>
        /// A bit with no size given and a default of false, with no options set.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor DigitaOutOfDate = new TelveTro.Common.DataService.DataColumnDescriptor("digita_out_of_date", global::System.Data.SqlDbType.Bit, 0, 0, false, TelveTro.Common.DataService.DataColumnDescriptorOptions.None);
    }
}
#pragma warning restore 1591
