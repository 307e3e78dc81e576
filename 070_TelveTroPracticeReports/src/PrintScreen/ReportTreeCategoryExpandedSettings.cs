/*
 * Keeps the expand and collapse state of a report tree's category nodes in a client key/value
 * settings store, keyed by each node's Key. The AfterExpand and AfterCollapse handlers write true
 * or false for the node. While the tree is repopulated, those handlers are detached, so expansion
 * applied during loading is not saved as a user choice. They are reattached in a finally block
 * even if loading throws. Root and profile category nodes are configured against the same store.
 */
using System;
using System.Linq;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win.UltraWinTree;

namespace TelveTro.Practice.Reports.PrintScreen
{
    /// <summary>
    /// Type to handle Report TreeView expanded state settings.
    /// </summary>
    public class ReportTreeCategoryExpandedSettings
    {
        private readonly UltraTree _reportTree;
        private readonly CommonStringKeyValueSettings _categoryExpandedSettings;

        public ReportTreeCategoryExpandedSettings(UltraTree reportTree, string clientSettingsKey)
        {
            _reportTree = reportTree;
            // The caller's key gets ".CategoryExpanded" appended, so "Reports" becomes
            // "Reports.CategoryExpanded" and trees built with different keys keep separate
            // expansion maps.
            _categoryExpandedSettings = new CommonStringKeyValueSettings(clientSettingsKey + ".CategoryExpanded");
        }

        /// <summary>
        /// Loads the available report templates and reports tree using standard/generic report layouts (not created in the Report GUI).
        /// </summary>
        /// <param name="reportType">Type of the report.</param>
        public void LoadStandardLayoutsAndPopulateTree(ReportType reportType, bool includeCustomTypeAndIsExpandedDefault)
        {
            // One flag is passed as both includeCustomType and isExpandedDefault, and a new
            // presenter is created for each call.
            LoadStandardLayoutsAndPopulateTree(new ReportGUIPresenter(), reportType, includeCustomTypeAndIsExpandedDefault,
                                               includeCustomTypeAndIsExpandedDefault);
        }

        public void LoadStandardLayoutsAndPopulateTree(ReportGUIPresenter reportPresenter, ReportType reportType, bool includeCustomType, bool isExpandedDefault,
                                                       Action loadAvailableProfilesNode = null, TreeNodesCollection treeNodes = null)
        {
            // Redirect event handlers to avoid changing from the attempted default states
            try
            {
                // The constructor attaches no handlers, so expansion changes are saved only after
                // the first load has run its finally block; removing first keeps repeated loads
                // from stacking duplicate subscriptions.
                _reportTree.AfterExpand -= AvailableReportsCategory_AfterExpand;
                _reportTree.AfterCollapse -= AvailableReportsCategory_AfterCollapse;

                // A null treeNodes falls back to the tree's own top-level nodes.
                ReportTreeUtility.LoadStandardLayoutsAndPopulateTree(reportPresenter, reportType, includeCustomType, isExpandedDefault,
                                                                     _categoryExpandedSettings, treeNodes ?? _reportTree.Nodes);

                // Update selected node if current selection has been disabled
                _reportTree.SetUltraTreeActiveNode();

                if (loadAvailableProfilesNode != null)
                {
                    // This runs while the handlers are still detached, so any expansion the
                    // callback causes is not saved.
                    loadAvailableProfilesNode();
                }
            }
            finally
            {
                _reportTree.AfterExpand += AvailableReportsCategory_AfterExpand;
                _reportTree.AfterCollapse += AvailableReportsCategory_AfterCollapse;
            }
        }

        public void ConfigureRootNode(UltraTreeNode rootNode)
        {
            ReportTreeUtility.ConfigureRootNode(rootNode, _categoryExpandedSettings, true);
        }

        internal void InitializeProfileCategoryNode(UltraTreeNode profileCategoryNode)
        {
            profileCategoryNode.Nodes.Override.Sort = SortType.Ascending;
            profileCategoryNode.Nodes.Override.SortComparer = new ReportProfilesNameComparer();
            ReportTreeUtility.ConfigureRootNode(profileCategoryNode, _categoryExpandedSettings, true);
        }

        #region Event Handlers
        /// <summary>
        /// Nodes that share a Key share one stored value.
        /// </summary>
        private void AvailableReportsCategory_AfterExpand(object sender, NodeEventArgs e)
        {
            // Get Node Name to Track Expand State
            _categoryExpandedSettings.SetBoolean(e.TreeNode.Key, true);
        }

        /// <summary>
        /// Storing false lets the next load restore this node collapsed.
        /// </summary>
        private void AvailableReportsCategory_AfterCollapse(object sender, NodeEventArgs e)
        {
            _categoryExpandedSettings.SetBoolean(e.TreeNode.Key, false);
        }
        #endregion
    }
}
