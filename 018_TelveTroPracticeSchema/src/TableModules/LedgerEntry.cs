/*
 * Manages rows of the "Ledger_Entry" table. It supplies a lazily built, shared set of column
 * descriptors, validates rows, and moves an entry through approval and posting by setting or
 * clearing the approved and posted staff key and date columns. That state lives only in the row: a
 * staff key records who acted and the paired date records when. The static Timestamp methods write
 * a date only when its key goes from empty or zero to a positive value. Whether an entry goes
 * straight to posted depends on its type, the FirmSettings given to the constructor and the trial
 * license flag. Failures are written back to the row as column or row errors in the data service's
 * language.
 */
using System;
using System.Data;
using System.Globalization;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.Settings;
using Microsoft.VisualBasic;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;
using TelveTro.Common.Settings;

namespace TelveTro.PracticeSchema.TableModules
{
    public class LedgerEntry : TableModuleBase
    {
        #region vars
        /// <summary>
        /// Read by ShouldPostLedgerEntry, ValidateApprovedBy and ValidatePostedBy. The constructor
        /// rejects null, so those methods use it without a check.
        /// </summary>
        private readonly FirmSettings _firmSettings;

        /// <summary>
        /// Static caches behind the descriptor properties below. Each is null until its property is
        /// first read, and is then shared by every LedgerEntry instance.
        /// </summary>
        private static KeyColumnDescriptor _bankAccountKeyColumnDescriptor;
        private static DateTimeColumnDescriptor _controlDateColumnDescriptor;
        private static KeyColumnDescriptor _ledgerEntryTypeKeyColumnDescriptor;
        private static KeyColumnDescriptor _clientKeyColumnDescriptor;
        private static DateTimeColumnDescriptor _entryDateColumnDescriptor;
        private static StringColumnDescriptor _referenceColumnDescriptor;
        private static DecimalColumnDescriptor _amountColumnDescriptor;
        private static StringColumnDescriptor _commentsColumnDescriptor;
        private static StringColumnDescriptor _internalCommentsColumnDescriptor;
        private static DateTimeColumnDescriptor _approvedDateColumnDescriptor;
        private static KeyColumnDescriptor _approvedStaffKeyColumnDescriptor;
        private static DateTimeColumnDescriptor _postedDateColumnDescriptor;
        private static KeyColumnDescriptor _postedStaffKeyColumnDescriptor;
        /// <summary>
        /// Cached collection of all thirteen descriptors, built once by ColumnDescriptors.
        /// </summary>
        private static ColumnDescriptorCollection _columnDescriptors;
        #endregion

        #region constructor
        /// <summary>
        /// Passes the table name "Ledger_Entry" to the base. firmSettings is checked at runtime
        /// because the NotNull attribute is only an annotation and does not stop a null argument.
        /// </summary>
        public LedgerEntry(DataSet data, IDataService dataService, [NotNull] FirmSettings firmSettings) : base(data, "Ledger_Entry", dataService)
        {
            if (firmSettings == null)
                throw new ArgumentNullException("firmSettings");
            _firmSettings = firmSettings;
        }
        #endregion

        #region Column Descriptors
        /// <summary>
        /// Every descriptor property follows the same pattern: it wraps the matching
        /// LedgerEntryEntity descriptor once and then returns the cached instance. Key descriptors
        /// also take a table name, here "Bank_Account".
        /// </summary>
        public static KeyColumnDescriptor BankAccountKeyColumnDescriptor
        {
            // Return the value of the private descriptor if it already exists, else create it first
            get
            {
                if (_bankAccountKeyColumnDescriptor == null)
                {
                    _bankAccountKeyColumnDescriptor = new KeyColumnDescriptor(LedgerEntryEntity.BankAccountKeyColumnDescriptor, false, false, true,
                        "Bank_Account");
                }
                return _bankAccountKeyColumnDescriptor;
            }
        }

