/*
 * Builds a checkbox tree of privileges from a DataView and stores the check marks as a string of
 * '0' and '1' characters, where position n belongs to the node whose key is n. Setting any of
 * DataSource, KeyMember, DescriptionMember or ParentMember rebuilds the tree, but only once all
 * four are non-null. Setting PrivilegeData reapplies the check marks. A user's check goes through
 * OnAfterCheck, which rewrites the string and raises PrivilegeDataChanged; while the control
 * applies marks itself, _loadingNodes keeps that write-back from running. A row is hidden when its
 * description is null or starts with "--", or when the current license lacks the module its
 * privilege belongs to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.License;
using DataRowExtensions = System.Data.DataRowExtensions;
using Infragistics.Win.UltraWinTree;

namespace TelveTro.Practice.Controls
{
    public class SecurityTreeView : TreeViewInteractive, ITranslator
    {
        /// <summary>
        /// True only while LoadSecurityGroupPrivileges sets check states, so OnAfterCheck does not
        /// write those states back into _privilegeData or raise PrivilegeDataChanged.
        /// </summary>
        private bool _loadingNodes;

        private DataView _dataView;
        private string _keyMember;
        private string _descMember;
        private string _parentMember;
        /// <summary>
        /// One character per privilege key; LoadNodeData treats only '1' as checked, and
        /// SaveNodeData writes '1' for any state other than Unchecked.
        /// </summary>
        private string _privilegeData;

        [Category("Misc"), Description("Occurs after the nodes of the tree have been loaded.")]
        public event EventHandler SecurityTreeLoaded;

        public DataView DataSource
        {
            get { return _dataView; }
            set
            {
                // Each of these four setters rebuilds the tree through LoadTree, so assigning them
                // in any order works; every assignment after the first full set rebuilds the tree
                // again.
                _dataView = value;
                LoadTree();
            }
        }

        public string KeyMember
        {
            get { return _keyMember; }
            set
            {
                _keyMember = value;
                LoadTree();
            }
        }

        public string DescriptionMember
        {
            get { return _descMember; }
            set
            {
                _descMember = value;
                LoadTree();
            }
        }

        public string ParentMember
        {
            get { return _parentMember; }
            set
            {
                _parentMember = value;
                LoadTree();
            }
        }

        [Category("Property Changed")]
        public event EventHandler PrivilegeDataChanged;

        protected virtual void OnPrivilegeDataChanged(EventArgs e)
        {
            if (PrivilegeDataChanged != null) PrivilegeDataChanged(this, e);
        }

        public string PrivilegeData
        {
            get { return _privilegeData; }
            set
            {
                // Only a changed string reloads the marks. LoadTree also reapplies a non-empty
                // string after each rebuild.
                if (_privilegeData != value)
                {
                    _privilegeData = value;
                    LoadSecurityGroupPrivileges();
                }
            }
        }

        public void PerformTranslation()
        {
            // Uses the "DescriptionGetter" column, as LoadTree does for node text, rather than
            // DescriptionMember.
            foreach (var node in Nodes)
            {
                TranslateNode(node, "DescriptionGetter");
            }
        }

        /// <summary>
        /// The column holds a Func&lt;string&gt; rather than text; invoking it returns the
        /// description, so the text reflects the language in effect at the moment of the call.
        /// </summary>
        public static string GetTranslatedValue(DataRowView row, string columnName)
        {
            return DataRowExtensions.Field<Func<string>>(row.Row, columnName)();
        }

        public static void TranslateNode(UltraTreeNode node, string descriptionMember)
        {
            // A node whose Tag is not a DataRowView is left unchanged, and so are all of its
            // descendants.
            var row = node.Tag as DataRowView;
            if (row != null)
            {
                node.Text = GetTranslatedValue(row, descriptionMember);

                if (node.HasNodes)
                {
                    foreach (UltraTreeNode subNode in node.Nodes)
                    {
                        TranslateNode(subNode, descriptionMember);
                    }
                }
            }
        }

        public static bool IsLicensingEnabled(DataRowView row, string privilegeKeyMember, string descriptionMember)
        {
            // A null description or one starting with "--" hides the row whatever its license
            // state.
            var description = row[descriptionMember] as string;
            if (description == null || description.StartsWith("--", StringComparison.Ordinal))
                return false;
            var key = row[privilegeKeyMember];
            // Only a boxed int key is checked against the license; a key of any other type leaves
            // the row visible.
            if (key is int)
            {
                var privilegeKey = (int) key;
                return IsPrivilegeEnabled(ServiceManager.CurrentDataService.License, privilegeKey);
            }
            return true;
        }

        protected override void OnAfterCheck(NodeEventArgs e)
        {
            base.OnAfterCheck(e);
            // Skips the write-back while marks are loaded from the string. Otherwise the whole
            // string is recomputed from the subtree under the first root only.
            if (!_loadingNodes)
            {
                // With no stored data the string starts empty and is padded with '0' as
                // SaveNodeData reaches higher keys.
                _privilegeData = SaveNodeData(Nodes[0], _privilegeData ?? string.Empty);
                OnPrivilegeDataChanged(EventArgs.Empty);
            }
        }

        private void LoadTree()
        {
            if (!DesignMode)
            {
                if (_dataView != null && _descMember != null && _keyMember != null && _parentMember != null)
                {
                    // Remembers the expanded keys before Nodes.Clear so the same keys can be
                    // expanded again in the rebuilt tree.
                    var expandedKeys = new List<string>(_dataView.Count + 100);
                    GetExpandedKeys(expandedKeys, Nodes);
                    Nodes.Clear();
                    // A parent row must come earlier in the view than its children, because its
                    // node is looked up by key when each child is added.
                    for (int i = 0; i < _dataView.Count; i++)
                    {
                        var row = _dataView[i];
                        string desc = GetTranslatedValue(row, "DescriptionGetter");
                        // Invariant-culture strings make keys match the parent strings and parse
                        // back with int.Parse in LoadNodeData and SaveNodeData.
                        string key = Convert.ToString(row[_keyMember], CultureInfo.InvariantCulture);
                        var node = new UltraTreeNode(key, desc) { Tag = row };

                        string parentKey = Convert.ToString(row[_parentMember], CultureInfo.InvariantCulture);
                        // A row whose parent value equals its own key is a root. Example: key "5"
                        // with parent "5" becomes a root; key "12" with parent "5" goes under node
                        // 5.
                        if (key != parentKey)
                        {
                            var parentNode = GetNodeByKey(parentKey);
                            parentNode.Nodes.Add(node);
                        }
                        else
                        {
                            Nodes.Add(node);
                        }

                        // Hidden nodes stay in the tree, so their states still feed SaveNodeData.
                        // The "--" test reads DescriptionMember, while the node text comes from
                        // "DescriptionGetter".
                        node.Visible = IsLicensingEnabled(row, _keyMember, _descMember);
                    }

                    foreach (string expandedKey in expandedKeys)
                    {
                        // A key with no node in the rebuilt tree is skipped.
                        var node = GetNodeByKey(expandedKey);
                        if (node != null)
                        {
                            node.Expanded = true;
                        }
                    }

                    // Nodes.Clear dropped every check state, so a non-empty string is applied
                    // again to the new nodes.
                    if (!string.IsNullOrEmpty(_privilegeData))
                    {
                        LoadSecurityGroupPrivileges();
                    }

                    // Raised only after a full rebuild; in design mode, or while any of the four
                    // members is null, nothing is loaded and nothing is raised.
                    if (SecurityTreeLoaded != null)
                    {
                        SecurityTreeLoaded(this, EventArgs.Empty);
                    }
                }
            }
        }

        private void LoadSecurityGroupPrivileges()
        {
            _loadingNodes = true;
            // TreeViewInteractive cancels check changes while ReadOnly is set, so it is switched
            // off for the load and its earlier value is restored afterwards.
            bool readOnly = ReadOnly;
            ReadOnly = false;
            if (Nodes.Count > 0)
            {
                // Unchecking the first root lets the cascade in TreeViewInteractive clear its
                // whole subtree before the leaves are checked again from the string.
                Nodes[0].CheckedState = CheckState.Unchecked;
                LoadNodeData(Nodes[0]);
            }
            ReadOnly = readOnly;
            _loadingNodes = false;
        }

        /// <summary>
        /// Walks the tree depth-first and adds the key of every expanded node at any depth.
        /// </summary>
        private static void GetExpandedKeys(ICollection<string> expandedKeys, TreeNodesCollection nodes)
        {
            foreach (UltraTreeNode node in nodes)
            {
                if (node.Expanded)
                    expandedKeys.Add(node.Key);
                if (node.HasNodes)
                    GetExpandedKeys(expandedKeys, node.Nodes);
            }
        }

        /// <summary>
        /// Only leaves read from the string; parent states follow from the upward cascade when a
        /// leaf is checked. Example: key "7" with data "00000001" gives index 7 = '1', so the leaf
        /// is checked. A key at or past the string's length stays unchecked, and a non-numeric key
        /// makes int.Parse throw.
        /// </summary>
        private void LoadNodeData(UltraTreeNode node)
        {
            if (node.HasNodes)
            {
                foreach (UltraTreeNode subNode in node.Nodes)
                {
                    LoadNodeData(subNode);
                }
            }
            else
            {
                var intValue = int.Parse(node.Key, CultureInfo.InvariantCulture);
                if ((_privilegeData != null) && (intValue < _privilegeData.Length) && (_privilegeData.Substring(intValue, 1) == "1"))
                {
                    node.CheckedState = CheckState.Checked;
                }
            }
        }

        /// <summary>
        /// Works post-order: children first, then the node itself, with every node written,
        /// including parents and hidden ones. Example: data "01" and a checked node with key 4 pads
        /// to "01000", then inserting "1" at 4 gives "010010", and removing index 5 leaves "01001".
        /// </summary>
        private static string SaveNodeData(UltraTreeNode node, string privilegeData)
        {
            string newPrivilegeData = privilegeData;
            foreach (UltraTreeNode subNode in node.Nodes)
            {
                newPrivilegeData = SaveNodeData(subNode, newPrivilegeData);
            }

            int key = int.Parse(node.Key, CultureInfo.InvariantCulture);
            string data;
            // Indeterminate counts as set, the same as Checked.
            switch (node.CheckedState)
            {
                case CheckState.Unchecked:
                    data = "0";
                    break;
                default:
                    data = "1";
                    break;
            }
            if (key >= newPrivilegeData.Length)
            {
                newPrivilegeData = newPrivilegeData.PadRight(key + 1, '0');
            }
            // The Insert and Remove pair replaces the one character at the key; it runs only when
            // the value differs.
            if (newPrivilegeData.Substring(key, 1) != data)
            {
                newPrivilegeData = newPrivilegeData.Insert(key, data);
                newPrivilegeData = newPrivilegeData.Remove(key + 1, 1);
            }

            return newPrivilegeData;
        }

        /// <summary>
        /// Maps groups of privilege keys to license module flags. Warning 612 (use of an obsolete
        /// member) is silenced around these Privileges references.
        /// </summary>
        private static bool IsPrivilegeEnabled(PracticeLicenseData license, int privilegeKey)
        {
#pragma warning disable 612
            if ((privilegeKey == (int) Privileges.CSP_Actions_ManageProj) ||
                (privilegeKey == (int) Privileges.CSP_Setup_Templates_TempProj) ||
                (privilegeKey == (int) Privileges.CSP_View_StaffDash_Notify) ||
                (privilegeKey == (int) Privileges.CSP_View_StaffDash_Project) ||
                (privilegeKey == (int) Privileges.CSP_View_StaffDash_ProjTask) ||
                (privilegeKey == (int) Privileges.CSP_View_ClientDash_Project) ||
                (privilegeKey == (int) Privileges.CSP_Data_Templates_Project) ||
                (privilegeKey == (int) Privileges.CSP_Data_SchItem_Project) ||
                (privilegeKey == (int) Privileges.CSP_Data_SchItem_Project_View) ||
                (privilegeKey == (int) Privileges.CSP_Data_SchItem_Project_Add) ||
                (privilegeKey == (int) Privileges.CSP_Data_SchItem_Project_Edit) ||
                (privilegeKey == (int) Privileges.CSP_Data_SchItem_Project_Delete) ||
                (privilegeKey == (int) Privileges.CSP_Data_SchItem_Project_Tasks_Add) ||
                (privilegeKey == (int) Privileges.CSP_Data_SchItem_Project_Tasks_Edit) ||
                (privilegeKey == (int) Privileges.CSP_Data_SchItem_Project_Tasks_Delete) ||
                (privilegeKey == (int) Privileges.CSP_Data_SchItem_Project_View_MOSO) ||
                (privilegeKey == (int) Privileges.CSP_Data_SchItem_Project_View_MOSS))
                return license.IsProjectManagementEnabled;

            if ((privilegeKey == (int) Privileges.CSP_Actions_ManClients) ||
                (privilegeKey == (int) Privileges.CSP_Setup_Retention) ||
                (privilegeKey == (int) Privileges.CSP_Setup_Retention_Referral) ||
                (privilegeKey == (int) Privileges.CSP_Setup_Retention_WonReason) ||
                (privilegeKey == (int) Privileges.CSP_Setup_Retention_LostReason) ||
                (privilegeKey == (int) Privileges.CSP_Setup_Retention_LostTo) ||
                (privilegeKey == (int) Privileges.CSP_Setup_SysConfig_Outlook_ContactSyn) ||
                (privilegeKey == (int) Privileges.CSP_Data_Interact) ||
                (privilegeKey == (int) Privileges.CSP_Data_Interact_Add) ||
                (privilegeKey == (int) Privileges.CSP_Data_Interact_Delete) ||
                (privilegeKey == (int) Privileges.CSP_Data_Interact_Edit) ||
                (privilegeKey == (int) Privileges.CSP_Data_Interact_View) ||
                (privilegeKey == (int) Privileges.CSP_Data_Retention) ||
                (privilegeKey == (int) Privileges.CSP_Data_Retention_Referral) ||
                (privilegeKey == (int) Privileges.CSP_Data_Retention_WonReason) ||
                (privilegeKey == (int) Privileges.CSP_Data_Retention_LostReason) ||
                (privilegeKey == (int) Privileges.CSP_Data_Retention_LostTo) ||
                (privilegeKey == (int) Privileges.CSP_Data_SysConfig_Outlook_ContactSyn) ||
                (privilegeKey == (int) Privileges.CSP_View_StaffDash_Interact) ||
                (privilegeKey == (int) Privileges.CSP_View_StaffDash_PhoneMess) ||
                (privilegeKey == (int) Privileges.CSP_View_ClientDash_Interact))
                return license.IsClientManagementEnabled;

            if ((privilegeKey == (int) Privileges.CSP_View_FirmDash_StaffSchSu) ||
                (privilegeKey == (int) Privileges.CSP_View_FirmDash_StaffTarg) ||
                (privilegeKey == (int) Privileges.CSP_View_StaffDash_Benefits) ||
                (privilegeKey == (int) Privileges.CSP_View_StaffDash_Schedule) ||
                (privilegeKey == (int) Privileges.CSP_View_StaffDash_SchItem) ||
                (privilegeKey == (int) Privileges.CSP_View_StaffDash_BenRequest) ||
                (privilegeKey == (int) Privileges.CSP_View_StaffDash_WorkQueue) ||
                (privilegeKey == (int) Privileges.CSP_View_ClientDash_SchItem) ||
                (privilegeKey == (int) Privileges.CSP_Actions_ManStaff) ||
                (privilegeKey == (int) Privileges.CSP_Setup_SkillArea) ||
                (privilegeKey == (int) Privileges.CSP_Setup_SkillRate) ||
                (privilegeKey == (int) Privileges.CSP_Data_Staff_Benefits) ||
                (privilegeKey == (int) Privileges.CSP_Data_Staff_SkillSet) ||
                (privilegeKey == (int) Privileges.CSP_Data_Staff_Targets) ||
                (privilegeKey == (int) Privileges.CSP_Data_SchItem_StaffMan) ||
                (privilegeKey == (int) Privileges.CSP_Data_SkillArea) ||
                (privilegeKey == (int) Privileges.CSP_Data_SkillRate))
                return license.IsStaffManagementEnabled;

            // Tracking privileges are shown when either project or staff management is licensed.
            if ((privilegeKey == (int) Privileges.CSP_Setup_Tracking) ||
                (privilegeKey == (int) Privileges.CSP_Data_Tracking))
                return license.IsProjectManagementEnabled || license.IsStaffManagementEnabled;
#pragma warning restore 612

            // Any key not listed above is available whatever the license.
            return true;
        }
    }
}
