// Stand-in for the Windows Task Scheduler wrapper this program calls (held by no part): written from this program's calls.
using System;
using System.Runtime.InteropServices;

namespace TelveTro.Common.TaskScheduler
{
	/// <summary>The task folder of a (local or \\remote) machine's Task Scheduler. The scheduler service cannot be
	/// reached from this build, so opening it fails as on a machine without one; callers catch and report it.</summary>
	public class ScheduledTasks : IDisposable
	{
		private const int ClassNotRegistered = unchecked((int)0x80040154);

		public ScheduledTasks() : this(null) { }

		public ScheduledTasks(string computerName)
		{
			throw new COMException("The Task Scheduler service is not available" +
				(string.IsNullOrEmpty(computerName) ? "." : " on " + computerName + "."), ClassNotRegistered);
		}

		/// <summary>Opens the named task; null when there is none.</summary>
		public Task OpenTask(string name) { return null; }

		/// <summary>Creates a new, unsaved task with the given name.</summary>
		public Task CreateTask(string name) { return new Task(name); }

		public void Dispose() { }
	}
}
