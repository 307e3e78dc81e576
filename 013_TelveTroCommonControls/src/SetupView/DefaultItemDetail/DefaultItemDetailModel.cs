using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SetupView.SearchResultsControl;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using Microsoft.Practices.CompositeUI;

namespace TelveTro.Common.Controls.SetupView.DefaultItemDetail
{
	/// <summary>
	/// Model that contains the DefaultItemDetailView state.
	/// </summary>
	public class DefaultItemDetailModel : Models.Model, IDefaultItemDetailModel
	{
		#region Public Static Methods

	    /// <summary>
	    /// Executes schema filling for the IResolveAProvider in state, using the ColumnDescriptors.
	    /// </summary>
	    /// <param name="ds">Dataset passed in for filling.</param>
	    /// <param name="workItem">Work item for the view.</param>
	    public static void FillSchema(DataSet ds, SetupViewWorkItemBase workItem)
        {
            //get instance IEntity, which is the provider of the builder instance
            IEntity provider = workItem.State["topic://SetupViews/entityInstance"] as IEntity;

            //make sure we use the full entity so that the detail control has a valid entity object to reference for linking to the database
            IEnumerable<GridColumnDescriptor> columnDescriptors;
            // A single-record view uses the primary key plus the "_id" and "desc" columns instead
            // of the search grid's columns.
            if (workItem.IsSingleRecordView)
            {
                columnDescriptors = GetAlternateColumnDescriptors(workItem);
            }
            else
            {
                columnDescriptors = workItem.SearchResultsColumns;
            }

            // If there is no entity in state or no descriptors, the data set is left unchanged.
            if (provider != null && columnDescriptors != null && columnDescriptors.Count() > 0)
            {
                //fill the schema for the dataset passed in, using the array of GridColumnDescriptors that have been passed in
                provider.FillSchema(ds, Array.ConvertAll(columnDescriptors.ToArray(), virtualGrid => virtualGrid.DataColumnDescriptor));
            }
        }
	    #endregion // Public Static Methods

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultItemDetailModel"/> class.
        /// </summary>
        /// <param name="workItem">WorkItem for passing on services.</param>
        public DefaultItemDetailModel([ServiceDependency] WorkItem workItem)
		{
            //set registered WorkItem
            this._workItem = workItem;
		}
		#endregion // Constructors

        #region IDefaultItemDetailModel Members

        /// <summary>
        /// ColumnDescriptors object for bound control
        /// </summary>
        public List<GridColumnDescriptor> ColumnDescriptors
        {
            // The first time this runs with the search model present, its descriptors are copied
            // into a new list and cached. Later changes to the search model are not seen.
            get
            {
                //check for valid collection
                if (this._descriptors == null || this._descriptors.Count == 0)
                {
                    //check for opportunity
                    if (this._workItem != null)
                    {
                        //create reference to SearchResultsControl from state
                        var searchResults = this._workItem.State["topic://SearchResultsControl/searchresultsmodel"] as SearchResultsModel;
                        //check for valid search results model and descriptors on the model
                        if (searchResults != null && searchResults.ColumnDescriptors != null)
                        {
                            //get searchresultsmodel's collection
                            this._descriptors = new List<GridColumnDescriptor>(searchResults.ColumnDescriptors);
                        }
                    }
                }

                //return collection
                return this._descriptors;
            }
        }

        /// <summary>
        /// Gets the alternate ColumnDescriptors.
        /// </summary>
        /// <value>The alternate ColumnDescriptors.</value>
        public List<GridColumnDescriptor> AlternateColumnDescriptors
        {
            get
            {
                // This builds a new list on every access, so edits to the returned list are not
                // kept.
                return GetAlternateColumnDescriptors(_workItem);
            }
        }

        /// <summary>
        /// Gets the alternate column descriptors.
        /// </summary>
        /// <param name="workItem">The work item.</param>
        /// <returns></returns>
        public static List<GridColumnDescriptor> GetAlternateColumnDescriptors(WorkItem workItem)
	    {
            var returnItem = new List<GridColumnDescriptor>();
	        // A null work item, or state without a CommonEntityBase, yields an empty list, never
	        // null.
	        if(workItem != null)
	        {
                CommonEntityBase entityInstance = workItem.State["topic://SetupViews/entityInstance"] as CommonEntityBase;
	            if (entityInstance != null)
	            {
                    // The primary key always comes first and is labelled with its raw column name.
                    var primaryKeyColumnDescriptor = new GridColumnDescriptor(entityInstance.ColumnDescriptors[entityInstance.PrimaryKeyName]) { Label = entityInstance.PrimaryKeyName };
                    returnItem.Add(primaryKeyColumnDescriptor);
                    foreach (var columnDescriptor in entityInstance.ColumnDescriptors)
                    {
                        // The match ignores case. "Customer_ID" and "Description" match, but
                        // "name" does not. A key named like "item_id" also matches, so it appears
                        // twice in the list.
                        if (columnDescriptor.ColumnName.EndsWith("_id", System.StringComparison.OrdinalIgnoreCase) || columnDescriptor.ColumnName.StartsWith("desc", System.StringComparison.OrdinalIgnoreCase))
                        {
                            GridColumnDescriptor returnDescriptor = new GridColumnDescriptor(columnDescriptor) { Label = columnDescriptor.ColumnName };
                            returnItem.Add(returnDescriptor);
                        }

                    }
	            }
	        }
            return returnItem;
	    }

        #endregion

        #region Private Properties

        private readonly WorkItem _workItem;

        /// <summary>
        /// This starts as an empty list, so ColumnDescriptors returns an empty list rather than
        /// null.
        /// </summary>
        private List<GridColumnDescriptor> _descriptors = new List<GridColumnDescriptor>();
		#endregion
    }
}
