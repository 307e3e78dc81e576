/*
 * Shared state and behaviour for parent grid rows, generic over the child row type. A row is built
 * with its keys, display identifiers and an optional WIP amount. A quick bill assigned later
 * supplies the billed, adjusted and carryover amounts and replaces the WIP amount. Editing billed
 * or adjusted on the parent writes to the quick bill and then tells every child to refresh, while
 * child edits call UpdateAmounts here, so the two levels stay in step through change notices
 * rather than copied values.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TelveTro.Practice.Billing.QuickBill.Models.GridRow.ChildRow;

namespace TelveTro.Practice.Billing.QuickBill.Models.GridRow.ParentRow
{
     public class RowBase<TChild> : IRow, INotifyPropertyChanged where TChild : IChildRow
     {
          private readonly string _id;
          private readonly string _sort;
          private int _clientKey;
          private int _parentClientKey;
          private readonly string _parentClientId;
          /// <summary>
          /// Starts as the constructor value and is replaced by the quick bill's WIP amount when
          /// one is assigned.
          /// </summary>
          private decimal? _wipAmount;
          private Billing.Models.QuickBillModel _quickBill;
          /// <summary>
          /// A BindingList, so a bound grid sees children added and cleared; it is created once and
          /// only refilled, never replaced.
          /// </summary>
          private readonly BindingList<TChild> _children = new BindingList<TChild>();

          public RowBase(int clientKey, int parentClientKey, string id, string parentClientId, string sort, decimal? wipAmount)
          {
               _id = id;
               _clientKey = clientKey;
               _parentClientKey = parentClientKey;
               _parentClientId = parentClientId;
               _id = id;
               _sort = sort;
               _wipAmount = wipAmount;
          }

          public BindingList<TChild> Children { get { return _children; } }

          public string ID { get { return _id; } }

          public string Sort { get { return _sort; } }

          public string ParentClientId { get { return _parentClientId; } }

          public decimal? WIPAmount
          {
               get { return _wipAmount; }
               
               set
               {
                    _wipAmount = value;
                    RaisePropertyChanged("WipAmt");
               }
          }

          ///<summary>
          /// Billed amount for this quick bill is distributed back down to the children.
          ///</summary>
          public decimal? Billed
          {
               get { return QuickBill == null ? default(decimal?) : QuickBill.Billed; }
               set
               {
                    // Without a quick bill the edit is dropped and no notices fire, so the cell
                    // keeps showing an empty value.
                    if (QuickBill == null)
                    {
                         return;
                    }
                    QuickBill.Billed = value;
                    RaisePropertyChanged("Billed");
                    RaisePropertyChanged("Adjusted");
                    RaisePropertyChanged("Carryover");
                    // Children read their amounts from their own sheet entries, so here they only
                    // re-raise notices.
                    UpdateChildren();
               }
          }

          ///<summary>
          /// Adjusted amount for this quick bill is distributed back down to the children.
          ///</summary>
          public decimal? Adjusted
          {
               get { return QuickBill == null ? default(decimal?) : QuickBill.Adjusted; }
               set
               {
                    if (QuickBill == null)
                    {
                         return;
                    }
                    QuickBill.Adjusted = value;
                    RaisePropertyChanged("Adjusted");
                    RaisePropertyChanged("Carryover");
                    UpdateChildren();
               }
          }

          public decimal? Carryover
          {
               get
               {
                    // Billed and Adjusted read null while there is no quick bill, so this branch
                    // yields the WIP amount, or zero if that is null; for example, WIP 250 gives
                    // 250.
                    if (QuickBill == null)
                    {
                         decimal wip = !WIPAmount.HasValue ? decimal.Zero : WIPAmount.Value;
                         decimal billed = !Billed.HasValue ? decimal.Zero : Billed.Value;
                         decimal adjusted = !Adjusted.HasValue ? decimal.Zero : Adjusted.Value;

                         return wip - billed + adjusted;
                    }

                    return QuickBill.CarryOver;
               }
          }

          [Bindable(false)]
          public bool IsBilled
          {
               get
               {
                    // True if any child has a billed amount; for example, three children billed
                    // null, 40 and null give true. When an invoice is attached, a data set holding
                    // errors turns the result back to false.
                    bool billed = false;
                    foreach (TChild child in this.Children)
                    {
                         IChildRow childRow = child;

                         if (childRow.Billed != null)
                         {
                              billed = true;
                              break;
                         }
                    }

                    if (billed)
                    {
                         if (QuickBill != null && QuickBill.Invoice != null)
                         {
                              billed = !QuickBill.Invoice.DataSet.HasErrors;
                         }
                    }

                    return billed;
               }
          }

          [Bindable(false)]
          public virtual Billing.Models.QuickBillModel QuickBill
          {
               get { return _quickBill; }
               set
               {
                    // A null value clears the quick bill but keeps the previous WIP amount; only a
                    // non-null quick bill replaces it and raises a change notice.
                    _quickBill = value;
                    if (_quickBill != null)
                    {
                         WIPAmount = _quickBill.WipAmt;
                    }
               }
          }

          [Bindable(false)]
          public bool CanBill
          {
               // A row with no WIP amount, either from the constructor or from a quick bill,
               // cannot be billed.
               get { return this.WIPAmount != null; }
          }

          /// <summary>
          /// Called by child rows after one of their amounts changes, so the parent cells re-read
          /// totals from the quick bill.
          /// </summary>
          public void UpdateAmounts()
          {
               RaisePropertyChanged("Billed");
               RaisePropertyChanged("Adjusted");
               RaisePropertyChanged("Carryover");
          }

          internal int ClientKey
          {
               get { return _clientKey; }
               set { _clientKey = value; }
          }

          internal int ParentClientKey
          {
               get { return _parentClientKey; }
               set { _parentClientKey = value; }
          }

          private void UpdateChildren()
          {
               foreach (TChild child in Children)
               {
                    child.UpdateAmounts();
               }
          }

          protected void RaisePropertyChanged(string property)
          {
               OnPropertyChanged(new PropertyChangedEventArgs(property));
          }

          public event PropertyChangedEventHandler PropertyChanged;

          protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
          {
               if (PropertyChanged != null)
               {
                    PropertyChanged(this, e);
               }
          }
     }
}
