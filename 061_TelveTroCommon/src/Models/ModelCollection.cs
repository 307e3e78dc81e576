using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common.DataService;

namespace TelveTro.Common.Models
{
    /// <summary>
    ///   Entity collections are used by table business entities to return a collection
    ///   of entites for the given filter provided.
    /// </summary>
    public class ModelCollection<TModel> : ICollection<TModel> where TModel : DataRowWrapper, new()
    {
        private DataView _primaryTableView;
        private readonly ICommonDataService _dataService;
        private DataRow[] _dataRows;
        private List<TModel> _list;
        /// <summary>
        /// One shared instance is re-pointed at each row. References from the indexer or enumerator
        /// change when the next item is read.
        /// </summary>
        private TModel _currentEntityObject = new TModel();

        /// <summary>
        ///   Constructor.
        /// </summary>
        public ModelCollection()
        {
        }

        /// <exclude />
        public ModelCollection(ICommonDataService dataService)
        {
            _dataService = dataService;
        }

        /// <summary>
        ///   Fetches the element at i as a business entity.
        /// </summary>
        public TModel this[int i]
        {
            get
            {
                // Sources are checked in fixed order: view, then row array, then added list. The
                // first one that holds the index wins.
                if (_primaryTableView != null && i >= 0 && i < _primaryTableView.Count)
                {
                    SharedWrapper().DataSourceRow = _primaryTableView[i].Row;

                    var modelBase = _currentEntityObject as ModelBase;
                    if (modelBase != null)
                    {
                        modelBase.DataService = _dataService;
                    }

                    return _currentEntityObject;
                }

                if (_dataRows != null && i >= 0 && i < _dataRows.Length)
                {
                    SharedWrapper().DataSourceRow = _dataRows[i];

                    var modelBase = _currentEntityObject as ModelBase;
                    if (modelBase != null)
                    {
                        modelBase.DataService = _dataService;
                    }

                    return _currentEntityObject;
                }

                if (_list != null && i >= 0 && i < _list.Count)
                {
                    // List items are returned as the stored instances, and that instance becomes
                    // CurrentEntity.
                    _currentEntityObject = _list[i];

                    var modelBase = _currentEntityObject as ModelBase;
                    if (modelBase != null)
                    {
                        modelBase.DataService = _dataService;
                    }

                    return _currentEntityObject;
                }

                // Without a view, both out-of-range and no-source cases report "no data source",
                // even if rows or a list exist.
                if (_primaryTableView == null)
                {
                    throw new ArgumentException("There is no data source for this model collection.");
                }

                throw new ArgumentException(i.ToString() + " does not exist in the specified data source.");
            }
        }

        /// <summary>
        ///   Returns the current entity object.
        /// </summary>
        public TModel CurrentEntity
        {
            get { return _currentEntityObject; }
        }

        /// <summary>
        /// Filter to be used on the results
        /// </summary>
        public virtual string Filter
        {
            get
            {
                if (_primaryTableView != null)
                {
                    return _primaryTableView.RowFilter;
                }

                return string.Empty;
            }
            set
            {
                // Without a view, setting the filter is ignored silently.
                if (_primaryTableView != null)
                {
                    _primaryTableView.RowFilter = value;
                }
            }
        }

        /// <summary>
        ///   Provides the number of records in the data collection (not counting deleted
        ///   rows).
        /// </summary>
        public virtual int Count
        {
            get
            {
                // Only the first non-null source is counted. Rows and list items are not added
                // together.
                if (_primaryTableView != null)
                {
                    return _primaryTableView.Count;
                }

                if (_dataRows != null)
                {
                    return _dataRows.Length;
                }

                if (_list != null)
                {
                    return _list.Count;
                }

                return 0;
            }
        }

        /// <summary>
        /// Array of data rows currently being wrapped.
        /// </summary>
        public DataRow[] DataRows
        {
            get
            {
                return _dataRows;
            }
        }

        /// <summary>
        ///   Deletes all records in this data collection.
        ///   To delete a single record, use the
        ///   DeleteRow method
        ///   on a particular record.
        /// </summary>
        public void DeleteRecords()
        {
            if (_primaryTableView != null)
            {
                // Deleting from a view that shows only current rows takes the row out of view, so
                // index 0 always moves on to the next row.
                while (_primaryTableView.Count > 0)
                {
                    _primaryTableView.Delete(0);
                }
            }

            if (_dataRows != null)
            {
                // Rows are marked deleted in the table and the wrapper array is emptied. Accepting
                // or rejecting changes is left to the table.
                for (var i = _dataRows.Length - 1; i >= 0; i--)
                {
                    _dataRows[i].Delete();
                }
                _dataRows = new DataRow[0];
            }

            if (_list != null)
            {
                _list.Clear();
            }

            // A fresh instance detaches CurrentEntity from any deleted row.
            _currentEntityObject = new TModel();
        }

