/*
 * Describes the Custom_Portlet table to the data-service layer: its table name, six column
 * descriptors, primary key, display column, two foreign-key relations (to Custom_Portlet_Type and
 * Staff) and three child tables keyed by custom_portlet_KEY. One static instance is exposed
 * through Instance. The first read of Instance rebuilds each relation name with
 * DataSetTools.BuildRelationName from the same table and key-column names that AddRelations uses,
 * and throws if either name differs from its constant. Column descriptors are static readonly
 * fields, gathered on first use into one collection that every caller shares.
 */
namespace TelveTro.PracticeSchema {
    using System;
    using System.Data;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    
    /// <summary>
    ///Represents a TelveTro.Common.DataService.EntityBaseEntity 
    /// </summary> 
    [System.CLSCompliant(false)]
    public class CustomPortletEntity : TelveTro.PracticeSchema.EntityBase {
        
        /// <summary>
        /// Records that the relation-name checks in Instance have already run, so they run at most
        /// once per process.
        /// </summary>
        private static bool _performedSanityCheck = false;
        
        /// <summary>
        /// Static fields initialize in textual order, so the column descriptors declared further
        /// down are still null while this constructor runs; the constructor must not read them.
        /// </summary>
        private static readonly TelveTro.PracticeSchema.CustomPortletEntity _instance = new TelveTro.PracticeSchema.CustomPortletEntity();
        
        /// <summary>
        ///Gets the only instance of the Custom_Portlet entity.
        ///</summary> 
        public static TelveTro.PracticeSchema.CustomPortletEntity Instance {
            get {
                if ((_performedSanityCheck == false)) {
                    // The flag is set before the checks, so if a check throws, later reads of
                    // Instance skip the checks and return the instance.
                    _performedSanityCheck = true;
                    // Rebuilds the name from child table Custom_Portlet with column
                    // custom_portlet_type_KEY and parent Custom_Portlet_Type with its key column.
                    // The result must match "FK_Custom_Portlet__Custom_Portlet_Type" exactly,
                    // because the ordinal comparison is case-sensitive.
                    if ((string.Compare(TelveTro.PracticeSchema.CustomPortletEntity.RelationToCustomPortletType, TelveTro.Common.DataSetTools.BuildRelationName(TelveTro.PracticeSchema.CustomPortletEntity._TableName, ((string)(TelveTro.PracticeSchema.CustomPortletEntity.CustomPortletTypeKey)), "Custom_Portlet_Type", ((string)(TelveTro.PracticeSchema.CustomPortletTypeEntity.CustomPortletTypeKey)))
                                    , System.StringComparison.Ordinal) != 0)) {
                        // The message names the constant that no longer matches the built name.
                        throw new System.InvalidOperationException("RelationToCustomPortletType");
                    }
                    // The Staff side is given as the literal table "Staff" and column "staff_KEY"
                    // rather than through an entity class, so renaming either means editing both
                    // this line and AddRelations.
                    if ((string.Compare(TelveTro.PracticeSchema.CustomPortletEntity.RelationToStaffByPrivateStaffKey, TelveTro.Common.DataSetTools.BuildRelationName(TelveTro.PracticeSchema.CustomPortletEntity._TableName, ((string)(TelveTro.PracticeSchema.CustomPortletEntity.PrivateStaffKey)), "Staff", "staff_KEY"), System.StringComparison.Ordinal) != 0)) {
                        throw new System.InvalidOperationException("RelationToStaffByPrivateStaffKey");
                    }
                }
                // After the first read, this is the only step that runs.
                return TelveTro.PracticeSchema.CustomPortletEntity._instance;
            }
        }
        
        /// <summary>
        ///The name of the database table associated with this entity.
        ///</summary> 
        public const string _TableName = "Custom_Portlet";
        
        /// <summary>
        ///The relation name for the relation between related entities Custom_Portlet_Type and Custom_Portlet.
        ///</summary> 
        public const string RelationToCustomPortletType = "FK_Custom_Portlet__Custom_Portlet_Type";
        
        /// <summary>
        ///The relation name for the relation between related entities Staff and Custom_Portlet.
        ///</summary> 
        public const string RelationToStaffByPrivateStaffKey = "FK_Custom_Portlet__Staff__private__staff_KEY";
        
        /// <summary>
        ///The private constructor to provide a singleton instance.
        ///</summary> 
        private CustomPortletEntity() {
        }
        
        /// <summary>
        ///Creates the data relations between this table and other related tables.
        ///</summary>
        ///<param name="ds">The dataset on which to add table relationships.</param> 
        public override void AddRelations(System.Data.DataSet ds) {
            // Adds Custom_Portlet_Type (key column first) as the parent of
            // Custom_Portlet.custom_portlet_type_KEY. These four names must stay in step with the
            // check in Instance, or the first read of Instance throws.
            TelveTro.Common.DataSetTools.AddRelation(ds, "Custom_Portlet_Type", ((string)(TelveTro.PracticeSchema.CustomPortletTypeEntity.CustomPortletTypeKey)), TelveTro.PracticeSchema.CustomPortletEntity._TableName, ((string)(TelveTro.PracticeSchema.CustomPortletEntity.CustomPortletTypeKey)));
            // Adds Staff.staff_KEY as the parent of Custom_Portlet.private__staff_KEY, matching
            // the second check in Instance.
            TelveTro.Common.DataSetTools.AddRelation(ds, "Staff", "staff_KEY", TelveTro.PracticeSchema.CustomPortletEntity._TableName, ((string)(TelveTro.PracticeSchema.CustomPortletEntity.PrivateStaffKey)));
        }
        
