using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.DataService;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Model;
using TelveTro.Common.Settings.Client;

namespace TelveTro.Common.Controls.Grid
{
    public class SearchEditorWithText : EditorWithText
    {
        #region Fields

        private SearchTextParent _searchTextParent;
        private string _lastTextValueSentToAutoComplete = string.Empty;
        private bool _disposed;
        private bool _initializeForDropDownSupport;
        private bool _needToClearCache;
        private readonly DynamicallyBindable<bool> _inShowDropDown = new DynamicallyBindable<bool>(false);
        private DropDownSearchFilter _dropDownSearchFilter;
        private object _keyBeforeDropDown;
        private object _onTheFlyObject;
        private DropDownSearchFilter.Actions _lastAction;
        private bool _textRemoved;

        #endregion

        #region Constructors

        public SearchEditorWithText(SearchTextParent searchTextParent)
        {
            Initialize(searchTextParent);
        }

        public SearchEditorWithText(SearchTextParent searchTextParent, EmbeddableEditorOwnerBase defaultOwner)
            : base(defaultOwner)
        {
            Initialize(searchTextParent);
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Occurs when the key of this editor changes.
        /// </summary>
        public event EventHandler KeyChanged;

        /// <summary>
        /// Just like a regular UltraCombo, this event allows layout to be performed on the UltraGrid as the drop down initializes.
        /// </summary>
        public event InitializeLayoutEventHandler InitializeLayout
        {
            add
            {
                _searchTextParent.InitializeLayout += value;
            }

            remove
            {
                _searchTextParent.InitializeLayout -= value;
            }
        }

        /// <summary>
        /// Just like a regular UltraCombo, this event allows the passing load on data to be configured.
        /// </summary>
        public event SearchResultsControl.InitializeRowPagedEventHandler InitializeRowPaged
        {
            add
            {
                _searchTextParent.InitializeRowPaged += value;
            }

            remove
            {
                _searchTextParent.InitializeRowPaged -= value;
            }
        }

        /// <summary>
        /// Link to allow the InitializeLayout of the UltraCombo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected internal void OnInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            _searchTextParent.OnInitializeLayout(sender, e);
        }

        /// <summary>
        /// Override here since MS does not use the right combobox text field
        /// </summary>
        protected override int SelectionStartInternal
        {
            get { return GetCorrectedSelectionStart(base.SelectionStartInternal); }
            set { base.SelectionStartInternal = GetCorrectedSelectionStart(value); }
        }

        /// <summary>
        /// Will take the value and validate as to whether it is or is not correct and corrects it if so.
        /// </summary>
        /// <param name="selectionStart"></param>
        /// <returns></returns>
        private int GetCorrectedSelectionStart(int selectionStart)
        {
            // Make sure we are not negative as it causes an exception.
            if (selectionStart < 0)
            {
                // A negative start becomes 0 in every mode. The upper clamp applies only while the
                // text box exists in edit mode.
                selectionStart = 0;
            }

            // Only check these when we are in edit mode since the textbox is created and destroyed dynamically.
            if (IsInEditMode)
            {
                int textBoxLength = TextBox.Text.Length;

                // Make sure we are not beyond the length of the text, as it causes an exception.
                if (selectionStart > textBoxLength)
                {
                    selectionStart = textBoxLength;
                }
            }

            return selectionStart;
        }

        /// <summary>
        /// Override here since MS does not use the right combobox text field
        /// </summary>
        protected override int SelectionLengthInternal
        {
            get { return GetCorrectedSelectionLength(base.SelectionLengthInternal); }
            set { base.SelectionLengthInternal = GetCorrectedSelectionLength(value); }
        }

        /// <summary>
        /// Will take the value and validate as to whether it is or is not correct and corrects it if so.
        /// </summary>
        /// <param name="selectionLength"></param>
        /// <returns></returns>
        private int GetCorrectedSelectionLength(int selectionLength)
        {
            // Make sure we are not negative as it causes an exception.
            if (selectionLength < 0)
            {
                selectionLength = 0;
            }

            // Only check these when we are in edit mode since the textbox is created and destroyed dynamically.
            if (IsInEditMode)
            {
                // This is the room left after the corrected start. For example, with text length 5
                // and start 3, a requested length of 4 becomes 2.
                int remainingTextLength = TextBox.Text.Length - SelectionStartInternal;

                // Make sure we are not beyond the length of the text, as it causes an exception.
                if (selectionLength > remainingTextLength)
                {
                    selectionLength = remainingTextLength;
                }
            }

            return selectionLength;
        }

        /// <summary>
        /// Link to allow the InitializeRowPaged of the UltraCombo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected internal void OnInitializeRowPaged(object sender, SearchResultsControl.InitializeRowPagedEventArgs e)
        {
            _searchTextParent.OnInitializeRowPaged(sender, e);
        }

        #endregion Events

