/*
 * Pairs an identity value with a reference to its kind; arrays of it fill the additional
 * identities of a V2 contact.
 */
using System.Runtime.Serialization;
using DraleRen.DTOs.CoreServices.Responses;

namespace DraleRen.DTOs.DocumentsServices.Requests
{
    public class ClientFindOrCreateNationalIdentityV2Dto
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
