using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;
using DraleRen.DTOs.DocumentsServices.Responses;

namespace DraleRen.DTOs.CoreServices.Responses
{
    /// <summary>
	/// Main record for client microservice v2
	/// </summary>
	public class ClientMainV2Dto
    {
        /// <summary>
        /// This holds the client code as text. ClientWithExpansionV3Dto.Code is described as coming
        /// from 'client.clientId', so the two should carry the same value.
        /// </summary>
        public string clientId { get; set; }

        /// <summary>
        /// Dates are kept as the raw strings sent by the service, and no format is parsed or
        /// checked here. Compare them only after parsing.
        /// </summary>
        public string dateOpened { get; set; }


        /// <summary>
        /// When the key is absent this is null, so treat it as a possibly missing date and not an
        /// empty string.
        /// </summary>
        public string dateLeft { get; set; }

        /// <summary>
        /// This is a raw date string like the other dates, and null when not sent.
        /// </summary>
        public string wonDate { get; set; }


        /// <summary>
        /// With JsonRequired, Newtonsoft.Json throws a JsonSerializationException when "status" is
        /// missing or null, both when reading and when writing. A response without a status cannot
        /// be deserialized into this type.
        /// </summary>
        [JsonRequired]
        public NamedReferenceDto status { get; set; }

        /// <summary>
        /// Source naming conflict: 'industryCodeId' {REF_CIC} -> 'industryCode'
        /// </summary>
        public string industryCode { get; set; }

        /// <summary>
        /// This reference carries Code and ContactId as well as Id and Name. It is null when the
        /// service leaves it out.
        /// </summary>
        public NamedReferenceWithCodeAndContactDto office { get; set; }

        /// <summary>
        /// HTTP rename: from managerEmployeeId.
        /// </summary>
        public NamedReferenceWithCodeAndContactDto managerEmployee { get; set; }

        /// <summary>
        /// HTTP rename: from ssociateEmployeeId.
        /// </summary>
        public NamedReferenceWithCodeAndContactDto associateEmployee { get; set; }

        /// <summary>
        /// HTTP semantic rename: from referralTypeId.
        /// </summary>
        public NamedReferenceDto referralType { get; set; }

        /// <summary>
        /// HTTP semantic rename: from referredByClientId.
        /// </summary>
        public NamedReferenceWithCodeAndContactDto referredByClient { get; set; }

        /// <summary>
        /// HTTP semantic rename: from referredByContactId.
        /// </summary>
        public NamedReferenceDto referredByContact { get; set; }

        /// <summary>
        /// HTTP semantic rename: from referredByEmployeeId.
        /// </summary>
        public NamedReferenceWithCodeAndContactDto referredByEmployee { get; set; }

        /// <summary>
        /// HTTP workaround: from generalTypeId.
        /// </summary>
        [JsonRequired]
        public NamedReferenceDto @class { get; set; }

        /// <summary>
        /// HTTP semantic rename: from yearEndMonth.
        /// </summary>
        public int fiscalYearEndMonth { get; set; }

        /// <summary>
        /// Source naming conflict: 'accountsReceivable' -> 'accountsReceivableLimit'
        /// </summary>
        public string accountsReceivableLimit { get; set; }

        /// <summary>
        /// Source naming conflict: 'wip' -> 'wipLimit'
        /// </summary>
        public string wipLimit { get; set; }

        /// <summary>
        /// The array is null, not empty, when "partners" is absent, so check for null before
        /// iterating.
        /// </summary>
        public ClientPartnerV1Dto[] partners { get; set; }


        /// <summary>
        /// This is nullable so that "not sent" (null) can be told apart from an explicit false.
        /// </summary>
        public bool? updateClientEngagementGroupings { get; set; }

        /// <summary>
        /// The service generated GUID identifier (aka: Client_Id/Contact_Id).
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// The API Version of the Request.
        /// </summary>
        public string apiVersion { get; set; }

        /// <summary>
        /// The Language of the microservice.
        /// </summary>
        public string lang { get; set; }

        /// <summary>
        /// The Creation Date of the record.
        /// </summary>
        public string created { get; set; }

        /// <summary>
        /// The Last Updated Date of the record.
        /// </summary>
        public string updated { get; set; }

    }
}

namespace DraleRen.DTOs.CoreServices.Responses
{
	/// <summary>
	/// This is one partner entry of ClientMainV2Dto.partners. Only dateEffective is required:
	/// reading an entry without it throws, while a missing employee leaves that property null.
	/// </summary>
	public class ClientPartnerV1Dto
	{
		/// <summary>
		/// Missing TDS flattening of mo_client_partnership.
		/// </summary>
		public NamedReferenceWithCodeAndContactDto employee { get; set; }


		/// <summary>
		/// Missing TDS flattening of mo_client_partnership.
		/// </summary>
        [JsonRequired]
        public string dateEffective { get; set; }

        /// <summary>
        /// The service generated GUID identifier (aka: Client_Id/Contact_Id).
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// The API Version of the Request.
        /// </summary>
        public string apiVersion { get; set; }

        /// <summary>
        /// The Language of the microservice.
        /// </summary>
        public string lang { get; set; }

        /// <summary>
        /// The Creation Date of the record.
        /// </summary>
        public string created { get; set; }

        /// <summary>
        /// The Last Updated Date of the record.
        /// </summary>
        public string updated { get; set; }
    }
}

namespace DraleRen.DTOs.CoreServices.Responses
{
    /// <summary>
    /// Main record for client microservice v3
    /// </summary>
    public class ClientWithExpansionV3Dto
    {
        /// <summary>
        /// Semantic label clash: rename 'contact' -> 'PrimaryContactExpanded'
        /// </summary>
        public ContactWithExpansionV7Dto PrimaryContactExpanded { get; set; }

        /// <summary>
        /// Source naming conflict: 'client' -> 'ClientMainExpanded'
        /// </summary>
        public ClientMainV2Dto ClientMainExpanded { get; set; }

        /// <summary>
        /// Source naming conflict: 'clientBilling' -> 'ClientBillingExpanded'
        /// </summary>
        public ClientBillingV4Dto ClientBillingExpanded { get; set; }

