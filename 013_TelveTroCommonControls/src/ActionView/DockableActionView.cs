/*
 * Builds an action view with a title label at the top, a two-row table holding the top deck
 * workspace and the detail workspace, and a bottom deck workspace hosted in a dock pane managed by
 * an UltraDockManager. The constructor builds the designer layout first and then replaces the dock
 * manager's default pane settings. InitLayout restores the dock layout saved for the WorkItem's
 * runtime type. Every dock change, dock-state toggle and splitter drag saves it back under the
 * same key. The bottom-workspace properties all act on the pane that wraps _dockableBottomPanel.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls.CommonShell;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI.SmartParts;
using TelveTro.Common.Settings.Client;

#endregion

namespace TelveTro.Common.Controls.ActionView
{
    public class DockableActionView : ActionViewBase
    {
        #region Class Members

        #region Design Time

        /// <summary>
        /// Owns the dock manager created in InitializeComponent and is disposed in Dispose, which
        /// releases the dock manager with it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        [CLSCompliant(false)]
        protected CommonDeckWorkspace _bottomDeckWorkspace;
        [CLSCompliant(false)]
        protected CommonDeckWorkspace _topDeckWorkspace;
        [CLSCompliant(false)]
        protected CommonDeckWorkspace _detailWorkspace;
        private OutlookNavPaneHeaderLabel _viewDockTextLabel;
        private System.Windows.Forms.Panel _actionViewPanel;
        private System.Windows.Forms.Panel _bottomPanel;
        private System.Windows.Forms.Panel _workspacesPanel;
        private System.Windows.Forms.Panel _dockableBottomPanel;
        private UltraDockManager _ultraDockManager;
        private AutoHideControl _ActionViewAutoHideControl;
        private UnpinnedTabArea _ActionViewUnpinnedTabAreaLeft;
        private UnpinnedTabArea _ActionViewUnpinnedTabAreaTop;
        private UnpinnedTabArea _ActionViewUnpinnedTabAreaBottom;
        private UnpinnedTabArea _ActionViewUnpinnedTabAreaRight;
        private WindowDockingArea windowDockingArea2;
        private DockableWindow dockableWindow2;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;

        #endregion

        #endregion

        #region Construction and Finalization

        public DockableActionView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because InitializeDefaults reads _ultraDockManager,
            // which only exists after the designer code runs.
            InitializeDefaults();
        }

        #endregion

        #region Base Class Overrides

        protected override void InitLayout()
        {
            base.InitLayout();
            // The settings key is the WorkItem's full type name, so all views under the same
            // WorkItem type share one saved layout. With no WorkItem, the designer layout is kept.
            if ( WorkItem != null )
                new CommonDockingSettings(WorkItem.GetType().ToString()).Restore(_ultraDockManager);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The title of this action view.  Uses _viewDockTextLabel.
        /// </summary>
        public override string Title
        {
            get { return _viewDockTextLabel.Text; }
            set
            {
                // A null or empty title hides the label, which is docked to the top, so the table
                // below it takes that height.
                _viewDockTextLabel.Visible = !string.IsNullOrEmpty(value);
                _viewDockTextLabel.Text = value;
            }
        }

        public override CommonDeckWorkspace TopDeckWorkspace
        {
            get { return _topDeckWorkspace; }
            set { _topDeckWorkspace = value; }
        }

        public override CommonDeckWorkspace BottomDeckWorkspace
        {
            get { return _bottomDeckWorkspace; }
            set { _bottomDeckWorkspace = value; }
        }

        public override OutlookNavPaneHeaderLabel ViewDockTextLabel
        {
            get { return _viewDockTextLabel; }
            set { _viewDockTextLabel = value; }
        }

        public override void PrepareBottomView(Size largestViewExtents)
        {
            // When the caption is visible, the pane grows by the caption height so the content
            // still gets the full extents. For example, 400x120 with a 16-pixel caption becomes
            // 400x136.
            if (_ultraDockManager.PaneFromControl(_dockableBottomPanel).Settings.ShowCaption == DefaultableBoolean.True)
            {
                _ultraDockManager.PaneFromControl(_dockableBottomPanel).DockAreaPane.Size =
                    new Size(largestViewExtents.Width, largestViewExtents.Height + _ultraDockManager.ImageSizeCaption.Height);
            }
            else
            {
                _ultraDockManager.PaneFromControl(_dockableBottomPanel).DockAreaPane.Size = largestViewExtents;
            }
            base.PrepareBottomView(largestViewExtents);
        }

        public override void PrepareTopView(Size largestViewExtents)
        {
            // Row 0 is designed at 0 percent, which keeps the top workspace collapsed. AutoSize
            // lets it take its content's height, and nothing here switches it back.
            _tableLayoutPanel.RowStyles[0].SizeType = SizeType.AutoSize;
            base.PrepareTopView(largestViewExtents);
        }

        public string BottomWorkspaceCaptionText
        {
            get
            {
                // Each bottom-workspace property looks up the pane again through PaneFromControl,
                // using the pane built around _dockableBottomPanel in InitializeComponent.
                return _ultraDockManager.PaneFromControl(_dockableBottomPanel).Text;
            }
            set
            {
                _ultraDockManager.PaneFromControl(_dockableBottomPanel).Text = value;
            }
        }

        public bool BottomWorkspaceShowCaption
        {
            // A Default value reads as false, since only an explicit True counts.
            get { return _ultraDockManager.PaneFromControl(_dockableBottomPanel).Settings.ShowCaption == DefaultableBoolean.True; }
            set { _ultraDockManager.PaneFromControl(_dockableBottomPanel).Settings.ShowCaption = value ? DefaultableBoolean.True : DefaultableBoolean.False; }
        }

        public bool BottomWorkspaceAllowFloat
        {
            get { return _ultraDockManager.PaneFromControl(_dockableBottomPanel).Settings.AllowFloating == DefaultableBoolean.True; }
            set { _ultraDockManager.PaneFromControl(_dockableBottomPanel).Settings.AllowFloating = value ? DefaultableBoolean.True : DefaultableBoolean.False; }
        }

        public bool BottomWorkspaceVisible
        {
            // Visible is the inverse of the pane's Closed flag, so setting false closes the pane
            // and setting true reopens it.
            get { return !_ultraDockManager.PaneFromControl(_dockableBottomPanel).Closed; }
            set { _ultraDockManager.PaneFromControl(_dockableBottomPanel).Closed = !value; }
        }

        #endregion

        #region Private Methods

        private void InitializeDefaults()
        {
            // Reset discards the defaults set in InitializeComponent, such as AllowDockAsTab and
            // the Arial caption font, before the values below are applied.
            if (_ultraDockManager.HasDefaultPaneSettings)
            {
                _ultraDockManager.DefaultPaneSettings.Reset();
            }

            PaneSettings paneSettings = _ultraDockManager.DefaultPaneSettings;

            paneSettings.ShowCaption = DefaultableBoolean.False;
            paneSettings.AllowFloating = DefaultableBoolean.False;
            paneSettings.AllowClose = DefaultableBoolean.False;
            Color panelBackColor = Office2003Colors.MainMenuBarGradientLight;
            paneSettings.Appearance.BackColor = panelBackColor;
            paneSettings.CaptionAppearance.BackColor = Office2003Colors.OutlookNavPaneCurrentGroupHeaderGradientLight;
            paneSettings.CaptionAppearance.ForeColor = SystemColors.Window;
            paneSettings.ActiveCaptionAppearance.BackColor = Office2003Colors.OutlookNavPaneCurrentGroupHeaderGradientLight;
            paneSettings.CaptionAppearance.BackColor2 = Office2003Colors.OutlookNavPaneCurrentGroupHeaderGradientDark;
            paneSettings.ActiveCaptionAppearance.BackColor2 = Office2003Colors.OutlookNavPaneCurrentGroupHeaderGradientDark;
            paneSettings.ActiveCaptionAppearance.ForeColor = SystemColors.Window;

            // The splitter bar uses the same background as the panes so it blends with them.
            _ultraDockManager.SplitterBarAppearance.BackColor = panelBackColor;
        }

        [UsedImplicitly]
        private void UltraDockManagerAfterDockChange(object sender, PaneEventArgs e)
        {
            // InitializeComponent also wires AfterToggleDockState to this handler, so pin and
            // unpin toggles are saved too.
            SaveDockSettings();
        }

        [UsedImplicitly]
        private void UltraDockManagerAfterSplitterDrag(object sender, PanesEventArgs e)
        {
            SaveDockSettings();
        }

        private void SaveDockSettings()
        {
            // Saves under the same type-name key that InitLayout restores from. Without a
            // WorkItem, changes are not persisted.
            if ( WorkItem != null )
                new CommonDockingSettings(WorkItem.GetType().ToString()).Save(_ultraDockManager);
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            // The base Dispose runs last, after the designer container has released its
            // components.
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout: the bottom panel is wrapped in a dockable control pane docked at the
        /// bottom through windowDockingArea2. The dock manager hosts in this control with close and
        /// pin buttons hidden, saves settings as XML, and sends its change events to the save
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedBottom, new System.Guid("e4ebe55a-41b5-465e-a5ba-41f39a0a0945"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("684ab6db-ce26-4cf8-ac59-381b7781b784"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("e4ebe55a-41b5-465e-a5ba-41f39a0a0945"), -1);
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this._dockableBottomPanel = new System.Windows.Forms.Panel();
            this._bottomPanel = new System.Windows.Forms.Panel();
            this._bottomDeckWorkspace = new TelveTro.Common.Controls.CommonShell.CommonDeckWorkspace();
            this._workspacesPanel = new System.Windows.Forms.Panel();
            this._actionViewPanel = new System.Windows.Forms.Panel();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._topDeckWorkspace = new TelveTro.Common.Controls.CommonShell.CommonDeckWorkspace();
            this._detailWorkspace = new TelveTro.Common.Controls.CommonShell.CommonDeckWorkspace();
            this._viewDockTextLabel = new OutlookNavPaneHeaderLabel();
            this._ultraDockManager = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            this._ActionViewUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._ActionViewUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._ActionViewUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._ActionViewUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._ActionViewAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.windowDockingArea2 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.dockableWindow2 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this._dockableBottomPanel.SuspendLayout();
            this._bottomPanel.SuspendLayout();
            this._actionViewPanel.SuspendLayout();
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._ultraDockManager)).BeginInit();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _dockableBottomPanel
            // 
            this._dockableBottomPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._dockableBottomPanel.BackColor = System.Drawing.SystemColors.Control;
            this._dockableBottomPanel.Controls.Add(this._bottomPanel);
            this._dockableBottomPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dockableBottomPanel.Location = new System.Drawing.Point(0, 29);
            this._dockableBottomPanel.Name = "_dockableBottomPanel";
            this._dockableBottomPanel.Size = new System.Drawing.Size(592, 96);
            this._dockableBottomPanel.TabIndex = 0;
            // 
            // _bottomPanel
            // 
            this._bottomPanel.Controls.Add(this._bottomDeckWorkspace);
            this._bottomPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._bottomPanel.Location = new System.Drawing.Point(0, 0);
            this._bottomPanel.Name = "_bottomPanel";
            this._bottomPanel.Size = new System.Drawing.Size(592, 96);
            this._bottomPanel.TabIndex = 0;
            // 
            // _bottomDeckWorkspace
            // 
            this._bottomDeckWorkspace.CurrentSmartPart = null;
            this._bottomDeckWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
            this._bottomDeckWorkspace.Location = new System.Drawing.Point(0, 0);
            this._bottomDeckWorkspace.Name = "_bottomDeckWorkspace";
            this._bottomDeckWorkspace.Size = new System.Drawing.Size(592, 96);
            this._bottomDeckWorkspace.TabIndex = 3;
            this._bottomDeckWorkspace.TabStop = false;
            this._bottomDeckWorkspace.Text = "DetailWorkspace";
            // 
            // _workspacesPanel
            // 
            this._workspacesPanel.Location = new System.Drawing.Point(0, -17);
            this._workspacesPanel.Name = "_workspacesPanel";
            this._workspacesPanel.Size = new System.Drawing.Size(200, 100);
            this._workspacesPanel.TabIndex = 1;
            // 
            // _actionViewPanel
            // 
            this._actionViewPanel.Controls.Add(this._tableLayoutPanel);
            this._actionViewPanel.Controls.Add(this._viewDockTextLabel);
            this._actionViewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._actionViewPanel.Location = new System.Drawing.Point(0, 0);
            this._actionViewPanel.Name = "_actionViewPanel";
            this._actionViewPanel.Size = new System.Drawing.Size(592, 336);
            this._actionViewPanel.TabIndex = 3;
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.ColumnCount = 1;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Controls.Add(this._topDeckWorkspace, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._detailWorkspace, 0, 1);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 26);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 2;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 0F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(592, 310);
            this._tableLayoutPanel.TabIndex = 0;
            // 
            // _topDeckWorkspace
            // 
            this._topDeckWorkspace.CurrentSmartPart = null;
            this._topDeckWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
            this._topDeckWorkspace.Location = new System.Drawing.Point(3, 3);
            this._topDeckWorkspace.Name = "_topDeckWorkspace";
            this._topDeckWorkspace.Size = new System.Drawing.Size(586, 1);
            this._topDeckWorkspace.TabIndex = 1;
            this._topDeckWorkspace.TabStop = false;
            this._topDeckWorkspace.Text = "DetailWorkspace";
            // 
            // _detailWorkspace
            // 
            this._detailWorkspace.CurrentSmartPart = null;
            this._detailWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
            this._detailWorkspace.Location = new System.Drawing.Point(3, 4);
            this._detailWorkspace.Margin = new System.Windows.Forms.Padding(3, 4, 3, 3);
            this._detailWorkspace.Name = "_detailWorkspace";
            this._detailWorkspace.Size = new System.Drawing.Size(586, 303);
            this._detailWorkspace.TabIndex = 2;
            this._detailWorkspace.TabStop = false;
            this._detailWorkspace.Text = "DetailWorkspace";
            // 
            // _viewDockTextLabel
            // 
            this._viewDockTextLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this._viewDockTextLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._viewDockTextLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this._viewDockTextLabel.Location = new System.Drawing.Point(0, 0);
            this._viewDockTextLabel.Margin = new System.Windows.Forms.Padding(0);
            this._viewDockTextLabel.Name = "_viewDockTextLabel";
            this._viewDockTextLabel.Size = new System.Drawing.Size(592, 26);
            this._viewDockTextLabel.TabIndex = 0;
            this._viewDockTextLabel.TabStop = false;
            // 
            // _ultraDockManager
            // 
            this._ultraDockManager.CaptionStyle = Infragistics.Win.UltraWinDock.CaptionStyle.OfficeXP;
            this._ultraDockManager.DefaultPaneSettings.AllowClose = Infragistics.Win.DefaultableBoolean.False;
            this._ultraDockManager.DefaultPaneSettings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
            appearance1.FontData.Name = "Arial";
            this._ultraDockManager.DefaultPaneSettings.CaptionAppearance = appearance1;
            dockableControlPane1.Control = this._dockableBottomPanel;
            dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(29, 224, 418, 82);
            appearance2.FontData.SizeInPoints = 10F;
            dockableControlPane1.Settings.CaptionAppearance = appearance2;
            dockableControlPane1.Settings.GrabHandleStyle = Infragistics.Win.UltraWinDock.CaptionGrabHandleStyle.OneGrip;
            dockableControlPane1.Size = new System.Drawing.Size(100, 100);
            dockableControlPane1.Text = "BottomPanel";
            dockAreaPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1});
            dockAreaPane1.Size = new System.Drawing.Size(592, 125);
            this._ultraDockManager.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane1});
            this._ultraDockManager.HostControl = this;
            this._ultraDockManager.LayoutStyle = Infragistics.Win.UltraWinDock.DockAreaLayoutStyle.FillContainer;
            this._ultraDockManager.SaveSettingsFormat = Infragistics.Win.SaveSettingsFormat.Xml;
            this._ultraDockManager.SettingsKey = "DockableActionView._ultraDockManager";
            this._ultraDockManager.ShowCloseButton = false;
            this._ultraDockManager.ShowPinButton = false;
            this._ultraDockManager.SplitterBarWidth = 3;
            this._ultraDockManager.AfterDockChange += new Infragistics.Win.UltraWinDock.PaneEventHandler(this.UltraDockManagerAfterDockChange);
            this._ultraDockManager.AfterToggleDockState += new Infragistics.Win.UltraWinDock.PaneEventHandler(this.UltraDockManagerAfterDockChange);
            this._ultraDockManager.AfterSplitterDrag += new Infragistics.Win.UltraWinDock.PanesEventHandler(this.UltraDockManagerAfterSplitterDrag);
            // 
            // _ActionViewUnpinnedTabAreaLeft
            // 
            this._ActionViewUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._ActionViewUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._ActionViewUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 0);
            this._ActionViewUnpinnedTabAreaLeft.Name = "_ActionViewUnpinnedTabAreaLeft";
            this._ActionViewUnpinnedTabAreaLeft.Owner = this._ultraDockManager;
            this._ActionViewUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 464);
            this._ActionViewUnpinnedTabAreaLeft.TabIndex = 4;
            // 
            // _ActionViewUnpinnedTabAreaRight
            // 
            this._ActionViewUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._ActionViewUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._ActionViewUnpinnedTabAreaRight.Location = new System.Drawing.Point(592, 0);
            this._ActionViewUnpinnedTabAreaRight.Name = "_ActionViewUnpinnedTabAreaRight";
            this._ActionViewUnpinnedTabAreaRight.Owner = this._ultraDockManager;
            this._ActionViewUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 464);
            this._ActionViewUnpinnedTabAreaRight.TabIndex = 5;
            // 
            // _ActionViewUnpinnedTabAreaTop
            // 
            this._ActionViewUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._ActionViewUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._ActionViewUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 0);
            this._ActionViewUnpinnedTabAreaTop.Name = "_ActionViewUnpinnedTabAreaTop";
            this._ActionViewUnpinnedTabAreaTop.Owner = this._ultraDockManager;
            this._ActionViewUnpinnedTabAreaTop.Size = new System.Drawing.Size(592, 0);
            this._ActionViewUnpinnedTabAreaTop.TabIndex = 6;
            // 
            // _ActionViewUnpinnedTabAreaBottom
            // 
            this._ActionViewUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._ActionViewUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._ActionViewUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 464);
            this._ActionViewUnpinnedTabAreaBottom.Name = "_ActionViewUnpinnedTabAreaBottom";
            this._ActionViewUnpinnedTabAreaBottom.Owner = this._ultraDockManager;
            this._ActionViewUnpinnedTabAreaBottom.Size = new System.Drawing.Size(592, 0);
            this._ActionViewUnpinnedTabAreaBottom.TabIndex = 7;
            // 
            // _ActionViewAutoHideControl
            // 
            this._ActionViewAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._ActionViewAutoHideControl.Location = new System.Drawing.Point(0, 0);
            this._ActionViewAutoHideControl.Name = "_ActionViewAutoHideControl";
            this._ActionViewAutoHideControl.Owner = this._ultraDockManager;
            this._ActionViewAutoHideControl.Size = new System.Drawing.Size(0, 0);
            this._ActionViewAutoHideControl.TabIndex = 8;
            // 
            // windowDockingArea2
            // 
            this.windowDockingArea2.Controls.Add(this.dockableWindow2);
            this.windowDockingArea2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.windowDockingArea2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.windowDockingArea2.Location = new System.Drawing.Point(0, 336);
            this.windowDockingArea2.Name = "windowDockingArea2";
            this.windowDockingArea2.Owner = this._ultraDockManager;
            this.windowDockingArea2.Size = new System.Drawing.Size(592, 128);
            this.windowDockingArea2.TabIndex = 10;
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Controls.Add(this._dockableBottomPanel);
            this.dockableWindow2.Location = new System.Drawing.Point(0, 3);
            this.dockableWindow2.Name = "dockableWindow2";
            this.dockableWindow2.Owner = this._ultraDockManager;
            this.dockableWindow2.Size = new System.Drawing.Size(592, 125);
            this.dockableWindow2.TabIndex = 11;
            // 
            // DockableActionView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._ActionViewAutoHideControl);
            this.Controls.Add(this._actionViewPanel);
            this.Controls.Add(this._ActionViewUnpinnedTabAreaLeft);
            this.Controls.Add(this._ActionViewUnpinnedTabAreaTop);
            this.Controls.Add(this._ActionViewUnpinnedTabAreaBottom);
            this.Controls.Add(this._ActionViewUnpinnedTabAreaRight);
            this.Controls.Add(this.windowDockingArea2);
            this.Name = "DockableActionView";
            this._dockableBottomPanel.ResumeLayout(false);
            this._bottomPanel.ResumeLayout(false);
            this._actionViewPanel.ResumeLayout(false);
            this._tableLayoutPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._ultraDockManager)).EndInit();
            this.windowDockingArea2.ResumeLayout(false);
            this.dockableWindow2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }

    /// <summary>
    /// Base WorkItem class for use with DockableActionViews.
    /// </summary>
    public abstract class DockableActionViewWorkItem : ActionViewWorkItem<DockableActionView>
    {
    }
}
