using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Collections.Generic;
using System.Diagnostics;

namespace CyvaVio.MobileCs.Common
{
    /// <summary>
    /// Log class supports logging with various log levels.
    /// </summary>
    public static class Log
    {
        #region member variables
        private const string _eventSource = "MobileCS";
        private const string _eventLog = "Application";
        private const string _eventLogSyncMessage = "MobileCS Log Sync Complete";
        // Hack for Hack for hold the previous request time, which will used to work around the service time precision issue.
        private static DateTime _previousTime = DateTime.UtcNow;


        #endregion

        /// <summary>
        /// ConnectionString is the connection string to the logging database for non-local operation
        /// </summary>
        public static string ConnectionString = ConfigurationManager.AppSettings.Get("DBA_Connection") ?? string.Empty;

        /// <summary>
        /// LogLevel is the minimum level to log otherwise nothing is logged
        /// </summary>
        public static LogLevelEnum LogLevel = (LogLevelEnum)Enum.Parse(typeof(LogLevelEnum), ConfigurationManager.AppSettings.Get("Log_Level") ?? LogLevelEnum.Warn.ToString(), true);
        #region private properties

        /// <summary>
        /// Local logging is when no ConnectionString is specified, uses the Event Viewer
        /// </summary>
        private static bool _logLocal
        {
            get
            {
                // Local mode is decided on each call, so setting ConnectionString at runtime
                // switches destinations immediately.
                return string.IsNullOrEmpty(ConnectionString);
            }
        }

        /// <summary>
        /// Get the current date and time in the SQL format.
        /// </summary>
        private static string SQLDate
        {
            get
            {
                var requestTime = DateTime.UtcNow;
                // The read-compare-update of _previousTime must be atomic, otherwise two threads
                // could receive the same timestamp.
                lock (typeof(Log))
                {
                    // Handles UTC preisioon problem, just execute to fast caused couldn't get the latest time. 
                    if (requestTime.Ticks < _previousTime.Ticks)
                    {
                        requestTime = _previousTime;
                    }

                    // action to increase previous request time to re-act to the system time error.
                    var interval = requestTime - _previousTime;
                    // When two calls land on the same tick (or the clock stepped back and was
                    // clamped above), advance by one tick so every returned timestamp is strictly
                    // greater than the previous one. Example: two calls both reading tick 1000
                    // return 1000 and 1001.
                    if (interval.Duration().TotalMilliseconds < 0.0001d)
                    {
                        requestTime = new DateTime(requestTime.Ticks + 1);
                    }

                    // Store what was returned, not the raw clock reading, so the next call
                    // compares against the adjusted value.
                    _previousTime = requestTime;
                }

                // The seven-digit fraction matches DateTime2's 100 ns precision, so the one-tick
                // nudge below survives the round trip into the database and keeps successive
                // entries distinct and ordered.
                return requestTime.ToString("yyyy-MM-dd HH:mm:ss.fffffff");
            }
        }
        #endregion

        #region classes

        /// <summary>
        /// LogLevelEnum defines the possible log levels
        /// </summary>
        public enum LogLevelEnum
        {
            /// <summary>
            /// Order matters: level filtering compares these numerically, so Debug is lowest and
            /// Fatal highest.
            /// </summary>
            Debug = 0,
            Info,        // Informative messages
            Warn,        // Warning conditions that might lead to problems
            Error,       // Error conditions that most likely are indications of bugs in the app
            Fatal        // Critical conditions where the system is failing
        }

        /// <summary>
        /// BlobType is the possible types of Blobs that can be stored in the database
        /// </summary>
        public enum BlobType
        {
            Xml,         // This could probably just be a string, but it is useful for providing syntax highlighting of the blob
            Image        // An image
        }

        #endregion

        #region log functions

        /// <summary>
        /// Cloned Debug
        /// </summary>
        /// <param name="type">Method calling logging function</param>
        /// <param name="message">Message for this log entry</param>
        /// <param name="firmID">The firm Id</param>
        public static void Debug(MethodBase type, string message, int firmID = 0)
        {

            // All level overloads build the logger name as declaring type plus method name and
            // pass the level fixed; only the blob overloads write synchronously through Insert.
            LogAsynch(firmID.ToString(), SQLDate, LogLevelEnum.Debug, type.DeclaringType + "." + type.Name, message, null, Environment.MachineName);
        }

