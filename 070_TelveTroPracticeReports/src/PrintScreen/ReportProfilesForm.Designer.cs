namespace TelveTro.Practice.Reports.PrintScreen
{
    partial class ReportProfilesForm
    {
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private TelveTro.Common.Controls.CaptionHeaderLabel _identificationHeaderLabel;
        private TelveTro.Common.Controls.CaptionLabel _descriptionLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _descriptionUltraTextEditor;
        private TelveTro.Common.Controls.CaptionHeaderLabel _profileReportsHeaderLabel;
        private Infragistics.Win.UltraWinTree.UltraTree _profileReportsUltraTree;
        private System.Windows.Forms.TableLayoutPanel _buttonLayoutPanel;
        private System.Windows.Forms.Button _deleteButton;
        private System.Windows.Forms.Button _updateButton;
        private System.Windows.Forms.Button _addButton;
        private System.Windows.Forms.Button _cancelButton;

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            var ultraTreeOverride = new Infragistics.Win.UltraWinTree.Override();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._identificationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._descriptionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._descriptionUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._profileReportsHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._profileReportsUltraTree = new Infragistics.Win.UltraWinTree.UltraTree();
            this._buttonLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._deleteButton = new System.Windows.Forms.Button();
            this._updateButton = new System.Windows.Forms.Button();
            this._addButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._profileReportsUltraTree)).BeginInit();
            this._buttonLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.AutoSize = true;
            this._tableLayoutPanel.ColumnCount = 2;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Controls.Add(this._identificationHeaderLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._descriptionLabel, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._descriptionUltraTextEditor, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._profileReportsHeaderLabel, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._profileReportsUltraTree, 0, 3);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.Padding = new System.Windows.Forms.Padding(8, 8, 12, 8);
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.RowCount = 4;
            this._tableLayoutPanel.Size = new System.Drawing.Size(400, 240);
            this._tableLayoutPanel.TabIndex = 0;
            // 
            // _identificationHeaderLabel
            // 
            this._tableLayoutPanel.SetColumnSpan(this._identificationHeaderLabel, 2);
            this._identificationHeaderLabel.AutoSize = true;
            this._identificationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._identificationHeaderLabel.Location = new System.Drawing.Point(8, 8);
            this._identificationHeaderLabel.Margin = new System.Windows.Forms.Padding(0, 0, 0, 12);
            this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
            this._identificationHeaderLabel.Size = new System.Drawing.Size(380, 16);
            this._identificationHeaderLabel.TabIndex = 0;
            // 
            // _descriptionLabel
            //
            this._descriptionLabel.AutoSize = true;
            this._descriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionLabel.Location = new System.Drawing.Point(8, 39);
            this._descriptionLabel.Margin = new System.Windows.Forms.Padding(0, 3, 4, 9);
            this._descriptionLabel.Name = "_descriptionLabel";
            this._descriptionLabel.Size = new System.Drawing.Size(63, 16);
            this._descriptionLabel.TabIndex = 1;
            // 
            // _descriptionUltraTextEditor
            // 
            this._descriptionUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionUltraTextEditor.Location = new System.Drawing.Point(75, 36);
            this._descriptionUltraTextEditor.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this._descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
            this._descriptionUltraTextEditor.Size = new System.Drawing.Size(310, 21);
            this._descriptionUltraTextEditor.TabIndex = 2;
            this._descriptionUltraTextEditor.ValueChanged += new System.EventHandler(this.Description_ValueChanged);
            // 
            // _profileReportsHeaderLabel
            // 
            this._tableLayoutPanel.SetColumnSpan(this._profileReportsHeaderLabel, 2);
            this._profileReportsHeaderLabel.AutoSize = true;
            this._profileReportsHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._profileReportsHeaderLabel.Location = new System.Drawing.Point(8, 69);
            this._profileReportsHeaderLabel.Margin = new System.Windows.Forms.Padding(0, 5, 0, 7);
            this._profileReportsHeaderLabel.Name = "_profileReportsHeaderLabel";
            this._profileReportsHeaderLabel.Size = new System.Drawing.Size(380, 16);
            this._profileReportsHeaderLabel.TabIndex = 3;
            // 
            // _profileReportsUltraTree
            // 
            this._tableLayoutPanel.SetColumnSpan(this._profileReportsUltraTree, 2);
            this._profileReportsUltraTree.AllowDrop = true;
            this._profileReportsUltraTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this._profileReportsUltraTree.HideSelection = false;
            this._profileReportsUltraTree.Location = new System.Drawing.Point(11, 95);
            this._profileReportsUltraTree.Name = "_profileReportsUltraTree";
            ultraTreeOverride.Multiline = Infragistics.Win.DefaultableBoolean.True;
            ultraTreeOverride.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Extended;
            this._profileReportsUltraTree.Override = ultraTreeOverride;
            this._profileReportsUltraTree.ScrollBounds = Infragistics.Win.UltraWinTree.ScrollBounds.ScrollToLastItem;
            this._profileReportsUltraTree.ShowLines = false;
            this._profileReportsUltraTree.ShowRootLines = false;
            this._profileReportsUltraTree.Size = new System.Drawing.Size(374, 134);
            this._profileReportsUltraTree.TabIndex = 4;
            this._profileReportsUltraTree.SelectionDragStart += new System.EventHandler(this.ProfileReports_SelectionDragStart);
            this._profileReportsUltraTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.ProfileReports_DragDrop);
            this._profileReportsUltraTree.DragOver += new System.Windows.Forms.DragEventHandler(this.ProfileReports_DragOver);
            this._profileReportsUltraTree.DragLeave += new System.EventHandler(this.ProfileReports_DragLeave);
            this._profileReportsUltraTree.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.ProfileReports_QueryContinueDrag);
            // 
            // _buttonLayoutPanel
            // 
            this._buttonLayoutPanel.ColumnCount = 5;
            this._buttonLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._buttonLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._buttonLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._buttonLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._buttonLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._buttonLayoutPanel.Controls.Add(this._deleteButton, 0, 0);
            this._buttonLayoutPanel.Controls.Add(this._updateButton, 1, 0);
            this._buttonLayoutPanel.Controls.Add(this._addButton, 2, 0);
            this._buttonLayoutPanel.Controls.Add(this._cancelButton, 4, 0);
            this._buttonLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._buttonLayoutPanel.Location = new System.Drawing.Point(0, 240);
            this._buttonLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._buttonLayoutPanel.Name = "_buttonLayoutPanel";
            this._buttonLayoutPanel.Padding = new System.Windows.Forms.Padding(4, 4, 8, 4);
            this._buttonLayoutPanel.RowCount = 1;
            this._buttonLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this._buttonLayoutPanel.Size = new System.Drawing.Size(400, 40);
            this._buttonLayoutPanel.TabIndex = 1;
            // 
            // _deleteButton
            // 
            this._deleteButton.AutoSize = true;
            this._deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._deleteButton.Location = new System.Drawing.Point(8, 8);
            this._deleteButton.Margin = new System.Windows.Forms.Padding(4);
            this._deleteButton.Name = "_deleteButton";
            this._deleteButton.Size = new System.Drawing.Size(75, 23);
            this._deleteButton.TabIndex = 0;
            this._deleteButton.Click += new System.EventHandler(this.Delete_Click);
            // 
            // _updateButton
            // 
            this._updateButton.AutoSize = true;
            this._updateButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._updateButton.Location = new System.Drawing.Point(91, 8);
            this._updateButton.Margin = new System.Windows.Forms.Padding(4);
            this._updateButton.Name = "_updateButton";
            this._updateButton.Size = new System.Drawing.Size(75, 23);
            this._updateButton.TabIndex = 1;
            this._updateButton.Click += new System.EventHandler(this.Update_Click);
            // 
            // _addButton
            // 
            this._addButton.AutoSize = true;
            this._addButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._addButton.Location = new System.Drawing.Point(174, 8);
            this._addButton.Margin = new System.Windows.Forms.Padding(4);
            this._addButton.Name = "_addButton";
            this._addButton.Size = new System.Drawing.Size(75, 23);
            this._addButton.TabIndex = 2;
            this._addButton.Click += new System.EventHandler(this.Add_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(313, 8);
            this._cancelButton.Margin = new System.Windows.Forms.Padding(4);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 3;
            // 
            // ReportProfilesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(400, 280);
            this.Controls.Add(this._tableLayoutPanel);
            this.Controls.Add(this._buttonLayoutPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(416, 318);
            this.Name = "ReportProfilesForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._buttonLayoutPanel, 0);
            this.Controls.SetChildIndex(this._tableLayoutPanel, 0);
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._profileReportsUltraTree)).EndInit();
            this._buttonLayoutPanel.ResumeLayout(false);
            this._buttonLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
