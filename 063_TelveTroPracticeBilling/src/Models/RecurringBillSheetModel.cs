/*
 * Wraps one recurring sheet entry row and derives WIP, billed and adjusted amounts from it and
 * from the owning bill's method. Keys, activity method and live open amount read and write the
 * row, while the billed amount lives only in a field set by the billing code in the same assembly.
 * With an owning bill, FlatFee and Adjustment report zero WIP, and FlatFee, Adjustment and
 * WipAtStandard report zero adjustment; without an owner, both use the live open amount.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Billing.Models
{
  public class RecurringBillSheetModel : ModelBase
  {
    private readonly RecurringBillModel _recurringBill;
    /// <summary>
    /// Not stored in the row, so it is lost when the owning bill reloads its sheets.
    /// </summary>
    private decimal _billedAmount;

    public RecurringBillSheetModel() { }

    public RecurringBillSheetModel(DataRow row)
    {
      if (row == null)
      {
        throw new ArgumentNullException("row");
      }

      DataSourceRow = row;
    }

    public RecurringBillSheetModel(DataRow row, RecurringBillModel recurringBill) :
      this(row)
    {
      _recurringBill = recurringBill;
    }

    public RecurringBillModel RecurringBill
    {
      get { return _recurringBill; }
    }

    public int EngagementKey
    {
      get { return GetValue_Int("engagement_KEY"); }
      set { SetValue_Int("engagement_KEY", value); }
    }

    public int ClientKey
    {
      get { return GetValue_Int("client_KEY"); }
      set { SetValue_Int("client_KEY", value); }
    }

    public ActivityMethod ActivityMethod
    {
      get { return GetValue_Enum("activity_method_KEY", ActivityMethod.TimeMultiplier); }
    }

    public decimal LiveOpenAmount
    {
      get { return GetValue_Decimal("live_open_amount"); }
      set { SetValue_Decimal("live_open_amount", value); }
    }

    public decimal WIPAmount
    {
      get
      {
        if (_recurringBill == null)
        {
          return LiveOpenAmount;
        }

        if (MethodIsNonStandard(RecurringBill.Method))
        {
          return 0;
        }
        return LiveOpenAmount;
      }
    }

    public decimal BilledAmount
    {
      get { return _billedAmount; }
      // Internal, so only code in this assembly, such as the recurring bill's initializer, can set
      // billed amounts.
      internal set { _billedAmount = value; }
    }

    /// <summary>
    /// For the fixed-amount methods this is billed minus live open: billed 120 against 100 open
    /// gives 20.
    /// </summary>
    public decimal AdjustedAmount
    {
      get
      {
        if (_recurringBill == null)
        {
          return BilledAmount - LiveOpenAmount;
        }

        RecurringBillMethod method = RecurringBill.Method;
        switch (method)
        {
          case RecurringBillMethod.Adjustment:
          case RecurringBillMethod.WipAtStandard:
          case RecurringBillMethod.FlatFee:
            return 0;

          default:
            return BilledAmount - LiveOpenAmount;
        }
      }
    }

    /// <summary>
    /// Only Adjustment and FlatFee count as non-standard; every other method keeps the live open
    /// amount as WIP.
    /// </summary>
    private static bool MethodIsNonStandard(RecurringBillMethod method)
    {
      switch (method)
      {
        case RecurringBillMethod.Adjustment:
        case RecurringBillMethod.FlatFee:
          return true;
        default:
          return false;
      }
    }
  }
}