        /// <summary>
        /// Provides access to search text parent functionality
        /// </summary>
        /// <returns></returns>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SearchTextParent SearchTextParent
        {
            get
            {
                if (_searchTextParent == null)
                {
                    // Thrown on access before a parent is assigned. IsSearchTextParentValid checks
                    // without throwing.
                    throw new NullReferenceException("Search text parent has not been initialized.");
                }

                return _searchTextParent;
            }

            set
            {
                // The old parent's handlers are unhooked before switching, so a replaced parent
                // cannot keep calling into this editor.
                if (_searchTextParent != null)
                {
                    _searchTextParent.MatchFound -= _searchTextParent_MatchFound;
                    _searchTextParent.KeyChanged -= _searchTextParent_KeyChanged; 
                }

                _searchTextParent = value;

                if(_searchTextParent != null)
                {
                    _searchTextParent.MatchFound += _searchTextParent_MatchFound;
                    _searchTextParent.KeyChanged += _searchTextParent_KeyChanged;
                }
            }
        }

        /// <summary>
        /// Determine whether the search text parent object is valid or not
        /// </summary>
        /// <returns></returns>
        public bool IsSearchTextParentValid
        {
            get
            {
                return _searchTextParent != null;
            }
        }

        /// <summary>
        /// Provides access to the underlying UltraWinGrid used in the search filter
        /// </summary>
        /// <returns></returns>
        public UltraGrid UltraGrid
        {
            get { return DropDownSearchFilter.UltraGrid; }
        }

        /// <summary>
        /// Refreshes the search results data if the search filter was already initialized
        /// </summary>
        public void RefreshData()
        {
            DropDownSearchFilter.RefreshData();
        }

