using System;
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Main.Import {
    /// <summary>
    /// A helper class to get a practice table and handle any errors.  This class will retrieve the <see cref="DataSet"/>
    /// using the DataService given.  See <see cref="GlobalSchema"/> to get a convenient way to create the global table to
    /// which this class will add an error if necessary.
    /// </summary>
    internal class DataCage {
        public DataSet DataSet => _dataSet;

        private readonly DataSet _dataSet = new DataSet {Locale = CultureInfo.InvariantCulture};
        private readonly IDataService _dataService;
        private readonly DataRow _globalRow;
        private readonly DataTable _table;
        private readonly DataRow _row;

        public DataRow Row {
            get { return _row; }
        }

        /// <summary>
        /// If there is exactly 1 row in the given table name, the constructor will extract it and populate this object's fields.
        /// <para>If there are 0 rows it will create a new row for the table.</para>
        /// <para>If more than 1 row exists, the <paramref name="globalRow"/> RowError will be set.</para>
        /// </summary>
        /// <param name="dataService">an object from the built-in universal service locator</param>
        /// <param name="tableName">the name of the table to load</param>
        /// <param name="globalRow">the row of the global status table that receives any error</param>
        public DataCage(IDataService dataService, string tableName, DataRow globalRow)
            : this(dataService, tableName, globalRow, null, new NameValuePair[0]) {
        }

        /// <summary>
        /// The same as <see cref="DataCage(TelveTro.PracticeSchema.IDataService,string,System.Data.DataRow)"/> but filters by keys instead.
        /// </summary>
        /// <param name="dataService">an object from the built-in universal service locator</param>
        /// <param name="tableName">the name of the table to filter by</param>
        /// <param name="idColumn">the name of the key used to filter</param>
        /// <param name="globalRow">the row of the global status table that receives any error</param>
        /// <param name="idValue">the value for the given <paramref name="idColumn"/> to use for filtering</param>
        public DataCage(IDataService dataService, string tableName, string idColumn, DataRow globalRow, object idValue)
            : this(dataService, tableName, globalRow, null, NameValuePair.Build(idColumn, idValue)) {
        }
        
        /// <summary>
        /// Main constructor; relatedTables may be null and is only used when keys are given.
        /// </summary>
        public DataCage(IDataService dataService, string tableName, DataRow globalRow, RelatedTableInfo[] relatedTables, NameValuePair[] keys) {
            _globalRow = globalRow;
            _dataService = dataService;

            // Without keys the whole table is loaded; with keys the related tables and filter are
            // passed along.
            if (keys == null || keys.Length == 0) {
                _dataSet = _dataService.Get(tableName);
            } else {
                _dataSet = _dataService.Get(tableName, relatedTables, keys);
            }
            _table = _dataSet.Tables[tableName];

            // Zero rows means no record exists yet, so a detached new row is prepared; it is added
            // to the table only in Update.
            if (_table.Rows.Count == 0) {
                _row = _table.NewRow();
            } else if (_table.Rows.Count == 1) {
                _row = _table.Rows[0];
            } else {
                string msg = MainStrings.DataCage_RowExistsInTableError.Format(_table.Rows.Count.FormatInteger(), _table.TableName);
                // The key listing is appended only when a filter was used, one line per key name
                // and value.
                if (keys != null && keys.Length > 0) {
                    msg += MainStrings.DataCage_Keys.Format(Environment.NewLine);
                    foreach (NameValuePair nvp in keys) {
                        msg += string.Format(Formatter.CurrentCulture, MainStrings.DataCage_KeyListing, nvp.Name, nvp.Value, Environment.NewLine);
                    }
                }
                _globalRow.RowError = msg;
            }
        }

        public DataSet Update() {
            DataSet dataSet = null;
            try {
                // A row created by NewRow is detached until added here; without this step the new
                // record would not be part of the table and would not be saved.
                if (Row.RowState == DataRowState.Detached) {
                    _table.Rows.Add(Row);
                }
                // Relations are only added when the loaded DataSet holds at least one table.
                if (DataSet.Tables.Count > 0) {
                    EntityTools.AddRelations(_dataService, DataSet);
                }
                dataSet = ConversionDataImportFacade.Update(_dataService, _globalRow, DataSet);
            } catch (Exception ex) {
                _globalRow.RowError = ex.ToString();
            }
            return dataSet;
        }
    }
}
