/*
 * Describes a contact to find or create, with the same members and order values as the V1 contact
 * but the V2 identity type. After the name it adds birth and death dates, phone numbers and
 * addresses.
 */
using System.Runtime.Serialization;
using DraleRen.DTOs.CoreServices.Responses;

namespace DraleRen.DTOs.DocumentsServices.Requests
{
    public class ClientFindOrCreateContactV2Dto
    {
        [DataMember(
             Name = "nationalIdentityKind",
             Order = 100)]
        public NamedReferenceDto NationalIdentityKind { get; set; }

        [DataMember(
             Name = "nationalIdentity",
             Order = 110)]
        public string NationalIdentity { get; set; }

        [DataMember(
             Name = "additionalNationalIdentities",
             Order = 111)]
        public ClientFindOrCreateNationalIdentityV2Dto[] AdditionalNationalIdentities { get; set; }

        [DataMember(
             Name = "emailAddress",
             Order = 120)]
        public string EmailAddress { get; set; }

        [DataMember(
             Name = "name",
             Order = 130)]
        public ContactNameV1Dto Name { get; set; }
        
        /// <summary>
        /// Dates are held as plain strings, so this class neither checks nor parses any date
        /// format.
        /// </summary>
        [DataMember(
            Name = "dateOfBirth",
            Order = 140)]
        public string DateOfBirth { get; set; }

        [DataMember(
            Name = "deathofDeath",
            Order = 150)]
        public string DateOfDeath { get; set; }
        
        [DataMember(
            Name = "phoneNumbers",
            Order = 160)]
        public ContactPhoneV1Dto[] PhoneNumber { get; set; }
        
        /// <summary>
        /// Each address carries its own primary, tax, mailing and payroll flags, so nothing here
        /// stops several entries from sharing one role.
        /// </summary>
        [DataMember(
            Name = "addresses",
            Order = 170)]
        public ContactAddressV1Dto[] Addresses { get; set; }
    }
}
