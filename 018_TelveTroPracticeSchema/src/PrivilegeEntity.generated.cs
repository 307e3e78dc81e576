#region

using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

#endregion

namespace TelveTro.PracticeSchema {
  /// <summary>
  /// Entity (read-only view) for access to PrivilegeEntity data.
  /// </summary>
  [CLSCompliant(false)]
  public class PrivilegeEntity : EntityBase {
    /// <summary>
    /// Gets the singleton instance of this typed entity.
    /// </summary>
    public static PrivilegeEntity Instance {
      // The relation-name check runs only on the first access, because the flag is set before the
      // comparison. If the first access throws, later calls skip the check and return the instance
      // anyway.
      get {
        if (!_performedSanityCheck) {
          _performedSanityCheck = true;
          // The constant relation name must equal, by ordinal comparison, the name that
          // DataSetTools.BuildRelationName produces from this table and the parent and child key
          // columns. Any difference, including letter case, fails the check. Renaming the table,
          // either key column or the constant without updating the others breaks it.
          if (String.Compare(
                PrivilegeEntity.RelationToPrivilegeByParentPrivilegeKey, DataSetTools
                  .BuildRelationName(PrivilegeEntity._TableName, (string)PrivilegeEntity.ParentPrivilegeKey, PrivilegeEntity._TableName, (string)PrivilegeEntity.PrivilegeKey), StringComparison.Ordinal) !=
              0) {
            // The message is the name of the constant that did not match, so the failing relation
            // can be found without a stack trace.
            throw new InvalidOperationException("RelationToPrivilegeByParentPrivilegeKey");
          }
        }
        // The singleton is created by the static field initializer, not lazily here. Only the
        // check above is deferred to the first access.
        return _instance;
      }
    }

    /// <summary>
    /// Default singleton constructor.
    /// </summary>
    private PrivilegeEntity() { }

    /// <summary>
    /// Gets the name of the underlying database table.
    /// </summary>
    public override string TableName => _TableName;

    /// <summary>
    /// Gets the name of the typed entity's primary key data column.
    /// </summary>
    public override string PrimaryKeyName => (string)PrivilegeEntity.PrivilegeKey;

    /// <summary>
    /// Gets the name of the table which is referred to as the readggregate root, the only table this will read from.
    /// </summary>
    public override string ReadSource => _TableName;

    /// <summary>
    /// Gets the name that identifies the typed entity as having an identity.
    /// </summary>
    public override bool HasIdentifier => true;

    /// <summary>
    /// Gets the name of the data column containing the identifier.
    /// </summary>
    public override string IdentifierName => (string)PrivilegeEntity.Description;

    /// <summary>
    /// Gets the list of primary-to-detail relationships based upon the current table..
    /// </summary>
    public override RelatedTableEntryCollection RelatedTables {
      // A new collection and new entries are built on every read. Callers may change what they get
      // back without affecting later reads.
      get {
        // Each entry names a detail table and its column that refers back to privilege_KEY.
        // Privilege_Dependency links through dependent__privilege_KEY, and
        // Report_Definition_Privilege_Dependency links through privilege_KEY.
        return new RelatedTableEntryCollection(new RelatedTableEntry[] {
          new RelatedTableEntry("Privilege_Dependency", "dependent__privilege_KEY", PrivilegeEntity._TableName, (string)PrivilegeEntity.PrivilegeKey),
          new RelatedTableEntry("Report_Definition_Privilege_Dependency", "privilege_KEY", PrivilegeEntity._TableName, (string)PrivilegeEntity.PrivilegeKey)
        });
      }
    }

