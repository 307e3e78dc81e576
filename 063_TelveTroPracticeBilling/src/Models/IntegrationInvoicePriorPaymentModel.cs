/*
 * Exposes one prior-payment row for an integration invoice as typed properties, each tied to a
 * fixed column name and read or written through ModelBase's typed helpers. The model binds to a
 * given DataRow, to the first row of a named DataSet table, or to nothing. Each per-field change
 * event also raises the general model-changed notice.
 */
using TelveTro.Common.Models;
using System;
using System.Data;


namespace TelveTro.Practice.Billing.Models
{

	public class IntegrationInvoicePriorPaymentModel : ModelBase
	{
		public event EventHandler IntegrationInvoicePriorPaymentKEYChanged;
		public event EventHandler IntegrationInvoiceKEYChanged;
		public event EventHandler PaymentDateChanged;
		public event EventHandler PaymentAmountChanged;
		public event EventHandler DescriptionChanged;
		
		/// <summary>
		/// A null row throws ArgumentException, so a model built this way always has a
		/// DataSourceRow.
		/// </summary>
		public IntegrationInvoicePriorPaymentModel (DataRow dr)
		{
			if (dr == null) {
				throw new ArgumentException("Parameter: drv cannot be null!");
			}
			this.DataSourceRow = dr;
		}

		/// <summary>
		/// A null DataSet throws. A DataSet that lacks the table or whose table has zero rows
		/// leaves DataSourceRow unset with no error. If the table has several rows, only the first
		/// is bound.
		/// </summary>
		public IntegrationInvoicePriorPaymentModel (DataSet ds)
		{
			if (ds == null) {
				throw new ArgumentException("Parameter: ds cannot be null!");
			}
			if (ds.Tables.Contains("Integration_Invoice_Prior_Payment") && ds.Tables["Integration_Invoice_Prior_Payment"].Rows.Count > 0) {
				this.DataSourceRow = ds.Tables["Integration_Invoice_Prior_Payment"].Rows[0];
			}
		}
		public IntegrationInvoicePriorPaymentModel ()
		{
		}
		
		/// <summary>
		/// Each property names its column with a literal string, so renaming a column in the data
		/// also means changing it here.
		/// </summary>
		public int IntegrationInvoicePriorPaymentKEY {
			get { 
				return GetValue_Int("integration_invoice_prior_payment_KEY"); 
			}
			set {
				SetValue_Int("integration_invoice_prior_payment_KEY", value);
			}
		}
		
		public int IntegrationInvoiceKEY {
			get { 
				return GetValue_Int("integration_invoice_KEY"); 
			}
			set {
				SetValue_Int("integration_invoice_KEY", value);
			}
		}
		
		public DateTime PaymentDate {
			get { 
				return GetValue_DateTime("payment_date"); 
			}
			set {
				SetValue_DateTime("payment_date", value);
			}
		}
		
		public decimal PaymentAmount {
			get { 
				return GetValue_Decimal("payment_amount"); 
			}
			set {
				SetValue_Decimal("payment_amount", value);
			}
		}
		
		public string Description {
			get { 
				return GetValue_String("description"); 
			}
			set {
				SetValue_String("description", value);
			}
		}


		/// <summary>
		/// The handler is copied to a local before the null test, so a subscriber removed between
		/// the test and the call cannot cause a null invocation. OnModelChanged then runs even when
		/// this event has no subscribers.
		/// </summary>
		protected virtual void OnIntegrationInvoicePriorPaymentKEYChanged(EventArgs e)
		{
			EventHandler Handler = this.IntegrationInvoicePriorPaymentKEYChanged;
			if (Handler != null) {
				Handler(this, e);
			}
			OnModelChanged(EventArgs.Empty);
		}
		/// <summary>
		/// Follows the same order as above: the specific event first, then OnModelChanged.
		/// </summary>
		protected virtual void OnIntegrationInvoiceKEYChanged(EventArgs e)
		{
			EventHandler Handler = this.IntegrationInvoiceKEYChanged;
			if (Handler != null) {
				Handler(this, e);
			}
			OnModelChanged(EventArgs.Empty);
		}
		protected virtual void OnPaymentDateChanged(EventArgs e)
		{
			EventHandler Handler = this.PaymentDateChanged;
			if (Handler != null) {
				Handler(this, e);
			}
			OnModelChanged(EventArgs.Empty);
		}
		protected virtual void OnPaymentAmountChanged(EventArgs e)
		{
			EventHandler Handler = this.PaymentAmountChanged;
			if (Handler != null) {
				Handler(this, e);
			}
			OnModelChanged(EventArgs.Empty);
		}
		protected virtual void OnDescriptionChanged(EventArgs e)
		{
			EventHandler Handler = this.DescriptionChanged;
			if (Handler != null) {
				Handler(this, e);
			}
			OnModelChanged(EventArgs.Empty);
		}

	}

}
