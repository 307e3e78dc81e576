namespace TelveTro.Practice.Presentation.Main {
    using System;
    
    
    public sealed partial class MainApp : TelveTro.Common.Shell.MainForm, IToolBarsProvider {
            private void InitializeComponent()
            {
                components = new System.ComponentModel.Container();
                Infragistics.Win.UltraWinToolbars.OptionSet optionSet = new Infragistics.Win.UltraWinToolbars.OptionSet("CalendarOptionSet");
                this._helpStatusPanel = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
                this._currentLoginPanel = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
                this._currentPeriodPanel = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
                this._databaseBackupWarningPanel = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup1 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem1 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem2 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem3 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem4 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem5 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem6 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem7 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem8 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem9 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem10 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem11 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem12 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem13 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem14 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem15 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem16 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem17 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem18 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem19 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem20 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem21 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem22 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem23 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem24 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem25 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem26 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem27 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem28 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem29 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup2 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem31 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem32 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem33 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem34 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem35 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem36 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem37 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem38 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem39 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem40 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem41 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem42 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem43 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem44 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem45 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem46 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem47 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem48 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem49 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup3 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem50 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem51 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem52 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem53 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem54 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem55 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem56 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem57 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem58 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem59 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem60 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem61 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem62 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem63 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem64 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem65 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem66 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem67 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem68 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem69 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem70 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem71 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem72 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem73 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem74 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem75 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem76 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem77 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem78 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem79 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem30 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
                Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainApp));
                this._syncDropDownButton = new Infragistics.Win.Misc.UltraDropDownButton();
                this._menuUltraToolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(components);
                this._addInteractionsUltraDropDownButton = new Infragistics.Win.Misc.UltraDropDownButton();
                this._mainAppToolbarsDockAreaTop = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
                this._mainAppToolbarsDockAreaBottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
                this._statusBar = new Infragistics.Win.UltraWinStatusBar.UltraStatusBar();
                this._mgrDocking = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
                this._mainAppUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
                this._mainAppUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
                this._mainAppUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
                this._mainAppUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
                this._mainAppAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
                this._screenContainerPanel = new TelveTro.Common.Controls.IUI.ScreenContainerPanel();
                this._navigatorUltraExplorerBar = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar();
                this._editMenuTimer = new System.Windows.Forms.Timer(this.components);
                this._screenPanel = new System.Windows.Forms.Panel();
                this._navigatorSplitter = new System.Windows.Forms.Splitter();
                this._toolTip = new System.Windows.Forms.ToolTip(this.components);
                ((System.ComponentModel.ISupportInitialize)(this._menuUltraToolbarsManager)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this._statusBar)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this._mgrDocking)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this._screenContainerPanel)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this._navigatorUltraExplorerBar)).BeginInit();
                this._screenPanel.SuspendLayout();
                this.SuspendLayout();
                // 
                // _syncDropDownButton
                // 
                this._syncDropDownButton.AcceptsFocus = false;
                this._syncDropDownButton.BackColorInternal = System.Drawing.Color.Transparent;
                this._syncDropDownButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.ButtonSoftExtended;
                this._syncDropDownButton.Location = new System.Drawing.Point(281, 167);
                this._syncDropDownButton.Name = "_syncDropDownButton";
                this._syncDropDownButton.PopupItemKey = "SyncPopupMenu";
                this._syncDropDownButton.PopupItemProvider = this._menuUltraToolbarsManager;
                this._syncDropDownButton.Size = new System.Drawing.Size(35, 22);
                this._syncDropDownButton.TabIndex = 68;
                this._syncDropDownButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
                this._syncDropDownButton.Click += new System.EventHandler(this._syncDropDownButton_Click);
                // 
                // _menuUltraToolbarsManager
                // 
                this._menuUltraToolbarsManager.DockWithinContainer = this;
                this._menuUltraToolbarsManager.DockWithinContainerBaseType = typeof(TelveTro.Common.Shell.MainForm);
                this._menuUltraToolbarsManager.MenuAnimationStyle = Infragistics.Win.UltraWinToolbars.MenuAnimationStyle.Slide;
                this._menuUltraToolbarsManager.OptionSets.Add(optionSet);
                this._menuUltraToolbarsManager.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
                this._menuUltraToolbarsManager.ShowFullMenusDelay = 500;
                this._menuUltraToolbarsManager.ShowMenuShadows = Infragistics.Win.DefaultableBoolean.True;
                this._menuUltraToolbarsManager.ShowQuickCustomizeButton = false;
                this._menuUltraToolbarsManager.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.OfficeXP;
                this._menuUltraToolbarsManager.ToolbarSettings.ToolOrientation = Infragistics.Win.UltraWinToolbars.ToolOrientation.Vertical;
                this._menuUltraToolbarsManager.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
                this._menuUltraToolbarsManager.DesignerFlags = 1;
                this._menuUltraToolbarsManager.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.MenuUltraToolbarsManager_ToolClick);
                // 
                // _addInteractionsUltraDropDownButton
                // 
                this._addInteractionsUltraDropDownButton.AcceptsFocus = false;
                this._addInteractionsUltraDropDownButton.AutoSize = true;
                this._addInteractionsUltraDropDownButton.BackColorInternal = System.Drawing.Color.Transparent;
                this._addInteractionsUltraDropDownButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.ButtonSoftExtended;
                this._addInteractionsUltraDropDownButton.Location = new System.Drawing.Point(281, 195);
                this._addInteractionsUltraDropDownButton.Name = "_addInteractionsUltraDropDownButton";
                this._addInteractionsUltraDropDownButton.PopupItemKey = "ActionsAddMenu";
                this._addInteractionsUltraDropDownButton.PopupItemProvider = this._menuUltraToolbarsManager;
                this._addInteractionsUltraDropDownButton.Size = new System.Drawing.Size(68, 22);
                this._addInteractionsUltraDropDownButton.TabIndex = 67;
                this._addInteractionsUltraDropDownButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
                this._addInteractionsUltraDropDownButton.Click += new System.EventHandler(this._addInteractionsUltraDropDownButton_Click);
                // 
                // _mainAppToolbarsDockAreaTop
                // 
                this._mainAppToolbarsDockAreaTop.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
                this._mainAppToolbarsDockAreaTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
                this._mainAppToolbarsDockAreaTop.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
                this._mainAppToolbarsDockAreaTop.ForeColor = System.Drawing.SystemColors.ControlText;
                this._mainAppToolbarsDockAreaTop.Location = new System.Drawing.Point(0, 18);
                this._mainAppToolbarsDockAreaTop.Name = "_mainAppToolbarsDockAreaTop";
                this._mainAppToolbarsDockAreaTop.Size = new System.Drawing.Size(792, 0);
                this._mainAppToolbarsDockAreaTop.ToolbarsManager = this._menuUltraToolbarsManager;
                // 
                // _mainAppToolbarsDockAreaBottom
                // 
                this._mainAppToolbarsDockAreaBottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
                this._mainAppToolbarsDockAreaBottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
                this._mainAppToolbarsDockAreaBottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
                this._mainAppToolbarsDockAreaBottom.ForeColor = System.Drawing.SystemColors.ControlText;
                this._mainAppToolbarsDockAreaBottom.Location = new System.Drawing.Point(0, 487);
                this._mainAppToolbarsDockAreaBottom.Name = "_mainAppToolbarsDockAreaBottom";
                this._mainAppToolbarsDockAreaBottom.Size = new System.Drawing.Size(792, 0);
                this._mainAppToolbarsDockAreaBottom.ToolbarsManager = this._menuUltraToolbarsManager;
                // 
                // _statusBar
                // 
                this._statusBar.Location = new System.Drawing.Point(0, 509);
                this._statusBar.Name = "_statusBar";
                this._helpStatusPanel.SizingMode = Infragistics.Win.UltraWinStatusBar.PanelSizingMode.Spring;
                this._currentLoginPanel.SizingMode = Infragistics.Win.UltraWinStatusBar.PanelSizingMode.Automatic;
                this._currentLoginPanel.Visible = false;
                this._currentPeriodPanel.SizingMode = Infragistics.Win.UltraWinStatusBar.PanelSizingMode.Automatic;
                this._currentPeriodPanel.Visible = false;
                this._databaseBackupWarningPanel.Appearance.ForeColor = System.Drawing.Color.Red;
                this._databaseBackupWarningPanel.SizingMode = Infragistics.Win.UltraWinStatusBar.PanelSizingMode.Automatic;
                this._databaseBackupWarningPanel.Visible = false;
                this._statusBar.Panels.AddRange(new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel[] {
                            this._helpStatusPanel,
                            this._currentLoginPanel,
                            this._currentPeriodPanel,
                            this._databaseBackupWarningPanel});
                this._statusBar.Size = new System.Drawing.Size(792, 23);
                this._statusBar.TabIndex = 5;
                // 
                // _mgrDocking
                // 
                this._mgrDocking.HostControl = this;
                this._mgrDocking.NavigatorSettings.Enabled = false;
                this._mgrDocking.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
                this._mgrDocking.AfterPaneButtonClick += new Infragistics.Win.UltraWinDock.PaneButtonEventHandler(this.mgrDocking_AfterPaneButtonClick);
                // 
                // _mainAppUnpinnedTabAreaLeft
                // 
                this._mainAppUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
                this._mainAppUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this._mainAppUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 18);
                this._mainAppUnpinnedTabAreaLeft.Name = "_mainAppUnpinnedTabAreaLeft";
                this._mainAppUnpinnedTabAreaLeft.Owner = this._mgrDocking;
                this._mainAppUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 469);
                this._mainAppUnpinnedTabAreaLeft.TabIndex = 6;
                // 
                // _mainAppUnpinnedTabAreaRight
                // 
                this._mainAppUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
                this._mainAppUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this._mainAppUnpinnedTabAreaRight.Location = new System.Drawing.Point(792, 18);
                this._mainAppUnpinnedTabAreaRight.Name = "_mainAppUnpinnedTabAreaRight";
                this._mainAppUnpinnedTabAreaRight.Owner = this._mgrDocking;
                this._mainAppUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 469);
                this._mainAppUnpinnedTabAreaRight.TabIndex = 7;
                // 
                // _mainAppUnpinnedTabAreaTop
                // 
                this._mainAppUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
                this._mainAppUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this._mainAppUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 18);
                this._mainAppUnpinnedTabAreaTop.Name = "_mainAppUnpinnedTabAreaTop";
                this._mainAppUnpinnedTabAreaTop.Owner = this._mgrDocking;
                this._mainAppUnpinnedTabAreaTop.Size = new System.Drawing.Size(792, 0);
                this._mainAppUnpinnedTabAreaTop.TabIndex = 8;
                // 
                // _mainAppUnpinnedTabAreaBottom
                // 
                this._mainAppUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
                this._mainAppUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this._mainAppUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 487);
                this._mainAppUnpinnedTabAreaBottom.Name = "_mainAppUnpinnedTabAreaBottom";
                this._mainAppUnpinnedTabAreaBottom.Owner = this._mgrDocking;
                this._mainAppUnpinnedTabAreaBottom.Size = new System.Drawing.Size(792, 0);
                this._mainAppUnpinnedTabAreaBottom.TabIndex = 9;
                // 
                // _mainAppAutoHideControl
                // 
                this._mainAppAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this._mainAppAutoHideControl.Location = new System.Drawing.Point(21, 151);
                this._mainAppAutoHideControl.Name = "_mainAppAutoHideControl";
                this._mainAppAutoHideControl.Owner = this._mgrDocking;
                this._mainAppAutoHideControl.Size = new System.Drawing.Size(11, 336);
                this._mainAppAutoHideControl.TabIndex = 10;
                // 
                // _screenContainerPanel
                // 
                this._screenContainerPanel.AutoScroll = true;
                this._screenContainerPanel.BackgroundImageNoDistort = false;
                this._screenContainerPanel.BackgroundImageSizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
                this._screenContainerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
                this._screenContainerPanel.HomeScreen = null;
                this._screenContainerPanel.Location = new System.Drawing.Point(155, 0);
                this._screenContainerPanel.Name = "_screenContainerPanel";
                this._screenContainerPanel.Size = new System.Drawing.Size(637, 469);
                this._screenContainerPanel.TabIndex = 43;
                // 
                // _navigatorUltraExplorerBar
                // 
                this._navigatorUltraExplorerBar.AllowDrop = false;
                this._navigatorUltraExplorerBar.Dock = System.Windows.Forms.DockStyle.Left;
                ultraExplorerBarItem1.Settings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.Label;
                ultraExplorerBarItem1.Key = "Actions";
                ultraExplorerBarItem1.Text = "Actions";
                ultraExplorerBarItem2.Key = "ViewFirmDD";
                ultraExplorerBarItem2.Text = "Dashboard";
                ultraExplorerBarItem3.Key = "FilePrintReports";
                ultraExplorerBarItem3.Text = "Print Reports";
                ultraExplorerBarItem4.Key = "FilePrintLabelsLetters";
                ultraExplorerBarItem4.Text = "Print Labels & Letters";
                ultraExplorerBarItem5.Key = "ActionsChangePeriods";
                ultraExplorerBarItem5.Text = "Change Periods";
                ultraExplorerBarItem6.Settings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.Label;
                ultraExplorerBarItem6.Key = "Setup";
                ultraExplorerBarItem6.Text = "Setup";
                ultraExplorerBarItem7.Key = "SetupFirm";
                ultraExplorerBarItem7.Text = "Firm";
                ultraExplorerBarItem8.Key = "SetupOffices";
                ultraExplorerBarItem8.Text = "Offices";
                ultraExplorerBarItem9.Key = "SetupOfficeCustomFields";
                ultraExplorerBarItem9.Text = "Office Custom Fields";
                ultraExplorerBarItem10.Key = "SetupGroupingsStaffDepartments";
                ultraExplorerBarItem10.Text = "Departments";
                ultraExplorerBarItem11.Key = "SetupBankAccounts";
                ultraExplorerBarItem11.Text = "Bank Accounts";
                ultraExplorerBarItem12.Key = "SetupSecurityGroups";
                ultraExplorerBarItem12.Text = "Security Groups";
                ultraExplorerBarItem13.Key = "SetupActivities";
                ultraExplorerBarItem13.Text = "Activites";
                ultraExplorerBarItem14.Key = "SetupGroupingsActivitiesCategories";
                ultraExplorerBarItem14.Text = "Activity Categories";
                ultraExplorerBarItem15.Key = "SetupActivityCustomFields";
                ultraExplorerBarItem15.Text = "Activity Custom Fields";
                ultraExplorerBarItem16.Key = "SetupGroupingsContactsCategories";
                ultraExplorerBarItem16.Text = "<Contact> <ContactCategories>";
                ultraExplorerBarItem17.Key = "SetupStandardText";
                ultraExplorerBarItem17.Text = "Standard Text";
                ultraExplorerBarItem18.Key = "SetupCustomFormats";
                ultraExplorerBarItem18.Text = "Custom Formats";
                ultraExplorerBarItem19.Key = "SetupCPESponsors";
                ultraExplorerBarItem19.Text = "<CPECourse> Sponsors";
                ultraExplorerBarItem20.Key = "SetupNoteCustomFields";
                ultraExplorerBarItem20.Text = "<InteractionNote>";
                ultraExplorerBarItem21.Key = "SetupPhoneCallCustomFields";
                ultraExplorerBarItem21.Text = "<InteractionPhoneCall>";
                ultraExplorerBarItem22.Key = "SetupPhoneMessageCustomFields";
                ultraExplorerBarItem22.Text = "<InteractionPhoneMessage>";
                ultraExplorerBarItem23.Key = "SetupScheduledPhoneCallCustomFields";
                ultraExplorerBarItem23.Text = "<ScheduledPhoneCall>";
                ultraExplorerBarItem24.Key = "SetupScheduleBenefitCustomFields";
                ultraExplorerBarItem24.Text = "<ScheduledBenefit>";
                ultraExplorerBarItem25.Key = "SetupMeetingCustomFields";
                ultraExplorerBarItem25.Text = "<Meeting>";
                ultraExplorerBarItem26.Key = "SetupToDoCustomFields";
                ultraExplorerBarItem26.Text = "<ToDo>";
                ultraExplorerBarItem27.Key = "SetupEducationCourseCustomFields";
                ultraExplorerBarItem27.Text = "<CPECourse>";
                ultraExplorerBarItem28.Key = "SetupContactCustomFields";
                ultraExplorerBarItem28.Text = "<Contact> Custom Fields";
                ultraExplorerBarItem29.Key = "SetupGroupingsCalendarCategories";
                ultraExplorerBarItem29.Text = "Calendar Categories";
                ultraExplorerBarItem30.Key = "ActionsVatPeriods";
                ultraExplorerBarItem30.Text = "Vat Periods";
                ultraExplorerBarGroup1.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
                            ultraExplorerBarItem1,
                            ultraExplorerBarItem2,
                            ultraExplorerBarItem3,
                            ultraExplorerBarItem4,
                            ultraExplorerBarItem5,
                            ultraExplorerBarItem30,
                            ultraExplorerBarItem6,
                            ultraExplorerBarItem7,
                            ultraExplorerBarItem8,
                            ultraExplorerBarItem9,
                            ultraExplorerBarItem10,
                            ultraExplorerBarItem11,
                            ultraExplorerBarItem12,
                            ultraExplorerBarItem13,
                            ultraExplorerBarItem14,
                            ultraExplorerBarItem15,
                            ultraExplorerBarItem16,
                            ultraExplorerBarItem17,
                            ultraExplorerBarItem18,
                            ultraExplorerBarItem19,
                            ultraExplorerBarItem20,
                            ultraExplorerBarItem21,
                            ultraExplorerBarItem22,
                            ultraExplorerBarItem23,
                            ultraExplorerBarItem24,
                            ultraExplorerBarItem25,
                            ultraExplorerBarItem26,
                            ultraExplorerBarItem27,
                            ultraExplorerBarItem28,
                            ultraExplorerBarItem29});
                ultraExplorerBarGroup1.Key = "FirmGroup";
                ultraExplorerBarGroup1.Text = "Firm";
                ultraExplorerBarItem31.Settings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.Label;
                ultraExplorerBarItem31.Key = "Actions";
                ultraExplorerBarItem31.Text = "Actions";
                ultraExplorerBarItem32.Key = "ViewStaffDD";
                ultraExplorerBarItem32.Text = "Dashboard";
                ultraExplorerBarItem33.Key = "ActionsTimeExpenseEntry";
                ultraExplorerBarItem33.Text = "Enter Time & Expenses";
                ultraExplorerBarItem34.Key = "ViewStaffCalendar";
                ultraExplorerBarItem34.Text = "Staff Calendar";
                ultraExplorerBarItem35.Key = "ViewStaffInOutBoard";
                ultraExplorerBarItem35.Text = "Staff In/Out Board";
                ultraExplorerBarItem36.Key = "ActionsManageStaff";
                ultraExplorerBarItem36.Text = "Manage <Staff>";
                ultraExplorerBarItem37.Key = "ViewOutlookMail";
                ultraExplorerBarItem37.Text = "Outlook® Mail";
                ultraExplorerBarItem38.Key = "ViewOutlookCalendar";
                ultraExplorerBarItem38.Text = "Outlook® Calendar";
                ultraExplorerBarItem39.Key = "ViewOutlookContacts";
                ultraExplorerBarItem39.Text = "Outlook® Contacts";
                ultraExplorerBarItem40.Key = "ViewOutlookTasks";
                ultraExplorerBarItem40.Text = "Outlook® Tasks";
                ultraExplorerBarItem41.Settings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.Label;
                ultraExplorerBarItem41.Key = "Setup";
                ultraExplorerBarItem41.Text = "Setup";
                ultraExplorerBarItem42.Key = "SetupStaff";
                ultraExplorerBarItem42.Text = "Staff";
                ultraExplorerBarItem43.Key = "SetupStaffCustomFields";
                ultraExplorerBarItem43.Text = "Staff Custom Fields";
                ultraExplorerBarItem44.Key = "SetupTimeExpenseCustomFields";
                ultraExplorerBarItem44.Text = "Time & Expense Entry Custom Fields";
                ultraExplorerBarItem45.Key = "SetupGroupingsStaffLevels";
                ultraExplorerBarItem45.Text = "Levels";
                ultraExplorerBarItem46.Key = "SetupGroupingsStaffSkillAreas";
                ultraExplorerBarItem46.Text = "Skill Areas";
                ultraExplorerBarItem47.Key = "SetupGroupingsStaffSkillRatings";
                ultraExplorerBarItem47.Text = "Skill Ratings";
                ultraExplorerBarItem48.Key = "SetupStaffRateDescriptions";
                ultraExplorerBarItem48.Text = "Rate Descriptions";
                ultraExplorerBarItem49.Key = "SetupUserPreferences";
                ultraExplorerBarItem49.Text = "User Preferences";
                ultraExplorerBarGroup2.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
                            ultraExplorerBarItem31,
                            ultraExplorerBarItem32,
                            ultraExplorerBarItem33,
                            ultraExplorerBarItem34,
                            ultraExplorerBarItem35,
                            ultraExplorerBarItem36,
                            ultraExplorerBarItem37,
                            ultraExplorerBarItem38,
                            ultraExplorerBarItem39,
                            ultraExplorerBarItem40,
                            ultraExplorerBarItem41,
                            ultraExplorerBarItem42,
                            ultraExplorerBarItem43,
                            ultraExplorerBarItem44,
                            ultraExplorerBarItem45,
                            ultraExplorerBarItem46,
                            ultraExplorerBarItem47,
                            ultraExplorerBarItem48,
                            ultraExplorerBarItem49});
                ultraExplorerBarGroup2.Key = "StaffGroup";
                ultraExplorerBarGroup2.Text = "Staff";
                ultraExplorerBarItem50.Settings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.Label;
                ultraExplorerBarItem50.Key = "Actions";
                ultraExplorerBarItem50.Text = "Actions";
                ultraExplorerBarItem51.Key = "ViewClientDD";
                ultraExplorerBarItem51.Text = "Dashboard";
                ultraExplorerBarItem52.Key = "ViewClientCalendar";
                ultraExplorerBarItem52.Text = "Client Calendar";
                ultraExplorerBarItem53.Key = "ActionsBilling";
                ultraExplorerBarItem53.Text = "Billing";
                ultraExplorerBarItem54.Key = "ActionsReceiptAdjustmentEntry";
                ultraExplorerBarItem54.Text = "Enter Receipts & Adjustments";
                ultraExplorerBarItem55.Key = "FilePrintInvoicesStatements";
                ultraExplorerBarItem55.Text = "Print Invoices & Statements";
                ultraExplorerBarItem56.Key = "ActionsAssessServiceCharges";
                ultraExplorerBarItem56.Text = "Assess Service Charges";
                ultraExplorerBarItem57.Key = "ActionsManageProjects";
                ultraExplorerBarItem57.Text = "Manage Projects";
                ultraExplorerBarItem58.Key = "ActionsManageClients";
                ultraExplorerBarItem58.Text = "Manage <Clients>";
                ultraExplorerBarItem59.Settings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.Label;
                ultraExplorerBarItem59.Key = "Setup";
                ultraExplorerBarItem59.Text = "Setup";
                ultraExplorerBarItem60.Key = "SetupClients";
                ultraExplorerBarItem60.Text = "Clients";
                ultraExplorerBarItem61.Key = "SetupClientCustomFields";
                ultraExplorerBarItem61.Text = "Client Custom Fields";
                ultraExplorerBarItem62.Key = "SetupGroupingsClientsEntities";
                ultraExplorerBarItem62.Text = "Entities";
                ultraExplorerBarItem63.Key = "SetupGroupingsEngagementsCategories";
                ultraExplorerBarItem63.Text = "Engagement Categories";
                ultraExplorerBarItem64.Key = "SetupTemplatesEngagements";
                ultraExplorerBarItem64.Text = "Engagement Templages";
                ultraExplorerBarItem65.Key = "SetupEngagementCustomFields";
                ultraExplorerBarItem65.Text = "<Engagement> Custom Fields";
                ultraExplorerBarItem66.Key = "SetupTemplatesProjects";
                ultraExplorerBarItem66.Text = "Project Templates";
                ultraExplorerBarItem67.Key = "SetupProjectCustomFields";
                ultraExplorerBarItem67.Text = "<Project> Custom Fields";
                ultraExplorerBarItem68.Key = "SetupTaskCustomFields";
                ultraExplorerBarItem68.Text = "<Task> Custom Fields";
                ultraExplorerBarItem69.Key = "SetupTrackingDescriptions";
                ultraExplorerBarItem69.Text = "Tracking Descriptions";
                ultraExplorerBarItem70.Key = "SetupTaxesTaxAuthorities";
                ultraExplorerBarItem70.Text = "Taxing Authorities";
                ultraExplorerBarItem71.Key = "SetupTaxesTaxAreas";
                ultraExplorerBarItem71.Text = "Tax Areas";
                ultraExplorerBarItem72.Key = "SetupServiceCharges";
                ultraExplorerBarItem72.Text = "Service Charges";
                ultraExplorerBarItem73.Key = "SetupInvoiceCustomFields";
                ultraExplorerBarItem73.Text = "Invoice Custom Fields";
                ultraExplorerBarItem74.Key = "SetupReceiptAdjustmentCustomFields";
                ultraExplorerBarItem74.Text = "Receipt & Adjustment Entry Custom Fields";
                ultraExplorerBarItem75.Key = "SetupRecurringBillDescriptions";
                ultraExplorerBarItem75.Text = "Recurring Bill Descriptions";
                ultraExplorerBarItem76.Key = "SetupClientRetentionReferralSources";
                ultraExplorerBarItem76.Text = "Referral Sources";
                ultraExplorerBarItem77.Key = "SetupClientRetentionWonReasons";
                ultraExplorerBarItem77.Text = "Won Reasons";
                ultraExplorerBarItem78.Key = "SetupClientRetentionLostReasons";
                ultraExplorerBarItem78.Text = "Lost Reasons";
                ultraExplorerBarItem79.Key = "SetupClientRetentionLostTo";
                ultraExplorerBarItem79.Text = "Lost To";
                ultraExplorerBarGroup3.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
                            ultraExplorerBarItem50,
                            ultraExplorerBarItem51,
                            ultraExplorerBarItem52,
                            ultraExplorerBarItem53,
                            ultraExplorerBarItem54,
                            ultraExplorerBarItem55,
                            ultraExplorerBarItem56,
                            ultraExplorerBarItem57,
                            ultraExplorerBarItem58,
                            ultraExplorerBarItem59,
                            ultraExplorerBarItem60,
                            ultraExplorerBarItem61,
                            ultraExplorerBarItem62,
                            ultraExplorerBarItem63,
                            ultraExplorerBarItem64,
                            ultraExplorerBarItem65,
                            ultraExplorerBarItem66,
                            ultraExplorerBarItem67,
                            ultraExplorerBarItem68,
                            ultraExplorerBarItem69,
                            ultraExplorerBarItem70,
                            ultraExplorerBarItem71,
                            ultraExplorerBarItem72,
                            ultraExplorerBarItem73,
                            ultraExplorerBarItem74,
                            ultraExplorerBarItem75,
                            ultraExplorerBarItem76,
                            ultraExplorerBarItem77,
                            ultraExplorerBarItem78,
                            ultraExplorerBarItem79});
                ultraExplorerBarGroup3.Key = "ClientsGroup";
                ultraExplorerBarGroup3.Text = "Clients";
                this._navigatorUltraExplorerBar.Groups.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup[] {
                            ultraExplorerBarGroup1,
                            ultraExplorerBarGroup2,
                            ultraExplorerBarGroup3});
                this._navigatorUltraExplorerBar.GroupSettings.AllowDrag = Infragistics.Win.DefaultableBoolean.False;
                this._navigatorUltraExplorerBar.GroupSettings.AllowItemDrop = Infragistics.Win.DefaultableBoolean.False;
                appearance1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(66)))), ((int)(((byte)(139)))));
                this._navigatorUltraExplorerBar.GroupSettings.AppearancesLarge.NavigationPaneCollapsedGroupAreaAppearance = appearance1;
                this._navigatorUltraExplorerBar.ImageSizeSmall = new System.Drawing.Size(24, 24);
                this._navigatorUltraExplorerBar.ItemSettings.Height = 24;
                this._navigatorUltraExplorerBar.ItemSettings.Indent = 0;
                this._navigatorUltraExplorerBar.ItemSettings.UseDefaultImage = Infragistics.Win.DefaultableBoolean.False;
                this._navigatorUltraExplorerBar.Location = new System.Drawing.Point(0, 0);
                this._navigatorUltraExplorerBar.Name = "_navigatorUltraExplorerBar";
                this._navigatorUltraExplorerBar.NavigationAllowGroupReorder = false;
                this._navigatorUltraExplorerBar.NavigationPaneExpansionMode = Infragistics.Win.UltraWinExplorerBar.NavigationPaneExpansionMode.OnButtonClick;
                this._navigatorUltraExplorerBar.ShowDefaultContextMenu = false;
                this._navigatorUltraExplorerBar.Size = new System.Drawing.Size(152, 469);
                this._navigatorUltraExplorerBar.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.OutlookNavigationPane;
                this._navigatorUltraExplorerBar.TabIndex = 55;
                this._navigatorUltraExplorerBar.Visible = false;
                this._navigatorUltraExplorerBar.ItemClick += new Infragistics.Win.UltraWinExplorerBar.ItemClickEventHandler(this.Navigator_ItemClick);
                this._navigatorUltraExplorerBar.NavigationPaneCollapsed += new System.EventHandler(this.NavigationArea_PinnedChanged);
                this._navigatorUltraExplorerBar.NavigationPaneExpanded += new System.EventHandler(this.NavigationArea_PinnedChanged);
                this._navigatorUltraExplorerBar.SizeChanged += new System.EventHandler(this.NavigationArea_SizeChanged);
                // 
                // _editMenuTimer
                // 
                this._editMenuTimer.Tick += new System.EventHandler(this.EditMenuTimer_Tick);
                // 
                // _screenPanel
                // 
                this._screenPanel.Controls.Add(this._screenContainerPanel);
                this._screenPanel.Controls.Add(this._navigatorSplitter);
                this._screenPanel.Controls.Add(this._syncDropDownButton);
                this._screenPanel.Controls.Add(this._addInteractionsUltraDropDownButton);
                this._screenPanel.Controls.Add(this._navigatorUltraExplorerBar);
                this._screenPanel.Dock = System.Windows.Forms.DockStyle.Fill;
                this._screenPanel.Location = new System.Drawing.Point(0, 18);
                this._screenPanel.Name = "_screenPanel";
                this._screenPanel.Size = new System.Drawing.Size(792, 469);
                this._screenPanel.TabIndex = 61;
                // 
                // _navigatorSplitter
                // 
                this._navigatorSplitter.Location = new System.Drawing.Point(152, 0);
                this._navigatorSplitter.Name = "_navigatorSplitter";
                this._navigatorSplitter.Size = new System.Drawing.Size(3, 469);
                this._navigatorSplitter.TabIndex = 68;
                this._navigatorSplitter.TabStop = false;
                // 
                // MainApp
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                this.Controls.Add(this._mainAppAutoHideControl);
                this.Controls.Add(this._screenPanel);
                this.Controls.Add(this._mainAppUnpinnedTabAreaTop);
                this.Controls.Add(this._mainAppUnpinnedTabAreaBottom);
                this.Controls.Add(this._mainAppUnpinnedTabAreaRight);
                this.Controls.Add(this._mainAppUnpinnedTabAreaLeft);
                this.Controls.Add(this._mainAppToolbarsDockAreaTop);
                this.Controls.Add(this._mainAppToolbarsDockAreaBottom);
                this.Controls.Add(this._statusBar);
                this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
                this.KeyPreview = true;
                this.Name = "MainApp";
                this.Size = new System.Drawing.Size(1024, 768);
                this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                this.Text = "Microsoft® Visual Studio® 2008";
                this.Controls.SetChildIndex(this._statusBar, 0);
                this.Controls.SetChildIndex(this._mainAppToolbarsDockAreaBottom, 0);
                this.Controls.SetChildIndex(this._mainAppToolbarsDockAreaTop, 0);
                this.Controls.SetChildIndex(this._mainAppUnpinnedTabAreaLeft, 0);
                this.Controls.SetChildIndex(this._mainAppUnpinnedTabAreaRight, 0);
                this.Controls.SetChildIndex(this._mainAppUnpinnedTabAreaBottom, 0);
                this.Controls.SetChildIndex(this._mainAppUnpinnedTabAreaTop, 0);
                this.Controls.SetChildIndex(this._screenPanel, 0);
                this.Controls.SetChildIndex(this._mainAppAutoHideControl, 0);
                ((System.ComponentModel.ISupportInitialize)(this._menuUltraToolbarsManager)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this._statusBar)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this._mgrDocking)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this._screenContainerPanel)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this._navigatorUltraExplorerBar)).EndInit();
                this._screenPanel.ResumeLayout(false);
                this.ResumeLayout(false);
                this.PerformLayout();

            }
    }
}
