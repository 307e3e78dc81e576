namespace TelveTro.PracticeSchema {
    using System;
    using TelveTro.Common.DataService;

    /// <summary>
    ///   Represents the Department table in the Practice data service.
    /// </summary>
    [CLSCompliant(false)]
    public class DepartmentEntity : EntityBase {

        #region Constructors

        /// <summary>
        ///  Let them invoke the class statically via the Instance property.
        /// </summary>
        private DepartmentEntity () {
        }
        #endregion

        #region Properties

        /// <summary>
        ///  Implementation of <see cref="IDataEntity.Instance">DataEntity.Instance</see>.
        /// </summary>
        public static DepartmentEntity Instance {
            // Every caller gets this one shared object, created when the class is first used; the
            // private constructor means no other instance can exist.
            get { return DepartmentEntity._instance; }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.TableName">DataEntity.TableName</see>.
        /// </summary>
        public override string TableName {
            // This is the name used for writes. ReadSource below gives the source used for reads.
            get { return DepartmentEntity._TableName; }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.PrimaryKeyName">DataEntity.PrimaryKeyName</see>.
        /// </summary>
        public override string PrimaryKeyName {
            // A column descriptor is returned where a string is expected, so its conversion to
            // string supplies the key column name, department_KEY.
            get { return DepartmentEntity.DepartmentKey; }
        }

        /// <summary>
        ///  Normally, table name.  However, in some cases (e.g. User), this is a view or other construct from which the underlying data should be selected.
        /// </summary>
        public override String ReadSource {
            // Reads and writes both use the Department table itself, unlike entities whose
            // ReadSource names a view.
            get { return _TableName; }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.HasIdentifier">DataEntity.HasIdentifier</see>.
        /// </summary>
        public override bool HasIdentifier {
            // Department rows carry a human-readable identifier, so IdentifierName below must name
            // a real column.
            get { return true; }
        }
        
        /// <summary>
        ///  Implementation of <see cref="EntityBase.IdentifierName">DataEntity.IdentifierName</see>.
        /// </summary>
        public override string IdentifierName {
            // department_id is the identifier, not description. It is at most 11 characters,
            // case-insensitive (CI_AS) and defaults to an empty string.
            get { return DepartmentEntity.DepartmentId; }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.RelatedTables">DataEntity.RelatedTables</see>.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables {

            // A new collection is built on every read. Callers may change the result without
            // affecting later reads, but each read allocates.
            get {
                // Project, Project_Template and Staff each point at Department through their own
                // department_KEY column. Removing an entry hides that dependency from whatever
                // walks these links.
                return new RelatedTableEntryCollection(new RelatedTableEntry[] {
                    new RelatedTableEntry("Project", "department_KEY", DepartmentEntity._TableName, DepartmentEntity.DepartmentKey),
                    new RelatedTableEntry("Project_Template", "department_KEY", DepartmentEntity._TableName, DepartmentEntity.DepartmentKey),
                    new RelatedTableEntry("Staff", "department_KEY", DepartmentEntity._TableName, DepartmentEntity.DepartmentKey)
                });
            }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.ColumnDescriptors">DataEntity.ColumnDescriptors</see>.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors {
            // The collection is built on the first read and then shared by all callers. Adding a
            // column here also requires its static descriptor below.
            get {
                // The descriptors are static readonly fields and are already set when this runs,
                // so the array never holds nulls.
                if (DepartmentEntity._columnDescriptors == null) {
                    DepartmentEntity._columnDescriptors = new DataColumnDescriptorCollection(
                        new DataColumnDescriptor[] {
                            DepartmentEntity.DepartmentKey,
                            DepartmentEntity.UpdateStaffKey,
                            DepartmentEntity.UpdateDateUtc,
                            DepartmentEntity.DepartmentId,
                            DepartmentEntity.Description,
                            DepartmentEntity.DepartmentIdSortable
                        }
                    );
                }
                // Later reads return the same cached instance, so anything that changes it affects
                // every caller.
                return DepartmentEntity._columnDescriptors;
            }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.PersistChanges">DataEntity.PersistChanges</see>.
        /// </summary>
        public override bool PersistChanges {
            // Department is the only editable table in this group besides Email_Address; the
            // others return false.
            get { return true; }
        }
        #endregion

        #region Class Variables

        /// <summary> The singleton instance of this entity.</summary>
        private static readonly DepartmentEntity _instance = new DepartmentEntity();

        /// <summary>Gets the DataColumnDescriptor for DepartmentKey.</summary>
        public static readonly DataColumnDescriptor DepartmentKey = new DataColumnDescriptor("department_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>Gets the DataColumnDescriptor for UpdateStaffKey.</summary>
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Nullable);
        /// <summary>Gets the DataColumnDescriptor for UpdateDateUtc.</summary>
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", System.Data.SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.Nullable);
        /// <summary>Gets the DataColumnDescriptor for DepartmentId.</summary>
        public static readonly DataColumnDescriptor DepartmentId = new DataColumnDescriptor("department_id", System.Data.SqlDbType.NVarChar, 11, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
        /// <summary>Gets the DataColumnDescriptor for Description.</summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", System.Data.SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
        /// <summary>Gets the DataColumnDescriptor for DepartmentIdSortable.</summary>
        public static readonly DataColumnDescriptor DepartmentIdSortable = new DataColumnDescriptor("department_id_sortable", System.Data.SqlDbType.VarChar, 48, 0, string.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.None);
        /// <summary> The schema name of this table.</summary>
        public const string _TableName = "Department";
        /// <summary>
        ///  A singleton instance of this ColumnDescriptorCollection.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;
        #endregion
    }
}
