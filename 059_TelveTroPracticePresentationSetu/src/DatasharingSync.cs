/*
 * Copies client details imported through the datasharing service into the practice's in-memory
 * client, contact, address, phone and email tables. Sync validates the TIN and builds client and
 * spouse sections from the setup facade. It hands them to DatasharingService.Import and runs
 * ApplyChangesToClient only when a section reports changed data. That method edits rows in a fixed
 * order: client row, contact row, primary address, phones, then email, each ending with EndEdit.
 * The newClient flag given at construction decides whether derived names, descriptions and contact
 * type keys are written or left alone.
 */
using System;
using static TelveTro.Practice.Datasharing.Sections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Datasharing;
using TelveTro.Common.Log;

using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Datasharing;

using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Instances hold references to the facade's tables for their lifetime; rows are changed in
    /// place and no method here persists them.
    /// </summary>
    public class DatasharingSync
    {
        /// <summary>
        /// Source of every cached DataTable; it is either created and initialized by this class or
        /// supplied already set up by the caller.
        /// </summary>
        readonly ClientSetupFacade _clientSetupFacade;
        /// <summary>
        /// Filled by InitializeMemberTables from the facade; the Apply methods select and add rows
        /// through these references.
        /// </summary>
        DataTable _clientTable;
        DataTable _contactTable;
        DataTable _addressTable;
        DataTable _phoneTable;
        DataTable _emailTable;

	    /// <summary>
	    /// When true, the Apply methods also fill name_1, description, file_as and the contact's
	    /// address and phone type keys. When false, those columns keep their current values and
	    /// only imported fields are overwritten.
	    /// </summary>
	    readonly bool _newClient;

        /// <summary>
        /// Builds and initializes a private facade, so the tables come from that facade's own load
        /// rather than from a caller's editing session.
        /// </summary>
        public DatasharingSync(bool newClient)
        {
            _newClient = newClient; 
            _clientSetupFacade = new ClientSetupFacade();
            _clientSetupFacade.Initialize();

            InitializeMemberTables();
        }

        /// <summary>
        /// Uses the caller's facade as given; Initialize is not called here, so the facade must
        /// already hold the tables InitializeMemberTables looks up.
        /// </summary>
        public DatasharingSync([NotNull]ClientSetupFacade clientSetupFacade, bool newClient)
        {
            if (clientSetupFacade == null)
                throw new ArgumentNullException("clientSetupFacade");

            _newClient = newClient;
            _clientSetupFacade = clientSetupFacade;

            InitializeMemberTables();
        }

        /// <summary>
        /// Null strings or a disabled service throw. An invalid TIN only logs a warning and returns
        /// normally without importing anything.
        /// </summary>
        public void Sync([NotNull] IPathGroup paths, int clientKey, int contactKey, [NotNull]string clientId, [NotNull]string clientName, [NotNull]string clientTin)
        {
            if (clientId == null)
                throw new ArgumentNullException("clientId");
            if (clientName == null)
                throw new ArgumentNullException("clientName");
            if (clientTin == null)
                throw new ArgumentNullException("clientTin");

            if (!DatasharingService.Enabled)
                throw new DatasharingServiceException("DatasharingService must be Enabled to complete this operation.");


            if (!DatasharingService.IsValidTin(clientTin))
            {
                Logger.Warning("Could not SyncViaDataChanged because clientTin is not in valid format.");
                return;
            }

            // A client section is required here; the spouse section below may be null and is
            // passed on to Import and ApplyChangesToClient as null.
            var clientSection = ClientSetupFacade.CreateClientSection(_clientSetupFacade, clientKey);
            if (clientSection == null)
            {
                throw new DatasharingServiceException(
                    string.Format(CultureInfo.InvariantCulture, "Could not create client Section instance from _clientSetupFacade for client_KEY {0}", clientKey));
            }

            var spouseSection = ClientSetupFacade.CreateSpouseSection(_clientSetupFacade, clientKey);

            // Import receives the identifying strings and both sections; after it returns, their
            // DataHasChanged flags decide whether any table is touched.
            DatasharingService.Import(paths, 
                clientId, 
                clientName, 
                clientTin,
                null,
                clientSection,
                spouseSection);

            // Without a spouse section only the client flag counts; with one, both sections must
            // be unchanged for the edits to be skipped.
            if (spouseSection == null && !clientSection.DataHasChanged) 
                return;
            if (spouseSection != null && !clientSection.DataHasChanged && !spouseSection.DataHasChanged) 
                return;

            // A false result comes from a contact or client key that does not match exactly one
            // row; it is logged, not thrown.
            if (!ApplyChangesToClient(contactKey, clientKey, clientSection, spouseSection))
            {
                Logger.Warning(string.Format(
                    CultureInfo.InvariantCulture, 
                    "Sync({0}, {1}, {2}) could not ApplyChangesToClient()", clientId, clientName, clientTin));
            }
        }

        /// <summary>
        /// Runs the sync through an async operation tied to the owner form. Exceptions raised
        /// through its Failed event are logged, and the completion message box is shown once
        /// StartDialog returns.
        /// </summary>
        public void Sync(Form ownerForm)
        {
            var syncAo = new DatasharingSyncAsyncOperation(ownerForm);
            syncAo.Failed += delegate(object sender, ThreadExceptionEventArgs args)
                            {
                                Logger.Error(args.Exception);
                            };

            syncAo.SetValues(this, _clientSetupFacade);
            syncAo.StartDialog(ownerForm);

            MessageBox.Show(ownerForm, SetupStrings.DatasharingSync_DatasharingSynchronizationComplete, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Picks the dialog by how many datasharing paths the current data service reports: several
        /// open the multi-path form, one goes straight to the service dialog, and none passes null.
        /// </summary>
        public static void ShowDebugDialog(IWin32Window owner)
        {
            if (!DatasharingService.Enabled)
                throw new DatasharingServiceException("DatasharingService must be Enabled to complete this operation.");

            var paths = PracticeDatasharingService.GetPaths(ServiceManager.CurrentDataService);

            if (paths.Count > 1)
            {
                using (var form = new TelveTro.Common.Controls.DatasharingDebugForm())
                {
                    form.Paths = paths;
                    form.ShowDialog(owner);
                }
            }
            else if (paths.Count == 1)
            {
                DatasharingService.ShowDebugDialog(paths[0]);
            }
            else
            {
                DatasharingService.ShowDebugDialog(null);
            }
        }
        
        /// <summary>
        /// Collects partner application paths and skips null or empty ones. The FileCabinetPath
        /// value is checked for every brand; the other two only when BrandId is "CS". The result
        /// may be empty but is never null.
        /// </summary>
        [NotNull]
        public static IEnumerable<string> GetPartnerAppPaths()
        {
            List<string> paths = new List<string>();

            string fcPath = Utilities.FileCabinetPath;
            if (!string.IsNullOrEmpty(fcPath))
                paths.Add(fcPath);

            if (BrandManager.BrandId == "CS")
            {
                string utPath = Utilities.UltraTaxPath;
                if (!string.IsNullOrEmpty(utPath))
                    paths.Add(utPath);

                string depPath = Utilities.DepreciationPath;
                if (!string.IsNullOrEmpty(depPath))
                    paths.Add(depPath);
            }
            
            return paths;
        }

        /// <summary>
        /// Looks up the five tables once. A missing table makes construction fail with
        /// InvalidOperationException, so the Apply methods use the fields without their own null
        /// checks.
        /// </summary>
        private void InitializeMemberTables()
        {
            _clientTable = _clientSetupFacade.ClientTable;
            _contactTable = _clientSetupFacade.Tables["Contact"];
            _addressTable = _clientSetupFacade.Tables["Contact_Address"];
            _phoneTable = _clientSetupFacade.Tables["Contact_Phone"];
            _emailTable = _clientSetupFacade.Tables["Contact_Email"];

            if (_clientSetupFacade == null || _clientTable == null || _contactTable == null || _addressTable == null || _phoneTable == null || _emailTable == null)
                throw new InvalidOperationException("DatasharingSync(): One of the critical DataTables could not be initialized.");
        }

        /// <summary>
        /// The query already drops clients with an empty federal TIN and keeps only the five listed
        /// columns. The filter below then keeps rows whose TIN also passes IsValidTin, the same
        /// check Sync applies before importing.
        /// </summary>
        [NotNull]
        public static DataRow[] GetClientsToDatashare()
        {
            DataTable table = ServiceManager.CurrentDataService.QueryTable("Client", Entities.Client.Restrict(Fields.FederalTin != string.Empty).DropAllBut(
                Fields.ClientKey, 
                Fields.ContactKey, 
                Fields.ClientId, 
                Fields.Description,
                Fields.FederalTin));

            // Array.FindAll keeps the rows in table order and returns an empty array when none
            // qualifies.
            return Array.FindAll(table.Select(), row =>
                {
                    var rowTin = (string)row["federal_tin"];
                    return DatasharingService.IsValidTin(rowTin);
                });
        }

        public bool ApplyChangesToClient(int contactKey, int clientKey, [NotNull] SectionData clientSection, [CanBeNull] SectionData spouseSection)
        {
            // Builds a row filter comparing contact_KEY with the key. DataTable.Select returns
            // every match, and anything other than one row aborts before any table is edited.
            string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "contact_KEY", contactKey);
            DataRow[] contacts = _contactTable.Select(filter);
            if (contacts.Length != 1)
            {
                Logger.Warning("ApplyChangesToClient: Expected exactly contact row.");
                return false;
            }

            // The chain stops at the first false. The client row goes first because
            // ApplyChangesToContactEntity copies the client's description into file_as. The
            // contact step precedes the address step because a new address row takes its type key
            // from primary__contact_address_type_KEY, which is set there for new clients.
            return ApplyChangesToClientEntity(clientKey, clientSection, spouseSection)
                && ApplyChangesToContactEntity(contacts[0], clientSection) 
                && ApplyChangesToContactAddressEntity(contacts[0], clientSection)
                && ApplyChangesToContactPhoneEntity(contacts[0], clientSection) 
                && ApplyChangesToContactEmailEntity(contacts[0], clientSection);
        }

        /// <summary>
        /// With no email in the section, an existing email row is blanked rather than deleted, and
        /// a missing row stays missing. With an email, the row is created if absent and the address
        /// is cut to ContactEmailEntity.Email.Precision characters. DisplayAs is then auto-filled
        /// or, when that yields null, set to the address itself.
        /// </summary>
        private bool ApplyChangesToContactEmailEntity(DataRow contactRow, [NotNull] SectionData clientSection)
        {
            // hasEmail is false both when the field is absent and when it holds an empty string.
            bool hasEmail = clientSection.HasData(PracticeClient.Email) && !string.IsNullOrEmpty(clientSection[PracticeClient.Email]);
            DataRow emailRow = TableModules.ContactEmail.GetEmailRow(contactRow, ContactEmailType.Email);

            if (!hasEmail)
            {
                if (emailRow == null)
                    return true;

                emailRow.SetField(ContactEmailEntity.Email, string.Empty);
                emailRow.SetField(ContactEmailEntity.DisplayAs, string.Empty);
                emailRow.EndEdit();
                return true;
            }

            if (emailRow == null)
            {
                // A new row stays detached while its fields are set; the RowState check below adds
                // it to the table only then, so existing rows are not added twice.
                emailRow = _emailTable.NewRow();
                emailRow[ContactEmailEntity.ContactKey] = contactRow["contact_KEY"];
                emailRow[ContactEmailEntity.ContactEmailTypeKey] = ContactEmailType.Email;
            }

            SetField(emailRow, ContactEmailEntity.Email, clientSection, PracticeClient.Email, ContactEmailEntity.Email.Precision);
            emailRow.SetField(ContactEmailEntity.DisplayAs, TableModules.ContactEmail.AutoFillDisplayName(emailRow, Formatter.CurrentUICulture, Formatter.CurrentCulture)
                        ?? emailRow.Field<string>(ContactEmailEntity.Email));

            if (emailRow.RowState == DataRowState.Detached)
                _emailTable.Rows.Add(emailRow);
            emailRow.EndEdit();
            return true;
        }

        /// <summary>
        /// Returns at most length leading characters: Left("abcdef", 3) gives "abc". A length at or
        /// above the string's length returns the whole string, which is how the int.MaxValue
        /// overload of SetField keeps values intact.
        /// </summary>
        static string Left (string str, int length)
		{ 
			if (str.Length == 0) return string.Empty;
			return str.Substring (0, Math.Min (str.Length, length));
		}

        /// <summary>
        /// For new clients, name_1 is first name then last name, and description is last name,
        /// comma, first name. For example, FirstName "Ann" and Name "Lee" give "Ann Lee" and "Lee,
        /// Ann". Each is written only when non-empty and is cut to its column's MaxLength.
        /// </summary>
        private void ApplyChangesToClientEntityIndividual([NotNull] SectionData clientSection, [CanBeNull] SectionData spouseSection, [NotNull] DataRow  clientRow)
        {
            if (_newClient)
            {
                StringBuilder name1 = new StringBuilder();
                StringBuilder desc = new StringBuilder();
                name1.Append(clientSection[PracticeClient.FirstName]);
                desc.Append(clientSection[PracticeClient.Name]);
                // Separators are added only when both names are present and non-empty, so a single
                // name yields no stray space or comma.
                if (clientSection.HasData(PracticeClient.Name) && clientSection[PracticeClient.Name].Length > 0 &&
                    clientSection.HasData(PracticeClient.FirstName) && clientSection[PracticeClient.FirstName].Length > 0)
                {
                    name1.Append(" ");
                    desc.Append(", ");
                }
                name1.Append(clientSection.HasData(PracticeClient.Name) ? clientSection[PracticeClient.Name] : string.Empty);
                desc.Append(clientSection.HasData(PracticeClient.FirstName) ? clientSection[PracticeClient.FirstName] : string.Empty);
                
                if (name1.Length > 0)
                    clientRow["name_1"] = Left(name1.ToString(), TableModules.Client.Name1ColumnDescriptor.MaxLength);
                if (desc.Length > 0)
                    clientRow["description"] = Left(desc.ToString(), TableModules.Client.DescriptionColumnDescriptor.MaxLength);
            }

            // These columns are overwritten on every sync, new client or not, but only for fields
            // the section has data for.
            SetField(clientRow, "federal_tin", clientSection, PracticeClient.Tin, TableModules.Client.FederalTinColumnDescriptor.MaxLength);
            SetField(clientRow, "name_2", clientSection, PracticeClient.DoingBusinessAs, TableModules.Client.Name2ColumnDescriptor.MaxLength);
            SetField(clientRow, "individual_first_name", clientSection, PracticeClient.FirstName, TableModules.Client.IndividualFirstNameColumnDescriptor.MaxLength);
            SetField(clientRow, "individual_last_name", clientSection, PracticeClient.Name, TableModules.Client.IndividualLastNameColumnDescriptor.MaxLength);
            // Unlike the string fields, the date goes in without a HasData check, so whatever
            // GetDate returns replaces the stored value.
            clientRow.SetField("individual_date_of_birth", clientSection.GetDate(PracticeClient.DateOfBirth));

            // Spouse columns are touched only when a spouse section exists; otherwise the stored
            // spouse data stays as it is.
            if (spouseSection != null)
            {
                SetField(clientRow, "spouse_first_name", spouseSection, PracticeSpouse.FirstName, TableModules.Client.SpouseFirstNameColumnDescriptor.MaxLength);
                SetField(clientRow, "spouse_last_name", spouseSection, PracticeSpouse.Name, TableModules.Client.SpouseLastNameColumnDescriptor.MaxLength);
                clientRow.SetField("spouse_date_of_birth", spouseSection.GetDate(PracticeSpouse.DateOfBirth));
            }
        }

        /// <summary>
        /// For non-individual TINs, name_1 comes straight from Name, and description is set from
        /// the same field only for new clients.
        /// </summary>
        private void ApplyChangesToClientEntityCorporation([NotNull] SectionData clientSection, [NotNull] DataRow clientRow)
        {
            SetField(clientRow, "federal_tin", clientSection, PracticeClient.Tin, TableModules.Client.FederalTinColumnDescriptor.MaxLength);
            SetField(clientRow, "name_1", clientSection, PracticeClient.Name, TableModules.Client.Name1ColumnDescriptor.MaxLength);
            SetField(clientRow, "name_2", clientSection, PracticeClient.DoingBusinessAs, TableModules.Client.Name2ColumnDescriptor.MaxLength);
            if (_newClient)
            {
                SetField(clientRow, "description", clientSection, PracticeClient.Name, TableModules.Client.DescriptionColumnDescriptor.MaxLength);
            }
        }

        /// <summary>
        /// Replaces the comments column of the single row matching clientKey. It logs and returns
        /// false when zero or several rows match.
        /// </summary>
        public bool UpdateClientNotes(int clientKey, [CanBeNull] string clientNotesText)
        {
            var filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "client_KEY", clientKey);
            DataRow[] clients = _clientTable.Select(filter);

            if (clients.Length != 1)
            {
                Logger.Warning("ApplyChangesToClientEntity: Expected exactly contact row.");
                return false;
            }

            DataRow clientRow = clients[0];

            clientRow["comments"] = clientNotesText;

            clientRow.EndEdit();

            return true;
        }

        /// <summary>
        /// Chooses the individual or corporation mapping from the kind of TIN in the imported
        /// section, not from the stored client row.
        /// </summary>
        private bool ApplyChangesToClientEntity(int clientKey, [NotNull] SectionData clientSection, [CanBeNull] SectionData spouseSection)
        {
            var filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "client_KEY", clientKey);
            DataRow[] clients = _clientTable.Select(filter);

            if (clients.Length != 1)
            {
                Logger.Warning("ApplyChangesToClientEntity: Expected exactly contact row.");
                return false;
            }

            DataRow clientRow = clients[0];

            var isIndividual = ClientSetupFacade.IsIndividualFederalId(clientSection.getTIN());
            if (isIndividual)
            {
                ApplyChangesToClientEntityIndividual(clientSection, spouseSection, clientRow);
            }
            else
            {
                ApplyChangesToClientEntityCorporation(clientSection, clientRow);
            }

            clientRow.EndEdit();

            return true;
        }

        /// <summary>
        /// Overload without a length limit: passing int.MaxValue makes Left keep the whole value.
        /// </summary>
        private static void SetField([NotNull] DataRow row, [NotNull]string columnName, [NotNull] SectionData section, [NotNull] Common.Datasharing.CisTool.Field field)
        {
            SetField(row, columnName, section, field, int.MaxValue);
        }

        /// <summary>
        /// Writes only when the section has data for the field, so an absent field leaves the
        /// column untouched while a present empty value clears it.
        /// </summary>
        private static void SetField([NotNull] DataRow row, [NotNull] string columnName, [NotNull] SectionData section, [NotNull] Common.Datasharing.CisTool.Field field, int maxLength)
        {
            if (section.HasData(field))
            {
                row[columnName] = Left(section[field], maxLength);
            }
        }

        /// <summary>
        /// Updates the contact's primary address and creates one when none exists. The new row's
        /// type key is copied from the contact's primary__contact_address_type_KEY, which the
        /// preceding contact step has already set for new clients.
        /// </summary>
        private bool ApplyChangesToContactAddressEntity(DataRow contactRow, [NotNull] SectionData clientSection)
        {
            DataRow addressRow = TableModules.Contact.PrimaryAddressRow(contactRow);
            if (addressRow == null)
            {
                addressRow = _addressTable.NewRow();
                addressRow[ContactAddressEntity.ContactKey] = contactRow["contact_KEY"];
                addressRow[ContactAddressEntity.ContactAddressTypeKey] = contactRow["primary__contact_address_type_KEY"];
            }

            SetField(addressRow, ContactAddressEntity.City, clientSection, PracticeClient.City);

            // MCS-49, empty state string is returning '.'.
            if (clientSection.HasData(PracticeClient.State))
            {
                // Only the exact value "." is replaced; any other state value is written unchanged
                // and without length truncation.
                string state = clientSection[PracticeClient.State];
	            addressRow[ContactAddressEntity.StateAbbreviation] = state == @"." ? string.Empty : state;
            }

            // These use the unlimited SetField overload, so no address value is shortened here.
            SetField(addressRow, ContactAddressEntity.Address1, clientSection, PracticeClient.StreetAddressLine1);
            SetField(addressRow, ContactAddressEntity.Address2, clientSection, PracticeClient.StreetAddressLine2);
            SetField(addressRow, ContactAddressEntity.PostalCode, clientSection, PracticeClient.ZipCode);
            SetField(addressRow, ContactAddressEntity.Country, clientSection, PracticeClient.ForeignCountry);

            // Only a newly created row is still detached; adding it after its fields are set puts
            // a filled row into the table.
            if (addressRow.RowState == DataRowState.Detached)
                _addressTable.Rows.Add(addressRow);

            addressRow.EndEdit();
            return true;
        }

        /// <summary>
        /// For new clients only, sets the address position and the phone and address type keys
        /// according to the TIN kind. It then copies file_as from the description of the first row
        /// related through FK_Client__Contact. Existing clients get only EndEdit.
        /// </summary>
        private bool ApplyChangesToContactEntity(DataRow contactRow, [NotNull] SectionData clientSection)
        {
            if (_newClient)
            {
                if (ClientSetupFacade.IsIndividualFederalId(clientSection.getTIN()))
                {
                    contactRow["address_position"] = (2).ToString(CultureInfo.InvariantCulture);
                    contactRow["primary__contact_phone_type_KEY"] = 4;
                    contactRow["primary__contact_address_type_KEY"] = 2;
                    contactRow["mailing__contact_address_type_KEY"] = 2;
                }
                else
                {
                    contactRow["address_position"] = (1).ToString(CultureInfo.InvariantCulture);
                    contactRow["primary__contact_phone_type_KEY"] = 1;
                    contactRow["primary__contact_address_type_KEY"] = 1;
                    contactRow["mailing__contact_address_type_KEY"] = 1;
                }

                // The related client row must already carry its description, which
                // ApplyChangesToClient writes in the step before this one.
                var client = contactRow.GetChildRows("FK_Client__Contact").FirstOrDefault();
                contactRow["file_as"] = client["description"];
            }

            contactRow.EndEdit();

            return true;
        }

        /// <summary>
        /// Builds one mapping per phone type as type, number and extension. A null extension leaves
        /// the extension column untouched, while an empty string clears it. Each type appears once
        /// in the list, so no phone row is written twice.
        /// </summary>
        private bool ApplyChangesToContactPhoneEntity([NotNull] DataRow contactRow, [NotNull] SectionData clientSection)
        {
            var mappings = new List<Tuple<ContactPhoneType, string, string>>();

            mappings.Add(
                Tuple.Create(
                    ContactPhoneType.Pager, 
                    clientSection.HasData(PracticeClient.TelephonePager) ? clientSection[PracticeClient.TelephonePager] : string.Empty, 
                    default(string)));
            mappings.Add(
                Tuple.Create(
                    ContactPhoneType.Other, 
                    clientSection.HasData(PracticeClient.TelephoneOther) ? clientSection[PracticeClient.TelephoneOther] : string.Empty, 
                    clientSection.HasData(PracticeClient.ExtensionOther) ? clientSection[PracticeClient.ExtensionOther] : string.Empty));
            mappings.Add(
                Tuple.Create(
                    ContactPhoneType.Mobile, 
                    clientSection.HasData(PracticeClient.TelephoneMobile) ? clientSection[PracticeClient.TelephoneMobile] : string.Empty, 
                    default(string)));
            mappings.Add(
                Tuple.Create(
                    ContactPhoneType.Fax, 
                    clientSection.HasData(PracticeClient.TelephoneFax) ? clientSection[PracticeClient.TelephoneFax] : string.Empty, 
                    default(string)));
            mappings.Add(
                Tuple.Create(
                    ContactPhoneType.Car, 
                    clientSection.HasData(PracticeClient.TelephoneCar) ? clientSection[PracticeClient.TelephoneCar] : string.Empty, 
                    default(string)));

            // For individual TINs, the daytime number fills Business and the main number fills
            // Home. Otherwise the home number fills Home with no extension and the main number
            // fills Business.
            if (ClientSetupFacade.IsIndividualFederalId(clientSection.getTIN()))
            {
                mappings.Add(
                    Tuple.Create(
                        ContactPhoneType.Business, 
                        clientSection.HasData(PracticeClient.TelephoneDaytime) ? clientSection[PracticeClient.TelephoneDaytime] : string.Empty,
                        clientSection.HasData(PracticeClient.ExtensionDaytime) ? clientSection[PracticeClient.ExtensionDaytime] : string.Empty));
                mappings.Add(
                    Tuple.Create(
                        ContactPhoneType.Home, 
                        clientSection.HasData(PracticeClient.TelephoneNumber) ? clientSection[PracticeClient.TelephoneNumber] : string.Empty,
                        clientSection.HasData(PracticeClient.Extension) ? clientSection[PracticeClient.Extension] : string.Empty));
            }
            else
            {
                mappings.Add(
                    Tuple.Create(
                        ContactPhoneType.Home, 
                        clientSection.HasData(PracticeClient.TelephoneHome) ? clientSection[PracticeClient.TelephoneHome] : string.Empty, default(string)));
                mappings.Add(
                    Tuple.Create(
                        ContactPhoneType.Business,
                        clientSection.HasData(PracticeClient.TelephoneNumber) ? clientSection[PracticeClient.TelephoneNumber] : string.Empty,
                        clientSection.HasData(PracticeClient.Extension) ? clientSection[PracticeClient.Extension] : string.Empty));
            }
            
            ApplyChangesToContactPhoneRow(contactRow, mappings);

            return true;
        }

        /// <summary>
        /// A phone row is created only when the number or extension is non-empty. An existing row
        /// is rewritten every time, so a blank incoming number is passed to GetFormattedNumber and
        /// replaces the stored one.
        /// </summary>
        private void ApplyChangesToContactPhoneRow(DataRow contactRow, IEnumerable<Tuple<ContactPhoneType, string, string>> mappings)
        {
            foreach (var mapping in mappings)
            {
                var phoneRow = TableModules.Contact.GetPhoneRow(contactRow, mapping.Item1);

                if (phoneRow == null)
                {
                    if (!string.IsNullOrEmpty(mapping.Item2) || !string.IsNullOrEmpty(mapping.Item3))
                    {
                        phoneRow = _phoneTable.NewRow();
                        phoneRow[ContactPhoneEntity.ContactKey] = contactRow["contact_KEY"];
                        phoneRow[ContactPhoneEntity.ContactPhoneTypeKey] = mapping.Item1;
                    }
                }

                if (phoneRow != null)
                {
                    // The number is reformatted before it is stored; a non-null extension is
                    // stored as given.
                    phoneRow[ContactPhoneEntity.Phone] = TableModules.ContactPhone.GetFormattedNumber(mapping.Item2);
                    if (mapping.Item3 != null) 
                    {
                        phoneRow[ContactPhoneEntity.Extension] = mapping.Item3;
                    }

                    if (phoneRow.RowState == DataRowState.Detached)
                        _phoneTable.Rows.Add(phoneRow);

                    phoneRow.EndEdit();
                }
            }
        }
    }
}
