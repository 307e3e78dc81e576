namespace TelveTro.PracticeSchema {
    using System;
    using TelveTro.Common.DataService;

    /// <summary>
    ///   Represents the Department_Grouping_Type table in the Practice data service.
    /// </summary>
    [CLSCompliant(false)]
    public class DepartmentGroupingTypeEntity : EntityBase {

        #region Constructors

        /// <summary>
        ///  Let them invoke the class statically via the Instance property.
        /// </summary>
        private DepartmentGroupingTypeEntity () {
        }
        #endregion

        #region Properties

        /// <summary>
        ///  Implementation of <see cref="IDataEntity.Instance">DataEntity.Instance</see>.
        /// </summary>
        public static DepartmentGroupingTypeEntity Instance {
            // Every caller gets this one shared object; the private constructor prevents any other
            // instance.
            get { return DepartmentGroupingTypeEntity._instance; }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.TableName">DataEntity.TableName</see>.
        /// </summary>
        public override string TableName {
            // Writes would target Department_Grouping_Type, but reads use the view returned by
            // ReadSource.
            get { return DepartmentGroupingTypeEntity._TableName; }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.PrimaryKeyName">DataEntity.PrimaryKeyName</see>.
        /// </summary>
        public override string PrimaryKeyName {
            // This returns the key descriptor where a string is expected, so its conversion to
            // string yields department_grouping_type_KEY.
            get { return DepartmentGroupingTypeEntity.DepartmentGroupingTypeKey; }
        }

        /// <summary>
        ///  Normally, table name.  However, in some cases (e.g. User), this is a view or other construct from which the underlying data should be selected.
        /// </summary>
        public override String ReadSource { 
            // Rows are selected from this view rather than the table. Every column in
            // ColumnDescriptors must therefore exist in the view.
            get { return "Department_Grouping_Type_View"; }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.HasIdentifier">DataEntity.HasIdentifier</see>.
        /// </summary>
        public override bool HasIdentifier {
            // This entity has no separate id column, so the description serves as the identifier.
            get { return true; }
        }
        
        /// <summary>
        ///  Implementation of <see cref="EntityBase.IdentifierName">DataEntity.IdentifierName</see>.
        /// </summary>
        public override string IdentifierName {
            // The identifier is the free-text description, up to 250 characters and compared
            // case-insensitively.
            get { return DepartmentGroupingTypeEntity.Description; }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.RelatedTables">DataEntity.RelatedTables</see>.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables {

            // A fresh collection is returned on every read.
            get {
                // Only Project_Template refers to this table, through
                // department_grouping_type_KEY.
                return new RelatedTableEntryCollection(new RelatedTableEntry[] {
                    new RelatedTableEntry("Project_Template", "department_grouping_type_KEY", DepartmentGroupingTypeEntity._TableName, DepartmentGroupingTypeEntity.DepartmentGroupingTypeKey)
                });
            }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.ColumnDescriptors">DataEntity.ColumnDescriptors</see>.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors {
            // The collection is built once and then shared. Its order here is key, sort,
            // description, table_name, column_name.
            get {
                // This null check is the only guard. The first read creates the collection and
                // stores it for all later reads.
                if (DepartmentGroupingTypeEntity._columnDescriptors == null) {
                    DepartmentGroupingTypeEntity._columnDescriptors = new DataColumnDescriptorCollection(
                        new DataColumnDescriptor[] {
                            DepartmentGroupingTypeEntity.DepartmentGroupingTypeKey,
                            DepartmentGroupingTypeEntity.Sort,
                            DepartmentGroupingTypeEntity.Description,
                            DepartmentGroupingTypeEntity.TableNameColumn,
                            DepartmentGroupingTypeEntity.ColumnName
                        }
                    );
                }
                // Every caller receives the same cached collection.
                return DepartmentGroupingTypeEntity._columnDescriptors;
            }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.PersistChanges">DataEntity.PersistChanges</see>.
        /// </summary>
        public override bool PersistChanges {
            // Changes to this entity are never saved, which matches reading it through a view.
            get { return false; }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.PrimaryKeyAutoNumberOverride">DataEntity.PrimaryKeyAutoNumberOverride</see>.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride {
            // The override forces the key not to be auto-numbered, in line with
            // KeyFieldAutoNumberDisabled on every column below.
            get { return false; }
        }
        #endregion

        #region Class Variables

        /// <summary> The singleton instance of this entity.</summary>
        private static readonly DepartmentGroupingTypeEntity _instance = new DepartmentGroupingTypeEntity();

        /// <summary>Gets the DataColumnDescriptor for DepartmentGroupingTypeKey.</summary>
        public static readonly DataColumnDescriptor DepartmentGroupingTypeKey = new DataColumnDescriptor("department_grouping_type_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.KeyFieldAutoNumberDisabled);
        /// <summary>Gets the DataColumnDescriptor for Sort.</summary>
        public static readonly DataColumnDescriptor Sort = new DataColumnDescriptor("sort", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.KeyFieldAutoNumberDisabled);
        /// <summary>Gets the DataColumnDescriptor for Description.</summary>
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", System.Data.SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.KeyFieldAutoNumberDisabled);
        /// <summary>Gets the DataColumnDescriptor for TableName.</summary>
        public static readonly DataColumnDescriptor TableNameColumn = new DataColumnDescriptor("table_name", System.Data.SqlDbType.NVarChar, 128, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.KeyFieldAutoNumberDisabled);
        /// <summary>Gets the DataColumnDescriptor for ColumnName.</summary>
        public static readonly DataColumnDescriptor ColumnName = new DataColumnDescriptor("column_name", System.Data.SqlDbType.NVarChar, 128, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.KeyFieldAutoNumberDisabled);
        /// <summary> The schema name of this table.</summary>
        public const string _TableName = "Department_Grouping_Type";
        /// <summary>
        ///  A singleton instance of this ColumnDescriptorCollection.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;
        #endregion
    }
}
