/*
 * Parent grid row for project billing. It holds an optional project key and shows engagement,
 * project and due date columns read from its quick bill, and each column reads null while no quick
 * bill is assigned. Assigning a quick bill first lets the base store it and take its WIP amount.
 * It then rebuilds the children, one per sheet entry, and raises change notices for the project
 * columns and the child list.
 */
using System;
using TelveTro.Practice.Billing.QuickBill.Models.GridRow.ChildRow;

namespace TelveTro.Practice.Billing.QuickBill.Models.GridRow.ParentRow
{
     public class ProjectRow : RowBase<ProjectChildRow>
     {
          /// <summary>
          /// Nullable, so a row can exist without a project key.
          /// </summary>
          private int? _projectKey;

          public ProjectRow(int clientKey, int parentClientKey, int? projectKey, string id, string parentClientId, string sort, decimal? wipAmount)
               : base(clientKey, parentClientKey, id, parentClientId, sort, wipAmount)
          {
               _projectKey = projectKey;
          }

          public string Engagement
          {
               get
               {
                    return QuickBill == null ? null : QuickBill.EngTemplId;
               }
          }

          public string EngagementDescription
          {
               get
               {
                    return QuickBill == null ? null : QuickBill.EngTemplDesc;
               }
          }

          public int? ProjectNumber
          {
               get
               {
                    // default(int?) is null, so the number is empty rather than zero when no quick
                    // bill is assigned.
                    return QuickBill == null ? default(int?) : QuickBill.ProjectNumber;
               }
          }

          public string Project
          {
               get
               {
                    return QuickBill == null ? null : QuickBill.ProjTemplId;
               }
          }

          public string ProjectDescription
          {
               get
               {
                    return QuickBill == null ? null : QuickBill.ProjectDescription;
               }
          }

          public DateTime? DueDate
          {
               get
               {
                    return QuickBill == null ? default(DateTime?) : QuickBill.ProjDueDate;
               }
          }

          public override Billing.Models.QuickBillModel QuickBill
          {
               get { return base.QuickBill; }
               set
               {
                    base.QuickBill = value;
                    // Children are cleared even when value is null, so removing the quick bill
                    // also empties the row's detail.
                    Children.Clear();
                    if (value != null)
                    {
                         foreach (var quickBillSheet in value.SheetEntries)
                         {
                              Children.Add(new ProjectChildRow(this, quickBillSheet));
                         }
                    }
                    RaisePropertyChanged("Engagement");
                    RaisePropertyChanged("ProjectNumber");
                    RaisePropertyChanged("Project");
                    RaisePropertyChanged("DueDate");
                    RaisePropertyChanged("Children");
               }
          }

          /// <summary>
          /// Keeps the value passed to the constructor unless internal code sets it; the quick bill
          /// does not change it.
          /// </summary>
          internal int? ProjectKey
          {
               get { return _projectKey; }
               set { _projectKey = value; }
          }
     }
}
