namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
    partial class ManageProjectsScreen
    {

        #region Windows Form Designer generated code


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.manageProjectsHeaderLabel = new TelveTro.Common.Controls.OutlookNavPaneHeaderLabel();
            this.manageProjectsTabControl = new System.Windows.Forms.TabControl();
            this.projectsTab = new System.Windows.Forms.TabPage();
            this._manageProjectsView1 = new TelveTro.Practice.Presentation.Setup.ManageProjects.ManageProjectsView();
            this.tasksTab = new System.Windows.Forms.TabPage();
            this._manageTasksView1 = new TelveTro.Practice.Presentation.Setup.ManageProjects.ManageTasksView();
            this.manageProjectsTabControl.SuspendLayout();
            this.projectsTab.SuspendLayout();
            this.tasksTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // manageProjectsHeaderLabel
            // 
            this.manageProjectsHeaderLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.manageProjectsHeaderLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.manageProjectsHeaderLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.manageProjectsHeaderLabel.Location = new System.Drawing.Point(0, 0);
            this.manageProjectsHeaderLabel.Name = "manageProjectsHeaderLabel";
            this.manageProjectsHeaderLabel.Size = new System.Drawing.Size(801, 26);
            this.manageProjectsHeaderLabel.TabIndex = 2;
            // 
            // manageProjectsTabControl
            // 
            this.manageProjectsTabControl.Controls.Add(this.projectsTab);
            this.manageProjectsTabControl.Controls.Add(this.tasksTab);
            this.manageProjectsTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.manageProjectsTabControl.Location = new System.Drawing.Point(0, 26);
            this.manageProjectsTabControl.Name = "manageProjectsTabControl";
            this.manageProjectsTabControl.SelectedIndex = 0;
            this.manageProjectsTabControl.Size = new System.Drawing.Size(801, 468);
            this.manageProjectsTabControl.TabIndex = 1;
            this.manageProjectsTabControl.SelectedIndexChanged += new System.EventHandler(this.manageProjectsTabControl_SelectedIndexChanged);
            // 
            // projectsTab
            // 
            this.projectsTab.Controls.Add(this._manageProjectsView1);
            this.projectsTab.Location = new System.Drawing.Point(4, 22);
            this.projectsTab.Name = "projectsTab";
            this.projectsTab.Padding = new System.Windows.Forms.Padding(3);
            this.projectsTab.Size = new System.Drawing.Size(793, 442);
            this.projectsTab.TabIndex = 2;
            this.projectsTab.UseVisualStyleBackColor = true;
            // 
            // _manageProjectsView1
            // 
            this._manageProjectsView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this._manageProjectsView1.GridSettingsKeyBase = "ManageProjectsScreen";
            this._manageProjectsView1.Location = new System.Drawing.Point(3, 3);
            this._manageProjectsView1.Name = "_manageProjectsView1";
            this._manageProjectsView1.Size = new System.Drawing.Size(787, 436);
            this._manageProjectsView1.TabIndex = 2;
            // 
            // tasksTab
            // 
            this.tasksTab.Controls.Add(this._manageTasksView1);
            this.tasksTab.Location = new System.Drawing.Point(4, 22);
            this.tasksTab.Name = "tasksTab";
            this.tasksTab.Padding = new System.Windows.Forms.Padding(6, 3, 6, 3);
            this.tasksTab.Size = new System.Drawing.Size(793, 442);
            this.tasksTab.TabIndex = 3;
            this.tasksTab.UseVisualStyleBackColor = true;
            // 
            // _manageTasksView1
            // 
            this._manageTasksView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this._manageTasksView1.GridSettingsKeyBase = "ManageProjectsScreen";
            this._manageTasksView1.Location = new System.Drawing.Point(6, 3);
            this._manageTasksView1.Name = "_manageTasksView1";
            this._manageTasksView1.Size = new System.Drawing.Size(781, 436);
            this._manageTasksView1.TabIndex = 0;
            // 
            // ManageProjectsScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.manageProjectsTabControl);
            this.Controls.Add(this.manageProjectsHeaderLabel);
            this.Name = "ManageProjectsScreen";
            this.Size = new System.Drawing.Size(801, 494);
            this.manageProjectsTabControl.ResumeLayout(false);
            this.projectsTab.ResumeLayout(false);
            this.tasksTab.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private TelveTro.Common.Controls.OutlookNavPaneHeaderLabel manageProjectsHeaderLabel;
        private System.Windows.Forms.TabControl manageProjectsTabControl;
        private System.Windows.Forms.TabPage projectsTab;
        private ManageProjectsView _manageProjectsView1;
        private System.Windows.Forms.TabPage tasksTab;
        private ManageTasksView _manageTasksView1;
    }
}
