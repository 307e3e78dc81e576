using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using TelveTro.Common;

namespace TelveTro.Practice.Integration
{
    /// <summary>
    /// Turns an integration XML file into the DataSet that the import merges, and a DataSet back into such a
    /// file. A file holds one header (the IntegrationData element: ApplicationID, UserID, DateTime, as
    /// attributes or child elements) and the rows of one content type as elements nested in it. Its values
    /// are read as text; the columns that the import reads as dates, amounts or counts are given those types.
    /// A value that does not convert is left empty and reported in <see cref="Errors"/>.
    /// </summary>
    public class IntegrationTransform
    {
        private const string HeaderTableName = "IntegrationData";

        private static readonly Dictionary<string, Type> TypedColumns = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            { "DateTime", typeof(DateTime) }, { "EntryDateTime", typeof(DateTime) }, { "EventDateTime", typeof(DateTime) },
            { "FYE", typeof(DateTime) }, { "InvoiceDate", typeof(DateTime) }, { "DueDate", typeof(DateTime) },
            { "BilledDate", typeof(DateTime) }, { "ApprovedDate", typeof(DateTime) }, { "PostedDate", typeof(DateTime) },
            { "PaymentDate", typeof(DateTime) },
            { "TimeAmountBilled", typeof(decimal) }, { "ExpenseAmountBilled", typeof(decimal) }, { "ProgressAmountBilled", typeof(decimal) },
            { "TotalAmountBilled", typeof(decimal) }, { "Surcharge", typeof(decimal) }, { "Discount", typeof(decimal) },
            { "SalesTax", typeof(decimal) }, { "ServiceTax", typeof(decimal) }, { "InvoiceAmount", typeof(decimal) },
            { "PriorPaymentAmount", typeof(decimal) }, { "PaymentAmount", typeof(decimal) }, { "Complexity", typeof(decimal) },
            { "Year", typeof(decimal) }, { "Value", typeof(decimal) },
            { "DaysToDueDate", typeof(int) },
        };

        private readonly StringCollection _errors = new StringCollection();

        public IntegrationTransform(string type)
        {
            if (string.IsNullOrEmpty(type))
            {
                throw new ArgumentException("The type name cannot be null or empty.", nameof(type));
            }

            Type = type;
        }

        /// <summary>
        /// The content type (the name of the row elements) this transform reads and writes.
        /// </summary>
        public string Type { get; }

        /// <summary>
        /// The problems found by the last <see cref="TransformXml"/>.
        /// </summary>
        public StringCollection Errors => _errors;

        public bool HasErrors => _errors.Count > 0;

        /// <summary>
        /// Reads the XML of the stream (left open) into a DataSet.
        /// </summary>
        /// <exception cref="IntegrationLoadException">The stream holds no well-formed integration XML.</exception>
        public DataSet TransformXml(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            _errors.Clear();
            var raw = new DataSet { Locale = CultureInfo.InvariantCulture };
            try
            {
                using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, CloseInput = false }))
                {
                    raw.ReadXml(reader, XmlReadMode.InferSchema);
                }
            }
            catch (Exception e) when (e is XmlException || e is DataException || e is ArgumentException)
            {
                throw new IntegrationLoadException(e.Message, e);
            }

            if (raw.Tables[HeaderTableName] == null)
            {
                throw new IntegrationLoadException(StringFormatter.Format("The XML has no {0} element.", HeaderTableName));
            }

            if (raw.Tables[Type] == null)
            {
                _errors.Add(StringFormatter.Format("The XML holds no {0} data.", Type));
            }

            // Relations and keys of the inferred schema are kept; only the value types of the known columns change.
            var typed = raw.Clone();
            typed.EnforceConstraints = false;
            foreach (DataTable table in typed.Tables)
            {
                foreach (DataColumn column in table.Columns)
                {
                    if (column.DataType == typeof(string) && TypedColumns.TryGetValue(column.ColumnName, out var type))
                    {
                        column.DataType = type;
                    }
                }
            }

            foreach (DataTable source in raw.Tables)
            {
                var target = typed.Tables[source.TableName];
                foreach (DataRow sourceRow in source.Rows)
                {
                    var row = target.NewRow();
                    foreach (DataColumn column in source.Columns)
                    {
                        row[column.ColumnName] = Convert(sourceRow[column], target.Columns[column.ColumnName], source.TableName);
                    }

                    target.Rows.Add(row);
                }
            }

            typed.AcceptChanges();
            try
            {
                typed.EnforceConstraints = true;
            }
            catch (ConstraintException e)
            {
                _errors.Add(e.Message);
            }

            return typed;
        }

        /// <summary>
        /// Writes the DataSet as integration XML to a new stream, positioned at its start.
        /// </summary>
        public Stream TransformDataSet(DataSet data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (data.Tables[HeaderTableName] == null || data.Tables[Type] == null)
            {
                throw new ArgumentException(StringFormatter.Format("The data set must hold the {0} and {1} tables.", HeaderTableName, Type), nameof(data));
            }

            var stream = new MemoryStream();
            data.WriteXml(stream, XmlWriteMode.IgnoreSchema);
            stream.Position = 0;
            return stream;
        }

        private object Convert(object value, DataColumn column, string tableName)
        {
            if (value == null || value == DBNull.Value || column.DataType == typeof(string) || column.DataType == value.GetType())
            {
                return value ?? DBNull.Value;
            }

            var text = value.ToString().Trim();
            if (text.Length == 0)
            {
                return DBNull.Value;
            }

            try
            {
                if (column.DataType == typeof(DateTime))
                {
                    return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
                }

                if (column.DataType == typeof(decimal))
                {
                    return decimal.Parse(text, NumberStyles.Number, CultureInfo.InvariantCulture);
                }

                if (column.DataType == typeof(int))
                {
                    return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
                }

                return System.Convert.ChangeType(text, column.DataType, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException)
            {
                _errors.Add(StringFormatter.Format("{0}.{1}: '{2}' is not a valid {3}.", tableName, column.ColumnName, text, column.DataType.Name));
                return DBNull.Value;
            }
        }
    }
}
