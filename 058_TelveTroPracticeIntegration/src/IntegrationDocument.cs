/*
 * Wraps a DataSet as one integration document: the constructor takes the table named by the
 * content type and reads the single header row of the "IntegrationData" table for application,
 * user and optional timestamp. It throws if either table is missing. Contents walks the chosen
 * table's rows lazily, and Data returns the DataSet that owns it.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace TelveTro.Practice.Integration
{
    public class IntegrationDocument : IIntegrationDocument<DataRow>
    {
        public IntegrationDocument(string contentType, DataSet dataSet)
        {
            if (string.IsNullOrEmpty(contentType))
            {
                throw new ArgumentException("The content type name cannot be null or empty.", "contentType");
            }

            if (dataSet == null)
            {
                throw new ArgumentNullException("dataSet");
            }

            ContentType = contentType;
            // A table name that isn't in the set gives null rather than an exception, so the check
            // below is needed.
            _dataTable = dataSet.Tables[contentType];

            if (_dataTable == null)
            {
                throw new ArgumentException("The type name provided does not exist in the data set.", "dataSet");
            }
            
            DataTable headerDataTable = dataSet.Tables["IntegrationData"];
            if (headerDataTable == null || (headerDataTable.Rows.Count == 0))
            {
                throw new ArgumentException("The data set does not contain a header.", "dataSet");
            }
            // Exactly one header row is required; zero and several both throw.
            if (headerDataTable.Rows.Count > 1)
            {
                throw new ArgumentException("The data set contains multiple headers.", "dataSet");
            }

            DataRow headerDataRow = headerDataTable.Rows[0];
            ApplicationID = headerDataRow["ApplicationID"].ToString();
            UserID = headerDataRow["UserID"].ToString();

            // A null DateTime leaves DateTimeUtc null; an Unspecified kind is treated as local
            // time by the conversion.
            if (!headerDataRow.IsNull("DateTime"))
            {
                DateTimeUtc = ((DateTime)headerDataRow["DateTime"]).ToUniversalTime();
            }
        }

        public string ApplicationID { get; private set; }

        public string UserID { get; private set; }

        public DateTime? DateTimeUtc { get; private set; }

        public string ContentType { get; private set; }

        public IEnumerable<DataRow> Contents
        {
            get
            {
                // Rows are read on each enumeration, not at construction, so later changes to the
                // table show up.
                foreach (DataRow dataRow in _dataTable.Rows)
                {
                    yield return dataRow;
                }
            }
        }

        public DataSet Data
        {
            get { return _dataTable.DataSet; }
        }

        private readonly DataTable _dataTable;
    }
}
