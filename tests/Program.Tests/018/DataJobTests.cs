/*
 * Runs schema data jobs on in-memory data: restoring a deleted row as added, a failed RemoveRow, a
 * client merge through MergeClients.Merge, and ProjectExtender. For the merge tests, MergeData
 * builds the tables and Merge installs the in-memory service with scripted answers. Those tests
 * read the first DataSet sent to Update.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Integration;
using Xunit;

namespace Program.Tests.P018
{
    /// <summary>The schema's data jobs (row state helpers, client merge, project extension) on in-memory data.</summary>
    public class DataJobTests
    {
        [Fact]
        public void MakeRowStateAddedTurnsADeletedRowIntoAnAddedCopy()
        {
            var table = new DataTable("T");
            table.Columns.Add("id", typeof(int));
            table.Columns.Add("name", typeof(string));
            var row = table.Rows.Add(1, "first");
            table.AcceptChanges();
            // Deleting after AcceptChanges leaves a Deleted row whose original values, such as the
            // name, can still be read.
            row.Delete();

            var added = DataSetToolsInPractice.MakeRowStateAdded(row);

            Assert.Equal(DataRowState.Added, added.RowState);
            Assert.Equal("first", added["name"]);
            // The count stays 1, so the Deleted row does not remain beside the Added one.
            Assert.Equal(1, table.Rows.Count);
        }

        [Fact]
        public void AFailedRemoveRowLeavesLaterDeletesPending()
        {
            var data = new DataSet();
            var parent = data.Tables.Add("Parent");
            parent.Columns.Add("id", typeof(int));
            var child = data.Tables.Add("Child");
            child.Columns.Add("parent_id", typeof(int));
            // DeleteRule None makes deleting a parent that still has a child throw; this is the
            // failure the test provokes in RemoveRow.
            data.Relations.Add(parent.Columns[0], child.Columns[0]).ChildKeyConstraint.DeleteRule = Rule.None;
            var usedParent = parent.Rows.Add(1);
            var childRow = child.Rows.Add(1);
            data.AcceptChanges();

            Assert.ThrowsAny<Exception>(() => DataSetToolsInPractice.RemoveRow(usedParent));
            // After the failed call, a later delete still goes through and stays pending as
            // Deleted.
            childRow.Delete();

            Assert.Equal(DataRowState.Deleted, childRow.RowState);
        }

        /// <summary>The tables GetMergeData reads, empty but for the two clients (1 with contact 11 into 2 with contact 12).</summary>
        private static DataSet MergeData()
        {
            var data = new DataSet { Locale = CultureInfo.InvariantCulture };
            foreach (var name in new[] { "Client", "Engagement", "Schedule_Item", "Additional_Contact", "File_Transfer", "Interaction_Contact",
                "Recorded_Event", "Sheet_Entry", "Integration_Sheet_Entry", "Ledger_Entry", "Ledger_Entry_Service_Charge", "Ledger_Entry_Application",
                "Link_Group", "Link", "Interaction_Link", "Custom_Value", "Contact_Address", "Contact_Contact_Category", "Contact_Email", "Contact_Phone" })
                EntityFactory.Instance.CreateBusinessEntity(name).FillSchema(data, true);
            // The engagement and service charge mapping tables are built by hand. They hold the
            // source key, the destination key and, for charges, both amounts, under the
            // destination-prefixed column names.
            var mapping = data.Tables.Add(MergeClients.EngagementMappingTableName);
            mapping.Columns.Add(EngagementEntity.EngagementKey, typeof(int));
            mapping.Columns.Add(Fields.EngagementKey.Prefix("destination_").Name, typeof(int));
            mapping.Columns.Add("engagement_becoming_inactive", typeof(bool));
            var charges = data.Tables.Add("ServiceChargeMapping");
            charges.Columns.Add("ledger_entry_KEY", typeof(int));
            charges.Columns.Add("amount", typeof(decimal));
            charges.Columns.Add(Fields.LedgerEntryKey.Prefix("service_charge_destination_").Name, typeof(int));
            charges.Columns.Add(Fields.Amount.Prefix("service_charge_destination_").Name, typeof(decimal));
            var clients = data.Tables["Client"];
            foreach (var (client, contact) in new[] { (1, 11), (2, 12) })
            {
                var row = clients.NewRow();
                row["client_KEY"] = client;
                row["contact_KEY"] = contact;
                row["client_status_KEY"] = (int)ClientStatus.Active;
                row["client_class_KEY"] = (int)ClientClass.Client;
                clients.Rows.Add(row);
            }
            // The clients start Unchanged, so any changed rows come from the merge.
            data.AcceptChanges();
            return data;
        }

        /// <summary>Merges client 1 into client 2 over <paramref name="data"/> and answers the DataSets sent to Update.</summary>
        private static List<DataSet> Merge(DataSet data)
        {
            // Privileges are initialized before the all-privileges string for the authorization
            // answer is built.
            Privileges.Initialize();
            var everything = PrivilegesBase.CreateApplicationPrivileges(true).ToString();
            var contacts = new DataTable("Client");
            contacts.Columns.Add("client_KEY", typeof(int));
            contacts.Columns.Add("contact_KEY", typeof(int));
            contacts.Rows.Add(1, 11);
            contacts.Rows.Add(2, 12);
            var memory = P059.MemoryDataService.Install();
            memory.Scalar = false;
            // Answers are keyed by service member name; the authorization answer carries the full
            // privilege string built above.
            memory.Answers["get_Authorization"] = _ => new AuthorizationToken(Guid.Empty, 1, Guid.Empty, "ADMIN", "host", everything, "test", "test", DateTime.Now, "1", 1, "Firm", "0", "0", false, false, null);
            // QueryTable returns the client-to-contact pairs 1/11 and 2/12, and QueryTables
            // returns the prepared merge data.
            memory.Answers["QueryTable"] = _ => contacts;
            memory.Answers["QueryTables"] = _ => data;

            // An empty string from Merge is the success result this helper requires. The DataSets
            // passed to Update are collected in memory.Updates.
            Assert.Equal("", MergeClients.Merge(memory.Service, 1, 2, false));
            return memory.Updates;
        }

        [Fact]
        public void MergingClientsAddsTheSourceServiceChargeToTheSameDayDestinationCharge()
        {
            var data = MergeData();
            // Source charge 100 with amount 5 maps to destination charge 200 with amount 7, so
            // after the merge the destination holds 5 + 7 = 12.
            data.Tables["ServiceChargeMapping"].Rows.Add(100, 5m, 200, 7m);
            data.AcceptChanges();

            // The first update DataSet's Ledger_Entry table is searched by primary key 200.
            var merged = Merge(data)[0].Tables["Ledger_Entry"].Rows.Find(200);

            Assert.NotNull(merged);
            Assert.Equal(12m, merged["amount"]);
        }

        [Fact]
        public void MergingClientsMovesTheSourceContactsAdditionalContactsOffIt()
        {
            var data = MergeData();
            var links = data.Tables["Additional_Contact"];
            var link = links.NewRow();
            link["additional_contact_KEY"] = 50;
            // The parent is contact 11, which belongs to the source client 1; the child is contact
            // 13.
            link["parent__contact_KEY"] = 11;
            link["child__contact_KEY"] = 13;
            links.Rows.Add(link);
            data.AcceptChanges();

            var moved = Merge(data)[0].Tables["Additional_Contact"];

            // The original link row is now Deleted, and the update carries an Added row moved to
            // contact 12 of client 2 with the same child, 13.
            Assert.Equal(DataRowState.Deleted, link.RowState);
            Assert.Contains(moved.Rows.Cast<DataRow>(), r => r.RowState == DataRowState.Added && (int)r["parent__contact_KEY"] == 12 && (int)r["child__contact_KEY"] == 13);
        }

        [Fact]
        public void ProjectExtensionGivesUpOnAnEventThatCannotBeMarkedProcessed()
        {
            var reads = 0;
            var memory = P059.MemoryDataService.Install();
            memory.Answers["QueryTable"] = call =>
                {
                    var table = new DataTable("Client_Status_Event");
                    table.Columns.Add(ClientStatusEventEntity.ClientStatusEventKey, typeof(int));
                    // The same unprocessed event on every read; the read count keeps a looping run finite.
                    if (call.Args.Contains("Client_Status_Event") && ++reads <= 20)
                        table.Rows.Add(7);
                    return table;
                };
            // Each Update answers with its first row carrying a row error, so marking the event
            // processed never succeeds.
            memory.Answers["Update"] = call =>
                {
                    var changes = (DataSet)call.Args[0];
                    changes.Tables[0].Rows[0].RowError = "The row was changed by another user.";
                    return changes;
                };

            var results = ProjectExtender.ExtendProjects(memory.Service).ToList();

            // There is exactly one result, for event 7, even though that event is offered on up to
            // twenty reads.
            Assert.Single(results);
            Assert.Equal(7, results[0].ClientStatusEventKey);
        }
    }
}
