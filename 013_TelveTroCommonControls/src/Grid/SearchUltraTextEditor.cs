using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls.AutoComplete;
using static TelveTro.Common.Controls.Filters.MultipleSelectionTypes;
using TelveTro.Common.Controls.VistaStyleTaskDialog;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using CommonFormatter = TelveTro.Common.Formatter;

namespace TelveTro.Common.Controls.Grid
{
    /// <summary>
    /// Search text box designed for data bindable controls
    /// </summary>
    public class SearchUltraTextEditor : UltraTextEditor, IContextMenu, IValueControlEx, ITranslator
    {
        #region Events

        /// <summary>
        /// Gets fired when <see cref="Key"/> changes.
        /// </summary>
        public event EventHandler KeyChanged;

        private EventHandler InternalSelectionChanged;

        /// <summary>
        /// Gets fired when then user starts to add an item when using AddOnTheFly functionality.
        /// </summary>
        public event AddItemEventHandler AddingItem;

        /// <summary>
        /// Gets fired when then user starts to edit an item when using EditOnTheFly functionality.
        /// </summary>
        public event EditItemEventHandler EditingItem;

        /// <summary>
        /// Gets fired when then user starts to delete an item when using DeleteOnTheFly functionality.
        /// </summary>
        public event DeleteItemEventHandler DeletingItem;

        /// <summary>
        /// Gets fired when then user has finished adding an item when using AddOnTheFly functionality.
        /// </summary>
        public event ItemAddedEventHandler AddedItem;

        /// <summary>
        /// Gets fired when then user has finished editing an item when using EditOnTheFly functionality.
        /// </summary>
        public event EditItemEventHandler EditedItem;

        /// <summary>
        /// Gets fired when then user has finished deleting an item when using DeleteOnTheFly functionality.
        /// </summary>
        public event DeleteItemEventHandler DeletedItem;

        ///<summary>
        /// Occurs when the context menu is about to be displayed.
        ///</summary>
        public event ItemContextMenuPopupHandler ItemContextMenuPopup;

        /// <summary>
        /// Occurs after an item is selected in the dropped down window. In addition, it is fired after an item is
        /// deselected (in the case of having multiple selection enabled).
        /// </summary>
        public event EventHandler<SearchRowSelectedEventArgs> RowSelected;

        #endregion

        #region Fields

        private string _singularTerm = "Entry";
        private string _pluralTerm = "Entries";

        private bool _haveFiltersInherentlyReferenceTableName = true;

        private int? _filterTypeId;
        private bool? _hideFilterControls;

        private readonly DynamicallyBindable<bool> _inAddEntry = new DynamicallyBindable<bool>(false);
        private readonly DynamicallyBindable<bool> _inEditEntry = new DynamicallyBindable<bool>(false);
        private readonly DynamicallyBindable<bool> _inDeleteEntry = new DynamicallyBindable<bool>(false);

        private int _defaultMaxLength = 32767;

        private OnTheFlyStarter.CreateScreenDelegate _createScreenDelegate;

        private object _popupValue;

        private SearchEditorWithText _searchEditorWithText;

        private LoadData _filterMultipleSelection;
        private object _dataSource;
        private SearchTextParent _searchTextParent;

        private object _valueOnEnter;
        private string _textOnEnter;

        private Infragistics.Win.ToolTip _toolTip;
        private DateTime? _toolTipPoppedUpTime;
        #endregion

        #region Constructor

        /// <summary>
        /// Class constructor.
        /// </summary>
        public SearchUltraTextEditor()
        {
            InitializeComponent();
            this.AllowAdd = true;
            this.AllowEdit = true;
            this.AllowDelete = true;
            this.AllowDontShowAgainOnAOFPrompt = true;
           

            this.OnTheFlyStrings = new OnTheFlyStrings();

            this.MouseWheel += this.SearchUltraTextEditor_MouseWheel;
        }

        void SearchUltraTextEditor_MouseWheel(object sender, MouseEventArgs e)
        {
            // The dropped-down editor, when present, takes precedence over the control's own
            // editor, and the wheel is passed to its list only while it is open.
            SearchEditorWithText seewt = this.DroppedDownSearchEditorWithText ?? this.SearchEditorWithText;
            if (BehaveMoreLikeACombo && seewt != null && seewt.IsSearchFilterDropped)
            {
                seewt.DropDownSearchFilter.HandleParentMouseWheel(e);
            }
        }

        #endregion
        #region Layout Events

        /// <summary>
        /// <see cref="Infragistics.Win.UltraWinGrid.UltraGrid.InitializeLayout"/>
        /// </summary>
        public event Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler InitializeLayout
        {
            add
            {
                this._searchEditorWithText.InitializeLayout += value;
            }
            remove
            {
                this._searchEditorWithText.InitializeLayout -= value;
            }
        }

        /// <summary>
        /// See <see cref="TelveTro.Common.Controls.SetupView.SearchResultsControl.InitializeRowPaged"/>
        /// </summary>
        public event Controls.SetupView.SearchResultsControl.InitializeRowPagedEventHandler InitializeRowPaged
        {
            add
            {
                this._searchEditorWithText.InitializeRowPaged += value;
            }
            remove
            {
                this._searchEditorWithText.InitializeRowPaged -= value;
            }
        }
        #endregion
        #region Properties

        /// <summary>
        /// Determines if the drop button on the spinner is currently dropped.
        /// </summary>
        public bool IsDropped
        {
            get
            {
                return (this.DroppedDownSearchEditorWithText ?? this.SearchEditorWithText).IsSearchFilterDropped;
            }
        }

        /// <summary>
        /// Determines if the editor functions more like a combo box or a text box with autocomplete.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool BehaveMoreLikeACombo { get; set; }

        /// <summary>
        /// Contains the initialization information for the dropped down filter.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DropDownSearchFilterIntializer InitializerInformation { get; protected set; }

