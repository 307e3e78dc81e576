/*
 * A combo-style drop-down that adds a right-click Add/Edit/Delete menu, hover highlighting, column
 * auto-sizing before the list opens, and case-insensitive auto-completion across every visible
 * column. The menu's Popup handler works out which item value the menu applies to and stores it in
 * _popupValue, and the Click handlers pass that value to the AddItem, EditItem and DeleteItem
 * subscribers. Validation runs through IsValidText, which tries the current row, then an exact
 * AutoComplete, then the ValidatingInvalidEntry event. AutoComplete, SetAutoCompletedText and the
 * IValueList members share _actualDisplayMember and previousText, so the column whose text matched
 * stays the display column until ResetOnLeave restores DisplayMember.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.Resources;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls.Grid
{
    /// <summary>
    /// Cancelable event data carrying the value of the item about to be selected; base(false) makes
    /// it start uncancelled.
    /// </summary>
    public class ItemSelectionChangingEventArgs : System.ComponentModel.CancelEventArgs
    {
        private object _itemValue;

        public ItemSelectionChangingEventArgs(object itemValue)
            : base(false)
        {
            _itemValue = itemValue;
        }

        #region Properties

        public object ItemValue
        {
            get { return _itemValue; }
        }

        #endregion
    }

    /// <summary>
    /// Event data for a context menu popup: the menu, an optional item value, and an IsValidRow
    /// flag that starts true and that handlers may clear.
    /// </summary>
    public class ItemContextMenuPopupEventArgs : EventArgs
    {
        private readonly ContextMenu _contextMenu;
        private readonly object _itemValue;
        private bool _isValidRow;

        public ItemContextMenuPopupEventArgs(ContextMenu contextMenu, object itemValue = null)
        {
            _contextMenu = contextMenu;
            _itemValue = itemValue;
            _isValidRow = true;
        }

        #region Properties

        public object ItemValue
        {
            get { return _itemValue; }
        }

        public ContextMenu ContextMenu
        {
            get { return _contextMenu; }
        }

        public bool IsValidRow
        {
            get { return _isValidRow; }
            set { _isValidRow = value; }
        }

        #endregion
    }

    /// <summary>
    /// Drop-down list whose grid rows can be added, edited and deleted from a context menu and
    /// matched by typed text.
    /// </summary>
    public class DropDownList : CommonPreferenceCombo, IValueList
	{
        public event AddItemEventHandler AddItem;
        public event EditItemEventHandler EditItem;
        public event DeleteItemEventHandler DeleteItem;
        public event ValidatingInvalidEntryEventHandler ValidatingInvalidEntry;

        /// <summary>
        /// True when the last key passed to CheckForRemovedText was Delete or Backspace; while set,
        /// AutoComplete only runs exact-match searches.
        /// </summary>
        private bool textRemoved = false;
        /// <summary>
        /// Text produced by the last successful auto-completion; AutoComplete returns true at once
        /// when asked for this same text again.
        /// </summary>
        private string previousText;

        /// <summary>
        /// Set by a right mouse button press on the grid part, so ContextMenu_Popup takes the item
        /// from the row under the cursor instead of from Value; cleared after each popup.
        /// </summary>
        private bool _gridClicked;
        private bool _allowPopupMenu = true;
        private bool _allowAdd = true;
        private bool _allowEdit = true;
        private bool _allowDelete = true;
        /// <summary>
        /// Item value the open context menu applies to, resolved in ContextMenu_Popup and passed to
        /// the Add, Edit and Delete handlers.
        /// </summary>
        private object _popupValue;
        private bool _requireValidEntry;
        /// <summary>
        /// Column key used to read display text; auto-completion can point it at whichever column
        /// matched, so it may differ from DisplayMember until ResetOnLeave.
        /// </summary>
        private string _actualDisplayMember;
        /// <summary>
        /// Row element currently painted with highlight colours, kept so the colours can be reset
        /// on leave, value change or row selection.
        /// </summary>
        private UIElement _hoverRowElement;

        private ContextMenu _contextMenu;
        private MenuItem _addMenuItem;
        private MenuItem _editMenuItem;
        private MenuItem _deleteMenuItem;

        private NaturalOrderGridComparer _naturalOrderGridComparer =
            new NaturalOrderGridComparer();

        /// <summary>
        /// Filter conditions whose Tag text starts with this value count as system filters in
        /// AutoComplete: rows failing them are never offered, while rows hidden only by other
        /// filters remain fallback candidates.
        /// </summary>
        public const string SystemFilterTag = "SYSTEM";
        /// <summary>
        /// Padding in pixels that OnBeforeDropDown adds to the total column width and to the
        /// widened column.
        /// </summary>
        private int extraWidth = 15;

		/// <summary>
		/// The same context menu is attached to the control and to its grid display, so a
		/// right-click on either opens it; the grid MouseDown handler marks which one was used.
		/// </summary>
		public DropDownList() 
		{
			InitializeComponent();

            AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            
            ControlForGridDisplay.ContextMenu = this._contextMenu;
            ControlForGridDisplay.MouseDown += ControlForGridDisplay_MouseDown;
            this.BeforeDropDown += DropDownList_BeforeDropDown;
        }

        private void InitializeComponent()
        {
            ResourceManager resources = new ResourceManager(typeof(DropDownList));
            this._contextMenu = new ContextMenu();
            this._addMenuItem = new MenuItem();
            this._editMenuItem = new MenuItem();
            this._deleteMenuItem = new MenuItem();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // contextmenu
            // 
            this._contextMenu.MenuItems.AddRange(new MenuItem[] {
                                                                 this._addMenuItem, this._editMenuItem, this._deleteMenuItem});
            this._contextMenu.Popup += this.ContextMenu_Popup;
            // 
            // AddMenuItem
            // 
            this._addMenuItem.Index = 0;
            this._addMenuItem.Text = "Add";
            this._addMenuItem.Click += new System.EventHandler(this.Add_Click);
            // 
            // EditMenuItem
            // 
            this._editMenuItem.Index = 1;
            this._editMenuItem.Text = "Edit";
            this._editMenuItem.Click += new System.EventHandler(this.Edit_Click);
            // 
            // DeleteMenuItem
            // 
            this._deleteMenuItem.Index = 2;
            this._deleteMenuItem.Text = "Delete";
            this._deleteMenuItem.Click += new System.EventHandler(this.Delete_Click);
            // 
            // DropDownList
            // 
            this.ContextMenu = this._contextMenu;
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #region Properties

        /// <summary>
        /// Hides the base property so every change of the display column also resets
        /// _actualDisplayMember to match.
        /// </summary>
        public new string DisplayMember
        {
            get { return base.DisplayMember; }
            set
            {
                base.DisplayMember = value;
                this._actualDisplayMember = value;
            }
        }

        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Determines if the on-the-fly editing context menu is allowed to appear.")]
        public bool AllowPopupMenu
        {
            get { return _allowPopupMenu; }
            set { _allowPopupMenu = value; }
        }

        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Determines if new items can be added.")]
        public bool AllowAdd
        {
            get { return _allowAdd; }
            set { _allowAdd = value; }
        }

        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Determines if items can be edited.")]
        public bool AllowEdit
        {
            get { return _allowEdit; }
            set { _allowEdit = value; }
        }

        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Determines if items can be deleted.")]
        public bool AllowDelete
        {
            get { return _allowDelete; }
            set { _allowDelete = value; }
        }

        [System.ComponentModel.Category("Data")]
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("Determines if a valid entry must be selected before leaving the control.")]
        public bool RequireValidEntry
        {
            get { return _requireValidEntry; }
            set { _requireValidEntry = value; }
        }
        #endregion

        #region Methods, Event Handlers
        /// <summary>
        /// Returns true when valid entries are not required, when ValidateText accepts the text, or
        /// when an exact auto-completion succeeds. Otherwise the ValidatingInvalidEntry subscriber
        /// gets a chance to supply a value, which is only asked for when adding is allowed. For
        /// example, typing "pear" with no row whose visible cell equals "PEAR" in any case leads to
        /// the event, and the text passes only if the subscriber sets Handled, leaves Cancel false
        /// and provides ValidValue.
        /// </summary>
        public bool IsValidText(string text)
        {
            if (_requireValidEntry)
            {
                if (!this.ValidateText(text))
                {
                    // Clearing the remembered text stops AutoComplete from returning true early
                    // for text that was completed before but no longer matches the active row.
                    this.previousText = string.Empty;

                    // An exact, case-insensitive match in any visible column sets Value itself
                    // through SetAutoCompletedText.
                    if (!this.AutoComplete(text, true))
                    {
                        if (ValidatingInvalidEntry == null || !_allowAdd)
                            return false;

                        ValidatingInvalidEntryEventArgs e = new ValidatingInvalidEntryEventArgs(text);
                        ValidatingInvalidEntry(this, e);

                        // Both Handled must be set and Cancel left false before the supplied
                        // ValidValue is accepted.
                        if (!e.Handled)
                            return false;

                        if (e.Cancel)
                            return false;

                        Value = e.ValidValue;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gives cells transparent borders and assigns the shared natural-order comparer to every
        /// string column; CompareCells also uses this comparer when choosing among several
        /// auto-complete matches.
        /// </summary>
        protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            foreach(UltraGridBand band in e.Layout.Bands)
            {
                band.Override.CellAppearance.BorderAlpha = Alpha.Transparent;

                foreach(UltraGridColumn column in band.Columns)
                {
                    if (column.DataType == typeof(string))
                    {
                        column.SortComparer = _naturalOrderGridComparer;
                    }
                }
            }

            base.OnInitializeLayout (e);
        }

        /// <summary>
        /// Paints a row with the system highlight colours while the mouse is over it and remembers
        /// the element so the colours can be restored later.
        /// </summary>
        protected override void OnMouseEnterElement(UIElementEventArgs e)
        {
            if(e.Element is RowUIElement)
            {
                _hoverRowElement = e.Element;
                ((RowUIElement) e.Element).Row.Appearance.BackColor = SystemColors.Highlight;
                ((RowUIElement) e.Element).Row.Appearance.ForeColor = SystemColors.HighlightText;
            }
            base.OnMouseEnterElement(e);
        }

        protected override void OnMouseLeaveElement(UIElementEventArgs e)
        {
            if(e.Element is RowUIElement)
            {
                ResetHoverRowColors(e.Element);
            }
            base.OnMouseLeaveElement(e);
        }

        /// <summary>
        /// Only an enabled, editable control in DropDown style can hold free text, so only then is
        /// the text checked; a failed check cancels validation and focus stays in the control,
        /// while every other path resets the display column.
        /// </summary>
        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            if ((this.Enabled
                && !this.ReadOnly) && this.DropDownStyle == UltraComboStyle.DropDown)
            {
                if (!IsValidText(this.Text))
                    e.Cancel = true;
                else
                    ResetOnLeave();
            }
            else
                ResetOnLeave();

            base.OnValidating (e);
        }

        /// <summary>
        /// Sizes each visible column to its visible rows plus 10 pixels and, if the total is
        /// narrower than the control, widens one column to fill the gap. For example, columns sized
        /// 60 and 80 become 70 and 90 (160); with more rows than MaxDropDownItems a 17-pixel
        /// scrollbar makes 177, plus 15 gives 192; for a control 250 wide the chosen column grows
        /// by 58 and then 15, making the list 265 wide.
        /// </summary>
        protected override void OnBeforeDropDown(System.ComponentModel.CancelEventArgs e)
        {
            UltraGridUIElement element = (UltraGridUIElement)this.ControlForGridDisplay.MainUIElement;

            int totalWidth = 0;

            foreach (UltraGridColumn column in element.Grid.DisplayLayout.Bands[0].Columns)
            {
                if (!column.Hidden)
                {
                    column.PerformAutoResize(PerformAutoSizeType.VisibleRows);
                    column.Width = column.Width + 10;

                    totalWidth += column.Width;
                }
            }

            // A vertical scrollbar takes space only when there are more rows than the list shows
            // at once.
            if (element.Grid.Rows.Count > MaxDropDownItems)
            {
                totalWidth += SystemInformation.VerticalScrollBarWidth;
            }

            totalWidth += extraWidth;

            // Columns are only ever widened here; a list already wider than the control keeps its
            // size.
            if (totalWidth < this.Width)
            {
                UltraGridColumn column = null;

                // Prefers the first column visible in the first column scroll region and falls
                // back to the DisplayMember column when there is none.
                if (element.Grid.DisplayLayout.ColScrollRegions.Count > 0)
                    // get first visible column on the screen
                    column =
                    element.Grid.DisplayLayout.Bands[0].GetFirstVisibleCol(
                    element.Grid.DisplayLayout.ColScrollRegions[0], true);

                if (column == null && element.Grid.DisplayLayout.Bands[0].Columns.Exists(DisplayMember))
                    column = element.Grid.DisplayLayout.Bands[0].Columns[DisplayMember];

                if (column != null)
                {
                    column.Width += this.Width - totalWidth;
                    column.Width += extraWidth;
                }
            }

            base.OnBeforeDropDown(e);
        }

        /// <summary>
        /// Clears any hover highlight once the value changes, so the row does not keep highlight
        /// colours after selection.
        /// </summary>
        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged (e);

            if(_hoverRowElement != null)
            {
                ResetHoverRowColors(_hoverRowElement);
            }
        }

        /// <summary>
        /// Same reset as after a value change, for when a row is selected.
        /// </summary>
        protected override void OnRowSelected(RowSelectedEventArgs e)
        {
            base.OnRowSelected (e);

            if(_hoverRowElement != null)
            {
                ResetHoverRowColors(_hoverRowElement);
            }
        }

        /// <summary>
        /// Only right clicks on the grid part count; ContextMenu_Popup reads and then clears this
        /// flag.
        /// </summary>
        private void ControlForGridDisplay_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == MouseButtons.Right)
            {
                _gridClicked = true;
            }
        }

        /// <summary>
        /// When the menu was opened with no item under it, the typed Text is passed as the starting
        /// text of the new item; when opened on an existing item, the new item starts empty.
        /// </summary>
        private void Add_Click(object sender, EventArgs e)
        {
            if(AddItem != null)
            {
                if(_popupValue == null)
                {
                    AddItem(this, new AddNewItemEventArgs(Text));
                }
                else
                {
                    AddItem(this, new AddNewItemEventArgs(""));
                }
            }
        }

        /// <summary>
        /// Passes the item value resolved when the menu opened, which ContextMenu_Popup only allows
        /// to be non-null here since it hides Edit otherwise.
        /// </summary>
        private void Edit_Click(object sender, EventArgs e)
        {
            if(EditItem != null)
            {
                EditItem(this, new EditExistingItemEventArgs(_popupValue));
            }
        }

        private void Delete_Click(object sender, EventArgs e)
        {
            if(DeleteItem != null)
            {
                DeleteItem(this, new EditExistingItemEventArgs(_popupValue));
            }
        }

        /// <summary>
        /// Decides which menu items show and which item value they apply to. A read-only control
        /// shows none; otherwise Add always shows subject to its flags, and Edit and Delete show
        /// only when a real item value was found.
        /// </summary>
        private void ContextMenu_Popup(object sender, EventArgs e)
        {
            if(ReadOnly)
            {
                SetAddVisibility(false);
                SetEditVisibility(false);
                SetDeleteVisibility(false);
            }
            else
            {
                SetAddVisibility(true);

                if(_gridClicked)
                {
                    // Maps the screen cursor position into grid coordinates and hit-tests it;
                    // GetContext then finds the row owning whatever element was hit, such as a
                    // cell.
                    UIElement clickElement = ControlForGridDisplay.MainUIElement.ElementFromPoint(
                        ControlForGridDisplay.PointToClient(Cursor.Position));

                    if(clickElement == null)
                    {
                        _popupValue = null;
                    }
                    else
                    {
                        UltraGridRow clickRow = (UltraGridRow)clickElement.GetContext(typeof(UltraGridRow));

                        if(clickRow == null)
                        {
                            _popupValue = null;
                        }
                        else
                        {
                            // The row's ValueMember cell, not its display text, identifies the
                            // item for Edit and Delete.
                            _popupValue = clickRow.Cells[ValueMember].Value;
                        }
                    }
                }
                else
                {
                    _popupValue = Value;
                }

                // Both null and DBNull mean no item, so Edit and Delete are hidden.
                if(_popupValue == null || _popupValue == DBNull.Value)
                {
                    SetEditVisibility(false);
                    SetDeleteVisibility(false);
                }
                else
                {
                    SetEditVisibility(true);
                    SetDeleteVisibility(true);
                }
            }

            // Reset so a later popup opened from the text area falls back to the current Value.
            _gridClicked = false;
        }

        private void DropDownList_BeforeDropDown(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Each item shows only if the popup menu is allowed, its own Allow flag is set and the
        /// caller asks for it; the Edit and Delete helpers below follow the same rule.
        /// </summary>
        private void SetAddVisibility(bool visible)
        {
            _addMenuItem.Visible = _allowPopupMenu && _allowAdd && visible;
        }

        private void SetEditVisibility(bool visible)
        {
            _editMenuItem.Visible = _allowPopupMenu && _allowEdit && visible;
        }

        private void SetDeleteVisibility(bool visible)
        {
            _deleteMenuItem.Visible = _allowPopupMenu && _allowDelete && visible;
        }

        /// <summary>
        /// Empty text is always valid; otherwise there must be a value and an active row whose cell
        /// in the current display column equals the text exactly, with case counting, unlike
        /// AutoComplete.
        /// </summary>
        private bool ValidateText(string text)
        {
            if (text.Length == 0)
                return true;

            if (this.Value == null)
                return false;

            if (ActiveRow == null)
                return false;

            return (text == this.ActiveRow.Cells[this._actualDisplayMember].Text);
        }

        /// <summary>
        /// Records whether the key removed text, which switches AutoComplete to exact matching
        /// only.
        /// </summary>
        private void CheckForRemovedText(Keys keyCode)
        {
            if ((keyCode == Keys.Delete) || (keyCode == Keys.Back))
                this.textRemoved = true;
            else
                this.textRemoved = false;
        }

        /// <summary>
        /// Scans every visible cell of every row and keeps, per column index, the best matching
        /// row. With exactMatch the cell text must equal the text ignoring case, otherwise it must
        /// start with it. Visible rows go into matches; rows hidden by non-system filters go into
        /// unmatches; rows failing a system filter are dropped. Visible matches win, and hidden
        /// ones are used only when no visible row matched. Returns false for null or empty text.
        /// </summary>
        private bool AutoComplete(string text, bool exactMatch)
        {
            if ((text != null && text.Length > 0) && (!this.textRemoved || exactMatch))
            {
                // Text already completed needs no new search; IsValidText clears previousText when
                // it needs a fresh one.
                if (text == this.previousText)
                    return true;

                string targetText = text;
                UltraGridUIElement element = (UltraGridUIElement)this.ControlForGridDisplay.MainUIElement;

                // Arrays are indexed by Column.Index, holding one candidate row and its tie count
                // per column.
                UltraGridRow[] matches = new UltraGridRow[element.Grid.DisplayLayout.Bands[0].Columns.Count];
                int[] matchCount = new int[element.Grid.DisplayLayout.Bands[0].Columns.Count];

                //Check for items that don't satisfy the filter
                UltraGridRow[] unmatches = new UltraGridRow[element.Grid.DisplayLayout.Bands[0].Columns.Count];
                int[] unmatchCount = new int[element.Grid.DisplayLayout.Bands[0].Columns.Count];

                int defaultColumn = -1;

                foreach (UltraGridRow row in element.Grid.Rows)
                {
                    foreach (UltraGridCell cell in row.Cells)
                    {
                        if (!cell.Column.Hidden)
                        {
                            bool textMatch;
                            if (exactMatch)
                            {
                                textMatch =
                                    (cell.Text.ToUpper(CultureInfo.CurrentUICulture))
                                    .Equals(targetText.ToUpper(CultureInfo.CurrentUICulture));
                            }
                            else
                            {
                                textMatch =
                                    (cell.Text.ToUpper(CultureInfo.CurrentUICulture))
                                    .StartsWith(targetText.ToUpper(CultureInfo.CurrentUICulture));
                            }

                            if (textMatch)
                            {
                                // The preferred column is the column of the first matching cell
                                // that is sorted while the list is open, or that is the
                                // DisplayMember column while it is closed.
                                if (defaultColumn == -1)
                                {
                                    if (IsDroppedDown)
                                    {
                                        if (cell.Column.SortIndicator == SortIndicator.Ascending
                                            || cell.Column.SortIndicator == SortIndicator.Descending)
                                        {
                                            defaultColumn = cell.Column.Index;
                                        }
                                    }
                                    else if (DisplayMember == cell.Column.Key)
                                    {
                                        defaultColumn = cell.Column.Index;
                                    }
                                }

                                // A hidden row with a matching cell is checked against every
                                // system-tagged condition; failing any one excludes it from both
                                // candidate sets.
                                if (row.HiddenResolved)
                                {
                                    //row does not satisfy filter
                                    bool unmatch = false;
                                    foreach (ColumnFilter filter in row.Band.ColumnFilters)
                                    {
                                        foreach (FilterCondition condition in filter.FilterConditions)
                                        {
                                            if (condition.Tag != null
                                                && condition.Tag.ToString().StartsWith(SystemFilterTag)
                                                && !condition.MeetsCriteria(row))
                                            {
                                                unmatch = true;
                                                break;
                                            }
                                        }

                                        if (unmatch)
                                            break;
                                    }

                                    if (!unmatch)
                                        CompareCells(ref unmatches, ref unmatchCount, row, cell, exactMatch);
                                }
                                else
                                {
                                    CompareCells(ref matches, ref matchCount, row, cell, exactMatch);
                                }
                            }
                        }
                    }
                }

                // Visible rows take priority; hidden rows that pass all system filters are a
                // fallback.
                bool result = SetAutoCompletedText(matches, matchCount, defaultColumn, targetText);

                if (!result)
                {
                    result = this.SetAutoCompletedText(unmatches, unmatchCount, defaultColumn, targetText);
                }

                return result;
            }
            else
                return false;
        }

        /// <summary>
        /// Keeps for one column the candidate row with the lowest value. In prefix mode a lower
        /// value replaces the candidate and resets its count to 1; an equal value increments the
        /// count. For example, typing "ap" over "Apricot" then "Apple" first stores Apricot, then
        /// replaces it with Apple if the comparer orders Apple lower. In exact mode the first row
        /// found is kept and equal values only raise the count.
        /// </summary>
        private void CompareCells(ref UltraGridRow[] matches, ref int[] matchCount, UltraGridRow row, UltraGridCell cell, bool exactMatch)
        {
            if (matches[cell.Column.Index] == null)
            {
                matches[cell.Column.Index] = row;
                matchCount[cell.Column.Index] = 1;
            }
            else
            {
                System.Collections.IComparer comparer;
                if (cell.Column.SortComparer == null)
                    comparer = System.Collections.Comparer.Default;
                else
                    comparer = cell.Column.SortComparer;

                // Uses the column's sort comparer when set, else the default comparer, so the
                // choice follows the column's sort order.
                int result = comparer.Compare(
                    cell.Value,
                    matches[cell.Column.Index].Cells[cell.Column.Index].Value);

                if (result < 0 && !exactMatch)
                {
                    matches[cell.Column.Index] = row;
                    matchCount[cell.Column.Index] = 1;
                }
                else if (result == 0)
                    matchCount[cell.Column.Index]++;
            }
        }

        /// <summary>
        /// Takes the preferred column's candidate when that column has one, otherwise the candidate
        /// of the lowest-index column that matched. The matching column becomes the display column.
        /// In DropDown style the textbox receives the full cell text with the completed tail
        /// selected: typing "ap" against "Apple" gives SelectionStart 2 and SelectionLength 3,
        /// leaving "ple" selected so further typing replaces it. The matching row's ValueMember
        /// cell then becomes Value.
        /// </summary>
        private bool SetAutoCompletedText(UltraGridRow[] matches, int[] matchCount, int defaultColumn, string text)
        {
            for (int i = 0; i < matches.Length; i++)
            {
                if (matches[i] != null)
                {
                    if (defaultColumn == -1 || matches[defaultColumn] == null || i == defaultColumn)
                    {
                        this._actualDisplayMember = matches[i].Cells[i].Column.Key;

                        // In DropDownList style the textbox is not written; only the text is
                        // remembered for the early-return check in AutoComplete.
                        if (this.DropDownStyle == UltraComboStyle.DropDownList)
                        {
                            this.previousText = matches[i].Cells[this._actualDisplayMember].Text;
                        }
                        else
                        {
                            this.Textbox.Text = matches[i].Cells[i].Text;
                            this.Textbox.SelectionStart = text.Length;
                            this.Textbox.SelectionLength = this.Textbox.Text.Length - text.Length;
                            this.previousText = this.Textbox.Text;
                        }
                        this.Value = matches[i].Cells[this.ValueMember].Value;

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Restores the configured display column after auto-completion may have switched it to
        /// another column.
        /// </summary>
        private void ResetOnLeave()
        {
            this._actualDisplayMember = this.DisplayMember;
        }

        /// <summary>
        /// Returns the row to its default colours and forgets it, so later resets do nothing until
        /// the mouse enters another row.
        /// </summary>
        private void ResetHoverRowColors(UIElement element)
        {
            ((RowUIElement)element).Row.Appearance.ResetBackColor();
            ((RowUIElement)element).Row.Appearance.ResetForeColor();
            _hoverRowElement = null;
        }
        #endregion

        /// <summary>
        /// A partial request runs a prefix search, otherwise an exact one; the result is read from
        /// ActiveRow after AutoComplete has set Value, and failure yields index -1 and null.
        /// </summary>
        object IValueList.GetValue(string text, ref int index, int beginAtIndex, bool partial)
        {
            if (this.AutoComplete(text, !partial))
            {
                if (ActiveRow != null)
                {
                    index = ActiveRow.Index;
                    return ActiveRow.Cells[this.ValueMember].Value;
                }
            }

            index = -1;
            return null;
        }

        /// <summary>
        /// Same lookup as the overload above, always as a prefix search.
        /// </summary>
        object IValueList.GetValue(string text, ref int index)
        {
            if (this.AutoComplete(text, false))
            {
                if (ActiveRow != null)
                {
                    index = ActiveRow.Index;
                    return ActiveRow.Cells[this.ValueMember].Value;
                }
            }

            index = -1;
            return null;
        }

        /// <summary>
        /// Closes the list if open, restores the display column and repaints the owner's editor so
        /// it shows text from that column.
        /// </summary>
        void IValueList.DeActivate(IValueListOwner owner)
        {
            if (this.IsDroppedDown)
            {
                ((IValueList)this).CloseUp();
            }

            this.ResetOnLeave();
            owner.EditControl.Invalidate();
        }

        /// <summary>
        /// An index past the last row throws, a negative index gives an empty string, and otherwise
        /// the text comes from the current display column, which may be a column auto-completion
        /// switched to.
        /// </summary>
        string IValueList.GetText(int index)
        {
            if (index >= Rows.Count)
                throw new IndexOutOfRangeException("The passed in index is out of range");

            if (index < 0)
                return "";

            return Rows[index].Cells[this._actualDisplayMember].Text;
        }

        /// <summary>
        /// Checks the hinted row first and returns its text without a scan when its ValueMember
        /// cell equals dataValue; otherwise scans every row and updates index to the first match.
        /// For example, a hint of 3 whose row holds the value returns at once, while a stale hint
        /// finds the value in, say, row 7 and sets index to 7. With no ValueMember column or no
        /// match, index becomes -1 and the text is empty.
        /// </summary>
        string IValueList.GetText(object dataValue, ref int index)
        {
            if ((this.ValueMember.Length > 0)
                && (this.DisplayLayout.Bands[0].Columns.Exists(this.ValueMember)))
            {
                UltraGridColumn valColumn = this.DisplayLayout.Bands[0].Columns[this.ValueMember];

                if (index >= 0 && index < Rows.Count &&
                    this.Rows[index].GetCellValue(valColumn).Equals(dataValue))
                {
                    return ((IValueList)this).GetText(index);
                }

                for (int i = 0; i < Rows.Count; i++)
                {
                    if (this.Rows[i].GetCellValue(valColumn).Equals(dataValue))
                    {
                        index = i;
                        return ((IValueList)this).GetText(i);
                    }
                }
            }

            index = -1;
            return "";
        }
	}
}
