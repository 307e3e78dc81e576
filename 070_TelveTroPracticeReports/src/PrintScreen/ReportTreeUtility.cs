using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win.UltraWinTree;
using ReportCategory = TelveTro.PracticeSchema.Enumerations.ReportCategory;

namespace TelveTro.Practice.Reports.PrintScreen
{
    /// <summary>
    /// Utility class that can be used by any instance of ReportTree to share similar logic.
    /// </summary>
    public static class ReportTreeUtility
    {
        #region Methods

        /// <summary>
        /// Extracts the UltraTreeNode object that is being dragged on the specified drag-n-drop arguments.
        /// </summary>
        /// <param name="e">The argument set supplied when a drag/drop event occurs.</param>
        /// <returns>The underlying treeview node.</returns>
        public static UltraTreeNode GetTreeNode(this DragEventArgs e)
        {
            // A null is returned when the drag data holds no UltraTreeNode.
            return (UltraTreeNode)e.Data.GetData(typeof(UltraTreeNode));
        }

        /// <summary>
        /// Defines a standard for the key of a category node in the nodes collection.
        /// </summary>
        /// <param name="reportCategoryKey">The key of the report category.</param>
        /// <returns>The full string key that uniquely identifies the category node.</returns>
        public static string GetCategoryNodeKey(object reportCategoryKey)
        {
            // The prefix must match IsNodeForCategory. A category key of 3 gives the prefix
            // followed by ".3".
            return InvariantCulture.Format("{0}.{1}", "CATEGORY__7D271C89_EC69_4436_966D_CF79E6166754", reportCategoryKey);
        }

        /// <summary>
        /// Returns the category description based on the report category key.
        /// </summary>
        /// <param name="reportCategoryKey">The key of the report category.</param>
        /// <returns>The translated category description.</returns>
        public static string GetCategoryDescription(object reportCategoryKey)
        {
            // The key must be an enum-compatible ReportCategory value; any other type throws an
            // invalid cast.
            return EnumCache.GetTranslatedEnumDescription((ReportCategory)reportCategoryKey);
        }

        /// <summary>
        /// Takes the results of a database lookup on the specified report type and populates the report tree
        /// collection with the category and report nodes loaded from the database.
        /// </summary>
        /// <param name="reportPresenter">the report results to load into the tree</param>
        /// <param name="reportType">The report format to lookup in the database.</param>
        /// <param name="includeCustomType">Flag that determines if the query should include custom reports as well.</param>
        /// <param name="isExpandedDefault">The value to set the nodes expanded state when no expanded setting exists.</param>
        /// <param name="categoryExpandedSettings">The settings used to restore the expanded state of the various nodes.</param>
        /// <param name="treeNodes">The tree nodes to add data to.</param>
        internal static void LoadStandardLayoutsAndPopulateTree(ReportGUIPresenter reportPresenter,
                                                                ReportType reportType,
                                                                bool includeCustomType,
                                                                bool isExpandedDefault,
                                                                CommonStringKeyValueSettings categoryExpandedSettings,
                                                                TreeNodesCollection treeNodes)
        {
            // The presenter tables must be loaded before they are read below.
            reportPresenter.LoadStandardLayoutsAndOptions(reportType, includeCustomType);
            
            var categoryTable = reportPresenter.ReportCategoryTable; 
            // Categories are ordered by sort order, with ties broken by key, so the folder order
            // is stable.
            foreach (DataRow categoryRow in categoryTable.Select(string.Empty, StringFormatter.Format("{0}, {1}", ReportCategoryEntity.SortOrder, ReportCategoryEntity.ReportCategoryKey)))
            {
                // Each category takes both the standard type and its custom type for the report
                // type. Categories with no matching rows get no node.
                DataRow[] children = reportPresenter.ReportDefinitionTable.Select(
                    StringFormatter.Format("{0} AND {1}",
                    PracticeFormula.FormatSelectEquals("report_category_KEY", categoryRow[ReportCategoryEntity.ReportCategoryKey]),
                    PracticeFormula.FormatSelectValues("report_type_KEY", (int)reportType, (int)ReportDefinition.GetCustomType(reportType))));

                    if (children.Length > 0)
                    {
                        object category = categoryRow[ReportCategoryEntity.ReportCategoryKey];
                        // The node key comes from GetCategoryNodeKey so that IsNodeForCategory and
                        // the expanded settings can recognise it.
                        UltraTreeNode parentNode = treeNodes.Add(GetCategoryNodeKey(category), GetCategoryDescription(category));
                        parentNode.DataKey = category;
                        parentNode.Nodes.Override.Sort = SortType.Ascending; //Alpha sort children.

                        ConfigureRootNode(parentNode, categoryExpandedSettings, isExpandedDefault);

                        foreach (DataRow rowChild in children)
                        {
                            // The report guid serves as the child key, and a duplicate guid in the
                            // same category would make Add fail. The report key goes in DataKey
                            // for later row lookups.
                            UltraTreeNode childNode = parentNode.Nodes.Add(rowChild["report_definition_guid"].ToString(), ReportUtility.GetTranslatedDescription(rowChild));
                            childNode.DataKey = rowChild["report_definition_KEY"];
                            SetFormatNodeImage(childNode, rowChild, reportPresenter);
                        }
                    }
                }
        }

