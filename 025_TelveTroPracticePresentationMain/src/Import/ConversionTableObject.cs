/*
 * Pairs one schema DataTable with the state the import loader builds for it: the files holding its
 * records, the sorted temp files and a record count. LoadXmlRecords reads this table's records
 * from the listed import files into DataTable rows through LoadRecord, which
 * SortedXmlFileEnumerator also calls one merged record at a time. DateTime and decimal values are
 * parsed with the invariant culture, and phone columns are reformatted. Parse failures become
 * column errors on the row, while failed row additions go into a list kept in the DataTable's
 * ExtendedProperties, which GetLoadErrors collects.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;
using System;
using System.Collections;

namespace TelveTro.Practice.Presentation.Main.Import
{
    internal class ConversionTableObject
    {
        /// <summary>
        /// Key used to store all of the errors during an xml -> table conversion in the DataTable's ExtendedProperties
        /// collection
        /// </summary>
        public const string XmlToDataSetErrorExtendedPropertyKey = "XmlTableRecordLoadErrors";

        private readonly DataTable _dataTable;
        private Action<XmlTableRecordLoadError> _xmlLoadErrorHandler;
        private readonly string tableName;
        /// <summary>
        /// Changed only through IncrementRecordCount, which the loader calls once per record found
        /// during its scan; LoadRecord does not change it.
        /// </summary>
        private int recordCount = 0;

        public ConversionTableObject(DataTable table)
        {
            _dataTable = table;
            tableName = table.TableName;
        }

        public string TableName => tableName;

        /// <summary>
        /// True once at least one sorted temp file is listed; a table with no records is never
        /// given sorted files, so it stays false.
        /// </summary>
        public bool IsSorted => sortedTempFiles.Count > 0;

        public int RecordCount => recordCount;

        /// <summary>
        /// The handler is kept for later AppendError calls, including those from LoadRecord calls
        /// made outside this method; with no import files nothing is read.
        /// </summary>
        public void LoadXmlRecords(Action<XmlTableRecordLoadError> xmlLoadErrorHandler)
        {
            _xmlLoadErrorHandler = xmlLoadErrorHandler;
            if (importFileList.Count == 0) return;
            LoadFiles();
        }

        private void LoadFiles()
        {
            foreach (string file in importFileList)
            {
                // Files without an .xml extension, in any letter case, are skipped.
                if (string.Equals(Path.GetExtension(file), ".XML", StringComparison.OrdinalIgnoreCase))
                {
                    LoadFileEx(file);
                }
            }
        }

        private void LoadFileEx(string filename)
        {
            using (var en = new XmlTableEnumerator(filename))
            {
                // a table can be split over several files, so we ignore those that aren't for this table
                while (en.MoveNext())
                {
                    var record = (XmlTableRecord) en.Current;
                    if (record.TableName == tableName) LoadRecord(record);
                }
            }
        }

        public ArrayList ImportFiles => importFileList;
        public ArrayList SortedFiles => sortedTempFiles;

        public int IncrementRecordCount() { return ++recordCount; }

        /// <summary>
        /// Both lists are filled by ConversionDataLoaderOperation: ImportFiles first with directory
        /// files and later with chunk temp files, SortedFiles with sorted temp files.
        /// </summary>
        readonly ArrayList importFileList = new ArrayList();
        readonly ArrayList sortedTempFiles = new ArrayList();
        /// <summary>
        /// Load up the Xml Record by mapping the columns from the record to the
        /// columns in the datatable.  The schema for this should be complete
        /// </summary>
        /// <param name="record"></param>
        public DataRow LoadRecord(XmlTableRecord record)
        {
            // Every new row starts with the NotImported row error, and nothing in this method
            // clears it.
            var dr = _dataTable.NewRow();
            dr.RowError = MainStrings.Global_NotImported;
            foreach (string sName in record.Columns.Keys)
            {
                var dataCol = _dataTable.Columns[sName];
                // Columns the schema lacks are added by name only, which makes them string
                // columns, so their values are stored as text.
                if (dataCol == null)
                {
                    dataCol = _dataTable.Columns.Add(sName);
                }
                if (dataCol.DataType == typeof(DateTime))
                {
                    DateTime val;
                    if (DateTime.TryParse(record.Columns[sName], CultureInfo.InvariantCulture, DateTimeStyles.None,
                        out val))
                    {
                        dr[dataCol] = val;
                    }
                    else
                    {
                        // A value that does not parse becomes DBNull with a column error; such
                        // errors stay on the row and are not added to the ExtendedProperties list.
                        dr[dataCol] = DBNull.Value;
                        dr.SetColumnError(
                            dataCol, new XmlTableRecordLoadError(
                                MainStrings.ConversionTableObject_BadlyFormattedDateTime, 
                                record, ServiceManager.CurrentDataService.LanguageProvider.Language)
                                .ToString());
                    }
                }
                else if (dataCol.DataType == typeof(decimal))
                {
                    decimal val;
                    // NumberStyles.Any accepts signs, thousands separators and exponents, so
                    // "1,234.50" parses as 1234.50.
                    if (Decimal.TryParse(record.Columns[sName], NumberStyles.Any, CultureInfo.InvariantCulture,
                        out val))
                    {
                        dr[dataCol] = val;
                    }
                    else
                    {
                        dr[dataCol] = DBNull.Value;
                        dr.SetColumnError(
                            dataCol,
                            new XmlTableRecordLoadError(
                                MainStrings.ConversionTableObject_BadlyFormattedNumber, 
                                record, ServiceManager.CurrentDataService.LanguageProvider.Language)
                                .ToString());
                    }
                }
                // Handle phone numbers - format according to the firm settings
                else if (sName == "home_phone"
                    || sName == "car_phone"
                    || sName == "other_phone"
                    || sName == "business_phone"
                    || sName == "fax_phone"
                    || sName == "pager_phone")
                {
                    // Phone columns reach here only when their type is neither DateTime nor
                    // decimal, since those checks come first.
                    dr[dataCol] = ContactPhone.GetFormattedNumber(record.Columns[sName],
                        // At this point in the process, the FirmSettings for the new Database have not yet been imported
                        // so the original database's settings should be used.
                        FirmSettings.Instance.PhoneNumberFormat,
                        ContactPhoneEntity.Phone.Precision,
                        null);
                }
                else
                {
                    dr[dataCol] = record.Columns[sName];
                }
            }

            // When Add fails, the row stays detached but is still returned with the values and
            // column errors set above; the failure is recorded through AppendError.
            try
            {
                _dataTable.Rows.Add(dr);
            }
            catch (ArgumentException ex)
            {
                // The _dataTable has no primary key in some cases, so the Rows.Add will throw an exception
                // if there is already a row in the table with the same column values.
                AppendError(new XmlTableRecordLoadError(ex.Message, record, ServiceManager.CurrentDataService.LanguageProvider.Language));
            }
            catch (ConstraintException cex)
            {
                AppendError(new XmlTableRecordLoadError(cex.Message, record, ServiceManager.CurrentDataService.LanguageProvider.Language));
            }
            catch (NoNullAllowedException nex)
            {
                AppendError(new XmlTableRecordLoadError(nex.Message, record, ServiceManager.CurrentDataService.LanguageProvider.Language));
            }

            return dr;
        }

        /// <summary>
        /// Creates the error list under XmlToDataSetErrorExtendedPropertyKey on first use, then
        /// appends to it; the handler is called only if LoadXmlRecords supplied one.
        /// </summary>
        private void AppendError([NotNull] XmlTableRecordLoadError loadError)
        {
            List<XmlTableRecordLoadError> records;
            if (!_dataTable.ExtendedProperties.Contains(XmlToDataSetErrorExtendedPropertyKey))
            {
                records = new List<XmlTableRecordLoadError>();
                _dataTable.ExtendedProperties.Add(XmlToDataSetErrorExtendedPropertyKey, records);
            }
            else
            {
                records = (List<XmlTableRecordLoadError>)_dataTable.ExtendedProperties[XmlToDataSetErrorExtendedPropertyKey];
            }

            records.Add(loadError);

            if(_xmlLoadErrorHandler != null)
            {
                _xmlLoadErrorHandler(loadError);
            }
        }

        [NotNull]
        public static IEnumerable<XmlTableRecordLoadError> GetLoadErrors([NotNull] DataSet dataSet)
        {
            // Flattens every table's list into one sequence. Evaluation is deferred, so errors
            // added before enumeration are included, and tables without the key contribute
            // nothing.
            return dataSet.Tables.Cast<DataTable>().SelectMany(table => GetLoadErrors(table), (table, loadError) => loadError);
        }

        /// <summary>
        /// Get the import errors of a DataTable.
        /// </summary>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        [NotNull]
        private static IEnumerable<XmlTableRecordLoadError> GetLoadErrors([NotNull] DataTable dataTable)
        {
            var loadErrors = dataTable.ExtendedProperties[XmlToDataSetErrorExtendedPropertyKey] as List<XmlTableRecordLoadError>;
            return loadErrors ?? Enumerable.Empty<XmlTableRecordLoadError>();
        }
    }
}
