/*
 * Describes the Recurring_Bill table to the data layer through one shared, persisted instance. The
 * entity has four columns, its description serves as the identifier, and the Engagement table
 * links to it. Each column exists only as a DataColumnDescriptor field. That same field is
 * returned by PrimaryKeyName and IdentifierName, used as the key in the Engagement link, and
 * listed in the collection that ColumnDescriptors builds once and caches in a static field.
 */
using System.Data;
using TelveTro.Common.DataService;
using System;

namespace TelveTro.PracticeSchema
{   
    [System.CLSCompliant(false)]
    public class RecurringBillEntity : EntityBase
    {
        #region RecurringBillEntityContants

        public const string _TableName = "Recurring_Bill";

        #endregion

        #region Private Properties
        private static readonly RecurringBillEntity _instance = new RecurringBillEntity();

        private static DataColumnDescriptorCollection _columnDescriptors = null;

        #endregion

        #region Constructors
        private RecurringBillEntity()
        {
        }
        #endregion

        #region Public Properties

        public static RecurringBillEntity Instance
        {
            get { return _instance; }
        }

        public override string TableName
        {
            get { return _TableName; }
        }
        /// <summary>
        /// Returns a DataColumnDescriptor where a string is declared, which compiles only through
        /// the descriptor's implicit conversion to string.
        /// </summary>
        public override string PrimaryKeyName
        {
            get { return RecurringBillKey; }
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

        /// <summary>
        /// Built anew on every read, unlike ColumnDescriptors; the one entry pairs the Engagement
        /// column recurring_bill_KEY with this table's key descriptor.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                return new RelatedTableEntryCollection(
                    new[]
					{
                        new RelatedTableEntry(@"Engagement", @"recurring_bill_KEY", _TableName, RecurringBillKey)
                    });
            }
        }

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // The first read fills the static cache, and later reads return that same
                // collection in the order key, update staff, update date, description.
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new DataColumnDescriptorCollection(
                        new[] {RecurringBillKey, UpdateStaffKey, UpdateDateUtc, Description});
                }
                return _columnDescriptors;
            }
        }

        public override bool PersistChanges
        {
            get { return true; }
        }

        #endregion

        #region Columns

        /// <summary>
        /// Arguments run name, SQL type, precision, scale, collation, default and options; the key
        /// passes None, so unlike the two update columns it carries no AllowDBNull.
        /// </summary>
        public static readonly DataColumnDescriptor RecurringBillKey = new DataColumnDescriptor(
            "recurring_bill_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor(
            "update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor(
            "update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

        /// <summary>
        /// Latin1_General_CI_AS is a case-insensitive, accent-sensitive collation; 250 characters,
        /// defaulting to an empty string, and also returned as IdentifierName.
        /// </summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor(
            "description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);

        #endregion
    }
}
