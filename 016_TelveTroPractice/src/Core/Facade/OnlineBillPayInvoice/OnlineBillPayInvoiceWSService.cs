/*
 * A SOAP client for three invoice operations of the online bill-pay web service: withdrawing
 * invoices, marking them paid and marking them open. Each method passes the product key, product
 * name, firm id with its "specified" flag and the array of invoice guids to
 * SoapHttpClientProtocol.Invoke under its own operation name. It returns the array found in the
 * first slot of the reply. The three calls have the same shape and differ only in operation name
 * and result type. The endpoint is the inherited Url property, which this class does not set.
 */
namespace TelveTro.Practice.Core.Facade.OnlineBillPayInvoice {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// SOAP client of the online bill-pay invoice web service: withdraws invoices from the portal and marks them
    /// paid or open. Each call names the product, the firm and the invoices by their online guids.
    /// </summary>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [WebServiceBindingAttribute(Name="OnlineBillPayInvoiceWSPortBinding", Namespace=Ns)]
    public class OnlineBillPayInvoiceWSService : SoapHttpClientProtocol {
        /// <summary>
        /// This namespace qualifies the binding and the wrapper elements of every request and
        /// response.
        /// </summary>
        private const string Ns = "http://webservices.onlinebillpay.example/";

        /// <summary>
        /// Document/literal wrapped style: the parameters become unqualified child elements of a
        /// wrapper element named after the operation, and the SOAPAction is empty.
        /// </summary>
        [SoapDocumentMethodAttribute("", RequestNamespace=Ns, ResponseNamespace=Ns, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public removeInvoiceResult[] removeInvoices([XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string productKey, [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string productName, [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] int firmId, [XmlIgnoreAttribute()] bool firmIdSpecified, [XmlElementAttribute("invoiceGuids", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] invoiceGuids) {
            // Invoke matches these values to the method's parameters by position. firmIdSpecified
            // is not sent itself; by the XmlSerializer "Specified" convention it decides whether
            // firmId is written, so false omits the firm id.
            object[] results = this.Invoke("removeInvoices", new object[] { productKey, productName, firmId, firmIdSpecified, invoiceGuids });
            // The reply's return element is the only entry of results, deserialized as an array of
            // the declared result type.
            return ((removeInvoiceResult[])(results[0]));
        }

        /// <summary>
        /// This operation has the same request shape as removeInvoices but replies with
        /// payInvoiceResult entries.
        /// </summary>
        [SoapDocumentMethodAttribute("", RequestNamespace=Ns, ResponseNamespace=Ns, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public payInvoiceResult[] markInvoicesPaid([XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string productKey, [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string productName, [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] int firmId, [XmlIgnoreAttribute()] bool firmIdSpecified, [XmlElementAttribute("invoiceGuids", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] invoiceGuids) {
            object[] results = this.Invoke("markInvoicesPaid", new object[] { productKey, productName, firmId, firmIdSpecified, invoiceGuids });
            return ((payInvoiceResult[])(results[0]));
        }

        [SoapDocumentMethodAttribute("", RequestNamespace=Ns, ResponseNamespace=Ns, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public payInvoiceResult[] markInvoicesOpen([XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string productKey, [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string productName, [XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] int firmId, [XmlIgnoreAttribute()] bool firmIdSpecified, [XmlElementAttribute("invoiceGuids", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] string[] invoiceGuids) {
            // This call differs from markInvoicesPaid only in the operation name; both share the
            // payInvoiceResult reply type.
            object[] results = this.Invoke("markInvoicesOpen", new object[] { productKey, productName, firmId, firmIdSpecified, invoiceGuids });
            return ((payInvoiceResult[])(results[0]));
        }
    }
}
