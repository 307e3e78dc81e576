/*
 * Generic base that holds the bindable row list and offers no-op Load and UpdateRows defaults.
 * Derived managers override AddRow, RemoveRow and Clear to keep their key indexes in step, so the
 * removals here go through the virtual RemoveRow. AddSheetEntryToQuickBill is the helper every
 * derived manager uses to fill a quick-bill.
 */
using System.Collections.Generic;
using System.ComponentModel;
using TelveTro.Common.Models;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Billing.QuickBill.Models.GridRow.ParentRow;

namespace TelveTro.Practice.Billing.QuickBill.Models.Entity
{
  public class RowManagerBase<TRow> : IRowManager where TRow : IRow
  {
    private readonly BindingList<TRow> _rows = new BindingList<TRow>();
    private object _smartPart;

    public BindingList<TRow> Rows
    {
      get { return _rows; }
    }

    public object SmartPart
    {
      get { return _smartPart; }
      set { _smartPart = value; }
    }

    public virtual void Load(List<InvoiceInfo> invoiceInfos)
    {
    }

    public virtual void Clear()
    {
      Rows.Clear();
    }

    /// <summary>
    /// Removes Rows with no unbilled Sheet Entries or InvoiceableWIP (ie. Expense) from the list
    /// </summary>
    public void RemoveBilledRows()
    {
      // Rows are collected first and removed afterwards, because removing from the BindingList
      // while enumerating it would throw.
      List<TRow> rowsToRemove = new List<TRow>();
      foreach (TRow row in Rows)
      {
        if (row.IsBilled)
        {          
          rowsToRemove.Add(row);
        }
      }

      foreach (TRow each in rowsToRemove)
      {
        // Removal goes through the virtual RemoveRow, so a derived manager also drops the row from
        // its key dictionary.
        RemoveRow(each);
      }
    }

	/// <summary>
	///  Resets the quickBill info so that when we load the next QB,
	/// we don't display the previous amount and sheet entries.
	/// </summary>
    public void ClearRowAmounts()
    {
      foreach (TRow row in Rows)
      {
	      row.QuickBill = null;
      }
    }

    public virtual void UpdateRows(InvoiceModel invoice)
    {
    }

    public virtual void AddRow(TRow row)
    {
      Rows.Add(row);
    }

    public virtual void RemoveRow(TRow row)
    {
      Rows.Remove(row);
    }

    #region Helper Methods

    /// <summary>
    /// Returns the new value of the flag. It is unchanged when the entry is skipped as not billable
    /// or because the invoice cannot bill its date, and false once an entry is accepted, so
    /// SetDataSourceRowsForModels runs only for the first accepted entry.
    /// </summary>
    protected static bool AddSheetEntryToQuickBill(bool initialize, QuickBillModel quickBill, SheetEntryModel sheetEntry)
    {
      if (!sheetEntry.Billable ||
          !quickBill.Invoice.CanBillSheetEntryDate(sheetEntry.EntryDate))
      {
        return initialize;
      }

      if (initialize)
      {
        quickBill.SetDataSourceRowsForModels(sheetEntry);
      }

      QuickBillSheetModel quickBillSheetEntry = new QuickBillSheetModel();
      // A new SheetEntryModel is built over the same DataSourceRow for the quick-bill entry.
      quickBillSheetEntry.SheetEntry = new SheetEntryModel(
        sheetEntry.DataSourceRow, null);
      quickBill.SheetEntries.Add(quickBillSheetEntry);

      return false;
    }
    #endregion
  }
}
