/*
 * A grid summary that totals an amount column. The grid calls BeginCustomSummary to reset the
 * shared total, then AggregateCustomSummary once per row, and EndCustomSummary returns the
 * formatted sum. Which rows count depends on the user's privileges.
 */
#region Using Directives

using TelveTro.Common;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;

#endregion

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    public class AmountSummaryCalculator : ICustomSummaryCalculator
    {
        #region Private Fields

        private decimal _sumTotal;
        private readonly IDataService _currentDataService;

        #endregion

        #region Constructors

        public AmountSummaryCalculator()
        {
            _currentDataService = ServiceManager.CurrentDataService;
        }

        #endregion

        #region ICustomSummaryCalculator Members

        public void BeginCustomSummary(SummarySettings summarySettings, RowsCollection rows)
        {
            // Resetting here keeps a recalculated summary from adding onto the previous total.
            _sumTotal = 0;
        }

        public void AggregateCustomSummary(SummarySettings summarySettings, UltraGridRow row)
        {
            // Without the WIP amount view role, a row counts only if its underlying DataRow
            // rebuilds into a sheet entry whose activity has method key 2 and has an amount. With
            // the role, every row's raw amount cell is summed.
            if (!ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_WIPAmount_View))
            {
                if (row.ListObject is System.Data.DataRowView)
                {
                    TimeEntry_SheetEntryModel model = new TimeEntry_SheetEntryModel(((System.Data.DataRowView)row.ListObject).Row, _currentDataService);
                    if (model.ActivityView != null)
                    {
                        if (model.ActivityView.ActivityMethodKEY == 2)
                        {
                            if (model.Amount.HasValue)
                            {
                                _sumTotal += model.Amount.Value;
                            }
                        }
                    }
                }
            }
            else
            {
                // Values that are not decimal, such as empty cells, are skipped.
                if (row.Cells["amount"].Value is decimal)
                {
                    _sumTotal += (decimal)row.Cells["amount"].Value;
                }
            }
        }

        public object EndCustomSummary(SummarySettings summarySettings, RowsCollection rows)
        {
            // The total is returned as a currency string with no symbol, not as a number.
            return Formatter.FormatCurrencyWithoutSymbol(_sumTotal);
        }

        #endregion
    }
}
