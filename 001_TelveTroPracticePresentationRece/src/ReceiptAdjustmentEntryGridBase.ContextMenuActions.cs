/*
 * Holds the context-menu handlers of the receipt and adjustment grid: applying all open credits,
 * print preview, spell-checking comments, deleting entries, and querying and showing card
 * submittal results. Each handler reads its target from the grid's selection, from ActiveRow, or
 * from the _creditCardRow field. Print preview sets the _isPrintPreviewingGrid flag, and
 * OnBeforeSortChange reads that flag to block sorting while the preview runs. The results dialog
 * works in steps: GetCCSubmittalResults finds the ledger entry key, GetSanitizedData loads the
 * submittal rows and builds two line lists, and AnalyzeResponse turns the stored error and
 * response codes into one readable message.
 */
namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    #region -- Using Directives ----------------------------------------------
    using TelveTro.Common;
    using TelveTro.Common.Controls;
    using TelveTro.Common.Controls.Grid;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Glossary;
    using TelveTro.Common.Log;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;
    using TelveTro.Practice.Controls;
    using TelveTro.Practice.Core.Facade;
    using TelveTro.Practice.Presentation.Setup;
    using Infragistics.Win.UltraWinGrid;
    using JetBrains.Annotations;
    using System;
    using System.Collections;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using TelveTro.Practice.Controls.Extensions;

    #endregion

    public partial class ReceiptAdjustmentEntryGridBase : CommonAccessGrid, ITranslator
    {
        /// <summary>
        /// Asks for confirmation first and does nothing unless the user answers Yes. It then
        /// applies open credits and shows one of three outcomes: a reported error (information box
        /// plus warning log), a thrown exception (error box plus log), or success after refreshing
        /// the hosting view.
        /// </summary>
        private void ApplyAllOpenCredits_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, StringFormatter.Format(ReceiptEntryStrings.ApplyOpenCredits_InitialPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Clients).Plural), ReceiptEntryStrings.Grid_ContextMenu_ApplyAllOpenCreditsMenuItemText, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            // The model is created outside the busy-indicator delegate so that HasErrors and
            // ErrorMessage can be read after that call returns.
            ApplyOpenItemsModel results = new ApplyOpenItemsModel();

            try
            {
                ThreadTools.CallWithModalBusyIndicator(
                    delegate
                    {
                        results.ApplyAllOpenCredits();
                    }
                );


                // An error here is reported by the model, not thrown, so the user gets an
                // information icon rather than the error icon used in the catch block.
                if (results.HasErrors)
                {
                    MessageBox.Show(this, StringFormatter.Format(ReceiptEntryStrings.ApplyOpenCreditsError, results.ErrorMessage), ReceiptEntryStrings.Grid_ContextMenu_ApplyAllOpenCreditsMenuItemText, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Logger.Warning(results.ErrorMessage);
                }
                else
                {
                    // Walks up the parent chain and refreshes only the first ancestor that is
                    // either a ReceiptAdjustmentEntryControl or an OverviewControl. If neither is
                    // found, nothing is refreshed, but the success message is still shown.
                    for (Control control = Parent; control != null; control = control.Parent)
                    {
                        ReceiptAdjustmentEntryControl p = control as ReceiptAdjustmentEntryControl;
                        if (p != null)
                        {
                            p.RefreshData();
                            break;
                        }

                        OverviewControl overv = control as OverviewControl;
                        if (overv != null)
                        {
                            overv.RefreshData();
                            break;
                        }
                    }

                    MessageBox.Show(this, ReceiptEntryStrings.ApplyOpenCredits_SuccessMessage, ReceiptEntryStrings.Grid_ContextMenu_ApplyAllOpenCreditsMenuItemText, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                // Catches anything thrown while applying the credits, including inside the
                // busy-indicator call, so the failure reaches the user instead of escaping the
                // click handler.
                MessageBox.Show(this, StringFormatter.Format(ReceiptEntryStrings.ApplyOpenCreditsError, ex.Message), ReceiptEntryStrings.Grid_ContextMenu_ApplyAllOpenCreditsMenuItemText, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger.Warning(ex);
            }
        }

        private void PrintGrid_Click(object sender, EventArgs e)
        {
            // The flag is set to true for the duration of the using block, which covers the whole
            // preview call, so sorting is blocked while the preview is built.
            using (_isPrintPreviewingGrid.BoundTo(true))
            {
                this.PrintPreviewSafely(RowPropertyCategories.None);
            }
        }

        protected override void OnBeforeSortChange(BeforeSortChangeEventArgs e)
        {
            // Cancels any sort change while a print preview runs, so the previewed rows keep their
            // order. The base handler is still called in both cases.
            if (_isPrintPreviewingGrid.Value)
                e.Cancel = true;
            base.OnBeforeSortChange(e);
        }

        private void SpellCheck_Click(object sender, EventArgs e)
        {
            // Only top-level Rows are visited. Rows without a bound object, without cells, or with
            // Disabled activation are skipped, so their comments are never offered for correction.
            if (Rows == null) return;
            foreach (UltraGridRow row in Rows)
            {
                if (row.ListObject != null && row.Cells != null
                    && row.Activation != Activation.Disabled)
                {
                    bool updateRow = false;
                    foreach (UltraGridCell cell in row.Cells)
                    {
                        // DBNull and empty values are skipped before the spell-check dialog opens,
                        // so it only appears for text that actually exists in the two comment
                        // columns.
                        if (cell.Value != DBNull.Value)
                        {
                            if (cell.Column.Key == "comments" ||
                                cell.Column.Key == "internal_comments")
                            {
                                if (cell.Value.ToString().Length > 0)
                                {
                                    string newComment = TelveTro.Common.Controls.SpellCheck.SpellCheckDialog.CheckSpelling(cell.Value.ToString());
                                    // A cell is written only if the dialog returned different
                                    // text, so unchanged comments do not mark the row dirty.
                                    if (cell.Value.ToString() != newComment)
                                    {
                                        cell.Value = newComment;
                                        updateRow = true;
                                    }
                                }
                            }
                        }
                    }

                    // Update runs at most once per row, even when both comment cells changed,
                    // which commits both edits together.
                    if (updateRow)
                        row.Update();
                }
            }
        }

        private void DeleteEntry_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, ReceiptEntryStrings.ReceiptEntry_DeleteReceipt_InitialPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            // Make a list of the row indexes that are selected
            ArrayList selList = new ArrayList();
            // Indexes are collected from the bottom up. For example, with rows 1 and 3 selected,
            // selList holds 3 then 1. The loop below only tests membership, so this order does not
            // affect which rows are deleted.
            for (int i = Rows.Count - 1; i >= 0; i--)
            {
                UltraGridRow row = Rows[i];
                if (row.Selected)
                {
                    selList.Add(i);
                }
            }

            // If none are selected they how are we going to know which one to
            // delete?
            if (selList.Count == 0)
            {
                // Get the active row or the row under the mouse cursor
                UltraGridRow targetRow = ActiveRow;
                UltraGridCell cell;
                if (targetRow == null)
                {
                    // When a cell is hit only the cell is returned, so its row is taken from it.
                    GetRowAndCellFromPoint(out targetRow, out cell);
                    // GetRowAndCellFromPoint is only reached when ActiveRow is null, so its
                    // fallback to ActiveRow returns nothing here. Only a row or cell under the
                    // mouse, or the ActiveCell, can supply the target.
                    if (targetRow == null && cell != null)
                        targetRow = cell.Row;
                }

                // If we got a row, figure out its index
                if (targetRow != null)
                {
                    // The row's index is found by reference so that both paths, selection and
                    // single target, feed the same index-based deletion loop.
                    for (int i = 0; i < Rows.Count; i++)
                    {
                        if (Rows[i] == targetRow)
                        {
                            selList.Add(i);
                            break;
                        }
                    }
                }
            }

            // Refuse to delete entries whose applications relate to a proforma.
            if (BrandManager.BrandId == "DPM")
            {
                // Every selected row is checked before any row is deleted. If even one related
                // application references a proforma entry, the whole deletion is refused and
                // nothing is removed.
                for (int row = Rows.Count - 1; row >= 0; row--)
                {
                    if (selList.Contains(row))
                    {
                        UltraGridRow parentRow;
                        if (Rows[row].HasParent())
                        {
                            parentRow = Rows[row].ParentRow;
                        }
                        else
                        {
                            parentRow = Rows[row];
                        }

                        // A fresh facade is created and initialized for each selected row, and
                        // only the applications of that row's ledger entry are loaded into it.
                        ReceiptEntryFacade _facade = new ReceiptEntryFacade();
                        _facade.Initialize();
                        // Child rows are checked against their parent's ledger_entry_KEY, because
                        // the parent row is the one that gets deleted.
                        int ledgerEntryKey = (int)parentRow.Cells["ledger_entry_KEY"].Value;
                        _facade.LoadLedgerEntryApplications(ledgerEntryKey);
                        foreach (DataRow dr in _facade.LedgerEntryTable.Rows)
                        {
                            if (dr["digita_proforma__ledger_entry_KEY"] != DBNull.Value )
                            {
                                MessageBox.Show(this, ReceiptEntryStrings.ReceiptEntry_DeleteReceipt_ProformaRelated , BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                return;
                            }
                        }
                    }
                }
            }

            // Deletes from the highest index down, so removing a row never shifts the index of a
            // row still waiting in selList. For example, with indexes 3 and 1, removing row 3
            // leaves row 1 where it was.
            for (int row = Rows.Count - 1; row >= 0; row--)
            {
                if (selList.Contains(row))
                {
                    UltraGridRow parentRow;
                    if (Rows[row].HasParent())
                    {
                        parentRow = Rows[row].ParentRow;
                    }
                    else
                    {
                        parentRow = Rows[row];
                    }
                    // Passing false deletes the row without the grid's own prompt, because
                    // confirmation was already asked at the start of the handler.
                    parentRow.Delete(false);
                }
            }
        }

        /// <summary>
        /// Both outputs are always assigned. Either both are null (nothing found, or no UI element
        /// under the cursor), or exactly one is set: a cell is preferred over a row, and ActiveCell
        /// is tried before ActiveRow.
        /// </summary>
        private void GetRowAndCellFromPoint(out UltraGridRow row, out UltraGridCell cell)
        {
            UltraGridCell targetCell = null;
            UltraGridRow targetRow = null;
            // Get the mouse position in the grid coordinates.
            Point pt = PointToClient(Cursor.Position);
            // Get the UIElement at the given point.
            Infragistics.Win.UIElement elemUnderMouse = DisplayLayout.UIElement.ElementFromPoint(pt);
            // If an element is found, look for a cell
            if (elemUnderMouse != null)
            {
                // A cell hit leaves targetRow null, so callers must take the row from the cell, as
                // DeleteEntry does.
                targetCell =
                    (UltraGridCell)elemUnderMouse.GetContext(typeof(UltraGridCell));
                if (targetCell == null)
                    targetRow =
                        (UltraGridRow)elemUnderMouse.GetContext(typeof(UltraGridRow));
                //if neither one is found, get the active cell or row
                if ((targetRow == null) && (targetCell == null))
                {
                    targetCell = ActiveCell;
                    if (targetCell == null)
                        targetRow = ActiveRow;
                }
            }
            cell = targetCell;
            row = targetRow;
        }

        /// <summary>
        /// Returns early when there is no active row or its bound row is missing. The submittal
        /// itself is then run from the _creditCardRow field, not from the active row.
        /// </summary>
        private void ResubmitCreditCard_Click(object sender, EventArgs e)
        {
            UltraGridRow targetRow = ActiveRow;
            DataRow drData = null;

            if (targetRow != null)
                drData = (targetRow.ListObject as DataRowView).Row;

            if (drData == null)
            {
                return;
            }

            RunCreditCardSubmittal((_creditCardRow.ListObject as DataRowView).Row, null);
        }

        /// <summary>
        /// Fetches the latest transaction status for the active row's ledger entry. It shows an
        /// information box when no status comes back and an error box when the web service raises a
        /// SOAP fault. In both non-fault cases the row's selector icon is redrawn afterwards.
        /// </summary>
        private void GetTransactionResults_Click(object sender, EventArgs e)
        {
            DataRowView row = ActiveRow.ListObject as DataRowView;

            if (row == null)
            {
                return;
            }

            // ledger_entry_KEY is unboxed directly as int, so the bound row must hold a non-null
            // integer in that column.
            int ledgerEntryKey = (int)row.Row["ledger_entry_KEY"];

            try
            {
                if (!UpdateTransactionResults(ledgerEntryKey))
                {
                    MessageBox.Show(this, ReceiptEntryStrings.CSPayment_NoResultsErrorMessage, BrandManager.GetString("CS_Payment", Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                //  Update the status icon based on the new information.
                SetRowSelectorIcon(ActiveRow);
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                string cspayment = BrandManager.GetString("CS_Payment", Formatter.CurrentUICulture);
                MessageBox.Show(this, StringFormatter.Format(ReceiptEntryStrings.CSPayment_FailedToReceiptTransactionResultsErrorMessage, cspayment, ex.Message), cspayment, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns true only when a status came back. In that case the submittal indicator for the
        /// entry has already been updated, and false tells the caller to show the no-results
        /// message.
        /// </summary>
        private bool UpdateTransactionResults(int ledgerEntryKey)
        {
            // The status is nullable so that "no result" can be told apart from any real
            // SubmittalStatus value. The delegate assigns it through the captured variable, and it
            // is read only after the busy-indicator call returns.
            SubmittalStatus? status = null;

            ThreadTools.CallWithModalBusyIndicator(delegate
            {
                status = SubmittalManager.GetTransactionResults(
                    PracticeLicenseService.LicenseServiceInstance.FirmId,
                    ledgerEntryKey);
            });

            if (status == null)
                return false;

            UpdateSubmittalStatusIndicator(ledgerEntryKey, (SubmittalStatus)status);

            return true;
        }

        /// <summary>
        /// Hands the active row's data to the facade to resolve the communication error, then marks
        /// the entry's indicator as Approved without asking for the transaction status again.
        /// </summary>
        private void ResolveCommunicationError_Click(object sender, EventArgs e)
        {
            UltraGridRow targetRow = ActiveRow;
            DataRow drData = null;

            if (targetRow != null)
                drData = (targetRow.ListObject as DataRowView).Row;

            if (drData == null)
            {
                return;
            }

            _facade.ResolveCommunicationError(this.Parent, drData);

            UpdateSubmittalStatusIndicator((int)drData["ledger_entry_KEY"], SubmittalStatus.Approved);
        }

        /// <summary>
        /// Approved returns an empty message before any result column is read. Otherwise errorcode
        /// is checked first, and responsecode is looked at only when errorcode is "0".
        /// </summary>
        private static string AnalyzeResponse(SubmittalStatus status, DataRow lesrRow)
        {
            if (status == SubmittalStatus.Approved)
                return "";

            // All three result columns are cast straight to string, so the result row must hold
            // string values in them.
            string errorCode = (string)lesrRow["errorcode"];
            string respCode = (string)lesrRow["responsecode"];
            string resp = (string)lesrRow["response"];

            // For example, errorcode "0" with responsecode "-57" gives the amount-invalid message,
            // while errorcode "0" with a response code not listed below returns the raw response
            // text.
            if (errorCode == "0")
            {
                //  -35 - Credit Card is not valid
                if (respCode == "-35")
                {
                    return StringFormatter.Format(ReceiptEntryStrings.InterceptErrorMessage_CreditCardNotValid_35, resp);
                }
                //  -37 - Communication Issue
                else if (respCode == "-37")
                {
                    return ReceiptEntryStrings.InterceptErrorMessage_CommunicationIssue_37;
                }
                //  -57 - Amount is Invalid
                else if (respCode == "-57")
                {
                    return ReceiptEntryStrings.InterceptErrorMessage_AmountInvalid_57;
                }
                //  -84 - Transaction Already Submitted
                else if (respCode == "-84")
                {
                    return ReceiptEntryStrings.InterceptErrorMessage_TransactionAlreadySubmitted_84;
                }
                //  -93 - This merchant account is not allowed to process blind credits
                else if (respCode == "-93")
                {
                    return ReceiptEntryStrings.InterceptErrorMessage_BlindCreditsNotAllows_93;
                }
                //  -108 - Invalid transaction ID
                else if (respCode == "-108")
                {
                    return ReceiptEntryStrings.InterceptErrorMessage_InvalidTransactionID_108;
                }
                //  -112 - Amount greater than the original transaction.
                else if (respCode == "-112")
                {
                    return ReceiptEntryStrings.InterceptErrorMessage_InvalidAmount_112;
                }
                else
                {
                    return resp;
                }
            }

            //  -1 - Server Error
            else if (errorCode == "-1")
            {
                return ReceiptEntryStrings.InterceptFirstLevelErrorMessage_ServerUnavailable_1;
            }

            //  -96 - Insufficient permissions
            else if (errorCode == "-96")
            {
                return ReceiptEntryStrings.InterceptFirstLevelErrorMessage_InsufficientPermission_96;
            }

            //  -98 - Incorrect Login Password
            else if (errorCode == "-98")
            {
                return ReceiptEntryStrings.InterceptFirstLevelErrorMessage_IncorrectLoginPassword_98;
            }

            //  -99 - Missing Information
            else if (errorCode == "-99")
            {
                return ReceiptEntryStrings.InterceptFirstLevelErrorMessage_MissingInformation_99;
            }

            // -9999 - Success (intentionally returning an empty string)
            else if (errorCode == "-9999")
            {
                // An empty string here adds a blank line to the sanitized list rather than a
                // message.
                return string.Empty;
            }
            else
            {
                // Any errorcode not matched above, such as a code this method does not list, falls
                // through to the unrecognized-response message.
                return ReceiptEntryStrings.InterceptFirstLevelErrorMessage_UnrecognizedResponse_9999;
            }
        }

        /// <summary>
        /// parsed fills the dialog's main text and raw fills its details section.
        /// </summary>
        private void ViewResults_Click(object sender, EventArgs e)
        {
            ArrayList raw, parsed;

            // Both lists come back null when _creditCardRow or its bound row is missing, and the
            // ToArray calls below assume they were filled.
            GetCCSubmittalResults(out raw, out parsed);

            ShowHideDetailsForm.Show(
                this,
                (string[])parsed.ToArray(typeof(string)),
                (string[])raw.ToArray(typeof(string)),
                ReceiptEntryStrings.ViewResultsDialog_Title
                );
        }

        /// <summary>
        /// Builds one query from the ledger entry, its submittal, the optional card and card type
        /// (left joins), and the submittal result (inner join), trimming columns to those listed.
        /// It returns the single row the data service yields for that entry key.
        /// </summary>
        private static DataRow GetCCSubmittalResults(int ledgerEntryKey, [NotNull] ICommonDataService dataService)
        {
            Expression query =
                Entities.LedgerEntry.DropAllBut(
                        Fields.LedgerEntryKey, Fields.Amount, Fields.ClientClientId, Fields.GalsaVelscription)
                    .Join(Entities.LedgerEntrySubmittal, Fields.LedgerEntryKey)
                    .Restrict(Fields.LedgerEntryKey == ledgerEntryKey)
                    .DropAllBut(
                        Fields.LedgerEntryKey, Fields.UpdateDateUtc, Fields.OrderNumber, Fields.Amount, Fields.CreditCardKey, Fields.ClientClientId, Fields.GalsaVelscription)
                    .LeftJoin(
                        Entities.CreditCard
                        .DropAllBut(Fields.CreditCardKey, Fields.CardholderName, Fields.ExpirationMonth, Fields.ExpirationYear, Fields.CreditCardTypeKey),
                        Fields.CreditCardKey
                    )
                    .LeftJoin(Entities.CreditCardType, Fields.CreditCardTypeKey)
                    .Join(Entities.LedgerEntrySubmittalResult
                        .DropAllBut(Fields.LedgerEntryKey, Fields.Approvalcode, Fields.Transactionid),
                        Fields.LedgerEntryKey
                    );

            return dataService.QueryRow(query);
        }

        /// <summary>
        /// Both outputs start as null and stay null unless _creditCardRow has a bound data row. The
        /// ledger entry type is read from the grid cell, not from the data row.
        /// </summary>
        private void GetCCSubmittalResults(out ArrayList raw, out ArrayList sanitized)
        {
            raw = null;
            sanitized = null;

            UltraGridRow targetRow = _creditCardRow;
            DataRow drData = null;

            if (targetRow != null)
                drData = (targetRow.ListObject as DataRowView).Row;

            if (drData == null)
            {
                return;
            }

            int ledgerEntryKey = (int)drData["ledger_entry_KEY"];

            sanitized = GetSanitizedData(ledgerEntryKey, (LedgerEntryType)_creditCardRow.Cells["ledger_entry_type_KEY"].Value, out raw);
        }

        /// <summary>
        /// Loads the submittal and its result for one ledger entry into a single DataSet and builds
        /// two lists from them. sanitized holds user-facing lines: the state, the analysed message
        /// or a no-results line, and the optional swipe and instruction lines. raw holds labelled
        /// field values for the details view.
        /// </summary>
        private static ArrayList GetSanitizedData(int ledgerEntryKey, LedgerEntryType type, out ArrayList raw)
        {
            ArrayList sanitized;

            //  Build DataSet.
            DataSet ds = LedgerEntrySubmittalEntity.Instance.GetEmpty();
            // Both tables' schemas and relations are added before filling, so the adapter created
            // for Ledger_Entry_Submittal can also populate Ledger_Entry_Submittal_Result in the
            // same DataSet.
            LedgerEntrySubmittalResultEntity.Instance.FillSchema(ds, false);
            LedgerEntrySubmittalEntity.Instance.AddRelations(ds);
            LedgerEntrySubmittalResultEntity.Instance.AddRelations(ds);

            ICommonDataAdapter da = ServiceManager.CurrentDataService.CreateDataAdapter(ds, "Ledger_Entry_Submittal");
            da.Fill(ds, Fields.LedgerEntryKey == ledgerEntryKey);

            // Get current submittal
            DataRow submittalRow = null;
            // Only the first row of each table is used. A missing submittal row throws, while a
            // missing result row is allowed and shown as "no results".
            if (ds.Tables["Ledger_Entry_Submittal"].Rows.Count > 0)
                submittalRow = ds.Tables["Ledger_Entry_Submittal"].Rows[0];

            if (submittalRow == null)
            {
                throw new InvalidOperationException(ReceiptEntryStrings.ReceiptGrid_GetCSPaymentSubmittalData_MissingRowExceptionMessage);
            }

            // Get current result
            DataRow resultRow = null;
            if (ds.Tables["Ledger_Entry_Submittal_Result"].Rows.Count > 0)
                resultRow = ds.Tables["Ledger_Entry_Submittal_Result"].Rows[0];

            //  Determine submittal status.
            SubmittalStatus status = (SubmittalStatus)submittalRow[SubmittalStatusEntity.SubmittalStatusKey];
            sanitized = new ArrayList();
            sanitized.Add(StringFormatter.Format(ReceiptEntryStrings.ReceiptGrid_ViewResultsForm_TransactionStateText, EnumCache.GetTranslatedEnumDescription(status)));

            if (resultRow == null)
            {
                sanitized.Add(ReceiptEntryStrings.ReceiptGrid_ViewResultsForm_NoResults);
            }
            else
            {
                sanitized.Add(AnalyzeResponse(status, resultRow));
            }

            // A swiped transaction adds a line naming the payment service. If that transaction
            // also ended Failed or Declined, an instructions line is added too. For example, a
            // swiped Declined transaction with a result gives four sanitized lines.
            if ((bool)submittalRow[LedgerEntrySubmittalEntity.Swipe])
            {
                sanitized.Add(StringFormatter.Format(ReceiptEntryStrings.ReceiptGrid_ViewResultsForm_SwipedTransactionText, BrandManager.GetString("CS_Payment", Formatter.CurrentUICulture)));

                if (status == SubmittalStatus.Failed || status == SubmittalStatus.Declined)
                {
                    sanitized.Add(ReceiptEntryStrings.ReceiptGrid_ViewResultsForm_InstructionsText);
                }
            }

            //  Formats the column based on a table name, column, and table row.
            Func<string, DataColumnDescriptor, DataRow, string> formatColumn = (string tableName, DataColumnDescriptor column, DataRow row) =>
            {
                // Only string columns are accepted, because the value is written through ToString
                // with the column caption looked up by table name, and other types would not be
                // formatted for the culture.
                if (column.Type != typeof(string))
                {
                    throw new InvalidOperationException("Column must be of type String, otherwise formatting may be incorrect.");
                }

                return StringFormatter.Format(ReceiptEntryStrings.ViewResults_LineFormat,
                                                  DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, tableName, column),
                                                        row[column].ToString());
            };

            // With a result row, raw holds the submittal date, the error code and description, and
            // the order number. Card and card-return types add four more fields. For example, a
            // credit card entry gives eight lines, any other type gives four, and an entry without
            // a result gives a single not-submitted line.
            raw = new ArrayList();
            if (resultRow != null)
            {
                // UpdateDateUtc is converted to local time and shown in the short general date
                // format of the current culture.
                DateTime timestamp = ((DateTime)submittalRow[LedgerEntrySubmittalEntity.UpdateDateUtc]).ToLocalTime();
                raw.Add(StringFormatter.Format(ReceiptEntryStrings.ViewResults_SubmittalDateLabel, timestamp.ToString("g", Formatter.CurrentCulture)));
                raw.Add(formatColumn("Ledger_Entry_Submittal_Result", LedgerEntrySubmittalResultEntity.Errorcode, resultRow));
                raw.Add(formatColumn("Ledger_Entry_Submittal_Result", LedgerEntrySubmittalResultEntity.Errordesc, resultRow));
                if (type == LedgerEntryType.CreditCard || type == LedgerEntryType.CreditCardReturn)
                {
                    raw.Add(formatColumn("Ledger_Entry_Submittal_Result", LedgerEntrySubmittalResultEntity.Responsecode, resultRow));
                    raw.Add(formatColumn("Ledger_Entry_Submittal_Result", LedgerEntrySubmittalResultEntity.Response, resultRow));
                    raw.Add(formatColumn("Ledger_Entry_Submittal_Result", LedgerEntrySubmittalResultEntity.Approvalcode, resultRow));
                    raw.Add(formatColumn("Ledger_Entry_Submittal_Result", LedgerEntrySubmittalResultEntity.Transactionid, resultRow));
                }
                raw.Add(formatColumn("Ledger_Entry_Submittal", LedgerEntrySubmittalEntity.OrderNumber, submittalRow));
            }
            else
            {
                raw.Add(ReceiptEntryStrings.ReceiptGrid_ViewResultsForm_TransactionNotSubmittedText);
            }

            return sanitized;
        }
    }
}
