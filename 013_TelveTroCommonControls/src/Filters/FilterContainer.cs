/*
 * Shows a stack of SingleFilterControl lines for the current row of the "Filter" list in a
 * FilterConfigurationDataSet. Setting DataSource binds a hidden key combo to that list and calls
 * Populate. Populate disposes the old lines, adds one line per live child FilterLine row, then
 * adds new blank FilterLine rows to the dataset until MaximumLinesAllowed is reached.
 * RefreshFilterLines, which the FilterID setter calls, deletes blank rows before repopulating.
 * Each new line copies the filter-by data, description override, ControlFactory,
 * FilterMultipleSelection and ReadOnly values at creation, so these must be set first. Events from
 * the lines are raised again as SelectionItemsChanged.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common.TypedDataSets;

namespace TelveTro.Common.Controls.Filters
{
    public class FilterContainer : UserControl
    {
        private const int MaximumLinesAllowedDefault = 6;
        private FilterConfigurationDataSet _dataSource;

        private IFilterControlFactory _filterControlFactory;
        private bool _readOnly;
        private int _maximumLinesAllowed = MaximumLinesAllowedDefault;

        private Panel _panel;
        private int _filterType;
        private DataSet _filterByDataSet;
        private string _filterDescriptionOverride;
        private ComboBox _keyComboBox;

        public FilterContainer()
        {
            InitializeComponent();

            // Moves the combo past the left edge so it stays out of view while keeping its
            // binding.
            _keyComboBox.Left = -100;
        }

        public event EventHandler SelectionItemsChanged;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                // Only existing SingleFilterControl children change; the key combo fails the type
                // check and is skipped. Lines created later read _readOnly themselves.
                foreach (Control c in _panel.Controls)
                {
                    var control = c as SingleFilterControl;
                    if (control != null)
                    {
                        control.ReadOnly = _readOnly;
                    }
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public object FilterID
        {
            get { return _keyComboBox.SelectedValue; }
            set
            {
                // A null value keeps the current selection, but the lines are still rebuilt.
                if (value != null)
                {
                    _keyComboBox.SelectedValue = value;
                }
                RefreshFilterLines();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IFilterControlFactory ControlFactory
        {
            get { return _filterControlFactory; }
            set { _filterControlFactory = value; }
        }

        /// <summary>
        /// Don't forget to set the SearchFieldSize in applicable form MetaObject!
        /// </summary>
        [DefaultValue(MaximumLinesAllowedDefault)]
        public int MaximumLinesAllowed
        {
            get { return _maximumLinesAllowed; }
            set { _maximumLinesAllowed = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FilterConfigurationDataSet DataSource
        {
            get { return _dataSource; }
            set
            {
                // Assigning null is ignored and does not clear the current source or its lines.
                if (value != null)
                {
                    SetDataSource(value);
                    Populate();
                }
            }
        }
        
        public void SuspendDataBindingBeforeClearingOutDataSource()
        {
            // Does nothing if no data source has been set.
            if (null == _dataSource)
                return;
            
            var currencyManager = (CurrencyManager) BindingContext[_dataSource, "Filter"];
            currencyManager.SuspendBinding();
        }

        //this method used to occur as an event on the Filter.ApplyingFilter event
        //however this condition could happen before the newly selected filter's 
        //configuration is loaded...this is because the FilterContainer is on a control that
        //is going to get replaced by the target control (i.e. the UI)
        //so the event needs to be handled by the container that creates (loads) the container
        public void RefreshFilterLines()
        {
            RemoveBlankRows();
            Populate();
        }

        public void AddNewFilterLines(int filterId, FilterConfigurationDataSet.FilterLineRow filterLineRow,
                                      FilterConfigurationDataSet.FilterRow filterRow)
        {
            // The panel is hidden while the line is added. Unlike Populate, this does not add the
            // row to the FilterLine table; it only fills in its ID and empty values.
            SuspendLayout();
            _panel.Visible = false;
            filterLineRow.FilterID = filterId;
            filterLineRow.ToValue = "";
            filterLineRow.FromValue = "";
            AddSingleFilterControlToPanel(filterRow, filterLineRow);
            ResumeLayout();
            _panel.Visible = true;
        }

        public void SaveSelectionControls()
        {
            // Calls SaveSelectionItems on every control in the panel, in panel order.
            foreach (SingleFilterControl c in _panel.Controls)
            {
                c.SaveSelectionItems();
            }
        }

        public void SetFilterByDataSource(int filterType, DataSet filterByDataSet, string filterDescriptionOverride=null)
        {
            // Only stored here; existing lines keep their old values until the next Populate.
            _filterType = filterType;
            _filterByDataSet = filterByDataSet;
            _filterDescriptionOverride = filterDescriptionOverride;
        }
        
        protected void SetDataSourceAndFilterID(FilterConfigurationDataSet dataSet, int filterID)
        {
            // The data source must be in place before FilterID is set, because that setter
            // rebuilds the lines from it. ReadOnly is then set to false on the new lines.
            SetDataSource(dataSet);
            FilterID = filterID;
            ReadOnly = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Drops the dataset reference and unbinds the combo so it holds no list after
                // disposal.
                _dataSource = null;
                _keyComboBox.DataSource = null;
            }
            
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._panel = new System.Windows.Forms.Panel();
            this._keyComboBox = new System.Windows.Forms.ComboBox();
            this._panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _panel
            // 
            this._panel.AutoScroll = true;
            this._panel.Controls.Add(this._keyComboBox);
            this._panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._panel.Location = new System.Drawing.Point(0, 0);
            this._panel.Name = "_panel";
            this._panel.Size = new System.Drawing.Size(680, 120);
            this._panel.TabIndex = 2;
            // 
            // _keyComboBox
            // 
            this._keyComboBox.BackColor = System.Drawing.Color.Red;
            this._keyComboBox.Location = new System.Drawing.Point(8, 96);
            this._keyComboBox.Name = "_keyComboBox";
            this._keyComboBox.Size = new System.Drawing.Size(56, 21);
            this._keyComboBox.TabIndex = 11;
            this._keyComboBox.TabStop = false;
            // 
            // FilterContainer
            // 
            this.Controls.Add(this._panel);
            this.Name = "FilterContainer";
            this.Size = new System.Drawing.Size(680, 120);
            this._panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private void SingleFilterControlSelectionControlItemsChanged(object sender, EventArgs e)
        {
            // Copying the handler to a local first means an unsubscribe between the null check and
            // the call cannot cause a null call.
            EventHandler handler = SelectionItemsChanged;
            if (null != handler)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void SetDataSource(FilterConfigurationDataSet dataSet)
        {
            _dataSource = dataSet;
                
            // The combo's items come from the container's currency manager for the dataset's
            // "Filter" member.
            _keyComboBox.DataSource = new CurrencyManagerListSource(BindingContext[_dataSource, "Filter"]);
            // Display and value both use the Filter rows' FilterID, so SelectedValue is the ID of
            // the current Filter row.
            _keyComboBox.DisplayMember = "FilterID";
            _keyComboBox.ValueMember = "FilterID";
            _keyComboBox.DataBindings.Clear();
        }

        private void Populate()
        {
            SuspendLayout();
            _panel.Visible = false;
            // Clears every line control; the key combo is moved to the container so it stays in
            // the control tree.
            if (_keyComboBox.Parent == _panel)
                Controls.Add(_keyComboBox);
            // Disposing a control removes it from its parent, so the count drops on each pass and
            // the loop ends at zero.
            while (_panel.Controls.Count > 0)
                _panel.Controls[0].Dispose();

            var currencyManager = (CurrencyManager)BindingContext[_dataSource, "Filter"];
            // If the Filter list is empty, the panel is left with no lines.
            if (currencyManager.Count > 0)
            {
                var filterRow = (FilterConfigurationDataSet.FilterRow)((DataRowView)currencyManager.Current).Row;
                // A detached or deleted current Filter row gets no lines, not even blanks.
                if (filterRow.RowState != DataRowState.Detached && filterRow.RowState != DataRowState.Deleted)
                {
                    foreach (FilterConfigurationDataSet.FilterLineRow filterLineRow in filterRow.GetChildRows("FilterFilterLine"))
                    {
                        if (filterLineRow.RowState != DataRowState.Detached && filterLineRow.RowState != DataRowState.Deleted)
                            AddSingleFilterControlToPanel(filterRow, filterLineRow);
                    }
                    //add remaining filter lines as blanks
                    for (int i = _panel.Controls.Count; i < _maximumLinesAllowed; i++)
                    {
                        // The key combo was moved out of the panel, so Count holds only line
                        // controls. With 2 real lines and a limit of 6, i runs from 2 to 5 and
                        // adds 4 blanks; with 7 lines, none are added.
                        FilterConfigurationDataSet.FilterLineRow filterLineRow = _dataSource.FilterLine.NewFilterLineRow();
                        filterLineRow.FilterID = filterRow.FilterID;
                        filterLineRow.ToValue = "";
                        filterLineRow.FromValue = "";
                        // These rows go into the FilterLine table with no FilterBaseTypeID set
                        // here. RemoveBlankRows deletes rows where it is null before the next
                        // Populate.
                        _dataSource.FilterLine.Rows.Add(filterLineRow);
                        AddSingleFilterControlToPanel(filterRow, filterLineRow);
                    }
                }
            }
                
            ResumeLayout();
            _panel.Visible = true;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MultipleSelectionTypes.LoadData FilterMultipleSelection
        {
            get; set;
        }

        private void AddSingleFilterControlToPanel(FilterConfigurationDataSet.FilterRow filterRow, FilterConfigurationDataSet.FilterLineRow filterLineRow)
        {
            // The order below matters: the factory is assigned after SetupFilterLine, and Current
            // is set only after the line is in the panel.
            var singleFilterControl = new SingleFilterControl(this);
            singleFilterControl.FilterMultipleSelection = FilterMultipleSelection;
            singleFilterControl.FilterDescriptionOverride = _filterDescriptionOverride;
            singleFilterControl.LoadFilterByCombo(_filterType, _filterByDataSet);

            singleFilterControl.SetupFilterLine(filterRow);
            singleFilterControl.ControlFactory = _filterControlFactory; //this must occur after the SetupFilterLine
            singleFilterControl.Dock = DockStyle.Top;
            _panel.Controls.Add(singleFilterControl);
            singleFilterControl.Current = filterLineRow;
            singleFilterControl.ReadOnly = _readOnly;
            singleFilterControl.PerformTranslation();
            // With Dock Top, the frontmost control docks last and so sits lowest. Bringing each
            // new line to the front keeps the lines in the order they were added, from top to
            // bottom.
            singleFilterControl.BringToFront();
            // Each line's change event is raised again as this container's SelectionItemsChanged.
            singleFilterControl.SelectionControlItemsChanged += SingleFilterControlSelectionControlItemsChanged;
        }

        private void RemoveBlankRows()
        {
            // Searches the whole FilterLine table, not only the current filter's lines. Delete
            // removes rows that were only added and marks older rows as Deleted.
            DataRow[] blankRows = _dataSource.FilterLine.Select("FilterBaseTypeID Is Null");
            foreach (DataRow row in blankRows)
            {
                var filterLineRow = (FilterConfigurationDataSet.FilterLineRow)row;
                filterLineRow.Delete();
            }
        }
    }
}
