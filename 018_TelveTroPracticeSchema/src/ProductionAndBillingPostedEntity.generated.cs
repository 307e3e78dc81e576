#region

using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

#endregion

namespace TelveTro.PracticeSchema {
  /// <summary>
  /// Entity (read-only view) for access to ProductionAndBillingPostedEntity data.
  /// </summary>
  [CLSCompliant(false)]
  public class ProductionAndBillingPostedEntity : EntityBase {
    /// <summary>
    /// Gets the singleton instance of this typed entity.
    /// </summary>
    public static ProductionAndBillingPostedEntity Instance => instance;

    /// <summary>
    /// Default singleton constructor.
    /// </summary>
    private ProductionAndBillingPostedEntity() { }

    /// <summary>
    /// Gets the name of the underlying database table.
    /// </summary>
    public override string TableName => _TableName;

    /// <summary>
    /// Gets the name of the typed entity's primary key data column.
    /// </summary>
    public override string PrimaryKeyName => SheetEntryKey;

    /// <summary>
    /// Unlike the other columns, this descriptor is a lazily built property rather than a static
    /// readonly field. It is created on first read, including when ColumnDescriptors is first
    /// built, and then reused.
    /// </summary>
    public static DataColumnDescriptor ProductionUnitsColumnDescriptor {
      // Decimal(9, 2) holds at most 9,999,999.99. The default value is 0.
      get {
        // ProductionUnits is a constant, so it is already available here even though it is
        // declared further down the class.
        if (_ProductionUnitsColumnDescriptorColumnDescriptor == null) {
          _ProductionUnitsColumnDescriptorColumnDescriptor = new DataColumnDescriptor(ProductionUnits, SqlDbType.Decimal, 9, 2, 0, true, false);
        }
        // Every read after the first returns the same descriptor object.
        return _ProductionUnitsColumnDescriptorColumnDescriptor;
      }
    }

    /// <summary>
    /// Gets the list of typed entity columns corresponding to the actual database table.
    /// </summary>
    public override DataColumnDescriptorCollection ColumnDescriptors {
      // The list is built on first read, when every static readonly descriptor field has already
      // been initialized. This is why field declaration order does not matter to it.
      get {
        // The column order follows the table layout: keys first, then sheet-entry attributes,
        // amounts and units, aging buckets and balances. Consumers that read columns by position
        // depend on this order.
        if (_columnDescriptors == null) {
          _columnDescriptors = new DataColumnDescriptorCollection(new[] {
            ProductionAndBillingPostedEntity.DetailLineColumnDescriptor, ProductionAndBillingPostedEntity.SheetEntryKeyColumnDescriptor,
            ProductionAndBillingPostedEntity.LedgerEntryKeyColumnDescriptor, ProductionAndBillingPostedEntity.ClientKeyColumnDescriptor,
            ProductionAndBillingPostedEntity.PrincipalClientKeyColumnDescriptor, ProductionAndBillingPostedEntity.SheetEntryActivityKeyColumnDescriptor,
            ProductionAndBillingPostedEntity.SheetEntryApprovedStaffKeyColumnDescriptor, ProductionAndBillingPostedEntity.SheetEntryClientKeyColumnDescriptor,
            ProductionAndBillingPostedEntity.SheetEntryEngagementKeyColumnDescriptor, ProductionAndBillingPostedEntity.SheetEntryEntryDateColumnDescriptor,
            ProductionAndBillingPostedEntity.SheetEntryPostedStaffKeyColumnDescriptor, ProductionAndBillingPostedEntity.SheetEntryProjectKeyColumnDescriptor,
            ProductionAndBillingPostedEntity.SheetEntrySheetDateColumnDescriptor, ProductionAndBillingPostedEntity.SheetEntryStaffKeyColumnDescriptor,
            ProductionAndBillingPostedEntity.SheetEntrySheetEntryTypeKeyColumnDescriptor, ProductionAndBillingPostedEntity.SheetEntryCompleteColumnDescriptor,
            ProductionAndBillingPostedEntity.SheetEntryActivityClassKeyColumnDescriptor, ProductionAndBillingPostedEntity.BillableAmountColumnDescriptor,
            ProductionAndBillingPostedEntity.BillableUnitsColumnDescriptor, ProductionAndBillingPostedEntity.NonBillableUnitsColumnDescriptor,
            ProductionAndBillingPostedEntity.AdministrativeUnitsColumnDescriptor, ProductionAndBillingPostedEntity.ProductionUnitsColumnDescriptor,
            ProductionAndBillingPostedEntity.ProductionUnitsCostColumnDescriptor, ProductionAndBillingPostedEntity.ProductionAmountColumnDescriptor,
            ProductionAndBillingPostedEntity.RecoveredAmountColumnDescriptor, ProductionAndBillingPostedEntity.BillAmountColumnDescriptor,
            ProductionAndBillingPostedEntity.ProgressBillAmountColumnDescriptor, ProductionAndBillingPostedEntity.AdjustmentColumnDescriptor,
            ProductionAndBillingPostedEntity.BeginningBalanceColumnDescriptor, ProductionAndBillingPostedEntity.OpenAging1ColumnDescriptor,
            ProductionAndBillingPostedEntity.OpenAging2ColumnDescriptor, ProductionAndBillingPostedEntity.OpenAging3ColumnDescriptor,
            ProductionAndBillingPostedEntity.OpenAging4ColumnDescriptor, ProductionAndBillingPostedEntity.OpenAging5ColumnDescriptor,
            ProductionAndBillingPostedEntity.EndingBalanceColumnDescriptor, ProductionAndBillingPostedEntity.BeginningBalanceUnitsColumnDescriptor,
            ProductionAndBillingPostedEntity.EndingBalanceUnitsColumnDescriptor
          });
        }
        // Every later read returns the same cached collection, so changes made to it by one caller
        // are visible to all callers.
        return _columnDescriptors;
      }
    }

