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
    public class RecurrenceMethodEntity : EntityBase
    {
        #region Table Name and Entity Instance

        /// <summary>
        /// Table Recurrence_Method's actual name.
        /// </summary>
        public const string _TableName = "Recurrence_Method";

        /// <summary>
        /// Static instance of the entity class.
        /// </summary>
        private static readonly RecurrenceMethodEntity _instance = new RecurrenceMethodEntity();

        /// <summary>
        /// Gets the static instance of the entity class.
        /// </summary>
        public static RecurrenceMethodEntity Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Private constructor for RecurrenceMethodEntity class.
        /// </summary>
        private RecurrenceMethodEntity()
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
            get { return RecurrenceMethodKey; }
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
            // Reads come from the view; the raw table name is kept for other operations.
            get { return "Recurrence_Method_View"; }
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
            // Users see each row by its description, not its number.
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
                // Only Schedule_Item_Series refers to this table, through recurrence_method_KEY; a
                // new collection is returned on every read.
                return new RelatedTableEntryCollection(
                    new RelatedTableEntry("Schedule_Item_Series", "recurrence_method_KEY", _TableName, RecurrenceMethodKey)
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
                // Filled on first read and kept in a static field; the order key, sort,
                // description is the column order reported to callers.
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new DataColumnDescriptorCollection
                        (
                            RecurrenceMethodKey,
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
            // Recurrence methods are a fixed lookup list here, so changes to its rows are not
            // saved on update.
            get { return false; }
        }

        /// <summary>
        /// Gets the base behavior of determining the <b>Primary key</b>
        /// column's Auto Number property. This is used for the database
        /// scaffolder.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride
        {
            // Keys are not generated by the database; each row needs an explicit
            // recurrence_method_KEY, whose descriptor default is DBNull.
            get { return false; }
        }

        #endregion

        #region Column Descriptions

        /// <summary>Column named recurrence_method_KEY.</summary>
        /// <remarks>Deemed Integer using a size of 10.</remarks>
        /// <seealso cref="DataColumnDescriptorOptions.ListColumn"/>
        public static readonly DataColumnDescriptor RecurrenceMethodKey = new DataColumnDescriptor("recurrence_method_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ListColumn);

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
        /// Null until first use; the unlocked lazy fill can run twice under concurrent first reads,
        /// with the last assignment kept.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;
        #endregion
    }
}
