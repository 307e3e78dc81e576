namespace TelveTro.Common.Log
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Xml;

    /// <summary>
    /// Represents XML log file.
    /// </summary>
    [ComVisible(false)]
    public class XmlLogWriter : LogFileBase, ILogWriter
    {
        /// <summary>
        /// String used for the root node.
        /// </summary>
        private const string _startRoot = "<ROOT>";

        /// <summary>
        /// String used for the closing root node
        /// </summary>
        private const string _endRoot = "</ROOT>";

        public XmlLogWriter(string fileName) : base(fileName) { }

        /// <summary>
        /// Every file ends with the closing root tag; the stream is positioned over it, the entry
        /// written, and the tag rewritten, keeping the file well-formed XML.
        /// </summary>
        protected override void WriteRaw(StreamWriter writer, string message)
        {
            // Move 7 positions before the end of the file writer stream
            // which is needed to be able to write the "terminating" code 
            // right after our data.
            long ptr = writer.BaseStream.Length - _endRoot.Length;

            // Set the position of the file writer
            writer.BaseStream.Position = ptr;

            // Write our data
            writer.Write(message);

            // Write the terminating code that we saved before
            writer.Write(_endRoot);
        }

        /// <summary>
        /// A new file starts as an empty root element so WriteRaw always finds the closing tag at
        /// the end.
        /// </summary>
        protected override void InitializeNewFile(FileStream stream)
        {
            // The StreamWriter is flushed but not disposed, so the caller's stream remains open.
            StreamWriter sw = new StreamWriter(stream);

            // write root element
            sw.Write("<ROOT>\r\n");

            // the terminating code has to be right after the root element
            // to be able to write it now. Later on it will be moved to the
            // end of the file.
            sw.Write(_endRoot);

            // Needed to flush the two root elements to the file
            sw.Flush();
        }

        /// <summary>
        /// BuildXmlMessages - Used to create a XMLTextWriter that builds the actual XML elements to be dumped as log records.
        /// </summary>
        /// <param name="message">The message to output to the log file</param>
        /// <param name="category">The category of the message</param>
        /// <returns>A string representation of the current log entry</returns>
        private string BuildXmlMessage(string message, string category)
        {
            // Create a writer in which we build our XML elements
            StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture);
            // Element values are escaped by the XML writer, so messages with markup characters do
            // not break the file.
            XmlTextWriter xmlMessage = new XmlTextWriter(stringWriter);

            // Set some basic formatting
            xmlMessage.Formatting = Formatting.Indented;

            xmlMessage.WriteStartElement("Entry");

            // Write the Guid attribute
            xmlMessage.WriteElementString("Guid", Guid.NewGuid().ToString());

            // Write the Process ID attribute
            xmlMessage.WriteElementString("ProcessID", Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture));

            // Write the Version attribute
            xmlMessage.WriteElementString("Version", StringFormatter.Format("{0} {1}", CommonApplication.ProductName, CommonApplication.ProductVersion));

            // Write the date/time attribute
            xmlMessage.WriteElementString("DateTime", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));

            // Write the Database attribute
            xmlMessage.WriteElementString("Database", Database);

            // Write the User attribute
            xmlMessage.WriteElementString("User", User);

            // Write the machine attribute
            xmlMessage.WriteElementString("Machine", Environment.MachineName);

            // Write the casgegory attribute
            xmlMessage.WriteElementString("Category", category);

            // Write the message attribute
            xmlMessage.WriteElementString("Message", message);

            // Write extended properties if any
            if (ExtendedProperties != null && ExtendedProperties.Count > 0)
            {
                WriteExtendedProperties(xmlMessage);
            }

            // Closes the Entry element; the whitespace after it separates entries in the file.
            xmlMessage.WriteEndElement();

            // Write new-line character so the entries are separated
            // from each other.
            xmlMessage.WriteWhitespace("\r\n");

            return (stringWriter.ToString());
        }

        /// <summary>
        /// write out extended properties
        /// </summary>
        /// <param name="writer">results of our extended properties</param>
        private void WriteExtendedProperties(XmlTextWriter writer)
        {
            writer.WriteStartElement("Properties");

            foreach (DictionaryEntry item in ExtendedProperties)
            {
                string propertyName = item.Key as string ?? item.Key.ToString();

                string propertyValue = item.Value as string ?? "null";

                writer.WriteStartElement("Property");
                writer.WriteAttributeString("Name", propertyName);
                writer.WriteAttributeString("Value", propertyValue);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        #region ILogWriter Members

        /// <summary>
        /// Used to pass a messages and category to the built in methods that will generate the appropriate XML output
        /// </summary>
        /// <param name="message">the message to be written into the log file</param>
        public void Write(string message)
        {
            // Messages without a category are recorded as VERBOSE in the XML file.
            WriteToFile(BuildXmlMessage(message, Logger.LogLevelVerbose));
        }

        /// <summary>
        /// Used to pass a messages and category to the built in methods that will generate the appropriate XML output
        /// </summary>
        /// <param name="message">the message to be written into the log file</param>
        /// <param name="category">the category of the message</param>
        public void Write(string message, string category)
        {
            WriteToFile(BuildXmlMessage(message, category));
        }

        /// <summary>
        /// Used to pass a messages and category to the built in methods that will generate the appropriate XML output
        /// </summary>
        /// <param name="message">the message to be written into the log file</param>
        public void WriteLine(string message)
        {
            WriteToFile(BuildXmlMessage(message, Logger.LogLevelVerbose));
        }

        /// <summary>
        /// Used to pass a messages and category to the built in methods that will generate the appropriate XML output
        /// </summary>
        /// <param name="message">the message to be written into the log file</param>
        /// <param name="category">the category of the message</param>
        public override void WriteLine(string message, string category)
        {
            WriteToFile(BuildXmlMessage(message, category));
        }

        #endregion
    }
}