        public override string TableName {
            get {
                return TelveTro.PracticeSchema.CustomPortletEntity._TableName;
            }
        }
        
        public override string PrimaryKeyName {
            get {
                // Takes the primary key name from the CustomPortletKey descriptor through its
                // string conversion, so the key follows that descriptor.
                return ((string)(TelveTro.PracticeSchema.CustomPortletEntity.CustomPortletKey));
            }
        }
        
        public override string ReadSource {
            get {
                // Reads go to the same table name as TableName, not to a separate view.
                return TelveTro.PracticeSchema.CustomPortletEntity._TableName;
            }
        }
        
        public override bool HasIdentifier {
            get {
                // Paired with IdentifierName below, which names the column used as the identifier.
                return true;
            }
        }
        
        public override string IdentifierName {
            get {
                // Uses the nvarchar(250) description column as the identifier.
                return ((string)(TelveTro.PracticeSchema.CustomPortletEntity.Description));
            }
        }
        
        public override TelveTro.Common.DataService.RelatedTableEntryCollection RelatedTables {
            get {
                // Builds a new collection on every read, unlike ColumnDescriptors. Each entry
                // names a child table whose custom_portlet_KEY column refers to this table's
                // primary key.
                return new TelveTro.Common.DataService.RelatedTableEntryCollection(new TelveTro.Common.DataService.RelatedTableEntry[] {
                            new TelveTro.Common.DataService.RelatedTableEntry("Feed_Portlet", "custom_portlet_KEY", TelveTro.PracticeSchema.CustomPortletEntity._TableName, ((string)(TelveTro.PracticeSchema.CustomPortletEntity.CustomPortletKey))),
                            new TelveTro.Common.DataService.RelatedTableEntry("Report_Based_Portlet", "custom_portlet_KEY", TelveTro.PracticeSchema.CustomPortletEntity._TableName, ((string)(TelveTro.PracticeSchema.CustomPortletEntity.CustomPortletKey))),
                            new TelveTro.Common.DataService.RelatedTableEntry("Web_Page_Portlet", "custom_portlet_KEY", TelveTro.PracticeSchema.CustomPortletEntity._TableName, ((string)(TelveTro.PracticeSchema.CustomPortletEntity.CustomPortletKey)))});
            }
        }
        
        /// <summary>
        /// Shared cache for ColumnDescriptors; it stays null until the first read.
        /// </summary>
        private static TelveTro.Common.DataService.DataColumnDescriptorCollection _columnDescriptors = null;
        
        /// <summary>
        ///Gets the schema columns in this table.
        ///</summary> 
        public override TelveTro.Common.DataService.DataColumnDescriptorCollection ColumnDescriptors {
            get {
                if ((_columnDescriptors == null)) {
                    // The array order fixes the column order the collection reports: the key
                    // first, then the update columns, description and the two foreign keys.
                    _columnDescriptors = new TelveTro.Common.DataService.DataColumnDescriptorCollection(new TelveTro.Common.DataService.DataColumnDescriptor[] {
                                TelveTro.PracticeSchema.CustomPortletEntity.CustomPortletKey,
                                TelveTro.PracticeSchema.CustomPortletEntity.UpdateStaffKey,
                                TelveTro.PracticeSchema.CustomPortletEntity.UpdateDateUtc,
                                TelveTro.PracticeSchema.CustomPortletEntity.Description,
                                TelveTro.PracticeSchema.CustomPortletEntity.CustomPortletTypeKey,
                                TelveTro.PracticeSchema.CustomPortletEntity.PrivateStaffKey});
                }
                // Later reads return the cached collection unchanged.
                return _columnDescriptors;
            }
        }
        
        /// <summary>
        ///Gets whether to persist changes to the database. Check to disallow modifying database tables. 
        ///</summary> 
        public override bool PersistChanges {
            get {
                // Unlike the read-only Custom_Portlet_Type lookup, changes to this table are
                // written to the database.
                return true;
            }
        }
        
        /// <summary>
        ///Gets whether to automatically populate the key column on insert. 
        ///</summary> 
        public override System.Nullable<bool> PrimaryKeyAutoNumberOverride {
            get {
                // Returns a set value, false, rather than null, so on insert the key column isn't
                // populated automatically, as the property's summary describes.
                return false;
            }
        }
        
        /// <summary>
        ///A column of type int(10).
        ///</summary> 
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor CustomPortletKey = new TelveTro.Common.DataService.DataColumnDescriptor("custom_portlet_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, 0);
        
        /// <summary>
        ///A column of type int(10).
        ///</summary> 
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor UpdateStaffKey = new TelveTro.Common.DataService.DataColumnDescriptor("update__staff_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.NotNull);
        
        /// <summary>
        ///A column of type datetime(3).
        ///</summary> 
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor UpdateDateUtc = new TelveTro.Common.DataService.DataColumnDescriptor("update_date_utc", System.Data.SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.NotNull);
        
        /// <summary>
        ///A column of type nvarchar(250).
        ///</summary> 
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor Description = new TelveTro.Common.DataService.DataColumnDescriptor("description", System.Data.SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "", 0);
        
        /// <summary>
        ///A column of type int(10).
        ///</summary> 
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor CustomPortletTypeKey = new TelveTro.Common.DataService.DataColumnDescriptor("custom_portlet_type_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, 0);
        
        /// <summary>
        ///A column of type int(10).
        ///</summary> 
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor PrivateStaffKey = new TelveTro.Common.DataService.DataColumnDescriptor("private__staff_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.NotNull);
    }
}
