using System;
using System.Collections;
using System.Diagnostics;
using System.Threading;

namespace TelveTro.Common{
	/// <summary> Keeps track of CronTasks in the app. It coordinates with a timer. If you decide
	/// to Dispose of the entire CronTaskManager, call Enable(false) before calling Dispose().
	/// 
	/// Note that you should arrange for your CronTasks to throw away all references
	/// when they are done, else they'll hang around forever.</summary>
	public class CronTaskManager : IDisposable
    {
		private Timer _timer;
		private const int NormalPeriod = 1000;  // i.e. one second.
		private const int MinimumPeriod = 10;

		private readonly ArrayList _tasks = new ArrayList();
		private int _currentTask;
		private int _currentPeriod = NormalPeriod;

		private static readonly CronTaskManager _instance = new CronTaskManager();
		public static CronTaskManager Instance { get { return _instance; } }

		private bool _enabled;

		private CronTaskManager() { Enable(true); }

		// tell the timer to start or stop pulsing
		public void Enable(bool enable)
		{
			// The lock keeps the timer from being swapped while a callback is running on another
			// thread.
			lock (this) {
				if (_enabled == enable) return;
				if (enable) {
					TimerCallback timerDelegate = DoCallbackActions;
					// The timer is created stopped and then armed once, so each tick is scheduled
					// by hand.
					_timer = new Timer(timerDelegate, null, Timeout.Infinite, Timeout.Infinite);  // start with timer disabled
					RestartTimer(_currentPeriod);
				} else {
					_timer.Dispose();
					_timer = null;
				}
			}
			_enabled = enable;
		}

		private void RestartTimer(int milliseconds)
		{
			if (_timer == null) return;
			_currentPeriod = milliseconds;
			if (_currentPeriod < MinimumPeriod)
				_currentPeriod = MinimumPeriod;
			// A single due time with no period means the next tick is set only after the current
			// callback finishes, so callbacks never overlap.
			if (!_timer.Change(_currentPeriod, Timeout.Infinite)) {  // don't do the repeat thing
				Trace.WriteLine(GetType().FullName + ": timer was disposed out from under us");
			}
		}

		/// <summary>
		/// Tasks are visited round-robin; the index wraps to 0 past the end and stays 0 when the
		/// list is empty.
		/// </summary>
		private void AdvanceCurrentTaskIndex()
		{
			if (_tasks.Count == 0)
				_currentTask = 0;
			_currentTask ++;
			if (_currentTask >= _tasks.Count)
				_currentTask = 0;
		}
		
		// is run by the timer, but running in another thread.
		internal void DoCallbackActions(Object state)
		{
			lock (this) {
				if (_timer == null) return; // for some reason this can happen
				if (_tasks.Count == 0) {
					RestartTimer(NormalPeriod);
					return;
				}

				// The loop fires at most one task per tick and stops after one full pass with
				// nothing fired.
				var firstTask = _currentTask;
			    bool wasFired;
			    do {
			        var task = (CronTask) _tasks[_currentTask];
			        if (task.NextFireTime <= DateTime.Now) {
			            if (task.Enable) {
			                task.Fire();
			                wasFired = true;
			            } else {
			                wasFired = false;
			            }
			            // The next fire time is recomputed even for a disabled task, so it is not
			            // checked again at every tick.
			            task.ComputeNextFireTime(DateTime.Now); 
			        } else {
			            wasFired = false;
			        }
			        AdvanceCurrentTaskIndex();
			    } while (!wasFired && _currentTask != firstTask);
			    // After a firing, the next tick comes in 10 ms so other due tasks run soon; an
			    // idle tick waits one second.
			    if (wasFired) {
			        RestartTimer(MinimumPeriod);
			        return;
			    }
			    RestartTimer(NormalPeriod);
			}//lock
		}


		private int FindTaskIndex(Guid id)  
		{
			var i = -1;
			for (var idx=0; idx<_tasks.Count; idx++) {
				var task = (CronTask)_tasks[idx];
				if (task.Id != id) continue;
				i = idx;
				break;
			}
			return i;
		}

		public CronTask FindTask(Guid id)
		{
			var indx = FindTaskIndex(id);
			return indx >= 0 ? (CronTask) _tasks[indx] : null;
		}

		public Guid AddTask(CronTask task)
		{
			if (task == null) return Guid.Empty;
			// Adding the same task twice does nothing and returns its existing Id; a null task
			// gives Guid.Empty.
			lock (this) {
				if (FindTaskIndex(task.Id) < 0)
					_tasks.Add(task);
			}
			return task.Id;
		}

		public void RemoveTask(CronTask task)
		{
			if (task == null) return;
			RemoveTask(task.Id);
		}

		public void RemoveTask(Guid id)
		{
			lock (this) {
				var idx = FindTaskIndex(id);
				if (idx < 0) return;
				_tasks.RemoveAt(idx);

				// adjust the current task index appropriately

				if (idx == _currentTask) {  // we removed the current task
					// When the current task is removed, the index already points at the next one,
					// unless that was the end, when it wraps to 0.
					if (_tasks.Count == 0 || _tasks.Count <= _currentTask) {  // we removed the last one
						_currentTask = 0;
					}
				} else if (_tasks.Count <= _currentTask) {  // the current index is now past the end
					_currentTask = _tasks.Count - 1;
				}

			}//lock
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	
		private bool _disposed;
		
		private void Dispose(bool disposing)
		{
			if (!_disposed) {
				if ( disposing)  {
					// Release disposable objects.
					if (_timer != null)
						_timer.Dispose();
					foreach (var o in _tasks)
						if (o is IDisposable) (o as IDisposable).Dispose();
				}
			}
			_disposed = true;
		}
		#endregion
	}
}
