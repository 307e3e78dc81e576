/*
 * Defines name constants and database references for the client and additional-contact data shown
 * on the client-management screen. The client class also builds the grid column descriptors for
 * the client list. Each descriptor pairs a column name string with functions that produce its
 * header text. Those texts come from glossary terms, resource strings and brand strings, so the
 * grid follows the current terminology and culture.
 */
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.PracticeSchema;
using TelveTro.Common;
using TelveTro.Practice.Core.Facade;
using Grid = TelveTro.Common.Controls.Grid;
using DataService = TelveTro.Common.DataService;

namespace TelveTro.Practice.Presentation.ClientManagement {
    /// <summary>
    /// Column name constants for client rows, together with the view that supplies them.
    /// </summary>
    internal static class ClientViewInfo {
        public const string ClientId = "client_id";
        public const string ClientKey = "client_KEY";
        public const string Description = "description";
        public const string PrimaryContactKey = "contact_KEY";
        /// <summary>
        /// Preferred and billing contact keys use a double underscore between the role and the
        /// contact key name.
        /// </summary>
        public const string PreferredContactKey = "preferred__contact_KEY";
        public const string BillingContactKey = "billing__contact_KEY";

        // Database info.
        public const string TableName = "Client";
        /// <summary>
        /// Client rows are read from this view rather than from the Client table named by
        /// TableName.
        /// </summary>
        public static readonly DataService.Expression ViewExpression = new DataService.PhysicalTableReference("ClientManagement_Client_View");

