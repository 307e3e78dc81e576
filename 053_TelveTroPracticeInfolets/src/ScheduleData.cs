/*
 * Builds an in-memory DataSet of calendar days and the schedule items on them, and provides the
 * helpers that subclasses use to fill it. The constructor creates the empty schema through
 * GetSchema and keeps the data service, staff key and date range for the subclass's queries. Each
 * AddItem call first makes sure a Day row exists for the item's date, then appends one Item row
 * keyed to that day. The Day table's Hours column is computed, so each day's total follows its
 * items with no extra bookkeeping.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets
{
	public class ScheduleData
	{
		#region Constants
		public static class Constants
		{
			/// <summary>
			/// The non-schedule item types start right after this value, so Holiday is 8,
			/// OutlookAppointment is 9 and OutlookTask is 10, and they share the Item table's Type
			/// column with lower type values.
			/// </summary>
			private const int LastScheduleItemType = 7;

			public static class DayTable
			{
				public const string TableName = "Day";

				public static class ColumnNames
				{
					public const string Date = "Date";
					public const string Hours = "Hours";
				}
			}

			public static class ItemTable
			{
				public const string TableName = "Item";

				public static class ColumnNames
				{
					public const string ItemKey             = "ItemKey";
					public const string DayKey              = "DayKey";
					public const string Type                = "Type";
					public const string ItemSource          = "ItemSource";
					public const string Description         = "Description";
					public const string AllDayEvent         = "AllDayEvent";
					public const string StartTime           = "StartTime";
					public const string StopTime            = "StopTime";
					public const string DurationDescription = "DurationDescription";
					public const string Hours               = "Hours";
					public const string OutlookEntryID      = "OutlookEntryID";
					public const string OutlookStoreID      = "OutlookStoreID";
					public const string ScheduleItemKey     = "ScheduleItemKey";
					public const string ObservedHolidayKey  = "ObservedHolidayKey";
					public const string Overdue             = "Overdue";
					public const string HasTimeOfDayData    = "HasTimeOfDayData";
					public const string Completed           = "Completed";
				}
			}

			public enum NonScheduleItemType
			{
				Holiday = LastScheduleItemType+1,
				OutlookAppointment,
				OutlookTask
			}

			/// <summary>
			/// GetSchema uses this name for the relation from Day.Date to Item.DayKey. It is the
			/// only relation in the set, so the "Child" reference in the Day.Hours expression
			/// resolves through it.
			/// </summary>
			public const string DayToTimeRelationshipName = "Day__Item__DayKey";
		}

		#endregion

		#region Protected Properties

		protected DataSet ResultSet { get; private set; }

		protected DataTable DayTable { get; private set; }

		protected DataTable ItemTable { get; private set; }

		protected ICommonDataService DataService
		{
			get;
			private set;
		}
		protected int StaffKey
		{
			get;
			private set;
		}
		protected DateRange DateRange
		{
			get;
			private set;
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Throws ArgumentNullException when dataService is null. Otherwise the result set starts
		/// empty and is filled by the subclass's query methods.
		/// </summary>
		public ScheduleData([NotNull] ICommonDataService dataService, int staffKey, DateRange dateRange)
		{
			if( dataService == null )
            {
				throw new ArgumentNullException(nameof(dataService));
            }

			DataService     = dataService;
			StaffKey        = staffKey;
			DateRange       = dateRange;
			ResultSet       = GetSchema();
			// These literal names must match Constants.DayTable.TableName and
			// Constants.ItemTable.TableName, because GetSchema creates the tables under those
			// names.
			DayTable  		= ResultSet.Tables["Day"];
			ItemTable 		= ResultSet.Tables["Item"];
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Adds one Item row for a date. The Day row must be added first because the relation's
		/// foreign-key constraint rejects an item whose DayKey has no parent day. The parent is
		/// matched on date.Date, so items at 09:00 and 14:30 on the same day share one Day row.
		/// </summary>
		protected void AddItem(DateTime date,
			int type, [NotNull] string description,
			bool allDayEvent,
			[CanBeNull] DateTime? start,
			[CanBeNull] DateTime? end,
			decimal hours,
			ScheduleItemSource source,
			[CanBeNull] string entryId,
			[CanBeNull] string storeId,
			[CanBeNull] int? scheduleItemKey,
			[CanBeNull] int? observedHolidayKey,
			bool overdue,
			bool? completed,
			int? scheduleItemTypeKey = null,
			DateTime? targetStartDateUtc = null,
			DateTime? targetCompleteDateExclusiveUtc = null,
			DateTime? currentDueDateExclusiveUtc = null,
			bool? isAllDayEvent = null,
			bool? isOpen = null)
		{
			AddDayRow(date);

			DataRow ItemRow = ItemTable.NewRow();
			// A fresh Guid on every call keeps the ItemKey primary key unique, even when identical
			// items are added twice.
			ItemRow["ItemKey"]             = Guid.NewGuid();
			ItemRow["DayKey"]              = date.Date;
			ItemRow["Type"]                = type;
			ItemRow["Description"]         = description;
			ItemRow["AllDayEvent"]         = allDayEvent;
			ItemRow["Hours"]               = hours;
			// Null start or stop times are stored as DBNull in these nullable columns. The
			// conditional yields an object, so a present value is boxed as a DateTime.
			ItemRow["StartTime"]           = start == null ? DBNull.Value : start;
			ItemRow["StopTime"]            = end   == null ? DBNull.Value : end;
			ItemRow["OutlookEntryID"]      = entryId;
			ItemRow["OutlookStoreID"]      = storeId;
			ItemRow["ScheduleItemKey"]     = scheduleItemKey == null ? DBNull.Value : scheduleItemKey.Value;
			ItemRow["ObservedHolidayKey"]  = observedHolidayKey == null ? DBNull.Value : observedHolidayKey.Value;
			ItemRow["ItemSource"]          = source;
			ItemRow["Overdue"]             = overdue;
			// This flag is always the opposite of allDayEvent, whatever start and end contain.
			ItemRow["HasTimeOfDayData"]    = !allDayEvent;
			ItemRow["Completed"]           = completed == null ? DBNull.Value : completed.Value;

			// SetField writes DBNull when a nullable argument is null. Most callers leave these
			// six arguments at their defaults, which is why GetSchema makes three of these columns
			// nullable.
			ItemRow.SetField(ScheduleItemEntity.ScheduleItemTypeKey, scheduleItemTypeKey);
			ItemRow.SetField(ScheduleItemEntity.TargetStartDateUtc, targetStartDateUtc);
			ItemRow.SetField(ScheduleItemEntity.TargetCompleteDateExclusiveUtc, targetCompleteDateExclusiveUtc);
			ItemRow.SetField(ScheduleItemEntity.CurrentDueDateExclusiveUtc, currentDueDateExclusiveUtc);
			ItemRow.SetField(ScheduleItemEntity.IsAllDayEvent, isAllDayEvent);
			ItemRow.SetField(ScheduleItemEntity.IsOpen, isOpen);

			ItemTable.Rows.Add(ItemRow);
		}

		/// <summary>
		/// Adds a Day row only when no row for the same calendar date exists yet. This keeps the
		/// Date primary key unique, because adding a duplicate date would throw a
		/// ConstraintException.
		/// </summary>
		private void AddDayRow(DateTime itemDate)
		{
			string SelectClause = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "Date", itemDate.Date);

			DataRow[] DayRows = DayTable.Select(SelectClause);

			if (DayRows.Length == 0)
			{
				DataRow DayRow = DayTable.NewRow();

				DayRow["Date"] = itemDate.Date;

				DayTable.Rows.Add(DayRow);
			}
		}

		#endregion

		#region Public Static Methods

		[NotNull]
		public static DataSet GetSchema()
		{
			// The invariant locale gives the table's expressions and Select filters the same
			// string comparison and formatting on every machine.
			DataSet Result = new DataSet
			{
				Locale = CultureInfo.InvariantCulture
			};

			DataTable Day  = Result.Tables.Add(Constants.DayTable.TableName);

			DataColumn DayColumnDate = Day.Columns.Add(Constants.DayTable.ColumnNames.Date, typeof (DateTime));
			DayColumnDate.AllowDBNull = false;
			// Date and Item.DayKey both use Local mode, so their DateTime kinds agree across the
			// relation.
			DayColumnDate.DateTimeMode = DataSetDateTime.Local;

			Day.PrimaryKey = new[] {DayColumnDate};

			DataTable Item = Result.Tables.Add(Constants.ItemTable.TableName);

			// "ItemKey"
			DataColumn ItemColumnItemKey = Item.Columns.Add(Constants.ItemTable.ColumnNames.ItemKey, typeof (Guid));
			ItemColumnItemKey.AllowDBNull = false;

			// "DayKey"
			DataColumn ItemColumnDayKey = Item.Columns.Add(Constants.ItemTable.ColumnNames.DayKey, typeof(DateTime));
			ItemColumnDayKey.AllowDBNull = false;
			ItemColumnDayKey.DateTimeMode = DataSetDateTime.Local;

			Item.PrimaryKey = new[] {ItemColumnItemKey};

			// "Type"
			Item.Columns.Add(Constants.ItemTable.ColumnNames.Type, typeof (int)).AllowDBNull = false;

			// "ItemSource"
			Item.Columns.Add(Constants.ItemTable.ColumnNames.ItemSource, typeof (int)).AllowDBNull = false;

			// "Description"
			Item.Columns.Add(Constants.ItemTable.ColumnNames.Description, typeof (string)).AllowDBNull = false;

			// "AllDayEvent"
			Item.Columns.Add(Constants.ItemTable.ColumnNames.AllDayEvent, typeof (bool)).AllowDBNull = false;

			// "StartTime"
			DataColumn ItemColumnStartTime = Item.Columns.Add(Constants.ItemTable.ColumnNames.StartTime, typeof (DateTime));
			ItemColumnStartTime.AllowDBNull  = true;
			ItemColumnStartTime.DateTimeMode = DataSetDateTime.Local;

			// "StopTime"
			DataColumn ItemColumnStopTime = Item.Columns.Add(Constants.ItemTable.ColumnNames.StopTime, typeof (DateTime));
			ItemColumnStopTime.AllowDBNull  = true;
			ItemColumnStopTime.DateTimeMode = DataSetDateTime.Local;

			// "DurationDescription"
			Item.Columns.Add(Constants.ItemTable.ColumnNames.DurationDescription, typeof (string)).AllowDBNull = true;

			// "Hours",
			Item.Columns.Add(Constants.ItemTable.ColumnNames.Hours, typeof (decimal)).AllowDBNull = false;

			// "OutlookEntryID"
			Item.Columns.Add(Constants.ItemTable.ColumnNames.OutlookEntryID, typeof (string)).AllowDBNull = true;

			// "OutlookStoreID"
			Item.Columns.Add(Constants.ItemTable.ColumnNames.OutlookStoreID, typeof (string)).AllowDBNull = true;

			// "ScheduleItemKey"
			Item.Columns.Add(Constants.ItemTable.ColumnNames.ScheduleItemKey, typeof(int)).AllowDBNull = true;

			// "ObservedHolidayKey"
			Item.Columns.Add(Constants.ItemTable.ColumnNames.ObservedHolidayKey, typeof(int)).AllowDBNull = true;

			Item.Columns.Add(Constants.ItemTable.ColumnNames.Overdue, typeof(bool)).AllowDBNull = false;

			Item.Columns.Add(Constants.ItemTable.ColumnNames.HasTimeOfDayData, typeof(bool)).AllowDBNull = false;

			Item.Columns.Add(Constants.ItemTable.ColumnNames.Completed, typeof(bool)).AllowDBNull = true;


			// By default this relation also adds a unique constraint on Day.Date and a foreign-key
			// constraint on Item.DayKey. That is what forces AddItem to call AddDayRow first.
			Result.Relations.Add(Constants.DayToTimeRelationshipName, DayColumnDate, ItemColumnDayKey);

			// Adds the six extra entity columns to the Item table, using the column definitions
			// held by ScheduleItemEntity.
			ScheduleItemEntity.Instance.FillSchema(
				Item,
				ScheduleItemEntity.ScheduleItemTypeKey,
				ScheduleItemEntity.TargetStartDateUtc,
				ScheduleItemEntity.TargetCompleteDateExclusiveUtc,
				ScheduleItemEntity.CurrentDueDateExclusiveUtc,
				ScheduleItemEntity.IsAllDayEvent,
				ScheduleItemEntity.IsOpen
			);

			// These three columns are made nullable because AddItem may pass null for them.
			// Holiday rows, for example, supply none of the optional arguments.
			Item.Columns[ScheduleItemEntity.ScheduleItemTypeKey].AllowDBNull = true;
			Item.Columns[ScheduleItemEntity.IsAllDayEvent].AllowDBNull = true;
			Item.Columns[ScheduleItemEntity.IsOpen].AllowDBNull = true;

			// The expression sums Hours over a day's child items and returns 0.00 when the sum is
			// null. For example, two items of 1.5 and 2.25 hours on the same date give that day a
			// total of 3.75.
			var HoursDataExpression = StringFormatter.Format("ISNULL(Sum(Child.{0}),0.00)", Constants.ItemTable.ColumnNames.Hours);

			// This column is added only after the relation exists, because the expression refers
			// to Child. As a computed column it is read-only.
			Day.Columns.Add(Constants.DayTable.ColumnNames.Hours, typeof (decimal), HoursDataExpression).AllowDBNull = false;

			return Result;
		}

		#endregion
	}
}
