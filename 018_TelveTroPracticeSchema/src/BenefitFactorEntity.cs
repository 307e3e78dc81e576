/*
 * Describes the Benefit_Factor table as a single EntityBase instance. Each row links a benefit and
 * an entry type to a factor over a month-and-day span. The first read of Instance checks the two
 * hard-coded relation names, Benefit first and then Benefit_Entry_Type, against the names
 * DataSetTools builds. AddRelations adds the same two links to a DataSet in that order. Reads go
 * through Benefit_Factor_View, and the twelve column descriptors are gathered lazily into a cached
 * collection.
 */
using System;
using System.Data;

using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    [CLSCompliant(false)]
	public class BenefitFactorEntity : EntityBase
	{
        private static readonly BenefitFactorEntity _instance = new BenefitFactorEntity();
        /// <summary>
        /// Static flag that limits both relation-name checks to the first read of Instance.
        /// </summary>
        private static bool _performedSanityCheck;

        public const string _TableName = "Benefit_Factor";
        public const string RelationToBenefit = "FK_Benefit_Factor__Benefit";
		/// <summary>
		/// Compared second, so it is reached only if RelationToBenefit has already matched.
		/// </summary>
		public const string RelationToBenefitEntryType = "FK_Benefit_Factor__Benefit_Entry_Type";

		public static BenefitFactorEntity Instance
		{
			get
			{
                if (!_performedSanityCheck)
                {
                    // Set before the comparisons, so after one throw, later reads skip the checks
                    // and return the instance.
                    _performedSanityCheck = true;
                    if (string.Compare(
                        RelationToBenefit,
                        TelveTro.Common.DataSetTools.BuildRelationName(_TableName, BenefitKey.ColumnName, BenefitEntity._TableName, BenefitEntity.BenefitKey.ColumnName),
                        StringComparison.Ordinal
                    ) != 0)
                    {
                        throw new InvalidOperationException("RelationToBenefit");
                    }
                    // Built from this table's benefit_entry_type_KEY against
                    // BenefitEntryTypeEntity's key column, in the same child-then-parent order.
                    if (string.Compare(
                        RelationToBenefitEntryType,
                        TelveTro.Common.DataSetTools.BuildRelationName(_TableName, BenefitEntryTypeKey.ColumnName, BenefitEntryTypeEntity._TableName, BenefitEntryTypeEntity.BenefitEntryTypeKey.ColumnName),
                        StringComparison.Ordinal
                    ) != 0)
                    {
                        throw new InvalidOperationException("RelationToBenefitEntryType");
                    }
                }
				return _instance;
			}
		}

		private BenefitFactorEntity() { }

        public override void AddRelations(DataSet ds)
        {
            // Parent table and key go first and this child table last; the Benefit link is added
            // before the entry-type link.
            TelveTro.Common.DataSetTools.AddRelation(
                ds,
                BenefitEntity._TableName, BenefitEntity.BenefitKey.ColumnName,
                _TableName, BenefitKey.ColumnName
            );
            TelveTro.Common.DataSetTools.AddRelation(
                ds,
                BenefitEntryTypeEntity._TableName, BenefitEntryTypeEntity.BenefitEntryTypeKey.ColumnName,
                _TableName, BenefitEntryTypeKey.ColumnName
            );
        }

        public override string TableName { get { return _TableName; } }
        public override string PrimaryKeyName { get { return BenefitFactorKey.ColumnName; } }
        /// <summary>
        /// Reads come from Benefit_Factor_View, not the Benefit_Factor base table.
        /// </summary>
        public override string ReadSource { get { return "Benefit_Factor_View"; } }

        #region column descriptors ...
        public static readonly DataColumnDescriptor BenefitFactorKey = new DataColumnDescriptor("benefit_factor_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.IgnoreChanges);
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.IgnoreChanges);
        public static readonly DataColumnDescriptor BenefitKey = new DataColumnDescriptor("benefit_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor BenefitEntryTypeKey = new DataColumnDescriptor("benefit_entry_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor Factor = new DataColumnDescriptor("factor", SqlDbType.Decimal, 9, 2, null, 0, DataColumnDescriptorOptions.None);
        /// <summary>
        /// From month and day pass DBNull.Value in the sixth argument and are flagged
        /// RejectEmptyString, even though both are Int columns.
        /// </summary>
        public static readonly DataColumnDescriptor FromMonth = new DataColumnDescriptor("from_month", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.RejectEmptyString);
        public static readonly DataColumnDescriptor FromDay = new DataColumnDescriptor("from_day", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.RejectEmptyString);
        /// <summary>
        /// To month and day pass 12 and 31 in that argument, where the From pair passes
        /// DBNull.Value.
        /// </summary>
        public static readonly DataColumnDescriptor ToMonth = new DataColumnDescriptor("to_month", SqlDbType.Int, 10, 0, null, 12, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor ToDay = new DataColumnDescriptor("to_day", SqlDbType.Int, 10, 0, null, 31, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Two SmallDateTime columns carry the span in sortable form, each with the same
        /// RejectEmptyString flag as the From columns.
        /// </summary>
        public static readonly DataColumnDescriptor SortableFromDate = new DataColumnDescriptor("sortable_from_date", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.RejectEmptyString);
        public static readonly DataColumnDescriptor SortableToDate = new DataColumnDescriptor("sortable_to_date", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.RejectEmptyString);
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Null only until the first read; later calls return the same twelve-descriptor
                // collection.
                if ((_columnDescriptors == null))
                {
                    // The array order sets the column order: key, the update columns, the foreign
                    // keys, the factor, the From and To pairs, and the sortable dates.
                    _columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] { BenefitFactorKey, UpdateStaffKey, UpdateDateUtc, BenefitKey, BenefitEntryTypeKey, Factor, FromMonth, FromDay, ToMonth, ToDay, SortableFromDate, SortableToDate });
                }
                return _columnDescriptors;
            }
        }
        private static DataColumnDescriptorCollection _columnDescriptors;
        #endregion

        public override bool PersistChanges { get { return true; } }
        /// <summary>
        /// Explicit false instead of null for this nullable key override.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride { get { return false; } }
	}
}
