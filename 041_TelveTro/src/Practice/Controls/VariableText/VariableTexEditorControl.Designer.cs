using System.ComponentModel;
using System.Windows.Forms;

namespace TelveTro.Practice.Controls.VariableText {

    partial class VariableTexEditorControl {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this._insertVariableDateButton = new System.Windows.Forms.Button();
            this._descriptionUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // _insertVariableDateButton
            // 
            this._insertVariableDateButton.Dock = System.Windows.Forms.DockStyle.Right;
            this._insertVariableDateButton.Location = new System.Drawing.Point(322, 0);
            this._insertVariableDateButton.MaximumSize = new System.Drawing.Size(26, 24);
            this._insertVariableDateButton.Name = "_insertVariableDateButton";
            this._insertVariableDateButton.Size = new System.Drawing.Size(26, 24);
            this._insertVariableDateButton.TabIndex = 1;
            this._insertVariableDateButton.Click += new System.EventHandler(this.InsertVariableDateButton_Click);
            // 
            // descriptionUltraTextEditor
            // 
            this._descriptionUltraTextEditor.AcceptsReturn = true;
            this._descriptionUltraTextEditor.AlwaysInEditMode = true;
            this._descriptionUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionUltraTextEditor.Location = new System.Drawing.Point(0, 0);
            this._descriptionUltraTextEditor.Multiline = true;
            this._descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
            this._descriptionUltraTextEditor.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this._descriptionUltraTextEditor.Size = new System.Drawing.Size(322, 55);
            this._descriptionUltraTextEditor.TabIndex = 0;
            this._descriptionUltraTextEditor.TextChanged += new System.EventHandler(this.DescriptionUltraTextEditor_TextChanged);
            // 
            // VariableTexEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this._descriptionUltraTextEditor);
            this.Controls.Add(this._insertVariableDateButton);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "VariableTexEditorControl";
            this.Size = new System.Drawing.Size(348, 55);
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Button _insertVariableDateButton;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _descriptionUltraTextEditor;
        private ToolTip _toolTip;
    }
}
