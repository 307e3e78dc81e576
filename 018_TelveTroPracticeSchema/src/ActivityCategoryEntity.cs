using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    ///   The Activity_Category entity.
    /// </summary>
    [CLSCompliant(false)]
    public class ActivityCategoryEntity : EntityBase
    {
        /// <summary>
        ///   Gets the ActivityCategory instance, a singleton, that allows API level access to the Activity_Category table.
        /// </summary>
        public static ActivityCategoryEntity Instance
        {
            // Returns the instance created by the static field initializer, so every caller shares
            // one object and this getter never returns null.
            get { return _instance; }
        }

        /// <summary>
        ///   Prevents direct instantiation of a ActivityCategoryEntity.
        /// </summary>
        private ActivityCategoryEntity()
        {
        }

        #region Table and column constants

        /// <summary>
        ///   The Activity_Category table name.
        /// </summary>
        public const string _TableName = "Activity_Category";

        /// <summary>
        ///   The activity_category_KEY column descriptor. The activity category key.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityCategoryKey = new DataColumnDescriptor ( "activity_category_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None );
        
        /// <summary>
        ///   The update__staff_KEY column descriptor. The update staff key.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor ( "update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowNull );
        
        /// <summary>
        ///   The update_date_utc column descriptor. The update date utc.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor ( "update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowNull );
        
        /// <summary>
        ///   The activity_category_id column descriptor. The activity category id.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityCategoryId = new DataColumnDescriptor ( "activity_category_id", SqlDbType.NVarChar, 11, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None );
        
        /// <summary>
        ///   The description column descriptor. The description.
        /// </summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor ( "description", SqlDbType.NVarChar, 250, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None );
        
        /// <summary>
        ///   The activity_category_id_sortable column descriptor. The activity category id sortable.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityCategoryIdSortable = new DataColumnDescriptor ( "activity_category_id_sortable", SqlDbType.VarChar, 48, 0, String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.None );
        
        /// <summary>
        ///   The long_description column descriptor. The clob description.
        /// </summary>
        public static readonly DataColumnDescriptor LongDescription = new DataColumnDescriptor ( "long_description", SqlDbType.NVarChar, 1073741823, 0, String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.None );
        

        #endregion

        /// <summary>
        /// The singleton instance. Not null.
        /// </summary>
        private static readonly ActivityCategoryEntity _instance = new ActivityCategoryEntity ( );

        /// <summary>
        /// Filled on the first read of ColumnDescriptors and reused afterwards. Nothing guards the
        /// fill, so two threads reading at once may each build a collection, and the last one
        /// stored wins.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Gets the name of the database table for this entity type.
        /// </summary>
        /// <returns> The name of the database table used to persist instances of this entity type.</returns>
        public override string TableName
        {
            // The table is both the write target and, through ReadSource, the read source, so
            // renaming _TableName changes both.
            get { return _TableName; }
        }
        /// <summary>
        /// Gets the name of this entity's primary key.
        /// </summary>
        /// <returns> This entity's primary key name.</returns>
        public override string PrimaryKeyName
        {
            // Returns the descriptor where a string is expected, which relies on
            // DataColumnDescriptor converting to its column name, here "activity_category_KEY".
            get { return ActivityCategoryKey; }
        }

        /// <summary>
        /// Gets the name of the database object, table or view, from which persistent
        /// instances of this entity type are loaded.
        /// </summary>
        /// <returns> The name of the database object, table or view, from which
        /// persistent instances of this entity type are loaded.</returns>
        public override string ReadSource
        {
            get { return _TableName; }
        }

        /// <summary>
        /// Returns false unless an entity type overrides it.
        /// </summary>
        /// <returns> Whether the entity type exposes an identifier column.</returns>
        public override bool HasIdentifier
        {
            // Set to true so that IdentifierName is used, and here it points at
            // activity_category_id.
            get { return true; }
        }
        
        /// <summary>
        /// Gets the identifier column name used to display business meaningful descriptors of each instance of
        /// this entity type.
        /// </summary>
        /// <returns> The name of the database column that identifies individual instances of
        /// this entity type in a business meaningful way, and which can be used in
        /// things like drop down lists.</returns>
        public override string IdentifierName
        {
            // The identifier is the short activity_category_id column of up to 11 characters, not
            // the longer description.
            get { return ActivityCategoryId; }
        }

        /// <summary>
        /// Returns an empty list unless an entity type overrides it.
        /// </summary>
        /// <returns> The list of related data tables, potentially empty.</returns>
        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                // A new collection is built on every read. Each entry pairs a table and its column
                // that refers to this table's key, so adding another table that refers to this one
                // means adding an entry here.
                return new RelatedTableEntryCollection ( 
                    new[] {
                              new RelatedTableEntry ( "Activity", "activity_category_KEY", _TableName, ActivityCategoryKey )
                          }
                );
            }
        }

        /// <summary>
        /// Returns a collection of entity members, properties and custom methods.
        /// </summary>
        /// <returns> A collection of entity members, properties and custom methods.</returns>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Column order in this array is the order the collection exposes. The key comes
                // first, then the audit columns, then the data columns.
                if ( _columnDescriptors == null )
                {
                    _columnDescriptors = new DataColumnDescriptorCollection
                    (
                        new[]
                        {
                            ActivityCategoryKey,
                            UpdateStaffKey,
                            UpdateDateUtc,
                            ActivityCategoryId,
                            Description,
                            ActivityCategoryIdSortable,
                            LongDescription,
                        }
                    );
                }

                return _columnDescriptors;
            }
        }

        /// <summary>
        /// Returns whether changes to the persistent instances of this entity
        /// type should be saved to the back end store. This is false for view-only entities.
        /// </summary>
        /// <returns> Whether changes should be persisted.</returns>
        public override bool PersistChanges
        {
            // Set to true, so edits to categories are written back, unlike the read-only class and
            // method lookups.
            get { return true; }
        }

    }
}
