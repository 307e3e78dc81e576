/*
 * Event data carrying the portlet whose selection changed, set once at construction.
 */
using System;

namespace TelveTro.Common.Dashboard {
  public class PortletSelectionChangeEventArgs : EventArgs {
    private IPortlet _portlet;

    public PortletSelectionChangeEventArgs(IPortlet portlet) {
      _portlet = portlet;
    }

    public IPortlet Portlet {
      get { return _portlet; }
    }
  }
}
