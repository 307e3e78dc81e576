/*
 * Exercises the billing invoice model entirely in memory. InvoiceData fills the model's own
 * DataSet with activities, an invoice row and hand-made WIP entries. Each test then sets the
 * model's billed, adjusted or total properties and checks what it writes back to the rows. Every
 * WIP entry is three rows that share one sheet entry key, so the model can find the entry's open
 * amount, its activity and its billing decision. A last test builds a recurring bill over a
 * recurring DataSet with added columns, to check how a fixed time fee is shared out.
 */
using System;
using System.Data;
using System.Linq;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Billing.TypedDataSets;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;

namespace Program.Tests.P063
{
    /// <summary>An invoice over the program's own billing DataSet, with no server: WIP entries are rows added by hand.</summary>
    internal sealed class InvoiceData
    {
        public readonly DetailBillingDataSet Set = new DetailBillingDataSet();
        public readonly InvoiceModel Invoice;
        /// <summary>
        /// Sheet entry keys start at 1 and grow by one per Wip call, so a test can pick an entry by
        /// its order, as key 3 for the third entry or Rows[1] for the second billing decision.
        /// </summary>
        private int _nextKey = 1;

        public InvoiceData()
        {
            // Runs before any row is added, so every row below goes into a DataSet the model has
            // already configured.
            InvoiceModel.ConfigureDataSet(Set);
            // Activity 1 is billable time and activity 2 is billable expense; Wip defaults to
            // activity 1, so an entry is time unless a test passes activityKey 2.
            Row("Activity", ("activity_KEY", 1), ("activity_class_KEY", (int)ActivityClass.Billable), ("activity_method_KEY", (int)ActivityMethod.Time));
            Row("Activity", ("activity_KEY", 2), ("activity_class_KEY", (int)ActivityClass.Billable), ("activity_method_KEY", (int)ActivityMethod.Expense));
            Row("Activity_Method", ("activity_method_KEY", (int)ActivityMethod.Time));
            Row("Activity_Method", ("activity_method_KEY", (int)ActivityMethod.Expense));
            // Client 7 on the invoice is the same client the engagement and recurring tests use.
            Row("Invoice", ("client_KEY", 7), ("invoice_date", new DateTime(2024, 5, 31)), ("ledger_entry_subtype_KEY", (int)LedgerEntrySubtype.Normal));
            // Built only once the invoice row exists; Wip reads this model's InvoiceKEY, so
            // entries added after construction point at this invoice.
            Invoice = new InvoiceModel(Set);
        }

        /// <summary>Adds a row with the given values, the other non-null columns taking their type's default.</summary>
        public DataRow Row(string tableName, params (string Column, object Value)[] values)
        {
            DataTable table = Set.Tables[tableName];
            DataRow row = table.NewRow();
            // NewRow leaves columns without a default as DBNull, and Rows.Add rejects DBNull in a
            // column that disallows it, so each such column gets a value first. Strings and byte
            // arrays are handled on their own because Activator.CreateInstance needs a
            // parameterless constructor, which neither type has; value types get 0, false and the
            // like.
            foreach (DataColumn c in table.Columns)
                if (!c.AllowDBNull && !c.AutoIncrement)
                    row[c] = c.DataType == typeof(string) ? (object)string.Empty : c.DataType == typeof(byte[]) ? new byte[0] : Activator.CreateInstance(c.DataType);
            // Given values are written after the defaults, so they override them.
            foreach (var (column, value) in values)
                row[column] = value;
            table.Rows.Add(row);
            return row;
        }

        /// <summary>An open (unbilled) WIP entry of the given activity on the invoice.</summary>
        public DataRow Wip(decimal openAmount, int activityKey = 1, SheetEntryType type = SheetEntryType.TimeEntry)
        {
            int key = _nextKey++;
            // The same amount goes in as the entry's amount and, in the view row, as its live open
            // amount, so in these tests WIP and open amount agree.
            Row("Sheet_Entry", ("sheet_entry_KEY", key), ("activity_KEY", activityKey), ("sheet_entry_type_KEY", (int)type), ("amount", openAmount));
            Row("Sheets_Invoice_Detail_Billing_View", ("sheet_entry_KEY", key), ("live_open_amount", openAmount));
            // Only the billing decision row is returned, since tests set its bill_amount directly.
            return Row("Billing_Decision", ("sheet_entry_KEY", key), ("invoice_KEY", Invoice?.InvoiceKEY ?? -1));
        }
    }

