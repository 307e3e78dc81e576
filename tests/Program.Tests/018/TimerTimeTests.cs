/*
 * Checks how timer hours are totalled across a list of timer models backed by DataRows, and the
 * elapsed and total time columns added to a table of running timers. Each model reads its seconds
 * and rounding settings from its DataSourceRow, so the table's columns must exist before the rows
 * are added.
 */
using System;
using System.Data;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using Xunit;

namespace Program.Tests.P018
{
    /// <summary>The hours that stopped and running timers report.</summary>
    public class TimerTimeTests
    {
        [Fact]
        public void AccumulatedSecondsAreSettledWhenALaterTimerRoundsOtherwise()
        {
            var table = new DataTable("Timer");
            table.Columns.Add(TimerEntity.ElapsedSeconds.ColumnName, typeof(int));
            table.Columns.Add(TimerEntity.RoundingMethodKey.ColumnName, typeof(int));
            table.Columns.Add(TimerEntity.RoundingIncrement.ColumnName, typeof(decimal));
            table.Columns.Add(TimerEntity.AccumulateTimeBeforeRounding.ColumnName, typeof(bool));
            // The first timer has 600 seconds, standard rounding to quarter hours, and
            // accumulation on. The second has 3600 seconds, always-round-up to whole hours, and
            // accumulation off.
            var timers = new ModelList<TimerModel>
            {
                new TimerModel { DataSourceRow = table.Rows.Add(600, (int)RoundingMethod.StandardRounding, 0.25m, true) },
                new TimerModel { DataSourceRow = table.Rows.Add(3600, (int)RoundingMethod.AlwaysRoundUp, 1m, false) },
            };

            // 10 minutes round to 0.25 hours by the first timer's rule; the second timer adds its own hour once.
            Assert.Equal(1.25m, TimerModel.GetTimerUnits(timers));
        }

        [Fact]
        public void ATimerRunningForMoreThanADayKeepsTheWholeDays()
        {
            var table = new DataTable("ActiveTimersTable");
            table.Columns.Add("StartTime", typeof(DateTime));
            table.Columns.Add("Units", typeof(decimal));
            // The start is 26 hours before now, and Units already holds 1 hour.
            table.Rows.Add(DateTime.UtcNow.AddHours(-26), 1m);

            // AddTimeColumns gets the names of the two columns to add, then the start and units
            // columns it reads.
            StaffActiveTimersData.AddTimeColumns(table, "ElapsedTime", "TotalTime", "StartTime", "Units");

            // 26 elapsed hours are one whole day plus 2 hours, so Days is 1. The total adds the 1
            // unit hour, giving 27.
            Assert.Equal(1, ((TimeSpan)table.Rows[0]["ElapsedTime"]).Days);
            Assert.Equal(27, (int)((TimeSpan)table.Rows[0]["TotalTime"]).TotalHours);
        }
    }
}
