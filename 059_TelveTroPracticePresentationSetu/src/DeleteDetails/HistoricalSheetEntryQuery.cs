/*
 * Builds expressions that list the sheet entries tied to a client, staff member or activity. The
 * parameterless base query projects the sheet fields, renames StaffKey to SheetEntryStaffKey and
 * derives PrimaryGroup from the entry type. Client and Activity filter that base directly and have
 * no SubGroup column. Staff unions three copies, each with a SubGroup caption and a StaffKey
 * copied from a different role column. Any other entity name gives null.
 */
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.DeleteDetails
{
    internal static class HistoricalSheetEntryQuery
    {
        [CanBeNull]
        public static Expression SheetEntryQuery([NotNull] string entityName, int key)
        {
            // The Client and Activity results lack the SubGroup column that the Staff result
            // carries.
            if (entityName == "Client")
            {
                return SheetEntryQuery()
                    .Restrict(Fields.ClientKey == key);
            }
            if (entityName == "Staff")
            {
                CultureInfo currentCulture = Formatter.CurrentUICulture;
                // The base query renamed the original StaffKey, which frees that name so each arm
                // can Extend StaffKey from its own role column. With the base filter on the
                // entering staff, the approving staff and the posting staff, one entry can appear
                // up to three times, once per role, each time with a different SubGroup.
                return SheetEntryQuery(SetupStrings.HistoricalSheetEntryQuery_EnteredForGroup)
                    .Extend(Fields.StaffKey, Fields.SheetEntryStaffKey)
                    .Restrict(Fields.StaffKey == key)
                    .Union(SheetEntryQuery(currentCulture.GetCaption("Sheet_Entry", "approved__staff_KEY"))
                        .Extend(Fields.StaffKey, Fields.ApprovedStaffKey)
                        .Restrict(Fields.StaffKey == key))
                    .Union(SheetEntryQuery(currentCulture.GetCaption("Sheet_Entry", "posted__staff_KEY"))
                        .Extend(Fields.StaffKey, Fields.PostedStaffKey)
                        .Restrict(Fields.StaffKey == key));
            }
            if (entityName == "Activity")
            {
                return SheetEntryQuery()
                    .Restrict(Fields.ActivityKey == key);
            }

            return null;
        }

        private static Expression SheetEntryQuery()
        {
            // Standard, AutomaticTransaction and UnbilledTransfer entries share one group label.
            // BillingAdjustment maps to the progress bill label and BillingWriteOff maps to the
            // adjustment label.
            Expression sheetEntryTypeGroup = Expression.Case(
                Fields.SheetEntryTypeKey == SheetEntryType.Standard, SetupStrings.HistoricalSheetEntryQuery_TimeAndExpenseEntriesGroup,
                Fields.SheetEntryTypeKey == SheetEntryType.BillingAdjustment, SetupStrings.HistoricalSheetEntryQuery_ProgressBillEntriesGroup,
                Fields.SheetEntryTypeKey == SheetEntryType.BillingWriteOff, SetupStrings.HistoricalSheetEntryQuery_AdjustmentEntriesGroup,
                Fields.SheetEntryTypeKey == SheetEntryType.TimerEntry, SetupStrings.HistoricalSheetEntryQuery_TimerEntriesGroup,
                Fields.SheetEntryTypeKey == SheetEntryType.AutomaticTransaction, SetupStrings.HistoricalSheetEntryQuery_TimeAndExpenseEntriesGroup,
                Fields.SheetEntryTypeKey == SheetEntryType.UnbilledTransfer, SetupStrings.HistoricalSheetEntryQuery_TimeAndExpenseEntriesGroup);

            // The Staff arms rely on ApprovedStaffKey and PostedStaffKey being kept here,
            // alongside the renamed SheetEntryStaffKey.
            return Entities.SheetEntry
                .DropAllBut(Fields.SheetDate, Fields.EntryDate, Fields.SheetEntryTypeKey, Fields.StaffKey, Fields.ClientKey, Fields.ActivityKey, Fields.ApprovedStaffKey, Fields.PostedStaffKey)
                .Rename(Fields.StaffKey, Fields.SheetEntryStaffKey)
                .Extend(new FieldReference("PrimaryGroup"), sheetEntryTypeGroup);
        }

        /// <summary>
        /// Only the Staff branch calls this overload, adding the role caption as SubGroup on top of
        /// the base query.
        /// </summary>
        private static Expression SheetEntryQuery(string referenceBand)
        {
            return SheetEntryQuery().Extend(new FieldReference("SubGroup"), referenceBand);
        }
    }
}
