/*
 * Formats log messages as plain text and passes them to the file-writing base class. Each message
 * gets a prefix. Diagnostic-category messages get a short thread-and-time stamp. Other categorised
 * messages get process id, timestamp, user, database and any extended properties, followed by the
 * category. The one-argument overloads use the prefix without a category. The WriteLine overloads
 * append CRLF, and WriteRaw writes the finished text unchanged.
 */
namespace TelveTro.Common.Log
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// TextLogWriter class responsible for managing output (files) containing verbose log entries
    /// </summary>
    [ComVisible(false)]
    public class TextLogWriter : LogFileBase, ILogWriter
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="logFile">fully qualified path to log file</param>
        public TextLogWriter(string logFile)
            : base(logFile)
        {
        }

        /// <summary>
        /// Creates message prefix based on category.
        /// </summary>
        /// <param name="category">category to determine how prefix is created</param>
        /// <returns>message prefix</returns>
        private string CreateMessagePrefix(string category)
        {
            // Diagnostic entries leave out user, database and extended properties; e.g. managed
            // thread 5 gives "TID:05 " followed by month/day and 24-hour time.
            if (category == Logger.LogLevelDiagnostic)
            {
                return CreateDiagnosticPrefix();
            }
            else
            {
                var preamble = CreateMessagePrefix();
                // The category follows the extended properties, which end with a line break, so
                // with properties set the category starts on a new line; otherwise it reads
                // "...Database[db]:ERROR: ".
                return preamble + category + ": ";
            }
        }

        /// <summary>
        /// Creates message prefix.
        /// </summary>
        /// <returns>message prefix</returns>
        private string CreateMessagePrefix()
        {
            string format = "[{0}]{1} User[{2}] Database[{3}]:";
            // The 40 extra characters are reserved for the process id and timestamp; StringBuilder
            // grows past this if needed.
            var prefix = new
             StringBuilder(40 + format.Length + User.Length + Database.Length);

            // Invariant culture keeps the timestamp layout the same whatever the machine's
            // regional settings.
            prefix.AppendFormat(CultureInfo.InvariantCulture, format,
            Process.GetCurrentProcess().Id,
            DateTime.Now.ToString(CultureInfo.InvariantCulture),
            User,
            Database);

            // When the table is null or empty, the prefix ends at the colon after Database[...].
            if (ExtendedProperties != null && ExtendedProperties.Count > 0)
            {
                prefix.Append(WriteExtendedProperties());
            }

            return prefix.ToString();
        }

        /// <summary>
        /// Creates a diagnostic prefix.
        /// </summary>
        /// <returns></returns>
        private static string CreateDiagnosticPrefix()
        {
            // {0:00} pads thread ids below 10 to two digits, e.g. 7 becomes "07".
            string prefix = string.Format(CultureInfo.InvariantCulture, "TID:{0:00} {1} ", Thread.CurrentThread.ManagedThreadId, DateTime.Now.ToString("MM/dd HH:mm:ss", CultureInfo.InvariantCulture));
            return prefix;
        }

        /// <summary>
        /// write out extended properties
        /// </summary>
        /// <returns>string result</returns>
        private string WriteExtendedProperties()
        {
            var str = new StringBuilder();
            foreach (DictionaryEntry item in ExtendedProperties)
            {
                // Non-string keys fall back to ToString, while non-string or null values are
                // written as the text "null".
                string propertyName = item.Key as string ?? item.Key.ToString();

                string propertyValue = item.Value as string ?? "null";

                str.Append(Environment.NewLine);
                str.Append("PropertyName:");
                str.Append(propertyName);
                str.Append("; ");
                str.Append("PropertyValue:");
                str.Append(propertyValue);
                str.Append(Environment.NewLine);
            }
            return str.ToString();
        }

        protected override void WriteRaw(StreamWriter writer, string message)
        {
            writer.Write(message);
        }

        #region ILogWriter Members

        public void Write(string message)
        {
            this.WriteToFile(CreateMessagePrefix() + message);
        }

        public void Write(string message, string category)
        {
            this.WriteToFile(CreateMessagePrefix(category) + message);
        }

        public void WriteLine(string message)
        {
            this.WriteToFile(CreateMessagePrefix() + message + "\r\n");
        }

        public override void WriteLine(string message, string category)
        {
            this.WriteToFile(CreateMessagePrefix(category) + message + "\r\n");
        }

        #endregion
    }
}
