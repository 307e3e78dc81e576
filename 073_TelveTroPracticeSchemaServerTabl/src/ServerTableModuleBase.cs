using System;
using System.Data;
using System.Data.Common;
using System.Security;
using TelveTro.PracticeSchema.Online;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using CessExpe = TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	using TableModules = TelveTro.PracticeSchema.TableModules;

	/// <summary>
	/// Base abstract server-side table classes that supply a common
	/// implementation as well as a separate business rules object.
	/// </summary>
	internal abstract class ServerTableModuleBase : CommonServerTableModule, TableModules.ITableModule
	{
		#region Fields

		private readonly ServerTableModuleContext _context;
		private readonly TableModules.TableModuleBase _tableModule;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Constructs the core server-side logic around the given
		/// business rules object.
		/// </summary>
		protected internal ServerTableModuleBase(TableModules.TableModuleBase tableModule,
			ServerTableModuleContext context)
			: base(tableModule.Entity, (CommonDataService)context.DataService)
		{
			// The base call casts the data service to CommonDataService, so a context holding any
			// other IDataService throws InvalidCastException.
			_context = context;
			_tableModule = tableModule;
		}

		#endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the business rules object.
        /// </summary>
        protected TableModules.TableModuleBase TableModule
        {
            get { return _tableModule; }
        }

		/// <summary>
		/// Gets the data service used to request data from the database.
		/// </summary>
        protected IDataService DataService
        {
            get { return _context.DataService; }
        }

		/// <summary>
		/// Gets the request context.
		/// </summary>
		protected ServerTableModuleContext Context
		{
			get { return _context; }
		}

		/// <summary>
		/// Gets the gateway to the physical database.
		/// </summary>
        protected Gateway Gateway
        {
            get { return _context.Gateway; }
        }

        /// <summary>
        /// Gets the contained <see cref="DataTable"/> object, containing
        /// the data in this table module.
        /// </summary>
        protected DataTable Table
        {
            get { return _tableModule.Table; }
        }

		/// <summary>
		/// Gets the base entity for this business rules object.  It defines
		/// the structure of the data, including column definitions as well
		/// as the some business rules by way of column descriptors.
		/// </summary>
		protected IEntity BaseEntity
		{
			get { return _tableModule.Entity; }
		}

		/// <summary>
		/// Gets the collection of column descriptors defined in the entity
		/// and in the extension business rules object.  This is created
		/// by the extension business rules the first time the entity's table
		/// and/or this object is requested and cached there.
		/// </summary>
        public TableModules.ColumnDescriptorCollection ColumnDescriptors
        {
            get { return _tableModule.ColumnDescriptors; }
        }
        #endregion Properties

        #region Methods


        #region Public Methods

        /// <summary>
        /// Performs the business rule validation on the active table.  Any validation errors are
        /// populated in the active table and as such, will not be returned via a
        /// CheckRecords directive.
        /// </summary>
        public bool DataValidation()
        {
            // The result reflects errors anywhere in the DataSet, including tables other than this
            // one and errors set before the call.
            var dataSet = Table.DataSet;
            ValidateData(dataSet);
            return !dataSet.HasErrors;
        }

        /// <summary>
        /// Performs the same business rule validation on an individual <see cref="DataRow" />.
        /// </summary>
        /// <param name="row">The <see cref="DataRow"/> to be validated.</param>
        public bool DataValidation( DataRow row )
        {
            return ValidateDataRow( row );
        }

        /// <summary>
        /// Determines whether or not the primary table contains a row or rows which
        /// can be deleted.
        /// </summary>
        public virtual bool CanDelete(int key)
        {
            return _tableModule.CanDelete(key);
        }

        /// <summary>
		/// Analyzes constraint violation error text in each row, perhaps converting
		/// the statement to a more user friendly, but still accurate, message.
		/// </summary>
		public override void ClarifyErrorMessages(DataRow row)
		{
            // Only rows with no row-level error that are not deleted get column messages resolved.
            // Descriptors for columns absent from the table are skipped.
            if (row.RowError == string.Empty && row.RowState != DataRowState.Deleted)
            {
                foreach (TableModules.IColumnDescriptor cd in _tableModule.ColumnDescriptors)
                {
                	if(Table.Columns.Contains(cd.EntityColumnDescriptor.ColumnName))
					{
						cd.ResolveErrors(row, _tableModule);
					}
                }
            }
		}

		#endregion Public Methods

		#region Protected Methods

		/// <summary>
		/// Performs a Get from the Gateway using the passed in arguments.
		/// </summary>
		/// <param name="transaction">The optional transaction.</param>
		/// <param name="primaryTable">The primary table.</param>
		/// <param name="relatedTables">The related tables, or <see langword="null"/>.</param>
		/// <param name="filterCriteria">The filter criteria, or <see langword="null"/> to not filter.</param>
		/// <param name="filterId">The filter id to apply to the criteria, or <b>0</b> to not filter.</param>
		/// <param name="keys">The optional series of key name-value pairs.
		/// Each name should be a simple (non-dotted) column name.</param>
		/// <returns>The resulting dataset.</returns>
		public override DataSet Get(DbTransaction transaction, string primaryTable, RelatedTableInfo[] relatedTables,
			TelveTro.Common.TypedDataSets.FilterConfigurationDataSet filterCriteria, int filterId, NameValuePair[] keys)
		{
			return Gateway.Get(transaction, primaryTable, relatedTables, filterCriteria, filterId, keys);
		}

		/// <summary>
		/// Updates the physical database with the data in the DataSet.
		/// </summary>
        /// <exception cref="ArgumentException">
        /// The DataSet does not include this table or is not the DataSet
        /// used to construct this object.
        /// </exception>
		public override void Update(DataSet dataSet, DataViewRowState rowState)
		{
			var tableName = TableModule.Entity.TableName;
			var table = dataSet.Tables[tableName];
			if (table == null)
			{
				throw new ArgumentException("Does not include table " + tableName + ".", "dataSet");
			}
			// Updates must run on the exact table this module wraps; another table with the same
			// name is refused.
			if (!ReferenceEquals(table, Table))
			{
				throw new ArgumentException("Not the same DataSet used to construct this object.", "dataSet");
			}
            // Rows are captured before the update so errors are adjusted on exactly those rows.
            // The finally runs the adjustment even when the update throws. With no matching rows,
            // the database is not touched.
            var rows = Table.Select(string.Empty, string.Empty, rowState);
            if (rows.Length > 0)
            {
                try
                {
                    base.Update(Table.DataSet, rowState);
                }
                finally
                {
                    Gateway.AdjustErrors(rows, DataService.LanguageProvider.Language, DataService.GetFormatProvider(), DataService.GetGlossaryTerms());
                }
            }
		}

        /// <summary>
        /// Performs the business rule validation on the active table.  Any validation errors are
        /// populated in the active table and as such, will not be returned via a
        /// CheckRecords directive.
        /// </summary>
		/// <exception cref="ArgumentException">
		/// The DataSet does not include this table or is not the DataSet
		/// used to construct this object.
		/// </exception>
		public override void ValidateData(DataSet dataSet)
		{
			var tableName = TableModule.Entity.TableName;
			if (!dataSet.Tables.Contains(tableName))
			{
				throw new ArgumentException("Does not include table " + tableName + ".", "dataSet");
			}
			if (!ReferenceEquals(dataSet.Tables[tableName], Table))
			{
				throw new ArgumentException("Not the same DataSet used to construct this object.", "dataSet");
			}
            // Privileges are checked first. ValidateData skips business rules for rows that
            // already carry errors, so a privilege failure also suppresses rule validation for
            // that row.
            ValidatePrivileges(Table);
			ValidateData();
		}

        private void ValidatePrivileges(DataTable table)
        {
            // Tables with no privilege entry are not checked at all.
            var tablePrivileges = TablePrivilegesFactory.Instance.ForTable(table.TableName);
            if (tablePrivileges != null)
            {
                var privileges = Context.DataService.Authorization.Privileges;
                var language = Context.DataService.LanguageProvider.Language;
                foreach (DataRow row in table.Rows)
                {
                    var hasPrivileges = true;
                    if (row.RowState == DataRowState.Deleted)
                    {
                        // A null delete privilege refuses every delete. Otherwise merge rights can
                        // stand in for the missing role.
                        if (tablePrivileges.DeletePrivilege == null ||
                            !privileges.HasRole(tablePrivileges.DeletePrivilege) && !MergeSecurity.HasMergeRights(row))
                        {
                            row.RowError = ServerStrings.ErrorMessage_SecurityNotGranted_Delete(language);
                            hasPrivileges = false;
                        }
                    }
                    if (row.RowState == DataRowState.Added)
                    {
                        // A null add privilege refuses every add. Otherwise merge rights or the
                        // "ignore-add-privileges" table property can stand in for the role.
                        if (tablePrivileges.AddPrivilege == null || (!privileges.HasRole(tablePrivileges.AddPrivilege) && !MergeSecurity.HasMergeRights(row) &&
                            !row.Table.ExtendedProperties.Contains("ignore-add-privileges")))
                        {
                            row.RowError = ServerStrings.ErrorMessage_SecurityNotGranted_Add(language);
                            hasPrivileges = false;
                        }
                    }
                    // Added rows get column checks only if the add itself passed. Deleted rows
                    // never get column checks.
                    if (row.RowState == DataRowState.Modified ||
                        (row.RowState == DataRowState.Added && hasPrivileges))
                    {
                        // Modified rows compare current values against Original, so only columns
                        // that actually changed can be flagged.
                        var version = row.RowState == DataRowState.Modified
                                          ? DataRowVersion.Original
                                          : DataRowVersion.Default;
                        foreach (DataColumn column in row.Table.Columns)
                        {
                            // Columns not described by the entity, and columns covered by merge
                            // rights, are never flagged.
                            if (!tablePrivileges.ColumnPrivileges.CanChange(column.ColumnName, privileges) &&
                                !MergeSecurity.HasMergeRights(column) &&
                                BaseEntity.ColumnDescriptors.Contains(column.ColumnName) &&
                                !DataSetTools.ColumnValuesEqual(row[column],
                                                                row[column, version]))
                            {
                                row.SetColumnError(column, ServerStrings.ErrorMessage_SecurityNotGranted_Edit(language));
                                hasPrivileges = false;
                            }
                        }
                    }
                    // The SecurityException marker is added only when a row-level message exists.
                    // Rows with column errors only do not get it.
                    if (!hasPrivileges && !string.IsNullOrWhiteSpace(row.RowError))
                    {
                        row.AddExtendedRowError(typeof (SecurityException).Name, null);
                    }
                }
            }
        }

        /// <summary>
		/// Performs the business rule validation on an individual <see cref="DataRow"/>.
		/// </summary>
		/// <param name="row">The <see cref="DataRow"/> to be validated.</param>
		/// <returns>Returns true if the given row passes validation.</returns>
        public virtual bool ValidateDataRow(DataRow row)
        {
            return _tableModule.DataValidation(row);
        }

		/// <summary>
		/// Performs security validation on an individual <see cref="DataRow" />.
		/// </summary>
		/// <param name="row">The <see cref="DataRow"/> to be validated.</param>
		/// <returns>Returns true if the given row passes validation.</returns>
		public virtual bool SecurityValidation(DataRow row)
		{
			return true;
		}

		/// <summary>
        /// Performs the business rule validation on the active table.  Any validation errors are
        /// populated in the active table and as such, will not be returned via a
        /// CheckRecords directive.
        /// </summary>
		/// <returns>Returns true if the whole <see cref="DataSet" /> passes validation.</returns>
		public virtual bool ValidateData()
		{
			// Monitored events must be loaded before any row is validated.
			PrepareEventRecorder();
			var validateUnchanged = ValidateUnchangedRows();
			foreach (DataRow row in Table.Rows)
			{
			    // Security validation runs on every row, unchanged ones included. Business rules
			    // run only on rows without errors, and on unchanged rows only when
			    // ValidateUnchangedRows is overridden.
			    var result = SecurityValidation(row);
                if (!result && !string.IsNullOrWhiteSpace(row.RowError))
			    {
                    row.AddExtendedRowError(typeof(SecurityException).Name, null);
			    }
			    if (!row.HasErrors)
                    if (validateUnchanged || row.RowState != DataRowState.Unchanged)
                        ValidateDataRow(row);
			}
            // Unlike the parameterless DataValidation, this result covers only this module's
            // table.
            return ! Table.HasErrors;
		}

		/// <summary>
		/// Lets the caller determine whether "Unchanged" rows should be included in validation.
		/// </summary>
		/// <returns>False by default, override to change.</returns>
		protected virtual bool ValidateUnchangedRows()
		{
			return false;
		}

		/// <summary>
		/// Checks whether there is a row that matches the combined search parameters
		/// passed in as a single expression or set of expressions combined by logical
		/// expressions.
		/// </summary>
		/// <param name="expression">The read-only expression can be a column, a template,
		/// a simple expression, or a compound expression combined by a logical operator
		/// or another logical operator or compound expression.</param>
		/// <returns>True only if a row exists that matches the search criteria.</returns>
		protected bool Exists(Expression expression)
		{
			return DataService.Exists(expression);
		}

		/// <summary>
		/// Prepares the Delete command.
		/// </summary>
		/// <param name="commandToPrepare">The command to prepare.</param>
		/// <param name="table">The table.</param>
		protected override void PrepareDeleteCommand(DbCommand commandToPrepare, DataTable table)
		{
			Gateway.PrepareDeleteCommand(Entity, commandToPrepare);
		}

		/// <summary>
		/// Prepares the Insert command.
		/// </summary>
		/// <param name="commandToPrepare">The command to prepare.</param>
		/// <param name="table">The table.</param>
		protected override void PrepareInsertCommand(DbCommand commandToPrepare, DataTable table)
		{
			Gateway.PrepareInsertCommand(Entity, commandToPrepare);
		}

		/// <summary>
		/// Prepares the Update command.
		/// </summary>
		/// <param name="commandToPrepare">The command to prepare.</param>
		/// <param name="table">The table.</param>
		protected override void PrepareUpdateCommand(DbCommand commandToPrepare, DataTable table)
		{
			Gateway.PrepareUpdateCommand(Entity, commandToPrepare);
		}

        /// <summary>
        /// Initialize the event recorder for existing monitored events.
        /// </summary>
        internal void PrepareEventRecorder()
        {
            // Only modules implementing IEventRecorder load events, one load per event class.
            var tableModuleEvents = this as IEventRecorder;
            if (tableModuleEvents != null)
            {
                foreach (var eventClassKey in tableModuleEvents.EventClasses)
                {
                    TableModules.MonitoredEvent.LoadMonitoredEvents(DataService, Context.MonitoredEvents, new NameValuePair(EventClassTypeEntity.EventClassTypeKey, eventClassKey));
                }
            }

        }

        /// <summary>
        /// Perform a validation action, deferring until the end of an update operation if
        /// possible.
        /// </summary>
        /// <param name="context">The request context.</param>
        /// <param name="dataRowState">The <see cref="DataRow"/>state.</param>
        /// <param name="action">The validation action.</param>
        internal static void PerformAction(CommonRequestContext context, DataRowState dataRowState, System.Action action)
        {
            // Deletions are validated immediately. Other row states are queued on the request
            // context to run later, so those checks see the whole request's rows.
            if (dataRowState == DataRowState.Deleted)
            {
                action();
            }
            else
            {
                context.AddIntegrityConstraintTest(action);
            }
        }

		#endregion Protected Methods

		#endregion Methods
	}
}
