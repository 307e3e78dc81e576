/*
 * Pairs an identity value with a reference to its kind under a named data contract; arrays of it
 * fill the additional identities of a V1 contact.
 */
using System.Runtime.Serialization;
using DraleRen.DTOs.CoreServices.Responses;

namespace DraleRen.DTOs.DocumentsServices.Requests
{
    [DataContract(
         Name = "ClientFindOrCreateNationalIdentity",
         Namespace = "http://solbenor.com/api/core/v1")]
    public class ClientFindOrCreateNationalIdentityV1Dto
    {
        [DataMember(
             Name = "kind",
             Order = 100)]
        public NamedReferenceDto Kind { get; set; }

        [DataMember(
             Name = "identity",
             Order = 110)]
        public string Identity { get; set; }
    }
}
