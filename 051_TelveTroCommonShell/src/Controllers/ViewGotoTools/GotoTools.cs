/*
 * Maintains a Go To history list shown twice: as a drop-down button on the main toolbar and as a
 * submenu in the main menu. BuildToolStripUIElement and BuildMenuUIElement must run first, because
 * they store the two extension-site names that the ToolbarPopup and MenuPopup lookups depend on.
 * Until both popups resolve, most public members return early. AddItem puts one StateButtonTool
 * into both sites, checks it and tags it with a restoration memento. Clicks are reported as a
 * toolbar index through ToolbarItemClicked, and callers then use that index with GetMemento,
 * SetMemento and CheckItem.
 */
using System;
using System.Collections.Generic;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.Services;
using Microsoft.Practices.CompositeUI.Utility;

using Infragistics.Win.UltraWinToolbars;
using Infragistics.Practices.CompositeUI.WinForms;
using Infragistics.Practices.CompositeUI.WinForms.UIElements;

using TelveTro.Common.Controls;
using TelveTro.Common.Shell.Adapters;
using TelveTro.Common.Shell.WorkItems;
using TelveTro.Common.Controls.CommonShell;

namespace TelveTro.Common.Shell.Controllers.ViewGotoTools
{
    /// <summary>
    /// Primary implementation of IGotoTools.
    /// </summary>
    /// <remarks>
    /// Encapsulates behavior that is specific to maintaining GoTo tool
    /// elements within a SystemShell host.
    /// </remarks>
    internal class GotoTools : IGotoTools
    {
        #region Instance data

        /// <summary>
        /// Supplies the toolbar and menu site names; the constructor requires it, unlike the work
        /// item.
        /// </summary>
        readonly IUIElementBuilder _elementBuilder;
        /// <summary>
        /// Stays null until BuildMenuUIElement runs, and MenuPopup returns null while it is null.
        /// </summary>
        string _menuExtensionSite;
        /// <summary>
        /// Stays null until BuildToolStripUIElement runs; it keys both the popup in _workItem.Items
        /// and the registered extension site.
        /// </summary>
        string _toolbarExentsionSite;
        readonly WorkItem _workItem;
        /// <summary>
        /// Off by default, so mementos are stored per item; SetSpecialMementoBehavior turns it on
        /// for the whole instance.
        /// </summary>
        bool _specialMementoBehavior;
        /// <summary>
        /// Stays null unless SetSpecialMementoBehavior has run, so every use is guarded by
        /// _specialMementoBehavior.
        /// </summary>
        Dictionary<Type, IMemento> _mementoMap;
        #endregion

        #region Public members

        /// <summary>
        /// Constructor
        /// </summary>
        public GotoTools([ServiceDependency] WorkItem workItem, [ServiceDependency] IUIElementBuilder elementBuilder)
        {
            _workItem = workItem;

            if (elementBuilder == null)
                throw new ServiceMissingException(typeof(IUIElementBuilder));

            _elementBuilder = elementBuilder;
        }

        #endregion

        #region Composition Interface Implementation

        public void BuildToolStripUIElement(MainWorkItem mainWorkItem, UIElementInfo uiElementInfo, string extensionSite)
        {
            _toolbarExentsionSite = extensionSite;

            PopupMenuTool toolbarButton = CreateGotoButton(_toolbarExentsionSite);
            toolbarButton.SharedProps.DisplayStyle = ToolDisplayStyle.ImageOnlyOnToolbars;
            toolbarButton.DropDownArrowStyle = DropDownArrowStyle.Standard;

            // The call returns the tool instance that was actually placed on the main toolbar, and
            // that returned instance, not toolbarButton, becomes the command invoker.
            PopupMenuTool fromToolBar = mainWorkItem.UIExtensionSites[_elementBuilder.GetToolBarSiteName(_elementBuilder.MainToolBar)].Add<PopupMenuTool>(toolbarButton);

            // Later Add calls to _toolbarExentsionSite go through this adapter into
            // toolbarButton's own tools.
            ReverseOrderToolsCollectionUIAdapter adapter = new ReverseOrderToolsCollectionUIAdapter(toolbarButton);
            mainWorkItem.UIExtensionSites.RegisterSite(_toolbarExentsionSite, adapter);

            // Register the extension site
            _elementBuilder.RegisteredSites.Add(_toolbarExentsionSite);

            if (!string.IsNullOrEmpty(uiElementInfo.CommandName))
            {
                // Only the toolbar instance is wired to the command, and the command starts out
                // disabled.
                mainWorkItem.Commands[uiElementInfo.CommandName].AddInvoker(fromToolBar, "ToolClick");
                mainWorkItem.Commands[uiElementInfo.CommandName].Status = CommandStatus.Disabled;
            }
        }

