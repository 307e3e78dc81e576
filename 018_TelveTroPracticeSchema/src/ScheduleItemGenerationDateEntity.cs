using System;
using System.Data;
using System.ComponentModel;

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
    public class ScheduleItemGenerationDateEntity : EntityBase
    {
        #region Table Name and Entity Instance

        /// <summary>
        /// Table Schedule_Item_Generation_Date's actual name.
        /// </summary>
        public const string _TableName = "Schedule_Item_Generation_Date";

        /// <summary>
        /// Relation name for table relation FK_Schedule_Item_Generation_Date__Schedule_Item_Series.
        /// </summary>
        public const string RelationToScheduleItemSeries = "FK_Schedule_Item_Generation_Date__Schedule_Item_Series";

        /// <summary>
        /// Static instance of the entity class.
        /// </summary>
        private static readonly ScheduleItemGenerationDateEntity _instance = new ScheduleItemGenerationDateEntity();

        /// <summary>
        /// Gets the static instance of the entity class.
        /// </summary>
        public static ScheduleItemGenerationDateEntity Instance
        {
            get
            {
                // Checked only on the first Instance read: the constant relation name must equal
                // the name BuildRelationName derives from the two tables and key columns, so a
                // renamed table or column fails fast here instead of at relation lookup.
                if (!_performedSanityCheck)
                {
                    // Set before the comparison, so if it throws, later reads skip the check and
                    // return the instance without rethrowing.
                    _performedSanityCheck = true;
                    if (string.CompareOrdinal
                        (RelationToScheduleItemSeries, DataSetTools.BuildRelationName
                                                        (_TableName, ScheduleItemSeriesKey,
                                                        ScheduleItemSeriesEntity._TableName,
                                                        ScheduleItemSeriesEntity.ScheduleItemSeriesKey)) != 0)
                    {
                        // The message is the constant's name, pointing at the relation that no
                        // longer matches.
                        throw new InvalidOperationException("RelationToScheduleItemSeries");
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Private constructor for ScheduleItemGenerationDateEntity class.
        /// </summary>
        private ScheduleItemGenerationDateEntity()
        {
        }

        /// <summary>Add relations to the <see cref="DataSet"/>.</summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void AddRelations(DataSet ds)
        {
            // Parent is Schedule_Item_Series and child is this table, both joined on
            // schedule_item_series_KEY; the parent table must already be in the DataSet.
            DataSetTools.AddRelation(ds, ScheduleItemSeriesEntity._TableName, ScheduleItemSeriesEntity.ScheduleItemSeriesKey, _TableName, ScheduleItemSeriesKey);
        }

        /// <summary>
        /// Static, so the relation-name check runs once per process, not per caller.
        /// </summary>
        private static bool _performedSanityCheck;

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
            // The series key doubles as this table's primary key, so each series has at most one
            // next-generation row.
            get { return ScheduleItemSeriesKey; }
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
            // No view exists for this table; reads go straight to the raw table.
            get { return _TableName; }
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
                if (_columnDescriptors == null)
                {
                    // Cached after the first read; only the series key and next_generation_date
                    // are described.
                    _columnDescriptors = new DataColumnDescriptorCollection
                        (
                            ScheduleItemSeriesKey,
                            NextGenerationDate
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
            // Unlike the two lookup lists, changes to these rows are written back on update.
            get { return true; }
        }

        /// <summary>
        /// Gets the base behavior of determining the <b>Primary key</b>
        /// column's Auto Number property. This is used for the database
        /// scaffolder.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride
        {
            // The key is never auto-numbered because it must equal an existing series key.
            get { return false; }
        }

        #endregion

        #region Column Descriptions

        /// <summary>Column named schedule_item_series_KEY.</summary>
        /// <remarks>Deemed Integer using a size of 10.</remarks>
        /// <seealso cref="DataColumnDescriptorOptions.None"/>
        public static readonly DataColumnDescriptor ScheduleItemSeriesKey = new DataColumnDescriptor("schedule_item_series_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);

        /// <summary>Column named next_generation_date.</summary>
        /// <remarks>Deemed DateTime using a size of 23 and a scale of 3.</remarks>
        /// <seealso cref="DataColumnDescriptorOptions.None"/>
        public static readonly DataColumnDescriptor NextGenerationDate = new DataColumnDescriptor("next_generation_date", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.None);
        #endregion

        #region Entity Specific Methods and Members
        private static DataColumnDescriptorCollection _columnDescriptors;
        #endregion
    }
}
