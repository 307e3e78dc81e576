/*
 * Exercises the dashboard portlet library through both its public and its non-public members. It
 * loads the assembly by name to read portlet attributes and context tables, and it drives option
 * controls through their State strings and properties. It also calls private event handlers by
 * reflection, using hand-built grids, rows and event arguments. Two tests replace the data service
 * with the in-memory one from the P059 namespace, so they can capture the query text or learn that
 * a query was made. The time-zone test changes TZ and clears cached zone data, then restores both
 * in a finally block.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common.Dashboard;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Practice.Infolets;
using TelveTro.Practice.Infolets.FinancialSummary;
using TelveTro.Practice.Infolets.SolutionsPortlet;
using TelveTro.Practice.Infolets.Staff;
using Xunit;

namespace Program.Tests.P053
{
    public class InfoletsTests
    {
        [Theory]
        [InlineData("FirmLinksPortlet", "Firm")]
        [InlineData("StaffLinksInfolet", "Staff")]
        [InlineData("ClientLinksInfolet", "Client")]
        public void TheLibraryLoadsByItsNameAndOffersEachLinksPortletOnItsDashboard(string portlet, string dashboard)
        {
            // Passing true as throwOnError makes a missing type name fail here with an exception,
            // rather than as a null reference on the next line.
            var type = Assembly.Load("TelveTro.Practice.Infolets").GetType("TelveTro.Practice.Infolets.SolutionsPortlet." + portlet, true);
            // With inherit set to false, only attributes declared on the portlet class itself
            // count, and exactly one PortletAttribute is expected.
            Assert.Single(type.GetCustomAttributes(typeof(PortletAttribute), false));
            // ContextPrivileges is read as a static property, hence GetValue(null). Its keys name
            // dashboards, and only the one passed in is expected, e.g. just "Staff" for
            // StaffLinksInfolet.
            var contexts = (Hashtable)type.GetProperty("ContextPrivileges").GetValue(null);
            Assert.Equal(new[] { dashboard }, contexts.Keys.Cast<string>());
        }

        [Fact]
        public void TheInteractionsPortletKeepsItsThirtyDayOptionInItsState()
        {
            using (var options = new InteractionsPortletOptionsControl())
            {
                // Counting the events proves that loading State raises
                // ShowLastThirtyDaysOnlyChanged exactly once, not zero or two times.
                var changes = 0;
                options.ShowLastThirtyDaysOnlyChanged += (s, e) => changes++;
                options.State = "<Options><ShowLastThirtyDaysOnly>true</ShowLastThirtyDaysOnly></Options>";
                Assert.True(options.ShowLastThirtyDaysOnly);
                Assert.Equal(1, changes);

                // Round trip: the saved string is kept, State is set to null (expected to reset
                // the option to false), and then the saved string is restored, which must bring
                // back true.
                var saved = options.State;
                options.State = null;
                Assert.False(options.ShowLastThirtyDaysOnly);
                options.State = saved;
                Assert.True(options.ShowLastThirtyDaysOnly);
            }
        }

        [Fact]
        public void ShowingDetailsOpensTheDetailPaneAndLetsTheDetailGridBeGrouped()
        {
            // The container and grid are handed to the options control, which is expected to
            // change Panel2Collapsed and the grid layout itself.
            using (var container = new SplitContainer())
            using (var grid = new UltraGrid())
            using (var options = new DetailGridOptionsControl { GridContainer = container, Grid = grid })
            {
                options.ShowDetails = true;
                Assert.False(container.Panel2Collapsed);

                // Turning grouping on is expected to switch the band to the group-by view style
                // and to allow group-by in the layout override.
                options.GroupingEnabled = true;
                Assert.Equal(ViewStyleBand.OutlookGroupBy, grid.DisplayLayout.ViewStyleBand);
                Assert.Equal(DefaultableBoolean.True, grid.DisplayLayout.Override.AllowGroupBy);

                options.ShowDetails = false;
                Assert.True(container.Panel2Collapsed);
            }
        }

        [Fact]
        public void InvoiceDetailLinesFlagTheCustomValuesOfTheirOwnSheetEntries()
        {
            // Install returns the in-memory service, whose Answers are keyed by the data-service
            // method name they stand in for.
            var memory = P059.MemoryDataService.Install();
            string query = null;
            // Whitespace is collapsed to single spaces so the Contains check below does not depend
            // on the query's line breaks or indentation. The empty table gives GetDetail a result
            // with no rows.
            memory.Answers["QueryTable"] = call => { query = Regex.Replace(call.Args[0].ToString(), @"\s+", " "); return new DataTable(); };

            // Only the query text built for detail key 5 matters; the returned data is not
            // examined.
            PriorInvoicesData.GetDetail(5, null);

            // The expected fragment ties each custom value's row_KEY to the line's own
            // sheet_entry_KEY, so a line is flagged only by values of its own sheet entry.
            Assert.Contains("(Restrict #<Custom_Value> (And (= table_information_KEY 120) (= row_KEY sheet_entry_KEY)))", query);
        }

        [Fact]
        public void DoubleClickingAGroupByRowInTheWorkQueueOpensNothing()
        {
            using (var portlet = new WorkQueuePortlet())
            using (var grid = new UltraGrid())
            {
                // Priority is the column the group-by row is built on; the two key columns give
                // the row the shape the handler reads.
                var table = new DataTable("WorkQueueData");
                table.Columns.Add("ScheduleItemTypeKey", typeof(int));
                table.Columns.Add("ScheduleItemKey", typeof(int));
                table.Columns.Add("Priority", typeof(string));
                table.Rows.Add(1, 7, "High");
                grid.DataSource = table;
                // The group-by row type has no public constructor, so it is created through the
                // non-public one, over the grid's rows, for the Priority value "High".
                var groupByRow = (UltraGridRow)Activator.CreateInstance(typeof(UltraGridGroupByRow), BindingFlags.Instance | BindingFlags.NonPublic, null,
                    new object[] { grid.Rows, grid.DisplayLayout.Bands[0].Columns["Priority"], "High", grid.Rows }, null);

                // There is no assert here: the test passes as long as the private handler returns
                // without throwing when it is given a group-by row instead of a data row.
                typeof(WorkQueuePortlet).GetMethod("_grid_DoubleClickRow", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(portlet, new object[] { grid, new DoubleClickRowEventArgs(groupByRow, RowArea.Other) });
            }
        }

        [Fact]
        public void TypingAThemeThatIsNotListedLeavesTheBarAsItWas()
        {
            // The bar starts in a known view style, so the check below can prove that typing left
            // it unchanged.
            using (var bar = new UltraExplorerBar { ViewStyle = UltraExplorerBarViewStyle.Office2003 })
            using (var form = P059.Brand.With(() => new SolutionsPortletOptionsForm()))
            {
                // The non-public Bar property attaches the bar that the form's theme list acts on.
                typeof(SolutionsPortletOptionsForm).GetProperty("Bar", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, bar);
                var themes = (UltraComboEditor)typeof(SolutionsPortletOptionsForm).GetField("_themeComboBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

                // Text that matches no listed theme must select no item and must not change the
                // bar's style.
                themes.Text = "My own theme";

                Assert.Null(themes.SelectedItem);
                Assert.Equal(UltraExplorerBarViewStyle.Office2003, bar.ViewStyle);
            }
        }

        [Fact]
        public void TheNotificationRefreshTimerReloadsTheNotifications()
        {
            var memory = P059.MemoryDataService.Install();
            // The event is set from the answer callback, which lets the test wait up to five
            // seconds whether the reload runs on this thread or on another one.
            using (var queried = new ManualResetEventSlim())
            using (var portlet = new NotificationPortlet())
            {
                memory.Answers["QueryTables"] = call => { queried.Set(); return new DataSet(); };

                // Calling the Tick handler directly, with a null sender, tests the reload without
                // waiting for a real timer.
                typeof(NotificationPortlet).GetMethod("refreshTimer_Tick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(portlet, new object[] { null, EventArgs.Empty });

                Assert.True(queried.Wait(5000));
            }
        }

        [Fact]
        public void ATimeRecapCustomRangeComesBackOnTheSameDaysEastOfUtc()
        {
            // The original value, which may be null, is restored in the finally block.
            var zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            // TimeZoneInfo caches the local zone, so it must be cleared before the new TZ value
            // takes effect.
            TimeZoneInfo.ClearCachedData();
            try
            {
                // This fails early if the runtime does not honour TZ, instead of letting the date
                // checks pass in a zone at UTC.
                Assert.Equal(TimeSpan.FromHours(9), TimeZoneInfo.Local.BaseUtcOffset);
                using (var saved = new TimeRecap())
                using (var restored = new TimeRecap())
                {
                    var begin = typeof(TimeRecap).GetProperty("BeginDate", BindingFlags.Instance | BindingFlags.NonPublic);
                    var end = typeof(TimeRecap).GetProperty("EndDate", BindingFlags.Instance | BindingFlags.NonPublic);
                    // Local midnight at UTC+9 is 15:00 UTC on the previous day, so a round trip
                    // through UTC that drops the time would bring back each date one day early.
                    begin.SetValue(saved, new DateTime(2024, 3, 4, 0, 0, 0, DateTimeKind.Local));
                    end.SetValue(saved, new DateTime(2024, 3, 8, 0, 0, 0, DateTimeKind.Local));

                    // The saved instance's State string is fed to DeserializeOptions on a fresh
                    // instance, as a stored layout would be.
                    typeof(TimeRecap).GetMethod("DeserializeOptions", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(restored, new object[] { saved.State });

                    Assert.Equal(new DateTime(2024, 3, 4), begin.GetValue(restored));
                    Assert.Equal(new DateTime(2024, 3, 8), end.GetValue(restored));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void ThePortletTextsComeFromTheEmbeddedStrings()
        {
            // Both values are read from the embedded resource strings; the second must be a format
            // with at least a {1} placeholder.
            Assert.False(string.IsNullOrEmpty(PortletStrings.SolutionsPortlet_Default_New_Group_Name));
            Assert.Contains("{1}", PortletStrings.SolutionData_SolutionGroupNameAndNumber);
        }
    }
}
