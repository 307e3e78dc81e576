namespace TelveTro.Practice.Infolets
{
	using System.Data;
	using System.Diagnostics.CodeAnalysis;

	using TelveTro.Common.DataService;
	using TelveTro.PracticeSchema;
	using TelveTro.PracticeSchema.Enumerations;
	using TelveTro.PracticeSchema.TableModules;

	using JetBrains.Annotations;

	using static TelveTro.PracticeSchema.Fields;

	/// <summary>
	/// Builds the table behind the scheduled benefit requests portlet; column names here are shared
	/// with the grid configuration.
	/// </summary>
	public static class ScheduledBenefitRequestsData
	{
		public static class Constants
		{
			/// <summary>
			/// The name of the table from calculate
			/// </summary>
			public const string TableName = "ScheduledBenefitRequestsData";

			public static class ColumnNames
			{
				/// <summary>
				/// The description of the staff member
				/// </summary>
				public const string StaffDescription = "StaffDescription";

				/// <summary>
				/// The type of scheduled benefit
				/// </summary>
				public const string BenefitDescription = "BenefitDescription";

				/// <summary>
				/// The schedule item date for the benefit
				/// </summary>
				public const string StartDateUtc = "StartDateUtc";

				/// <summary>
				/// The local time for the start time of the schedule item
				/// </summary>
				public const string StartDateLocal = "StartDateLocal";

				/// <summary>
				/// The schedule item end date for the benefit
				/// </summary>
				public const string EndDateUtc = "EndDateUtc";

				/// <summary>
				/// The local time for the end time of the schedule item
				/// </summary>
				public const string EndDateLocal = "EndDateLocal";

				/// <summary>
				/// The number of hours for the scheduled benefit
				/// </summary>
				public const string Hours = "Hours";

				/// <summary>
				/// The schedule item for the benefit
				/// </summary>
				public const string ScheduleItemKey = "ScheduleItemKey";

				/// <summary>
				/// Whether the schedule item is an all day event
				/// </summary>
				public const string IsAllDayEvent = "IsAllDayEvent";
			}
		}

		/// <summary>
		/// Queries the scheduled benefit requests of the staff supervised by the given staff member.
		/// </summary>
		/// <param name="dataService">The dataservice to query against.</param>
		/// <param name="supervisorStaffKey">The key of the supervising staff member.</param>
		/// <returns>A data table containing the scheduled benefit requests</returns>
		[NotNull]
		public static DataTable Calculate([NotNull] ICommonDataService dataService, int supervisorStaffKey)
		{
			// Each rename must come before the later DropAllBut, which keeps columns only by their
			// new names; the staff Description is renamed inside its own join so it does not clash
			// with the benefit Description.
			var query =
				Entities.ScheduleItem.Restrict( ScheduleItemTypeKey == ScheduleItemType.Benefit )
					.Restrict( ScheduledBenefitStatusKey == ScheduledBenefitStatus.Scheduled )
					.DropAllBut( new FieldReference[] {ScheduleItemKey, TargetStartDateUtc, TargetCompleteDateUtc, Description, BudgetedHours, IsAllDayEvent} )
					.Rename( TargetStartDateUtc, Constants.ColumnNames.StartDateUtc )
					.Rename( TargetCompleteDateUtc, Constants.ColumnNames.EndDateUtc )
					.Rename( Description, Constants.ColumnNames.BenefitDescription )
					.Rename( BudgetedHours, Constants.ColumnNames.Hours )
					.Rename( IsAllDayEvent, Constants.ColumnNames.IsAllDayEvent )
					.Join( Entities.ScheduleItemAssignment, new[] { ScheduleItemKey } )
					.Join( 
						Entities.Staff.DropAllBut( new FieldReference[] {Description, SupervisorStaffKey, StaffKey} )
							.Rename( Description, Constants.ColumnNames.StaffDescription ),
						new[] { StaffKey }
					)
					.Restrict( SupervisorStaffKey == supervisorStaffKey )
					.Rename( ScheduleItemKey, Constants.ColumnNames.ScheduleItemKey )
					.DropAllBut( new[] {
						Constants.ColumnNames.StaffDescription,
						Constants.ColumnNames.BenefitDescription,
						Constants.ColumnNames.StartDateUtc,
						Constants.ColumnNames.EndDateUtc,
						Constants.ColumnNames.Hours,
						Constants.ColumnNames.ScheduleItemKey,
						Constants.ColumnNames.IsAllDayEvent
					} );
			
			// Rows come back sorted by staff description, which sets the initial grid order.
			var table = dataService.QueryTable(
				Constants.TableName,
				query,
				new[] { Expression.Ascending( new FieldReference( Constants.ColumnNames.StaffDescription ) ) }
			);
			
			// Local time columns are derived after the query from the UTC columns and the all day
			// flag, so both of those must stay in the DropAllBut list above.
			ScheduleItemDateInfo.AddLocalTimeColumn( table.Columns[Constants.ColumnNames.StartDateUtc], table.Columns[Constants.ColumnNames.IsAllDayEvent], Constants.ColumnNames.StartDateLocal );
			ScheduleItemDateInfo.AddLocalTimeColumn( table.Columns[Constants.ColumnNames.EndDateUtc], table.Columns[Constants.ColumnNames.IsAllDayEvent], Constants.ColumnNames.EndDateLocal );

			return table;
		}

	}
}
