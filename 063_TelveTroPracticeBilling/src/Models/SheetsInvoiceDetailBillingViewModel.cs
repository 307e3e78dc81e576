using JetBrains.Annotations;
using System.CodeDom.Compiler;
 using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;
using System;
namespace TelveTro.Practice.Billing.Models
{
	/// <summary>
	/// Represents a <see cref="DataRow"/> and writes all of the values to the Sheets_Invoice_Detail_Billing_View table.
	/// </summary>
	public class SheetsInvoiceDetailBillingViewModel : ModelBase
	{		
		#region Constructor

		/// <summary>
		/// Initializes an instance of the <see cref="SheetsInvoiceDetailBillingViewModel"/> class.
		/// </summary>
		/// <param name="dr">The <see cref="DataRow"/> used to initialize the <see cref="SheetsInvoiceDetailBillingViewModel"/> model.</param>
		/// <param name="dataService">The <see cref="ICommonDataService"/> containing references to the business logic objects.</param>
		/// <exception cref="ArgumentException">If the dr parameter is null, this exception is thrown in all circumstances.</exception>
		public SheetsInvoiceDetailBillingViewModel(DataRow dr, ICommonDataService dataService)
			: base(dataService)
		{
			// A null row is rejected with ArgumentException, not ArgumentNullException.
			if (dr == null)
			{
				throw new ArgumentException("Parameter: drv cannot be null!");
			}
			DataSourceRow = dr;
		}

		#endregion
		
		public SheetsInvoiceDetailBillingViewModel()
		{
		}
		
		#region Model Properties

		#region BillingDecisionTaxingAuthorityInvoiceDetailBillingView

		/// <summary>
		/// The getter rebuilds this collection on every read, so the field only holds the latest
		/// result and is cleared when the row or key changes.
		/// </summary>
		private ModelCollection<BillingDecisionTaxingAuthorityInvoiceDetailBillingViewModel> _billingDecisionTaxingAuthorityInvoiceDetailBillingViewModels;

		public ModelCollection<BillingDecisionTaxingAuthorityInvoiceDetailBillingViewModel> BillingDecisionTaxingAuthorityInvoiceDetailBillingView
		{
			get
			{
				_billingDecisionTaxingAuthorityInvoiceDetailBillingViewModels =
					CreateNewModelCollection<BillingDecisionTaxingAuthorityInvoiceDetailBillingViewModel>(
						"Sheets_Invoice_Detail_Billing_View_Billing_Decision_Taxing_Authority_Invoice_Detail_Billing_View", false, true);
				return _billingDecisionTaxingAuthorityInvoiceDetailBillingViewModels;
			}
		}
		#endregion

		#region DataSourceRow
		/// <summary>
		/// Gets or sets the <see cref="DataRow"/> represented by this <see cref="SheetsInvoiceDetailBillingViewModel"/>.
		/// </summary>
		/// <value>
		/// The <see cref="DataRow"/> represented by this <see cref="SheetsInvoiceDetailBillingViewModel"/>.
		/// </value>
		public override DataRow DataSourceRow
		{
			get { return base.DataSourceRow; }
			set
			{
				// The cached child collection belongs to the old row and is dropped before the new
				// row is set.
				_billingDecisionTaxingAuthorityInvoiceDetailBillingViewModels = null;
				base.DataSourceRow = value;
			}
		}
		#endregion

		#region SheetEntryKEY
		/// <summary>
		/// Gets or sets Sheet_Entry_KEY value for the Sheets_Invoice_Detail_Billing_View table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the Sheet_Entry_KEY for this instance's property.
		/// </returns>
		public int SheetEntryKEY
		{
			get { return GetValue_Int("sheet_entry_KEY"); }
			// A new key links to different child rows, so the cached collection is dropped.
			set { SetValue_Int("sheet_entry_KEY", value); _billingDecisionTaxingAuthorityInvoiceDetailBillingViewModels = null; }
		}
		#endregion

		#region LiveOpenAmount
		/// <summary>
		/// Gets or sets the Live_Open_Amount value for the Sheets_Invoice_Detail_Billing_View table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the Live_Open_Amount for this instance's property.
		/// </returns>
		public decimal LiveOpenAmount
		{
			get { return GetValue_Decimal("live_open_amount"); }
			set { SetValue_Decimal("live_open_amount", value); }
		}
		#endregion

		#region LiveOpenUnits
		/// <summary>
		/// Gets or sets the Live_Open_Units value for the Sheets_Invoice_Detail_Billing_View table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the Live_Open_Units for this instance's property.
		/// </returns>
		public decimal LiveOpenUnits
		{
			get { return GetValue_Decimal("live_open_units"); }
			set { SetValue_Decimal("live_open_units", value); }
		}
		#endregion

		#region Progress_SheetEntryKEY
		/// <summary>
		/// Gets or sets the Progress__Sheet_Entry_KEY value for the Sheets_Invoice_Detail_Billing_View table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the Progress__Sheet_Entry_KEY for this instance's property.
		/// </returns>
		public decimal Progress_sheetEntryKEY
		{
			get { return GetValue_Decimal("progress__sheet_entry_KEY"); }
			set { SetValue_Decimal("progress__sheet_entry_KEY", value); }
		}
		#endregion

		#region Progress_OpenSurcharge
		/// <summary>
		/// Gets or sets the Progress__Open_Surcharge value for the Sheets_Invoice_Detail_Billing_View table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the Progress__Open_Surcharge for this instance's property.
		/// </returns>
		public decimal Progress_openSurcharge
		{
			get { return GetValue_Decimal("progress__open_surcharge"); }
			set { SetValue_Decimal("progress__open_surcharge", value); }
		}
		#endregion

		#region Progress_OpenDiscount
		/// <summary>
		/// Gets or sets the Progress__Open_Discount value for the Sheets_Invoice_Detail_Billing_View table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the Progress__Open_Discount for this instance's property.
		/// </returns>
		public decimal Progress_openDiscount
		{
			get { return GetValue_Decimal("progress__open_discount"); }
			set { SetValue_Decimal("progress__open_discount", value); }
		}
		#endregion

		#region OriginatingLedgerEntryKEY
		/// <summary>
		/// Gets or sets the Originating_Ledger_Entry_KEY value for the Sheets_Invoice_Detail_Billing_View table represented by this instance.
		/// </summary>
		/// <returns>
		/// Value of the Originating_Ledger_Entry_KEY for this instance's property.
		/// </returns>
		public Int32? OriginatingLedgerEntryKEY
		{
			get { return GetValue_NullableInt("originating_ledger_entry_KEY"); }
			set { SetValue_NullableInt("originating_ledger_entry_KEY", value); }
		}
		#endregion
		
		#endregion
		
	}
}
