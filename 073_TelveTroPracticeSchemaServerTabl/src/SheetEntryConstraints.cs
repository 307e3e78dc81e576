/*
 * Defines the integrity checks that guard sheet entry changes. Each public method receives the
 * request context and the proposed changes DataSet. It builds a DataService query that returns
 * violating rows, wraps the query in a ConstraintViolationQueryDescriptor, and registers a closure
 * through context.AddIntegrityConstraintTest. That closure runs the query and passes the result to
 * BuildAndThrowDataConstraintViolation with a localized message. Most methods first narrow the
 * query with GetViolationQueryFilteredByProposedChanges and return early when it yields null. The
 * education assignment check can also schedule new ScheduleItemAssignment rows through a triggered
 * action.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// Holds only static scheduler methods. Each one is tagged with SchedulesTestOf for the sheet
	/// entry table, and the CPE activity check is tagged for the activity table as well.
	/// </summary>
	[ContainsConstraintSchedulers]
	internal class SheetEntryConstraints
	{
		/// <summary>
		/// Flags entries that have billing decision rows when either there is more than one such
		/// row, or the entry type is neither creative time nor card entry. Added rows, and
		/// merge-only edits to columns with merge rights, are excluded.
		/// </summary>
		[SchedulesTestOf(SheetEntryEntity._TableName)]
		public static void CheckModifyingBilledEntry(CommonRequestContext context, DataSet changes)
		{
			// With no changes there is nothing to narrow or exclude, so no test is scheduled.
			if (changes == null) return;

			// First check if the single row we're updating is bound to an invoice but doesn't have a creative 
			// time transaction (or wait, maybe there are many but one is generated from a card entry)
			var sheetEntryRows = changes.RowsOfTable(SheetEntryEntity._TableName);
			// Stays null unless the changes hold exactly one sheet entry row; it is used later to
			// restrict the query to that key.
			int? singleRowCreateTimeKey = null;
			// The added row is preferred; if there is none, the row TouchedRows reports as
			// modified supplies the key. For other row states the key stays null and the query
			// runs unrestricted.
			if (sheetEntryRows.Count() == 1)
			{
				singleRowCreateTimeKey = sheetEntryRows.Where(row => row.RowState == DataRowState.Added).SingleOrDefault()?.Field<int>("sheet_entry_KEY");

				if (singleRowCreateTimeKey == null)
					singleRowCreateTimeKey = sheetEntryRows.TouchedRows(DataRowState.Modified).SingleOrDefault()?.Field<int>("sheet_entry_KEY");
			}
			// Keys of added rows are later removed from the results by the NotIn restriction.
			var createTimeKeys = sheetEntryRows.Where(row => row.RowState == DataRowState.Added).Select(row => new Expression(row["sheet_entry_KEY"])).ToList();

			var changedDataSetSheetEntryTable = changes.Tables[SheetEntryEntity._TableName];
			// The merge marker is stored as an extended property on the changes' sheet entry
			// table.
			if (changedDataSetSheetEntryTable != null &&
				changedDataSetSheetEntryTable.ExtendedProperties.ContainsKey(DataSetTools.MERGE_IN_PROGRESS))
			{
				// These are the columns that lack merge rights, despite the variable name.
				string[] mergeSecureColumnNames =
					changedDataSetSheetEntryTable.Columns.Cast<DataColumn>().Where(dataColumn => !MergeSecurity.HasMergeRights(dataColumn))
						.Select(dataColumn => dataColumn.ColumnName).ToArray();
				// Every row TouchedRows reports as modified, whatever columns changed.
				var changedRowsWithInsecureColumnsChanged = sheetEntryRows.TouchedRows(DataRowState.Modified);
				// Modified rows that touched at least one column without merge rights.
				var changedRowsWithSecureColumnsChanged = sheetEntryRows.TouchedRows(DataRowState.Modified, mergeSecureColumnNames);
				// Leaves rows whose edits touched only columns with merge rights. For example, a
				// merge that changes only such a column adds that row's key to the exclusions,
				// while a row that changed any other column is still checked.
				var changedRowsWithOnlyInsecureColumnsChanged = changedRowsWithInsecureColumnsChanged.Except(changedRowsWithSecureColumnsChanged);
				createTimeKeys.AddRange(changedRowsWithOnlyInsecureColumnsChanged
					.Select(row => new Expression(row.Field<int>("sheet_entry_KEY"))));
			}

			// Holds the per-entry count of joined billing decision rows.
			var sheetEntryCount = new FieldReference("row_count");
			// Because & binds tighter than |, the filter reads count > 1 or (type not creative
			// time or card entry and count > 0). A time entry with one billing row is flagged; a
			// creative time entry with one row is not, but it would be with two.
			var query =
				// Using the unfiltered entity sets to test constraints through historical changes
				// Also, SummarizeBy avoids a query that must build a cartesian product of Sheet_Entry x Client_Billing
				Entities.SheetEntry.Join(Entities.BillingDecision.DropAllBut(Fields.SheetEntryKey), Fields.SheetEntryKey)
					.Restrict(singleRowCreateTimeKey == null ? null : Fields.SheetEntryKey == singleRowCreateTimeKey)
					.SummarizeBy(new[] { Fields.SheetEntryKey, Fields.SheetEntryTypeKey },
						sheetEntryCount.DefinedAs(Expression.Count()))
					// Workaround for DataService enhancement where COUNT doesn't return 0 when join is added after the restrict
					.Redefine(sheetEntryCount, Expression.Coalesce(sheetEntryCount, 0))
					.Restrict(sheetEntryCount > 1 | Fields.SheetEntryTypeKey.NotIn(SheetEntryType.CreativeTime, SheetEntryType.CardEntry)
						& sheetEntryCount > 0)
					.Restrict(Fields.SheetEntryKey.NotIn(createTimeKeys.ToArray()))
					.DropAllBut(Fields.SheetEntryKey);

			// Ties the SheetEntryKey of each result row to the sheet entry entity so violations
			// can be reported against the affected entries.
			var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(query, new EntityRelationship(Fields.SheetEntryKey, SheetEntryEntity.Instance));

			var violationsQuery = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes,
				nameof(CheckModifyingBilledEntry));
			// The object cast forces a reference null check, because query expressions overload
			// ==. A null result means none of the proposed changes can affect this constraint.
			if ((object)violationsQuery == null) return;

			// The closure captures the filtered query, so the database is queried only when the
			// test is executed.
			context.AddIntegrityConstraintTest(
				() =>
				{
					var violations = context.DataService.QueryTable(violationsQuery);

					violationQueryDescriptor.BuildAndThrowDataConstraintViolation(
						violations,
						ServerStrings.SheetEntryConstraints_SheetEntryModifyError(context.DataService.LanguageProvider.Language));
				});
		}

		/// <summary>
		/// Flags entries that have a client whose engagement either has no client or a different
		/// client. The inner join on engagement means entries with no matching engagement row never
		/// appear.
		/// </summary>
		[SchedulesTestOf(SheetEntryEntity._TableName)]
		public static void CheckSheetEntryEngagementAndClientMatch(CommonRequestContext context, DataSet changes)
		{
			// The engagement's client is renamed to EngagementClientKey so it does not collide
			// with the entry's own ClientKey in the join.
			var query =
				Entities.SheetEntry.Physical()
				.Restrict(Fields.ClientKey.IsNotNull())
				.DropAllBut(Fields.SheetEntryKey, Fields.ClientKey, Fields.EngagementKey, Fields.SheetEntryTypeKey)
				.Join(Entities.Engagement.Physical().DropAllBut(Fields.EngagementKey, Fields.ClientKey).Rename(Fields.ClientKey, Fields.EngagementClientKey), Fields.EngagementKey)
				.Restrict(Fields.EngagementClientKey.IsNull() | Fields.ClientKey != Fields.EngagementClientKey);

			var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(query,
				new EntityRelationship(Fields.SheetEntryKey, SheetEntryEntity.Instance));

			var findViolations = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes,
				nameof(CheckSheetEntryEngagementAndClientMatch));
			// A null query means the changes cannot affect this constraint, so nothing is
			// scheduled.
			if ((object)findViolations == null) return;

			context.AddIntegrityConstraintTest(
				() =>
				{
					var violations = context.DataService.QueryTable(findViolations);

					// The message is chosen per violation row: budget time entries get the
					// change-client text with client and project placeholders, and every other
					// type gets the engagement and client text.
					violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations,
						r =>
							r.Field<SheetEntryType>("sheet_entry_type_KEY") != SheetEntryType.BudgetTime
								// ReSharper disable once StringFormatCanBeConverted
								? StringFormatter.Format(
									ServerStrings.SheetEntryConstraints_EngagementSheetEntryClientError(
										context.DataService.LanguageProvider.Language), "<Engagement>",
									"<Client>")
								// ReSharper disable once StringFormatCanBeConverted
								: StringFormatter.Format(
									ServerStrings.SheetEntryConstraints_ChangeClientError(
										context.DataService.LanguageProvider.Language), "<Client>",
									"<Project>"));
				});
		}

		/// <summary>
		/// Rejects added or modified entries, other than creative time and card entries, whose
		/// client is not active or whose engagement is not active. Imports and merges skip this
		/// check.
		/// </summary>
		[SchedulesTestOf(SheetEntryEntity._TableName)]
		public static void CheckCanOnlyAddEntryToActiveClientAndEngagement(CommonRequestContext context, DataSet changes)
		{
			if (changes == null) return;

			var changedSheetEntryTable = changes.Tables[SheetEntryEntity._TableName];
			// An import is detected by a marker column, while a merge is detected by an extended
			// property on the table.
			if (changedSheetEntryTable == null || changedSheetEntryTable.Columns.Contains(DataSetTools.IMPORT_IN_PROGRESS) || changedSheetEntryTable.ExtendedProperties.ContainsKey(DataSetTools.MERGE_IN_PROGRESS))
				return;

			// Only the keys of added and modified rows are checked; deleted and unchanged rows are
			// ignored.
			var changedSheetEntryKeys = changedSheetEntryTable
				.AsEnumerable()
				.Where(row => row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
				.Select(row => new Expression(row["sheet_entry_KEY"]))
				.ToArray();

			// If no row was added or modified, there is nothing to test.
			if (changedSheetEntryKeys.Length == 0) return;

			var clientInactive = Fields.ClientStatusKey != ClientStatus.Active;
			var engagementInactive = Fields.EngagementStatusKey != EngagementStatus.Active;

			// The engagement is left-joined so that an inactive client is still caught when the
			// engagement row is missing. The a and b columns record which condition hit, for
			// choosing the message.
			var query =
				// Using the unfiltered entity sets to test constraints through historical changes
				Entities.SheetEntry
					.Join(Entities.Client.DropAllBut(Fields.ClientKey, Fields.ClientStatusKey), Fields.ClientKey)
					.LeftJoin(Entities.Engagement.DropAllBut(Fields.EngagementStatusKey, Fields.EngagementKey), Fields.EngagementKey)
					.Restrict(clientInactive | engagementInactive)
					.Restrict(Fields.SheetEntryTypeKey.NotIn(SheetEntryType.CreativeTime, SheetEntryType.CardEntry))
					.Restrict(Fields.SheetEntryKey.In(changedSheetEntryKeys))
					.DropAllBut(Fields.SheetEntryKey, Fields.ClientStatusKey, Fields.EngagementStatusKey)
					.Extend(new FieldReference("a"), clientInactive)
					.Extend(new FieldReference("b"), engagementInactive);

			// This query is already restricted to the changed keys, so the closure runs it
			// directly instead of a filtered version.
			var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(query, new EntityRelationship(Fields.SheetEntryKey, SheetEntryEntity.Instance));

			context.AddIntegrityConstraintTest(() =>
			{
				var violations = context.DataService.QueryTable(query);

				// When both flags are set, the client message wins. true.Equals returns false for
				// DBNull, so a row with neither flag true falls through to the exception.
				violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, row =>
				{
					if (true.Equals(row["a"]))
						return StringFormatter.Format(ServerStrings.SheetEntryConstraints_InactiveClientError(
							context.DataService.LanguageProvider.Language), "<Client>", "<Clients>");

					if (true.Equals(row["b"]))
						return StringFormatter.Format(ServerStrings.SheetEntryConstraints_InactiveEngagementError(
							context.DataService.LanguageProvider.Language), "<Engagement>", "<Engagements>");

					throw new ArgumentOutOfRangeException(nameof(row),
						"Invalid violation row in SheetEntryConstraints.CheckCanOnlyAddEntryToActiveClientAndEngagement.");
				});
			});
		}

		/// <summary>
		/// Finds CPE-coded entries whose staff member is not assigned to the course schedule item.
		/// If every such pair came from this request's own changes, it schedules the missing
		/// assignments instead of reporting an error.
		/// </summary>
		[SchedulesTestOf(SheetEntryEntity._TableName)]
		[MayScheduleChangesTo(ScheduleItemAssignmentEntity._TableName)]
		public static void CheckEducationAssignmentsAreCorrect(CommonRequestContext context, DataSet changes)
		{
			//  First, figure out who we have attempted to assign to a CPE course.
			var staffKeyScheduleItemKeyPairs = changes.RowsOfTable(SheetEntryEntity._TableName)
				.TouchedRows(DataRowState.Added | DataRowState.Modified, SheetEntryEntity.EducationCourseScheduleItemKey,
					"staff_KEY")
				.Where(
					row => !row.IsNull(SheetEntryEntity.EducationCourseScheduleItemKey) && !row.IsNull("staff_KEY"))
				.Select(row => new
				{
					StaffKey = row.Field<int>("staff_KEY"),
					ScheduleItemKey = row.Field<int>(SheetEntryEntity.EducationCourseScheduleItemKey)
				}).ToArray();

			// The prefixed name keeps the assignment's copy of the staff key distinct from
			// StaffKey after the join. It is null exactly when no assignment matches.
			var scheduleItemKeyIsAssignedToStaffKey = new FieldReference("Schedule_Item_Assignment__" + Fields.StaffKey.Name);

			// Assignments are made distinct on both keys so duplicates cannot multiply entry rows.
			// The left join matches on schedule item and staff together.
			var query =
				// we need the sheet entries designated as CPE
				Entities.SheetEntry.Physical()
					.Join(Entities.Staff.Physical().DropAllBut(Fields.StaffKey, Fields.Description), Fields.StaffKey)
					.DropAllBut(Fields.SheetEntryKey, Fields.StaffKey, Fields.Description,
						Fields.EducationCourseScheduleItemKey, Fields.EntryDate)
					.Rename(Fields.EducationCourseScheduleItemKey, Fields.ScheduleItemKey)
					.Restrict(Fields.ScheduleItemKey.IsNotNull())
					.LeftJoin(Entities.ScheduleItemAssignment.Physical().DropAllBut(Fields.ScheduleItemKey, Fields.StaffKey).Distinct(Fields.ScheduleItemKey, Fields.StaffKey)
						.Extend(scheduleItemKeyIsAssignedToStaffKey, Fields.StaffKey), Fields.ScheduleItemKey, Fields.StaffKey)
					.Restrict(scheduleItemKeyIsAssignedToStaffKey.IsNull());

			// Relates violations both to the assignment pair and to the sheet entry, so changes to
			// either can trigger the test.
			var descriptor = new ConstraintViolationQueryDescriptor(query,
				new EntityRelationship(new[] { Fields.ScheduleItemKey, Fields.StaffKey }, ScheduleItemAssignmentEntity.Instance),
				new EntityRelationship(new[] { Fields.SheetEntryKey }, SheetEntryEntity.Instance));

			var violationQuery =
				descriptor.GetViolationQueryFilteredByProposedChanges(changes,
					nameof(CheckEducationAssignmentsAreCorrect));
			if ((object)violationQuery == null) return;

			context.AddIntegrityConstraintTest(
				() =>
				{
					var violationTable =
						context.DataService.QueryTable(violationQuery);
					// No violation rows means every entry's staff is already assigned.
					if (violationTable.Rows.Count == 0)
						return;

					// Is it possible we already corrected this issue, in a previous constraint test?
					// If so, ignore this violation.
					if (violationTable.AsEnumerable()
						.Select(row =>
							new
							{
								StaffKey = row.Field<int>(Fields.StaffKey.Name),
								ScheduleItemKey = row.Field<int>(Fields.ScheduleItemKey.Name),
							})
						.Except(staffKeyScheduleItemKeyPairs)
						.Any())
					{
						descriptor.BuildAndThrowDataConstraintViolation(violationTable,
							row =>
								StringFormatter.Format(
									ServerStrings.SheetEntryConstraints_StaffAssignedToCPEError(context.DataService.LanguageProvider.Language),
									row.Field<string>(Fields.Description.Name),
									row.Field<DateTime?>(Fields.EntryDate.Name)?.ToString("d", context.DataService.Services.GetInstance<IFormatProvider>()) ?? string.Empty,
									"<Staff>",
									"<CPECourse>",
									"<ProjectAssigned>"));
					}

					// This is reached whenever the violation table is non-empty and the report
					// above does not end the test.
					ScheduleEducationAssignmentCorrections(context, violationTable, changes);
				});
		}

		/// <summary>
		/// Builds a standalone DataSet with the assignment schema, holding one new row per distinct
		/// schedule item and staff pair from the violation table. It registers that DataSet as a
		/// triggered action.
		/// </summary>
		private static void ScheduleEducationAssignmentCorrections(CommonRequestContext context, DataTable violationTable, DataSet changes)
		{
			//  We'll build a simple temp dataset, carrying just the IDs. When those pass, the pump will kick off
			//  this same constraint test again as long as something was actually added here.
			var solvingDataSet = new DataSet() { Locale = CultureInfo.InvariantCulture };
			ScheduleItemAssignmentEntity.Instance.FillSchema(solvingDataSet);
			var rawTargetTable = solvingDataSet.Tables[ScheduleItemAssignmentEntity._TableName];
			// Pairs hold boxed column values; Distinct still deduplicates because anonymous type
			// equality calls Equals on each property.
			var pairsToCreate = from DataRow sourceRow in violationTable.Rows
								select new { ScheduleItemKey = sourceRow[ScheduleItemAssignmentEntity.ScheduleItemKey], StaffKey = sourceRow["staff_KEY"] };
			foreach (var pair in pairsToCreate.Distinct())
			{
				// Each new row gets a freshly allocated assignment key from the data service
				// before it is added.
				var newRow = rawTargetTable.NewRow();
				newRow[ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey] =
					context.DataService.AllocateUniqueIdentifier(ScheduleItemAssignmentEntity.Instance);
				newRow[ScheduleItemAssignmentEntity.ScheduleItemKey] = pair.ScheduleItemKey;
				newRow[ScheduleItemAssignmentEntity.StaffKey] = pair.StaffKey;
				rawTargetTable.Rows.Add(newRow);
			}

			// The callback receives the processed DataSet; it does nothing unless some row failed.
			context.AddTriggeredAction(solvingDataSet, (Action<DataSet>)(updatedData =>
			{
				if (!updatedData.HasErrors)
					return;

				//  Anything that failed to process is a duplicate: schedule item and staff have already been paired.
				var message = StringFormatter.Format(ServerStrings.SheetEntryConstraints_UnableToAssignStaffToCPE(context.DataService.LanguageProvider.Language),
					DataSetTools.GetFirstError(updatedData),
					"<Staff>",
					"<CPECourse>");

				//  Flag the entry row with the error.
				foreach (DataRow row in updatedData.Tables[ScheduleItemAssignmentEntity._TableName].Rows)
				{
					if (row.HasErrors)
					{
						foreach (DataRow violationRow in violationTable.Rows)
						{
							// Matching is on schedule item key only, so every violating entry for
							// that course is flagged, whatever its staff.
							if (object.Equals(violationRow[ScheduleItemAssignmentEntity.ScheduleItemKey], row[ScheduleItemAssignmentEntity.ScheduleItemKey]))
							{
								// Rows.Find looks the entry up by primary key in the request's own
								// changes table, so the error surfaces on the submitted row.
								changes.Tables[SheetEntryEntity._TableName].Rows.Find(violationRow["sheet_entry_KEY"]).RowError = message;
							}
						}
					}
				}
			}));
		}

		/// <summary>
		/// Runs only when the firm setting RequireEntryProject is on. It rejects complete entries
		/// becoming approved that have no project while their engagement has a qualifying project
		/// schedule item.
		/// </summary>
		[SchedulesTestOf(SheetEntryEntity._TableName)]
		public static void SheetEntryWithRequireProjectEntry(CommonRequestContext context, DataSet changes)
		{
			// The cast throws InvalidCastException if the context is not a
			// ServerTableModuleContext.
			var appContext = (ServerTableModuleContext)context;
			var requireEntryProject = appContext.FirmSettings.RequireEntryProject;
			if (changes != null && requireEntryProject)
			{
				// Candidates are rows that SheetEntry.IsRowBecomingApproved accepts given the
				// current firm settings.
				var candidateSheetEntryKeys = changes.RowsOfTable(SheetEntryEntity._TableName)
					.Where(row => TelveTro.PracticeSchema.TableModules.SheetEntry.IsRowBecomingApproved(context.DataService, appContext.FirmSettings, row))
					.Select(row => new Expression(row["sheet_entry_KEY"]))
					.ToArray();

				// SummarizeBy yields at most one row per engagement with projectexists set to
				// true, so the left join cannot multiply entries. Entries referenced by a timer
				// with zero elapsed seconds are excluded.
				var query =
					// Using the unfiltered entity sets to test constraints through historical changes
					Entities.SheetEntry.DropAllBut(Fields.SheetEntryKey, Fields.EngagementKey, Fields.ProjectKey, Fields.Complete, Fields.SheetEntryTypeKey)
					.LeftJoin(
						Entities.ScheduleItem.Restrict(
							Fields.ScheduleItemTypeKey == ScheduleItemType.Project &
							Fields.TrackingDescriptionKey.NotIn(TrackingDescription.EngagementProjectKey, TrackingDescription.ClientEngagementProjectKey))
						.SummarizeBy(new[] { Fields.EngagementKey }, new FieldReference("projectexists").DefinedAs(true)), Fields.EngagementKey)
					.Restrict(Fields.ProjectKey.IsNull() & new FieldReference("projectexists").IsNotNull())
					.Restrict(Fields.SheetEntryTypeKey.In(SheetEntryType.TimeEntry, SheetEntryType.Bonus, SheetEntryType.UnchargedTime, SheetEntryType.RnROffset))
					.Restrict(Fields.Complete == true)
					.Restrict(Fields.SheetEntryKey.NotIn(Entities.Timer.Restrict(Fields.ElapsedSeconds == 0).DropAllBut(Fields.SheetEntryKey)))
					.Restrict(Fields.SheetEntryKey.In(candidateSheetEntryKeys));

				// The relationship names SheetEntryKey for both the query field and the entity
				// key.
				var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(query, new EntityRelationship(Fields.SheetEntryKey, SheetEntryEntity.Instance, Fields.SheetEntryKey));

				var findViolations = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes,
					nameof(SheetEntryWithRequireProjectEntry));
				if ((object)findViolations == null) return;

				context.AddIntegrityConstraintTest(
					() =>
					{
						var violations = context.DataService.QueryTable(findViolations);

						// This message is localized through GetLanguageInfo rather than the
						// language provider.
						violationQueryDescriptor.BuildAndThrowDataConstraintViolation(
							violations,
							// ReSharper disable once StringFormatCanBeConverted
							StringFormatter.Format(
								ServerStrings.SheetEntryConstraints_SheetEntryWithRequireProjectEntry(context.DataService.GetLanguageInfo()),
								"<Project>",
								"<Firm>"));
					});
			}
		}

		/// <summary>
		/// Requires every entry with an education course to use an activity whose administrative
		/// type is CPE. The check covers edits on either the sheet entry or the activity side.
		/// </summary>
		[SchedulesTestOf(SheetEntryEntity._TableName)]
		[SchedulesTestOf(ActivityEntity._TableName)]
		public static void SheetEntryWithEducationCourseMustHaveMatchingActivity(CommonRequestContext context, DataSet changes)
		{
			// The check is set up when changes is null, or when a touched entry has a course key.
			// It is also set up when a modified activity's least recent administrative type, as
			// reported by GetLeastRecentValue, was CPE.
			if (changes == null || (
					changes.RowsOfTable(SheetEntryEntity._TableName)
					.TouchedRows(DataRowState.Added | DataRowState.Modified, "activity_KEY", SheetEntryEntity.EducationCourseScheduleItemKey)
					.Where(r => !r.IsNull(SheetEntryEntity.EducationCourseScheduleItemKey))
					.Any() 
				|| changes.RowsOfTable(ActivityEntity._TableName)
					.TouchedRows(DataRowState.Modified, ActivityEntity.AdministrativeActivityTypeKey)
					.Where(r => DataSetTools.GetLeastRecentValue<AdministrativeActivityType?>(r, ActivityEntity.AdministrativeActivityTypeKey) == AdministrativeActivityType.CPE)
					.Any()))
			{
				// The left join lets entries whose activity row is missing show up with a null
				// administrative type, which counts as a violation.
				var query =
					// Using the unfiltered entity sets to test constraints through historical changes
					Entities.SheetEntry.Physical()
					.LeftJoin(Entities.Activity.Physical().DropAllBut(Fields.AdministrativeActivityTypeKey, Fields.ActivityKey), Fields.ActivityKey)
					.Restrict(Fields.EducationCourseScheduleItemKey.IsNotNull()
						& (Fields.AdministrativeActivityTypeKey.IsNull()
						| Fields.AdministrativeActivityTypeKey != AdministrativeActivityType.CPE))
					.DropAllBut(Fields.SheetEntryKey, Fields.ActivityKey);

				var descriptor = new ConstraintViolationQueryDescriptor(query,
					new EntityRelationship(Fields.SheetEntryKey, SheetEntryEntity.Instance),
					new EntityRelationship(Fields.ActivityKey, ActivityEntity.Instance));

				// This call returns a delegate, so the filtered query is only built when the test
				// runs. A null delegate means nothing to check.
				var violationQueryDelegate = descriptor.GetViolationQueryFilteredByProposedChangesDelegate(changes,
					nameof(SheetEntryWithEducationCourseMustHaveMatchingActivity));
				if (violationQueryDelegate == null) return;

				context.AddIntegrityConstraintTest(
					() =>
					{
						// The delegate may itself return null, in which case the test ends without
						// querying.
						var violationQuery = violationQueryDelegate();
						if (null == (object)violationQuery)
							return;

						var violations = context.DataService.QueryTable(violationQuery);

						descriptor.BuildAndThrowDataConstraintViolation(
							violations,
							StringFormatter.Format(ServerStrings.SheetEntryConstraints_CPEMustHaveAdminActivity(context.DataService.LanguageProvider.Language),
								"<CPECourse>", "<Activity>"));
					});
			}
		}

		/// <summary>
		/// Rejects added or modified entries whose staff column was touched and now points to staff
		/// whose status is not active. Imports skip this check.
		/// </summary>
		[SchedulesTestOf(SheetEntryEntity._TableName)]
		public static void NewStaffOnSheetEntryMustBeActive(CommonRequestContext context, DataSet changes)
		{
			if (changes == null) return;

			var changedSheetEntryTable = changes.Tables[SheetEntryEntity._TableName];
			if (changedSheetEntryTable == null || changedSheetEntryTable.Columns.Contains(DataSetTools.IMPORT_IN_PROGRESS))
				return;

			// Rows whose staff was cleared to null are skipped; only a newly set staff member is
			// checked.
			var rowsWithChangedStaff =
				changedSheetEntryTable.AsEnumerable().TouchedRows(DataRowState.Added | DataRowState.Modified, "staff_KEY").Where(row => !row.IsNull("staff_KEY"))
					.Select(row => new Expression(row["sheet_entry_KEY"]))
					.ToArray();

			if (rowsWithChangedStaff.Length == 0) return;

			// The inner join with non-active staff keeps only entries that violate the rule,
			// already limited to the changed keys.
			var violationsQuery =
				// Using the unfiltered entity sets to test constraints through historical changes
				Entities.SheetEntry
					.Join(Entities.Staff.Restrict(Fields.StaffStatusKey != StaffStatus.Active).DropAllBut(Fields.StaffKey), Fields.StaffKey)
					.Restrict(Fields.SheetEntryKey.In(rowsWithChangedStaff))
					.DropAllBut(Fields.SheetEntryKey);

			// The descriptor gets no query because the closure runs violationsQuery directly and
			// uses the descriptor only to build the violation.
			var violationQueryDescriptor =
				new ConstraintViolationQueryDescriptor(null, new EntityRelationship(Fields.SheetEntryKey, SheetEntryEntity.Instance));

			context.AddIntegrityConstraintTest(() =>
			{
				var violations =
					context.DataService.QueryTable(violationsQuery);

				violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, StringFormatter.Format(ServerStrings.SheetEntryConstraints_InactiveStaffTimeEntryError(context.DataService.LanguageProvider.Language),
										"<Staff>"));
			});
		}
	}
}
