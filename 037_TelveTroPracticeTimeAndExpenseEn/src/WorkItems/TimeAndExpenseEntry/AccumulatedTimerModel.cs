/*
 * Formats a timer's start, end, elapsed and accumulated values as culture-aware display strings,
 * reading TimerStartUtc and ElapsedSeconds from the base TimerModel. Start and end moments are
 * converted from UTC to local time before formatting. Durations are cut down to hours, minutes and
 * seconds.
 */
using System;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Common;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    public class AccumulatedTimerModel : TimerModel
    {
        public TimeSpan AccumulatedTimeSpan { get; set; }

        public string AccumulatedTime
        {
            get
            {
                // Whole days and fractions of a second are dropped, so 1 day 2:03:04.5 is shown as
                // 02:03:04.
                TimeSpan tempTime = new TimeSpan(AccumulatedTimeSpan.Hours, AccumulatedTimeSpan.Minutes, AccumulatedTimeSpan.Seconds);
                return tempTime.ToString("c", Formatter.CurrentCulture);
            }
        }

        public string ElapsedTime
        {
            get
            {
                // The difference is simply ElapsedSeconds as a TimeSpan; for example, 3725 seconds
                // gives 01:02:05.
                TimeSpan tempTime = TimerStartUtc.AddSeconds(ElapsedSeconds) - TimerStartUtc;
                tempTime = new TimeSpan(tempTime.Hours, tempTime.Minutes, tempTime.Seconds);
                return tempTime.ToString("c", Formatter.CurrentCulture);
            }
        }

        public string StartDate
        {
            get 
            {
                DateTime utcStartTime = TimerStartUtc;
                return utcStartTime.ToLocalTime().ToString("d", Formatter.CurrentCulture);
            }
        }

        public string StartTime
        {
            get
            {
                DateTime utcStartTime = TimerStartUtc;
                return utcStartTime.ToLocalTime().ToString("T", Formatter.CurrentCulture);
            }
        }
        public string EndTime
        {
            get
            {
                // A missing or zero ElapsedSeconds value reads as 0 here, and the end time is then
                // left blank.
                if (GetValue_Int(TimerEntity.ElapsedSeconds, 0) == 0)
                {
                    return string.Empty;
                }

                DateTime utcStartTime = TimerStartUtc.ToLocalTime();
                DateTime utcEndTime = utcStartTime.AddSeconds(ElapsedSeconds);

                // Despite the names, both values are local times, and only the day of the month is
                // compared. A start at 23:30 plus 3600 seconds crosses midnight, so the result is
                // the end date followed by 00:30:00.
                if (utcStartTime.Day != utcEndTime.Day)
                {
                    return utcEndTime.ToString("d", Formatter.CurrentCulture) + " " + utcEndTime.ToString("T", Formatter.CurrentCulture);
                }

                return utcEndTime.ToString("T", Formatter.CurrentCulture);
            }
        }

        public AccumulatedTimerModel()
        {
        }
    }
}
