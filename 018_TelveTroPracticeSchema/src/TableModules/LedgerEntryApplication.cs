/*
 * Manages "Ledger_Entry_Application" rows, each linking a from ledger entry to a to ledger entry
 * with an applied amount. For deleted rows, DataValidation also runs ValidateDeletion. That method
 * finds both linked entries in the dataset's "Ledger_Entry" table by original key and sets a row
 * error when a linked entry is also deleted and its type is outside an allowed set. ApplyNSF is a
 * static helper: it copies the receipt's existing applications onto an NSF charge with negated
 * amounts, then applies the NSF charge back to the receipt. Column descriptors are built lazily
 * into static fields.
 */
using System;
using System.Linq;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema.TableModules
{
    public class LedgerEntryApplication : TableModuleBase
    {
        #region vars
        /// <summary>
        /// Static descriptor caches, null until first read and then shared by every instance.
        /// </summary>
        private static KeyColumnDescriptor _fromLedgerEntryKeyColumnDescriptor;
        private static KeyColumnDescriptor _toLedgerEntryKeyColumnDescriptor;
        private static DecimalColumnDescriptor _appliedAmountColumnDescriptor;
        private static ColumnDescriptorCollection _columnDescriptors;
        #endregion

        #region constructor
        public LedgerEntryApplication(DataSet data, IDataService dataService) : base(data, "Ledger_Entry_Application", dataService)
        {
        }
        #endregion

        #region validation

        /// <summary>
        /// Base validation always runs, and the deletion check is added only for deleted rows.
        /// &amp;= does not short-circuit, so the deletion check runs even when base validation
        /// failed.
        /// </summary>
        public override bool DataValidation(DataRow row)
        {
            var blnReturnValue = base.DataValidation(row);
            if (row.RowState == DataRowState.Deleted)
            {
                blnReturnValue &= ValidateDeletion(row, true);
            }

            return blnReturnValue;
        }

        /// <summary>
        /// This function provides the application rows for NSF charges
        /// </summary>
        /// <param name="nsfLedgerKey">Ledger Key of the NSF fee charge ledger entry</param>
        /// <param name="receiptLedgerRow">Ledger Entry of receipt whose NSF fee had been charged</param>
        /// <param name="ledgerEntryApplicationTable">Table containing matching row of receiptLedgerRow</param>
        public static void ApplyNSF(int nsfLedgerKey, DataRow receiptLedgerRow, DataTable ledgerEntryApplicationTable)
        {
            DataRow newLedgerEntryApplicationRow;
            var receiptLedgerKey = receiptLedgerRow.Field<int>("ledger_entry_KEY");
            // Selects application rows that have the receipt on either side. The view uses
            // CurrentRows, so rows already deleted are left out.
            var entryViews =
                string.Format(new DataSetExpressionFormatter(), "{0:@} = {2} OR {1:@} = {2}", LedgerEntryApplicationEntity.FromLedgerEntryKey,
                              LedgerEntryApplicationEntity.ToLedgerEntryKey, receiptLedgerKey);
            using (var ledgerEntryApplicationView = new DataView(ledgerEntryApplicationTable, entryViews, string.Empty,
                       DataViewRowState.CurrentRows))
            {
                foreach (DataRowView ledgerEntryApplicationRow in ledgerEntryApplicationView)
                {
                    newLedgerEntryApplicationRow = ledgerEntryApplicationTable.NewRow();
                    var fromLedgerEntryKey =
                        (int)ledgerEntryApplicationRow[LedgerEntryApplicationEntity.FromLedgerEntryKey];
                    var toLedgerEntryKey = (int)ledgerEntryApplicationRow[LedgerEntryApplicationEntity.ToLedgerEntryKey];
                    // Each application that pays the receipt is copied onto the NSF charge with
                    // its amount negated. Example: entry 12 applying 100.00 to the receipt yields
                    // a new row from 12 to the NSF charge for -100.00.
                    newLedgerEntryApplicationRow[LedgerEntryApplicationEntity.ToLedgerEntryKey] = nsfLedgerKey;
                    if (toLedgerEntryKey.Equals(receiptLedgerKey))
                    {
                        newLedgerEntryApplicationRow[LedgerEntryApplicationEntity.FromLedgerEntryKey] = fromLedgerEntryKey;
                        newLedgerEntryApplicationRow[LedgerEntryApplicationEntity.AppliedAmount] =
                            (0.00M - (decimal)ledgerEntryApplicationRow[
                                LedgerEntryApplicationEntity.AppliedAmount]);
                    }
                    else
                    {
                        // A row where the receipt appears only on the from side throws. Rows added
                        // by earlier iterations stay in the table.
                        throw new InvalidOperationException(
                            "Receipt entries are supposed to be on the to side of an Application.");
                    }

                    newLedgerEntryApplicationRow.EndEdit();
                    ledgerEntryApplicationTable.Rows.Add(newLedgerEntryApplicationRow);
                }
            }
            // The NSF charge is then applied back to the receipt with the negated
            // posted_open_amount. This row is added even when no existing applications matched.
            // Example: a posted_open_amount of -40.00 gives an applied amount of 40.00.
            newLedgerEntryApplicationRow = ledgerEntryApplicationTable.NewRow();
            newLedgerEntryApplicationRow[LedgerEntryApplicationEntity.ToLedgerEntryKey] = receiptLedgerKey;
            newLedgerEntryApplicationRow[LedgerEntryApplicationEntity.FromLedgerEntryKey] = nsfLedgerKey;
            newLedgerEntryApplicationRow[LedgerEntryApplicationEntity.AppliedAmount] =
                0.00M - (decimal)receiptLedgerRow["posted_open_amount"];

            newLedgerEntryApplicationRow.EndEdit();
            ledgerEntryApplicationTable.Rows.Add(newLedgerEntryApplicationRow);
        }
        #endregion

        /// <summary>
        /// Keys are read from DataRowVersion.Original because a deleted row has no Current version.
        /// Returns true when the dataset has no "Ledger_Entry" table.
        /// </summary>
        public bool ValidateDeletion(DataRow ledgerEntryApplicationRow,
                                     bool writeError)
        {
            var ledgerEntryTable = Table.DataSet.Tables["Ledger_Entry"];
            if (ledgerEntryTable != null)
            {
                DataRow toLedgerEntryRow = null;
                DataRow fromLedgerEntryRow = null;
                var toLedgerEntryKey =
                    (int)ledgerEntryApplicationRow[LedgerEntryApplicationEntity.ToLedgerEntryKey, DataRowVersion.Original];
                var fromLedgerEntryKey =
                    (int)ledgerEntryApplicationRow[LedgerEntryApplicationEntity.FromLedgerEntryKey, DataRowVersion.Original];

                if (!ledgerEntryApplicationRow[LedgerEntryApplicationEntity.ToLedgerEntryKey, DataRowVersion.Original].Equals(DBNull.Value))
                {
                    // Only entry rows with an Original version are searched, which leaves out rows
                    // added since the last accept. The first row whose original key matches is
                    // used.
                    foreach (
                        var ledgerEntryRow in
                            from DataRow ledgerEntryRow in ledgerEntryTable.Rows
                            where ledgerEntryRow.HasVersion(DataRowVersion.Original) &&
                                  (int)ledgerEntryRow["ledger_entry_KEY", DataRowVersion.Original] == toLedgerEntryKey
                            select ledgerEntryRow)
                    {
                        toLedgerEntryRow = ledgerEntryRow;
                        break;
                    }
                }

                if (!ledgerEntryApplicationRow[LedgerEntryApplicationEntity.FromLedgerEntryKey, DataRowVersion.Original].Equals(DBNull.Value))
                {
                    foreach (
                        var ledgerEntryRow in
                            from DataRow ledgerEntryRow in ledgerEntryTable.Rows
                            where ledgerEntryRow.HasVersion(DataRowVersion.Original) &&
                                  (int)ledgerEntryRow["ledger_entry_KEY", DataRowVersion.Original] == fromLedgerEntryKey
                            select ledgerEntryRow)
                    {
                        fromLedgerEntryRow = ledgerEntryRow;
                        break;
                    }
                }

                var blnRowErrorFound = false;
                // A deleted to-side entry blocks the deletion unless its original type is listed
                // here. Charge, CreditCardReturn and any other unlisted type set an error.
                if (toLedgerEntryRow != null &&
                    toLedgerEntryRow.RowState == DataRowState.Deleted)
                {
                    switch ((LedgerEntryType)toLedgerEntryRow["ledger_entry_type_KEY",
                                                              DataRowVersion.Original])
                    {
                        case LedgerEntryType.ChargeAdjustment:
                        case LedgerEntryType.Receipt:
                        case LedgerEntryType.Refund:
                        case LedgerEntryType.WriteOff:
                        case LedgerEntryType.BadDebt:
                        case LedgerEntryType.CreditCard:
                        case LedgerEntryType.ACH:
                        case LedgerEntryType.BalanceAdjustment:
                        case LedgerEntryType.NonSufficientFunds:
                            break;
                        default:
                            blnRowErrorFound = true;
                            break;
                    }
                }
                else if (fromLedgerEntryRow != null
                         && fromLedgerEntryRow.RowState == DataRowState.Deleted && ((LedgerEntryType)fromLedgerEntryRow["ledger_entry_type_KEY",
                                                                                                                         DataRowVersion.
                                                                                                                             Original] !=
                                                                                    LedgerEntryType.Refund))
                {
                    // The from side is checked only when the to-side entry is missing or not
                    // deleted. A deleted from-side entry passes only if it was a Refund.
                    blnRowErrorFound = true;
                }

                if (writeError & blnRowErrorFound)
                {
                    // The error is set on the whole application row, in the data service's
                    // language.
                    ledgerEntryApplicationRow.RowError =
                        PracticeSchemaStrings.LedgerEntryApplication_DeleteItemWithReceiptError(DataService.LanguageProvider.Language);
                    return false;
                }
            }

            return true;
        }
        #region Column Descriptors
        /// <summary>
        /// The from and to key descriptors both name the "Ledger_Entry" table.
        /// </summary>
        public static KeyColumnDescriptor FromLedgerEntryKeyColumnDescriptor
        {
            // Return the value of the private descriptor if it already exists, else create it first
            get
            {
                if (_fromLedgerEntryKeyColumnDescriptor == null)
                {
                    _fromLedgerEntryKeyColumnDescriptor = new KeyColumnDescriptor(LedgerEntryApplicationEntity.FromLedgerEntryKey, false, false,
                        true, "Ledger_Entry");
                }
                return _fromLedgerEntryKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor ToLedgerEntryKeyColumnDescriptor
        {
            // Return the value of the private descriptor if it already exists, else create it first
            get
            {
                if (_toLedgerEntryKeyColumnDescriptor == null)
                {
                    _toLedgerEntryKeyColumnDescriptor = new KeyColumnDescriptor(LedgerEntryApplicationEntity.ToLedgerEntryKey, false, false, true,
                        "Ledger_Entry");
                }
                return _toLedgerEntryKeyColumnDescriptor;
            }
        }

        public static DecimalColumnDescriptor AppliedAmountColumnDescriptor
        {
            // Return the value of the private descriptor if it already exists, else create it first
            get
            {
                if (_appliedAmountColumnDescriptor == null)
                {
                    // The full decimal range sets no bound on the applied amount, so negative
                    // values such as those ApplyNSF writes fall within it.
                    _appliedAmountColumnDescriptor = new DecimalColumnDescriptor(LedgerEntryApplicationEntity.AppliedAmount, false, false, decimal.MinValue, decimal.MaxValue, false);
                }
                return _appliedAmountColumnDescriptor;
            }
        }

        public override ColumnDescriptorCollection ColumnDescriptors
        {
            // Return the value of the private collection if it already exists, else create it first
            get
            {
                if (_columnDescriptors == null)
                {
                    // Built once from the three descriptor properties, in this order, and shared
                    // by all instances.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] {
                                                                            FromLedgerEntryKeyColumnDescriptor,
                                                                            ToLedgerEntryKeyColumnDescriptor,
                                                                            AppliedAmountColumnDescriptor
                                                                        });
                }
                return _columnDescriptors;
            }
        }
        #endregion

    }
}
