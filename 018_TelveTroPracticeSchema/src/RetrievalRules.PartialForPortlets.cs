/*
 * Defines two singleton schema entities on EntityBase that describe, column by column, the rows
 * for the billing summary portlet and the billing worksheet. Each class holds static
 * DataColumnDescriptor fields giving a column's name, SQL type, precision, scale, default value
 * and flags. It gathers them into a collection that is built on the first read of
 * ColumnDescriptors and reused after that. Both entities report PersistChanges as false. The
 * portlet entity also has Get overloads that pass its table name and named date, client or filter
 * parameters to ICommonDataService.Get and return the DataSet that comes back.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Schema for Billing_Summary_Portlet: seven decimal columns, an empty primary key name, and
    /// static Get helpers that query by a date range, optionally narrowed by a client key or a
    /// filter configuration. The constructor is private, so the only instance is the one exposed
    /// through Instance.
    /// </summary>
    [CLSCompliant(false)]
    public class BillingSummaryPortletEntity : EntityBase
    {
        /// <summary>
        /// As a const, this text is compiled into any caller that reads it. It is used both by the
        /// TableName override and as the first argument of every Get overload, so changing it here
        /// changes both together.
        /// </summary>
        public const string _TableName = "Billing_Summary_Portlet";

        /// <summary>
        /// All seven portlet columns share this shape: Decimal with precision 17 and scale 2, which
        /// leaves 15 digits before the point. The largest value is therefore
        /// 999,999,999,999,999.99. A new row starts at 0 rather than DBNull, but allowDBNull still
        /// permits a null value, and persisted is false for every one of them.
        /// </summary>
        public static readonly DataColumnDescriptor BilledColumnDescriptor = new DataColumnDescriptor(
                columnName: "billed",
                dataType: SqlDbType.Decimal,
                precision: 17,
                scale: 2,
                defaultValue: 0,
                persisted: false,
                allowDBNull: true
                );

        /// <summary>
        /// Same 17,2 decimal shape as billed. The descriptor carries its column name as a literal,
        /// since this class declares no name constants the way BillingWorksheetEntity does.
        /// </summary>
        public static readonly DataColumnDescriptor ProgressBilledColumnDescriptor = new DataColumnDescriptor(
                columnName: "progress_billed",
                dataType: SqlDbType.Decimal,
                precision: 17,
                scale: 2,
                defaultValue: 0,
                persisted: false,
                allowDBNull: true
                );

        /// <summary>
        /// Surcharge and discount are separate columns. Nothing in this class nets one against the
        /// other or against billed.
        /// </summary>
        public static readonly DataColumnDescriptor SurchargeColumnDescriptor = new DataColumnDescriptor(
                columnName: "surcharge",
                dataType: SqlDbType.Decimal,
                precision: 17,
                scale: 2,
                defaultValue: 0,
                persisted: false,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor DiscountColumnDescriptor = new DataColumnDescriptor(
                columnName: "discount",
                dataType: SqlDbType.Decimal,
                precision: 17,
                scale: 2,
                defaultValue: 0,
                persisted: false,
                allowDBNull: true
                );

        /// <summary>
        /// Sales tax and service tax each have their own descriptor with the same defaults, so a
        /// caller reading either one gets 0 on a new row.
        /// </summary>
        public static readonly DataColumnDescriptor SalesTaxColumnDescriptor = new DataColumnDescriptor(
                columnName: "sales_tax",
                dataType: SqlDbType.Decimal,
                precision: 17,
                scale: 2,
                defaultValue: 0,
                persisted: false,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor ServiceTaxColumnDescriptor = new DataColumnDescriptor(
                columnName: "service_tax",
                dataType: SqlDbType.Decimal,
                precision: 17,
                scale: 2,
                defaultValue: 0,
                persisted: false,
                allowDBNull: true
                );

        /// <summary>
        /// The invoiced total is a returned column of its own. No code here adds up the other six
        /// amounts, so any total comes from the data source.
        /// </summary>
        public static readonly DataColumnDescriptor TotalInvoicedColumnDescriptor = new DataColumnDescriptor(
                columnName: "total_invoiced",
                dataType: SqlDbType.Decimal,
                precision: 17,
                scale: 2,
                defaultValue: 0,
                persisted: false,
                allowDBNull: true
                );

        /// <summary>
        /// Created once, during static initialization of the type. The private constructor below
        /// means no other instance can exist, so every caller shares this object.
        /// </summary>
        private static readonly BillingSummaryPortletEntity instance = new BillingSummaryPortletEntity();
        /// <summary>
        /// Returns the single shared instance. It is the way to reach the overridden TableName,
        /// PrimaryKeyName, ColumnDescriptors and PersistChanges members, since the type cannot be
        /// constructed from outside.
        /// </summary>
        public static BillingSummaryPortletEntity Instance { get => instance; }
        /// <summary>
        /// Private, so the singleton in Instance is the only object of this type.
        /// </summary>
        private BillingSummaryPortletEntity() { }

        /// <summary>
        /// The portlet reports an empty key name, unlike BillingWorksheetEntity, which names
        /// billing_worksheet_KEY as its key.
        /// </summary>
        public override string PrimaryKeyName => string.Empty;

        /// <summary>
        /// Returns the same const that the Get overloads pass to the data service, so the schema
        /// and the queries name the same table.
        /// </summary>
        public override string TableName => _TableName;

        /// <summary>
        /// Static cache for the descriptor collection. It stays null until the first read of
        /// ColumnDescriptors fills it.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors = null;
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Builds the collection only on the first read. Every later read returns that same
                // object, so the array order below fixes the order of the descriptors for all
                // callers.
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new DataColumnDescriptorCollection(
                       new DataColumnDescriptor[]
                       {
                            BilledColumnDescriptor,
                            ProgressBilledColumnDescriptor,
                            SurchargeColumnDescriptor,
                            DiscountColumnDescriptor,
                            SalesTaxColumnDescriptor,
                            ServiceTaxColumnDescriptor,
                            TotalInvoicedColumnDescriptor
                       });
                }

                return _columnDescriptors;
            }
        }
        /// <summary>
        /// Always false here, with the same override as BillingWorksheetEntity, whatever the
        /// persisted flag on a single column says.
        /// </summary>
        public override bool PersistChanges
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Parameter names sent to the data service by the Get overloads. These are static readonly
        /// fields rather than const, so callers read the current text at run time instead of
        /// compiling it in.
        /// </summary>
        public static class Parameters
        {
            public static readonly string LowerDate = "lower_date";
            public static readonly string UpperDate = "upper_date";
            /// <summary>
            /// Same text as BillingWorksheetEntity.ClientKey, so the portlet's client parameter and
            /// the worksheet's client column share one name.
            /// </summary>
            public static readonly string ClientKey = "client_KEY";
            /// <summary>
            /// Sent only by the first Get overload. The filter and date-only overloads leave it out
            /// entirely instead of passing false.
            /// </summary>
            public static readonly string IncludeClientFamilyData = "include_client_family_data";
        }

        /// <summary>
        /// Date range plus one client. The four parameters go out as four name/value pairs, and the
        /// DataSet returned by the data service is handed back without change. The flag is passed
        /// as given, so false is sent explicitly rather than left out.
        /// </summary>
        public static System.Data.DataSet Get(IDataService dataService
                , DateTime lowerDate
                , DateTime upperDate
                , int clientKey
                , bool includeClientFamilyData
                )
        {
            // The assignment compiles because IDataService converts implicitly to
            // ICommonDataService, and the call that follows binds to the Get overloads of that
            // interface.
            ICommonDataService commonDataService = dataService;

            // The second argument is null in all three overloads. NameValuePair.Build receives its
            // arguments as alternating name and value: here eight arguments form four pairs. Each
            // name must stay directly before its value, or a value would be sent under the wrong
            // name.
            return commonDataService.Get(
                    _TableName,
                    null,
                    NameValuePair.Build(
                            Parameters.LowerDate, lowerDate,
                            Parameters.UpperDate, upperDate,
                            Parameters.ClientKey, clientKey,
                            Parameters.IncludeClientFamilyData, includeClientFamilyData
                            )
                    );
        }

        /// <summary>
        /// Date range plus a filter. The FilterConfigurationDataSet and filterId go to
        /// ICommonDataService.Get as positional arguments between the null and the name/value
        /// pairs, and no client key or family flag is sent.
        /// </summary>
        public static System.Data.DataSet Get(IDataService dataService
            , DateTime lowerDate
            , DateTime upperDate
            , TelveTro.Common.TypedDataSets.FilterConfigurationDataSet filterConfiguration
            , int filterId
            )
        {
            // Same implicit conversion to ICommonDataService as in the other overloads. This
            // selects the Get overload that accepts a filter configuration and an id.
            ICommonDataService commonDataService = dataService;
            // Only two pairs are built here, lower_date and upper_date. Narrowing beyond the dates
            // depends on filterConfiguration and filterId alone.
            return commonDataService.Get(
                _TableName,
                null,
                filterConfiguration,
                filterId,
                NameValuePair.Build(
                    Parameters.LowerDate, lowerDate,
                    Parameters.UpperDate, upperDate
                    )
                );
        }

        /// <summary>
        /// Date range only, with no client or filter arguments. It is the narrowest call of the
        /// three and sends just the lower_date and upper_date pairs.
        /// </summary>
        public static System.Data.DataSet Get(IDataService dataService
            , DateTime lowerDate
            , DateTime upperDate
            )
        {
            ICommonDataService commonDataService = dataService;

            // Build gets four arguments, forming two pairs. The table name and the null second
            // argument match the other overloads.
            return commonDataService.Get(
                    _TableName,
                    null,
                    NameValuePair.Build(
                            Parameters.LowerDate, lowerDate,
                            Parameters.UpperDate, upperDate
                            )
                    );
        }
    }

    /// <summary>
    /// Schema for Billing_Worksheet: 61 columns, each with a name constant and a descriptor, and
    /// billing_worksheet_KEY as the primary key name. Unlike the portlet entity it has no Get
    /// methods, and PersistChanges is false.
    /// </summary>
    [CLSCompliant(false)]
    public class BillingWorksheetEntity : EntityBase
    {
        /// <summary>
        /// Returned by the TableName override. As a const, its value is compiled into any caller
        /// that reads it directly.
        /// </summary>
        public const string _TableName = "Billing_Worksheet";

        /// <summary>
        /// Each constant in this block is a column name and is passed as columnName to the
        /// descriptor of the same base name below. Changing a value here renames that descriptor's
        /// column too. The constants appear in the same order as the entries in ColumnDescriptors.
        /// </summary>
        public const string BillingWorksheetKey = "billing_worksheet_KEY";
        public const string SheetEntryKey = "sheet_entry_KEY";
        public const string ClientKey = "client_KEY";
        public const string ClientId = "client_id";
        /// <summary>
        /// Holds the column text client__description. The descriptor built from it is the fifth
        /// entry in the collection.
        /// </summary>
        public const string GalsaVelscription = "client__description";
        public const string ClientName1 = "client__name_1";
        public const string ClientBillingInstructions = "client__billing_instructions";
        public const string ClientPrincipalClientKey = "client__principal__client_KEY";
        public const string ClientOfficeKey = "client__office_KEY";
        public const string ClientPartnerStaffKey = "client__partner__staff_KEY";
        public const string ClientManagerStaffKey = "client__manager__staff_KEY";
        public const string ClientAssociateStaffKey = "client__associate__staff_KEY";
        public const string ClientEntityKey = "client__entity_KEY";
        public const string ClientIndustryCode = "client__industry_code";
        public const string ClientReferredByDescription = "client__referred_by__description";
        public const string EngagementKey = "engagement_KEY";
        public const string EngagementId = "engagement_id";
        public const string EngagementOfficeKey = "engagement__office_KEY";
        public const string EngagementBillerStaffKey = "engagement__biller__staff_KEY";
        public const string EngagementReviewerStaffKey = "engagement__reviewer__staff_KEY";
        public const string EngagementManagerStaffKey = "engagement__manager__staff_KEY";
        public const string EngagementEngagementTypeKey = "engagement__engagement_type_KEY";
        public const string EngagementGLAccount = "engagement__gl_account";
        public const string ProjectKey = "project_KEY";
        public const string ProjectId = "project_id";
        public const string ProjectProjectNumber = "project__project_number";
        public const string ProjectDepartmentKey = "project__department_KEY";
        public const string ProjectResponsibleStaffKey = "project__responsible__staff_KEY";
        public const string ProjectAssignedStaffKey = "project__assigned__staff_KEY";
        public const string StaffKey = "staff_KEY";
        public const string StaffId = "staff_id";
        public const string StaffOfficeKey = "staff__office_KEY";
        public const string StaffDepartmentKey = "staff__department_KEY";
        public const string StaffSupervisorStaffKey = "staff__supervisor__staff_KEY";
        public const string StaffStaffLevelKey = "staff__staff_level_KEY";
        public const string ActivityKey = "activity_KEY";
        public const string ActivityId = "activity_id";
        public const string ActivityActivityMethodKey = "activity__activity_method_KEY";
        public const string IsActivityTime = "is_activity_time";
        public const string ActivityActivityClassKey = "activity__activity_class_KEY";
        public const string IsActivityBillable = "is_activity_billable";
        public const string ActivityClassDescription = "activity_class_description";
        public const string ActivityActivityCategoryKey = "activity__activity_category_KEY";
        public const string ActivityGLAccount = "activity__gl_account";
        public const string EntryDate = "entry_date";
        public const string LiveCalculatedRate = "live_calculated_rate";
        public const string LiveCalculatedCost = "live_calculated_cost";
        public const string LiveOpenAmount = "live_open_amount";
        public const string LiveOpenUnits = "live_open_units";
        public const string UnitCost = "unit_cost";
        public const string Comment = "comment";
        public const string HasComment = "has_comment";
        public const string BillerNote = "biller_note";
        public const string HasBillerNote = "has_biller_note";
        public const string WipBalanceForwardUnits = "wip_balance_forward_units";
        public const string WipDetailLiveOpenUnits = "wip_detail_live_open_units";
        public const string WipBalanceForwardCost = "wip_balance_forward_cost";
        public const string WipDetailLiveOpenCost = "wip_detail_live_open_cost";
        public const string WipBalanceForwardAmount = "wip_balance_forward_amount";
        public const string WipDetailLiveOpenAmount = "wip_detail_live_open_amount";
        public const string BillingDecisionKey = "billing_decision_KEY";

        /// <summary>
        /// Int columns here use precision 10, the digit count of an int's largest value,
        /// 2,147,483,647. The default is DBNull, so a new row has no key rather than 0. This column
        /// is not persisted, although PrimaryKeyName names it.
        /// </summary>
        public static readonly DataColumnDescriptor BillingWorksheetKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: BillingWorksheetKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: false,
                allowDBNull: true
                );

        /// <summary>
        /// Like the worksheet key, this key is not persisted. The client, engagement, project and
        /// activity keys that follow are.
        /// </summary>
        public static readonly DataColumnDescriptor SheetEntryKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: SheetEntryKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: false,
                allowDBNull: true
                );

        /// <summary>
        /// From here on, most *_KEY columns are persisted with a DBNull default. StaffKey is the
        /// one *_KEY column after this point that is not persisted.
        /// </summary>
        public static readonly DataColumnDescriptor ClientKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: ClientKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        /// <summary>
        /// String columns default to an empty string instead of DBNull. The *_id columns are
        /// NVarChar of length 11 and are not persisted, except ProjectId.
        /// </summary>
        public static readonly DataColumnDescriptor ClientIdColumnDescriptor = new DataColumnDescriptor(
                columnName: ClientId,
                dataType: SqlDbType.NVarChar,
                precision: 11,
                scale: 0,
                defaultValue: string.Empty,
                persisted: false,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor GalsaVelscriptionColumnDescriptor = new DataColumnDescriptor(
                columnName: GalsaVelscription,
                dataType: SqlDbType.NVarChar,
                precision: 30,
                scale: 0,
                defaultValue: string.Empty,
                persisted: false,
                allowDBNull: true
                );

        /// <summary>
        /// At 250 characters, this is the longest bounded string column in the worksheet.
        /// </summary>
        public static readonly DataColumnDescriptor ClientName1ColumnDescriptor = new DataColumnDescriptor(
                columnName: ClientName1,
                dataType: SqlDbType.NVarChar,
                precision: 250,
                scale: 0,
                defaultValue: string.Empty,
                persisted: false,
                allowDBNull: true
                );

        /// <summary>
        /// One of three descriptors built with DataColumnDescriptorOptions.None instead of the
        /// named persisted and allowDBNull arguments; the others are Comment and BillerNote. What
        /// None sets is decided inside DataColumnDescriptor. All three also share the precision
        /// 1073741823.
        /// </summary>
        public static readonly DataColumnDescriptor ClientBillingInstructionsColumnDescriptor = new DataColumnDescriptor(
                columnName: ClientBillingInstructions,
                dataType: SqlDbType.NVarChar,
                precision: 1073741823,
                scale: 0,
                defaultValue: string.Empty,
                DataColumnDescriptorOptions.None
                );

        /// <summary>
        /// Persisted like the client's own key, with DBNull as the default until a value is
        /// assigned.
        /// </summary>
        public static readonly DataColumnDescriptor ClientPrincipalClientKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: ClientPrincipalClientKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor ClientOfficeKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: ClientOfficeKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor ClientPartnerStaffKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: ClientPartnerStaffKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor ClientManagerStaffKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: ClientManagerStaffKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor ClientAssociateStaffKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: ClientAssociateStaffKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor ClientEntityKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: ClientEntityKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        /// <summary>
        /// A 6-character string, the narrowest NVarChar in the worksheet. Like the other strings it
        /// defaults to empty.
        /// </summary>
        public static readonly DataColumnDescriptor ClientIndustryCodeColumnDescriptor = new DataColumnDescriptor(
                columnName: ClientIndustryCode,
                dataType: SqlDbType.NVarChar,
                precision: 6,
                scale: 0,
                defaultValue: string.Empty,
                persisted: false,
                allowDBNull: true
                );

        /// <summary>
        /// Not persisted, with a length of 30, matching the other descriptive text columns in this
        /// class.
        /// </summary>
        public static readonly DataColumnDescriptor ClientReferredByDescriptionColumnDescriptor = new DataColumnDescriptor(
                columnName: ClientReferredByDescription,
                dataType: SqlDbType.NVarChar,
                precision: 30,
                scale: 0,
                defaultValue: string.Empty,
                persisted: false,
                allowDBNull: true
                );

        /// <summary>
        /// Persisted Int key. Together with project_KEY, staff_KEY and activity_KEY it forms the
        /// set of keys that each row carries for its related records.
        /// </summary>
        public static readonly DataColumnDescriptor EngagementKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: EngagementKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        /// <summary>
        /// Same 11-character, non-persisted shape as client_id and staff_id.
        /// </summary>
        public static readonly DataColumnDescriptor EngagementIdColumnDescriptor = new DataColumnDescriptor(
                columnName: EngagementId,
                dataType: SqlDbType.NVarChar,
                precision: 11,
                scale: 0,
                defaultValue: string.Empty,
                persisted: false,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor EngagementOfficeKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: EngagementOfficeKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor EngagementBillerStaffKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: EngagementBillerStaffKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor EngagementReviewerStaffKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: EngagementReviewerStaffKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor EngagementManagerStaffKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: EngagementManagerStaffKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor EngagementEngagementTypeKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: EngagementEngagementTypeKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        /// <summary>
        /// A 60-character string, the same width as the activity GL account column, and not
        /// persisted.
        /// </summary>
        public static readonly DataColumnDescriptor EngagementGLAccountColumnDescriptor = new DataColumnDescriptor(
                columnName: EngagementGLAccount,
                dataType: SqlDbType.NVarChar,
                precision: 60,
                scale: 0,
                defaultValue: string.Empty,
                persisted: false,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor ProjectKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: ProjectKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        /// <summary>
        /// The only *_id column marked persisted; the client, engagement, staff and activity ids
        /// are all persisted: false.
        /// </summary>
        public static readonly DataColumnDescriptor ProjectIdColumnDescriptor = new DataColumnDescriptor(
                columnName: ProjectId,
                dataType: SqlDbType.NVarChar,
                precision: 11,
                scale: 0,
                defaultValue: string.Empty,
                persisted: true,
                allowDBNull: true
                );

        /// <summary>
        /// Stored as Int with precision 10, unlike the NVarChar id columns. Its default is
        /// therefore DBNull rather than an empty string.
        /// </summary>
        public static readonly DataColumnDescriptor ProjectProjectNumberColumnDescriptor = new DataColumnDescriptor(
                columnName: ProjectProjectNumber,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor ProjectDepartmentKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: ProjectDepartmentKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor ProjectResponsibleStaffKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: ProjectResponsibleStaffKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor ProjectAssignedStaffKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: ProjectAssignedStaffKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        /// <summary>
        /// Not persisted, unlike the staff__* key columns below it, which are all persisted.
        /// </summary>
        public static readonly DataColumnDescriptor StaffKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: StaffKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: false,
                allowDBNull: true
                );

        /// <summary>
        /// Same 11-character, non-persisted shape as the other id columns. It defaults to an empty
        /// string.
        /// </summary>
        public static readonly DataColumnDescriptor StaffIdColumnDescriptor = new DataColumnDescriptor(
                columnName: StaffId,
                dataType: SqlDbType.NVarChar,
                precision: 11,
                scale: 0,
                defaultValue: string.Empty,
                persisted: false,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor StaffOfficeKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: StaffOfficeKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor StaffDepartmentKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: StaffDepartmentKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor StaffSupervisorStaffKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: StaffSupervisorStaffKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor StaffStaffLevelKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: StaffStaffLevelKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor ActivityKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: ActivityKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor ActivityIdColumnDescriptor = new DataColumnDescriptor(
                columnName: ActivityId,
                dataType: SqlDbType.NVarChar,
                precision: 11,
                scale: 0,
                defaultValue: string.Empty,
                persisted: false,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor ActivityActivityMethodKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: ActivityActivityMethodKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        /// <summary>
        /// Bit columns use precision 1 and default to false. A new row therefore reads as not time
        /// until a value is set, even though null is allowed.
        /// </summary>
        public static readonly DataColumnDescriptor IsActivityTimeColumnDescriptor = new DataColumnDescriptor(
                columnName: IsActivityTime,
                dataType: SqlDbType.Bit,
                precision: 1,
                scale: 0,
                defaultValue: false,
                persisted: false,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor ActivityActivityClassKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: ActivityActivityClassKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        /// <summary>
        /// Same Bit shape and false default as is_activity_time. It is not persisted.
        /// </summary>
        public static readonly DataColumnDescriptor IsActivityBillableColumnDescriptor = new DataColumnDescriptor(
                columnName: IsActivityBillable,
                dataType: SqlDbType.Bit,
                precision: 1,
                scale: 0,
                defaultValue: false,
                persisted: false,
                allowDBNull: true
                );

        /// <summary>
        /// A 30-character string that is not persisted, like the client description columns.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityClassDescriptionColumnDescriptor = new DataColumnDescriptor(
                columnName: ActivityClassDescription,
                dataType: SqlDbType.NVarChar,
                precision: 30,
                scale: 0,
                defaultValue: string.Empty,
                persisted: false,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor ActivityActivityCategoryKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: ActivityActivityCategoryKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor ActivityGLAccountColumnDescriptor = new DataColumnDescriptor(
                columnName: ActivityGLAccount,
                dataType: SqlDbType.NVarChar,
                precision: 60,
                scale: 0,
                defaultValue: string.Empty,
                persisted: false,
                allowDBNull: true
                );

        /// <summary>
        /// SmallDateTime keeps time only to the minute, so seconds are lost in any value stored in
        /// this column. It defaults to DBNull and is persisted.
        /// </summary>
        public static readonly DataColumnDescriptor EntryDateColumnDescriptor = new DataColumnDescriptor(
                columnName: EntryDate,
                dataType: SqlDbType.SmallDateTime,
                precision: 16,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        /// <summary>
        /// The live_* money columns are Decimal 17,2 with a default of 0 and are not persisted. The
        /// largest value is 999,999,999,999,999.99.
        /// </summary>
        public static readonly DataColumnDescriptor LiveCalculatedRateColumnDescriptor = new DataColumnDescriptor(
                columnName: LiveCalculatedRate,
                dataType: SqlDbType.Decimal,
                precision: 17,
                scale: 2,
                defaultValue: 0,
                persisted: false,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor LiveCalculatedCostColumnDescriptor = new DataColumnDescriptor(
                columnName: LiveCalculatedCost,
                dataType: SqlDbType.Decimal,
                precision: 17,
                scale: 2,
                defaultValue: 0,
                persisted: false,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor LiveOpenAmountColumnDescriptor = new DataColumnDescriptor(
                columnName: LiveOpenAmount,
                dataType: SqlDbType.Decimal,
                precision: 17,
                scale: 2,
                defaultValue: 0,
                persisted: false,
                allowDBNull: true
                );

        /// <summary>
        /// Units use the narrower Decimal 9,2, which leaves 7 digits before the point, so the
        /// largest value is 9,999,999.99.
        /// </summary>
        public static readonly DataColumnDescriptor LiveOpenUnitsColumnDescriptor = new DataColumnDescriptor(
                columnName: LiveOpenUnits,
                dataType: SqlDbType.Decimal,
                precision: 9,
                scale: 2,
                defaultValue: 0,
                persisted: false,
                allowDBNull: true
                );

        /// <summary>
        /// Decimal 9,4 keeps four places after the point, which leaves 5 before it, for a largest
        /// value of 99,999.9999. Unlike the live columns, it defaults to DBNull and is persisted.
        /// </summary>
        public static readonly DataColumnDescriptor UnitCostColumnDescriptor = new DataColumnDescriptor(
                columnName: UnitCost,
                dataType: SqlDbType.Decimal,
                precision: 9,
                scale: 4,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        /// <summary>
        /// Built with the options overload, like client__billing_instructions. It defaults to an
        /// empty string.
        /// </summary>
        public static readonly DataColumnDescriptor CommentColumnDescriptor = new DataColumnDescriptor(
                columnName: Comment,
                dataType: SqlDbType.NVarChar,
                precision: 1073741823,
                scale: 0,
                defaultValue: string.Empty,
                DataColumnDescriptorOptions.None
                );

        /// <summary>
        /// A separate Bit column with a false default. Nothing in this class derives it from
        /// comment, so the two values are set independently.
        /// </summary>
        public static readonly DataColumnDescriptor HasCommentColumnDescriptor = new DataColumnDescriptor(
                columnName: HasComment,
                dataType: SqlDbType.Bit,
                precision: 1,
                scale: 0,
                defaultValue: false,
                persisted: false,
                allowDBNull: true
                );

        /// <summary>
        /// Same shape and options overload as comment, paired with has_biller_note just below.
        /// </summary>
        public static readonly DataColumnDescriptor BillerNoteColumnDescriptor = new DataColumnDescriptor(
                columnName: BillerNote,
                dataType: SqlDbType.NVarChar,
                precision: 1073741823,
                scale: 0,
                defaultValue: string.Empty,
                DataColumnDescriptorOptions.None
                );

        /// <summary>
        /// Like has_comment, it defaults to false and is not tied by this code to the biller_note
        /// text.
        /// </summary>
        public static readonly DataColumnDescriptor HasBillerNoteColumnDescriptor = new DataColumnDescriptor(
                columnName: HasBillerNote,
                dataType: SqlDbType.Bit,
                precision: 1,
                scale: 0,
                defaultValue: false,
                persisted: false,
                allowDBNull: true
                );

        /// <summary>
        /// WIP units use the 9,2 shape and default to 0, like live_open_units. They are not
        /// persisted.
        /// </summary>
        public static readonly DataColumnDescriptor WipBalanceForwardUnitsColumnDescriptor = new DataColumnDescriptor(
                columnName: WipBalanceForwardUnits,
                dataType: SqlDbType.Decimal,
                precision: 9,
                scale: 2,
                defaultValue: 0,
                persisted: false,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor WipDetailLiveOpenUnitsColumnDescriptor = new DataColumnDescriptor(
                columnName: WipDetailLiveOpenUnits,
                dataType: SqlDbType.Decimal,
                precision: 9,
                scale: 2,
                defaultValue: 0,
                persisted: false,
                allowDBNull: true
                );

        /// <summary>
        /// WIP cost columns use Decimal 17,2 with a default of 0 and are not persisted.
        /// </summary>
        public static readonly DataColumnDescriptor WipBalanceForwardCostColumnDescriptor = new DataColumnDescriptor(
                columnName: WipBalanceForwardCost,
                dataType: SqlDbType.Decimal,
                precision: 17,
                scale: 2,
                defaultValue: 0,
                persisted: false,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor WipDetailLiveOpenCostColumnDescriptor = new DataColumnDescriptor(
                columnName: WipDetailLiveOpenCost,
                dataType: SqlDbType.Decimal,
                precision: 17,
                scale: 2,
                defaultValue: 0,
                persisted: false,
                allowDBNull: true
                );

        /// <summary>
        /// Unlike the WIP units and cost columns, the two WIP amount columns default to DBNull and
        /// are persisted.
        /// </summary>
        public static readonly DataColumnDescriptor WipBalanceForwardAmountColumnDescriptor = new DataColumnDescriptor(
                columnName: WipBalanceForwardAmount,
                dataType: SqlDbType.Decimal,
                precision: 17,
                scale: 2,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        public static readonly DataColumnDescriptor WipDetailLiveOpenAmountColumnDescriptor = new DataColumnDescriptor(
                columnName: WipDetailLiveOpenAmount,
                dataType: SqlDbType.Decimal,
                precision: 17,
                scale: 2,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        /// <summary>
        /// The last column in the collection. It is a persisted Int key that starts as DBNull.
        /// </summary>
        public static readonly DataColumnDescriptor BillingDecisionKeyColumnDescriptor = new DataColumnDescriptor(
                columnName: BillingDecisionKey,
                dataType: SqlDbType.Int,
                precision: 10,
                scale: 0,
                defaultValue: DBNull.Value,
                persisted: true,
                allowDBNull: true
                );

        /// <summary>
        /// Singleton created during static initialization. The private constructor on the next
        /// lines prevents any other instance.
        /// </summary>
        private static readonly BillingWorksheetEntity instance = new BillingWorksheetEntity();
        public static BillingWorksheetEntity Instance { get => instance; }
        private BillingWorksheetEntity() { }

        public override string TableName => _TableName;

        /// <summary>
        /// Names billing_worksheet_KEY as the key, even though that column's descriptor has
        /// persisted set to false.
        /// </summary>
        public override string PrimaryKeyName => BillingWorksheetKey;

        /// <summary>
        /// Static cache, null until the first read of ColumnDescriptors builds the collection.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors = null;
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Built once and then reused. A new column needs a name constant, a descriptor and
                // an entry in this array; a descriptor left out of the array never appears in the
                // collection.
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new DataColumnDescriptorCollection(
                       new DataColumnDescriptor[]
                       {
                            BillingWorksheetKeyColumnDescriptor,
                            SheetEntryKeyColumnDescriptor,
                            ClientKeyColumnDescriptor,
                            ClientIdColumnDescriptor,
                            GalsaVelscriptionColumnDescriptor,
                            ClientName1ColumnDescriptor,
                            ClientBillingInstructionsColumnDescriptor,
                            ClientPrincipalClientKeyColumnDescriptor,
                            ClientOfficeKeyColumnDescriptor,
                            ClientPartnerStaffKeyColumnDescriptor,
                            ClientManagerStaffKeyColumnDescriptor,
                            ClientAssociateStaffKeyColumnDescriptor,
                            ClientEntityKeyColumnDescriptor,
                            ClientIndustryCodeColumnDescriptor,
                            ClientReferredByDescriptionColumnDescriptor,
                            EngagementKeyColumnDescriptor,
                            EngagementIdColumnDescriptor,
                            EngagementOfficeKeyColumnDescriptor,
                            EngagementBillerStaffKeyColumnDescriptor,
                            EngagementReviewerStaffKeyColumnDescriptor,
                            EngagementManagerStaffKeyColumnDescriptor,
                            EngagementEngagementTypeKeyColumnDescriptor,
                            EngagementGLAccountColumnDescriptor,
                            ProjectKeyColumnDescriptor,
                            ProjectIdColumnDescriptor,
                            ProjectProjectNumberColumnDescriptor,
                            ProjectDepartmentKeyColumnDescriptor,
                            ProjectResponsibleStaffKeyColumnDescriptor,
                            ProjectAssignedStaffKeyColumnDescriptor,
                            StaffKeyColumnDescriptor,
                            StaffIdColumnDescriptor,
                            StaffOfficeKeyColumnDescriptor,
                            StaffDepartmentKeyColumnDescriptor,
                            StaffSupervisorStaffKeyColumnDescriptor,
                            StaffStaffLevelKeyColumnDescriptor,
                            ActivityKeyColumnDescriptor,
                            ActivityIdColumnDescriptor,
                            ActivityActivityMethodKeyColumnDescriptor,
                            IsActivityTimeColumnDescriptor,
                            ActivityActivityClassKeyColumnDescriptor,
                            IsActivityBillableColumnDescriptor,
                            ActivityClassDescriptionColumnDescriptor,
                            ActivityActivityCategoryKeyColumnDescriptor,
                            ActivityGLAccountColumnDescriptor,
                            EntryDateColumnDescriptor,
                            LiveCalculatedRateColumnDescriptor,
                            LiveCalculatedCostColumnDescriptor,
                            LiveOpenAmountColumnDescriptor,
                            LiveOpenUnitsColumnDescriptor,
                            UnitCostColumnDescriptor,
                            CommentColumnDescriptor,
                            HasCommentColumnDescriptor,
                            BillerNoteColumnDescriptor,
                            HasBillerNoteColumnDescriptor,
                            WipBalanceForwardUnitsColumnDescriptor,
                            WipDetailLiveOpenUnitsColumnDescriptor,
                            WipBalanceForwardCostColumnDescriptor,
                            WipDetailLiveOpenCostColumnDescriptor,
                            WipBalanceForwardAmountColumnDescriptor,
                            WipDetailLiveOpenAmountColumnDescriptor,
                            BillingDecisionKeyColumnDescriptor
                       });
                }

                return _columnDescriptors;
            }
        }

        /// <summary>
        /// Always false, the same as the portlet entity, although many single columns here are
        /// marked persisted.
        /// </summary>
        public override bool PersistChanges
        {
            get
            {
                return false;
            }
        }
    }
}
