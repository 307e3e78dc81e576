using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// The Activity entity.
    /// </summary>
    [CLSCompliant(false)]
    public class ActivityEntity : EntityBase
    {
        #region Sanity Check

        /// <summary>
        /// Ensures that relations names defined here match the actual database names. Because these names
        /// are based in part on table and column names, there is a risk that the database schema and these
        /// definitions may become out of sync with one and another, so this check is performed once at runtime.
        /// This should be done for all tables involved in relationships.
        /// </summary>
        private static bool _performedSanityCheck;

        #endregion

        /// <summary>
        /// Gets the Activity instance, a singleton, that allows API level access to the activity table.
        /// </summary>
        /// <returns> The singleton instance of this type, which is used to access 
        /// the entity APIs.</returns>
        public static ActivityEntity Instance
        {
            // The first read validates all eight relation-name constants and then returns the
            // shared instance.
            get
            {
                #region Runtime Database and Model Sanity Check

                // This check needs to only be done one time, but must be done before
                // an instance of this entity is created.
                if ( !_performedSanityCheck )
                {
                    // The flag is set before the checks run, so if a check throws, later reads
                    // skip validation and return the instance anyway. The flag is not
                    // synchronized, so concurrent first reads may each run the checks.
                    _performedSanityCheck = true;

                    // Ensure the definition is correct and consistent
                    if ( string.Compare ( RelationToActivityCategory, DataSetTools.BuildRelationName ( _TableName, ActivityEntity.ActivityCategoryKey, ActivityCategoryEntity._TableName, ActivityCategoryEntity.ActivityCategoryKey ), StringComparison.Ordinal ) != 0 )
                    {
                        // The message carries only the constant's name. Compare that constant with
                        // the name DataSetTools.BuildRelationName produces for the same table and
                        // column pair.
                        throw new InvalidOperationException ( "RelationToActivityCategory" );
                    }

                    // Ensure the definition is correct and consistent
                    if ( string.Compare ( RelationToActivityClass, DataSetTools.BuildRelationName ( _TableName, ActivityEntity.ActivityClassKey, ActivityClassEntity._TableName, ActivityClassEntity.ActivityClassKey ), StringComparison.Ordinal ) != 0 )
                    {
                        throw new InvalidOperationException ( "RelationToActivityClass" );
                    }

                    // Ensure the definition is correct and consistent
                    if ( string.Compare ( RelationToActivityMethod, DataSetTools.BuildRelationName ( _TableName, ActivityEntity.ActivityMethodKey, ActivityMethodEntity._TableName, ActivityMethodEntity.ActivityMethodKey ), StringComparison.Ordinal ) != 0 )
                    {
                        throw new InvalidOperationException ( "RelationToActivityMethod" );
                    }

                    // Ensure the definition is correct and consistent
                    if ( string.Compare ( RelationToActivityStatus, DataSetTools.BuildRelationName ( _TableName, ActivityEntity.ActivityStatusKey, ActivityStatusEntity._TableName, ActivityStatusEntity.ActivityStatusKey ), StringComparison.Ordinal ) != 0 )
                    {
                        throw new InvalidOperationException ( "RelationToActivityStatus" );
                    }

                    // Ensure the definition is correct and consistent
                    if ( string.Compare ( RelationToActivitySurchargeMethod, DataSetTools.BuildRelationName ( _TableName, ActivityEntity.ActivitySurchargeMethodKey, ActivitySurchargeMethodEntity._TableName, ActivitySurchargeMethodEntity.ActivitySurchargeMethodKey ), StringComparison.Ordinal ) != 0 )
                    {
                        throw new InvalidOperationException ( "RelationToActivitySurchargeMethod" );
                    }

                    // Ensure the definition is correct and consistent
                    if ( string.Compare ( RelationToAdministrativeActivityType, DataSetTools.BuildRelationName ( _TableName, ActivityEntity.AdministrativeActivityTypeKey, AdministrativeActivityTypeEntity._TableName, AdministrativeActivityTypeEntity.AdministrativeActivityTypeKey ), StringComparison.Ordinal ) != 0 )
                    {
                        throw new InvalidOperationException ( "RelationToAdministrativeActivityType" );
                    }

                    // Ensure the definition is correct and consistent
                    if ( string.Compare ( RelationToBillingRateType, DataSetTools.BuildRelationName ( _TableName, ActivityEntity.BillingRateTypeKey, BillingRateTypeEntity._TableName, BillingRateTypeEntity.BillingRateTypeKey ), StringComparison.Ordinal ) != 0 )
                    {
                        throw new InvalidOperationException ( "RelationToBillingRateType" );
                    }

                    // Ensure the definition is correct and consistent
                    if ( string.Compare ( RelationToRateType, DataSetTools.BuildRelationName ( _TableName, ActivityEntity.RateTypeKey, RateTypeEntity._TableName, RateTypeEntity.RateTypeKey ), StringComparison.Ordinal ) != 0 )
                    {
                        throw new InvalidOperationException ( "RelationToRateType" );
                    }
                }
        #endregion
                // Reached only after every relation name has matched with an ordinal,
                // case-sensitive comparison, or on a later read once the flag is already set.
                return _instance;
            }
        }

        /// <summary>
        /// Prevents direct instantiation of a ActivityEntity.
        /// </summary>
        private ActivityEntity()
        {
        }

        #region Table, relation, and column constants

        /// <summary>
        /// The activity table name.
        /// </summary>
        public const string _TableName = "Activity";
            /// <summary>
            /// The ActivityCategory relation name.
            /// </summary>
            public const string RelationToActivityCategory = "FK_Activity__Activity_Category";
            /// <summary>
            /// The ActivityClass relation name.
            /// </summary>
            public const string RelationToActivityClass = "FK_Activity__Activity_Class";
            /// <summary>
            /// The ActivityMethod relation name.
            /// </summary>
            public const string RelationToActivityMethod = "FK_Activity__Activity_Method";
            /// <summary>
            /// The ActivityStatus relation name.
            /// </summary>
            public const string RelationToActivityStatus = "FK_Activity__Activity_Status";
            /// <summary>
            /// The ActivitySurchargeMethod relation name.
            /// </summary>
            public const string RelationToActivitySurchargeMethod = "FK_Activity__Activity_Surcharge_Method";
            /// <summary>
            /// The AdministrativeActivityType relation name.
            /// </summary>
            public const string RelationToAdministrativeActivityType = "FK_Activity__Administrative_Activity_Type";
            /// <summary>
            /// The BillingRateType relation name.
            /// </summary>
            public const string RelationToBillingRateType = "FK_Activity__Billing_Rate_Type";
            /// <summary>
            /// The RateType relation name.
            /// </summary>
            public const string RelationToRateType = "FK_Activity__Rate_Type";
        /// <summary>
        /// The activity_KEY column descriptor. This contains the activity key.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityKey = new DataColumnDescriptor ( "activity_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None );
        
        /// <summary>
        /// The update__staff_KEY column descriptor. This contains the update staff key.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor ( "update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowNull );
        
        /// <summary>
        /// The update_date_utc column descriptor. This contains the update date utc in coordinated universal time.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor ( "update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowNull );
        
        /// <summary>
        /// The activity_id column descriptor. This contains the activity identifier.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityId = new DataColumnDescriptor ( "activity_id", SqlDbType.NVarChar, 11, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None );
        
        /// <summary>
        /// The description column descriptor. This contains the description.
        /// </summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor ( "description", SqlDbType.NVarChar, 250, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None );
        
        /// <summary>
        /// The long_description column descriptor. This contains the clob description.
        /// </summary>
        public static readonly DataColumnDescriptor LongDescription = new DataColumnDescriptor ( "long_description", SqlDbType.NVarChar, 1073741823, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None );
        
        /// <summary>
        /// The activity_category_KEY column descriptor. This contains the activity category key.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityCategoryKey = new DataColumnDescriptor ( "activity_category_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowNull );
        
        /// <summary>
        /// The activity_class_KEY column descriptor. This contains the activity class key.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityClassKey = new DataColumnDescriptor ( "activity_class_KEY", SqlDbType.Int, 10, 0, null, 1, DataColumnDescriptorOptions.None );
        
        /// <summary>
        /// The activity_status_KEY column descriptor. This contains the activity status key.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityStatusKey = new DataColumnDescriptor ( "activity_status_KEY", SqlDbType.Int, 10, 0, null, 1, DataColumnDescriptorOptions.None );
        
        /// <summary>
        /// The billing_rate_type_KEY column descriptor. This contains the billing rate type key.
        /// </summary>
        public static readonly DataColumnDescriptor BillingRateTypeKey = new DataColumnDescriptor ( "billing_rate_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowNull );
        
        /// <summary>
        /// The unit_price column descriptor. This contains the unit price.
        /// </summary>
        public static readonly DataColumnDescriptor UnitPrice = new DataColumnDescriptor ( "unit_price", SqlDbType.Decimal, 9, 4, null, 0.0, DataColumnDescriptorOptions.None );
        
        /// <summary>
        /// The unit_cost column descriptor. This contains the unit cost.
        /// </summary>
        public static readonly DataColumnDescriptor UnitCost = new DataColumnDescriptor ( "unit_cost", SqlDbType.Decimal, 9, 4, null, 0.0, DataColumnDescriptorOptions.None );
        
        /// <summary>
        /// The round_extension column descriptor. This contains the round extension.
        /// </summary>
        public static readonly DataColumnDescriptor RoundExtension = new DataColumnDescriptor ( "round_extension", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None );
        
        /// <summary>
        /// The charge_sales_tax column descriptor. This contains the charge sales tax.
        /// </summary>
        public static readonly DataColumnDescriptor ChargeSalesTax = new DataColumnDescriptor ( "charge_sales_tax", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None );
        
        /// <summary>
        /// The charge_service_tax column descriptor. This contains the charge service tax.
        /// </summary>
        public static readonly DataColumnDescriptor ChargeServiceTax = new DataColumnDescriptor ( "charge_service_tax", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None );
        
        /// <summary>
        /// The gl_account column descriptor. This contains the gl account.
        /// </summary>
        public static readonly DataColumnDescriptor GLAccount = new DataColumnDescriptor ( "gl_account", SqlDbType.NVarChar, 60, 0, String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.None );
        
        /// <summary>
        /// The rate_type_KEY column descriptor. This contains the rate type key.
        /// </summary>
        public static readonly DataColumnDescriptor RateTypeKey = new DataColumnDescriptor ( "rate_type_KEY", SqlDbType.Int, 10, 0, null, 1, DataColumnDescriptorOptions.None );
        
        /// <summary>
        /// The activity_method_KEY column descriptor. This contains the activity method key.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityMethodKey = new DataColumnDescriptor ( "activity_method_KEY", SqlDbType.Int, 10, 0, null, 1, DataColumnDescriptorOptions.None );
        
        /// <summary>
        /// The activity_surcharge_method_KEY column descriptor. This contains the activity surcharge method key.
        /// </summary>
        public static readonly DataColumnDescriptor ActivitySurchargeMethodKey = new DataColumnDescriptor ( "activity_surcharge_method_KEY", SqlDbType.Int, 10, 0, null, 1, DataColumnDescriptorOptions.None );
        
        /// <summary>
        /// The surcharge_rate column descriptor. This contains the surcharge rate.
        /// </summary>
        public static readonly DataColumnDescriptor SurchargeRate = new DataColumnDescriptor ( "surcharge_rate", SqlDbType.Decimal, 9, 4, null, 0.0, DataColumnDescriptorOptions.None );
        
        /// <summary>
        /// The administrative_activity_type_KEY column descriptor. This contains the administrative activity type key.
        /// </summary>
        public static readonly DataColumnDescriptor AdministrativeActivityTypeKey = new DataColumnDescriptor ( "administrative_activity_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowNull );
        #endregion

        /// <summary>
        /// The singleton instance. Not null.
        /// </summary>
        private static readonly ActivityEntity _instance = new ActivityEntity ( );

        /// <summary>
        /// Built once on the first read of ColumnDescriptors and then shared, like the lookup
        /// entities.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Adds relations that are specific to this entity or its associated tables to a data set holding
        /// fields related to this entity. In addition, we may need related entity data.
        /// </summary>
        /// <param name="ds"> The typed data set.</param>
        public override void AddRelations ( DataSet ds )
        {
            #region Required Relations

            // Each call makes the lookup table the parent and Activity the child. The eight pairs
            // match the relation constants checked in Instance, so a change to either side needs
            // the other kept in step.
            DataSetTools.AddRelation ( ds, ActivityCategoryEntity._TableName, ActivityCategoryEntity.ActivityCategoryKey, _TableName, ActivityEntity.ActivityCategoryKey );

            DataSetTools.AddRelation ( ds, ActivityClassEntity._TableName, ActivityClassEntity.ActivityClassKey, _TableName, ActivityEntity.ActivityClassKey );

            DataSetTools.AddRelation ( ds, ActivityMethodEntity._TableName, ActivityMethodEntity.ActivityMethodKey, _TableName, ActivityEntity.ActivityMethodKey );

            DataSetTools.AddRelation ( ds, ActivityStatusEntity._TableName, ActivityStatusEntity.ActivityStatusKey, _TableName, ActivityEntity.ActivityStatusKey );

            DataSetTools.AddRelation ( ds, ActivitySurchargeMethodEntity._TableName, ActivitySurchargeMethodEntity.ActivitySurchargeMethodKey, _TableName, ActivityEntity.ActivitySurchargeMethodKey );

            DataSetTools.AddRelation ( ds, AdministrativeActivityTypeEntity._TableName, AdministrativeActivityTypeEntity.AdministrativeActivityTypeKey, _TableName, ActivityEntity.AdministrativeActivityTypeKey );

            DataSetTools.AddRelation ( ds, BillingRateTypeEntity._TableName, BillingRateTypeEntity.BillingRateTypeKey, _TableName, ActivityEntity.BillingRateTypeKey );

            DataSetTools.AddRelation ( ds, RateTypeEntity._TableName, RateTypeEntity.RateTypeKey, _TableName, ActivityEntity.RateTypeKey );
            #endregion
        }


        /// <summary>
        /// Gets the name of the database table for this entity type.
        /// </summary>
        /// <returns> The name of the database table used to persist instances of this entity type.</returns>
        public override string TableName
        {
            // Saves go to "Activity", while loads come from "Activity_View" through ReadSource.
            get { return _TableName; }
        }
        /// <summary>
        /// Gets the name of this entity's primary key.
        /// </summary>
        /// <returns> This entity's primary key name.</returns>
        public override string PrimaryKeyName
        {
            // Converts the descriptor to its column name, here "activity_KEY".
            get { return ActivityKey; }
        }

        /// <summary>
        /// Gets the name of the database object, table or view, from which persistent
        /// instances of this entity type are loaded.
        /// </summary>
        /// <returns> The name of the database object, table or view, from which
        /// persistent instances of this entity type are loaded.</returns>
        public override string ReadSource
        {
            // Rows are read from the view, not from the table they are saved to, so any column
            // listed in ColumnDescriptors must also exist in the view.
            get { return "Activity_View"; }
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
            // Uses the short activity_id of up to 11 characters as the display identifier.
            get { return ActivityId; }
        }

        /// <summary>
        /// Returns an empty list unless an entity type overrides it.
        /// </summary>
        /// <returns> The list of related data tables, potentially empty.</returns>
        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                // Several referencing columns are prefixed, for example
                // "recurring_bill__activity_KEY" on Engagement, so the entries list the exact
                // referencing column and not only the table.
                return new RelatedTableEntryCollection ( 
                    new[] {
                              new RelatedTableEntry ( "Accruable_Benefit", "activity_KEY", _TableName, ActivityKey ),
                              new RelatedTableEntry ( "Engagement", "recurring_bill__activity_KEY", _TableName, ActivityKey ),
                              new RelatedTableEntry ( "Schedule_Item", "activity_KEY", _TableName, ActivityKey ),
                              new RelatedTableEntry ( "Sheet_Entry", "activity_KEY", _TableName, ActivityKey ),
                              new RelatedTableEntry ( "Task_Template", "activity_KEY", _TableName, ActivityKey ),
                              new RelatedTableEntry ( "User_Preference", "entry_expense__activity_KEY", _TableName, ActivityKey )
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
                // Column order follows the declaration order of the fields above. Key columns for
                // required lookups default to 1, and those for optional lookups allow null.
                if ( _columnDescriptors == null )
                {
                    _columnDescriptors = new DataColumnDescriptorCollection
                    (
                        new[]
                        {
                            ActivityKey,
                            UpdateStaffKey,
                            UpdateDateUtc,
                            ActivityId,
                            Description,
                            LongDescription,
                            ActivityCategoryKey,
                            ActivityClassKey,
                            ActivityStatusKey,
                            BillingRateTypeKey,
                            UnitPrice,
                            UnitCost,
                            RoundExtension,
                            ChargeSalesTax,
                            ChargeServiceTax,
                            GLAccount,
                            RateTypeKey,
                            ActivityMethodKey,
                            ActivitySurchargeMethodKey,
                            SurchargeRate,
                            AdministrativeActivityTypeKey,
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
            // Set to true, so edits are written back to the Activity table even though reads come
            // from the view.
            get { return true; }
        }

    }
}
