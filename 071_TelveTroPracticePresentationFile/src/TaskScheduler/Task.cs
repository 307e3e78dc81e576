// Stand-in for the Windows Task Scheduler wrapper this program calls (held by no part): written from this program's calls.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TelveTro.Common.Controls.TaskScheduler;

namespace TelveTro.Common.TaskScheduler
{
	/// <summary>A scheduled task: the program it runs, its arguments, account and triggers.</summary>
	public class Task : IDisposable
	{
		private readonly List<StartableTrigger> _triggers = new List<StartableTrigger>();
		private string _password;

		internal Task(string name) { Name = name; Compatibility = TaskCompatibility.V2; }

		public string Name { get; private set; }
		public bool Enabled { get; set; }
		public string ApplicationName { get; set; }
		public string Parameters { get; set; }
		public string Comment { get; set; }
		public string AccountName { get; private set; }
		public TaskCompatibility Compatibility { get; private set; }
		public List<StartableTrigger> Triggers { get { return _triggers; } }

		public void SetAccountInformation(string accountName, string password)
		{
			AccountName = accountName;
			_password = password;
		}

		/// <summary>Writes the task to the scheduler, which is not available here.</summary>
		public void Save()
		{
			throw new COMException("The Task Scheduler service is not available.", unchecked((int)0x80040154));
		}

		public void Dispose() { _password = null; }
	}
}
