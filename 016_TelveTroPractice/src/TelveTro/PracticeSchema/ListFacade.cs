using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.Glossary;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Collections.Generic;
using System.Data;	
using TelveTro.Common;
using System.Linq;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Maintains database-sourced list tables in this app domain.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
    public class ListFacade : DataSet
	{
        /// <summary>
		/// Raised before a table is loaded into this memory store.
        /// </summary>
        public event EventHandler<TableLoadingEventArgs> TableLoading;

		/// <summary>
		/// Requests that this list be refreshed, if necessary.
		/// </summary>
		/// <param name="listTable">The name of the list table.</param>
		/// <returns>The name of the refreshed list table, the <paramref name="listTable"/> if the table is not refreshed, or an empty string if no list exists with the given name.</returns>
		public string LoadList(string listTable)
		{
			return LoadList(listTable, false);
        }

		/// <summary>
		/// Requests that this list be refreshed, if necessary.
		/// </summary>
		/// <param name="listTable">The name of the list table.</param>
		/// <param name="forceRefresh">Whether to force a complete refresh of the list, regardless of the state of the underlying data source.</param>
		/// <returns>The name of the refreshed list table, the <paramref name="listTable"/> if the table is not refreshed, or an empty string if no list exists with the given name.</returns>
        public string LoadList(string listTable, bool forceRefresh)
		{
            // The same args object is checked for Cancel at two points below, so a handler can
            // stop the load before anything is added to this store.
            TableLoadingEventArgs args = new TableLoadingEventArgs(listTable);
		    OnTableLoading(this, args);

			RefreshType refreshType = RefreshType.None;
			bool isList = false;

            IEntity entity;
		    // An unknown business entity throws unless a TableLoading handler has cancelled, in
		    // which case the name is handed back unchanged.
		    EntityFactory.Instance.TryCreateBusinessEntity(listTable, out entity);
		    if (entity == null)
		    {
                if (args.Cancel)
                    return listTable;    // We left if cancelled

                throw new EntityNotFoundException(listTable);
		    }

            IEntity list;
		    // A list entity, when one exists, takes the place of the business entity, and the rest
		    // of the method then uses its table name and the list fetch path.
		    EntityFactory.Instance.TryCreateListEntity(listTable, out list);
            if (list != null)
            {
                isList = true;
                entity = list;
            }
			
			if (args.Cancel)
				return entity.TableName;    // We left if cancelled
				
			bool isNewTable = false;
		    // A table seen for the first time is created from the entity schema, tagged with
		    // _listKey, and forced to a FirstTime refresh.
		    DataTable table = this.Tables[entity.TableName];
            if (table == null)
            {
                // Get the schema from the Facade
                table = entity.GetEmpty().Tables[entity.TableName];
                
                // Mark it for a refresh
                table.ExtendedProperties.Add(_listKey, listTable);

                // Remove the table so we can add it (just in case)
                table.DataSet.Tables.Remove(table);

                // Update this DataSet so clients can find list names via the table names.
                Tables.Add(table);
                isNewTable = true;
                Logger.Info(string.Format(CultureInfo.InvariantCulture, 
                    "Added table {0} to ListFacade, {1} total",
                    entity.TableName,
                    Tables.Count));
                
                // If this is a business entity rather than a list, let the key column take the server's values.
                if (!isList)
                {
                    // For business entities the key column has to accept server values as they
                    // are, so auto-increment and read-only are turned off before any merge.
                    DataColumn pkColumn = table.Columns[entity.PrimaryKeyName];
                    pkColumn.AutoIncrement = false;
                    pkColumn.ReadOnly = false;
                }
                
                refreshType = RefreshType.FirstTime;
			}
			
			// Check for a refresh
			DateTime now = DateTime.Now;
		    // The modification table is fetched at most once every two seconds. For example, with
		    // a fetch at 10:00:00, calls up to 10:00:02 reuse the cached rows.
		    // ResetLastModifiedTime and ClearAllTables force the next call to fetch again.
		    if (_dbLastModifiedTime < now.AddSeconds(-2))
		    {
		        _dbLastModifiedTime = now;

		        _dbLastModifiedTable = ServiceManager.CurrentDataService.Get("Last_Table_Modification").Tables["Last_Table_Modification"];
            }
            
	        // MinValue stands for no row found for this table, and it is also the time stored
	        // after a refresh when neither action was recorded.
	        DateTime dbUpdateTime = DateTime.MinValue;
	        DateTime dbDeleteTime = DateTime.MinValue;
	        foreach (DataRow lastModifiedRow in _dbLastModifiedTable.Rows)
	        {
	            // If this is the row for this table
	            if (listTable.Equals(lastModifiedRow[LastTableModificationEntity.Name]))
	            {
                    string action = lastModifiedRow.Field<string>(LastTableModificationEntity.Action);
                    if ("U".Equals(action, StringComparison.OrdinalIgnoreCase))
	                {
	                    dbUpdateTime = (DateTime)lastModifiedRow[LastTableModificationEntity.UpdateDateUtc];
	                }
	                else if ("D".Equals(action, StringComparison.OrdinalIgnoreCase))
	                {
	                    dbDeleteTime = (DateTime)lastModifiedRow[LastTableModificationEntity.UpdateDateUtc];
	                }
	            }
	        }

			// notify about the missing Last_Table_Modification row, if we will update
			if (isNewTable && dbUpdateTime == DateTime.MinValue && dbDeleteTime == DateTime.MinValue)
			{
			    // Tables whose entity does not persist changes are left out of the warning.
			    if (!IsReadonlyTable(entity))
			    {
			        string warning = string.Format(
                        CultureInfo.InvariantCulture,
                            "ListFacade will not automatically refresh table {0} because no records were found in Last_Table_Modification for it.",
			            listTable);
                    Logger.Warning(warning);
			    }
	        }
	        
	        // See if we should update the table, if a refresh hasn't already been requested
	        if (refreshType == RefreshType.None)
	        {
			    // Confirm that we need to refresh the data because the last retrieval is older than the last modification
			    DateTime lastUpdate;
			    // A table name with no local timestamp is refreshed as FirstTime even when the
			    // table object already exists, for example after ClearAllTables.
			    if (!_localLastModifiedTable.TryGetValue(listTable, out lastUpdate))
			    {
			        refreshType = RefreshType.FirstTime;
			    }
			    else
			    {
				    // The comparisons are strict, so a server time equal to the stored time means
				    // nothing is refreshed.
				    if (dbDeleteTime > lastUpdate)    // we check this first because a delete takes precedence over an update
				    {
					    refreshType = RefreshType.Delete;
				    }
				    else if (dbUpdateTime > lastUpdate)
				    {
					    refreshType = RefreshType.Update;
				    }
                }
            }

	        // A forced refresh reloads the whole list and drops local rows the server no longer has.
	        if (forceRefresh && refreshType == RefreshType.None)
	        {
	            refreshType = RefreshType.Delete;
	        }

	        // Remove both checks and clears the glossary flag, so a glossary change triggers at
	        // most one extra reload per table. The reload only happens for names in the enum
	        // views.
	        bool needsEnumRefresh = _needsEnumRefresh.Remove(listTable);
	        if (refreshType != RefreshType.None || 
				(needsEnumRefresh && 
				(TableInfo.EnumViews.Concat(TableInfo.ComplexEnumViews).Any(t => t.Name == listTable))))
	        {
                // get the list records
	            DataSet localRefreshedTable;
	            if (isList)
	            {
	                localRefreshedTable = ServiceManager.CurrentDataService.GetList(listTable);
	            }
	            else
	            {
                    localRefreshedTable = ServiceManager.CurrentDataService.Get(listTable);
	            }

                // Get rid of row deletes first because:
                // If we merge the refreshed table above, we cannot delete an unmatched the row, because the row's
                // PrimaryKey field may have been updated already.
				if (refreshType == RefreshType.Delete && table.Rows.Count > 0)
                {
					// Rows are deleted before the merge because, once merged, a row whose key
					// changed could no longer be matched against the refreshed data.
					DataTable refreshedTable = localRefreshedTable.Tables[entity.TableName];

                    // Get the PK column.
                    DataColumn pkColumn = table.Columns[entity.PrimaryKeyName];
                    int deletedRows = 0;
                    
                    // for each local record
                    foreach (DataRow localRow in table.Select())
                    {
                        // If the PK value is not contained in the refreshed table, delete local row.
                        string pkValue = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", entity.PrimaryKeyName, localRow[pkColumn]);
						// Each local row runs its own Select on the refreshed table, so this costs
						// local rows times refreshed rows.
						if (refreshedTable.Select(pkValue).Length == 0)
                        {
                            localRow.Delete();
                            deletedRows++;
                        }
                    }

                    if (deletedRows > 0)
				{
						Logger.Info(string.Format(CultureInfo.InvariantCulture, 
							"Removed {0} deleted rows from ListFacade table {1}",
							deletedRows,
							listTable));
				}
				    
					// Update the memory store so we don't try and nuke newly added rows
                    // that came in the refreshedTable but weren't added to this table yet.
                    table.AcceptChanges();
                }
                
                // Merge the changed list
                Merge(localRefreshedTable);

                DateTime realTime;
                // The later of the two server times is stored, so a later comparison only fires
                // for changes newer than anything already applied.
                if (dbDeleteTime > dbUpdateTime)
                {
					realTime = dbDeleteTime;
                }
                else
                {
					realTime = dbUpdateTime;
				}
				
                _localLastModifiedTable[listTable] = realTime;

				Logger.Info(string.Format(CultureInfo.InvariantCulture, 
                    "ListFacade refreshed table {0} ",
                    entity.TableName));
        	}
			
			return entity.TableName;
		}	
		
		/// <summary>
		/// Converts the supplied DataSet into a list table, or refreshes any existing list 
		/// tables with data in the supplied DataSet.
		/// </summary>
		/// <param name="ds">A DataSet containing list tables.</param>
		public void ReloadLists(DataSet ds)
		{
			// Only tables already held in this store are reloaded, and they are always reloaded
			// under the business entity name, with a forced refresh.
			foreach(DataTable t in ds.Tables)
			{
				IEntity e, bE;
				EntityFactory.Instance.TryCreateBusinessEntity(t.TableName, out bE);
				EntityFactory.Instance.TryCreateListEntity(t.TableName, out e);
				if (bE != null)
				{
					if (this.Tables.Contains(bE.TableName) || (e != null && this.Tables.Contains(e.TableName)))
					{
						LoadList(bE.TableName, true);
					}
				}
			}
		}

		/// <summary>
		/// Refreshes all list tables in the ListFacade, and clears any tables that cannot be refreshed.
		/// </summary>
		public void RefreshAllTables()
		{
			foreach (DataTable t in this.Tables)
			{
				// Tables carrying the _listKey tag were added by LoadList and can be reloaded; any
				// other table is only cleared.
				string tableName = t.ExtendedProperties[_listKey] as string;
                if (tableName != null)
                {
                    LoadList(tableName, true);
                }
                else
                {
                    t.Clear();      // these are instances of unrefreshable tables.
                    string warning = string.Format(
                        CultureInfo.InvariantCulture,
                        "Found un-refreshable table {0} in ListFacade, table was cleared instead.",
                        t.TableName);
                    Logger.Warning(warning);
                }
            }
		}

		/// <summary>
		/// Clears all tables the ListFacade, including tables that can be refreshed from the server.
		/// </summary>
		public void ClearAllTables()
		{
			// Resetting the timestamps as well makes the next LoadList treat every table as
			// FirstTime and fetch again.
			_dbLastModifiedTime = DateTime.MinValue;
			_localLastModifiedTable.Clear();
			_needsEnumRefresh.Clear();
			foreach (DataTable t in Tables)
			{
				t.Clear();
			}
		}

        /// <summary>
        /// Resets the last modified check time so that the next load
        /// reads the table modification times from the server again.
        /// </summary>
        public void ResetLastModifiedTime()
        {
            _dbLastModifiedTime = DateTime.MinValue;
        }
        #region Internal Stuff

		private static readonly ListFacade _instance = new ListFacade();

        public static ListFacade Instance
		{
			get 
			{ 
				return _instance; 
			}
		}

		private ListFacade() 
		{ 
			// Constraints are off so that merging partial or out-of-order server data cannot throw
			// on keys or relations.
			EnforceConstraints = false;
			this.Tables.CollectionChanging += new CollectionChangeEventHandler(Tables_CollectionChanging);
		    // Starts as an empty schema table so the first LoadList can loop over it before any
		    // server fetch.
		    _dbLastModifiedTable = LastTableModificationEntity.Instance.GetEmpty().Tables["Last_Table_Modification"];
			GlossaryTerms.Instance.GlossaryTermsChanged += Instance_GlossaryTermsChanged;
		}

		/// <summary>
		/// Marks all tables for an enumeration refresh when glossary terms have changed.
		/// </summary>
        /// <param name="sender"> The source of the event.</param>
		/// <param name="e">Arguments for the event.</param>
		private void Instance_GlossaryTermsChanged(object sender, GlossaryTermsChangedEventArgs e)
		{
			foreach (var t in Tables)
			{
				// Every loaded table is marked, but LoadList only reloads the ones that are enum
				// views.
				_needsEnumRefresh.Add(((DataTable)t).TableName);
			}
		}

		#region Local Data
		private DataTable _dbLastModifiedTable;
		private DateTime _dbLastModifiedTime = DateTime.MinValue;
		private readonly HashSet<string> _needsEnumRefresh = new HashSet<string>();

		#endregion // LocalInfo

		/// <summary>
		/// Arguments for the <see cref="TableLoading"/> event.
		/// </summary>
        public class TableLoadingEventArgs : CancelEventArgs
	    {
	        public TableLoadingEventArgs(string tableName)
	        {
	            _tableName = tableName;
	        }

            /// <summary>
			/// Name of the physical table or view being loaded.
            /// </summary>
            public string TableName
			{
                get { return _tableName; }
				set { _tableName = value; }
			}

            #region Local Data
            private string _tableName;
            #endregion

		}

		/// <summary>
		/// The private object key means only this instance can tag tables, so the tag marks tables
		/// added by LoadList.
		/// </summary>
		private readonly object _listKey = new object();
		private Dictionary<string, DateTime> _localLastModifiedTable = new Dictionary<string, DateTime>();

		private void Tables_CollectionChanging(object sender, CollectionChangeEventArgs e)
		{
			switch (e.Action)
			{
				case CollectionChangeAction.Add:
					// Untagged tables are still accepted with a warning; RefreshAllTables will
					// later clear them rather than reload them.
					if (!((DataTable)e.Element).ExtendedProperties.Contains(_listKey))
					{
						Logger.Warning("Attempt to add stray table to ListFacade.");	// We accept it anyway
					}
					break;

				case CollectionChangeAction.Remove:
					// Removing tables is blocked, so names stay valid for callers and the
					// timestamp dictionary stays consistent with the tables.
					throw new InvalidOperationException("Tables cannot be removed.");
				
				case CollectionChangeAction.Refresh:
					throw new InvalidOperationException("ListFacade.Tables should not be refreshed.");
			}
		}

        private void OnTableLoading(object sender, TableLoadingEventArgs args)
        {
            if (TableLoading != null)
                TableLoading(sender, args);
        }

		private static bool IsReadonlyTable(IEntity entity)
	    {
		    return !entity.PersistChanges;
	    }

        enum RefreshType
		{
			None = 0,
			FirstTime = 1,
			Update = 2,
			Delete = 3
		};

        #endregion // Internal Stuff
    }
}
