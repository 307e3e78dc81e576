/*
 * Hosts a screen container panel in its own window, with a toolbar of back and forward drop-down
 * buttons and a refresh tool. Each instance is registered in a static list when constructed. When
 * it loads, it takes its owner's icon and title, subscribes to the panel's history changes and
 * queues the first button update. CloseExternalDashboardForms asks every listed form to close its
 * screens, and closes all of them only when none refuses.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.Practice.Controls;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Dashboard;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win;
using System.Collections;
using Infragistics.Win.Misc;

namespace TelveTro.Practice.Presentation.View
{
    /// <summary>
    /// Every instance stays in a static list from construction until CloseExternalDashboardForms
    /// removes it. Disposing a form any other way also removes it from the list.
    /// </summary>
    [NoZenlelixHelp("Handled by contained classes")]
    public class ExternalDashboardForm : JalsaLiaForm
    {
        private UltraToolbarsDockArea _topDockArea;
        private UltraToolbarsDockArea _bottomDockArea;
        private UltraToolbarsManager _toolbarsManager;
        private IContainer components;
        private UltraDropDownButton _forwardUltraDropDownButton;
        private UltraDropDownButton _backUltraDropDownButton;
        private System.Windows.Forms.ToolTip _toolTip;
        private ScreenContainerPanel _screenContainerPanel;
        private bool _loaded;
        /// <summary>
        /// Shared by all instances. Forms are added in the constructor and removed by Dispose or by
        /// CloseExternalDashboardForms.
        /// </summary>
        private static readonly ArrayList _externalDashobardForms = new ArrayList();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removing the form here stops a later CloseExternalDashboardForms from calling
                // CloseScreens on a disposed form.
                _externalDashobardForms.Remove(this);
                if (components != null)
                {
                    // Unsubscribing first means history changes raised while the screens close no
                    // longer call UpdateHistory on this form.
                    _screenContainerPanel.HistoryChanged -= new EventHandler(OnHistoryChanged);
                    CloseScreens();
                    components.Dispose();
                }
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
            components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinToolbars.UltraToolbar _mainMenuBar = new Infragistics.Win.UltraWinToolbars.UltraToolbar("MainMenuBar");
            Infragistics.Win.UltraWinToolbars.ControlContainerTool _tool1 = new Infragistics.Win.UltraWinToolbars.ControlContainerTool("ViewGoToBackMainToolBar");
            Infragistics.Win.UltraWinToolbars.ControlContainerTool _tool2 = new Infragistics.Win.UltraWinToolbars.ControlContainerTool("ViewGoToForwardMainToolBar");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToRefresh");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToRefresh"); 
            Infragistics.Win.UltraWinToolbars.ControlContainerTool _tool3 = new Infragistics.Win.UltraWinToolbars.ControlContainerTool("ViewGoToBackMainToolBar");
            Infragistics.Win.UltraWinToolbars.ControlContainerTool _tool4 = new Infragistics.Win.UltraWinToolbars.ControlContainerTool("ViewGoToForwardMainToolBar");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool _popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("ViewGoToBackMenu");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToBack1");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToBack2");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToBack3");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToBack4");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToBack5");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToBack6");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool9 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToBack7");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool10 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToBack8");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool11 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToBack9");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool12 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToBack10");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool _popupMenuTool2 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("ViewGoToForwardMenu");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool13 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToForward1");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool14 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToForward2");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool15 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToForward3");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool16 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToForward4");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool17 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToForward5");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool18 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToForward6");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool19 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToForward7");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool20 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToForward8");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool21 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToForward9");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool22 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToForward10");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool23 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToBack1");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool24 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToBack2");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool25 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToBack3");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool26 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToBack4");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool27 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToBack5");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool28 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToBack6");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool29 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToBack7");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool30 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToBack8");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool31 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToBack9");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool32 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToBack10");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool33 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToForward1");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool34 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToForward2");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool35 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToForward3");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool36 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToForward4");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool37 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToForward5");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool38 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToForward6");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool39 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToForward7");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool40 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToForward8");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool41 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToForward9");
            Infragistics.Win.UltraWinToolbars.ButtonTool _buttonTool42 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ViewGoToForward10");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this._topDockArea = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._bottomDockArea = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._toolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._screenContainerPanel = new TelveTro.Common.Controls.IUI.ScreenContainerPanel();
            this._backUltraDropDownButton = new Infragistics.Win.Misc.UltraDropDownButton();
            this._forwardUltraDropDownButton = new Infragistics.Win.Misc.UltraDropDownButton();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._toolbarsManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._screenContainerPanel)).BeginInit();
            this.SuspendLayout();
            // 
            // _topDockArea
            // 
            this._topDockArea.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._topDockArea.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
            this._topDockArea.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._topDockArea.ForeColor = System.Drawing.SystemColors.ControlText;
            this._topDockArea.Location = new System.Drawing.Point(0, 0);
            this._topDockArea.Name = "_topDockArea";
            this._topDockArea.Size = new System.Drawing.Size(792, 26);
            this._topDockArea.ToolbarsManager = this._toolbarsManager;
            // 
            // _bottomDockArea
            // 
            this._bottomDockArea.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._bottomDockArea.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
            this._bottomDockArea.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._bottomDockArea.ForeColor = System.Drawing.SystemColors.ControlText;
            this._bottomDockArea.Location = new System.Drawing.Point(0, 0);
            this._bottomDockArea.Name = "_bottomDockArea";
            this._bottomDockArea.Size = new System.Drawing.Size(792, 26);
            this._bottomDockArea.ToolbarsManager = this._toolbarsManager;
            // 
            // _toolbarsManager
            // 
            this._toolbarsManager.DesignerFlags = 0;
            this._toolbarsManager.DockWithinContainer = this;
            this._toolbarsManager.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
            this._toolbarsManager.ImageTransparentColor = System.Drawing.Color.Silver;
            this._toolbarsManager.MdiMergeable = false;
            this._toolbarsManager.MenuAnimationStyle = Infragistics.Win.UltraWinToolbars.MenuAnimationStyle.SlideAndFadeBottomRight;
            this._toolbarsManager.ShowFullMenusDelay = 500;
            this._toolbarsManager.ShowMenuShadows = Infragistics.Win.DefaultableBoolean.True;
            this._toolbarsManager.ShowQuickCustomizeButton = false;
            this._toolbarsManager.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2010;
            _mainMenuBar.DockedColumn = 0;
            _mainMenuBar.DockedRow = 0;
            _mainMenuBar.FloatingLocation = new System.Drawing.Point(-1777, 37);
            _mainMenuBar.FloatingSize = new System.Drawing.Size(168, 56);
            _mainMenuBar.IsMainMenuBar = true;
            _tool1.ControlName = "_backUltraDropDownButton";
            _tool1.InstanceProps.Width = 19;
            _tool2.ControlName = "_forwardUltraDropDownButton";
            _tool2.InstanceProps.Width = 19;
            _mainMenuBar.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            _tool1,
            _tool2,
            _buttonTool1
            });
            this._toolbarsManager.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            _mainMenuBar});
            _tool3.ControlName = "_backUltraDropDownButton";
            _tool3.SharedPropsInternal.Width = 19;
            _tool4.ControlName = "_forwardUltraDropDownButton";
            _tool4.SharedPropsInternal.Width = 19;
            _popupMenuTool1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            _buttonTool3,
            _buttonTool4,
            _buttonTool5,
            _buttonTool6,
            _buttonTool7,
            _buttonTool8,
            _buttonTool9,
            _buttonTool10,
            _buttonTool11,
            _buttonTool12});
            _popupMenuTool2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            _buttonTool13,
            _buttonTool14,
            _buttonTool15,
            _buttonTool16,
            _buttonTool17,
            _buttonTool18,
            _buttonTool19,
            _buttonTool20,
            _buttonTool21,
            _buttonTool22});
            this._toolbarsManager.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            _buttonTool2,
            _tool3,
            _tool4,
            _popupMenuTool1,
            _popupMenuTool2,
            _buttonTool23,
            _buttonTool24,
            _buttonTool25,
            _buttonTool26,
            _buttonTool27,
            _buttonTool28,
            _buttonTool29,
            _buttonTool30,
            _buttonTool31,
            _buttonTool32,
            _buttonTool33,
            _buttonTool34,
            _buttonTool35,
            _buttonTool36,
            _buttonTool37,
            _buttonTool38,
            _buttonTool39,
            _buttonTool40,
            _buttonTool41,
            _buttonTool42});
            this._toolbarsManager.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            // 
            // _screenContainerPanel
            // 
            this._screenContainerPanel.AutoScroll = true;
            this._screenContainerPanel.BackgroundImageNoDistort = false;
            this._screenContainerPanel.BackgroundImageSizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this._screenContainerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._screenContainerPanel.HomeScreen = null;
            this._screenContainerPanel.Location = new System.Drawing.Point(0, 26);
            this._screenContainerPanel.Name = "_screenContainerPanel";
            this._screenContainerPanel.Size = new System.Drawing.Size(792, 540);
            this._screenContainerPanel.TabIndex = 0;
            this._backUltraDropDownButton.AcceptsFocus = false;
            appearance1.BackColor = System.Drawing.Color.Transparent;
            this._backUltraDropDownButton.Appearance = appearance1;
            this._backUltraDropDownButton.AutoSize = true;
            this._backUltraDropDownButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.ButtonSoftFlat;
            this._backUltraDropDownButton.Location = new System.Drawing.Point(393, 14);
            this._backUltraDropDownButton.Name = "_backUltraDropDownButton";
            this._backUltraDropDownButton.PopupItemKey = "ViewGoToBackMenu";
            this._backUltraDropDownButton.PopupItemProvider = this._toolbarsManager;
            this._backUltraDropDownButton.Size = new System.Drawing.Size(19, 6);
            this._backUltraDropDownButton.TabIndex = 6;
            this._backUltraDropDownButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this._forwardUltraDropDownButton.AcceptsFocus = false;
            appearance2.BackColor = System.Drawing.Color.Transparent;
            this._forwardUltraDropDownButton.Appearance = appearance2;
            this._forwardUltraDropDownButton.AutoSize = true;
            this._forwardUltraDropDownButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.ButtonSoftFlat;
            this._forwardUltraDropDownButton.Location = new System.Drawing.Point(543, 14);
            this._forwardUltraDropDownButton.Name = "_forwardUltraDropDownButton";
            this._forwardUltraDropDownButton.PopupItemKey = "ViewGoToForwardMenu";
            this._forwardUltraDropDownButton.PopupItemProvider = this._toolbarsManager;
            this._forwardUltraDropDownButton.Size = new System.Drawing.Size(19, 6);
            this._forwardUltraDropDownButton.TabIndex = 7;
            this._forwardUltraDropDownButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            // 
            // ExternalDashboardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(792, 566);
            this.Controls.Add(this._forwardUltraDropDownButton);
            this.Controls.Add(this._backUltraDropDownButton);
            this.Controls.Add(this._screenContainerPanel);
            this.Controls.Add(this._topDockArea);
            this.Controls.Add(this._bottomDockArea);
            this.Name = "ExternalDashboardForm";
            ((System.ComponentModel.ISupportInitialize)(this._toolbarsManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._screenContainerPanel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        public ExternalDashboardForm()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // populate tools based on the panel
            ScreenContainerPanelNavigationHistoryUpdater.InitializeNavigationButtons(_toolbarsManager, _screenContainerPanel, null);

            // Add this form to the list
            _externalDashobardForms.Add(this);

        }

        /// <summary>
        /// Works in two passes. For example, with three forms where the second refuses, the first
        /// form's screens are already closed, false is returned, and all three forms stay open and
        /// listed. An SEHException is logged and reported as true.
        /// </summary>
        public static bool CloseExternalDashboardForms()
        {
            try
            {
                foreach (ExternalDashboardForm externalDashboardForm in _externalDashobardForms)
                {
                    if (!externalDashboardForm.CloseScreens())
                    {
                        return false;
                    }
                }

                // Close and remove external dashboard forms 
                while (_externalDashobardForms.Count > 0)
                {
                    // Removing the form before Close leaves Dispose's Remove with nothing to find.
                    // The while loop over index 0 avoids changing the list inside a foreach.
                    ExternalDashboardForm formToClose = (ExternalDashboardForm)_externalDashobardForms[0];
                    _externalDashobardForms.RemoveAt(0);
                    formToClose.Close();
                }

            }
            catch (System.Runtime.InteropServices.SEHException sEHEx)
            {
                Logger.Warning(sEHEx);
                return true;
            }
            return true;
        }
        
        /// <summary>
        /// Child dialogs are closed before the screens. True means CloseAllScreens succeeded.
        /// </summary>
        bool CloseScreens()
        {
            _screenContainerPanel.CloseChildDialogs();

            return _screenContainerPanel.CloseAllScreens();

        }

        public ScreenContainerPanel ScreenContainer
        {
            get
            {
                return _screenContainerPanel;
            }
        }

        /// <summary>
        /// The _loaded flag makes the body, including base.OnLoad, run only once. Owner must be set
        /// before the form is shown, or reading Owner.Icon throws.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!_loaded)
            {
                base.OnLoad(e);
                this.Icon = this.Owner.Icon;
                this.Text = this.Owner.Text;
                UltraToolbar toolBar = _toolbarsManager.Toolbars["MainMenuBar"];
                toolBar.DockedPosition = DockedPosition.Top;
                _screenContainerPanel.HistoryChanged += new EventHandler(OnHistoryChanged);
                _loaded = true;
                // BeginInvoke defers the first button update until the pending load processing has
                // finished.
                this.BeginInvoke(new Action(UpdateHistory));
            }
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            // "MainMenuBar" and "ViewGoToRefresh" are the keys given to the toolbar and tool in
            // InitializeComponent.
            _toolbarsManager.Toolbars["MainMenuBar"].Text = ControlStrings.ExternalDashboardForm_NavigationToolBarText;
            _backUltraDropDownButton.Text = ControlStrings.ExternalBillingDashboard_Back;
            _toolTip.SetToolTip(_backUltraDropDownButton, ControlStrings.ExternalBillingDashboard_Back);
            _toolTip.SetToolTip(_forwardUltraDropDownButton, ControlStrings.ExternalBillingDashboard_Forward);

            SharedProps sharedprops = _toolbarsManager.Tools["ViewGoToRefresh"].SharedProps;
            sharedprops.Caption = ControlStrings.ExternalBillingDashboard_Refresh;
            // The refresh tooltip repeats the translated caption.
            sharedprops.ToolTipText = sharedprops.Caption;
        }

        private void OnHistoryChanged(object sender, EventArgs args)
        {
            UpdateHistory();
        }

        void UpdateHistory()
        {
            ScreenContainerPanelNavigationHistoryUpdater.UpdateNavigationHistoryButtons(_toolbarsManager, _screenContainerPanel);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Screens are left open when an earlier handler has already cancelled the close.
            if (e.Cancel)
            {
                return;
            }

            // Closes screens on this window only. A refusal is logged but does not cancel this
            // close.
            if (!CloseScreens())
            {
                Logger.Warning("ExternalDashboardForm could not CloseScreens.");
            }
        }
    }
}
