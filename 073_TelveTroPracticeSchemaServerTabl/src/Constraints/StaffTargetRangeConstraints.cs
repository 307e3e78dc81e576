/*
 * Registers an integrity test for Staff_Target_Range changes. The test queries the
 * vv_Staff_Target_Range_Calculation_Validation view, narrowed to rows related to the proposed
 * changes, and throws a data constraint violation for any rows it returns. GetMessageOverride
 * builds the message for each offending row from the staff id and two date ranges: the stored
 * lower and upper dates and the calculated ones.
 */
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using JetBrains.Annotations;
using System;
using System.Data;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints {

	[ContainsConstraintSchedulers]
	[UsedImplicitly]
	internal class StaffTargetRangeConstraints {

		[SchedulesTestOf("Staff_Target_Range")]
		public static void StaffTargetRangeMustNotHaveGapsOrOverlaps(CommonRequestContext context,
			System.Data.DataSet changes) {
			var descriptor = new ConstraintViolationQueryDescriptor(
				new PhysicalTableReference("vv_Staff_Target_Range_Calculation_Validation"),
				new EntityRelationship( Fields.StaffKey, StaffTargetRangeEntity.Instance ));
			var violationQuery = descriptor.GetViolationQueryFilteredByProposedChanges(changes);
			// A null query means the proposed changes give nothing to check, so no test is
			// scheduled.
			if ((object)violationQuery == null)
				return;
			// The filtered query is built now, but it is only executed when the registered test
			// runs.
			context.AddIntegrityConstraintTest(() => {
				var data = context.DataService.QueryTable(violationQuery);
				descriptor.BuildAndThrowDataConstraintViolation(data, row => GetMessageOverride(context, row));
			});
		}

		private static string GetMessageOverride(CommonRequestContext context, System.Data.DataRow row) {
			var objStaffId =
				context.DataService.QueryScalar(
					Entities.Staff.Restrict(Fields.StaffKey == new Expression(row["staff_KEY"]))
						.DropAllBut(Fields.StaffId));
			var provider = context.DataService.GetFormatProvider();
			// The (string) cast throws if the staff lookup returns a non-string value. Both
			// exclusive upper bounds are moved back one day so the message shows the last included
			// day; an exclusive bound on the first of a month is shown as the last day of the
			// previous month.
			return StringFormatter.Format(ServerStrings.StaffTargetRangeConstraints_Error(context.DataService.LanguageProvider.Language),
				(string)objStaffId,
				row.Field<System.DateTime>("lower_date_inclusive").ToString("d", provider),
				row.Field<System.DateTime>("upper_date_exclusive").AddDays(-1).ToString("d", provider),
				row.Field<System.DateTime>("calculated_lower_date_inclusive").ToString("d", provider),
				row.Field<System.DateTime>("calculated_upper_date_exclusive").AddDays(-1).ToString("d", provider),
				"<Staff>");
		}
	}
}