    /// <summary>
    /// Gets the flag indicating whether this typed entity persists changes to the active read-aggregate data source.
    /// </summary>
    public override bool PersistChanges => false;

    /// <summary>
    /// Gets the singleton instance of this typed entity.
    /// </summary>
    [NotNull]
    private static readonly ProductionAndBillingPostedEntity instance = new ProductionAndBillingPostedEntity();

    /// <summary>
    /// This stays null until ColumnDescriptors is first read. Because it is static, every caller
    /// shares it.
    /// </summary>
    private static DataColumnDescriptorCollection _columnDescriptors;

    /// <summary>
    /// Gets the name of the underlying database table.
    /// </summary>
    public const String _TableName = "Production_And_Billing_Posted";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'detail_line'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor DetailLineColumnDescriptor =
      new DataColumnDescriptor("detail_line", SqlDbType.Int, 10, 0, System.DBNull.Value, false, false);

    /// <summary>
    /// Each name constant must match the literal in its descriptor. The constants are typed
    /// separately, so renaming a column means changing both.
    /// </summary>
    public const String DetailLine = "detail_line";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'sheet_entry_KEY'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor SheetEntryKeyColumnDescriptor =
      new DataColumnDescriptor("sheet_entry_KEY", SqlDbType.Int, 10, 0, System.DBNull.Value, false, false);

    /// <summary>
    /// PrimaryKeyName returns this constant, so the primary key is the sheet entry key rather than
    /// detail_line.
    /// </summary>
    public const String SheetEntryKey = "sheet_entry_KEY";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'ledger_entry_KEY'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor LedgerEntryKeyColumnDescriptor =
      new DataColumnDescriptor("ledger_entry_KEY", SqlDbType.Int, 10, 0, System.DBNull.Value, true, false);

    /// <summary>
    /// Unlike most key columns here, this descriptor passes true as its sixth argument, the same
    /// value that the amount and unit columns pass.
    /// </summary>
    public const String LedgerEntryKey = "ledger_entry_KEY";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'client_KEY'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor ClientKeyColumnDescriptor =
      new DataColumnDescriptor("client_KEY", SqlDbType.Int, 10, 0, System.DBNull.Value, false, false);

