/*
 * Schedules a deferred check that rejects edits to certain ledger entries once applications point
 * to them. From the Ledger_Entry table of a change set it picks modified rows of the listed types,
 * comparing only a chosen set of columns, and collects their keys. It then builds a query that
 * joins ledger entries to Ledger_Entry_Application on the to-entry key and restricts it to those
 * keys. A closure registered with the context runs that query later and reports violators,
 * choosing the message by whether the entry type is a receipt. During a merge, columns that merge
 * security allows are left out of the comparison.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
	/// <summary>
	/// Constraint to prevent ledger entries that have applications from being modified.
	/// </summary>
	[ContainsConstraintSchedulers]
	internal static class LedgerEntryWithApplicationsOnToUpdateCheck
	{
		/// <summary>
		/// Checks that rows of instance <Ledger_Entry> of have not been modified when there are applications present in <Ledger_Entry_Application>.
		/// </summary>
		[SchedulesTestOf("Ledger_Entry")]
		public static void LedgerEntriesAppliedToMayNotBeModified(CommonRequestContext context, DataSet changes)
		{
			// With no change set there are no rows to inspect, so no test is scheduled.
			if (changes == null)
			{
				return;
			}

			// Only the Ledger_Entry table of the change set is examined; other tables are ignored.
			var ledgerEntryTable = changes.Tables["Ledger_Entry"];

			// Only the presence of the key matters; its value is never read.
			bool mergeInProgress = ledgerEntryTable.ExtendedProperties.ContainsKey("merge_in_progress");

			// Only the columns from GetColumnsToCheckForModification take part, so edits limited
			// to excluded columns such as comments or approval stamps are not meant to count.
			var unwantedModifiedReceiptRows =
				DataSetToolsInPractice.TouchedRows(GetRowsWeCareAbout(ledgerEntryTable), DataRowState.Modified,
				                                   GetColumnsToCheckForModification(mergeInProgress).ToArray());

			// Nothing relevant changed, so no query is built and no test is scheduled.
			if (!unwantedModifiedReceiptRows.Any())
			{
				return;
			}

			// Keys come from current row values, and this lazy selection is evaluated when the key
			// table is built below.
			var interestingRowKeys = unwantedModifiedReceiptRows.Select(x => (int)x["ledger_entry_KEY"]);

			// Query construction
			var filteredQuery = Entities.LedgerEntry
			                            .Join(Entities.LedgerEntryApplication.Rename(Fields.ToLedgerEntryKey, Fields.LedgerEntryKey).DropAllBut(Fields.LedgerEntryKey), Fields.LedgerEntryKey)
			                            .DropAllBut(Fields.LedgerEntryKey, Fields.LedgerEntryTypeKey);

			// The describer maps each violating row back to the Ledger_Entry entity through its
			// key for reporting.
			var describer =
				new ConstraintViolationQueryDescriptor(filteredQuery, new EntityRelationship(Fields.LedgerEntryKey, LedgerEntryEntity.Instance));

			// The join keeps only entries that are the to-side of some application, and the key
			// filter limits the check to entries touched in this request.
			var unfilteredQuery = filteredQuery
				.Restrict(Fields.LedgerEntryKey.In(new Expression(DataSetToolsInPractice.ToDataTable(interestingRowKeys))));

			// Find the violations ad hoc; we don't need to prepare / define a SP for this.
			// This allows for much more flexibility.
			context.AddIntegrityConstraintTest(() =>
				{
					// This runs when the context executes its integrity tests, not when the
					// scheduling method returns.
					var violators = context.DataService.QueryTable(unfilteredQuery);
					// Receipt types get the applied-receipt message; every other type, such as
					// Service or Credit, gets the item message.
					describer.BuildAndThrowDataConstraintViolation(violators,
					                                               row => ((LedgerEntryType)row["ledger_entry_type_KEY"]).IsReceipt()
						                                                      ? ServerStrings.LedgerEntryWithApplicationsOnFromUpdateCheck_AppliedReceiptError(context.DataService.LanguageProvider.Language)
						                                                      : ServerStrings.LedgerEntryWithApplicationsOnFromUpdateCheck_ItemError(context.DataService.LanguageProvider.Language));
				});
		}

		private static IEnumerable<DataRow> GetRowsWeCareAbout(DataTable table)
		{
			// ModifiedCurrent skips added and deleted rows and reads the type at its current
			// version, so a row changed into a listed type is included.
			return table.Select("", "", DataViewRowState.ModifiedCurrent)
			            .Select(x => new { x, type = ((LedgerEntryType)x["ledger_entry_type_KEY"]) })
			            .Where(b => b.type == LedgerEntryType.CompanyFunded
			                        || b.type == LedgerEntryType.DebtWriteoff
			                        || b.type == LedgerEntryType.GuarantorReceipted
			                        || b.type == LedgerEntryType.InsuranceReceipted
			                        || b.type == LedgerEntryType.OutOfPocket
			                        || b.type == LedgerEntryType.OutsideProviderReceipted
			                        || b.type == LedgerEntryType.PatientReceipted
			                        || b.type == LedgerEntryType.ClaimReceipted
			                        || b.type == LedgerEntryType.Credit
			                        || b.type == LedgerEntryType.Service
			                        || b.type == LedgerEntryType.SettlementReceipted)
			            .Select(b => b.x);
		}

		private static IEnumerable<string> GetColumnsToCheckForModification(bool mergeInProgress)
		{
			// Starts from every persisted column and removes the comment, posting, approval and
			// update-audit columns. With mergeInProgress false, a row whose only change is to
			// comments has no checked column changed.
			return LedgerEntryEntity.Instance
			                        .ColumnDescriptors
			                        .Where(x => x.Persisted
			                                    && x.ColumnName != "comments"
			                                    && x.ColumnName != "internal_comments"
			                                    && x.ColumnName != "posted__staff_KEY"
			                                    && x.ColumnName != "posted_date"
			                                    && x.ColumnName != "approved__staff_KEY"
			                                    && x.ColumnName != "approved_date"
			                                    && x.ColumnName != "update__staff_KEY"
			                                    && x.ColumnName != "row_version"
			                                    && x.ColumnName != "update_date_utc"
			                                    && x.ColumnName != "digita_proforma__ledger_entry_KEY"
			                                    && (!mergeInProgress || !MergeSecurity.IsAllowedMergeColumn("Ledger_Entry", x.ColumnName)))
			                        .Select(x => x.ColumnName);
		}
	}
}
