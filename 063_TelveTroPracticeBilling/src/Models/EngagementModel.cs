using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using TelveTro.Common;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Common.Models;
using TelveTro.Common.DataService;

namespace TelveTro.Practice.Billing.Models
{
    /// <summary>
    /// Provides access to an Engagement record.
    /// </summary>
    public class EngagementModel : ModelBase
    {
        #region Fields

        /// <summary>
        /// Each related model field is dropped whenever a key it depends on or the row changes, so
        /// it is built again on the next read.
        /// </summary>
        private ModelCollection<SheetEntryModel> _sheetEntryModels;
        private EngagementTemplateModel _engagementTemplateModel;
        private ModelCollection<TaxAreaTaxingAuthorityModel> _taxAreaTaxingAuthorityModels;
        private List<int> _relatedSheetEntryKeys;
        private ModelCollection<SheetEntryModel> _relatedSheetEntryModels;

        /// <summary>
        /// RelatedSheetEntries rebuilds whenever EngagementKEY differs from this value, which is
        /// almost always, so the cache rarely holds.
        /// </summary>
        private const int LastKeyValue = 0;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor. This assumes that the row that is passed in is an Engagement row.
        /// </summary>
        public EngagementModel(DataRow dr, ICommonDataService dataService)
            : base(dataService)
        {
            if (dr == null)
            {
                // The message names "drv" but refers to the dr argument.
                throw new ArgumentException("Parameter: drv cannot be null!");
            }

            DataSourceRow = dr;
        }

        /// <summary>
        /// Constructor. This assumes that the DataSet that is passed in contains an Engagement table that has a row.
        /// </summary>
        public EngagementModel(DataSet ds, ICommonDataService dataService)
            : base(dataService)
        {
            if (ds == null)
            {
                throw new ArgumentException("Parameter: ds cannot be null!");
            }

            // When the table is missing or empty DataSourceRow stays unset and the model wraps no
            // row.
            if (ds != null && ds.Tables.Contains("Engagement") && ds.Tables["Engagement"].Rows.Count > 0)
            {
                // this will keep the view in sync with the DataView that is bound to the Grid 
                // (which is essential when deleting a Billing Decision, for instance.
                DataSourceRow = ds.Tables["Engagement"].Rows[0];
            }
        }

        /// <summary>
        /// Default Constructor. Use for new engagements.
        /// </summary>
        /// <remarks>This is used by the Intercompany Billing process.</remarks>
        public EngagementModel()
        {}
        #endregion

        #region Public Properties

        /// <summary>
        /// The related Sheet Entry Models.
        /// </summary>
        public ModelCollection<SheetEntryModel> SheetEntries
        {
            get
            {
                // A new collection is built on every read, so callers should keep the result
                // rather than read it again in a loop.
                _sheetEntryModels = CreateNewModelCollection<SheetEntryModel>("Sheet_Entry_Engagement", true, true);
                return _sheetEntryModels;
            }
        }

        /// <summary>
        /// The EngagementTemplate for this Engagement.
        /// </summary>
        public EngagementTemplateModel EngagementTemplate
        {
            get
            {
                _engagementTemplateModel = CreateNewModel<EngagementTemplateModel>("Engagement_Engagement_Template", false, true);
                return _engagementTemplateModel;
            }
        }

        /// <summary>
        /// The related TaxAreaTaxingAuthorities.
        /// </summary>
        public ModelCollection<TaxAreaTaxingAuthorityModel> TaxAreaTaxingAuthorities
        {
            get
            {
                _taxAreaTaxingAuthorityModels = CreateNewModelCollection<TaxAreaTaxingAuthorityModel>("Engagement_Tax_Area_Taxing_Authority", false, true);
                return _taxAreaTaxingAuthorityModels;
            }
        }

        /// <summary>
        /// The underlying DataRow that this model wraps.
        /// </summary>
        public override DataRow DataSourceRow
        {
            get
            {
                return base.DataSourceRow;
            }
            set
            {
                // Cached related models belong to the old row and are dropped when the row
                // changes.
                _sheetEntryModels = null;
                _engagementTemplateModel = null;
                _taxAreaTaxingAuthorityModels = null;
                base.DataSourceRow = value;
            }
        }

