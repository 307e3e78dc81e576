/*
 * Describes the Education_Accountancy_Category table to the shared entity framework through a
 * single EntityBase instance. That instance carries the column descriptors, the primary key, the
 * view used for reads, the identifier column and the dataset relation to Education_Accountancy.
 * Callers reach it through Instance, because the constructor is private. On first access, Instance
 * checks the relation name constant against the name DataSetTools builds from the same tables and
 * keys. The column descriptors are static fields, gathered lazily into one cached collection.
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
    public class EducationAccountancyCategoryEntity : EntityBase
    {
        #region Construction
        
        /// <summary>
        /// Created during type initialization; the empty private constructor leaves all state to
        /// the static fields.
        /// </summary>
        private static readonly EducationAccountancyCategoryEntity _instance = new EducationAccountancyCategoryEntity();

        public static EducationAccountancyCategoryEntity Instance
        {
            get
            {
                // The flag is set before the comparison runs, so if the check throws, later
                // accesses skip it and return the instance anyway.
                if (_performedSanityCheck != true)
                {
                    _performedSanityCheck = true;

                    // Ordinal, case-sensitive match. RelationToEducationAccountancy must equal
                    // exactly what BuildRelationName produces from this table, its foreign key
                    // column, Education_Accountancy and that table's key. Renaming any of these
                    // without updating the constant makes the first Instance access throw, with
                    // the constant's name as the message.
                    if (string.Compare(RelationToEducationAccountancy, DataSetTools.BuildRelationName(_TableName, EducationAccountancyKey, "Education_Accountancy", EducationAccountancyEntity.EducationAccountancyKey), StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToEducationAccountancy");
                    }
                }

                return _instance;
            }
        }

        private EducationAccountancyCategoryEntity()
        {
            
        }

        /// <summary>
        /// Static, so all Instance accesses share one flag.
        /// </summary>
        private static bool _performedSanityCheck;

        #endregion

        #region Relationships

        public override void AddRelations(DataSet ds)
        {
            // Parent table and parent key come first, then this table and its foreign key. The
            // parent table name is a literal and must match the one used in the Instance check.
            DataSetTools.AddRelation(ds, "Education_Accountancy", EducationAccountancyEntity.EducationAccountancyKey, _TableName, EducationAccountancyKey);
            
        }

        #endregion

        #region Overrides


        public override string TableName => _TableName;
        public const string _TableName = "Education_Accountancy_Category";

        public override string PrimaryKeyName => EducationAccountancyCategoryKey;

        /// <summary>
        /// Reads use this view, while TableName names the base table. That is how
        /// EducationAccountancyDescription can appear among the columns although it is flagged out
        /// of create and update.
        /// </summary>
        public override string ReadSource => "Education_Accountancy_Category_View";

        public override bool HasIdentifier => true;

        public override string IdentifierName => Description;

        private static DataColumnDescriptorCollection _columnDescriptors;

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // Built on the first call and then reused from the static field, so every
                    // caller gets the same collection.
                    _columnDescriptors = new DataColumnDescriptorCollection(new [] { EducationAccountancyCategoryKey,EducationAccountancyKey,Description,EducationAccountancyDescription });
                }

                return _columnDescriptors;
            }
        }

        public override bool PersistChanges => true;

        public override bool? PrimaryKeyAutoNumberOverride => false;

        #endregion

        public const string RelationToEducationAccountancy = "FK_Education_Accountancy_Category__Education_Accountancy";
        public static readonly DataColumnDescriptor EducationAccountancyCategoryKey = new DataColumnDescriptor("education_accountancy_category_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor EducationAccountancyKey = new DataColumnDescriptor("education_accountancy_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 50, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
        /// <summary>
        /// The two options are combined with a bitwise OR, so this column is left out of both
        /// create and update.
        /// </summary>
        public static readonly DataColumnDescriptor EducationAccountancyDescription = new DataColumnDescriptor("education_accountancy__description", SqlDbType.NVarChar, 50, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.IgnoreForCreate | DataColumnDescriptorOptions.IgnoreForUpdate);

    }
}
