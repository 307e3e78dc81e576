/*
 * Holds a client's billing settings read through Newtonsoft.Json, with the identity, version,
 * language and timestamp fields kept as plain strings.
 */
using Newtonsoft.Json;

namespace DraleRen.DTOs.CoreServices.Responses
{
    public class ClientBillingV2Dto
    {
        public string ClientId { get; set; }

        public string BillingInstructions { get; set; }

        public int DaysUntilInvoiceIsDue { get; set; }

        /// <summary>
        /// Required.Always means JSON that lacks this property or sets it to null fails
        /// deserialization with a JsonSerializationException.
        /// </summary>
        [JsonRequired]
        public NamedReferenceWithCodeDto InvoiceReportDefinition { get; set; }

        public NamedReferenceDto VatStatus { get; set; }

        public string LastTransactionChanged { get; set; }
        
        public string Id { get; set; }

        public string ApiVersion { get; set; }

        public string Lang { get; set; }

        public string Created { get; set; }

        public string Updated { get; set; }
    }
}
