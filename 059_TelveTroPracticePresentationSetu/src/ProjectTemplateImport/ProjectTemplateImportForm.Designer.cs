namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
    partial class ProjectTemplateImportForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ProjectTemplateImportView _projectTemplateImportView;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            _projectTemplateImportView = new ProjectTemplateImportView();
            SuspendLayout();
            // 
            // _projectTemplateImportView
            // 
            _projectTemplateImportView.AllowImportTemplates = false;
            _projectTemplateImportView.BackColor = System.Drawing.Color.Transparent;
            _projectTemplateImportView.Dock = System.Windows.Forms.DockStyle.Fill;
            _projectTemplateImportView.InImportState = false;
            _projectTemplateImportView.Location = new System.Drawing.Point(0, 0);
            _projectTemplateImportView.Name = "_projectTemplateImportView";
            _projectTemplateImportView.Size = new System.Drawing.Size(894, 658);
            _projectTemplateImportView.TabIndex = 5;
            _projectTemplateImportView.Cancelled += ProjectTemplateImportView_Cancelled;
            // 
            // ProjectTemplateImportForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(894, 658);
            Controls.Add(_projectTemplateImportView);
            MinimumSize = new System.Drawing.Size(800, 600);
            Name = "ProjectTemplateImportForm";
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            Controls.SetChildIndex(_projectTemplateImportView, 0);
            ResumeLayout(false);

        }
        #endregion
    }
}
