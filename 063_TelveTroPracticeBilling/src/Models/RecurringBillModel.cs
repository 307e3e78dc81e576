/*
 * Represents one recurring bill row (client, engagement, method, amount) and applies it to
 * invoices. The static BillInvoice path writes into an InvoiceModel. Flat fees and adjustments add
 * one new sheet entry. The other methods build a delegate that clones the invoice's billing
 * decisions for the bill's engagement, and hand it to InvoiceAmountProcessor to distribute totals.
 * The instance path exposes matching sheet entries: Sheets reloads them from the
 * Sheet_Entry_Recurring table of the same DataSet whenever the client or engagement key differs
 * from the last load, and SheetsInitializer then presets billed amounts by method.
 */
using System;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using System.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Models;
using Math = TelveTro.Common.MathTools;

namespace TelveTro.Practice.Billing.Models
{
  public class RecurringBillModel : ModelBase
  {
    /// <summary>
    /// Holds the keys used for the last sheet load. It is created in the parameterless constructor,
    /// which the row constructor chains to, so it is set before any key is read.
    /// </summary>
    [NotNull]
    private readonly RecurringBillState _currentState;

    /// <summary>
    /// Chains to this() so the state object exists before the row is assigned.
    /// </summary>
    public RecurringBillModel([NotNull] DataRow row) :
      this()
    {
      if (row == null)
      {
        throw new ArgumentNullException("row");
      }

      DataSourceRow = row;
    }

    [NotNull]
    private readonly ModelCollection<RecurringBillSheetModel> _sheets = new ModelCollection<RecurringBillSheetModel>();

    public RecurringBillModel()
    { 
      _currentState = new RecurringBillState(this);
    }

    private class RecurringBillState
    {
      private readonly RecurringBillModel _recurringBill;
      private int _lastClientKey;
      private int _lastEngagementKey;

      public RecurringBillState([NotNull] RecurringBillModel recurringBill)
      {
        _recurringBill = recurringBill;
      }

      public bool IsOutOfDate
      {
        get
        {
          return (_lastClientKey != _recurringBill.ClientKey ||
                  _lastEngagementKey != _recurringBill.EngagementKey);
        }
      }

      /// <summary>
      /// InitSheets calls this only after the sheets are loaded, so a later key change triggers a
      /// reload. When the row or table is missing, InitSheets returns before recording, and the
      /// load is retried on each access.
      /// </summary>
      public void Record()
      {
        _lastClientKey = _recurringBill.ClientKey;
        _lastEngagementKey = _recurringBill.EngagementKey;
      }
    }

    /// <summary>
    /// Returns without doing anything if either argument is null or the method is not one of the
    /// cases below.
    /// </summary>
    public static void BillInvoice([NotNull] InvoiceModel invoice, [NotNull] RecurringBillInfo info)
    {
      if (invoice == null) { return; }
      if (info == null) { return; }

      switch (info.Method)
      {
        case RecurringBillMethod.Adjustment:
        case RecurringBillMethod.FlatFee:
          // FlatFee maps to a FlatFee sheet entry and Adjustment to a BillingAdjustment entry;
          // both pass no project key and the info's amount.
          SheetEntryType sheetEntryType = info.Method == RecurringBillMethod.FlatFee ? SheetEntryType.FlatFee : SheetEntryType.BillingAdjustment;

          ProgressAdjustmentEntryModel.AddNewSheetEntry(invoice,
                                                        info.ClientKey,
                                                        info.EngagementKey,
                                                        null,
                                                        info.ActivityKey,
                                                        info.StaffKey,
                                                        invoice.InvoiceKEY,
                                                        info.Amount,
                                                        sheetEntryType,
                                                        true);
          break;

        case RecurringBillMethod.WipAtStandard:
          BillWipAtStandard(invoice, info);
          break;

        case RecurringBillMethod.FixedTimeAndExpenses:
          BillFixedTimeAndExpenses(invoice, info);
          break;

        case RecurringBillMethod.FixedTimePlusExpensesAtStandard:
          BillFixedTimePlusExpensesAtStandard(invoice, info);
          break;

        case RecurringBillMethod.FixedExpensesPlusTimeAtStandard:
          BillFixedExpensesPlusTimeAtStandard(invoice, info);
          break;
      }
    }

