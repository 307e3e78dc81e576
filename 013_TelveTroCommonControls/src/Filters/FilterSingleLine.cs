/*
 * Hosts a one-line filter: a search box on top and, below it, a filter-by combo, a method combo
 * and value controls from SingleFilterControl, which collapse into a descriptive label. LoadFilter
 * stores the handlers from LoadFilterArgs, builds a private FilterConfigurationDataSet holding one
 * temporary Filter row and a working FilterLine row, and restores saved or provider-default
 * settings into the controls. Edits flow through value-changed, key-up, validated and leave
 * handlers into IsFilterValid, which rewrites the working row, and into CanApplyFilter, which
 * drives the apply button and the form's accept button. ApplyCurrentFilter lets the site cancel,
 * then RaiseApplyFilterEvent copies the working data set, adds a search subfilter for the search
 * text, stores it as CurrentFilter, raises the apply handler and saves settings. A static registry
 * of work-item and view types decides whether saved settings are cleared on a view's first load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using TelveTro.Common.Schema;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Common.TypedDataSets;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinEditors.UltraWinCalc;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.ObjectBuilder;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Controls;
using TelveTro.Common;

namespace TelveTro.Common.Controls.Filters
{
  /// <summary>
  /// User control that implements a single line filter.  This control is
  /// intended to support both expanding and contracting to support an additional
  /// viewable area when necessary.  The single line filter is also intended to
  /// hide additional filtering controls necessary to show "Between" or "In" filter
  /// method data.
  /// </summary>
  public partial class FilterSingleLine
    : SingleFilterControl, ISupportsRefreshFilter
  {
    #region fields & types

    /// <summary>
    /// Matches RaiseApplyFilterEvent's signature so a call from another thread can be re-dispatched
    /// to the UI thread through Invoke.
    /// </summary>
    private delegate void RaiseApplyFilterEventDelegate(
      bool raiseEventOnly, object defaultKeyValue);

    /// <summary>
    /// Key for the FilterDescriptionChanged handlers kept in the component's Events list;
    /// UpdateFilterLabel raises the event only when the label text really changes.
    /// </summary>
    private static readonly object FilterDescriptionChangedEvent = new object();

    /// <summary>
    /// The search filter type.
    /// </summary>
    public const string SearchSubfilterDescription = "58EACA8C55AA4f62B14225C09077EE";

    /// <summary>
    /// The description to give for a new FilterRow. Identifies a FilterRow as special, so
    /// it is not shown in the FilterManagement window.
    /// </summary>
    public const string TemporarySingleLineFilterDescription = "550DC4B4AF7A457a83C97AADDFD727";

    /// <summary>
    /// Used as the search box's designer width and as the label's minimum width whenever a
    /// description is shown; an empty description drops the label's minimum width to zero.
    /// </summary>
    private const int FILTER_LABEL_MINIMUM_WIDTH = 100;

    /// <summary>
    /// Set at the end of a disposing call so later Dispose calls return at once instead of
    /// disposing the data set and timer again.
    /// </summary>
    private bool _disposed;

    /// <summary>
    /// Both handlers come from LoadFilterArgs in SetupSingleFilterLine. _applyingFilter can cancel
    /// an apply through CancelEventArgs; _applyFilter receives the built ApplyFilterEventArgs, and
    /// while it is null RaiseApplyFilterEvent does nothing.
    /// </summary>
    [CanBeNull] private EventHandler<CancelEventArgs> _applyingFilter;
    private EventHandler<ApplyFilterEventArgs> _applyFilter;

    /// <summary>
    /// Null until first assigned, and while null CanApplyFilter reports the apply button's Enabled
    /// state; the setter compares against this cached value, so the first assignment always reaches
    /// the button.
    /// </summary>
    [CanBeNull] private bool? _canApplyFilter;
    /// <summary>
    /// Form whose AcceptButton is handed to the apply button while a filter can be applied; Dispose
    /// sets that AcceptButton back to null.
    /// </summary>
    [CanBeNull] private Form _acceptForm;

    /// <summary>
    /// Y of the filter-by row captured the first time ShowSearch is set, so turning search back on
    /// can move the row back to where the designer put it.
    /// </summary>
    private int? _originalYLocation;

    /// <summary>
    /// Filled lazily by the DataService property from CommonServiceManager.CurrentDataService.
    /// </summary>
    [CanBeNull] private TelveTro.Common.DataService.ICommonDataService _dataService;

    #region CurrentFilter

    /// <summary>
    /// Arguments last passed to the apply handler; cleared by LoadFilter and Dispose, and read by
    /// CurrentFilterID, CurrentFilterDataSet and GenerateFilterMemento.
    /// </summary>
    [CanBeNull]
    private ApplyFilterEventArgs _currentFilter;

    #endregion

    /// <summary>
    /// Filter type loaded by SetupSingleFilterLine; when it is zero or less the expansion button
    /// stays hidden and search text lines have no filter type to hang on.
    /// </summary>
    private int _filterTypeID;

    /// <summary>
    /// The single temporary Filter row in the unapplied data set; its FilterID keys the working
    /// filter line, the FilterSelect rows and the search value written by
    /// SetFilterLineRowSearchValue.
    /// </summary>
    [CanBeNull]
    private FilterConfigurationDataSet.FilterRow _filterRow;

    /// <summary>
    /// Created only for a positive filter type; while null, RefreshFilter returns early and
    /// LoadFilter falls back to an empty FilterSettings.
    /// </summary>
    private FilterProvider _filterProvider;

    /// <summary>
    /// Working filter line added through a DataView; IsFilterValid clears and refills its columns
    /// on every call, so it always reflects the controls as they are now.
    /// </summary>
    [CanBeNull]
    private DataRowView _newFilterLine;

    /// <summary>
    /// Working copy that edits are written into before being applied; SetupSingleFilterLine
    /// replaces it on every load, and each apply merges it into a fresh data set so handlers never
    /// hold this instance.
    /// </summary>
    [NotNull]
    private FilterConfigurationDataSet _unappliedFilterDataSet =
      new FilterConfigurationDataSet();

    /// <summary>
    /// Filter id reported with the next apply: -1 when filter-by is empty, the selected row's
    /// FilterID otherwise, or the temporary filter's id once search text has been written.
    /// </summary>
    private int _unappliedFilterID;

    /// <summary>
    /// True when the last apply or load had a filter-by selection; lets HandleControlValueChanged
    /// enable apply after filter-by is cleared, so the clearing itself can be applied.
    /// </summary>
    private bool _appliedFilterSelected;

    /// <summary>
    /// Taken from the IsFilter cell of the selected filter-by row; a saved filter needs no method
    /// or values, so IsFilterMethodHidden treats the method as hidden.
    /// </summary>
    private bool _isCustomFilterSelected;

    /// <summary>
    /// Debounce timer created on the first value change; while it runs FilterChangeIsComing is
    /// true, and ApplyCurrentFilter and RaiseApplyFilterEvent flush it before reading the filter.
    /// </summary>
    [CanBeNull] private Timer _delayControlValueChanged = null;

    [NotNull] private SmartButton _applyFilterButton;
    private System.Windows.Forms.ToolTip _applyFilterToolTip;
    private SafeUltraTextEditor _searchTextbox;
    [CanBeNull] private IFilterSettings _filterSettings;
    private SmartButton _expansionButton;
    private CaptionLabel _filterLabel;

    /// <summary>
    /// When set, the next key-up in the search box skips the Escape-to-clear handling;
    /// SearchTextboxKeyUp resets it after every key.
    /// </summary>
    private bool _ignoreNextKeyUp;
    private const int DefaultExpansionOffSet = 3;

    private int _expansionOffset = DefaultExpansionOffSet;

    /// <summary>
    /// Parent whose Resize event is subscribed, kept so the handler can be detached when the parent
    /// changes or monitoring is turned off.
    /// </summary>
    private Control _existingParent;

    /// <summary>
    /// Set in OnLoad outside design mode; until then RepositionShortcutFilter and SetWidth do
    /// nothing, since child sizes are not final.
    /// </summary>
    private bool _loaded;

    /// <summary>
    /// Set once a filter-by change has been handled and cleared on entering the combo; leaving the
    /// combo or pressing Enter applies only when it is set.
    /// </summary>
    private bool _filterByValueChanged;

    /// <summary>
    /// Search text as it was on entering the box or at the last search apply; leave, Enter and the
    /// go button apply only when the text differs from it, so unchanged text is not reapplied.
    /// </summary>
    [CanBeNull]
    private string _searchTextOnEnter;

    /// <summary>
    /// Null until first assigned, so the first Expanded assignment always runs the layout code,
    /// even when the value is false.
    /// </summary>
    [CanBeNull]
    private bool? _expanded;

    private readonly OptionsTextEditorController _searchStringOptionsController;

    private SmartButton _filterManagement;

    private readonly NullableTextEditorController _searchStringNullableTextEditorController;

    /// <summary>
    /// Set once SearchNullText is assigned, so PerformTranslation stops replacing the search box's
    /// null text with the translated default.
    /// </summary>
    private bool _searchNullTextOverridden;

    /// <summary>
    /// A filter-by change made while its list is dropped down is recorded here and handled in
    /// FilterByComboAfterCloseUp instead.
    /// </summary>
    private bool _needToHandleValueChange;
    /// <summary>
    /// Set when an operator-only method is picked while the method combo has focus; the pending
    /// filter runs on Enter, on leave or on close-up, and entering the combo discards it.
    /// </summary>
    private bool _needToFilterDueToMethodChanging = false;
    /// <summary>
    /// While true, ApplyCurrentFilter returns at once so the value events raised while restoring
    /// settings do not apply a half-restored filter.
    /// </summary>
    private bool _inInitializeFilterControls;
    
    /// <summary>
    /// Used when AddShortcutFilterControl is called
    /// </summary>
    private IShortcutFilterControl _shortcutFilterControl = null;

    #endregion

    #region events

    /// <summary>
    /// Fired when the user clicks on the FilterManagement Button.
    /// </summary>
    public event HandledEventHandler FilterManagement;

    /// <summary>
    /// Enabled property of Apply Filter Button was changed.
    /// </summary>
    [CanBeNull]
    public event EventHandler<DataEventArgs<bool>> ApplyFilterButtonEnabledChanged;

    /// <summary>
    /// An event raised when mouse wheel is used within the Search Text Box
    /// </summary>
    public event MouseEventHandler SearchTextBoxMouseWheel;

    /// <summary>
    /// An event raised when search text was cleared
    /// </summary>
    public event EventHandler SearchTextBoxCleared;

    /// <summary>
    /// An event raised when the value in the Filter By combo clicked X to clear
    /// and the escape key was pressed
    /// </summary>
    public event EventHandler SearchFilterFilterByComboCleared;

    /// <summary>
    /// An event raised when a filter is about to be applied
    /// </summary>
    [CanBeNull]
    public event CancelEventHandler FilterApplying;

    #endregion

    #region constructors

    /// <summary>
    /// Creates a new instance of a filterSingleLine object.
    /// </summary>
    public FilterSingleLine()
    {
      // Child controls must exist before the controllers below attach to the search box.
      InitializeComponent();

      // With this controller, clearing the search box runs HandleSearchCleared and confirming it
      // runs HandleSearchGo, both of which apply the filter.
      _searchStringNullableTextEditorController =
        new NullableTextEditorController(_searchTextbox, this, "",
                                         new EventHandler(HandleSearchCleared),
                                         new EventHandler(HandleSearchGo),
                                         NullableTextEditorController.NullableTextEditorControllerStyle.Persists);

      // Supplies the search mode, recent searches and chosen search fields; each of its three
      // events ends in a reapply of the search.
      _searchStringOptionsController = new OptionsTextEditorController(_searchTextbox);
      _searchStringOptionsController.SearchOptionChanged += SearchStringOptionsControllerSearchOptionChanged;
      _searchStringOptionsController.RecentSearchSelected += SearchStringOptionsControllerRecentSearchSelected;
      _searchStringOptionsController.SelectedSearchFieldsChanged +=
        SearchStringOptionsControllerSelectedSearchFieldsChanged;

      _applyFilterButton.Appearance.Image = ResourceLoader.LoadImage("arrow_right_green");
      _applyFilterButton.Click += ApplyFilterButtonClick;
      _applyFilterButton.EnabledChanged += ApplyFilterButtonHasChangedEnabledState;
      // Keeps the apply button above any control that overlaps its position.
      _applyFilterButton.BringToFront();
      
      _searchTextbox.MouseWheel += SearchTextboxMouseWheel;
      _expansionButton.MouseWheel += SearchTextboxMouseWheel;

      // Each time the control is re-parented, the Resize subscription moves to the new parent.
      ParentChanged += OurParentChanged;
      
      // to make sure that the current changes are applied to field chooser...
      FilterByCombo.Leave += OnFilterByComboOnLeave;
      FilterByCombo.Enter += FilterByComboEnter;
      FilterByCombo.AfterCloseUp += FilterByComboAfterCloseUp;
      FilterMethodCombo.AfterCloseUp += FilterMethodCombo_AfterCloseUp;
      
      // The static flag is read here, at construction, to hide the button; passing 0 for the
      // splitter position leaves the combo and search widths unchanged while the rest of the row
      // is re-laid out.
      if (HideFilterManagementButton)
      {
        _filterManagement.Visible = false;
        RepositionControls(0, Width);
      }
    }

    /// <summary>
    /// Static, so it applies to every instance created while it is set.
    /// </summary>
    public static bool HideFilterManagementButton { get; set; }
    #endregion

    #region public
    [CanBeNull, DefaultValue(null), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public List<string> RecentSearches
    {
      get
      {
        return _searchStringOptionsController.RecentSearches;
      }
      set
      {
        _searchStringOptionsController.RecentSearches = value;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool HaveSearchFields
    {
      get
      {
        // True when the options controller has at least one search field menu item, which
        // SetupSingleFilterLine fills from the filter-by rows.
        return _searchStringOptionsController.SearchFieldMenuItems.Any();
      }
    }

    /// <summary>
    /// Visibility of the Apply Filter button.
    /// </summary>
    [DefaultValue(false)]
    public bool ApplyFilterButtonVisible
    {
      get { return _applyFilterButton.Visible; }
      set { _applyFilterButton.Visible = value; }
    }

    /// <summary>
    /// Controls the position offset when the control is expanded.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int ExpansionOffset
    {
      get { return _expansionOffset; }
      set { _expansionOffset = value; }
    }

    /// <summary>
    /// Indicates whether the control follows size changes of its parent.
    /// </summary>
    [DefaultValue(true)]
    [Browsable(true)]
    public bool MonitorParentResizes
    {
      get
      {
        return _monitorParentResizes;
      }
      set
      {
        _monitorParentResizes = value;
        // Detaching before any reattach keeps at most one Resize subscription on the parent,
        // however often this is set.
        IgnoreParentChanges();
        if (_monitorParentResizes)
        {
          TrackParentChanges();
        }
      }
    }

    /// <summary>
    /// Specifies how far to move the right side of the Filter Label off the width
    /// of the control.  This may be necessary when using Grid.FilterControl Filter 
    /// Management so the label lines up with the Grid.FilterControlBase area.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int FilterLabelResizeHedge { get; set; }

    public int CurrentFilterID
    {
      get
      {
        // Zero when nothing has been applied yet or the applied filter carries no filter row.
        return CurrentFilter?.FilterFilterRow?.FilterID ?? 0;
      }
    }

    [NotNull]
    public FilterConfigurationDataSet CurrentFilterDataSet
    {
      get
      {
        // With no applied filter a new, empty data set is returned, so each such call yields a
        // different instance.
        return CurrentFilter?.FilterDataSet ?? new FilterConfigurationDataSet();
      }
    }

    [CanBeNull]
    public ApplyFilterEventArgs CurrentFilter
    {
      get { return _currentFilter; }
    }

    /// <summary>
    /// Indicates whether a filter has been chosen and, unless it is a saved custom filter,
    /// a method with valid values or selected items.
    /// </summary>
    public bool IsFilterReadyForUse
    {
      get
      {
        // Example: a saved filter chosen in filter-by is ready at once; an ordinary base type is
        // ready only with a method plus selected items or the value controls that method needs.
        bool filterReady = (FilterByCombo != null && FilterByCombo.Value != null);
        if (filterReady && _isCustomFilterSelected)
        {
          return true;
        }
        bool filterMethodReady = (FilterMethodCombo != null && FilterMethodCombo.Value != null);
        if (filterReady && filterMethodReady)
        {
          if (((this.SelectionControl != null && this.SelectionControl.Items.Count > 0) || this.AreSelectedControlsValid()))
          {
            return true;
          }
        }
        return false;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string SearchNullText
    {
      get
      {
        return _searchStringNullableTextEditorController.NullText;
      }
      set
      {
        // Marks the null text as overridden so PerformTranslation no longer resets it.
        _searchNullTextOverridden = true;
        _searchStringNullableTextEditorController.NullText = value;
      }
    }

    /// <summary>
    /// If true, we will move several items over to allow for the search box.
    /// </summary>
    [DefaultValue(true)]
    public bool ShowSearch
    {
      get { return _showSearch; }
      set
      {
        _showSearch = value;
        _searchTextbox.Visible = value;
        // The expansion button only shows when a filter type with filters was loaded.
        _expansionButton.Visible = value && _filterTypeID > 0;
        _filterLabel.Visible = value;
        RepositionShortcutFilter();

        SetWidth();

        // Captured once, before any move, so later toggles return the row to its designer
        // position.
        if (_originalYLocation == null)
        {
          _originalYLocation = FilterByCombo.Location.Y;
        }

        if (_showSearch)
        {
          MoveFilterByComboAndItsControls(_originalYLocation.Value);
        }
        else
        {
          // With search hidden the filter-by row moves up into the search box's row.
          MoveFilterByComboAndItsControls(_searchTextbox.Location.Y);
        }

        // Hiding search also collapses the control; the Expanded setter then enables the filter
        // row because ShowSearch is false.
        Expanded = _showSearch;
      }
    }

    [NotNull]
    public IEnumerable<DataRow> FilterBySearchFields
    {
      get { return _searchStringOptionsController.FilterBySearchFields; }
    }

    public string FilterDescription
    {
      get
      {
        return _filterLabel.Text;
      }
    }

    public event EventHandler FilterDescriptionChanged
    {
      [UsedImplicitly]
      add
      {
        // Stored in the component's Events list rather than a field; OnFilterDescriptionChanged
        // reads the same key.
        Events.AddHandler(FilterDescriptionChangedEvent, value);
      }
      [UsedImplicitly]
      remove
      {
        Events.RemoveHandler(FilterDescriptionChangedEvent, value);
      }
    }

    protected virtual void OnFilterDescriptionChanged(EventArgs e)
    {
      var handler = (EventHandler)Events[FilterDescriptionChangedEvent];
      if (handler != null)
      {
        handler(this, e);
      }
    }

    /// <summary>
    /// Indicates whether filters are supported. If no filters are associated with the FilterType
    /// this value will be set to false.
    /// </summary>
    public bool FiltersSupported { get; protected set; }

    /// <summary>
    /// Controls whether or not we change the width on our own to fit our visible controls
    /// </summary>
    [DefaultValue(false)]
    public bool AutoFitWidth { get; set; }
    #endregion

    #region methods
    /// <summary>
    /// Disable color changes on expansion and filter management buttons
    /// </summary>
    public void DisableBackColorChangingForButtons()
    {
      // Each handler forces its button's back color back to the system control color whenever
      // anything changes it.
      _expansionButton.BackColorChanged += ExpansionButtonBackColorChanged;
      _filterManagement.BackColorChanged += FilterManagementBackColorChanged;
    }

    public bool IsSearchTextBox(Control c)
    {
      return c == _searchTextbox;
    }

    #region FilterSingleLine implementing base methods

    public override void FireRaiseApplyFilterEvent(bool raiseEventOnly, object defaultKeyValue)
    {
      // Disabling apply afterwards keeps the button from suggesting a change that was just
      // applied.
      RaiseApplyFilterEvent(raiseEventOnly, defaultKeyValue);
      CanApplyFilter = false;
    }

    public override void PerformTranslation()
    {
      // Translation can be triggered after disposal; touching child controls then would fail.
      if (IsDisposed)
      {
        return;
      }

      if (!_searchNullTextOverridden)
      {
        _searchTextbox.NullText = ControlStrings.SelectionGridControl_Search_Label;
      }
      FilterByCombo.NullText = ControlStrings.FilterSingleLine_FilterNullText;
      FilterMethodCombo.NullText = ControlStrings.FilterSingleLine_MethodNullText;
      base.PerformTranslation();
      _filterManagement.Text = ControlStrings.FilterSingleLine_ElipseButton;

      // Suspending row synchronization keeps the combo from reselecting rows while its
      // descriptions are rewritten.
      FilterByCombo.SuspendRowSynchronization();
      if (FilterByCombo.DataSource != null)
      {
        FilterControl.TranslateFilterBy(((DataView)FilterByCombo.DataSource).Table.DataSet);
      }
      FilterByCombo.ResumeRowSynchronization();

      //we must find controls that are ITranslator and call them
      //some of our ui objects that support ITranslator do require more info in the child we keep track of that with these objects
      foreach (Control child in base.Controls)
      {
        // Only direct children are checked; a translator that is also a value control has its
        // change handlers removed during translation so the text change does not count as a user
        // edit.
        var translator = child as ITranslator;
        if (translator != null)
        {
          var valueControl = child as IValueControl;

          // Forcing a translation can cause an unnecessary UserChangedValue/ValueChanged event
          ControlValueChangedUnsubscribe(valueControl);
          translator.PerformTranslation();
          ControlValueChangedSubscribe(valueControl);
        }
      }

      _searchStringOptionsController.PerformTranslation();
      // IsFilterValid also rewrites the working line, so the label is refreshed only from a
      // consistent state.
      if (IsFilterValid())
      {
        UpdateFilterLabel();
      }
    }

    public void SelectDefaultSearchOptions([NotNull] string[] defaultItems)
    {
      // An existing selection of search fields, such as one restored in LoadFilter, wins over
      // these defaults.
      if (_searchStringOptionsController.SelectedSearchFields.Any())
      {
        return;
      }

      _searchStringOptionsController.DefaultCheckedMenuItems = defaultItems;
      _searchStringOptionsController.SelectDefaultMenuItems();
    }

    /// <summary>
    /// Loads the filter with new data based on the specified filter id and restores the saved
    /// or default filter settings.
    /// </summary>
    /// <param name="loadFilterArgs"></param>
    /// <returns>true if the restored or default filter settings could be used as they were.</returns>
    public bool LoadFilter(LoadFilterArgs loadFilterArgs)
    {
      // Wires handlers and rebuilds the working data set before any settings are read; the
      // previous applied filter belongs to the old data and is dropped.
      SetupSingleFilterLine(loadFilterArgs);
      _currentFilter = null;

      _filterSettings = loadFilterArgs.FilterSettings;

      FilterSettings currentFilterSettings = null;

      bool failedWithDefaultSettings = false;
      // Checked before restoring, because on a first load it may decide that saved settings must
      // be ignored.
      bool clearOnFirstLoad = ClearFilterSettingsOnFirstLoad();
      if (_filterSettings != null && !clearOnFirstLoad && loadFilterArgs.HideFilterControls != true)
      {
        currentFilterSettings = _filterSettings.Restore();
      }

      int? baseId = GetItemIdFromDefaultFilterArgs(loadFilterArgs.DefaultFilterArgs);
      // No restorable settings: take the provider's defaults and flag them so a not-ready result
      // is not retried with the same defaults.
      if (currentFilterSettings == null)
      {
        if (_filterProvider != null)
        {
          currentFilterSettings = _filterProvider.GetDefaultFilterSettings(DataService, baseId, loadFilterArgs.DefaultFilterArgs);
          failedWithDefaultSettings = true;
        }
        else
        {
          currentFilterSettings = new FilterSettings();
        }
      }

      // When starting fresh, the chosen defaults overwrite the current settings object so later
      // saves begin from them.
      if (_filterSettings != null && (clearOnFirstLoad || loadFilterArgs.HideFilterControls == true))
      {
        _filterSettings.Current.CopyFrom(currentFilterSettings);
      }

      bool usingSettings = false;
      // A BaseId of -1 or 0 means no filter-by entry to restore, so the controls are left empty.
      if (currentFilterSettings.BaseId != -1 && currentFilterSettings.BaseId != 0)
      {
        InitializeFilterControls(currentFilterSettings);
        // Restored settings that no longer give a usable filter are replaced by the provider's
        // defaults; the result is then reported as not using the settings.
        if (!IsFilterReadyForUse && !failedWithDefaultSettings)
        {
          if (_filterProvider != null)
          {
            currentFilterSettings = _filterProvider.GetDefaultFilterSettings(DataService, baseId, loadFilterArgs.DefaultFilterArgs);
            InitializeFilterControls(currentFilterSettings);
          }
        }
        else
        {
          usingSettings = true;
        }
      }

      if (_filterSettings != null)
      {
        SelectedSearchField[] searchFields = _filterSettings.Current.SelectedSearchFields;
        if (searchFields.Any())
        {
          _searchStringOptionsController.SelectedSearchFields = searchFields;
        }
      }

      // Without saved search fields, the controller's default menu items become the selection.
      if (!_searchStringOptionsController.SelectedSearchFields.Any())
      {
        _searchStringOptionsController.SelectDefaultMenuItems();
      }

      Expanded = currentFilterSettings.Expanded;
      // Records whether a filter-by choice was restored, which later allows clearing it to be
      // applied.
      _appliedFilterSelected = (FilterByCombo.SelectedRow != null);
      RefreshFilterByComboNullableTextController();

      _expansionButton.Visible = (ShowSearch && _filterTypeID > 0);
      UpdateFilterLabel();

      // Explicit control values from the caller are applied after the restored settings and so
      // override them.
      if (loadFilterArgs.FilterControlValues != null)
      {
        Value = loadFilterArgs.FilterControlValues;
      }
      PerformTranslation();

      if (loadFilterArgs.HideFilterControls == true)
      {
        // With the type briefly zero, ShowSearch leaves the expansion button hidden; the real id
        // is put back so later refreshes use it.
        int tempFilterTypeID = _filterTypeID;
        _filterTypeID = 0; // We keep these controls on the screen but need to prevent beating up the database to get stuff
        ShowSearch = true;
        HideFilterControls();
        Expanded = false;
        _expansionButton.Visible = false;
        _filterLabel.Visible = false;
        _filterTypeID = tempFilterTypeID;
      }

      // True only when restored settings were used as they were, or when the provider's defaults
      // were the first choice.
      return usingSettings;
    }

    private void SetDefaultFilterType([NotNull] string defaultFilterType, bool? expanded)
    {
      if (FilterByCombo.DataSource is DataView)
      {
        // Matching is case-insensitive on the row's description; with no match the selection and
        // expansion stay as they are.
        var matchingRow = FilterByCombo.Rows.Cast<UltraGridRow>()
              .Where(gridRow => ((string)gridRow.Cells["FilterLineTypeDescription"].Value).Equals(defaultFilterType, StringComparison.OrdinalIgnoreCase))
              .FirstOrDefault();
        if (matchingRow != null)
        {
          // Expands unless the caller passed false, so the chosen filter-by row is visible.
          Expanded = !expanded.HasValue || expanded.Value;
          FilterByCombo.SelectedRow = matchingRow;
        }
      }
    }

    private void SetDefaultFilterMethod(FilterMethod filterMethod)
    {
      if (FilterMethodCombo.DataSource is BindingList<FilterMethodListItem>)
      {
        // Only works when the method combo is bound to a list of FilterMethodListItem; otherwise
        // nothing is selected.
        var matchingRow = FilterMethodCombo.Rows.Cast<UltraGridRow>()
              .Where(gridRow => (FilterMethod)gridRow.Cells["FilterMethod"].Value == filterMethod)
              .FirstOrDefault();
        if (matchingRow != null)
        {
          FilterMethodCombo.SelectedRow = matchingRow;
        }
      }
    }

    /// <summary>
    /// The filter by, method and values currently entered in the control.
    /// </summary>
    public FilterSingleLineData Value
    {
      get
      {
        // Captures the combo selections and the raw text of the from and to controls, with null
        // for any control that does not exist.
        var data = new FilterSingleLineData()
        {
          FilterBy = FilterByCombo.SelectedRow == null ? null : FilterByCombo.SelectedRow.Cells["FilterLineTypeDescription"].Value as string,
          FilterMethod = FilterMethodCombo.SelectedRow == null ? null : FilterMethodCombo.SelectedRow.Cells["FilterMethod"].Value as FilterMethod?,
          FilterFirstValue = FromControl != null ? FromControl.Text : null,
          FilterSecondValue = ToControl != null ? ToControl.Text : null,
        };

        return data;
      }

      set
      {
        // A null value or a null FilterBy clears both combos and both value texts.
        if (value == null || value.FilterBy == null)
        {
          if (FilterByCombo != null)
            this.FilterByCombo.SelectedRow = null;
          if (FilterMethodCombo != null)
            this.FilterMethodCombo.SelectedRow = null;
          if (FromControl != null)
            this.FromControl.Text = string.Empty;
          if (ToControl != null)
            this.ToControl.Text = string.Empty;
          return;
        }

        // An empty FilterBy changes nothing. Values are written only when a method is given, and
        // only non-empty values overwrite the controls' current text.
        if (!string.IsNullOrEmpty(value.FilterBy))
        {
          SetDefaultFilterType(value.FilterBy, value.Expanded);
          if (value.FilterMethod.HasValue)
          {
            SetDefaultFilterMethod(value.FilterMethod.Value);
            if (!string.IsNullOrEmpty(value.FilterFirstValue) && FromControl != null)
            {
              FromControl.Text = value.FilterFirstValue;
            }

            if (!string.IsNullOrEmpty(value.FilterSecondValue) && ToControl != null)
            {
              ToControl.Text = value.FilterSecondValue;
            }
          }
        }
      }
    }

    public bool ShouldSerializeValue()
    {
      // Returns false only when filter-by, method and both values are all empty; a lone second
      // value, for example, is still serialized.
      FilterSingleLineData data = Value;
      if (string.IsNullOrEmpty(data.FilterBy) && string.IsNullOrEmpty(data.FilterFirstValue))
      {
        if (!data.FilterMethod.HasValue)
        {
          return !string.IsNullOrEmpty(data.FilterSecondValue);
        }
      }
      return true;
    }

    public void ShowOnlySearchBox()
    {
      // Hides every child but the search box and apply button, then shifts both left by the search
      // box's old X so the box starts at the left edge.
      _expansionButton.Visible = _filterTypeID > 0;
      foreach (Control c in Controls)
      {
        if (c != _searchTextbox && c != _applyFilterButton)
        {
          c.Visible = false;
        }
      }

      int searchLeft = _searchTextbox.Location.X;
      _searchTextbox.Location = new Point(0, _searchTextbox.Location.Y);
      _applyFilterButton.Location = new Point(_applyFilterButton.Location.X - searchLeft, _applyFilterButton.Location.Y);
    }

    public void SetNullTextForFilterCombo(string text)
    {
      FilterByCombo.NullText = text;
    }

    public bool SearchTextBoxHasFocus
    {
      get { return _searchTextbox.Focused; }
    }

    public void SetFocusToSearchTextBox(bool selectAll)
    {
      // Focus is not taken while a value control is being validated on leave, which would pull
      // focus back into the filter.
      if (!LeavingControl && _searchTextbox.CanFocus)
      {
        _searchTextbox.Focus();
        if (selectAll)
        {
          _searchTextbox.Select(0, _searchTextbox.Text.Length);
          return;
        }
        // Without select-all the caret goes to the end of the text.
        _searchTextbox.Select(_searchTextbox.Text.Length, 0);
      }
    }

    public void ClearSearchTextBox(bool applyFilter)
    {
      // Resetting the remembered text means a later leave with an empty box does not apply a
      // second time.
      _searchTextOnEnter = string.Empty;
      _searchTextbox.Text = "";
      if (applyFilter)
      {
        // The search value must reach the working filter lines before applying, or the old search
        // would be sent.
        SetFilterLineRowSearchValue();
        ApplyCurrentFilter();

        EventHandler handler = SearchTextBoxCleared;
        if (handler != null)
        {
          handler(this, EventArgs.Empty);
        }
      }
    }

    public void UpdateControlAfterFilterSetupShown(FilterSetupForm filterSetupForm)
    {
      // The handler added by PrepareToShowFilterSetup is removed first; only a modified setup
      // reloads the data and raises apply.
      filterSetupForm.RowDeleting -= FilterSetupFormRowDeleting;
      if (filterSetupForm.Modified)
      {
        RefreshCurrentFilter();
        HandleControlValueChanged();
        FireRaiseApplyFilterEvent(false);
      }
    }

    public void UpdateControlAfterOnTheFly()
    {
      // Reloads the working data set after filters were changed elsewhere and revalidates the
      // controls without applying.
      RefreshCurrentFilter();
      HandleControlValueChanged();
    }

    public void PrepareToShowFilterSetup(FilterSetupForm filterSetupForm)
    {
      filterSetupForm.RowDeleting += FilterSetupFormRowDeleting;
    }

    public void RefreshFilter()
    {
      if (_filterProvider == null)
      {
        return;
      }
      RefreshCurrentFilter();
    }

    /// <summary>
    /// Sets the search text without applying it.
    /// </summary>
    /// <returns>true if the search text changed</returns>
    public bool DefaultSearchText(string searchText)
    {
      // Nothing is applied and the remembered search text is left alone, so a later leave or Enter
      // still sees the difference and applies.
      bool changed = _searchTextbox.Text != searchText;
      _searchTextbox.Text = searchText;
      if (_searchTextbox.Focused)
      {
        _searchTextbox.Select(_searchTextbox.Text.Length, 0);
      }
      return changed;
    }

    public void RepositionControls(int yPositionOfRightSideOfSplitter, int widthForEntireControl)
    {
      // The width follows the caller only when no minimum size is set; FilterLabelResizeHedge is
      // taken off the given width.
      if (MinimumSize.Equals(new Size(0, 0)))
      {
        Width = widthForEntireControl - FilterLabelResizeHedge;
      }

      int widthAdjustment = 0;
      if (yPositionOfRightSideOfSplitter != 0)
      {
        // Widens the search box and filter-by combo by the same amount so the combo ends 2 pixels
        // past the splitter. Example: splitter at 250, combo at X 0 and 135 wide, gives an
        // adjustment of 117.
        widthAdjustment = yPositionOfRightSideOfSplitter - FilterByCombo.Location.X - FilterByCombo.Width + 2;
      }

      _searchTextbox.Width += widthAdjustment;
      FilterByCombo.Width += widthAdjustment;
      _expansionButton.Location = SingleFilterControl.NextControlLocation(_searchTextbox);
      _filterLabel.Location = SingleFilterControl.NextControlLocation(_expansionButton);

      var controlsToMove = new List<Control>();
      foreach (Control c in Controls)
      {
        // Controls tabbed after the filter-by combo, except the apply button and a hidden
        // management button, are chained left to right in tab order; the shortcut control's tab
        // index of 3 keeps it out of this chain.
        if (c.TabIndex > FilterByCombo.TabIndex && c != _applyFilterButton)
        {
          if (c != _filterManagement || !HideFilterManagementButton)
          {
            controlsToMove.Add(c);
          }
        }
      }

      controlsToMove.Sort((c1, c2) => c1.TabIndex.CompareTo(c2.TabIndex));

      Control previousControl = FilterByCombo;
      foreach (Control c in controlsToMove)
      {
        c.Location = SingleFilterControl.NextControlLocation(previousControl);
        previousControl = c;
      }
    }

    public void SetFilterButtonAsFormDefaultButton(Form form)
    {
      // The accept button is set right away from the current apply state and then follows each
      // CanApplyFilter change.
      _acceptForm = form;
      UpdateFormsAcceptButton();
    }

    public void IgnoreNextKeyUp(bool ignoreNextKeyUp)
    {
      _ignoreNextKeyUp = ignoreNextKeyUp;
    }
    #endregion
    
    protected override void Dispose(bool disposing)
    {
      if (_disposed)
        return;

      if(disposing)
      {
        if(_acceptForm != null)
        {
          // Releases the form's accept button so the form does not keep pointing at a disposed
          // button.
          _acceptForm.AcceptButton = null;
        }
        if (_searchStringOptionsController != null)
        {
          _searchStringOptionsController.Dispose();
        }

        //Some ClickFilter controls need to dispose of their permanent tool window this is how we tell them that
        if (_shortcutFilterControl != null)
        {
          // The shortcut control is disposed here because it may own a window outside this
          // control's children.
          _shortcutFilterControl.ToControl().Dispose();
        }

        if (_delayControlValueChanged != null)
        {
          _delayControlValueChanged.Dispose();
        }
        // Relations are cleared along with the rows before the data set is disposed.
        _unappliedFilterDataSet.Clear();
        _unappliedFilterDataSet.Relations.Clear();
        _unappliedFilterDataSet.Dispose();
        _currentFilter = null;
        if (_components != null)
        {
          _components.Dispose();
        }

        _disposed = true;
      }
      //Note: Always call base.Dispose: 
      base.Dispose(disposing);
    }

    /// <summary>
    /// Overrides the OnLoad method and ensures that the control will anchor on the top 
    /// and left hand sides.  It also tells the control to "BringToFront" so we can perform 
    /// additional activities.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      if (!DesignMode)
      {
        Anchor = AnchorStyles.Top | AnchorStyles.Left;
        BringToFront();
      }

      // Key-stroke handlers are registered for child controls in design mode too; only the layout
      // and the loaded flag wait for run time.
      RegisterChildControlKeyStrokeEvents();

      if (!DesignMode)
      {
        _loaded = true;
        RepositionShortcutFilter();
        SetWidth();
      }
    }

    /// <summary>
    /// Note this method should be used with caution as it will not work properly unless it
    /// is placed in code that only allows a single thread.
    /// </summary>
    public void RecreateFromToControls()
    {
      // Need to make sure our current filter specifics are things we put into place (sometimes they are from a different load)
      // so that when we destroy our controls we know what settings to restore.
      RefreshFilter();

      // Values are read from the saved settings after RefreshFilter, because the recreated
      // controls start with defaults.
      string from = _filterSettings == null ? string.Empty : _filterSettings.Current.From;
      string to = _filterSettings == null ? string.Empty : _filterSettings.Current.To;
      int[] keys = _filterSettings == null ? null : _filterSettings.Current.SelectedKeys;

      // This will destroy the controls
      RemoveControlsToForceRecreate();
      // Recreate the controls.
      FilterMethodComboValueChanged(this, EventArgs.Empty);
      // Recreating the value controls also needs their change handlers re-subscribed for the
      // current method.
      ManageFromToControlSubscriptions(this, EventArgs.Empty);
      SetText(FromControl, from);
      SetText(ToControl, to);

      // The above will recreate controls and initialize them to default settings.  Since we started the process with
      // locked in settings we need to now restore our selected state.
      if (SelectionControl != null)
      {
        // Selected keys are restored last, after the selection control has been rebuilt.
        SelectionControl.Keys = keys;
      }
    }
    #endregion

    #region private methods
    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this._components = new System.ComponentModel.Container();
      Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
      this._applyFilterButton = new SmartButton();
      this._applyFilterToolTip = new System.Windows.Forms.ToolTip(this._components);
      this._searchTextbox = new SafeUltraTextEditor();
      this._expansionButton = new SmartButton();
      this._filterLabel = new CaptionLabel();
      this._filterManagement = new SmartButton();
      ((System.ComponentModel.ISupportInitialize)(this.FilterByCombo)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.FilterMethodCombo)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._searchTextbox)).BeginInit();
      this.SuspendLayout();
      // 
      // FilterByCombo
      // 
      appearance5.BackColor = System.Drawing.SystemColors.Control;
      this.FilterByCombo.DisplayLayout.Override.RowAlternateAppearance = appearance5;
      this.FilterByCombo.Location = new System.Drawing.Point(0, 24);
      this.FilterByCombo.TabIndex = 4;
      // 
      // FilterMethodCombo
      // 
      appearance6.BackColor = System.Drawing.SystemColors.Control;
      this.FilterMethodCombo.DisplayLayout.Override.RowAlternateAppearance = appearance6;
      this.FilterMethodCombo.Location = new System.Drawing.Point(139, 24);
      this.FilterMethodCombo.TabIndex = 6;
      // 
      // _applyFilterButton
      // 
      appearance4.BackColor = System.Drawing.Color.Transparent;
      appearance4.ImageHAlign = Infragistics.Win.HAlign.Center;
      this._applyFilterButton.Appearance = appearance4;
      this._applyFilterButton.Location = new System.Drawing.Point(512, 24);
      this._applyFilterButton.Name = "_applyFilterButton";
      this._applyFilterButton.Size = new System.Drawing.Size(24, 21);
      this._applyFilterButton.TabIndex = 7;
      this._applyFilterButton.Visible = false;
      // 
      // _searchTextbox
      // 
      this._searchTextbox.Location = new System.Drawing.Point(0, 0);
      this._searchTextbox.Name = "_searchTextbox";
      appearance1.ForeColor = System.Drawing.Color.Gray;
      this._searchTextbox.NullTextAppearance = appearance1;
      this._searchTextbox.Size = new System.Drawing.Size(FILTER_LABEL_MINIMUM_WIDTH, 21);
      this._searchTextbox.TabIndex = 0;
      // 
      // _expansionButton
      // 
      appearance2.Image = global::TelveTro.Common.Controls.Properties.Resources.UpChevrons;
      appearance2.ImageHAlign = Infragistics.Win.HAlign.Center;
      this._expansionButton.Appearance = appearance2;
      this._expansionButton.Location = new System.Drawing.Point(106, 0);
      this._expansionButton.Name = "_expansionButton";
      this._expansionButton.Size = new System.Drawing.Size(26, 22);
      this._expansionButton.TabIndex = 1;
      this._expansionButton.Click += new System.EventHandler(this.ExpansionButtonClick);
      // 
      // _filterLabel
      // 
      this._filterLabel.AddColon = false;
      this._filterLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
      this._filterLabel.AutoEllipsis = true;
      this._filterLabel.AutoSize = true;
      this._filterLabel.ForeColor = System.Drawing.Color.FromArgb(0, 70, 213);
      this._filterLabel.Location = new System.Drawing.Point(147, 8);
      this._filterLabel.MaximumSize = new System.Drawing.Size(392, 21);
      this._filterLabel.MinimumSize = new System.Drawing.Size(0, 21);
      this._filterLabel.Name = "_filterLabel";
      this._filterLabel.Size = new System.Drawing.Size(392, 21);
      this._filterLabel.TabIndex = 2;
      this._filterLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this._filterLabel.Visible = false;
      // 
      // _filterManagement
      // 
      this._filterManagement.Location = new System.Drawing.Point(106, 24);
      this._filterManagement.Name = "_filterManagement";
      this._filterManagement.Size = new System.Drawing.Size(26, 23);
      this._filterManagement.TabIndex = 5;
      this._filterManagement.Click += new System.EventHandler(this.FilterManagementClick);
      // 
      // FilterSingleLine
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._filterManagement);
      this.Controls.Add(this._filterLabel);
      this.Controls.Add(this._applyFilterButton);
      this.Controls.Add(this._searchTextbox);
      this.Controls.Add(this._expansionButton);
      this.Name = "FilterSingleLine";
      this.Size = new System.Drawing.Size(539, 21);
      this.Controls.SetChildIndex(this._expansionButton, 0);
      this.Controls.SetChildIndex(this._searchTextbox, 0);
      this.Controls.SetChildIndex(this._applyFilterButton, 0);
      this.Controls.SetChildIndex(this._filterLabel, 0);
      this.Controls.SetChildIndex(this._filterManagement, 0);
      this.Controls.SetChildIndex(this.FilterMethodCombo, 0);
      this.Controls.SetChildIndex(this.FilterByCombo, 0);
      ((System.ComponentModel.ISupportInitialize)(this.FilterByCombo)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.FilterMethodCombo)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._searchTextbox)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    #region contracted FilterByCombo AND ApplyFilterButton methods
    /// <summary>
    /// Resolved on first use and then cached for the life of the control.
    /// </summary>
    private DataService.ICommonDataService DataService
    {
      get
      {
        if (_dataService == null)
        {
          _dataService = CommonServiceManager.CurrentDataService;
        }
        return _dataService;
      }
    }

    internal bool LeavingControl { get; set; }

    /// <summary>
    /// Reading falls back to the button's Enabled state until a value is stored; writing also
    /// updates the form's accept button and raises ApplyFilterButtonEnabledChanged with the new
    /// state.
    /// </summary>
    private bool CanApplyFilter
    {
      get
      {
        return _canApplyFilter ?? _applyFilterButton.Enabled;
      }
      set
      {
        // Repeated assignments of the same value do no work and raise no event.
        if (_canApplyFilter == value)
          return;

        _canApplyFilter = value;
        _applyFilterButton.Enabled = value;

        UpdateFormsAcceptButton();

        EventHandler<DataEventArgs<bool>> handler = ApplyFilterButtonEnabledChanged;
        if (handler != null)
        {
          handler(this, new DataEventArgs<bool>(CanApplyFilter));
        }
      }
    }

    /// <summary>
    /// A saved filter or an empty filter-by needs no method, so validation skips the method and
    /// value controls.
    /// </summary>
    private bool IsFilterMethodHidden()
    {
      // If custom filter selected then no need to check for the value of filtermethod.
      return (_isCustomFilterSelected || FilterByCombo.Value == null);
    }

    #region FilterSingleLine support methods

    /// <summary>
    /// Reads false until first set. The setter switches between the collapsed layout, showing the
    /// search box and label, and the expanded layout, showing the filter row, and resizes the
    /// control.
    /// </summary>
    private bool Expanded
    {
      get { return _expanded ?? false; }
      set
      {
        if (_expanded == value)
          return;

        _expanded = value;

        bool displayFilterLabel = (!_expanded.Value && ShowSearch);
        _filterLabel.Visible = displayFilterLabel;
        RepositionShortcutFilter();

        SetWidth();

        _expansionButton.Appearance.Image = (_expanded.Value ? Properties.Resources.UpChevrons : Properties.Resources.DownChevrons);
        Control activeTextControl = displayFilterLabel ? _searchTextbox : FilterByCombo;
        // Height ends just below the visible row plus ExpansionOffset; with the 21-pixel search
        // box at Y 0 and the default offset of 3, collapsed height is 24.
        Height = activeTextControl.Location.Y + activeTextControl.Height + ExpansionOffset;
        // With search shown, the filter row is enabled only when expanded and the search box is
        // enabled; every later-tabbed control except the apply button follows it.
        FilterByCombo.Enabled = !ShowSearch || (value && _searchTextbox.Enabled);

        foreach (Control c in this.Controls)
        {
          if (c.TabIndex > FilterByCombo.TabIndex && c != _applyFilterButton)
          {
            c.Enabled = FilterByCombo.Enabled;
          }
        }

        // The new state is saved only while _shouldSaveExpanded is true, which
        // ExpansionButtonClick arranges, and never inside Visual Studio.
        if (!ZenlelixEnvironment.InVisualStudio &&
            _shouldSaveExpanded.Value &&
            _filterSettings != null)
        {
          _filterSettings.Current.Expanded = value;
        }
      }
    }

    /// <summary>
    /// This could potentially shrink the filter label
    /// </summary>
    private void RepositionShortcutFilter()
    {
      // Does nothing before OnLoad. The label's maximum width is updated first, because the
      // shortcut control's position depends on the label's width.
      if (_loaded)
      {
        UpdateFilterLabelMaxWidth();

        if (_shortcutFilterControl != null)
        {
          int newLeft;
          // Collapsed with a description, the shortcut control follows the label; otherwise it
          // sits 20 pixels right of the expansion button, for example at 152 with the button at X
          // 106 and 26 wide.
          if ((Expanded == false && ShowSearch && !string.IsNullOrEmpty(_filterLabel.Text)))
          {
            newLeft = _filterLabel.Left + _filterLabel.Width;
          }
          else
          {
            newLeft = _expansionButton.Left + _expansionButton.Width + 20;
          }

          _shortcutFilterControl.ToControl().Left = newLeft;
        }
      }
    }

    private void FilterSetupFormRowDeleting(object sender, DataRowChangeEventArgs e)
    {
      // FilterControl forces us to convert the single-line control to a full control if we hit its
      // FilterManagement button.  This might happen while our current filter is selected and in use by the
      // main grid.  In this scenario, we may need to clear the current selection on the filter by combo.
      if (FilterByCombo.SelectedRow != null)
      {
        // Compares the deleted row's FilterID with the selected filter-by row's; on a match the
        // selection is cleared so the combo does not point at a deleted filter.
        DataRowView filterLine = (DataRowView)FilterByCombo.SelectedRow.ListObject;
        if (e.Row["FilterID"].Equals(filterLine.Row["FilterID"]))
        {
          FilterByCombo.SelectedRow.Selected = false;
          FilterByCombo.SelectedRow = null;
        }
      }
    }

    #endregion
    private void RefreshCurrentFilter()
    {
      // Reloading can detach the working line; a detached line is replaced and the combo text
      // cleared so the control never binds to a row outside the data set.
      ReloadUnappliedFilterDataSet();
      if (Current.RowState == DataRowState.Detached)
      {
        SetCurrentToNewFilterLineRow();
        FilterByCombo.Text = "";
      }

      // Select previously selected item from Filter By Combo, if possible.
      if (FilterByCombo.Value != null)
      {
        // Reactivates the row whose ItemID equals the current value so the reloaded list shows the
        // same choice.
        foreach (UltraGridRow row in FilterByCombo.Rows)
        {
          if (row.Cells["ItemID"].Value.Equals(FilterByCombo.Value))
          {
            row.Activate();
            return;
          }
        }
      }
    }

    private void FilterByComboAfterCloseUp(object sender, EventArgs e)
    {
      // The flag is cleared whether or not a change was pending.
      if (_needToHandleValueChange)
      {
        DealWithFilterByValueChanged();
      }
      _needToHandleValueChange = false;
    }

    private void FilterByComboValueChanged(object sender, EventArgs e)
    {
      // While the list is dropped down, handling of the new value waits until it closes up.
      if (!FilterByCombo.IsDroppedDown)
      {
        DealWithFilterByValueChanged();
      }
      else
      {
        _needToHandleValueChange = true;
      }
    }

    /// <summary>
    /// Reads whether a saved filter was chosen and resets apply. Without a method to choose it
    /// validates at once and allows apply even for a cleared combo; with a method it applies only
    /// when already applicable and valid. It applies automatically only while the apply button is
    /// hidden.
    /// </summary>
    private void DealWithFilterByValueChanged()
    {
      bool applyFilter = false;
      try
      {
        _filterByValueChanged = true;

        // reset before we start looking for any...
        _isCustomFilterSelected = false;
        // check to see if it is a saved filter
        if (FilterByCombo.SelectedRow != null)
        {
          _isCustomFilterSelected = (bool)FilterByCombo.SelectedRow.Cells["IsFilter"].Value;
        }

        ConfigureApplyFilterButton(false);

        if (IsFilterMethodHidden())
        {
          HandleControlValueChanged();
          CanApplyFilter |= (FilterByCombo.Value == null);
          applyFilter = true;
        }
        else
        {
          if (CanApplyFilter && IsFilterValid())
          {
            applyFilter = true;
          }
        }

        if (applyFilter && !ApplyFilterButtonVisible)
        {
          RefreshFilterByComboNullableTextController();
          if(!ApplyFilterButtonVisible && this.IsFilterValid())
          {
            this.ApplyCurrentFilter();
          }
        }
      }
      catch (NullReferenceException ex)
      {
        // Adds the local state and the working line's columns to the exception's Data, then
        // rethrows with the original stack.
        ex.Data["DealWithFilterByValueChanged.applyFilter"] = applyFilter;
        ex.Data["DealWithFilterByValueChanged._isCustomFilterSelected"] = _isCustomFilterSelected;
        ex.Data["DealWithFilterByValueChanged.CanApplyFilter"] = CanApplyFilter;
        ex.Data["DealWithFilterByValueChanged.FilterByCombo.Value"] = FilterByCombo.Value ?? "<null>";
        ex.Data["DealWithFilterByValueChanged.FilterByCombo.Text"] = FilterByCombo.Text ?? "";
        ex.Data["DealWithFilterByValueChanged.FilterRangeTypeID"] = _newFilterLine["FilterRangeTypeID"];
        ex.Data["DealWithFilterByValueChanged.FromValue"] = _newFilterLine["FromValue"];
        ex.Data["DealWithFilterByValueChanged.ToValue"] = _newFilterLine["ToValue"];
        ex.Data["DealWithFilterByValueChanged.IsMethodAll"] = _newFilterLine["IsMethodAll"];
        ex.Data["DealWithFilterByValueChanged.FilterBaseTypeID"] = _newFilterLine["FilterBaseTypeID"];
        ex.Data["DealWithFilterByValueChanged.SubfilterFilterID"] = _newFilterLine["SubfilterFilterID"];
        ex.Data["DealWithFilterByValueChanged.FilterID"] = _newFilterLine["FilterID"];
        throw;
      }
    }

    private void ManageFromToControlSubscriptions(object sender, EventArgs e)
    {
      // Handlers are removed from both value controls first so repeated calls never
      // double-subscribe.
      var rowFilterMethod = GetSelectedItemFromFilterMethod();
      if (rowFilterMethod != null)
      {
        //Validated and Value changed is done so that 
        //the From and To fields do not trigger the ApplyFilterButton to be enabled,
        //until they have been validated.  This is done because the From build their
        //semantics off the validation process.
        ControlValueChangedUnsubscribe(FromControl);
        ControlValueChangedUnsubscribe(ToControl);

        switch (rowFilterMethod.FilterMethod)
        {
          // A range reacts to edits in both value controls.
          case FilterMethod.Range:
            ControlValueChangedSubscribe(FromControl);
            ControlValueChangedSubscribe(ToControl);
            break;

          // These methods take no typed value, so picking one filters at once, or waits until the
          // user leaves or closes the focused method combo.
          case FilterMethod.BeginsWith:
          case FilterMethod.EndsWith:
          case FilterMethod.RelativeToDate:
          case FilterMethod.RelativeFromDate:
            if (!FilterMethodCombo.Focused)
            {
              FilterDueToMethodChange();
            }
            else
            {
              _needToFilterDueToMethodChanging = true;
            }
            break;

          // Single-value methods listen to the from control only; Selected relies on
          // SelectionControlItemsChanged instead.
          case FilterMethod.PartialValueSupport:
          case FilterMethod.StartsWithAny:
          case FilterMethod.EndsWithAny:
          case FilterMethod.Is:
          case FilterMethod.IsAfter:
          case FilterMethod.IsBefore:
          case FilterMethod.GreaterThan:
          case FilterMethod.LessThan:
            ControlValueChangedSubscribe(FromControl);
            break;
        }
      }

      // With a method in play, apply is reset until the new value controls validate.
      if (!IsFilterMethodHidden())
        ConfigureApplyFilterButton(false);
    }

    private void FilterDueToMethodChange()
    {
      // Cleared first so the Enter, leave and close-up triggers cannot run the same filter twice.
      _needToFilterDueToMethodChanging = false;

      // FilterComboBoxes will exception if we do anything during ValueChanged
      // and the Handle has not been created...
      if (Handle.ToInt32() == 0)
      {
        FilterDueToMethodChangeNow();
      }
      else
      {
        // Posting the work lets the combo's ValueChanged finish before the filter is applied.
        this.BeginInvoke(new MethodInvoker(FilterDueToMethodChangeNow));
      }
    }

    private void FilterDueToMethodChangeNow()
    {
      // Validation also writes the operator into the working line, so it must run before the id
      // update and the apply.
      CanApplyFilter = IsFilterValid();
      UpdateUnappliedFilterID();
      ApplyCurrentFilter();
    }

    private void FilterSingleLineSelectionControlItemsChanged(object sender, EventArgs e)
    {
      if (SelectionControl != null)
      {
        // Selection changes are validated at once, and applied straight away only while there is
        // no apply button.
        HandleControlValueChanged();
        if (!ApplyFilterButtonVisible)
        {
          ApplyCurrentFilter();
        }
      }
    }

    private void ControlValidated(object sender, EventArgs e)
    {
      try
      {
        // Marks that focus is leaving a value control, so SetFocusToSearchTextBox does not pull
        // focus back during the apply.
        LeavingControl = true;

        if (!ApplyFilterButtonVisible && IsFilterValid())
        {
          UpdateUnappliedFilterID();
          
          // allow composites to detect change first...

          if (!(sender is IValueControlEx))
          {
            // Controls implementing IValueControlEx are left to their own change events, so they
            // see the change before anything is applied.
            ApplyCurrentFilter();
          }
        }
      }
      finally
      {
        LeavingControl = false;
      }
    }

    private void ControlKeyUp(object sender, KeyEventArgs e)
    {
      // Tab, Shift and, when Enter acts as Tab, Return only move focus and do not re-evaluate
      // apply; any other key does.
      if (e.KeyCode != Keys.Tab &&
          (e.KeyCode != Keys.Return || !CommonServiceManager.UserPreferenceService.EnterAsTab) &&
          e.KeyCode != Keys.ShiftKey)
      {
        CanApplyFilter = IsFilterValid();
        if(sender is SearchUltraTextEditor)
          UpdateUnappliedFilterID();
      }
      // Return applies directly from value controls when there is no apply button; the search box
      // handles its own Return in SearchTextboxKeyUp.
      if (!(sender is SearchUltraTextEditor) && e.KeyCode == Keys.Return && !ApplyFilterButtonVisible && IsFilterValid())
      {
        ApplyCurrentFilter();
      }
    }

    private void UpdateUnappliedFilterID()
    {
      // -1 stands for no filter-by choice; otherwise the selected row's FilterID.
      _unappliedFilterID = FilterByCombo.Value == null ? -1 : (int)FilterByCombo.SelectedRow.Cells["FilterID"].Value;
    }


    private void ControlValueChanged(object sender, EventArgs e)
    {
      // Filter value controls re-evaluate apply at once; only a valid change from the from or to
      // control goes on to the delayed processing.
      var valueChanged = sender as FilterValueControl;
      if (valueChanged != null)
      {
        UpdateUnappliedFilterID();
        CanApplyFilter = IsFilterValid();
        if (!CanApplyFilter || (sender != FromControl && sender != ToControl))
        {
          return;
        }
      }
      // A calculator whose drop-down is closed only records the id, since its value is settled
      // when it closes.
      var calculator = sender as UltraCalculatorDropDown;
      if (calculator != null && !calculator.IsDroppedDown)
      {
        UpdateUnappliedFilterID();
        return;
      }
      // Delay processing a change of value because gridfilters tend to generate a ton of value changed events and
      // can't determine this in time so we need to delay.
      if (_delayControlValueChanged == null)
      {
        // Created once; restarting it on every change means a burst of changes less than 250 ms
        // apart ends in a single tick.
        _delayControlValueChanged = new Timer();
        _delayControlValueChanged.Tick += DelayControlValueChangedTick;
        _delayControlValueChanged.Interval = 250;
      }
      _delayControlValueChanged.Stop();
      _delayControlValueChanged.Start(); // will fire control value changed
    }

    private void DelayControlValueChangedTick(object sender, EventArgs e)
    {
      // Stopped first so a tick runs once per burst; ApplyCurrentFilter also calls this directly
      // to flush a pending change.
      _delayControlValueChanged.Stop();
      HandleControlValueChanged();

      if (!ApplyFilterButtonVisible && CanApplyFilter && IsFilterValid())
      {
        ApplyCurrentFilter();
      }
    }

    private void SearchTextboxMouseWheel(object sender, MouseEventArgs e)
    {
      MouseEventHandler handler = SearchTextBoxMouseWheel;
      if (handler != null)
      {
        handler(sender, e);
      }
    }

    private void ApplyFilterButtonHasChangedEnabledState(object sender, EventArgs e)
    {
      // Covers Enabled changes made directly on the button, not only through CanApplyFilter.
      UpdateFormsAcceptButton();

      var handler = ApplyFilterButtonEnabledChanged;
      if (handler != null)
      {
        handler(this, new DataEventArgs<bool>(_applyFilterButton.Enabled));
      }
    }

    private void ApplyFilterButtonClick(object sender, EventArgs e)
    {
      ApplyCurrentFilter();
    }

    private void SearchTextboxTextChanged(object sender, EventArgs e)
    {
      CanApplyFilter = IsFilterValid();
    }
    #endregion

    private void UpdateFormsAcceptButton()
    {
      if (_acceptForm != null)
      {
        // Only an Infragistics UltraButton counts as the old default for the repaint below.
        var oldDefaultButton = _acceptForm.AcceptButton as UltraButton;

        if (CanApplyFilter)
        {
          // The old and new buttons are invalidated so the default-button outline moves between
          // them.
          _acceptForm.AcceptButton = _applyFilterButton;

          if (oldDefaultButton != null)
            oldDefaultButton.Invalidate();

          _applyFilterButton.Invalidate();
        }
        else
        {
          // Clear any previous default button that was assigned by this control...
          if (Equals(oldDefaultButton, _applyFilterButton))
          {
            // The accept button is released only if this control set it, leaving another control's
            // default button untouched.
            _acceptForm.AcceptButton = null;

            _applyFilterButton.Invalidate();
          }
        }
      }
    }

    #region resizing methods
    private void MoveFilterByComboAndItsControls(int newYLocation)
    {

      // Moves the management button, the filter-by combo and every later-tabbed control to the
      // given row, keeping their X positions.
      _filterManagement.Location = new Point(_filterManagement.Location.X, newYLocation);
      FilterByCombo.Location = new Point(FilterByCombo.Location.X, newYLocation);

      foreach (Control c in Controls)
      {
        if (c.TabIndex > FilterByCombo.TabIndex)
        {
          c.Location = new Point(c.Location.X, newYLocation);
        }
      }
    }

    protected internal virtual void OnFilterApplying(CancelEventArgs e)
    {
      CancelEventHandler handler = FilterApplying;
      if (handler != null)
      {
        handler(this, e);
      }
    }

    /// <summary>
    /// The handler from LoadFilterArgs is asked first and FilterApplying only if it did not cancel;
    /// returns true when neither cancelled.
    /// </summary>
    private bool RaiseApplyingFilterEvent()
    {
      var cancelEventArgs = new CancelEventArgs();
      var handler = _applyingFilter;
      if (handler != null)
      {
        handler(this, cancelEventArgs);
      }

      // Legacy - pages are getting updated to new event not derived from CancelEventArgs
      if (!cancelEventArgs.Cancel)
      {
        OnFilterApplying(cancelEventArgs);
      }
      
      return !cancelEventArgs.Cancel;
    }

    /// <summary>
    /// When this property returns true, you will need to wait for it to return false before
    /// calling various "Apply*" methods to make sure you are dealing with the latest
    /// active filters (for example this might be fired after IsFilterValid() is called
    /// if the value control have not be sufficiently validated yet)
    /// </summary>
    [UsedImplicitly]
    public bool FilterChangeIsComing
    {
      // True while the debounce timer is running, meaning a value change has not yet been
      // validated.
      get { return _delayControlValueChanged != null && _delayControlValueChanged.Enabled; }
    }

    private void RaiseApplyFilterEvent(bool raiseEventOnly, object defaultKeyValue)
    {
      EventHandler<ApplyFilterEventArgs> handler = _applyFilter;
      if (handler == null)
        return;

      // A call off the UI thread is re-dispatched synchronously through Invoke with the same
      // arguments.
      if (InvokeRequired)
      {
        Invoke(new RaiseApplyFilterEventDelegate(RaiseApplyFilterEvent), raiseEventOnly, defaultKeyValue);
      }
      else
      {
        bool expressionChanged = false;
        bool needToValidate = false;
        if (_delayControlValueChanged != null)
        {
          // A pending debounced change is validated now, and its result decides whether to
          // continue; otherwise the filter is validated directly.
          needToValidate = _delayControlValueChanged.Enabled;

          // This is important because some controls shoot out lots of changes like the numericeditor and the grid filter sync.
          // This reduces overhead and cleans the process up a bit
          if (needToValidate)
          {
            _delayControlValueChanged.Stop();
            expressionChanged = HandleControlValueChanged();
          }
        }

        if ((needToValidate ? expressionChanged : IsFilterValid()))
        {
          UpdateFilterLabel();
          // The previously applied id is kept only for an event-only raise with an existing
          // filter; otherwise the unapplied id is used, -1 for no filter-by choice.
          int currentFilterId = _currentFilter == null ? 0 : _currentFilter.FilterId;
          if (_currentFilter == null || !raiseEventOnly)
            currentFilterId = _unappliedFilterID;

          _currentFilter = BuildApplyFilterEventArgs(defaultKeyValue, currentFilterId);

          handler(this, _currentFilter);

          // Settings are saved only for real applies, not for event-only raises.
          if (!raiseEventOnly)
            SaveSettings();
        }
      }
    }

    private void SaveSettings()
    {
      if (_filterSettings != null)
      {
        // Builds fresh settings from the controls rather than editing the current ones; only
        // Expanded and the search fields carry over.
        var filterSettings = new FilterSettings()
        {
          Expanded = Expanded,
          SelectedSearchFields = _filterSettings.Current.SelectedSearchFields,
        };
        if (FilterByCombo.ActiveRow == null)
        {
          // BaseId 0 records that no filter-by entry was chosen.
          filterSettings.BaseId = 0;
        }
        else
        {
          filterSettings.BaseId = (int)FilterByCombo.Value;
          var filterMethod = FilterMethod.None; // default

          var selectedItemFromFilterMethod = GetSelectedItemFromFilterMethod();
          if (selectedItemFromFilterMethod != null)
          {
            filterMethod = selectedItemFromFilterMethod.FilterMethod;
          }
          // The method is stored as an operator string; FilterMethod.None is used when no method
          // item is selected.
          filterSettings.Method = FilterMethodHelper.ConvertToOperator(filterMethod);

          if (FromControl != null)
          {
            filterSettings.From = GetText(FromControl);
          }
          if (ToControl != null)
          {
            filterSettings.To = GetText(ToControl);
          }
          if (SelectionControl != null)
          {
            filterSettings.SelectedKeys = SelectionControl.Keys;
          }
        }

        _filterSettings.Save(filterSettings);
      }
    }

    private ApplyFilterEventArgs BuildApplyFilterEventArgs(object defaultKeyValue, int currentFilterId)
    {
      // Merge copies rows and extended properties into a new data set, so handlers can keep it
      // while editing continues.
      var completedFilter = new FilterConfigurationDataSet();
      // Note using Merge instead of a strongly typed copy provides for efficient copying and broader flow
      // of extended properties.  Currently the only extend property we are using in this situation is a
      // common scalar type we attached to the FilterLine rows.
      completedFilter.Merge(_unappliedFilterDataSet);
      var filterFilter = completedFilter.Filter.FindByFilterID(currentFilterId);
      if (filterFilter != null)
      {
        FilterConfigurationDataSet.FilterLineRow[] filterFilterLineRowsByFilterFilterLine = filterFilter.GetFilterLineRowsByFilterFilterLine();

        // If one of the items is a pop-up item (not an actual where clause value) we can treat the filter as empty
        if (filterFilterLineRowsByFilterFilterLine.Length == 1
            && (filterFilterLineRowsByFilterFilterLine[0].IsFromValueNull()
              || filterFilterLineRowsByFilterFilterLine[0].IsFilterBaseTypeIDNull()))
        {
          filterFilter = null;
        }
      }

      SearchStringOptions searchStringOptions = OptionsTextEditorController.CurrentSearchStringOptions;
      string searchString = _searchTextbox.Text ?? string.Empty;
      // Search text with no chosen fields first selects the default fields, so the search has
      // columns to match.
      if (searchString.Length > 0 && !_searchStringOptionsController.SelectedSearchFields.Any())
      {
        _searchStringOptionsController.SelectDefaultMenuItems();
      }
      // Empty search text adds no search subfilter.
      FilterConfigurationDataSet.FilterRow searchFilter = (searchString.Length == 0)
      ? null
                                                          : AddSearchFilterRow(completedFilter, searchString,
                                                            searchStringOptions,
                                                            _searchStringOptionsController.
                                                              SelectedFilterBySearchFieldsFilterByRows);
      
      return new ApplyFilterEventArgs(completedFilter, filterFilter, searchFilter, searchString, defaultKeyValue,
                                      searchStringOptions,
                                      _searchStringOptionsController.SelectedAdditionalSearchFields);
    }

    private void UpdateFilterLabel()
    {
      string label = string.Empty;
      string filterByText = FilterByCombo.Text;
      string methodText = FilterMethodCombo.Text;
      // With no filter-by text the description is empty.
      if (!string.IsNullOrEmpty(filterByText))
      {
        string selectionText = (SelectionControl == null ? string.Empty : SelectionControl.Text);
        string fromText = (FromControl == null ? string.Empty : FromControl.TextForLabel);
        string toText = (ToControl == null ? string.Empty : ToControl.TextForLabel);

        var dynamicFromText = FromControl as FilterDynamicDateValueFromControl;
        bool isCustomFilter = (dynamicFromText == null || dynamicFromText.IsCustomSelection);

        // Precedence: selected items, then a range with a to value, then method only, then a
        // single from value. A dynamic date from control that is not a custom choice uses the
        // ends-on wording instead of the range wording.
        if (!string.IsNullOrEmpty(selectionText))
          label = StringFormatter.Format(ControlStrings.FilterSingleLine_FilterLabelSingle, filterByText, methodText, selectionText);
        else if (ToControl != null && !string.IsNullOrEmpty(toText))
        {
          if (isCustomFilter)
            label = StringFormatter.Format(ControlStrings.FilterSingleLine_FilterLabelRange, filterByText, methodText, fromText, toText);
          else
            label = StringFormatter.Format(ControlStrings.FilterSingleLine_FilterLabelEndsOn, filterByText, methodText, fromText, toText);
        }
        else if (string.IsNullOrEmpty(fromText))
          label = string.IsNullOrEmpty(methodText) ?
            StringFormatter.Format(ControlStrings.FilterSingleLine_FilterLabel, filterByText) :
            StringFormatter.Format(ControlStrings.FilterSingleLine_FilterLabelTwo, filterByText, methodText);
        else
          label = StringFormatter.Format(ControlStrings.FilterSingleLine_FilterLabelSingle, filterByText, methodText, fromText);
      }

      //Check if all filters are cleared, increase tooltip and filter label width.
      if(string.IsNullOrEmpty(label))
        _filterLabel.MinimumSize = new Size(0, _filterLabel.MinimumSize.Height);
      else
        _filterLabel.MinimumSize = new Size(FILTER_LABEL_MINIMUM_WIDTH, _filterLabel.MinimumSize.Height);

      // Only fire filter description changed if the label text actually changed
      bool labelChanged = (_filterLabel.Text != label);
      // The tooltip repeats the description so an ellipsized label can still be read.
      _filterLabel.Text = label;

      _applyFilterToolTip.SetToolTip(_filterLabel, label);
      RepositionShortcutFilter();
      SetWidth();
      
      if (labelChanged)
      {
        OnFilterDescriptionChanged(EventArgs.Empty);
      }
    }

    private void SetWidth()
    {
      // Runs only with AutoFitWidth after load; the width ends 4 pixels past the right edge of the
      // furthest visible control other than the apply button and the label, and never below
      // MinimumSize.
      if (AutoFitWidth && _loaded)
      {
        Control rightMostControl = null;
        foreach (Control control in this.Controls)
        {
          if (control != _applyFilterButton
              && control != _filterLabel
              && control.Visible)
          {
            if (rightMostControl != null)
            {
              if (rightMostControl.Width + rightMostControl.Location.X >= control.Width + control.Location.X)
              {
                continue;
              }
            }

            rightMostControl = control;
          }
        }

        if (rightMostControl != null)
        {
          // Example: rightmost control at X 106 and 26 wide gives 136, raised to MinimumSize.Width
          // if that is larger.
          var calculatedWidth = rightMostControl.Left + rightMostControl.Width + 4;
          if (calculatedWidth < MinimumSize.Width)
          {
            calculatedWidth = MinimumSize.Width;
          }

          Width = calculatedWidth;
        }
      }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);

      // Happens during initialize
      if(_filterLabel != null)
      {
        // The label is null while InitializeComponent runs, and positioning needs it.
        RepositionShortcutFilter();
      }
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);

      if (Visible)
      {
        // Layout skipped while hidden is caught up when the control becomes visible.
        RepositionShortcutFilter();
        SetWidth();
      }
    }

    private void ConfigureApplyFilterButton(bool force)
    {
      // Hidden controls keep their apply state unless forced.
      if (!Visible && !force)
      {
        return;
      }
      CanApplyFilter = false;

      SetWidth();
    }

    public bool IsFilterEmpty()
    {
      // Judges the temporary Filter row, not the controls.
      return FilterTools.IsFilterEmpty(_filterRow);
    }

    /// <summary>
    /// Rewrites the working line from the controls and reports whether it forms a usable filter.
    /// Example: with filter-by empty, the method counts as hidden, nothing is written, and true is
    /// returned, since an empty filter means no filter.
    /// </summary>
    private bool IsFilterValid()
    {
      // Need to make sure we are dealing with latest status of Filter Method vs controls
      bool isValid = IsFilterMethodHidden();
      FilterMethodListItem selectedFilterMethod = null;
      if (!isValid)
      {
        selectedFilterMethod = GetSelectedItemFromFilterMethod();
      }

      if (_isCustomFilterSelected || (selectedFilterMethod != null))
      {
        // Each call starts from a blank line: no range type, empty values, method-all off, and no
        // FilterSelect rows for this filter id.
        _newFilterLine.BeginEdit();
        _newFilterLine["FilterRangeTypeID"] = DBNull.Value;
        _newFilterLine["FromValue"] = "";
        _newFilterLine["ToValue"] = "";
        _newFilterLine["IsMethodAll"] = false;

        foreach (
          DataRow row in
            _unappliedFilterDataSet.Tables["FilterSelect"].Select(String.Format(new DataSetExpressionFormatter(),
                                                                                "FilterLineID = {0}",
                                                                                _filterRow.FilterID)))
        {
          row.Delete();
        }

        UltraGridRow selectedFilterByRow = FilterByCombo.SelectedRow;
        // Without a filter-by row the line stays in edit and the filter is invalid.
        if (selectedFilterByRow == null)
          return false;

        if (_isCustomFilterSelected)
        {
          // A saved filter is referenced as a subfilter with method-all on; the combo value is
          // re-synced when it no longer matches the row's ItemID.
          _newFilterLine["FilterBaseTypeID"] = (int)selectedFilterByRow.Cells["FilterBaseTypeID"].Value;
          _newFilterLine["SubfilterFilterID"] = (int)selectedFilterByRow.Cells["FilterID"].Value;
          _newFilterLine["IsMethodAll"] = true;
          if (!Equals(FilterByCombo.Value, selectedFilterByRow.Cells["ItemID"].Value))
          {
            //When the filter is set to custom though the combo box value does not exist
            FilterByCombo.Value = selectedFilterByRow.Cells["ItemID"].Value;
          }
        }
        else if (selectedFilterMethod != null)
        {
          switch (selectedFilterMethod.FilterMethod)
          {
            case FilterMethod.None:
              isValid = false; // It should never reach here
              break;
            case FilterMethod.Range:
              // Both ends must be valid; the range type, when present, shapes their parsing.
              bool bFrom = ValidateAndSetNewFilterLine(FromControl, "FromValue", false);
              bool bTo = ValidateAndSetNewFilterLine(ToControl, "ToValue", false);
              isValid = (bFrom && bTo);
              break;
            case FilterMethod.Selected:
              isValid = (SelectionControl != null && SelectionControl.Items.Count > 0);
              break;
            case FilterMethod.StartsWithAny:
            case FilterMethod.EndsWithAny:
            case FilterMethod.Is:
            case FilterMethod.IsAfter:
            case FilterMethod.IsBefore:
            case FilterMethod.GreaterThan:
            case FilterMethod.LessThan:
              // A range type id of -1 means the value is stored as the control's raw value instead
              // of its text.
              bool doSimple = selectedFilterByRow.Cells["FilterRangeTypeID"].Value.Equals(-1); // -1 means there is no RangeType data...
              isValid = ValidateAndSetNewFilterLine(FromControl, "FromValue", doSimple);
              if (isValid)
              {
                // The method's operator is kept in ToValue for single-value and operator-only
                // methods.
                _newFilterLine["ToValue"] = selectedFilterMethod.MethodOperator;
              }
              break;
            case FilterMethod.BeginsWith:
            case FilterMethod.EndsWith:
            case FilterMethod.RelativeToDate:
            case FilterMethod.RelativeFromDate:
              isValid = true;
              _newFilterLine["ToValue"] = selectedFilterMethod.MethodOperator;
              break;
            case FilterMethod.PartialValueSupport:
              // The from value selects a subfilter id.
              isValid = ValidateAndSetNewFilterLine(FromControl, "SubfilterFilterID", true);
              break;
          }
        }

        _newFilterLine["FilterID"] = _filterRow.FilterID;
        _newFilterLine["FilterBaseTypeID"] = selectedFilterByRow.Cells["FilterBaseTypeID"].Value;
        // Range type -1 rows leave the column null.
        if (!(selectedFilterByRow.Cells["FilterRangeTypeID"].Value).Equals(-1))
        {      // Save data range selected but do not for the -1 items
          _newFilterLine["FilterRangeTypeID"] = selectedFilterByRow.Cells["FilterRangeTypeID"].Value;
        }

        // Ending the current edits on the bound Filter, the line and FilterSelect commits the
        // rewrite before the selection rows are saved.
        this.BindingContext[_unappliedFilterDataSet, "Filter"].EndCurrentEdit();
        _newFilterLine.EndEdit();
        this.BindingContext[_unappliedFilterDataSet, "Filter.FilterFilterLine"].EndCurrentEdit();

        SaveSelectionItems();
        this.BindingContext[_unappliedFilterDataSet, "FilterSelect"].EndCurrentEdit();
      }

      return isValid;
    }

    /// <summary>
    /// Validates the current filter and, when it is valid, updates the unapplied filter id
    /// and the state of the apply button.
    /// </summary>
    /// <returns>true if the current filter is valid</returns>
    private bool HandleControlValueChanged()
    {
      // Invalid input disables apply; valid input records the id, closes open drop-downs and only
      // ever turns apply on.
      if (!IsFilterValid())
      {
        CanApplyFilter = false;
        return false;
      }

      if (_applyFilter != null)
      {
        bool filterByEmpty = (FilterByCombo.Value == null);
        _unappliedFilterID = (filterByEmpty
                                ? -1
                                : (int)FilterByCombo.SelectedRow.Cells["FilterID"].Value);

        if (FilterByCombo.IsDroppedDown)
          FilterByCombo.ToggleDropdown();
        if (FilterMethodCombo.IsDroppedDown)
          FilterMethodCombo.ToggleDropdown();

        // Apply is enabled for a chosen filter-by, search text, or a previously applied choice
        // that is now being cleared.
        CanApplyFilter |= !filterByEmpty || !string.IsNullOrEmpty(_searchTextbox.Text) || _appliedFilterSelected;
      }

      if (CanApplyFilter)
      {
        _applyFilterToolTip.SetToolTip(_applyFilterButton, ControlStrings.FilterSingleLine_ApplyFilterToolTip);
      }

      return true;
    }
    #endregion

    #region filter setup support methods

    #region EventHandler setups

    /// <summary>
    /// Extended controls report only user edits through UserChangedValue; others report every
    /// ValueChanged. Validated and KeyUp are hooked for all; null is ignored.
    /// </summary>
    private void ControlValueChangedSubscribe(IValueControl control)
    {
      if (control != null)
      {
        IValueControlEx controlEx = control as IValueControlEx;
        if (controlEx != null)
          controlEx.UserChangedValue += ControlValueChanged;
        else
          control.ValueChanged += ControlValueChanged;

        var controlWin = control as Control;
        if (controlWin != null)
          controlWin.Validated += ControlValidated;

        control.KeyUp += ControlKeyUp;
      }
    }

    /// <summary>
    /// Mirror of the subscribe helper; removing handlers that were never added does nothing.
    /// </summary>
    private void ControlValueChangedUnsubscribe(IValueControl control)
    {
      if (control != null)
      {
        IValueControlEx controlEx = control as IValueControlEx;
        if (controlEx != null)
          controlEx.UserChangedValue -= ControlValueChanged;
        else
          control.ValueChanged -= ControlValueChanged;

        var controlWin = control as Control;
        if (controlWin != null)
          controlWin.Validated -= ControlValidated;

        control.KeyUp -= ControlKeyUp;
      }
    }
    #endregion
    private static bool IsRangeControlValid(IValueControl control)
    {
      // Valid when the control exists, its value is not DBNull and its text is not blank.
      return (control != null
              && control.Value != DBNull.Value
              && control.Text != null && control.Text.Trim().Length > 0);
    }

    private bool AreSelectedControlsValid()
    {
      // Checks the controls each method needs: both range ends, nothing for operator-only methods,
      // and a non-null from value for single-value methods; Selected and None are false here.
      var selectedMethod = GetSelectedItemFromFilterMethod();
      if (selectedMethod != null)
      {
        switch (selectedMethod.FilterMethod)
        {
          case FilterMethod.Range:
            if (IsRangeControlValid(FromControl) && IsRangeControlValid(ToControl))
            {
              return true;
            }
            break;

          case FilterMethod.BeginsWith:
          case FilterMethod.EndsWith:
          case FilterMethod.RelativeToDate:
          case FilterMethod.RelativeFromDate:
            return true;

          case FilterMethod.Is:
          case FilterMethod.IsAfter:
          case FilterMethod.IsBefore:
          case FilterMethod.GreaterThan:
          case FilterMethod.LessThan:
          case FilterMethod.StartsWithAny:
          case FilterMethod.EndsWithAny:
          case FilterMethod.PartialValueSupport:
            if (FromControl != null &&
              FromControl.Value != null &&
              FromControl.Value != DBNull.Value)
            {
              return true;
            }
            break;
        }
      }
      return false;
    }

    /// <summary>
    /// Retrieve either a normal or formatted text from a value control
    /// </summary>
    private static string GetText([NotNull] IValueControl valueControl)
    {
      // Formatted controls give invariant-culture text so saved settings read back the same under
      // any culture.
      var formattedControl = valueControl as IFormattedTextControl;
      if (formattedControl != null)
      {
        return formattedControl.GetText(CultureInfo.InvariantCulture);
      }
      else
      {
        return valueControl.Text;
      }
    }

    /// <summary>
    /// Set either a normal or formatted text for a value control
    /// </summary>
    private static void SetText([CanBeNull] IValueControl valueControl, string text)
    {
      // Null controls are skipped; formatted controls parse the text in the invariant culture,
      // matching GetText.
      if (valueControl == null)
      {
        return;
      }

      var formattedControl = valueControl as IFormattedTextControl;
      if (formattedControl != null)
      {
        formattedControl.SetText(text, CultureInfo.InvariantCulture);
      }
      else
      {
        valueControl.Text = text;
      }
    }

    private bool ValidateAndSetNewFilterLine(IValueControl control, string columnName, bool doSimple)
    {
      // A missing value control makes the line invalid.
      if (control == null)
        return false; // Trouble

      var newLineValue = control.Value;
      if (doSimple)
      {
        // The raw value is stored only when the column type accepts it or the column is a string;
        // null or DBNull fails.
        if (newLineValue == null || newLineValue == DBNull.Value)
        {
          return false;
        }

        if (_newFilterLine.DataView.Table.Columns[columnName].DataType.IsAssignableFrom(newLineValue.GetType()) ||
            _newFilterLine.DataView.Table.Columns[columnName].DataType == typeof(String))
        {
          _newFilterLine[columnName] = newLineValue;
        }
        else
        {
          return false;
        }
      }
      else if (control is FilterDateValueControl ||
               control is FilterDynamicDateValueFromControl ||
               control is FilterDynamicDateValueToControl)
      {
        // DateTimePicker and our dynamic date control should not have a range type id at all
        if (newLineValue == null || newLineValue.Equals(DBNull.Value))
        {
          return false;
        }

        _newFilterLine[columnName] = newLineValue.ToString();
      }
      else
      {
        var newLineText = control.Text;
        // Blank or whitespace text, for example "  ", fails; otherwise the untrimmed text is
        // stored.
        if (newLineText == null || newLineText.Trim().Length <= 0)
        {
          return false;
        }

        _newFilterLine[columnName] = newLineText;
      }

      return true;
    }

    private void SetCurrentToNewFilterLineRow()
    {
      // Without a temporary Filter row there is nothing to attach a line to.
      if (_filterRow == null)
        return;

      var dataView = new DataView(_unappliedFilterDataSet.Tables["FilterLine"]);
      // Adding through a DataView and ending the edit commits the row to the FilterLine table
      // before it becomes Current.
      _newFilterLine = dataView.AddNew();
      _newFilterLine["FilterID"] = _filterRow.FilterID;
      _newFilterLine["FromValue"] = "";
      _newFilterLine["ToValue"] = "";

      _newFilterLine.EndEdit();
      Current = (FilterConfigurationDataSet.FilterLineRow)_newFilterLine.Row;
    }

    /// <summary>
    /// Refreshes the FilterConfigurationDataSet with base filter type values.
    /// </summary>
    private void ReloadUnappliedFilterDataSet()
    {
      // The provider reloads the base data, and the filter-by combo is rebound from the generated
      // display data.
      _filterProvider.RefreshFilter(_unappliedFilterDataSet);
      DataSet displayData = FilterControl.GenerateFilterByInfo(_unappliedFilterDataSet, _filterTypeID, -1, null);
      LoadFilterByCombo(_filterTypeID, displayData);
    }

    private void SetupSingleFilterLine(LoadFilterArgs loadFilterArgs)
    {
      // Handlers are taken from the arguments before any controls are wired, since loading may
      // already apply.
      _applyingFilter = loadFilterArgs.ApplyingFilterEventHandler;
      _applyFilter = loadFilterArgs.ApplyFilterEventHandler;
      _searchTextbox.Text = loadFilterArgs.DefaultSearch;

      //the systems handlers must be set before this so set them here when we know we are good to go
      _searchTextbox.Enter += SearchTextboxEnter;
      _searchTextbox.Leave += SearchTextboxLeave;
      _searchTextbox.KeyUp += SearchTextboxKeyUp;
      _searchTextbox.TextChanged += SearchTextboxTextChanged;

      FilterByCombo.KeyUp += FilterByComboKeyUp;
      FilterMethodCombo.KeyUp += FilterMethodComboKeyUp;

      FilterDescriptionOverride = loadFilterArgs.FilterDescriptionOverride;

      int filterTypeID = -1;
      if (!loadFilterArgs.ForceFilterToBeHidden)
      {
        // An id of -1 means the list name identifies the filter type; ForceFilterToBeHidden leaves
        // the id at -1.
        if (loadFilterArgs.FilterId == -1)
        {
          filterTypeID = CommonServiceManager.ActiveFilterManager.ConvertFilterListNameToID(loadFilterArgs.FilterListName);
        }
        else
        {
          filterTypeID = loadFilterArgs.FilterId;
        }
      }

      string fallbackName = string.Empty;
      if ((filterTypeID != -1) && string.IsNullOrEmpty(loadFilterArgs.FilterListName))
      {
        fallbackName =
            CommonServiceManager.ActiveFilterManager.ConvertFilterTypeIDToListName(
                filterTypeID);
      }

      // Make sure to set this before wiping out any search field menu items...
      _searchStringOptionsController.SearchEntityName = loadFilterArgs.FilterListName ?? fallbackName;

      _searchStringOptionsController.DefaultCheckedMenuItems = loadFilterArgs.DefaultCheckedItems;
      _searchStringOptionsController.ClearSearchFieldMenuItems();
      _searchStringOptionsController.AdditionalSearchFields = loadFilterArgs.AdditionalSearchFields;

      // Make sure to NOT process change events....
      FilterByCombo.ValueChanged -= FilterByComboValueChanged;
      FilterMethodCombo.ValueChanged -= FilterMethodComboValueChanged;
      FilterMethodCombo.ValueChanged -= ManageFromToControlSubscriptions;

      FilterMethodCombo.Enter -= FilterMethodComboEnter;
      FilterMethodCombo.Leave -= FilterMethodComboLeave;

      SelectionControlItemsChanged -= FilterSingleLineSelectionControlItemsChanged;
      
      FilterByCombo.ValueChanged += FilterByComboValueChanged;
      FilterMethodCombo.ValueChanged += FilterMethodComboValueChanged;

      FilterMethodCombo.Enter += FilterMethodComboEnter;
      FilterMethodCombo.Leave += FilterMethodComboLeave;

      SelectionControlItemsChanged += FilterSingleLineSelectionControlItemsChanged;

      // A fresh data set drops lines and selections from any earlier load.
      _unappliedFilterDataSet = new FilterConfigurationDataSet();

      if (filterTypeID > 0)
      {
        FiltersSupported = true;

        _filterTypeID = filterTypeID;
        _filterProvider = new FilterProvider(DataService);

        ReloadUnappliedFilterDataSet();

        // One temporary Filter row carries the marker description, so filter management does not
        // list it; MatchAll is false.
        _filterRow = _unappliedFilterDataSet.Filter.NewFilterRow();
        _filterRow["FilterTypeID"] = filterTypeID;
        _filterRow["description"] = TemporarySingleLineFilterDescription;
        _filterRow["MatchAll"] = false; // can only ever be an one filter set with the single line control
        _unappliedFilterDataSet.Filter.AddFilterRow(_filterRow);
        _unappliedFilterDataSet.Tables["FilterBaseType"].NewRow();

        // Until the user chooses, applies report the temporary filter.
        _unappliedFilterID = _filterRow.FilterID;
        SetupFilterLine(_filterRow);
        SetCurrentToNewFilterLineRow();

        if (FilterByRows != null)
        {
          // Search fields are the filter-by rows with a positive line type, sorted by description.
          _searchStringOptionsController.FilterBySearchFields =
            FilterByRows.AsEnumerable()
              .Where(r => ((int)r["FilterLineTypeID"] > 0))
              .OrderBy(r => r["description"]).ToList();
        }
        else
        {
          _searchStringOptionsController.FilterBySearchFields = Enumerable.Empty<DataRow>();
        }

        ControlFactory = CommonServiceManager.FilterControlFactory;
        BringToFront();
        // Subscribed last, after the filter line exists, so restoring does not trigger filtering.
        FilterMethodCombo.ValueChanged += ManageFromToControlSubscriptions;
      }
      else
      {
        // Without a filter type only the search box stays usable.
        FiltersSupported = false;
        ShowSearch = true;
        HideFilterControls();
      }
    }

    private void FilterMethodComboKeyUp(object sender, KeyEventArgs e)
    {
      // Enter in the method combo runs a filter that was held back while it had focus.
      if (e.KeyCode == Keys.Return)
      {
        if (_needToFilterDueToMethodChanging)
        {
          FilterDueToMethodChange();
        }
      }
    }

    private void FilterMethodComboLeave(object sender, EventArgs e)
    {
      if (_needToFilterDueToMethodChanging)
      {
        FilterDueToMethodChange();
      }
    }

    private void FilterMethodComboEnter(object sender, EventArgs e)
    {
      _needToFilterDueToMethodChanging = false;
    }

    private void FilterMethodCombo_AfterCloseUp(object sender, EventArgs e)
    {
      if (_needToFilterDueToMethodChanging)
      {
        FilterDueToMethodChange();
      }
    }

    private void InitializeFilterControls(FilterSettings currentFilterSettings)
    {
      if (currentFilterSettings.BaseId == -1)
      {
        return;
      }

      try
      {
        _inInitializeFilterControls = true;

        // Method strings are converted from the older format; a from value without a method means
        // PartialValueSupport.
        FilterMethod methodType = String.IsNullOrEmpty(currentFilterSettings.Method)
        ? FilterMethod.None
        : FilterMethodHelper.ConvertFromOldMethodString(currentFilterSettings.Method);


        if (methodType == FilterMethod.None && !String.IsNullOrEmpty(currentFilterSettings.From))
        {
          methodType = FilterMethod.PartialValueSupport;
        }

        bool refreshControls = false;
        if (methodType == FilterMethod.None)
        {
          // Without a method, only the filter-by choice is restored.
          InitializeFilterByCombo(currentFilterSettings);
          refreshControls = true;
        }
        else
        {
          // Must be done first because it readjusts filtermethodcombo (histo combo)
          FilterByCombo.Value = DetermineFilterByValue(currentFilterSettings.BaseId, null,
                                                       currentFilterSettings.SelectedKeys.Length != 0,
                                                       currentFilterSettings.Method);

          if (FilterMethodCombo != null)
          {
            InitializeSecondaryFilterControls(currentFilterSettings, methodType);
            refreshControls = true;
          }
        }

        if (refreshControls)
        {
          // forcing the control to behave as it if had changed...
          ControlValueChanged(this, EventArgs.Empty);
        }
      }
      finally
      {
        _inInitializeFilterControls = false;
      }
    }

    private void InitializeSecondaryFilterControls(FilterSettings currentFilterSettings, FilterMethod methodType)
    {
      // From and to text and selected keys are written only when non-empty, keeping control
      // defaults otherwise.
      FilterMethodCombo.Text = SingleFilterControl.ConvertToDisplayString(methodType);
      if (!String.IsNullOrEmpty(currentFilterSettings.From))
      {
        SetText(FromControl, currentFilterSettings.From);
      }
      if (!String.IsNullOrEmpty(currentFilterSettings.To))
      {
        SetText(ToControl, currentFilterSettings.To);
      }

      if (SelectionControl != null && currentFilterSettings.SelectedKeys != null && currentFilterSettings.SelectedKeys.Length != 0)
      {
        SelectionControl.Keys = currentFilterSettings.SelectedKeys;
      }
    }

    private void InitializeFilterByCombo(FilterSettings currentFilterSettings)
    {
      // Have to use the list itself, because literal value can be identical to grid literals of
      // edit control in some scenarios, which makes it impossible for some list elements to be selected
      // when a drop down opens.
      foreach (UltraGridRow row in FilterByCombo.Rows)
      {
        // Matches the saved BaseId against each row's FilterID and selects that row's ItemID; if
        // none matches, BaseId itself is used as the value.
        if (row.Cells["FilterID"].Value.Equals(currentFilterSettings.BaseId))
        {
          FilterByCombo.Value = row.Cells["ItemID"].Value;
          return;
        }
      }

      // Try basic way as fall through (not likely to be needed)
      FilterByCombo.Value = currentFilterSettings.BaseId;
    }

    #endregion

    #region Filter search support methods
    internal void ApplySearchString(string search)
    {
      // Applies through the option-change path: revalidate, record as recent, apply when allowed.
      _searchTextbox.Text = search;
      ApplySearchDueToOptionControllerChange();
    }

    internal void ApplyCurrentFilter()
    {
      // Applies are ignored while InitializeFilterControls restores settings.
      if (_inInitializeFilterControls)
      {
        // gridfilters will cause multiple events fired when we are loading that we need to ignore...
        return;
      }

      // A pending debounced change is flushed first so the apply sees the latest values.
      if (_delayControlValueChanged != null && _delayControlValueChanged.Enabled)
      {
        DelayControlValueChangedTick(this, new EventArgs());
      }

      // Pass control to client application to validate change recognized...
      if (!RaiseApplyingFilterEvent())
      {
        // Could be that this event allows a site to change controls which never got processed 
        // that needed to cause a ValueChanged event to fire (like the Expanded changed) and 
        // if that is not fired to enable the ApplyFilterButton we may never get to the valueChanged
        // listener for this change that comes in from the site.
        CanApplyFilter = true;
        return;
      }

      if (CanApplyFilter)
      {
        // Apply is disabled before raising, so an apply made inside the handler finds nothing
        // pending.
        CanApplyFilter = false;
        _appliedFilterSelected = (FilterByCombo.Value != null);
        RaiseApplyFilterEvent(false, null);
      }
    }

    private void ExpansionButtonClick(object sender, EventArgs e)
    {
      // Only this user toggle runs with saving enabled, so only it records Expanded in the filter
      // settings.
      using(_shouldSaveExpanded.BoundTo(true))
        Expanded = !Expanded;
    }

    private void OnFilterByComboOnLeave(object sender, EventArgs e)
    {
      // if the control loses focus...
      if (_filterByValueChanged && !ApplyFilterButtonVisible && this.IsFilterValid())
      {
        this.ApplyCurrentFilter();
      }
    }

    private void FilterByComboEnter(object sender, EventArgs e)
    {
      _filterByValueChanged = false;
    }

    private void FilterByComboKeyUp(object sender, KeyEventArgs e)
    {
      // Escape with nothing pending clears the filter-by choice and raises
      // SearchFilterFilterByComboCleared.
      if (e.KeyCode == Keys.Escape && !_applyFilterButton.Enabled)
      {
        HandleFilterByComboCleared(this, EventArgs.Empty);
      }

      if (e.KeyCode == Keys.Return && _filterByValueChanged)
      {
        ApplyCurrentFilter();
        _filterByValueChanged = false;
      }
    }

    private void SearchTextboxKeyUp(object sender, KeyEventArgs e)
    {
      // Applies on Return with changed text, on Delete when the box had text, or on Backspace that
      // emptied a non-empty box.
      if((e.KeyCode == Keys.Return && _searchTextOnEnter != _searchTextbox.Text) ||
          (e.KeyCode == Keys.Delete && !string.IsNullOrEmpty(_searchTextOnEnter)) ||
          (e.KeyCode == Keys.Back && !string.IsNullOrEmpty(_searchTextOnEnter) &&
          string.IsNullOrEmpty(_searchTextbox.Text)))
      {
        // The text is remembered first so SetFilterLineRowSearchValue writes the new value.
        _searchTextOnEnter = _searchTextbox.Text;
        _searchStringOptionsController.AddRecentSearchString(_searchTextbox.Text);

        SetFilterLineRowSearchValue();
        ApplyCurrentFilter();

        // this will recreate the null text based on the textbox contents, clearing the search options
        // text...
        _searchStringNullableTextEditorController.RefreshCurrentState();
      }
      else if (!_ignoreNextKeyUp && e.KeyCode == Keys.Escape && !_applyFilterButton.Enabled)
      {
        // User pressed escape.  Clear out the search box if needed.
        ClearSearchTextBox(true);
      }
      _ignoreNextKeyUp = false;
    }

    private void SetFilterLineRowSearchValue()
    {
      // Points the unapplied id at the temporary filter and writes the remembered search text into
      // FromValue of each of its lines.
      if (_filterRow != null)
      {
        _unappliedFilterID = _filterRow.FilterID;

        // Put the Current search text into the FilterRow - this is one of the
        // relatively few times we will need to do this...
        _unappliedFilterDataSet.Tables["FilterLine"].Select(String.Format(new DataSetExpressionFormatter(),
                                                                      "FilterID = {0}", 
                                                                      _unappliedFilterID))
                                                                      .ToList()
                                                                      .ForEach(r => r["FromValue"] = _searchTextOnEnter);
      }
    }

    [CanBeNull]
    private FilterConfigurationDataSet.FilterRow AddSearchFilterRow(
        FilterConfigurationDataSet configurationDataSet,
        [NotNull] string searchText,
        SearchStringOptions searchOption,
        IEnumerable<DataRow> selectedSearchFields)
    {
      // Returns null when the filter type is missing, the text is empty, or no chosen field
      // accepts the text.
      FilterConfigurationDataSet.FilterTypeRow filterType = configurationDataSet.FilterType.FindByFilterTypeID(_filterTypeID);
      if (filterType != null)
      {
        if (!string.IsNullOrEmpty(searchText))
        {
          FilterConfigurationDataSet.FilterRow searchFilter = null;
          foreach (DataRow fbsRow in selectedSearchFields)
          {
            FilterConfigurationDataSet.FilterBaseTypeRow baseType =
              configurationDataSet.FilterBaseType.FindByFilterBaseTypeID((int)fbsRow["FilterBaseTypeID"]);
            FilterConfigurationDataSet.FilterRangeTypeRow rangeType =
              configurationDataSet.FilterRangeType.FindByFilterRangeTypeID((int)fbsRow["FilterRangeTypeID"]);
            CommonScalarType dataType = DataService.FilterLineDisplayMemberDataType(baseType, rangeType);

            // The search Filter row is created once, on the first compatible field; each
            // compatible field adds a line with the operator in ToValue.
            if(IsSearchTextDataTypeCompatible(dataType, searchText))
            {
              if(searchFilter == null)
              {
                searchFilter = configurationDataSet.Filter.NewFilterRow();
                searchFilter.Description = SearchSubfilterDescription;
                searchFilter.FilterTypeRow = filterType;
                searchFilter.MatchAll = false;
                configurationDataSet.Filter.AddFilterRow(searchFilter);
              }

              // The operator string embeds the search option's general-format name.
              string filterMethod = StringFormatter.Format("[Operator:{0}]", searchOption.ToString("g"));
              AddSearchFilterLineRow(searchFilter, filterMethod, searchText, baseType, rangeType);
            }
          }

          return searchFilter;
        }
      }
      return null;
    }

    private bool IsSearchTextDataTypeCompatible(CommonScalarType dataType, string searchText)
    {
      // Strings always match; dates must parse in the current culture and fall inside SQL Server's
      // range; numeric types accept any text decimal.TryParse takes, so "12.5" counts for an int
      // field; booleans must parse as a selection; other types never match.
      bool retVal = false;
      if(dataType != null)
      {
        if(dataType.ClrType == typeof(string))
        {
          retVal = true;
        }
        else if (dataType.ClrType == typeof(DateTime))
        {
          DateTime searchDate;
          retVal = (DateTime.TryParse(searchText, TelveTro.Common.Formatter.CurrentCulture, DateTimeStyles.None, out searchDate)
            && TelveTro.Common.DateTimeTools.IsDateInSqlServerDateRange(searchDate));
        }
        else if (dataType.ClrType == typeof(decimal)
          || dataType.ClrType == typeof(double)
          || dataType.ClrType == typeof(float)
          || dataType.ClrType == typeof(long)
          || dataType.ClrType == typeof(int)
          || dataType.ClrType == typeof(short)
          || dataType.ClrType == typeof(byte))
        {
          decimal searchNumber;
          retVal = decimal.TryParse(searchText, NumberStyles.Number, TelveTro.Common.Formatter.CurrentCulture, out searchNumber);
        }
        else if (dataType.ClrType == typeof(bool))
        {
          retVal = (FilterTools.ParseSelected(FilterMethod.Is, searchText, DataService.LanguageProvider.Language) != null);
        }
      }

      return retVal;
    }

    private static void AddSearchFilterLineRow(
        [NotNull] FilterConfigurationDataSet.FilterRow filter,
        [NotNull] string filterMethod,
        [NotNull] string searchText,
        [NotNull] FilterConfigurationDataSet.FilterBaseTypeRow baseTypeRow,
        [CanBeNull] FilterConfigurationDataSet.FilterRangeTypeRow rangeTypeRow
      )
    {
      // One line per field holds the search text, the field's range type and the operator.
      FilterConfigurationDataSet.FilterLineRow filterLine =
      filter.FilterConfigurationDataSet.FilterLine.AddFilterLineRowSingle(filter, baseTypeRow, searchText);
      filterLine.FilterRangeTypeRow = rangeTypeRow;
      filterLine.ToValue = filterMethod;
    }
    #endregion

    #region event support methods
    #region AddSearchFilterRow support methods
    private void SearchStringOptionsControllerSearchOptionChanged(object sender, EventArgs e)
    {
      // The null text is refreshed first because it shows the current search option.
      _searchStringNullableTextEditorController.UpdateAsIfTextChanged();
      ApplySearchDueToOptionControllerChange();
    }

    private void SearchStringOptionsControllerSelectedSearchFieldsChanged(object sender, EventArgs e)
    {
      if (_filterSettings != null)
      {
        // The choice is saved in the current settings at once, independent of applying.
        _filterSettings.Current.SelectedSearchFields = _searchStringOptionsController.SelectedSearchFields.ToArray();
      }

      // If we have any search  text already entered, we need to refresh the search.
      if (!string.IsNullOrEmpty(_searchTextbox.Text))
      {
        ApplySearchDueToOptionControllerChange();
      }
    }

    private void SearchStringOptionsControllerRecentSearchSelected(object sender, DataEventArgs<string> e)
    {
      ApplySearchString(e.Data);
    }

    /// <summary>
    /// Revalidates, records the text as a recent search, and applies only if allowed.
    /// </summary>
    private void ApplySearchDueToOptionControllerChange()
    {
      CanApplyFilter = IsFilterValid();
      _searchStringOptionsController.AddRecentSearchString(_searchTextbox.Text);
      if (CanApplyFilter)
      {
        ApplyCurrentFilter();
      }
      // Make sure null text is sized correctly
      _searchStringNullableTextEditorController.RefreshCurrentState();
    }

    private void HandleSearchCleared(object sender, EventArgs e)
    {
      ClearSearchTextBox(true);
    }

    private void HandleSearchGo(object sender, EventArgs e)
    {
      // The text is recorded even when unchanged; only changed text is applied.
      _searchStringOptionsController.AddRecentSearchString(_searchTextbox.Text);
      if (_searchTextOnEnter != _searchTextbox.Text)
      {
        _searchTextOnEnter = _searchTextbox.Text;
        SetFilterLineRowSearchValue();
        ApplyCurrentFilter();
      }
    }
    #endregion
    /// <summary>
    /// This event should only be fired when someone pressed ESC in the filterByCombo when the Apply button was not enabled.
    /// This means that we are in the state where "*New*: has been selected and therefore no Apply is needed,
    /// just clear everything.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected override void HandleFilterByComboCleared(object sender, EventArgs e)
    {
      // Clears through the base class, then tells listeners the filter-by choice was cleared.
      base.HandleFilterByComboCleared(sender, e);

      EventHandler handler = SearchFilterFilterByComboCleared;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
    }

    private void SearchTextboxLeave(object sender, EventArgs e)
    {
      _searchStringOptionsController.AddRecentSearchString(
        _searchTextbox.Text); // in case we have to force this to happen - any other time seems to trigger it..
      // Leaving applies only when the text changed since entering.
      if (_searchTextOnEnter != _searchTextbox.Text)
      {
        _searchTextOnEnter = _searchTextbox.Text;
        SetFilterLineRowSearchValue();
        ApplyCurrentFilter();
      }
    }

    private void SearchTextboxEnter(object sender, EventArgs e)
    {
      // Enter only records the starting text, which later key, go and leave handlers compare
      // against.
      _searchTextOnEnter = _searchTextbox.Text; // no point in firing event when going in, so we record it
      // Make sure this is appropriately sized
      _searchStringNullableTextEditorController.RefreshCurrentState();
    }
    #endregion

    #region field chooser misc
    private void OurParentChanged(object sender, EventArgs e)
    {
      // Moves the Resize subscription from the old parent to the new one.
      IgnoreParentChanges();
      TrackParentChanges();
    }

    /// <summary>
    /// Responsible for making sure our size is properly positioned when the parent changes size
    /// </summary>
    private void TrackParentChanges()
    {
      // Does nothing while monitoring is off; the parent is then not tracked.
      if (!MonitorParentResizes)
      {
        return;
      }

      _existingParent = Parent;
      if (_existingParent != null)
      {
        _existingParent.Resize += ExistingParentResize;
      }
    }

    private void IgnoreParentChanges()
    {
      if (_existingParent != null)
      {
        _existingParent.Resize -= ExistingParentResize;
      }
      _existingParent = null;
    }

    private void ExistingParentResize(object sender, EventArgs e)
    {
      // Lays the row out across the parent's full width with no splitter adjustment.
      if (_existingParent != null)
        RepositionControls(0, _existingParent.Width);
    }

    #region FilterSetup support methods
    private void FilterManagementClick(object sender, EventArgs e)
    {
      HandledEventHandler handler = FilterManagement;
      if (handler != null)
      {
        // A site that sets Handled replaces the built-in setup dialog.
        HandledEventArgs cancelArgs = new HandledEventArgs();
        handler(this, cancelArgs);
        if (cancelArgs.Handled)
        {
          // The site handled the request by itself.  There is nothing more we need to do.
          return;
        }
      }

      // The modal setup dialog is disposed after the control has refreshed from it.
      using (FilterSetupForm form = new FilterSetupForm(_filterTypeID))
      {
        PrepareToShowFilterSetup(form);
        form.ShowDialog(FindForm());
        UpdateControlAfterFilterSetupShown(form);
      }
    }

    #endregion

    private void ExpansionButtonBackColorChanged(object sender, EventArgs e)
    {
      _expansionButton.BackColor = SystemColors.Control;
    }

    private void FilterManagementBackColorChanged(object sender, EventArgs e)
    {
      _filterManagement.BackColor = SystemColors.Control;
    }
    #endregion
    #endregion

    #region variables
    /// <summary>
    /// Required designer variable.
    /// </summary>
    [CanBeNull]
    private IContainer _components;
    private bool _monitorParentResizes = true;
    private bool _showSearch = true;

    /// <summary>
    /// False except during ExpansionButtonClick, when Expanded changes are saved.
    /// </summary>
    private readonly DynamicallyBindable<bool> _shouldSaveExpanded = new DynamicallyBindable<bool>(false);
    #endregion

    #region Workitem Help
    public static Func<Control, WorkItem> FindRelatedWorkItem { get; set; }

    /// <summary>
    /// Static registry of view types already shown per work item type; the shown code only adds
    /// entries, so a first load is detected once per pair for the process.
    /// </summary>
    private readonly static Dictionary<Type, List<Type>> _mapOfShownViewTypes
        = new Dictionary<Type, List<Type>>();

    private readonly static List<Type> _listOfNonWorkItemRelatedControls = new List<Type>();

    [DefaultValue(null)]
    public RestoreFilterSetting? RestoreFilter { get; set; }

    /// <summary>
    /// Returns true when saved settings should be cleared on this load. An explicit RestoreFilter
    /// needs CommonFilterSettings and otherwise throws.
    /// </summary>
    private bool ClearFilterSettingsOnFirstLoad()
    {
      if (RestoreFilter != null)
      {
        if (_filterSettings == null)
          return false;

        if (_filterSettings is CommonFilterSettings)
        {
          if (RestoreFilter == RestoreFilterSetting.RestoreSavedSettings)
            return false;

          return true;
        }

        throw new InvalidOperationException("The RestoreFilter property needs to be used with a " +
                                            "CommonFilterSettings to work.");
      }

      // If this view type has already been shown within the same work item, the page itself
      // restores the last active filter values; otherwise the filter starts from its default
      // settings on this first load.
      if (FindRelatedWorkItem == null)
        return false;

      Type spawningType = null;
      Type spawnedType = null;
      Type activeType = null;

      // Walks up the parents until one belongs to a work item; a setup view anywhere above keeps
      // its settings.
      for (Control current = Parent;
           (current != null) && (spawningType == null);
           current = current.Parent)
      {
        Type temp = current.GetType();
        if (current is SetupViewBase)
        {
          // For Setup view we need to always not to clear so we do not loose changes
          return false;
        }

        WorkItem workItem = FindRelatedWorkItem(current);
        if (workItem != null)
        {
          spawningType = workItem.GetType();
          spawnedType = current.GetType();
        }

        activeType = temp;
      }

      // Outside any work item, the topmost ancestor's type stands for the view.
      if (spawnedType == null)
      {
        // If we are in a workitem we don't need the active type
        spawnedType = activeType;
      }

      List<Type> typesShownInSpawningWorkItem;
      if (spawningType == null)
      {
        typesShownInSpawningWorkItem = _listOfNonWorkItemRelatedControls;
      }
      else if (!_mapOfShownViewTypes.TryGetValue(spawningType, out typesShownInSpawningWorkItem))
      {
        typesShownInSpawningWorkItem = new List<Type>();
        _mapOfShownViewTypes[spawningType] = typesShownInSpawningWorkItem;
      }

      // Example: the first load of view V in work item W records V and clears; a second load of V
      // in W keeps settings.
      if (typesShownInSpawningWorkItem.Contains(spawnedType))
      {
        return false;
      }

      typesShownInSpawningWorkItem.Add(spawnedType);
      return true;
    }
    #endregion

    #region Shortcut Filter (place a control to the right of the filter label to launch a custom filter control
    /// <summary>
    /// Provides the filter expression evaluated by the Shortcut Filter Control or null if no filter control
    /// has been added
    /// </summary>
    public Expression ShortcutFilterExpression
    {
      // Null until AddShortcutFilterControl has been called.
      get
      {
        if (_shortcutFilterControl != null)
        {
          return _shortcutFilterControl.FilterExpression;
        }
        else
        {
          return null;
        }
      }
    }

    /// <summary>
    /// Event raised when the shortcut filter has changed
    /// </summary>
    [UsedImplicitly]
    public event EventHandler ShortcutFilterChanged
    {
      // Handlers go straight to the shortcut control, so only subscriptions made after
      // AddShortcutFilterControl take effect.
      add
      {
        if (_shortcutFilterControl != null)
        {
          _shortcutFilterControl.ControlChanged += value;
        }
      }
      remove
      {
        if (_shortcutFilterControl != null)
        {
          _shortcutFilterControl.ControlChanged -= value;
        }
      }
    }

    /// <summary>
    /// Places a shortcut filter control on the right hand side of a custom grid filter
    /// </summary>
    /// <param name="shortcutFilterControl">The control to place, must implement IShortcutFilterControl</param>
    /// <param name="needToScale">true to have the control scaled to match the display dpi</param>
    public void AddShortcutFilterControl(IShortcutFilterControl shortcutFilterControl, bool needToScale = true)
    {
      _shortcutFilterControl = shortcutFilterControl;

      var shortcutControl = shortcutFilterControl.ToControl();
      shortcutControl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
      shortcutControl.Location = new Point(0, 0);
      shortcutControl.Name = "_shortcutFilterControl";
      // Tab index 3 sits before the filter-by combo's 4, so RepositionControls and the Expanded
      // enable loop leave this control alone.
      shortcutControl.TabIndex = 3;
      Controls.Add(shortcutControl);
      shortcutControl.BringToFront();

      if (needToScale)
      {
        using (var g = this.CreateGraphics())
        {
          // Scales from the 96 DPI baseline; at 144 DPI both factors are 1.5.
          var dpiScalingX = g.DpiX / 96D;
          var dpiScalingY = g.DpiY / 96D;

          shortcutControl.Scale(new SizeF((float)dpiScalingX, (float)dpiScalingY));
        }
      }

      // Now that we have a rough size, we can handle our layout updates...
      RepositionShortcutFilter();
      SetWidth();
    }

    private void UpdateFilterLabelMaxWidth()
    {
      var desiredMaxLabelSize = this._filterLabel.MaximumSize;

      // The label may reach the control's right edge, less the shortcut control's width. Example:
      // width 539 and label at X 147 give 392, or 292 with a 100-wide shortcut, never below the
      // label's minimum.
      desiredMaxLabelSize.Width = this.Width - this._filterLabel.Location.X;
      
      if (_shortcutFilterControl != null)
      {
        desiredMaxLabelSize.Width -= _shortcutFilterControl.ToControl().Width;

        // If the max has been sized surprisingly small, adjust it back upwards
        // to be the normal width.  This is important when the column name text is long...
        if (desiredMaxLabelSize.Width < _filterLabel.MinimumSize.Width)
        {
          desiredMaxLabelSize.Width =
              _filterLabel.MinimumSize.Width;
        }
      }

      _filterLabel.MaximumSize = desiredMaxLabelSize;
    }

    #endregion

    public FilterMemento GenerateFilterMemento()
    {
      // Captures the applied search text and a copy of the recent searches.
      return new FilterMemento(
          (CurrentFilter == null ? null : CurrentFilter.Search),
          RecentSearches == null ? null : RecentSearches.ToArray()
          );
    }

    public void RestoreWithMemento(FilterMemento filterMemento)
    {
      if(filterMemento == null)
      {
        return;
      }

      // Nothing is restored without recent searches; non-empty search text is then reapplied.
      if(filterMemento.RecentSearches != null)
      {
        this.RecentSearches = filterMemento.RecentSearches.ToList();
        if (!string.IsNullOrEmpty(filterMemento.SearchText))
        {
          ApplySearchString(filterMemento.SearchText);
        }
      }
    }

    /// <summary>
    /// Used by ClearFilterSettingsOnFirstLoad: RestoreSavedSettings keeps saved settings,
    /// UseDefaultSettings clears them on the first load.
    /// </summary>
    public enum RestoreFilterSetting
    {
      RestoreSavedSettings = 0,
      UseDefaultSettings = 1,
    }
  }
}
