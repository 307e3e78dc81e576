/*
 * View contract for choosing what to bill, built on IBillingView. It raises select-all,
 * deselect-all, detail, quick, standard and zero bill, and result-limit events. It exposes the
 * filter, the billing method, the positive and negative WIP choices, and the result limit.
 */
using System;
using TelveTro.Common.Controls.Filters;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Billing.Grid;
using TelveTro.Practice.Billing.Models;

namespace TelveTro.Practice.Billing.Selection
{
   public interface ISelectionView : IBillingView
   {
      event EventHandler SelectAll;
      event EventHandler DeselectAll;
      event EventHandler DetailBill;
      event EventHandler QuickBill;
      event EventHandler StandardBill;
      event EventHandler ZeroBill;
      event EventHandler ResultLimitIncreased;

      ApplyFilterEventArgs ApplyFilterEventArgs { get; }

      BillingMethod BillingMethod { get; }
      bool PositiveWip { get; }
      bool NegativeWip { get; }

      /// <summary>
      /// Both grids are redeclared with new so that they are exposed as SelectionGridController.
      /// </summary>
      new SelectionGridController LeftGrid { get; }
      new SelectionGridController RightGrid { get; }

      int ResultLimit { get; set; }
      void SetResultLimitVisible(bool value);
      bool Loading { get; set; }
      void HandleSelectionChanged(bool rowsAreSelected);
   }
}