    /// <summary>
    /// The delegate reads invoice.BillingDecisions each time the processor calls it, so it sees the
    /// decisions as they stand then. It keeps only decisions whose sheet entry exists and belongs
    /// to the info's engagement. Each call returns new models over the same data rows, marked
    /// RecurringBill.
    /// </summary>
    private static InvoiceAmountProcessor.GetBillingDecisions
      CreateBillingDecisionGetMethod([NotNull] InvoiceModel invoice, RecurringBillInfo info)
    {
      return () =>
               {
                 Collection<IBillingDecision> results = new Collection<IBillingDecision>();

                 foreach (BillingDecisionModel decision in invoice.BillingDecisions)
                 {
                   SheetEntryModel sheetEntry = decision.SheetEntry;
                   if (sheetEntry == null) { continue; }

                   if (sheetEntry.EngagementKEY == null) { continue; }

                   if (sheetEntry.EngagementKEY != info.EngagementKey) { continue; }

                   BillingDecisionModel cloneBillingDecision = new BillingDecisionModel(decision.DataSourceRow, decision.DataService);
                   cloneBillingDecision.RecurringBill = true;
                   results.Add(cloneBillingDecision);
                 }
                 return results;
               };
    }

    /// <summary>
    /// First sums the WIP of the matching decisions, then distributes that sum as the billed total.
    /// For example, WIP of 300 and 200 gives 500 distributed as billed.
    /// </summary>
    private static void BillWipAtStandard(InvoiceModel invoice, RecurringBillInfo info)
    {
      var getBillingDecisions = CreateBillingDecisionGetMethod(invoice, info);

      // Use wip amounts to set billed amounts
      decimal? totalAmount = CalculateTotalAmount(invoice, getBillingDecisions, InvoiceMethodType.Total, InvoiceAmountType.Wip);
      InvoiceAmountProcessor calculator = new InvoiceAmountProcessor(getBillingDecisions);
      calculator.MethodType = InvoiceMethodType.Total;
      calculator.AmountType = InvoiceAmountType.Billed;
      calculator.Amount = totalAmount;
      calculator.DistributeAmount(invoice);
    }

    /// <summary>
    /// Distributes the fixed info.Amount as the billed total across all matching time and expense
    /// decisions.
    /// </summary>
    private static void BillFixedTimeAndExpenses(InvoiceModel invoice, RecurringBillInfo info)
    {
      var getBillingDecisions = CreateBillingDecisionGetMethod(invoice, info);

      // Distribute the total billed
      InvoiceAmountProcessor calculator = new InvoiceAmountProcessor(getBillingDecisions);
      calculator.MethodType = InvoiceMethodType.Total;
      calculator.AmountType = InvoiceAmountType.Billed;
      calculator.Amount = info.Amount;
      calculator.DistributeAmount(invoice);
    }

    /// <summary>
    /// Two passes with one processor. The fixed amount goes to time only, then the expense WIP
    /// total is calculated and distributed to expenses. For example, an amount of 1000 with expense
    /// WIP of 150 bills 1000 of time and 150 of expenses.
    /// </summary>
    private static void BillFixedTimePlusExpensesAtStandard(InvoiceModel invoice, RecurringBillInfo info)
    {
      var getBillingDecisions = CreateBillingDecisionGetMethod(invoice, info);

      // Distribute the fixed amount
      InvoiceAmountProcessor calculator = new InvoiceAmountProcessor(getBillingDecisions);
      calculator.MethodType = InvoiceMethodType.Time;
      calculator.AmountType = InvoiceAmountType.Billed;
      calculator.Amount = info.Amount;
      calculator.DistributeAmount(invoice);

      // Distribute the at-standard
      decimal? expenseAmount = CalculateTotalAmount(invoice, getBillingDecisions, InvoiceMethodType.Expense,
                                                    InvoiceAmountType.Wip);

      calculator.MethodType = InvoiceMethodType.Expense;
      calculator.AmountType = InvoiceAmountType.Billed;
      calculator.Amount = expenseAmount;
      calculator.DistributeAmount(invoice);
    }

    /// <summary>
    /// Mirror of the method above: the fixed amount goes to expenses and the time WIP total is
    /// billed to time.
    /// </summary>
    private static void BillFixedExpensesPlusTimeAtStandard([NotNull] InvoiceModel invoice, [NotNull] RecurringBillInfo info)
    {
      var getBillingDecisions = CreateBillingDecisionGetMethod(invoice, info);

      // Distribute the fixed amount
      InvoiceAmountProcessor calculator = new InvoiceAmountProcessor(getBillingDecisions);
      calculator.MethodType = InvoiceMethodType.Expense;
      calculator.AmountType = InvoiceAmountType.Billed;
      calculator.Amount = info.Amount;
      calculator.DistributeAmount(invoice);

      // Distribute the at-standard
      decimal? timeAmount = CalculateTotalAmount(invoice, getBillingDecisions, InvoiceMethodType.Time,
                                                 InvoiceAmountType.Wip);

      calculator.MethodType = InvoiceMethodType.Time;
      calculator.AmountType = InvoiceAmountType.Billed;
      calculator.Amount = timeAmount;
      calculator.DistributeAmount(invoice);
    }