        public static DateTimeColumnDescriptor ControlDateColumnDescriptor
        {
            // Return the value of the private descriptor if it already exists, else create it first
            get
            {
                if (_controlDateColumnDescriptor == null)
                {
                    _controlDateColumnDescriptor = new DateTimeColumnDescriptor(LedgerEntryEntity.ControlDateColumnDescriptor, false, false);
                }
                return _controlDateColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor LedgerEntryTypeKeyColumnDescriptor
        {
            // Return the value of the private descriptor if it already exists, else create it first
            get
            {
                if (_ledgerEntryTypeKeyColumnDescriptor == null)
                {
                    _ledgerEntryTypeKeyColumnDescriptor = new KeyColumnDescriptor(LedgerEntryEntity.LedgerEntryTypeKeyColumnDescriptor, false, false, true,
                        "Ledger_Entry_Type");
                }
                return _ledgerEntryTypeKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor ClientKeyColumnDescriptor
        {
            // Return the value of the private descriptor if it already exists, else create it first
            get
            {
                if (_clientKeyColumnDescriptor == null)
                {
                    _clientKeyColumnDescriptor = new KeyColumnDescriptor(LedgerEntryEntity.ClientKeyColumnDescriptor, false, false, true,
                        "Client");
                }
                return _clientKeyColumnDescriptor;
            }
        }

        public static DateTimeColumnDescriptor EntryDateColumnDescriptor
        {
            // Return the value of the private descriptor if it already exists, else create it first
            get
            {
                if (_entryDateColumnDescriptor == null)
                {
                    _entryDateColumnDescriptor = new DateTimeColumnDescriptor(LedgerEntryEntity.EntryDateColumnDescriptor, false, false);
                }
                return _entryDateColumnDescriptor;
            }
        }

        public static StringColumnDescriptor ReferenceColumnDescriptor
        {
            // Return the value of the private descriptor if it already exists, else create it first
            get
            {
                if (_referenceColumnDescriptor == null)
                {
                    // Reference, Comments and InternalComments are built with identical arguments.
                    _referenceColumnDescriptor = new StringColumnDescriptor(LedgerEntryEntity.ReferenceColumnDescriptor, false, false, 0, true,
                        StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _referenceColumnDescriptor;
            }
        }

        public static DecimalColumnDescriptor AmountColumnDescriptor
        {
            // Return the value of the private descriptor if it already exists, else create it first
            get
            {
                if (_amountColumnDescriptor == null)
                {
                    // The range passed is the full decimal range, so the descriptor sets no bound
                    // on the amount. The sign rules for each entry type live in ValidateAmount.
                    _amountColumnDescriptor = new DecimalColumnDescriptor(LedgerEntryEntity.AmountColumnDescriptor, false, false, decimal.MinValue, decimal.MaxValue, false);
                }
                return _amountColumnDescriptor;
            }
        }

        public static StringColumnDescriptor CommentsColumnDescriptor
        {
            // Return the value of the private descriptor if it already exists, else create it first
            get
            {
                if (_commentsColumnDescriptor == null)
                {
                    _commentsColumnDescriptor = new StringColumnDescriptor(LedgerEntryEntity.CommentsColumnDescriptor, false, false, 0, true,
                        StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _commentsColumnDescriptor;
            }
        }

        public static StringColumnDescriptor InternalCommentsColumnDescriptor
        {
            // Return the value of the private descriptor if it already exists, else create it first
            get
            {
                if (_internalCommentsColumnDescriptor == null)
                {
                    _internalCommentsColumnDescriptor = new StringColumnDescriptor(LedgerEntryEntity.InternalCommentsColumnDescriptor, false, false, 0,
                        true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _internalCommentsColumnDescriptor;
            }
        }

        public static DateTimeColumnDescriptor ApprovedDateColumnDescriptor
        {
            // Return the value of the private descriptor if it already exists, else create it first
            get
            {
                if (_approvedDateColumnDescriptor == null)
                {
                    _approvedDateColumnDescriptor = new DateTimeColumnDescriptor(LedgerEntryEntity.ApprovedDateColumnDescriptor, false, false);
                }
                return _approvedDateColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor ApprovedStaffKeyColumnDescriptor
        {
            // Return the value of the private descriptor if it already exists, else create it first
            get
            {
                if (_approvedStaffKeyColumnDescriptor == null)
                {
                    // The approver and poster key descriptors both name the "Staff" table. One
                    // staff key may fill both columns, as PostLedgerEntries and
                    // ApproveAndPostLedgerEntryRow do.
                    _approvedStaffKeyColumnDescriptor = new KeyColumnDescriptor(LedgerEntryEntity.ApprovedStaffKeyColumnDescriptor, false, false,
                        true, "Staff");
                }
                return _approvedStaffKeyColumnDescriptor;
            }
        }

        public static DateTimeColumnDescriptor PostedDateColumnDescriptor
        {
            // Return the value of the private descriptor if it already exists, else create it first
            get
            {
                if (_postedDateColumnDescriptor == null)
                {
                    _postedDateColumnDescriptor = new DateTimeColumnDescriptor(LedgerEntryEntity.PostedDateColumnDescriptor, false, false);
                }
                return _postedDateColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor PostedStaffKeyColumnDescriptor
        {
            // Return the value of the private descriptor if it already exists, else create it first
            get
            {
                if (_postedStaffKeyColumnDescriptor == null)
                {
                    _postedStaffKeyColumnDescriptor = new KeyColumnDescriptor(LedgerEntryEntity.PostedStaffKeyColumnDescriptor, false, false, true,
                        "Staff");
                }
                return _postedStaffKeyColumnDescriptor;
            }
        }

        public override ColumnDescriptorCollection ColumnDescriptors
        {
            // Return the value of the private collection if it already exists, else create it first
            get
            {
                if (_columnDescriptors == null)
                {
                    // Built from the properties rather than the fields, so any descriptor still
                    // null is created here. The array order becomes the collection order, and the
                    // static cache means this runs once for all instances.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] {
                                                                            BankAccountKeyColumnDescriptor,
                                                                            ControlDateColumnDescriptor,
                                                                            LedgerEntryTypeKeyColumnDescriptor,
                                                                            ClientKeyColumnDescriptor,
                                                                            EntryDateColumnDescriptor,
                                                                            ReferenceColumnDescriptor,
                                                                            AmountColumnDescriptor,
                                                                            CommentsColumnDescriptor,
                                                                            InternalCommentsColumnDescriptor,
                                                                            ApprovedDateColumnDescriptor,
                                                                            ApprovedStaffKeyColumnDescriptor,
                                                                            PostedDateColumnDescriptor,
                                                                            PostedStaffKeyColumnDescriptor
                                                                        });
                }
                return _columnDescriptors;
            }
        }
        #endregion

        #region Data Validation
        public override bool DataValidation(DataRow row)
        {
            // The validators are joined with the non-short-circuit &, so each one runs and records
            // its errors on the row even after an earlier one has failed. With &&, later checks
            // would be skipped and their errors never shown.
            var returnValue = true;

            // ValidateAmount returns false only when the amount sign does not suit the entry type.
            returnValue = returnValue & base.DataValidation(row) & ValidateAmount(row) & ValidateDateFields(row);
            // ValidateLedgerEntryStatus returns false when the row has errors.
            returnValue = returnValue & ValidateApprovedBy(row) & ValidatePostedBy(row) & ValidateLedgerEntryStatus(row);

            return returnValue;
        }

        /// <summary>
        /// Sets the approver only when none is recorded, then returns true. If an approver already
        /// exists it is kept, a column error is set and false is returned. The approved date is
        /// left to TimestampApprovedDate.
        /// </summary>
        public bool ApproveLedgerEntries(int staffKey, DataRow ledgerEntryRow)
        {
            if (ledgerEntryRow["approved__staff_KEY"] == DBNull.Value)
            {
                ledgerEntryRow["approved__staff_KEY"] = staffKey;
                return true;
            }

            ledgerEntryRow.SetColumnError("approved__staff_KEY",
                                          PracticeSchemaStrings.LedgerEntry_LedgerEntryAlreadyApproved(DataService.LanguageProvider.Language));
            return false;
        }

        /// <summary>
        /// Clears approval and, if the entry is posted, clears posting as well. This matters
        /// because ValidateApprovedBy rejects a modified posted row with no approver when receipt
        /// approval is required. Always returns true.
        /// </summary>
        public bool UnapproveLedgerEntries(DataRow ledgerEntryRow)
        {
            ledgerEntryRow["approved__staff_KEY"] = DBNull.Value;
            ledgerEntryRow["approved_date"] = DBNull.Value;

            if (!ledgerEntryRow["posted__staff_KEY"].Equals(DBNull.Value))
            {
                ledgerEntryRow["posted__staff_KEY"] = DBNull.Value;
                ledgerEntryRow["posted_date"] = DBNull.Value;
            }

            return true;
        }

        /// <summary>
        /// The approver is read before any change. If the entry is not yet posted, the given staff
        /// key becomes the poster. If no approver was recorded, the same key also becomes the
        /// approver through ApproveLedgerEntries, which cannot fail on that path. An entry that is
        /// already posted is left unchanged, gets a column error and returns false. No dates are
        /// set here.
        /// </summary>
        public bool PostLedgerEntries(int staffKey, DataRow ledgerEntryRow)
        {
            var approvedStaffKey = ledgerEntryRow["approved__staff_KEY"];

            if (ledgerEntryRow["posted__staff_KEY"] == DBNull.Value)
            {
                ledgerEntryRow["posted__staff_KEY"] = staffKey;
                if (approvedStaffKey == DBNull.Value) ApproveLedgerEntries(staffKey, ledgerEntryRow);
                return true;
            }

            ledgerEntryRow.SetColumnError("approved__staff_KEY",
                                          PracticeSchemaStrings.LedgerEntry_LedgerEntryAlreadyApproved(DataService.LanguageProvider.Language));
            return false;
        }

        /// <summary>
        /// Clears only the posting columns and keeps the approval, unlike UnapproveLedgerEntries,
        /// which clears both. Returns true whether or not the entry was posted.
        /// </summary>
        public bool UnpostLedgerEntries(DataRow ledgerEntryRow)
        {
            if (!ledgerEntryRow["posted__staff_KEY"].Equals(DBNull.Value))
            {
                ledgerEntryRow["posted__staff_KEY"] = DBNull.Value;
                ledgerEntryRow["posted_date"] = DBNull.Value;
            }

            return true;
        }

        /// <summary>
        /// Types missing from the switch pass without a sign check, for example BalanceAdjustment,
        /// NonSufficientFunds and CreditCardReturn. Deleted rows also pass, since they have no
        /// current values to read. Zero is accepted in both groups. Example: a Receipt of 25.00
        /// gets a column error and returns false, a Receipt of -25.00 passes, and a Charge of -5.00
        /// fails.
        /// </summary>
        public bool ValidateAmount(DataRow row)
        {
            if (row.RowState != DataRowState.Deleted && !row.IsNull("ledger_entry_type_KEY"))
            {
                // The cast assumes ledger_entry_type_KEY holds an int; a missing type is skipped
                // here and reported by ShouldPostLedgerEntry.
                switch ((LedgerEntryType)row["ledger_entry_type_KEY"])
                {
                    case LedgerEntryType.ChargeAdjustment:
                    case LedgerEntryType.Receipt:
                    case LedgerEntryType.WriteOff:
                    case LedgerEntryType.BadDebt:
                    case LedgerEntryType.CreditCard:
                    case LedgerEntryType.ACH:
                        if (row.Field<decimal>("amount") > 0.00M)
                        {
                            row.SetColumnError("amount",
                                               PracticeSchemaStrings.LedgerEntry_AmountMustBeLessThanOrEqualToZero(DataService.LanguageProvider.
                                                                                                                       Language));
                        }
                        return row.Field<decimal>("amount") <= 0.00M;
                    case LedgerEntryType.Charge:
                    case LedgerEntryType.Refund:
                        if (row.Field<decimal>("amount") < 0.00M)
                        {
                            row.SetColumnError("amount",
                                               PracticeSchemaStrings.LedgerEntry_AmountMustBeGreaterThanOrEqualToZero(DataService.LanguageProvider.
                                                                                                                          Language));
                        }
                        return row.Field<decimal>("amount") >= 0.00M;
                }
            }

            return true;
        }

        /// <summary>
        /// A date without a staff key is flagged only when the key was also empty in
        /// DataRowVersion.Original, so a row whose approver is being cleared while its date remains
        /// is not flagged here. Added rows are skipped. The RowState test comes before the Original
        /// read because an added row has no Original version and reading it would throw. Example: a
        /// modified row that was never approved, now with an approved_date but no approver, fails.
        /// </summary>
        public bool ValidateDateFields(DataRow row)
        {
            var blnReturnValue = true;

            if (row.RowState != DataRowState.Deleted)
            {
                if (!row["approved_date", DataRowVersion.Current].Equals(DBNull.Value) &&
                    row["approved__staff_KEY", DataRowVersion.Current].Equals(DBNull.Value) && row.RowState != DataRowState.Added &&
                    row["approved__staff_KEY", DataRowVersion.Original].Equals(DBNull.Value))
                {
                    row.SetColumnError("approved__staff_KEY",
                                       PracticeSchemaStrings.LedgerEntry_ApprovedDateApprovedStaffKeyFieldError(DataService.LanguageProvider.Language));
                    blnReturnValue = false;
                }

                if (!row["posted_date", DataRowVersion.Current].Equals(DBNull.Value) && row["posted__staff_KEY", DataRowVersion.Current].Equals(DBNull.Value) &&
                    row.RowState != DataRowState.Added && row["posted__staff_KEY", DataRowVersion.Original].Equals(DBNull.Value))
                {
                    row.SetColumnError("posted__staff_KEY",
                                       PracticeSchemaStrings.LedgerEntry_PostedDateCannotBeSetWithoutPostedStaffKey(DataService.LanguageProvider.Language));
                    blnReturnValue = false;
                }
            }

            return blnReturnValue;
        }

        /// <summary>
        /// Runs only for modified rows when receipt approval is required, and an empty key counts
        /// as 0. When the poster changes, swapping one poster for another, or setting a poster
        /// while no approver is recorded, adds a column error. Example: original poster empty (0),
        /// current 7, approver empty gives an error. Returns !HasErrors, so an error on any column
        /// makes it false.
        /// </summary>
        public bool ValidatePostedBy(DataRow row)
        {
            var darOldValue = 0;
            var darNewValue = 0;

            if (row.RowState == DataRowState.Modified && _firmSettings.RequireReceiptApproval)
            {
                if (!row["posted__staff_KEY", DataRowVersion.Original].Equals(DBNull.Value))
                    darOldValue = (int)row["posted__staff_KEY", DataRowVersion.Original];
                if (!row["posted__staff_KEY", DataRowVersion.Current].Equals(DBNull.Value)) darNewValue = (int)row["posted__staff_KEY", DataRowVersion.Current];

                if (darOldValue != darNewValue)
                {
                    if (darOldValue > 0 && darNewValue > 0)
                        row.SetColumnError("posted__staff_KEY", PracticeSchemaStrings.LedgerEntry_RowAlreadyPosted(DataService.LanguageProvider.Language));

                    // posting without approval
                    if (row["approved__staff_KEY"].Equals(DBNull.Value) && darNewValue > 0)
                        row.SetColumnError("posted__staff_KEY",
                                           PracticeSchemaStrings.LedgerEntry_Row_ApprovedBeforePostError(DataService.LanguageProvider.Language));
                }
            }

            return !row.HasErrors;
        }

        /// <summary>
        /// Swapping one approver for another is an error. The second check then flags a modified
        /// row that is posted but has no current approver. It repeats the RowState and setting
        /// conditions because darNewValue is only filled inside the first block, so 0 there means
        /// the approver is really empty. That check fires whether or not the approver changed in
        /// this edit.
        /// </summary>
        public bool ValidateApprovedBy(DataRow row)
        {
            var darOldValue = 0;
            var darNewValue = 0;

            if (row.RowState == DataRowState.Modified && _firmSettings.RequireReceiptApproval)
            {
                if (!row["approved__staff_KEY", DataRowVersion.Original].Equals(DBNull.Value))
                    darOldValue = (int)row["approved__staff_KEY", DataRowVersion.Original];
                if (!row["approved__staff_KEY", DataRowVersion.Current].Equals(DBNull.Value)) darNewValue = (int)row["approved__staff_KEY", DataRowVersion.Current];

                if (darOldValue != darNewValue)
                {
                    if (darOldValue > 0 && darNewValue > 0)
                        row.SetColumnError("approved__staff_KEY", PracticeSchemaStrings.LedgerEntry_RowAlreadyApprovedError(DataService.LanguageProvider.Language));
                }
            }

            // unapproving without unposting
            if (darNewValue == 0 && row.RowState == DataRowState.Modified && _firmSettings.RequireReceiptApproval &&
                !row["posted__staff_KEY", DataRowVersion.Current].Equals(DBNull.Value))
                row.SetColumnError("approved__staff_KEY", PracticeSchemaStrings.LedgerEntry_RowIsPostedError(DataService.LanguageProvider.Language));

            return !row.HasErrors;
        }

        /// <summary>
        /// A null date is always accepted, and so is any date for users holding the
        /// CSP_Data_Receipt_EditPrior role. Otherwise the date must not fall before the firm's
        /// PeriodBeginDate. Example: without the role, a date one day before PeriodBeginDate
        /// returns false and a date equal to it returns true.
        /// </summary>
        public static bool ValidateDate(PrivilegesBase privileges, FirmSettings firmSettings, DateTime? date)
        {
            if (date.HasValue && !privileges.HasRole(PracticeSchema.Privileges.CSP_Data_Receipt_EditPrior) &&
                date.Value < firmSettings.PeriodBeginDate)
                return false;

            return true;
        }

        /// <summary>
        /// This function approves and posts the ledger entry but doesn't create or modify the related table rows
        /// </summary>
        /// <param name="ledgerEntryRow">Ledger entry row to approve and post</param> 
        public static void ApproveAndPostLedgerEntryRow(int staffKey, DataRow ledgerEntryRow, DateTime today)
        {
            // Both keys are written before the timestamps because the timestamps read the current
            // keys. Dates are written only when staffKey is positive and the key was empty in
            // DataRowVersion.Original. So a modified row that was already approved keeps its old
            // approved date.
            ledgerEntryRow["approved__staff_KEY"] = staffKey;
            ledgerEntryRow["posted__staff_KEY"] = staffKey;

            TimestampApprovedDate(ledgerEntryRow, today);
            TimestampPostedDate(ledgerEntryRow, today);
        }

        /// <summary>
        /// Entries that should go straight to posted must carry both an approver and a poster.
        /// Returns false when the row has errors.
        /// </summary>
        private bool ValidateLedgerEntryStatus(DataRow ledgerEntryRow)
        {
            // ShouldPostLedgerEntry may itself add a column error when the type is missing, and
            // this method then reports it through HasErrors. For entries that should go straight
            // to posted, a missing poster or approver gives a row-level error.
            if (ShouldPostLedgerEntry(ledgerEntryRow, DataService.License.IsPracticeTrial))
            {
                if (ledgerEntryRow.IsNull("posted__staff_KEY") || ledgerEntryRow.IsNull("approved__staff_KEY"))
                {
                    ledgerEntryRow.RowError =
                        PracticeSchemaStrings.LedgerEntry_RowMustBeApprovedError(DataService.LanguageProvider.Language);
                }
            }

            return !ledgerEntryRow.HasErrors;
        }

        /// <summary>
        /// Returns false for deleted rows, for rows without a type (after setting a column error)
        /// and for types missing from the switch. When receipt approval is required, no type
        /// returns true.
        /// </summary>
        public bool ShouldPostLedgerEntry(DataRow ledgerEntryRow, bool isTrialLicense)
        {
            var blnReturnType = false;

            if (ledgerEntryRow.RowState == DataRowState.Deleted)
                return false;

            if (ledgerEntryRow.IsNull("ledger_entry_type_KEY"))
            {
                var cultureInfo = DataService.LanguageProvider.Language;
                // The message is formatted with the column caption that the data service returns
                // for this row.
                ledgerEntryRow.SetColumnError("ledger_entry_type_KEY",
                                              StringFormatter.Format(
                                                  PracticeSchemaStrings.LedgerEntry_LedgerEntryTypeMustBeSet(cultureInfo),
                                                  new[] {
                                                            DataService.GetCaption("Ledger_Entry", "ledger_entry_type_KEY",
                                                                                   ledgerEntryRow)
                                                        }));
                return false;
            }

            // Card and ACH entries go straight to posted only when their processing is disabled or
            // the license is a trial. In the ACH line, | binds tighter than &&, which gives the
            // same grouping as the card line. Example: approval not required and card processing
            // on, a trial license returns true and a full license false.
            switch ((LedgerEntryType)ledgerEntryRow["ledger_entry_type_KEY"])
            {
                case LedgerEntryType.Charge:
                case LedgerEntryType.ChargeAdjustment:
                case LedgerEntryType.Receipt:
                case LedgerEntryType.Refund:
                case LedgerEntryType.WriteOff:
                case LedgerEntryType.BadDebt:
                case LedgerEntryType.BalanceAdjustment:
                case LedgerEntryType.NonSufficientFunds:
                    if (!_firmSettings.RequireReceiptApproval) blnReturnType = true;
                    break;
                case LedgerEntryType.CreditCard:
                case LedgerEntryType.CreditCardReturn:
                    if (!_firmSettings.RequireReceiptApproval && (!_firmSettings.EnableCreditCardProcessing | isTrialLicense))
                        blnReturnType = true;
                    break;
                case LedgerEntryType.ACH:
                    if (!_firmSettings.RequireReceiptApproval && (!_firmSettings.EnableAchProcessing) | isTrialLicense) blnReturnType = true;
                    break;
            }

            return blnReturnType;
        }

        /// <summary>
        /// Timestamps a ledger entry. Only sets ApprovedDate; does not attempt to set ApprovedStaffKey.
        /// </summary>
        public static void TimestampApprovedDate(DataRow row, DateTime today)
        {
            // Empty keys count as 0. An added row has no Original version, so approveOld stays 0
            // and each call stamps today again while the key is positive. A deleted row has no
            // Current version, so nothing is written. Only an empty-to-positive change stamps, and
            // clearing the key leaves the date in place.
            var approveOld = 0;
            var approveNew = 0;

            if (row.RowState != DataRowState.Added && !row["approved__staff_KEY", DataRowVersion.Original].Equals(DBNull.Value))
                approveOld = (int)row["approved__staff_KEY", DataRowVersion.Original];
            if (row.RowState != DataRowState.Deleted && !row["approved__staff_KEY", DataRowVersion.Current].Equals(DBNull.Value))
                approveNew = (int)row["approved__staff_KEY", DataRowVersion.Current];

            if (approveOld == 0 && approveNew > 0)
                row["approved_date"] = today;
        }

        /// <summary>
        /// Timestamps a ledger entry. Only sets PostedDate; does not attempt to set PostedStaffKey.
        /// </summary>
        public static void TimestampPostedDate(DataRow row, DateTime today)
        {
            // Same rule for the posting columns: today is written only when the original poster
            // was empty or 0 and the current one is positive.
            var postedOld = 0;
            var postedNew = 0;

            if (row.RowState != DataRowState.Added && !row["posted__staff_KEY", DataRowVersion.Original].Equals(DBNull.Value))
                postedOld = (int)row["posted__staff_KEY", DataRowVersion.Original];
            if (row.RowState != DataRowState.Deleted && !row["posted__staff_KEY", DataRowVersion.Current].Equals(DBNull.Value))
                postedNew = (int)row["posted__staff_KEY", DataRowVersion.Current];

            if (postedOld == 0 && postedNew > 0)
                row["posted_date"] = today;
        }

        /// <summary>
        /// Maps a row state to the add, delete or edit message, formatting each with the literal
        /// placeholders "&lt;Clients&gt;" and "&lt;Offices&gt;". Detached shares the delete message
        /// and Unchanged the edit message. Any other value, including combined flag values, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string GetMultipleOfficeSecurityErrorMessage([NotNull] CultureInfo cultureInfo, DataRowState action)
        {
            switch (action)
            {
                case DataRowState.Added:
                    return StringFormatter.Format(PracticeSchemaStrings.ReceiptEntrySecurity_Error_Add(cultureInfo), new[] {"<Clients>", "<Offices>"});
                case DataRowState.Detached:
                case DataRowState.Deleted:
                    return StringFormatter.Format(PracticeSchemaStrings.ReceiptEntrySecurity_Error_Delete(cultureInfo),
                                                  new[] {"<Clients>", "<Offices>"});
                case DataRowState.Unchanged:
                case DataRowState.Modified:
                    return StringFormatter.Format(PracticeSchemaStrings.ReceiptEntrySecurity_Error_Edit(cultureInfo),
                                                  new[] {"<Clients>", "<Offices>"});
                default:
                    throw new ArgumentOutOfRangeException("action");
            }
        }
        #endregion
    }
}
