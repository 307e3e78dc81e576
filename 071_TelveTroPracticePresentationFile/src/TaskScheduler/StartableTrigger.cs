// Stand-in for the Windows Task Scheduler wrapper this program calls (held by no part): written from this program's calls.
using System;

namespace TelveTro.Common.TaskScheduler
{
	/// <summary>A trigger that starts the task at a time of day (RunDate holds the first date and the time).</summary>
	public abstract class StartableTrigger
	{
		protected StartableTrigger(DateTime runDate) { RunDate = runDate; }

		public DateTime RunDate { get; set; }
	}
}
