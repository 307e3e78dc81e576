/*
 * Describes the Education_Credit table to the shared entity framework through a single EntityBase
 * instance. Unlike the lookup entities, it links to two parent tables, Education_Accountancy and
 * Schedule_Item, and reads straight from its own table. On first access, Instance verifies both
 * relation name constants against names built by DataSetTools, in that order. AddRelations then
 * registers the same two links on a DataSet. The columns include update tracking, key references
 * to category and type, and a decimal credit value.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;
 namespace TelveTro.PracticeSchema 
{
    [CLSCompliant(false)]
    public class EducationCreditEntity : EntityBase
    {
        #region Construction
        
        private static readonly EducationCreditEntity _instance = new EducationCreditEntity();

        public static EducationCreditEntity Instance
        {
            get
            {
                // The flag is set before either check, so one InvalidOperationException on the
                // first access does not recur on later accesses.
                if (_performedSanityCheck != true)
                {
                    _performedSanityCheck = true;

                    // Checked first: if this name is wrong, the Schedule_Item check below never
                    // runs on that access.
                    if (string.Compare(RelationToEducationAccountancy, DataSetTools.BuildRelationName(_TableName, EducationAccountancyKey, "Education_Accountancy", EducationAccountancyEntity.EducationAccountancyKey), StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToEducationAccountancy");
                    }

                    // Same rule for the second parent. The constant must equal the name built from
                    // this table, schedule_item_KEY, Schedule_Item and ScheduleItemEntity's key.
                    if (string.Compare(RelationToScheduleItem, DataSetTools.BuildRelationName(_TableName, ScheduleItemKey, "Schedule_Item", ScheduleItemEntity.ScheduleItemKey), StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToScheduleItem");
                    }
                }

                return _instance;
            }
        }

        private EducationCreditEntity()
        {
            
        }

        private static bool _performedSanityCheck;

        #endregion

        #region Relationships

        public override void AddRelations(DataSet ds)
        {
            // Each call pairs a parent table and its key with this table and its foreign key. The
            // literal table names must match those used in the Instance checks.
            DataSetTools.AddRelation(ds, "Education_Accountancy", EducationAccountancyEntity.EducationAccountancyKey, _TableName, EducationAccountancyKey);
            DataSetTools.AddRelation(ds, "Schedule_Item", ScheduleItemEntity.ScheduleItemKey, _TableName, ScheduleItemKey);
            
        }

        #endregion

        #region Overrides


        public override string TableName => _TableName;
        public const string _TableName = "Education_Credit";

        public override string PrimaryKeyName => EducationCreditKey;

        /// <summary>
        /// Reads go straight to the base table, so every listed column comes from Education_Credit
        /// itself.
        /// </summary>
        public override string ReadSource => _TableName;

        private static DataColumnDescriptorCollection _columnDescriptors;

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // Cached after the first call. The category and type keys are listed here but
                    // get no relation in AddRelations or the Instance check.
                    _columnDescriptors = new DataColumnDescriptorCollection(new [] { EducationCreditKey,UpdateStaffKey,UpdateDateUtc,ScheduleItemKey,EducationAccountancyKey,EducationAccountancyCategoryKey,EducationAccountancyTypeKey,Credit });
                }

                return _columnDescriptors;
            }
        }

        public override bool PersistChanges => true;

        public override bool? PrimaryKeyAutoNumberOverride => false;

        #endregion

        public const string RelationToEducationAccountancy = "FK_Education_Credit__Education_Accountancy";
        public const string RelationToScheduleItem = "FK_Education_Credit__Schedule_Item";
        public static readonly DataColumnDescriptor EducationCreditKey = new DataColumnDescriptor("education_credit_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Left out of updates. Unlike most columns here, it is declared with 0 instead of
        /// DBNull.Value.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.IgnoreForUpdate);
        /// <summary>
        /// Left out of updates, like UpdateStaffKey.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.IgnoreForUpdate);
        public static readonly DataColumnDescriptor ScheduleItemKey = new DataColumnDescriptor("schedule_item_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor EducationAccountancyKey = new DataColumnDescriptor("education_accountancy_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor EducationAccountancyCategoryKey = new DataColumnDescriptor("education_accountancy_category_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor EducationAccountancyTypeKey = new DataColumnDescriptor("education_accountancy_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Declared with SqlDbType.Decimal, 9 and 2 where the integer columns pass 10 and 0, and
        /// with 0 instead of DBNull.Value.
        /// </summary>
        public static readonly DataColumnDescriptor Credit = new DataColumnDescriptor("credit", SqlDbType.Decimal, 9, 2, null, 0, DataColumnDescriptorOptions.None);

    }
}