        /// <summary>
        /// Cloned Debug
        /// </summary>
        /// <param name="type">Method calling logging function</param>
        /// <param name="message">Message for this log entry</param>
        /// <param name="e">Exception corresponding to this log entry</param>
        /// <param name="firmID">The firm Id</param>
        public static void Debug(MethodBase type, string message, Exception e, int firmID = 0)
        {
            LogAsynch(firmID.ToString(), SQLDate, LogLevelEnum.Debug, type.DeclaringType + "." + type.Name, message, e, Environment.MachineName);
        }

        /// <summary>
        /// Cloned Debug
        /// </summary>
        /// <param name="type">Method calling logging function</param>
        /// <param name="message">Message for this log entry</param>
        /// <param name="e">Exception corresponding to this log entry</param>
        /// <param name="blob">Stream of a blob to be logged</param>
        /// <param name="blobType">Type of the Blob being logged</param>
        /// <param name="firmID">The firm Id</param>
        public static void Debug(MethodBase type, string message, Exception e, Stream blob, BlobType blobType, int firmID = 0)
        {
            // A null exception becomes an empty string, which is later stored as NULL.
            Insert(firmID.ToString(), SQLDate, LogLevelEnum.Debug, type.DeclaringType + "." + type.Name, message, e == null ? string.Empty : e.ToString(), blob, blobType, Environment.MachineName);
        }

        /// <summary>
        /// Cloned Info
        /// </summary>
        /// <param name="type">Method calling logging function</param>
        /// <param name="message">Message for this log entry</param>
        /// <param name="firmID">The firm Id</param>

        public static void Info(MethodBase type, string message, int firmID = 0)
        {
            LogAsynch(firmID.ToString(), SQLDate, LogLevelEnum.Info, type.DeclaringType + "." + type.Name, message, null, Environment.MachineName);
        }

        /// <summary>
        /// Cloned Info
        /// </summary>
        /// <param name="type">Method calling logging function</param>
        /// <param name="message">Message for this log entry</param>
        /// <param name="e">Exception corresponding to this log entry</param>
        /// <param name="firmID">The firm Id</param>
        public static void Info(MethodBase type, string message, Exception e, int firmID = 0)
        {
            LogAsynch(firmID.ToString(), SQLDate, LogLevelEnum.Info, type.DeclaringType + "." + type.Name, message, e, Environment.MachineName);
        }

        /// <summary>
        /// Cloned Info
        /// </summary>
        /// <param name="type">Method calling logging function</param>
        /// <param name="message">Message for this log entry</param>
        /// <param name="e">Exception corresponding to this log entry</param>
        /// <param name="blob">Stream of a blob to be logged</param>
        /// <param name="blobType">Type of the Blob being logged</param>
        /// <param name="firmID">The firm Id</param>
        public static void Info(MethodBase type, string message, Exception e, Stream blob, BlobType blobType, int firmID = 0)
        {
            Insert(firmID.ToString(), SQLDate, LogLevelEnum.Info, type.DeclaringType + "." + type.Name, message, e == null ? string.Empty : e.ToString(), blob, blobType, Environment.MachineName);
        }

        /// <summary>
        /// Cloned Warn
        /// </summary>
        /// <param name="type">Method calling logging function</param>
        /// <param name="message">Message for this log entry</param>
        /// <param name="firmID">The firm Id</param>
        public static void Warn(MethodBase type, string message, int firmID = 0)
        {
            LogAsynch(firmID.ToString(), SQLDate, LogLevelEnum.Warn, type.DeclaringType + "." + type.Name, message, null, Environment.MachineName);
        }

        /// <summary>
        /// Cloned Warn
        /// </summary>
        /// <param name="type">Method calling logging function</param>
        /// <param name="message">Message for this log entry</param>
        /// <param name="e">Exception corresponding to this log entry</param>
        /// <param name="firmID">The firm Id</param>
        public static void Warn(MethodBase type, string message, Exception e, int firmID = 0)
        {
            LogAsynch(firmID.ToString(), SQLDate, LogLevelEnum.Warn, type.DeclaringType + "." + type.Name, message, e, Environment.MachineName);
        }

