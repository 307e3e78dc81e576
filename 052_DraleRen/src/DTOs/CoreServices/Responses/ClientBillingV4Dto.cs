/*
 * Holds a fuller set of a client's billing settings for Newtonsoft.Json. Beyond the basic fields
 * it adds invoice and statement layout choices, a late-fee template and a bill-to client. It also
 * carries flags that choose whether invoices and statements go to file, email or storage.
 */
using Newtonsoft.Json;

namespace DraleRen.DTOs.CoreServices.Responses
{
    public class ClientBillingV4Dto
    {
        public string ClientId { get; set; }

        public string BillingInstructions { get; set; }

        /// <summary>
        /// Without the attribute, a missing value would read silently as 0; with it,
        /// deserialization fails when the property is absent.
        /// </summary>
        [JsonRequired]
        public int DaysUntilInvoiceIsDue { get; set; }

        public NamedReferenceDto VatStatus { get; set; }

        public string LastTransactionChanged { get; set; }

        [JsonRequired]
        public NamedReferenceDto InvoiceCompanyLayoutOption { get; set; }

        [JsonRequired]
        public NamedReferenceDto StatementCompanyLayoutOption { get; set; }

        public string LastStatementDate { get; set; }

        public NamedReferenceDto LateFeeTemplate { get; set; }

        [JsonRequired]
        public bool DocumentDeliveryInvoiceToFile { get; set; }

        [JsonRequired]
        public bool DocumentDeliveryInvoiceToEmail { get; set; }

        /// <summary>
        /// This is the only delivery flag that is nullable and not required, so it stays null when
        /// the JSON omits it; the required bool flags beside it fail deserialization instead.
        /// </summary>
        public bool? DocumentDeliveryInvoiceToClientCenter { get; set; }

        [JsonRequired]
        public bool DocumentDeliveryInvoiceToStorage { get; set; }

        [JsonRequired]
        public bool DocumentDeliveryStatementToFile { get; set; }

        [JsonRequired]
        public bool DocumentDeliveryStatementToEmail { get; set; }

        [JsonRequired]
        public bool DocumentDeliveryStatementToStorage { get; set; }

        public string DocumentDeliveryClientEmailAddress { get; set; }

        public NamedReferenceWithCodeAndContactDto BillToClient { get; set; }
        
        public string Id { get; set; }
        
        public string ApiVersion { get; set; }

        public string Lang { get; set; }

        public string Created { get; set; }

        public string Updated { get; set; }
    }
}