        /// <summary>
        ///   Used to create a data-bound list of the specific type sent in.
        /// </summary>
        /// <returns>Returns an enumerator containing the set of entities for
        /// the current table collection.</returns>
        public IEnumerator<TModel> GetEnumerator()
        {
            if (_primaryTableView != null)
            {
                // Unlike the indexer and Count, enumeration walks every source in turn: view, then
                // row array, then added list.
                foreach (DataRowView dataRow in _primaryTableView)
                {
                    SharedWrapper().DataSourceRow = dataRow.Row;
                    var modelBase = _currentEntityObject as ModelBase;
                    if (modelBase != null)
                    {
                        modelBase.DataService = _dataService;
                    }
                    yield return _currentEntityObject;
                }
            }

            if (_dataRows != null)
            {
                foreach (var dataRow in _dataRows)
                {
                    SharedWrapper().DataSourceRow = dataRow;
                    var modelBase = _currentEntityObject as ModelBase;
                    if (modelBase != null)
                    {
                        modelBase.DataService = _dataService;
                    }
                    yield return _currentEntityObject;
                }
            }

            if (_list != null)
            {
                foreach (var item in _list)
                {
                    _currentEntityObject = item;
                    var modelBase = _currentEntityObject as ModelBase;
                    if (modelBase != null)
                    {
                        modelBase.DataService = _dataService;
                    }
                    yield return _currentEntityObject;
                }
            }
        }

        /// <summary>
        /// Sets the underlying data source of the Model Collection. 
        /// </summary>
        /// <param name="dataTable">Dataset with data to be wrapped.</param>
        /// <param name="filter">Filter to be applied to data retrieval.</param>
        public void SetDataSource(DataTable dataTable, string filter)
        {
            if (dataTable == null)
            {
                throw new ArgumentException("Parameter: dataTable cannot be null!");
            }

            if (filter == null)
            {
                throw new ArgumentException("Parameter: filter cannot be null!");
            }

            // Only current rows are shown, so deleted rows are left out. An empty filter shows all
            // of them.
            _primaryTableView = new DataView(dataTable, filter, "", DataViewRowState.CurrentRows);
        }

        public void SetDataSource(DataRow[] dataRows)
        {
            if (dataRows == null)
            {
                throw new ArgumentException("Parameter: dataRows cannot be null!");
            }

            // The array is held by reference, not copied. Rows added to the table later do not
            // show up.
            _dataRows = dataRows;
        }

        /// <summary>
        /// Returns the shared wrapper, replacing it first if it is currently one of the added models.
        /// </summary>
        private TModel SharedWrapper()
        {
            if (_list != null && _list.Any(m => ReferenceEquals(m, _currentEntityObject)))
            {
                _currentEntityObject = new TModel();
            }
            return _currentEntityObject;
        }

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region ICollection<TModel> Members

        public void Clear()
        {
            DeleteRecords();
        }

        public bool Contains(TModel item)
        {
            if (_primaryTableView != null)
            {
                foreach (DataRowView rowView in _primaryTableView)
                {
                    if (ReferenceEquals(item.DataSourceRow, rowView.Row))
                    {
                        return true;
                    }
                }
            }

            if (_dataRows != null)
            {
                foreach (var row in _dataRows)
                {
                    // Rows match by reference to the model's DataSourceRow, since the shared
                    // wrapper instance cannot be compared itself.
                    if (ReferenceEquals(item.DataSourceRow, row))
                    {
                        return true;
                    }
                }
            }

            if (_list != null && _list.Contains(item))
            {
                return true;
            }

            return false;
        }

        public void CopyTo(TModel[] array, int arrayIndex)
        {
            if (_list != null)
            {
                _list.CopyTo(array, arrayIndex);
                return;
            }

            // Only collections built through Add support copying.
            throw new Exception("The method or operation is not implemented.");
        }

        public bool IsReadOnly
        {
            get
            {
                if (_list != null)
                {
                    return false;
                }

                // Counts as read-only until Add has been called, even though DeleteRecords and
                // Clear still delete rows.
                return true;
            }
        }

        /// <summary>
        /// Added models go to a separate list, apart from any data rows; they are never written
        /// into a table.
        /// </summary>
        public void Add(TModel model)
        {
            if (_list == null)
            {
                _list = new List<TModel>();
            }
            _list.Add(model);
        }

        /// <summary>
        /// Will remove the provided model from the collection if it was added via the Add method.
        /// </summary>
        /// <param name="model">Model that should be removed from the collection.</param>
        /// <returns>True if the item was found and remove, False otherwise.</returns>
        public bool Remove(TModel model)
        {
            // Only models added through Add can be removed. Data-row items always return false.
            return _list != null && _list.Remove(model);
        }
        #endregion
    }
}
