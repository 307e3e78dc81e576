/*
 * Child row for engagement billing. It adds the entry's project identifier and description to the
 * shared fields, since one engagement's entries can span several projects.
 */
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Billing.QuickBill.Models.GridRow.ParentRow;

namespace TelveTro.Practice.Billing.QuickBill.Models.GridRow.ChildRow
{
     public class EngagementChildRow : ChildRowBase
     {
          public EngagementChildRow(IRow parent, QuickBillSheetModel sheet)
               : base(parent, sheet)
          {
          }

          public string Project
          {
               get { return _sheet.ProjTemplId; }
          }

          public string ProjectDescription
          {
               get { return _sheet.ProjectDescription; }
          }
     }
}
