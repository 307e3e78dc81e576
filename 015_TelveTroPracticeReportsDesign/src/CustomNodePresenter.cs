/*
 * Keeps an in-memory table of custom formula or chart rows for one owner table and saves each
 * change through the data service at once. The entity passed to the constructor picks the table.
 * IsChart, a test against the chart entity, picks the column names and error messages the shared
 * methods use. LoadRows must run before AddRow, because it sets the owner table stored on new
 * rows, and it can also upgrade loaded rows to the current version. Every change goes through
 * Update, which either accepts all pending changes or rejects them and returns the first error.
 */
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables;

using System;
using System.Data;
using System.Globalization;

namespace TelveTro.Practice.Reports.Design {
    internal abstract class CustomNodePresenter {
        private string _ownerTableName;

        private readonly IEntity _entity;
        private readonly DataSet _dataSet;
        private readonly DataTable _dataTable;
        private readonly ICommonDataService _dataService;
        private readonly ICommonDataAdapter _dataAdapter;
        private readonly bool _updateRows;

        protected CustomNodePresenter(IEntity entity, ICommonDataService dataService, bool updateRows) {
            _entity = entity;
            // The data set gets the entity's schema, so the adapter can fill and update the
            // entity's table by name.
            _dataSet = InvariantCulture.NewDataSet(null);
            _entity.FillSchema(_dataSet, false);
            _dataTable = _dataSet.Tables[_entity.TableName];
            _dataService = dataService;
            _dataAdapter = dataService.CreateDataAdapter(_dataSet, _entity.TableName);
            _updateRows = updateRows;
        }

        protected DataRowCollection Rows { get { return _dataTable.Rows; } }

        protected void LoadRows(string ownerTableName) {
            // Clearing first keeps rows from an earlier owner table out of the results.
            _dataTable.Clear();
            _ownerTableName = ownerTableName;
            _dataAdapter.Fill(_dataSet, Fields.OwnerTableName == (Expression)ownerTableName);

            // When updating is on, each row that a version step changed is saved at once. Update
            // saves the whole data set, so any other pending changes go with it.
            if (_updateRows) {
                CultureInfo cultureInfo = Formatter.CurrentUICulture;
                var customFormulaUpdater = new CustomFormulaUpdater((IDataService)_dataService, IsChart);

                foreach (DataRow row in _dataTable.Rows) {
                    if (customFormulaUpdater.UpdatedFormulas(row, cultureInfo)) {
                        Update();
                    }
                }
            }
        }

        protected string AddRow(out int primaryKey, string description, string customText, object typeKey) {
            primaryKey = _dataService.AllocateUniqueIdentifier(_entity);

            DataRow row = _dataTable.NewRow();
            row[PrimaryKeyColumnName] = primaryKey;
            row[Fields.OwnerTableName.Name] = _ownerTableName;
            row[Fields.Description.Name] = description;
            row[CustomTextColumnName] = customText;
            row[TypeKeyColumnName] = typeKey;
            // New rows are stamped with CorrectVersion, so later loads skip the upgrade chain for
            // them.
            row[Fields.Version.Name] = CustomFormulaUpdater.CorrectVersion;
            _dataTable.Rows.Add(row);

            return Update();
        }

        protected string UpdateRow(int primaryKey, string description, string customText, object typeKey) {
            DataRow row = GetRow(primaryKey);

            // A missing row gives an error text here, whereas DeleteRow treats a missing row as
            // success and returns null.
            if (row == null) {
                return !IsChart
                    ? DesignStrings.Error_CustomFormulaNoLongerExists
                    : DesignStrings.Error_CustomChartNoLongerExists;
            }

            row[Fields.Description.Name] = description;
            row[CustomTextColumnName] = customText;
            row[TypeKeyColumnName] = typeKey;

            return Update();
        }

        protected string DeleteRow(int primaryKey) {
            DataRow row = GetRow(primaryKey);

            if (row == null) {
                return null;
            }

            row.Delete();

            return Update();
        }

        private DataRow GetRow(int primaryKey) {
            var rowExpression = PracticeFormula.FormatSelectEquals(PrimaryKeyColumnName, primaryKey);
            DataRow[] rows = _dataTable.Select(rowExpression);

            // Zero matches and more than one match are both treated as not found.
            if (rows.Length != 1) {
                return null;
            }

            return rows[0];
        }

        private string Update() {
            _dataService.Update(_dataSet);

            // The first error is read before errors are cleared. RejectChanges then rolls back
            // every pending change in the set, including a newly added or deleted row, so the
            // table again matches what was last accepted.
            if (_dataSet.HasErrors) {
                var errorMessage = DataSetTools.GetFirstError(_dataSet);
                DataSetTools.ClearErrors(_dataSet);
                _dataSet.RejectChanges();

                return errorMessage;
            }

            _dataSet.AcceptChanges();

            return null;
        }

        private bool IsChart {
            get {
                // This is a reference comparison against the chart singleton; any other entity is
                // treated as a formula.
                return _entity == CustomChartEntity.Instance;
            }
        }

        private string PrimaryKeyColumnName {
            get {
                return (string)(IsChart ? CustomChartEntity.CustomChartKey : CustomFormulaEntity.CustomFormulaKey);
            }
        }

        private string CustomTextColumnName {
            get {
                return (string)(IsChart ? CustomChartEntity.Chart : CustomFormulaEntity.Formula);
            }
        }

        private string TypeKeyColumnName {
            get {
                return (string)(IsChart ? CustomChartEntity.CustomChartTypeKey : CustomFormulaEntity.CustomFormulaDataTypeKey);
            }
        }
    }
}
