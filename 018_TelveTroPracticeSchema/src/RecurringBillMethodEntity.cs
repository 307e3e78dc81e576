/*
 * Describes the Recurring_Bill_Method lookup table through one shared instance with two columns, a
 * key and a description, both marked ReadOnly. The key descriptor serves as PrimaryKeyName and as
 * the target of the link from Engagement. The description descriptor serves as IdentifierName.
 * ColumnDescriptors builds the pair once and caches it. PersistChanges and
 * PrimaryKeyAutoNumberOverride both return false.
 */
using System.Data;
using TelveTro.Common.DataService;
using System;

namespace TelveTro.PracticeSchema
{   
    [System.CLSCompliant(false)]
    public class RecurringBillMethodEntity : EntityBase
    {
        #region RecurringBillMethodEntityContants

        public const string _TableName = "Recurring_Bill_Method";

        #endregion

        #region Private Properties
        private static readonly RecurringBillMethodEntity _instance = new RecurringBillMethodEntity();

        private static DataColumnDescriptorCollection _columnDescriptors = null;

        #endregion

        #region Constructors
        private RecurringBillMethodEntity()
        {
        }
        #endregion

        #region Public Properties

        public static RecurringBillMethodEntity Instance
        {
            get { return _instance; }
        }

        public override string TableName
        {
            get { return _TableName; }
        }
        public override string PrimaryKeyName
        {
            get { return RecurringBillMethodKey; }
        }

        public override string ReadSource
        {
            get { return _TableName; }
        }

        public override bool HasIdentifier
        {
            get { return true; }
        }

        public override string IdentifierName
        {
            get { return Description; }
        }

        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                // Rebuilt on every read; the entry ties Engagement's recurring_bill_method_KEY
                // column to this table's key descriptor.
                return new RelatedTableEntryCollection(
                    new[]
					{
                        new RelatedTableEntry(@"Engagement", @"recurring_bill_method_KEY", _TableName, RecurringBillMethodKey)
                    });
            }
        }

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Cached after the first read, in key then description order.
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new DataColumnDescriptorCollection(
                        new[] {RecurringBillMethodKey, Description});
                }
                return _columnDescriptors;
            }
        }

        public override bool PersistChanges
        {
            get { return false; }
        }
        

        /// <summary>
        /// Returns a non-null false; the bool? type would also allow null, which this entity never
        /// returns.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride
        {
            get { return false; }
        }
        
        #endregion

        #region Columns

        /// <summary>
        /// Both columns are ReadOnly, where the persisted RecurringBill and ReferralSource
        /// descriptors use None or AllowDBNull.
        /// </summary>
        public static readonly DataColumnDescriptor RecurringBillMethodKey = new DataColumnDescriptor(
            "recurring_bill_method_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor(
            "description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.ReadOnly);

        #endregion
    }
}
