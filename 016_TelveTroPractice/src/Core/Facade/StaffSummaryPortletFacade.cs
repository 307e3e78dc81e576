/*
 * Builds and runs a per-staff summary of actual time-sheet hours and billable work inside a date
 * window, and returns it as a DataTable. Each public Get overload picks the sheet-entry source:
 * all entries, one client's entries, or entries whose client is in a saved filter. It hands that
 * source to StaffSummary, which left-joins staff to the totals from SummarizeHoursAndBillables and
 * then applies office security and a row filter. Nothing runs against the database until
 * QueryTable receives the finished expression.
 */
namespace TelveTro.Practice.Core.Facade
{
	using JetBrains.Annotations;

	using System;
	using System.Data;

	using TelveTro.Common;
	using TelveTro.Common.DataService;
	using TelveTro.PracticeSchema;
	using TelveTro.PracticeSchema.Enumerations;



	public static class StaffSummaryPortletFacade
	{
		[NotNull]
		public static DataTable Get([NotNull] ICommonDataService dataService, DateTime lowerDate, DateTime upperDate)
		{
			// No client restriction here, so each staff row totals entries across every client.
			Expression staffSummary = StaffSummary(dataService, SheetEntryExpression, lowerDate, upperDate);
			return dataService.QueryTable(staffSummary);
		}

		[NotNull]
		public static DataTable Get([NotNull] ICommonDataService dataService, DateTime lowerDate, DateTime upperDate, int clientKey)
		{
			// The client restriction is applied before summarizing, so the totals count only that
			// client's entries.
			Expression staffSummary = StaffSummary(dataService, SheetEntryExpression.Restrict(Fields.ClientKey == clientKey), lowerDate, upperDate);
			return dataService.QueryTable(staffSummary);
		}

		[NotNull]
		static Expression SheetEntryExpression
		{
			get
			{
				// Sheet entries are cut down to the listed columns before they are restricted and
				// grouped.
				return Entities.SheetEntry
					.DropAllBut(new[] { Fields.ActivityActivityClassKey, Fields.ActivityActivityMethodKey, Fields.Amount, Fields.ClientKey, Fields.EntryDate, Fields.StaffKey, Fields.Units, Fields.PostedStaffKey });
			}
		}

		/// <summary>
		/// Keeps only Actual-method entries in a half-open window: an entry dated lowerDate counts
		/// and one dated upperDate does not. For example, a lower bound of day 1 and an upper bound
		/// of day 8 cover seven days. Rows are grouped per StaffKey. Each Case yields the units or
		/// amount for Billable entries and 0 otherwise, so a staff member with 5 billable units and
		/// 3 other units gets total_hours 8 and billable_hours 5.
		/// </summary>
		static Expression SummarizeHoursAndBillables(Expression baseQuery, DateTime lowerDate, DateTime upperDate)
		{
			var ret = Expression.Constant(
				baseQuery
					.Restrict((Fields.ActivityActivityMethodKey == ActivityMethod.Actual)
								& (Fields.EntryDate >= Expression.Varying(lowerDate))
								& (Fields.EntryDate < Expression.Varying(upperDate)))
					.SummarizeBy(new[] { Fields.StaffKey },
						totalHours.DefinedAs(Expression.Sum(Fields.Units)),
						billableHours.DefinedAs(Expression.Sum(
							Expression.Case((Fields.ActivityActivityClassKey == ActivityClass.Billable),
								Fields.Units,
								true, 0))),
						billableAmount.DefinedAs(Expression.Sum(
							Expression.Case((Fields.ActivityActivityClassKey == ActivityClass.Billable),
								Fields.Amount,
								true, 0)))
					));
			return ret;
		}

		/// <summary>
		/// The left join keeps staff who have no matching entries, with empty summary columns that
		/// the Coalesce redefinitions turn into 0. The row filter keeps staff who have a positive
		/// total or an Active status, so inactive staff with no activity drop out. Both date bounds
		/// are added as constant columns on every row.
		/// </summary>
		[NotNull]
		static Expression StaffSummary([NotNull] ICommonDataService dataService, [NotNull] Expression sheetEntries, DateTime lowerDate, DateTime upperDate)
		{
			var result = Entities.Staff
				.DropAllBut(new[] { Fields.StaffKey, Fields.StaffId, Fields.Description, Fields.StaffStatusKey, Fields.OfficeKey })
				.LeftJoin(SummarizeHoursAndBillables(sheetEntries, lowerDate, upperDate), new[] { Fields.StaffKey })
				.Restrict(TableModules.Staff.OfficeSecurityForSelfAndOthersRestriction(dataService,
					Privileges.CSP_Data_TEEntry_View_ForSelf,
					Fields.StaffKey,
					Privileges.CSP_Data_TEEntry_View_ForOthers_MOSS,
					Privileges.CSP_Data_TEEntry_View_ForOthers_MOSO,
					Fields.OfficeKey))
				.Restrict(
					// having data in any column
					(totalHours > 0) | (billableHours > 0) | (billableAmount > 0) |
						(Fields.StaffStatusKey == (int)StaffStatus.Active))
				.Extend(lowerDateFld, lowerDate)
				.Extend(upperDateFld, upperDate)
				.Redefine(totalHours, Expression.Coalesce(totalHours, 0))
				.Redefine(billableHours, Expression.Coalesce(billableHours, 0))
				.Redefine(billableAmount, Expression.Coalesce(billableAmount, 0))
				;

			return result;
		}


		/// <summary>
		/// Names of the computed columns in the returned table; the field references are also used
		/// to build the expression.
		/// </summary>
		static readonly FieldReference lowerDateFld = new FieldReference("lower_date");
		static readonly FieldReference upperDateFld = new FieldReference("upper_date");
		static readonly FieldReference totalHours = new FieldReference("total_hours");
		static readonly FieldReference billableHours = new FieldReference("billable_hours");
		static readonly FieldReference billableAmount = new FieldReference("billable_amount");

		[NotNull]
		public static DataTable Get([NotNull] ICommonDataService dataService, DateTime lowerDate, DateTime upperDate, [NotNull] Common.TypedDataSets.FilterConfigurationDataSet filterCriteria, int filterId)
		{
			// The filter is looked up by id in the supplied dataset and turned into a query
			// expression.
			var filter = dataService.FilterToExpression(filterCriteria.Filter.FindByFilterID(filterId));
			// Joining on ClientKey keeps only sheet entries whose client appears in the filter's
			// result.
			var staffSummary = StaffSummary(dataService, SheetEntryExpression.Join(filter, new[] { Fields.ClientKey }), lowerDate, upperDate);
			return dataService.QueryTable(staffSummary);
		}
	}
}