        /// <summary>
        /// Cloned Warn
        /// </summary>
        /// <param name="type">Method calling logging function</param>
        /// <param name="message">Message for this log entry</param>
        /// <param name="e">Exception corresponding to this log entry</param>
        /// <param name="blob">Stream of a blob to be logged</param>
        /// <param name="blobType">Type of the Blob being logged</param>
        /// <param name="firmID">The firm Id</param>
        public static void Warn(MethodBase type, string message, Exception e, Stream blob, BlobType blobType, int firmID = 0)
        {
            Insert(firmID.ToString(), SQLDate, LogLevelEnum.Warn, type.DeclaringType + "." + type.Name, message, e == null ? string.Empty : e.ToString(), blob, blobType, Environment.MachineName);
        }


        /// <summary>
        /// Cloned Error
        /// </summary>
        /// <param name="type">Method calling logging function</param>
        /// <param name="message">Message for this log entry</param>
        /// <param name="firmID">The firm Id</param>

        public static void Error(MethodBase type, string message, int firmID = 0)
        {
            LogAsynch(firmID.ToString(), SQLDate, LogLevelEnum.Error, type.DeclaringType + "." + type.Name, message, null, Environment.MachineName);
        }

        /// <summary>
        /// Cloned Error
        /// </summary>
        /// <param name="type">Method calling logging function</param>
        /// <param name="message">Message for this log entry</param>
        /// <param name="e">Exception corresponding to this log entry</param>
        /// <param name="firmID">The firm Id</param>
        public static void Error(MethodBase type, string message, Exception e, int firmID = 0)
        {
            LogAsynch(firmID.ToString(), SQLDate, LogLevelEnum.Error, type.DeclaringType + "." + type.Name, message, e, Environment.MachineName);
        }

        /// <summary>
        /// Cloned Error
        /// </summary>
        /// <param name="type">Method calling logging function</param>
        /// <param name="message">Message for this log entry</param>
        /// <param name="e">Exception corresponding to this log entry</param>
        /// <param name="blob">Stream of a blob to be logged</param>
        /// <param name="blobType">Type of the Blob being logged</param>
        /// <param name="firmID">The firm Id</param>
        public static void Error(MethodBase type, string message, Exception e, Stream blob, BlobType blobType, int firmID = 0)
        {
            Insert(firmID.ToString(), SQLDate, LogLevelEnum.Error, type.DeclaringType + "." + type.Name, message, e == null ? string.Empty : e.ToString(), blob, blobType, Environment.MachineName);
        }


        /// <summary>
        /// Cloned Fatal
        /// </summary>
        /// <param name="type">Method calling logging function</param>
        /// <param name="message">Message for this log entry</param>
        /// <param name="firmID">The firm Id</param>
        public static void Fatal(MethodBase type, string message, int firmID = 0)
        {
            LogAsynch(firmID.ToString(), SQLDate, LogLevelEnum.Fatal, type.DeclaringType + "." + type.Name, message, null, Environment.MachineName);
        }

        /// <summary>
        /// Cloned Fatal
        /// </summary>
        /// <param name="type">Method calling logging function</param>
        /// <param name="message">Message for this log entry</param>
        /// <param name="e">Exception corresponding to this log entry</param>
        /// <param name="firmID">The firm Id</param>
        public static void Fatal(MethodBase type, string message, Exception e, int firmID = 0)
        {
            LogAsynch(firmID.ToString(), SQLDate, LogLevelEnum.Fatal, type.DeclaringType + "." + type.Name, message, e, Environment.MachineName);
        }

        /// <summary>
        /// Cloned Fatal
        /// </summary>
        /// <param name="type">Method calling logging function</param>
        /// <param name="message">Message for this log entry</param>
        /// <param name="e">Exception corresponding to this log entry</param>
        /// <param name="blob">Stream of a blob to be logged</param>
        /// <param name="blobType">Type of the Blob being logged</param>
        /// <param name="firmID">The firm Id</param>
        public static void Fatal(MethodBase type, string message, Exception e, Stream blob, BlobType blobType, int firmID = 0)
        {
            Insert(firmID.ToString(), SQLDate, LogLevelEnum.Fatal, type.DeclaringType + "." + type.Name, message, e == null ? string.Empty : e.ToString(), blob, blobType, Environment.MachineName);
        }

