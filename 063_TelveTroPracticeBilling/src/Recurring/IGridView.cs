/*
 * Grid contract for recurring billing: rows in stored order and in sorted order, a
 * selection-change event, and a refresh.
 */
using System;
using System.Collections.Generic;

namespace TelveTro.Practice.Billing.Recurring
{
   public interface IGridView
   {
      event EventHandler RowSelectedChanged;

      List<RowModel> Rows { get; }
      IEnumerable<RowModel> SortedRows { get; }

      void UpdateGrid();
   }
}