        /// <summary>
        /// HTTP semantic rename: company_Id -> 'CompanyId' + hard-coded NamedReferenceDto.
        /// </summary>
        public string CompanyId { get; set; }

        /// <summary>
        /// Source naming conflict: NetClientId -> CompanyId.Id
        /// </summary>
        public int? NetClientId { get; set; }

        
        /// <summary>
        /// Source naming conflict: 'client.clientId' -> Code
        /// </summary>
        [JsonRequired]
        public string Code { get; set; }


        /// <summary>
        /// Source naming conflict: 'contact.displayAs' -> Name
        /// </summary>
        [JsonRequired]
        public string Name { get; set; }


        /// <summary>
        /// HTTP workaround: Destructure 'contact.DisplayAsFormat' ('/displayAsFormats')
        /// </summary>
        public NamedReferenceDto NameFormat { get; set; }

        /// <summary>
        /// HTTP tweak: the Client Center user's contactId.
        /// </summary>
        [JsonRequired]
        public NamedReferenceDto PrimaryContact { get; set; }


        /// <summary>
        /// The service generated GUID identifier (aka: Client_Id/Contact_Id).
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The API Version of the Request.
        /// </summary>
        public string ApiVersion { get; set; }

        /// <summary>
        /// The Language of the microservice.
        /// </summary>
        public string Lang { get; set; }

        /// <summary>
        /// The Creation Date of the record.
        /// </summary>
        public string Created { get; set; }

        /// <summary>
        /// The Last Updated Date of the record.
        /// </summary>
        public string Updated { get; set; }
    }
}

namespace DraleRen.DTOs.CoreServices.Responses
{
    /// <summary>
	/// Missing expansion of one-to-many relationship between contacts and addresses via join source: ContactAddressV2Dto
	/// </summary>
	public class ContactAddressV3Dto
    {
        /// <summary>
        /// AddressType, StateProvince and Country are JsonRequired in this version, while the
        /// boolean flags are not. Missing flags read as false, not as an error.
        /// </summary>
        [DataMember(Name = "addressType")]
        [JsonRequired]
        public NamedReferenceDto AddressType { get; set; }


        /// <summary>
        /// Required validation in PUT only, required in POST.
        /// </summary>
        [DataMember(Name = "addressLine1")]
        public string AddressLine1 { get; set; }


        /// <summary>
        /// Required validation in PUT only, required in POST.
        /// </summary>
        [DataMember(Name = "addressLine2")]
        public string AddressLine2 { get; set; }


        /// <summary>
        /// Required validation in PUT only, required in POST.
        /// </summary>
        [DataMember(Name = "addressLine3")]
        public string AddressLine3 { get; set; }


        /// <summary>
        /// Required validation in PUT only, required in POST.
        /// </summary>
        [DataMember(Name = "addressLine4")]
        public string AddressLine4 { get; set; }

        /// <summary>
        /// Required validation in PUT only, required in POST.
        /// </summary>
        [DataMember(Name = "city")]
        public string City { get; set; }


        /// <summary>
        /// State/Province, required validation in PUT only, required in POST.
        /// </summary>
        [DataMember(Name = "stateProvince")]
        [JsonRequired]
        public NamedReferenceDto StateProvince { get; set; }

        /// <summary>
        /// Required validation in PUT only, required in POST.
        /// </summary>
        [DataMember(Name = "postalCode")]
        public string PostalCode { get; set; }


        /// <summary>
        /// Required validation in PUT only, required in POST.
        /// </summary>
        [DataMember(Name = "county")]
        public string County { get; set; }


        /// <summary>
        /// Required validation in MMP.
        /// </summary>
        [DataMember(Name = "country")]
        [JsonRequired]
        public NamedReferenceDto Country { get; set; }

        /// <summary>
        /// TDS join flags for the graph of ContactAddressV2Dto upon servicing the contact's addresses:
        /// mo_contact_address:
        /// 	contact_type_id
        /// 	is_primary
        /// </summary>
        [DataMember(Name = "isPrimary")]
        public bool IsPrimary { get; set; }

        /// <summary>
        /// TDS join flags for the graph of ContactAddressV2Dto upon servicing the contact's addresses:
        /// mo_contact_address:
        /// 	contact_type_id
        /// 	is_tax
        /// </summary>
        [DataMember(Name = "isTax")]
        public bool IsTax { get; set; }

        /// <summary>
        /// TDS join flags for the graph of ContactAddressV2Dto upon servicing the contact's addresses:
        /// mo_contact_address:
        /// 	contact_type_id
        /// 	is_mailing
        /// </summary>
        [DataMember(Name = "isMailing")]
        public bool IsMailing { get; set; }

        /// <summary>
        /// TDS join flags for the graph of ContactAddressV2Dto upon servicing the contact's addresses:
        /// mo_contact_address:
        /// 	contact_type_id
        /// 	is_payroll
        /// </summary>
        [DataMember(Name = "isPayroll")]
        public bool IsPayroll { get; set; }

        /// <summary>
        /// TDS join flags for the graph of ContactAddressV2Dto upon servicing the contact's addresses:
        /// mo_contact_address:
        /// 	contact_type_id
        /// 	is_registered
        /// </summary>
        [DataMember(Name = "isRegistered")]
        public bool IsRegistered { get; set; }

        /// <summary>
        /// TDS join flags for the graph of ContactAddressV2Dto upon servicing the contact's addresses:
        /// mo_contact_address:
        /// 	contact_type_id
        /// 	is_trading
        /// </summary>
        [DataMember(Name = "isTrading")]
        public bool IsTrading { get; set; }

        /// <summary>
        /// Semantic clash removal: rename 'ispreferred' -> 'ispricipal'
        /// </summary>
        [DataMember(Name = "isPrincipal")]
        public bool IsPrincipal { get; set; }

        /// <summary>
        /// The service generated GUID identifier.
        /// </summary>
        [DataMember(Name = "id")]
        public string Id { get; set; }


        /// <summary>
        /// The API Version of the Request.
        /// </summary>
        [DataMember(Name = "apiVersion")]
        public string ApiVersion { get; set; }


