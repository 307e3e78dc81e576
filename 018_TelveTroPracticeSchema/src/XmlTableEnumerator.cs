#region Using Directives

using System;
using System.Collections;
using System.IO;
using System.Xml;

#endregion

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Enumerates the records below the root node of an XML import document as <see cref="XmlTableRecord"/>s.
    /// </summary>
    public class XmlTableEnumerator : IEnumerator, IDisposable
    {
        #region Private Members

        private bool disposed;
        private readonly string _rootNodeName;
        private readonly string _input;
        private readonly bool _inputIsFilePath;
        private XmlTableRecord current;
        private XmlTextReader reader;

        /// <summary>
        /// Clearing current makes Current throw after the reader is closed.
        /// </summary>
        private void Close()
        {
            if (reader != null)
            {
                reader.Close();
                reader = null;
            }

            current = null;
        }

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    Close();
                }
            }

            // Set in all cases, so repeated Dispose calls do nothing.
            disposed = true;
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlTableEnumerator"/> class reading the specified file.
        /// </summary>
        /// <param name="xmlFile">The path of the XML file.</param>
        public XmlTableEnumerator(string xmlFile)
            : this(xmlFile, true, "PracticeCSImport")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlTableEnumerator"/> class.
        /// </summary>
        /// <param name="input">The path of the XML file or the XML content itself.</param>
        /// <param name="inputIsFilePath">Whether <paramref name="input"/> is a file path.</param>
        /// <param name="rootNodeName">The name of the root node holding the records.</param>
        public XmlTableEnumerator(string input, bool inputIsFilePath, string rootNodeName)
        {
            _rootNodeName = rootNodeName;
            _input = input;
            _inputIsFilePath = inputIsFilePath;
            // Opening the input happens in the constructor, so a missing file or malformed XML
            // fails at construction.
            Reset();
        }

        /// <summary>
        /// Reopens the input and positions the reader on the root node.
        /// </summary>
        public void Reset()
        {
            if (reader != null)
            {
                reader.Close();
                reader = null;
            }

            current = null;

            if (_inputIsFilePath)
            {
                reader = new XmlTextReader(_input);
            }
            else
            {
                reader = new XmlTextReader(new StringReader(_input));
            }

            // With no resolver, external entities and DTD references are never fetched.
            reader.XmlResolver = null;
            reader.WhitespaceHandling = WhitespaceHandling.None;

            // Leaves the reader on the root element start. If the root name is never found, the
            // reader is at the end and MoveNext returns false.
            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.Name == _rootNodeName)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Gets the current record.
        /// </summary>
        public object Current
        {
            get
            {
                if (current == null)
                {
                    throw new InvalidOperationException();
                }

                return current;
            }
        }

        /// <summary>
        /// Reads the next record with its attributes and column values.
        /// </summary>
        /// <returns><c>true</c> if a record was read; <c>false</c> at the end of the records.</returns>
        public bool MoveNext()
        {
            current = null;
            var inColumn = false;
            var columnName = string.Empty;

            // After the end, MoveNext keeps returning false without reading.
            if (reader.EOF || !reader.Read())
            {
                return false;
            }

            reader.MoveToContent();

            // The root's end tag ends the records. The rest of the document is read through, so
            // EOF is set for later calls.
            if (reader.Name == _rootNodeName && reader.NodeType == XmlNodeType.EndElement)
            {
                while (reader.Read())
                {
                }

                return false;
            }

            var recordName = reader.Name;
            // The record keeps the source and line position for error reporting.
            current = new XmlTableRecord(recordName)
            {
                Source = _input,
                SourceLineNumber = reader.LineNumber,
                SourceLinePosition = reader.LinePosition
            };

            while (reader.MoveToNextAttribute())
            {
                current.AddAttribute(reader.Name, reader.Value);
            }

            reader.MoveToElement();

            // An empty record element has no columns and no end tag, so the record is complete as
            // soon as its attributes are read.
            if (reader.IsEmptyElement)
            {
                return true;
            }

            while (reader.Read())
            {
                reader.MoveToContent();

                // Each column is a child element, and its attributes are stored under the column
                // name. Empty column elements are skipped, so they add no value.
                if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
                {
                    inColumn = true;
                    columnName = reader.Name;
                    while (reader.MoveToNextAttribute())
                    {
                        current.AddColumnAttribute(columnName, reader.Name, reader.Value);
                    }
                }

                // Text is only stored inside an open column, so text directly inside the record is
                // ignored.
                if (reader.NodeType == XmlNodeType.Text && inColumn)
                {
                    current.Add(columnName, reader.Value);
                }

                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    // The record's end tag ends the loop, which leaves the reader there for the
                    // next MoveNext.
                    if (reader.Name == recordName)
                    {
                        break;
                    }

                    if (inColumn)
                    {
                        inColumn = false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Closes the underlying reader.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
