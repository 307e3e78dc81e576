#pragma warning disable 1591

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    
    
    public partial class GroupByGridWithQualifiedPanel
    {
        
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._grid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._notQualifiedPanel = new System.Windows.Forms.Panel();
            this._notQualifiedPictureBox = new System.Windows.Forms.PictureBox();
            this._notQualifiedLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this._notQualifiedPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._notQualifiedPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Location = new System.Drawing.Point(0, 25);
            this._grid.Name = "_grid";
            this._grid.Size = new System.Drawing.Size(199, 125);
            this._grid.TabIndex = 1;

            // 
            // _notQualifiedPanel
            // 
            this._notQualifiedPanel.BackColor = System.Drawing.SystemColors.Info;
            this._notQualifiedPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._notQualifiedPanel.Location = new System.Drawing.Point(0, 23);
            this._notQualifiedPanel.Name = "_notQualifiedPanel";
            this._notQualifiedPanel.Size = new System.Drawing.Size(484, 23);
            this._notQualifiedPanel.TabIndex = 0;
            this._notQualifiedPanel.Controls.Add(_notQualifiedLabel);
            this._notQualifiedPanel.Controls.Add(_notQualifiedPictureBox);
            // 
            // _notQualifiedPictureBox
            // 
            this._notQualifiedPictureBox.Padding = new System.Windows.Forms.Padding(3, 3, 2, 0);
            this._notQualifiedPictureBox.Width = 20;
            this._notQualifiedPictureBox.Visible = true;
            this._notQualifiedPictureBox.Dock = System.Windows.Forms.DockStyle.Left;
            // 
            // _notQualifiedLabel
            // 
            this._notQualifiedLabel.Name = "_notQualifiedLabel";
            this._notQualifiedLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this._notQualifiedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._notQualifiedLabel.Size = new System.Drawing.Size(200,23);
            // 
            // GroupByGridWithQualifiedPanel
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grid);
            this.Controls.Add(this._notQualifiedPanel);
            this.Name = "GroupByGridWithQualifiedPanel";
            this.Size = new System.Drawing.Size(199, 150);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this._notQualifiedPanel.ResumeLayout(false);
            this._notQualifiedPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._notQualifiedPictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private TelveTro.Common.Controls.Grid.CommonAccessGrid _grid;
        private System.Windows.Forms.Panel _notQualifiedPanel;
        private System.Windows.Forms.PictureBox _notQualifiedPictureBox;
        private System.Windows.Forms.Label _notQualifiedLabel;
        
    }
}
