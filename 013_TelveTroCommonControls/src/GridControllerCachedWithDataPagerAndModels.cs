using TelveTro.Common.DataService.DataPaging;
using TelveTro.Common.Models;
using TelveTro.Common.Settings.Client;
using Infragistics.Shared;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// Grid controller that maps paged records onto IModel objects. Nested IModelList properties
    /// become child bands, and sort columns are translated to data property names.
    /// </summary>
    public class GridControllerCachedWithDataPagerAndModels:GridControllerCachedWithDataPager
    {
        public GridControllerCachedWithDataPagerAndModels(UltraGrid grid, bool forceExternalSort = true)
            : base(grid, forceExternalSort)
        {
            
        }

        private Type _modelType;

        /// <summary>
        /// Null until Initialize has been called.
        /// </summary>
        public Type ModelType
        {
            get
            {
                return _modelType;
            }
        }

        private readonly Dictionary<Type, IModel> _modelInstances = new Dictionary<Type,IModel>();
        private readonly Hashtable _modelPropertyInfoHash = new Hashtable();

        /// <summary>
        /// Returns a list of column names to use for sorting purposes
        /// Override this method to achieve custom sorting techniques.
        /// </summary>
        /// <returns>Returns String array contianing sortable column names.</returns>
        public override string[] OrderByColumnNames
        {
            get
            {
                var orderByColumns = new List<string>();

                // Sort names are resolved through one shared instance of the model type, so the
                // model must be constructible without arguments.
                var model = GetModelInstance(_modelType);

                // Order follows SortedColumns. A descending column gets a suffix, e.g. "Name
                // DESC". Columns with no data property are left out of the result.
                foreach (var sortedColumnKvp in SortedColumns)
                {
                    var dataPropertyName = model.GetDataPropertyName(sortedColumnKvp.Value.ColumnName);

                    if (dataPropertyName.Length > 0)
                    {
                        if (sortedColumnKvp.Value.SortDirection == SortDirection.Descending)
                            orderByColumns.Add(StringFormatter.Format("{0} DESC", dataPropertyName));
                        else
                            orderByColumns.Add(dataPropertyName);
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(StringFormatter.Format(ControlStrings.GridControllerCachedWithDataPagerAndModels_SortingNotSupportedPrompt, dataPropertyName));
                    }
                }

                return orderByColumns.ToArray();
            }
        }

        /// <summary>
        /// Initialize virtual grid with specified settings
        /// </summary>
        /// <param name="dataPager">DataPager for grid to access data from</param>
        /// <param name="tableName">Name of table in UltraDataSource that will contain grid data.
        /// By default, this param is used as Key for UltraDataTable added to UltraDataSource.
        /// This can be overriden when creating table in UltraDataSource. </param>        
        /// <param name="modelType">Type of model this grid is expected to show</param>
        public void Initialize(IDataPager dataPager, string tableName, Type modelType)
        {
            if (!dataPager.IsInitialized)
                throw new ArgumentException("The DataPager argument must be Initialized before passing to the VirtualGrid", "dataPager");
            if (modelType.GetInterface("IModel") == null)
                throw new ArgumentException("The Type argument must be a type of IModel", "modelType");
            // _modelType is assigned before the data source is built, because
            // PopulateDataSourceColumns and GetModel read it.
            IDataPager = dataPager;
            _modelType = modelType;
            InitializeUltraDataSource(tableName);
        }

        protected override void InitializeUltraDataSource(string tableName)
        {
            // The caches are emptied so a new table or model type keeps no property maps or
            // instances from the previous one.
            _modelPropertyInfoHash.Clear();
            _modelInstances.Clear();
            base.InitializeUltraDataSource(tableName);
        }

        /// <summary>
        /// Gets called when the UltraDataSource needs to add columns to the UltraDataTable
        /// </summary>
        protected override void PopulateDataSourceColumns()
        {
            AddModelBand(_ultraDataSource.Band, _modelType);

        }

        /// <summary>
        /// Called when UltraDataSource needs the data
        /// </summary>
        /// <param name="sender">UltraDataSource that fired the event.</param>
        /// <param name="e">Details for the Requested data</param>
        protected override void OnCellDataRequested(object sender, CellDataRequestedEventArgs e)
        {
            var obj = GetModel(e.Row);
            if (obj != null)
            {
                // Property lookup goes by band key, then column key. The column key equals the
                // property name, because AddModelBand adds each column under that name.
                var properties = (Hashtable)_modelPropertyInfoHash[e.Row.Band.Key];
                var propertyInfo = (PropertyInfo)properties[e.Column.Key];

                e.Data = propertyInfo.GetValue(obj, null);
            }
        }

        /// <summary>
        /// Adds one column per plain property and one child band per IModelList property, recursing
        /// into the list's element type. Property infos are stored per band key, so a band key met
        /// twice with the same property name makes Hashtable.Add throw.
        /// </summary>
        private void AddModelBand(UltraDataBand ultraDataBand, Type modelType)
        {
            var propertyInfos = modelType.GetProperties();
            var properties = (Hashtable)_modelPropertyInfoHash[ultraDataBand.Key];
            if (properties == null)
            {
                properties = new Hashtable();
                _modelPropertyInfoHash.Add(ultraDataBand.Key, properties);
            }
            foreach (var propertyInfo in propertyInfos)
            {
                if (propertyInfo.PropertyType.GetInterface("IModelList") == null)
                {
                    ultraDataBand.Columns.Add(propertyInfo.Name, propertyInfo.PropertyType);
                }
                else
                {
                    var childBand = ultraDataBand.ChildBands.Add(propertyInfo.Name);
                    // The element type is read from a list on a cached parent instance, so the
                    // model's constructor must create its list properties.
                    var modelIstance = GetModelInstance(modelType);
                    var modelList = (IModelList)propertyInfo.GetValue(modelIstance, null);
                    AddModelBand(childBand, modelList.ListType);
                }
                // List properties are recorded as well, so GetModel can fetch a child list by the
                // child band key.
                properties.Add(propertyInfo.Name, propertyInfo);
            }
        }

        /// <summary>
        /// Keeps one instance per type. GetModel(int) rebinds that same instance to each requested
        /// row, so a returned model only reflects its row until the next call.
        /// </summary>
        private IModel GetModelInstance(Type type)
        {
            IModel model;
            if (!_modelInstances.TryGetValue(type, out model))
            {
                var instance = Activator.CreateInstance(type);

                if (!(instance is IModel))
                {
                    throw new InvalidOperationException("The supplied type is not an IModel.");
                }

                model = instance as IModel;
                _modelInstances[type] = model;
            }

            return model;
        }

        /// <summary>
        /// Given a UltraDataRow returns the IModel bound to this row.
        /// </summary>
        /// <param name="ultraDataRow">UltraDataRow for which we need the IModel</param>
        /// <returns>IModel if a model column exists in the row, Null otherwise</returns>
        public virtual IModel GetModel(UltraDataRow ultraDataRow)
        {
            // Walks up to the root row, then replays the path downward. For example, row 2 of
            // child band "Lines" under root row 5 gives model 5, then that model's Lines list item
            // 2.
            var parents = new Stack<ParentChildIndex>();

            UltraDataRow cur;
            for (cur = ultraDataRow; cur != null && cur.ParentRow != null; cur = cur.ParentRow)
            {
                parents.Push(new ParentChildIndex(cur.ParentRow.Band.Key, cur.Band.Key, cur.Index));
            }

            var model = cur == null ? null : GetModel(cur.Index);

            if (parents.Count > 0 && model != null)
            {
                while (parents.Count > 0)
                {
                    var pi = parents.Pop();
                    var list = (IModelList)((PropertyInfo)((Hashtable)_modelPropertyInfoHash[pi.ParentKey])[pi.ChildKey]).GetValue(model, null);
                    // A child index past the end of the list yields null.
                    if (list.Count > pi.RowIndex)
                        model = (IModel)list[pi.RowIndex];
                    else
                        model = null;
                }
            }

            return model;
        }

        /// <summary>
        /// Given a index of the row returns the IModel bound to this row.
        /// </summary>
        /// <param name="index">Index of the data row (from UltraDataRow)</param>
        /// <returns>IModel if a model column exists for the datarow, Null otherwise</returns>
        protected virtual IModel GetModel(int index)
        {
            IModel model = null;
            if (_modelType == null)
                return null;
            // Rows past TotalRecords, or a negative index, give null.
            if (index >= 0 && index < _dataPager.TotalRecords)
            {
                // Grid rows start at 0 and the pager is addressed from 1, so row 0 asks for record
                // 1.
                var dataRecord = _dataPager.GetRecord(index+1);
                var dataRow = dataRecord as DataRow;
                if (dataRow != null)
                {
                    model = GetModelInstance(_modelType);
                    model.DataSourceRow = dataRow;
                }
                else
                    model = dataRecord as IModel;
            }
            return model;
        }
    }
}