        public int EngagementKEY
        {
            get { return GetValue_Int("engagement_KEY"); }
            set
            {
                SetValue_Int("engagement_KEY", value);
                _sheetEntryModels = null;
            }
        }

        public int? TaxAreaKEY
        {
            get { return GetValue_NullableInt("tax_area_KEY"); }
            set
            {
                SetValue_NullableInt("tax_area_KEY", value);
                _taxAreaTaxingAuthorityModels = null;
            }
        }

        public int EngagementTemplateKEY
        {
            get { return GetValue_Int("engagement_template_KEY"); }
            set
            {
                SetValue_Int("engagement_template_KEY", value);
                _engagementTemplateModel = null;
            }
        }

        public EngagementStatus EngagementStatus
        {
            get { return GetValue_Enum<EngagementStatus>("engagement_status_KEY", EngagementStatus.Active); }
            set { SetValue_Enum<EngagementStatus>("engagement_status_KEY", value); }
        }

        /// <summary>
        /// Gets or sets the surcharge method code.
        /// </summary>
        /// <value>The surcharge method code.</value>
        public EngagementSurchargeMethod EngagementSurchargeMethod
        {
            get { return GetValue_Enum<EngagementSurchargeMethod>("engagement_surcharge_method_KEY", EngagementSurchargeMethod.NoSurcharge); }
            set { SetValue_Enum<EngagementSurchargeMethod>("engagement_surcharge_method_KEY", value); }
        }

        public decimal SurchargeAmount
        {
            get { return GetValue_Decimal("surcharge_amount"); }
            set { SetValue_Decimal("surcharge_amount", value); }
        }

        public int? RecurringBillKEY
        {
            get { return GetValue_NullableInt("recurring_bill_KEY"); }
            set { SetValue_NullableInt("recurring_bill_KEY", value); }
        }

        public RecurringBillMethod RecurringBillMethodKEY
        {
            get { return GetValue_Enum<RecurringBillMethod>("recurring_bill_method_KEY", RecurringBillMethod.None); }
            set { SetValue_Enum<RecurringBillMethod>("recurring_bill_method_KEY", value); }
        }

        public decimal RecurringBillAmount
        {
            get { return GetValue_Decimal("recurring_bill_amount"); }
            set { SetValue_Decimal("recurring_bill_amount", value); }
        }

        public int? RecurringBill_staffKEY
        {
            get { return GetValue_NullableInt("recurring_bill__staff_KEY"); }
            set { SetValue_NullableInt("recurring_bill__staff_KEY", value); }
        }

        public int? RecurringBill_activityKEY
        {
            get { return GetValue_NullableInt("recurring_bill__activity_KEY"); }
            set { SetValue_NullableInt("recurring_bill__activity_KEY", value); }
        }

        public string Description
        {
            get { return GetValue_String("description"); }
            set { SetValue_String("description", value); }
        }

        public string EngagementTemplateId
        {
            get { return EngagementTemplate.EngagementTemplateId; }
            set { EngagementTemplate.EngagementTemplateId = value; }
        }
        #endregion Public Properties

        #region Private Properties

