namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
    public partial class EditMultipleProjectsExtensionControl
    {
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
            this._mainLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._extensionNumberUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._dueDateDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._dueDateLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._extensionNumberLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._errorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._extensionNumberUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dueDateDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            //
            // _mainLabel
            //
            this._mainLabel.AddColon = false;
            this._mainLabel.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this._mainLabel, 6);
            this._mainLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._mainLabel.Location = new System.Drawing.Point(8, 8);
            this._mainLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this._mainLabel.Name = "_mainLabel";
            this._mainLabel.Size = new System.Drawing.Size(643, 28);
            this._mainLabel.TabIndex = 0;
            //
            // _extensionNumberUltraTextEditor
            //
            this._extensionNumberUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._extensionNumberUltraTextEditor.Location = new System.Drawing.Point(158, 39);
            this._extensionNumberUltraTextEditor.MaxLength = 9;
            this._extensionNumberUltraTextEditor.Name = "_extensionNumberUltraTextEditor";
            this._extensionNumberUltraTextEditor.Size = new System.Drawing.Size(196, 21);
            this._extensionNumberUltraTextEditor.TabIndex = 24;
            this._extensionNumberUltraTextEditor.Validating += new System.ComponentModel.CancelEventHandler(this._extensionNumberUltraTextEditor_Validating);
            //
            // _dueDateDropDownCalendar
            //
            this._dueDateDropDownCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dueDateDropDownCalendar.Location = new System.Drawing.Point(454, 39);
            this._dueDateDropDownCalendar.Name = "_dueDateDropDownCalendar";
            this._dueDateDropDownCalendar.NonAutoSizeHeight = 21;
            this._dueDateDropDownCalendar.Size = new System.Drawing.Size(197, 22);
            this._dueDateDropDownCalendar.TabIndex = 27;
            this._dueDateDropDownCalendar.Value = "";
            //
            // _dueDateLabel
            //
            this._dueDateLabel.AutoSize = true;
            this._dueDateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dueDateLabel.Location = new System.Drawing.Point(368, 36);
            this._dueDateLabel.Name = "_dueDateLabel";
            this._dueDateLabel.Size = new System.Drawing.Size(80, 28);
            this._dueDateLabel.TabIndex = 26;
            //
            // _extensionNumberLabel
            //
            this._extensionNumberLabel.AutoSize = true;
            this._extensionNumberLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._extensionNumberLabel.Location = new System.Drawing.Point(31, 36);
            this._extensionNumberLabel.Name = "_extensionNumberLabel";
            this._extensionNumberLabel.Size = new System.Drawing.Size(121, 28);
            this._extensionNumberLabel.TabIndex = 25;
            //
            // _errorProvider
            //
            this._errorProvider.ContainerControl = this;
            //
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.ColumnCount = 7;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this._mainLabel, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._extensionNumberUltraTextEditor, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this._dueDateLabel, 5, 2);
            this.tableLayoutPanel1.Controls.Add(this._dueDateDropDownCalendar, 6, 2);
            this.tableLayoutPanel1.Controls.Add(this._extensionNumberLabel, 2, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(654, 341);
            this.tableLayoutPanel1.TabIndex = 28;
            //
            // EditMultipleProjectsExtensionControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "EditMultipleProjectsExtensionControl";
            this.Size = new System.Drawing.Size(654, 341);
            ((System.ComponentModel.ISupportInitialize)(this._extensionNumberUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dueDateDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Common.Controls.CaptionLabel _mainLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _extensionNumberUltraTextEditor;
        private Common.Controls.DropDownCalendar _dueDateDropDownCalendar;
        private Common.Controls.CaptionLabel _dueDateLabel;
        private Common.Controls.CaptionLabel _extensionNumberLabel;
        private Controls.PracticeErrorProvider _errorProvider;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
