using System;
using System.Windows.Forms;
using System.Drawing;
using TelveTro.Practice.Resources;
using TelveTro.Common.Controls;

namespace TelveTro.Practice.Reports.Design
{
	partial class OutputFormatPatternForm
	{
		private Panel _mainPanel;
		private TableLayoutPanel _tableLayoutPanel;
		private GroupBox _sampleGroupBox;
		private CaptionLabel _sampleLabel;
		private CaptionLabel _generalFormatLabel;
		private CaptionLabel _decimalPlacesLabel;
		private NumericUpDown _decimalPlacesNumericUpDown;
		private CaptionUltraCheckEditor _useSeparatorCheckBox;
		private CaptionLabel _formatTypeLabel;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _customTypeUltraTextEditor;
		private Infragistics.Win.UltraWinTree.UltraTree _formatTypeUltraTree;
		private Panel _categoryPanel;
		private CaptionLabel _categoryLabel;
		private ListBox _categoryListBox;
		private FlowLayoutPanel _buttonLayoutPanel;
		private Button _okButton;
		private Button _cancelButton;

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._mainPanel = new Panel();
			this._tableLayoutPanel = new TableLayoutPanel();
			this._sampleGroupBox = new GroupBox();
			this._sampleLabel = new CaptionLabel();
			this._generalFormatLabel = new CaptionLabel();
			this._decimalPlacesLabel = new CaptionLabel();
			this._decimalPlacesNumericUpDown = new NumericUpDown();
			this._useSeparatorCheckBox = new CaptionUltraCheckEditor();
			this._formatTypeLabel = new CaptionLabel();
			this._customTypeUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._formatTypeUltraTree = new Infragistics.Win.UltraWinTree.UltraTree();
			this._categoryPanel = new Panel();
			this._categoryListBox = new ListBox();
			this._categoryLabel = new CaptionLabel();
			this._buttonLayoutPanel = new FlowLayoutPanel();
			this._cancelButton = new Button();
			this._okButton = new Button();
			this._mainPanel.SuspendLayout();
			this._tableLayoutPanel.SuspendLayout();
			this._sampleGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this._decimalPlacesNumericUpDown).BeginInit();
			((System.ComponentModel.ISupportInitialize)this._useSeparatorCheckBox).BeginInit();
			((System.ComponentModel.ISupportInitialize)this._customTypeUltraTextEditor).BeginInit();
			((System.ComponentModel.ISupportInitialize)this._formatTypeUltraTree).BeginInit();
			this._categoryPanel.SuspendLayout();
			this._buttonLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _mainPanel
			// 
			this._mainPanel.Controls.Add(this._tableLayoutPanel);
			this._mainPanel.Controls.Add(this._categoryPanel);
			this._mainPanel.Dock = DockStyle.Fill;
			this._mainPanel.Location = new Point(0, 0);
			this._mainPanel.Name = "_mainPanel";
			this._mainPanel.Padding = new Padding(8, 4, 8, 4);
			this._mainPanel.Size = new Size(460, 304);
			this._mainPanel.TabIndex = 0;
			// 
			// _tableLayoutPanel
			// 
			this._tableLayoutPanel.AutoSize = true;
			this._tableLayoutPanel.ColumnCount = 2;
			this._tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this._tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this._tableLayoutPanel.Controls.Add(this._sampleGroupBox, 0, 0);
			this._tableLayoutPanel.Controls.Add(this._generalFormatLabel, 0, 1);
			this._tableLayoutPanel.Controls.Add(this._decimalPlacesLabel, 0, 2);
			this._tableLayoutPanel.Controls.Add(this._decimalPlacesNumericUpDown, 1, 2);
			this._tableLayoutPanel.Controls.Add(this._useSeparatorCheckBox, 0, 3);
			this._tableLayoutPanel.Controls.Add(this._formatTypeLabel, 0, 4);
			this._tableLayoutPanel.Controls.Add(this._customTypeUltraTextEditor, 0, 5);
			this._tableLayoutPanel.Controls.Add(this._formatTypeUltraTree, 0, 6);
			this._tableLayoutPanel.Dock = DockStyle.Fill;
			this._tableLayoutPanel.Location = new Point(156, 4);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			this._tableLayoutPanel.Padding = new Padding(16, 16, 0, 0);
			this._tableLayoutPanel.RowCount = 7;
			this._tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
			this._tableLayoutPanel.RowStyles.Add(new RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			this._tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			this._tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			this._tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			this._tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 120F));
			this._tableLayoutPanel.Size = new Size(296, 296);
			this._tableLayoutPanel.TabIndex = 1;
			// 
			// _sampleGroupBox
			// 
			this._sampleGroupBox.AutoSize = true;
			this._tableLayoutPanel.SetColumnSpan(this._sampleGroupBox, 2);
			this._sampleGroupBox.Controls.Add(this._sampleLabel);
			this._sampleGroupBox.Dock = DockStyle.Fill;
			this._sampleGroupBox.Location = new Point(16, 18);
			this._sampleGroupBox.Margin = new Padding(0, 2, 0, 0);
			this._sampleGroupBox.Name = "_sampleGroupBox";
			this._sampleGroupBox.Padding = new Padding(12, 4, 0, 0);
			this._sampleGroupBox.Size = new Size(280, 38);
			this._sampleGroupBox.TabIndex = 0;
			this._sampleGroupBox.TabStop = false;
			// 
			// _sampleLabel
			// 
			this._sampleLabel.AddColon = false;
			this._sampleLabel.AutoSize = true;
			this._sampleLabel.Dock = DockStyle.Fill;
			this._sampleLabel.Location = new Point(12, 17);
			this._sampleLabel.Margin = new Padding(0);
			this._sampleLabel.Name = "_sampleLabel";
			this._sampleLabel.Size = new Size(72, 13);
			this._sampleLabel.TabIndex = 0;
			// 
			// _generalFormatLabel
			// 
			this._generalFormatLabel.AddColon = false;
			this._generalFormatLabel.AutoSize = true;
			this._tableLayoutPanel.SetColumnSpan(this._generalFormatLabel, 2);
			this._generalFormatLabel.Dock = DockStyle.Fill;
			this._generalFormatLabel.Location = new Point(16, 56);
			this._generalFormatLabel.Margin = new Padding(0);
			this._generalFormatLabel.MinimumSize = new Size(0, 24);
			this._generalFormatLabel.Name = "_generalFormatLabel";
			this._generalFormatLabel.Size = new Size(280, 24);
			this._generalFormatLabel.TabIndex = 1;
			this._generalFormatLabel.TextAlign = ContentAlignment.BottomLeft;
			// 
			// _decimalPlacesLabel
			// 
			this._decimalPlacesLabel.AutoSize = true;
			this._decimalPlacesLabel.Dock = DockStyle.Fill;
			this._decimalPlacesLabel.Location = new Point(16, 84);
			this._decimalPlacesLabel.Margin = new Padding(0, 4, 0, 0);
			this._decimalPlacesLabel.Name = "_decimalPlacesLabel";
			this._decimalPlacesLabel.Size = new Size(107, 20);
			this._decimalPlacesLabel.TabIndex = 2;
			// 
			// _decimalPlacesNumericUpDown
			// 
			this._decimalPlacesNumericUpDown.Dock = DockStyle.Left;
			this._decimalPlacesNumericUpDown.Location = new Point(126, 84);
			this._decimalPlacesNumericUpDown.Margin = new Padding(3, 4, 0, 0);
			this._decimalPlacesNumericUpDown.Name = "_decimalPlacesNumericUpDown";
			this._decimalPlacesNumericUpDown.Size = new Size(64, 20);
			this._decimalPlacesNumericUpDown.TabIndex = 3;
			// 
			// _useSeparatorCheckBox
			// 
			this._useSeparatorCheckBox.AutoSize = true;
			this._tableLayoutPanel.SetColumnSpan(this._useSeparatorCheckBox, 2);
			this._useSeparatorCheckBox.Dock = DockStyle.Fill;
			this._useSeparatorCheckBox.Location = new Point(19, 110);
			this._useSeparatorCheckBox.Margin = new Padding(3, 6, 0, 0);
			this._useSeparatorCheckBox.Name = "_useSeparatorCheckBox";
			this._useSeparatorCheckBox.Size = new Size(277, 18);
			this._useSeparatorCheckBox.TabIndex = 4;
			// 
			// _formatTypeLabel
			// 
			this._formatTypeLabel.AutoSize = true;
			this._tableLayoutPanel.SetColumnSpan(this._formatTypeLabel, 2);
			this._formatTypeLabel.Dock = DockStyle.Fill;
			this._formatTypeLabel.Location = new Point(16, 136);
			this._formatTypeLabel.Margin = new Padding(0, 8, 0, 0);
			this._formatTypeLabel.Name = "_formatTypeLabel";
			this._formatTypeLabel.Size = new Size(280, 16);
			this._formatTypeLabel.TabIndex = 5;
			// 
			// _customTypeUltraTextEditor
			// 
			this._tableLayoutPanel.SetColumnSpan(this._customTypeUltraTextEditor, 2);
			this._customTypeUltraTextEditor.Dock = DockStyle.Fill;
			this._customTypeUltraTextEditor.Location = new Point(16, 155);
			this._customTypeUltraTextEditor.Margin = new Padding(0, 3, 0, 0);
			this._customTypeUltraTextEditor.Name = "_customTypeUltraTextEditor";
			this._customTypeUltraTextEditor.Size = new Size(280, 21);
			this._customTypeUltraTextEditor.TabIndex = 6;
			// 
			// _formatTypeUltraTree
			// 
			this._tableLayoutPanel.SetColumnSpan(this._formatTypeUltraTree, 2);
			this._formatTypeUltraTree.Dock = DockStyle.Fill;
			this._formatTypeUltraTree.HideSelection = false;
			this._formatTypeUltraTree.Location = new Point(16, 176);
			this._formatTypeUltraTree.Margin = new Padding(0);
			this._formatTypeUltraTree.Name = "_formatTypeUltraTree";
			this._formatTypeUltraTree.ScrollBounds = Infragistics.Win.UltraWinTree.ScrollBounds.ScrollToFill;
			this._formatTypeUltraTree.ShowLines = false;
			this._formatTypeUltraTree.ShowRootLines = false;
			this._formatTypeUltraTree.Size = new Size(280, 120);
			this._formatTypeUltraTree.TabIndex = 7;
			// 
			// _categoryPanel
			// 
			this._categoryPanel.Controls.Add(this._categoryListBox);
			this._categoryPanel.Controls.Add(this._categoryLabel);
			this._categoryPanel.Dock = DockStyle.Left;
			this._categoryPanel.Location = new Point(8, 4);
			this._categoryPanel.Margin = new Padding(0);
			this._categoryPanel.MaximumSize = new Size(148, 296);
			this._categoryPanel.MinimumSize = new Size(148, 296);
			this._categoryPanel.Name = "_categoryPanel";
			this._categoryPanel.Padding = new Padding(0, 4, 0, 0);
			this._categoryPanel.Size = new Size(148, 296);
			this._categoryPanel.TabIndex = 0;
			// 
			// _categoryListBox
			// 
			this._categoryListBox.DisplayMember = "Description";
			this._categoryListBox.Dock = DockStyle.Fill;
			this._categoryListBox.Location = new Point(0, 24);
			this._categoryListBox.Margin = new Padding(0);
			this._categoryListBox.MaximumSize = new Size(148, 272);
			this._categoryListBox.MinimumSize = new Size(148, 0);
			this._categoryListBox.Name = "_categoryListBox";
			this._categoryListBox.Size = new Size(148, 272);
			this._categoryListBox.TabIndex = 1;
			this._categoryListBox.ValueMember = "Category";
			// 
			// _categoryLabel
			// 
			this._categoryLabel.AutoSize = true;
			this._categoryLabel.Dock = DockStyle.Top;
			this._categoryLabel.Location = new Point(0, 4);
			this._categoryLabel.Margin = new Padding(0);
			this._categoryLabel.MaximumSize = new Size(148, 0);
			this._categoryLabel.MinimumSize = new Size(148, 20);
			this._categoryLabel.Name = "_categoryLabel";
			this._categoryLabel.Size = new Size(148, 20);
			this._categoryLabel.TabIndex = 0;
			// 
			// _buttonLayoutPanel
			// 
			this._buttonLayoutPanel.Controls.Add(this._cancelButton);
			this._buttonLayoutPanel.Controls.Add(this._okButton);
			this._buttonLayoutPanel.Dock = DockStyle.Bottom;
			this._buttonLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
			this._buttonLayoutPanel.Location = new Point(0, 304);
			this._buttonLayoutPanel.Margin = new Padding(0);
			this._buttonLayoutPanel.Name = "_buttonLayoutPanel";
			this._buttonLayoutPanel.Padding = new Padding(0, 4, 4, 4);
			this._buttonLayoutPanel.Size = new Size(460, 40);
			this._buttonLayoutPanel.TabIndex = 1;
			// 
			// _cancelButton
			// 
			this._cancelButton.AutoSize = true;
			this._cancelButton.DialogResult = DialogResult.Cancel;
			this._cancelButton.FlatStyle = FlatStyle.System;
			this._cancelButton.Location = new Point(377, 8);
			this._cancelButton.Margin = new Padding(4);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new Size(75, 23);
			this._cancelButton.TabIndex = 1;
			// 
			// _okButton
			// 
			this._okButton.AutoSize = true;
			this._okButton.FlatStyle = FlatStyle.System;
			this._okButton.Location = new Point(278, 8);
			this._okButton.Margin = new Padding(20, 4, 20, 4);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new Size(75, 23);
			this._okButton.TabIndex = 0;
			this._okButton.Click += new EventHandler(OKButton_Click);
			// 
			// OutputFormatPatternForm
			// 
			this.AcceptButton = this._okButton;
			this.CancelButton = this._cancelButton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(460, 344);
			this.Controls.Add(this._mainPanel);
			this.Controls.Add(this._buttonLayoutPanel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OutputFormatPatternForm";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Controls.SetChildIndex(this._buttonLayoutPanel, 0);
			this.Controls.SetChildIndex(this._mainPanel, 0);
			this._mainPanel.ResumeLayout(false);
			this._mainPanel.PerformLayout();
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			this._sampleGroupBox.ResumeLayout(false);
			this._sampleGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this._decimalPlacesNumericUpDown).EndInit();
			((System.ComponentModel.ISupportInitialize)this._useSeparatorCheckBox).EndInit();
			((System.ComponentModel.ISupportInitialize)this._customTypeUltraTextEditor).EndInit();
			((System.ComponentModel.ISupportInitialize)this._formatTypeUltraTree).EndInit();
			this._categoryPanel.ResumeLayout(false);
			this._categoryPanel.PerformLayout();
			this._buttonLayoutPanel.ResumeLayout(false);
			this._buttonLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
