/*
 * Describes the two-column Staff_Locator_Status table through one shared instance. Its key is the
 * column that Staff_Locator.staff_locator_status_KEY refers to and that
 * StaffLocatorEntity.AddRelations links to.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    [CLSCompliant(false)]
    public class StaffLocatorStatusEntity : EntityBase
    {
        private static readonly StaffLocatorStatusEntity _instance = new StaffLocatorStatusEntity();
        public const string _TableName = "Staff_Locator_Status";

        public static StaffLocatorStatusEntity Instance => _instance;

        /// <summary>
        /// Both this column and Description carry the PrimaryKey option, unlike the None used on
        /// the keys of the entities here that persist changes.
        /// </summary>
        public static readonly DataColumnDescriptor StaffLocatorStatusKey = new DataColumnDescriptor("staff_locator_status_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.PrimaryKey);
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.PrimaryKey);

        private StaffLocatorStatusEntity()
        {
        }

        public override string TableName => _TableName;

        public override string PrimaryKeyName => StaffLocatorStatusKey;

        public override string ReadSource => _TableName; 

        public override bool HasIdentifier => true;

        /// <summary>
        /// The Description text, not the numeric key, serves as the identifier column.
        /// </summary>
        public override string IdentifierName => Description;

        public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection(new[]
        {
            new RelatedTableEntry("Staff_Locator", "staff_locator_status_KEY", _TableName, StaffLocatorStatusKey),
        });

        private static DataColumnDescriptorCollection _columnDescriptors;
        public override DataColumnDescriptorCollection ColumnDescriptors =>
            _columnDescriptors ?? (_columnDescriptors =
                new DataColumnDescriptorCollection(
                    new[]
                    {
                        StaffLocatorStatusKey,
                        Description,
                    }));

        /// <summary>
        /// False here, where StaffLocatorEntity returns true. The nullable override below is set to
        /// an explicit false rather than left null.
        /// </summary>
        public override bool PersistChanges => false;

        public override bool? PrimaryKeyAutoNumberOverride => false;
    }
}
