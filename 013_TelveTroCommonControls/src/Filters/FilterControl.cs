/*
 * Edits the saved filters of one filter type in a WinForms setup view. A grid picks a filter; a
 * name box, a match-all/match-any option set and a FilterContainer of criteria lines show and edit
 * it. SetupFilter or DataSource hands in a FilterConfigurationDataSet, and DataBind then builds a
 * type-filtered view over a private copy of the Filter table for the grid, plus a currency manager
 * over the real table, linked through a hidden key combo. An EditSequencer drives Add, Edit, Save,
 * Delete, Undo and Load through EditSequencerPerform, and the filter provider persists changes.
 * Static helpers build the "FilterBy" dataset of choosable criteria and saved filters, keyed by
 * computed item IDs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common.Controls.Setup;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Security;
using TelveTro.Common.TypedDataSets;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.Common.Controls.Filters
{
  /// <summary>
  /// Provides a view which contains the items that can usually be found in a FilterConfigurationDataSet rowset.
  /// </summary>
  /// <remarks>
  /// This control supports switching between viewing and editing by using the value of ReadOnly.
  /// It also supports localization by deriving from System.Windows.Forms.UserControl and implementing ITranslator.
  /// </remarks>
  public class FilterControl : UserControl, ISequencerDetail, Glossary.ITranslator
  {
    #region Concrete Properties / Methods



    /// <summary>
    /// Optional hook read once in each constructor; when set, its result replaces the designer's
    /// name length limit of 30, so changing it later only affects controls created afterwards.
    /// </summary>
    public static Func<int> OverrideMaxFilterNameLength;

    /// <summary>
    /// Manager over the real dataset's Filter table, restricted to _filterType in DataBind; its
    /// Current row is what CurrentFilterRow, Save, Add and the match-all option work on.
    /// </summary>
    private CurrencyManager _filterCurrencyManager;

    /// <summary>
    /// Manager over _listDataSource, the copied list shown in the grid; Add appends the new entry
    /// here before adding it to the real Filter table.
    /// </summary>
    private CurrencyManager _listFilterCurrencyManager;

    /// <summary>
    /// Blank FilterLine rows created by Add, one per allowed criteria line; they stay open in edit
    /// until EndNewLineEdits or CancelNewLineEdits closes them, and the field is null until the
    /// first Add.
    /// </summary>
    private DataRowView[] _newFilterLines;

    /// <summary>
    /// True only while SetupFilter binds, so column changes made during binding do not mark the
    /// sequencer dirty and option set changes are not written back to MatchAll.
    /// </summary>
    private bool _loading;

    private bool _readOnly;

    /// <summary>
    /// Persists filters; Save and Delete call SaveFilter and then judge success by whether the
    /// dataset reports errors.
    /// </summary>
    private IFilterProvider _filterProvider;

    private readonly SelectionGridControl _list;

    private EditSequencer _editSequencer;

    private IFilterControlFactory _filterControlFactory;

    private FilterConfigurationDataSet _dataSource;

    /// <summary>
    /// View over a private copy of the Filter table limited to this filter type; edits here do not
    /// reach _dataSource, so Save, Delete, Undo and RefreshFilter update it by hand.
    /// </summary>
    private DataView _listDataSource;
    /// <summary>
    /// The "FilterBy" data of choosable criteria given to the filter container; rebuilt on Add and
    /// on navigation, and merged in RefreshFilter.
    /// </summary>
    private DataSet _filterByDataSet;

    /// <summary>
    /// Filter type ID this control shows; used for the row filters, for new rows and in the
    /// same-name search in Save.
    /// </summary>
    private readonly int _filterType;

    private readonly string _filterDescriptionOverride;

    /// <summary>
    /// Set while UpdateUnboundControls pushes a row's MatchAll into the option set, so
    /// LogicOptionSetValueChanged does not write that value back as a user edit.
    /// </summary>
    private bool _filterChanging;

    public FilterControl(int filterType, string filterDescriptionOverride = null)
    {
      // This call is required by the Windows Form Designer.
      InitializeComponent();
      
      if (OverrideMaxFilterNameLength != null)
      {
        _filterNameTextBox.MaxLength = OverrideMaxFilterNameLength();
      }
    
      // The field starts false, so this assignment runs the setter body and the name box and
      // option set start disabled.
      ReadOnly = true;
      _filterType = filterType;
      _filterDescriptionOverride = filterDescriptionOverride;
      // The grid is created here rather than by the designer; its layout handler hides every
      // column but Description.
      _list = new SelectionGridControl();
      _list.UltraGrid.InitializeLayout += ListInitializeLayout;
      // The key combo is moved out of sight; its items come from the Filter currency manager and
      // its SelectedValue is bound to the list view's FilterID, which links the grid's selection
      // to the edited row.
      _keyComboBox.Left = -100;
      // When disabled, the option set takes the tab page's background; the BackColorChanged
      // handler keeps the two in step.
      _logicOptionSet.Appearance.BackColorDisabled = _criteriaTabPage.BackColor;
      _criteriaTabPage.BackColorChanged += CriteriaTabPageBackColorChanged;
    }

    /// <summary>
    /// Gets a value indicating whether the control is view only, and does not allow editing and saving.
    /// </summary>
    public bool ReadOnly
    {
      get { return _readOnly; }
      set
      {
        // Only a real change touches the child controls, so repeated assignments from the
        // sequencer handlers do nothing.
        if (_readOnly != value)
        {
          _readOnly = value;
          _filterNameTextBox.Enabled = !value;
          _logicOptionSet.Enabled = !value;
          _filterContainer.ReadOnly = value;
        }
      }
    }

    /// <summary>On start-up this is assigned to the FilterContainer.ControlFactory.</summary>
    [DefaultValue(null)]
    public IFilterControlFactory FilterControlFactory
    {
      get
      {
        return _filterControlFactory;
      }
      set
      {
        // Null is ignored rather than rejected, so an existing factory stays in place.
        if (value != null)
        {
          _filterControlFactory = value;
          _filterContainer.ControlFactory = _filterControlFactory;
        }
      }
    }

    /// <summary>Must be assigned prior to Data Binding.</summary>
    [DefaultValue(null)]
    public IFilterProvider FilterProvider
    {
      get { return _filterProvider; }
      set
      {
        // Unlike the factory and DataSource setters, null here throws ArgumentNullException.
        if (value == null)
        {
          throw new ArgumentNullException("value", "Cannot be null for FilterProvider property.");
        }

        _filterProvider = value;
      }
    }

    /// <summary>Data to be displayed.</summary>
    [DefaultValue(null)]
    public FilterConfigurationDataSet DataSource
    {
      get
      {
        return _dataSource;
      }
      set
      {
        // Null is ignored; each non-null assignment runs DataBind, which subscribes its
        // ColumnChanged and CurrentChanged handlers again.
        if (value != null)
        {
          _dataSource = value;
          DataBind();
        }
      }
    }

    public EditSequencer EditSequencer
    {
      get { return _editSequencer; }
      set
      {
        // Handlers come off the old sequencer before the swap so it stops driving this control; a
        // null value leaves the control with no sequencer attached.
        UnregisterDelegates();
        _editSequencer = value;
        RegisterDelegates();
      }
    }

    public ISequencerList SequencerList
    {
      // The selection grid is exposed to the sequencer as its list.
      get { return _list; }
    }

    /// <summary>
    /// Gets the filter row currently selected, or null if there is none.
    /// </summary>
    public FilterConfigurationDataSet.FilterRow CurrentFilterRow
    {
      get
      {
        // Any failure, such as no current position or no binding yet, yields null instead of an
        // exception.
        try
        {
          return (FilterConfigurationDataSet.FilterRow)((DataRowView)BindingContext[_dataSource, "Filter"].Current).Row;
        }
        catch
        {
          return null;
        }
      }
    }

    #endregion

    #region Construction and Finalization

    /// <summary>
    /// Recommended way of initializeing a FilterControl.
    /// </summary>
    public void SetupFilter(FilterConfigurationDataSet dataSource, IFilterControlFactory controlFactory)
    {
      // _loading brackets the binding so DataBind's side effects are not treated as edits; the
      // factory goes first so the container has it when DataBind assigns the container's data
      // source.
      _loading = true;
      FilterControlFactory = controlFactory;
      DataSource = dataSource;
      _loading = false;
      return;
    }

    /// <summary>
    /// Brings server results into three copies: the edited dataset, the private list copy behind
    /// the grid, and the FilterBy data for the criteria choices.
    /// </summary>
    public void RefreshFilter(FilterConfigurationDataSet filterData)
    {
      //Update our local copy based on the modified filter dataset returned by the server.
      DataSetTools.FieldByFieldMerge(filterData, _dataSource);

      //Update the "data manager" copy of the data based on what's been changed locally, and then update the same server dataset.
      var localCopyOfSelection = new DataSet { Locale = CultureInfo.InvariantCulture }; //We have to enclose the DataTable to merge it with anything else.
      localCopyOfSelection.Merge(filterData.Filter);

      RemoveDeletedRows(_listDataSource.Table, filterData.Filter); //we must manually remove deleted entries, otherwise the merge below adds them back in.
      DataSetTools.FieldByFieldMerge(localCopyOfSelection, _listDataSource.Table.DataSet);

      // Built from the current filter of the refreshed data, so the saved-filter choices in
      // FilterBy match the refreshed list.
      var newFilterByData = GenerateFilterByInfo(filterData);
      RemoveDeletedRows(_filterByDataSet.Tables[0], newFilterByData.Tables[0]); //we must manually remove deleted entries, otherwise the merge below adds them back in.
      _filterByDataSet.Merge(newFilterByData);
    }

    /// <summary>
    /// Removes from originalTable each unchanged or modified row whose single key value is missing
    /// from newDataTable; Delete followed by AcceptChanges drops the row outright, so no deleted
    /// row remains for a later merge to bring back. Example: originalTable has unchanged keys 1, 2,
    /// 3 and an added row 4, and newDataTable holds 1 and 3: row 2 is removed, row 4 stays. A
    /// composite or missing key throws ArgumentException, and newDataTable needs a primary key for
    /// Rows.Find.
    /// </summary>
    public static void RemoveDeletedRows(DataTable originalTable, DataTable newDataTable)
    {
      if (originalTable.PrimaryKey.Length != 1)
      {
        throw new ArgumentException("RemoveDeletedRows only operates on tables with 1 primary key.");
      }
      
      var key = originalTable.PrimaryKey[0].ColumnName;      
      foreach (var row in originalTable.Select("", "", DataViewRowState.Unchanged | DataViewRowState.ModifiedCurrent)) //only remove rows that were loaded from a pulbished state, leave added or deleted rows as they are.
      {
        if (newDataTable.Rows.Find(row[key]) == null)
        {
          row.Delete();
          row.EndEdit();
          row.AcceptChanges();
        }
      }
    }

    public DataSet GenerateFilterByInfo(FilterConfigurationDataSet dataset)
    {
      if (_filterCurrencyManager.Position >= 0) //If there is no filter type--there is no info. See PARADOX-1907
      {
        // The current filter's ID is passed so that it is left out of its own saved-filter
        // choices; a null delegate lets the first base type row decide the base type.
        var row = (FilterConfigurationDataSet.FilterRow)((DataRowView)_filterCurrencyManager.Current).Row;
        return GenerateFilterByInfo(dataset, row.FilterTypeID, row.FilterID, null);
      }

      return GenerateEmptyFilterByDataTable().DataSet; //newing up a blank filter in the filter control should not break the "filter by" control see Paradox-4186
    }

    /// <summary>
    /// Lets callers choose which base type ID the saved-filter rows in FilterBy point to.
    /// </summary>
    public delegate int BuildCurrentFilterBaseType(FilterConfigurationDataSet dataset, int filterTypeID);

    /// <summary>
    /// Translation lookup by culture, table name, key and default text; the default returns null,
    /// so callers fall back to the row's own description until it is replaced.
    /// </summary>
    public static Func<CultureInfo, string, int, string, string> GetDescription = (language, tableName, key, defaultDescription) => null;

    /// <summary>
    /// Builds FilterBy in two passes: first the criteria rows for each base type (or for each of
    /// its range types), then one row for each other saved filter of the type. Rows are translated
    /// and then accepted, so the result carries no pending changes into a later Merge.
    /// </summary>
    public static DataSet GenerateFilterByInfo(FilterConfigurationDataSet filterConfigurationDataSet, int currentFilterTypeID, int currentFilterID, BuildCurrentFilterBaseType buildCurrentFilterBaseType)
    {
      var filterBy = GenerateEmptyFilterByDataTable();
      var rows = filterBy.Rows;

      var filterType = filterConfigurationDataSet.FilterType.FindByFilterTypeID(currentFilterTypeID);
      var filterBaseTypeRows = filterType.GetFilterBaseTypeRows();
      AddFilterBaseRelatedRows(filterBaseTypeRows, rows);

      int currentFilterBaseTypeID;
      // Base type for the saved-filter rows: 1 when the type has no base type rows, otherwise the
      // delegate's result, otherwise the first base type row. Example: base types 12 and 15 with
      // no delegate give 12.
      if (filterBaseTypeRows.Length == 0)
      {
        currentFilterBaseTypeID = 1; //This is the new "options" branch for the control which is stored in the "Name" FilterLineTypeID row 
      }
      else if (buildCurrentFilterBaseType != null)
      {
        currentFilterBaseTypeID = buildCurrentFilterBaseType(filterConfigurationDataSet, currentFilterTypeID);
      }
      else
      {
        currentFilterBaseTypeID = filterBaseTypeRows[0].FilterBaseTypeID;
      }
      AddFilterRelatedRows(filterType, rows, currentFilterID, currentFilterBaseTypeID);

      var filterByDataSet = filterBy.DataSet;
      TranslateFilterBy(filterByDataSet);
      filterByDataSet.AcceptChanges();
      return filterByDataSet;
    }

    /// <summary>
    /// Each saved filter's ItemID is its negated FilterID, keeping it apart from the positive base
    /// type IDs; filter 42 becomes -42. The "b_" sort prefix puts these rows after the "a_"
    /// criteria rows, and IsFilter true stops TranslateFilterBy from overwriting the user's name.
    /// </summary>
    private static void AddFilterRelatedRows(FilterConfigurationDataSet.FilterTypeRow filterType, DataRowCollection rows, int currentFilterID, int currentFilterBaseTypeID)
    {
      foreach (FilterConfigurationDataSet.FilterRow saveFilterRow in filterType.GetFilterRows())
      {
        // The filter being edited and any filter whose description equals this fixed marker string
        // are left out.
        if (saveFilterRow.FilterID != currentFilterID && saveFilterRow.Description != "58EACA8C55AA4f62B14225C09077EE")
        {
          rows.Add(-saveFilterRow.FilterID, saveFilterRow.FilterID, saveFilterRow.FilterTypeID, saveFilterRow.Description, "b_" + saveFilterRow.Description, saveFilterRow.MatchAll, currentFilterBaseTypeID, -1, -1, "", "", true, saveFilterRow.Description);
        }
      }
    }

    /// <summary>
    /// A line type with no range types gives one row for its base type; otherwise there is one row
    /// for each range type, and haveMultipleRanges decides whether the range's name is added to the
    /// description.
    /// </summary>
    private static void AddFilterBaseRelatedRows(IEnumerable<FilterConfigurationDataSet.FilterBaseTypeRow> filterBaseTypeRows, DataRowCollection rows)
    {
      foreach (var filterBaseTypeRow in filterBaseTypeRows)
      {
        var filterRangeTypeRows = filterBaseTypeRow.FilterLineTypeRow.GetFilterRangeTypeRows();
        if (filterRangeTypeRows.Length == 0)
        {
          AddBaseTypeFilter(rows, filterBaseTypeRow);
        }
        else
        {
          var haveMultipleRanges = filterRangeTypeRows.Length > 1;
          foreach (var filterRangeTypeRow in filterRangeTypeRows)
          {
            AddRangeTypeFilter(rows, filterBaseTypeRow, filterRangeTypeRow, haveMultipleRanges);
          }
        }
      }
    }

    /// <summary>
    /// Finds the range type of the base type's line type with the given lookup display member and
    /// returns the ID computed from it; zero or several matches throw InvalidOperationException.
    /// </summary>
    public static int BuildFilterByID(FilterConfigurationDataSet filterConfigurationDataSet, int filterBaseTypeID, string lookupDisplayMember)
    {
      var filterBaseTypeRow = filterConfigurationDataSet.FilterBaseType.FindByFilterBaseTypeID(filterBaseTypeID);
      var filter = String.Format(new DataSetExpressionFormatter(), "FilterLineTypeID = {0} and LookupDisplayMember = {1}", filterBaseTypeRow.FilterLineTypeID, lookupDisplayMember);
      var searchRows = filterConfigurationDataSet.FilterRangeType.Select(filter);
      if (searchRows.Length == 1)
      {
        return BuildFilterByID(filterBaseTypeID, (int)searchRows[0]["FilterRangeTypeID"]);
      }
      throw new InvalidOperationException("Method not supported based on the passed in values.");
    }

    /// <summary>
    /// Packs base and range IDs into one negative item ID. Base IDs up to 99,999,999 give
    /// -100,000,000 - base*10,000 - range, so base 12 with range 3 gives -100,120,003. Larger base
    /// IDs keep only their last four digits under -200,000,000, so base 123,456,789 with range 3
    /// gives oldBase 6,789 and -267,890,003. IDs stay distinct only while range IDs are below
    /// 10,000.
    /// </summary>
    public static int BuildFilterByID(int filterBaseTypeID, int filterRangeTypeID)
    {
      int id;
      // PARADOX-10437 Compute an Id that is somehow compatible with the old one
      if (filterBaseTypeID > 99999999) // 8 digits indicates the new style of ids
      {
        int oldBase = filterBaseTypeID % 10000; // only little bit of precission required for passing it into the ddreader.
        id = -200000000 - (oldBase * 10000) - filterRangeTypeID;
      }
      else
      {
        id = -100000000 - (filterBaseTypeID * 10000) - filterRangeTypeID;
      }
      return id;
    }

    /// <summary>
    /// The row's description is the translated base type name; when the base type has several
    /// ranges and this range has a description, the range's name is joined in through the resource
    /// format. FilterID and FilterTypeID of -1 mark the row as a criterion, not a saved filter.
    /// </summary>
    private static void AddRangeTypeFilter(DataRowCollection rows, FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow, FilterConfigurationDataSet.FilterRangeTypeRow filterRangeTypeRow, bool haveMultipleRanges)
    {
      var description = GetDescription(Formatter.CurrentUICulture, "Filter_Base_Type", filterBaseTypeRow.FilterBaseTypeID, filterBaseTypeRow.Description) ?? filterBaseTypeRow.Description;
      if (haveMultipleRanges && !String.IsNullOrEmpty(filterRangeTypeRow.Description))
        description = StringFormatter.Format(ControlStrings.FilterControl_RangeTypeFilterDescription, description, GetDescription(Formatter.CurrentUICulture, "Filter_Range_Type", filterRangeTypeRow.FilterRangeTypeID, filterBaseTypeRow.Description) ?? filterRangeTypeRow.Description);
      var filterByID =  BuildFilterByID(filterBaseTypeRow.FilterBaseTypeID, filterRangeTypeRow.FilterRangeTypeID);
      rows.Add(filterByID, -1, -1, description, "a_" + description, false, filterBaseTypeRow.FilterBaseTypeID, filterBaseTypeRow.FilterLineTypeID, filterRangeTypeRow.FilterRangeTypeID, filterRangeTypeRow.LookupDisplayMember, filterBaseTypeRow.FilterColumn, false, description);
    }

    /// <summary>
    /// Base types with an empty description get no row; otherwise the base type ID itself is the
    /// ItemID, with no range type (-1) and an empty lookup member.
    /// </summary>
    private static void AddBaseTypeFilter(DataRowCollection rows, FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow)
    {
      if (filterBaseTypeRow.Description.Length == 0)
      {
        return;
      }
      var description = GetDescription(Formatter.CurrentUICulture, "Filter_Base_Type", filterBaseTypeRow.FilterBaseTypeID, filterBaseTypeRow.Description) ?? filterBaseTypeRow.Description;
      rows.Add(filterBaseTypeRow.FilterBaseTypeID, -1, -1, description, "a_" + description, false, filterBaseTypeRow.FilterBaseTypeID, filterBaseTypeRow.FilterLineTypeID, -1, "", filterBaseTypeRow.FilterColumn, false, description);
    }

    /// <summary>
    /// The column order here must match the positional values in every rows.Add call above. ItemID
    /// is the primary key, so Rows.Find and Merge in RefreshFilter match rows by it, and a
    /// duplicate ItemID makes Add throw.
    /// </summary>
    private static DataTable GenerateEmptyFilterByDataTable()
    {
      var ds = new DataSet { Locale = CultureInfo.InvariantCulture };
      var filterBy = ds.Tables.Add("FilterBy");
      //create filterBy format....
      DataColumnCollection columns = filterBy.Columns; //PARADOX-7666: cache datacolumncollection rather than use as prop. to avoid low level inefficiency w/prop access.
      var itemIDColumn = columns.Add("ItemID", typeof(int));
      columns.Add("FilterID", typeof(int));
      columns.Add("FilterTypeID", typeof(int));
      columns.Add("Description", typeof(string));
      columns.Add("Sort", typeof(string));
      columns.Add("MatchAll", typeof(bool));
      columns.Add("FilterBaseTypeID", typeof(int));
      columns.Add("FilterLineTypeID", typeof(int));
      columns.Add("FilterRangeTypeID", typeof(int));
      columns.Add("LookupDisplayMember", typeof(string));
      columns.Add("FilterColumn", typeof(string));
      columns.Add("IsFilter", typeof(bool));
      columns.Add("FilterLineTypeDescription", typeof(string));
      filterBy.PrimaryKey = new[] { itemIDColumn };
      return filterBy;
    }

    #endregion

    #region Interface

    /// <summary>
    /// Translate text if necessary.
    /// </summary>
    public void PerformTranslation()
    {
      // Relabels from the current UI culture's resources; option item 0 holds true (match all) and
      // item 1 false, per the designer. A null _filterByDataSet before binding is accepted by
      // TranslateFilterBy.
      CultureInfo cultureInfo = Formatter.CurrentUICulture;
      _criteriaTabPage.Text = ControlStrings.FilterControl_CriteriaTabLabel;
      _identificationHeaderLabel.Text = ControlStrings.SetupView_IdentificationHeaderLabel;
      _filterNameLabel.Text = DataServiceStrings.ColumnCaption_FilterName(cultureInfo);
      _criteriaHeaderLabel.Text = ControlStrings.FilterControl_CriteriaInformationHeaderLabel;
      _logicHeaderLabel.Text = ControlStrings.FilterControl_LogicLabel;
      _logicOptionSet.Items[0].DisplayText = ControlStrings.FilterControl_MustMatchAllCriteriaRadionButton;
      _logicOptionSet.Items[1].DisplayText = ControlStrings.FilterControl_MustMatchOneOfMorelCriteriaRadionButton;
      _resultsTabPage.Text = ControlStrings.FilterControl_ResultsTabLabel;
      TranslateFilterBy(_filterByDataSet);
    }

    #endregion

    /// <summary>
    /// Translates the descriptions of the rows in the "FilterBy" table that are not saved filters.
    /// Generally you should call filterControl.GenerateFilterByInfo() or filterProvider.GenerateFilterData(...) and then call this routine,
    /// passing in the resulting dataset.
    /// </summary>
    /// <param name="data">The dataset to be manipulated</param>
    public static void TranslateFilterBy(DataSet data)
    {
      if (data == null)
      {
        return;
      }

      var filterTable = data.Tables["FilterBy"];
      if (filterTable == null)
      {
        return;
      }

      // Only criteria rows are retranslated from FilterLineTypeDescription, and Sort is rebuilt
      // with "a_" so ordering follows the translated text; saved-filter rows keep the names users
      // gave them.
      foreach (DataRow row in filterTable.Rows)
      {
        if (!(bool)row["IsFilter"])
        {
          // PARADOX-2548
          string description = GlossaryTerms.Instance.Translate(row.Field<string>("FilterLineTypeDescription"), null);
          row["Description"] = description;
          row["Sort"] = "a_" + description;
        }
      }
    }

    #region Public Methods

    protected override void Dispose(bool disposing)
    {
      //Clean up any resources being used.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
        
        // Unhooking stops the sequencer from calling into a disposed control; the grid was created
        // outside the designer's container, so it is disposed here by hand.
        UnregisterDelegates();

        if (_list != null)
        {
          _list.Dispose();
        }

        _dataSource = null;
      }

      base.Dispose(disposing);
    }

    protected virtual bool Save()
    {
      bool finalized = false;
      var row = CurrentFilterRow;
      if (row != null)
      {
        // The name and the active grid row are read before SaveFilter, which may change the
        // dataset.
        var filterName = row["Description"];
        DataRowView listRow = (DataRowView)_list.UltraGrid.ActiveRow.ListObject;

        _filterProvider.SaveFilter(_dataSource, row.FilterID);

        DataRow dataSourceFilterRow = null; // if another filter of the same name exists
        // Finds the first Filter row with the saved name and this control's type; its FilterID and
        // Description are copied into the list copy so the grid shows the saved values.
        foreach (DataRow rowF in _dataSource.Tables["Filter"].Rows)
        {
          if ((rowF["Description"].Equals(filterName)) && (rowF["FilterTypeID"].Equals(_filterType)))
          {
            dataSourceFilterRow = rowF;
            break;
          }
        }

        // If no matching row is found, the list view is rebuilt from a fresh copy of the Filter
        // table. On errors the container is made editable again and false is returned, and the
        // prompt handler reports the errors.
        if (!_dataSource.HasErrors) //If <> HasErrors then it will display validation errors as the result. 
        {
          if (dataSourceFilterRow != null)
          {
            if (!listRow["FilterID"].Equals(dataSourceFilterRow["FilterID"]))
            {
              listRow["FilterID"] = dataSourceFilterRow["FilterID"];
            }

            listRow["Description"] = dataSourceFilterRow["Description"];
            listRow.EndEdit();
            listRow.Row.AcceptChanges();
            finalized = true;
          }

          if (finalized == false)
          {
            var filter = String.Format(new DataSetExpressionFormatter(), "FilterTypeID = {0}", _filterType);
            _listDataSource = new DataView(_dataSource.Filter.Copy(), filter, "", DataViewRowState.CurrentRows);
            _listDataSource.Table.Columns["FilterID"].ReadOnly = false;
            finalized = true;
          }

          _filterContainer.FilterID = row.FilterID;
        }
        else
        {
          _filterContainer.ReadOnly = false;
        }
      }

      // After a successful save the grid re-sorts by Description and the parent form is refreshed.
      if (finalized)
      {
        _list.UltraGrid.DisplayLayout.Bands[0].SortedColumns.RefreshSort(true);
        SingleFilterControl.RefreshFilterParent(FindForm());
      }

      return finalized;
    }

    protected virtual bool Add()
    {
      // The new entry is added to the list copy first, then to the real Filter table, each with
      // this type, an empty name and match-all true.
      _list.UltraGrid.ActiveRow = null; //We want the current filter (static one) to be this new record not the last record of the _list.Current (dynamic controlled)
      _listFilterCurrencyManager.AddNew();

      var row = (DataRowView)_listFilterCurrencyManager.Current;
      if (row != null)
      {
        row["FilterTypeID"] = _filterType;
        row["Description"] = string.Empty;
        row["MatchAll"] = true;
      }

      _listFilterCurrencyManager.EndCurrentEdit();
      _filterCurrencyManager.AddNew();
      var filterRow = CurrentFilterRow;
      filterRow.FilterTypeID = _filterType;
      filterRow.Description = string.Empty;
      filterRow.MatchAll = true;
      _filterCurrencyManager.EndCurrentEdit();
      _logicOptionSet.Value = true; //PARADOX-6164 after Cancel Edit these selections in the radio button are lost.
      _logicOptionSet.Invalidate(true);
      
      // FilterBy is regenerated so the new filter can choose every other saved filter of the type.
      _filterByDataSet = GenerateFilterByInfo(_dataSource);
      _filterContainer.SetFilterByDataSource(_filterType, _filterByDataSet, _filterDescriptionOverride);
      int count = _filterContainer.MaximumLinesAllowed;
      // One open FilterLine row for each allowed line, linked to the new filter's FilterID and
      // handed to the container; the array length is what EndNewLineEdits and CancelNewLineEdits
      // walk.
      _newFilterLines = new DataRowView[count];
      for (int i = 0; i < count; i++)
      {
        DataView filterLineView = new DataView(_dataSource.Tables["FilterLine"]);
        _newFilterLines[i] = filterLineView.AddNew();

        _newFilterLines[i]["FilterID"] = filterRow.FilterID;
        _newFilterLines[i]["ToValue"] = "";
        _newFilterLines[i]["FromValue"] = "";

        _filterContainer.AddNewFilterLines(filterRow.FilterID, (FilterConfigurationDataSet.FilterLineRow)_newFilterLines[i].Row, filterRow);
      }

      UpdateUnboundControls();
      return true;
    }

    /// <summary>
    /// Picks the row to select after deletion: the next row, or the previous one when the deleted
    /// row is last. With rows 0 to 4, deleting 2 selects 3 and deleting 4 selects 3; a single row
    /// leaves findRow null.
    /// </summary>
    protected virtual bool Delete()
    {
      UltraGridRow findRow = null;
      if (_list.UltraGrid.ActiveRow.Index >= _list.UltraGrid.Rows.Count - 1)
      {
        if (_list.UltraGrid.ActiveRow.Index > 0)
        {
          findRow = _list.UltraGrid.Rows[_list.UltraGrid.ActiveRow.Index - 1];
        }
      }
      else
      {
        findRow = _list.UltraGrid.Rows[_list.UltraGrid.ActiveRow.Index + 1];
      }

      var filterId = CurrentFilterRow.FilterID;
      CurrentFilterRow.Delete();
      _filterProvider.SaveFilter(_dataSource, filterId);
      // On success the row is removed from the list copy and accepted so no deleted row lingers,
      // and the neighbour is activated or the controls cleared. On failure every pending change in
      // the dataset is rejected, restoring the row, and it is reselected through the key combo.
      if (!_dataSource.HasErrors)
      {
        var filter = "FilterID = " + filterId.ToString(CultureInfo.InvariantCulture);
        var result = _listDataSource.Table.Select(filter);
        if (result.Length != 0)
        {
          result[0].Delete();
          _listDataSource.Table.AcceptChanges();
        }

        if (findRow == null)
        {
          UpdateUnboundControls();
        }
        else
        {
          findRow.Activate();
        }
        SingleFilterControl.RefreshFilterParent(FindForm());
        return true;
      }

      _dataSource.RejectChanges();
      _keyComboBox.SelectedValue = filterId;

      return false;
    }

    /// <summary>
    /// Closes open edits, then rejects pending changes in both the dataset and the list copy, and
    /// refreshes the controls from whichever row is now current; returns true when it completes.
    /// </summary>
    protected virtual bool Undo()
    {
      CancelCurrentEdit();
      _dataSource.RejectChanges();
      _listDataSource.Table.RejectChanges();
      UpdateUnboundControls();

      return true;
    }

    /// <summary>
    /// The list and Filter edits are cancelled first, then the blank lines, then the line relation
    /// and the FilterSelect binding.
    /// </summary>
    protected virtual void CancelCurrentEdit()
    {
      _listFilterCurrencyManager.CancelCurrentEdit();
      _filterCurrencyManager.CancelCurrentEdit();
      CancelNewLineEdits();
      BindingContext[_dataSource, "Filter.FilterFilterLine"].CancelCurrentEdit();
      BindingContext[_dataSource, "FilterSelect"].CancelCurrentEdit();
      return;
    }

    /// <summary>
    /// The Filter row is committed before its lines; the container writes its selection controls
    /// into the data before FilterSelect is committed, so those values are part of the commit.
    /// </summary>
    protected virtual void EndCurrentEdit()
    {
      BindingContext[_dataSource, "Filter"].EndCurrentEdit();
      EndNewLineEdits();
      BindingContext[_dataSource, "Filter.FilterFilterLine"].EndCurrentEdit();
      _filterContainer.SaveSelectionControls();
      BindingContext[_dataSource, "FilterSelect"].EndCurrentEdit();
      return;
    }

    #endregion

    private void FilterContainerSelectionItemsChanged(object sender, EventArgs e)
    {
      EditSequencer.IsDirty = true;
      return;
    }

    #region Event Handlers

    /// <summary>
    /// Only Description is shown, sorted ascending; FilterID and the other columns stay hidden in
    /// each row because Load and Save read them.
    /// </summary>
    private static void ListInitializeLayout(object sender, InitializeLayoutEventArgs e)
    {
      e.Layout.Bands[0].ColHeadersVisible = false;
      e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
      e.Layout.Override.AllowAddNew = AllowAddNew.Yes;

      e.Layout.Bands[0].SortedColumns.Clear();
      foreach (UltraGridColumn column in e.Layout.Bands[0].Columns)
      {
        if (column.Key == "Description")
        {
          column.Header.Caption = ""; //This is not needed because this is the only column displayed, but historically it has been this way.
          column.Band.SortedColumns.Add(column, false);
        }
        else
        {
          column.Hidden = true;
        }
      }
    }

    /// <summary>
    /// One handler serves both the before and the action events and dispatches on e.Action, so
    /// actions outside the switch do nothing. Any exception cancels the action and is logged
    /// instead of propagating.
    /// </summary>
    private void EditSequencerPerform(object sender, EditSequencerCancelEventArgs e)
    {
      try
      {
        switch (e.Action)
        {
          case EditSequencerAction.CancelPendingEdits:
            CancelCurrentEdit();
            break;
          case EditSequencerAction.EndPendingEdits:
            // Name checks run before committing, so a blank or duplicate name stops the save
            // without a server call.
            if (CheckFormControlsForErrors())
            {
              EndCurrentEdit();
            }
            else
            {
              e.Cancel = true;
            }
            break;
          case EditSequencerAction.Add:
            e.Cancel = !(Add());
            if (!e.Cancel)
            {
              // Editing is enabled before the name is set so that the box can take focus.
              ReadOnly = false;
              if (((EditSequencerLoadEventArgs)e).Value is string value) // PARADOX-7559 If a value was passed to AddNew-call. It is treated like being edited in the "name-field"
              {
                _filterNameTextBox.Text = value;
              }
              _filterNameTextBox.Focus();
            }
            break;
          case EditSequencerAction.Edit:
            ReadOnly = false;
            break;
          case EditSequencerAction.Delete:
            e.Cancel = !(Delete());
            break;
          case EditSequencerAction.Load:
            // Activates the grid row with this FilterID, which moves the bound selection; null,
            // DBNull or an unknown ID leaves the selection as it is.
            var filterID = ((EditSequencerLoadEventArgs)e).Value;
            if (filterID != null && !DBNull.Value.Equals(filterID))
            {
              foreach (UltraGridRow row in _list.UltraGrid.Rows)
              {
                if ((row.Cells["FilterID"].Value).Equals(filterID))
                {
                  row.Activate();
                  break;
                }
              }
            }
            break;
          case EditSequencerAction.Save:
            // A successful save or undo returns to view mode; a failure keeps the control in
            // editing.
            e.Cancel = !(Save());
            if (!e.Cancel)
            {
              ReadOnly = true;
            }
            break;
          case EditSequencerAction.Undo:
            e.Cancel = !(Undo());
            if (!e.Cancel)
            {
              ReadOnly = true;
            }
            break;
        }
      }
      catch (Exception exc)
      {
        e.Cancel = true;
        Logger.Error(exc);
      }
    }

    /// <summary>
    /// Checks the controls to avoid roundtrip to server db in finding bad configuration.
    /// </summary>
    private bool CheckFormControlsForErrors()
    {
      // The trimmed name must not be empty and must differ, case-insensitively in the current
      // culture, from the displayed name of every other grid row; the active row is skipped
      // because it is the one being edited. Example: "Sales" fails when another row shows "SALES".
      // Errors stay on the error provider, where the prompt handler reads them.
      var filterName = _filterNameTextBox.Text.Trim();

      if (filterName.Length <= 0)
      {
        CultureInfo cultureInfo = Formatter.CurrentUICulture;
        _errorProvider.SetError(_filterNameTextBox,
          StringFormatter.Format(DataServiceStrings.ErrorFormat_ColumnCannotBeBlank(cultureInfo), new[]
          { 
            DataServiceStrings.ColumnCaption_FilterName(cultureInfo)
          }));
        return false;
      }

      //We can't search by lambda expression due to potential language matching issues so we have to walk the list searching for a match.      
      var compareInfo = Formatter.CurrentCulture.CompareInfo;
      foreach (UltraGridRow rowFilter in _list.UltraGrid.Rows)
      {
        if (!ReferenceEquals(rowFilter, _list.UltraGrid.ActiveRow))
        {
          var cellValue = rowFilter.Cells["Description"].Text;
          if (compareInfo.Compare(cellValue, filterName, CompareOptions.IgnoreCase) == 0)
          {
            CultureInfo cultureInfo = Formatter.CurrentUICulture;
            _errorProvider.SetError(_filterNameTextBox,
              StringFormatter.Format(DataServiceStrings.ErrorFormat_ColumnMustBeUnique(cultureInfo), new[]
                {
                  DataServiceStrings.ColumnCaption_FilterName(cultureInfo)
                }));
            return false;
          }
        }
      }

      // Clearing matters because EditSequencerPrompt treats any error still on the name box as
      // already shown.
      _errorProvider.SetError(_filterNameTextBox, string.Empty);

      return true;
    }

    private void EditSequencerPerformed(object sender, EditSequencerEventArgs e)
    {
      // After Added, Saved, Undone or Loaded the sequencer is marked clean; other completed
      // actions leave the flag as it is.
      switch (e.Action)
      {
        case EditSequencerAction.Added:
        case EditSequencerAction.Saved:
        case EditSequencerAction.Undone:
        case EditSequencerAction.Loaded:
          EditSequencer.IsDirty = false;
          break;
      }
    }

    private void EditSequencerPrompt(object sender, EditSequencerPromptEventArgs e)
    {
      // The current filter's name is given to the sequencer for its message text.
      if (CurrentFilterRow != null)
      {
        ((SetupScreenSequencer)_editSequencer).ItemName = CurrentFilterRow.Description;
      }
      switch (e.Reason)
      {
        case EditSequencerPromptReason.SaveFailed:

          // An error already on the name box is visible, so the prompt counts as handled without
          // text; otherwise the first row error is used, else the first column error, and with
          // neither the default prompt stays.
          if (_errorProvider.GetError(_filterNameTextBox).Length > 0)
          {
            e.Handled = true;
          }

          if (!e.Handled)
          {
            e.Text = GetRowError();
            if (e.Text.Length <= 0)
            {
              e.Text = GetColumnError();
            }
            e.Handled = e.Text.Length > 0;
          }
          break;
        case EditSequencerPromptReason.DeleteFailed:

          // A failed delete first reports the current row's own error, then falls back to the
          // dataset-wide searches.
          var row = CurrentFilterRow;
          if ((row != null) && (row.RowError.Length > 0))
          {
            e.Text = row.RowError;
            e.Handled = true;
          }

          if (!e.Handled)
          {
            e.Text = GetRowError();
            if (e.Text.Length <= 0)
            {
              e.Text = GetColumnError();
            }
            e.Handled = e.Text.Length > 0;
          }
          break;
      }
    }

    private void FilterColumnChanged(object sender, DataColumnChangeEventArgs e)
    {
      // Changes in Filter, FilterLine or FilterSelect mark the sequencer dirty only while editing
      // and outside binding, so loading and view-mode updates do not.
      if ((!ReadOnly) && (!_loading))
      {
        EditSequencer.IsDirty = true;
      }
    }

    #endregion

    #region Private helper Methods

    private void DataBind()
    {
      /************************************************************************************************/
      /* Most of the following databind associations are NOT directly establishing a real data binding
      /* only, listening for changes and flagging the "dirty" bit.
      /*
      /* The actual "simple data binding" needed is performed in FilterContainer when adding FilterLineControls
      /* to the TableLayoutPanel container.
      /*
      /* _listFilterCurrencyManager is the driver behind the "list" _keyComboBox and _list controls.
      /************************************************************************************************/
      
      _dataSource.Filter.ColumnChanged += FilterColumnChanged;
      _dataSource.FilterLine.ColumnChanged += FilterColumnChanged;
      _dataSource.FilterSelect.ColumnChanged += FilterColumnChanged;

      // Create data view on rowset
      var filter = String.Format(new DataSetExpressionFormatter(), "FilterTypeID = {0}", _filterType);
      //Filter dataset we are viewing may contain an added row which is considered not to belong to this sort-filter as it has an invalid filterID
      //Thus we create a copy of the dataset to insulate it from later changes, or  prevent later changes to interfere with the FilterSelect
      //Readers should realize that when the dataview using this tiny clone copy is changed, no changes will actually take effect
      var localCopyOfSelection = new DataSet { Locale = CultureInfo.InvariantCulture }; //We have to enclose the DataTable to merge it with anything else.
      localCopyOfSelection.Merge(_dataSource.Filter);
      _listDataSource = new DataView(localCopyOfSelection.Tables[_dataSource.Filter.TableName], filter, "", DataViewRowState.CurrentRows);
      // Writable so Save can copy the saved FilterID back into the list copy.
      _listDataSource.Table.Columns["FilterID"].ReadOnly = false; // PARADOX-07325

      _listFilterCurrencyManager = (CurrencyManager)BindingContext[_listDataSource, ""];
      // The row filter is applied to the real table's view as well, so this manager's positions
      // count only rows of this filter type.
      _filterCurrencyManager = (CurrencyManager)BindingContext[_dataSource, "Filter"];
      ((DataView)_filterCurrencyManager.List).RowFilter = filter; // PARADOX-2587

      // Sharing this control's BindingContext makes the grid's selection move the same managers
      // used here.
      _list.BindingContext = BindingContext;
      _list.DataSource = _listDataSource;

      _filterNameTextBox.DataBindings.Clear();
      _filterNameTextBox.DataBindings.Add("Text", _dataSource, "Filter.Description");
      // The combo's items follow the Filter manager while its SelectedValue follows the list view,
      // so changing one position moves the other.
      _keyComboBox.DataSource = new CurrencyManagerListSource(_filterCurrencyManager);
      _keyComboBox.DisplayMember = "FilterID";
      _keyComboBox.ValueMember = "FilterID";
      _keyComboBox.DataBindings.Add("SelectedValue", _listDataSource, "FilterID");

      // FilterBy is built only when a filter exists; otherwise the container gets the data without
      // it until Add or navigation builds it.
      if (_filterCurrencyManager.Position >= 0)
      {
        _filterByDataSet = GenerateFilterByInfo(_dataSource);
        _filterContainer.SetFilterByDataSource(_filterType, _filterByDataSet, _filterDescriptionOverride);
      }
      _filterContainer.DataSource = _dataSource; //We want to make sure the _filterByDataSource (which is set above) is actually available when "simple" binding the data.

      //PARADOX-8307 defaults to true when there is no current filter.

      if (_filterCurrencyManager.Position >= 0)
      {
        //PARADOX-9522 Only a boolean value is taken over, anything else counts as "false".
        var matchAll = ((FilterConfigurationDataSet.FilterRow)((DataRowView)_filterCurrencyManager.Current).Row)["MatchAll"];
        _logicOptionSet.Value = (matchAll is bool && (bool)matchAll);
      }
      else
      {
        _logicOptionSet.Value = true;
      }

      _filterCurrencyManager.CurrentChanged += FilterCurrencyManagerCurrentChanged; //need to listen to refresh controls when underlying filter data source changes by either navigating or updating a new filter item.
    }

    /// <summary>
    /// The same handler takes both the before and the action events; this list must stay identical
    /// to UnregisterDelegates, or swapping sequencers leaves a subscription behind.
    /// </summary>
    private void RegisterDelegates()
    {
      if (_editSequencer != null)
      {
        _editSequencer.Adding += EditSequencerPerform;
        _editSequencer.Editing += EditSequencerPerform;
        _editSequencer.Deleting += EditSequencerPerform;
        _editSequencer.Loading += EditSequencerPerform;
        _editSequencer.Saving += EditSequencerPerform;
        _editSequencer.Undoing += EditSequencerPerform;
        _editSequencer.Add += EditSequencerPerform;
        _editSequencer.Edit += EditSequencerPerform;
        _editSequencer.Delete += EditSequencerPerform;
        _editSequencer.Load += EditSequencerPerform;
        _editSequencer.Save += EditSequencerPerform;
        _editSequencer.Undo += EditSequencerPerform;
        _editSequencer.CancelPendingEdits += EditSequencerPerform;
        _editSequencer.EndPendingEdits += EditSequencerPerform;

        _editSequencer.Added += EditSequencerPerformed;
        _editSequencer.Edited += EditSequencerPerformed;
        _editSequencer.Deleted += EditSequencerPerformed;
        _editSequencer.Loaded += EditSequencerPerformed;
        _editSequencer.Saved += EditSequencerPerformed;
        _editSequencer.Undone += EditSequencerPerformed;

        _editSequencer.Prompt += EditSequencerPrompt;
      }
    }

    private void UnregisterDelegates()
    {
      if (_editSequencer != null)
      {
        _editSequencer.Adding -= EditSequencerPerform;
        _editSequencer.Editing -= EditSequencerPerform;
        _editSequencer.Deleting -= EditSequencerPerform;
        _editSequencer.Loading -= EditSequencerPerform;
        _editSequencer.Saving -= EditSequencerPerform;
        _editSequencer.Undoing -= EditSequencerPerform;
        _editSequencer.Add -= EditSequencerPerform;
        _editSequencer.Edit -= EditSequencerPerform;
        _editSequencer.Delete -= EditSequencerPerform;
        _editSequencer.Load -= EditSequencerPerform;
        _editSequencer.Save -= EditSequencerPerform;
        _editSequencer.Undo -= EditSequencerPerform;
        _editSequencer.CancelPendingEdits -= EditSequencerPerform;
        _editSequencer.EndPendingEdits -= EditSequencerPerform;

        _editSequencer.Added -= EditSequencerPerformed;
        _editSequencer.Edited -= EditSequencerPerformed;
        _editSequencer.Deleted -= EditSequencerPerformed;
        _editSequencer.Loaded -= EditSequencerPerformed;
        _editSequencer.Saved -= EditSequencerPerformed;
        _editSequencer.Undone -= EditSequencerPerformed;

        _editSequencer.Prompt -= EditSequencerPrompt;
      }
    }

    /// <summary>
    /// Nothing happens before the first Add; otherwise each blank line's pending edit is committed.
    /// </summary>
    private void EndNewLineEdits()
    {
      if (_newFilterLines != null)
      {
        for (int i = 0; i < _filterContainer.MaximumLinesAllowed; i++)
        {
          _newFilterLines[i].EndEdit();
        }
      }
    }

    private void CancelNewLineEdits()
    {
      if (_newFilterLines != null)
      {
        for (int i = 0; i < _filterContainer.MaximumLinesAllowed; i++)
        {
          _newFilterLines[i].CancelEdit();
        }
      }
    }

    private void UpdateUnboundControls()
    {
      // Clears any name error, then, when the current row has a FilterID and a FilterTypeID,
      // pushes its MatchAll into the option set, rebuilds FilterBy and points the container at the
      // filter; with no such row the container's filter is cleared. A DBNull MatchAll shows as
      // false.
      _errorProvider.SetError(_filterNameTextBox, "");

      _filterChanging = true;
      DataRow row;
      // The assignment inside the condition keeps the current row in row for the later checks and
      // for the FilterID.
      if ((CurrentFilterRow != null) && (!(row = CurrentFilterRow)["FilterID"].Equals(DBNull.Value)) && (!row["FilterTypeID"].Equals(DBNull.Value)))
      {
        //PARADOX-9522 Only a boolean value is taken over, anything else counts as "false".
        var matchAll = ((FilterConfigurationDataSet.FilterRow)((DataRowView)_filterCurrencyManager.Current).Row)["MatchAll"];

        _logicOptionSet.Value = (matchAll is bool && (bool)matchAll);
        _filterByDataSet = GenerateFilterByInfo(_dataSource);
        _filterContainer.SetFilterByDataSource(_filterType, _filterByDataSet, _filterDescriptionOverride);

        _filterContainer.FilterID = row["FilterID"];
      }
      else
      {
        _filterContainer.FilterID = null;
      }
      _filterChanging = false;
    }

    #endregion

    #region Private field Properties

    /// <summary>
    /// Gets the current errors if the data rows are invalid
    /// </summary>
    private string GetRowError()
    {
      // Returns the first non-empty row error in table order, or an empty string, so callers test
      // the length.
      if (_dataSource.HasErrors)
      {
        foreach (DataTable dataTable in _dataSource.Tables) //DataSets/Tables cannot be linqueried.        
        {
          if (dataTable.HasErrors)
          {
            foreach (DataRow row in dataTable.GetErrors())
            {
              if (row.RowError.Length > 0)
              {
                return row.RowError;
              }
            }
          }
        }
      }
      return String.Empty;
    }

    /// <summary>
    /// Gets the errors if the data columns are invalid
    /// </summary>
    private string GetColumnError()
    {
      // Returns the first non-empty column error found across error rows in table order, or an
      // empty string.
      if (_dataSource.HasErrors)
      {
        foreach(DataTable dataTable in _dataSource.Tables) //DataSets/Tables cannot be linqueried.
        {
          if (dataTable.HasErrors)
          {
            foreach (DataRow row in dataTable.GetErrors())
            {
              foreach (DataColumn col in row.GetColumnsInError())
              {
                var colError = row.GetColumnError(col);
                if (colError.Length > 0)
                {
                  return colError;
                }
              }
            }
          }
        }
      }

      return String.Empty;
    }

    #endregion

    private void CriteriaTabPageBackColorChanged(object sender, EventArgs e)
    {
      // Keeps the disabled option set's background equal to the tab page's.
      _logicOptionSet.Appearance.BackColorDisabled = _criteriaTabPage.BackColor;
      return;
    }
    private void FilterNameTextBoxValidated(object sender, EventArgs e)
    {
      // A name that passes validation loses any earlier error mark.
      _errorProvider.SetError(_filterNameTextBox, "");
    }

    /// <summary>
    /// Navigation refreshes match-all, FilterBy and the criteria, except while a new filter is
    /// being added.
    /// </summary>
    private void FilterCurrencyManagerCurrentChanged(object sender, EventArgs e)
    {
      if (!_editSequencer.InAdd && !_editSequencer.IsNew) //We should not update the filter control when we just hit the button to opt for adding a new filter
      {
        UpdateUnboundControls();
      }
      return;
    }

    private void LogicOptionSetValueChanged(object sender, EventArgs e)
    {
      if (!_filterChanging && !_loading)
      {
        // The user's choice is written to the current filter's MatchAll and committed at once,
        // which also marks the sequencer dirty through FilterColumnChanged; the item values are
        // true and false, so the cast holds.
        var filter = (FilterConfigurationDataSet.FilterRow)((DataRowView)_filterCurrencyManager.Current).Row;
        filter["MatchAll"] = (bool)_logicOptionSet.Value;
        BindingContext[_dataSource, "Filter"].EndCurrentEdit();
      }
    }

    #region Component Designer generated code

    /// <summary>
    /// Designer layout: the name box starts at 30 characters, option item values true and false map
    /// to MatchAll, and the designer's own sequencer has add, delete and edit turned off.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
      Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
      this._filterTabControl = new System.Windows.Forms.TabControl();
      this._criteriaTabPage = new System.Windows.Forms.TabPage();
      this._filterNamePanel = new System.Windows.Forms.Panel();
      this._filterNameTextBox = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
      this._errorProviderSpacePanel = new System.Windows.Forms.Panel();
      this._filterNameLabel = new TelveTro.Common.Controls.CaptionLabel();
      this._keyComboBox = new System.Windows.Forms.ComboBox();
      this._panel = new System.Windows.Forms.Panel();
      this._logicOptionSet = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
      this._identificationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
      this._filterContainer = new FilterContainer();
      this._criteriaHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
      this._logicHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
      this._resultsTabPage = new System.Windows.Forms.TabPage();
      this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this._sequencer = new TelveTro.Common.Controls.Setup.SetupScreenSequencer(this.components);
      this._filterTabControl.SuspendLayout();
      this._criteriaTabPage.SuspendLayout();
      this._filterNamePanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._filterNameTextBox)).BeginInit();
      this._panel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._logicOptionSet)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
      this.SuspendLayout();
      // 
      // _filterTabControl
      // 
      this._filterTabControl.Controls.Add(this._criteriaTabPage);
      this._filterTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this._filterTabControl.Location = new System.Drawing.Point(5, 5);
      this._filterTabControl.Name = "_filterTabControl";
      this._filterTabControl.SelectedIndex = 0;
      this._filterTabControl.Size = new System.Drawing.Size(680, 374);
      this._filterTabControl.TabIndex = 2;
      // 
      // _criteriaTabPage
      // 
      this._criteriaTabPage.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._criteriaTabPage.Controls.Add(this._filterNamePanel);
      this._criteriaTabPage.Controls.Add(this._keyComboBox);
      this._criteriaTabPage.Controls.Add(this._panel);
      this._criteriaTabPage.Controls.Add(this._identificationHeaderLabel);
      this._criteriaTabPage.Controls.Add(this._filterContainer);
      this._criteriaTabPage.Controls.Add(this._criteriaHeaderLabel);
      this._criteriaTabPage.Controls.Add(this._logicHeaderLabel);
      this._criteriaTabPage.Location = new System.Drawing.Point(4, 22);
      this._criteriaTabPage.Name = "_criteriaTabPage";
      this._criteriaTabPage.Size = new System.Drawing.Size(672, 348);
      this._criteriaTabPage.TabIndex = 0;
      // 
      // _filterNamePanel
      // 
      this._filterNamePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this._filterNamePanel.Controls.Add(this._filterNameTextBox);
      this._filterNamePanel.Controls.Add(this._errorProviderSpacePanel);
      this._filterNamePanel.Controls.Add(this._filterNameLabel);
      this._filterNamePanel.Location = new System.Drawing.Point(24, 40);
      this._filterNamePanel.Margin = new System.Windows.Forms.Padding(0);
      this._filterNamePanel.Name = "_filterNamePanel";
      this._filterNamePanel.Size = new System.Drawing.Size(640, 22);
      this._filterNamePanel.TabIndex = 1;
      // 
      // _filterNameTextBox
      // 
      this._filterNameTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this._filterNameTextBox.Location = new System.Drawing.Point(89, 0);
      this._filterNameTextBox.MaxLength = 30;
      this._filterNameTextBox.Name = "_filterNameTextBox";
      this._filterNameTextBox.Size = new System.Drawing.Size(531, 21);
      this._filterNameTextBox.TabIndex = 2;
      this._filterNameTextBox.Validated += new System.EventHandler(this.FilterNameTextBoxValidated);
      // 
      // _errorProviderSpacePanel
      // 
      this._errorProviderSpacePanel.Dock = System.Windows.Forms.DockStyle.Right;
      this._errorProviderSpacePanel.Location = new System.Drawing.Point(620, 0);
      this._errorProviderSpacePanel.Name = "_errorProviderSpacePanel";
      this._errorProviderSpacePanel.Size = new System.Drawing.Size(20, 22);
      this._errorProviderSpacePanel.TabIndex = 3;
      // 
      // _filterNameLabel
      // 
      this._filterNameLabel.AutoSize = true;
      this._filterNameLabel.Dock = System.Windows.Forms.DockStyle.Left;
      this._filterNameLabel.Location = new System.Drawing.Point(0, 0);
      this._filterNameLabel.Margin = new System.Windows.Forms.Padding(0);
      this._filterNameLabel.Name = "_filterNameLabel";
      this._filterNameLabel.Padding = new System.Windows.Forms.Padding(0, 2, 3, 2);
      this._filterNameLabel.Size = new System.Drawing.Size(89, 17);
      this._filterNameLabel.TabIndex = 1;
      this._filterNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // _keyComboBox
      // 
      this._keyComboBox.BackColor = System.Drawing.Color.Red;
      this._keyComboBox.Location = new System.Drawing.Point(8, 324);
      this._keyComboBox.Name = "_keyComboBox";
      this._keyComboBox.Size = new System.Drawing.Size(56, 21);
      this._keyComboBox.TabIndex = 10;
      this._keyComboBox.TabStop = false;
      // 
      // _panel
      // 
      this._panel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this._panel.Controls.Add(this._logicOptionSet);
      this._panel.Location = new System.Drawing.Point(16, 284);
      this._panel.Name = "_panel";
      this._panel.Size = new System.Drawing.Size(628, 56);
      this._panel.TabIndex = 9;
      // 
      // _logicOptionSet
      // 
      this._logicOptionSet.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
      valueListItem1.DataValue = true;
      valueListItem2.DataValue = false;
      this._logicOptionSet.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2});
      this._logicOptionSet.ItemSpacingVertical = 5;
      this._logicOptionSet.Location = new System.Drawing.Point(8, 0);
      this._logicOptionSet.Name = "_logicOptionSet";
      this._logicOptionSet.Size = new System.Drawing.Size(184, 40);
      this._logicOptionSet.TabIndex = 0;
      this._logicOptionSet.TextIndentation = 2;
      this._logicOptionSet.ValueChanged += new System.EventHandler(this.LogicOptionSetValueChanged);
      // 
      // _identificationHeaderLabel
      // 
      this._identificationHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this._identificationHeaderLabel.Location = new System.Drawing.Point(8, 8);
      this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
      this._identificationHeaderLabel.Size = new System.Drawing.Size(656, 23);
      this._identificationHeaderLabel.TabIndex = 0;
      // 
      // _filterContainer
      // 
      this._filterContainer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this._filterContainer.Location = new System.Drawing.Point(16, 100);
      this._filterContainer.Name = "_filterContainer";
      this._filterContainer.Size = new System.Drawing.Size(648, 160);
      this._filterContainer.TabIndex = 7;
      this._filterContainer.SelectionItemsChanged += new System.EventHandler(this.FilterContainerSelectionItemsChanged);
      // 
      // _criteriaHeaderLabel
      // 
      this._criteriaHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this._criteriaHeaderLabel.Location = new System.Drawing.Point(8, 72);
      this._criteriaHeaderLabel.Name = "_criteriaHeaderLabel";
      this._criteriaHeaderLabel.Size = new System.Drawing.Size(656, 23);
      this._criteriaHeaderLabel.TabIndex = 3;
      // 
      // _logicHeaderLabel
      // 
      this._logicHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this._logicHeaderLabel.Location = new System.Drawing.Point(8, 260);
      this._logicHeaderLabel.Name = "_logicHeaderLabel";
      this._logicHeaderLabel.Size = new System.Drawing.Size(656, 23);
      this._logicHeaderLabel.TabIndex = 8;
      // 
      // _resultsTabPage
      // 
      this._resultsTabPage.Location = new System.Drawing.Point(4, 22);
      this._resultsTabPage.Name = "_resultsTabPage";
      this._resultsTabPage.Size = new System.Drawing.Size(510, 364);
      this._resultsTabPage.TabIndex = 1;
      // 
      // _errorProvider
      // 
      this._errorProvider.ContainerControl = this;
      // 
      // _sequencer
      // 
      this._sequencer.AllowAdd = false;
      this._sequencer.AllowDelete = false;
      this._sequencer.AllowEdit = false;
      // 
      // FilterControl
      // 
      this.BackColor = System.Drawing.SystemColors.Control;
      this.Controls.Add(this._filterTabControl);
      this.Name = "FilterControl";
      this.Padding = new System.Windows.Forms.Padding(5);
      this.Size = new System.Drawing.Size(690, 384);
      this._filterTabControl.ResumeLayout(false);
      this._criteriaTabPage.ResumeLayout(false);
      this._filterNamePanel.ResumeLayout(false);
      this._filterNamePanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._filterNameTextBox)).EndInit();
      this._panel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._logicOptionSet)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.TabControl _filterTabControl;
    private System.Windows.Forms.TabPage _criteriaTabPage;
    private TelveTro.Common.Controls.CaptionLabel _filterNameLabel;
    private System.Windows.Forms.TabPage _resultsTabPage;
    private System.Windows.Forms.Panel _panel;
    private FilterContainer _filterContainer;
    private TelveTro.Common.Controls.Setup.SetupScreenSequencer _sequencer;
    private TelveTro.Common.Controls.CaptionHeaderLabel _identificationHeaderLabel;
    private TelveTro.Common.Controls.CaptionHeaderLabel _criteriaHeaderLabel;
    private TelveTro.Common.Controls.CaptionHeaderLabel _logicHeaderLabel;
    private System.Windows.Forms.ErrorProvider _errorProvider;
    private Infragistics.Win.UltraWinEditors.UltraTextEditor _filterNameTextBox;
    private Infragistics.Win.UltraWinEditors.UltraOptionSet _logicOptionSet;
    private System.Windows.Forms.ComboBox _keyComboBox;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Panel _filterNamePanel;
    private System.Windows.Forms.Panel _errorProviderSpacePanel;
  }
}