        /// <summary>
        /// Gets/sets the object that handles loading multiple selections.
        /// </summary>
        public LoadData FilterMultipleSelection
        {
            set
            {
                this._filterMultipleSelection = value;
                // The value is stored even when no editor exists yet, because CreateEditorWithText
                // copies it on later.
                if (this._searchEditorWithText != null)
                {
                    this._searchEditorWithText.FilterMultipleSelection = value;
                }
            }
        }


        /// <summary>
        /// Gets/sets the default sort column.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DefaultSortColumn { get; set; }

        /// <summary>
        /// Gets/sets whether to sort the default column descending.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DefaultSortColumnDescending { get; set; }

        /// <summary>
        /// Gets/sets the function to use when the sort column is changed from the UI.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Func<string, List<string>> GetCustomSortColumns { get; set; }

        /// <summary>
        /// Gets/sets the datamember of the datasource.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DataMember { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object DataSource
        {
            get
            {
                return this._dataSource;
            }

            set
            {
                this._dataSource = value;
                // Only a parent that already exists is refreshed. Reading SearchTextParent here
                // would create one.
                if (this._searchTextParent != null)
                {
                    this._searchTextParent.UpdateDropDownDataSource();
                }
            }
        }

        /// <summary>
        /// Gets/sets the collection of datasets.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        // ReSharper disable once UnusedMember.Global - used on client
        public ICommonDataService DataService
        {
            get
            {
                return this.SearchTextParent.DataService;
            }
            set
            {
                this.SearchTextParent.DataService = value;
            }
        }

        /// <summary>
        /// Gets/sets the column name that is used to return the associated key.
        /// </summary>
        [Category("Data"), DefaultValue(null), Description("This identifies the column that is associated with the key.")]
        public string KeyMember
        {
            get
            {
                return this.SearchTextParent.ParentKeyMember;
            }
            set
            {
                this.SearchTextParent.ParentKeyMember = value;
            }
        }

        /// <summary>
        /// Gets/sets the column name that is identifies the record.
        /// </summary>
        [Category("Data"), DefaultValue(null), Description("This identifies the column that is associated with the id.")]
        public string IdMember
        {
            get
            {
                return this.SearchTextParent.ParentIdMember;
            }
            set
            {
                this.SearchTextParent.ParentIdMember = value;
            }
        }

        /// <summary>
        /// Gets/sets the column name that is identifies the description.
        /// </summary>
        [Category("Data"), DefaultValue(null), Description("This identifies the column that is associated with the description.")]
        public string DescriptionMember
        {
            get
            {
                return this.SearchTextParent.ParentDescriptionMember;
            }
            set
            {
                this.SearchTextParent.ParentDescriptionMember = value;
            }
        }

        /// <summary>
        /// Gets/sets whether to use the description for the display value.
        /// </summary>
        [Category("Data"), DefaultValue(false), Description("Gets/sets whether to use the description for the display value.")]
        public bool UseDescriptionForDisplayMember
        {
            get
            {
                return this.SearchTextParent.UseDescriptionForDisplayMember;
            }
            set
            {
                this.SearchTextParent.UseDescriptionForDisplayMember = value;
            }
        }

        /// <summary>
        /// Determine whether text in <see cref="SearchUltraTextEditor"/> must match an entry in the
        /// database results.
        /// </summary>
        [Category("Behavior"), DefaultValue(false), Description("Determines if text does not need to match an entry in the list.")]
        public bool AllowUnmatchedText
        {
            get
            {
                return SearchTextParent.AllowUnmatchedText;
            }
            set
            {
                SearchTextParent.AllowUnmatchedText = value;
            }
        }


        /// <summary>
        /// Gets the filter type id used by the provider. This is retrieved from GridSettings.ini file in the internal folder.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int? FilterTypeId { get { return this._filterTypeId; } protected set { this._filterTypeId = value; } }


        /// <summary>
        /// Indicates whether the notification icon should be shown when there are saved filters.
        /// This is used by both the provider and the client to control hiding the notification icon.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool? HideFilterControls { get { return this._hideFilterControls; } protected set { this._hideFilterControls = value; } }

        /// <summary>
        /// Determines whether entries can be added when AddOnTheFly has been setup.
        /// </summary>
        [Category("Behavior"), DefaultValue(true), Description("Determines if new items can be added.")]
        public virtual bool AllowAdd { get; set; }

        /// <summary>
        /// Determines whether entries can be edited when EditOnTheFly has been setup.
        /// </summary>
        [Category("Behavior"), DefaultValue(true), Description("Determines if items can be edited.")]
        public virtual bool AllowEdit { get; set; }

        /// <summary>
        /// Determines whether entries can be deleted when DeleteOnTheFly has been setup.
        /// </summary>
        [Category("Behavior"), DefaultValue(true), Description("Determines if items can be deleted.")]
        public virtual bool AllowDelete { get; set; }

        /// <summary>
        /// Determines if the 'Don't show this message again' checkbox is to be on the 'Do you wish to add this item' prompt
        /// </summary>
        [Category("Behavior"), DefaultValue(true), Description("Determines if the 'Don't show this message again' checkbox is to be on the 'Do you wish to add this item' prompt")]
        public bool AllowDontShowAgainOnAOFPrompt { get; set; }

