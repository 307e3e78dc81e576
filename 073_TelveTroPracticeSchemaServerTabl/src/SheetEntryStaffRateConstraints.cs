/*
 * Registers three deferred integrity checks on Sheet_Entry changes, and each one follows the same
 * path. It first skips out when no added or modified row sets the columns it depends on. It then
 * builds a relational expression that lists the offending sheet entries and narrows it to the
 * proposed changes through ConstraintViolationQueryDescriptor. Finally it queues a closure with
 * context.AddIntegrityConstraintTest; when that closure runs, it executes the narrowed query
 * through the data service and hands any result to the descriptor to throw a violation with a
 * localized message. Nothing is shared between the methods, since each captures its own query and
 * descriptor.
 */
#region

using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;

#endregion

namespace TelveTro.PracticeSchema.Server.TableModules;

[ContainsConstraintSchedulers]
internal class SheetEntryStaffRateConstraints
{
    [SchedulesTestOf("Sheet_Entry")]
    public static void CheckStaffMustHaveAtLeastOneStaffRateTableRow(CommonRequestContext context, DataSet changes)
    {
        // A null change set ends this method before any query is built, whereas the other two
        // methods go on to build their query and pass the null set to the descriptor.
        if (changes == null) { return; }

        DataTable table = changes.Tables["Sheet_Entry"];
        // The RowState flag test keeps only added and modified rows. If every such row has a null
        // staff_KEY, or there are no such rows, nothing can violate the rule and no test is
        // queued. The change set is expected to contain a Sheet_Entry table.
        if (table.AsEnumerable().Where(row => ((row.RowState & (DataRowState.Added | DataRowState.Modified)) != 0)).All(row => row.IsNull("staff_KEY"))) { return; }

        // A violation is a sheet entry whose staff key appears in no Staff_Rate_Table row. Only
        // SheetEntryKey is kept, so the descriptor can relate each result row back to
        // SheetEntryEntity.
        Expression violationsQuery = Entities.SheetEntry.Restrict(Fields.StaffKey.IsNotNull()).Restrict(Fields.StaffKey.NotIn(Entities.StaffRateTable.DropAllBut(Fields.StaffKey))).DropAllBut(Fields.SheetEntryKey);
        ConstraintViolationQueryDescriptor violationQueryDescriptor = new ConstraintViolationQueryDescriptor(violationsQuery, new EntityRelationship(Fields.SheetEntryKey, SheetEntryEntity.Instance));
        Expression violationsQueryChanged = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes);
        // The cast to object forces a reference null check, because Expression overloads == to
        // build query expressions rather than compare. A null result ends the method without
        // queuing a test.
        if ((object)violationsQueryChanged == null) { return; }

