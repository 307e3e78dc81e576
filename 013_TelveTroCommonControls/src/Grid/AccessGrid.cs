using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;
using System;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls.Grid
{
	/// <summary>
	/// Grid for data entry that behaves like a spreadsheet: arrow, Home, End, Page and F2 keys move
	/// between cells and put the target cell straight into edit mode.
	/// </summary>
	public class AccessGrid : NaturalOrderGrid
	{
	    public AccessGrid()
		{
			// Only one column and one row scroll region is allowed, so the grid cannot be split
			// into several panes.
			DisplayLayout.MaxColScrollRegions = 1;
			DisplayLayout.MaxRowScrollRegions = 1;
		}

		protected override void OnInitializePrintPreview(CancelablePrintPreviewEventArgs e)
		{
			// The preview dialog takes the application icon only when a shell setup and its icon
			// both exist. If either is null, the default icon stays.
			Services.ApplicationShellSetupBase appSetup = InstanceManagers.ApplicationShellSetupBase;

			if(appSetup != null && appSetup.ApplicationIcon != null)
			{
				e.PrintPreviewSettings.DialogIcon = appSetup.ApplicationIcon;
			}

			//	set the print margins a bit larger to give the page more space.
			e.PrintDocument.DefaultPageSettings.Margins.Bottom = 50;
			e.PrintDocument.DefaultPageSettings.Margins.Left = 50;
			e.PrintDocument.DefaultPageSettings.Margins.Right = 50;
			e.PrintDocument.DefaultPageSettings.Margins.Top = 50;

			// The margins are set before the base call, so handlers of the event already see the
			// 50 margins.
			base.OnInitializePrintPreview(e);
		}

		protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
		{
			// Only the default value is replaced, so a layout that set AllowAddNew explicitly
			// keeps its own choice.
			if (e.Layout.Override.AllowAddNew == AllowAddNew.Default)
			{
				e.Layout.Override.AllowAddNew = AllowAddNew.FixedAddRowOnTop;
			}

			base.OnInitializeLayout (e);

			// Runs after the base layout so that the first cell exists before it is activated.
			this.PerformAction(UltraGridAction.FirstCellInGrid);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			UltraGridCell activeCell =this.ActiveCell;

			if(activeCell != null && activeCell.IsInEditMode)
			{
				SearchEditorWithText editor = activeCell.EditorResolved as SearchEditorWithText;

				//	If this is a ComboBox-like SearchEditorWithText editor,
				//	tell FilteredDropDown to handle the MouseWheel event.
				if(editor != null && editor.SearchTextParent.SearchUltraTextEditor.BehaveMoreLikeACombo)
				{
					// The wheel goes to the open filter list only. While the list is closed, the
					// wheel falls through to normal grid scrolling.
					if(editor.IsSearchFilterDropped == true)
					{
						editor.DropDownSearchFilter.HandleParentMouseWheel(e);
						return;
					}
				}
			}

			base.OnMouseWheel (e);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			UltraGridCell activeCell =this.ActiveCell;

			if(activeCell != null && activeCell.IsInEditMode)
			{
				SearchEditorWithText editor = activeCell.EditorResolved as SearchEditorWithText;

				// Enter with an open filter list only closes the list. Returning true stops the
				// grid from committing the cell or moving to the next row.
				if(editor != null 
					&& editor.SearchTextParent.SearchUltraTextEditor.BehaveMoreLikeACombo
					&& editor.IsSearchFilterDropped == true
					&& keyData == Keys.Enter)
				{
					editor.ShowDropDown(false);
					return true;
				}
			}
			
			return base.ProcessDialogKey (keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			UltraGridCell activeCell =this.ActiveCell;

			if(activeCell != null && activeCell.IsInEditMode)
			{
				SearchEditorWithText editor = activeCell.EditorResolved as SearchEditorWithText;

				//	If this is a ComboBox-like SearchEditorWithText editor,
				//	intercept some common keys
				//	to prevent the UltraGrid's cell activation process
				//	and the UltraGrid's navigation process.
				if(editor != null && editor.SearchTextParent.SearchUltraTextEditor.BehaveMoreLikeACombo)
				{
					// F3 goes to the editor whether or not the list is open. It is not marked
					// handled here, so it can still reach the switch below.
					if(e.KeyCode == Keys.F3)
					{
						editor.HandleF3(e);
					}
					//	If user is navigating in the filter results, handle the
					//	keystroke here and prevent the next control from receiving it.
					else if(editor.IsSearchFilterDropped == true)
					{
						if(e.KeyCode == Keys.Escape)
						{
							editor.ShowDropDown(false);
							e.Handled = true;
						}
						else
						{
							// The editor decides whether to set Handled. Keys it leaves unhandled
							// still go through grid navigation below.
							editor.HandleCommonKeyDown(e);
						}
					}
				}
			}

			// Navigation is skipped while any grid dropdown is open, so arrow keys move inside the
			// list and not between cells.
			if(e.Handled == false && (CurrentState & UltraGridState.IsDroppedDown) == 0)
			{
				switch(e.KeyCode)
				{
					case Keys.Up:
						HandleKeyUp(e);
						break;
					case Keys.Down:
						HandleKeyDown(e);
						break;
					case Keys.Right:
						HandleKeyRight(e);
						break;
					case Keys.Left:
						HandleKeyLeft(e);
						break;
					case Keys.F2:
						HandleKeyF2(e);
						break;
					case Keys.Home:
						HandleKeyHome(e);
						break;
					case Keys.End:
						HandleKeyEnd(e);
						break;
					case Keys.PageUp:
						HandleKeyPageUp(e);
						break;
					case Keys.PageDown:
						HandleKeyPageDown(e);
						break;
					case Keys.Space:
						HandleKeySpace(e);
						break;
				}
			}

			// The base handler is always called, even for handled keys, so KeyDown subscribers
			// still get every key.
			base.OnKeyDown (e);
		}

		private void HandleKeyUp(KeyEventArgs e)
		{
			//	Let the alt key work normally, e.g. alt-left should go back.
			if(e.Alt)
			{
				return;
			}

			// Shift combinations are left to the grid, so Shift+Up can still extend a selection.
			if(e.Shift)
			{
				return;
			}

			if(e.Control)
			{
				if(this.ActiveCell != null)
				{
					//	If the cell isn't editable...
					//	or if we are editing and the text insertion point is already at the beginning...
					//	Move focus to the first row in the same column.
					if(IsUnselectableCell())
					{
						UltraGridColumn savedColumn = ActiveCell.Column;

						this.PerformAction(UltraGridAction.FirstRowInGrid);
						// Restores the column, because FirstRowInGrid may land on a different
						// cell.
						this.ActiveCell = this.ActiveRow.Cells[savedColumn];
						this.PerformAction(UltraGridAction.EnterEditMode);
						e.Handled = true;
					}
					else
					if(this.ActiveCell.IsInEditMode && this.ActiveCell.SelStart == 0)
					{
						UltraGridColumn savedColumn = ActiveCell.Column;

						this.PerformAction(UltraGridAction.FirstRowInGrid);
						this.ActiveCell = this.ActiveRow.Cells[savedColumn];
						this.PerformAction(UltraGridAction.EnterEditMode);
						e.Handled = true;
					}
				}
			}
			else
			{
				if(this.ActiveCell != null)
				{
					// A plain Up always leaves the cell, even when the caret is in the middle of
					// the text.
					this.PerformAction(UltraGridAction.AboveCell);
					this.PerformAction(UltraGridAction.EnterEditMode);
					e.Handled = true;
				}
			}
		}

		private void HandleKeyDown(KeyEventArgs e)
		{
			//	Let the alt key work normally, e.g. alt-left should go back.
			if(e.Alt)
			{
				return;
			}

			if(e.Shift)
			{
				return;
			}

			if(e.Control)
			{
				if(this.ActiveCell != null)
				{
					//	If the cell isn't editable...
					//	or if we are editing and the text insertion point is already at the end...
					//	Move focus to the last row in the same column.
					if(IsUnselectableCell())
					{
						UltraGridColumn savedColumn = ActiveCell.Column;

						// With a fixed add-row on top, LastRowInGrid can land on the add-row.
						// Stepping back one index then gives the last real row. At index 0 the
						// add-row is the only row and is kept.
						this.PerformAction(UltraGridAction.LastRowInGrid);			//	correctly handle last non-add row
						if(this.ActiveRow.IsAddRow && this.ActiveRow.Index > 0)
						{
							this.ActiveRow = this.Rows[this.ActiveRow.Index - 1];
						}
						this.ActiveCell = this.ActiveRow.Cells[savedColumn];
						this.PerformAction(UltraGridAction.EnterEditMode);
						e.Handled = true;
					}
					else
					if(this.ActiveCell.IsInEditMode && this.ActiveCell.SelStart+this.ActiveCell.SelLength == this.ActiveCell.Text.Length)
					{
						UltraGridColumn savedColumn = ActiveCell.Column;

						this.PerformAction(UltraGridAction.LastRowInGrid);			//	correctly handle last non-add row
						if(this.ActiveRow.IsAddRow && this.ActiveRow.Index > 0)
						{
							this.ActiveRow = this.Rows[this.ActiveRow.Index - 1];
						}
						this.ActiveCell = this.ActiveRow.Cells[savedColumn];
						this.PerformAction(UltraGridAction.EnterEditMode);
						e.Handled = true;
					}
				}
			}
			else
			{
				if(this.ActiveCell != null)
				{
					this.PerformAction(UltraGridAction.BelowCell);
					this.PerformAction(UltraGridAction.EnterEditMode);
					e.Handled = true;
				}
			}
		}

		private void HandleKeyLeft(KeyEventArgs e)
		{
			//	Let the alt key work normally, e.g. alt-left should go back.
			if(e.Alt)
			{
				return;
			}

			if(e.Shift)
			{
				return;
			}

			if(this.ActiveCell != null)
			{
				//	If the cell isn't editable...
				//	or if we are editing and the text insertion point is already at the beginning...
				//	Move focus one cell left (Like the shift tab).
				if(IsUnselectableCell())
				{
					this.PerformAction(UltraGridAction.PrevCellByTab);
					this.PerformAction(UltraGridAction.EnterEditMode);
					e.Handled = true;
				}
				else
				if(this.ActiveCell.IsInEditMode && this.ActiveCell.SelStart == 0)
				{
					this.PerformAction(UltraGridAction.PrevCellByTab);
					this.PerformAction(UltraGridAction.EnterEditMode);
					e.Handled = true;
				}
			}
		}

		private void HandleKeyRight(KeyEventArgs e)
		{
			//	Let the alt key work normally, e.g. alt-left should go back.
			if(e.Alt)
			{
				return;
			}

			if(e.Shift)
			{
				return;
			}

			if(this.ActiveCell != null)
			{
				//	If the cell isn't editable...
				//	or if we are editing and the text insertion point is already at the end...
				//	Move focus one cell right (Like the tab).
				if(IsUnselectableCell())
				{
					this.PerformAction(UltraGridAction.NextCellByTab);
					this.PerformAction(UltraGridAction.EnterEditMode);
					e.Handled = true;
				}
				else
				if(this.ActiveCell.IsInEditMode && this.ActiveCell.SelStart+this.ActiveCell.SelLength == this.ActiveCell.Text.Length)
				{
					this.PerformAction(UltraGridAction.NextCellByTab);
					this.PerformAction(UltraGridAction.EnterEditMode);
					e.Handled = true;
				}
			}
		}

		private void HandleKeyF2(KeyEventArgs e)
		{
			//	Let the alt key work normally, e.g. alt-F2 should get a function list.
			if(e.Alt)
			{
				return;
			}

			if(e.Control)
			{
				return;
			}

			if(this.ActiveCell != null)
			{
				//	If the cell isn't in edit mode, enter it.
				if(this.ActiveCell.IsInEditMode == false)
				{
					this.PerformAction(UltraGridAction.EnterEditMode);
					e.Handled = true;
				}
				//	If the cell is editable...
				//	If the whole text is selected, deselect it and put the insertion point at the end.
				//	Otherwise select the whole text.
				else if(IsUnselectableCell() == false)
				{
					// Whole text selected means SelStart 0 and SelLength equal to the text length.
					// Empty text counts as fully selected, so F2 then just sets the caret to 0.
					if(this.ActiveCell.SelStart == 0 && this.ActiveCell.SelLength == this.ActiveCell.Text.Length)
					{
						this.ActiveCell.SelLength = 0;
						this.ActiveCell.SelStart = this.ActiveCell.Text.Length;
					}
					else
					{
						this.ActiveCell.SelStart = 0;
						this.ActiveCell.SelLength = this.ActiveCell.Text.Length;
					}

					e.Handled = true;
				}
			}
		}

		private void HandleKeyHome(KeyEventArgs e)
		{
			//	Let the alt key work normally, e.g. alt-home should go home.
			if(e.Alt)
			{
				return;
			}

			if(e.Control)
			{
				if(this.ActiveCell != null)
				{
					//	If the cell isn't editable...
					//	or if we are editing and the whole text is selected...
					//	Move focus to the first cell in the grid (Like the ctrl home).
					if(IsUnselectableCell())
					{
						this.PerformAction(UltraGridAction.FirstCellInGrid);
						this.PerformAction(UltraGridAction.EnterEditMode);
						e.Handled = true;
					}
					else
						if(this.ActiveCell.IsInEditMode && this.ActiveCell.SelStart == 0 && this.ActiveCell.SelLength == this.ActiveCell.Text.Length)
					{
						this.PerformAction(UltraGridAction.FirstCellInGrid);
						this.PerformAction(UltraGridAction.EnterEditMode);
						e.Handled = true;
					}
				}
			}
			else
			{
				if(this.ActiveCell != null)
				{
					//	If the cell isn't editable...
					//	or if we are editing and the whole text is selected...
					//	Move focus to the first cell in the row (Like the home).
					if(IsUnselectableCell())
					{
						this.PerformAction(UltraGridAction.FirstCellInRow);
						this.PerformAction(UltraGridAction.EnterEditMode);
						e.Handled = true;
					}
					else
						if(this.ActiveCell.IsInEditMode && this.ActiveCell.SelStart == 0 && this.ActiveCell.SelLength == this.ActiveCell.Text.Length)
					{
						this.PerformAction(UltraGridAction.FirstCellInRow);
						this.PerformAction(UltraGridAction.EnterEditMode);
						e.Handled = true;
					}
				}
			}
		}

		private void HandleKeyEnd(KeyEventArgs e)
		{
			//	Let the alt key work normally, e.g. alt-end should go end.
			if(e.Alt)
			{
				return;
			}

			if(e.Control)
			{
				if(this.ActiveCell != null)
				{
					//	If the cell isn't editable...
					//	or if we are editing and the whole text is selected...
					//	Move focus to the last cell in the grid (Like the ctrl end).
					if(IsUnselectableCell())
					{
						this.PerformAction(UltraGridAction.LastCellInGrid);
						// Ctrl+End can land on the add-row, so it steps one cell up to the last
						// real row.
						if(this.ActiveRow.IsAddRow)
						{
							this.PerformAction(UltraGridAction.AboveCell);
						}
						this.PerformAction(UltraGridAction.EnterEditMode);
						e.Handled = true;
					}
					else
						if(this.ActiveCell.IsInEditMode && this.ActiveCell.SelStart == 0 && this.ActiveCell.SelLength == this.ActiveCell.Text.Length)
					{
						this.PerformAction(UltraGridAction.LastCellInGrid);
						if(this.ActiveRow.IsAddRow)
						{
							this.PerformAction(UltraGridAction.AboveCell);
						}
						this.PerformAction(UltraGridAction.EnterEditMode);
						e.Handled = true;
					}
				}
			}
			else
			{
				if(this.ActiveCell != null)
				{
					//	If the cell isn't editable...
					//	or if we are editing and the whole text is selected...
					//	Move focus to the last cell in the row (Like the end).
					if(IsUnselectableCell())
					{
						this.PerformAction(UltraGridAction.LastCellInRow);
						this.PerformAction(UltraGridAction.EnterEditMode);
						e.Handled = true;
					}
					else
						if(this.ActiveCell.IsInEditMode && this.ActiveCell.SelStart == 0 && this.ActiveCell.SelLength == this.ActiveCell.Text.Length)
					{
						this.PerformAction(UltraGridAction.LastCellInRow);
						this.PerformAction(UltraGridAction.EnterEditMode);
						e.Handled = true;
					}
				}
			}
		}

		private void HandleKeyPageUp(KeyEventArgs e)
		{
			//	Let the alt key work normally, e.g. alt-pageup should go back.
			if(e.Alt)
			{
				return;
			}

			if(e.Control)
			{
				return;
			}

			if(this.ActiveCell != null)
			{
				this.PerformAction(UltraGridAction.PageUpCell);
				this.PerformAction(UltraGridAction.EnterEditMode);
				e.Handled = true;
			}
		}

		private void HandleKeyPageDown(KeyEventArgs e)
		{
			//	Let the alt key work normally.
			if(e.Alt)
			{
				return;
			}

			if(e.Control)
			{
				return;
			}

			if(this.ActiveCell != null)
			{
				this.PerformAction(UltraGridAction.PageDownCell);
				this.PerformAction(UltraGridAction.EnterEditMode);
				e.Handled = true;
			}
		}
		
		private void HandleKeySpace(KeyEventArgs e)
		{
			// Space presses a button cell as a click would. Only Ctrl+Alt+Shift+Space is left to
			// pass through.
			if(this.ActiveCell != null &&this.ActiveCell.StyleResolved == ColumnStyle.Button && !(e.Alt && e.Control && e.Shift) )
			{
                this.OnClickCellButton(new CellEventArgs(this.ActiveCell));
				e.Handled = true;
			}
		}

		/// <summary>
		/// Cell styles that have no text caret. For these, arrow and Home/End navigation leaves the
		/// cell at once.
		/// </summary>
		private bool IsUnselectableCell()
		{
			return (this.ActiveCell.StyleResolved == ColumnStyle.Button || this.ActiveCell.StyleResolved == ColumnStyle.CheckBox || this.ActiveCell.StyleResolved == ColumnStyle.TriStateCheckBox || this.ActiveCell.StyleResolved == ColumnStyle.DropDownList);
		}
	}

	/// <summary>
	/// Event data for copying an appearance. Setting Cancel lets a handler stop the copy of the
	/// named appearance.
	/// </summary>
	public class AppearanceCopyingEventArgs : System.ComponentModel.CancelEventArgs
	{
		private readonly AppearanceBase _sourceAppearance;
		private readonly AppearanceBase _targetAppearance;
		private readonly string _name;
		
		public AppearanceCopyingEventArgs(string name,
			AppearanceBase sourceAppearance, AppearanceBase targetAppearance)
		{
			_name = name;
			_sourceAppearance = sourceAppearance;
			_targetAppearance = targetAppearance;
		}

		public AppearanceBase SourceAppearance { get { return _sourceAppearance; } }
		public AppearanceBase TargetAppearance { get { return _targetAppearance; } }
		public string Name { get { return _name; } }
	}
}