        /// <summary>
        /// A new array is built on every read, so glossary changes made after startup show up the
        /// next time the columns are requested.
        /// </summary>
        public static Grid.GridColumnDescriptor[] Columns {
            get {
                // Glossary singulars are read once per call and captured by the label functions
                // below. Brand strings for state and zip are fetched each time a label function
                // runs.
                var glossaryTerms = Common.Glossary.GlossaryTerms.Instance;
                var clientSingular = glossaryTerms.GetGlossaryTerm(Common.Glossary.CustomTerm.Client).Singular;
                var officeSingular = glossaryTerms.GetGlossaryTerm(Common.Glossary.CustomTerm.Office).Singular;
                var associateSingular = glossaryTerms.GetGlossaryTerm(Common.Glossary.CustomTerm.Associate).Singular;
                var managerSingular = glossaryTerms.GetGlossaryTerm(Common.Glossary.CustomTerm.Manager).Singular;
                var partnerSingular = glossaryTerms.GetGlossaryTerm(Common.Glossary.CustomTerm.Partner).Singular;
                var contactSingular = glossaryTerms.GetGlossaryTerm(Common.Glossary.CustomTerm.Contact).Singular;

                // Id columns get a formatted label such as the client singular inside the id
                // format, while description columns use the bare singular. Several descriptors
                // pass true and a second label function, which are handed to ForString unchanged.
                return new[] {
                    Grid.GridColumnDescriptor.ForString(ClientId, () => StringFormatter.Format(ClientManagementStrings.ClientViewInfo_ClientId,clientSingular)),
                    Grid.GridColumnDescriptor.ForString(Description, () => clientSingular),
                    Grid.GridColumnDescriptor.ForString("office__office_id", () => 
                        StringFormatter.Format(ClientManagementStrings.ClientViewInfo_OfficeId, officeSingular)),
                    Grid.GridColumnDescriptor.ForString("office__description", () => officeSingular, true),
                    Grid.GridColumnDescriptor.ForString("associate__staff__staff_id", () => 
                        StringFormatter.Format(ClientManagementStrings.ClientViewInfo_AssociateId, associateSingular)),
                    Grid.GridColumnDescriptor.ForString("associate__staff__description", () => associateSingular, true),
                    Grid.GridColumnDescriptor.ForString("manager__staff__staff_id", () => 
                        StringFormatter.Format(ClientManagementStrings.ClientViewInfo_ManagerId, managerSingular)),
                    Grid.GridColumnDescriptor.ForString("manager__staff__description", () => managerSingular, true),
                    Grid.GridColumnDescriptor.ForString("partner__staff__staff_id", () => 
                        StringFormatter.Format(ClientManagementStrings.ClientViewInfo_PartnerId, partnerSingular)),
                    Grid.GridColumnDescriptor.ForString("partner__staff__description", () => partnerSingular, true),
                    Grid.GridColumnDescriptor.ForString("contact__file_as", () => 
                        StringFormatter.Format(ClientManagementStrings.ClientViewInfo_PrimaryContact, contactSingular)),
                    Grid.GridColumnDescriptor.ForString("contact__contact_phone__phone", () => ClientManagementStrings.ClientViewInfo_PrimaryPhone),
                    Grid.GridColumnDescriptor.ForString("contact__contact_phone__extension", () => ClientManagementStrings.ClientViewInfo_Extension),
                    Grid.GridColumnDescriptor.ForString("contact__email", () => ClientManagementStrings.ClientViewInfo_PrimaryEmail),
                    Grid.GridColumnDescriptor.ForString(
                        "contact__primary__contact_address__city", () => ClientManagementStrings.ClientViewInfo_CityPrimary,
                        true, () => ClientManagementStrings.ClientViewInfo_CityPrimaryAddress),
                    Grid.GridColumnDescriptor.ForString(
                        "contact__primary__contact_address__state_abbreviation",
                        () => StringFormatter.Format(ClientManagementStrings.ClientViewInfo_StatePrimary, BrandManager.GetString("State", Formatter.CurrentUICulture)),
                        true, () => StringFormatter.Format(ClientManagementStrings.ClientViewInfo_StatePrimaryAddress, BrandManager.GetString("State", Formatter.CurrentUICulture))),
                    Grid.GridColumnDescriptor.ForString(
                        "contact__primary__contact_address__postal_code",
                        () => StringFormatter.Format(ClientManagementStrings.ClientViewInfo_ZipPrimary, BrandManager.GetString("Zip_Code", Formatter.CurrentUICulture)),
                        true, () => StringFormatter.Format(ClientManagementStrings.ClientViewInfo_ZipPrimaryAddress, BrandManager.GetString("Zip_Code", Formatter.CurrentUICulture))),
                    Grid.GridColumnDescriptor.ForString(
                        "contact__mailing__contact_address__city", 
                        () => ClientManagementStrings.ClientViewInfo_CityMailing,
                        true, () => ClientManagementStrings.ClientViewInfo_CityMailingAddress),
                    Grid.GridColumnDescriptor.ForString(
                        "contact__mailing__contact_address__state_abbreviation",
                        () => StringFormatter.Format(ClientManagementStrings.ClientViewInfo_StateMailing, BrandManager.GetString("State", Formatter.CurrentUICulture)),
                        true, () => StringFormatter.Format(ClientManagementStrings.ClientViewInfo_StateMailingAddress, BrandManager.GetString("State", Formatter.CurrentUICulture))),
                    Grid.GridColumnDescriptor.ForString(
                        "contact__mailing__contact_address__postal_code",
                        () => StringFormatter.Format(ClientManagementStrings.ClientViewInfo_ZipMailing, BrandManager.GetString("Zip_Code", Formatter.CurrentUICulture)),
                        true, () => StringFormatter.Format(ClientManagementStrings.ClientViewInfo_ZipMailingAddress, BrandManager.GetString("Zip_Code", Formatter.CurrentUICulture)))
                };
            }
        }
    }

    /// <summary>
    /// Constants and view for contacts linked to a client beyond the primary one.
    /// </summary>
    internal static class AdditionalContactViewInfo {
        /// <summary>
        /// This holds the same string as ClientViewInfo.PrimaryContactKey, so both views name their
        /// contact key column alike.
        /// </summary>
        public const string ContactKey = "contact_KEY";
        public const string Description = "description";

        // Database info.
        public const string TableName = "Additional_Contact";
        /// <summary>
        /// As with clients, rows come from a view, while TableName holds the table name.
        /// </summary>
        public static readonly DataService.Expression ViewExpression = new DataService.PhysicalTableReference("ClientManagement_AdditionalContact_View");
    }
}
