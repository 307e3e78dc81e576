/*
 * Describes the Benefit table as a single EntityBase instance. It reads through Benefit_View and
 * has one foreign key, to Benefit_Type, which is checked on the first read of Instance and added
 * to DataSets by AddRelations. Its description column is the identifier. RelatedTables lists the
 * six tables that point back at it through benefit_KEY, several of which are described by the
 * other entities here. The nine column descriptors are gathered lazily into one cached collection.
 */
using System;
using System.Data;

using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    [CLSCompliant(false)]
	public class BenefitEntity : EntityBase
	{
        private static readonly BenefitEntity _instance = new BenefitEntity();
        /// <summary>
        /// Static flag that limits the Benefit_Type relation-name check to the first read of
        /// Instance.
        /// </summary>
        private static bool _performedSanityCheck;

        public const string _TableName = "Benefit";
        /// <summary>
        /// Must equal BuildRelationName's result for this table's benefit_type_KEY against
        /// BenefitTypeEntity's key column, compared ordinally.
        /// </summary>
        public const string RelationToBenefitType = "FK_Benefit__Benefit_Type";

		public static BenefitEntity Instance
		{
			get
			{
                if (!_performedSanityCheck)
                {
                    // Raised before the comparison, so a failed check throws only once and later
                    // reads return the instance.
                    _performedSanityCheck = true;
                    if (string.Compare(
                        RelationToBenefitType,
                        TelveTro.Common.DataSetTools.BuildRelationName(_TableName, BenefitTypeKey.ColumnName, BenefitTypeEntity._TableName, BenefitTypeEntity.BenefitTypeKey.ColumnName),
                        StringComparison.Ordinal
                    ) != 0)
                    {
                        throw new InvalidOperationException("RelationToBenefitType");
                    }
                }
				return _instance;
			}
		}

		private BenefitEntity() { }

        public override void AddRelations(DataSet ds)
        {
            // Benefit_Type is the parent and this table the child; this call's argument order is
            // the reverse of the check above.
            TelveTro.Common.DataSetTools.AddRelation(
                ds,
                BenefitTypeEntity._TableName, BenefitTypeEntity.BenefitTypeKey.ColumnName,
                _TableName, BenefitTypeKey.ColumnName
            );
        }

        public override string TableName { get { return _TableName; } }
        public override string PrimaryKeyName { get { return BenefitKey.ColumnName; } }
        /// <summary>
        /// Reads use Benefit_View, while TableName stays the base table Benefit.
        /// </summary>
        public override string ReadSource { get { return "Benefit_View"; } }

        public override bool HasIdentifier { get { return true; } }
        public override string IdentifierName { get { return Description.ColumnName; } }

        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                // Rebuilt on each read; the entries are in alphabetical order by child table name.
                return new RelatedTableEntryCollection(new RelatedTableEntry[]
                {
                    new RelatedTableEntry("Accruable_Benefit", "benefit_KEY", BenefitEntity._TableName, BenefitKey.ColumnName),
                    new RelatedTableEntry("Accruable_Benefit_Allowance_By_Month", "benefit_KEY", BenefitEntity._TableName, BenefitKey.ColumnName),
                    new RelatedTableEntry("Accruable_Benefit_Allowance_By_Staff_Level", "benefit_KEY", BenefitEntity._TableName, BenefitKey.ColumnName),
                    new RelatedTableEntry("Benefit_Factor", "benefit_KEY", BenefitEntity._TableName, BenefitKey.ColumnName),
                    new RelatedTableEntry("Schedule_Item", "benefit_KEY", BenefitEntity._TableName, BenefitKey.ColumnName),
                    new RelatedTableEntry("Staff_Benefit", "benefit_KEY", BenefitEntity._TableName, BenefitKey.ColumnName)
                });
            }
        }

        #region column descriptors ...
        public static readonly DataColumnDescriptor BenefitKey = new DataColumnDescriptor("benefit_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.IgnoreChanges);
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.IgnoreChanges);
        /// <summary>
        /// Passes 2 in the sixth argument, where the other foreign-key descriptors pass
        /// DBNull.Value.
        /// </summary>
        public static readonly DataColumnDescriptor BenefitTypeKey = new DataColumnDescriptor("benefit_type_KEY", SqlDbType.Int, 10, 0, null, 2, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor Active = new DataColumnDescriptor("active", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Passes a plain 0 for the options, not a named DataColumnDescriptorOptions value.
        /// </summary>
        public static readonly DataColumnDescriptor RecurrenceRule = new DataColumnDescriptor("recurrence_rule", SqlDbType.NVarChar, 1073741823, 0, string.Intern("Latin1_General_CI_AS"), "", 0);
        public static readonly DataColumnDescriptor UseMaximumCarryover = new DataColumnDescriptor("use_maximum_carryover", SqlDbType.Bit, 1, 0, null, false, 0);
        public static readonly DataColumnDescriptor MaximumCarryover = new DataColumnDescriptor("maximum_carryover", SqlDbType.Decimal, 9, 2, null, 0, DataColumnDescriptorOptions.None);
        /// <summary>
        /// The only column here flagged RejectEmptyString; it is also the IdentifierName.
        /// </summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.RejectEmptyString);
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if ((_columnDescriptors == null))
                {
                    // Cached in the static field after first use; the array order sets the column
                    // order.
                    _columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] { BenefitKey, UpdateStaffKey, UpdateDateUtc, BenefitTypeKey, Active, RecurrenceRule, UseMaximumCarryover, MaximumCarryover, Description });
                }
                return _columnDescriptors;
            }
        }
        private static DataColumnDescriptorCollection _columnDescriptors;
        #endregion

        public override bool PersistChanges { get { return true; } }
        /// <summary>
        /// Explicit false rather than null.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride { get { return false; } }
	}
}