        internal bool AllowAddOnTheFlyPrompt
        {
            get
            {
                // The prompt is suppressed either when adding is disabled or when the user
                // previously ticked "don't show again" and answered No.
                if (!this.AllowAdd)
                {
                    return false;
                }
                if (this.AllowDontShowAgainOnAOFPrompt)
                {
                    VistaStyleTaskDialog.VistaStyleTaskDialog.TaskDialogResult taskDialogResult = VistaStyleTaskDialog.VistaStyleTaskDialog.OptionalPromptSavedValue(this.AddPromptUniqueMessageId);
                    if (taskDialogResult != null && (taskDialogResult.CommonButtonResult == VistaStyleTaskDialog.VistaStyleTaskDialog.CommonButton.No))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Gets/sets singular term used.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public string SingularTerm
        {
            get
            {
                return this._singularTerm;
            }
            set
            {
                this._singularTerm = value;
                this.OnTheFlyStrings = new UnexternalizedOnTheFlyStrings(this._singularTerm, this._pluralTerm);
            }
        }

        /// <summary>
        /// Gets/sets plural term used.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public string PluralTerm
        {
            get
            {
                return this._pluralTerm;
            }
            set
            {
                this._pluralTerm = value;
                this.OnTheFlyStrings = new UnexternalizedOnTheFlyStrings(this._singularTerm, this._pluralTerm);
            }
        }

        /// <summary>
        /// Type that contains methods that return linked command strings used during AddOnTheFly
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public OnTheFlyStrings OnTheFlyStrings { get; protected set; }

        /// <summary>
        /// Gets/sets the primary key of the associated record in the database.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(true), Browsable(false)]
        public object Key
        {
            get
            {
                // This branch is not reached through the property getter, which always creates a
                // parent, so Key never returns DBNull from here.
                if (this.SearchTextParent != null)
                {
                    return this.SearchTextParent.Key;
                }
                else
                {
                    return DBNull.Value;
                }
            }
            set
            {
                // The key is only applied when a key column is configured and the value really
                // differs, so setting the same key again raises no KeyChanged. The text is pulled
                // from the parent before the event so handlers see matching text.
                if (this.SearchTextParent != null && !String.IsNullOrEmpty(this.SearchTextParent.ChildKeyMember)
                    && !Object.Equals(this.SearchTextParent.Key, value))
                {
                    this.SearchTextParent.Key = value;
                    if (!Object.Equals(this.Text, this.SearchTextParent.Text))
                    {
                        this.Text = this.SearchTextParent.Text;
                    }
                    this.OnKeyChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the id of the associated record in the database.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string Id
        {
            get
            {
                if (this.SearchTextParent != null)
                {
                    return this.SearchTextParent.Id;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets the description of the associated record in the database.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string Description
        {
            get
            {
                if (this.SearchTextParent != null)
                {
                    return this.SearchTextParent.Description;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets the SearchOnTheFlyCoordinator.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public SearchTextParent SearchTextParent
        {
            get
            {
                // Created lazily on first access, so the Data properties can be set from the
                // designer before the editor exists.
                if (this._searchTextParent == null)
                {
                    this._searchTextParent = new SearchTextParent(this);
                }
                return this._searchTextParent;
            }
        }

        /// <summary>
        /// Gets the associated SearchEditorWithText.
        /// </summary>
        protected internal SearchEditorWithText SearchEditorWithText
        {
            get
            {
                return this._searchEditorWithText;
            }
        }

        /// <summary>
        /// Determines whether the provider hardcodes the table name in the saved filter with a value equal to
        /// the TableName property. If it does not then its value here will be ignored.
        /// </summary>
        protected internal bool HaveFiltersInherentlyReferenceTableName
        {
            get
            {
                return this._haveFiltersInherentlyReferenceTableName;
            }
            set
            {
                this._haveFiltersInherentlyReferenceTableName = value;
            }
        }

        /// <summary>
        /// The selected grid value at the time of popup.
        /// </summary>
        public object PopupValue
        {
            get
            {
                return this._popupValue;
            }
            protected internal set
            {
                this._popupValue = value;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Indicates whether it is valid to use the lookup table.
        /// </summary>
        public bool IsSearchTextParentValid
        {
            get
            {
                return this._searchEditorWithText != null && this._searchEditorWithText.IsSearchTextParentValid;
            }
        }

        /// <summary>
        /// Determines if the key is null.
        /// </summary>
        /// <returns></returns>
        public bool IsKeyNull()
        {
            return this.Key == null || this.Key == DBNull.Value;
        }

        /// <summary>
        /// Determine whether there exists results for this lookup table.
        /// </summary>
        /// <returns></returns>
        public bool HasDataToSelect()
        {
            return this._searchTextParent != null && this._searchTextParent.HasDataToSelect();
        }

        /// <summary>
        /// Clears the error state.
        /// </summary>
        public virtual void ClearErrors()
        {
        }

        /// <summary>
        /// Sets the current item based on a string view.
        /// </summary>
        /// <param name="value">The string to auto match to.</param>
        public void SelectByAutoMatch(string value)
        {
            // This assumes the parent already exists. It uses the field, which is not created
            // lazily.
            this._searchTextParent.AutoComplete(value, true, false);
            this.Text = this._searchTextParent.Text;
        }

        /// <summary>
        /// Prepare the context menu for viewing.
        /// </summary>
        /// <param name="cell">The cell affected.</param>
        public virtual void PrepareContextMenu(UltraGridCell cell)
        {
            // A read-only editor hides all three items before any popup value is worked out, and
            // it raises no ItemContextMenuPopup.
            if (this.ReadOnly)
            {
                this._addMenuItem.Visible = false;
                this._editMenuItem.Visible = false;
                this._deleteMenuItem.Visible = false;
                return;
            }

            // When the menu's Tag is a live grid, the target value is read from the active row's
            // key cell. Otherwise it comes from this editor's own Key.
            Control parent = this._contextMenu.Tag as Control;
            if (parent != null && !parent.IsDisposed)
            {
                UltraGridRow grow = ((UltraGridUIElement)((IUltraControlElement)parent).MainUIElement).Grid.ActiveRow;
                // A group-by row has no record, so it is treated as if no row is active.
                if (grow == null || grow.IsGroupByRow)
                {
                    this._popupValue = null;
                }
                else
                {
                    this._popupValue = grow.Cells[this.SearchTextParent.ChildKeyMember].Value;
                }
            }
            else
            {
                this._popupValue = this.Key;
            }

            // Handlers run before the menu text and visibility are set below, so changes they make
            // to those properties are overwritten.
            this.OnItemContextMenuPopup(new ItemContextMenuPopupEventArgs(this._contextMenu));

            this._addMenuItem.Text = this.OnTheFlyStrings.AddMenuItemText();
            this._editMenuItem.Text = this.OnTheFlyStrings.EditMenuItemText();
            this._deleteMenuItem.Text = this.OnTheFlyStrings.DeleteMenuItemText();

            // Add needs a screen delegate and AllowAdd. It does not depend on whether a record is
            // targeted.
            this._addMenuItem.Visible = this._createScreenDelegate != null && this.AllowAdd;

            // Edit and Delete need a record to act on. DBNull is normalised to null so the click
            // handlers only ever receive null or a real key.
            if (this._popupValue == null || this._popupValue == DBNull.Value)
            {
                this._popupValue = null;
                this._editMenuItem.Visible = false;
                this._deleteMenuItem.Visible = false;
            }
            else
            {
                this._editMenuItem.Visible = this._createScreenDelegate != null && this.AllowEdit;
                this._deleteMenuItem.Visible = this._createScreenDelegate != null && this.AllowDelete;
            }
        }

        /// <summary>
        /// Gets/Sets a reference to the search text editor that is dropped down.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SearchEditorWithText DroppedDownSearchEditorWithText { get; internal set; }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Fires the ItemContextMenuPopup event.
        /// </summary>
        /// <param name="args">The event arg.</param>
        protected virtual void OnItemContextMenuPopup(ItemContextMenuPopupEventArgs args)
        {
            var handler = this.ItemContextMenuPopup;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Fires the AddingItem event.
        /// </summary>
        protected void FireAddingItemEvent(string newItem)
        {
            AddItemEventHandler handler = this.AddingItem;
            if (handler != null)
            {
                handler(this, new AddNewItemEventArgs(newItem));
            }
        }

        /// <summary>
        /// Fires the EditingItem event.
        /// </summary>
        protected void FireEditingItemEvent(object itemValue)
        {
            EditItemEventHandler handler = this.EditingItem;
            if (handler != null)
            {
                handler(this, new EditExistingItemEventArgs(itemValue));
            }
        }

        /// <summary>
        /// Fires the DeletingItem event.
        /// </summary>
        protected void FireDeletingItemEvent(object itemValue)
        {
            DeleteItemEventHandler handler = this.DeletingItem;
            if (handler != null)
            {
                handler(this, new EditExistingItemEventArgs(itemValue));
            }
        }

        /// <summary>
        /// Fires the AddedItem event.
        /// </summary>
        protected void FireAddedItemEvent(string newItem, object lastSelectedValue)
        {
            ItemAddedEventHandler handler = this.AddedItem;
            if (handler != null)
            {
                handler(this, new ItemAddedEventArgs(this.SearchTextParent.TableName, null, newItem, lastSelectedValue));
            }
        }

        /// <summary>
        /// Fires the EditedItem event.
        /// </summary>
        protected void FireEditedItemEvent(object itemValue)
        {
            EditItemEventHandler handler = this.EditedItem;
            if (handler != null)
            {
                handler(this, new EditExistingItemEventArgs(itemValue));
            }
        }

        /// <summary>
        /// Fires the DeletedItem event.
        /// </summary>
        protected void FireDeletedItemEvent(object itemValue)
        {
            DeleteItemEventHandler handler = this.DeletedItem;
            if (handler != null)
            {
                handler(this, new EditExistingItemEventArgs(itemValue));
            }
        }

        /// <summary>
        /// Gets the value of a column in the last selected row.
        /// </summary>
        /// <param name="columnName">The column name to get.</param>
        /// <returns>The value of the column, or DBNull if the last selected value is DBNull.</returns>
        public object GetDBValue(string columnName)
        {
            if (this.SearchTextParent != null)
            {
                return this.SearchTextParent.GetDBValue(columnName, this.SearchTextParent.Key, false);
            }
            else
            {
                return DBNull.Value;
            }
        }
        #endregion

        /// <summary>
        /// Configures a dropped down grid after opening.
        /// </summary>
        public virtual void ConfigureDropDownList()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this._searchEditorWithText != null)
                {
                    this._searchEditorWithText.Dispose();
                }
                if (this._toolTip != null)
                {
                    this._toolTip.Dispose();
                    this._toolTip = null;
                }
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.KeyCode == Keys.Return && !CommonServiceManager.UserPreferenceService.EnterAsTab)
            {
                // Return is only treated as a commit when Enter does not act as Tab. The snapshot
                // is reset before the event fires, so a second Return with no edits raises
                // nothing.
                if (this._valueOnEnter != this.Value || this._textOnEnter != this.Text)
                {
                    this.ResetUserChangedValues();
                    this.FireUserChangedValue();
                }
            }
        }

        /// <summary>
        /// Gets/sets the associated text.
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }

            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Gets/sets the value of the editor.
        /// </summary>
        public override object Value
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

        /// <summary>
        /// Forces the text of this control and the associated glossary terms to be translated.
        /// </summary>
        public virtual void PerformTranslation()
        {
            (this.DroppedDownSearchEditorWithText ?? this.SearchEditorWithText).PerformTranslation();
        }

        /// <summary>
        /// Processes keys.
        /// </summary>
        /// <param name="keyData">The key pressed.</param>
        /// <returns>Whether the key was processed.</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // With the list open in combo mode, Escape and Return only close it. They never reach
            // the form's default or cancel buttons.
            if (this.BehaveMoreLikeACombo && this.SearchEditorWithText.IsSearchFilterDropped)
            {
                if (keyData == Keys.Escape || keyData == Keys.Return)
                {
                    this.SearchEditorWithText.ShowDropDown(false);
                    return true;
                }
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
            this.HideToolTip(true);

            // need to do this so that the validate events that are assigned to the grid as a whole work
            if (this._valueOnEnter != this.Value || this._textOnEnter != this.Text)
            {
                // The event is posted rather than raised inline, so grid-wide handlers run after
                // validation has finished. Without a window handle it runs at once.
                this.SafeBeginInvoke(this.FireUserChangedValue);
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // In combo mode, entering the field selects all its text so typing replaces it. The
            // change snapshot is then taken.
            if (this.BehaveMoreLikeACombo)
            {
                this.SelectAll();
            }
            this.ResetUserChangedValues();
        }

        public void ResetUserChangedValues()
        {
            this._textOnEnter = this.Text;
            this._valueOnEnter = this.Value;
        }

        /// <summary>
        /// Determines if the value is valid
        /// </summary>
        /// <returns></returns>
        protected internal virtual bool? IsValid()
        {
            return true;
        }

        /// <summary>
        /// Validate if current text is valid.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected override void OnValidating(CancelEventArgs e)
        {
            // SearchTextParent.Validating() is OR-ed into e.Cancel, so an earlier cancel is kept.
            // A true result from it skips base validation, the parent update and the Reset call
            // below, and leaves the parent's pending state as it is.
            e.Cancel |= this.SearchTextParent.Validating();

            if (!e.Cancel)
            {
                base.OnValidating(e);
                if (e.Cancel)
                {
                    this.SelectAll();
                }
                else
                {
                    try
                    {
                        // Any exception while pushing the selection into the parent grid cancels
                        // validation, so focus stays in the editor. SearchTextParent.Reset below
                        // still runs in that case.
                        this.SearchTextParent.UpdateParent(this.Parent as UltraGrid);
                        this.Text = this.SearchTextParent.Text;
                    }
                    catch (Exception)
                    {
                        e.Cancel = true;
                    }
                }

                // Reset runs whenever the parent's own check passed, whether or not base
                // validation or the parent update cancelled.
                this.SearchTextParent.Reset();
            }
        }

        // We need to provide our own editorWithText, it will be our EditorWithText class.
        protected override EditorWithText CreateEditorWithText()
        {
            return this.CreateEditorWithText(null);
        }

        // We need to provide our own editorWithText, it will be our EditorWithText class.
        protected override EditorWithText CreateEditorWithText(EmbeddableEditorOwnerBase owner)
        {
            // The handler is detached from the old editor before it is replaced, so a discarded
            // editor cannot keep raising KeyChanged through this control. Multiple-selection
            // settings stored before creation are copied on.
            if (this._searchEditorWithText != null)
            {
                this._searchEditorWithText.KeyChanged -= this._searchEditorWithText_KeyChanged;
            }
            if (owner == null)
            {
                this._searchEditorWithText = new SearchEditorWithText(this.SearchTextParent);
            }
            else
            {
                this._searchEditorWithText = new SearchEditorWithText(this.SearchTextParent, owner);
            }

            this._searchEditorWithText.FilterMultipleSelection = this._filterMultipleSelection;
            this._searchEditorWithText.KeyChanged += this._searchEditorWithText_KeyChanged;
            return this._searchEditorWithText;
        }

        /// <summary>
        /// Gets whether there is a dialog in the add entry state (<see cref="AddEntry"/>).
        /// </summary>
        public bool InAddEntry
        {
            get
            {
                return this._inAddEntry.Value;
            }
        }

        /// <summary>
        /// Gets whether there is a dialog in the edit entry state (<see cref="EditEntry"/>).
        /// </summary>
        public bool InEditEntry
        {
            get
            {
                return this._inEditEntry.Value;
            }
        }

        /// <summary>
        /// Gets whether there is a dialog in the delete entry state (<see cref="DeleteEntry"/>).
        /// </summary>
        public bool InDeleteEntry
        {
            get
            {
                return this._inDeleteEntry.Value;
            }
        }

        /// <summary>
        /// Gets whether there is a dialog in an add/edit/delete entry state.
        /// </summary>
        public bool InOnTheFlyEvent
        {
            get
            {
                return this.InAddEntry || this.InEditEntry || this.InDeleteEntry;
            }
        }
        /// <summary>
        /// Add a new entry.
        /// </summary>
        /// <param name="newItem">The string value of the new entry.</param>
        internal void AddNewItem(string newItem)
        {
            // BoundTo sets the flag to true for the scope of the using block.
            // UpdateAfterOnTheFlyEvent reads that flag to decide whether to raise AddedItem,
            // EditedItem or DeletedItem.
            using (this._inAddEntry.BoundTo(true))
            {
                this.AddEntry(newItem);
            }
        }

        /// <summary>
        /// Add a new entry.
        /// </summary>
        /// <param name="newItem">The string value of the new entry.</param>
        protected virtual void AddEntry(string newItem)
        {
            this.FireAddingItemEvent(newItem);
            if (this._createScreenDelegate != null && this.AllowAdd)
            {
                var starter = new OnTheFlyStarter(this._createScreenDelegate);
                object returnValue = starter.AddOnTheFly(this, this._searchEditorWithText.SearchTextParent.ChildKeyMember, newItem);
                this.UpdateAfterOnTheFlyEvent(newItem, returnValue);
            }
        }

        public void UpdateAfterOnTheFlyEvent(string newItem, object lastSelectedValue)
        {
            this.SearchTextParent.ClearNeighboringCache();
            // An empty or null newItem comes from edit, delete, or add started on an
            // already-selected key, and the current row is then found by key. Otherwise the added
            // text is used to locate the row by display text.
            if (string.IsNullOrEmpty(newItem))
            {
                this.SearchTextParent.UpdateCurrentByKey(lastSelectedValue);
            }
            else
            {
                this.SearchTextParent.UpdateCurrentByDisplayText(lastSelectedValue);
            }
            // The order of checks decides which finished event fires when more than one flag is
            // set: add wins over edit, and edit wins over delete.
            if (this._inAddEntry.Value)
            {
                this.FireAddedItemEvent(newItem, lastSelectedValue);
            }
            else if (this._inEditEntry.Value)
            {
                this.FireEditedItemEvent(lastSelectedValue);
            }
            else if (this._inDeleteEntry.Value)
            {
                this.FireDeletedItemEvent(lastSelectedValue);
            }
            // The grid is updated only after the finished event, so handlers of that event see the
            // refreshed current row before it is written back to the grid.
            this.SearchTextParent.UpdateParent(this.Parent as UltraGrid);

            this.UpdateControl();
            if (this.BehaveMoreLikeACombo)
            {
                this.FireSelectionChanged();
            }
        }

        /// <summary>
        /// Edit an entry.
        /// </summary>
        protected virtual void EditEntry(object itemValue)
        {
            this.FireEditingItemEvent(itemValue);
            if (this._createScreenDelegate != null && this.AllowEdit)
            {
                var starter = new OnTheFlyStarter(this._createScreenDelegate);
                // After edit and delete, the current key is re-applied with no text, which
                // refreshes the shown description.
                starter.EditOnTheFly(this, this._searchEditorWithText.SearchTextParent.ChildKeyMember, itemValue);
                this.UpdateAfterOnTheFlyEvent(null, this.SearchTextParent.Key);
            }
        }

        /// <summary>
        /// Delete an entry.
        /// </summary>
        protected virtual void DeleteEntry(object itemValue)
        {
            this.FireDeletingItemEvent(itemValue);
            if (this._createScreenDelegate != null && this.AllowDelete)
            {
                var starter = new OnTheFlyStarter(this._createScreenDelegate);
                starter.DeleteOnTheFly(this, this._searchEditorWithText.SearchTextParent.ChildKeyMember, itemValue);
                this.UpdateAfterOnTheFlyEvent(null, this.SearchTextParent.Key);
            }
        }

        /// <summary>
        /// Gets/sets the delegate that is used to create the screen for AddOnTheFly/EditOnTheFly/DeleteOnTheFly.
        /// </summary>
        protected OnTheFlyStarter.CreateScreenDelegate CreateScreenDelegate
        {
            get
            {
                return this._createScreenDelegate;
            }
            set
            {
                this._createScreenDelegate = value;
            }
        }

        /// <summary>
        /// Gets/sets the filter expression.
        /// </summary>
        protected virtual Expression SystemFilter
        {
            get
            {
                return this.SearchTextParent.SystemFilter;
            }
            set
            {
                this.SearchTextParent.SystemFilter = value;
            }
        }

        /// <summary>
        /// Gets/sets the filter expression.
        /// </summary>
        protected virtual Expression RequiredFilter
        {
            get
            {
                return this.SearchTextParent.RequiredFilter;
            }
            set
            {
                this.SearchTextParent.RequiredFilter = value;
            }
        }

        /// <summary>
        /// In combo mode with the list open, the list's highlighted row is moved to the new key so
        /// it follows changes made by typing or by code.
        /// </summary>
        protected internal virtual void OnKeyChanged(EventArgs e)
        {
            if (this.KeyChanged != null)
            {
                this.KeyChanged(this, e);
            }
            if (this.BehaveMoreLikeACombo && this.IsDropped)
            {
                (this.DroppedDownSearchEditorWithText ?? this.SearchEditorWithText).DropDownSearchFilter.SelectKeyInList(this.Key);
            }
        }

        protected void FinishConstructorInitialization()
        {
            // Validates the configuration that subclasses must supply: a table, a key column, and
            // whichever display column is in use.
            if (string.IsNullOrEmpty(this.SearchTextParent.TableName))
            {
                throw new ArgumentException("TableName must be specified.");
            }
            if (string.IsNullOrEmpty(this.SearchTextParent.ChildKeyMember))
            {
                throw new ArgumentException("ChildKeyMember must be specified.");
            }
            if (this.SearchTextParent.UseDescriptionForDisplayMember)
            {
                if (string.IsNullOrEmpty(this.SearchTextParent.ChildDescriptionMember))
                {
                    throw new ArgumentException("ChildDescriptionMember must be specified because it is the display member.");
                }
            }
            else
            {
                if (string.IsNullOrEmpty(this.SearchTextParent.ChildIdMember))
                {
                    throw new ArgumentException("ChildIdMember must be specified because it is the display member.");
                }
            }
        }

        /// <summary>
        /// The text is only written when it differs, which avoids needless change events. The
        /// grid's active cell value is always set to the display text.
        /// </summary>
        internal void UpdateControl()
        {
            if (!this.Text.Equals(this.SearchTextParent.Text))
            {
                this.Text = this.SearchTextParent.Text;
                // Need to use -IsInEditMode here- because we don't want to call SelectAll
                // if we are on a row that has not gone into edit mode yet. If we do then a bunch of
                // ValueChanged events could be accidentally fired.
                if (this.IsInEditMode)
                {
                    this.SelectAll();
                }
            }
            var grid = this.Parent as UltraGrid;
            if (grid != null && grid.ActiveCell != null)
            {
                grid.ActiveCell.Value = this.Text;
                if (grid.ActiveCell.IsInEditMode)
                {
                    var me = grid.ActiveCell.EditorResolved;
                    if (me != null && me.IsInEditMode)
                    {
                        grid.ActiveCell.SelectAll();
                    }
                }
            }
        }

        #region Events

        private void _searchEditorWithText_KeyChanged(object sender, EventArgs e)
        {
            this.OnKeyChanged(e);
        }

        private void _addMenuItem_Click(object sender, EventArgs e)
        {
            string newItem;
            // With a key already selected, the add screen opens blank. With no key, the typed text
            // is pre-filled only when the menu has no Tag, meaning it was not opened from a grid.
            if (null != this.SearchTextParent.Key && !this.SearchTextParent.Key.Equals(DBNull.Value))
            {
                newItem = string.Empty;
            }
            else 
            {
                newItem = this._contextMenu.Tag == null ? this.SearchTextParent.Text : string.Empty;
            }
            using (this._inAddEntry.BoundTo(true))
            {
                this.AddEntry(newItem);
            }
        }

        private void _editMenuItem_Click(object sender, EventArgs e)
        {
            using (this._inEditEntry.BoundTo(true))
            {
                this.EditEntry(this._popupValue);
            }
        }

        private void _deleteMenuItem_Click(object sender, EventArgs e)
        {
            using (this._inDeleteEntry.BoundTo(true))
            {
                this.DeleteEntry(this._popupValue);
            }
        }

        private void _contextMenu_Popup(object sender, EventArgs e)
        {
            this.PrepareContextMenu(null);
        }
        protected MenuItem AddMenuItem
        {
            get
            {
                return this._addMenuItem;
            }
        }

        #endregion

        #region IValueControlEx Members

        internal void FireSelectionChanged()
        {
            if (this.InternalSelectionChanged != null)
            {
                this.InternalSelectionChanged(this, EventArgs.Empty);
            }
            // The snapshot is reset before UserChangedValue fires, so the following Validated or
            // Return does not report the same change again.
            this.ResetUserChangedValues();
            this.FireUserChangedValue();
        }

        event EventHandler IValueControl.ValueChanged
        {
            add
            {
                this.InternalSelectionChanged += value;
            }
            remove
            {
                this.InternalSelectionChanged -= value;
            }
        }

        object IValueControl.Value
        {
            get
            {
                return IValueControl_Value;
            }
            set
            {
                this.IValueControl_Value = value;
            }
        }

        string IValueControl.Text
        {
            get
            {
                return this.Text;
            }
            set
            {
                this.Text = value;
                // The new text is matched against the list with no prior key. FireSelectionChanged
                // only runs when Value is not null.
                if (this._searchTextParent != null)
                {
                    this._searchTextParent.Text = value;
                    this._searchTextParent.UpdateCurrentByDisplayText(DBNull.Value);
                }
                if (this.Value != null)
                {
                    this.FireSelectionChanged();
                }
            }
        }

        string IValueControl.TextForLabel
        {
            get
            {
                return this.Text;
            }
        }

        /// <summary>
        /// The key stands for the control's value through IValueControl. Text is shown only for
        /// display.
        /// </summary>
        protected object IValueControl_Value
        {
            get
            {
                return this.Key;
            }
            set
            {
                // A string that parses as an integer in the current culture becomes the key, so
                // "42" sets Key to the int 42. A string that does not parse is ignored when the
                // key and id columns differ. When they are the same column, the string itself is
                // used as the key.
                string sv = value as string;
                if (sv != null)
                {
                    int iv;
                    if (int.TryParse(sv, System.Globalization.NumberStyles.Integer, CommonFormatter.CurrentCulture, out iv))
                    {
                        this.Key = iv;
                        return;
                    }
                    else if (this.SearchTextParent.ChildKeyMember != this.SearchTextParent.ChildIdMember)
                    {
                        return;
                    }
                }
                this.Key = value;
            }
        }
        #endregion
        #region ISetupProperties Members

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected int DefaultMaxLength
        {
            get { return this._defaultMaxLength; }
            set 
            {
                // This check must run before the default changes. A MaxLength still at the old
                // default follows the new one, while a MaxLength the user set explicitly is kept.
                // Example: default 32767 and MaxLength 32767, then DefaultMaxLength = 50 gives
                // MaxLength 50.
                bool shouldReset = !this.ShouldSerializeMaxLength();
                this._defaultMaxLength = value;
                if(shouldReset)
                {
                    this.ResetMaxLength();
                }
            }
        }
        protected bool ShouldSerializeMaxLength()
        {
            return this.MaxLength != this.DefaultMaxLength;
        }

        public void ResetMaxLength()
        {
            this.MaxLength = this.DefaultMaxLength;
        }
        public new int MaxLength
        {
            get { return base.MaxLength; }
            set
            {
                base.MaxLength = value;
            }
        }
        #endregion

        public event EventHandler UserChangedValue;
        void FireUserChangedValue()
        {
            if (this.UserChangedValue != null)
            {
                this.UserChangedValue(this, EventArgs.Empty);
            }
        }

        protected void SafeBeginInvoke(Action action)
        {
            // Without a window handle, BeginInvoke would throw, so the action runs synchronously
            // instead.
            if (this.IsHandleCreated)
            {
                this.BeginInvoke(new MethodInvoker(action));
            }
            else
            {
                action();
            }
        }


        #region RowSelectedEvent

        /// <summary>
        /// Only the data row is supplied, and the grid row argument is null.
        /// </summary>
        internal void FireRowSelectedWithDataRow(DataRow dataRow)
        {
            if (this.RowSelected != null)
            {
                this.RowSelected(this, new SearchRowSelectedEventArgs(null, dataRow));
            }
        }

        /// <summary>
        /// Only the grid row is supplied, and the data row argument is null.
        /// </summary>
        internal void FireRowSelectedWithGridRow(UltraGridRow row)
        {
            if (this.RowSelected != null)
            {
                this.RowSelected(this, new SearchRowSelectedEventArgs(row, null));
            }
        }

        #endregion

        private string AddPromptUniqueMessageId
        {
            get
            {
                // Example: a settings key of "Orders" and a table of "Customer" give
                // "Orders_Customer_AddPrompt". The remembered answer is therefore scoped per grid
                // setting and table.
                return this.SearchTextParent.GridSettingsKey + "_" + this.SearchTextParent.TableName + "_AddPrompt";
            }
        }

        /// <summary>
        /// Prompts the user to add a new item.
        /// </summary>
        /// <param name="invalidText">The invalid text.</param>
        /// <returns></returns>
        public virtual DialogResult ShowAddPrompt(string invalidText)
        {
            string prompt = this.OnTheFlyStrings.DoYouWishToAddPromptText(invalidText);
            bool dontShowAgainVisible = this.AllowDontShowAgainOnAOFPrompt;
            Form finalParent = this.FindForm();
            // While the form is minimised, no prompt is shown and the add is declined as Cancel.
            if (finalParent != null && finalParent.WindowState == FormWindowState.Minimized)
            {
                return DialogResult.Cancel;
            }
            VistaStyleTaskDialog.VistaStyleTaskDialog.CommonButton? result = VistaStyleTaskDialog.VistaStyleTaskDialog.ShowOptionalPrompt(finalParent, this.AddPromptUniqueMessageId, dialog =>
            {
                dialog.Text = BrandManager.GetProductName(CommonFormatter.CurrentUICulture);
                dialog.BoxIcon = SystemIcons.Question.ToBitmap();
                dialog.PromptText = GlossaryTerms.Instance.Translate(prompt);
                dialog.CommonButtons = VistaStyleTaskDialog.VistaStyleTaskDialog.CommonButton.Yes | VistaStyleTaskDialog.VistaStyleTaskDialog.CommonButton.No;
                dialog.DontShowAgainVisible = dontShowAgainVisible;
            },!dontShowAgainVisible).CommonButtonResult;

            if ((result != null) && (result == VistaStyleTaskDialog.VistaStyleTaskDialog.CommonButton.Yes))
            {
                return DialogResult.Yes;
            }
            // Declining in text-box mode shows the warning tooltip. Combo mode shows nothing here.
            if (!this.BehaveMoreLikeACombo)
            {
                this.ShowNotAvailableMessage(invalidText);
            }
            return DialogResult.Cancel;
        }

        /// <summary>
        /// Displays the item not available prompt.
        /// </summary>
        public virtual void ShowNotAvailablePrompt(string invalidText)
        {
            string prompt = this.OnTheFlyStrings.EntryNotAvailablePromptText();
            MessageBox.Show(this.FindForm(), GlossaryTerms.Instance.Translate(prompt), BrandManager.GetProductName(CommonFormatter.CurrentUICulture));
        }

        /// <summary>
        /// Helper function that handles displaying the "Item does not exist" message.
        /// </summary>
        public virtual void ShowNotAvailableMessage(string invalidText)
        {
            if (this.BehaveMoreLikeACombo)
            {
                this.ShowNotAvailablePrompt(invalidText);
            }
            else
            {
                // The text is escaped because the tooltip uses the formatted text style, which
                // reads markup. Without escaping, characters such as < or & in user input would be
                // read as markup.
                invalidText = System.Security.SecurityElement.Escape(invalidText);
                string toolTipTitle = this.OnTheFlyStrings.EntryNotAvailableToolTipTitleText();
                string toolTipMessage = this.OnTheFlyStrings.EntryNotAvailableToolTipText(invalidText);
                this.ShowToolTipMessage(toolTipTitle, toolTipMessage);
            }
        }

        /// <summary>
        /// Shows the tool tip message with the given title and message.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        public void ShowToolTipMessage(string title, string message)
        {
            // Inside a grid, the balloon anchors to the active cell's text box when that cell uses
            // this editor type.
            Control control = this; // We should only show the tool tip for the text receptable for this editor.
            var grid = this.Parent as UltraGrid;
            if (grid != null && grid.ActiveCell != null)
            {
                var editorResolved = grid.ActiveCell.EditorResolved as SearchEditorWithText;
                if (editorResolved != null)
                {
                    control = editorResolved.TextBox;
                }
            }
            if (this._toolTip == null)
            {
                this._toolTip = new Infragistics.Win.ToolTip(this);
            }
            if (this._toolTip.IsVisible)
            {
                this._toolTip.Hide();
            }
            this._toolTip.ToolTipTextStyle = ToolTipTextStyle.Formatted;
            this._toolTip.ToolTipImage = ToolTipImage.Warning;
            this._toolTip.DisplayStyle = ToolTipDisplayStyle.BalloonTip;
            this._toolTip.ToolTipTitle = title;
            this._toolTip.ToolTipText = message;
            this._toolTip.AutoPopDelay = 8000;// 8 seconds to display the tool tip
            Rectangle targetControlRectOnScreen = control.RectangleToScreen(control.ClientRectangle);
            // The balloon points at the centre of the target control, in screen coordinates.
            this._toolTip.Show(new Point(targetControlRectOnScreen.X + control.Width/2, targetControlRectOnScreen.Y + control.Height/2));
            this._toolTipPoppedUpTime = DateTime.UtcNow;
        }

        internal void HideToolTip(bool forceHide = false)
        {
            // Unless forced, the tooltip stays up for at least one second after being shown, so a
            // key press straight after it pops does not dismiss it. Validation always hides it.
            bool minimumTimeElapsed = this._toolTipPoppedUpTime.HasValue && this._toolTipPoppedUpTime.Value.AddSeconds(1) <= DateTime.UtcNow;
            if ((forceHide || minimumTimeElapsed) && this._toolTip != null && this._toolTip.IsVisible)
            {
                this._toolTip.Hide();
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._contextMenu = new System.Windows.Forms.ContextMenu();
            this._addMenuItem = new System.Windows.Forms.MenuItem();
            this._editMenuItem = new System.Windows.Forms.MenuItem();
            this._deleteMenuItem = new System.Windows.Forms.MenuItem();
            System.Windows.Forms.MenuItem editMenuItem;
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // _editMenuItem
            // 
            editMenuItem = new MenuItem();
            editMenuItem.Name = "_editMenuItem";
            // 
            // _contextMenu
            // 
            this._contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this._addMenuItem,
            this._editMenuItem,
            this._deleteMenuItem});
            this._contextMenu.Name = "_contextMenu";
            this._contextMenu.Popup += new System.EventHandler(this._contextMenu_Popup);
            // 
            // _addMenuItem
            // 
            this._addMenuItem.Index = 0;
            this._addMenuItem.Name = "_addMenuItem";
            this._addMenuItem.Click += new System.EventHandler(this._addMenuItem_Click);
            // 
            // _editMenuItem
            // 
            this._editMenuItem.Index = 1;
            this._editMenuItem.Name = "_editMenuItem";
            this._editMenuItem.Click += new System.EventHandler(this._editMenuItem_Click);
            // 
            // _deleteMenuItem
            // 
            this._deleteMenuItem.Index = 2;
            this._deleteMenuItem.Name = "_deleteMenuItem";
            this._deleteMenuItem.Click += new System.EventHandler(this._deleteMenuItem_Click);
            // 
            // SearchUltraTextEditor
            // 
            this.ContextMenu = this._contextMenu;
            this.Size = new System.Drawing.Size(100, 21);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #region IValueControl Members

        event EventHandler IValueControl.Leave
        {
            add
            {
                base.Leave += value;
            }
            remove
            {
                base.Leave -= value;
            }
        }

        event KeyEventHandler IValueControl.KeyUp
        {
            add
            {
                base.KeyUp += value;
            }
            remove
            {
                base.KeyUp -= value;
            }
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenu _contextMenu;
        private System.Windows.Forms.MenuItem _addMenuItem;
        private System.Windows.Forms.MenuItem _editMenuItem;
        private System.Windows.Forms.MenuItem _deleteMenuItem;
    }
}
