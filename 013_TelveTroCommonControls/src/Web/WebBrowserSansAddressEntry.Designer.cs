namespace TelveTro.Common.Controls.Web
{
    /// <summary>
    /// A user control that provides a Internet Explorer user control without the address box.
    /// </summary>
    public partial class WebBrowserSansAddressEntry
    {
        /// <summary>
        /// Designer variable used to keep track of non-visual components.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// UltraToolbarsManager used to house the back, forward, refresh, and stop buttons
        /// </summary>
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager _ultraToolbarsManager;

        /// <summary>
        /// Infragistics dock area used to confine the web browser way from the toolbar.
        /// </summary>
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ConfinedWebBrowser_Toolbars_Dock_Area_Left;

        /// <summary>
        /// Infragistics dock area used to confine the web browser way from the toolbar.
        /// </summary>
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ConfinedWebBrowser_Toolbars_Dock_Area_Right;

        /// <summary>
        /// Infragistics dock area used to confine the web browser way from the toolbar.
        /// </summary>
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ConfinedWebBrowser_Toolbars_Dock_Area_Top;

        /// <summary>
        /// Infragistics dock area used to confine the web browser way from the toolbar.
        /// </summary>
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ConfinedWebBrowser_Toolbars_Dock_Area_Bottom;

        /// <summary>
        /// Field for web browser control.
        /// </summary>
        private WebBrowserControl _webBrowser;

        /// <summary>
        /// Cleanup any resources being used.
        /// </summary>
        /// <param name="disposing">A value indicating whether managed resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("Toolbar");
            Infragistics.Win.UltraWinToolbars.ButtonTool backButtonTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("backButtonTool");
            Infragistics.Win.UltraWinToolbars.ButtonTool forwardButtonTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("forwardButtonTool");
            Infragistics.Win.UltraWinToolbars.ButtonTool refreshButtonTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("refreshButtonTool");
            Infragistics.Win.UltraWinToolbars.ButtonTool stopButtonTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("stopButtonTool");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("backButtonTool");
            Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("forwardButtonTool");
            Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("refreshButtonTool");
            Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("stopButtonTool");
            Infragistics.Win.Appearance appearance30 = new Infragistics.Win.Appearance();
            this._ultraToolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._webBrowser = new WebBrowserControl();
            ((System.ComponentModel.ISupportInitialize)(this._ultraToolbarsManager)).BeginInit();
            this.SuspendLayout();
            // 
            // _ultraToolbarsManager
            // 
            this._ultraToolbarsManager.DesignerFlags = 1;
            this._ultraToolbarsManager.DockWithinContainer = this;
            this._ultraToolbarsManager.ShowFullMenusDelay = 500;
            this._ultraToolbarsManager.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.WindowsXP;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            ultraToolbar1.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            backButtonTool,
            forwardButtonTool,
            refreshButtonTool,
            stopButtonTool});
            ultraToolbar1.Settings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockBottom = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockLeft = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockRight = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockTop = Infragistics.Win.DefaultableBoolean.True;
            ultraToolbar1.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
            ultraToolbar1.Settings.GrabHandleStyle = Infragistics.Win.UltraWinToolbars.GrabHandleStyle.SingleSolid;
            ultraToolbar1.ShowInToolbarList = false;
            ultraToolbar1.Text = "Toolbar";
            this._ultraToolbarsManager.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1});
            appearance25.Image = global::TelveTro.Common.Controls.Properties.Resources.BrowserNavigateBack16x16;
            buttonTool1.SharedPropsInternal.AppearancesSmall.Appearance = appearance25;
            buttonTool1.SharedPropsInternal.Caption = "&Back";
            appearance28.Image = global::TelveTro.Common.Controls.Properties.Resources.BrowserNavigateForward16x16;
            buttonTool2.SharedPropsInternal.AppearancesSmall.Appearance = appearance28;
            buttonTool2.SharedPropsInternal.Caption = "&Forward";
            appearance29.Image = global::TelveTro.Common.Controls.Properties.Resources.BrowserRefresh16x16;
            buttonTool3.SharedPropsInternal.AppearancesSmall.Appearance = appearance29;
            buttonTool3.SharedPropsInternal.Caption = "&Refresh";
            appearance30.Image = global::TelveTro.Common.Controls.Properties.Resources.BrowserStopLoading16x16;
            buttonTool4.SharedPropsInternal.AppearancesSmall.Appearance = appearance30;
            buttonTool4.SharedPropsInternal.Caption = "&Stop";
            this._ultraToolbarsManager.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1,
            buttonTool2,
            buttonTool3,
            buttonTool4});
            this._ultraToolbarsManager.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this._ultraToolbarsManager_ToolClick);
            // 
            // _ConfinedWebBrowser_Toolbars_Dock_Area_Left
            // 
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(215)))));
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 53);
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Left.Name = "_ConfinedWebBrowser_Toolbars_Dock_Area_Left";
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 48);
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Left.ToolbarsManager = this._ultraToolbarsManager;
            // 
            // _ConfinedWebBrowser_Toolbars_Dock_Area_Right
            // 
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(215)))));
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(560, 53);
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Right.Name = "_ConfinedWebBrowser_Toolbars_Dock_Area_Right";
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 48);
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Right.ToolbarsManager = this._ultraToolbarsManager;
            // 
            // _ConfinedWebBrowser_Toolbars_Dock_Area_Top
            // 
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(215)))));
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Top.Name = "_ConfinedWebBrowser_Toolbars_Dock_Area_Top";
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(560, 53);
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Top.ToolbarsManager = this._ultraToolbarsManager;
            // 
            // _ConfinedWebBrowser_Toolbars_Dock_Area_Bottom
            // 
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(215)))));
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 101);
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Bottom.Name = "_ConfinedWebBrowser_Toolbars_Dock_Area_Bottom";
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(560, 0);
            this._ConfinedWebBrowser_Toolbars_Dock_Area_Bottom.ToolbarsManager = this._ultraToolbarsManager;
            // 
            // _webBrowser
            // 
            this._webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this._webBrowser.Location = new System.Drawing.Point(0, 53);
            this._webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this._webBrowser.Name = "_webBrowser";
            this._webBrowser.ScriptErrorsSuppressed = true;
            this._webBrowser.Size = new System.Drawing.Size(560, 48);
            this._webBrowser.TabIndex = 5;
            // 
            // WebBrowserSansAddressEntry
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._webBrowser);
            this.Controls.Add(this._ConfinedWebBrowser_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._ConfinedWebBrowser_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._ConfinedWebBrowser_Toolbars_Dock_Area_Bottom);
            this.Controls.Add(this._ConfinedWebBrowser_Toolbars_Dock_Area_Top);
            this.Name = "WebBrowserSansAddressEntry";
            this.Size = new System.Drawing.Size(560, 101);
            ((System.ComponentModel.ISupportInitialize)(this._ultraToolbarsManager)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