        context.AddIntegrityConstraintTest(() =>
        {
            DataTable constraintViolations = context.DataService.QueryTable(violationsQueryChanged);
            if (constraintViolations.Rows.Count > 0)
            {
                violationQueryDescriptor.BuildAndThrowDataConstraintViolation(constraintViolations,
                    StringFormatter.Format(ServerStrings.SheetEntryStaffRrateConstraints_EffectiveDateError(context.DataService.LanguageProvider.Language), "<Staff>"));
            }
        });
    }

    [SchedulesTestOf("Sheet_Entry")]
    public static void CheckStaffBillingRateMustHaveTimeActivity(CommonRequestContext context, DataSet changes)
    {
        // Unlike the first method, a null change set does not stop this method here.
        if (changes != null)
        {
            DataTable table = changes.Tables["Sheet_Entry"];
            if (table.AsEnumerable().Where(row => ((row.RowState & (DataRowState.Added | DataRowState.Modified)) != 0)).All(row => row.IsNull("staff_billing_rate_KEY"))) { return; }
        }

        // A violation is a sheet entry that has a staff billing rate and whose activity's method
        // is not Time. The inner join on ActivityKey keeps only those entries, and only
        // SheetEntryKey is returned.
        Expression violationsQuery = Entities.SheetEntry.Restrict(Fields.StaffBillingRateKey.IsNotNull()).Join(Entities.Activity.Restrict(Fields.ActivityMethodKey != ActivityMethod.Time).DropAllBut(Fields.ActivityKey), Fields.ActivityKey).DropAllBut(Fields.SheetEntryKey);
        ConstraintViolationQueryDescriptor violationQueryDescriptor = new ConstraintViolationQueryDescriptor(violationsQuery, new EntityRelationship(Fields.SheetEntryKey, SheetEntryEntity.Instance));
        Expression violationsQueryChanged = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes);
        if ((object)violationsQueryChanged == null) { return; }

        context.AddIntegrityConstraintTest(() =>
        {
            DataTable constraintViolations = context.DataService.QueryTable(violationsQueryChanged);
            if (constraintViolations.Rows.Count > 0)
            {
                violationQueryDescriptor.BuildAndThrowDataConstraintViolation(constraintViolations,
                    StringFormatter.Format(ServerStrings.SheetEntryStaffRateConstraints_StaffBillingRateTimeActivityError(context.DataService.LanguageProvider.Language), "<Staff>", "<Activities>", "<Activity>"));
            }
        });
    }

    [SchedulesTestOf("Sheet_Entry")]
    public static void CheckStaffBillingRateEntryDateMatch(CommonRequestContext context, DataSet changes)
    {
        if (changes != null)
        {
            DataTable table = changes.Tables["Sheet_Entry"];
            // An entry needs both entry_date and staff_KEY to have a rate in effect, so the test
            // is skipped when every added or modified row lacks one of them.
            if (table.AsEnumerable().Where(row => ((row.RowState & (DataRowState.Added | DataRowState.Modified)) != 0)).All(row => row.IsNull("entry_date") || row.IsNull("staff_KEY"))) { return; }
        }

        // correct_effective_date holds, for each entry, the latest rate table effective date on or
        // before the entry date. staff_rate_table__staff_KEY renames the rate table's staff key so
        // it can sit beside the entry's own staff key.
        FieldReference correctEffectiveDate = new FieldReference("correct_effective_date");
        FieldReference staffRateTableStaffKey = new FieldReference("staff_rate_table__staff_KEY");

        // For each entry, a correlated scalar takes the maximum EffectiveDate among that staff's
        // rate tables with EffectiveDate <= EntryDate. Left joins then add the billing rate's rate
        // table, with its date and staff. Since & binds tighter than |, a row is flagged when no
        // table is in effect, when the billing rate's table has another date, or when that table
        // belongs to another staff. Example: tables effective on day 1 and day 60 and an entry on
        // day 40 give a correct date of day 1, so a billing rate from the day-60 table is flagged.
        Expression violationsQuery = new PhysicalTableReference("Sheet_Entry").Extend(correctEffectiveDate, Entities.StaffRateTable.Rename(Fields.StaffKey, staffRateTableStaffKey).Restrict(Fields.StaffKey == staffRateTableStaffKey).Restrict(Fields.EffectiveDate <= Fields.EntryDate).SummarizeBy(Enumerable.Empty<FieldReference>(), correctEffectiveDate.DefinedAs(Expression.Max(Fields.EffectiveDate))).Scalar()).LeftJoin(new PhysicalTableReference("Staff_Billing_Rate").DropAllBut(Fields.StaffBillingRateKey, Fields.StaffRateTableKey), Fields.StaffBillingRateKey).LeftJoin(new PhysicalTableReference("Staff_Rate_Table").DropAllBut(Fields.EffectiveDate, Fields.StaffKey, Fields.StaffRateTableKey).Rename(Fields.StaffKey, staffRateTableStaffKey), Fields.StaffRateTableKey).Restrict(Fields.StaffKey.IsNotNull()).Restrict(correctEffectiveDate.IsNull() | Fields.EffectiveDate.IsNotNull() & Fields.EffectiveDate != correctEffectiveDate | staffRateTableStaffKey.IsNotNull() & Fields.StaffKey != staffRateTableStaffKey).DropAllBut(Fields.SheetEntryKey, Fields.StaffKey, Fields.EntryDate, correctEffectiveDate, Fields.EffectiveDate, staffRateTableStaffKey);
        ConstraintViolationQueryDescriptor violationQueryDescriptor = new ConstraintViolationQueryDescriptor(violationsQuery, new EntityRelationship(Fields.SheetEntryKey, SheetEntryEntity.Instance));
        Expression violationsQueryChanged = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes);

        if ((object)violationsQueryChanged == null) { return; }

        context.AddIntegrityConstraintTest(() =>
        {
            DataTable constraintViolations = context.DataService.QueryTable(violationsQueryChanged);

            // There is no row-count check here; the descriptor receives the result as is. The
            // message is chosen per row. When the rate table's staff equals the entry's staff, the
            // rate is not in effect for that date; otherwise the billing rate belongs to another
            // staff. An entry without a billing rate has a DBNull rate table staff, so Equals is
            // false and it gets the second message.
            violationQueryDescriptor.BuildAndThrowDataConstraintViolation(constraintViolations, row => Equals(row[staffRateTableStaffKey.Name], row[Fields.StaffKey.Name]) ? StringFormatter.Format(ServerStrings.SheetEntryStaffRateConstraints_BillingRateNotInEffect(context.DataService.LanguageProvider.Language), "<Staff>") : StringFormatter.Format(ServerStrings.SheetEntryStaffRateConstraints_BillingRateSelectedStaffError(context.DataService.LanguageProvider.Language), "<Staff>"));
        });
    }
}
