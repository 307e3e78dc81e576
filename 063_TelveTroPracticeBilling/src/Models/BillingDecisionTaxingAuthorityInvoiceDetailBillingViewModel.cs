using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;

namespace TelveTro.Practice.Billing.Models
{
	/// <summary>
	/// Wraps a view row with the tax still open per sheet entry and taxing authority.
	/// </summary>
	public class BillingDecisionTaxingAuthorityInvoiceDetailBillingViewModel : ModelBase
	{
        #region Contructors

        /// <summary>
        /// Throws on a null row; unlike the other models, there is no DataSet constructor.
        /// </summary>
        public BillingDecisionTaxingAuthorityInvoiceDetailBillingViewModel(DataRow dr, ICommonDataService dataService)
            : base(dataService)
        {
            if (dr == null)
            {
                throw new ArgumentException("Parameter: drv cannot be null!");
            }

            DataSourceRow = dr;
        }

        public BillingDecisionTaxingAuthorityInvoiceDetailBillingViewModel()
        {
        }
        #endregion

        /// <summary>
        /// Gets or sets the sheet entry key.
        /// </summary>
        /// <value>The sheet entry key.</value>
        public int SheetEntryKEY
        {
            get { return GetValue_Int("sheet_entry_KEY"); }
            set { SetValue_Int("sheet_entry_KEY", value); }
        }

        /// <summary>
        /// Gets or sets the taxing authority key.
        /// </summary>
        /// <value>The taxing authority key.</value>
        public int TaxingAuthorityKEY
        {
            get { return GetValue_Int("taxing_authority_KEY"); }
            set { SetValue_Int("taxing_authority_KEY", value); }
        }

        /// <summary>
        /// Gets or sets the open tax amount.
        /// </summary>
        /// <value>The open tax amount.</value>
        public decimal OpenTaxAmount
        {
            // Progress relief multiplies this by its bill fraction and negates the result.
            get { return GetValue_Decimal("open_tax_amount"); }
            set { SetValue_Decimal("open_tax_amount", value); }
        }
	}
}
