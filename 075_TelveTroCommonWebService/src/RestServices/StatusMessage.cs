using System;
using System.Data;
using System.IO;
using System.Xml;
using JetBrains.Annotations;

namespace TelveTro.Common.WebService.RestServices
{
    /// <summary>
    /// Process the Xml status messages that are returned from portal webservices
    /// </summary>
    internal class StatusMessage
    {
        /// <summary>
        /// Returns a plain text status message that is formatted from a POST type response
        /// </summary>
        /// <param name="xml">Xml text (null or empty will return an empty string)</param>
        /// <returns>First status message</returns>
        [NotNull]
        public static string XmlStatusMessageToString([CanBeNull] string xml)
        {
            // E.g. an xml response like this is processed without issue:
            //   <Status><Message>Status message</Message></Status>
            if (string.IsNullOrEmpty(xml))
            {
                return string.Empty;
            }

            // Malformed XML throws from ReadXml; only null or empty input gets the empty result.
            var dataSet = XmlStateMessageToDataSet(xml);
            var statusMessage = DataSetStatusMessageToString(dataSet);
            return statusMessage;
        }

        /// <summary>
        /// Xml table name emitted by portal web services
        /// </summary>
        [NotNull]
        private static string StatusTableName => "Status";

        /// <summary>
        /// Xml column header name expected to contain a status message if one exists
        /// </summary>
        [NotNull]
        private static string Message => "Message";

        [NotNull]
        private static DataSet XmlStateMessageToDataSet([CanBeNull] string xml)
        {
            var dataSet = new DataSet();

            if (!string.IsNullOrEmpty(xml))
            {
                var stringReader = new StringReader(xml);
                var xmlReaderSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                // DTDs are ignored and no resolver is set, so external entities in a reply are
                // never fetched.
                dataSet.ReadXml(XmlReader.Create(stringReader, xmlReaderSettings));
            }

            // If dataset is from an empty string, then there are no tables at all
            var statusTable = dataSet.Tables[StatusTableName];
            if (statusTable == null)
            {
                statusTable = new DataTable(StatusTableName);
                dataSet.Tables.Add(statusTable);
            }

            if (!statusTable.Columns.Contains(Message))
            {
                statusTable.Columns.Add(Message, typeof(string));
            }

            return dataSet;
        }

        [NotNull]
        private static string DataSetStatusMessageToString([NotNull] DataSet dataSet)
        {
            string statusMessage = string.Empty;
            var statusTable = dataSet.Tables[StatusTableName];
            if (statusTable == null)
            {
                // Cannot happen from XmlStateMessageToDataSet, which always adds the table; only a
                // caller passing another DataSet reaches this.
                throw new ArgumentNullException($"{nameof(dataSet)}.{nameof(dataSet.Tables)}[{StatusTableName}]");
            }

            if (statusTable.Rows.Count > 0)
            {
                var statusRow = statusTable.Rows[0];
                // Only the first row counts; a null or DBNull Message gives an empty string.
                statusMessage = (string)DataSetTools.Coalesce(statusRow[Message], string.Empty);
            }

            return statusMessage;
        }
    }
}
