using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

namespace TelveTro.Practice.Reports.Design
{
    partial class PreviewCustomFormatForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._screenContainerPanel = new TelveTro.Common.Controls.IUI.ScreenContainerPanel();
            this._toolbarsManager = new UltraToolbarsManager(this.components);
            this._mainAppToolbarsDockAreaTop = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._mainAppToolbarsDockAreaBottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._forwardUltraDropDownButton = new Infragistics.Win.Misc.UltraDropDownButton();
            this._backUltraDropDownButton = new Infragistics.Win.Misc.UltraDropDownButton();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._screenContainerPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._toolbarsManager)).BeginInit();
            this.SuspendLayout();
            // 
            // _screenContainerPanel
            // 
            this._screenContainerPanel.AutoScroll = true;
            this._screenContainerPanel.BackgroundImageNoDistort = false;
            this._screenContainerPanel.BackgroundImageSizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this._screenContainerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._screenContainerPanel.HomeScreen = null;
            this._screenContainerPanel.Location = new System.Drawing.Point(0, 51);
            this._screenContainerPanel.Name = "_screenContainerPanel";
            this._screenContainerPanel.Size = new System.Drawing.Size(880, 589);
            this._screenContainerPanel.TabIndex = 0;
            // 
            // _toolbarsManager
            // 
            this._toolbarsManager.DesignerFlags = 1;
            this._toolbarsManager.DockWithinContainer = this._screenContainerPanel;
            this._toolbarsManager.MenuAnimationStyle = Infragistics.Win.UltraWinToolbars.MenuAnimationStyle.Slide;
            this._toolbarsManager.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
            this._toolbarsManager.ShowFullMenusDelay = 500;
            this._toolbarsManager.ShowMenuShadows = Infragistics.Win.DefaultableBoolean.True;
            this._toolbarsManager.ShowQuickCustomizeButton = false;
            this._toolbarsManager.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2003;
            UltraToolbar ultraToolbar1 = new UltraToolbar("MainMenuBar");
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            ultraToolbar1.FloatingLocation = new System.Drawing.Point(-1777, 37);
            ultraToolbar1.FloatingSize = new System.Drawing.Size(168, 56);
            ultraToolbar1.IsMainMenuBar = true;
            ControlContainerTool controlContainerTool1 = new ControlContainerTool("ViewGoToBackMainToolBar");
            controlContainerTool1.ControlName = "_backUltraDropDownButton";
            controlContainerTool1.InstanceProps.Width = 19;
            ControlContainerTool controlContainerTool2 = new ControlContainerTool("ViewGoToForwardMainToolBar");
            controlContainerTool2.ControlName = "_forwardUltraDropDownButton";
            controlContainerTool2.InstanceProps.Width = 19;
            ButtonTool buttonTool1 = new ButtonTool("ViewGoToRefresh");
            ultraToolbar1.NonInheritedTools.AddRange(new ToolBase[] {
            controlContainerTool1,
            controlContainerTool2,
            buttonTool1});
            ultraToolbar1.Settings.ToolOrientation = Infragistics.Win.UltraWinToolbars.ToolOrientation.Horizontal;
            this._toolbarsManager.Toolbars.AddRange(new UltraToolbar[] {
            ultraToolbar1});
            ButtonTool buttonTool2 = new ButtonTool("ViewGoToRefresh");
            ControlContainerTool controlContainerTool3 = new ControlContainerTool("ViewGoToBackMainToolBar");
            controlContainerTool3.ControlName = "_backUltraDropDownButton";
            controlContainerTool3.SharedPropsInternal.Width = 19;
            ControlContainerTool controlContainerTool4 = new ControlContainerTool("ViewGoToForwardMainToolBar");
            controlContainerTool4.ControlName = "_forwardUltraDropDownButton";
            controlContainerTool4.SharedPropsInternal.Width = 19;
            PopupMenuTool popupMenuTool1 = new PopupMenuTool("ViewGoToBackMenu");
            ButtonTool buttonTool3 = new ButtonTool("ViewGoToBack1");
            ButtonTool buttonTool4 = new ButtonTool("ViewGoToBack2");
            ButtonTool buttonTool5 = new ButtonTool("ViewGoToBack3");
            ButtonTool buttonTool6 = new ButtonTool("ViewGoToBack4");
            ButtonTool buttonTool7 = new ButtonTool("ViewGoToBack5");
            ButtonTool buttonTool8 = new ButtonTool("ViewGoToBack6");
            ButtonTool buttonTool9 = new ButtonTool("ViewGoToBack7");
            ButtonTool buttonTool10 = new ButtonTool("ViewGoToBack8");
            ButtonTool buttonTool11 = new ButtonTool("ViewGoToBack9");
            ButtonTool buttonTool12 = new ButtonTool("ViewGoToBack10");
            popupMenuTool1.Tools.AddRange(new ToolBase[] {
            buttonTool3,
            buttonTool4,
            buttonTool5,
            buttonTool6,
            buttonTool7,
            buttonTool8,
            buttonTool9,
            buttonTool10,
            buttonTool11,
            buttonTool12});         
            PopupMenuTool popupMenuTool2 = new PopupMenuTool("ViewGoToForwardMenu");        
            ButtonTool buttonTool13 = new ButtonTool("ViewGoToForward1");         
            ButtonTool buttonTool14 = new ButtonTool("ViewGoToForward2");       
            ButtonTool buttonTool15 = new ButtonTool("ViewGoToForward3");         
            ButtonTool buttonTool16 = new ButtonTool("ViewGoToForward4");        
            ButtonTool buttonTool17 = new ButtonTool("ViewGoToForward5");      
            ButtonTool buttonTool18 = new ButtonTool("ViewGoToForward6");       
            ButtonTool buttonTool19 = new ButtonTool("ViewGoToForward7");        
            ButtonTool buttonTool20 = new ButtonTool("ViewGoToForward8");      
            ButtonTool buttonTool21 = new ButtonTool("ViewGoToForward9");  
            ButtonTool buttonTool22 = new ButtonTool("ViewGoToForward10");
            popupMenuTool2.Tools.AddRange(new ToolBase[] {
            buttonTool13,
            buttonTool14,
            buttonTool15,
            buttonTool16,
            buttonTool17,
            buttonTool18,
            buttonTool19,
            buttonTool20,
            buttonTool21,
            buttonTool22});
            ButtonTool buttonTool23 = new ButtonTool("ViewGoToBack1");
            ButtonTool buttonTool24 = new ButtonTool("ViewGoToBack2");
            ButtonTool buttonTool25 = new ButtonTool("ViewGoToBack3");
            ButtonTool buttonTool26 = new ButtonTool("ViewGoToBack4");
            ButtonTool buttonTool27 = new ButtonTool("ViewGoToBack5");
            ButtonTool buttonTool28 = new ButtonTool("ViewGoToBack6");
            ButtonTool buttonTool29 = new ButtonTool("ViewGoToBack7");
            ButtonTool buttonTool30 = new ButtonTool("ViewGoToBack8");
            ButtonTool buttonTool31 = new ButtonTool("ViewGoToBack9");
            ButtonTool buttonTool32 = new ButtonTool("ViewGoToBack10");
            ButtonTool buttonTool33 = new ButtonTool("ViewGoToForward1");
            ButtonTool buttonTool34 = new ButtonTool("ViewGoToForward2");
            ButtonTool buttonTool35 = new ButtonTool("ViewGoToForward3");
            ButtonTool buttonTool36 = new ButtonTool("ViewGoToForward4");
            ButtonTool buttonTool37 = new ButtonTool("ViewGoToForward5");
            ButtonTool buttonTool38 = new ButtonTool("ViewGoToForward6");
            ButtonTool buttonTool39 = new ButtonTool("ViewGoToForward7");
            ButtonTool buttonTool40 = new ButtonTool("ViewGoToForward8");
            ButtonTool buttonTool41 = new ButtonTool("ViewGoToForward9");
            ButtonTool buttonTool42 = new ButtonTool("ViewGoToForward10");
            this._toolbarsManager.Tools.AddRange(new ToolBase[] {
            buttonTool2,
            controlContainerTool3,
            controlContainerTool4,
            popupMenuTool1,
            popupMenuTool2,
            buttonTool23,
            buttonTool24,
            buttonTool25,
            buttonTool26,
            buttonTool27,
            buttonTool28,
            buttonTool29,
            buttonTool30,
            buttonTool31,
            buttonTool32,
            buttonTool33,
            buttonTool34,
            buttonTool35,
            buttonTool36,
            buttonTool37,
            buttonTool38,
            buttonTool39,
            buttonTool40,
            buttonTool41,
            buttonTool42});
            this._toolbarsManager.UseFlatMode = DefaultableBoolean.True;
            // 
            // _mainAppToolbarsDockAreaTop
            // 
            this._mainAppToolbarsDockAreaTop.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._mainAppToolbarsDockAreaTop.BackColor = System.Drawing.Color.FromArgb(158, 190, 245);
            this._mainAppToolbarsDockAreaTop.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._mainAppToolbarsDockAreaTop.ForeColor = System.Drawing.SystemColors.ControlText;
            this._mainAppToolbarsDockAreaTop.Location = new System.Drawing.Point(0, 0);
            this._mainAppToolbarsDockAreaTop.Name = "_mainAppToolbarsDockAreaTop";
            this._mainAppToolbarsDockAreaTop.Size = new System.Drawing.Size(880, 51);
            this._mainAppToolbarsDockAreaTop.ToolbarsManager = this._toolbarsManager;
            // 
            // _mainAppToolbarsDockAreaBottom
            // 
            this._mainAppToolbarsDockAreaBottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._mainAppToolbarsDockAreaBottom.BackColor = System.Drawing.Color.FromArgb(158, 190, 245);
            this._mainAppToolbarsDockAreaBottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._mainAppToolbarsDockAreaBottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._mainAppToolbarsDockAreaBottom.Location = new System.Drawing.Point(0, 640);
            this._mainAppToolbarsDockAreaBottom.Name = "_mainAppToolbarsDockAreaBottom";
            this._mainAppToolbarsDockAreaBottom.Size = new System.Drawing.Size(880, 0);
            this._mainAppToolbarsDockAreaBottom.ToolbarsManager = this._toolbarsManager;
            // 
            // _forwardUltraDropDownButton
            // 
            this._forwardUltraDropDownButton.AcceptsFocus = false;
            this._forwardUltraDropDownButton.Appearance = new Infragistics.Win.Appearance();
            this._forwardUltraDropDownButton.Appearance.BackColor = System.Drawing.Color.Transparent;
            this._forwardUltraDropDownButton.AutoSize = true;
            this._forwardUltraDropDownButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Button3D;
            this._forwardUltraDropDownButton.Location = new System.Drawing.Point(506, 15);
            this._forwardUltraDropDownButton.Name = "_forwardUltraDropDownButton";
            this._forwardUltraDropDownButton.PopupItemKey = "ViewGoToForwardMenu";
            this._forwardUltraDropDownButton.PopupItemProvider = this._toolbarsManager;
            this._forwardUltraDropDownButton.Size = new System.Drawing.Size(19, 6);
            this._forwardUltraDropDownButton.TabIndex = 10;
            this._forwardUltraDropDownButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            // 
            // _backUltraDropDownButton
            // 
            this._backUltraDropDownButton.AcceptsFocus = false;
            this._backUltraDropDownButton.Appearance = new Infragistics.Win.Appearance();
            this._backUltraDropDownButton.Appearance.BackColor = System.Drawing.Color.Transparent;
            this._backUltraDropDownButton.AutoSize = true;
            this._backUltraDropDownButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Button3D;
            this._backUltraDropDownButton.Location = new System.Drawing.Point(356, 15);
            this._backUltraDropDownButton.Name = "_backUltraDropDownButton";
            this._backUltraDropDownButton.PopupItemKey = "ViewGoToBackMenu";
            this._backUltraDropDownButton.PopupItemProvider = this._toolbarsManager;
            this._backUltraDropDownButton.Size = new System.Drawing.Size(19, 6);
            this._backUltraDropDownButton.TabIndex = 9;
            this._backUltraDropDownButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            // 
            // PreviewCustomFormatForm
            // 
            this.ClientSize = new System.Drawing.Size(880, 640);
            this.Controls.Add(this._forwardUltraDropDownButton);
            this.Controls.Add(this._backUltraDropDownButton);
            this.Controls.Add(this._screenContainerPanel);
            this.Controls.Add(this._mainAppToolbarsDockAreaBottom);
            this.Controls.Add(this._mainAppToolbarsDockAreaTop);
            this.MinimumSize = new System.Drawing.Size(330, 240);
            this.Name = "PreviewCustomFormatForm";
            this.ShowInTaskbar = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this._screenContainerPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._toolbarsManager)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private TelveTro.Common.Controls.IUI.ScreenContainerPanel _screenContainerPanel;
        private UltraToolbarsManager _toolbarsManager;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _mainAppToolbarsDockAreaBottom;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _mainAppToolbarsDockAreaTop;
        private Infragistics.Win.Misc.UltraDropDownButton _forwardUltraDropDownButton;
        private System.Windows.Forms.ToolTip _toolTip;
        private Infragistics.Win.Misc.UltraDropDownButton _backUltraDropDownButton;
        #endregion
    }
}