    /// <summary>
    /// client_KEY, principal__client_KEY and sheet_entry__client_KEY are three separate columns.
    /// Each needs its own constant and descriptor.
    /// </summary>
    public const String ClientKey = "client_KEY";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'principal__client_KEY'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor PrincipalClientKeyColumnDescriptor =
      new DataColumnDescriptor("principal__client_KEY", SqlDbType.Int, 10, 0, System.DBNull.Value, false, false);

    public const String PrincipalClientKey = "principal__client_KEY";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'sheet_entry__activity_KEY'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor SheetEntryActivityKeyColumnDescriptor =
      new DataColumnDescriptor("sheet_entry__activity_KEY", SqlDbType.Int, 10, 0, System.DBNull.Value, false, false);

    /// <summary>
    /// Columns with the sheet_entry__ prefix describe the posted sheet entry. Each keeps the double
    /// underscore in both the constant and the descriptor.
    /// </summary>
    public const String SheetEntryActivityKey = "sheet_entry__activity_KEY";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'sheet_entry__approved__staff_KEY'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor SheetEntryApprovedStaffKeyColumnDescriptor =
      new DataColumnDescriptor("sheet_entry__approved__staff_KEY", SqlDbType.Int, 10, 0, System.DBNull.Value, false, false);

    public const String SheetEntryApprovedStaffKey = "sheet_entry__approved__staff_KEY";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'sheet_entry__client_KEY'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor SheetEntryClientKeyColumnDescriptor =
      new DataColumnDescriptor("sheet_entry__client_KEY", SqlDbType.Int, 10, 0, System.DBNull.Value, false, false);

    public const String SheetEntryClientKey = "sheet_entry__client_KEY";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'sheet_entry__engagement_KEY'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor SheetEntryEngagementKeyColumnDescriptor =
      new DataColumnDescriptor("sheet_entry__engagement_KEY", SqlDbType.Int, 10, 0, System.DBNull.Value, false, false);

    public const String SheetEntryEngagementKey = "sheet_entry__engagement_KEY";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'sheet_entry__entry_date'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor SheetEntryEntryDateColumnDescriptor =
      new DataColumnDescriptor("sheet_entry__entry_date", SqlDbType.SmallDateTime, 16, 0, System.DBNull.Value, false, false);

    /// <summary>
    /// SmallDateTime is stored to the minute and covers 1900-01-01 through 2079-06-06. Any seconds
    /// in a value are rounded to the nearest minute.
    /// </summary>
    public const String SheetEntryEntryDate = "sheet_entry__entry_date";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'sheet_entry__posted__staff_KEY'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor SheetEntryPostedStaffKeyColumnDescriptor =
      new DataColumnDescriptor("sheet_entry__posted__staff_KEY", SqlDbType.Int, 10, 0, System.DBNull.Value, false, false);

    public const String SheetEntryPostedStaffKey = "sheet_entry__posted__staff_KEY";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'sheet_entry__project_KEY'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor SheetEntryProjectKeyColumnDescriptor =
      new DataColumnDescriptor("sheet_entry__project_KEY", SqlDbType.Int, 10, 0, System.DBNull.Value, true, false);

    /// <summary>
    /// Like ledger_entry_KEY, this key passes true as its sixth argument, while the other
    /// sheet-entry keys pass false.
    /// </summary>
    public const String SheetEntryProjectKey = "sheet_entry__project_KEY";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'sheet_entry__sheet_date'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor SheetEntrySheetDateColumnDescriptor =
      new DataColumnDescriptor("sheet_entry__sheet_date", SqlDbType.SmallDateTime, 16, 0, System.DBNull.Value, false, false);

    /// <summary>
    /// The sheet date is also SmallDateTime, so the same range and minute rounding apply as for the
    /// entry date.
    /// </summary>
    public const String SheetEntrySheetDate = "sheet_entry__sheet_date";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'sheet_entry__staff_KEY'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor SheetEntryStaffKeyColumnDescriptor =
      new DataColumnDescriptor("sheet_entry__staff_KEY", SqlDbType.Int, 10, 0, System.DBNull.Value, false, false);

