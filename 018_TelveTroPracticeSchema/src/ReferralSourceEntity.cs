/*
 * Describes the Referral_Source table through one shared, persisted instance with five columns,
 * the description as identifier and a link from Client. The column descriptor fields double as
 * PrimaryKeyName and IdentifierName. ColumnDescriptors builds the collection of those fields once
 * and caches it in a static field. Alongside the key, update and description columns shared with
 * Recurring_Bill, this table carries a row_version timestamp column.
 */
using System.Data;
using TelveTro.Common.DataService;
using System;

namespace TelveTro.PracticeSchema
{   
    [System.CLSCompliant(false)]
    public class ReferralSourceEntity : EntityBase
    {
        #region ReferralSourceEntityContants

        public const string _TableName = "Referral_Source";

        #endregion

        #region Private Properties
        private static readonly ReferralSourceEntity _instance = new ReferralSourceEntity();

        private static DataColumnDescriptorCollection _columnDescriptors = null;

        #endregion

        #region Constructors
        private ReferralSourceEntity()
        {
        }
        #endregion

        #region Public Properties

        public static ReferralSourceEntity Instance
        {
            get { return _instance; }
        }

        public override string TableName
        {
            get { return _TableName; }
        }
        public override string PrimaryKeyName
        {
            get { return ReferralSourceKey; }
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
        /// The Client column is referred_by__referral_source_KEY, not referral_source_KEY, and the
        /// entry must keep that exact name. The collection is rebuilt on every read.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                return new RelatedTableEntryCollection(
                    new[]
					{
                        new RelatedTableEntry(@"Client", @"referred_by__referral_source_KEY", _TableName, ReferralSourceKey)
                    });
            }
        }

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // First read builds the cache; row_version is the last of the five entries.
                    _columnDescriptors = new DataColumnDescriptorCollection(
                        new[] {ReferralSourceKey, UpdateStaffKey, UpdateDateUtc, Description, RowVersion});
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

        public static readonly DataColumnDescriptor ReferralSourceKey = new DataColumnDescriptor(
            "referral_source_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor(
            "update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor(
            "update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor(
            "description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);

        /// <summary>
        /// SQL Server assigns timestamp (rowversion) values itself on each insert and update, so
        /// precision and scale are 0 and the default is DBNull.Value; the column is marked
        /// AllowDBNull.
        /// </summary>
        public static readonly DataColumnDescriptor RowVersion = new DataColumnDescriptor(
            "row_version", SqlDbType.Timestamp, 0, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

        #endregion
    }
}
