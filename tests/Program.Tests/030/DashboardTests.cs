/*
 * Tests of the dashboard: portlet registration, loading and saving a layout, removing a portlet,
 * and the portlet chooser form. Two portlet classes with identical static members differ only in
 * carrying the Portlet attribute. NoDatabase proxies the common data service so that every call
 * returns a default, and it clears the process-wide portlet registry. The test class constructor
 * installs it, so each test registers the portlets it needs into an empty registry. SavedLayout
 * supplies the rows Deserialize reads, a dock area holding a pane holding the clock portlet, and
 * Serialize is checked for writing the portlet row back. The chooser test swaps in a brand that
 * answers every string lookup, and restores the previous one afterwards.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Setup;
using TelveTro.Common.Dashboard;
using TelveTro.Common.DataService;
using Xunit;

namespace Program.Tests.P030
{
    /// <summary>
    /// The static members give availability and the contexts the portlet is offered in. Only "Home"
    /// is a key here, so "Client" offers nothing.
    /// </summary>
    [Portlet("Clock")]
    public class ClockPortlet : PortletBase
    {
        public static bool IsAvailable => true;
        public static Hashtable ContextPrivileges => new Hashtable { { "Home", "" } };
    }

    /// <summary>Has no [Portlet]: registration must pass it over.</summary>
    public class PlainPortlet : PortletBase
    {
        /// <summary>
        /// Same static members as ClockPortlet, so the missing attribute is the only reason it is
        /// not offered.
        /// </summary>
        public static bool IsAvailable => true;
        public static Hashtable ContextPrivileges => new Hashtable { { "Home", "" } };
    }

    /// <summary>A data service without a database: every call answers the default of its type (no sign-in token).</summary>
    public class NoDatabase : RealProxy
    {
        public NoDatabase() : base(typeof(ICommonDataService)) { }
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var type = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
            // A call returning ICommonDataService gets this same proxy back, so chained calls stay
            // on it. Value types get their default through Activator, and everything else gets
            // null. The arguments are handed back as the out values.
            object result = type == typeof(ICommonDataService) ? GetTransparentProxy() : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            return new ReturnMessage(result, call.Args, call.ArgCount, call.LogicalCallContext, call);
        }
        public static void Install()
        {
            // The registry field is reset through reflection, since it is private to the Portlets
            // singleton.
            CommonServiceManager.Initialize((ICommonDataService)new NoDatabase().GetTransparentProxy());
            // The portlet registry is a process-wide singleton: start from what a process with no signed-in user has.
            typeof(Portlets).GetField("_allPortlets", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(Portlets.Instance, null);
        }
    }

    public class DashboardTests
    {
        private sealed class NamedBrand : System.Resources.ResourceManager
        {
            /// <summary>
            /// Every lookup returns "Product", whatever the name and culture.
            /// </summary>
            public override string GetString(string name, System.Globalization.CultureInfo culture) => "Product";
        }

        public DashboardTests()
        {
            // xUnit creates the class anew for each test, so this runs before every test.
            NoDatabase.Install();
        }

        /// <summary>
        /// The columns are DataSetThis, DataSetParent, Type, ClassName, Width, Height,
        /// DockedLocation, ChildPaneStyle, Index, Name and InfoletState, and the row values follow
        /// that order. DataSetParent links each row to its parent's DataSetThis.
        /// </summary>
        private static DataSet SavedLayout()
        {
            var ds = new DataSet();
            var t = ds.Tables.Add("DashboardElement");
            foreach (var c in new[] { "DataSetThis", "DataSetParent", "Type", "ClassName" }) t.Columns.Add(c);
            foreach (var c in new[] { "Width", "Height", "DockedLocation", "ChildPaneStyle", "Index" }) t.Columns.Add(c, typeof(int));
            t.Columns.Add("Name"); t.Columns.Add("InfoletState");
            // The dock area has no parent and is 300 by 200, docked left with a horizontal split.
            t.Rows.Add("area", "", "DockAreaPane", null, 300, 200, (int)DockedLocation.DockedLeft, (int)ChildPaneStyle.HorizontalSplit, 0, null, null);
            t.Rows.Add("pane", "area", "DockableControlPane", null, 300, 200, null, null, 0, null, null);
            // The portlet sits under "pane", and its class name is resolved against the registry.
            // The Name "Clock" becomes the pane's text, and the state is an empty string.
            t.Rows.Add("clock", "pane", "Portlet", "ClockPortlet", null, null, null, null, null, "Clock", "");
            return ds;
        }

        [Fact]
        public void TheDashboardLaysOutASavedPortletAndSavesItAgain()
        {
            // Without this registration Deserialize could not resolve the class name ClockPortlet.
            Portlets.Instance.AddPortlet(typeof(ClockPortlet));
            using (var screen = new DashboardScreenBase())
            {
                var dashboard = screen.DashboardControl;
                dashboard.Dashboard = screen;
                // "Home" matches the key in ClockPortlet's ContextPrivileges.
                dashboard.DashboardContext = "Home";
                Assert.True(dashboard.Deserialize(SavedLayout()));
                var portlet = Assert.IsType<ClockPortlet>(Assert.Single(dashboard.Portlets.Cast<IPortlet>()));
                Assert.Equal("Clock", portlet.Pane.Text);
                Assert.Single(dashboard.DockManager.DockAreas.Cast<DockAreaPane>());

                // The layout is written into an empty DataSet, and the portlet row must come back
                // with its type and class name.
                var saved = new DataSet();
                Assert.True(dashboard.Serialize(saved));
                Assert.Contains(saved.Tables["DashboardElement"].Rows.Cast<DataRow>(), r => (string)r["Type"] == "Portlet" && (string)r["ClassName"] == "ClockPortlet");
            }
        }

        [Fact]
        public void ASavedPortletWithNoStateIsLaidOutAndCanBeClosed()
        {
            Portlets.Instance.AddPortlet(typeof(ClockPortlet));
            var layout = SavedLayout();
            // Rows[2] is the clock row, and its state is now DBNull instead of an empty string.
            layout.Tables["DashboardElement"].Rows[2]["InfoletState"] = DBNull.Value;
            using (var screen = new DashboardScreenBase())
            {
                var dashboard = screen.DashboardControl;
                dashboard.Dashboard = screen;
                dashboard.DashboardContext = "Home";
                Assert.True(dashboard.Deserialize(layout));
                var portlet = Assert.IsType<ClockPortlet>(Assert.Single(dashboard.Portlets.Cast<IPortlet>()));
                Assert.Equal("Clock", portlet.Pane.Text);

                // Removing the only portlet must leave Portlets empty.
                dashboard.RemovePortlet(portlet);
                Assert.Empty(dashboard.Portlets);
            }
        }

        [Fact]
        public void OnlyClassesWithOnePortletAttributeAreOffered()
        {
            Portlets.Instance.AddPortlet(typeof(ClockPortlet));
            Portlets.Instance.AddPortlet(typeof(PlainPortlet));
            // PlainPortlet was added to the registry, yet it must not appear among what is
            // offered.
            var offered = Portlets.Instance.GetPortlets("Home").Cast<PortletData>().Select(d => d.PortletType).ToList();
            Assert.Contains(typeof(ClockPortlet), offered);
            Assert.DoesNotContain(typeof(PlainPortlet), offered);
            Assert.Empty(Portlets.Instance.GetPortlets("Client"));
        }

        [Fact]
        public void AnEmptyLayoutIsRefused()
        {
            // A DataSet with no tables is refused with false.
            using (var dashboard = new DashboardControl())
                Assert.False(dashboard.Deserialize(new DataSet()));
        }

        [Fact]
        public void ThePortletChooserReturnsTheTickedPortlets()
        {
            // Built directly, without the registry. The empty Hashtables give no context
            // privileges.
            var clock = new PortletData("Clock", typeof(ClockPortlet), new PortletAttribute("Clock"), new Hashtable());
            var plain = new PortletData("Plain", typeof(PlainPortlet), new PortletAttribute("Plain"), new Hashtable());
            // Forms take the product name as their first title: a brand that names the product
            // stands in for the program's own for the length of the test.
            string brandId = BrandManager.BrandId;
            var brand = BrandManager.ResourceManager;
            BrandManager.Register("CS", new NamedBrand());
            try
            {
                // Plain is preselected, so accepting without changes must return exactly that
                // selection.
                using (var form = new AddPortletForm { ListItems = new ArrayList { clock, plain }, SelectedItems = new ArrayList { plain } })
                {
                    // Clicking the accept button as the dialog appears closes ShowDialog with OK,
                    // with no user involved.
                    form.Shown += (s, e) => ((Button)form.AcceptButton).PerformClick();
                    Assert.Equal(DialogResult.OK, form.ShowDialog());
                    Assert.Equal(new object[] { plain }, form.SelectedItems.Cast<object>().ToArray());
                    Assert.Equal(EditSequencerAction.None, form.CustomPortletAction);
                }
            }
            finally
            {
                // Restores the brand id and resource manager that were in place before the test.
                BrandManager.Register(brandId, brand);
            }
        }
    }
}
