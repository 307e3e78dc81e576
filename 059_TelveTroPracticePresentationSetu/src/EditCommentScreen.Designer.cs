namespace TelveTro.Practice.Presentation.Setup {
    partial class EditCommentScreen {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._checkSpellingButton = new System.Windows.Forms.Button();
            this._commentUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._standardTextDropDownList = new TelveTro.Practice.Controls.Grid.StandardTextSearchTextBox();
            this._standardTextLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._insertVariableDateButton = new Infragistics.Win.Misc.UltraButton();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._tableLayoutPanelCommentScreen = new System.Windows.Forms.TableLayoutPanel();
            this._flowLayoutPanelCheckSpelling = new System.Windows.Forms.FlowLayoutPanel();
            this._flowLayoutCommentScreen = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._commentUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._standardTextDropDownList)).BeginInit();
            this._tableLayoutPanelCommentScreen.SuspendLayout();
            this._flowLayoutPanelCheckSpelling.SuspendLayout();
            this._flowLayoutCommentScreen.SuspendLayout();
            this.SuspendLayout();
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(137, 3);
            this._cancelButton.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 8;
            this._cancelButton.Click += new System.EventHandler(this.DialogButton_Click);
            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._okButton.Location = new System.Drawing.Point(56, 3);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 7;
            this._okButton.Click += new System.EventHandler(this.DialogButton_Click);
            // 
            // _checkSpellingButton
            // 
            this._checkSpellingButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._checkSpellingButton.AutoSize = true;
            this._checkSpellingButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._checkSpellingButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._checkSpellingButton.Location = new System.Drawing.Point(2, 3);
            this._checkSpellingButton.Margin = new System.Windows.Forms.Padding(2, 3, 3, 3);
            this._checkSpellingButton.MinimumSize = new System.Drawing.Size(100, 23);
            this._checkSpellingButton.Name = "_checkSpellingButton";
            this._checkSpellingButton.Size = new System.Drawing.Size(100, 23);
            this._checkSpellingButton.TabIndex = 5;
            this._checkSpellingButton.Click += new System.EventHandler(this.CheckSpellingButton_Click);
            // 
            // _commentUltraTextEditor
            // 
            this._commentUltraTextEditor.AlwaysInEditMode = true;
            this._tableLayoutPanelCommentScreen.SetColumnSpan(this._commentUltraTextEditor, 4);
            this._commentUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._commentUltraTextEditor.HideSelection = false;
            this._commentUltraTextEditor.Location = new System.Drawing.Point(7, 69);
            this._commentUltraTextEditor.Multiline = true;
            this._commentUltraTextEditor.Name = "_commentUltraTextEditor";
            this._commentUltraTextEditor.Size = new System.Drawing.Size(314, 220);
            this._commentUltraTextEditor.TabIndex = 4;
            this._commentUltraTextEditor.AfterEnterEditMode += new System.EventHandler(this.CommentUltraTextEditor_AfterEnterEditMode);
            this._commentUltraTextEditor.KeyUp += new System.Windows.Forms.KeyEventHandler(this._commentUltraTextEditor_KeyUp);
            // 
            // _standardTextDropDownList
            // 
            this._tableLayoutPanelCommentScreen.SetColumnSpan(this._standardTextDropDownList, 2);
            this._standardTextDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._standardTextDropDownList.Location = new System.Drawing.Point(113, 11);
            this._standardTextDropDownList.MaxLength = 1073741823;
            this._standardTextDropDownList.Name = "_standardTextDropDownList";
            this._standardTextDropDownList.Size = new System.Drawing.Size(174, 21);
            this._standardTextDropDownList.TabIndex = 2;
            this._standardTextDropDownList.ValueChanged += new System.EventHandler(this._standardTextDropDownList_ValueChanged);
            this._standardTextDropDownList.AfterExitEditMode += new System.EventHandler(this._standardTextDropDownList_AfterExitEditMode);
            this._standardTextDropDownList.AfterEditorButtonCloseUp += new Infragistics.Win.UltraWinEditors.EditorButtonEventHandler(this._standardTextDropDownList_AfterEditorButtonCloseUp);
            this._standardTextDropDownList.Enter += new System.EventHandler(this._standardTextDropDownList_Enter);
            this._standardTextDropDownList.Validated += new System.EventHandler(this._standardTextDropDownList_Validated);
            // 
            // _standardTextLabel
            // 
            this._standardTextLabel.AutoSize = true;
            this._standardTextLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._standardTextLabel.Location = new System.Drawing.Point(6, 8);
            this._standardTextLabel.Margin = new System.Windows.Forms.Padding(2, 0, 3, 0);
            this._standardTextLabel.Name = "_standardTextLabel";
            this._standardTextLabel.Size = new System.Drawing.Size(101, 28);
            this._standardTextLabel.TabIndex = 10;
            // 
            // _insertVariableDateButton
            // 
            this._insertVariableDateButton.Dock = System.Windows.Forms.DockStyle.Right;
            this._insertVariableDateButton.Location = new System.Drawing.Point(295, 39);
            this._insertVariableDateButton.Name = "_insertVariableDateButton";
            this._insertVariableDateButton.Size = new System.Drawing.Size(26, 24);
            this._insertVariableDateButton.TabIndex = 3;
            this._insertVariableDateButton.Visible = false;
            this._insertVariableDateButton.Click += new System.EventHandler(this.InsertVariableDateButton_Click);
            // 
            // _tableLayoutPanelCommentScreen
            // 
            this._tableLayoutPanelCommentScreen.AutoSize = true;
            this._tableLayoutPanelCommentScreen.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanelCommentScreen.ColumnCount = 6;
            this._tableLayoutPanelCommentScreen.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            this._tableLayoutPanelCommentScreen.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanelCommentScreen.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelCommentScreen.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this._tableLayoutPanelCommentScreen.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this._tableLayoutPanelCommentScreen.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            this._tableLayoutPanelCommentScreen.Controls.Add(this._flowLayoutPanelCheckSpelling, 1, 4);
            this._tableLayoutPanelCommentScreen.Controls.Add(this._flowLayoutCommentScreen, 2, 4);
            this._tableLayoutPanelCommentScreen.Controls.Add(this._standardTextLabel, 1, 1);
            this._tableLayoutPanelCommentScreen.Controls.Add(this._insertVariableDateButton, 4, 2);
            this._tableLayoutPanelCommentScreen.Controls.Add(this._standardTextDropDownList, 2, 1);
            this._tableLayoutPanelCommentScreen.Controls.Add(this._commentUltraTextEditor, 1, 3);
            this._tableLayoutPanelCommentScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanelCommentScreen.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanelCommentScreen.Name = "_tableLayoutPanelCommentScreen";
            this._tableLayoutPanelCommentScreen.RowCount = 5;
            this._tableLayoutPanelCommentScreen.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelCommentScreen.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelCommentScreen.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this._tableLayoutPanelCommentScreen.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelCommentScreen.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelCommentScreen.Size = new System.Drawing.Size(328, 320);
            this._tableLayoutPanelCommentScreen.TabIndex = 1;
            // 
            // _flowLayoutPanelCheckSpelling
            // 
            this._flowLayoutPanelCheckSpelling.AutoSize = true;
            this._flowLayoutPanelCheckSpelling.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._flowLayoutPanelCheckSpelling.Controls.Add(this._checkSpellingButton);
            this._flowLayoutPanelCheckSpelling.Dock = System.Windows.Forms.DockStyle.Fill;
            this._flowLayoutPanelCheckSpelling.Location = new System.Drawing.Point(4, 292);
            this._flowLayoutPanelCheckSpelling.Margin = new System.Windows.Forms.Padding(0);
            this._flowLayoutPanelCheckSpelling.Name = "_flowLayoutPanelCheckSpelling";
            this._flowLayoutPanelCheckSpelling.Size = new System.Drawing.Size(106, 28);
            this._flowLayoutPanelCheckSpelling.TabIndex = 6;
            // 
            // _flowLayoutCommentScreen
            // 
            this._flowLayoutCommentScreen.AutoSize = true;
            this._flowLayoutCommentScreen.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanelCommentScreen.SetColumnSpan(this._flowLayoutCommentScreen, 3);
            this._flowLayoutCommentScreen.Controls.Add(this._cancelButton);
            this._flowLayoutCommentScreen.Controls.Add(this._okButton);
            this._flowLayoutCommentScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this._flowLayoutCommentScreen.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._flowLayoutCommentScreen.Location = new System.Drawing.Point(110, 292);
            this._flowLayoutCommentScreen.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this._flowLayoutCommentScreen.Name = "_flowLayoutCommentScreen";
            this._flowLayoutCommentScreen.Size = new System.Drawing.Size(212, 28);
            this._flowLayoutCommentScreen.TabIndex = 6;
            // 
            // EditCommentScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanelCommentScreen);
            this.Name = "EditCommentScreen";
            this.Size = new System.Drawing.Size(328, 320);
            ((System.ComponentModel.ISupportInitialize)(this._commentUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._standardTextDropDownList)).EndInit();
            this._tableLayoutPanelCommentScreen.ResumeLayout(false);
            this._tableLayoutPanelCommentScreen.PerformLayout();
            this._flowLayoutPanelCheckSpelling.ResumeLayout(false);
            this._flowLayoutPanelCheckSpelling.PerformLayout();
            this._flowLayoutCommentScreen.ResumeLayout(false);
            this._flowLayoutCommentScreen.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _checkSpellingButton;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _commentUltraTextEditor;
        private TelveTro.Practice.Controls.Grid.StandardTextSearchTextBox _standardTextDropDownList;
        private TelveTro.Common.Controls.CaptionLabel _standardTextLabel;
        private Infragistics.Win.Misc.UltraButton _insertVariableDateButton;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelCommentScreen;
        private System.Windows.Forms.FlowLayoutPanel _flowLayoutCommentScreen;
        private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanelCheckSpelling;
    }
}
