using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;

namespace TelveTro.Practice.Controls
{
    public partial class FileCabinetTreeControl
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            var treeAppearance1 = new Override();
            _searchPanel = new System.Windows.Forms.FlowLayoutPanel();
            _searchButton = new System.Windows.Forms.Button();
            _searchTextbox = new System.Windows.Forms.TextBox();
            _tree = new Infragistics.Win.UltraWinTree.UltraTree();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            _dataLocationControl = new FileCabinetDataLocationControl();
            ((System.ComponentModel.ISupportInitialize)(_tree)).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // _searchPanel
            // 
            _searchPanel.AutoScroll = true;
            _searchPanel.AutoSize = true;
            _searchPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            _searchPanel.Dock = System.Windows.Forms.DockStyle.Top;
            _searchPanel.Location = new System.Drawing.Point(0, 0);
            _searchPanel.Name = "_searchPanel";
            _searchPanel.Size = new System.Drawing.Size(325, 0);
            _searchPanel.TabIndex = 0;
            _searchPanel.WrapContents = false;
            // 
            // _searchButton
            // 
            _searchButton.AutoSize = true;
            _searchButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            _searchButton.Location = new System.Drawing.Point(236, 35);
            _searchButton.MinimumSize = new System.Drawing.Size(75, 23);
            _searchButton.Name = "_searchButton";
            _searchButton.Size = new System.Drawing.Size(86, 23);
            _searchButton.TabIndex = 2;
            _searchButton.UseVisualStyleBackColor = true;
            _searchButton.Click += new System.EventHandler(_searchButton_Click);
            // 
            // _searchTextbox
            // 
            _searchTextbox.Dock = System.Windows.Forms.DockStyle.Fill;
            _searchTextbox.Location = new System.Drawing.Point(8, 37);
            _searchTextbox.Margin = new System.Windows.Forms.Padding(8, 5, 3, 3);
            _searchTextbox.Name = "_searchTextbox";
            _searchTextbox.Size = new System.Drawing.Size(222, 20);
            _searchTextbox.TabIndex = 1;
            _searchTextbox.Click += new System.EventHandler(_searchTextbox_Click);
            // 
            // _tree
            // 
            tableLayoutPanel1.SetColumnSpan(_tree, 2);
            _tree.Dock = System.Windows.Forms.DockStyle.Fill;
            _tree.HideSelection = false;
            _tree.Location = new System.Drawing.Point(3, 67);
            _tree.Name = "_tree";
            treeAppearance1.NodeDoubleClickAction = NodeDoubleClickAction.ToggleExpansionWhenExpansionIndicatorVisible;
            treeAppearance1.ShowExpansionIndicator = ShowExpansionIndicator.CheckOnExpand;
            _tree.Override = treeAppearance1;
            _tree.ScrollBounds = ScrollBounds.ScrollToFill;
            _tree.Size = new System.Drawing.Size(319, 628);
            _tree.TabIndex = 3;
            _tree.BeforeExpand += _tree_BeforeExpand;
            _tree.BeforeSelect += _tree_BeforeSelect;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.Controls.Add(_searchTextbox, 0, 1);
            tableLayoutPanel1.Controls.Add(_tree, 0, 2);
            tableLayoutPanel1.Controls.Add(_dataLocationControl, 0, 0);
            tableLayoutPanel1.Controls.Add(_searchButton, 1, 1);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new System.Drawing.Size(325, 698);
            tableLayoutPanel1.TabIndex = 2;
            // 
            // _dataLocationControl
            // 
            _dataLocationControl.AutoSize = true;
            _dataLocationControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.SetColumnSpan(_dataLocationControl, 2);
            _dataLocationControl.Dock = DockStyle.Fill;
            _dataLocationControl.Location = new System.Drawing.Point(3, 3);
            _dataLocationControl.MinimumSize = new System.Drawing.Size(274, 31);
            _dataLocationControl.Name = "_dataLocationControl";
            _dataLocationControl.Size = new System.Drawing.Size(319, 31);
            _dataLocationControl.TabIndex = 0;
            _dataLocationControl.ValueChanged += new System.EventHandler(_dataLocationDropDown_SelectionChanged);
            // 
            // FileCabinetTreeControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoScroll = true;
            AutoSize = true;
            Controls.Add(tableLayoutPanel1);
            Controls.Add(_searchPanel);
            Name = "FileCabinetTreeControl";
            Size = new System.Drawing.Size(325, 698);
            ((System.ComponentModel.ISupportInitialize)(_tree)).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private FlowLayoutPanel _searchPanel;
        private TextBox _searchTextbox;
        private Button _searchButton;
        private UltraTree _tree;
        private TableLayoutPanel tableLayoutPanel1;
        private FileCabinetDataLocationControl _dataLocationControl;
    }
}
