/*
 * Event data carrying the document section that was selected.
 */
using System;

namespace TelveTro.Practice.Billing.DetailBilling.Compose {
   internal class SectionSelectedEventArgs : EventArgs {
      readonly DocumentSection _section;

      public DocumentSection Section {
         get { return _section; }
      }

      public SectionSelectedEventArgs(DocumentSection section) {
         _section = section;
      }
   }
}
