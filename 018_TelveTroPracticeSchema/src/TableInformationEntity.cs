/*
 * Describes the Table_Information catalogue to the data layer as a read-only singleton. It has
 * three columns, all flagged ReadOnly, and PersistChanges is false, so rows are read but not
 * written back. Seven tables point to it through a column named table_information_KEY, listed in
 * RelatedTables. Rows are identified by the name column.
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
    public class TableInformationEntity : EntityBase
    {
        private static readonly TableInformationEntity _instance = new TableInformationEntity();

        private TableInformationEntity()
        {
        }

        /// <summary>
        /// No relation-name check runs here, and AddRelations is not overridden.
        /// </summary>
        public static TableInformationEntity Instance => _instance;

        public override string TableName => _TableName;

        public override string PrimaryKeyName => TableInformationKey;

        public override string ReadSource => _TableName;

        public override bool HasIdentifier => true;

        public override string IdentifierName => Name;

        /// <summary>
        /// Builds a new collection on every read. Every related table uses the same column name,
        /// table_information_KEY, to point back to this table's key.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables =>
            new RelatedTableEntryCollection(new[]
            {
                new RelatedTableEntry("Attachment", "table_information_KEY", _TableName, TableInformationKey)
                , new RelatedTableEntry("Changeset_Modified_Table", "table_information_KEY", _TableName, TableInformationKey)
                , new RelatedTableEntry("Custom_Field", "table_information_KEY", _TableName, TableInformationKey)
                , new RelatedTableEntry("Custom_Value", "table_information_KEY", _TableName, TableInformationKey)
                , new RelatedTableEntry("Link_Group", "table_information_KEY", _TableName, TableInformationKey)
                , new RelatedTableEntry("Option_List", "table_information_KEY", _TableName, TableInformationKey)
                , new RelatedTableEntry("Tagged_Item", "table_information_KEY", _TableName, TableInformationKey)
            });

        /// <summary>
        /// ReadOnly on each column matches PersistChanges being false.
        /// </summary>
        public static readonly DataColumnDescriptor TableInformationKey
            = new DataColumnDescriptor("table_information_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value,
                              DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Name and default_alias both allow 128 characters and use a case-insensitive (CI)
        /// collation.
        /// </summary>
        public static readonly DataColumnDescriptor Name
            = new DataColumnDescriptor("name", SqlDbType.NVarChar, 128, 0, String.Intern("Latin1_General_CI_AS"), "",
                              DataColumnDescriptorOptions.ReadOnly);

        public static readonly DataColumnDescriptor DefaultAlias
            = new DataColumnDescriptor("default_alias", SqlDbType.NVarChar, 128, 0, String.Intern("Latin1_General_CI_AS"), "",
                              DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Built on the first read and then reused across all readers, because the cache is static.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors => _columnDescriptors ??
                                                                            (_columnDescriptors =
                                                                                new DataColumnDescriptorCollection(
                                                                                    new List<DataColumnDescriptor>
                                                                                    {
                                                                                        TableInformationKey, Name,
                                                                                        DefaultAlias
                                                                                    }
                                                                                    ));

        /// <summary>
        /// Changes to these rows are not written back.
        /// </summary>
        public override bool PersistChanges => false;

        public override bool? PrimaryKeyAutoNumberOverride => false;
        /// <summary>
        /// Used for both TableName and ReadSource.
        /// </summary>
        public const string _TableName = "Table_Information";
        private static DataColumnDescriptorCollection _columnDescriptors;
    }
}
