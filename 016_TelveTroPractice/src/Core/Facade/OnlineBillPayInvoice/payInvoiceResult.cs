namespace TelveTro.Practice.Core.Facade.OnlineBillPayInvoice {
    /// <summary>The portal's answer for one invoice of a payInvoice request: the invoice's guid, its status and a message.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.onlinebillpay.example/")]
    public partial class payInvoiceResult {
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string invoiceGuid { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string message { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public removeInvoiceReturnCode returnCode { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool returnCodeSpecified { get; set; }
    }
}
