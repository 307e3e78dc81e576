namespace TelveTro.Practice.Reports.Design
{
    using Infragistics.Win;
    using Infragistics.Win.UltraWinDock;

    [TelveTro.Common.Controls.IUI.Screen("Custom Formats Screen", typeof(CustomFormatLinkInfo), "tbd")]
    public partial class CustomFormatScreen
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel _centerPanel;
        private System.Windows.Forms.Panel _customFormatsDockingPanel;
        private System.Windows.Forms.Panel _customFormatsPanel;
        private System.Windows.Forms.Panel _customFormatDesignerBorderPanel;
        private System.Windows.Forms.Panel _customFormatDesignerPanel;
        private LayoutDesigner _layoutDesigner;
        private Infragistics.Win.UltraWinTree.UltraTree _customFormatsUltraTree;
        private System.Windows.Forms.ContextMenu _treeContextMenu;
        private System.Windows.Forms.MenuItem _addInvoiceMenuItem;
        private System.Windows.Forms.MenuItem _addStatementMenuItem;
        private System.Windows.Forms.MenuItem _addCustomReportMenuItem;
        private System.Windows.Forms.MenuItem _addCustomMailingMenuItem;
        private System.Windows.Forms.MenuItem _copyMenuItem;
        private System.Windows.Forms.MenuItem _editMenuItem;
        private System.Windows.Forms.MenuItem _deleteMenuItem;
        private System.Windows.Forms.MenuItem _restoreMenuItem;
        private System.Windows.Forms.Panel _splitContainerDockingPanel;
        private System.Windows.Forms.SplitContainer _splitContainer;
        private DesignerFieldSelectionTree _fieldSelectionTree;
        private TelveTro.Common.Controls.CaptionLabel _propertyLabel;
        private System.Windows.Forms.PropertyGrid _propertyGrid;
        private UltraDockManager _ultraDockManager;
        private UnpinnedTabArea _PracticeScreenBaseUnpinnedTabAreaLeft;
        private UnpinnedTabArea _PracticeScreenBaseUnpinnedTabAreaRight;
        private UnpinnedTabArea _PracticeScreenBaseUnpinnedTabAreaTop;
        private UnpinnedTabArea _PracticeScreenBaseUnpinnedTabAreaBottom;
        private AutoHideControl _PracticeScreenBaseAutoHideControl;
        private WindowDockingArea windowDockingArea1;
        private DockableWindow dockableWindow1;
        private WindowDockingArea windowDockingArea2;
        private DockableWindow dockableWindow2;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedLeft, new System.Guid("fee98f33-f805-4290-8a8d-26c4427a1302"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("bd9f1033-3843-4af1-a69d-627ac5357328"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("fee98f33-f805-4290-8a8d-26c4427a1302"), -1);
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane2 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedRight, new System.Guid("02f17c74-a1fe-4a06-8957-ffa4147189a0"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane2 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("626d6e74-6e5b-4588-b0f5-6a4d681a3bc5"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("02f17c74-a1fe-4a06-8957-ffa4147189a0"), -1);
            _customFormatsDockingPanel = new System.Windows.Forms.Panel();
            _customFormatsPanel = new System.Windows.Forms.Panel();
            _customFormatsUltraTree = new Infragistics.Win.UltraWinTree.UltraTree();
            _treeContextMenu = new System.Windows.Forms.ContextMenu();
            _addInvoiceMenuItem = new System.Windows.Forms.MenuItem();
            _addStatementMenuItem = new System.Windows.Forms.MenuItem();
            _addCustomReportMenuItem = new System.Windows.Forms.MenuItem();
            _addCustomMailingMenuItem = new System.Windows.Forms.MenuItem();
            _copyMenuItem = new System.Windows.Forms.MenuItem();
            _editMenuItem = new System.Windows.Forms.MenuItem();
            _deleteMenuItem = new System.Windows.Forms.MenuItem();
            _restoreMenuItem = new System.Windows.Forms.MenuItem();
            _splitContainerDockingPanel = new System.Windows.Forms.Panel();
            _splitContainer = new System.Windows.Forms.SplitContainer();
            _fieldSelectionTree = new DesignerFieldSelectionTree();
            _propertyGrid = new System.Windows.Forms.PropertyGrid();
            _propertyLabel = new TelveTro.Common.Controls.CaptionLabel();
            _centerPanel = new System.Windows.Forms.Panel();
            _customFormatDesignerBorderPanel = new System.Windows.Forms.Panel();
            _customFormatDesignerPanel = new System.Windows.Forms.Panel();
            _layoutDesigner = new LayoutDesigner();
            _ultraDockManager = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            _PracticeScreenBaseUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            _PracticeScreenBaseUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            _PracticeScreenBaseUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            _PracticeScreenBaseUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            _PracticeScreenBaseAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.windowDockingArea1 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.dockableWindow2 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.windowDockingArea2 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            _customFormatsDockingPanel.SuspendLayout();
            _customFormatsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_customFormatsUltraTree)).BeginInit();
            _splitContainerDockingPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_splitContainer)).BeginInit();
            _splitContainer.Panel1.SuspendLayout();
            _splitContainer.Panel2.SuspendLayout();
            _splitContainer.SuspendLayout();
            _centerPanel.SuspendLayout();
            _customFormatDesignerBorderPanel.SuspendLayout();
            _customFormatDesignerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_ultraDockManager)).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _customFormatsDockingPanel
            // 
            _customFormatsDockingPanel.Controls.Add(_customFormatsPanel);
            _customFormatsDockingPanel.Dock = System.Windows.Forms.DockStyle.Left;
            _customFormatsDockingPanel.Location = new System.Drawing.Point(1, 22);
            _customFormatsDockingPanel.Name = "_customFormatsDockingPanel";
            _customFormatsDockingPanel.Size = new System.Drawing.Size(169, 481);
            _customFormatsDockingPanel.TabIndex = 0;
            // 
            // _customFormatsPanel
            // 
            _customFormatsPanel.Controls.Add(_customFormatsUltraTree);
            _customFormatsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _customFormatsPanel.Location = new System.Drawing.Point(0, 0);
            _customFormatsPanel.Name = "_customFormatsPanel";
            _customFormatsPanel.Size = new System.Drawing.Size(169, 481);
            _customFormatsPanel.TabIndex = 0;
            // 
            // _customFormatsUltraTree
            // 
            _customFormatsUltraTree.ContextMenu = _treeContextMenu;
            _customFormatsUltraTree.Dock = System.Windows.Forms.DockStyle.Fill;
            _customFormatsUltraTree.Location = new System.Drawing.Point(0, 0);
            _customFormatsUltraTree.Name = "_customFormatsUltraTree";
            _customFormatsUltraTree.Size = new System.Drawing.Size(169, 481);
            _customFormatsUltraTree.TabIndex = 0;
            _customFormatsUltraTree.DoubleClick += new System.EventHandler(this.CustomFormats_DoubleClick);
            // 
            // _treeContextMenu
            // 
            _treeContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            _addInvoiceMenuItem,
            _addStatementMenuItem,
            _addCustomReportMenuItem,
            _addCustomMailingMenuItem,
            _copyMenuItem,
            _editMenuItem,
            _deleteMenuItem,
            _restoreMenuItem});
            _treeContextMenu.Popup += new System.EventHandler(this.ContextMenu_Popup);
            // 
            // _addInvoiceMenuItem
            // 
            _addInvoiceMenuItem.Index = 0;
            _addInvoiceMenuItem.Text = "";
            _addInvoiceMenuItem.Click += new System.EventHandler(this.AddInvoice_Click);
            // 
            // _addStatementMenuItem
            // 
            _addStatementMenuItem.Index = 1;
            _addStatementMenuItem.Text = "";
            _addStatementMenuItem.Click += new System.EventHandler(this.AddStatement_Click);
            // 
            // _addCustomReportMenuItem
            // 
            _addCustomReportMenuItem.Index = 2;
            _addCustomReportMenuItem.Text = "";
            _addCustomReportMenuItem.Click += new System.EventHandler(this.AddReport_Click);
            // 
            // _addCustomMailingMenuItem
            // 
            _addCustomMailingMenuItem.Index = 3;
            _addCustomMailingMenuItem.Text = "";
            _addCustomMailingMenuItem.Click += new System.EventHandler(this.AddMailing_Click);
            // 
            // _copyMenuItem
            // 
            _copyMenuItem.Index = 4;
            _copyMenuItem.Text = "";
            _copyMenuItem.Click += new System.EventHandler(this.Copy_Click);
            // 
            // _editMenuItem
            // 
            _editMenuItem.Index = 5;
            _editMenuItem.Text = "";
            _editMenuItem.Click += new System.EventHandler(this.Edit_Click);
            // 
            // _deleteMenuItem
            // 
            _deleteMenuItem.Index = 6;
            _deleteMenuItem.Text = "";
            _deleteMenuItem.Click += new System.EventHandler(this.Delete_Click);
            // 
            // _restoreMenuItem
            // 
            _restoreMenuItem.Index = 7;
            _restoreMenuItem.Text = "";
            _restoreMenuItem.Click += new System.EventHandler(this.Restore_Click);
            // 
            // _splitContainerDockingPanel
            // 
            _splitContainerDockingPanel.Controls.Add(_splitContainer);
            _splitContainerDockingPanel.Dock = System.Windows.Forms.DockStyle.Right;
            _splitContainerDockingPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _splitContainerDockingPanel.Location = new System.Drawing.Point(1, 22);
            _splitContainerDockingPanel.Name = "_splitContainerDockingPanel";
            _splitContainerDockingPanel.Size = new System.Drawing.Size(188, 481);
            _splitContainerDockingPanel.TabIndex = 3;
            // 
            // _splitContainer
            // 
            _splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            _splitContainer.Location = new System.Drawing.Point(0, 0);
            _splitContainer.Name = "_splitContainer";
            _splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _splitContainer.Panel1
            // 
            _splitContainer.Panel1.Controls.Add(_fieldSelectionTree);
            // 
            // _splitContainer.Panel2
            // 
            _splitContainer.Panel2.Controls.Add(_propertyGrid);
            _splitContainer.Panel2.Controls.Add(_propertyLabel);
            _splitContainer.Size = new System.Drawing.Size(188, 481);
            _splitContainer.SplitterDistance = 197;
            _splitContainer.TabIndex = 0;
            _splitContainer.TabStop = false;
            // 
            // _fieldSelectionTree
            // 
            _fieldSelectionTree.Dock = System.Windows.Forms.DockStyle.Fill;
            _fieldSelectionTree.Location = new System.Drawing.Point(0, 0);
            _fieldSelectionTree.Name = "_fieldSelectionTree";
            _fieldSelectionTree.Size = new System.Drawing.Size(188, 197);
            _fieldSelectionTree.TabIndex = 0;
            // 
            // _propertyGrid
            // 
            _propertyGrid.Cursor = System.Windows.Forms.Cursors.HSplit;
            _propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            _propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            _propertyGrid.Location = new System.Drawing.Point(0, 16);
            _propertyGrid.Name = "_propertyGrid";
            _propertyGrid.Size = new System.Drawing.Size(188, 264);
            _propertyGrid.TabIndex = 1;
            _propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.PropertyGrid_PropertyValueChanged);
            // 
            // _propertyLabel
            // 
            _propertyLabel.AddColon = false;
            _propertyLabel.Dock = System.Windows.Forms.DockStyle.Top;
            _propertyLabel.Location = new System.Drawing.Point(0, 0);
            _propertyLabel.Name = "_propertyLabel";
            _propertyLabel.Size = new System.Drawing.Size(188, 16);
            _propertyLabel.TabIndex = 0;
            // 
            // _centerPanel
            // 
            _centerPanel.Controls.Add(_customFormatDesignerBorderPanel);
            _centerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _centerPanel.Location = new System.Drawing.Point(176, 0);
            _centerPanel.Name = "_centerPanel";
            _centerPanel.Padding = new System.Windows.Forms.Padding(0, 0, 4, 4);
            _centerPanel.Size = new System.Drawing.Size(389, 504);
            _centerPanel.TabIndex = 0;
            // 
            // _customFormatDesignerBorderPanel
            // 
            _customFormatDesignerBorderPanel.Controls.Add(_customFormatDesignerPanel);
            _customFormatDesignerBorderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _customFormatDesignerBorderPanel.Location = new System.Drawing.Point(0, 0);
            _customFormatDesignerBorderPanel.Name = "_customFormatDesignerBorderPanel";
            _customFormatDesignerBorderPanel.Padding = new System.Windows.Forms.Padding(1);
            _customFormatDesignerBorderPanel.Size = new System.Drawing.Size(385, 500);
            _customFormatDesignerBorderPanel.TabIndex = 1;
            // 
            // _customFormatDesignerPanel
            // 
            _customFormatDesignerPanel.Controls.Add(_layoutDesigner);
            _customFormatDesignerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _customFormatDesignerPanel.Location = new System.Drawing.Point(1, 1);
            _customFormatDesignerPanel.Name = "_customFormatDesignerPanel";
            _customFormatDesignerPanel.Padding = new System.Windows.Forms.Padding(4);
            _customFormatDesignerPanel.Size = new System.Drawing.Size(383, 498);
            _customFormatDesignerPanel.TabIndex = 1;
            // 
            // _layoutDesigner
            // 
            _layoutDesigner.BackColor = System.Drawing.Color.FromArgb(251, 250, 247);
            _layoutDesigner.Dock = System.Windows.Forms.DockStyle.Fill;
            _layoutDesigner.Location = new System.Drawing.Point(4, 4);
            _layoutDesigner.Name = "_layoutDesigner";
            _layoutDesigner.Size = new System.Drawing.Size(375, 490);
            _layoutDesigner.TabIndex = 0;
            // 
            // _ultraDockManager
            // 
            _ultraDockManager.CompressUnpinnedTabs = false;
            _ultraDockManager.DefaultPaneSettings.AllowClose = Infragistics.Win.DefaultableBoolean.False;
            appearance1.BackColor = System.Drawing.SystemColors.ControlDark;
            appearance1.FontData.BoldAsString = "True";
            appearance1.FontData.SizeInPoints = 12F;
            appearance1.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            _ultraDockManager.DefaultPaneSettings.CaptionAppearance = appearance1;
            dockAreaPane1.DockedBefore = new System.Guid("02f17c74-a1fe-4a06-8957-ffa4147189a0");
            dockableControlPane1.Control = _customFormatsDockingPanel;
            dockableControlPane1.FlyoutSize = new System.Drawing.Size(171, -1);
            dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(0, 0, 152, 500);
            dockableControlPane1.Settings.PaddingBottom = 1;
            dockableControlPane1.Settings.PaddingLeft = 1;
            dockableControlPane1.Settings.PaddingRight = 1;
            dockableControlPane1.Settings.PaddingTop = 1;
            dockableControlPane1.Settings.ShowCaption = Infragistics.Win.DefaultableBoolean.True;
            dockableControlPane1.Size = new System.Drawing.Size(100, 100);
            dockAreaPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1});
            dockAreaPane1.Size = new System.Drawing.Size(171, 504);
            dockableControlPane2.Control = _splitContainerDockingPanel;
            dockableControlPane2.OriginalControlBounds = new System.Drawing.Rectangle(380, 0, 200, 500);
            dockableControlPane2.Settings.PaddingBottom = 1;
            dockableControlPane2.Settings.PaddingLeft = 1;
            dockableControlPane2.Settings.PaddingRight = 1;
            dockableControlPane2.Settings.PaddingTop = 1;
            dockableControlPane2.Size = new System.Drawing.Size(100, 100);
            dockAreaPane2.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane2});
            dockAreaPane2.Size = new System.Drawing.Size(190, 504);
            _ultraDockManager.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane1,
            dockAreaPane2});
            _ultraDockManager.HostControl = this;
            _ultraDockManager.ShowCloseButton = false;
            // 
            // _PracticeScreenBaseUnpinnedTabAreaLeft
            // 
            _PracticeScreenBaseUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            _PracticeScreenBaseUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _PracticeScreenBaseUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 0);
            _PracticeScreenBaseUnpinnedTabAreaLeft.Name = "_PracticeScreenBaseUnpinnedTabAreaLeft";
            _PracticeScreenBaseUnpinnedTabAreaLeft.Owner = _ultraDockManager;
            _PracticeScreenBaseUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 504);
            _PracticeScreenBaseUnpinnedTabAreaLeft.TabIndex = 1;
            // 
            // _PracticeScreenBaseUnpinnedTabAreaRight
            // 
            _PracticeScreenBaseUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            _PracticeScreenBaseUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _PracticeScreenBaseUnpinnedTabAreaRight.Location = new System.Drawing.Point(760, 0);
            _PracticeScreenBaseUnpinnedTabAreaRight.Name = "_PracticeScreenBaseUnpinnedTabAreaRight";
            _PracticeScreenBaseUnpinnedTabAreaRight.Owner = _ultraDockManager;
            _PracticeScreenBaseUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 504);
            _PracticeScreenBaseUnpinnedTabAreaRight.TabIndex = 2;
            // 
            // _PracticeScreenBaseUnpinnedTabAreaTop
            // 
            _PracticeScreenBaseUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            _PracticeScreenBaseUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _PracticeScreenBaseUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 0);
            _PracticeScreenBaseUnpinnedTabAreaTop.Name = "_PracticeScreenBaseUnpinnedTabAreaTop";
            _PracticeScreenBaseUnpinnedTabAreaTop.Owner = _ultraDockManager;
            _PracticeScreenBaseUnpinnedTabAreaTop.Size = new System.Drawing.Size(760, 0);
            _PracticeScreenBaseUnpinnedTabAreaTop.TabIndex = 3;
            // 
            // _PracticeScreenBaseUnpinnedTabAreaBottom
            // 
            _PracticeScreenBaseUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            _PracticeScreenBaseUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _PracticeScreenBaseUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 504);
            _PracticeScreenBaseUnpinnedTabAreaBottom.Name = "_PracticeScreenBaseUnpinnedTabAreaBottom";
            _PracticeScreenBaseUnpinnedTabAreaBottom.Owner = _ultraDockManager;
            _PracticeScreenBaseUnpinnedTabAreaBottom.Size = new System.Drawing.Size(760, 0);
            _PracticeScreenBaseUnpinnedTabAreaBottom.TabIndex = 4;
            // 
            // _PracticeScreenBaseAutoHideControl
            // 
            _PracticeScreenBaseAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _PracticeScreenBaseAutoHideControl.Location = new System.Drawing.Point(0, 0);
            _PracticeScreenBaseAutoHideControl.Name = "_PracticeScreenBaseAutoHideControl";
            _PracticeScreenBaseAutoHideControl.Owner = _ultraDockManager;
            _PracticeScreenBaseAutoHideControl.Size = new System.Drawing.Size(16, 504);
            _PracticeScreenBaseAutoHideControl.TabIndex = 5;
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Controls.Add(this.dockableWindow2);
            this.windowDockingArea1.Dock = System.Windows.Forms.DockStyle.Left;
            this.windowDockingArea1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.windowDockingArea1.Location = new System.Drawing.Point(0, 0);
            this.windowDockingArea1.Name = "windowDockingArea1";
            this.windowDockingArea1.Owner = _ultraDockManager;
            this.windowDockingArea1.Size = new System.Drawing.Size(176, 504);
            this.windowDockingArea1.TabIndex = 6;
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Controls.Add(this._customFormatsDockingPanel);
            this.dockableWindow2.Location = new System.Drawing.Point(0, 0);
            this.dockableWindow2.Name = "dockableWindow2";
            this.dockableWindow2.Owner = _ultraDockManager;
            this.dockableWindow2.Size = new System.Drawing.Size(171, 504);
            this.dockableWindow2.TabIndex = 8;
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Controls.Add(this._splitContainerDockingPanel);
            this.dockableWindow1.Location = new System.Drawing.Point(5, 0);
            this.dockableWindow1.Name = "dockableWindow1";
            this.dockableWindow1.Owner = _ultraDockManager;
            this.dockableWindow1.Size = new System.Drawing.Size(190, 504);
            this.dockableWindow1.TabIndex = 9;
            // 
            // windowDockingArea2
            // 
            this.windowDockingArea2.Controls.Add(this.dockableWindow1);
            this.windowDockingArea2.Dock = System.Windows.Forms.DockStyle.Right;
            this.windowDockingArea2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.windowDockingArea2.Location = new System.Drawing.Point(565, 0);
            this.windowDockingArea2.Name = "windowDockingArea2";
            this.windowDockingArea2.Owner = _ultraDockManager;
            this.windowDockingArea2.Size = new System.Drawing.Size(195, 504);
            this.windowDockingArea2.TabIndex = 7;
            // 
            // CustomFormatScreen
            // 
            this.Controls.Add(_PracticeScreenBaseAutoHideControl);
            this.Controls.Add(_centerPanel);
            this.Controls.Add(this.windowDockingArea2);
            this.Controls.Add(this.windowDockingArea1);
            this.Controls.Add(_PracticeScreenBaseUnpinnedTabAreaTop);
            this.Controls.Add(_PracticeScreenBaseUnpinnedTabAreaBottom);
            this.Controls.Add(_PracticeScreenBaseUnpinnedTabAreaLeft);
            this.Controls.Add(_PracticeScreenBaseUnpinnedTabAreaRight);
            this.Name = "CustomFormatScreen";
            this.Size = new System.Drawing.Size(760, 504);
            _customFormatsDockingPanel.ResumeLayout(false);
            _customFormatsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(_customFormatsUltraTree)).EndInit();
            _splitContainerDockingPanel.ResumeLayout(false);
            _splitContainer.Panel1.ResumeLayout(false);
            _splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(_splitContainer)).EndInit();
            _splitContainer.ResumeLayout(false);
            _centerPanel.ResumeLayout(false);
            _customFormatDesignerBorderPanel.ResumeLayout(false);
            _customFormatDesignerPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(_ultraDockManager)).EndInit();
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow2.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.windowDockingArea2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            lock (this)
            {
                if (_isDisposed)
                {
                    return;
                }
                try
                {
                    if (disposing)
                    {
                        if (this.components != null)
                        {
                            this.components.Dispose();
                        }

                        Infragistics.Win.XPThemes.ThemeChanged -= this.XPThemes_ThemeChanged;

                        _previewCustomFormatManager.Dispose();
                    }
                    return;
                }
                finally
                {
                    base.Dispose(disposing);
                    _isDisposed = true;
                }
            }
        }

        #endregion
    }
}
