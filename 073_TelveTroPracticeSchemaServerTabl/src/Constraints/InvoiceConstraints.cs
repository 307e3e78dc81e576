/*
 * Registers deferred integrity checks for changes to invoices, invoice offices, billing decisions,
 * sheet entries and report definitions. Each public method gets the request context and the
 * changed DataSet, which may be null. It builds a query for rows that break one rule, usually
 * narrows that query to the proposed changes, and queues a test with
 * context.AddIntegrityConstraintTest. The queued test later runs the query and passes the result
 * table and a localized message to the descriptor. InvoiceOfficeSecurity sets RowError on rows
 * directly instead of queuing a test. InvoiceCanBeChanged gathers ledger entry keys per missing
 * privilege, and its private Check helpers test office rights per key against one shared result
 * table.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Linq;

  using TelveTro.Common;
  using TelveTro.Common.DataAccess.Server;
  using TelveTro.Common.DataService;
  using TelveTro.Common.Security;
  using TelveTro.PracticeSchema.Enumerations;
  using TelveTro.PracticeSchema.TableModules;

  using Expression=TelveTro.Common.DataService.Expression;

	/// <summary>
	/// Holds only static scheduler methods. The SchedulesTestOf attributes on each method name the
	/// tables whose changes schedule that method.
	/// </summary>
	[ContainsConstraintSchedulers]
	internal class InvoiceConstraints
	{
		/// <summary>
		/// Flags invoices on client activities whose progress billing has both a positive and a
		/// negative bill amount, where relief plus non-progress amounts sum below zero. For
		/// example, non_progress 100 and progress_relief -150 give -50, a violation; relief of -80
		/// gives 20, which passes.
		/// </summary>
		[SchedulesTestOf("Billing_Decision")]
		public static void TooMuchProgressReliefOnInvoice(CommonRequestContext context, DataSet changes)
		{
			// Filled only when changes is null and the history row has a date. It is passed to the
			// last Restrict of the query.
			Expression invoiceQuery = null;

			// Invoice keys from the changed Billing_Decision rows. The set drops repeats when
			// several decisions share one invoice.
			var keys = new HashSet<int>();

			if(changes == null)
			{
				// Reads update_date from the history row for one fixed version value. The as-cast
				// yields null when the scalar is missing or is not a DateTime.
				var lastInvoiceLoad = context.DataService.QueryScalar(new TableReference("Update_Data_Version_History").Restrict(new FieldReference("version") == "3009.0.133").DropAllBut(new FieldReference("update_date"))) as DateTime?;
				
				if(lastInvoiceLoad != null)
				{
					// Limits the check to invoices created on or after that update date.
					invoiceQuery = Fields.LedgerEntryKey.In(Entities.Invoice.Physical().Restrict(new FieldReference("create_date_utc") >= lastInvoiceLoad.Value).DropAllBut(Fields.LedgerEntryKey));
				}
			}
			else
			{
				var billingDecision = changes.Tables["Billing_Decision"];

				foreach(DataRow row in billingDecision.Rows)
				{
					// Each changed billing decision adds the invoice it points at.
					keys.Add((int)DataSetTools.GetMostRecentValue(row, "invoice_KEY"));
				}

				// None of the changed decisions names an invoice, so no test is queued.
				if(keys.Count == 0)
				{
					return;
				}
			}

			// Names of the three per-invoice sums built by SummarizeBy below.
			var progressNew = new FieldReference("progress_new");
			var progressRelief = new FieldReference("progress_relief");
			var nonProgress = new FieldReference("non_progress");

			// Client activities join their sheet entries and billing decisions, and the rows are
			// summed per ledger entry key. Progress billing amounts go into new when the bill
			// amount is positive and into relief when it is negative. Everything else goes into
			// non-progress. Only invoices with both new and relief amounts, and with non-progress
			// plus relief below zero, survive.
			var query = Entities.Activity.Restrict(Fields.ActivityClassKey == ActivityClass.Client).DropAllBut(Fields.ActivityKey)
										 .Join(Entities.SheetEntry.DropAllBut(Fields.ActivityKey, Fields.SheetEntryKey, Fields.SheetEntryTypeKey), Fields.ActivityKey)
										 .Join(Entities.BillingDecision, Fields.SheetEntryKey)
										 .SummarizeBy(
															new[] {Fields.LedgerEntryKey},
															progressNew.DefinedAs(Expression.Sum(Expression.IfThenElse(Fields.SheetEntryTypeKey == SheetEntryType.ProgressBilling & Fields.BillAmount > 0.00m, Fields.Amount, 0.00m))),
															progressRelief.DefinedAs(Expression.Sum(Expression.IfThenElse(Fields.SheetEntryTypeKey == SheetEntryType.ProgressBilling & Fields.BillAmount < 0.00m, Fields.Amount, 0.00m))),
															nonProgress.DefinedAs(Expression.Sum(Expression.IfThenElse(Fields.SheetEntryTypeKey != SheetEntryType.ProgressBilling, Fields.Amount, 0.00m))))
										 .Restrict(progressNew != 0.00m)
										 .Restrict(progressRelief != 0.00m)
										 .Restrict(nonProgress + progressRelief < 0.00m)
										 .Restrict(invoiceQuery);

			// Maps each result's ledger entry key to the Billing_Decision rows through their
			// invoice key.
			var descriptor = new ConstraintViolationQueryDescriptor(query, new EntityRelationship(Fields.LedgerEntryKey, BillingDecisionEntity.Instance, Fields.InvoiceKey));

			context.AddIntegrityConstraintTest(() =>
			{
				Expression findViolations = null;
				// keys is filled before the test runs, so changed invoices narrow the query by
				// key. Otherwise the query stands as built, including any date filter.
				if(keys.Any())
				{
					findViolations = descriptor.ViolationQueryExpression.Restrict(Fields.LedgerEntryKey.In(keys.Select(key => new Expression(key))));
				}
				else
				{
					findViolations = descriptor.ViolationQueryExpression;
				}
				var resultTable = context.DataService.QueryTable(findViolations);
				descriptor.BuildAndThrowDataConstraintViolation(resultTable, ServerStrings.InvoiceConstraints_ProgressReliefAmountError(context.DataService.LanguageProvider.Language));
			});
		}

		/// <summary>
		/// Flags billing decisions on progress billing sheet entries whose adjustment is not zero.
		/// </summary>
		[SchedulesTestOf("Billing_Decision")]
		public static void ProgressBillingMustHaveZeroAdjustment(CommonRequestContext context, DataSet changes)
		{
			var query = Entities.SheetEntry.DropAllBut(Fields.SheetEntryKey, Fields.SheetEntryTypeKey)
								 .Join(Entities.BillingDecision, Fields.SheetEntryKey)
								 .Restrict(Fields.SheetEntryTypeKey == SheetEntryType.ProgressBilling & Fields.Adjustment != 0.00m)
								 .DropAllBut(Fields.SheetEntryKey);

			var descriptor = new ConstraintViolationQueryDescriptor(query, new EntityRelationship(Fields.SheetEntryKey, BillingDecisionEntity.Instance));

			// The change filter is built now, when scheduling, and is captured by the queued test.
			var findViolations = descriptor.GetViolationQueryFilteredByProposedChanges(changes, "ProgressBillingMustHaveZeroAdjustment");

			context.AddIntegrityConstraintTest(() =>
			{
				var resultTable = context.DataService.QueryTable(findViolations);

				// The message is filled with zero formatted as currency through the data service's
				// format provider.
				descriptor.BuildAndThrowDataConstraintViolation(resultTable, StringFormatter.Format(ServerStrings.InvoiceConstraints_ProgressBillingZeroAdjustmentError(context.DataService.LanguageProvider.Language), Formatter.FormatCurrency(decimal.Zero, context.DataService.GetFormatProvider())));
			});
		}

		/// <summary>
		/// Checks office rights on every Invoice_Office row in the changes. Added rows have only a
		/// Current version and deleted rows only an Original one. Modified rows are checked on
		/// both, so moving an invoice needs rights on the old office and the new one.
		/// </summary>
		[SchedulesTestOf("Invoice_Office")]
		public static void InvoiceOfficeSecurity(CommonRequestContext context, DataSet changes)
		{
			if(changes != null)
			{
				var invoiceOffice = changes.Tables["Invoice_Office"];
				if(invoiceOffice != null)
				{
					foreach(DataRow row in invoiceOffice.Rows)
					{
						if(row.HasVersion(DataRowVersion.Original))
						{
							ValidateInvoiceOfficeRowSecurity(context, DataRowVersion.Original, row);
						}

						if(row.HasVersion(DataRowVersion.Current))
						{
							ValidateInvoiceOfficeRowSecurity(context, DataRowVersion.Current, row);
						}
					}
				}
			}
		}

		/// <summary>
		/// On failed rights, writes the edit-denied message into the row's RowError. A second
		/// failure on the same row writes the same text again.
		/// </summary>
		private static void ValidateInvoiceOfficeRowSecurity(CommonRequestContext context, DataRowVersion rowVersion, DataRow row)
		{
			if(!Staff.HasOfficeRights(context.DataService.Authorization, Privileges.CSP_Data_Billing_Bill_MOSS, Privileges.CSP_Data_Billing_Bill_MOSO,
					() => row[InvoiceOfficeEntity.OfficeKey, rowVersion] as int?))
			{
				row.RowError = ServerStrings.ErrorMessage_SecurityNotGranted_Edit(context.DataService.LanguageProvider.Language);
			}
		}

		/// <summary>
		/// Flags invoices whose ledger entry date is earlier than the entry date of any sheet entry
		/// billed on them.
		/// </summary>
		[SchedulesTestOf("Ledger_Entry")]
		[SchedulesTestOf("Invoice")]
		[SchedulesTestOf("Billing_Decision")]
		[SchedulesTestOf("Sheet_Entry")]
		public static void ValidateInvoiceEntryDate(CommonRequestContext context, DataSet changes)
		{
			if(changes != null)
			{
				// Skips the check when any changed table carries the merge_in_progress property
				// and none of its added or modified rows touch a column that MergeSecurity does
				// not grant merge rights for.
				if(changes.Tables.Cast<DataTable>().Any(dataTable => dataTable.ExtendedProperties.ContainsKey("merge_in_progress") && !dataTable.AsEnumerable().TouchedRows(DataRowState.Added | DataRowState.Modified, dataTable.Columns.Cast<DataColumn>().Where(dataColumn => !MergeSecurity.HasMergeRights(dataColumn)).Select(dataColumn => dataColumn.ColumnName).ToArray()).Any()))
				{
					return;
				}
			}
			// The ledger entry date is renamed to InvoiceDate so it stays separate from the sheet
			// entry's EntryDate after the joins.
			var query = Entities.LedgerEntry.DropAllBut(Fields.LedgerEntryKey, Fields.EntryDate)
										 .Rename(Fields.EntryDate, Fields.InvoiceDate)
										 .Join(Entities.BillingDecision.DropAllBut(Fields.LedgerEntryKey, Fields.SheetEntryKey), Fields.LedgerEntryKey)
										 .Join(Entities.SheetEntry.DropAllBut(Fields.SheetEntryKey, Fields.EntryDate), Fields.SheetEntryKey)
										 .Restrict(Fields.InvoiceDate < Fields.EntryDate);

			// One relationship per scheduling table, so the change filter can match results to
			// Ledger_Entry, Invoice, Billing_Decision or Sheet_Entry rows.
			var descriptor = new ConstraintViolationQueryDescriptor(query,
					new EntityRelationship(Fields.LedgerEntryKey, LedgerEntryEntity.Instance),
					new EntityRelationship(Fields.LedgerEntryKey, InvoiceEntity.Instance, Fields.InvoiceKey),
					new EntityRelationship(Fields.LedgerEntryKey, BillingDecisionEntity.Instance, Fields.InvoiceKey),
					new EntityRelationship(Fields.SheetEntryKey, SheetEntryEntity.Instance));

			var findViolations = descriptor.GetViolationQueryFilteredByProposedChanges(changes, "ValidateInvoiceEntryDate");

			// The cast to object makes this a reference null test rather than a call to any ==
			// operator the expression types define.
			if((object)findViolations == null)
			{
				return;
			}

			context.AddIntegrityConstraintTest(() =>
			{
				var resultTable = context.DataService.QueryTable(findViolations);
				descriptor.BuildAndThrowDataConstraintViolation(resultTable, ServerStrings.InvoiceConstraints_EntryDateError(context.DataService.LanguageProvider.Language));
			});
		}

		/// <summary>
		/// Flags billing decisions with non-zero units closed on progress billing or billing
		/// adjustment sheet entries.
		/// </summary>
		[SchedulesTestOf("Billing_Decision")]
		[SchedulesTestOf("Sheet_Entry")]
		public static void ValidateUnitsClosedIsZero(CommonRequestContext context, DataSet changes)
		{
			var dataRows = DataSetToolsInPractice.RowsOfTable(changes, "Sheet_Entry");

			int? sheetEntryKey = null;

			// When exactly one Sheet_Entry row changed, the query is narrowed to that row's key.
			// An added row is taken first; otherwise the single modified row that touched a column
			// is used.
			if(dataRows.Count() == 1)
			{
				sheetEntryKey = dataRows.Where(row => row.RowState == DataRowState.Added).SingleOrDefault()?.Field<int>("sheet_entry_KEY");
				if(sheetEntryKey == null)
				{
					sheetEntryKey = dataRows.TouchedRows(DataRowState.Modified).SingleOrDefault()?.Field<int>("sheet_entry_KEY");
				}
			}

			var query = Entities.BillingDecision.Physical().DropAllBut(Fields.BillingDecisionKey, Fields.SheetEntryKey, Fields.UnitsClosed)
										 .Join(Entities.SheetEntry.Physical().DropAllBut(Fields.SheetEntryKey, Fields.SheetEntryTypeKey), Fields.SheetEntryKey)
										 .Restrict(sheetEntryKey == null ? null : Fields.SheetEntryKey == sheetEntryKey)
										 .Restrict(Fields.UnitsClosed != 0 & Fields.SheetEntryTypeKey.In(SheetEntryType.ProgressBilling, SheetEntryType.BillingAdjustment));

			var descriptor = new ConstraintViolationQueryDescriptor(query, new EntityRelationship(Fields.BillingDecisionKey, BillingDecisionEntity.Instance),
				new EntityRelationship(Fields.SheetEntryKey, SheetEntryEntity.Instance));

			// The delegate form defers building the filter until the test runs. A null delegate
			// means nothing to check, and the delegate itself may still return null.
			var getViolationsQuery =
				descriptor.GetViolationQueryFilteredByProposedChangesDelegate(changes, "ValidateUnitsClosedIsZero");

			if(getViolationsQuery == null)
			{
				return;
			}

			context.AddIntegrityConstraintTest(() =>
			{
				var expression = getViolationsQuery();
				if(expression is null)
					return;

				var resultTable = context.DataService.QueryTable(expression);
				descriptor.BuildAndThrowDataConstraintViolation(resultTable, ServerStrings.InvoiceConstraints_ValidateUnitsCloseIsZeroError(context.DataService.LanguageProvider.Language));
			});
		}

		/// <summary>
		/// Flags invoices whose report definition is not of invoice type or has a parent
		/// definition.
		/// </summary>
		[SchedulesTestOf("Invoice")]
		[SchedulesTestOf("Report_Definition")]
		public static void InvoiceReportDefinitionIsInvoiceLayout(CommonRequestContext context, DataSet changes)
		{
			var invoices = Entities.Invoice.Physical().DropAllBut(Fields.LedgerEntryKey, Fields.ReportDefinitionKey)
											 .Join(Entities.ReportDefinition.Physical().DropAllBut(Fields.ReportDefinitionKey, Fields.ReportTypeKey, Fields.ParentReportDefinitionKey), Fields.ReportDefinitionKey)
											 .Restrict(Fields.ReportTypeKey != ReportType.Invoice | Fields.ParentReportDefinitionKey.IsNotNull());

			var descriptor = new ConstraintViolationQueryDescriptor(invoices,
				new EntityRelationship(Fields.LedgerEntryKey, InvoiceEntity.Instance, Fields.InvoiceKey),
				new EntityRelationship(Fields.ReportDefinitionKey, ReportDefinitionEntity.Instance));

			var findViolations = descriptor.GetViolationQueryFilteredByProposedChangesDelegate(changes, "InvoiceReportDefinitionIsInvoiceLayout");
			if(findViolations == null)
				return;

			context.AddIntegrityConstraintTest(() =>
			{
				var queryResult = findViolations();
				var resultTable = context.DataService.QueryTable(queryResult);
				descriptor.BuildAndThrowDataConstraintViolation(resultTable, ServerStrings.InvoiceConstraints_InvalidReportFormat(context.DataService.LanguageProvider.Language));
			});
		}

		/// <summary>
		/// Checks that the user has office rights to edit, approve or post each changed invoice.
		/// Nothing is checked when there are no changes, when security is off, or when the Invoice
		/// table carries the marker column.
		/// </summary>
		[SchedulesTestOf("Invoice")]
		[SchedulesTestOf("Invoice_Office")]
		public static void InvoiceCanBeChanged(CommonRequestContext context, DataSet changes)
		{
			if(changes == null)
			{
				return;
			}

			var authorization = context.DataService.Authorization;
			if(!authorization.SecurityEnabled)
			{
				return;
			}

			var privileges = authorization.Privileges;
			// Edit rights count as complete only with the MOSO role. Without it, keys are
			// collected and checked per office.
			var hasEditOfficeRights = privileges.HasRole(Privileges.CSP_Data_Billing_Bill_MOSO);

			// True when the firm setting is off. In that case approve and post permissions both
			// count as granted.
			var requireApproval = !((ServerTableModuleContext) context).FirmSettings.RequireBillingApproval;

			var hasApprovePermissions = requireApproval || privileges.HasRole(Privileges.CSP_Data_Billing_ApprovPost_Approve_MOSO);

			var hasPostPermissions = requireApproval || privileges.HasRole(Privileges.CSP_Data_Billing_ApprovPost_Post_MOSO);
			// A user with all three permissions skips key collection, and the empty lists lead to
			// the early return below.
			var hasAllPermissions = hasEditOfficeRights && hasApprovePermissions && hasPostPermissions;

			var officeRowsChanged = new int[0];
			var invoiceRowsChanged = new int[0];
			var invoiceRowsApproved = new int[0];
			var invoiceRowsPosted = new int[0];
			var previousOfficeKeys = new Dictionary<int, int?>();

			if (!hasAllPermissions)
			{
				var invoiceOffice = changes.Tables["Invoice_Office"];
				if(invoiceOffice != null)
				{
					// Maps each touched office row's ledger entry key to its least recent office
					// key. Each key may appear only once, because Dictionary.Add throws on a
					// repeat.
					foreach(var row
						in
							from r in invoiceOffice.AsEnumerable().TouchedRows()
							select new KeyValuePair<int, int?>(DataSetTools.GetMostRecentValue<int>(r, InvoiceOfficeEntity.LedgerEntryKey), DataSetTools.GetLeastRecentValue<int>(r, InvoiceOfficeEntity.OfficeKey)))
					{
						previousOfficeKeys.Add(row.Key, row.Value);
					}

					officeRowsChanged = previousOfficeKeys.Keys.ToArray();
				}
			}

			var invoice = changes.Tables["Invoice"];
			if(invoice != null)
			{
				// The presence of this column alone ends the check, including for office rows
				// already collected.
				var isSystemOperation = invoice.Columns.Contains("Bypass_Approval_Security_532AJ5G");
				if(isSystemOperation)
				{
					return;
				}

				if(!hasAllPermissions)
				{
					// Keys of invoices added or modified in the edit columns. The key set is read
					// across every row state.
					invoiceRowsChanged = DataSetTools.GetColumnValueSet<int>(invoice.AsEnumerable().TouchedRows(DataRowState.Added | DataRowState.Modified, Invoice.GetEditColumns()), "ledger_entry_KEY", DataRowState.Unchanged | DataRowState.Added | DataRowState.Deleted | DataRowState.Modified).ToArray();
				}

				if(!hasApprovePermissions)
				{
					// Keys already in the office or edit lists are excluded. CheckBillPermissions
					// already checks approve and post rights for those keys when the invoice is
					// approved or posted.
					invoiceRowsApproved = DataSetTools.GetColumnValueSet<int>(invoice.AsEnumerable().TouchedRows(DataRowState.Added | DataRowState.Modified, Invoice.GetApprovedColumns()), "ledger_entry_KEY",
					DataRowState.Unchanged | DataRowState.Added | DataRowState.Deleted | DataRowState.Modified).Except(officeRowsChanged).Except(invoiceRowsChanged).ToArray();
				}

				if(!hasPostPermissions)
				{
					invoiceRowsPosted = DataSetTools.GetColumnValueSet<int>(invoice.AsEnumerable().TouchedRows(DataRowState.Added | DataRowState.Modified, Invoice.GetPostedColumns()), "ledger_entry_KEY",
					DataRowState.Unchanged | DataRowState.Added | DataRowState.Deleted | DataRowState.Modified).Except(officeRowsChanged).Except(invoiceRowsChanged).ToArray();
				}
			}

			// No key needs checking, so no test is queued.
			if(officeRowsChanged.Length == 0 && invoiceRowsChanged.Length == 0 && invoiceRowsApproved.Length == 0 && invoiceRowsPosted.Length == 0)
			{
				return;
			}

			//Get the invoice offices of problem invoices
			//In DPM the invoice date is added to this query to check that the invoice date falls within the VAT period.
			var query = BrandManager.BrandId == "DPM" ?
					Entities.Invoice.DropAllBut(Fields.LedgerEntryKey, Fields.ApprovedStaffKey, Fields.PostedStaffKey, Fields.LedgerEntrySubtypeKey, Fields.DigitaTaxPointDateOverride, Fields.InvoiceDate)
										 .LeftJoin(Entities.InvoiceOffice.Physical().DropAllBut(Fields.LedgerEntryKey, Fields.OfficeKey), Fields.LedgerEntryKey)
					: Entities.Invoice.DropAllBut(Fields.LedgerEntryKey, Fields.ApprovedStaffKey, Fields.PostedStaffKey, Fields.LedgerEntrySubtypeKey)
										 .LeftJoin(Entities.InvoiceOffice.Physical().DropAllBut(Fields.LedgerEntryKey, Fields.OfficeKey), Fields.LedgerEntryKey);

			// The left join keeps invoices without an office row. Their null office key is passed
			// on to HasOfficeRights.
			var descriptor = new ConstraintViolationQueryDescriptor(query,
				new EntityRelationship(Fields.LedgerEntryKey, InvoiceEntity.Instance, Fields.InvoiceKey),
				new EntityRelationship(Fields.LedgerEntryKey, InvoiceOfficeEntity.Instance, Fields.LedgerEntryKey));

			var findViolations = descriptor.GetViolationQueryFilteredByProposedChanges(changes, "InvoiceCanBeChanged");
			if((object)findViolations == null)
				return;

			context.AddIntegrityConstraintTest(() =>
			{
				// One query serves every key list, and each check looks its key up in this result
				// table.
				var resultTable = context.DataService.QueryTable(findViolations);
				var language = context.DataService.GetLanguageInfo();

				foreach (var ledgerEntryKey in officeRowsChanged)
				{
					CheckBillPermissions(authorization, resultTable, previousOfficeKeys, descriptor, language, ledgerEntryKey);
				}

				foreach (var ledgerEntryKey in invoiceRowsChanged)
				{
					CheckBillPermissions(authorization, resultTable, previousOfficeKeys, descriptor, language, ledgerEntryKey);
				}

				foreach(var ledgerEntryKey in invoiceRowsApproved)
				{
					if (BrandManager.BrandId == "DPM")
					{
						CheckGarrirelApprovePostPermissions(resultTable, descriptor, language, ledgerEntryKey, context.DataService);
					}

					CheckApprovePermissions(authorization, resultTable, descriptor, language, ledgerEntryKey);
				}
				foreach(var ledgerEntryKey in invoiceRowsPosted)
				{
					if (BrandManager.BrandId == "DPM")
					{
						CheckGarrirelApprovePostPermissions(resultTable, descriptor, language, ledgerEntryKey, context.DataService);
					}
					CheckPostPermissions(authorization, resultTable, descriptor, language, ledgerEntryKey);
				}
			});
		}

		/// <summary>
		/// Takes the current office and the approved and posted states from the result row. A
		/// missing row gives a null office and neither state. The office held before the change,
		/// when recorded, is checked the same way, so both offices need rights.
		/// </summary>
		private static void CheckBillPermissions(AuthorizationToken authorization, DataTable resultTable, Dictionary<int, int?> previousOfficeKeys, ConstraintViolationQueryDescriptor descriptor, System.Globalization.CultureInfo language, int ledgerEntryKey)
		{
			var row = FindResultRow(resultTable, ledgerEntryKey);
			int? currentOfficeKey = null;
			var approved = false;
			var posted = false;

			if(row != null)
			{
				currentOfficeKey = row.Field<int?>(InvoiceOfficeEntity.OfficeKey);
				approved = !row.IsNull("approved__staff_KEY");
				posted = !row.IsNull("posted__staff_KEY");
			}

			CheckBillPermission(authorization, resultTable, descriptor, language, currentOfficeKey, approved, posted);

			if(previousOfficeKeys.TryGetValue(ledgerEntryKey, out var previousOfficeKey))
			{
				CheckBillPermission(authorization, resultTable, descriptor, language, previousOfficeKey, approved, posted);
			}
		}

		/// <summary>
		/// Checks bill rights first, then approve rights for approved invoices, then post rights
		/// for posted ones. It returns after the first violation is reported.
		/// </summary>
		private static void CheckBillPermission(AuthorizationToken authorization, DataTable resultTable, ConstraintViolationQueryDescriptor descriptor, System.Globalization.CultureInfo language, int? officeKey, bool isApproved, bool isPosted)
		{
			if(!Staff.HasOfficeRights(authorization, Privileges.CSP_Data_Billing_Bill_MOSS, Privileges.CSP_Data_Billing_Bill_MOSO, () => officeKey))
			{
				descriptor.BuildAndThrowDataConstraintViolation(resultTable, ServerStrings.InvoiceConstraint_DeleteOrModifyError(language));
				return;
			}

			if(isApproved && !Staff.HasOfficeRights(authorization, Privileges.CSP_Data_Billing_ApprovPost_Approve_MOSS, Privileges.CSP_Data_Billing_ApprovPost_Approve_MOSO, () => officeKey))
			{
				descriptor.BuildAndThrowDataConstraintViolation(resultTable, ServerStrings.InvoiceConstraint_ApproveError(language));
				return;
			}

			if(isPosted && !Staff.HasOfficeRights(authorization, Privileges.CSP_Data_Billing_ApprovPost_Post_MOSS, Privileges.CSP_Data_Billing_ApprovPost_Post_MOSO, () => officeKey))
			{
				descriptor.BuildAndThrowDataConstraintViolation(resultTable, ServerStrings.InvoiceConstraint_PostError(language));
			}
		}

		/// <summary>
		/// Returns the first row with the key, or null. An invoice with several office rows yields
		/// several rows, and only the first is used.
		/// </summary>
		private static DataRow FindResultRow(DataTable resultTable, int ledgerEntryKey)
		{
			var row = resultTable.AsEnumerable().FirstOrDefault(dataRow => dataRow.Field<int>("ledger_entry_KEY") == ledgerEntryKey);
			return row;
		}

		/// <summary>
		/// Validates the invoice date against the VAT period only when no tax point date override
		/// is set.
		/// </summary>
		private static void CheckGarrirelApprovePostPermissions(DataTable resultTable, ConstraintViolationQueryDescriptor descriptor, System.Globalization.CultureInfo language, int ledgerEntryKey, CommonDataService dataService)
		{
			var row = FindResultRow(resultTable, ledgerEntryKey);
			//Apply rule only if DPM
			if(BrandManager.BrandId == "DPM" && row != null && row.Field<object>(InvoiceEntity.DigitaTaxPointDateOverrideColumnDescriptor) == null)
			{
				// invoice_date exists only in the query form built for this brand, which the brand
				// check above guards.
				var invoiceDate = (DateTime?) row["invoice_date"];
				if(!Invoice.ValidateInvoiceDateAgainstVatPeriod(dataService, invoiceDate, null))
				{
					descriptor.BuildAndThrowDataConstraintViolation(resultTable, PracticeSchemaStrings.Invoice_TaxPointError_WithinClosedVatPeriod(language));
				}
			}
		}

		/// <summary>
		/// Uses the office from the result row, or null when the key has no row.
		/// </summary>
		private static void CheckApprovePermissions(AuthorizationToken authorization, DataTable resultTable, ConstraintViolationQueryDescriptor descriptor, System.Globalization.CultureInfo language, int ledgerEntryKey)
		{
			var row = FindResultRow(resultTable, ledgerEntryKey);
			var officeKey = row?.Field<int?>(InvoiceOfficeEntity.OfficeKey);

			if(!Staff.HasOfficeRights(authorization, Privileges.CSP_Data_Billing_ApprovPost_Approve_MOSS, Privileges.CSP_Data_Billing_ApprovPost_Approve_MOSO, () => officeKey))
			{
				descriptor.BuildAndThrowDataConstraintViolation(resultTable, ServerStrings.InvoiceConstraint_ApproveError(language));
			}
		}

		/// <summary>
		/// Same lookup as CheckApprovePermissions, but tests the post privileges.
		/// </summary>
		private static void CheckPostPermissions(AuthorizationToken authorization, DataTable resultTable, ConstraintViolationQueryDescriptor descriptor, System.Globalization.CultureInfo language, int ledgerEntryKey)
		{
			var row = FindResultRow(resultTable, ledgerEntryKey);
			var officeKey = row?.Field<int?>(InvoiceOfficeEntity.OfficeKey);

			if(!Staff.HasOfficeRights(authorization, Privileges.CSP_Data_Billing_ApprovPost_Post_MOSS, Privileges.CSP_Data_Billing_ApprovPost_Post_MOSO, () => officeKey))
			{
				descriptor.BuildAndThrowDataConstraintViolation(resultTable, ServerStrings.InvoiceConstraint_PostError(language));
			}
		}

		/// <summary>
		/// Runs only when modified Invoice rows change a column outside both lists below. It then
		/// flags invoices that have ledger entry applications or service charges against them.
		/// </summary>
		[SchedulesTestOf("Invoice")]
		[SchedulesTestOf("Invoice_Office")]
		public static void InvoiceHasReceiptsOrServiceCharges(CommonRequestContext context, DataSet changes)
		{
			if(changes == null)
			{
				return;
			}

			// Only Invoice changes can set this, so changes to Invoice_Office alone end here.
			var other = false;

			var invoice = changes.Tables["Invoice"];
			if(invoice != null)
			{
				string[] allowedToChange =
				{
					"invoice_number",
					"reference",
					"report_definition_KEY",
					"comments",
					"invoice_format_compressed",
					"invoice_format_storage_style_KEY",
				};

				// Every column outside the two lists counts as an illegal change. Only Modified
				// rows are examined, so added and deleted invoices never set the flag.
				var illegalChanges = invoice.Columns.Cast<DataColumn>().Select(c => c.ColumnName).Except(allowedToChange).Except(
						new[]
						{
							"printed",
							"billed_date",
							"approved_date",
							"approved__staff_KEY",
							"posted_date",
							"posted__staff_KEY",
							"Bypass_Approval_Security_532AJ5G",
						}).ToArray();

				other |= invoice.AsEnumerable().TouchedRows(DataRowState.Modified, illegalChanges).Any();
			}

			if(!other)
			{
				return;
			}

			// The two sets are tagged with their source table key, so the test can tell applied
			// receipts from service charges.
			var query = Entities.Invoice.Physical().DropAllBut(Fields.LedgerEntryKey)
								 .Join(
										 Entities.LedgerEntryApplication.Physical().DropAllBut(Fields.FromLedgerEntryKey).Rename(Fields.FromLedgerEntryKey, Fields.LedgerEntryKey),
										 Fields.LedgerEntryKey)
								 .Extend(Fields.TableInformationKey, TableInfo.LedgerEntryApplication.TableInformationKey)
								 .Union(Entities.Invoice.Physical().DropAllBut(Fields.LedgerEntryKey)
												 .Join(
														 Entities.LedgerEntryServiceCharge.Physical().DropAllBut(Fields.PastDueLedgerEntryKey).Rename(Fields.PastDueLedgerEntryKey, Fields.LedgerEntryKey),
														 Fields.LedgerEntryKey)
												 .Extend(Fields.TableInformationKey, TableInfo.LedgerEntryServiceCharge.TableInformationKey));

			var descriptor = new ConstraintViolationQueryDescriptor(query,
				new EntityRelationship(Fields.LedgerEntryKey, InvoiceEntity.Instance, Fields.InvoiceKey),
				new EntityRelationship(Fields.LedgerEntryKey, InvoiceOfficeEntity.Instance, Fields.LedgerEntryKey));

			var findViolations = descriptor.GetViolationQueryFilteredByProposedChanges(changes, "InvoiceHasReceiptsOrServiceCharges");
			if((object)findViolations == null)
				return;

			context.AddIntegrityConstraintTest(() =>
			{
				var resultTable = context.DataService.QueryTable(findViolations);

				// Applied receipts are reported before service charges, and the method returns
				// after that report.
				if(resultTable.AsEnumerable().Any(dataRow => dataRow.Field<int>(Fields.TableInformationKey.Name) == TableInfo.LedgerEntryApplication.TableInformationKey))
				{
					descriptor.BuildAndThrowDataConstraintViolation(resultTable, ServerStrings.InvoiceModule_ReceiptApplied(context.DataService.LanguageProvider.Language));
					return;
				}

				if(resultTable.AsEnumerable().Any(dataRow => dataRow.Field<int>(Fields.TableInformationKey.Name) == TableInfo.LedgerEntryServiceCharge.TableInformationKey))
				{
					// The message placeholder is filled with the literal text "<ServiceCharges>".
					descriptor.BuildAndThrowDataConstraintViolation(resultTable, StringFormatter.Format(ServerStrings.InvoiceModule_CannotDeleteInvoiceWithServiceCharge(context.DataService.LanguageProvider.Language), "<ServiceCharges>"));
				}
			});
		}
	}
}
