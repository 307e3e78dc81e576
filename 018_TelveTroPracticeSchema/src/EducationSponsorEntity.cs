/*
 * Describes the Education_Sponsor table to the shared entity framework through a single EntityBase
 * instance. Instance returns it without a sanity check, and the class adds no DataSet relation.
 * RelatedTables states that Schedule_Item refers to this table by education_sponsor_KEY. Rows are
 * identified by the sponsor id rather than the description. The columns include update tracking
 * and a separate sortable form of the id.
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
    public class EducationSponsorEntity : EntityBase
    {
        #region Construction
        
        private static readonly EducationSponsorEntity _instance = new EducationSponsorEntity();

        public static EducationSponsorEntity Instance
        {
            get
            {
                // No relation constants exist, so there is nothing to verify before returning the
                // instance.
                return _instance;
            }
        }

        private EducationSponsorEntity()
        {
        }

        #endregion

        #region Overrides


        public override string TableName => _TableName;
        public const string _TableName = "Education_Sponsor";

        public override string PrimaryKeyName => EducationSponsorKey;

        public override string ReadSource => _TableName;

        public override bool HasIdentifier => true;

        /// <summary>
        /// The identifier is the short sponsor id column, not Description.
        /// </summary>
        public override string IdentifierName => EducationSponsorId;

        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                // A fresh collection is built on every call, with one entry pairing
                // Schedule_Item's sponsor key column with this table's key.
                return new RelatedTableEntryCollection(new [] { new RelatedTableEntry(ScheduleItemEntity._TableName, EducationSponsorKey, _TableName, EducationSponsorKey) });
            }
        }

        private static DataColumnDescriptorCollection _columnDescriptors;

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // Built on the first call and cached. The order runs key, update columns, id,
                    // description, then sortable id.
                    _columnDescriptors = new DataColumnDescriptorCollection(new [] { EducationSponsorKey,UpdateStaffKey,UpdateDateUtc,EducationSponsorId,Description,EducationSponsorIdSortable });
                }

                return _columnDescriptors;
            }
        }

        /// <summary>
        /// Unlike the other entities here, this class does not override
        /// PrimaryKeyAutoNumberOverride, so the base value applies.
        /// </summary>
        public override bool PersistChanges => true;

        #endregion

        public static readonly DataColumnDescriptor EducationSponsorKey = new DataColumnDescriptor("education_sponsor_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Left out of updates, like UpdateDateUtc below.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IgnoreForUpdate);
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.IgnoreForUpdate);
        public static readonly DataColumnDescriptor EducationSponsorId = new DataColumnDescriptor("education_sponsor_id", SqlDbType.NVarChar, 11, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
        /// <summary>
        /// Declared as VarChar with length 48 and collation Latin1_General_CS_AS, where the other
        /// text columns use NVarChar with Latin1_General_CI_AS.
        /// </summary>
        public static readonly DataColumnDescriptor EducationSponsorIdSortable = new DataColumnDescriptor("education_sponsor_id_sortable", SqlDbType.VarChar, 48, 0, string.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.None);

    }
}
