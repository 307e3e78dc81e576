/*
 * Builds a WinForms list/detail maintenance screen: a header (title label and search-filter
 * workspace) sits above a split container whose two panels hold the list side (search results plus
 * add/edit/delete buttons) and the detail side (detail workspace plus enter/cancel buttons). The
 * base-class overrides expose each of these panels and workspaces to callers.
 * RestoreSplitterSettings loads a saved dock position and splitter distance for a view name, moves
 * the list and detail panels to the matching sides, and only then subscribes to SplitterMoved so
 * that later moves are saved. When a search filter view becomes active in the filter workspace,
 * its expansion offset is read from the work item's shared state.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.SetupView.SearchFilterControl;
using TelveTro.Common.Settings.Client;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace TelveTro.Common.Controls.SetupView
{
    /// <summary>
    /// User control for CWM Maintenance Form- List/Detail
    /// </summary>
    public class SetupView : SetupViewBase
    {
        #region Fields

        /// <summary>
        /// Created in RestoreSplitterSettings for the given view name; the SplitterMoved handler
        /// uses it, and that handler is only attached after this is assigned.
        /// </summary>
        private CommonSplitContainerSettings _splitContainerSettings;
        private int _lastSplitterDistance;
        /// <summary>
        /// Side the list panel is docked to; it stays at default(DockStyle), which is None, until
        /// RestoreSplitterSettings runs.
        /// </summary>
        private DockStyle _lastDockPosition;
        /// <summary>
        /// Captured in the constructor from Panel1MinSize, which InitializeComponent sets to 205,
        /// so the fallback distance is 205.
        /// </summary>
        private readonly int _defaultSplitterDistance;
        private IContainer components;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for this class.
        /// </summary>
        public SetupView()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because that is where the workspace is created.
            _searchFilterWorkspace.SmartPartActivated += SearchFilterWorkspace_SmartPartActivated;
            
            // Read here, before any swap or restore can change Panel1MinSize.
            _defaultSplitterDistance = _splitContainer.Panel1MinSize;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Docking title label
        /// </summary>
        public override OutlookNavPaneHeaderLabel ViewDockTextLabel
        {
            get { return _viewDockTextLabel; }
        }

        /// <summary>
        /// Gets the splitter control
        /// </summary>
        public override SplitContainer Splitter
        {
            get { return _splitContainer; }
        }

        /// <summary>
        /// Gets the top header panel
        /// </summary>
        public override Panel TopPanel
        {
            get { return _topPanel; }
        }

        /// <summary>
        /// Gets the panel containing the Search Results Control
        /// </summary>
        public override Panel ListPanel
        {
            get { return _listPanel; }
        }

        /// <summary>
        /// Gets the panel containing the Add/Edit/Delete Control
        /// </summary>
        public override Panel ListBottomPanel
        {
            get { return _listBottomPanel; }
        }

        /// <summary>
        /// Gets the panel containing the search results panel.
        /// </summary>
        public override Panel ListBorderPanel
        {
            get { return _listBorderPanel; }
        }

        /// <summary>
        /// Gets the panel containing the generic detail row.
        /// </summary>
        public override Panel DetailBorderPanel
        {
            get { return _detailBorderPanel; }
        }

        /// <summary>
        /// Gets the panel containing the detail control.
        /// </summary>
        public override Panel DetailPanel
        {
            get { return _detailPanel; }
        }

        /// <summary>
        /// The panel containing the detail workspace
        /// </summary>
        public override Panel DetailCenterPanel
        {
            get { return _detailCenterPanel; }
        }

        /// <summary>
        /// Gets the panel containing the enter/cancel row.
        /// </summary>
        public override Panel DetailBottomPanel
        {
            get { return _detailBottomPanel; }
        }

        /// <summary>
        /// Gets the workspace containing add/edit/delete buttons for the list O/P.
        /// </summary>
        public override CommonDeckWorkspace AddEditDeleteWorkspace
        {
            get { return _addEditDeleteWorkspace; }
        }

        /// <summary>
        /// Gets the workspace containing the enter/cancel buttons for the detail.
        /// </summary>
        public override CommonDeckWorkspace EnterCancelWorkspace
        {
            get { return _enterCancelWorkspace; }
        }

        /// <summary>
        /// Gets the workspace that displays the search results.
        /// </summary>
        public override CommonDeckWorkspace SearchResultsWorkspace
        {
            get { return _searchResultsWorkspace; }
        }

        /// <summary>
        /// Gets the workspace that displays the search filter.
        /// </summary>
        public override CommonDeckWorkspace SearchFilterWorkspace
        {
            get { return _searchFilterWorkspace; }
        }

        /// <summary>
        /// Gets the workspace that displays the selected item.
        /// </summary>
        public override CommonDeckWorkspace DetailWorkspace
        {
            get { return _detailWorkspace; }
        }
        #endregion

        /// <summary>
        /// When Panel1 is collapsed, no settings are loaded and no SplitterMoved handler is
        /// attached, so splitter moves are not saved for this view.
        /// </summary>
        public override void RestoreSplitterSettings(string viewName)
        {
            if (!Splitter.Panel1Collapsed)
            {
                _splitContainerSettings = new CommonSplitContainerSettings(viewName);
                if (_splitContainerSettings != null)
                {
                    SplitterSettings restoredSettings = _splitContainerSettings.Restore();
                    if (restoredSettings != null)
                    {
                        _lastDockPosition = restoredSettings.DockingPosition;
                        _lastSplitterDistance = restoredSettings.SplitPosition;
                    }
                    else
                    {
                        // With no saved settings, the list goes on the left at the current Panel1
                        // minimum size.
                        _lastDockPosition = DockStyle.Left;
                        _lastSplitterDistance = _splitContainer.Panel1MinSize;
                    }
                    // The panels and their minimum sizes are swapped before the distance is set,
                    // so SetSplitterDistance adjusts the minimum of the panel that now holds the
                    // list.
                    SwapControls(_lastDockPosition);
                    // Left or Right places the panels side by side (vertical splitter); Top or
                    // Bottom stacks them (horizontal splitter). This overrides any orientation set
                    // in SwapControls.
                    if (_lastDockPosition == DockStyle.Right || _lastDockPosition == DockStyle.Left)
                    {
                        _splitContainer.Orientation = Orientation.Vertical;
                    }
                    else
                    {
                        _splitContainer.Orientation = Orientation.Horizontal;
                    }
                    SetSplitterDistance(_lastSplitterDistance);
                    // Subscribed only after the restored distance is applied, so that assignment
                    // is not written back as a user move.
                    _splitContainer.SplitterMoved += Splitter_splitContainerMoved;
                }
            }
            else
            {
                _splitContainer.Panel1Collapsed = true;
            }

            base.RestoreSplitterSettings(viewName);
        }

        /// <summary>
        /// Each move saves the container's current state together with the dock position chosen at
        /// restore time.
        /// </summary>
        private void Splitter_splitContainerMoved(object sender, SplitterEventArgs e)
        {
            _splitContainerSettings.Save(_splitContainer, _lastDockPosition);
        }

        /// <summary>
        /// A negative distance falls back to the default (205) and also resets the stored distance.
        /// On the list's side, a minimum size larger than the requested distance is lowered first,
        /// so the assignment is not rejected for falling below it. Example: Left, distance 150,
        /// Panel1MinSize 205 gives Panel1MinSize 150, then SplitterDistance 150. With None or Fill,
        /// neither minimum is touched.
        /// </summary>
        private void SetSplitterDistance(int distance)
        {
            if (distance < 0)
            {
                distance = _defaultSplitterDistance;
                _lastSplitterDistance = _defaultSplitterDistance;
            }

            if (_lastDockPosition == DockStyle.Left || _lastDockPosition == DockStyle.Top)
            {
                if(_splitContainer.Panel1MinSize > distance) _splitContainer.Panel1MinSize = distance;
            }
            if (_lastDockPosition == DockStyle.Right || _lastDockPosition == DockStyle.Bottom)
            {
                if (_splitContainer.Panel2MinSize > distance) _splitContainer.Panel2MinSize = distance;
            }
            _splitContainer.SplitterDistance = distance;
        }

        /// <summary>
        /// Puts the list panel on the side named by newPosition. Nothing is moved when the target
        /// is Left or Top and the list is already in Panel1. Otherwise both panels are emptied and
        /// refilled, and the two minimum sizes are exchanged so that the list's minimum moves with
        /// it. Example: starting from 205/25, moving to Right leaves Panel1MinSize 25 and
        /// Panel2MinSize 205, with Panel2 fixed so it keeps its size when the control resizes.
        /// </summary>
        private void SwapControls(DockStyle newPosition)
        {
            if((newPosition != DockStyle.Left && newPosition != DockStyle.Top) 
                || !_splitContainer.Panel1.Contains(_listPanel))
            {
                // Removes the first child of each panel, which expects each panel to hold only the
                // list or detail panel.
                _splitContainer.Panel1.Controls.RemoveAt(0);
                _splitContainer.Panel2.Controls.RemoveAt(0);

                int swapping;

                if (newPosition == DockStyle.Right || newPosition == DockStyle.Bottom)
                {
                    _splitContainer.FixedPanel = FixedPanel.Panel2;

                    swapping = _splitContainer.Panel2MinSize;
                    _splitContainer.Panel2MinSize = _splitContainer.Panel1MinSize;
                    _splitContainer.Panel1MinSize = swapping;

                    _splitContainer.Panel2.Controls.Add(_listPanel);
                    _splitContainer.Panel1.Controls.Add(_detailPanel);

                }
                else
                {
                    _splitContainer.FixedPanel = FixedPanel.Panel1;

                    swapping = _splitContainer.Panel2MinSize;
                    _splitContainer.Panel2MinSize = _splitContainer.Panel1MinSize;
                    _splitContainer.Panel1MinSize = swapping;

                    _splitContainer.Panel1.Controls.Add(_listPanel);
                    _splitContainer.Panel2.Controls.Add(_detailPanel);
                }
            }
            else
            {
                // The list is already in Panel1; Top only needs the panels stacked.
                if (newPosition == DockStyle.Top) 
                    _splitContainer.Orientation = Orientation.Horizontal;
            }
        }
        
        /// <summary>
        /// The offset comes from the work item state under a topic key; a missing entry (null)
        /// falls back to 6. A stored value must be a boxed int or null, because any other type
        /// fails the cast.
        /// </summary>
        private void SearchFilterWorkspace_SmartPartActivated(object sender, WorkspaceEventArgs e)
        {
            SearchFilterView view = _searchFilterWorkspace.ActiveSmartPart as SearchFilterView;

            if (view != null)
            {
                int? result = (int?)WorkItem.State["topic://SearchFilterControl/searchfilterexpansionoffset"];

                view.ExpansionOffset = result ?? 6;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is released here; the base class handles the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree while layout is suspended. A one-column table holds the header
        /// in an auto-sized first row and the split container in a 100% second row. The list goes
        /// in Panel1 with a minimum size and splitter distance of 205, and the detail goes in
        /// Panel2. The later swap code relies on each split panel having exactly these single
        /// children.
        /// </summary>
        private void InitializeComponent()
        {
            _topPanel = new Panel();
            _searchFilterWorkspace = new CommonDeckWorkspace();
            _viewDockTextLabel = new OutlookNavPaneHeaderLabel();
            _listPanel = new Panel();
            _listBorderPanel = new Panel();
            _listCenterPanel = new Panel();
            _searchResultsWorkspace = new CommonDeckWorkspace();
            _listBottomPanel = new Panel();
            _addEditDeleteWorkspace = new CommonDeckWorkspace();
            _detailPanel = new Panel();
            _detailBorderPanel = new Panel();
            _detailCenterPanel = new Panel();
            _detailWorkspace = new CommonDeckWorkspace();
            _detailBottomPanel = new Panel();
            _enterCancelWorkspace = new CommonDeckWorkspace();
            _tableLayoutPanel = new TableLayoutPanel();
            _splitContainer = new SplitContainer();
            _topPanel.SuspendLayout();
            _listPanel.SuspendLayout();
            _listBorderPanel.SuspendLayout();
            _listCenterPanel.SuspendLayout();
            _listBottomPanel.SuspendLayout();
            _detailPanel.SuspendLayout();
            _detailBorderPanel.SuspendLayout();
            _detailCenterPanel.SuspendLayout();
            _detailBottomPanel.SuspendLayout();
            _tableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)(_splitContainer)).BeginInit();
            _splitContainer.Panel1.SuspendLayout();
            _splitContainer.Panel2.SuspendLayout();
            _splitContainer.SuspendLayout();
            SuspendLayout();
            // 
            // _topPanel
            // 
            _topPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _topPanel.Controls.Add(_searchFilterWorkspace);
            _topPanel.Controls.Add(_viewDockTextLabel);
            _topPanel.Location = new System.Drawing.Point(0, 0);
            _topPanel.Margin = new Padding(0);
            _topPanel.Name = "_topPanel";
            _topPanel.Size = new System.Drawing.Size(842, 58);
            _topPanel.TabIndex = 0;
            // 
            // _searchFilterWorkspace
            // 
            _searchFilterWorkspace.CurrentSmartPart = null;
            _searchFilterWorkspace.Dock = DockStyle.Fill;
            _searchFilterWorkspace.Location = new System.Drawing.Point(0, 26);
            _searchFilterWorkspace.Name = "_searchFilterWorkspace";
            _searchFilterWorkspace.Size = new System.Drawing.Size(842, 32);
            _searchFilterWorkspace.TabIndex = 1;
            _searchFilterWorkspace.TabStop = false;
            _searchFilterWorkspace.Text = "SearchFilterWorkspace";
            // 
            // _viewDockTextLabel
            // 
            _viewDockTextLabel.Dock = DockStyle.Top;
            _viewDockTextLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _viewDockTextLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            _viewDockTextLabel.Location = new System.Drawing.Point(0, 0);
            _viewDockTextLabel.Margin = new Padding(0);
            _viewDockTextLabel.Name = "_viewDockTextLabel";
            _viewDockTextLabel.Size = new System.Drawing.Size(842, 26);
            _viewDockTextLabel.TabIndex = 0;
            _viewDockTextLabel.TabStop = false;
            // 
            // _listPanel
            // 
            _listPanel.Controls.Add(_listBorderPanel);
            _listPanel.Controls.Add(_listBottomPanel);
            _listPanel.Dock = DockStyle.Fill;
            _listPanel.Location = new System.Drawing.Point(0, 0);
            _listPanel.Margin = new Padding(0);
            _listPanel.MinimumSize = new System.Drawing.Size(196, 0);
            _listPanel.Name = "_listPanel";
            _listPanel.Size = new System.Drawing.Size(205, 734);
            _listPanel.TabIndex = 1;
            // 
            // _listBorderPanel
            // 
            _listBorderPanel.Controls.Add(_listCenterPanel);
            _listBorderPanel.Dock = DockStyle.Fill;
            _listBorderPanel.Location = new System.Drawing.Point(0, 0);
            _listBorderPanel.Name = "_listBorderPanel";
            _listBorderPanel.Padding = new Padding(1);
            _listBorderPanel.Size = new System.Drawing.Size(205, 702);
            _listBorderPanel.TabIndex = 0;
            // 
            // _listCenterPanel
            // 
            _listCenterPanel.Controls.Add(_searchResultsWorkspace);
            _listCenterPanel.Dock = DockStyle.Fill;
            _listCenterPanel.Location = new System.Drawing.Point(1, 1);
            _listCenterPanel.Name = "_listCenterPanel";
            _listCenterPanel.Size = new System.Drawing.Size(203, 700);
            _listCenterPanel.TabIndex = 0;
            // 
            // _searchResultsWorkspace
            // 
            _searchResultsWorkspace.CurrentSmartPart = null;
            _searchResultsWorkspace.Dock = DockStyle.Fill;
            _searchResultsWorkspace.Location = new System.Drawing.Point(0, 0);
            _searchResultsWorkspace.Name = "_searchResultsWorkspace";
            _searchResultsWorkspace.Size = new System.Drawing.Size(203, 700);
            _searchResultsWorkspace.TabIndex = 0;
            _searchResultsWorkspace.TabStop = false;
            _searchResultsWorkspace.Text = "SearchResultsWorkspace";
            // 
            // _listBottomPanel
            // 
            _listBottomPanel.Controls.Add(_addEditDeleteWorkspace);
            _listBottomPanel.Dock = DockStyle.Bottom;
            _listBottomPanel.Location = new System.Drawing.Point(0, 702);
            _listBottomPanel.Name = "_listBottomPanel";
            _listBottomPanel.Size = new System.Drawing.Size(205, 32);
            _listBottomPanel.TabIndex = 1;
            // 
            // _addEditDeleteWorkspace
            // 
            _addEditDeleteWorkspace.CurrentSmartPart = null;
            _addEditDeleteWorkspace.Dock = DockStyle.Fill;
            _addEditDeleteWorkspace.Location = new System.Drawing.Point(0, 0);
            _addEditDeleteWorkspace.Name = "_addEditDeleteWorkspace";
            _addEditDeleteWorkspace.Size = new System.Drawing.Size(205, 32);
            _addEditDeleteWorkspace.TabIndex = 0;
            _addEditDeleteWorkspace.TabStop = false;
            _addEditDeleteWorkspace.Text = "AddEditDeleteWorkspace";
            // 
            // _detailPanel
            // 
            _detailPanel.Controls.Add(_detailBorderPanel);
            _detailPanel.Controls.Add(_detailBottomPanel);
            _detailPanel.Dock = DockStyle.Fill;
            _detailPanel.Location = new System.Drawing.Point(0, 0);
            _detailPanel.Name = "_detailPanel";
            _detailPanel.Padding = new Padding(0, 0, 4, 0);
            _detailPanel.Size = new System.Drawing.Size(633, 734);
            _detailPanel.TabIndex = 3;
            // 
            // _detailBorderPanel
            // 
            _detailBorderPanel.Controls.Add(_detailCenterPanel);
            _detailBorderPanel.Dock = DockStyle.Fill;
            _detailBorderPanel.Location = new System.Drawing.Point(0, 0);
            _detailBorderPanel.Name = "_detailBorderPanel";
            _detailBorderPanel.Padding = new Padding(1);
            _detailBorderPanel.Size = new System.Drawing.Size(629, 702);
            _detailBorderPanel.TabIndex = 0;
            // 
            // _detailCenterPanel
            // 
            _detailCenterPanel.Controls.Add(_detailWorkspace);
            _detailCenterPanel.Dock = DockStyle.Fill;
            _detailCenterPanel.Location = new System.Drawing.Point(1, 1);
            _detailCenterPanel.Name = "_detailCenterPanel";
            _detailCenterPanel.Padding = new Padding(5);
            _detailCenterPanel.Size = new System.Drawing.Size(627, 700);
            _detailCenterPanel.TabIndex = 0;
            // 
            // _detailWorkspace
            // 
            _detailWorkspace.CurrentSmartPart = null;
            _detailWorkspace.Dock = DockStyle.Fill;
            _detailWorkspace.Location = new System.Drawing.Point(5, 5);
            _detailWorkspace.Name = "_detailWorkspace";
            _detailWorkspace.Size = new System.Drawing.Size(617, 690);
            _detailWorkspace.TabIndex = 0;
            _detailWorkspace.TabStop = false;
            _detailWorkspace.Text = "DetailWorkspace";
            // 
            // _detailBottomPanel
            // 
            _detailBottomPanel.Controls.Add(_enterCancelWorkspace);
            _detailBottomPanel.Dock = DockStyle.Bottom;
            _detailBottomPanel.Location = new System.Drawing.Point(0, 702);
            _detailBottomPanel.Name = "_detailBottomPanel";
            _detailBottomPanel.Size = new System.Drawing.Size(629, 32);
            _detailBottomPanel.TabIndex = 1;
            // 
            // _enterCancelWorkspace
            // 
            _enterCancelWorkspace.CurrentSmartPart = null;
            _enterCancelWorkspace.Dock = DockStyle.Fill;
            _enterCancelWorkspace.Location = new System.Drawing.Point(0, 0);
            _enterCancelWorkspace.Name = "_enterCancelWorkspace";
            _enterCancelWorkspace.Size = new System.Drawing.Size(629, 32);
            _enterCancelWorkspace.TabIndex = 0;
            _enterCancelWorkspace.TabStop = false;
            _enterCancelWorkspace.Text = "EnterCancelWorkspace";
            // 
            // _tableLayoutPanel
            // 
            _tableLayoutPanel.ColumnCount = 1;
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _tableLayoutPanel.Controls.Add(_splitContainer, 0, 1);
            _tableLayoutPanel.Controls.Add(_topPanel, 0, 0);
            _tableLayoutPanel.Dock = DockStyle.Fill;
            _tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            _tableLayoutPanel.Margin = new Padding(0);
            _tableLayoutPanel.Name = "_tableLayoutPanel";
            _tableLayoutPanel.RowCount = 2;
            _tableLayoutPanel.RowStyles.Add(new RowStyle());
            _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _tableLayoutPanel.Size = new System.Drawing.Size(842, 792);
            _tableLayoutPanel.TabIndex = 4;
            // 
            // _splitContainer
            // 
            _splitContainer.Dock = DockStyle.Fill;
            _splitContainer.Location = new System.Drawing.Point(0, 58);
            _splitContainer.Margin = new Padding(0);
            _splitContainer.Name = "_splitContainer";
            // 
            // _splitContainer.Panel1
            // 
            _splitContainer.Panel1.Controls.Add(_listPanel);
            _splitContainer.Panel1MinSize = 205;
            // 
            // _splitContainer.Panel2
            // 
            _splitContainer.Panel2.Controls.Add(_detailPanel);
            _splitContainer.Size = new System.Drawing.Size(842, 734);
            _splitContainer.SplitterDistance = 205;
            _splitContainer.TabIndex = 5;
            // 
            // SetupView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_tableLayoutPanel);
            Name = "SetupView";
            Size = new System.Drawing.Size(842, 792);
            _topPanel.ResumeLayout(false);
            _listPanel.ResumeLayout(false);
            _listBorderPanel.ResumeLayout(false);
            _listCenterPanel.ResumeLayout(false);
            _listBottomPanel.ResumeLayout(false);
            _detailPanel.ResumeLayout(false);
            _detailBorderPanel.ResumeLayout(false);
            _detailCenterPanel.ResumeLayout(false);
            _detailBottomPanel.ResumeLayout(false);
            _tableLayoutPanel.ResumeLayout(false);
            _splitContainer.Panel1.ResumeLayout(false);
            _splitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(_splitContainer)).EndInit();
            _splitContainer.ResumeLayout(false);
            ResumeLayout(false);

        }

        #region Protected Members

        /// <summary>
        /// Search results workspace.
        /// </summary>
        [CLSCompliant(false)]
        protected CommonDeckWorkspace _searchResultsWorkspace;

        /// <summary>
        /// Selected item workspace.
        /// </summary>
        [CLSCompliant(false)]
        protected CommonDeckWorkspace _detailWorkspace;

        /// <summary>
        /// Search filter control.
        /// </summary>
        [CLSCompliant(false)]
        protected CommonDeckWorkspace _searchFilterWorkspace;

        /// <summary>
        /// Smart part containing the edit buttons.
        /// </summary>
        [CLSCompliant(false)]
        protected CommonDeckWorkspace _addEditDeleteWorkspace;

        /// <summary>
        /// Smart part containing the enter/cancel buttons.
        /// </summary>
        [CLSCompliant(false)]
        protected CommonDeckWorkspace _enterCancelWorkspace;

        /// <summary>
        /// Heading label.
        /// </summary>
        [CLSCompliant(false)]
        protected OutlookNavPaneHeaderLabel _viewDockTextLabel;

        /// <summary>
        /// Header Container
        /// </summary>
        [CLSCompliant(false)]
        protected Panel _topPanel;

        /// <summary>
        /// List Container
        /// </summary>
        [CLSCompliant(false)]
        protected Panel _listPanel;

        /// <summary>
        /// Search Results Border
        /// </summary>
        [CLSCompliant(false)]
        protected Panel _listBorderPanel;

        /// <summary>
        /// Search Results Container
        /// </summary>
        [CLSCompliant(false)]
        protected Panel _listCenterPanel;

        /// <summary>
        /// Add/Edit/Delete Container
        /// </summary>
        [CLSCompliant(false)]
        protected Panel _listBottomPanel;

        /// <summary>
        /// Detail Container
        /// </summary>
        [CLSCompliant(false)]
        protected Panel _detailPanel;

        /// <summary>
        /// Generic Row Border
        /// </summary>
        [CLSCompliant(false)]
        protected Panel _detailBorderPanel;

        /// <summary>
        /// Update Cancel Component Container
        /// </summary>
        [CLSCompliant(false)]
        protected Panel _detailBottomPanel;

        /// <summary>
        /// Detail Workspace Container
        /// </summary>
        [CLSCompliant(false)]
        protected Panel _detailCenterPanel;

        #endregion


        /// <summary>
        /// Two-row host that keeps the header above the split container.
        /// </summary>
        private TableLayoutPanel _tableLayoutPanel;
        /// <summary>
        /// Its Panel1 and Panel2 contents are swapped by SwapControls, so the list is not always in
        /// Panel1.
        /// </summary>
        private SplitContainer _splitContainer;
    }
}
