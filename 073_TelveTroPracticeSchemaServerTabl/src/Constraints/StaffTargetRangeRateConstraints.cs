/*
 * Registers an integrity test whenever Staff_Billing_Rate, Staff_Rate_Table or Staff_Target_Range
 * rows change. The test queries the vv_Staff_Target_Range_Staff_Rate_Validation view and throws a
 * constraint violation for each row returned. Filtering yields a delegate rather than a finished
 * query, so the violation query itself is only built when the test runs, and it can still be null
 * then. GetMessageOverride resolves the staff id and the billing rate type description for each
 * row. Missing dates are shown as empty text instead of failing.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints {

	[ContainsConstraintSchedulers]
	internal class StaffTargetRangeRateConstraints {

		[SchedulesTestOf("Staff_Billing_Rate")]
		[SchedulesTestOf("Staff_Rate_Table")]
		[SchedulesTestOf("Staff_Target_Range")]
		public static void StaffTargetRangeRateMustBeEffectiveForEntireRange(CommonRequestContext context, System.Data.DataSet changes) {
			// Each relationship maps a key column of the view to an entity, so a change to any of
			// the three tables selects the view rows that carry its key.
			var descriptor = new ConstraintViolationQueryDescriptor(
				new PhysicalTableReference("vv_Staff_Target_Range_Staff_Rate_Validation"),
				new EntityRelationship(Fields.StaffRateTableKey, StaffBillingRateEntity.Instance),
				new EntityRelationship(Fields.StaffTargetRangeKey, StaffTargetRangeEntity.Instance),
				new EntityRelationship(Fields.StaffKey, StaffRateTableEntity.Instance));
			var getViolationQuery = descriptor.GetViolationQueryFilteredByProposedChangesDelegate(changes);
			// A null delegate means nothing in the changes relates to the view, so no test is
			// added.
			if (getViolationQuery == null)
				return;
			context.AddIntegrityConstraintTest(() => {
				var violationQuery = getViolationQuery();
				// If no query can be built when the test runs, the test ends without checking
				// anything.
				if ((object)violationQuery == null)
					return;
				var data = context.DataService.QueryTable(violationQuery);
				descriptor.BuildAndThrowDataConstraintViolation(data, row => GetMessageOverride(context, row));
			});
		}

		private static string GetMessageOverride(CommonRequestContext context, System.Data.DataRow row) {
			var staffIdObject =
				context.DataService.QueryScalar(
					Entities.Staff.Restrict(Fields.StaffKey == new Expression(row["staff_KEY"]))
						.DropAllBut(Fields.StaffId));
			// Unlike the hard cast used for target ranges, 'as' gives null for a value that is not
			// a string, so the message gets an empty staff argument instead of throwing.
			var staffId = staffIdObject as string;
			// The lookup takes the rate type's Description field; that text is what the message
			// shows in place of an id.
			var billingRateTypeIdObject = context.DataService.QueryScalar(
				Entities.BillingRateType.Restrict(Fields.BillingRateTypeKey == new Expression(row["billing_rate_type_KEY"]))
					.DropAllBut(Fields.Description));
			var billingRateTypeId = billingRateTypeIdObject as string;
			// The dates are read as nullable, so a DBNull date becomes empty text. The upper date
			// is shown as stored, with no adjustment for its exclusive bound.
			DateTime? lower = row.Field<DateTime?>("lower_date_inclusive"),
				upper = row.Field<DateTime?>("upper_date_exclusive");
			var provider = context.DataService.GetFormatProvider();
			return StringFormatter.Format(ServerStrings.StaffTargetRangeRateConstraints_Error(context.DataService.LanguageProvider.Language),
				staffId, lower.HasValue ? lower.Value.ToString("d", provider) : string.Empty, upper.HasValue ? upper.Value.ToString("d", provider) : string.Empty,
				billingRateTypeId, "<Staff>");
		}
	}
}
