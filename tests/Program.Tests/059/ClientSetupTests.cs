/*
 * Tests client setup screens and models against hand-built DataSets and the in-memory data
 * service, which each test that needs it installs itself. The Collection attribute keeps these
 * tests from running in parallel with other tests of the same named collection. Row and Field are
 * the shared helpers: Row adds a partial row to a table with a full schema, and Field reads
 * private fields. Controls are driven through private fields and methods by reflection, so single
 * behaviours can be tested without the whole screen. Several checks rely on DataRowState to tell
 * rows added by the code from rows loaded before AcceptChanges.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using Xunit;

namespace Program.Tests.P059
{
    [Collection("059 data service")]
    public class ClientSetupTests
    {
        /// <summary>
        /// Reads a private instance field declared on the object's runtime type.
        /// </summary>
        private static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        /// <summary>Adds a row with the given values, the other non-null columns taking their type's default.</summary>
        internal static DataRow Row(DataTable table, params (string Column, object Value)[] values)
        {
            var row = table.NewRow();
            // Required columns that do not auto-increment get an empty string, an empty byte
            // array, or the type's default value (0, false), so Rows.Add accepts the row.
            // Auto-increment columns are left to the table, and the given values are applied
            // afterwards, overriding these defaults.
            foreach (DataColumn c in table.Columns)
                if (!c.AllowDBNull && !c.AutoIncrement)
                    row[c] = c.DataType == typeof(string) ? (object)string.Empty : c.DataType == typeof(byte[]) ? new byte[0] : Activator.CreateInstance(c.DataType);
            foreach (var (column, value) in values)
                row[column] = value;
            table.Rows.Add(row);
            return row;
        }

        [Fact]
        public void AClientsLinksAreShownAddedAndKeptInItsDataSet()
        {
            MemoryDataService.Install();
            var data = new DataSet();
            // Adds the link group and link tables to the empty DataSet.
            LinksControlData.AddInteractionLinkMissingSchema(data);
            var groups = data.Tables[PracticeSchemaTables.LinkGroup];
            int clientTable = TableInfo.ForName("Client").TableInformationKey;
            // Each group belongs to one row of the Client table through table_information_KEY and
            // row_KEY.
            DataRow Group(int key, int client, string name, int sort) => Row(groups, ("link_group_KEY", key), ("table_information_KEY", clientTable),
                ("row_KEY", client), ("description", name), ("sort", sort));
            // Client 5 has groups sorted 1 and 0, and client 6 has one more, so the tree must show
            // only client 5's groups, in sort order: Audit, then Tax.
            Group(1, 5, "Tax", 1);
            var audit = Group(2, 5, "Audit", 0);
            Group(3, 6, "Other client", 0);
            Row(data.Tables[PracticeSchemaTables.Link], ("link_KEY", 10), ("link_group_KEY", 1), ("link_type_KEY", (int)LinkType.Uri),
                ("target", "http://example.com"), ("description", "Site"), ("sort", 0));
            // AcceptChanges marks the loaded rows Unchanged, so IsDirty starts false and later
            // rows are the only ones in the Added state.
            data.AcceptChanges();

            using (var form = new Form())
            {
                var links = new LinksControl { LinkedTableName = "Client" };
                form.Controls.Add(links);
                // Showing the form creates the control handles that the tree needs.
                form.Show();
                links.SetDataSource(data, 5);
                var tree = Field<TreeView>(links, "_treeView");
                Assert.Equal(new[] { "Audit", "Tax" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal("Site", tree.Nodes[1].Nodes[0].Text);
                Assert.False(links.IsDirty);

                // A second link of the same name in the group gets a number; the row joins the Link table.
                typeof(LinksControl).GetMethod("AddLink", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(links, new object[] { tree.Nodes[1].Tag, LinkType.Uri, "http://example.org", "Site" });
                // Filtering on the Added state picks only the row that AddLink created.
                var added = data.Tables[PracticeSchemaTables.Link].Select("link_group_KEY = 1", "", DataViewRowState.Added).Single();
                Assert.Equal("Site 2", added["description"]);
                Assert.Equal("http://example.org", added["target"]);
                Assert.True(links.IsDirty);

                // The new group is expected to belong to client 5, with sort 2, which places it
                // after that client's two existing groups.
                Field<ToolStripButton>(links, "_addGroupButton").PerformClick();
                var group = groups.Select("", "", DataViewRowState.Added).Single();
                Assert.Equal(5, group["row_KEY"]);
                Assert.Equal(clientTable, group["table_information_KEY"]);
                Assert.Equal(2, group["sort"]);
                Assert.Equal(3, tree.Nodes.Count);

                // After a save that failed, the links are shown again from the DataSet: a group the user deleted stays away.
                audit.Delete();
                links.RefreshData();
                // The deleted Audit row is skipped, while Tax and the new, unsaved group remain.
                Assert.Equal(new[] { "Tax", SetupStrings.LinksControl_NewGroupName }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));

                // A null DataSet is refused with ArgumentException.
                Assert.Throws<ArgumentException>(() => links.SetDataSource(null, 5));
            }
        }

        [Fact]
        public void EditingManyContactsFillsEachContactsOwnPhoneAddressAndEmailSlots()
        {
            var memory = MemoryDataService.Install();
            var data = new DataSet();
            var contacts = data.Tables.Add("Contact");
            contacts.Columns.Add("contact_KEY", typeof(int));
            contacts.Columns.Add("file_as", typeof(string));
            // Builds a minimal child table: the contact key, an integer type key and the given
            // string columns.
            DataTable Child(string name, string type, params string[] columns)
            {
                var t = data.Tables.Add(name);
                t.Columns.Add("contact_KEY", typeof(int));
                t.Columns.Add(type, typeof(int));
                foreach (var c in columns) t.Columns.Add(c, typeof(string));
                return t;
            }
            var phones = Child("Contact_Phone", ContactPhoneEntity.ContactPhoneTypeKey, ContactPhoneEntity.Phone, ContactPhoneEntity.Extension);
            var emails = Child("Contact_Email", ContactEmailEntity.ContactEmailTypeKey, ContactEmailEntity.Email);
            var addresses = Child("Contact_Address", ContactAddressEntity.ContactAddressTypeKey, ContactAddressEntity.City);
            var ann = contacts.Rows.Add(70, "Smith, Ann");
            contacts.Rows.Add(71, "Acme Ltd");
            var fax = phones.Rows.Add(70, (int)ContactPhoneType.Fax, "555-0199");
            var acme = phones.Rows.Add(71, (int)ContactPhoneType.Business, "555-0000");
            // This business phone is deleted before AcceptChanges, which then removes it, so
            // contact 70 starts with only its fax.
            phones.Rows.Add(70, (int)ContactPhoneType.Business, "555-0111").Delete();
            data.AcceptChanges();

            var model = new ContactModel { DataSourceRow = ann };
            // Phone1 is expected to show the business phone, which is now missing, and Phone2 the
            // fax.
            Assert.Equal("", model.Phone1);
            Assert.Equal("555-0199", model.Phone2);
            // The keys name model properties; each value must land in a slot of the contact being
            // edited.
            var values = new System.Collections.Hashtable { ["Phone1"] = "555-0100", ["Address2City"] = "Springfield", ["Email1"] = "ann@example.com" };
            typeof(EditMultipleContactsPresenter).GetMethod("UpdateRowValues", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { memory.Service, values, model });

            // A new business phone row is expected for contact 70, while contact 71's phone and
            // contact 70's fax stay untouched.
            var business = phones.Select("contact_KEY = 70", "", DataViewRowState.Added).Single();
            Assert.Equal((int)ContactPhoneType.Business, business[ContactPhoneEntity.ContactPhoneTypeKey]);
            Assert.Equal("555-0100", business[ContactPhoneEntity.Phone]);
            Assert.Equal("555-0000", acme[ContactPhoneEntity.Phone]);
            Assert.Equal(DataRowState.Unchanged, fax.RowState);
            // The second address slot is expected to be stored with type key 2.
            Assert.Equal(2, addresses.Rows[0][ContactAddressEntity.ContactAddressTypeKey]);
            Assert.Equal(70, emails.Rows[0]["contact_KEY"]);
            // A fresh model over the same row reads the new email, which shows the value went into
            // the DataSet and not only into the first model.
            Assert.Equal("ann@example.com", new ContactModel { DataSourceRow = ann }.Email1);

            // A rule broken on a phone of the contact is the contact's error.
            Assert.Equal("", model.Error);
            // A column error on any phone row of the contact is expected to surface in the model's
            // Error.
            fax.SetColumnError(ContactPhoneEntity.Phone, "bad number");
            Assert.Equal("bad number", model.Error);
        }

        [Fact]
        public void AContactCardShowsEachPhoneEmailAndAddressOfTheContact()
        {
            var data = new DataSet();
            var contacts = data.Tables.Add("Contact");
            contacts.Columns.Add("contact_KEY", typeof(int));
            DataTable Child(string name, string type, params string[] columns)
            {
                var t = data.Tables.Add(name);
                t.Columns.Add("contact_KEY", typeof(int));
                t.Columns.Add(type, typeof(int));
                foreach (var c in columns) t.Columns.Add(c, typeof(string));
                return t;
            }
            var phones = Child("Contact_Phone", ContactPhoneEntity.ContactPhoneTypeKey, ContactPhoneEntity.Phone, ContactPhoneEntity.Extension);
            var emails = Child("Contact_Email", ContactEmailEntity.ContactEmailTypeKey, ContactEmailEntity.Email);
            var addresses = Child("Contact_Address", ContactAddressEntity.ContactAddressTypeKey, ContactAddressEntity.Address1);
            var ann = contacts.Rows.Add(70);
            phones.Rows.Add(70, (int)ContactPhoneType.Business, "555-0100", "12");
            phones.Rows.Add(70, (int)ContactPhoneType.Other, "555-0177", "");
            emails.Rows.Add(70, (int)ContactEmailType.Email2, "ann@example.com");
            addresses.Rows.Add(70, (int)ContactAddressType.Home, "1 Main St");

            // The card reads the contact's child rows through the contact row it is given.
            var card = new ContactCardViewModel(ann);
            // The number and the extension are joined with a space; an empty extension, as in
            // Phone7, adds no trailing space.
            Assert.Equal("555-0100 12", card.Phone1);
            Assert.Equal("555-0177", card.Phone7);
            Assert.Equal("ann@example.com", card.Email2);
            Assert.Equal(new[] { "ann@example.com" }, card.AllEmailAddresses);
            // The home address is expected in the second address slot.
            Assert.Equal("1 Main St", card.Address2Line1);
        }

        [Fact]
        public void TickingOpenProjectsOnlyShowsTheStartedAndNotStartedProjects()
        {
            // The answer initializes privileges before returning a token, so permission checks
            // made while building the facade find them set up.
            MemoryDataService.Install().Answers["get_Authorization"] = call =>
            {
                Privileges.Initialize();
                return new TelveTro.Common.Security.AuthorizationToken(Guid.Empty, 1, Guid.Empty, "ADMIN", "host", new string('1', 4096), "test", "test", DateTime.Now, "1", 1, "Firm", "0", "0", false, false);
            };
            var data = new TelveTro.Practice.Core.Facade.ProjectSetupFacade();
            // Initialize and AddRelations give the Project table its schema and relations, so Row
            // can fill its required columns.
            data.Initialize();
            TelveTro.Common.DataService.EntityTools.AddRelations(EntityFactory.Instance.TryCreateBusinessEntity, data);
            var projects = data.Tables[ProjectEntity._TableName];
            // One project is added for each tracking state: not started, started and completed.
            foreach (var (key, tracking) in new[] { (1, TrackingDescription.NotStarted), (2, TrackingDescription.Started), (3, TrackingDescription.Completed) })
                Row(projects, ("project_KEY", key), ("tracking_description_KEY", (int)tracking));
            // The screen's project grid and check box alone, as its designer code makes them.
            var client = (ClientSetupControl)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(ClientSetupControl));
            GC.SuppressFinalize(client);
            using (var form = new Form())
            using (var grid = new TelveTro.Practice.Presentation.Setup.ManageProjects.ManageProjectsGrid())
            {
                form.Controls.Add(grid);
                form.Show();
                grid.SetDataBinding(data, "Project");
                void Set(string name, object value) => typeof(ClientSetupControl).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(client, value);
                Set("_projectGrid", grid);
                Set("_openProjectOnlyCheckBox", new Infragistics.Win.UltraWinEditors.UltraCheckEditor { Checked = true });
                // With the box checked, filtering is expected to hide the completed project;
                // HiddenResolved takes row filters into account.
                typeof(ClientSetupControl).GetMethod("FilterTrackingDescription", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(client, null);
                Assert.Equal(new object[] { 1, 2 }, grid.Rows.Where(r => !r.HiddenResolved).Select(r => r.Cells["project_KEY"].Value));
            }
        }

        [Fact]
        public void AClientWithoutNotesGivesNoNoteText()
        {
            var memory = MemoryDataService.Install();
            var client = new DataTable("Client");
            client.Columns.Add("comments", typeof(string));
            client.Columns.Add("client_note_data", typeof(string));
            client.Rows.Add(DBNull.Value, "<notes/>");
            // Every QueryRow call returns the same row, whose comments column is null.
            memory.Answers["QueryRow"] = call => client.Rows[0];

            var notes = ClientNoteControlUtilities.GetClientNotes(memory.Service, 5);
            // A null comments value is expected to come back as null, not as an empty string,
            // while the note data passes through unchanged.
            Assert.Null(notes.Item1);
            Assert.Equal("<notes/>", notes.Item2);
        }

        [Fact]
        public void AnEngagementTakenOffTheUpdatePreviewIsLeftOutOfTheUpdate()
        {
            var memory = MemoryDataService.Install();
            var data = new DataSet();
            // FillSchema gives the engagement table its full schema, so Row can fill its required
            // columns.
            var engagements = EngagementEntity.Instance.FillSchema(data, false);
            var preview = new System.ComponentModel.BindingList<TelveTro.Practice.Presentation.Setup.Models.EngagementModel>();
            foreach (int key in new[] { 11, 12, 13 })
                preview.Add(new TelveTro.Practice.Presentation.Setup.Models.EngagementModel(Row(engagements, ("engagement_KEY", key)), memory.Service));
            var presenter = new ModifyMultipleClientEngagementsPresenter();
            void Set(string name, object value) => typeof(ModifyMultipleClientEngagementsPresenter).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(presenter, value);
            Set("_engagementDataSet", data);
            Set("_dataSource", preview);
            // These private fields stand for what the presenter holds after a preview: the
            // DataSet, the bound preview list and the keys selected for the update.
            Set("_selectedEngagements", new[] { 11, 12, 13 });

            // Removing the middle model is expected to drop key 12 both from the preview list and
            // from the selected keys.
            presenter.RemoveItem(preview[1]);

            Assert.Equal(new[] { 11, 13 }, preview.Select(e => e.EngagementKEY));
            // The keys that ProcessUpdates saves.
            Assert.Equal(new[] { 11, 13 }, Field<int[]>(presenter, "_selectedEngagements"));
        }
    }
}
