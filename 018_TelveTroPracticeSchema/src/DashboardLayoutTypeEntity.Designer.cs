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
    public class DashboardLayoutTypeEntity : EntityBase
    {
        public const string _TableName = "Dashboard_Layout_Type";
        static private readonly DashboardLayoutTypeEntity _instance = new DashboardLayoutTypeEntity();

        public static DashboardLayoutTypeEntity Instance { [UsedImplicitly]get { return _instance; } }
        private DashboardLayoutTypeEntity() { }

        public override string TableName { get { return _TableName; } }
        public override string PrimaryKeyName { get { return DashboardLayoutTypeKey; } }
        public override string ReadSource { get { return _TableName; } }
        public override bool HasIdentifier { get { return true; } }
        public override string IdentifierName { get { return Description; } }

        public override RelatedTableEntryCollection RelatedTables { get { return new RelatedTableEntryCollection( new[] { new RelatedTableEntry( "Dashboard_Layout", "dashboard_layout_type_KEY", _TableName, DashboardLayoutTypeKey ), new RelatedTableEntry( "Firm_Dashboard_Layout", "dashboard_layout_type_KEY", _TableName, DashboardLayoutTypeKey ) } ); } }

        public static readonly DataColumnDescriptor DashboardLayoutTypeKey = new DataColumnDescriptor( "dashboard_layout_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly );
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor( "description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.ReadOnly );

        private static DataColumnDescriptorCollection _columnDescriptors;

        public override DataColumnDescriptorCollection ColumnDescriptors { get { return _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection( new[] { DashboardLayoutTypeKey, Description } )); } }

        public override bool PersistChanges { get { return false; } }

        public override bool? PrimaryKeyAutoNumberOverride { get { return false; } }
    }
}
#pragma warning restore 1591
