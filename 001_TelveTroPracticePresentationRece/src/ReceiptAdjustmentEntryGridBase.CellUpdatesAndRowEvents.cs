using System;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Web.Services.Protocols;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinEditors;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Services;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
	using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;

	/// <summary>
	/// Base class for <see cref="ReceiptAdjustmentEntryGrid"/> and <see cref="PaymentAdjustmentEntryGrid"/>
	/// </summary>
	public partial class ReceiptAdjustmentEntryGridBase : CommonAccessGrid, ITranslator
	{
		#region Event Handlers

		/// <summary>
		/// Check prior to updating cell, cancel if needed
		/// </summary>
		/// <param name="e"></param>
		protected override void OnBeforeCellUpdate(BeforeCellUpdateEventArgs e)
		{
			string key = e.Cell.Column.Key;

			switch (key)
			{
				case "client_KEY":
					if (_ignoreCellChange.Value)
						break;

					if (_matchedInvoiceRow != null && !Equals(e.Cell.Value, _matchedInvoiceRow["client_KEY"]))
					{
						string clientSingularTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;

						e.Cancel = true;
						MessageBox.Show(this, StringFormatter.Format(ReceiptEntryStrings.ReceiptGrid_InvalidClientValidationMessage, clientSingularTerm), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					break;
				case "ledger_entry_type_KEY":
					int ledgerEntryKey = 0;
					bool hasApplications = false;
					if (e.Cell.Row != null)
					{
						if (e.Cell.Row.Cells != null && e.Cell.Row.Cells.Count > 0 && e.Cell.Row.Cells["ledger_entry_KEY"].Value is int)
						{
							ledgerEntryKey = (int)e.Cell.Row.Cells["ledger_entry_KEY"].Value;
						}
						if (ledgerEntryKey == 0)
						{
							// A row with no stored ledger entry key has nothing saved against it,
							// so a type change needs no prompt and no cleanup.
							break;
						}
						// A deep check can miss applications that were never fetched, so they are
						// loaded from the facade and the check is repeated before asking the user.
						hasApplications = e.Cell.Row.HasChild(deepCheck: true);
						if (!hasApplications)
						{
							_facade.LoadReceiptEntryLedgerEntryApplications(ledgerEntryKey);
							hasApplications = e.Cell.Row.HasChild(deepCheck: true);
						}
					}
					
					if (hasApplications)
					{
						if (BrandManager.BrandId == "DPM")
						{
							// A separate facade is loaded so the application lookup does not
							// disturb the rows bound to this grid.
							var loadedFacade = new ReceiptEntryFacade();
							loadedFacade.Initialize();
							loadedFacade.LoadLedgerEntryApplications(ledgerEntryKey);

							foreach (DataRow dataRow in loadedFacade.LedgerEntryTable.Rows)
							{
								// One application tied to a proforma entry is enough to refuse the
								// type change, and the loop stops there.
								if (dataRow["garrirel_proforma__ledger_entry_KEY"] != System.DBNull.Value)
								{
									MessageBox.Show(this, ReceiptEntryStrings.ReceiptEntry_TypeChange_ProformaRelated,
										BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
									e.Cancel = true;
									break;
								}
							}
						}
						// The confirmation prompt only appears when the proforma check has not
						// already cancelled the change.
						if (!e.Cancel)
						{
							if (MessageBox.Show(FindForm(), ReceiptEntryStrings.ReceiptGrid_ChangeLedgerEntryTypePrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo) == DialogResult.No)
							{
								e.Cancel = true;
							}
							else
							{
								//Since we are changing the transaction type, the current applications would not be valid for the new transaction type
								//Remove all current applications since they would not be valid for the new transaction type.
								DataFacade.DeleteApplications(ledgerEntryKey);
							}
						}
					}
					break;
			}

			base.OnBeforeCellUpdate(e);
		}

		/// <summary>
		/// Update some cell values according to invoice number & client
		/// </summary>
		/// <param name="e"></param>
		protected override void OnAfterCellUpdate(CellEventArgs e)
		{
			base.OnAfterCellUpdate(e);

			if (e.Cell.Band.Key != "Ledger_Entry")
				return;

			_dataChanged = true;

			if (e.Cell.IsInEditMode)
			{
				_userChangedData = true;
			}

			string errorMessage = string.Empty;
			DataRowView dataRowView = (DataRowView)e.Cell.Row.ListObject;

			switch (e.Cell.Column.Key)
			{
				case "InvoiceSearch":
					if (ActiveRow != null && !_ignoreCellChange.Value && (ActiveRow.ListObject as DataRowView) != null)
					{
						// Writing amount and client cells below raises cell updates again; the
						// guard stops those updates from running this search logic or the client
						// check in OnBeforeCellUpdate.
						using (_ignoreCellChange.BoundTo(true))
						{
							DataRow invoiceRow = null;
							// No invoice is looked up while rows are being initialised, or when
							// the search box holds no integer key; the cell is then cleared.
							if (!e.Cell.Row.InInitializeRowEvent && _invoiceSearchTextBox.Key is int)
							{
								invoiceRow = _facade.GetInvoiceRowFrom((int)_invoiceSearchTextBox.Key);
							}

							if (invoiceRow != null)
							{
								// The matched invoice is kept so a later client change that
								// differs from the invoice's client is refused in
								// OnBeforeCellUpdate.
								_matchedInvoiceRow = invoiceRow;

								UltraGridCell ledgerEntryTypeCell = ActiveRow.Cells["ledger_entry_type_KEY"];

								Decimal postedOpenAmount = invoiceRow.Field<Decimal>(InvoiceEntity.PostedOpenAmount);

								if (ledgerEntryTypeCell.Value != null && ledgerEntryTypeCell.Value != System.DBNull.Value)
								{
									var ledgerEntryType = (LedgerEntryType)ledgerEntryTypeCell.Value;
									// The sign of these amounts must be negative to match with invoices.
									if (ledgerEntryType == LedgerEntryType.ACH ||
										ledgerEntryType == LedgerEntryType.BadDebtAdjustment ||
										ledgerEntryType == LedgerEntryType.ClientCredit ||
										ledgerEntryType == LedgerEntryType.CreditNote ||
										ledgerEntryType == LedgerEntryType.ProformaWriteOff ||
										ledgerEntryType == LedgerEntryType.PaymentReversal ||
										ledgerEntryType == LedgerEntryType.WriteOff ||
										ledgerEntryType == LedgerEntryType.WriteOffReversal) //PostedOpen Amount relates to what is outstanding on the invoice and therefore negative
									{
										// For example, an invoice with 120.00 posted open becomes
										// -120.00 for a credit note, while a Payment keeps 120.00.
										postedOpenAmount *= -1;
									}
								}

								// For Applications, populate the amount with the opposite sign of the open amount for convenience.
								ActiveRow.Cells["amount"].Value = postedOpenAmount;

								// Copy the client values to the active row.
								ActiveRow.Cells["client__client_id"].Value = _matchedInvoiceRow["client__client_id"];
								ActiveRow.Cells["client__description"].Value = _matchedInvoiceRow["client__description"];
								ActiveRow.Cells["client_KEY"].Value = _matchedInvoiceRow["client_KEY"];

								_rowToBeUpdated = this.ActiveRow;
							}
							else
							{
								// With no matching invoice the search text is cleared and the
								// match dropped, so no client restriction is left over.
								e.Cell.Value = string.Empty;
								_matchedInvoiceRow = null;
							}
						}
					}

					break;
				case "client__client_id":
					// The invoice search is only narrowed to a client once the user has picked
					// one; otherwise it searches across all clients.
					if (_clientKeyChangedByUser && _clientSearchTextBox.Key is int)
						_invoiceSearchTextBox.ClientKey = (int)_clientSearchTextBox.Key;
					else
						_invoiceSearchTextBox.ClientKey = null;
					break;
				case "bank_account_KEY":
					if (_bankDropDownList.SelectedRow != null)
					{
						// The check reads SelectedRow but the description comes from ActiveRow of
						// the same drop-down.
						e.Cell.Row.Cells["bank_account__description"].Value = ((DataRowView)_bankDropDownList.ActiveRow.ListObject)[(string)BankAccountEntity.Description];
					}
					break;
				case "ledger_entry_type_KEY":
					if (_ledgerEntryTypeDropDownList.SelectedRow != null)
					{
						e.Cell.Row.Cells["ledger_entry_type__description"].Value = ((DataRowView)_ledgerEntryTypeDropDownList.SelectedRow.ListObject)[(string)LedgerEntryTypeEntity.Description];
					}
					if (e.Cell.Row.HasChild(true))
					{
						RowsCollection childRows = e.Cell.Row.ChildBands["FK_Ledger_Entry_Application__Ledger_Entry__from__ledger_entry_KEY"].Rows;

						// Child rows are deleted from the last index down, so removing a row never
						// shifts the index of one still to be visited.
						for (int i = childRows.Count; i > 0; i--)
						{
							((DataRowView)childRows[i - 1].ListObject).Delete();
						}
					}
					// The rules below keep the sign right for each type: Payment, ClientRefund and
					// an empty type are held positive, Deposit is held positive, and every other
					// type is held negative.
					if (e.Cell.Row.Cells.Exists("AppliedButton"))
					{
						object amountValue = dataRowView["amount"];

						if (e.Cell.Value == null || e.Cell.Value == System.DBNull.Value ||
							(LedgerEntryType)e.Cell.Value == LedgerEntryType.DebitMemo ||
							(LedgerEntryType)e.Cell.Value == LedgerEntryType.ClientRefund)
						{
							e.Cell.Row.Cells["AppliedButton"].Activation = Activation.NoEdit;
							if (amountValue != System.DBNull.Value && (decimal)amountValue < 0)
							{
								// For example, -50.00 becomes 50.00 once the type is changed to
								// a debit memo.
								dataRowView["amount"] = -1 * (decimal)amountValue;
							}
						}
						else
						{
							e.Cell.Row.Cells["AppliedButton"].Activation = Activation.ActivateOnly;
							e.Cell.Row.ExpansionIndicator = ShowExpansionIndicator.Default;
							if (amountValue != System.DBNull.Value)
							{
								// For example, 50.00 becomes -50.00 for a write-off, and -50.00
								// becomes 50.00 for a deposit.
								if ((decimal)amountValue > 0 && (LedgerEntryType)e.Cell.Value != LedgerEntryType.Deposit ||
									(decimal)amountValue < 0 && (LedgerEntryType)e.Cell.Value == LedgerEntryType.Deposit)
								{
									dataRowView["amount"] = -1 * (decimal)amountValue;
								}
							}
						}
					}
					if (dataRowView["amount"] != System.DBNull.Value)
					{
						// After a type change the open amount is reset to the whole amount, since
						// the applications have been removed.
						dataRowView["live_open_amount"] = dataRowView["amount"];
					}

					// New rows, and rows whose original number is empty or already -1, are left as
					// they are; only a saved row with a real number is renumbered.
					if (e.Cell.Row.IsAddRow
						|| dataRowView.Row["entry_number", DataRowVersion.Original].Equals(System.DBNull.Value)
						|| dataRowView.Row["entry_number", DataRowVersion.Original].Equals(-1))
					{
						break;
					}

					// Let the BE handle creation of the number
					dataRowView["entry_number"] = -1;
					break;
				case "entry_date":
					string errorMessageForDate = PresentationUtility.ValidateLedgerEntryGridCellDate(e.Cell);
					if (!string.IsNullOrEmpty(errorMessageForDate))
					{
						MessageBox.Show(this.FindForm(), errorMessageForDate, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK);
					}
					else if (BrandManager.BrandId == "DPM")
					{
						// Only the DPM brand checks the date against closed VAT periods, and only
						// when the general date check found no error.
						if (!PracticeSchema.TableModules.Invoice.ValidateInvoiceDateAgainstVatPeriod(ServiceManager.CurrentDataService, (DateTime?)e.Cell.Value, null))
						{
							DateTime setDate = DateTime.Today;
							// Answering Yes overrides the tax point date with today; any other
							// answer keeps the entered date as the override.
							if (MessageBox.Show(this.FindForm(), ReceiptEntryStrings.ReceiptEntry_WithinClosedVATPeriod_SetTaxOverrideOption,
								BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
							{
								setDate = (DateTime)e.Cell.Value;
							}
							dataRowView["garrirel_tax_point_date_override"] = setDate;

							// The override note is placed in front of any existing comments, not
							// in their place.
							dataRowView["comments"] =
								string.Format(System.Globalization.CultureInfo.InvariantCulture,
											  ReceiptEntryStrings.ReceiptEntry_WithinClosedVATPeriod_SetTaxOverride,
											  setDate.ToString("d", Formatter.CurrentCulture))
								+ dataRowView["comments"];
						}
					}

					break;
				case "amount":
					object ledgerTypeKey = e.Cell.Row.Cells["ledger_entry_type_KEY"].Value;

					// The check is skipped while exit-edit or data-error events are running, so it
					// is not repeated inside those events.
					if (!Equals(e.Cell.Value, System.DBNull.Value) && !this.EventManager.InProgress(GridEventIds.AfterExitEditMode) && !this.EventManager.InProgress(GridEventIds.AfterDataErrorChanged) && ledgerTypeKey != null && dataRowView != null)
					{
						try
						{
							// The text is parsed instead of the value, so a negative or badly
							// formatted entry is caught as typed.
							decimal amtCellVal = Formatter.ParseDecimalCurrency(e.Cell.Text, Formatter.CurrentCulture);

							if (amtCellVal < 0)
							{
								errorMessage = ReceiptEntryStrings.ReceiptGrid_AmountMustBeGreaterThanOrEqualToZeroValidationMessage;
							}
						}
						catch (FormatException)
						{
							errorMessage = ReceiptEntryStrings.ReceiptGrid_InvalidValueValidationMessage;
						}
						catch (OverflowException)
						{
							errorMessage = ReceiptEntryStrings.ReceiptGrid_InvalidValueValidationMessage;
						}

						if (errorMessage.Length <= 0)
						{
							dataRowView.Row.SetColumnError(e.Cell.Column.Key, string.Empty);
							dataRowView.Row.RowError = "";
							_rowToBeUpdated = e.Cell.Row;

							// A deposit takes no applications, so any existing ones are removed
							// when its amount changes.
							if (ledgerTypeKey != System.DBNull.Value && (LedgerEntryType)ledgerTypeKey == LedgerEntryType.Deposit &&
								e.Cell.Row.HasChild(true))
							{
								RowsCollection childRows = e.Cell.Row.ChildBands["FK_Ledger_Entry_Application__Ledger_Entry__from__ledger_entry_KEY"].Rows;
								for (int i = childRows.Count; i > 0; i--)
								{
									((DataRowView)childRows[i - 1].ListObject).Delete();
								}
							}
						}
					}
					break;
			}

			if (dataRowView != null)
			{
				// The column error is always rewritten, so an empty message clears an earlier
				// error; columns the table does not have are skipped.
				if (dataRowView.Row.Table.Columns.Contains(e.Cell.Column.Key))
					dataRowView.Row.SetColumnError(e.Cell.Column.Key, errorMessage);
				if (dataRowView.Row.RowError.Length > 0)
					dataRowView.Row.RowError = "";
			}
		}

		/// <summary>
		/// Update some values depending on the modified cell
		/// </summary>
		/// <param name="e"></param>
		protected override void OnCellChange(CellEventArgs e)
		{
			base.OnCellChange(e);

			if (e.Cell.Column.Key == "ledger_entry_type_KEY" || e.Cell.Column.Key == "client__client_id" || e.Cell.Column.Key == "entry_date")
				_userChangedData = true;
			if (!(e.Cell.Row.InInitializeRowEvent) && (e.Cell.Column.Key == "client__client_id"))
				_clientKeyChangedByUser = true;

			if (e.Cell.Column.Key == "comments" || e.Cell.Column.Key == "internal_comments")
			{
				Graphics gfx = CreateGraphics();
				AppearanceData appData = new AppearanceData();

				e.Cell.ResolveAppearance(ref appData, AppearancePropFlags.All);

				Font font = appData.CreateFont(Font);
				if (font == null)
					font = Font;

				// Text wider than the editing area opens the comment dialog instead of editing
				// inline.
				if (gfx.MeasureString(e.Cell.Text, font).Width > e.Cell.EditorResolved.ElementBeingEdited.RectInsideBorders.Width)
				{
					EditCommentForm view = new EditCommentForm(e.Cell, false, true);
					view.AllowInsertVariableDate = true;
					view.AutoSpellCheck = UserPreferences.Instance.ReceiptEntryAutoCheckSpelling;

					string oldText = e.Cell.Text;

					if (view.ShowDialog(this) == DialogResult.OK)
					{
						e.Cell.Value = view.CommentText;
						if (oldText != view.CommentText)
						{
							// The edit text baseline is reset only when the dialog really changed
							// the comment.
							_cellTextBeforeEnterEditMode = view.CommentText;
						}
					}
				}
				//check if it is other than form's font because regular font can come possibly from appearance object
				if (font != Font)
				{
					font.Dispose();
				}
				gfx.Dispose();
			}
		}

		/// <summary>
		/// Open the drop down of the active cell on F4
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// For the ledger entry type column F4 is not passed to the base handler; F4 opens the
			// drop-down only through the cell button.
			if (!(e.KeyCode == Keys.F4) || !(ActiveCell.Column.Key == "ledger_entry_type_KEY"))
			{
				base.OnKeyDown(e);
			}
			// Open the pull-down
			if ((e.KeyCode == Keys.F4) && (ActiveCell.Column.Style == ColumnStyle.DropDown))
			{
				OnClickCellButton(new CellEventArgs(ActiveCell));
			}
		}

		/// <summary>
		/// Check if the current row is valid.
		///		NOTE: this function should determine weather the value
		///		is valid, and then cancel if needed, not just cancel
		/// </summary>
		protected override void OnValidating(CancelEventArgs e)
		{
			// Initialize necessary variables
			_checkedCompleteness = false;
			_validationCancelled = false;

			// The flag was just set to false, so only the completeness check decides which branch
			// runs.
			if ((_validationCancelled == false) && (CheckForCompleteRow()))
			{
				// this is an inactive row before we're about to lose focus

				// make the client ID a normal text box (since it's not editable anymore)
				if (ActiveRow != null && ActiveRow.Cells != null)
				{
					foreach (UltraGridCell ultraGridCell in ActiveRow.Cells)
					{
						switch (ultraGridCell.Column.Key)
						{
							case "client__client_id":
								// Clearing the editor leaves the client ID as plain text once the
								// row is complete.
								ultraGridCell.EditorComponent = null;
								break;
							case "bank_account_KEY":
								ultraGridCell.EditorComponent = _bankAccountIdEditor;
								break;
							case "ledger_entry_type_KEY":
								ultraGridCell.EditorComponent = _ledgerEntryTypeIdEditor;
								break;
						}
					}
				}
			}
			else
			{
				_validationCancelled = true;
				e.Cancel = true;

				UltraGridCell activeCell = ActiveCell;
				bool amountCell = (activeCell != null && activeCell.Column.Key == "amount");
				// An incomplete amount cell that holds text is cancelled without the incomplete
				// entry handling.
				if (!amountCell || string.IsNullOrEmpty(activeCell.Text))
				{
					HandleIncompleteEntry(this, !amountCell);
				}
			}

			base.OnValidating(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);

			if (_swipeLedgerEntryKey != null)
			{
				int swipeLedgerEntryKey = _swipeLedgerEntryKey.Value;
				// The key is cleared before processing so a failure is not retried on the next
				// focus.
				_swipeLedgerEntryKey = null;

				try
				{
					UltraGridRow ultraGridRow = this.ActiveRow;

					UpdateTransactionResults(swipeLedgerEntryKey);

					// The cast assumes every row holds an integer ledger entry key.
					if (ultraGridRow != null && (int)ultraGridRow.Cells["ledger_entry_KEY"].Value == swipeLedgerEntryKey)
					{
						// Need to set icon for the active row
						SetRowSelectorIcon(ultraGridRow);
					}
					else
					{
						// Find the row that includes the swiped ledger entry record based on
						// the key of the ledger entry
						foreach (UltraGridRow row in this.Rows)
						{
							if ((int)row.Cells["ledger_entry_KEY"].Value == swipeLedgerEntryKey)
								SetRowSelectorIcon(row);
						}
					}
				}
				catch (SoapException ex)
				{
					string csPayment = BrandManager.GetString("CS_Payment", Formatter.CurrentUICulture);

					MessageBox.Show(this,
						StringFormatter.Format(ReceiptEntryStrings.CSPayment_FailedToReceiptTransactionResultsErrorMessage,
							csPayment,
							ex.Message),
						csPayment,
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Check if we can change the expand state of the active row
		/// </summary>
		/// <param name="e"></param>
		protected override void OnBeforeRowExpanded(CancelableRowEventArgs e)
		{
			// Rows may not expand while the active row is changing.
			e.Cancel = _inActiveRowChange;

			base.OnBeforeRowExpanded(e);

			if (!e.Cancel && e.Row.Cells != null)
				_facade.LoadReceiptEntryLedgerEntryApplications((int)(e.Row.Cells["ledger_entry_KEY"].Value));
		}

		protected override bool OnActiveRowChange(UltraGridRow newActiveRow, bool scrollIntoView)
		{
			_inActiveRowChange = true;
			var result = base.OnActiveRowChange(newActiveRow, scrollIntoView);
			_inActiveRowChange = false;
			return result;
		}
		/// <summary>
		/// Check if the current row can be updated
		/// </summary>
		/// <param name="e"></param>
		protected override void OnBeforeRowUpdate(CancelableRowEventArgs e)
		{
			if (!CanLeaveActiveRow())
				e.Cancel = true;

			base.OnBeforeRowUpdate(e);

			if (!e.Cancel)
			{
				// The row is only written once it can be left and no handler has cancelled the
				// update.
				UpdateRow();
			}
		}

		/// <summary>
		/// Submit after a row's been successfully deleted
		/// </summary>
		protected override void OnAfterRowsDeleted()
		{
			//------------------------------------------------------------------
			// Until such time as the BE is more fully decoupled, the delete of
			// Ledger Entries here has to not disturb delete cleanup of
			// associated Ledger Entry Application records, so a separate facade
			// is used for the purpose of deleting the LE 
			//------------------------------------------------------------------
			DataRow[] deletedRows =
				_facade.LedgerEntryTable.Select("", "",
												DataViewRowState.Deleted);
			// Nothing is sent to the back end unless rows were really deleted.
			if (deletedRows.Length > 0)
			{
				ReceiptEntryFacade facade = new ReceiptEntryFacade();
				facade.Initialize();
				
				List<DataRow> rowsToDelete = new List<DataRow>();
				foreach (DataRow deletedRow in deletedRows)
				{
					// Since the rows are deleted, the current is probably
					// un-retrievable
					int originalRowKey = (int)deletedRow["ledger_entry_KEY", DataRowVersion.Original];
					// Since the LE could be deleted for any number of reasons,
					// we can't rely on the reference being gettable, so we need
					// to reload the LE depending on the original ref rather than
					// the current value as well
					facade.LoadLedgerEntryApplications(originalRowKey);
					// Rows are gathered first and deleted afterwards so no lookup runs after a
					// delete has started.
					DataRow originalRow = facade.LedgerEntryTable.Rows.Find(
						new object[] {originalRowKey});
					rowsToDelete.Add(originalRow);
				}
				foreach (DataRow rowToDelete in rowsToDelete)
					rowToDelete.Delete();
				
				if (facade.Save())
				{
					//Save is successful, changes are accepted and 
					//we could finishenter editing.
					_facade.AcceptChanges();
				}
				else
				{
					//error getting ledger entries or ledger entry applications
					string errorMsg = facade.GetRowError();

					// The message falls back from row error to column error to a general delete
					// failure text, so some message is always shown.
					if (errorMsg.Length <= 0)
					{
						errorMsg = facade.GetColumnError();

						if (errorMsg.Length <= 0)
						{
							errorMsg = ReceiptEntryStrings.ReceiptGrid_AfterRowsDeleted_DeleteFailedErrorMessage;
						}
					}

					if (errorMsg.Length > 0)
					{
						MessageBox.Show(errorMsg, BrandManager.GetProductName(Formatter.CurrentUICulture));
					}

					// When the save fails the deletions are undone in the grid's data.
					_facade.RejectChanges();
				}
			}

			base.OnAfterRowsDeleted();
		}

		/// <summary>
		/// Display prompt message before deleting a row
		/// </summary>
		protected override void OnBeforeRowsDeleted(BeforeRowsDeletedEventArgs e)
		{
			if (e.DisplayPromptMsg)
			{
				// The grid's built-in prompt is turned off and replaced by this one.
				e.DisplayPromptMsg = false;

				DialogResult result = MessageBox.Show(this.FindForm(), ReceiptEntryStrings.ReceiptGrid_DeleteRowPromptMessage, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo);

				if (result == DialogResult.No)
				{
					e.Cancel = true;
				}

				if (!e.Cancel)
				{
					// check and see if the current active cell is in the row being deleted
					foreach (UltraGridRow row in e.Rows)
					{
						// A stored prior cell index that pointed at a deleted row is reset to -1.
						if (row.Index == _priorCellRowIndex)
						{
							_priorCellRowIndex = -1;
							break;
						}
					}
				}
			}

			base.OnBeforeRowsDeleted(e);
		}

		/// <summary>
		/// Prepare and format the underlying grid/band for print previewing.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInitializePrintPreview(CancelablePrintPreviewEventArgs e)
		{
			//Set Landscape mode.
			e.DefaultLogicalPageLayoutInfo.ClippingOverride = ClippingOverride.No;
			e.PrintDocument.DefaultPageSettings.Landscape = true;
			// With auto fit off, columns keep the widths set by the auto resize below instead of
			// being squeezed to the page.
			e.PrintLayout.AutoFitStyle = AutoFitStyle.None;
			e.PrintLayout.Override.ColumnAutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;
			e.PrintLayout.Override.RowSizing = RowSizing.Free;

			UltraGridBand band = e.PrintLayout.Bands["Ledger_Entry"];
			foreach (UltraGridColumn column in band.Columns)
			{
				switch (column.Key)
				{
					case "comments":
					case "internal_comments":
						if (!column.Hidden)
							column.CellMultiLine = DefaultableBoolean.True;
						break;
					default:
						if (!column.Hidden)
							column.PerformAutoResize(PerformAutoSizeType.VisibleRows);
						break;
				}
			}

			base.OnInitializePrintPreview(e);
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);

			if (this.ActiveRow != null)
			{
				// We can't use ActivateCurrentRow because of the need to _settingInvalidCell condition
				UltraGridRow activeRow = this.ActiveRow;
				if (!_settingInvalidCell)
				{
					// Clearing and setting the active row again reactivates it, which is skipped
					// while an invalid cell is being set.
					this.ActiveRow = null;
					this.ActiveRow = activeRow;
					if( this.ActiveRow != null )
                        this.ActiveRow.Activate();
				}
			}
		}

		protected override void OnAfterRowCancelUpdate(RowEventArgs e)
		{
			_rowToBeUpdated = null;
			_userChangedData = false;
			
			if (_facade != null)
				_facade.RejectChanges();
			
			// Redrawing raises InitializeRow again so cell appearance matches the restored values.
			e.Row.Refresh(RefreshRow.FireInitializeRow);
			base.OnAfterRowCancelUpdate(e);
		}

		/// <summary>
		/// populate row with previous LE values if available
		/// so that the user doesn't have to retype them for each row.
		/// </summary>
		protected override void OnBeforeEnterEditMode(CancelEventArgs e)
		{
			if (this.ActiveRow.IsAddRow)
			{
				// Earlier values are only copied into the add row, never into existing rows.
				PopulatePreviousValue();
			}

			base.OnBeforeEnterEditMode(e);

			// The text is captured after the base handler runs, so it holds what the cell shows as
			// editing starts.
			_cellTextBeforeEnterEditMode = this.ActiveCell != null ? this.ActiveCell.Text : null;
		}

		protected override void OnAfterSortChange(BandEventArgs e)
		{
			base.OnAfterSortChange(e);

			// After sorting, the editor controls are placed again for the band's new row order.
			AdjustEditorControls(e.Band);
		}

		#endregion Event Handlers

		#region Private Methods

		/// <summary>
		///		get whether a given row is dirty
		/// </summary>
		/// <param name="ultraGridRow"></param>
		/// <returns></returns>
		private bool IsRowDirty(UltraGridRow ultraGridRow)
		{
			foreach (UltraGridCell ultraGridCell in ultraGridRow.Cells)
			{
				try
				{
					// A row is dirty only when a cell differs from its original value and both
					// change flags are set.
					if (!ultraGridCell.OriginalValue.Equals(ultraGridCell.Value) &&
						this._userChangedData && this._dataChanged)
						return true;
				}
				catch (NullReferenceException)
				{
				}
			}

			return false;
		}

		#endregion Private Methods
	}
}
