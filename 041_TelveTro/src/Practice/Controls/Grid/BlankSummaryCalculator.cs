/*
 * Custom grid summary that ignores every row and always returns an empty string, so a summary
 * using it shows nothing.
 */
using System;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Controls.Grid {
   internal class BlankSummaryCalculator : ICustomSummaryCalculator {
      #region ICustomSummaryCalculator Members

      public void BeginCustomSummary(SummarySettings summarySettings, RowsCollection rows) {
      }

      public void AggregateCustomSummary(SummarySettings summarySettings, UltraGridRow row) {
      }

      public object EndCustomSummary(SummarySettings summarySettings, RowsCollection rows) {
         return String.Empty;
      }

      #endregion
   }
}
