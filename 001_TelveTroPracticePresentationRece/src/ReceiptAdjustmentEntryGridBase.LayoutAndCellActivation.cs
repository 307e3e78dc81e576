/*
 * Sets up the receipt entry grid's layout and reacts as the user moves between cells and edits
 * them. OnInitializeLayout adds four unbound columns to the Ledger_Entry band: InvoiceSearch,
 * AppliedButton, CustomField and LinkColumn. It also assigns editors and limits, hides the columns
 * it does not list, fixes the visible order, makes the application band read-only, then resets
 * captions and translates them. OnAfterEnterEditMode stores _priorAmount when an amount cell is
 * edited. OnAfterCellActivate compares that value with the amount of the row the user just left,
 * tracked through _priorCellKey and _priorCellRowIndex, and on a change opens the applied amounts
 * form for that row. Leaving a changed comments cell can run a spell check, and an unmatched
 * invoice search is cleared when editing ends.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Controls.SpellCheck;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.DataFilters;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
	using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;
	using ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle;

	public partial class ReceiptAdjustmentEntryGridBase : CommonAccessGrid, ITranslator
	{
		/// <summary>
		/// Adds four inequality conditions on the entry type key with the And operator. Conditions
		/// added by overrides combine with these under the same operator. Receipt and electronic
		/// receipt share the same tag.
		/// </summary>
		protected virtual void FilterLedgerEntryType(UltraGridBand ledgerEntryTypeBand)
		{
			// Each NotEquals condition below hides one entry type. Because the operator is And, a
			// row stays visible only when its key matches none of the listed values.
			var ledgerEntryTypeFilter = ledgerEntryTypeBand.ColumnFilters[LedgerEntryTypeEntity.LedgerEntryTypeKey];
			ledgerEntryTypeFilter.LogicalOperator = FilterLogicalOperator.And;

			var match1 = ledgerEntryTypeFilter.FilterConditions.Add(FilterComparisionOperator.NotEquals, LedgerEntryType.Invoice);
			// The tag is a fixed prefix joined to a suffix, so this one reads "SYSTEM_INVOICE".
			match1.Tag = String.Format(CultureInfo.InvariantCulture, "{0}_INVOICE", "SYSTEM");
			var match2 = ledgerEntryTypeFilter.FilterConditions.Add(FilterComparisionOperator.NotEquals, LedgerEntryType.ServiceCharge);
			match2.Tag = String.Format(CultureInfo.InvariantCulture, "{0}_SERVICECHARGE", "SYSTEM");
			// The credit note application condition gets the "SYSTEM_RECEIPT" tag, the same tag as
			// the electronic receipt condition below, so looking up a condition by tag cannot tell
			// these two apart.
			var match3 = ledgerEntryTypeFilter.FilterConditions.Add(FilterComparisionOperator.NotEquals, LedgerEntryType.CreditNoteApplication);
			match3.Tag = String.Format(CultureInfo.InvariantCulture, "{0}_RECEIPT", "SYSTEM");
			var match4 = ledgerEntryTypeFilter.FilterConditions.Add(FilterComparisionOperator.NotEquals, LedgerEntryType.ElectronicReceipt);
			match4.Tag = String.Format(CultureInfo.InvariantCulture, "{0}_RECEIPT", "SYSTEM");
		}

		/// <summary>
		/// Splits a fixed 670-pixel total evenly over columnCount and gives that share to each
		/// column whose MaxWidth is 0 (no cap) or larger than the share. Integer division drops the
		/// remainder: 10 columns gives 67, and 9 gives 74. A columnCount of 0 throws
		/// DivideByZeroException. Fixed 20-pixel button columns are skipped while the share is
		/// above 20.
		/// </summary>
		protected virtual void AdjustColumnWidths(int columnCount)
		{
			const int MinimumWidth = 670;
			var standardWidth = MinimumWidth / columnCount;

			foreach (var column in DisplayLayout.Bands["Ledger_Entry"].Columns)
			{
				if (column.MaxWidth == 0 || column.MaxWidth > standardWidth)
				{
					column.Width = standardWidth;
				}
			}

			// The applying child band gets the same share, worked out from columnCount and not
			// from its own number of columns.
			foreach (var applicationColumn in DisplayLayout.Bands["FK_Ledger_Entry_Application__Ledger_Entry__from__ledger_entry_KEY"].Columns)
			{
				if (applicationColumn.MaxWidth == 0 || applicationColumn.MaxWidth > standardWidth)
				{
					applicationColumn.Width = standardWidth;
				}
			}
		}

		/// <summary>
		/// For every row of the grid, looks at the columns of that row's band and reassigns the
		/// bank account and entry type editors. A group-by column gets its dropdown list with the
		/// text cleared, and any other column gets the id editor. Returns true only if at least one
		/// column's editor actually changed. With no rows, no column is visited and the result is
		/// false. The band argument is used only to reach the grid.
		/// </summary>
		protected virtual bool AdjustEditorControls(UltraGridBand band)
		{
			var gridEditorRestored = false;

			foreach (var row in band.Layout.Grid.Rows)
			{
				foreach (var column in row.Band.Columns)
				{
					Control editor = null;
					switch (column.Key)
					{
						case "bank_account_KEY":
							// While the grid is grouped by this column, it uses the dropdown list,
							// whose leftover text is cleared first.
							if (column.IsGroupByColumn)
							{
								_bankDropDownList.Text = String.Empty;
								editor = _bankDropDownList;
							}
							else
							{
								editor = _bankAccountIdEditor;
							}
							break;
						case "ledger_entry_type_KEY":
							if (column.IsGroupByColumn)
							{
								_ledgerEntryTypeDropDownList.Text = String.Empty;
								editor = _ledgerEntryTypeDropDownList;
							}
							else
							{
								editor = _ledgerEntryTypeIdEditor;
							}

							break;
					}

					// The editor is assigned only when it differs, so repeat visits to the same
					// column do not set the return value to true.
					if (editor != null && column.EditorComponent != editor)
					{
						column.EditorComponent = editor;
						gridEditorRestored = true;
					}
				}
			}

			return gridEditorRestored;
		}

		/// <summary>
		/// On the top band, when the previously active cell was an amount and the row's entry type
		/// is set and is not Adjustment, works out the amount of the row just left. If that differs
		/// from _priorAmount, it opens the applied amounts form for the row. Otherwise, activating
		/// the link or custom field button cells opens their prompts. Unless no cell is active, it
		/// ends by recording the active cell's key and row index for the next activation.
		/// </summary>
		protected override void OnAfterCellActivate()
		{
			base.OnAfterCellActivate();

			if (ActiveRow.Band.Index == 0)
			{
				// The DBNull check comes before the cast, so a row whose entry type is not yet
				// chosen never reaches the applied amounts logic.
				if (_priorCellKey == "amount"
					&& !ActiveRow.Cells["ledger_entry_type_KEY"].Value.Equals(DBNull.Value)
					&& (LedgerEntryType)ActiveRow.Cells["ledger_entry_type_KEY"].Value != LedgerEntryType.Adjustment)
				{
					decimal priorAmount;
					var currentRowIndex = ActiveCell.Row.Index;
					// A stored index past the current row count, for example after rows were
					// removed, is reset to -1. That index then counts as a prior amount of zero.
					if (_priorCellRowIndex >= ActiveCell.Row.Band.Layout.Grid.Rows.Count)
					{
						_priorCellRowIndex = -1;
					}

					// Any valid prior row index, including 0, reads that row's own amount.
					if (_priorCellRowIndex >= 0
					    && _priorCellRowIndex < ActiveCell.Row.Band.Layout.Grid.Rows.Count
					    && ActiveCell.Row.Band.Layout.Grid.Rows[_priorCellRowIndex].Cells != null
					    && ActiveCell.Row.Band.Layout.Grid.Rows[_priorCellRowIndex].Cells["amount"].Value != DBNull.Value)
					{
						priorAmount = (decimal)ActiveCell.Row.Band.Layout.Grid.Rows[_priorCellRowIndex].Cells["amount"].Value;
					}
					else if (_priorCellRowIndex == -1)
					{
						priorAmount = decimal.Zero;
					}
					else
					{
						// Reached when the prior index is in range but that row has no cells or a
						// DBNull amount. The active row's own amount is used instead, and DBNull
						// counts as zero.
						priorAmount = ActiveCell.Row.Cells["amount"].Value.Equals(DBNull.Value) ? decimal.Zero : (decimal)ActiveCell.Row.Cells["amount"].Value;
					}

					var nextLedgerEntryType = ActiveCell.Row.Cells["ledger_entry_type_KEY"].Value;
					// The form opens only when the preference is on, the type is not
					// HealthCareReceipt, the amount changed, no row is being initialised, the row
					// may be left, and no auto-apply pass is running. Example: entering edit on
					// 100 stores _priorAmount 100; changing it to 150 and moving on gives
					// priorAmount 150, which is not 100, so the block runs.
					if ((LedgerEntryType) nextLedgerEntryType != LedgerEntryType.HealthCareReceipt
					    && UserPreferences.Instance.ReceiptEntryDisplayAppliedAmountsScreen
						&& priorAmount != _priorAmount && !_initializingRow && CanLeaveActiveRow() && !_autoApplying)
					{
						if (ActiveCell == null)
						{
							return;
						}

						// The flag is set before the grid is touched, so the cell activations
						// caused below, such as setting ActiveCell, skip this block. It is cleared
						// on the early return after a failed save and again at the end.
						_autoApplying = true;

						if (ActiveRow.Equals(_rowToBeUpdated))
						{
							_rowToBeUpdated = null;
						}

						try
						{
							// Painting is suspended while child rows are hidden and refreshed. The
							// finally block resumes it even if the save or the form throws.
							BeginUpdate();
							UltraGridRow parentRow = null;
							// If the user stayed on the same row, that row is saved first and
							// AutoApply runs on the saved row, and a null save result abandons the
							// whole step. If another row was left, that row is used as it is,
							// without saving.
							if (_priorCellRowIndex == ActiveRow.Index)
							{
								parentRow = SaveRow(ActiveCell.Row);
								if (parentRow == null)
								{
									_autoApplying = false;
									return;
								}

								AutoApply(parentRow);
							}
							else if (_priorCellRowIndex > -1 && _priorCellRowIndex < ActiveCell.Row.Band.Layout.Grid.Rows.Count)
							{
								parentRow = ActiveCell.Row.Band.Layout.Grid.Rows[_priorCellRowIndex];
							}

							if (parentRow != null)
							{
								// The first child band's rows are hidden while the form is open
								// and shown again after CollapseAll.
								foreach (UltraGridRow childRow in parentRow.ChildBands[0].Rows)
								{
									childRow.Hidden = true;
								}

								var returnParentView = parentRow.ListObject as DataRowView;
								// On OK, the entry and its applications are reloaded by key
								// through _facade, the row is re-initialised and then committed.
								// Any other result leaves the data as it was, but the row is still
								// collapsed.
								if (returnParentView != null && AppliedAmountsLauncher.LaunchAppliedAmountsForm(FindForm(), returnParentView.Row) == DialogResult.OK)
								{
									var parentLedgerEntryKey = (int)parentRow.Cells["ledger_entry_KEY"].Value;
									_facade.LoadLedgerEntry(parentLedgerEntryKey);
									_facade.LoadReceiptEntryLedgerEntryApplications(parentLedgerEntryKey);
									parentRow.Refresh(RefreshRow.FireInitializeRow);
									PerformAction(UltraGridAction.CommitRow);
								}

								parentRow.CollapseAll();

								foreach (UltraGridRow childRow in parentRow.ChildBands[0].Rows)
								{
									childRow.Hidden = false;
								}

								// Focus returns to the AppliedButton cell at the row index
								// captured at the start, but only while that index still exists.
								if (currentRowIndex < parentRow.Band.Layout.Grid.Rows.Count)
								{
									ActiveCell = parentRow.Band.Layout.Grid.Rows[currentRowIndex].Cells["AppliedButton"];
								}
							}
						}
						finally
						{
							EndUpdate();
						}

						// Edit mode is exited after painting resumes, and only then is the
						// re-entry flag cleared.
						PerformAction(UltraGridAction.ExitEditMode);
						_autoApplying = false;
					}
				}
				else if (ActiveCell.Column.Key == "LinkColumn" && UserPreferences.Instance.ReceiptEntryDisplayLinks)
				{
					ShowLinksPrompt(ActiveRow);
				}
				else if (ActiveCell.Column.Key == "CustomField" && UserPreferences.Instance.ReceiptEntryDisplayCustomFields)
				{
					ShowCustomFieldsPrompt(ActiveRow);
				}
			}

			if (ActiveCell == null)
			{
				return;
			}
			// Recorded for cells on any band. The index is the row's position within its own
			// collection, and the lookup above reads it against the grid's top-level rows.
			_priorCellKey = ActiveCell.Column.Key;
			_priorCellRowIndex = ActiveCell.Row.Index;
		}

		/// <summary>
		/// Performs pre-cell exit edit and exit processing
		/// </summary>
		/// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
		protected override void OnBeforeCellDeactivate(CancelEventArgs e)
		{
			// The spell check runs only on the comments column with the preference on, and only
			// when the text differs from _cellTextBeforeEnterEditMode. A corrected text is written
			// back only if it differs from the cell text.
			base.OnBeforeCellDeactivate(e);

			var activeCell = ActiveCell;
			if (activeCell != null && activeCell.Column.Key == LedgerEntryEntity.CommentsColumnDescriptor
				&& UserPreferences.Instance.ReceiptEntryAutoCheckSpelling)
			{
				var cellText = activeCell.Text;
				if (_cellTextBeforeEnterEditMode != cellText)
				{
					var correctedCell = SpellCheckDialog.CheckSpelling(cellText);
					if (correctedCell != cellText)
					{
						activeCell.Value = correctedCell;
					}

					// Stores the text as it was before correction, so leaving the cell again with
					// unchanged, uncorrected text skips the check.
					_cellTextBeforeEnterEditMode = cellText;
				}
			}
		}

		/// <summary>
		/// Records the prior amount after entering edit mode.
		/// </summary>
		protected override void OnAfterEnterEditMode()
		{
			base.OnAfterEnterEditMode();

			if (ActiveCell.Column.Key == "amount")
			{
				// DBNull is stored as zero, so a blank amount compares as 0 when the cell is later
				// left.
				_priorAmount = ActiveCell.Value == DBNull.Value ? decimal.Zero : (decimal)ActiveCell.Value;
			}
		}

		protected override void OnAfterExitEditMode()
		{
			base.OnAfterExitEditMode();

			if (ActiveCell == null)
			{
				return;
			}

			// Invoice search text is kept only when _matchedInvoiceRow is set; otherwise the cell
			// is cleared as editing ends.
			if (ActiveCell.Column.Key == "InvoiceSearch" && _matchedInvoiceRow == null)
			{
				ActiveCell.Value = string.Empty;
			}
		}

		protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
		{
			base.OnInitializeLayout(e);

			var ledgerEntryBand = e.Layout.Bands["Ledger_Entry"];

			ledgerEntryBand.Override.SummaryFooterCaptionVisible = DefaultableBoolean.False;
			ledgerEntryBand.Override.ExpansionIndicator = ShowExpansionIndicator.CheckOnDisplay;

			var ledgerInvoiceSearch = ledgerEntryBand.Columns.Add("InvoiceSearch");
			// User preferences decide whether Tab stops on the search column and whether the
			// column is shown at all.
			ledgerInvoiceSearch.TabStop = !UserPreferences.Instance.ReceiptEntryInvoiceSearchSkip;
			ledgerInvoiceSearch.Hidden = UserPreferences.Instance.ReceiptEntryInvoiceSearchHide;

			ledgerInvoiceSearch.AllowGroupBy = DefaultableBoolean.False;
			ledgerInvoiceSearch.SortIndicator = SortIndicator.Disabled;
			ledgerInvoiceSearch.CellActivation = Activation.AllowEdit;
			ledgerInvoiceSearch.DataType = typeof (String);
			ledgerInvoiceSearch.Style = ColumnStyle.Edit;
			ledgerInvoiceSearch.CellButtonAppearance.TextHAlign = HAlign.Left;
			ledgerInvoiceSearch.MinWidth = 20;
			ledgerInvoiceSearch.Width = ledgerInvoiceSearch.MinWidth;

			// The three button columns are locked with MinWidth, MaxWidth and Width all equal to
			// 20. This fixes their size and makes AdjustColumnWidths leave them alone whenever its
			// share is above 20.
			var ledgerAppliedButtonColumn = ledgerEntryBand.Columns.Add("AppliedButton");
			ledgerAppliedButtonColumn.CellActivation = Activation.ActivateOnly;
			ledgerAppliedButtonColumn.DataType = typeof(string);
			ledgerAppliedButtonColumn.Style = ColumnStyle.Button;
			ledgerAppliedButtonColumn.ButtonDisplayStyle = ButtonDisplayStyle.Always;
			ledgerAppliedButtonColumn.CellButtonAppearance.TextHAlign = Infragistics.Win.HAlign.Center;
			ledgerAppliedButtonColumn.DefaultCellValue = Strings.Ellipsis;
			ledgerAppliedButtonColumn.LockedWidth = true;
			ledgerAppliedButtonColumn.MinWidth = 20;
			ledgerAppliedButtonColumn.MaxWidth = ledgerAppliedButtonColumn.MinWidth;
			ledgerAppliedButtonColumn.Width = ledgerAppliedButtonColumn.MaxWidth;

			var customFieldButtonColumn = ledgerEntryBand.Columns.Add("CustomField");
			customFieldButtonColumn.CellActivation = Activation.ActivateOnly;
			customFieldButtonColumn.DataType = typeof(string);
			customFieldButtonColumn.SortIndicator = SortIndicator.Disabled;
			customFieldButtonColumn.Style = ColumnStyle.Button;
			customFieldButtonColumn.ButtonDisplayStyle = ButtonDisplayStyle.Always;
			customFieldButtonColumn.CellButtonAppearance.TextHAlign = Infragistics.Win.HAlign.Center;
			customFieldButtonColumn.Header.Appearance.Image = _customFieldsActiveImage;
			customFieldButtonColumn.DefaultCellValue = Strings.Ellipsis;
			customFieldButtonColumn.LockedWidth = true;
			customFieldButtonColumn.MinWidth = 20;
			customFieldButtonColumn.MaxWidth = customFieldButtonColumn.MinWidth;
			customFieldButtonColumn.Width = customFieldButtonColumn.MaxWidth;

			var linkButtonColumn = ledgerEntryBand.Columns.Add("LinkColumn");
			linkButtonColumn.CellActivation = Activation.ActivateOnly;
			linkButtonColumn.DataType = typeof(string);
			linkButtonColumn.SortIndicator = SortIndicator.Disabled;
			linkButtonColumn.Style = ColumnStyle.Button;
			linkButtonColumn.ButtonDisplayStyle = ButtonDisplayStyle.Always;
			linkButtonColumn.CellButtonAppearance.TextHAlign = Infragistics.Win.HAlign.Center;
			linkButtonColumn.Header.Appearance.Image = _linksActiveImage;
			linkButtonColumn.DefaultCellValue = Strings.Ellipsis;
			linkButtonColumn.LockedWidth = true;
			linkButtonColumn.MinWidth = 20;
			linkButtonColumn.MaxWidth = linkButtonColumn.MinWidth;
			linkButtonColumn.Width = linkButtonColumn.MaxWidth;

			// The bank and entry type dropdown lists join the grid's Controls here.
			// AdjustEditorControls later assigns them as editors for group-by columns.
			AddBankAccountListControl(Controls, _bankDropDownList);

			_ledgerEntryTypeDropDownList.InitializeLayout += LedgerEntryType_InitializeLayout;
			DropDownListManagerBase.Instance.Configure(_ledgerEntryTypeDropDownList, "Ledger_Entry_Type", true, null);
			_ledgerEntryTypeDropDownList.DisplayMember = LedgerEntryTypeEntity.LedgerEntryTypeId;
			Controls.Add(_ledgerEntryTypeDropDownList);

			// Every ledger entry column gets a 20-pixel minimum. The empty cases keep the listed
			// columns visible with their defaults, and the default case hides every column not
			// named.
			const int MinimumColumnWidth = 20;
			foreach (var column in ledgerEntryBand.Columns)
			{
				column.MinWidth = MinimumColumnWidth;

				switch (column.Key)
				{
					case "bank_account_KEY":
						column.EditorComponent = _bankAccountIdEditor;
						column.MaxLength = _bankDropDownList.MaxLength;
						break;
					case "entry_date":
						// Date limits and nullability come from the column descriptors. The cast
						// requires the column's editor to already be a DropDownCalendar.
						var descriptor = (DateTimeColumnDescriptor)DataFacade.LedgerEntry.ColumnDescriptors["entry_date"];
						((DropDownCalendar)column.EditorComponent).AllowNull = LedgerEntryEntity.EntryDateColumnDescriptor.AllowDBNull;
						column.MinValue = descriptor.MinValue;
						column.MaxValue = descriptor.MaxValue;
						break;
					case "client__client_id":
						column.MaxLength = _clientSearchTextBox.MaxLength;
						column.SortComparer = new NaturalOrderGridComparer();
						break;
					case "client__description":
						column.CellActivation = Activation.Disabled;
						break;
					case "ledger_entry_type_KEY":
						column.EditorComponent = _ledgerEntryTypeIdEditor;
						column.MaxLength = _ledgerEntryTypeDropDownList.MaxLength;
						column.SortComparer = new NaturalOrderGridComparer();
						break;
					case "amount":
						// The amount uses the ReceiptEntry implied-decimal calculator. Its sign
						// toggling is tied to the entry type column, and its sorting goes through
						// LedgerEntryAmountComparer.
						var amountCalc = column.SetColumnCalculator(ImpliedDecimalType.ReceiptEntry);
						amountCalc.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.General;
						amountCalc.CalculatorShowMemoryButtons = false;
						amountCalc.ShouldToggleSign = AmountDataFilter.ShouldToggleSign("ledger_entry_type_KEY");
						column.SortComparer = new LedgerEntryAmountComparer();
						column.CellAppearance.TextHAlign = HAlign.Right;
						break;
					case "live_closed_amount":
						column.SetColumnCalculator(ImpliedDecimalType.ReceiptEntry);
						column.CellAppearance.TextHAlign = HAlign.Right;
						column.CellActivation = Activation.NoEdit;
						break;
					case "InvoiceSearch":
						column.MaxLength = _invoiceSearchTextBox.MaxLength;
						break;
					case "comments":
						column.Style = ColumnStyle.EditButton;
						column.Nullable = Infragistics.Win.UltraWinGrid.Nullable.EmptyString;
						break;
					case "internal_comments":
						column.Style = ColumnStyle.EditButton;
						column.Hidden = true;
						column.Nullable = Infragistics.Win.UltraWinGrid.Nullable.EmptyString;
						break;
					case "bank_account__description":
						break;
					case "ledger_entry_type__description":
						break;
					case "reference":
						break;
					case "AppliedButton":
						break;
					case "CustomField":
						break;
					case "LinkColumn":
						break;
					default:
						column.Hidden = true;
						break;
				}
			}

			// Sets a fixed visible order from 0 to 15. Each named column must exist in the band,
			// which is why the four unbound columns are added above.
			ledgerEntryBand.Columns["InvoiceSearch"].Header.VisiblePosition = 0;
			ledgerEntryBand.Columns["bank_account_KEY"].Header.VisiblePosition = 1;
			ledgerEntryBand.Columns["bank_account__description"].Header.VisiblePosition = 2;
			ledgerEntryBand.Columns["entry_date"].Header.VisiblePosition = 3;
			ledgerEntryBand.Columns["client__client_id"].Header.VisiblePosition = 4;
			ledgerEntryBand.Columns["client__description"].Header.VisiblePosition = 5;
			ledgerEntryBand.Columns["ledger_entry_type_KEY"].Header.VisiblePosition = 6;
			ledgerEntryBand.Columns["ledger_entry_type__description"].Header.VisiblePosition = 7;
			ledgerEntryBand.Columns["reference"].Header.VisiblePosition = 8;
			ledgerEntryBand.Columns["amount"].Header.VisiblePosition = 9;
			ledgerEntryBand.Columns["AppliedButton"].Header.VisiblePosition = 10;
			ledgerEntryBand.Columns["live_closed_amount"].Header.VisiblePosition = 11;
			ledgerEntryBand.Columns["comments"].Header.VisiblePosition = 12;
			ledgerEntryBand.Columns["internal_comments"].Header.VisiblePosition = 13;
			ledgerEntryBand.Columns["LinkColumn"].Header.VisiblePosition = 14;
			ledgerEntryBand.Columns["CustomField"].Header.VisiblePosition = 15;

			// The application band allows no adds, deletes or updates. All its columns are hidden,
			// and then only five are shown again, at positions 0 to 3 and 5.
			var applicationBand = e.Layout.Bands["FK_Receipt_Entry_Ledger_Entry_Application__Ledger_Entry"];
			applicationBand.Override.AllowAddNew = AllowAddNew.No;
			applicationBand.Override.AllowDelete = DefaultableBoolean.False;
			applicationBand.Override.AllowUpdate = DefaultableBoolean.False;
			var applicationBandColumns = applicationBand.Columns;
			foreach (var column in applicationBandColumns)
			{
				column.Hidden = true;
			}

			var referenceColumn = applicationBandColumns["reference"];
			referenceColumn.Hidden = false;
			referenceColumn.Header.VisiblePosition = 0;

			var descriptionColumn = applicationBandColumns["description"];
			descriptionColumn.Hidden = false;
			descriptionColumn.Header.VisiblePosition = 1;

			var entryDateColumn = applicationBandColumns["entry_date"];
			entryDateColumn.Hidden = false;
			entryDateColumn.Header.VisiblePosition = 2;

			var amountColumn = applicationBandColumns["amount"];
			amountColumn.Hidden = false;
			amountColumn.Header.VisiblePosition = 3;
			var amountColumnCalculator = amountColumn.SetColumnCalculator(ImpliedDecimalType.ReceiptEntry);
			// Both amounts in the application band are displayed through AppliedAmountDataFilter.
			amountColumnCalculator.DataFilterWithFormatting = new AppliedAmountDataFilter();
			amountColumn.CellAppearance.TextHAlign = HAlign.Right;

			var appliedAmountColumn = applicationBandColumns[LedgerEntryApplicationEntity.AppliedAmount];
			appliedAmountColumn.Hidden = false;
			appliedAmountColumn.Header.VisiblePosition = 5;
			var appliedAmountColumnCalculator = appliedAmountColumn.SetColumnCalculator(ImpliedDecimalType.ReceiptEntry);
			appliedAmountColumnCalculator.DataFilterWithFormatting = new AppliedAmountDataFilter();
			appliedAmountColumn.CellAppearance.TextHAlign = HAlign.Right;

			var applyingChildBand = e.Layout.Bands["FK_Ledger_Entry_Application__Ledger_Entry__from__ledger_entry_KEY"];
			var appliedChildBand = e.Layout.Bands["FK_Ledger_Entry_Application__Ledger_Entry__to__ledger_entry_KEY"];
			// Both ledger entry application child bands are hidden, although AdjustColumnWidths
			// still sets widths in the applying one.
			applyingChildBand.Hidden = true;
			appliedChildBand.Hidden = true;

			// The base grid captions are set before translation, so the translated captions are
			// kept.
			TranslateGridColumns();
			PerformTranslation();
			// User preferences are applied after every column has been added, ordered and
			// captioned.
			HandleUserPreferences();
		}

		/// <summary>
		/// Overwrites the header caption of every column in every band with
		/// GridUtilities.GetBaseGridCaptionValue, looked up by band key and column key. This
		/// includes the unbound columns added in OnInitializeLayout.
		/// </summary>
		private void TranslateGridColumns()
		{
			foreach (var band in DisplayLayout.Bands)
			{
				foreach (var column in band.Columns)
				{
					column.Header.Caption = GridUtilities.GetBaseGridCaptionValue(band.Key, column.Key);
				}
			}
		}
	}
}
