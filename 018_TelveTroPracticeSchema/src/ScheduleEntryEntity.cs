/*
 * Describes two database tables, Schedule_Entry and Schedule_Item_Budget_Remaining_Entry, to the
 * shared data-service layer. Each class is a singleton EntityBase subclass that exposes static
 * column descriptors, its table and read-source names, its primary key, and the foreign-key
 * relations it adds to a DataSet. Callers reach each class through Instance. The first call to
 * Instance checks that every hard-coded relation-name constant equals the name
 * DataSetTools.BuildRelationName builds from the same tables and columns that AddRelations links.
 * The column collection is built on first access and cached in a static field.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;

using TelveTro.Common.DataService;
using DBNull = System.DBNull;
using TelveTro.Common;

namespace TelveTro.PracticeSchema {
	/// <summary>
	/// Singleton mapping for Schedule_Entry. Reads and writes both use the table itself, since
	/// ReadSource returns _TableName.
	/// </summary>
	[CLSCompliant(false)]
	public class ScheduleEntryEntity : EntityBase
	{
		/// <summary>
		/// Set on the first Instance call before the relation checks run, so the checks run at most
		/// once per process, even if one of them throws.
		/// </summary>
		private static bool _performedSanityCheck;

		public const string _TableName = "Schedule_Entry";
		public const string RelationToCalendarCategory = "FK_Schedule_Entry__Calendar_Category";
		public const string RelationToScheduleItem = "FK_Schedule_Entry__Schedule_Item";
		public const string RelationToStaff = "FK_Schedule_Entry__Staff";
		/// <summary>
		/// The two Time_Zone relations share the same parent and child tables, so their names carry
		/// the child column to tell them apart. Instance rebuilds them from
		/// ScheduleEntryEndTimeZoneKey and ScheduleEntryStartTimeZoneKey.
		/// </summary>
		public const string RelationToTimeZoneByScheduleEntryEndTimeZoneKey = "FK_Schedule_Entry__Time_Zone__schedule_entry_end__time_zone_KEY";
		public const string RelationToTimeZoneByScheduleEntryStartTimeZoneKey = "FK_Schedule_Entry__Time_Zone__schedule_entry_start__time_zone_KEY";

		/// <summary>
		/// Null until the first ColumnDescriptors get; after that, the same collection is returned
		/// on every call.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;

		public static readonly DataColumnDescriptor ScheduleEntryScheduledWithinRange = new DataColumnDescriptor("schedule_entry_scheduled_within_range", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.Null);
		/// <summary>
		/// Uses a different constructor overload from the other descriptors: decimal with precision
		/// 17 and scale 2, default DBNull.Value, and two false flags where the others pass an
		/// options value.
		/// </summary>
		public static readonly DataColumnDescriptor ScheduleEntryScheduledHours = new DataColumnDescriptor("schedule_entry_scheduled_hours", SqlDbType.Decimal, 17, 2, DBNull.Value, false, false);
		/// <summary>
		/// Each check builds the expected name from this table, the child column, the parent table
		/// and the parent key column, then compares it ordinally with the constant. A mismatch
		/// throws InvalidOperationException whose message is the constant's name; for example, a
		/// failing Staff check throws with message "RelationToStaff".
		/// </summary>
		public static ScheduleEntryEntity Instance {get{
				if (!_performedSanityCheck)	{				
					_performedSanityCheck=true;
						if (string.Compare(RelationToCalendarCategory, DataSetTools.BuildRelationName(_TableName, CalendarCategoryKey, "Calendar_Category", CalendarCategoryEntity.CalendarCategoryKey), StringComparison.Ordinal) != 0) {
							throw new InvalidOperationException("RelationToCalendarCategory");
						}
						if (string.Compare(RelationToScheduleItem, DataSetTools.BuildRelationName(_TableName, ScheduleItemKey, "Schedule_Item", ScheduleItemEntity.ScheduleItemKey), StringComparison.Ordinal) != 0) {
							throw new InvalidOperationException("RelationToScheduleItem");
						}
						// The Staff key column is given as the literal "staff_KEY" rather than a
						// descriptor, and the same literal appears in AddRelations, so both places
						// must change together.
						if (string.Compare(RelationToStaff, DataSetTools.BuildRelationName(_TableName, StaffKey, "Staff", "staff_KEY"), StringComparison.Ordinal) != 0) {
							throw new InvalidOperationException("RelationToStaff");
						}
						if (string.Compare(RelationToTimeZoneByScheduleEntryEndTimeZoneKey, DataSetTools.BuildRelationName(_TableName, ScheduleEntryEndTimeZoneKey, "Time_Zone", TimeZoneEntity.TimeZoneKey), StringComparison.Ordinal) != 0) {
							throw new InvalidOperationException("RelationToTimeZoneByScheduleEntryEndTimeZoneKey");
						}
						if (string.Compare(RelationToTimeZoneByScheduleEntryStartTimeZoneKey, DataSetTools.BuildRelationName(_TableName, ScheduleEntryStartTimeZoneKey, "Time_Zone", TimeZoneEntity.TimeZoneKey), StringComparison.Ordinal) != 0) {
							throw new InvalidOperationException("RelationToTimeZoneByScheduleEntryStartTimeZoneKey");
						}
				}				
				// The singleton already exists from its static initializer; the checks only guard
				// the first access and do not build it.
				return _instance;
			}}

		public static readonly DataColumnDescriptor CreateChangesetKey = new DataColumnDescriptor("create__changeset_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.Null);
		public static readonly DataColumnDescriptor UpdateChangesetKey = new DataColumnDescriptor("update__changeset_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.Null);
		/// <summary>
		/// PRIMARY KEY
		/// </summary>
		public static readonly DataColumnDescriptor ScheduleEntryKey = new DataColumnDescriptor("schedule_entry_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Null);
		public static readonly DataColumnDescriptor ScheduleItemKey = new DataColumnDescriptor("schedule_item_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Null);
		public static readonly DataColumnDescriptor StaffKey = new DataColumnDescriptor("staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Null);
		public static readonly DataColumnDescriptor ScheduleEntryStartUtc = new DataColumnDescriptor("schedule_entry_start_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.Null);
		public static readonly DataColumnDescriptor ScheduleEntryDuration = new DataColumnDescriptor("schedule_entry_duration", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Null);
		public static readonly DataColumnDescriptor ScheduleEntryScheduled = new DataColumnDescriptor("schedule_entry_scheduled", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.Null);
		/// <summary>
		/// The time-zone keys are SmallInt with precision 5 and default 0, while the other foreign
		/// keys in this class default to DBNull.Value.
		/// </summary>
		public static readonly DataColumnDescriptor ScheduleEntryStartTimeZoneKey = new DataColumnDescriptor("schedule_entry_start__time_zone_KEY", SqlDbType.SmallInt, 5, 0, null, 0, DataColumnDescriptorOptions.Null);
		public static readonly DataColumnDescriptor ScheduleEntryEndTimeZoneKey = new DataColumnDescriptor("schedule_entry_end__time_zone_KEY", SqlDbType.SmallInt, 5, 0, null, 0, DataColumnDescriptorOptions.Null);
		/// <summary>
		/// The only column in this class's ColumnDescriptors flagged NotPersisted and AllowDBNull;
		/// it is still listed there alongside the persisted columns.
		/// </summary>
		public static readonly DataColumnDescriptor ScheduleEntryEndUtc = new DataColumnDescriptor("schedule_entry_end_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.NotPersisted | DataColumnDescriptorOptions.AllowDBNull);
		/// <summary>
		/// The only column in this class that carries SubscriptKey.
		/// </summary>
		public static readonly DataColumnDescriptor CalendarCategoryKey = new DataColumnDescriptor("calendar_category_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.SubscriptKey);
		
		/// <summary>
		/// Static initializers run in text order, so every descriptor declared above already exists
		/// when this constructor runs.
		/// </summary>
		private static readonly ScheduleEntryEntity _instance = new ScheduleEntryEntity();
		/// <summary>
		/// Private, so Instance is the only way to obtain the entity.
		/// </summary>
		private ScheduleEntryEntity() : 
				base() {
			}
		/// <summary>
		/// Each call passes the parent table, the parent key column, this table and the child
		/// column. Time_Zone is the parent of two relations, one per time-zone column, matching the
		/// two constants checked in Instance.
		/// </summary>
		public override void AddRelations(DataSet ds)
		{
			DataSetTools.AddRelation(ds, "Calendar_Category", CalendarCategoryEntity.CalendarCategoryKey, _TableName, CalendarCategoryKey);
			DataSetTools.AddRelation(ds, "Schedule_Item", ScheduleItemEntity.ScheduleItemKey, _TableName, ScheduleItemKey);
			DataSetTools.AddRelation(ds, "Staff", "staff_KEY", _TableName, StaffKey);
			DataSetTools.AddRelation(ds, "Time_Zone", TimeZoneEntity.TimeZoneKey, _TableName, ScheduleEntryEndTimeZoneKey);
			DataSetTools.AddRelation(ds, "Time_Zone", TimeZoneEntity.TimeZoneKey, _TableName, ScheduleEntryStartTimeZoneKey);
		}

		public override string TableName {
			get {
			  return _TableName;
			}
		}
		public override string PrimaryKeyName {
			get {
			  // Returns a DataColumnDescriptor where a string is declared, which relies on an
			  // implicit conversion from DataColumnDescriptor to string.
			  return ScheduleEntryKey;
			}
		}
		public override string ReadSource {
			get {
			  return _TableName;
			}
		}

		public override DataColumnDescriptorCollection ColumnDescriptors {
			get {
				// Builds the twelve-column list once, then keeps returning the cached instance.
				// The primary key sits third, after the two changeset keys.
				return _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection(new[] {
					CreateChangesetKey,
					UpdateChangesetKey,
					ScheduleEntryKey,
					ScheduleItemKey,
					StaffKey,
					ScheduleEntryStartUtc,
					ScheduleEntryDuration,
					ScheduleEntryScheduled,
					ScheduleEntryStartTimeZoneKey,
					ScheduleEntryEndTimeZoneKey,
					ScheduleEntryEndUtc,
					CalendarCategoryKey,
				}));
			}
		}
		public override bool PersistChanges {
			get {
			  return true;
			}
		}
		/// <summary>
		/// Returns false rather than null, giving an explicit value instead of leaving the
		/// primary-key auto-number decision to the base class.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride {
			get {
			  return false;
			}
		}
	}

	/// <summary>
	/// Singleton mapping for Schedule_Item_Budget_Remaining_Entry, with a single relation to
	/// Schedule_Item. Unlike ScheduleEntryEntity, it reads from the source named in ReadSource
	/// while TableName stays the table.
	/// </summary>
	[CLSCompliant(false)]
	public class ScheduleItemBudgetRemainingEntryEntity : EntityBase
	{
		private static bool _performedSanityCheck;

		public const string _TableName = "Schedule_Item_Budget_Remaining_Entry";
		public const string RelationToScheduleItem = "FK_Schedule_Item_Budget_Remaining_Entry__Schedule_Item";

		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Same one-time check as ScheduleEntryEntity.Instance, with only the Schedule_Item
		/// relation to verify.
		/// </summary>
		public static ScheduleItemBudgetRemainingEntryEntity Instance {get{
				if (!_performedSanityCheck)	{				
					_performedSanityCheck=true;
						if (string.Compare(RelationToScheduleItem, DataSetTools.BuildRelationName(_TableName, ScheduleItemKey, "Schedule_Item", ScheduleItemEntity.ScheduleItemKey), StringComparison.Ordinal) != 0) {
							throw new InvalidOperationException("RelationToScheduleItem");
						}
				}				
				return _instance;
			}}

		public static readonly DataColumnDescriptor CreateChangesetKey = new DataColumnDescriptor("create__changeset_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.Null);
		public static readonly DataColumnDescriptor UpdateChangesetKey = new DataColumnDescriptor("update__changeset_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.Null);
		/// <summary>
		/// Five columns here are flagged NotPersisted and AllowDBNull: sheet entry key, schedule
		/// item type key, amount, update staff id and posted staff key.
		/// </summary>
		public static readonly DataColumnDescriptor SheetEntryKey = new DataColumnDescriptor("sheet_entry_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.NotPersisted | DataColumnDescriptorOptions.AllowDBNull);
		/// <summary>
		/// Carries SubscriptKey and defaults to 0, unlike the other keys in this class, which
		/// default to DBNull.Value.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.SubscriptKey);
		public static readonly DataColumnDescriptor EntryDate = new DataColumnDescriptor("entry_date", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.Null);
		public static readonly DataColumnDescriptor ScheduleItemKey = new DataColumnDescriptor("schedule_item_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Null);
		public static readonly DataColumnDescriptor ScheduleItemTypeKey = new DataColumnDescriptor("schedule_item_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.NotPersisted | DataColumnDescriptorOptions.AllowDBNull);
		public static readonly DataColumnDescriptor Hours = new DataColumnDescriptor("hours", SqlDbType.Decimal, 9, 2, null, 0, DataColumnDescriptorOptions.Null);
		/// <summary>
		/// NVarChar with collation Latin1_General_CI_AS, defaulting to the empty string instead of
		/// DBNull.Value; UpdateStaffId uses the same collation and default.
		/// </summary>
		public static readonly DataColumnDescriptor Comments = new DataColumnDescriptor("comments", SqlDbType.NVarChar, 1073741823, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.Null);
		public static readonly DataColumnDescriptor Amount = new DataColumnDescriptor("amount", SqlDbType.Decimal, 9, 2, null, DBNull.Value, DataColumnDescriptorOptions.NotPersisted | DataColumnDescriptorOptions.AllowDBNull);
		public static readonly DataColumnDescriptor UpdateStaffId = new DataColumnDescriptor("update__staff_id", SqlDbType.NVarChar, 11, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.NotPersisted | DataColumnDescriptorOptions.AllowDBNull);
		public static readonly DataColumnDescriptor PostedStaffKey = new DataColumnDescriptor("posted__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.NotPersisted | DataColumnDescriptorOptions.AllowDBNull);
		/// <summary>
		/// The primary key is BigInt, while ScheduleItemKey and the other keys in this class are
		/// Int.
		/// </summary>
		public static readonly DataColumnDescriptor ScheduleItemBudgetRemainingEntryKey = new DataColumnDescriptor("schedule_item_budget_remaining_entry_KEY", SqlDbType.BigInt, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Null);
		
		/// <summary>
		/// Declared after the descriptors, so they are initialized before this constructor runs.
		/// </summary>
		private static readonly ScheduleItemBudgetRemainingEntryEntity _instance = new ScheduleItemBudgetRemainingEntryEntity();
		private ScheduleItemBudgetRemainingEntryEntity() : 
				base() {
			}
		public override void AddRelations(DataSet ds)
		{
			DataSetTools.AddRelation(ds, "Schedule_Item", ScheduleItemEntity.ScheduleItemKey, _TableName, ScheduleItemKey);
		}

		public override string TableName {
			get {
			  return _TableName;
			}
		}
		public override string PrimaryKeyName {
			get {
			  // Converts the descriptor to a string implicitly, as in ScheduleEntryEntity.
			  return ScheduleItemBudgetRemainingEntryKey;
			}
		}
		public override string ReadSource {
			get {
			  // Reads come from Schedule_Item_Budget_Remaining_Entry_View, while TableName still
			  // returns _TableName.
			  return "Schedule_Item_Budget_Remaining_Entry_View";
			}
		}

		public override DataColumnDescriptorCollection ColumnDescriptors {
			get {
				// Builds the thirteen-column list once and caches it in _columnDescriptors; the
				// primary key is placed third, as in ScheduleEntryEntity.
				return _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection(new[] {
					CreateChangesetKey,
					UpdateChangesetKey,
					ScheduleItemBudgetRemainingEntryKey,
					SheetEntryKey,
					UpdateStaffKey,
					EntryDate,
					ScheduleItemKey,
					ScheduleItemTypeKey,
					Hours,
					Comments,
					Amount,
					UpdateStaffId,
					PostedStaffKey,
				}));
			}
		}
		public override bool PersistChanges {
			get {
			  return true;
			}
		}
		/// <summary>
		/// Returns false rather than null, overriding the base class's auto-number choice for this
		/// primary key as well.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride {
			get {
			  return false;
			}
		}
	}
}