        /// <summary>
        /// Provides access to the current key
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Key
        {
            get
            {
                if (_searchTextParent != null)
                {
                    return _searchTextParent.Key; 
                }
                // Without a parent the key reads as DBNull, and the setter does nothing.
                return DBNull.Value;
            }
            set
            {
                if (_searchTextParent != null && _searchTextParent.Key != value)
                {
                    _searchTextParent.Key = value;
                    // KeyChanged is raised only when the setter changes the value, not when it is
                    // set to the same object.
                    OnKeyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Allow access to key events for this editor to emulate embedded UltraGrid
        /// </summary>
        /// <param name="data"></param>
        internal void RaiseMyKeyEvents(Keys data)
        {
            RaiseKeyDownEvent(new KeyEventArgs(data));
        }

        #region Overridden

        protected override void OnBeforeEnterEditMode(ref bool cancel)
        {
            base.OnBeforeEnterEditMode(ref cancel);

            if (!cancel)
            {
                // Clearing the text and setting it back makes the setter see a change rather than
                // the same value. This happens only when a parent key member is configured and
                // text exists.
                if (!string.IsNullOrEmpty(SearchTextParent.ParentKeyMember))
                {
                    string currentText = SearchTextParent.Text;

                    if (!string.IsNullOrEmpty(currentText))
                    {
                        SearchTextParent.Text = string.Empty;

                        SearchTextParent.Text = currentText;
                        // The text shown on entry is recorded as the previous field value.
                        SearchTextParent.PreviousFieldValueText = currentText;
                    }
                }
            }
        }

        protected override void OnAfterEnterEditMode()
        {
            base.OnAfterEnterEditMode();

            //CSIntl - We need this in addition to the EditorWithText SelectingText setting
            if (SearchTextParent.SearchUltraTextEditor.BehaveMoreLikeACombo)
            {
                SelectAll();
            }

            // Make sure the last value sent to our autocomplete is set to null because we did
            // not send it.
            _lastTextValueSentToAutoComplete = null;

            // An empty cell in a grid is filled from the row's foreign key. New add rows and
            // editors without a parent key member pass null.
            if (TextBox != null && string.IsNullOrEmpty(TextBox.Text) && SearchTextParent.SearchUltraTextEditor.Parent is UltraGrid)
            {
                UltraGridCell activeCell = SearchTextParent.GetActiveCell();
                object foreignKey = null;
                if (activeCell != null && !activeCell.Row.IsAddRow && !string.IsNullOrEmpty(SearchTextParent.ParentKeyMember))
                {
                    foreignKey = activeCell.Row.Cells[SearchTextParent.ParentKeyMember].Value;
                }
                // if the foreign key (e.g. CompanyIdentifier) is blank and no value is in the text box?   Then 
                // attempt to select a first value from the search results that represents the search filter.
                SearchTextParent.UpdateCurrentByKey(foreignKey, true);
            }

            // The parent's state is reset after entry so this editing session starts fresh.
            _searchTextParent.Reset();
        }

        protected override void OnAfterExitEditMode()
        {
            // Note: this form was found hiding and causing the datagrid not to enter edit mode
            // after the drop down shows a second time. (S Case: 55976)
            if (SearchTextParent.SearchUltraTextEditor.BehaveMoreLikeACombo || !_inShowDropDown.Value)
            {
                if (IsSearchFilterDropped)
                {
                    ShowDropDown(false);
                }
            } 

            // Inside ShowDropDown the neighbour cache is cleared only after the button action
            // finishes, so clearing is deferred through the flag.
            if (!_inShowDropDown.Value)
            {
                SearchTextParent.ClearNeighboringCache();
            }
            else
            {
                _needToClearCache = true;
            }

            SearchTextParent.SearchUltraTextEditor.HideToolTip(true);

            base.OnAfterExitEditMode();
        }

        /// <summary>
        /// Allow a cancel to occur if the validation goes awry.  Also ensure the logic occurs before the exit logic
        /// as we need the reference to things to return the correct value.
        /// </summary>
        /// <param name="cancel"></param>
        /// <param name="forceExit"></param>
        /// <param name="applyChanges"></param>
        protected override void OnBeforeExitEditMode(ref bool cancel, bool forceExit, bool applyChanges)
        {
            // Validation must run before base exit logic, because base tears down the state
            // Validating and IsValid read.
            bool rowIsAvailableToSet = false;
            UltraGrid ultraGrid = null;
            bool controlIsCurrentlyValid = true;

            if (_searchTextParent != null && _searchTextParent.SearchUltraTextEditor != null)
            {
                ultraGrid = _searchTextParent.SearchUltraTextEditor.Parent as UltraGrid;

                if (ultraGrid == null && TextBox != null)
                {
                    ultraGrid = TextBox.Parent as UltraGrid;
                }

                rowIsAvailableToSet = ultraGrid != null && ultraGrid.ActiveRow != null && !ultraGrid.ActiveRow.IsUnmodifiedTemplateAddRow;

                if (rowIsAvailableToSet)
                {
                    try
                    {
                        // Run the search text parent validate code.
                        // Performance wanted to remove the check of "if (!cancel)"
                        // but its important so we still have to have it here or it goes crazy on borders.
                        cancel = cancel || _searchTextParent.Validating();

                        if (!cancel)
                        {
                            bool? validValue = _searchTextParent.SearchUltraTextEditor.IsValid();

                            // Note: lets only validate if it is currently valid to validate.  If not,
                            // validation no longer continues to take place but functionality of exiting editing
                            // that occurs in this check occurs.
                            if (validValue != null)
                            {
                                // null from IsValid means validation does not apply right now. The
                                // exit still proceeds, but the row is not updated.
                                cancel = !validValue.Value;
                            }
                            else
                            {
                                controlIsCurrentlyValid = false;
                            }
                        }
                    }
                    catch (Exception )
                    {
                        // Any failure while validating keeps the editor in edit mode rather than
                        // leaving it half applied.
                        cancel = true;
                    }
                }
            }

            if (!cancel)
            {
                base.OnBeforeExitEditMode(ref cancel, forceExit, applyChanges);
            }

            // Note: when our cancel occurs it doesn't work and the event still fires with
            // setting cancel = true, so here only if it continues can we update our data.
            if (cancel == false && rowIsAvailableToSet && controlIsCurrentlyValid)
            {
                try
                {
                    // A failing write also cancels the exit, so the user stays on the cell.
                    _searchTextParent.UpdateParent(ultraGrid);
                }
                catch (Exception)
                {
                    cancel = true;
                }

                _searchTextParent.Reset();
            }
        }
 
        /// <summary>
        /// Clone, when used in Infragistics UltraGrids, will say this object is immutable and does not need cloned thus
        /// why we do not clone a new editor CompanyListEditor as default.
        /// </summary>
        /// <param name="defaultOwner"></param>
        /// <returns></returns>
        public override EmbeddableEditorBase Clone(EmbeddableEditorOwnerBase defaultOwner)
        {
            // The clone shares this editor's SearchTextParent rather than copying it.
            SearchEditorWithText searchEditorWithText = new SearchEditorWithText(SearchTextParent, defaultOwner);

            // Initialize for us so our buttons work.
            searchEditorWithText.InitializeForDropDownSupport();

            // S36161 (If the EditorWithText isn't cloned, the clone won't have the DropDownSearchFilter button)
            searchEditorWithText.InitializeFrom(this);

            if (!ZenlelixEnvironment.InVisualStudio)
            {
                // Since we cloned the object, the event has been unhooked since it is
                // done within the InitializeFrom, we'll need to hook it back up here.
                // It is critical that loading not take place before we do this.

                SearchDropDownEditorButton searchDropDownEditorButton;

                try
                {
                    searchDropDownEditorButton = searchEditorWithText.ButtonsRight["DropDownSearchFilter"] as SearchDropDownEditorButton;
                }
                catch (ArgumentException)
                {
                    // This condition occurs when CustomerListButton has been updated to something else like FilterSearchButton.  
                    // We do this as we have upgraded from DropDownEditorButton to the SearchDropDownEditorButton
                    searchEditorWithText.UpdateDropDownButton();

                    searchDropDownEditorButton = searchEditorWithText.ButtonsRight["DropDownSearchFilter"] as SearchDropDownEditorButton;
                }

                // Ensure we have the search button before working with it.
                if (searchDropDownEditorButton != null)
                {
                    // InitializeFrom leaves the button without this callback, so it is set again
                    // on the clone. This has to happen before any loading.
                    searchDropDownEditorButton.PrepareForDropDownEvent = searchEditorWithText.PrepareForDropDownEvent;
                }
            }

            return searchEditorWithText;
        }

        private void Initialize(SearchTextParent searchTextParent)
        {
            SearchTextParent = searchTextParent;

            TextBox.TextChanged += TextBox_TextChanged;
            TextBox.KeyDown += TextBox_KeyDown;

            // rather than handle created we are having it be when we are parented into our screen.
            searchTextParent.SearchUltraTextEditor.ParentChanged += SearchUltraTextEditor_ParentChanged;
        }

        internal void HandleF3(KeyEventArgs e)
        {
            if (!IsSearchFilterDropped)
            {
                ShowDropDown(true);
            }
            if (DropDownSearchFilter != null)
            {
                DropDownSearchFilter.SetFocusToSearchTextBox();
            }

            e.Handled = true;
        }

        internal bool HandleCommonKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3)
            {
                HandleF3(e);
                return true;
            }

            // Page Up and Page Down step through results only while the drop-down is open. Up and
            // Down step whether it is open or not.
            if (e.KeyCode == Keys.Prior && IsSearchFilterDropped)
            {
                SearchTextParent.SelectNeighboringKeyValue(true, true);
                e.Handled = true;
                return true;
            }

            if (e.KeyCode == Keys.Next && IsSearchFilterDropped)
            {
                SearchTextParent.SelectNeighboringKeyValue(false, true);
                e.Handled = true;
                return true;
            }

            if (e.KeyCode == Keys.Up)
            {
                SearchTextParent.SelectNeighboringKeyValue(true, false);
                e.Handled = true;
                return true;
            }

            // Alt+Down is left alone so the key-up handler can open the drop-down.
            if (e.KeyCode == Keys.Down && !e.Alt)
            {
                SearchTextParent.SelectNeighboringKeyValue(false, false);
                e.Handled = true;
                return true;
            }
            return false;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // The shared key handling applies only in combo mode. The removed-text flag is updated
            // in every mode.
            if (SearchTextParent.SearchUltraTextEditor.BehaveMoreLikeACombo)
            {
                if(HandleCommonKeyDown(e))
                    return;

                if (IsSearchFilterDropped)
                {
                    if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.F4 || e.KeyCode == Keys.Tab)
                    {
                        ShowDropDown(false);
                        if (e.KeyCode == Keys.F4)
                        {
                            _lastAction = DropDownSearchFilter.Actions.F4;
                            DropDownSearchFilter.F4PressedFromSearchFilterView = true;
                        }
                        e.Handled = true;
                    }
                }
            }

            DetermineIfTextWasRemoved(e);
        }

