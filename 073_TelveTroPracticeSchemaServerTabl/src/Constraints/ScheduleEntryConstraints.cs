/*
 * Defines two checks on Schedule_Entry that are triggered by proposed changes and run later as
 * integrity tests. The first reads a view whose rows carry a schedule_entry_action code. It turns
 * the UPDATE, DELETE and INSERT codes into Schedule_Entry rows in a separate dataset, hands that
 * dataset on as a triggered action, and throws for any other code. The second rejects changes that
 * push the total number of Schedule_Entry rows above the licensed limit.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.Constraints {

	using System;
	using System.Data;
	using System.Linq;
	using System.Runtime.CompilerServices;

	using TelveTro.Common;
	using TelveTro.Common.DataAccess.Server;
	using TelveTro.Common.DataService;

	[ContainsConstraintSchedulers]
	internal class ScheduleEntryConstraints {

		[SchedulesTestOf("Schedule_Item"), SchedulesTestOf("Schedule_Item_Assignment"), MayScheduleChangesTo("Schedule_Entry")]
		public static void ScheduleItemMustHaveOneScheduleEntryPerAssignmentOrBeAssignedInFuture(CommonRequestContext context, DataSet changes) {
			var queryTableReference = new TableReference("vv_Schedule_Entry_One_Per_Assignment_Or_Assigned_In_Future");
			// These relationships tie each violation row back to its schedule item, assignment and
			// entry by key.
			var descriptor = new ConstraintViolationQueryDescriptor(queryTableReference,
				new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemEntity.Instance),
				new EntityRelationship(new FieldReference[] { Fields.ScheduleItemKey, Fields.StaffKey }, ScheduleItemAssignmentEntity.Instance),
				new EntityRelationship(new FieldReference[] { Fields.ScheduleItemKey, Fields.StaffKey }, ScheduleEntryEntity.Instance));
			Expression violationQuery = descriptor.GetViolationQueryFilteredByProposedChanges(changes);
			// A null query means the changes touch no related rows, so no test is registered.
			if ((object)violationQuery == null) {
				return;
			}
			// The body runs later as an integrity test, so the view is queried only then.
			context.AddIntegrityConstraintTest(() => {
				var violations = context.DataService.QueryTable(violationQuery);
				if (!violations.AsEnumerable().Any()) {
					return;
				}

				foreach (DataColumn column in violations.Columns) {
					column.ReadOnly = false;
				}
				var scheduleEntryEntity = ScheduleEntryEntity.Instance;
				var noConstraintScheduleEntryRowsDataSet = scheduleEntryEntity.GetEmpty();
				var noConstraintScheduleEntryRowsTable = noConstraintScheduleEntryRowsDataSet.Tables[scheduleEntryEntity.TableName];
				noConstraintScheduleEntryRowsDataSet.EnforceConstraints = false;
				var remainingViolations = violations.Clone();
				foreach (DataRow violationRow in violations.Rows) {
					string violation = (string)violationRow["schedule_entry_action"];
					if (violation == "UPDATE") {
						// An all-null baseline row is accepted as unchanged, then the copied
						// values turn it into a Modified row, so it is saved as an update of the
						// existing key.
						DataRow scheduleEntryUpdateToDatasetRow = noConstraintScheduleEntryRowsTable.NewRow();
						foreach (DataColumn column in noConstraintScheduleEntryRowsTable.Columns) {
							scheduleEntryUpdateToDatasetRow[column] = DBNull.Value;
						}
						scheduleEntryUpdateToDatasetRow[ScheduleEntryEntity.ScheduleEntryKey] = violationRow[ScheduleEntryEntity.ScheduleEntryKey];
						noConstraintScheduleEntryRowsTable.Rows.Add(scheduleEntryUpdateToDatasetRow);
						scheduleEntryUpdateToDatasetRow.AcceptChanges();

						DataSetTools.CopyRowValues(violationRow, scheduleEntryUpdateToDatasetRow, null);
					} else if (violation == "DELETE") {
						// The copied values become the original values once the row is accepted,
						// and Delete then marks the row Deleted.
						DataRow scheduleEntryDeleteToDatasetRow = noConstraintScheduleEntryRowsTable.NewRow();
						DataSetTools.CopyRowValues(violationRow, scheduleEntryDeleteToDatasetRow, null);
						noConstraintScheduleEntryRowsTable.Rows.Add(scheduleEntryDeleteToDatasetRow);
						scheduleEntryDeleteToDatasetRow.AcceptChanges();
						scheduleEntryDeleteToDatasetRow.Delete();
					} else if (violation == "INSERT") {
						DataRow scheduleEntryInsertToDatasetRow = noConstraintScheduleEntryRowsTable.NewRow();
						DataSetTools.CopyRowValues(violationRow, scheduleEntryInsertToDatasetRow, null);
						// Gives the new entry a freshly allocated key; the row stays Added.
						scheduleEntryInsertToDatasetRow[ScheduleEntryEntity.ScheduleEntryKey] = context.DataService.AllocateUniqueIdentifier(scheduleEntryEntity);
						noConstraintScheduleEntryRowsTable.Rows.Add(scheduleEntryInsertToDatasetRow);
					} else {
						// Any other code is kept as an error to report.
						remainingViolations.ImportRow(violationRow);
					}
				}
				// This throws for the remaining codes, so the triggered action below is registered
				// only when this call returns.
				descriptor.BuildAndThrowDataConstraintViolation(remainingViolations, row => {
					string violationCode = (string)row["schedule_entry_action"];
					if (violationCode == "ERROR_FUTURE") {
						// The ERROR_FUTURE message passes the staff id plus two literal
						// placeholder strings.
						return StringFormatter.Format(ServerStrings.ScheduleEntryConstraints_ErrorFuture(context.DataService.LanguageProvider.Language), row.Field<string>("schedule_entry__staff_id"), "<Staff>", "<ScheduleItem>");
					} else if (violationCode == "ERROR_UNKNOWN_TYPE") {
						return StringFormatter.Format(ServerStrings.ScheduleEntryConstraints_ErrorUnknownType(context.DataService.LanguageProvider.Language), "<ScheduleItemType>");
					} else {
						return StringFormatter.Format(ServerStrings.ScheduleEntryConstraints_ErrorDefault(context.DataService.LanguageProvider.Language), violationCode);
					}
				});
				noConstraintScheduleEntryRowsDataSet.EnforceConstraints = true;
				// If the entry changes fail, the callback throws a violation over all of the
				// view's rows with the first error message.
				context.AddTriggeredAction(noConstraintScheduleEntryRowsDataSet, errors =>
					descriptor.BuildAndThrowDataConstraintViolation(violations, DataSetTools.GetFirstError(errors))
				);
			});
		}

		[SchedulesTestOf("Schedule_Entry")]
		public static void StaffManagementTrialLicenseLimitsScheduleEntries(CommonRequestContext context, DataSet changes) {
			//Null changes indicates data reset or no changes, so only check constraints when actual rows are added or deleted
			if (changes == null) {
				return;
			}
			// The cast requires a ServerTableModuleContext and throws InvalidCastException
			// otherwise; a limit of 0 turns the check off.
			int licenseLimit = ((ServerTableModuleContext)context).DataService.License.ScheduleEntriesAllowed;
			if (licenseLimit == 0) {
				return;
			}
			// Counts added rows as +1 and deleted rows as -1; for example, 3 added and 1 deleted
			// gives 2, while a net of 0 or less cannot raise the count and skips the check.
			int changeImpact = changes.RowsOfTable("Schedule_Entry")
				.TouchedRows(DataRowState.Added | DataRowState.Deleted)
				.Select(row => row.RowState == DataRowState.Deleted ? -1 : 1)
				.Sum();
			if (changeImpact < 1) {
				return;
			}

			FieldReference countField = new FieldReference("count");
			// Yields one row when the total entry count exceeds the limit and no rows otherwise;
			// with a limit of 50, 51 entries give one row.
			Expression violationsQuery = Expression.TrueTable.Restrict(Expression.Exists(
				Entities.ScheduleEntry
				.SummarizeBy(countField.DefinedAs(Expression.Count()))
				.Restrict(countField > Expression.Constant(licenseLimit))
			));
			// The empty key lists tie the violation to the whole Schedule_Entry and Schedule_Item
			// entities rather than to particular rows.
			var descriptor = new ConstraintViolationQueryDescriptor(null, new EntityRelationship(new FieldReference[] { }, ScheduleEntryEntity.Instance), new EntityRelationship(new FieldReference[] { }, ScheduleItemEntity.Instance));

			// The message is built now and holds the limit and the brand's SalesRepPhone string.
			string errorMsg = StringFormatter.Format(ServerStrings.ScheduleEntryConstraints_TrialLimitError(context.DataService.LanguageProvider.Language), licenseLimit.ToString(context.DataService.GetFormatProvider()), BrandManager.GetString("SalesRepPhone", context.DataService.LanguageProvider.Language));

			context.AddIntegrityConstraintTest(() => {
				descriptor.BuildAndThrowDataConstraintViolation(context.DataService.QueryTable(violationsQuery), errorMsg);
			});
		}
	}
}
