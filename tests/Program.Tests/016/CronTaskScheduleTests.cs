/*
 * Checks a notification cron task's schedule: a new task first fires about twenty seconds after it
 * is built, and recomputing from a base time sets the next fire sixty seconds later.
 */
using System;
using TelveTro.Practice.Core.Facade;
using Xunit;

namespace Program.Tests.P016
{
    public class CronTaskScheduleTests
    {
        [Fact]
        public void TheDesktopAlertCheckFirstRunsAfterTwentySecondsThenEveryMinute()
        {
            var before = DateTime.Now;
            var task = new ToastNotificationCronTask(null);

            Assert.InRange(task.NextFireTime, before.AddSeconds(20), DateTime.Now.AddSeconds(20));
            var baseTime = new DateTime(2026, 3, 1, 9, 0, 0);
            task.ComputeNextFireTime(baseTime);
            Assert.Equal(baseTime.AddSeconds(60), task.NextFireTime);
        }
    }
}
