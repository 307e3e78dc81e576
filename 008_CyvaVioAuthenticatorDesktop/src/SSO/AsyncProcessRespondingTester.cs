/*
 * Tracks candidate processes together with a username, email and token, and works out in the
 * background which of them respond. Adding a candidate or clearing the list starts one endless
 * loop, if it is not running yet. The loop wakes on each add, remove or clear signal and tests
 * every entry still in the Unknown state. A process passes if its main window responds or, when
 * the entry asks for it, if one of its top-level windows answers a registered window message with
 * the expected value. Each result is written back to the shared dictionary and a second event is
 * signalled, so callers can wait and then query responding ids or their data.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using CyvaVio.Authenticator.Desktop.Utilities;

namespace CyvaVio.Authenticator.Desktop.SSO
{
    static class AsyncProcessRespondingTester
    {
        /// <summary>
        /// Entries are replaced rather than edited: a copy is changed and written with TryUpdate
        /// against the value read, so a concurrent change or removal wins.
        /// </summary>
        private struct ProcessData
        {
            public ProcessStatus status;
            public string username;
            public string email;
            public string jwt;
            public bool useAlivenessTestMsg;
        }

        private static uint alivenessTestMsg = NativeMethods.RegisterWindowMessage("SSO_AlivenessTestMessage");
        private static readonly ConcurrentDictionary<int, ProcessData> processes = new ConcurrentDictionary<int, ProcessData>();
        /// <summary>
        /// An auto-reset event, so several signals before the loop wakes collapse into one wake. No
        /// entry is lost, because the loop rescans every key.
        /// </summary>
        private static readonly AutoResetEvent processesAddedOrRemoved = new AutoResetEvent(false);
        private static readonly Log log = new Log(typeof(AsyncProcessRespondingTester));
        /// <summary>
        /// Set after each status the tester writes, and reset by Clear so an old result does not
        /// wake a waiter.
        /// </summary>
        private static readonly AutoResetEvent processAsyncUpdated = new AutoResetEvent(false);

        private static Task processRespondingTesterTask = null;
        /// <summary>
        /// Written by WindowEnumProc during EnumWindows and read back once the enumeration returns.
        /// </summary>
        private static bool processRespondingThruAlivenessTestMessage = false;

        public static void Clear()
        {
            GuaranteeTaskLaunched();
            processes.Clear();
            processesAddedOrRemoved.Set();
            // Entries removed here but already under test fail their TryUpdate, so they do not
            // signal this event.
            processAsyncUpdated.Reset();
        }

        public static void RemoveCandidateProcessId(int processId)
        {
            ProcessData toRemove;

            if (processes.TryRemove(processId, out toRemove))
            {
                processesAddedOrRemoved.Set();
            }
        }

        public static void AddCandidateProcessId(int processId, string username, string email, string jwt, bool useAlivenessTestMsg)
        {
            GuaranteeTaskLaunched();

            // A duplicate id is ignored, keeping its existing data and status, and raises no
            // signal.
            if (processes.TryAdd(processId, new ProcessData { status = ProcessStatus.Unknown, username = username, email = email, jwt = jwt, useAlivenessTestMsg = useAlivenessTestMsg }))
            {
                processesAddedOrRemoved.Set();
            }
        }

        public static void MarkProcessUnusable(int processId)
        {
            ProcessData pd;

            if (processes.TryGetValue(processId, out pd))
            {
                ProcessData newPd = pd;

                newPd.status = ProcessStatus.Unusable;
                // Unusable is neither Unknown nor Responding, so the entry is not retested and no
                // query returns it. The write is skipped if the tester changed the entry after the
                // read.
                processes.TryUpdate(processId, newPd, pd);
            }
        }

        public static ICollection<int> RespondingProcessIds()
        {
            var processIds = new List<int>();

            foreach (var key in processes.Keys)
            {
                ProcessData pd;

                if (processes.TryGetValue(key, out pd) && pd.status == ProcessStatus.Responding)
                {
                    processIds.Add(key);
                }
            }

            return processIds;
        }

        public static bool TryGetRespondingProcessData(int processId, out string username, out string email, out string jwt)
        {
            ProcessData pd;

            if (processes.TryGetValue(processId, out pd) && pd.status == ProcessStatus.Responding)
            {
                username = pd.username;
                email = pd.email;
                jwt = pd.jwt;

                return true;
            }
            else
            {
                // Empty strings rather than null are returned whenever the id is missing or not
                // Responding.
                username = string.Empty;
                email = string.Empty;
                jwt = string.Empty;

                return false;
            }
        }

        public static void WaitForProcessUpdated(int millisecondsTimeout)
        {
            // The result of WaitOne is discarded, so a caller cannot tell a signal from a timeout
            // and must query again.
            processAsyncUpdated.WaitOne(millisecondsTimeout);
        }

        private static void GuaranteeTaskLaunched()
        {
            if (processRespondingTesterTask == null)
            {
                processRespondingTesterTask = Task.Factory.StartNew(ProcessRespondingTester);
            }
        }

        private static void ProcessRespondingTester()
        {
            try
            {
                // Setting a thread's name can throw, for example on a pool thread that already has
                // one. A failure only leaves the thread unnamed.
                Thread.CurrentThread.Name = Assembly.GetExecutingAssembly().GetName().Name + ": " + MethodBase.GetCurrentMethod().Name;
            }
            catch
            {
                // ignore
            }

            while (true)
            {
                if (processesAddedOrRemoved.WaitOne())
                {
                    foreach (var key in processes.Keys)
                    {
                        ProcessData pd;

                        // Only Unknown entries are tested, so each id is tested once per add. An
                        // id must be removed and added again to be retested.
                        if (processes.TryGetValue(key, out pd) && pd.status == ProcessStatus.Unknown)
                        {
                            ProcessRespondingTest(key);
                        }
                    }
                }
            }
        }

        private static void ProcessRespondingTest(int processId)
        {
            ProcessData pd;

            if (processes.TryGetValue(processId, out pd))
            {
                bool responding = false;

                try
                {
                    var process = Process.GetProcessById(processId);

                    // && binds tighter than ||, so a process passes on a responsive main window,
                    // or else on the message test when the entry allows it. If GetProcessById
                    // throws for a process that has exited, responding stays false.
                    responding = process != null
                        && (process.MainWindowHandle != System.IntPtr.Zero && process.Responding || pd.useAlivenessTestMsg && ProcessRespondingWithAlivenessTestMessage(processId));
                }
                catch
                {
                    // ignore
                }

                ProcessData newPd = pd;

                newPd.status = responding ? ProcessStatus.Responding : ProcessStatus.NotResponding;

                // This fails if the entry was removed or marked Unusable during the test. The new
                // status is then dropped and no update is signalled.
                if (processes.TryUpdate(processId, newPd, pd))
                {
                    processAsyncUpdated.Set();
                }
            }
        }

        private static bool ProcessRespondingWithAlivenessTestMessage(int processId)
        {
            log.LogInfo(string.Format("ProcessRespondingWithAlivenessTestMessage::called for pid: {0}", processId));
            processRespondingThruAlivenessTestMessage = false;

            // The static initializer may have got 0, so registration is retried here.
            if (alivenessTestMsg == 0)
                alivenessTestMsg = NativeMethods.RegisterWindowMessage("SSO_AlivenessTestMessage");

            if (alivenessTestMsg == 0)
            {
                log.LogInfo("ProcessRespondingWithAlivenessTestMessage::failed to RegisterWindowMessage");
                return false;
            }

            try
            {
                // The process id travels to the callback in lParam, and enumeration stops when the
                // callback returns false.
                NativeMethods.EnumWindows(WindowEnumProc, new System.IntPtr(processId));
            }
            catch
            {
                // ignore
            }

            return processRespondingThruAlivenessTestMessage;
        }

        private static bool WindowEnumProc(System.IntPtr hWnd, System.IntPtr lParam)
        {
            var processId = lParam.ToInt32();

            uint pid;
            NativeMethods.GetWindowThreadProcessId(hWnd, out pid);

            // Windows of other processes are skipped and enumeration continues.
            if (pid != processId)
            {
                return true;
            }

            System.IntPtr lResult;

            const uint timeout = 5000;

            // The call can block for up to 5000 ms for each window of the process.
            int res = NativeMethods.SendMessageTimeout(hWnd, alivenessTestMsg, System.IntPtr.Zero, System.IntPtr.Zero, 0, timeout, out lResult);

            log.LogInfo(string.Format("WindowEnumProc::called SendMessage: {0}, pid: {1}, res: {2}, lResult: {3}", hWnd, pid, res, lResult.ToInt32()));

            // Each matching window overwrites the flag, so after a full pass it holds the reply of
            // the last window checked.
            processRespondingThruAlivenessTestMessage = (res != 0) && (0xBEEF == lResult.ToInt32());

            // Returning false on the first good reply stops EnumWindows, leaving the flag true.
            return !processRespondingThruAlivenessTestMessage;
        }

        private enum ProcessStatus
        {
            Unknown = 0,
            Responding = 1,
            NotResponding = 2,
            Unusable = 3,
        }

    }
}
