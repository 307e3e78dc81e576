/*
 * Describes Receipt_Entry_Ledger_Entry_Application, whose rows are identified by the pair
 * ledger_entry_application_KEY and ledger_entry_KEY rather than by one key column, and links it to
 * Ledger_Entry. Column names are held as string constants that both the descriptors and
 * AddRelations use. The descriptors use the constructor form with persisted and allowDBNull flags,
 * and PersistChanges is false. ColumnDescriptors and EntryNumberColumnDescriptor are built on
 * first access and cached.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Data;

using JetBrains.Annotations;

using TelveTro.Common;
using TelveTro.Common.DataService;

using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
  [System.CLSCompliant(false)]
  public class ReceiptEntryLedgerEntryApplicationEntity : EntityBase
  {
    #region Constants

    public const String _TableName = "Receipt_Entry_Ledger_Entry_Application";

    /// <summary>
    /// These plain column-name strings feed both the descriptors below and the relation, so
    /// renaming one changes both.
    /// </summary>
    public const String LedgerEntryApplicationKey = "ledger_entry_application_KEY";
    public const String LedgerEntryKey = "ledger_entry_KEY";
    public const String Reference = "reference";
    public const String EntryNumber = "entry_number";
    public const String EntryDate = "entry_date";
    public const String Amount = "amount";
    public const String LedgerEntryTypeKey = "ledger_entry_type_KEY";
    public const String AppliedAmount = "applied_amount";

    /// <summary>
    /// Unlike the relation names of the other entities here, this one is not compared with a
    /// derived name when Instance is read.
    /// </summary>
    public const String RelationToLedgerEntryByLedgerEntryKey = "FK_Receipt_Entry_Ledger_Entry_Application__Ledger_Entry";
    #endregion

    #region Nested Types

    #region Singleton Implementation

    /// <summary>
    /// Instance returns this field directly, with no relation-name check.
    /// </summary>
    private static readonly ReceiptEntryLedgerEntryApplicationEntity instance = new ReceiptEntryLedgerEntryApplicationEntity();

    public static ReceiptEntryLedgerEntryApplicationEntity Instance => instance;

    private ReceiptEntryLedgerEntryApplicationEntity()
    { }

    #endregion

    #endregion

    #region IEntity Members

    /// <summary>
    /// Returns a fresh two-element array on each read. It pairs with PrimaryKeyName returning null,
    /// because no single column is the key.
    /// </summary>
    public override IEnumerable<string> PrimaryKeyColumnNames =>
      new String[]
      {
        LedgerEntryApplicationKey,
        LedgerEntryKey,
      };

    public override void AddRelations(DataSet ds)
    {
      // Ledger_Entry's ledger_entry_KEY is the parent column, and this table's column of the same
      // name is the child.
      DataSetTools.AddRelation(ds, "Ledger_Entry", LedgerEntryKey, _TableName, LedgerEntryKey);
    }
    public override String TableName => _TableName;
    public override String PrimaryKeyName => null;

    private static DataColumnDescriptor _EntryNumberColumnDescriptor;
    /// <summary>
    /// Built lazily, unlike the descriptors initialised eagerly in the Columns region, and defaults
    /// to -1 rather than DBNull.
    /// </summary>
    public static DataColumnDescriptor EntryNumberColumnDescriptor
    {
      get
      {
        if(_EntryNumberColumnDescriptor is null)
        {
          _EntryNumberColumnDescriptor = new DataColumnDescriptor(
            EntryNumber,
            SqlDbType.Int, 10, 0,
            -1,
            persisted: false,
            allowDBNull: true
          );
        }
        return _EntryNumberColumnDescriptor;
      }
    }

    private static DataColumnDescriptorCollection _columnDescriptors;
    public override DataColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        if(_columnDescriptors is null)
        {
          // The first access here also triggers the lazy creation of EntryNumberColumnDescriptor.
          _columnDescriptors = new DataColumnDescriptorCollection(new[]
            {
              LedgerEntryApplicationKeyColumnDescriptor,
              LedgerEntryKeyColumnDescriptor,
              ReferenceColumnDescriptor,
              EntryNumberColumnDescriptor,
              EntryDateColumnDescriptor,
              AmountColumnDescriptor,
              AppliedAmountColumnDescriptor,
              LedgerEntryTypeKeyColumnDescriptor,
            });
        }
        return _columnDescriptors;
      }
    }

    public override Boolean PersistChanges => false;
    #endregion

    #region Columns

    public static readonly DataColumnDescriptor LedgerEntryApplicationKeyColumnDescriptor
      = new DataColumnDescriptor(
        LedgerEntryApplicationKey,
        SqlDbType.Int, 10, 0,
        DBNull.Value,
        persisted: false,
        allowDBNull: true
      );

    public static readonly DataColumnDescriptor LedgerEntryKeyColumnDescriptor
      = new DataColumnDescriptor(
        LedgerEntryKey,
        SqlDbType.Int, 10, 0,
        DBNull.Value,
        persisted: false,
        allowDBNull: true
      );

    /// <summary>
    /// Holds up to 30 characters and defaults to an empty string; this constructor form takes no
    /// collation argument.
    /// </summary>
    public static readonly DataColumnDescriptor ReferenceColumnDescriptor
      = new DataColumnDescriptor(
        Reference,
        SqlDbType.NVarChar, 30, 0,
        "",
        persisted: false,
        allowDBNull: true
      );

    /// <summary>
    /// The only column here marked persisted: true; all the others pass false.
    /// </summary>
    public static readonly DataColumnDescriptor EntryDateColumnDescriptor
      = new DataColumnDescriptor(
        EntryDate,
        SqlDbType.DateTime, 23, 3,
        DBNull.Value,
        persisted: true,
        allowDBNull: true
      );

    /// <summary>
    /// Decimal(17,2) keeps two digits after the point and up to 15 before, for example 123.45, and
    /// AppliedAmount has the same shape.
    /// </summary>
    public static readonly DataColumnDescriptor AmountColumnDescriptor
      = new DataColumnDescriptor(
        Amount,
        SqlDbType.Decimal, 17, 2,
        DBNull.Value,
        persisted: false,
        allowDBNull: true
      );

    public static readonly DataColumnDescriptor LedgerEntryTypeKeyColumnDescriptor
      = new DataColumnDescriptor(
        LedgerEntryTypeKey,
        SqlDbType.Int, 10, 0,
        DBNull.Value,
        persisted: false,
        allowDBNull: true
      );

    public static readonly DataColumnDescriptor AppliedAmountColumnDescriptor
      = new DataColumnDescriptor(
        AppliedAmount,
        SqlDbType.Decimal, 17, 2,
        DBNull.Value,
        persisted: false,
        allowDBNull: true
      );

    #endregion
  }
}
