/*
 * Three tests cover contact synchronization on top of MemoryDataService. The first seeds a sync
 * profile and folder for staff 12 in the in-memory tables and loads the setup through the data
 * service. It checks each setting, including hex strings built from byte arrays, then sets a
 * license and checks that the license check refuses with its message. The second builds a contact
 * over a typed dataset and checks that setting its phone touches only its own phone row. The third
 * calls the private CalculateChangedContacts by reflection on a change set that holds only a phone
 * row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using TelveTro.Common.License;
using TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.License;
using Xunit;
using Strings = TelveTro.Practice.Resources.Strings;

namespace Program.Tests.P059
{
    /// <summary>
    /// xUnit does not run tests of one collection in parallel, so tests that replace the
    /// process-wide data service do not overlap.
    /// </summary>
    [Collection("059 data service")]
    public class OutlookSyncTests
    {
        [Fact]
        public void AStaffMembersSyncSetupIsReadBackAndRefusedWithoutClientManagement()
        {
            var memory = MemoryDataService.Install();
            var profiles = memory.Tables;
            // FillSchema adds both tables to memory.Tables, so the data service's Get and
            // QueryTable can return them.
            OutlookContactSynchronizationProfileEntity.Instance.FillSchema(profiles, false);
            OutlookContactSynchronizationFolderEntity.Instance.FillSchema(profiles, false);
            // Profile key 4 links this row to the folder row below, and staff key 12 is the key
            // that Load is called with.
            ClientSetupTests.Row(profiles.Tables["Outlook_Contact_Synchronization_Profile"],
                (OutlookContactSynchronizationProfileEntity.OutlookContactSynchronizationProfileKey, 4),
                (OutlookContactSynchronizationProfileEntity.StaffKey, 12),
                (OutlookContactSynchronizationProfileEntity.EnableAutomaticImport, true),
                (OutlookContactSynchronizationProfileEntity.ImportAsContactTypeKey, (int)ContactType.Organization));
            ClientSetupTests.Row(profiles.Tables["Outlook_Contact_Synchronization_Folder"],
                (OutlookContactSynchronizationFolderEntity.OutlookContactSynchronizationFolderKey, 5),
                (OutlookContactSynchronizationFolderEntity.OutlookContactSynchronizationProfileKey, 4),
                (OutlookContactSynchronizationFolderEntity.FilterKey, 33),
                (OutlookContactSynchronizationFolderEntity.OutlookStoreKey, 2),
                (OutlookContactSynchronizationFolderEntity.EntryId, new byte[] { 0x12, 0xAB }),
                (OutlookContactSynchronizationFolderEntity.Enabled, true),
                (OutlookContactSynchronizationFolderEntity.ConfirmChanges, false));
            memory.Scalar = new byte[] { 0x0F, 0x01 }; // the store id of store 2

            // The setup class is built through its non-public parameterless constructor, which the
            // true argument allows.
            var setup = (ContactSynchronizationSetupData)Activator.CreateInstance(typeof(ContactSynchronizationSetupData), true);
            setup.Load(12);

            Assert.True(setup.EnableAutomaticSync);
            Assert.True(setup.EnableSync);
            Assert.False(setup.ShowConfirmChangesDialog);
            Assert.Equal(ContactType.Organization, setup.SelectedImportAsContactType);
            Assert.Equal(33, setup.SelectedFilterKey);
            Assert.Equal(2, setup.SelectedFolderStoreKey);
            // The bytes 0x12, 0xAB are expected back as the uppercase hex "12AB"; the StoreId
            // comes the same way from Scalar as "0F01".
            Assert.Equal("12AB", setup.SelectedFolder.EntryId);
            Assert.Equal("0F01", setup.SelectedFolder.StoreId);

            // The license lists a single product entry.
            memory.License = new PracticeLicenseData(new[] { new ProductInformation(PracticeProductInformation.PracticeProductCode, "Practice", new sbyte[] { 1, 2, 3, 4, 5, 6, 7 }, true, null) });
            // The property is read while the test brand is registered; it yields a flag and a
            // message.
            var refused = Brand.With(() => ContactSynchronizationSetupData.LicenseRequirementsMet);
            Assert.False(refused.Item1);
            // Only the text before the first '{' is compared, because the resource is a format
            // string whose placeholders are filled when the message is built.
            Assert.StartsWith(Strings.ContactSynchronizationSetupData_LicenseRequirementsMet_OutlookSyncFailed.Split('{')[0], refused.Item2);
        }

        [Fact]
        public void SettingAContactsPhoneChangesOnlyThatContactsRow()
        {
            var memory = MemoryDataService.Install();
            var data = new ContactExportDataSet();
            // ClientSetupTests.Row sets the named columns on a new row and returns it; here it is
            // cast to the typed contact row.
            var mine = (ContactExportDataSet.ContactRow)ClientSetupTests.Row(data.Contact, ("contact_KEY", 1), ("name", "Mine"));
            ClientSetupTests.Row(data.Contact, ("contact_KEY", 2), ("name", "Other"));
            // The other contact's business phone is added first, so code that took the first
            // business phone of any contact would change "222" instead.
            var others = ClientSetupTests.Row(data.Contact_Phone, ("contact_KEY", 2), ("contact_phone_type_KEY", (int)ContactPhoneType.Business), ("phone", "222"));
            var mines = ClientSetupTests.Row(data.Contact_Phone, ("contact_KEY", 1), ("contact_phone_type_KEY", (int)ContactPhoneType.Business), ("phone", "111"));

            // The contact is built through its non-public constructor, given the service proxy,
            // null and the contact row.
            var contact = (PracticeContact)Activator.CreateInstance(typeof(PracticeContact), BindingFlags.Instance | BindingFlags.NonPublic, null,
                new object[] { memory.Service, null, mine }, null);
            contact.BusinessTelephoneNumber = string.Empty;

            Assert.Equal("222", others["phone"]);
            Assert.Equal(string.Empty, mines["phone"]);
        }

        [Fact]
        public void AnAddedPhoneRowCountsAsAChangeOfItsContact()
        {
            // The change set has only a Contact_Phone table, with one added row for contact 7 and
            // no Contact table.
            var changes = new DataSet();
            var phones = changes.Tables.Add("Contact_Phone");
            phones.Columns.Add("contact_KEY", typeof(int));
            phones.Rows.Add(7);

            var changed = (List<KeyValuePair<int, Guid>>)typeof(ContactSynchronizationMonitor)
                .GetMethod("CalculateChangedContacts", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { new[] { "Contact", "Contact_Phone" }, changes });

            // The added phone row must count as a change of contact 7 and be paired with
            // Guid.Empty.
            Assert.Equal(new[] { new KeyValuePair<int, Guid>(7, Guid.Empty) }, changed);
        }
    }
}