        /// <summary>
        /// Determines if text has been removed via their keyboard.  The clipboard or other means, if not accounted for here, will
        /// fail to look properly.
        /// </summary>
        /// <param name="keyEventArgs"></param>
        private void DetermineIfTextWasRemoved(KeyEventArgs keyEventArgs)
        {
            // KeyDown runs before the TextChanged it causes, so this flag describes the edit
            // AutoComplete is about to receive. Every other key resets it to false.
            _textRemoved = (keyEventArgs.KeyCode == Keys.Delete) ||  (keyEventArgs.KeyCode == Keys.Back) || ((keyEventArgs.KeyCode == Keys.X) && (keyEventArgs.Control));
        }

        /// <summary>
        /// Determine whether the search filter is currently open and showing itself or not.
        /// </summary>
        public bool IsSearchFilterDropped
        {
            get
            {
                // Without the button there is no drop-down, so this reads false instead of
                // throwing.
                if (!ButtonsRight.Exists("DropDownSearchFilter"))
                {
                    return false;
                }

                // Note: if our Clone hasn't updated the drop down button then
                // we will not get the drop down button here and exceptions will occur with null references as a result.
                DropDownEditorButton button = ButtonsRight["DropDownSearchFilter"] as DropDownEditorButton;

                return button != null && button.IsDroppedDown && button.IsDroppedDown;
            }
        }

        #endregion Overriddden

        #region Methods

        private void OnKeyChanged(EventArgs e)
        {
            if (KeyChanged != null)
            {
                KeyChanged(this, e);
            }
        }

        /// <summary>
        /// If we are in the process of autocompleting, we need to keep the previous text editor text value, so
        /// we can determine what was sent to the auto-complete.  If no match occurs, we need this value to 
        /// determine whether we are to the end or not.  If the match for Autocomplete is sent above, the value will
        /// never match.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _searchTextParent_KeyChanged(object sender, EventArgs e)
        {
            // This mirrors TextBox_TextChanged. An empty key keeps the current text as the pending
            // search, and a real key clears it. KeyChanged is raised after this is set, so
            // listeners see the updated state.
            if (_searchTextParent.Key == DBNull.Value)
            {
                _lastTextValueSentToAutoComplete = TextBox.Text;
            }
            else
            {
                _lastTextValueSentToAutoComplete = null;
            }

            // Somethings the last value will have been incremented by our selection, however we don't want
            // either the last value in our autocomplete or the parent keyvalue to match, so we will raise
            // our event here in the search text parent and let this text value come from our matching.

            // If an autocomplete result has taken place, it will set the lastTextValueSentToAutoComplete() to
            // its value else it sets to the key.
            OnKeyChanged(e);
        }

        void _searchTextParent_MatchFound(object sender, AutoCompleteEventArgs e)
        {
            TextBox.Text = _searchTextParent.Text;

            // The match text replaces what was typed, so the last value becomes only the typed
            // prefix. TextChanged then skips the change this method causes.
            _lastTextValueSentToAutoComplete = TextBox.Text.Substring(0, e.SearchText.Length);

            // Selects the completed tail so the next keystroke overwrites it. For example, typed
            // "Ab" with match "Abbott" selects from 2 with a length of 4.
            TextBox.Select(e.SearchText.Length, TextBox.Text.Length - e.SearchText.Length);
        }

