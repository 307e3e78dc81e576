/*
 * Wraps one Billing_Decision row and keeps the bill amount, its adjustment and the linked sheet
 * entry's open amount consistent: setting BillAmount or Carryover recomputes Adjustment. Related
 * invoice, sheet entry and per-authority tax rows are reached through named data-set relations on
 * each read. Tax handling runs in stages. ResetTaxes deletes tax rows whose authority no longer
 * belongs to the engagement's tax areas, and InitializeTaxes adds missing rows. CalculateTaxes
 * then hands matching rows to an InvoiceTaxCalculator or zeroes them, with a separate path for
 * progress relief, while SalesTax and ServiceTax sum or spread amounts across those rows.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using System.Collections.Generic;

namespace TelveTro.Practice.Billing.Models
{
    public class BillingDecisionModel : ModelBase,
        IBillingDecision
    {
        private InvoiceModel _invoiceModel;
        private SheetEntryModel _sheetEntryModel;
        private ModelCollection<BillingDecisionTaxingAuthorityModel> _billingDecisionTaxingAuthorityModels;

        #region Constructors

        public BillingDecisionModel(DataRow dr, ICommonDataService dataService = null)
            : base(dataService)
        {
            // A null row is rejected with ArgumentException; the data service defaults to null and
            // is passed to the base as given.
            if (dr == null)
            {
                throw new ArgumentException("Parameter: drv cannot be null!");
            }

            DataSourceRow = dr;
        }

        public BillingDecisionModel(DataSet ds, ICommonDataService dataService)
            : base(dataService)
        {
            if (ds == null)
            {
                throw new ArgumentException("Parameter: ds cannot be null!");
            }

            // Takes the first Billing_Decision row when the table exists and has rows; otherwise
            // the model is left without a row.
            if (ds.Tables.Contains("Billing_Decision") && ds.Tables["Billing_Decision"].Rows.Count > 0)
            {
                DataSourceRow = ds.Tables["Billing_Decision"].Rows[0];
            }
        }

        public BillingDecisionModel()
        {
        }

        #endregion

        public InvoiceModel Invoice
        {
            get
            {
                // Each read builds the invoice model again through the
                // FK_Billing_Decision__Invoice relation and overwrites the field.
                _invoiceModel = CreateNewModel<InvoiceModel>("FK_Billing_Decision__Invoice", true, true);
                return _invoiceModel;
            }
        }

        public SheetEntryModel SheetEntry
        {
            get
            {
                _sheetEntryModel = CreateNewModel<SheetEntryModel>("Billing_Decision_Sheet_Entry", false, true);
                return _sheetEntryModel;
            }
        }

        public ModelCollection<BillingDecisionTaxingAuthorityModel> BillingDecisionTaxingAuthorities
        {
            get
            {
                // The collection of Billing_Decision_Taxing_Authority rows is rebuilt on every
                // read, so code that walks it more than once, such as DistributeTaxes, takes it
                // into a local first.
                _billingDecisionTaxingAuthorityModels = CreateNewModelCollection<BillingDecisionTaxingAuthorityModel>("Billing_Decision_Billing_Decision_Taxing_Authority", false, false);
                return _billingDecisionTaxingAuthorityModels;
            }
        }

        public override DataRow DataSourceRow
        {
            get
            {
                return base.DataSourceRow;
            }
            set
            {
                // All three related models are dropped before the row changes, so none built for
                // the previous row stays in a field.
                _invoiceModel = null;
                _sheetEntryModel = null;
                _billingDecisionTaxingAuthorityModels = null;
                base.DataSourceRow = value;
            }
        }

        public int BillingDecisionKEY
        {
            get { return GetValue_Int("billing_decision_KEY"); }
            set 
            { 
                SetValue_Int("billing_decision_KEY", value); 
                // The tax rows belong to this key, so the stored tax collection is dropped
                // whenever the key changes.
                _billingDecisionTaxingAuthorityModels = null;
            }
        }

        public decimal Discount
        {
            get { return GetValue_Decimal("discount"); }
            set { SetValue_Decimal("discount", value); }
        }

        public Guid BillingDecisionGuid
        {
            get { return GetValue_Guid("billing_decision_guid"); }
            set { SetValue_Guid("billing_decision_guid", value); }
        }

        public int InvoiceKEY
        {
            get { return GetValue_Int("invoice_KEY"); }
            set 
            { 
                SetValue_Int("invoice_KEY", value); 
                // The invoice and sheet-entry key setters follow the same pattern, dropping the
                // related model reached by that key along with the tax collection.
                _invoiceModel = null;
                _billingDecisionTaxingAuthorityModels = null;
            }
        }

        public int SheetEntryKEY
        {
            get { return GetValue_Int("sheet_entry_KEY"); }
            set
            {
                SetValue_Int("sheet_entry_KEY", value); 
                _sheetEntryModel = null;
                _billingDecisionTaxingAuthorityModels = null;
            }
        }

        public decimal? Adjustment
        {
            get { return GetValue_NullableDecimal("adjustment"); }
            set { SetValue_NullableDecimal("adjustment", value); }
        }

        public decimal UnitsClosed
        {
            get { return GetValue_Decimal("units_closed"); }
            set { SetValue_Decimal("units_closed", value); }
        }

        public decimal Surcharge
        {
            get { return GetValue_Decimal("surcharge"); }
            set { SetValue_Decimal("surcharge", value); }
        }

        public int? Update_staffKEY
        {
            get { return GetValue_NullableInt("update__staff_KEY"); }
            set { SetValue_NullableInt("update__staff_KEY", value); }
        }

        #region Access to related models

        /// <summary>
        /// These read-only properties pass straight through to SheetEntry, so each read rebuilds
        /// the sheet-entry model from its relation.
        /// </summary>
        public SheetEntryType SheetEntryType
        {
            get { return SheetEntry.SheetEntryType; }
        }

        public bool IsNewProgressBill
        {
           get { return SheetEntry.IsNewProgressBill; }
        }

        public bool IsAdjustment
        {
            get { return SheetEntry.IsAdjustment; }
        }

        public ActivityMethod ActivityMethod
        {
            get { return SheetEntry.ActivityMethod; }
        }

        public decimal LiveOpenAmount
        {
            get { return SheetEntry.LiveOpenAmount; }
        }

        public bool Billable
        {
            get { return SheetEntry.Billable; }
        }
   
        #endregion

        #region Operations

        public void DeleteUnderlyingAdjustmentRow(IInvoiceDistributionModel invoice)
        {
            // Wraps the same row in a fresh model sharing this data service, then builds a
            // progress adjustment from its sheet entry and removes that adjustment from the given
            // invoice.
            var billingDecision = new BillingDecisionModel(DataSourceRow, DataService);
            var progressAdjustment = new ProgressAdjustmentEntryModel(billingDecision.SheetEntry);
            progressAdjustment.DeleteFromInvoice(invoice);
        }

        public bool IsProgressRelief
        {
            get
            {
                // Only progress-billing sheet entries can be progress relief; every other type
                // returns false before any amount is read.
                if (SheetEntry.SheetEntryType != SheetEntryType.ProgressBilling)
                {
                    return false;
                }
                // Relief means the bill amount is below the adjustment, with null amounts read as
                // zero. Setting BillAmount on a progress bill sets Adjustment to zero, so a bill
                // of -50 gives -50 - 0 = -50 < 0 and counts as relief, while a bill of 50 does
                // not.
                var adjustment = BillAmountAsDecimal - AdjustmentAsDecimal;
                var isProgressRelief = adjustment < decimal.Zero;
                return isProgressRelief;
            }
        }

        public bool IsProgressBill
        {
            get { return SheetEntry.IsProgressBill; }
        }

        public bool IsOldProgressBill
        {
            get
            {
                // A bill counts as old only when the sheet entry is a progress bill that is not
                // flagged as new.
                if (!SheetEntry.IsProgressBill)
                {
                    return false;
                }

                if (IsNewProgressBill)
                {
                    return false;
                }
                return true;
            }
        }

        public decimal SalesTax
        {
            // Reading sums Amount over every tax row whose authority has this type; writing
            // spreads the given total over those same rows through DistributeTaxes. ServiceTax
            // works the same way for the Services type.
            get { return SumTaxes(TaxingAuthorityType.Sales); }
            set { DistributeTaxes(TaxingAuthorityType.Sales, value); }
        }

        public decimal ServiceTax
        {
            get { return SumTaxes(TaxingAuthorityType.Services); }
            set { DistributeTaxes(TaxingAuthorityType.Services, value); }
        }

        public decimal? BillAmount
        {
            get { return GetValue_NullableDecimal("bill_amount"); }
            set
            {
                SetValue_NullableDecimal("bill_amount", value);
                // Every write flags the invoice for surcharge and tax recalculation, including a
                // write that clears the amount to null.
                Invoice.NeedToRecalcSurchargesAndTaxes = true;
                
                // Clearing the bill amount also clears the adjustment.
                if (!value.HasValue)
                {
                    Adjustment = null;
                    return;
                }

                var sheetEntry = SheetEntry;
                if (sheetEntry.SheetEntryType == SheetEntryType.ProgressBilling)
                {
                    // A progress bill carries no adjustment.
                    Adjustment = decimal.Zero;
                    return;
                }

                // For other entry types, the adjustment is the bill minus the live open amount.
                // With an open amount of 100 and a bill of 80, the adjustment is -20, and
                // Carryover then reads 100 - 80 + (-20) = 0.
                Adjustment = value - sheetEntry.LiveOpenAmount;
            }
        }

        public decimal BillAmountAsDecimal
        {
            // A null bill reads as zero here; a write goes through BillAmount, so Adjustment is
            // recomputed the same way.
            get { return BillAmount ?? decimal.Zero; }
            set { BillAmount = value; }
        }

        public decimal? Carryover
        {
            get
            {
                var sheetEntry = SheetEntry;
                if (sheetEntry.IsNewProgressBill)
                {
                    // A new progress bill has no open amount to carry, so zero stands in for it: a
                    // bill of 30 with an adjustment of 0 gives a carryover of -30.
                    return decimal.Zero - BillAmountAsDecimal + AdjustmentAsDecimal;
                }
                return sheetEntry.LiveOpenAmount - BillAmountAsDecimal + AdjustmentAsDecimal;
            }

            set
            {
                var sheetEntry = SheetEntry;
                // Inverts the getter by solving for the adjustment, which equals carryover plus
                // bill minus open, with null values read as zero. With open 100, bill 80 and a
                // requested carryover of 15, the adjustment becomes 15 + 80 - 100 = -5, and
                // reading Carryover then gives 100 - 80 - 5 = 15.
                var openAmount = sheetEntry.IsNewProgressBill ? 0m : sheetEntry.LiveOpenAmount;
                Adjustment = value.GetValueOrDefault() + BillAmount.GetValueOrDefault() - openAmount;
            }
        }

        public decimal AdjustmentAsDecimal
        {
            get { return Adjustment ?? decimal.Zero; }
            set { Adjustment = value; }
        }

        public bool RecurringBill
        {
            get { return GetValue_Bool(TelveTro.PracticeSchema.BillingDecisionEntity.RecurringBill); }
            set { SetValue_Bool(TelveTro.PracticeSchema.BillingDecisionEntity.RecurringBill, value); }
        }

        public bool IsNew
        {
            // True only for a row that has been added but not yet accepted; a model with no row is
            // never new.
            get { return DataSourceRow != null && DataSourceRow.RowState == DataRowState.Added; }
        }

        public ProgressAdjustmentEntryModel CreateNewBillingAdjustment(decimal amount, int? staffKey)
        {
            // Copies the client, engagement, project and activity keys from this decision's sheet
            // entry, marks the entry as a billing adjustment with the given amount and staff key,
            // and returns it; nothing is saved here.
            var newAdjustmentEntry = new ProgressAdjustmentEntryModel();
            var sheetEntry = SheetEntry;

            newAdjustmentEntry.ClientKEY = sheetEntry.ClientKEY;
            newAdjustmentEntry.EngagementKEY = sheetEntry.EngagementKEY;
            newAdjustmentEntry.ProjectKEY = sheetEntry.ProjectKEY;
            newAdjustmentEntry.ActivityKEY = sheetEntry.ActivityKEY;
            newAdjustmentEntry.StaffKEY = staffKey;
            newAdjustmentEntry.SheetEntryType = SheetEntryType.BillingAdjustment;
            newAdjustmentEntry.Amount = amount;

            return newAdjustmentEntry;
        }

        public void PrepareNewSheetEntryForSave(DateTime? entryDate)
        {
            var newAdjustmentEntry = SheetEntry;
            // The entry date and the sheet date get the same value, which may be null.
            newAdjustmentEntry.EntryDate = newAdjustmentEntry.SheetDate = entryDate;

            newAdjustmentEntry.Amount = decimal.Zero;
            newAdjustmentEntry.CalculatedAmount = decimal.Zero;
            newAdjustmentEntry.Units = decimal.Zero;
            // Unit cost and unit price are zeroed only when the row state is anything other than
            // Unchanged; an unchanged row keeps its stored values.
            if (newAdjustmentEntry.DataSourceRow.RowState != DataRowState.Unchanged)
            {
                newAdjustmentEntry.UnitCost = decimal.Zero;
                newAdjustmentEntry.UnitPrice = decimal.Zero;
            }
            // A null comment or biller note becomes an empty string before posting.
            if (newAdjustmentEntry.Comment == null)
            {
                newAdjustmentEntry.Comment = string.Empty;
            }
            if (newAdjustmentEntry.BillerNote == null)
            {
                newAdjustmentEntry.BillerNote = string.Empty;
            }

            bool forceColumnSetOfDefaultValues;
            // Approval and posting use ServiceManager.CurrentDataService rather than this model's
            // DataService, and the out flag is not read afterwards.
            PracticeSchema.TableModules.SheetEntry.ApproveAndPostAdjustmentEntry(newAdjustmentEntry.DataSourceRow,
                out forceColumnSetOfDefaultValues, 
                ServiceManager.CurrentDataService);
        }

        public void ResetTaxes()
        {
            // The dictionary serves as a set of the authority keys that the engagement's tax areas
            // now carry; its values are never read.
            var taxingAuthorities = new Dictionary<int, bool>();
            foreach (var taxAreaTaxingAuthority in SheetEntry.Engagement.TaxAreaTaxingAuthorities)
            {
                foreach (var taxingAuthority in taxAreaTaxingAuthority.TaxingAuthorities)
                {
                    taxingAuthorities[taxingAuthority.TaxingAuthorityKEY] = false;
                }
            }

            // Any existing tax row whose authority is outside that set is deleted.
            foreach (var billingDecisionTaxingAuthority in BillingDecisionTaxingAuthorities)
            {
                if (!taxingAuthorities.ContainsKey(billingDecisionTaxingAuthority.TaxingAuthorityKEY))
                {
                    // The tax no longer applies; delete the billing decision taxing authority row.
                    billingDecisionTaxingAuthority.DeleteRecord();
                }
            }

            // Initialization runs after the deletions, so authorities still missing get new
            // zero-amount rows.
            InitializeTaxes();
        }

        public void InitializeTaxes()
        {
            // Engagement taxes are added first. A progress-relief decision also gets a row for
            // every authority already taxed on its open invoice detail billings, and AddTax skips
            // any row that is already present.
            AddEngagementTaxes();

            if (IsProgressRelief)
            {
                AddExistingProgressBillingTaxes();
            }
        }

        public void CalculateTaxes(InvoiceTaxCalculator invoiceTaxCalculator)
        {
            // Progress relief skips the tax-area and activity checks entirely and instead reverses
            // a share of the tax already billed.
            if (IsProgressRelief)
            {
                CalculateProgressReliefTaxes(invoiceTaxCalculator);
                return;
            }

            var sheetEntry = SheetEntry;
            var taxAreaKey = sheetEntry.Engagement.TaxAreaKEY;
            var taxingAuthorities = BillingDecisionTaxingAuthorities;

            // With no tax area, meaning a null or zero key, every existing tax row is zeroed and
            // none reaches the calculator.
            if (!taxAreaKey.HasValue || taxAreaKey.Value == 0)
            {
                // Set all taxing authorities to zero
                foreach (var taxingAuthority in taxingAuthorities)
                {
                    taxingAuthority.Amount = decimal.Zero;
                }
                return;
            }

            var activity = sheetEntry.Activity;
            var chargeSalesTax = activity.ChargeSalesTax;
            var chargeServiceTax = activity.ChargeServiceTax;

            // An activity that charges neither kind of tax zeroes every row in the same way.
            if (!chargeSalesTax && !chargeServiceTax)
            {
                // Set all taxing authorities to zero
                foreach (var taxingAuthority in taxingAuthorities)
                {
                    taxingAuthority.Amount = decimal.Zero;
                }
                return;
            }

            // Calculate/zero out taxes that need calculated/zeroed out.
            foreach (var billingDecisionTaxingAuthority in taxingAuthorities)
            {
                // A row goes to the calculator only when the activity charges its authority's tax
                // type. An activity that charges sales tax but not service tax sends Sales rows to
                // the calculator and zeroes Services rows.
                var taxType = billingDecisionTaxingAuthority.TaxingAuthority.TaxingAuthorityType;
                if ((chargeSalesTax && taxType == TaxingAuthorityType.Sales) ||
                    (chargeServiceTax && taxType == TaxingAuthorityType.Services))
                {
                    invoiceTaxCalculator.Add(billingDecisionTaxingAuthority);
                }
                else
                {
                    // Zero out tax because the activity is not charged this kind of tax.
                    billingDecisionTaxingAuthority.Amount = decimal.Zero;
                }
            }
        }

        #endregion

        internal decimal GetTaxableAmount()
        {
            // Bill amount plus surcharge minus discount, with a null bill read as zero: 100 + 5 -
            // 10 gives 95.
            var taxableAmount = BillAmountAsDecimal + Surcharge - Discount;
            return taxableAmount;
        }

        #region Private methods

        private void AddEngagementTaxes()
        {
            var sheetEntry = SheetEntry;
            // Nothing is added when the sheet entry has no engagement (null or zero key) or the
            // engagement's tax area key is null or zero.
            if (sheetEntry.EngagementKEY.GetValueOrDefault() == 0)
            {
                return;
            }

            var engagement = sheetEntry.Engagement;
            if (engagement.TaxAreaKEY.GetValueOrDefault() == 0)
            {
                return;
            }

            // New tax rows go into the Billing_Decision_Taxing_Authority table of this row's data
            // set, so that table has to be present there.
            var billingDecisionTaxTable = DataSourceRow.Table.DataSet.Tables["Billing_Decision_Taxing_Authority"];

            foreach (var taxAreaTaxingAuthority in engagement.TaxAreaTaxingAuthorities)
            {
                foreach (var taxingAuthority in taxAreaTaxingAuthority.TaxingAuthorities)
                {
                    // An authority listed under several tax areas still gets only one row, because
                    // AddTax checks for an existing one first.
                    AddTax(billingDecisionTaxTable, taxingAuthority.TaxingAuthorityKEY);
                }
            }
        }

        private void AddExistingProgressBillingTaxes()
        {
            var billingDecisionTaxTable = DataSourceRow.Table.DataSet.Tables["Billing_Decision_Taxing_Authority"];
            // Authorities come from the sheet entry's open invoice detail billing view, so
            // CalculateProgressReliefTaxes has a row for each tax already billed.
            var openInvoiceDetailBillings = SheetEntry.SheetsInvoiceDetailBillingView.BillingDecisionTaxingAuthorityInvoiceDetailBillingView;

            foreach (var openInvoiceDetailBilling in openInvoiceDetailBillings)
            {
                AddTax(billingDecisionTaxTable, openInvoiceDetailBilling.TaxingAuthorityKEY);
            }
        }

        private void AddTax(DataTable billingDecisionTaxTable, int taxingAuthorityKey)
        {
            // A repeated request for the same decision, sheet entry and authority adds nothing.
            if (TaxExists(taxingAuthorityKey, billingDecisionTaxTable))
            {
                return;
            }
            
            var dr = billingDecisionTaxTable.NewRow();
            // The wrapper has no data service; it only fills the new row's columns, and the row is
            // not yet in the table.
            var bdta = new BillingDecisionTaxingAuthorityModel(dr, null);
            
            bdta.BillingDecisionKEY = BillingDecisionKEY;
            bdta.SheetEntryKEY = SheetEntryKEY;
            bdta.TaxingAuthorityKEY = taxingAuthorityKey;
            bdta.Amount = 0;
            
            // Set the calculated price to 0 because there could be a value in the DataRow, which would
            // hose up our calculations
            bdta.CalculatedAmount = 0;

            // This tax is OK to reculcalculat when the Billing decision is recalcualated
            bdta.AmountIsOverridden = false;

            // The row joins the table only after every column has been set.
            billingDecisionTaxTable.Rows.Add(dr);
        }

        private bool TaxExists(int taxingAuthorityKey, DataTable billlingDecisionTaxingAuthorityTable)
        {
            // The filter matches the decision, sheet-entry and authority keys together, with
            // DataSetExpressionFormatter as the format provider for the values, and the result is
            // passed to DataTable.Select.
            var filter = string.Format(new DataSetExpressionFormatter(),
                "billing_decision_KEY = {0} AND sheet_entry_KEY = {1} AND taxing_authority_KEY = {2}",
                BillingDecisionKEY, SheetEntryKEY, taxingAuthorityKey);
            var foundTaxes = billlingDecisionTaxingAuthorityTable.Select(filter);

            var result = foundTaxes.Length != 0;
            return result;
        }

        private void CalculateProgressReliefTaxes(InvoiceTaxCalculator invoiceTaxCalculator)
        {
            var sheetEntry = SheetEntry;

            // (BillAmount/OpenAmount) * BDOpenTaxAmount
            var computedFractionToAdjust = 0.0M;
            // A zero open amount leaves the fraction at zero, so every tax row becomes zero and no
            // division by zero occurs.
            if (sheetEntry.LiveOpenAmount != 0)
            {
                // The fraction is the size of the bill relative to the open amount, ignoring sign:
                // a bill of -50 against an open amount of 200 gives 0.25.
                computedFractionToAdjust = Math.Abs(BillAmountAsDecimal / sheetEntry.LiveOpenAmount);
            }

            foreach (var progressBillTax in BillingDecisionTaxingAuthorities)
            {
                var originalTaxAmount = progressBillTax.BillingDecisionTaxingAuthorityInvoiceDetailBillingView.OpenTaxAmount;
                // Each tax row becomes the negated share of its open tax amount, so an open tax of
                // 16 with a fraction of 0.25 becomes -4; the row then goes to the calculator.
                progressBillTax.Amount = -1.0M * computedFractionToAdjust * originalTaxAmount;
                invoiceTaxCalculator.Add(progressBillTax);
            }
        }

        private decimal SumTaxes(TaxingAuthorityType taxType)
        {
            return SumTaxes(taxType, false);
        }

        /// <summary>
        /// With includeRoundingError set, each matching row's stored rounding error is subtracted
        /// from the sum; the one-argument overload passes false.
        /// </summary>
        private decimal SumTaxes(TaxingAuthorityType taxType, bool includeRoundingError)
        {
            var sum = 0.0M;
            foreach (var bdta in BillingDecisionTaxingAuthorities)
            {
                if (bdta.TaxingAuthority.TaxingAuthorityType == taxType)
                {
                    sum += bdta.Amount;
                    if (includeRoundingError)
                    {
                        sum -= bdta.AmountRoundingError;
                    }
                }
            }
            return sum;
        }

        /// <summary>
        /// Spreads a total over every row of the given type and marks each row as overridden. Each
        /// share is taxAmount times the row's CalculatedAmount divided by the current sum of
        /// matching Amounts: a total of 10, a sum of 6 and a calculated amount of 3 give 10 * 3 / 6
        /// = 5. When that sum is zero, each matching row gets the total divided by the count of all
        /// tax rows in the collection.
        /// </summary>
        private void DistributeTaxes(TaxingAuthorityType taxType, decimal taxAmount)
        {
            var taxTotal = 0.0M;
            var taxSum = SumTaxes(taxType);
            // This empty model is only ever pointed at the row of the latest matching tax, so the
            // leftover can go onto that row after the loop.
            var lastMatchingTaxingAuthority = new BillingDecisionTaxingAuthorityModel();
            var theBillingDecisionTaxingAuthorities = BillingDecisionTaxingAuthorities;
            foreach (var theBillingDecisionTaxingAuthority in theBillingDecisionTaxingAuthorities)
            {
                if (theBillingDecisionTaxingAuthority.TaxingAuthority.TaxingAuthorityType == taxType)
                {
                    lastMatchingTaxingAuthority.DataSourceRow = theBillingDecisionTaxingAuthority.DataSourceRow;
                    if (taxSum == decimal.Zero)
                    {
                        theBillingDecisionTaxingAuthority.Amount = taxAmount / theBillingDecisionTaxingAuthorities.Count;
                    }
                    else
                    {
                        theBillingDecisionTaxingAuthority.Amount = taxAmount*theBillingDecisionTaxingAuthority.CalculatedAmount/taxSum;
                    }
                    // Because we're setting the calculated amount, we need to flag it as "overrridden" so that it does not
                    // get recalculated when / if we recalcualte the BillingDecision
                    theBillingDecisionTaxingAuthority.AmountIsOverridden = true;
                    taxTotal += theBillingDecisionTaxingAuthority.Amount;
                }
            }
            if (lastMatchingTaxingAuthority.DataSourceRow != null)
            {
                // Whatever the shares did not add up to, as read back from the rows, is added to
                // the last matching row. If no row matched, nothing is written.
                lastMatchingTaxingAuthority.Amount += taxAmount - taxTotal;
            }
        }

        #endregion
    }
}
