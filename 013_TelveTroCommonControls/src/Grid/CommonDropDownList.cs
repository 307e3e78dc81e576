/*
 * Drives a drop-down combo that validates typed text, autocompletes on any visible column, narrows
 * its list while typing, and raises add, edit, delete and filter menu actions as events for the
 * host. Opening the list saves the DataView row filter; typing ANDs it with LIKE conditions on the
 * text before the caret, and closing restores it. PrepareContextMenu stores the value and text
 * under the menu for the click handlers. A cache of the last autocompleted text and row index is
 * shared by validation and lookup. IValueList members let a host grid use it as a cell editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Controls.IUI;
using System.Collections;
using System.Globalization;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Controls.SmartControls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Services;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.ObjectBuilder;

namespace TelveTro.Common.Controls.Grid
{
	public class CommonDropDownList : CommonPreferenceCombo, IActiveFilterControl, IValueList, IContextMenu, IValueControlEx, IValueControl
	{
		#region Fields

		/// <summary>
		/// Filter conditions whose string Tag starts with this prefix (ordinal, so "SYSTEM2" also
		/// counts) are system filters: ClearNonSystemFilterConditions keeps them, and rows they
		/// reject are reported as not available instead of being offered for autocomplete.
		/// </summary>
		public const string SystemFilterTag = "SYSTEM";
		/// <summary>
		/// One comparer instance, set as the SortComparer of each string column in
		/// OnInitializeLayout; CompareCells also uses it to rank prefix matches.
		/// </summary>
		private readonly NaturalOrderGridComparer _naturalOrderGridComparer = new NaturalOrderGridComparer();
		/// <summary>
		/// Binding sources found by each InitializeLayout, kept until DisposeOfBindingSources
		/// disposes and clears them; they accumulate if the layout is initialized more than once.
		/// </summary>
		private readonly List<BindingSource> _bindingSourcesAtConfigureTime = new List<BindingSource>();
		/// <summary>
		/// Snapshot of Value and Text taken in OnEnter; OnValidated raises UserChangedValue only
		/// when either differs, and OnAfterCloseUp moves both forward so one change is not reported
		/// twice.
		/// </summary>
		private object _valueOnEnter;
		private object _valueBeforeDropDown;
		private string _textOnEnter;
		/// <summary>
		/// Snapshot from OnBeforeDropDown, compared in OnAfterCloseUp to detect a pick from the
		/// list.
		/// </summary>
		private string _textBeforeDropDown;
		/// <summary>
		/// Set by CheckForRemovedText when the last key was Delete or Backspace;
		/// DetermineAutoComplete then forces exact matching so deleted characters are not appended
		/// back by a prefix match.
		/// </summary>
		private bool textRemoved;
		private bool _enteringCombo;
		private object _keysForFilterGetRequests;
		private bool _useAlternateRowColor;
		/// <summary>
		/// True after a right mouse-down inside the dropped list; PrepareContextMenu then hit-tests
		/// the row under the cursor, and ContextMenu_Popup clears it afterwards.
		/// </summary>
		private bool _gridClicked;
		/// <summary>
		/// Value and text captured by PrepareContextMenu for the menu handlers; a null value means
		/// no existing item is under the menu, which hides Edit and Delete and makes Add prefill
		/// with _popupText.
		/// </summary>
		private object _popupValue;
		private string _popupText;
		private string _filterTypeListName;
		private bool _allowFilter;
		private bool _requireValidEntry;
		private bool _requireValidTextForDisplay = true;
		private string _displayMemberOnEnter;
		private bool _displayAddOnTheFly;
		private DataSet _activeFiltersDataSet;
		private UIElement _hoverRowElement;
		private bool _rowClicked;
		/// <summary>
		/// True only while UpdateDataViewFilter assigns a RowFilter, so bindingList_ListChanged can
		/// ignore the list change that assignment raises.
		/// </summary>
		private bool _settingRowFilter;
		private ContextMenu _contextMenu;
		private MenuItem _addMenuItem;
		private MenuItem _editMenuItem;
		private MenuItem _deleteMenuItem;
		private MenuItem _separatorMenuItem;
		private MenuItem _filterMenuItem;
		private bool _disposed;
		/// <summary>
		/// Column widths are fitted on the first drop-down only; UpdateCell sets this again so the
		/// next drop-down re-measures after an add, edit or delete.
		/// </summary>
		private bool _needToResizeDropDown = true;
		private string _singularTerm = "Entry";
		private string _pluralTerm = "Entries";
		/// <summary>
		/// Last autocompleted text and the Index of its row; DetermineAutoComplete returns the
		/// cached index when asked about the same text, and an empty string with -1 means nothing
		/// is cached.
		/// </summary>
		private string previousAutocompletedText = "";
		private int previousAutocompletedIndex = -1;
		/// <summary>
		/// Caret position and selection length read just before the list drops, put back after
		/// AfterDropDown so the drop-down processing does not leave its own selection in the text
		/// box.
		/// </summary>
		private int? _selectionStartToRestoreAfterDropDownIsShown;
		private int? _selectionLengthToRestoreAfterDropDownIsShown;
		/// <summary>
		/// Row filter of the DataView as it was when the list opened; ShrinkListForUser ANDs it
		/// with typed conditions and AfterCloseUp restores it, so shrinking does not discard an
		/// outer filter.
		/// </summary>
		private string _originalRowFilterValue;
		private bool _allowPopupMenu = true;
		private bool _allowAdd = true;
		private bool _allowEdit = true;
		private bool _allowDelete = true;
		private bool _allowShrinkingList = true;

		#endregion
		#region Constructors

		public CommonDropDownList()
		{
			// InitializeComponent must run first because the handlers and the ContextMenu
			// assignment below use the menu objects it creates.
			InitializeComponent();

			this.OnTheFlyStrings = new OnTheFlyStrings();//Added for own copy of OnTheFlyStrings to fix issue of fire event from the spelling control.	

			UseAlternateRowColor = true;
			            this.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;

			// The dropped grid shares the combo's menu, so a right-click in the list opens the
			// same menu; its MouseDown handler tells PrepareContextMenu whether to hit-test a row.
			this.ControlForGridDisplay.ContextMenu = _contextMenu;
			this.ControlForGridDisplay.MouseDown += ControlForGridDisplay_MouseDown;
			this.BeforeDropDown += CommonDropDownList_BeforeDropDown;
			this.AfterCloseUp += CommonDropDownList_AfterCloseUp;
			this.AfterDropDown += CommonDropDownList_AfterDropDown;
			this.InitializeLayout += CommonDropDownList_InitializeLayout;
			// KeyDown drives list shrinking and exact-match forcing through CheckForRemovedText.
			this.Textbox.KeyDown += Textbox_KeyDown;
			this.Textbox.TextChanged += Textbox_TextChanged;
		}

		/// <summary>
		/// Builds the five-item menu in fixed order Add, Edit, Delete, separator, Filter; the "-"
		/// caption makes the fourth item a separator line. Which items show is decided on each
		/// popup by PrepareContextMenu, not here.
		/// </summary>
		private void InitializeComponent()
		{
			_contextMenu = new ContextMenu();
			_addMenuItem = new MenuItem();
			_editMenuItem = new MenuItem();
			_deleteMenuItem = new MenuItem();
			_separatorMenuItem = new MenuItem();
			_filterMenuItem = new MenuItem();
			((System.ComponentModel.ISupportInitialize)this).BeginInit();
			// 
			// contextMenu
			// 
			this._contextMenu.MenuItems.AddRange(new MenuItem[] { this._addMenuItem, this._editMenuItem, this._deleteMenuItem, this._separatorMenuItem, this._filterMenuItem });
			this._contextMenu.Popup += ContextMenu_Popup;
			// 
			// addMenuItem
			// 
			this._addMenuItem.Index = 0;
			this._addMenuItem.Click += Add_Click;
			// 
			// editMenuItem
			// 
			this._editMenuItem.Index = 1;
			this._editMenuItem.Click += Edit_Click;
			// 
			// deleteMenuItem
			// 
			this._deleteMenuItem.Index = 2;
			this._deleteMenuItem.Click += Delete_Click;
			// 
			// separatorMenuItem
			// 
			this._separatorMenuItem.Index = 3;
			this._separatorMenuItem.Text = "-";
			// 
			// filterMenuItem
			// 
			this._filterMenuItem.Index = 4;
			this._filterMenuItem.Click += FilterMenuItem_Click;
			// 
			// CommonDropDownList
			// 
			this.ContextMenu = this._contextMenu;
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}

		#endregion
		#region Properties

		/// <summary>
		/// Stored only; it takes effect when OnInitializeLayout or OnCreateControl next applies it
		/// to the layout. Like most properties here, both accessors throw ObjectDisposedException
		/// once Dispose has run.
		/// </summary>
		[DefaultValue(true), Category("Appearance"), Description("Determines if alternating rows will have a different color.")]
		public bool UseAlternateRowColor
		{
			get
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				return _useAlternateRowColor;
			}
			set
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				_useAlternateRowColor = value;
			}
		}

		[Category("Behavior"), DefaultValue(true), Description("Determines if the on-the-fly editing context menu is allowed to appear.")]
		public bool AllowPopupMenu
		{
			get
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				return _allowPopupMenu;
			}
			set
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				_allowPopupMenu = value;
			}
		}

		/// <summary>
		/// Unlike the neighbouring properties this one has no disposed check. When true and the
		/// style is DropDown, the list's DataView is filtered to rows matching the typed prefix.
		/// </summary>
		[Category("Behavior"), DefaultValue(true), Description("Determines if the combo will support a shrinking list for performance.")]
		public bool AllowShrinkingList
		{
			get
			{
				return _allowShrinkingList;
			}
			set
			{
				_allowShrinkingList = value;
			}
		}

		[Category("Behavior"), DefaultValue(true), Description("Determines if new items can be added.")]
		public bool AllowAdd
		{
			get
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				// A provider, when set, decides on every read and its answer overwrites the stored
				// flag, so after the provider is removed its last answer remains. For example a
				// provider returning false, then AllowAddProvider set to null, leaves AllowAdd
				// false.
				var provider = AllowAddProvider;
				if(provider != null)
				{
					_allowAdd = provider();
				}
				return _allowAdd;
			}
			set
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				_allowAdd = value;
			}
		}

		[Category("Behavior"), DefaultValue(true), Description("Determines if items can be edited.")]
		public bool AllowEdit
		{
			get
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				// Same provider rule as AllowAdd: the provider's answer replaces the stored flag
				// on each read.
				var provider = AllowEditProvider;
				if(provider != null)
				{
					_allowEdit = provider();
				}
				return _allowEdit;
			}
			set
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				_allowEdit = value;
			}
		}

		[Category("Behavior"), DefaultValue(true), Description("Determines if items can be deleted.")]
		public bool AllowDelete
		{
			get
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				// Same provider rule as AllowAdd: the provider's answer replaces the stored flag
				// on each read.
				var provider = AllowDeleteProvider;
				if(provider != null)
				{
					_allowDelete = provider();
				}
				return _allowDelete;
			}
			set
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				_allowDelete = value;
			}
		}

		/// <summary>
		/// The getters are protected, so outside code can supply a delegate but only derived types
		/// can read it; others see its effect through AllowAdd, AllowEdit and AllowDelete.
		/// </summary>
		public Func<bool> AllowAddProvider { protected get; set; }

		public Func<bool> AllowEditProvider { protected get; set; }

		public Func<bool> AllowDeleteProvider { protected get; set; }

		/// <summary>
		/// Shows the Filter menu item, provided the popup menu itself is allowed.
		/// </summary>
		[Category("Behavior"), DefaultValue(false), Description("Determines if items can be filtered.")]
		public bool AllowFilter
		{
			get
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				return _allowFilter;
			}
			set
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				_allowFilter = value;
			}
		}

		/// <summary>
		/// When true, IsValidText rejects text that matches no row, and the text is cleared if the
		/// user declines to add it.
		/// </summary>
		[Category("Data"), DefaultValue(false), Description("Determines if a valid entry must be selected before leaving the control.")]
		public bool RequireValidEntry
		{
			get
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				return _requireValidEntry;
			}
			set
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				_requireValidEntry = value;
			}
		}

		/// <summary>
		/// With this true but RequireValidEntry false, unmatched text still leads to the add
		/// prompt, but declining leaves the text in place and validation passes.
		/// </summary>
		[Category("Data"), DefaultValue(false), Description("Determines if the add on the fly dialog will be used regardless of whether valid entry is required.")]
		public bool DisplayAddOnTheFly
		{
			get
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				return _displayAddOnTheFly;
			}
			set
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				_displayAddOnTheFly = value;
			}
		}

        /// <summary>
        /// When false, GetText shows a value with no matching row as its culture-formatted string
        /// instead of empty text or NullText.
        /// </summary>
        [Category("Data"), DefaultValue(true), Description("Determines if valid text is required for displaying in the control.")]
        public bool RequireValidTextForDisplay
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(this.Name, "This object has been disposed");
                }
                return _requireValidTextForDisplay;
            }
            set
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(this.Name, "This object has been disposed");
                }
                _requireValidTextForDisplay = value;
            }
        }

		[Category("Misc"), DefaultValue(null), Description("Gets or sets the table of active filters used to limit the results of this control.")]
		public DataSet ActiveFiltersDataSet
		{
			get
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				return _activeFiltersDataSet;
			}
			set
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				// A null assignment is ignored, keeping the current data set and its handlers.
				// Handlers come off the old "Active_Filter" table before going onto the new one,
				// so reassigning does not double notifications; deletions reach the same handler
				// through RowDeleting.
				if(value != null)
				{
					DataTable table;
					if(_activeFiltersDataSet != null)
					{
						table = _activeFiltersDataSet.Tables["Active_Filter"];
						if(table != null)
						{
							table.RowChanged -= ActiveFilterTable_RowChanged;
							table.RowDeleting -= ActiveFilterTable_RowChanged;
						}
					}
					_activeFiltersDataSet = value;
					table = _activeFiltersDataSet.Tables["Active_Filter"];
					if(table != null)
					{
						table.RowChanged += ActiveFilterTable_RowChanged;
						table.RowDeleting += ActiveFilterTable_RowChanged;
					}
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SingularTerm
		{
			get
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				return _singularTerm;
			}
			set
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				// Each term setter rebuilds OnTheFlyStrings from both current terms, replacing any
				// strings object assigned earlier, including the one from the constructor.
				_singularTerm = value;
				this.OnTheFlyStrings = new UnexternalizedOnTheFlyStrings(_singularTerm, _pluralTerm);
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string PluralTerm
		{
			get
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				return _pluralTerm;
			}
			set
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				_pluralTerm = value;
				this.OnTheFlyStrings = new UnexternalizedOnTheFlyStrings(_singularTerm, _pluralTerm);
			}
		}

		/// <summary>
		/// Supplies menu captions and prompt texts; PrepareContextMenu reloads the captions on
		/// every popup, so a replacement shows at once.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public OnTheFlyStrings OnTheFlyStrings { get; set; }

		/// <summary>
		/// Identifies which active-filter rows belong to this control and is passed in ChangeFilter
		/// events; ActiveFilterTable_RowChanged calls Equals on it, so it must be set before the
		/// active-filter table raises changes.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string FilterTypeListName
		{
			get
			{
				return _filterTypeListName;
			}
			set
			{
				_filterTypeListName = value;
			}
		}

		/// <summary>
		/// True from a left mouse-down on a highlighted list row until OnRowSelected or
		/// ResetOnLeave clears it, letting callers tell mouse picks from keyboard ones.
		/// </summary>
		[Browsable(false)]
		public bool RowSelectedByMouse
		{
			get
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				return _rowClicked;
			}
		}

		[Category("Misc"), DefaultValue(null), Description("Get or set the additional filter information if its required.")]
		public object KeysForFilterGetRequests
		{
			get
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				return _keysForFilterGetRequests;
			}
			set
			{
				if(_disposed)
				{
					throw new ObjectDisposedException(this.Name, "This object has been disposed");
				}
				_keysForFilterGetRequests = value;
			}
		}

		public virtual bool SkipDropDownLayoutWork
		{
			get
			{
				return false;
			}
		}
        #endregion
		#region Events
		/// <summary>
		/// Raised after a posted delay through SafeBeginInvoke from OnValidated and OnAfterCloseUp,
		/// so handlers run once the current message has finished.
		/// </summary>
		public event System.EventHandler UserChangedValue;

		public event AddItemEventHandler AddItem;

		public event EditItemEventHandler EditItem;

		public event DeleteItemEventHandler DeleteItem;

		public event ItemAddedEventHandler ItemAdded;

		/// <summary>
		/// ChangeFilter is raised by the Filter menu item to ask the host to edit the filter;
		/// ChangedFilter is raised when a matching active-filter row changes.
		/// </summary>
		public event ChangeFilterEventHandler ChangeFilter;

		public event ChangeFilterEventHandler ChangedFilter;

		public event ItemContextMenuPopupHandler ItemContextMenuPopup;

		[Category("Data")]
		public event CommonDropDownListPromptEventHandler Prompt;

		public event EventHandler<DataEventArgs<OnTheFlyContext>> ExtendOnTheFlyContext;

		#endregion
		
		#region Public Methods

		/// <summary>
		/// Lets ExtendOnTheFlyContext subscribers modify the given context; the handler is copied
		/// to a local first so an unsubscribe between the check and the call cannot leave it null.
		/// </summary>
		internal void UpdateOnTheFlyContext(OnTheFlyContext context)
		{
			var handler = ExtendOnTheFlyContext;
			if(handler != null)
				handler(this, new DataEventArgs<OnTheFlyContext>(context));
		}
		public void CheckForRemovedText(Keys keyCode)
		{
			if(_disposed)
			{
				throw new ObjectDisposedException(this.Name, "This object has been disposed");
			}
			//We can only shrink the list if the user is actually typing characters.
			//Otherwise, we cannot guarantee that the user has typed forward and the list will constantly be
			//shrinking and then growing
			if(keyCode == Keys.Delete || keyCode == Keys.Back)
			{
				this.textRemoved = true;
			}
			else
			{
				this.textRemoved = false;
			}

            //This handles the case where the user may have no filter conditions at the start and did not type text prior to the list appearing.
            //In this scenario, the list will look like resolved and then shrink the list for forward compatibility.


            //Case 6845: check if the DropDownStyle is DropDown so that we do not perform duplicate shrinking. Only perform the shrinking for this case as the Show method of 
            //DropDownList should perform the results already, so we don't want to duplicate what is getting done.
            if (AllowShrinkingList && this.DropDownStyle == UltraComboStyle.DropDown &&
                this.IsDroppedDown && keyCode != Keys.Up && keyCode != Keys.Down && keyCode != Keys.ShiftKey && keyCode != Keys.Shift &&
                keyCode != Keys.Alt && keyCode != Keys.Control && keyCode != Keys.ControlKey && keyCode != Keys.Left && keyCode != Keys.Right &&
                keyCode != Keys.Home && keyCode != Keys.End && keyCode != Keys.Prior && keyCode != Keys.Next)
            {
                // The shrink is posted rather than run now because KeyDown fires before the text
                // box applies the key, so the later run reads text that includes the new
                // character. Navigation and modifier keys are excluded above so moving through the
                // list does not refilter it.
                SafeBeginInvoke(ShrinkListForUserDefferred);
            }
		}

		/// <summary>
		/// BeginInvoke needs a window handle, so without one the action runs at once on the calling
		/// thread; with one it runs after pending messages, which the deferred callers rely on.
		/// </summary>
		protected void SafeBeginInvoke(Action action)
        {
            if (this.IsHandleCreated)
                this.BeginInvoke((MethodInvoker)(action.Invoke));
            else
                action();
		}

		void CommonDropDownList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// Records the layout's binding sources so DisposeOfBindingSources can release them
			// with the control.
			List<BindingSource> bindings = SmartGridBase.GetBindingSources(e.Layout);
			_bindingSourcesAtConfigureTime.AddRange(bindings);
		}

		/// <summary>
		/// Disposes each recorded binding source and empties the list, so a second call does
		/// nothing; Dispose calls it.
		/// </summary>
		internal void DisposeOfBindingSources()
		{
			foreach(BindingSource bindingSource in _bindingSourcesAtConfigureTime)
				bindingSource.Dispose();
			_bindingSourcesAtConfigureTime.Clear();
		}
		void CommonDropDownList_AfterDropDown(object sender, EventArgs e)
		{
			// Posted so the restore runs after the editor's own drop-down processing.
			SafeBeginInvoke(SelectTextAfterDropDownDeffered);
		}

		void SelectTextAfterDropDownDeffered()
		{
			// The list may have closed again before the posted call runs; the saved selection then
			// no longer applies.
			if(!this.IsDroppedDown)
				return;

			//We want to be sure our selection values are not kept by some other initial processing done on the
			//edit control.
			if(_selectionStartToRestoreAfterDropDownIsShown.HasValue && _selectionLengthToRestoreAfterDropDownIsShown.HasValue)
			{
				TextBoxBase textBox = this.GetCurrentTextbox();
                if (textBox != null)
                    RestoreSelectionValuesToTextbox(textBox);
			}
		}

		/// <summary>
		/// SelectionStart is set before SelectionLength so the length counts from the restored
		/// caret.
		/// </summary>
		void RestoreSelectionValuesToTextbox(TextBoxBase textBox)
		{
			if(_selectionStartToRestoreAfterDropDownIsShown.HasValue)
				textBox.SelectionStart = _selectionStartToRestoreAfterDropDownIsShown.Value;
			if(_selectionLengthToRestoreAfterDropDownIsShown.HasValue)
				textBox.SelectionLength = _selectionLengthToRestoreAfterDropDownIsShown.Value;
		}

		void GetCurrentSelectionValues(TextBoxBase textBox)
		{
			_selectionStartToRestoreAfterDropDownIsShown = textBox.SelectionStart;
			_selectionLengthToRestoreAfterDropDownIsShown = textBox.SelectionLength;
		}

		/// <summary>
		/// When hosted as a grid editor in edit mode, the editor's text box holds the typed text,
		/// so it takes precedence over the combo's own Textbox; null when neither exists.
		/// </summary>
		TextBoxBase GetCurrentTextbox()
		{
			EditorWithText itsEditor = ((IProvidesEmbeddableEditor)this).Editor as EditorWithText;
			if(itsEditor != null && itsEditor.IsInEditMode)
			{
				return itsEditor.TextBox;
			}

			if(this.Textbox != null)
			{
				return this.Textbox;
			}

			return null;
		}

		/// <summary>
		/// Runs on each drop-down: clears the last saved selection, records the current one, and in
		/// DropDown style captures the DataView filter before shrinking. The capture must come
		/// before ShrinkListForUser, otherwise the saved filter would already hold the typed
		/// conditions and closing could not restore the outer filter.
		/// </summary>
		void CommonDropDownList_BeforeDropDown(object sender, CancelEventArgs e)
		{
			_selectionLengthToRestoreAfterDropDownIsShown = null;
			_selectionStartToRestoreAfterDropDownIsShown = null;
			_originalRowFilterValue = string.Empty;

			TextBoxBase textBox = this.GetCurrentTextbox();
            if (textBox != null)
                GetCurrentSelectionValues(textBox);

            if (AllowShrinkingList && this.DropDownStyle == UltraComboStyle.DropDown)
			{
                var dataView = this.ControlForGridDisplay.MainUIElement.Grid.DataSource as DataView;
                if (dataView != null)
                {
                    _originalRowFilterValue = dataView.RowFilter;
                }
                ShrinkListForUser();
            }
		}

		/// <summary>
		/// Puts the pre-drop-down filter back so rows hidden by typing reappear once the list is
		/// closed, then clears the saved copy so the next drop-down captures afresh.
		/// </summary>
		void CommonDropDownList_AfterCloseUp(object sender, EventArgs e)
        {
            if (AllowShrinkingList && this.DropDownStyle == UltraComboStyle.DropDown)
			{
                var dataView = this.ControlForGridDisplay.MainUIElement.Grid.DataSource as DataView;
                if (dataView != null)
                {
                    UpdateDataViewFilter(dataView, _originalRowFilterValue);
                }
                _originalRowFilterValue = string.Empty;
            }
		}

		/// <summary>
		/// Guard for the call posted by CheckForRemovedText: the list may have closed meanwhile,
		/// and AfterCloseUp has already restored the filter.
		/// </summary>
		void ShrinkListForUserDefferred()
		{
			if(this.IsDroppedDown)
				ShrinkListForUser();
		}

		/// <summary>
		/// Filters the list's DataView to rows where any visible String or Int32 column starts with
		/// the text before the caret; in Append mode the text after the caret is the selected
		/// suggestion, so it is left out. For example with "Apple" shown and the caret after "Ap",
		/// the substring is "Ap", and a string column Name plus an int column Code give Name LIKE
		/// 'Ap*' OR CONVERT(Code, 'System.String') LIKE 'Ap*'. Columns of other types take no part.
		/// </summary>
		void ShrinkListForUser()
		{
			var dataView = this.ControlForGridDisplay.MainUIElement.Grid.DataSource as DataView;
			if(dataView == null)
				return;

			string subString = null;
			TextBoxBase text = this.GetCurrentTextbox();
			if(text != null)
				subString = text.Text.Substring(0, text.SelectionStart);
			if(subString == null)
				subString = string.Empty;
			string filterConditions = string.Empty;
			if(subString != "")
			{
				// The text goes through both StringTools escapers, LIKE-level first, before it is
				// placed inside the quoted pattern.
				subString = StringTools.EscapeForSql(StringTools.EscapeForSqlLike(subString));
				foreach(var column in this.DisplayLayout.Bands[0].Columns)
				{
                    if (!column.Hidden)
                    {
                        if (dataView.Table.Columns.Contains(column.Key))
                        {
                            DataColumn dataColumn = dataView.Table.Columns[column.Key];
                            if (dataColumn.DataType == typeof(System.String))
                            {
                                filterConditions += StringFormatter.Format("{0} LIKE '{1}*' OR ", new[] { column.Key, subString });
                            }
                            else if (dataColumn.DataType == typeof(System.Int32))
                            {
                                filterConditions += StringFormatter.Format("CONVERT({0}, 'System.String') LIKE '{1}*' OR ", new[] { column.Key, subString });
                            }
                        }
                    }
				}
			}

            // Drops the trailing " OR " (four characters) left by the loop. An empty substring
            // produces no conditions, so the view falls back to the original filter alone.
            if (filterConditions.Length > 0)
			{
                filterConditions = filterConditions.Substring(0, filterConditions.Length - 4);
			}

            // Example: original "Active = 1" and conditions "Name LIKE 'Ap*'" give "(Active = 1)
            // AND (Name LIKE 'Ap*')".
            if (!String.IsNullOrEmpty(_originalRowFilterValue))
            {
                if (String.IsNullOrEmpty(filterConditions))
                    filterConditions = _originalRowFilterValue;
                else
                    filterConditions = StringFormatter.Format("({0}) AND ({1})", new[] { _originalRowFilterValue, filterConditions });
            }
            UpdateDataViewFilter(dataView, filterConditions);
		}

		/// <summary>
		/// Assigns only on change, since each RowFilter assignment makes the DataView rebuild and
		/// raise ListChanged; the flag lets bindingList_ListChanged skip its re-sort for that event
		/// and is reset in finally even if the expression fails to parse.
		/// </summary>
		void UpdateDataViewFilter(DataView dataView, string rowFilter)
		{
			if(rowFilter != dataView.RowFilter)
			{
				try
				{
					_settingRowFilter = true;
					dataView.RowFilter = rowFilter;
				}
				finally
				{
					_settingRowFilter = false;
				}
			}
		}


		/// <summary>
		/// Decides whether text may stay in the control, and may prompt, add items and clear Text
		/// along the way. With RequireValidEntry and DisplayAddOnTheFly both off, anything is
		/// accepted. Otherwise text not matching the active row is looked up exactly; with no match
		/// and no AddItem handler or no add permission, the answer is false. A found row that a
		/// SYSTEM filter rejects also gives false with a not-available prompt, and a declined add
		/// passes only when RequireValidEntry is false.
		/// </summary>
		public bool IsValidText(string text)
		{
			if(_disposed)
			{
				throw new ObjectDisposedException(this.Name, "This object has been disposed");
			}
			if(_requireValidEntry == false && _displayAddOnTheFly == false)
			{
				return true;
			}

			bool validText = true;
			if(ValidateText(text) == false)
			{
				// The cache is cleared so the exact lookup below cannot return an index cached for
				// the same text by an earlier prefix match. The lookup can also switch
				// DisplayMember to the matching column; ResetOnLeave restores it.
				previousAutocompletedText = string.Empty;
				previousAutocompletedIndex = -1;
				if(DetermineAutoComplete(text, true) == -1)
				{
					validText = false;
					if(AddItem == null || !this.AllowAdd)
					{
						return false;
					}
					// A match that exists only among system-filtered rows means the item exists
					// but is withheld, so the user is told it is not available instead of being
					// offered a duplicate add.
					if(DetermineAutoComplete(text, true, true) != -1)
					{
						ShowPrompt(CommonDropDownListPromptReason.NotAvailable, MessageBoxButtons.OK, MessageBoxIcon.None);
						this.Text = string.Empty;
						UpdateCell();
					}
					else if(ShowPrompt(CommonDropDownListPromptReason.Add, MessageBoxButtons.YesNo, MessageBoxIcon.Question, text) == DialogResult.Yes)
					{
						AddNewItemEventArgs args = new AddNewItemEventArgs(text);
						AddItem(this, args);
						// The AddItem handler is judged by its effect: success means it left an
						// active row that is visible in the list. It can set
						// HideNotAvailablePrompt to suppress the message when it reports the
						// failure itself.
						if(this.ActiveRow == null || this.ActiveRow.VisibleIndex < 0)
						{
							if(!args.HideNotAvailablePrompt)
							{
								ShowPrompt(CommonDropDownListPromptReason.NotAvailable, MessageBoxButtons.OK, MessageBoxIcon.None);
							}
							this.Text = string.Empty;
						}
						else
						{
							validText = true;
						}
						UpdateCell();
					}
					else if(_requireValidEntry == true)
					{
						this.Text = string.Empty;
						UpdateCell();
					}
				}
			}
			if(validText == true)
			{
				// Resolves the row for the accepted text; the null partial flag makes GetValue use
				// prefix matching for nonempty text.
				int index = -1;
				GetValue(text, ref index, null);
				if(index >= 0 && index < this.Rows.Count)
				{
					if(DetermineIfRowIsSystemFiltered(this.Rows[index]))
					{
						ShowPrompt(CommonDropDownListPromptReason.NotAvailable, MessageBoxButtons.OK, MessageBoxIcon.None);
						return false;
					}
				}
			}

			return _requireValidEntry == false || validText == true;
		}

		/// <summary>
		/// Captures what the menu applies to and sets item visibility; a read-only control hides
		/// all items. Otherwise the value comes from the row under the cursor after a right-click
		/// in the list, from the cell when its text equals the combo text, or from the combo's own
		/// Value and SelectedRow. ItemContextMenuPopup subscribers may then mark the row invalid,
		/// which empties the captured value and text.
		/// </summary>
		public void PrepareContextMenu(UltraGridCell cell)
		{
			if(_disposed)
			{
				throw new ObjectDisposedException(this.Name, "This object has been disposed");
			}
			if(this.ReadOnly == true)
			{
				SetAddVisibility(false);
				SetEditVisibility(false);
				SetDeleteVisibility(false);
				SetFilterVisibility(false);
			}
			else
			{
				//Case 8253: If no cell is provided... determine which row was hovered over if the context menu was from a right
				//mouse click.
				UltraGridRow row = null;
				if(cell != null)
				{
					_popupText = cell.Text;
				}
				else
				{
					_popupText = this.Text;
				}

				if(_gridClicked == true)
				{
					var element = this.ControlForGridDisplay.MainUIElement.ElementFromPoint(this.ControlForGridDisplay.PointToClient(Cursor.Position));
					if(element == null)
					{
						_popupValue = null;
					}
					else
					{
						row = (UltraGridRow)element.GetContext(typeof(UltraGridRow));
						if(row == null)
						{
							_popupValue = null;
						}
						else
						{
							_popupValue = row.Cells[this.ValueMember].Value;
						}
					}
				}
				else
				{
					if(cell != null)
					{
						row = cell.Row;
						if(cell.Text.Equals(this.Text))
						{
							_popupValue = cell.Value;
						}
						else
						{
							_popupValue = null;
						}
					}
					else
					{
						_popupValue = this.Value;
						row = this.SelectedRow;
					}
				}

                var args = new ItemContextMenuPopupEventArgs(this.ControlForGridDisplay.ContextMenu, row);
                OnItemContextMenuPopup(args);

                if (!args.IsValidRow)
                {
                    _popupValue = null;
                    _popupText = string.Empty;
                }

				// Captions are reloaded on each popup so a replaced OnTheFlyStrings, as the term
				// setters produce, shows at once.
				_addMenuItem.Text = OnTheFlyStrings.AddMenuItemText();
				_editMenuItem.Text = OnTheFlyStrings.EditMenuItemText();
				_deleteMenuItem.Text = OnTheFlyStrings.DeleteMenuItemText();
				_filterMenuItem.Text = OnTheFlyStrings.FilterMenuItemText();

				SetAddVisibility(true);
				SetFilterVisibility(true);

				// DBNull is normalised to null so the menu handlers see "no existing item" for
				// both, which hides Edit and Delete and lets Add prefill with the popup text.
				if(_popupValue == null || _popupValue == DBNull.Value)
				{
					_popupValue = null;
					SetEditVisibility(false);
					SetDeleteVisibility(false);
				}
				else
				{
					SetEditVisibility(true);
					SetDeleteVisibility(true);
				}
			}
			// The separator shows only when the Filter item and at least one of Add, Edit or
			// Delete are visible.
			SetSeparatorVisibility();
		}

        /// <summary>
        /// Removes each condition without a SYSTEM-prefixed string tag from every column filter of
        /// the first band, untagged ones included. Conditions are collected first and removed
        /// afterwards because removing from a collection while enumerating it would invalidate the
        /// enumeration.
        /// </summary>
        public void ClearNonSystemFilterConditions()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(this.Name, "This object has been disposed");
            }
            foreach (ColumnFilter columnFilter in this.DisplayLayout.Bands[0].ColumnFilters)
            {
                var conditionsToRemove = new List<FilterCondition>();
                foreach (FilterCondition condition in columnFilter.FilterConditions)
                {
                    string tag = condition.Tag as string;
                    if (tag == null || !tag.StartsWith(SystemFilterTag, StringComparison.Ordinal))
                    {
                        conditionsToRemove.Add(condition);
                    }
                }
                foreach (FilterCondition condition in conditionsToRemove)
                {
                    columnFilter.FilterConditions.Remove(condition);
                }
            }
        }

        /// <summary>
        /// Removes only the first condition on the column whose tag equals filterTag exactly, not
        /// by prefix; the break is also needed because the enumerated collection has just been
        /// modified.
        /// </summary>
        public void RemoveFilterCondition(string column, string filterTag)
		{
			if(_disposed)
			{
				throw new ObjectDisposedException(this.Name, "This object has been disposed");
			}
			foreach(FilterCondition condition in this.DisplayLayout.Bands[0].ColumnFilters[column].FilterConditions)
			{
				string tag = condition.Tag as string;
				if(tag != null && tag == filterTag)
				{
					this.DisplayLayout.Bands[0].ColumnFilters[column].FilterConditions.Remove(condition);
					break;
				}
			}
		}

		/// <summary>
		/// Widens the control to fit the longest DisplayMember text among Rows plus a vertical
		/// scroll bar and the left and right margins. For example a widest text of 83.4 pixels, a
		/// 17-pixel scroll bar and margins of 3 and 3 give 84 + 17 + 6 = 107. Both MinimumSize
		/// width and Size are set, keeping the current heights.
		/// </summary>
		public void UpdateMinWidthFromListText()
		{
			using(Graphics graphics = this.CreateGraphics())
			{
				float maxTextBoxWidth = 0.0f;
				foreach(UltraGridRow row in this.Rows)
				{
					string rowString = row.Cells[this.DisplayMember].Text;
					float currentTextBoxWidth = graphics.MeasureString(rowString, this.Font).Width;
					if(currentTextBoxWidth > maxTextBoxWidth)
					{
						maxTextBoxWidth = currentTextBoxWidth;
					}

				}
				int newWidth = (int)Math.Ceiling(maxTextBoxWidth) + SystemInformation.VerticalScrollBarWidth + this.Margin.Left + this.Margin.Right;

				this.MinimumSize = new Size(newWidth, this.MinimumSize.Height);
				this.Size = new Size(newWidth, this.Size.Height);
			}
		}

		/// <summary>
		/// After a host adds an item, selects the new or previous entry. ItemAdded subscribers run
		/// first and may set ContinueWithUpdateMethod false to stop here. With an identifier
		/// column, the first row whose text equals newItem, ignoring case under the current
		/// culture, is selected; without one, a Value already equal to newItem is kept. Failing
		/// both, the row holding currentValue is reselected if visible. newItem must not be null
		/// because its Length is read.
		/// </summary>
		public static void UpdateCurrentValue(CommonDropDownList dropDownList, string tableName, string identifierName, string newItem, object currentValue)
		{
			ItemAddedEventHandler itemAdded = dropDownList.ItemAdded;
			ItemAddedEventArgs args = new ItemAddedEventArgs(tableName, identifierName, newItem, currentValue);
			if(itemAdded != null)
			{
				itemAdded(dropDownList, args);
			}
			dropDownList.DisplayLayout.RefreshFilters();

			//Case 9583: use args to determine whether to continue with update code. We could consider adding something to
			//ItemAddedEventHandler as well. Having the args to control whether the method knows how to update the dropdown list
			//for all scenarios is the most encapsulated it can be.
			if(!args.ContinueWithUpdateMethod)
			{
				return;
			}
			if(newItem.Length > 0)
			{
				object key = null;
				UltraGridRow rowByValueMember = null;
				if(!string.IsNullOrEmpty(identifierName))
				{
					CultureInfo info = Formatter.CurrentCulture;
					foreach(UltraGridRow row in dropDownList.Rows)
					{
						if(info.CompareInfo.Compare(row.Cells[identifierName].Text, newItem, CompareOptions.IgnoreCase) == 0)
						{
							rowByValueMember = row;
							key = row.Cells[dropDownList.ValueMember].Value;
							break;
						}
					}
				}
				else if(newItem.Equals(dropDownList.Value as string))
				{
					key = dropDownList.Value;
				}
				if(key != null)
				{
					if(rowByValueMember != null)
					{
						dropDownList.SelectedRow = rowByValueMember;
					}
					dropDownList.Value = key;
					return;
				}
			}
			foreach(UltraGridRow row in dropDownList.Rows)
			{
				if(Equals(row.Cells[dropDownList.ValueMember].Value, currentValue))
				{
					// A row hidden by a filter is left unselected, so a value that is no longer
					// offered is not restored.
					if(row.VisibleIndex < 0)
					{
						return;
					}
					dropDownList.SelectedRow = row;
					dropDownList.Value = currentValue;
					return;
				}
			}
		}

		/// <summary>
		/// Clears Value when it no longer exists in the underlying table, for example after a
		/// delete. The table comes from a DataTable source, a DataView's Table, or else a DataSet
		/// table named by DataMember; because the table is searched, rows merely filtered out of a
		/// view still count as existing.
		/// </summary>
		public static void UpdateCurrentValue(CommonDropDownList dropDownList, string tableName)
		{
			dropDownList.DisplayLayout.RefreshFilters();
			if(dropDownList.Value != null && dropDownList.Value != DBNull.Value)
			{
				DataTable dt = dropDownList.DataSource as DataTable;
				if(dt == null)
				{
					DataView dv = dropDownList.DataSource as DataView;
					dt = dv != null ? dv.Table : ((DataSet)dropDownList.DataSource).Tables[dropDownList.DataMember];
				}
				if(dt.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", dropDownList.ValueMember, dropDownList.Value)).Length == 0)
				{
					dropDownList.Value = null;
					// In DropDown style the text box keeps its own typed text, so it is emptied
					// too.
					if(dropDownList.DropDownStyle == UltraComboStyle.DropDown)
					{
						dropDownList.Textbox.Text = "";
					}
				}
			}
		}

		#endregion
		#region Protected Methods

		/// <summary>
		/// Raises UserChangedValue, after pending messages, when Value or Text differs from the
		/// OnEnter snapshot.
		/// </summary>
		protected override void OnValidated(EventArgs e)
		{
			base.OnValidated(e);
			if(this._valueOnEnter != this.Value || this._textOnEnter != this.Text)
			{
				SafeBeginInvoke(FireUserChangedValue);
			}
		}

		/// <summary>
		/// Reports a choice made in the list at once instead of waiting for validation, and moves
		/// the OnEnter snapshot forward so OnValidated does not report the same change again.
		/// </summary>
		protected override void OnAfterCloseUp(EventArgs e)
		{
			base.OnAfterCloseUp(e);
			if(this._textBeforeDropDown != this.Text || this._valueBeforeDropDown != this.Value)
			{
				this._textOnEnter = this.Text;
				this._valueOnEnter = this.Value;
				SafeBeginInvoke(FireUserChangedValue);
			}
		}

		/// <summary>
		/// Runs once under a lock; later calls return at once. Event fields are emptied and
		/// handlers detached from the text box, list grid, data source and active-filter table so
		/// those objects no longer hold this control. base.Dispose and the flag sit in finally, so
		/// the flag is set even if detaching throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			lock(this)
			{
				if(_disposed) return;

				try
				{
					if(disposing)
					{
						this.DisposeOfBindingSources();
						this.UserChangedValue = null;
						this.AddItem = null;
						this.EditItem = null;
						this.DeleteItem = null;
						this.ItemAdded = null;
						this.ChangeFilter = null;
						this.ChangedFilter = null;
						this.ItemContextMenuPopup = null;
						this.Prompt = null;
						this.ExtendOnTheFlyContext = null;

						if(ControlForGridDisplay != null)
						{
							ControlForGridDisplay.MouseDown -= ControlForGridDisplay_MouseDown;
						}

						if(this.Textbox != null)
						{
							this.Textbox.KeyDown -= Textbox_KeyDown;
							this.Textbox.TextChanged -= Textbox_TextChanged;
						}

						if(_contextMenu != null)
						{
							_contextMenu.Dispose();
						}

						var bindingList = this.DataSource as IBindingList;
						if (bindingList != null)
						{
							bindingList.ListChanged -= bindingList_ListChanged;
						}
						if (_activeFiltersDataSet != null)
						{
							DataTable table = _activeFiltersDataSet.Tables["Active_Filter"];
							if (table != null)
							{
								table.RowChanged -= ActiveFilterTable_RowChanged;
								table.RowDeleting -= ActiveFilterTable_RowChanged;
							}
						}
					}
				}
				finally
				{
					base.Dispose(disposing);
					_disposed = true;
				}
			}
		}

        /// <summary>
        /// Hooks ListChanged on a binding-list source so outside list changes re-sort the list,
        /// applies row borders and alternating colours, and gives every string column the
        /// natural-order comparer before the base layout logic runs.
        /// </summary>
        protected override void OnInitializeLayout(Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            var bindingList = this.DataSource as IBindingList;
            if (bindingList != null)
            {
                bindingList.ListChanged += bindingList_ListChanged;
            }
            e.Layout.Override.CellAppearance.BorderAlpha = Alpha.Transparent;
            e.Layout.Override.RowAppearance.BorderColor = SystemColors.ControlDark;
            SetAlternatingRowColors(e.Layout, _useAlternateRowColor);
            e.Layout.ScrollStyle = ScrollStyle.Immediate;
            e.Layout.ScrollBounds = ScrollBounds.ScrollToLastItem;
            foreach(UltraGridBand band in e.Layout.Bands)
            {
                foreach(UltraGridColumn column in band.Columns)
                {
                    if(column.DataType == typeof(string))
                    {
                        column.SortComparer = _naturalOrderGridComparer;
                    }
                }
            }
            base.OnInitializeLayout(e);
        }

		/// <summary>
		/// A null layout is ignored; false resets the alternate back colour instead of leaving the
		/// last one in place.
		/// </summary>
		protected void SetAlternatingRowColors(UltraGridLayout layout, bool alternateColors)
		{
			if(layout == null)
			{
				return;
			}
			if(alternateColors)
			{
				layout.Override.RowAlternateAppearance.BackColor = SystemColors.Control;
			}
			else
			{
				layout.Override.RowAlternateAppearance.ResetBackColor();
			}
		}

		/// <summary>
		/// Applied only at run time; in the designer the default appearance is left alone.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			if(!this.DesignMode)
			{
				if(_useAlternateRowColor)
				{
					this.DisplayLayout.Override.RowAlternateAppearance.BackColor = SystemColors.Control;
				}
				else
				{
					this.DisplayLayout.Override.RowAlternateAppearance.ResetBackColor();
				}
			}
		}

		/// <summary>
		/// The hovered row is highlighted by hand and remembered so ResetHoverRowColors can undo it
		/// on mouse leave, value change or row selection.
		/// </summary>
		protected override void OnMouseEnterElement(UIElementEventArgs e)
		{
			RowUIElement row = e.Element as RowUIElement;
			if(row != null)
			{
				_hoverRowElement = e.Element;
				row.Row.Appearance.BackColor = SystemColors.Highlight;
				row.Row.Appearance.ForeColor = SystemColors.HighlightText;
			}
			base.OnMouseEnterElement(e);
		}

		protected override void OnMouseLeaveElement(UIElementEventArgs e)
		{
			RowUIElement row = e.Element as RowUIElement;
			if(row != null)
			{
				ResetHoverRowColors(e.Element);
			}
			base.OnMouseLeaveElement(e);
		}

		/// <summary>
		/// Posted from OnValidating so the selection happens after the cancelled focus change has
		/// settled, leaving the rejected text selected for retyping.
		/// </summary>
		protected virtual void OnValidatingCanceled()
		{
			if(this.Textbox != null)
			{
				this.Textbox.SelectAll();
			}
		}

		/// <summary>
		/// Walks every ancestor, so the outermost MainForm found wins; returns true only when such
		/// an ancestor exists and reports itself closed, letting OnValidating skip prompts in that
		/// case.
		/// </summary>
		private bool IsMainFormClosed()
		{
			MainForm mainForm = null;
			Control parent = this;
			while(parent != null)
			{
				if(typeof(MainForm).IsAssignableFrom(parent.GetType()))
				{
					mainForm = (MainForm)parent;
				}
				parent = parent.Parent;
			}
			return mainForm != null && mainForm.IsClosed;
		}
		/// <summary>
		/// For an enabled, editable DropDown combo, invalid text that remains after IsValidText,
		/// which may itself have prompted to add or cleared the text, gets a not-available prompt
		/// and is cleared. ResetOnLeave then restores the DisplayMember from entry. None of this
		/// runs in the designer or once the main form is closed.
		/// </summary>
		protected override void OnValidating(CancelEventArgs e)
		{
			if(this.DesignMode == false && this.IsMainFormClosed() == false)
			{
				if(this.Enabled == true && this.ReadOnly == false && this.DropDownStyle == UltraComboStyle.DropDown && this.IsValidText(this.Text) == false && string.IsNullOrEmpty(this.Text) == false)
				{
					ShowPrompt(CommonDropDownListPromptReason.NotAvailable, MessageBoxButtons.OK, MessageBoxIcon.None);
					this.Text = string.Empty;
				}
				ResetOnLeave();
			}
			base.OnValidating(e);
			if(e.Cancel)
			{
				SafeBeginInvoke(OnValidatingCanceled);
			}
		}

		/// <summary>
		/// Snapshot for OnAfterCloseUp, then a one-time column fit.
		/// </summary>
		protected override void OnBeforeDropDown(CancelEventArgs e)
		{
			_textBeforeDropDown = this.Text;
			_valueBeforeDropDown = this.Value;
			// Example: visible columns auto-size to 55 and 65, padded by 10 to 65 and 75, total
			// 140; 12 rows against MaxDropDownItems 8 add a 17-pixel scroll bar for 157; on a
			// 200-pixel control the first visible column, or the DisplayMember column if none is
			// found, grows by 43.
			if(_needToResizeDropDown)
			{
				_needToResizeDropDown = false;
				UltraGridUIElement mainGridUIElement = this.ControlForGridDisplay.MainUIElement;
				int columnsWidths = 0;
				foreach(UltraGridColumn column in mainGridUIElement.Grid.DisplayLayout.Bands[0].Columns)
				{
					if(!column.Hidden)
					{
						column.PerformAutoResize(PerformAutoSizeType.VisibleRows);
                        column.Width = column.Width + 10;
                        columnsWidths += column.Width;
					}
				}
				if(mainGridUIElement.Grid.Rows.Count > this.MaxDropDownItems)
				{
					columnsWidths += SystemInformation.VerticalScrollBarWidth;
				}
				if(columnsWidths < this.Width)
				{
					UltraGridColumn column = null;
					if(mainGridUIElement.Grid.DisplayLayout.ColScrollRegions.Count > 0)
					{
						column = mainGridUIElement.Grid.DisplayLayout.Bands[0].GetFirstVisibleCol(mainGridUIElement.Grid.DisplayLayout.ColScrollRegions[0], true);
					}
					if(column == null && mainGridUIElement.Grid.DisplayLayout.Bands[0].Columns.Exists(this.DisplayMember))
					{
						column = mainGridUIElement.Grid.DisplayLayout.Bands[0].Columns[this.DisplayMember];
					}
					if(column != null)
					{
						column.Width += this.Width - columnsWidths;
					}
				}
			}
			base.OnBeforeDropDown(e);
		}

		/// <summary>
		/// Drops any hover highlighting left on a row, and when hosted in an UltraGrid scrolls the
		/// active row into view.
		/// </summary>
		protected override void OnValueChanged(EventArgs e)
		{
			base.OnValueChanged(e);
			if(_hoverRowElement != null)
				ResetHoverRowColors(_hoverRowElement);
			if(this.Parent is UltraGrid && this.ActiveRow != null)
				this.ActiveRowScrollRegion.ScrollRowIntoView(this.ActiveRow);
		}

		protected override void OnRowSelected(RowSelectedEventArgs e)
		{
			base.OnRowSelected(e);
			if(_hoverRowElement != null)
				ResetHoverRowColors(_hoverRowElement);
			_rowClicked = false;
		}

		/// <summary>
		/// Virtual so derived types can intercept prompts; subscribers may change the text or
		/// preset the result.
		/// </summary>
		protected virtual void OnPrompt(CommonDropDownListPromptEventArgs e)
		{
			if(Prompt != null)
				Prompt(this, e);
		}

		/// <summary>
		/// Seeds the autocomplete cache with the current text and selected index, so asking about
		/// the unchanged text returns that index without a search, and records DisplayMember, Text
		/// and Value for ResetOnLeave and OnValidated. _enteringCombo stays true until OnLeave and
		/// suppresses NullText in DetermineNullTextString.
		/// </summary>
		protected override void OnEnter(EventArgs e)
		{
			_enteringCombo = true;

			previousAutocompletedText = this.Text;
			previousAutocompletedIndex = ((IValueList)this).SelectedItemIndex;
			_displayMemberOnEnter = this.DisplayMember;
			_textOnEnter = this.Text;
			_valueOnEnter = this.Value;
			base.OnEnter(e);
		}

		protected override void OnLeave(EventArgs e)
		{
			_enteringCombo = false;
			base.OnLeave(e);
		}

		/// <summary>
		/// Builds prompt arguments for the owning form and sets the reason's message, adding the
		/// candidate text for Add. Prompt subscribers may change the text or set Result; the text
		/// is then translated through GlossaryTerms. The dialog shows only when text remains and no
		/// Result was chosen; otherwise the chosen Result, or DialogResult.None, returns without a
		/// dialog, which IsValidText treats as no.
		/// </summary>
		protected DialogResult ShowPrompt(CommonDropDownListPromptReason reason, MessageBoxButtons buttons, MessageBoxIcon icon, string addText = null)
		{
			CommonDropDownListPromptEventArgs args = new CommonDropDownListPromptEventArgs(this.FindForm(), BrandManager.GetProductName(Formatter.CurrentUICulture), buttons, icon, reason);
			switch(reason)
			{
				case CommonDropDownListPromptReason.Add:
					args.Text = OnTheFlyStrings.DoYouWishToAddPromptText(addText ?? this.Text);
					break;
				case CommonDropDownListPromptReason.NotAvailable:
					args.Text = OnTheFlyStrings.EntryNotAvailablePromptText();
					break;
			}
			OnPrompt(args);
			args.Text = GlossaryTerms.Instance.Translate(args.Text);
			if(args.Text.Length > 0 && args.Result == DialogResult.None)
			{
				args.Show();
				return args.Result;
			}
			return args.Result;
		}

		#endregion
		#region Event Handlers

		/// <summary>
		/// Left clicks count as row picks only while a row is highlighted under the mouse; right
		/// clicks mark that the menu was opened from the list.
		/// </summary>
		private void ControlForGridDisplay_MouseDown(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				if(_hoverRowElement != null)
					_rowClicked = true;
			}
			else if(e.Button == MouseButtons.Right)
			{
				_gridClicked = true;
			}
		}

		/// <summary>
		/// With no existing item under the menu, Add starts from the text found there; with an
		/// item, it starts empty. UpdateCell then copies the resulting Value into a host grid cell.
		/// </summary>
		void Add_Click(object sender, EventArgs e)
		{
			if(AddItem != null)
			{
				if(_popupValue == null)
				{
					AddItem(this, new AddNewItemEventArgs(_popupText));
				}
				else
				{
					AddItem(this, new AddNewItemEventArgs(""));
				}
				UpdateCell();
			}
		}

		/// <summary>
		/// Passes the captured value of the item under the menu, then copies the resulting Value
		/// into a host grid cell.
		/// </summary>
		void Edit_Click(object sender, EventArgs e)
		{
			if(EditItem != null)
			{
				EditItem(this, new EditExistingItemEventArgs(_popupValue));
				UpdateCell();
			}
		}

		void Delete_Click(object sender, EventArgs e)
		{
			if(DeleteItem != null)
			{
				DeleteItem(this, new EditExistingItemEventArgs(_popupValue));
				UpdateCell();
			}
		}

		/// <summary>
		/// Only asks the host; the filter itself changes when the active-filter table is updated.
		/// </summary>
		void FilterMenuItem_Click(object sender, EventArgs e)
		{
			if(ChangeFilter != null)
			{
				ChangeFilter(this, new ChangeFilterEventArgs(_filterTypeListName));
			}
		}

		/// <summary>
		/// _gridClicked is consumed here, so a later popup from the text box uses the cell or value
		/// path.
		/// </summary>
		void ContextMenu_Popup(object sender, EventArgs e)
		{
			PrepareContextMenu(null);
			this._gridClicked = false;
		}

		/// <summary>
		/// Reacts only to rows whose list name matches FilterTypeListName and whose description is
		/// "DropDown". A deletion drops the user's filter conditions while keeping system ones; any
		/// other change raises ChangedFilter.
		/// </summary>
		void ActiveFilterTable_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			if(_filterTypeListName.Equals(e.Row["filter__filter_type__list_name"] as string) && "DropDown".Equals(e.Row["description"] as string))
			{
				if(e.Action == DataRowAction.Delete)
				{
					ClearNonSystemFilterConditions();
				}
				else if(ChangedFilter != null)
				{
					ChangedFilter(this, new ChangeFilterEventArgs(_filterTypeListName));
				}
			}
		}

		void Textbox_KeyDown(object sender, KeyEventArgs e)
		{
			CheckForRemovedText(e.KeyCode);
		}

		/// <summary>
		/// Outside list changes re-sort the first band so new or edited rows take their sorted
		/// places; changes caused by this control's own RowFilter assignment are skipped.
		/// </summary>
		private void bindingList_ListChanged(object sender, ListChangedEventArgs e)
		{
			if (_settingRowFilter)
				return;
			if (this.DisplayLayout != null &&
				this.DisplayLayout.Bands.Count > 0)
			{
				this.DisplayLayout.Bands[0].SortedColumns.RefreshSort(false);
			}
		}

		void Textbox_TextChanged(object sender, EventArgs e)
		{
		}

		#endregion
		#region Helper Methods

		/// <summary>
		/// Copies the handler so an unsubscribe between the check and the call cannot lead to a
		/// null call.
		/// </summary>
		protected void FireUserChangedValue()
		{
			EventHandler handler = this.UserChangedValue;
			if(handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Each item is visible only when the popup menu is allowed, the matching permission holds
		/// and the caller's condition is true; AllowAdd and its siblings consult their providers on
		/// each call.
		/// </summary>
		void SetAddVisibility(bool visible)
		{
			_addMenuItem.Visible = (_allowPopupMenu && this.AllowAdd) && visible;
		}

		void SetEditVisibility(bool visible)
		{
			_editMenuItem.Visible = (_allowPopupMenu && this.AllowEdit) && visible;
		}

		void SetDeleteVisibility(bool visible)
		{
			_deleteMenuItem.Visible = (_allowPopupMenu && this.AllowDelete) && visible;
		}

		void SetFilterVisibility(bool visible)
		{
			_filterMenuItem.Visible = (_allowPopupMenu && _allowFilter) && visible;
		}

		void SetSeparatorVisibility()
		{
			_separatorMenuItem.Visible = _filterMenuItem.Visible && (_addMenuItem.Visible || _editMenuItem.Visible || _deleteMenuItem.Visible);
		}

		/// <summary>
		/// Empty text is valid; otherwise the control must hold a value and an active row whose
		/// DisplayMember text equals the text exactly, case included.
		/// </summary>
		bool ValidateText(string text)
		{
			if(text.Length == 0)
			{
				return true;
			}
			if(this.Value == null)
			{
				return false;
			}
			if(this.ActiveRow == null)
			{
				return false;
			}
			return text == this.ActiveRow.Cells[this.DisplayMember].Text;
		}

		int DetermineAutoComplete(string text, bool exactMatch)
		{
			return DetermineAutoComplete(text, exactMatch, false);
		}

		/// <summary>
		/// Returns the row Index of the best match or -1. Exact matching is forced after a deletion
		/// key so shortened text is not completed again. Empty text clears the cache.
		/// </summary>
		int DetermineAutoComplete(string text, bool exactMatch, bool includeFilteredOutRows)
		{
			if(string.IsNullOrEmpty(text) == false)
			{
				var exact = exactMatch || textRemoved;
				var tempText = text;
				//autosuggest part
				if(text == previousAutocompletedText)
				{
					//Case 8991 - If we don't return the previously stored index we can run into a problem with autocompleting
					//What happens is that, as you type, the auto complete gives you suggestions based on your current text. However, it can give you a suggestion that isn't
					//what was highlighted from your last type.
					//Case 8117: Return the previousAutocompletedIndex here. IndexOf is no long reliable, meaning same list can return 2 different indexes from call to call with simple RowFilter change
					//Case 8072: Fixed this now by properly releasing BindingSources on disposal (otherwise they still respond to ListChanged events which causes index of to drop)
					return previousAutocompletedIndex;
				}
				int matchIndex = PerformAutoComplete(tempText, exact, includeFilteredOutRows);
				return matchIndex;
			}
			if(string.IsNullOrEmpty(text))
			{
				previousAutocompletedText = "";
				previousAutocompletedIndex = -1;
			}
			return -1;
		}

		/// <summary>
		/// Searches visible rows first, then rows hidden by non-system filters such as list
		/// shrinking, and, only with includeFilteredOutRows, rows a SYSTEM filter rejects; that
		/// last search is check-only so DisplayMember is not switched to a withheld row's column.
		/// Failure clears the cache.
		/// </summary>
		protected int PerformAutoComplete(string text, bool exactMatch, bool includeFilteredOutRows)
		{
			UltraGridRow[] rowMatches;
			UltraGridRow[] hiddenRowMatches;
			UltraGridRow[] filteredBySystemRowMatches;
			var columnThatShouldCausedSort = DetermineMatchingRows(exactMatch, text, out filteredBySystemRowMatches, out hiddenRowMatches, out rowMatches);
			int rowMatchIndex = SetAutoCompletedText(rowMatches, columnThatShouldCausedSort, false);
			if(rowMatchIndex == -1)
			{
				rowMatchIndex = SetAutoCompletedText(hiddenRowMatches, columnThatShouldCausedSort, false);
			}
			if(rowMatchIndex == -1 & includeFilteredOutRows)
			{
				rowMatchIndex = SetAutoCompletedText(filteredBySystemRowMatches, columnThatShouldCausedSort, true);
			}
			if(rowMatchIndex == -1)
			{
				previousAutocompletedText = "";
				previousAutocompletedIndex = -1;
				return -1;
			}
			return rowMatchIndex;
		}

		/// <summary>
		/// Finds, per visible column, the best matching row in each of three groups, indexed by
		/// column Index. Only cells holding IComparable values take part; exact mode compares whole
		/// texts ignoring case under the current culture, otherwise the cell text must start with
		/// the typed text. The preferred column is fixed by the first matching cell that qualifies:
		/// while dropped down it must show a sort indicator, while closed it must be the
		/// DisplayMember column; -1 if none does.
		/// </summary>
		private int DetermineMatchingRows(bool exactMatch, string text, out UltraGridRow[] filteredBySystemRowMatches, out UltraGridRow[] hiddenRowMatches, out UltraGridRow[] rowMatches)
		{
			UltraGridUIElement mainGridUIElement = this.ControlForGridDisplay.MainUIElement;
			int columnThatShouldCausedSort = -1;
			int numberOfColumns = mainGridUIElement.Grid.DisplayLayout.Bands[0].Columns.Count;
			rowMatches = new UltraGridRow[numberOfColumns];
			hiddenRowMatches = new UltraGridRow[numberOfColumns];
			filteredBySystemRowMatches = new UltraGridRow[numberOfColumns];
			var rows = new int[numberOfColumns];
			var filteredRows = new int[numberOfColumns];
			var filteredBySystemRows = new int[numberOfColumns];
			foreach(UltraGridRow row in mainGridUIElement.Grid.Rows)
			{
				foreach(UltraGridCell cell in row.Cells)
				{
					if(!cell.Column.Hidden && cell.Value is IComparable)
					{
						bool match;
						if(exactMatch)
						{
							match = Formatter.CurrentCulture.CompareInfo.Compare(cell.Text, text, CompareOptions.IgnoreCase) == 0;
						}
						else
						{
							match = Formatter.CurrentCulture.CompareInfo.IsPrefix(cell.Text, text, CompareOptions.IgnoreCase);
						}
						if(match == true)
						{
							if(columnThatShouldCausedSort == -1)
							{
								if(this.IsDroppedDown)
								{
									if(cell.Column.SortIndicator == SortIndicator.Ascending || cell.Column.SortIndicator == SortIndicator.Descending)
									{
										columnThatShouldCausedSort = cell.Column.Index;
									}
								}
								else if(this.DisplayMember == cell.Column.Key)
								{
									columnThatShouldCausedSort = cell.Column.Index;
								}
							}

							if(row.HiddenResolved == true)
							{
								if (DetermineIfRowIsSystemFiltered(row))
								{
									CompareCells(filteredBySystemRowMatches, filteredBySystemRows, row, cell, exactMatch);
								}
								else
								{
									CompareCells(hiddenRowMatches, filteredRows, row, cell, exactMatch);
								}
							}
							else
							{
								CompareCells(rowMatches, rows, row, cell, exactMatch);
							}
						}
					}
				}
			}
			return columnThatShouldCausedSort;
		}

		/// <summary>
		/// A row counts as system filtered when any SYSTEM-tagged condition on its band rejects it;
		/// untagged and user conditions are ignored.
		/// </summary>
		private static bool DetermineIfRowIsSystemFiltered(UltraGridRow row)
		{
			foreach (ColumnFilter filter in row.Band.ColumnFilters)
			{
				foreach (FilterCondition condition in filter.FilterConditions)
				{
					string tag = condition.Tag as string;
					if (tag != null && tag.StartsWith(SystemFilterTag, StringComparison.Ordinal))
					{
						if (!condition.MeetsCriteria(row))
						{
							return true;
						}	
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The first match in a column is kept; in prefix mode a later row replaces it when the
		/// column's comparer, or Comparer.Default without one, ranks its value lower, so sort order
		/// decides among prefix matches. In exact mode the first found stays. Equal values add to
		/// the count.
		/// </summary>
		private static void CompareCells(UltraGridRow[] matches, int[] matchCount, UltraGridRow row, UltraGridCell cell, bool exactMatch)
		{
			if(matches[cell.Column.Index] == null)
			{
				matches[cell.Column.Index] = row;
				matchCount[cell.Column.Index] = 1;
			}
			else
			{
				IComparer comparer;
				if(cell.Column.SortComparer == null)
				{
					comparer = System.Collections.Comparer.Default;
				}
				else
				{
					comparer = cell.Column.SortComparer;
				}
				int comparison = comparer.Compare(cell.Value, matches[cell.Column.Index].Cells[cell.Column.Index].Value);
				if(comparison < 0 && !exactMatch)
				{
					matches[cell.Column.Index] = row;
					matchCount[cell.Column.Index] = 1;
				}
				else if(comparison == 0)
				{
					matchCount[cell.Column.Index]++;
				}
			}
		}

		/// <summary>
		/// Picks the preferred column's match if there is one, else the lowest-index column with
		/// any match. Unless checkOnly, DisplayMember switches to that column so the text box shows
		/// the value that matched. Records the text and row Index in the cache and returns the
		/// Index.
		/// </summary>
		private int SetAutoCompletedText(UltraGridRow[] matches, int preferredColumn, bool checkOnly)
		{
			for(int i = 0; i < matches.Length; i++)
			{
				if(matches[i] != null)
				{
					if(preferredColumn == -1 || matches[preferredColumn] == null || i == preferredColumn)
					{
						if(!checkOnly)
						{
							this.DisplayMember = matches[i].Cells[i].Column.Key;
						}
						previousAutocompletedText = matches[i].Cells[this.DisplayMember].Text;
						previousAutocompletedIndex = matches[i].Index;
						return previousAutocompletedIndex;
					}
				}
			}
			return -1;
		}

		protected virtual void ForceInternalEditorToMatchOurTextBox()
		{
		}

		/// <summary>
		/// Undoes DisplayMember switches made by autocomplete and clears the mouse-pick flag.
		/// </summary>
		private void ResetOnLeave()
		{
			_rowClicked = false;
			if(_displayMemberOnEnter != null)
			{
				this.DisplayMember = _displayMemberOnEnter;
			}
		}

		/// <summary>
		/// The element must be a RowUIElement; the callers pass only such elements.
		/// </summary>
		private void ResetHoverRowColors(UIElement element)
		{
			((RowUIElement)element).Row.Appearance.ResetBackColor();
			((RowUIElement)element).Row.Appearance.ResetForeColor();
			_hoverRowElement = null;
		}

		/// <summary>
		/// Maps text to a value. index is a hint: if it already names a row whose DisplayMember
		/// value equals text, that row's value returns without a search. With partial null, text
		/// equal to NullText is matched exactly and other nonempty text, or any text when hosted in
		/// an UltraGrid, by prefix; empty text outside a grid gives null and -1. A given partial
		/// flag means prefix for true, exact for false.
		/// </summary>
		internal object GetValue(string text, ref int index, bool? @partial)
		{
			if(index >= 0 && index < this.Rows.Count)
			{
				UltraGridRow matchingRow = this.Rows[index];
				if(matchingRow.Cells[this.DisplayMember].Value.Equals(text))
				{
					return matchingRow.Cells[this.ValueMember].Value;
				}
			}
			if(@partial == null)
			{
				if(!string.IsNullOrEmpty(this.NullText) && this.NullText == text)
				{
					return GetAutoCompletedValue(text, ref index, true);
				}
				if (!string.IsNullOrEmpty(text) || this.Parent is UltraGrid)
				{
					return GetAutoCompletedValue(text, ref index, false);
				}
			}
			else
			{
				return GetAutoCompletedValue(text, ref index, @partial == false);
			}
			index = -1;
			return null;
		}

		/// <summary>
		/// index receives the matched row Index, or -1 when nothing matched or the index lies
		/// outside Rows.
		/// </summary>
		internal object GetAutoCompletedValue(string text, ref int index, bool exactMatch)
		{
			index = DetermineAutoComplete(text, exactMatch);
			if(index >= 0 && index < this.Rows.Count)
			{
				return this.Rows[index].Cells[this.ValueMember].Value;
			}
			index = -1;
			return null;
		}

		/// <summary>
		/// Closes the list, restores the DisplayMember from entry and repaints the owner's editor.
		/// </summary>
		internal void DeActivate(IValueListOwner owner)
		{
			if(this.IsDroppedDown)
				((IValueList)this).CloseUp();
			ResetOnLeave();
			owner.EditControl.Invalidate();
		}

		/// <summary>
		/// A negative index means no row and yields empty text; an index at or past Rows.Count
		/// throws.
		/// </summary>
		internal string GetText(int index)
		{
			if(index >= this.Rows.Count)
			{
				throw new IndexOutOfRangeException("The passed in index is out of range");
			}
			if(index < 0)
			{
				return "";
			}
			return this.Rows[index].Cells[this.DisplayMember].Text;
		}

		/// <summary>
		/// Finds display text for dataValue in the given column, trying the hinted index, then
		/// SelectedRow, then every row, and sets index to the match. With no match, index is -1 and
		/// the text is the culture-formatted value when RequireValidTextForDisplay is false, so 42
		/// shows as "42"; otherwise DetermineNullTextString decides.
		/// </summary>
		internal string GetText(UltraGridColumn ultraGridColumn, object dataValue, ref int index)
		{
			if(index >= 0 && index < this.Rows.Count)
			{
				UltraGridRow matchingRow = this.Rows[index];
				object compareValue = matchingRow.GetCellValue(ultraGridColumn);
				if(dataValue.Equals(compareValue))
				{
					return matchingRow.Cells[this.DisplayMember].Text;
				}
			}
			else
			{
				UltraGridRow row = this.SelectedRow;
				if(dataValue != null && row != null && row.ListObject != null)
				{
					object selectedValue = row.GetCellValue(ultraGridColumn);
					if(dataValue.Equals(selectedValue))
					{
						index = row.Index;
						return row.Cells[this.DisplayMember].Text;
					}
				}
			}
			if(dataValue != null)
			{
				foreach(UltraGridRow row in this.Rows)
				{
					object listObject = row.GetCellValue(ultraGridColumn);
					if(dataValue.Equals(listObject))
					{
						index = row.Index;
						return row.Cells[this.DisplayMember].Text;
					}
				}
			}
			index = -1;
            if (!_requireValidTextForDisplay && dataValue != null)
            {
                return Convert.ToString(dataValue, Formatter.CurrentCulture);
            }
			return DetermineNullTextString(dataValue);
		}

		//We have to allow for this method to be overridden as this public entry point to the grid ValueList functionality was not virtual
		//in the Infragistics Grid. This is because the grid requires to be able to call to systems of the dropdown.
		//If one just wants to get the DisplayMember to search through the list, that should be done in the GetText(UltraGridColumn ultraGridColumn, object dataValue, ref int index) method or the more specific GetText(Rectangle bounds) method.
		protected internal virtual string GetText(object dataValue, ref int index)
		{
			// Searches the ValueMember column when its type equals the value's runtime type or is
			// object, else the DisplayMember column when the types match exactly. For example an
			// Int32 value against an Int32 ValueMember column is looked up, while a long against
			// that column falls through.
			if(dataValue != null && this.ValueMember.Length > 0)
			{
				//Case 5462: Find a nice way to get the column even if the text does not exist in the data view.
				//This will allow us to find the matching row when working with filtered data.
				if(this.DisplayLayout.Bands[0].Columns.Exists(this.ValueMember))
				{
					UltraGridColumn ugc = this.DisplayLayout.Bands[0].Columns[this.ValueMember];
					if(ugc.DataType.Equals(dataValue.GetType()) || ugc.DataType.Equals(typeof(object)))
					{
						return GetText(ugc, dataValue, ref index);
					}
				}
				if(this.DisplayLayout.Bands[0].Columns.Exists(this.DisplayMember))
				{
					UltraGridColumn ugc = this.DisplayLayout.Bands[0].Columns[this.DisplayMember];
					if(ugc.DataType.Equals(dataValue.GetType()))
					{
						return GetText(ugc, dataValue, ref index);
					}
				}
			}
			index = -1;
			return DetermineNullTextString(dataValue);
		}

		/// <summary>
		/// NullText appears only for a null or DBNull value while the control is neither focused
		/// nor entered; in every other case the text is empty.
		/// </summary>
		private string DetermineNullTextString(object dataValue)
		{
			if(this.NullText != null && !this.Focused && !_enteringCombo)
			{
				if(dataValue == null || dataValue == DBNull.Value)
				{
					return this.NullText;
				}
			}
			return "";
		}

		/// <summary>
		/// When hosted as a grid editor, writes Value into the active cell. The cell is first reset
		/// to an empty value fitting its column: DBNull for object columns or rows bound to a
		/// DataRowView, null for reference and nullable types, otherwise 0; a non-null Value then
		/// overwrites it. For example an Int32 column on a non-DataRowView row with Value null ends
		/// at 0. Also marks columns for re-fitting on the next drop-down.
		/// </summary>
		private void UpdateCell()
		{
			_needToResizeDropDown = true;
			UltraGrid ultraGrid = this.Parent as UltraGrid;
			if(ultraGrid != null && ultraGrid.ActiveCell != null)
			{
				object value = this.Value;
				string type = ultraGrid.ActiveCell.Column.DataType.FullName;
				object nullValue;
				if(type.Contains("Object") || (ultraGrid.ActiveRow != null && ultraGrid.ActiveRow.ListObject is DataRowView))
				{
					nullValue = DBNull.Value;
				}
				else if(ultraGrid.ActiveCell.Column.DataType.IsClass == true || type.Contains("Nullable") == true)
				{
					nullValue = null;
				}
				else
				{
					nullValue = 0;
				}
				if(nullValue == null)
				{
					if(ultraGrid.ActiveCell.Value != null)
					{
						ultraGrid.ActiveCell.Value = null;
					}
				}
				else if(!Equals(ultraGrid.ActiveCell.Value, nullValue))
				{
					ultraGrid.ActiveCell.Value = nullValue;
				}
				if(value != null)
				{
					ultraGrid.ActiveCell.Value = value;
				}
			}
		}

        /// <summary>
        /// Lets subscribers inspect the row under the menu and mark it invalid before the items are
        /// set.
        /// </summary>
        protected virtual void OnItemContextMenuPopup(ItemContextMenuPopupEventArgs e)
        {
            if (ItemContextMenuPopup != null)
            {
                ItemContextMenuPopup(this, e);
            }
        }

		#endregion

		/// <summary>
		/// Text shown for labels; the same as Text.
		/// </summary>
		public string TextForLabel
		{
			get
			{
				return this.Text;
			}
		}

		/// <summary>
		/// These explicit members expose the base control's events and Value through IValueControl.
		/// </summary>
		event EventHandler IValueControl.ValueChanged
		{
			add { base.ValueChanged += value; }
			remove { base.ValueChanged -= value; }
		}

		event EventHandler IValueControl.Leave
		{
			add { base.Leave += value; }
			remove { base.Leave -= value; }
		}

		event KeyEventHandler IValueControl.KeyUp
		{
			add { base.KeyUp += value; }
			remove { base.KeyUp -= value; }
		}

		object IValueControl.Value
		{
			get
			{
				return base.Value;
			}
			set
			{
				base.Value = value;
			}
		}

		#region IValueList Members

		/// <summary>
		/// beginAtIndex is ignored; partial arrives as a value rather than null, so GetValue skips
		/// its NullText and grid-host rules.
		/// </summary>
		object IValueList.GetValue(string text, ref int index, int beginAtIndex, bool partial)
		{
			return GetValue(text, ref index, partial);
		}

		/// <summary>
		/// The null partial flag selects the NullText and grid-host rules in GetValue.
		/// </summary>
		object IValueList.GetValue(string text, ref int index)
		{
			return GetValue(text, ref index, null);
		}

		void IValueList.DeActivate(IValueListOwner owner)
		{
			DeActivate(owner);
		}

		string IValueList.GetText(int index)
		{
			return GetText(index);
		}

		string IValueList.GetText(object dataValue, ref int index)
		{
			return GetText(dataValue, ref index);
		}

		#endregion
	}
}
