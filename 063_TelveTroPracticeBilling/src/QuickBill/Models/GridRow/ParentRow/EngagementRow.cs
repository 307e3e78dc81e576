/*
 * Parent grid row for engagement billing; it carries the engagement key and shows the engagement
 * identifier and description of its quick bill. Assigning a quick bill rebuilds the children, one
 * per sheet entry, and raises notices for the columns read from it.
 */
using TelveTro.Practice.Billing.QuickBill.Models.GridRow.ChildRow;

namespace TelveTro.Practice.Billing.QuickBill.Models.GridRow.ParentRow
{
     public class EngagementRow : RowBase<EngagementChildRow>
     {
          private int _engagement_KEY;

          public EngagementRow(int clientKey, int parentClientKey, int engagementKey, string id, string parentClientId, string sort, decimal? wipAmount)
               : base(clientKey, parentClientKey, id, parentClientId, sort, wipAmount)
          {
               EngagementKEY = engagementKey;
          }

          public string Engagement
          {
               get
               {
                    // Both engagement columns read null until a quick bill is assigned.
                    return QuickBill == null ? null : QuickBill.EngTemplId;
               }
          }

          public string Description
          {
               get
               {
                    return QuickBill == null ? null : QuickBill.EngTemplDesc;
               }
          }

          public override Billing.Models.QuickBillModel QuickBill
          {
               get { return base.QuickBill; }
               set
               {
                    base.QuickBill = value;
                    // The list is cleared before it is filled, so reassigning a quick bill never
                    // leaves children from the old one.
                    Children.Clear();
                    if (value != null)
                    {
                         foreach (var quickBillSheet in value.SheetEntries)
                         {
                              Children.Add(new EngagementChildRow(this, quickBillSheet));
                         }
                    }
                    RaisePropertyChanged("Engagement");
                    RaisePropertyChanged("Description");
                    RaisePropertyChanged("Children");
               }
          }

          /// <summary>
          /// Holds the key given to the constructor; it is not read from the quick bill.
          /// </summary>
          internal int EngagementKEY
          {
               get { return _engagement_KEY; }
               set { _engagement_KEY = value; }
          }
     }
}
