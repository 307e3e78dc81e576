/*
 * Hosts portlets inside an Infragistics UltraDockManager and saves or restores their layout as
 * rows of one DataSet table. Serialize walks the dock areas recursively and writes one row for
 * each dock area, group pane, control pane and portlet. Each row gets a fresh GUID in DataSetThis
 * and its parent's GUID in DataSetParent. Deserialize rebuilds the same tree by looking up child
 * rows by parent GUID. The add-portlet context menu opens a selection dialog, then removes
 * unchecked portlets and places newly checked ones, while RemovePortlet and the pane close button
 * tear portlets down. The Portlets list, the dock manager's panes and the PortletName field are
 * shared by all these paths and must stay in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Setup;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;
using JetBrains.Annotations;

namespace TelveTro.Common.Dashboard
{
    /// <summary>
    /// This is the dashboard screen for infolets. This uses infragistics docking technology
    /// to create a really nice dashboard interface.
    /// </summary>
    public class DashboardControl : ApplicationScreenBase
    {
        /// <summary>
        /// Designer-created dock manager, unpinned tab areas and auto-hide control, all wired in
        /// InitializeComponent. The tab areas and the auto-hide control are owned by dockManager.
        /// </summary>
        protected UltraDockManager dockManager;
        protected UnpinnedTabArea _PracticeScreenBaseUnpinnedTabAreaLeft;
        protected UnpinnedTabArea _PracticeScreenBaseUnpinnedTabAreaRight;
        protected UnpinnedTabArea _PracticeScreenBaseUnpinnedTabAreaTop;
        protected UnpinnedTabArea _PracticeScreenBaseUnpinnedTabAreaBottom;
        protected AutoHideControl _PracticeScreenBaseAutoHideControl;
        private IContainer components;
        protected ContextMenu contextMenu;
        private MenuItem menuItemAddPortlet;
        /// <summary>
        /// Backing field for Dashboard. Dispose clears it directly, which bypasses the setter's
        /// null check.
        /// </summary>
        private DashboardScreenBaseCore _dashboard;

        /// <summary>
        /// GetAvailablePortlets calls this with each display name, and a true answer hides that
        /// entry from the add-portlet dialog. When it is unset, nothing is hidden.
        /// </summary>
        public IsCustomPortletInternalDisplayNameDelegate IsCustomPortletInternalDisplayName { private get; set; }

        /// <summary>
        /// Hidden from the property grid and from designer serialization, so the value can only be
        /// set from code.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]

        public virtual string UserPreferenceTableSerializationColumnName
        {
            get { return _userPreferenceTableSerailizationColumnName; }
            set { _userPreferenceTableSerailizationColumnName = value; }
        }

        #region DataSetStrings Class

        /// <summary>
        /// Table and column names of the layout table. The methods below write the same names as
        /// string literals, so renaming a column means changing both places.
        /// </summary>
        internal class DataSetStrings : SerializationStrings
        {
            public const string TableName = "DashboardElement";
            public const string Index = "Index";
            public const string DockedLocation = "DockedLocation";
            public const string ChildPaneStyle = "ChildPaneStyle";
            public const string Height = "Height";
            public const string Width = "Width";
            public const string Name = "Name";
            public const string ClassName = "ClassName";
            public const string PortletState = "InfoletState";
        }

        #endregion

        /// <summary>
        /// A DataSet that already has the DashboardElement table keeps it and its rows. Repeated
        /// Serialize calls therefore append more rows instead of replacing them.
        /// </summary>
        private static void InitializeDataSet(DataSet dataSet)
        {
            if (dataSet.Tables.Contains("DashboardElement"))
            {
                return;
            }

            AddDockableGroupPaneTable(dataSet);
        }

        private static void AddDockableGroupPaneTable(DataSet dataSet)
        {
            // Every element type shares this one table, and columns a type does not use stay
            // DBNull. DataSetThis and DataSetParent hold GUID strings and form the tree that
            // FindChildRow and FindChildRows follow.
            var table = dataSet.Tables.Add("DashboardElement");

            table.Columns.Add("DataSetThis"); // This row's Guid (unique id for this row)
            table.Columns.Add("DataSetParent"); // The parent row's Guid for linking.

            table.Columns.Add("Type");
            table.Columns.Add("ClassName");

            table.Columns.Add("Width", typeof(int));
            table.Columns.Add("Height", typeof(int));

            table.Columns.Add("DockedLocation", typeof(int)); // Docked location used for DockableAreaPane.
            table.Columns.Add("ChildPaneStyle", typeof(int)); // Child pane style used for DockableAreaPane and DockableGroupPane.

            table.Columns.Add("Index", typeof(int));

            //Added so that portlets can retain their states.
            table.Columns.Add("Name");
            // Holds the string the portlet returns from its State property. DeserializePortlet
            // applies it back.
            table.Columns.Add("InfoletState");
        }

        /// <summary>
        /// Writes a leaf row under the control pane row. ClassName is the short type name without a
        /// namespace, which CreatePortlet(string) later matches against the portlet types
        /// registered for the current DashboardContext.
        /// </summary>
        private void SerializePortlet(IPortlet portlet, DataSet dataSet, string dataSetParent)
        {
            DataRow portletRow = dataSet.Tables["DashboardElement"].NewRow();

            portletRow["DataSetThis"] = Guid.NewGuid().ToString();
            portletRow["DataSetParent"] = dataSetParent;

            portletRow["Type"] = "Portlet";
            portletRow["ClassName"] = portlet.GetType().Name;
            // Name holds the caption text, which serves as a fallback for rows written without a
            // ClassName.
            portletRow["Name"] = TelveTro.Common.Dashboard.Portlets.Instance.GetCaptionText(this.DashboardContext, portlet);

            var portletState = portlet.State;
            portletRow["InfoletState"] = portletState;

            dataSet.Tables["DashboardElement"].Rows.Add(portletRow);
        }


        /// <summary>
        /// Maps a saved caption to a portlet class name for rows that have no usable ClassName. An
        /// unknown caption is logged and yields an empty string, which CreatePortlet(string)
        /// rejects with an ArgumentException. Matching is exact and case-sensitive, so "tasks" does
        /// not map to TaskSummary.
        /// </summary>
        private static string GetClassName(string name)
        {
            switch (name)
            {
                case "FileCabinet Documents":
                    return "FileCabinetPortlet";
                case "Calendar":
                    return "CalendarSummary";
                case "Mail":
                    return "MailSummary";
                case "Tasks":
                    return "TaskSummary";
                case "Staff Locator":
                    return "StaffInOut";
                case "A/R Recap PTD":
                    return "AccountsReceivableRecapPortlet";
                case "Billing Summary PTD":
                    return "BillingSummaryPortlet";
                case "Five Year History":
                    return "HistoryPortlet";
                case "Key Totals":
                    return "KeyTotalsPortlet";
                case "WIP Recap PTD":
                    return "WipRecapPortlet";
                case "Staff Summary PTD":
                    return "StaffSummaryPortlet";
                case "Client Information":
                    return "ClientInformationPortlet";
                case "Emails":
                    return "ClientEmailSummaryPortlet";
                case "Solutions":
                    return "ClientLinksPortlet";
                case "Time By Activity":
                    return "TimeByActivity";
                case "Time Recap":
                    return "TimeRecap";
                default:
                    Logger.Warning("Could not find class name for portlet " + name + ".");
                    return string.Empty;
            }
        }

        /// <summary>
        /// Recreates a portlet from its row and binds it to parentPane. The class name comes from
        /// the ClassName column when that is present and non-empty, and otherwise from the Name
        /// caption via GetClassName. When no portlet can be created, it logs and returns null, and
        /// DeserializeDockableControlPane then drops the pane.
        /// </summary>
        private IPortlet DeserializePortlet(DataRow row, DockableControlPane parentPane)
        {
            IPortlet portlet;
            // The column check must come first, because reading a missing column throws.
            if (!(row.Table.Columns.Contains("ClassName"))
                || row.IsNull("ClassName")
                || ((string)row["ClassName"]).Length == 0)
            {
                portlet = CreatePortlet(GetClassName((string)row["Name"]));
            }
            else if (!row.IsNull("ClassName"))
            {
                portlet = CreatePortlet((string)row["ClassName"]);
            }
            else
            {
                Logger.Warning("Could not deserialize portlet.");
                return null;
            }

            if (portlet != null)
            {
                portlet.Dashboard = Dashboard;
                portlet.Pane = parentPane;
                // The registry caption is set first. If CreateMultiplePortlets has just filled
                // PortletName, that value then overrides the pane text for this one portlet.
                parentPane.Text = TelveTro.Common.Dashboard.Portlets.Instance.GetCaptionText(DashboardContext, portlet);
                portlet.CaptionTextRoot = TelveTro.Common.Dashboard.Portlets.Instance.GetCaptionText(DashboardContext, portlet);
                // The portlet takes the pane's saved size before it is docked.
                portlet.Size = parentPane.Size;
                if (PortletName != string.Empty)
                {
                    parentPane.Text = PortletName;
                }
                Portlets.Add(portlet);

                // State is set only after the portlet is in Portlets and has its pane. The
                // portlet may rely on both when it applies its state. A row with a null
                // InfoletState has no state to apply.
                if (row["InfoletState"] != DBNull.Value)
                {
                    portlet.State = (string)row["InfoletState"];
                }
                // Cleared so that the next portlet does not inherit this caption.
                PortletName = string.Empty;
                // Raised only after the portlet is listed and its state has been applied.
                OnAddedPortlet(new PortletSelectionChangeEventArgs(portlet));
            }
            else
            {
                Logger.Warning("Could not instanciate portlet: " + (string)row["Name"]);

                return null;
            }

            return portlet;
        }

        /// <summary>
        /// Writes the control pane's size and then its portlet as a child row. For a null pane or
        /// DataSet, or a missing parent id, the guard logs and writes nothing.
        /// </summary>
        private void SerializeDockableControlPane(DockableControlPane pane, DataSet dataSet, string dataSetParent)
        {
            if (pane == null || dataSet == null || dataSetParent == null || dataSetParent.Length == 0)
            {
                Logger.Info("Could not serialize dashboard: invalid arguments");
                return;
            }

            DataRow dcpRow = dataSet.Tables["DashboardElement"].NewRow();

            dcpRow["DataSetThis"] = Guid.NewGuid().ToString();
            dcpRow["DataSetParent"] = dataSetParent;

            dcpRow["Type"] = "DockableControlPane";

            dcpRow["Width"] = pane.Size.Width;
            dcpRow["Height"] = pane.Size.Height;

            dataSet.Tables["DashboardElement"].Rows.Add(dcpRow);

            // The pane's control is written as a portlet, so a control pane row written here has
            // one child row, which is the one FindChildRow returns.
            SerializePortlet(pane.Control as IPortlet, dataSet, (string)dcpRow["DataSetThis"]);
        }

        /// <summary>
        /// Scans the table and returns the first row whose parent is dataSetParent, or null when
        /// none matches. Control panes use it because each has a single portlet child.
        /// </summary>
        private static DataRow FindChildRow(DataSet dataSet, string dataSetParent)
        {
            foreach (DataRow row in dataSet.Tables["DashboardElement"].Rows)
            {
                if ((string)row["DataSetParent"] == dataSetParent)
                {
                    return row;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns every row whose parent is dataSetParent, in table order. That is the order the
        /// rows were serialized, and so the original pane order. Each call scans the whole table,
        /// so restoring n rows costs on the order of n squared comparisons.
        /// </summary>
        private static ArrayList FindChildRows(DataSet dataSet, string dataSetParent)
        {
            var retval = new ArrayList();
            foreach (DataRow row in dataSet.Tables["DashboardElement"].Rows)
            {
                if ((string)row["DataSetParent"] == dataSetParent)
                {
                    retval.Add(row);
                }
            }

            return retval;
        }

        /// <summary>
        /// Builds a control pane from its saved size, applies the shared caption styling and fills
        /// it with the portlet from its single child row. It returns null when the portlet cannot
        /// be created, so the enclosing group or dock area leaves the pane out.
        /// </summary>
        private DockableControlPane DeserializeDockableControlPane(DataSet dataSet, DataRow row)
        {
            var dcp = new DockableControlPane();
            ApplySettings(dcp);

            dcp.Size = new Size((int)row["Width"], (int)row["Height"]);

            // The pane must exist before it gets its control, because DeserializePortlet sets
            // portlet.Pane and the pane caption from it.
            IPortlet portlet = DeserializePortlet(FindChildRow(dataSet, (string)row["DataSetThis"]), dcp);
            if (portlet == null)
            {
                return null;
            }

            dcp.Control = portlet as Control;

            return dcp;
        }

        /// <summary>
        /// Restores the group's child pane style and size, then its children in saved order.
        /// Children that fail to deserialize are not added to the group. Neither are nested dock
        /// areas, which DeserializePane adds straight to the dock manager.
        /// </summary>
        private DockableGroupPane DeserializeDockableGroupPane(DataSet dataSet, DataRow row)
        {
            var dgp = new DockableGroupPane();

            // The int stored by SerializeDockableGroupPane is turned back into the enum.
            // Enum.ToObject accepts any integer, even one that names no member.
            dgp.ChildPaneStyle = (ChildPaneStyle)Enum.ToObject(typeof(ChildPaneStyle), row["ChildPaneStyle"]);
            dgp.Size = new Size((int)row["Width"], (int)row["Height"]);

            foreach (DataRow childRow in FindChildRows(dataSet, (string)row["DataSetThis"]))
            {
                DockablePaneBase childPane = DeserializePane(dataSet, childRow);

                if (childPane != null)
                {
                    dgp.Panes.Add(childPane);
                }
            }

            return dgp;
        }

        private DockAreaPane DeserializeDockAreaPane(DataSet dataSet, DataRow row)
        {
            // DockedLocation, Width, Height and ChildPaneStyle are unboxed as int, so the row must
            // carry all of them, as rows written by SerializeDockAreaPane do.
            int dockedLocationInt = (int)row["DockedLocation"];
            var dockedLocation = (DockedLocation)Enum.ToObject(typeof(DockedLocation), dockedLocationInt);
            var dap = new DockAreaPane(dockedLocation);

            dap.Size = new Size((int)row["Width"], (int)row["Height"]);
            dap.ChildPaneStyle = (ChildPaneStyle)Enum.ToObject(typeof(ChildPaneStyle), row["ChildPaneStyle"]);
            

            // Each child row is rebuilt through DeserializePane and appended in order. Children
            // that come back null are skipped.
            foreach (DataRow childRow in FindChildRows(dataSet, (string)row["DataSetThis"]))
            {
                DockablePaneBase childPane = DeserializePane(dataSet, childRow);

                if (childPane != null)
                {
                    dap.Panes.Add(childPane);
                }
            }

            return dap;
        }

        /// <summary>
        /// Writes the group row before its children so that the children can name its GUID as their
        /// parent. It then recurses through SerializePane for each child in pane order.
        /// </summary>
        private void SerializeDockableGroupPane(DockableGroupPane pane, DataSet dataSet, string dataSetParent)
        {
            DataRow dgpRow = dataSet.Tables["DashboardElement"].NewRow();

            dgpRow["Width"] = pane.Size.Width;
            dgpRow["Height"] = pane.Size.Height;

            string childGuid = Guid.NewGuid().ToString();
            dgpRow["DataSetThis"] = childGuid;
            dgpRow["DataSetParent"] = dataSetParent;

            dgpRow["Type"] = "DockableGroupPane";

            dgpRow["Width"] = pane.Size.Width;
            dgpRow["Height"] = pane.Size.Height;
            dgpRow["ChildPaneStyle"] = (int)pane.ChildPaneStyle;
            dgpRow["Index"] = pane.Index;

            dataSet.Tables["DashboardElement"].Rows.Add(dgpRow);

            foreach (DockablePaneBase childPane in pane.Panes)
            {
                SerializePane(dataSet, childPane, (string)dgpRow["DataSetThis"]);
            }
        }

        /// <summary>
        /// Dispatches on the pane's runtime type. Pane types other than the three tested here write
        /// nothing.
        /// </summary>
        private void SerializePane(DataSet dataSet, DockablePaneBase pane, string dataSetParent)
        {
            if (pane is DockableControlPane)
            {
                SerializeDockableControlPane((DockableControlPane)pane, dataSet, dataSetParent);
            }
            else if (pane is DockAreaPane)
            {
                SerializeDockAreaPane((DockAreaPane)pane, dataSet, dataSetParent);
            }
            else if (pane is DockableGroupPane)
            {
                SerializeDockableGroupPane((DockableGroupPane)pane, dataSet, dataSetParent);
            }
        }

        /// <summary>
        /// Inverse of SerializePane, keyed on the Type column. A DockAreaPane row is added directly
        /// to dockManager.DockAreas and null is returned, so callers that add to a parent pane skip
        /// it. Unknown types are traced and also yield null.
        /// </summary>
        private DockablePaneBase DeserializePane(DataSet dataSet, DataRow row)
        {
            DockablePaneBase retval = null;
            if ((string)row["Type"] == "DockableControlPane")
            {
                retval = DeserializeDockableControlPane(dataSet, row);
            }
            else if ((string)row["Type"] == "DockAreaPane")
            {
                dockManager.DockAreas.Add(DeserializeDockAreaPane(dataSet, row));
            }
            else if ((string)row["Type"] == "DockableGroupPane")
            {
                retval = DeserializeDockableGroupPane(dataSet, row);
            }
            else
            {
                Trace.WriteLine("Don't know how to deserialize: " + (string)row["Type"]);
            }
            return retval;
        }

        /// <summary>
        /// Writes the dock area row with its side, size, child style and index, then writes its
        /// children beneath it. It always returns true.
        /// </summary>
        private bool SerializeDockAreaPane(DockAreaPane pane, DataSet dataSet, string dataSetParent)
        {
            DataRow row = dataSet.Tables["DashboardElement"].NewRow();

            row["Type"] = "DockAreaPane";

            string guid = Guid.NewGuid().ToString();
            row["DataSetThis"] = guid;
            row["DataSetParent"] = dataSetParent;

            row["DockedLocation"] = (int)pane.DockedLocation;

            row["Width"] = pane.Size.Width;
            row["Height"] = pane.Size.Height;

            row["ChildPaneStyle"] = (int)pane.ChildPaneStyle;
            row["Index"] = pane.Index;

            dataSet.Tables["DashboardElement"].Rows.Add(row);

            foreach (DockablePaneBase childPane in pane.Panes)
            {
                SerializePane(dataSet, childPane, (string)row["DataSetThis"]);
            }

            return true;
        }

        /// <summary>
        /// Writes all dock areas under a fresh parent GUID that is neither stored nor returned.
        /// Only Deserialize(DataSet), which ignores the parent, can therefore read this layout
        /// back. It always returns true.
        /// </summary>
        public bool Serialize(DataSet dataSet)
        {
            InitializeDataSet(dataSet);

            string parentGuid = Guid.NewGuid().ToString();

            foreach (DockablePaneBase pane in dockManager.DockAreas)
            {
                SerializePane(dataSet, pane, parentGuid);
            }

            return true;
        }

        /// <summary>
        /// Same as Serialize(DataSet), but every dock area row is parented under parentGuid.
        /// Several layouts can then share one table and be told apart by Deserialize(DataSet,
        /// Guid).
        /// </summary>
        public bool Serialize(DataSet dataSet, Guid parentGuid)
        {
            InitializeDataSet(dataSet);

            string parentGuidString = parentGuid.ToString();

            foreach (DockablePaneBase pane in dockManager.DockAreas)
            {
                SerializePane(dataSet, pane, parentGuidString);
            }

            return true;
        }

        /// <summary>
        /// Returns false when the table is missing or empty. Otherwise it appends every
        /// DockAreaPane row in the table to the dock manager, whatever its parent, and returns true
        /// even when no such row exists. Existing dock areas are not cleared first.
        /// </summary>
        public bool Deserialize(DataSet dataSet)
        {
            if (!dataSet.Tables.Contains("DashboardElement")      ||
                dataSet.Tables["DashboardElement"].Rows         == null ||
                dataSet.Tables["DashboardElement"].Rows.Count   == 0)
            {
                return false;
            }

            // Only dock area rows are started from here. Group, control pane and portlet rows are
            // reached through their parent links rather than visited directly.
            foreach (DataRow row in dataSet.Tables["DashboardElement"].Rows)
            {
                if (row["Type"] != null && 
                    ((string)row["Type"]) == "DockAreaPane")
                {
                    dockManager.DockAreas.Add(DeserializeDockAreaPane(dataSet, row));
                }
            }

            return true;
        } 

        /// <summary>
        /// Like Deserialize(DataSet), but restores only the dock areas whose DataSetParent equals
        /// tabGuid. Guid.ToString gives lowercase hex, and the case-insensitive compare also
        /// accepts ids stored in uppercase.
        /// </summary>
        public bool Deserialize(DataSet dataSet, Guid tabGuid)
        {
            if (!dataSet.Tables.Contains("DashboardElement") ||
                dataSet.Tables["DashboardElement"].Rows == null ||
                dataSet.Tables["DashboardElement"].Rows.Count == 0)
            {
                return false;
            }

            foreach (DataRow row in dataSet.Tables["DashboardElement"].Rows)
            {
                if (row["Type"] != null &&
                    ((string) row["Type"]) == "DockAreaPane" &&
                    ((string) row["DataSetParent"]).Equals(tabGuid.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    dockManager.DockAreas.Add(DeserializeDockAreaPane(dataSet, row));
                }
            }

            return true;
        }

        /// <summary>
        /// Creates a instance of DashboardControl, initializes our components, and sets the caption
        /// of the ContextMenu's add portlet menuitem.
        /// </summary>
        public DashboardControl()
        {
            InitializeComponent();
            menuItemAddPortlet.Text = DashboardStrings.DashboardControl_SelectPortlets;
            // The caption button filter is installed as the creation filter before any panes
            // exist, so it takes part in building every pane's UI elements.
            dockManager.CreationFilter = new PaneCaptionButtonFilter();
        }

        /// <summary>
        /// Overridden without calling the base, so pressing F1 on the dashboard does not raise
        /// HelpRequested.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
        }

        /// <summary>
        /// Set at the end of Dispose so that a second call returns at once.
        /// </summary>
        private bool _disposed;

        #region Public Code

        /// <summary>
        /// Key passed to the portlet registry for every lookup of available portlets and captions.
        /// It stays "UNKNOWN" until the host sets DashboardContext.
        /// </summary>
        private string dashboardContext = "UNKNOWN";
        /// <summary>
        /// Caption handed from one step to the next. CreateMultiplePortlets and the add-portlet
        /// handler set it, and DeserializePortlet and PlacePortletOnDashboard read it.
        /// DeserializePortlet resets it to empty after use.
        /// </summary>
        private string PortletName = String.Empty;        
        private string _userPreferenceTableSerailizationColumnName = string.Empty;

        /// <summary>
        /// Gets the <see cref="dockManager"/> Control.
        /// </summary>
        /// <value>The <see cref="dockManager"/> Control.</value>
        public UltraDockManager DockManager
        {
            get
            {
                return dockManager;
            }
        }


        /// <summary>
        /// Set and returns the the keyword for this Dashboard Control.
        /// </summary>
        /// <value>The keyword for this Dasboard Control.</value>
        [DefaultValue("UNKNOWN"), Browsable(true)]
        public string DashboardContext
        {
            get
            {
                return dashboardContext;
            }
            set
            {
                dashboardContext = value;
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        /// <param name="disposing">
        /// if set to <c>true</c>, then release both managed and unmanaged resources; 
        /// <c>false</c>, releases only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Managed cleanup runs only on explicit disposal. The context menu, the dashboard
            // reference and the portlets' dock panes are released before the designer container
            // disposes dockManager and the other components.
            if (disposing)
            {
                if (contextMenu != null)
                {
                    contextMenu.Dispose();
                }
                contextMenu = null;
                _dashboard = null;

                // Panes are detached before the list is cleared, because ReleaseControlPanes finds
                // them through Portlets.
                ReleaseControlPanes(dockManager, Portlets);
                Portlets.Clear();

                if (components != null)
                {
                    components.Dispose();
                }
            }

            _disposed = true;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Detaches portlet panes from the dock manager. If every control pane belongs to a listed
        /// portlet, the whole collection is cleared in one call; otherwise only the portlets' own
        /// panes are removed and the rest stay. Nothing happens when either argument is null.
        /// </summary>
        private static void ReleaseControlPanes([CanBeNull] UltraDockManager manager, [CanBeNull] IEnumerable portlets)
        {
            if (manager != null && portlets != null)
            {
                if (manager.ControlPanes is { } controlPanes)
                {
                    DockableControlPane unused = null;

                    var usedPanes = new HashSet<DockableControlPane>();

                    // Every item in portlets must be a PortletBase, because the foreach cast
                    // throws otherwise.
                    foreach (PortletBase portlet in portlets)
                    {
                        usedPanes.Add(portlet.Pane);
                    }

                    // Stops at the first pane that has no owning portlet, since one such pane is
                    // enough to rule out clearing.
                    foreach (DockableControlPane pane in controlPanes)
                    {
                        if (!usedPanes.Contains(pane))
                        {
                            unused = pane;
                            break;
                        }
                    }

                    if (unused == null)
                    {
                        controlPanes.Clear();

                        return;
                    }

                    // Contains is checked first so that only panes still in the collection are
                    // removed.
                    foreach (PortletBase portlet in portlets)
                    {
                        if (controlPanes.Contains(portlet.Pane))
                        {
                            controlPanes.Remove(portlet.Pane);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Performs any tasks to make the screen translate-able (Useful for multiple languages in one client).
        /// </summary>
        public override void PerformTranslation()
        {
            // The menu caption is reset before the base translation runs.
            menuItemAddPortlet.Text = DashboardStrings.DashboardControl_SelectPortlets;

            base.PerformTranslation();

            //----------------------------------------------
            // Workaround the 'dockmanager is not translatable'
            // so we do it manually by resetting the text here
            //----------------------------------------------
            foreach (IPortlet portlet in Portlets)
            {
                //----------------------------------------------
                // Perform translation on this portlet
                //----------------------------------------------
                portlet.PerformTranslation();

                //----------------------------------------------
                // In the case of custom infolets, don't touch the titles
                //----------------------------------------------
                if (!portlet.UseCustomPortletTitle)
                {
                    //----------------------------------------------
                    // Translate the caption
                    //----------------------------------------------
                    var translatedTitle = TelveTro.Common.Dashboard.Portlets.Instance.GetCaptionText(DashboardContext, portlet.GetType().Name);
                    // The registry caption is looked up by type name, and each ampersand is
                    // doubled, the Windows Forms escape for a literal ampersand in caption text.
                    // For example, "P&L" becomes "P&&L".
                    translatedTitle = translatedTitle.Replace("&", "&&");

                    //----------------------------------------------
                    // Set the captions
                    //----------------------------------------------
                    portlet.Pane.Text = translatedTitle;
                }
                // This runs for custom-titled portlets too, so CaptionTextRoot always matches the
                // visible pane text after translation.
                portlet.CaptionTextRoot = portlet.Pane.Text;
            }
        }
        #endregion

        #region Private Code

        /// <summary>
        /// This method is required for the Windows Forms designer support, 
        /// do not alter this method's content with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dockManager = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            this._PracticeScreenBaseUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._PracticeScreenBaseUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._PracticeScreenBaseUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._PracticeScreenBaseUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._PracticeScreenBaseAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItemAddPortlet = new System.Windows.Forms.MenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager)).BeginInit();
            this.SuspendLayout();
            // 
            // dockManager
            // 
            this.dockManager.DefaultPaneSettings.AllowClose = Infragistics.Win.DefaultableBoolean.True;
            this.dockManager.DefaultPaneSettings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.True;
            this.dockManager.DefaultPaneSettings.AllowDockBottom = Infragistics.Win.DefaultableBoolean.False;
            this.dockManager.DefaultPaneSettings.AllowDockLeft = Infragistics.Win.DefaultableBoolean.True;
            this.dockManager.DefaultPaneSettings.AllowDockRight = Infragistics.Win.DefaultableBoolean.False;
            this.dockManager.DefaultPaneSettings.AllowDockTop = Infragistics.Win.DefaultableBoolean.False;
            this.dockManager.DefaultPaneSettings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
            this.dockManager.DefaultPaneSettings.AllowMaximize = Infragistics.Win.DefaultableBoolean.True;
            this.dockManager.DefaultPaneSettings.AllowMinimize = Infragistics.Win.DefaultableBoolean.True;
            this.dockManager.DefaultPaneSettings.AllowPin = Infragistics.Win.DefaultableBoolean.False;
            this.dockManager.DefaultPaneSettings.AllowResize = Infragistics.Win.DefaultableBoolean.True;
            this.dockManager.DefaultPaneSettings.BorderStylePane = Infragistics.Win.UIElementBorderStyle.Solid;
            this.dockManager.DefaultPaneSettings.DoubleClickAction = Infragistics.Win.UltraWinDock.PaneDoubleClickAction.MaximizeDock;
            this.dockManager.DefaultPaneSettings.PaddingBottom = 2;
            this.dockManager.DefaultPaneSettings.PaddingLeft = 2;
            this.dockManager.DefaultPaneSettings.PaddingRight = 2;
            this.dockManager.DefaultPaneSettings.PaddingTop = 2;
            this.dockManager.DragWindowStyle = Infragistics.Win.UltraWinDock.DragWindowStyle.Simple;
            this.dockManager.HostControl = this;
            this.dockManager.LayoutStyle = Infragistics.Win.UltraWinDock.DockAreaLayoutStyle.Flow;
            this.dockManager.ShowDisabledButtons = false;
            this.dockManager.ShowMaximizeButton = true;
            this.dockManager.ShowMinimizeButton = true;
            this.dockManager.ShowPinButton = false;
            this.dockManager.UseDefaultContextMenus = false;
            this.dockManager.MouseEnterElement += new Infragistics.Win.UIElementEventHandler(this.ultraDockManager1_MouseEnterElement);
            this.dockManager.MouseLeaveElement += new Infragistics.Win.UIElementEventHandler(this.ultraDockManager1_MouseLeaveElement);
            this.dockManager.AfterPaneButtonClick += new Infragistics.Win.UltraWinDock.PaneButtonEventHandler(this.dockManager_AfterPaneButtonClick);
            // 
            // _PracticeScreenBaseUnpinnedTabAreaLeft
            // 
            this._PracticeScreenBaseUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._PracticeScreenBaseUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._PracticeScreenBaseUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 0);
            this._PracticeScreenBaseUnpinnedTabAreaLeft.Name = "_PracticeScreenBaseUnpinnedTabAreaLeft";
            this._PracticeScreenBaseUnpinnedTabAreaLeft.Owner = this.dockManager;
            this._PracticeScreenBaseUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 110);
            this._PracticeScreenBaseUnpinnedTabAreaLeft.TabIndex = 0;
            // 
            // _PracticeScreenBaseUnpinnedTabAreaRight
            // 
            this._PracticeScreenBaseUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._PracticeScreenBaseUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._PracticeScreenBaseUnpinnedTabAreaRight.Location = new System.Drawing.Point(150, 0);
            this._PracticeScreenBaseUnpinnedTabAreaRight.Name = "_PracticeScreenBaseUnpinnedTabAreaRight";
            this._PracticeScreenBaseUnpinnedTabAreaRight.Owner = this.dockManager;
            this._PracticeScreenBaseUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 110);
            this._PracticeScreenBaseUnpinnedTabAreaRight.TabIndex = 1;
            // 
            // _PracticeScreenBaseUnpinnedTabAreaTop
            // 
            this._PracticeScreenBaseUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._PracticeScreenBaseUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._PracticeScreenBaseUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 0);
            this._PracticeScreenBaseUnpinnedTabAreaTop.Name = "_PracticeScreenBaseUnpinnedTabAreaTop";
            this._PracticeScreenBaseUnpinnedTabAreaTop.Owner = this.dockManager;
            this._PracticeScreenBaseUnpinnedTabAreaTop.Size = new System.Drawing.Size(150, 0);
            this._PracticeScreenBaseUnpinnedTabAreaTop.TabIndex = 2;
            // 
            // _PracticeScreenBaseUnpinnedTabAreaBottom
            // 
            this._PracticeScreenBaseUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._PracticeScreenBaseUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._PracticeScreenBaseUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 110);
            this._PracticeScreenBaseUnpinnedTabAreaBottom.Name = "_PracticeScreenBaseUnpinnedTabAreaBottom";
            this._PracticeScreenBaseUnpinnedTabAreaBottom.Owner = this.dockManager;
            this._PracticeScreenBaseUnpinnedTabAreaBottom.Size = new System.Drawing.Size(150, 0);
            this._PracticeScreenBaseUnpinnedTabAreaBottom.TabIndex = 3;
            // 
            // _PracticeScreenBaseAutoHideControl
            // 
            this._PracticeScreenBaseAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._PracticeScreenBaseAutoHideControl.Location = new System.Drawing.Point(0, 0);
            this._PracticeScreenBaseAutoHideControl.Name = "_PracticeScreenBaseAutoHideControl";
            this._PracticeScreenBaseAutoHideControl.Owner = this.dockManager;
            this._PracticeScreenBaseAutoHideControl.Size = new System.Drawing.Size(0, 0);
            this._PracticeScreenBaseAutoHideControl.TabIndex = 4;
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemAddPortlet});
            // 
            // menuItemAddPortlet
            // 
            this.menuItemAddPortlet.Index = 0;
            this.menuItemAddPortlet.Click += new System.EventHandler(this.menuItemAddPortlet_Click);
            // 
            // DashboardControl
            // 
            this.ContextMenu = this.contextMenu;
            this.Controls.Add(this._PracticeScreenBaseAutoHideControl);
            this.Controls.Add(this._PracticeScreenBaseUnpinnedTabAreaLeft);
            this.Controls.Add(this._PracticeScreenBaseUnpinnedTabAreaTop);
            this.Controls.Add(this._PracticeScreenBaseUnpinnedTabAreaBottom);
            this.Controls.Add(this._PracticeScreenBaseUnpinnedTabAreaRight);
            this.Name = "DashboardControl";
            this.Size = new System.Drawing.Size(150, 110);
            ((System.ComponentModel.ISupportInitialize)(this.dockManager)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Opens the add portlet window programmatically
        /// </summary>
        public void OpenAddPortlet()
        {
            // Runs the same flow as choosing the context menu item, including the modal dialog.
            menuItemAddPortlet_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Applies the settings.
        /// </summary>
        /// <param name="dcp">The DCP.</param>
        private static void ApplySettings(DockableControlPane dcp)
        {
            // Used for every control pane this class creates, whether restored or newly added.
            // Captions are bold 8 pt Tahoma in the active caption text color, with an underline
            // added while hot-tracked.
            dcp.Settings.CaptionAppearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.True;
            dcp.Settings.CaptionAppearance.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            dcp.Settings.CaptionAppearance.FontData.Name = "Tahoma";
            dcp.Settings.CaptionAppearance.FontData.SizeInPoints = Single.Parse("8");
            dcp.Settings.HotTrackingCaptionAppearance.FontData.Name = "Tahoma";
            dcp.Settings.HotTrackingCaptionAppearance.FontData.SizeInPoints = Single.Parse("8");
            dcp.Settings.HotTrackingCaptionAppearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.True;
            dcp.Settings.HotTrackingCaptionAppearance.FontData.Underline = Infragistics.Win.DefaultableBoolean.True;
            dcp.Settings.HotTrackingCaptionAppearance.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
        }

        /// <summary>
        /// Creates a specific portlet.
        /// </summary>
        /// <param name="portletType">Type of the portlet to create.</param>
        /// <returns>A IPortlet</returns>
        private static IPortlet CreatePortlet(Type portletType)
        {
            // Throws for a null type.
            if (portletType == null)
            {
                throw new ArgumentNullException(nameof(portletType));
            }

            IPortlet portlet = null;
            try
            {
                // Needs a public parameterless constructor. A type that does not implement
                // IPortlet gives null through the as cast.
                portlet = Activator.CreateInstance(portletType) as IPortlet;
            }
            catch (TargetInvocationException inv)
            {
                // Exceptions thrown inside the constructor arrive wrapped in
                // TargetInvocationException; they are logged and null is returned. Other
                // exceptions from CreateInstance propagate to the caller.
                Logger.Warning("CreatePortlet could not create portlet of type " + portletType.Name);
                Logger.Error(inv);
            }

            return portlet;
        }

        /// <summary>
        /// Creates a specific portlet.
        /// </summary>
        /// <param name="portletTypeName">Name of the portlet type to create.</param>
        /// <returns>A IPortlet</returns>
        private IPortlet CreatePortlet(string portletTypeName)
        {
            // An empty name throws. A null name passes this check but matches no registered type,
            // so null is returned.
            if (portletTypeName != null && portletTypeName.Length == 0)
            {
                throw new ArgumentException("portletTypeName must not be String.Empty.");
            }

            // The first registered type with this short name wins. A custom portlet type goes
            // through CreateMultiplePortlets, which chooses which of its registered entries to
            // instantiate; other types are created directly.
            foreach (PortletData portletData in TelveTro.Common.Dashboard.Portlets.Instance.GetPortlets(DashboardContext))
            {
                if (portletData.PortletType.Name == portletTypeName && portletData.PortletAttribute.IsCustomPortlet)
                {
                    return CreateMultiplePortlets(portletTypeName);
                }
                if (portletData.PortletType.Name == portletTypeName)
                {
                    return CreatePortlet(portletData.PortletType);
                }
            }

            return null;
        }


        /// <summary>
        /// Creates the multiple portlet.
        /// </summary>
        /// <param name="portletTypeName">Name of the portlet type.</param>
        /// <returns>A IPortlet</returns>
        private IPortlet CreateMultiplePortlets(string portletTypeName)
        {
            // Same empty-name check as CreatePortlet(string).
            if (portletTypeName != null && portletTypeName.Length == 0)
            {
                throw new ArgumentException("portletTypeName must not be String.Empty.");
            }

            // Picks the first registered entry of this type whose translated caption is not yet on
            // the dashboard. An existing portlet counts as that entry when its pane text followed
            // by its State equals the translated CaptionText.
            ArrayList portletList = TelveTro.Common.Dashboard.Portlets.Instance.GetPortlets(DashboardContext, portletTypeName);
            for (int i = 0; i < portletList.Count; i++)
            {
                PortletData portletData = (PortletData)portletList[i];
                bool add = false;

                foreach (IPortlet portlet in Portlets)
                {
                    if (!string.IsNullOrEmpty(portletData.PortletAttribute.CaptionText))
                    {
                        // For example, pane text "Report" with State "2" matches a translated
                        // caption "Report2".
                        if (portlet.Pane.Text + portlet.State  ==
                            GlossaryTerms.Instance.Translate(portletData.PortletAttribute.CaptionText))
                        {
                            add = true;
                        }
                    }
                }

                if (add == false && portletData.PortletType.Name == portletTypeName)
                {
                    IPortlet portlet = CreatePortlet(portletData.PortletType);
                    PortletName = GlossaryTerms.Instance.Translate(portletData.DisplayName);
                    // State is the part of CaptionText after DisplayName, so DisplayName "Report"
                    // with CaptionText "Report2" gives "2". PortletName carries the translated
                    // display name to DeserializePortlet, which uses it as the pane caption.
                    portlet.State = portletData.PortletAttribute.CaptionText.Substring(portletData.DisplayName.Length);
              
                    return portlet;
                }
            }
            
            // Returns null when every entry is already shown or none matches the type.
            // DeserializePortlet then logs and drops the pane.
            return null;
            
        }


        /// <summary>
        /// Places the portlet on the dashboard.
        /// </summary>
        /// <param name="portlet">The portlet.</param>
        /// <returns>A IPortlet</returns>
        private IPortlet PlacePortletOnDashboard(IPortlet portlet)
        {
            // Each new portlet gets its own left-docked area with a new GUID key. The area is
            // inserted at index 0, so it comes before the existing areas.
            var pane = new DockAreaPane(DockedLocation.DockedLeft, Guid.NewGuid());
            // The pane key is a new GUID string. The registry caption is used first and then
            // replaced by PortletName below.
            var portletPane = new DockableControlPane(Guid.NewGuid().ToString(), TelveTro.Common.Dashboard.Portlets.Instance.GetCaptionText(DashboardContext, portlet.GetType().Name), portlet as Control);
            ApplySettings(portletPane);

            portlet.Dashboard = Dashboard;
            portlet.Pane = portletPane;
            // The caller must set PortletName beforehand, because it becomes both the visible
            // caption and CaptionTextRoot.
            portlet.Pane.Text = PortletName;
            portlet.CaptionTextRoot = PortletName;
            pane.Panes.Add(portletPane);
            // The pane joins its area before the area joins the dock manager. The portlet is
            // listed and AddedPortlet raised only afterwards.
            dockManager.DockAreas.Insert(pane, 0);
            Portlets.Add(portlet);

            OnAddedPortlet(new PortletSelectionChangeEventArgs(portlet));

            return portlet;
        }

        /// <summary>
        /// Handles the Click event of the menuItemAddPortlet control.
        /// Creates a AddPortletForm and displays it so the user may select what portlets
        /// he/she wishes to dislay on the dashboard.
        /// </summary>
        private void menuItemAddPortlet_Click(object sender, EventArgs e)
        {
            // Lets the host refresh its custom portlet entries before the available list is built.
            if (AddCustomPortletsDelegate != null)
            {
                AddCustomPortletsDelegate();
            }

            ArrayList allPortlets = GetAvailablePortlets();

            // The dialog starts with the full list, and the entries matching the portlets now on
            // the dashboard are checked.
            var form = new AddPortletForm
            {
                ListItems = allPortlets,
                SelectedItems = TelveTro.Common.Dashboard.Portlets.Instance.GetPortlets(DashboardContext, Portlets),
                IsCustomPortletDelegate = _isCustomPortletDelegate
            };

            // The dialog's current size becomes its minimum.
            form.MinimumSize = form.Size;

            form.ShowDialog();

            // Any other dialog result leaves the dashboard unchanged.
            if (form.DialogResult == DialogResult.OK)
            {
                 // Layout is suspended for the whole batch of removals and additions and resumed
                 // with a layout pass at the end.
                 SuspendLayout();

                // Check the selections for uncheck items.
                ArrayList selections = form.SelectedItems;
                // Walked backwards because RemovePortlet takes items out of Portlets during the
                // loop.
                for (int i = Portlets.Count - 1; i >= 0; i--)
                {
                    var portlet = (IPortlet)Portlets[i];
                    // A portlet stays when some selection has its type name. For custom types, the
                    // translated display name must also equal the pane caption, because one type
                    // can back several entries.
                    bool remove = true;

                    foreach (PortletData data in selections)
                    {
                        if (data.PortletType.Name == portlet.GetType().Name)
                        {
                            if (data.PortletAttribute.IsCustomPortlet)
                            {
                                if (GlossaryTerms.Instance.Translate(data.DisplayName) == portlet.Pane.Text)
                                {
                                    remove = false;
                                }
                            }
                            else
                            {
                                remove = false;
                            }
                        }
                    }

                    if (remove)
                    {
                        // After the pane is closed, RemovePortlet runs only when the pane has not
                        // already been disposed.
                        portlet.Pane.Close();

                        if (!portlet.Pane.Disposed)
                        {
                            RemovePortlet(portlet.Pane.Control as IPortlet);
                        }
                    }
                }

                // A selection creates a portlet only when no existing portlet already answers it,
                // using the same type and custom-caption rules as the removal loop.
                foreach (PortletData data in selections)
                {
                    bool selected = true;
                    // Set before PlacePortletOnDashboard, which uses it as the caption.
                    PortletName = data.DisplayName;

                    foreach (IPortlet portlet in Portlets)
                    {
                        if (portlet.GetType().Name == data.PortletType.Name)
                        {
                            // Check to make sure that a custom portlet checked doesn't have the same name as another checed custom portlet.
                            if (data.PortletAttribute.IsCustomPortlet)
                            {
                                if (GlossaryTerms.Instance.Translate(data.DisplayName) == portlet.Pane.Text)
                                {
                                    selected = false;
                                }
                            }
                            else
                            {
                                selected = false;
                            }
                        }
                    }

                    if (selected)
                    {
                        // The type is created directly, bypassing CreateMultiplePortlets. The
                        // custom state is set below from the selection itself.
                        IPortlet portlet = CreatePortlet(data.PortletType);
                        if (portlet != null)
                        {
                            PlacePortletOnDashboard(portlet);


                            // Set Portlet Name
                            PortletName = data.DisplayName;

                            // Falls back to the display name when the placed pane ended up with a
                            // blank caption.
                            if (string.IsNullOrWhiteSpace(portlet.Pane.Text))
                            {
                                portlet.Pane.Text = PortletName;
                            }
                            portlet.CaptionTextRoot = PortletName;

                            if (data.PortletAttribute.IsCustomPortlet)
                            {
                                // As in CreateMultiplePortlets, State is the CaptionText tail
                                // after DisplayName. Non-custom portlets start with an empty
                                // state.
                                portlet.State = data.PortletAttribute.CaptionText.Substring(data.DisplayName.Length);
                            }
                            else
                            {
                                portlet.State = string.Empty;
                            }


                            // Start refresh
                            BeginInvoke(new Action(portlet.RefreshData));
                            // This call and the refresh just above are queued with BeginInvoke.
                            // Both run on the UI thread after this handler finishes, refresh
                            // first.
                            BeginInvoke(new Action(portlet.PerformTranslation));
                        }
                    }
                }

                ResumeLayout(true);

                // Custom portlet actions are forwarded only when the host supplied
                // IsCustomPortletDelegate. The dialog's action decides which event is raised, and
                // CustomPortletDescription is passed along.
                if (_isCustomPortletDelegate != null &&
                    form.CustomPortletAction != EditSequencerAction.None)
                {
                    EventHandler<IdentifyEventArgs> customPortletHandler = null;
                    switch (form.CustomPortletAction)
                    {
                        case EditSequencerAction.Add:
                            customPortletHandler = AddCustomPortletClicked;
                            break;
                        case EditSequencerAction.Edit:
                            customPortletHandler = EditCustomPortletClicked;
                            break;
                        case EditSequencerAction.Delete:
                            customPortletHandler = DeleteCustomPortletClicked;
                            break;
                    }

                    // The event is copied before the null test, so an action with no subscribers
                    // raises nothing.
                    if (customPortletHandler != null)
                    {
                        customPortletHandler(this, new IdentifyEventArgs(form.CustomPortletDescription));
                    }
                }
            }
        }

        /// <summary>
        /// Creates an arraylist of available portlets to be used to populate the AddPortletsForm's list or portlets.
        /// </summary>
        /// <returns>Returns an arraylist of available portlets.</returns>
        private ArrayList GetAvailablePortlets()
        {
            // Entries whose display name the host flags as internal are collected first and
            // removed afterwards, because removing from the ArrayList while enumerating it would
            // throw.
            var retval = TelveTro.Common.Dashboard.Portlets.Instance.GetPortlets(DashboardContext);
            IList<PortletData> customPortlets = new List<PortletData>();

            foreach (PortletData data in retval)
            {
                if (IsCustomPortletInternalDisplayName != null &&
                    IsCustomPortletInternalDisplayName(data.DisplayName))
                {
                    customPortlets.Add(data);
                }
            }

            //Remove any Preview-Only custom portlets.
            foreach (PortletData data in customPortlets)
            {
                retval.Remove(data);
            }
            return retval;
        }

        #endregion

        [Browsable(false)]
        public DashboardScreenBaseCore Dashboard
        {
            get
            {
                // Outside design mode, a missing dashboard throws instead of returning null. In
                // the designer, null is returned.
                if (_dashboard == null && !DesignMode)
                    throw new InvalidOperationException("The DashboardControl.Dashboard must never be null.");

                return _dashboard;
            }
            set
            {
                // The same rule applies on write: null is accepted only in design mode.
                if (value == null && !DesignMode)
                    throw new InvalidOperationException("The DashboardControl.Dashboard must never be null.");

                _dashboard = value;
            }
        }

        /// <summary>
        /// Live list of the portlets on the dashboard, exposed directly. Callers that change it
        /// bypass the AddedPortlet and RemovingPortlet events.
        /// </summary>
        public ArrayList Portlets { get { return _portlets; } }

        /// <summary>
        /// Holds IPortlet instances, which ReleaseControlPanes also casts to PortletBase.
        /// </summary>
        private ArrayList _portlets = new ArrayList();

        #region Events
        /// <summary>
        /// Occurs whenever an portlet is added to the dashboard.
        /// </summary>
        [Category("Action"), Description("Occurs whenever an portlet is added to the dashboard.")]
        public event PortletSelectionChangeEventHandler AddedPortlet;
        /// <summary>
        /// Occurs whenever an portlet is removed from the dashboard.
        /// </summary>
        [Category("Action"), Description("Occurs whenever an portlet is removed from the dashboard.")]
        public event PortletSelectionChangeEventHandler RemovingPortlet;
        /// <summary>
        /// Occurs when when add custom portlet is clicked.
        /// </summary>
        [Category("Action"), Description("Occurs when add custom portlet is clicked.")]
        public event EventHandler<IdentifyEventArgs> AddCustomPortletClicked;
        [Category("Action"), Description("Occurs when edit custom portlet is clicked.")]
        public event EventHandler<IdentifyEventArgs> EditCustomPortletClicked;

        [Category("Action"), Description("Occurs when delete custom portlet is clicked.")]
        public event EventHandler<IdentifyEventArgs> DeleteCustomPortletClicked;

        /// <summary>
        /// Exposes the designer-built context menu. Dispose sets the field to null.
        /// </summary>
        public ContextMenu DashboardContextMenu { get { return contextMenu; } }

        #endregion

        /// <summary>
        /// Removes the portlet.
        /// </summary>
        /// <param name="portlet">The portlet.</param>
        public void RemovePortlet(IPortlet portlet)
        {
            // The steps run in order: drop the portlet from the list, detach its pane, notify
            // RemovingPortlet subscribers, then dispose the control. Handlers therefore still see
            // a live control.
            _portlets.Remove(portlet);
            dockManager.ControlPanes.Remove(portlet.Pane);
            OnRemovingPortlet(new PortletSelectionChangeEventArgs(portlet));
            portlet.Pane.Control.Dispose();
        }

        /// <summary>
        /// Removes the portlets.
        /// </summary>
        public void RemovePortlets()
        {
            // Works on a copy because RemovePortlet removes from _portlets while the loop runs.
            var tempPortlets = _portlets.Clone() as ArrayList;
            foreach (IPortlet port in tempPortlets)
            {
                RemovePortlet(port);
            }
        }

        private void dockManager_AfterPaneButtonClick(object sender, PaneButtonEventArgs e)
        {
            // Only the close button on a control pane that is not yet disposed removes its
            // portlet; other buttons are left to the dock manager.
            if (e.Button == PaneButton.Close &&
                !e.Pane.Disposed &&
                e.Pane is DockableControlPane)
            {
                RemovePortlet((e.Pane as DockableControlPane).Control as IPortlet);
            }
        }

        /// <summary>
        /// The caption element under the mouse and its dockable window. window carries the
        /// window_Click handler while current is set.
        /// </summary>
        private PaneCaptionTextAreaUIElement current;
        private DockableWindow window;

        private void ultraDockManager1_MouseEnterElement(object sender, UIElementEventArgs e)
        {
            // Entering a new caption moves the Click handler from the previous window to this one,
            // so at most one window has it at a time.
            if (e.Element is PaneCaptionTextAreaUIElement &&
                current != e.Element)
            {
                if (window != null)
                {
                    window.Click -= window_Click;
                }

                current = e.Element as PaneCaptionTextAreaUIElement;
                window = current.Control as DockableWindow;
                window.Click += window_Click;
            }
        }

        private void ultraDockManager1_MouseLeaveElement(object sender, UIElementEventArgs e)
        {
            // Leaving the tracked caption unhooks the handler and forgets both references.
            if (current != null && e.Element == current)
            {
                current = null;
                window.Click -= window_Click;
                window = null;
            }
        }

        private void window_Click(object sender, EventArgs e)
        {
            // Only a left click calls HeaderClickAction, and only when the active pane holds a
            // portlet. The active pane's portlet is used, not the clicked window's.
            if (dockManager != null &&
                dockManager.ActivePane != null &&
                dockManager.ActivePane.Control != null &&
                dockManager.ActivePane.Control is IPortlet &&
                e != null && e is MouseEventArgs &&
                (e as MouseEventArgs).Button == MouseButtons.Left)
            {
                (dockManager.ActivePane.Control as IPortlet).HeaderClickAction();
            }
        }

        /// <summary>
        /// Raised after the portlet is added to Portlets, by both DeserializePortlet and
        /// PlacePortletOnDashboard.
        /// </summary>
        protected virtual void OnAddedPortlet(PortletSelectionChangeEventArgs e)
        {
            if (AddedPortlet != null)
                AddedPortlet(this, e);
        }

        /// <summary>
        /// Raised by RemovePortlet before the portlet's control is disposed.
        /// </summary>
        protected virtual void OnRemovingPortlet(PortletSelectionChangeEventArgs e)
        {
            if (RemovingPortlet != null)
                RemovingPortlet(this, e);
        }
        /// <summary>
        /// method to determine if portlet is a custom portlet. To be consumed by
        /// hosting applications
        /// </summary>
        [Browsable(false)]
        public IsCustomPortletDelegate IsCustomPortletDelegate
        {
            // Passed to AddPortletForm. It must be set before the dialog's custom add, edit or
            // delete actions are forwarded.
            get { return _isCustomPortletDelegate; }
            set { _isCustomPortletDelegate = value; }
        }

        /// <summary>
        /// A delegate that will populate/refresh custom portlets
        /// </summary>
        public AddCustomPortletsDelegate AddCustomPortletsDelegate { get; set; }

        private IsCustomPortletDelegate _isCustomPortletDelegate;
    }
}
