/*
 * Child row for client billing. Besides the shared sheet-entry fields it shows the entry's
 * engagement and project identifiers with their descriptions, so entries from several engagements
 * and projects can be told apart under one client.
 */
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Billing.QuickBill.Models.GridRow.ParentRow;

namespace TelveTro.Practice.Billing.QuickBill.Models.GridRow.ChildRow
{
     public class ClientChildRow : ChildRowBase
     {
          public ClientChildRow(IRow parent, QuickBillSheetModel sheet)
               : base(parent, sheet)
          {
          }

          public string Engagement
          {
               get { return _sheet.EngTemplId; }
          }

          public string EngagementDescription
          {
               get { return _sheet.EngDescription; }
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
