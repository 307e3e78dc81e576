// Stand-in for the Windows Task Scheduler wrapper this program calls (held by no part): written from this program's calls.
// ScheduledBackupTaskModel names it Common.Controls.TaskScheduler.TaskCompatibility.
namespace TelveTro.Common.Controls.TaskScheduler
{
	/// <summary>The scheduler format a task is stored in: V1 (older Windows) or V2.</summary>
	public enum TaskCompatibility
	{
		V1,
		V2
	}
}
