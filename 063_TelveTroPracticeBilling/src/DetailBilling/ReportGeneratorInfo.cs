using System;
using System.ComponentModel;
using System.Data;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Reports;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Billing.DetailBilling
{
    /// <summary>
    ///    Information needed to request and generate an 
    ///    Invoice Report.
    /// </summary>
    public class ReportGeneratorInfo : Component
    {
        private DataSet _reportInformation;
        private BillingReviewInvoicesFacade _reportUpdateData;
        private readonly bool _enableDraftOption;

        /// <summary>
        ///    Gets the report information.
        /// </summary>
        /// <value>The report information.</value>
        public DataSet ReportInformation {
            get { return _reportInformation;}
        }

        /// <summary>
        ///    Gets the report update data.
        /// </summary>
        /// <value>The report update data.</value>
        public BillingReviewInvoicesFacade ReportUpdateData {
            get { return _reportUpdateData; }
        }

        /// <summary>
        ///    Copies the invoice and its data set.
        /// </summary>
        public static InvoiceModel CopyInvoice(InvoiceModel invoice) {
            if (invoice == null) {
                throw new ArgumentNullException("invoice");
            }
            if (invoice.DataSourceRow == null) {
                throw new ArgumentException("The invoice.DataSourceRow cannot be null.");
            }
            DataSet sourceDS = invoice.DataSourceRow.Table.DataSet;

            // clone the dataset because we don't want to save what we change here.
            DataSet ds = sourceDS.Clone();
            // Constraints stay off while rows are imported one table at a time, so a child row can
            // arrive before its parent without failing; turning them back on checks the whole copy
            // at once.
            ds.EnforceConstraints = false;
            try {
                foreach (DataTable sourceDT in sourceDS.Tables) {
                    ImportTable(sourceDT, ds.Tables[sourceDT.TableName]);
                }

                // Use default values for tables that contain required data.
                DefaultIfNull(ds.Tables["Invoice"]);
                DefaultIfNull(ds.Tables["Sheet_Entry"]);
                DefaultIfNull(ds.Tables["Billing_Decision"]);
                ds.EnforceConstraints = true;
            } catch (ConstraintException) {
                // A copy that breaks a constraint yields null rather than an exception; Initialize
                // turns that null into the preview failure prompt.
                return null;
            }

            // The copy must hold exactly one invoice row; zero or several rows also yield null.
            if (ds.Tables["Invoice"].Rows.Count != 1) {
                return null;
            }

            DataRow targetInvoiceRow = ds.Tables["Invoice"].Rows[0];
            // The new model starts with no data service and gets a clone of the source's, so the
            // copy never shares the original's service instance.
            InvoiceModel newInvoice = new InvoiceModel(targetInvoiceRow, null);
            if (invoice.DataService != null) {
                newInvoice.DataService = invoice.DataService.Clone();
            }
            return newInvoice;
        }

        /// <summary>
        ///    Releases the unmanaged resources used by the <see cref="ReportGeneratorInfo"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (ReportInformation != null) {
                    ReportInformation.Dispose();
                }
                if (ReportUpdateData != null) {
                    ReportUpdateData.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        public ReportGeneratorInfo(InvoiceModel invoice)
            : this(invoice, true)
        {}

        public ReportGeneratorInfo(InvoiceModel invoice, bool enableDraftOption){
            if (invoice == null) {
                throw new ArgumentNullException("invoice");
            }
            if (invoice.DataSourceRow == null) {
                throw new ArgumentException("The invoice.DataSourceRow cannot be null.");
            }

            _enableDraftOption = enableDraftOption;
            // An update is only forced for an editable invoice with unsaved changes;
            // EnsureInvoiceIsPosted may force one as well.
            Initialize(invoice, invoice.IsEditableInvoice && invoice.IsDirty);
        }

        private void Initialize(InvoiceModel invoice, bool updateRequired) {

            // The copy is disposed when this block ends, so everything kept must be built from it
            // before then: the update facade and the report data set.
            using ( InvoiceModel invoiceCopy = CopyInvoice(invoice)) {

                // If unable to create copy, throw error.
                if (invoiceCopy == null) {
                    throw new ApplicationException(BillingStrings.DetailBilling_PreviewCopyFailedPrompt);
                }

                // For any unsaved invoice, calculations and draft constants should be
                // up-to-date.

                // Until there is a mechanism to avoid saving unsaved changes invoice is 
                // located under Billing-Review, update has to be performed to ensure 
                // any changes that were made are applied to draft constants.  

                bool updateData = updateRequired;

                // Stamping approver or poster on the copy changes its data, so the draft constants
                // must then be recalculated even if the invoice itself was clean.
                if ( EnsureInvoiceIsPosted(invoiceCopy)) {
                    updateData = true;
                }

                if (updateData){
                    // PrepareForSave runs on the copy only; the caller's invoice and its data set
                    // are left untouched.
                    invoiceCopy.PrepareForSave();
                    _reportUpdateData = CreateReportUpdateData(invoiceCopy.DataSet);
                }else{
                    _reportUpdateData = GetReadonlyInvoiceReportUpdateData(invoiceCopy);
                }

                _reportInformation = CreateReportInformation(invoiceCopy.DataSourceRow);
            }
        }

        /// <summary>
        /// Fills a missing approver and poster with the current staff key so the report can print
        /// as if posted. Returns true when either key was filled.
        /// </summary>
        private static bool EnsureInvoiceIsPosted(InvoiceModel invoice) {
            if (invoice == null) {
                throw new ArgumentNullException("invoice");
            }
            bool posted = false;

            // default values if not approved or posted.
            if (!invoice.Approved_staffKEY.HasValue) {
                invoice.Approved_staffKEY = ServiceManager.CurrentAuthorization.StaffKey;
                posted = true;
            }

            if (!invoice.Posted_staffKEY.HasValue) {
                invoice.Posted_staffKEY = ServiceManager.CurrentAuthorization.StaffKey;
                posted = true;
            }
            return posted;
        }

        /// <summary>
        /// Builds update data for an invoice that needs no recalculation: only the Invoice rows are
        /// copied, and the detail view table is added with its schema but no rows.
        /// </summary>
        private static BillingReviewInvoicesFacade GetReadonlyInvoiceReportUpdateData(IModel invoice) {
            BillingReviewInvoicesFacade target = GetEmptyReportUpdateData();
            ImportTable(invoice.DataSourceRow.Table.DataSet.Tables["Invoice"], target.Tables["Invoice"]);
            target.Merge(invoice.DataSourceRow.Table.DataSet.Tables["Sheets_Invoice_Detail_Billing_View"].Clone());
            // AcceptChanges marks every imported row unchanged, so the facade holds no pending
            // edits.
            target.AcceptChanges();
            return target;
        }

        private static void ImportTable(DataTable source, DataTable target) {
            if (source == null) {
                throw new ArgumentNullException("source");
            }
            if (target == null) {
                throw new ArgumentNullException("target");
            }
            foreach (DataRow row in source.Rows) {
                // A row in the middle of an edit holds a proposed version. EndEdit commits it so
                // ImportRow takes the edited values; BeginEdit in finally puts the row back into
                // edit mode even when the import fails.
                bool isEdit = row.RowState != DataRowState.Deleted && row.HasVersion(DataRowVersion.Proposed);
                if (isEdit) {
                    row.EndEdit();
                }
                try {
                    target.ImportRow(row);
                } catch (DataException ex) {
                    // An import failure is rethrown with the user-facing preview prompt, with the
                    // original exception kept as the inner exception.
                    throw new ApplicationException(BillingStrings.DetailBilling_PreviewImportBillingDataFailedPrompt, ex);
                } finally {
                    if (isEdit) {
                        row.BeginEdit();
                    }
                }
            }
        }

        private static BillingReviewInvoicesFacade GetEmptyReportUpdateData() {
            // Only the schema from the temporary data set is merged into the facade, and the
            // temporary set is disposed before the facade is returned.
            using ( DataSet ds = GetEmptyBillingDataSet()) {
                //Create new ReportGenerationData facade instance
                BillingReviewInvoicesFacade reportData = new BillingReviewInvoicesFacade();

                //Initialize the ReportGenerationData's DataSet
                reportData.Initialize();

                //Merge the current Invoice's Data
                reportData.Merge(ds);

                return reportData;
            }
        }

        private static DataSet GetEmptyBillingDataSet() {
            DataSet ds = InvariantCulture.NewDataSet();

            // Need to get EngagementTemplate so we can build the BillingDecision LICODE
            EngagementTemplateEntity.Instance.FillSchema(ds, false);

            // Get Billing data.
            BillingDecisionEntity.Instance.FillSchema(ds, false);
            InvoiceEntity.Instance.FillSchema(ds, false);
            BillingDecisionTaxingAuthorityEntity.Instance.FillSchema(ds, false);
            SheetEntryEntity.Instance.FillSchema(ds, false);
            ActivityListEntity.Instance.FillSchema(ds, false);
            // Relations are added only after every table's schema is filled, since they join
            // tables loaded above.
            EntityTools.AddRelations(ServiceManager.CurrentDataService, ds);

            return ds;
        }

        private static BillingReviewInvoicesFacade CreateReportUpdateData(DataSet invoiceData) {
            if (invoiceData == null) {
                throw new ArgumentNullException("invoiceData");
            }

            BillingReviewInvoicesFacade target;

            // Make sure the invoice data set includes the Invoice and Sheets_Invoice_Detail_Billing_View tables.
            using ( DataSet dsTemp = CreateBillingData(invoiceData)) {
                target = new BillingReviewInvoicesFacade();
                target.Initialize();
                // Merging an empty clone brings in the schema of every table, so the import loop
                // below finds a matching target for each source table.
                using ( DataSet dsBillingReadOnlyTables = dsTemp.Clone()) {
                    target.Merge(dsBillingReadOnlyTables);
                }

                // Use trycatch to do our best to sync subdata if possible.
                try {
                    target.EnforceConstraints = false;
                    foreach (DataTable source in dsTemp.Tables) {
                        DataTable targetTable = target.Tables[source.TableName];
                        if (targetTable != null) {
                            // Tables the facade does not define are skipped instead of failing.
                            ImportTable(source, target.Tables[source.TableName]);
                        }
                    }
                } catch (ArgumentException) {
                    // nothing to do if any of the required objects are not present, or many
                    // to many tables where  constraints might fail.  In the event required objects are not present
                    // report failure, in the event of constraints will just let constraint check
                    // be reported.
                }
            }
            try {
                // Constraints are checked even when the import stopped early on an
                // ArgumentException, so a broken relation is reported with the update-data prompt.
                target.EnforceConstraints = true;
            } catch (ConstraintException ex) {
                throw new ApplicationException(BillingStrings.DetailBilling_PreviewCreateUpdatedDataFailedPrompt, ex);
            }
            return target;
        }

        private static DataSet CreateBillingData(DataSet invoiceData) {
            DataSet target = GetEmptyBillingDataSet();

            try {
                target.EnforceConstraints = false;

                // The detail view table is added as an empty clone first, so ImportTable has a
                // target table with a matching schema.
                target.Merge(invoiceData.Tables["Sheets_Invoice_Detail_Billing_View"].Clone());
                ActivityEntity.Instance.FillSchema(target, false);
                ImportTable(invoiceData.Tables["Invoice"], target.Tables["Invoice"]);
                ImportTable(invoiceData.Tables["Sheet_Entry"], target.Tables["Sheet_Entry"]);
                ImportTable(invoiceData.Tables["Billing_Decision"], target.Tables["Billing_Decision"]);
                ImportTable(invoiceData.Tables["Billing_Decision_Taxing_Authority"],
                            target.Tables["Billing_Decision_Taxing_Authority"]);
                ImportTable(invoiceData.Tables["Sheets_Invoice_Detail_Billing_View"],
                            target.Tables["Sheets_Invoice_Detail_Billing_View"]);
                ImportTable(invoiceData.Tables["Activity"], target.Tables["Activity"]);

                // The Invoice, Sheet_Entry, and Billing_Decision columns can contain null values, which 
                // are not handled by the reports properly (propagate null values).
                // Update the merged tables with non-null values for these columns.

                DataRow rootInvoiceRow = target.Tables["Invoice"].Rows[0];

                foreach (DataColumn column in target.Tables["Invoice"].Columns) {
                    if ((column.AllowDBNull == false)) {
                        DefaultIfNull(rootInvoiceRow, column.ColumnName);
                    }
                }

                foreach (DataRow row in target.Tables["Sheet_Entry"].Rows) {
                    if (row.RowState == DataRowState.Deleted) {
                        continue;
                    }

                    // Check for a new adjustment entry which has not been posted or approved. 
                    // If it has not - approve it for billing.
                    SheetEntryType sheetEntryType = (SheetEntryType) row["sheet_entry_type_KEY"];
                    // Only adjustment entries added in this session are approved and posted;
                    // stored adjustments keep their state.
                    if (row.RowState == DataRowState.Added && (sheetEntryType == SheetEntryType.ProgressBilling || sheetEntryType == SheetEntryType.AdjustmentNonBillingEntry)) {
                        bool isPostedFromBilledStatus;
                        PracticeSchema.TableModules.SheetEntry.ApproveAndPostAdjustmentEntry(row, out isPostedFromBilledStatus, ServiceManager.CurrentDataService);

                        // In certain situations, an adjustment entry being posted
                        // cannot normally have an actitivity.  However, as part of report generation
                        // we always post the adjustment (since it means all future adjustments records
                        // can be generated with a posted state) so we populate that value with the values
                        // necessary to allow the report to print.
                        if (isPostedFromBilledStatus &&
                            row.IsNull("activity__activity_class_KEY") && !row.IsNull("activity_KEY")) {
                            // Falls back to -1 when the activity key matches no row or only a
                            // deleted row.
                            row["activity__activity_class_KEY"] = GetActivityClassKeyFromActivityKey(invoiceData, (int) row["activity_KEY"]);
                        }
                    }

                    DataRowState currentSheetEntryState = row.RowState;
                    foreach (DataColumn column in target.Tables["Sheet_Entry"].Columns) {
                        if ((column.AllowDBNull == false)) {
                            DefaultIfNull(row, column.ColumnName);
                        }
                    }
                    // Default if null will transform all unchanged rows into a row
                    // in a changed state.  ReportRequestBuilder approach to saving
                    // changes is to commit them.
                    if (currentSheetEntryState == DataRowState.Unchanged && row.RowState != DataRowState.Unchanged) {
                        // Unchanged rows that were only filled with defaults are accepted again,
                        // so they do not count as pending changes in the update data.
                        row.AcceptChanges();
                    }
                }

                foreach (DataRow row in target.Tables["Billing_Decision"].Rows) {
                    if (row.RowState == DataRowState.Deleted) {
                        continue;
                    }

                    foreach (DataColumn column in target.Tables["Billing_Decision"].Columns) {
                        if ((column.AllowDBNull == false)) {
                            DefaultIfNull(row, column.ColumnName);
                        }
                    }
                }

                // Any failure in this block, constraint checks included, surfaces as the
                // update-data prompt.
                target.EnforceConstraints = true;
            } catch (Exception ex) {
                throw new ApplicationException(BillingStrings.DetailBilling_PreviewCreateUpdatedDataFailedPrompt, ex);
            }
            return target;
        }

        private static void DefaultIfNull(DataTable table) {
            foreach (DataRow row in table.Rows) {
                if (row.RowState == DataRowState.Deleted) {
                    continue;
                }
                foreach (DataColumn column in table.Columns) {
                    // Read-only columns are skipped because assigning to them throws.
                    if (!column.ReadOnly) {
                        if (!column.AllowDBNull) {
                            DefaultIfNull(row, column.ColumnName);
                        }
                    }
                }
            }
        }

        private static void DefaultIfNull(DataRow row, string columnName) {
            if (row.RowState == DataRowState.Deleted) {
                return;
            }
            // Only a null or DBNull value gets a default; any existing value, including zero or an
            // empty string, is kept.
            if (row[columnName] != null && row[columnName] != DBNull.Value) {
                return;
            }

            // Check types to determine default value.
            if (row.Table.Columns[columnName].DataType == typeof (string)) {
                row[columnName] = string.Empty;
            } else if (row.Table.Columns[columnName].DataType == typeof (DateTime)) {
                row[columnName] = DateTime.Today;
            } else if (row.Table.Columns[columnName].DataType == typeof (decimal)) {
                row[columnName] = 0m;
            } else if (row.Table.Columns[columnName].DataType == typeof (int) && columnName.Contains("staff_KEY")) {
                row[columnName] = ServiceManager.CurrentAuthorization.StaffKey;
            } else {
                // All other types get the boxed int 0, which fits int columns; other types rely on
                // the data set converting it.
                row[columnName] = 0;
            }
        }

        private static int GetActivityClassKeyFromActivityKey(DataSet ds, int activityKEY) {
            // The formatter builds a select expression such as activity_KEY = 42.
            DataRow[] result = ds.Tables["Activity"].Select(String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                                                "activity_KEY", activityKEY));

            if (result.Length != 1) {
                return -1;
            }

            if (result[0].RowState == DataRowState.Deleted) {
                return -1;                
            }

            return (int)result[0][ActivityEntity.ActivityClassKey];
        }

        private DataSet CreateReportInformation(DataRow invoiceRow) {
            if (invoiceRow == null) {
                throw new ApplicationException(BillingStrings.DetailBilling_PreviewCreateUpdatedDataFailedPrompt);
            }

            DataSet dsReportInformation = ServiceManager.CurrentDataService.Get("Report_Definition", null,
                                                                                NameValuePair.Build("report_type_KEY", ReportType.Invoice));
            // Adds the report request schema to the definitions before the request is built into
            // it.
            ReportRequestEntity.Instance.FillSchema(dsReportInformation, false);

            // Can alter _reportInformation to contain reports appropriate to a 
            // particular invoice (sheet entry types or unbilled clients).
            ReportRequestBuilder.BuildInvoiceRequest(dsReportInformation, invoiceRow, _enableDraftOption, false);
            return dsReportInformation;
        }
    }
}