        /// <summary>
        /// The Language of the microservice.
        /// </summary>
        [DataMember(Name = "lang")]
        public string Lang { get; set; }


        /// <summary>
        /// The Creation Date of the record.
        /// </summary>
        [DataMember(Name = "created")]
        public string Created { get; set; }


        /// <summary>
        /// The Last Updated Date of the record.
        /// </summary>
        [DataMember(Name = "updated")]
        public string Updated { get; set; }
    }
}


namespace DraleRen.DTOs.CoreServices.Responses
{
    /// <summary>
	/// Missing expansion of one-to-many relationship between contacts and addresses via join source: ContactAddressV2Dto
	/// </summary>
	public class ContactAddressV4Dto
    {
        /// <summary>
        /// This differs from ContactAddressV3Dto in that every boolean flag is JsonRequired and
        /// IsUsualResidential is added. A payload that omits any flag throws here but is accepted
        /// by V3.
        /// </summary>
        [JsonRequired]
        public NamedReferenceDto AddressType { get; set; }


        /// <summary>
        /// Required validation in PUT only, required in POST.
        /// </summary>
        public string AddressLine1 { get; set; }


        /// <summary>
        /// Required validation in PUT only, required in POST.
        /// </summary>
        public string AddressLine2 { get; set; }


        /// <summary>
        /// Required validation in PUT only, required in POST.
        /// </summary>
        public string AddressLine3 { get; set; }


        /// <summary>
        /// Required validation in PUT only, required in POST.
        /// </summary>
        public string AddressLine4 { get; set; }

        /// <summary>
        /// Required validation in PUT only, required in POST.
        /// </summary>
        public string City { get; set; }


        /// <summary>
        /// State/Province, required validation in PUT only, required in POST.
        /// </summary>
        [JsonRequired]
        public NamedReferenceDto StateProvince { get; set; }

        /// <summary>
        /// Required validation in PUT only, required in POST.
        /// </summary>
        public string PostalCode { get; set; }


        /// <summary>
        /// Required validation in PUT only, required in POST.
        /// </summary>
        public string County { get; set; }


        /// <summary>
        /// Required validation in MMP.
        /// </summary>
        [JsonRequired]
        public NamedReferenceDto Country { get; set; }

        /// <summary>
        /// TDS join flags for the graph of ContactAddressV2Dto upon servicing the contact's addresses:
        /// mo_contact_address:
        /// 	contact_type_id
        /// 	is_primary
        /// </summary>
        [JsonRequired]
        public bool IsPrimary { get; set; }

        /// <summary>
        /// TDS join flags for the graph of ContactAddressV2Dto upon servicing the contact's addresses:
        /// mo_contact_address:
        /// 	contact_type_id
        /// 	is_tax
        /// </summary>
        [JsonRequired]
        public bool IsTax { get; set; }

        /// <summary>
        /// TDS join flags for the graph of ContactAddressV2Dto upon servicing the contact's addresses:
        /// mo_contact_address:
        /// 	contact_type_id
        /// 	is_mailing
        /// </summary>
        [JsonRequired]
        public bool IsMailing { get; set; }

        /// <summary>
        /// TDS join flags for the graph of ContactAddressV2Dto upon servicing the contact's addresses:
        /// mo_contact_address:
        /// 	contact_type_id
        /// 	is_payroll
        /// </summary>
        [JsonRequired]
        public bool IsPayroll { get; set; }

        /// <summary>
        /// TDS join flags for the graph of ContactAddressV2Dto upon servicing the contact's addresses:
        /// mo_contact_address:
        /// 	contact_type_id
        /// 	is_registered
        /// </summary>
        [JsonRequired]
        public bool IsRegistered { get; set; }

        /// <summary>
        /// TDS join flags for the graph of ContactAddressV2Dto upon servicing the contact's addresses:
        /// mo_contact_address:
        /// 	contact_type_id
        /// 	is_trading
        /// </summary>
        [JsonRequired]
        public bool IsTrading { get; set; }

        /// <summary>
        /// Semantic clash removal: rename 'ispreferred' -> 'ispricipal'
        /// </summary>
        [JsonRequired]
        public bool IsPrincipal { get; set; }

        /// <summary>
        /// This flag exists only on this address version and is required. A payload shaped for V3,
        /// which lacks "IsUsualResidential", fails to deserialize into this type.
        /// </summary>
        [JsonRequired]
        public bool IsUsualResidential { get; set; }

        /// <summary>
        /// The service generated GUID identifier.
        /// </summary>
        public string Id { get; set; }


        /// <summary>
        /// The API Version of the Request.
        /// </summary>
        public string ApiVersion { get; set; }


        /// <summary>
        /// The Language of the microservice.
        /// </summary>
        public string Lang { get; set; }


        /// <summary>
        /// The Creation Date of the record.
        /// </summary>
        public string Created { get; set; }


        /// <summary>
        /// The Last Updated Date of the record.
        /// </summary>
        public string Updated { get; set; }
    }
}

namespace DraleRen.DTOs.CoreServices.Responses
{
    /// <summary>
    /// Flattening of ContactCategoryV1Dto and denormalization of the 1-*
    /// contact-to-category relationship by via join source ContactContactCategoryV1Dto, and violation
    /// of the Star schema join architecture with the addition of ApiVersion, Lang, Created, and Updated.
    /// </summary>
    public class ContactContactCategoryV1Dto
	{
		/// <summary>
		/// HTTP semantic rename: rename 'id' -> 'categoryId'.
		/// </summary>
		public NamedReferenceWithCodeDto contactCategory { get; set; }

		/// <summary>
		/// The service generated GUID identifier.
		/// </summary>
		public string id { get; set; }

		/// <summary>
		/// The API Version of the Request.
		/// </summary>
		public string apiVersion { get; set; }

		/// <summary>
		/// The Language of the microservice.
		/// </summary>
		public string lang { get; set; }

		/// <summary>
		/// The Creation Date of the record.
		/// </summary>
		public string created { get; set; }

		/// <summary>
		/// The Last Updated Date of the record.
		/// </summary>
		public string updated { get; set; }


	}
}

