#pragma warning disable 1591

namespace TelveTro.PracticeSchema
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	
	using TelveTro.Common;
	using TelveTro.Common.DataService;
	using TelveTro.PracticeSchema.Enumerations;
	using TelveTro.PracticeSchema.Resources;

	using JetBrains.Annotations;
	using TelveTro.PracticeSchema;
	
	
	/// <summary>
	/// Represents the Schedule_Item_Series table.
	/// </summary>
	// ReSharper disable once InconsistentNaming
	// ReSharper disable once PartialTypeWithSinglePart
	[CLSCompliant(false)]
	public partial class ScheduleItemSeriesEntity : EntityBase
	{
		/// <summary>
		/// Set on first use of Instance so the six relation-name checks run once per process; there
		/// is no lock, so concurrent first calls can each run them.
		/// </summary>
		private static bool _performedSanityCheck;

		[NotNull]
		private static readonly ScheduleItemSeriesEntity _instance = new ScheduleItemSeriesEntity();

		/// <summary>
		/// The name of the database table represented by this class.
		/// </summary>
		public const string _TableName = "Schedule_Item_Series";
		
		/// <summary>
		/// Used by the RelatedTable property as the "related_entity" value in the first result set.
		/// </summary>
		public const string RelationToBudgetGeneration = "FK_Schedule_Item_Series__Budget_Generation";
		
		/// <summary>
		/// Used by the RelatedTable property as the "related_entity" value in the first result set.
		/// </summary>
		public const string RelationToRecurrenceExpirationMethod = "FK_Schedule_Item_Series__Recurrence_Expiration_Method";
		
		/// <summary>
		/// Used by the RelatedTable property as the "related_entity" value in the first result set.
		/// </summary>
		public const string RelationToRecurrenceGenerationMethod = "FK_Schedule_Item_Series__Recurrence_Generation_Method";
		
		/// <summary>
		/// Used by the RelatedTable property as the "related_entity" value in the first result set.
		/// </summary>
		public const string RelationToRecurrenceMethod = "FK_Schedule_Item_Series__Recurrence_Method";
		
		/// <summary>
		/// Used by the RelatedTable property as the "related_entity" value in the first result set.
		/// </summary>
		public const string RelationToTargetDateMethodByCompleteTargetDateMethodKey = "FK_Schedule_Item_Series__Target_Date_Method__complete__target_date_method_KEY";
		
		/// <summary>
		/// Used by the RelatedTable property as the "related_entity" value in the first result set.
		/// </summary>
		public const string RelationToTargetDateMethodByStartTargetDateMethodKey = "FK_Schedule_Item_Series__Target_Date_Method__start__target_date_method_KEY";
		
		#region Column Descriptor Collection

		/// <summary>
		/// The static cache of column descriptors within this collection.
		/// </summary>
		[CanBeNull, UsedImplicitly] private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Defines the Schedule_Item_Series_KEY column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor ScheduleItemSeriesKey = new DataColumnDescriptor("schedule_item_series_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the Update__Staff_KEY column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.HasDefaultValue);
		
		/// <summary>
		/// Defines the recurrence_method_KEY column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor RecurrenceMethodKey = new DataColumnDescriptor("recurrence_method_KEY", SqlDbType.Int, 10, 0, null, 999, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the recurrence_rule column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor RecurrenceRule = new DataColumnDescriptor("recurrence_rule", SqlDbType.NVarChar, 1073741823, 0, string.Intern("Latin1_General_CI_AS"), "X-VALDARA-RECURRENCETYPE:Yearly\r\nRRULE:FREQ=YEARLY;BYMONTH=1;BYMONTHDAY=-1\r\n", DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generation_date_based_on_fiscal_year_end column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerationDateBasedOnFiscalYearEnd = new DataColumnDescriptor("generation_date_based_on_fiscal_year_end", SqlDbType.Bit, 1, 0, null, true, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generation_date_must_occur_on_weekdays column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerationDateMustOccurOnWeekdays = new DataColumnDescriptor("generation_date_must_occur_on_weekdays", SqlDbType.Bit, 1, 0, null, true, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the recurrence_expiration_method_KEY column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor RecurrenceExpirationMethodKey = new DataColumnDescriptor("recurrence_expiration_method_KEY", SqlDbType.Int, 10, 0, null, 998, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the expiration_occurrences column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor ExpirationOccurrences = new DataColumnDescriptor("expiration_occurrences", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the expiration_date_UTC column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor ExpirationDateUtc = new DataColumnDescriptor("expiration_date_utc", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.HasDefaultValue);
		
		/// <summary>
		/// Defines the recurrence_generation_method_KEY column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor RecurrenceGenerationMethodKey = new DataColumnDescriptor("recurrence_generation_method_KEY", SqlDbType.Int, 10, 0, null, 998, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generation_month column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerationMonth = new DataColumnDescriptor("generation_month", SqlDbType.Int, 10, 0, null, 2, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generation_day column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerationDay = new DataColumnDescriptor("generation_day", SqlDbType.Int, 10, 0, null, 15, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generate_descriptions_from_project column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerateDescriptionsFromProject = new DataColumnDescriptor("generate_descriptions_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generate_engagement_from_project column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerateEngagementFromProject = new DataColumnDescriptor("generate_engagement_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generate_groupings_from_project column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerateGroupingsFromProject = new DataColumnDescriptor("generate_groupings_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generate_assigned_from_project column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerateAssignedFromProject = new DataColumnDescriptor("generate_assigned_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generate_notes_from_project column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerateNotesFromProject = new DataColumnDescriptor("generate_notes_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generate_links_from_project column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerateLinksFromProject = new DataColumnDescriptor("generate_links_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generate_custom_values_from_project column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerateCustomValuesFromProject = new DataColumnDescriptor("generate_custom_values_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generate_tasks_from_project column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerateTasksFromProject = new DataColumnDescriptor("generate_tasks_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the budget_generation_KEY column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor BudgetGenerationKey = new DataColumnDescriptor("budget_generation_KEY", SqlDbType.Int, 10, 0, null, 1000, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generate_budgeted_hours_factor column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerateBudgetedHoursFactor = new DataColumnDescriptor("generate_budgeted_hours_factor", SqlDbType.Decimal, 6, 4, null, 1.0000, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generate_budgeted_amount_factor column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerateBudgetedAmountFactor = new DataColumnDescriptor("generate_budgeted_amount_factor", SqlDbType.Decimal, 6, 4, null, 1.0000, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the target_start_month column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor TargetStartMonth = new DataColumnDescriptor("target_start_month", SqlDbType.Int, 10, 0, null, 1, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the target_start_day column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor TargetStartDay = new DataColumnDescriptor("target_start_day", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the start__target_date_method_KEY column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor StartTargetDateMethodKey = new DataColumnDescriptor("start__target_date_method_KEY", SqlDbType.Int, 10, 0, null, 999, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the target_complete_month column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor TargetCompleteMonth = new DataColumnDescriptor("target_complete_month", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the target_complete_day column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor TargetCompleteDay = new DataColumnDescriptor("target_complete_day", SqlDbType.Int, 10, 0, null, 1, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the complete__target_date_method_KEY column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor CompleteTargetDateMethodKey = new DataColumnDescriptor("complete__target_date_method_KEY", SqlDbType.Int, 10, 0, null, 999, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generate_calendar_entries_from_project column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerateCalendarEntriesFromProject = new DataColumnDescriptor("generate_calendar_entries_from_project", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generate_descriptions_from_task column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerateDescriptionsFromTask = new DataColumnDescriptor("generate_descriptions_from_task", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generate_assigned_from_task column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerateAssignedFromTask = new DataColumnDescriptor("generate_assigned_from_task", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generate_calendar_entries_from_task column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerateCalendarEntriesFromTask = new DataColumnDescriptor("generate_calendar_entries_from_task", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generate_notes_from_task column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerateNotesFromTask = new DataColumnDescriptor("generate_notes_from_task", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generate_links_from_task column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerateLinksFromTask = new DataColumnDescriptor("generate_links_from_task", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Unknown);
		
		/// <summary>
		/// Defines the generate_custom_values_from_task column.
		/// </summary>
		[NotNull, UsedImplicitly] public static readonly DataColumnDescriptor GenerateCustomValuesFromTask = new DataColumnDescriptor("generate_custom_values_from_task", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Unknown);
		
		#endregion // Column Descriptor Collection
		
		#region History
		
		/// <seealso cref="TelveTro.PracticeSchema.EntityBase.GetHistory" />
		public override void GetHistory(HistoryContext context, Expression restriction, History parent)
		{
			// Each history row is labelled through GetHistoryIdentity, so one extra query runs per
			// row.
			GetStandardHistory(context, restriction, row => GetHistoryIdentity(context, row));
		}
		
		/// <summary>
		/// The history label is built from the project template of the newest schedule item in the
		/// series, because a series has no description of its own.
		/// </summary>
		private HistoryIdentity GetHistoryIdentity(HistoryContext context, DataRow historyRow)
		{
			// The key is read as a non-nullable int, so a history row with a null key throws here.
			var id = historyRow.Field<int>(ScheduleItemSeriesKey);
			var descr = "";

			var ds = context.DataService;
			// Restricts schedule items to this series, keeps only the highest schedule_item_KEY,
			// joins it to its project and then to that project's template, and keeps the template
			// id and description. For items 41, 57 and 63, item 63 supplies the label.
			var row = ds.QueryRow(new PhysicalTableReference(Entities.ScheduleItem.Name).Restrict(Fields.ScheduleItemSeriesKey == id)
				.SummarizeBy(new[] { Fields.ScheduleItemSeriesKey }, Fields.ScheduleItemKey.DefinedAs(Expression.Max(Fields.ScheduleItemKey)))
				.Join(new PhysicalTableReference(Entities.Project.Name).DropAllBut(Fields.ProjectTemplateKey, Fields.ScheduleItemKey), Fields.ScheduleItemKey)
				.Join(new PhysicalTableReference(Entities.ProjectTemplate.Name).DropAllBut(Fields.ProjectTemplateKey, Fields.ProjectTemplateId, Fields.Description), Fields.ProjectTemplateKey)
				.DropAllBut(Fields.ProjectTemplateId, Fields.Description));
			// With no schedule item, project or template the description stays empty while the id
			// is still reported.
			if (row != null)
				descr = row[Fields.ProjectTemplateId.Name] + " - " + row[Fields.Description.Name];
			// The id is formatted with the data service's format provider so it matches how keys
			// are shown elsewhere.
			return new HistoryIdentity(this, id.ToString(ds.GetFormatProvider()), descr);
		}
		
		#endregion // History
		
		// Just meant to be a sanity check so we don't get out of sync with the database schema.
		/// <seealso cref="TelveTro.PracticeSchema.EntityBase.Instance" />
		public static ScheduleItemSeriesEntity Instance {
			get {
				#pragma warning disable 612,618
				if (!_performedSanityCheck)
				{
					// The flag is set before any check, so after one failure later calls skip the
					// checks and return the instance unverified.
					_performedSanityCheck = true;
					
					// Each constant must equal the name DataSetTools builds from the table and key
					// columns; a mismatch throws, with the constant's name as the message.
					if (String.CompareOrdinal(RelationToBudgetGeneration, DataSetTools.BuildRelationName(_TableName, BudgetGenerationKey, BudgetGenerationEntity._TableName, BudgetGenerationEntity.BudgetGenerationKey)) != 0)
					{
						throw new InvalidOperationException("RelationToBudgetGeneration");
					}
					
					if (String.CompareOrdinal(RelationToRecurrenceExpirationMethod, DataSetTools.BuildRelationName(_TableName, RecurrenceExpirationMethodKey, RecurrenceExpirationMethodEntity._TableName, RecurrenceExpirationMethodEntity.RecurrenceExpirationMethodKey)) != 0)
					{
						throw new InvalidOperationException("RelationToRecurrenceExpirationMethod");
					}
					
					if (String.CompareOrdinal(RelationToRecurrenceGenerationMethod, DataSetTools.BuildRelationName(_TableName, RecurrenceGenerationMethodKey, RecurrenceGenerationMethodEntity._TableName, RecurrenceGenerationMethodEntity.RecurrenceGenerationMethodKey)) != 0)
					{
						throw new InvalidOperationException("RelationToRecurrenceGenerationMethod");
					}
					
					if (String.CompareOrdinal(RelationToRecurrenceMethod, DataSetTools.BuildRelationName(_TableName, RecurrenceMethodKey, RecurrenceMethodEntity._TableName, RecurrenceMethodEntity.RecurrenceMethodKey)) != 0)
					{
						throw new InvalidOperationException("RelationToRecurrenceMethod");
					}
					
					// Target_Date_Method is referenced twice, so the relation names carry the
					// child column to stay distinct; the complete and start keys must each map to
					// their own constant.
					if (String.CompareOrdinal(RelationToTargetDateMethodByCompleteTargetDateMethodKey, DataSetTools.BuildRelationName(_TableName, CompleteTargetDateMethodKey, TargetDateMethodEntity._TableName, TargetDateMethodEntity.TargetDateMethodKey)) != 0)
					{
						throw new InvalidOperationException("RelationToTargetDateMethodByCompleteTargetDateMethodKey");
					}
					
					if (String.CompareOrdinal(RelationToTargetDateMethodByStartTargetDateMethodKey, DataSetTools.BuildRelationName(_TableName, StartTargetDateMethodKey, TargetDateMethodEntity._TableName, TargetDateMethodEntity.TargetDateMethodKey)) != 0)
					{
						throw new InvalidOperationException("RelationToTargetDateMethodByStartTargetDateMethodKey");
					}
				}
				#pragma warning restore 612,618
				return _instance;
			}
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ScheduleItemSeriesEntity"/> class.
		/// </summary>
		private ScheduleItemSeriesEntity()
		{
		}
		
		/// <summary>
		/// Called by the DataService to build table relations between needed tables.
		/// </summary>
		/// <seealso cref="TelveTro.PracticeSchema.EntityBase.AddRelations" />
		public override void AddRelations(DataSet ds)
		{
			// Every lookup table is the parent and this table is the child; all referenced tables
			// must already be in the DataSet before this runs.
			DataSetTools.AddRelation(ds, BudgetGenerationEntity._TableName, BudgetGenerationEntity.BudgetGenerationKey, _TableName, BudgetGenerationKey);
			DataSetTools.AddRelation(ds, RecurrenceExpirationMethodEntity._TableName, RecurrenceExpirationMethodEntity.RecurrenceExpirationMethodKey, _TableName, RecurrenceExpirationMethodKey);
			DataSetTools.AddRelation(ds, RecurrenceGenerationMethodEntity._TableName, RecurrenceGenerationMethodEntity.RecurrenceGenerationMethodKey, _TableName, RecurrenceGenerationMethodKey);
			DataSetTools.AddRelation(ds, RecurrenceMethodEntity._TableName, RecurrenceMethodEntity.RecurrenceMethodKey, _TableName, RecurrenceMethodKey);
			// Two relations from the same parent key are added, one per target-date column, and
			// they differ only by child column.
			DataSetTools.AddRelation(ds, TargetDateMethodEntity._TableName, TargetDateMethodEntity.TargetDateMethodKey, _TableName, CompleteTargetDateMethodKey);
			DataSetTools.AddRelation(ds, TargetDateMethodEntity._TableName, TargetDateMethodEntity.TargetDateMethodKey, _TableName, StartTargetDateMethodKey);
		}

		/// <seealso cref="TelveTro.PracticeSchema.EntityBase.TableName" />
		public override string TableName => _TableName;

		/// <seealso cref="TelveTro.PracticeSchema.EntityBase.PrimaryKeyName" />
		public override string PrimaryKeyName => ScheduleItemSeriesKey;
		
		/// <seealso cref="TelveTro.PracticeSchema.EntityBase.ReadSource" />
		public override string ReadSource => _TableName;
		
		/// <seealso cref="TelveTro.PracticeSchema.EntityBase.RelatedTables" />
		public override RelatedTableEntryCollection RelatedTables {
			get {
				// Four tables point back to a series through schedule_item_series_KEY; the lookup
				// tables this row references are not listed.
				return new RelatedTableEntryCollection(
					new RelatedTableEntry(ProjectTemplateEntity._TableName, "schedule_item_series_KEY", _TableName, ScheduleItemSeriesKey),
					new RelatedTableEntry(ScheduleItemEntity._TableName, "schedule_item_series_KEY", _TableName, ScheduleItemSeriesKey),
					new RelatedTableEntry(ScheduleItemGenerationDateEntity._TableName, "schedule_item_series_KEY", _TableName, ScheduleItemSeriesKey),
					new RelatedTableEntry(ScheduleItemLastInSeriesEntity._TableName, "schedule_item_series_KEY", _TableName, ScheduleItemSeriesKey)
				);
			}
		}


		/// <summary>
		/// Returns the collection of columns in this table, their definition, and any default values.
		/// </summary>
		/// <seealso cref="EntityBase.ColumnDescriptors"/>
		public override DataColumnDescriptorCollection ColumnDescriptors {
			get {
				#pragma warning disable 612,618
				// Built once and cached; the order here is the column order the collection
				// exposes, and any new descriptor must be added here as well as declared above.
				if (_columnDescriptors == null)
				{
					// Lookup-key defaults of 998, 999 and 1000 are stored as plain keys, so rows
					// with those keys must exist in the referenced tables for a defaulted row to
					// satisfy the relations.
					_columnDescriptors = new DataColumnDescriptorCollection(
						ScheduleItemSeriesKey,
						UpdateStaffKey,
						RecurrenceMethodKey,
						RecurrenceRule,
						GenerationDateBasedOnFiscalYearEnd,
						GenerationDateMustOccurOnWeekdays,
						RecurrenceExpirationMethodKey,
						ExpirationOccurrences,
						ExpirationDateUtc,
						RecurrenceGenerationMethodKey,
						GenerationMonth,
						GenerationDay,
						GenerateDescriptionsFromProject,
						GenerateEngagementFromProject,
						GenerateGroupingsFromProject,
						GenerateAssignedFromProject,
						GenerateNotesFromProject,
						GenerateLinksFromProject,
						GenerateCustomValuesFromProject,
						GenerateTasksFromProject,
						BudgetGenerationKey,
						GenerateBudgetedHoursFactor,
						GenerateBudgetedAmountFactor,
						TargetStartMonth,
						TargetStartDay,
						StartTargetDateMethodKey,
						TargetCompleteMonth,
						TargetCompleteDay,
						CompleteTargetDateMethodKey,
						GenerateCalendarEntriesFromProject,
						GenerateDescriptionsFromTask,
						GenerateAssignedFromTask,
						GenerateCalendarEntriesFromTask,
						GenerateNotesFromTask,
						GenerateLinksFromTask,
						GenerateCustomValuesFromTask
					);
				}
				// Every caller gets the same cached collection instance.
				return _columnDescriptors;
				#pragma warning restore 612,618
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether this instance persist changes.
		/// </summary>
		/// <value><c>true</c> if this instance persist changes; otherwise, <c>false</c>.</value>
		/// <seealso cref="TelveTro.PracticeSchema.EntityBase.PersistChanges" />
		public override bool PersistChanges => true;
		/// <summary>
		/// Gets the primary key auto number override.
		/// </summary>
		/// <value>The primary key auto number override.</value>
		/// <seealso cref="TelveTro.PracticeSchema.EntityBase.PrimaryKeyAutoNumberOverride" />
		public override bool? PrimaryKeyAutoNumberOverride => false;
	}
}
#pragma warning restore 1591
