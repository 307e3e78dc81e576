/*
 * Builds the data-service expressions and the in-memory DataSet behind an invoice review grid. The
 * invoice query attaches to each invoice its client, its office, staff ids and yes/no flags, and
 * CreateFilterQuery supplies restrictions for posting, approval and search. CreateGridDataSource
 * runs a caller-supplied invoice query, which must carry the selected column, together with a
 * billing-decision query. It keys both tables and relates them. The billing-decision query works
 * out how much of each sheet entry is still unbilled by summing closed amounts from other
 * invoices. FillInvoiceData later merges freshly queried invoice rows into an existing set by
 * primary key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using Expression = TelveTro.Common.DataService.Expression;

namespace TelveTro.Practice.Billing.Review
{
    public static class ReviewInvoicesService
    {
        /// <summary>
        /// Added as a constant false by CreateInvoiceQuery and made writable by
        /// CreateGridDataSource, so rows can be ticked in memory.
        /// </summary>
        public const string SelectedColumnName = "selected";
        public const string BilledStaffIdColumnName = "billed_staff_id";
        public const string ApprovedStaffIdColumnName = "approved_staff_id";
        public const string PostedStaffIdColumnName = "posted_staff_id";
        /// <summary>
        /// Suffix for the sortable twin of a field, e.g. staff_id becomes staff_id_sortable; the
        /// invoice query keeps both forms.
        /// </summary>
        const string SortableTag = "_sortable";
        public const string HasOnlineInvoiceColumnName = "has_online_invoice";
        public const string HasLinksColumnName = "has_links";
        public const string HasCustomValuesColumnName = "has_custom_values";
        public const string HasNoteColumnName = "has_note";
        public const string WipAmountColumnName = "wip_amount";
        public const string CarryoverColumnName = "carryover";
        /// <summary>
        /// Private because it only lives inside the sheet-entry queries and is dropped before the
        /// result is returned.
        /// </summary>
        const string ClosedAmountColumnName = "closed_amount";

        [NotNull]
        internal static DataSet CreateGridDataSource([NotNull] ICommonDataService dataService, [NotNull] Expression invoiceQuery)
        {
            // The billing decisions are restricted to invoice key 0, so the table arrives with its
            // full schema but holds only rows whose invoice key is 0.
            var data = dataService.QueryTables(new[] { new TableQuery("Invoice", invoiceQuery), new TableQuery("Billing_Decision", CreateSheetEntryQuery(0)) });
            var invoice = data.Tables["Invoice"];
            var invoiceKeyColumn = invoice.Columns["invoice_KEY"];
            // With no default and nulls forbidden, a row added without an explicit key is rejected
            // instead of silently getting a generated one.
            invoiceKeyColumn.DefaultValue = DBNull.Value;
            invoiceKeyColumn.AllowDBNull = false;
            // The primary key lets Rows.Find and DataSet.Merge match rows by invoice key.
            invoice.PrimaryKey = new[] { invoiceKeyColumn };
            invoice.Columns[SelectedColumnName].ReadOnly = false;
            var billingDecision = data.Tables["Billing_Decision"];
            var billingDecisionKeyColumn = billingDecision.Columns["billing_decision_KEY"];
            billingDecisionKeyColumn.DefaultValue = DBNull.Value;
            billingDecisionKeyColumn.AllowDBNull = false;
            billingDecision.PrimaryKey = new[] { billingDecisionKeyColumn };
            // Relations are added after both primary keys exist.
            EntityTools.AddRelations(dataService, data);
            return data;
        }

        [NotNull]
        public static Expression CreateInvoiceQuery([NotNull] ICommonDataService dataService)
        {
            var clientClientId = new FieldReference(Fields.ClientClientId.Name + SortableTag);
            var officeId = new FieldReference(Fields.OfficeId.Name + SortableTag);
            var hasLinks = new FieldReference(HasLinksColumnName);
            var hasCustomValues = new FieldReference(HasCustomValuesColumnName);
            // Limits invoices to offices whose billing data the current user may view, matched on
            // OfficeKey.
            var restriction = PracticeSchema.TableModules.Staff.OfficeSecurityRestriction(dataService.Authorization, Privileges.CSP_Data_Billing_View_MOSO, Fields.OfficeKey, null);
            // The client id and description are dropped from the invoice and taken from the
            // inner-joined Client instead, so invoices without a client row drop out. Links and
            // custom values are made distinct per invoice before joining, so each invoice keeps
            // one row, and an invoice with no match gets false through Coalesce. has_note is false
            // when the comments match an empty Like pattern, otherwise true.
            var invoiceQuery = Entities.Invoice
                .Drop(Fields.ClientClientId, Fields.GalsaVelscription)
                .Join(Entities.Client
                    .DropAllBut(Fields.ClientKey, Fields.ClientId, Fields.Description)
                    .Rename(Fields.ClientId, Fields.ClientClientId)
                    .Rename(Fields.Description, Fields.GalsaVelscription), Fields.ClientKey)
                .LeftJoin(Entities.InvoiceOffice, Fields.LedgerEntryKey)
                .LeftJoin(Entities.Office.DropAllBut(Fields.OfficeKey, Fields.OfficeId, officeId), Fields.OfficeKey)
                .LeftJoin(Entities.LinkGroup.Restrict(Fields.TableInformationKey == TableInfo.LedgerEntry.TableInformationKey)
                    .Rename(Fields.RowKey, Fields.InvoiceKey).Distinct(Fields.InvoiceKey).Extend(hasLinks, true), Fields.InvoiceKey)
                .Redefine(hasLinks, Expression.Coalesce(hasLinks, false))
                .LeftJoin(Entities.CustomValue.Restrict(Fields.TableInformationKey == TableInfo.Invoice.TableInformationKey)
                    .Rename(Fields.RowKey, Fields.InvoiceKey).Distinct(Fields.InvoiceKey).Extend(hasCustomValues, true), Fields.InvoiceKey)
                .Redefine(hasCustomValues, Expression.Coalesce(hasCustomValues, false))
                .Restrict(restriction)
                .DropAllBut(Fields.InvoiceKey, Fields.LedgerEntryKey, Fields.InvoiceNumber, Fields.ClientKey, Fields.ClientClientId, clientClientId,
                    Fields.GalsaVelscription, Fields.OfficeKey, Fields.OfficeId, officeId, Fields.LedgerEntrySubtypeKey, Fields.InvoiceDate, Fields.DigitaTaxPointDateOverride,
                    Fields.DueDate, Fields.Comments, Fields.BilledStaffKey, Fields.ApprovedStaffKey, Fields.PostedStaffKey, Fields.ReportDefinitionKey, Fields.Amount,
                    hasLinks, hasCustomValues)
                .Extend(new FieldReference(HasNoteColumnName), Expression.Case(Fields.Comments.Like(""), false, true, true));
            // True when an online invoice row is joined and its guid is not null, otherwise false.
            var hasOnlineInvoice = new FieldReference(HasOnlineInvoiceColumnName);
            invoiceQuery = invoiceQuery
                .LeftJoin(Entities.OnlineInvoice
                    .DropAllBut(Fields.LedgerEntryKey, Fields.OnlineInvoiceGuid), Fields.LedgerEntryKey)
                .Extend(hasOnlineInvoice, Expression.Case(Expression.IsNull(Fields.OnlineInvoiceGuid), false, true, true));
            // One staff projection is reused for three left joins, each renamed so that billed,
            // approved and posted ids land in separate columns. An invoice with an empty staff key
            // keeps its row with null ids.
            var staffId = new FieldReference("staff_id");
            var staffIdSortable = new FieldReference("staff_id" + SortableTag);
            var staff = Entities.Staff.DropAllBut(Fields.StaffKey, staffId, staffIdSortable);
            invoiceQuery = invoiceQuery
                .LeftJoin(staff
                        .Rename(Fields.StaffKey, Fields.BilledStaffKey)
                        .Rename(staffId, new FieldReference(BilledStaffIdColumnName))
                        .Rename(staffIdSortable, new FieldReference(BilledStaffIdColumnName + SortableTag)),
                    Fields.BilledStaffKey)
                .LeftJoin(staff
                        .Rename(Fields.StaffKey, Fields.ApprovedStaffKey)
                        .Rename(staffId, new FieldReference(ApprovedStaffIdColumnName))
                        .Rename(staffIdSortable, new FieldReference(ApprovedStaffIdColumnName + SortableTag)),
                    Fields.ApprovedStaffKey)
                .LeftJoin(staff
                        .Rename(Fields.StaffKey, Fields.PostedStaffKey)
                        .Rename(staffId, new FieldReference(PostedStaffIdColumnName))
                        .Rename(staffIdSortable, new FieldReference(PostedStaffIdColumnName + SortableTag)),
                    Fields.PostedStaffKey)
                .Extend(new FieldReference(SelectedColumnName),
                    false);
            return invoiceQuery;
        }

        [NotNull]
        public static Expression CreateSheetEntryQuery(int invoiceKey)
        {
            // Gives one row per billing decision on the given invoice, together with its sheet
            // entry's details. The wip is the entry amount less what other invoices have already
            // closed, and the carryover is what stays open after this bill. Example: amount 500,
            // prior closed 200, so wip 300; bill 250 with adjustment 20 gives carryover 300 - 250
            // + 20 = 70.
            var wipAmount = new FieldReference(WipAmountColumnName);
            var closedAmount = new FieldReference(ClosedAmountColumnName);
            var sheetEntry = Entities.BillingDecision.DropAllBut(Fields.BillingDecisionKey, Fields.InvoiceKey, Fields.SheetEntryKey, Fields.UnitsClosed,
                    Fields.BillAmount, Fields.Adjustment)
                .Restrict(Fields.InvoiceKey == invoiceKey)
                .Join(Entities.SheetEntry.DropAllBut(Fields.SheetEntryKey, Fields.SheetEntryTypeKey, Fields.Amount, Fields.ClientKey, Fields.BillingRateTypeDescription,
                        Fields.UnitPrice, Fields.ClientClientId, Fields.GalsaVelscription, Fields.EngagementEngagementTemplateEngagementTemplateId,
                        Fields.EngagementDescription, Fields.ProjectKey, Fields.ProjectTemplateProjectTemplateId, Fields.ProjectDescription,
                        Fields.StaffStaffId, Fields.StaffDescription, Fields.StaffBillingRateKey, Fields.ActivityActivityId, Fields.ActivityDescription,
                    Fields.ActivityActivityMethodKey, Fields.EntryDate, Fields.Comment, Fields.BillerNote), Fields.SheetEntryKey)
                .LeftJoin(GetPriorInvoiceClosedAmountBySheetEntry(invoiceKey), Fields.SheetEntryKey)
                .Extend(wipAmount, Fields.Amount - Expression.Coalesce(closedAmount, 0))
                .Drop(Fields.Amount, closedAmount)
                .Extend(new FieldReference(CarryoverColumnName), wipAmount - Fields.BillAmount + Fields.Adjustment);
            // A left join, so entries with no project keep their row with a null current due date.
            sheetEntry = sheetEntry.LeftJoin(Entities.Project.DropAllBut(Fields.ProjectKey, Fields.CurrentDueDate),
                Fields.ProjectKey);
            return sheetEntry;
        }

        [NotNull]
        static Expression GetPriorInvoiceClosedAmountBySheetEntry(int invoiceKey)
        {
            var closedAmount = new FieldReference(ClosedAmountColumnName);
            return Entities.BillingDecision.DropAllBut(Fields.InvoiceKey, Fields.SheetEntryKey, Fields.BillAmount, Fields.Adjustment)
                .Extend(Fields.LedgerEntryKey, Fields.InvoiceKey)
                .Join(Entities.LedgerEntry.DropAllBut(Fields.LedgerEntryKey, Fields.PostedStaffKey, Fields.EntryDate), Fields.LedgerEntryKey)
                .Join(Entities.SheetEntry.DropAllBut(Fields.SheetEntryKey, Fields.SheetEntryTypeKey),
                    Fields.SheetEntryKey)
                .Extend(closedAmount, Expression.Case(Fields.SheetEntryTypeKey == SheetEntryType.Invoice, Expression.Case(
                    Expression.Or(Fields.BillAmount - Fields.Adjustment < 0, Expression.IsNotNull(Fields.PostedStaffKey)),
                        Fields.BillAmount - Fields.Adjustment, true, 0), true, Fields.BillAmount - Fields.Adjustment))
                .Restrict(Fields.InvoiceKey != invoiceKey)
                .SummarizeBy(new[] { Fields.SheetEntryKey }, closedAmount.DefinedAs(Expression.Sum(closedAmount)));
        }

        [CanBeNull]
        public static Expression CreateFilterQuery([NotNull] ICommonDataService dataService, bool unpostedOnly, bool unapprovedOnly, ApplyFilterEventArgs applyFilterEventArgs)
        {
            // The flags add null checks on the posted and approved staff keys, and all entries are
            // combined with And.
            var filterList = new List<Expression>();
            if (unpostedOnly)
            {
                filterList.Add(Expression.IsNull(Fields.PostedStaffKey));
            }
            if (unapprovedOnly)
            {
                filterList.Add(Expression.IsNull(Fields.ApprovedStaffKey));
            }
            // Statements of account are excluded whatever the flags are, and the search
            // restriction is added to every query.
            filterList.Add(Expression.NotEquals(Fields.LedgerEntrySubtypeKey, LedgerEntrySubtype.StatementOfAccount));
            filterList.Add(FilterTools.BuildSearchFilterRestriction(dataService, Fields.InvoiceKey, applyFilterEventArgs));
            return filterList.Count == 0 ? null : Expression.And(filterList.ToArray());
        }

        public static void FillInvoiceData([NotNull] ICommonDataService dataService, [NotNull] IEnumerable<int> invoiceKeys, [NotNull] DataSet dataSet)
        {
            // Each key becomes a constant expression for the In list, so only the requested
            // invoices are queried.
            var searchExpression = invoiceKeys.Select(invoiceKey => new Expression(invoiceKey)).ToArray();
            var query = Entities.Invoice.Restrict(Fields.InvoiceKey.In(searchExpression));
            var invoice = dataService.QueryTable("Invoice", query);
            // The invoice schema, including its primary key, is loaded first so that Merge matches
            // incoming rows by key. MissingSchemaAction.Ignore discards extra columns, and
            // preserveChanges false lets incoming values overwrite the matched rows.
            InvoiceEntity.Instance.FillSchema(dataSet, false);
            dataSet.Merge(invoice, false, MissingSchemaAction.Ignore);
        }
    }
}
