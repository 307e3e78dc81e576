/*
 * Describes the Sheet_Entry table to a shared data layer as one singleton entity. String constants
 * name its columns, joined lookup columns and foreign-key relations, and static
 * DataColumnDescriptor fields give each column's SQL type, size and default. A lazily built
 * ColumnDescriptors collection gathers those descriptors, AddRelations wires parent tables to this
 * one inside a DataSet, and RelatedTables names Timer as a child keyed by sheet_entry_KEY.
 * GetHistory loads Sheet_Entry history first, then the history of custom values, link groups and
 * timers tied to the same sheet entries. ShouldInnerJoin lets report queries choose inner or left
 * joins to four lookup tables.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Sheet Entry
    /// </summary>
    [CLSCompliant(false)]
    public class SheetEntryEntity : EntityBase, IEntitySupportsReportingJoinOverride          
    {
                 
        /// <summary>
        /// Built during static initialization, before the descriptor fields declared further down
        /// get their values, because static field initializers run in textual order. The private
        /// constructor is empty, so nothing reads those fields yet. If the constructor ever touched
        /// ColumnDescriptors or a descriptor field, it would see null there.
        /// </summary>
        private static readonly SheetEntryEntity instance = new SheetEntryEntity();

		/// <summary>
		/// Serves as the child side of every relation in AddRelations and as the suffix of the
		/// "History_Of_Sheet_Entry" table that GetHistory queries.
		/// </summary>
		public const string _TableName = @"Sheet_Entry";
		/// <summary>
		/// PrimaryKeyName returns this name, and GetHistory projects the history rows down to this
		/// column.
		/// </summary>
		public const string SheetEntryKey = @"sheet_entry_KEY";
		public const string RowVersion = @"row_version";
		public const string UpdateStaffKey = @"update__staff_KEY";

		public const string ClientKey = @"client_KEY";
		public const string ClientClientId = @"client__client_id";
		public const string GalsaVelscription = @"client__description";
		public const string EngagementKey = @"engagement_KEY";
		public const string EngagementDescription = @"engagement__description";
		public const string EngagementEngagementTemplateEngagementTemplateId = @"engagement__engagement_template__engagement_template_id";
		public const string ActivityKey = @"activity_KEY";
		public const string ActivityActivityId = @"activity__activity_id";
		public const string ActivityDescription = @"activity__description";
		public const string EntryDate = @"entry_date";
		public const string StaffBillingRateKey = @"staff_billing_rate_KEY";
		public const string Units = @"units";
		public const string UnitCost = @"unit_cost";
		public const string UnitPrice = @"unit_price";
		public const string Amount = @"amount";
		public const string CalculatedAmount = @"calculated_amount";
		public const string Comment = @"comment";
		public const string BillerNote = @"biller_note";
		public const string SheetEntryTypeKey = @"sheet_entry_type_KEY";
		public const string IntegrationApplicationKey = @"integration_application_KEY";
		public const string ProjectKey = @"project_KEY";
		public const string ProjectTemplateProjectTemplateId = @"project_template__project_template_id";
		public const string ProjectDescription = @"project__description";
		public const string TaskKey = @"task_KEY";
		public const string ActivityActivityClassKey = @"activity__activity_class_KEY";
		public const string ActivityActivityMethodKey = @"activity__activity_method_KEY";
		public const string BillingRateTypeDescription = @"billing_rate_type__description";
		public const string Billed = @"billed";
		public const string Complete = @"complete";
		public const string AmountIsOverridden = @"amount_is_overridden";
		public const string OpenDate = @"open_date";
		public const string PostedOpenAmount = @"posted_open_amount";
		public const string PostedOpenUnits = @"posted_open_units";
		public const string LiveOpenAmount = @"live_open_amount";
		public const string LiveOpenUnits = @"live_open_units";
		public const string SheetDate = @"sheet_date";
		public const string TimerKey = @"timer_KEY";
		public const string TimerStartUtc = @"timer_start_utc";
		public const string StaffKey = @"staff_KEY";
		public const string StaffStaffId = @"staff__staff_id";
		public const string StaffDescription = @"staff__description";
		public const string SheetKey = @"sheet_KEY";
		public const string ApprovedDate = @"approved_date";
		public const string ApprovedStaffKey = @"approved__staff_KEY";
		public const string ApprovedStaffId = @"approved__staff_id";
		public const string ApprovedDescription = @"approved__description";
		public const string PostedDate = @"posted_date";
		public const string PostedStaffKey = @"posted__staff_KEY";
		public const string PostedStaffId = @"posted__staff_id";
		public const string PostedDescription = @"posted__description";
        public const string TaskTaskOrderDescription = @"task__task_order_description";
      
		
		public const String HasCustomValues = "sheet_entry_has_custom_values";
		public const String Active_Timer_Only = "active_timers_only";

		/// <summary>
		/// Each relation name is "FK_" + child table + "__" + parent table, so this one is
		/// "FK_Sheet_Entry__" followed by ActivityEntity._TableName. Because these are const, every
		/// referenced _TableName must itself stay a const string or the build fails.
		/// </summary>
		public const String RelationToActivity = "FK_" + _TableName + "__" + ActivityEntity._TableName;
		public const string RelationToClient = "FK_" + _TableName + "__" + ClientEntity._TableName;
		public const string RelationToEngagement = "FK_" + _TableName + "__" + EngagementEntity._TableName;		
		public const string RelationToSheetEntryType = "FK_" + _TableName + "__" + SheetEntryTypeEntity._TableName;
		public const string RelationToStaff = "FK_" + _TableName + "__" + StaffEntity._TableName;
		public const String RelationToStaffBillingRate = "FK_" + _TableName + "__" + StaffBillingRateEntity._TableName;
		public const String RelationToProject = "FK_" + _TableName + "__" + ProjectEntity._TableName;
		public const String RelationToTask = "FK_" + _TableName + "__" + TaskEntity._TableName;
        public const string RelationToTimer = "FK_" + _TableName + "__" + TimerEntity._TableName;

        #region - Get History -

        /// <summary>
        /// The base call gathers Sheet_Entry history for the caller's restriction first. Each later
        /// call builds its own restriction from the "History_Of_Sheet_Entry" rows that match that
        /// same restriction, so dependent rows are matched against history keys rather than live
        /// rows.
        /// </summary>
        public override void GetHistory(HistoryContext context, Expression restriction, History parent)
        {
            base.GetHistory(context, restriction, parent);

            // Keeps custom-value history whose custom field appears in the custom-field history
            // for the Sheet_Entry table information key, and whose row key is one of the
            // sheet_entry_KEY values from the matching Sheet_Entry history rows. The & combines
            // both conditions into one restriction expression.
            var customFieldHistoryRestriction =
                Fields.CustomFieldKey.In(
                    new TableReference("History_Of_" + CustomFieldEntity._TableName)
                        .Restrict(Fields.TableInformationKey == TableInfo.SheetEntry.TableInformationKey).DropAllBut(
                            Fields.CustomFieldKey)) &
                Fields.RowKey.In(
                    new TableReference("History_Of_" + _TableName).Restrict(restriction).DropAllBut(
                        Fields.SheetEntryKey));
            CustomValueEntity.Instance.GetHistory(context, customFieldHistoryRestriction, null);

            // In C#, == binds tighter than &. So this reads as (table information key equals the
            // Sheet_Entry one) & (row key in the history subquery), not as a comparison against
            // the whole & result.
            var linkGroupHistoryRestriction =
                Fields.TableInformationKey == TableInfo.SheetEntry.TableInformationKey &
                Fields.RowKey.In(
                    new TableReference("History_Of_" + _TableName).Restrict(restriction).DropAllBut(
                        Fields.SheetEntryKey));
            LinkGroupEntity.Instance.GetHistory(context, linkGroupHistoryRestriction, null);

            // Uses the same history subquery as above, but matches it on the child's own
            // sheet_entry_KEY column. Timer rows carry that key directly, as RelatedTables shows,
            // rather than a generic row key plus a table id.
            var parentRestriction = Fields.SheetEntryKey.In(new TableReference("History_Of_" + _TableName).Restrict(restriction).DropAllBut(
                        Fields.SheetEntryKey));

            // Timers come last and, like custom values and link groups, are passed a null parent.
            TimerEntity.Instance.GetHistory(context, parentRestriction, null);
        }

        #endregion

        /// <summary>
        /// This property is the only way to get an instance, because the constructor is private.
        /// Every caller therefore shares this object and the static descriptor collection it
        /// returns.
        /// </summary>
        public static SheetEntryEntity Instance
        {
            get { return instance; }
        }

        private SheetEntryEntity()
        {            
        }
        /// <summary>
        /// Each call passes the parent table and its column, then Sheet_Entry and its foreign-key
        /// column. Seven parent tables are wired here. Staff and timer have relation-name constants
        /// above but no call here.
        /// </summary>
        public override void AddRelations(DataSet ds)
        {

			DataSetTools.AddRelation(ds, ActivityEntity._TableName, ActivityEntity.ActivityKey, _TableName, ActivityKey);
			// Unlike the other calls, the parent column is given as this class's ClientKey
			// ("client_KEY") rather than as a constant from ClientEntity.
			DataSetTools.AddRelation(ds, ClientEntity._TableName, ClientKey, _TableName, ClientKey);
			DataSetTools.AddRelation(ds, EngagementEntity._TableName, EngagementEntity.EngagementKey, _TableName, EngagementKey);
			DataSetTools.AddRelation(ds, SheetEntryTypeEntity._TableName, SheetEntryTypeEntity.SheetEntryTypeKey, _TableName, SheetEntryTypeKey);
			DataSetTools.AddRelation(ds, StaffBillingRateEntity._TableName, StaffBillingRateEntity.StaffBillingRateKey, _TableName, StaffBillingRateKey);
			DataSetTools.AddRelation(ds, ProjectEntity._TableName, ProjectEntity.ProjectKey, _TableName, ProjectKey);
			DataSetTools.AddRelation(ds, TaskEntity._TableName, TaskEntity.TaskKey, _TableName, TaskKey);
					}

        #region Implementation of IEntity

        public override String TableName
        {
            get { return _TableName; }
       }

		public override string PrimaryKeyName
		{
			// Returns the same string as the first descriptor in ColumnDescriptors,
			// SheetEntryKeyColumnDescriptor.
			get { return SheetEntryKey; }
		}

        /// <summary>
        /// Builds a fresh collection on every read. Its one entry ties Timer rows to Sheet_Entry
        /// through sheet_entry_KEY on both sides.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables 
        {
            get 
            {
                return new RelatedTableEntryCollection
                (
                    new RelatedTableEntry(TimerEntity._TableName, SheetEntryKey, _TableName, SheetEntryKey)
                );
            }
        }

		/// <summary>
		/// Static, so it is shared through the single instance. It stays null until
		/// ColumnDescriptors is first read, and the NotNull mark holds only after that read.
		/// </summary>
		[NotNull] private static DataColumnDescriptorCollection _columnDescriptors;

		public override DataColumnDescriptorCollection ColumnDescriptors 
		{
			get
			{
				// The first read builds the collection, and later reads return that same object.
				// By the time an instance exists, static initialization has finished, so every
				// descriptor field used below is already set.
				if(_columnDescriptors == null)
				{
					// IntegrationApplicationDescription and EducationCourseScheduleItemKey are
					// descriptor fields even though they lack the ColumnDescriptor suffix. A new
					// column needs both a static field and an entry in this list to be part of
					// this collection.
					_columnDescriptors = new DataColumnDescriptorCollection(
						SheetEntryKeyColumnDescriptor,
						RowVersionColumnDescriptor,
						UpdateStaffKeyColumnDescriptor,
						ClientKeyColumnDescriptor,
						ClientClientIdColumnDescriptor,
						GalsaVelscriptionColumnDescriptor,
						EngagementKeyColumnDescriptor,
						EngagementDescriptionColumnDescriptor,
						EngagementEngagementTemplateEngagementTemplateIdColumnDescriptor,
						ActivityKeyColumnDescriptor,
						ActivityActivityIdColumnDescriptor,
						ActivityDescriptionColumnDescriptor,
						EntryDateColumnDescriptor,
						StaffBillingRateKeyColumnDescriptor,
						UnitsColumnDescriptor,
						UnitCostColumnDescriptor,
						UnitPriceColumnDescriptor,
						AmountColumnDescriptor,
						CalculatedAmountColumnDescriptor,
						AmountIsOverriddenColumnDescriptor,
						CommentColumnDescriptor,
						BillerNoteColumnDescriptor,
						SheetEntryTypeKeyColumnDescriptor,
                        IntegrationApplicationKeyColumnDescriptor,
                        IntegrationApplicationDescription,

                        ActivityActivityClassKeyColumnDescriptor,
                        ActivityActivityMethodKeyColumnDescriptor,
						BillingRateTypeDescriptionColumnDescriptor,
						BilledColumnDescriptor,
						CompleteColumnDescriptor,
						OpenDateColumnDescriptor,
						PostedOpenAmountColumnDescriptor,
						PostedOpenUnitsColumnDescriptor,
						LiveOpenAmountColumnDescriptor,
						LiveOpenUnitsColumnDescriptor,
						StaffKeyColumnDescriptor,
						StaffDescriptionColumnDescriptor,
						StaffStaffIdColumnDescriptor,
						TimerKeyColumnDescriptor,

						SheetDateColumnDescriptor,
						ApprovedDateColumnDescriptor,
						ApprovedStaffKeyColumnDescriptor,
						ApprovedDescriptionColumnDescriptor,
						ApprovedStaffIdColumnDescriptor,
						PostedDateColumnDescriptor,
						PostedStaffKeyColumnDescriptor,
						PostedStaffIdColumnDescriptor,
						PostedDescriptionColumnDescriptor,
												ProjectKeyColumnDescriptor,
						ProjectTemplateProjectTemplateIdColumnDescriptor,
						ProjectDescriptionColumnDescriptor,
						TaskKeyColumnDescriptor,
						TaskTaskOrderDescriptionColumnDescriptor,
                        EducationCourseScheduleItemKey
						);					
				}
				return _columnDescriptors;
			}
		}

		/// <summary>
		/// In this common form the arguments run name, SQL type, size or precision, scale, default
		/// value, then two flags. Most descriptors here default to DBNull.Value; the exceptions are
		/// commented where they occur.
		/// </summary>
		public static readonly DataColumnDescriptor SheetEntryKeyColumnDescriptor =
				new DataColumnDescriptor(
						@"sheet_entry_KEY",
						SqlDbType.Int,
						10,
						0,
						System.DBNull.Value,
						true, true);

		/// <summary>
		/// Timestamp is SQL Server's server-generated row version, which is why size and scale are
		/// both 0 here.
		/// </summary>
		public static readonly DataColumnDescriptor RowVersionColumnDescriptor =
				new DataColumnDescriptor(
						@"row_version",
						SqlDbType.Timestamp,
						0,
						0,
						System.DBNull.Value,
						true, true);
		
		public static readonly DataColumnDescriptor UpdateStaffKeyColumnDescriptor =
				new DataColumnDescriptor(
						@"update__staff_KEY",
						SqlDbType.Int,
						10,
						0,
						System.DBNull.Value,
						true, true);

		public static readonly DataColumnDescriptor ClientKeyColumnDescriptor =
				new DataColumnDescriptor(
						@"client_KEY",
						SqlDbType.Int,
						10,
						0,
						System.DBNull.Value,
						true, true);

		public static readonly DataColumnDescriptor GalsaVelscriptionColumnDescriptor =
				new DataColumnDescriptor(
						@"client__description",
						SqlDbType.NVarChar,
						30,
						0,
						System.DBNull.Value,
						true, false);

		public static readonly DataColumnDescriptor ClientClientIdColumnDescriptor =
				new DataColumnDescriptor(
						@"client__client_id",
						SqlDbType.NVarChar,
						11,
						0,
						System.DBNull.Value,
						true, false);

		public static readonly DataColumnDescriptor EngagementKeyColumnDescriptor =
				new DataColumnDescriptor(
						@"engagement_KEY",
						SqlDbType.Int,
						10,
						0,
						System.DBNull.Value,
						true, true);

		public static readonly DataColumnDescriptor EngagementDescriptionColumnDescriptor =
				new DataColumnDescriptor(
						@"engagement__description",
						SqlDbType.NVarChar,
						30,
						0,
						System.DBNull.Value,
						true, false);

		public static readonly DataColumnDescriptor EngagementEngagementTemplateEngagementTemplateIdColumnDescriptor =
				new DataColumnDescriptor(
						@"engagement__engagement_template__engagement_template_id",
						SqlDbType.NVarChar,
						11,
						0,
						System.DBNull.Value,
						true, false);

		public static readonly DataColumnDescriptor ActivityKeyColumnDescriptor =
				new DataColumnDescriptor(
						@"activity_KEY",
						SqlDbType.Int,
						10,
						0,
						System.DBNull.Value,
						true, true);

		public static readonly DataColumnDescriptor ActivityDescriptionColumnDescriptor =
				new DataColumnDescriptor(
						@"activity__description",
						SqlDbType.NVarChar,
						30,
						0,
						System.DBNull.Value,
						true, false);

		public static readonly DataColumnDescriptor ActivityActivityIdColumnDescriptor =
				new DataColumnDescriptor(
						@"activity__activity_id",
						SqlDbType.NVarChar,
						11,
						0,
						System.DBNull.Value,
						true, false);

		/// <summary>
		/// SmallDateTime keeps values only to the minute, so SQL Server rounds any seconds when the
		/// value is stored.
		/// </summary>
		public static readonly DataColumnDescriptor EntryDateColumnDescriptor =
				new DataColumnDescriptor(
						@"entry_date",
						SqlDbType.SmallDateTime,
						16,
						0,
						System.DBNull.Value,
						true, true);

		public static readonly DataColumnDescriptor StaffBillingRateKeyColumnDescriptor =
				new DataColumnDescriptor(
						@"staff_billing_rate_KEY",
						SqlDbType.Int,
						10,
						0,
						System.DBNull.Value,
						true, true);

		/// <summary>
		/// With precision 9 and scale 2, units can reach 9,999,999.99. The amount and
		/// calculated_amount columns below share this range.
		/// </summary>
		public static readonly DataColumnDescriptor UnitsColumnDescriptor =
				new DataColumnDescriptor(
						@"units",
						SqlDbType.Decimal,
						9,
						2,
						System.DBNull.Value,
						true, true);

		/// <summary>
		/// Scale 4 leaves five whole digits, so unit cost and, below, unit price can reach
		/// 99,999.9999.
		/// </summary>
		public static readonly DataColumnDescriptor UnitCostColumnDescriptor =
				new DataColumnDescriptor(
						@"unit_cost",
						SqlDbType.Decimal,
						9,
						4,
						System.DBNull.Value,
						true, true);

		public static readonly DataColumnDescriptor UnitPriceColumnDescriptor =
				new DataColumnDescriptor(
						@"unit_price",
						SqlDbType.Decimal,
						9,
						4,
						System.DBNull.Value,
						true, true);

		public static readonly DataColumnDescriptor AmountColumnDescriptor =
				new DataColumnDescriptor(
						@"amount",
						SqlDbType.Decimal,
						9,
						2,
						System.DBNull.Value,
						true, true);

		public static readonly DataColumnDescriptor CalculatedAmountColumnDescriptor =
				new DataColumnDescriptor(
						@"calculated_amount",
						SqlDbType.Decimal,
						9,
						2,
						System.DBNull.Value,
						true, true);

        /// <summary>
        /// Unlike most descriptors, this one defaults to false instead of DBNull.Value and ends
        /// with the flags false, true.
        /// </summary>
        public static readonly DataColumnDescriptor AmountIsOverriddenColumnDescriptor =
				new DataColumnDescriptor("amount_is_overridden", SqlDbType.Bit, 1, 0, false, false, true);
		
		/// <summary>
		/// Size 1073741823 is 2^30 − 1, SQL Server's nvarchar(max) character limit. This form
		/// passes the Latin1_General_CI_AS collation (case-insensitive, accent-sensitive), an empty
		/// string and an options value in place of a default and two flags.
		/// </summary>
		public static readonly DataColumnDescriptor CommentColumnDescriptor =
				new DataColumnDescriptor(
						@"comment",
						SqlDbType.NVarChar,
						1073741823,
						0,
						String.Intern(@"Latin1_General_CI_AS"),
						"",
						DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor BillerNoteColumnDescriptor =
				new DataColumnDescriptor(
						@"biller_note",
						SqlDbType.NVarChar,
						1073741823,
						0,
						String.Intern(@"Latin1_General_CI_AS"),
						"",
						DataColumnDescriptorOptions.None);

		/// <summary>
		/// Defaults to 1 rather than DBNull.Value, and its first flag is false where the table's
		/// other key columns pass true.
		/// </summary>
		public static readonly DataColumnDescriptor SheetEntryTypeKeyColumnDescriptor =
				new DataColumnDescriptor(
						@"sheet_entry_type_KEY",
						SqlDbType.Int,
						10,
						0,
						1,
						false, true);

        /// <summary>
        /// Passes C# null as its default, where the other key columns pass DBNull.Value.
        /// </summary>
        public static readonly DataColumnDescriptor IntegrationApplicationKeyColumnDescriptor =
            new DataColumnDescriptor(
                @"integration_application_KEY",
                SqlDbType.Int,
                10,
                0,
                null,
                true, true);

        /// <summary>
        /// Marked CalculatedField through its options value rather than through the flag pair. It
        /// uses the same nvarchar(max) size and collation as comment.
        /// </summary>
        public static readonly DataColumnDescriptor IntegrationApplicationDescription =
				new DataColumnDescriptor(
						@"integration_application__description",
						SqlDbType.NVarChar,
						1073741823,
						0,
						String.Intern(@"Latin1_General_CI_AS"),
						"",
						DataColumnDescriptorOptions.CalculatedField);

		public static readonly DataColumnDescriptor ProjectKeyColumnDescriptor =
				new DataColumnDescriptor(
						@"project_KEY",
						SqlDbType.Int,
						10,
						0,
						System.DBNull.Value,
						true, true);

		public static readonly DataColumnDescriptor ProjectDescriptionColumnDescriptor =
				new DataColumnDescriptor(
						@"project__description",
						SqlDbType.NVarChar,
						30,
						0,
						System.DBNull.Value,
						true, false);

		public static readonly DataColumnDescriptor ProjectTemplateProjectTemplateIdColumnDescriptor =
				new DataColumnDescriptor(
						@"project_template__project_template_id",
						SqlDbType.NVarChar,
						11,
						0,
						System.DBNull.Value,
						true, false);

		public static readonly DataColumnDescriptor TaskKeyColumnDescriptor =
				new DataColumnDescriptor(
						@"task_KEY",
						SqlDbType.Int,
						10,
						0,
						System.DBNull.Value,
						true, true);

		/// <summary>
		/// Uses the options form with NotEditable, without a collation argument, and defaults to
		/// DBNull.Value.
		/// </summary>
		public static readonly DataColumnDescriptor EducationCourseScheduleItemKey = new DataColumnDescriptor(
            @"education_course__schedule_item_KEY",
            SqlDbType.Int,
            10,
            0,
            System.DBNull.Value,
            DataColumnDescriptorOptions.NotEditable);

		public static readonly DataColumnDescriptor ActivityActivityClassKeyColumnDescriptor =
				new DataColumnDescriptor(
						@"activity__activity_class_KEY",
						SqlDbType.Int,
						10,
						0,
						System.DBNull.Value,
						true, false);

		public static readonly DataColumnDescriptor ActivityActivityMethodKeyColumnDescriptor =
				new DataColumnDescriptor(
						@"activity__activity_method_KEY",
						SqlDbType.Int,
						10,
						0,
						System.DBNull.Value,
						true, false);

		public static readonly DataColumnDescriptor BillingRateTypeDescriptionColumnDescriptor =
				new DataColumnDescriptor(
						@"billing_rate_type__description",
						SqlDbType.NVarChar,
						30,
						0,
						System.DBNull.Value,
						true, false);

		/// <summary>
		/// Both bit columns default to false with both flags false.
		/// </summary>
		public static readonly DataColumnDescriptor BilledColumnDescriptor =
				new DataColumnDescriptor("billed", SqlDbType.Bit, 1, 0, false, false, false);

		public static readonly DataColumnDescriptor CompleteColumnDescriptor =
				new DataColumnDescriptor("complete", SqlDbType.Bit, 1, 0, false, false, false);

		/// <summary>
		/// The live open amount and units default to 0 rather than DBNull.Value, with both flags
		/// false. Precision 17 at scale 2 lets the amount reach 999,999,999,999,999.99, while
		/// live_open_units, with precision 9, stops at 9,999,999.99.
		/// </summary>
		public static readonly DataColumnDescriptor LiveOpenAmountColumnDescriptor =
				new DataColumnDescriptor(
						@"live_open_amount",
						SqlDbType.Decimal,
						17,
						2,
						0,
						false, false);

		public static readonly DataColumnDescriptor LiveOpenUnitsColumnDescriptor =
				new DataColumnDescriptor(
						@"live_open_units",
						SqlDbType.Decimal,
						9,
						2,
						0,
						false, false);

		/// <summary>
		/// Same SmallDateTime shape as entry_date: minute precision, defaulting to DBNull.Value.
		/// </summary>
		public static readonly DataColumnDescriptor SheetDateColumnDescriptor =
				new DataColumnDescriptor(
						@"sheet_date",
						SqlDbType.SmallDateTime,
						16,
						0,
						System.DBNull.Value,
						true, true);

		public static readonly DataColumnDescriptor StaffKeyColumnDescriptor =
				new DataColumnDescriptor(
						@"staff_KEY",
						SqlDbType.Int,
						10,
						0,
						System.DBNull.Value,
						true, true);

		public static readonly DataColumnDescriptor StaffDescriptionColumnDescriptor =
				new DataColumnDescriptor(
						@"staff__description",
						SqlDbType.NVarChar,
						30,
						0,
						System.DBNull.Value,
						true, false);

		public static readonly DataColumnDescriptor StaffStaffIdColumnDescriptor =
				new DataColumnDescriptor(
						@"staff__staff_id",
						SqlDbType.NVarChar,
						11,
						0,
						System.DBNull.Value,
						true, false);

		public static readonly DataColumnDescriptor TimerKeyColumnDescriptor =
				new DataColumnDescriptor(
						@"timer_KEY",
						SqlDbType.Int,
						10,
						0,
						System.DBNull.Value,
						true, false);

        public static readonly DataColumnDescriptor TimerStartUtcColumnDescriptor =
				new DataColumnDescriptor(
						@"timer_start_utc",
						SqlDbType.SmallDateTime,
						16,
						0,
						System.DBNull.Value,
						true, false);

		public static readonly DataColumnDescriptor ApprovedDateColumnDescriptor =
				new DataColumnDescriptor(
						@"approved_date",
						SqlDbType.SmallDateTime,
						16,
						0,
						System.DBNull.Value,
						true, true);

		public static readonly DataColumnDescriptor ApprovedStaffKeyColumnDescriptor =
				new DataColumnDescriptor(
						@"approved__staff_KEY",
						SqlDbType.Int,
						10,
						0,
						System.DBNull.Value,
						true, true);

		public static readonly DataColumnDescriptor ApprovedDescriptionColumnDescriptor =
				new DataColumnDescriptor(
						@"approved__description",
						SqlDbType.NVarChar,
						30,
						0,
						System.DBNull.Value,
						true, false);

		public static readonly DataColumnDescriptor ApprovedStaffIdColumnDescriptor =
				new DataColumnDescriptor(
						@"approved__staff_id",
						SqlDbType.NVarChar,
						11,
						0,
						System.DBNull.Value,
						true, false);

		public static readonly DataColumnDescriptor PostedDateColumnDescriptor =
				new DataColumnDescriptor(
						@"posted_date",
						SqlDbType.SmallDateTime,
						16,
						0,
						System.DBNull.Value,
						true, true);

		public static readonly DataColumnDescriptor PostedStaffKeyColumnDescriptor =
				new DataColumnDescriptor(
						@"posted__staff_KEY",
						SqlDbType.Int,
						10,
						0,
						System.DBNull.Value,
						true, true);

		public static readonly DataColumnDescriptor PostedDescriptionColumnDescriptor =
				new DataColumnDescriptor(
						@"posted__description",
						SqlDbType.NVarChar,
						30,
						0,
						System.DBNull.Value,
						true, false);

		public static readonly DataColumnDescriptor PostedStaffIdColumnDescriptor =
				new DataColumnDescriptor(
						@"posted__staff_id",
						SqlDbType.NVarChar,
						11,
						0,
						System.DBNull.Value,
						true, false);

		/// <summary>
		/// Dates in the open-balance group end with a false flag, whereas the approved and posted
		/// dates above pass true.
		/// </summary>
		public static readonly DataColumnDescriptor OpenDateColumnDescriptor =
				new DataColumnDescriptor(
						@"open_date",
						SqlDbType.SmallDateTime,
						16,
						0,
						System.DBNull.Value,
						true, false);

		public static readonly DataColumnDescriptor PostedOpenAmountColumnDescriptor =
				new DataColumnDescriptor(
						@"posted_open_amount",
						SqlDbType.Decimal,
						17,
						2,
						System.DBNull.Value,
						true, false);


		public static readonly DataColumnDescriptor PostedOpenUnitsColumnDescriptor =
				new DataColumnDescriptor(
						@"posted_open_units",
						SqlDbType.Decimal,
						17,
						2,
						System.DBNull.Value,
						true, false);

		public static readonly DataColumnDescriptor TaskTaskOrderDescriptionColumnDescriptor =
				new DataColumnDescriptor(
						@"task__task_order_description",
						SqlDbType.NVarChar,
						42,
						0,
						System.DBNull.Value,
						true, false);

		#endregion

        /// <summary>
        /// Should the relevant fields be joined inner or outer?
        /// </summary>
        /// <param name="rightSide">Table on right side of the join</param>
        /// <returns>Whether or not to inner join. False to left join.</returns>
        public bool ShouldInnerJoin(IEntity rightSide, PropertyCollection extendedReportEngineProperties)
        {
            // Returns true only when the report properties lack the "IncludeUnpostedSheetEntries"
            // key and the right-hand table is Activity, Client, Engagement or Staff. Any other
            // table gets a left join. Contains tests only for the key, so that entry turns inner
            // joins off whatever value it holds, and a null collection throws. Example: Project on
            // the right gives false; Client with no such key gives true.
            return (!extendedReportEngineProperties.Contains("IncludeUnpostedSheetEntries") && 
                (rightSide.TableName == ActivityEntity._TableName || 
                rightSide.TableName == ClientEntity._TableName ||
                rightSide.TableName == EngagementEntity._TableName ||
                rightSide.TableName == StaffEntity._TableName));
        }

		/// <summary>
		/// Returns true on every read; nothing in this class varies it.
		/// </summary>
		public override bool PersistChanges
		{
			get { return true;}
		}

		/// <summary>
		/// Returns a definite false on every read, never null.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride
		{
			get { return false; }
		}
	}
}
