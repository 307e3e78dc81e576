/*
 * Describes the Link table to the data layer as a single shared EntityBase instance. Each column
 * is a static DataColumnDescriptor, and the ColumnDescriptors collection built from them is
 * created once and cached. Link is the child in two parent relations, to Link_Group and Link_Type,
 * which AddRelations adds to a DataSet. The first read of Instance checks that both relation-name
 * constants match the names DataSetTools.BuildRelationName produces from the same tables and key
 * columns, and throws InvalidOperationException if either differs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    [CLSCompliant(false)]
    public class LinkEntity : EntityBase
    {
        /// <summary>
        /// Created during type initialization; the private constructor below means no other
        /// instance can exist.
        /// </summary>
        private static readonly LinkEntity _instance = new LinkEntity();
        /// <summary>
        /// Set before either comparison runs, so the checks run at most once. If a check throws,
        /// later reads of Instance skip the checks and return the instance.
        /// </summary>
        private static bool _performedSanityCheck;
        private LinkEntity()
        {
        }

        public static LinkEntity Instance
        {
            get
            {
                if (!_performedSanityCheck)
                {
                    _performedSanityCheck = true;
                    // BuildRelationName takes the child table and column first, then the parent
                    // table and column. AddRelation below takes them in the opposite order, parent
                    // first. Renaming a table, a key column or a relation constant makes this
                    // ordinal comparison fail on first access.
                    if (string.Compare(RelationToLinkGroup, DataSetTools.BuildRelationName(_TableName, LinkGroupKey, LinkGroupEntity._TableName, LinkGroupEntity.LinkGroupKey), StringComparison.Ordinal) != 0)
                    {
                        // The exception message is the name of the constant that did not match.
                        throw new InvalidOperationException("RelationToLinkGroup");
                    }
                    if (string.Compare(RelationToLinkType, DataSetTools.BuildRelationName(_TableName, LinkTypeKey, LinkTypeEntity._TableName, LinkTypeEntity.LinkTypeKey), StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToLinkType");
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Link is the child in both relations: link_group_KEY points to Link_Group and
        /// link_type_KEY points to Link_Type.
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            DataSetTools.AddRelation(ds, LinkGroupEntity._TableName, LinkGroupEntity.LinkGroupKey, _TableName, LinkGroupKey);
            DataSetTools.AddRelation(ds, LinkTypeEntity._TableName, LinkTypeEntity.LinkTypeKey, _TableName, LinkTypeKey);
        }

        public override string TableName => _TableName;

        /// <summary>
        /// The descriptor is used where a string is expected, so its implicit conversion supplies
        /// the column name.
        /// </summary>
        public override string PrimaryKeyName => LinkKey;

        public override string ReadSource => _TableName;

        public override bool HasIdentifier => true;

        public override string IdentifierName => Description;

        /// <summary>
        /// Builds a new collection on every read. Interaction_Link points to this table through its
        /// own link_KEY column.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables =>
            new RelatedTableEntryCollection(new[]
            {
                new RelatedTableEntry("Interaction_Link", "link_KEY", _TableName, LinkKey)
            });

        /// <summary>
        /// Int columns pass null as the collation and default to DBNull.Value. Text columns pass an
        /// interned collation name and default to an empty string.
        /// </summary>
        public static readonly DataColumnDescriptor LinkKey
            = new DataColumnDescriptor("link_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value,
                              DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor LinkGroupKey
            = new DataColumnDescriptor("link_group_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value,
                              DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor Description
            = new DataColumnDescriptor("description", SqlDbType.NVarChar, 260, 0, String.Intern("Latin1_General_CI_AS"), "",
                              DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor Sort
            = new DataColumnDescriptor("sort", SqlDbType.Int, 10, 0, null, DBNull.Value,
                              DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor LinkTypeKey
            = new DataColumnDescriptor("link_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value,
                              DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor Target
            = new DataColumnDescriptor("target", SqlDbType.NVarChar, 2048, 0, String.Intern("Latin1_General_CI_AS"), "",
                              DataColumnDescriptorOptions.None);

        /// <summary>
        /// 1073741823 is the nvarchar(max) character limit. Unlike description and target, this
        /// column uses a case-sensitive (CS) collation.
        /// </summary>
        public static readonly DataColumnDescriptor Comment
            = new DataColumnDescriptor("comment", SqlDbType.NVarChar, 1073741823, 0, String.Intern("Latin1_General_CS_AS"), "",
                              DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor CreateMachineName
            = new DataColumnDescriptor("create_machine_name", SqlDbType.NVarChar, 50, 0, String.Intern("Latin1_General_CS_AS"), "",
                              DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor CreateStaffKey
            = new DataColumnDescriptor("create__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value,
                              DataColumnDescriptorOptions.None);

        /// <summary>
        /// The only Link column flagged ServerUpdated.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKey
            = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value,
                              DataColumnDescriptorOptions.ServerUpdated);

        /// <summary>
        /// Both changeset keys default to 0 rather than DBNull.Value.
        /// </summary>
        public static readonly DataColumnDescriptor CreateChangesetKey
            = new DataColumnDescriptor("create__changeset_KEY", SqlDbType.Int, 10, 0, null, 0,
                              DataColumnDescriptorOptions.None);

        public static readonly DataColumnDescriptor UpdateChangesetKey
            = new DataColumnDescriptor("update__changeset_KEY", SqlDbType.Int, 10, 0, null, 0,
                              DataColumnDescriptorOptions.None);

        /// <summary>
        /// Built on the first read and then reused. A new static descriptor is not part of the
        /// table until it is added to this list, which holds 12 entries.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors => _columnDescriptors ??
                                                                            (_columnDescriptors =
                                                                                new DataColumnDescriptorCollection(
                                                                                    new List<DataColumnDescriptor>
                                                                                    {
                                                                                        LinkKey,
                                                                                        LinkGroupKey,
                                                                                        Description,
                                                                                        Sort,
                                                                                        LinkTypeKey,
                                                                                        Target,
                                                                                        Comment,
                                                                                        CreateMachineName,
                                                                                        CreateStaffKey,
                                                                                        UpdateStaffKey,
                                                                                        CreateChangesetKey,
                                                                                        UpdateChangesetKey
                                                                                    }
                                                                                    ));

        /// <summary>
        /// Link rows are written back, unlike the read-only Link_Type lookup.
        /// </summary>
        public override bool PersistChanges => true;

        public override bool? PrimaryKeyAutoNumberOverride => false;
        /// <summary>
        /// Used as the table name, the read source and in both relations and the sanity checks.
        /// </summary>
        public const string _TableName = "Link";
        public const string RelationToLinkGroup = "FK_Link__Link_Group";
        public const string RelationToLinkType = "FK_Link__Link_Type";
        private static DataColumnDescriptorCollection _columnDescriptors;
    }
}