        /// <summary>
        /// We don't want the base to mess with changing the reality so we are going to handle it here.
        /// To make this work this, all key value changing must take place within the SearchTextParent
        /// as it is the only know place this occurs.  AutoCompleter will NOT change any search results
        /// to avoid complication with this.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TextBox_TextChanged(object sender, EventArgs e)
        {
            // The autocomplete match handler stores the typed prefix here, so the text change it
            // causes ends here instead of starting another search. Text that equals the last value
            // sent is never searched again.
            if (TextBox.Text == _lastTextValueSentToAutoComplete)
            {
                return;
            }

            // Ensure that the recursive loop we are getting when text is changed will not continue.
            TextBox.TextChanged -= TextBox_TextChanged;

            // With no key chosen, the raw text is remembered so the drop-down can open with it as
            // the search text. Once a key exists, null ensures no later text can match it.
            if (_searchTextParent.Key == DBNull.Value)
            {
                _lastTextValueSentToAutoComplete = TextBox.Text;
            }
            else
            {
                _lastTextValueSentToAutoComplete = null;
            }

            _searchTextParent.AutoComplete(TextBox.Text, _searchTextParent.SearchUltraTextEditor.BehaveMoreLikeACombo, _textRemoved); 
            TextBox.TextChanged += TextBox_TextChanged;
        }

        void SearchUltraTextEditor_ParentChanged(object sender, EventArgs e)
        {
            if (SearchTextParent.SearchUltraTextEditor.Parent != null)
            {
                InitializeForDropDownSupport();
            }
        }

        #endregion Methods

        protected override void OnDispose()
        {
            base.OnDispose();

            // Guarded so a repeated dispose does not unhook or dispose twice.
            if(!_disposed)
            {
                DisposeOfDropDownSearchFilter();

                if (_searchTextParent != null)
                {
                    _searchTextParent.MatchFound -= _searchTextParent_MatchFound;
                    _searchTextParent.KeyChanged -= _searchTextParent_KeyChanged;
                }

                if (TextBox != null)
                {
                    TextBox.TextChanged -= TextBox_TextChanged;
                }

                _disposed = true;
            }
        }

        internal void DisposeOfDropDownSearchFilter()
        {
            if (ButtonsRight.Exists("DropDownSearchFilter"))
            {
                SearchDropDownEditorButton searchDropDownEditorButton = ButtonsRight["DropDownSearchFilter"] as SearchDropDownEditorButton;

                if (searchDropDownEditorButton != null)
                {
                    // The control is detached from the button before the filter is disposed, so
                    // the button never holds a disposed control.
                    searchDropDownEditorButton.Control = null;
                }
            }

            if (_dropDownSearchFilter != null)
            {
                _dropDownSearchFilter.SearchFilterChanged -= DropDownSearchFilter_SearchFilterChanged;
                _dropDownSearchFilter.GridSettingsChanged -= dropDownSearchFilter_GridSettingsChanged;
                _dropDownSearchFilter.ShortcutFilterControlChanged -= _dropDownSearchFilter_ShortcutFilterControlChanged;

                _dropDownSearchFilter.Dispose();
            }

            // Set to null so the next access to DropDownSearchFilter creates a new instance.
            _dropDownSearchFilter = null;
        }

        /// <summary>
        /// This process won't occur within visual studio and will cause the error "Cannot log in to operational index" when we attempt to open the UltraGrid in visual studio.
        /// This occurs because the log file Log, LayoutManager will not initialize correctly due to us not having our Services available.
        /// We need the InitializeLayout inside of the UltraGrid to recognize we need to perform additional logging.
        /// This logging is required by Control users and as such this location seem most appropriate.
        /// </summary>
        internal void InitializeForDropDownSupport()
        {
            // Inside Visual Studio no button or handlers are added, so the drop-down never exists
            // there.
            if (ZenlelixEnvironment.InVisualStudio)
            {
                return;
            }

            // Runs once per editor. Without the flag, every parent change would hook the key and
            // button handlers again.
            if (!_initializeForDropDownSupport)
            {
                _initializeForDropDownSupport = true;

                KeyUp += SearchUltraTextEditor_KeyUp;

                AfterEditorButtonCloseUp += SearchEditorWithText_AfterEditorButtonCloseUp;

                BeforeEditorButtonDropDown += SearchEditorWithText_BeforeEditorButtonDropDown;

                UpdateDropDownButton();
            }
        }

        /// <summary>
        /// The prepare for drop down event allows us to determine which search filter we are going to use.  
        /// WE fire this event to the search results button to assure this gets filled out properly prior
        /// to the drop down displaying its values. 
        /// </summary>
        /// <param name="button"></param>
        private void PrepareForDropDownEvent(SearchDropDownEditorButton button)
        {
            if (DropDownSearchFilter != null)
            {
                DropDownSearchFilter.AdoptiveParent = _searchTextParent.SearchUltraTextEditor;
            }
        }

