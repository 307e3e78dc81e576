/*
 * Describes a client to find or create: identifying fields come first, then up to three V1
 * contacts, for the client, a spouse and tax matters.
 */
using System.Runtime.Serialization;
using DraleRen.DTOs.CoreServices.Responses;

namespace DraleRen.DTOs.DocumentsServices.Requests
{
    public class ClientFindOrCreateV1Dto
    {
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
        /// The contact orders jump to 100, 200 and 300, leaving gaps after the client fields at 10
        /// to 30; for example, code sits at 15 between clientId and doingBusinessAs.
        /// </summary>
        [DataMember(
             Name = "clientContact",
             Order = 100)]
        public ClientFindOrCreateContactV1Dto ClientContact { get; set; }

        [DataMember(
             Name = "spouseContact",
             Order = 200)]
        public ClientFindOrCreateContactV1Dto SpouseContact { get; set; }

        [DataMember(
             Name = "taxMattersContact",
             Order = 300)]
        public ClientFindOrCreateContactV1Dto TaxMattersContact { get; set; }
    }
}
