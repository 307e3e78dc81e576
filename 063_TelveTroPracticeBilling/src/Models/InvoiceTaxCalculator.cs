/*
 * Computes per-taxing-authority tax for an invoice. CalculateTaxes clears its state and hands
 * itself to each billing decision. Add groups taxing authority entries by authority key, summing
 * taxable amounts and the amounts already relieved by progress relief. DistributeTax then spreads
 * each authority's net tax over its non-relief entries, after which rounding leftovers on the
 * invoice data set are cleared and the invoice's cached values reset.
 */
using System;
using System.Collections.Generic;
using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Billing.Models {
    public class InvoiceTaxCalculator {
        #region NestedTypes
        /// <summary>
        /// Running totals for one taxing authority: the taxable base, the relief already taken, and
        /// the entries that will receive a share of the tax.
        /// </summary>
        private class TAInfo {
            public decimal TaxableAmount { get; set; }

            public List<BillingDecisionTaxingAuthorityModel> BDTAModels {
                get { return _bdtaModels; }
            }

            public TaxingAuthorityModel TaxingAuthorityModel { get; set; }

            public decimal TaxesRelieved { get; set; }

            private readonly List<BillingDecisionTaxingAuthorityModel> _bdtaModels =
                new List<BillingDecisionTaxingAuthorityModel>();
        }
        #endregion
        #region Fields
        private readonly Dictionary<int, TAInfo> _taInfos = new Dictionary<int, TAInfo>();
        #endregion
        #region Mutators
        public void Add(BillingDecisionTaxingAuthorityModel billingDecisionTaxingAuthorityModel) {
            //all this to avoid excessive query string exception - too many rows
            billingDecisionTaxingAuthorityModel = new BillingDecisionTaxingAuthorityModel(
                billingDecisionTaxingAuthorityModel.DataSourceRow,
                billingDecisionTaxingAuthorityModel.DataService);
            TaxingAuthorityModel taModel = billingDecisionTaxingAuthorityModel.TaxingAuthority;

            TAInfo taInfo;
            // The first entry for an authority creates its totals; later entries with the same key
            // add to them.
            if (!_taInfos.TryGetValue(taModel.TaxingAuthorityKEY, out taInfo)) {
                taInfo = new TAInfo { TaxingAuthorityModel = taModel };
                _taInfos[taModel.TaxingAuthorityKEY] = taInfo;
            }


            BillingDecisionModel decModel = billingDecisionTaxingAuthorityModel.BillingDecision;
            ActivityModel actModel = decModel.SheetEntry.Activity;
            TaxingAuthorityType taType = taModel.TaxingAuthorityType;

            // The decision counts toward the base only when its activity charges sales tax and the
            // authority is a sales authority, or charges service tax and the authority is a
            // services authority.
            bool is_sales_tax =
                (actModel.ChargeSalesTax && taType == TaxingAuthorityType.Sales) ||
                    (actModel.ChargeServiceTax && taType == TaxingAuthorityType.Services);

            // Relief entries reduce the tax to be spread but take no share themselves; other
            // entries are kept to receive one.
            if(decModel.IsProgressRelief) {
                if (is_sales_tax) taInfo.TaxableAmount += decModel.GetTaxableAmount();
                taInfo.TaxesRelieved += billingDecisionTaxingAuthorityModel.Amount;
            }
            else {
                if (is_sales_tax) taInfo.TaxableAmount += decModel.GetTaxableAmount();
                taInfo.BDTAModels.Add(billingDecisionTaxingAuthorityModel);
            }
        }

        private void DistributeTax() {
            foreach (TAInfo taInfo in _taInfos.Values) {
                List<BillingDecisionTaxingAuthorityModel> bdtaModels = taInfo.BDTAModels;

                // An authority with only relief entries gets nothing distributed.
                if (bdtaModels.Count > 0) {
                    // Example: a taxable base of 250.10 at Rate 0.07 gives 17.507, rounded away
                    // from zero to 17.51; with 2.00 relieved, 15.51 is spread.
                    decimal taTotalTax =
                        Math.Round(taInfo.TaxableAmount*taInfo.TaxingAuthorityModel.Rate, 2,
                            MidpointRounding.AwayFromZero)
                            - taInfo.TaxesRelieved;

                    // Each entry is weighted by its decision's taxable amount and receives its
                    // share through Amount, with entries compared by their own key.
                    PracticeSchema.MathInPractice.Distribute(
                       taTotalTax,
                       bdtaModels,
                       item => item.BillingDecision.GetTaxableAmount(),
                       (item, value) => item.Amount = value,
                       (x, y) => x.BillingDecisionTaxingAuthorityKEY.CompareTo(y.BillingDecisionTaxingAuthorityKEY),
                       Formatter.CurrentCulture);
                }
            }
        }

        #endregion
        #region Querying
        public void CalculateTaxes(InvoiceModel invoice) {
            // Totals from a previous call are dropped so each invoice starts from zero.
            _taInfos.Clear();

            foreach (BillingDecisionModel decModel in invoice.BillingDecisions) {
                decModel.CalculateTaxes(this);
            }
            DistributeTax();
            BillingDecisionTaxingAuthorityModel.ClearAmountRoundingErrors(invoice.DataSet);
            invoice.ClearCachedValues();
        }
        #endregion
    }
}
