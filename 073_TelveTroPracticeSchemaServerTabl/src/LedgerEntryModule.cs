/*
 * Server-side validation for ledger entry rows, covering invoices and the receipt-type entries
 * held in the same table. ValidateDataRow applies its rules in order: approved receipts may not be
 * edited, deleted rows stop after that check, new invoice rows are refused, and approving or
 * posting requires an accepted submittal status. SecurityValidation routes each row by entry type
 * to InvoiceSecurity or ReceiptEntrySecurity, both created lazily and kept for the module's
 * lifetime.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataAccess;
using TelveTro.Common.DataAccess.Server;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	internal class LedgerEntryModule : ServerTableModuleBase
	{
		private ReceiptEntrySecurity _receiptEntrySecurity;
		private InvoiceSecurity _invoiceSecurity;

		public LedgerEntryModule(DataSet data, ServerTableModuleContext context)
			: base(new LedgerEntry(data, context.DataService, context.FirmSettings), context)
		{
		}

		public ReceiptEntrySecurity ReceiptSecurity
		{
			get
			{
				if (_receiptEntrySecurity == null)
				{
					_receiptEntrySecurity = new ReceiptEntrySecurity(DataService, Context.FirmSettings);
				}
				return _receiptEntrySecurity;
			}
		}

		public InvoiceSecurity InvoiceSecurity
		{
			get
			{
				if (_invoiceSecurity == null)
				{
					_invoiceSecurity = new InvoiceSecurity(DataService);
				}
				return _invoiceSecurity;
			}
		}

		public override void ClarifyErrorMessages(DataRow row)
		{
			base.ClarifyErrorMessages(row);

			// Only deleted charge entries get this message, and it replaces any row error the base
			// call produced.
			if (row.RowState == DataRowState.Deleted)
			{
				var type = row.GetMostRecentValue<LedgerEntryType>(LedgerEntryEntity.LedgerEntryTypeKey);
				if (type == LedgerEntryType.Charge)
				{
					row.RowError = ServerStrings.LedgerEntryModule_DeleteServiceChargesWithHistoricalDataError(Context.DataService.LanguageProvider.Language).Format("<ServiceCharges>");
				}
			}
		}

		public override bool ValidateDataRow(DataRow row)
		{
			// The base result is discarded, but its errors still count through HasErrors at each
			// return.
			base.ValidateDataRow(row);

			ValidateModifiedFieldsWhenApproved(row);

			//Don't need any of the below when it's a delete.
			if (row.RowState == DataRowState.Deleted)
			{
				return !row.HasErrors;
			}

			var type = (LedgerEntryType)row[LedgerEntryEntity.LedgerEntryTypeKey];

			// Invoice rows cannot be inserted through this module: the error is set and validation
			// stops.
			if (row.RowState == DataRowState.Added && type == LedgerEntryType.Invoice)
			{
				row.RowError = ServerStrings.LedgerEntryModule_InsertingInvoiceError(Context.DataService.LanguageProvider.Language);
				return !row.HasErrors;
			}
			
			object submittedStatusKey = row[LedgerEntryEntity.SubmittalStatusKey];
			bool approved = IntegerFieldWasSet(row, LedgerEntryEntity.ApprovedStaffKey);
			bool posted = IntegerFieldWasSet(row, LedgerEntryEntity.PostedStaffKey);

			// With no submittal status the approve/post rule is skipped. When both fields are
			// newly set, the posting message is chosen.
			if (submittedStatusKey != DBNull.Value)
			{
				if ((int)submittedStatusKey != (int)SubmittalStatus.Accepted && (posted || approved))
				{
					string message;
					var postedLedgerEntryType = (LedgerEntryType)row[LedgerEntryEntity.LedgerEntryTypeKey];
					var culture = DataService.LanguageProvider.Language;
					if (posted)
					{
						message = ServerStrings.LedgerEntryModule_PostError(culture).Format(EnumerationExtensions.GetDescription(culture, postedLedgerEntryType));
					}
					else
					{
						message = ServerStrings.LedgerEntryModule_ApproveError(culture).Format(EnumerationExtensions.GetDescription(culture, postedLedgerEntryType));
					}

					row.RowError = message;
				}
			}

			return !row.HasErrors;
		}

		public override bool SecurityValidation(DataRow row)
		{
			// GetMostRecentValue lets deleted rows be routed too. Types not listed below pass
			// without any security check.
			var type = (LedgerEntryType)row.GetMostRecentValue(LedgerEntryEntity.LedgerEntryTypeKey);

			switch (type)
			{
				case LedgerEntryType.Invoice:
				{
					// The invoice date rules use entry_date as the invoice date column here.
					return InvoiceSecurity.ValidateSecurity(row, Context, "entry_date", "digita_tax_point_date_override");
				}
				case LedgerEntryType.AdvanceAllocation:
				case LedgerEntryType.AdvanceApplication:
				case LedgerEntryType.CreditMemo:
				case LedgerEntryType.DebitMemo:
				case LedgerEntryType.ExpenseReimbursement:
				case LedgerEntryType.ServiceChargeApply:
				case LedgerEntryType.ServiceChargeRemove:
				case LedgerEntryType.TimeReimbursement:
				case LedgerEntryType.WriteOff:
				case LedgerEntryType.Payment:
				case LedgerEntryType.CreditNoteApplication:
				{
					return ReceiptSecurity.ValidateSecurity(row, Context);
				}
			}

			return true;
		}

		/// <summary>
		/// True only when the field goes from unset to a positive value. Original DBNull with
		/// Current 12 gives true; Original 5 with Current 7 gives false. Rows with no Original
		/// version count as originally 0.
		/// </summary>
		private static bool IntegerFieldWasSet(DataRow row, string fieldName)
		{
			var originalField = 0;
			var currentField = 0;
			
			if (row.HasVersion(DataRowVersion.Original))
			{
				var originalValue = row[fieldName, DataRowVersion.Original];
				if (originalValue != DBNull.Value)
				{
					originalField = (int) originalValue;
				}
			}

			var currentValue = row[fieldName, DataRowVersion.Current];
			if (currentValue != DBNull.Value)
			{
				currentField = (int) currentValue;
			}

			return originalField == 0 && currentField > 0;
		}

		private void ValidateModifiedFieldsWhenApproved(DataRow row)
		{
			if (row.RowState == DataRowState.Modified)
			{
				var type = (LedgerEntryType)row[LedgerEntryEntity.LedgerEntryTypeKey];
				// Applies only to modified non-invoice rows when the firm requires receipt
				// approval and the row's approved staff key is set.
				if (type != LedgerEntryType.Invoice && Context.FirmSettings.RequireReceiptApproval)
				{
					var isApproved = !row.IsNull(LedgerEntryEntity.ApprovedStaffKey);
					if (isApproved)
					{
						// we're interested in only those that have been modified, so we can still allow other modifications to happen.
						foreach (DataColumn column in row.Table.Columns)
						{
							// Approval and posting fields, row_version and columns with merge
							// rights stay editable, so an approved receipt can still be posted.
							// Every other changed column gets its own error.
							if (column.ColumnName != LedgerEntryEntity.ApprovedDate &&
								column.ColumnName != LedgerEntryEntity.PostedDate &&
								column.ColumnName != LedgerEntryEntity.ApprovedStaffKey &&
								column.ColumnName != LedgerEntryEntity.PostedStaffKey &&
								column.ColumnName != "row_version" &&
								!MergeSecurity.HasMergeRights(column) &&
								row.IsModified(column.ColumnName))
							{
								row.SetColumnError(column, ServerStrings.LedgerEntryModule_ModifyApprovedValueError(DataService.LanguageProvider.Language));
							}
						}
					}
				}
			}
		}
	}
}
