/*
 * Sets up and guards rows of the receipt and adjustment entry grid as the grid initializes,
 * activates, deactivates and edits them. OnInitializeRow loads defaults into new add rows. For
 * saved Ledger_Entry rows it hides invoice-like entries and decides which rows and cells may be
 * edited from the entry type, void date, posted and approved staff keys and card submittal status,
 * then calls SetRowSelectorIcon to show processing or approval state. Activating a row puts the
 * search text boxes and drop-down lists in as cell editors. Deactivating it checks completeness,
 * puts the id editors back and saves through UpdateRow when the row is the pending
 * _rowToBeUpdated. The applied button saves and auto-applies a row before opening the applied
 * amounts form, then reloads the row from the facade.
 */
namespace TelveTro.Practice.Presentation.ReceiptEntry
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;

	using Common;
	using Common.Glossary;
	using TelveTro.Practice.Presentation.Setup;
	using TelveTro.PracticeSchema;
	using TelveTro.PracticeSchema.Enumerations;
	using TelveTro.PracticeSchema.Settings;
	using TelveTro.PracticeSchema.TableModules;
	using Infragistics.Win.UltraWinGrid;
	using Strings = Practice.Resources.Strings;
	using TelveTro.Practice.Images;

	public partial class ReceiptAdjustmentEntryGridBase: TelveTro.Common.Controls.Grid.CommonAccessGrid, ITranslator
	{
		protected override void OnInitializeRow(InitializeRowEventArgs e)
		{
			// Set before the base call and cleared only on the last line, so the flag covers every
			// cell change made during initialization, the base handler's included.
			_initializingRow = true;
			base.OnInitializeRow(e);

			object ledgerEntryTypeId;
			string bandKey = e.Row.Band.Key;

			if (bandKey == "Ledger_Entry")
			{
				// Read before branching because both new and saved rows use it; it may be null,
				// DBNull or an empty string on rows that have no type yet.
				ledgerEntryTypeId = e.Row.Cells["ledger_entry_type_KEY"].Value;

				// ReInitialize passes skip this, so defaults are loaded only on the first
				// initialization of a new add row and never on group-by rows.
				if (e.Row.IsAddRow && !e.ReInitialize && !e.Row.IsGroupByRow)
				{
					LoadDefaultValues(e.Row);

					// Clears the client and the invoice match so the new entry does not inherit
					// the previous row's client or invoice.
					_invoiceSearchTextBox.ClientKey = null;

					_clientKeyChangedByUser = false;
					_matchedInvoiceRow = null;
					// New rows always show disabled text in WindowText; saved rows may get
					// Color.Empty below when they are posted or approved.
					e.Row.Cells["ledger_entry_type__description"].Appearance.ForeColorDisabled = SystemColors.WindowText;
					e.Row.Cells[LedgerEntryEntity.GalsaVelscriptionColumnDescriptor].Appearance.ForeColorDisabled = SystemColors.WindowText;
					e.Row.Cells[LedgerEntryEntity.BankAccountDescriptionColumnDescriptor].Appearance.ForeColorDisabled = SystemColors.WindowText;
				}
				else if (!e.Row.IsAddRow && !e.Row.IsGroupByRow)
				{
					if (e.Row.Cells.Exists(@"InvoiceSearch"))
					{
						// On saved rows the invoice search cell can be activated but not edited,
						// and it is shaded like a control background.
						e.Row.Cells["InvoiceSearch"].Activation = Activation.NoEdit;
						e.Row.Cells["InvoiceSearch"].Appearance.BackColor = SystemColors.Control;
					}

					bool haveAppliedButton = e.Row.Cells.Exists(@"AppliedButton");
					UltraGridCell appliedButton = null;

					if (haveAppliedButton)
					{
						appliedButton = e.Row.Cells["AppliedButton"];
						appliedButton.Value = Strings.Ellipsis;
					}

					// Guards the enum cast below: rows whose type is null, DBNull or blank skip
					// hiding, the per-type activation rules and the icon setup.
					if (ledgerEntryTypeId != null && ledgerEntryTypeId != DBNull.Value && ledgerEntryTypeId.ToString().Length > 0)
					{
						// The cast unboxes the cell value, so the cell must hold a boxed value of
						// the enum's underlying type.
						LedgerEntryType ledgerEntryType = (LedgerEntryType)ledgerEntryTypeId;
						if (ledgerEntryType == LedgerEntryType.CreditNoteApplication || ledgerEntryType == LedgerEntryType.Invoice ||
							ledgerEntryType == LedgerEntryType.FinanceCharge || ledgerEntryType == TelveTro.PracticeSchema.Enumerations.LedgerEntryType.EStampPurchase)
						{
							// Hidden rows fail the next check, so they get none of the activation,
							// colour or icon work below.
							e.Row.Hidden = true;
						}

						if (e.Row.Hidden == false)
						{
							if (haveAppliedButton) // reload the apply buttons to only show the proper buttons
							{
								// Credit card refunds cannot open the applied amounts form;
								// OnClickCellButton also returns early for this type.
								if (ledgerEntryType != LedgerEntryType.CreditCardRefund)
								{
									appliedButton.Activation = Activation.ActivateOnly;
								}
								else
								{
									appliedButton.Activation = Activation.Disabled;
								}

								e.Row.ExpansionIndicator = ShowExpansionIndicator.Default;

								// Adjustments always disable the applied button, and the whole row
								// is editable only when the facade allows the debit memo to be
								// edited. If there is no facade, the row is disabled.
								if (ledgerEntryType == LedgerEntryType.Adjustment)
								{
									appliedButton.Activation = Activation.Disabled;

									if (_facade != null && _facade.CanDebitMemoBeEdited(((DataRowView)e.Row.ListObject).Row))
									{
										e.Row.Activation = Activation.AllowEdit;
									}
									else
									{
										e.Row.Activation = Activation.Disabled;
									}
								}
								else if (ledgerEntryType == LedgerEntryType.IOLTA)
								{
									// IOLTA applications are loaded on demand, only when the row
									// has no child rows yet and no unsaved changes. The row is
									// then reloaded so the new child data appears.
									if (_facade != null && !e.Row.HasChild(true) && !e.Row.DataChanged)
									{
										_facade.LoadReceiptEntryLedgerEntryApplications((int)e.Row.Cells["ledger_entry_KEY"].Value);
										e.Row.Refresh(RefreshRow.ReloadData, true);
									}
								}
								else if (ledgerEntryType != LedgerEntryType.CreditMemo)
								{
									// Credit memos keep whatever activation they already have;
									// every other remaining type is disabled once void_date holds
									// a value.
									if (!e.Row.Cells["void_date"].Value.Equals(DBNull.Value))
									{
										e.Row.Activation = Activation.Disabled;
									}
									else
									{
										e.Row.Activation = Activation.AllowEdit;
									}
								}

								Color disabledForeColor = SystemColors.WindowText;
								// When receipts need approval, posted is checked before approved,
								// so a posted row gets the posted description even if it is also
								// approved. Color.Empty removes the WindowText override, so these
								// cells fall back to the grid's default disabled look.
								if (FirmSettings.Instance.RequireReceiptApproval)
								{
									// A non-empty display text means a staff key is recorded for
									// posting.
									if (e.Row.Cells["posted__staff_KEY"].Text.Length > 0 )
									{
										e.Row.Activation = Activation.Disabled;
										e.Row.Description = ReceiptEntryStrings.ReceiptGrid_PostedRowDescriptionText;
										disabledForeColor = Color.Empty;
									}
									else if (e.Row.Cells["approved__staff_KEY"].Text.Length > 0 )
									{
										e.Row.Activation = Activation.Disabled;
										e.Row.Description = ReceiptEntryStrings.ReceiptGrid_ApprovedRowDescriptionText;
										disabledForeColor = Color.Empty;
									}
								}
								// Applied last, after the row-level decisions, so a posted or
								// approved row gets Color.Empty and any other row gets WindowText.
								e.Row.Cells["ledger_entry_type__description"].Appearance.ForeColorDisabled = disabledForeColor;
								e.Row.Cells[LedgerEntryEntity.GalsaVelscriptionColumnDescriptor].Appearance.ForeColorDisabled = disabledForeColor;
								e.Row.Cells[LedgerEntryEntity.BankAccountDescriptionColumnDescriptor].Appearance.ForeColorDisabled = disabledForeColor;
							}

							// If payment or refund through credit card processing, some columns of the row are not editable.
							SetCreditCardColumnsEnableState(e.Row);

							SetRowSelectorIcon(e.Row);
						}
					}
				}
				// Runs for add rows and saved rows alike, including hidden ones; only group-by
				// rows are skipped.
				if( !e.Row.IsGroupByRow)
				{
					RefreshCustomValueButtonImage(e.Row);
					RefreshLinksButtonImage(e.Row);
				}
			}

			// Date lock check for any band. It applies only while entry_date is unmodified, so a
			// date the user is still changing does not lock the row. A failed ValidateDate
			// disables the row and overrides any activation set above.
			if (!e.Row.IsAddRow)
			{
				DataRowView drv;
				// Application child rows take their entry date from the parent ledger entry row.
				if (e.Row.Band.Key == @"FK_Receipt_Entry_Ledger_Entry_Application__Ledger_Entry")
				{
					// A parent that is not bound to a DataRowView gives null, and the date check
					// is skipped.
					drv = e.Row.ParentRow.ListObject as DataRowView;
				}
				else
				{
					drv = e.Row.ListObject as DataRowView;
				}

				if (drv != null)
				{
					if (!DataSetTools.IsModified(drv.Row, "entry_date"))
					{
						if (!LedgerEntry.ValidateDate(ServiceManager.CurrentDataService.Authorization.Privileges,
							FirmSettings.Instance, drv.Row.Field<DateTime?>("entry_date")))
						{
							e.Row.Activation = Activation.Disabled;
						}
					}
				}
			}
			_initializingRow = false;
		}

		// 3 column fields are changed to Activation.Disabled for credit cards.
		private static void SetCreditCardColumnsEnableState(UltraGridRow ugrow)
		{
			// Rows that are not bound to a DataRowView are left unchanged.
			DataRowView drv = ugrow.ListObject as DataRowView;
			if (drv == null)
			{
				return;
			}

			DataRow row = drv.Row;

			// Precondition: the type column holds a value. The caller in OnInitializeRow reaches
			// this only after checking that the type is set.
			LedgerEntryType type = (LedgerEntryType)row["ledger_entry_type_KEY"];
			int? submittalStatus = row.Field<int?>("submittal_status_KEY");

			// Only ACH, card and card refund entries whose submittal status is Accepted lock
			// amount, type and date. A null or any other status leaves those cells as they are.
			if (type == LedgerEntryType.ACH || type == LedgerEntryType.CreditCard || type == LedgerEntryType.CreditCardRefund)
			{
				if (submittalStatus != null)
				{
					if (submittalStatus == (int)SubmittalStatus.Accepted)
					{
						ugrow.Cells["amount"].Activation = Activation.Disabled;
						ugrow.Cells["ledger_entry_type_KEY"].Activation = Activation.Disabled;
						ugrow.Cells["entry_date"].Activation = Activation.Disabled;
					}
				}
			}
		}

		private void SetRowSelectorIcon(UltraGridRow row)
		{
			if (row == null)
			{
				return;
			}

			if (_facade == null)
			{
				return;
			}

			// Cleared first so an icon from an earlier status does not linger; each branch below
			// sets a new image or leaves it null.
			row.RowSelectorAppearance.Image = null;
			LedgerEntryType type = (LedgerEntryType)row.Cells["ledger_entry_type_KEY"].Value;
			int ledgerEntryKey = (int)row.Cells["ledger_entry_KEY"].Value;
			// True once a processing status has set the icon and description. The approval and
			// posting icon step at the end is then skipped, so processing state wins over approval
			// state.
			bool icsDetailExists = false;

			// Operator precedence groups this as (not trial AND ACH enabled AND ACH) OR (card
			// processing enabled AND CreditCard or CreditCardRefund), so the trial check applies only
			// to the ACH branch.
			if (!ServiceManager.CurrentDataService.License.IsPracticeTrial &&
				FirmSettings.Instance.EnableAchProcessing && type == LedgerEntryType.ACH ||
				(FirmSettings.Instance.EnableCreditCardProcessing && (type == LedgerEntryType.CreditCard || type == LedgerEntryType.CreditCardRefund)))
			{
				bool timedOut = false;

				// Fetches the swipe flag and any submittal result for this entry. The left join
				// still returns a row when no result exists, with TimedOut null.
				var expression = Entities.LedgerEntrySubmittal.DropAllBut(
					Fields.Swipe,
					Fields.LedgerEntryKey
				)
				.LeftJoin(
					Entities.LedgerEntrySubmittalResult,
					Fields.LedgerEntryKey
				)
				.Restrict(Fields.LedgerEntryKey == ledgerEntryKey);

				DataRow dr = ServiceManager.CurrentDataService.QueryRow(expression);

				// With no submittal record, the entry counts as not swiped and not timed out.
				bool swipe = false;
				if (dr != null)
				{
					swipe = (bool) dr[LedgerEntrySubmittalEntity.Swipe];
					bool? b = dr.Field<bool?>(Fields.TimedOut.Name);
					if (b != null)
						timedOut = (bool) b;
				}

				SubmittalStatus? submittalStatus = null;
				if (row.Cells["submittal_status_KEY"].Value != DBNull.Value)
				{
					submittalStatus = (SubmittalStatus)(int)row.Cells["submittal_status_KEY"].Value;
				}

				// A timeout wins over the stored status. For example, TimedOut true with status
				// Pending shows the error icon and the timed-out description.
				if (timedOut)
				{
					row.RowSelectorAppearance.Image = Loader.LoadImage("CreditCardError");
					icsDetailExists = true;
					row.Description = ReceiptEntryStrings.ReceiptGrid_RowDescription_CSPaymentTimedOut;
				}
				else if (submittalStatus == SubmittalStatus.Error)
				{
					row.RowSelectorAppearance.Image = Loader.LoadImage("CreditCardError");
					icsDetailExists = true;
					row.Description = ReceiptEntryStrings.ReceiptGrid_RowDescription_CSPaymentError;
				}
				else if (submittalStatus == SubmittalStatus.Pending)
				{
					row.RowSelectorAppearance.Image = Loader.LoadImage("CreditCardWaiting");
					icsDetailExists = true;
					// A swiped pending payment shows the lines from GetSanitizedData joined with
					// newlines, in place of the generic pending text.
					if (swipe)
					{
						ArrayList cardData;
						ArrayList sb = GetSanitizedData(ledgerEntryKey, type, out cardData);
						string[] outputArray = (string[]) sb.ToArray(typeof (string));
						row.Description = string.Join("\n", outputArray);
					}
					else
					{
						row.Description = ReceiptEntryStrings.ReceiptGrid_RowDescription_CSPaymentPending;
					}
				}
				else if (submittalStatus == SubmittalStatus.Declined)
				{
					row.RowSelectorAppearance.Image = Loader.LoadImage("CreditCardError");
					icsDetailExists = true;
					row.Description = ReceiptEntryStrings.ReceiptGrid_RowDescription_CSPaymentDeclined;
				}
				else if (submittalStatus == SubmittalStatus.Submitting)
				{
					row.RowSelectorAppearance.Image = Loader.LoadImage("CreditCardWaiting");
					icsDetailExists = true;
					row.Description = ReceiptEntryStrings.ReceiptGrid_RowDescription_CSPaymentSubmitting;
				}

				// Accepted is checked separately from the chain above. Without approval it sets
				// the check mark and stops. With approval it clears the image and leaves
				// icsDetailExists false, so the posted or approved image below can appear. The
				// accepted description is set in both cases.
				if (submittalStatus == SubmittalStatus.Accepted)
				{
					// if require ledger entry approval, do not show the check mark,
					// leave for the approved/posted image.
					if (!FirmSettings.Instance.RequireReceiptApproval)
					{
						row.RowSelectorAppearance.Image = Loader.LoadImage("CreditCardAccepted");
						icsDetailExists = true;
					}
					else
					{
						row.RowSelectorAppearance.Image = null;
					}
					row.Description = ReceiptEntryStrings.ReceiptGrid_RowDescription_CSPaymentAccepted;
				}
			}

			if (icsDetailExists)
			{
				return;
			}

			// receipt list appoval and posting - set row selector symbol
			if (FirmSettings.Instance.RequireReceiptApproval)
			{
				// Posted outranks approved; a row with neither keeps the null image set earlier.
				if (row.Cells["posted__staff_KEY"].Text.Length > 0)
				{
					row.RowSelectorAppearance.Image = this._postInvoiceImage;
				}
				else if (row.Cells["approved__staff_KEY"].Text.Length > 0)
				{
					row.RowSelectorAppearance.Image = this._approveInvoiceImage;
				}
			}
			else
			{
				// Clears the image when receipts do not need approval.
				row.RowSelectorAppearance.Image = null;
			}
		}

		protected override void OnAfterColPosChanged(AfterColPosChangedEventArgs e)
		{
			base.OnAfterColPosChanged(e);

			// Only drag moves are handled; sizing and other position changes pass straight
			// through.
			if (e.PosChanged == PosChanged.Moved)
			{
				// For the receipt entry grid, keep the applied to column immediately next to the amount column,
				// because otherwise the applied to header is easy to miss.
				UltraGridBand gridBand = this.DisplayLayout.Bands[@"Ledger_Entry"];
				UltraGridColumn amountColumn = gridBand.Columns["amount"];
				UltraGridColumn appliedColumn = gridBand.Columns["AppliedButton"];

				// The pair counts as adjacent only when applied sits one place right of amount,
				// for example amount at 3 and applied at 4; applied at 2 or 5 triggers the
				// repositioning.
				if (appliedColumn.Header.VisiblePosition != amountColumn.Header.VisiblePosition + 1)
				{
					bool amountWasMoved = false;

					// e.ColumnHeaders holds the headers moved in this drag, so this tells which of
					// the two columns the user dragged.
					foreach (Infragistics.Win.UltraWinGrid.ColumnHeader columnHeader in e.ColumnHeaders)
					{
						if (columnHeader.Column.Key == "amount")
						{
							amountWasMoved = true;
							break;
						}
					}

					// If amount column was moved, make applied column visible position follow amount column.
					// If applied column was moved, make amount column follow applied column.
					if (amountWasMoved)
					{
						appliedColumn.Header.VisiblePosition = amountColumn.Header.VisiblePosition;
					}
					else
					{
						amountColumn.Header.VisiblePosition = appliedColumn.Header.VisiblePosition;
					}

					// if applied column visible position is less than the amount column position
					// swap the two.
					if (appliedColumn.Header.VisiblePosition < amountColumn.Header.VisiblePosition)
					{
						// Moves amount again if applied still sits left of it after the assignment
						// above.
						amountColumn.Header.VisiblePosition = appliedColumn.Header.VisiblePosition;
					}
				}
			}
		}

		protected override void OnClickCellButton(CellEventArgs e)
		{
			// if current active row was neither cleanly saved nor cancelled
			// deal with this. Also, sometimes e.Cell.Row != ActiveRow due to prior events
			// (eg. the user decides to change an ultracombo and then clicks a button that calls this event)
			// so we need to make sure they stay in sync.
			base.OnClickCellButton(e);

			// A click on a row other than the active one goes ahead only if the active row can be
			// left; a click on the active row skips this check.
			if (e.Cell.Row != ActiveRow && !CanLeaveActiveRow())
			{
				return;
			}

			if (ActiveRow == null)
			{
				return;
			}

			string cellKey = e.Cell.Column.Key;
			DialogResult dr;

			switch (cellKey)
			{
				case @"AppliedButton":
					// The active row must be leavable. An add row must also hold user data,
					// otherwise there is nothing saved to apply against and the user is told which
					// field is incomplete.
					if (!CanLeaveActiveRow() || ((e.Cell.Row.IsTemplateAddRow || e.Cell.Row.IsAddRow) && !IsRowDirty(ActiveRow)))
					{
						DisplayIncompleteEntryOnApplyingMessage();
						return;
					}

					object	legerEntryId	= e.Cell.Row.Cells["ledger_entry_type_KEY"].Value;

					// A null or empty-string type means no type is chosen yet; any other value is
					// cast to the enum.
					if (legerEntryId == null)
					{
						return;
					}

					if (legerEntryId.GetType() == typeof (String))
					{
						if ((string) legerEntryId == String.Empty)
						{
							return;
						}
					}

					// These types never have applications; this matches the disabled button set in
					// OnInitializeRow.
					if ((LedgerEntryType)legerEntryId == LedgerEntryType.Adjustment || (LedgerEntryType)legerEntryId == LedgerEntryType.CreditCardRefund)
					{
						return;
					}

					// The row is saved here, so clearing it stops OnBeforeRowDeactivate from
					// passing the row to UpdateRow again.
					if (e.Cell.Row.Equals(_rowToBeUpdated))
					{
						_rowToBeUpdated = null;
					}

					// if the amount cell is in edit mode we don't want to do anything.
					UltraGridRow clickedRow = e.Cell.Row;
					UltraGridCell amountCell = clickedRow.Cells["amount"];
					bool inEditMode = amountCell.IsInEditMode;

					if (inEditMode)
					{
						return;
					}

					// We save the row because the application form is going to re-load the row from the database.
					SaveRow(clickedRow);

					// We should auto-apply because the user might press save in the application form and within the application form the automatic function would have caused a problem.
					AutoApply(clickedRow);

					DataRowView rowView = (DataRowView)clickedRow.ListObject;

					dr = AppliedAmountsLauncher.LaunchAppliedAmountsForm(FindForm(), rowView.Row);

					if (dr == DialogResult.OK) // if it is something else we shouldn't do anything such as save
					{
						// Reloads the entry and its applications from the facade.
						// FireInitializeRow then runs OnInitializeRow again, so activation, icons
						// and the applied button reflect the changes.
						int ledgerEntryKey = (int)clickedRow.Cells["ledger_entry_KEY"].Value;
						_facade.LoadLedgerEntry(ledgerEntryKey);
						_facade.LoadReceiptEntryLedgerEntryApplications(ledgerEntryKey);
						clickedRow.Refresh(RefreshRow.FireInitializeRow);
						PerformAction(UltraGridAction.ExitEditMode);
					}

					// Escape and exit edit mode run whatever the dialog result, leaving the grid
					// out of edit mode.
					PerformAction(UltraGridAction.GridEscape);
					PerformAction(UltraGridAction.ExitEditMode);

					// Records the active cell's column key, or an empty string when no cell is
					// active.
					if (ActiveCell != null)
					{
						_priorCellKey = ActiveCell.Column.Key;
					}
					else
					{
						_priorCellKey = string.Empty;
					}

					// Only turns AfterCellActivate back on; this method never turns it off.
					if (_toggleActiveEvents)
					{
						EventManager.SetEnabled(GridEventIds.AfterCellActivate, true);
					}
					break;
				case @"comments":
				case @"internal_comments":
					UltraGridRow row = e.Cell.Row;
					UltraGridCell cell = row.Cells[e.Cell.Column.Key];
					// The comment form edits the clicked cell. On OK the cell value is replaced,
					// and the saved pre-edit text is updated only when the text actually changed.
					EditCommentForm ecf = new EditCommentForm(cell)
						{
							AllowInsertVariableDate = true,
							AutoSpellCheck = UserPreferences.Instance.ReceiptEntryAutoCheckSpelling
						};

					string oldText = e.Cell.Text;

					if (ecf.ShowDialog(FindForm()) == DialogResult.OK)
					{
						cell.Value = ecf.CommentText;
						if (oldText != ecf.CommentText)
						{
							_cellTextBeforeEnterEditMode = ecf.CommentText;
						}
					}
					break;
				case @"LinkColumn":
					ShowLinksPrompt(e.Cell.Row);
					break;
				case @"CustomField":
					ShowCustomFieldsPrompt(e.Cell.Row);
					break;
			}
		}

		private void DisplayIncompleteEntryOnApplyingMessage()
		{
			UltraGridCell activeCell = this.ActiveCell;
			string message;
			// Names the active cell's column caption when there is one; otherwise the generic
			// prompt is shown.
			if (activeCell == null || string.IsNullOrEmpty(activeCell.Column.Header.Caption))
			{
				message = ReceiptEntryStrings.ReceiptAdjustmentEntryGridBase_IncompleteEntryOnApplyingGenericPrompt;
			}
			else
			{
				message = StringFormatter.Format(ReceiptEntryStrings.ReceiptAdjustmentEntryGridBase_IncompleteEntryOnApplyingFieldPrompt, activeCell.Column.Header.Caption);
			}
			MessageBox.Show(FindForm(), message, BrandManager.GetProductName(Formatter.CurrentUICulture));
		}

		protected override void OnAfterRowActivate()
		{
			base.OnAfterRowActivate();

			// These are reset every time the active row is changed.
			_dataChanged = false;
			// Both flags start false for each newly activated row.
			_userChangedData = false;

			// Swaps in the search and drop-down editors on the active ledger row; inactive rows
			// keep the id editors set in OnBeforeRowDeactivate.
			if (ActiveRow.Band.Key == @"Ledger_Entry" && !ActiveRow.IsGroupByRow)
			{
				foreach (UltraGridCell cell in ActiveRow.Cells)
				{
					switch (cell.Column.Key)
					{
						case @"InvoiceSearch":
							cell.EditorComponent = _invoiceSearchTextBox;
							cell.Column.MaxLength = _invoiceSearchTextBox.MaxLength;
							break;
						case @"client__client_id":
							cell.EditorComponent = _clientSearchTextBox;
							cell.Column.MaxLength = _clientSearchTextBox.MaxLength;
							break;
						case @"bank_account_KEY":
							// The drop-down text is cleared before attaching it, so it does not
							// show the previous row's text; MaxLength is copied so typing follows
							// the editor's limit.
							_bankDropDownList.Text = "";
							cell.EditorComponent = _bankDropDownList;
							cell.Column.MaxLength = _bankDropDownList.MaxLength;
							break;
						case @"ledger_entry_type_KEY":
							_ledgerEntryTypeDropDownList.Text = "";
							cell.EditorComponent = _ledgerEntryTypeDropDownList;
							cell.Column.MaxLength = _ledgerEntryTypeDropDownList.MaxLength;
							break;
					}
				}
			}
			else if (ActiveRow.Band.Key == @"FK_Ledger_Entry_Application__Ledger_Entry__from__ledger_entry_KEY")
			{
				UltraGridCell cell = ActiveRow.Cells["ledger_entry_type_KEY"];
				// The application band's type cell gets its editor only while active; it is
				// removed again on deactivation.
				cell.EditorComponent = _applicationTypeIdEditor;
			}
		}

		protected override void OnBeforeRowDeactivate(CancelEventArgs e)
		{
			// When a row is deactivated, we finalize any updates.
			base.OnBeforeRowDeactivate(e);

			// Runs after the base handler, so a cancel from the base skips the completeness check
			// and the save.
			if (!e.Cancel && ActiveRow.Band.Key == @"Ledger_Entry" && !ActiveRow.IsGroupByRow)
			{
				// Reset so CheckForCompleteRow evaluates this row again.
				_checkedCompleteness = false;
				if (CheckForCompleteRow())
				{
					UltraGridRow row = this.ActiveRow;
					if (row != null)
					{
						foreach (UltraGridCell cell in row.Cells)
						{
							switch (cell.Column.Key)
							{
								// Puts the display editors back on the ledger row being left.
								case "client_KEY":
									cell.EditorComponent = null;
									break;
								case "bank_account_KEY":
									cell.EditorComponent = _bankAccountIdEditor;
									break;
								case "ledger_entry_type_KEY":
									cell.EditorComponent = _ledgerEntryTypeIdEditor;
									break;
							}
						}

						if (row == _rowToBeUpdated)
						{
							// UpdateRow returns the row to use afterwards, and its icon is
							// refreshed because saving may change its submittal or approval state.
							row = UpdateRow();
							SetRowSelectorIcon(row);
						}
					}
				}
				else
				{
					// An incomplete row cannot be left. The incomplete-entry handling runs unless
					// validation was already cancelled.
					e.Cancel = true;

					if (!_validationCancelled)
					{
						HandleIncompleteEntry(this, true);
					}
				}
			}
			else if (ActiveRow.Band.Key == @"FK_Ledger_Entry_Application__Ledger_Entry__from__ledger_entry_KEY")
			{
				// If you set the editorComponent for the child band, the grid doesn't know how to clear the new object, so
				// it would persist from row to row.
				ActiveRow.Cells["ledger_entry_type_KEY"].EditorComponent = null;
			}
			// Reset after every deactivation attempt, so a cancelled validation suppresses the
			// prompt only once.
			_validationCancelled = false;
		}

		protected override void OnBeforeExitEditMode(BeforeExitEditModeEventArgs e)
		{
			base.OnBeforeExitEditMode(e);
			// Checks run only when an edit is committed, not when it is cancelled.
			if (!e.CancellingEditOperation)
			{
				string cellKey = ActiveCell.Column.Key;
				switch (cellKey)
				{
					case "bank_account_KEY":
						// Text that does not match a bank account reverts the cell without a
						// message.
						if (!_bankDropDownList.IsValidText(ActiveCell.Text))
						{
							ActiveCell.CancelUpdate();
						}
						break;

					case "ledger_entry_type_KEY":
						// Rejects a cleared type on a row that still stores one, or any text not
						// in the list. For example, deleting the text of a typed row gives an
						// empty Text with a non-DBNull Value, so the user sees the message and the
						// cell reverts.
						if ((ActiveCell.Text.Length == 0 && !ActiveCell.Value.Equals(DBNull.Value)) || (ActiveCell.Text.Length > 0 && !_ledgerEntryTypeDropDownList.IsItemInList(ActiveCell.Text)))
						{
							MessageBox.Show(ReceiptEntryStrings.ReceiptGrid_EnterValidTypeValidationText, BrandManager.GetProductName(Formatter.CurrentUICulture));
							ActiveCell.CancelUpdate();
						}
						break;
				}
			}
		}
	}
}
