using TelveTro.Practice.Presentation.Setup.ManageProjects;

namespace TelveTro.Practice.Presentation.Setup
{
    partial class ProjectSetupTasksControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private System.Windows.Forms.Button _editTaskButton;
        private System.Windows.Forms.Button _deleteTaskButton;
        private System.Windows.Forms.Button _addTaskButton;
        private ManageTasksGrid _taskGrid;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
            this._editTaskButton = new System.Windows.Forms.Button();
            this._deleteTaskButton = new System.Windows.Forms.Button();
            this._addTaskButton = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._taskGrid = new ManageTasksGrid();
            this.flowLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._taskGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // _editTaskButton
            // 
            this._editTaskButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this._editTaskButton.AutoSize = true;
            this._editTaskButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._editTaskButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._editTaskButton.Location = new System.Drawing.Point(84, 3);
            this._editTaskButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._editTaskButton.Name = "_editTaskButton";
            this._editTaskButton.Size = new System.Drawing.Size(75, 23);
            this._editTaskButton.TabIndex = 6;
            this._editTaskButton.Click += new System.EventHandler(this._editTaskButton_Click);
            // 
            // _deleteTaskButton
            // 
            this._deleteTaskButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this._deleteTaskButton.AutoSize = true;
            this._deleteTaskButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._deleteTaskButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._deleteTaskButton.Location = new System.Drawing.Point(165, 3);
            this._deleteTaskButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._deleteTaskButton.Name = "_deleteTaskButton";
            this._deleteTaskButton.Size = new System.Drawing.Size(75, 23);
            this._deleteTaskButton.TabIndex = 7;
            this._deleteTaskButton.Click += new System.EventHandler(this._deleteTaskButton_Click);
            // 
            // _addTaskButton
            // 
            this._addTaskButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this._addTaskButton.AutoSize = true;
            this._addTaskButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._addTaskButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._addTaskButton.Location = new System.Drawing.Point(3, 3);
            this._addTaskButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._addTaskButton.Name = "_addTaskButton";
            this._addTaskButton.Size = new System.Drawing.Size(75, 23);
            this._addTaskButton.TabIndex = 5;
            this._addTaskButton.Click += new System.EventHandler(this._addTaskButton_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this._addTaskButton);
            this.flowLayoutPanel1.Controls.Add(this._editTaskButton);
            this.flowLayoutPanel1.Controls.Add(this._deleteTaskButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 420);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(741, 30);
            this.flowLayoutPanel1.TabIndex = 8;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this._taskGrid, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(741, 450);
            this.tableLayoutPanel1.TabIndex = 9;
            // 
            // _taskGrid
            // 
            this._taskGrid.AllowPopupMenu = true;
            this._taskGrid.AutoSelect = true;
            this._taskGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._taskGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._taskGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._taskGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.True;
            this._taskGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this._taskGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this._taskGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this._taskGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._taskGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.RowSelectorsOnly;
            this._taskGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._taskGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._taskGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._taskGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            this._taskGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this._taskGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this._taskGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._taskGrid.GridSettingsKey = null;
            this._taskGrid.IsProjectManagement = false;
            this._taskGrid.Location = new System.Drawing.Point(3, 3);
            this._taskGrid.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._taskGrid.Name = "_taskGrid";
            this._taskGrid.ReadOnlyTemplateOnBottom = true;
            this._taskGrid.Size = new System.Drawing.Size(735, 414);
            this._taskGrid.TabIndex = 4;
            // 
            // ProjectSetupTasksControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ProjectSetupTasksControl";
            this.Size = new System.Drawing.Size(741, 450);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._taskGrid)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion
	}
}
