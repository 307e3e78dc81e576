/*
 * Tests remote entry through a shared folder: the remote side exports selected entries as a file,
 * and the office import takes in files for its own firm as integration entries. NetworkFolder
 * feeds the configuration so that the folder route is used rather than the web service, and
 * InNetworkFolder installs it around a test and restores the usual configuration afterwards. The
 * presenters' non-public methods are reached by reflection through Call. The last test drives the
 * service connection helper with thrown connection errors and checks the status code it reports.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using TelveTro.Common;
using TelveTro.Common.Models;
using TelveTro.Common.WebService;
using TelveTro.Practice.TimeAndExpenseEntry;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;

namespace Program.Tests.P037
{
    [Collection("037 firm")]
    public class RemoteEntryTests
    {
        /// <summary>Remote entry through a network folder (not the web service) whose data folder is the one given.</summary>
        private sealed class NetworkFolder : ISettingReader
        {
            private readonly string _appData;
            public NetworkFolder(string appData) { _appData = appData; }
            /// <summary>
            /// Only these two keys get answers; any other setting read returns null.
            /// </summary>
            public string GetString(string key) => key == "RemoteTimeEntrySendToPodService" ? "False" : null;
            public string GetPath(string key) => key == "AppDataPath" ? _appData : null;
        }

        /// <summary>
        /// A Type target calls a static method with a null instance; any other object calls an
        /// instance method looked up on its runtime type. Only non-public methods are searched.
        /// </summary>
        private static object Call(object target, string method, params object[] args) =>
            (target as Type ?? target.GetType()).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                .Invoke(target is Type ? null : target, args);

        private static void InNetworkFolder(Action<string> test)
        {
            // A fresh GUID folder keeps each run's data apart; the cleanup below deletes it only
            // if something created it.
            var appData = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            AppConfigFile.ReadConfiguration("Test", "Practice", new NetworkFolder(appData), null);
            try
            {
                test(Path.Combine(appData, TimeAndExpenseEntryStrings.DisconnectedExportPresenter_ExportDataPath));
            }
            finally
            {
                // Reading the configuration again with the application's own names restores the
                // settings other tests expect, even when the test threw.
                AppConfigFile.ReadConfiguration(CommonApplication.CompanyName, CommonApplication.ProductName);
                if (Directory.Exists(appData)) Directory.Delete(appData, true);
            }
        }

        [Fact]
        public void RemoteEntriesSentToTheFolderAreTakenInByTheirOwnFirmAsIntegratedEntries()
        {
            InNetworkFolder(folder =>
            {
                // The remote computer: expenses 5 and 6 typed away from the office (150 miles at 1.00); 5 is picked to send.
                var remote = new Firm("Practice_ab12");
                remote.Open();
                var data = TimeEntry_SheetEntryModel.GenerateSheetEntryDatasource();
                var entries = new ModelList<DisconnectedExportSheetEntry>();
                // Both rows are remote standard entries; only the one with key 5 is selected for
                // export.
                foreach (var key in new[] { 5, 6 })
                    entries.Add(new DisconnectedExportSheetEntry(Firm.Add(data.Tables["Sheet_Entry"], ("sheet_entry_KEY", key), ("staff_KEY", 7),
                        ("client_KEY", 3), ("engagement_KEY", 1), ("activity_KEY", 2),
                        ("units", 150m), ("unit_price", 1m), ("calculated_amount", 150m), ("amount", 150m), ("sheet_date", new DateTime(2024, 3, 4)), ("entry_date", new DateTime(2024, 3, 4)), ("comment", "Audit fieldwork"),
                        ("sheet_entry_type_KEY", (int)SheetEntryType.RemoteStandard)), remote.Service) { Selected = key == 5 });
                // The rows are accepted first, so the export's marking of the sent row becomes the
                // single update the remote firm records.
                data.AcceptChanges();
                var export = new DisconnectedExportPresenter();
                // Reflection sets the presenter's private list directly, so the export works on
                // exactly these entries.
                typeof(DisconnectedExportPresenter).GetField("_dataSource", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(export, entries);

                var file = (string)Call(export, "GetExportFilePath");
                var sent = (PODServiceReturn)Call(export, "ExportSheetEntries", file);

                Assert.Equal(0, sent.Status.Code);
                // The name carries the firm's suffix from the database name, which is what lets
                // the import below skip another firm's file.
                Assert.StartsWith("RemoteTimeEntry_ab12_", Path.GetFileName(file));
                // The one saved row is the selected entry, now typed as exported.
                var marked = remote.Updates.Single().Tables["Sheet_Entry"].Rows.Cast<DataRow>().Single();
                Assert.Equal((int)SheetEntryType.ExportedRemoteStandard, marked["sheet_entry_type_KEY"]);

                // The office: its import takes this firm's files from the folder and leaves another firm's alone.
                var otherFirmsFile = Path.Combine(folder, "RemoteTimeEntry_zz99_20240304_090000000.pod");
                File.WriteAllText(otherFirmsFile, "<NewDataSet />");
                var office = new Firm("Practice_ab12");
                // The office knows activity 2 as an expense with a price of its own, added to the
                // firm's tables before Open.
                Firm.Add(ActivityEntity.Instance.FillSchema(office.Tables, false), ("activity_KEY", 2), ("activity_method_KEY", (int)ActivityMethod.Expense), ("unit_price", 0.67m));
                office.Open();
                // The import method is static, so Call receives the Type and invokes it with a
                // null instance.
                var errors = (List<string>)Call(typeof(DisconnectedImportPresenter), "ImportSheetEntries", folder);

                Assert.True(errors.Count == 0, string.Join("\n", errors));
                var imported = office.Updates.Single().Tables["Integration_Sheet_Entry"].Rows.Cast<DataRow>().Single();
                Assert.Equal(150m, imported["units"]);
                Assert.Equal(1m, imported["unit_price"]);   // the price given remotely is kept over the activity's
                Assert.Equal(150m, imported["amount"]);
                Assert.Equal("Audit fieldwork", imported["comment"]);
                Assert.Equal(new DateTime(2024, 3, 4), imported["entry_date"]);
                Assert.Equal(1000, imported[IntegrationSheetEntryEntity.IntegrationSheetEntryKey]);
                // The imported file is removed from the folder once it has been taken in.
                Assert.False(File.Exists(file));
                Assert.True(File.Exists(otherFirmsFile));
            });
        }

        [Fact]
        public void AnUnreadableRemoteFileIsReportedByNameAndLeftInTheFolderWithNothingSaved()
        {
            var office = new Firm("Practice_ab12");
            office.Open();
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var file = Path.Combine(folder, "RemoteTimeEntry_ab12_20240304_090000000.pod");
            File.WriteAllText(file, "<NewDataSet><Sheet_Entry><sheet_entry_KEY>5</sheet_entry_KEY><units>1.5</units>");   // cut short in transit

            var errors = (List<string>)Call(typeof(DisconnectedImportPresenter), "ImportSheetEntries", folder);

            // Exactly one error is reported, and it names the bad file.
            Assert.Contains(Path.GetFileName(file), Assert.Single(errors));
            Assert.True(File.Exists(file));
            // No lock file is left beside the unreadable file.
            Assert.False(File.Exists(file + ".lock"));
            // Nothing reached the office's saves.
            Assert.Empty(office.Updates);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AServerThatCannotBeReachedOrIsCancelledGivesAFailedTransmissionAndNoCrash()
        {
            // The service class is found by name in the presenter's assembly and namespace, and
            // its non-public static PodConnect by reflection.
            var podConnect = typeof(DisconnectedExportPresenter).Assembly.GetType(typeof(DisconnectedExportPresenter).Namespace + ".RemoteTimeEntryPodService")
                .GetMethod("PodConnect", BindingFlags.NonPublic | BindingFlags.Static);
            // Each WCF exception type is loaded from System.ServiceModel by name and created with
            // a message argument.
            Exception Wcf(string name) => (Exception)Activator.CreateInstance(Type.GetType("System.ServiceModel." + name + ", System.ServiceModel, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"), "pod");
            foreach (var (error, code) in new[] { (Wcf("EndpointNotFoundException"), 1404), (new TimeoutException(), 1404), (Wcf("CommunicationObjectAbortedException"), 1999) })
            {
                // A factory that throws the given error, followed by two slots that PodConnect
                // fills; after Invoke, reflection copies the PODServiceReturn back into the third
                // slot.
                var args = new object[] { (Func<byte[]>)(() => throw error), null, null };
                // Each error yields false rather than an exception; the aborted connection gets a
                // different status code from the two unreachable-server cases.
                Assert.False((bool)podConnect.Invoke(null, args));
                Assert.Equal(code, ((PODServiceReturn)args[2]).Status.Code);
            }
        }
    }
}
