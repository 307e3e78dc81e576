namespace TelveTro.Common.Log
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;

    using TelveTro.Common.Constants;

    /// <summary>
    /// Provides logging methods to trace writing to all log listeners.
    /// </summary>
    [ComVisible(false)]
    public static class Logger
    {
        private const string ArchivedLogsFolder = "EmailedLogsArchive";

        /// <summary>
        /// Moves the current log files into the archive folder, replacing any previously archived logs.
        /// </summary>
        /// <param name="language">the culture used for the error message</param>
        /// <returns>an error message if archiving failed; otherwise null</returns>
        public static string ArchiveEmailedLogs(CultureInfo language)
        {
            // The XML sink wins when both are registered; its files are the ones archived.
            LogFileBase logFile = XmlSink ?? (LogFileBase)TextSink;
            if (logFile == null)
            {
                // may be running from a non SAKS client.
                return null;
            }
            // Reading LogFiles assumes it yields an array; an empty array means nothing to
            // archive.
            var logFiles = logFile.LogFiles;
            if (logFiles.Length == 0)
            {
                return null;
            }
            try
            {
                // The archive folder sits beside the first log file, so all log files are taken to
                // share one directory.
                var emailedLogsPath = Path.Combine(logFiles[0].Directory.FullName, ArchivedLogsFolder);
                // Any earlier archive is deleted whole, so only the most recently emailed set is
                // kept.
                if (Directory.Exists(emailedLogsPath))
                {
                    Directory.Delete(emailedLogsPath, true);
                }
                Directory.CreateDirectory(emailedLogsPath);
                // Files that no longer exist are skipped rather than failing the whole move.
                foreach (var existingEmailLogFile in logFiles)
                {
                    if (existingEmailLogFile.Exists)
                    {
                        existingEmailLogFile.MoveTo(Path.Combine(emailedLogsPath, existingEmailLogFile.Name));
                    }
                }
            }
            catch (Exception exception)
            {
                // Any IO failure becomes a localized message for the caller instead of an
                // exception; files already moved stay moved.
                return StringFormatter.Format(CommonStrings.Logger_Error(language), exception.Message);
            }
            return null;
        }

        /// <summary>
        /// Sets the user in this trace listener
        /// </summary>
        /// <param name="user">the user to set</param>
        public static void SetUser(string user)
        {
            UpdateListenerProperty("User", user);
        }

        /// <summary>
        /// Sets the database in this trace listener
        /// </summary>
        /// <param name="database">the database to set</param>
        public static void SetDatabase(string database)
        {
            UpdateListenerProperty("Database", database);
        }

        /// <summary>
        /// Sets the extended property
        /// </summary>
        /// <param name="property">Property to check for existance</param>
        /// <param name="propertyValue">value to set</param>
        public static void SetExtendedProperty(string property, string propertyValue)
        {
            UpdateListenerProperty(property, propertyValue);
        }

        /// <summary>
        /// Removes the named property from every sink that holds it; names not present are ignored.
        /// </summary>
        public static void RemoveExtendedProperty(string property)
        {
            GetListener().RemoveExtendedProperty(property);
        }

        /// <summary>
        /// True when at least one log file of the preferred sink exists on disk; false when no sink
        /// is registered or LogFiles is null.
        /// </summary>
        public static bool EmailLogFilesAvailable
        {
            get
            {
                var renderer = XmlSink ?? (LogFileBase)TextSink;
                if (renderer != null)
                {
                    var files = renderer.LogFiles;
                    if (files != null)
                    {
                        foreach (var logFile in files)
                        {
                            if (logFile.Exists)
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Diagnostic messages are written whatever the switch level, unlike Warning, Info and
        /// Verbose.
        /// </summary>
        public static void Diagnostic(string message)
        {
            Trace.WriteLine(message, LogLevelDiagnostic);
        }

        /// <summary>
        /// Logs a message using the Error category.
        /// </summary>
        /// <param name="ex">the exception to log</param>
        public static void Error(Exception ex)
        {
            TraceWriteLine(ex, LogLevelError);
        }

        /// <summary>
        /// Logs a message using the Error category.
        /// </summary>
        /// <param name="message">The message</param>
        public static void Error(string message)
        {
            Trace.WriteLine(message, LogLevelError);
        }

        /// <summary>
        /// Logs a message using the Warning category.
        /// </summary>
        /// <param name="message">The message</param>
        public static void Warning(string message)
        {
            // Warning and above pass at Warning, Info and Verbose levels; the default Error level
            // drops them here.
            if (GetListener().Switch.Level >= TraceLevel.Warning)
            {
                Trace.WriteLine(message, LogLevelWarning);
            }
        }

        /// <summary>
        /// Logs a message using the Warning category.
        /// </summary>
        /// <param name="ex">the exception to log</param>
        public static void Warning(Exception ex)
        {
            if (GetListener().Switch.Level >= TraceLevel.Warning)
            {
                TraceWriteLine(ex, LogLevelWarning);
            }
        }

        /// <summary>
        /// Logs a message using the Information category.
        /// </summary>
        /// <param name="message">The message</param>
        public static void Info(string message)
        {
            if (GetListener().Switch.Level >= TraceLevel.Info)
            {
                Trace.WriteLine(message, LogLevelInformation);
            }
        }

        /// <summary>
        /// Logs a message using the Information category.
        /// </summary>
        /// <param name="ex">the exception to log</param>
        public static void Info(Exception ex)
        {
            if (GetListener().Switch.Level >= TraceLevel.Info)
            {
                TraceWriteLine(ex, LogLevelInformation);
            }
        }

        /// <summary>
        /// Logs a message using the Verbose category.
        /// </summary>
        /// <param name="message">The message</param>
        public static void Verbose(string message)
        {
            if (GetListener().Switch.Level >= TraceLevel.Verbose)
            {
                Trace.WriteLine(message, LogLevelVerbose);
            }
        }

        /// <summary>
        /// Logs an exception using the Error category.
        /// </summary>
        /// <param name="ex">the exception to log</param>
        public static void System(Exception ex)
        {
            TraceWriteLine(ex, LogLevelError);
        }

        /// <summary>
        /// Logs a message using the System category.
        /// </summary>
        /// <param name="message">The message</param>
        public static void System(string message)
        {
            Trace.WriteLine(message, LogLevelSystem);
        }

        /// <summary>
        /// Converts an instance of an Exception into a test message suitable for logging.  The supplied Exception may
        /// have extended properties and / or an inner exception (which may in turn have extended properties) defined.
        /// It is unlikely that CLS-compliant .NET exceptions will have extended properties; however, com+ exceptions
        /// usually do, so this logic is designed to handle both cases generically.
        /// </summary>
        /// <param name="ex">the exception</param>
        /// <param name="seenExceptions">set of exceptions already formatted, so the same instance is not formatted twice.</param>
        /// <returns></returns>
        public static string FormatException(Exception ex, HashSet<Exception> seenExceptions = null)
        {
            // A fresh set is made per top-level call so recursion through inner exceptions and
            // properties shares one set.
            if (seenExceptions == null)
            {
                seenExceptions = new HashSet<Exception>();
            }
            // Add returns false for an instance already formatted, which stops cycles between
            // exceptions referencing each other.
            if (!seenExceptions.Add(ex))
            {
                return
                    $"[an instance of {ex.GetType()} referenced by another property: {ex.Message}]";
            }

            var exceptionMessage = new StringBuilder("");
            // A null exception still reaches here after being added to the set once; a second null
            // would hit the repeat branch and dereference it.
            if (ex != null)
            {
                // write out main exception message
                exceptionMessage.AppendLine(ex.GetType() + ":");
                exceptionMessage.AppendLine(ex.Message);
                bool hasProperty = false;
                // The header is written only once and only when at least one extended property
                // exists.
                foreach (DictionaryEntry property in GetExtendedProperties(ex))
                {
                    if (!hasProperty)
                    {
                        exceptionMessage.AppendLine();
                        exceptionMessage.AppendLine("Exception Properties:");
                        hasProperty = true;
                    }
                    exceptionMessage.AppendLine(
                        property.Key + ": " + FormatValue(property.Value, seenExceptions));
                }
                exceptionMessage.AppendLine();

                if (ex.StackTrace != null)
                {
                    exceptionMessage.AppendLine("Stack Trace:");
                    exceptionMessage.AppendLine(ex.StackTrace);
                }
                else
                {
                    exceptionMessage.AppendLine("No Stack Trace is available");
                }

                if (ex.InnerException != null)
                {
                    // and now the inner exception, if any
                    exceptionMessage.Append("\r\n\r\nInner Exception:\r\n\r\n");
                    exceptionMessage.Append(FormatException(ex.InnerException, seenExceptions));
                }
            }
            else
            {
                exceptionMessage.Append("\r\nA non-CLS-compliant exception occurred.");
            }

            return exceptionMessage.ToString();
        }

        /// <summary>
        /// Standard Exception members are excluded by name so only type-specific properties and
        /// Data entries are listed; Data keys get a "Data." prefix and null keys are dropped.
        /// </summary>
        private static IEnumerable<DictionaryEntry> GetExtendedProperties(Exception ex)
        {
            return
                ex.GetType()
                    .GetProperties()
                    .Where(p => p.Name != "Data" && p.Name != "HelpLink" && p.Name != "InnerException"
                                && p.Name != "Message" && p.Name != "Source" && p.Name != "StackTrace"
                                && p.Name != "TargetSite" && p.Name != "HResult")
                    .Select(p => new DictionaryEntry(p.Name, p.GetValue(ex, null)))
                    .Concat(
                        ex.Data.Cast<DictionaryEntry>()
                            .Where(d => d.Key != null)
                            .Select(d => new DictionaryEntry("Data." + d.Key, d.Value)));
        }


        /// <summary>
        /// Exceptions are formatted recursively, and collections are expanded only when their
        /// ToString is the default type name.
        /// </summary>
        private static string FormatValue(object value, HashSet<Exception> seenExceptions)
        {
            if (value == null)
            {
                return "null";
            }

            Exception exceptionValue = value as Exception;
            if (exceptionValue != null)
            {
                if (seenExceptions.Contains(exceptionValue))
                {
                    return
                        $"[an instance of {exceptionValue.GetType()} referenced by another property: {exceptionValue.Message}]";
                }
                StringBuilder exceptionAsString = new StringBuilder();
                exceptionAsString.AppendLine(FormatException(exceptionValue, seenExceptions));
                return exceptionAsString.ToString();
            }

            String valueAsString = value.ToString();
            ICollection valueAsCollection = value as ICollection;
            // A collection whose ToString is overridden is printed as that string rather than item
            // by item.
            if (valueAsCollection != null && valueAsString == value.GetType().ToString())
            {
                StringBuilder enumerableValue = new StringBuilder();
                int index = 0;
                foreach (object item in valueAsCollection)
                {
                    if (index > 0)
                    {
                        enumerableValue.AppendLine();
                    }
                    enumerableValue.Append("{" + FormatValue(item, seenExceptions) + "}");
                    // The index is checked before incrementing, so up to 12 items are written
                    // before "..." is appended.
                    if (index++ > 10)
                    {
                        enumerableValue.AppendLine();
                        enumerableValue.Append("...");
                        break;
                    }
                }
                return enumerableValue.ToString();
            }
            return valueAsString;
        }

        /// <summary>
        /// Returns the names it set so the caller can remove them after the message is written; on
        /// failure the partial list is returned.
        /// </summary>
        private static List<string> SetExtendedPropertiesFromException(Exception ex)
        {
            List<string> propertyNames = null;
            try
            {
                HashSet<Exception> seenExceptions = new HashSet<Exception>();
                propertyNames = new List<string>();
                int counter = 0;
                for (Exception loopException = ex; loopException != null; loopException = loopException.InnerException)
                {
                    foreach (DictionaryEntry property in GetExtendedProperties(loopException))
                    {
                        object value = property.Value;
                        // Null values are skipped, so they never become sink properties.
                        if (value != null)
                        {
                            string propertyName;
                            // The outer exception's properties use the prefix "Exception."; the
                            // first inner one uses "InnerException1.", then "InnerException2.",
                            // and so on.
                            if (counter == 0)
                            {
                                propertyName = "Exception." + property.Key;
                            }
                            else
                            {
                                propertyName = ("InnerException" + counter + "." + property.Key);
                            }
                            propertyNames.Add(propertyName);
                            SetExtendedProperty(propertyName, FormatValue(value, seenExceptions));
                        }
                    }
                    ++counter;
                }
            }
            catch (OutOfMemoryException)
            {
            }
            catch
            {
                // do nothing; exceptions will get logged appropriately elsewhere, and we don't want to cause an infinite loop by trying to log an exception that has something wrong with it.
            }
            return propertyNames;
        }

        /// <summary>
        /// Properties are set on the sinks before the write so they appear in this entry's prefix,
        /// then removed so later entries do not carry them.
        /// </summary>
        private static void TraceWriteLine(Exception ex, string category)
        {
            List<string> extendedPropertyNames = null;
            if (LogExtendedProperties)
            {
                extendedPropertyNames = SetExtendedPropertiesFromException(ex);
            }
            // log a message in the default manner
            var message = FormatException(ex);
            Trace.WriteLine(message, category);
            if (extendedPropertyNames != null)
            {
                foreach (string propertyName in extendedPropertyNames)
                {
                    RemoveExtendedProperty(propertyName);
                }
            }
        }

        /// <summary>
        /// searches for trace listener
        /// </summary>
        /// <returns>the trace listener</returns>
        private static LogTraceListener GetListener()
        {
            // Returns the first LogTraceListener in Trace.Listeners, creating and registering one
            // if none exists, so callers never get null.
            LogTraceListener myListener = null;

            foreach (TraceListener listener in Trace.Listeners)
            {
                myListener = listener as LogTraceListener;
                if (myListener != null)
                {
                    break;
                }
            }

            if (myListener == null)
            {
                myListener = new LogTraceListener();
                Trace.Listeners.Add(myListener);
            }
            return myListener;
        }

        /// <summary>
        /// updates the property of a listener
        /// </summary>
        /// <param name="property">Property to check for existance</param>
        /// <param name="propertyValue">value to set</param>
        private static void UpdateListenerProperty(string property, string propertyValue)
        {
            LogTraceListener listener = GetListener();

            // "User" and "Database" are routed to dedicated properties; any other name becomes an
            // extended property.
            if (property == "User")
            {
                listener.User = propertyValue;
            }
            else if (property == "Database")
            {
                listener.Database = propertyValue;
            }
            else
            {
                listener.SetExtendedProperty(property, propertyValue);
            }
        }

        #region Sink Methods Implemented As Pass Throughs To GetListener()

        /// <summary>
        /// registers a sink with the trace listener
        /// </summary>
        /// <param name="sink">the sink to register</param>
        public static void AddSink(ILogWriter sink)
        {
            LogTraceListener myListener = GetListener();
            myListener.AddSink(sink);
        }

        /// <summary>
        /// refreshes the sink on this trace listener
        /// </summary>
        /// <param name="sinkSwitch">the trace switch</param>
        public static void RefreshSwitch(TraceSwitch sinkSwitch)
        {
            LogTraceListener myListener = GetListener();
            // Only the level is copied, so the listener keeps its own switch instance.
            myListener.Switch.Level = sinkSwitch.Level;
        }

        /// <summary>
        /// Gets the TextSink on this trace listener.
        /// </summary>
        public static TextLogWriter TextSink
        {
            get
            {
                LogTraceListener myListener = GetListener();
                return myListener.GetTextSink();
            }
        }

        /// <summary>
        /// Gets the XmlSink on this trace listener.
        /// </summary>
        public static XmlLogWriter XmlSink
        {
            get
            {
                LogTraceListener myListener = GetListener();
                return myListener.GetXmlSink();
            }
        }

        /// <summary>
        /// When false, exceptions are logged only as formatted text, with no per-property entries
        /// on the sinks.
        /// </summary>
        public static bool LogExtendedProperties { get; set; }

        #endregion

        #region Log Level Constants

        /// <summary>
        /// These strings are the only categories LogTraceListener forwards to sinks; messages with
        /// other categories are dropped.
        /// </summary>
        public const string LogLevelSystem = "SYS";
        public const string LogLevelError = "ERROR";
        public const string LogLevelWarning = "WARNING";
        public const string LogLevelInformation = "INFO";
        public const string LogLevelVerbose = "VERBOSE";
        public const string LogLevelDiagnostic = "DIAG";

        #endregion

        #region Email Log Constants

        public static string LoggingEmailName = string.Empty;
        public static string LoggingEmailAddress = string.Empty;
        public static string LoggingEmailSubject = string.Empty;
        public static string LoggingEmailBody = string.Empty;

        #endregion
    }
}
