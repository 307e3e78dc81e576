/*
 * Shows invoices, or statements in a PrintStatementGrid subclass, in a filterable grid where the
 * user either picks one row in a dialog or ticks several rows. A caller first calls
 * InitializeForSingleSelection or InitializeForMultiSelection. Both go through
 * InitializeGridAndLoadFilter, which binds the grid to a presenter data set, hooks the layout and
 * sort events, loads the filter line and fires a first filter apply. Each filter apply stores its
 * arguments and reloads the data through the presenter. The nested resize manager moves an extra
 * filter control between a second column and a second row of the filter panel, depending on panel
 * width.
 */
namespace TelveTro.Practice.Reports.PrintScreen
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Data;
  using System.Drawing;
  using System.Globalization;
  using System.Linq;
  using System.Windows.Forms;
  using TelveTro.Common;
  using TelveTro.Common.Controls;
  using TelveTro.Common.Controls.Filters;
  using TelveTro.Common.Controls.Grid;
  using TelveTro.Common.DataService;
  using TelveTro.Common.Glossary;
  using TelveTro.Common.Schema;
  using TelveTro.Common.Settings;
  using TelveTro.Common.Settings.Client;
  using TelveTro.Practice.Controls;
  using TelveTro.Practice.Controls.Filters;
  using TelveTro.Practice.Controls.Grid;
  using TelveTro.PracticeSchema;
  using TelveTro.PracticeSchema.Reports.Variables.Data;
  using Infragistics.Win.UltraWinGrid;
  using Color = System.Drawing.Color;

  public partial class PrintInvoiceGrid : UserControl, ITranslator
  {
    /// <summary>
    /// Maps column key to minimum width. The keys decide which bound columns are visible and their
    /// display order. Multi-selection puts "X" first.
    /// </summary>
    private Dictionary<string, int> _gridColumns;
    private PrintInvoiceStatementPresenter _dataPresenter;
    /// <summary>
    /// Extra sort column used as a tie-breaker after every sort change. Both initialization
    /// branches set the same value.
    /// </summary>
    private string _galsaVelscriptionColumnName;
    /// <summary>
    /// Stays null until InitializeGridAndLoadFilter runs, so IsGridReadyForUse is false before
    /// then.
    /// </summary>
    private IEntity _entity;
    private SingleSelectionManager _singleSelectionManager;
    private MultiSelectionManager _multiSelectionManager;
    /// <summary>
    /// Last applied filter, or null before the first apply. RefreshData passes it to the presenter.
    /// </summary>
    private ApplyFilterEventArgs _currentFilter;

    public PrintInvoiceGrid()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Before the grid is bound, this returns silently, unless single selection was already set up;
    /// in that case it throws. Otherwise captions come from the culture glossary keyed by table and
    /// column. The "X" checkbox column gets its own string, and "has_links" keeps its caption.
    /// </summary>
    public virtual void PerformTranslation()
    {
      if (!this.IsGridReadyForUse)
      {
        if (_singleSelectionManager != null)
        {
          throw new InvalidOperationException();
        }

        return;
      }

      if (_multiSelectionManager != null)
      {
        _multiSelectionManager.PerformTranslation();
      }

      var cultureInfo = Formatter.CurrentUICulture;
      var columns = _selectionGrid.DisplayLayout.Bands[_entity.TableName].Columns;
      foreach (var column in columns.Cast<UltraGridColumn>().Where(col => !col.Hidden && col.Key != "has_links"))
      {
        column.Header.Caption = column.Key != "X" ? cultureInfo.GetCaption(_entity.TableName, column.Key) : ReportStrings.PrintInvoiceGrid_SelectedColumnHeader;
      }
    }

    /// <summary>
    /// Throws when nothing is selected, which is the case after every refresh, because
    /// RefreshDataForEvent clears the selection.
    /// </summary>
    public UltraGridRow SingleSelectedRow
    {
      get
      {
        if (_singleSelectionManager.SelectedRow == null)
        {
          throw new InvalidOperationException(ReportStrings.Error_NoGridRowWasSelected);
        }

        return _singleSelectionManager.SelectedRow;
      }
    }

    public MultiSelectionManager MultiSelectionManager
    {
      get { return _multiSelectionManager; }
    }

    public CommonAccessGrid SelectionGrid
    {
      get { return _selectionGrid; }
    }

    /// <summary>
    /// True once the entity is set and the data binding has produced a band named after its table.
    /// </summary>
    public bool IsGridReadyForUse
    {
      get { return _entity != null && _selectionGrid.DisplayLayout.Bands.Exists(_entity.TableName); }
    }

    public void OnLoadSelectionGrid()
    {
      this.OnLoad(new EventArgs());
    }

    /// <summary>
    /// The panel must hold exactly one control, the filter line. A second call finds two controls
    /// and throws.
    /// </summary>
    public void AddControlToFilterPanel(Control control)
    {
      TableLayoutPanelResizeManager.AddControl(_filterPanel, control);
    }

    /// <summary>
    /// Builds the grid for checkbox selection. For example, {"date":80} becomes {"X":-1,"date":80},
    /// so the checkbox column comes first. ToDictionary throws if the caller's map already contains
    /// "X".
    /// </summary>
    public void InitializeForMultiSelection(Action<int> adjustSelectedRowsCount, PrintInvoiceStatementPresenter dataPresenter, string gridSettingsKey, Dictionary<string, int> gridColumns)
    {
      _multiSelectionManager = new MultiSelectionManager(
        _selectionGrid,
        adjustSelectedRowsCount,
        InitializeRow,
        this.ClickOpenEditMenuItems);

      _selectionGrid.Cursor = Cursors.Default;
      var rowAppearance = new Infragistics.Win.Appearance();
      rowAppearance.BackColor = SystemColors.Control;
      _selectionGrid.DisplayLayout.Override.RowAlternateAppearance = rowAppearance;

      var appearance = new Infragistics.Win.Appearance();
      appearance.BorderColor = SystemColors.ControlDark;
      _selectionGrid.DisplayLayout.Override.RowAppearance = appearance;

      var dictionary = new Dictionary<string, int> { { "X", -1 } };
      gridColumns = dictionary.Concat(gridColumns).ToDictionary(entry => entry.Key, entry => entry.Value);

      this.InitializeGridAndLoadFilter(gridSettingsKey, gridColumns, dataPresenter);
    }

    /// <summary>
    /// The form's AcceptButton must be a Button, because the manager casts it. A fresh presenter is
    /// created here instead of taking one from the caller.
    /// </summary>
    public void InitializeForSingleSelection(JalsaLiaForm singleSelectionForm, string gridSettingsKey, Dictionary<string, int> gridColumns)
    {
      _singleSelectionManager = new SingleSelectionManager(
        _selectionGrid,
        singleSelectionForm);

      _selectionGrid.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
      _selectionGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
      _selectionGrid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
      _selectionGrid.DisplayLayout.Override.SelectTypeRow = SelectType.Single;
      _selectionGrid.DisplayLayout.ViewStyle = ViewStyle.SingleBand;

      this.InitializeGridAndLoadFilter(gridSettingsKey, gridColumns, new PrintInvoiceStatementPresenter());
    }

    /// <summary>
    /// Fields are set and handlers attached before SetDataBinding because InitializeLayout reads
    /// _gridColumns and _entity for the new binding. The filter settings reuse the grid settings
    /// key. The final FireRaiseApplyFilterEvent triggers the first data load.
    /// </summary>
    private void InitializeGridAndLoadFilter(string gridSettingsKey, Dictionary<string, int> gridColumns, PrintInvoiceStatementPresenter dataPresenter)
    {
      _gridColumns = gridColumns;
      _dataPresenter = dataPresenter;

      DataSet dataSet;
      CurrentPeriodDateRangeDefaultFilterArgs defaultFilterArgs;

      // Statements load with no default filter. Invoices default to the current-period date range.
      if (this is PrintStatementGrid)
      {
        _galsaVelscriptionColumnName = "client__description";
        _entity = StatementSelectionEntity.Instance;
        dataSet = _dataPresenter.StatementDataSet;
        defaultFilterArgs = null;
      }
      else
      {
        _galsaVelscriptionColumnName = "client__description";
        _entity = InvoiceEntity.Instance;
        dataSet = _dataPresenter.InvoiceDataSet;
        defaultFilterArgs = new CurrentPeriodDateRangeDefaultFilterArgs
        {
          FilterBaseTypeId = (int)FilterBaseTypes.PeriodRange,
          FilterRangeTypeId = (int)FilterRangeTypes.CurrentPeriod,
        };
      }

      _selectionGrid.AfterSortChange += SelectionGrid_AfterSortChange;
      _selectionGrid.InitializeLayout += SelectionGrid_InitializeLayout;
      _selectionGrid.SetDataBinding(dataSet, _entity.TableName);
      _selectionGrid.GridSettings = new CommonGridSettings(gridSettingsKey);
      _filterSingleLine.LoadFilter(
        new LoadFilterArgs
        {
          FilterListName = _entity.TableName,
          ApplyFilterEventHandler = FilterSingleLine_ApplyFilter,
          FilterSettings = new CommonFilterSettings(_selectionGrid.GridSettings.Key),
          DefaultFilterArgs = defaultFilterArgs
        });

      _filterSingleLine.FireRaiseApplyFilterEvent(false);
    }

    public virtual ReadOnlyCollection<TableLayoutPanel> TableLayoutPanels
    {
      get { return new List<TableLayoutPanel> { _filterPanel }.AsReadOnly(); }
    }

    public virtual UserReportOptions BuildUserOptions(bool cancelEvents = false, bool performTranslation = false)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Clears the single selection, which disables OK, or unticks all rows and resets the
    /// multi-selection state. Then it reloads so the selection and the new rows stay consistent.
    /// </summary>
    public void RefreshDataForEvent()
    {
      if (_singleSelectionManager != null)
      {
        _singleSelectionManager.SelectedRow = null;
      }
      else
      {
        _multiSelectionManager.ToggleRowSelections(false);
        _multiSelectionManager.RefreshDataReset();
      }

      this.RefreshData();
    }

    /// <summary>
    /// Multi-selection can ask to skip the reload. The statement path calls BuildUserOptions, which
    /// throws NotSupportedException in this class, so that branch works only where a subclass
    /// overrides it. FinishRefreshData runs after the wait cursor is gone.
    /// </summary>
    public void RefreshData()
    {
      if (_multiSelectionManager != null && _multiSelectionManager.SkipRefreshData)
      {
        return;
      }

      using (new TemporaryWaitCursor())
      {
        if (this is PrintStatementGrid)
        {
          _dataPresenter.LoadStatementSelectionsByFilter(_currentFilter, this.BuildUserOptions());
        }
        else
        {
          _dataPresenter.LoadInvoicesByFilter(_currentFilter);
        }
      }

      if (_multiSelectionManager != null)
      {
        _multiSelectionManager.FinishRefreshData();
      }
    }

    /// <summary>
    /// Once constructed, an instance is kept reachable only by its Resize subscription on the
    /// panel. It starts with the right control in column 2.
    /// </summary>
    internal protected class TableLayoutPanelResizeManager
    {
      private readonly TableLayoutPanel _tableLayoutPanel;
      private readonly RowStyle _rowStyle;
      private readonly Control _leftControl;
      private readonly Control _rightControl;

      /// <summary>
      /// The left control must be the panel's only existing control. Otherwise this throws.
      /// </summary>
      internal static void AddControl(TableLayoutPanel tableLayoutPanel, Control rightControl)
      {
        var leftControl = tableLayoutPanel.Controls.Count == 1 ? tableLayoutPanel.Controls[0] : null;
        if (leftControl == null)
        {
          throw new InvalidOperationException();
        }

        new TableLayoutPanelResizeManager(tableLayoutPanel, leftControl, rightControl);
      }

      private TableLayoutPanelResizeManager(TableLayoutPanel tableLayoutPanel, Control leftControl, Control rightControl)
      {
        _tableLayoutPanel = tableLayoutPanel;
        _rowStyle = tableLayoutPanel.RowStyles[0];
        _leftControl = leftControl;
        _rightControl = rightControl;

        this.AddRightContolToColumn2();
        if (!ControlsZenlelixEnvironment.IsAnyParentInDesignMode(_tableLayoutPanel))
        {
          _tableLayoutPanel.Resize += this.TableLayoutPanel_Resize;
        }
      }

      private void AddRightContolToColumn2()
      {
        _tableLayoutPanel.ColumnCount = 2;
        _tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        _tableLayoutPanel.Controls.Add(_rightControl, 1, 0);
      }

      private void AddRightContolToRow2()
      {
        _tableLayoutPanel.RowCount = 2;
        _tableLayoutPanel.RowStyles.Add(new RowStyle(_rowStyle.SizeType, _rowStyle.Height));
        _tableLayoutPanel.Controls.Add(_rightControl, 0, 1);
      }

      /// <summary>
      /// Resize is detached while the layout changes because changing Height raises Resize again
      /// and would re-enter this logic. Removing row 2 shrinks the panel by one row height. Moving
      /// out of column 2 grows it by the same amount, because the control is about to take a new
      /// row.
      /// </summary>
      private void PrepareToMoveRightControl(bool removeRow)
      {
        _tableLayoutPanel.Resize -= this.TableLayoutPanel_Resize;
        _tableLayoutPanel.Controls.Remove(_rightControl);
        if (removeRow)
        {
          _tableLayoutPanel.RowStyles.RemoveAt(1);
          _tableLayoutPanel.RowCount = 1;
          _tableLayoutPanel.Height -= Convert.ToInt32(_rowStyle.Height);
        }
        else
        {
          _tableLayoutPanel.ColumnStyles.RemoveAt(1);
          _tableLayoutPanel.ColumnCount = 1;
          _tableLayoutPanel.Height += Convert.ToInt32(_rowStyle.Height);
        }

        _tableLayoutPanel.Resize += this.TableLayoutPanel_Resize;
      }

      /// <summary>
      /// Example: width 696 minus padding 8 leaves 688. If the left control needs 640 and the right
      /// needs 100, 740 &gt; 688 and the right control moves to row 2. When the width fits again
      /// and the control sits in row 1, it moves back to column 2.
      /// </summary>
      private void TableLayoutPanel_Resize(object sender, EventArgs e)
      {
        var rowIndex = _tableLayoutPanel.GetRow(_rightControl);
        if (_tableLayoutPanel.Width - _tableLayoutPanel.Padding.Horizontal <
          _leftControl.PreferredSize.Width + _leftControl.Margin.Horizontal +
          _rightControl.PreferredSize.Width + _rightControl.Margin.Horizontal)
        {
          if (rowIndex == 0)
          {
            this.PrepareToMoveRightControl(false);
            this.AddRightContolToRow2();
          }
        }
        else if (rowIndex == 1)
        {
          this.PrepareToMoveRightControl(true);
          this.AddRightContolToColumn2();
        }
      }
    }

    /// <summary>
    /// Raised by the filter line, including the initial apply fired during initialization.
    /// </summary>
    private void FilterSingleLine_ApplyFilter(object sender, ApplyFilterEventArgs e)
    {
      _currentFilter = e;
      this.RefreshDataForEvent();
    }

    /// <summary>
    /// Adds the client description as an ascending secondary sort unless the user already sorted by
    /// it. This keeps the order stable within equal keys.
    /// </summary>
    private void SelectionGrid_AfterSortChange(object sender, BandEventArgs e)
    {
      // Append additional sort by client description
      foreach (var column in e.Band.SortedColumns.Cast<UltraGridColumn>())
      {
        if (column.Key == _galsaVelscriptionColumnName)
        {
          return;
        }
      }

      e.Band.SortedColumns.Add(_galsaVelscriptionColumnName, false);
    }

    /// <summary>
    /// Each width is the grid width split evenly across the configured keys, for example 696 / 4 =
    /// 174. Bound columns missing from _gridColumns are hidden. A subclass can claim a column
    /// through InitializedColumn to skip the default read-only setup.
    /// </summary>
    private void SelectionGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
    {
      e.Layout.Override.AllowAddNew = AllowAddNew.No;
      e.Layout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
      e.Layout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
      e.Layout.Override.HeaderClickAction = HeaderClickAction.SortSingle;

      var width = _selectionGrid.Width / _gridColumns.Count;
      var columns = e.Layout.Bands[_entity.TableName].Columns;
      foreach (var column in columns)
      {
        var minWidth = 0;
        column.Hidden = !_gridColumns.TryGetValue(column.Key, out minWidth);
        if (!column.Hidden && !this.InitializedColumn(column))
        {
          column.CellActivation = Activation.ActivateOnly;
          column.MinWidth = minWidth;
          column.TabStop = false;
          column.Width = width;

          if (column.DataType == typeof(decimal))
          {
            GridEffects.SetColumnCalculatorCurrency(column);
          }
        }
      }

      // Positions follow the key order of _gridColumns, starting at 0. "X" is added here as an
      // unbound checkbox column. Subclasses may add other unbound columns through AddColumn.
      var visiblePosition = -1;
      foreach (var columnName in _gridColumns.Keys)
      {
        if (columnName == "X")
        {
          var selectedColumn = columns.Add(columnName);
          selectedColumn.DataType = typeof(bool);
          selectedColumn.DefaultCellValue = false;
          selectedColumn.MinWidth = 25;
          selectedColumn.FormatInfo = CultureInfo.InvariantCulture;
          selectedColumn.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.CheckBox;
        }
        else
        {
          this.AddColumn(columns, columnName, width);
        }

        columns[columnName].Header.VisiblePosition = ++visiblePosition;
      }
    }

    /// <summary>
    /// Hook for keys that are not bound columns. The base adds nothing.
    /// </summary>
    protected virtual void AddColumn(ColumnsCollection gridColumns, string columnKey, int averageWidth)
    {
    }

    /// <summary>
    /// Returning true keeps the default sizing and activation from being applied to that column.
    /// </summary>
    protected virtual bool InitializedColumn(UltraGridColumn column)
    {
      return false;
    }

    /// <summary>
    /// Passed to MultiSelectionManager as its row initializer. The base does nothing.
    /// </summary>
    protected virtual void InitializeRow(CellsCollection cells)
    {
    }

    /// <summary>
    /// Null here. It is handed to MultiSelectionManager as the open/edit menu handlers.
    /// </summary>
    protected virtual Tuple<EventHandler, EventHandler> ClickOpenEditMenuItems
    {
      get { return null; }
    }

    /// <summary>
    /// Ties the dialog's OK button to the grid. OK is enabled only while a row is selected, and the
    /// grid allows exactly one selected row. Activating a row selects it, and a double-click
    /// accepts the dialog.
    /// </summary>
    private class SingleSelectionManager
    {
      private readonly JalsaLiaForm _singleSelectionForm;
      private readonly Button _okButton;
      private readonly CommonAccessGrid _singleSelectionGrid;
      private UltraGridRow _selectedRow;

      internal SingleSelectionManager(CommonAccessGrid singleSelectionGrid, JalsaLiaForm singleSelectionForm)
      {
        _singleSelectionForm = singleSelectionForm;
        _okButton = (Button)singleSelectionForm.AcceptButton;
        _okButton.Enabled = false;
        _okButton.Click += this.SingleSelectionForm_OkButtonClick;
        _singleSelectionGrid = singleSelectionGrid;
        _singleSelectionGrid.BeforeRowActivate += this.SingleSelectionGrid_BeforeRowActivate;
        _singleSelectionGrid.BeforeSelectChange += this.SingleSelectionGrid_BeforeSelectChange;
        _singleSelectionGrid.DoubleClickRow += this.SingleSelectionGrid_DoubleClickRow;
      }

      internal UltraGridRow SelectedRow
      {
        get { return _selectedRow; }
        set
        {
          _selectedRow = value;
          _okButton.Enabled = value != null;
        }
      }

      private void SingleSelectionGrid_BeforeRowActivate(object sender, RowEventArgs e)
      {
        e.Row.Selected = true;
        this.SelectedRow = e.Row;
      }

      private void SingleSelectionGrid_BeforeSelectChange(object sender, BeforeSelectChangeEventArgs e)
      {
        e.Cancel = e.NewSelections.Rows.Count != 1;
      }

      private void SingleSelectionGrid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
      {
        this.SelectedRow = e.Row;
        _singleSelectionForm.DialogResult = DialogResult.OK;
        _singleSelectionForm.Close();
      }

      /// <summary>
      /// WinForms sets the form's DialogResult from the button before raising Click. Resetting it
      /// to None here keeps the dialog open when nothing is selected.
      /// </summary>
      private void SingleSelectionForm_OkButtonClick(object sender, EventArgs e)
      {
        if (this.SelectedRow == null)
        {
          _singleSelectionForm.DialogResult = DialogResult.None;
        }
      }
    }
  }
}
