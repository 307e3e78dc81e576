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
    public class StaffSkillAreaRatingEntity : EntityBase
    {
        public const string _TableName = "Staff_Skill_Area_Rating";
        static private readonly StaffSkillAreaRatingEntity _instance = new StaffSkillAreaRatingEntity();

        public static StaffSkillAreaRatingEntity Instance { [UsedImplicitly]get { return _instance; } }
        private StaffSkillAreaRatingEntity() { }

        public override string TableName { get { return _TableName; } }
        public override string PrimaryKeyName { get { return StaffSkillAreaRatingKey; } }
        public override string ReadSource { get { return "Staff_Skill_Area_Rating_View"; } }
        public override bool HasIdentifier { get { return true; } }
        public override string IdentifierName { get { return Description; } }

        public static readonly DataColumnDescriptor StaffSkillAreaRatingKey = new DataColumnDescriptor( "staff_skill_area_rating_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly );
        public static readonly DataColumnDescriptor StaffSkillAreaKey = new DataColumnDescriptor( "staff_skill_area_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly );
        public static readonly DataColumnDescriptor StaffSkillRatingKey = new DataColumnDescriptor( "staff_skill_rating_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly );
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor( "description", SqlDbType.NVarChar, 501, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.ReadOnly );

        private static DataColumnDescriptorCollection _columnDescriptors;

        public override DataColumnDescriptorCollection ColumnDescriptors { get { return _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection( new[] { StaffSkillAreaRatingKey, StaffSkillAreaKey, StaffSkillRatingKey, Description } )); } }

        public override bool PersistChanges { get { return false; } }

        public override bool? PrimaryKeyAutoNumberOverride { get { return false; } }
    }
}
#pragma warning restore 1591