    public const String SheetEntryStaffKey = "sheet_entry__staff_KEY";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'sheet_entry__sheet_entry_type_KEY'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor SheetEntrySheetEntryTypeKeyColumnDescriptor =
      new DataColumnDescriptor("sheet_entry__sheet_entry_type_KEY", SqlDbType.NVarChar, 30, 0, "", false, false);

    /// <summary>
    /// This key is NVarChar(30) with an empty-string default rather than an integer with DBNull.
    /// Comparisons against it must use strings.
    /// </summary>
    public const String SheetEntrySheetEntryTypeKey = "sheet_entry__sheet_entry_type_KEY";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'sheet_entry__complete'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor SheetEntryCompleteColumnDescriptor =
      new DataColumnDescriptor("sheet_entry__complete", SqlDbType.Bit, 1, 0, false, false, false);

    /// <summary>
    /// This is a Bit column whose default value is false, not DBNull.
    /// </summary>
    public const String SheetEntryComplete = "sheet_entry__complete";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'sheet_entry__activity_class_KEY'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor SheetEntryActivityClassKeyColumnDescriptor =
      new DataColumnDescriptor("sheet_entry__activity_class_KEY", SqlDbType.Int, 10, 0, System.DBNull.Value, false, false);

    public const String SheetEntryActivityClassKey = "sheet_entry__activity_class_KEY";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'billable_amount'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor BillableAmountColumnDescriptor =
      new DataColumnDescriptor("billable_amount", SqlDbType.Decimal, 17, 2, 0, true, false);

    /// <summary>
    /// Decimal(17, 2) holds at most 999,999,999,999,999.99, and the amount columns here default to
    /// 0. For example, 1234.567 stored at scale 2 becomes 1234.57.
    /// </summary>
    public const String BillableAmount = "billable_amount";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'billable_units'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor BillableUnitsColumnDescriptor =
      new DataColumnDescriptor("billable_units", SqlDbType.Decimal, 9, 2, 0, true, false);

    /// <summary>
    /// The unit columns are Decimal(9, 2), whose maximum is 9,999,999.99. This is narrower than the
    /// amount columns, so a units value copied into an amount fits, but an amount copied into a
    /// units column may overflow.
    /// </summary>
    public const String BillableUnits = "billable_units";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'non_billable_units'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor NonBillableUnitsColumnDescriptor =
      new DataColumnDescriptor("non_billable_units", SqlDbType.Decimal, 9, 2, 0, true, false);

    public const String NonBillableUnits = "non_billable_units";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'administrative_units'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor AdministrativeUnitsColumnDescriptor =
      new DataColumnDescriptor("administrative_units", SqlDbType.Decimal, 9, 2, 0, true, false);

    public const String AdministrativeUnits = "administrative_units";

    /// <summary>
    /// This name constant has no matching static readonly field. Its descriptor is built from this
    /// constant by the ProductionUnitsColumnDescriptor property.
    /// </summary>
    public const String ProductionUnits = "production_units";
    /// <summary>
    /// This holds the lazily built production_units descriptor and stays null until that property
    /// is first read.
    /// </summary>
    private static TelveTro.Common.DataService.DataColumnDescriptor _ProductionUnitsColumnDescriptorColumnDescriptor;

    /// <summary>
    /// Gets the data column descriptor on the table's column 'production_units_cost'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor ProductionUnitsCostColumnDescriptor =
      new DataColumnDescriptor("production_units_cost", SqlDbType.Decimal, 17, 2, System.DBNull.Value, true, false);

    /// <summary>
    /// Unlike the other amounts, which default to 0, this column defaults to DBNull. Code that sums
    /// it must handle a missing value.
    /// </summary>
    public const String ProductionUnitsCost = "production_units_cost";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'production_amount'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor ProductionAmountColumnDescriptor =
      new DataColumnDescriptor("production_amount", SqlDbType.Decimal, 17, 2, 0, true, false);

