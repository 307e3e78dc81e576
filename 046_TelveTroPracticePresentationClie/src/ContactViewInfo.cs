/*
 * Describes the client-management contact grid: the key column name, the table name, the database
 * view the grid reads, and its columns. Columns builds a new descriptor array on every read. Every
 * caption is a delegate, so its text is looked up only when the grid asks for it and follows the
 * UI culture at that moment, not the culture when the array was built.
 */
using TelveTro.Common;
using TelveTro.Practice.Presentation.Setup;
using Grid = TelveTro.Common.Controls.Grid;
using DataService = TelveTro.Common.DataService;

namespace TelveTro.Practice.Presentation.ClientManagement {
    /// <summary>
    /// Column names and captions of the contact grid and its database view (missing from the tree; written from
    /// ContactView and ContactTask, with the ContactViewInfo_ captions of SetupStrings). Column names match
    /// ClientContactViewInfo; the portal user columns come from ContactTask's join.
    /// </summary>
    internal static class ContactViewInfo {
        /// <summary>
        /// Key column of the contact rows. Callers and the grid refer to this one constant, so the
        /// name is spelled the same in every place that uses it.
        /// </summary>
        public const string ContactKey = "contact_KEY";
        public const string TableName = "Contact";

        /// <summary>
        /// Created once, when the class is first used, and shared by all callers. It names the
        /// physical view the grid reads, not the Contact table named by TableName.
        /// </summary>
        public static readonly DataService.Expression ViewExpression = new DataService.PhysicalTableReference("ClientManagement_Contact_View");

        /// <summary>
        /// Returns a fresh array of eighteen descriptors on every read. A caller that reorders or
        /// edits its copy does not affect any other caller, but each read pays for building the
        /// whole set again.
        /// </summary>
        public static Grid.GridColumnDescriptor[] Columns {
            get {
                // These local functions fetch the brand's own word for state and for zip code in
                // the current UI culture. They run inside the caption delegates, so the lookup
                // repeats each time a caption is read. For example, the primary-state caption is
                // the ContactViewInfo_StatePrimary template formatted with whatever State()
                // returns at that moment.
                string State() => BrandManager.GetString("State", Formatter.CurrentUICulture);
                string Zip() => BrandManager.GetString("Zip_Code", Formatter.CurrentUICulture);
                // Title, the address columns and the portal user columns pass true as a third
                // argument, and the address columns also pass a second caption delegate with
                // longer wording. The Associations column uses the literal view column name
                // description instead of a ClientContactViewInfo constant, so it has to match the
                // view's column by hand.
                return new[] {
                    Grid.GridColumnDescriptor.ForString(ClientContactViewInfo.FileAs, () => SetupStrings.ContactViewInfo_FileAs),
                    Grid.GridColumnDescriptor.ForString(ClientContactViewInfo.Name, () => SetupStrings.ContactViewInfo_Name),
                    Grid.GridColumnDescriptor.ForString(ClientContactViewInfo.Title, () => SetupStrings.ContactViewInfo_Title, true),
                    Grid.GridColumnDescriptor.ForString(ClientContactViewInfo.Company, () => SetupStrings.ContactViewInfo_Company),
                    Grid.GridColumnDescriptor.ForString("description", () => SetupStrings.ContactViewInfo_Associations),
                    Grid.GridColumnDescriptor.ForString(ClientContactViewInfo.ContactEmail, () => SetupStrings.ContactViewInfo_PrimaryEmail),
                    Grid.GridColumnDescriptor.ForString(ClientContactViewInfo.ContactPhone, () => SetupStrings.ContactViewInfo_PrimaryPhone),
                    Grid.GridColumnDescriptor.ForString(ClientContactViewInfo.ContactPhoneExtension, () => SetupStrings.ContactViewInfo_Extension),
                    Grid.GridColumnDescriptor.ForString(ClientContactViewInfo.ContactPrimaryAddressCity, () => SetupStrings.ContactViewInfo_CityPrimary,
                        true, () => SetupStrings.ContactViewInfo_CityPrimaryAddress),
                    Grid.GridColumnDescriptor.ForString(ClientContactViewInfo.ContactPrimaryAddressState, () => StringFormatter.Format(SetupStrings.ContactViewInfo_StatePrimary, State()),
                        true, () => StringFormatter.Format(SetupStrings.ContactViewInfo_StatePrimaryAddress, State())),
                    Grid.GridColumnDescriptor.ForString(ClientContactViewInfo.ContactPrimaryAddressZip, () => StringFormatter.Format(SetupStrings.ContactViewInfo_ZipPrimary, Zip()),
                        true, () => StringFormatter.Format(SetupStrings.ContactViewInfo_ZipPrimaryAddress, Zip())),
                    Grid.GridColumnDescriptor.ForString(ClientContactViewInfo.ContactMailingAddressCity, () => SetupStrings.ContactViewInfo_CityMailing,
                        true, () => SetupStrings.ContactViewInfo_CityMailingAddress),
                    Grid.GridColumnDescriptor.ForString(ClientContactViewInfo.ContactMailingAddressState, () => StringFormatter.Format(SetupStrings.ContactViewInfo_StateMailing, State()),
                        true, () => StringFormatter.Format(SetupStrings.ContactViewInfo_StateMailingAddress, State())),
                    Grid.GridColumnDescriptor.ForString(ClientContactViewInfo.ContactMailingAddressZip, () => StringFormatter.Format(SetupStrings.ContactViewInfo_ZipMailing, Zip()),
                        true, () => StringFormatter.Format(SetupStrings.ContactViewInfo_Zip__MailingAddress, Zip())),
                    Grid.GridColumnDescriptor.ForString(ClientContactViewInfo.PortalUserLogin, () => SetupStrings.ContactViewInfo_PortalLogin, true),
                    Grid.GridColumnDescriptor.ForString(ClientContactViewInfo.PortalUserFirstName, () => SetupStrings.ContactViewInfo_PortalFirstName, true),
                    Grid.GridColumnDescriptor.ForString(ClientContactViewInfo.PortalUserLastName, () => SetupStrings.ContactViewInfo_PortalLastName, true),
                    Grid.GridColumnDescriptor.ForString(ClientContactViewInfo.PortalUserEmail, () => SetupStrings.ContactViewInfo_PortalEmail, true)
                };
            }
        }
    }
}
