/*
 * Wraps one sheet entry as a child row in the quick bill grid, exposing its fields for binding and
 * writing billed and adjusted amounts back to it. Each edit recalculates surcharge and taxes on
 * the parent's invoice, raises change notices for the amounts this row shows, then asks the parent
 * row to refresh its own totals. The parent and the sheet entry are held for the row's lifetime.
 * The parent must have a quick bill with an invoice before an amount is edited, because the
 * setters dereference both.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Billing.QuickBill.Models.GridRow.ParentRow;

namespace TelveTro.Practice.Billing.QuickBill.Models.GridRow.ChildRow
{
     public class ChildRowBase : IChildRow, INotifyPropertyChanged
     {
          /// <summary>
          /// Parent row, used to reach the invoice and to push total refreshes upward.
          /// </summary>
          private readonly IRow _parent;
          /// <summary>
          /// Sheet entry that backs every value this row shows; subclasses read extra columns from
          /// it.
          /// </summary>
          protected readonly QuickBillSheetModel _sheet;

          public ChildRowBase(IRow parent, QuickBillSheetModel sheet)
          {
               _parent = parent;
               _sheet = sheet;
          }

          [Bindable(false)]
          [Browsable(false)]
          public SheetEntryModel SheetEntry
          {
               get { return _sheet.SheetEntry; }
          }

          [Bindable(false)]
          [Browsable(false)]
          public bool HaveStandardBillingDecisions
          {
               get { return _parent.QuickBill.Invoice.HaveStandardBillingDecisions; }
          }

          public string Staff
          {
               get { return _sheet.Staff; }
          }

          public string Activity
          {
               get { return _sheet.Activity; }
          }

          public string ActivityDescription
          {
               get { return _sheet.ActivityDescription; }
          }

          public DateTime Date
          {
               get { return _sheet.Date; }
          }

          public decimal? HrsUnits
          {
               get { return _sheet.HoursUnits; }
          }

          public string Rate
          {
               get { return _sheet.Rate; }
          }

          public decimal? WipAmt
          {
               get { return _sheet.WIPAmt; }
          }

          public decimal? Billed
          {
               get
               {
                    return _sheet.Billed;
               }

               set
               {
                    _sheet.Billed = value;
                    // Surcharge and taxes are recalculated before the notices fire, so grid cells
                    // and parent totals read the updated invoice.
                    _parent.QuickBill.Invoice.CalculateSurchargeAndTaxes();
                    RaisePropertyChanged("Billed");
                    RaisePropertyChanged("Adjusted");
                    RaisePropertyChanged("Carryover");
                    _parent.UpdateAmounts();
               }
          }

          public decimal? Adjusted
          {
               get { return _sheet.Adjusted; }

               set
               {
                    _sheet.Adjusted = value;
                    _parent.QuickBill.Invoice.CalculateSurchargeAndTaxes();
                    RaisePropertyChanged("Adjusted");
                    RaisePropertyChanged("Carryover");
                    // Parent totals are refreshed last so they include this entry's new value.
                    _parent.UpdateAmounts();
               }
          }

          public decimal? Carryover
          {
               get { return _sheet.CarryOver; }
          }

          public string Comment
          {
               get { return _sheet.Comment; }
          }

          public string BillerNote
          {
               get { return _sheet.BillerNote; }
          }

          /// <summary>
          /// Called by the parent after its own amounts change, so the child cells re-read their
          /// values from the sheet entry.
          /// </summary>
          public void UpdateAmounts()
          {
               RaisePropertyChanged("Billed");
               RaisePropertyChanged("Adjusted");
               RaisePropertyChanged("Carryover");
          }

          public event PropertyChangedEventHandler PropertyChanged;

          protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
          {
               if (PropertyChanged != null)
               {
                    PropertyChanged(this, e);
               }
          }

          protected void RaisePropertyChanged(string property)
          {
               OnPropertyChanged(new PropertyChangedEventArgs(property));
          }
     }
}