        public void BuildMenuUIElement(MainWorkItem mainWorkItem, UIElementInfo uiElementInfo, string extensionSite)
        {
            _menuExtensionSite = extensionSite;

            PopupMenuTool menuButton = CreateGotoButton(_menuExtensionSite);
            menuButton.SharedProps.Caption = ControlStrings.GotoTools_GotoMenuItemCaption;

            // The popup is added to the menu site chosen for the Go To submenu, and the adapter
            // wraps the tools of the added instance, so later history items land inside that
            // submenu.
            ToolsCollectionUIAdapter adapter = new ToolsCollectionUIAdapter(
                mainWorkItem.UIExtensionSites[_elementBuilder.GetMenuSiteName(_elementBuilder.DetermineParentMenuEnum(_elementBuilder.GoToSubmenu))].Add<PopupMenuTool>(menuButton).Tools);

            mainWorkItem.UIExtensionSites.RegisterSite(_menuExtensionSite, adapter);

            // Register the extension site
            _elementBuilder.RegisteredSites.Add(_menuExtensionSite);
        }

        public void AfterUIElementsAreBuilt()
        {
            // Returns early without error if the workspace, toolbar, popup tool or its UI element
            // is missing, which happens if the toolbar has not been built or shown yet.
            UltraToolbarsManagerWorkspace workspace = RootWorkItem.Workspaces.Get<UltraToolbarsManagerWorkspace>("_menuUltraToolbarsManager");
            if (workspace == null || workspace.Toolbars == null || workspace.Toolbars[_elementBuilder.MainToolBar.ToString()] == null || workspace.Toolbars[_elementBuilder.MainToolBar.ToString()].Tools == null || workspace.Toolbars[_elementBuilder.MainToolBar.ToString()].Tools[PopupToolKey(_toolbarExentsionSite)] == null || workspace.Toolbars[_elementBuilder.MainToolBar.ToString()].Tools[PopupToolKey(_toolbarExentsionSite)].UIElement == null)
                return;

            // Builds black south-pointing arrows (see GotoArrowUIElement): a medium one for small
            // appearances and an extra-large one for large appearances.
            GotoArrowUIElement arrow = new GotoArrowUIElement(workspace.Toolbars[_elementBuilder.MainToolBar.ToString()].Tools[PopupToolKey(_toolbarExentsionSite)].UIElement, workspace, ArrowUIElement.ArrowOrientation.south, ArrowUIElement.ArrowSize.medium);
            workspace.Toolbars[1].Tools[2].SharedProps.AppearancesSmall.Appearance.Image = arrow.Image;

            arrow = new GotoArrowUIElement(workspace.Toolbars[_elementBuilder.MainToolBar.ToString()].Tools[PopupToolKey(_toolbarExentsionSite)].UIElement, workspace, ArrowUIElement.ArrowOrientation.south, ArrowUIElement.ArrowSize.extraLarge);
            workspace.Toolbars[1].Tools[2].SharedProps.AppearancesLarge.Appearance.Image = arrow.Image;
        }

        #endregion

        #region IShellGotoTools

        public bool UiElementsExist()
        {
            return this.ToolbarPopup != null
                && this.MenuPopup != null
                && this.ToolbarPopup.Tools != null
                && this.MenuPopup.Tools != null;
        }

        public void RemoveUiElementsWithRegardToCheckedItem()
        {
            RemoveAllToolsBeforeCheckedItemInToolbar();
            RemoveAllToolsAfterCheckedItemInMenu();
        }

        public void RemoveAllUiElements()
        {
            if (!UiElementsExist())
                return;

            this.ToolbarPopup.Tools.Clear();
            this.MenuPopup.Tools.Clear();
        }

        /// <summary>
        /// Assumes both Build methods have already run. Returns false only when the tool at index 0
        /// of the toolbar popup has the same caption as the title; matching titles at other
        /// positions are still added.
        /// </summary>
        public bool AddItem(IMementoWorkItem workItem)
        {
            // Check to see if we are trying to add the same item twice
            if (this.ToolbarPopup.Tools.Count > 0 && this.ToolbarPopup.Tools[0].CaptionResolved == workItem.Title)
                return false;

            // Runs before the new tool is added, so after the add the new item is the only checked
            // one.
            UncheckAllItems();

            // A new GUID is used as the key so that items with the same title never collide on
            // key.
            StateButtonTool toolbarItem = new StateButtonTool(Guid.NewGuid().ToString());
            toolbarItem.SharedProps.Caption = workItem.Title;
            toolbarItem.MenuDisplayStyle = StateButtonMenuDisplayStyle.DisplayToolImage;
            toolbarItem.InitializeChecked(true);

            // Store off the restoration information
            IMemento memento = SpecialMementoAddProcessing(workItem);
            toolbarItem.SharedProps.Tag = memento;
            
            // Hook up the click event
            toolbarItem.ToolClick += new ToolClickEventHandler(toolStripItem_ToolClick);

            // Add to the toolbar and the menu
            _workItem.UIExtensionSites[_toolbarExentsionSite].Add<StateButtonTool>(toolbarItem);
            // The same tool is added to the menu site as well; the returned menu instance is kept
            // so its grouping can be set.
            StateButtonTool menuItem = _workItem.UIExtensionSites[_menuExtensionSite].Add<StateButtonTool>(toolbarItem);

            // Only when the menu popup holds exactly four tools after the add does the new menu
            // item start a separator group.
            if (MenuPopup.Tools.Count == 4)
                menuItem.InstanceProps.IsFirstInGroup = true;

            return true;
        }

