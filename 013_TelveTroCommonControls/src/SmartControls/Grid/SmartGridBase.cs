namespace TelveTro.Common.Controls.SmartControls.Grid
{
    #region Namespaces

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Reflection;
    using System.Windows.Forms;
    using TelveTro.Common.Controls.Grid;
    using TelveTro.Common.Controls.SmartControls.Combo;
    using TelveTro.Common.Controls.SmartControls.Grid;
    using TelveTro.Common.Glossary;
    using TelveTro.Common.Model.Controls;
    using TelveTro.Common.Models;
    using Infragistics.Win;
    using Infragistics.Win.UltraWinEditors;
    using Infragistics.Win.UltraWinGrid;
    using Microsoft.Practices.CompositeUI.Utility;

    #endregion Namespaces



    public partial class SmartGridBase : CommonAccessGrid, ISmartControl
    {
        #region Declarations

        private bool _readOnly;

        private bool _disposed;

        private bool _useSeperateControlForEditting;

        #region Members for Deferred glossary configuration
        private TelveTro.Common.Glossary.GlossaryTerms _glossaryTermsForDeferredConfiguration;
        private ImpliedDecimalType _impliedDecimalForDeferredConfiguration;
        private Control.ControlCollection _controlCollectionForDeferredConfiguration;
        #endregion

        //This dictionary of Band keys and their secondary EditingCombo's will be used mostly by GenricSearchController for
        //EnterCancelControl's commands in order to lookup the editing combo.
        private Dictionary<UltraGridBand, Dictionary<string, KeyValuePair<SmartComboBase, SmartComboBase>>> _smartControls = new Dictionary<UltraGridBand, Dictionary<string, KeyValuePair<SmartComboBase, SmartComboBase>>>();
        
        //This dictionary is used by UpdateGridHeadersWithNewGlossaryTerms to update the headers upon change of Language ONLY.
        private readonly Dictionary<int, Dictionary<string, KeyValuePair<string, UltraGridColumn>>> _originalHeaderText =
            new Dictionary<int, Dictionary<string, KeyValuePair<string, UltraGridColumn>>>();

        private bool _allowSmartControlsToBeCreated = true;

        private List<SmartColumnInfo> _smartColumns = new List<SmartColumnInfo>();
        private readonly List<BindingSource> _bindingSourcesAtConfigureTime = new List<BindingSource>();
        readonly List<UltraGridBand> _initializedBands = new List<UltraGridBand>();

        /// <summary>
        /// The ctor of SmartGridBase.
        /// </summary>
        public SmartGridBase()
        {
            BeforeRowActivate += SmartGrid_BeforeRowActivate;
            BeforeRowDeactivate += SmartGrid_BeforeRowDeactivate;
        }

        static SmartGridBase()
        {
            // Calculators keep their default symbol setting unless AllowSymbols is set to false
            // for all grids.
            AllowSymbols = true;
        }
        #endregion Declarations

        #region Public Events

        /// <summary>
        /// Raised when PrepareGridForEditting is set to true and we have just shifted into a new row, so that we have created brand new combos for each combo column.
        /// </summary>
        public event EventHandler<DataEventArgs<KeyValuePair<UltraGridCell, SmartComboBase>>> PrepareComboForEditting;

        #endregion Public Events

        #region Finished Configuring Grid

        public event EventHandler FinishedConfiguringGrid;


        #endregion Finished Configuring Grid
        #region Public Properties
        #region SmartGrid Properties

        public static bool AllowSymbols { get; set; }

        /// <summary>
        /// Set this to true if you would like to filter/configure the current cell's editing control to be different then that used for the column in general.  Meant for purposes of reducing the selection list of possible controls when we are actually editting.
        /// </summary>
        [Browsable(true)]
        [Description("Set this to true if you would like to filter/configure the current cell's editing control to be different than that used for the column in general.")]
        [DefaultValue(false)]
        [MergableProperty(true)]
        [Bindable(false)]
        public bool UseSeperateControlForEditting
        {
            get { return _useSeperateControlForEditting; }
            set { _useSeperateControlForEditting = value; }
        }

        [Browsable(true)]
        [Description("Determines if the grid will automatically create CSS controls for its columns.")]
        [DefaultValue(false)]
        [MergableProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowCSSControlsToBeCreated { get; set; }

        [Browsable(true)]
        [Description("Determines if the grid will automatically create controls for its columns.")]
        [DefaultValue(true)]
        [MergableProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowSmartControlsToBeCreated
        {
            get
            {
                return _allowSmartControlsToBeCreated;
            }
            set
            {
                _allowSmartControlsToBeCreated = value;
            }
        }


        /// <summary>
        /// This dictionary of Band keys and their secondary EditingCombo's will be used mostly by GenricSearchController for EnterCancelControl's commands in order to lookup the editing combo.
        /// </summary>
        public Dictionary<UltraGridBand, Dictionary<string, KeyValuePair<SmartComboBase, SmartComboBase>>> SecondaryCombosUsedForEditting
        {
            get
            {
                return _smartControls;
            }
        }
        /// <summary>
        /// When set to true, we will not execute the deferred glossary configuration which was created when we were in design mode.  When this property is false, we will execute the deferred glossary and configure the grid accordingly.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsConfigurationDeferred { get; set; }
        #endregion SmartGrid Properties


        private static bool IsGridColumnNullable(UltraGridColumn gc, Type nonNullableType, Type nullableType, out bool boundToDataColumn, out object defaultValue)
        {
            return IsGridColumnNullable(gc, nonNullableType, nullableType, null, out boundToDataColumn, out defaultValue);
        }

        /// <summary>
        /// Returns true when the column's type is the nullable type, or when the bound DataColumn
        /// allows DBNull. Also returns true when the DataView has no column with the grid column's
        /// key. It returns false when no DataView can be reached. boundToDataColumn and
        /// defaultValue are set only when a matching DataColumn is found. The non-nullable and
        /// secondary type arguments are never read.
        /// </summary>
        private static bool IsGridColumnNullable(UltraGridColumn gc, Type nonNullableType, Type nullableType, Type secondaryNonNullableType, out bool boundToDataColumn, out object defaultValue)
        {
            boundToDataColumn = false;
            defaultValue = null;

            // Check to see if the type explicitly defines
            // the column's data type as nullable.
            if (gc.DataType == nullableType)
            {
                return true;
            }

            BindingSource dataSource = gc.Band.Layout.Grid.DataSource as BindingSource;

            // In this scenario, we need to create and dispose
            // of the binding source.
            IDisposable disposeBindingSource = null;

            // When a DataMember is set, the grid's DataSource is not the list itself, so a
            // temporary BindingSource is built to resolve the member. The finally block disposes
            // it.
            if (!string.IsNullOrEmpty(gc.Band.Layout.Grid.DataMember))
            {
                dataSource = new BindingSource(gc.Band.Layout.Grid.DataSource,
                    gc.Band.Layout.Grid.DataMember);

                disposeBindingSource = dataSource;
            }

            try
            {
                // Check to see if the grid's
                // list source is a data view
                var dataView = dataSource == null ? null : dataSource.List as DataView;

                if (dataView == null)
                {
                    // We couldn't find a data view, return false
                    return false;
                }

                // Try to get the column based on the key in 
                // the data view's table
                var dataColumn = dataView.Table.Columns[gc.Key];

                // A key with no matching table column is treated as nullable, so unbound or
                // computed columns still accept empty cells.
                if (dataColumn == null)
                {
                    return true;
                }

                boundToDataColumn = true;

                // Save off the default value
                defaultValue = dataColumn.DefaultValue;

                // The column is nullable if the data column allows nulls.
                return dataColumn.AllowDBNull;
            }
            finally
            {
                if (disposeBindingSource != null)
                {
                    // Clean up the binding source
                    disposeBindingSource.Dispose();
                }
            }
        }

        public static void CreateDropDownCalendarForGrid(UltraGridColumn gc, Control.ControlCollection controlCollection)
        {
            DropDownCalendar dc1 = new DropDownCalendar();
            ConfigureSmartDropDownCalendar(gc, dc1);
            controlCollection.Add(dc1);
        }

        public static void ConfigureSmartDropDownCalendar(UltraGridColumn gc, DropDownCalendar dc1)
        {
            dc1.Name = gc.Key + "DROPDOWNCALENDAR";
            dc1.Visible = false;

            bool boundToDataColumn;
            object defaultValue;

            if (IsGridColumnNullable(gc, typeof(DateTime), typeof(DateTime?), out boundToDataColumn,
                out defaultValue))
            {
                gc.NullText = string.Empty;

                // Nullable.Null writes DBNull, which a DataColumn accepts. Unbound columns get
                // Nullable.Nothing instead.
                if (boundToDataColumn)
                {
                    // The column is bound to a column that explicitly defines
                    // nulls to be allowed.  So we can set the nullable type
                    // for the cell to Nullable.Null
                    gc.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Null;
                }
                else
                {
                    gc.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Nothing;
                }

                dc1.AllowNull = true;
            }
            else
            {
                gc.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Disallow;
                dc1.AllowNull = false;

                // Check to see if we have a default value for this column (from the binding source)
                // If we do, set it as the default value
                if (gc.DefaultCellValue != null)
                {
                    // Using Default Cell Value
                    dc1.DefaultValue = Convert.ToString(gc.DefaultCellValue, Formatter.CurrentCulture);
                }
                else if (defaultValue != null)
                {
                    dc1.DefaultValue = Convert.ToString(defaultValue, Formatter.CurrentCulture);
                }
            }

            gc.EditorComponent = dc1;
        }
        #region Parameterless Methods

        public static SmartCalculatorDropDown CreateSmartCalculatorForGrid(UltraGridColumn gc, ImpliedDecimalType impliedDecimal)
        {
            var smartCalculatorDropDown = new SmartCalculatorDropDown
                                              {
                                                  ImpliedDecimal = impliedDecimal
                                              };

            ConfigureSmartCalculatorDropDrown(gc, smartCalculatorDropDown);
            return smartCalculatorDropDown;
        }


        public static void ConfigureSmartCalculatorDropDrown(UltraGridColumn gc, SmartCalculatorDropDown sc)
        {
            sc.Name = gc.Key + "ULTRACALCULATOR";
            sc.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.ComboBox;
            sc.IsShown = false;
            // Only a false value is pushed to the calculator, so a true AllowSymbols leaves the
            // control's own default untouched.
            if (AllowSymbols == false)
            {
                sc.UseSymbols = AllowSymbols;
            }
            sc.Appearance.TextHAlign = HAlign.Right;
            sc.DigitGrouping = true;

            bool boundToDataColumn;
            object defaultValue;

            if (IsGridColumnNullable(gc, typeof(decimal), typeof(decimal?), typeof(string), out boundToDataColumn,
                                     out defaultValue))
            {
                gc.NullText = string.Empty;

                if (boundToDataColumn)
                {
                    // The column is bound to a column that explicitly defines
                    // nulls to be allowed.  So we can set the nullable type
                    // for the cell to Nullable.Null
                    gc.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Null;
                }
                else
                {
                    gc.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Nothing;
                }

                sc.Nullable = true;
                sc.AllowDBNull = true;
            }
            else
            {
                gc.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Disallow;
                sc.Nullable = false;

                // Check to see if we have a default value for this column (from the binding source)
                // If we do, set it as the default value
                if (gc.DefaultCellValue != null)
                {
                    // Using Default Cell Value
                    sc.DefaultValue = Convert.ToString(gc.DefaultCellValue, Formatter.CurrentCulture);
                }
                else if (defaultValue != null)
                {
                    sc.DefaultValue = Convert.ToString(defaultValue, Formatter.CurrentCulture);
                }
            }

            gc.EditorComponent = sc;
        }

        public static SmartComboBase CreateSmartComboForGrid(UltraGridColumn gc, Enum type)
        {
            return CreateSmartComboForGrid(gc, type, false);
        }
        public static SmartComboBase CreateSmartComboForGrid(UltraGridColumn gc, Enum type, bool isDisplayCombo)
        {
            SmartComboBase smartCombo = DropDownListManagerBase.Instance.CreateSmartCombo(type);
            smartCombo.DropDownManagerTable = type;
            smartCombo.ConfigureDropDownList();

            ConfigureSmartComboForGridColumn(smartCombo, gc, isDisplayCombo);

            return smartCombo;
        }

        public static void ConfigureSmartComboForGridColumn(SmartComboBase smartCombo, UltraGridColumn gc, bool isDisplayCombo)
        {
            smartCombo.Name = StringFormatter.Format("{0}_{1}_{2}Combo", gc.Band.Key, gc.Key, isDisplayCombo ? "Display" : "Editing");
            smartCombo.IsShown = false;

            gc.CellMultiLine = DefaultableBoolean.False;

            bool boundToDataColumn;
            object defaultValue;

            // Figure out if we're allowed to have nulls.  Combo (DropDownListComboBox) objects can have integer,
            // boolean or string value types.
            Type intType = typeof(int);
            Type nullableIntType = typeof(int?);

            // Tries int, then string, then bool, and finally object, so that the nullable check
            // compares against a type the column can actually have. The type arguments only matter
            // through the nullable-type equality test.
            if (gc.DataType != intType && gc.DataType != nullableIntType)
            {
                intType = typeof(string);
                nullableIntType = typeof(string);
            }

            if (gc.DataType != intType && gc.DataType != nullableIntType)
            {
                intType = typeof(bool);
                nullableIntType = typeof(bool?);
            }

            if (gc.DataType != intType && gc.DataType != nullableIntType)
            {
                intType = typeof(object);
                nullableIntType = typeof(object);
            }

            if (IsGridColumnNullable(gc, intType, nullableIntType, out boundToDataColumn,
                                     out defaultValue))
            {
                gc.NullText = string.Empty;

                // Nothing is set first as a baseline. The bound and unbound branches below then
                // overwrite it.
                gc.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Nothing;
                gc.NullText = string.Empty;

                // Need to modify the nullable setting based on whether or not the DropDownListComboBox column
                // can display blank values
                if (boundToDataColumn)
                {
                    // The column is bound to a column that explicitly defines
                    // nulls to be allowed.  So we can set the nullable type
                    // for the cell to Nullable.Null
                    gc.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Null;
                }
                else
                {
                    gc.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Nothing;
                }
            }
            else
            {
                gc.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Disallow;
            }
            gc.EditorComponent = smartCombo;
        }
        #endregion Parameterless Methods


        #region ISmartControl
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                _readOnly = value;

                // When we are changing the ReadOnly value we
                // need to actually set the value of the grid.
                foreach (UltraGridBand band in DisplayLayout.Bands.All)
                {
                    foreach (UltraGridColumn gridColumn in band.Columns.All)
                    {
                        // For now we are only interested in activation state changes
                        // but we can expand this to other things in the future
                        if (gridColumn.CellActivation == Activation.AllowEdit &&
                            value)
                        {
                            gridColumn.CellActivation = Activation.NoEdit;
                        }
                        else if (gridColumn.CellActivation == Activation.NoEdit &&
                            !value)
                        {
                            gridColumn.CellActivation = Activation.AllowEdit;
                        }
                    }
                }
            }
        }
        #endregion

        #endregion Public Properties

        #region Override Methods

        protected override void Dispose(bool disposing)
        {
            // Guards against running disposal twice. The event subscribers are released only on an
            // explicit Dispose.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                PrepareComboForEditting = null;
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        protected override bool OnActiveRowChange(UltraGridRow newActiveRow, bool scrollIntoView)
        {
            // Detect if the row is a template add row; if so, dirty flag changes on the
            // enter/cancel model are suspended while the row becomes active.
            bool addRowActive = (newActiveRow != null) && newActiveRow.IsTemplateAddRow && (newActiveRow.ParentCollection != null);

            TelveTro.Common.Model.SetupView.EnterCancelControl.EnterCancelModel ecModel = null;

            if (addRowActive && WorkItem != null)
            {
                ecModel = WorkItem.State["topic://SearchResultsControl/entercancelmodel"] as TelveTro.Common.Model.SetupView.EnterCancelControl.EnterCancelModel;
            }

            using (ecModel?.BindSuspendDirtyFlagChanges(true))
            {
                return base.OnActiveRowChange(newActiveRow, scrollIntoView);
            }
        }

        protected override void RemoveEmptyTemplateRowNow()
        {
            TelveTro.Common.Model.SetupView.EnterCancelControl.EnterCancelModel ecModel = null;

            if (WorkItem != null && WorkItem.State != null)
            {
                ecModel = WorkItem.State["topic://SearchResultsControl/entercancelmodel"] as TelveTro.Common.Model.SetupView.EnterCancelControl.EnterCancelModel;
            }

            using (ecModel?.BindSuspendDirtyFlagChanges(true))
            {
                // ActiveRow is dereferenced without a null check, so this path relies on the base
                // class calling it only while a row is active.
                BindingSource bs = GetBindingSource(ActiveRow.Band.Key);
                if (bs != null)
                {
                    IModelList bsModelList = bs.List as IModelList;
                    // Here we are again suspending the dirty flag changes but here it
                    // is when we are deleting a row.  Dirty flag changes aren't
                    // really desired when you removing a temporary add row.
                    using (bsModelList?.BindDeletingTemporaryRow(true))
                    {
                        base.RemoveEmptyTemplateRowNow();
                    }
                }
                else
                {
                    base.RemoveEmptyTemplateRowNow();
                }
            }
        }

        protected override void OnBeforeExitEditMode(BeforeExitEditModeEventArgs e)
        {
            base.OnBeforeExitEditMode(e);

            // If we are leaving Edit mode but canceling the edit values anyhow, no need
            // re-validating anything.
            if (!e.CancellingEditOperation)
            {
                // A cell-level combo takes precedence over the column's combo, matching the
                // separate-editing-combo setup.
                var smartCombo = ActiveCell.EditorComponent as SmartComboBase ?? ActiveCell.Column.EditorComponent as SmartComboBase;

                if (smartCombo != null &&
                    !smartCombo.IsValidText(ActiveCell.Text))
                {
                    // Set the cell text to the original text which shouldn't be text
                    // that isn't from the list.
                    ActiveCell.CancelUpdate();
                }
            }
            if (ActiveCell != null)
            {
                IEnterExitEventUser enterExitUser = ActiveCell.EditorComponentResolved as IEnterExitEventUser;
                if (enterExitUser != null && !e.Cancel && !e.CancellingEditOperation)
                {
                    // OnExit fires only when the exit is neither cancelled nor a cancel operation,
                    // so it pairs with a completed edit. OnAfterEnterEditMode always calls
                    // OnEnter, so every OnExit follows an OnEnter.
                    enterExitUser.OnExit();
                }
            }
        }


        /// <summary>
        /// Called when we enter edit mode for a cell.  Allows us to do special things when a specific field is being edited.
        /// </summary>
        protected override void OnAfterEnterEditMode()
        {
            base.OnAfterEnterEditMode();
            IEnterExitEventUser enterExitUser = ActiveCell.EditorComponentResolved as IEnterExitEventUser;
            if (enterExitUser != null)
            {
                enterExitUser.OnEnter(ActiveCell.OriginalValue);
            }
        }

        protected override void OnInitializePrintPreview(CancelablePrintPreviewEventArgs e)
        {
            // This was needed to get a grid to render as opposed to only a portion of it when printing
            e.DefaultLogicalPageLayoutInfo.ClippingOverride = ClippingOverride.Pre10_1Release;

            // We want to print the grid and the print portion
            // to all be printed in landscape (need to set this again, because setting clipping override changes it back)
            e.PrintDocument.DefaultPageSettings.Landscape = true;

            // We want to give a grid up as much page width possible
            e.PrintLayout.AutoFitStyle = AutoFitStyle.None;
            e.PrintLayout.Override.ColumnAutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;
            e.PrintLayout.Override.RowSizing = RowSizing.Free;

            // Print comments and notes fields wrapped
            foreach (UltraGridColumn column in e.PrintLayout.Bands[0].Columns)
            {
                if (!column.Hidden)
                {
                    column.PerformAutoResize(PerformAutoSizeType.VisibleRows);
                    string lowerKey = InvariantCulture.ToLower(column.Key);

                    if (lowerKey.Contains("comment") ||
                        lowerKey.Contains("note"))
                    {
                        column.CellMultiLine = DefaultableBoolean.True;
                    }
                }
            }

            base.OnInitializePrintPreview(e);
        }
        #endregion Override Methods

        #region Common Methods

        /// <summary>
        /// Band and column keys are joined with no separator. For example, "A"+"BC" and "AB"+"C"
        /// both give "ABC".
        /// </summary>
        public static string GenerateKeyValue(UltraGridColumn ugc)
        {
            return ugc.Band.Key + ugc.Key;
        }



        /// <summary>
        /// Looks for an exact band+column key first. In a single-band grid it then accepts any
        /// entry ending with the column key, ignoring case, so entries saved under another band key
        /// still match. When nothing matches, a new entry is created and appended, so this lookup
        /// can grow SmartColumns.
        /// </summary>
        private SmartColumnInfo FindSmartColumnInfo(UltraGridColumn gc)
        {
            var key = GenerateKeyValue(gc);

            foreach (var columnInfo in SmartColumns)
            {
                if (columnInfo.gcKey == key)
                {
                    return columnInfo;
                }
            }

            // The suffix match is allowed only when there is one band, where it cannot pick a
            // column from another band.
            if (gc.Band.Layout.Bands.Count == 1)
            {
                foreach (var columnInfo in SmartColumns)
                {
                    if (columnInfo.gcKey.EndsWith(gc.Key, StringComparison.OrdinalIgnoreCase))
                    {
                        return columnInfo;
                    }
                }
            }

            var tgc = new SmartColumnInfo(gc);
            SmartColumns.Add(tgc);
            return tgc;
        }

        public SmartColumnInfo this[UltraGridColumn gc]
        {
            get
            {
                return FindSmartColumnInfo(gc);
            }
        }

        [Browsable(true),
        Category("Appearance"),
        Description("Controls how a column behaves at run time."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Editor(typeof(SmartGridBaseEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public List<SmartColumnInfo> SmartColumns
        {
            get
            {
                return _smartColumns;
            }

            set 
            {
                _smartColumns = value;
            }
        }

        private static bool ShouldSerializeSmartColumns()
        {
            return true;
        }

        private void ResetSmartColumns()
        {
            SmartColumns.Clear();

            using (BandEnumerator bands = DisplayLayout.Bands.GetEnumerator())
            {
                while (bands.MoveNext())
                {
                    using (ColumnEnumerator columns = bands.Current.Columns.GetEnumerator())
                    {
                        while (columns.MoveNext())
                        {
                            UltraGridColumn gridColumn = columns.Current;
                            SmartColumns.Add(new SmartColumnInfo(gridColumn));
                        }
                    }
                }
            }
        }


        #region Add Support for PreparingForEditting
        public SmartComboBase GetColumnsEditingCombo(UltraGridColumn ugc)
        {
            return GetColumnsEditingCombo(ugc, false);
        }
        public SmartComboBase GetColumnsDisplayCombo(UltraGridColumn ugc)
        {
            return GetColumnsEditingCombo(ugc, true);
        }
        /// <summary>
        /// returnKeyValue selects the pair's Key, the separate combo created with isDisplayCombo
        /// true. Otherwise it selects the Value, the combo attached as the column editor.
        /// GetColumnsEditingCombo therefore returns the column's attached combo.
        /// </summary>
        private SmartComboBase GetColumnsEditingCombo(UltraGridColumn ugc, bool returnKeyValue)
        {
            foreach (var band in _smartControls)
            {
                if (band.Key == ugc.Band)
                {
                    foreach (var columnSmartCombo in band.Value)
                    {
                        if (columnSmartCombo.Key == ugc.Key)
                        {
                            return returnKeyValue ? columnSmartCombo.Value.Key : columnSmartCombo.Value.Value;
                        }
                    }
                }
            }

            // We didn't find the column for the band, return null.
            // If we have this case (which is a valid scenerio) this means
            // there isn't a secondard editting combo for this column.
            return null;
        }

        protected List<BindingSource> BindingSourcesAtConfigureTime
        {
            get { return _bindingSourcesAtConfigureTime; }
        }
        protected internal void DisposeOfBindingSources()
        {
            foreach (BindingSource bindingSource in _bindingSourcesAtConfigureTime)
            {
                bindingSource.Dispose();
            }
            _bindingSourcesAtConfigureTime.Clear();
        }
        private BindingSource GetBindingSource(string key)
        {
            BindingSource bindingSource = DataSource as BindingSource;
            if (bindingSource != null && bindingSource.DataMember == key)
            {
                return bindingSource;
            }

            try
            {
                // Asking BindingContext for a member the data source does not have throws
                // ArgumentException. That case is mapped to null.
                var cm = BindingContext[DataSource, key] as CurrencyManager;
                return cm == null ? null : cm.List as BindingSource;
            }
            catch (ArgumentException)
            {
                // We can get an argument exception here mostly because the grid's data source may
                // not be a binding source - > which was our original assumption.
                // As a safegaurd, we just don't do anything if we can't get at the binding source
                return null;
            }
        }
        

        /// <summary>
        /// BindingList is a non-public UltraGridBand property read through reflection. If the
        /// property cannot be found, the method returns an empty list instead of failing.
        /// </summary>
        protected internal static List<BindingSource> GetBindingSources(UltraGridLayout ultraGridLayout)
        {
            List<BindingSource> bindingSources = new List<BindingSource>();

            // Use reflection to get the binding list
            // property info and create sub-control binding sources
            PropertyInfo propertyInfo =
                typeof(UltraGridBand).GetProperty("BindingList",
                BindingFlags.NonPublic | BindingFlags.Instance);

            if (propertyInfo != null)
            {
                using (BandEnumerator bandEnumerator = ultraGridLayout.Bands.GetEnumerator())
                {
                    while (bandEnumerator.MoveNext())
                    {
                        UltraGridBand band = bandEnumerator.Current;

                        BindingSource bindingSource = propertyInfo.GetValue(band, null) as BindingSource;
                        if (bindingSource != null)
                        {
                            bindingSources.Add(bindingSource);
                        }
                    }
                }
            }

            return bindingSources;
        }

        #endregion Add Support for PreparingForEditting

        public void RunDeferredSmartGridConfiguration()
        {
            // If we don't have any controls to configure, do nothing
            if (!IsConfigurationDeferred ||
                _glossaryTermsForDeferredConfiguration == null || 
                _controlCollectionForDeferredConfiguration == null)
            {
                return;
            }

            // Set the flag for isconfigurationdeferred to false
            // so we won't re-enter this method by accident
            IsConfigurationDeferred = false;

            // Now we can configure the SmartGrid since we're not
            // in Design Mode
            ConfigureSmartGrid(_glossaryTermsForDeferredConfiguration,
                _impliedDecimalForDeferredConfiguration, _controlCollectionForDeferredConfiguration);

            // Now we can reclaim the extra memory used to hold these
            // controls.  They are no longer needed.
            _glossaryTermsForDeferredConfiguration = null;

            _controlCollectionForDeferredConfiguration = null;
        }

        public void ConfigureSmartGrid(GlossaryTerms glossaryTerms, ImpliedDecimalType impliedDecimal,
            Control.ControlCollection controlCollection)
        {
            // While deferred, only the arguments are kept. RunDeferredSmartGridConfiguration
            // replays them later with the same glossary, implied decimal type and control
            // collection.
            if (IsConfigurationDeferred)
            {
                _glossaryTermsForDeferredConfiguration = glossaryTerms;
                _impliedDecimalForDeferredConfiguration = impliedDecimal;
                _controlCollectionForDeferredConfiguration = controlCollection;
                return;
            }

            // A non-empty map means the bands were configured already. A second call returns early
            // so that no duplicate controls are created and the map's Add does not throw on a band
            // key that is already present.
            if (_smartControls.Count > 0)
            {
                // We've already configured ourself.
                return;
            }

            // we need to create controls for all of our fields and bands
            using (BandEnumerator bands = DisplayLayout.Bands.GetEnumerator())
            {
                while (bands.MoveNext())
                {
                    UltraGridBand band = bands.Current;

                    // NOTE: This block of code was initially implemented to make
                    // sure that a calendar DropDown mask did not wipe out the work
                    // of the DropDown list comboboxes in the values columns for
                    // the SOV grids.
                    if (DataSource != null && 
                        !string.IsNullOrEmpty(band.Key))
                    {
                        BindingSource bindingSource = GetBindingSource(band.Key);
                        if (bindingSource != null)
                        {
                            _bindingSourcesAtConfigureTime.Add(bindingSource);
                        }
                    }

                    ConfigureSmartGridBand(band, glossaryTerms, controlCollection, impliedDecimal);
                }
            }

            // Raise finished configuring grid for any extra grid configuration outside.
            var eFinishConfig = FinishedConfiguringGrid;
            if (eFinishConfig != null)
                eFinishConfig(this, EventArgs.Empty);

            //if true, we need to set right away for active row.  Why?  because grid wouldn't call BeforeActiveRow for the first row since it is already active.
            if (ActiveRow != null && _useSeperateControlForEditting)
            {
                PrepareRowCombosForEditting(ActiveRow);
            }

            // Rows that were initialized before the handler was attached are not seen by it, so
            // the first row's band is handled here.
            if (Rows.Count > 0 && !_initializedBands.Contains(Rows[0].Band))
            {
                _initializedBands.Add(Rows[0].Band);
                SetColumnMaxLengths(Rows[0]);
            }

            // We wait until now to register this so that there isn't a mess of cross communication when we are
            // configuring the grid
            InitializeRow += SmartGridBase_InitializeRow;
        }




        private void ConfigureSmartGridBand(UltraGridBand band, GlossaryTerms glossaryTerms, 
            Control.ControlCollection controlCollection, ImpliedDecimalType impliedDecimal)
        {
            var bandsSmartCombos = new Dictionary<string, KeyValuePair<SmartComboBase, SmartComboBase>>();
            _smartControls.Add(band, bandsSmartCombos);

            using (ColumnEnumerator columns = band.Columns.GetEnumerator())
            {
                while (columns.MoveNext())
                {
                    UltraGridColumn gc = columns.Current;
                    
                    //Translate Header Glossary Terms
                    InitializeHeaderCaption(gc, glossaryTerms);

                    //if the grid editor component has already been preset physically in the design mode
                    if (gc.EditorComponent != null)
                    {
                        KeyValuePair<SmartComboBase, SmartComboBase> kvp = new KeyValuePair<SmartComboBase, SmartComboBase>(
                            null, gc.EditorComponent as SmartComboBase);
                        bandsSmartCombos[gc.Key] = kvp;
                    }
                    else if (AllowSmartControlsToBeCreated ||
                        AllowCSSControlsToBeCreated)
                    {
                        if (gc.EditorComponent == null)
                        {
                            SmartColumnInfo sci = this[gc];
                            //when a ConceptColumn is used to create a grid programmitcally in the code behind
                            if (AllowCSSControlsToBeCreated)
                            {
                                // CSS controls replace the smart-control path completely. No
                                // combo, calendar or calculator is created for the column.
                                CreateCSSControlsForGrid(bandsSmartCombos, gc, controlCollection);
                            }
                            else
                            {
                                // These checks are independent. A string column with a calculator
                                // drop-down type gets only a calculator, because calculator and
                                // calendar types are excluded from the combo check. A DateTime
                                // column can still get both a combo and a calendar if its
                                // drop-down type is a list.
                                if (IsMeaningfulDropDownType(sci.ddType))
                                {
                                    CreateSmartComboForGridColumn(bandsSmartCombos, gc, sci, controlCollection);
                                }

                                if (IsDateTimeType(gc, sci))
                                {
                                    CreateDropDownCalendarForGrid(gc, controlCollection);
                                }

                                if (IsCalculatorType(gc, sci))
                                {
                                    CreateCalculatorForGridColumn(gc, sci, controlCollection,
                                        impliedDecimal);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Max lengths come from the first row's list object per band. Only text-editor cells are
        /// changed, and null from the provider leaves the column limit as it was.
        /// </summary>
        private void SetColumnMaxLengths(UltraGridRow row)
        {
            var checkData = row.ListObject as IMaxLengthProvider;

            if (checkData == null)
                return;

            foreach (var cell in row.Cells)
            {
                if (cell.EditorComponent is UltraTextEditor ||
                    cell.EditorComponentResolved is UltraTextEditor)
                {
                    var maxLength = checkData.MaxLength(cell.Column.Key);

                    if (maxLength.HasValue)
                        cell.Column.MaxLength = maxLength.Value;
                }
            }
        }

        private static void CreateCalculatorForGridColumn(UltraGridColumn gc, SmartColumnInfo sci, 
            Control.ControlCollection controlCollection, ImpliedDecimalType impliedDecimal)
        {
            SmartCalculatorDropDown calc;
            var culture = Formatter.CurrentCulture;
            // The drop-down type is compared as an integer, so enum values from different enum
            // types with equal numbers also match. Unlisted types fall back to 2-decimal currency,
            // and the CALCULATORDROPDOWN and DOLLAR types use the grid-wide implied decimal
            // instead.
            var idt = Convert.ToInt32(sci.ddType, culture);
            if (idt == Convert.ToInt32(DropDownListManagerBase.DefinedLists.CALCULATORDROPDOWN, culture) ||
                idt == Convert.ToInt32(DropDownListManagerBase.DefinedLists.CALCULATORDROPDOWNDOLLAR, culture))
            {
                calc = CreateSmartCalculatorForGrid(gc, impliedDecimal);
            }
            else if (idt == Convert.ToInt32(DropDownListManagerBase.DefinedLists.CALCULATORDROPDOWNHOURS, culture))
            {
                calc = CreateSmartCalculatorForGrid(gc, ImpliedDecimalType.Hours);
            }
            else if (idt == Convert.ToInt32(DropDownListManagerBase.DefinedLists.CALCULATORDROPDOWNPERCENT, culture))
            {
                calc = CreateSmartCalculatorForGrid(gc, ImpliedDecimalType.Percent);
            }
            else if (idt == Convert.ToInt32(DropDownListManagerBase.DefinedLists.CALCULATORDROPDOWNRATE, culture))
            {
                calc = CreateSmartCalculatorForGrid(gc, ImpliedDecimalType.Rate);
            }
            else
            {
                // Everything else is currency (2 decimals)
                calc = CreateSmartCalculatorForGrid(gc, ImpliedDecimalType.Default);
            }

            if (calc != null)
            {
                controlCollection.Add(calc);
            }
        }

        /// <summary>
        /// Determines if an enum is one of the calculator
        /// enums.
        /// </summary>
        /// <param name="enumValue">Enum to check.</param>
        /// <returns>If it is a calculator enum</returns>
        private static bool IsCalculatorEnum(Enum enumValue)
        {
            if (enumValue == null)
            {
                return false;
            }

            var culture = Formatter.CurrentCulture;
            var idt = Convert.ToInt32(enumValue, culture);
            return
                idt == Convert.ToInt32(DropDownListManagerBase.DefinedLists.CALCULATORDROPDOWN, culture) ||
                idt == Convert.ToInt32(DropDownListManagerBase.DefinedLists.CALCULATORDROPDOWNDOLLAR, culture) ||
                idt == Convert.ToInt32(DropDownListManagerBase.DefinedLists.CALCULATORDROPDOWNHOURS, culture) ||
                idt == Convert.ToInt32(DropDownListManagerBase.DefinedLists.CALCULATORDROPDOWNPERCENT, culture) ||
                idt == Convert.ToInt32(DropDownListManagerBase.DefinedLists.CALCULATORDROPDOWNRATE, culture);
        }

        private static bool IsCalculatorType(UltraGridColumn gc, SmartColumnInfo sci)
        {
            return gc.DataType == typeof(decimal) || gc.DataType == typeof(decimal?) ||
                (gc.DataType == typeof(string) && IsCalculatorEnum(sci.ddType));
        }

        private static bool IsDateTimeType(UltraGridColumn gc, SmartColumnInfo sci)
        {
            var culture = Formatter.CurrentCulture;

            return gc.DataType == typeof(DateTime) || gc.DataType == typeof(DateTime?) ||
                Convert.ToInt32(sci.ddType, culture) == Convert.ToInt32(
                DropDownListManagerBase.DefinedLists.CALENDARDROPDOWN, culture);
        }

        private void CreateSmartComboForGridColumn(IDictionary<string, KeyValuePair<SmartComboBase, SmartComboBase>> bandsSmartCombos, 
            UltraGridColumn gc, SmartColumnInfo sci,
            Control.ControlCollection controlCollection)
        {
            SmartComboBase displayCombo = CreateSmartComboForGrid(gc, sci.ddType);
            controlCollection.Add(displayCombo);

            SmartComboBase factoryTypedCombo = null;
            if (_useSeperateControlForEditting)
            {
                factoryTypedCombo = CreateSmartComboForGrid(gc, sci.ddType, true);
                controlCollection.Add(factoryTypedCombo);
            }

            KeyValuePair<SmartComboBase, SmartComboBase> kvp = new KeyValuePair<SmartComboBase, SmartComboBase>(factoryTypedCombo, displayCombo);

            // Add throws if the band already has a combo for this key. Keys are unique within a
            // band's column collection.
            bandsSmartCombos.Add(gc.Key, kvp);
        }

        private static bool IsMeaningfulDropDownType(Enum ddType)
        {
            var culture = Formatter.CurrentCulture;
            var idt = Convert.ToInt32(ddType, culture);
            return idt != Convert.ToInt32(DropDownListManagerBase.DefinedLists.None, culture) &&
                !IsCalculatorEnum(ddType) &&
                idt != Convert.ToInt32(DropDownListManagerBase.DefinedLists.CALENDARDROPDOWN, culture);
        }
        #endregion Common Methods

        #region Event Handling

        /// <summary>
        /// Runs before a row loses activation when separate editing combos are on. Clearing each
        /// combo cell's own editor makes the cell fall back to the column's editor component, so
        /// the per-row editing combo only applies while its row is active. Group-by rows are
        /// skipped because they carry no real data cells.
        /// </summary>
        private void SmartGrid_BeforeRowDeactivate(object sender, CancelEventArgs e)
        {
            //This code MUST BE CALLED BEFORE ANY OTHER CODE SO THAT THE combos AND values are updated correctly.
            if (_useSeperateControlForEditting)
            {
                // We get this when we are starting to edit a column on the added blank row
                // and before the OnValue Chaged event hits and causes a new blank row
                // to be added.  This would cause an error due to the ActiveRow not
                // really being a valid row during this phase.  So we get around it!
                if (ActiveRow.IsGroupByRow)
                {
                    return;
                }

                foreach (UltraGridCell gridCell in ActiveRow.Cells)
                {
                    if (gridCell.EditorComponentResolved is SmartComboBase)
                    {
                        // This is to force the editor component logic to pick up the band primary combo
                        // and not the combo on a specific column
                        gridCell.EditorComponent = null;
                    }
                }
            }
        }

        void SmartGrid_BeforeRowActivate(object sender, RowEventArgs e)
        {
            if (_useSeperateControlForEditting)
            {
                PrepareRowCombosForEditting(e.Row);
            }
        }

        /// <summary>
        /// Swaps every combo cell in the row over to the column's secondary editing combo.
        /// Listeners to PrepareComboForEditting get the cell and the combo first, so they can
        /// filter its list before the cell starts using it. When no secondary combo was registered
        /// for the column the cell gets null and falls back to the column editor.
        /// </summary>
        private void PrepareRowCombosForEditting(UltraGridRow row)
        {
            // We get this when we are starting to edit a column on the added blank row
            // and before the OnValue Chaged event hits and causes a new blank row
            // to be added.  This would cause an error due to the ActiveRow not
            // really being a valid row during this phase.  So we get around it
            if (row.IsGroupByRow)
            {
                return;
            }

            foreach (UltraGridCell cell in row.Cells)
            {
                if (cell.EditorComponentResolved is SmartComboBase)
                {
                    SmartComboBase secondaryEdittingCombo = GetColumnsEditingCombo(cell.Column);

                    // Notify listeners that we have a newly created combo that is safe
                    // to fill with data.
                    var prepareComboHandler = PrepareComboForEditting;
                    if (prepareComboHandler != null)
                        prepareComboHandler(this, new DataEventArgs<KeyValuePair<UltraGridCell, SmartComboBase>>(
                                      new KeyValuePair<UltraGridCell, SmartComboBase>(cell, secondaryEdittingCombo)));

                    // Assigned after the event is raised, so any list filtering done by a handler
                    // is already in place when the cell picks up the combo.
                    cell.EditorComponent = secondaryEdittingCombo;
                }
            }
        }
        #endregion Event Handling

        #region Configure/Update Grid Headers for Glossary terms

        public void UpdateGridHeadersWithNewGlossaryTerms(GlossaryTerms glossaryTerms)
        {
            foreach (var bandKvp in _originalHeaderText)
            {
                foreach (var columnKvp in bandKvp.Value)
                {
                    // Re-translates from the stored original caption, not the current one, so
                    // switching languages repeatedly does not chain translations.
                    columnKvp.Value.Value.Header.Caption = glossaryTerms.Translate(columnKvp.Value.Key);
                }
            }
        }

        public void InitializeHeaderCaption(UltraGridColumn gc, GlossaryTerms glossaryTerms)
        {
            // Keyed by band index and then column key. The first caption seen is stored
            // untranslated, so later language changes always translate the original text and never
            // a translation.
            if (!_originalHeaderText.ContainsKey(gc.Band.Index))
            {
                _originalHeaderText[gc.Band.Index] = new Dictionary<string, KeyValuePair<string, UltraGridColumn>>();
            }
            string headerCaption;

            if (_originalHeaderText[gc.Band.Index].ContainsKey(gc.Key))
            {
                headerCaption = _originalHeaderText[gc.Band.Index][gc.Key].Key;
            }
            else
            {
                _originalHeaderText[gc.Band.Index][gc.Key] = new KeyValuePair<string, UltraGridColumn>(gc.Header.Caption, gc);
                headerCaption = gc.Header.Caption;
            }
            gc.Header.Caption = glossaryTerms.Translate(headerCaption);
        }
        #endregion Configure/Update Grid Headers for Glossary terms

        #region ISmartControl

        //Sample Usage - this.grdCreditCard.IgnoreControl = true;
        [Browsable(true), Category("SmartControl"),
        Description("Tells us if common code should ignore manipulating this controls editable state."),
         DefaultValue(false), MergableProperty(true)]
        public bool IgnoreControl
        {
            get
            {
                return _ignoreControl;
            }
            set
            {
                _ignoreControl = value;
                SupportInterface = true;
            }
        }
        private bool _ignoreControl;


         

        [Browsable(false), Category("SmartControl"),
        Description("Tells us if the view wants this control to be editable."),
         DefaultValue(false), MergableProperty(true)]
        public bool IsEditable
        {
            get
            {
                return _isEditable;
            }
            set
            {
                _isEditable = value;
                // IgnoreControl stops the editable state from reaching Enabled. IsChangeable below
                // applies its state even when the control is ignored.
                if (!IgnoreControl)
                {
                    SetReadOnlyState();
                }
            }
        }
        private bool _isEditable;



   

        //Sample Usage - this.grdCreditCard.IsChangeable = false;
        [Browsable(true), Category("SmartControl"),
        Description("Use this to disable the control even when the view is in edit/add mode."),
        DefaultValue(true), MergableProperty(true)]
        public bool IsChangeable
        {
            get
            {
                return _isChangeable;
            }
            set
            {
                _isChangeable = value;
                SupportInterface = true;
                SetReadOnlyState();
            }
        }
        private bool _isChangeable = true;


        

        //Sample Usage - this.grdCreditCard.SupportInterface = false;
        [Browsable(true), Category("SmartControl"),
        Description("Set this to true if you want to use the IsChangeable flag. Tells us if the view architecture uses this control as a type of ISmartControl for enabling/disabling."),
        DefaultValue(false), MergableProperty(true)]
        public bool SupportInterface { get; set; }

        //Sample Usage - this.grdCreditCard.SetDirtyFlagOnValueChange = true;
        [Browsable(true), Category("SmartControl"),
        Description("Flag that determines if we cause the dirty flag to be set when our value is changed."),
        DefaultValue(true), MergableProperty(true)]
        public bool SetDirtyFlagOnValueChange
        {
            get
            {
                return _setDirtyFlagOnValueChange;
            }
            set
            {
                _setDirtyFlagOnValueChange = value;
            }
        }
        private bool _setDirtyFlagOnValueChange = true;


        [Browsable(true), Category("SmartControl"),
        Description("Use this to hide the control outside of the available services framework."),
        DefaultValue(true), MergableProperty(true)]
        public bool IsShown
        {
            get
            {
                return _isShown;
            }
            set
            {
                _isShown = value;
                UpdateControlVisibility();
            }
        }
        private bool _isShown = true;

        //Sample Usage - this.grdCreditCard.IsShownFramework = false;
        [Browsable(false), Category("SmartControl"),
        Description("Tells us if the available services framework wants this control to be visible."),
        DefaultValue(true), MergableProperty(true)]
        public bool IsShownFramework
        {
            get
            {
                return _isShownFramework;
            }
            set
            {
                _isShownFramework = value;
                UpdateControlVisibility();
            }
        }
        private bool _isShownFramework = true;

        #endregion ISmartControl

        #region Private Helper Methods

        void SmartGridBase_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            if (!_initializedBands.Contains(e.Row.Band))
            {
                _initializedBands.Add(e.Row.Band);
                SetColumnMaxLengths(e.Row);
            }

            if (_initializedBands.Count == DisplayLayout.Bands.Count)
            {
                // No need to process this event anymore
                InitializeRow -= SmartGridBase_InitializeRow;
            }
        }

        private void SetReadOnlyState()
        {
            // Enabled only when the view wants editing and the control is changeable. Either flag
            // false disables the whole grid.
            Enabled = IsEditable && IsChangeable;
        }

        private void UpdateControlVisibility()
        {
            // Both the control's own flag and the framework flag must be true for the grid to be
            // visible.
            Visible = IsShown && IsShownFramework;
        }

        #endregion Private Helper Methods
    }
}
