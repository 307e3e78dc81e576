/*
 * Describes one postal address of a contact: an address type, up to three lines, city, county,
 * country, a state or province reference and four role flags. It also carries id, API version,
 * language and created and updated stamps.
 */
using System.Runtime.Serialization;
using DraleRen.DTOs.CoreServices.Responses;

namespace DraleRen.DTOs.DocumentsServices.Requests
{
    public class ContactAddressV1Dto
    {
        /// <summary>
        /// No member of this class sets an Order, unlike the contact and name contracts.
        /// </summary>
        [DataMember(
            Name = "addressType")]
        public NamedReferenceDto AddressType { get; set; }

        [DataMember(
            Name = "addressLine1")]
        public string AddressLine1 { get; set; }

        [DataMember(
            Name = "addressLine2")]
        public string AddressLine2 { get; set; }

        [DataMember(
            Name = "addressLine3")]
        public string AddressLine3 { get; set; }

        [DataMember(
            Name = "city")]
        public string City { get; set; }

        /// <summary>
        /// State or province is a named reference, while county and country are free strings.
        /// </summary>
        [DataMember(
            Name = "stateProvince")]
        public NamedReferenceDto StateProvince { get; set; }

        [DataMember(
            Name = "postalCode")]
        public string PostalCode { get; set; }

        [DataMember(
            Name = "county")]
        public string County { get; set; }

        [DataMember(
            Name = "country")]
        public string Country { get; set; }

        /// <summary>
        /// The four role flags are independent bools that default to false, so an address left
        /// unset has no role, and one address may hold several roles at once.
        /// </summary>
        [DataMember(
            Name = "isPrimary")]
        public bool IsPrimary { get; set; }

        [DataMember(
            Name = "isTax")]
        public bool IsTax { get; set; }

        [DataMember(
            Name = "isMailing")]
        public bool IsMailing { get; set; }

        [DataMember(
            Name = "isPayroll")]
        public bool IsPayroll { get; set; }

        [DataMember(
           Name = "id")]
        public string Id { get; set; }

        [DataMember(
            Name = "apiVersion")]
        public string ApiVersion { get; set; }

        [DataMember(
            Name = "lang")]
        public string Lang { get; set; }

        [DataMember(
            Name = "created")]
        public string Created { get; set; }

        [DataMember(
            Name = "updated")]
        public string Updated { get; set; }
    }
}
