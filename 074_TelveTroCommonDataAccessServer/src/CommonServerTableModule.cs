/*
 * Serves reads and writes for one entity's table through the data service's access provider. Get
 * passes unfiltered requests straight to the provider. Update picks the table rows in the
 * requested row state and opens a write request context. It then builds a data adapter whose
 * delete, insert and update commands share the context's transaction and are prepared by the
 * overridable Prepare methods, applies the rows and commits. The two column helpers choose which
 * of the entity's columns those commands use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.Security;
using TelveTro.Common.TypedDataSets;

namespace TelveTro.Common.DataAccess.Server
{
	public class CommonServerTableModule : IServerTableModule
	{
		private readonly IEntity _entity;
		private readonly CommonDataService _dataService;

		public CommonServerTableModule( IEntity entity, CommonDataService dataService )
		{
			this._entity = entity;
			this._dataService = dataService;
		}

		public virtual void ClarifyErrorMessages( DataRow row ) { }

		public virtual DataSet Get( DbTransaction transaction, string primaryTable, RelatedTableInfo[] relatedTables, FilterConfigurationDataSet filterCriteria, int filterId, NameValuePair[] keys )
		{
			// With no filter, the provider answers directly; with one, an unknown filterId throws
			// ArgumentOutOfRangeException and a valid one throws NotSupportedException, so no
			// filtered query returns data.
			if (filterCriteria == null) {
				return this._dataService.DataAccessProvider.Get( transaction, primaryTable, relatedTables, keys );
			}
			if (filterCriteria.Filter.FindByFilterID( filterId ) == null) {
				throw new ArgumentOutOfRangeException( "filterId", "Id does not designate a valid filter in filterCriteria." );
			}
			throw new NotSupportedException( "Filters not directly supported by default Common data services yet." );
		}

		public virtual void Update( DataSet dataSet, DataViewRowState rowState )
		{
			string tableName = this._entity.TableName;
			if (!dataSet.Tables.Contains( tableName )) {
				throw new ArgumentException( "Does not include table " + tableName + ".", "dataSet" );
			}
			DataTable table = dataSet.Tables[tableName];
			// An empty filter and sort keep every row whose state matches rowState, e.g.
			// DataViewRowState.Added yields only new rows; when no row matches, the method returns
			// before any context is seized.
			DataRow[] rows = table.Select( string.Empty, string.Empty, rowState );
			if (rows.Length == 0) {
				return;
			}
			// The context's transaction goes to CreateAdapter, which throws if it is null.
			using (CommonRequestContext context = this._dataService.SeizeWriteRequestContext( null )) {
				DbDataAdapter adapter = this.CreateAdapter( context.CurrentTransaction, this.Entity, table );
				try {
					adapter.Update( rows );
					context.Commit( );
				} catch (DbException ex) {
					// A DbException goes to the provider's handler first; if the handler returns
					// and some row has errors, the method returns without committing, otherwise
					// the original exception is rethrown.
					this._dataService.DataAccessProvider.HandleRetryableDbException( ex );
					//if there was a retry or rows have errors then just return, otherwise the exception must have been a non-retryable exception, so rethrow it
					if (!rows.Any(row => row.HasErrors)) {
						throw;
					}
				} catch (ArgumentException ex) {
					// An ArgumentException is not rethrown; when no row already has an error,
					// every selected row gets its message as RowError, and Commit is skipped.
					if (!rows.Any( row => row.HasErrors )) {
						foreach (DataRow row in rows) {
							row.RowError = ex.Message;
						}
					}
				}
			}
		}

		public virtual void ValidateData( DataSet dataSet ) { }

		public IEntity Entity {
			get { return this._entity; }
		}

		/// <summary>
		/// Delete uses only the selection list, insert uses only the write list, and update
		/// receives both, selection first.
		/// </summary>
		protected virtual void PrepareDeleteCommand( DbCommand cmd, DataTable table )
		{
			this._dataService.DataAccessProvider.PrepareDeleteCommand( cmd, this.Entity, ColumnsForWriteSelection( this.Entity, table.Columns ) );
		}

		protected virtual void PrepareInsertCommand( DbCommand cmd, DataTable table )
		{
            this._dataService.DataAccessProvider.PrepareInsertCommand( cmd, this.Entity, ColumnsForWrite( this.Entity, table.Columns ) );
		}

		protected virtual void PrepareUpdateCommand( DbCommand cmd, DataTable table )
		{
            this._dataService.DataAccessProvider.PrepareUpdateCommand( cmd, this.Entity, ColumnsForWriteSelection( this.Entity, table.Columns ), ColumnsForWrite( this.Entity, table.Columns ) );
		}

		private DbDataAdapter CreateAdapter( DbTransaction transaction, IEntity entity, DataTable table )
		{
			if (transaction == null) {
				throw new ArgumentNullException( "transaction" );
			}
			if (entity == null) {
				throw new ArgumentNullException( "entity" );
			}
			DbCommand deleteCommand = ((IServerAccessProvider)this._dataService.DataAccessProvider).CreateCommand( );
			DbCommand insertCommand = ((IServerAccessProvider)this._dataService.DataAccessProvider).CreateCommand( );
			DbCommand updateCommand = ((IServerAccessProvider)this._dataService.DataAccessProvider).CreateCommand( );
			// All three commands run on the context's connection and transaction, so the adapter's
			// writes commit or roll back with the context.
			deleteCommand.Connection = insertCommand.Connection = updateCommand.Connection = transaction.Connection;
			deleteCommand.Transaction = insertCommand.Transaction = updateCommand.Transaction = transaction;
			if (entity.PersistChanges) {
				this.PrepareDeleteCommand( deleteCommand, table );
				this.PrepareInsertCommand( insertCommand, table );
				this.PrepareUpdateCommand( updateCommand, table );
			} else {
				// When the entity does not persist changes, each command instead calls a stored
				// procedure whose name is built from a per-operation template and the table name.
				deleteCommand.CommandText = StringFormatter.Format( "Invalid_operation__{0}_records_cannot_be_deleted", entity.TableName );
				deleteCommand.CommandType = CommandType.StoredProcedure;
				insertCommand.CommandText = StringFormatter.Format( "Invalid_operation__{0}_records_cannot_be_inserted", entity.TableName );
				insertCommand.CommandType = CommandType.StoredProcedure;
				updateCommand.CommandText = StringFormatter.Format( "Invalid_operation__{0}_records_cannot_be_updated", entity.TableName );
				updateCommand.CommandType = CommandType.StoredProcedure;
			}
			DbDataAdapter adapter = this._dataService.DataAccessProvider.CreateAdapter();
			adapter.DeleteCommand = deleteCommand;
			adapter.InsertCommand = insertCommand;
			adapter.UpdateCommand = updateCommand;
			return adapter;
		}

		/// <summary>
		/// Keeps the persisted descriptors whose column is in the table, in descriptor order.
		/// </summary>
		private static IEnumerable<string> ColumnsForWriteSelection( IEntity entity, DataColumnCollection columns )
		{
			var result = new List<string>( );
			foreach (DataColumnDescriptor descriptor in entity.ColumnDescriptors) {
				if (descriptor.Persisted && columns.Contains( descriptor.ColumnName )) {
					result.Add( descriptor.ColumnName );
				}
			}
			return result;
		}

		private static IEnumerable<KeyValuePair<string, object>> ColumnsForWrite( IEntity entity, DataColumnCollection columns )
		{
            var result = new List<KeyValuePair<string, object>>();
			foreach (DataColumnDescriptor descriptor in entity.ColumnDescriptors) {
				if (descriptor.Persisted && columns.Contains( descriptor.ColumnName )) {
					// Uses the same filter, but leaves out the primary key unless
					// PrimaryKeyAutoNumberOverride equals false, and pairs each name with a null
					// value. Example: descriptors Id (key), Name and Calc (not persisted), with a
					// table holding all three, give the selection list Id, Name and the write list
					// Name alone, or Id, Name when the override is false.
					if (descriptor.ColumnName == entity.PrimaryKeyName && entity.PrimaryKeyAutoNumberOverride != false) {
						continue;
					}
                    result.Add( new KeyValuePair<string,object>( descriptor.ColumnName, null) );
				}
			}
			return result;
		}
	}
}