    /// <summary>
    /// Uses a fresh processor, so no settings from the distributing processor carry over; the
    /// result may be null.
    /// </summary>
    [CanBeNull]
    private static decimal? CalculateTotalAmount([NotNull] IInvoiceDistributionModel invoice,
                                                 [NotNull] InvoiceAmountProcessor.GetBillingDecisions getBillingDecisionsMethod,
                                                 InvoiceMethodType methodType,
                                                 InvoiceAmountType amountType)
    {
      var calculator = new InvoiceAmountProcessor(getBillingDecisionsMethod);
      return calculator.CalculateAmount(methodType, amountType, invoice);
    }

    public int ClientKey
    {
      get { return GetValue_Int("client_KEY"); }
      set { SetValue_Int("client_KEY", value); }
    }

    public int EngagementKey
    {
      get { return GetValue_Int("engagement_KEY"); }
      set { SetValue_Int("engagement_KEY", value); }
    }

    public RecurringBillMethod Method
    {
      get { return GetValue_Enum("recurring_bill_method_KEY", RecurringBillMethod.NULL); }
      set { SetValue_Enum("recurring_bill_method_KEY", value); }
    }

    public decimal Amount
    {
      get { return GetValue_Decimal("recurring_bill_amount"); }
      set { SetValue_Decimal("recurring_bill_amount", value); }
    }

    /// <summary>
    /// Each sheet reports zero WIP when this bill is FlatFee or Adjustment, so this total is then
    /// zero. Reading Sheets may trigger a reload.
    /// </summary>
    public decimal TotalWIPAmount
    {
      get
      {
        decimal total = 0;
        foreach (RecurringBillSheetModel sheet in Sheets)
        {
          total += sheet.WIPAmount;
        }
        return total;
      }
    }

    /// <summary>
    /// Sums the billed amounts that SheetsInitializer set during the last load.
    /// </summary>
    public decimal TotalBillAmount
    {
      get
      {
        decimal total = 0;
        foreach (RecurringBillSheetModel sheet in Sheets)
        {
          total += sheet.BilledAmount;
        }
        return total;
      }
    }

    public ModelCollection<RecurringBillSheetModel> Sheets
    {
      get
      {
        // Sheets are cleared and loaded again after a key change.
        if (_currentState.IsOutOfDate)
        {
          InitSheets();
        }
        return _sheets;
      }
    }

    /// <summary>
    /// When the row or table is missing, it returns without clearing, so earlier sheets remain.
    /// Reloading creates new sheet models, which resets every billed amount before the initializer
    /// sets them again.
    /// </summary>
    private void InitSheets()
    {
      if (DataSourceRow == null)
      {
        return;
      }

      DataTable sheetTable = DataSourceRow.Table.DataSet.Tables["Sheet_Entry_Recurring"];
      if (sheetTable == null)
      {
        return;
      }

      string filter = String.Format(new DataSetExpressionFormatter(), "client_KEY = {0} AND engagement_KEY = {1}", ClientKey, EngagementKey);
      _sheets.Clear();
      foreach (DataRow row in sheetTable.Select(filter))
      {
        _sheets.Add(new RecurringBillSheetModel(row, this));
      }

      // Recording must come before the initializer, because the initializer reads Sheets; with the
      // old keys still recorded, that getter would call InitSheets again without end.
      _currentState.Record();

      SheetsInitializer sheetsInitializer = new SheetsInitializer(this);
      sheetsInitializer.Initialize();
    }

    private class SheetsInitializer
    {
      private readonly RecurringBillModel _recurringBill;

      public SheetsInitializer(RecurringBillModel recurringBill)
      {
        _recurringBill = recurringBill;
      }

      public void Initialize()
      {
        InitBilledAmounts();
      }

