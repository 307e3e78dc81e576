using System;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

using TelveTro.Common;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
	/// <summary>
	/// This class is responsible for formatting the amount displayed
	/// on an applied amount cell.
	/// </summary>
	internal class AppliedAmountDataFilter : IEditorDataFilter
	{
		#region IEditorDataFilter Members

		/// <summary>
		/// Formats the displayed amount without a currency symbol and as an absolute value, so
		/// -12.50 and 12.50 look the same.
		/// </summary>
		public object Convert(EditorDataFilterConvertArgs conversionArgs)
		{
			//only convert values passed from the owner to the editor
			if (conversionArgs.Direction == ConversionDirection.OwnerToEditor)
			{
				//check for a grid cell
				UltraGridCell cell = conversionArgs.Context as UltraGridCell;
				// A value that isn't in a grid cell, or isn't a decimal, is returned unchanged and
				// the editor's usual formatting applies.
				if (cell != null)
				{
					//check to see if we're working with an amount cell
					if (cell.Column.Key == "amount"
						|| cell.Column.Key == LedgerEntryApplicationEntity.AppliedAmount
						|| cell.Column.Key == "amount")
					{
						//perform formatting if it's a decimal
						decimal? decimalValue = conversionArgs.Value as Decimal?;
						// Null or non-decimal values fail this check, and the filter leaves them
						// to the default conversion.
						if (decimalValue.HasValue)
						{
							//mark as handled
							conversionArgs.Handled = true;

							//format it without symbols
							return Formatter.FormatCurrencyWithoutSymbol(
								Math.Abs(decimalValue.Value));
						}
					}
				}
			}

			//otherwise, just return the value as is
			return conversionArgs.Value;
		}

		#endregion
	}
}
