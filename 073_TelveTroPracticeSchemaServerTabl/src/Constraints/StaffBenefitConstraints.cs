/*
 * Four rules that each build a relational query returning only rows that break them, then wrap it
 * in a ConstraintViolationQueryDescriptor together with the relationships that tie its keys to
 * entities. The descriptor narrows the query to the proposed changes; a null result ends the rule
 * with nothing registered. Otherwise a test is added to the context that runs the query later,
 * composes a localized message and throws a constraint violation through the same descriptor. The
 * activation rule differs: it hands the context corrected rows plus a callback that throws with
 * the first reported error.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.Constraints {
    using System;
    using System.Data;
    using TelveTro.Common;
    using TelveTro.Common.DataAccess.Server;
    using TelveTro.Common.DataService;
    using TelveTro.PracticeSchema.Enumerations;
    using JetBrains.Annotations;

    [ContainsConstraintSchedulers]
    internal class StaffBenefitConstraints {
        [SchedulesTestOf(StaffBenefitEntryEntity._TableName)]
        public static void CheckEntryDateNotLessThanEffectiveDate(CommonRequestContext context, [CanBeNull] DataSet changes) {
            // Entries are joined to their benefit and kept when the key is positive and the
            // benefit has no effective date or the entry date is strictly earlier. An entry dated
            // on the effective date itself passes, because the comparison is `<`.
            var forCurrentBenefitEntries =
                Entities.StaffBenefitEntry.DropAllBut(Fields.StaffBenefitEntryKey, Fields.StaffBenefitKey, Fields.EntryDate).Join
                (Entities.StaffBenefit.DropAllBut(Fields.StaffBenefitKey, Fields.EffectiveDate), Fields.StaffBenefitKey)
                .Restrict(Fields.StaffBenefitEntryKey > 0)
                .Restrict(Fields.EffectiveDate.IsNull() | (Fields.EntryDate < Fields.EffectiveDate));
            var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(forCurrentBenefitEntries,
                new EntityRelationship(Fields.StaffBenefitKey, StaffBenefitEntryEntity.Instance),
                new EntityRelationship(Fields.StaffBenefitKey, StaffBenefitEntity.Instance));
            // A null query means the changes give this rule nothing to test, so no test is
            // scheduled.
            var findViolations = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes);
            if ((object)findViolations == null) {
                return;
            }
            context.AddIntegrityConstraintTest(() => {
                var violations = context.DataService.QueryTable(findViolations);
                if (violations == null || violations.Rows.Count == 0) {
                    return;
                }
                // Only the first violating row shapes the message, even when the query returns
                // several.
                var violation = violations.Rows[0];
                string message;
                // A DateTime here means the date-range branch; otherwise the effective date is
                // null, and the other message is used. The entry date is printed with the short
                // "d" pattern in the data service's format provider.
                if (violation[StaffBenefitEntity.EffectiveDate] is DateTime) {
                    message = ServerStrings
                        .StaffBenefitConstraints_EffectiveDateRangeError(context.DataService.LanguageProvider.Language)
                        .Format(((DateTime)violation[StaffBenefitEntryEntity.EntryDate])
                            .ToString("d", context.DataService.GetFormatProvider()));
                } else {
                    // The "<Staff>" and "<Benefit>" strings are passed as format arguments to the
                    // message.
                    message = ServerStrings
                        .StaffBenefitConstraints_EffectiveDateMustHaveValue(context.DataService.LanguageProvider.Language)
                        .Format("<Staff>", "<Benefit>");
                }
                violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, message);
            });
        }

        [SchedulesTestOf(StaffEntity._TableName)]
        [SchedulesTestOf(BenefitEntity._TableName)]
        [MayScheduleChangesTo(StaffBenefitEntity._TableName)]
        public static void StaffBenefitCanOnlyBeActiveWhenBothStaffAndBenefitAreActive(
            CommonRequestContext context, [CanBeNull] DataSet changes) {
            // Benefit.Active is renamed to benefit_active so that it stays distinct from
            // StaffBenefit.Active after the join, since the restriction needs both.
            var postActivityStatus = new FieldReference("benefit_active");
            // An active staff benefit is flagged when its staff is inactive, or its benefit's
            // accruable activity is inactive. It is also flagged when the left join found no
            // activity (null status) and the benefit itself is inactive. For example, an active
            // staff benefit on an inactive benefit with no accruable row matches the last branch.
            Expression getStaffBenefitActivationErrors = Expression.Constant(
                Entities.Benefit.Physical()
                    .DropAllBut(Fields.BenefitKey, Fields.Active)
                    .Rename(Fields.Active, postActivityStatus)
                    .LeftJoin(Entities.AccruableBenefit.DropAllBut(Fields.BenefitKey, Fields.ActivityKey)
                            .Join(Entities.Activity.DropAllBut(Fields.ActivityKey, Fields.ActivityStatusKey),
                                Fields.ActivityKey),
                        Fields.BenefitKey)
                    .Join(Entities.StaffBenefit.Physical().DropAllBut(Fields.StaffBenefitKey, Fields.Active, Fields.BenefitKey, Fields.StaffKey),
                        Fields.BenefitKey)
                    .Join(Entities.Staff.Physical().DropAllBut(Fields.StaffKey, Fields.StaffStatusKey),
                        Fields.StaffKey)
                    .Restrict(Fields.Active == true
                        & (Fields.StaffStatusKey == StaffStatus.Inactive
                            | Fields.ActivityStatusKey == ActivityStatus.Inactive
                            | (Fields.ActivityStatusKey.IsNull() & postActivityStatus == false)))
                    .DropAllBut(Fields.StaffBenefitKey, Fields.Active, Fields.BenefitKey, Fields.StaffKey));
            var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(getStaffBenefitActivationErrors,
                new EntityRelationship(Fields.StaffBenefitKey, StaffBenefitEntity.Instance),
                new EntityRelationship(Fields.BenefitKey, BenefitEntity.Instance),
                new EntityRelationship(Fields.StaffKey, StaffEntity.Instance));
            // The delegate form defers building the filtered query until the test runs, and that
            // later call may also return null.
            var getViolationsQuery =
                violationQueryDescriptor.GetViolationQueryFilteredByProposedChangesDelegate(changes);
            if (getViolationsQuery == null) {
                return;
            }
            context.AddIntegrityConstraintTest(() => {
                var findViolations = getViolationsQuery();
                if ((object)findViolations == null) {
                    return;
                }
                // Merging into an empty StaffBenefit dataset gives the result that entity's table
                // name, so the lookup by _TableName on the next line finds it.
                var violationDs = StaffBenefitEntity.Instance.GetEmpty();
                violationDs.Merge(context.DataService.QueryTable(StaffBenefitEntity._TableName, findViolations));
                var violations = violationDs.Tables[StaffBenefitEntity._TableName];
                if (violations.Rows.Count == 0) {
                    return;
                }
                // Edits go to a copy so that the original violation rows stay intact for the
                // exception built in the callback.
                var errorData = violations.Copy();
                foreach (var row in errorData.AsEnumerable()) {
                    // Each copied row carries Active set to false, the state that would satisfy
                    // the rule.
                    row[StaffBenefitEntity.Active] = false;
                }
                // Only the staff benefit's own columns remain in the data handed on; the join keys
                // are dropped.
                errorData.Columns.Remove(Fields.BenefitKey.Name);
                errorData.Columns.Remove(Fields.StaffKey.Name);
                var errorDataSet = new DataSet {
                    Locale = System.Globalization.CultureInfo.InvariantCulture,
                    Tables = { errorData }
                };
                // The callback throws with the first error from the errors passed to it, using the
                // unmodified violation rows.
                context.AddTriggeredAction(errorDataSet,
                    errors => { violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, errors.GetFirstError()); });
            });
        }

        [SchedulesTestOf(StaffBenefitEntity._TableName)]
        [SchedulesTestOf(AccruableBenefitAllowanceByStaffLevelEntity._TableName)]
        [SchedulesTestOf(StaffEntity._TableName)]
        public static void ActiveAccruableBenefitByStaffLevelRequiresDefinedStaffLevelAllowance(
            CommonRequestContext context, [CanBeNull] DataSet changes) {
            // Every allowance row is extended with present = true, so after the left join a null
            // present marks a staff level with no allowance row.
            var present = new FieldReference("present");
            // Only active staff benefits are kept whose benefit has allowances by staff level at
            // all; each is joined to its staff and left-joined on benefit and staff level. For
            // example, a benefit with allowances for levels 1 and 2 flags a staff member at level
            // 3.
            var forActiveStaffBenefitsWithCalculatedAccruable = Entities.StaffBenefit
                .Restrict(Fields.Active == true
                    & Fields.BenefitKey.In(Entities.AccruableBenefitAllowanceByStaffLevel.DropAllBut(Fields.BenefitKey)))
                .Join(Entities.Staff.DropAllBut(Fields.StaffKey, Fields.StaffLevelKey, Fields.StaffId), Fields.StaffKey)
                .LeftJoin(Entities.AccruableBenefitAllowanceByStaffLevel.DropAllBut(Fields.BenefitKey, Fields.StaffLevelKey)
                    .Extend(present, true), Fields.BenefitKey, Fields.StaffLevelKey)
                .Restrict(present.IsNull())
                .Drop(present)
                .DropAllBut(Fields.StaffKey, Fields.StaffBenefitKey, Fields.BenefitKey, Fields.StaffLevelKey, Fields.StaffId);
            var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(forActiveStaffBenefitsWithCalculatedAccruable,
                new EntityRelationship(Fields.StaffKey, StaffEntity.Instance),
                new EntityRelationship(Fields.StaffBenefitKey, StaffBenefitEntity.Instance),
                new EntityRelationship(Fields.BenefitKey, AccruableBenefitAllowanceByStaffLevelEntity.Instance));
            var violationQueryDelegate =
                violationQueryDescriptor.GetViolationQueryFilteredByProposedChangesDelegate(changes);
            if (violationQueryDelegate == null) {
                return;
            }
            context.AddIntegrityConstraintTest(() => {
                var violations = context.DataService.QueryTable(violationQueryDelegate());
                // The message is composed per violating row by the lambda.
                violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, row => {
                    // The benefit's display name is the ActivityId of the activity behind its
                    // accruable benefit; a missing lookup result becomes an empty string in the
                    // message.
                    var benefitName = context.DataService
                        .QueryScalar(Entities.AccruableBenefit.Restrict(row.Field<int>(Fields.BenefitKey.Name) == Fields.BenefitKey)
                        .DropAllBut(Fields.ActivityKey)
                        .Join(Entities.Activity, Fields.ActivityKey)
                        .DropAllBut(Fields.ActivityId)) as string;
                    // A row whose staff has no level skips the lookup, leaving staffLevelId null.
                    var staffLevelId = row.IsNull(Fields.StaffLevelKey.Name)
                        ? null
                        : context.DataService.QueryScalar(Entities.StaffLevel.Restrict(row.Field<int>(Fields.StaffLevelKey.Name) == Fields.StaffLevelKey)
                            .DropAllBut(Fields.StaffLevelId)) as string;
                    // A null level id selects the "no staff level" message; otherwise the message
                    // names the level that lacks an allowance.
                    return staffLevelId == null
                        ? ServerStrings.StaffBenefitConstraints_NoStaffLevelDefined(context.DataService.LanguageProvider.Language).Format(
                            benefitName ?? string.Empty, "<Staff>", row.Field<string>(Fields.StaffId.Name),
                            "<Benefit>", "<StaffType>")
                        : ServerStrings.StaffBenefitConstraints_NoAllowanceDefined(context.DataService.LanguageProvider.Language).Format(
                            benefitName ?? string.Empty, staffLevelId, row.Field<string>(Fields.StaffId.Name),
                            "<Benefit>", "<StaffType>", "<Staff>");
                });
            });
        }

        [SchedulesTestOf(StaffBenefitEntity._TableName)]
        [SchedulesTestOf(AccruableBenefitAllowanceByMonthEntity._TableName)]
        [SchedulesTestOf(StaffEntity._TableName)]
        public static void ActiveAccruableBenefitByMonthRequiresStaffDateHired(
            CommonRequestContext context, [CanBeNull] DataSet changes) {
            // Only by-month allowances with ToMonth below Int32.MaxValue count; an active staff
            // benefit tied to such a benefit is flagged when its staff has no hire date.
            var forActiveStaffBenefitsWithCalculatedAccruable = Entities.StaffBenefit
                .Restrict(Fields.Active == true
                    & Fields.BenefitKey.In(Entities.AccruableBenefitAllowanceByMonth.Restrict(Fields.ToMonth < Int32.MaxValue)
                        .DropAllBut(Fields.BenefitKey)))
                .Join(Entities.Staff.Restrict(Fields.DateHired.IsNull()).DropAllBut(Fields.StaffKey, Fields.StaffId),
                    Fields.StaffKey)
                .DropAllBut(Fields.StaffKey, Fields.StaffBenefitKey, Fields.BenefitKey, Fields.StaffId);
            // The benefit relationship points at the by-month allowance entity, which this rule
            // filters on.
            var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(forActiveStaffBenefitsWithCalculatedAccruable,
                new EntityRelationship(Fields.StaffKey, StaffEntity.Instance),
                new EntityRelationship(Fields.StaffBenefitKey, StaffBenefitEntity.Instance),
                new EntityRelationship(Fields.BenefitKey, AccruableBenefitAllowanceByMonthEntity.Instance));
            var violationQueryDelegate =
                violationQueryDescriptor.GetViolationQueryFilteredByProposedChangesDelegate(changes);
            if (violationQueryDelegate == null) {
                return;
            }
            context.AddIntegrityConstraintTest(() => {
                var violations = context.DataService.QueryTable(violationQueryDelegate());
                violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, row => {
                    // The benefit name is looked up the same way as in the staff-level rule.
                    var benefitName = context.DataService
                            .QueryScalar(Entities.AccruableBenefit.Restrict(row.Field<int>(Fields.BenefitKey.Name) == Fields.BenefitKey)
                                .DropAllBut(Fields.ActivityKey)
                                .Join(Entities.Activity, Fields.ActivityKey)
                                .DropAllBut(Fields.ActivityId)) as string;
                    // When no name is found, the Unknown variant of the message is used, and the
                    // "<Benefit>" placeholder takes the name's place.
                    return benefitName == null
                        ? ServerStrings.StaffBenefitConstraints_HireDateRequired_Unknown(context.DataService.LanguageProvider.Language)
                            .Format("<Benefit>", "<Staff>", row.Field<string>(Fields.StaffId.Name))
                        : ServerStrings.StaffBenefitConstraints_HireDateRequired(context.DataService.LanguageProvider.Language)
                            .Format(benefitName, row.Field<string>(Fields.StaffId.Name), "<Benefit>", "<Staff>");
                });
            });
        }
    }
}
