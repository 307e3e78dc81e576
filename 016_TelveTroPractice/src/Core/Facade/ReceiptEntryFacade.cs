/*
 * Loads, edits and saves receipt-type ledger entries and their applications in one DataSet, and
 * keeps the submittal records used for electronic and card payments. Query methods build
 * expressions with GetTopTableExpression and merge the results into Ledger_Entry. Application rows
 * go into Ledger_Entry_Application and are mirrored into an in-memory LEApplication table, where
 * an application can appear in both directions, told apart by a Sign column. Edits made in
 * LEApplication are copied back into Ledger_Entry_Application by UpdateApplications, which
 * RetrieveChanges calls before collecting the change set for Update. Save adds a submittal row for
 * a single new electronic or card payment, approves and posts qualifying entries, and then
 * rebuilds LEApplication from the saved applications. Instance methods rely on the schema,
 * relations and cached table fields that OnInitialize sets up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.CustomFieldview;
using TelveTro.Common.DataService;
using TelveTro.Common.DataSharing;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using JetBrains.Annotations;

namespace TelveTro.Practice.Core.Facade
{
    /// <summary>
    /// Facade over a DataSet that holds Ledger_Entry, Ledger_Entry_Application,
    /// Receipt_Entry_Ledger_Entry_Application, Ledger_Entry_Submittal, custom values, link tables
    /// and the LEApplication display table. The static members query or update the data service
    /// directly and do not touch an instance's tables.
    /// </summary>
    [CLSCompliant(false)]
    [SuppressMessage("ReSharper", "CompareNonConstrainedGenericWithNull", Justification = "ReSharper does not understand that this is actually constrained, I'm not sure why it doesn't infer this")]
    public class ReceiptEntryFacade : SetupFacade
    {
        /// <summary>
        /// The Ledger_Entry table of this DataSet, cached in OnInitialize. Its single-column
        /// primary key on ledger_entry_KEY is what the Rows.Find calls throughout the class depend
        /// on.
        /// </summary>
        private DataTable _ledgerEntryTable;
        /// <summary>
        /// The Ledger_Entry_Application table of this DataSet, which is what gets persisted.
        /// LEApplication edits reach it only through UpdateApplications.
        /// </summary>
        private DataTable _ledgerEntryApplicationTable;
        /// <summary>
        /// The Ledger_Entry_Submittal table of this DataSet. Save may add one row here, and Update
        /// clears it after every attempt that finds changes.
        /// </summary>
        private DataTable _ledgerEntrySubmittal;
        /// <summary>
        /// The LEApplication display table built by CreateApplicationTable. It is exposed as
        /// LedgerEntryApplicationTable, so callers see this table and not
        /// _ledgerEntryApplicationTable.
        /// </summary>
        private DataTable _applicationTable;
        /// <summary>
        /// Ledger entry helper created in OnInitialize over this DataSet. Save uses it to decide
        /// which rows to approve and post.
        /// </summary>
        private LedgerEntry _ledgerEntry;

        /// <summary>
        /// Name of the display table created in CreateApplicationTable.
        /// </summary>
        public const string LedgerEntryApplicationTableName = "LEApplication";
        /// <summary>
        /// Relation from Ledger_Entry.ledger_entry_KEY to the from key of LEApplication. UnapplyNsf
        /// and CanDebitMemoBeEdited walk it by this name.
        /// </summary>
        public const string ApplicationFromLedgerEntryRelationName =
            "FK_Ledger_Entry_Application__Ledger_Entry__from__ledger_entry_KEY";
        /// <summary>
        /// Relation from Ledger_Entry.ledger_entry_KEY to the to key of LEApplication. It pairs
        /// with the from relation above.
        /// </summary>
        public const string ApplicationToLedgerEntryRelationName =
            "FK_Ledger_Entry_Application__Ledger_Entry__to__ledger_entry_KEY";
        /// <summary>
        /// Computed column holding normal_sign times amount. GetTopTableExpression defines it, and
        /// OnInitialize adds it to Ledger_Entry so query results that carry it can merge in.
        /// </summary>
        private static readonly FieldReference _amountSorted = new FieldReference(Fields.Amount.Name + "_times_normal_sign");

        /// <summary>
        /// Raised by Save, after a successful base save, with the row of the one new electronic or
        /// card payment that received a submittal record.
        /// </summary>
        public event EventHandler<CSPaymentReceiptEventArgs> CSPaymentReceiptAdded;
        public DataTable LedgerEntryTable => _ledgerEntryTable;
        public DataTable LedgerEntryApplicationTable => _applicationTable;
        public LedgerEntry LedgerEntry => _ledgerEntry;

        /// <summary>
        /// Reads the swipe flag of the entry's submittal row. A null scalar, as when there is no
        /// submittal row, gives false.
        /// </summary>
        public static bool IsSwiped(int ledgerEntryKey)
        {
            var expression = Entities.LedgerEntrySubmittal
                .Restrict(Fields.LedgerEntryKey == ledgerEntryKey)
                .DropAllBut(new FieldReference(LedgerEntrySubmittalEntity.Swipe));
            var swipeAsObject = ServiceManager.CurrentDataService.QueryScalar(expression);
            return swipeAsObject != null && (bool)swipeAsObject;
        }

        /// <summary>
        /// Returns the order number stored on the entry's submittal row. The result is null when
        /// the scalar is not a string.
        /// </summary>
        public static string GetOrderNumber(int ledgerEntryKey)
        {
            var expression = Entities.LedgerEntrySubmittal
                .Restrict(Fields.LedgerEntryKey == ledgerEntryKey)
                .DropAllBut(Fields.OrderNumber);
            var orderNumber = ServiceManager.CurrentDataService.QueryScalar(expression) as string;
            return orderNumber;
        }

        /// <summary>
        /// Returns input unchanged when it fits in maxlen. Otherwise it logs the full text and
        /// returns the first maxlen characters. For example, a 300-character response with maxlen
        /// 255 is logged in full and cut to 255 characters.
        /// </summary>
        internal static string TruncateIfNeeded(string input, int maxlen, string name)
        {
            if (input.Length <= maxlen)
            {
                return input;
            }

            var message = string.Format(Formatter.CurrentCulture,
                "{0} truncated from {1} to {2}; original text:'{3}'",
                name,
                input.Length,
                maxlen,
                input);
            Logger.Info(message);
            return input.Substring(0, maxlen);
        }

        /// <summary>
        /// Finds the latest control date among receipt-like entry types that the current user may
        /// see under the receipt-entry office privilege. It returns null when no such entry exists.
        /// </summary>
        public static DateTime? GetMostRecentControlDate()
        {
            // A throwaway initialized facade is created only so that the instance method
            // LoadControlDates has a data service to query with.
            var facade = new ReceiptEntryFacade();
            facade.Initialize();
            // Quota(1) together with the descending control-date ordering keeps only the single
            // row with the greatest control date, projected down to that one column.
            var expression = Entities.LedgerEntry.Restrict(
                Fields.LedgerEntryTypeKey.In(
                    LedgerEntryType.Receipt,
                    LedgerEntryType.InvoiceFromClient,
                    LedgerEntryType.ElectronicPayment,
                    LedgerEntryType.DebitMemoToClient,
                    LedgerEntryType.DigitaReceipt,
                    LedgerEntryType.RejectAch,
                    LedgerEntryType.SubmittedElectronicPayment,
                    LedgerEntryType.BackingOutManualReceipt,
                    LedgerEntryType.CreditCardPayment,
                    LedgerEntryType.InvoicePayment,
                    LedgerEntryType.NSFMemoReturned)
                 & Staff.OfficeSecurityRestriction(
                    ServiceManager.CurrentAuthorization,
                    Privileges.CSP_Data_Receipt_Enter_MOSO,
                    Fields.OfficeKey,
                    officeRestriction => Fields.ClientKey.In(Entities.Client.Restrict(officeRestriction).DropAllBut(Fields.ClientKey)))
            ).Quota(
                1,
                new OrderingListElement[] { Expression.Descending(Fields.ControlDate), })
                .DropAllBut(Fields.ControlDate);

            var dataTable = facade.LoadControlDates(expression);
            if (dataTable.Rows.Count > 0)
            {
                // The as-cast turns a DBNull control date into null instead of throwing.
                return dataTable.Rows[0]["control_date"] as DateTime?;
            }

            return null;
        }

        /// <summary>
        /// Runs the named Client_Ar_Balance query for one client. A client with no result row is
        /// reported as a zero balance.
        /// </summary>
        public static decimal GetArBalance(int clientKey)
        {
            var nameValuePair = NameValuePair.Build("client_KEY", clientKey);
            var dataSet = ServiceManager.CurrentDataService.Get("Client_Ar_Balance", null, nameValuePair);
            var dt = dataSet.Tables["Client_Ar_Balance"];
            if (dt.Rows.Count == 0)
            {
                return 0;
            }

            return (decimal)dt.Rows[0]["posted_open_amount"];
        }

        /// <summary>
        /// Queries Ledger_Entry with the given expression and returns the table without merging it
        /// into this DataSet.
        /// </summary>
        public DataTable LoadControlDates(Expression restriction)
        {
            return DataService.QueryTable(
                "Ledger_Entry",
                restriction);
        }

        /// <summary>
        /// Loads the entries of one control date that the user may see. Because == binds tighter
        /// than &amp;, the condition is the office restriction AND (control_date == controlDate).
        /// </summary>
        public void LoadLedgerEntries(DateTime controlDate)
        {
            var expression =
                GetTopTableExpression(
                    GetMultiOfficeSecurityRestriction(
                        Privileges.CSP_Data_Receipt_Enter_MOSO) &
                                      Fields.ControlDate == controlDate);

            LoadLedgerEntries(expression, null, null);
        }

        /// <summary>
        /// Replaces the DataSet contents with one client's ledger entries, filtered and ordered in
        /// memory by DataTable.Select. Empty sSelect and sSort strings keep all rows in default
        /// order.
        /// </summary>
        private void LoadLedgerEntriesForClient(int clientKey, string sSelect, string sSort)
        {
            //flush current DataSet
            DataSetTools.Clear(this);

            // Get all LedgerEntry records for this client.
            var ds = DataService.GetByKey("Ledger_Entry", "client_KEY", clientKey);

            // Prepare DataTable for select
            var dt = ds.Tables["Ledger_Entry"];

            // Select
            var rows = dt.Select(sSelect, sSort);

            // Merging the selected rows brings in only the rows that passed the in-memory filter.
            Merge(rows);
        }

        public void LoadLedgerEntries(int clientKey)
        {
            LoadLedgerEntriesForClient(clientKey, "", "");
        }

        /// <summary>
        /// Merges a single entry into whatever is already loaded, without clearing first, so
        /// repeated calls accumulate entries.
        /// </summary>
        public void LoadLedgerEntry(int ledgerEntryKey)
        {
            Merge(
                DataService.QueryTable(
                    "Ledger_Entry",
                    GetTopTableExpression(Fields.LedgerEntryKey == ledgerEntryKey)));
        }

        /// <summary>
        /// Loads the application rows shown for one entry from the receipt-entry view, drops cached
        /// application rows that no longer exist, and, for Digita receipts, rewrites the amounts as
        /// absolute values before merging.
        /// </summary>
        public void LoadReceiptEntryLedgerEntryApplications(int ledgerEntryKey)
        {
            var expression = new TableReference("Receipt_Entry_Ledger_Entry_Application_View")
                .Restrict(Fields.LedgerEntryKey == ledgerEntryKey);

            var table = DataService.QueryTable("Receipt_Entry_Ledger_Entry_Application", expression);
            // A composite key of application key and ledger entry key lets the stale-row check
            // below use Rows.Find on the fresh result.
            table.PrimaryKey = new[]
                               {
                                   table.Columns["ledger_entry_application_KEY"],
                                   table.Columns["ledger_entry_KEY"]
                               };
            // The description column has to exist on the fresh table so that it matches the column
            // OnInitialize adds to the DataSet's copy of this table.
            table.Columns.Add("description", typeof(string));
            foreach (DataRow row in table.Rows)
            {
                var ledgerEntryType = (LedgerEntryType)row["ledger_entry_type_KEY"];
                if (ledgerEntryType == LedgerEntryType.Invoice)
                {
                    // Invoices get a description built from their translated type name and entry
                    // number. Every other type gets only its translated type name.
                    row["description"] = StringFormatter.Format(
                        FacadeStrings.ServiceChargeDetailModel_InvoiceDescription,
                        EnumerationExtensions.GetTranslatedDescription(Formatter.CurrentUICulture, GlossaryTerms.Instance, ledgerEntryType),
                        Formatter.FormatInteger(
                            row.Field<int>("entry_number"),
                            Formatter.CurrentCulture,
                            false));
                }
                else
                {
                    row["description"] =
                        EnumerationExtensions.GetTranslatedDescription(
                            Formatter.CurrentUICulture,
                            GlossaryTerms.Instance,
                            ledgerEntryType);
                }
            }

            var ledgerKeyObject = (object)ledgerEntryKey;
            // When the entry is not loaded in Ledger_Entry, the cleanup and Digita adjustments are
            // skipped and the fresh rows are merged as they are.
            var ledgerEntryRow = _ledgerEntryTable.Rows.Find(ledgerKeyObject);
            if (ledgerEntryRow != null)
            {
                foreach (DataRow childRow in
                    ledgerEntryRow.GetChildRows("FK_Receipt_Entry_Ledger_Entry_Application__Ledger_Entry"))
                {
                    var key = new[]
                    {
                        childRow["ledger_entry_application_KEY"],
                        childRow["ledger_entry_KEY"]
                    };
                    if (table.Rows.Find(key) == null)
                    {
                        // Delete followed by AcceptChanges removes the cached row outright, so it
                        // is dropped from the display without being recorded as a pending
                        // deletion.
                        childRow.Delete();
                        childRow.AcceptChanges();
                    }
                }

                var ledgerEntryTypeKey = (LedgerEntryType)ledgerEntryRow["ledger_entry_type_KEY"];
                // For Digita receipts, rows whose type is a receipt take the receipt's own amount,
                // and every row stores absolute values. For example, with a receipt of -150, an
                // invoice row with applied -40 and amount -100 becomes 40 and 100, while a receipt
                // row becomes 150 and 150.
                if (ledgerEntryTypeKey == LedgerEntryType.DigitaReceipt)
                {
                    var receiptAmount = (decimal)ledgerEntryRow["amount"];
                    foreach (DataRow applicationRow in table.Rows)
                    {
                        var appliedAmount = (decimal)applicationRow["applied_amount"];
                        var flippedSignAmount = (decimal)applicationRow["amount"];
                        if (((LedgerEntryType)applicationRow[Fields.LedgerEntryTypeKey.Name]).IsReceipt())
                        {
                            appliedAmount = receiptAmount;
                            flippedSignAmount = receiptAmount;
                        }

                        applicationRow["applied_amount"] = Math.Abs(appliedAmount);
                        applicationRow["amount"] = Math.Abs(flippedSignAmount);
                        // Accepting the rewritten values keeps them from looking like user edits
                        // once merged.
                        applicationRow.AcceptChanges();
                    }
                }
            }

            Merge(table);
        }

        /// <summary>
        /// Loads the persisted applications of one entry together with every ledger entry on either
        /// side of them, and then rebuilds LEApplication from those applications.
        /// </summary>
        public void LoadLedgerEntryApplications(int ledgerEntryKey)
        {
            var nameValuePair = NameValuePair.Build("ledger_entry_KEY", ledgerEntryKey);

            var dataSet = DataService.Get("Ledger_Entry_Application", null, nameValuePair);

            var estimateApplicationTable = dataSet.Tables["Ledger_Entry_Application"];

            //Some LedgerEntry Applications are missing due to Security Limitation applied
            //to Ledger_Entry_Application Table.  i.e Invoice application records may not be included.
            //Ensure LedgerEntries being referenced here are included.
            var dt = _ledgerEntryTable.Clone();
            // GetLedgerEntry checks only the clone, so entries already in Ledger_Entry are queried
            // again and refreshed by the merge.
            GetLedgerEntry(dt, ledgerEntryKey);

            foreach (DataRow row in estimateApplicationTable.Rows)
            {
                var fromLedgerKey = (int)row[LedgerEntryApplicationEntity.FromLedgerEntryKey];
                if (!fromLedgerKey.Equals(ledgerEntryKey))
                {
                    GetLedgerEntry(dt, fromLedgerKey);
                }

                var toLegerKey = (int)row[LedgerEntryApplicationEntity.ToLedgerEntryKey];
                if (!toLegerKey.Equals(ledgerEntryKey))
                {
                    GetLedgerEntry(dt, toLegerKey);
                }
            }

            // Entries are merged before applications and before PopulateApplicationTable.
            // CreateNewApplication looks up the from entry's type in Ledger_Entry and adds nothing
            // when that entry is missing. The relations on LEApplication also add foreign-key
            // constraints by default, so each key placed there must already exist in Ledger_Entry.
            Merge(dt);
            Merge(dataSet);
            PopulateApplicationTable(estimateApplicationTable);
        }

        /// <summary>
        /// Replaces the DataSet contents with entries matching a user filter for receipt entry,
        /// optionally limited to entries whose submittal is requested, in error or declined by the
        /// user. Invoices, cash receipts and returned NSF memos are always excluded.
        /// </summary>
        public void LoadLedgerEntriesByFilter(
            ApplyFilterEventArgs args,
            bool unacceptedOnly,
            int limit,
            IEnumerable<SortElement> sortedColumns)
        {
            //flush current DataSet
            DataSetTools.Clear(this);
            // The search filter is built against ledger_entry_KEY from the filter arguments.
            var filterPart = FilterTools.BuildSearchFilterRestriction(
                DataService,
                Fields.LedgerEntryKey,
                args);
            if (unacceptedOnly)
            {
                filterPart = filterPart &
                             Fields.SubmittalStatusKey.In(
                                 SubmittalStatus.Requested,
                                 SubmittalStatus.Error,
                                 SubmittalStatus.DeclinedByUser);
            }

            var expression =
                    GetTopTableExpression(
                        GetMultiOfficeSecurityRestriction(
                            Privileges.CSP_Data_Receipt_Enter_MOSO))
                            .Restrict(filterPart)
                            .Restrict(Fields.LedgerEntryTypeKey.NotIn(LedgerEntryType.Invoice, LedgerEntryType.CashReceipt, LedgerEntryType.NSFMemoReturned));

            // The DataSet is cleared once above and again inside LoadLedgerEntries after its query
            // completes.
            LoadLedgerEntries(expression, limit, sortedColumns);
        }

        /// <summary>
        /// Loads entries for the approve-and-post view under the approval privilege, with
        /// per-control-date aggregates attached by GetTopTableExpressionWithAggregates.
        /// </summary>
        public void LoadLedgerEntriesByFilter(ApplyFilterEventArgs args,
                                              bool unapproved,
                                              bool unposted,
                                              int limit,
                                              IEnumerable<SortElement> sortedColumns)
        {
            var filterPart = GetMultiOfficeSecurityRestriction(Privileges.CSP_Data_Receipt_ApprovPost_Approve_MOSO) &
                             FilterTools.BuildSearchFilterRestriction(
                                 DataService,
                                 Fields.LedgerEntryKey,
                                 args);

            // With either flag set, whole sheets are selected: every entry whose control date has
            // at least one unapproved or unposted entry. For example, a control date with three
            // entries, one of them unposted, loads all three when unposted is true.
            if (unapproved || unposted)
            {
                // The OR starts from null and takes in each requested condition, so with both
                // flags the test is approved staff null OR posted staff null.
                Expression orExpression = null;
                if (unapproved)
                {
                    orExpression = orExpression | Fields.ApprovedStaffKey.IsNull();
                }

                if (unposted)
                {
                    orExpression = orExpression | Fields.PostedStaffKey.IsNull();
                }

                var expr = Fields.ControlDate.In(
                    Entities.LedgerEntry.Restrict(
                        filterPart &
                        orExpression &
                        Fields.LedgerEntryTypeKey.NotIn(LedgerEntryType.CashReceipt, LedgerEntryType.Invoice, LedgerEntryType.NSFMemoReturned)).DropAllBut(Fields.ControlDate));
                filterPart = Expression.And(filterPart, expr);
            }

            var expression = GetTopTableExpressionWithAggregates(filterPart);

            LoadLedgerEntries(expression, limit, sortedColumns);
        }

        /// <summary>
        /// Office restriction for the given privilege, evaluated through this instance's data
        /// service with the standard client restriction.
        /// </summary>
        private Expression GetMultiOfficeSecurityRestriction(Privilege privilege)
        {
            return Staff.OfficeSecurityRestriction(
                DataService,
                privilege,
                Fields.OfficeKey,
                Staff.ClientRestriction);
        }

        /// <summary>
        /// Runs the query first and only then clears and merges, so a query that throws leaves the
        /// current data in place. With a limit, the rows are capped in the given sort order and the
        /// result is also ordered by the same columns.
        /// </summary>
        private void LoadLedgerEntries(
            [NotNull] Expression topTableExpression,
            int? limit,
            IEnumerable<SortElement> sortedColumns)
        {
            DataTable dataTable;
            if (limit != null)
            {
                dataTable = DataService.QueryTable(
                    "Ledger_Entry",
                    topTableExpression.Limit(
                        limit.Value,
                        sortedColumns.ToOrderingListElements()),
                    sortedColumns.ToOrderingListElements());
            }
            else
            {
                dataTable = DataService.QueryTable(
                    "Ledger_Entry",
                    topTableExpression);
            }

            // Clear DataSet
            DataSetTools.Clear(this);
            Merge(dataTable);
        }

        /// <summary>
        /// Projection used by GetTopTableExpression. _amountSorted and the two has_ flags are
        /// computed in that expression, and OnInitialize adds matching columns to Ledger_Entry. A
        /// field added here needs a matching column there to survive merges into this DataSet.
        /// </summary>
        private static IEnumerable<FieldReference> GetFieldsForSelect()
        {
            return new FieldReference[]
                   {
                       Fields.NormalSign,
                       Fields.LedgerEntryKey,
                       Fields.BankAccountKey,
                       Fields.ControlDate,
                       Fields.SubmittalStatusKey,
                       Fields.LedgerEntryTypeKey,
                       Fields.ClientKey,
                       Fields.EntryDate,
                       Fields.Reference,
                       Fields.Amount,
                       Fields.BankAccountDescription,
                       Fields.LedgerEntryTypeDescription,
                       Fields.PostedOpenAmount,
                       Fields.LiveOpenAmount,
                       Fields.LiveClosedAmount,
                       Fields.Comments,
                       Fields.InternalComments,
                       Fields.ApprovedDate,
                       Fields.ApprovedStaffKey,
                       Fields.PostedDate,
                       Fields.PostedStaffKey,
                       Fields.EntryNumber,
                       Fields.VoidDate,
                       Fields.ClientClientId,
                       Fields.GalsaVelscription,
                       Fields.ClientOfficeOfficeId,
                       Fields.ClientPartnerStaffStaffId,
                       Fields.ClientManagerStaffStaffId,
                       Fields.ApprovedStaffStaffId,
                       Fields.PostedStaffStaffId,
                       Fields.UpdateDateUtc,
                       Fields.DigitaProformaLedgerEntryKey,
                       Fields.DigitaTaxPointDateOverride,
                       _amountSorted,
                       new FieldReference("ledger_entry_has_custom_values"),
                       new FieldReference("ledger_entry_has_links"),
                       new FieldReference("client__client_id_sortable"),
                       new FieldReference("ledger_entry_type__ledger_entry_type_id_sortable"),
                       new FieldReference("bank_account__bank_account_id_sortable"),
                       new FieldReference("approved__staff__staff_id_sortable"),
                       new FieldReference("posted__staff__staff_id_sortable")
                   };
        }

        /// <summary>
        /// Chooses the control date for a new entry from the preferred sheet date and the loaded
        /// entries. LastUsed takes the greatest control date, Today takes today's date, and any
        /// other preference, or none, takes the control date of the entry with the highest key.
        /// With no loaded entries, both data-driven choices fall back to DBNull.
        /// </summary>
        public DataRow FillDefaultValues()
        {
            DataSet dsTemp = new DataSet()
            {
                Locale = CultureInfo.InvariantCulture
            };
            // The DataView is built over a copy of Ledger_Entry inside a temporary DataSet, so
            // sorting it leaves the live table untouched.
            dsTemp.Tables.Add(_ledgerEntryTable.Copy());
            DataView dvLedgerEntry = new DataView(dsTemp.Tables["Ledger_Entry"]);
            object defaultControlDate = DBNull.Value;
            var userPreferenceSheetDate = UserPreferences.Instance.ReceiptEntryUserPreferenceDefaultSheetDate;
            if (userPreferenceSheetDate != null)
            {
                switch (userPreferenceSheetDate.Value)
                {
                    case UserPreferenceDefaultSheetDate.LastUsed:
                        if (dvLedgerEntry.Count > 0)
                        {
                            dvLedgerEntry.Sort = StringFormatter.Format("{0} DESC", "control_date");
                            defaultControlDate = dvLedgerEntry[0]["control_date"];
                        }
                        break;

                    case UserPreferenceDefaultSheetDate.Today:
                        defaultControlDate = DateTime.Today;
                        break;

                    default:
                        if (dvLedgerEntry.Count > 0)
                        {
                            dvLedgerEntry.Sort = StringFormatter.Format("{0} DESC", "ledger_entry_KEY");
                            defaultControlDate = dvLedgerEntry[0]["control_date"];
                        }
                        break;
                }
            }
            else
            {
                if (dvLedgerEntry.Count > 0)
                {
                    dvLedgerEntry.Sort = StringFormatter.Format("{0} DESC", "ledger_entry_KEY");
                    defaultControlDate = dvLedgerEntry[0]["control_date"];
                }
            }

            return FillDefaultValues(defaultControlDate);
        }

        /// <summary>
        /// Builds a new, detached Ledger_Entry row in a copy of the table, filled with a freshly
        /// allocated key, a zero live closed amount, the given control date and bank account, and
        /// user-preference defaults. The caller is responsible for adding it to the live table.
        /// </summary>
        public DataRow FillDefaultValues(
            object controlDate,
            bool bankDescriptionHide,
            object bankAccountKey)
        {
            DataSet dsTemp = new DataSet()
            {
                Locale = CultureInfo.InvariantCulture
            };
            dsTemp.Tables.Add(_ledgerEntryTable.Copy());
            DataRow newRow = dsTemp.Tables["Ledger_Entry"].NewRow();
            newRow["ledger_entry_KEY"] = DataService.AllocateUniqueIdentifier(LedgerEntryEntity.Instance);
            newRow["live_closed_amount"] = 0.0M;
            newRow["control_date"] = controlDate;
            newRow["bank_account_KEY"] = bankAccountKey;
            // Unless the preference hides it, the bank description is copied from the cached
            // Bank_Account list. It is left empty when the account key is not found there.
            if (!bankDescriptionHide)
            {
                DataRow drBankAccount =
                    ListFacade.Instance.Tables["Bank_Account"].Rows.Find(newRow["bank_account_KEY"]);
                if (drBankAccount != null)
                {
                    newRow["bank_account__description"] =
                        drBankAccount.Field<string>(BankAccountEntity.Description);
                }
            }

            // This must follow the control_date assignment, because the SheetDate preference
            // copies control_date from the row.
            newRow["entry_date"] = GetDefaultEntryDate(newRow);
            newRow["ledger_entry_type_KEY"] = UserPreferences.Instance.ReceiptEntryLedgerEntryTypeKey;
            string comment = UserPreferences.Instance.ReceiptEntryComment;
            // An empty preferred comment leaves the comments column at its default.
            if (comment.Length > 0)
            {
                newRow["comments"] = comment;
            }

            return newRow;
        }

        /// <summary>
        /// Convenience overload that takes the bank-description and bank-account defaults from user
        /// preferences.
        /// </summary>
        public DataRow FillDefaultValues(object controlDate)
        {
            return FillDefaultValues(
                controlDate,
                UserPreferences.Instance.ReceiptEntryBankDescriptionHide,
                UserPreferences.Instance.ReceiptEntryBankAccountKey);
        }

        /// <summary>
        /// Returns the localized description of a ledger entry type key.
        /// </summary>
        public static object GetLedgerEntryTypeDescription(int receiptEntryLedgerEntryTypeKey)
        {
            return EnumerationExtensions.GetEnumDescription(Formatter.CurrentUICulture, (LedgerEntryType)receiptEntryLedgerEntryTypeKey);
        }

        /// <summary>
        /// Loads the receipt's persisted applications, lets LedgerEntryApplication.ApplyNSF record
        /// the NSF entry against the receipt in Ledger_Entry_Application, and then saves.
        /// </summary>
        public bool ApplyNsf(DataRow nsfEntryRow, DataRow receiptEntryRow)
        {
            Merge(
                DataService.GetByKey(
                    "Ledger_Entry_Application",
                    "ledger_entry_KEY",
                    (int)receiptEntryRow["ledger_entry_KEY"]));
            LedgerEntryApplication.ApplyNSF((int)nsfEntryRow["ledger_entry_KEY"], receiptEntryRow, _ledgerEntryApplicationTable);
            return Save();
        }

        /// <summary>
        /// Deletes the NSF entry's rows in LEApplication in both directions and saves.
        /// UpdateApplications turns these display deletions into Ledger_Entry_Application deletions
        /// when RetrieveChanges runs.
        /// </summary>
        public bool UnapplyNsf(DataRow nsfEntryRow)
        {
            // Remove all Ledger_Entry_Application rows referencing this item.
            foreach (DataRow childRow in nsfEntryRow.GetChildRows(ApplicationFromLedgerEntryRelationName))
            {
                childRow.Delete();
            }

            foreach (DataRow childRow in nsfEntryRow.GetChildRows(ApplicationToLedgerEntryRelationName))
            {
                childRow.Delete();
            }

            return Save();
        }

        /// <summary>
        /// Walks every LEApplication row that points to the debit memo. Editing is refused when the
        /// entry on the other side is itself a debit memo or rejected ACH, or when that entry has
        /// no applications pointing to it. A memo with no applications can be edited.
        /// </summary>
        public bool CanDebitMemoBeEdited(DataRow debitMemoEntryRow)
        {
            foreach (DataRow nsfdrRow in debitMemoEntryRow.GetChildRows(ApplicationToLedgerEntryRelationName))
            {
                var nsfEntryRow = nsfdrRow.GetParentRow(ApplicationFromLedgerEntryRelationName);
                var ledgerEntryType = (LedgerEntryType)nsfEntryRow["ledger_entry_type_KEY"];
                if (ledgerEntryType == LedgerEntryType.DebitMemoToClient || ledgerEntryType == LedgerEntryType.RejectAch)
                {
                    return false;
                }

                if (nsfEntryRow.GetChildRows(ApplicationToLedgerEntryRelationName).Length == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns all Client rows from the data service without merging them.
        /// </summary>
        public DataSet GetAllClients()
        {
            return DataService.Get("Client");
        }

        /// <summary>
        /// Reads the invoice fields needed to apply a receipt against one invoice, or null when no
        /// invoice row comes back.
        /// </summary>
        [CanBeNull]
        public DataRow GetInvoiceRowFrom(int invoiceKey)
        {
            var expression = Entities.Invoice
                .DropAllBut(Fields.InvoiceKey,
                    Fields.LedgerEntryKey,
                    Fields.PostedOpenAmount,
                    Fields.ClientKey,
                    Fields.ClientClientId,
                    Fields.GalsaVelscription,
                    Fields.InvoiceNumber)
                .Restrict(Fields.InvoiceKey == invoiceKey);

            var row =DataService.QueryRow(expression);
            return row;
        }

        /// <summary>
        /// Builds the schema in dependency order: entity tables first, then the extra columns, then
        /// relations, then the display table, whose relations need _ledgerEntryTable, then the
        /// LedgerEntry helper over the finished schema. DataService is assigned before the base
        /// initialization runs.
        /// </summary>
        protected override void OnInitialize()
        {
            // The false argument to FillSchema is passed the same way for every entity here.
            LedgerEntryEntity.Instance.FillSchema(this, false);
            var ledgerEntryEntityInstance = ReceiptEntryLedgerEntryApplicationEntity.Instance;
            // The description column can be added only after this entity's table exists in the
            // DataSet.
            ledgerEntryEntityInstance.FillSchema(this, false);

            // Add a Descriptions column in the LedgerEntryApplication Table to display description
            Tables["Receipt_Entry_Ledger_Entry_Application"].Columns.Add("description", typeof(string));

            LedgerEntryApplicationEntity.Instance.FillSchema(this, false);
            LedgerEntrySubmittalEntity.Instance.FillSchema(this, false);

            CustomFieldEntity.Instance.FillSchema(this, false);
            CustomValueEntity.Instance.FillSchema(this, false);

            // needed for data sharing in ledger entry
            EntityBase.BuildSchema(
                this,
                LinksControlData.RequiredEntities);

            _ledgerEntryTable = Tables["Ledger_Entry"];

            // Matches the _amountSorted field projected by GetTopTableExpression.
            _ledgerEntryTable.Columns.Add(_amountSorted.Name, typeof(decimal));

            _ledgerEntryApplicationTable = Tables["Ledger_Entry_Application"];
            _ledgerEntrySubmittal = Tables["Ledger_Entry_Submittal"];

            // The flag columns are added only when the filled schema does not already define them,
            // so re-adding cannot throw.
            if (!_ledgerEntryTable.Columns.Contains("ledger_entry_has_custom_values"))
            {
                _ledgerEntryTable.Columns.Add("ledger_entry_has_custom_values", typeof(bool));
            }

            if (!_ledgerEntryTable.Columns.Contains("ledger_entry_has_links"))
            {
                _ledgerEntryTable.Columns.Add("ledger_entry_has_links", typeof(bool));
            }

            // Relations are added after all tables are filled, so every table they join already
            // exists.
            ledgerEntryEntityInstance.AddRelations(this);

            CreateApplicationTable();

            _ledgerEntry = new LedgerEntry(this, ServiceManager.CurrentDataService, FirmSettings.Instance);

            DataService = ServiceManager.CurrentDataService;
            base.OnInitialize();
        }

        /// <summary>
        /// Clears errors, collects changes (which first copies LEApplication edits into
        /// Ledger_Entry_Application), validates them and sends them to the data service. On
        /// success, the saved entries are queried again with GetTopTableExpression so their
        /// computed columns are refreshed, and the result is merged back. The return value reflects
        /// HasErrors after the merge.
        /// </summary>
        public override bool Update()
        {
            DataSetTools.ClearErrors(this);

            var changes = RetrieveChanges();
            if (changes != null)
            {
                if (Validate(changes))
                {
                    // Keys of added and modified entries identify which rows need re-querying
                    // after the update.
                    var ledgerEntryKeys = changes.Tables["Ledger_Entry"].Rows.Cast<DataRow>()
                        .Where(row => row.RowState == DataRowState.Modified || row.RowState == DataRowState.Added)
                        .Select(row => new Expression((int)row["ledger_entry_KEY"]));
                    var updatedResult = DataService.Update(changes);

                    if (!updatedResult.HasErrors)
                    {
                        var expression = GetTopTableExpression(Fields.LedgerEntryKey.In(ledgerEntryKeys));

                        var ledgerEntryTable = DataService.QueryTable(
                            "Ledger_Entry",
                            expression);

                        updatedResult.Merge(ledgerEntryTable);
                        // MissingSchemaAction.Ignore drops any columns or tables in the result
                        // that this DataSet does not define, instead of adding them.
                        Merge(updatedResult, false, MissingSchemaAction.Ignore);
                    }
                    else
                    {
                        // A failed update is still merged back, so the errors it carries show on
                        // this DataSet's rows.
                        Merge(updatedResult, false, MissingSchemaAction.Ignore);
                    }
                }

                // The submittal table is cleared after every attempt that found changes, whether
                // or not validation or the update succeeded.
                _ledgerEntrySubmittal.Clear();
            }

            return !HasErrors;
        }

        /// <summary>
        /// AddSubmittalRecordIfHasNewCsPaymentReceipt runs first because it may flag rows.
        /// HasErrors then stops the save before any approval or base save. Each added or modified
        /// entry that the LedgerEntry helper chooses is approved and posted with today's date.
        /// After the base save, the event is raised for the new payment, and LEApplication is
        /// rebuilt from Ledger_Entry_Application.
        /// </summary>
        public override bool Save()
        {
            DataSetTools.ClearErrors(this);

            var newLedgerEntryKeyForCsPaymentReceiptOrNull = AddSubmittalRecordIfHasNewCsPaymentReceipt();
            if (HasErrors)
            {
                return false;
            }

            var sheetDate = DateTime.Today;
            foreach (var row in _ledgerEntryTable.Select("", "", DataViewRowState.Added | DataViewRowState.ModifiedCurrent))
            {
                if (_ledgerEntry.ShouldPostLedgerEntry(row, DataService.License.IsPracticeTrial))
                {
                    LedgerEntry.ApproveAndPostLedgerEntryRow(DataService.Authorization.StaffKey, row, sheetDate);
                }
            }

            if (!base.Save())
            {
                return false;
            }

            // The event fires only when there are subscribers, a new payment key was returned, and
            // that entry is still in Ledger_Entry after the save.
            if (CSPaymentReceiptAdded != null && newLedgerEntryKeyForCsPaymentReceiptOrNull != null)
            {
                var newLedgerEntryKeyRecorded = newLedgerEntryKeyForCsPaymentReceiptOrNull.Value;
                var ledgerEntryRow = Tables["Ledger_Entry"].Rows.Find(newLedgerEntryKeyRecorded);
                if (ledgerEntryRow != null)
                {
                    CSPaymentReceiptAdded.Invoke(this, new CSPaymentReceiptEventArgs(ledgerEntryRow));
                }
            }

            PopulateApplicationTable(_ledgerEntryApplicationTable);

            return true;
        }

        /// <summary>
        /// Finds touched entries that have no submittal status yet and are electronic payments with
        /// ACH processing enabled, or card or invoice payments with card processing enabled. More
        /// than one such entry flags each of them with a row error and returns null. Exactly one
        /// gets a Requested submittal row, unless one already exists, and its key is returned. None
        /// returns null.
        /// </summary>
        private int? AddSubmittalRecordIfHasNewCsPaymentReceipt()
        {
            var touchedRows = DataSetToolsInPractice.TouchedRows(
                _ledgerEntryTable.AsEnumerable(),
                DataRowState.Added | DataRowState.Modified,
                LedgerEntryTypeEntity.LedgerEntryTypeKey);

            var newReceipts = touchedRows
                .Select(x => new { x, type = (LedgerEntryType)x["ledger_entry_type_KEY"] })
                .Where(
                    a =>
                    a.x["submittal_status_KEY"] == DBNull.Value &&
                    (FirmSettings.Instance.EnableAchProcessing && a.type == LedgerEntryType.ElectronicPayment || (FirmSettings.Instance.EnableCreditCardProcessing && (a.type == LedgerEntryType.CreditCardPayment || a.type == LedgerEntryType.InvoicePayment))))
                .Select(a => a.x);

            // newReceipts is a deferred query, so each Count, the foreach and First evaluate the
            // filter again over the current rows.
            if (newReceipts.Count() > 1)
            {
                foreach (var receipt in newReceipts)
                {
                    receipt.RowError = FacadeStrings.ReceiptEntry_SavingMoreThanOneElectronicPaymentInSingleTransactionError;
                }

                return null;
            }
            else
            {
                int? newLedgerEntryKey;
                if (newReceipts.Count() == 1)
                {
                    var newReceipt = newReceipts.First();
                    newLedgerEntryKey = (int)(newReceipt["ledger_entry_KEY"]);
                    // An existing submittal row for the key is left as it is, but the key is still
                    // returned so Save raises the event.
                    var submittal = _ledgerEntrySubmittal.Rows.Find(newLedgerEntryKey);
                    if (submittal == null)
                    {

                        var newSubmittal = _ledgerEntrySubmittal.NewRow();

                        newSubmittal[LedgerEntrySubmittalEntity.LedgerEntryKey] = newLedgerEntryKey;
                        newSubmittal[LedgerEntrySubmittalEntity.SubmittalStatusKey] = (int)SubmittalStatus.Requested;
                        newSubmittal[LedgerEntrySubmittalEntity.OrderNumber] = GenerateNewOrderNumber(newLedgerEntryKey.Value);
                        newSubmittal[LedgerEntrySubmittalEntity.Swipe] = 0;
                        _ledgerEntrySubmittal.Rows.Add(newSubmittal);
                    }
                }
                else
                {
                    newLedgerEntryKey = null;
                }

                return newLedgerEntryKey;
            }
        }

        /// <summary>
        /// Stamps approval and posting by the current staff member with today's date directly in
        /// the database, unless firm settings require receipt approval. An entry key that returns
        /// no row is ignored, and any earlier approval or posting values are overwritten.
        /// </summary>
        internal static void AutoApproveAndPost(int ledgerEntryKey)
        {
            if (FirmSettings.Instance.RequireReceiptApproval)
            {
                return;
            }

            var dataService = ServiceManager.CurrentDataService;
            var responseSet = dataService.GetByKey(
                "Ledger_Entry",
                "ledger_entry_KEY",
                ledgerEntryKey);

            if (responseSet.Tables["Ledger_Entry"].Rows.Count == 0)
            {
                return;
            }

            var responseLedgerEntryRow = responseSet.Tables["Ledger_Entry"].Rows[0];
            var sheetDate = DateTime.Today;
            responseLedgerEntryRow["approved__staff_KEY"] = ServiceManager.CurrentAuthorization.StaffKey;
            responseLedgerEntryRow["posted__staff_KEY"] = ServiceManager.CurrentAuthorization.StaffKey;
            responseLedgerEntryRow["approved_date"] = sheetDate;
            responseLedgerEntryRow["posted_date"] = sheetDate;

            dataService.Update(responseSet);
        }

        /// <summary>
        /// Adds to resultDataSet an ApprovedByUser submittal row and a submittal result row for the
        /// first Ledger_Entry row in that set. The caller persists the merged set. resultDataSet
        /// must contain at least one Ledger_Entry row.
        /// </summary>
        public static void CreateAcceptedSubmittalRecord(
            DataSet resultDataSet,
            string responseCode,
            string errorCode,
            string approvalCode,
            string transactionId,
            string orderNumber,
            string errorDescription,
            string response)
        {
            var ledgerEntryKey = (int)resultDataSet.Tables["Ledger_Entry"].Rows[0]["ledger_entry_KEY"];

            var ds = LedgerEntrySubmittalEntity.Instance.GetEmpty();
            // Both submittal tables are placed in one DataSet with their relations, so the result
            // row has its parent submittal row in the same set.
            LedgerEntrySubmittalResultEntity.Instance.FillSchema(ds, false);

            LedgerEntrySubmittalEntity.Instance.AddRelations(ds);
            LedgerEntrySubmittalResultEntity.Instance.AddRelations(ds);

            var submittalTable = ds.Tables["Ledger_Entry_Submittal"];
            var submittalResultTable = ds.Tables["Ledger_Entry_Submittal_Result"];

            var submittalRow = submittalTable.NewRow();
            submittalRow[LedgerEntrySubmittalEntity.LedgerEntryKey] = ledgerEntryKey;
            submittalRow[LedgerEntrySubmittalEntity.SubmittalStatusKey] = (int)SubmittalStatus.ApprovedByUser;
            submittalRow[LedgerEntrySubmittalEntity.OrderNumber] = orderNumber;
            submittalRow[LedgerEntrySubmittalEntity.Swipe] = 0;

            submittalTable.Rows.Add(submittalRow);

            var submittalResultRow = submittalResultTable.NewRow();
            submittalResultRow["ledger_entry_KEY"] = ledgerEntryKey;
            submittalRow["submittal_status_KEY"] = (int)SubmittalStatus.ApprovedByUser;

            // The error description and response are cut to their columns' MaxLength, logging the
            // full text when cut, so long gateway texts fit the result table.
            var errorDescriptionTruncated = TruncateIfNeeded(errorDescription, submittalResultTable.Columns[LedgerEntrySubmittalResultEntity.Errordesc].MaxLength, LedgerEntrySubmittalResultEntity.Errordesc);
            var responseTruncated = TruncateIfNeeded(response, submittalResultTable.Columns[LedgerEntrySubmittalResultEntity.Response].MaxLength, LedgerEntrySubmittalResultEntity.Response);

            submittalResultRow[LedgerEntrySubmittalResultEntity.LedgerEntryKey] = ledgerEntryKey;
            submittalResultRow[LedgerEntrySubmittalResultEntity.Errorcode] = errorCode;
            submittalResultRow[LedgerEntrySubmittalResultEntity.Errordesc] = errorDescriptionTruncated;
            submittalResultRow[LedgerEntrySubmittalResultEntity.Responsecode] = responseCode;
            submittalResultRow[LedgerEntrySubmittalResultEntity.Response] = responseTruncated;
            submittalResultRow[LedgerEntrySubmittalResultEntity.Approvalcode] = approvalCode;
            submittalResultRow[LedgerEntrySubmittalResultEntity.Transactionid] = transactionId;
            submittalResultRow[LedgerEntrySubmittalResultEntity.TimedOut] = 0;

            submittalResultTable.Rows.Add(submittalResultRow);
            resultDataSet.Merge(ds);
        }

        /// <summary>
        /// Formats local time to the second as twelve digits, two each for year, month, day, hour,
        /// minute and second, followed by the entry key's decimal digits. Key 4521 therefore adds
        /// four more digits.
        /// </summary>
        public static string GenerateNewOrderNumber(int ledgerEntryKey)
        {
            return String.Format(
                CultureInfo.InvariantCulture,
                "{0:yyMMddHHmmss}{1}",
                DateTime.Now,
                ledgerEntryKey);
        }

        /// <summary>
        /// Lets the user settle a card or electronic payment whose communication failed. After a
        /// dialog choice, the entry's submittal row is locked, updated and saved, and its result
        /// row is deleted, created or rewritten. An accepted transaction is then auto-approved and
        /// posted. Cancelling, or choosing no status, changes nothing.
        /// </summary>
        public void ResolveCommunicationError(System.Windows.Forms.Control parent, DataRow row)
        {
            var ledgerType = (LedgerEntryType)row["ledger_entry_type_KEY"];
            // The second argument tells the form whether the entry is an electronic payment.
            var statusForm = new CreditCardProcessing.ResolveCreditCardCommunicationErrorForm(
                GetOrderNumber((int)row["ledger_entry_KEY"]),
                ledgerType == LedgerEntryType.ElectronicPayment);
            var result = statusForm.ShowDialog(parent);
            if (result == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }

            var status = statusForm.StatusSelected;
            if (status == null)
            {
                return;
            }

            var ledgerEntryKey = (int)row["ledger_entry_KEY"];
            IAppLock lockCard = null;
            try
            {
                // The application lock is held for the entry's whole read-modify-write of its
                // submittal rows, and the finally block always releases it once it has been
                // obtained.
                lockCard = LedgerEntrySubmittalMonitor.ObtainAppLock(ledgerEntryKey);
                var ds = LedgerEntrySubmittalEntity.Instance.GetEmpty();
                LedgerEntrySubmittalResultEntity.Instance.FillSchema(ds, false);

                LedgerEntrySubmittalEntity.Instance.AddRelations(ds);
                LedgerEntrySubmittalResultEntity.Instance.AddRelations(ds);

                var adapter = ServiceManager.CurrentDataService.CreateDataAdapter(ds, "Ledger_Entry_Submittal");

                adapter.Fill(ds, Fields.LedgerEntryKey == ledgerEntryKey);
                // The entry is expected to already have a submittal row, since Rows[0] is read
                // without a count check.
                var submittal = ds.Tables["Ledger_Entry_Submittal"].Rows[0];
                submittal[LedgerEntrySubmittalEntity.SubmittalStatusKey] = (int)statusForm.StatusSelected.Value;
                submittal[LedgerEntrySubmittalEntity.Swipe] = 0;
                DataRow submittalResult = null;
                var results = ds.Tables["Ledger_Entry_Submittal_Result"];
                if (results.Rows.Count > 0)
                {
                    submittalResult = results.Rows[0];
                }

                // Choosing Requested removes any result row, so the submittal carries only its new
                // status and no result.
                if (statusForm.StatusSelected == SubmittalStatus.Requested)
                {
                    if (submittalResult != null)
                    {
                        submittalResult.Delete();
                    }
                }
                else
                {
                    bool newResultAdded = false;
                    if (submittalResult == null)
                    {
                        submittalResult = results.NewRow();
                        submittalResult["ledger_entry_KEY"] = ledgerEntryKey;
                        newResultAdded = true;
                    }

                    // Every other status starts from the same reset values, which the branches
                    // below then partly override with status-specific codes and texts.
                    submittalResult[LedgerEntrySubmittalResultEntity.Errorcode] = "0";
                    submittalResult[LedgerEntrySubmittalResultEntity.Responsecode] = "";
                    submittalResult[LedgerEntrySubmittalResultEntity.Response] = "";
                    submittalResult[LedgerEntrySubmittalResultEntity.Approvalcode] = "";
                    submittalResult[LedgerEntrySubmittalResultEntity.Transactionid] = "";
                    submittalResult[LedgerEntrySubmittalResultEntity.TimedOut] = 0;

                    if (statusForm.StatusSelected == SubmittalStatus.ApprovedByUser)
                    {
                        submittalResult[LedgerEntrySubmittalResultEntity.Errordesc] = "Transaction was accepted by the user after having experienced a communications failure.";
                        submittalResult[LedgerEntrySubmittalResultEntity.Responsecode] = "1";
                    }
                    else if (statusForm.StatusSelected == SubmittalStatus.DeclinedByUser)
                    {
                        submittalResult[LedgerEntrySubmittalResultEntity.Errordesc] = "Transaction was declined by the user after having experienced a communications failure.";
                        submittalResult[LedgerEntrySubmittalResultEntity.Response] = "Declined by user";
                    }
                    else
                    {
                        // Any status other than accepted or declined is recorded as an error with
                        // this error code.
                        submittalResult[LedgerEntrySubmittalResultEntity.Errorcode] = "-9999";
                        submittalResult[LedgerEntrySubmittalResultEntity.Errordesc] = "Transaction state was marked as Error by the user after having experienced a communications failure.";
                    }

                    if (newResultAdded)
                    {
                        results.Rows.Add(submittalResult);
                    }
                }

                // The submittal change is saved before auto-approval, so an approval that fails
                // leaves the resolved status in place.
                ServiceManager.CurrentDataService.Update(ds);

                if (statusForm.StatusSelected == SubmittalStatus.ApprovedByUser)
                {
                    AutoApproveAndPost(ledgerEntryKey);
                }
            }
            catch (AppLockException)
            {
                System.Windows.Forms.MessageBox.Show(FacadeStrings.ReceiptEntry_ResolveCommunicationError_TransactionLockedMessage, "Error Resolution", System.Windows.Forms.MessageBoxButtons.OK);
            }
            finally
            {
                if (lockCard != null)
                {
                    lockCard.Release();
                }
            }
        }

        /// <summary>
        /// Copies LEApplication edits into Ledger_Entry_Application, then gathers every persisted
        /// table into a new DataSet. The ledger entries named by each live application are fetched
        /// when they are not loaded. With relations added, the change set can carry both ends of
        /// each application. GetChanges returns null when nothing changed, which Update treats as
        /// nothing to save.
        /// </summary>
        private DataSet RetrieveChanges()
        {
            UpdateApplications();
            var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
            dataSet.Merge(_ledgerEntryTable);
            dataSet.Merge(_ledgerEntryApplicationTable);
            dataSet.Merge(_ledgerEntrySubmittal);
            dataSet.Merge(Tables["Custom_Value"]);

            // merge data sharing links
            foreach (var entity in LinksControlData.RequiredEntities)
            {
                dataSet.Merge(Tables[entity.TableName]);
            }

            foreach (DataRow row in _ledgerEntryApplicationTable.Rows)
            {
                // Deleted rows are skipped because their current key values cannot be read.
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }

                var toLedgerEntryKey =
                    row[LedgerEntryApplicationEntity.ToLedgerEntryKey];
                var toLedgerEntryRow =
                    _ledgerEntryTable.Rows.Find(toLedgerEntryKey);
                if (toLedgerEntryRow == null)
                {
                    dataSet.Merge(DataService.GetByKey(
                           "Ledger_Entry",
                           "ledger_entry_KEY",
                           (int)toLedgerEntryKey));
                }

                var fromLedgerEntryKey = row[LedgerEntryApplicationEntity.FromLedgerEntryKey];
                var fromLedgerEntryRow = _ledgerEntryTable.Rows.Find(fromLedgerEntryKey);
                if (fromLedgerEntryRow == null)
                {
                    dataSet.Merge(
                        DataService.GetByKey(
                           "Ledger_Entry",
                           "ledger_entry_KEY",
                           (int)fromLedgerEntryKey));
                }
            }

            EntityTools.AddRelations(DataService, dataSet);
            return dataSet.GetChanges();
        }

        /// <summary>
        /// Creates LEApplication with a primary key on (application key, Sign). This lets one
        /// application appear twice, once per direction, with Sign 1 and -1. Both relations to
        /// Ledger_Entry are added through Relations.Add, which creates foreign-key constraints by
        /// default.
        /// </summary>
        private void CreateApplicationTable()
        {
            _applicationTable = new DataTable(LedgerEntryApplicationTableName)
            {
                Locale = CultureInfo.InvariantCulture
            };
            Tables.Add(_applicationTable);
            var ledgerEntryApplicationKeyColumn = _applicationTable.Columns.Add(
                LedgerEntryApplicationEntity.LedgerEntryApplicationKey,
                typeof(int));
            var signColumn = _applicationTable.Columns.Add("Sign", typeof(int));
            _applicationTable.PrimaryKey = new[] { ledgerEntryApplicationKeyColumn, signColumn };

            _applicationTable.Columns.Add(LedgerEntryApplicationEntity.FromLedgerEntryKey, typeof(int));
            Relations.Add(
                ApplicationFromLedgerEntryRelationName,
                _ledgerEntryTable.Columns["ledger_entry_KEY"],
                _applicationTable.Columns[LedgerEntryApplicationEntity.FromLedgerEntryKey]);
            _applicationTable.Columns.Add(LedgerEntryApplicationEntity.ToLedgerEntryKey, typeof(int));
            Relations.Add(
                ApplicationToLedgerEntryRelationName,
                _ledgerEntryTable.Columns["ledger_entry_KEY"],
                _applicationTable.Columns[LedgerEntryApplicationEntity.ToLedgerEntryKey]);
            _applicationTable.Columns.Add(LedgerEntryApplicationEntity.AppliedAmount, typeof(decimal));
        }

        /// <summary>
        /// Brings LEApplication in line with a table of persisted applications. Display rows for
        /// deleted applications get a zero amount, pending display deletions are finalized, and
        /// pending display additions are discarded. Each live application then updates the applied
        /// amount of its existing display rows or creates new ones. The final AcceptChanges leaves
        /// no pending changes, so later user edits are the only changes UpdateApplications sees.
        /// </summary>
        private void PopulateApplicationTable(DataTable applicationTableChanges)
        {
            var dvApplication = new DataView(_applicationTable);
            bool newDVOnly;

            // Set zero amounts for Deleted rows.
            var dvAppChangesDeleted = new DataView(applicationTableChanges, "", "", DataViewRowState.Deleted);
            // Only current display rows appear in this view, so display rows already deleted are
            // not zeroed here.
            foreach (DataRowView drvChangesRow in dvAppChangesDeleted)
            {
                dvApplication.RowFilter = String.Format(
                    new DataSetExpressionFormatter(),
                    "{0:@} = {1}",
                    LedgerEntryApplicationEntity.LedgerEntryApplicationKey,
                    drvChangesRow[LedgerEntryApplicationEntity.LedgerEntryApplicationKey]);
                foreach (DataRowView drvAppRow in dvApplication)
                {
                    drvAppRow[LedgerEntryApplicationEntity.AppliedAmount] = 0.0M;
                    drvAppRow.Row.AcceptChanges();
                }
            }

            // delete rows in the original table
            var rows = new ArrayList();
            dvApplication.RowStateFilter = DataViewRowState.Deleted;
            // Rows are collected first because accepting a deleted row removes it from the table
            // while the view is still being enumerated.
            foreach (DataRowView drvAppRow in dvApplication)
            {
                rows.Add(drvAppRow.Row);
            }

            foreach (DataRow row in rows)
            {
                row.AcceptChanges();
            }

            // reject added rows.
            rows.Clear();
            dvApplication.RowStateFilter = DataViewRowState.Added;
            foreach (DataRowView drvAppRow in dvApplication)
            {
                // RejectChanges on an added row removes it from the table.
                drvAppRow.Row.RejectChanges();
            }

            // Refresh the data view.
            dvApplication.RowStateFilter = DataViewRowState.CurrentRows;
            // When no display rows remain, every incoming application is created without a lookup.
            newDVOnly = (dvApplication.Count == 0);

            // populate the application table.
            foreach (DataRow row in applicationTableChanges.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }

                DataRow[] selectedRows = null;

                if (!newDVOnly)
                {
                    var filter = String.Format(
                        new DataSetExpressionFormatter(),
                        "{0:@} = {1}",
                        LedgerEntryApplicationEntity.LedgerEntryApplicationKey,
                        row[LedgerEntryApplicationEntity.LedgerEntryApplicationKey]);
                    // The lookup matches on the application key alone, so both Sign rows of an
                    // application get the new amount.
                    selectedRows = dvApplication.Table.Select(filter);
                }

                if (selectedRows == null || selectedRows.Length == 0)
                {
                    CreateNewApplication(row);
                }
                else
                {
                    foreach (var drEach in selectedRows)
                    {
                        drEach[LedgerEntryApplicationEntity.AppliedAmount] = row[LedgerEntryApplicationEntity.AppliedAmount];
                    }
                }
            }

            _applicationTable.AcceptChanges();
        }

        /// <summary>
        /// Adds display rows for one persisted application. When the from entry is an invoice or
        /// cash receipt, one row is stored with from and to swapped and Sign -1. Otherwise two rows
        /// are stored: the swapped Sign -1 row and the unswapped Sign 1 row. Nothing is added when
        /// the from entry is not in Ledger_Entry.
        /// </summary>
        private void CreateNewApplication(DataRow entryApplication)
        {
            var row = _applicationTable.NewRow();

            row[LedgerEntryApplicationEntity.LedgerEntryApplicationKey] =
                entryApplication[LedgerEntryApplicationEntity.LedgerEntryApplicationKey];
            row[LedgerEntryApplicationEntity.AppliedAmount] =
                entryApplication[LedgerEntryApplicationEntity.AppliedAmount];
            // Sum over the rows with the from key returns that entry's type, because
            // ledger_entry_KEY is the primary key and matches at most one row. With no match, the
            // sum is DBNull.
            var entryType = _ledgerEntryTable.Compute(
                StringFormatter.Format("Sum({0})", "ledger_entry_type_KEY"),
                String.Format(
                    new DataSetExpressionFormatter(),
                    "{0:@} = {1}",
                    "ledger_entry_KEY",
                    entryApplication[LedgerEntryApplicationEntity.FromLedgerEntryKey]));
            if (entryType != DBNull.Value)
            {
                var ledgerEntryTypeKey = (LedgerEntryType)Convert.ToInt32(entryType, CultureInfo.InvariantCulture);
                if (ledgerEntryTypeKey == LedgerEntryType.Invoice ||
                    ledgerEntryTypeKey == LedgerEntryType.CashReceipt)
                {
                    row[LedgerEntryApplicationEntity.FromLedgerEntryKey] =
                        entryApplication[LedgerEntryApplicationEntity.ToLedgerEntryKey];
                    row[LedgerEntryApplicationEntity.ToLedgerEntryKey] =
                        entryApplication[LedgerEntryApplicationEntity.FromLedgerEntryKey];
                    row["Sign"] = -1;
                }
                else
                {
                    var newCashApplicationRow = _applicationTable.NewRow();

                    newCashApplicationRow[LedgerEntryApplicationEntity.LedgerEntryApplicationKey] =
                        entryApplication[LedgerEntryApplicationEntity.LedgerEntryApplicationKey];
                    newCashApplicationRow[LedgerEntryApplicationEntity.AppliedAmount] =
                        entryApplication[LedgerEntryApplicationEntity.AppliedAmount];
                    newCashApplicationRow[LedgerEntryApplicationEntity.FromLedgerEntryKey] =
                        entryApplication[LedgerEntryApplicationEntity.ToLedgerEntryKey];
                    newCashApplicationRow[LedgerEntryApplicationEntity.ToLedgerEntryKey] =
                        entryApplication[LedgerEntryApplicationEntity.FromLedgerEntryKey];
                    newCashApplicationRow["Sign"] = -1;
                    // Reverse the From and To Application
                    _applicationTable.Rows.Add(newCashApplicationRow);

                    row[LedgerEntryApplicationEntity.FromLedgerEntryKey] =
                        entryApplication[LedgerEntryApplicationEntity.FromLedgerEntryKey];
                    row[LedgerEntryApplicationEntity.ToLedgerEntryKey] =
                        entryApplication[LedgerEntryApplicationEntity.ToLedgerEntryKey];
                    row["Sign"] = 1;
                }

                _applicationTable.Rows.Add(row);
            }
        }

        /// <summary>
        /// Loads the entry's persisted applications and marks every row in Ledger_Entry_Application
        /// deleted, including rows loaded earlier for other entries. A key of 0 does nothing.
        /// </summary>
        public void DeleteApplications(int ledgerEntryKey)
        {
            if (ledgerEntryKey == 0)
            {
                return;
            }

            Merge(
                DataService.GetByKey(
                    "Ledger_Entry_Application",
                    "ledger_entry_KEY",
                    ledgerEntryKey));
            foreach (DataRow row in Tables["Ledger_Entry_Application"].Rows)
            {
                row.Delete();
            }
        }

        /// <summary>
        /// Copies pending LEApplication changes into Ledger_Entry_Application. Added rows with Sign
        /// 1 keep their direction and other added rows are swapped back. Modified rows update the
        /// applied amount of the matching application, and deleted rows delete it.
        /// </summary>
        private void UpdateApplications()
        {
            var updates = _applicationTable.GetChanges();
            if (updates != null)
            {
                foreach (DataRow row in updates.Rows)
                {
                    switch (row.RowState)
                    {
                        case DataRowState.Added:
                            var ledgerEntryApplicationRow = _ledgerEntryApplicationTable.NewRow();

                            // Swapping back undoes the reversal CreateNewApplication applies to
                            // Sign -1 rows, so the persisted row keeps its original from and to
                            // entries.
                            if ((int)row["Sign"] == 1)
                            {
                                ledgerEntryApplicationRow[LedgerEntryApplicationEntity.FromLedgerEntryKey] =
                                    row[LedgerEntryApplicationEntity.FromLedgerEntryKey];
                                ledgerEntryApplicationRow[LedgerEntryApplicationEntity.ToLedgerEntryKey] =
                                    row[LedgerEntryApplicationEntity.ToLedgerEntryKey];
                            }
                            else
                            {
                                ledgerEntryApplicationRow[LedgerEntryApplicationEntity.FromLedgerEntryKey] =
                                    row[LedgerEntryApplicationEntity.ToLedgerEntryKey];
                                ledgerEntryApplicationRow[LedgerEntryApplicationEntity.ToLedgerEntryKey] =
                                    row[LedgerEntryApplicationEntity.FromLedgerEntryKey];
                            }

                            ledgerEntryApplicationRow[LedgerEntryApplicationEntity.AppliedAmount] =
                                row[LedgerEntryApplicationEntity.AppliedAmount];

                            _ledgerEntryApplicationTable.Rows.Add(ledgerEntryApplicationRow);
                            break;
                        case DataRowState.Modified:
                            // The first application with the same key receives the new amount.
                            var dr = _ledgerEntryApplicationTable.Select(String.Format(
                                new DataSetExpressionFormatter(),
                                "{0:@} = {1}",
                                LedgerEntryApplicationEntity.LedgerEntryApplicationKey,
                                row[LedgerEntryApplicationEntity.LedgerEntryApplicationKey]))[0];
                            dr[LedgerEntryApplicationEntity.AppliedAmount] =
                                row[LedgerEntryApplicationEntity.AppliedAmount];
                            break;
                        case DataRowState.Deleted:
                            // A deleted row's current values cannot be read, so its key comes from
                            // the original version. When the application is no longer in the
                            // table, nothing is deleted.
                            var drSelect = _ledgerEntryApplicationTable.Select(String.Format(
                                new DataSetExpressionFormatter(),
                                "{0:@} = {1}",
                                LedgerEntryApplicationEntity.LedgerEntryApplicationKey,
                                row[LedgerEntryApplicationEntity.LedgerEntryApplicationKey,
                                    DataRowVersion.Original]));
                            if (drSelect.Length != 0)
                            {
                                var drDelete = drSelect[0];
                                drDelete.Delete();
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the row's control date for SheetDate, today for Today, and DBNull when there is
        /// no preference or it has any other value.
        /// </summary>
        private static object GetDefaultEntryDate(DataRow defaultRow)
        {
            var sheetDate = UserPreferences.Instance.ReceiptEntryUserPreferenceDefaultEntryDate;
            if (sheetDate != null)
            {
                switch (sheetDate.Value)
                {
                    case UserPreferenceDefaultEntryDate.SheetDate:
                        return defaultRow["control_date"];
                    case UserPreferenceDefaultEntryDate.Today:
                        return DateTime.Today;
                }
            }

            return DBNull.Value;
        }

        /// <summary>
        /// Adds one entry to the given table through the top-table query, only when that table does
        /// not already hold the key.
        /// </summary>
        private void GetLedgerEntry(DataTable ledgerEntryTable, int ledgerEntryKey)
        {
            var ledgerEntryRow = ledgerEntryTable.Rows.Find(new object[] { ledgerEntryKey });
            if (ledgerEntryRow == null)
            {
                ledgerEntryTable.Merge(DataService.QueryTable(
                    "Ledger_Entry",
                    GetTopTableExpression(Fields.LedgerEntryKey == ledgerEntryKey)));
            }
        }

        /// <summary>
        /// Builds the standard Ledger_Entry query. Live closed amount is forced to 0 for invoice
        /// payments and receipts and otherwise multiplied by the normal sign. Because == binds
        /// tighter than |, the test reads as two equality checks ORed. Amount times normal sign
        /// goes into _amountSorted, for example amount 100 with sign -1 gives -100. Left joins
        /// against link groups and custom values summarized per entry give true flags, and entries
        /// without matches are coalesced to false.
        /// </summary>
        private static Expression GetTopTableExpression(Expression where)
        {
            FieldReference linkedObjectExistsFieldRef = new FieldReference("ledger_entry_has_links");
            FieldReference customValueExistsFieldRef =
                new FieldReference("ledger_entry_has_custom_values");

            var expression = Entities.LedgerEntry
                .Restrict(where)
                .Redefine(Fields.LiveClosedAmount, Expression.Case(
                    Fields.LedgerEntryTypeKey == LedgerEntryType.InvoicePayment |
                        Fields.LedgerEntryTypeKey == LedgerEntryType.Receipt,
                    0.0M,
                    true,
                    Fields.LiveClosedAmount * Fields.NormalSign))
                .Extend(_amountSorted, Fields.NormalSign * Fields.Amount)
                .LeftJoin(
                Entities.LinkGroup.Restrict(Fields.TableInformationKey == TableInfo.LedgerEntry.TableInformationKey)
                    .Rename(Fields.RowKey, Fields.LedgerEntryKey)
                    .SummarizeBy(
                        new[] { Fields.LedgerEntryKey },
                        linkedObjectExistsFieldRef.DefinedAs(true)
                    ).DropAllBut(linkedObjectExistsFieldRef, Fields.LedgerEntryKey),
                Fields.LedgerEntryKey)
                .Redefine(
                    linkedObjectExistsFieldRef,
                    Expression.Coalesce(linkedObjectExistsFieldRef, false))
                .LeftJoin(
                Entities.CustomValue.Restrict(Fields.TableInformationKey == TableInfo.LedgerEntry.TableInformationKey)
                    .Rename(Fields.RowKey, Fields.LedgerEntryKey)
                    .SummarizeBy(
                        new[] { Fields.LedgerEntryKey },
                        customValueExistsFieldRef.DefinedAs(true)
                    ).DropAllBut(customValueExistsFieldRef, Fields.LedgerEntryKey),
                Fields.LedgerEntryKey)
                .Redefine(
                    customValueExistsFieldRef,
                    Expression.Coalesce(customValueExistsFieldRef, false));

            // Projecting to GetFieldsForSelect fixes the column set that every loader merges into
            // Ledger_Entry.
            return expression.DropAllBut(GetFieldsForSelect());
        }

        /// <summary>
        /// Removes invoices, cash receipts and returned NSF memos before aggregating, so the
        /// per-date totals cover only the rows that are returned.
        /// </summary>
        public static Expression GetTopTableExpressionWithAggregates(Expression where)
        {
            return AddAggregates(GetTopTableExpression(where).Restrict(
                Fields.LedgerEntryTypeKey.NotIn(
                    LedgerEntryType.Invoice,
                    LedgerEntryType.CashReceipt,
                    LedgerEntryType.NSFMemoReturned)));
        }

        /// <summary>
        /// Joins each entry to totals for its control date: entry count, the sum of positive
        /// amounts as debit, and the negated sum of negative amounts as credit. For example,
        /// amounts 100, -30 and -20 give count 3, debit 100 and credit 50. Approval and posting
        /// read Yes when all rows have a staff key, No when none do, and Partial otherwise.
        /// </summary>
        private static Expression AddAggregates(Expression restrictedExpression)
        {
            var aggregateExpression = restrictedExpression.Join(
                restrictedExpression.SummarizeBy(
                    new[] { Fields.ControlDate },
                    new FieldReference("entry_count_by_control_date")
                        .DefinedAs(Expression.Count()),
                    new FieldReference("debit_amount_by_control_date")
                        .DefinedAs(
                            Expression.Sum(Expression.IfThenElse(Fields.Amount > 0.0M, Fields.Amount, 0.0M))),
                    new FieldReference("credit_amount_by_control_date")
                        .DefinedAs(
                            -1.0M * Expression.Sum(Expression.IfThenElse(Fields.Amount < 0.0M, Fields.Amount, 0.0M))),
                    new FieldReference("approved_by_control_date")
                        .DefinedAs(Expression.Case(
                            Fields.ApprovedStaffKey.CountNotNull() == Expression.Count(),
                            "Yes",
                            Fields.ApprovedStaffKey.CountNotNull() == 0, "No",
                            true, "Partial")),
                    new FieldReference("posted_by_control_date")
                        .DefinedAs(Expression.Case(
                            Fields.PostedStaffKey.CountNotNull() == Expression.Count(), "Yes",
                            Fields.PostedStaffKey.CountNotNull() == 0, "No",
                            true, "Partial"))),
                Fields.ControlDate);
            return aggregateExpression;
        }

        /// <summary>
        /// Returns the client's GUID, or Guid.Empty when the query returns no value.
        /// </summary>
        public static Guid GetClientGuid(int clientKey)
        {
            var expression = Entities.Client
                .Restrict(Fields.ClientKey == clientKey)
                .DropAllBut(Fields.ClientGuid);
            var result = ServiceManager.CurrentDataService.QueryScalar(expression);

            return result == null ? Guid.Empty : (Guid)result;
        }
    }
}
