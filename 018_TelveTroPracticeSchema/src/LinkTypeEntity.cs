/*
 * Describes the Link_Type lookup table as a read-only singleton. It has two columns, both flagged
 * ReadOnly, and PersistChanges is false. LinkEntity uses _TableName and LinkTypeKey from here to
 * build and check its FK_Link__Link_Type relation.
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
    public class LinkTypeEntity : EntityBase
    {
        private static readonly LinkTypeEntity _instance = new LinkTypeEntity();

        private LinkTypeEntity()
        {
        }

        /// <summary>
        /// Unlike LinkEntity.Instance, this getter runs no relation-name check.
        /// </summary>
        public static LinkTypeEntity Instance => _instance;

        public override string TableName => _TableName;

        public override string PrimaryKeyName => LinkTypeKey;

        public override string ReadSource => _TableName;

        public override bool HasIdentifier => true;

        public override string IdentifierName => Description;

        /// <summary>
        /// Link points back to this table through link_type_KEY, which is the same relation
        /// LinkEntity.AddRelations creates.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables =>
            new RelatedTableEntryCollection(new[]
            {
                new RelatedTableEntry("Link", "link_type_KEY", _TableName, LinkTypeKey)
            });

        /// <summary>
        /// ReadOnly on both columns matches PersistChanges being false below.
        /// </summary>
        public static readonly DataColumnDescriptor LinkTypeKey
            = new DataColumnDescriptor("link_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value,
                              DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor Description
            = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, String.Intern("Latin1_General_CI_AS"), "",
                              DataColumnDescriptorOptions.ReadOnly);

        public override DataColumnDescriptorCollection ColumnDescriptors => _columnDescriptors ??
                                                                            (_columnDescriptors =
                                                                                new DataColumnDescriptorCollection(
                                                                                    new List<DataColumnDescriptor>
                                                                                    {
                                                                                        LinkTypeKey,
                                                                                        Description
                                                                                    }
                                                                                    ));

        /// <summary>
        /// Rows are read but not written back.
        /// </summary>
        public override bool PersistChanges => false;

        public override bool? PrimaryKeyAutoNumberOverride => false;
        public const string _TableName = "Link_Type";
        private static DataColumnDescriptorCollection _columnDescriptors;
    }
}
