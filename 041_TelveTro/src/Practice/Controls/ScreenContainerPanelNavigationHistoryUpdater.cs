/*
 * Connects an Infragistics toolbar manager to a ScreenContainerPanel's back/forward navigation
 * history. Tool keys are translated into panel actions by GetToolAction, which serves the
 * ToolClick handler, the main back and forward drop-down buttons and HasToolKeyAction.
 * InitializeNavigationButtons wires these events once and then syncs the menus.
 * UpdateNavigationHistoryButtons must be called again whenever the history changes: it fills the
 * back and forward popup menus with screen titles and enables the toolbar buttons only when the
 * matching history is non-empty. A request to move further than the history allows is ignored.
 */
using System;
using System.Linq;
using Infragistics.Win.UltraWinToolbars;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Controls;
using Infragistics.Win.Misc;
using System.Windows.Forms;
using Strings = TelveTro.Practice.Resources.Strings;
using TelveTro.Practice.Images;

namespace TelveTro.Practice.Controls
{
    public static class ScreenContainerPanelNavigationHistoryUpdater
    {
        /// <summary>
        /// Returns null for any unknown key, and both PerformClick and HasToolKeyAction rely on
        /// that. A numeric suffix gives the number of steps, so "ViewGoToForward4" moves forward
        /// four screens. The menu key, the plain key and suffix 1 all move a single step. The
        /// refreshedCurrentScreen callback is captured only by the refresh action.
        /// </summary>
        static Action<ScreenContainerPanel> GetToolAction(string toolKey, Func<bool> refreshedCurrentScreen = null)
        {
            switch (toolKey)
            {
                case "ViewGoToBackMenu":
                case "ViewGoToBack":
                case "ViewGoToBack1":
                    return panel => panel.GoToBack(1);

                case "ViewGoToBack2":
                    return panel => panel.GoToBack(2);

                case "ViewGoToBack3":
                    return panel => panel.GoToBack(3);
                    
                case "ViewGoToBack4":
                    return panel => panel.GoToBack(4);

                case "ViewGoToBack5":
                    return panel => panel.GoToBack(5);

                case "ViewGoToBack6":
                    return panel => panel.GoToBack(6);

                case "ViewGoToBack7":
                    return panel => panel.GoToBack(7);

                case "ViewGoToBack8":
                    return panel => panel.GoToBack(8);

                case "ViewGoToBack9":
                    return panel => panel.GoToBack(9);

                case "ViewGoToBack10":
                    return panel => panel.GoToBack(10);

                case "ViewGoToForwardMenu":
                case "ViewGoToForward":
                case "ViewGoToForward1":
                    return panel => panel.GoToForward(1);

                case "ViewGoToForward2":
                    return panel => panel.GoToForward(2);

                case "ViewGoToForward3":
                    return panel => panel.GoToForward(3);

                case "ViewGoToForward4":
                    return panel => panel.GoToForward(4);

                case "ViewGoToForward5":
                    return panel => panel.GoToForward(5);

                case "ViewGoToForward6":
                    return panel => panel.GoToForward(6);

                case "ViewGoToForward7":
                    return panel => panel.GoToForward(7);

                case "ViewGoToForward8":
                    return panel => panel.GoToForward(8);

                case "ViewGoToForward9":
                    return panel => panel.GoToForward(9);

                case "ViewGoToForward10":
                    return panel => panel.GoToForward(10);

                case "ViewGoToRefresh":
                    return panel => panel.Refresh(refreshedCurrentScreen);

                default:
                    return null;
            }
        }

        static void GoToBack(this ScreenContainerPanel screenContainerPanel, int howMany)
        {
            // Example: with two back entries, GoToBack(3) does nothing instead of calling Back.
            if(screenContainerPanel.BackHistory.Count >= howMany)
                screenContainerPanel.Back(howMany);
        }

        static void GoToForward(this ScreenContainerPanel screenContainerPanel, int howMany)
        {
            if (screenContainerPanel.ForwardHistory.Count >= howMany)
                screenContainerPanel.Forward(howMany);
        }

        static void Refresh(this ScreenContainerPanel screenContainerPanel, Func<bool> refreshedCurrentScreen = null)
        {
            // The callback gets the first chance to refresh; a true result means refreshing is
            // done. If the callback is null or returns false, RefreshData runs on the current
            // screen, but only when it is an ApplicationScreenBase.
            if (refreshedCurrentScreen == null || !refreshedCurrentScreen())
            {
                var screenBase = screenContainerPanel.CurrentScreen as ApplicationScreenBase;
                if (screenBase != null)
                    screenBase.RefreshData();
            }
        }

        static string[] GetHistoryCaptions(HistoryItemCollection history)
        {
            // Titles keep the collection's order, so popup item i shows history entry i.
            return history.Cast<HistoryItem>()
                .Select(historyItem => historyItem.ScreenTitle)
                .ToArray();
        }