        /// <summary>
        /// This function is used by the remote logging service to generate a log entry on behalf of a remote
        /// client since we can't call the non-static functions above directly
        /// <param name="firmID">The firm Id</param>
        /// </summary>
        public static void SetLogEntry(int firmID,
                                       string date,
                                       LogLevelEnum level,
                                       string type,
                                       string message,
                                       Exception exception)
        {
            // Entries from remote clients keep the caller's date and are tagged with the machine
            // name "REMOTE" instead of this server's.
            LogAsynch(firmID.ToString(), date, level, type, message, exception, "REMOTE");
        }

        /// <summary>
        /// Tracks user login page views
        /// </summary>
        public static void TrackLogin(string userAgent, string netStaffUserName, int firmId, string datasetName, bool success)
        {
            try
            {
                string client, clientVersion, clientModel, clientOs, clientOsVersion, clientId, clientPlatform;
                // A user agent that cannot be parsed is treated as an error and logged; no login
                // history row is written.
                if (!Utilities.DecomposeUserAgent(userAgent, out client, out clientVersion, out clientModel, out clientOs, out clientOsVersion, out clientId, out clientPlatform))
                {
                    throw new Exception("Error trying to decompose user agent:" + userAgent);
                }


                using (SqlConnection conn = new SqlConnection(ConnectionString))
                {
                    using (SqlCommand sqlCommand = new SqlCommand("MobileCS_UpdateLoginHistory", conn))
                    {
                        conn.Open();
                        sqlCommand.CommandType = CommandType.StoredProcedure;
                        sqlCommand.Parameters.AddWithValue("@firm_id", firmId);
                        sqlCommand.Parameters.AddWithValue("@netstaff", netStaffUserName);
                        sqlCommand.Parameters.AddWithValue("@dataset_name", datasetName);
                        sqlCommand.Parameters.AddWithValue("@client_id", clientId);
                        sqlCommand.Parameters.AddWithValue("@client_name", client);
                        sqlCommand.Parameters.AddWithValue("@client_version", clientVersion);
                        sqlCommand.Parameters.AddWithValue("@client_model", clientModel);
                        sqlCommand.Parameters.AddWithValue("@client_os", clientOs);
                        sqlCommand.Parameters.AddWithValue("@client_os_version", clientOsVersion);
                        sqlCommand.Parameters.AddWithValue("@client_platform", clientPlatform);
                        sqlCommand.Parameters.AddWithValue("@success", success);

                        sqlCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged rather than thrown so a tracking problem never stops the
                // login itself.
                Log.Error(MethodBase.GetCurrentMethod(), "Unable to track login", ex);
                return;
            }

        }

        #endregion

        #region synchronization functions

        /// <summary>
        /// This function composes a list of log entries from the Windows Event Log in a form suitable for batch folding
        /// into the database regardless of local logging or not.  Once called the function leaves the events in the
        /// event log.  If no log entries are available it returns an empty string.
        /// It also returns only completed batches when more than one is available.
        /// </summary>
        public static string GetBatchXML()
        {
            string xml = string.Empty;

            try
            {
                using (var log = new EventLog(_eventLog, ".", _eventSource))
                {
                    // Only the newest 2000 matching entries are considered, newest first, so the
                    // sync marker search below finds the most recent acknowledgement.
                    var logEntries = log.Entries.Cast<EventLogEntry>().Where(evnt => evnt.Source == _eventSource && evnt.Message.Contains("<LogEntry>")).OrderByDescending(a => a.TimeGenerated).Take(2000).ToList();
                    // The sync marker is itself written through Info, so it also carries a
                    // LogEntry element and passes the filter above; its position separates unsent
                    // entries from ones already sent.
                    int syncIndex = logEntries.FindIndex(evnt => evnt.Message.Contains(_eventLogSyncMessage));
                    if (syncIndex != -1)
                    {
                        // Keep only entries newer than the last acknowledgement. With no marker
                        // found, everything within the 2000 limit is sent again.
                        logEntries = logEntries.Take(syncIndex).ToList();
                    }
                    foreach (EventLogEntry entry in logEntries)
                    {
                        // The wrapper is opened lazily so an empty result stays an empty string
                        // rather than an empty element.
                        if (string.IsNullOrEmpty(xml))
                        {
                            xml = "<LogEntries>";
                        }

                        // Extract just the LogEntry element from the event message; the true
                        // argument is passed through to the Substring extension.
                        xml += entry.Message.Substring("<LogEntry>", "</LogEntry>", true);
                        xml += Environment.NewLine;
                    }

                    if (!string.IsNullOrEmpty(xml))
                    {
                        xml += "</LogEntries>";
                    }
                }
            }
            catch (Exception e)
            {
                Log.Fatal(MethodBase.GetCurrentMethod(), "Error batching log entries", e);
            }

            return xml;
        }

        /// <summary>
        /// This function writes into the event viewer that the batch was successfully sent to prevent repeated sending
        /// of the same log entries.  This function is called by the web service.
        /// </summary>
        public static void AcknowledgeBatchXML()
        {
            // This message is the marker GetBatchXML searches for. It goes through the normal
            // path, so it only reaches the event log when local logging is on and Info is at or
            // above LogLevel.
            Info(MethodBase.GetCurrentMethod(), _eventLogSyncMessage);
        }        

        /// <summary>
        /// This function returns a Blob based on its blobId only from the SQL database.
        /// </summary>
        public static KeyValuePair<BlobType, object> GetBlob(int blobId)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionString))
                {
                    SqlCommand selectCommand = new SqlCommand("SELECT * FROM MobileCS_Blob WHERE Id = @Id;", conn) { CommandType = CommandType.Text };
                    selectCommand.Parameters.Add("@Id", SqlDbType.Int).Value = blobId;
                    SqlDataAdapter adapter = new SqlDataAdapter
                    {
                        SelectCommand = selectCommand
                    };
                    DataSet dataSet = new DataSet();
                    adapter.Fill(dataSet);

                    // Anything other than exactly one row, including an unknown id, falls through
                    // to the default pair, whose Value is null.
                    if ((dataSet.Tables.Count == 1) && (dataSet.Tables[0].Rows.Count == 1))
                    {
                        // Column 1 must hold the BlobType name as text and column 2 the bytes; the
                        // lookup is by column position, so the table's column order matters.
                        BlobType type = (BlobType)Enum.Parse(typeof(BlobType), (string)dataSet.Tables[0].Rows[0][1]);

                        switch (type)
                        {
                            case BlobType.Xml:
                                return new KeyValuePair<BlobType, object>(type, System.Text.Encoding.UTF8.GetString((byte[])dataSet.Tables[0].Rows[0][2]));
                            case BlobType.Image:
                                MemoryStream ms = new MemoryStream((byte[])dataSet.Tables[0].Rows[0][2]);
                                // The stream is left open because Image.FromStream needs its
                                // source stream for the image's lifetime.
                                Image image = System.Drawing.Image.FromStream(ms);
                                return new KeyValuePair<BlobType, object>(type, image);
                            default:
                                return default(KeyValuePair<BlobType, object>);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(MethodBase.GetCurrentMethod(), "Error retrieving Blob", e);
            }

            return default(KeyValuePair<BlobType, object>);
        }

        /// <summary>
        /// Verifies a username and password are correct for the log viewer only in SQL
        /// </summary>
        public static bool Login(string username, string password)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand("MobileCS_Login", conn))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add("@username", SqlDbType.VarChar, 50).Value = username;
                        cmd.Parameters.Add("@password", SqlDbType.VarChar, 50).Value = password;
                        SqlParameter valid = cmd.Parameters.Add("@valid", SqlDbType.Int, 4);
                        valid.Direction = ParameterDirection.Output;

