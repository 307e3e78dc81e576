/*
 * Decides whether the current user may change an invoice row, column by column, based on billing
 * privileges. GetColumnRights maps each column name to one of several lazily built ColumnRights
 * sets. ValidateSecurity drives the check: it applies the prior-period and VAT-period date rules
 * first, then tests every changed column against those rights, and records each failure as a
 * column error. BypassApprovalSecurity is shared state: while it is true, the approval and post
 * rights collapse to the base billing rights, and ValidateSecurity sets it temporarily for preview
 * tables. HasViewTableAccess and HasChangeTableAccess answer table-level questions, and only for
 * the Invoice and Ledger_Entry tables.
 */
using System;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Security;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	internal class InvoiceSecurity
	{
		#region Fields

		private readonly IDataService _dataService;
		/// <summary>
		/// Each rights field stays null until its property is first read, is then built once from
		/// the user's privileges, and is reused for the life of this object.
		/// </summary>
		private ColumnRights _baseColumnRights;
		private ColumnRights _approvalColumnRights;
		private ColumnRights _postColumnRights;
		private ColumnRights _invoiceColumnRights;
		private ColumnRights _digitaTaxPointDateOverrideRights;
		private bool _bypassApprovalSecurity;

		#endregion

		#region Constructors

		public InvoiceSecurity(IDataService dataService)
		{
			_dataService = dataService;
		}

		#endregion

		#region Properties

		/// <summary>
		/// When true, ApprovalColumnRights and PostColumnRights return BaseColumnRights instead of
		/// building rights from their own privilege pairs.
		/// </summary>
		public bool BypassApprovalSecurity
		{
			get { return _bypassApprovalSecurity; }
			set { _bypassApprovalSecurity = value; }
		}

		public ColumnRights BaseColumnRights
		{
			get
			{
				if (_baseColumnRights == null)
				{
					_baseColumnRights = new ColumnRights(
						Privileges.CSP_Actions_Billing,
						Privileges.CSP_Actions_Billing_Bill,
						_dataService.Authorization.Privileges);
				}
				return _baseColumnRights;
			}
		}

		public ColumnRights ApprovalColumnRights
		{
			get
			{
				//** If we should bypass approval security, just return the base column rights.
				if (_bypassApprovalSecurity)
				{
					// Returned without being stored, so the cached approval rights are untouched
					// and come back once the flag is cleared.
					return BaseColumnRights;
				}

				if (_approvalColumnRights == null)
				{
					_approvalColumnRights = new ColumnRights(
						Privileges.CSP_Actions_Billing,
						Privileges.CSP_Data_Billing_ApprovPost_Approve,
						_dataService.Authorization.Privileges);
				}
				return _approvalColumnRights;
			}
		}

		public ColumnRights PostColumnRights
		{
			get
			{
				//** If we should bypass approval security, just return the base column rights.
				if (_bypassApprovalSecurity)
				{
					return BaseColumnRights;
				}
				if (_postColumnRights == null)
				{
					_postColumnRights = new ColumnRights(
						Privileges.CSP_Actions_Billing,
						Privileges.CSP_Data_Billing_ApprovPost_Post,
						_dataService.Authorization.Privileges);
				}
				return _postColumnRights;
			}
		}

		public ColumnRights InvoiceColumnRights
		{
			get
			{
				if (_invoiceColumnRights == null)
				{
					_invoiceColumnRights = new ColumnRights(
						Privileges.CSP_Actions_Billing,
						Privileges.CSP_Data_Billing_Invoice,
						_dataService.Authorization.Privileges);
				}
				return _invoiceColumnRights;
			}
		}

		public ColumnRights DigitaTaxPointDateOverrideColumnRights
		{
			get
			{
				if (_digitaTaxPointDateOverrideRights == null)
				{
					_digitaTaxPointDateOverrideRights = new ColumnRights(
						Privileges.CSP_Actions_Billing,
						Privileges.CSP_Data_Billing_TaxPointOv,
						this._dataService.Authorization.Privileges);
				}
				return _digitaTaxPointDateOverrideRights;
			}
		}

		#endregion

		#region Methods

		public virtual bool ValidateSecurity(DataRow row, ServerTableModuleContext context, string invoiceDateColumn, string digitaTaxPointOverrideDateColumn)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}
			if (row.Table == null)
			{
				throw new ArgumentException(@"The row table cannot be null.", @"row");
			}

			// The caller's flag is saved here and restored in finally, so the preview override
			// never outlives this call, even if validation throws.
			var bypassApprovalSecurity = BypassApprovalSecurity;
			try
			{
				//** We don't need to check validation rules when previewing an invoice.
				if (row.Table.ExtendedProperties.ContainsKey("previewing_invoice"))
				{
					BypassApprovalSecurity = true;
				}
				else
				{
					ValidateInvoiceDate(row, context, invoiceDateColumn, digitaTaxPointOverrideDateColumn);
				}

				// Runs after the date check, so column errors add to any date error already set on
				// the same row.
				ValidateColumnSecurity(row);
			}
			finally
			{
				BypassApprovalSecurity = bypassApprovalSecurity;
			}


			// HasErrors also reflects errors set on the row before this call, so a row that
			// arrived with errors fails here too.
			if (row.HasErrors)
			{
				return false;
			}
			return true;
		}

		public virtual bool HasViewTableAccess(DataTable dataTable)
		{
			return HasAccess(dataTable, Privileges.CSP_Actions_Billing);
		}

		public virtual bool HasChangeTableAccess(DataTable dataTable)
		{
			return HasAccess(dataTable, Privileges.CSP_Actions_Billing_Bill);
		}

		/// <summary>
		/// Approval and posting columns need their own privileges, and the tax point override
		/// column needs its own. The other listed columns, plus the six invoiced-amount columns
		/// named by InvoiceEntity, use the base billing rights. Any unlisted column gets
		/// ColumnRights.None.
		/// </summary>
		public virtual ColumnRights GetColumnRights(string columnName)
		{
			switch (columnName)
			{
				case "invoice_KEY":
				case "client_KEY":
				case "ledger_entry_subtype_KEY":
				case "invoice_number":
				case "reference":
				case "invoice_date":
				case "due_date":
				case "comments":
				case "row_version":
				case "ledger_entry__row_version":
				case "report_definition_KEY":
				case "update_date_utc":
				case "time_amount_billed":
				case "time_amount_adjusted":
				case "expense_amount_billed":
				case "expense_amount_adjusted":
				case "progress_amount_billed":
				case "surcharge":
				case "discount":
				case "sales_tax":
				case "service_tax":
				case "amount":
				case "invoice_format":
				case "invoice_format_compressed":
				case "invoice_format_storage_style_KEY":
				case "printed":	
				case "billed_date":
				case "billed__staff_KEY":
					return BaseColumnRights;
				case "approved_date":
				case "approved__staff_KEY":
					return ApprovalColumnRights;
				case "posted_date":
				case "posted__staff_KEY":
					return PostColumnRights;
				case "digita_tax_point_date_override":
					return DigitaTaxPointDateOverrideColumnRights;
				default:
					if (columnName == InvoiceEntity.PositiveInvoiced ||
					columnName == InvoiceEntity.NegativeInvoiced ||
					columnName == InvoiceEntity.PositiveNonprogressInvoiced ||
					columnName == InvoiceEntity.NegativeNonprogressInvoiced ||
					columnName == InvoiceEntity.PositiveProgressInvoiced ||
					columnName == InvoiceEntity.NegativeProgressInvoiced)
					{
						return BaseColumnRights;
					}
					else
					{
						return ColumnRights.None;
					}
			}
		}

		private bool HasAccess(DataTable dataTable, Privilege role)
		{
			// Names are compared exactly, including case. Any other table is refused before
			// privileges are consulted.
			if (!dataTable.TableName.Equals("Invoice") && !dataTable.TableName.Equals("Ledger_Entry"))
			{
				return false;
			}

			return _dataService.Authorization.Privileges.HasRole(role);
		}

		private void ValidateColumnSecurity(DataRow row)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}
			if (row.Table == null)
			{
				throw new ArgumentException(@"The row table cannot be null.", "row");
			}

			//** Get all modified columns and test them against the user's rights. 
			foreach (DataColumn column in row.Table.Columns)
			{
				var isModified = false;
				if (row.RowState == DataRowState.Added)
				{
					isModified = ColumnChanged(row, DataRowVersion.Default, column.ColumnName);
				}
				else if (row.RowState == DataRowState.Modified)
				{
					isModified = ColumnChanged(row, DataRowVersion.Original, column.ColumnName);
				}

				if (isModified)
				{
					// A change to printed skips the column rights check when the user holds the
					// print-invoice privilege; otherwise it is checked like any other column.
					if (column.ColumnName != "printed" || !_dataService.Authorization.Privileges.HasRole(Privileges.CSP_File_PrintInv))
					{
						// Columns whose names contain row_version are never flagged, whatever the
						// rights say.
						if (!column.ColumnName.Contains("row_version") && !GetColumnRights(column.ColumnName).CanChange)
						{
							row.SetColumnError(column.ColumnName, 
								ServerStrings.InvoiceSecurity_EditingColumnNotGranted(_dataService.LanguageProvider.Language).Format(column.ColumnName));
						}
					}
				}
			}
		}

		private void ValidateInvoiceDate(DataRow row, ServerTableModuleContext context, string invoiceDateColumn, string digitaTaxPointOverrideDateColumn)
		{
			// Stays empty unless a date rule fails. It then holds the column that receives the
			// error, and that column also selects which message is used.
			var priorPeriodViolationColumn = string.Empty;

			//** Only perform validation when the row is modified or changed.
			if (row.RowState != DataRowState.Unchanged)
			{
				//** These validation rules should apply even if the user doesn't change any additional data.
				if (!Invoice.ValidateInvoiceDate(context.DataService.Authorization.Privileges, context.FirmSettings, row.GetMostRecentValue(invoiceDateColumn) as DateTime?))
				{
					priorPeriodViolationColumn = invoiceDateColumn;
				}
				else if (BrandManager.BrandId == "DPM" && !context.FirmSettings.RequireBillingApproval && !Invoice.ValidateInvoiceDateAgainstVatPeriod(context.DataService, row.GetMostRecentValue(invoiceDateColumn) as DateTime?, row.GetMostRecentValue(digitaTaxPointOverrideDateColumn) as DateTime?))
				{
					// The VAT-period rule is tried only when the prior-period rule passes, the
					// brand is DPM and the firm does not require billing approval. A failure flags
					// the tax point override column rather than the invoice date.
					priorPeriodViolationColumn = digitaTaxPointOverrideDateColumn;
				}

				if (!string.IsNullOrEmpty(priorPeriodViolationColumn))
				{
					var validate = false;

					// The error is raised only if some column other than printed and the two row
					// version columns changed. Changing only the printed flag on an invoice in a
					// closed period therefore still succeeds.
					foreach (DataColumn column in row.Table.Columns)
					{
						if (column.ColumnName != "printed" && column.ColumnName != "row_version" && column.ColumnName != "ledger_entry__row_version" && row.IsModified(column.ColumnName))
						{
							validate = true;
							break;
						}
					}

					if (validate)
					{
						row.SetColumnError(priorPeriodViolationColumn, (priorPeriodViolationColumn == invoiceDateColumn) ? 
							Invoice.GetBillingPriorPeriodSecurityError(_dataService.LanguageProvider.Language) : 
							Invoice.GetBillingInClosedVatPeriodError(_dataService.LanguageProvider.Language));
					}
				}
			}
		}

		/// <summary>
		/// Equals on arrays compares references, so the compressed invoice format is compared byte
		/// by byte when both values are byte arrays. If either side is not an array, for example
		/// DBNull, the comparison falls through to Equals.
		/// </summary>
		private static bool ColumnChanged(DataRow row, DataRowVersion version, string columnName)
		{
			var current = row[columnName];
			var original = row[columnName, version];

			if (columnName == "invoice_format_compressed")
			{
				var currentBytes = current as byte[];
				var originalBytes = original as byte[];

				if (currentBytes != null && originalBytes != null)
				{
					return !ReportImage.ByteArraysAreEqual(currentBytes, originalBytes);
				}
			}

			return !(current.Equals(original));
		}

		#endregion
	}
}
