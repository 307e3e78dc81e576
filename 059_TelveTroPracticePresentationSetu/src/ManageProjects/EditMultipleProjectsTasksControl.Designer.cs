namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
    partial class EditMultipleProjectsTasksControl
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
            this._projectSetupTasksControl = new ProjectSetupTasksControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _mainLabel
            // 
            this._mainLabel.AddColon = false;
            this._mainLabel.AutoSize = true;
            this._mainLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._mainLabel.Location = new System.Drawing.Point(3, 8);
            this._mainLabel.Name = "_mainLabel";
            this._mainLabel.Size = new System.Drawing.Size(736, 28);
            this._mainLabel.TabIndex = 0;
            // 
            // _projectSetupTasksControl
            // 
            this._projectSetupTasksControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._projectSetupTasksControl.Location = new System.Drawing.Point(3, 36);
            this._projectSetupTasksControl.Margin = new System.Windows.Forms.Padding(3, 0, 5, 0);
            this._projectSetupTasksControl.Name = "_projectSetupTasksControl";
            this._projectSetupTasksControl.Size = new System.Drawing.Size(734, 375);
            this._projectSetupTasksControl.TabIndex = 1;
            this._projectSetupTasksControl.InitializeTaskGridLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._projectSetupTasksControl_InitializeTaskGridLayout);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this._projectSetupTasksControl, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._mainLabel, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(742, 411);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // EditMultipleProjectsTasksControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "EditMultipleProjectsTasksControl";
            this.Size = new System.Drawing.Size(742, 411);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Common.Controls.CaptionLabel _mainLabel;
        public event Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler TaskGridRowCountChanged
        {
            add { _projectSetupTasksControl.TaskGridRowCountChanged += value; }
            remove { _projectSetupTasksControl.TaskGridRowCountChanged -= value; }
        }
        private ProjectSetupTasksControl _projectSetupTasksControl;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
