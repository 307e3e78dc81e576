/*
 * Holds string constants naming the columns of a client-contact view, plus an expression that
 * names that view as a physical table, so that other code can refer to its columns by constant
 * rather than by literal string.
 */
using TelveTro.Common.DataService;

namespace TelveTro.Practice.Presentation.ClientManagement
{
    public static class ClientContactViewInfo
    {
        public const string ClientKey = "client_KEY";
        public const string Company = "company";
        public const string ContactEmail = "contact_email__email";
        public const string ContactKey = "contact_KEY";
        public const string ContactPhone = "contact_phone__phone";
        public const string ContactPhoneExtension = "contact_phone__extension";
        /// <summary>
        /// The primary and mailing address groups differ only in their leading prefix, and each has
        /// city, state abbreviation and postal code.
        /// </summary>
        public const string ContactPrimaryAddressCity = "primary__contact_address__city";
        public const string ContactPrimaryAddressState = "primary__contact_address__state_abbreviation";
        public const string ContactPrimaryAddressZip = "primary__contact_address__postal_code";
        public const string ContactMailingAddressCity = "mailing__contact_address__city";
        public const string ContactMailingAddressState = "mailing__contact_address__state_abbreviation";
        public const string ContactMailingAddressZip = "mailing__contact_address__postal_code";
        public const string ContactTypeKey = "contact_type_KEY";
        public const string FileAs = "file_as";
        public const string Name = "name";
        /// <summary>
        /// TableName is "Contact", which differs from the name ViewExpression refers to, so the two
        /// cannot stand in for each other.
        /// </summary>
        public const string TableName = "Contact";
        public const string Title = "title";
        public const string PrimaryContact = "primary_contact";
        public const string PreferredContact = "preferred_contact";
        public const string BillingContact = "billing_contact";
        public const string AdditionalContact = "additional_contact";
        public const string PortalUserLogin = "portal_user__login";
        public const string PortalUserFirstName = "portal_user__first_name";
        public const string PortalUserLastName = "portal_user__last_name";
        public const string PortalUserEmail = "portal_user__email_address";

        /// <summary>
        /// This is static readonly rather than const because it holds an object, so a single
        /// instance is shared by every reader of this field.
        /// </summary>
        public static readonly Expression ViewExpression = new PhysicalTableReference("ClientManagement_ClientContact_View");
    }
}
