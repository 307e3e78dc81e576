/*
 * A smart-part user control that shows the diagnostics model's message log in a read-only
 * multiline text box, with Add Break and Clear buttons. A BindingSource binds the text box's Text
 * to the model's DiagnosticMessages property, so model changes appear without view code. The
 * buttons only raise OnAddBreak and OnClear; subscribers decide what happens to the model.
 */
using System;
using System.Windows.Forms;

using TelveTro.Common.Controls.SmartControls.UserControl;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;

#pragma warning disable RCS1118 // Mark local variable as const.
namespace TelveTro.Common.Controls.Diagnostics
{
    [SmartPart]
    public class DiagnosticsView : SmartUserControl, IDiagnosticsView
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.BindingSource iDiagnoticsModelBindingSource;
        private System.Windows.Forms.TextBox _diagnosticMessagesTextBox;
        private System.Windows.Forms.Button _clearButton;
        private System.Windows.Forms.Button _addBreak;

        public DiagnosticsView([State] IDiagnosticsModel model)
        {
            InitializeComponent();

            // Must come after InitializeComponent, which creates the binding source and gives it
            // the design-time type; assigning the real model instance here makes the binding show
            // live text.
            iDiagnoticsModelBindingSource.DataSource = model;
           
        }
       
        #region Override Methods

        /// <summary>
        /// Returns true whatever value enable has.
        /// </summary>
        public override bool HandleControlState(bool enable)
        {
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
      
        #region IDiagnosticsView Members

        public event EventHandler OnClear;

        public event EventHandler OnAddBreak;
        #endregion

        #region Private Events

        private void _clearButton_Click(object sender, EventArgs e)
        {
            if (OnClear != null) { OnClear(this, EventArgs.Empty); }
        }

        private void _addBreak_Click(object sender, EventArgs e)
        {
            if (OnAddBreak != null) { OnAddBreak(this, EventArgs.Empty); }
        }

        private void _diagnosticMessagesTextBox_TextChanged(object sender, EventArgs e)
        {
            // Without this check an empty text would make the selection start -1.
            if (_diagnosticMessagesTextBox.Text.Length == 0)
            {
                return;
            }

            // Putting the caret at the end and scrolling to it keeps the newest messages in view
            // as text is appended.
            _diagnosticMessagesTextBox.Select(_diagnosticMessagesTextBox.Text.Length - 1, 0);//selecting end 
            _diagnosticMessagesTextBox.ScrollToCaret();
        }
        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._diagnosticMessagesTextBox = new System.Windows.Forms.TextBox();
            this._clearButton = new System.Windows.Forms.Button();
            this._addBreak = new System.Windows.Forms.Button();
            this.iDiagnoticsModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            System.Windows.Forms.Label diagnosticMessagesLabel = new System.Windows.Forms.Label();
            this.smartPanelControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iDiagnoticsModelBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.BackColor = System.Drawing.SystemColors.Control;
            this.smartPanelControl.Controls.Add(this._addBreak);
            this.smartPanelControl.Controls.Add(this._clearButton);
            this.smartPanelControl.Controls.Add(diagnosticMessagesLabel);
            this.smartPanelControl.Controls.Add(this._diagnosticMessagesTextBox);
            this.smartPanelControl.Size = new System.Drawing.Size(617, 500);
            // 
            // diagnosticMessagesLabel
            // 
            diagnosticMessagesLabel.AutoSize = true;
            diagnosticMessagesLabel.Location = new System.Drawing.Point(21, 19);
            diagnosticMessagesLabel.Name = "diagnosticMessagesLabel";
            diagnosticMessagesLabel.Size = new System.Drawing.Size(111, 13);
            diagnosticMessagesLabel.TabIndex = 0;
            diagnosticMessagesLabel.Text = "Diagnostic Messages:";
            // 
            // _diagnosticMessagesTextBox
            // 
            this._diagnosticMessagesTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._diagnosticMessagesTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.iDiagnoticsModelBindingSource, "DiagnosticMessages", true));
            this._diagnosticMessagesTextBox.Location = new System.Drawing.Point(24, 35);
            this._diagnosticMessagesTextBox.Multiline = true;
            this._diagnosticMessagesTextBox.Name = "_diagnosticMessagesTextBox";
            this._diagnosticMessagesTextBox.ReadOnly = true;
            this._diagnosticMessagesTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this._diagnosticMessagesTextBox.Size = new System.Drawing.Size(551, 376);
            this._diagnosticMessagesTextBox.TabIndex = 1;
            this._diagnosticMessagesTextBox.WordWrap = false;
            this._diagnosticMessagesTextBox.TextChanged += new System.EventHandler(this._diagnosticMessagesTextBox_TextChanged);
            // 
            // _clearButton
            // 
            this._clearButton.Location = new System.Drawing.Point(105, 417);
            this._clearButton.Name = "_clearButton";
            this._clearButton.Size = new System.Drawing.Size(75, 23);
            this._clearButton.TabIndex = 3;
            this._clearButton.Text = "&Clear";
            this._clearButton.UseVisualStyleBackColor = true;
            this._clearButton.Click += new System.EventHandler(this._clearButton_Click);
            // 
            // _addBreak
            // 
            this._addBreak.Location = new System.Drawing.Point(24, 417);
            this._addBreak.Name = "_addBreak";
            this._addBreak.Size = new System.Drawing.Size(75, 23);
            this._addBreak.TabIndex = 2;
            this._addBreak.Text = "Add Brea&k";
            this._addBreak.UseVisualStyleBackColor = true;
            this._addBreak.Click += new System.EventHandler(this._addBreak_Click);
            // 
            // iDiagnoticsModelBindingSource
            // 
            this.iDiagnoticsModelBindingSource.DataSource = typeof(IDiagnosticsModel);
            // 
            // DiagnosticsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DiagnosticsView";
            this.Size = new System.Drawing.Size(617, 500);
            this.smartPanelControl.ResumeLayout(false);
            this.smartPanelControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iDiagnoticsModelBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
#pragma warning restore RCS1118 // Mark local variable as const.
