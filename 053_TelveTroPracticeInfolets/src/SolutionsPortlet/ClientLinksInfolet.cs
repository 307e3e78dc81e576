using System.Collections;
using TelveTro.Common.Dashboard;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Infolets.SolutionsPortlet
{
    /// <summary>
    /// Solutions portlet for the client dashboard that keeps its links in its own client settings
    /// element.
    /// </summary>
    [Portlet]
    public class ClientLinksInfolet : SolutionsPortletBaseEx
	{
		private System.ComponentModel.IContainer components;

		#region properties

		public static string PortletName
		{
			get
			{
				return TelveTro.Practice.Resources.Strings.ClientLinksInfolet_PortletName;
			}
		}

		public static Hashtable ContextPrivileges
		{
			get
			{
				Hashtable privs = new Hashtable();
				// Only the client context is listed, so the portlet is offered on client
				// dashboards alone.
				privs["Client"] = Privileges.CSP_View_ClientDash_Solutions;
				return privs;
			}
		}

        /// <summary>
        /// The client setting PortletSettings entry for this portlet.
        /// </summary>
	    protected override string XmlElementName { get { return @"ClientSolutionsPortletData"; } }
		#endregion

        #region Windows Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
		}
		#endregion

        /// <summary>
        /// Returns the client key from the base class.
        /// </summary>
        private int GetClientKey()
        {
            return base.ClientKey;
        }
    }
}
