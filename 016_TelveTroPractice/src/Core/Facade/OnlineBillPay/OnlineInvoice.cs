/*
 * Holds one invoice in the shape exchanged with the online bill pay service as XML. The properties
 * marked XmlIgnore (the error text, the ledger entry key and the previously-sent flag) stay local
 * and never appear in the document. Validate checks the invoice before it goes out and leaves the
 * message of the first broken rule in Error. Serialize writes the instance to a stream with
 * XmlSerializer.
 */
namespace TelveTro.Practice.Core.Facade.OnlineBillPay
{
	using System;
	using System.Xml.Serialization;

	[Serializable]
	[XmlType(Namespace = "http://onlinebillpay.example/xml/invoice")]
	[XmlRoot(ElementName = "onlineInvoice", IsNullable = false, Namespace = "http://onlinebillpay.example/xml/invoice")]
	public class OnlineInvoice
	{
		[XmlIgnore]
		public string Error { get; set; }

		[XmlIgnore]
		public int LedgerEntryKey { get; set; }

		[XmlElement(ElementName = "onlineInvoiceGuid")]
		public Guid OnlineInvoiceGuid { get; set; }

		[XmlElement(ElementName = "licenseFirmId")]
		public int LicenseFirmId { get; set; }

		[XmlElement(ElementName = "clientId")]
		public string ClientId { get; set; }

		[XmlElement(ElementName = "galsaVelscription")]
		public string GalsaVelscription { get; set; }

		[XmlElement(ElementName = "clientGuid")]
		public Guid ClientGuid { get; set; }

		[XmlElement(ElementName = "invoiceNumber")]
		public int InvoiceNumber { get; set; }

		/// <summary>
		/// The date data type writes only the calendar date, so any time of day is dropped from the
		/// XML.
		/// </summary>
		[XmlElement(ElementName = "invoiceDate", DataType = "date")]
		public DateTime InvoiceDate { get; set; }

		[XmlElement(ElementName = "invoiceDueDate", DataType = "date")]
		public DateTime InvoiceDueDate { get; set; }

		[XmlElement(ElementName = "invoiceAmount")]
		public decimal InvoiceAmount { get; set; }

		[XmlElement(ElementName = "invoiceOpenAmount")]
		public decimal InvoiceOpenAmount { get; set; }

		[XmlElement(ElementName = "invoiceDocumentFileName")]
		public string InvoiceDocumentFileName { get; set; }

		[XmlIgnore]
		public bool WasPreviouslySent { get; set; }
        
		/// <summary>
		/// Arguments are checked before any serializer work, so a null stream, a null invoice or a
		/// stream that cannot be written throws before anything reaches the stream.
		/// </summary>
		public static void Serialize(System.IO.Stream output, OnlineInvoice invoice)
		{
			if (output == null)
				throw new ArgumentNullException("output");
			if (!output.CanWrite)
				throw new ArgumentException("The output stream is not writable.", "output");
			if (invoice == null)
				throw new ArgumentNullException("invoice");

			// A serialization failure is rethrown here, so the caller can tell a partial or
			// empty write from a good one.
			XmlSerializer serializer = new XmlSerializer(typeof (OnlineInvoice));

			try
			{
				serializer.Serialize(output, invoice);
			}
			catch (Exception)
			{
				throw;
				
			}
		}

		/// <summary>
		/// Rules run in a fixed order and the first failure wins, so Error holds exactly one
		/// message. Error is cleared first, so a passing call leaves it empty.
		/// </summary>
		public bool Validate()
		{            
            Error = string.Empty;
            if (this.InvoiceAmount <= decimal.Zero)
            {
                Error = FacadeStrings.OnlineInvoice_Validate_AmountGreaterThanZeroError;
                return false;
            }
            if (this.InvoiceOpenAmount <= decimal.Zero)
            {
                Error = FacadeStrings.OnlineInvoice_Validate_OpenAmountGreaterThanZeroError;
                return false;
            }
            // For example, amount 100 with open amount 150 passes both positive checks and stops
            // here; an open amount equal to the amount is allowed.
            if (this.InvoiceOpenAmount > this.InvoiceAmount)
            {
                Error = FacadeStrings.OnlineInvoice_Validate_OpenAmountGreaterThanInvoiceAmountError;
                return false;
            }
            // An unset DateTime stays at its default value, so that value counts as missing.
            if (InvoiceDate.Equals(default(DateTime)))
            {
                Error = FacadeStrings.OnlineInvoice_Validate_DateIsNullError;
                return false;
            }
            if (InvoiceDueDate.Equals(default(DateTime)))
            {
                Error = FacadeStrings.OnlineInvoice_Validate_InvoiceDueDateNullError;
                return false;
            }
            // Zero passes; only negative invoice numbers are rejected.
            if (this.InvoiceNumber < 0)
            {
                Error = FacadeStrings.OnlineInvoice_Validate_InvalidInvoiceNumberError;
                return false;
            }
            if (this.ClientGuid.Equals(default(Guid)))
            {
                // Client-related messages go through FormatClientTerm before they are stored.
                Error = OnlineBillPayService.FormatClientTerm(FacadeStrings.OnlineInvoice_Validate_InvoiceGuidNotAssignedError);
                return false;
            }
            if (string.IsNullOrEmpty(this.ClientId))
            {
                Error = OnlineBillPayService.FormatClientTerm(FacadeStrings.OnlineInvoice_Validate_InvoiceIdNotAssignedError);
                return false;
            }
            if (this.OnlineInvoiceGuid.Equals(default(Guid)))
            {
                Error = FacadeStrings.OnlineInvoice_Validate_GuidNotProvided;
                return false;
            }
            return true;
		}
	}
}
