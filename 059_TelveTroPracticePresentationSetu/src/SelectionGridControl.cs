/*
 * A setup screen that pairs a read-only list grid with a search box and Add, Edit and Delete
 * buttons. Each keystroke in the search box restarts a timer, and on its tick AutoComplete finds
 * rows whose visible cells start with the typed text, completes the box from the best match and
 * activates that row. Activating a row in the grid works the other way: the search box is filled
 * from the row's leftmost visible cell. Most handlers finish by calling SetFormDefaultButtons,
 * which points the form's Enter key at Edit or Add. The fields _lastIndex, _currentIndex,
 * _textRemoved and _previousText carry state between these handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Controls.Filters;

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	/// Setup control showing a searchable list grid with add, edit and delete buttons.
	/// </summary>
	public class SelectionGridControl : SetupControl, IUserPreferencesHandler, ITranslator
	{
		/// <summary>
		/// Holds the search timer, so disposing the container in Dispose also disposes the timer.
		/// </summary>
		private System.ComponentModel.IContainer components;
		protected System.Windows.Forms.Panel _listPanel;
		protected System.Windows.Forms.TableLayoutPanel _listTopPanel;
		protected System.Windows.Forms.Panel _listCenterPanel;
		protected System.Windows.Forms.FlowLayoutPanel _listBottomPanel;
		protected TelveTro.Common.Controls.Grid.NaturalOrderGrid _listUltraGrid;
		protected System.Windows.Forms.Button _addButton;
		protected System.Windows.Forms.Button _editButton;
		protected System.Windows.Forms.Button _deleteButton;
		private TelveTro.Common.Controls.CaptionLabel _searchLabel;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _searchUltraTextEditor;
		private System.Windows.Forms.Timer _searchTimer;
		protected System.Windows.Forms.Panel _listBorderPanel;

		/// <summary>
		/// Index of the row that was active before the current one, or -1. OnUndo returns to this
		/// row when an add is cancelled.
		/// </summary>
		private int _lastIndex = -1;
		private int _currentIndex = -1;
		/// <summary>
		/// True when the last key in the search box was Delete or Backspace. AutoComplete then does
		/// nothing, so text the user just erased is not filled back in.
		/// </summary>
		private bool _textRemoved = false;
		/// <summary>
		/// Text that AutoComplete last wrote. A tick that finds the box unchanged returns early
		/// instead of searching again.
		/// </summary>
		private string _previousText = string.Empty;
		private string _primaryColumn = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="SelectionGridControl"/> class.
		/// </summary>
		public SelectionGridControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._listPanel = new System.Windows.Forms.Panel();
			this._listBorderPanel = new System.Windows.Forms.Panel();
			this._listCenterPanel = new System.Windows.Forms.Panel();
			this._listUltraGrid = new TelveTro.Common.Controls.Grid.NaturalOrderGrid();
			this._listTopPanel = new System.Windows.Forms.TableLayoutPanel();
			this._searchLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._searchUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._listBottomPanel = new System.Windows.Forms.FlowLayoutPanel();
			this._addButton = new System.Windows.Forms.Button();
			this._editButton = new System.Windows.Forms.Button();
			this._deleteButton = new System.Windows.Forms.Button();
			this._searchTimer = new System.Windows.Forms.Timer(this.components);
			this._listPanel.SuspendLayout();
			this._listBorderPanel.SuspendLayout();
			this._listCenterPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).BeginInit();
			this._listTopPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._searchUltraTextEditor)).BeginInit();
			this._listBottomPanel.SuspendLayout();
			this.SuspendLayout();
			//
			// _listPanel
			//
			this._listPanel.Controls.Add(this._listBorderPanel);
			this._listPanel.Controls.Add(this._listBottomPanel);
			this._listPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._listPanel.Location = new System.Drawing.Point(0, 0);
			this._listPanel.Name = "_listPanel";
			this._listPanel.Size = new System.Drawing.Size(212, 464);
			this._listPanel.TabIndex = 2;
			//
			// _listBorderPanel
			//
			this._listBorderPanel.Controls.Add(this._listCenterPanel);
			this._listBorderPanel.Controls.Add(this._listTopPanel);
			this._listBorderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._listBorderPanel.Location = new System.Drawing.Point(0, 0);
			this._listBorderPanel.Name = "_listBorderPanel";
			this._listBorderPanel.Padding = new System.Windows.Forms.Padding(1);
			this._listBorderPanel.Size = new System.Drawing.Size(212, 433);
			this._listBorderPanel.TabIndex = 0;
			//
			// _listCenterPanel
			//
			this._listCenterPanel.Controls.Add(this._listUltraGrid);
			this._listCenterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._listCenterPanel.Location = new System.Drawing.Point(1, 30);
			this._listCenterPanel.Name = "_listCenterPanel";
			this._listCenterPanel.Size = new System.Drawing.Size(210, 402);
			this._listCenterPanel.TabIndex = 2;
			//
			// _listUltraGrid
			//
			this._listUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
			this._listUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
			this._listUltraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this._listUltraGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
			this._listUltraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this._listUltraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
			this._listUltraGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			this._listUltraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
			this._listUltraGrid.DisplayLayout.Override.NullText = "";
			this._listUltraGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			this._listUltraGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.RowSelectorsOnly;
			this._listUltraGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
			this._listUltraGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
			this._listUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
			this._listUltraGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
			this._listUltraGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
			this._listUltraGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
			this._listUltraGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._listUltraGrid.Location = new System.Drawing.Point(0, 0);
			this._listUltraGrid.Name = "_listUltraGrid";
			this._listUltraGrid.ReadOnlyTemplateOnBottom = true;
			this._listUltraGrid.Size = new System.Drawing.Size(210, 402);
			this._listUltraGrid.TabIndex = 0;
			this._listUltraGrid.AfterRowActivate += new System.EventHandler(this._listUltraGrid_AfterRowActivate);
			this._listUltraGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this._listUltraGrid_KeyDown);
			//
			// _listTopPanel
			//
			this._listTopPanel.ColumnCount = 2;
			this._listTopPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._listTopPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._listTopPanel.Controls.Add(this._searchLabel, 0, 0);
			this._listTopPanel.Controls.Add(this._searchUltraTextEditor, 2, 0);
			this._listTopPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._listTopPanel.Location = new System.Drawing.Point(1, 1);
			this._listTopPanel.Name = "_listTopPanel";
			this._listTopPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
			this._listTopPanel.Size = new System.Drawing.Size(210, 29);
			this._listTopPanel.TabIndex = 0;
			//
			// _searchLabel
			//
			this._searchLabel.AutoSize = true;
			this._searchLabel.Dock = System.Windows.Forms.DockStyle.Left;
			this._searchLabel.Location = new System.Drawing.Point(3, 0);
			this._searchLabel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this._searchLabel.Name = "_searchLabel";
			this._searchLabel.Size = new System.Drawing.Size(71, 29);
			this._searchLabel.TabIndex = 0;
			//
			// _searchUltraTextEditor
			//
			this._searchUltraTextEditor.AlwaysInEditMode = true;
			this._searchUltraTextEditor.AutoSize = false;
			this._searchUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._searchUltraTextEditor.HideSelection = false;
			this._searchUltraTextEditor.Location = new System.Drawing.Point(77, 3);
			this._searchUltraTextEditor.Name = "_searchUltraTextEditor";
			this._searchUltraTextEditor.Size = new System.Drawing.Size(130, 23);
			this._searchUltraTextEditor.TabIndex = 1;
			this._searchUltraTextEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Search_KeyDown);
			//
			// _listBottomPanel
			//
			this._listBottomPanel.Controls.Add(this._addButton);
			this._listBottomPanel.Controls.Add(this._editButton);
			this._listBottomPanel.Controls.Add(this._deleteButton);
			this._listBottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._listBottomPanel.Location = new System.Drawing.Point(0, 433);
			this._listBottomPanel.Name = "_listBottomPanel";
			this._listBottomPanel.Size = new System.Drawing.Size(212, 31);
			this._listBottomPanel.TabIndex = 1;
			this._listBottomPanel.WrapContents = false;
			//
			// _addButton
			//
			this._addButton.AutoSize = true;
			this._addButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._addButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._addButton.Location = new System.Drawing.Point(3, 3);
			this._addButton.MinimumSize = new System.Drawing.Size(64, 23);
			this._addButton.Name = "_addButton";
			this._addButton.Size = new System.Drawing.Size(64, 23);
			this._addButton.TabIndex = 4;
			//
			// _editButton
			//
			this._editButton.AutoSize = true;
			this._editButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._editButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._editButton.Location = new System.Drawing.Point(73, 3);
			this._editButton.MinimumSize = new System.Drawing.Size(64, 23);
			this._editButton.Name = "_editButton";
			this._editButton.Size = new System.Drawing.Size(64, 23);
			this._editButton.TabIndex = 5;
			//
			// _deleteButton
			//
			this._deleteButton.AutoSize = true;
			this._deleteButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._deleteButton.Location = new System.Drawing.Point(143, 3);
			this._deleteButton.MinimumSize = new System.Drawing.Size(64, 23);
			this._deleteButton.Name = "_deleteButton";
			this._deleteButton.Size = new System.Drawing.Size(64, 23);
			this._deleteButton.TabIndex = 6;
			//
			// _searchTimer
			//
			this._searchTimer.Tick += new System.EventHandler(this.SearchTimer_Tick);
			//
			// SelectionGridControl
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this._listPanel);
			this.Name = "SelectionGridControl";
			this.Size = new System.Drawing.Size(212, 464);
			this.Deleted += new System.EventHandler(this.SelectionGridControl_Deleted);
			this._listPanel.ResumeLayout(false);
			this._listBorderPanel.ResumeLayout(false);
			this._listCenterPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).EndInit();
			this._listTopPanel.ResumeLayout(false);
			this._listTopPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._searchUltraTextEditor)).EndInit();
			this._listBottomPanel.ResumeLayout(false);
			this._listBottomPanel.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Called when [load].
		/// </summary>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// These handlers are attached here, not in InitializeComponent, so they only see
			// events raised after the control has loaded.
			this._listUltraGrid.InitializeLayout += new InitializeLayoutEventHandler(_listUltraGrid_InitializeLayout);
			this._listUltraGrid.MouseDown += (_listUltraGrid_MouseDown);
		}

		private void _listUltraGrid_MouseDown(object sender, MouseEventArgs e)
		{
			// Raises this control's own MouseDown using the grid's event args, so the coordinates
			// are relative to the grid.
			base.OnMouseDown(e);

			// Right-click selection only matters when a context menu is attached; it makes the
			// menu act on the row under the pointer.
			if (this._listUltraGrid.ContextMenu == null)
			{
				return;
			}

			if (e.Button != MouseButtons.Right)
			{
				return;
			}

			UltraGridRow row = null;
			if (this._listUltraGrid.DataSource != null)
			{
				// Hit-tests the grid's element tree at the click point to find the row, if any.
				Infragistics.Win.UIElement clickedElement = this._listUltraGrid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));

				if (clickedElement != null)
				{
					row = (UltraGridRow)clickedElement.GetContext(typeof(UltraGridRow));
					// A click outside any data row clears the selection. A click on an unselected
					// row makes it the only selected row. A click on an already selected row keeps
					// the existing selection.
					if (row == null || row.IsGroupByRow)
					{
						this._listUltraGrid.Selected.Rows.Clear();
					}
					else if (!row.Selected)
					{
						this._listUltraGrid.Selected.Rows.Clear();
						row.Selected = true;
					}
				}
				else // Clicked on blank space
				{
					this._listUltraGrid.Selected.Rows.Clear();
				}
			}

			// With no data source, or no row under the pointer, row is still null here, so the
			// active row is cleared.
			this._listUltraGrid.ActiveRow = row;
		}

		/// <summary>
		/// Undoes the current change, reactivating the previously active row when an item was being added.
		/// </summary>
		protected override bool OnUndo()
		{
			// The bounds check guards against the row list having shrunk since _lastIndex was
			// recorded.
			if (this.AddingItem && this._lastIndex >= 0 && this._lastIndex < this._listUltraGrid.Rows.Count)
			{
				this._listUltraGrid.Rows[this._lastIndex].Activate();
			}

			return base.OnUndo();
		}

		private void _listUltraGrid_AfterRowActivate(object sender, System.EventArgs e)
		{
			if (this._listUltraGrid.ActiveRow != null)
			{
				this._listUltraGrid.ActiveRow.Selected = true;
				// For example, activating row 3 after row 1 leaves _lastIndex 1 and _currentIndex
				// 3.
				this._lastIndex = this._currentIndex;
				this._currentIndex = this._listUltraGrid.ActiveRow.Index;
				// Only when the grid has focus, meaning the user moved there. When activation
				// comes from AutoComplete, focus is in the search box, and rewriting its text
				// would overwrite the completion.
				if (this._listUltraGrid.ContainsFocus)
				{
					this.UpdateSearchText();
					this.SetFormDefaultButtons();
				}
			}
			else
			{
				this._currentIndex = -1;
			}
		}

		#region ITranslator Members

		/// <summary>
		/// Performs the translation.
		/// </summary>
		public virtual void PerformTranslation()
		{
			this._searchLabel.Text = ControlStrings.SelectionGridControl_Search_Label;
			this._addButton.Text = ControlStrings.SetupView_Add_Button;
			this._editButton.Text = ControlStrings.SetupView_Edit_Button;
			this._deleteButton.Text = ControlStrings.SetupView_Delete_Button;

			TranslateGridColumnCaptions();
		}

		#endregion

		/// <summary>
		/// Gets the preferred size of the list panel.
		/// </summary>
		/// <returns>the prefered size of the panel</returns>
		public System.Drawing.Size GetListPanelPreferredSize()
		{
			Size topSize = this._listTopPanel.GetPreferredSize(this._listTopPanel.MinimumSize);
			Size bottomSize = this._listBottomPanel.GetPreferredSize(this._listBottomPanel.MinimumSize);
			// Width comes from the button row; height is twice the top and bottom heights
			// combined. For example, 29 and 31 give a height of 120.
			Size panelSize = new Size(bottomSize.Width, (topSize.Height + bottomSize.Height) * 2);

			return panelSize;
		}

		/// <summary>
		/// Handles the user preferences.
		/// </summary>
		public virtual void HandleUserPreferences()
		{
			this.SetFormDefaultButtons();
		}

		private void SetFormDefaultButtons()
		{
			// While an item is being added or edited, the AcceptButton is left as it is.
			if (!this.AddingItem && !this.EditingItem && !this.DesignMode && this._listBottomPanel.Visible)
			{
				Form parent = this.FindForm();
				if (parent != null)
				{
					if (!TelveTro.PracticeSchema.Settings.UserPreferences.Instance.EnterAsTab)
					{
						// Enter opens Edit when a search is typed and the grid has rows; otherwise
						// it opens Add. With EnterAsTab set, Enter is not bound to any button.
						if (this._searchUltraTextEditor.Text.Length > 0 && this._listUltraGrid.Rows.Count > 0)
						{
							parent.AcceptButton = this._editButton;
						}
						else
						{
							parent.AcceptButton = this._addButton;
						}
					}
					else
					{
						parent.AcceptButton = null;
					}

					// Repaints both buttons so the default-button highlight follows the change.
					this._editButton.Invalidate();
					this._addButton.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the primary column.
		/// </summary>
		[Category("Data")]
		[DefaultValue("")]
		[Description("The primary column to be searched against.")]
		public string PrimaryColumn
		{
			get
			{
				return this._primaryColumn;
			}
			set
			{
				this._primaryColumn = value;
			}
		}

		private void UpdateSearchText()
		{
			if (this._listUltraGrid.ActiveRow != null)
			{
				// Starts above every possible visible position, so the loop picks the visible
				// column that is furthest left.
				int closestVisible = this._listUltraGrid.ActiveRow.Band.Columns.Count + 10;
				UltraGridColumn targetColumn = null;

				foreach (UltraGridColumn col in this._listUltraGrid.ActiveRow.Band.Columns)
				{
					if (!col.Hidden && col.Header.VisiblePosition < closestVisible)
					{
						closestVisible = col.Header.VisiblePosition;
						targetColumn = col;
					}
				}

				if (targetColumn != null)
				{
					this._searchUltraTextEditor.Text = this._listUltraGrid.ActiveRow.GetCellText(targetColumn);
					this._searchUltraTextEditor.SelectAll();
				}
			}
		}

		private void Search_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Up and Down move the grid row while keeping focus in the search box, and copy the
			// new row's text into it.
			if (e.KeyData == Keys.Down) // send to the grid control selection
			{
				this._listUltraGrid.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.NextRow);
				this.UpdateSearchText();
				e.Handled = true;
			}
			else if (e.KeyData == Keys.Up) // sent to the grid control
			{
				this._listUltraGrid.PerformAction(Infragistics.Win.UltraWinGrid.UltraGridAction.PrevRow);
				this.UpdateSearchText();
				e.Handled = true;
			}
			else
			{
				this.CheckForRemovedText(e.KeyCode);
				// Stopping and starting again resets the interval, so AutoComplete runs only once
				// typing pauses.
				this._searchTimer.Enabled = true;
				this._searchTimer.Stop();
				this._searchTimer.Start();
			}

			this.SetFormDefaultButtons();
		}

		private void CheckForRemovedText(Keys keyCode)
		{
			if (keyCode == Keys.Delete || keyCode == Keys.Back)
			{
				this._textRemoved = true;
				return;
			}

			this._textRemoved = false;
		}

		private void AutoComplete()
		{
			this.SetFormDefaultButtons();

			// An empty box, or one just shortened by Delete or Backspace, is not completed.
			if (this._searchUltraTextEditor.TextLength > 0 && !this._textRemoved)
			{
				if (this._searchUltraTextEditor.Text == this._previousText)
				{
					return;
				}

				string text = this._searchUltraTextEditor.Text;
				UltraGridUIElement mainElement = (UltraGridUIElement)this._listUltraGrid.MainUIElement;

				// Each array slot is indexed by column index and holds the best matching row for
				// that column.
				UltraGridRow[] matches = new UltraGridRow[mainElement.Grid.DisplayLayout.Bands[0].Columns.Count];
				int[] matchCount = new int[mainElement.Grid.DisplayLayout.Bands[0].Columns.Count];

				UltraGridRow[] hiddenMatches = new UltraGridRow[mainElement.Grid.DisplayLayout.Bands[0].Columns.Count];
				int[] hiddenMatchCount = new int[mainElement.Grid.DisplayLayout.Bands[0].Columns.Count];

				int primaryColumn = -1;
				foreach (UltraGridRow row in mainElement.Grid.Rows)
				{
					foreach (UltraGridCell cell in row.Cells)
					{
						// Matching is a case-insensitive prefix test in the current culture. For
						// example, "ab" matches "Abbot".
						if (!cell.Column.Hidden && Formatter.CurrentCulture.CompareInfo.IsPrefix(cell.Text, text, CompareOptions.IgnoreCase))
						{
							// Records the primary column's index only once a cell in that column
							// has actually matched.
							if (primaryColumn == -1 && this._primaryColumn == cell.Column.Key)
							{
								primaryColumn = cell.Column.Index;
							}

							if (!row.Hidden)
							{
								CompareCells(ref matches, ref matchCount, row, cell);
							}
							else
							{
								CompareCells(ref hiddenMatches, ref hiddenMatchCount, row, cell);
							}
						}
					}
				}

				// Rows that are not hidden are tried first; hidden rows are used only if none of
				// them matched.
				bool result = this.SetAutoCompletedText(matches, primaryColumn, text);
				if (!result)
				{
					this.SetAutoCompletedText(hiddenMatches, primaryColumn, text);
				}
			}
		}

		/// <summary>
		/// Keeps the first matching row for a column and replaces it only when the column's
		/// SortComparer ranks the new cell lower. With no comparer, the first row in grid order
		/// wins. matchCount is only ever set to 1.
		/// </summary>
		private static void CompareCells(ref UltraGridRow[] matches, ref int[] matchCount, UltraGridRow row, UltraGridCell cell)
		{
			if (matches[cell.Column.Index] == null)
			{
				matches[cell.Column.Index] = row;
				matchCount[cell.Column.Index] = 1;
			}
			else
			{
				int compareResult = cell.Column.SortComparer == null ? 0 : cell.Column.SortComparer.Compare(cell, matches[cell.Column.Index].Cells[cell.Column.Index]);
				if (compareResult < 0)
				{
					matches[cell.Column.Index] = row;
					matchCount[cell.Column.Index] = 1;
				}
			}
		}

		private bool SetAutoCompletedText(UltraGridRow[] matches, int primaryColumn, string text)
		{
			for (int i = 0; i < matches.Length; i++)
			{
				if (matches[i] != null)
				{
					// If the primary column matched, only its row is used. Otherwise the matching
					// column with the lowest index wins.
					if (primaryColumn == -1 || matches[primaryColumn] == null || i == primaryColumn)
					{
						// The box takes the cell's own text, so letter case follows the cell
						// rather than what was typed.
						this._searchUltraTextEditor.Text = matches[i].Cells[i].Text;

						// Selects the completed part. For example, typing "ab" with result "Abbot"
						// selects from 2 for 3 characters, so the next keystroke replaces it.
						this._searchUltraTextEditor.SelectionStart = text.Length;
						this._searchUltraTextEditor.SelectionLength = this._searchUltraTextEditor.TextLength - text.Length;

						this._previousText = this._searchUltraTextEditor.Text;

						matches[i].Activate();
						matches[i].Selected = true;

						return true;
					}
				}
			}
			return false;
		}

		private void SearchTimer_Tick(object sender, System.EventArgs e)
		{
			// Disabling the timer makes it fire once per pause.
			this._searchTimer.Enabled = false;
			this.AutoComplete();
		}

		private void _listUltraGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// The grid is configured first and the captions translated afterwards, so the
			// translated captions are not replaced during configuration.
			ListGridManager.Instance.Configure(this._listUltraGrid, this._listUltraGrid.DataMember, ActiveFilterType.ListGrid);
			this.TranslateGridColumnCaptions();
		}

		private void TranslateGridColumnCaptions()
		{
			System.Globalization.CultureInfo culture = Formatter.CurrentUICulture;
			// The entity name is DataMember with "_List" removed; for example, "Item_List" becomes
			// "Item". If no entity is found, the captions stay as they are.
			string tableName = this._listUltraGrid.DataMember.Replace("_List", "");
			IEntity entity;
			if (ServiceManager.CurrentDataService.TryGetEntity(tableName, out entity) == true)
			{
				foreach (UltraGridColumn column in this._listUltraGrid.DisplayLayout.Bands[0].Columns)
				{
					column.Header.Caption = DesktopEntityExtensions.GetCaption(culture, entity.TableName, column.Key);
				}
			}
		}

		private void _listUltraGrid_KeyDown(object sender, KeyEventArgs e)
		{
			// start a search only if a letter, number or space key is hit
			char letter = (char)e.KeyValue;

			// The key value is cast straight to a character. Only Space or an alphanumeric result
			// starts a new search, which replaces the search text with that character and moves
			// focus to the box.
			string letterString = letter.ToString(Formatter.CurrentCulture);

			if (e.KeyData == Keys.Space || StringTools.IsAlphaNumeric(letterString))
			{
				this._searchUltraTextEditor.Text = letterString;
				this._searchUltraTextEditor.SelectionLength = 0;
				this._searchUltraTextEditor.SelectionStart = letterString.Length;

				this._searchTimer.Enabled = true;
				this._searchTimer.Stop();
				this._searchTimer.Start();

				this._searchUltraTextEditor.Focus();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Called when [edit state changed].
		/// </summary>
		/// <param name="enabled">if set to <c>true</c> [enabled].</param>
		protected override void OnEditStateChanged(bool enabled)
		{
			base.OnEditStateChanged(enabled);

			// When editing ends and Edit is disabled, the search is cleared and the box takes
			// focus again.
			if (!enabled && !this._editButton.Enabled)
			{
				this._searchUltraTextEditor.Text = string.Empty;
				if (this._searchUltraTextEditor.CanFocus)
				{
					this._searchUltraTextEditor.Focus();
				}
			}

			// Starting a new item clears the search so the box does not keep stale text.
			if (enabled && this.AddingItem)
			{
				this._searchUltraTextEditor.Text = string.Empty;
			}

			this.SetFormDefaultButtons();
		}

		private void SelectionGridControl_Deleted(object sender, System.EventArgs e)
		{
			// After a delete, the search is cleared and focus returns to the box so a new search
			// can begin.
			this._searchUltraTextEditor.Text = string.Empty;
			if (this._searchUltraTextEditor.CanFocus)
			{
				this._searchUltraTextEditor.Focus();
			}
		}
	}
}