    public class InvoiceModelTests
    {
        [Fact]
        public void ABilledTotalIsSpreadOverTheWipToTheCent()
        {
            var data = new InvoiceData();
            data.Wip(100m);
            data.Wip(100m);
            data.Wip(100m);

            // Three entries of 100 give 300 of WIP.
            Assert.Equal(300m, data.Invoice.TotalWipAmt);
            // 100 spread over three equal entries gives 33.33 each with one cent left over; that
            // cent goes to one entry, so the parts sum to exactly 100.
            data.Invoice.TotalBilled = 100m;

            var bills = data.Invoice.BillingDecisions.Select(bd => bd.BillAmount.Value).OrderBy(a => a).ToArray();
            Assert.Equal(new[] { 33.33m, 33.33m, 33.34m }, bills);
            // The adjustment is billed less WIP: 100 − 300 = −200.
            Assert.Equal(100m, data.Invoice.TotalBilled);
            // What is not billed is written down.
            Assert.Equal(-200m, data.Invoice.TotalAdjusted);
            // Setting a billed total marks the model as changed.
            Assert.True(data.Invoice.IsDirty);
        }

        [Fact]
        public void TimeAndExpenseAreBilledAndTotalledApart()
        {
            var data = new InvoiceData();
            data.Wip(60m);
            data.Wip(40m, activityKey: 2);

            // With 60 of time WIP and 40 of expense WIP, a time total of 50 goes only on the time
            // entry.
            data.Invoice.TimeBilled = 50m;

            Assert.Equal(50m, data.Invoice.TimeBilled);
            Assert.Equal(0m, data.Invoice.ExpenseBilled.GetValueOrDefault());
            // The expense entry's bill amount stays DBNull rather than 0, which is why
            // ExpenseBilled is read with GetValueOrDefault above.
            Assert.Equal(DBNull.Value, data.Set.Tables["Billing_Decision"].Rows[1]["bill_amount"]);
            Assert.Equal(50m, data.Invoice.TotalBilled);
        }

        [Fact]
        public void PreparingForSaveDropsUnbilledEntriesAndTotalsTheInvoiceRow()
        {
            var data = new InvoiceData();
            data.Wip(80m);
            data.Wip(20m, activityKey: 2);
            data.Wip(30m);
            var invoice = data.Invoice;
            // Time WIP is 80 + 30 = 110, so this bills both time entries at their WIP.
            invoice.TimeBilled = 110m;
            // An expense of 25 against 20 of WIP bills 5 above it, which the row later shows as
            // expense_amount_adjusted.
            invoice.ExpenseBilled = 25m;
            // The third entry is left unbilled.
            new BillingDecisionModel(data.Set.Tables["Billing_Decision"].Select("sheet_entry_KEY = 3").Single()).BillAmount = null;
            invoice.Surcharge = 5m;
            invoice.Discount = 10m;
            invoice.SalesTax = 7.5m;

            // Drops the decision left with no bill amount and writes the per-type billed and
            // adjusted totals to the invoice row; time billed falls from 110 to 80 because the
            // third entry's 30 is gone.
            invoice.PrepareForSave();

            Assert.Equal(2, invoice.BillingDecisions.Count);
            DataRow row = invoice.DataSourceRow;
            Assert.Equal(80m, row["time_amount_billed"]);
            Assert.Equal(25m, row["expense_amount_billed"]);
            Assert.Equal(5m, row["expense_amount_adjusted"]);
            // 105 billed + 5 surcharge - 10 discount + 7.50 tax.
            Assert.Equal(107.5m, invoice.Amount);
            Assert.Equal(107.5m, invoice.InvoiceTotal);
        }

        [Fact]
        public void TheInvoiceAmountAddsSurchargeAndTaxesAndTakesOffTheDiscount()
        {
            // 1000 + 50 − 25 + 80 + 10 = 1115, so the third argument is the one taken off and
            // every other one is added.
            Assert.Equal(1115m, InvoiceModel.CalculateTotalInvoiceAmount(1000m, 50m, 25m, 80m, 10m));
            // A DBNull column value counts as zero.
            Assert.Equal(0m, InvoiceModel.GetAsDecimal(DBNull.Value));
        }

