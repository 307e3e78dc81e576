/*
 * Keeps the Outlook contact synchronization settings for one staff member as one profile row and
 * at most one folder row in a private DataSet. Load queries the profile by staff key, then the
 * folder by that profile's key, and copies the first row of each into the public properties.
 * Callers edit those properties and call Save, which creates any missing row with a newly
 * allocated key, writes the properties back, resolves the selected folder's store and submits the
 * DataSet through the data service. Save checks LicenseRequirementsMet first unless told to skip
 * it, and raises the static Saved event on success.
 */
namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Glossary;
    using TelveTro.Common.Office.Outlook;
    using TelveTro.Common.Schema;
    using TelveTro.Common.Services;
    using TelveTro.Common.TypedDataSets;
    using TelveTro.Practice.Presentation.Setup.OutlookIntegration.EmailSharing;
    using TelveTro.Practice.Resources;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;
    using TelveTro.PracticeSchema.License;

    using JetBrains.Annotations;

    /// <summary>
    /// Instances can only be created inside this assembly. If Save runs without a Load, or after a
    /// Load that found nothing, it inserts a new profile and a new folder instead of updating
    /// existing ones.
    /// </summary>
    public class ContactSynchronizationSetupData
    {
        /// <summary>
        /// Holds both the profile and folder tables. Load clears and refills it, and Save hands the
        /// whole set to the data service.
        /// </summary>
        [NotNull]
        private readonly DataSet _dataSet = InvariantCulture.NewDataSet();
        /// <summary>
        /// Save uses this to turn the selected folder's store id into a store record with a numeric
        /// key; a null result makes Save fail.
        /// </summary>
        [NotNull]
        private readonly OutlookStore _outlookStoreCache = new OutlookStore();
        /// <summary>
        /// The first profile row found for the staff key, or a row Save created. Null means no
        /// profile exists yet, so Save will create one.
        /// </summary>
        [CanBeNull]
        private DataRow _profileRow;
        /// <summary>
        /// The first folder row found for the loaded profile, or a row Save created. It can only be
        /// non-null when a profile row exists, because the folder query needs the profile key.
        /// </summary>
        [CanBeNull]
        private DataRow _folderRow;

        internal ContactSynchronizationSetupData()
        {
            // The choices offered for importing contacts, each pairing display text built from
            // glossary terms with a ContactType. Person is listed first, matching the default Load
            // uses when no profile exists.
            this.ImportAsContactTypes = new[]
                                            {
                                                new KeyValuePair<string, ContactType>(
                                                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Plural,
                                                    ContactType.Person),
                                                new KeyValuePair<string, ContactType>(
                                                    StringFormatter.Format(
                                                        Strings.ContactSynchronizationSetupData_ContactTypeStandalone,
                                                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Organization).Plural),
                                                    ContactType.Organization)
                                            };

            this._dataSet = InvariantCulture.NewDataSet();
            // Only the table schemas are filled here; rows come later from Load.
            OutlookContactSynchronizationProfileEntity.Instance.FillSchema(this._dataSet, false);
            OutlookContactSynchronizationFolderEntity.Instance.FillSchema(this._dataSet, false);

            // Removing autoincrement constraints so that adding tables one into another does not override their PKs
            foreach (DataTable table in this._dataSet.Tables)
            {
                foreach (DataColumn column in table.Columns)
                {
                    // With auto-increment off, key columns keep the values Load merges in and the
                    // values Save allocates from the data service.
                    column.AutoIncrement = false;
                }
            }
        }

        /// <summary>
        /// Resets all state and reloads it for one staff key. When no rows are found, the
        /// properties fall back to these defaults: automatic sync off, sync off, Person, no filter,
        /// staff key -1, store key -1 and change confirmation on.
        /// </summary>
        public void Load(int staffKey)
        {
            // Clearing the set and the cached rows keeps a second Load for another staff key from
            // carrying over rows from the first one.
            this._dataSet.Clear();
            this._profileRow = null;
            this._folderRow = null;

            Expression restrict = new TableReference("Outlook_Contact_Synchronization_Profile").Restrict(
                new FieldReference(OutlookContactSynchronizationProfileEntity.StaffKey) == staffKey);

            this._dataSet.Merge(
                ServiceManager.CurrentDataService.QueryTable(
                    "Outlook_Contact_Synchronization_Profile",
                    restrict));

            if (this._dataSet.Tables["Outlook_Contact_Synchronization_Profile"].Rows.Count > 0)
            {
                this._profileRow = this._dataSet.Tables["Outlook_Contact_Synchronization_Profile"]
                    .Rows[0];
            }

            // The folder query needs the profile key, so without a profile no folder is loaded.
            if (this._profileRow != null)
            {
                int profileKey =
                    (int)this._profileRow[OutlookContactSynchronizationProfileEntity.OutlookContactSynchronizationProfileKey];

                restrict = new TableReference("Outlook_Contact_Synchronization_Folder").Restrict(
                    new FieldReference(OutlookContactSynchronizationFolderEntity
                        .OutlookContactSynchronizationProfileKey) == profileKey);

                this._dataSet.Merge(
                    ServiceManager.CurrentDataService.QueryTable(
                        "Outlook_Contact_Synchronization_Folder",
                        restrict));

                if (this._dataSet.Tables["Outlook_Contact_Synchronization_Folder"].Rows.Count > 0)
                {
                    this._folderRow = this._dataSet.Tables["Outlook_Contact_Synchronization_Folder"]
                        .Rows[0];

                    // SelectedFolder is only assigned here, so when no folder row exists it keeps
                    // whatever value it had before this Load.
                    this.SelectedFolder = this.GetOutlookFolder();
                }
            }

            this.EnableAutomaticSync = this._profileRow != null &&
                                       (bool)this._profileRow[
                                           OutlookContactSynchronizationProfileEntity.EnableAutomaticImport];

            this.EnableSync = this._folderRow != null && (bool)this._folderRow[OutlookContactSynchronizationFolderEntity.Enabled];

            this.SelectedImportAsContactType = this._profileRow == null
                                                   ? ContactType.Person
                                                   : (ContactType)this._profileRow[OutlookContactSynchronizationProfileEntity.ImportAsContactTypeKey];

            // A DBNull filter column becomes null, which means no filter.
            this.SelectedFilterKey = this._folderRow != null &&
                                     this._folderRow[OutlookContactSynchronizationFolderEntity.FilterKey] != DBNull.Value
                                         ? (int?)this._folderRow[OutlookContactSynchronizationFolderEntity.FilterKey]
                                         : null;

            // -1 marks that no profile was loaded. For example, a profile row with staff_KEY 42
            // gives 42.
            this.SelectedStaffKey = this._profileRow == null
                                        ? -1
                                        : (int)this._profileRow[OutlookContactSynchronizationProfileEntity.StaffKey];

            this.SelectedFolderStoreKey = this._folderRow == null
                                              ? -1
                                              : (int)this._folderRow[
                                                  OutlookContactSynchronizationFolderEntity.OutlookStoreKey];

            // With no folder row, the confirmation dialog defaults to shown.
            this.ShowConfirmChangesDialog =
                this._folderRow == null || (bool)this._folderRow[OutlookContactSynchronizationFolderEntity.ConfirmChanges];
        }

        /// <summary>
        /// Runs the checks in a fixed order and returns (false, message) for the first one that
        /// fails, or (true, empty string) when all pass. Each read queries the licence and
        /// privileges again, and a trial licence also runs a contact query.
        /// </summary>
        [NotNull]
        public static Tuple<Boolean, String> LicenseRequirementsMet
        {
            get
            {
                PracticeLicenseData practiceLicenseData = ServiceManager.CurrentDataService.License;

                if (!practiceLicenseData.IsClientManagementEnabled)
                {
                    return Tuple.Create(
                        false,
                        StringFormatter.Format(
                            Strings.ContactSynchronizationSetupData_LicenseRequirementsMet_OutlookSyncFailed,
                            Environment.NewLine,
                            BrandManager.GetString("PRCM", Formatter.CurrentUICulture),
                            BrandManager.GetString("CustomerServicePhone", Formatter.CurrentUICulture),
                            BrandManager.GetProductName(Formatter.CurrentUICulture)));
                }

                if (practiceLicenseData.IsClientManagementExpired)
                {
                    return Tuple.Create(
                        false,
                        StringFormatter.Format(
                            Strings.ContactSynchronizationSetupData_LicenseRequirementsMet_OutllokSyncFailed_ClientManagementExpired,
                            Environment.NewLine,
                            BrandManager.GetString("PRCM", Formatter.CurrentUICulture),
                            BrandManager.GetString("CS_Connect", Formatter.CurrentUICulture),
                            BrandManager.GetString("CustomerServicePhone", Formatter.CurrentUICulture)));
                }

                // The user needs the client-management privilege even when the licence allows the
                // feature.
                if (!ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_ManClients))
                {
                    return Tuple.Create(
                        false,
                        StringFormatter.Format(
                            Strings.ContactSynchronizationSetupData_LicenseRequirementsMet_MSOutlookSyncFailed,
                            Environment.NewLine, BrandManager.GetString("PRCM", Formatter.CurrentUICulture)));
                }

                // Fails when security rules allow exporting none of the contact types.
                if (!ContactSynchronizationSecurityManager.CanExportAtLeastOneContactType())
                {
                    return Tuple.Create(
                        false,
                        StringFormatter.Format(
                            Strings.ContactSynchronizationSetupData_LicenseRequirementsMet_MSOutlookSyncUnavailable,
                            Environment.NewLine, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Organization).Plural));
                }

                // A trial licence fails only when there are more than 100 contacts counted with no
                // filter. For example, 100 contacts passes and 101 fails.
                if (practiceLicenseData.IsClientManagementTrial)
                {
                    var contactKeys = new List<int>();
                    GetContactKeys(contactKeys, null);

                    if (contactKeys.Count > 100)
                    {
                        String messageTemplate =
                            Strings.ContactSynchronizationSetupData_LicenseRequirements_MessageTemplate;

                        GlossaryTerms glossary = GlossaryTerms.Instance;

                        // The formatted message is passed through the glossary's Translate before
                        // it is returned.
                        string loggingMessage = glossary.Translate(
                            StringFormatter.Format(
                                messageTemplate,
                                BrandManager.GetString("PRCM", Formatter.CurrentUICulture),
                                glossary.GetGlossaryTerm(CustomTerm.Client).Plural,
                                Formatter.FormatInteger(100, Formatter.CurrentCulture, true),
                                glossary.GetGlossaryTerm(CustomTerm.Organization).Plural,
                                glossary.GetGlossaryTerm(CustomTerm.Client).Singular,
                                BrandManager.GetString("SalesRepPhone", Formatter.CurrentUICulture)));

                        return Tuple.Create(false, loggingMessage);
                    }
                }

                return Tuple.Create(true, String.Empty);
            }
        }

        /// <summary>
        /// Writes the edited properties back to the rows and submits them. Returns (true, empty
        /// string) on success, or (false, message) when the licence check fails, the store cannot
        /// be resolved or the update leaves errors.
        /// </summary>
        [NotNull]
        public Tuple<bool, String> Save(bool ignoreLicensing)
        {
            // Passing true skips the licence check entirely.
            if (!ignoreLicensing)
            {
                Tuple<Boolean, String> requirementsMet = LicenseRequirementsMet;
                if (!requirementsMet.Item1)
                {
                    return requirementsMet;
                }
            }

            var profileAdded = false;
            var folderAdded = false;

            IDataService dataService = ServiceManager.CurrentDataService;

            // New rows are created detached and only added to their tables after the store lookup
            // succeeds, so an early return leaves the tables without them.
            if (this._profileRow == null)
            {
                this._profileRow = this._dataSet.Tables["Outlook_Contact_Synchronization_Profile"]
                    .NewRow();
                profileAdded = true;

                this._profileRow[OutlookContactSynchronizationProfileEntity.OutlookContactSynchronizationProfileKey] =
                    dataService.AllocateUniqueIdentifier(
                        OutlookContactSynchronizationProfileEntity.Instance);
            }

            if (this._folderRow == null)
            {
                this._folderRow = this._dataSet.Tables["Outlook_Contact_Synchronization_Folder"]
                    .NewRow();
                folderAdded = true;

                this._folderRow[OutlookContactSynchronizationFolderEntity
                                    .OutlookContactSynchronizationFolderKey] =
                    dataService.AllocateUniqueIdentifier(
                        OutlookContactSynchronizationFolderEntity.Instance);

                // A new folder row always points at the profile, whether that profile was loaded
                // or created just above.
                this._folderRow[OutlookContactSynchronizationFolderEntity.OutlookContactSynchronizationProfileKey] =
                    this._profileRow[OutlookContactSynchronizationProfileEntity.OutlookContactSynchronizationProfileKey];
            }

            // A null filter key is stored as DBNull.
            this._folderRow[OutlookContactSynchronizationFolderEntity.FilterKey] =
                this.SelectedFilterKey == null ? DBNull.Value : this.SelectedFilterKey.Value;

            this._profileRow[OutlookContactSynchronizationProfileEntity.StaffKey] = this.SelectedStaffKey;
            this._profileRow[OutlookContactSynchronizationProfileEntity.EnableAutomaticImport] =
                this.EnableAutomaticSync;
            this._profileRow[OutlookContactSynchronizationProfileEntity.ImportAsContactTypeKey] =
                this.SelectedImportAsContactType;

            this._folderRow[OutlookContactSynchronizationFolderEntity.FilterKey] = this.SelectedFilterKey.HasValue
                                                                                       ? this.SelectedFilterKey.Value
                                                                                       : DBNull.Value;

            // SelectedFolder must be set before Save is called, because its StoreId is read here
            // without a null check.
            EmailIndexDataSet.Outlook_StoreRow outlookStoreRecord =
                this._outlookStoreCache.GetOrAddOutlookStoreRecord(this.SelectedFolder.StoreId);

            // Rows created during this call are dropped, so the next Save allocates fresh keys.
            // Rows that were loaded earlier keep the values already written above.
            if (outlookStoreRecord == null)
            {
                if (profileAdded)
                {
                    this._profileRow = null;
                }

                if (folderAdded)
                {
                    this._folderRow = null;
                }

                return Tuple.Create(false, Strings.ContactSynchronizationSetupData_CouldnotSaveSelectedOutlookFolder);
            }

            this._folderRow[OutlookContactSynchronizationFolderEntity.OutlookStoreKey] =
                outlookStoreRecord.outlook_store_KEY;

            // The folder entry id string is stored as bytes; GetOutlookFolder and
            // OutlookFolderSpecified convert it back.
            this._folderRow[OutlookContactSynchronizationFolderEntity.EntryId] =
                OutlookUtilities.ToBytes(this.SelectedFolder.EntryId);
            this._folderRow[OutlookContactSynchronizationFolderEntity.ConfirmChanges] = this.ShowConfirmChangesDialog;
            this._folderRow[OutlookContactSynchronizationFolderEntity.Enabled] = this.EnableSync;

            if (profileAdded)
            {
                // Removes the audit columns from the whole profile table, not just this row,
                // before the row is added.
                RemoveStandardColumns(this._profileRow);

                this._dataSet.Tables["Outlook_Contact_Synchronization_Profile"].Rows.Add(
                    this._profileRow);
            }

            if (folderAdded)
            {
                RemoveStandardColumns(this._folderRow);
                // The checksum column is set to 1, but only on newly created folder rows.
                this._folderRow[OutlookContactSynchronizationFolderEntity.EntryIdChecksum] = 1;

                this._dataSet.Tables["Outlook_Contact_Synchronization_Folder"].Rows.Add(
                    this._folderRow);
            }

            // Relates the two tables on the profile key column before they are submitted together.
            DataSetTools.AddRelation(this._dataSet, 
                "Outlook_Contact_Synchronization_Profile",
                OutlookContactSynchronizationProfileEntity.OutlookContactSynchronizationProfileKey,
                "Outlook_Contact_Synchronization_Folder",
                OutlookContactSynchronizationFolderEntity.OutlookContactSynchronizationProfileKey);

            // Failures are not thrown here. They show up as errors on the DataSet, which are
            // checked next.
            dataService.Update(this._dataSet);

            // Uses the first recorded error text if there is one, otherwise a generic save error
            // message.
            if (this._dataSet.HasErrors)
            {
                return Tuple.Create(false,
                                    this._dataSet.GetFirstError() ??
                                    Strings.ContactSynchronizationSetupData_Save_Error);
            }

            // Subscribers are notified only after an update with no errors.
            OnSaved();

            return Tuple.Create(true, String.Empty);
        }

        /// <summary>
        /// Deletes the named columns from the row's table, so every row in that table loses them.
        /// Names that are already gone are skipped, so calling it again does nothing.
        /// </summary>
        private static void RemoveStandardColumns(DataRow dataRow)
        {
            var columnsToExclude = new[] { "update__staff_KEY", "update_date", "create_date", "update_date_utc", "create_date_utc" };

            Array.ForEach(
                columnsToExclude,
                columnName =>
                {
                    if (dataRow.Table.Columns.Contains(columnName))
                    {
                        dataRow.Table.Columns.Remove(columnName);
                    }
                });
        }

        /// <summary>
        /// Needs a loaded folder row. Returns null when the stored entry id is empty or when the
        /// data service finds no store id for the stored store key.
        /// </summary>
        [CanBeNull]
        private OutlookFolderReference GetOutlookFolder()
        {
            string folderEntryId = OutlookUtilities.ToString(
                (byte[])this._folderRow[OutlookContactSynchronizationFolderEntity.EntryId]);

            if (string.IsNullOrEmpty(folderEntryId))
            {
                return null;
            }

            var outlookStoreKey = (int)this._folderRow[OutlookContactSynchronizationFolderEntity.OutlookStoreKey];

            string outlookStoreId = OutlookUtilities.GetOutlookStoreId(
                ServiceManager.CurrentDataService,
                outlookStoreKey);

            return string.IsNullOrEmpty(outlookStoreId) ? null : new OutlookFolderReference(folderEntryId, outlookStoreId);
        }

        public bool EnableAutomaticSync { get; set; }

        public ContactType SelectedImportAsContactType { get; set; }

        public KeyValuePair<String, ContactType>[] ImportAsContactTypes { get; private set; }

        /// <summary>
        /// Null means no contact filter; Load and Save map it to and from DBNull.
        /// </summary>
        public int? SelectedFilterKey { get; set; }

        [CanBeNull]
        public OutlookFolderReference SelectedFolder { get; set; }

        /// <summary>
        /// Load sets this from the folder row, or to -1 when there is none. Save does not read it
        /// and takes the store from SelectedFolder instead.
        /// </summary>
        public int SelectedFolderStoreKey { get; set; }

        [CanBeNull]
        public IOutlookManager OutlookManager { get; set; }

        public int SelectedStaffKey { get; set; }

        /// <summary>
        /// Clears the list, then fills it with contact keys. Contacts linked to staff or client
        /// records that have a DateLeft are excluded. A null filterKey applies no further
        /// restriction; otherwise only contacts matched by that saved filter are kept.
        /// </summary>
        public static void GetContactKeys([NotNull] IList<int> contactKeys, int? filterKey)
        {
            contactKeys.Clear();

            Expression unlicensedContacts = Fields.ContactKey.NotIn(
                Entities.Staff
                    .Restrict(Expression.IsNotNull(Fields.DateLeft))
                    .DropAllBut(Fields.ContactKey)
                    .Union(Entities.Client.Restrict(Expression.IsNotNull(Fields.DateLeft)).DropAllBut(Fields.ContactKey)));

            Expression expression;

            if (filterKey == null)
            {
                expression = unlicensedContacts;
            }
            else
            {
                var filterConfigurationData = new FilterConfigurationDataSet();

                var filterProvider = new FilterProvider(ServiceManager.CurrentDataService);
                filterProvider.RefreshFilter(filterConfigurationData);

                // The filter definitions are refreshed first, so the lookup sees the data
                // service's current filters.
                FilterConfigurationDataSet.FilterRow filterRow =
                    filterConfigurationData.Filter.FindByFilterID(filterKey.Value);

                Expression filterExpression = ServiceManager.CurrentDataService.FilterToExpression(
                    filterRow);

                expression = Expression.And(
                    unlicensedContacts,
                    Fields.ContactKey.In(filterExpression));
            }

            var contactDataSet = InvariantCulture.NewDataSet();
            ContactEntity.Instance.FillSchema(contactDataSet, false);

            ICommonDataAdapter adapter =
                ServiceManager.CurrentDataService.CreateDataAdapter(contactDataSet, "Contact");

            // Only rows matching the combined expression are read into the contact table.
            adapter.Fill(contactDataSet, expression);

            foreach (DataRow dataRow in contactDataSet.Tables["Contact"].Rows)
            {
                contactKeys.Add((int)dataRow["contact_KEY"]);
            }
        }

        public bool ShowConfirmChangesDialog { get; set; }

        /// <summary>
        /// Reflects the stored folder row, not SelectedFolder. It is true only when a folder row
        /// exists, its entry id converts to a non-empty string and its store key is at least 0, so
        /// a store key of -1 gives false.
        /// </summary>
        public bool OutlookFolderSpecified
        {
            get
            {
                return
                    this._folderRow != null &&
                    !string.IsNullOrEmpty(
                        OutlookUtilities.ToString(
                            (byte[])this._folderRow[OutlookContactSynchronizationFolderEntity.EntryId])) &&
                    (int)this._folderRow[OutlookContactSynchronizationFolderEntity.OutlookStoreKey] > -1;
            }
        }

        public bool EnableSync { get; set; }

        /// <summary>
        /// Static, so it is raised for a save by any instance, and the sender is always null.
        /// </summary>
        public static event EventHandler Saved;

        private static void OnSaved()
        {
            // Copying the handler to a local first keeps a subscriber that unsubscribes between
            // the null check and the call from causing a null invocation.
            EventHandler handler = Saved;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }
    }
}
