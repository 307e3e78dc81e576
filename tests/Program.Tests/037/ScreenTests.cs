/*
 * Opens the time and expense entry screen on a form against a Firm, under a root work item that
 * SetupControl hands to the screen, and checks what the screen builds. The first test reads the
 * tab titles before and after the firm stops requiring sheet approval. The second uses reflection
 * on non-public members to make the entry tab's presenter add a journal report request with no
 * sheet on screen, then checks the dates the request carries. Each test restores
 * SetupControl.WorkItem and disposes the root in finally. The shared collection keeps these tests
 * from running alongside the other firm tests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Practice.Controls.Filters;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using Xunit;

namespace Program.Tests.P037
{
    [Collection("037 firm")]
    public class ScreenTests
    {
        [Fact]
        public void TheScreenOpensItsTabsForAConnectedFirmAndDropsReviewWhenTheFirmStopsRequiringApproval()
        {
            var firm = new Firm("Practice_ab12");
            var service = firm.Open();   // a connected firm that requires sheet approval
            ActiveFilterManager.ClearInstance();   // the firm open's filter manager
            CommonServiceManager.Initialize(ActiveFilterManager.Instance);
            var root = new WorkItem();
            // Root of the work item tree; the screen's time-entry work item is created under it.
            root.InitializeRootWorkItem(new Builder());
            // Work items under the root resolve ICommonDataService to the firm's service.
            root.Services.Add<ICommonDataService>(service);
            var before = SetupControl.WorkItem;
            // A static setting that the screen picks up; the previous value is put back in
            // finally.
            SetupControl.WorkItem = root;
            try
            {
                // Forms take their title from the brand, so one is in place for as long as the
                // form exists.
                using (Firm.Brand())
                using (var form = new Form())
                using (var screen = new TimeAndExpenseEntryScreen { Dock = DockStyle.Fill })
                {
                    form.Controls.Add(screen);
                    var thrown = new List<Exception>();   // what the tabs throw as they open; left to Mono, it quits a later modal loop
                    System.Threading.ThreadExceptionEventHandler onError = (s, e) => thrown.Add(e.Exception);
                    Application.ThreadException += onError;
                    // Showing the form and pumping messages opens the screen and its tabs; the
                    // handler is removed again even if this throws.
                    try { form.Show(); Application.DoEvents(); }
                    finally { Application.ThreadException -= onError; }
                    Assert.Empty(thrown);
                    // The tab workspace is found by name anywhere under the screen; Single fails
                    // if there is none or more than one.
                    var tabs = screen.Controls.Find("detailWorkspace", true).Single();
                    string[] Titles() => tabs.Controls.Cast<Control>().Select(c => c.Text).ToArray();
                    Assert.Equal(new[] { "Entry", "Overview", "Integrated entries", "Review" }, Titles());

                    // Edits the firm row in place. FirmSettings.Refresh reads it again, and the
                    // screen answers by dropping the Review tab.
                    firm.Tables.Tables["Firm"].Rows[0]["require_sheet_approval"] = false;
                    FirmSettings.Refresh(service);
                    Assert.Equal(new[] { "Entry", "Overview", "Integrated entries" }, Titles());
                }
            }
            finally
            {
                root.Dispose();   // its time-entry work item takes its settings handler off
                SetupControl.WorkItem = before;
            }
        }

        [Fact]
        public void TheJournalForASheetWithNoDatedEntriesIsPrintedForTheSheetDate()
        {
            var firm = new Firm("Practice_ab12");
            var service = firm.Open();
            ActiveFilterManager.ClearInstance();
            CommonServiceManager.Initialize(ActiveFilterManager.Instance);
            var root = new WorkItem();
            root.InitializeRootWorkItem(new Builder());
            root.Services.Add<ICommonDataService>(service);
            var before = SetupControl.WorkItem;
            SetupControl.WorkItem = root;
            try
            {
                using (Firm.Brand())
                using (var form = new Form())
                using (var screen = new TimeAndExpenseEntryScreen { Dock = DockStyle.Fill })
                {
                    form.Controls.Add(screen);
                    form.Show();
                    Application.DoEvents();
                    // The screen's single time-entry work item, created under the root when the
                    // form was shown.
                    var item = root.WorkItems.FindByType<TimeAndExpenseWorkItem>().Single();
                    // The journal's layout, as its report definition gives it: three groups and one detail line.
                    var layout = new CustomReportLayout { ReportType = ReportType.StandardReport, LicenseReportDefinitionGuid = ReportDefinition.TimeExpenseJournalGuid.ToString() };
                    layout.Options.GroupByCount = 3;
                    layout.Options.DetailLineCount = 1;
                    // PrintJournalManager is non-public; its _customLayout field is replaced with
                    // the layout built above.
                    var journal = typeof(TimeEntryEntryTabView).GetProperty("PrintJournalManager", BindingFlags.NonPublic | BindingFlags.Instance)
                        .GetValue(item.Items.Get<TimeEntryEntryTabView>("TimeEntryEntryTabView"));
                    journal.GetType().GetField("_customLayout", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(journal, layout);
                    // The server's answer to the ungrouped min/max of entry dates when no entry matches: one row of nulls.
                    var bounds = new DataTable();
                    bounds.Columns.Add("maximum", typeof(DateTime));
                    bounds.Columns.Add("minimum", typeof(DateTime));
                    // Each QueryRow call adds a row of two nulls to the same table and returns
                    // that row.
                    firm.QueryRow = query => bounds.Rows.Add(DBNull.Value, DBNull.Value);
                    var report = new DataSet();
                    // A report definition row with key 42, the format that the request is added
                    // for.
                    var format = Firm.Add(ReportDefinitionEntity.Instance.FillSchema(report, false), ("report_definition_KEY", 42), ("description", "Journal"));
                    var requests = ReportRequestEntity.Instance.FillSchema(report, false);

                    // AddReportRequest is non-public; it takes the format row and the request
                    // table it adds to.
                    typeof(TimeEntryEntryTabPresenter).GetMethod("AddReportRequest", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(item.Items.Get<TimeEntryEntryTabPresenter>("timeEntryEntryTabPresenter"), new object[] { format, requests });

                    var request = requests.Rows.Cast<DataRow>().Single();   // no sheet on screen: today's sheet of the signed-in staff member
                    Assert.Equal(DateTime.Today, request["report_date"]);
                    // The request's options are stored as a string and read back through the
                    // service.
                    var options = UserReportOptions.Deserialize((string)request["user_options"], service);
                    Assert.Equal(DateTime.Today, options.DetailLine1.FromDate);
                    Assert.Equal(DateTime.Today, options.DetailLine1.ToDate);
                }
            }
            finally
            {
                root.Dispose();
                SetupControl.WorkItem = before;
            }
        }
    }
}