        /// <summary>
        /// The popup menu has a fixed set of tools. The first history.Count tools are shown with
        /// captions, and the rest are hidden and disabled. Example: 10 tools and 3 entries leaves
        /// tools 0 to 2 visible and tools 3 to 9 hidden. Entries beyond the tool count are never
        /// shown. A null menu is ignored.
        /// </summary>
        static void UpdateHistory(PopupMenuTool popupMenu, HistoryItemCollection history)
        {
            if(popupMenu != null)
            {
                var subitems = GetHistoryCaptions(history);
                var items = popupMenu.Tools;

                popupMenu.SharedProps.Enabled = history.Count > 0;

                for (int i = 0; i < items.Count; i++)
                {
                    var itemProps = items[i].SharedProps;
                    var itemUsed = i < subitems.Length;

                    itemProps.Visible = itemUsed;
                    itemProps.Enabled = itemUsed;
                    if(itemUsed)
                        itemProps.Caption = subitems[i];
                }
            }
        }

        static void PerformClick(this ScreenContainerPanel containerPanel, string toolKey, Func<bool> refreshedCurrentScreen = null)
        {
            // An unknown key gives a null action, so the click does nothing.
            var action = GetToolAction(toolKey, refreshedCurrentScreen);
            action?.Invoke(containerPanel);
        }

        public static bool HasToolKeyAction(string toolKey)
        {
            return GetToolAction(toolKey) != null;
        }

        public static void InitializeNavigationButtons(this UltraToolbarsManager toolBarsManager, ScreenContainerPanel containerPanel, Func<bool> refreshedCurrentScreen = null)
        {
            // Every tool click on the manager passes through the key mapping; keys that are not
            // navigation keys do nothing.
            toolBarsManager.ToolClick += (senderObj, eventArgs) => PerformClick(containerPanel, eventArgs.Tool.Key, refreshedCurrentScreen);

            var backButton = toolBarsManager.Tools["ViewGoToBackMainToolBar"].Control as UltraDropDownButton;
            if (backButton != null)
            {
                // The popup item key is read once here; the main button performs that key's
                // action, and later changes to PopupItemKey are not picked up.
                var backButtonActionKey = backButton.PopupItemKey;
                backButton.Click += (sender, args) => PerformClick(containerPanel, backButtonActionKey, refreshedCurrentScreen);
                backButton.Appearance.Image = Loader.LoadImage("ViewGoToBack", TelveTro.Common.ResourceLoader.ImageTypes.Default);
            }

            var forwardButton = toolBarsManager.Tools["ViewGoToForwardMainToolBar"].Control as UltraDropDownButton;
            if (forwardButton != null)
            {
                var forwardButtonActionKey = forwardButton.PopupItemKey;
                forwardButton.Click += (sender, args) => PerformClick(containerPanel, forwardButtonActionKey, refreshedCurrentScreen);
                forwardButton.Appearance.Image = Loader.LoadImage("ViewGoToForward", TelveTro.Common.ResourceLoader.ImageTypes.Default);
            }

            var refreshButton = toolBarsManager.Tools["ViewGoToRefresh"];
            refreshButton.SharedProps.AppearancesSmall.Appearance.Image = Loader.LoadImage("ViewGoToRefresh", TelveTro.Common.ResourceLoader.ImageTypes.Default);

            // Syncs the menus and button states with the panel's current history straight after
            // wiring.
            toolBarsManager.UpdateNavigationHistoryButtons(containerPanel);
        }

        public static void UpdateNavigationHistoryButtons(this UltraToolbarsManager toolBarsManager, ScreenContainerPanel screenContainerPanel)
        {
            // The cast requires the tool to be a PopupMenuTool. The menu's enabled state is then
            // copied to both the toolbar tool and its hosted control, so the main button greys out
            // when the history is empty.
            var menuTool = (PopupMenuTool) toolBarsManager.Tools["ViewGoToBackMenu"];
            UpdateHistory(menuTool, screenContainerPanel.BackHistory);
            toolBarsManager.Tools["ViewGoToBackMainToolBar"].SharedProps.Enabled = menuTool.SharedProps.Enabled;
            toolBarsManager.Tools["ViewGoToBackMainToolBar"].Control.Enabled = menuTool.SharedProps.Enabled;

            menuTool = (PopupMenuTool) toolBarsManager.Tools["ViewGoToForwardMenu"];
            UpdateHistory(menuTool, screenContainerPanel.ForwardHistory);
            toolBarsManager.Tools["ViewGoToForwardMainToolBar"].SharedProps.Enabled = menuTool.SharedProps.Enabled;
            toolBarsManager.Tools["ViewGoToForwardMainToolBar"].Control.Enabled = menuTool.SharedProps.Enabled;
        }
    }
}
