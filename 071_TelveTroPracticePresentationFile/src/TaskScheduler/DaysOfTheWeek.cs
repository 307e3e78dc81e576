// Stand-in for the Windows Task Scheduler wrapper this program calls (held by no part): written from this program's calls.
using System;

namespace TelveTro.Common.TaskScheduler
{
	[Flags]
	public enum DaysOfTheWeek : short
	{
		Sunday = 0x1,
		Monday = 0x2,
		Tuesday = 0x4,
		Wednesday = 0x8,
		Thursday = 0x10,
		Friday = 0x20,
		Saturday = 0x40
	}
}
