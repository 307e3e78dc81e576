using System;
using System.Data.SqlClient;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Windows.Forms;

using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.Common.DataService;
using Microsoft.CSharp;
using Microsoft.Practices.CompositeUI;

namespace TelveTro.Common.Controls.ExpressionExplorer
{
    public partial class ExpressionExplorerView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.label1 = new System.Windows.Forms.Label();
            this.ExecuteButton = new System.Windows.Forms.Button();
            this.CompileButton = new System.Windows.Forms.Button();
            this.ExpressionEditor = new System.Windows.Forms.RichTextBox();
            this.ExpressionEditorLabel = new System.Windows.Forms.Label();
            this.ResultsTabControl = new System.Windows.Forms.TabControl();
            this.QueryResultTabPage = new System.Windows.Forms.TabPage();
            this.QueryResultGridView = new System.Windows.Forms.DataGridView();
            this.SqlTabPage = new System.Windows.Forms.TabPage();
            this.SqlTextBox = new System.Windows.Forms.TextBox();
            this.ErrorsTabPage = new System.Windows.Forms.TabPage();
            this.ErrorsTextBox = new System.Windows.Forms.TextBox();
            this.smartPanelControl.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.ResultsTabControl.SuspendLayout();
            this.QueryResultTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.QueryResultGridView)).BeginInit();
            this.SqlTabPage.SuspendLayout();
            this.ErrorsTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.BackColor = System.Drawing.SystemColors.Control;
            this.smartPanelControl.Controls.Add(this.splitContainer1);
            this.smartPanelControl.Size = new System.Drawing.Size(1173, 693);
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel1.Controls.Add(this.ExecuteButton);
            this.splitContainer1.Panel1.Controls.Add(this.CompileButton);
            this.splitContainer1.Panel1.Controls.Add(this.ExpressionEditor);
            this.splitContainer1.Panel1.Controls.Add(this.ExpressionEditorLabel);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.ResultsTabControl);
            this.splitContainer1.Size = new System.Drawing.Size(1173, 693);
            this.splitContainer1.SplitterDistance = 173;
            this.splitContainer1.SplitterWidth = 10;
            this.splitContainer1.TabIndex = 7;
            this.splitContainer1.TabStop = false;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(1070, 87);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 52);
            this.label1.TabIndex = 6;
            this.label1.Text = "NOTE:\r\nCode should return\r\nan Expresssion\r\nobject.";
            // 
            // ExecuteButton
            // 
            this.ExecuteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ExecuteButton.Location = new System.Drawing.Point(1070, 53);
            this.ExecuteButton.Name = "ExecuteButton";
            this.ExecuteButton.Size = new System.Drawing.Size(98, 31);
            this.ExecuteButton.TabIndex = 5;
            this.ExecuteButton.Text = "&Execute";
            this.ExecuteButton.UseVisualStyleBackColor = true;
            this.ExecuteButton.Click += new System.EventHandler(this.ExecuteButton_Click);
            // 
            // CompileButton
            // 
            this.CompileButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CompileButton.Location = new System.Drawing.Point(1070, 16);
            this.CompileButton.Name = "CompileButton";
            this.CompileButton.Size = new System.Drawing.Size(98, 31);
            this.CompileButton.TabIndex = 1;
            this.CompileButton.Text = "&Compile";
            this.CompileButton.UseVisualStyleBackColor = true;
            this.CompileButton.Click += new System.EventHandler(this.CompileExpression_Click);
            // 
            // ExpressionEditor
            // 
            this.ExpressionEditor.AcceptsTab = true;
            this.ExpressionEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ExpressionEditor.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ExpressionEditor.Location = new System.Drawing.Point(0, 16);
            this.ExpressionEditor.Multiline = true;
            this.ExpressionEditor.Name = "ExpressionEditor";
            this.ExpressionEditor.Size = new System.Drawing.Size(1064, 152);
            this.ExpressionEditor.TabIndex = 0;
            this.ExpressionEditor.Text = "// Declare local variables before the return and add final Expression after.\r\n// An" +
    " ICommonDataService is available in these variables:\r\n// * DataService\r\n// * dataS" +
    "ervice\r\n// * _dataService\r\n\r\nreturn \r\n";
            // 
            // ExpressionEditorLabel
            // 
            this.ExpressionEditorLabel.AutoSize = true;
            this.ExpressionEditorLabel.Location = new System.Drawing.Point(-3, 0);
            this.ExpressionEditorLabel.Name = "ExpressionEditorLabel";
            this.ExpressionEditorLabel.Size = new System.Drawing.Size(58, 13);
            this.ExpressionEditorLabel.TabIndex = 4;
            this.ExpressionEditorLabel.Text = "Expression";
            // 
            // ResultsTabControl
            // 
            this.ResultsTabControl.Controls.Add(this.QueryResultTabPage);
            this.ResultsTabControl.Controls.Add(this.SqlTabPage);
            this.ResultsTabControl.Controls.Add(this.ErrorsTabPage);
            this.ResultsTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResultsTabControl.Location = new System.Drawing.Point(0, 0);
            this.ResultsTabControl.Name = "ResultsTabControl";
            this.ResultsTabControl.SelectedIndex = 0;
            this.ResultsTabControl.Size = new System.Drawing.Size(1171, 508);
            this.ResultsTabControl.TabIndex = 6;
            // 
            // QueryResultTabPage
            // 
            this.QueryResultTabPage.Controls.Add(this.QueryResultGridView);
            this.QueryResultTabPage.Location = new System.Drawing.Point(4, 22);
            this.QueryResultTabPage.Name = "QueryResultTabPage";
            this.QueryResultTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.QueryResultTabPage.Size = new System.Drawing.Size(1163, 482);
            this.QueryResultTabPage.TabIndex = 0;
            this.QueryResultTabPage.Text = "Query Result";
            this.QueryResultTabPage.UseVisualStyleBackColor = true;
            // 
            // QueryResultGridView
            // 
            this.QueryResultGridView.AllowUserToAddRows = false;
            this.QueryResultGridView.AllowUserToDeleteRows = false;
            this.QueryResultGridView.AllowUserToOrderColumns = true;
            this.QueryResultGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.QueryResultGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.QueryResultGridView.Location = new System.Drawing.Point(3, 3);
            this.QueryResultGridView.Name = "QueryResultGridView";
            this.QueryResultGridView.ReadOnly = true;
            this.QueryResultGridView.Size = new System.Drawing.Size(1157, 476);
            this.QueryResultGridView.TabIndex = 0;
            // 
            // SqlTabPage
            // 
            this.SqlTabPage.Controls.Add(this.SqlTextBox);
            this.SqlTabPage.Location = new System.Drawing.Point(4, 22);
            this.SqlTabPage.Name = "SqlTabPage";
            this.SqlTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.SqlTabPage.Size = new System.Drawing.Size(140, 75);
            this.SqlTabPage.TabIndex = 1;
            this.SqlTabPage.Text = "SQL";
            this.SqlTabPage.UseVisualStyleBackColor = true;
            // 
            // SqlTextBox
            // 
            this.SqlTextBox.AcceptsReturn = true;
            this.SqlTextBox.AcceptsTab = true;
            this.SqlTextBox.AllowDrop = true;
            this.SqlTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SqlTextBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SqlTextBox.Location = new System.Drawing.Point(3, 3);
            this.SqlTextBox.Multiline = true;
            this.SqlTextBox.Name = "SqlTextBox";
            this.SqlTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.SqlTextBox.Size = new System.Drawing.Size(134, 69);
            this.SqlTextBox.TabIndex = 4;
            // 
            // ErrorsTabPage
            // 
            this.ErrorsTabPage.Controls.Add(this.ErrorsTextBox);
            this.ErrorsTabPage.Location = new System.Drawing.Point(4, 22);
            this.ErrorsTabPage.Name = "ErrorsTabPage";
            this.ErrorsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.ErrorsTabPage.Size = new System.Drawing.Size(140, 75);
            this.ErrorsTabPage.TabIndex = 2;
            this.ErrorsTabPage.Text = "Errors";
            this.ErrorsTabPage.UseVisualStyleBackColor = true;
            // 
            // ErrorsTextBox
            // 
            this.ErrorsTextBox.AcceptsReturn = true;
            this.ErrorsTextBox.AcceptsTab = true;
            this.ErrorsTextBox.AllowDrop = true;
            this.ErrorsTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ErrorsTextBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ErrorsTextBox.Location = new System.Drawing.Point(3, 3);
            this.ErrorsTextBox.Multiline = true;
            this.ErrorsTextBox.Name = "ErrorsTextBox";
            this.ErrorsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.ErrorsTextBox.Size = new System.Drawing.Size(134, 69);
            this.ErrorsTextBox.TabIndex = 3;
            // 
            // ExpressionExplorerView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ExpressionExplorerView";
            this.Size = new System.Drawing.Size(1173, 693);
            this.smartPanelControl.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResultsTabControl.ResumeLayout(false);
            this.QueryResultTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.QueryResultGridView)).EndInit();
            this.SqlTabPage.ResumeLayout(false);
            this.SqlTabPage.PerformLayout();
            this.ErrorsTabPage.ResumeLayout(false);
            this.ErrorsTabPage.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private SplitContainer splitContainer1;
        private Label ExpressionEditorLabel;
        private TextBox ErrorsTextBox;
        private TabControl ResultsTabControl;
        private TabPage QueryResultTabPage;
        private TabPage SqlTabPage;
        private TabPage ErrorsTabPage;
        private TextBox SqlTextBox;
        private DataGridView QueryResultGridView;
        private Button ExecuteButton;
        private Label label1;
        private Button CompileButton;
        private RichTextBox ExpressionEditor;
    }
}