namespace DraleRen.DTOs.CoreServices.Responses
{
    /// <summary>
    /// This holds free-form contact data. Data is kept as a JSON-encoded string and is never parsed
    /// here, so callers must deserialize it themselves and expect null.
    /// </summary>
    public class ContactDataV1Dto
	{
		/// <summary>
		/// Missing expansion, join ContactDataV1Dto on Contact in ContactV4Dto.
		/// </summary>
		public string ContactId { get; set; }


		/// <summary>
		/// Arbitrary VARCHAR(MAX) CLOB column for storing a JSON encoded object.
		/// </summary>
		public string Data { get; set; }

		/// <summary>
		/// The service generated GUID identifier.
		/// </summary>
		public string Id { get; set; }

		/// <summary>
		/// The API Version of the Request.
		/// </summary>
		public string ApiVersion { get; set; }

		/// <summary>
		/// The Language of the microservice.
		/// </summary>
		public string Lang { get; set; }

		/// <summary>
		/// The Creation Date of the record.
		/// </summary>
		public string Created { get; set; }

		/// <summary>
		/// The Last Updated Date of the record.
		/// </summary>
		public string Updated { get; set; }


	}
}

namespace DraleRen.DTOs.CoreServices.Responses
{
    /// <summary>
    /// Reference object to a client contact.
    /// </summary>
    public class ContactEmailV2Dto
	{
		/// <summary>
		/// HTTP semantic rename: from ContactEmailV2Dto.EmailAddress -> emailAddress. 
		/// </summary>
        [JsonRequired]
        public string emailAddress { get; set; }

		/// <summary>
		/// Source naming conflict: ContactEmailTypeId -> emailType (+ hard coded NamedReferenceDto).
		/// </summary>
        [JsonRequired]
        public NamedReferenceDto emailType { get; set; }

		/// <summary>
		/// TDS flattening of contactCommEmail.is_primary_ind via join ContactEmailV2Dto.
		/// </summary>
		public bool isPrimary { get; set; }


		/// <summary>
		/// The service generated GUID identifier (aka: Client_Id/Contact_Id).
		/// </summary>
		public string id { get; set; }

		/// <summary>
		/// The API Version of the Request.
		/// </summary>
		public string apiVersion { get; set; }

		/// <summary>
		/// The Language of the microservice.
		/// </summary>
		public string lang { get; set; }

		/// <summary>
		/// The Creation Date of the record.
		/// </summary>
		public string created { get; set; }

		/// <summary>
		/// The Last Updated Date of the record.
		/// </summary>
		public string updated { get; set; }
	}
}

namespace DraleRen.DTOs.CoreServices.Responses
{
	/// <summary>
	/// Image bytes travel as a string in imageData, so size grows with the text encoding. Null
	/// means no image was returned.
	/// </summary>
	public class ContactImageV1Dto
	{
		/// <summary>
		/// TDS 1-1 relationship through the PK on CShrContact and CShrContactImage.
		/// </summary>
		public string contactId { get; set; }


		/// <summary>
		/// TDS VARBINARY storage via CShrContactImage.Image
		/// </summary>
		public string imageData { get; set; }


		/// <summary>
		/// The service generated GUID identifier.
		/// </summary>
		public string id { get; set; }

		/// <summary>
		/// The API Version of the Request.
		/// </summary>
		public string apiVersion { get; set; }

		/// <summary>
		/// The Language of the microservice.
		/// </summary>
		public string lang { get; set; }

		/// <summary>
		/// The Creation Date of the record.
		/// </summary>
		public string created { get; set; }

		/// <summary>
		/// The Last Updated Date of the record.
		/// </summary>
		public string updated { get; set; }
	}
}

namespace DraleRen.DTOs.CoreServices.Responses
{
    /// <summary>
    /// Flattening of ContactPhoneV1Dto and CommPhoneTypeListDto by via join ContactPhoneV1Dto,
    /// with an added IsPrimary flag from the join, and the ubiquitous generic microservice parameters.
    /// </summary>
    public class ContactPhoneV1Dto
	{
		/// <summary>
		/// HTTP semantic rename: from TelephoneNumber -> PhoneNumber.
		/// </summary>
		public string PhoneNumber { get; set; }


		/// <summary>
		/// Missing expansion join source: ContactPhoneV1Dto.
		/// </summary>
		public string Extension { get; set; }


		/// <summary>
		/// HTTP workaround: rename ContactPhoneTypeId -> NamedReferenceDto.
		/// </summary>
        [JsonRequired]
        public NamedReferenceDto PhoneType { get; set; }

        /// <summary>
        /// IsPrimary is JsonRequired on phone entries, unlike isPrimary on ContactEmailV2Dto. A
        /// phone entry without the flag throws instead of defaulting to false.
        /// </summary>
        [JsonRequired]
        public bool IsPrimary { get; set; }

		/// <summary>
		/// The service generated GUID identifier.
		/// </summary>
		public string Id { get; set; }

		/// <summary>
		/// The API Version of the Request.
		/// </summary>
		public string ApiVersion { get; set; }

		/// <summary>
		/// The Language of the microservice.
		/// </summary>
		public string Lang { get; set; }

		/// <summary>
		/// The Creation Date of the record.
		/// </summary>
		public string Created { get; set; }

		/// <summary>
		/// The Last Updated Date of the record.
		/// </summary>
		public string Updated { get; set; }
	}
}


namespace DraleRen.DTOs.CoreServices.Responses
{
    /// <summary>
    /// Missing TDS many-to-many relationship between contact and CommContactSocialMedium.
    /// </summary>
    public class ContactSocialMediumV1Dto
	{
		/// <summary>
		/// HTTP semantic change: rename from Http-Case to URL to keep things.
		/// </summary>
		public string Url { get; set; }

		/// <summary>
		/// Missing TDS many-to-many relationship between contact and CommContactSocialMedium.
		/// </summary>
		public NamedReferenceDto SocialMediumType { get; set; }

		/// <summary>
		/// The service generated GUID identifier.
		/// </summary>
		public string Id { get; set; }

		/// <summary>
		/// The API Version of the Request.
		/// </summary>
		public string ApiVersion { get; set; }

		/// <summary>
		/// The Language of the microservice.
		/// </summary>
		public string Lang { get; set; }

