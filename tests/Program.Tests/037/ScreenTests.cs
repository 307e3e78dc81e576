using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Practice.Controls.Filters;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using Xunit;

namespace Program.Tests.P037
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so this test and the timer tests cannot
    /// both change ActiveFilterManager, CommonServiceManager or SetupControl.WorkItem at once.
    /// </summary>
    [Collection("037 firm")]
    public class ScreenTests
    {
        [Fact]
        public void TheScreenOpensItsTabsForAConnectedFirmAndDropsReviewWhenTheFirmStopsRequiringApproval()
        {
            var firm = new Firm("Practice_ab12");
            var service = firm.Open();   // a connected firm that requires sheet approval
            ActiveFilterManager.ClearInstance();   // the firm open's filter manager
            // The service manager is given the instance made right after ClearInstance, so nothing
            // from an earlier test is carried in.
            CommonServiceManager.Initialize(ActiveFilterManager.Instance);
            var root = new WorkItem();
            root.InitializeRootWorkItem(new Builder());
            root.Services.Add<ICommonDataService>(service);
            // SetupControl.WorkItem is static, so the previous value is kept here and put back in
            // the finally block.
            var before = SetupControl.WorkItem;
            SetupControl.WorkItem = root;
            try
            {
                using (Firm.Brand())
                using (var form = new Form())
                using (var screen = new TimeAndExpenseEntryScreen { Dock = DockStyle.Fill })
                {
                    form.Controls.Add(screen);
                    var thrown = new List<Exception>();   // what the tabs throw as they open; left to Mono, it quits a later modal loop
                    System.Threading.ThreadExceptionEventHandler onError = (s, e) => thrown.Add(e.Exception);
                    Application.ThreadException += onError;
                    try { form.Show(); Application.DoEvents(); }
                    finally { Application.ThreadException -= onError; }
                    Assert.Empty(thrown);
                    // Single fails unless exactly one control with this name exists anywhere below
                    // the screen.
                    var tabs = screen.Controls.Find("detailWorkspace", true).Single();
                    string[] Titles() => tabs.Controls.Cast<Control>().Select(c => c.Text).ToArray();
                    Assert.Equal(new[] { "Entry", "Overview", "Integrated entries", "Review" }, Titles());

                    firm.Tables.Tables["Firm"].Rows[0]["require_sheet_approval"] = false;
                    // Changing the row alone leaves the tabs as they are; the Review tab is
                    // dropped only once Refresh raises the settings change.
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
    }
}
