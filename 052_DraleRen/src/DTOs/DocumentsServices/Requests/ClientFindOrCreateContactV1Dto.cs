/*
 * Describes one contact to find or create under a named data contract: a national identity, any
 * further identities, an email address and a structured name.
 */
using System.Runtime.Serialization;
using DraleRen.DTOs.CoreServices.Responses;

namespace DraleRen.DTOs.DocumentsServices.Requests
{
    [DataContract(
         Name = "ClientFindOrCreateContact",
         Namespace = "http://solbenor.com/api/core/v1")]
    public class ClientFindOrCreateContactV1Dto
    {
        [DataMember(
             Name = "nationalIdentityKind",
             Order = 100)]
        public NamedReferenceDto NationalIdentityKind { get; set; }

        [DataMember(
             Name = "nationalIdentity",
             Order = 110)]
        public string NationalIdentity { get; set; }

        /// <summary>
        /// Order 111 places this list right after nationalIdentity (110) and before emailAddress
        /// (120) when the contract serializer writes members in Order sequence.
        /// </summary>
        [DataMember(
             Name = "additionalNationalIdentities",
             Order = 111)]
        public ClientFindOrCreateNationalIdentityV1Dto[] AdditionalNationalIdentities { get; set; }

        [DataMember(
             Name = "emailAddress",
             Order = 120)]
        public string EmailAddress { get; set; }

        [DataMember(
             Name = "name",
             Order = 130)]
        public ContactNameV1Dto Name { get; set; }
    }
}
