#pragma warning disable 1591  // Disable "Missing XML comment for publicly visible type or member"

using System;
using System.ComponentModel;
using System.Data;
using System.Linq.Expressions;
using System.Reflection;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    [CLSCompliant(false)]
    public class DashboardLayoutEntity : EntityBase
    {
        private static Boolean _performedSanityCheck = false;

        public const string _TableName = "Dashboard_Layout";
        public const string RelationToDashboardLayoutType = "FK_Dashboard_Layout__Dashboard_Layout_Type";

        static private readonly DashboardLayoutEntity _instance = new DashboardLayoutEntity();

        public static DashboardLayoutEntity Instance { [UsedImplicitly]

        get
        {
            if ( _performedSanityCheck == false )
            {
                _performedSanityCheck = true;
                if ( String.Compare( RelationToDashboardLayoutType, DataSetTools.BuildRelationName( _TableName, DashboardLayoutTypeKey, DashboardLayoutTypeEntity._TableName, DashboardLayoutTypeEntity.DashboardLayoutTypeKey ), StringComparison.Ordinal ) != 0 ) throw new InvalidOperationException( "RelationToDashboardLayoutType" );
            }

            return _instance;
        }
        }

        private DashboardLayoutEntity() { }

        public override void AddRelations( DataSet ds ) { DataSetTools.AddRelation( ds, DashboardLayoutTypeEntity._TableName, DashboardLayoutTypeEntity.DashboardLayoutTypeKey, _TableName, DashboardLayoutTypeKey ); }

        public override string TableName { get { return _TableName; } }
        public override string PrimaryKeyName { get { return DashboardLayoutKey; } }
        public override string ReadSource { get { return _TableName; } }
        public override bool HasIdentifier { get { return true; } }
        public override string IdentifierName { get { return Description; } }

        public static readonly DataColumnDescriptor DashboardLayoutKey = new DataColumnDescriptor( "dashboard_layout_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None );
        public static readonly DataColumnDescriptor DashboardLayoutTypeKey = new DataColumnDescriptor( "dashboard_layout_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None );
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor( "description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None );
        public static readonly DataColumnDescriptor Layout = new DataColumnDescriptor( "layout", SqlDbType.NVarChar, 1073741823, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None );
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor( "update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ServerGenerated );
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor( "update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.ServerGenerated );

        private static DataColumnDescriptorCollection _columnDescriptors;

        public override DataColumnDescriptorCollection ColumnDescriptors { get { return _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection( new[] { DashboardLayoutKey, DashboardLayoutTypeKey, Description, Layout, UpdateStaffKey, UpdateDateUtc } )); } }

        public override bool PersistChanges { get { return true; } }

        public override bool? PrimaryKeyAutoNumberOverride { get { return false; } }
    }
}
#pragma warning restore 1591