        /// <summary>
        /// Returns the first checked StateButtonTool's position, or -1 when the popups are missing
        /// or nothing is checked.
        /// </summary>
        public int IndexOfCheckedToolbarItem()
        {
            int index = -1;
            if (!UiElementsExist())
                return index;

            for (int i = 0; i < this.ToolbarPopup.Tools.Count; i++)
            {
                StateButtonTool tool = this.ToolbarPopup.Tools[i] as StateButtonTool;
                if (tool != null && tool.Checked)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        public IMemento GetMemento(int index)
        {
            if (!UiElementsExist())
                return null;

            // An index that is out of range gives null rather than throwing, and so does a tag
            // that is not an IMemento.
            if (index < 0 || index >= this.ToolbarPopup.Tools.Count)
                return null;

            return this.ToolbarPopup.Tools[index].SharedProps.Tag as IMemento;
        }

        public void SetMemento(int index, IMemento memento)
        {
            if (!UiElementsExist())
                return;

            if (index < 0 || index >= this.ToolbarPopup.Tools.Count)
                return;

            this.ToolbarPopup.Tools[index].SharedProps.Tag = memento;

            // Without special behavior this only replaces the one tag; with it, other items are
            // updated too.
            SpecialMementoProcessing(memento);
        }

        public void CheckItem(int index)
        {
            if (!UiElementsExist())
                return;

            if (index < 0 || index >= this.ToolbarPopup.Tools.Count)
                return;

            StateButtonTool itemToCheck = this.ToolbarPopup.Tools[index] as StateButtonTool;
            if (itemToCheck == null)
                return;

            // The lookup is by toolbar index, and clearing runs across both popups, so the menu
            // loses its check mark as well.
            UncheckAllItems();
            itemToCheck.InitializeChecked(true);
        }

        public event EventHandler<DataEventArgs<int>> ToolbarItemClicked;

        public int Count
        {
            get
            {
                if (!UiElementsExist())
                    return 0;

                return this.ToolbarPopup.Tools.Count;
            }
        }

        /// <summary>
        /// Calling this again discards any mementos that were stored per type.
        /// </summary>
        public void SetSpecialMementoBehavior()
        {
            _specialMementoBehavior = true;
            _mementoMap = new Dictionary<Type, IMemento>();
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Properties
        /// </summary>
        private WorkItem RootWorkItem
        {
            get { return _workItem.RootWorkItem; }
        }

        private PopupMenuTool ToolbarPopup
        {
            get
            {
                if (_toolbarExentsionSite == null)
                    return null;

                return _workItem.Items.Get<PopupMenuTool>(_toolbarExentsionSite);
            }
        }

        private PopupMenuTool MenuPopup
        {
            get
            {
                if (_menuExtensionSite == null)
                    return null;

                return _workItem.Items.Get<PopupMenuTool>(_menuExtensionSite);
            }
        }

        /// <summary>
        /// Called once per extension site, and the same site may be built more than once. A reused
        /// popup has its handlers detached before it is cleared, so stale tools do not raise
        /// ToolbarItemClicked.
        /// </summary>
        private PopupMenuTool CreateGotoButton(string extensionSite)
        {
            PopupMenuTool gotoPopup;

            // Reuse the existing PopupMenuTool if it's already there,
            // because the Goto button is shownin multiple places.
            if (_workItem.Items.Contains(extensionSite))
            {
                gotoPopup = _workItem.Items.Get<PopupMenuTool>(extensionSite);

                foreach (ToolBase tool in gotoPopup.Tools)
                    tool.ToolClick -= toolStripItem_ToolClick;

                gotoPopup.Tools.Clear();
            }
            else
            {
                gotoPopup = new PopupMenuTool(PopupToolKey(extensionSite));
                _workItem.Items.Add(gotoPopup, extensionSite);
            }

            return gotoPopup;
        }

        private static string PopupToolKey(string extensionSite)
        {
            // For example, "GotoSite" gives the tool key "GotoSitePopupMenuTool", while the popup
            // itself is stored in Items under the plain site name.
            return extensionSite + "PopupMenuTool";
        }

        private void RemoveAllToolsBeforeCheckedItemInToolbar()
        {
            PopupMenuTool popupMenu = ToolbarPopup;

            if (popupMenu == null || popupMenu.Tools == null || popupMenu.Tools.Count <= 1)
                return;

            // Get the index of the checked item
            int checkedIndex = 0;
            // If no StateButtonTool is checked, checkedIndex ends equal to Count, so the loop
            // below removes every tool.
            foreach (ToolBase tool in popupMenu.Tools)
            {
                StateButtonTool st = tool as StateButtonTool;
                if (st != null && st.Checked)
                    break;

                checkedIndex++;
            }

            // Do the removal
            while (checkedIndex > 0)
            {
                RootWorkItem.UIExtensionSites[_menuExtensionSite].Remove(popupMenu.Tools[checkedIndex - 1]);
                popupMenu.Tools[checkedIndex - 1].ToolClick -= toolStripItem_ToolClick;
                popupMenu.Tools.RemoveAt(checkedIndex - 1);
                checkedIndex--;
            }
        }

        private void RemoveAllToolsAfterCheckedItemInMenu()
        {
            PopupMenuTool popupMenu = MenuPopup;

            if (popupMenu == null || popupMenu.Tools == null || popupMenu.Tools.Count <= 1)
                return;

            // Walks backward from the end, skips tools that are not StateButtonTools, and stops at
            // the first checked one. For example, [x, y(checked), z, w] loses w and then z. With
            // nothing checked, the loop empties the menu.
            for (int i = popupMenu.Tools.Count - 1; i >= 0; i--)
            {
                StateButtonTool currentTool = popupMenu.Tools[i] as StateButtonTool;
                if (currentTool == null)
                    continue;

                if (currentTool.Checked)
                    break;

                RootWorkItem.UIExtensionSites[_toolbarExentsionSite].Remove(popupMenu.Tools[i]);
                 popupMenu.Tools[i].ToolClick -= toolStripItem_ToolClick;
                popupMenu.Tools.RemoveAt(i);
            }
        }

        private void toolStripItem_ToolClick(object sender, ToolClickEventArgs e)
        {
            if (!UiElementsExist())
                return;

            // The reported index comes from a key lookup in the toolbar popup, so handlers should
            // treat it as a toolbar position for GetMemento, SetMemento and CheckItem.
            if (this.ToolbarItemClicked != null)
                this.ToolbarItemClicked(this, new DataEventArgs<int>(this.ToolbarPopup.Tools.IndexOf(e.Tool.Key)));
        }

        private void UncheckAllItems()
        {
            if (!UiElementsExist())
                return;

            UncheckAllItems(this.ToolbarPopup.Tools);
            UncheckAllItems(this.MenuPopup.Tools);
        }

        /// <summary>
        /// Uses InitializeChecked, which sets the state without going through a user click; null
        /// collections are ignored.
        /// </summary>
        private static void UncheckAllItems(ToolsCollectionBase collection)
        {
            if (collection == null)
                return;

            foreach (ToolBase currentTool in collection)
            {
                StateButtonTool st = currentTool as StateButtonTool;
                if (st != null)
                    st.InitializeChecked(false);
            }
        }

        /// <summary>
        /// In special mode, a work item whose type already has a stored memento reuses that memento
        /// instead of asking the work item for new restoration information.
        /// </summary>
        private IMemento SpecialMementoAddProcessing(IMementoWorkItem workItem)
        {
            if (_specialMementoBehavior)
            {
                Type workItemType = workItem.GetType();

                if (_mementoMap.ContainsKey(workItemType))
                    return _mementoMap[workItemType];
            }

            return workItem.GetRestorationInformation();
        }

        /// <summary>
        /// Stores the memento under its WorkItemType, then retags every toolbar item of that type.
        /// This keeps all history entries for one type on the newest memento, which AddItem will
        /// also hand to later items of that type.
        /// </summary>
        private void SpecialMementoProcessing(IMemento memento)
        {
            if (_specialMementoBehavior)
            {
                _mementoMap[memento.WorkItemType] = memento;

                foreach (ToolBase tool in this.ToolbarPopup.Tools)
                {
                    IMemento currentMemento = tool.SharedProps.Tag as IMemento;
                    if (currentMemento != null && currentMemento.WorkItemType == memento.WorkItemType)
                        tool.SharedProps.Tag = memento;
                }
            }
        }
        #endregion
    }
}
