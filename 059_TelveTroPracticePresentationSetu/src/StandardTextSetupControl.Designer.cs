namespace TelveTro.Practice.Presentation.Setup
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using TelveTro.Common;
    using TelveTro.Common.Controls;
    using TelveTro.Practice.Controls;
    using TelveTro.PracticeSchema;

    using Infragistics.Win;
    using Infragistics.Win.Misc;
    using Infragistics.Win.UltraWinEditors;
    using Infragistics.Win.UltraWinGrid;
    using ColumnStyle = System.Windows.Forms.ColumnStyle;

    public partial class StandardTextSetupControl
    {
        private System.Windows.Forms.BindingManagerBase _listBindingManager;
        private System.Windows.Forms.BindingManagerBase _itemBindingManager;
        private System.Windows.Forms.Panel _standardTextPanel;
        private System.Windows.Forms.Button _checkSpellingButton;
        private Infragistics.Win.Misc.UltraButton _insertVariableDateButton;
        private Infragistics.Win.Misc.UltraButton _insertTextPromptButton;
        private TelveTro.Common.Controls.CaptionLabel _idLabel;
        private TelveTro.Common.Controls.CaptionLabel _descriptionLabel;
        private TelveTro.Practice.Controls.EnhancedUltraTextEditor _idEnhancedUltraTextEditor;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _descriptionUltraTextEditor;
        private readonly TelveTro.Practice.Core.Facade.StandardTextSetupFacade _standardTextSetupFacade;
        private TelveTro.Practice.Controls.PracticeErrorProvider _errorProvider;
        private System.Windows.Forms.ComboBox _keyComboBox;
        private TelveTro.Common.Controls.CaptionHeaderLabel _identificationHeaderLabel;
        private System.Windows.Forms.ToolTip _toolTip;
        private TableLayoutPanel _tableLayoutPanelStdTextSetupControl;
        private FlowLayoutPanel _flowLayoutPanelCheckSpelling;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this._standardTextPanel = new System.Windows.Forms.Panel();
            this._tableLayoutPanelStdTextSetupControl = new TableLayoutPanel();
            this._identificationHeaderLabel = new CaptionHeaderLabel();
            this._idLabel = new CaptionLabel();
            this._insertTextPromptButton = new Infragistics.Win.Misc.UltraButton();
            this._insertVariableDateButton = new Infragistics.Win.Misc.UltraButton();
            this._descriptionLabel = new CaptionLabel();
            this._descriptionUltraTextEditor = new UltraTextEditor();
            this._idEnhancedUltraTextEditor = new EnhancedUltraTextEditor();
            this._keyComboBox = new ComboBox();
            this._checkSpellingButton = new System.Windows.Forms.Button();
            this._errorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
            this._toolTip = new System.Windows.Forms.ToolTip(components);
            this._flowLayoutPanelCheckSpelling = new FlowLayoutPanel();
            this._detailPanel.SuspendLayout();
            this._detailCenterPanel.SuspendLayout();
            this._detailBottomPanel.SuspendLayout();
            this._detailBorderPanel.SuspendLayout();
            this._listPanel.SuspendLayout();
            this._listCenterPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).BeginInit();
            this._listBorderPanel.SuspendLayout();
            this._standardTextPanel.SuspendLayout();
            this._tableLayoutPanelStdTextSetupControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._idEnhancedUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._flowLayoutPanelCheckSpelling.SuspendLayout();
            this.SuspendLayout();
            // 
            // _detailPanel
            // 
            this._detailPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._detailPanel.Size = new System.Drawing.Size(556, 454);
            // 
            // _detailCenterPanel
            // 
            this._detailCenterPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._detailCenterPanel.Controls.Add(this._standardTextPanel);
            this._detailCenterPanel.Size = new System.Drawing.Size(550, 389);
            this._detailCenterPanel.TabIndex = 0;
            // 
            // _detailTopPanel
            // 
            this._detailTopPanel.BackColor = System.Drawing.SystemColors.Control;
            this._detailTopPanel.Size = new System.Drawing.Size(550, 32);
            this._detailTopPanel.TabIndex = 0;
            this._detailTopPanel.Visible = false;
            // 
            // _detailBottomPanel
            // 
            this._detailBottomPanel.Controls.Add(this._flowLayoutPanelCheckSpelling);
            this._detailBottomPanel.Controls.Add(this._keyComboBox);
            this._detailBottomPanel.Location = new System.Drawing.Point(0, 423);
            this._detailBottomPanel.Size = new System.Drawing.Size(552, 31);
            this._detailBottomPanel.TabIndex = 3;
            this._detailBottomPanel.Controls.SetChildIndex(this._keyComboBox, 0);
            this._detailBottomPanel.Controls.SetChildIndex(this._flowLayoutPanelCheckSpelling, 0);
            // 
            // _detailBorderPanel
            // 
            this._detailBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this._detailBorderPanel.Size = new System.Drawing.Size(552, 423);
            // 
            // _listPanel
            // 
            this._listPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._listPanel.Size = new System.Drawing.Size(212, 454);
            // 
            // _listCenterPanel
            // 
            this._listCenterPanel.BackColor = System.Drawing.SystemColors.Control;
            this._listCenterPanel.Size = new System.Drawing.Size(210, 392);
            // 
            // _listUltraGrid
            // 
            this._listUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._listUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._listUltraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._listUltraGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Synchronized;
            this._listUltraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this._listUltraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this._listUltraGrid.DisplayLayout.Override.NullText = "";
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            this._listUltraGrid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            appearance2.BackColor = System.Drawing.SystemColors.Window;
            appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._listUltraGrid.DisplayLayout.Override.RowAppearance = appearance2;
            this._listUltraGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this._listUltraGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.RowSelectorsOnly;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this._listUltraGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this._listUltraGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this._listUltraGrid.Size = new System.Drawing.Size(210, 392);
            // 
            // _listBorderPanel
            // 
            this._listBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this._listBorderPanel.Size = new System.Drawing.Size(212, 423);
            // 
            // _standardTextPanel
            // 
            this._standardTextPanel.Controls.Add(this._tableLayoutPanelStdTextSetupControl);
            this._standardTextPanel.Dock = DockStyle.Fill;
            this._standardTextPanel.Location = new Point(5, 5);
            this._standardTextPanel.Name = "_standardTextPanel";
            this._standardTextPanel.Size = new Size(540, 379);
            this._standardTextPanel.TabIndex = 0;
            // 
            // _tableLayoutPanelStdTextSetupControl
            // 
            this._tableLayoutPanelStdTextSetupControl.AutoScroll = true;
            this._tableLayoutPanelStdTextSetupControl.AutoScrollMinSize = new Size(344, 200);
            this._tableLayoutPanelStdTextSetupControl.AutoSize = true;
            this._tableLayoutPanelStdTextSetupControl.ColumnCount = 7;
            this._tableLayoutPanelStdTextSetupControl.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            this._tableLayoutPanelStdTextSetupControl.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this._tableLayoutPanelStdTextSetupControl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this._tableLayoutPanelStdTextSetupControl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this._tableLayoutPanelStdTextSetupControl.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32F));
            this._tableLayoutPanelStdTextSetupControl.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32F));
            this._tableLayoutPanelStdTextSetupControl.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 12F));
            this._tableLayoutPanelStdTextSetupControl.Controls.Add(this._identificationHeaderLabel, 0, 0);
            this._tableLayoutPanelStdTextSetupControl.Controls.Add(this._idLabel, 1, 1);
            this._tableLayoutPanelStdTextSetupControl.Controls.Add(this._insertTextPromptButton, 4, 2);
            this._tableLayoutPanelStdTextSetupControl.Controls.Add(this._insertVariableDateButton, 5, 2);
            this._tableLayoutPanelStdTextSetupControl.Controls.Add(this._descriptionLabel, 1, 2);
            this._tableLayoutPanelStdTextSetupControl.Controls.Add(this._descriptionUltraTextEditor, 1, 3);
            this._tableLayoutPanelStdTextSetupControl.Controls.Add(this._idEnhancedUltraTextEditor, 2, 1);
            this._tableLayoutPanelStdTextSetupControl.Dock = DockStyle.Fill;
            this._tableLayoutPanelStdTextSetupControl.Location = new Point(0, 0);
            this._tableLayoutPanelStdTextSetupControl.Name = "_tableLayoutPanelStdTextSetupControl";
            this._tableLayoutPanelStdTextSetupControl.Padding = new Padding(8, 8, 0, 0);
            this._tableLayoutPanelStdTextSetupControl.RowCount = 5;
            this._tableLayoutPanelStdTextSetupControl.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelStdTextSetupControl.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelStdTextSetupControl.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this._tableLayoutPanelStdTextSetupControl.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this._tableLayoutPanelStdTextSetupControl.RowStyles.Add(new RowStyle(SizeType.Absolute, 12F));
            this._tableLayoutPanelStdTextSetupControl.Size = new Size(540, 379);
            this._tableLayoutPanelStdTextSetupControl.TabIndex = 6;
            // 
            // _identificationHeaderLabel
            // 
            this._identificationHeaderLabel.AutoSize = true;
            this._tableLayoutPanelStdTextSetupControl.SetColumnSpan(this._identificationHeaderLabel, 7);
            this._identificationHeaderLabel.Dock = DockStyle.Fill;
            this._identificationHeaderLabel.Location = new Point(11, 8);
            this._identificationHeaderLabel.Margin = new Padding(3, 0, 0, 0);
            this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
            this._identificationHeaderLabel.Size = new Size(529, 28);
            this._identificationHeaderLabel.TabIndex = 0;
            // 
            // _idLabel
            // 
            this._idLabel.AutoSize = true;
            this._idLabel.Dock = DockStyle.Fill;
            this._idLabel.Location = new Point(19, 36);
            this._idLabel.Name = "_idLabel";
            this._idLabel.Size = new Size(90, 28);
            this._idLabel.TabIndex = 1;
            // 
            // _insertTextPromptButton
            // 
            this._insertTextPromptButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._insertTextPromptButton.Enabled = false;
            this._insertTextPromptButton.Location = new Point(467, 67);
            this._insertTextPromptButton.Name = "_insertTextPromptButton";
            this._insertTextPromptButton.Size = new Size(26, 24);
            this._insertTextPromptButton.TabIndex = 1;
            this._insertTextPromptButton.Click += new System.EventHandler(this.InsertTextPromptButton_Click);
            // 
            // _insertVariableDateButton
            // 
            this._insertVariableDateButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._insertVariableDateButton.Enabled = false;
            this._insertVariableDateButton.Location = new Point(499, 67);
            this._insertVariableDateButton.Name = "_insertVariableDateButton";
            this._insertVariableDateButton.Size = new Size(26, 24);
            this._insertVariableDateButton.TabIndex = 2;
            this._insertVariableDateButton.Click += new System.EventHandler(this.InsertVariableDateButton_Click);
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.AutoSize = true;
            this._descriptionLabel.Dock = DockStyle.Fill;
            this._descriptionLabel.Location = new Point(19, 64);
            this._descriptionLabel.Margin = new Padding(3, 0, 3, 2);
            this._descriptionLabel.Name = "_descriptionLabel";
            this._descriptionLabel.Size = new Size(90, 28);
            this._descriptionLabel.TabIndex = 3;
            // 
            // _descriptionUltraTextEditor
            // 
            this._descriptionUltraTextEditor.AcceptsReturn = true;
            this._descriptionUltraTextEditor.AlwaysInEditMode = true;
            this._tableLayoutPanelStdTextSetupControl.SetColumnSpan(this._descriptionUltraTextEditor, 5);
            this._descriptionUltraTextEditor.Dock = DockStyle.Fill;
            this._descriptionUltraTextEditor.Location = new Point(21, 97);
            this._descriptionUltraTextEditor.Margin = new Padding(5, 3, 4, 3);
            this._descriptionUltraTextEditor.Multiline = true;
            this._descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
            this._descriptionUltraTextEditor.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this._descriptionUltraTextEditor.Size = new Size(503, 267);
            this._descriptionUltraTextEditor.TabIndex = 3;
            // 
            // _idEnhancedUltraTextEditor
            // 
            this._idEnhancedUltraTextEditor.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this._idEnhancedUltraTextEditor.Dock = DockStyle.Fill;
            this._idEnhancedUltraTextEditor.Location = new Point(115, 39);
            this._idEnhancedUltraTextEditor.MinimumSize = new Size(170, 21);
            this._idEnhancedUltraTextEditor.Name = "_idEnhancedUltraTextEditor";
            this._idEnhancedUltraTextEditor.Nullable = false;
            this._idEnhancedUltraTextEditor.Size = new Size(170, 21);
            this._idEnhancedUltraTextEditor.TabIndex = 0;
            // 
            // _keyComboBox
            // 
            this._keyComboBox.BackColor = System.Drawing.Color.Red;
            this._keyComboBox.Location = new System.Drawing.Point(310, 5);
            this._keyComboBox.Name = "_keyComboBox";
            this._keyComboBox.Size = new System.Drawing.Size(56, 21);
            this._keyComboBox.TabIndex = 5;
            this._keyComboBox.TabStop = false;
            // 
            // _checkSpellingButton
            // 
            this._checkSpellingButton.AutoSize = true;
            this._checkSpellingButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._checkSpellingButton.FlatStyle = FlatStyle.System;
            this._checkSpellingButton.Location = new Point(25, 3);
            this._checkSpellingButton.MinimumSize = new Size(88, 23);
            this._checkSpellingButton.Name = "_checkSpellingButton";
            this._checkSpellingButton.Size = new Size(88, 23);
            this._checkSpellingButton.TabIndex = 4;
            this._checkSpellingButton.Click += new System.EventHandler(this.CheckSpelling_Click);
            // 
            // _errorProvider
            // 
            ((System.Windows.Forms.ErrorProvider)(this._errorProvider)).ContainerControl = this;
            // 
            // _flowLayoutPanelCheckSpelling
            // 
            this._flowLayoutPanelCheckSpelling.AutoSize = true;
            this._flowLayoutPanelCheckSpelling.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._flowLayoutPanelCheckSpelling.Controls.Add(this._checkSpellingButton);
            this._flowLayoutPanelCheckSpelling.Dock = DockStyle.Left;
            this._flowLayoutPanelCheckSpelling.Location = new Point(0, 0);
            this._flowLayoutPanelCheckSpelling.Name = "_flowLayoutPanelCheckSpelling";
            this._flowLayoutPanelCheckSpelling.Padding = new Padding(22, 0, 0, 0);
            this._flowLayoutPanelCheckSpelling.Size = new Size(116, 31);
            this._flowLayoutPanelCheckSpelling.TabIndex = 4;
            // 
            // StandardTextSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "StandardTextSetupControl";
            this.Size = new System.Drawing.Size(768, 480);
            this.Resize += new System.EventHandler(this.StandardTextSetupControl_Resize);
            this._detailPanel.ResumeLayout(false);
            this._detailCenterPanel.ResumeLayout(false);
            this._detailBottomPanel.ResumeLayout(false);
            this._detailBottomPanel.PerformLayout();
            this._detailBorderPanel.ResumeLayout(false);
            this._listPanel.ResumeLayout(false);
            this._listCenterPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).EndInit();
            this._listBorderPanel.ResumeLayout(false);
            this._standardTextPanel.ResumeLayout(false);
            this._standardTextPanel.PerformLayout();
            this._tableLayoutPanelStdTextSetupControl.ResumeLayout(false);
            this._tableLayoutPanelStdTextSetupControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._idEnhancedUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._flowLayoutPanelCheckSpelling.ResumeLayout(false);
            this._flowLayoutPanelCheckSpelling.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
