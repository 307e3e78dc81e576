/*
 * Builds the staff table that the calendar uses as its owners. A single data-service query joins
 * each staff row to the email address of its contact's primary email type. When a date range is
 * given, the query also joins the scheduled minutes and summed target hours within that range. The
 * result is merged into a fresh table from StaffDataTableWithSchema, and
 * FillHoursAndDescriptionColumns then derives the hour columns and a description that includes the
 * available hours. Without a range, the hour and description columns stay empty.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Expression = TelveTro.Common.DataService.Expression;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
	public class StaffDataLoader
	{
		private readonly IDataService _dataService;
		public const string DescriptionWithHoursColumnName = "descriptionWithHours";
		public const string TargetHoursColumnName = "TargetHours";
		public const string ScheduledHoursColumnName = "ScheduledHours";
		public const string AvailableHoursColumnName = "AvailableHours";
		public const string IsQualfiedForSelectedItemColumnName = "IsQualfiedForSelectedItem";
		public const string SelectedColumnName = "Selected";
		public const string TableName = "Selected_Staff";
		public const string ParentPrimaryKeyDescriptor = "selected_staff_KEY";
		/// <summary>
		/// This constant is written into every row under selected_staff_KEY, so all staff rows
		/// share the parent key 1.
		/// </summary>
		public const int ParentPrimaryKey = 1;

		public StaffDataLoader(IDataService dataService)
		{
			_dataService = dataService;
		}

		public DataTable GetStaffDataAsTable( Expression restriction )
		{
			return GetStaffDataAsTable( restriction, null );
		}

        public DataTable GetStaffDataAsTable(Expression restriction, DateTimeRange? availableHoursDateRange )
        {
            // Renaming the contact's primary email type to the email type key makes the left join
            // pick only the email of that type. A staff member without such an email keeps a row
            // with a null email.
            Expression expression = Entities.Staff
                .Restrict( restriction )
                .DropAllBut( Fields.ContactKey, Fields.StaffKey, Fields.StaffId, Fields.Description)
				.Join(
					Entities.Contact
						.DropAllBut( Fields.ContactKey, Fields.PrimaryContactEmailTypeKey )
						.Rename( Fields.PrimaryContactEmailTypeKey, Fields.ContactEmailTypeKey ), Fields.ContactKey )
				.LeftJoin(
					Entities.ContactEmail
						.DropAllBut( Fields.ContactKey, Fields.Email, Fields.ContactEmailTypeKey ),
					Fields.ContactKey, Fields.ContactEmailTypeKey )
				.DropAllBut( Fields.StaffKey, Fields.StaffId, Fields.Description, Fields.Email )
				.Extend( new FieldReference( ParentPrimaryKeyDescriptor ), ParentPrimaryKey );

        	// Without a range, no hour data is joined and the hour columns are not filled later.
        	if( availableHoursDateRange != null )
        	{
        		DateTime start = availableHoursDateRange.Value.LowerInclusive;
        		DateTime end = availableHoursDateRange.Value.UpperExclusive;

        		Expression scheduleHoursExpression = GetStaffScheduleHoursWithinRangeExpression( start, end );

        		// If the range ends before the current time from TrainingDateOverride, the target
        		// query is skipped. Otherwise both sums are left-joined, so staff with neither
        		// scheduled nor target hours keep their row with nulls.
        		if( end < TrainingDateOverride.Instance.Now )
        		{
        			expression = expression
        				.LeftJoin( scheduleHoursExpression, Fields.StaffKey )
        				// The available hours calculation assumes this is zero. Actually verified we don't have the
        				// field selected for this use case. So, no need to query it -- but we'll leave this
        				// column extended to zero so we don't get errors, just in case.
        				.Extend( Fields.TargetHours, 0.0m );
        		}
        		else
        		{
        			Expression targetsExpression = GetStaffTargetsWithinRangeExpression( start, end );

					expression = expression
						.LeftJoin( scheduleHoursExpression, Fields.StaffKey )
						.LeftJoin( targetsExpression, Fields.StaffKey );
        		}
        	}

            // Rows come back ordered by description.
            DataTable staffData = _dataService.QueryTable( TableName, expression, new OrderingListElement[] { Fields.Description } );
            
            //  Create a datatable to put all the data into and load.  This is to workaround the
            //  "No Astronomy On A View!" problem.  The staff calendar is a view (station calendar view)
            //  and the load model for that staff calendar view uses a data table directly.  This code
            //  here will make it so we can use a ViewSchemaModel instead of a view table directly.
            DataTable dataForView = StaffDataTableWithSchema;
            // Merge matches rows on the staff_KEY primary key. Query columns missing from the
            // schema, such as the summed fields read in FillHoursAndDescriptionColumns, are added
            // rather than dropped.
            dataForView.Merge( staffData );

        	if( availableHoursDateRange != null )
        	{
        		FillHoursAndDescriptionColumns( dataForView );
        	}

            return dataForView;
        }
        public static Expression GetStaffTargetsWithinRangeExpression( DateTime updatedStartTimeInclusiveLocal, DateTime updatedEndTimeExclusiveLocal )
        {
            // Sums TargetHours for each staff member over target dates from the inclusive local
            // start up to the exclusive local end.
            Expression query = Entities.StaffTargetHours
                    .Restrict(Fields.TargetDate >= updatedStartTimeInclusiveLocal & Fields.TargetDate < updatedEndTimeExclusiveLocal)
                    .SummarizeBy(new[] { Fields.StaffKey },
                        Fields.TargetHours.DefinedAs(Expression.Sum(Fields.TargetHours)));

        	return query;
        }

        public static Expression GetStaffScheduleHoursWithinRangeExpression( DateTime updatedStartTimeInclusiveLocal, DateTime updatedEndTimeExclusiveLocal )
		{
			// Keeps schedule items that have no benefit status as well as those with any status
			// other than canceled.
			Expression scheduleItemRestriction = Expression.Or(
				Fields.ScheduledBenefitStatusKey.IsNull(),
				Fields.ScheduledBenefitStatusKey != ScheduledBenefitStatus.Canceled );
			// The local bounds and the current time are converted to UTC before asking for
			// schedule entries within the range. The result is the per-staff sum of the amount
			// scheduled within the range, which FillHoursAndDescriptionColumns treats as minutes.
			Expression expression = 

				Entities.ScheduleItem.Restrict( scheduleItemRestriction )
					.DropAllBut( Fields.ScheduleItemKey)
					.Join( Entities.ScheduleEntryWithinRange( TrainingDateOverride.Instance.Now.ToUniversalTime(), new DateTimeRange(
						updatedStartTimeInclusiveLocal.ToUniversalTime(), updatedEndTimeExclusiveLocal.ToUniversalTime()) ), Fields.ScheduleItemKey )
					.DropAllBut( Fields.StaffKey, Fields.ScheduleEntryScheduledWithinRange )
					.SummarizeBy( new[] { Fields.StaffKey },
						Fields.ScheduleEntryScheduledWithinRange.DefinedAs( Expression.Sum( Fields.ScheduleEntryScheduledWithinRange ) ));

        	return expression;
		}

		private static void FillHoursAndDescriptionColumns(DataTable staffTable)
		{
			foreach( DataRow row in staffTable.Rows )
			{
				int numberOfDecimalPlaces = StaffTargetEntity.TargetHours.Scale;

				// A missing target or missing scheduled time counts as zero. For example, no
				// target and 90 scheduled minutes gives -1.5 available hours.
				decimal? tartgetHoursNH = row.Field<decimal?>(Fields.TargetHours.Name) ?? 0;
				int scheduledMinutes = row.Field<int?>(Fields.ScheduleEntryScheduledWithinRange.Name) ?? 0;

				// With a scale of 2, a target of 7.5 gives 450 minutes; minus 125 scheduled that
				// is 325, and 325 / 60 = 5.4166, which rounds to 5.42. The (int) cast drops
				// fractional minutes, so 439.98 becomes 439. This rounding uses the default
				// to-even mode, while scheduled hours round away from zero.
				decimal availabeHours = Math.Round(((int)Math.Round(tartgetHoursNH.Value * 60m, numberOfDecimalPlaces ) - scheduledMinutes) / 60m, numberOfDecimalPlaces);

				row[TargetHoursColumnName] = tartgetHoursNH;
				row[ScheduledHoursColumnName] = Math.Round(scheduledMinutes / 60m, numberOfDecimalPlaces, MidpointRounding.AwayFromZero);
				row[AvailableHoursColumnName] = availabeHours;

				// The description is the localized template filled with the staff description and
				// the available hours, formatted in the current culture.
				row[DescriptionWithHoursColumnName] = StringFormatter.Format(CalendarControlsStrings.Calendar_StaffDescriptionWithAvailableHours,
					row.Field<string>("description"),
					Formatter.FormatNumber(availabeHours, Formatter.CurrentCulture, numberOfDecimalPlaces));
			}
		}

		/// <summary>
		/// Returns a new empty table on every access, so each caller fills its own copy.
		/// </summary>
		public static DataTable StaffDataTableWithSchema
		{
			get
			{
				DataTable staffTable = new DataTable(TableName){Locale = Formatter.CurrentCulture};
                staffTable.Columns.Add("staff_KEY", typeof(Int32));
                staffTable.Columns.Add("description", typeof(String));
                staffTable.Columns.Add("staff_id", typeof(String));
                staffTable.Columns.Add(DescriptionWithHoursColumnName, typeof(String));

				staffTable.Columns.Add((string)ContactEmailEntity.Email, typeof(String));
				staffTable.Columns.Add(ParentPrimaryKeyDescriptor, typeof(Int32));
				
				staffTable.Columns.Add(TargetHoursColumnName, typeof(decimal));
				staffTable.Columns.Add(ScheduledHoursColumnName, typeof(decimal));
				staffTable.Columns.Add(AvailableHoursColumnName, typeof(decimal));

				DataColumn qualifiedCol = staffTable.Columns.Add(IsQualfiedForSelectedItemColumnName, typeof(bool));
				// New rows get DBNull here rather than false.
				qualifiedCol.DefaultValue = null;
				qualifiedCol.AllowDBNull = true;
				// Selected defaults to true, and StaffCalendarView binds it as the
				// owner-visibility column.
				staffTable.Columns.Add(SelectedColumnName, typeof(bool)).DefaultValue = true;

                staffTable.PrimaryKey = new[] { staffTable.Columns["staff_KEY"] };

				return staffTable;
			}
		}
	}
}
