#region ReSharper Settings
// ReSharper disable InconsistentNaming
// suppress "Declare event handler parameters as 'object sender'"
#pragma warning disable 3009
#endregion

using System;
using System.Data;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Singleton description of the "Tag" table: its four columns, primary key, identifier column
    /// and the one table that refers to it. Outside code reaches it only through Instance, since
    /// the constructor is private.
    /// </summary>
    [CLSCompliant(false)]
    public class TagEntity : EntityBase
    {
        private static readonly TagEntity _instance;
        /// <summary>
        /// The column descriptors are public static so other code can name these columns directly.
        /// They are assigned in the static constructor.
        /// </summary>
        public static readonly DataColumnDescriptor CreateChangesetKey;
        public static readonly DataColumnDescriptor UpdateChangesetKey;
        public static readonly DataColumnDescriptor TagKey;
        public static readonly DataColumnDescriptor Description;

        public const string _TableName = "Tag";
        /// <summary>
        /// Built on the first read of ColumnDescriptors and then shared by every caller.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        [NotNull]
        public static TagEntity Instance {
            get { return _instance; }
        }

        /// <summary>
        /// The instance is created before the descriptors are assigned. This works only while the
        /// private constructor reads none of them; code added there would see null descriptors.
        /// </summary>
        static TagEntity()
        {
            _instance = new TagEntity();
            CreateChangesetKey = new DataColumnDescriptor(columnName: "create__changeset_KEY", dataType: SqlDbType.Int, precision: 10, scale: 0, collation: null, defaultValue: 0, options: DataColumnDescriptorOptions.None);
            UpdateChangesetKey = new DataColumnDescriptor(columnName: "update__changeset_KEY", dataType: SqlDbType.Int, precision: 10, scale: 0, collation: null, defaultValue: 0, options: DataColumnDescriptorOptions.None);
            TagKey = new DataColumnDescriptor(columnName: "tag_KEY", dataType: SqlDbType.Int, precision: 10, scale: 0, collation: null, defaultValue: DBNull.Value, options: DataColumnDescriptorOptions.None);
            // description is NVarChar with precision 250 and an empty-string default. tag_KEY
            // starts as DBNull, and the changeset keys default to 0.
            Description = new DataColumnDescriptor(columnName: "description", dataType: SqlDbType.NVarChar, precision: 250, scale: 0, collation: "Latin1_General_CI_AS", defaultValue: "", options: DataColumnDescriptorOptions.None);
        }

        private TagEntity()
        {
        }

        [NotNull]
        public override string TableName {
            get { return _TableName; }
        }

        /// <summary>
        /// Returns a DataColumnDescriptor where a string is declared, relying on an implicit
        /// conversion to string.
        /// </summary>
        [NotNull]
        public override string PrimaryKeyName {
            get { return TagKey; }
        }

        [NotNull]
        public override string ReadSource {
            get { return _TableName; }
        }

        public override bool HasIdentifier {
            get { return true; }
        }

        [NotNull]
        public override string IdentifierName {
            get { return Description; }
        }

        [NotNull]
        public override RelatedTableEntryCollection RelatedTables {
            // A new collection is built on every read. Its single entry pairs Tagged_Item's
            // tag_KEY column with this table and its TagKey.
            get {
                return new RelatedTableEntryCollection(
                    new[] {
                        new RelatedTableEntry("Tagged_Item", "tag_KEY", _TableName, TagKey)
                    });
            }
        }

        [NotNull]
        public override DataColumnDescriptorCollection ColumnDescriptors {
            get {
                if (_columnDescriptors == null) {
                    _columnDescriptors = new DataColumnDescriptorCollection(
                        new[] {
                            CreateChangesetKey,
                            UpdateChangesetKey,
                            TagKey,
                            Description
                        });
                }
                return _columnDescriptors;
            }
        }

        public override bool PersistChanges {
            get { return true; }
        }

        /// <summary>
        /// Returns a definite false rather than null.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride {
            get { return false; }
        }
    }
}
