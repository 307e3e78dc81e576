/*
 * Schedules deferred integrity checks for timer rows: a staff member may have only one running
 * timer unless a preference allows several, and a timer must not sit on an ineligible, approved or
 * expense entry, on a prior-period entry without the privileges, or run on a non-active client or
 * engagement. Each method builds a relational query for violating rows and wraps it in a
 * ConstraintViolationQueryDescriptor. The descriptor narrows the query to the proposed changes and
 * returns early when nothing applies. Otherwise a closure is registered that runs the query later
 * and throws with a localized message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
	/// <summary>
	/// Contains all constraint schedulers (methods) for the Timer table.
	/// </summary>
	[ContainsConstraintSchedulers]
	internal class TimerConstraints
	{
		/// <summary>
		/// Check whether a user is attempting to start multiple running
		/// timers when the user has the User Preference setting
		/// set to only allow one running timer.
		/// </summary>
		[SchedulesTestOf(TimerEntity._TableName)]
		[SchedulesTestOf(UserPreferenceEntity._TableName)]
		public static void UserPreferenceOnlyAllowsOneRunningTimer(CommonRequestContext context, DataSet changes)
		{
			// Temporary column holding the per-staff count of running timers in the summarizing
			// branch.
			FieldReference count_of_active = new("count_of_active");

			// Temporary column carrying the firm-wide default setting beside each staff member's
			// own setting.
			FieldReference default_firm_entry_allow_simultaneous_timers = new("default_firm_entry_allow_simultaneous_timers");

			// Selects which of the two query shapes below is built; a missing key counts as true,
			// so the first branch is the default.
			bool forceOldCPUExpensiveConstraint = AppConfigFile.GetKeyData("EnableTimerConstraintLockingOptimization", true);

			Expression? findViolations;


			// Throughout, a timer is treated as running while its ElapsedSeconds is 0.
			if (forceOldCPUExpensiveConstraint)
			{
				IEnumerable<DataRow> changedSheetEntryRows =
					DataSetToolsInPractice.RowsOfTable(changes, SheetEntryEntity._TableName);

				int? staffKeyToStart = null;
				// A staff key is taken only when exactly one sheet entry row is in the change set;
				// with two or more it stays null.
				if (changedSheetEntryRows.Count() == 1)
				{
					// An added row is preferred. Only when there is none is the single touched
					// modified row used.
					staffKeyToStart = changedSheetEntryRows //Added entries.
						.Where(row => row.RowState == DataRowState.Added)
						.SingleOrDefault()?
						.Field<int?>("staff_KEY");

					// Falls back to the modified row only if no added row supplied a key.
					staffKeyToStart ??= //Modified Entries
						(DataSetToolsInPractice
						.TouchedRows(changedSheetEntryRows, DataRowState.Modified)
						.SingleOrDefault()?
						.Field<int?>("staff_KEY"));
				}

				IEnumerable<DataRow> changedTimerRows =
					DataSetToolsInPractice.RowsOfTable(changes, TimerEntity._TableName);

				int? timerKeyToExclude = null;
				// The timer key is found the same way as the staff key: an added row first, then a
				// modified one.
				if (changedTimerRows.Count() == 1) //We're interested in starts *or* stops, not both at once. Also only one row is relevant.
				{
					timerKeyToExclude = changedTimerRows.
						Where(row => row.RowState == DataRowState.Added)
						.SingleOrDefault()
						?.Field<int>(TimerEntity.TimerKey);

					timerKeyToExclude ??= //Modified Timers
						 DataSetToolsInPractice
						.TouchedRows(changedTimerRows, DataRowState.Modified)
						.SingleOrDefault()
						?.Field<int>(TimerEntity.TimerKey);
				}

				// When a timer key was found, running timers are limited to that one timer; with a
				// null key, null is passed in place of a condition.
				var runningTimers =
					Entities.Timer
						.Restrict(Fields.ElapsedSeconds == 0)
						.Restrict(timerKeyToExclude == null ? null : Fields.TimerKey == timerKeyToExclude)
						.DropAllBut(Fields.SheetEntryKey, Fields.TimerKey)
						.Join(
						Entities.SheetEntry.Physical()
							.DropAllBut(Fields.SheetEntryKey, Fields.StaffKey),
						Fields.SheetEntryKey);

				FieldReference innerStaffKey = Fields.StaffKey.Prefix("inner_");
				FieldReference innerTimerKey = Fields.TimerKey.Prefix("inner_");
				FieldReference leastElapsedSeconds = Fields.ElapsedSeconds.Prefix("least_");

				// Correlated subquery: for the outer row, every timer of the same staff member
				// except the outer timer itself.
				var otherTimersOfSameStaff =
					Entities.SheetEntry.Physical()
						.DropAllBut(Fields.SheetEntryKey, Fields.StaffKey)
						.Join(
						Entities.Timer
							.DropAllBut(Fields.SheetEntryKey, Fields.ElapsedSeconds, Fields.TimerKey),
						Fields.SheetEntryKey)
						.Rename(Fields.StaffKey, innerStaffKey)
						.Rename(Fields.TimerKey, innerTimerKey)
						.Restrict(innerStaffKey == Fields.StaffKey)
						.Restrict(innerTimerKey != Fields.TimerKey);

				// For each running timer, the least ElapsedSeconds among the staff member's other
				// timers is attached. A least value of 0 means another timer is also running: with
				// timers 10 and 11 both at 0 seconds, timer 10 sees 0 and is kept. The row is then
				// dropped if the staff member's own preference allows simultaneous timers. It
				// stays only if the firm default does not allow them or the staff member
				// explicitly disallows them.
				findViolations = runningTimers
					.Extend(leastElapsedSeconds,
						otherTimersOfSameStaff
							.Restrict(staffKeyToStart == null ? null : innerStaffKey == staffKeyToStart)
							.SummarizeBy(new FieldReference[0],
								Fields.ElapsedSeconds.DefinedAs(Expression.Min(Fields.ElapsedSeconds)))
							.Scalar())
					.Restrict(leastElapsedSeconds == 0)
					.Drop(leastElapsedSeconds)
					.Restrict(Expression.NotExists( //No explicit user setting that allows simultaneous timers.
						Entities.UserPreference
							.DropAllBut(Fields.StaffKey, Fields.EntryAllowSimultaneousTimers)
							.Rename(Fields.StaffKey, innerStaffKey)
							.Restrict(innerStaffKey == Fields.StaffKey)
							.Restrict(Fields.EntryAllowSimultaneousTimers == true)))
					.Restrict(
						Expression.NotExists(
							Entities.UserPreference
								.Restrict(Fields.StaffKey.IsNull()) // <-- N.B. this is the default layer.
								.Restrict(Fields.EntryAllowSimultaneousTimers == true)) |
						Expression.Exists(
							Entities.UserPreference
								.DropAllBut(Fields.StaffKey, Fields.EntryAllowSimultaneousTimers)
								.Rename(Fields.StaffKey, innerStaffKey)
								.Restrict(innerStaffKey == Fields.StaffKey)
								.Restrict(Fields.EntryAllowSimultaneousTimers == false)));
			}
			else
			{
				// Same running-timer set as the other branch, but over all timers and not limited
				// to one changed key.
				var runningTimers =
					Entities.Timer
						.Restrict(Fields.ElapsedSeconds == 0)
						.DropAllBut(Fields.SheetEntryKey, Fields.TimerKey)
						.Join(
						Entities.SheetEntry.Physical()
							.DropAllBut(Fields.SheetEntryKey, Fields.StaffKey),
						Fields.SheetEntryKey
						);

				// Counts running timers per staff member and keeps those with more than one. The
				// staff member's own setting is taken first, then the firm default, then false.
				// Example: own setting null and default true coalesces to true, so no violation is
				// reported.
				var staffWithSeveralRunningTimers =
					runningTimers
						.SummarizeBy([Fields.StaffKey],
							count_of_active.DefinedAs(Expression.Count()))
						.Restrict(count_of_active > 1)
						.Drop(count_of_active)
						.LeftJoin(  //Check explicit user defined settings.
							Entities.UserPreference
							.DropAllBut(Fields.StaffKey, Fields.EntryAllowSimultaneousTimers),
						Fields.StaffKey)
						.LeftJoin(
							Entities.UserPreference
							.Restrict(Fields.StaffKey.IsNull()) // <-- N.B. this is the default layer.
							.DropAllBut(Fields.EntryAllowSimultaneousTimers)
							.Rename(
								Fields.EntryAllowSimultaneousTimers,
								default_firm_entry_allow_simultaneous_timers
							)
						)
						.Restrict(
							Expression.Coalesce(
								Fields.EntryAllowSimultaneousTimers,
								default_firm_entry_allow_simultaneous_timers,
								false) == false
						)
						.DropAllBut(Fields.StaffKey);

				// Every running timer of a flagged staff member is reported, not just the surplus
				// ones.
				findViolations = runningTimers
				  .Restrict(Fields.StaffKey
				  .In(staffWithSeveralRunningTimers));
			}

			// Violations are keyed by timer, and linked to user preferences through the staff key
			// so that preference changes also trigger the check.
			ConstraintViolationQueryDescriptor descriptor = new(Expression.Constant(findViolations),
				//Note: This relationship provides the primary key for identifying violations. No error message is needed.
				new EntityRelationship(Fields.TimerKey, TimerEntity.Instance),
				new EntityRelationship(Fields.StaffKey, UserPreferenceEntity.Instance));


			// A null result means the change set touches nothing this constraint depends on.
			findViolations = descriptor
				.GetViolationQueryFilteredByProposedChanges(changes);


			if ((object)findViolations == null) { return; }

			// The query runs only when the deferred test executes, not while the test is being
			// scheduled.
			context.AddIntegrityConstraintTest(() =>
			{
				var certainViolations = context.DataService.QueryTable(findViolations);
				descriptor.BuildAndThrowDataConstraintViolation(certainViolations, ServerStrings.TimerConstraints_OneActiveTimerError(context.DataService.LanguageProvider.Language));
			});
		}

		/// <summary>
		/// A Timer cannot be actively running if its Sheet Entry is an Approved Sheet Entry,
		/// Progress Entry, or Expense Entry.
		/// Also, an active Timer cannot be on an Expense Entry with a type of Time.
		/// </summary>
		[SchedulesTestOf(SheetEntryEntity._TableName)]
		[SchedulesTestOf(TimerEntity._TableName)]
		[SchedulesTestOf(ActivityEntity._TableName)]
		[Description("Timers are not allowed on approved entries, progress entries or expense entries.")]
		public static void TimerOnlyAllowedOnCertainSheetEntryRows(CommonRequestContext context, DataSet changes)
		{
			// True for any sheet entry type outside the listed allowed types, whether or not the
			// timer is running.
			Expression isTimerSpecificSheetEntryType =
					Fields.SheetEntryTypeKey
						.NotIn(SheetEntryType.Standard, SheetEntryType.HoursAdjustment, SheetEntryType.AmountAdjustment, SheetEntryType.Expense, SheetEntryType.TimerEntry, SheetEntryType.Approved);
			// The remaining three conditions apply only to running timers.
			Expression isExpenseWithTimer_A =
					Fields.ElapsedSeconds == 0 &
					Fields.SheetEntryTypeKey == SheetEntryType.Expense;

			Expression isApprovedSheetEntryWithTimer =
				Fields.ElapsedSeconds == 0 &
				Fields.ApprovedStaffKey.IsNotNull();

			// ActivityMethodKey comes through a left join, so it is null when the entry has no
			// matching activity; the null guard keeps such rows out.
			Expression isExpenseWithTimer_B =
				Fields.ElapsedSeconds == 0 &
				Fields.ActivityMethodKey.IsNotNull() &
				Fields.ActivityMethodKey == ActivityMethod.TimeAndExpenses;

			// Rows are kept when any condition holds. The conditions are also copied into flag
			// columns a to d so that GetMessageOverride can tell which reason applied.
			var badTimerRows =
				Entities.Timer
					.DropAllBut(Fields.TimerKey, Fields.SheetEntryKey, Fields.ElapsedSeconds)
					.Join(
						Entities.SheetEntry
							.DropAllBut(Fields.SheetEntryKey, Fields.ActivityKey, Fields.SheetEntryTypeKey, Fields.ApprovedStaffKey)
							.LeftJoin(
								Entities.Activity
									.DropAllBut(Fields.ActivityKey, Fields.ActivityMethodKey),
									Fields.ActivityKey
							),
						Fields.SheetEntryKey)
					.Restrict(
						isTimerSpecificSheetEntryType |
						isExpenseWithTimer_A |
						isApprovedSheetEntryWithTimer |
						isExpenseWithTimer_B)
					.Extend(new("a"), isTimerSpecificSheetEntryType)
					.Extend(new("b"), isExpenseWithTimer_A)
					.Extend(new("c"), isApprovedSheetEntryWithTimer)
					.Extend(new("d"), isExpenseWithTimer_B);
			// The sheet entry key links violations to timer and sheet entry changes, and the
			// activity key links them to activity changes.
			ConstraintViolationQueryDescriptor descriptor = new(badTimerRows,
					//Note: This relationship provides the primary key for identifying violations. No error message is needed.
					new EntityRelationship(Fields.SheetEntryKey, TimerEntity.Instance),
					new EntityRelationship(Fields.SheetEntryKey, SheetEntryEntity.Instance),
					new EntityRelationship(Fields.ActivityKey, ActivityEntity.Instance));
			Expression? findViolations =
				descriptor.GetViolationQueryFilteredByProposedChanges(changes);
			if ((object)findViolations == null) { return; }

			context.AddIntegrityConstraintTest(() =>
			{
				var certainViolations = context.DataService.QueryTable(findViolations);
				// The message is chosen per violating row instead of being fixed.
				descriptor.BuildAndThrowDataConstraintViolation(certainViolations, row => GetMessageOverride(row, context));
			});
		}

		/// <remarks>
		/// This function determines which type of error message should be sent to the user based on whether an entry was
		/// expense based or an approved entry.
		/// </remarks>
		private static string GetMessageOverride(DataRow row, CommonRequestContext context)
		{
			// Flags are tested in the order a, b, c, d, and the first true flag decides the
			// message. A row that is both approved and an expense therefore gets the expense
			// message from flag b.
			string message;
			var languageProvider = context.DataService.LanguageProvider;
			var culture = languageProvider.Language;
			// true.Equals is false for DBNull or any non-boolean value, so a missing flag simply
			// falls through.
			if (true.Equals(row["a"])) //is timerSpecificSheetEntryType
			{
				message = StringFormatter.Format(
				ServerStrings.TimerConstraints_CannotHaveTimerError(culture),
				EnumerationExtensions.GetDescription(culture, row.Field<SheetEntryType>("sheet_entry_type_KEY"))
				);
			}
			else if (true.Equals(row["b"])) //is ExpenseWithTimer_A
			{
				message = StringFormatter.Format(
				ServerStrings.TimerConstraints_CannotHaveRunningTimersError(culture),
					EnumerationExtensions.GetDescription(culture, row.Field<SheetEntryType>("sheet_entry_type_KEY"))
					);
			}
			else if (true.Equals(row["c"])) //is ApprovedSheetEntryWithTimer
			{
				message = ServerStrings.TimerConstraints_ApprovedSheetEntryWithTimerError(culture);
			}
			else if (true.Equals(row["d"])) // is ExpenseWithTimer_B
			{
				message = ServerStrings.TimerConstraints_ExpenseWithTimerError(culture);
			}
			else
			{
				// Only reached when no flag is true; the query restriction keeps rows for which at
				// least one condition holds.
				throw new ArgumentOutOfRangeException(nameof(row), "Invalid violation row in TimerConstraints.TimerOnlyAllowedOnCertainSheetEntryRows.");
			}
			return message;
		}

		/// <summary>
		/// Editing a timer whose entry is dated before the current period requires the prior-period edit privileges.
		/// </summary>
		[SchedulesTestOf(TimerEntity._TableName)]
		public static void EditPriorPeriodTimerRequiresPrivileges(CommonRequestContext context, DataSet changes)
		{
			// With no change set there is nothing to filter, so nothing is scheduled.
			if (changes == null) { return; }
			var privileges = context.DataService.Authorization.Privileges;
			//Check for appropriate enrollment in the role groups that permit this action to occur.
			bool hasPermission = privileges.HasRole(Privileges.CSP_Data_TEEntry_EditPrior_Amount) &&
				privileges.HasRole(Privileges.CSP_Data_TEEntry_EditPrior_Hours);
			if (hasPermission)
			{
				return;
			}

			// Joining the firm on an empty key list pairs every sheet entry with the firm's period
			// begin date, so entries dated earlier can be selected. Entries with no date are
			// excluded first.
			var sheetEntriesForBeforePeriod = Entities
				.SheetEntry
				.Restrict(Fields.EntryDate.IsNotNull())
				.DropAllBut(Fields.SheetEntryKey, Fields.EntryDate)
				.Join(
					Entities
						.Firm
						.DropAllBut(Fields.PeriodBeginDate),
					new FieldReference[] { }
				)
				.Restrict(Fields.EntryDate < Fields.PeriodBeginDate);
			// The relationship ties these entries to timer changes, so only timers being changed
			// are checked.
			ConstraintViolationQueryDescriptor descriptor =
				new(sheetEntriesForBeforePeriod,
						new EntityRelationship(Fields.SheetEntryKey, TimerEntity.Instance)
				);

			var findViolations =
				descriptor.GetViolationQueryFilteredByProposedChanges(changes);
			if ((object)findViolations == null) { return; }

			context.AddIntegrityConstraintTest(() =>
							{
								var certainViolations = context.DataService.QueryTable(findViolations);
								descriptor.BuildAndThrowDataConstraintViolation(certainViolations,
								ServerStrings.TimerConstraints_SecurityError(context.DataService.LanguageProvider.Language));
							}
					);
		}


		/// <summary>
		/// Do not allow a timer on a non-active client or engagement.
		/// </summary>
		[SchedulesTestOf(TimerEntity._TableName)]
		[SchedulesTestOf(ClientEntity._TableName)]
		[SchedulesTestOf(EngagementEntity._TableName)]
		[Description("Active Timers are not allowed on non-active Clients or Engagements.")]
		public static void ActiveTimerOnlyAllowedOnActiveClientAndEngagement(CommonRequestContext context, DataSet changes)
		{
			// Statuses come from left joins, so an entry whose client or engagement has no
			// matching row carries a null status here.
			Expression clientNotActive =
				Fields.ClientStatusKey != ClientStatus.Active;
			Expression engagementNotActive =
				Fields.EngagementStatusKey != EngagementStatus.Active;

			// Only running timers (ElapsedSeconds 0) are checked, so stopped timers on inactive
			// clients or engagements are accepted.
			var badTimerRows =
				Entities.Timer
					.Join(
						Entities.SheetEntry
							.DropAllBut(Fields.SheetEntryKey, Fields.ClientKey, Fields.EngagementKey),
							Fields.SheetEntryKey)
					.LeftJoin(Entities.Client
							.DropAllBut(Fields.ClientKey, Fields.ClientStatusKey),
						Fields.ClientKey)
					.LeftJoin(
							Entities.Engagement
								.DropAllBut(Fields.EngagementStatusKey, Fields.EngagementKey),
						Fields.EngagementKey)
					.Restrict(
							Fields.ElapsedSeconds == 0)
					.Restrict(
						clientNotActive |
						engagementNotActive)
					.DropAllBut(
						Fields.TimerKey,
						Fields.ClientKey,
						Fields.EngagementKey,
						Fields.ClientStatusKey,
						Fields.EngagementStatusKey)
					.Extend(new("clientNotActive"), clientNotActive)
					.Extend(new("engagementNotActive"), engagementNotActive);
			// The client and engagement relationships make status changes on those tables re-check
			// the running timers that depend on them.
			ConstraintViolationQueryDescriptor violationQueryDescriptor = new(
					badTimerRows,
					new EntityRelationship(Fields.TimerKey, TimerEntity.Instance),
					new EntityRelationship(Fields.ClientKey, ClientEntity.Instance),
					new EntityRelationship(Fields.EngagementKey, EngagementEntity.Instance)
				);

			Expression? violationsQuery =
				violationQueryDescriptor
					.GetViolationQueryFilteredByProposedChanges(changes);

			if ((object)violationsQuery == null) { return; }

			context.AddIntegrityConstraintTest(() =>
			{
				var certainViolations = context.DataService.QueryTable(violationsQuery);
				violationQueryDescriptor.BuildAndThrowDataConstraintViolation(certainViolations,
					row => //DESIGN: Parameterize the violation message based on the reason for a violation.
					//Important to check each separately because clients are not tied to approved entries the same way engagements are.
					{
						// The client is tested first, so a timer whose client and engagement are
						// both inactive is reported as a client error.
						if (true.Equals(row["clientNotActive"]))
						{
							return
								StringFormatter.Format(
									ServerStrings.TimerConstraints_InactiveOnHoldClientError(
										context.DataService.LanguageProvider.Language),
										"<Clients>");
						}
						else if (true.Equals(row["engagementNotActive"]))
						{
							return
								StringFormatter.Format(
									ServerStrings.TimerConstraints_InactiveEngagementError(
										context.DataService.LanguageProvider.Language),
										"<Engagements>");
						}
						// Only reached if neither flag is true, which the restriction on
						// badTimerRows rules out for rows it returns.
						throw new ArgumentOutOfRangeException(nameof(row), "Invalid violation row in TimerConstraints.ActiveTimerOnlyAllowedOnActiveClientAndEngagement.");
					});
			});
		}
	}
}
