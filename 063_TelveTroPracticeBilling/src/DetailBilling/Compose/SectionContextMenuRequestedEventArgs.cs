/*
 * Event data naming the document section for which a context menu was requested and the point at
 * which to show it.
 */
using System;
using System.Drawing;

namespace TelveTro.Practice.Billing.DetailBilling.Compose {
   internal class SectionContextMenuRequestedEventArgs : EventArgs {
      readonly DocumentSection _section;
      readonly Point _contextMenuLocation;

      public DocumentSection Section {
         get { return _section; }
      }

      public Point ContextMenuLocation {
         get { return _contextMenuLocation; }
      }

      public SectionContextMenuRequestedEventArgs(DocumentSection section, Point contextMenuLocation) {
         _section = section;
         _contextMenuLocation = contextMenuLocation;
      }
   }
}
