using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules
{
    /// <summary>
    ///     The <c>InvoiceFormat</c> struct is used to compactly encapsulate the variations in how
    ///     the Practice Schema stores an invoice format definition: either embedded in the database
    ///     as an XML string, as an XML string compressed in a binary column, or as a composed
    ///     <see cref="DataSet" /> in an uncompressed binary column.
    ///     <para>
    ///         Invoice formats saved by the Practice application starting with version 3.8 will
    ///         have the composed structure in a <see cref="DataSet" />; prior versions use
    ///         the always-compressed XML.
    ///     </para>
    ///     <para>
    ///         Invoice formats using the uncompressed binary column were introduced with, and are
    ///         maintained by using, the Report Authoring package first released with Practice
    ///         version 3.9.44. <c>2018 Sep 10</c>
    ///     </para>
    /// </summary>
    public class InvoiceFormat
    {
        private DataSet _composedData;
        private byte[] _invoiceFormatCompressedBytes;
        private string _invoiceFormatXml = string.Empty;

        /// <summary>
        ///     Gets or creates a new <see cref="InvoiceFormat" /> object for an invoice
        ///     identified by its key in the database.
        /// </summary>
        /// <param name="invoiceKey">The unique key of the invoice to load.</param>
        /// <param name="dataService">The <see cref="ICommonDataService" /> to query against.</param>
        public InvoiceFormat(int invoiceKey, [NotNull] ICommonDataService dataService)
        {
            // The query keeps only the two format columns; if no invoice matches the key, both
            // fields stay empty and the object reports no format.
            if (dataService == null)
            {
                throw new ArgumentNullException(nameof(dataService));
            }

            var query = Entities.Invoice
                .Restrict(Fields.InvoiceKey == invoiceKey)
                .DropAllBut(Fields.InvoiceFormat, Fields.InvoiceFormatCompressed);

            var invoiceRow = dataService.QueryRow(query);
            if (invoiceRow != null)
            {
                Initialize(
                    invoiceRow.Field<string>("invoice_format"),
                    invoiceRow["invoice_format_compressed"] as byte[]);
            }
        }

        /// <summary>
        ///     Creates a new <see cref="InvoiceFormat" /> object from the invoice format data
        ///     stored in an invoice <see cref="DataRow" />.
        /// </summary>
        /// <param name="invoiceRow">A <see cref="DataRow" /> from an invoice.</param>
        public InvoiceFormat(DataRow invoiceRow)
        {
            Initialize(
                invoiceRow.Field<string>("invoice_format"),
                invoiceRow["invoice_format_compressed"] as byte[]);
        }

        /// <summary>
        ///     Creates a new <see cref="InvoiceFormat" /> object from the invoice format XML
        ///     as a composed <see cref="DataSet" />.
        /// </summary>
        /// <param name="invoiceFormatXml">A <see cref="string" />.</param>
        public InvoiceFormat(string invoiceFormatXml)
        {
            Initialize(invoiceFormatXml, null);
        }

        /// <summary>
        ///     Gets the invoice format as a composed data set. If the invoice does not have
        ///     composed format this method will return a <c>null</c> reference.
        /// </summary>
        [CanBeNull]
        public DataSet ComposedData
        {
            // The parsed data set is cached; a null result is not cached, so a format with no data
            // is re-evaluated on every access.
            get { return _composedData ?? (_composedData = EvaluateComposedData()); }
        }

        /// <summary>
        ///     Gets the Invoice Format XML from either the database <c>invoice_format</c> column
        ///     or from decompressing the <c>invoice_format_compressed</c> column. This property
        ///     is always evaluated regardless of the <see cref="IsComposed" /> value.
        /// </summary>
        [CanBeNull]
        public string ComposedXml
        {
            get { return EvaluateInvoiceFormatXml(); }
        }

        /// <summary>
        ///     Gets a <c>bool</c> indicating if the Invoice Format XML is composed of multiple
        ///     document data elements in a <see cref="DataSet" /> format.
        /// </summary>
        public bool IsComposed
        {
            get { return EvaluateIsComposed(); }
        }

        /// <summary>
        ///     Provides direct access to the <c>Report_Definition</c> <see cref="DataTable" /> if composed
        ///     form. If the invoice format is legacy XML an empty <see cref="DataTable" /> will be
        ///     returned.
        /// </summary>
        [NotNull]
        public DataTable EmbeddedReportDefinitionTable
        {
            get
            {
                // When there is no composed data, or it lacks a Report_Definition table, an empty
                // table from a fresh template is returned, so callers never get null.
                var composedTable =
                    (ComposedData ?? ReportDefinitionEntity.Instance.GetEmpty()).Tables["Report_Definition"];
                return composedTable ??
                       ReportDefinitionEntity.Instance.GetEmpty().Tables["Report_Definition"];
            }
        }

        /// <summary>
        ///     Saves a composed <see cref="DataSet" /> invoice format into the Invoice "data row".
        /// </summary>
        /// <param name="invoiceRow">A <see cref="DataRow" /> from an invoice.</param>
        /// <param name="composedData">A composed document <see cref="DataSet" />.</param>
        public static void SaveToInvoice([NotNull] DataRow invoiceRow, [NotNull] DataSet composedData)
        {
            if (invoiceRow == null)
            {
                throw new ArgumentNullException(nameof(invoiceRow));
            }
            if (composedData == null)
            {
                throw new ArgumentNullException(nameof(composedData));
            }

            SaveComposedDataToInvoice(invoiceRow, composedData);
        }

        /// <summary>
        ///     Removes invoice format data from an Invoice row.
        /// </summary>
        /// <param name="invoiceRow">The invoice <see cref="DataRow" />.</param>
        public static void RemoveFromInvoice([NotNull] DataRow invoiceRow)
        {
            if (invoiceRow == null)
            {
                throw new ArgumentNullException(nameof(invoiceRow));
            }

            // All three columns are reset together so the storage style never points at data that
            // is no longer present.
            invoiceRow["invoice_format"] = string.Empty;
            invoiceRow["invoice_format_compressed"] = DBNull.Value;
            invoiceRow["invoice_format_storage_style_KEY"] = InvoiceFormatStorageStyle.NotStored;
        }

        private void Initialize(string invoiceFormat, byte[] invoiceFormatCompressedBytes)
        {
            _invoiceFormatXml = invoiceFormat;
            _invoiceFormatCompressedBytes = invoiceFormatCompressedBytes;
        }

        [CanBeNull]
        private DataSet EvaluateComposedData()
        {
            MemoryStream xmlStream = null;
            try
            {
                // The plain XML column wins over the compressed one whenever both are set,
                // matching EvaluateInvoiceFormatXml.
                if (!string.IsNullOrEmpty(_invoiceFormatXml))
                {
                    var utf8Encoding = Encoding.UTF8;
                    xmlStream = new MemoryStream(utf8Encoding.GetBytes(_invoiceFormatXml));
                }
                else if (_invoiceFormatCompressedBytes != null)
                {
                    xmlStream = DecompressBytesToStream(_invoiceFormatCompressedBytes);
                }
                else
                {
                    return null;
                }

                // An empty decompressed payload yields null rather than letting ReadXml fail on an
                // empty document.
                if (xmlStream.Length == 0)
                {
                    return null;
                }
                // Rewinds the stream built from the string, which the constructor leaves at
                // position zero anyway; the decompressed stream is rewound already.
                xmlStream.Position = 0;

                var tempComposedData = InvariantCulture.NewDataSet(null);
                // ReadSchema applies the inline schema written by SaveComposedDataToInvoice, so
                // tables and column types come back as saved.
                tempComposedData.ReadXml(xmlStream, XmlReadMode.ReadSchema);
                _composedData = tempComposedData;
                return _composedData;
            }
            finally
            {
                if (xmlStream != null)
                {
                    xmlStream.Close();
                }
            }
        }

        private static void SaveComposedDataToInvoice(DataRow invoiceRow, [CanBeNull] DataSet composedData)
        {
            // A null data set clears the stored format instead of writing an empty document.
            if (composedData == null)
            {
                RemoveFromInvoice(invoiceRow);
                return;
            }

            using (var memoryStream = new MemoryStream())
            {
                // CloseOutput is false so disposing the writer leaves the memory stream readable
                // for compression; the encoder emits no byte-order mark, so the stored bytes start
                // directly with the first element.
                var settings = new XmlWriterSettings
                {
                    CloseOutput = false,
                    Indent = false,
                    OmitXmlDeclaration = true,
                    Encoding = new UTF8Encoding(false),
                    CheckCharacters = false
                };

                using (var writer = XmlWriter.Create(memoryStream, settings))
                {
                    composedData.WriteXml(writer, XmlWriteMode.WriteSchema);
                }

                // Clearing the plain column matters because readers prefer a non-empty
                // invoice_format over the compressed bytes, so a stale string would hide the new
                // format.
                invoiceRow["invoice_format"] = string.Empty;
                // GetBuffer avoids copying the stream, but its tail past Length is unused
                // capacity, so the count must be passed explicitly to compress only the written
                // bytes.
                invoiceRow["invoice_format_compressed"] = CompressBytes(
                    memoryStream.GetBuffer(), checked((int)memoryStream.Length));

                // A data set named EditorDataSet is still stored as compressed XML, any other as a
                // serialized data set; both go through the same gzip column under the same style.
                var formatStyle = IsLegacyDataSet(composedData)
                    ? InvoiceFormatStorageStyle.CompressedXml
                    : InvoiceFormatStorageStyle.CompressedDocumentData;

                invoiceRow["invoice_format_storage_style_KEY"] = formatStyle;
            }
        }

        private bool EvaluateIsComposed()
        {
            if (_composedData != null)
            {
                // With a parsed data set available, only a root named DocumentData counts as
                // composed; otherwise any non-empty XML not rooted at EditorDataSet is treated as
                // composed.
                return _composedData.DataSetName.Equals("DocumentData", StringComparison.Ordinal);
            }

            // This decompresses the bytes and caches the string when only the compressed column is
            // set.
            var invoiceFormatXml = EvaluateInvoiceFormatXml();
            if (string.IsNullOrEmpty(invoiceFormatXml))
            {
                return false;
            }

            if (IsLegacyXml(invoiceFormatXml))
            {
                return false;
            }

            return true;
        }

        private string EvaluateInvoiceFormatXml()
        {
            if (!string.IsNullOrEmpty(_invoiceFormatXml))
            {
                return _invoiceFormatXml;
            }
            if (_invoiceFormatCompressedBytes == null)
            {
                return string.Empty;
            }

            using (var xmlStream = DecompressBytesToStream(_invoiceFormatCompressedBytes))
            {
                // GetBuffer returns the whole backing array, which can be longer than the written
                // data, so only Length bytes are decoded; e.g. a 1,000-byte capacity holding 640
                // bytes decodes just those 640.
                _invoiceFormatXml = xmlStream.Length == 0
                    ? string.Empty
                    : Encoding.UTF8.GetString(xmlStream.GetBuffer(), 0, checked((int)xmlStream.Length));
                // Once decoded, the XML string becomes the single source, so later calls skip
                // decompression and EvaluateComposedData reads the string branch.
                _invoiceFormatCompressedBytes = null;
                return _invoiceFormatXml;
            }
        }

        private static byte[] CompressBytes([NotNull] byte[] uncompressedBytes, int count)
        {
            if (uncompressedBytes == null)
            {
                throw new ArgumentNullException(nameof(uncompressedBytes));
            }
            if (count < 0 || count > uncompressedBytes.Length)
            {
                throw new ArgumentException("The count specified for the input byte array is invalid", "count");
            }

            try
            {
                using (var compressedStream = new MemoryStream())
                {
                    // leaveOpen is true so disposing the gzip stream finalizes the archive without
                    // closing the MemoryStream that ToArray still reads.
                    using (var zipStream = new GZipStream(compressedStream, CompressionMode.Compress, true))
                    {
                        zipStream.Write(uncompressedBytes, 0, count);
                        // The GZip footer is written when the stream is disposed, not by Flush, so
                        // ToArray must come after the inner using block ends.
                        zipStream.Flush();
                    }

                    return compressedStream.ToArray();
                }
            }
            catch (InvalidDataException e)
            {
                throw new ArgumentException("The invoice format cannot be compressed.", e);
            }
        }

        private static MemoryStream DecompressBytesToStream([NotNull] byte[] compressedBytes)
        {
            if (compressedBytes == null)
            {
                throw new ArgumentNullException(nameof(compressedBytes));
            }

            // Preallocates ten times the compressed length as a capacity guess; the stream still
            // grows if the data expands further. The checked multiply throws on inputs above about
            // 214 MB instead of wrapping to a negative capacity.
            var resultStream = new MemoryStream(checked(compressedBytes.Length * 10));
            try
            {
                using (var compressedStream = new MemoryStream(compressedBytes))
                using (var zipStream = new GZipStream(compressedStream, CompressionMode.Decompress))
                {
                    var tempBuffer = new byte[4096];
                    int bytesRead;
                    while ((bytesRead = zipStream.Read(tempBuffer, 0, 4096)) != 0)
                    {
                        resultStream.Write(tempBuffer, 0, bytesRead);
                    }
                    resultStream.Position = 0;
                    return resultStream;
                }
            }
            catch (InvalidDataException e)
            {
                // The result stream is closed here because it is never returned on this path; on
                // success the caller owns and must dispose it.
                resultStream.Close();
                throw new ArgumentException(
                    "The invoice format is not valid. It must be compressed using the gzip format. ", e);
            }
        }

        private static bool IsLegacyXml(string xml)
        {
            return IsXmlRootNamed(xml, new[] { "EditorDataSet" });
        }

        private static bool IsLegacyDataSet(DataSet composedData)
        {
            if (composedData == null)
            {
                throw new ArgumentNullException(nameof(composedData));
            }

            return !string.IsNullOrEmpty(composedData.DataSetName) &&
                   composedData.DataSetName.Equals("EditorDataSet", StringComparison.Ordinal);
        }

        private static bool IsXmlRootNamed(string xml, IEnumerable<string> rootNames)
        {
            if (rootNames == null)
            {
                throw new ArgumentException("The list of root names cannot be null.", "rootNames");
            }

            if (string.IsNullOrEmpty(xml))
            {
                return false;
            }

            // A cheap shape check that rejects obvious non-XML before building a reader; leading
            // whitespace or a trailing newline also makes it return false.
            if (!xml.StartsWith("<", StringComparison.Ordinal) ||
                !xml.EndsWith(">", StringComparison.Ordinal))
            {
                return false;
            }

            var nameList = new List<string>(rootNames);
            if (nameList.Count == 0)
            {
                return false;
            }

            var readerSettings = new XmlReaderSettings
            {
                IgnoreComments = true,
                IgnoreWhitespace = true,
                IgnoreProcessingInstructions = true
            };

            using (var reader = XmlReader.Create(new StringReader(xml), readerSettings))
            {
                try
                {
                    while (reader.Read())
                    {
                        // Only the first top-level element is examined: a declaration or other
                        // depth-0 node is skipped, but reaching any deeper node means the root did
                        // not match.
                        if (reader.Depth == 0 &&
                            reader.NodeType == XmlNodeType.Element &&
                            !string.IsNullOrEmpty(reader.LocalName) &&
                            nameList.IndexOf(reader.LocalName) != -1)
                        {
                            return true;
                        }

                        if (reader.Depth > 0)
                        {
                            return false;
                        }
                    }
                }
                catch (XmlException)
                {
                    return false;
                }
            }

            return false;
        }
    }
}