        /// <summary>
        /// Handles the key up event for this editor. We want to look for when they press the down arrow key
        /// so we can drop the search filter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchUltraTextEditor_KeyUp(object sender, KeyEventArgs e)
        {
            // Alt+Down or F4 opens the drop-down. If F4 just closed it from the filter view, the
            // key-up from that same press is swallowed so it does not reopen at once.
            if (e.KeyData == (Keys.Alt | Keys.Down) || e.KeyData == Keys.F4)
            {
                e.Handled = true;
                if (_lastAction == DropDownSearchFilter.Actions.F4)
                {
                    if (_dropDownSearchFilter == null || _dropDownSearchFilter.F4PressedFromSearchFilterView)
                    {
                        _lastAction = DropDownSearchFilter.Actions.None;
                        return;
                    }
                }
                
                ShowDropDown(true);
            }
        }

        /// <summary>
        /// Show the drop down
        /// </summary>
        public void ShowDropDown(bool show)
        {
            DropDownEditorButton button = ButtonsRight["DropDownSearchFilter"] as DropDownEditorButton;

            if (button == null)
            {
                return;
            }

            // The flag is true only for the duration of this block. Exit-edit-mode handlers use it
            // to tell whether they run inside this call.
            using (_inShowDropDown.BoundTo(true))
            {
                _needToClearCache = false;

                // Outside edit mode, the only request acted on is closing a drop-down that is
                // open. Every other request returns without doing anything.
                if (!IsInEditMode && (!show && button.IsDroppedDown) == false)
                {
                    return;
                }

                if (show)
                {
                    button.DropDown();
                }
                else
                {
                    button.CloseUp();
                }

                // Set by OnAfterExitEditMode when editing ended during DropDown or CloseUp. The
                // cache clear it skipped is done here instead.
                if (_needToClearCache)
                {
                    SearchTextParent.ClearNeighboringCache();
                    _needToClearCache = false;
                }
            }
        }

        /// <summary>
        /// Update the search filter changes back to the search txt parent
        /// </summary>
        void DropDownSearchFilter_SearchFilterChanged(object sender, ApplyFilterEventArgs e)
        {
            if (_searchTextParent != null)
            {
                _searchTextParent.UserFilter = DropDownSearchFilter.GetCurrentFilterRow();
            }
        }

        void dropDownSearchFilter_GridSettingsChanged(object sender, EventArgs e)
        {
            _searchTextParent.AutoCompleter.CommonGridSettings = _dropDownSearchFilter.GridSettings as CommonGridSettings;
        }

        internal MultipleSelectionTypes.LoadData FilterMultipleSelection { get; set; }

        internal DropDownSearchFilter DropDownSearchFilter
        {
            get
            {
                // Created lazily and only once InitializerInformation exists, so callers can get
                // null before then. HandleF3 and PrepareForDropDownEvent check for this.
                if (_dropDownSearchFilter == null && _searchTextParent.SearchUltraTextEditor.InitializerInformation != null)
                {
                    _dropDownSearchFilter = new DropDownSearchFilter(_searchTextParent.GridSettingsKey, _searchTextParent.SearchUltraTextEditor);
                    _dropDownSearchFilter.SearchFilterChanged += DropDownSearchFilter_SearchFilterChanged;

                    // Outside combo mode, grid settings changed in the drop-down are passed on to
                    // the autocompleter.
                    if (!(_searchTextParent.SearchUltraTextEditor.BehaveMoreLikeACombo))
                    {
                        _dropDownSearchFilter.GridSettingsChanged += dropDownSearchFilter_GridSettingsChanged;
                    }

                    _dropDownSearchFilter.ShortcutFilterControlChanged += _dropDownSearchFilter_ShortcutFilterControlChanged;

                    _dropDownSearchFilter.ApplyShortcutFilter();

                    // The button is given the newly created control. Before this it holds null.
                    UpdateDropDownButton();
                }

                return _dropDownSearchFilter;
            }
        }

        /// <summary>
        /// Update which filter button we acutally have and which control we have placed onto it.
        /// This is called mainly when we are cloned, else it should only be called on construction of the control.
        /// </summary>
        private void UpdateDropDownButton()
        {

            // Same design-time guard as InitializeForDropDownSupport.
            if (ZenlelixEnvironment.InVisualStudio)
            {
                return;
            }


            // The button is created only if missing. An existing one is just re-pointed at the
            // current filter control and size key.
            if (!ButtonsRight.Exists("DropDownSearchFilter"))
            {
                SearchDropDownEditorButton searchDropDownEditorButton =
                new SearchDropDownEditorButton("DropDownSearchFilter")
                {
                    DropDownResizeHandleStyle = DropDownResizeHandleStyle.DiagonalResize
                };

                searchDropDownEditorButton.RightAlignDropDown = DefaultableBoolean.False;
                searchDropDownEditorButton.PrepareForDropDownEvent = PrepareForDropDownEvent;
                searchDropDownEditorButton.Control = _dropDownSearchFilter;
                // Outside combo mode the drop-down takes focus. In combo mode focus stays in the
                // text box so typing continues.
                searchDropDownEditorButton.AutoFocus =
                    (!(_searchTextParent.SearchUltraTextEditor.BehaveMoreLikeACombo));
                searchDropDownEditorButton.SizeChangeKey = _searchTextParent.GridSettingsKey;

                ButtonsRight.Add(searchDropDownEditorButton);
            }
            else
            {
                SearchDropDownEditorButton searchDropDownEditorButton = ButtonsRight["DropDownSearchFilter"] as SearchDropDownEditorButton;

                if (searchDropDownEditorButton != null)
                {
                    searchDropDownEditorButton.Control = _dropDownSearchFilter;
                    searchDropDownEditorButton.SizeChangeKey = _searchTextParent.GridSettingsKey;
                }
            }
        }

