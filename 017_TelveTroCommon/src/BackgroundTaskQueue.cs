/*
 * Runs queued work one task at a time on a background thread and delivers each completion callback
 * on the synchronization context captured at construction. EnqueueTask appends to a FIFO list and
 * calls ProcessQueuedTasks, which starts the head task only when none is running. When the work
 * ends, RunBackgroundTask posts RunForegroundCompletionAction, which clears the current task, runs
 * the callback and calls ProcessQueuedTasks again. The list, the current task and the completion
 * count are shared across threads and changed under the _sync lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using TelveTro.Common.Log;

namespace TelveTro.Common
{
    public class BackgroundTaskQueue
    {
        private readonly object _sync = new object();
        private readonly List<Task> _pendingTasks = new List<Task>();
        private readonly Action<Task> _runBackgroundTask;
        private Task _currentTask;
        private readonly SynchronizationContext _synchronizationContext;
        /// <summary>
        /// Counts dequeued tasks whose completion has not finished; with two tasks queued, starting
        /// the first makes it 1, its completion brings it to 0, and starting the second raises it
        /// to 1.
        /// </summary>
        private int _pendingCompletionCount;

        public BackgroundTaskQueue()
        {
            _runBackgroundTask = RunBackgroundTask;
            // Completions are posted to this context, so without one there is nowhere to deliver
            // them, hence the exception below.
            _synchronizationContext = SynchronizationContext.Current;

            if (_synchronizationContext == null)
            {
                throw new InvalidOperationException("No synchronization context defined. BackgroundTaskQueue is normally used from an application's message-handling thread.");
            }
        }

        public delegate void BackgroundTask(Func<bool> cancelled);

        public void EnqueueSkippableFunction<T>(Func<T> backgroundTask, Action<T> completionCallback)
        {
            var partialResult = default(T);
            EnqueueTask(
                cancelled =>
                {
                    if (!cancelled())
                        partialResult = backgroundTask();
                },
                cancelled =>
                {
                    // Since a task that threw never reaches its completion, completionCallback
                    // receives a value only when backgroundTask actually ran.
                    if (!cancelled)
                        completionCallback(partialResult);
                });
        }

        public void EnqueueTask(BackgroundTask backgroundTask, Action<bool> completionCallback)
        {
            lock (_sync)
            {
                TraceMsg("Enqueue background task");
                _pendingTasks.Add(new Task(backgroundTask, completionCallback));
            }
            ProcessQueuedTasks();
        }

        /// <summary>
        /// Returns without waiting: the running task sees the flag through its cancelled function,
        /// and each pending task later has its completion called with true instead of running.
        /// </summary>
        public void CancelAllTasksAsync()
        {
            lock (_sync)
            {
                TraceMsg("Cancel all tasks asynchronously.");
                foreach (var task in _pendingTasks)
                    task.Cancelled = true;
                if (_currentTask != null)
                    _currentTask.Cancelled = true;
            }
        }

        private class Task
        {
            public readonly BackgroundTask _backgroundTask;
            public readonly Action<bool> ForegroundCompletionAction;
            public Exception Error;
            /// <summary>
            /// Volatile because CancelAllTasksAsync writes it while the background thread reads it.
            /// </summary>
            public volatile bool Cancelled;

            public Task(BackgroundTask backgroundTask, Action<bool> foregroundPostCompletionAction)
            {
                _backgroundTask = backgroundTask;
                ForegroundCompletionAction = foregroundPostCompletionAction;
            }
        }

        [Conditional("TraceActivity")]
        private void TraceMsg(string fmt, params object[] args)
        {
            Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0}] {1}: {2}",
                Thread.CurrentThread.ManagedThreadId, GetType().Name,
                string.Format(CultureInfo.InvariantCulture, fmt, args)));
        }

        /// <summary>
        /// Monitor.Enter and Exit are used instead of lock so the lock can be released around a
        /// cancelled task's completion, keeping callback code from running while the lock is held.
        /// </summary>
        private void ProcessQueuedTasks()
        {
            Monitor.Enter(_sync);
            while (_currentTask == null && _pendingTasks.Count > 0)
            {
                // run the queued tasks in FIFO order
                var task = _pendingTasks[0];
                _pendingTasks.RemoveAt(0);
                checked
                {
                    ++_pendingCompletionCount;
                }

                if (task.Cancelled)
                {
                    // don't misreport a cancelled completion as a successful one
                    // synchronously call completion action for the cancelled task
                    Monitor.Exit(_sync);
                    task.ForegroundCompletionAction(true);
                    Monitor.Enter(_sync);
                    checked
                    {
                        --_pendingCompletionCount;
                    }
                }
                else
                {
                    // asynchronously start the background task
                    _currentTask = task;
                    // Runs RunBackgroundTask on another thread and returns at once; the end of the
                    // work is signalled only by the post in its finally block.
                    _runBackgroundTask.BeginInvoke(_currentTask, null, null);
                }
            }
            Monitor.Exit(_sync);
        }

        private void RunBackgroundTask(Task task)
        {
            TraceMsg("Begin background task");
            try {
                task._backgroundTask(() => task.Cancelled);
            }
            catch (Exception ex)
            {
                task.Error = ex;
            } // each background task needs an exception handler on the background thread
            finally
            {
                // Posted even after an exception, so _currentTask is cleared and the queue keeps
                // moving.
                _synchronizationContext.Post(RunForegroundCompletionAction, task);
            }
            TraceMsg("End background task");
        }

        private void RunForegroundCompletionAction(object arg)
        {
            lock (_sync)
            {
                TraceMsg("Begin background task post-processing");
                _currentTask = null;
            }
            // The next task is started only after this completion runs, so the completions of
            // cancelled tasks queued behind it come after it; it is started in finally, so an
            // exception does not stop the queue.
            var task = (Task)arg;
            try
            {
                // The background exception is rethrown on the context thread with its stack trace
                // kept, and that task's completion callback is not called.
                if (task.Error != null)
                {
                    ReflectionTools.PreserveStackTrace(task.Error);
                    throw task.Error;
                }
                task.ForegroundCompletionAction(task.Cancelled);
                TraceMsg("End background task post-processing");
                lock (_sync)
                {
                    checked
                    {
                        --_pendingCompletionCount;
                    }
                    Monitor.PulseAll(_sync);
                }
            }
            finally
            {
                ProcessQueuedTasks();
            }
        }

        /// <summary>
        /// Runs action at once, under the lock, when nothing is queued or awaiting completion;
        /// otherwise it runs as the completion of an empty task, whether or not that task was
        /// cancelled.
        /// </summary>
        protected void RunIfQueueEmptyOrEnqueueTask(Action action)
        {
            lock (_sync)
            {
                if (_pendingTasks.Count == 0 && _pendingCompletionCount == 0)
                {
                    action();
                    return;
                }
            }
            // Enqueue a dummy task to preserve the task order of previously queued tasks
            EnqueueTask(cancelled => { }, cancelled => action());
        }
    }
}
