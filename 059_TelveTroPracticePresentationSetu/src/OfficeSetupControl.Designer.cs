using TelveTro.Common.Glossary;
namespace TelveTro.Practice.Presentation.Setup
{
    partial class OfficeSetupControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private global::System.Windows.Forms.BindingManagerBase _officeBindingManager;
        private global::System.Windows.Forms.BindingManagerBase _officeListBindingManager;
        private bool _office_PositionChanging;
        private global::System.Windows.Forms.TabControl _detailTabControl;
        private global::System.Windows.Forms.TabPage _mainDetailTabPage;
        private global::System.Windows.Forms.TabPage _customDetailTabPage;
        private global::Infragistics.Win.UltraWinEditors.UltraCheckEditor _homeOfficeUltraCheckEditor;
        private global::Infragistics.Win.UltraWinEditors.UltraTextEditor _descriptionUltraTextEditor;
        private global::TelveTro.Common.Controls.CaptionLabel _descriptionLabel;
        private global::TelveTro.Common.Controls.CaptionLabel _idLabel;
        private global::System.Windows.Forms.ComboBox _keyComboBox;
        private global::System.Windows.Forms.Panel _mainDetailTabPagePanel;
        private global::TelveTro.Practice.Controls.PracticeErrorProvider _officeErrorProvider;
        private global::TelveTro.Practice.Controls.EnhancedUltraTextEditor _idEnhancedUltraTextEditor;
        private CustomValueGrid _customValueGrid;
        private global::System.Windows.Forms.TabPage _contactInfoTabPage;
        private ContactSetupControl _contactSetupControl;
        private global::TelveTro.Common.Controls.CaptionHeaderLabel _identificationHeaderLabel;
        private global::System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private global::TelveTro.Common.Controls.SetupView.SearchFilterControl.SearchFilterPresenter _searchFilterPresenter;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                _facade.Dispose();

                if (_searchFilterPresenter != null)
                {
                    _searchFilterPresenter.Dispose();
                    _searchFilterPresenter = null;
                }
                
