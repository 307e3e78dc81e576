using System;
using TelveTro.Common;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Controls.Grid {
	/// <summary> Usefull for aggregating the numbers of a summary column on a grid. </summary>
	public class NumberSummaryCalculator : ICustomSummaryCalculator {
		/// <summary>
		/// The instance keeps a running total across calls, so it must not be shared by summaries
		/// computed at the same time.
		/// </summary>
		private readonly NumberStyle _numberStyle;
        private readonly int? _decimalDigits;


		/// <summary> Initializer aggregated totals with the desired number style. </summary>
		public NumberSummaryCalculator( NumberStyle numberStyle, int? decimalDigits = null ) {
			_numberStyle = numberStyle;
            _decimalDigits = decimalDigits;
		}


		private decimal _sumTotal;
		#region ICustomSummaryCalculator Members
		/// <summary> For resetting our counter value. </summary>
		public void BeginCustomSummary( SummarySettings summarySettings, RowsCollection rows ) {
			// Reset at the start of each pass so totals do not build up across recalculations.
			_sumTotal = 0M;
		}


		/// <summary> For each value, aggregate. </summary>
		public void AggregateCustomSummary( SummarySettings summarySettings, UltraGridRow row ) {
			var val = row.Cells[summarySettings.SourceColumn].Value;
			// DBNull cells are skipped. Other values are converted with the current culture, so a
			// non-numeric string throws.
			if ( val != DBNull.Value ) {
				var number = Convert.ToDecimal( val, Formatter.CurrentCulture );
				_sumTotal += number;
			}
		}

		/// <summary> Renders the final value formatted given the desired style. </summary>
		public object EndCustomSummary( SummarySettings summarySettings, RowsCollection rows ) 
            => _sumTotal.Format( _numberStyle, Formatter.CurrentCulture, _decimalDigits );

		#endregion
	}

}
