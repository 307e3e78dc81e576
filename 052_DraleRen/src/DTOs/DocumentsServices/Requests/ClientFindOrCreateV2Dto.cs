/*
 * Describes a client to find or create, with the same client fields and order values as V1, an
 * added apiVersion member, and V2 contacts that can carry dates, phones and addresses.
 */
using System.Runtime.Serialization;
using DraleRen.DTOs.CoreServices.Responses;

namespace DraleRen.DTOs.DocumentsServices.Requests
{
    public class ClientFindOrCreateV2Dto
    {
        /// <summary>
        /// This member sets no Order, unlike every other member of the class.
        /// </summary>
        [DataMember(
            Name = "apiVersion")]
        public string ApiVersion { get; set; }

        [DataMember(
            Name = "clientId",
            Order = 10)]
        public string ClientId { get; set; }

        [DataMember(
            Name = "code",
            Order = 15)]
        public string Code { get; set; }

        [DataMember(
            Name = "doingBusinessAs",
            Order = 20)]
        public string DoingBusinessAs { get; set; }

        [DataMember(
            Name = "entityType",
            Order = 30)]
        public NamedReferenceDto EntityType { get; set; }

        /// <summary>
        /// All three contact slots share the V2 contact type, and none of them is marked required
        /// by its DataMember attribute.
        /// </summary>
        [DataMember(
            Name = "clientContact",
            Order = 100)]
        public ClientFindOrCreateContactV2Dto ClientContact { get; set; }

        [DataMember(
            Name = "spouseContact",
            Order = 200)]
        public ClientFindOrCreateContactV2Dto SpouseContact { get; set; }

        [DataMember(
            Name = "taxMattersContact",
            Order = 300)]
        public ClientFindOrCreateContactV2Dto TaxMattersContact { get; set; }
    }
}
