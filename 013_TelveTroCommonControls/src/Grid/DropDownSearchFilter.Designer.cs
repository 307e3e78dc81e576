using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls.SetupView.SearchFilterControl;
using TelveTro.Common.Controls.SetupView.SearchResultsControl;

namespace TelveTro.Common.Controls.Grid
{
    partial class DropDownSearchFilter
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private SearchFilterView _searchFilterView;
        private SearchResultsView _searchResultsView;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _searchResultsView = new SearchResultsView();
            _searchFilterView = new SearchFilterView();
            SuspendLayout();
            //
            // _searchResultsView
            //
            _searchResultsView.BackColor = SystemColors.Control;
            _searchResultsView.Dock = DockStyle.Fill;
            _searchResultsView.Location = new Point(0, 55);
            _searchResultsView.Name = "_searchResultsView";
            _searchResultsView.Size = new Size(148, 93);
            _searchResultsView.TabIndex = 1;
            _searchResultsView.WorkItem = null;
            //
            // _searchFilterView
            //
            _searchFilterView.AutoSize = true;
            _searchFilterView.BackColor = SystemColors.Control;
            _searchFilterView.Dock = DockStyle.Top;
            _searchFilterView.Location = new Point(0, 0);
            _searchFilterView.Margin = new Padding(0);
            _searchFilterView.Name = "_searchFilterView";
            _searchFilterView.Padding = new Padding(3, 0, 0, 0);
            _searchFilterView.Size = new Size(148, 55);
            _searchFilterView.TabIndex = 0;
            //
            // DropDownSearchFilter
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ControlLightLight;
            BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(_searchResultsView);
            Controls.Add(_searchFilterView);
            Name = "DropDownSearchFilter";
            Size = new Size(148, 148);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
