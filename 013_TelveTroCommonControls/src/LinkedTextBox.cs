/*
 * Shows a list of chosen records as semicolon-separated text in a single-line rich text box, and
 * keeps that text in step with a bound list. `_selectedArray` holds one entry per segment, in text
 * order: the ValueMember value of a matched item, or a PlaceHolder for text that has not been
 * resolved. Each user edit runs TextChanged, then UpdatedSelected, which lines the segments up
 * against the earlier selection and resolves the changed ones, either directly or by queuing them
 * for the auto-completer. MatchFound then resolves the queued placeholders one at a time, and
 * UpdateTextFonts underlines the segments that count as links. `_inTextChanged` stops the
 * control's own text and selection changes from being parsed again. BindData must be called before
 * anything that reads List.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Collections;
using TelveTro.Common;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;

namespace TelveTro.Common.Controls
{
   public class LinkedTextBox : System.Windows.Forms.UserControl
   {
      /// <summary>
      /// Both fonts are built from the rich text box's font. The underline font marks segments that
      /// IsLink accepts, and the regular font is used for everything else, including the caret
      /// position.
      /// </summary>
      private readonly System.Drawing.Font _fontUnderline;
      private readonly System.Drawing.Font _fontRegular;
      /// <summary>
      /// Lookups by segment index (IsLink, GetCurrentListValue, the double-click and popup
      /// handlers) expect entry i to describe the i-th semicolon-separated segment of the text.
      /// </summary>
      private ArrayList _selectedArray = new ArrayList();
      /// <summary>
      /// Holds the text length minus the selection length, recorded at the end of UpdateTextFonts.
      /// UpdatedSelected compares the current length with it: growth of exactly one character means
      /// a single keystroke, which allows a prefix (partial) match.
      /// </summary>
      private int _previousLength;
      private AutoComplete.IAutoCompleter _autoCompleter;
      private Expression _systemFilter;
      /// <summary>
      /// The item list from the most recent UpdatedSelected that queued auto-completions.
      /// MatchFound walks it to find the placeholder that is being resolved and the one to request
      /// next.
      /// </summary>
      private ArrayList _completingSelectedList;
      private bool _disableSelectionChanged;
      private object _dataSource;
      private string _dataMember;
      private string _displayMember;
      private string _valueMember;
      private bool _readOnly;
      private Type _onTheFlyControlType;
      /// <summary>
      /// When non-empty, TextChanged rejects any edit whose first segment, trimmed, no longer
      /// equals this text, and undoes that edit.
      /// </summary>
      private string _lockedBeginningText = string.Empty;
      /// <summary>
      /// Passed as the second argument of every AutoComplete request. AddItem binds it to true
      /// while it rewrites the text.
      /// </summary>
      private DynamicallyBindable<bool> _forceForgroundAutoComplete = new DynamicallyBindable<bool>(false);
      /// <summary>
      /// Re-entrancy guard. It is set while the control changes its own text, selection or fonts,
      /// so that the TextChanged and SelectionChanged handlers skip their work and the change is
      /// not parsed as user input.
      /// </summary>
      private bool _inTextChanged;
      private bool _allowAdd = true;
      private bool _allowEdit = true;
      private bool _allowDelete = true;

      /// <summary>
      /// Carries the bound list item that was found for the double-clicked link. It holds the item
      /// itself, not the stored value.
      /// </summary>
      public class LinkDoubleClickedEventArgs
      {
         public LinkDoubleClickedEventArgs(object item)
         {
            Item = item;
         }
         
         public object Item { get; set; }
      }

      public delegate void LinkDoubleClickedEventHandler (object sender, LinkDoubleClickedEventArgs args);

      public event LinkDoubleClickedEventHandler LinkDoubleClicked;
      public event EventHandler SelectionChanged;
      /// <summary>
      /// Raised for each candidate during lookups; a handler that sets Cancel makes FindItem skip
      /// that candidate and go on searching.
      /// </summary>
      public event ItemSelectionChangingHandler ItemSelectionChanging;
      public event ItemContextMenuPopupHandler ItemContextMenuPopup;
      /// <summary>
      /// Raised after an on-the-fly add, with whatever value the starter returned, which may be
      /// null.
      /// </summary>
      public event EditItemEventHandler ItemLoad;

      public LinkedTextBox()
      {
         // This call is required by the Windows.Forms Designer.
         InitializeComponent();

         // The fonts are created after InitializeComponent because they derive from the rich text
         // box's font, which exists only from that point.
         _fontUnderline = new Font(_richTextBox.Font, FontStyle.Underline);
         _fontRegular = new Font(_richTextBox.Font, FontStyle.Regular);

         _richTextBox.ContextMenu = _contextMenu;
         // A right-button MouseDown moves the caret and selects the segment under the pointer
         // before the context menu's Popup runs, so Popup sees that segment.
         _richTextBox.MouseDown += new MouseEventHandler(_richTextBox_MouseDown);
         _richTextBox.Validating += new System.ComponentModel.CancelEventHandler(_richTextBox_Validating);

         OnTheFlyStrings = new OnTheFlyStrings();
      }

      /// <summary>
      /// Assigning through the property subscribes MatchFound on the given auto-completer.
      /// </summary>
      public LinkedTextBox(AutoComplete.IAutoCompleter autoCompleter) : this()
      {
         AutoCompleter = autoCompleter;
      }

      #region Properties

      /// <summary>
      /// Read-only here; BindData sets it together with DataMember.
      /// </summary>
      public object DataSource
      {
       get { return _dataSource; }
      }

      public string DataMember
      {
         get { return _dataMember; }
      }

      [DefaultValue(null)]
      public string DisplayMember
      {
          get { return _displayMember; }
          set { _displayMember = value; }
      }

      [DefaultValue(null)]
      public string ValueMember
      {
          get { return _valueMember; }
          set { _valueMember = value; }
      }

      /// <summary>
      /// Rows of the bound list, reached through the currency manager. Throws ApplicationException
      /// until BindData has supplied a data source.
      /// </summary>
      public IList List
      {
         get { return CurrencyManager.List; }
      }

      [DefaultValue(false)]
      public bool ReadOnly
      {
         get { return _readOnly; }
         // The setter does nothing when the value is unchanged; otherwise it pushes the flag to
         // the text box and recolours the padding panel.
         set
         {
            if (value != _readOnly)
            {
               _readOnly = value;
               OnReadOnlyChanged();
            }
         }
      }

      [Category("Data")]
      [Bindable(false)]
      [Browsable(false)]
      [DefaultValue(null)]
      [Description("Gets/Sets the type of control to be used for on the fly edits.")]
      public Type OnTheFlyControlType
      {
         get { return _onTheFlyControlType; }
         set { _onTheFlyControlType = value; }
      }

      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public OnTheFlyStarter.CreateScreenDelegate CreateOnTheFlyScreenDelegate { get; set; }

      [Category("Behavior")]
      [DefaultValue(true)]
      [Description("Determines if new items can be added.")]
      public bool AllowAdd
      {
         get { return _allowAdd; }
         set { _allowAdd = value; }
      }

      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public OnTheFlyStrings OnTheFlyStrings { get; set; }

      [Category("Behavior")]
      [DefaultValue(false)]
      [Description("Determines if users can only use the backspace key, and cannot use any other keyboard key for input.")]
      public bool AllowDeleteOnly { get; set; }

      [Category("Behavior")]
      [DefaultValue(true)]
      [Description("Determines if items can be edited.")]
      public bool AllowEdit
      {
         get { return _allowEdit; }
         set { _allowEdit = value; }
      }

      [Category("Behavior")]
      [DefaultValue(true)]
      [Description("Determines if items can be deleted.")]
      public bool AllowDelete
      {
         get { return _allowDelete; }
         set { _allowDelete = value; }
      }

      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public AutoComplete.IAutoCompleter AutoCompleter
      {
         get { return _autoCompleter; }
         // The handler moves from the old auto-completer to the new one, so only the current one
         // can deliver matches. Assigning the same instance again changes nothing.
         set
         {
            if (_autoCompleter != value)
            {
               if (_autoCompleter != null)
               {
                  _autoCompleter.MatchFound -= _autoCompleter_MatchFound;
               }

               _autoCompleter = value;

               if (_autoCompleter != null)
               {
                  _autoCompleter.MatchFound += _autoCompleter_MatchFound;
               }
            }
         }
      }

      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public Expression SystemFilter
      {
         get { return _systemFilter; }
         // OnSystemFilterChanged dereferences the auto-completer, so AutoCompleter must be
         // assigned before this property is set.
         set
         {
            _systemFilter = value;
            OnSystemFilterChanged();
         }
      }

      /// <summary>
      /// Returns the whole text of the box, not just the highlighted part.
      /// </summary>
      public string SelectedText
      {
         get { return _richTextBox.Text; }
      }

      public MenuItem AddMenuItem
      {
         get { return _addMenuItem; }
      }
      #endregion

      #region Methods
      /// <summary>
      /// A null dataSource throws. A null or empty dataMember is allowed, in which case
      /// CurrencyManager looks up the binding by data source alone.
      /// </summary>
      public void BindData(object dataSource, string dataMember)
      {
         if (dataSource != null)
         {
            _dataSource = dataSource;
            _dataMember = dataMember;
         }
         else throw new ApplicationException("A valid DataSource and DataMember must be supplied before calling this method.");
      }

      /// <summary>
      /// For each element of selectedList, reads selectedValueMember (or the element itself when
      /// that is empty), finds the List item whose listValueMember equals it, and appends that
      /// item. Items already selected are excluded from the search, and PrivateSelectItem refuses
      /// values that are already stored, so selecting the same list twice adds nothing.
      /// </summary>
      public void SelectItemsFromList(IList selectedList, string selectedValueMember, string listValueMember)
      {
         bool selectionChanged = false;
         PropertyDescriptor selectedPropertyDescriptor = null;
         if (!string.IsNullOrEmpty(selectedValueMember))
         {
            // Goes through the control's BindingContext, so the control must be able to provide
            // one for selectedList.
            selectedPropertyDescriptor = this.BindingContext[selectedList].GetItemProperties().Find(selectedValueMember, true);
         }

         PropertyDescriptor listPropertyDescriptor = GetPropertyDescriptor(listValueMember);
         // Only int entries of `_selectedArray` are mapped back to items here, so placeholders
         // never block a match.
         ArrayList availableList = GetSelectedList(_selectedArray);

         foreach (object item in selectedList)
         {
            object value = GetValue(selectedPropertyDescriptor, item);
            // Null values are skipped; FindItem compares with propertyValue.Equals and needs a
            // non-null value.
            if (value != null)
            {
               object result = FindItem(List, listPropertyDescriptor, value, availableList);
               if (result != null)
               {
                  if (PrivateSelectItem(result))
                  selectionChanged = true;
               }
            }
         }
         // After a batch, the caret moves to the end, fonts are refreshed once, and
         // SelectionChanged is raised once instead of once per item.
         if (selectionChanged)
         {
            _richTextBox.Select(_richTextBox.Text.Length, 0);
            UpdateTextFonts();
            OnSelectionChanged();
         }
      }

      public void Clear()
      {
         // Unlocks first so that TextChanged, fired by emptying the text, does not reject the
         // change and undo it.
         UnlockBeginningText();
         _richTextBox.Text = String.Empty;
         _selectedArray.Clear();
      }

      /// <summary>
      /// Returns false, and leaves the text untouched, when the item's value is already in the
      /// selection.
      /// </summary>
      public bool SelectItem(object item)
      {
         bool selectionChanged = PrivateSelectItem(item);

         if (selectionChanged)
         {
            _richTextBox.Select(_richTextBox.Text.Length, 0);
            UpdateTextFonts();
            OnSelectionChanged();
         }

         return selectionChanged;
      }

      /// <summary>
      /// Returns the bound items for the int values in the selection, in selection order.
      /// Placeholders, non-int values and values no longer present in List are left out. The result
      /// is a new array, so changing it does not change the control.
      /// </summary>
      public IList GetSelected()
      {
         ArrayList subset = GetSelectedList(_selectedArray);

         object[] selected = new object[subset.Count];
         subset.CopyTo(selected);

         return selected;
      }

      /// <summary>
      /// Returns only the int entries, so unresolved placeholders and values of other types are not
      /// included.
      /// </summary>
      public System.Collections.Generic.ICollection<int> GetSelectedValues()
      {
         ArrayList list = new ArrayList();
         foreach (object value in _selectedArray)
         {
            if (value is int) list.Add(value);
         }
         int[] selected = new int[list.Count];
         list.CopyTo(selected);
         return selected;
      }

      public string GetError()
      {
         // Resolved placeholders are stored as their value by GetSelectedArray, so any PlaceHolder
         // found here is an unresolved one; only a non-empty one counts as an error.
         foreach (object item in _selectedArray)
         {
            PlaceHolder placeHolder = item as PlaceHolder;
            if (placeHolder != null)
            {
               if (placeHolder.Text.Length > 0)
               {
                  return ControlStrings.LinkedTextBox_InvalidEntryError;
               }
            } 
         }
         // An empty string means every segment resolved, or the only unresolved ones are empty.
         return string.Empty;
      }

      public void LockBeginningText()
      {
         // Takes the whole current text. TextChanged later compares it only with the first trimmed
         // segment.
         _lockedBeginningText = _richTextBox.Text;
      }

      public void UnlockBeginningText()
      {
         _lockedBeginningText = string.Empty;
      }

      protected virtual void OnItemContextMenuPopup(ItemContextMenuPopupEventArgs e)
      {
         if (ItemContextMenuPopup != null)
         {
            ItemContextMenuPopup(this, e);
         }
      }

      #endregion

      #region Properties and properties delegates

      private CurrencyManager CurrencyManager
      {
         get
         {
            if (_dataSource == null)
            {
               throw new ApplicationException("A valid DataSource must be supplied before calling this method.");
            }

            // With a data member, the manager comes from the (source, member) pair; otherwise it
            // comes from the source alone.
            if (!string.IsNullOrEmpty(_dataMember))
            {
               return (CurrencyManager)BindingContext[_dataSource, _dataMember];
            }
            else return (CurrencyManager)BindingContext[_dataSource];
         }
      }

      [DefaultValue(false)]
      public bool DisableSelectionChanged
      {
         get { return _disableSelectionChanged; }
         // Only suppresses raising SelectionChanged; `_selectedArray` and the text are still
         // updated.
         set { _disableSelectionChanged = value; }
      }

      private void OnReadOnlyChanged()
      {
         _richTextBox.ReadOnly = _readOnly;
         // The panel's background is copied from the text box, so the area around the text follows
         // the read-only colour change.
         _paddingPanel.BackColor = _richTextBox.BackColor;
      }

      private void OnLinkDoubleClicked(object linkItem)
      {
         if (LinkDoubleClicked != null) LinkDoubleClicked(this, new LinkDoubleClickedEventArgs(linkItem));
      }

      protected virtual void OnSelectionChanged()
      {
         if (!_disableSelectionChanged && SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
      }

      private void OnSystemFilterChanged()
      {
         // A null filter clears the auto-completer's filter. Otherwise the filter restricts the
         // auto-completer's table and keeps only its primary key field.
         if ((object)_systemFilter == null)
         {
            _autoCompleter.SystemFilter = null;
         }
         else
         {
            TableReference tableRef = new TableReference(_autoCompleter.TableName);
            _autoCompleter.SystemFilter = tableRef.Restrict(_systemFilter).DropAllBut(
               new FieldReference(_autoCompleter.PrimaryKeyName));
         }
      }

      /// <summary>
      /// Returns null for a null or empty name. A lookup that returns null makes GetValue fall back
      /// to the item itself. Find is called with ignoreCase true.
      /// </summary>
      private PropertyDescriptor GetPropertyDescriptor(string name)
      {
         PropertyDescriptor propertyDescriptor = null;

         if (!string.IsNullOrEmpty(name))
         {
            propertyDescriptor = CurrencyManager.GetItemProperties().Find(name, true);
         }

         return propertyDescriptor;
      }

      private static object GetValue(PropertyDescriptor propertyDescriptor, object item)
      {
         // Without a descriptor, the item is its own value, so an unbound list of plain values
         // still works.
         if (propertyDescriptor == null) return item;

         // A DataRow is read by column name instead of through the descriptor, so descriptors
         // taken from the bound list also work for raw DataRow items.
         DataRow dataRow = item as DataRow;
         if (dataRow != null)
      {
         return dataRow[propertyDescriptor.Name];
      }
         else return propertyDescriptor.GetValue(item);
      }

      /// <summary>
      /// A placeholder shows its own text. Any other item shows its DisplayMember value converted
      /// with the current formatter culture, or the item itself when no DisplayMember is set.
      /// </summary>
      private string GetItemText(object item)
      {
         PlaceHolder placeHolder = item as PlaceHolder;
         if (placeHolder != null)
         {
            return placeHolder.Text;
         }
         else return Convert.ToString(GetValue(GetPropertyDescriptor(_displayMember), item), Formatter.CurrentCulture);
      }

      /// <summary>
      /// A placeholder yields its Value, which is null while unresolved; other items yield their
      /// ValueMember value. A null item gives null.
      /// </summary>
      private object GetItemValue(object item)
      {
         PlaceHolder placeHolder = item as PlaceHolder;
         if (placeHolder != null)
         {
            return placeHolder.Value;
         }

         PropertyDescriptor propertyDescriptor = GetPropertyDescriptor(_valueMember);
         object result = null;
         if (item != null) result = GetValue(propertyDescriptor, item);

         return result;
      }

      /// <summary>
      /// Each caller passes the candidate item itself. The result is true when nobody is
      /// subscribed; otherwise it is the negation of the handler's Cancel.
      /// </summary>
      private bool ItemSelectionAllowed(object itemValue)
      {
         if (ItemSelectionChanging != null)
         {
            ItemSelectionChangingEventArgs args = new ItemSelectionChangingEventArgs(itemValue);
            ItemSelectionChanging(this, args);
            return !args.Cancel;
         }
         else return true;
      }

      private void OnItemLoad(object itemValue)
      {
         if (ItemLoad != null)
         {
            EditExistingItemEventArgs args = new EditExistingItemEventArgs(itemValue);
            ItemLoad(this, args);
         }
      }

      /// <summary>
      /// Considers only PlaceHolder entries, and only when the descriptor is the DisplayMember
      /// descriptor (ordinal name comparison). Text is compared with the culture's default,
      /// case-sensitive comparison, and the first allowed match is returned.
      /// </summary>
      private object FindPlaceHolderItem(IList list, MemberDescriptor propertyDescriptor, object propertyValue)
      {
         CompareInfo compareInfo = Formatter.CurrentCulture.CompareInfo;
         string value = Convert.ToString(propertyValue, Formatter.CurrentCulture);

         foreach (object item in list)
         {
            PlaceHolder itemPlaceHolder = item as PlaceHolder;
            if (itemPlaceHolder == null) continue;

            if (compareInfo.Compare(propertyDescriptor.Name, _displayMember, CompareOptions.Ordinal) == 0)
            {
               if (compareInfo.Compare(value, itemPlaceHolder.Text) == 0)
               {
                  if (ItemSelectionAllowed(item)) return item;
               }
            }
         }
         return null;
      }

      /// <summary>
      /// Matches by stored value. Placeholders can match only when the descriptor is the
      /// DisplayMember one and their text equals the value converted to text; other items match
      /// through Equals on the descriptor value and must not be in excludeList. Returns the first
      /// match that ItemSelectionChanging allows, or null.
      /// </summary>
      private object FindItem(IList list, PropertyDescriptor propertyDescriptor, object propertyValue, IList excludeList)
      {
         CompareInfo compareInfo = Formatter.CurrentCulture.CompareInfo;
         string value = Convert.ToString(propertyValue, Formatter.CurrentCulture);

         foreach (object item in list)
         {
            PlaceHolder itemPlaceHolder = item as PlaceHolder;
            if (itemPlaceHolder != null)
            {
               if (compareInfo.Compare(propertyDescriptor.Name, _displayMember, CompareOptions.Ordinal) == 0)
               {
                  if (compareInfo.Compare(value, itemPlaceHolder.Text) == 0)
                  {
                     if (ItemSelectionAllowed(item)) return item;
                  }
               }
            }
            else // Matching the value member.
            {
               object itemPropertyValue = GetValue(propertyDescriptor, item);
               // Equals on boxed values needs matching types: a boxed int 5 does not equal a boxed
               // long 5, so the stored value must have the same type as the column.
               if (propertyValue.Equals(itemPropertyValue))
               {
                  if (excludeList == null || excludeList.IndexOf(item) < 0)
                  {
                     if (ItemSelectionAllowed(item)) return item;
                  }
               }
            }
         }
         return null;
      }

      /// <summary>
      /// Matches by display text and ignores case. With exactMatch the whole text must be equal;
      /// otherwise the item text only has to start with propertyValue. Items whose display value is
      /// not a string never match.
      /// </summary>
      private object FindItem(IList list, 
         PropertyDescriptor propertyDescriptor, string propertyValue, IList excludeList, 
         bool exactMatch)
      {
         CompareInfo compareInfo = Formatter.CurrentCulture.CompareInfo;
         foreach (object item in list)
         {
            PlaceHolder itemPlaceHolder = item as PlaceHolder;
            if (itemPlaceHolder != null)
            {
               if (compareInfo.Compare(propertyDescriptor.Name, _displayMember, CompareOptions.Ordinal) == 0)
               {
                  if (compareInfo.Compare(propertyValue, itemPlaceHolder.Text, CompareOptions.IgnoreCase) == 0)
                  {
                     if (ItemSelectionAllowed(item)) return item;
                  }
               }
            }
            else // Matching the display member.
            {
               bool match = false;
               string itemPropertyValue = GetValue(propertyDescriptor, item) as string;
               if (itemPropertyValue != null)
               {
                  if (exactMatch)
                  {
                     match = compareInfo.Compare(itemPropertyValue, propertyValue, CompareOptions.IgnoreCase) == 0;
                  }
                  else
                  {
                     // The length check matters because IsPrefix with an empty prefix is true for
                     // every string, so an empty segment would otherwise match the first item.
                     match = (propertyValue.Length > 0)
                        && compareInfo.IsPrefix(itemPropertyValue, propertyValue, CompareOptions.IgnoreCase);
                  }
               }
               if (match)
               {
                  if (excludeList == null || excludeList.IndexOf(item) < 0)
                  {
                     if (ItemSelectionAllowed(item)) return item;
                  }
               }
            }
         }
         return null;
      }

      /// <summary>
      /// Maps a character position to the index of the segment that contains it, counting each
      /// semicolon as part of the segment before it. For "Ann; Bob": positions 0–3 give 0,
      /// positions 4–8 give 1, and any position past 8 gives -1.
      /// </summary>
      private static int FindListPosition(string text, int textPosition)
      {
         string[] texts = text.Split(';');
         int index = 0;
         for (int i = 0; i < texts.Length; i++)
         {
            string listText = texts[i];
            index += listText.Length + 1;
            if (index > textPosition)
            {
               return i;
            }
         }
         return -1;
      }

      private bool PrivateSelectItem(object item)
      {
         bool selectionChanged = false;
         object itemValue = GetItemValue(item);

         // A value already in the selection is refused, so each value appears once. The item's
         // text is appended under the guard so that TextChanged does not reparse it.
         if (_selectedArray.IndexOf(itemValue) < 0 && _selectedArray.Add(itemValue) >= 0)
         {
            _inTextChanged = true;
            try
            {
               AppendText(GetItemText(item));
            }
            finally
            {
               _inTextChanged = false;
            }
            selectionChanged = true;
         }
         return selectionChanged;
      }

      /// <summary>
      /// The "; " separator is written only between entries. Starting from "Ann", appending "Bob"
      /// gives "Ann; Bob"; starting from empty, it gives "Bob".
      /// </summary>
      private void AppendText(string text)
      {
         if (_richTextBox.Text.Length > 0)
         {
            _richTextBox.AppendText("; ");
         }
         _richTextBox.AppendText(text);
      }

      /// <summary>
      /// True for stored values and for placeholders resolved to a non-null, non-DBNull value.
      /// False for unresolved placeholders and for indexes out of range, including the -1 that
      /// FindListPosition can return.
      /// </summary>
      private bool IsLink(int listIndex)
      {
         if (listIndex >= 0 && listIndex < _selectedArray.Count)
         {
            PlaceHolder placeHolder = _selectedArray[listIndex] as PlaceHolder;
            return placeHolder == null || placeHolder.Value != null && !placeHolder.Value.Equals(DBNull.Value);
         }
         else return false;
      }

      /// <summary>
      /// Resets the whole text to the regular font, then underlines each segment that IsLink
      /// accepts. Afterwards it restores the user's selection and records `_previousLength`.
      /// </summary>
      private void UpdateTextFonts()
      {
         int selectionStart = _richTextBox.SelectionStart;
         int selectionLength = _richTextBox.SelectionLength;

         _inTextChanged = true;
         try
         {
            _richTextBox.SelectAll();
            _richTextBox.SelectionFont = _fontRegular;

            string[] texts = _richTextBox.Text.Split(';');
            int index = 0;

            foreach (string listText in texts)
            {
               string text = listText.Trim();
               // The search starts at the end of the previous match, so two segments with the same
               // text map to successive occurrences instead of both finding the first one.
               index = _richTextBox.Text.IndexOf(text, index, StringComparison.CurrentCulture);
               if (index >= 0)
               {
                  if (IsLink(FindListPosition(_richTextBox.Text, index)))
                  {
                     _richTextBox.Select(index, text.Length);
                     _richTextBox.SelectionFont = _fontUnderline;
                  }
                  index += text.Length;
               }
            }
         }
         finally
         {
            _inTextChanged = false;

            _richTextBox.Select(selectionStart, selectionLength);
            // A collapsed caret is given the regular font so that characters typed right after a
            // link are not underlined.
            if (selectionLength == 0)
            {
               _richTextBox.SelectionFont = _fontRegular;
            }
            _previousLength = _richTextBox.Text.Length - _richTextBox.SelectionLength;
         }
      }

      private int SelectCurrentLink(bool selectUnLinkedText)
      {
         return SelectCurrentLink(selectUnLinkedText, _richTextBox.SelectionStart, _richTextBox.SelectionLength);
      }

      /// <summary>
      /// Widens the given range outward to the nearest semicolons and returns the segment text with
      /// separators trimmed. tokenStart is moved to the segment's first character; tokenEnd stays
      /// at the closing semicolon or at the end of the text. For "Ann; Bob" with the caret at 6, it
      /// returns "Bob" with tokenStart 5 and tokenEnd 8.
      /// </summary>
      private string GetCurrentLinkInfo(int start, int length, out int tokenStart, out int tokenEnd)
      {
         tokenStart = start;
         tokenEnd = start + length;

         string text = _richTextBox.Text;
         if (tokenEnd > text.Length) tokenEnd = text.Length;

         if (start > 0)
         {
            // With a caret, the scan starts at the character before it, so a caret right after a
            // segment belongs to that segment. In "Ann; Bob" with the caret at 3, starting at 3
            // would stop at once on ";" and give an empty token; starting at 2 gives "Ann".
            if (length <= 0) tokenStart = start - 1;
            for (; tokenStart > 0; tokenStart--)
            {
               if (text.Substring(tokenStart, 1) == ";") break;
            }
         }

         if (tokenEnd < text.Length)
         {
            for (; tokenEnd < text.Length; tokenEnd++)
            {
               if (text.Substring(tokenEnd, 1) == ";") break;
            }
         }

         string token = text.Substring(tokenStart, tokenEnd - tokenStart);
         string trimedToken = token.Trim(new char[] { ';', ' ' });
         // tokenStart is moved past the leading "; " so that it points at the first character of
         // the trimmed text.
         int offset = token.IndexOf(trimedToken, StringComparison.CurrentCulture);
         tokenStart += offset;

         return trimedToken;
      }

      /// <summary>
      /// Selects the whole segment around the given range. If it is a link, it is underlined and
      /// its index returned. Otherwise the original selection is restored unless selectUnLinkedText
      /// is set, and the index is still returned. -1 means no segment was chosen.
      /// </summary>
      private int SelectCurrentLink(bool selectUnLinkedText, int start, int length)
      {
         int tokenStart;
         int tokenEnd;
         string trimmedText = GetCurrentLinkInfo(start, length, out tokenStart, out tokenEnd);
         int position = -1;

         // For a caret, the segment is chosen only when the caret is strictly inside it. In "Ann;
         // Bob", carets at 6 or 7 select "Bob", while carets at 5 (before "B") or 8 (after "b")
         // select nothing. A one-character range at any position of a segment selects that
         // segment.
         if (length != 0 && tokenStart != start + length || tokenStart < start && tokenEnd != start)
         {
            if (trimmedText.Length > 0 && tokenStart + trimmedText.Length + 1 > start)
            {
               _richTextBox.Select(tokenStart, trimmedText.Length);
               // The guard keeps SelectionChanged from resetting the font while this method
               // switches fonts and restores the selection.
               _inTextChanged = true;
               try
               {
                  position = FindListPosition(_richTextBox.Text, tokenStart);
                  if (IsLink(position))
                  {
                     _richTextBox.SelectionFont = _fontUnderline;
                     return position;
                  }
                  else
                  {
                     _richTextBox.SelectionFont = _fontRegular;
                     if (!selectUnLinkedText)
                     {
                        _richTextBox.Select(start, length);
                     }
                  }
               }
               finally
               {
                  _inTextChanged = false;
               }
            }
         }
         return position;
      }

      /// <summary>
      /// Reconciles the text with the selection. Segments that still equal the earlier items are
      /// matched from the front, then from the back. Only the segments in between are resolved
      /// again: first against the earlier items that were not matched, then against the whole list
      /// or the auto-completer. The result replaces `_selectedArray`.
      /// </summary>
      private void UpdatedSelected()
      {
         CompareInfo compareInfo = Formatter.CurrentCulture.CompareInfo;
         string finalText = string.Empty;
         string originalText = string.Empty;
         // Placeholders are not in this list, so a segment that was a placeholder stops the
         // forward and backward matching and is resolved again.
         ArrayList availableList = GetSelectedList(_selectedArray);
         ArrayList newSelectedList = new ArrayList();
         bool autoCompletePending = false;

         if (_richTextBox.Text.Length > 0)
         {
            // Find the currently selected item in the list.
            int tokenStart;
            int tokenEnd;
            // Finds the segment under the caret, which is the only one allowed a prefix match and
            // the only one whose typed text may be replaced by the full item text.
            GetCurrentLinkInfo(_richTextBox.SelectionStart, _richTextBox.SelectionLength, out tokenStart, out tokenEnd);
            int currentListIndex = FindListPosition(_richTextBox.Text, tokenStart);

            // Get a list of all the values.
            string[] texts = _richTextBox.Text.Split(';');

            // Iterate over the values.
            int start = 0;
            for (; start < texts.Length; start++)
            {
               string text = texts[start].Trim();
               // Stops at the first segment that has no earlier item or whose text no longer
               // matches.
               if (start >= availableList.Count) break; // Off the end of the list or actual text.
               object item = availableList[start];
               string itemText = GetItemText(item);
               if (compareInfo.Compare(text, itemText) != 0) break;
               newSelectedList.Add(item);
            }

            // end walks the segments backwards and end1 walks the earlier items backwards. Items
            // matched this way are inserted at end2, just after the forward matches, so they stay
            // in order. For earlier items [Ann, Bob, Cy] and text "Ann; Bobb; Cy", Ann matches
            // forwards, Cy matches backwards, and only "Bobb" at index 1 is left to resolve.
            int end = texts.Length - 1;
            int end1 = availableList.Count - 1;
            int end2 = newSelectedList.Count;
            for (; end > start && end1 >= 0; end--, end1--)
            {
               string text = texts[end].Trim();
               object item = availableList[end1];
               string itemText = GetItemText(item);
               if (compareInfo.Compare(text, itemText) != 0) break;
               newSelectedList.Insert(end2, item);
            }

            // start points to the first non-matched forwards text.
            // end points to the first non-matched backwards text.
            if (start <= end)
            {
               ArrayList itemList;
               if (start <= end1)
               {
                  // The earlier items that neither end matched are tried first, each once, so a
                  // segment that was only retyped keeps its item.
                  itemList = availableList.GetRange(start, 1 + end1 - start);
               }
               else
               {
                  itemList = new ArrayList();
               }
               PropertyDescriptor displayPropertyDescriptor = GetPropertyDescriptor(_displayMember);

               bool textRemoved = false;
               // With a caret, this is the character just before it; when that character is a
               // space or a semicolon, the current segment is not treated as being typed into.
               int selectionEnd = _richTextBox.SelectionStart + _richTextBox.SelectionLength - 1;
               if (selectionEnd > 0)
               {
                  textRemoved = _richTextBox.Text.Substring(selectionEnd, 1).IndexOfAny(new char[] { ' ', ';' }) >= 0;
               }

               for (int index = start; index <= end; index++)
               {
                  string text = texts[index].Trim();
                  object item = FindItem(itemList, displayPropertyDescriptor, text, newSelectedList, true);
                  if (item != null)
                  {
                     itemList.Remove(item); // Only match each item once.
                  }
                  else // Create a place holder.
                  {
                     // Prefix matching is allowed only when exactly one character was added since
                     // the last font update, that character is not a separator, and this is the
                     // segment under the caret. For example, typing "B" at the end of "Ann; "
                     // makes "B" a partial match.
                     bool partialMatch = _richTextBox.Text.Length - _previousLength == 1 && !textRemoved
                        && index == currentListIndex;
                     // With an auto-completer, every non-empty unresolved segment becomes a
                     // pending placeholder. It is resolved later, one at a time, by MatchFound.
                     if (_autoCompleter != null && text.Length > 0)
                     {
                        item = new PlaceHolder(text)
                                  {
                                      IsAutoCompletePending = true,
                                      PartialMatch = partialMatch
                                  };
                        autoCompletePending = true;
                     }
                     else
                     {
                        // Without an auto-completer, the whole list is searched by display text: a
                        // prefix match for the segment being typed, an exact match otherwise.
                        // Items already in newSelectedList are excluded.
                        item = FindItem(List, displayPropertyDescriptor, text, newSelectedList, !partialMatch);
                        if (item == null)
                        {
                           item = new PlaceHolder(text);
                        }
                     }
                  }

                  // Remembers the resolved text of the segment under the caret, so that the typed
                  // text can be replaced by the item's full display text, for example "ap" by
                  // "Apple".
                  if (!(item is PlaceHolder) && index == currentListIndex)
                  {
                     finalText = GetItemText(item);
                     originalText = text;
                  }
                  // Inserting at the segment index puts the middle items before the backward
                  // matches and keeps the list in text order.
                  newSelectedList.Insert(index, item);
               }
            }
         }
         // While completions are pending, the placeholders are published and the first request is
         // started; text rewriting and the font update are left to the MatchFound chain.
         if (autoCompletePending)
         {
            _selectedArray = GetSelectedArray(newSelectedList);
            OnSelectionChanged();

            // Start new auto complete.
            _completingSelectedList = newSelectedList;
            StartNextAutoComplete(_completingSelectedList);
            return;
         }
         _selectedArray = GetSelectedArray(newSelectedList);
         // The text is rewritten only when the resolved text differs under the culture's
         // case-sensitive comparison, so typing "apple" for "Apple" is corrected, while typing
         // "Apple" leaves the text as it is.
         if (finalText.Length > 0 && compareInfo.Compare(finalText, originalText) != 0)
         {
            UpdateText(originalText, finalText);
         }
         OnSelectionChanged();
      }

      /// <summary>
      /// Replaces matchingText in the box with the full text. It looks for the last occurrence
      /// before the caret first, then for the next occurrence starting one match length before the
      /// caret.
      /// </summary>
      private void UpdateText(string matchingText, string insertAutoCompleteText)
      {
         int selectionStart = _richTextBox.SelectionStart;
         int selectionLength = _richTextBox.SelectionLength;

         int replaceIndex = _richTextBox.Text.Substring(0, selectionStart).LastIndexOf(matchingText,
                                                                                       StringComparison.CurrentCulture);
         if (replaceIndex < 0)
         {
            int searchStart = Math.Max(0, selectionStart - matchingText.Length);
            replaceIndex = _richTextBox.Text.Substring(searchStart).IndexOf(matchingText, StringComparison.CurrentCulture);
            if (replaceIndex >= 0) replaceIndex += searchStart;
         }
         if (replaceIndex >= 0)
         {
            int listEnd = replaceIndex + matchingText.Length;
            int lengthDelta = insertAutoCompleteText.Length - matchingText.Length;

            _richTextBox.Text = _richTextBox.Text.Substring(0, replaceIndex)
               + insertAutoCompleteText
               + _richTextBox.Text.Substring(listEnd, _richTextBox.Text.Length - listEnd);

            // When the replaced text ended at the caret, only the added tail is selected, so
            // further typing overwrites it. For "Ann; Ap" with the caret at 7, replacing "Ap" with
            // "Apple" gives "Ann; Apple" with "ple" selected (7, 3).
            if (listEnd == selectionStart)
            {
               // Select just the auto complete insert text.
               _richTextBox.Select(selectionStart, lengthDelta);
            }
            else
            {
               // Select the original selection (that which follow the list.
               _richTextBox.Select(selectionStart + lengthDelta, selectionLength);
            }

            if (_richTextBox.SelectionLength <= 0)
            {
               _richTextBox.SelectionFont = _fontRegular;
            }
         }
      }

      /// <summary>
      /// Requests completion for the first pending placeholder. MatchFound calls back into this
      /// method, so placeholders are resolved one after another. Fonts are refreshed once nothing
      /// is left pending.
      /// </summary>
      private void StartNextAutoComplete(ArrayList newSelectedList)
      {
         PlaceHolder placeHolder = FindNextAutoComplete(newSelectedList);
         if (placeHolder != null)
         {
            _autoCompleter.AutoComplete(placeHolder.Text, _forceForgroundAutoComplete.Value);
         }
         else
         {
            UpdateTextFonts();
         }
      }

      /// <summary>
      /// Returns the first pending placeholder in list order, or null.
      /// </summary>
      private static PlaceHolder FindNextAutoComplete(ArrayList newSelectedList)
      {
         foreach (object item in newSelectedList)
         {
            PlaceHolder placeHolder = item as PlaceHolder;
            if (placeHolder != null && placeHolder.IsAutoCompletePending)
            {
               return placeHolder;
            }
         }
         return null;
      }

      /// <summary>
      /// Maps stored int values back to list items through ValueMember. Entries that are not ints,
      /// and ints with no matching item, are dropped, so positions in the result match segment
      /// indexes only when every entry is a found int.
      /// </summary>
      private ArrayList GetSelectedList(ArrayList selectedArray)
      {
         ArrayList list = new ArrayList();
         PropertyDescriptor valueDescriptor = GetPropertyDescriptor(_valueMember);
         foreach (object value in selectedArray)
         {
            if (value is int)
            {
               object item = FindItem(List, valueDescriptor, value, null);
               if (item != null) list.Add(item);
            }
         }
         return list;
      }

      /// <summary>
      /// Converts items into stored entries: a resolved placeholder becomes its value, an
      /// unresolved one is kept as the PlaceHolder, and any other item becomes its ValueMember
      /// value. Items whose value is null are left out.
      /// </summary>
      private ArrayList GetSelectedArray(ArrayList selectedList)
      {
         ArrayList list = new ArrayList(selectedList.Count);
         foreach (object item in selectedList)
         {
            PlaceHolder itemPlaceHolder = item as PlaceHolder;
            if (itemPlaceHolder != null)
            {
               if (itemPlaceHolder.Value != null && !itemPlaceHolder.Value.Equals(DBNull.Value))
               {
                  list.Add(itemPlaceHolder.Value);
               }
               else
               {
                  list.Add(item);
               }
            }
            else
            {
               object value = GetItemValue(item);
               if (value != null)
               {
                  list.Add(value);
               }
            }
         }
         return list;
      }

      /// <summary>
      /// Gives the stored value of the segment at the caret, cast to int, or 0 when that segment is
      /// not a link.
      /// </summary>
      private int GetCurrentListValue()
      {
         int value = 0;
         int listIndex = FindListPosition(_richTextBox.Text, _richTextBox.SelectionStart);
         if (IsLink(listIndex))
         {
            value = (int)_selectedArray[listIndex];
         }
         return value;
      }

      private OnTheFlyStarter GetOnTheFlyStarter()
      {
         OnTheFlyStarter.CreateScreenDelegate onTheFlyDelegate = CreateOnTheFlyScreenDelegate;
         // A screen-creating delegate, when set, takes precedence over OnTheFlyControlType.
         return onTheFlyDelegate != null
            ? new OnTheFlyStarter(onTheFlyDelegate)
            : new OnTheFlyStarter(_onTheFlyControlType);
      }

      /// <summary>
      /// Runs the on-the-fly add seeded with itemText and raises ItemLoad with the returned value.
      /// If an unresolved placeholder has that text, its segment is selected and replaced by the
      /// new item's text. Otherwise the new text goes after the current selection, preceded by "; "
      /// when the selection does not start at position 0.
      /// </summary>
      private void AddItem(string itemText)
      {
         OnTheFlyStarter starter = GetOnTheFlyStarter();

         object itemValue = starter.AddOnTheFly(this, _valueMember, itemText);
         OnItemLoad(itemValue);

         bool eatText = false;
         PropertyDescriptor displayPropertyDescriptor = GetPropertyDescriptor(_displayMember);

         if (itemText.Length > 0)
         {
            // Unresolved placeholders are stored as PlaceHolder objects in `_selectedArray`, so
            // they can be found there by text.
            object placeHolder = FindPlaceHolderItem(_selectedArray, displayPropertyDescriptor, itemText);
            if (placeHolder != null)
            {
               SelectCurrentLink(true, _richTextBox.SelectionStart, 1);
               // The placeholder is removed before the text changes, so the reparse that follows
               // does not see it.
               _selectedArray.Remove(placeHolder);
               eatText = true;
            }
         }

         string newText = string.Empty;
         // When no value comes back or the value is not found in List, newText stays empty.
         if (itemValue != null)
         {
            PropertyDescriptor valueDescriptor = GetPropertyDescriptor(_valueMember);
            object item = FindItem(List, valueDescriptor, itemValue, null);
            if (item != null)
            {
               newText = GetItemText(item);
            }
         }

         int selectionStart;
         int selectionEnd;
         if (eatText)
         {
            selectionStart = _richTextBox.SelectionStart;
            selectionEnd = _richTextBox.SelectionStart + _richTextBox.SelectionLength;
         }
         else
         {
            selectionStart = _richTextBox.SelectionStart + _richTextBox.SelectionLength;
            selectionEnd = selectionStart;
            if (selectionStart > 0) newText = "; " + newText;
         }

         // The text is rewritten with the flag bound to true, so the auto-completion started by
         // the resulting TextChanged is requested with true.
         using (_forceForgroundAutoComplete.BoundTo(true))
         {
            _richTextBox.Text = _richTextBox.Text.Substring(0, selectionStart)
             + newText
             + _richTextBox.Text.Substring(selectionEnd, _richTextBox.Text.Length - selectionEnd);
         }

         // The new item's text is selected without the "; " prefix.
         if (newText.StartsWith("; ", false, Formatter.CurrentCulture))
         {
            _richTextBox.Select(selectionStart + 2, newText.Length - 2);
         }
         else
         {
            _richTextBox.Select(selectionStart, newText.Length);
         }
      }

      /// <summary>
      /// Runs the on-the-fly edit. When it reports success, the item is read again by ValueMember,
      /// and the segment's text is replaced if the item's display text has changed, for example
      /// after a rename.
      /// </summary>
      private void EditItem(int itemValue)
      {
         OnTheFlyStarter starter = GetOnTheFlyStarter();

         if (starter.EditOnTheFly(this, _valueMember, itemValue))
         {
            PropertyDescriptor displayPropertyDescriptor = GetPropertyDescriptor(_valueMember);
            object item = FindItem(List, displayPropertyDescriptor, itemValue, null);
            if (item != null)
            {
               // Selects the segment under the caret so that the replacement below covers exactly
               // that segment's text.
               SelectCurrentLink(false, _richTextBox.SelectionStart, 1);
               string newText = GetItemText(item);
               if (Formatter.CurrentCulture.CompareInfo.Compare(newText, _richTextBox.Text.Substring(_richTextBox.SelectionStart, _richTextBox.SelectionLength)) != 0)
               {
                  int selectionStart = _richTextBox.SelectionStart;
                  int selectionEnd = _richTextBox.SelectionStart + _richTextBox.SelectionLength;

                  _richTextBox.Text = _richTextBox.Text.Substring(0, _richTextBox.SelectionStart)
                     + newText
                     + _richTextBox.Text.Substring(selectionEnd, _richTextBox.Text.Length - selectionEnd);

                  _richTextBox.Select(selectionStart, newText.Length);
               }
            }
         }
      }

      /// <summary>
      /// Selects the segment under the caret before asking. On confirmation, the value leaves
      /// `_selectedArray` first and then the segment's text is cut, so the TextChanged reparse that
      /// follows does not bring the value back.
      /// </summary>
      private void DeleteItem(int itemValue)
      {
         SelectCurrentLink(false, _richTextBox.SelectionStart, 1);
         OnTheFlyStarter starter = GetOnTheFlyStarter();

         if (starter.DeleteOnTheFly(this, _valueMember, itemValue))
         {
            _selectedArray.Remove(itemValue);

            int selectionStart = _richTextBox.SelectionStart;
            int selectionEnd = _richTextBox.SelectionStart + _richTextBox.SelectionLength;

            _richTextBox.Text = _richTextBox.Text.Substring(0, _richTextBox.SelectionStart)
               + _richTextBox.Text.Substring(selectionEnd, _richTextBox.Text.Length - selectionEnd);

            _richTextBox.Select(selectionStart, 0);
         }
      }

      #endregion 

      #region Control event handlers
      private void _richTextBox_SelectionChanged(object sender, EventArgs e)
      {
         // A collapsed caret returns to the regular font, so typing after a link does not continue
         // its underline. This is skipped while the control changes the selection itself.
         if (!_inTextChanged)
         {
            if (_richTextBox.SelectionLength <= 0)
            {
               _richTextBox.SelectionFont = _fontRegular;
            }
         }
      }

      private void _richTextBox_MouseClick(object sender, MouseEventArgs e)
      {
         if (_richTextBox.SelectionLength <= 0)
         {
            // A plain click inside a segment selects the whole link.
            SelectCurrentLink(false);
         }
      }

      private void _richTextBox_MouseDoubleClick(object sender, MouseEventArgs e)
      {
         // Selects the link under the caret. If it is a link, its stored value is looked up in
         // List and the found item is passed to LinkDoubleClicked.
         int position = SelectCurrentLink(false);
         if (IsLink(position))
         {
            PropertyDescriptor propertyDescriptor = GetPropertyDescriptor(_valueMember);
            object item = FindItem(List, propertyDescriptor, _selectedArray[position], null);
            if (item != null)
            {
               OnLinkDoubleClicked(item);
            }
         }
      }

      private void _richTextBox_MouseDown(object sender, MouseEventArgs e)
      {
         if (e.Button == MouseButtons.Right)
         {
            Focus();
            // The caret moves to the character under the pointer, and a one-character range there
            // selects its segment for the context menu.
            int index = _richTextBox.GetCharIndexFromPosition(e.Location);
            _richTextBox.Select(index, 0);
            SelectCurrentLink(true, index, 1);
         }
      }

      private void _richTextBox_Validating(object sender, CancelEventArgs e)
      {
         // Walks the segments one by one and, for each unlinked one, asks whether to add it. Yes
         // runs AddItem; No stops the walk. Validation itself is never cancelled.
         if (AllowAdd)
         {
            int start = 1;
            while (start < _richTextBox.Text.Length)
            {
               _richTextBox.Select(start, 1);
               SelectCurrentLink(true);
               if (_richTextBox.SelectionLength > 0)
               {
                  int selectionListIndex = FindListPosition(_richTextBox.Text, start);
                  if (!IsLink(selectionListIndex))
                  {
                     string selectedText = _richTextBox.Text.Substring(_richTextBox.SelectionStart,
                                                                       _richTextBox.SelectionLength);
                     DialogResult result = MessageBox.Show(FindForm(), OnTheFlyStrings.DoYouWishToAddPromptText(selectedText),
                                                           BrandManager.GetProductName(Formatter.CurrentUICulture),
                                                           MessageBoxButtons.YesNo);
                     if (result == DialogResult.No)
                     {
                        break;
                     }
                     AddItem(selectedText);
                  }
               }
               // The walk continues after the current selection, skipping spaces and semicolons
               // until the next segment starts.
               start = _richTextBox.SelectionStart + _richTextBox.SelectionLength + 1;
               // Skip Spaces and semicolons.
               while (start < _richTextBox.Text.Length && _richTextBox.Text.IndexOfAny(new char[] { ';', ' ' }, start) == start)
               {
                  start++;
               }
            }
         }
      }

      private void _richTextBox_TextChanged(object sender, EventArgs e)
      {
         if (!_inTextChanged)
         {
            _inTextChanged = true;
            try
            {
               string[] split = _richTextBox.Text.Split(';');
               CompareInfo compareInfo = Formatter.CurrentCulture.CompareInfo;
               // Split always returns at least one element, so split[0] exists even for empty
               // text.
               if (_lockedBeginningText.Length > 0 && compareInfo.Compare(split[0].Trim(), _lockedBeginningText) != 0)
               {
                  MessageBox.Show(
                     FindForm(),
                     StringFormatter.Format(ControlStrings.LinkedTextBox__ItemMayNotBeRemovedPrompt, _lockedBeginningText),
                     BrandManager.GetProductName(Formatter.CurrentUICulture));
                  // Undo brings back the previous text, and UpdatedSelected realigns the selection
                  // with it. The guard is still set, so the undo is not parsed twice.
                  _richTextBox.Undo();
                  UpdatedSelected();
                  return;
               }
               UpdatedSelected();
            }
            finally
            {
               _inTextChanged = false;
            }
            // Called after the guard is cleared, because UpdateTextFonts sets and clears the guard
            // itself.
            UpdateTextFonts();
         }
      }

      private void _richTextBox_KeyDown(object sender, KeyEventArgs e)
      {
         // Without Shift or Alt, the arrow keys are handled here. An existing selection collapses
         // (Left to its start, Right to its end); otherwise the caret moves one character and
         // SelectCurrentLink selects the link it lands in, so arrowing steps onto whole links.
         if (!e.Shift && !e.Alt)
         {
            switch (e.KeyCode)
            {
               case Keys.Left:
                  e.Handled = true;
                  if (_richTextBox.SelectionLength > 0)
                  {
                     _richTextBox.SelectionLength = 0;
                  }
                  else if (_richTextBox.SelectionStart > 0)
                  {
                     _richTextBox.Select(_richTextBox.SelectionStart - 1, 0);
                     SelectCurrentLink(false);
                  }
                  return;

               case Keys.Right:
                  {
                     e.Handled = true;
                     int selectionEnd = _richTextBox.SelectionStart + _richTextBox.SelectionLength;
                     if (_richTextBox.SelectionLength > 0)
                     {
                        _richTextBox.Select(selectionEnd, 0);
                     }
                     else if (selectionEnd < _richTextBox.Text.Length)
                     {
                        _richTextBox.Select(selectionEnd + 1, 0);
                        SelectCurrentLink(false);
                     }
                     return;
                  }
            }
            // In delete-only mode, Back and Delete first move the caret and select the link next
            // to it, so the key removes the whole link. Every other key is suppressed.
            if (AllowDeleteOnly)
            {
               if (e.KeyCode == Keys.Back)
               {
                  if (_richTextBox.SelectionStart > 0)
                  {
                     _richTextBox.Select(_richTextBox.SelectionStart - 1, 0);
                     SelectCurrentLink(false);
                  }
               }
               else if (e.KeyCode == Keys.Delete)
               {
                  int selectionEnd = _richTextBox.SelectionStart + _richTextBox.SelectionLength;
                  if (selectionEnd < _richTextBox.Text.Length)
                  {
                     _richTextBox.Select(selectionEnd + 1, 0);
                     SelectCurrentLink(false);
                  }
               }
               else
               {
                  e.Handled = true;
                  e.SuppressKeyPress = true;
               }
            }
         }
      }
         
      private void _contextMenu_Popup(object sender, EventArgs e)
      {
         // The segment under the caret is selected first, so the menu acts on it.
         int position = SelectCurrentLink(false);
         bool isLink = IsLink(position);

         // Add is shown whether or not a link is selected; Edit and Delete also need a link and a
         // non-empty selection. The ItemContextMenuPopup item is null when the segment is not a
         // link.
         _addMenuItem.Visible = AllowAdd && !_readOnly;
         _editMenuItem.Visible = (AllowEdit && !_readOnly) && isLink && _richTextBox.SelectionLength > 0;
         _deleteMenuItem.Visible = (AllowDelete && !_readOnly) && isLink && _richTextBox.SelectionLength > 0;
         
         object item = null;
         if (isLink)
         {
            PropertyDescriptor propertyDescriptor = GetPropertyDescriptor(_valueMember);
            item = FindItem(List, propertyDescriptor, _selectedArray[position], null);
         }
         OnItemContextMenuPopup(new ItemContextMenuPopupEventArgs(_contextMenu, item));

         // The item texts are read from OnTheFlyStrings on every popup, so a replaced
         // OnTheFlyStrings takes effect at the next popup.
         _addMenuItem.Text = OnTheFlyStrings.AddMenuItemText();
         _editMenuItem.Text = OnTheFlyStrings.EditMenuItemText();
         _deleteMenuItem.Text = OnTheFlyStrings.DeleteMenuItemText();
      }

      private void _addRightMenuItem_Click(object sender, EventArgs e)
      {
         if (AllowAdd) // This protection shouldn't be necessary, but just to make sure!
         {
            string itemText = string.Empty;
            // The add is seeded with the selected segment's text only when that segment is not a
            // link; otherwise it starts empty.
            if (_richTextBox.SelectionLength > 0)
            {
               string[] split = _richTextBox.Text.Split(';');
               int listIndex = FindListPosition(_richTextBox.Text, _richTextBox.SelectionStart);
               if (listIndex < split.Length && !IsLink(listIndex))
               {
                  itemText = split[listIndex].Trim();
               }
            }
            AddItem(itemText);
         }
      }

      private void _editMenuItem_Click(object sender, EventArgs e)
      {
         if (AllowEdit) // This protection shouldn't be necessary, but just to make sure!
         {
            // GetCurrentListValue gives 0 when the caret is not on a link.
            EditItem(GetCurrentListValue());
         }
      }

      private void _deleteMenuItem_Click(object sender, EventArgs e)
      {
         if (AllowDelete) // This protection shouldn't be necessary, but just to make sure!
         {
            DeleteItem(GetCurrentListValue());
         }
      }

      private void _autoCompleter_MatchFound(object sender, AutoCompleteEventArgs e)
      {
         // The auto-completer may raise this on another thread, so the call is moved to the
         // control's thread first.
         if (InvokeRequired)
         {
            Invoke(new EventHandler<AutoCompleteEventArgs>(_autoCompleter_MatchFound), sender, e);
            return;
         }
         _inTextChanged = true;
         try
         {
            PlaceHolder placeHolder = FindNextAutoComplete(_completingSelectedList);
            // A result is accepted only for the placeholder currently pending and only when both
            // filter flags are set; any other result is ignored and the chain does not move on.
            if (placeHolder != null && placeHolder.Text == e.SearchText
               && (e.MatchedFilters & AutoCompleteMatchedFilters.Both) == AutoCompleteMatchedFilters.Both)
            {
               placeHolder.IsAutoCompletePending = false;
               // No best match leaves the placeholder unresolved with a null value, and the next
               // request starts without rewriting the text.
               if (e.BestMatch == null) placeHolder.Value = null;
               else
               {
                  CompareInfo compareInfo = Formatter.CurrentCulture.CompareInfo;
                  string text = Convert.ToString(e.BestMatch["complete"], Formatter.CurrentCulture);
                  // The completed text is taken when the segment was typed as a prefix, or when it
                  // differs from the typed text only in case. For "ap" typed as a prefix with best
                  // match "Apple", the text becomes "Apple" and the value becomes the row's
                  // primary key; otherwise the value is cleared and the text stays.
                  if (placeHolder.PartialMatch || compareInfo.Compare(text, e.SearchText, CompareOptions.IgnoreCase) == 0)
                  {
                     placeHolder.Text = text;
                     placeHolder.Value = e.BestMatch[_autoCompleter.PrimaryKeyName];
                  }
                  else
                  {
                     placeHolder.Value = null;
                  }

                  // The array is rebuilt before the text is rewritten, so that SelectionChanged
                  // handlers see the resolved value.
                  _selectedArray = GetSelectedArray(_completingSelectedList);
                  UpdateText(e.SearchText, placeHolder.Text);
                  OnSelectionChanged();
               }
               StartNextAutoComplete(_completingSelectedList);
            }
         }
         finally
         {
            _inTextChanged = false;
         }
      }
      #endregion

      #region Component Designer generated code
      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         // Releases the designer's component container, then the base control.
         if (disposing)
         {
            if (components != null) components.Dispose();
         }
         base.Dispose(disposing);
      }
      #endregion

      #region Private Classes

      /// <summary>
      /// A segment that has not been matched to a bound item. Text is what the box shows. Value is
      /// filled in when auto-completion resolves it. IsAutoCompletePending marks it queued for a
      /// request. PartialMatch lets a prefix completion replace the typed text.
      /// </summary>
      private class PlaceHolder
      {
         public PlaceHolder(string text)
         {
            Text = text;
         }

         public string Text;
         public object Value;
         public bool IsAutoCompletePending;
         public bool PartialMatch;
      }

      #endregion

      #region Windows Forms Designer generated code
      private System.ComponentModel.IContainer components = null;
      private System.Windows.Forms.RichTextBox _richTextBox;
      /// <summary>
      /// Hosts the rich text box inside its padding, and takes the text box's background colour
      /// when ReadOnly changes.
      /// </summary>
      private System.Windows.Forms.Panel _paddingPanel;
      private System.Windows.Forms.ContextMenu _contextMenu;
      private System.Windows.Forms.MenuItem _addMenuItem;
      private System.Windows.Forms.MenuItem _editMenuItem;
      private System.Windows.Forms.MenuItem _deleteMenuItem;
      /// <summary>
      /// Disabled, not a tab stop, and sized to the whole control. It is added after the padding
      /// panel and sits behind it, and it is never focused.
      /// </summary>
      private Infragistics.Win.UltraWinEditors.UltraTextEditor _boxUltraTextEditor;

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this._richTextBox = new System.Windows.Forms.RichTextBox();
         this._paddingPanel = new System.Windows.Forms.Panel();
         this._contextMenu = new System.Windows.Forms.ContextMenu();
         this._addMenuItem = new System.Windows.Forms.MenuItem();
         this._editMenuItem = new System.Windows.Forms.MenuItem();
         this._deleteMenuItem = new System.Windows.Forms.MenuItem();
         this._boxUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
         this._paddingPanel.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this._boxUltraTextEditor)).BeginInit();
         this.SuspendLayout();
         // 
         // _richTextBox
         // 
         this._richTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
         this._richTextBox.DetectUrls = false;
         this._richTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
         this._richTextBox.Location = new System.Drawing.Point(3, 2);
         this._richTextBox.Multiline = false;
         this._richTextBox.Name = "_richTextBox";
         this._richTextBox.RightMargin = 4;
         this._richTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
         this._richTextBox.Size = new System.Drawing.Size(372, 16);
         this._richTextBox.TabIndex = 4;
         this._richTextBox.Text = "";
         this._richTextBox.SelectionChanged += new System.EventHandler(this._richTextBox_SelectionChanged);
         this._richTextBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this._richTextBox_MouseClick);
         this._richTextBox.TextChanged += new System.EventHandler(this._richTextBox_TextChanged);
         this._richTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this._richTextBox_KeyDown);
         this._richTextBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._richTextBox_MouseDoubleClick);
         // 
         // _paddingPanel
         // 
         this._paddingPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this._paddingPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
         this._paddingPanel.Controls.Add(this._richTextBox);
         this._paddingPanel.Location = new System.Drawing.Point(2, 2);
         this._paddingPanel.Name = "_paddingPanel";
         this._paddingPanel.Padding = new System.Windows.Forms.Padding(3, 2, 0, 0);
         this._paddingPanel.Size = new System.Drawing.Size(375, 18);
         this._paddingPanel.TabIndex = 5;
         // 
         // _contextMenu
         // 
         this._contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this._addMenuItem,
            this._editMenuItem,
            this._deleteMenuItem});
         this._contextMenu.Popup += new System.EventHandler(this._contextMenu_Popup);
         // 
         // _addMenuItem
         // 
         this._addMenuItem.Index = 0;
         this._addMenuItem.Click += new System.EventHandler(this._addRightMenuItem_Click);
         // 
         // _editMenuItem
         // 
         this._editMenuItem.Index = 1;
         this._editMenuItem.Click += new System.EventHandler(this._editMenuItem_Click);
         // 
         // _deleteMenuItem
         // 
         this._deleteMenuItem.Index = 2;
         this._deleteMenuItem.Click += new System.EventHandler(this._deleteMenuItem_Click);
         // 
         // _boxUltraTextEditor
         // 
         this._boxUltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
         this._boxUltraTextEditor.AutoSize = false;
         this._boxUltraTextEditor.Enabled = false;
         this._boxUltraTextEditor.Location = new System.Drawing.Point(0, 0);
         this._boxUltraTextEditor.Name = "_boxUltraTextEditor";
         this._boxUltraTextEditor.Size = new System.Drawing.Size(380, 21);
         this._boxUltraTextEditor.TabIndex = 7;
         this._boxUltraTextEditor.TabStop = false;
         // 
         // LinkedTextBox
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this._paddingPanel);
         this.Controls.Add(this._boxUltraTextEditor);
         this.Name = "LinkedTextBox";
         this.Size = new System.Drawing.Size(380, 21);
         this._paddingPanel.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this._boxUltraTextEditor)).EndInit();
         this.ResumeLayout(false);

      }
      #endregion 
   }
}