      /// <summary>
      /// For Adjustment and FlatFee, the whole Amount goes to the single sheet only when there is
      /// exactly one; otherwise every billed amount stays zero. WipAtStandard bills each sheet's
      /// live open amount. The mixed methods spread the fixed amount over sheets of one activity
      /// method and bill the others at their live open amount; sheets of any third method stay
      /// zero.
      /// </summary>
      private void InitBilledAmounts()
      {
        RecurringBillMethod method = _recurringBill.Method;
        switch (method)
        {
          case RecurringBillMethod.Adjustment:
          case RecurringBillMethod.FlatFee:
            if (_recurringBill.Sheets.Count != 1) { return; }
            _recurringBill.Sheets[0].BilledAmount = _recurringBill.Amount;
            break;

          case RecurringBillMethod.WipAtStandard:
            foreach (RecurringBillSheetModel sheet in _recurringBill.Sheets)
            {
              sheet.BilledAmount = sheet.LiveOpenAmount;
            }
            break;

          case RecurringBillMethod.FixedTimeAndExpenses:
            DistributeToBilledAmounts(_recurringBill.Amount);
            break;

          case RecurringBillMethod.FixedTimePlusExpensesAtStandard:
            DistributeToBilledAmounts(ActivityMethod.TimeMultiplier, _recurringBill.Amount);
            SetBilledAmountsToStandard(ActivityMethod.ExpenseUnitPlus);
            break;

          case RecurringBillMethod.FixedExpensesPlusTimeAtStandard:
            DistributeToBilledAmounts(ActivityMethod.ExpenseUnitPlus, _recurringBill.Amount);
            SetBilledAmountsToStandard(ActivityMethod.TimeMultiplier);
            break;
        }
      }

      /// <summary>
      /// Only sheets with the given activity method are changed.
      /// </summary>
      private void SetBilledAmountsToStandard(ActivityMethod activityMethod)
      {
        foreach (RecurringBillSheetModel sheet in _recurringBill.Sheets)
        {
          if (sheet.ActivityMethod == activityMethod)
          {
            sheet.BilledAmount = sheet.LiveOpenAmount;
          }
        }
      }

      private void DistributeToBilledAmounts(decimal amount)
      {
        List<RecurringBillSheetModel> sheets = GetListFromModelCollection(_recurringBill.Sheets);
        DistributeToBilledAmounts(sheets, amount);
      }

      /// <summary>
      /// Copies into a List so FindAll can filter by activity method.
      /// </summary>
      private void DistributeToBilledAmounts(ActivityMethod activityMethod, decimal amount)
      {
        List<RecurringBillSheetModel> sheets = GetListFromModelCollection(_recurringBill.Sheets);
        sheets = sheets.FindAll(r => r.ActivityMethod == activityMethod);
        DistributeToBilledAmounts(sheets, amount);
      }

      /// <summary>
      /// Each share is the sheet's WIP divided by the WIP of these sheets, times the amount,
      /// rounded to 2 places. When that WIP is zero, the amount is split evenly. For example, 100
      /// over WIP 1, 1 and 1 gives 33.33 each, a total of 99.99, and 0.01 is passed on for
      /// correction.
      /// </summary>
      private void DistributeToBilledAmounts(IList<RecurringBillSheetModel> sheets, decimal amount)
      {
        if (sheets.Count == 0) { return; }
        decimal total = 0;
        // The share uses the total WIP of the given sheets only.
        decimal totalWIPAmount = sheets.Sum(s => s.WIPAmount);
        foreach (RecurringBillSheetModel sheet in sheets)
        {
          if (totalWIPAmount != 0)
          {
            sheet.BilledAmount = Math.Round(sheet.WIPAmount / totalWIPAmount * amount, 2);
          }
          else
          {
            sheet.BilledAmount = Math.Round(amount / sheets.Count, 2);
          }
          total = total + sheet.BilledAmount;
        }

        CorrectRoundingErrors(sheets, amount - total);
      }

      /// <summary>
      /// If the error spread per sheet rounds to zero, the whole error goes to the last sheet: 0.01
      /// over three sheets yields 33.33, 33.33 and 33.34. Otherwise every sheet gets the rounded
      /// share and the last sheet takes what is left: 0.10 over three adds 0.03 to each and 0.01
      /// more to the last.
      /// </summary>
      private static void CorrectRoundingErrors(IList<RecurringBillSheetModel> sheets, decimal roundingError)
      {
        if (sheets.Count == 0) { return; }
        if (roundingError == 0) { return; }

        decimal divAmount = Math.Round(roundingError / sheets.Count, 2);
        if (divAmount == 0)
        {
          sheets[sheets.Count - 1].BilledAmount += roundingError;
          return;
        }

        foreach (RecurringBillSheetModel sheet in sheets)
        {
          sheet.BilledAmount += divAmount;
        }

        divAmount = Math.Round(roundingError - (divAmount * sheets.Count), 2);
        if (divAmount != 0)
        {
          sheets[sheets.Count - 1].BilledAmount += divAmount;
        }
      }

      private static List<T> GetListFromModelCollection<T>(ICollection<T> collection)
        where T : ModelBase, new()
      {
        List<T> list = new List<T>(collection.Count);
        foreach (T model in collection)
        {
          list.Add(model);
        }
        return list;
      }
    }
  }
}