		/// <summary>
		/// The Creation Date of the record.
		/// </summary>
		public string Created { get; set; }

		/// <summary>
		/// The Last Updated Date of the record.
		/// </summary>
		public string Updated { get; set; }
	}
}


namespace DraleRen.DTOs.CoreServices.Responses
{
    /// <summary>
    /// This is one user-data entry of a contact. UserDataType is required, and UserData is an
    /// opaque string that is not interpreted here.
    /// </summary>
    public class ContactUserDataV1Dto
	{
		/// <summary>
		/// Missing expansion, join from the CShrContactUserData
		/// </summary>
		public string ContactId { get; set; }

        /// <summary>
        /// Deserialization throws when "UserDataType" is missing or null.
        /// </summary>
        [JsonRequired]
        public NamedReferenceDto UserDataType { get; set; }

		/// <summary>
		/// TDS join via UserData.ShrContactUserData
		/// </summary>
		public string UserData { get; set; }

        /// <summary>
        /// The service generated GUID identifier.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The API Version of the Request.
        /// </summary>
        public string ApiVersion { get; set; }

        /// <summary>
        /// The Language of the microservice.
        /// </summary>
        public string Lang { get; set; }

        /// <summary>
        /// The Creation Date of the record.
        /// </summary>
        public string Created { get; set; }

        /// <summary>
        /// The Last Updated Date of the record.
        /// </summary>
        public string Updated { get; set; }
    }
}


namespace DraleRen.DTOs.CoreServices.Responses
{
    /// <summary>
    /// compat: TDS CshrContact flattening
    /// use: HTTP methods for contact aggregation.
    /// </summary>
    public class ContactV4Dto
    {
        /// <summary>
        /// HTTP semantic rename: rename forced by clash of generic microservice parameter name. Old solution: explicitly added client/employee codes.
        /// </summary>
        public string companyId { get; set; }


        /// <summary>
        /// TDS Flattening of ShrContact. Semantic naming difference: MO Purchase calls it "title" rather than "prefix".
        /// </summary>
        public string prefix { get; set; }


        /// <summary>
        /// Source naming conflict rename: given_names -> givenName.
        /// </summary>
        public string givenName { get; set; }


        /// <summary>
        /// Missing required annotation and field: additionalName.
        /// </summary>
        public string additionalName { get; set; }


        /// <summary>
        /// Source naming conflict rename: family_name -> familyName.
        /// </summary>
        public string familyName { get; set; }


        /// <summary>
        /// This is optional and null when not sent.
        /// </summary>
        public string suffix { get; set; }


        /// <summary>
        /// This is taken as sent and is not computed from prefix, givenName, additionalName,
        /// familyName or suffix, so it can disagree with them.
        /// </summary>
        public string fullName { get; set; }

        /// <summary>
        /// Missing entirely from Shr[Client|Contact].
        /// </summary>
        public string jobTitle { get; set; }

        /// <summary>
        /// Missing entirely from Shr[Client|Contact].
        /// </summary>
        public string companyName { get; set; }

        /// <summary>
        /// HTTP missing endpoint
        /// </summary>

        public string nickname { get; set; }

        /// <summary>
        /// HTTP missing endpoint
        /// </summary>
        public string doingBusinessAs { get; set; }

        /// <summary>
        /// HTTP semantic rename: from 'client.DisplayName'
        /// </summary>
        public string displayAs { get; set; }

        /// <summary>
        /// HTTP missing endpoint: Rename 'Client.DisplayAsFormat' -> displayAsFormat.
        /// </summary>
        [JsonRequired]
        public NamedReferenceDto displayAsFormat { get; set; }

        /// <summary>
        /// HTTP object satisfier for io_clients and io_contacts
        /// </summary>
        [JsonRequired]
        public NamedReferenceDto entityType { get; set; }


        /// <summary>
        /// HTTP missing endpoint, satisfied from ShrClient/ShrContact.Country_Id
        /// </summary>

        [JsonRequired]
        public NamedReferenceDto country { get; set; }

        /// <summary>
        /// HTTP missing endpoint: rename 'Client.CultureName' -> 'preferredLocale'.
        /// </summary>

        [JsonRequired]
        public string preferredLocale { get; set; }

        /// <summary>
        /// static deindexation http: is Client Center enabled ?
        /// </summary>
        public bool isClientCenterEnabled { get; set; }

        /// <summary>
        /// HTTP semantic rename: ShrContact.StaffCenterEnabled -> isStaffCenterEnabled
        /// </summary>
        public bool isStaffCenterEnabled { get; set; }

        /// <summary>
        /// Cross-namespace identity linkage.
        ///
        /// Source Graph: io.Client/Contact -> io.User
        /// </summary>
        public string userId { get; set; }

        /// <summary>
        /// HTTP: Missing surrogate expansion of datetimeoffset UserIdRequested on ShrContact.
        /// </summary>
        public string userIdRequestDateTime { get; set; }

        /// <summary>
        /// HTTP: Missing surrogate expansion of datetimeoffset UserIdExpected/Returned on ShrContact.
        /// </summary>
        public string userIdReceiveDateTime { get; set; }

        /// <summary>
        /// TDS via cross-namespace envelope for ShrClient -> Client (segment 2).
        /// </summary>
        public string clientCode { get; set; }

        /// <summary>
        /// TDS via cross-namespace envelope for ShrContact -> Employee (segment 3).
        /// </summary>
        public string employeeCode { get; set; }

        /// <summary>
        /// TDS via cross-namespace envelope for ShrClient -> Office (segment 3).
        /// </summary>
        public string officeCode { get; set; }

        /// <summary>
        /// TDS via schema shift from CommContactEmail to ContactEmailV2Dto, avoiding the unsafe 
        /// Id -> Id join and exposing the one-to-many relationship on ShrContact via the segmented
        /// ContactEmailV2Dto.
        /// </summary>
        [JsonRequired]
        public IList<ContactEmailV2Dto> emailAddresses { get; set; }

        /// <summary>
        /// TDS List<T> attribute over NationalIdentityV1Dto.contact_id on the column ContactProspect.Data.NationalIdentity.Contact_Id = Contact.Contact_Id.
        /// </summary>
        public IList<NationalIdentityV1Dto> nationalIdentitiesExpanded { get; set; }

