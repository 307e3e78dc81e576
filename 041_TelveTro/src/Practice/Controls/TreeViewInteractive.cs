/*
 * A checkbox tree where checking a node applies the same state to all of its descendants and
 * recomputes every ancestor from its children: all checked gives Checked, some gives
 * Indeterminate, none gives Unchecked. The cascade runs in OnAfterCheck. Because the cascade
 * itself changes check states, _skipCheckEvents keeps those nested changes from starting a new
 * cascade. ReadOnly blocks check changes by cancelling them in OnBeforeCheck.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;

namespace TelveTro.Practice.Controls
{
    public class TreeViewInteractive : UltraTree
    {
        /// <summary>
        /// Set while a cascade runs, so the check events it triggers neither start a new cascade
        /// nor have Indeterminate rewritten.
        /// </summary>
        private bool _skipCheckEvents;
        private bool _readOnly;

        public TreeViewInteractive()
        {
            Override.NodeStyle = NodeStyle.CheckBox;
        }

        [Browsable(true), DefaultValue(false), Category("Behavior"),
         Description("Gets/sets whether the control is editable.")]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }

        protected override void OnBeforeCheck(BeforeCheckEventArgs e)
        {
            if (_readOnly)
            {
                // The cancel is set, but the Indeterminate rewrite and the base call still run.
                e.Cancel = true;
            }

            if (!_skipCheckEvents)
            {
                // A check a user starts never lands on Indeterminate; that state only comes from
                // MarkParents during a cascade.
                if (e.NewValue == CheckState.Indeterminate)
                {
                    e.NewValue = CheckState.Unchecked;
                }
            }

            base.OnBeforeCheck(e);
        }

        public UltraTreeNode CheckedNode
        {
            get;
            private set;
        }

        protected override void OnAfterCheck(NodeEventArgs e)
        {
            CheckedStateChanged(e.TreeNode);

            base.OnAfterCheck(e);
        }

        /// <summary>
        /// Records the node as CheckedNode, then pushes its state down to its descendants and up to
        /// its ancestors; a call made during a running cascade does nothing.
        /// </summary>
        public void CheckedStateChanged(UltraTreeNode treeNode)
        {
            if (!_skipCheckEvents)
            {
                _skipCheckEvents = true;
                CheckedNode = treeNode;
                MarkChildren(treeNode, treeNode.CheckedState);
                MarkParents(treeNode.Parent);
                _skipCheckEvents = false;
            }
        }

        private static void MarkChildren(UltraTreeNode node, CheckState state)
        {
            // Indeterminate passed down becomes Checked, so descendants are never left in a mixed
            // state.
            if (state == CheckState.Indeterminate)
            {
                state = CheckState.Checked;
            }

            node.CheckedState = state;

            foreach (UltraTreeNode childNode in node.Nodes)
            {
                MarkChildren(childNode, state);
            }
        }

        /// <summary>
        /// Example: children Checked and Unchecked make the parent Indeterminate; all Checked makes
        /// it Checked. The result is then carried up to the root.
        /// </summary>
        private static void MarkParents(UltraTreeNode node)
        {
            if (node != null)
            {
                var allChecked = true;
                var atLeastOneChecked = false;
                foreach (UltraTreeNode childNode in node.Nodes)
                {
                    if (childNode.CheckedState == CheckState.Indeterminate)
                    {
                        allChecked = false;
                        atLeastOneChecked = true;
                        // An Indeterminate child alone decides the result, so the loop stops.
                        break;
                    }
                    if (childNode.CheckedState == CheckState.Checked)
                    {
                        atLeastOneChecked = true;
                    }
                    else
                    {
                        allChecked = false;
                        if (atLeastOneChecked)
                        {
                            // Once one checked and one unchecked child are found, the outcome is
                            // Indeterminate and the rest need not be read.
                            break;
                        }
                    }
                }
                if (allChecked)
                {
                    node.CheckedState = CheckState.Checked;
                }
                else if (atLeastOneChecked)
                {
                    node.CheckedState = CheckState.Indeterminate;
                }
                else
                {
                    node.CheckedState = CheckState.Unchecked;
                }
                MarkParents(node.Parent);
            }
        }
    }
}
