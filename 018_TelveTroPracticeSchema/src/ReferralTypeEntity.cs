/*
 * Describes the Referral_Type lookup table through one shared instance with a ReadOnly key and a
 * ReadOnly description. The key descriptor is the primary key and the target of the link from
 * Client, and the description is the identifier. ColumnDescriptors caches both descriptors in a
 * static collection on first read. PersistChanges and PrimaryKeyAutoNumberOverride both return
 * false.
 */
using System.Data;
using TelveTro.Common.DataService;
using System;

namespace TelveTro.PracticeSchema
{   
    [System.CLSCompliant(false)]
    public class ReferralTypeEntity : EntityBase
    {
        #region ReferralTypeEntityContants

        public const string _TableName = "Referral_Type";

        #endregion

        #region Private Properties
        private static readonly ReferralTypeEntity _instance = new ReferralTypeEntity();

        private static DataColumnDescriptorCollection _columnDescriptors = null;

        #endregion

        #region Constructors
        private ReferralTypeEntity()
        {
        }
        #endregion

        #region Public Properties

        public static ReferralTypeEntity Instance
        {
            get { return _instance; }
        }

        public override string TableName
        {
            get { return _TableName; }
        }
        public override string PrimaryKeyName
        {
            get { return ReferralTypeKey; }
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
                // New collection on every read; Client.referral_type_KEY points at this table's
                // key, unlike Referral_Source, whose Client column carries a referred_by__ prefix.
                return new RelatedTableEntryCollection(
                    new[]
					{
                        new RelatedTableEntry(@"Client", @"referral_type_KEY", _TableName, ReferralTypeKey)
                    });
            }
        }

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // Cached after the first read, key before description.
                    _columnDescriptors = new DataColumnDescriptorCollection(
                        new[] {ReferralTypeKey, Description});
                }
                return _columnDescriptors;
            }
        }

        public override bool PersistChanges
        {
            get { return false; }
        }
        

        /// <summary>
        /// A non-null false, the same as the other ReadOnly lookups in this schema.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride
        {
            get { return false; }
        }
        
        #endregion

        #region Columns

        /// <summary>
        /// Both descriptors are ReadOnly; the 250-character description uses the case-insensitive,
        /// accent-sensitive Latin1_General_CI_AS collation.
        /// </summary>
        public static readonly DataColumnDescriptor ReferralTypeKey = new DataColumnDescriptor(
            "referral_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor(
            "description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.ReadOnly);

        #endregion
    }
}
