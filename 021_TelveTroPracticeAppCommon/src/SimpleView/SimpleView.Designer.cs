namespace TelveTro.Practice.AppCommon.SimpleView
{
    partial class SimpleView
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
            this.components = new System.ComponentModel.Container();
            this._dockWorkspace = new Infragistics.Practices.CompositeUI.WinForms.UltraDockWorkspace(this.components);
            this._simpleViewUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._simpleViewUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._simpleViewUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._simpleViewUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._simpleViewAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.DetailPanel = new System.Windows.Forms.Panel();
            this._commitmentPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._simpleDone = new System.Windows.Forms.Button();
            this._simpleCancel = new System.Windows.Forms.Button();
            this._simpleEnter = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this._dockWorkspace)).BeginInit();
            this.DetailPanel.SuspendLayout();
            this._commitmentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // SmartPanel
            // 
            this.SmartPanel.BackColor = System.Drawing.SystemColors.Control;
            this.SmartPanel.Controls.Add(this.DetailPanel);
            this.SmartPanel.Location = new System.Drawing.Point(0, 0);
            this.SmartPanel.Size = new System.Drawing.Size(923, 433);
            this.SmartPanel.TabIndex = 5;
            // 
            // _dockWorkspace
            // 
            this._dockWorkspace.BorderStyleSplitterBars = Infragistics.Win.UIElementBorderStyle.Raised;
            this._dockWorkspace.HostControl = this;
            // 
            // _simpleViewUnpinnedTabAreaLeft
            // 
            this._simpleViewUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._simpleViewUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._simpleViewUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 0);
            this._simpleViewUnpinnedTabAreaLeft.Name = "_simpleViewUnpinnedTabAreaLeft";
            this._simpleViewUnpinnedTabAreaLeft.Owner = this._dockWorkspace;
            this._simpleViewUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 433);
            this._simpleViewUnpinnedTabAreaLeft.TabIndex = 0;
            // 
            // _simpleViewUnpinnedTabAreaRight
            // 
            this._simpleViewUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._simpleViewUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._simpleViewUnpinnedTabAreaRight.Location = new System.Drawing.Point(375, 0);
            this._simpleViewUnpinnedTabAreaRight.Name = "_simpleViewUnpinnedTabAreaRight";
            this._simpleViewUnpinnedTabAreaRight.Owner = this._dockWorkspace;
            this._simpleViewUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 433);
            this._simpleViewUnpinnedTabAreaRight.TabIndex = 1;
            // 
            // _simpleViewUnpinnedTabAreaTop
            // 
            this._simpleViewUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._simpleViewUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._simpleViewUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 0);
            this._simpleViewUnpinnedTabAreaTop.Name = "_simpleViewUnpinnedTabAreaTop";
            this._simpleViewUnpinnedTabAreaTop.Owner = this._dockWorkspace;
            this._simpleViewUnpinnedTabAreaTop.Size = new System.Drawing.Size(375, 0);
            this._simpleViewUnpinnedTabAreaTop.TabIndex = 2;
            // 
            // _simpleViewUnpinnedTabAreaBottom
            // 
            this._simpleViewUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._simpleViewUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._simpleViewUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 433);
            this._simpleViewUnpinnedTabAreaBottom.Name = "_simpleViewUnpinnedTabAreaBottom";
            this._simpleViewUnpinnedTabAreaBottom.Owner = this._dockWorkspace;
            this._simpleViewUnpinnedTabAreaBottom.Size = new System.Drawing.Size(375, 0);
            this._simpleViewUnpinnedTabAreaBottom.TabIndex = 3;
            // 
            // _simpleViewAutoHideControl
            // 
            this._simpleViewAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._simpleViewAutoHideControl.Location = new System.Drawing.Point(0, 0);
            this._simpleViewAutoHideControl.Name = "_simpleViewAutoHideControl";
            this._simpleViewAutoHideControl.Owner = this._dockWorkspace;
            this._simpleViewAutoHideControl.Size = new System.Drawing.Size(0, 0);
            this._simpleViewAutoHideControl.TabIndex = 4;
            // 
            // DetailPanel
            // 
            this.DetailPanel.BackColor = System.Drawing.Color.Transparent;
            this.DetailPanel.Controls.Add(this._commitmentPanel);
            this.DetailPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DetailPanel.Location = new System.Drawing.Point(0, 0);
            this.DetailPanel.Name = "DetailPanel";
            this.DetailPanel.Size = new System.Drawing.Size(375, 433);
            this.DetailPanel.TabIndex = 5;
            // 
            // _commitmentPanel
            // 
            this._commitmentPanel.BackColor = System.Drawing.Color.Transparent;
            this._commitmentPanel.Controls.Add(this._simpleDone);
            this._commitmentPanel.Controls.Add(this._simpleCancel);
            this._commitmentPanel.Controls.Add(this._simpleEnter);
            this._commitmentPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._commitmentPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._commitmentPanel.Location = new System.Drawing.Point(0, 402);
            this._commitmentPanel.Name = "_commitmentPanel";
            this._commitmentPanel.Size = new System.Drawing.Size(375, 31);
            this._commitmentPanel.TabIndex = 0;
            // 
            // _simpleDone
            // 
            this._simpleDone.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._simpleDone.Location = new System.Drawing.Point(297, 3);
            this._simpleDone.Name = "_simpleDone";
            this._simpleDone.Size = new System.Drawing.Size(75, 23);
            this._simpleDone.TabIndex = 0;
            this._simpleDone.UseVisualStyleBackColor = false;
            this._simpleDone.Visible = false;
            this._simpleDone.Click += new System.EventHandler(this._simpleDone_Click);
            // 
            // _simpleCancel
            // 
            this._simpleCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._simpleCancel.Location = new System.Drawing.Point(216, 3);
            this._simpleCancel.Name = "_simpleCancel";
            this._simpleCancel.Size = new System.Drawing.Size(75, 23);
            this._simpleCancel.TabIndex = 1;
            this._simpleCancel.UseVisualStyleBackColor = false;
            this._simpleCancel.Click += new System.EventHandler(this._simpleCancel_Click);
            // 
            // _simpleEnter
            // 
            this._simpleEnter.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._simpleEnter.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._simpleEnter.Location = new System.Drawing.Point(135, 3);
            this._simpleEnter.Name = "_simpleEnter";
            this._simpleEnter.Size = new System.Drawing.Size(75, 23);
            this._simpleEnter.TabIndex = 2;
            this._simpleEnter.UseVisualStyleBackColor = false;
            this._simpleEnter.Click += new System.EventHandler(this._simpleEnter_Click);
            // 
            // SimpleView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._simpleViewAutoHideControl);
            this.Controls.Add(this._simpleViewUnpinnedTabAreaTop);
            this.Controls.Add(this._simpleViewUnpinnedTabAreaBottom);
            this.Controls.Add(this._simpleViewUnpinnedTabAreaLeft);
            this.Controls.Add(this._simpleViewUnpinnedTabAreaRight);
            this.Name = "SimpleView";
            this.Size = new System.Drawing.Size(375, 433);
            this.Load += new System.EventHandler(this.SimpleView_Load);
            ((System.ComponentModel.ISupportInitialize)(this._dockWorkspace)).EndInit();
            this.DetailPanel.ResumeLayout(false);
            this._commitmentPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private Infragistics.Practices.CompositeUI.WinForms.UltraDockWorkspace _dockWorkspace;
        private Infragistics.Win.UltraWinDock.AutoHideControl _simpleViewAutoHideControl;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _simpleViewUnpinnedTabAreaTop;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _simpleViewUnpinnedTabAreaBottom;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _simpleViewUnpinnedTabAreaLeft;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _simpleViewUnpinnedTabAreaRight;
        private System.Windows.Forms.FlowLayoutPanel _commitmentPanel;
        private System.Windows.Forms.Button _simpleDone;
        private System.Windows.Forms.Button _simpleCancel;
        private System.Windows.Forms.Button _simpleEnter;
        protected System.Windows.Forms.Panel DetailPanel;
    }
}
