/*
 * Holds one invoice's rows for billing review, together with its sheet entries, billing decisions
 * and billing decision taxing authorities, plus a separate cache of client rows. OnInitialize must
 * run first: it fills the table schemas and sets the invoice table and client cache fields that
 * every other member reads. Load replaces the invoice rows, while DeleteInvoices merges each
 * invoice's related rows, marks them deleted and then saves the whole facade in one call. Approve
 * and post changes only edit the in-memory invoice row, and the
 * NeedToRejectChangesWhenPostingApproving flag controls whether pending invoice edits are
 * discarded first. GetInvoiceEditabilities yields every reason an invoice is read-only, and
 * GetReadOnlyInvoiceMessage turns a reason into user text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using TelveTro.Common.Glossary;
using TelveTro.Common.Services;
using TelveTro.PracticeSchema.Resources;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using DataColumn=System.Data.DataColumn;
using DataRow=System.Data.DataRow;
using DataRowState=System.Data.DataRowState;
using DataRowVersion=System.Data.DataRowVersion;
using DataSet=System.Data.DataSet;
using DataTable=System.Data.DataTable;
using Glossary = TelveTro.Common.Glossary.GlossaryTerms;
using LedgerEntryType = TelveTro.PracticeSchema.Enumerations.LedgerEntryType;
using Privileges=TelveTro.PracticeSchema.Privileges;
using TableName = TelveTro.PracticeSchema.TableNames;
using LedgerEntrySubtype = TelveTro.PracticeSchema.Enumerations.LedgerEntrySubtype;
using SheetEntryType = TelveTro.PracticeSchema.Enumerations.SheetEntryType;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Core.Facade {
  /// <summary>
  /// A facade whose tables are filled by OnInitialize and whose pending row changes are persisted
  /// through the inherited Save.
  /// </summary>
  public class BillingReviewInvoicesFacade : SetupFacade {
    /// <summary>
    /// Points at Tables[TableName.Invoice] after OnInitialize and is null before it, so callers
    /// must initialize before Load, UpdateInvoice or the editability checks.
    /// </summary>
    private DataTable _invoiceTable;
    /// <summary>
    /// Client rows cached apart from the facade's own tables, so ClearTables and Save never touch
    /// them; GetClientInformation fills it one client at a time.
    /// </summary>
    private DataSet _clientDataSet;

    /// <summary>
    /// One-shot switch read by UpdateInvoice, which discards pending invoice-table changes once and
    /// then resets it to false.
    /// </summary>
    private bool _needToRejectChangesWhenPostingApproving = false;

    /// <summary>
    /// This is introduced when we changed post and unpost logic to prevent unneccessary reject changes that cause any errors prior to post/unpost AH-4939
    /// </summary>
    public bool NeedToRejectChangesWhenPostingApproving {
      get { return this._needToRejectChangesWhenPostingApproving; }
      set { this._needToRejectChangesWhenPostingApproving = value; }
    }

    #region Public Methods

    /// <summary>
    /// Clears all four working tables, then merges only the Invoice table for the key, since no
    /// related tables are requested; after Load the sheet entry and billing decision tables are
    /// empty.
    /// </summary>
    public void Load(int invoiceKey) {
      ClearTables();

      var newSet = DataService.Get(
                                   TableName.Invoice, null,
                                   new[] { new NameValuePair(InvoiceEntity.InvoiceKeyColumnDescriptor, invoiceKey) });

      Merge(newSet);
    }

    /// <summary> To delete an invoice:
    /// 1. get the invoice, billing decision, and sheet entry info
    /// 2. delete the billing decision
    /// 2. delete the invoice, and delete or unbill the sheet entries
    /// </summary>
    private bool DeleteInvoice(int invoiceKey) {
      // Reused by both loops below to hold the sheet entry row found for each billing decision.
      DataRow deleteRow;

      // The invoice plus its sheet entries and billing decisions are fetched and merged into this
      // facade, so the Delete calls below become pending changes that DeleteInvoices saves
      // together.
      var relatedInvoiceInformation = DataService.Get(
                                                      TableName.Invoice,
                                                      RelatedTableInfo.BuildArray(TableName.SheetEntry,
                                                                                  TableName.BillingDecision),
                                                      new[] { new NameValuePair(InvoiceEntity.InvoiceKeyColumnDescriptor,
                                                                        invoiceKey) });

      // Explicitly load the BillingDecisionTaxingAuthority table as well.
      BillingDecisionTaxingAuthorityEntity.Instance.FillSchema(relatedInvoiceInformation);
      // Issues one query per billing decision and merges any taxing authority rows into
      // relatedInformation before that set is merged into the facade.
      LoadBillingDecisionTaxingAuthorities(relatedInvoiceInformation);

      Merge(relatedInvoiceInformation);

      // Rows.Find relies on the primary key set by InvoiceEntity.FillSchema in OnInitialize.
      var deleteInvoice = _invoiceTable.Rows.Find(invoiceKey);

      // Deleting a proforma with services after the credit note was deleted could reach a "new record".
      // So just fail in debug mode if there is no row - it's currently impossible - and
      // not bother checking in release as there's nothing to get out of it.
      System.Diagnostics.Debug.Assert(deleteInvoice != null, "Cannot find invoice.");

      // Only a proforma credit note takes this branch; it may also remove the receipt and
      // application recorded against the credit note.
      if (deleteInvoice != null && deleteInvoice.Field<LedgerEntrySubtype>(InvoiceEntity.LedgerEntrySubtypeKeyColumnDescriptor) == LedgerEntrySubtype.DigitaProformaCreditNote) {
        var Expw = new DataSetExpressionFormatter();
        var creditNoteKey = deleteInvoice.Field<int>(InvoiceEntity.DigitaProformaLedgerEntryKeyColumnDescriptor);
        // Starts true and is reset for each custom optional charge sheet entry that has more than
        // one billing decision: false unless one of them belongs to creditNoteKey. The last such
        // sheet entry decides; for example, decisions on invoices 7 and 9 with creditNoteKey 9
        // leave it true, while 7 and 8 turn it false and the receipt stays.
        bool doNotDeleteCreditNoteReceipt = true;

        foreach (var row in Tables[TableName.BillingDecision].Select(String.Format(Expw, "{0:@} = {1}", BillingDecisionEntity.InvoiceKeyColumnDescriptor, invoiceKey))) {
          var sheetEntryKey = (int)row["sheet_entry_KEY"];
          var billingDecisionKey = (int)row["billing_decision_KEY"];

          deleteRow = Tables[TableName.SheetEntry].Rows.Find(sheetEntryKey);
          if (deleteRow != null && (int)deleteRow[SheetEntryEntity.SheetEntryTypeKeyColumnDescriptor] == (int)SheetEntryType.CustomOptionalCharge) {
            // Queries the database for every billing decision of this sheet entry, not only those
            // on the invoice being deleted.
            var serviceSE = DataService.Get(TableName.BillingDecision, new[] { new NameValuePair(BillingDecisionEntity.SheetEntryKeyColumnDescriptor, (int)deleteRow["sheet_entry_KEY"]) });

            if (serviceSE.Tables[TableName.BillingDecision].Select(String.Format(Expw, "{0:@} = {1}", BillingDecisionEntity.SheetEntryKeyColumnDescriptor, (int)deleteRow["sheet_entry_KEY"])).Length > 1) {
              doNotDeleteCreditNoteReceipt = false;
              foreach (DataRow billingDecisionRow in serviceSE.Tables[TableName.BillingDecision].Select(String.Format(Expw, "{0:@} = {1}", BillingDecisionEntity.SheetEntryKeyColumnDescriptor, (int)deleteRow["sheet_entry_KEY"]), "update_date_utc ASC")) {
                if ((int)billingDecisionRow["invoice_KEY"] == creditNoteKey) {
                  doNotDeleteCreditNoteReceipt = true;
                }
              }
            }
          }
        }

        // The receipt is removed by a separate ReceiptEntryFacade that saves on its own, and a
        // false result makes DeleteInvoices reject this facade's pending deletions.
        if (doNotDeleteCreditNoteReceipt) {
          if (!DeleteCreditNoteReceiptAndApplication(deleteInvoice.Field<int>(InvoiceEntity.ClientKeyColumnDescriptor), invoiceKey) ||
              !DeleteCreditNoteReceiptAndApplication(deleteInvoice.Field<int>(InvoiceEntity.ClientKeyColumnDescriptor), invoiceKey)) {
            return false;
          }
        }
      }

      // Every billing decision on the invoice is processed here, whatever the invoice subtype.
      var ExpBD = new DataSetExpressionFormatter();

      foreach (var row in Tables[TableName.BillingDecision].Select(String.Format(ExpBD, "{0:@} = {1}", BillingDecisionEntity.InvoiceKeyColumnDescriptor, invoiceKey))) {
        var sheetEntryKey = (int)row["sheet_entry_KEY"];
        var billingDecisionKey = (int)row["billing_decision_KEY"];

        // Disbursement and custom charge sheet entries are always deleted. A flat fee is deleted
        // only when its bill_amount is at least zero and the invoice has no proforma ledger entry
        // key. A custom optional charge is deleted only when it has a single billing decision, and
        // any other type stays in place without this billing decision.
        deleteRow = Tables[TableName.SheetEntry].Rows.Find(sheetEntryKey);
        if (deleteRow != null) {
          if ((int)deleteRow[SheetEntryEntity.SheetEntryTypeKeyColumnDescriptor] == (int)SheetEntryType.Disbursement) {
            deleteRow.Delete();
          }
          else if ((int)deleteRow[SheetEntryEntity.SheetEntryTypeKeyColumnDescriptor] == (int)SheetEntryType.FlatFee && (decimal)row["bill_amount"] >= 0) {
            // Only delete the Flat Fee sheet entry if it wasn't the DigitaProformaFee. The DigitaProformaFee should
            // remain unbilled but not deleted.
            if (deleteInvoice.IsNull(InvoiceEntity.DigitaProformaLedgerEntryKeyColumnDescriptor)) {
              deleteRow.Delete();
            }
          }
          else if ((int)deleteRow[SheetEntryEntity.SheetEntryTypeKeyColumnDescriptor] == (int)SheetEntryType.CustomCharge) {
            deleteRow.Delete();
          }
          else if ((int)deleteRow[SheetEntryEntity.SheetEntryTypeKeyColumnDescriptor] == (int)SheetEntryType.CustomOptionalCharge) {
            // The count comes from the database, so a custom optional charge also billed on
            // another invoice returns 2 rows and is kept.
            var resultSet = DataService.Get(TableName.BillingDecision, new[] { new NameValuePair(BillingDecisionEntity.SheetEntryKeyColumnDescriptor, (int)deleteRow["sheet_entry_KEY"]) });
            if (resultSet.Tables[TableName.BillingDecision].Select(String.Format(ExpBD, "{0:@} = {1}", BillingDecisionEntity.SheetEntryKeyColumnDescriptor, (int)deleteRow["sheet_entry_KEY"])).Length == 1)
              deleteRow.Delete();
          }
        }

        // Need to delete related BillingDecisionTaxingAuthority records.
        DeleteBillingDecisionTaxingAuthorities(billingDecisionKey);

        row.Delete();
      }

      // Marks the invoice row itself deleted only after its billing decisions, so every deletion
      // for this key is pending together when Save runs.
      foreach (var row in Tables[TableName.Invoice].Select(String.Format(ExpBD, "{0:@} = {1}", InvoiceEntity.InvoiceKeyColumnDescriptor, invoiceKey))) {
        row.Delete();
      }
      // Nothing is written yet; the pending deletions are persisted by the Save in DeleteInvoices.
      return true;
    }

    /// <summary>
    /// Loads the client's ledger entries into a new ReceiptEntryFacade and finds the first
    /// ProformaCreditNote entry that points at invoiceKEY. It deletes the first application whose
    /// from or to key is that entry, then deletes the entry and saves. It returns true only when
    /// Save succeeds, and it still calls Save when nothing matched.
    /// </summary>
    public static Boolean DeleteCreditNoteReceiptAndApplication(int clientKEY, int invoiceKEY) {
      var Expw = new DataSetExpressionFormatter();

      var rcptFacade = new ReceiptEntryFacade();
      rcptFacade.Initialize();

      // All of the client's ledger entries are loaded, and the filter by proforma ledger entry key
      // happens in memory.
      rcptFacade.LoadLedgerEntries(clientKEY);

      foreach (var row in rcptFacade.LedgerEntryTable.Select(String.Format(Expw, "{0:@} = {1}", LedgerEntryEntity.DigitaProformaLedgerEntryKeyColumnDescriptor, invoiceKEY))) {
        if ((LedgerEntryType)row[LedgerEntryEntity.LedgerEntryTypeKeyColumnDescriptor] == LedgerEntryType.ProformaCreditNote) {
          var LedgerEntryKey = row.Field<int>(LedgerEntryEntity.LedgerEntryKeyColumnDescriptor);

          rcptFacade.LoadLedgerEntryApplications(LedgerEntryKey);
          // The break statements mean at most one application row is deleted per credit note
          // entry.
          foreach (DataRow appRow in rcptFacade.LedgerEntryApplicationTable.Rows) {
            if (((int)(appRow[LedgerEntryApplicationEntity.FromLedgerEntryKey]) == (int)row["ledger_entry_KEY"])) {
              appRow.Delete();
              break;
            }

            if (((int)(appRow[LedgerEntryApplicationEntity.ToLedgerEntryKey]) == (int)row["ledger_entry_KEY"])) {
              appRow.Delete();
              break;
            }
          }
          (row as DataRow).Delete();
          // Stops after the first credit note entry, so any later matches are left in place.
          break;
        }
      }

      // Once the save has succeeded, AcceptChanges turns the deleted rows into committed state in
      // the receipt facade.
      if (rcptFacade.Save()) {
        rcptFacade.AcceptChanges();
        return true;
      }

      var errorMessage = rcptFacade.GetRowError();
      if (errorMessage.Length <= 0) {
        errorMessage = rcptFacade.GetColumnError();
      }

      if (errorMessage.Length > 0) {
        rcptFacade.RejectChanges();
        return false;
      }

      rcptFacade.RejectChanges();
      return false;
    }

    /// <summary>
    /// Returns a fresh set with the invoice, its billing decisions and its sheet entries; it is not
    /// merged into this facade.
    /// </summary>
    private DataSet GetRelatedSheetEntryAndBillingDecisionInformation(int invoiceKEY) {
      DataSet New_dataset = DataService.GetByKey(TableName.Invoice, RelatedTableInfo.BuildArray(TableName.BillingDecision, TableName.SheetEntry), InvoiceEntity.InvoiceKeyColumnDescriptor, invoiceKEY);

      return New_dataset;
    }

    /// <summary>
    /// Serves client rows from the cache when possible; otherwise it fetches them and merges them
    /// in, so the next call for the same key stays in memory. An unknown key returns an empty array
    /// and queries the database again on every call.
    /// </summary>
    public DataRow[] GetClientInformation(int clientKEY) {
      DataRow[] clientRows = _clientDataSet.Tables[TableName.Client].Select(String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ClientEntity.ClientKeyColumnDescriptor, clientKEY));

      if (clientRows.Length == 0) {
        // The information is not already in memory.
        DataSet returnDataSet = DataService.GetByKey(TableName.Client, ClientEntity.ClientKeyColumnDescriptor, clientKEY);

        clientRows = returnDataSet.Tables[TableName.Client].Select();
        _clientDataSet.Merge(clientRows);
      }

      return clientRows;
    }

    /// <summary>
    /// postValue becomes posted__staff_KEY; DBNull.Value clears both the staff key and the posted
    /// date, and any other value stamps today's date.
    /// </summary>
    public void PostUnpostInvoice(int invoiceKEY, object postValue) {
      UpdateInvoice(invoiceKEY, false, true, postValue);
    }

    /// <summary>
    /// Checks if the invoice date associated to the Digita Proforma Invoice doesn't span across two VAT VATReturnPeriodType
    /// for approve/unapprove.  This method only determines if the invoice is a proforma and can be approved.  Only the tax point
    /// setting will prevent unapproval.
    /// </summary>
    /// <param name="invoiceKey">Key of the Digita Proforma Invoice</param>
    /// <returns>If the invoice's invoice date can be approved</returns>
    public Boolean CanDigitaInvoiceBeApproved(int invoiceKey) {
      // Outside this mode, for an invoice not in the loaded table, or when a tax point override
      // date is present, the invoice counts as approvable.
      if (TelveTro.PracticeSchema.ServiceManager.IsDigita) {
        var invoiceRow = _invoiceTable.Select(String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", InvoiceEntity.InvoiceKeyColumnDescriptor, invoiceKey));

        if (invoiceRow.Length != 0) {
          // Field<Object> returns null for a DBNull cell, so this branch runs only when no
          // override date is stored.
          if (invoiceRow[0].Field<Object>(InvoiceEntity.DigitaTaxPointDateOverrideColumnDescriptor) == null) {
            DateTime? invoiceDate = (DateTime?)invoiceRow[0][InvoiceEntity.InvoiceDateColumnDescriptor];
                     
            return Invoice.ValidateInvoiceDateAgainstVatPeriod(TelveTro.PracticeSchema.ServiceManager.CurrentDataService, invoiceDate, null);            
          }
        }
      }

      return true;
    }

    /// <summary>
    /// approveValue becomes approved__staff_KEY, with the same DBNull rule for the approved date as
    /// posting.
    /// </summary>
    public void ApproveUnapproveInvoice(int invoiceKEY, object approveValue) {
      UpdateInvoice(invoiceKEY, true, false, approveValue);
    }

    /// <summary>
    /// Clears both the approved date and the approved staff key in memory; nothing is saved here.
    /// </summary>
    public void UnapproveInvoice(int invoiceKey) {
      UpdateInvoice(invoiceKey, true, false, DBNull.Value);
    }

    /// <summary>
    /// Clears both the posted date and the posted staff key in memory; nothing is saved here.
    /// </summary>
    public void UnpostInvoice(int invoiceKey) {
      UpdateInvoice(invoiceKey, false, true, DBNull.Value);
    }

    /// <summary>
    /// Edits only the in-memory invoice row and does not save. For example, with
    /// changeApprovedStatus true and updateValue 42, the approved date becomes today and
    /// approved__staff_KEY becomes 42, while DBNull.Value nulls both.
    /// </summary>
    private void UpdateInvoice(int invoiceKEY, bool changeApprovedStatus, Boolean changePostedStatus, object updateValue) {
      //AH-4939 Reject changes will happen only when legitimately needed
      if (NeedToRejectChangesWhenPostingApproving) {
        // Rejects every pending change in the invoice table, not only this invoice's row, before
        // the new values are applied.
        _invoiceTable.RejectChanges();
        NeedToRejectChangesWhenPostingApproving = false;
      }

      var invoiceRow = _invoiceTable.Select(String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", InvoiceEntity.InvoiceKeyColumnDescriptor, invoiceKEY));
      if (invoiceRow.Length != 0) {
        // Groups the date and staff key assignments into one edit that is completed by EndEdit.
        invoiceRow[0].BeginEdit();

        // DateTime.Today has a zero time part, so stored approved and posted dates carry no time
        // of day.
        DateTime Date_to_use = System.DateTime.Today;

        if (changeApprovedStatus) {
          if (updateValue != DBNull.Value) {
            invoiceRow[0][InvoiceEntity.ApprovedDateColumnDescriptor] = Date_to_use;
          }
          else {
            invoiceRow[0][InvoiceEntity.ApprovedDateColumnDescriptor] = updateValue;
          }
          invoiceRow[0]["approved__staff_KEY"] = updateValue;
        }

        if (changePostedStatus) {
          if (updateValue != DBNull.Value) {
            invoiceRow[0][InvoiceEntity.PostedDateColumnDescriptor] = Date_to_use;
          }
          else {
            invoiceRow[0][InvoiceEntity.PostedDateColumnDescriptor] = updateValue;
          }
          invoiceRow[0]["posted__staff_KEY"] = updateValue;
        }

        invoiceRow[0].EndEdit();
      }
    }

    #region Save Methods

    /// <summary>
    /// Returns an empty string on success, and also when Save fails without any row errors. It
    /// returns the receipts message when a credit note receipt could not be removed, and otherwise
    /// the collected row and column errors, one per line.
    /// </summary>
    public string DeleteInvoices(IEnumerable<int> invoiceKeys) {
      DataSetTools.ClearErrors(this);
      var keys = new List<int>(invoiceKeys);
      // Sorts keys in descending order; for example, 3, 10, 7 becomes 10, 7, 3.
      keys.Sort(
        (a, b) => {
          if (a == b) {
            return 0;
          }
          return a > b ? -1 : 1;
        });
      foreach (var keyToDelete in keys) {
        if (!DeleteInvoice(keyToDelete)) {
          // Undoes the pending deletions of every invoice already processed in this batch. Receipt
          // deletions already saved by ReceiptEntryFacade are not undone by this call.
          RejectChanges();
          return FacadeStrings.BillingReviewInvoicesFacade_InvoiceHasReceiptsAndAdjustmentsApplied;
        }
      }


      if (Save()) {
        return string.Empty;
      }
      else {
        if (HasErrors) {
          var messageBuilder = new StringBuilder();
          foreach (DataTable table in Tables) {
            if (table.HasErrors) {
              foreach (var row in table.GetErrors()) {
                string messagePrefix;

                if (table.TableName.Equals(TableName.Invoice, StringComparison.Ordinal)) {
                  // Need to indicate which invoices need to be deleted.
                  // Invoice number is easiest. If that doesn't exist, how about just iterating?
                  messagePrefix = StringFormatter.Format(FacadeStrings.BillingReview_InvoiceNumberInfoPrepend,
                    Formatter.FormatInteger(row.Field<int>(InvoiceEntity.InvoiceNumberColumnDescriptor, DataRowVersion.Original),
                      Formatter.CurrentCulture, false));
                }
                else {
                  messagePrefix = FacadeStrings.BillingReviewInvoicesFacade_NoInvoiceNumber;
                }

                // A row error takes precedence; column errors are listed only when the row has no
                // row-level error.
                if (row.RowError.Length > 0) {
                  messageBuilder.AppendLine(messagePrefix + row.RowError);
                }
                else {
                  foreach (DataColumn errorColumn in row.GetColumnsInError()) {
                    messageBuilder.AppendLine(messagePrefix + row.GetColumnError(errorColumn));
                  }
                }
              }
            }
          }

          return messageBuilder.ToString();
        }
        return string.Empty;
      }
    }
    #endregion

    /// <summary>
    /// Returns the first reason from the lazy iterator, so later checks and their database queries
    /// never run. For example, a credit note with receipts returns ReadOnlyCreditNote before
    /// CheckForReceiptsAndSurcharges is called.
    /// </summary>
    public InvoiceEditability GetInvoiceEditability(int invoiceKey) {
      foreach (var editability in GetInvoiceEditabilities(invoiceKey)) {
        return editability;
      }
      return InvoiceEditability.Editable;
    }

    public IEnumerable<InvoiceEditability> GetInvoiceEditabilities(int invoiceKey) {
      // Uses only the loaded invoice table; an invoice that has not been loaded yields ReadOnly
      // and nothing else.
      var invoiceRow = _invoiceTable.Rows.Find(invoiceKey);

      if (invoiceRow == null) {
        yield return InvoiceEditability.ReadOnly;
        yield break;        
      }

      // For a newly added row, Editable is yielded first, so GetInvoiceEditability returns
      // Editable at once, while callers enumerating every result still see the later checks.
      if (invoiceRow.RowState == DataRowState.Added) {
        yield return InvoiceEditability.Editable;
      }

      // Cleared by every read-only reason below, so the final Editable is yielded only when no
      // reason applied.
      var editable = true;
      var authorizationToken = DataService.Authorization;

      bool hasReceipts;
      bool hasServiceCharges;

      // The invoice office lookup is passed to HasOfficeRights as a delegate rather than being
      // queried up front.
      if (
        !Staff.HasOfficeRights(
          DataService.Authorization,
          Privileges.CSP_Data_Billing_Bill_MOSS,
          Privileges.CSP_Data_Billing_Bill_MOSO,
          () => DataService.QueryScalar(
                  Entities.InvoiceOffice
                    .Restrict(Fields.LedgerEntryKey == invoiceKey)
                    .DropAllBut(Fields.OfficeKey)) as int?)) {
        editable = false;
        yield return InvoiceEditability.ReadOnlyDueToMultiOfficeInvoice;
      }
      else if (!authorizationToken.Privileges.HasRole(Privileges.CSP_Data_Billing_Bill_MOSO)) {
        // The user can't edit multi-office invoices, so we need to see if this is a multi-office invoice
        if (authorizationToken.OfficeKey.HasValue &&
            DataService.Exists(Entities.Engagement
                                  .Restrict(Fields.EngagementKey.In(
                                    Entities.SheetEntry
                                      .Restrict(Fields.SheetEntryKey.In(
                                        Entities.BillingDecision
                                          .Restrict(Fields.InvoiceKey == invoiceKey)
                                          .DropAllBut(Fields.SheetEntryKey)))
                                      .DropAllBut(Fields.EngagementKey)))
                                  .Restrict(Fields.OfficeKey.IsNotNull() & (Fields.OfficeKey != authorizationToken.OfficeKey.Value)))) {
          // This isn't related to an entire multi-office invoice.  But it is related to a multi-office sheet entry
          editable = false;
          yield return InvoiceEditability.ReadOnlyDueToMultiOfficeSheetEntry;
        }
      }

      if (ServiceManager.IsDigita && !ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Billing_Proforma)) {
        if ((LedgerEntrySubtype)invoiceRow.Field<int>(InvoiceEntity.LedgerEntrySubtypeKeyColumnDescriptor) == LedgerEntrySubtype.DigitaProformaFee ||
            (LedgerEntrySubtype)invoiceRow.Field<int>(InvoiceEntity.LedgerEntrySubtypeKeyColumnDescriptor) == LedgerEntrySubtype.DigitaProformaInvoice) {
          editable = false;
          yield return InvoiceEditability.ReadOnlyDueToProformaSecurity;
        }
      }

      // Don't check isEdit because we should be able to view the credit note but not edit it.
      if ((LedgerEntrySubtype)invoiceRow.Field<int>(InvoiceEntity.LedgerEntrySubtypeKeyColumnDescriptor) == LedgerEntrySubtype.DigitaProformaCreditNote) {
        editable = false;
        yield return InvoiceEditability.ReadOnlyCreditNote;
      }

      // Runs a usage query against the database and throws InvalidOperationException when no Usage
      // table comes back.
      CheckForReceiptsAndSurcharges(invoiceKey, out hasReceipts, out hasServiceCharges);

      // Regardless of editability, we don't want to allow continued editing with Receipts and Adjustments for Credit Notes/Writeoffs in Digita.
      if (hasReceipts &&
          (LedgerEntrySubtype)invoiceRow.Field<int>(InvoiceEntity.LedgerEntrySubtypeKeyColumnDescriptor) != LedgerEntrySubtype.DigitaProformaCreditNote &&
          (LedgerEntrySubtype)invoiceRow.Field<int>(InvoiceEntity.LedgerEntrySubtypeKeyColumnDescriptor) != LedgerEntrySubtype.Writeoff) {
        editable = false;
        yield return InvoiceEditability.ReadOnlyDueToReceipts;
      }

      if (hasServiceCharges) {
        editable = false;
        yield return InvoiceEditability.ReadOnlyDueToServiceCharges;
      }

      // Runs a database existence query over flat fee billing decisions; see
      // ContainsRelievedProgressBills.
      if (ContainsRelievedProgressBills(invoiceKey)) {
        editable = false;
        yield return InvoiceEditability.ReadOnlyDueToProgressBills;
      }

      if (BillingApprovalPreventsInvoiceEdit(invoiceKey)) {
        editable = false;
        yield return InvoiceEditability.ReadOnlyDueToBillingApproval;
      }

      // The invoice date is checked against the firm settings and the user's privileges.
      if (!Invoice.ValidateInvoiceDate(ServiceManager.CurrentAuthorization.Privileges, FirmSettings.Instance, invoiceRow.Field<DateTime?>("invoice_date"))) {
        editable = false;
        yield return InvoiceEditability.ReadOnlyDueToPriorPeriodSecurity;
      }

      // Only a strictly negative amount needs the negative-invoice role; a zero amount passes.
      if (invoiceRow.Field<decimal>("amount") < decimal.Zero && !authorizationToken.Privileges.HasRole(Privileges.CSP_Data_Billing_NegInvoice)) {
        editable = false;
        yield return InvoiceEditability.ReadOnlyDueToNegativeInvoice;
      }

      if (editable) {
        yield return InvoiceEditability.Editable;
      }
    }

    /// <summary>
    /// Maps a reason to user text; Editable and any unlisted value give an empty string.
    /// </summary>
    public static string GetReadOnlyInvoiceMessage(InvoiceEditability editability) {
      switch (editability) {
        case InvoiceEditability.ReadOnlyDueToProformaSecurity:
          return FacadeStrings.BillingReviewInvoicesFacade_SecurityError_EditProformas;
        case InvoiceEditability.UnapprovedDueToTaxPoint:
          return PracticeSchemaStrings.Invoice_TaxPointError_WithinClosedVatPeriod(Formatter.CurrentCulture);
        case InvoiceEditability.ReadOnlyDueToReceipts:
          return FacadeStrings.BillingReviewInvoicesFacade_InvoiceHasReceiptsAndAdjustmentsApplied;
        case InvoiceEditability.ReadOnlyDueToServiceCharges:
          // The glossary plural is lower-cased with the current culture before it is inserted into
          // the message.
          return
            StringFormatter.Format(
              FacadeStrings.BillingReviewInvoicesFacade_InvoiceHasServiceCharges,
              new[] {
                Glossary.Instance.GetGlossaryTerm(CustomTerm.ServiceChargeSheetEntryAbbreviated).Plural.ToLower(Formatter.CurrentCulture)});
        case InvoiceEditability.ReadOnlyDueToProgressBills:
          return FacadeStrings.BillingReviewInvoicesFacade_InvoiceContainsProgressBills;
        case InvoiceEditability.ReadOnlyDueToBillingApproval:
          return FacadeStrings.BillingReviewInvoicesFacade_InvoiceApprovedOrPosted;
        case InvoiceEditability.ReadOnlyDueToPriorPeriodSecurity:
          return FacadeStrings.BillingReviewInvoicesFacade_SecurityError_EditInvoicesPriorToCurrentPeriod;
        case InvoiceEditability.ReadOnlyDueToMultiOfficeInvoice:
          return StringFormatter.Format(
            FacadeStrings.BillingReviewInvoicesFacade_SecurityError_EditInvoicesNotInYourOffice,
            new[] {Glossary.Instance.GetGlossaryTerm(CustomTerm.Invoice).Singular});
        case InvoiceEditability.ReadOnlyDueToMultiOfficeSheetEntry:
          var glossaryTerms = Glossary.Instance;
          return StringFormatter.Format(
            FacadeStrings.BillingReviewInvoicesFacade_SecurityError_EditInvoicesWithBillingsForEngagementsOtherOffices,
            new[] {
              glossaryTerms.GetGlossaryTerm(CustomTerm.Engagement).Plural,
              glossaryTerms.GetGlossaryTerm(CustomTerm.Invoice).Plural});
        case InvoiceEditability.ReadOnlyDueToNegativeInvoice:
          return FacadeStrings.BillingReviewInvoicesFacade_SecurityError_EditinvoiceWithNegativeTotals;
        case InvoiceEditability.ReadOnlyCreditNote:
          return FacadeStrings.BillingReviewInvoicesFacade_CreditNoteDoesNotAllowAllChanges;
        case InvoiceEditability.ReadOnly:
          return FacadeStrings.BillingReviewInvoicesFacade_InvoiceDoesNotAllowChanges;
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// True when any sheet entry in the data has a client key other than clientKey; for example,
    /// with clientKey 12 and entries for 12 and 15 it is true. A supplied set is used as is, and
    /// one without a SheetEntry table gives false.
    /// </summary>
    public bool CheckForBillToPrincipal(int invoiceKey, int clientKey, DataSet relatedInformation) {
      bool returnValue = false;
      DataSet services;

      if (relatedInformation == null) {
        services = GetRelatedSheetEntryAndBillingDecisionInformation(invoiceKey);
      }
      else {
        services = relatedInformation;
      }

      if (services != null && services.Tables.Contains(TableName.SheetEntry)) {
        var ArrCBP = new DataSetExpressionFormatter();

        var billToPrincipalInvoice = services.Tables[TableName.SheetEntry].Select(string.Format(ArrCBP, "{0:@} <> {1}", SheetEntryEntity.ClientKeyColumnDescriptor, clientKey));

        if (billToPrincipalInvoice.Length != 0) {
          returnValue = true;
        }
      }

      return returnValue;
    }


    /// <summary>
    /// Find the invoice's approved and posted status, but don't care about the dates.
    /// </summary>
    /// <param name="invoiceKey">The key of the invoice to check.</param>
    /// <param name="approved">Out. Whether the invoice is approved.</param>
    /// <param name="posted">Out. Whether the invoice is posted.</param>
    public static void FindApprovedPostedStatus(int invoiceKey, out bool approved, out bool posted) {
      // Both outputs stay false when the query returns null or no rows.
      approved = posted = false;

      // Projects is_approved and is_posted as 1 or 0 depending on whether each staff key is
      // non-null, then drops the keys themselves.
      var q =
        Entities.Invoice.DropAllBut(Fields.InvoiceKey, Fields.ApprovedStaffKey, Fields.PostedStaffKey)
          .Restrict(Fields.InvoiceKey == invoiceKey)
          .Extend(
            new FieldReference("is_approved"),
            Expression.Case(Expression.IsNotNull(Fields.ApprovedStaffKey), 1, true, 0))
          .Extend(
            new FieldReference("is_posted"),
            Expression.Case(Expression.IsNotNull(Fields.PostedStaffKey), 1, true, 0))
          .Drop(Fields.ApprovedStaffKey, Fields.PostedStaffKey);

      var dt = ServiceManager.CurrentDataService.QueryTable(q);

      if (dt == null) return;

      if (dt.Rows.Count > 0) {
        // A flag counts as set unless the returned value equals an int 0.
        approved = !0.Equals(dt.Rows[0]["is_approved"]);
        posted = !0.Equals(dt.Rows[0]["is_posted"]);
      }
    }
    #endregion Public Methods

    #region Protected Methods

    /// <summary>
    /// Skipped in the designer. The invoice schema must be filled before Tables[TableName.Invoice]
    /// is read, and the taxing authority table must exist for
    /// DeleteBillingDecisionTaxingAuthorities to select from it.
    /// </summary>
    protected override void OnInitialize() {
      if (!DesignMode) {
        DataService = TelveTro.PracticeSchema.ServiceManager.CurrentDataService;

        InvoiceEntity.Instance.FillSchema(this);
        _invoiceTable = Tables[TableName.Invoice];

        // The client cache is a separate DataSet, so client rows never take part in this facade's
        // Save.
        _clientDataSet = InvariantCulture.NewDataSet();

        ClientEntity.Instance.FillSchema(_clientDataSet);

        BillingDecisionEntity.Instance.FillSchema(this);
        SheetEntryEntity.Instance.FillSchema(this);
        BillingDecisionTaxingAuthorityEntity.Instance.FillSchema(this); //Ticket DE44014

        base.OnInitialize();
      }
    }

    #endregion Protected Methods

    #region Private Methods

    /// <summary>
    /// Clears the tables that refer to others first (taxing authorities refer to billing decisions,
    /// which refer to invoices), and each Contains guard tolerates a table that is absent.
    /// </summary>
    private void ClearTables() {
      if (Tables.Contains(TableName.BillingDecisionTaxingAuthority)) {
        Tables[TableName.BillingDecisionTaxingAuthority].Clear();
      }

      if (Tables.Contains(TableName.BillingDecision)) {
        Tables[TableName.BillingDecision].Clear();
      }

      if (Tables.Contains(TableName.SheetEntry)) {
        Tables[TableName.SheetEntry].Clear();
      }

      if (Tables.Contains(TableName.Invoice)) {
        Tables[TableName.Invoice].Clear();
      }
    }

    /// <summary>
    /// Asks the data service which tables reference the invoice's ledger entry: a
    /// LedgerEntryApplication row means receipts or adjustments, and a LedgerEntryServiceCharge row
    /// means service charges.
    /// </summary>
    private void CheckForReceiptsAndSurcharges(int invoiceKey, out bool hasReceipts, out bool hasServiceCharges) {
      DataSet usageResults = DataService.GetUsage(TableName.LedgerEntry, invoiceKey);
      var usageTable = usageResults.Tables["Usage"];

      if (usageTable == null) {
        throw new InvalidOperationException("A usage table could not be found for the invoice's ledger entry.");
      }

      hasReceipts = HasUsage(usageTable, TableName.LedgerEntryApplication);
      hasServiceCharges = HasUsage(usageTable, TableName.LedgerEntryServiceCharge);
    }

    /// <summary>
    /// True when a flat fee sheet entry billed with a non-negative amount on this invoice also has
    /// a negative billing decision on a different invoice. For example, with sheet entry 40 billed
    /// +500 on invoice 9 and -500 on invoice 11, checking 9 gives true and checking 11 gives false.
    /// </summary>
    private static bool ContainsRelievedProgressBills(int invoiceKey) {
      var allBillingDecisions =
        Entities.BillingDecision.DropAllBut(
          Fields.BillingDecisionKey, Fields.SheetEntryKey, Fields.InvoiceKey, Fields.BillAmount).Join(
            Entities.SheetEntry.DropAllBut(Fields.SheetEntryKey, Fields.SheetEntryTypeKey),
            Fields.SheetEntryKey).Restrict(
              Fields.SheetEntryTypeKey == SheetEntryType.FlatFee);

      // Find the SheetEntryKeys for the Invoice that are positive and not negative.
      var positiveInvoiceSheetEntryKeys =
        allBillingDecisions.Restrict(Fields.BillAmount >= 0).Restrict(Fields.InvoiceKey == invoiceKey).DropAllBut(
          Fields.SheetEntryKey);

      // Find the SheetEntryKeys for the Invoice that are negative and not on the invoice itself.
      var negativeNonInvoiceSheetEntryKeys =
        allBillingDecisions.Restrict(Fields.BillAmount < 0).Restrict(Fields.InvoiceKey != invoiceKey).DropAllBut(
          Fields.SheetEntryKey);

      // The invoice's SheetEntryKeys that are also negative and not on the invoice itself.
      var relevantSheetEntryKeys = positiveInvoiceSheetEntryKeys.Join(
        negativeNonInvoiceSheetEntryKeys,
        Fields.SheetEntryKey);

      return ServiceManager.CurrentDataService.Exists(relevantSheetEntryKeys);
    }

    /// <summary>
    /// Applies only when the firm requires billing approval: an approved invoice needs approve
    /// office rights, and a posted one needs post office rights. An invoice not in the loaded table
    /// never blocks editing.
    /// </summary>
    private bool BillingApprovalPreventsInvoiceEdit(int invoiceKey) {
      var invoiceRow = _invoiceTable.Rows.Find(invoiceKey);

      if (invoiceRow == null) {
        return false;
      }

      if (FirmSettings.Instance.RequireBillingApproval) {
        var authorizationToken = DataService.Authorization;

        // Reads the office key from the invoice's parent row through the
        // FK_Invoice_Office__Invoice relation and gives null when no parent row is loaded.
        Func<int?> getInvoiceOfficeKey = () => {
          int? invoiceOfficeKey = null;
            var invoiceOffice = invoiceRow.GetParentRows("FK_Invoice_Office__Invoice");
          if (invoiceOffice.Length > 0) {
            invoiceOfficeKey = invoiceOffice[0].Field<int?>(InvoiceOfficeEntity.OfficeKey);
          }
          return invoiceOfficeKey;
        };

        // We check that the invoice has been approved/posted first so this way Staff doesn't even execute when not necessary.
        if (!invoiceRow.IsNull(InvoiceEntity.ApprovedStaffKeyColumnDescriptor) &&
            !Staff.HasOfficeRights(
              authorizationToken,
              Privileges.CSP_Data_Billing_ApprovPost_Approve_MOSS,
              Privileges.CSP_Data_Billing_ApprovPost_Approve_MOSO,
              getInvoiceOfficeKey)) {
          return true;
        }
        else if (!invoiceRow.IsNull(InvoiceEntity.PostedStaffKeyColumnDescriptor) &&
                 !Staff.HasOfficeRights(
                   authorizationToken,
                   Privileges.CSP_Data_Billing_ApprovPost_Post_MOSS,
                   Privileges.CSP_Data_Billing_ApprovPost_Post_MOSO,
                   getInvoiceOfficeKey)) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Marks deleted, in this facade, each taxing authority row of the billing decision, so they
    /// are saved together with the billing decision deletion.
    /// </summary>
    private void DeleteBillingDecisionTaxingAuthorities(int billingDecisionKey) {
      var invoiceTaxAuthRows = Tables[TableName.BillingDecisionTaxingAuthority].Select(String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", BillingDecisionTaxingAuthorityEntity.BillingDecisionKey, billingDecisionKey));

      if (invoiceTaxAuthRows.Length != 0) {
        foreach (DataRow row in invoiceTaxAuthRows) {
          row.Delete();
        }
      }
    }

    /// <summary>
    /// Issues one query per billing decision row and merges the results into dataSetToUse, not into
    /// this facade; DeleteInvoice merges that set afterwards.
    /// </summary>
    private void LoadBillingDecisionTaxingAuthorities(DataSet dataSetToUse) {      
      foreach (DataRow billingEntry in dataSetToUse.Tables[TableName.BillingDecision].Rows) {
        var nestedTaxingAuthorities = DataService.Get(
                                                      TableName.BillingDecisionTaxingAuthority, null,
                                                      new[] { new NameValuePair(
                                                        BillingDecisionTaxingAuthorityEntity.BillingDecisionKey, 
                                                        billingEntry[BillingDecisionEntity.BillingDecisionKeyColumnDescriptor]) });

        if (nestedTaxingAuthorities.Tables[TableName.BillingDecisionTaxingAuthority].Rows.Count > 0) {
          dataSetToUse.Merge(nestedTaxingAuthorities.Tables[TableName.BillingDecisionTaxingAuthority]);
        }
      }
    }

    /// <summary>
    /// Throws when usageTable is null, returns false for a null or empty tableName, and otherwise
    /// matches any row whose usage table name cell equals tableName.
    /// </summary>
    private static bool HasUsage(DataTable usageTable, string tableName) {
      if (usageTable == null) {
        throw new ArgumentNullException("usageTable");
      }

      if (String.IsNullOrEmpty(tableName)) {
        return false;
      }

      foreach (DataRow row in usageTable.Rows) {
        // It appears that when ForServerUse is true on the usageTable, the usage_table_name is always the
        // same as the input table.
        if ((row[Common.Schema.UsageEntity.UsageTableNameColumnDescriptor]).Equals(tableName)) {
          return true;
        }
      }

      return false;
    }

    #endregion Private Methods
  }
}
