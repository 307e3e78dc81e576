/*
 * Represents a payment reported by the online bill pay service, read from XML together with the
 * invoice payments it is split across.
 */
namespace TelveTro.Practice.Core.Facade.OnlineBillPay
{
    using System;
	using System.ComponentModel;
	using System.IO;
	using TelveTro.Common;
	using TelveTro.Common.Log;
	using System.Xml.Serialization;

	[Serializable]
    [XmlType(Namespace = "http://onlinebillpay.example/xml/invoicepayment")]
    [XmlRoot(ElementName = "onlinePayment", IsNullable = false, Namespace = "http://onlinebillpay.example/xml/invoicepayment")]
    public class OnlinePayment
    {
		[XmlElement(ElementName = "onlinePaymentGuid")]
		public Guid OnlinePaymentGuid { get; set; }

		[XmlElement(ElementName = "clientId")]
		public string ClientId { get; set; }

		[XmlElement(ElementName = "clientGuid")]
		public Guid ClientGuid { get; set; }

		[XmlElement(ElementName = "paymentDate")]
		public DateTime PaymentDate { get; set; }

		[XmlElement(ElementName = "paymentAmount")]
		public decimal PaymentAmount { get; set; }

		/// <summary>
		/// Serialized as an onlineInvoicePayments wrapper element that holds one
		/// onlineInvoicePayment element per entry.
		/// </summary>
		[XmlArray(ElementName = "onlineInvoicePayments"), XmlArrayItem(ElementName = "onlineInvoicePayment")]
		public BindingList<OnlineInvoicePayment> InvoicePayments { get; set; }
        
		[XmlElement(ElementName = "paymentTransactionResult")]
		public string TransactionResults { get; set; }

		/// <summary>
		/// SourceFileName and LedgerEntryKey carry no XML attributes, so XmlSerializer still maps
		/// them, as elements named after the properties.
		/// </summary>
		public string SourceFileName { get; set; }

		public int LedgerEntryKey { get; set; }

		/// <summary>
		/// A null or unreadable stream throws. Any failure during deserialization is logged as a
		/// warning and becomes a null return, so callers must check for null.
		/// </summary>
		public static OnlinePayment Deserialize(Stream input)
		{
			if (input == null)
				throw new ArgumentNullException("input");
			if (!input.CanRead)
				throw new ArgumentException("The output stream is not readable.", "input");

			XmlSerializer serializer = new XmlSerializer(typeof(OnlinePayment));

			try
			{
				return serializer.Deserialize(input) as OnlinePayment;
			}
			catch (Exception error)
			{
				Logger.Warning(StringFormatter.Format("Could not deserialize the requested OnlinePayment.\nMessage:{0}\nStack Trace:{1}", error.Message, error.StackTrace));
				return null;
			}
		}
	}
}