        /// <summary>
        /// Occurs when the equation changes on our search editor.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _dropDownSearchFilter_ShortcutFilterControlChanged(object sender, ExpressionEventArgs e)
        {
            SearchTextParent.ShortcutFilter = e.Expression;
        }

        private void SearchEditorWithText_AfterEditorButtonCloseUp(object sender, EditorButtonEventArgs e)
        {
            // These handlers are hooked on every open, so they must be unhooked on every close or
            // they would stack up.
            _dropDownSearchFilter.InitializeLayout -= _dropDownSearchFilter_InitializeLayout;
            _dropDownSearchFilter.InitializeRowPaged -= _dropDownSearchFilter_InitializeRowPaged;

            _dropDownSearchFilter.IsCurrentlyDroppedDown = false;
            _searchTextParent.SearchUltraTextEditor.DroppedDownSearchEditorWithText = null;

            _dropDownSearchFilter.FilterMultipleSelection = null;

            // Clean up everything that was just performance optimized to not look at preview action
            _dropDownSearchFilter.CleanUpAfterClosing();

            // NOTE:  DO NOT PUT ANY MORE CODE IN THE IF BLOCK AFTER THIS Directly as it could mess up how it is run, from a system standpoint.
            if (_lastAction == DropDownSearchFilter.Actions.Enter ||
                _lastAction == DropDownSearchFilter.Actions.Tab ||
                _lastAction == DropDownSearchFilter.Actions.ShiftTab ||
                _lastAction == DropDownSearchFilter.Actions.FilterManagement ||
                _lastAction == DropDownSearchFilter.Actions.SelectionClick)
            {
                // Posted to the message queue so the follow-up Tab, selection event or dialog runs
                // after the close-up has fully finished.
                TextBox.BeginInvoke(new InvokeDelegate(PerformPostCleanUpTasks));
            }
        }

        private void SearchEditorWithText_BeforeEditorButtonDropDown(object sender, BeforeEditorButtonDropDownEventArgs e)
        {
            if (_searchTextParent.SearchUltraTextEditor.ReadOnly)
            {
                e.Cancel = true;
                return;
            }

            DropDownSearchFilter.InitializeLayout += _dropDownSearchFilter_InitializeLayout;
            DropDownSearchFilter.InitializeRowPaged += _dropDownSearchFilter_InitializeRowPaged;

            // Make sure this is clean as we are showing each time.
            _lastAction = DropDownSearchFilter.Actions.None;
            DropDownSearchFilter.IsCurrentlyDroppedDown = true;
            // The key before opening is recorded for comparison once the drop-down closes.
            _keyBeforeDropDown = Key;

            PrepareForDropDownUsage();

            DropDownSearchFilter.TurnOffCodeToRunImmediately();
            _searchTextParent.SearchUltraTextEditor.DroppedDownSearchEditorWithText = this;
        }

        /// <summary>
        /// Prepare the drop down for which control, who is being sent to it is going to be.  We are going to use its filter and context menu as well as set it to be the drop down owner.
        /// </summary>
        internal void PrepareForDropDownUsage()
        {
            _dropDownSearchFilter.FilterMultipleSelection = FilterMultipleSelection;
            // NOTE AutoCompleteMode and the fact we have changed text here will drive an update to the results since
            // the text value does not match for auto complete.  This will also clear our KeyValue.
            _dropDownSearchFilter.PrepareDropDownForThisEditor(
                _searchTextParent.CustomExpression,
                _searchTextParent.BuildCombinedFilter(),
                _searchTextParent.Key,
                SearchTextParent.SearchUltraTextEditor.BehaveMoreLikeACombo ? string.Empty : _lastTextValueSentToAutoComplete ?? string.Empty,
                HandleSearchResultsViewActions,
                _searchTextParent.SearchUltraTextEditor.ContextMenu
                );
        }

        /// <summary>
        /// So we can get the initialize layout to the Customer list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _dropDownSearchFilter_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            OnInitializeLayout(sender, e);
        }

        /// <summary>
        /// So we can get this to fire as well.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _dropDownSearchFilter_InitializeRowPaged(object sender, SearchResultsControl.InitializeRowPagedEventArgs e)
        {
            OnInitializeRowPaged(sender, e);
        }

        /// <summary>
        /// Synchronize the key value back to our search text editor.  We will very rarely change the filter, as each search text editor could be
        /// filtering on a specific value in someone way or another.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="row">Note: Used to determine whether the active row is the add row or not.</param>
        private void UpdateKeyValue(object key, UltraGridRow row)
        {
            SearchTextParent.UpdateCurrentByKey(key, false);
            // The text box is given the parent's display text directly, and the control and parent
            // are then brought in line.
            TextBox.Text = _searchTextParent.Text;

            _searchTextParent.SearchUltraTextEditor.UpdateControl();

            _searchTextParent.Reset();

            _searchTextParent.SearchUltraTextEditor.FireRowSelectedWithGridRow(row);
        }

