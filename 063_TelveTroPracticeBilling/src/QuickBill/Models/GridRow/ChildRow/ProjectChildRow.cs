/*
 * Child row for project billing. It adds nothing to the shared sheet-entry fields, since the
 * parent row already shows the project.
 */
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Billing.QuickBill.Models.GridRow.ParentRow;

namespace TelveTro.Practice.Billing.QuickBill.Models.GridRow.ChildRow
{
     public class ProjectChildRow : ChildRowBase
     {
          public ProjectChildRow(IRow parent, QuickBillSheetModel sheet)
               : base(parent, sheet)
          {
          }
     }
}