        [Fact]
        public void ANewInvoiceKeyIsPassedToItsBillingDecisions()
        {
            var data = new InvoiceData();
            data.Wip(10m);
            // Setting the key after the WIP entry exists still reaches that entry's billing
            // decision row.
            data.Invoice.InvoiceKEY = 4242;

            Assert.Equal(4242, data.Set.Tables["Billing_Decision"].Rows[0]["invoice_KEY"]);
            Assert.Single(data.Invoice.BillingDecisions);
        }

        [Fact]
        public void OnlyAnInvoiceHeldBackByApprovalIsEditableWhenApprovalIsAllowed()
        {
            var invoice = new InvoiceData().Invoice;
            // A fresh invoice with no editability set is editable.
            Assert.True(invoice.IsEditableInvoice);

            invoice.InvoiceEditability = InvoiceEditability.ReadOnlyDueToBillingApproval;
            Assert.False(invoice.IsEditableInvoice);
            // Allowing billing approval reopens only an invoice that is held back for approval.
            invoice.AllowBillingApproval = true;
            Assert.True(invoice.IsEditableInvoice);

            invoice.InvoiceEditability = InvoiceEditability.ReadOnlyDueToReceipts;
            Assert.False(invoice.IsEditableInvoice);
            // Receipts keep the invoice read-only even with approval allowed, but it stays
            // editable for applications.
            Assert.True(invoice.IsEditableInvoiceWithApplications);
        }

        [Fact]
        public void AProgressReliefOnAnEntryWithNothingOpenTakesNoSurchargeInsteadOfFailing()
        {
            var data = new InvoiceData();
            data.Row("Engagement", ("engagement_KEY", 3), ("client_KEY", 7));
            // A progress billing entry with nothing open; it is given engagement 3 of the
            // invoice's client and a bill amount of −40 below.
            DataRow decision = data.Wip(0m, type: SheetEntryType.ProgressBilling);
            data.Set.Tables["Sheet_Entry"].Rows[0]["engagement_KEY"] = 3;
            decision["bill_amount"] = -40m;

            // The test expects this call to complete and to leave the surcharge at 0.
            data.Invoice.CalculateSurchargeAndTaxes();

            Assert.Equal(0m, data.Invoice.Surcharge);
        }

        [Fact]
        public void AFixedTimeFeeOfARecurringBillIsSharedOverTheTimeEntriesByTheirOwnWip()
        {
            var set = new RecurringBillDataSet();
            DataTable items = set.Recurring_Bill_Item;
            // The typed recurring tables get extra columns here, so the model can read a billing
            // method, an amount, a client, an engagement, an activity method and an open amount
            // from them.
            items.Columns.Add("recurring_bill_method_KEY", typeof(int));
            items.Columns.Add("recurring_bill_amount", typeof(decimal));
            DataRow item = items.NewRow();
            item["client_KEY"] = 7;
            item["engagement_KEY"] = 3;
            item["recurring_bill_method_KEY"] = (int)RecurringBillMethod.FixedTimePlusExpensesAtStandard;
            item["recurring_bill_amount"] = 300m;
            items.Rows.Add(item);
            DataTable sheets = set.Sheet_Entry_Recurring;
            sheets.Columns.Add("client_KEY", typeof(int));
            sheets.Columns.Add("engagement_KEY", typeof(int));
            sheets.Columns.Add("activity_method_KEY", typeof(int));
            sheets.Columns.Add("live_open_amount", typeof(decimal));
            // Values are given in the table's column order.
            sheets.Rows.Add(7, 3, (int)ActivityMethod.Time, 100m);
            sheets.Rows.Add(7, 3, (int)ActivityMethod.Time, 200m);
            sheets.Rows.Add(7, 3, (int)ActivityMethod.Expense, 300m);

            // A fixed fee of 300 over time WIP of 100 and 200 gives 300 × 100/300 = 100 and 300 ×
            // 200/300 = 200; the expense entry keeps its 300 of WIP.
            var bill = new RecurringBillModel(item);

            // The fixed 300 covers the time entries pro rata; the expense is billed at its WIP.
            Assert.Equal(new[] { 100m, 200m, 300m }, bill.Sheets.Select(s => s.BilledAmount).ToArray());
        }
    }
}
