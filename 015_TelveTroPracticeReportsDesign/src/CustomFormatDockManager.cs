/*
 * Keeps a docking layout of two control panes in step with the current staff member's
 * custom-format navigator settings. RefreshColors paints the tabs, splitter and unpinned area,
 * plus the owning screen, from Office 2003 theme colors. ConfigureControlPanes restores the first
 * pane's flyout width, pinned width and pinned state from those settings. It then attaches
 * handlers that write later splitter drags and pin changes back into the same settings object, so
 * the settings hold the layout the user last left.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Settings.Client;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;

namespace TelveTro.Practice.Reports.Design
    {
    internal class CustomFormatDockManager
        {
        private readonly UltraDockManager _ultraDockManager;

        internal CustomFormatDockManager(UltraDockManager ultraDockManager)
            {
            _ultraDockManager = ultraDockManager;
            // Pane slide animation is off in a Terminal Services or Remote Desktop session and on
            // otherwise.
            _ultraDockManager.AnimationEnabled = !SystemInformation.TerminalServerSession;
            }

        internal void RefreshColors(CustomFormatScreen customFormatScreen)
            {
            //
            //  Reset the dock colors (to a theme-based setting)
            //
            AppearanceBase tabAppearance = _ultraDockManager.DefaultPaneSettings.TabAppearance;
            tabAppearance.BackColor = Office2003Colors.OutlookNavPaneCurrentGroupHeaderGradientLight;
            tabAppearance.BackColor2 = Office2003Colors.OutlookNavPaneCurrentGroupHeaderGradientDark;
            tabAppearance.BackGradientStyle = GradientStyle.Vertical;
            tabAppearance.BorderColor = Office2003Colors.OutlookNavPaneBorder;
            tabAppearance.ForeColor = Office2003Colors.OutlookNavPaneCurrentGroupHeaderForecolor;

            // One light menu-bar color is shared by the unpinned tab area, the splitter bar and
            // the screen itself, so they read as one background.
            Color color = Office2003Colors.MainMenuBarGradientLight;
            _ultraDockManager.UnpinnedTabAreaAppearance.BackColor = color;
            _ultraDockManager.SplitterBarAppearance.BackColor = color;
            customFormatScreen.BackColor = color;
            }

        internal void ConfigureControlPanes()
            {
            // Both indexes must exist; with fewer than two control panes this throws before any
            // handler is touched.
            DockableControlPane pane0 = _ultraDockManager.ControlPanes[0];
            DockableControlPane pane1 = _ultraDockManager.ControlPanes[1];

            // Remove the handlers to avoid confusion while the panes are being configured
            _ultraDockManager.AfterSplitterDrag -= UltraDockManager_AfterSplitterDrag;
            pane0.SubObjectPropChanged -= ControlPane_SubObjectPropChanged;
            pane1.SubObjectPropChanged -= ControlPane_SubObjectPropChanged;

            // The handlers are off here because the assignments below would otherwise raise them
            // and write into the very settings being read. Detaching before attaching also keeps
            // one subscription per event across repeated calls.
            NavigatorSettings navigatorSettings = ClientSettings.Instance.CurrentStaffSettings.SetupReportSettings.CustomFormatSettings;
            // A stored width of zero means nothing was saved, so the pane keeps its size. Only the
            // width is replaced: a stored 250 on a 180x400 flyout gives 250x400.
            if (navigatorSettings.FlyoutWidth != 0) pane0.FlyoutSize = new Size(navigatorSettings.FlyoutWidth, pane0.FlyoutSize.Height);
            if (navigatorSettings.PinnedWidth != 0) pane0.DockAreaPane.Size = new Size(navigatorSettings.PinnedWidth, pane0.DockAreaPane.Size.Height);
            pane0.Pinned = navigatorSettings.Pinned;

            // Reinstate the handlers after the panes have been configured
            _ultraDockManager.AfterSplitterDrag += UltraDockManager_AfterSplitterDrag;
            pane0.SubObjectPropChanged += ControlPane_SubObjectPropChanged;
            pane1.SubObjectPropChanged += ControlPane_SubObjectPropChanged;
            }

        /// <summary>
        /// Persists widths after a splitter drag, looking only at the first pane in the event. The
        /// first control pane stores its flyout width, and the first dock area stores its pinned
        /// width. An empty event or any other pane changes nothing.
        /// </summary>
        private void UltraDockManager_AfterSplitterDrag(object sender, PanesEventArgs e)
            {
            if (e.Panes.Length == 0)
                return;

            var dockableControlPane = e.Panes[0] as DockableControlPane;
            if (dockableControlPane != null)
                {
                // Width of this..
                if (dockableControlPane.Equals(_ultraDockManager.ControlPanes[0]))
                    {
                    NavigatorSettings navigatorSettings = ClientSettings.Instance.CurrentStaffSettings.SetupReportSettings.CustomFormatSettings;
                    navigatorSettings.FlyoutWidth = dockableControlPane.FlyoutSize.Width;
                    }
                }
            else
                {
                var dockAreaPane = e.Panes[0] as DockAreaPane;
                if (dockAreaPane != null && dockAreaPane.Equals(_ultraDockManager.DockAreas[0]))
                    {
                    NavigatorSettings navigatorSettings = ClientSettings.Instance.CurrentStaffSettings.SetupReportSettings.CustomFormatSettings;
                    navigatorSettings.PinnedWidth = dockAreaPane.Size.Width;
                    }
                }
            }

        /// <summary>
        /// Saves only the Pinned property of the first control pane. The second pane is subscribed
        /// too, but its changes and all other properties pass through with no effect.
        /// </summary>
        private void ControlPane_SubObjectPropChanged(PropChangeInfo propChange)
            {
            var dockableControlPane = propChange.Source as DockableControlPane;
            if (dockableControlPane != null)
                if ((PropertyIds) propChange.PropId == PropertyIds.Pinned)
                    {
                    if (dockableControlPane.Equals(_ultraDockManager.ControlPanes[0]))
                        {
                        NavigatorSettings navigatorSettings = ClientSettings.Instance.CurrentStaffSettings.SetupReportSettings.CustomFormatSettings;
                        navigatorSettings.Pinned = dockableControlPane.Pinned;
                        }
                    }

            }
        }
    }
