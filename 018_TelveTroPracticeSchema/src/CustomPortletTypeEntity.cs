namespace TelveTro.PracticeSchema {
    using System;
    using System.Data;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    
    /// <summary>
    ///Represents a TelveTro.Common.DataService.EntityBaseEntity 
    /// </summary> 
    [System.CLSCompliant(false)]
    public class CustomPortletTypeEntity : TelveTro.PracticeSchema.EntityBase {
        
        /// <summary>
        /// The eager static instance is the only one; there is no relation check here, because this
        /// table owns no foreign keys.
        /// </summary>
        private static readonly TelveTro.PracticeSchema.CustomPortletTypeEntity _instance = new TelveTro.PracticeSchema.CustomPortletTypeEntity();
        
        /// <summary>
        ///Gets the only instance of the Custom_Portlet_Type entity.
        ///</summary> 
        public static TelveTro.PracticeSchema.CustomPortletTypeEntity Instance {
            get {
                return TelveTro.PracticeSchema.CustomPortletTypeEntity._instance;
            }
        }
        
        /// <summary>
        ///The name of the database table associated with this entity.
        ///</summary> 
        public const string _TableName = "Custom_Portlet_Type";
        
        /// <summary>
        ///The private constructor to provide a singleton instance.
        ///</summary> 
        private CustomPortletTypeEntity() {
        }
        public override string TableName {
            get {
                return TelveTro.PracticeSchema.CustomPortletTypeEntity._TableName;
            }
        }
        
        public override string PrimaryKeyName {
            get {
                return ((string)(TelveTro.PracticeSchema.CustomPortletTypeEntity.CustomPortletTypeKey));
            }
        }
        
        public override string ReadSource {
            get {
                return TelveTro.PracticeSchema.CustomPortletTypeEntity._TableName;
            }
        }
        
        public override bool HasIdentifier {
            get {
                return true;
            }
        }
        
        public override string IdentifierName {
            get {
                return ((string)(TelveTro.PracticeSchema.CustomPortletTypeEntity.Description));
            }
        }
        
        /// <summary>
        /// Custom_Portlet rows point here through custom_portlet_type_KEY; this is the reverse of
        /// the relation checked in CustomPortletEntity.
        /// </summary>
        public override TelveTro.Common.DataService.RelatedTableEntryCollection RelatedTables {
            get {
                return new TelveTro.Common.DataService.RelatedTableEntryCollection(new TelveTro.Common.DataService.RelatedTableEntry[] {
                            new TelveTro.Common.DataService.RelatedTableEntry("Custom_Portlet", "custom_portlet_type_KEY", TelveTro.PracticeSchema.CustomPortletTypeEntity._TableName, ((string)(TelveTro.PracticeSchema.CustomPortletTypeEntity.CustomPortletTypeKey)))});
            }
        }
        
        private static TelveTro.Common.DataService.DataColumnDescriptorCollection _columnDescriptors = null;
        
        /// <summary>
        ///Gets the schema columns in this table.
        ///</summary> 
        public override TelveTro.Common.DataService.DataColumnDescriptorCollection ColumnDescriptors {
            get {
                if ((_columnDescriptors == null)) {
                    _columnDescriptors = new TelveTro.Common.DataService.DataColumnDescriptorCollection(new TelveTro.Common.DataService.DataColumnDescriptor[] {
                                TelveTro.PracticeSchema.CustomPortletTypeEntity.CustomPortletTypeKey,
                                TelveTro.PracticeSchema.CustomPortletTypeEntity.Description});
                }
                return _columnDescriptors;
            }
        }
        
        /// <summary>
        ///Gets whether to persist changes to the database. Check to disallow modifying database tables. 
        ///</summary> 
        public override bool PersistChanges {
            get {
                // Types are a read-only lookup; changes to rows in this table are not written
                // back.
                return false;
            }
        }
        
        /// <summary>
        ///Gets whether to automatically populate the key column on insert. 
        ///</summary> 
        public override System.Nullable<bool> PrimaryKeyAutoNumberOverride {
            get {
                // Keys are fixed values and are never generated on insert.
                return false;
            }
        }
        
        /// <summary>
        ///A column of type int(10).
        ///</summary> 
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor CustomPortletTypeKey = new TelveTro.Common.DataService.DataColumnDescriptor("custom_portlet_type_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.Read);
        
        /// <summary>
        ///A column of type nvarchar(30).
        ///</summary> 
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor Description = new TelveTro.Common.DataService.DataColumnDescriptor("description", System.Data.SqlDbType.NVarChar, 30, 0, string.Intern("Latin1_General_CI_AS"), "", TelveTro.Common.DataService.DataColumnDescriptorOptions.Read);
    }
}