                if (_searchResultsModel != null)
                {
                    _searchResultsModel.Dispose();
                    _searchResultsModel = null;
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
            this._detailTabControl = new global::System.Windows.Forms.TabControl();
            this._mainDetailTabPage = new global::System.Windows.Forms.TabPage();
            this._mainDetailTabPagePanel = new global::System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new global::System.Windows.Forms.TableLayoutPanel();
            this._homeOfficeUltraCheckEditor = new global::Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._descriptionUltraTextEditor = new global::Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._idLabel = new global::TelveTro.Common.Controls.CaptionLabel();
            this._descriptionLabel = new global::TelveTro.Common.Controls.CaptionLabel();
            this._idEnhancedUltraTextEditor = new global::TelveTro.Practice.Controls.EnhancedUltraTextEditor();
            this._identificationHeaderLabel = new global::TelveTro.Common.Controls.CaptionHeaderLabel();
            this._contactInfoTabPage = new global::System.Windows.Forms.TabPage();
            this._contactSetupControl = new global::TelveTro.Practice.Presentation.Setup.ContactSetupControl();
            this._customDetailTabPage = new global::System.Windows.Forms.TabPage();
            this._customValueGrid = new CustomValueGrid();
            this._keyComboBox = new global::System.Windows.Forms.ComboBox();
            this._officeErrorProvider = new global::TelveTro.Practice.Controls.PracticeErrorProvider();
            this._listPanel.SuspendLayout();
            this._listBorderPanel.SuspendLayout();
            this._listCenterPanel.SuspendLayout();
            this._searchResultsPanel.SuspendLayout();
            this._detailPanel.SuspendLayout();
            this._detailBorderPanel.SuspendLayout();
            this._detailCenterPanel.SuspendLayout();
            this._detailItemPanel.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this._mainPanel.SuspendLayout();
            this._topPanel.SuspendLayout();
            this._detailTabControl.SuspendLayout();
            this._mainDetailTabPage.SuspendLayout();
            this._mainDetailTabPagePanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this._homeOfficeUltraCheckEditor)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this._idEnhancedUltraTextEditor)).BeginInit();
            this._contactInfoTabPage.SuspendLayout();
            this._customDetailTabPage.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this._officeErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _viewDockTextLabel
            // 
            this._viewDockTextLabel.Size = new System.Drawing.Size(784, 26);
            // 
            // _searchFilterView
            // 
            this._searchFilterView.Size = new System.Drawing.Size(289, 55);
            // 
            // _listPanel
            // 
            this._listPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._listPanel.Size = new System.Drawing.Size(211, 414);
            // 
            // _listBorderPanel
            // 
            this._listBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this._listBorderPanel.Size = new System.Drawing.Size(211, 383);
            // 
            // _listCenterPanel
            // 
            this._listCenterPanel.Size = new System.Drawing.Size(209, 381);
            // 
            // _searchResultsPanel
            // 
            this._searchResultsPanel.Size = new System.Drawing.Size(209, 381);
            // 
            // _searchResultsView
            // 
            this._searchResultsView.Size = new System.Drawing.Size(209, 381);
            // 
            // _detailPanel
            // 
            this._detailPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._detailPanel.Padding = new global::System.Windows.Forms.Padding(0, 0, 4, 0);
            this._detailPanel.Size = new System.Drawing.Size(569, 414);
            // 
            // _detailBorderPanel
            // 
            this._detailBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this._detailBorderPanel.Size = new System.Drawing.Size(565, 383);
            // 
            // _detailCenterPanel
            // 
            this._detailCenterPanel.BackColor = global::System.Drawing.SystemColors.Control;
            this._detailCenterPanel.Padding = new global::System.Windows.Forms.Padding(3, 3, 1, 2);
            this._detailCenterPanel.Size = new System.Drawing.Size(563, 381);
            // 
            // _detailItemPanel
            // 
            this._detailItemPanel.Controls.Add(this._detailTabControl);
            this._detailItemPanel.Size = new System.Drawing.Size(559, 376);
            // 
            // _detailBottomPanel
            // 
            this._detailBottomPanel.Location = new System.Drawing.Point(0, 383);
            this._detailBottomPanel.Size = new System.Drawing.Size(565, 31);
            // 
            // _splitContainer
            // 
            this._splitContainer.Size = new System.Drawing.Size(784, 414);
            // 
            // _mainPanel
            // 
            this._mainPanel.Size = new System.Drawing.Size(784, 414);
            // 
            // _topPanel
            // 
            this._topPanel.Size = new System.Drawing.Size(784, 82);
            // 
            // _detailTabControl
            // 
            this._detailTabControl.Controls.Add(this._mainDetailTabPage);
            this._detailTabControl.Controls.Add(this._contactInfoTabPage);
            this._detailTabControl.Controls.Add(this._customDetailTabPage);
            this._detailTabControl.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this._detailTabControl.Location = new global::System.Drawing.Point(0, 0);
            this._detailTabControl.Name = "_detailTabControl";
            this._detailTabControl.SelectedIndex = 0;
            this._detailTabControl.Size = new global::System.Drawing.Size(559, 376);
            this._detailTabControl.TabIndex = 0;
            this._detailTabControl.SelectedIndexChanged += new global::System.EventHandler(this._detailTabControl_SelectedIndexChanged);
            // 
            // _mainDetailTabPage
            // 
            this._mainDetailTabPage.Controls.Add(this._mainDetailTabPagePanel);
            this._mainDetailTabPage.Location = new global::System.Drawing.Point(4, 22);
            this._mainDetailTabPage.Name = "_mainDetailTabPage";
            this._mainDetailTabPage.Size = new global::System.Drawing.Size(551, 350);
            this._mainDetailTabPage.TabIndex = 0;
            // 
            // _mainDetailTabPagePanel
            // 
            this._mainDetailTabPagePanel.Controls.Add(this.tableLayoutPanel1);
            this._mainDetailTabPagePanel.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this._mainDetailTabPagePanel.Location = new global::System.Drawing.Point(0, 0);
            this._mainDetailTabPagePanel.Name = "_mainDetailTabPagePanel";
            this._mainDetailTabPagePanel.Size = new global::System.Drawing.Size(551, 350);
            this._mainDetailTabPagePanel.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.AutoScrollMinSize = new global::System.Drawing.Size(550, 95);
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 12F));
            this.tableLayoutPanel1.Controls.Add(this._homeOfficeUltraCheckEditor, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this._descriptionUltraTextEditor, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this._idLabel, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._descriptionLabel, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this._idEnhancedUltraTextEditor, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this._identificationHeaderLabel, 0, 0);
            this.tableLayoutPanel1.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new global::System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new global::System.Windows.Forms.Padding(8, 8, 0, 0);
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.Size = new global::System.Drawing.Size(551, 350);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // _homeOfficeUltraCheckEditor
            // 
            this._homeOfficeUltraCheckEditor.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this._homeOfficeUltraCheckEditor, 2);
            this._homeOfficeUltraCheckEditor.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this._homeOfficeUltraCheckEditor.Location = new global::System.Drawing.Point(115, 95);
            this._homeOfficeUltraCheckEditor.Name = "_homeOfficeUltraCheckEditor";
            this._homeOfficeUltraCheckEditor.Size = new global::System.Drawing.Size(428, 22);
            this._homeOfficeUltraCheckEditor.TabIndex = 5;
            this._homeOfficeUltraCheckEditor.UseMnemonics = true;
            this._homeOfficeUltraCheckEditor.CheckedChanged += new global::System.EventHandler(this._homeOfficeUltraCheckEditor_Click);
            // 
            // _descriptionUltraTextEditor
            // 
            this.tableLayoutPanel1.SetColumnSpan(this._descriptionUltraTextEditor, 2);
            this._descriptionUltraTextEditor.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this._descriptionUltraTextEditor.Location = new global::System.Drawing.Point(115, 67);
            this._descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
            this._descriptionUltraTextEditor.Size = new global::System.Drawing.Size(428, 21);
            this._descriptionUltraTextEditor.TabIndex = 4;
            // 
            // _idLabel
            // 
            this._idLabel.AutoSize = true;
            this._idLabel.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this._idLabel.Location = new global::System.Drawing.Point(19, 36);
            this._idLabel.Name = "_idLabel";
            this._idLabel.Size = new global::System.Drawing.Size(90, 28);
            this._idLabel.TabIndex = 1;
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.AutoSize = true;
            this._descriptionLabel.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this._descriptionLabel.Location = new global::System.Drawing.Point(19, 64);
            this._descriptionLabel.Name = "_descriptionLabel";
            this._descriptionLabel.Size = new global::System.Drawing.Size(90, 28);
            this._descriptionLabel.TabIndex = 3;
            // 
            // _idEnhancedUltraTextEditor
            // 
            this._idEnhancedUltraTextEditor.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.tableLayoutPanel1.SetColumnSpan(this._idEnhancedUltraTextEditor, 2);
            this._idEnhancedUltraTextEditor.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this._idEnhancedUltraTextEditor.Location = new global::System.Drawing.Point(115, 39);
            this._idEnhancedUltraTextEditor.MaxLength = 11;
            this._idEnhancedUltraTextEditor.Name = "_idEnhancedUltraTextEditor";
            this._idEnhancedUltraTextEditor.Nullable = false;
            this._idEnhancedUltraTextEditor.Size = new global::System.Drawing.Size(428, 21);
            this._idEnhancedUltraTextEditor.TabIndex = 2;
            // 
            // _identificationHeaderLabel
            // 
            this.tableLayoutPanel1.SetColumnSpan(this._identificationHeaderLabel, 5);
            this._identificationHeaderLabel.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this._identificationHeaderLabel.Location = new global::System.Drawing.Point(11, 8);
            this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
            this._identificationHeaderLabel.Size = new global::System.Drawing.Size(544, 28);
            this._identificationHeaderLabel.TabIndex = 0;
            // 
            // _contactInfoTabPage
            // 
            this._contactInfoTabPage.Controls.Add(this._contactSetupControl);
            this._contactInfoTabPage.Location = new global::System.Drawing.Point(4, 22);
            this._contactInfoTabPage.Name = "_contactInfoTabPage";
            this._contactInfoTabPage.Size = new global::System.Drawing.Size(551, 350);
            this._contactInfoTabPage.TabIndex = 2;
            // 
            // _contactSetupControl
            // 
            this._contactSetupControl.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this._contactSetupControl.Enabled = true;
            this._contactSetupControl.Location = new global::System.Drawing.Point(0, 0);
            this._contactSetupControl.Margin = new global::System.Windows.Forms.Padding(0, 2, 0, 0);
            this._contactSetupControl.Name = "_contactSetupControl";
            this._contactSetupControl.Padding = new global::System.Windows.Forms.Padding(8, 12, 0, 0);
            this._contactSetupControl.Size = new global::System.Drawing.Size(551, 350);
            this._contactSetupControl.TabIndex = 0;
            this._contactSetupControl.ReloadData += new global::System.EventHandler(this.ContactSetupControl_ReloadData);
            // 
            // _customDetailTabPage
            // 
            this._customDetailTabPage.Controls.Add(this._customValueGrid);
            this._customDetailTabPage.Location = new global::System.Drawing.Point(4, 22);
            this._customDetailTabPage.Name = "_customDetailTabPage";
            this._customDetailTabPage.Size = new global::System.Drawing.Size(551, 350);
            this._customDetailTabPage.TabIndex = 1;
            // 
            // _customValueGrid
            // 
            this._customValueGrid.AutoScroll = true;
            this._customValueGrid.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this._customValueGrid.EnableOnTheFlyEditing = true;
            this._customValueGrid.Location = new global::System.Drawing.Point(0, 0);
            this._customValueGrid.Name = "_customValueGrid";
            this._customValueGrid.Padding = new global::System.Windows.Forms.Padding(4);
            this._customValueGrid.Size = new global::System.Drawing.Size(192, 74);
            this._customValueGrid.TabIndex = 1;
            // 
            // _keyComboBox
            // 
            this._keyComboBox.BackColor = global::System.Drawing.Color.Red;
            this._keyComboBox.Enabled = false;
            this._keyComboBox.Location = new global::System.Drawing.Point(32, 8);
            this._keyComboBox.Name = "_keyComboBox";
            this._keyComboBox.Size = new global::System.Drawing.Size(48, 21);
            this._keyComboBox.TabIndex = 2;
            this._keyComboBox.TabStop = false;
            // 
            // _officeErrorProvider
            // 
            this._officeErrorProvider.ContainerControl = this;
            this._officeErrorProvider.DataMember = "Office";
            // 
            // OfficeSetupControl
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.LoadOnActivate = true;
            this.Name = "OfficeSetupControl";
            this.PositionDelay = 0;
            this.Size = new global::System.Drawing.Size(784, 496);
            this._listPanel.ResumeLayout(false);
            this._listBorderPanel.ResumeLayout(false);
            this._listCenterPanel.ResumeLayout(false);
            this._searchResultsPanel.ResumeLayout(false);
            this._detailPanel.ResumeLayout(false);
            this._detailBorderPanel.ResumeLayout(false);
            this._detailCenterPanel.ResumeLayout(false);
            this._detailItemPanel.ResumeLayout(false);
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this._mainPanel.ResumeLayout(false);
            this._topPanel.ResumeLayout(false);
            this._topPanel.PerformLayout();
            this._detailTabControl.ResumeLayout(false);
            this._mainDetailTabPage.ResumeLayout(false);
            this._mainDetailTabPagePanel.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this._homeOfficeUltraCheckEditor)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this._idEnhancedUltraTextEditor)).EndInit();
            this._contactInfoTabPage.ResumeLayout(false);
            this._customDetailTabPage.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this._officeErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
