using System.Collections.Generic;
using TelveTro.Common.Constants;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Model.Controls;

namespace TelveTro.Common.Controls.SmartControls.Combo
{
    /// <summary>
    /// Context file for On-The-Fly
    /// </summary>
    public class OnTheFlyContext : IOnTheFlyContext
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public OnTheFlyContext()
        {
            // ExtraData is created here, and the other constructor chains to this one, so the
            // dictionary is never null and callers can add entries without checking.
            ExtraData = new Dictionary<string, object>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="dropDownList"></param>
        /// <param name="keyValue"></param>
        /// <param name="newItem"></param>
        /// <param name="onTheFlyOperation"></param>
        /// <param name="entity"></param>
        public OnTheFlyContext(string tableName, CommonDropDownList dropDownList, object keyValue, string newItem, OnTheFlyOperations onTheFlyOperation, IEntity entity)
            : this()
        {
            // This constructor never sets SearchUltraTextEditor. Callers that need it must assign
            // it after construction.
            TableName = tableName;
            DropDownList = dropDownList;
            KeyValue = keyValue;
            NewItem = newItem;
            OnTheFlyOperation = onTheFlyOperation;
            Entity = entity;
        }

        /// <summary>
        /// Gets or sets the name of the table.
        /// </summary>
        /// <value>The name of the table.</value>
        public string TableName { get; set; }
        /// <summary>
        /// Gets or sets the drop down list.
        /// </summary>
        /// <value>The drop down list.</value>
        public CommonDropDownList DropDownList { get; set; } 

        /// <summary>
        /// Gets or sets the search ultra text editor.
        /// </summary>
        /// <value>The search ultra text editor.</value>
        public SearchUltraTextEditor SearchUltraTextEditor { get; set; }

        /// <summary>
        /// Gets or sets the key value.
        /// </summary>
        /// <value>The key value.</value>
        public object KeyValue { get; set; }
        /// <summary>
        /// Gets or sets the new item.
        /// </summary>
        /// <value>The new item.</value>
        public string NewItem { get; set; }

        /// <summary>
        /// Gets or sets the on the fly operation.
        /// </summary>
        /// <value>The on the fly operation.</value>
        public OnTheFlyOperations OnTheFlyOperation { get; set; }

        /// <summary>
        /// Gets or sets the entity.
        /// </summary>
        /// <value>The entity.</value>
        public IEntity Entity { get; set; }

        /// <summary>
        /// Gets the extra data.
        /// </summary>
        /// <value>The extra data.</value>
        public Dictionary<string, object> ExtraData { get; private set; }

        /// <summary>
        /// Gets the name of the id column.
        /// </summary>
        /// <value>The name of the id column.</value>
        public string IdColumnName
        {
            get
            {
                // Returns null both when there is no entity and when the entity has no identifier.
                // Callers cannot tell the two cases apart, so they must check for null before
                // using the column name.
                if( Entity != null && Entity.HasIdentifier )
                {
                    return Entity.IdentifierName;
                }

                return null;
            }
        }
    }
}
