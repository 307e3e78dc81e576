using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Infragistics.Win;
using TelveTro.Common.Glossary;
using TelveTro.Common.Controls.IUI;

namespace TelveTro.Common.Controls.Setup
{
    public partial class SetupView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private double? _xFactor;
        private bool _embedded;
        private bool _readOnly;
        private ISequencerList _sequencerList;
        private ISequencerDetail _sequencerDetail;
        private SetupScreenSequencer _editSequencer;
        private Button AddButton;
        private System.Windows.Forms.Panel LeftButtonPanel;
        private System.Windows.Forms.Button DeleteButton;
        private System.Windows.Forms.Button EditButton;
        private System.Windows.Forms.Panel ListPanel;
        private System.Windows.Forms.Panel LeftPanel;
        private System.Windows.Forms.Panel RightBorderPanel;
        private System.Windows.Forms.Splitter Splitter;
        private System.Windows.Forms.Panel RightPanel;
        private System.Windows.Forms.Panel RightButtonPanel;
        private System.Windows.Forms.Button DoneButton;
        private System.Windows.Forms.Panel LeftBorderPanel;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.Button EnterButton;
        private OutlookNavPaneHeaderLabel HeaderLabel;
        private Panel DetailPanel;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._editSequencer = new TelveTro.Common.Controls.Setup.SetupScreenSequencer(this.components);
            this.AddButton = new System.Windows.Forms.Button();
            this.LeftButtonPanel = new System.Windows.Forms.Panel();
            this.DeleteButton = new System.Windows.Forms.Button();
            this.EditButton = new System.Windows.Forms.Button();
            this.ListPanel = new System.Windows.Forms.Panel();
            this.LeftPanel = new System.Windows.Forms.Panel();
            this.LeftBorderPanel = new System.Windows.Forms.Panel();
            this.HeaderLabel = new OutlookNavPaneHeaderLabel();
            this.Splitter = new System.Windows.Forms.Splitter();
            this.RightPanel = new System.Windows.Forms.Panel();
            this.RightBorderPanel = new System.Windows.Forms.Panel();
            this.DetailPanel = new System.Windows.Forms.Panel();
            this.RightButtonPanel = new System.Windows.Forms.Panel();
            this.EnterButton = new System.Windows.Forms.Button();
            this.DoneButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.LeftButtonPanel.SuspendLayout();
            this.LeftPanel.SuspendLayout();
            this.LeftBorderPanel.SuspendLayout();
            this.RightPanel.SuspendLayout();
            this.RightBorderPanel.SuspendLayout();
            this.RightButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _editSequencer
            // 
            this._editSequencer.ScreenNameChanged += new System.EventHandler(this.EditSequencer_ScreenNameChanged);
            this._editSequencer.AllowAddChanged += new System.EventHandler(this.EditSequencer_SetButtonStates);
            this._editSequencer.AllowEditChanged += new System.EventHandler(this.EditSequencer_SetButtonStates);
            this._editSequencer.AllowDeleteChanged += new System.EventHandler(this.EditSequencer_SetButtonStates);
            this._editSequencer.Deleted += new TelveTro.Common.Controls.Setup.EditSequencerEventHandler(this.EditSequencer_Deleted);
            this._editSequencer.IsEditChanged += new System.EventHandler(this.EditSequencer_SetButtonStates);
            this._editSequencer.IsNewChanged += new System.EventHandler(this.EditSequencer_SetButtonStates);
            // 
            // AddButton
            // 
            this.AddButton.AutoSize = true;
            this.AddButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AddButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.AddButton.Location = new System.Drawing.Point(4, 4);
            this.AddButton.Name = "AddButton";
            this.AddButton.Size = new System.Drawing.Size(14, 9);
            this.AddButton.TabIndex = 0;
            this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // LeftButtonPanel
            // 
            this.LeftButtonPanel.AutoSize = true;
            this.LeftButtonPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.LeftButtonPanel.Controls.Add(this.DeleteButton);
            this.LeftButtonPanel.Controls.Add(this.EditButton);
            this.LeftButtonPanel.Controls.Add(this.AddButton);
            this.LeftButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.LeftButtonPanel.Location = new System.Drawing.Point(0, 119);
            this.LeftButtonPanel.Name = "LeftButtonPanel";
            this.LeftButtonPanel.Size = new System.Drawing.Size(208, 16);
            this.LeftButtonPanel.TabIndex = 2;
            // 
            // DeleteButton
            // 
            this.DeleteButton.AutoSize = true;
            this.DeleteButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.DeleteButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.DeleteButton.Location = new System.Drawing.Point(140, 4);
            this.DeleteButton.Name = "DeleteButton";
            this.DeleteButton.Size = new System.Drawing.Size(14, 9);
            this.DeleteButton.TabIndex = 2;
            this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
            // 
            // EditButton
            // 
            this.EditButton.AutoSize = true;
            this.EditButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.EditButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.EditButton.Location = new System.Drawing.Point(72, 4);
            this.EditButton.Name = "EditButton";
            this.EditButton.Size = new System.Drawing.Size(14, 9);
            this.EditButton.TabIndex = 1;
            this.EditButton.Click += new System.EventHandler(this.EditButton_Click);
            // 
            // ListPanel
            // 
            this.ListPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ListPanel.Location = new System.Drawing.Point(1, 1);
            this.ListPanel.Name = "ListPanel";
            this.ListPanel.Size = new System.Drawing.Size(206, 117);
            this.ListPanel.TabIndex = 1;
            this.ListPanel.SizeChanged += new System.EventHandler(this.ListPanel_SizeChanged);
            // 
            // LeftPanel
            // 
            this.LeftPanel.Controls.Add(this.LeftBorderPanel);
            this.LeftPanel.Controls.Add(this.LeftButtonPanel);
            this.LeftPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.LeftPanel.Location = new System.Drawing.Point(0, 25);
            this.LeftPanel.Name = "LeftPanel";
            this.LeftPanel.Size = new System.Drawing.Size(208, 135);
            this.LeftPanel.TabIndex = 0;
            // 
            // LeftBorderPanel
            // 
            this.LeftBorderPanel.BackColor = System.Drawing.SystemColors.Control;
            this.LeftBorderPanel.Controls.Add(this.ListPanel);
            this.LeftBorderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LeftBorderPanel.Location = new System.Drawing.Point(0, 0);
            this.LeftBorderPanel.Name = "LeftBorderPanel";
            this.LeftBorderPanel.Padding = new System.Windows.Forms.Padding(1);
            this.LeftBorderPanel.Size = new System.Drawing.Size(208, 119);
            this.LeftBorderPanel.TabIndex = 2;
            this.LeftBorderPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintBorder);
            // 
            // HeaderLabel
            // 
            this.HeaderLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.HeaderLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.HeaderLabel.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.HeaderLabel.Location = new System.Drawing.Point(0, 0);
            this.HeaderLabel.Name = "HeaderLabel";
            this.HeaderLabel.Size = new System.Drawing.Size(520, 25);
            this.HeaderLabel.TabIndex = 0;
            this.HeaderLabel.TabStop = false;
            // 
            // Splitter
            // 
            this.Splitter.Location = new System.Drawing.Point(208, 25);
            this.Splitter.MinSize = 208;
            this.Splitter.Name = "Splitter";
            this.Splitter.Size = new System.Drawing.Size(4, 135);
            this.Splitter.TabIndex = 1;
            this.Splitter.TabStop = false;
            // 
            // RightPanel
            // 
            this.RightPanel.Controls.Add(this.RightBorderPanel);
            this.RightPanel.Controls.Add(this.RightButtonPanel);
            this.RightPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RightPanel.Location = new System.Drawing.Point(212, 25);
            this.RightPanel.Name = "RightPanel";
            this.RightPanel.Size = new System.Drawing.Size(308, 135);
            this.RightPanel.TabIndex = 2;
            // 
            // RightBorderPanel
            // 
            this.RightBorderPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.RightBorderPanel.Controls.Add(this.DetailPanel);
            this.RightBorderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RightBorderPanel.Location = new System.Drawing.Point(0, 0);
            this.RightBorderPanel.Name = "RightBorderPanel";
            this.RightBorderPanel.Padding = new System.Windows.Forms.Padding(1);
            this.RightBorderPanel.Size = new System.Drawing.Size(308, 119);
            this.RightBorderPanel.TabIndex = 1;
            this.RightBorderPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintBorder);
            // 
            // DetailPanel
            // 
            this.DetailPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DetailPanel.Location = new System.Drawing.Point(1, 1);
            this.DetailPanel.Name = "DetailPanel";
            this.DetailPanel.Size = new System.Drawing.Size(306, 117);
            this.DetailPanel.TabIndex = 1;
            // 
            // RightButtonPanel
            // 
            this.RightButtonPanel.AutoSize = true;
            this.RightButtonPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.RightButtonPanel.Controls.Add(this.EnterButton);
            this.RightButtonPanel.Controls.Add(this.DoneButton);
            this.RightButtonPanel.Controls.Add(this.CancelButton);
            this.RightButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.RightButtonPanel.Location = new System.Drawing.Point(0, 119);
            this.RightButtonPanel.Name = "RightButtonPanel";
            this.RightButtonPanel.Size = new System.Drawing.Size(308, 16);
            this.RightButtonPanel.TabIndex = 1;
            // 
            // EnterButton
            // 
            this.EnterButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.EnterButton.AutoSize = true;
            this.EnterButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.EnterButton.Enabled = false;
            this.EnterButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.EnterButton.Location = new System.Drawing.Point(127, 4);
            this.EnterButton.Name = "EnterButton";
            this.EnterButton.Size = new System.Drawing.Size(14, 9);
            this.EnterButton.TabIndex = 0;
            this.EnterButton.Click += new System.EventHandler(this.EnterButton_Click);
            // 
            // DoneButton
            // 
            this.DoneButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.DoneButton.AutoSize = true;
            this.DoneButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.DoneButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.DoneButton.Location = new System.Drawing.Point(288, 4);
            this.DoneButton.Name = "DoneButton";
            this.DoneButton.Size = new System.Drawing.Size(14, 9);
            this.DoneButton.TabIndex = 2;
            this.DoneButton.Click += new System.EventHandler(this.DoneButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelButton.AutoSize = true;
            this.CancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton.CausesValidation = false;
            this.CancelButton.Enabled = false;
            this.CancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.CancelButton.Location = new System.Drawing.Point(208, 4);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(14, 9);
            this.CancelButton.TabIndex = 1;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // SetupView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.RightPanel);
            this.Controls.Add(this.Splitter);
            this.Controls.Add(this.LeftPanel);
            this.Controls.Add(this.HeaderLabel);
            this.Name = "SetupView";
            this.Size = new System.Drawing.Size(520, 160);
            this.LeftButtonPanel.ResumeLayout(false);
            this.LeftButtonPanel.PerformLayout();
            this.LeftPanel.ResumeLayout(false);
            this.LeftPanel.PerformLayout();
            this.LeftBorderPanel.ResumeLayout(false);
            this.RightPanel.ResumeLayout(false);
            this.RightPanel.PerformLayout();
            this.RightBorderPanel.ResumeLayout(false);
            this.RightButtonPanel.ResumeLayout(false);
            this.RightButtonPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
