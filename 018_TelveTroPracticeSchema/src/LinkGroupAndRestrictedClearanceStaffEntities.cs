using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Descriptive metadata for each column in the Link_Group table.
    /// </summary>
    [CLSCompliant(false)]
    public class LinkGroupEntity : EntityBase
    {
        /// <summary>
        /// Base history for the restricted Link_Group rows comes first; then the history of the
        /// Link rows belonging to those same groups is added to the same context, with no parent.
        /// </summary>
        public override void GetHistory(HistoryContext context, Expression restriction, History parent)
        {
            base.GetHistory(context, restriction, parent);

            // The restriction is written against Link_Group, so it is reduced to a set of
            // link_group_KEY values that can also filter Link rows, which carry the same column.
            Expression linkGroupKeyRestriction = Fields.LinkGroupKey.In(
                Entities.LinkGroup.Restrict(restriction).DropAllBut(Fields.LinkGroupKey)
                );

            LinkEntity.Instance.GetHistory(context, linkGroupKeyRestriction, null);
        }

        /// <summary>
        /// Singleton instance of this entity.
        /// </summary>
        public static LinkGroupEntity Instance { get {

            // Runs only on the first read of Instance. It checks that the relation name constant
            // still matches the name DataSetTools builds from the table and column names, so a
            // rename shows up on first use. The flag is set before the check, so if the check
            // throws, later reads return the instance unchecked.
            if (!_performedSanityCheck)
            {
                _performedSanityCheck = true;
                string relName = DataSetTools.BuildRelationName(_TableName, TableInformationKey, @"Table_Information", TableInformationEntity.TableInformationKey);
                if (string.Compare(RelationToTableInformation, relName, StringComparison.Ordinal) != 0)
                {
                    throw new InvalidOperationException(@"RelationToTableInformation");
                }
            }

            return _instance; } }
        /// <summary>
        /// Created once, when the type is initialised; the private constructor keeps this the only
        /// instance.
        /// </summary>
        private static readonly LinkGroupEntity _instance = new LinkGroupEntity();

        [SuppressMessage("Microsoft.Usage", "CA1863:CacheNonDefaultCultureStrings")]
        private LinkGroupEntity() : base()
        {
        }

        /// <summary>
        /// Relates Table_Information to Link_Group on table_information_KEY. The name of this
        /// relation is the one RelationToTableInformation must match.
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            DataSetTools.AddRelation(
                ds, 
                @"Table_Information", 
                TableInformationEntity.TableInformationKey, 
                _TableName, 
                TableInformationKey
            );
        }

        /// <summary>
        /// Identifies the database table name corresponding to this class.
        /// </summary>
        /// <value>The name of this entity's data store.</value>
        public override string TableName { get { return _TableName; } }

        /// <summary>
        /// Identifies the primary key name corresponding to this table.
        /// </summary>
        /// <value>The name of this entity's primary key column.</value>
        public override string PrimaryKeyName { get { return LinkGroupEntity.LinkGroupKey; } }

        /// <summary>
        /// Tracks a prior "Select" view that was replaced with this table. Used for checking permissions.
        /// </summary>
        /// <value>The name of the view.</value>
        public override string ReadSource { get { return @"Link_Group"; } }

        /// <summary>
        /// True if this entity has a natural identifier.
        /// </summary>
        public override bool HasIdentifier { get { return true; } }

        /// <summary>
        /// The name of the column which contains a natural string identifier for this table
        /// </summary>
        public override string IdentifierName { get { return LinkGroupEntity.Description; } }


        /// <summary>
        /// Other tables that typically restrict their rows in the database based on the rows in this table.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables { get { return new RelatedTableEntryCollection(new RelatedTableEntry[] {
            new RelatedTableEntry(@"Link", @"link_group_KEY", @"Link_Group", @"link_group_KEY"),
}); } }
    
        /// <summary>
        /// Base descriptive metadata for each column of this table.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get 
            {
                // Built on first read and kept in a static field, so every later caller gets the
                // same collection.
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] {
                        LinkGroupEntity.LinkGroupKey,
                        LinkGroupEntity.TableInformationKey,
                        LinkGroupEntity.RowKey,
                        LinkGroupEntity.Description,
                        LinkGroupEntity.Sort,
                        LinkGroupEntity.UpdateStaffKey,
                        LinkGroupEntity.CreateChangesetKey,
                        LinkGroupEntity.UpdateChangesetKey,
                    });
                }

                return _columnDescriptors;
            }
        } 


        /// <summary>
        /// If true, any unsaved changes will be committed to the database. Not normally checked; but if false, would allow for this kind
        /// of object to lose all changes.
        /// </summary>
        /// <value>True if this object's changes can be persisted.</value>
        public override bool PersistChanges { get { return true; } }

        /// <summary>
        /// if this is set to a value, it will be used instead of querying the database. This is true for 'Y'/'N' columns as in the Staff entity
        /// </summary>
        /// <value>The primary key "AutoNumber override".</value>
        public override bool? PrimaryKeyAutoNumberOverride { get { return false; } }
            

        /// <summary>
        /// The key columns default to DBNull, so a new row has no key until one is assigned.
        /// Description defaults to an empty string, sort and the changeset keys to 0. Only
        /// update__staff_KEY may be null.
        /// </summary>
        public static readonly DataColumnDescriptor LinkGroupKey = new DataColumnDescriptor(@"link_group_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor TableInformationKey = new DataColumnDescriptor(@"table_information_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor RowKey = new DataColumnDescriptor(@"row_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor(@"description", SqlDbType.NVarChar, 260, 0, @"Latin1_General_CI_AS", @"", DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor Sort = new DataColumnDescriptor(@"sort", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor(@"update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Nullable);
        public static readonly DataColumnDescriptor CreateChangesetKey = new DataColumnDescriptor(@"create__changeset_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor UpdateChangesetKey = new DataColumnDescriptor(@"update__changeset_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);


        public const string _TableName = @"Link_Group";

        /// <summary>
        /// Must equal DataSetTools.BuildRelationName(Link_Group, table_information_KEY,
        /// Table_Information, table_information_KEY); Instance throws on first read if it does not.
        /// </summary>
        public const string RelationToTableInformation = @"FK_Link_Group__Table_Information";
        private static DataColumnDescriptorCollection _columnDescriptors;
        private static bool _performedSanityCheck;
    }

    /// <summary>
    /// Descriptive metadata for each column in the Restricted_Clearance_Staff table.
    /// </summary>
    [CLSCompliant(false)]
    public class RestrictedClearanceStaffEntity : EntityBase
    {
        /// <summary>
        /// Singleton instance of this entity.
        /// </summary>
        public static RestrictedClearanceStaffEntity Instance { get {

            // Same one-time check as LinkGroupEntity, here for the relation to Staff. It is not
            // repeated after a failure.
            if (!_performedSanityCheck)
            {
                _performedSanityCheck = true;
                string relName = DataSetTools.BuildRelationName(_TableName, StaffKey, @"Staff", @"staff_KEY");
                if (string.Compare(RelationToStaff, relName, StringComparison.Ordinal) != 0)
                {
                    throw new InvalidOperationException(@"RelationToStaff");
                }
            }

            return _instance; } }
        private static readonly RestrictedClearanceStaffEntity _instance = new RestrictedClearanceStaffEntity();

        [SuppressMessage("Microsoft.Usage", "CA1863:CacheNonDefaultCultureStrings")]
        private RestrictedClearanceStaffEntity() : base()
        {
        }

        public override void AddRelations(DataSet ds)
        {
            // Relates Staff to this table on staff_KEY. That is the relation RelationToStaff
            // names.
            DataSetTools.AddRelation(ds, @"Staff", @"staff_KEY", _TableName, StaffKey);
        }

        /// <summary>
        /// Identifies the database table name corresponding to this class.
        /// </summary>
        /// <value>The name of this entity's data store.</value>
        public override string TableName { get { return _TableName; } }

        /// <summary>
        /// Identifies the primary key name corresponding to this table.
        /// </summary>
        /// <value>The name of this entity's primary key column.</value>
        public override string PrimaryKeyName { get { return RestrictedClearanceStaffEntity.StaffKey; } }

        /// <summary>
        /// Tracks a prior "Select" view that was replaced with this table. Used for checking permissions.
        /// </summary>
        /// <value>The name of the view.</value>
        public override string ReadSource { get { return @"Restricted_Clearance_Staff"; } }




        /// <summary>
        /// Base descriptive metadata for each column of this table.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get 
            {
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] {
                        RestrictedClearanceStaffEntity.StaffKey,
                    });
                }

                return _columnDescriptors;
            }
        } 


        /// <summary>
        /// If true, any unsaved changes will be committed to the database. Not normally checked; but if false, would allow for this kind
        /// of object to lose all changes.
        /// </summary>
        /// <value>True if this object's changes can be persisted.</value>
        public override bool PersistChanges { get { return true; } }

        /// <summary>
        /// if this is set to a value, it will be used instead of querying the database. This is true for 'Y'/'N' columns as in the Staff entity
        /// </summary>
        /// <value>The primary key "AutoNumber override".</value>
        public override bool? PrimaryKeyAutoNumberOverride { get { return false; } }
            

        /// <summary>
        /// The only column is both this table's primary key and the link to Staff, so each staff
        /// member appears at most once.
        /// </summary>
        public static readonly DataColumnDescriptor StaffKey = new DataColumnDescriptor(@"staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);


        public const string _TableName = @"Restricted_Clearance_Staff";

        /// <summary>
        /// Must equal the name DataSetTools.BuildRelationName produces for this table and Staff on
        /// staff_KEY.
        /// </summary>
        public const string RelationToStaff = @"FK_Restricted_Clearance_Staff__Staff";
        private static DataColumnDescriptorCollection _columnDescriptors;
        private static bool _performedSanityCheck;
    }
}
