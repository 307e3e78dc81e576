/*
 * Contract for a component that opens and closes an outside application, with cancelable events
 * before each step, notices after, and a signal to stop a timer.
 */
using System;
using System.ComponentModel;

namespace TelveTro.Practice.Presentation.ActiveTimers
{
	public interface IExternalProcess : IComponent, IDisposable
	{
		event EventHandler ApplicationOpened;
		event EventHandler ApplicationClosed;
		event CancelEventHandler ApplicationClosing;
		event CancelEventHandler ApplicationOpening;

	    event EventHandler StopTimerEvent;

		bool Open(string path);
        bool Open();
		bool Close();

		bool ValidatePath();

		string Path { get; set; }
        string ProcessName { get; }
		string UserName { get; }

		string AppPath { get; }
	}
}
