using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// The Activity List entity.
    /// </summary>
    [CLSCompliant(false)]
    public class ActivityListEntity : EntityBase
    {

        /// <summary>
        /// Gets the Activity List instance, a singleton, that allows API level access to the activity list.
        /// </summary>
        /// <returns> The singleton instance of this type, which is used to access 
        /// the entity APIs.</returns>
        public static ActivityListEntity Instance
        {
            // Returns the instance from the static initializer. This entity runs no relation
            // checks.
            get { return instance; }
        }

        /// <summary>
        /// Prevents direct instantiation of a ActivityListEntity.
        /// </summary>
        private ActivityListEntity()
        {
        }

        #region Table and column constants

        /// <summary>
        /// The activity_list table name.
        /// </summary>
        public const string _TableName = "Activity_List";

        /// <summary>
        /// The activity_KEY column name. This contains the activity key.
        /// </summary>
        public const string ActivityKey = "activity_KEY";

        /// <summary>
        /// The activity_id column name. This contains the activity identifier.
        /// </summary>
        public const string ActivityId = "activity_id";

        /// <summary>
        /// The description column name. This contains the description.
        /// </summary>
        public const string Description = "description";

        /// <summary>
        /// The activity_category_KEY column name. This contains the activity category key.
        /// </summary>
        public const string ActivityCategoryKey = "activity_category_KEY";

        /// <summary>
        /// The activity_class_KEY column name. This contains the activity class key.
        /// </summary>
        public const string ActivityClassKey = "activity_class_KEY";

        /// <summary>
        /// The activity_status_KEY column name. This contains the activity status key.
        /// </summary>
        public const string ActivityStatusKey = "activity_status_KEY";

        /// <summary>
        /// The billing_rate_type_KEY column name. This contains the billing rate type key.
        /// </summary>
        public const string BillingRateTypeKey = "billing_rate_type_KEY";

        /// <summary>
        /// The rate_type_KEY column name. This contains the rate type key.
        /// </summary>
        public const string RateTypeKey = "rate_type_KEY";

        /// <summary>
        /// The activity_method_KEY column name. This contains the activity method key.
        /// </summary>
        public const string ActivityMethodKey = "activity_method_KEY";

        /// <summary>
        /// The activity_surcharge_method_KEY column name. This contains the activity surcharge method key.
        /// </summary>
        public const string ActivitySurchargeMethodKey = "activity_surcharge_method_KEY";

        /// <summary>
        /// The activity_KEY column descriptor. This contains the activity key.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityKeyColumnDescriptor = new DataColumnDescriptor ( ActivityEntity.ActivityKey, SqlDbType.Int, 10, 0, DBNull.Value, false, true );

        /// <summary>
        /// The activity_id column descriptor. This contains the activity identifier.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityIdColumnDescriptor = new DataColumnDescriptor ( ActivityEntity.ActivityId, SqlDbType.NVarChar, 11, 0 , "", false, true );

        /// <summary>
        /// The description column descriptor. This contains the description.
        /// </summary>
        public static readonly DataColumnDescriptor DescriptionColumnDescriptor = new DataColumnDescriptor ( ActivityEntity.Description, SqlDbType.NVarChar, 30, 0 , "", false, true );

        /// <summary>
        /// The activity_category_KEY column descriptor. This contains the activity category key.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityCategoryKeyColumnDescriptor = new DataColumnDescriptor ( ActivityEntity.ActivityCategoryKey, SqlDbType.Int, 10, 0, DBNull.Value, true, true );

        /// <summary>
        /// The activity_class_KEY column descriptor. This contains the activity class key.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityClassKeyColumnDescriptor = new DataColumnDescriptor ( ActivityEntity.ActivityClassKey, SqlDbType.Int, 10, 0, 1, false, true );

        /// <summary>
        /// The activity_status_KEY column descriptor. This contains the activity status key.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityStatusKeyColumnDescriptor = new DataColumnDescriptor ( ActivityEntity.ActivityStatusKey, SqlDbType.Int, 10, 0, 1, false, true );

        /// <summary>
        /// The billing_rate_type_KEY column descriptor. This contains the billing rate type key.
        /// </summary>
        public static readonly DataColumnDescriptor BillingRateTypeKeyColumnDescriptor = new DataColumnDescriptor ( ActivityEntity.BillingRateTypeKey, SqlDbType.Int, 10, 0, DBNull.Value, true, true );

        /// <summary>
        /// The rate_type_KEY column descriptor. This contains the rate type key.
        /// </summary>
        public static readonly DataColumnDescriptor RateTypeKeyColumnDescriptor = new DataColumnDescriptor ( ActivityEntity.RateTypeKey, SqlDbType.Int, 10, 0, 1, false, true );

        /// <summary>
        /// The activity_method_KEY column descriptor. This contains the activity method key.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityMethodKeyColumnDescriptor = new DataColumnDescriptor ( ActivityEntity.ActivityMethodKey, SqlDbType.Int, 10, 0, 1, false, true );

        /// <summary>
        /// The activity_surcharge_method_KEY column descriptor. This contains the activity surcharge method key.
        /// </summary>
        public static readonly DataColumnDescriptor ActivitySurchargeMethodKeyColumnDescriptor = new DataColumnDescriptor ( ActivityEntity.ActivitySurchargeMethodKey, SqlDbType.Int, 10, 0, 1, false, true );
        #endregion

        /// <summary>
        /// The singleton instance. Not null.
        /// </summary>
        private static readonly ActivityListEntity instance = new ActivityListEntity ( );

        /// <summary>
        /// Built once on the first read and then reused. These descriptors use a different
        /// constructor overload from the other entities.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Gets the name of the database table for this entity type.
        /// </summary>
        /// <returns> The name of the database table used to persist instances of this entity type.</returns>
        public override string TableName
        {
            // Does not override ReadSource, HasIdentifier or RelatedTables, so it keeps
            // EntityBase's behaviour for those.
            get { return _TableName; }
        }
        /// <summary>
        /// Gets the name of this entity's primary key.
        /// </summary>
        /// <returns> This entity's primary key name.</returns>
        public override string PrimaryKeyName
        {
            // Returns the plain string constant "activity_KEY", because in this class the key is a
            // string, not a descriptor.
            get { return ActivityKey; }
        }

        /// <summary>
        /// Returns a collection of entity members, properties and custom methods.
        /// </summary>
        /// <returns> A collection of entity members, properties and custom methods.</returns>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // The descriptors borrow their names from ActivityEntity, so a column renamed
                // there is renamed here as well. The description length here is 30, where
                // ActivityEntity declares 250.
                if ( _columnDescriptors == null )
                {
                    _columnDescriptors = new DataColumnDescriptorCollection
                    (
                        new[]
                        {
                            ActivityKeyColumnDescriptor,
                            ActivityIdColumnDescriptor,
                            DescriptionColumnDescriptor,
                            ActivityCategoryKeyColumnDescriptor,
                            ActivityClassKeyColumnDescriptor,
                            ActivityStatusKeyColumnDescriptor,
                            BillingRateTypeKeyColumnDescriptor,
                            RateTypeKeyColumnDescriptor,
                            ActivityMethodKeyColumnDescriptor,
                            ActivitySurchargeMethodKeyColumnDescriptor,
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
            // Set to false because this list is for reading only, and saves go through
            // ActivityEntity instead.
            get { return false; }
        }

    }
}
