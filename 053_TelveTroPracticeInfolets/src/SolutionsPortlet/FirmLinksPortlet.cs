/*
 * Defines a dashboard portlet for firm-level solution links. It backs its groups with firm-wide
 * FirmSolutionData, exposes its display name from resources, and maps the "Firm" context to the
 * privilege needed to view it.
 */
using System.Collections;
using System.ComponentModel;
using TelveTro.Common.Dashboard;
using static TelveTro.Practice.Resources.Strings;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets.SolutionsPortlet
{
  [Portlet]
  public class FirmLinksPortlet : SolutionsPortletBaseEx
  {
    private IContainer components;

    public FirmLinksPortlet()
    {
      InitializeComponent();
      // Data is set after InitializeComponent, so the portlet works with firm-wide group queries
      // instead of dashboard-scoped ones.
      Data = new FirmSolutionData();
    }

    public static string PortletName
    {
      get { return FirmLinksPortlet_PortletName; }
    }

    public static Hashtable ContextPrivileges
    {
      get
      {
        // A new table is built on each read, so a caller that changes it does not affect later
        // reads.
        Hashtable contextTypes = new Hashtable();
        contextTypes["Firm"] = Privileges.CSP_View_FirmDash_Solutions;
        return contextTypes;
      }
    }

    protected override string XmlElementName
    {
      get { return "FirmSolutionsPortletData"; }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
  }
}
