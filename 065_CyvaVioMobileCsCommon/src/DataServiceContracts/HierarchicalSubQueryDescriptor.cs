using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;


namespace CyvaVio.MobileCs.Common.DataServiceContracts
{
    /// <summary>
    /// Specifies the projection structure of a sub-query to execute on the database.
    /// </summary>
    [Serializable]
    public class HierarchicalSubQueryDescriptor : HierarchicalQueryDescriptor
    {
        /// <summary>
        /// Creates an empty instance of this class.
        /// </summary>
        public HierarchicalSubQueryDescriptor()
        {
        }

        /// <summary>
        /// Initialises an instance of this class.
        /// <param name="name">Specifies the query name.</param>
        /// <param name="parentKeyColumns">Specifies the name of the columns that make up the join relationship between the parent and child queries.</param>
        /// <param name="subQueryDescriptors">Specifies the child queries.</param>
        /// </summary>
        public HierarchicalSubQueryDescriptor(string name,
        IEnumerable<string> parentKeyColumns,
        IEnumerable<HierarchicalSubQueryDescriptor> subQueryDescriptors)
            : base(name, subQueryDescriptors)
        {
            // The sequence is stored as given, not copied, so a lazy query or a list changed later
            // by the caller is seen through this property.
            ParentKeyColumns = parentKeyColumns;
        }

        /// <summary>
        /// An array of column names of the column in the parent data table to filter on.
        /// </summary>
        public IEnumerable<string> ParentKeyColumns
        {
            // Left settable for serializers that build the object through the empty constructor
            // and fill members afterwards.
            get;
            set;
        }

    }
}
