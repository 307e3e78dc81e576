/*
 * Server-side logic for invoice rows that sorts each invoice change into printing,
 * approval/posting or other edits, and uses that sorting to pick which security, validation and
 * pre-save work runs. SecurityValidation and ValidateDataRow check rows; billing-decision and
 * sheet-entry amounts are validated only when something beyond printing or approval fields
 * changed. PerformPreUpdateModifications, a public entry point, loads related billing decisions,
 * tax rows and sheet entries into the shared data set. It then recomputes units closed and taxes
 * per decision, rolls totals onto the invoice row, and stamps approval and posting staff and
 * dates. Helpers read and merge into Table.DataSet, so rows fetched for one invoice stay visible
 * to later invoices in the same set. A bypass flag shared with InvoiceSecurity and the Invoice
 * table module is set at construction and raised temporarily during checks, and it is always
 * restored in finally blocks.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;
using Invoice = TelveTro.PracticeSchema.TableModules.Invoice;

namespace TelveTro.PracticeSchema.Server.TableModules
{
    /// <summary>
    /// The Table, TableModule, Context and DataService members used below are not declared here and
    /// come from the base class.
    /// </summary>
    [UsedImplicitly]
    internal class InvoiceModule : ServerTableModuleBase
    {
        /// <summary>
        /// Security checker used by the constructor, SecurityValidation and DetermineStateChange;
        /// its BypassApprovalSecurity flag also changes how DetermineStateChange treats unchanged
        /// rows.
        /// </summary>
        private readonly InvoiceSecurity _invoiceSecurity;
        
        /// <summary>
        /// Builds the Invoice table module over the given data set, using the context's data
        /// service and firm settings, and hands it to the base class.
        /// </summary>
        public InvoiceModule(DataSet data, ServerTableModuleContext context) : base(
            new Invoice(data, context.DataService, context.FirmSettings), context)
        {
            // The bypass is switched on by the mere presence of this column in the invoice table,
            // whatever its values hold; a table without the column leaves the flag false.
            _invoiceSecurity = new InvoiceSecurity(context.DataService)
            {
                BypassApprovalSecurity = Table.Columns["Bypass_Approval_Security_532AJ5G"] != null
            };

            // The same flag is copied to the Invoice module, so its post-approve checks are
            // skipped in step with InvoiceSecurity.
            var invoice = (Invoice) TableModule;
            invoice.IgnoreSecurityForPostApprove = _invoiceSecurity.BypassApprovalSecurity;
        }
        
        /// <summary>
        /// Runs InvoiceSecurity's check with the bypass raised for rows whose changes include
        /// AllOthers, so edits beyond printing and approval/posting fields skip approval security;
        /// the two column names are passed through to ValidateSecurity as given.
        /// </summary>
        public override bool SecurityValidation(DataRow row)
        {
            // Saved so the finally block can put the flag back; without the restore, one row's
            // bypass would carry over to the next row and into DetermineStateChange.
            var previousApprovalBypass = _invoiceSecurity.BypassApprovalSecurity;

            try
            {
                // If the bypass is already on, the || short-circuits and DetermineStateChange is
                // not called. Example: an added row yields all three flags, so AllOthers is
                // present and the bypass is raised for this check.
                _invoiceSecurity.BypassApprovalSecurity = _invoiceSecurity.BypassApprovalSecurity ||
                                                          (DetermineStateChange(row) & StateChangeEnums.AllOthers) ==
                                                          StateChangeEnums.AllOthers;

                return _invoiceSecurity.ValidateSecurity(row, Context, "invoice_date",
                    "garrirel_tax_point_date_override");
            }
            finally
            {
                _invoiceSecurity.BypassApprovalSecurity = previousApprovalBypass;
            }
        }

        /// <summary>
        /// Answers true to the base class on every call.
        /// </summary>
        protected override bool ValidateUnchangedRows()
        {
            return true;
        }

        /// <summary>
        /// Picks one of two paths by state change. Rows with no AllOthers change get only the base
        /// validation. Other rows first get delete-approval or billing-decision checks, then base
        /// and format validation.
        /// </summary>
        public override bool ValidateDataRow(DataRow row)
        {
            if (row == null)
                throw new ArgumentNullException("row");

            StateChangeEnums stateChange = DetermineStateChange(row);

            // Example: a row where only printed changed gives Printing, which has no AllOthers
            // bit, so this branch runs; an added row gives all bits and skips it.
            if (stateChange == StateChangeEnums.None || (stateChange & StateChangeEnums.AllOthers) == StateChangeEnums.None)
            {
                bool isValid;
                // A TableModule of any other type throws, since the ignore flag exists only on
                // Invoice.
                var invoice = TableModule as Invoice;
                
                if (invoice == null)
                {
                    throw new InvalidOperationException("The TableModule property is not of the expected type.");
                }

                // Kept so the finally block restores it even when base validation throws.
                var previousIgnoreValue = invoice.IgnoreSecurityForPostApprove;

                try
                {
                    // A previewing invoice, marked by an extended property on its table, is
                    // validated with post-approve security ignored.
                    if (IsPreviewingInvoice(row))
                    {
                        invoice.IgnoreSecurityForPostApprove = true;
                    }

                    isValid = base.ValidateDataRow(row);
                }
                finally
                {
                    invoice.IgnoreSecurityForPostApprove = previousIgnoreValue;
                }

                return isValid;
            }

            // Deleted rows get the approval-status check instead of billing-decision checks, and
            // only when the firm requires billing approval.
            if (row.RowState == DataRowState.Deleted)
            {
                if (Context.FirmSettings.RequireBillingApproval)
                {
                    ValidateInvoiceApprovalStatusOnDelete(row);
                }
            }
            else if ((stateChange & StateChangeEnums.AllOthers) != 0)
            {
                // Every non-deleted row that reaches here carries the AllOthers bit, since rows
                // without it returned earlier.
                ValidateBillingDecisions(row);
            }

            bool success = false;

            // Format validation runs only when base validation succeeds; a base failure returns
            // false without it.
            if (base.ValidateDataRow(row))
            {
                success = ValidateInvoiceFormat(row);
            }

            return success;
        }

        /// <summary>
        /// Pulls the invoice's billing decisions, their taxing-authority rows and the sheet entries
        /// those decisions point to into Table.DataSet, where PrepareAggregates and
        /// CalculateBillingDecisionTaxes later read them.
        /// </summary>
        private void LoadInvoiceDetail(DataRow row)
        {
            DataSet tableModuleDataSet = Table.DataSet;

            // Ensure tables exist in the data set before we start the merge. This prevents
            // additional round trip out and retrieval of unchanged schema.
            DataTable billingDecision = tableModuleDataSet.Tables["Billing_Decision"];
            if (billingDecision == null)
            {
                // FillSchema adds an empty table, so the Select over billing decisions below has a
                // table to work on even when the server fetch is skipped.
                BillingDecisionEntity.Instance.FillSchema(tableModuleDataSet, false);
                billingDecision = tableModuleDataSet.Tables["Billing_Decision"];
            }
            if (tableModuleDataSet.Tables["Billing_Decision_Taxing_Authority"] == null)
            {
                BillingDecisionTaxingAuthorityEntity.Instance.FillSchema(tableModuleDataSet, false);
            }

            // Deleted rows have no Current version, so the key is read from Original; every other
            // row uses its current key.
            DataRowVersion version = row.HasVersion(DataRowVersion.Current) ? DataRowVersion.Current : DataRowVersion.Original;

            var originalEnforceConstraints = 
                tableModuleDataSet.EnforceConstraints;
            
            try
            {
                // Constraints are off while partial related data is merged, and the finally block
                // puts back the earlier setting even if a fetch throws.
                tableModuleDataSet.EnforceConstraints = false;
                
                // New rows have nothing saved on the server to fetch, and an import also skips the
                // fetch; import is detected by the marker column, as in IsImportInProgress.
                if (row.RowState != DataRowState.Added
                    && !IsImportInProgress(row))
                {
                    // Merge with preserveChanges set to true keeps local edits over the freshly
                    // fetched values.
                    tableModuleDataSet.Merge(
                        DataService.Get("Invoice",
                            RelatedTableInfo.BuildArray("Billing_Decision",
                                "Billing_Decision_Taxing_Authority"),
                            NameValuePair.Build("invoice_KEY", row["invoice_KEY", version])), true);
                }

                // Ensure that all the relevant sheet entries are in this data set
                const string rawSheetEntryTableName = "Sheet_Entry";
                DataTable sheetEntryData = tableModuleDataSet.Tables[rawSheetEntryTableName];
                // CurrentRows leaves out deleted decisions; every other decision in the table, not
                // only this invoice's, is checked for a loaded sheet entry.
                foreach (DataRow billingDecisionRow in billingDecision.Select(String.Empty, null, DataViewRowState.CurrentRows))
                {
                    int sheetEntryKey = (int) billingDecisionRow["sheet_entry_KEY"];
                    // Rows.Find relies on the Sheet_Entry primary key; each missing entry is
                    // fetched by key on its own and merged.
                    if (sheetEntryData == null || sheetEntryData.Rows.Find(sheetEntryKey) == null)
                    {
                        tableModuleDataSet.Merge(DataService.GetByKey(rawSheetEntryTableName, null, "sheet_entry_KEY", sheetEntryKey));
                    }
                }
            }
            finally
            {
                tableModuleDataSet.EnforceConstraints = originalEnforceConstraints;
            }
        }

        /// <summary>
        /// Replaces raw database constraint messages in RowError with localized text. Only the
        /// first matching constraint name is used, and any other error is left as it is.
        /// </summary>
        public override void ClarifyErrorMessages(DataRow row)
        {
            if (row.RowError.Contains("UK_Ledger_Entry$ledger_entry_type_KEY$entry_number"))
            {
                // A clash on the ledger entry unique key is reported as a uniqueness error on
                // invoice_number.
                row.RowError = TableModuleData.GetColumnMustBeUniqueError("Invoice", "invoice_number", DataService, row);
            }
            else if (row.RowError.Contains("FK_Ledger_Entry_Service_Charge__Ledger_Entry__past_due__ledger_entry_KEY"))
            {
                row.RowError = ServerStrings.InvoiceModule_ServiceChargesApplied(DataService.LanguageProvider.Language);
            }
            else
            {
                if (row.RowError.Contains("FK_Ledger_Entry_Application__Ledger_Entry__from__ledger_entry_KEY"))
                {
                    row.RowError = ServerStrings.InvoiceModule_ReceiptApplied(DataService.LanguageProvider.Language);
                }
            }
        }

        /// <summary>
        /// Pre-save pass over every current invoice row. Rows whose only change is printing are
        /// skipped. Billing edits recompute aggregates, and then approval and posting fields are
        /// set according to the firm setting.
        /// </summary>
        public void PerformPreUpdateModifications()
        {
            DataRow[] invoiceRows = Table.Select(String.Empty, String.Empty, DataViewRowState.CurrentRows);
            // Read once, so every row in the pass gets the same date.
            DateTime today = DateTime.Today;

            foreach (DataRow row in invoiceRows)
            {
                var stateChange = DetermineStateChange(row);

                // This is an exact comparison: Printing combined with ApprovePost does not equal
                // Printing, so such a row still has its approval and posting fields handled.
                if (stateChange != StateChangeEnums.Printing)
                {
                    var isBilling = (stateChange & StateChangeEnums.AllOthers) != 0;

                    if (isBilling)
                    {
                        // Detail must be loaded first, because PrepareAggregates reads
                        // Billing_Decision, Sheet_Entry and tax rows from the data set.
                        LoadInvoiceDetail(row);

                        PrepareAggregates(row);
                    }

                    // Without required approval, every such row is stamped as posted and approved
                    // by the current staff member today.
                    if (Context.FirmSettings.RequireBillingApproval == false)
                    {
                        AssignDefaultPostingApprovalValues(row, today, DataService);
                    }
                    else
                    {
                        PrepareInvoiceApprovedDate(row, today);

                        // During an import, the posting staff and date are left as supplied.
                        if (IsImportInProgress(row) == false)
                        {
                            PrepareInvoicePostedDate(row, today, DataService);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets units_closed on a billing decision for time and activity sheet entries. The value
        /// is the share of the entry's amount that the unadjusted bill covers, multiplied by the
        /// entry's units. Other entry types keep their existing value.
        /// </summary>
        private static void CalculateUnitsClosed(DataRow billingDecision, DataRow sheetEntry)
        {
            var type = (TelveTro.PracticeSchema.Enumerations.SheetEntryType)(int)sheetEntry["sheet_entry_type_KEY"];

            if (type == SheetEntryType.TimeEntry ||
                type == SheetEntryType.Activity ||
                type == SheetEntryType.ActivityTime)
            {
                decimal sheetEntryAmount = (decimal)sheetEntry["amount"];
                decimal sheetEntryUnits = (decimal)sheetEntry["units"];
                decimal billingDecisionBillAmount = (decimal)billingDecision["bill_amount"];
                decimal billingDecisionAdjustment = (decimal)billingDecision["adjustment"];
                // The adjustment is taken back out of the bill. Example: bill 150 with adjustment
                // -50 gives 200.
                decimal unadjustedDecisionBillAmount = billingDecisionBillAmount - billingDecisionAdjustment;
                decimal unitsClosed;

                // A zero amount would divide by zero, so all units count as closed.
                if (sheetEntryAmount == 0)
                {
                    unitsClosed = sheetEntryUnits;
                }
                else
                {
                    // Example: bill 100, adjustment 0, amount 200 and units 3 give 0.5 × 3 = 1.5.
                    unitsClosed = (unadjustedDecisionBillAmount / sheetEntryAmount) * sheetEntryUnits;
                }

                // Rounds to two places with midpoints away from zero: 1.125 becomes 1.13 and
                // -1.125 becomes -1.13.
                unitsClosed = Math.Round(unitsClosed, 2, MidpointRounding.AwayFromZero);

                billingDecision["units_closed"] = unitsClosed;
            }
        }

        /// <summary>
        /// Recomputes units closed and taxes for each of this invoice's billing decisions and
        /// writes the taxes back to each decision. It then rolls totals onto the invoice row,
        /// overwriting the aggregate columns on every call.
        /// </summary>
        private void PrepareAggregates(DataRow invoiceRow)
        {
            decimal totalServiceTax = 0;
            decimal totalSalesTax = 0;
            decimal totalTimeBilled = 0;
            decimal totalTimeAdjusted = 0;
            decimal totalExpenseBilled = 0;
            decimal totalExpenseAdjusted = 0;
            decimal totalProgressAmount = 0;
            decimal totalDiscounts = 0;
            decimal totalSurcharges = 0;
            decimal totalPositive = 0;
            decimal totalNegative = 0;
            decimal totalPositiveNonProgress = 0;
            decimal totalNegativeNonProgress = 0;
            decimal totalPositiveProgress = 0;
            decimal totalNegativeProgress = 0;

            DataTable sheetEntryTable = Table.DataSet.Tables["Sheet_Entry"];
            // Only billing decisions carrying this invoice's key are summed; Select without a
            // row-state argument leaves deleted decisions out.
            string filterString = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "invoice_KEY", (int) invoiceRow["invoice_KEY"]);
            DataRow[] billingDecisionRows = Table.DataSet.Tables["Billing_Decision"].Select(filterString);

            foreach (var billingDecisionRow in billingDecisionRows)
            {
                int billingDecisionKey = (int) billingDecisionRow["billing_decision_KEY"];
                int sheetEntryKey = (int) billingDecisionRow["sheet_entry_KEY"];
                // Sheet entries are looked up by primary key, so LoadInvoiceDetail must have
                // merged them in first.
                DataRow sheetEntryRow = sheetEntryTable.Rows.Find(sheetEntryKey);
                SheetEntryType sheetEntryType = (SheetEntryType) (int)sheetEntryRow["sheet_entry_type_KEY"];

                // Units closed is written onto the decision row as a side effect of the
                // aggregation.
                CalculateUnitsClosed(billingDecisionRow, sheetEntryRow);

                ActivityClass? activityClass;
                ActivityMethod? activityMethod;
                DetermineSheetEntryActvityStatus(sheetEntryRow, out activityClass, out activityMethod);

                decimal billingUnitTaxServiceTax;
                decimal billingUnitSalesTax;
                CalculateBillingDecisionTaxes(billingDecisionKey, out billingUnitSalesTax, out billingUnitTaxServiceTax);
    
                billingDecisionRow[BillingDecisionEntity.SalesTax] = billingUnitSalesTax;
                billingDecisionRow[BillingDecisionEntity.ServiceTax] = billingUnitTaxServiceTax;
    
                decimal billingAmount = (decimal) billingDecisionRow["bill_amount"];
                decimal billingAdjustment = (decimal) billingDecisionRow["adjustment"];
                decimal billingDiscount = (decimal) billingDecisionRow["discount"];
                decimal billingSurcharge = (decimal) billingDecisionRow["surcharge"];
                // Example: bill 100, discount 10, surcharge 5, sales tax 8 and service tax 2 give
                // 105.
                decimal invoicedAmount = billingAmount - billingDiscount + billingSurcharge + billingUnitSalesTax + billingUnitTaxServiceTax;
    
                // Only strictly positive amounts go to the positive totals; a zero amount goes to
                // the negative totals, where it adds nothing.
                if (invoicedAmount > 0)
                {
                    totalPositive += invoicedAmount;
                }
                else
                {
                    totalNegative += invoicedAmount;
                }
                
                // Each invoiced amount lands in exactly one of the progress or non-progress
                // buckets, using the same sign test. So positive progress plus positive
                // non-progress equals the total positive, and likewise for negative.
                if (sheetEntryType == SheetEntryType.ProgressBilling)
                {
                    if (invoicedAmount > 0)
                    {
                        totalPositiveProgress += invoicedAmount;
                    }
                    else
                    {
                        totalNegativeProgress += invoicedAmount;
                    }
                }
                else
                {
                    if (invoicedAmount > 0)
                    {
                        totalPositiveNonProgress += invoicedAmount;
                    }
                    else
                    {
                        totalNegativeNonProgress += invoicedAmount;
                    }
                }                
    
                // Running totals for aggregate fields on invoice table
                totalSalesTax += billingUnitSalesTax;
                totalServiceTax += billingUnitTaxServiceTax;

                // Billed, adjusted, discount and surcharge totals count only billable activities,
                // while the invoiced and tax totals above count every decision.
                if (activityClass.HasValue && activityClass == ActivityClass.Billable)
                {
                    if (sheetEntryType == SheetEntryType.ProgressBilling)
                    {
                        // Progress billings add only the bill amount; their adjustment goes into
                        // no total.
                        totalProgressAmount += billingAmount;
                    }
                    else if (activityMethod.HasValue && activityMethod == ActivityMethod.Time)
                    {
                        totalTimeBilled += billingAmount;
                        totalTimeAdjusted += billingAdjustment;
                    }
                    else if (activityMethod.HasValue && activityMethod == ActivityMethod.Expense)
                    {
                        totalExpenseBilled += billingAmount;
                        totalExpenseAdjusted += billingAdjustment;
                    }

                    totalDiscounts += billingDiscount;
                    totalSurcharges += billingSurcharge;
                }
            }

            invoiceRow["time_amount_billed"] = totalTimeBilled;
            invoiceRow["time_amount_adjusted"] = totalTimeAdjusted;
            invoiceRow["expense_amount_billed"] = totalExpenseBilled;
            invoiceRow["expense_amount_adjusted"] = totalExpenseAdjusted;
            invoiceRow["progress_amount_billed"] = totalProgressAmount;
            invoiceRow["discount"] = totalDiscounts;
            invoiceRow["sales_tax"] = totalSalesTax;
            invoiceRow["service_tax"] = totalServiceTax;
            invoiceRow["surcharge"] = totalSurcharges;
            invoiceRow[InvoiceEntity.PositiveInvoiced] = totalPositive;
            invoiceRow[InvoiceEntity.NegativeInvoiced] = totalNegative;
            invoiceRow[InvoiceEntity.PositiveNonprogressInvoiced] = totalPositiveNonProgress;
            invoiceRow[InvoiceEntity.NegativeNonprogressInvoiced] = totalNegativeNonProgress;
            invoiceRow[InvoiceEntity.PositiveProgressInvoiced] = totalPositiveProgress;
            invoiceRow[InvoiceEntity.NegativeProgressInvoiced] = totalNegativeProgress;
        }

        /// <summary>
        /// Sums a decision's taxing-authority amounts into sales tax or service tax according to
        /// each authority's type, fetching any missing Taxing_Authority rows from the server.
        /// </summary>
        private void CalculateBillingDecisionTaxes(int billingDecisionKey, out decimal salesTax, out decimal serviceTax)
        {
            salesTax = 0.00m;
            serviceTax = 0.00m;

            string filterString = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", BillingDecisionTaxingAuthorityEntity.BillingDecisionKey, billingDecisionKey);
            DataSet dataSet = Table.DataSet;
            DataTable billingDecisionTaxAuthTable = dataSet.Tables["Billing_Decision_Taxing_Authority"];
            DataRow[] billingDecisionTaxAuthorities = billingDecisionTaxAuthTable.Select(filterString);

            // A decision with no tax rows gets zero for both taxes, and the Taxing_Authority table
            // is not touched.
            if (billingDecisionTaxAuthorities.Length == 0)
            {
                return;
            }

            var taxingAuthorityTable = dataSet.Tables["Taxing_Authority"];

            if (taxingAuthorityTable == null)
            {
                // An empty schema table is added so the per-row Select below has a table to
                // search.
                TaxingAuthorityEntity.Instance.FillSchema(dataSet, false);
                taxingAuthorityTable = dataSet.Tables["Taxing_Authority"];
            }

            foreach (DataRow row in billingDecisionTaxAuthorities)
            {
                var taxingAuthorityKey = (int)row[BillingDecisionTaxingAuthorityEntity.TaxingAuthorityKey];
                filterString = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", TaxingAuthorityEntity.TaxingAuthorityKey, taxingAuthorityKey);
                DataRow[] taxingAuthorityRow = taxingAuthorityTable.Select(filterString);

                // An authority not yet in the data set is fetched by key and merged, then selected
                // again.
                if (taxingAuthorityRow.Length == 0)
                {
                    dataSet.Merge(DataService.GetByKey("Taxing_Authority", null, TaxingAuthorityEntity.TaxingAuthorityKey, taxingAuthorityKey));
                    taxingAuthorityRow = taxingAuthorityTable.Select(filterString);
                }

                var billingDecisionAmount = (decimal) row[BillingDecisionTaxingAuthorityEntity.Amount];

                // Any authority type other than Sales is counted as service tax.
                if ((int)taxingAuthorityRow[0][TaxingAuthorityEntity.TaxingAuthorityTypeKey] == (int)TaxingAuthorityType.Sales)
                {
                    salesTax += billingDecisionAmount;
                }
                else
                {
                    serviceTax += billingDecisionAmount;
                }
            }
        }

        /// <summary>
        /// Stamps approved_date with today when the approving staff key is set and differs from its
        /// original value. Example: original null and new 7 stamps the date; 7 to 7, or 7 to null,
        /// leaves the date alone.
        /// </summary>
        private static void PrepareInvoiceApprovedDate(DataRow row, DateTime today)
        {
            int? originalApprovedStaffKey = null;

            // Added rows have no Original version, so the original stays null and any key that is
            // set counts as new.
            if (row.HasVersion(DataRowVersion.Original))
            {
                originalApprovedStaffKey = row.Field<int?>("approved__staff_KEY", DataRowVersion.Original);
            }

            int? newApprovedStaffKey = null;

            if (row.HasVersion(DataRowVersion.Current))
            {
                newApprovedStaffKey = row.Field<int?>("approved__staff_KEY", DataRowVersion.Current);
            }

            if (newApprovedStaffKey.HasValue == true && newApprovedStaffKey.Equals(originalApprovedStaffKey) == false)
            {
                row["approved_date"] = today;
            }
        }

        /// <summary>
        /// Applies the same stamping rule as the approval date to posting, after first filling in a
        /// missing posting staff key.
        /// </summary>
        private static void PrepareInvoicePostedDate(DataRow row, DateTime today, ICommonDataService dataService)
        {
            bool isPostedStaffKeyNull = row.IsNull("posted__staff_KEY");
            bool isPostedDateNull = row.IsNull("posted_date");

            // A posting date with no staff key is credited to the current staff member. Example:
            // on a modified row whose original key was null, the filled key differs from null, so
            // the check below also resets posted_date to today.
            if (isPostedStaffKeyNull && isPostedDateNull == false)
            {
                row["posted__staff_KEY"] = dataService.Authorization.StaffKey;
            }

            int? originalPostedStaffKey = null;

            if (row.HasVersion(DataRowVersion.Original))
            {
                originalPostedStaffKey = row.Field<int?>("posted__staff_KEY", DataRowVersion.Original);
            }

            int? newPostedStaffKey = null;

            if (row.HasVersion(DataRowVersion.Current))
            {
                newPostedStaffKey = row.Field<int?>("posted__staff_KEY", DataRowVersion.Current);
            }

            if (newPostedStaffKey.HasValue == true && newPostedStaffKey.Equals(originalPostedStaffKey) == false)
            {
                row["posted_date"] = today;
            }
        }

        /// <summary>
        /// Marks the row as posted and approved by the current staff member today, overwriting any
        /// values already there.
        /// </summary>
        private static void AssignDefaultPostingApprovalValues(DataRow invoiceRow, DateTime today, ICommonDataService dataService)
        {
            invoiceRow["posted__staff_KEY"] = dataService.Authorization.StaffKey;
            invoiceRow["posted_date"] = today;
            invoiceRow["approved__staff_KEY"] = dataService.Authorization.StaffKey;
            invoiceRow["approved_date"] = today;
        }

        /// <summary>
        /// Bit flags for what an invoice change touches, so one row can carry several at once; each
        /// value is a distinct power of two.
        /// </summary>
        [Flags]
        enum StateChangeEnums
        {
            None = 0,
            /// <summary>
            /// Set when the printed column changed, and on its own for unchanged rows under the
            /// approval bypass.
            /// </summary>
            Printing = 1,
            /// <summary>
            /// Set when any approval or posting staff key or date changed.
            /// </summary>
            ApprovePost = 2,
            /// <summary>
            /// Set for any other compared column change, or when billing decisions or their tax
            /// rows changed.
            /// </summary>
            AllOthers = 4
        }

        /// <summary>
        /// Sorts an invoice row's change into flags by comparing each column's versions, after
        /// checking that the row belongs to an invoice table.
        /// </summary>
        private StateChangeEnums DetermineStateChange(DataRow invoiceRow)
        {
            ValidateInvoiceForStateChangeDetermination(invoiceRow);

            // New and deleted rows count as every kind of change.
            if (invoiceRow.RowState == DataRowState.Added || invoiceRow.RowState == DataRowState.Deleted)
            {
                return StateChangeEnums.Printing | StateChangeEnums.ApprovePost | StateChangeEnums.AllOthers;
            }

            // Under the bypass, an unchanged row is treated as a print-only change, which
            // PerformPreUpdateModifications then skips.
            if (invoiceRow.RowState == DataRowState.Unchanged && _invoiceSecurity.BypassApprovalSecurity)
            {
                return StateChangeEnums.Printing;
            }

            // Without an Original version the columns cannot be compared, so every flag is
            // returned.
            if (!invoiceRow.HasVersion(DataRowVersion.Original))
            {
                return StateChangeEnums.Printing | StateChangeEnums.ApprovePost | StateChangeEnums.AllOthers;
            }

            var printingStateChange = StateChangeEnums.None;
            var approveStateChange = StateChangeEnums.None;
            var allOthersStateChange = StateChangeEnums.None;

            foreach (DataColumn column in invoiceRow.Table.Columns)
            {
                // Columns that are updated on every save are skipped, so they do not by themselves
                // mark an AllOthers change.
                if (column.ColumnName == "row_version" ||
                    column.ColumnName == "update_date_utc" ||
                    column.ColumnName == "update__staff_KEY" ||
                    column.ColumnName == "ledger_entry__row_version")
                {
                    continue;
                }

                // DataSetTools.IsModified decides each column; flags are only ever set, never
                // cleared, so several changed columns still add one bit per kind.
                var columnChanged = DataSetTools.IsModified(invoiceRow, column.ColumnName);

                if (columnChanged)
                {
                    switch (column.ColumnName)
                    {
                        case "printed":
                            printingStateChange = StateChangeEnums.Printing;
                            break;

                        case "approved__staff_KEY":
                        case "approved_date":
                        case "posted__staff_KEY":
                        case "posted_date":
                            approveStateChange = StateChangeEnums.ApprovePost;
                            break;

                        default:
                            allOthersStateChange = StateChangeEnums.AllOthers;
                            break;
                    }
                }
            }

            // Child rows are checked only when no invoice column has already set AllOthers, since
            // the result would be the same.
            if (allOthersStateChange == StateChangeEnums.None && HaveBillingDecisionsChanged(invoiceRow))
            {
                allOthersStateChange = StateChangeEnums.AllOthers;
            }

            return printingStateChange | approveStateChange | allOthersStateChange;
        }

        /// <summary>
        /// Reports whether any of this invoice's billing decisions, or any taxing-authority row of
        /// those decisions, is in Added, Deleted or Modified state; a missing Billing_Decision
        /// table gives false.
        /// </summary>
        private bool HaveBillingDecisionsChanged(DataRow invoiceRow)
        {
            DataTable billingDecisionTable = Table.DataSet.Tables["Billing_Decision"];

            if (billingDecisionTable == null)
            {
               return false; 
            }

            DataTable billingDecisionTaxingAuthorityTable =
                Table.DataSet.Tables["Billing_Decision_Taxing_Authority"];
            string filterString = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "invoice_KEY", invoiceRow["invoice_KEY"]);

            foreach (DataRow row in billingDecisionTable.Select(filterString))
            {
                if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Deleted ||
                    row.RowState == DataRowState.Modified)
                {
                    return true;
                }

                // A missing tax table skips the tax-row check without failing.
                if (billingDecisionTaxingAuthorityTable != null)
                {
                    string taJoinFilter = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", BillingDecisionTaxingAuthorityEntity.BillingDecisionKey, row["billing_decision_KEY"]);

                    foreach (
                        DataRow billingDecisionTaRow in billingDecisionTaxingAuthorityTable.Select(taJoinFilter))
                    {
                        if (billingDecisionTaRow.RowState == DataRowState.Added || billingDecisionTaRow.RowState == DataRowState.Deleted
                            || billingDecisionTaRow.RowState == DataRowState.Modified)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Throws unless the row is non-null and its table carries every Invoice entity column; a
        /// data set holding a Sheets_Invoice_Detail_Billing_View table also passes.
        /// </summary>
        private static void ValidateInvoiceForStateChangeDetermination(DataRow invoiceRow)
        {
            if (invoiceRow == null)
                throw new ArgumentNullException("invoiceRow");

            EntityTableCompareStates entityTableCompare = EntityTools.EntityTableCompare(invoiceRow.Table, InvoiceEntity.Instance);
            if (((entityTableCompare & EntityTableCompareStates.HasAllEntityColumns)
                 != EntityTableCompareStates.HasAllEntityColumns) 
                 && (invoiceRow.Table.DataSet.Tables.Contains("Sheets_Invoice_Detail_Billing_View") == false))
            {
                throw new ArgumentException("DataRow must be an Invoice Data Row.", "invoiceRow");
            }
        }

        /// <summary>
        /// Blocks deleting an approved invoice by setting a row error, unless the invoice's subtype
        /// is InvoiceRelief.
        /// </summary>
        private void ValidateInvoiceApprovalStatusOnDelete(DataRow invoiceRow)
        {
            // Values are read at the version returned by DataValidator.EarliestRowVersion; a
            // deleted row has no Current version to read.
            DataRowVersion earliestVersion = DataValidator.EarliestRowVersion(invoiceRow);

            var ledgerEntrySubtype =
                (LedgerEntrySubtype) invoiceRow["ledger_entry_subtype_KEY", earliestVersion];

            if (invoiceRow["approved__staff_KEY", earliestVersion].Equals(DBNull.Value) == false &&
                ledgerEntrySubtype.Equals(LedgerEntrySubtype.InvoiceRelief) == false)
            {
                invoiceRow.RowError = ServerStrings.InvoiceModule_UnpostToDeleteError(DataService.LanguageProvider.Language);
            }
        }

        /// <summary>
        /// Checks the two invoice format columns against the storage style for added and modified
        /// rows; deleted and unchanged rows pass untouched.
        /// </summary>
        private bool ValidateInvoiceFormat(DataRow row)
        {
            bool success = true;

            if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
            {
                string invoiceFormat = row["invoice_format"].ToString();
                object compressedInvoiceFormat = row["invoice_format_compressed"];

                // Text and compressed formats cannot both be present; this is reported as a row
                // error and the check fails.
                if (!string.IsNullOrEmpty(invoiceFormat) && !compressedInvoiceFormat.Equals(DBNull.Value))
                {
                    row.RowError = ServerStrings.InvoiceModule_InvoiceFormatInMultipleLocations(DataService.LanguageProvider.Language);
                    return false;
                }

                // For NvarcharMax, both format columns must be empty, or the storage style column
                // gets an error and the check fails. For VarbinaryMax, an empty compressed column
                // puts an error on the storage style column.
                switch ((InvoiceFormatStorageStyle)row["invoice_format_storage_style_KEY"])
                {
                    case InvoiceFormatStorageStyle.NvarcharMax:
                        if (!string.IsNullOrEmpty(invoiceFormat) ||
                            !compressedInvoiceFormat.Equals(DBNull.Value))
                        {
                            row.SetColumnError("invoice_format_storage_style_KEY",
                                ServerStrings.InvoiceModule_InvoiceFormatStoredError(DataService.LanguageProvider.Language));
                            return false;
                        }
                        break;
                    case InvoiceFormatStorageStyle.VarbinaryMax:
                        if (compressedInvoiceFormat.Equals(DBNull.Value))
                        {
                            row.SetColumnError("invoice_format_storage_style_KEY",
                                ServerStrings.InvoiceModule_InvoiceFormatNotFound(DataService.LanguageProvider.Language));
                        }
                        break;
                }
            }

            return success;
        }

        /// <summary>
        /// Validates each billing decision of the invoice in turn: sheet entry status first, then
        /// amounts, then the non-billable rule, each step only when the one before passed.
        /// </summary>
        private void ValidateBillingDecisions(DataRow invoiceRow)
        {
            var isImportInProgress = IsImportInProgress(invoiceRow);
            DataRow sheetEntryDetailBillingViewRow = null;
            string filterString = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "invoice_KEY", (int) invoiceRow["invoice_KEY"]);
            DataRow[] billingDecisionRows = Table.DataSet.Tables["Billing_Decision"].Select(filterString);

            foreach (DataRow billingDecisionRow in billingDecisionRows)
            {
                int sheetEntryKey = (int) billingDecisionRow["sheet_entry_KEY"];
                    
                if (Table.DataSet.Tables.Contains("Sheets_Invoice_Detail_Billing_View"))
                {
                    filterString = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", SheetsInvoiceDetailBillingViewEntity.SheetEntryKey, sheetEntryKey);
                    DataRow[] viewRows = Table.DataSet.Tables["Sheets_Invoice_Detail_Billing_View"].Select(filterString);
                    // Reset for each decision, so a view row matched for one sheet entry is not
                    // reused for the next.
                    sheetEntryDetailBillingViewRow = null;

                    if (viewRows.Length != 0)
                    {
                        sheetEntryDetailBillingViewRow = viewRows[0];
                    }
                }
                    
                var sheetEntryTable = Table.DataSet.Tables["Sheet_Entry"];
                // The sheet entry is found by primary key; a missing one makes
                // ValidateSheetEntryStatus throw.
                var sheetEntryRow = sheetEntryTable.Rows.Find(sheetEntryKey);
                  
                if (ValidateSheetEntryStatus(billingDecisionRow, sheetEntryRow))
                {
                    var ledgerEntrySubtype = (LedgerEntrySubtype)invoiceRow["ledger_entry_subtype_KEY"];

                    // When that column holds a value, the || short-circuits and
                    // ValidateBillingDecisionAmounts is not called, yet the non-billable check
                    // still runs.
                    var billingDecisionValuesCheck = !invoiceRow.IsNull(InvoiceEntity.DigitaProformaLedgerEntryKeyColumnDescriptor) // validate billing decisions only if proforma ledgerkey is empty
                        || ValidateBillingDecisionAmounts(billingDecisionRow, sheetEntryRow, sheetEntryDetailBillingViewRow, isImportInProgress, ledgerEntrySubtype);

                    if (billingDecisionValuesCheck)
                    {
                        ValidateNonbillableAmount(billingDecisionRow, sheetEntryRow, ledgerEntrySubtype);
                    }
                }
            }
        }
            
        /// <summary>
        /// A sheet entry can be billed only when it is posted and has no timer. Otherwise the
        /// decision's sheet_entry_KEY column gets an error and false is returned. Null arguments
        /// throw.
        /// </summary>
        private bool ValidateSheetEntryStatus(DataRow billingDecision, DataRow sheetEntry)
        {
            if (billingDecision == null)
                throw new ArgumentNullException("billingDecision");
            if (sheetEntry == null)
                throw new ArgumentNullException("sheetEntry");
            if (sheetEntry.IsNull("posted__staff_KEY"))
            {
                billingDecision.SetColumnError(
                    "sheet_entry_KEY",
                    ServerStrings.InvoiceModule_CannotBillSheetEntry(DataService.LanguageProvider.Language));
                return false;
            }
            
            if (!sheetEntry.IsNull("timer_KEY")) 
            {
                billingDecision.SetColumnError("sheet_entry_KEY", ServerStrings.InvoiceModule_CannotBillSheetEntryWithTimer(DataService.LanguageProvider.Language));
                return false;
            }

            return true;
        }
            
        /// <summary>
        /// Checks a decision's bill and adjustment against the sheet entry's open WIP amount, with
        /// separate rules for progress billings. Errors go on the decision row or one of its
        /// columns, and the result is then false.
        /// </summary>
        private bool ValidateBillingDecisionAmounts(DataRow billingDecisionRow, DataRow sheetEntryRow, 
            DataRow sheetEntryDetailBillingView, bool isImportInProgress, LedgerEntrySubtype ledgerEntrySubtype)
        {
            ThrowIfRowIsNullOrNotCurrent(billingDecisionRow, "billingDecisionRow");
            ThrowIfRowIsNullOrNotCurrent(sheetEntryRow, "sheetEntryRow");

            // skip validation for credits and relieves
            if (ledgerEntrySubtype == LedgerEntrySubtype.StandaloneRelief ||
                ledgerEntrySubtype == LedgerEntrySubtype.InvoiceRelief)
            {
                return true;
            }

            // The open amount starts from the sheet entry. When it is zero and no view row was
            // found, the server view is queried; a found view row overrides it instead.
            var wipAmount = (decimal) sheetEntryRow["live_open_amount"];
            var sheetEntryKey = (int)sheetEntryRow["sheet_entry_KEY"];

            if ((wipAmount == 0.0m && sheetEntryDetailBillingView == null))
            {
                var wipAmountResult = DataService.QueryScalar(Entities.SheetsInvoiceDetailBillingView
                    .Restrict(Fields.SheetEntryKey == sheetEntryKey)
                    .DropAllBut(Fields.LiveOpenAmount));

                // A null scalar keeps the zero.
                if (wipAmountResult != null)
                {
                    wipAmount = (decimal) wipAmountResult;
                }
            }
            else if (sheetEntryDetailBillingView != null)
            {
                wipAmount = (decimal) sheetEntryDetailBillingView[SheetsInvoiceDetailBillingViewEntity.LiveOpenAmount];
            }

            var billAmount = (decimal)billingDecisionRow["bill_amount"];
            var adjustment = (decimal)billingDecisionRow["adjustment"];


            if (billingDecisionRow.RowState != DataRowState.Added) // if row is not new, then update the Wip amount with original values
            {
                // Example: live open amount 50, with saved bill 100 and saved adjustment 0, gives
                // 150 to check against.
                wipAmount = wipAmount + (decimal)billingDecisionRow["bill_amount", DataRowVersion.Original]
                                      - (decimal)billingDecisionRow["adjustment", DataRowVersion.Original];
            }

            var sheetEntryType = (SheetEntryType) (int)sheetEntryRow["sheet_entry_type_KEY"];
            var isProgress = sheetEntryType == SheetEntryType.ProgressBilling;

            if (isProgress)
            {
                // Progress billings must carry no adjustment.
                if (adjustment != decimal.Zero)
                {
                    billingDecisionRow.SetColumnError(
                        "adjustment", 
                        ServerStrings.InvoiceModule_ProgressBillMustBeZero(DataService.LanguageProvider.Language));

                    return false;
                }

                bool billIsCredit = (billAmount < decimal.Zero);

                // The decision row must be the same sign. You cannot change the sign of the bill amount.
                if (billingDecisionRow.HasVersion(DataRowVersion.Original))
                {
                    var originalBillAmount =
                        (decimal) billingDecisionRow["bill_amount", DataRowVersion.Original];

                    var originalBillIsCredit = (originalBillAmount < decimal.Zero);

                    // Example: original 100 and new -20 is rejected; original 100 and new 40
                    // passes this check.
                    if (billIsCredit != originalBillIsCredit)
                    {
                        billingDecisionRow.SetColumnError(
                            "bill_amount", 
                            ServerStrings.InvoiceModule_BillAmountChangesProgressBill(DataService.LanguageProvider.Language));

                        return false;
                    }
                }
                
                bool billingDecisionIsNew = billingDecisionRow.RowState == DataRowState.Added;
                bool sheetEntryIsNew = sheetEntryRow.RowState == DataRowState.Added;

                // A new decision on a new sheet entry must not be a credit.
                if (billingDecisionIsNew && sheetEntryIsNew)
                {
                    if (billIsCredit)
                    {
                        billingDecisionRow.SetColumnError(
                            "bill_amount",
                            ServerStrings.InvoiceModule_ProgressBillMustBeGreaterThanZero(DataService.LanguageProvider.Language));

                        return false;
                    }
                }
                else if (billingDecisionIsNew && billIsCredit == false)
                {
                    // A new, non-negative decision on an existing sheet entry is rejected by
                    // default.
                    bool mustBePositive = true;

                    if (isImportInProgress)
                    {
                        // During an import, the server is asked whether any billing decision
                        // already exists for the sheet entry. When none exists the flag becomes
                        // false and the positive amount is allowed; a result that is not a bool
                        // keeps the default.
                        Expression allowNegativeProgressBillQuery = Expression.TrueTable.Extend(
                            new FieldReference("is_billed"),
                            Expression.Exists(
                                Entities.BillingDecision.
                                Restrict(
                                    Fields.SheetEntryKey == sheetEntryKey).
                                DropAllBut(Fields.BillingDecisionKey)));

                        var customQueryResult = DataService.QueryScalar(allowNegativeProgressBillQuery) as bool?;

                        if (customQueryResult.HasValue)
                        {
                            mustBePositive = customQueryResult.Value;
                        }
                    }

                    if (mustBePositive)
                    {
                        billingDecisionRow.SetColumnError(
                            "bill_amount",
                            ServerStrings.InvoiceModule_BillAmountMustBeLessThanZero(DataService.LanguageProvider.Language));
                        return false;
                    }
                }

                // A credit must not go past the open amount. Example: bill -50 with WIP -30 fails,
                // since -50 < -30; bill -20 passes.
                if (billIsCredit && billAmount < wipAmount)
                {
                    billingDecisionRow.RowError = ServerStrings.InvoiceModule_BillAmountMustBeLessThanWip(DataService.LanguageProvider.Language);
                    return false;
                }
            }
            else
            {
                // Non-progress amounts are checked by the Invoice table module's shared rule; any
                // non-empty message becomes the row error.
                string error = PracticeSchema.TableModules.Invoice.ValidateAdjustedAmount(
                    billAmount, adjustment, wipAmount,
                    DataService.LanguageProvider.Language, DataService.GetFormatProvider());

                if (!string.IsNullOrEmpty(error))
                {
                    billingDecisionRow.RowError = error;
                    return false;
                }
            }

            return true;
        }
            
        /// <summary>
        /// For non-billable activities, the decision must relieve the whole sheet entry amount: the
        /// negated adjustment, flipped back for InvoiceRelief, must equal amount. Example: amount
        /// 100 with adjustment -100 gives 100 and passes; adjustment -40 gives 40 and puts an error
        /// on adjustment.
        /// </summary>
        private void ValidateNonbillableAmount(DataRow billingDecision, DataRow sheetEntry, LedgerEntrySubtype ledgerEntrySubtype)
        {
            ActivityClass? activityClass;
            ActivityMethod? activityMethod;
            DetermineSheetEntryActvityStatus(sheetEntry, out activityClass, out activityMethod);

            if (activityClass.HasValue && activityClass.Value == ActivityClass.NonBillable)
            {
                var value = -billingDecision.Field<decimal>("adjustment");

                if (ledgerEntrySubtype == LedgerEntrySubtype.InvoiceRelief)
                {
                    // In case of invoice relief, the value is added instead of subtracted.
                    value = 0.0m - value;                    
                }

                if (value != (decimal) sheetEntry["amount"])
                {
                    billingDecision.SetColumnError(
                        "adjustment",
                        ServerStrings.InvoiceModule_NonBillableTimeCannotHavePartialRelief(DataService.LanguageProvider.Language));
                }
            }
        }
            
        /// <summary>
        /// Gets the activity class and method from the sheet entry's own columns, filling whichever
        /// is DBNull from the Activity row for activity_KEY. Each stays null when neither source
        /// has a value.
        /// </summary>
        private void DetermineSheetEntryActvityStatus(DataRow sheetEntry, out ActivityClass? activityClass, out ActivityMethod? activityMethod)
        {
            // These flags mean the value still has to be looked up; each turns false once the
            // sheet entry supplies it.
            bool classSet = true;
            bool methodSet = true;

            activityClass = null;
            activityMethod = null;

            if (sheetEntry["activity__activity_class_KEY"] != System.DBNull.Value)
            {
                classSet = false;
                activityClass = (ActivityClass)(int)sheetEntry["activity__activity_class_KEY"];
            }

            if (sheetEntry["activity__activity_method_KEY"] != System.DBNull.Value)
            {
                methodSet = false;
                activityMethod = (ActivityMethod)(int)sheetEntry["activity__activity_method_KEY"];
            }

            // Returns when both values came from the sheet entry, or when there is no activity key
            // to look up.
            if ((!classSet && !methodSet) || (sheetEntry["activity_KEY"] == System.DBNull.Value))
                return;

            var activityKey = (int)sheetEntry["activity_KEY"];
            // The data set's Activity table is preferred; if it is absent, the table of a freshly
            // fetched data set is used without being merged.
            var activityTable = sheetEntry.Table.DataSet.Tables["Activity"]
                ?? this.DataService.GetByKey("Activity", ActivityEntity.ActivityKey, activityKey).Tables["Activity"];

            if (activityTable == null)
            {
                return;
            }

            var filterString = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ActivityEntity.ActivityKey, activityKey);
            var activityRows = activityTable.Select(filterString);
            DataRow activityRow = null;

            // When the key is not in the table, the activity is fetched again and its first row is
            // used.
            if (activityRows.Length == 0)
            {
                DataSet activityDataSet = this.DataService.GetByKey("Activity", ActivityEntity.ActivityKey, activityKey);

                if (activityDataSet != null && activityDataSet.Tables.Contains("Activity") && activityDataSet.Tables["Activity"].Rows.Count > 0)
                {
                    activityRow = activityDataSet.Tables["Activity"].Rows[0];
                }
            }
            else
            {
                activityRow = activityRows[0];
            }

            if (activityRow == null)
            {
                return;
            }

            // Only values still missing are taken from the activity row, so the sheet entry's own
            // values win.
            if (classSet && activityRow[ActivityEntity.ActivityClassKey] != DBNull.Value)
            {
                activityClass = (ActivityClass)(int)activityRow[ActivityEntity.ActivityClassKey];
            }

            if (methodSet && activityRow[ActivityEntity.ActivityMethodKey] != DBNull.Value)
            {
                activityMethod = (ActivityMethod)(int)activityRow[ActivityEntity.ActivityMethodKey];
            }
        }

        /// <summary>
        /// Throws for a null row, and for a detached or deleted one, whose current values cannot be
        /// read.
        /// </summary>
        private static void ThrowIfRowIsNullOrNotCurrent(DataRow row, string argumentName)
        {
            if (row == null)
                throw new ArgumentNullException(argumentName);

            if (row.RowState == DataRowState.Detached || row.RowState == DataRowState.Deleted)
                throw new ArgumentException("The row has been detached or deleted.", argumentName);
        }

        /// <summary>
        /// Import is signalled by the mere presence of the import_in_progress column, not by its
        /// value; a null row or a row with no table throws.
        /// </summary>
        private static bool IsImportInProgress(DataRow invoice)
        {
            if (invoice == null)
            {
                throw new ArgumentNullException("invoice");
            }

            if (invoice.Table == null)
            {
                throw new ArgumentException("The invoice row is not attached to a table.", "invoice");
            }

            return invoice.Table.Columns.Contains("import_in_progress");
        }

        /// <summary>
        /// Previewing is signalled by a previewing_invoice key in the table's extended properties;
        /// a row with no table is not previewing.
        /// </summary>
        private static bool IsPreviewingInvoice(DataRow invoice)
        {
            return (invoice.Table != null 
                && invoice.Table.ExtendedProperties.ContainsKey("previewing_invoice"));
        }
    }
}
