using System;
using System.Data;

using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema {
	[System.CLSCompliant(false)]
	public partial class ScheduleItemEntity : EntityBase {

		//////////////////////////////////////////////////////////////////
		/// Entity Descriptor
		//////////////////////////////////////////////////////////////////

		#region Entity Descriptor
		private static bool _performedSanityCheck;

		/// <summary>
		/// The name of the underlying table for the instance.
		/// </summary>
		public const string _TableName = "Schedule_Item";

		#region Relation Name Definitions
		/// <summary>
		/// A class-level definition of the name for the relation with the Activity tables.
		/// </summary>
		public const string RelationToActivity = "FK_Schedule_Item__Activity";

		/// <summary>
		/// A class-level definition of the name for the relation with the Benefit tables.
		/// </summary>
		public const string RelationToBenefit = "FK_Schedule_Item__Benefit";

		/// <summary>
		/// A class-level definition of the name for the relation with the Client tables.
		/// </summary>
		public const string RelationToClient = "FK_Schedule_Item__Client";

		/// <summary>
		/// A class-level definition of the name for the relation with the Contact tables.
		/// </summary>
		public const string RelationToContactByOfContactKey = "FK_Schedule_Item__Contact__of__contact_KEY";

		/// <summary>
		/// A class-level definition of the name for the relation with the Contact tables.
		/// </summary>
		public const string RelationToContactByWithContactKey = "FK_Schedule_Item__Contact__with__contact_KEY";

		/// <summary>
		/// A class-level definition of the name for the relation with the Education Delivery Format tables.
		/// </summary>
		public const string RelationToEducationDeliveryFormat = "FK_Schedule_Item__Education_Delivery_Format";

		/// <summary>
		/// A class-level definition of the name for the relation with the Education Sponsor tables.
		/// </summary>
		public const string RelationToEducationSponsor = "FK_Schedule_Item__Education_Sponsor";

		/// <summary>
		/// A class-level definition of the name for the relation with the Engagement tables.
		/// </summary>
		public const string RelationToEngagement = "FK_Schedule_Item__Engagement";

		/// <summary>
		/// A class-level definition of the name for the relation with the Filter tables.
		/// </summary>
		public const string RelationToFilterByStaffQualificationsFilterKey = "FK_Schedule_Item__Filter__staff_qualifications__filter_KEY";

		/// <summary>
		/// A class-level definition of the name for the relation with the Priority tables.
		/// </summary>
		public const string RelationToPriority = "FK_Schedule_Item__Priority";

		/// <summary>
		/// A class-level definition of the name for the relation with the Scheduled Benefit Status tables.
		/// </summary>
		public const string RelationToScheduledBenefitStatus = "FK_Schedule_Item__Scheduled_Benefit_Status";

		/// <summary>
		/// A class-level definition of the name for the relation with the Scheduled Phone Call Status tables.
		/// </summary>
		public const string RelationToScheduledPhoneCallStatus = "FK_Schedule_Item__Scheduled_Phone_Call_Status";

		/// <summary>
		/// A class-level definition of the name for the relation with the Schedule Item Series tables.
		/// </summary>
		public const string RelationToScheduleItemSeries = "FK_Schedule_Item__Schedule_Item_Series";

		/// <summary>
		/// A class-level definition of the name for the relation with the Schedule Item Type tables.
		/// </summary>
		public const string RelationToScheduleItemType = "FK_Schedule_Item__Schedule_Item_Type";

		/// <summary>
		/// A class-level definition of the name for the relation with the Staff tables.
		/// </summary>
		public const string RelationToStaffByApprovedStaffKey = "FK_Schedule_Item__Staff__approved__staff_KEY";

		/// <summary>
		/// A class-level definition of the name for the relation with the Staff Assignment Method tables.
		/// </summary>
		public const string RelationToStaffAssignmentMethod = "FK_Schedule_Item__Staff_Assignment_Method";

		/// <summary>
		/// A class-level definition of the name for the relation with the Tracking Description tables.
		/// </summary>
		public const string RelationToTrackingDescription = "FK_Schedule_Item__Tracking_Description";
		#endregion


		/// <summary>
		/// Returns a static instance of the Descriptor for this class.
		/// </summary>
		public static ScheduleItemEntity Instance {
			// The relation checks run only on the first read in a process. The flag is set before
			// the checks, so after a failed check the next read returns the instance without
			// repeating them.
			get {
				//////////////////////////////////////////////////////////////////
				/// Sanity Checking
				///
				/// These checks allow the application to look for errors in the
				/// automatic pluralization done when forming names for relations.
				/// They are performed on the first access of this property during
				/// a given execution, so they have minimal impact.
				//////////////////////////////////////////////////////////////////
				if( !_performedSanityCheck ) {
					_performedSanityCheck = true;
					// Each constant must equal, in ordinal terms, the name that BuildRelationName
					// derives from the table and column names. A renamed column or table that
					// changes the derived name throws here, naming the constant that no longer
					// matches.
					if( string.Compare(RelationToActivity, DataSetTools.BuildRelationName( _TableName, ActivityKey, "Activity", TelveTro.PracticeSchema.ActivityEntity.ActivityKey ), StringComparison.Ordinal ) != 0 ) {
						throw new System.InvalidOperationException("RelationToActivity");
					}
					if( string.Compare(RelationToBenefit, DataSetTools.BuildRelationName( _TableName, BenefitKey, "Benefit", TelveTro.PracticeSchema.BenefitEntity.BenefitKey ), StringComparison.Ordinal ) != 0 ) {
						throw new System.InvalidOperationException("RelationToBenefit");
					}
					// Client, Contact, Filter and Staff are given as literal key column names
					// rather than through their entity descriptors, so those literals must be kept
					// in step with the referenced tables by hand.
					if( string.Compare(RelationToClient, DataSetTools.BuildRelationName( _TableName, ClientKey, "Client", "client_KEY" ), StringComparison.Ordinal ) != 0 ) {
						throw new System.InvalidOperationException("RelationToClient");
					}
					// Contact is referenced twice, through the of and with columns, so each
					// relation needs its own constant that differs in the column part.
					if( string.Compare(RelationToContactByOfContactKey, DataSetTools.BuildRelationName( _TableName, OfContactKey, "Contact", "contact_KEY" ), StringComparison.Ordinal ) != 0 ) {
						throw new System.InvalidOperationException("RelationToContactByOfContactKey");
					}
					if( string.Compare(RelationToContactByWithContactKey, DataSetTools.BuildRelationName( _TableName, WithContactKey, "Contact", "contact_KEY" ), StringComparison.Ordinal ) != 0 ) {
						throw new System.InvalidOperationException("RelationToContactByWithContactKey");
					}
					if( string.Compare(RelationToEducationDeliveryFormat, DataSetTools.BuildRelationName( _TableName, EducationDeliveryFormatKey, "Education_Delivery_Format", TelveTro.PracticeSchema.EducationDeliveryFormatEntity.EducationDeliveryFormatKey ), StringComparison.Ordinal ) != 0 ) {
						throw new System.InvalidOperationException("RelationToEducationDeliveryFormat");
					}
					if( string.Compare(RelationToEducationSponsor, DataSetTools.BuildRelationName( _TableName, EducationSponsorKey, "Education_Sponsor", TelveTro.PracticeSchema.EducationSponsorEntity.EducationSponsorKey ), StringComparison.Ordinal ) != 0 ) {
						throw new System.InvalidOperationException("RelationToEducationSponsor");
					}
					if( string.Compare(RelationToEngagement, DataSetTools.BuildRelationName( _TableName, EngagementKey, "Engagement", TelveTro.PracticeSchema.EngagementEntity.EngagementKey ), StringComparison.Ordinal ) != 0 ) {
						throw new System.InvalidOperationException("RelationToEngagement");
					}
					if( string.Compare(RelationToFilterByStaffQualificationsFilterKey, DataSetTools.BuildRelationName( _TableName, StaffQualificationsFilterKey, "Filter", "filter_KEY" ), StringComparison.Ordinal ) != 0 ) {
						throw new System.InvalidOperationException("RelationToFilterByStaffQualificationsFilterKey");
					}
					if( string.Compare(RelationToPriority, DataSetTools.BuildRelationName( _TableName, PriorityKey, "Priority", TelveTro.PracticeSchema.PriorityEntity.PriorityKey ), StringComparison.Ordinal ) != 0 ) {
						throw new System.InvalidOperationException("RelationToPriority");
					}
					if( string.Compare(RelationToScheduledBenefitStatus, DataSetTools.BuildRelationName( _TableName, ScheduledBenefitStatusKey, "Scheduled_Benefit_Status", TelveTro.PracticeSchema.ScheduledBenefitStatusEntity.ScheduledBenefitStatusKey ), StringComparison.Ordinal ) != 0 ) {
						throw new System.InvalidOperationException("RelationToScheduledBenefitStatus");
					}
					if( string.Compare(RelationToScheduledPhoneCallStatus, DataSetTools.BuildRelationName( _TableName, ScheduledPhoneCallStatusKey, "Scheduled_Phone_Call_Status", TelveTro.PracticeSchema.ScheduledPhoneCallStatusEntity.ScheduledPhoneCallStatusKey ), StringComparison.Ordinal ) != 0 ) {
						throw new System.InvalidOperationException("RelationToScheduledPhoneCallStatus");
					}
					if( string.Compare(RelationToScheduleItemSeries, DataSetTools.BuildRelationName( _TableName, ScheduleItemSeriesKey, "Schedule_Item_Series", TelveTro.PracticeSchema.ScheduleItemSeriesEntity.ScheduleItemSeriesKey ), StringComparison.Ordinal ) != 0 ) {
						throw new System.InvalidOperationException("RelationToScheduleItemSeries");
					}
					if( string.Compare(RelationToScheduleItemType, DataSetTools.BuildRelationName( _TableName, ScheduleItemTypeKey, "Schedule_Item_Type", TelveTro.PracticeSchema.ScheduleItemTypeEntity.ScheduleItemTypeKey ), StringComparison.Ordinal ) != 0 ) {
						throw new System.InvalidOperationException("RelationToScheduleItemType");
					}
					if( string.Compare(RelationToStaffAssignmentMethod, DataSetTools.BuildRelationName( _TableName, StaffAssignmentMethodKey, "Staff_Assignment_Method", TelveTro.PracticeSchema.StaffAssignmentMethodEntity.StaffAssignmentMethodKey ), StringComparison.Ordinal ) != 0 ) {
						throw new System.InvalidOperationException("RelationToStaffAssignmentMethod");
					}
					if( string.Compare(RelationToStaffByApprovedStaffKey, DataSetTools.BuildRelationName( _TableName, ApprovedStaffKey, "Staff", "staff_KEY" ), StringComparison.Ordinal ) != 0 ) {
						throw new System.InvalidOperationException("RelationToStaffByApprovedStaffKey");
					}
					if( string.Compare(RelationToTrackingDescription, DataSetTools.BuildRelationName( _TableName, TrackingDescriptionKey, "Tracking_Description", TelveTro.PracticeSchema.TrackingDescriptionEntity.TrackingDescriptionKey ), StringComparison.Ordinal ) != 0 ) {
						throw new System.InvalidOperationException("RelationToTrackingDescription");
					}
				}
				// The instance is created by a static initializer, so it exists before any of
				// these checks run.
				return _instance;
			}
		}

		/// <summary>
		/// A private instance constructor to enforce singleton semantics.
		/// </summary>
		private ScheduleItemEntity() : base() {
		}

		/// <summary>
		/// Called to add any relations that exist between the underlying tables represented in the entity.
		/// </summary>
		/// <param name="ds">The DataSet to which the relations should be added.</param>
		public override void AddRelations(System.Data.DataSet ds) {

			// Every relation added here must match a RelationTo constant and its check in
			// Instance. Adding a foreign key means updating all three.
			TelveTro.Common.DataSetTools.AddRelation(ds, "Activity", ActivityEntity.ActivityKey, _TableName, ActivityKey);
			TelveTro.Common.DataSetTools.AddRelation(ds, "Benefit", BenefitEntity.BenefitKey, _TableName, BenefitKey);
			TelveTro.Common.DataSetTools.AddRelation(ds, "Client", "client_KEY", _TableName, ClientKey);
			// These two calls share both the parent table and the parent column, and only the
			// child column tells them apart.
			TelveTro.Common.DataSetTools.AddRelation(ds, "Contact", "contact_KEY", _TableName, OfContactKey);
			TelveTro.Common.DataSetTools.AddRelation(ds, "Contact", "contact_KEY", _TableName, WithContactKey);
			TelveTro.Common.DataSetTools.AddRelation(ds, "Education_Delivery_Format", EducationDeliveryFormatEntity.EducationDeliveryFormatKey, _TableName, EducationDeliveryFormatKey);
			TelveTro.Common.DataSetTools.AddRelation(ds, "Education_Sponsor", EducationSponsorEntity.EducationSponsorKey, _TableName, EducationSponsorKey);
			TelveTro.Common.DataSetTools.AddRelation(ds, "Engagement", EngagementEntity.EngagementKey, _TableName, EngagementKey);
			TelveTro.Common.DataSetTools.AddRelation(ds, "Filter", "filter_KEY", _TableName, StaffQualificationsFilterKey);
			TelveTro.Common.DataSetTools.AddRelation(ds, "Priority", PriorityEntity.PriorityKey, _TableName, PriorityKey);
			TelveTro.Common.DataSetTools.AddRelation(ds, "Schedule_Item_Series", ScheduleItemSeriesEntity.ScheduleItemSeriesKey, _TableName, ScheduleItemSeriesKey);
			TelveTro.Common.DataSetTools.AddRelation(ds, "Schedule_Item_Type", ScheduleItemTypeEntity.ScheduleItemTypeKey, _TableName, ScheduleItemTypeKey);
			TelveTro.Common.DataSetTools.AddRelation(ds, "Scheduled_Benefit_Status", ScheduledBenefitStatusEntity.ScheduledBenefitStatusKey, _TableName, ScheduledBenefitStatusKey);
			TelveTro.Common.DataSetTools.AddRelation(ds, "Scheduled_Phone_Call_Status", ScheduledPhoneCallStatusEntity.ScheduledPhoneCallStatusKey, _TableName, ScheduledPhoneCallStatusKey);
			TelveTro.Common.DataSetTools.AddRelation(ds, "Staff", "staff_KEY", _TableName, ApprovedStaffKey);
			TelveTro.Common.DataSetTools.AddRelation(ds, "Staff_Assignment_Method", StaffAssignmentMethodEntity.StaffAssignmentMethodKey, _TableName, StaffAssignmentMethodKey);
			TelveTro.Common.DataSetTools.AddRelation(ds, "Tracking_Description", TrackingDescriptionEntity.TrackingDescriptionKey, _TableName, TrackingDescriptionKey);
		}
		#endregion

		//////////////////////////////////////////////////////////////////
		/// Static Properties
		//////////////////////////////////////////////////////////////////

		#region Static Properties

		/// <summary>
		/// A static instance of this EntityBase descendant.  The instance is made static to provide global access to it.
		/// </summary>
		private static readonly ScheduleItemEntity _instance = new ScheduleItemEntity();

		/// <summary>
		/// The properties that are defined for this instance representing the Schedule_Item data entity.
		/// </summary>
		public static readonly DataColumnDescriptor ScheduleItemKey = new DataColumnDescriptor("schedule_item_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The update staff key defaults to 0 rather than null, so a row that is never stamped
		/// still satisfies the column's type.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor ScheduleItemTypeKey = new DataColumnDescriptor("schedule_item_type_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// Columns flagged Calculated come from the read view and are not stored in the table, so
		/// writes must not rely on them.
		/// </summary>
		public static readonly DataColumnDescriptor HasReminder = new DataColumnDescriptor("has_reminder", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Calculated | DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor IsAllDayEvent = new DataColumnDescriptor("is_all_day_event", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor TargetStartDateUtc = new DataColumnDescriptor("target_start_date_utc", SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor TargetCompleteDateUtc = new DataColumnDescriptor("target_complete_date_utc", SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.Calculated | DataColumnDescriptorOptions.NotNull);
		/// <summary>
		/// Alongside the calculated inclusive completion date sits this stored exclusive bound, and
		/// the due date pair below follows the same pattern.
		/// </summary>
		public static readonly DataColumnDescriptor TargetCompleteDateExclusiveUtc = new DataColumnDescriptor("target_complete_date_exclusive_utc", SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor CurrentDueDateUtc = new DataColumnDescriptor("current_due_date_utc", SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.Calculated | DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor CurrentDueDateExclusiveUtc = new DataColumnDescriptor("current_due_date_exclusive_utc", SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor BudgetedHours = new DataColumnDescriptor("budgeted_hours", SqlDbType.Decimal, 9, 2, null, 0d, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor BudgetedHoursVariance = new DataColumnDescriptor("budgeted_hours_variance", SqlDbType.Decimal, 18, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.Calculated | DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor IsOverBudgetedHours = new DataColumnDescriptor("is_over_budgeted_hours", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Calculated | DataColumnDescriptorOptions.NotNull);
		/// <summary>
		/// A new item is assigned staff assignment method 1 unless a value is set.
		/// </summary>
		public static readonly DataColumnDescriptor StaffAssignmentMethodKey = new DataColumnDescriptor("staff_assignment_method_KEY", SqlDbType.Int, 10, 0, null, 1, DataColumnDescriptorOptions.None);
		/// <summary>
		/// A length of 1073741823 is the NVarChar(max) character limit.
		/// </summary>
		public static readonly DataColumnDescriptor ScheduleItemNote = new DataColumnDescriptor("schedule_item_note", SqlDbType.NVarChar, 1073741823, 0, "Latin1_General_CI_AS", @"", DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor ScheduleItemSeriesKey = new DataColumnDescriptor("schedule_item_series_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor ActivityKey = new DataColumnDescriptor("activity_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor ClientKey = new DataColumnDescriptor("client_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor EngagementKey = new DataColumnDescriptor("engagement_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor TrackingDescriptionKey = new DataColumnDescriptor("tracking_description_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor ReminderDateUtc = new DataColumnDescriptor("reminder_date_utc", SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.NotNull);
		/// <summary>
		/// A new item is given priority key 999 unless a value is set, so a priority row with that
		/// key has to exist for the foreign key to hold.
		/// </summary>
		public static readonly DataColumnDescriptor PriorityKey = new DataColumnDescriptor("priority_KEY", SqlDbType.Int, 10, 0, null, 999, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", @"", DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor PostedActualHours = new DataColumnDescriptor("posted_actual_hours", SqlDbType.Decimal, 17, 2, null, 0d, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor PostedActualAmount = new DataColumnDescriptor("posted_actual_amount", SqlDbType.Decimal, 17, 2, null, 0d, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor RemainingHoursAdjustment = new DataColumnDescriptor("remaining_hours_adjustment", SqlDbType.Decimal, 9, 2, null, 0d, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor RemainingHoursAdjustmentCount = new DataColumnDescriptor("remaining_hours_adjustment_count", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);
		/// <summary>
		/// Remaining hours is calculated from the budgeted hours and the stored adjustment columns,
		/// so edits go to the adjustment fields instead.
		/// </summary>
		public static readonly DataColumnDescriptor RemainingHours = new DataColumnDescriptor("remaining_hours", SqlDbType.Decimal, 19, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.Calculated | DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor AssignedStaffList = new DataColumnDescriptor("assigned_staff_list", SqlDbType.NVarChar, 1073741823, 0, "Latin1_General_CI_AS", @"", DataColumnDescriptorOptions.Calculated | DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor StaffQualificationsFilterKey = new DataColumnDescriptor("staff_qualifications__filter_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor StaffQualificationsFilterDescription = new DataColumnDescriptor("staff_qualifications__filter_description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", @"", DataColumnDescriptorOptions.Calculated | DataColumnDescriptorOptions.NotNull);
		/// <summary>
		/// A new item starts open. The calculated is_open_now can differ from this stored flag.
		/// </summary>
		public static readonly DataColumnDescriptor IsOpen = new DataColumnDescriptor("is_open", SqlDbType.Bit, 1, 0, null, true, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor IsOpenNow = new DataColumnDescriptor("is_open_now", SqlDbType.Bit, 1, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.Calculated | DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor BenefitKey = new DataColumnDescriptor("benefit_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor ScheduledBenefitStatusKey = new DataColumnDescriptor("scheduled_benefit_status_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor ApprovedStaffKey = new DataColumnDescriptor("approved__staff_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.NotNull);
		/// <summary>
		/// This is a SmallDateTime, so it holds minutes only and a narrower range than the DateTime
		/// columns.
		/// </summary>
		public static readonly DataColumnDescriptor ApprovedDate = new DataColumnDescriptor("approved_date", SqlDbType.SmallDateTime, 16, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor ScheduledPhoneCallStatusKey = new DataColumnDescriptor("scheduled_phone_call_status_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor WithContactKey = new DataColumnDescriptor("with__contact_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor OfContactKey = new DataColumnDescriptor("of__contact_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor EducationSponsorKey = new DataColumnDescriptor("education_sponsor_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor EducationDeliveryFormatKey = new DataColumnDescriptor("education_delivery_format_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.NotNull);
		public static readonly DataColumnDescriptor Location = new DataColumnDescriptor("location", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", @"", DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor Instructor = new DataColumnDescriptor("instructor", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", @"", DataColumnDescriptorOptions.None);
		/// <summary>
		/// Cost defaults to the integer 0, while the other decimal columns use 0d.
		/// </summary>
		public static readonly DataColumnDescriptor Cost = new DataColumnDescriptor("cost", SqlDbType.Decimal, 9, 2, null, 0, DataColumnDescriptorOptions.None);
		#endregion

		/// <summary>
		/// Returns the underlying table for this entity.
		/// </summary>
		public override string TableName {
			get {
				// Writes go to this table, while reads use ReadSource.
				return _TableName;
			}
		}

		/// <summary>
		/// The primary key for the entity.
		/// </summary>
		public override string PrimaryKeyName {
			get {
				// The column descriptor is returned as the string name, which relies on a
				// conversion from DataColumnDescriptor to string.
				return ScheduleItemKey;
			}
		}

		/// <summary>
		/// Returns the view that should be sourced when reading data for this entity.
		/// </summary>
		public override string ReadSource {
			get {
				// The view supplies the Calculated columns, so it must expose every column listed
				// in ColumnDescriptors.
				return "Schedule_Item_View";
			}
		}

		/// <summary>
		/// True if data inheriting an identifier should be shown to the user.
		/// </summary>
		public override bool HasIdentifier {
			get {
				return true;
			}
		}

		/// <summary>
		/// The name of the Identifier used by the object.
		/// </summary>
		public override string IdentifierName {
			get {
				// The description column is what identifies a row to the user.
				return Description;
			}
		}

		//////////////////////////////////////////////////////////////////
		/// Overriden properties
		//////////////////////////////////////////////////////////////////

		#region Overridden Properties

		/// <summary>
		/// Returns the entities related to the instance.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables {
			get {
				// Each call builds a new collection. Sheet_Entry refers to this table through
				// education_course__schedule_item_KEY and not through schedule_item_KEY.
				return new RelatedTableEntryCollection(new RelatedTableEntry[] {
					new RelatedTableEntry("Education_Credit", "schedule_item_KEY", _TableName, ScheduleItemKey),
					new RelatedTableEntry("Project", "schedule_item_KEY", _TableName, ScheduleItemKey),
					new RelatedTableEntry("Schedule_Entry", "schedule_item_KEY", _TableName, ScheduleItemKey),
					new RelatedTableEntry("Schedule_Item_Assignment", "schedule_item_KEY", _TableName, ScheduleItemKey),
					new RelatedTableEntry("Schedule_Item_Budget_Remaining_Entry", "schedule_item_KEY", _TableName, ScheduleItemKey),
					new RelatedTableEntry("Schedule_Item_Last_In_Series", "schedule_item_KEY", _TableName, ScheduleItemKey),
					new RelatedTableEntry("Schedule_Item_Pending_Reminder", "schedule_item_KEY", _TableName, ScheduleItemKey),
					new RelatedTableEntry("Schedule_Item_Reminder_Recorded_Event", "schedule_item_KEY", _TableName, ScheduleItemKey),
					new RelatedTableEntry("Sheet_Entry", "education_course__schedule_item_KEY", _TableName, ScheduleItemKey),
					new RelatedTableEntry("Task", "schedule_item_KEY", _TableName, ScheduleItemKey)
				});
			}
		}

		/// <summary>
		/// This is built lazily on first read. Concurrent first reads may each build one, and the
		/// last assignment is kept.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Returns the properties defined for the entity.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors {
			get {
				if( _columnDescriptors == null ) {
					// The order follows the table's column order. is_open_now is declared as a
					// field but is not in this list.
					_columnDescriptors = new DataColumnDescriptorCollection( new DataColumnDescriptor[] {
						ScheduleItemKey
						, UpdateStaffKey
						, UpdateDateUtc
						, ScheduleItemTypeKey
						, HasReminder
						, IsAllDayEvent
						, TargetStartDateUtc
						, TargetCompleteDateUtc
						, TargetCompleteDateExclusiveUtc
						, CurrentDueDateUtc
						, CurrentDueDateExclusiveUtc
						, BudgetedHours
						, BudgetedHoursVariance
						, IsOverBudgetedHours
						, StaffAssignmentMethodKey
						, ScheduleItemNote
						, ScheduleItemSeriesKey
						, ActivityKey
						, ClientKey
						, EngagementKey
						, TrackingDescriptionKey
						, ReminderDateUtc
						, PriorityKey
						, Description
						, PostedActualHours
						, PostedActualAmount
						, RemainingHoursAdjustment
						, RemainingHoursAdjustmentCount
						, RemainingHours
						, AssignedStaffList
						, StaffQualificationsFilterKey
						, StaffQualificationsFilterDescription
						, IsOpen
						, BenefitKey
						, ScheduledBenefitStatusKey
						, ApprovedStaffKey
						, ApprovedDate
						, ScheduledPhoneCallStatusKey
						, WithContactKey
						, OfContactKey
						, EducationSponsorKey
						, EducationDeliveryFormatKey
						, Location
						, Instructor
						, Cost
					});
				}
				return _columnDescriptors;
			}
		}

		/// <summary>
		/// Indicates whether the data entity supports editing or not.
		/// </summary>
		public override bool PersistChanges {
			get {
				return true;
			}
		}

		/// <summary>
		/// Indicates whether the entity overrides the default behavior for updating (null) or whether it forces it on (true) or off (false).
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride {
			get {
				// False turns off automatic numbering of the primary key for this entity.
				return false;
			}
		}

		#endregion
	}
}