        /// <summary>
        /// Retrieves all of the sheet entries for the engagement that are contained in the related sheet entry keys.
        /// </summary>
        private ModelCollection<SheetEntryModel> RelatedSheetEntries
        {
            get
            {
                // The filter always limits rows to this engagement, and also to the collected keys
                // when any are present. With no keys it takes every sheet entry of the engagement,
                // e.g. engagement_KEY = 12 AND sheet_entry_KEY IN (5, 9).
                if (_relatedSheetEntryModels == null || this.EngagementKEY != LastKeyValue)
                {
                    _relatedSheetEntryModels = new ModelCollection<SheetEntryModel>();

                    if (this.DataSourceRow != null)
                    {
                        StringBuilder keys = null;
                        foreach (int key in RelatedSheetEntryKeys)
                        {
                            if (keys == null)
                            {
                                keys = new StringBuilder(DataSetExpressionFormatter.FormatItem(key));
                            }
                            else
                            {
                                keys.Append(", " + DataSetExpressionFormatter.FormatItem(key));
                            }
                        }

                        StringBuilder filter = new StringBuilder("engagement_KEY = ").Append(DataSetExpressionFormatter.FormatItem(this.EngagementKEY));
                        if (keys != null)
                        {
                            filter.AppendFormat(CultureInfo.InvariantCulture, " AND sheet_entry_KEY IN ({0})", keys);
                        }

                        // Only sheet entries in this engagement's own DataSet are searched.
                        _relatedSheetEntryModels.SetDataSource(this.DataSourceRow.Table.DataSet.Tables["Sheet_Entry"], filter.ToString());

                    }
                }

                return _relatedSheetEntryModels;
            }
        }

        private List<int> RelatedSheetEntryKeys
        {
            get
            {
                if (_relatedSheetEntryKeys == null)
                {
                    _relatedSheetEntryKeys = new List<int>();
                }

                return _relatedSheetEntryKeys;
            }
            set { _relatedSheetEntryKeys = value; }
        }

        #region Private Methods

        internal void AddRelatedSheetEntryKey(int key)
        {
            RelatedSheetEntryKeys.Add(key);
            // The cached set is dropped so that the next read includes the new key.
            _relatedSheetEntryModels = null;
        }
        #endregion

        #endregion

        #region Surcharge Methods

        /// <summary>
        /// Calculating the Engagement Surcharge is used during Regular Billing, Re-billing, and Recurring Billing.
        /// </summary>
        internal void CalculateSurchargeAmount()
        {
            // first and foremost, set the surcharge for any progress relief
            // this is because we want the "live open balance" used for
            // the surcharge calc to be the balance at the time the billing
            // decision was processed, and not the current balance.
            foreach (SheetEntryModel se in RelatedSheetEntries)
            {
                BillingDecisionModel bd = se.Billing_Decision;
                if (se.IsProgressRelief)
                {
                    // The entry's share of its open amount at billing time, e.g. billing 40 of 200
                    // open gives 0.2 of the open surcharge, negated. A LiveOpenAmount of 0 gives a
                    // percent of 0.
                    decimal percent = se.LiveOpenAmount == 0.0m ? 0.0m : bd.BillAmountAsDecimal / se.LiveOpenAmount;
                    bd.Surcharge = -percent * se.SheetsInvoiceDetailBillingView.Progress_openSurcharge;
                }
                else
                {
                    // Every entry that is not progress relief starts at zero, so an entry that no
                    // method touches below keeps no stale surcharge.
                    bd.Surcharge = 0.0m;
                }
            }

            // The progress relief surcharge is set even when the engagement has no surcharge
            // method.
            if (EngagementSurchargeMethod == EngagementSurchargeMethod.NoSurcharge)
            {
                return;
            }

            if (EngagementSurchargeMethod == EngagementSurchargeMethod.BasedOnActivity)
            {
                CalculateSurchargeAmountByActivity();
                return;
            }

            // Any method other than None or ByActivity is spread by fixed rate.
            CalculateSurchargeAmountByFixedRate();
        }

