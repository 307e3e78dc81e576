// Stand-in for the Windows Task Scheduler wrapper this program calls (held by no part): written from this program's calls.
using System;

namespace TelveTro.Common.TaskScheduler
{
	/// <summary>Runs the task every day at the time of RunDate.</summary>
	public class DailyTrigger : StartableTrigger
	{
		public DailyTrigger(DateTime runDate) : base(runDate) { }
	}
}
