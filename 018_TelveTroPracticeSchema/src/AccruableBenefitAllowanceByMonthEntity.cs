/*
 * Describes the Accruable_Benefit_Allowance_By_Month table to the data service through a single
 * EntityBase instance. It supplies the table name, the view that reads come from, the primary key,
 * seven column descriptors and one foreign-key link to Benefit. On the first read of Instance, a
 * hard-coded relation name is checked against the name DataSetTools builds from the table and
 * column names. AddRelations adds the same Benefit-to-this-table link to a DataSet.
 */
using System;
using System.Data;

using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    [CLSCompliant(false)]
	public class AccruableBenefitAllowanceByMonthEntity : EntityBase
	{
        /// <summary>
        /// Built by the static initializer before any getter runs, so Instance never returns null;
        /// the private constructor keeps this the only instance.
        /// </summary>
        private static readonly AccruableBenefitAllowanceByMonthEntity _instance = new AccruableBenefitAllowanceByMonthEntity();
        /// <summary>
        /// Static flag that makes the relation-name check in Instance run only on the first read.
        /// </summary>
        private static bool _performedSanityCheck;

        public const string _TableName = "Accruable_Benefit_Allowance_By_Month";
        /// <summary>
        /// Must match, by ordinal comparison, what BuildRelationName returns for this table's
        /// benefit_KEY against Benefit's benefit_KEY, or Instance throws.
        /// </summary>
        public const string RelationToBenefit = "FK_Accruable_Benefit_Allowance_By_Month__Benefit";

		public static AccruableBenefitAllowanceByMonthEntity Instance
		{
			get
			{
                if (!_performedSanityCheck)
                {
                    // The flag is set before the comparison runs, so if the check throws once,
                    // later reads skip it and return the instance.
                    _performedSanityCheck = true;
                    if (string.Compare(
                        RelationToBenefit,
                        TelveTro.Common.DataSetTools.BuildRelationName(_TableName, BenefitKey.ColumnName, BenefitEntity._TableName, BenefitEntity.BenefitKey.ColumnName),
                        StringComparison.Ordinal
                    ) != 0)
                    {
                        // The message is the name of the constant that failed the check, which
                        // shows which relation name is out of step.
                        throw new InvalidOperationException("RelationToBenefit");
                    }
                }
				return _instance;
			}
		}

		private AccruableBenefitAllowanceByMonthEntity() { }

        public override void AddRelations(DataSet ds)
        {
            // The parent table and column come first and this child table second, the reverse of
            // the argument order BuildRelationName gets in Instance.
            TelveTro.Common.DataSetTools.AddRelation(
                ds,
                BenefitEntity._TableName, BenefitEntity.BenefitKey.ColumnName,
                _TableName, BenefitKey.ColumnName
            );
        }

        public override string TableName { get { return _TableName; } }
        public override string PrimaryKeyName { get { return AccruableBenefitAllowanceByMonthKey.ColumnName; } }
        /// <summary>
        /// Reads come from a view, while TableName still names the base table.
        /// </summary>
        public override string ReadSource { get { return "Accruable_Benefit_Allowance_By_Month_View"; } }

        #region column descriptors ...
        public static readonly DataColumnDescriptor AccruableBenefitAllowanceByMonthKey = new DataColumnDescriptor("accruable_benefit_allowance_by_month_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.IgnoreChanges);
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.IgnoreChanges);
        public static readonly DataColumnDescriptor BenefitKey = new DataColumnDescriptor("benefit_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor FromMonth = new DataColumnDescriptor("from_month", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.RejectEmptyString);
        public static readonly DataColumnDescriptor ToMonth = new DataColumnDescriptor("to_month", SqlDbType.Int, 10, 0, null, DBNull.Value, 0);
        public static readonly DataColumnDescriptor Allowance = new DataColumnDescriptor("allowance", SqlDbType.Decimal, 9, 2, null, 0, DataColumnDescriptorOptions.None);
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Built on first access and then kept in the static field; the array order sets
                // the order of columns in the collection.
                if ((_columnDescriptors == null))
                {
                    _columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] { AccruableBenefitAllowanceByMonthKey, UpdateStaffKey, UpdateDateUtc, BenefitKey, FromMonth, ToMonth, Allowance });
                }
                return _columnDescriptors;
            }
        }
        private static DataColumnDescriptorCollection _columnDescriptors;
        #endregion

        public override bool PersistChanges { get { return true; } }
        /// <summary>
        /// Gives an explicit false rather than null for this nullable override.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride { get { return false; } }
	}
}