    public const String ProductionAmount = "production_amount";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'recovered_amount'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor RecoveredAmountColumnDescriptor =
      new DataColumnDescriptor("recovered_amount", SqlDbType.Decimal, 17, 2, 0, true, false);

    public const String RecoveredAmount = "recovered_amount";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'bill_amount'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor BillAmountColumnDescriptor =
      new DataColumnDescriptor("bill_amount", SqlDbType.Decimal, 17, 2, 0, true, false);

    public const String BillAmount = "bill_amount";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'progress_bill_amount'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor ProgressBillAmountColumnDescriptor =
      new DataColumnDescriptor("progress_bill_amount", SqlDbType.Decimal, 17, 2, 0, true, false);

    public const String ProgressBillAmount = "progress_bill_amount";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'adjustment'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor AdjustmentColumnDescriptor =
      new DataColumnDescriptor("adjustment", SqlDbType.Decimal, 17, 2, 0, true, false);

    public const String Adjustment = "adjustment";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'beginning_balance'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor BeginningBalanceColumnDescriptor =
      new DataColumnDescriptor("beginning_balance", SqlDbType.Decimal, 17, 2, 0, true, false);

    public const String BeginningBalance = "beginning_balance";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'open_aging_1'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor OpenAging1ColumnDescriptor =
      new DataColumnDescriptor("open_aging_1", SqlDbType.Decimal, 17, 2, 0, true, false);

    /// <summary>
    /// The five open_aging columns share the same Decimal(17, 2) type and 0 default, so they can be
    /// totalled side by side. For example, buckets of 100, 50, 0, 0 and 25 add up to 175.00.
    /// </summary>
    public const String OpenAging1 = "open_aging_1";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'open_aging_2'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor OpenAging2ColumnDescriptor =
      new DataColumnDescriptor("open_aging_2", SqlDbType.Decimal, 17, 2, 0, true, false);

    public const String OpenAging2 = "open_aging_2";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'open_aging_3'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor OpenAging3ColumnDescriptor =
      new DataColumnDescriptor("open_aging_3", SqlDbType.Decimal, 17, 2, 0, true, false);

    public const String OpenAging3 = "open_aging_3";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'open_aging_4'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor OpenAging4ColumnDescriptor =
      new DataColumnDescriptor("open_aging_4", SqlDbType.Decimal, 17, 2, 0, true, false);

    public const String OpenAging4 = "open_aging_4";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'open_aging_5'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor OpenAging5ColumnDescriptor =
      new DataColumnDescriptor("open_aging_5", SqlDbType.Decimal, 17, 2, 0, true, false);

    public const String OpenAging5 = "open_aging_5";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'ending_balance'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor EndingBalanceColumnDescriptor =
      new DataColumnDescriptor("ending_balance", SqlDbType.Decimal, 17, 2, 0, true, false);

    /// <summary>
    /// ending_balance uses the same Decimal(17, 2) type as beginning_balance. The unit balances
    /// below use the narrower Decimal(9, 2).
    /// </summary>
    public const String EndingBalance = "ending_balance";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'beginning_balance_units'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor BeginningBalanceUnitsColumnDescriptor =
      new DataColumnDescriptor("beginning_balance_units", SqlDbType.Decimal, 9, 2, 0, true, false);

    /// <summary>
    /// The balance units use the same Decimal(9, 2) type and 0 default as the other unit columns,
    /// capped at 9,999,999.99.
    /// </summary>
    public const String BeginningBalanceUnits = "beginning_balance_units";

    /// <summary>
    /// Gets the data column descriptor on the table's column 'ending_balance_units'.
    /// </summary>
    [NotNull]
    public static readonly DataColumnDescriptor EndingBalanceUnitsColumnDescriptor =
      new DataColumnDescriptor("ending_balance_units", SqlDbType.Decimal, 9, 2, 0, true, false);

    public const String EndingBalanceUnits = "ending_balance_units";
  }
}
