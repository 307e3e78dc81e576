/*
 * Checks that ActiveTimerManager.RefreshData brings its local timers in line with what the server
 * returns. MemoryDataService.Install swaps in an in-memory data service whose "Get" answer returns
 * a Sheet_Entry table and a Timer table. The manager is a shared singleton, so the test clears it
 * before and after, and it unhooks its event handlers in finally. Tests in the "037 firm"
 * collection don't run in parallel with each other, so they don't disturb this shared state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Program.Tests.P059;
using TelveTro.Practice.Presentation.ActiveTimers;
using Xunit;

namespace Program.Tests.P076
{
    [Collection("037 firm")]
    public class ActiveTimerTests
    {
        [Fact]
        public void RefreshingDropsATimerStoppedElsewhereAndLeavesTheOpenOneAlone()
        {
            // On the server only timer 1 (of entry 10) is still open; timer 2 was stopped on another machine.
            var memory = MemoryDataService.Install();
            memory.Answers["Get"] = call =>
            {
                var data = new DataSet();
                var entries = data.Tables.Add("Sheet_Entry");
                entries.Columns.Add("sheet_entry_KEY", typeof(int));
                entries.Columns.Add("timer_KEY", typeof(int));
                entries.Rows.Add(10, 1);
                var timers = data.Tables.Add("Timer");
                // The Timer table is keyed on timer_KEY and holds only timer 1.
                timers.PrimaryKey = new[] { timers.Columns.Add("timer_KEY", typeof(int)) };
                timers.Columns.Add("user_name");
                timers.Rows.Add(1, "ann");
                return data;
            };
            var manager = ActiveTimerManager.Instance;
            manager.Clear();
            // Two timers are known locally: 1 on entry 10 and 2 on entry 20.
            manager.AddTimer(1, 10, "ann", false, null);
            manager.AddTimer(2, 20, "ann", false, null);
            var events = new List<string>();
            EventHandler<ActiveTimerEventArgs> started = (s, e) => events.Add("start " + e.TimerKey);
            EventHandler<ActiveTimerEventArgs> stopped = (s, e) => events.Add("stop " + e.TimerKey);
            manager.TimerStarted += started;
            manager.TimerStopped += stopped;
            try
            {
                manager.RefreshData();
                // Exactly one stop event is expected, for timer 2. Timer 1 was already known, so
                // refreshing raises no start event for it.
                Assert.Equal(new[] { "stop 2" }, events);
                Assert.Equal(new[] { 1 }, manager.ActiveTimers.Select(t => t.TimerKey));
            }
            finally
            {
                manager.TimerStarted -= started;
                manager.TimerStopped -= stopped;
                manager.Clear();
            }
        }
    }
}