        /// <summary>
        /// TDS ShrClient/ShrContact 1-1 object semantic change: 'image' -> 'imageExpanded' and 'imageData' -> 'imageBase64'.
        /// </summary>
        public ContactImageV1Dto contactImageExpanded { get; set; }

        /// <summary>
        /// TDS ShrClient/ShrContact date of birth, null if Client.
        /// </summary>
        public string dateOfBirth { get; set; }

        /// <summary>
        /// TDS ShrClient/ShrContact date of death, null if Client.
        /// </summary>
        public string dateOfDeath { get; set; }

        /// <summary>
        /// TDS via schema shift from CommContactCommPhone to ContactPhoneV1Dto, avoiding the unsafe 
        /// Id -> Id join and exposing the one-to-many relationship on ShrContact via the segmented
        /// ContactPhoneV1Dto.
        /// </summary>
        [JsonRequired]
        public IList<ContactPhoneV1Dto> phoneNumbers { get; set; }

        /// <summary>
        /// TDS via join from CommContactSocialMedium to ContactSocialMediumV1Dto
        /// </summary>
        [JsonRequired]
        public IList<ContactSocialMediumV1Dto> socialMedia { get; set; }

        /// <summary>
        /// TDS via schema shift from CommContactAddress to ContactAddressV3Dto, avoiding the unsafe 
        /// Id -> Id join and exposing the one-to-many relationship on ShrContact via the segmented
        /// ContactAddressV3Dto.
        /// </summary>
        [JsonRequired]
        public IList<ContactAddressV3Dto> addresses { get; set; }

        /// <summary>
        /// TDS via schema shift from CommContactContactCategory to ContactContactCategoryV1Dto, avoiding the unsafe 
        /// Id -> Id join and exposing the many-to-many relationship on ShrContact via the segmented
        /// ContactContactCategoryV1Dto.
        /// </summary>
        [JsonRequired]
        public IList<ContactContactCategoryV1Dto> categories { get; set; }

        /// <summary>
        /// TDS field: Domain-specific expansion.
        /// </summary>
        public ContactDataV1Dto contactDataExpanded { get; set; }

        /// <summary>
        /// Parameter to support the Client Center in selecting the right contact image in Purchase2.
        /// </summary>
        public IList<ContactUserDataV1Dto> contactUserDataExpanded { get; set; }

        /// <summary>
        /// Source naming semantic rename [in client-land only]: ClientVendorCode -> vendorCode
        /// 
        /// Default: null
        /// </summary>
        public string vendorCode { get; set; }


        /// <summary>
        /// The service generated GUID identifier.
        /// </summary>
        public string id { get; set; }

        

        /// <summary>
        /// The API Version of the Request.
        /// </summary>
        public string apiVersion { get; set; }


        /// <summary>
        /// The Language of the microservice.
        /// </summary>
        public string lang { get; set; }


        /// <summary>
        /// The Creation Date of the record.
        /// </summary>
        public string created { get; set; }


        /// <summary>
        /// The Last Updated Date of the record.
        /// </summary>
        public string updated { get; set; }
    }
}

namespace DraleRen.DTOs.CoreServices.Responses
{
    /// <summary>
    /// The client expanded contact microservice
    /// </summary>
    public class ContactWithExpansionV7Dto
    {
        /// <summary>
        /// Summary: many-to-one with precomputation/normalization of nationalIdentity
        /// type values vs contacts with rename, flatten nested dto.
        /// </summary>
        public NationalIdentityV1Dto[] NationalIdentitiesExpanded { get; set; }


        /// <summary>
        /// Summary: one-to-one with renames over surrogate keys and projections
        /// </summary>
        public ContactImageV1Dto ContactImageExpanded { get; set; }


        /// <summary>
        /// One-to-one denormalization of client specific notes and other users comments.
        /// </summary>
        public ContactDataV1Dto ContactDataExpanded { get; set; }

        /// <summary>
        /// Many-to-many with prefetch of the contact's linked accounts for '/accounts'.
        /// </summary>
        public ContactUserDataV1Dto[] ContactUserDataExpanded { get; set; }

        /// <summary>
        /// HTTP semantic rename: company_Id -> 'CompanyId' + hard-coded NamedReferenceDto.
        /// </summary>
        public string CompanyId { get; set; }

        /// <summary>
        /// This matches 'prefix' on ContactV4Dto. It is optional and null when absent.
        /// </summary>
        public string Prefix { get; set; }


        /// <summary>
        /// Source naming conflict rename: given_names -> GivenName.
        /// </summary>
        public string GivenName { get; set; }


        /// <summary>
        /// Missing required annotation and field: AdditionalName.
        /// </summary>
        public string AdditionalName { get; set; }


        /// <summary>
        /// Source naming conflict rename: family_name -> FamilyName.
        /// Missing required annotation.
        /// </summary>
        public string FamilyName { get; set; }


        /// <summary>
        /// This is optional and null when absent.
        /// </summary>
        public string Suffix { get; set; }


        /// <summary>
        /// This is stored as received and is not rebuilt from the name parts.
        /// </summary>
        public string FullName { get; set; }


        /// <summary>
        /// Missing entirely from Shr[Client|Contact].
        /// </summary>
        public string JobTitle { get; set; }


        /// <summary>
        /// Missing entirely from Shr[Client|Contact].
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// HTTP semantic naming parity with CShrContact.Alias.Alias
        /// </summary>
        public string Nickname { get; set; }

        /// <summary>
        /// HTTP semantic naming parity with CShrContact.Alias.Alias
        /// </summary>
        public string DoingBusinessAs { get; set; }

        /// <summary>
        /// HTTP semantic rename: from 'client.DisplayName'
        /// </summary>
        public string DisplayAs { get; set; }

        /// <summary>
        /// HTTP workaround: from '/displayAsFormats'
        /// </summary>
        [JsonRequired]
        public NamedReferenceDto DisplayAsFormat { get; set; }

        /// <summary>
        /// HTTP object satisfier for io_clients and io_contacts
        /// </summary>
        [JsonRequired]
        public NamedReferenceDto EntityType { get; set; }


