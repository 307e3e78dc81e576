/*
 * Wraps one Billing_Decision_Taxing_Authority row, which is the tax one authority applies to a
 * billing decision and sheet entry. It exposes typed column properties and reaches related
 * taxing-authority, billing-decision and invoice-detail-view models through data-set relations.
 * Each write to Amount stores the difference between the value read back and the value requested
 * as a rounding error. Those errors live in a dictionary in the owning DataTable's
 * ExtendedProperties, keyed by row primary key, so every model over a row of that table shares it;
 * ClearAmountRoundingErrors removes it for a whole data set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;

namespace TelveTro.Practice.Billing.Models
{
    public class BillingDecisionTaxingAuthorityModel : ModelBase
    {
        private BillingDecisionModel _billingDecisionModel;

        // This ought to be made public if we need to apply the knowledge that the rounding error is stored
        // at the greatest generality in the schema layer, in a dictionary stored in BDTADataTable.
        private const string AmountRoundingErrorPropertyKey = "amount_rounding_error__94A6829A-825C-451e-8354-F227928480F3";

        private TaxingAuthorityModel _taxingAuthorityModel;
        private BillingDecisionTaxingAuthorityInvoiceDetailBillingViewModel _billingDecisionTaxingAuthorityInvoiceDetailBillingViewModel;

        public override DataRow DataSourceRow
        {
            get
            {
                return base.DataSourceRow;
            }
            set
            {
                // Both related models built for the old row are dropped before the row changes.
                _taxingAuthorityModel = null;
                _billingDecisionTaxingAuthorityInvoiceDetailBillingViewModel = null;
                base.DataSourceRow = value;
            }
        }

        public int SheetEntryKEY
        {
            get { return GetValue_Int("sheet_entry_KEY"); }
            set
            {
                SetValue_Int("sheet_entry_KEY", value);
                _billingDecisionTaxingAuthorityInvoiceDetailBillingViewModel = null;
            }
        }

        public int TaxingAuthorityKEY
        {
            get { return GetValue_Int("taxing_authority_KEY"); }
            set
            {
                SetValue_Int("taxing_authority_KEY", value);
                // Both related models reached through the authority key are dropped when the key
                // changes.
                _taxingAuthorityModel = null;
                _billingDecisionTaxingAuthorityInvoiceDetailBillingViewModel = null;
            }
        }

        public decimal Amount
        {
            get { return GetValue_Decimal("amount"); }
            set
            {
                SetValue_Decimal("amount", value);

                // The column is written first and then read back, so the error equals the stored
                // value minus the requested value. If 1.005 is requested and the column returns
                // 1.01, the error is 0.005; it is zero when the column keeps the value exactly.
                AmountRoundingError = Amount - value;
            }
        }

        public BillingDecisionModel BillingDecision
        {
            get
            {
                // Rebuilt on each read through the decision-to-tax relation, which leads to the
                // parent decision row.
                _billingDecisionModel = CreateNewModel<BillingDecisionModel>("Billing_Decision_Billing_Decision_Taxing_Authority", true, true);
                return _billingDecisionModel;
            }
        }

        internal static void ClearAmountRoundingErrors(DataSet dataSet)
        {
            // Does nothing when the data set has no such table; otherwise the next rounding-error
            // read or write starts with a new, empty dictionary.
            var dataTable = dataSet.Tables["Billing_Decision_Taxing_Authority"];
            if (dataTable == null)
            {
                return;
            }
            dataTable.ExtendedProperties.Remove(AmountRoundingErrorPropertyKey);
        }

        internal decimal AmountRoundingError
        {
            // A row with no stored entry reads as zero error.
            get { return FindAmountRoundingError() ?? decimal.Zero; }
            private set { AssignAmountRoundingError(value); }
        }

        private decimal? FindAmountRoundingError()
        {
            var amountRoundingError = FindAmountRoundingErrorProperty();
            // Lookups use the row's primary key, so two rows with the same key value share one
            // entry.
            if (!amountRoundingError.ContainsKey(BillingDecisionTaxingAuthorityKEY))
            {
                return null;
            }
            return amountRoundingError[BillingDecisionTaxingAuthorityKEY];
        }

        private void AssignAmountRoundingError(decimal roundingError)
        {
            var amountRoundingError = FindAmountRoundingErrorProperty();
            amountRoundingError[BillingDecisionTaxingAuthorityKEY] = roundingError;
        }

        private Dictionary<int, decimal> FindAmountRoundingErrorProperty()
        {
            // A model without a row has no table to hold the dictionary, so
            // InvalidOperationException is thrown.
            if (DataSourceRow == null)
            {
                throw new InvalidOperationException("The data source row cannot be null.");
            }

            var dataTable = DataSourceRow.Table;

            // The dictionary is created the first time it is needed for each table.
            if (!dataTable.ExtendedProperties.ContainsKey(AmountRoundingErrorPropertyKey))
            {
                dataTable.ExtendedProperties[AmountRoundingErrorPropertyKey] = new Dictionary<int, decimal>();
            }

            // Dictionary of PKs to tax rounding errors
            var amountRoundingError = dataTable.ExtendedProperties[AmountRoundingErrorPropertyKey] as Dictionary<int, decimal>;
            // If something of another type is stored under the key, the cast yields null and an
            // exception is thrown.
            if (amountRoundingError == null)
            {
                throw new InvalidOperationException("The amount rounding error cannot be accessed; the storage is not of the expected type.");
            }

            return amountRoundingError;
        }

        #region Contructors

        public BillingDecisionTaxingAuthorityModel(DataRow dr, ICommonDataService dataService)
            : base(dataService)
        {
            // A null row is rejected with ArgumentException.
            if (dr == null)
            {
                throw new ArgumentException("Parameter: drv cannot be null!");
            }

            DataSourceRow = dr;
        }

        public BillingDecisionTaxingAuthorityModel(DataSet ds, ICommonDataService dataService)
            : base(dataService)
        {
            if (ds == null)
            {
                throw new ArgumentException("Parameter: ds cannot be null!");
            }

            // Takes the first row of the table when it exists and has rows; otherwise no row is
            // assigned.
            if (ds != null && ds.Tables.Contains("Billing_Decision_Taxing_Authority") && ds.Tables["Billing_Decision_Taxing_Authority"].Rows.Count > 0)
            {
                DataSourceRow = ds.Tables["Billing_Decision_Taxing_Authority"].Rows[0];
            }
        }

        public BillingDecisionTaxingAuthorityModel()
        {
        }
        #endregion

        #region Related models

        public TaxingAuthorityModel TaxingAuthority
        {
            get
            {
                // Rebuilt on each read through the relation to the Taxing_Authority row; SumTaxes
                // and DistributeTaxes read the authority's tax type from it.
                _taxingAuthorityModel = CreateNewModel<TaxingAuthorityModel>("Billing_Decision_Taxing_Authority_Taxing_Authority", false, true);
                return _taxingAuthorityModel;
            }
        }

        public BillingDecisionTaxingAuthorityInvoiceDetailBillingViewModel BillingDecisionTaxingAuthorityInvoiceDetailBillingView
        {
            get
            {
                // Reaches this tax's open invoice detail billing row, whose OpenTaxAmount sets the
                // size of the progress-relief reversal.
                _billingDecisionTaxingAuthorityInvoiceDetailBillingViewModel = CreateNewModel<BillingDecisionTaxingAuthorityInvoiceDetailBillingViewModel>("Billing_Decision_Taxing_Authority_Billing_Decision_Taxing_Authority_Invoice_Detail_Billing_View", false, true);
                return _billingDecisionTaxingAuthorityInvoiceDetailBillingViewModel;
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the billing decision taxing authority key.
        /// </summary>
        /// <value>The billing decision taxing authority key.</value>
        public int BillingDecisionTaxingAuthorityKEY
        {
            get { return GetValue_Int("billing_decision_taxing_authority_KEY"); }
            set { SetValue_Int("billing_decision_taxing_authority_KEY", value); }
        }

        /// <summary>
        /// Gets or sets the billing decision key.
        /// </summary>
        /// <value>The billing decision key.</value>
        public int BillingDecisionKEY
        {
            get { return GetValue_Int("billing_decision_KEY"); }
            set { SetValue_Int("billing_decision_KEY", value); }
        }

        /// <summary>
        /// DistributeTaxes reads this as the weight for each row's share of a manual total, and
        /// AddTax sets it to zero on new rows.
        /// </summary>
        public decimal CalculatedAmount
        {
            get { return GetValue_Decimal("calculated_amount"); }
            set { SetValue_Decimal("calculated_amount", value); }
        }

        public bool AmountIsOverridden
        {
            // DistributeTaxes sets this to true when it spreads a manual total, and AddTax sets it
            // to false on new rows.
            get { return GetValue_Bool("amount_is_overridden"); }
            set { SetValue_Bool("amount_is_overridden", value); }
        }
    }
}