        /// <summary>
        /// Updates the descriptions for category nodes and report nodes.
        /// </summary>
        /// <param name="treeNodes">The tree whose nodes are to be updated.</param>
        /// <param name="reportPresenter">The presenter to lookup report data.</param>
        /// <param name="selectedReportsTreeActiveNode">The active node of the selected reports tree</param>
        /// <param name="selectedReportsDescriptionLabel">The description label of the selected reports label</param>
        public static void UpdateTreeNodeDescriptions(TreeNodesCollection treeNodes, ReportGUIPresenter reportPresenter, UltraTreeNode selectedReportsTreeActiveNode, CaptionLabel selectedReportsDescriptionLabel)
        {
            //Disable sorting while we manually change the sort order.
            SortType originalSortType = treeNodes.Override.Sort;
            // Sorting is switched off so that changing Text does not reorder the collection while
            // it is being enumerated. The finally block restores the original sort even if a
            // lookup throws.
            treeNodes.Override.Sort = SortType.None;

            try
            {
                foreach (UltraTreeNode node in treeNodes)
                {
                    if (node.HasNodes == true)
                    {
                        if (IsNodeForCategory(node))
                        {
                            node.Text = GetCategoryDescription(node.DataKey);
                        }

                        UpdateTreeNodeDescriptions(node.Nodes, reportPresenter, selectedReportsTreeActiveNode, selectedReportsDescriptionLabel);
                    }
                    else
                    {
                        // Profile nodes and hidden nodes keep their text. Only visible report
                        // definition leaves are looked up again by key.
                        if (IsNodeForProfile(node) == false && node.Visible == true)
                        {
                            //Show the description of the node.
                            DataRow row = reportPresenter.GetReportDefinitionRowByKey(node.DataKey);
                            node.Text = ReportUtility.GetTranslatedDescription(row);

                            var activeNode = selectedReportsTreeActiveNode;
                            if (node == activeNode)
                            {
                                // The description label is kept in step when the renamed node is
                                // the active selected node.
                                selectedReportsDescriptionLabel.Text = node.Text;
                            }
                        }
                    }
                }

            }
            finally
            {
                treeNodes.Override.Sort = originalSortType;
            }
        }

        /// <summary>
        /// Determines what image a report node in the tree should have
        /// based on the corresponding row in the report definition datatable.
        /// </summary>
        public static void SetFormatNodeImage(UltraTreeNode formatNode, DataRow formatRow, ReportGUIPresenter reportPresenter)
        {
            LazyLoadImages();
            // A modified standard layout is checked before an unmodified one, so a modified
            // standard layout gets the modified image.
            formatNode.Override.NodeAppearance.Image =
                reportPresenter.IsStandardLayoutModified(formatRow)
                    ? _standardModifiedImage
                    : ReportGUIPresenter.IsStandardLayout(formatRow)
                          ? _standardOriginalImage
                          : _userCustomLayoutImage;
        }

        /// <summary>
        /// Configures a root node in the node collection. Only the root nodes are displayed in a ReportTree.  This method will
        /// configure it to have two images.  One that shows when the node is expanded, and one that shows when it is not expanded.
        /// This method will also determine from a list of saved settings whether to expand the node by default.
        /// </summary>
        /// <param name="rootNode">the root unit that will be manipulated</param>
        /// <param name="categoryExpandedSettings">settings for the ReportTree that will be read to determine if the node should be expanded</param>
        /// <param name="isExpandedDefault">
        /// indicates whether the root node in question should be expanded by default. Used only if
        /// no settings are available
        /// </param>
        internal static void ConfigureRootNode(UltraTreeNode rootNode, CommonStringKeyValueSettings categoryExpandedSettings, bool isExpandedDefault = true)
        {
            LazyLoadImages();
            rootNode.Override.ExpandedNodeAppearance.Image = _openedFolderImage;
            rootNode.Override.NodeAppearance.Image = _closedFolderImage;

            // The node key is the settings key. A missing entry takes the default and saves it, so
            // later loads read a stored value.
            bool? expandNode = categoryExpandedSettings.GetBoolean(rootNode.Key);
            if (expandNode == null)
            {
                expandNode = isExpandedDefault;
                categoryExpandedSettings.SetBoolean(rootNode.Key, isExpandedDefault); //This creates the setting.
            }

            rootNode.Expanded = expandNode.Value;
        }

