// Stand-in for the Windows Task Scheduler wrapper this program calls (held by no part): written from this program's calls.
using System;

namespace TelveTro.Common.TaskScheduler
{
	/// <summary>Runs the task on the given days of every week at the time of RunDate.</summary>
	public class WeeklyTrigger : StartableTrigger
	{
		public WeeklyTrigger(DateTime runDate, DaysOfTheWeek weekDays) : base(runDate) { WeekDays = weekDays; }

		public DaysOfTheWeek WeekDays { get; set; }
	}
}