                        conn.Open();
                        cmd.ExecuteNonQuery();

                        // Only an output value of exactly 1 counts as valid; a DBNull output fails
                        // the cast and lands in the catch, returning false.
                        int isValid = (int)valid.Value;

                        return isValid == 1;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Fatal(MethodBase.GetCurrentMethod(), "Error logging in to log system", e);
                return false;
            }
        }
        #endregion

        #region private generated functions
        /// <summary>
        /// Called in place of the rest to stream the blob so it can be inserted in chunks
        /// </summary>
        private static void Insert(string firmID,
                                          string date,
                                          LogLevelEnum level,
                                          string type,
                                          string message,
                                          string exception,
                                          Stream blob,
                                          BlobType blobType,
                                          string machineName)
        {
            // Blob entries are filtered here because they bypass LogAsynch, which does the same
            // level check.
            if (level < LogLevel)
                return;

            int blobId;

            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionString))
                {
                    using (SqlCommand cmd = new SqlCommand("MobileCS_Blob_InsertRecord", conn))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add("@type", SqlDbType.VarChar, 20).Value = blobType;
                        SqlParameter paramBlobId = cmd.Parameters.Add("@blob_id", SqlDbType.Int, 4);
                        paramBlobId.Direction = ParameterDirection.Output;

                        conn.Open();
                        cmd.ExecuteNonQuery();

                        blobId = (int)paramBlobId.Value;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Fatal(MethodBase.GetCurrentMethod(), "Error inserting blob entry", e);
                return;
            }

            // A negative id from the procedure skips the chunk upload but the log row is still
            // written pointing at that id.
            if (blobId > -1)
            {
                try
                {
                    // The blob is sent in 2048-byte pieces, each written at its running offset.
                    // Example: a 5000-byte stream goes as 2048 at 0, 2048 at 2048, then 904 at
                    // 4096.
                    const int CHUNK = 2048;

                    using (SqlConnection conn = new SqlConnection(ConnectionString))
                    {
                        using (SqlCommand cmd = new SqlCommand("MobileCS_Blob_SetBlobChunk", conn))
                        {
                            cmd.CommandType = CommandType.StoredProcedure;
                            SqlParameter paramData = cmd.Parameters.Add("@data", SqlDbType.VarBinary, CHUNK);
                            // @length is always the full chunk size, even for a shorter final
                            // chunk; the actual size is implied by @data.
                            cmd.Parameters.Add("@length", SqlDbType.Int, 4).Value = CHUNK;
                            SqlParameter paramOffset = cmd.Parameters.Add("@offset", SqlDbType.VarChar, 20);
                            cmd.Parameters.Add("@blob_id", SqlDbType.VarChar, 20).Value = blobId;

                            conn.Open();

                            // Disposing the reader also disposes the caller's stream, so it cannot
                            // be reused after this call.
                            using (BinaryReader reader = new BinaryReader(blob))
                            {
                                byte[] data = reader.ReadBytes(CHUNK);
                                int offset = 0;

                                // ReadBytes returns an empty array at end of stream, which ends
                                // the loop; an empty stream sends no chunks.
                                while (data.Length > 0)
                                {
                                    paramData.Value = data;
                                    paramOffset.Value = offset;

                                    cmd.ExecuteNonQuery();

                                    offset += data.Length;

                                    data = reader.ReadBytes(CHUNK);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Fatal(MethodBase.GetCurrentMethod(), string.Format("Error inserting blob chunks for Blob {0}", blobId), e);
                    // On a chunk failure no log row is written, leaving the blob record without a
                    // matching log entry.
                    return;
                }
            }

            // This call is synchronous, unlike the LogAsynch path, and passes the full exception
            // text without length limits.
            Insert(firmID, date, level, type, message, exception, blobId, machineName);
        }

        private delegate void InsertDelegate(string firmID,
                                            string date,
                                            LogLevelEnum level,
                                            string type,
                                            string message,
                                            string exception,
                                            int? blobId,
                                            string machineName);

        /// <summary>
        /// Called last after a new blob has been inserted
        /// </summary>
        private static void Insert(string firmID,
                                   string date,
                                   LogLevelEnum level,
                                   string type,
                                   string message,
                                   string exception,
                                   int? blobId,
                                   string machineName)
        {
            // With no connection string everything goes to the event log as XML, which GetBatchXML
            // later collects; firmID, date and machine name are not kept in that form.
            if (_logLocal)      // Insert into local log
            {
                string xmlLine = MakeLogXMLLine(level.ToString().ToUpper(), type, message, exception);
                LogToEventViewer(level, xmlLine);

                return;
            }

            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionString))
                {
                    using (SqlCommand cmd = MakeLogInsertLine(firmID, date, level.ToString().ToUpper(), type, message, exception, blobId, machineName))
                    {
                        cmd.Connection = conn;

                        conn.Open();
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                // Failures fall back to the event log; that entry carries no LogEntry element so
                // GetBatchXML skips it.
                LogToEventViewer(LogLevelEnum.Fatal, string.Format("Error logging to database.{0}Error is:{1}", Environment.NewLine, e.Message));
            }
        }

        private static void LogToEventViewer(LogLevelEnum level, string logLine)
        {
            try
            {
                // Creating an event source needs administrative rights; if it fails the catch
                // below drops the entry silently.
                if (!EventLog.SourceExists(_eventSource))
                {
                    EventLog.CreateEventSource(_eventSource, _eventLog);
                }

                switch (level)
                {
                    case LogLevelEnum.Error:
                    case LogLevelEnum.Fatal:
                        EventLog.WriteEntry(_eventSource, logLine, EventLogEntryType.Error);
                        break;
                    case LogLevelEnum.Warn:
                        EventLog.WriteEntry(_eventSource, logLine, EventLogEntryType.Warning);
                        break;
                    case LogLevelEnum.Debug:
                    case LogLevelEnum.Info:
                        EventLog.WriteEntry(_eventSource, logLine, EventLogEntryType.Information);
                        break;
                }
            }
            catch (Exception)
            {
                // ignored: there is no Event Viewer log we can write to
            }
        }

        /// <summary>
        /// The caller must set the connection; the command is built unattached.
        /// </summary>
        private static SqlCommand MakeLogInsertLine(string firmID,
                                                    string date,
                                                    string level,
                                                    string type,
                                                    string message,
                                                    string exception,
                                                    int? blobId,
                                                    string machineName)
        {
            SqlCommand command = new SqlCommand("INSERT INTO MobileCS_Log ([Date], [FirmID], [Level], [Logger], [Message], [Exception], [Blob_Id], [MachineName]) " +
                                                        "VALUES(@Date, @FirmID, @Level, @Logger, @Message, @Exception, @Blob_Id, @MachineName)");
            // The date is passed as the string from SQLDate and converted by the server to
            // DateTime2.
            command.Parameters.Add("@Date", SqlDbType.DateTime2).Value = date;
            command.Parameters.Add("@FirmID", SqlDbType.VarChar).Value = firmID;
            command.Parameters.Add("@Level", SqlDbType.VarChar).Value = level;
            command.Parameters.Add("@Logger", SqlDbType.VarChar).Value = type;
            command.Parameters.Add("@Message", SqlDbType.VarChar).Value = message;
            command.Parameters.Add("@MachineName", SqlDbType.VarChar).Value = machineName;
            // Empty exception text is stored as NULL rather than an empty string.
            command.Parameters.Add("@Exception", SqlDbType.VarChar).Value = !string.IsNullOrEmpty(exception) ? exception : DBNull.Value;
            command.Parameters.Add("@Blob_Id", SqlDbType.Int).Value = blobId != null ? blobId : DBNull.Value;

            return command;
        }

        private static string MakeLogXMLLine(string level,
                                             string type,
                                             string message,
                                             string exception)
        {
            // The XML carries its own fresh timestamp from SQLDate, not the date given to the
            // caller. Values are escaped so message text cannot break the element structure
            // GetBatchXML extracts.
            return string.Format("<LogEntry><Date>{0}</Date><Level>{1}</Level><Type>{2}</Type><Message>{3}</Message><Exception>{4}</Exception></LogEntry>",
                SQLDate, SecurityElement.Escape(level), SecurityElement.Escape(type), SecurityElement.Escape(message), SecurityElement.Escape(exception));
        }

        private static void LogAsynch(string firmID,
                                       string date,
                                       LogLevelEnum level,
                                       string type,
                                       string message,
                                       Exception exception,
                                       string machineName)
        {
            try
            {
                if (level < LogLevel)
                    return;

                // BeginInvoke on a delegate runs Insert on a thread-pool thread, so logging does
                // not block the caller; EndInvoke is never called and errors inside Insert are
                // handled there.
                InsertDelegate caller = new InsertDelegate(Insert);
                caller.BeginInvoke(
                    firmID,
                    date,
                    level,
                    type.LimitLength(255),
                    message.LimitLength(4000),
                    exception == null ? string.Empty : exception.ToString().LimitLength(2000),
                    null,
                    machineName.LimitLength(25),
                    null,
                    null);
            }
            catch (Exception e)
            {
                LogToEventViewer(LogLevelEnum.Fatal, string.Format("Error logging to database.{0}Error is:{1}", Environment.NewLine, e.Message));
            }
        }


        #endregion
    }
}
