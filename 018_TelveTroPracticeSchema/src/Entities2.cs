using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Represents information about the <see cref="PracticeSchema.ClientStaffGroupingEntity">ClientStaffGroupingEntity</see> entity.
    /// </summary>
    [global::System.CLSCompliant(false)]
    public class ClientStaffGroupingEntity
        : EntityBase
    {
        /// <summary>
        /// Private so that the shared instance is the only one.
        /// </summary>
        private ClientStaffGroupingEntity()
        {
        }

        /// <summary>
        /// Built when the type is first initialised and returned by every read of Instance.
        /// </summary>
        private static readonly ClientStaffGroupingEntity _instance = new ClientStaffGroupingEntity();

        /// <summary>
        /// Switched on by the first read of Instance and never reset. It is not synchronised, so
        /// concurrent first reads may run the checks more than once, which does no harm.
        /// </summary>
        private static bool _performedSanityCheck;

        /// <summary>
        /// Gets the names of the tables that make up this entity.
        /// </summary>
        public const string _TableName = "Client_Staff_Grouping";

        /// <summary>
        /// Retrieves an instance of the ClientStaffGroupingEntity.
        /// </summary>
        public static ClientStaffGroupingEntity Instance
        {
            get
            {
                // The flag is set before the three checks run. If one of them throws, later reads
                // return the instance without checking again.
                if (!_performedSanityCheck) {
                    _performedSanityCheck = true;

                    // The parent table name and column are literals here and must match the first
                    // AddRelation call exactly. The comparison is ordinal and case-sensitive.
                    if (string.Compare(RelationToClient, TelveTro.Common.DataSetTools.BuildRelationName(_TableName, ClientKey, "Client", "client_KEY"), StringComparison.Ordinal) != 0) {
                        // The message names the constant whose value no longer matches.
                        throw new InvalidOperationException("RelationToClient");
                    }

                    // The parent column comes from ClientStaffGroupingTypeEntity, so renaming that
                    // key changes the expected relation name.
                    if (string.Compare(RelationToClientStaffGroupingType, TelveTro.Common.DataSetTools.BuildRelationName(_TableName, ClientStaffGroupingTypeKey, "Client_Staff_Grouping_Type", ClientStaffGroupingTypeEntity.ClientStaffGroupingTypeKey), StringComparison.Ordinal) != 0) {
                        throw new InvalidOperationException("RelationToClientStaffGroupingType");
                    }

                    // Uses literal names, the same as the Client check. Keep this in step with the
                    // third AddRelation call.
                    if (string.Compare(RelationToStaff, TelveTro.Common.DataSetTools.BuildRelationName(_TableName, StaffKey, "Staff", "staff_KEY"), StringComparison.Ordinal) != 0) {
                        throw new InvalidOperationException("RelationToStaff");
                    }

                }

                return _instance;
            }
        }

        /// <summary>
        /// Builds the list of tables/relations that make up this entity.
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            // Adds the relation from Client (the parent) to this table on client_KEY. The DataSet
            // must already hold both tables.
            TelveTro.Common.DataSetTools.AddRelation(ds, "Client", "client_KEY", _TableName, ClientKey);
            // Adds the relation from the grouping type code table on its key. The column name is
            // taken from that entity, not written as a literal.
            TelveTro.Common.DataSetTools.AddRelation(ds, "Client_Staff_Grouping_Type", ClientStaffGroupingTypeEntity.ClientStaffGroupingTypeKey, _TableName, ClientStaffGroupingTypeKey);
            // Adds the relation from Staff on staff_KEY. With all three relations added, each
            // grouping row is a child of a client, a grouping type and a staff member.
            TelveTro.Common.DataSetTools.AddRelation(ds, "Staff", "staff_KEY", _TableName, StaffKey);
        }

        /// <summary>
        /// Retrieves the name of the primary source data table.
        /// </summary>
        /// <value>The name of the primary source data table.</value>
        public override string TableName
        {
            get
            {
                return PracticeSchema.ClientStaffGroupingEntity._TableName;
            }
        }

        /// <summary>
        /// Retrieves the primary key of the source data table.
        /// </summary>
        /// <value>The primary key.</value>
        public override string PrimaryKeyName
        {
            get
            {
                return PracticeSchema.ClientStaffGroupingEntity.ClientStaffGroupingKey;
            }
        }

        /// <summary>
        /// Provides the data source name to be used for read select operations for this entity. This could be a view or a stored procedure.
        /// </summary>
        /// <value>The name of the read source.</value>
        public override string ReadSource
        {
            get
            {
                // Reads come from a view. The view supplies staff__description, which is not one
                // of the table's own foreign key columns.
                return "Client_Staff_Grouping_View";
            }
        }

        private static TelveTro.Common.DataService.DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Retrieves a description of the columns in the operational tables.
        /// </summary>
        public override TelveTro.Common.DataService.DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (PracticeSchema.ClientStaffGroupingEntity._columnDescriptors == null) {
                    // Six columns: key, client, grouping type, start date, staff, then staff
                    // description from the view.
                    PracticeSchema.ClientStaffGroupingEntity._columnDescriptors = new TelveTro.Common.DataService.DataColumnDescriptorCollection(new TelveTro.Common.DataService.DataColumnDescriptor[] { PracticeSchema.ClientStaffGroupingEntity.ClientStaffGroupingKey, PracticeSchema.ClientStaffGroupingEntity.ClientKey, PracticeSchema.ClientStaffGroupingEntity.ClientStaffGroupingTypeKey, PracticeSchema.ClientStaffGroupingEntity.LowerDateInclusive, PracticeSchema.ClientStaffGroupingEntity.StaffKey, PracticeSchema.ClientStaffGroupingEntity.StaffDescription });
                }

                return PracticeSchema.ClientStaffGroupingEntity._columnDescriptors;
            }
        }

        /// <summary>
        /// Retrieves a value indicating whether changes to this entity (actually, the datatable) can be persisted to the database.
        /// </summary>
        public override bool PersistChanges
        {
            get
            {
                // Rows are saved back to Client_Staff_Grouping, even though reads come from the
                // view. Columns that exist only in the view, such as staff__description, are not
                // part of what the table stores.
                return true;
            }
        }

        /// <summary>
        /// The ClientStaffGroupingKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ClientStaffGroupingKey = new TelveTro.Common.DataService.DataColumnDescriptor("client_staff_grouping_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.None);
        /// <summary>
        /// The ClientKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ClientKey = new TelveTro.Common.DataService.DataColumnDescriptor("client_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.None);
        /// <summary>
        /// The ClientStaffGroupingTypeKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ClientStaffGroupingTypeKey = new TelveTro.Common.DataService.DataColumnDescriptor("client_staff_grouping_type_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.None);
        /// <summary>
        /// The LowerDateInclusive column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor LowerDateInclusive = new TelveTro.Common.DataService.DataColumnDescriptor("lower_date_inclusive", global::System.Data.SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.None);
        /// <summary>
        /// The StaffKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor StaffKey = new TelveTro.Common.DataService.DataColumnDescriptor("staff_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.Required);
        /// <summary>
        /// The StaffDescription column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor StaffDescription = new TelveTro.Common.DataService.DataColumnDescriptor("staff__description", global::System.Data.SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", TelveTro.Common.DataService.DataColumnDescriptorOptions.NotPersisted | TelveTro.Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
        /// <summary>
        /// A relation to the table Client.
        /// </summary>
        public const string RelationToClient = "FK_Client_Staff_Grouping__Client";
        /// <summary>
        /// A relation to the table Client_Staff_Grouping_Type.
        /// </summary>
        public const string RelationToClientStaffGroupingType = "FK_Client_Staff_Grouping__Client_Staff_Grouping_Type";
        /// <summary>
        /// A relation to the table Staff.
        /// </summary>
        public const string RelationToStaff = "FK_Client_Staff_Grouping__Staff";
    }
}

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Represents information about the <see cref="PracticeSchema.ClientStaffGroupingTypeEntity">ClientStaffGroupingTypeEntity</see> entity.
    /// </summary>
    [global::System.CLSCompliant(false)]
    public class ClientStaffGroupingTypeEntity
        : EntityBase
    {
        private ClientStaffGroupingTypeEntity()
        {
        }

        /// <summary>
        /// No relations, so Instance returns this object without any checks.
        /// </summary>
        private static readonly ClientStaffGroupingTypeEntity _instance = new ClientStaffGroupingTypeEntity();

        /// <summary>
        /// Gets the names of the tables that make up this entity.
        /// </summary>
        public const string _TableName = "Client_Staff_Grouping_Type";

        /// <summary>
        /// Retrieves an instance of the ClientStaffGroupingTypeEntity.
        /// </summary>
        public static ClientStaffGroupingTypeEntity Instance
        {
            get
            {
                return PracticeSchema.ClientStaffGroupingTypeEntity._instance;
            }
        }

        /// <summary>
        /// Retrieves the name of the primary source data table.
        /// </summary>
        /// <value>The name of the primary source data table.</value>
        public override string TableName
        {
            get
            {
                return PracticeSchema.ClientStaffGroupingTypeEntity._TableName;
            }
        }

        /// <summary>
        /// Retrieves the primary key of the source data table.
        /// </summary>
        /// <value>The primary key.</value>
        public override string PrimaryKeyName
        {
            get
            {
                return PracticeSchema.ClientStaffGroupingTypeEntity.ClientStaffGroupingTypeKey;
            }
        }

        /// <summary>
        /// Provides the data source name to be used for read select operations for this entity. This could be a view or a stored procedure.
        /// </summary>
        /// <value>The name of the read source.</value>
        public override string ReadSource
        {
            get
            {
                return PracticeSchema.ClientStaffGroupingTypeEntity._TableName;
            }
        }

        private static TelveTro.Common.DataService.DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Provides information describing whether this entity supports identifiers (normally only true for code tables).
        /// </summary>
        public override bool HasIdentifier
        {
            // A code table whose rows can be looked up by a readable identifier, given by
            // IdentifierName.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Provides the name of the identifier column for this entity.
        /// </summary>
        public override string IdentifierName
        {
            get
            {
                // The description text serves as the readable identifier for each grouping type.
                return PracticeSchema.ClientStaffGroupingTypeEntity.Description;
            }
        }

        /// <summary>
        /// Retrieves the list of related tables.
        /// </summary>
        /// <value>The list of related tables.</value>
        /// <remarks>
        /// This can be used to understand the relationship between database tables.
        /// </remarks>
        public override TelveTro.Common.DataService.RelatedTableEntryCollection RelatedTables
        {
            get
            {
                // Client_Staff_Grouping refers to this table through
                // client_staff_grouping_type_KEY. This matches the relation that
                // ClientStaffGroupingEntity adds. A new collection is built on every read.
                return new TelveTro.Common.DataService.RelatedTableEntryCollection(new RelatedTableEntry[] { new RelatedTableEntry("Client_Staff_Grouping", "client_staff_grouping_type_KEY", PracticeSchema.ClientStaffGroupingTypeEntity._TableName, PracticeSchema.ClientStaffGroupingTypeEntity.ClientStaffGroupingTypeKey) });
            }
        }

        /// <summary>
        /// Retrieves a description of the columns in the operational tables.
        /// </summary>
        public override TelveTro.Common.DataService.DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (PracticeSchema.ClientStaffGroupingTypeEntity._columnDescriptors == null) {
                    PracticeSchema.ClientStaffGroupingTypeEntity._columnDescriptors = new TelveTro.Common.DataService.DataColumnDescriptorCollection(new TelveTro.Common.DataService.DataColumnDescriptor[] { PracticeSchema.ClientStaffGroupingTypeEntity.ClientStaffGroupingTypeKey, PracticeSchema.ClientStaffGroupingTypeEntity.Description });
                }

                return PracticeSchema.ClientStaffGroupingTypeEntity._columnDescriptors;
            }
        }

        /// <summary>
        /// Retrieves a value indicating whether changes to this entity (actually, the datatable) can be persisted to the database.
        /// </summary>
        public override bool PersistChanges
        {
            get
            {
                // Read-only, even though Client_Staff_Grouping rows that refer to it can be saved.
                return false;
            }
        }

        /// <summary>
        /// If the primary is an auto numbering column (like an identity column), this will return true. If it isn't, false is returned. The override provides an
        /// ability to prevent generation of new values (in cases where an identity uses a shared value, etc.).
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride
        {
            get
            {
                // New key values are never generated.
                return false;
            }
        }

        /// <summary>
        /// The ClientStaffGroupingTypeKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ClientStaffGroupingTypeKey = new TelveTro.Common.DataService.DataColumnDescriptor("client_staff_grouping_type_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.PrimaryKey);
        /// <summary>
        /// The Description column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor Description = new TelveTro.Common.DataService.DataColumnDescriptor("description", global::System.Data.SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", TelveTro.Common.DataService.DataColumnDescriptorOptions.None);
    }
}