        /// <summary>
        /// HTTP missing endpoint, satisfied from ShrClient/ShrContact.Country_Id
        /// </summary>
        [JsonRequired]
        public NamedReferenceDto Country { get; set; }

        /// <summary>
        /// HTTP missing endpoint: rename 'Client.CultureName' -> 'preferredLocale'.
        /// </summary>
        [JsonRequired]
        public string PreferredLocale { get; set; }


        /// <summary>
        /// static deindexation http: is Client Center enabled ?
        /// </summary>
        [JsonRequired]
        public bool IsClientCenterEnabled { get; set; }


        /// <summary>
        /// HTTP semantic rename: ShrContact.StaffCenterEnabled -> IsStaffCenterEnabled
        /// </summary>
        [JsonRequired]
        public bool IsStaffCenterEnabled { get; set; }

        /// <summary>
        /// Cross-namespace identity linkage.
        ///
        /// Source Graph: io.Client/Contact -> io.User
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// http: Missing surrogate expansion of datetimeoffset UserIdRequested on ShrContact.
        /// </summary>
        public string UserIdRequestDateTime { get; set; }

        /// <summary>
        /// http: Missing surrogate expansion of datetimeoffset UserIdExpected/Returned on ShrContact.
        /// </summary>
        public string UserIdReceiveDateTime { get; set; }

        /// <summary>
        /// ack: data presently stored as a surrogate of the client's Code property
        /// http: redundant. this is client 'code'
        /// </summary>
        public string ClientCode { get; set; }

        /// <summary>
        /// This is optional and null when the contact is not linked to an employee code.
        /// </summary>
        public string EmployeeCode { get; set; }

        /// <summary>
        /// ack: compat
        /// 
        /// http: TDS via cross-namespace envelope for ShrClient -> Office (segment 3).
        /// http: This is a simple reference to the unique key, 'code'
        /// http: semantic meaning is too fragile to depend upon 'code' for deindexation.
        /// </summary>
        public string OfficeCode { get; set; }


        /// <summary>
        /// ack: semantic change of property name 'EmailAddress' to the member along with expansion of the source relationship
        /// 
        /// http: TDS via schema shift from CommContactEmail to ContactEmailV2Dto, avoiding the unsafe 
        /// Id -> Id join and exposing the one-to-many relationship on ShrContact via the segmented
        /// ContactEmailV2Dto.
        /// http: TDS flattening of contactCommEmail.is_primary_ind via join ContactEmailV2Dto.
        /// http: HTTP rename of EmailAddresses -> emailAddresses 
        /// </summary>
        [JsonRequired]
        public ContactEmailV2Dto[] EmailAddresses { get; set; }


        /// <summary>
        /// ack: data presently stored in ShrContact.datebirth
        /// http: Column data migrated from MO Purchase.
        /// </summary>
        public string DateOfBirth { get; set; }

        /// <summary>
        /// ack: data presently stored in ShrContact.datedeath
        /// http: Column data migrated from MO Purchase.
        /// </summary>
        public string DateOfDeath { get; set; }


        /// <summary>
        /// ack: semantic naming caused by clash between real and computed surrogates
        /// http: (Running industry standard invariant) semantic naming clash resolution: rename from TelephoneNumbers -> PhoneNumbers.
        /// </summary>
        [JsonRequired]
        public ContactPhoneV1Dto[] PhoneNumbers { get; set; }

        /// <summary>
        /// This is JsonRequired, so the "SocialMedia" key must be present and not null. An empty
        /// array is accepted.
        /// </summary>
        [JsonRequired]
        public ContactSocialMediumV1Dto[] SocialMedia { get; set; }

        /// <summary>
        /// http: TDS via schema shift from CommContactAddress to ContactAddressV3Dto, avoiding the unsafe 
        /// Id -> Id join and exposing the one-to-many relationship on ShrContact via the segmented
        /// ContactAddressV3Dto.
        /// </summary>
        [JsonRequired]
        public ContactAddressV4Dto[] Addresses { get; set; }

        /// <summary>
        /// http: TDS via schema shift from CommContactContactCategory to ContactContactCategoryV1Dto, avoiding the unsafe 
        /// Id -> Id join and exposing the many-to-many relationship on ShrContact via the segmented
        /// ContactContactCategoryV1Dto.
        /// </summary>
        [JsonRequired]
        public ContactContactCategoryV1Dto[] Categories { get; set; }


        /// <summary>
        /// This is null unless the service sends a vendor code.
        /// </summary>
        public string VendorCode { get; set; }

        /// <summary>
        /// Unlike Country, this is not required and is null when absent.
        /// </summary>
        public NamedReferenceDto NationalityCountry { get; set; }

        /// <summary>
        /// This is optional like NationalityCountry, and null when not sent.
        /// </summary>
        public NamedReferenceDto ResidenceCountry { get; set; }

        /// <summary>
        /// This is a required value type. A missing "IsConfidential" throws rather than silently
        /// reading as false.
        /// </summary>
        [JsonRequired]
        public bool IsConfidential { get; set; }

        /// <summary>
        /// The service generated GUID identifier.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The API Version of the Request.
        /// </summary>
        public string ApiVersion { get; set; }

        /// <summary>
        /// The Language of the microservice.
        /// </summary>
        public string Lang { get; set; }

        /// <summary>
        /// The Creation Date of the record.
        /// </summary>
        public string Created { get; set; }

        /// <summary>
        /// The Last Updated Date of the record.
        /// </summary>
        public string Updated { get; set; }
    }
}

namespace DraleRen.DTOs.CoreServices.Responses
{
    /// <summary>
    /// This is a recursive filter tree: each group holds leaf Items and nested Groups of any depth.
    /// UseOr is nullable, so null means the combiner was not sent, not false. Items and Groups are
    /// null when absent, so walk them with null checks.
    /// </summary>
    public class FilterGroupRequest
    {
        /// <summary>
        /// Filter protocol support for generic searches with backing optimizations for OR when missing.
        /// </summary>
        public bool? UseOr { get; set; }

