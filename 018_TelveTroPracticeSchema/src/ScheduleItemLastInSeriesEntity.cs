/*
 * Describes the rows of Schedule_Item_Last_In_Series to the data layer through one shared
 * instance. Those rows are read through Schedule_Item_Last_In_Series_View and keyed by the series
 * key. Each column, whether recurrence settings, generation flags, budget factors, target-date
 * parts or client links, has a public static descriptor that callers can use without the instance.
 * ColumnDescriptors gathers all of them into one collection on its first read. Rows are not
 * written back, and the key is not auto-numbered.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>Represents data in the DAL and provides static meta-data information about the table.</summary>
	[CLSCompliant(false)]
	public class ScheduleItemLastInSeriesEntity : EntityBase
	{
		public const string _TableName = "Schedule_Item_Last_In_Series";

		private static readonly ScheduleItemLastInSeriesEntity _instance = new ScheduleItemLastInSeriesEntity();

		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>Gets a singleton instance of the <see cref="ScheduleItemLastInSeriesEntity" /> class.</summary>
		public static ScheduleItemLastInSeriesEntity Instance => _instance;

		#region [====== Constructors ======]

		private ScheduleItemLastInSeriesEntity()
		{
		}

		#endregion
		#region [====== EntityBase Overrides ======]

		public override string TableName => _TableName;

		/// <summary>
		/// The series key, not schedule_item_KEY, is reported as the primary key, so rows are
		/// identified by series.
		/// </summary>
		public override string PrimaryKeyName => ScheduleItemSeriesKey;

		/// <summary>
		/// Reads go to the view, while TableName still reports Schedule_Item_Last_In_Series.
		/// </summary>
		public override string ReadSource => "Schedule_Item_Last_In_Series_View";

		#region [====== Data Column Descriptors ======]

		/// <summary>
		/// Most descriptors in this table carry IsPrimaryKey. Only target_date,
		/// expiration_date_utc, client_KEY, engagement_KEY and client_status_KEY carry AllowDBNull
		/// instead.
		/// </summary>
		public static readonly DataColumnDescriptor ScheduleItemSeriesKey = new DataColumnDescriptor("schedule_item_series_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		/// <summary>
		/// Each Int column here is described as SqlDbType.Int with 10 digits and scale 0, the full
		/// range of a 32-bit signed integer, and defaults to DBNull.
		/// </summary>
		public static readonly DataColumnDescriptor ScheduleItemKey = new DataColumnDescriptor("schedule_item_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		public static readonly DataColumnDescriptor ScheduleItemTypeKey = new DataColumnDescriptor("schedule_item_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		/// <summary>
		/// DateTime with precision 23 and scale 3 matches SQL Server datetime, which keeps
		/// milliseconds rounded to steps of .000, .003 or .007 seconds.
		/// </summary>
		public static readonly DataColumnDescriptor TargetDate = new DataColumnDescriptor("target_date", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

		/// <summary>
		/// The several *_method_KEY columns are plain Int values here. The descriptors carry no
		/// link to the tables they name, and no related-table entries are declared in this class.
		/// </summary>
		public static readonly DataColumnDescriptor RecurrenceMethodKey = new DataColumnDescriptor("recurrence_method_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		/// <summary>
		/// Each Bit descriptor in this table gives false as its default value, while the Int keys
		/// give DBNull.
		/// </summary>
		public static readonly DataColumnDescriptor GenerationDateBasedOnFiscalYearEnd = new DataColumnDescriptor("generation_date_based_on_fiscal_year_end", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.IsPrimaryKey);

		public static readonly DataColumnDescriptor GenerationDateMustOccurOnWeekdays = new DataColumnDescriptor("generation_date_must_occur_on_weekdays", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.IsPrimaryKey);

		public static readonly DataColumnDescriptor GenerationDay = new DataColumnDescriptor("generation_day", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		public static readonly DataColumnDescriptor GenerationMonth = new DataColumnDescriptor("generation_month", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		public static readonly DataColumnDescriptor RecurrenceGenerationMethodKey = new DataColumnDescriptor("recurrence_generation_method_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		/// <summary>
		/// 1073741823, which is 2^30 - 1, is the nvarchar(max) character limit. The recurrence rule
		/// therefore has no smaller length cap than that type's own.
		/// </summary>
		public static readonly DataColumnDescriptor RecurrenceRule = new DataColumnDescriptor("recurrence_rule", SqlDbType.NVarChar, 1073741823, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.IsPrimaryKey);

		/// <summary>
		/// This column's name matches the key column of Recurrence_Expiration_Method, whose
		/// RelatedTables entry points at Schedule_Item_Series rather than at this view.
		/// </summary>
		public static readonly DataColumnDescriptor RecurrenceExpirationMethodKey = new DataColumnDescriptor("recurrence_expiration_method_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		/// <summary>
		/// SmallDateTime with precision 16 keeps whole minutes only and covers a narrower year
		/// range than target_date's datetime. A value with seconds, such as 10:15:40, is rounded to
		/// 10:16 by the database.
		/// </summary>
		public static readonly DataColumnDescriptor ExpirationDateUtc = new DataColumnDescriptor("expiration_date_utc", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

		public static readonly DataColumnDescriptor ExpirationOccurrences = new DataColumnDescriptor("expiration_occurrences", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		/// <summary>
		/// The nine generate_*_from_project flags from here through calendar entries share one
		/// shape: Bit with a default of false.
		/// </summary>
		public static readonly DataColumnDescriptor GenerateDescriptionsFromProject = new DataColumnDescriptor("generate_descriptions_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.IsPrimaryKey);

		public static readonly DataColumnDescriptor GenerateEngagementFromProject = new DataColumnDescriptor("generate_engagement_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.IsPrimaryKey);

		public static readonly DataColumnDescriptor GenerateGroupingsFromProject = new DataColumnDescriptor("generate_groupings_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.IsPrimaryKey);

		public static readonly DataColumnDescriptor GenerateAssignedFromProject = new DataColumnDescriptor("generate_assigned_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.IsPrimaryKey);

		public static readonly DataColumnDescriptor GenerateNotesFromProject = new DataColumnDescriptor("generate_notes_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.IsPrimaryKey);

		public static readonly DataColumnDescriptor GenerateLinksFromProject = new DataColumnDescriptor("generate_links_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.IsPrimaryKey);

		public static readonly DataColumnDescriptor GenerateCustomValuesFromProject = new DataColumnDescriptor("generate_custom_values_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.IsPrimaryKey);

		public static readonly DataColumnDescriptor GenerateTasksFromProject = new DataColumnDescriptor("generate_tasks_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.IsPrimaryKey);

		public static readonly DataColumnDescriptor GenerateCalendarEntriesFromProject = new DataColumnDescriptor("generate_calendar_entries_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.IsPrimaryKey);

		public static readonly DataColumnDescriptor BudgetGenerationKey = new DataColumnDescriptor("budget_generation_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		/// <summary>
		/// Decimal(6,4) keeps four digits after the point and two before, so factors run up to
		/// 99.9999. A factor of 1.25 is stored as 1.2500, and 123.5 does not fit.
		/// </summary>
		public static readonly DataColumnDescriptor GenerateBudgetedHoursFactor = new DataColumnDescriptor("generate_budgeted_hours_factor", SqlDbType.Decimal, 6, 4, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		public static readonly DataColumnDescriptor GenerateBudgetedAmountFactor = new DataColumnDescriptor("generate_budgeted_amount_factor", SqlDbType.Decimal, 6, 4, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		/// <summary>
		/// The start and complete targets are each split into a month, a day and a method key,
		/// three separate Int columns with no combined date column.
		/// </summary>
		public static readonly DataColumnDescriptor TargetStartMonth = new DataColumnDescriptor("target_start_month", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		public static readonly DataColumnDescriptor TargetStartDay = new DataColumnDescriptor("target_start_day", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		/// <summary>
		/// The double underscore in start__target_date_method_KEY and
		/// complete__target_date_method_KEY is part of each column name string as written.
		/// </summary>
		public static readonly DataColumnDescriptor StartTargetDateMethodKey = new DataColumnDescriptor("start__target_date_method_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		public static readonly DataColumnDescriptor TargetCompleteMonth = new DataColumnDescriptor("target_complete_month", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		public static readonly DataColumnDescriptor TargetCompleteDay = new DataColumnDescriptor("target_complete_day", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		public static readonly DataColumnDescriptor CompleteTargetDateMethodKey = new DataColumnDescriptor("complete__target_date_method_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		/// <summary>
		/// client_KEY, engagement_KEY and client_status_KEY are the nullable links on this row, so
		/// code reading them must handle DBNull.
		/// </summary>
		public static readonly DataColumnDescriptor ClientKey = new DataColumnDescriptor("client_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

		public static readonly DataColumnDescriptor EngagementKey = new DataColumnDescriptor("engagement_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

		public static readonly DataColumnDescriptor FiscalYearEndMonth = new DataColumnDescriptor("fiscal_year_end_month", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		public static readonly DataColumnDescriptor ClientStatusKey = new DataColumnDescriptor("client_status_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

		#endregion

		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					// Built once on the first read from all descriptors in declaration order.
					// Adding a column means declaring its descriptor and listing it here.
					_columnDescriptors = new DataColumnDescriptorCollection
					(
						new[]
						{
							ScheduleItemSeriesKey
							, ScheduleItemKey
							, ScheduleItemTypeKey
							, TargetDate
							, RecurrenceMethodKey
							, GenerationDateBasedOnFiscalYearEnd
							, GenerationDateMustOccurOnWeekdays
							, GenerationDay
							, GenerationMonth
							, RecurrenceGenerationMethodKey
							, RecurrenceRule
							, RecurrenceExpirationMethodKey
							, ExpirationDateUtc
							, ExpirationOccurrences
							, GenerateDescriptionsFromProject
							, GenerateEngagementFromProject
							, GenerateGroupingsFromProject
							, GenerateAssignedFromProject
							, GenerateNotesFromProject
							, GenerateLinksFromProject
							, GenerateCustomValuesFromProject
							, GenerateTasksFromProject
							, GenerateCalendarEntriesFromProject
							, BudgetGenerationKey
							, GenerateBudgetedHoursFactor
							, GenerateBudgetedAmountFactor
							, TargetStartMonth
							, TargetStartDay
							, StartTargetDateMethodKey
							, TargetCompleteMonth
							, TargetCompleteDay
							, CompleteTargetDateMethodKey
							, ClientKey
							, EngagementKey
							, FiscalYearEndMonth
							, ClientStatusKey
						}
					);
				}
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges => false;

		public override bool? PrimaryKeyAutoNumberOverride => false;

		#endregion
	}
}
