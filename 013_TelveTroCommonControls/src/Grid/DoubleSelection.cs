/*
 * Lets the user move items between an "available" list on the left and a "selected" list on the
 * right. Both grids are bound to the same data source and DataMember, so every item has one row in
 * each grid, matched by list index. An item's side is decided by which of its two rows is visible.
 * Buttons, double-clicks and the public select methods all move items by hiding one row and
 * showing the other, and an ItemSelectionChanging handler can veto moves made by MoveRows,
 * SelectItem or UnselectItem. The context menus raise add, edit, delete and filter events for the
 * row under the cursor, and rows in an "Active_Filter" table drive filter changes on the left
 * grid. Set DataSource and DataMember, then call DataBind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Glossary;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls.Grid
{
	/// <summary>
	/// Selects items from one list and moves them to another. Note that the items contained in these lists
	/// are only valid for the duration of the call to whatever edit functions are being called. Storing these
	/// items between calls will not work as some of the grid functionality is automatically refreshed according
	/// to multi-user functionality.
	/// </summary>
	public class DoubleSelection : System.Windows.Forms.UserControl
	{
		private bool _readOnly;
		/// <summary>
		/// Set by a right mouse-down on a grid and cleared after the context menu pops up, so the
		/// popup handler knows to hit-test the cursor position rather than use the active row.
		/// </summary>
		private bool _gridClicked;
		private System.Windows.Forms.Button selectButton;
		private System.Windows.Forms.Button unselectButton;
		private System.Windows.Forms.Button selectAllButton;
		private System.Windows.Forms.Button unselectAllButton;
		private System.Windows.Forms.Panel centerPanel;
		/// <summary>
		/// True while MoveRows runs, so the AfterSelectChange handlers skip button updates until
		/// the whole batch is done.
		/// </summary>
		private bool _inMoveRows;
		private object dataSource;
		/// <summary>
		/// Holds the row the context menu refers to: a grid row, null when no row was under the
		/// cursor, or DBNull.Value when the popup subscriber rejected the row. The edit and delete
		/// events receive this value.
		/// </summary>
		private object _popupValue;
		private string _filterListName;
		private System.Data.DataSet _activeFiltersDataSet;
		private TelveTro.Common.Settings.IGridSettings _leftGridSettings;
		private TelveTro.Common.Settings.IGridSettings _rightGridSettings;
		/// <summary>
		/// Set when a context menu opens and cleared after add, edit or delete runs. While it is
		/// set, newly created rows are placed on the left side and selected by the InitializeRow
		/// handlers.
		/// </summary>
		private NaturalOrderGrid _clickedUltraGrid;
		private NaturalOrderGrid rightUltraGrid;
		private NaturalOrderGrid leftUltraGrid;
		private System.Windows.Forms.ContextMenu leftContextMenu;
		private System.Windows.Forms.ContextMenu rightContextMenu;
		private System.Windows.Forms.MenuItem addRightMenuItem;
		private System.Windows.Forms.MenuItem addLeftMenuItem;
		private System.Windows.Forms.MenuItem editLeftMenuItem;
		private System.Windows.Forms.MenuItem deleteLeftMenuItem;
		private System.Windows.Forms.MenuItem editRightMenuItem;
		private System.Windows.Forms.MenuItem deleteRightMenuItem;
		private System.Windows.Forms.MenuItem separatorLeftMenuItem;
		private System.Windows.Forms.MenuItem filterLeftMenuItem;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The add, edit, delete and filter events only supply behaviour: a menu item stays hidden
		/// while its event has no subscriber.
		/// </summary>
		public event InitializeLayoutEventHandler InitializeLayout;
		public event InitializeRowEventHandler InitializeRow;
		public event EventHandler SelectedChanged;
		public event AddItemEventHandler AddItem;
		public event EditItemEventHandler EditItem;
		public event DeleteItemEventHandler DeleteItem;
		public event ItemSelectionChangingHandler ItemSelectionChanging;
		public event ItemContextMenuPopupHandler ItemContextMenuPopup;
		public event ChangeFilterEventHandler ChangeFilter;
		public event ChangeFilterEventHandler ChangedFilter;

		private string _singularTerm = "Entry";
		private string _pluralTerm = "Entries";

		private string dataMember = string.Empty;

		public DoubleSelection()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				if (_activeFiltersDataSet != null)
				{
					// Unhooks from the filter table because the dataset would otherwise keep
					// calling into this disposed control. The same handler is attached to both
					// RowChanged and RowDeleting.
					_activeFiltersDataSet.Tables["Active_Filter"].RowChanged -= new DataRowChangeEventHandler(ActiveFilterTable_RowChanged);
					_activeFiltersDataSet.Tables["Active_Filter"].RowDeleting -= new DataRowChangeEventHandler(ActiveFilterTable_RowChanged);
				}
			}
			base.Dispose(disposing);
		}

		#region Private Helper Functions

		private delegate void UpdateButtonsDelegate();

		protected override void OnLayout(LayoutEventArgs levent)
		{
			// The left grid is docked left and the right grid fills the remaining space, so giving
			// the left half of what the center panel leaves splits the grids evenly. At width 504
			// with a 112-wide panel, the left grid gets 196 and the right fills the other 196.
			leftUltraGrid.Width = (Width - centerPanel.Width) / 2;
			base.OnLayout(levent);
		}

		protected virtual void OnInitializeLayout(InitializeLayoutEventArgs e)
		{
			// Detaches the grid's settings while subscribers adjust the layout and reattaches them
			// afterwards, so the settings are reapplied on top of whatever the subscribers change.
			if (leftUltraGrid.DisplayLayout.Equals(e.Layout))
			{
				leftUltraGrid.GridSettings = null;
			}
			else if (rightUltraGrid.DisplayLayout.Equals(e.Layout))
			{
				rightUltraGrid.GridSettings = null;
			}
			if (e.Layout.Bands.Count > 0)
			{
				foreach (UltraGridColumn col in e.Layout.Bands[0].Columns)
				{
					// Key columns get an ascending sort indicator before subscribers run, so a
					// subscriber can still override it.
					if (col.Key.EndsWith("_id"))
					{
						col.SortIndicator = SortIndicator.Ascending;
					}
				}
			}
			if (InitializeLayout != null)
				InitializeLayout(this, e);

			if (leftUltraGrid.DisplayLayout.Equals(e.Layout))
			{
				leftUltraGrid.GridSettings = _leftGridSettings;
			}
			else if (rightUltraGrid.DisplayLayout.Equals(e.Layout))
			{
				rightUltraGrid.GridSettings = _rightGridSettings;
			}
		}

		protected virtual void OnInitializeRow(InitializeRowEventArgs e)
		{
			if (InitializeRow != null)
				InitializeRow(this, e);
		}

		protected virtual void OnSelectedChanged(EventArgs e)
		{
			if (SelectedChanged != null)
				SelectedChanged(this, e);
		}

		protected virtual void OnItemContextMenuPopup(ItemContextMenuPopupEventArgs e)
		{
			if (ItemContextMenuPopup != null)
				ItemContextMenuPopup(this, e);
		}

		private void OnReadOnlyChanged()
		{
			// A disabled grid disables its buttons too, because UpdateButtons checks each grid's
			// Enabled state.
			leftUltraGrid.Enabled = !ReadOnly;
			rightUltraGrid.Enabled = !ReadOnly;

			UpdateButtons();
		}

		/// <summary>
		/// Returns true when there is no subscriber. Otherwise the subscriber sees the value and
		/// can cancel the move.
		/// </summary>
		private bool ItemSelectionAllowed(object itemValue)
		{
			if (ItemSelectionChanging != null)
			{
				ItemSelectionChangingEventArgs e = new ItemSelectionChangingEventArgs(itemValue);
				ItemSelectionChanging(this, e);

				return !e.Cancel;
			}
			return true;
		}

		/// <summary>
		/// Returns the first row that is neither filtered out nor hidden, or null when the grid
		/// shows nothing.
		/// </summary>
		private UltraGridRow FirstVisibleRow(UltraGrid grid)
		{
			foreach (UltraGridRow row in grid.Rows)
			{
				if (!row.IsFilteredOut && !row.Hidden)
				{
					return row;
				}
			}
			return null;
		}

		private void UpdateButtons()
		{
			// Filtered-out rows are deselected first so that the Select button only counts rows
			// the user can actually see.
			foreach (UltraGridRow row in leftUltraGrid.Selected.Rows)
			{
				if (row.IsFilteredOut)
				{
					row.Selected = false;
				}
			}

			selectButton.Enabled = leftUltraGrid.Enabled && leftUltraGrid.Selected.Rows.Count > 0;
			selectAllButton.Enabled = leftUltraGrid.Enabled && FirstVisibleRow(leftUltraGrid) != null;
			unselectButton.Enabled = rightUltraGrid.Enabled && rightUltraGrid.Selected.Rows.Count > 0;
			unselectAllButton.Enabled = rightUltraGrid.Enabled && FirstVisibleRow(rightUltraGrid) != null;
		}

		private void InitializeState()
		{
			// Selects the first visible available row, or the first selected row if nothing is
			// available. Selecting fires AfterSelectChange, which updates the buttons, so the
			// explicit UpdateButtons call is only needed when no selection change happens.
			UltraGridRow row = FirstVisibleRow(leftUltraGrid);
			if (row == null)
			{
				row = FirstVisibleRow(rightUltraGrid);
			}
			if (row != null && !row.Selected)
			{
				row.Selected = true;
			}
			else
			{
				UpdateButtons();
			}
		}

		private void SetAddVisibility(bool visible)
		{
			addLeftMenuItem.Visible = AddItem != null && visible;
			addRightMenuItem.Visible = AddItem != null && visible;
		}

		private void SetEditVisibility(bool visible)
		{
			editLeftMenuItem.Visible = EditItem != null && visible;
			editRightMenuItem.Visible = EditItem != null && visible;
		}

		private void SetDeleteVisibility(bool visible)
		{
			deleteLeftMenuItem.Visible = DeleteItem != null && visible;
			deleteRightMenuItem.Visible = DeleteItem != null && visible;
		}

		private void SetFilterVisibility(bool visible)
		{
			filterLeftMenuItem.Visible = ChangeFilter != null && visible;
		}

		private void SetSeparatorVisibility()
		{
			separatorLeftMenuItem.Visible = filterLeftMenuItem.Visible &&
				(addLeftMenuItem.Visible || editLeftMenuItem.Visible || deleteLeftMenuItem.Visible);
		}

		private void PrepareContextMenu(NaturalOrderGrid grid)
		{
			if (ReadOnly)
			{
				SetAddVisibility(false);
				SetEditVisibility(false);
				SetDeleteVisibility(false);
				SetFilterVisibility(false);
			}
			else
			{
				// A mouse click hit-tests the cursor to find the row under it. A keyboard-opened
				// menu falls back to the active row.
				if (_gridClicked)
				{
					UltraGridUIElement uiElement = grid.MainUIElement;
					Infragistics.Win.UIElement element = uiElement.ElementFromPoint(grid.PointToClient(Cursor.Position));
					if (null == element)
						_popupValue = null;
					else
					{
						UltraGridRow row = (UltraGridRow)element.GetContext(typeof(UltraGridRow));
						if (null == row)
							_popupValue = null;
						else
							_popupValue = row;
					}
				}
				else
					_popupValue = grid.ActiveRow;

				ItemContextMenuPopupEventArgs args = new ItemContextMenuPopupEventArgs(grid.ContextMenu, _popupValue);
				OnItemContextMenuPopup(args);

				// The subscriber can mark the row invalid. DBNull.Value then hides edit and
				// delete, just as null does.
				if (!args.IsValidRow)
					_popupValue = DBNull.Value;

				// The menu texts are rebuilt on every popup from the glossary translation of
				// SingularTerm and PluralTerm, so changing those terms takes effect the next time
				// a menu opens.
				string singularTerm = GlossaryTerms.Instance.Translate(_singularTerm);
				string pluralTerm = GlossaryTerms.Instance.Translate(_pluralTerm);

				addLeftMenuItem.Text = TelveTro.Common.StringFormatter.Format("Add {0}", singularTerm);
				addRightMenuItem.Text = addLeftMenuItem.Text;
				editLeftMenuItem.Text = TelveTro.Common.StringFormatter.Format("Edit {0}", singularTerm);
				editRightMenuItem.Text = editLeftMenuItem.Text;
				deleteLeftMenuItem.Text = TelveTro.Common.StringFormatter.Format("Delete {0}", singularTerm);
				deleteRightMenuItem.Text = deleteLeftMenuItem.Text;
				filterLeftMenuItem.Text = TelveTro.Common.StringFormatter.Format("Filter {0}", pluralTerm);

				SetAddVisibility(true);
				if (_popupValue == null || _popupValue == DBNull.Value)
				{
					SetEditVisibility(false);
					SetDeleteVisibility(false);
				}
				else
				{
					SetEditVisibility(true);
					SetDeleteVisibility(true);
				}
				SetFilterVisibility(true);
			}
			// The separator appears only when the filter item is visible along with at least one
			// of add, edit or delete. The right menu has no filter item, so it never shows a
			// separator.
			SetSeparatorVisibility();
		}

		/// <summary>
		/// Double-clicks on expansion indicators, on headers or on empty space return false, so
		/// only a double-click on a row body moves rows.
		/// </summary>
		private bool IsRowDoubleClick(NaturalOrderGrid grid)
		{
			Infragistics.Win.IUltraControlElement uIControlElement = grid;
			if (uIControlElement != null)
			{
				Infragistics.Win.UltraWinGrid.UltraGridUIElement uiElement = uIControlElement.MainUIElement as Infragistics.Win.UltraWinGrid.UltraGridUIElement;
				if (uiElement != null)
				{
					Infragistics.Win.UIElement element = uiElement.ElementFromPoint(grid.PointToClient(Cursor.Position));
					if (null != element)
					{
						if (!(element is Infragistics.Win.UltraWinGrid.ExpansionIndicatorUIElement)
							&& !(element is Infragistics.Win.UltraWinGrid.HeaderUIElement))
						{
							Infragistics.Win.UltraWinGrid.UltraGridRow row = element.GetContext(typeof(Infragistics.Win.UltraWinGrid.UltraGridRow)) as Infragistics.Win.UltraWinGrid.UltraGridRow;
							if (row != null)
								return true;
						}
					}
				}
			}
			return false;
		}

		private void RightClickSelectRow(NaturalOrderGrid grid, Point point)
		{
			if (grid != null)
			{
				UltraGridRow row = null;
				Infragistics.Win.UIElement uiElement = grid.DisplayLayout.UIElement.ElementFromPoint(point);
				if (null != uiElement)
				{
					row = (UltraGridRow)uiElement.GetContext(typeof(UltraGridRow));
					// Right-clicking empty space or a group-by row clears the selection.
					// Right-clicking an unselected row, or one row of a multi-row selection, makes
					// that row the only selection. Right-clicking the single selected row leaves
					// it as it is.
					if (null == row || row.IsGroupByRow)
						grid.Selected.Rows.Clear();
					else if (!row.Selected || grid.Selected.Rows.Count > 1)
					{
						grid.Selected.Rows.Clear();
						row.Selected = true;
					}
				}
				else
					grid.Selected.Rows.Clear();
				
				// The active row follows the click and becomes null when no row was hit.
				grid.ActiveRow = row;
			}
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			rightUltraGrid = new NaturalOrderGrid();
			rightContextMenu = new System.Windows.Forms.ContextMenu();
			addRightMenuItem = new System.Windows.Forms.MenuItem();
			editRightMenuItem = new System.Windows.Forms.MenuItem();
			deleteRightMenuItem = new System.Windows.Forms.MenuItem();
			leftUltraGrid = new NaturalOrderGrid();
			leftContextMenu = new System.Windows.Forms.ContextMenu();
			addLeftMenuItem = new System.Windows.Forms.MenuItem();
			editLeftMenuItem = new System.Windows.Forms.MenuItem();
			deleteLeftMenuItem = new System.Windows.Forms.MenuItem();
			selectButton = new System.Windows.Forms.Button();
			unselectButton = new System.Windows.Forms.Button();
			selectAllButton = new System.Windows.Forms.Button();
			unselectAllButton = new System.Windows.Forms.Button();
			centerPanel = new System.Windows.Forms.Panel();
			separatorLeftMenuItem = new System.Windows.Forms.MenuItem();
			filterLeftMenuItem = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(rightUltraGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(leftUltraGrid)).BeginInit();
			centerPanel.SuspendLayout();
			SuspendLayout();
			// 
			// rightUltraGrid
			// 
			rightUltraGrid.ContextMenu = rightContextMenu;
			rightUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
			rightUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
			rightUltraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			rightUltraGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.None;
			rightUltraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			rightUltraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
			rightUltraGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			rightUltraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.Select;
			rightUltraGrid.DisplayLayout.Override.NullText = "";
			rightUltraGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			rightUltraGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.EntireRow;
			rightUltraGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Single;
			rightUltraGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.Single;
			rightUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.ExtendedAutoDrag;
			rightUltraGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.ExtendedAutoDrag;
			rightUltraGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
			rightUltraGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
			rightUltraGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			rightUltraGrid.Location = new System.Drawing.Point(296, 0);
			rightUltraGrid.Name = "rightUltraGrid";
			rightUltraGrid.Size = new System.Drawing.Size(208, 360);
			rightUltraGrid.TabIndex = 2;
			rightUltraGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(UltraGrid_MouseDown);
			rightUltraGrid.DoubleClick += new System.EventHandler(rightUltraGrid_DoubleClick);
			rightUltraGrid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(rightUltraGrid_AfterSelectChange);
			rightUltraGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(ultraGrid_InitializeLayout);
			rightUltraGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(rightUltraGrid_InitializeRow);
			// 
			// rightContextMenu
			// 
			rightContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            addRightMenuItem,
            editRightMenuItem,
            deleteRightMenuItem});
			rightContextMenu.Popup += new System.EventHandler(RightContextMenu_Popup);
			// 
			// addRightMenuItem
			// 
			addRightMenuItem.Index = 0;
			addRightMenuItem.Text = "Add";
			addRightMenuItem.Click += new System.EventHandler(addMenuItem_Click);
			// 
			// editRightMenuItem
			// 
			editRightMenuItem.Index = 1;
			editRightMenuItem.Text = "Edit";
			editRightMenuItem.Click += new System.EventHandler(editMenuItem_Click);
			// 
			// deleteRightMenuItem
			// 
			deleteRightMenuItem.Index = 2;
			deleteRightMenuItem.Text = "Delete";
			deleteRightMenuItem.Click += new System.EventHandler(deleteMenuItem_Click);
			// 
			// leftUltraGrid
			// 
			leftUltraGrid.ContextMenu = leftContextMenu;
			leftUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
			leftUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
			leftUltraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			leftUltraGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.None;
			leftUltraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			leftUltraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
			leftUltraGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			leftUltraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.Select;
			leftUltraGrid.DisplayLayout.Override.NullText = "";
			leftUltraGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			leftUltraGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.EntireRow;
			leftUltraGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Single;
			leftUltraGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.Single;
			leftUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.ExtendedAutoDrag;
			leftUltraGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.ExtendedAutoDrag;
			leftUltraGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
			leftUltraGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
			leftUltraGrid.Dock = System.Windows.Forms.DockStyle.Left;
			leftUltraGrid.Location = new System.Drawing.Point(0, 0);
			leftUltraGrid.Name = "leftUltraGrid";
			leftUltraGrid.Size = new System.Drawing.Size(184, 360);
			leftUltraGrid.TabIndex = 0;
			leftUltraGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(UltraGrid_MouseDown);
			leftUltraGrid.DoubleClick += new System.EventHandler(leftUltraGrid_DoubleClick);
			leftUltraGrid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(leftUltraGrid_AfterSelectChange);
			leftUltraGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(ultraGrid_InitializeLayout);
			leftUltraGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(leftUltraGrid_InitializeRow);
			// 
			// leftContextMenu
			// 
			leftContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            addLeftMenuItem,
            editLeftMenuItem,
            deleteLeftMenuItem,
            separatorLeftMenuItem,
            filterLeftMenuItem});
			leftContextMenu.Popup += new System.EventHandler(LeftContextMenu_Popup);
			// 
			// addLeftMenuItem
			// 
			addLeftMenuItem.Index = 0;
			addLeftMenuItem.Text = "Add";
			addLeftMenuItem.Click += new System.EventHandler(addMenuItem_Click);
			// 
			// editLeftMenuItem
			// 
			editLeftMenuItem.Index = 1;
			editLeftMenuItem.Text = "Edit";
			editLeftMenuItem.Click += new System.EventHandler(editMenuItem_Click);
			// 
			// deleteLeftMenuItem
			// 
			deleteLeftMenuItem.Index = 2;
			deleteLeftMenuItem.Text = "Delete";
			deleteLeftMenuItem.Click += new System.EventHandler(deleteMenuItem_Click);
			// 
			// selectButton
			// 
			selectButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			selectButton.Location = new System.Drawing.Point(8, 96);
			selectButton.Name = "selectButton";
			selectButton.Size = new System.Drawing.Size(96, 23);
			selectButton.TabIndex = 0;
			selectButton.Text = "&Select >";
			selectButton.Click += new System.EventHandler(selectButton_Click);
			// 
			// unselectButton
			// 
			unselectButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			unselectButton.Location = new System.Drawing.Point(8, 168);
			unselectButton.Name = "unselectButton";
			unselectButton.Size = new System.Drawing.Size(96, 23);
			unselectButton.TabIndex = 2;
			unselectButton.Text = "< &Remove";
			unselectButton.Click += new System.EventHandler(unselectButton_Click);
			// 
			// selectAllButton
			// 
			selectAllButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			selectAllButton.Location = new System.Drawing.Point(8, 128);
			selectAllButton.Name = "selectAllButton";
			selectAllButton.Size = new System.Drawing.Size(96, 23);
			selectAllButton.TabIndex = 1;
			selectAllButton.Text = "Se&lect All >>";
			selectAllButton.Click += new System.EventHandler(selectAllButton_Click);
			// 
			// unselectAllButton
			// 
			unselectAllButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			unselectAllButton.Location = new System.Drawing.Point(8, 200);
			unselectAllButton.Name = "unselectAllButton";
			unselectAllButton.Size = new System.Drawing.Size(96, 23);
			unselectAllButton.TabIndex = 3;
			unselectAllButton.Text = "<< Remo&ve All";
			unselectAllButton.Click += new System.EventHandler(unselectAllButton_Click);
			// 
			// centerPanel
			// 
			centerPanel.Controls.Add(selectButton);
			centerPanel.Controls.Add(unselectButton);
			centerPanel.Controls.Add(selectAllButton);
			centerPanel.Controls.Add(unselectAllButton);
			centerPanel.Dock = System.Windows.Forms.DockStyle.Left;
			centerPanel.Location = new System.Drawing.Point(184, 0);
			centerPanel.Name = "centerPanel";
			centerPanel.Size = new System.Drawing.Size(112, 360);
			centerPanel.TabIndex = 1;
			// 
			// separatorLeftMenuItem
			// 
			separatorLeftMenuItem.Index = 3;
			separatorLeftMenuItem.Text = "-";
			// 
			// filterLeftMenuItem
			// 
			filterLeftMenuItem.Index = 4;
			filterLeftMenuItem.Text = "Filter";
			filterLeftMenuItem.Click += new System.EventHandler(filterMenuItem_Click);
			// 
			// DoubleSelection
			// 
			Controls.Add(rightUltraGrid);
			Controls.Add(centerPanel);
			Controls.Add(leftUltraGrid);
			Name = "DoubleSelection";
			Size = new System.Drawing.Size(504, 360);
			((System.ComponentModel.ISupportInitialize)(rightUltraGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(leftUltraGrid)).EndInit();
			centerPanel.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion

		#region Private Event Processors

		private void selectButton_Click(object sender, EventArgs e)
		{
			MoveRows(leftUltraGrid, leftUltraGrid.Selected.Rows, rightUltraGrid);
		}

		private void unselectButton_Click(object sender, EventArgs e)
		{
			MoveRows(rightUltraGrid, rightUltraGrid.Selected.Rows, leftUltraGrid);
		}

		private void selectAllButton_Click(object sender, EventArgs e)
		{
			SelectAll();
		}

		private void unselectAllButton_Click(object sender, EventArgs e)
		{
			UnselectAll();
		}

		private void ultraGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			OnInitializeLayout(e);
		}

		private void addMenuItem_Click(Object sender, EventArgs e)
		{
			if (AddItem != null)
			{
				// Clears the left selection so that, after the AddItem handler adds data, only the
				// new row is selected. That row is placed on the left and selected by
				// leftUltraGrid_InitializeRow because _clickedUltraGrid is still set.
				leftUltraGrid.Selected.Rows.Clear();
				AddItem(this, new AddNewItemEventArgs(string.Empty));
				UpdateButtons();
				// Re-sorts before scrolling so the new row is in its sorted position. Scrolling to
				// the top first and then to the selected row brings the new row into view.
				leftUltraGrid.DisplayLayout.Bands[0].SortedColumns.RefreshSort(true);
				if (leftUltraGrid.DisplayLayout.RowScrollRegions.Count > 0 &&
					leftUltraGrid.Selected.Rows.Count > 0)
				{
					leftUltraGrid.DisplayLayout.RowScrollRegions[0].Scroll(RowScrollAction.First);
					leftUltraGrid.DisplayLayout.RowScrollRegions[0].ScrollRowIntoView(leftUltraGrid.Selected.Rows[0]);

				}
				rightUltraGrid.DisplayLayout.Bands[0].SortedColumns.RefreshSort(true);
			}
			else
			{
				UpdateButtons();
			}
			_clickedUltraGrid = null;
		}

		private void editMenuItem_Click(Object sender, EventArgs e)
		{
			if (EditItem != null)
				EditItem(this, new EditExistingItemEventArgs(_popupValue));
			UpdateButtons();
			_clickedUltraGrid = null;
		}

		private void deleteMenuItem_Click(Object sender, EventArgs e)
		{
			if (DeleteItem != null)
				DeleteItem(this, new EditExistingItemEventArgs(_popupValue));
			UpdateButtons();
			_clickedUltraGrid = null;
		}

		private void filterMenuItem_Click(Object sender, EventArgs e)
		{
			if (ChangeFilter != null)
			{
				ChangeFilter(this, new ChangeFilterEventArgs(_filterListName));
			}
		}

		private void ActiveFilterTable_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			// Reacts only to active-filter rows whose list name matches FilterListName and whose
			// description is "DropDown". Because this handler is also attached to RowDeleting, a
			// delete arrives here with DataRowAction.Delete.
			if (ChangedFilter != null && _filterListName.ToString().Equals(e.Row["filter__filter_type__list_name"].ToString())
				&& e.Row["description"].ToString().Equals("DropDown"))
			{
				if (e.Action == DataRowAction.Delete)
				{
					// A deleted filter row removes every user filter condition and keeps the ones
					// tagged as system conditions. Any other change is passed on to ChangedFilter
					// subscribers.
					ClearNonSystemFilterConditions();
				}
				else
				{
					ChangedFilter(this, new ChangeFilterEventArgs(_filterListName.ToString()));
				}
				UpdateButtons();
			}
		}

		private void UltraGrid_MouseDown(object sender, MouseEventArgs e)
		{
			// determine the right click selection had the selection been made at that particular location
			if (e.Button == MouseButtons.Right)
			{
				_gridClicked = true;
				// Selects the clicked row before the context menu opens, so the menu acts on the
				// row under the cursor.
				RightClickSelectRow(sender as NaturalOrderGrid, new Point(e.X, e.Y));
			}
		}

		/// <summary>
		/// The context menu left was just shown on screen.  Now update the menu items as appropriate
		/// </summary>
		private void LeftContextMenu_Popup(object sender, EventArgs e)
		{
			_clickedUltraGrid = leftUltraGrid;

			PrepareContextMenu(leftUltraGrid);
			_gridClicked = false;
		}

		/// <summary>
		/// The context menu right was just shown on screen.  Now update the menu items as appropriate
		/// </summary>
		private void RightContextMenu_Popup(object sender, EventArgs e)
		{
			_clickedUltraGrid = rightUltraGrid;

			PrepareContextMenu(rightUltraGrid);
			_gridClicked = false;
		}

		private void leftUltraGrid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			OnInitializeRow(e);

			// Only rows created while a context-menu action is pending are forced visible and
			// selected in the left grid. ReInitialize is true when an existing row is refreshed,
			// and those rows keep their side.
			if (!e.ReInitialize && _clickedUltraGrid != null)
			{
				e.Row.Hidden = false;
				e.Row.Selected = true;
			}
		}

		private void rightUltraGrid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			OnInitializeRow(e);

			if (!e.ReInitialize && _clickedUltraGrid != null)
			{
				// The right-hand copy of a newly created row starts hidden, which keeps the new
				// item on the available side.
				e.Row.Hidden = true;
			}
		}

		private void leftUltraGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
			DoUpdateButtons();
		}

		private void rightUltraGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
			DoUpdateButtons();
		}

		private void leftUltraGrid_DoubleClick(object sender, System.EventArgs e)
		{
			if (IsRowDoubleClick(leftUltraGrid))
				MoveRows(leftUltraGrid, leftUltraGrid.Selected.Rows, rightUltraGrid);
		}

		private void rightUltraGrid_DoubleClick(object sender, System.EventArgs e)
		{
			if (IsRowDoubleClick(rightUltraGrid))
				MoveRows(rightUltraGrid, rightUltraGrid.Selected.Rows, leftUltraGrid);
		}
		#endregion

		#region Public Helper Function

		/// <summary>
		/// Gets or sets the data source that the control displays information about.
		/// </summary>
		/// <value>The data source.</value>
		public object DataSource
		{
			get { return dataSource; }
			set
			{
				// The comparison is by reference. Both grids get the same object, and every right
				// row is hidden, so all items start as available.
				if (dataSource != value)
				{
					dataSource = value;
					leftUltraGrid.DataSource = dataSource;
					rightUltraGrid.DataSource = dataSource;
					foreach (UltraGridRow row in rightUltraGrid.Rows)
					{
						row.Hidden = true;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a data member value.
		/// </summary>
		/// <value>The data member.</value>
		public string DataMember
		{
			get { return dataMember; }
			set
			{
				if (dataMember != value)
				{
					dataMember = value;
					// Both grids must share the same DataMember so that their list indexes refer
					// to the same items.
					leftUltraGrid.DataMember = dataMember;
					rightUltraGrid.DataMember = dataMember;
				}
			}
		}

		private void ValidateDataSource()
		{
			if (DataSource == null)
				return;

			string dataSourcePrefix;
			string dataSourcePostfix;
			DataTable table = null;
			// A DataSet must contain a table named by DataMember. A DataTable is checked directly,
			// and any other source type skips the column check.
			if (DataSource is DataSet) // Check if it is a DataSet
			{
				table = ((DataSet)DataSource).Tables[DataMember];
				if (table == null)
					throw new InvalidOperationException("DataMember " + DataMember + " isn't in the data source.");
				dataSourcePrefix = "DataMember";
				dataSourcePostfix = DataMember;
			}
			else if (DataSource is DataTable) // Check if a DataTable
			{
				table = (DataTable)DataSource;
				dataSourcePrefix = "DataTable";
				dataSourcePostfix = table.TableName;
			}
			else
			{
				dataSourcePrefix = "Unknown source type";
				dataSourcePostfix = string.Empty;
			}

			// Make sure the description column is defined
			if (table != null && table.Columns["description"] == null)
			{
				throw new InvalidOperationException(dataSourcePrefix + dataSourcePostfix +
					" doesn't have a column named 'description'.");
			}
		}

		/// <summary>
		/// Gets or sets list name to be used to filter.
		/// </summary>
		/// <value>The list name to be used to filter.</value>
		[Category("Misc"),
		DefaultValue(null),
		Description("Gets or sets list name to be used to filter.")]
		public string FilterListName
		{
			get { return _filterListName; }
			set
			{
				if (_filterListName != value)
				{
					_filterListName = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the table of active filters used to limit the results of this control.
		/// </summary>
		/// <value>The active filters table.</value>
		[Category("Misc"),
		DefaultValue(null),
		Description("Gets or sets the table of active filters used to limit the results of this control.")]
		public DataSet ActiveFiltersDataSet
		{
			get { return _activeFiltersDataSet; }
			set
			{
				// Null is ignored: the previous dataset and its subscriptions stay in place. The
				// old table is unhooked before the new one is hooked so the handler never runs
				// twice. The new dataset must contain an "Active_Filter" table.
				if (value != null)
				{
					if (_activeFiltersDataSet != null)
					{
						_activeFiltersDataSet.Tables["Active_Filter"].RowChanged -= new DataRowChangeEventHandler(ActiveFilterTable_RowChanged);
						_activeFiltersDataSet.Tables["Active_Filter"].RowDeleting -= new DataRowChangeEventHandler(ActiveFilterTable_RowChanged);
					}
					_activeFiltersDataSet = value;
					_activeFiltersDataSet.Tables["Active_Filter"].RowChanged += new DataRowChangeEventHandler(ActiveFilterTable_RowChanged);
					_activeFiltersDataSet.Tables["Active_Filter"].RowDeleting += new DataRowChangeEventHandler(ActiveFilterTable_RowChanged);
				}
			}
		}

		/// <summary>
		/// Gets the list that is bound to the data source. Throws if DataSource or DataMember
		/// are null.
		/// </summary>
		/// <value>The list.</value>
		public IList List
		{
			get
			{
				if (dataSource == null || dataMember == null)
					throw new ApplicationException("A valid DataSource and DataMember must be supplied before calling this method.");
				// The list comes from the CurrencyManager for the same data source and member the
				// grids use, so List.IndexOf gives the list index that GetRowWithListIndex
				// expects.
				return dataSource != null && dataMember != null ? ((CurrencyManager)BindingContext[dataSource, dataMember]).List : null;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can edit the data in the control.
		/// </summary>
		/// <value><c>true</c> if read-only; otherwise, <c>false</c>.</value>
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				if (value != _readOnly)
				{
					_readOnly = value;
					OnReadOnlyChanged();
				}
			}
		}

		/// <summary>
		/// Details how the left grid behaves in some 'common' fashion.
		/// </summary>
		[Category("Behavior"),
		DefaultValue(null),
		Description("Details how the left grid behaves in some 'common' fashion.")]
		public TelveTro.Common.Settings.IGridSettings LeftGridSettings
		{
			get { return _leftGridSettings; }
			set
			{
				// The stored settings are attached to the grid during the next InitializeLayout.
				if (value != _leftGridSettings)
				{
					_leftGridSettings = value;
				}
			}
		}

		/// <summary>
		/// Details how the right grid behaves in some 'common' fashion.
		/// </summary>
		[Category("Behavior"),
		DefaultValue(null),
		Description("Details how the right grid behaves in some 'common' fashion.")]
		public TelveTro.Common.Settings.IGridSettings RightGridSettings
		{
			get { return _rightGridSettings; }
			set
			{
				if (value != _rightGridSettings)
				{
					_rightGridSettings = value;
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SingularTerm
		{
			get { return _singularTerm; }
			set { _singularTerm = value; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string PluralTerm
		{
			get { return _pluralTerm; }
			set { _pluralTerm = value; }
		}

		/// <summary>
		/// Databinds to the DataSource and DataMember, populating this control.
		/// </summary>
		public void DataBind()
		{
			// Hiding every right row puts every item on the left side of the right grid.
			// InitializeState then picks an initial selection and updates the buttons.
			if (dataSource != null && dataMember != null)
			{
				ValidateDataSource();
				foreach (UltraGridRow row in rightUltraGrid.Rows)
				{
					row.Hidden = true;
				}
				InitializeState();
			}
		}

		/// <summary>
		/// Given a list of items (of one type), select the items from an incompatible list (type B)
		/// that also are in the source list A.
		/// </summary>
		/// <param name="selectedList">source list A</param>
		/// <param name="selectedValueMember">the field in that source list A to get values for matching</param>
		/// <param name="valueMember">the field in the list B to check for matching</param>
		/// <remarks>
		/// <para>
		/// This function is created as a way of selecting a compatible group of fields/objects in a
		/// double list control given an existing, incompatible list of objects. To clarify further, consider
		/// the UserRolesList which selects Users, but has a Role selection. You can select users based on the
		/// roles they possess. Therefore, you would set the source list to be the Roles list and it's valuemember
		/// to be role_id and the incompatible list B being the user list and use user.role_id as the valueMember.
		/// </para>
		/// <para>
		/// As you can see, this works entirely with object fields so if they change the underlying pattern for identifing
		/// the id field, it will break some code. Therefore, one should keep this in mind as another reason why this
		/// method may go away in the future.
		/// </para>
		/// </remarks>
		public void SelectItemsFromList(IList selectedList, string selectedValueMember, string valueMember)
		{
			PropertyDescriptor selectedDescriptor = null;
			PropertyDescriptor descriptor = null;

			// When no member name is given, the descriptor stays null and items are compared as
			// whole objects instead of through a property.
			if (selectedValueMember != null && selectedValueMember.Length > 0)
			{
				selectedDescriptor = BindingContext[selectedList].GetItemProperties().Find(selectedValueMember, true);
			}
			if (valueMember != null && valueMember.Length > 0)
			{
				descriptor = BindingContext[dataSource, dataMember].GetItemProperties().Find(valueMember, true);
			}

			// Select any matching rows in the left grid but the opposite operation in the right grid (hide them)
			foreach (object item in selectedList)
			{
				object itemValue = null;

				if (selectedDescriptor == null)
				{
					itemValue = item;
				}
				else
				{
					itemValue = selectedDescriptor.GetValue(item);
				}

				if (itemValue != null)
				{
					foreach (UltraGridRow row in leftUltraGrid.Rows)
					{
						// Only rows the user can see on the available side are candidates. A match
						// moves directly by swapping visibility, and ItemSelectionChanging is not
						// raised. For example, a role list with selectedValueMember "role_id"
						// holding 3 moves every visible left row whose valueMember property equals
						// 3.
						if (!row.IsFilteredOut && !row.Hidden)
						{
							object tmpValue = null;

							if (descriptor == null)
							{
								tmpValue = row.ListObject;
							}
							else
							{
								tmpValue = descriptor.GetValue(row.ListObject);
							}

							if (tmpValue != null && itemValue.Equals(tmpValue))
							{
								// The right-hand row at the same list index is the other view of
								// the same item.
								UltraGridRow rightRow = rightUltraGrid.Rows.GetRowWithListIndex(row.ListIndex);
								row.Hidden = true;
								row.Selected = false;
								rightRow.Hidden = false;
								continue;
							}
						}
					}
				}
			}
			InitializeState();
		}

		/// <summary>
		/// Selects (adds) the specified item to the available selections.
		/// </summary>
		/// <param name="item">The item.</param>
		public void SelectItem(object item)
		{
			// An item that is not in the bound list gives -1 and is ignored. The veto handler
			// receives the left grid row rather than the item itself.
			int index = List.IndexOf(item);
			if (index > -1)
			{
				UltraGridRow row = leftUltraGrid.Rows.GetRowWithListIndex(index);
				if (!row.IsFilteredOut && !row.Hidden && ItemSelectionAllowed(row))
				{
					row.Hidden = true;
					row.Selected = false;
					row = rightUltraGrid.Rows.GetRowWithListIndex(index);
					row.Hidden = false;
					row.Selected = true;
					// Both grids are reloaded, but unlike MoveRows this does not raise
					// SelectedChanged.
					leftUltraGrid.Rows.Refresh(RefreshRow.ReloadData);
					rightUltraGrid.Rows.Refresh(RefreshRow.ReloadData);
				}
			}
		}

		/// <summary>
		/// Unselects (removes) the specified item from the selections.
		/// </summary>
		/// <param name="item">The item.</param>
		public void UnselectItem(object item)
		{
			int index = List.IndexOf(item);
			if (index > -1)
			{
				UltraGridRow row = rightUltraGrid.Rows.GetRowWithListIndex(index);
				// Only an item whose right row is currently visible can be removed. The filter
				// state of its left row is not checked.
				if (!row.Hidden && ItemSelectionAllowed(row))
				{
					leftUltraGrid.Rows.GetRowWithListIndex(index).Hidden = false;
					row.Hidden = true;
					leftUltraGrid.Rows.Refresh(RefreshRow.ReloadData);
					rightUltraGrid.Rows.Refresh(RefreshRow.ReloadData);
				}
			}
		}

		/// <summary>
		/// Select everything from the left (available) list.
		/// </summary>
		public void SelectAll()
		{
			// Passes every left row. MoveRows itself skips rows that are filtered out and rows
			// already on the right.
			MoveRows(leftUltraGrid, leftUltraGrid.Rows, rightUltraGrid);
		}

		/// <summary>
		/// Removes all items from the selections.
		/// </summary>
		public void UnselectAll()
		{
			MoveRows(rightUltraGrid, rightUltraGrid.Rows, leftUltraGrid);
		}

		/// <summary>
		/// Gets the items selected in the control.
		/// </summary>
		/// <returns>IList</returns>
		public IList GetSelected()
		{
			// Returns the list objects of the visible right rows as an object array, in right-grid
			// row order. An empty selection returns an empty array.
			ArrayList results = new ArrayList();
			foreach (UltraGridRow row in rightUltraGrid.Rows)
			{
				if (!row.Hidden)
				{
					results.Add(row.ListObject);
				}
			}
			object[] items = new object[results.Count];
			results.CopyTo(items, 0);
			return items;
		}

		public void ClearNonSystemFilterConditions()
		{
			foreach (ColumnFilter columnFilter in leftUltraGrid.DisplayLayout.Bands[0].ColumnFilters)
			{
				// Iterates backwards so that removing a condition does not shift the indexes still
				// to be visited. Conditions whose Tag starts with "SYSTEM" are kept.
				for (int i = columnFilter.FilterConditions.Count - 1; i >= 0; i--)
				{
					FilterCondition condition = columnFilter.FilterConditions[i];
					if (condition.Tag == null || !condition.Tag.ToString().StartsWith("SYSTEM"))
						columnFilter.FilterConditions.Remove(condition);
				}
			}
		}

		public void AddColumnFilter(string columnName, DataTable filterData)
		{
			// Does nothing until the layout has columns, meaning the grid has been bound.
			if (leftUltraGrid.DisplayLayout.Bands[0].Columns.Count > 0)
			{
				UserCustomFilterCondition filterCondition = new UserCustomFilterCondition(
					leftUltraGrid.DisplayLayout.Bands[0].Columns[columnName], filterData);
				leftUltraGrid.DisplayLayout.Bands[0].ColumnFilters[columnName].FilterConditions.Add(filterCondition);
			}
		}

		public void ClearColumnFilters(string columnName)
		{
			if (leftUltraGrid.DisplayLayout.Bands[0].Columns.Count > 0)
			{
				leftUltraGrid.DisplayLayout.Bands[0].ColumnFilters[columnName].FilterConditions.Clear();
			}
		}
		#endregion

		#region Protected methods

		protected void MoveRows(UltraGrid source, ICollection sourceRows, UltraGrid destination)
		{
			if (sourceRows.Count > 0)
			{
				try
				{
					// Two passes are used. The first hides each movable source row and collects
					// its destination twin. The second reveals those twins. The destination twins
					// are added to the selection while still hidden, and shown afterwards.
					_inMoveRows = true;
					int firstIndex = int.MaxValue;
					destination.Selected.Rows.Clear();
					List<UltraGridRow> rowList = new List<UltraGridRow>(sourceRows.Count);
					foreach (UltraGridRow sourceRow in sourceRows)
					{
						if (!sourceRow.IsFilteredOut)
						{
							UltraGridRow destinationRow = destination.Rows.GetRowWithListIndex(sourceRow.ListIndex);
							// A hidden destination row means the item currently sits on the source
							// side. Rows already on the destination side are skipped.
							if (destinationRow.Hidden == true)
							{
								if (ItemSelectionAllowed(destinationRow))
								{
									sourceRow.Hidden = true;

									// Rechecked because the ItemSelectionChanging handler runs
									// between the first check and this one.
									if (destinationRow.Hidden == true)
									{
										rowList.Add(destinationRow);
									}
								}
							}
							// Tracks the smallest destination index seen among the visible source
							// rows so the destination can scroll to it. Indexes 5 and 2 give 2.
							if (firstIndex > destinationRow.Index)
							{
								firstIndex = destinationRow.Index;
							}
						}
					}

					if (rowList.Count > 0)
						destination.Selected.Rows.AddRange(rowList.ToArray(), false, true);

					foreach (UltraGridRow row in sourceRows)
					{
						// We can't actually move things if they are filtered or the visibility can't
						// differentiate between the two lists successfully.
						if (!row.IsFilteredOut)
						{
							UltraGridRow destinationRow = destination.Rows.GetRowWithListIndex(row.ListIndex);
							// Reveals a destination row only when its source row was actually
							// hidden in the first pass, so vetoed rows stay on their side.
							if (destinationRow.Hidden && row.Hidden)
							{
								destinationRow.Hidden = false;
							}
						}
					}
					if (firstIndex < int.MaxValue)
					{
						destination.ActiveRowScrollRegion.ScrollRowIntoView(destination.Rows[firstIndex]);
					}
					source.Selected.Rows.Clear();
					OnSelectedChanged(EventArgs.Empty);
					leftUltraGrid.Rows.Refresh(RefreshRow.ReloadData);
					rightUltraGrid.Rows.Refresh(RefreshRow.ReloadData);
				}
				finally
				{
					_inMoveRows = false;
				}
				// One button update runs after the flag is cleared, which replaces the updates
				// suppressed during the move. An empty collection does nothing and raises no
				// event.
				DoUpdateButtons();
			}
		}
		#endregion

		#region Visual helpers
		private void DoUpdateButtons()
		{
			if (!_inMoveRows)
			{
				if (Visible)
				{
					// When the control is visible, the update is posted to the message queue with
					// BeginInvoke so it runs after the current selection-change processing
					// completes. When it is not visible, the update runs directly.
					BeginInvoke(new UpdateButtonsDelegate(UpdateButtons));
				}
				else
				{
					UpdateButtons();
				}
			}
		}
		#endregion
	}
}
