/*
 * Describes the Education_Accountancy_Type table to the shared entity framework through a single
 * EntityBase instance. That instance carries the columns, the primary key, the view used for
 * reads, the identifier column and the relation to Education_Accountancy. The private constructor
 * means callers go through Instance. On first access, Instance compares the stored relation name
 * with the one DataSetTools builds and throws if they differ. The column descriptors are static
 * and are collected into a lazily created, cached collection.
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
    public class EducationAccountancyTypeEntity : EntityBase
    {
        #region Construction
        
        /// <summary>
        /// Created during type initialization and never replaced; the constructor does nothing.
        /// </summary>
        private static readonly EducationAccountancyTypeEntity _instance = new EducationAccountancyTypeEntity();

        public static EducationAccountancyTypeEntity Instance
        {
            get
            {
                if (_performedSanityCheck != true)
                {
                    // Setting the flag first means a failed check is not repeated: later accesses
                    // return the instance without comparing again.
                    _performedSanityCheck = true;

                    // The constant must equal, character for character, the name built from
                    // Education_Accountancy_Type, its education_accountancy_KEY column,
                    // Education_Accountancy and that table's key. If it does not, an
                    // InvalidOperationException names the constant.
                    if (string.Compare(RelationToEducationAccountancy, DataSetTools.BuildRelationName(_TableName, EducationAccountancyKey, "Education_Accountancy", EducationAccountancyEntity.EducationAccountancyKey), StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToEducationAccountancy");
                    }
                }

                return _instance;
            }
        }

        private EducationAccountancyTypeEntity()
        {
            
        }

        private static bool _performedSanityCheck;

        #endregion

        #region Relationships

        public override void AddRelations(DataSet ds)
        {
            // Uses the same literal parent table name as the Instance check, so the two must
            // change together.
            DataSetTools.AddRelation(ds, "Education_Accountancy", EducationAccountancyEntity.EducationAccountancyKey, _TableName, EducationAccountancyKey);
            
        }

        #endregion

        #region Overrides


        public override string TableName => _TableName;
        public const string _TableName = "Education_Accountancy_Type";

        public override string PrimaryKeyName => EducationAccountancyTypeKey;

        /// <summary>
        /// Reads come from this view rather than from the base table named by TableName.
        /// </summary>
        public override string ReadSource => "Education_Accountancy_Type_View";

        public override bool HasIdentifier => true;

        /// <summary>
        /// Description is the column used as each row's identifier.
        /// </summary>
        public override string IdentifierName => Description;

        private static DataColumnDescriptorCollection _columnDescriptors;

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // Created on the first call and cached; the order is key, foreign key,
                    // description, then the parent's description.
                    _columnDescriptors = new DataColumnDescriptorCollection(new [] { EducationAccountancyTypeKey,EducationAccountancyKey,Description,EducationAccountancyDescription });
                }

                return _columnDescriptors;
            }
        }

        public override bool PersistChanges => true;

        public override bool? PrimaryKeyAutoNumberOverride => false;

        #endregion

        public const string RelationToEducationAccountancy = "FK_Education_Accountancy_Type__Education_Accountancy";
        public static readonly DataColumnDescriptor EducationAccountancyTypeKey = new DataColumnDescriptor("education_accountancy_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor EducationAccountancyKey = new DataColumnDescriptor("education_accountancy_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 50, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
        /// <summary>
        /// Flagged for neither create nor update, so the entity reads this column but does not
        /// write it.
        /// </summary>
        public static readonly DataColumnDescriptor EducationAccountancyDescription = new DataColumnDescriptor("education_accountancy__description", SqlDbType.NVarChar, 50, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.IgnoreForCreate | DataColumnDescriptorOptions.IgnoreForUpdate);

    }
}
