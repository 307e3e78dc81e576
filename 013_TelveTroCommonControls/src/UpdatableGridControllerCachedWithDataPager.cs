using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Common.DataService;
using TelveTro.Common.DataService.DataPaging;
using TelveTro.Common.Models;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls
{
   public delegate void UpdatableGridControlAddingRowHandler(object sender, UpdatableGridControllerAddingRowEventArgs args);

   /// <summary>
   /// Keeps user adds, edits and deletes in a separate DataSet so they survive page reloads; cached
   /// rows win over paged data when the grid asks for cell values.
   /// </summary>
   public class UpdatableGridControllerCachedWithDataPager : GridControllerCachedWithDataPager
   {
      #region Data Elements

      /// <summary>
      /// Holds cloned tables keyed by the paged table names; a table is only added on first change
      /// to that table.
      /// </summary>
      private DataSet _dataChanges = new DataSet();
      private String _indexTableName = String.Empty;
      private String _rowNumberName = String.Empty;
      private String _dataKeyName = String.Empty;
      /// <summary>
      /// Set by CellDataUpdated and cleared at end or cancel of the edit, so OnRowEndEdit only
      /// writes back rows whose cells actually changed.
      /// </summary>
      private Boolean _changingData = false;
      /// <summary>
      /// Set by RowAdded so that a cancelled edit removes the row that GetCellDataRow or GetModel
      /// created in the cache.
      /// </summary>
      private Boolean _addingData = false;
      private Boolean _isCacheInfoInitialized = false;

      #endregion

      #region Constructors

      public UpdatableGridControllerCachedWithDataPager(UltraGrid grid) : base(grid){
         _dataChanges.Tables.CollectionChanged += new CollectionChangeEventHandler(DataChangesTables_CollectionChanged);
      }

      #endregion

      #region DataManipulation Event Handling

      public event UpdatableGridControlAddingRowHandler UpdatableGridControlAddingRow;

      /// <summary>
      /// Deletes the cached copy rather than the paged row, so the deletion is kept in the cache as
      /// a Deleted row state.
      /// </summary>
      protected void OnRowDeleting(object sender, RowDeletingEventArgs e) {
         DataRow dataRow = GetDataRow(e.Row);
         if(dataRow != null) {
            DataRow workingRow = CacheChangedData(dataRow);
            workingRow.Delete();

         }
      }
      protected void OnRowEndEdit(object sender, RowEndEditEventArgs e) {
         if(_changingData) {
            DataRow editingRow = null;
            IModel model = null;

            if(_modelType == null) {
               editingRow = GetCellDataRow(e.Row, true);
            } else {
               model = GetModel(e.Row, true);
               if(model != null) {
                  editingRow = model.DataSourceRow;
               }
            }

            if(editingRow != null) {
               DataRow cacheRow = CacheChangedData(editingRow);
               // Copies every band column into the cached row; read-only columns are skipped
               // because assigning them would throw.
               foreach(UltraDataColumn column in e.Row.Band.Columns) {
                  if(model == null) {
                     if(!cacheRow.Table.Columns[column.Key].ReadOnly) {
                        cacheRow[column.Key] = e.Row.GetCellValue(column.Key);
                     }
                  } else {
                     // Points the model at the cached row so the property setters below write into
                     // the cache, not the paged data.
                     model.DataSourceRow = cacheRow;
                     PropertyInfo pI = (PropertyInfo)((Hashtable)_modelPropertyInfoHash[e.Row.Band.Key])[column.Key];
                     // Indexer properties are named "Item" and need index arguments, so they
                     // cannot be set this way.
                     if(pI != null && pI.CanWrite && pI.Name != "Item") {
                        object cellValue = e.Row.GetCellValue(column.Key); 
                        // DBNull is skipped because property setters on models may not accept it;
                        // the cached value stays as it was.
                        if(cellValue != DBNull.Value) {
                           pI.SetValue(model, cellValue, null);
                        }
                     }
                  }
               }
            }

            _changingData = false;
         }
         _addingData = false;
      }
      protected void OnRowCancelEdit(Object sender, RowCancelEditEventArgs e) {
         try {
            if(_addingData) {
               DataRow indexRow = null, dataRow = null;
               dataRow = GetDataRow(e.Row);
               // need to check for null, because GetCellDataRow may return null if parent model is not
               // instantiated yet (this happens first time when clicks addnew button)
               if(dataRow == null) {
                  return;
               }
               // Only top level rows have an entry in the index table; grid index 0 maps to row
               // number 1.
               if(dataRow.Table.TableName == IDataPager.TopTableName) {
                  indexRow = ChangedData.Tables[_indexTableName].Rows.Find(e.Row.Index + 1);
               }
               // Removes rather than deletes, so a cancelled addition leaves no Added row behind
               // to be counted or saved.
               dataRow.Table.Rows.Remove(dataRow);
               if(indexRow != null) {
                  indexRow.Table.Rows.Remove(indexRow);
               }
            }
         } finally {
            // Flags are reset even when the early return or a Remove throws, so the next edit
            // starts clean.
            _addingData = false;
            _changingData = false;
         }
      }
      protected void OnRowAdded(object sender, RowAddedEventArgs e) {
         _addingData = true;
      }
      /// <summary>
      /// OnUpdatableGridControlAddingRow is raised each time, when a new row of data is added into UpdatableGrid.  
      /// User can define a delegate with UpdatableGridControlAddingRow event to handle additional logic before row is 
      /// added for example assign primary key to the new row.  The boolean return flag defines whether to continue 
      /// the new row addition to the grid or not
      /// </summary>
      /// <param name="newRow">Identifies the row is about to be added into UpdatableGrid</param>
      /// <returns>Return "true" to cancel the grid row addition for the newRow</returns>
      protected virtual Boolean OnUpdatableGridControlAddingRow(DataRow newRow){
         // With no subscriber the addition always goes ahead.
         if(UpdatableGridControlAddingRow != null){
            UpdatableGridControllerAddingRowEventArgs args = new UpdatableGridControllerAddingRowEventArgs(newRow);
            UpdatableGridControlAddingRow(this, args);
            return args.Cancel;
         }
         return false;

      }

      #endregion

      #region Data Cache Manipulation Routines
      public DataSet ChangedData { get { return _dataChanges; } }
      /// <summary>
      /// All three names must be set before InitializeUltraDataSource, which throws otherwise.
      /// </summary>
      public void InitializeCacheInfo(String indexTableName, String rowNumberName, String dataKeyName) {
         // Note: DataKeyName is the primary key of the first level data
         // set of a grid. This is the same as the field that
         // links the top data to the indices data in grids that
         // have paged data.
         if(String.IsNullOrEmpty(indexTableName)) {
            throw new ArgumentException("The indexTableName cannot be empty.", "indexTableName");
         }
         if(String.IsNullOrEmpty(rowNumberName)) {
            throw new ArgumentException("The indexRowNumberName cannot be empty.", "indexRowNumberName");
         }
         if(String.IsNullOrEmpty(dataKeyName)) {
            throw new ArgumentException("The indexDataKeyName cannot be empty.", "indexDataKeyName");
         }
         _indexTableName = indexTableName;
         _rowNumberName = rowNumberName;
         _dataKeyName = dataKeyName;
         _isCacheInfoInitialized = true;
      }
      public void ClearChangedData() {
         // Clears rows first, then drops the tables so the next change clones fresh schemas from
         // the pager.
         _dataChanges.Clear();
         _dataChanges.Tables.Clear();
      }
      /// <summary>
      /// Caches the datarow being edit or added in the grid
      /// </summary>
      /// <param name="startingRow">Row being edited or added in the grid</param>
      /// <returns>Copy of the row being cached for data changes</returns>
      protected DataRow CacheChangedData(DataRow startingRow) {
         if (startingRow == null) {
            return null;
         }

         // Cache tables share the source table's name, so lookup by name finds the clone.
         DataTable table = _dataChanges.Tables[startingRow.Table.TableName];
         // Clone the entire table so you don't have to mess with or manage relations
         if (table == null) {
            _dataChanges.Tables.Add(startingRow.Table.Clone());
            table = _dataChanges.Tables[startingRow.Table.TableName];
         }

         // Rows are matched by primary key, so the source table must have one; with none, Find
         // cannot locate the imported copy.
         Int32 count = startingRow.Table.PrimaryKey.Length;
         Object[] pkValues = new Object[count];
         for(int i = 0; i != count; i++) {
            pkValues[i] = startingRow[startingRow.Table.PrimaryKey[i].ColumnName];
         }
         DataRow workingRow = table.Rows.Find(pkValues);
         // If there is already a copy, return it. Otherwise copy it:
         if(workingRow == null) {
            // ImportRow keeps the row state and original values, so an unchanged source row stays
            // Unchanged until edited.
            table.ImportRow(startingRow);
            workingRow = table.Rows.Find(pkValues);
            // Parent and child rows are cached too so relations in the cache stay complete.
            // Recursion ends because an already cached row is returned without walking its
            // relations again.
            foreach(DataRelation relation in startingRow.Table.ParentRelations) {
               DataRow[] parents = startingRow.GetParentRows(relation);
               // Relations could have more than one parent column, and more than one parent row as a result.
               // Handle this case to make sure you don't lose any data.
               // This may be overkill, but it could play out if a child table references a parent by two
               // fields. In Reporting, this used to happen in the Masters table, which had both PrimaryNameID
               // and Alt2NameID.
               foreach(DataRow parent in parents) {
                  CacheChangedData(parent);
               }
            }
            foreach(DataRelation relation in startingRow.Table.ChildRelations) {
               foreach(DataRow childRow in startingRow.GetChildRows(relation)) {
                  CacheChangedData(childRow);
               }
            }
         }
         return workingRow;
      }
      #endregion

      #region Cache Position Index
      /// <summary>
      /// Suppression covers models from GetModelInstance that are returned to the caller rather
      /// than disposed here.
      /// </summary>
      [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
      protected override IModel GetModel(UltraDataRow ultraDataRow) {
         return GetModel(ultraDataRow, false);
      }
      /// <summary>
      /// With allowNull true no model or cache row is created for a grid row that has no data;
      /// event handlers use this to avoid creating rows as a side effect.
      /// </summary>
      protected IModel GetModel(UltraDataRow ultraDataRow, Boolean allowNull) {

         IModel returnModel = base.GetModel(ultraDataRow);
         if(returnModel != null) {
            return returnModel;
         }

         // Records the path from the top band down, e.g. top row 3, child band row 1, so it can be
         // replayed from the top model with Pop.
         Stack<ParentChildIndex> parentChildIndices = new Stack<ParentChildIndex>();
         UltraDataRow workingRow = ultraDataRow;
         while(workingRow != null && workingRow.ParentRow != null) {
            parentChildIndices.Push(
               new ParentChildIndex(workingRow.ParentRow.Band.Key, workingRow.Band.Key, workingRow.Index));
            workingRow = workingRow.ParentRow;
         }

         // If the workingRow is null and we've run out of parent-child relationships, then get outta here:
         if(workingRow == null) {
            // Something went very wrong. 
            return null;
         }

         returnModel = GetModel(workingRow.Index);
         if(parentChildIndices.Count > 0 && returnModel != null) {
            while(parentChildIndices.Count > 0) {
               ParentChildIndex current = parentChildIndices.Pop();
               Hashtable bands = (Hashtable)_modelPropertyInfoHash[current.ParentKey];
               PropertyInfo prop = (PropertyInfo)bands[current.ChildKey];
               // Child lists are found through the property registered for the child band key on
               // the parent band.
               IModelList modelList = (IModelList)prop.GetValue(returnModel, null);

               // Due to lazy loading, you may not always have a child model here. 
               // Fix number 2-8-2008.
               if (modelList.Count > current.RowIndex)
               {
                  // had to do some early-code-archaeology here.  Orignially, this code would just
                  // add an item to the list whenever the index retrieved was greater than the list,
                  // which doesn't make sense, since you would only call GetModel(index) if you wanted
                  // an element that was already in the underlying grid.  Maybe this was a bug-fix,
                  // maybe this code was written defensively at the beginning? I'm not sure, but it was
                  // making locating issues in the double-click row-expansion feature.
                  returnModel = (IModel)modelList[current.RowIndex];
               }
               else if (!allowNull )
               {
                  // Creates the missing child model only when a model is demanded; with allowNull
                  // null is returned instead.
                  returnModel = (IModel)modelList.AddNew();
               }
               else
               {
                  return null;
               }
            }
         }
         else if(returnModel == null && parentChildIndices.Count == 0 && !allowNull ) {
            returnModel = GetModelInstance(_modelType);

            DataTable workingTable = null;
            if (IDataPager.PagedData.Tables.Contains(IDataPager.TopTableName)) {
               if(!_dataChanges.Tables.Contains(IDataPager.TopTableName)) {
                  _dataChanges.Tables.Add(IDataPager.PagedData.Tables[IDataPager.TopTableName].Clone());
               }
               workingTable = _dataChanges.Tables[IDataPager.TopTableName];
            } else if(IDataPager.PagedData.Tables.Contains("PageDataTableName")) {
               if(!_dataChanges.Tables.Contains("PageDataTableName")) {
                  _dataChanges.Tables.Add(IDataPager.PagedData.Tables["PageDataTableName"].Clone());
               }
               workingTable = _dataChanges.Tables["PageDataTableName"];
            }
            if(workingTable == null) {
               return null;
            }

            returnModel.DataSourceRow = workingTable.NewRow();
            if(OnUpdatableGridControlAddingRow(returnModel.DataSourceRow)) {
               return null;
            }

            workingTable.Rows.Add(returnModel.DataSourceRow);

            if (!String.IsNullOrEmpty(_indexTableName)) {
               DataTable newIndexTable = _dataChanges.Tables[_indexTableName];
               if(newIndexTable == null) {
                  _dataChanges.Tables.Add(IDataPager.PagedData.Tables[_indexTableName].Clone());
                  newIndexTable = _dataChanges.Tables[_indexTableName];
               }
               // Index row maps grid row number (index + 1) to the new row's key, so
               // GetModel(Int32) can find it later.
               newIndexTable.Rows.Add(new object[]{ultraDataRow.Index+1, returnModel.DataSourceRow[_dataKeyName]});
            }
            

            // This is a new row that we haven't selected,
            // so we HAVE to force the GridController to freak
            // out and do its getting right here at this place
            // and moment in time:
            returnModel.ResetDataSourceRow();
         }
         return returnModel;
      }
      /// <summary>
      /// Cached top rows are reached through the index table: grid index 4 looks up row number 5,
      /// then the top row with that key. The cast requires the key column to hold Int32.
      /// </summary>
      protected override IModel GetModel(Int32 index) {
         DataRow returnRow = null;
         if (String.IsNullOrEmpty(IDataPager.TopTableName)) {
            returnRow = IDataPager.GetRecord(index + 1);
         } else {
            DataTable indexTable = _dataChanges.Tables[_indexTableName];
            if(indexTable != null) {
               DataRow indexRow = _dataChanges.Tables[_indexTableName].Rows.Find(index + 1);
               if(indexRow != null) {
                  returnRow = _dataChanges.Tables[IDataPager.TopTableName].Rows.Find((Int32)indexRow[_dataKeyName]);
               }
            }
         }
         if(returnRow != null) {
            IModel model = GetModelInstance(_modelType);
            model.DataSourceRow = returnRow;
            return model;
         }
         // Falls back to the pager when the row is not in the cache.
         return base.GetModel(index);
      }
      protected override DataRow GetCellDataRow(UltraDataRow ultraDataRow) {
         return GetCellDataRow(ultraDataRow, false);
      }

      protected DataRow GetCellDataRow(UltraDataRow gridRow, Boolean allowNull) {
         if(gridRow == null) {
            return null;
         }
         DataRow workingRow = null;

         // Row numbers in the page table are 1-based, so grid index 0 is found by key 1.
         if(gridRow.Band.Key == "PageDataTableName" || 
            String.IsNullOrEmpty(IDataPager.TopTableName) && gridRow.Band.Key == _userDefinedTopBandName) {
               DataTable table = _dataChanges.Tables["PageDataTableName"];
               if(table != null) {
                  workingRow = table.Rows.Find(gridRow.Index + 1);
               }
         } else if(!String.IsNullOrEmpty(IDataPager.TopTableName) && gridRow.Band.Key == IDataPager.TopTableName) {
            DataTable indexTable = _dataChanges.Tables[_indexTableName];
            if(indexTable != null) {
               DataRow indexRow = indexTable.Rows.Find(gridRow.Index + 1);
               if(indexRow != null) {
                  workingRow = _dataChanges.Tables[IDataPager.TopTableName].Rows.Find(indexRow[_dataKeyName]);
               }
            }
         } else if(gridRow.ParentRow != null) {
            DataRow parentRow = GetCellDataRow(gridRow.ParentRow);
            // Child rows are located by position among the parent's children in the given
            // relation.
            if(parentRow != null && parentRow.Table.DataSet != null && parentRow.Table.DataSet.Relations.Contains(gridRow.Band.Key)) {
               DataRow[] childRows = parentRow.GetChildRows(gridRow.Band.Key);
               if(gridRow.Index < childRows.Length) {
                  workingRow = childRows[gridRow.Index];
               }
            }
         }
         if(workingRow == null) {
            workingRow = base.GetCellDataRow(gridRow);
         }

         // No cached or paged row exists, so a new row is made in the cache for a grid row being
         // added.
         if(workingRow == null && !allowNull ) {
            DataRow newRow;
            DataTable table = _dataChanges.Tables[gridRow.Band.Key];
            if(table == null) {
               table = IDataPager.PagedData.Tables[gridRow.Band.Key];
               if(table != null) {
                  _dataChanges.Tables.Add(table.Clone());   
                  table = _dataChanges.Tables[gridRow.Band.Key];
               }
            }
            // No table of that band name exists, so the band key is taken as a relation name and
            // the row is linked to its parent.
            if(table == null) {
               UltraDataRow parentRow = gridRow.ParentRow;
               DataRow parentDataRow = GetCellDataRow(parentRow);
               CacheChangedData(parentDataRow);
               DataRelation relation = IDataPager.PagedData.Relations[gridRow.Band.Key];
               if(relation != null) {
                  table = _dataChanges.Tables[relation.ChildTable.TableName];
               }
               if(table == null) {
                  table = relation != null ? relation.ChildTable : IDataPager.PagedData.Tables[gridRow.Band.Key];
                  if(table != null) {
                     _dataChanges.Tables.Add(table.Clone());   
                     table = _dataChanges.Tables[table.TableName];
                  } else {
                     throw new ArgumentException("The DataTable for the band specified could not be found.");
                  }

               }
               newRow = table.NewRow();
               // Copies the parent's key values into the foreign key columns so the new row
               // belongs to that parent. This requires the relation to be found above.
               foreach(DataColumn parentColumn in relation.ParentColumns) {
                  newRow[parentColumn.ColumnName] = parentDataRow[parentColumn.ColumnName];
               }

            } else {
               newRow = table.NewRow();

            }

            // Call the UpdatedGridControlAddingRow event for user futher manipulation
            // like assinging primary key to the new row
            if(!OnUpdatableGridControlAddingRow(newRow)) {
               if (table.TableName == "PageDataTableName") {
                  newRow[_rowNumberName] = gridRow.Index + 1;
               }
               if(table.TableName.Equals(IDataPager.TopTableName)) {
                  DataTable indexTable = _dataChanges.Tables[_indexTableName];
                  if(indexTable == null) {
                     _dataChanges.Tables.Add(IDataPager.PagedData.Tables[_indexTableName].Clone());
                     indexTable = _dataChanges.Tables[_indexTableName];
                  }
                  // The index entry is added before the row itself, as in GetModel.
                  indexTable.Rows.Add(new object[]{gridRow.Index + 1, newRow[_dataKeyName]});
               }
               table.Rows.Add(newRow);
            } else {
               // A cancelled addition yields null and nothing is written to the cache.
               newRow = default(DataRow);
            }
            return newRow;

         }

         return workingRow;
      }
      private DataRow GetDataRow(UltraDataRow row) {
         DataRow dataRow = null;
         if(_modelType == null) {
            dataRow = GetCellDataRow(row, true);
         } else {
            IModel model = GetModel(row, true);
            if(model != null) {
               dataRow = model.DataSourceRow;
            }
         }
         return dataRow;
      }
      #endregion

      #region UltraDataSource Event Handling
      protected override void InitializeUltraDataSource(string tableName) {
         base.InitializeUltraDataSource(tableName);
         // Checked after base setup; handlers are only attached once cache names are known.
         if (!_isCacheInfoInitialized) {
            throw new InvalidOperationException("The cache info has not been initialized.");
         }
            _ultraDataSource.CellDataUpdated += this.OnCellDataUpdated;
            _ultraDataSource.RowAdded += this.OnRowAdded;
            _ultraDataSource.RowCancelEdit += this.OnRowCancelEdit;
            _ultraDataSource.RowEndEdit += this.OnRowEndEdit;
            _ultraDataSource.RowDeleting += this.OnRowDeleting;
      }
      /// <summary>
      /// Detaches handlers so the data source does not keep this controller alive or call it after
      /// disposal.
      /// </summary>
      protected override void Dispose(bool isDisposing) {
         if (_ultraDataSource != null) {
            _ultraDataSource.CellDataUpdated -= this.OnCellDataUpdated;
            _ultraDataSource.RowAdded -= this.OnRowAdded;
            _ultraDataSource.RowCancelEdit -= this.OnRowCancelEdit;
            _ultraDataSource.RowEndEdit -= this.OnRowEndEdit;
            _ultraDataSource.RowDeleting -= this.OnRowDeleting;
         }
         base.Dispose(isDisposing);
      }

      /// <summary>
      /// Updates the grid row count with the rows added to the cache and renumbers the
      /// cached rows according to their position in the rebuilt index.
      /// </summary>
      protected override void OnIndexBuilt() {
         if(_grid != null && _grid.DisplayLayout != null) {
            Int32 totalRows = IDataPager.TotalRecords;
            if(_dataChanges != null && _dataChanges.Tables.Count > 0) {
               String topTableName;
               if(String.IsNullOrEmpty(IDataPager.TopTableName)) {
                  topTableName = _dataChanges.Tables[0].TableName;
               } else {
                  topTableName = IDataPager.TopTableName;
               }
               DataTable topTable = _dataChanges.Tables[topTableName];
               // Added rows are not in the pager's total, so they are counted on top of it.
               totalRows += topTable.Select("", "", DataViewRowState.Added).Length;
               DataColumn rowNumberColumn = topTable.Columns[_rowNumberName];
               // Row numbers are rewritten to match the rebuilt index; read-only and constraints
               // are lifted only for the loop and always restored in finally.
               rowNumberColumn.ReadOnly = false;
               topTable.DataSet.EnforceConstraints = false;
               try {
                  foreach(DataRow cachedRow in topTable.Select("", "", DataViewRowState.Unchanged | DataViewRowState.ModifiedCurrent)) {
                     // -1 means the key is not in the new index; such rows keep their old number.
                     // Others become 1-based, e.g. position 9 gives 10.
                     Int32 rowNumber = IDataPager.GetRowNumber(new Object[]{cachedRow[_dataKeyName]});
                     if(rowNumber != -1) {
                        cachedRow[rowNumberColumn.Ordinal] = rowNumber + 1;
                     }
                  }
               } finally {
                  rowNumberColumn.ReadOnly = true;
                  topTable.DataSet.EnforceConstraints = true;
               }
            }
            UpdateGridRowCount(totalRows, true);
            _grid.DisplayLayout.Rows.Refresh(RefreshRow.ReloadData);
         }
      }

      /// <summary>
      /// Handler of a IDataPagerChanged event provided by IDataPager.  The method clears cache info and 
      /// adds the cache info for new data being provided by the IDataPager.  
      /// </summary>
      protected override void OnIDataPagerChanged() {
         // Names from the old pager are dropped first; a pager without IDataPagerCacheInfo leaves
         // the cache uninitialized, so InitializeUltraDataSource will throw.
         ClearCacheInfo();
         IDataPagerCacheInfo info = IDataPager as IDataPagerCacheInfo;
         if(info != null) {
            InitializeCacheInfo(info.IndexTableName, info.RowNumberName, info.DataKeyName);
         }
         base.OnIDataPagerChanged();
      }

      protected virtual void OnCellDataUpdated(object sender, CellDataUpdatedEventArgs e) {
         _changingData = true;
      }
      #endregion

      private void ClearCacheInfo() {
         _indexTableName = String.Empty;
         _rowNumberName = String.Empty;
         _dataKeyName = String.Empty;
         _isCacheInfoInitialized = false;
      }

      private void DataChangesTables_CollectionChanged(Object sender, CollectionChangeEventArgs e) {
         if(e.Action == CollectionChangeAction.Add) {
            DataTable dataTable = e.Element as DataTable;
            if(dataTable != null && dataTable.TableName.Equals("PageDataTableName")) {
               // Row numbers in the page table are set from grid positions, so auto increment must
               // not assign its own.
               dataTable.Columns[_rowNumberName].AutoIncrement = false;
            }
         }
      }

      protected override void OnCellDataRequested(object sender, CellDataRequestedEventArgs e)
      {
         DataTable table = null;
         DataRow row = null;
         if(_modelType == null) {
            row = GetCellDataRow(e.Row);
         } else {
            IModel gridModel = GetModel(e.Row);
            if(gridModel != null) {
               row = gridModel.DataSourceRow;
            }
         }
         if(row != null) {
            String tableName = row.Table.TableName;
            // Serves the cached value when the row has a copy in the cache, so edits show in place
            // of the paged data.
            if(_dataChanges.Tables.Count > 0 && _dataChanges.Tables.Contains(tableName)) {
               table = _dataChanges.Tables[tableName];
               if(table == null) {
                  table = _dataChanges.Relations[tableName].ChildTable;
               }
            }
            if(table != null) {
               Int32 count = row.Table.PrimaryKey.Length;
               Object[] pkValues = new Object[count];
               for(Int32 i = 0; i < count; i++) {
                  pkValues[i] = row[row.Table.PrimaryKey[i].ColumnName];
               }
               DataRow dataRow = table.Rows.Find(pkValues);
               if(dataRow != null) {
                  if(_modelType == null) {
                     e.Data = dataRow[e.Column.Key];
                  } else {
                     IModel model = GetModelInstance(_modelType);
                     model.DataSourceRow = dataRow;
                     Hashtable bands = (Hashtable)_modelPropertyInfoHash[e.Row.Band.Key];
                     PropertyInfo prop = (PropertyInfo)bands[e.Column.Key];
                     if(prop != null && prop.Name != "Item") {
                        e.Data = prop.GetValue(model, null);
                     }
                  }
                  // Returns so the pager value does not overwrite the cached one.
                  return;
               }
            }
         }
         base.OnCellDataRequested(sender, e);
      }
   }

   public enum DateFormatStyle
   {
      Mmddyy,
      Mmddyyyy
   }
}
