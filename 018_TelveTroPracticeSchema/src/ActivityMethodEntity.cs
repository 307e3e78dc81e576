using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    ///   The Activity_Method entity.
    /// </summary>
    [CLSCompliant(false)]
    public class ActivityMethodEntity : EntityBase
    {
        /// <summary>
        ///   Gets the ActivityMethod instance, a singleton, that allows API level access to the Activity_Method table.
        /// </summary>
        public static ActivityMethodEntity Instance
        {
            // Returns the instance created by the static field initializer, so every caller shares
            // one object.
            get { return _instance; }
        }

        /// <summary>
        ///   Prevents direct instantiation of a ActivityMethodEntity.
        /// </summary>
        private ActivityMethodEntity()
        {
        }

        #region Table and column constants

        /// <summary>
        ///   The Activity_Method table name.
        /// </summary>
        public const string _TableName = "Activity_Method";

        /// <summary>
        ///   The activity_method_KEY column descriptor. The activity method key.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityMethodKey = new DataColumnDescriptor ( "activity_method_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AutoNumber | DataColumnDescriptorOptions.ReadOnly );
        
        /// <summary>
        ///   The description column descriptor. The description.
        /// </summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor ( "description", SqlDbType.NVarChar, 250, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.AutoNumber | DataColumnDescriptorOptions.ReadOnly );
        

        #endregion

        /// <summary>
        /// The singleton instance. Not null.
        /// </summary>
        private static readonly ActivityMethodEntity _instance = new ActivityMethodEntity ( );

        /// <summary>
        /// Built once on the first read of ColumnDescriptors and then reused for the life of the
        /// process.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Gets the name of the database table for this entity type.
        /// </summary>
        /// <returns> The name of the database table used to persist instances of this entity type.</returns>
        public override string TableName
        {
            get { return _TableName; }
        }
        /// <summary>
        /// Gets the name of this entity's primary key.
        /// </summary>
        /// <returns> This entity's primary key name.</returns>
        public override string PrimaryKeyName
        {
            // Relies on DataColumnDescriptor converting to its column name, here
            // "activity_method_KEY".
            get { return ActivityMethodKey; }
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
            // The description text serves as the display identifier because the table has no id
            // column.
            get { return Description; }
        }

        /// <summary>
        /// Returns an empty list unless an entity type overrides it.
        /// </summary>
        /// <returns> The list of related data tables, potentially empty.</returns>
        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                // Sheet_Entry refers to this key through the prefixed column
                // "activity__activity_method_KEY", and Activity uses the plain key name.
                return new RelatedTableEntryCollection ( 
                    new[] {
                              new RelatedTableEntry ( "Activity", "activity_method_KEY", _TableName, ActivityMethodKey ),
                              new RelatedTableEntry ( "Sheet_Entry", "activity__activity_method_KEY", _TableName, ActivityMethodKey )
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
                if ( _columnDescriptors == null )
                {
                    _columnDescriptors = new DataColumnDescriptorCollection
                    (
                        new[]
                        {
                            ActivityMethodKey,
                            Description,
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
            // Set to false because this is a read-only lookup, so rows changed in memory are never
            // saved.
            get { return false; }
        }

        /// <summary>
        /// Returns whether the primary key column is auto number. Defaults to NULL which uses
        /// the metadata analysis of the schema to determine whether the table is auto number.
        /// </summary>
        /// <returns>Whether the primary key column is auto number.</returns>
        public override bool? PrimaryKeyAutoNumberOverride
        {
            // Forces the key to be treated as not auto number, whatever the schema metadata or the
            // descriptor's AutoNumber flag say.
            get { return false; }
        }

    }
}
