#pragma warning disable 1591

namespace TelveTro.Practice.Presentation.Main.ToolActions {
    partial class LockDatabaseForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region the Windows Form Designer generated code

        /// <summary>
        /// This method is required for Windows Forms Designer support.
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this._cancelButton = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this._tableLayoutPanelLocakDatabase = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new TelveTro.Common.Controls.CaptionLabel();
            this._gridRestrictedStaff = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._multiSelectionControl = new TelveTro.Practice.Presentation.Setup.LinkedMultiSelectionControl();
            this.label3 = new TelveTro.Common.Controls.CaptionLabel();
            this._lockMessageTextBox = new System.Windows.Forms.TextBox();
            this._permitRestrictedStaffCheckBox = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._restrictAdministratorCheckBox = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this._tableLayoutPanelSendMessage = new System.Windows.Forms.TableLayoutPanel();
            this.label4 = new TelveTro.Common.Controls.CaptionLabel();
            this._gridLoggedInStaff = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this.label1 = new TelveTro.Common.Controls.CaptionLabel();
            this._notificationTextBox = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._sendToAllButton = new System.Windows.Forms.Button();
            this._sendToSelectedButton = new System.Windows.Forms.Button();
            this._logoutSelectedButton = new System.Windows.Forms.Button();
            this._refreshButton = new System.Windows.Forms.Button();
            this._applyButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._tableLayoutPanelTabControl = new System.Windows.Forms.TableLayoutPanel();
            this._flowLayoutPanelOKCancelApply = new System.Windows.Forms.FlowLayoutPanel();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this._tableLayoutPanelLocakDatabase.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gridRestrictedStaff)).BeginInit();
            this.tabPage2.SuspendLayout();
            this._tableLayoutPanelSendMessage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gridLoggedInStaff)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this._tableLayoutPanelTabControl.SuspendLayout();
            this._flowLayoutPanelOKCancelApply.SuspendLayout();
            this.SuspendLayout();
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(588, 3);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 3;
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this.CancelButtonClick);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(3, 3);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(741, 455);
            this.tabControl1.TabIndex = 1;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.TabControl1SelectedIndexChanged);
            this.tabControl1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GridMouseDown);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this._tableLayoutPanelLocakDatabase);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(733, 429);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // _tableLayoutPanelLocakDatabase
            // 
            this._tableLayoutPanelLocakDatabase.ColumnCount = 2;
            this._tableLayoutPanelLocakDatabase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanelLocakDatabase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelLocakDatabase.Controls.Add(this.label2, 0, 5);
            this._tableLayoutPanelLocakDatabase.Controls.Add(this._gridRestrictedStaff, 0, 6);
            this._tableLayoutPanelLocakDatabase.Controls.Add(this._multiSelectionControl, 1, 4);
            this._tableLayoutPanelLocakDatabase.Controls.Add(this.label3, 0, 0);
            this._tableLayoutPanelLocakDatabase.Controls.Add(this._lockMessageTextBox, 0, 1);
            this._tableLayoutPanelLocakDatabase.Controls.Add(this._permitRestrictedStaffCheckBox, 0, 3);
            this._tableLayoutPanelLocakDatabase.Controls.Add(this._restrictAdministratorCheckBox, 0, 2);
            this._tableLayoutPanelLocakDatabase.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanelLocakDatabase.Location = new System.Drawing.Point(3, 3);
            this._tableLayoutPanelLocakDatabase.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanelLocakDatabase.Name = "_tableLayoutPanelLocakDatabase";
            this._tableLayoutPanelLocakDatabase.RowCount = 7;
            this._tableLayoutPanelLocakDatabase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelLocakDatabase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 56F));
            this._tableLayoutPanelLocakDatabase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelLocakDatabase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelLocakDatabase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelLocakDatabase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelLocakDatabase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelLocakDatabase.Size = new System.Drawing.Size(727, 423);
            this._tableLayoutPanelLocakDatabase.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this._tableLayoutPanelLocakDatabase.SetColumnSpan(this.label2, 2);
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(3, 168);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(721, 28);
            this.label2.TabIndex = 5;
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _gridRestrictedStaff
            // 
            this._tableLayoutPanelLocakDatabase.SetColumnSpan(this._gridRestrictedStaff, 2);
            this._gridRestrictedStaff.DisplayLayout.MaxColScrollRegions = 1;
            this._gridRestrictedStaff.DisplayLayout.MaxRowScrollRegions = 1;
            this._gridRestrictedStaff.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._gridRestrictedStaff.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._gridRestrictedStaff.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this._gridRestrictedStaff.DisplayLayout.Override.MaxSelectedCells = 0;
            this._gridRestrictedStaff.DisplayLayout.Override.MaxSelectedRows = 0;
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            appearance2.BackColor = System.Drawing.SystemColors.Control;
            this._gridRestrictedStaff.DisplayLayout.Override.RowAlternateAppearance = appearance2;
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            appearance3.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._gridRestrictedStaff.DisplayLayout.Override.RowAppearance = appearance3;
            this._gridRestrictedStaff.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._gridRestrictedStaff.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            this._gridRestrictedStaff.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            this._gridRestrictedStaff.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this._gridRestrictedStaff.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridRestrictedStaff.Location = new System.Drawing.Point(3, 199);
            this._gridRestrictedStaff.MinimumSize = new System.Drawing.Size(20, 20);
            this._gridRestrictedStaff.Name = "_gridRestrictedStaff";
            this._gridRestrictedStaff.ReadOnlyTemplateOnBottom = true;
            this._gridRestrictedStaff.Size = new System.Drawing.Size(721, 221);
            this._gridRestrictedStaff.TabIndex = 0;
            this._gridRestrictedStaff.TabStop = false;
            this._gridRestrictedStaff.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.GridRestrictedStaffInitializeLayout);
            this._gridRestrictedStaff.MouseEnterElement += new Infragistics.Win.UIElementEventHandler(this.GridMouseEnterElement);
            this._gridRestrictedStaff.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GridMouseDown);
            // 
            // _multiSelectionControl
            // 
            this._multiSelectionControl.Location = new System.Drawing.Point(20, 140);
            this._multiSelectionControl.Margin = new System.Windows.Forms.Padding(0);
            this._multiSelectionControl.MinimumSize = new System.Drawing.Size(20, 20);
            this._multiSelectionControl.Name = "_multiSelectionControl";
            this._multiSelectionControl.OnlyAllowOneSelection = false;
            this._multiSelectionControl.Size = new System.Drawing.Size(376, 26);
            this._multiSelectionControl.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this._tableLayoutPanelLocakDatabase.SetColumnSpan(this.label3, 2);
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Location = new System.Drawing.Point(3, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(721, 28);
            this.label3.TabIndex = 0;
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _lockMessageTextBox
            // 
            this._tableLayoutPanelLocakDatabase.SetColumnSpan(this._lockMessageTextBox, 2);
            this._lockMessageTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._lockMessageTextBox.Location = new System.Drawing.Point(3, 31);
            this._lockMessageTextBox.Multiline = true;
            this._lockMessageTextBox.Name = "_lockMessageTextBox";
            this._lockMessageTextBox.Size = new System.Drawing.Size(721, 50);
            this._lockMessageTextBox.TabIndex = 1;
            // 
            // _permitRestrictedStaffCheckBox
            // 
            this._permitRestrictedStaffCheckBox.AutoSize = true;
            this._tableLayoutPanelLocakDatabase.SetColumnSpan(this._permitRestrictedStaffCheckBox, 2);
            this._permitRestrictedStaffCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._permitRestrictedStaffCheckBox.Location = new System.Drawing.Point(3, 115);
            this._permitRestrictedStaffCheckBox.Name = "_permitRestrictedStaffCheckBox";
            this._permitRestrictedStaffCheckBox.Size = new System.Drawing.Size(721, 22);
            this._permitRestrictedStaffCheckBox.TabIndex = 3;
            // 
            // _restrictAdministratorCheckBox
            // 
            this._restrictAdministratorCheckBox.AutoSize = true;
            this._tableLayoutPanelLocakDatabase.SetColumnSpan(this._restrictAdministratorCheckBox, 2);
            this._restrictAdministratorCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._restrictAdministratorCheckBox.Location = new System.Drawing.Point(3, 87);
            this._restrictAdministratorCheckBox.Name = "_restrictAdministratorCheckBox";
            this._restrictAdministratorCheckBox.Size = new System.Drawing.Size(721, 22);
            this._restrictAdministratorCheckBox.TabIndex = 2;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this._tableLayoutPanelSendMessage);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(733, 429);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // _tableLayoutPanelSendMessage
            // 
            this._tableLayoutPanelSendMessage.ColumnCount = 2;
            this._tableLayoutPanelSendMessage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanelSendMessage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelSendMessage.Controls.Add(this.label4, 0, 0);
            this._tableLayoutPanelSendMessage.Controls.Add(this._gridLoggedInStaff, 0, 1);
            this._tableLayoutPanelSendMessage.Controls.Add(this.label1, 0, 2);
            this._tableLayoutPanelSendMessage.Controls.Add(this._notificationTextBox, 0, 3);
            this._tableLayoutPanelSendMessage.Controls.Add(this.flowLayoutPanel1, 0, 4);
            this._tableLayoutPanelSendMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanelSendMessage.Location = new System.Drawing.Point(3, 3);
            this._tableLayoutPanelSendMessage.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanelSendMessage.Name = "_tableLayoutPanelSendMessage";
            this._tableLayoutPanelSendMessage.RowCount = 5;
            this._tableLayoutPanelSendMessage.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelSendMessage.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelSendMessage.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelSendMessage.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 56F));
            this._tableLayoutPanelSendMessage.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelSendMessage.Size = new System.Drawing.Size(727, 423);
            this._tableLayoutPanelSendMessage.TabIndex = 10;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label4.Location = new System.Drawing.Point(3, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(239, 28);
            this.label4.TabIndex = 8;
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _gridLoggedInStaff
            // 
            this._tableLayoutPanelSendMessage.SetColumnSpan(this._gridLoggedInStaff, 2);
            this._gridLoggedInStaff.DisplayLayout.MaxColScrollRegions = 1;
            this._gridLoggedInStaff.DisplayLayout.MaxRowScrollRegions = 1;
            this._gridLoggedInStaff.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._gridLoggedInStaff.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this._gridLoggedInStaff.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            appearance4.BackColor = System.Drawing.SystemColors.Control;
            this._gridLoggedInStaff.DisplayLayout.Override.RowAlternateAppearance = appearance4;
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            appearance5.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._gridLoggedInStaff.DisplayLayout.Override.RowAppearance = appearance5;
            this._gridLoggedInStaff.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            this._gridLoggedInStaff.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.ExtendedAutoDrag;
            this._gridLoggedInStaff.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this._gridLoggedInStaff.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this._gridLoggedInStaff.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridLoggedInStaff.Location = new System.Drawing.Point(3, 31);
            this._gridLoggedInStaff.MinimumSize = new System.Drawing.Size(20, 20);
            this._gridLoggedInStaff.Name = "_gridLoggedInStaff";
            this._gridLoggedInStaff.ReadOnlyTemplateOnBottom = true;
            this._gridLoggedInStaff.Size = new System.Drawing.Size(721, 277);
            this._gridLoggedInStaff.TabIndex = 9;
            this._gridLoggedInStaff.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.GridLoggedInStaffInitializeLayout);
            this._gridLoggedInStaff.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.GridLoggedInStaffAfterSelectChange);
            this._gridLoggedInStaff.MouseEnterElement += new Infragistics.Win.UIElementEventHandler(this.GridMouseEnterElement);
            this._gridLoggedInStaff.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GridMouseDown);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(3, 311);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(239, 28);
            this.label1.TabIndex = 10;
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _notificationTextBox
            // 
            this._tableLayoutPanelSendMessage.SetColumnSpan(this._notificationTextBox, 2);
            this._notificationTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._notificationTextBox.Location = new System.Drawing.Point(3, 342);
            this._notificationTextBox.Multiline = true;
            this._notificationTextBox.Name = "_notificationTextBox";
            this._notificationTextBox.Size = new System.Drawing.Size(721, 50);
            this._notificationTextBox.TabIndex = 11;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanelSendMessage.SetColumnSpan(this.flowLayoutPanel1, 2);
            this.flowLayoutPanel1.Controls.Add(this._sendToAllButton);
            this.flowLayoutPanel1.Controls.Add(this._sendToSelectedButton);
            this.flowLayoutPanel1.Controls.Add(this._logoutSelectedButton);
            this.flowLayoutPanel1.Controls.Add(this._refreshButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 395);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(727, 28);
            this.flowLayoutPanel1.TabIndex = 12;
            // 
            // _sendToAllButton
            // 
            this._sendToAllButton.AutoSize = true;
            this._sendToAllButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._sendToAllButton.Enabled = false;
            this._sendToAllButton.Location = new System.Drawing.Point(2, 3);
            this._sendToAllButton.Margin = new System.Windows.Forms.Padding(2, 3, 3, 3);
            this._sendToAllButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._sendToAllButton.Name = "_sendToAllButton";
            this._sendToAllButton.Size = new System.Drawing.Size(75, 23);
            this._sendToAllButton.TabIndex = 12;
            this._sendToAllButton.UseVisualStyleBackColor = true;
            this._sendToAllButton.Click += new System.EventHandler(this.SendToAllButtonClick);
            // 
            // _sendToSelectedButton
            // 
            this._sendToSelectedButton.AutoSize = true;
            this._sendToSelectedButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._sendToSelectedButton.Enabled = false;
            this._sendToSelectedButton.Location = new System.Drawing.Point(83, 3);
            this._sendToSelectedButton.MinimumSize = new System.Drawing.Size(101, 23);
            this._sendToSelectedButton.Name = "_sendToSelectedButton";
            this._sendToSelectedButton.Size = new System.Drawing.Size(101, 23);
            this._sendToSelectedButton.TabIndex = 13;
            this._sendToSelectedButton.UseVisualStyleBackColor = true;
            this._sendToSelectedButton.Click += new System.EventHandler(this.SendToSelectedButtonClick);
            // 
            // _logoutSelectedButton
            // 
            this._logoutSelectedButton.AutoSize = true;
            this._logoutSelectedButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._logoutSelectedButton.Enabled = false;
            this._logoutSelectedButton.Location = new System.Drawing.Point(190, 3);
            this._logoutSelectedButton.MinimumSize = new System.Drawing.Size(101, 23);
            this._logoutSelectedButton.Name = "_logoutSelectedButton";
            this._logoutSelectedButton.Size = new System.Drawing.Size(101, 23);
            this._logoutSelectedButton.TabIndex = 14;
            this._logoutSelectedButton.UseVisualStyleBackColor = true;
            this._logoutSelectedButton.Click += new System.EventHandler(this.LogoutSelectedButtonClick);
            // 
            // _refreshButton
            // 
            this._refreshButton.AutoSize = true;
            this._refreshButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._refreshButton.Location = new System.Drawing.Point(297, 3);
            this._refreshButton.MinimumSize = new System.Drawing.Size(23, 23);
            this._refreshButton.Name = "_refreshButton";
            this._refreshButton.Size = new System.Drawing.Size(23, 23);
            this._refreshButton.TabIndex = 15;
            this._refreshButton.UseVisualStyleBackColor = true;
            this._refreshButton.Click += new System.EventHandler(this.RefreshButtonClick);
            // 
            // _applyButton
            // 
            this._applyButton.AutoSize = true;
            this._applyButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._applyButton.Location = new System.Drawing.Point(669, 3);
            this._applyButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._applyButton.Name = "_applyButton";
            this._applyButton.Size = new System.Drawing.Size(75, 23);
            this._applyButton.TabIndex = 4;
            this._applyButton.UseVisualStyleBackColor = true;
            this._applyButton.Click += new System.EventHandler(this.ApplyButtonClick);
            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.Location = new System.Drawing.Point(507, 3);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 2;
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this.OkButtonClick);
            // 
            // _tableLayoutPanelTabControl
            // 
            this._tableLayoutPanelTabControl.ColumnCount = 1;
            this._tableLayoutPanelTabControl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelTabControl.Controls.Add(this._flowLayoutPanelOKCancelApply, 0, 1);
            this._tableLayoutPanelTabControl.Controls.Add(this.tabControl1, 0, 0);
            this._tableLayoutPanelTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanelTabControl.Location = new System.Drawing.Point(8, 8);
            this._tableLayoutPanelTabControl.Name = "_tableLayoutPanelTabControl";
            this._tableLayoutPanelTabControl.RowCount = 2;
            this._tableLayoutPanelTabControl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelTabControl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelTabControl.Size = new System.Drawing.Size(747, 489);
            this._tableLayoutPanelTabControl.TabIndex = 0;
            // 
            // _flowLayoutPanelOKCancelApply
            // 
            this._flowLayoutPanelOKCancelApply.AutoSize = true;
            this._flowLayoutPanelOKCancelApply.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._flowLayoutPanelOKCancelApply.Controls.Add(this._applyButton);
            this._flowLayoutPanelOKCancelApply.Controls.Add(this._cancelButton);
            this._flowLayoutPanelOKCancelApply.Controls.Add(this._okButton);
            this._flowLayoutPanelOKCancelApply.Dock = System.Windows.Forms.DockStyle.Fill;
            this._flowLayoutPanelOKCancelApply.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._flowLayoutPanelOKCancelApply.Location = new System.Drawing.Point(0, 461);
            this._flowLayoutPanelOKCancelApply.Margin = new System.Windows.Forms.Padding(0);
            this._flowLayoutPanelOKCancelApply.Name = "_flowLayoutPanelOKCancelApply";
            this._flowLayoutPanelOKCancelApply.Size = new System.Drawing.Size(747, 28);
            this._flowLayoutPanelOKCancelApply.TabIndex = 2;
            // 
            // LockDatabaseForm
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(763, 505);
            this.Controls.Add(this._tableLayoutPanelTabControl);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(433, 371);
            this.Name = "LockDatabaseForm";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._tableLayoutPanelTabControl, 0);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this._tableLayoutPanelLocakDatabase.ResumeLayout(false);
            this._tableLayoutPanelLocakDatabase.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gridRestrictedStaff)).EndInit();
            this.tabPage2.ResumeLayout(false);
            this._tableLayoutPanelSendMessage.ResumeLayout(false);
            this._tableLayoutPanelSendMessage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gridLoggedInStaff)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this._tableLayoutPanelTabControl.ResumeLayout(false);
            this._tableLayoutPanelTabControl.PerformLayout();
            this._flowLayoutPanelOKCancelApply.ResumeLayout(false);
            this._flowLayoutPanelOKCancelApply.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
        private Common.Controls.Grid.CommonAccessGrid _gridRestrictedStaff;
        private System.Windows.Forms.Button _applyButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private TelveTro.Common.Controls.Grid.CommonAccessGrid _gridLoggedInStaff;
        private System.Windows.Forms.Button _refreshButton;
        private System.Windows.Forms.Button _sendToSelectedButton;
        private System.Windows.Forms.Button _logoutSelectedButton;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelTabControl;
        private TelveTro.Common.Controls.CaptionLabel label2;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Button _sendToAllButton;
        private System.Windows.Forms.TextBox _notificationTextBox;
        private TelveTro.Common.Controls.CaptionLabel label1;
        private TelveTro.Common.Controls.CaptionLabel label3;
        private TelveTro.Practice.Presentation.Setup.LinkedMultiSelectionControl _multiSelectionControl;
        private System.Windows.Forms.TextBox _lockMessageTextBox;
        private TelveTro.Common.Controls.CaptionUltraCheckEditor _permitRestrictedStaffCheckBox;
        private TelveTro.Common.Controls.CaptionUltraCheckEditor _restrictAdministratorCheckBox;
        private TelveTro.Common.Controls.CaptionLabel label4;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelLocakDatabase;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelSendMessage;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanelOKCancelApply;
    }
}
#pragma warning restore 1591