        /// <summary>
        /// A delegate of actions that when fired off, passes in necessary information
        /// </summary>
        /// <param name="action"></param>
        /// <param name="key"></param>
        /// <param name="row"></param>
        private void HandleSearchResultsViewActions(DropDownSearchFilter.Actions action, object key, UltraGridRow row)
        {
            _lastAction = action;

            switch (action)
            {
                case DropDownSearchFilter.Actions.SelectionChange:
                    UpdateKeyValue(key, row);
                    break;

                case DropDownSearchFilter.Actions.Delete:
                    // Delete clears the key through the same path a selection uses.
                    UpdateKeyValue(null, row);
                    break;

                case DropDownSearchFilter.Actions.SelectionClick:
                case DropDownSearchFilter.Actions.Enter:
                case DropDownSearchFilter.Actions.Tab:
                case DropDownSearchFilter.Actions.ShiftTab:
                    // A click, Enter or Tab commits the key only when it is a real key different
                    // from the current one. An empty result closes without clearing the current
                    // key.
                    if(key != null && key != DBNull.Value && !key.Equals(Key))
                        UpdateKeyValue(key, row);
                    ShowDropDown(false);

                    break;

                case DropDownSearchFilter.Actions.FilterManagement:
                    // Kept until PerformPostCleanUpTasks runs after the close-up, which then hands
                    // it to ShowFilterManagementDialog.
                    _onTheFlyObject = key;
                    ShowDropDown(false);
                    break;

                
                default:
                    ShowDropDown(false);
                    break;
            }
        }

        private delegate void InvokeDelegate();

        /// <summary>
        /// Will determine whether it was Clicked or Entered and the correct action based on this choice.
        /// </summary>
        private void PerformPostCleanUpTasks()
        {
            // SelectionChanged fires only when the key differs from the one held before the
            // drop-down opened, so a drop-down that leaves the key unchanged raises nothing.
            if (!object.Equals(_keyBeforeDropDown, Key) && _searchTextParent != null &&
                _searchTextParent.SearchUltraTextEditor != null)
            {
                _searchTextParent.SearchUltraTextEditor.FireSelectionChanged();
            }

            if (_lastAction == DropDownSearchFilter.Actions.Enter)
            {
                // if the user controls does NOT take care of the Enter as Tab, then do it here for the user
                if (CommonServiceManager.UserPreferenceService.EnterAsTab)
                {
                    // Enter is turned into a Tab only when the user preference asks for it.
                    PerformKeyPressOperation(Keys.Tab);
                }


            }
            else if (_lastAction == DropDownSearchFilter.Actions.FilterManagement)
            {
                ShowFilterManagementDialog();
            }
            else if (_lastAction == DropDownSearchFilter.Actions.Tab)
            {
                PerformKeyPressOperation(Keys.Tab);
            }
            else if (_lastAction == DropDownSearchFilter.Actions.ShiftTab)
            {
                PerformKeyPressOperation(Keys.Tab | Keys.Shift);
            }
            else if (_lastAction == DropDownSearchFilter.Actions.SelectionClick)
            {
                PerformGridTabEvent();
            }
        }

        private void PerformGridTabEvent()
        {
            UltraGrid ultraGrid = null;
            // Null check for SearchUltraTextEditor (separation of modules)
            if (_searchTextParent != null && _searchTextParent.SearchUltraTextEditor != null)
            {
                ultraGrid = _searchTextParent.SearchUltraTextEditor.Parent as UltraGrid;
            }

            // A click selection moves to the next cell only when the editor sits inside a grid.
            if (ultraGrid != null)
            {
                PerformKeyPressOperation(Keys.Tab);
            }
        }

        private void PerformKeyPressOperation(Keys data)
        {
            RaiseMyKeyEvents(data);
        }

        /// <summary>
        /// Show the filter management Dialog and hook its close event up for how to refresh
        /// the search results.
        /// </summary>
        private void ShowFilterManagementDialog()
        {
            // Discover what action we are performing and run it.  After the post section, we will get back to this
            // and be the tail end of what occurs.
            FilterOnTheFlyHelper filterOnTheFlyHelper = _onTheFlyObject as FilterOnTheFlyHelper;

            // Cleared before use so a later filter-management action cannot reuse a stale helper.
            _onTheFlyObject = null;

            if (filterOnTheFlyHelper != null)
            {
                filterOnTheFlyHelper.PerformAction(_searchTextParent.SearchUltraTextEditor);
            }
            else
            {
                using (FilterSetupForm filterSetupForm = new FilterSetupForm(CommonServiceManager.ActiveFilterManager.ConvertFilterListNameToID(_searchTextParent.TableName)))
                {
                    DropDownSearchFilter.PrepareToShowFilterSetup(filterSetupForm);
                    filterSetupForm.ShowDialog(_searchTextParent.SearchUltraTextEditor.FindForm());
                }
            }

            // Recreate the utility we were using and redisplay since we cleared our last one out.
            DisposeOfDropDownSearchFilter();
            ShowDropDown(true);
            DropDownSearchFilter.FinishOnTheFlyWork(filterOnTheFlyHelper);
        }

        /// <summary>
        /// Requesting a translation to be made to the given langauage
        /// </summary>
        public void PerformTranslation()
        {
            if (_dropDownSearchFilter != null)
            {
                _dropDownSearchFilter.PerformTranslation();
            }
        }
    }
}
