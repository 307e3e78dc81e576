/*
 * Validates staff benefit entry rows on the server and schedules the follow-up work they need.
 * ValidateDataRow queues integrity tests for Used and Lost entries, then, when staff management is
 * licensed, queries the benefit type behind each changed row to schedule notification events and
 * check the user's privileges. Static helpers share state through context.SharedItems, so the
 * carryover date test and the accrual regeneration are each registered once per context. Later
 * regeneration requests are merged into the list that the single queued test reads. Generated
 * entries go back to the context as a triggered change set.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Data;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

using Expression = TelveTro.Common.DataService.Expression;
using Fields = TelveTro.PracticeSchema.Fields;

#endregion

namespace TelveTro.PracticeSchema.Server.TableModules
{
    /// <summary>
    /// As an IEventRecorder it reports the StaffBenefit event class and records benefit
    /// notifications from deferred integrity tests.
    /// </summary>
    [UsedImplicitly]
    internal class StaffBenefitEntryModule : ServerTableModuleBase, IEventRecorder
    {
        public StaffBenefitEntryModule(DataSet data, ServerTableModuleContext context) : base(new StaffBenefitEntry(data, context.DataService), context)
        {
        }

        #region Accrual Generation Overrides

        /// <summary>
        /// Registers the carryover date test at most once per context. The first call stores a
        /// marker object under CarryoverAdjustmentEntryDateKey and queues the test; later calls see
        /// the marker and do nothing. The test queries stored data, so it covers every Lost entry,
        /// not only the rows in this change set.
        /// </summary>
        public static void CheckCarryoverAdjustmentEntryDate([NotNull] ServerTableModuleContext context, [NotNull] DataSet mergedDataSet)
        {
            if (context.SharedItems[CarryoverAdjustmentEntryDateKey] == null)
            {
                context.SharedItems[CarryoverAdjustmentEntryDateKey] = new object();

                context.AddIntegrityConstraintTest(() => CheckCarryoverAdjustmentEntryDateConstraint(context, mergedDataSet));
            }
        }

        /// <summary>
        /// Returns only the base class result. Failures found by the checks below show up as row
        /// errors, set now or by queued integrity tests, not in the returned value.
        /// </summary>
        public override bool ValidateDataRow(DataRow row)
        {
            bool baseResult = base.ValidateDataRow(row);

            bool rowAdded = row.RowState == DataRowState.Added;
            bool rowModified = row.RowState == DataRowState.Modified;

            // Only added and modified rows get the Used and Lost tests; deleted rows skip them.
            if ((rowAdded || rowModified))
            {
                object type = row[StaffBenefitEntryEntity.BenefitEntryTypeKey];

                // The Used test reads the staff benefit key now, while it is queued, and looks up
                // the benefit type only when the integrity tests run. A Lost entry triggers the
                // carryover test only when it is new or its entry date differs from the original
                // version, so editing other columns of a Lost row does not.
                if (type.Equals((int)BenefitEntryType.Used))
                {
                    Context.AddIntegrityConstraintTest(() => CheckChangedUsedRowConstraint((int)row[StaffBenefitEntryEntity.StaffBenefitKey]));
                }
                else if (type.Equals((int)BenefitEntryType.Lost) && ((rowAdded || !((DateTime)row[StaffBenefitEntryEntity.EntryDate]).Equals(row[StaffBenefitEntryEntity.EntryDate, DataRowVersion.Original]))))
                {
                    CheckCarryoverAdjustmentEntryDate(Context, Table.DataSet);
                }
            }

            // Security and event work runs for every changed row, deletes included, but only when
            // the license enables staff management.
            if (row.RowState != DataRowState.Unchanged && Context.DataService.License.IsStaffManagementEnabled)
            {
                int staffBenefitKey = row.GetMostRecentValue<int>(StaffBenefitEntryEntity.StaffBenefitKey);

                // A subquery maps the staff benefit to its benefit key and then to the benefit's
                // type key. The result stays an object and is compared below against the boxed
                // CompTime number, so any other value skips the CompTime branches.
                object benefitType =
                    DataService.QueryScalar(
                                            Entities.Benefit.Restrict(
                                                                      Fields.BenefitKey.In(
                                                                                           Entities.StaffBenefit.Restrict(Fields.StaffBenefitKey == staffBenefitKey)
                                                                                                     .DropAllBut(Fields.BenefitKey)))
                                                    .DropAllBut(Fields.BenefitTypeKey));

                // Events are scheduled from the newest entry type only.
                BenefitEntryType mostRecentType = row.GetMostRecentValue<BenefitEntryType>(BenefitEntryTypeEntity.BenefitEntryTypeKey);
                ScheduleBenefitEvent(row, mostRecentType, rowAdded, benefitType);

                // Security is checked for the newest type. When the type changed, it is checked
                // again for the older type, so changing an entry's type needs the privileges of
                // both types. The second check is skipped once the first has already set a row
                // error.
                CheckStaffBenefitEntrySecurity(row, mostRecentType, benefitType);

                BenefitEntryType leastRecentType = row.GetLeastRecentValue<BenefitEntryType>(BenefitEntryTypeEntity.BenefitEntryTypeKey);
                if (!mostRecentType.Equals(leastRecentType) && !row.HasErrors)
                {
                    CheckStaffBenefitEntrySecurity(row, leastRecentType, benefitType);
                }
            }

            return baseResult;
        }

        /// <summary>
        /// Each recording is queued as an integrity test, where GetRecordedEventDescriptionData
        /// queries the stored entry by key.
        /// </summary>
        private void ScheduleBenefitEvent(DataRow row, BenefitEntryType type, bool rowAdded, object benefitType)
        {
            // True only for a modified row whose Hours changed. For example, editing a CompTime
            // Used entry from 4 to 6 hours records an event, while changing only its date does
            // not.
            bool isNonVacationTypeEvent = (row.RowState == DataRowState.Modified) && row.IsModified(StaffBenefitEntryEntity.Hours);

            switch (type)
            {
                case BenefitEntryType.Earned:
                    // Earned and Used entries notify only for CompTime benefits.
                    if (Equals(benefitType, (int)BenefitType.CompTime) && (rowAdded || isNonVacationTypeEvent))
                    {
                        Context.AddIntegrityConstraintTest(
                                                           () => RecordBenefitEvent(row, EventType.StaffBenefitAdjustedInjuryOrCompTimeEarned));
                    }

                    break;
                case BenefitEntryType.Used:
                    if (Equals(benefitType, (int)BenefitType.CompTime) && (rowAdded || isNonVacationTypeEvent))
                    {
                        Context.AddIntegrityConstraintTest(
                                                           () => RecordBenefitEvent(
                                                                                    row, EventType.StaffBenefitAdjustedInjuryOrCompTimeUsed));
                    }

                    break;
                // Lost entries notify only when added, for any benefit type. ManualAdjustment and
                // other types record no event here.
                case BenefitEntryType.Lost:
                    if (rowAdded)
                    {
                        Context.AddIntegrityConstraintTest(
                                                           () => RecordBenefitEvent(row, EventType.StaffBenefitAdjusted));
                    }

                    break;
            }
        }

        /// <summary>
        /// Picks the privilege triple for the entry type. Earned and Used need comp time privileges
        /// only for CompTime benefits, and Lost needs none. ManualAdjustment always needs the
        /// adjust privileges, with a message type naming comp time or an accruable benefit.
        /// </summary>
        private void CheckStaffBenefitEntrySecurity(DataRow row, BenefitEntryType type, object benefitType)
        {
            switch (type)
            {
                case BenefitEntryType.Earned:
                    if (Equals(benefitType, (int)BenefitType.CompTime))
                    {
                        CheckStaffBenefitEntrySecurityForPrivileges(
                                                                    row, BenefitEntrySecurityErrorMessageEntryType.EarnedCompTime,
                                                                    Privileges.CSP_Data_Staff_Benefits_CompTime_Earn_Self,
                                                                    Privileges.CSP_Data_Staff_Benefits_CompTime_Earn_Others_MOSS,
                                                                    Privileges.CSP_Data_Staff_Benefits_CompTime_Earn_Others_MOSO);
                    }

                    break;
                case BenefitEntryType.Used:
                    if (Equals(benefitType, (int)BenefitType.CompTime))
                    {
                        CheckStaffBenefitEntrySecurityForPrivileges(
                                                                    row, BenefitEntrySecurityErrorMessageEntryType.UsedCompTime,
                                                                    Privileges.CSP_Data_Staff_Benefits_CompTime_Use_Self,
                                                                    Privileges.CSP_Data_Staff_Benefits_CompTime_Use_Others_MOSS,
                                                                    Privileges.CSP_Data_Staff_Benefits_CompTime_Use_Others_MOSO);
                    }

                    break;
                case BenefitEntryType.Lost:
                    break;
                case BenefitEntryType.ManualAdjustment:
                    CheckStaffBenefitEntrySecurityForPrivileges(
                                                                row, Equals(benefitType, (int)BenefitType.CompTime)
                                                                         ? BenefitEntrySecurityErrorMessageEntryType.ManualAdjustmentCompTime
                                                                         : BenefitEntrySecurityErrorMessageEntryType.ManualAdjustmentAccruableBenefit, Privileges.CSP_Data_Staff_Benefits_Adjust_Self,
                                                                Privileges.CSP_Data_Staff_Benefits_Adjust_Others_MOSS, Privileges.CSP_Data_Staff_Benefits_Adjust_Others_MOSO);
                    break;
            }
            // This table module does not have special logic for the Lost type, so we do nothing.
        }

        /// <summary>
        /// Tests whether the current user may change the row's entry, given a self, a same-office
        /// and an other-office privilege. When OfficeSecurityForSelfAndOthersRestriction returns
        /// null, no check is made.
        /// </summary>
        private void CheckStaffBenefitEntrySecurityForPrivileges(
            DataRow row, BenefitEntrySecurityErrorMessageEntryType type, Privilege selfPrivilege, Privilege sameOfficePrivilege, Privilege otherOfficePrivilege)
        {
            Expression securityRestriction =
                Staff.OfficeSecurityForSelfAndOthersRestriction(
                                                                Context.DataService, selfPrivilege, Fields.StaffKey, sameOfficePrivilege, otherOfficePrivilege,
                                                                Fields.OfficeKey);

            if ((object)securityRestriction != null)
            {
                Expression staffIsSelf = Expression.Constant(Context.DataService.Authorization.StaffKey);
                int? officeKey = Context.DataService.Authorization.OfficeKey;

                // Names of the two computed flag columns that choose which error message is shown.
                FieldReference staffSelfFieldReference = new FieldReference("staff_is_self");
                // The same-office flag is true for another staff member whose office is null or
                // equals the user's office. When the user has no office key, the office comparison
                // becomes true.
                FieldReference staffSameOfficeFieldReference = new FieldReference("staff_is_same_office");

                // Loads this entry joined to its staff member and office, kept only when it falls
                // outside the security restriction. A returned row therefore means the user lacks
                // the needed privilege.
                Expression query =
                    Entities.StaffBenefitEntry
                            .Join(
                                  Entities.StaffBenefit.DropAllBut(Fields.StaffBenefitKey, Fields.StaffKey), Fields.StaffBenefitKey)
                            .Join(Entities.Staff.DropAllBut(Fields.StaffKey, Fields.OfficeKey), Fields.StaffKey).Restrict(
                                                                                                                          Fields.StaffBenefitEntryKey ==
                                                                                                                          row.GetMostRecentValue<int>(
                                                                                                                                                      StaffBenefitEntryEntity
                                                                                                                                                          .StaffBenefitEntryKey) &
                                                                                                                          !securityRestriction)
                            .Extend(staffSelfFieldReference, Fields.StaffKey == staffIsSelf)
                            .Extend(
                                    staffSameOfficeFieldReference,
                                    Fields.StaffKey != staffIsSelf & (Fields.OfficeKey.IsNull() | (officeKey.HasValue ? Fields.OfficeKey == officeKey.Value : true)))
                            .DropAllBut(staffSelfFieldReference, staffSameOfficeFieldReference);

                Action securityTestAction =
                    () =>
                    {
                        // No row means the entry is within the restriction, and the row's error is
                        // left untouched.
                        DataRow securityRow = Context.DataService.QueryRow(query);
                        if (securityRow != null)
                        {
                            if (securityRow.Field<bool>(staffSelfFieldReference.Name))
                            {
                                // The message depends on the entry type and on row.RowState at the
                                // moment the test runs.
                                row.RowError = StaffBenefitEntry.GetSelfErrorMessage(Context.DataService.LanguageProvider.Language, row.RowState, type);
                            }
                            else
                            {
                                row.RowError =
                                    securityRow.Field<bool>(staffSameOfficeFieldReference.Name)
                                        ? StaffBenefitEntry.GetSameOfficeErrorMessage(Context.DataService.LanguageProvider.Language, row.RowState, type)
                                        : StaffBenefitEntry.GetOtherOfficeErrorMessage(Context.DataService.LanguageProvider.Language, row.RowState, type);
                            }
                        }
                    };

                // The query finds the entry by key in the database, so new rows are checked in a
                // deferred integrity test. Existing rows are checked at once against their stored
                // staff and office.
                if (row.RowState == DataRowState.Added)
                {
                    Context.AddIntegrityConstraintTest(securityTestAction);
                }
                else
                {
                    securityTestAction();
                }
            }
        }

        /// <summary>
        /// Queues regeneration of benefit entries for a staff member and a benefit, where a null
        /// key means all of them. The first call in a context stores the list in SharedItems and
        /// registers one deferred DetermineBenefitEntryGeneration. Later calls only edit that list,
        /// which the test reads when it runs.
        /// </summary>
        internal static void ScheduleBenefitEntryGeneration(
            [NotNull] ServerTableModuleContext context, bool useEffectiveDate, int? staffKey, int? benefitKey, [NotNull] DataSet mergedDataSet)
        {
            GenerateData genData = (GenerateData)context.SharedItems[GenerateAccrualListKey];
            if (genData == null)
            {
                genData = new GenerateData();
                genData.KeyPairList.Add(new GenerateKeyPair { StaffKey = staffKey, BenefitKey = benefitKey, UseEffectiveDate = useEffectiveDate });

                context.SharedItems[GenerateAccrualListKey] = genData;

                context.AddIntegrityConstraintTest(() => DetermineBenefitEntryGeneration(context, mergedDataSet));
            }
            else
            {
                // A request for all staff and all benefits covers every other request, so it
                // replaces the whole list.
                if (staffKey.HasValue == false && benefitKey.HasValue == false)
                {
                    genData.KeyPairList.Clear();
                    genData.KeyPairList.Add(new GenerateKeyPair { StaffKey = staffKey, BenefitKey = benefitKey, UseEffectiveDate = useEffectiveDate });
                }
                else
                {
                    bool found = false;
                    // Pairs are tried in order, and the first pair that matches or can be widened
                    // absorbs the request. The absorbed request's UseEffectiveDate is dropped. If
                    // no pair takes it, the request is added as a new pair.
                    foreach (GenerateKeyPair keyPair in genData.KeyPairList)
                    {
                        // A null key in the stored pair matches any request. For example, a stored
                        // pair (null, 2) already covers the request (6, 2).
                        bool staffMatches = !keyPair.StaffKey.HasValue || keyPair.StaffKey == staffKey;
                        bool benefitMatches = !keyPair.BenefitKey.HasValue || keyPair.BenefitKey == benefitKey;

                        if (staffMatches && benefitMatches)
                        {
                            found = true;
                            break;
                        }

                        // if 'benefitKey' doesn't exist, then this means 'All Benefits'
                        //   we need to generate for all benefits for this staff
                        //   so the existing entry for this staff is widened to All Benefits
                        if (staffMatches && benefitKey == null)
                        {
                            // Example: the list holds (5, 2) and the request is (5, null); the
                            // pair widens to (5, null).
                            keyPair.BenefitKey = null;
                            found = true;
                            break;
                        }

                        // the same benefit for another staff is widened to All Staff
                        if (benefitMatches)
                        {
                            // Example: the list holds (5, 2) and the request is (6, 2); the pair
                            // widens to (null, 2). A request of (6, 3) fits no pair and is
                            // appended.
                            keyPair.StaffKey = null;
                            found = true;
                            break;
                        }
                    }

                    if (found == false)
                    {
                        genData.KeyPairList.Add(new GenerateKeyPair { StaffKey = staffKey, BenefitKey = benefitKey, UseEffectiveDate = useEffectiveDate });
                    }
                }
            }
        }

        /// <summary>
        /// Runs as an integrity test after all requests for the context have been merged,
        /// generating once for each pair in the list.
        /// </summary>
        private static void DetermineBenefitEntryGeneration([NotNull] ServerTableModuleContext context, [NotNull] DataSet mergedDataSet)
        {
            // Will generate for each keypair pair
            GenerateData genData = (GenerateData)context.SharedItems[GenerateAccrualListKey];

            if (genData == null)
            {
                return;
            }

            foreach (GenerateKeyPair keyPair in genData.KeyPairList)
            {
                GenerateBenefitEntries(context, keyPair.UseEffectiveDate, keyPair.StaffKey, keyPair.BenefitKey, mergedDataSet);
            }
        }

        /// <summary>
        /// Reads the benefit year from the first Firm row and generates entries for that year into
        /// an empty Staff_Benefit_Entry table. Without a Firm row nothing is generated, and a null
        /// begin or end date makes the DateTime cast throw.
        /// </summary>
        private static void GenerateBenefitEntries(ServerTableModuleContext context, bool useEffectiveDate, int? staffKey, int? benefitKey, DataSet mergedDataSet)
        {
            Expression query = Entities.Firm.DropAllBut(Fields.BenefitYearBeginDate, Fields.BenefitYearEndDate);
            DataTable table = context.DataService.QueryTable("Firm", query);

            if (table != null && table.Rows.Count > 0)
            {
                DataRow row = table.Rows[0];
                DataSet changesDataSet = StaffBenefitEntryEntity.Instance.GetEmpty();

                StaffBenefitEntry.GenerateBenefitEntriesForBenefitYear(
                    context.DataService, (DateTime)row["benefit_year_begin_date"], (DateTime)row["benefit_year_end_date"], useEffectiveDate, staffKey, benefitKey,
                    changesDataSet.Tables["Staff_Benefit_Entry"]);

                // Generated rows are not saved here. The change set goes to the context as a
                // triggered action, whose handler gets the generation error message formatted with
                // the literal "<Staff>" and the merged data set.
                if (changesDataSet.HasChanges())
                {
                    Action<DataSet> triggeredAction =
                        triggeredDataSet =>
                        StaffBenefitModule.TriggeredProcessErrorsAction(
                                                                        triggeredDataSet,
                                                                        StringFormatter.Format(
                                                                                               ServerStrings.StaffBenefitEntryModule_GenerateBenefitEntryError(
                                                                                                                                                               context.DataService.LanguageProvider.Language), "<Staff>"),
                                                                        mergedDataSet);
                    context.AddTriggeredAction(changesDataSet, triggeredAction);
                }
            }
        }

        #endregion

        #region IEventRecorder Members

        /// <summary>
        /// Builds a new list on each read, holding only StaffBenefit.
        /// </summary>
        public IEnumerable<EventClassType> EventClasses
        {
            get { return new List<EventClassType> { EventClassType.StaffBenefit }; }
        }

        /// <summary>
        /// For each monitored event set up for this event type in the StaffBenefit class, this
        /// gathers the display data and writes a recorded event. The event is sent to the staff
        /// member's supervisor when one exists. The description query runs once for each monitored
        /// event row.
        /// </summary>
        private void RecordBenefitEvent(DataRow row, EventType eventType)
        {
            DataRow[] monitoredEvents = MonitoredEvent.GetMonitoredEventRows(Context.MonitoredEvents, eventType, EventClassType.StaffBenefit, null);

            foreach (DataRow monitoredEventRow in monitoredEvents)
            {
                object benefitDescriptionResolver;
                string staffDescription;
                int? supervisorStaffKey;
                decimal hoursEntered = GetRecordedEventDescriptionData(row, out staffDescription, out supervisorStaffKey, out benefitDescriptionResolver);

                string resourceString = null;
                switch (eventType)
                {
                    case EventType.StaffBenefitAdjustedInjuryOrCompTimeEarned:
                        resourceString = "Notification_HoursEarnedEnteredBy";
                        break;
                    case EventType.StaffBenefitAdjustedInjuryOrCompTimeUsed:
                        resourceString = "Notification_HoursUsedBy";
                        break;
                    case EventType.StaffBenefitAdjusted:
                        resourceString = "Notification_TimeLost";
                        break;
                }
                // Event types without a resource string write nothing.
                if (!string.IsNullOrEmpty(resourceString))
                {
                    RecordedEvent.CreateRecordedEventData2(
                                                           Context.MonitoredEvents,
                                                           monitoredEventRow.Field<int>(MonitoredEventEntity.MonitoredEventKey), Context.RecordedEvents, 0,
                                                           (int)EventClassType.StaffBenefit, null, null, Context.DataService,
                                                           supervisorStaffKey.HasValue ? new[] { supervisorStaffKey.Value } : null, new RecordedEventDetailsInfo
                                                           {
                                                               ResourceString = resourceString,
                                                               PluralizeValue = hoursEntered,
                                                               Values = new[] { hoursEntered, benefitDescriptionResolver, staffDescription }
                                                           });
                }
            }
        }

        /// <summary>
        /// Left joins return the entry even when its staff benefit, benefit or staff row is absent.
        /// The staff description is renamed so it does not clash with the benefit's Description.
        /// When the entry itself is not found, the outputs stay as empty strings and a null
        /// supervisor.
        /// </summary>
        private decimal GetRecordedEventDescriptionData(DataRow row, out string staffDescription, out int? supervisorStaffKey, out object benefitDescriptionResolver)
        {
            int rowStaffBenefitEntryKey = (int)row[StaffBenefitEntryEntity.StaffBenefitEntryKey];
            FieldReference rowStaffDescription = new FieldReference("staff__description");

            Expression query =
                Entities.StaffBenefitEntry.Restrict(Fields.StaffBenefitEntryKey == rowStaffBenefitEntryKey)
                        .LeftJoin(Entities.StaffBenefit.DropAllBut(Fields.StaffBenefitKey, Fields.BenefitKey, Fields.StaffKey), Fields.StaffBenefitKey)
                        .LeftJoin(Entities.Benefit.DropAllBut(Fields.BenefitKey, Fields.BenefitTypeKey, Fields.Description), Fields.BenefitKey)
                        .LeftJoin(Entities.Staff.DropAllBut(Fields.StaffKey, Fields.SupervisorStaffKey, Fields.Description).Rename(Fields.Description, rowStaffDescription), Fields.StaffKey)
                        .DropAllBut(Fields.Description, Fields.BenefitTypeKey, Fields.StaffKey, Fields.SupervisorStaffKey, rowStaffDescription);

            DataRow dr = DataService.QueryRow(query);

            supervisorStaffKey = null;
            staffDescription = string.Empty;
            benefitDescriptionResolver = string.Empty;

            // Hours are reported as a magnitude, so -8 becomes 8. A null HoursEntered makes the
            // cast throw.
            decimal hoursEntered = Math.Abs((decimal)row[StaffBenefitEntryEntity.HoursEntered]);

            if (dr != null)
            {
                BenefitType type = dr.Field<BenefitType>(BenefitTypeEntity.BenefitTypeKey);
                // Comp time shows a localized enum name instead of the benefit's own description.
                benefitDescriptionResolver = type == BenefitType.CompTime ? EnumLanguageResolver.GetInstance(type) : dr[BenefitTypeEntity.Description];

                // The as cast turns a DBNull supervisor into null.
                supervisorStaffKey = dr["supervisor__staff_KEY"] as int?;
                staffDescription = dr[rowStaffDescription.Name].ToString();
            }

            return hoursEntered;
        }

        /// <summary>
        /// Runs deferred for Used entries. When the staff benefit's benefit has type Sick,
        /// SetFirstRowError puts the add/edit error on the table's data set. When no staff benefit
        /// row is found, nothing is flagged.
        /// </summary>
        private void CheckChangedUsedRowConstraint(int staffBenefitKey)
        {
            Expression query = 
                Entities.StaffBenefit.Restrict(Fields.StaffBenefitKey == staffBenefitKey)
                        .Join(Entities.Benefit.DropAllBut(Fields.BenefitKey, Fields.BenefitTypeKey), Fields.BenefitKey, Fields.BenefitKey)
                        .DropAllBut(Fields.BenefitTypeKey);
            DataTable table = Context.DataService.QueryTable(query);

            if (table != null && table.Rows.Count > 0)
            {
                BenefitType type = (BenefitType)((int)table.Rows[0][BenefitEntity.BenefitTypeKey]);
                if (type == BenefitType.Sick)
                {
                    Table.DataSet.SetFirstRowError(ServerStrings.StaffBenefitEntryModule_AccruableBenefitAddEditError(DataService.LanguageProvider.Language));
                }
            }
        }

        /// <summary>
        /// Scans every stored Lost entry for an entry date that is not the ending date of any
        /// BenefitYear firm date. A single such entry puts the carryover date error, formatted with
        /// the literal "&lt;Benefit&gt;", on the merged data set.
        /// </summary>
        private static void CheckCarryoverAdjustmentEntryDateConstraint([NotNull] ServerTableModuleContext context, [NotNull] DataSet mergedDataSet)
        {
            Expression query =
                Entities.StaffBenefitEntry.Restrict(
                                                    Fields.BenefitEntryTypeKey == (int)BenefitEntryType.Lost & Fields.EntryDate.NotIn(
                                                                                                                                      Entities.FirmDate
                                                                                                                                              .Restrict(
                                                                                                                                                        Fields.FirmDateTypeKey ==
                                                                                                                                                        (int)FirmDateType
                                                                                                                                                            .BenefitYear)
                                                                                                                                              .DropAllBut(Fields.EndingDate)))
                        .DropAllBut(Fields.StaffBenefitEntryKey);
            DataTable table = context.DataService.QueryTable(query);

            if (table != null && table.Rows.Count > 0)
            {
                mergedDataSet.SetFirstRowError(StringFormatter.Format(ServerStrings.StaffBenefitEntryModule_CarryoverAdjustmentDateError(
                    context.DataService.LanguageProvider.Language), "<Benefit>"));
            }
        }

        #endregion

        #region Nested type: GenerateData

        /// <summary>
        /// Pending generation requests, shared through context.SharedItems under
        /// GenerateAccrualListKey.
        /// </summary>
        private class GenerateData
        {
            public GenerateData()
            {
                KeyPairList = new List<GenerateKeyPair>();
            }

            public List<GenerateKeyPair> KeyPairList { get; set; }
        }

        #endregion

        #region Nested type: GenerateKeyPair

        /// <summary>
        /// One generation request. ScheduleBenefitEntryGeneration treats a null StaffKey or
        /// BenefitKey as a wildcard.
        /// </summary>
        private class GenerateKeyPair
        {
            public int? StaffKey { get; set; }

            public int? BenefitKey { get; set; }

            public bool UseEffectiveDate { get; set; }
        }

        #endregion

        #region Constants

        /// <summary>
        /// Keys into context.SharedItems. The first holds the GenerateData list; the second holds
        /// only a marker showing that the carryover test is queued.
        /// </summary>
        private const string GenerateAccrualListKey = "GenerateAccrualList";

        private const string CarryoverAdjustmentEntryDateKey = "CarryoverAdjustmentDateList";

        #endregion
    }
}
