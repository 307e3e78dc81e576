/*
 * Gives every table module its shared base. TableModuleData ties a module to one DataTable and its
 * business entity, and TableModuleBase adds validation, delete checks and usage checks through an
 * IDataService. Validation applies the subclass's column descriptors to each row, then checks any
 * persisted decimal column left without a descriptor over the whole decimal range; two static
 * switches can replace this with forced errors. CanDelete and InUse both ask the data service
 * where a key is used. Static helpers log the first error found in a table or DataSet.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;

using TelveTro.Common.Log;
using TelveTro.PracticeSchema.Resources;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules {
	public abstract class TableModuleBase : TableModuleData, ITableModule {
		#region Class Fields
		/// <summary>
		/// Used only by modules that do not override ColumnDescriptors. It stays empty, so such
		/// modules get just the decimal range check.
		/// </summary>
		private static ColumnDescriptorCollection _columnDescriptors;
		private readonly IDataService _dataService;
		#endregion

		#region Constructors
		protected TableModuleBase(DataSet data, string tableName, IDataService dataService) : base(data, tableName) {
			_dataService = dataService;
		}
		#endregion

		#region Properties
		public virtual ColumnDescriptorCollection ColumnDescriptors {
			get { return (_columnDescriptors == null) ? _columnDescriptors = new ColumnDescriptorCollection() : _columnDescriptors; }
		}

		/// <summary>
		/// Both switches are static, so setting either one changes validation in every module until
		/// it is cleared.
		/// </summary>
		public static bool ForceRowError { get; set; }
		public static bool ForceColumnError { get; set; }
		#endregion

		#region Methods
		/// <summary>
		/// The answer comes from Table.HasErrors, not from the per-row results, so it reflects
		/// whatever errors remain on any row after the pass.
		/// </summary>
		public bool DataValidation() {
			foreach(DataRow row in Table.Rows) {
				DataValidation(row);
			}
			return !Table.HasErrors;
		}

		/// <summary>
		/// Validate each row has not been violated.
		/// </summary>
		/// <description>The column descriptors in the ColumnDescriptor collection
		/// are used to evaluate the data in the table module data table. The errors
		/// can be edited at the column level by utilizing the properties associated
		/// with each column descriptor or in the case of a restricted range on a date/time,
		/// decimal, or integer the constructors will impose limits and edge conditions that
		/// apply.
		/// </description>
		/// <relates>
		/// ColumnDescriptor, ColumnDescriptorCollection, IColumnDescriptor
		/// </relates>
		/// <param name="row">Row to validate.</param>
		/// <returns>
		/// Returns true if the row is valid, otherwise false.
		/// </returns>
		public virtual bool DataValidation(DataRow row) {
			// When either switch is on, descriptor validation is skipped entirely. The requested
			// errors are set and the row is reported invalid whatever its data.
			if(ForceColumnError || ForceRowError) {
				if(ForceColumnError) {
					ForceColumnErrors(row);
				}
				if(ForceRowError) {
					row.RowError = StringFormatter.Format("{0} (row error forced)", EntityExtensions.GetCaption(DataService, Table.TableName));
				}
				return false;
			}
			// Starts from every decimal column that the entity persists and this table actually
			// holds. Each column with a module descriptor is removed below, leaving only the
			// undescribed decimal columns.
			var decimalColumnDescriptors = Entity.ColumnDescriptors
				.Where(c => c.Persisted && row.Table.Columns.Contains(c.ColumnName) && c.DataType == SqlDbType.Decimal).ToList();

			foreach(IColumnDescriptor descriptor in ColumnDescriptors) {
				TelveTro.Common.DataService.DataColumnDescriptor entityDescriptor = descriptor.EntityColumnDescriptor;
				descriptor.Validate(row, DataService.LanguageProvider.Language, DataService.GetFormatProvider());
				// The removal keeps a described decimal column from being checked a second time
				// over the full range; StaffRateTable's HourlyCost, for example, is checked only
				// against its own range.
				decimalColumnDescriptors.Remove(entityDescriptor);
			}
			//Validate the remaining decimal columns over the full decimal range
			foreach(var c in decimalColumnDescriptors) {
				var descriptor = new DecimalColumnDescriptor(c, false, false, decimal.MinValue, decimal.MaxValue, false);
				descriptor.Validate(row, DataService.LanguageProvider.Language, DataService.GetFormatProvider());
			}
			return !row.HasErrors;
		}

		/// <summary>
		/// Validation to mark a field on purpose
		/// </summary>
		/// <param name="row">The row to mark.</param>
		private void ForceColumnErrors(DataRow row) {
			// The entity is used only to skip columns. If none can be created for the table name,
			// every column of the row gets a forced error.
			EntityFactory.Instance.TryCreateBusinessEntity(row.Table.TableName, out var entity);
			var unicodeBrackets = new[] { '[', '┌', '└' };
			var unicodeBracketsEnd = new[] { ']', '┐', '┘' };
			foreach(DataColumn col in row.Table.Columns) {
				var reason = string.Empty;
				if(entity != null) {
					var descriptor = entity.ColumnDescriptors[col.ColumnName];
					if(descriptor == null || !descriptor.Persisted) {
						continue;
					}
				}
				var displayColumn = EntityExtensions.GetCaption(DataService, row.Table.TableName, col.ColumnName, row);
				var caption = EntityExtensions.GetCaption(DataService, row.Table.TableName, col.ColumnName);
				// A caption is treated as missing when the row-based caption equals the plain one,
				// and the caption without spaces and the listed brackets equals the column name
				// without underscores. For example, column Staff_Key captioned [Staff Key] gives
				// StaffKey on both sides, so the raw name is shown with the reason Caption
				// Missing.
				if(caption == displayColumn
					&& caption.Replace(" ", "").TrimStart(unicodeBrackets).TrimEnd(unicodeBracketsEnd) == col.ColumnName.Replace("_", "")) {
					displayColumn = col.ColumnName;
					reason = "Caption Missing";
				}
				// The message shows the column text first, then the table caption, then the
				// reason, each on its own tab-indented line. The reason is empty unless the
				// caption was judged missing.
				row.SetColumnError(col,
			StringFormatter.Format("{1}\r\n\t{0} (table caption)\r\n\t{2}\r\n\t(column error forced)"
					, EntityExtensions.GetCaption(DataService, Table.TableName)
					  , displayColumn, reason));
			}
		}

		/// <summary>
		/// With no usage rows, deletion is allowed. For each table that uses the key, a copy must
		/// be loaded in this DataSet, and it must hold exactly usage_count Deleted rows whose usage
		/// column equals the key. A table that is not loaded, or any other count, returns false;
		/// for example, a usage of 3 with only 2 matching deleted rows blocks deletion.
		/// </summary>
		public virtual bool CanDelete(int key) {
			var usage = DataService.GetUsage(Table.TableName, key);
			if(usage.Tables[0].Rows.Count > 0) {
				var ds = Table.DataSet;
				foreach(DataRow usageRow in usage.Tables[0].Rows) {
					var tableName = (string)usageRow["usage_table_name"];
					if(ds.Tables.Contains(tableName)) {
						if(ds.Tables[tableName].Select(
								string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", usageRow["usage_column_name"], key)
							, null
							, DataViewRowState.Deleted).Length != (int)usageRow["usage_count"]) {
							return false;
						}
					} else {
						return false;
					}
				}
			}
			return true;
		}
		#endregion

		#region Properties
		public IEntity Entity { get { return BaseEntity; } }
		/// <summary>
		/// Returns true at the first listed table found in the Usage result. It returns false when
		/// the result has no Usage table or when tableNames is empty, and it ignores counts and
		/// local rows.
		/// </summary>
		public bool InUse(int primaryKey, string[] tableNames) {
			var usageResults = DataService.GetUsage(Table.TableName, primaryKey);
			if(usageResults.Tables.Contains("Usage")) {
				foreach(var tableName in tableNames) {
					var keyFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "usage_table_name", tableName);
					if(usageResults.Tables["Usage"].Select(keyFilter).Length > 0) {
						return true;
					}
				}
			}
			return false;
		}

		public IDataService DataService { get { return _dataService; } }
		#endregion
	}

	public abstract class TableModuleData {
		#region Member Variables
		private readonly IEntity _baseEntity;
		private readonly DataTable _table;
		#endregion

		#region Constructors
		/// <summary>
		/// The protected constructor creates the entity from the table name, this one finds the
		/// matching DataTable through EntityTools, and the last one throws ArgumentNullException if
		/// the table or the entity is null.
		/// </summary>
		private TableModuleData(DataSet dataSet, IEntity baseEntity)
			: this(EntityTools.FindDataTable(dataSet, baseEntity), baseEntity) {
			// intentionally left blank
		}

		/// <summary>
		///     Initializes a new instance for the named table of the given <see cref="DataSet" />.
		/// </summary>
		/// <param name="dataSet">The <see cref="DataSet" /> to use to populate this instance.</param>
		/// <param name="tableName">The name of the table.</param>
		protected TableModuleData(DataSet dataSet, string tableName)
			: this(dataSet, EntityFactory.Instance.CreateBusinessEntity(tableName)) {
			// intentionally left blank
		}

		private TableModuleData(DataTable table, IEntity baseEntity) {
			if(baseEntity == null) {
				throw new ArgumentNullException(nameof(baseEntity));
			}
			if(table == null) {
				throw new ArgumentNullException(nameof(table));
			}
			_baseEntity = baseEntity;
			_table = table;
		}
		#endregion

		#region Properties
		public DataTable Table { get { return _table; } }
		protected IEntity BaseEntity { get { return _baseEntity; } }

		private bool _entityTableCompareStateEvaluated;
		private EntityTableCompareStates _entityTableCompareState;
		protected EntityTableCompareStates EntityTableCompareState {
			get {
				// The compare result is cached after the first read. The subscribed handler clears
				// the flag when the table's columns change, so the next read compares against the
				// new column set.
				if(!_entityTableCompareStateEvaluated) {
					_table.Columns.CollectionChanged += Columns_CollectionChanged;
					_entityTableCompareState = EntityTools.EntityTableCompare(Table, BaseEntity);
					_entityTableCompareStateEvaluated = true;
				}
				return _entityTableCompareState;
			}
		}
		#endregion

		#region Methods
		public static string GetColumnMustBeUniqueError(string tableName, string columnName
			, [NotNull]ICommonDataService dataService
			, [NotNull]DataRow row) {
			// The caption is resolved with the service's language and glossary terms and then
			// placed into the column-must-be-unique message for that same culture.
			var cultureInfo = dataService.LanguageProvider.Language;
			var glossaryTerms = dataService.GetGlossaryTerms();
			var displayName = EntityExtensions.GetCaption(cultureInfo, glossaryTerms, tableName, columnName, row);
			return StringFormatter.Format(DataServiceStrings.ErrorFormat_ColumnMustBeUnique(cultureInfo), displayName);
		}

		public static bool LoggedDataTableError(DataTable dataTable, string errorMessage) {
			return LoggedDataTableError(dataTable, errorMessage, Logger.Error);
		}

		public static bool LoggedDataTableErrorAsWarning(DataTable dataTable, string errorMessage) {
			return LoggedDataTableError(dataTable, errorMessage, Logger.Warning);
		}

		public static bool LoggedDataSetError(DataSet dataSet, string errorMessage) {
			return LoggedDataSetError(dataSet, errorMessage, Logger.Error);
		}

		public static bool LoggedDataSetErrorAsWarning(DataSet dataSet, string errorMessage) {
			return LoggedDataSetError(dataSet, errorMessage, Logger.Warning);
		}

		// ReSharper disable once UnusedMethodReturnValue.Local
		private static bool LoggedDataTableError(DataTable dataTable, string errorMessage, LoggerMethod loggerMethod) {
			// Only the first row in error is examined, and only one message is logged. That
			// message is the row error if set, otherwise the first non-empty column error together
			// with the column's value, otherwise an Unknown Error line. The method returns false
			// only when no row is in error.
			var rowErrors = dataTable.HasErrors ? dataTable.GetErrors() : null;
			var dataRow = rowErrors != null && rowErrors.Length > 0 ? rowErrors[0] : null;
			if(dataRow == null) {
				return false; //Return false if no row errors exist.
			}
			var rowError = dataRow.RowError;
			if(!string.IsNullOrEmpty(rowError)) {
				loggerMethod(StringFormatter.Format("{0}  Row Error - Table = {1} : {2}", errorMessage, dataTable.TableName, rowError));
				return true;
			}
			foreach(DataColumn dataColumn in dataRow.GetColumnsInError()) {
				var columnError = dataRow.GetColumnError(dataColumn);
				if(!string.IsNullOrEmpty(columnError)) {
					loggerMethod(StringFormatter.Format("{0}  Column Error - Table = {1}, Column = {2}, Value = {3} : {4}"
						, errorMessage, dataTable.TableName, dataColumn.ColumnName, Convert.ToString(dataRow[dataColumn]), columnError));
					return true;
				}
			}
			loggerMethod(StringFormatter.Format("{0}  Unknown Error - Table = {1}", errorMessage, dataTable.TableName));
			return true;
		}

		// ReSharper disable once UnusedMethodReturnValue.Local
		private static bool LoggedDataSetError(DataSet dataSet, string errorMessage, LoggerMethod loggerMethod) {
			// Walks the tables in order and stops at the first one that logs. If the DataSet
			// reports errors but no table yields an error row, an Unknown Error line is logged
			// instead.
			if(!dataSet.HasErrors) {
				return false; //Return false if no errors exist.
			}

			// ReSharper disable once LoopCanBeConvertedToQuery
			foreach(DataTable dataTable in dataSet.Tables) {
				if(LoggedDataTableError(dataTable, errorMessage, loggerMethod)) {
					return true;
				}
			}

			loggerMethod(StringFormatter.Format("{0}  Unknown Error", errorMessage));
			return true;
		}

		private void Columns_CollectionChanged(object sender, CollectionChangeEventArgs e) {
			_entityTableCompareStateEvaluated = false;
		}

		/// <summary>
		/// Matches Logger.Error and Logger.Warning, so the public helpers only choose the log
		/// level.
		/// </summary>
		private delegate void LoggerMethod(string errorMessage);
		#endregion
	}
}
