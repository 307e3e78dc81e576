/*
 * Rejects a save that modifies Ledger_Entry rows which the applications view shows as applied
 * from, including NSF checks. During a merge, only columns without merge rights count as
 * modifications. Offending rows are reported as one data constraint violation, with a message
 * chosen per row.
 */
using System.Data;
using System.Linq;

using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;


namespace TelveTro.PracticeSchema.Server.TableModules.Constraints {
    [ContainsConstraintSchedulers]
    static internal class LedgerEntryWithApplicationsOnFromUpdateCheck {
        [SchedulesTestOf("Ledger_Entry")]
        public static void LedgerEntriesAppliedFromMayNotBeModified(CommonRequestContext context, DataSet changes) {
            if (changes is null) { return; }

            // Stays null outside a merge, so TouchedRows gets no column list in that case.
            string[] NonMergeColumns = null;

            var entryTable = changes.Tables["Ledger_Entry"];

            if (entryTable.ExtendedProperties.ContainsKey("merge_in_progress")) {
                // Keeps only the columns without merge rights, so a merge that changes only
                // merge-right columns touches no row here.
                NonMergeColumns = entryTable.Columns.Cast<DataColumn>().Where((DataColumn dataColumn) => !MergeSecurity.HasMergeRights(dataColumn)).Select((DataColumn dataColumn) => dataColumn.ColumnName).ToArray();
            }

            var touchedRows = entryTable.AsEnumerable().TouchedRows(DataRowState.Modified, NonMergeColumns);

            // With no modified rows, the view is never queried.
            if (!touchedRows.Any()) { return; }

            var applicationsOverview = new PhysicalTableReference("vv_Ledger_Entry_With_Applications_On_From_Side_Including_NSF_Checks");
            var queryDescriptor = new ConstraintViolationQueryDescriptor(applicationsOverview, new EntityRelationship(Fields.LedgerEntryKey, LedgerEntryEntity.Instance, null));

            var query = queryDescriptor.GetViolationQueryFilteredByProposedChanges(changes);
            // A null query leaves nothing to check.
            if (query is null) { return; }

            var table = context.DataService.QueryTable(query);
            // Receipt entry types get the applied-receipt message and all other types get the item
            // message, both in the request's language.
            queryDescriptor.BuildAndThrowDataConstraintViolation(
                table,
                row => ((LedgerEntryType)row["ledger_entry_type_KEY"]).IsReceipt() ? ServerStrings.LedgerEntryWithApplicationsOnFromUpdateCheck_AppliedReceiptError(context.DataService.LanguageProvider.Language) : ServerStrings.LedgerEntryWithApplicationsOnFromUpdateCheck_ItemError(context.DataService.LanguageProvider.Language));
        }
    }
}
