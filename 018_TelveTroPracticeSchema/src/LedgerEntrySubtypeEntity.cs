/*
 * Describes the Ledger_Entry_Subtype lookup table as a singleton entity: three columns, all
 * excluded from updates, a parent relation to Ledger_Entry_Type and a related-table link from
 * Ledger_Entry. Reads go through Ledger_Entry_Subtype_View, the description column serves as the
 * row identifier, and PersistChanges is false. The first Instance access checks that
 * RelationToLedgerEntryType matches the name DataSetTools builds for the relation AddRelations
 * adds.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema {
  [CLSCompliant(false)]
  public class LedgerEntrySubtypeEntity : EntityBase {
    static bool _performedSanityCheck;
    public new const string _TableName = "Ledger_Entry_Subtype";
    public const string RelationToLedgerEntryType = "FK_Ledger_Entry_Subtype__Ledger_Entry_Type";

    /// <summary>
    /// Singleton instance.
    /// </summary>
    static  public LedgerEntrySubtypeEntity Instance {
      get
      {
        if (_performedSanityCheck == false) {
          _performedSanityCheck = true;
          // The expected name is built from LedgerEntryTypeEntity's key column, so renaming that
          // column without changing RelationToLedgerEntryType makes the first Instance call throw.
          if (string.Compare(RelationToLedgerEntryType,  DataSetTools
                  .BuildRelationName(_TableName, LedgerEntryTypeKey.ColumnName, "Ledger_Entry_Type", LedgerEntryTypeEntity.LedgerEntryTypeKey.ColumnName), StringComparison.Ordinal) != 0) {
            throw new InvalidOperationException("RelationToLedgerEntryType");
          }
        }

        return _instance;
      }
    }

    LedgerEntrySubtypeEntity() { }

    public override void AddRelations(DataSet ds) {
      // Ledger_Entry_Type is the parent on its key column and this table's ledger_entry_type_KEY
      // is the child, the same pair compared in Instance.
      DataSetTools.AddRelation(ds, "Ledger_Entry_Type", LedgerEntryTypeEntity.LedgerEntryTypeKey.ColumnName, _TableName, LedgerEntryTypeKey.ColumnName);
    }

    /// <summary>
    ///   Gets the actual/current (database) name of this table.
    /// </summary>
    /// <value>The name of the current/actual table.</value>
    public override string TableName {
      get { return "Ledger_Entry_Subtype"; }
    }

    /// <summary>Gets the primary key column name of the table.</summary>
    /// <value>Name of the pk column.</value>
    public override string PrimaryKeyName {
      get { return LedgerEntrySubtypeKey.ColumnName; }
    }

    /// <summary>
    /// Unlike TableName, reads use a separate source, Ledger_Entry_Subtype_View, rather than the
    /// base table.
    /// </summary>
    public override string ReadSource {
      get { return "Ledger_Entry_Subtype_View"; }
    }

    /// <summary>
    /// The expression is constant, so this always returns true, and IdentifierName names the
    /// description column.
    /// </summary>
    public override bool HasIdentifier {
      get { return 1 > 0; }
    }

    public override string IdentifierName {
      get { return Description.ColumnName; }
    }

    public override RelatedTableEntryCollection RelatedTables {
      get {
        // A new collection is created on every access; its single entry pairs Ledger_Entry's
        // ledger_entry_subtype_KEY column with this table's key column.
        return new RelatedTableEntryCollection(new[] { new RelatedTableEntry("Ledger_Entry", "ledger_entry_subtype_KEY",
                                                           _TableName, LedgerEntrySubtypeKey.ColumnName) });
      }
    }

    static DataColumnDescriptorCollection _columnDescriptors;

    /// <summary>Gets the schema column descriptors.</summary>
    /// <value>The schema column descriptors.</value>
    public override DataColumnDescriptorCollection ColumnDescriptors {
      get {
        if (_columnDescriptors == null) {
          _columnDescriptors = new DataColumnDescriptorCollection(new[] { LedgerEntrySubtypeKey, LedgerEntryTypeKey, Description });
        }
        return _columnDescriptors;
      }
    }

    /// <summary>
    ///   Indicates whether or not this table should be persisted on updates.
    /// </summary>
    public override bool PersistChanges {
      get { return false; }
    }

    public override bool? PrimaryKeyAutoNumberOverride {
      get { return false; }
    }

    #region  Singleton Instance

    static readonly LedgerEntrySubtypeEntity _instance = new LedgerEntrySubtypeEntity();

    #endregion

    #region  Column Metadata

    /// <summary>
    /// Description defaults to an empty string rather than DBNull and carries the interned
    /// collation name Latin1_General_CI_AS; both integer keys default to DBNull.
    /// </summary>
    public static readonly DataColumnDescriptor LedgerEntrySubtypeKey = new DataColumnDescriptor("ledger_entry_subtype_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ExcludeFromUpdates)
      , LedgerEntryTypeKey = new DataColumnDescriptor("ledger_entry_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ExcludeFromUpdates)
      , Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 30, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.ExcludeFromUpdates);

    #endregion
  }
}
