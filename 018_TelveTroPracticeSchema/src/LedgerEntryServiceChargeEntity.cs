/*
 * Describes the Ledger_Entry_Service_Charge table as a singleton schema entity: its column
 * descriptors, primary key, read source and two foreign-key relations to Ledger_Entry. Callers
 * reach it through Instance, whose first call checks that the relation-name constants equal the
 * names DataSetTools builds from the same tables and columns. AddRelations adds those two
 * relations to a DataSet, and ColumnDescriptors gathers the static column metadata into one shared
 * collection on first use.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema {
  [CLSCompliant(false)]
  public class LedgerEntryServiceChargeEntity : EntityBase {
    /// <summary>
    /// Set on the first Instance access, before the comparisons run, so the name check happens at
    /// most once per process.
    /// </summary>
    static bool _performedSanityCheck;
    public new const string _TableName = "Ledger_Entry_Service_Charge";
    /// <summary>
    /// Both relation constants point at the same parent, ledger_entry_KEY on Ledger_Entry; they
    /// differ only in the child column, past_due__ledger_entry_KEY or
    /// service_charge__ledger_entry_KEY.
    /// </summary>
    public const string RelationToLedgerEntryByPastDueLedgerEntryKey = "FK_Ledger_Entry_Service_Charge__Ledger_Entry__past_due__ledger_entry_KEY";
    public const string RelationToLedgerEntryByServiceChargeLedgerEntryKey = "FK_Ledger_Entry_Service_Charge__Ledger_Entry__service_charge__ledger_entry_KEY";

    /// <summary>
    /// Singleton instance.
    /// </summary>
    static  public LedgerEntryServiceChargeEntity Instance {
      get
      {
        if (_performedSanityCheck == false) {
          _performedSanityCheck = true;
          // BuildRelationName takes the child table and column first, then the parent table and
          // column, the reverse of AddRelation's order; an ordinal mismatch means the constant no
          // longer names the relation AddRelations creates, and the exception message is the
          // constant's own name.
          if (string.Compare(RelationToLedgerEntryByPastDueLedgerEntryKey,  DataSetTools
                  .BuildRelationName(_TableName, PastDueLedgerEntryKey.ColumnName, "Ledger_Entry", "ledger_entry_KEY"), StringComparison.Ordinal) != 0) {
            throw new InvalidOperationException("RelationToLedgerEntryByPastDueLedgerEntryKey");
          }
          if (string.Compare(RelationToLedgerEntryByServiceChargeLedgerEntryKey,  DataSetTools
                  .BuildRelationName(_TableName, ServiceChargeLedgerEntryKey.ColumnName, "Ledger_Entry", "ledger_entry_KEY"), StringComparison.Ordinal) != 0) {
            throw new InvalidOperationException("RelationToLedgerEntryByServiceChargeLedgerEntryKey");
          }
        }

        return _instance;
      }
    }

    LedgerEntryServiceChargeEntity() { }

    /// <summary>
    /// Adds two relations from Ledger_Entry to this table, one per foreign-key column, so one
    /// ledger entry row can be a parent both as the past-due entry and as the service-charge entry.
    /// </summary>
    public override void AddRelations(DataSet ds) {
      DataSetTools.AddRelation(ds, "Ledger_Entry", "ledger_entry_KEY", _TableName, PastDueLedgerEntryKey.ColumnName);
      DataSetTools.AddRelation(ds, "Ledger_Entry", "ledger_entry_KEY", _TableName, ServiceChargeLedgerEntryKey.ColumnName);
    }

    /// <summary>
    ///   Gets the actual/current (database) name of this table.
    /// </summary>
    /// <value>The name of the current/actual table.</value>
    public override string TableName {
      get { return "Ledger_Entry_Service_Charge"; }
    }

    /// <summary>Gets the primary key column name of the table.</summary>
    /// <value>Name of the pk column.</value>
    public override string PrimaryKeyName {
      get { return LedgerEntryServiceChargeKey.ColumnName; }
    }

    /// <summary>
    /// Reads come straight from the base table, as ReadSource equals TableName.
    /// </summary>
    public override string ReadSource {
      get { return "Ledger_Entry_Service_Charge"; }
    }

    #region  Column Metadata

    /// <summary>
    /// The key and the two ledger-entry key columns carry no options, row_version and the update
    /// columns allow DBNull, and CalculatedAmount and DueDate use the shorter constructor and are
    /// flagged ReadOnly, ExcludeFromUpdates and Computed.
    /// </summary>
    public static readonly DataColumnDescriptor LedgerEntryServiceChargeKey = new DataColumnDescriptor("ledger_entry_service_charge_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None)
      , RowVersion = new DataColumnDescriptor("row_version", SqlDbType.Timestamp, 0, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull)
      , UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull)
      , UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull)
      , ServiceChargeLedgerEntryKey = new DataColumnDescriptor("service_charge__ledger_entry_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None)
      , PastDueLedgerEntryKey = new DataColumnDescriptor("past_due__ledger_entry_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None)
      , Amount = new DataColumnDescriptor("amount", SqlDbType.Decimal, 17, 2, null, DBNull.Value, DataColumnDescriptorOptions.None)
      , CalculatedAmount = new DataColumnDescriptor("calculated_amount", SqlDbType.Decimal, 17, 2, DBNull.Value, DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.ExcludeFromUpdates | DataColumnDescriptorOptions.Computed)
      , DueDate = new DataColumnDescriptor("due_date", SqlDbType.DateTime, 23, 3, DBNull.Value, DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.ExcludeFromUpdates | DataColumnDescriptorOptions.Computed);

    #endregion

    static readonly LedgerEntryServiceChargeEntity _instance = new LedgerEntryServiceChargeEntity();

    static DataColumnDescriptorCollection _columnDescriptors;

    /// <summary>Gets the schema column descriptors.</summary>
    /// <value>The schema column descriptors.</value>
    public override DataColumnDescriptorCollection ColumnDescriptors {
      get {
        if (_columnDescriptors == null) {
          // Built once on first access and returned unchanged afterwards; the array order fixes
          // the order of the descriptors in the collection.
          _columnDescriptors = new DataColumnDescriptorCollection(new[] { LedgerEntryServiceChargeKey, RowVersion, UpdateStaffKey, UpdateDateUtc, ServiceChargeLedgerEntryKey, PastDueLedgerEntryKey, Amount, CalculatedAmount, DueDate });
        }
        return _columnDescriptors;
      }
    }

    /// <summary>
    ///   Indicates whether or not this table should be persisted on updates.
    /// </summary>
    public override bool PersistChanges {
      get { return true; }
    }
  }
}
