/*
 * Converts report definitions to and from a gzip-compressed XML form of CustomFormat, in both
 * directions through one ReportGUIPresenter held in _reportData. Export runs
 * CreateCustomFormatFromReportDefinition, which reloads the presenter's tables, builds a
 * CustomFormat tree from the definition row and its subreport rows, and then ExportToStream, which
 * serializes that tree through a GZipStream. Import decompresses and deserializes a stream, then
 * ImportCustomFormat rebuilds the rows, parent before children, and saves a copy through the
 * presenter. Bad or unusable data sets the Error text and yields null or false. Null or unusable
 * arguments throw. Each public method that uses Error clears it first, so Error reflects only the
 * latest call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.ImportExport
{
    /// <summary>Service for importing/exporting a layout as a custom format file.</summary>
    public class CustomFormatService
    {
        /// <summary>Current error state of the service. Returns an empty string if there is no error.</summary>
        public string Error { get { return _error ?? string.Empty; } }

        /// <summary>Imports the custom format as a report definition.</summary>
        /// <param name="customFormat">The custom format object deserialized from a custom format file.</param>
        /// <returns>Returns true if the import is successful; otherwise, false. Check <see cref="Error"/> if the import is unsuccessful.</returns>
        public bool Import([NotNull] CustomFormat customFormat)
        {
            // A null argument throws, while data problems only set Error. This check runs before
            // ClearError, so the previous Error text survives the exception.
            if(customFormat == null) { throw new ArgumentNullException("customFormat"); }

            // Error must be empty before the import runs, because every null-returning path in
            // ImportCustomFormat and CreateReportDefinition writes its own message.
            ClearError();
            // True only when the presenter hands back a saved copy row; any earlier failure stops
            // before the save.
            return (ImportCustomFormat(customFormat) != null);
        }

        /// <summary>Imports the custom format as a report definition in the source stream.</summary>
        /// <param name="input">The stream containing the custom format.</param>
        /// <returns>Returns the imported report definition DataRow. Check <see cref="Error"/> if the import is unsuccessful.</returns>
        [CanBeNull]
        public DataRow ImportFromStream([NotNull] Stream input)
        {
            // CreateCustomFormat checks the stream and clears Error. A null result here means
            // Error already names the reason, so nothing is imported.
            CustomFormat customFormat = CreateCustomFormat(input);
            return (customFormat == null) ? null : ImportCustomFormat(customFormat);
        }

        /// <summary>Exports the custom format to the given stream.</summary>
        /// <param name="customFormat">The custom format object.</param>
        /// <param name="output">The stream to write the custom format.</param>
        /// <returns>Returns true if the export succeeded, false otherwise. Check <see cref="Error"/> if the export is unsuccessful.</returns>
        public bool ExportToStream([NotNull] CustomFormat customFormat, [NotNull] Stream output)
        {
            if(customFormat == null) { throw new ArgumentNullException("customFormat"); }
            // Checked before ClearError, so an unwritable stream throws and the old Error text
            // stays.
            VerifyCanWrite(output, "output");

            ClearError();

            // Disposing this GZipStream at the end of the using block writes the last compressed
            // block and also closes output. Returning from inside the try still runs that dispose,
            // and an exception thrown during it is outside the catch.
            using(var gZipStream = new GZipStream(output, CompressionMode.Compress))
            {
                VerifyCanWrite(gZipStream, "gZipStream");
                try
                {
                    // A new serializer for CustomFormat is built on each call; the stream is
                    // rewound only if it reports CanSeek.
                    XmlSerializer xmlSerializer = GetXmlSerializer(gZipStream);
                    // ReSharper disable AssignNullToNotNullAttribute
                    xmlSerializer.Serialize(gZipStream, customFormat);
                    // ReSharper restore AssignNullToNotNullAttribute
                    return true;
                }
                catch(Exception)
                {
                    // Every serialization failure maps to this one message, and the exception
                    // itself is dropped.
                    _error = ReportStrings.Error_FailedToExportCustomFormat;
                    return false;
                }
            }
        }

        /// <summary>
        /// Builds the exported tree for one stored definition. The presenter's tables are emptied
        /// first (the category table excepted), then the layout for the key is loaded. If no row
        /// matches the key, the result is null and Error stays empty.
        /// </summary>
        public CustomFormat CreateCustomFormatFromReportDefinition(int reportDefinitionKey)
        {
            ClearError();

            // Without this reset, rows left by an earlier import or export would still sit in the
            // definition table, and the subreport lookup by parent key could pick them up.
            InitializeReportData();
            _reportData.LoadLayout(reportDefinitionKey);

            DataRow reportDefinitionRow = _reportData.GetReportDefinitionRowByKey(reportDefinitionKey);
            return (reportDefinitionRow == null) ? null : CreateCustomFormat(reportDefinitionRow);
        }

        /// <summary>Reads and Creates the CustomFormat from the given locatoin.</summary>
        /// <param name="input">The stream to read the custom format.</param>
        /// <returns>Returns the CustomFormat object if no errors; otherwise, null. Check <see cref="Error"/> if the read is unsuccessful.</returns>
        [CanBeNull]
        public CustomFormat CreateCustomFormatFromStream([NotNull] Stream input)
        { return CreateCustomFormat(input); }

        /// <summary>Creates a file stream for import and export of desktop files.</summary>
        /// <param name="filePath">The path of the file.</param>
        /// <param name="fileMode">Indicates whether to open or create the file.</param>
        /// <param name="fileAccess">Indicates whether the stream will be used for reading or writing.</param>
        /// <returns>Returns a file stream if success; otherwise null.</returns>
        /// <exception cref="System.ArgumentException">If the file path is null or empty.</exception>
        [CanBeNull]
        public static Stream CreateFileStream([NotNull] string filePath, FileMode fileMode, FileAccess fileAccess)
        {
            // A null or empty path throws instead of returning null, so callers can tell a bad
            // argument from an inaccessible file.
            if(string.IsNullOrEmpty(filePath)) { throw new ArgumentException(DoNotTranslate.Error_ImportExportFilePathIsNullOrEmpty); }

            FileStream fileStream;
            // Security, access and I/O failures all return null; FileNotFoundException and
            // DirectoryNotFoundException are IOExceptions, so they land here too. Other exceptions
            // from the FileStream constructor, such as an invalid mode and access pair, propagate.
            try { fileStream = new FileStream(filePath, fileMode, fileAccess); }
            catch(System.Security.SecurityException) { return null; }
            catch(UnauthorizedAccessException) { return null; }
            catch(IOException) { return null; }
            return fileStream;
        }

        #region AUTO-CONVERT LISTS

        /// <summary>
        /// Built on first use and then reused. It pairs each ReportType with its
        /// CustomFormatFormatType and is searched in both directions. A report type missing from
        /// this list makes export fail with the unrecognized-type error, and a format type missing
        /// from it makes import fail.
        /// </summary>
        private static List<Tuple<ReportType, CustomFormatFormatType>> FormatTypeList
        {
            get
            {
                return _formatTypeList ??
                       (_formatTypeList = new List<Tuple<ReportType, CustomFormatFormatType>>
                                              {
                                                  new Tuple<ReportType, CustomFormatFormatType>(
                                                      ReportType.CustomLabel, CustomFormatFormatType.CustomLabel),
                                                  new Tuple<ReportType, CustomFormatFormatType>(
                                                      ReportType.CustomReport, CustomFormatFormatType.CustomReport),
                                                  new Tuple<ReportType, CustomFormatFormatType>(
                                                      ReportType.Invoice, CustomFormatFormatType.Invoice),
                                                  new Tuple<ReportType, CustomFormatFormatType>(
                                                      ReportType.StandardLabel, CustomFormatFormatType.StandardLabel),
                                                  new Tuple<ReportType, CustomFormatFormatType>(
                                                      ReportType.StandardReport, CustomFormatFormatType.StandardReport),
                                                  new Tuple<ReportType, CustomFormatFormatType>(
                                                      ReportType.Statement, CustomFormatFormatType.Statement)
                                              });
            }
        }

        /// <summary>
        /// Same scheme for categories. CustomFormatCategory.None has no pair because callers handle
        /// it before translating: export maps a DBNull category to None, and import leaves the
        /// category column unset for None.
        /// </summary>
        private static List<Tuple<ReportCategory, CustomFormatCategory>> FormatCategoryList
        {
            get
            {
                return _formatCategoryList ??
                       (_formatCategoryList = new List<Tuple<ReportCategory, CustomFormatCategory>>
                                                  {
                                                      new Tuple<ReportCategory, CustomFormatCategory>(
                                                          ReportCategory.Lists, CustomFormatCategory.Lists),
                                                      new Tuple<ReportCategory, CustomFormatCategory>(
                                                          ReportCategory.Production, CustomFormatCategory.Production),
                                                      new Tuple<ReportCategory, CustomFormatCategory>(
                                                          ReportCategory.Collection, CustomFormatCategory.Collection),
                                                      new Tuple<ReportCategory, CustomFormatCategory>(
                                                          ReportCategory.Billing, CustomFormatCategory.Billing),
                                                      new Tuple<ReportCategory, CustomFormatCategory>(
                                                          ReportCategory.Reconciliation, CustomFormatCategory.Reconciliation),
                                                      new Tuple<ReportCategory, CustomFormatCategory>(
                                                          ReportCategory.ProjectManagement, CustomFormatCategory.ProjectManagement),
                                                      new Tuple<ReportCategory, CustomFormatCategory>(
                                                          ReportCategory.ClientManagement, CustomFormatCategory.ClientManagement),
                                                      new Tuple<ReportCategory, CustomFormatCategory>(
                                                          ReportCategory.AddressLabels, CustomFormatCategory.AddressLabels),
                                                      new Tuple<ReportCategory, CustomFormatCategory>(
                                                          ReportCategory.FileFolderLabels, CustomFormatCategory.FileFolderLabels),
                                                      new Tuple<ReportCategory, CustomFormatCategory>(
                                                          ReportCategory.Letters, CustomFormatCategory.Letters),
                                                      new Tuple<ReportCategory, CustomFormatCategory>(
                                                          ReportCategory.StaffManagement, CustomFormatCategory.StaffManagement)
                                                  });
            }
        }
        #endregion

        /// <summary>Clears the error</summary>
        private void ClearError()
        { _error = string.Empty; }

        /// <summary>
        /// Empties every table in the report dataset except the report category table, whose rows
        /// are kept between calls. Both import and export call this before they touch the
        /// presenter.
        /// </summary>
        private void InitializeReportData()
        {
            foreach(DataTable dataTable in _reportData.ReportDataSet.Tables)
            {
                if(dataTable.TableName != DoNotTranslate.Data_ReportCategoryTable) { dataTable.Clear(); }
            }
        }

        /// <summary>Create the CustomFormat from the given location.</summary>
        /// <param name="input">The input stream to create the CustomFormat.</param>
        [CanBeNull]
        private CustomFormat CreateCustomFormat([NotNull] Stream input)
        {
            // Argument checks come before ClearError, so throwing here leaves the previous Error
            // unchanged.
            VerifyCanRead(input, "input");

            ClearError();
            CustomFormat customFormat;
            try
            {
                // Disposing this GZipStream also closes input.
                using(var gZipStream = new GZipStream(input, CompressionMode.Decompress))
                {
                    VerifyCanRead(gZipStream, "gZipStream");
                    try
                    {
                        // Any exception while deserializing is caught just below and reported as
                        // an invalid custom format, whether it came from the XML or from
                        // decompressing.
                        XmlSerializer xmlSerializer = GetXmlSerializer(gZipStream);
                        // ReSharper disable AssignNullToNotNullAttribute
                        customFormat = xmlSerializer.Deserialize(gZipStream) as CustomFormat;
                        // ReSharper restore AssignNullToNotNullAttribute
                    }
                    catch(Exception)
                    { customFormat = null; }

                    // A null result has two causes: an exception above, or a root that the `as`
                    // cast cannot turn into CustomFormat. Both get the same message.
                    if(customFormat == null)
                    {
                        _error = ReportStrings.Error_InvalidCustomFormatInternal;
                    }
                    return customFormat;
                }
            }
            catch(InvalidDataException)
            {
                // Only an InvalidDataException raised outside the inner try reaches this handler,
                // and it is reported as a bad data stream rather than a bad format.
                _error = ReportStrings.Error_InvalidCustomFormatDataStream;
                return null;
            }
        }

        /// <summary>
        /// Builds one CustomFormat from a definition row and recurses into its subreport rows. It
        /// returns null with Error set if the layout version is rejected, the type or category has
        /// no mapping, or any subreport fails. Layout images are first embedded into the row
        /// itself, so the Layout read afterwards carries them.
        /// </summary>
        [CanBeNull]
        private CustomFormat CreateCustomFormat([NotNull] DataRow reportDefinitionRow)
        {
            if(reportDefinitionRow == null) { throw new ArgumentNullException("reportDefinitionRow"); }

            // Set the layout images in case it current has images created in a standalone report
            if(!(EmbedLayoutImages(reportDefinitionRow))) { return null; }

            // Guids are written without surrounding braces, so ConvertXmlTextToGuid can read them
            // back on import. The direct string casts assume the long description and both layout
            // columns are not DBNull.
            var customFormat = new CustomFormat
                                   {
                                       Guid = RemoveGuidBraces(reportDefinitionRow[DoNotTranslate.DB_ReportDefinitionGuidColumn]),
                                       Description = ReportUtility.GetTranslatedDescriptionForCopy(reportDefinitionRow),
                                       LongDescription = (string) reportDefinitionRow[DoNotTranslate.DB_ReportDefinitionLongDescriptionColumn],
                                       Layout = (string) reportDefinitionRow[DoNotTranslate.DB_ReportDefinitionCustomReportLayoutColumn],
                                       Template = (string) reportDefinitionRow[DoNotTranslate.DB_ReportDefinitionDefaultReportLayoutColumn]
                                   };

            // LicenseGuid stays null when the column is DBNull, and XmlSerializer then writes no
            // element for it. On import, that gives a null license, and the copy is saved under
            // the report's own guid.
            if(!reportDefinitionRow.IsNull(DoNotTranslate.DB_ReportDefinitionLicenseReportDefinitionGuidColumn))
            {
                customFormat.LicenseGuid =
                    RemoveGuidBraces(reportDefinitionRow[DoNotTranslate.DB_ReportDefinitionLicenseReportDefinitionGuidColumn]);
            }

            var reportType = (ReportType) reportDefinitionRow[DoNotTranslate.DB_ReportDefinitionReportTypeKeyColumn];
            // A null translation means this ReportType is not in FormatTypeList; the export of
            // this row stops there.
            CustomFormatFormatType? formatType = TranslateReportType(reportType);
            if(!formatType.HasValue)
            {
                _error = DoNotTranslate.Error_ImportExportUnrecognizedType;
                return null;
            }

            customFormat.FormatType = formatType.Value;

            // A DBNull category becomes None, which import turns back into an unset category
            // column, so the empty category survives the round trip.
            if(reportDefinitionRow.IsNull(DoNotTranslate.DB_ReportDefinitionReportCategoryKeyColumn))
            {
                customFormat.Category = CustomFormatCategory.None;
            }
            else
            {
                var category = (ReportCategory) reportDefinitionRow[DoNotTranslate.DB_ReportDefinitionReportCategoryKeyColumn];
                CustomFormatCategory? formatCategory = TranslateReportCategory(category);
                if(!formatCategory.HasValue)
                {
                    _error = DoNotTranslate.Error_ImportExportUnrecognizedCategory;
                    return null;
                }

                customFormat.Category = formatCategory.Value;
            }

            var customFormats = new List<CustomFormat>();

            object reportDefinitionKey = reportDefinitionRow[DoNotTranslate.Data_ReportDefinitionReportDefinitionKeyColumn];
            // Children are found by this row's key in the presenter's definition table, which
            // LoadLayout filled. Each child is converted by the same method, so nesting of any
            // depth is followed.
            DataRow[] subReportRows = ReportGUIPresenter.GetSubReportRows(reportDefinitionKey, _reportData.ReportDefinitionTable);
            foreach(DataRow subReportRow in subReportRows)
            {
                CustomFormat subCustomFormat = CreateCustomFormat(subReportRow);
                if(subCustomFormat == null)
                {
                    // The child's own message is kept and prefixed, so a failure two levels down
                    // reads as the subreport prefix twice, followed by the original reason.
                    _error = ReportStrings.Error_FailedToExportCustomFormatSubReport + " " + _error;
                    return null;
                }
                customFormats.Add(subCustomFormat);
            }

            // With no children the array stays null, so the XML has no sub-format element and
            // import skips its child loop.
            if(customFormats.Count > 0) { customFormat.SubCustomFormats = customFormats.ToArray(); }

            return customFormat;
        }

        /// <summary>Embeds all layout images into the rdlx string</summary>
        private bool EmbedLayoutImages([NotNull] DataRow reportDefinitionRow)
        {
            // Deserializes the row's layout, loads its images into the report, refreshes the
            // layout and writes it back into the same row with false as the second argument. Only
            // a rejected layout version is turned into an Error; other exceptions propagate to the
            // caller.
            if(reportDefinitionRow == null) { throw new ArgumentNullException("reportDefinitionRow"); }

            CustomLayout.CustomReportLayout reportLayout;
            try
            {
                reportLayout = CustomLayout.CustomReportLayout.Deserialize(reportDefinitionRow);
            }
            catch(CustomLayout.InvalidLayoutVersionException)
            {
                _error = ReportStrings.Error_InvalidCustomFormatVersion;
                return false;
            }

            reportLayout.LoadImages(reportLayout.Report);
            reportLayout.RefreshReportLayout();
            reportLayout.SaveLayoutIntoDataRow(reportDefinitionRow, false, null);
            return true;
        }

        /// <summary>
        /// Resets the presenter tables, rebuilds the whole definition tree from the CustomFormat,
        /// then asks the presenter to copy and save the top row by guid. It returns the saved copy,
        /// or null with Error set.
        /// </summary>
        [CanBeNull]
        private DataRow ImportCustomFormat(CustomFormat customFormat)
        {
            InitializeReportData();

            DataRow reportDefinitionRow = CreateReportDefinition(customFormat);
            if(reportDefinitionRow == null) { return null; }

            DataRow newReportDefinition = null;
            try
            {
                // The guid column holds a Guid only if CreateReportDefinition stored one; any
                // other value makes this cast throw InvalidCastException, which is reported as a
                // guid error.
                var guid = (Guid) reportDefinitionRow[DoNotTranslate.DB_ReportDefinitionGuidColumn];
                // Without a license guid in the row, the report's own guid is passed as the
                // license guid.
                var licenseGuid = guid;
                if(!reportDefinitionRow.IsNull(DoNotTranslate.DB_ReportDefinitionLicenseReportDefinitionGuidColumn))
                {
                    licenseGuid = (Guid) reportDefinitionRow[DoNotTranslate.DB_ReportDefinitionLicenseReportDefinitionGuidColumn];
                }
                newReportDefinition = _reportData.CopyReportAndSave(guid, licenseGuid, true);

                // A null copy from the presenter is a failure even though no exception occurred.
                if(newReportDefinition == null) { _error = ReportStrings.Error_FailedToImportCustomFormat; }
            }
            catch(InvalidCastException)
            { _error = ReportStrings.Error_FailedToImportCustomFormatDueToGuid; }

            return newReportDefinition;
        }

        [CanBeNull]
        private DataRow CreateReportDefinition(CustomFormat customFormat)
        { return CreateReportDefinition(customFormat, DBNull.Value); }

        /// <summary>
        /// Creates and adds one definition row under parentReportDefinitionKey, then recurses for
        /// sub-formats, passing this row's key as their parent. DBNull.Value marks a top-level row,
        /// and any other non-int key throws.
        /// </summary>
        [CanBeNull]
        private DataRow CreateReportDefinition([NotNull] CustomFormat customFormat, object parentReportDefinitionKey)
        {
            if(customFormat == null) { throw new ArgumentNullException("customFormat"); }
            if(!(ReferenceEquals(parentReportDefinitionKey, DBNull.Value)) && !(parentReportDefinitionKey is int))
            { throw new ArgumentException(DoNotTranslate.Error_ImportExportInvalidParentKey, "parentReportDefinitionKey"); }

            // The row is not in the table until Rows.Add runs. It is added before its layout is
            // updated and before its children are built, and children read their parent key from
            // it. On a later failure, the rows added so far stay in the table until the next
            // InitializeReportData.
            DataRow reportDefinitionRow = _reportData.ReportDefinitionTable.NewRow();
            // ReSharper disable ExceptionNotAssigned
            reportDefinitionRow[DoNotTranslate.DB_ReportDefinitionParentReportDefinitionKeyColumn] = parentReportDefinitionKey;

            // Null, empty or unparsable guid text fails the whole import of this row.
            Guid? guid = ConvertXmlTextToGuid(customFormat.Guid);
            if(!guid.HasValue)
            {
                _error = DoNotTranslate.Error_ImportExportInvalidReportGuid;
                return null;
            }
            reportDefinitionRow[DoNotTranslate.DB_ReportDefinitionGuidColumn] = guid.Value;

            // Each text is cut to the precision of its column. For example, a description of 80
            // characters against a precision of 50 keeps the first 50.
            reportDefinitionRow[DoNotTranslate.DB_ReportDefinitionDescriptionColumn] =
                TruncateString(customFormat.Description, ReportDefinitionEntity.DescriptionColumnDescriptor);
            reportDefinitionRow[DoNotTranslate.DB_ReportDefinitionLongDescriptionColumn] = 
                TruncateString(customFormat.LongDescription, ReportDefinitionEntity.LongDescriptionColumnDescriptor);
            reportDefinitionRow[DoNotTranslate.DB_ReportDefinitionCustomReportLayoutColumn] =
                TruncateString(customFormat.Layout, ReportDefinitionEntity.CustomReportLayoutColumnDescriptor);
            reportDefinitionRow[DoNotTranslate.DB_ReportDefinitionDefaultReportLayoutColumn] =
                TruncateString(customFormat.Template, ReportDefinitionEntity.DefaultReportLayoutColumnDescriptor);

            // License guid text that is missing or cannot be parsed is ignored, and the column
            // stays unset.
            Guid? licenseGuid = ConvertXmlTextToGuid(customFormat.LicenseGuid);
            if(licenseGuid.HasValue)
            { reportDefinitionRow[DoNotTranslate.DB_ReportDefinitionLicenseReportDefinitionGuidColumn] = licenseGuid.Value; }

            // A format type with no pair in FormatTypeList fails this row with the invalid-type
            // error.
            ReportType? reportType = TranslateFormatType(customFormat.FormatType);
            if(!reportType.HasValue)
            {
                _error = DoNotTranslate.Error_ImportExportInvalidCustomType;
                return null;
            }
            reportDefinitionRow[DoNotTranslate.DB_ReportDefinitionReportTypeKeyColumn] = reportType.Value;

            // Category None skips the category column entirely.
            if(customFormat.Category != CustomFormatCategory.None)
            {
                ReportCategory? reportCategory = TranslateFormatCategory(customFormat.Category);
                if(!reportCategory.HasValue)
                {
                    _error = DoNotTranslate.Error_ImportExportInvalidCustomCategory;
                    return null;
                }
                reportDefinitionRow[DoNotTranslate.DB_ReportDefinitionReportCategoryKeyColumn] = reportCategory.Value;
            }
            // ReSharper restore ExceptionNotAssigned

            _reportData.ReportDefinitionTable.Rows.Add(reportDefinitionRow);

            // Re-saves the layout into the new row with true as the second argument; a rejected
            // layout version stops the import.
            if(!(UpdateReportLayout(reportDefinitionRow))) { return null; }

            if(customFormat.SubCustomFormats != null)
            {
                foreach(CustomFormat subCustomFormat in customFormat.SubCustomFormats)
                {
                    // A failing child makes its parent fail too. Error gains the subreport prefix
                    // at each level it passes through.
                    if(CreateReportDefinition(subCustomFormat, reportDefinitionRow[DoNotTranslate.Data_ReportDefinitionReportDefinitionKeyColumn]) == null)
                    {
                        _error = ReportStrings.Error_FailedToImportCustomFormatSubReport + " " + _error;
                        return null;
                    }
                }
            }

            return reportDefinitionRow;
        }

        /// <summary>
        /// Deserializes the layout stored in the row and saves it back into the same row. Only a
        /// rejected layout version is caught, and it sets Error and returns false.
        /// </summary>
        private bool UpdateReportLayout(DataRow reportDefinitionRow)
        {
            CustomLayout.CustomReportLayout reportLayout;
            try
            {
                reportLayout = CustomLayout.CustomReportLayout.Deserialize(reportDefinitionRow);
            }
            catch(CustomLayout.InvalidLayoutVersionException)
            {
                _error = ReportStrings.Error_InvalidCustomFormatVersion;
                return false;
            }

            reportLayout.SaveLayoutIntoDataRow(reportDefinitionRow, true, null);
            return true;
        }

        /// <summary>
        /// Scans FormatTypeList and returns the partner of the first matching pair, or null if this
        /// type is not listed. The other three translators work the same way on their own list and
        /// direction.
        /// </summary>
        private static CustomFormatFormatType? TranslateReportType(ReportType reportType)
        {
            foreach(Tuple<ReportType, CustomFormatFormatType> formatType in FormatTypeList)
            {
                if(reportType == formatType.Item1) { return formatType.Item2; }
            }
            return null;
        }

        private static ReportType? TranslateFormatType(CustomFormatFormatType formatType)
        {
            foreach(Tuple<ReportType, CustomFormatFormatType> reportType in FormatTypeList)
            {
                if(formatType == reportType.Item2) { return reportType.Item1; }
            }
            return null;
        }

        private static CustomFormatCategory? TranslateReportCategory(ReportCategory reportCategory)
        {
            foreach(Tuple<ReportCategory, CustomFormatCategory> formatCategory in FormatCategoryList)
            {
                if(reportCategory == formatCategory.Item1) { return formatCategory.Item2; }
            }

            return null;
        }

        private static ReportCategory? TranslateFormatCategory(CustomFormatCategory formatCategory)
        {
            foreach(Tuple<ReportCategory, CustomFormatCategory> reportCategory in FormatCategoryList)
            {
                if(formatCategory == reportCategory.Item2) { return reportCategory.Item1; }
            }
            return null;
        }

        /// <summary>
        /// Strips braces from both ends of the value's string form, for example "{abc}" becomes
        /// "abc". TrimStart and TrimEnd remove every brace at each end, not just one.
        /// </summary>
        private static string RemoveGuidBraces([NotNull] object guidValue)
        { return guidValue.ToString().TrimStart(new[] { '{'} ).TrimEnd(new[] { '}' }); }

        /// <summary>
        /// Empty text or text that XmlConvert.ToGuid rejects with a format or overflow error gives
        /// null, so callers can tell a missing guid from a bad one only by the text.
        /// </summary>
        private static Guid? ConvertXmlTextToGuid(string text)
        {
            if(string.IsNullOrEmpty(text)) { return null; }

            try { return System.Xml.XmlConvert.ToGuid(text); }
            catch(FormatException) { return null; }
            catch(OverflowException) { return null; }
        }

        /// <summary>
        /// Keeps at most descriptor.Precision characters. With a precision of 10, "abcdefghijklmno"
        /// becomes "abcdefghij", and a shorter string is returned whole.
        /// </summary>
        private static string TruncateString(string valueString, DataColumnDescriptor descriptor)
        {
            // ReSharper disable ExceptionNotDocumented
            return valueString.Substring(0, Math.Min(descriptor.Precision, valueString.Length));
            // ReSharper restore ExceptionNotDocumented
        }

        /// <summary>
        /// Throws ArgumentNullException for null and ArgumentException for a non-readable stream,
        /// both naming paramName so the message points at the caller's argument or at the inner
        /// GZipStream.
        /// </summary>
        private static void VerifyCanRead([NotNull] Stream input, [NotNull] string paramName)
        {
            if(input == null) { throw new ArgumentNullException(paramName); }
            if(!(input.CanRead)) { throw new ArgumentException(DoNotTranslate.Error_ImportExportInputStreamNotReadable, paramName); }
        }

        private static void VerifyCanWrite([NotNull] Stream output, [NotNull] string paramName)
        {
            if(output == null) { throw new ArgumentNullException(paramName); }
            if(!(output.CanWrite)) { throw new ArgumentException(DoNotTranslate.Error_ImportExportOutputStreamNotWritable, paramName); }
        }

        /// <summary>
        /// Moves the stream back to position 0 only when it supports seeking, then returns a fresh
        /// serializer for CustomFormat.
        /// </summary>
        private static XmlSerializer GetXmlSerializer([NotNull] Stream gZipStream)
        {
            if(gZipStream.CanSeek) { gZipStream.Position = 0; }
            return new XmlSerializer(typeof(CustomFormat));
        }

        #region AUTO-CONVERT FIELDS
        /// <summary>
        /// Backing fields for FormatTypeList and FormatCategoryList. They are shared by every
        /// instance and stay null until first read.
        /// </summary>
        private static List<Tuple<ReportType, CustomFormatFormatType>> _formatTypeList;
        private static List<Tuple<ReportCategory, CustomFormatCategory>> _formatCategoryList;
        #endregion

        /// <summary>
        /// One presenter per service instance holds the report dataset used by both import and
        /// export, so calls on one instance share its tables.
        /// </summary>
        private readonly ReportGUIPresenter _reportData = new ReportGUIPresenter();
        /// <summary>
        /// Holds the latest failure message. It is set on each failure path and read through Error,
        /// which turns null into an empty string.
        /// </summary>
        private string _error = string.Empty;
    }
}
