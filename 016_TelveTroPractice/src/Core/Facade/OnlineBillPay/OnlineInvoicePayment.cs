/*
 * Records how much of one invoice a payment covers, identified by invoice number and online
 * invoice GUID, for use inside an online payment's XML.
 */
namespace TelveTro.Practice.Core.Facade.OnlineBillPay
{
	using System;
	using System.Xml.Serialization;

	[Serializable]
	[XmlType(Namespace = "http://onlinebillpay.example/xml/invoicepayment")]
    [XmlRoot(ElementName = "onlineInvoicePayment", IsNullable = false, Namespace = "http://onlinebillpay.example/xml/invoicepayment")]
    public class OnlineInvoicePayment
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create instances while
        /// reading XML.
        /// </summary>
        public OnlineInvoicePayment()
        {}

        public OnlineInvoicePayment(int number, Guid guid, decimal invoiceAmount, decimal paymentAmount)
        {
            InvoiceNumber = number;
            OnlineInvoiceGuid = guid;
            InvoiceAmount = invoiceAmount;
            PaymentAmount = paymentAmount;
        }

        [XmlElement(ElementName = "invoiceNumber")]
		public int InvoiceNumber { get; set; }

        /// <summary>
        /// The XML element is named invoiceGuid, not after the property.
        /// </summary>
        [XmlElement(ElementName = "invoiceGuid")]
        public Guid OnlineInvoiceGuid { get; set; }

        [XmlElement(ElementName = "invoiceAmount")]
        public decimal InvoiceAmount { get; set; }

		[XmlElement(ElementName = "paymentAmount")]
		public decimal PaymentAmount { get; set; }
	}
}
