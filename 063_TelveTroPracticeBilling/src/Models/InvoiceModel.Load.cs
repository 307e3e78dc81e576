// Stand-in (continued) for the missing InvoiceModel: the invoice DataSet's tables and relations, loading a new
// invoice (the clients' open WIP as unbilled billing decisions) or a saved one, and getting it ready to save.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Billing.Models
{
    public partial class InvoiceModel
    {
        /// <summary>The relations the billing models follow: name, parent table, child table, parent column, child column.</summary>
        private static readonly string[][] Relations =
        {
            new[] { InvoiceEntity.RelationToClient, "Client", "Invoice", "client_KEY", "client_KEY" },
            new[] { "FK_Billing_Decision__Invoice", "Invoice", "Billing_Decision", "invoice_KEY", "invoice_KEY" },
            new[] { "Billing_Decision_Sheet_Entry", "Billing_Decision", "Sheet_Entry", "sheet_entry_KEY", "sheet_entry_KEY" },
            new[] { "Billing_Decision_Billing_Decision_Taxing_Authority", "Billing_Decision", "Billing_Decision_Taxing_Authority", "billing_decision_KEY", "billing_decision_KEY" },
            new[] { "Billing_Decision_Taxing_Authority_Taxing_Authority", "Billing_Decision_Taxing_Authority", "Taxing_Authority", "taxing_authority_KEY", "taxing_authority_KEY" },
            new[] { "Sheet_Entry_Sheets_Invoice_Detail_Billing_View", "Sheet_Entry", "Sheets_Invoice_Detail_Billing_View", "sheet_entry_KEY", "sheet_entry_KEY" },
            new[] { "Sheet_Entry_Client", "Sheet_Entry", "Client", "client_KEY", "client_KEY" },
            new[] { "Sheet_Entry_Engagement", "Sheet_Entry", "Engagement", "engagement_KEY", "engagement_KEY" },
            new[] { "Sheet_Entry_Project", "Sheet_Entry", "Project", "project_KEY", "project_KEY" },
            new[] { "Sheet_Entry_Activity", "Sheet_Entry", "Activity", "activity_KEY", "activity_KEY" },
            new[] { "Sheet_Entry_Staff", "Sheet_Entry", "Staff", "staff_KEY", "staff_KEY" },
            new[] { "Engagement_Engagement_Template", "Engagement", "Engagement_Template", "engagement_template_KEY", "engagement_template_KEY" },
            new[] { "Engagement_Tax_Area_Taxing_Authority", "Engagement", "Tax_Area_Taxing_Authority", "tax_area_KEY", "tax_area_KEY" },
            new[] { "Tax_Area_Taxing_Authority_Taxing_Authority", "Tax_Area_Taxing_Authority", "Taxing_Authority", "taxing_authority_KEY", "taxing_authority_KEY" },
            new[] { "Project_Project_Template", "Project", "Project_Template", "project_template_KEY", "project_template_KEY" },
            new[] { "Activity_Activity_Method", "Activity", "Activity_Method", "activity_method_KEY", "activity_method_KEY" },
        };

        /// <summary>
        /// Adds to the set the invoice tables (schema of the entities) and the relations between them that the billing
        /// models follow. Tables and relations already there are kept, so it may run more than once.
        /// </summary>
        public static void ConfigureDataSet(DataSet ds)
        {
            if (ds == null)
                throw new ArgumentNullException(nameof(ds));

            foreach (string[] relation in Relations)
            {
                FillTable(ds, relation[1]);
                FillTable(ds, relation[2]);
            }
            FillTable(ds, "Invoice_Office");

            // A new invoice has no number until the save gives it one.
            DataColumn invoiceNumber = ds.Tables[InvoiceEntity._TableName].Columns[InvoiceEntity.InvoiceNumber];
            if (invoiceNumber != null)
                invoiceNumber.AllowDBNull = true;

            // A billing decision with no bill amount (and so no adjustment) is WIP not billed on this invoice; such
            // rows are dropped by PrepareForSave before the save.
            DataTable billingDecisions = ds.Tables[BillingDecisionEntity._TableName];
            foreach (string column in new[] { BillingDecisionEntity.BillAmount, BillingDecisionEntity.Adjustment })
                if (billingDecisions.Columns.Contains(column))
                {
                    billingDecisions.Columns[column].AllowDBNull = true;
                    billingDecisions.Columns[column].DefaultValue = DBNull.Value;
                }

            // New rows get temporary negative keys until the save gives them their real ones (the keyed tables of a
            // DetailBillingDataSet come without them).
            foreach (DataTable table in ds.Tables)
            {
                if (table.PrimaryKey.Length != 1 || table.PrimaryKey[0].DataType != typeof(int) || table.PrimaryKey[0].AutoIncrement)
                    continue;
                int lowest = table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && !(r[table.PrimaryKey[0]] is DBNull))
                    .Select(r => (int)r[table.PrimaryKey[0]]).DefaultIfEmpty(0).Min();
                table.PrimaryKey[0].AutoIncrementSeed = Math.Min(lowest, 0) - 1;
                table.PrimaryKey[0].AutoIncrementStep = -1;
                table.PrimaryKey[0].AutoIncrement = true;
            }

            foreach (string[] relation in Relations)
            {
                if (ds.Relations.Contains(relation[0]))
                    continue;
                DataColumn parent = ds.Tables[relation[1]].Columns[relation[3]];
                DataColumn child = ds.Tables[relation[2]].Columns[relation[4]];
                if (parent == null || child == null || parent.DataType != child.DataType)
                    continue;
                ds.Relations.Add(new DataRelation(relation[0], parent, child, false));
            }
        }

        private static void FillTable(DataSet ds, string tableName)
        {
            IEntity entity;
            if (EntityFactory.Instance.TryCreateBusinessEntity(tableName, out entity))
                entity.FillSchema(ds);
            else if (!ds.Tables.Contains(tableName))
                ds.Tables.Add(tableName);
        }

        /// <summary>The adapter that fills an invoice set (invoice first, then its related tables).</summary>
        public static ICommonDataAdapter CreateInvoiceDataAdapter(DataSet ds)
        {
            return ServiceManager.CurrentDataService.CreateDataAdapter(ds, InvoiceEntity._TableName);
        }

        #region loading

        /// <summary>
        /// Starts a new invoice for the info's principal client: an invoice row dated today (due after the client's
        /// days to due date) and an unbilled billing decision for every open WIP entry of the info's clients.
        /// </summary>
        public void LoadNew(InvoiceInfo info)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            DataSet ds = DataSet ?? DataSourceRow?.Table.DataSet;
            if (ds == null)
                throw new InvalidOperationException("The invoice model has no data set to load into.");
            LoadNew(info, ds);
        }

        private void LoadNew(InvoiceInfo info, DataSet ds)
        {
            ConfigureDataSet(ds);
            if (DataService == null)
                DataService = ServiceManager.CurrentDataService;
            Info = info;

            int clientKey = info.PrincipalClientKey > 0 ? info.PrincipalClientKey : info.ClientBillingInfos.Select(c => c.ClientKey).FirstOrDefault();
            DateTime invoiceDate = info.InvoiceDate > DateTime.MinValue ? info.InvoiceDate.Date : InvoiceDateDefault;
            // The client gives the days to the due date and the invoice format (else the firm's format).
            DataRow clientRow = DataService == null ? null
                : DataService.QueryRow(Entities.Client.Restrict(Fields.ClientKey == clientKey).DropAllBut(Fields.DaysToDueDate, Fields.InvoiceReportDefinitionKey));

            DataTable invoiceTable = ds.Tables[InvoiceEntity._TableName];
            DataRow row = invoiceTable.NewRow();
            if (info.InvoiceKey > 0)
                row[InvoiceEntity.InvoiceKey] = info.InvoiceKey;
            row[InvoiceEntity.ClientKey] = clientKey;
            row[InvoiceEntity.InvoiceNumber] = info.InvoiceNumber > 0 ? info.InvoiceNumber : DBNull.Value;
            row[InvoiceEntity.InvoiceDate] = invoiceDate;
            row[InvoiceEntity.DueDate] = invoiceDate.AddDays(clientRow?["days_to_due_date"] as int? ?? 0);
            row[InvoiceEntity.BilledDate] = DateTime.Today;
            object reportDefinitionKey = clientRow?["invoice__report_definition_KEY"];
            if ((reportDefinitionKey == null || reportDefinitionKey is DBNull) && DataService != null)
                reportDefinitionKey = FirmSettings.Instance.InvoiceReportDefinitionKey;
            row[InvoiceEntity.ReportDefinitionKey] = reportDefinitionKey ?? DBNull.Value;
            row[InvoiceEntity.Reference] = string.Empty;
            row[InvoiceEntity.Comments] = string.Empty;
            row[InvoiceEntity.LedgerEntrySubtypeKey] = (int)LedgerEntrySubtype.Normal;
            foreach (string amount in new[] { InvoiceEntity.Amount, InvoiceEntity.TimeAmountBilled, InvoiceEntity.TimeAmountAdjusted, InvoiceEntity.ExpenseAmountBilled, InvoiceEntity.ExpenseAmountAdjusted, InvoiceEntity.ProgressAmountBilled, InvoiceEntity.Surcharge, InvoiceEntity.Discount, InvoiceEntity.SalesTax, InvoiceEntity.ServiceTax })
                row[amount] = 0m;
            row[InvoiceEntity.Printed] = false;
            if (DataService != null)
                row[InvoiceEntity.BilledStaffKey] = DataService.Authorization.StaffKey;
            invoiceTable.Rows.Add(row);
            DataSourceRow = row;
            ResolveWipDate();

            if (DataService != null)
            {
                foreach (ClientBillingInfo clientInfo in info.ClientBillingInfos)
                    LoadOpenWip(ds, clientInfo);
            }
            DefaultNewBillingDecisionRows(info);
            UpdateReference(null);
            _cachedValues.Clear();
            IsDirty = false;
        }

        /// <summary>Loads the client's open sheet entries up to the WIP date and adds an unbilled decision for each one not on the invoice.</summary>
        private void LoadOpenWip(DataSet ds, ClientBillingInfo clientInfo)
        {
            Expression criteria = Fields.ClientKey == clientInfo.ClientKey & Fields.EntryDate <= WipDate.Date;
            if (clientInfo.EngagementKeys.Count > 0)
                criteria = criteria & Fields.EngagementKey.In(clientInfo.EngagementKeys.Select(k => new Expression(k)).ToArray());
            if (clientInfo.ProjectKeys.Count > 0)
            {
                Expression projects = Fields.ProjectKey.In(clientInfo.ProjectKeys.Select(k => new Expression(k)).ToArray());
                criteria = criteria & (clientInfo.NullProjectKeyExists ? projects | Fields.ProjectKey.IsNull() : projects);
            }
            Expression openEntries = Entities.SheetEntry.Restrict(criteria).DropAllBut(Fields.SheetEntryKey)
                .Restrict(Fields.SheetEntryKey.In(Entities.SheetsInvoiceDetailBillingView.Restrict(Fields.LiveOpenAmount != 0m | Fields.LiveOpenUnits != 0m).DropAllBut(Fields.SheetEntryKey)));

            DataService.CreateDataAdapter(ds, SheetEntryEntity._TableName).Fill(ds, Fields.SheetEntryKey.In(openEntries));
            DataService.CreateDataAdapter(ds, "Sheets_Invoice_Detail_Billing_View").Fill(ds, Fields.SheetEntryKey.In(openEntries));

            var billed = new HashSet<int>(ds.Tables[BillingDecisionEntity._TableName].Rows.Cast<DataRow>()
                .Where(r => r.RowState != DataRowState.Deleted).Select(r => r.Field<int>("sheet_entry_KEY")));
            foreach (DataRow sheetRow in ds.Tables[SheetEntryEntity._TableName].Rows)
            {
                if (sheetRow.RowState == DataRowState.Deleted || !Equals(sheetRow["client_KEY"], clientInfo.ClientKey))
                    continue;
                int sheetEntryKey = sheetRow.Field<int>("sheet_entry_KEY");
                if (billed.Add(sheetEntryKey))
                    AddBillingDecision(ds, sheetEntryKey);
            }
        }

        private void AddBillingDecision(DataSet ds, int sheetEntryKey)
        {
            DataTable table = ds.Tables[BillingDecisionEntity._TableName];
            DataRow row = table.NewRow();
            row[BillingDecisionEntity.SheetEntryKey] = sheetEntryKey;
            row[BillingDecisionEntity.InvoiceKey] = InvoiceKEY;
            table.Rows.Add(row);
        }

        /// <summary>
        /// Loads the saved invoice with its billing decisions and their sheet entries through the given adapters
        /// (created here when missing) and, while the invoice may be changed, the client's other open WIP.
        /// </summary>
        public InvoiceDataAdapterSet LoadInvoice(int invoiceKey, InvoiceInfo info, InvoiceDataAdapterSet adapters)
        {
            DataSet ds = DataSet ?? DataSourceRow?.Table.DataSet;
            if (ds == null)
                throw new InvalidOperationException("The invoice model has no data set to load into.");
            return LoadInvoice(invoiceKey, info, adapters, ds);
        }

        private InvoiceDataAdapterSet LoadInvoice(int invoiceKey, InvoiceInfo info, InvoiceDataAdapterSet adapters, DataSet ds)
        {
            if (adapters == null)
                adapters = new InvoiceDataAdapterSet();
            ConfigureDataSet(ds);
            if (DataService == null)
                DataService = ServiceManager.CurrentDataService;
            Info = info;

            if (adapters.InvoiceAdapter == null)
                adapters.InvoiceAdapter = DataService.CreateDataAdapter(ds, InvoiceEntity._TableName);
            adapters.InvoiceAdapter.Fill(ds, Fields.InvoiceKey == invoiceKey);

            Expression sheetEntryKeys = Entities.BillingDecision.Restrict(Fields.InvoiceKey == invoiceKey).DropAllBut(Fields.SheetEntryKey);
            DataService.CreateDataAdapter(ds, BillingDecisionEntity._TableName).Fill(ds, Fields.InvoiceKey == invoiceKey);
            if (adapters.SheetEntryAdapter == null)
                adapters.SheetEntryAdapter = DataService.CreateDataAdapter(ds, SheetEntryEntity._TableName);
            adapters.SheetEntryAdapter.Fill(ds, Fields.SheetEntryKey.In(sheetEntryKeys));
            DataService.CreateDataAdapter(ds, "Sheets_Invoice_Detail_Billing_View").Fill(ds, Fields.SheetEntryKey.In(sheetEntryKeys));
            DataService.CreateDataAdapter(ds, "Billing_Decision_Taxing_Authority").Fill(ds,
                Fields.BillingDecisionKey.In(Entities.BillingDecision.Restrict(Fields.InvoiceKey == invoiceKey).DropAllBut(Fields.BillingDecisionKey)));

            DataSourceRow = ds.Tables[InvoiceEntity._TableName].Rows.Find(invoiceKey);
            if (DataSourceRow == null)
                return adapters;

            if (info != null)
                InvoiceEditability = info.InvoiceEditability;
            ResolveWipDate();
            if (info != null && ClientKEY.HasValue && IsEditableInvoice)
            {
                foreach (ClientBillingInfo clientInfo in info.ClientBillingInfos)
                    LoadOpenWip(ds, clientInfo);
                DefaultNewBillingDecisionRows(info);
            }
            _cachedValues.Clear();
            IsDirty = false;
            return adapters;
        }

        /// <summary>Loads the client, engagement, project, activity and staff rows of the sheet entry (its tax data follows the engagement).</summary>
        public void LoadRelatedSheetEntryData(SheetEntryModel sheetEntry)
        {
            if (sheetEntry?.DataSourceRow == null)
                return;
            if (sheetEntry.DataService == null)
                sheetEntry.DataService = DataService ?? ServiceManager.CurrentDataService;
            var client = sheetEntry.Client;
            var engagement = sheetEntry.Engagement;
            var project = sheetEntry.Project;
            var activity = sheetEntry.Activity;
            var staff = sheetEntry.Staff;
            if (engagement?.DataSourceRow != null)
            {
                var taxAreas = engagement.TaxAreaTaxingAuthorities;
            }
        }

        #endregion

        #region saving

        /// <summary>Gives every new billing decision its invoice and the defaults of its columns that are not set yet.</summary>
        public void DefaultNewBillingDecisionRows(InvoiceInfo info = null)
        {
            DataTable table = DataSet?.Tables[BillingDecisionEntity._TableName];
            if (table == null)
                return;
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState != DataRowState.Added)
                    continue;
                if (DataSourceRow != null)
                    row[BillingDecisionEntity.InvoiceKey] = DataSourceRow[InvoiceEntity.InvoiceKey];
                SetIfNull(row, BillingDecisionEntity.BillingDecisionGuid, Guid.NewGuid());
                SetIfNull(row, BillingDecisionEntity.UnitsClosed, 0m);
                SetIfNull(row, BillingDecisionEntity.Discount, 0m);
                SetIfNull(row, BillingDecisionEntity.Surcharge, 0m);
                SetIfNull(row, "sales_tax", 0m);
                SetIfNull(row, "service_tax", 0m);
                SetIfNull(row, "recurring_bill", false);
                if (DataService != null)
                    SetIfNull(row, BillingDecisionEntity.UpdateStaffKey, DataService.Authorization.StaffKey);
            }
        }

        private static void SetIfNull(DataRow row, string column, object value)
        {
            if (row.Table.Columns.Contains(column) && row[column] is DBNull)
                row[column] = value;
        }

        /// <summary>Puts the totals of the billing decisions on the invoice row: billed and adjusted by kind, and the invoice amount.</summary>
        public void PrepareValuesForSave()
        {
            if (DataSourceRow == null)
                return;
            _cachedValues.Clear();
            SetValue_Decimal(InvoiceEntity.TimeAmountBilled, GetAsDecimal(TimeBilled));
            SetValue_Decimal(InvoiceEntity.TimeAmountAdjusted, GetAsDecimal(TimeAdjusted));
            SetValue_Decimal(InvoiceEntity.ExpenseAmountBilled, GetAsDecimal(ExpenseBilled));
            SetValue_Decimal(InvoiceEntity.ExpenseAmountAdjusted, GetAsDecimal(ExpenseAdjusted));
            SetValue_Decimal(InvoiceEntity.ProgressAmountBilled, GetAsDecimal(CalculateTotalAmount(InvoiceMethodType.Progress, InvoiceAmountType.Billed)));
            Amount = CalculateTotalInvoiceAmount(GetAsDecimal(TotalBilled), Surcharge, Discount, SalesTax, ServiceTax);
            if (DataService != null)
                Update_staffKEY = DataService.Authorization.StaffKey;
        }

        /// <summary>
        /// Readies the invoice for the data service's update: new billing decisions that bill nothing are dropped (with
        /// new progress or adjustment entries of theirs), the rest get their defaults and the invoice row its totals.
        /// </summary>
        public void PrepareForSave()
        {
            DataSet ds = DataSet;
            if (ds == null)
                return;
            foreach (BillingDecisionModel bd in BillingDecisions.Select(b => new BillingDecisionModel(b.DataSourceRow, b.DataService)).ToList())
            {
                if (!bd.IsNew || bd.BillAmount.HasValue || bd.Adjustment.HasValue)
                    continue;
                foreach (var tax in bd.BillingDecisionTaxingAuthorities)
                    tax.DataSourceRow?.Delete();
                bd.DataSourceRow.Delete();
            }
            DefaultNewBillingDecisionRows(Info);
            foreach (BillingDecisionModel bd in BillingDecisions)
            {
                var sheetEntry = bd.SheetEntry;
                if (sheetEntry.DataSourceRow != null && sheetEntry.DataSourceRow.RowState == DataRowState.Added && bd.IsAdjustment)
                    bd.PrepareNewSheetEntryForSave(InvoiceDate);
            }
            PrepareValuesForSave();
        }

        #endregion

        #region recurring bills

        /// <summary>The engagements (with a recurring bill) of the entries on this invoice.</summary>
        public ICollection<int> GetRecurringBillEngagementKeys()
        {
            var keys = new SortedSet<int>();
            foreach (BillingDecisionModel bd in BillingDecisions)
            {
                var sheetEntry = bd.SheetEntry;
                if (sheetEntry.EngagementKEY.HasValue && sheetEntry.Engagement.RecurringBillKEY.HasValue)
                    keys.Add(sheetEntry.EngagementKEY.Value);
            }
            return keys;
        }

        /// <summary>Takes off the invoice the new recurring progress entries of the engagement (before a new one is added).</summary>
        public void RemoveRecurringProgressFromList(int engagementKEY)
        {
            foreach (BillingDecisionModel bd in BillingDecisions.Select(b => new BillingDecisionModel(b.DataSourceRow, b.DataService)).ToList())
            {
                if (!bd.RecurringBill || !bd.IsNewProgressBill || bd.SheetEntry.EngagementKEY != engagementKEY)
                    continue;
                DataRow sheetRow = bd.SheetEntry.DataSourceRow;
                foreach (var tax in bd.BillingDecisionTaxingAuthorities)
                    tax.DataSourceRow?.Delete();
                bd.DataSourceRow.Delete();
                sheetRow?.Delete();
            }
            ClearCachedValues();
            IsDirty = true;
        }

        /// <summary>Finishes the recurring progress entries added to the invoice: defaults, and their amounts billed.</summary>
        public void CreateNonStandardRecurringBills()
        {
            DefaultNewBillingDecisionRows(Info);
            foreach (BillingDecisionModel bd in BillingDecisions)
            {
                if (bd.RecurringBill && bd.IsNewProgressBill && !bd.BillAmount.HasValue)
                    bd.BillAmount = bd.SheetEntry.Amount;
            }
            ClearCachedValues();
            IsDirty = true;
        }

        #endregion
    }
}
