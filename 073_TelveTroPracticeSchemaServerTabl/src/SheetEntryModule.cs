using System;
using System.Collections.ObjectModel;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules {

  /// <summary>
  /// Server rules for sheet entries: security checks, approval and posting validation, and the
  /// defaults and approval stamps applied before saving.
  /// </summary>
  internal class SheetEntryModule : ServerTableModuleBase {
	  private SheetEntrySecurity _sheetEntrySecurity;

    public SheetEntryModule(DataSet data, ServerTableModuleContext context)
      : base(new PracticeSchema.TableModules.SheetEntry(data, context.DataService), context) {}


		public SheetEntrySecurity Security {
			get {
				if (_sheetEntrySecurity == null) {
					_sheetEntrySecurity = new SheetEntrySecurity(Context);
				}
				return _sheetEntrySecurity;
			}
		}

		/// <summary>
		/// Delegates to the lazily created SheetEntrySecurity for this context.
		/// </summary>
		public override bool SecurityValidation(DataRow row) {
			return Security.ValidateSecurity(row, Context);
		}

		public override bool ValidateDataRow(DataRow row) {

			base.ValidateDataRow(row);

			// PSchema-16271 postedUpdate__staff_key is always populated by the client,
			// the server needs to determine if the entry should be posted, or unposted.
			// in the close period/posting process, else branch
			// the client sets crucial sheet entry information
			// but it is not posted, add the not-approved error
			if (row.HasVersion(DataRowVersion.Current) &&
					!row.IsNull("posted__staff_KEY") && row.IsNull("approved__staff_KEY")) {
				row.RowError =
					ServerStrings.SheetEntryModule_NotApprovedPostError(DataService.LanguageProvider.Language);
				// Returns at once, so the approval-modification and approved-by/posted-by checks
				// are not run on this row.
				return true;
			}

			bool requireSheetApproval = Context.FirmSettings.RequireSheetApproval;

			// PSchema-26756: Don't allow changes to a sheet entry if approved and not a type that has different restrictions
			if (requireSheetApproval) {
				ValidateApprovedSheetIsNotModified(row);
			}


			// PSchema-43346: Do not allow deleted or unapproved entries to have Approved_By or Posted_By. 
			// (This applies whether or not approval is required)
			if (row.RowState != DataRowState.Deleted) {
				// Deleted rows have no current values to check, so they are skipped here.
				var u_sheetEntryTableModule = (PracticeSchema.TableModules.SheetEntry)TableModule;
				u_sheetEntryTableModule.ValidateApprovedBy(row, requireSheetApproval);
				u_sheetEntryTableModule.ValidatePostedBy(row, requireSheetApproval);
			}


			// Reports whether any error was set, including column errors from the base validation.
			return row.HasErrors;
		}

	  public override void ClarifyErrorMessages(DataRow row) {
			var culture = DataService.LanguageProvider.Language;
		  if (String.IsNullOrEmpty(row.RowError)) {
			  var construedErrors = row.Table.GetExtendedRowErrors();
			 
			  // PSchema-17791 for tasks
				var projectColumnError = construedErrors[row.GetColumnError("project_KEY")];
				var taskColumnError = construedErrors[row.GetColumnError("task_KEY")];
				if (	(projectColumnError != null && projectColumnError.Reference == "InvalidKeyError") ||
							(taskColumnError != null && taskColumnError.Reference == "InvalidKeyError")) {
			    // Replaces the generic invalid-key message only when the row has no row-level
			    // error yet.
			    row.RowError = ServerStrings.SheetEntryModule_TaskDoesNotBelongToProjectError(culture).Format("<ProjectTask>", "<Project>");
			  }
		  }
			base.ClarifyErrorMessages(row);
	  }


		/// <summary>
		/// When approval is required, rejects deleting an approved entry, and rejects changing it
		/// outside the approval, posting, row_version and merge-permitted columns. Expense,
		/// UnitAdjustment, Tax and AdvanceBilling rows are exempt, judged by their original type.
		/// </summary>
		private void ValidateApprovedSheetIsNotModified(DataRow row) {

			// If deleted or modified entry
			if (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Modified) {

				// If was approved or being approved
				bool wasApproved = row.GetLeastRecentValue<Int32?>("approved__staff_KEY") != null;
				bool isApproved/*ing*/ = row.GetMostRecentValue<Int32?>("approved__staff_KEY") != null;
				// The original type is used so a row cannot escape the check by changing its own
				// type.
				var oldEntryType = row.GetLeastRecentValue<Enumerations.SheetEntryType>("sheet_entry_type_KEY");

				// PSchema-39788 Skip validation if not approved and not previously approved or it is an expense, unit adjustment, or tax entry.
				// Unit adjustments may modify our Approved_By since they are approved by default upon creation.
				if ((wasApproved || isApproved/*ing*/) && oldEntryType != Enumerations.SheetEntryType.Expense 
						 && oldEntryType != Enumerations.SheetEntryType.UnitAdjustment
						 && oldEntryType != Enumerations.SheetEntryType.Tax
						 && oldEntryType != Enumerations.SheetEntryType.AdvanceBilling) {

					// PSchema-21968 If deleted or modified entry
					if (row.RowState == DataRowState.Deleted) {
						row.RowError = ServerStrings.SheetEntryModule_ModifyApprovedEntryError(DataService.LanguageProvider.Language);
					}
					else if (isApproved/*ing*/) {

						// Bypass this testing if we are approving and unapproving at the same time.
						// This case will happen when a sheet entry gets the future bill moved to
						// the current bill and we are unapproving the future bill and approving the 
						// current bill
						if (PracticeSchema.TableModules.SheetEntry.IsUnapprovingAndApprovingInSameUpdate(DataService, row)) {
							// A bill moved from future to current unapproves and reapproves within
							// one update, so the column check does not apply.
							return;
						}

					// PSchema-21968 if approval is required then only allow changes to approval data (will also be caught later by UIUpdate because this module executes before that)
						foreach (DataColumn column in row.Table.Columns) {
							if (!(row[column.ColumnName, DataRowVersion.Original].Equals(row[column, DataRowVersion.Current])) &&
									(column.ColumnName != "approved_date") &&
									(column.ColumnName != "approved__staff_KEY") &&
									(column.ColumnName != "posted__staff_KEY") &&
									(column.ColumnName != "posted_date") &&
									(column.ColumnName != "row_version") &&
									 !MergeSecurity.HasMergeRights(column))

							// PSchema-33747 report improvements
							// we want to be able to always update the 'posted' columns [posted_date, posted_amount, posted_rate]
							// just like system-criteria fields [approved_date, approved_by, posted_by]
							{
								row.RowError = ServerStrings.SheetEntryModule_ModifyApprovedEntryError(DataService.LanguageProvider.Language);
								return;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// True only for a modified row whose persisted columns are unchanged except row_version
		/// and update__staff_KEY, meaning the update would carry no real data.
		/// </summary>
		private static bool ShouldSkipDatabaseUpdate(DataRow row) {
			// only if the row has been modified
			if(row.RowState == DataRowState.Modified ) {
				var sheetEntryEntity = SheetEntryEntity.Instance;
				ReadOnlyCollection<DataColumnDescriptor> columnDescriptors = sheetEntryEntity.ColumnDescriptors;
				foreach (var columnDescriptor in columnDescriptors) {
					var columnName = columnDescriptor.ColumnName;
					// False if any persisted columns != 'row_version', 'update__staff_KEY' are modified
					if (columnDescriptor.Persisted && 
					    columnName != "row_version" &&
					    columnName != "update__staff_KEY" &&
					    row.IsModified(columnName)) {
						return false;
					}
				}
				return true;
			}
			return false;
		}


		/// <summary>
		/// The order matters: amounts are recalculated first, then approval and post stamps are
		/// set, then zero defaults are filled, then approval is set or cleared, and a row that ends
		/// up with no real changes has them rejected last.
		/// </summary>
		public void PerformPreUpdateModifications() {
			DataRow[] modifiedRows = Table.Select(null, null, DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
			var remoteImport = Table.Columns.Contains("import_in_progress");
			var mergeInProgress = Table.ExtendedProperties.ContainsKey("merge_in_progress");
			PracticeSchema.TableModules.SheetEntry tableModule = (PracticeSchema.TableModules.SheetEntry)TableModule;
			DateTime today = DateTime.Today;
			foreach (DataRow modifiedRow in modifiedRows) {
				// Rows from a remote import keep their supplied rates and amounts. During a merge
				// only the amount is recalculated and the default rate is not refilled.
				if (!remoteImport && CanRecalculateSheetEntry(modifiedRow)) {
					if (!mergeInProgress) {
						tableModule.FillDefaultRateAndCalculateAmount(modifiedRow, true);
					} else {
						tableModule.CalculateAmount(modifiedRow);
					}
				}
				if (!modifiedRow.HasErrors) {
					// BEGIN PSchema-17598 : do not cross-check null dates and staff
					// this previously, and incorrectly, assumed that the staff and date were always specified together
					if (modifiedRow.IsNotNullButWasNull("approved__staff_KEY")) {
						modifiedRow["approved_date"] = today;
					}
					if (modifiedRow.IsNotNullButWasNull("posted__staff_KEY")) {
						modifiedRow["posted_date"] = today;
					}
				}

				var entryType = modifiedRow.Field<Enumerations.SheetEntryType>("sheet_entry_type_KEY");
				if (!mergeInProgress) {
					
					// PSchema-18065 : set zero values
					if (entryType == Enumerations.SheetEntryType.UnitAdjustment ||
						entryType == Enumerations.SheetEntryType.Expense) {
						if (modifiedRow["units"].Equals(DBNull.Value)) {
							modifiedRow["units"] = 0m;
						}
						if (modifiedRow["amount"].Equals(DBNull.Value)) {
							modifiedRow["amount"] = 0m;
						}
						if (modifiedRow["unit_price"].Equals(DBNull.Value)) {
							modifiedRow["unit_price"] = 0m; //need rate for validation
						}
						if (modifiedRow["unit_cost"].Equals(DBNull.Value)) {
							modifiedRow["unit_cost"] = 0m; //need rate for validation
						}
					}
				}
				
				// True when the firm does not require approval, or when the entry is a unit
				// adjustment; such rows are approved and posted automatically once complete.
				bool requireSheetApproval = !Context.FirmSettings.RequireSheetApproval /* if require sheet approval false, override of approval enabled later */ 
				                            || entryType == Enumerations.SheetEntryType.UnitAdjustment;

				if (entryType != Enumerations.SheetEntryType.ReimbursableExpense 
				    && requireSheetApproval) {
					// PSchema-18369 : perform approval validations on the server
					if (tableModule.IsComplete(modifiedRow, Context.FirmSettings)) {
						// set the uninitialized values
						if (modifiedRow.RowState == DataRowState.Added ||          // must set on added rows as there are no "original" values
								modifiedRow["approved__staff_KEY",DataRowVersion.Original].Equals(DBNull.Value)) { // they may be explicitly null or added only to the current version
							// New or about to be approved, set to current user.
							modifiedRow["approved__staff_KEY"] = DataService.Authorization.StaffKey;
							modifiedRow["approved_date"] = today;
						}
						if (modifiedRow.RowState == DataRowState.Added ||           // must set on added rows as there are no "original" values
								modifiedRow["posted__staff_KEY",DataRowVersion.Original].Equals(DBNull.Value)) { // they may be explicitly null or added only to the current version
							// New or about to be posted, set to current user.
							modifiedRow["posted__staff_KEY"] = DataService.Authorization.StaffKey;
							modifiedRow["posted_date"] = today;
						}
					}
					else {
						// undo any uninitialized values
					modifiedRow["approved__staff_KEY"] = System.DBNull.Value;
					modifiedRow["approved_date"] = System.DBNull.Value;
					modifiedRow["posted__staff_KEY"] = System.DBNull.Value;
					modifiedRow["posted_date"] = System.DBNull.Value;
					}
				}

				// PSchema-43702 do not update when no changes are present.
				if (ShouldSkipDatabaseUpdate(modifiedRow)) {
					// Setting the fields above can leave nothing real to save, and rejecting
					// restores the original values so the row is not written.
					modifiedRow.RejectChanges();			
				}
			}
		}

		private bool CanRecalculateSheetEntry(DataRow row) {
			// The most recent value is the current type on a modified row, and the original value
			// on a deleted one.
			Enumerations.SheetEntryType originalSheetEntryType = row.GetMostRecentValue<Enumerations.SheetEntryType>("sheet_entry_type_KEY");

			return row.RowState == DataRowState.Added ||
						 originalSheetEntryType == Enumerations.SheetEntryType.UnitAdjustment ||
						 originalSheetEntryType == Enumerations.SheetEntryType.Expense ||
						 row.IsNull("approved__staff_KEY") ||
						 PracticeSchema.TableModules.SheetEntry.IsUnapprovingAndApprovingInSameUpdate(DataService, row) ||
						 !Context.FirmSettings.RequireSheetApproval;
		}
	}
}
