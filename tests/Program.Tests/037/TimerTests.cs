/*
 * Two tests check how a timer's elapsed time becomes hours on a sheet entry. The first seeds a
 * firm's tables with an entry and its running timer, opens the firm and registers the timer with
 * the process-wide ActiveTimerManager. It then clicks stop on the popup through reflection and
 * inspects the one update that was saved. The second builds a sheet entry model over a fresh
 * datasource holding five timers. It checks which timers belong to the entry and how accumulated
 * rounding combines their seconds.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using TelveTro.Practice.Presentation.ActiveTimers;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using Xunit;

namespace Program.Tests.P037
{
    /// <summary>
    /// xUnit runs tests in the same collection one after another, so other classes in the "037
    /// firm" collection cannot touch the shared firm or the timer singleton while these tests run.
    /// </summary>
    [Collection("037 firm")]
    public class TimerTests
    {
        [Fact]
        public void StoppingTheRunningTimerOnThePopupAddsItsRoundedHoursToTheEntry()
        {
            var firm = new Firm("Practice_ab12");
            // Round always up in quarter hours, with each timer rounded on its own rather than
            // accumulated first.
            firm.Preferences(("entry__rounding_method_KEY", (int)RoundingMethod.AlwaysRoundUp), ("entry_rounding_increment", 0.25m),
                ("entry_accumulate_time_before_rounding", false));
            // Entry 60 already holds half an hour; its timer has run for 1:20:10.
            Firm.Add(SheetEntryEntity.Instance.FillSchema(firm.Tables, false), ("sheet_entry_KEY", 60), ("staff_KEY", 7), ("timer_KEY", 50),
                ("units", 0.5m), ("sheet_date", DateTime.Today), ("sheet_entry_type_KEY", (int)SheetEntryType.Standard));
            // elapsed_seconds is 0, so the whole run comes from the start time 4810 seconds ago
            // (1:20:10). That is 1.336 hours, which rounds up to 1.5.
            Firm.Add(TimerEntity.Instance.FillSchema(firm.Tables, false), ("timer_KEY", 50), ("sheet_entry_KEY", 60), ("elapsed_seconds", 0),
                ("timer_start_utc", DateTime.UtcNow.AddSeconds(-4810)), ("rounding_method_KEY", (int)RoundingMethod.AlwaysRoundUp), ("rounding_increment", 0.25m));
            firm.Tables.Tables["Firm"].Rows[0]["require_sheet_approval"] = false;   // so the stopped entry is approved and posted at once
            firm.Open();
            // The manager is a singleton, so timers left by earlier tests would change which entry
            // the popup shows and the final Count.
            ActiveTimerManager.Instance.Clear();
            ActiveTimerManager.Instance.AddTimer(50, 60, "ann", false, null);
            int stopped = 0;
            // Records which timer key the manager reports as stopped, so the test can check that
            // timer 50 was the one stopped.
            EventHandler<ActiveTimerEventArgs> onStop = (s, e) => stopped = e.TimerKey;
            ActiveTimerManager.Instance.TimerStopped += onStop;
            try
            {
                using (Firm.Brand())
                using (var popup = new TimerPopupForm())
                {
                    // The popup takes its current entry from the timer registered above.
                    Assert.Equal(60, popup.CurrentSheetEntryKey);
                    // The click handler is private, so it is found by name and invoked with a null
                    // sender.
                    typeof(TimerPopupForm).GetMethod("startstopUltraButton_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(popup, new object[] { null, EventArgs.Empty });
                }
            }
            finally
            {
                // Unsubscribing in finally keeps the handler from outliving the test even when the
                // click throws.
                ActiveTimerManager.Instance.TimerStopped -= onStop;
            }

            // Single fails unless stopping saved exactly one update.
            var saved = firm.Updates.Single();
            var entry = saved.Tables["Sheet_Entry"].Rows[0];
            Assert.Equal(2.0m, entry["units"]);   // 0.5 + 1:20:10 rounded up to 1.5
            // Stopping detaches the timer from the entry.
            Assert.True(entry.IsNull("timer_KEY"));
            // Because approval is not required, the entry is posted under its own staff key 7.
            Assert.Equal(7, entry["posted__staff_KEY"]);
            // The range allows a second or two between seeding the start time and the click.
            Assert.InRange((int)saved.Tables["Timer"].Rows[0]["elapsed_seconds"], 4810, 4812);
            Assert.Equal(50, stopped);
            // A stopped timer leaves the manager, so none remain.
            Assert.Equal(0, ActiveTimerManager.Instance.Count);
        }

        [Fact]
        public void AnEntrysHoursFromItsTimersRoundAccumulatedTimeOnceAndLeaveTheRunningOneOut()
        {
            var firm = new Firm("Practice_ab12");
            firm.Open();
            var data = TimeEntry_SheetEntryModel.GenerateSheetEntryDatasource();
            var row = Firm.Add(data.Tables["Sheet_Entry"], ("sheet_entry_KEY", 60), ("staff_KEY", 7));
            // AcceptChanges marks the row unchanged, as though it had been read from the database.
            row.AcceptChanges();
            // A fixed UTC start, offset by each timer's key in hours, gives every timer a distinct
            // start time.
            var start = new DateTime(2024, 3, 4, 9, 0, 0, DateTimeKind.Utc);
            // Three stopped timers of 10, 10 and 20 minutes, to be added up before rounding up to the quarter hour,
            // one of another entry and one still running.
            foreach (var (key, entryKey, seconds) in new[] { (1, 60, 600), (2, 60, 600), (3, 60, 1200), (4, 61, 3600), (5, 60, 0) })
                Firm.Add(data.Tables["Timer"], ("timer_KEY", key), ("sheet_entry_KEY", entryKey), ("elapsed_seconds", seconds), ("timer_start_utc", start.AddHours(key)),
                    ("rounding_method_KEY", (int)RoundingMethod.AlwaysRoundUp), ("rounding_increment", 0.25m), ("accumulate_time_before_rounding", true));
            var entry = new TimeEntry_SheetEntryModel(row, firm.Service);

            // Timer 4 belongs to entry 61 and is excluded. The running timer 5 is still listed,
            // but it adds no hours below.
            Assert.Equal(new[] { 1, 2, 3, 5 }, entry.AllTimers.Select(t => t.TimerKEY));
            Assert.Equal(0.75m, TimerModel.GetTimerUnits(entry.AllTimers));   // 40 minutes -> 0.75; each timer alone would give 0.25 + 0.25 + 0.5 = 1.00
        }
    }
}
