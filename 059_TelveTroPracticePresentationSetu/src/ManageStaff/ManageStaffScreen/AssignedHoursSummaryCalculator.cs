using JetBrains.Annotations;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
	/// <summary>
	/// Grid footer summary that adds the raw AssignedHours values of the summarised rows.
	/// </summary>
	internal class AssignedHoursSummaryCalculator : ICustomSummaryCalculator
	{
		private decimal _sum;

		public void BeginCustomSummary(SummarySettings summarySettings, RowsCollection rows)
		{
			// Reset for each summary pass, so totals never carry over between recalculations.
			this._sum = 0;
		}

		public void AggregateCustomSummary(SummarySettings summarySettings, UltraGridRow row)
		{
			// We can only sum based on the raw values since the cells could have different rounding rules defined.
			var value = row.Cells["AssignedHours"].Value as decimal?;
			// Null or non-decimal cells are skipped rather than counted as zero.
			if (value != null)
			{
				this._sum += value.Value;
			}
		}

		public object EndCustomSummary(SummarySettings summarySettings, RowsCollection rows)
		{
			return this._sum;
		}
	}
}
