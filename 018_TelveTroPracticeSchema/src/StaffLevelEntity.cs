/*
 * Describes the Staff_Level table to the data service through one shared EntityBase instance. That
 * instance carries six column descriptors, the key and identifier columns, and the two tables
 * whose staff_level_KEY column refers back to this one. Callers read the static Instance and the
 * static descriptors. The overridden properties give EntityBase the table name, key, read source
 * and a column list that is built once and cached.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    [CLSCompliant(false)]
    public class StaffLevelEntity : EntityBase
    {
        /// <summary>
        /// Created during type initialization, and the constructor is private, so this is the only
        /// instance. Descriptor fields declared below are still null while the empty constructor
        /// runs.
        /// </summary>
        private static readonly StaffLevelEntity _instance = new StaffLevelEntity();
        public const string _TableName = "Staff_Level";

        public static StaffLevelEntity Instance => _instance;

        public static readonly DataColumnDescriptor StaffLevelKey = new DataColumnDescriptor("staff_level_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDbNull);
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDbNull);
        /// <summary>
        /// Latin1_General_CI_AS is a case-insensitive, accent-sensitive SQL Server collation. This
        /// string column defaults to an empty string, where the int and date columns above default
        /// to DBNull.Value.
        /// </summary>
        public static readonly DataColumnDescriptor StaffLevelId = new DataColumnDescriptor("staff_level_id", SqlDbType.NVarChar, 11, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
        /// <summary>
        /// Uses VarChar with the case-sensitive Latin1_General_CS_AS collation, unlike the
        /// case-insensitive NVarChar columns above.
        /// </summary>
        public static readonly DataColumnDescriptor StaffLevelIdSortable = new DataColumnDescriptor("staff_level_id_sortable", SqlDbType.VarChar, 48, 0, String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.None);

        private StaffLevelEntity()
        {
        }

        public override string TableName => _TableName;

        /// <summary>
        /// Returns a string from a descriptor, so it depends on DataColumnDescriptor converting
        /// implicitly to string. IdentifierName below does the same.
        /// </summary>
        public override string PrimaryKeyName => StaffLevelKey;

        public override string ReadSource => _TableName; 

        public override bool HasIdentifier => true;

        public override string IdentifierName => StaffLevelId;

        /// <summary>
        /// Built anew on every read, unlike ColumnDescriptors. Each entry pairs a referring table
        /// and its staff_level_KEY column with this table's key.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection(new[]
        {
            new RelatedTableEntry("Accruable_Benefit_Allowance_By_Staff_Level", "staff_level_KEY", _TableName, StaffLevelKey),
            new RelatedTableEntry("Staff", "staff_level_KEY", _TableName, StaffLevelKey),
        });

        private static DataColumnDescriptorCollection _columnDescriptors;
        /// <summary>
        /// Built on the first read and kept in a static field, so later reads return the same
        /// collection. The array order is the order of columns in it.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors =>
            _columnDescriptors ?? (_columnDescriptors =
                new DataColumnDescriptorCollection(
                    new[]
                    {
                        StaffLevelKey,
                        UpdateStaffKey,
                        UpdateDateUtc,
                        StaffLevelId,
                        Description,
                        StaffLevelIdSortable,
                    }));

        public override bool PersistChanges => true;
    }
}