        /// <summary>
        /// Determines if the node is a category node and not a profile node or a report definition node.
        /// </summary>
        /// <param name="node">The node to verify</param>
        /// <returns>True of False indicating whether the node is a category node</returns>
        internal static bool IsNodeForCategory(UltraTreeNode node)
        {
            return StringOrdinal.StartsWith(node.Key, "CATEGORY__7D271C89_EC69_4436_966D_CF79E6166754");
        }

        /// <summary>
        /// Determines if the node is a profile node, not a category nod or a report definition node.  This method
        /// is static so it can be tested.
        /// </summary>
        /// <param name="node">The node to verify.</param>
        /// <returns>True or False indicating whether the node is a profile node.</returns>
        internal static bool IsNodeForProfile(this UltraTreeNode node)
        {
            // The tag is compared as a string; a tag of any other type throws an invalid cast
            // here.
            return node.Tag != null && ((string)node.Tag) == "PROFILE__7D271C89_EC69_4436_966D_CF79E6166754";
        }

        /// <summary>
        /// Determines if the node is the node for a given profile.
        /// </summary>
        /// <param name="node">The node to verify.</param>
        /// <param name="profileKey">The profile key to check against.</param>
        /// <returns>True or False indicating whether or not the node is for the profile.</returns>
        internal static bool IsNodeForProfileKey(UltraTreeNode node, int profileKey)
        {
            // The key must equal the profile prefix or continue with a separator, so profile key 1
            // does not match nodes for keys 10, 11 and so on.
            string profileNodeKey = InvariantCulture.Format("{0}.{1}", "PROFILE__7D271C89_EC69_4436_966D_CF79E6166754", profileKey);
            return string.Equals(node.Key, profileNodeKey, StringComparison.Ordinal) || StringOrdinal.StartsWith(node.Key, profileNodeKey + ".");
        }

        /// <summary>
        /// Determines if the node key begins with the prefix PROFILE.  This method is static so it can be tested.  This
        /// is different from IsNodeForProfile because a node can have this string at the beginning without having the
        /// tag set to PROFILE.  This is the case when a profile node is being dragged, because with the current version
        /// of the ultra tree component, there is no way to transfer the tag, unlike the key.
        /// </summary>
        /// <param name="node">The node to verify.</param>
        /// <returns>True or False indicating whether or not the node starts with the text PROFILE.</returns>
        internal static bool NodeKeyStartsWithProfileTag(UltraTreeNode node)
        {
            // Dragged profile nodes carry no tag, so a drop handler must use this key test rather
            // than IsNodeForProfile.
            return StringOrdinal.StartsWith(node.Key, "PROFILE__7D271C89_EC69_4436_966D_CF79E6166754");
        }
        
        /// <summary>
        /// Determines the unique provider node key for a newly selected node to be added to the provider tree.
        /// </summary>
        /// <param name="treeNodes">The tree nodes that contain the provider node.</param>
        /// <param name="selectedNode">The node that was selected to be added to the provider tree.</param>
        /// <param name="isProfile">Indicates whether we are dealing with a profile node or a report definition node.</param>
        /// <returns>The unique provider node key that does not exist within the provider tree.</returns>
        internal static string GetUniqueSelectedNodeKey(TreeNodesCollection treeNodes, UltraTreeNode selectedNode, bool isProfile)
        {
            string key = string.Empty;
            
            //We are either dealing with report definition nodes or profile nodes.  Profile nodes have the PROFILE prefix.
            for (int counter = 1; counter == 1 || treeNodes.Exists(key); counter++)
            {
                key = isProfile
                      ? InvariantCulture.Format("{0}.{1}.{2}", "PROFILE__7D271C89_EC69_4436_966D_CF79E6166754", selectedNode.DataKey, counter)
                      : InvariantCulture.Format("{0}.{1}", selectedNode.DataKey, counter);
            }

            return key;
        }

        /// <summary>
        /// Ensure the folder node and standard images are loaded.
        /// </summary>
        private static void LazyLoadImages()
        {
            // All five images are set together here, so checking one is enough.
            if (_openedFolderImage == null) //If one is null, they are all null.
            {
                _openedFolderImage = ResourceLoader.LoadImage("CustomFormatFolderOpened");
                _closedFolderImage = ResourceLoader.LoadImage("CustomFormatFolderClosed");
                _standardOriginalImage = ResourceLoader.LoadImage("CustomFormatNode");
                _standardModifiedImage = Images.Loader.LoadImage("CustomFormatStandardModified", ResourceLoader.ImageTypes.Button);
                _userCustomLayoutImage = Images.Loader.LoadImage("CustomFormatUserCustomLayout", ResourceLoader.ImageTypes.Button);
            }
        }

        #endregion

        #region Fields
        private static Image _openedFolderImage;
        private static Image _closedFolderImage;
        private static Image _standardOriginalImage;
        private static Image _standardModifiedImage;
        private static Image _userCustomLayoutImage;
        #endregion
    }
}