        /// <summary>
        /// With this calc, the surcharge is distributed among the billing decisions based on their percentage of the invoice
        /// </summary>
        private void CalculateSurchargeAmountByFixedRate()
        {
            Decimal billAmountTotal = 0.0m;

            //sum the BillAmounts for all of the Sheet Entries
            foreach (SheetEntryModel se in RelatedSheetEntries)
            {
                // exclude progress relief sheets
                if (!se.IsProgressRelief)
                    billAmountTotal += se.Billing_Decision.BillAmountAsDecimal;
            }

            // protect from "Divide by zero errors"
            if (billAmountTotal == 0.0m)
                return;

            Decimal sumOfCalculatedAmounts = 0.0m;
            BillingDecisionModel lastCalcableBillingDecision = null;
            // Each entry gets its proportional share, e.g. 100 over bills of 300 and 700 gives 30
            // and 70.
            Decimal desiredSurchargeAmount = SurchargeAmount; //keep an absolute value for reference

            foreach (SheetEntryModel se in RelatedSheetEntries)
            {
                if (se.IsProgressRelief)
                    continue;

                BillingDecisionModel bd = se.Billing_Decision;
                Decimal billAmount = bd.BillAmountAsDecimal;

                // protect from "Divide by zero errors"
                if (billAmount == 0.0m)
                    continue;

                // determine the percentage of the bill amount vs. the billAmountTotal, 
                // e.g 30.0/1000.0, 25.0/1000.0, 445.0/1000.0
                Decimal percent = billAmount / billAmountTotal;
                bd.Surcharge = desiredSurchargeAmount * percent;
                sumOfCalculatedAmounts += bd.Surcharge;
                lastCalcableBillingDecision = bd;
            }

            // if we've got rounding issues, adjust that here
            if (lastCalcableBillingDecision != null &&
                sumOfCalculatedAmounts != desiredSurchargeAmount)
            {
                Decimal difference = desiredSurchargeAmount - sumOfCalculatedAmounts;
                lastCalcableBillingDecision.Surcharge += difference;
            }
        }

        /// <summary>
        /// With this calc, the surcharge is distributed to any bill decision whose
        /// related activity has a Surcharge Method, either per unit or % based.
        /// </summary>
        private void CalculateSurchargeAmountByActivity()
        {
            // distribute the surcharge amount among the invoice's sheets/billing decisions
            foreach (SheetEntryModel se in RelatedSheetEntries)
            {
                if (se.IsProgressRelief)
                    continue;

                // Entries whose activity has any other surcharge method keep the zero set earlier.
                ActivityModel a = se.Activity;
                if (a.ActivitySurchargeMethod == ActivitySurchargeMethod.Percent)
                {
                    CalculateSurchargeAmountByActivityWithPercent(se);
                }
                else if (a.ActivitySurchargeMethod == ActivitySurchargeMethod.PerUnit)
                {
                    CalculateSurchargeAmountByActivityWithPerUnit(se);
                }
            }
        }

        private static void CalculateSurchargeAmountByActivityWithPerUnit(SheetEntryModel sheet)
        {
            // Progress entries and entries with no units get no per-unit surcharge and keep their
            // zero.
            if (sheet.SheetEntryType == SheetEntryType.ProgressBilling ||
                !sheet.Units.HasValue) return;

            //Surcharge is applied per unit, we don't need to divvy it up by invoice amounts only by indiv. units
            //we should still exclude progress billings, but the possibility is stop gap (for now)
            Decimal dModifiedAmount = 1.0m;
            BillingDecisionModel bd = sheet.Billing_Decision;

            if (sheet.Amount != 0.0m)
            {
                // Scales the surcharge to the share of the amount actually billed, e.g. billing 80
                // of 100 with no adjustment gives 0.8.
                dModifiedAmount = (bd.BillAmountAsDecimal - bd.AdjustmentAsDecimal) / sheet.Amount;
            }
            else if (!bd.BillAmount.HasValue)
            {
                dModifiedAmount = 0.0m; // (0.0m - 0.0m) / 0.0m ... just sayin'
            }

            // Units times rate, e.g. 3 units at 5 gives 15 before scaling.
            Decimal dMultipliedRate = sheet.Units.Value * sheet.Activity.SurchargeRate;
            bd.Surcharge = dModifiedAmount * dMultipliedRate;
        }

        private static void CalculateSurchargeAmountByActivityWithPercent(SheetEntryModel sheet)
        {
            BillingDecisionModel bd = sheet.Billing_Decision;
            // The rate is applied as a fraction of the bill amount, e.g. 0.05 on 200 gives 10.
            bd.Surcharge = bd.BillAmountAsDecimal * sheet.Activity.SurchargeRate;
        }
        #endregion
    }
}
