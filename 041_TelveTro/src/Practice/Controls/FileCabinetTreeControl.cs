/*
 * Shows the clients ("drawers") of a file-cabinet data store in a tree, using two COM objects. The
 * server is pointed at the location chosen in the data-location control, and the client lists
 * drawers, opens one drawer at a time and supplies item names, types and icons. Drawer nodes load
 * on OnLoad and whenever the location changes. Their contents are filled lazily in BeforeExpand
 * and reopened in BeforeSelect, so the client stays on the drawer that owns the node in use. Any
 * COM failure goes through HandleFileCabinetException, which drops both COM objects and shows an
 * error node, after which most methods return early.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Galsatix;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using static TelveTro.Common.ResourceLoader;
using TelveTro.Common.Settings;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Images;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinTree;
using JetBrains.Annotations;
using BrandManager = TelveTro.Common.BrandManager;
using Formatter = TelveTro.Common.Formatter;
using StringFormatter = TelveTro.Common.StringFormatter;

namespace TelveTro.Practice.Controls
{
    public partial class FileCabinetTreeControl : UserControl, ITranslator
    {
        /// <summary>
        /// Created in InitializeComObjects and set back to null by HandleFileCabinetException; a
        /// null here is what FileCabinetFailed reports.
        /// </summary>
        private OLEClientClass _fcsClient;
        private ServerApplicationClass _fcsServer;
        /// <summary>
        /// Set at the end of the first OnLoad so that a later OnLoad call does not recreate the COM
        /// objects or rerun the preload search.
        /// </summary>
        private bool _loaded;
        private bool _disposed;

        public FileCabinetTreeControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent, because _tree only exists once the designer code has
            // created it.
            _tree.DrawFilter = new NoFocusRect();
        }

        protected override void OnLoad(EventArgs e)
        {
            if (_loaded)
                return;

            // Skips COM creation in the designer, so the control can be edited without the
            // file-cabinet components installed.
            if (DesignMode)
                return;

            InitializeComObjects();

            if (!FileCabinetFailed)
            {
                // Chooses the default data path before the explicit LoadDrawers call, so the
                // drawers listed come from that location.
                _dataLocationControl.Value = FileCabinetData.TryGetDefaultDataPath();

                LoadDrawers();

                // if any file cabinets were loaded, try to see if a client was linked and loaded it
                if (_dataLocationControl.DataLocationCount >= 1)
                {
                    // attempt to preload file cabinet client (if there is a linked row key)
                    if (LinkedRowKey != null && GetClientIdExpression != null)
                    {
                        // Both LinkedRowKey and GetClientIdExpression must be set. The expression
                        // built for the row key is run as a scalar query, and its result is read
                        // as the drawer ID.
                        var clientId = (string)ServiceManager.CurrentDataService.QueryScalar(GetClientIdExpression(LinkedRowKey.Value));

                        if (!string.IsNullOrEmpty(clientId))
                        {
                            // Posted with BeginInvoke so the search runs after OnLoad returns and
                            // the drawer nodes are already in the tree.
                            BeginInvoke(new Action(() =>
                            {
                                _searchTextbox.Text = clientId;

                                // force the cursor to go to the end of the textbox
                                // since the search box is small, we need to show it has the correct Id
                                _searchTextbox.SelectionStart = clientId.Length;
                                
                                // Reuses the search handler, which selects the top-level node
                                // whose key matches clientId.
                                _searchButton.PerformClick();
                            }));
                        }
                    }
                }
            }

            // base.OnLoad runs after the COM setup, and _loaded is set last, so a load that throws
            // can be retried.
            base.OnLoad(e);
            _loaded = true;
        }

        private void InitializeComObjects()
        {
            try
            {
                _fcsClient = new OLEClientClass();
                _fcsServer = new ServerApplicationClass();
            }
            catch (Exception ex)
            {
                // Only COM-related failures become an error node in the tree. Any other exception
                // is rethrown. Both references are cleared, even if only the server failed to
                // construct.
                if (FileCabinetData.IsComException(ex))
                {
                    HandleFileCabinetException(ex);
                    return;
                }

                throw;
            }
        }

        /// <summary>
        /// True once either COM object is missing, either from a failed construction or after
        /// HandleFileCabinetException.
        /// </summary>
        private bool FileCabinetFailed => _fcsClient == null || _fcsServer == null;


        private void _dataLocationDropDown_SelectionChanged(object sender, EventArgs e)
        {
            LoadDrawers();
        }

        private void LoadDrawers()
        {
            if (FileCabinetFailed)
                return;

            // The tree is cleared before the path check, so an empty location leaves an empty tree
            // rather than the old drawers.
            _tree.Nodes.Clear();

            if (string.IsNullOrEmpty(_dataLocationControl.SelectedDataLocationPath))
                return;

            try
            {
                // Points the server at the selected location through a late-bound call before the
                // client lists its drawers.
                _fcsServer.GetType().InvokeMember("setTemporaryDataDirectory", BindingFlags.InvokeMethod, null, _fcsServer, new object[] { _dataLocationControl.SelectedDataLocationPath }, Formatter.CurrentCulture);

                // all() returns an array of drawer IDs; the foreach below casts each element to
                // string.
                var clientIds = (Array)_fcsClient.all();

                var lockImage = Loader.LoadImage("FormatLockControls", ImageTypes.Small);

                foreach (string id in clientIds)
                {
                    // A late-bound property read with the ID as argument. A null or non-string
                    // result falls back to "" in the node text.
                    var clientName = _fcsClient.GetType().InvokeMember("anyClientName", BindingFlags.GetProperty, null, _fcsClient, new object[] { id }, Formatter.CurrentCulture);

                    // Drawer nodes get the ID as Key and no DataKey. _tree_BeforeExpand relies on
                    // this to tell drawers from items.
                    var node = new UltraTreeNode(id, StringFormatter.Format(ControlStrings.FileCabinetTreeControl_NodeTemplate, id, (clientName as string) ?? ""));
                    // Drawers whose password flag is 1 show the lock image; any other value shows
                    // no image.
                    node.Override.NodeAppearance.Image = _fcsClient.get_anyClientHasPassword(id) == 1 ? lockImage : null;
                    _tree.Nodes.Add(node);
                }
            }
            catch (COMException ex)
            {
                // Unlike the other methods, this catch handles only COMException and SEHException;
                // any other exception propagates.
                HandleFileCabinetException(ex);
            }
            catch (SEHException ex)
            {
                HandleFileCabinetException(ex);
            }
        }

        private void HandleFileCabinetException([NotNull] Exception ex)
        {
            Logger.Warning(ex);
            // Clearing both references sets FileCabinetFailed, so later calls short-circuit
            // instead of using a broken COM object.
            _fcsClient = null;
            _fcsServer = null;

            _tree.Nodes.Clear();
            var errorNode = new UltraTreeNode(string.Empty, StringFormatter.Format(ControlStrings.FileCabinetTreeControl_FileCabinetError, BrandManager.GetString("FileCabinet_CS", Formatter.CurrentUICulture)));
            _tree.Nodes.Add(errorNode);
            // The message child gets ShowExpansionIndicator.Never, so _tree_BeforeExpand cancels
            // any attempt to expand it.
            errorNode.Nodes.Add("ErrorInfo", ex.Message).Override.ShowExpansionIndicator = ShowExpansionIndicator.Never;
        }

        protected override void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing; components is disposed only on the disposing
            // path.
            if (_disposed)
                return;

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);

            _disposed = true;
        }

        private void _searchTextbox_Click(object sender, EventArgs e)
        {
            // Each click empties the box, which removes the prompt text set by PerformTranslation
            // but also any ID already typed.
            _searchTextbox.Text = string.Empty;
        }

        private void _tree_BeforeExpand(object sender, CancelableNodeEventArgs e)
        {
            if (e.TreeNode == null)
                return;

            // Leaf items such as images, pages and PDF items, and the error detail node, carry
            // Never and are never expanded.
            if (e.TreeNode.Override.ShowExpansionIndicator == ShowExpansionIndicator.Never)
            {
                e.Cancel = true;
                return;
            }

            var dataKey = e.TreeNode.DataKey as string;

            // attempt to open the client ID
            if (dataKey == null)
            {
                // A null DataKey marks a drawer node. Opening it by Key and then listing with an
                // empty parent ID fills the drawer's top level. If it fails to open, the expansion
                // is cancelled.
                if (OpenClient(e.TreeNode.Key))
                {
                    AddEntries(e.TreeNode, string.Empty);
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else
            {
                // For an item node, the owning drawer is reopened first, since the client may have
                // moved to another drawer. On failure the node expands with no children added.
                if (!ReOpenClient(e.TreeNode))
                    return;

                AddEntries(e.TreeNode, dataKey);
            }
        }

        private bool ReOpenClient(UltraTreeNode childNode)
        {
            if (FileCabinetFailed)
                return false;

            try
            {
                var parentNode = childNode.RootNode;

                // Opens the drawer only when the client is closed or on a different drawer. For
                // example, with drawer "A12" open, a node under "A12" skips open().
                if (_fcsClient.isOpen != 1 || _fcsClient.id != parentNode.Key)
                {
                    if (_fcsClient.open(parentNode.Key) != 1)
                        return false;
                }

                _fcsClient.childrenIDs("");
                return true;
            }
            catch (Exception ex)
            {
                if (FileCabinetData.IsComException(ex))
                {
                    HandleFileCabinetException(ex);
                    return false;
                }

                throw;
            }
        }

        /// <summary>
        /// Returns true only when the path and ID are both non-empty, the client exists at that
        /// location and open() returns 1. Every other path returns false.
        /// </summary>
        private bool OpenClient([NotNull] string clientId)
        {
            if (FileCabinetFailed)
                return false;

            try
            {
                var path = _dataLocationControl.SelectedDataLocationPath;

                if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(clientId))
                {
                    _fcsServer.setTemporaryDataDirectory(path);

                    if (_fcsClient.get_anyClientExists(clientId) == 0)
                        return false;

                    var retVal = _fcsClient.open(clientId);

                    return retVal == 1;
                }
            }
            catch (Exception ex)
            {
                if (FileCabinetData.IsComException(ex))
                {
                    HandleFileCabinetException(ex);
                    return false;
                }

                throw;
            }

            return false;
        }

        [CanBeNull]
        public string SelectedItemId
        {
            get
            {
                if (FileCabinetFailed)
                    return null;

                var nodes = _tree.SelectedNodes;
                // Returns the first selected node's DataKey, which is the item ID. Drawer nodes
                // have no DataKey, so selecting one yields null.
                if (nodes != null && nodes.Count > 0)
                {
                    var spcSelectedNodeId = nodes[0].DataKey as string;
                    return spcSelectedNodeId;
                }

                return null;
            }
        }

        [CanBeNull]
        public string SelectedItemName
        {
            get
            {
                if (FileCabinetFailed)
                    return null;

                var nodes = _tree.SelectedNodes;
                if (nodes != null && nodes.Count > 0)
                {
                    // This is the displayed text, so for an Application item it is the shortened
                    // name from GetApplicationNodeText.
                    return (nodes[0].Text);
                }

                return null;
            }
        }

        [CanBeNull]
        public string SelectedItemType
        {
            get
            {
                if (FileCabinetFailed)
                    return null;

                try
                {
                    var selectedId = SelectedItemId;

                    if (_fcsClient == null || string.IsNullOrEmpty(selectedId))
                        return null;

                    // Asks the client for the selected item's type, such as "AppFolder". The
                    // client is on the right drawer because _tree_BeforeSelect reopened it on
                    // selection.
                    return _fcsClient.itemType(selectedId);
                }
                catch (Exception ex)
                {
                    if (FileCabinetData.IsComException(ex))
                    {
                        HandleFileCabinetException(ex);
                        return null;
                    }

                    throw;
                }
            }
        }

        [CanBeNull]
        public string SelectedDataLocationPath
        {
            get { return _dataLocationControl.SelectedDataLocationPath; }
        }

        /// <summary>
        /// Together with GetClientIdExpression, this enables the preload in OnLoad; if either is
        /// null, no preload happens.
        /// </summary>
        public int? LinkedRowKey { get; set; }

        public Func<int, Expression> GetClientIdExpression { get; set; }

        [CanBeNull]
        public string SelectedDataLocationAlias
        {
            get { return _dataLocationControl.SelectedDataLocationAlias; }
        }

        [NotNull]
        public static string GetApplicationNodeText([NotNull] string text)
        {
            // Keeps the text up to the first space: "Letter to client" becomes "Letter". Empty
            // text and text without a space are returned unchanged.
            if (string.IsNullOrEmpty(text))
                return text;

            var spaceIndex = text.IndexOf(' ');

            if (spaceIndex == -1)
                return text;

            return text.Substring(0, spaceIndex);
        }

        private void AddEntries([NotNull] UltraTreeNode inNode, [NotNull] string parentID)
        {
            if (FileCabinetFailed)
                return;

            // A node with children was already filled, so collapsing and expanding again does not
            // query the client again.
            if (inNode.Nodes.Count > 0) // the node has already been expanded
                return;

            // Folders are sorted by name through the SortedList keys, so two folders with the same
            // name under one parent make Add throw. Documents keep the client's order.
            var folders = new SortedList<string, UltraTreeNode>();
            var documents = new List<UltraTreeNode>();

            try
            {
                Array fcItems = (Array)_fcsClient.childrenIDs(parentID);
                if (fcItems == null)
                    return;

                for (int i = 0; i != fcItems.Length; i++)
                {
                    var newNode = new UltraTreeNode();
                    newNode.Text = _fcsClient.itemName((string)fcItems.GetValue(i));
                    newNode.DataKey = fcItems.GetValue(i);
                    SetIcon(newNode, (string)newNode.DataKey);
                    // SetIcon may have hit a COM failure and cleared the COM objects. Returning
                    // here adds none of the collected nodes and leaves the error node in place.
                    if (FileCabinetFailed)
                        return;
                    var itemType = _fcsClient.itemType((string)fcItems.GetValue(i));

                    if (itemType == "AppFolder")
                    {
                        folders.Add(newNode.Text, newNode);
                    }
                    else
                    {
                        if (itemType == "Application")
                        {
                            newNode.Text = GetApplicationNodeText(newNode.Text);
                        }

                        if (itemType == "Image" ||
                            itemType == "OleItem" ||
                            itemType == "Page" ||
                            itemType == "PdfItem")
                        {
                            newNode.Override.ShowExpansionIndicator = ShowExpansionIndicator.Never;
                        }

                        // Archive items are dropped from the tree entirely.
                        if (itemType != "Archive")
                        {
                            documents.Add(newNode);
                        }
                    }
                }

                // Folders are added before documents, so they are listed first under the parent.
                if (folders.Count > 0)
                {
                    foreach (var node in folders.Values)
                    {
                        inNode.Nodes.Add(node);
                    }
                }

                if (documents.Count > 0)
                {
                    inNode.Nodes.AddRange(documents.ToArray());
                }
            }
            catch (Exception ex)
            {
                if (FileCabinetData.IsComException(ex))
                {
                    HandleFileCabinetException(ex);
                    return;
                }

                throw;
            }
        }

        private void SetIcon([NotNull] UltraTreeNode node, [NotNull] string itemID)
        {
            if (FileCabinetFailed)
                return;

            try
            {
                // The icon is drawn through a device context into a temporary 16x16 bitmap.
                using (var tempBitmap = new Bitmap(16, 16))
                {
                    using (Graphics tempGraphics = Graphics.FromImage(tempBitmap))
                    {
                        var tempGraphicsHDC = tempGraphics.GetHdc();

                        try
                        {
                            _fcsClient.drawItemIcon(itemID, (int)tempGraphicsHDC, 16, 16);
                        }
                        finally
                        {
                            // The device context is released in finally, so the Graphics object is
                            // left usable even if drawItemIcon throws.
                            tempGraphics.ReleaseHdc(tempGraphicsHDC);
                        }
                    }

                    // A copy is stored because tempBitmap is disposed when the using block ends.
                    node.Override.NodeAppearance.Image = new Bitmap(tempBitmap);
                }
            }
            catch (Exception ex)
            {
                if (FileCabinetData.IsComException(ex))
                {
                    HandleFileCabinetException(ex);
                    return;
                }

                throw;
            }
        }

        [Browsable(true)]
        public event AfterNodeSelectEventHandler SelectionChanged
        {
            // Subscribers attach straight to the tree's AfterSelect, so they see the same sender
            // and arguments the tree raises.
            add { _tree.AfterSelect += value; }
            remove { _tree.AfterSelect -= value; }
        }

        private void _searchButton_Click(object sender, EventArgs e)
        {
            _tree.SelectedNodes.Clear();
            _tree.CollapseAll();

            // Only top-level drawer nodes are searched. The key is compared ordinally ignoring
            // case, and the first match wins; with no match nothing stays selected.
            foreach (var nextNode in _tree.Nodes)
            {
                if (string.Equals(nextNode.Key, _searchTextbox.Text, StringComparison.OrdinalIgnoreCase))
                {
                    _tree.ActiveNode = nextNode;
                    nextNode.Selected = true;
                    nextNode.BringIntoView();
                    break;
                }
            }
        }

        private void _tree_BeforeSelect(object sender, BeforeSelectEventArgs e)
        {
            // A selection is cancelled if its drawer cannot be opened. RootNode of a drawer node
            // is the node itself.
            if (e.NewSelections.Count > 0 && !ReOpenClient(e.NewSelections[0].RootNode))
                e.Cancel = true;
        }

        public void PerformTranslation()
        {
            _searchButton.Text = Strings.FileCabinet_SearchButtonText;
            // Puts a prompt into the search box; _searchTextbox_Click clears it on the first
            // click.
            _searchTextbox.Text = Strings.FileCabinet_Enter_drawer_ID;
        }
    }
}
