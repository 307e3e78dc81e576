using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

namespace CyvaVio.Authenticator.Desktop
{
    internal class Log
    {
        private readonly System.Type type;

        public static string LastError { get; private set; }

        private static bool LoggingEnabled => !string.IsNullOrWhiteSpace(LogFilePath);

        private static string LogFilePath { get; set; }

        private static bool CheckLoggingEnabled { get; set; } = true;

        public Log(System.Type type = null)
        {
            this.type = type ?? typeof(Log);
            // Only the first Log constructed in the process looks for a log file, so a file
            // created later enables logging only after a restart.
            if (CheckLoggingEnabled)
            {
                CheckLoggingEnabled = false;
                var dllDirectoryPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                var baseName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
                // Per-user file, e.g. X.dll run by u1 gives X.u1 beside the DLL; it takes
                // precedence over the shared X.logcsi. With neither present, file logging stays
                // off.
                var personalizedFilePath = Path.Combine(dllDirectoryPath, $"{baseName}.{System.Environment.UserName}");
                if (File.Exists(personalizedFilePath))
                {
                    LogFilePath = personalizedFilePath;
                }
                else
                {
                    var publicFilePath = Path.Combine(dllDirectoryPath, $"{baseName}.logcsi");
                    if (File.Exists(publicFilePath))
                    {
                        LogFilePath = publicFilePath;
                    }
                }
            }
        }

        private void WriteLine(string s)
        {
            // Trace output depends only on the environment variable, independently of the log
            // file.
            if (string.Equals(System.Environment.GetEnvironmentVariable(Constants.EnvironmentVariableLog), Constants.EnvironmentVariableLogValueTrace, System.StringComparison.OrdinalIgnoreCase))
            {
                Trace.WriteLine(s, type.FullName);
            }
            if (LoggingEnabled)
            {
                WriteToLogFile(s);
            }
        }

        public void LogError(string s)
        {
            // Recorded even when no output is enabled.
            LastError = s;
            WriteLine("ERROR: " + s);
        }

        public void LogWarning(string s)
        {
            WriteLine("WARNING: " + s);
        }

        public void LogInfo(string s)
        {
            WriteLine("INFO: " + s);
        }

        /// <summary>
        /// A sharing violation is retried every 100 ms with no limit until the write succeeds; any
        /// other failure silently drops the line.
        /// </summary>
        private void WriteToLogFile(string s)
        {
            // Intention: Add a retry to log file writing to avoid race condition (two authenticator processes trying to write the logs at the same time).
            //Solution: The exceptions we would like to catch are Sharing Violation exceptions(System.IO.IOPermission). Sync to the HResult property of exceptions
            //(which is the same as COR_E_IO APIs' HResult: https://msdn.microsoft.com/en-us/library/system.ioexception.hresult.aspx), and we don't want to write other expcetions,
            //because authenticator should noy be exposing any exceptions we aren't specificly handling.
            while (true)
            {
                try
                {
                    using (var logFile = new StreamWriter(LogFilePath, true))
                    {
                        // A UTC round-trip timestamp plus process and thread IDs let lines from
                        // concurrent processes be told apart.
                        string finalString = $"{System.DateTime.UtcNow.ToString("O")} | pid:{Process.GetCurrentProcess().Id} | tid:{Thread.CurrentThread.ManagedThreadId} | {s}";
                        logFile.WriteLine(finalString);
                        break;
                    }
                }
                catch (IOException ioException)
                {
                    int hr = 0;
                    try
                    {
                        // If this throws, hr stays 0, which is treated as a non-sharing error and
                        // ends the loop.
                        hr = Marshal.GetHRForException(ioException);
                    }
                    catch { }

                    if (hr != Constants.ERROR_SHARING_VIOLATION)
                    {
                        break;
                    }
                    Thread.Sleep(Constants.SharingViolationRetryMilliseconds);
                }
                // ReSharper disable once EmptyGeneralCatchClause
                catch
                {
                    break;
                }
            }
        }
    }
}