    /// <summary>
    /// Gets the list of typed entity columns corresponding to the actual database table.
    /// </summary>
    public override DataColumnDescriptorCollection ColumnDescriptors {
      // The collection is built once, on first read, and cached in a static field that all readers
      // share.
      get {
        // Descriptors are listed in a fixed order, starting with the primary key and then the
        // parent key. Any consumer that reads columns by position depends on this order.
        if (_columnDescriptors == null) {
          _columnDescriptors = new DataColumnDescriptorCollection(new[] {
            PrivilegeEntity.PrivilegeKey,
            PrivilegeEntity.ParentPrivilegeKey,
            PrivilegeEntity.Code,
            PrivilegeEntity.Description,
            PrivilegeEntity.Sort,
            PrivilegeEntity.Leaf,
            PrivilegeEntity.TreeLevel,
            PrivilegeEntity.Hierarchy,
            PrivilegeEntity.SortHierarchy
          });
        }
        // Every later read returns the same cached collection, so a change made to it by one
        // caller is seen by every other caller.
        return _columnDescriptors;
      }
    }

    /// <summary>
    /// Gets the flag indicating whether this typed entity persists changes to the active read-aggregate data source.
    /// </summary>
    public override bool PersistChanges => false;

    /// <summary>
    /// Gets an override to the primary key's default auto-number value.
    /// </summary>
    public override bool? PrimaryKeyAutoNumberOverride => false;

    /// <summary>
    /// Gets the singleton instance of this typed entity.
    /// </summary>
    [NotNull]
    private static readonly PrivilegeEntity _instance = new PrivilegeEntity();

    /// <summary>
    /// Gets the name of the underlying database table.
    /// </summary>
    public const String _TableName = "Privilege";

    /// <summary>
    /// Gets the readonly foreign-key relationship that matches child keys for parent rows.
    /// </summary>
    public const String RelationToPrivilegeByParentPrivilegeKey = "FK_Privilege__Privilege__parent__privilege_KEY";
    /// <summary>
    /// This is false until Instance is first read. It is set once and never reset, so the relation
    /// check cannot be run a second time.
    /// </summary>
    private static bool _performedSanityCheck;
    /// <summary>
    /// This stays null until ColumnDescriptors is first read. Because it is static, it is shared
    /// with the singleton instance.
    /// </summary>
    private static DataColumnDescriptorCollection _columnDescriptors;

    /// <summary>
    /// Gets the data column descriptor on the associated data source's primary key (RDBMS construct) 'privilege_KEY'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor PrivilegeKey =
      new DataColumnDescriptor("privilege_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.PersistenceIgnored);

    /// <summary>
    /// Gets the data column descriptor on the table's column 'parent__privilege_KEY'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor ParentPrivilegeKey =
      new DataColumnDescriptor("parent__privilege_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.PersistenceIgnored);

    /// <summary>
    /// Gets the data column descriptor on the table's column 'code'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor Code =
      new DataColumnDescriptor("code", SqlDbType.NVarChar, 10, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.PersistenceIgnored);

    /// <summary>
    /// Gets the data column descriptor on the table's column 'description'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor Description =
      new DataColumnDescriptor("description", SqlDbType.NVarChar, 50, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.PersistenceIgnored);

    /// <summary>
    /// Gets the data column descriptor on the table's column 'sort'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor Sort =
      new DataColumnDescriptor("sort", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.PersistenceIgnored);

    /// <summary>
    /// Gets the data column descriptor on the table's column 'leaf'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor Leaf =
      new DataColumnDescriptor("leaf", SqlDbType.TinyInt, 3, 0, null, 0, DataColumnDescriptorOptions.PersistenceIgnored);

    /// <summary>
    /// Gets the data column descriptor on the table's column 'tree_level'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor TreeLevel =
      new DataColumnDescriptor("tree_level", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.PersistenceIgnored);

    /// <summary>
    /// Gets the data column descriptor on the table's column 'hierarchy'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor Hierarchy =
      new DataColumnDescriptor("hierarchy", SqlDbType.NVarChar, 450, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.PersistenceIgnored);

    /// <summary>
    /// Gets the data column descriptor on the table's column 'sort_hierarchy'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor SortHierarchy =
      new DataColumnDescriptor("sort_hierarchy", SqlDbType.NVarChar, 450, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.PersistenceIgnored);
  }
}
