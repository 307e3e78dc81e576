/*
 * Wraps a checkbox tree of custom report formats as a user control that reports which leaf reports
 * are checked. A ReportTreeManager is built over the inner tree control. It fills the nodes on
 * LoadView, initializes once the control is created outside design mode, and handles translation.
 * Selections are read on demand by walking the nodes recursively, and each checked leaf whose
 * DataKey is an int becomes a ReportItem of key and node text. The inner control raises
 * NodesChecked once per outer check, and the outer control turns that into SelectedChanged.
 */
namespace TelveTro.Practice.Presentation.File.Export.Report
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Common.Glossary;
    using Reports.Design;

    /// <summary>
    /// Key and description pair produced for each checked leaf node; Description holds the node's
    /// displayed text.
    /// </summary>
    public class ReportItem
    {
        private int _key;
        private string _description = String.Empty;

        public ReportItem(
            int key,
            string description)
        {
            _key = key;
            _description = description;
        }

        public int Key
        {
            get => _key;
            set => _key = value;
        }

        public string Description
        {
            get => _description;
            set => _description = value;
        }
    }

    public class ReportTreeView : UserControl, IReportTreeView<ReportItem>, ITranslator
    {
        private readonly TelveTro.Practice.Reports.Design.ReportTreeManager _reportTreeManager;
        private ReportTreeViewControl _treeViewControl;

        public ReportTreeView()
        {
            this.InitializeComponent();
            // The manager is created after InitializeComponent because it needs the tree control
            // that call builds.
            _reportTreeManager = new TelveTro.Practice.Reports.Design.ReportTreeManager(_treeViewControl, "File.Export.Report");

            _treeViewControl.NodesChecked += TreeViewControl_NodesChecked;
        }

        protected override void OnCreateControl()
        {
            // Skipped while any parent is in the designer, so design surfaces do not run the
            // manager's initialization.
            if (!TelveTro.Common.Controls.ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this))
            {
                _reportTreeManager.Initialize();
            }

            base.OnCreateControl();
        }

        public void PerformTranslation()
        {
            _reportTreeManager.PerformTranslation(null);
        }

        internal void ClearReportPresenter()
        {
            _reportTreeManager.ClearReportPresenter();
        }

        public event EventHandler SelectedChanged;

        #region IReportTreeView<ReportItem> Members

        public bool HasSelections
        {
            get
            {
                // Returns on the first yielded item, so the lazy walk stops there instead of
                // visiting the whole tree.
                foreach (var n in GetSelectedItems(_treeViewControl.Nodes))
                {
                    return true;
                }
                return false;
            }
        }

        public IEnumerable<ReportItem> SelectedItems
        {
            get => GetSelectedItems(_treeViewControl.Nodes);
        }

        public void Clear()
        {
            _treeViewControl.Nodes.Clear();
        }

        public void LoadView()
        {
            _reportTreeManager.LoadCustomFormats();
        }

        #endregion

        protected virtual void OnSelectedChanged(EventArgs e)
        {
            SelectedChanged?.Invoke(this, e);
        }

        private static IEnumerable<ReportItem> GetSelectedItems(Infragistics.Win.UltraWinTree.TreeNodesCollection nodes)
        {
            foreach (var currentNode in nodes)
            {
                // A node with children is treated only as a folder: its own check state is
                // ignored, and only its descendants can be yielded.
                if (currentNode.HasNodes)
                {
                    foreach (var item in GetSelectedItems(currentNode.Nodes))
                    {
                        yield return item;
                    }
                    continue;
                }

                // Checked leaves whose DataKey is null or not an int are skipped.
                if (currentNode.CheckedState == CheckState.Checked
                    && currentNode.DataKey is int)
                {
                    yield return new ReportItem((int)currentNode.DataKey, currentNode.Text);
                }
            }
        }

        private void TreeViewControl_NodesChecked(object sender, EventArgs e)
        {
            OnSelectedChanged(EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            Infragistics.Win.UltraWinTree.Override _override = new Infragistics.Win.UltraWinTree.Override();
            this._treeViewControl = new ReportTreeViewControl();
            ((System.ComponentModel.ISupportInitialize)(this._treeViewControl)).BeginInit();
            this.SuspendLayout();
            //
            // _treeViewControl
            //
            this._treeViewControl.Dock = DockStyle.Fill;
            this._treeViewControl.Location = new System.Drawing.Point(0, 0);
            this._treeViewControl.Name = "_treeViewControl";
            _override.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBox;
            this._treeViewControl.Override = _override;
            this._treeViewControl.Size = new System.Drawing.Size(576, 150);
            this._treeViewControl.TabIndex = 0;
            //
            // ReportTreeView
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this._treeViewControl);
            this.Name = "ReportTreeView";
            this.Size = new System.Drawing.Size(576, 150);
            ((System.ComponentModel.ISupportInitialize)(this._treeViewControl)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private class ReportTreeViewControl : TelveTro.Practice.Controls.TreeViewInteractive
        {
            private bool _checkingRelatedNodes;

            public event EventHandler NodesChecked;

            protected virtual void OnNodesChecked(EventArgs e)
            {
                NodesChecked?.Invoke(this, e);
            }

            /// <summary>
            /// If base.OnAfterCheck leads to further checks, those nested calls find the flag
            /// already set. Only the outermost call raises NodesChecked, and it does so once, after
            /// the base work is done, rather than once per node.
            /// </summary>
            protected override void OnAfterCheck(Infragistics.Win.UltraWinTree.NodeEventArgs e)
            {
                bool firstLevelCheck = false;
                if (!_checkingRelatedNodes)
                {
                    _checkingRelatedNodes = true;
                    firstLevelCheck = true;
                }

                base.OnAfterCheck(e);

                if (firstLevelCheck)
                {
                    OnNodesChecked(EventArgs.Empty);

                    _checkingRelatedNodes = false;
                }
            }
        }
    }
}