        /// <summary>
        /// Sub-expression collection in parenthesized expression,all are combined with the 'or' or 
        /// 'and' operators which can be specified using the 'combinerIsAnd' attribute else ''
        /// </summary>
        public IList<FilterItemRequest> Items { get; set; }

        /// <summary>
        /// Parenthesized sub-expression of arbitrary depth to allow for compounding searches.
        /// </summary>
        public IList<FilterGroupRequest> Groups { get; set; }

    }
}


namespace DraleRen.DTOs.CoreServices.Responses
{
    /// <summary>
    /// Atom filter: Leaf expression representing a binary comparison of object property By with value Avec, and binary combinator Op.
    /// </summary>
    public class FilterItemRequest
    {
        /// <summary>
        /// (simple) Left-hand side lvalue. label, not null
        /// </summary>
        public string By { get; set; }

        /// <summary>
        /// (simple) Equality binary comparator. label, not null
        /// </summary>
        public string Op { get; set; }

        /// <summary>
        /// (simple) Right-hand side rvalue. label, not null
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// (Portfolios) Right-hand side rvalue, multivarchar
        /// </summary>
        public IList<string> Values { get; set; }


    }
}

namespace DraleRen.DTOs.CoreServices.Responses
{
    /// <summary>
    /// This is the base of the reference hierarchy: NamedReferenceWithCodeDto adds Code, and
    /// NamedReferenceWithCodeAndContactDto adds ContactId. A property typed as this class keeps
    /// only Id and Name on deserialization, and any extra fields in the JSON are dropped.
    /// </summary>
    public class NamedReferenceDto : IDto
    {
        /// <summary>
        /// The service generated GUID identifier (aka: Client_Id/Contact_Id).
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// reference name attribute.
        /// </summary>
        public string Name { get; set; }
    }
}


namespace DraleRen.DTOs.CoreServices.Responses
{
    /// <summary>
    /// Reference name object with code
    /// </summary>
    public class NamedReferenceWithCodeDto : NamedReferenceDto
    {
        /// <summary>
        /// reference code attribute.
        /// </summary>
        public string Code { get; set; }
    }
}


namespace DraleRen.DTOs.CoreServices.Responses
{
    /// <summary>
    /// Reference object to employee
    /// </summary>
    public class NamedReferenceWithCodeAndContactDto : NamedReferenceWithCodeDto
    {
        /// <summary>
        /// The identifier of the associated employee contact.
        /// </summary>
        public string ContactId { get; set; }

    }
}

namespace DraleRen.DTOs.CoreServices.Responses
{
    /// <summary>
	/// Denormalization of the 1-* contact-to-identity relationship by columns:
	/// - KindId
	/// - Identity
	/// - IsProtected
	/// - CountryOfRegistration
	/// </summary>
	public class NationalIdentityV1Dto
	{
		/// <summary>
		/// HTTP naming parity with contains relations to "kinds".
		/// </summary>
		public NamedReferenceDto kind { get; set; }


		/// <summary>
		/// Unlike the other records in this file, this type has no id property. The entry is
		/// identified only through contactId and kind.
		/// </summary>
		public string contactId { get; set; }

		/// <summary>
		/// This is kept as a raw string, and null when not sent.
		/// </summary>
		public string companyId { get; set; }

		/// <summary>
		/// identity and masked are separate strings. Nothing here derives one from the other.
		/// </summary>
		public string identity { get; set; }

		/// <summary>
		/// This is a string that is independent of identity and is not computed here.
		/// </summary>
		public string masked { get; set; }

		/// <summary>
		/// This flag is sent separately from countryOfRegistration and defaults to false when
		/// absent. Check it rather than relying on countryOfRegistration being null or empty.
		/// </summary>
		public bool hasCountryOfRegistration { get; set; }

		/// <summary>
		/// This is meaningful together with hasCountryOfRegistration, and is null when not sent.
		/// </summary>
		public string countryOfRegistration { get; set; }


		/// <summary>
		/// The API Version of the Request.
		/// </summary>
		public string apiVersion { get; set; }

		/// <summary>
		/// The Language of the microservice.
		/// </summary>
		public string lang { get; set; }

		/// <summary>
		/// The Creation Date of the record.
		/// </summary>
		public string created { get; set; }

		/// <summary>
		/// The Last Updated Date of the record.
		/// </summary>
		public string updated { get; set; }
	}
}

namespace DraleRen.DTOs.CoreServices.Responses
{
    /// <summary>
    /// Overall structure of a filtered, sorted, paginated, and projected response.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class PagedItemsDto<T>
    {
        /// <summary>
        /// The API version requested by the client.
        /// </summary>
        public string ApiVersion { get; set; }


        /// <summary>
        /// The count of items of type {@link ResourceDto} in the result set.
        /// </summary>
        public int? CurrentItemCount { get; set; }


        /// <summary>
        /// The maximum count of items that can appear on a page.
        /// </summary>
        public int? ItemsPerPage { get; set; }


        /// <summary>
        /// The offset in N items of type {@link ResourceDto} from the beginning of the entire result set, a positive integer.
        /// </summary>
        public int? StartIndex { get; set; }


        /// <summary>
        /// The count of all items in type {@link ResourceDto} selected from the entire result set.
        /// </summary>
        public int? TotalItems { get; set; }


        /// <summary>
        /// The 0-based logical index of the current page being returned, a positive number.
        /// </summary>
        public int? PageIndex { get; set; }


        /// <summary>
        /// The ceiling of the number of pages ((TotalItems + ItemsPerPage - 1) / ItemsPerPage) in the computed filter.
        /// </summary>
        public int? TotalPages { get; set; }


        /// <summary>
        /// The template for building page links.
        /// </summary>
        public string PageLinkTemplate { get; set; }


        /// <summary>
        /// The link to the previous page.
        /// </summary>
        public string PreviousLink { get; set; }


        /// <summary>
        /// The link to the next page.
        /// </summary>
        public string NextLink { get; set; }


        /// <summary>
        /// The filter applied to the result set.
        /// </summary>
        public FilterGroupRequest Filter { get; set; }


        /// <summary>
        /// items of the current porjction page
        /// </summary>
        public IList<T> Items { get; set; }
    }
}
