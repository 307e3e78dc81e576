/*
 * Describes the Ledger_Entry_Aging table, whose rows are tied to a client by client_KEY. Column
 * names are public string constants, used both by the descriptors and by AddRelations.
 * AddRelations joins the table to Client, and ColumnDescriptors caches six descriptors built with
 * a different constructor overload from the other entities. Instance returns the shared object
 * without any relation-name check.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    [UsedImplicitly,CLSCompliant(false)]
    public class LedgerEntryAgingEntity : EntityBase
    {
        /// <summary>
        /// Created at type initialisation; the private constructor keeps it the only instance.
        /// </summary>
        private static readonly LedgerEntryAgingEntity instance = new LedgerEntryAgingEntity();

        private LedgerEntryAgingEntity()
        { }

        public static LedgerEntryAgingEntity Instance
        {
            get
            {
                return instance;
            }
        }

        public const string _TableName = "Ledger_Entry_Aging";


		#region Relationship Constants 
		/// <summary>
		/// Unlike the constants in the Interaction entities, this one is not checked against
		/// BuildRelationName when Instance is read.
		/// </summary>
		public const string RelationToClient = "FK_Ledger_Entry_Aging__Client";
		#endregion 

		/// <summary>
		/// Plain column-name strings. The descriptor fields below are built from them and take the
		/// ColumnDescriptor suffix.
		/// </summary>
		public const string LedgerEntryAgingKey = "ledger_entry_aging_KEY";
		public const string LowerDate = "lower_date";
		public const string UpperDate = "upper_date";
		public const string ClientKey = "client_KEY";
		public const string OpenDate = "open_date";
		public const string PostedOpenAmount = "posted_open_amount";

        /// <summary>
        /// This overload takes a default and two booleans, with no collation and no option flags.
        /// Only the key passes false for the first flag, and only the amount passes false for the
        /// second.
        /// </summary>
        public static readonly DataColumnDescriptor LedgerEntryAgingKeyColumnDescriptor = new DataColumnDescriptor(LedgerEntryAgingKey, SqlDbType.Int, 10, 0, DBNull.Value, false, true);
        public static readonly DataColumnDescriptor ClientKeyColumnDescriptor = new DataColumnDescriptor(ClientKey, SqlDbType.Int, 10, 0, DBNull.Value, true, true);
        /// <summary>
        /// The three date columns are SmallDateTime with precision 16 and scale 0, which is minute
        /// resolution.
        /// </summary>
        public static readonly DataColumnDescriptor LowerDateColumnDescriptor = new DataColumnDescriptor(LowerDate, SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);
        public static readonly DataColumnDescriptor UpperDateColumnDescriptor = new DataColumnDescriptor(UpperDate, SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);
        public static readonly DataColumnDescriptor OpenDateColumnDescriptor = new DataColumnDescriptor(OpenDate, SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);
        /// <summary>
        /// Decimal(17,2): up to 15 digits before the decimal point and 2 after.
        /// </summary>
        public static readonly DataColumnDescriptor PostedOpenAmountColumnDescriptor = new DataColumnDescriptor(PostedOpenAmount, SqlDbType.Decimal, 17, 2, DBNull.Value, true, false);

		#region Relations
        /// <summary>
        /// Uses ClientKey for both the parent and the child column, so Client's key column must
        /// also be named client_KEY.
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            DataSetTools.AddRelation(ds,
                ClientEntity._TableName,
                ClientKey,
                _TableName,
                ClientKey);
        }
		#endregion 

		#region IEntity implementation

        public override string TableName { get { return _TableName; } }
        /// <summary>
        /// Uses the constant directly, since this entity names its columns by string.
        /// </summary>
        public override string PrimaryKeyName { get { return LedgerEntryAgingKey; } }
        
        private static DataColumnDescriptorCollection _columnDescriptors;
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Cached on the first read. The implicitly typed array lists the six descriptors
                // in order.
                return _columnDescriptors ??
                    (_columnDescriptors =
                     new DataColumnDescriptorCollection(new [] {
LedgerEntryAgingKeyColumnDescriptor,
ClientKeyColumnDescriptor,
LowerDateColumnDescriptor,
UpperDateColumnDescriptor,
OpenDateColumnDescriptor,
PostedOpenAmountColumnDescriptor
}));}
        }

        public override bool PersistChanges
        {
            get
            {
                // False; this entity also doesn't override ReadSource or
                // PrimaryKeyAutoNumberOverride.
                return false;
            }
        }

		#endregion
	}
}
