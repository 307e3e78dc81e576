/*
 * Grid contract for integration screens: it holds all rows and the selected rows, tracks errors,
 * runs a grid validator and shows or hides rows.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace TelveTro.Practice.Billing.Integration
{
   public interface IGridView
   {
      event EventHandler<RowSelectedChangedEventArgs> RowSelectedChanged;

      List<GridRow> Rows { get; }
      List<GridRow> SelectedRows { get; }

      bool HasErrors { get; }
      
      void ClearErrors();
      bool Validate(IGridValidator validator);

      void UpdateGrid();

      /// <summary>
      /// The annotation requires a non-null predicate.
      /// </summary>
      void SetRowVisibility([NotNull] Func<GridRow, bool> meetsRowCriteria);
   }
}
