/*
 * Event data for dropping one document section onto another: the dragged section, the target, and
 * whether to insert above the target.
 */
using System;

namespace TelveTro.Practice.Billing.DetailBilling.Compose {
   internal class SectionDragDropEventArgs : EventArgs {
      readonly DocumentSection _targetSection;
      readonly DocumentSection _dragSection;
      readonly bool _insertAboveTarget;

      public DocumentSection TargetSection {
         get { return _targetSection; }
      }

      public DocumentSection DragSection {
         get { return _dragSection; }
      }

      public bool InsertAboveTarget {
         get { return _insertAboveTarget; }
      }

      /// <summary>
      /// The dragged section comes first in the arguments, then the target, which differs from the
      /// property order.
      /// </summary>
      public SectionDragDropEventArgs(DocumentSection dragSection, DocumentSection targetSection, bool insertAboveTarget) {
         _dragSection = dragSection;
         _targetSection = targetSection;
         _insertAboveTarget = insertAboveTarget;
      }
   }
}
