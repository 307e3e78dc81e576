/*
 * Describes the Accruable_Benefit_Allowance_By_Staff_Level table as a single EntityBase instance,
 * with two foreign-key links: one to Benefit and one to Staff_Level. The first read of Instance
 * checks both hard-coded relation names, in order, against the names DataSetTools builds, and
 * throws on the first mismatch. AddRelations adds the same two links to a DataSet in that order.
 * The column descriptors are static fields, collected lazily into a shared collection. Reads use
 * the base table itself and not a view.
 */
using System;
using System.Data;

using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    [CLSCompliant(false)]
	public class AccruableBenefitAllowanceByStaffLevelEntity : EntityBase
	{
        /// <summary>
        /// Eagerly created sole instance; the private constructor stops any other from being made.
        /// </summary>
        private static readonly AccruableBenefitAllowanceByStaffLevelEntity _instance = new AccruableBenefitAllowanceByStaffLevelEntity();
        /// <summary>
        /// Static flag that limits the two relation-name checks to the first read of Instance.
        /// </summary>
        private static bool _performedSanityCheck;

        public const string _TableName = "Accruable_Benefit_Allowance_By_Staff_Level";
        public const string RelationToBenefit = "FK_Accruable_Benefit_Allowance_By_Staff_Level__Benefit";
		/// <summary>
		/// Checked second in Instance, so a bad RelationToBenefit throws before this one is ever
		/// compared.
		/// </summary>
		public const string RelationToStaffLevel = "FK_Accruable_Benefit_Allowance_By_Staff_Level__Staff_Level";

		public static AccruableBenefitAllowanceByStaffLevelEntity Instance
		{
			get
			{
                if (!_performedSanityCheck)
                {
                    // Set before either comparison, so a throw on the first read is not repeated;
                    // later reads return the instance unchecked.
                    _performedSanityCheck = true;
                    if (string.Compare(
                        RelationToBenefit,
                        TelveTro.Common.DataSetTools.BuildRelationName(_TableName, BenefitKey.ColumnName, BenefitEntity._TableName, BenefitEntity.BenefitKey.ColumnName),
                        StringComparison.Ordinal
                    ) != 0)
                    {
                        throw new InvalidOperationException("RelationToBenefit");
                    }
                    // Built from this table's staff_level_KEY and StaffLevelEntity's key column,
                    // in the same child-then-parent order as the Benefit check.
                    if (string.Compare(
                        RelationToStaffLevel,
                        TelveTro.Common.DataSetTools.BuildRelationName(_TableName, StaffLevelKey.ColumnName, StaffLevelEntity._TableName, StaffLevelEntity.StaffLevelKey.ColumnName),
                        StringComparison.Ordinal
                    ) != 0)
                    {
                        throw new InvalidOperationException("RelationToStaffLevel");
                    }
                }
				return _instance;
			}
		}

		private AccruableBenefitAllowanceByStaffLevelEntity() { }

        public override void AddRelations(DataSet ds)
        {
            // Each call passes the parent table and key first and this table's foreign-key column
            // last; Benefit is added before Staff_Level.
            TelveTro.Common.DataSetTools.AddRelation(
                ds,
                BenefitEntity._TableName, BenefitEntity.BenefitKey.ColumnName,
                _TableName, BenefitKey.ColumnName
            );
            TelveTro.Common.DataSetTools.AddRelation(
                ds,
                StaffLevelEntity._TableName, StaffLevelEntity.StaffLevelKey.ColumnName,
                _TableName, StaffLevelKey.ColumnName
            );
        }

        public override string TableName { get { return _TableName; } }
        public override string PrimaryKeyName { get { return AccruableBenefitAllowanceByStaffLevelKey.ColumnName; } }
        /// <summary>
        /// Unlike the by-month entity, reads come straight from the base table.
        /// </summary>
        public override string ReadSource { get { return AccruableBenefitAllowanceByStaffLevelEntity._TableName; } }

        #region column descriptors ...
        public static readonly DataColumnDescriptor AccruableBenefitAllowanceByStaffLevelKey = new DataColumnDescriptor("accruable_benefit_allowance_by_staff_level_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.IgnoreChanges);
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.IgnoreChanges);
        public static readonly DataColumnDescriptor BenefitKey = new DataColumnDescriptor("benefit_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor StaffLevelKey = new DataColumnDescriptor("staff_level_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor Allowance = new DataColumnDescriptor("allowance", SqlDbType.Decimal, 9, 2, null, 0, 0);
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Null only until the first read; after that, every call returns the same
                // six-descriptor collection.
                if ((_columnDescriptors == null))
                {
                    // The array order sets the order of the columns: key, the two update columns,
                    // the two foreign keys, then allowance.
                    _columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] { AccruableBenefitAllowanceByStaffLevelKey, UpdateStaffKey, UpdateDateUtc, BenefitKey, StaffLevelKey, Allowance });
                }
                return _columnDescriptors;
            }
        }
        private static DataColumnDescriptorCollection _columnDescriptors;
        #endregion

        public override bool PersistChanges { get { return true; } }
        /// <summary>
        /// Explicit false instead of null for the nullable key override.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride { get { return false; } }
	}
}
