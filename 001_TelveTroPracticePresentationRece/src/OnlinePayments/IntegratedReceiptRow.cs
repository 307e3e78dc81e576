/*
 * Holds one online payment as a grid row. The constructor copies the payment's client, amount,
 * date, invoice payments and transaction results into settable properties and keeps the payment
 * itself for the confirmation call. The model fills in the client key, description, type and dates
 * afterwards.
 */
using System;
using System.ComponentModel;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade.OnlineBillPay;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.ReceiptEntry.OnlinePayments
{
	public class IntegratedReceiptRow
	{
		public IntegratedReceiptRow(OnlinePayment onlinePayment)
		{
			// Rows start unselected, so nothing is saved until the user or SelectAll marks them.
			Selected = false;
			OnlinePayment = onlinePayment;
			ClientGuid = onlinePayment.ClientGuid;
			ClientId = onlinePayment.ClientId;
			InvoicePayments = onlinePayment.InvoicePayments;
			OnlinePaymentGuid = onlinePayment.OnlinePaymentGuid;
			PaymentAmount = onlinePayment.PaymentAmount;
			PaymentDate = onlinePayment.PaymentDate;
			TransactionResults = onlinePayment.TransactionResults;

			Comment = string.Empty;
			RefNumber = string.Empty;
		}

		public String Comment { get; set; }

		public String RefNumber { get; set; }

		public DateTime ControlDate { get; set; }

		public Boolean Selected { get; set; }

		public Guid OnlinePaymentGuid { get; set; }
		public Int32 ClientKey { get; set; }
		public Guid ClientGuid { get; set; }
		public String ClientId { get; set; }
		public String GalsaVelscription { get; set; }
		public DateTime PaymentDate { get; set; }
		public Decimal PaymentAmount { get; set; }
		public BindingList<OnlineInvoicePayment> InvoicePayments { get; set; }

		public LedgerEntryType Type { get; set; }
		public String TypeDescription
		{
			// Recomputed from Type on each read, so it follows any change to Type.
			get { return TelveTro.Practice.Controls.EnumCache.GetTranslatedEnumDescription(Type); }
		}

		//used to identify who the pmt came from
		public String TypeId { get; set; }

		public string TransactionResults { get; set; }

		/// <summary>
		/// Set only in the constructor and passed back to the service when the payment is
		/// confirmed.
		/// </summary>
		internal OnlinePayment OnlinePayment { get; private set; }
	}
}
