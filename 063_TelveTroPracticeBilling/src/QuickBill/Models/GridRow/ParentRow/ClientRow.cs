/*
 * Parent grid row for client billing. Assigning a quick bill replaces the child list with one
 * child per sheet entry of that quick bill, each linked back to this row; assigning null leaves no
 * children. The Children notice tells bound views that the whole list was rebuilt.
 */
using TelveTro.Practice.Billing.QuickBill.Models.GridRow.ChildRow;

namespace TelveTro.Practice.Billing.QuickBill.Models.GridRow.ParentRow
{
     public class ClientRow : RowBase<ClientChildRow>
     {
          public ClientRow(int clientKey, int parentClientKey, string id, string parentClientId, string sort, decimal? wipAmount)
               : base(clientKey, parentClientKey, id, parentClientId, sort, wipAmount)
          {
          }

          public override Billing.Models.QuickBillModel QuickBill
          {
               get { return base.QuickBill; }
               set
               {
                    base.QuickBill = value;
                    Children.Clear();
                    if (value != null)
                    {
                         foreach (var quickBillSheet in value.SheetEntries)
                         {
                              Children.Add(new ClientChildRow(this, quickBillSheet));
                         }
                    }
                    RaisePropertyChanged("Children");
               }
          }
     }
}
