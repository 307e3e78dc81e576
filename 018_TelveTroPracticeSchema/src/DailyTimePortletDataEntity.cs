namespace TelveTro.PracticeSchema {
    using System;
    using System.Data;
    using TelveTro.Common.DataService;
    
    
    /// <summary>
    ///Represents a TelveTro.Common.DataService.EntityBaseEntity 
    /// </summary> 
    [System.CLSCompliant(false)]
    public class DailyTimePortletDataEntity : TelveTro.PracticeSchema.EntityBase {
        
        private static readonly TelveTro.PracticeSchema.DailyTimePortletDataEntity instance = new TelveTro.PracticeSchema.DailyTimePortletDataEntity();
        
        /// <summary>
        ///Gets the only instance of the Daily_Time_Portlet_Data entity.
        ///</summary> 
        public static TelveTro.PracticeSchema.DailyTimePortletDataEntity Instance {
            get {
                return instance;
            }
        }
        
        /// <summary>
        ///The name of the database table associated with this entity.
        ///</summary> 
        public const string _TableName = "Daily_Time_Portlet_Data";
        
        /// <summary>
        ///The private constructor to provide a singleton instance.
        ///</summary> 
        private DailyTimePortletDataEntity() {
        }
        
        
        public override string TableName {
            get {
                return TelveTro.PracticeSchema.DailyTimePortletDataEntity._TableName;
            }
        }
        
        public override string PrimaryKeyName {
            get {
                // An empty key name means rows have no single-column identity; this table is a
                // read-only result set.
                return string.Empty;
            }
        }
        
        /// <summary>
        ///Provides for query parameter names to reduce the chance of a spelling mistake.
        ///</summary> 
        public static class Parameters {
            
            /// <summary>
            ///Provides the name for the StaffKey query parameter.
            ///</summary> 
            public static readonly string StaffKey = "staff_KEY";

            /// <summary>
            ///Provides the name for the EntryDate query parameter.
            ///</summary> 
            public static readonly string EntryDate = "entry_date";
        }
        
        private static TelveTro.Common.DataService.DataColumnDescriptor _EngagementEngagementTemplateEngagementTemplateIdColumnDescriptor = null;
        
        /// <summary>
        ///A column of type nvarchar(11).
        ///</summary> 
        public static TelveTro.Common.DataService.DataColumnDescriptor EngagementEngagementTemplateEngagementTemplateIdColumnDescriptor {
            // Created lazily, unlike the other columns, which are static readonly; its
            // third-from-last argument differs from theirs.
            get {
                if ((_EngagementEngagementTemplateEngagementTemplateIdColumnDescriptor == null)) {
                    _EngagementEngagementTemplateEngagementTemplateIdColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("engagement__engagement_template__engagement_template_id", System.Data.SqlDbType.NVarChar, 11, 0, "", true, true);
                }
                return _EngagementEngagementTemplateEngagementTemplateIdColumnDescriptor;
            }
        }
        
        private static TelveTro.Common.DataService.DataColumnDescriptorCollection _columnDescriptors = null;
        
        /// <summary>
        ///Gets the schema columns in this table.
        ///</summary> 
        public override TelveTro.Common.DataService.DataColumnDescriptorCollection ColumnDescriptors {
            get {
                if ((_columnDescriptors == null)) {
                    // The result is grouped by client, engagement template and activity, with
                    // Units holding the total for each group.
                    _columnDescriptors = new TelveTro.Common.DataService.DataColumnDescriptorCollection(new TelveTro.Common.DataService.DataColumnDescriptor[] {
                                TelveTro.PracticeSchema.DailyTimePortletDataEntity.ClientIdColumnDescriptor,
                                TelveTro.PracticeSchema.DailyTimePortletDataEntity.EngagementEngagementTemplateEngagementTemplateIdColumnDescriptor,
                                TelveTro.PracticeSchema.DailyTimePortletDataEntity.ActivityIdColumnDescriptor,
                                TelveTro.PracticeSchema.DailyTimePortletDataEntity.UnitsColumnDescriptor});
                }
                return _columnDescriptors;
            }
        }
        
        /// <summary>
        ///Gets whether to persist changes to the database. Check to disallow modifying database tables. 
        ///</summary> 
        public override bool PersistChanges {
            get {
                // These are computed totals, so they are never persisted.
                return false;
            }
        }
        
        /// <summary>
        ///A column of type nvarchar(11).
        ///</summary> 
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ClientIdColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("client__client_id", System.Data.SqlDbType.NVarChar, 11, 0, "", false, true);
        
        /// <summary>
        ///A column of type nvarchar(11).
        ///</summary> 
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ActivityIdColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("activity__activity_id", System.Data.SqlDbType.NVarChar, 11, 0, "", false, true);
        
        /// <summary>
        ///A column of type decimal(9,2).
        ///</summary> 
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor UnitsColumnDescriptor = new TelveTro.Common.DataService.DataColumnDescriptor("sheet_entry__units", System.Data.SqlDbType.Decimal, 9, 2, 0, false, true);
    }
}
