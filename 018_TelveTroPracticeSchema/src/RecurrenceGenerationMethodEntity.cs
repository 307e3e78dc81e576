using System;
using System.Data;

using JetBrains.Annotations;

using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    /// <summary>  
    /// Strongly typed table class for use with the <see cref="TableTools"/> class.
    /// </summary>
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    [CLSCompliant(false)]
    public class RecurrenceGenerationMethodEntity : EntityBase
    {
        #region Table Name and Entity Instance

        /// <summary>
        /// Table Recurrence_Generation_Method's actual name.
        /// </summary>
        public const string _TableName = "Recurrence_Generation_Method";

        /// <summary>
        /// Static instance of the entity class.
        /// </summary>
        private static readonly RecurrenceGenerationMethodEntity _instance = new RecurrenceGenerationMethodEntity();

        /// <summary>
        /// Gets the static instance of the entity class.
        /// </summary>
        public static RecurrenceGenerationMethodEntity Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Private constructor for RecurrenceGenerationMethodEntity class.
        /// </summary>
        private RecurrenceGenerationMethodEntity()
        {
        }

        #endregion

        #region EntityBase Class Implementation

        /// <summary>
        /// Gets the actual name of the database table that this entity represents.
        /// This property is meant for internal/non-designable use; it simply
        /// returns a private constant value.
        /// </summary>
        public override string TableName
        {
            get { return _TableName; }
        }

        /// <summary>
        /// Gets the name of the primary key for the given table. This property is
        /// meant for internal/non-designable use; it simply delegates to the
        /// PrimaryKey field's ColumnName property. This makes little difference
        /// now but should there ever be a situation where a relation change is
        /// needed, this will keep it designable in all places it's used, globally.
        /// </summary>
        public override string PrimaryKeyName
        {
            get { return RecurrenceGenerationMethodKey; }
        }

        /// <summary>
        /// Gets the view/table/etc. to be used for performing Read operations for
        /// the given table. The value returned becomes the basis for ADO.NET's
        /// DataAdapter.SelectCommandText property. This allows you to use views to do
        /// read operations while still using the raw tables for Add, Delete, etc.
        /// operations.
        /// </summary>
        public override string ReadSource
        {
            // Reads go through the view while the raw table name stays the target for other
            // operations.
            get { return "Recurrence_Generation_Method_View"; }
        }

        /// <summary>
        /// Gets a value indicating whether the entity has a column that identifies each row.
        /// </summary>
        public override bool HasIdentifier
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the name of the column that identifies each given row, after customization.
        /// </summary>
        public override string IdentifierName
        {
            // Rows are named to users by their description text rather than by the numeric key.
            get { return Description; }
        }

        /// <summary>
        /// Gets a collection of information describing tables related to this entity, by table name
        /// and the name of the foreign key column used to relate the tables.  This is important
        /// for tables that will be added to end-user views.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                // The same two child tables appear in both entries because
                // Project_Template_Definition and Schedule_Item_Series each hold a
                // recurrence_generation_method_KEY pointing here; a new collection is built on
                // every read, so callers may not rely on identity.
                return new RelatedTableEntryCollection(
                    new RelatedTableEntry("Project_Template_Definition", "recurrence_generation_method_KEY", _TableName, RecurrenceGenerationMethodKey),
                    new RelatedTableEntry("Schedule_Item_Series", "recurrence_generation_method_KEY", _TableName, RecurrenceGenerationMethodKey)
                    );
            }
        }

        /// <summary>
        /// Gets a collection of object that describe the columns and their data, such as names, data
        /// types, lengths, and default values. This property is used across many properties and
        /// methods to do their job, so once this array exists, this entire class is complete.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Built once on first read and cached in a static field shared by every caller;
                // the order key, sort, description is the column order the collection reports.
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new DataColumnDescriptorCollection
                        (
                            RecurrenceGenerationMethodKey,
                            Sort,
                            Description
                        );
                }
                return _columnDescriptors;
            }
        }

        /// <summary>
        /// Determines if changes should or should not be persisted on Update
        /// Commands.
        /// </summary>
        /// <remarks>
        /// Call <see cref="ModificationProvider.SaveChanges(DataSet,bool)"/> 
        /// to save changes to the database.
        /// </remarks>
        public override bool PersistChanges
        {
            // This lookup list is read-only to the save path: edits made to its rows in a DataSet
            // are not written back on update.
            get { return false; }
        }

        /// <summary>
        /// Gets the base behavior of determining the <b>Primary key</b>
        /// column's Auto Number property. This is used for the database
        /// scaffolder.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride
        {
            // The key is not auto-numbered, so every row must carry an explicit
            // recurrence_generation_method_KEY; the descriptor's DBNull default means a new row
            // without one has no key.
            get { return false; }
        }

        #endregion

        #region Column Descriptions

        /// <summary>Column named recurrence_generation_method_KEY.</summary>
        /// <remarks>Deemed Integer using a size of 10.</remarks>
        /// <seealso cref="DataColumnDescriptorOptions.ListColumn"/>
        public static readonly DataColumnDescriptor RecurrenceGenerationMethodKey = new DataColumnDescriptor("recurrence_generation_method_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ListColumn);

        /// <summary>Column named sort.</summary>
        /// <remarks>Deemed Integer using a size of 10.</remarks>
        /// <seealso cref="DataColumnDescriptorOptions.ListColumn"/>
        public static readonly DataColumnDescriptor Sort = new DataColumnDescriptor("sort", SqlDbType.Int, 10, 0, null, 10000, DataColumnDescriptorOptions.ListColumn);

        /// <summary>Column named description.</summary>
        /// <remarks>Deemed UnicodeVarChar using a size of 250.</remarks>
        /// <seealso cref="DataColumnDescriptorOptions.ListColumn"/>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.ListColumn);
        #endregion

        #region Entity Specific Methods and Members
        /// <summary>
        /// Null until the first ColumnDescriptors read; the lazy fill is not locked, so two threads
        /// may each build a collection, and the last assignment wins.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;
        #endregion
    }
}
