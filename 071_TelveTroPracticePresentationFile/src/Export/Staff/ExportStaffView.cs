// Written for the missing ExportStaffView (ExportStaffScreen and ExportStaffPresenter call it), after ExportClientView.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.Common.TypedDataSets;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.File.Export.Staff
{
    /// <summary>
    /// Staff export screen made of a destination picker, a filter line, a staff grid and an export
    /// button; it raises OnLoadData when a filter is applied and OnExport when the button is
    /// pressed and every chosen destination has a path.
    /// </summary>
    public class ExportStaffView : ExportViewBase, IExportStaffView, IExportView, ITranslator
    {
        private IContainer components;
        private TableLayoutPanel _tableLayoutPanel;
        private FlowLayoutPanel _buttonPanel;
        private GridView _gridView;
        private Button _exportButton;
        private FilterSingleLine _filterSingleLine;
        private Client.ExportDestinationControl _exportDestinationControl;

        public ExportStaffView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the control and sets AllowToolBox to
            // true; this line then keeps it true only when the brand id equals "CS".
            _exportDestinationControl.AllowToolBox = BrandManager.BrandId == "CS";
        }

        #region ITranslator Members

        public void PerformTranslation()
        {
            // Also run from HandleGlossaryTermsChanged, so the button label follows glossary
            // changes.
            _exportButton.Text = Strings.ExportStaffView_ExportSelected;
        }

        #endregion

        public override void CleanUp()
        {
            // The Presenter getter creates an ExportStaffPresenter when none is set, so this cast
            // yields null only if a presenter of another type was assigned first.
            var presenter = Presenter as ExportStaffPresenter;

            if (presenter != null)
            {
                presenter.CleanUp();
            }

            base.CleanUp();
        }

        public event EventHandler SelectedDestinationsChanged
        {
            // Subscriptions are passed straight to the destination control's event, and the view
            // keeps no handler list of its own.
            add { _exportDestinationControl.SelectedDestinationsChanged += value; }
            remove { _exportDestinationControl.SelectedDestinationsChanged -= value; }
        }

        #region IExportStaffView Members

        public FilterConfigurationDataSet.FilterRow FilterRow
        {
            get
            {
                // Null while the filter line is not ready; otherwise the current filter ID is
                // looked up in the current filter data set, which also gives null when no row has
                // that ID.
                return _filterSingleLine.IsFilterReadyForUse ? 
                    _filterSingleLine.CurrentFilterDataSet.Filter.FindByFilterID(_filterSingleLine.CurrentFilterID) :
                    null;               
            }
        }

        public IGridView<GridRow> Grid
        {
            get
            {
                return _gridView;
            }
        }

        /// <summary>
        /// This and the following destination properties read the destination control on each call
        /// and keep no copy of their own.
        /// </summary>
        public bool ExportToFileCabinet
        {
            get { return _exportDestinationControl.ExportToFileCabinet; }
        }

        public bool ExportToToolbox
        {
            get { return _exportDestinationControl.ExportToToolbox; }
        }

        public bool ExportToOther
        {
            get { return _exportDestinationControl.ExportToOther; }
        }

        public bool CreateApplicationFolderInFileCabinet
        {
            get { return _exportDestinationControl.CreateApplicationFolderInFileCabinet; }
        }

        public string FileCabinetPath
        {
            get { return _exportDestinationControl.FileCabinetPath; }
        }

        public string ToolboxPath
        {
            get { return _exportDestinationControl.ToolboxPath; }
        }

        public string OtherPath
        {
            get { return _exportDestinationControl.OtherPath; }
        }

        public System.Collections.Generic.List<ExportDestination> ExportDestinations
        {
            get { return _exportDestinationControl.ExportDestinations; }
        }

        public override bool AllowExport
        {
            get { return _exportButton.Enabled; }
            set { _exportButton.Enabled = value; }
        }

        public override void LoadView()
        {
            // The grid stays hidden while the presenter is prepared, and Refresh repaints at once
            // so the hidden grid shows before that work starts.
            _gridView.Hide();
            Refresh();

            if (Presenter is ExportStaffPresenter presenter)
            {
                if (!presenter.IsInitialized)
                {
                    presenter.Initialize();
                }

                // A service is created only when none is set, so one assigned earlier is kept.
                if (presenter.Service == null)
                {
                    presenter.Service = new ExportStaffService();
                }

                presenter.CleanUp();
            }

            _gridView.Show();

            base.LoadView();
        }

        public override PresenterBase Presenter
        {
            get
            {
                if (base.Presenter == null)
                {
                    base.Presenter = new ExportStaffPresenter(this, new ExportStaffService());
                }
                return base.Presenter;
            }
            set
            {
                // Only the first presenter counts: once one exists, whether assigned or lazily
                // created by the getter, later assignments are ignored.
                if (base.Presenter == null)
                {
                    base.Presenter = value;
                }
            }
        }

        #endregion

        public override void HandleGlossaryTermsChanged(object sender, GlossaryTermsChangedEventArgs e)
        {
            // This view's own labels are translated before the base handler runs.
            PerformTranslation();

            base.HandleGlossaryTermsChanged(sender, e);
        }

        protected override void OnLoad(EventArgs e)
        {
            // Loaded before base.OnLoad, which raises the Load event, so Load handlers already
            // find the filter set up.
            LoadFilter();

            base.OnLoad(e);
        }

        private void LoadFilter() 
        {
            LoadFilterArgs args = new LoadFilterArgs();

            args.FilterListName = "Staff";
            // Applying a filter calls ApplyFilter, which raises OnLoadData to ask for a reload.
            args.ApplyFilterEventHandler = new EventHandler<ApplyFilterEventArgs>(ApplyFilter);
            args.FilterSettings = new CommonFilterSettings("File.Export.Staff");

            _filterSingleLine.LoadFilter(args);
        }

        private void ApplyFilter(object sender, ApplyFilterEventArgs e)
        {
            OnLoadData(EventArgs.Empty);
        }

        private void ExportButton_Click(object sender, EventArgs e)
        {
            // Checks run in a fixed order (toolbox, file cabinet, other) and stop at the first
            // selected destination with an empty path; with toolbox and other both selected and
            // both empty, only the toolbox message shows and nothing is exported.
            if (ExportToToolbox && string.IsNullOrEmpty(ToolboxPath))
            {
                ShowInformation(StringFormatter.Format(Strings.ExportClientView_PathEmpty,
                    BrandManager.GetString("ToolBox_CS", Formatter.CurrentUICulture)));
                return;
            }

            if (ExportToFileCabinet && string.IsNullOrEmpty(FileCabinetPath))
            {
                ShowInformation(StringFormatter.Format(Strings.ExportClientView_PathEmpty,
                    BrandManager.GetString("FileCabinet_CS", Formatter.CurrentUICulture)));
                return;
            }

            if (ExportToOther && string.IsNullOrEmpty(OtherPath))
            {
                // Unlike the two messages above, this one takes no destination name.
                ShowInformation(Strings.ExportStaffView_EnterFilePath);
                return;
            }

            OnExport(EventArgs.Empty);
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
            	if (components != null)
                {
            		components.Dispose();
            	}

                if (Presenter is IDisposable)
                    ((IDisposable)Presenter).Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Lays out 3 columns (12-pixel gutters around a filling middle) and 5 rows: an 8-pixel
        /// spacer, destinations, filter, the grid taking the remaining height, and a button panel
        /// spanning all columns that flows right to left.
        /// </summary>
        private void InitializeComponent()
        {
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._buttonPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._exportButton = new System.Windows.Forms.Button();
            this._filterSingleLine = new TelveTro.Common.Controls.Filters.FilterSingleLine();
            this._gridView = new TelveTro.Practice.Presentation.File.Export.Staff.GridView();
            this._exportDestinationControl = new TelveTro.Practice.Presentation.File.Export.Client.ExportDestinationControl();
            this.smartPanelControl.SuspendLayout();
            this._tableLayoutPanel.SuspendLayout();
            this._buttonPanel.SuspendLayout();
            this.SuspendLayout();
            this.smartPanelControl.Controls.Add(this._tableLayoutPanel);
            this.smartPanelControl.Size = new System.Drawing.Size(844, 675);
            this._tableLayoutPanel.BackColor = Color.Transparent;
            this._tableLayoutPanel.ColumnCount = 3;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._tableLayoutPanel.Controls.Add(this._buttonPanel, 0, 4);
            this._tableLayoutPanel.Controls.Add(this._filterSingleLine, 1, 2);
            this._tableLayoutPanel.Controls.Add(this._gridView, 1, 3);
            this._tableLayoutPanel.Controls.Add(this._exportDestinationControl, 1, 1);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 5;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.Size = new System.Drawing.Size(844, 675);
            this._tableLayoutPanel.TabIndex = 0;
            this._buttonPanel.AutoScroll = true;
            this._buttonPanel.AutoSize = true;
            this._buttonPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._buttonPanel.BackColor = Color.Transparent;
            this._tableLayoutPanel.SetColumnSpan(this._buttonPanel, 3);
            this._buttonPanel.Controls.Add(this._exportButton);
            this._buttonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._buttonPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._buttonPanel.Location = new System.Drawing.Point(0, 628);
            this._buttonPanel.Margin = new System.Windows.Forms.Padding(0);
            this._buttonPanel.Name = "_buttonPanel";
            this._buttonPanel.Padding = new System.Windows.Forms.Padding(0, 9, 9, 9);
            this._buttonPanel.Size = new System.Drawing.Size(844, 47);
            this._buttonPanel.TabIndex = 3;
            this._exportButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this._exportButton.AutoSize = true;
            this._exportButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._exportButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._exportButton.Location = new System.Drawing.Point(757, 12);
            this._exportButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._exportButton.Name = "_exportButton";
            this._exportButton.Size = new System.Drawing.Size(75, 23);
            this._exportButton.TabIndex = 0;
            this._exportButton.Click += new System.EventHandler(this.ExportButton_Click);
            this._filterSingleLine.AutoSize = true;
            this._filterSingleLine.BackColor = Color.Transparent;
            this._filterSingleLine.Dock = System.Windows.Forms.DockStyle.Fill;
            this._filterSingleLine.Location = new System.Drawing.Point(12, 98);
            this._filterSingleLine.Margin = new System.Windows.Forms.Padding(0);
            this._filterSingleLine.Name = "_filterSingleLine";
            this._filterSingleLine.ShowSearch = false;
            this._filterSingleLine.Size = new System.Drawing.Size(820, 26);
            this._filterSingleLine.TabIndex = 1;
            this._gridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridView.Location = new System.Drawing.Point(12, 124);
            this._gridView.Margin = new System.Windows.Forms.Padding(0);
            this._gridView.Name = "_gridView";
            this._gridView.Size = new System.Drawing.Size(820, 504);
            this._gridView.TabIndex = 2;
            this._exportDestinationControl.AllowRemoteTimeEntry = false;
            this._exportDestinationControl.AllowToolBox = true;
            this._exportDestinationControl.AutoSize = true;
            this._exportDestinationControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._exportDestinationControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._exportDestinationControl.Location = new System.Drawing.Point(15, 11);
            this._exportDestinationControl.Name = "_exportDestinationControl";
            this._exportDestinationControl.Size = new System.Drawing.Size(814, 84);
            this._exportDestinationControl.TabIndex = 0;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ExportStaffView";
            this.Size = new System.Drawing.Size(844, 675);
            this.smartPanelControl.ResumeLayout(false);
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this._buttonPanel.ResumeLayout(false);
            this._buttonPanel.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
