/*
 * Links a search text editor to a lookup table and keeps the chosen key, display text, id,
 * description and image index in step with typed text, query results and a parent row. Typed text
 * enters through AutoComplete, which either matches at once against an in-memory drop-down list
 * built from the editor's own DataSource or hands the text to the auto-completer, whose MatchFound
 * event comes back through FinishMatchFoundWork. Setting Key outside auto-completion either
 * reloads the row by key or copies text from the parent, and UpdateParent later writes key, id and
 * description into the parent grid's active row or the editor's first data binding. The flags
 * _inAutoComplete, _inUpdateKey and _inUpdateParent stop the Key and Text setters from feeding
 * each change back into another lookup. Filter properties are turned into auto-completer filters
 * and into single-row queries sent to the data service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.DataService;
using TelveTro.Common.Settings.Client;
using TelveTro.Common.TypedDataSets;
using Infragistics.Win.UltraWinGrid;
using Expression = TelveTro.Common.DataService.Expression;

namespace TelveTro.Common.Controls.Grid
{

    public class SearchTextParent
    {
        private TelveTro.Common.Controls.AutoComplete.IAutoCompleter _autoCompleter;
        private readonly SearchUltraTextEditor _searchUltraTextEditor;
        /// <summary>
        /// Set while a match result or match data is being applied. While it is set, OnKeyChanged
        /// and OnTextChanged skip their parent lookups, and AutoComplete ignores nested calls.
        /// </summary>
        private bool _inAutoComplete;
        /// <summary>
        /// Set for the whole of UpdateParent. While it is set, the Key setter ignores new values,
        /// AutoComplete returns at once, and text changes do not pull values from the parent.
        /// </summary>
        private bool _inUpdateParent;
        /// <summary>
        /// Set while the Key setter raises its change. UpdateMatchData then leaves Key alone,
        /// AutoComplete returns at once, and UpdateCurrentByKey shows no not-available prompt.
        /// </summary>
        private bool _inUpdateKey;
        /// <summary>
        /// Marks a matched or cleared result that UpdateParent has not yet written back.
        /// UpdateParent clears it in its finally block even when it writes nothing, and
        /// OnKeyChanged copies parent values only while it is false.
        /// </summary>
        private bool _updateParentPending;
        /// <summary>
        /// True when the last best match passed the search but not the system filter. Validating
        /// then skips the add prompt. AutoComplete clears it for each new text.
        /// </summary>
        private bool _notAvailable;
        private string _tableName;
        private string _parentKeyMember;
        private string _childKeyMember;
        private string _parentIdMember;
        private string _childIdMember;
        private string _parentDescriptionMember;
        private string _childDescriptionMember;
        private string _childImageIndexMember;
        /// <summary>
        /// Chooses which member is shown as text on both sides: the description members when true,
        /// the id members when false.
        /// </summary>
        private bool _useDescriptionForDisplayMember;
        /// <summary>
        /// When true, text with no matching key survives Validating and UpdateParent instead of
        /// being rejected or replaced.
        /// </summary>
        private bool _allowUnmatchedText;
        private TelveTro.Common.DataService.Expression _systemFilter;
        private TelveTro.Common.DataService.Expression _requiredFilter;
        private TelveTro.Common.DataService.Expression _shortcutFilter;
        /// <summary>
        /// Selected key of the child table. DBNull.Value or null means nothing is selected.
        /// </summary>
        private object _key;
        private int? _imageIndex;
        private List<GridColumnDescriptor> _gridColumnDescriptors;
        private CommonDropDownList _dropDownList;
        private TelveTro.Common.DataService.Expression _customExpression;
        private TelveTro.Common.DataService.ICommonDataService _dataService;
        /// <summary>
        /// Guards MakeSureUserFilterHasBeenRestored, so that the saved user filter is loaded into
        /// the auto-completer at most once per instance.
        /// </summary>
        private bool _userFilterHasBeenRestored;
        /// <summary>
        /// Null until SelectNeighboringKeyValue decides whether the text shows the id (true) or the
        /// description (false). UpdateTextValue follows that choice from then on, and
        /// ClearNeighboringCache resets it.
        /// </summary>
        private bool? _usingId = null;
        public event InitializeLayoutEventHandler InitializeLayout;
        public event SearchResultsControl.InitializeRowPagedEventHandler InitializeRowPaged;
        public event EventHandler<GetCustomDBValueEventArgs> GetCustomDBValue;
        private string _text;
        private string _id ;
        private string _description;
        /// <summary>
        /// Lower-cased text of the last AutoComplete call. The in-memory match is told whether this
        /// old text starts with the new one, as happens after deleting characters.
        /// </summary>
        private string _previousACText;
        /// <summary>
        /// Snapshot of text, caret and key taken before each AutoComplete. It is used to put the
        /// editor back when a combo-like editor rejects the typed text.
        /// </summary>
        private RestorePreviousValuesArgs _previousValues;
        /// <summary>
        /// Starts every text field as an empty string, so the Equals, StartsWith and Length calls
        /// in the matching code always have a string to work on.
        /// </summary>
        public SearchTextParent(SearchUltraTextEditor searchUltraTextEditor)
        {
            _text = string.Empty;
            _id = string.Empty;
            _description = string.Empty;
            _previousACText = string.Empty;
            _previousValues = new RestorePreviousValuesArgs();
            _searchUltraTextEditor = searchUltraTextEditor;
        }

        public SearchTextParent(SearchUltraTextEditor searchUltraTextEditor, TelveTro.Common.Controls.AutoComplete.IAutoCompleter autoCompleter)
          : this(searchUltraTextEditor)
        {
            // Goes through the property setter so the MatchFound handler is hooked and the editor
            // settings are passed on.
            this.AutoCompleter = autoCompleter;
        }

        public TelveTro.Common.Controls.AutoComplete.IAutoCompleter AutoCompleter
        {
            get
            {
                return this._autoCompleter;
            }
            set
            {
                // Unhooks the old auto-completer first, so a replaced instance no longer drives
                // this object.
                if (this._autoCompleter != null)
                    this._autoCompleter.MatchFound -= new EventHandler<AutoCompleteEventArgs>(this._autoCompleter_MatchFound);
                this._autoCompleter = value;
                if (this._autoCompleter == null)
                    return;
                this._autoCompleter.MatchFound += new EventHandler<AutoCompleteEventArgs>(this._autoCompleter_MatchFound);
                // The auto-completer shares the editor's initializer information for its drop-down
                // search filter.
                this._autoCompleter.DropDownSearchFilterInfo = this._searchUltraTextEditor.InitializerInformation;
                // Grid settings are attached only when ZenlelixEnvironment.InVisualStudio is false
                // and the editor is not set to behave like a combo.
                if (ZenlelixEnvironment.InVisualStudio || this._searchUltraTextEditor.BehaveMoreLikeACombo)
                    return;
                // The settings key is the editor's full type name, so every editor of the same
                // class shares one settings entry.
                this._autoCompleter.CommonGridSettings = new CommonGridSettings(this.GridSettingsKey);
            }
        }

        private void _autoCompleter_MatchFound(object sender, AutoCompleteEventArgs e)
        {
            this.FinishMatchFoundWork(sender, e);
        }

        /// <summary>
        /// Applies one auto-complete result. The MatchFound event calls it with no row; the
        /// in-memory path passes the matched drop-down row, or null when nothing matched. When
        /// called off the editor's thread, it re-invokes itself there with the same arguments,
        /// because it touches controls.
        /// </summary>
        private void FinishMatchFoundWork(object sender, AutoCompleteEventArgs e, UltraGridRow row = null)
        {
            if (_searchUltraTextEditor.InvokeRequired)
                _searchUltraTextEditor.Invoke((Action<object, AutoCompleteEventArgs, UltraGridRow>)FinishMatchFoundWork, sender, e, row);
            else
            {
                // Keeps the Key setter's change handler from starting its own lookup while this
                // result is applied.
                _inAutoComplete = true;
                try
                {
                    UserEntryIgnored = false;
                    // A result for text that has since changed is stale and is dropped. For
                    // example, a reply for "ab" that arrives after Text became "abc" is ignored.
                    if (Text != e.SearchText)
                        return;
                    if (row != null)
                        UpdateFieldValues(row, true);
                    else if (e.BestMatch != null)
                    {
                        // The best match is outside the system filter: the row exists but may not
                        // be chosen. The selection is cleared and _notAvailable is set, so
                        // Validating shows no add prompt.
                        if ((e.MatchedFilters & AutoCompleteMatchedFilters.System) == 0)
                        {
                            Key = DBNull.Value;
                            _notAvailable = true;
                            _id = string.Empty;
                            _description = string.Empty;
                            ImageIndex = new int?();
                        }
                        else
                            UpdateFieldValues(e.BestMatch, "complete", true);
                    }
                    else if (!SearchUltraTextEditor.BehaveMoreLikeACombo || (_searchUltraTextEditor.AllowAddOnTheFlyPrompt || string.IsNullOrEmpty(Text)))
                    {
                        Key = DBNull.Value;
                        _id = string.Empty;
                        _description = string.Empty;
                        ImageIndex = new int?();
                    }
                    else
                        RestorePreviousEditorValues(_previousValues);

                    // Set in every branch, including a revert, so the next UpdateParent writes the
                    // outcome.
                    _updateParentPending = true;
                    // Listeners hear about matches only; a cleared or reverted result raises no
                    // MatchFound.
                    if (e.BestMatch != null || row != null)
                        OnMatchFound(e);
                    if (row != null)
                        _searchUltraTextEditor.FireRowSelectedWithGridRow(row);
                    else if (e.BestMatch != null)
                        _searchUltraTextEditor.FireRowSelectedWithDataRow(e.BestMatch);
                }
                finally
                {
                    _inAutoComplete = false;
                }
            }
        }

        /// <summary>
        /// Puts the key and text back on this object, on the standalone editor and, inside a grid,
        /// on the active cell's embedded editor. It selects from one character before the saved
        /// caret to the end: a saved text "Alpha" with caret 3 gives SelectionStart 2 and
        /// SelectionLength 3, and caret 0 selects all 5. The Key and Text setters run here with
        /// their normal change handling.
        /// </summary>
        private void RestorePreviousEditorValues(RestorePreviousValuesArgs previousValues)
        {
            Key = previousValues.PreviousKey;
            Text = previousValues.PreviousDisplayText;
            int selectionStart = previousValues.PreviousSelectionStart > 0 ? previousValues.PreviousSelectionStart - 1 : previousValues.PreviousSelectionStart;
            _searchUltraTextEditor.Key = previousValues.PreviousKey;
            _searchUltraTextEditor.Text = previousValues.PreviousDisplayText;
            _searchUltraTextEditor.SelectionStart = selectionStart;
            // The length is set only when the start is not past the end of the saved text.
            if (previousValues.PreviousDisplayText.Length - selectionStart > -1)
                _searchUltraTextEditor.SelectionLength = previousValues.PreviousDisplayText.Length - selectionStart;
            // Inside a grid, the visible text lives in the cell's own editor, so that editor is
            // restored as well.
            UltraGrid parent = _searchUltraTextEditor.Parent as UltraGrid;
            if (parent != null && parent.ActiveCell != null)
            {
                SearchEditorWithText editorResolved = parent.ActiveCell.EditorResolved as SearchEditorWithText;
                if (editorResolved != null)
                {
                    editorResolved.Key = previousValues.PreviousKey;
                    editorResolved.TextBox.Text = previousValues.PreviousDisplayText;
                    editorResolved.TextBox.SelectionStart = selectionStart;
                    if (previousValues.PreviousDisplayText.Length - selectionStart > -1)
                        editorResolved.TextBox.SelectionLength = previousValues.PreviousDisplayText.Length - selectionStart;
                }
            }
            // Tells callers the typed text was discarded. FinishMatchFoundWork clears it at the
            // start of the next result.
            UserEntryIgnored = true;
        }

        /// <summary>
        /// True after a revert has thrown away the user's entry, until the next auto-complete
        /// result.
        /// </summary>
        public bool UserEntryIgnored { get; set; }

        /// <summary>
        /// Copies the key, id, description and image index from a drop-down row. Members left empty
        /// are skipped and keep their old values. The text comes from the drop-down's
        /// DisplayMember, or from ChildIdMember when no drop-down exists, and then passes through
        /// UpdateTextValue. updateKey is false when the call comes from a Key change, because the
        /// key is already the one being set.
        /// </summary>
        private void UpdateFieldValues(UltraGridRow row, bool updateKey = true)
        {
            if (updateKey)
                Key = row.Cells[_childKeyMember].Value;
            if (!string.IsNullOrEmpty(_childIdMember))
                _id = row.Cells[_childIdMember].Text;
            if (!string.IsNullOrEmpty(_childDescriptionMember))
                _description = row.Cells[_childDescriptionMember].Text;
            if (!string.IsNullOrEmpty(_childImageIndexMember))
                ImageIndex = row.Cells[_childImageIndexMember].Value as int?;
            string targetMemberName = _dropDownList == null ? ChildIdMember : _dropDownList.DisplayMember;
            UpdateTextValue(row.Cells[targetMemberName].Text);
        }

        /// <summary>
        /// DataRow counterpart of the row overload. Values are read through GetRowValue, so
        /// computed columns apply, and they are turned into strings with Formatter.CurrentCulture.
        /// textFieldName names the column whose value becomes the text unless a neighbour-stepping
        /// mode overrides it.
        /// </summary>
        private void UpdateFieldValues(DataRow row, string textFieldName, bool updateKey = true)
        {
            if (updateKey)
                Key = GetRowValue(row, _childKeyMember);
            if (!string.IsNullOrEmpty(_childIdMember))
                _id = Convert.ToString(GetRowValue(row, _childIdMember), (IFormatProvider)TelveTro.Common.Formatter.CurrentCulture);
            if (!string.IsNullOrEmpty(_childDescriptionMember))
                _description = Convert.ToString(GetRowValue(row, _childDescriptionMember), (IFormatProvider)TelveTro.Common.Formatter.CurrentCulture);
            if (!string.IsNullOrEmpty(_childImageIndexMember))
                ImageIndex = GetRowValue(row, _childImageIndexMember) as int?;
            UpdateTextValue(Convert.ToString(GetRowValue(row, textFieldName), (IFormatProvider)TelveTro.Common.Formatter.CurrentCulture));
        }

        /// <summary>
        /// After neighbour stepping has fixed _usingId, the text follows that mode and newTextValue
        /// is ignored. In id mode, or when there is no description member, the id is shown unless
        /// the description starts with the current Text (case-sensitive), in which case the
        /// description is shown. For example, with id "A1" and description "Apple", Text "Ap"
        /// becomes "Apple", and Text "A1" stays "A1".
        /// </summary>
        private void UpdateTextValue(string newTextValue)
        {
            if (_usingId != null)
            {
                var asBoolean = _usingId;
                if (true == asBoolean || string.IsNullOrEmpty(_childDescriptionMember))
                {
                    if (string.IsNullOrEmpty(_description) || !_description.StartsWith(Text, false, TelveTro.Common.Formatter.CurrentCulture))
                        Text = _id;
                    else
                        Text = _description;
                }
                else
                    Text = _description;
            }
            else
                Text = newTextValue;

            // Remembers the final text as the field value that the editor can compare against
            // later.
            _previousValues.PreviousFieldValueText = Text;
        }

        /// <summary>
        /// A column descriptor with a CellDataFunc computes the value from the whole row. Any other
        /// column is read directly by name.
        /// </summary>
        private object GetRowValue(DataRow row, string columnName)
        {
            GridColumnDescriptor columnDescriptor = GridColumnDescriptors.Find(x => x.DataColumnDescriptor.ColumnName == columnName);
            if (columnDescriptor != null && columnDescriptor.CellDataFunc != null)
            {
                return columnDescriptor.CellDataFunc(row);
            }
            return row[columnName];
        }

        public event EventHandler<AutoCompleteEventArgs> MatchFound;

        protected virtual void OnMatchFound(AutoCompleteEventArgs e)
        {
            // Copies the delegate to a local, so an unsubscribe between the check and the call
            // cannot leave a null handler.
            EventHandler<AutoCompleteEventArgs> matchFound = MatchFound;
            if (matchFound == null)
                return;
            matchFound(this, e);
        }

        public event EventHandler KeyChanged;

        public event EventHandler TextChanged;

        public string TableName
        {
            get
            {
                return this._tableName;
            }
            set
            {
                this._tableName = value;
            }
        }

        public string ParentKeyMember
        {
            get
            {
                return this._parentKeyMember;
            }
            set
            {
                this._parentKeyMember = value;
            }
        }

        public string ChildKeyMember
        {
            get
            {
                return this._childKeyMember;
            }
            set
            {
                this._childKeyMember = value;
            }
        }

        public string ParentIdMember
        {
            get
            {
                return this._parentIdMember;
            }
            set
            {
                this._parentIdMember = value;
            }
        }

        public string ChildIdMember
        {
            get
            {
                return this._childIdMember;
            }
            set
            {
                this._childIdMember = value;
            }
        }

        public string ParentDescriptionMember
        {
            get
            {
                return this._parentDescriptionMember;
            }
            set
            {
                this._parentDescriptionMember = value;
            }
        }

        public string ChildDescriptionMember
        {
            get
            {
                return this._childDescriptionMember;
            }
            set
            {
                this._childDescriptionMember = value;
            }
        }

        public string ChildImageIndexMember
        {
            get
            {
                return this._childImageIndexMember;
            }
            set
            {
                this._childImageIndexMember = value;
            }
        }

        public bool UseDescriptionForDisplayMember
        {
            get
            {
                return this._useDescriptionForDisplayMember;
            }
            set
            {
                this._useDescriptionForDisplayMember = value;
            }
        }

        public bool AllowUnmatchedText
        {
            get
            {
                return this._allowUnmatchedText;
            }
            set
            {
                this._allowUnmatchedText = value;
            }
        }

        public TelveTro.Common.DataService.Expression SystemFilter
        {
            get
            {
                return this._systemFilter;
            }
            set
            {
                this._systemFilter = value;
                // Always rebuilds the auto-completer's system filter from this value and
                // ShortcutFilter, even when the value is unchanged.
                this.OnSystemShorcutFilterChanged();
            }
        }

        public TelveTro.Common.DataService.Expression CustomExpression
        {
            get
            {
                return this._customExpression;
            }
            set
            {
                this._customExpression = value;
                // The custom expression also becomes the auto-completer's base expression, so
                // typed searches and key lookups query the same source.
                this._autoCompleter.BaseExpression = value;
            }
        }

        public TelveTro.Common.DataService.Expression ShortcutFilter
        {
            get
            {
                return this._shortcutFilter;
            }
            set
            {
                // An equal value is ignored, so the auto-completer filter is not rebuilt
                // needlessly.
                if (object.Equals(value, this._shortcutFilter))
                    return;
                this._shortcutFilter = value;
                this.OnSystemShorcutFilterChanged();
            }
        }

        public TelveTro.Common.DataService.Expression RequiredFilter
        {
            get
            {
                return this._requiredFilter;
            }
            set
            {
                this._requiredFilter = value;
                // Passes the new filter to the auto-completer, wrapped as a key subquery when
                // filters reference the table name.
                this.OnRequiredFilterChanged();
            }
        }

        public object Key
        {
            get
            {
                return this._key;
            }
            set
            {
                // Ignored while UpdateParent runs, so writing back to the parent cannot feed in a
                // new key. An equal value by object.Equals does nothing, so DBNull replacing
                // DBNull raises no change.
                if (this._inUpdateParent || object.Equals(_key, value))
                    return;
                // Marks the change as key-driven, so the lookup it starts neither resets Key nor
                // shows a not-available prompt.
                this._inUpdateKey = true;
                try
                {
                    this._key = value;
                    this.OnKeyChanged();
                }
                finally
                {
                    this._inUpdateKey = false;
                }
            }
        }

        public SearchUltraTextEditor SearchUltraTextEditor
        {
            get
            {
                return this._searchUltraTextEditor;
            }
        }

        public string Text
        {
            get
            {
                return this._text;
            }
            set
            {
                // Only a real change raises OnTextChanged. The comparison is an ordinal string
                // compare.
                if (!(this._text != value))
                    return;
                this._text = value;
                this.OnTextChanged();
            }
        }

        public string Id
        {
            get

            {
                return this._id;
            }
        }

        public string Description
        {
            get
            {
                return this._description;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<int, Image> Images { get; set; }

        public int? ImageIndex
        {
            get
            {
                return this._imageIndex;
            }
            private set
            {
                if (this._imageIndex == value)
                    return;
                this._imageIndex = value;
                // Without an Images dictionary, the index is stored but the editor image is left
                // untouched.
                if (this.Images == null)
                    return;
                Image image = null;
                // An index with no entry in Images leaves image null, which clears the editor's
                // image.
                if (this._imageIndex.HasValue)
                    this.Images.TryGetValue(this._imageIndex.Value, out image);
                this._searchUltraTextEditor.Appearance.Image = image;
            }
        }

        public string GridSettingsKey
        {
            get
            {
                return this.SearchUltraTextEditor.GetType().FullName;
            }
        }

        internal FilterConfigurationDataSet.FilterRow UserFilter
        {
            get
            {
                // Reads and writes the auto-completer's user filter directly; this object keeps no
                // copy.
                return this._autoCompleter.UserFilter;
            }
            set
            {
                this._autoCompleter.UserFilter = value;
            }
        }

        public TelveTro.Common.DataService.ICommonDataService DataService
        {
            get
            {
                // Falls back to the shared CommonServiceManager.CurrentDataService on first use
                // when none was assigned.
                if (this._dataService == null)
                    this._dataService = Controls.CommonServiceManager.CurrentDataService;
                return this._dataService;
            }
            set
            {
                this._dataService = value;
                // The auto-completer gets a Clone() of the service rather than the same instance.
                this._autoCompleter.DataService = value.Clone();
            }
        }

        internal string PreviousAutoCompleteText
        {
            get
            {
                return this._previousACText;
            }
        }

        private List<GridColumnDescriptor> GridColumnDescriptors
        {
            get
            {
                // Cached on first use from the editor's initializer information and reused for
                // queries, sorting and computed values.
                if (this._gridColumnDescriptors == null)
                    this._gridColumnDescriptors = this._searchUltraTextEditor.InitializerInformation.Columns;
                return this._gridColumnDescriptors;
            }
        }

        public bool NotAvailable
        {
            get
            {
                return this._notAvailable;
            }
        }

        public string PreviousFieldValueText
        {
            get
            {
                return this._previousValues.PreviousFieldValueText;
            }
            set
            {
                this._previousValues.PreviousFieldValueText = value;
            }
        }

        /// <summary>
        /// Decides whether leaving the editor must be held back. It returns false at once without a
        /// child key member, and true while the auto-completer still has a search pending. With
        /// text but no key, an editor that allows adding asks whether to add the text, unless the
        /// item was marked not available: Yes adds it, while No or Cancel holds focus and reverts.
        /// Otherwise, unless unmatched text is allowed, a not-available message is shown, focus is
        /// held and the editor reverts. An empty text with no key passes.
        /// </summary>
        internal bool Validating()
        {
            if (string.IsNullOrEmpty(this.ChildKeyMember))
                return false;
            bool isPending = this._autoCompleter.IsPending;
            if (!isPending)
            {
                object key = this.Key;
                if (key == null || key.Equals(DBNull.Value))
                {
                    if (!string.IsNullOrEmpty(this.Text))
                    {
                        if (!this._notAvailable && this._searchUltraTextEditor.AllowAdd)
                        {
                            DialogResult dialogResult = this.ShowAddPrompt(this.Text);
                            if (dialogResult == DialogResult.Yes)
                                this._searchUltraTextEditor.AddNewItem(this.Text);
                            else if (dialogResult == DialogResult.No || dialogResult == DialogResult.Cancel)
                            {
                                isPending = true;
                                // The revert arguments carry only the current, empty key.
                                this.RestorePreviousEditorValues(new RestorePreviousValuesArgs() { PreviousKey = key });
                            }

                        }
                        else if (!this._allowUnmatchedText)
                        {
                            this.ShowNotAvailableMessage();
                            isPending = true;
                            this.RestorePreviousEditorValues(new RestorePreviousValuesArgs() { PreviousKey = key });
                        }
                    }
                }
            }
            return isPending;
        }

        internal void Reset()
        {
            // Clears the remembered text, so the next in-memory match does not treat the new text
            // as a shortened form of the old one.
            this._previousACText = string.Empty;
        }

        /// <summary>
        /// Writes the pending result into the parent: either the active row of the given grid, or,
        /// without a grid, the current item of the editor's first data binding, which is then
        /// committed with EndCurrentEdit. Nothing happens unless a match or clear has set
        /// _updateParentPending. The flag is cleared in every case, including when the grid has no
        /// active row.
        /// </summary>
        internal void UpdateParent(UltraGrid parentGrid)
        {
            // Set before anything else, so the Text changes made here neither pull parent values
            // nor let a new key in.
            this._inUpdateParent = true;
            try
            {
                if (!this._updateParentPending)
                    return;
                // The text is normalised to the id or the description unless unmatched text is
                // allowed and no key is set. With AllowUnmatchedText and an empty key, the typed
                // text stays as it is.
                if (!this._allowUnmatchedText || this._key != null && !this._key.Equals(DBNull.Value))
                {
                    if (this._useDescriptionForDisplayMember)
                        this.Text = this._description;
                    else
                        this.Text = this._id;
                }

                if (parentGrid != null)
                {
                    if (parentGrid.ActiveRow == null)
                        return;

                    // SetParentValue skips members that are empty or have no column in the row's
                    // band.
                    SearchTextParent.SetParentValue(parentGrid.ActiveRow, this._parentKeyMember, this.Key);
                    SearchTextParent.SetParentValue(parentGrid.ActiveRow, this._parentIdMember, (object)this._id);
                    SearchTextParent.SetParentValue(parentGrid.ActiveRow, this._parentDescriptionMember, (object)this._description);
                }
                else
                {
                    // An editor with no data binding has nowhere to write, so nothing is written.
                    if (this._searchUltraTextEditor.DataBindings.Count <= 0)
                        return;
                    Binding dataBinding = this._searchUltraTextEditor.DataBindings[0];
                    BindingManagerBase instance = this._searchUltraTextEditor.BindingContext[dataBinding.DataSource, dataBinding.BindingMemberInfo.BindingPath];
                    // A negative Position means there is no current item, so no values are set,
                    // but the edit is still ended.
                    if (instance.Position >= 0)
                    {
                        SearchTextParent.SetParentValue(instance, this._parentKeyMember, this.Key);
                        SearchTextParent.SetParentValue(instance, this._parentIdMember, (object)this._id);
                        SearchTextParent.SetParentValue(instance, this._parentDescriptionMember, (object)this._description);
                    }

                    instance.EndCurrentEdit();
                }
            }
            finally
            {
                this._updateParentPending = false;
                this._inUpdateParent = false;
            }
        }

        /// <summary>
        /// On first use, loads the saved filter into the editor's drop-down search filter and
        /// copies its current row into the auto-completer. Afterwards the drop-down search filter
        /// is disposed unless the drop-down is open.
        /// </summary>
        private void MakeSureUserFilterHasBeenRestored()
        {
            if (this._userFilterHasBeenRestored)
                return;
            this._userFilterHasBeenRestored = true;
            this._searchUltraTextEditor.SearchEditorWithText.DropDownSearchFilter.RestoreCurrentFilter();
            this.UserFilter = this._searchUltraTextEditor.SearchEditorWithText.DropDownSearchFilter.GetCurrentFilterRow();
            if (this._searchUltraTextEditor.IsDropped)
                return;
            this._searchUltraTextEditor.SearchEditorWithText.DisposeOfDropDownSearchFilter();

        }

        /// <summary>
        /// Entry point for typed text. It is ignored while another update is in progress or when
        /// the text is unchanged. It saves the restore snapshot and sets Text. It stops if the
        /// parent already shows this text. Otherwise it matches either at once against the
        /// in-memory drop-down list, when the editor has its own DataSource, or through the
        /// auto-completer, by exact or like match. The auto-completer reports back through
        /// MatchFound.
        /// </summary>
        internal void AutoComplete(string text, bool forceForegroundMatch = false, bool forceExactMatch = false)
        {
            if (this._inAutoComplete || this._inUpdateKey || (this._inUpdateParent || this._text == text))
                return;
            // The snapshot must be taken before Text changes, so that a revert brings back what
            // was there before this keystroke.
            GetEditorRestorationValues(_previousValues);
            this._notAvailable = false;
            this.Text = text;
            string parentDisplayMember = this.GetParentDisplayMember();
            string parentText = string.IsNullOrEmpty(parentDisplayMember) ? null : this.GetParentText(parentDisplayMember);
            // Returns when the parent already shows this text. For example, if the parent row
            // shows "A1" and the user types back to "A1", no search runs, because OnTextChanged,
            // raised by the assignment above, has already taken key, id and description from the
            // parent.
            if (!(string.IsNullOrEmpty(parentText) || !this._text.Equals(parentText)))
                return;
            MakeSureUserFilterHasBeenRestored();
            var lowerSearchText = text.ToLower(TelveTro.Common.Formatter.CurrentCulture);

            
            // Set only after the text assignment, so that OnTextChanged above could still read
            // from the parent.
            this._inAutoComplete = true;
            try
            {
                if (this.UseInMemoryData())
                {
                    EnsureWeHaveADropDown();
                    int rowIndex = -1;
                    // The last argument says whether the previous text starts with the new one:
                    // previous "abc" and new "ab" give true.
                    this._dropDownList.GetAutoCompletedValue(text, ref rowIndex, this._previousACText.StartsWith(lowerSearchText, false, TelveTro.Common.Formatter.CurrentCulture));
                    UltraGridRow row = null;
                    if (rowIndex != -1)
                        row = this._dropDownList.Rows[rowIndex];
                    // Marks both filters as matched, so a row found in memory is never treated as
                    // outside the system filter. A null row leads to the no-match branch.
                    this.FinishMatchFoundWork(this, new AutoCompleteEventArgs(text, null, AutoCompleteMatchedFilters.Both), row);
                }
                else if (forceExactMatch)
                    this._autoCompleter.ExactComplete(text, forceForegroundMatch);
                else
                {
                    // A closed combo-like editor looks for like matches only in its display
                    // column. Otherwise that column restriction is cleared.
                    if (this._searchUltraTextEditor.BehaveMoreLikeACombo && !this._searchUltraTextEditor.IsDropped)
                        this._autoCompleter.SearchByColumnForLikeMatches = this.GetChildDisplayMember();
                    else
                        this._autoCompleter.SearchByColumnForLikeMatches = null;
                    this._autoCompleter.AutoComplete(text, forceForegroundMatch);
                }

                // Stored lower-cased in the current culture, to match the lower-cased comparison
                // at the next call.
                this._previousACText = lowerSearchText;
            }
            finally
            {
                this._inAutoComplete = false;
            }
        }

        /// <summary>
        /// Takes the text, caret and key for a later revert. Inside a grid, the caret is read from
        /// the active cell's embedded editor, because that is where the user types.
        /// </summary>
        private void GetEditorRestorationValues(RestorePreviousValuesArgs previousValues)
        {
            previousValues.PreviousDisplayText = this.Text;
            previousValues.PreviousSelectionStart = this._searchUltraTextEditor.SelectionStart;
            previousValues.PreviousKey = this.Key;

            UltraGrid grid = _searchUltraTextEditor.Parent as UltraGrid;
            if (grid != null && grid.ActiveCell != null)
            {
                SearchEditorWithText editor = grid.ActiveCell.EditorResolved as SearchEditorWithText;
                if (editor != null)
                {
                    previousValues.PreviousSelectionStart = editor.TextBox.SelectionStart;
                }
            }
        }

        /// <summary>
        /// Applies the editor's current DataSource and DataMember to the cached drop-down list.
        /// When the editor is closed, the neighbour cache is cleared. When it is open, the
        /// drop-down is closed and then reopened through BeginInvoke, so the reopening runs on a
        /// later message and shows the new data.
        /// </summary>
        internal void UpdateDropDownDataSource()
        {
            if (!this._searchUltraTextEditor.IsDropped)
                this.ClearNeighboringCache();
            if (this._dropDownList != null)
                this._dropDownList.SetDataBinding(this._searchUltraTextEditor.DataSource, this._searchUltraTextEditor.DataMember);

            SearchEditorWithText editor = this._searchUltraTextEditor.DroppedDownSearchEditorWithText ?? this._searchUltraTextEditor.SearchEditorWithText;

            if (this._searchUltraTextEditor.IsDropped && editor != null)
            {
                editor.ShowDropDown(false);
                this._searchUltraTextEditor.BeginInvoke(new MethodInvoker(delegate
                {
                    editor.ShowDropDown(true);

                }));
            }
        }

        /// <summary>
        /// Creates the in-memory drop-down list once, bound to the editor's data, with
        /// ChildKeyMember as value and ChildIdMember as display. Later data changes reach it only
        /// through UpdateDropDownDataSource.
        /// </summary>
        private void EnsureWeHaveADropDown()
        {
            if (this._dropDownList == null)
            {
                this._dropDownList = new CommonDropDownList()
                {
                    DataMember = this._searchUltraTextEditor.DataMember,
                    DataSource = this._searchUltraTextEditor.DataSource,
                    ValueMember = this.ChildKeyMember,
                    DisplayMember = this.ChildIdMember
                };
                // Columns that are not among the auto-completer's search column names are hidden.
                foreach (UltraGridColumn column in this._dropDownList.DisplayLayout.Bands[0].Columns)
                {
                    if (!this._autoCompleter.SearchColumnNames.Contains<string>(column.Key))
                        column.Hidden = true;
                }
            }
        }

        /// <summary>
        /// Builds the query behind the drop-down: the custom expression or the whole table, with
        /// the primary key restricted to the auto-completer's required filter and system filter
        /// whenever each is set.
        /// </summary>
        internal TelveTro.Common.DataService.Expression BuildDataExpression()
        {
            TelveTro.Common.DataService.Expression expression = this.CustomExpression ?? new TableReference(this.TableName);
            var pkFilter = new FieldReference(AutoCompleter.PrimaryKeyName);
            if ((object)AutoCompleter.RequiredFilter != null)
                expression =  expression.Restrict(pkFilter.In(AutoCompleter.RequiredFilter));
            if ((object)AutoCompleter.SystemFilter != null)
                expression =  expression.Restrict(pkFilter.In(AutoCompleter.SystemFilter));
            return expression;
        }

        /// <summary>
        /// Fetches at most one row for the given restriction, sorted by the required sort columns
        /// and trimmed to the queried fields. The required filter is always added. The system
        /// filter, read from _systemFilter and without the shortcut filter, is added only when
        /// applySystemFilter is true. Returns null when the service returns no table or no rows.
        /// </summary>
        private DataRow GetMatchData(TelveTro.Common.DataService.Expression restrict, bool applySystemFilter)
        {
            TelveTro.Common.DataService.Expression expression = this.CustomExpression ?? new TableReference(this._tableName);
            if (applySystemFilter && (object)this._systemFilter != null)
                restrict = Expression.And(restrict, this.CreateFilterTerm(this._systemFilter));
            if ((object)this._requiredFilter != null)
                restrict = Expression.And(restrict, this.CreateFilterTerm(this._requiredFilter));
            Expression query = expression.Restrict(restrict).Quota(1, this.RequiredSortElements()).DropAllBut(this.GetFieldsToQuery());
            DataRow dataRow = null;
            DataTable dataTable = this.DataService.QueryTable(query);
            if (dataTable != null && dataTable.Rows.Count > 0)
                dataRow = dataTable.Rows[0];
            return dataRow;
        }

        /// <summary>
        /// With column descriptors, every described column is fetched, so computed values and the
        /// display column are available. Without them, only the key is fetched, plus whichever of
        /// the id, description and image index members are set.
        /// </summary>
        private IEnumerable<FieldReference> GetFieldsToQuery()
        {
            List<FieldReference> fieldReferenceList = new List<FieldReference>();
            if (this.GridColumnDescriptors.Count > 0)
            {
                foreach (GridColumnDescriptor columnDescriptor in this.GridColumnDescriptors)
                    fieldReferenceList.Add(new FieldReference(columnDescriptor.DataColumnDescriptor.ColumnName));
            }
            else
            {
                fieldReferenceList.Add(new FieldReference(this._childKeyMember));
                if (!string.IsNullOrEmpty(this._childIdMember))
                    fieldReferenceList.Add(new FieldReference(this._childIdMember));
                if (!string.IsNullOrEmpty(this._childDescriptionMember))
                    fieldReferenceList.Add(new FieldReference(this._childDescriptionMember));
                if (!string.IsNullOrEmpty(this._childImageIndexMember))
                    fieldReferenceList.Add(new FieldReference(this._childImageIndexMember));
            }
            return fieldReferenceList;
        }

        /// <summary>
        /// Filters that already name the table are used as they are. Any other filter is treated as
        /// a set of keys and becomes "primary key in filter".
        /// </summary>
        private TelveTro.Common.DataService.Expression CreateFilterTerm(TelveTro.Common.DataService.Expression filter)
        {
            if (this.SearchUltraTextEditor.HaveFiltersInherentlyReferenceTableName)
                return filter;
            return new FieldReference(this._autoCompleter.PrimaryKeyName).In(filter);
        }

        /// <summary>
        /// Applies a lookup result. With neither a DataRow nor a grid row, it clears key, text, id,
        /// description and image. A grid row takes precedence over a DataRow, and DataRow text
        /// comes from the child display member. The key is left alone during a key-driven update.
        /// _inAutoComplete is set throughout, so the Key change does not start another lookup.
        /// </summary>
        private void UpdateMatchData(DataRow matchData, UltraGridRow row = null)
        {
            this._inAutoComplete = true;
            try
            {
                if (matchData == null && row == null)
                {
                    if (!this._inUpdateKey && !object.Equals(this.Key, DBNull.Value))
                        this.Key = DBNull.Value;
                    // Text is set only when it is not already empty.
                    if (this.Text.Length > 0)
                        this.Text = string.Empty;
                    this._id = string.Empty;
                    this._description = string.Empty;
                    this.ImageIndex = new int?();
                }
                else if (row != null)
                    this.UpdateFieldValues(row, !this._inUpdateKey);
                else
                    this.UpdateFieldValues(matchData, this.GetChildDisplayMember(), !this._inUpdateKey);
                // Any applied or cleared result must reach the parent on the next UpdateParent.
                this._updateParentPending = true;
            }
            finally
            {
                this._inAutoComplete = false;
            }
        }

        /// <summary>
        /// Finds the row for a key. A null, DBNull or empty-string key skips the lookup and clears
        /// everything. In memory, the key is resolved through the drop-down's IValueList.GetText.
        /// Otherwise a one-row query runs, and a miss shows the not-available prompt unless the
        /// call is key-driven or the caller suppresses it.
        /// </summary>
        private void UpdateCurrentByKey(object key, bool applySystemFilter, bool suppressErrorMessage)
        {
            DataRow matchData = null;
            UltraGridRow row = null;
            if (key != null && key != DBNull.Value && !object.Equals(key, string.Empty))
            {
                if (this.UseInMemoryData())
                {
                    this.EnsureWeHaveADropDown();
                    int rowIndex = -1;
                    ((Infragistics.Win.IValueList)this._dropDownList).GetText(key, ref rowIndex);
                    if (rowIndex != -1)
                        row = this._dropDownList.Rows[rowIndex];
                }
                else
                {
                    TelveTro.Common.DataService.Expression restrict = this.FilterChildKey(key);
                    matchData = this.GetMatchData(restrict, applySystemFilter);
                    if (matchData == null && !this._inUpdateKey && !suppressErrorMessage)
                        this.ShowNotAvailablePrompt();
                }
            }
            this.UpdateMatchData(matchData, row);
        }

        private bool UseInMemoryData()
        {
            // An editor with its own DataSource is matched in memory; without one, every lookup
            // goes through the data service.
            return this._searchUltraTextEditor.DataSource != null;
        }

        private TelveTro.Common.DataService.Expression FilterChildKey(object key)
        {
            // Builds "ChildKeyMember equals key" through the Expression equality operator, not a
            // reference comparison.
            return new FieldReference(this._childKeyMember) == new Expression(key);
        }

        /// <summary>
        /// Used by callers; it always applies the system filter.
        /// </summary>
        internal void UpdateCurrentByKey(object key, bool suppressErrorMessage = false)
        {
            this.UpdateCurrentByKey(key, true, suppressErrorMessage);
        }

        /// <summary>
        /// Resolves the current text to a row: exact equality on id or description through the data
        /// service, or an auto-complete match in memory. When nothing is found and lastSelectedKey
        /// is set, it falls back to that key through the overload above, so the system filter still
        /// applies and the not-available prompt may show. Otherwise the result, possibly a clear,
        /// is applied.
        /// </summary>
        internal void UpdateCurrentByDisplayText(object lastSelectedKey)
        {
            DataRow matchData = null;
            UltraGridRow row = null;
            if (this.Text.Length > 0)
            {
                if (this.UseInMemoryData())
                {
                    this.EnsureWeHaveADropDown();
                    int rowIndex = -1;
                    this._dropDownList.GetAutoCompletedValue(this.Text, ref rowIndex, true);
                    if (rowIndex != -1)
                        row = this._dropDownList.Rows[rowIndex];
                }
                else
                {
                    TelveTro.Common.DataService.Expression displayTextRestrict = this.GetDisplayTextRestrict(this.Text);
                    matchData = this.GetMatchData(displayTextRestrict, true);
                }
            }
            if (matchData == null && row == null && (lastSelectedKey != null && lastSelectedKey != DBNull.Value))
                this.UpdateCurrentByKey(lastSelectedKey, false);
            else
                this.UpdateMatchData(matchData, row);
        }

        /// <summary>
        /// Forgets the id or description mode chosen by neighbour stepping. When this object's cell
        /// is being edited, it disposes that cell editor's drop-down search filter and stops.
        /// Otherwise it disposes the standalone editor's filter.
        /// </summary>
        public void ClearNeighboringCache()
        {
            _usingId = null;
            UltraGridCell activeCell = GetActiveCell();
            if (activeCell != null)
            {
                SearchEditorWithText editorResolved = activeCell.EditorResolved as SearchEditorWithText;
                if (editorResolved != null)
                {
                    editorResolved.DisposeOfDropDownSearchFilter();
                    return;
                }
            }
            _searchUltraTextEditor.SearchEditorWithText.DisposeOfDropDownSearchFilter();
        }
        /// <summary>
        /// Returns the parent grid's active cell only while it is in edit mode and its embedded
        /// editor shares this object's SearchTextParent. Otherwise it returns null.
        /// </summary>
        public UltraGridCell GetActiveCell()
        {
            UltraGrid parent = _searchUltraTextEditor.Parent as UltraGrid;
            if (parent != null)
            {
                UltraGridCell activeCell = parent.ActiveCell;
                if (activeCell != null && activeCell.IsInEditMode)
                {
                    SearchEditorWithText editorResolved = activeCell.EditorResolved as SearchEditorWithText;
                    if (editorResolved != null && editorResolved.SearchTextParent == _searchUltraTextEditor.SearchTextParent)
                        return activeCell;
                }
            }
            return null;
        }

        /// <summary>
        /// Key of the first row the drop-down search filter would show. Returns DBNull.Value when
        /// there is no editor or no row.
        /// </summary>
        public object GetFirstKey()
        {
            SearchEditorWithText editor = this._searchUltraTextEditor.DroppedDownSearchEditorWithText ?? this._searchUltraTextEditor.SearchEditorWithText;
            if (editor != null)
            {
                UltraGridRow firstRow = editor.DropDownSearchFilter.GetFirstRow(editor.PrepareForDropDownUsage);
                if (firstRow != null)
                    return firstRow.Cells[this._childKeyMember].Value;
            }
            return DBNull.Value;
        }

        /// <summary>
        /// Reads one column for a key. In memory, the key is looked up in the primary-key column
        /// and the row's cell is returned. If the key is not found and exactly one column
        /// descriptor exists, the key itself is the value. If the value is still null or converts
        /// to an empty string, as DBNull does, the GetCustomDBValue event may supply it. Otherwise
        /// one row is queried, with the filters only when includeFilters is true.
        /// </summary>
        public object GetDBValue(string columnName, object key, bool includeFilters = false)
        {
            object obj = DBNull.Value;
            if (this.UseInMemoryData())
            {
                this.EnsureWeHaveADropDown();
                int rowIndex = -1;
                this._dropDownList.GetText(this._dropDownList.DisplayLayout.Bands[0].Columns[this.AutoCompleter.PrimaryKeyName], key, ref rowIndex);
                if (rowIndex != -1)
                    return this._dropDownList.Rows[rowIndex].Cells[columnName].Value;

                // With a single described column, key and display value are the same, so the key
                // is returned for an unknown key.
                if (this.GridColumnDescriptors.Count == 1)
                    obj = key;
                if (obj == null || string.IsNullOrEmpty(Convert.ToString(obj, Formatter.CurrentCulture)))
                {
                    EventHandler<GetCustomDBValueEventArgs> customDbValue = this.GetCustomDBValue;
                    if (customDbValue != null)
                    {
                        GetCustomDBValueEventArgs e = new GetCustomDBValueEventArgs() { Key = key };
                        customDbValue(this, e);
                        if (e.Value != null)
                            obj = e.Value;
                    }
                }
                return obj;
            }
            // Null, DBNull and empty-string keys skip the query and return DBNull.Value.
            if (key != null && key != DBNull.Value && !object.Equals(key, string.Empty))
            {
                DataRow matchData = null;
                TelveTro.Common.DataService.Expression expression = this.FilterChildKey(key);
                if (includeFilters)
                {
                    matchData = this.GetMatchData(expression, true);
                }
                else
                {
                    // This query has no filters, so a key outside the system or required filter
                    // still finds its row.
                    Expression query = (this.CustomExpression ?? new TableReference(this._tableName)).Restrict(expression).Quota(1, this.RequiredSortElements()).DropAllBut(this.GetFieldsToQuery());
                    DataTable dataTable = this.DataService.QueryTable(query);
                    if (dataTable != null && dataTable.Rows.Count > 0)
                        matchData = dataTable.Rows[0];
                }
                if (matchData != null)
                    obj = this.GetRowValue(matchData, columnName);
            }
            return obj;
        }

        /// <summary>
        /// Sorts by the described columns marked as required sort columns, in list order,
        /// descending where the indicator says so and ascending otherwise. The sequence is
        /// evaluated lazily each time it is enumerated.
        /// </summary>
        private IEnumerable<OrderingListElement> RequiredSortElements()
        {
            return this.GridColumnDescriptors.Where<GridColumnDescriptor>((Func<GridColumnDescriptor, bool>)(column => column.RequiredSortColumn)).Select<GridColumnDescriptor, OrderingListElement>((Func<GridColumnDescriptor, OrderingListElement>)(column =>
            {
                if (column.RequiredSortColumnDirection == Infragistics.Win.UltraWinGrid.SortIndicator.Descending)
                    return Expression.Descending((Expression)new FieldReference(column.DataColumnDescriptor.ColumnName));
                return (OrderingListElement)(Expression)new FieldReference(column.DataColumnDescriptor.ColumnName);
            }));
        }

        internal string GetChildDisplayMember()
        {
            string childDisplayMember;
            if (this._useDescriptionForDisplayMember)
                childDisplayMember = this._childDescriptionMember;
            else
                childDisplayMember = this._childIdMember;
            return childDisplayMember;
        }

        /// <summary>
        /// Writes a value into a parent grid cell only when it changes. A null or DBNull current
        /// value counts as "" against a string, so writing "" over DBNull is skipped. A null or
        /// DBNull new value is mapped by the column's Nullable setting: Automatic and Null give
        /// DBNull, EmptyString gives "", and Nothing gives null.
        /// </summary>
        private static void SetParentValue(UltraGridRow activeRow, string parentMember, object newValue)
        {
            if (string.IsNullOrEmpty(parentMember) || !activeRow.Band.Columns.Exists(parentMember))
                return;
            UltraGridCell ultraGridCell = activeRow.Cells[parentMember];
            object value = ultraGridCell.Value;
            if (newValue is string && (value == null || value.Equals(DBNull.Value)))
                value = string.Empty;
            if (newValue == null || DBNull.Value.Equals(newValue))
            {
                switch (ultraGridCell.Column.Nullable)
                {
                    case Infragistics.Win.UltraWinGrid.Nullable.Automatic:
                    case Infragistics.Win.UltraWinGrid.Nullable.Null:
                        newValue = DBNull.Value;
                        break;
                    case Infragistics.Win.UltraWinGrid.Nullable.EmptyString:
                        newValue = string.Empty;
                        break;
                    case Infragistics.Win.UltraWinGrid.Nullable.Nothing:
                        newValue = null;
                        break;
                }
            }
            if (object.Equals(value, newValue))
                return;
            ultraGridCell.Value = newValue;
        }

        /// <summary>
        /// Binding counterpart of the grid overload, matched by property name ignoring case.
        /// Nullable int and DateTime properties receive null unless the value already has that
        /// type, so DBNull or a string becomes null. The string and DBNull rule is the same as for
        /// grid cells.
        /// </summary>
        private static void SetParentValue(BindingManagerBase bindingManagerBase, string parentMember, object newValue)
        {
            if (string.IsNullOrEmpty(parentMember))
                return;
            PropertyDescriptor propertyDescriptor = bindingManagerBase.GetItemProperties().Find(parentMember, true);
            if (propertyDescriptor == null)
                return;
            object obj = propertyDescriptor.GetValue(bindingManagerBase.Current);
            if (propertyDescriptor.PropertyType == typeof(int?) && !(newValue is int))
                newValue = null;
            if (propertyDescriptor.PropertyType == typeof(DateTime?) && !(newValue is DateTime))
                newValue = null;
            if (newValue is string && (obj == null || obj.Equals(DBNull.Value)))
                obj = string.Empty;
            if (object.Equals(obj, newValue))
                return;
            propertyDescriptor.SetValue(bindingManagerBase.Current, newValue);
        }

        /// <summary>
        /// Builds "id equals text OR description equals text". A member that is not set leaves its
        /// side null.
        /// </summary>
        private Expression GetDisplayTextRestrict(string displayText)
        {
            Expression expression1 = null;
            if (!string.IsNullOrEmpty(this._childIdMember))
                expression1 = new FieldReference(this._childIdMember) == (Expression)displayText;
            Expression expression2 = null;
            if (!string.IsNullOrEmpty(this._childDescriptionMember))
                expression2 = new FieldReference(this._childDescriptionMember) == (Expression)displayText;
            return Expression.Or(expression1, expression2);
        }

        private DialogResult ShowAddPrompt(string invalidText)
        {
            return this._searchUltraTextEditor.ShowAddPrompt(invalidText);
        }

        public void ShowNotAvailablePrompt()
        {
            this._searchUltraTextEditor.ShowNotAvailablePrompt(this.Text);
        }

        public void ShowNotAvailableMessage()
        {
            this._searchUltraTextEditor.ShowNotAvailableMessage(this.Text);
        }

        /// <summary>
        /// Pushes the system and shortcut filters to the auto-completer combined with &amp;, and
        /// clears the auto-completer's filter when both are null. When filters name the table, the
        /// combination is wrapped as a query on the table that keeps only the child key.
        /// </summary>
        private void OnSystemShorcutFilterChanged()
        {
            if ((object)this._systemFilter == null && (object)this._shortcutFilter == null)
            {
                this._autoCompleter.SystemFilter = null;
            }
            else
            {
                if (SearchUltraTextEditor.HaveFiltersInherentlyReferenceTableName)
                    this._autoCompleter.SystemFilter = new TableReference(this._tableName).Restrict(this._systemFilter & this._shortcutFilter).DropAllBut(new FieldReference(this._childKeyMember));
                else
                    this._autoCompleter.SystemFilter = this._systemFilter & this._shortcutFilter;
            }
        }

        /// <summary>
        /// Combines the system and required filters for callers. Filters that name the table are
        /// joined directly. Otherwise each becomes "primary key in filter", and null is returned
        /// when neither is set.
        /// </summary>
        internal TelveTro.Common.DataService.Expression BuildCombinedFilter()
        {
            if (SearchUltraTextEditor.HaveFiltersInherentlyReferenceTableName)
                return this.SystemFilter & this._requiredFilter;
            if ((object)this.SystemFilter == null && (object)this._requiredFilter == null)
                return null;
            var pk = new FieldReference(this._autoCompleter.PrimaryKeyName);
            if ((object)this.SystemFilter == null)
                return pk.In(this._requiredFilter);
            if ((object)this._requiredFilter == null)
                return pk.In(this.SystemFilter);
            return pk.In(this._requiredFilter) & pk.In(this.SystemFilter);
        }

        /// <summary>
        /// Mirrors OnSystemShorcutFilterChanged for the required filter alone.
        /// </summary>
        private void OnRequiredFilterChanged()
        {
            if ((object)this._requiredFilter == null)
                this._autoCompleter.RequiredFilter = null;
            else if (SearchUltraTextEditor.HaveFiltersInherentlyReferenceTableName)
                this._autoCompleter.RequiredFilter = new TableReference(this._tableName).Restrict(this._requiredFilter).DropAllBut(new FieldReference(this._childKeyMember));
            else
                this._autoCompleter.RequiredFilter = this._requiredFilter;
        }

        /// <summary>
        /// Outside auto-completion, a key change reloads the row by key when no parent display
        /// member is set. It does so without the system filter and with the not-available prompt
        /// allowed. When a parent display member is set, nothing is pending, and the parent key
        /// equals the new key or no parent key member exists, text, id and description are copied
        /// from the parent instead of queried. Otherwise the text is left as it is. KeyChanged is
        /// raised in every case.
        /// </summary>
        private void OnKeyChanged()
        {
            if (!this._inAutoComplete)
            {
                string parentDisplayMember = this.GetParentDisplayMember();
                if (string.IsNullOrEmpty(parentDisplayMember))
                {
                    this.UpdateCurrentByKey(this._key, false, false);
                }
                else
                {
                    string parentText = this.GetParentText(parentDisplayMember);
                    object obj = null;
                    if (!string.IsNullOrEmpty(this._parentKeyMember))
                        obj = this.GetParentValue(this._parentKeyMember);
                    if (!this._updateParentPending && (string.IsNullOrEmpty(this._parentKeyMember) || object.Equals(this._key, obj)))
                    {
                        if (!this.Text.Equals(parentText))
                            this.Text = parentText;
                        if (!string.IsNullOrEmpty(this._parentIdMember))
                            this._id = this.GetParentText(this._parentIdMember);
                        if (!string.IsNullOrEmpty(this._parentDescriptionMember))
                            this._description = this.GetParentText(this._parentDescriptionMember);
                    }
                }
            }
            if (this.KeyChanged == null)
                return;
            this.KeyChanged(this, EventArgs.Empty);
        }

        private void OnTextChanged()
        {
            // Any text change hides the editor's tooltip, whatever caused it.
            this._searchUltraTextEditor.HideToolTip(false);

            // Only for text changes that come from outside: when the text equals what the parent
            // shows, key, id and description are taken from the parent, so no search is needed.
            if (!this._inAutoComplete && !this._inUpdateKey && !this._inUpdateParent)
            {
                string parentDisplayMember = this.GetParentDisplayMember();
                if (!string.IsNullOrEmpty(parentDisplayMember))
                {
                    string parentText = this.GetParentText(parentDisplayMember);
                    if (this._text.Equals(parentText))
                    {
                        if (!string.IsNullOrEmpty(this._parentKeyMember))
                        {
                            object parentValue = this.GetParentValue(this._parentKeyMember);
                            if (!object.Equals(this._key, parentValue))
                                this.Key = parentValue;
                        }
                        if (!string.IsNullOrEmpty(this._parentIdMember))
                            this._id = this.GetParentText(this._parentIdMember);
                        if (!string.IsNullOrEmpty(this._parentDescriptionMember))
                            this._description = this.GetParentText(this._parentDescriptionMember);
                    }
                }
            }
            if (this.TextChanged == null)
                return;
            this.TextChanged(this, EventArgs.Empty);
        }

        private string GetParentDisplayMember()
        {
            string parentDisplayMember;
            if (this._useDescriptionForDisplayMember)
                parentDisplayMember = this._parentDescriptionMember;
            else
                parentDisplayMember = this._parentIdMember;
            return parentDisplayMember;
        }

        /// <summary>
        /// Values that are not strings, such as DBNull or numbers, become "".
        /// </summary>
        private string GetParentText(string valueMember)
        {
            return this.GetParentValue(valueMember) as string ?? string.Empty;
        }

        /// <summary>
        /// Reads a member from the parent: the grid's active row cell when the editor sits in a
        /// grid, or otherwise the current item of the editor's first data binding. Returns
        /// DBNull.Value when there is no active row, no binding, no current item or no such
        /// property.
        /// </summary>
        private object GetParentValue(string valueMember)
        {
            object obj = DBNull.Value;
            UltraGrid ultraGrid = this._searchUltraTextEditor.Parent as UltraGrid;
            if (ultraGrid != null)
            {
                if (ultraGrid.ActiveRow != null)
                    obj = ultraGrid.ActiveRow.Cells[valueMember].Value;
            }
            else if (this._searchUltraTextEditor.DataBindings.Count > 0)
            {
                Binding dataBinding = this._searchUltraTextEditor.DataBindings[0];
                BindingManagerBase instance = this._searchUltraTextEditor.BindingContext[dataBinding.DataSource, dataBinding.BindingMemberInfo.BindingPath];
                if (instance.Position >= 0)
                {
                    PropertyDescriptor propertyDescriptor = instance.GetItemProperties().Find(valueMember, true);
                    if (propertyDescriptor != null)
                        obj = propertyDescriptor.GetValue(instance.Current);
                }
            }
            return obj;
        }

        /// <summary>
        /// Relays the drop-down's layout initialization to this object's InitializeLayout
        /// subscribers, with the original sender.
        /// </summary>
        protected internal void OnInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            InitializeLayoutEventHandler initializeLayout = this.InitializeLayout;
            if (initializeLayout == null)
                return;
            initializeLayout(sender, e);
        }

        /// <summary>
        /// Relays paged row initialization from the search results to subscribers, with the
        /// original sender.
        /// </summary>
        protected internal void OnInitializeRowPaged(object sender, SearchResultsControl.InitializeRowPagedEventArgs e)
        {
            SearchResultsControl.InitializeRowPagedEventHandler rowPagedEventHandler = this.InitializeRowPaged;
            if (rowPagedEventHandler == null)
                return;
            rowPagedEventHandler(sender, e);
        }

        /// <summary>
        /// In memory, this is true when the drop-down list has rows. Otherwise the auto-completer
        /// decides.
        /// </summary>
        internal bool HasDataToSelect()
        {
            if (this.UseInMemoryData())
            {
                this.EnsureWeHaveADropDown();
                return this._dropDownList.Rows.Count > 0;
            }
            return this._autoCompleter.HasData();
        }

        /// <summary>
        /// Steps to the previous or next row, or a page at a time, in the drop-down search filter.
        /// The first call fixes the display mode: a text equal to the description and different
        /// from the id selects description mode (Text "Apple", description "Apple", id "A1" gives
        /// false); anything else selects id mode. The row is applied through UpdateMatchData. Then
        /// both editors get the text fully selected, the editor is told the key changed, Reset
        /// clears the remembered auto-complete text, and the row-selected event fires.
        /// </summary>
        public void SelectNeighboringKeyValue(bool selectPreviousKey, bool pageJump = false)
        {
            if (_usingId == null)
            {
                if (Text == _description && Text != _id)
                    _usingId = false;
                else
                    _usingId = true;
            }
            SearchEditorWithText editor = _searchUltraTextEditor.DroppedDownSearchEditorWithText ?? _searchUltraTextEditor.SearchEditorWithText;
            if (editor == null)
                return;
            // The current key and child key member let the filter find the row to step from.
            var neighboringRow = editor.DropDownSearchFilter.SelectNeighboringKeyValue(selectPreviousKey, pageJump, Key, _childKeyMember, editor.PrepareForDropDownUsage);
            if (neighboringRow == null)
                return;
            var matchData = (DataRow)null;
            UpdateMatchData(matchData, neighboringRow);
            if (KeyChanged != null)
                KeyChanged(this, EventArgs.Empty);
            _searchUltraTextEditor.Text = Text;
            _searchUltraTextEditor.SelectAll();
            editor.TextBox.Text = Text;
            editor.TextBox.SelectAll();
            _searchUltraTextEditor.OnKeyChanged(EventArgs.Empty);
            // Clears the remembered text so that typing after a step is not compared with older
            // typed text.
            Reset();
            _searchUltraTextEditor.FireRowSelectedWithGridRow(neighboringRow);
        }
    }
}
