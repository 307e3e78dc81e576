/*
 * Describes the Staff_Status lookup table through one shared instance with two columns. Its key is
 * the column that Staff.staff_status_KEY refers to.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    [CLSCompliant(false)]
    public class StaffStatusEntity : EntityBase
    {
        private static readonly StaffStatusEntity _instance = new StaffStatusEntity();
        public const string _TableName = "Staff_Status";

        public static StaffStatusEntity Instance => _instance;

        /// <summary>
        /// Only the key carries the PrimaryKey option, so rows are matched on that
        /// value.
        /// </summary>
        public static readonly DataColumnDescriptor StaffStatusKey = new DataColumnDescriptor("staff_status_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.PrimaryKey);
        /// <summary>
        /// default(DataColumnDescriptorOptions) is the enum's zero value, written with default
        /// rather than a named member.
        /// </summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, String.Intern("Latin1_General_CI_AS"), "", default(DataColumnDescriptorOptions));

        private StaffStatusEntity()
        {
        }

        public override string TableName => _TableName;

        public override string PrimaryKeyName => StaffStatusKey;

        public override string ReadSource => _TableName;

        public override bool HasIdentifier => true;

        /// <summary>
        /// The Description text, not the key, is used as the identifier, as in
        /// Staff_Locator_Status.
        /// </summary>
        public override string IdentifierName => Description;

        /// <summary>
        /// Built fresh on every read. The single entry is Staff's staff_status_KEY column pointing
        /// at this table's key.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection(new[]
        {
            new RelatedTableEntry("Staff", "staff_status_KEY", _TableName, StaffStatusKey),
        });

        private static DataColumnDescriptorCollection _columnDescriptors;
        public override DataColumnDescriptorCollection ColumnDescriptors =>
            _columnDescriptors ?? (_columnDescriptors =
                new DataColumnDescriptorCollection(
                    new[]
                    {
                        StaffStatusKey,
                        Description,
                    }));

        /// <summary>
        /// False, as for Staff_Locator_Status. PrimaryKeyAutoNumberOverride below is an explicit
        /// false, not null.
        /// </summary>
        public override bool PersistChanges => false;

        public override bool? PrimaryKeyAutoNumberOverride => false;
    }
}
