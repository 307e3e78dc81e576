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
    public class CustomFormulaEntity : EntityBase
    {
        private static Boolean _performedSanityCheck = false;

        public const string _TableName = "Custom_Formula";
        public const string RelationToCustomFormulaDataType = "FK_Custom_Formula__Custom_Formula_Data_Type";

        static private readonly CustomFormulaEntity _instance = new CustomFormulaEntity();

        public static CustomFormulaEntity Instance { [UsedImplicitly]

        get
        {
            if ( _performedSanityCheck == false )
            {
                _performedSanityCheck = true;
                if ( String.Compare( RelationToCustomFormulaDataType, DataSetTools.BuildRelationName( _TableName, CustomFormulaDataTypeKey, CustomFormulaDataTypeEntity._TableName, CustomFormulaDataTypeEntity.CustomFormulaDataTypeKey ), StringComparison.Ordinal ) != 0 ) throw new InvalidOperationException( "RelationToCustomFormulaDataType" );
            }

            return _instance;
        }
        }

        private CustomFormulaEntity() { }

        public override void AddRelations( DataSet ds ) { DataSetTools.AddRelation( ds, CustomFormulaDataTypeEntity._TableName, CustomFormulaDataTypeEntity.CustomFormulaDataTypeKey, _TableName, CustomFormulaDataTypeKey ); }

        public override string TableName { get { return _TableName; } }
        public override string PrimaryKeyName { get { return CustomFormulaKey; } }
        public override string ReadSource { get { return _TableName; } }
        public override bool HasIdentifier { get { return true; } }
        public override string IdentifierName { get { return Description; } }

        public static readonly DataColumnDescriptor CustomFormulaKey = new DataColumnDescriptor( "custom_formula_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None );
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor( "update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ServerGenerated );
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor( "update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.ServerGenerated );
        public static readonly DataColumnDescriptor OwnerTableName = new DataColumnDescriptor( "owner_table_name", SqlDbType.NVarChar, 128, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None );
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor( "description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None );
        public static readonly DataColumnDescriptor Formula = new DataColumnDescriptor( "formula", SqlDbType.NVarChar, 1073741823, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None );
        public static readonly DataColumnDescriptor CustomFormulaDataTypeKey = new DataColumnDescriptor( "custom_formula_data_type_KEY", SqlDbType.Int, 10, 0, null, 1, DataColumnDescriptorOptions.None );
        public static readonly DataColumnDescriptor Version = new DataColumnDescriptor( "version", SqlDbType.NVarChar, 19, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None );

        private static DataColumnDescriptorCollection _columnDescriptors;

        public override DataColumnDescriptorCollection ColumnDescriptors { get { return _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection( new[] { CustomFormulaKey, UpdateStaffKey, UpdateDateUtc, OwnerTableName, Description, Formula, CustomFormulaDataTypeKey, Version } )); } }

        public override bool PersistChanges { get { return true; } }

        public override bool? PrimaryKeyAutoNumberOverride { get { return false; } }
    }
}
#pragma warning restore 1591
