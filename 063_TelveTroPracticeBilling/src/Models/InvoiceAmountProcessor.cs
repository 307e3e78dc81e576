/*
 * Spreads one invoice-level amount (billed, adjusted, carryover or discount) across the invoice's
 * billing decisions, and totals their amounts by method and amount type. DistributeAmount runs in
 * a fixed order: it normalises Amount, validates it, sets the working totals, then proposes a
 * rounded share for each decision. It then corrects the rounding, writes the shares back and lets
 * the invoice create billing adjustments. CalculateAmount sums all method and amount types in one
 * pass over the decisions and caches every total in invoice.CachedValues. The key is built from
 * the types, the decision count and the first decision's SheetEntryKEY. Distribution and clearing
 * empty that cache because new amounts make the cached totals stale.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Billing.Models
{
    /// <summary>
    /// Callers set MethodType, AmountType, Amount and LedgerEntrySubtype before distributing. The
    /// private distribution fields are working state: InitializeDistributionAmounts sets them and
    /// the per-decision DistributeAmount then reads them.
    /// </summary>
    public class InvoiceAmountProcessor
    {
        /// <summary>
        /// Supplies the current billing decisions. The delegate is called again on every read of
        /// BillingDecisions.
        /// </summary>
        public delegate ICollection<IBillingDecision> GetBillingDecisions();

        private GetBillingDecisions _getBillingDecisions;
        /// <summary>
        /// The amount to spread. It starts as Amount and can be reduced by progress WIP and new
        /// progress bill amounts, or raised by positive WIP when there is nothing to distribute
        /// against.
        /// </summary>
        private decimal _distributionAmount;
        /// <summary>
        /// The denominator of each proportional share: WIP for the chosen method, or total billed
        /// when distributing a discount.
        /// </summary>
        private decimal _distributeAgainstAmount;
        /// <summary>
        /// Running sum of the rounded proposals, passed by ref to invoice.CreateBillingAdjustments.
        /// </summary>
        private decimal _totalDistributedAmount;
        /// <summary>
        /// A new empty list is created for each distribution and handed to
        /// invoice.CreateBillingAdjustments.
        /// </summary>
        private List<IBillingDecision> _billingDecisions;
        /// <summary>
        /// Set only when the against amount is zero. In that mode, decisions with negative live
        /// open WIP take their own balance instead of a proportional share.
        /// </summary>
        private bool _treatNegativeWipAsProgress;
        private InvoiceMethodType _methodType;
        private InvoiceAmountType _amountType;
        /// <summary>
        /// Null means clear the amounts, but PrepareAmount turns null into 0 for Billed, Adjusted
        /// and Carryover.
        /// </summary>
        private decimal? _amount;
        /// <summary>
        /// When set to ProgressRelief, an Adjusted distribution gives every decision on the general
        /// path the whole _distributionAmount instead of a share.
        /// </summary>
        private LedgerEntrySubtype _ledgerEntrySubtype = LedgerEntrySubtype.None;

        public LedgerEntrySubtype LedgerEntrySubtype
        {
            get { return _ledgerEntrySubtype; }
            set { _ledgerEntrySubtype = value; }
        }

        public InvoiceAmountProcessor(GetBillingDecisions getBillingDecisions)
        {
            _getBillingDecisions = getBillingDecisions;
        }

        /// <summary>
        /// Each call of the delegate wraps every row of invoiceModel.BillingDecisions in a new
        /// BillingDecisionModel. Every read of BillingDecisions therefore returns a new collection
        /// of new wrapper objects.
        /// </summary>
        public InvoiceAmountProcessor(InvoiceModel invoiceModel)
        {
            _getBillingDecisions = () =>
            {
                var bds = new Collection<IBillingDecision>();
                foreach (var bdm in invoiceModel.BillingDecisions)
                {
                    bds.Add(new BillingDecisionModel(bdm.DataSourceRow, bdm.DataService));
                }
                return bds;
            };
        }

        /// <summary>
        /// True only for an existing, not new, progress bill that has no bill amount yet, a
        /// negative live open amount and a non-negative incoming bill amount. Example:
        /// LiveOpenAmount -50, BillAmount null and billAmount 0 gives true, so SetAmount splits the
        /// bill into relief plus an adjustment.
        /// </summary>
        public static bool ProgressReliefNeedsAdjustment(IBillingDecision bd, decimal? billAmount)
        {
            var se = bd.SheetEntry;
            if (se.IsProgressBill && !se.IsNewProgressBill)
            {
                if (!bd.BillAmount.HasValue && billAmount.HasValue && bd.LiveOpenAmount < 0 && billAmount.Value >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        public InvoiceMethodType MethodType
        {
            get { return _methodType; }
            set { _methodType = value; }
        }

        public InvoiceAmountType AmountType
        {
            get { return _amountType; }
            set { _amountType = value; }
        }

        public decimal? Amount
        {
            get { return _amount; }
            set { _amount = value; }
        }

        public GetBillingDecisions GetBillingDecisionsDelegate
        {
            get { return _getBillingDecisions; }
            set { _getBillingDecisions = value; }
        }

        /// <summary>
        /// All returns true on an empty collection, so no decisions counts as all existing progress
        /// and skips the negative-invoice check.
        /// </summary>
        private bool BillingDecisionsAreAllExistingProgress
        {
            get { return BillingDecisions.All(billingDecision => billingDecision.IsOldProgressBill); }
        }

        /// <summary>
        /// Code that needs one stable set for a whole operation copies this into a local, such as
        /// bdms, because each read calls the delegate again.
        /// </summary>
        public ICollection<IBillingDecision> BillingDecisions
        {
            get { return _getBillingDecisions(); }
        }

        /// <summary>
        /// Distributes with validation turned on.
        /// </summary>
        public void DistributeAmount(IInvoiceDistributionModel invoice)
        {
            DistributeAmount(invoice, false);
        }

        public void DistributeAmount(IInvoiceDistributionModel invoice, bool skipValidation)
        {
            // The invoice is marked dirty first, even when the amount turns out null or validation
            // throws.
            invoice.IsDirty = true;
            PrepareAmount();
            var bdms = BillingDecisions;

            // After PrepareAmount, only amount types other than Billed, Adjusted and Carryover can
            // still be null here.
            if (!_amount.HasValue)
            {
                ClearAmounts(invoice);
                return;
            }

            var amount = _amount.Value;

            // Validation can throw FormatException, show message boxes or delete adjustment rows.
            // ValidateBilledAmount returns true only after ClearAmounts has deleted new progress
            // and adjustment rows, so the collection is fetched again.
            if (!skipValidation)
            {
                if (ValidateAmountBeforeDistribution(amount, invoice))
                {
                    //We would end up here if the only billing decisions were new progress billing decisions
                    //in that case, go ahead and distribute the amount
                    bdms = BillingDecisions;
                }
            }
            
            // InitializeDistributionAmounts fills the cache through CalculateAmount. Those totals
            // describe the amounts before this distribution, so the cache is emptied straight
            // afterwards.
            InitializeDistributionAmounts(amount, invoice);
            invoice.CachedValues.Clear();
            invoice.BillingAdjustmentsToCreate.Clear();
            _totalDistributedAmount = 0;
            _billingDecisions = new List<IBillingDecision>();

            // The invoice's flag is saved and set to true for the distribution, then restored to
            // its earlier value at the end of the method.
            var skipUpdatingUnderlyingBillingDecisions = invoice.DistributingAmountsToBillingDecisions;
            invoice.DistributingAmountsToBillingDecisions = true;
            
            Func<IBillingDecision, decimal> specialDistribution = null;
            // For carryover, an exact match avoids proportional rounding. If the amount equals the
            // whole WIP, each decision carries over exactly its live open amount. If it equals WIP
            // minus the bill amounts of all decisions, each carries over its live open amount
            // minus its own bill amount. Example: WIP 300 and amount 300 give every decision its
            // LiveOpenAmount.
            if (_amountType == InvoiceAmountType.Carryover)
            {
                if (_distributionAmount == _distributeAgainstAmount)
                {
                    specialDistribution = billingDecision => billingDecision.LiveOpenAmount;
                }
                else
                {
                    var billedAmount = bdms.Sum(billingDecision => billingDecision.BillAmount ?? 0);
                    if (_distributionAmount == _distributeAgainstAmount - billedAmount)
                    {
                        specialDistribution = billingDecision =>
                                                  billingDecision.LiveOpenAmount - (billingDecision.BillAmount ?? 0);
                    }
                }
            }

            // allDistributions holds every proposal that has a value. roundingDistributions holds
            // only the computed shares, which AdjustForRoundingError corrects against
            // _distributionAmount using a comparer on SheetEntryKEY.
            var allDistributions = new List<Distribution<IBillingDecision>>();
            var roundingDistributions = new List<Distribution<IBillingDecision>>();
            foreach (var bdm in bdms)
            {
                DistributeAmount(bdm, bdms, specialDistribution, allDistributions, roundingDistributions);
            }
            MathInPractice.AdjustForRoundingError(roundingDistributions, _distributionAmount, (x, y) => x.SheetEntryKEY.CompareTo(y.SheetEntryKEY), Formatter.CurrentCulture);

            // Amounts are written only after every proposal is computed and corrected, so later
            // shares are not computed from amounts changed earlier in the loop.
            foreach (var distribution in allDistributions)
            {
                SetAmount(distribution.Item, AmountType, distribution.Proposed, invoice);
            }

            // For billed amounts, SetAmount may have queued progress adjustment entries in
            // BillingAdjustmentsToCreate. The list is cleared once the invoice has created the
            // adjustments.
            invoice.CreateBillingAdjustments(bdms, _billingDecisions, ref _totalDistributedAmount);
            invoice.BillingAdjustmentsToCreate.Clear();
            invoice.DistributingAmountsToBillingDecisions = skipUpdatingUnderlyingBillingDecisions;
        }

        /// <summary>
        /// Throws for a null invoice or a combination AllowCalculation rejects. On a cache miss it
        /// computes every cacheable total at once and returns the requested one. That result may be
        /// null when no decision contributed, except Time or Expense WIP and carryover, which start
        /// at 0.
        /// </summary>
        public decimal? CalculateAmount(InvoiceMethodType methodType, InvoiceAmountType amountType, IInvoiceDistributionModel invoice)
        {
            if (invoice == null)
            {
                throw new ArgumentNullException("invoice");
            }

            if (!AllowCalculation(methodType, amountType))
            {
                throw new InvalidOperationException("Cannot perform calculation based on this combination of parameters.");
            }

            // Example key: Time and Wip with three decisions whose first SheetEntryKEY is 17 gives
            // "TimeWip3_17".
            var keyPrefix = GenerateKeyPrefix(methodType, amountType);
            var keySuffix = GenerateKeySuffix();
            var key = keyPrefix + keySuffix;
            decimal? cachedValue;

            // A hit may hold null, and that null is returned as the result.
            if (invoice.CachedValues.TryGetValue(key, out cachedValue))
            {
                return cachedValue;
            }

            var wipTime = new InvoiceMethodAmounts(InvoiceMethodType.Time);
            var wipExpense = new InvoiceMethodAmounts(InvoiceMethodType.Expense);
            var wipProgress = new InvoiceMethodAmounts(InvoiceMethodType.Progress);
            var wipTotal = new InvoiceMethodAmounts(InvoiceMethodType.Total);

            var discount = 0m;
            var surcharge = 0m;
            var salesTax = 0m;
            var serviceTax = 0m;

            // Every decision feeds every accumulator, and each accumulator applies Skip itself.
            foreach (var bdm in BillingDecisions)
            {
                wipTime.UpdateAmounts(bdm);
                wipExpense.UpdateAmounts(bdm);
                wipProgress.UpdateAmounts(bdm);
                wipTotal.UpdateAmounts(bdm);
                // These four sums include every decision without Skip filtering, and they are
                // never null.
                discount += bdm.Discount;
                surcharge += bdm.Surcharge;
                salesTax += bdm.SalesTax;
                serviceTax += bdm.ServiceTax;
            }

            wipTime.CacheAmounts(invoice, keySuffix);
            wipExpense.CacheAmounts(invoice, keySuffix);
            wipProgress.CacheAmounts(invoice, keySuffix);
            wipTotal.CacheAmounts(invoice, keySuffix);
            invoice.CachedValues[GenerateKeyPrefix(InvoiceMethodType.Total, InvoiceAmountType.Discount) + keySuffix] = discount;
            invoice.CachedValues[GenerateKeyPrefix(InvoiceMethodType.Total, InvoiceAmountType.Surcharge) + keySuffix] = surcharge;
            invoice.CachedValues[GenerateKeyPrefix(InvoiceMethodType.Total, InvoiceAmountType.SalesTax) + keySuffix] = salesTax;
            invoice.CachedValues[GenerateKeyPrefix(InvoiceMethodType.Total, InvoiceAmountType.ServiceTax) + keySuffix] = serviceTax;

            // The indexer cannot miss: AllowCalculation admits only the four amount types for the
            // four method types, or the Total discount, surcharge and tax types, and all of these
            // were just written.
            return invoice.CachedValues[key];
        }

        /// <summary>
        /// Sums only decisions with a positive live open amount, through the Total accumulator,
        /// which leaves out new progress bills for WIP. The "_Positive" suffix keeps these entries
        /// apart from CalculateAmount's. The result is null when no decision is positive, and the
        /// caller turns that into 0.
        /// </summary>
        private decimal? CalculateTotalPositiveNonProgressWipAmount(IInvoiceDistributionModel invoice)
        {
            if (invoice == null)
            {
                throw new ArgumentNullException("invoice");
            }

            var keyPrefix = GenerateKeyPrefix(InvoiceMethodType.Total, InvoiceAmountType.Wip);
            var keySuffix = GenerateKeySuffix() + "_Positive";
            var key = keyPrefix + keySuffix;
            decimal? cachedValue;

            if (invoice.CachedValues.TryGetValue(key, out cachedValue))
            {
                return cachedValue;
            }

            var wipTotal = new InvoiceMethodAmounts(InvoiceMethodType.Total);
            foreach (var bdm in BillingDecisions)
            {
                if (bdm.LiveOpenAmount > 0)
                {
                    wipTotal.UpdateAmounts(bdm);
                }
            }

            wipTotal.CacheAmounts(invoice, keySuffix);

            return invoice.CachedValues[key];
        }

        /// <summary>
        /// Decides whether a decision is left out of a total or a distribution. Non-billable
        /// decisions are always left out. Progress takes only progress bills, and drops new ones
        /// for WIP. Time and Expense take only non-progress bills with the matching ActivityMethod.
        /// isDistributing matters only for Total carryover, where progress bills are left out while
        /// distributing but counted in totals.
        /// </summary>
        internal static bool Skip(IBillingDecision bd, InvoiceMethodType methodType, InvoiceAmountType amountType, bool isDistributing)
        {
            if (!bd.Billable) {
                return true;
            }

            switch (methodType)
            {
                case InvoiceMethodType.Progress:

                    if (!bd.IsProgressBill) {
                        return true;
                    }

                    if (amountType == InvoiceAmountType.Wip && bd.IsNewProgressBill) {
                        return true;
                    }

                    break;

                case InvoiceMethodType.Expense:

                    if (bd.IsProgressBill) {
                        return true;
                    }

                    if (bd.ActivityMethod != ActivityMethod.Expense) {
                        return true;
                    }

                    break;

                case InvoiceMethodType.Time:

                    if (bd.IsProgressBill) {
                        return true;
                    }

                    if (bd.ActivityMethod != ActivityMethod.Time) {
                        return true;
                    }

                    break;

                case InvoiceMethodType.Total:

                    if (amountType == InvoiceAmountType.Adjusted && bd.IsProgressBill) {
                        return true;
                    }

                    if (amountType == InvoiceAmountType.Carryover && bd.IsProgressBill && isDistributing) {
                        return true;
                    }

                    if (amountType == InvoiceAmountType.Wip && bd.IsNewProgressBill) {
                        return true;
                    }

                    // Discount, surcharge and taxes count only decisions that already have a bill
                    // amount.
                    if (amountType == InvoiceAmountType.Discount || amountType == InvoiceAmountType.Surcharge || amountType == InvoiceAmountType.SalesTax || amountType == InvoiceAmountType.ServiceTax)
                    {
                        if (!bd.BillAmount.HasValue)
                        {
                            return true;
                        }
                    }

                    break;
            }

            return false;
        }

        /// <summary>
        /// A null or negative bill amount passes through unchanged to both outputs. Otherwise the
        /// decision is relieved of its whole live open amount and the difference becomes the
        /// adjustment. Example: live open -50 and bill 20 give relief -50 and adjustment -70.
        /// </summary>
        internal static void CalculateProgressReliefAmounts(decimal liveOpenAmount, decimal? billAmount, out decimal? progressReliefAmount, out decimal? adjustmentAmount)
        {
            progressReliefAmount = billAmount;
            adjustmentAmount = billAmount;

            if (!billAmount.HasValue)
            {
                return;
            }

            if (billAmount < 0)
            {
                return;
            }

            adjustmentAmount = liveOpenAmount - billAmount;
            progressReliefAmount = liveOpenAmount;
        }

        /// <summary>
        /// Admits Wip, Billed, Adjusted and Carryover for the Time, Expense, Progress and Total
        /// methods, and the discount, surcharge and tax types only for Total. These are exactly the
        /// keys CalculateAmount caches.
        /// </summary>
        private static bool AllowCalculation(InvoiceMethodType methodType, InvoiceAmountType amountType)
        {
            if (amountType == InvoiceAmountType.Wip || amountType == InvoiceAmountType.Billed || amountType == InvoiceAmountType.Adjusted || amountType == InvoiceAmountType.Carryover)
            {
                if (methodType == InvoiceMethodType.Time || methodType == InvoiceMethodType.Expense || methodType == InvoiceMethodType.Progress || methodType == InvoiceMethodType.Total)
                {
                    return true;
                }
            }

            if (methodType == InvoiceMethodType.Total)
            {
                if (amountType == InvoiceAmountType.Discount || amountType == InvoiceAmountType.Surcharge || amountType == InvoiceAmountType.SalesTax || amountType == InvoiceAmountType.ServiceTax)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true only when there are no standard decisions and more than one adjustment,
        /// after clearing the amounts. The other outcomes are false or a FormatException.
        /// </summary>
        private bool ValidateBilledAmount(decimal amount, IInvoiceDistributionModel invoice)
        {
            if (AmountType != InvoiceAmountType.Billed)
            {
                return false;
            }

            // Materialised with ToList because BillingDecisions is re-read after adjustment rows
            // are deleted.
            var adjustmentBdms = BillingDecisions.Where(billingDecision => billingDecision.IsAdjustment).ToList();

            if (!invoice.HaveStandardBillingDecisions)
            {
                if (adjustmentBdms.Count > 1)
                {
                    ClearAmounts(invoice);
                    return true;
                }

                return false;
            }

            var wipAmount = InvoiceModel.GetAsDecimal(CalculateAmount(MethodType, InvoiceAmountType.Wip, invoice));

            // A negative bill is checked only when the decisions are not all existing progress,
            // method WIP is non-negative and the user lacks the negative-invoice role. Example:
            // TotalBilled 500 and current bill amounts summing to 100 leave 400, so an amount of
            // -450 gives -50 and is rejected.
            if (amount < 0 && !BillingDecisionsAreAllExistingProgress && wipAmount >= 0 && !ServiceManager.CurrentDataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Billing_NegInvoice))
            {
                var adjustmentAmounts = BillingDecisions.Sum(billingDecision => billingDecision.BillAmount ?? 0);
                var totalBilledWithoutAdjustments = invoice.TotalBilled.GetValueOrDefault() - adjustmentAmounts;

                if (amount + totalBilledWithoutAdjustments < 0)
                {
                    var msg = BillingStrings.Billing_TotalBillMustBeZeroOrGreaterPrompt;
                    if (invoice.UseMessageBoxesForValidationMethods)
                    {
                        MessageBox.Show(msg, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    throw new FormatException(msg);
                }
            }

            // Re-billing would lose the adjustment entries, so confirmation is needed. Without
            // message boxes dr stays No, which always throws. On Yes, every adjustment row is
            // deleted before distribution goes on.
            if (adjustmentBdms.Count > 0 && BillingDecisions.Count > 1)
            {
                var msg = BillingStrings.Billing_AdjustmentEntriesLossPrompt;
                var dr = DialogResult.No;
                if (invoice.UseMessageBoxesForValidationMethods)
                {
                    dr = MessageBox.Show(msg, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                }
                if (dr == DialogResult.No)
                {
                    throw new FormatException(msg);
                }
                foreach (var adjustmentBdm in adjustmentBdms)
                {
                    adjustmentBdm.DeleteUnderlyingAdjustmentRow(invoice);
                }
            }

            return false;
        }

        /// <summary>
        /// The message comes from Invoice.ValidateAdjustedAmount using the billed total and WIP for
        /// the current MethodType. Any non-empty message throws FormatException, and the method
        /// never returns true.
        /// </summary>
        private bool ValidateAdjustedAmount(decimal amount, IInvoiceDistributionModel invoice)
        {
            if (AmountType != InvoiceAmountType.Adjusted)
            {
                return false;
            }

            var wipAmount = InvoiceModel.GetAsDecimal(CalculateAmount(MethodType, InvoiceAmountType.Wip, invoice));
            var billed = InvoiceModel.GetAsDecimal(CalculateAmount(MethodType, InvoiceAmountType.Billed, invoice));
            var msg = Invoice.ValidateAdjustedAmount(billed, amount, wipAmount, ServiceManager.CurrentDataService.LanguageProvider.Language, ServiceManager.CurrentDataService.GetFormatProvider());
            if (!string.IsNullOrEmpty(msg))
            {
                if (invoice.UseMessageBoxesForValidationMethods)
                {
                    MessageBox.Show(msg, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                throw new FormatException(msg);
            }

            return false;
        }

        private bool ValidateCarryoverAmount(decimal amount, IInvoiceDistributionModel invoice)
        {
            if (AmountType != InvoiceAmountType.Carryover)
            {
                return false;
            }

            var wipAmount = InvoiceModel.GetAsDecimal(CalculateAmount(MethodType, InvoiceAmountType.Wip, invoice));
            var billed = InvoiceModel.GetAsDecimal(CalculateAmount(MethodType, InvoiceAmountType.Billed, invoice));
            // A carryover becomes the adjustment that would produce it, which reuses the
            // adjusted-amount rules. Example: WIP 1000, billed 800 and carryover 150 give an
            // adjustment of -50.
            var adjustedAmount = amount + billed - wipAmount;
            var msg = Invoice.ValidateAdjustedAmount(billed, adjustedAmount, wipAmount, ServiceManager.CurrentDataService.LanguageProvider.Language, ServiceManager.CurrentDataService.GetFormatProvider());
            if (!string.IsNullOrEmpty(msg))
            {
                if (invoice.UseMessageBoxesForValidationMethods)
                {
                    MessageBox.Show(msg, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                throw new FormatException(msg);
            }

            return false;
        }

        /// <summary>
        /// Only Billed, Adjusted and Carryover are validated. Every other type passes with false.
        /// </summary>
        private bool ValidateAmountBeforeDistribution(decimal amount, IInvoiceDistributionModel invoice)
        {
            if (invoice == null)
            {
                throw new ArgumentNullException("invoice");
            }

            switch (AmountType)
            {
                case InvoiceAmountType.Billed:
                    return ValidateBilledAmount(amount, invoice);
                case InvoiceAmountType.Adjusted:
                    return ValidateAdjustedAmount(amount, invoice);
                case InvoiceAmountType.Carryover:
                    return ValidateCarryoverAmount(amount, invoice);
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// An explicit value is kept. A null Billed, Adjusted or Carryover amount becomes 0, so
        /// DistributeAmount distributes zero instead of clearing.
        /// </summary>
        private void PrepareAmount()
        {
            if (_amount.HasValue)
            {
                return;
            }

            switch (_amountType)
            {
                case InvoiceAmountType.Billed:
                case InvoiceAmountType.Adjusted:
                case InvoiceAmountType.Carryover:
                    _amount = 0;
                    break;
            }
        }

        /// <summary>
        /// Runs with the invoice flag set to true. It nulls the amount on each participating
        /// decision. New progress bills and adjustment decisions are gathered instead and their
        /// rows are deleted after the loop, once the flag is restored. For the discount, surcharge
        /// and tax types SetAmount stores 0, not null.
        /// </summary>
        private void ClearAmounts(IInvoiceDistributionModel invoice)
        {
            var newProgressBDsAndAdjustmentsToDelete = new List<IBillingDecision>();

            var skipUpdatingUnderlyingBillingDecisions = invoice.DistributingAmountsToBillingDecisions;
            invoice.DistributingAmountsToBillingDecisions = true;
            foreach (var bdm in BillingDecisions)
            {
                if (Skip(bdm, MethodType, AmountType, true))
                {
                    continue;
                }

                if (bdm.IsNewProgressBill || bdm.IsAdjustment)
                {
                    newProgressBDsAndAdjustmentsToDelete.Add(bdm);
                }
                else
                {
                    SetAmount(bdm, AmountType, null, invoice);
                }
            }

            invoice.DistributingAmountsToBillingDecisions = skipUpdatingUnderlyingBillingDecisions;

            foreach (var bdm in newProgressBDsAndAdjustmentsToDelete)
            {
                bdm.DeleteUnderlyingAdjustmentRow(invoice);
            }

            invoice.CachedValues.Clear();
        }

        /// <summary>
        /// Only Adjusted and Billed can count as missing. WIP, carryover and every other type
        /// always count as present.
        /// </summary>
        private static bool IsAmountNull(IBillingDecision bd, InvoiceAmountType amountType)
        {
            switch (amountType)
            {
                case InvoiceAmountType.Adjusted:
                    if (!bd.Adjustment.HasValue)
                    {
                        return true;
                    }
                    break;
                case InvoiceAmountType.Billed:
                    if (!bd.BillAmount.HasValue)
                    {
                        return true;
                    }
                    break;
                case InvoiceAmountType.Wip:
                    return false;
                case InvoiceAmountType.Carryover:
                    return false;
            }

            return false;
        }

        /// <summary>
        /// WIP reads the live open amount directly. Any type not listed reads as 0.
        /// </summary>
        private static decimal GetAmount(IBillingDecision bd, InvoiceAmountType amountType)
        {
            if (amountType == InvoiceAmountType.Billed)
            {
                return InvoiceModel.GetAsDecimal(bd.BillAmount);
            }

            if (amountType == InvoiceAmountType.Adjusted)
            {
                return InvoiceModel.GetAsDecimal(bd.Adjustment);
            }

            if (amountType == InvoiceAmountType.Wip)
            {
                return bd.LiveOpenAmount;
            }

            if (amountType == InvoiceAmountType.Carryover)
            {
                return InvoiceModel.GetAsDecimal(bd.Carryover);
            }

            return 0;
        }

        /// <summary>
        /// For Billed, an existing progress bill may have its amount replaced by the relief amount,
        /// with an adjustment entry queued on the invoice. The discount, surcharge and tax types
        /// store 0 for null. WIP is never written.
        /// </summary>
        private static void SetAmount(IBillingDecision bd, InvoiceAmountType amountType, decimal? amount, IInvoiceDistributionModel invoice)
        {
            switch (amountType)
            {
                case InvoiceAmountType.Billed:
                    if (ProgressReliefNeedsAdjustment(bd, amount))
                    {
                        decimal? progressReliefAmount, adjustmentAmount;
                        CalculateProgressReliefAmounts(bd.LiveOpenAmount, amount, out progressReliefAmount, out adjustmentAmount);
                        invoice.BillingAdjustmentsToCreate.Add(new ProgressAdjustmentEntryModel(bd, adjustmentAmount));
                        amount = progressReliefAmount;
                    }
                    bd.BillAmount = amount;
                    break;
                case InvoiceAmountType.Adjusted:
                    bd.Adjustment = amount;
                    break;
                case InvoiceAmountType.Carryover:
                    bd.Carryover = amount;
                    break;
                case InvoiceAmountType.Discount:
                    bd.Discount = amount.GetValueOrDefault();
                    break;
                case InvoiceAmountType.Surcharge:
                    bd.Surcharge = amount.GetValueOrDefault();
                    break;
                case InvoiceAmountType.SalesTax:
                    bd.SalesTax = amount.GetValueOrDefault();
                    break;
                case InvoiceAmountType.ServiceTax:
                    bd.ServiceTax = amount.GetValueOrDefault();
                    break;
            }
        }

        /// <summary>
        /// Sets the numerator and denominator for the proportional shares. Surcharge, sales tax and
        /// service tax throw here, so DistributeAmount never distributes them. The Progress method
        /// adds no WIP to the against amount, so it always reaches the zero case below.
        /// </summary>
        private void InitializeDistributionAmounts(decimal amount, IInvoiceDistributionModel invoice)
        {
            invoice.CachedValues.Clear();
            _distributionAmount = amount;
            _distributeAgainstAmount = 0;
            _treatNegativeWipAsProgress = false;

            if (AmountType == InvoiceAmountType.Surcharge || AmountType == InvoiceAmountType.SalesTax || AmountType == InvoiceAmountType.ServiceTax)
            {
                throw new InvalidOperationException("Cannot perform distribution on amounts of type " + AmountType.ToString());
            }

            if (AmountType == InvoiceAmountType.Discount)
            {
                //discounts can only be distributed against already billed work
                _distributeAgainstAmount = CalculateAmount(InvoiceMethodType.Total, InvoiceAmountType.Billed, invoice).GetValueOrDefault();
                return;
            }

            // What do we calculate against?

            if (MethodType == InvoiceMethodType.Time || MethodType == InvoiceMethodType.Total)
            {
                _distributeAgainstAmount += CalculateAmount(InvoiceMethodType.Time, InvoiceAmountType.Wip, invoice).GetValueOrDefault();
            }

            if (MethodType == InvoiceMethodType.Expense || MethodType == InvoiceMethodType.Total)
            {
                _distributeAgainstAmount += CalculateAmount(InvoiceMethodType.Expense, InvoiceAmountType.Wip, invoice).GetValueOrDefault();
            }

            // Example: amount 1000, time WIP 600, expense WIP 200, progress WIP 100, a standard
            // decision and a new progress bill of 50. The distribution amount becomes 1000 - 100 -
            // 50 = 850, against 800.
            if (MethodType == InvoiceMethodType.Total && AmountType == InvoiceAmountType.Billed)
            {
                if (ContainsStandardBillingDecisions(BillingDecisions))
                {
                    // When distributing amounts against standard billing decisions, 
                    // do not include progress bills in _distributeAmount
                    _distributionAmount -= CalculateAmount(InvoiceMethodType.Progress, InvoiceAmountType.Wip, invoice).GetValueOrDefault();
                }
                else
                {
                    // When distributing against a collection containing exclusively progress bills, including new progress bills, 
                    // include progress bills in the _distributeAgainstAmount
                    _distributeAgainstAmount += CalculateAmount(InvoiceMethodType.Progress, InvoiceAmountType.Wip, invoice).GetValueOrDefault();
                }

                // when allocating Progress Fees we don't want to pass the Amount to new progress bills
                foreach (var bd in BillingDecisions)
                {
                    if (bd.IsNewProgressBill)
                    {
                        _distributionAmount = _distributionAmount - bd.BillAmount.GetValueOrDefault();
                    }
                }
            }

            // Special condition: no work is distributed to, but the user account contains
            // work, perhaps credit/negative work. If so, flag credit work to be take into 
            // account, and force the distribution to proceed.

            if (_distributeAgainstAmount == 0)
            {
                _treatNegativeWipAsProgress = true;
                _distributeAgainstAmount = CalculateTotalPositiveNonProgressWipAmount(invoice).GetValueOrDefault();
                if (AmountType == InvoiceAmountType.Billed)
                {
                    _distributionAmount = _distributionAmount + _distributeAgainstAmount;
                }
            }
        }

        /// <summary>
        /// Computes one decision's proposal from the state InitializeDistributionAmounts set up. A
        /// decision whose proposal stays null is not recorded, so SetAmount leaves its amount
        /// unchanged.
        /// </summary>
        private void DistributeAmount(IBillingDecision bd, IEnumerable<IBillingDecision> billingDecisions, Func<IBillingDecision, decimal> specialDistribution, List<Distribution<IBillingDecision>> allDistributions, List<Distribution<IBillingDecision>> roundingDistributions)
        {
            if (Skip(bd, MethodType, AmountType, true))
            {
                return;
            }

            var needToCalculateRoundingError = false;
            decimal? balance = null;
            decimal? proposed = null;

            // Allow free form entry of discounts, sales tax, and service tax
            if (AmountType == InvoiceAmountType.Discount || AmountType == InvoiceAmountType.Surcharge || AmountType == InvoiceAmountType.SalesTax || AmountType == InvoiceAmountType.ServiceTax)
            {
                // Only decisions with a non-zero bill amount share the amount, and a
                // time-and-expense sheet entry shares only if it is a new progress bill. Example:
                // a discount of 30 against 300 billed gives a decision billed at 100 a share of
                // 10.
                if (bd.BillAmount.GetValueOrDefault() != 0 && (bd.SheetEntryType != SheetEntryType.TimeAndExpenses || bd.IsNewProgressBill))
                {
                    balance = bd.BillAmount.GetValueOrDefault();
                    proposed = _distributionAmount * balance.Value / _distributeAgainstAmount;//intentionally divides by 0 in advance of a specific acceptable exception
                    needToCalculateRoundingError = true;
                }
            }
            else
            {
              // Time-and-expense entries under Total billing follow their own rules. New progress
              // bills keep their amount. Any standard decision bills off the whole live open
              // amount. Otherwise the share is proportional, or 0 when either side is zero.
              if (MethodType == InvoiceMethodType.Total && AmountType == InvoiceAmountType.Billed && bd.SheetEntryType == SheetEntryType.TimeAndExpenses)
              {
                  if (bd.IsNewProgressBill) // New progress amounts are distributed against themselves, special case
                  {
                      proposed = bd.BillAmount.GetValueOrDefault();
                  }
                  else if (ContainsStandardBillingDecisions(billingDecisions))
                  {
                      // Any progress bill wip is billed off because a standard bill entry has already been billed out.
                      proposed = bd.LiveOpenAmount;
                  }
                  else if (bd.LiveOpenAmount != 0 && _distributeAgainstAmount != 0)
                  {
                      balance = bd.LiveOpenAmount;
                      proposed = _distributionAmount * bd.LiveOpenAmount / _distributeAgainstAmount;
                      needToCalculateRoundingError = true;
                  }
                  else
                  {
                    proposed = 0;
                  }
              }
              else
              {
                if (bd.LiveOpenAmount != 0)
                {
                    if (_treatNegativeWipAsProgress && bd.LiveOpenAmount < 0)
                    {
                        // Special case - if we're only distributing against negative (credit) work, treat that work
                        // as though it were progress (so it gets billed out 100% if there's a positive amount)
                        if (AmountType == InvoiceAmountType.Billed)
                        {
                            proposed = bd.LiveOpenAmount;
                        }
                        else
                        {
                            proposed = 0;
                        }
                    }
                    else
                    {
                        balance = bd.LiveOpenAmount;

                      if (specialDistribution != null)
                      {
                        proposed = specialDistribution(bd);
                      }
                      else
                      {
                        proposed = balance.Value * _distributionAmount / _distributeAgainstAmount; //intentionally divides by 0 in advance of a specific acceptable exception
                      }

                      needToCalculateRoundingError = true;
                    }
                }
                else if (AmountType == InvoiceAmountType.Billed && bd.SheetEntryType != SheetEntryType.TimeAndExpenses)
                {
                    proposed = 0;
                    // A zero-WIP decision joins the rounding correction only when there is nothing
                    // to distribute against but still an amount to place.
                    needToCalculateRoundingError = _distributeAgainstAmount == 0 && _distributionAmount != 0;
                }

                if (AmountType == InvoiceAmountType.Adjusted)
                {
                    switch (_ledgerEntrySubtype)
                    {
                        case LedgerEntrySubtype.ProgressRelief:
                            proposed = _distributionAmount;
                            break;
                    }
                }

                // Adjusted always gets a value, so every participating decision has its adjustment
                // overwritten, with 0 if nothing else applies.
                if (!proposed.HasValue && AmountType == InvoiceAmountType.Adjusted)
                {
                  proposed = 0;
                }
              }
            }

            if (proposed.HasValue)
            {
                // Shares are rounded to two decimals. The rounding error, rounded minus raw, goes
                // to AdjustForRoundingError.
                var proposedRounded = TelveTro.Common.MathTools.Round(proposed.Value, 2);
                if (AmountType == InvoiceAmountType.Carryover)
                {
                    //[7008] Carryover must not be greater than live open and must not change the sign
                    var wipBalance = bd.LiveOpenAmount;
                    // Example with WIP 80: a proposal of 95 has the same sign and becomes 80,
                    // while -5 has the opposite sign and becomes 0.
                    if (!MathInPractice.InRange(proposedRounded, 0, wipBalance))
                    {
                        if (System.Math.Sign(proposedRounded) == System.Math.Sign(wipBalance))
                        {
                            proposedRounded = wipBalance;
                        } else {
                            proposedRounded = 0m;
                        }
                    }
                }

                // Balance is 0 for proposals that were not computed proportionally, such as new
                // progress bills and relief overrides.
                var distribution = new Distribution<IBillingDecision> { Item = bd, Balance = balance.GetValueOrDefault(), Proposed = proposedRounded, RoundingError = proposedRounded - proposed.Value };
                allDistributions.Add(distribution);
                if (needToCalculateRoundingError)
                {
                    roundingDistributions.Add(distribution);
                }
                _totalDistributedAmount += proposedRounded;
            }
        }

        /// <summary>
        /// True when any billable decision is a Standard or BillsByExternalSystemEntry sheet entry.
        /// </summary>
        private static bool ContainsStandardBillingDecisions(IEnumerable<IBillingDecision> billingDecisions)
        {
            return billingDecisions.Any(billingDecision => ((billingDecision.SheetEntryType == SheetEntryType.Standard) || (billingDecision.SheetEntryType == SheetEntryType.BillsByExternalSystemEntry)) && (billingDecision.Billable));
        }

        /// <summary>
        /// Joins the two enum names with the invariant culture, such as "TotalDiscount".
        /// </summary>
        private static string GenerateKeyPrefix(InvoiceMethodType methodType, InvoiceAmountType amountType)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}", methodType, amountType);
        }

        /// <summary>
        /// Built from the decision count and the first decision's SheetEntryKEY, or empty when
        /// there are none. A change in amounts that keeps both does not change the key, which is
        /// why distribution and clearing empty the cache themselves.
        /// </summary>
        private string GenerateKeySuffix()
        {
            var bdms = BillingDecisions;

            foreach (var bdm in bdms)
            {
                return bdms.Count.ToString(CultureInfo.InvariantCulture) + "_" + bdm.SheetEntryKEY.ToString(CultureInfo.InvariantCulture);
            }

            return string.Empty;
        }

        /// <summary>
        /// Holds one running total for a method and amount type. Time and Expense WIP and carryover
        /// start at 0, so they report 0 when nothing contributes. All other totals stay null until
        /// a decision adds to them.
        /// </summary>
        private class SingleInvoiceMethodAmount
        {
            private readonly InvoiceMethodType _invoiceMethodType;
            private readonly InvoiceAmountType _invoiceAmountType;
            private decimal? _total;

            public SingleInvoiceMethodAmount(InvoiceMethodType invoiceMethodType, InvoiceAmountType invoiceAmountType)
            {
                _invoiceMethodType = invoiceMethodType;
                _invoiceAmountType = invoiceAmountType;

                if (invoiceMethodType == InvoiceMethodType.Time || invoiceMethodType == InvoiceMethodType.Expense)
                {
                    if (invoiceAmountType == InvoiceAmountType.Wip || invoiceAmountType == InvoiceAmountType.Carryover)
                    {
                        _total = 0;
                    }
                }
            }

            /// <summary>
            /// Adds only when the decision's amount is present and Skip, in non-distributing mode,
            /// keeps it.
            /// </summary>
            public void UpdateAmount(IBillingDecision bd)
            {
                if (!IsAmountNull(bd, _invoiceAmountType))
                {
                    if (!Skip(bd, _invoiceMethodType, _invoiceAmountType, false))
                    {
                        if (!_total.HasValue) _total = 0;
                        _total = _total.Value + GetAmount(bd, _invoiceAmountType);
                    }
                }
            }

            public void CacheAmount(IInvoiceDistributionModel invoice, string keySuffix)
            {
                var keyPrefix = GenerateKeyPrefix(_invoiceMethodType, _invoiceAmountType);
                var key = keyPrefix + keySuffix;
                // Writes the total even when it is null, so a later lookup hits the cache and
                // returns null.
                invoice.CachedValues[key] = _total;
            }
        }

        /// <summary>
        /// Bundles the WIP, billed, adjusted and carryover totals for one method type, so every
        /// decision updates all four and all four are cached together.
        /// </summary>
        private class InvoiceMethodAmounts
        {
            private readonly SingleInvoiceMethodAmount _wip;
            private readonly SingleInvoiceMethodAmount _billed;
            private readonly SingleInvoiceMethodAmount _adjusted;
            private readonly SingleInvoiceMethodAmount _carryover;

            public InvoiceMethodAmounts(InvoiceMethodType invoiceMethodType)
            {
                _wip = new SingleInvoiceMethodAmount(invoiceMethodType, InvoiceAmountType.Wip);
                _billed = new SingleInvoiceMethodAmount(invoiceMethodType, InvoiceAmountType.Billed);
                _adjusted = new SingleInvoiceMethodAmount(invoiceMethodType, InvoiceAmountType.Adjusted);
                _carryover = new SingleInvoiceMethodAmount(invoiceMethodType, InvoiceAmountType.Carryover);
            }

            public void UpdateAmounts(IBillingDecision bdm)
            {
                _wip.UpdateAmount(bdm);
                _billed.UpdateAmount(bdm);
                _adjusted.UpdateAmount(bdm);
                _carryover.UpdateAmount(bdm);
            }

            public void CacheAmounts(IInvoiceDistributionModel invoice, string keySuffix)
            {
                _wip.CacheAmount(invoice, keySuffix);
                _billed.CacheAmount(invoice, keySuffix);
                _adjusted.CacheAmount(invoice, keySuffix);
                _carryover.CacheAmount(invoice, keySuffix);
            }
        }
    }
}
