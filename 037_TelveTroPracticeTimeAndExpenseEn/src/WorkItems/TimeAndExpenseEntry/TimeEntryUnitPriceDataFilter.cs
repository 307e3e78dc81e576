/*
 * Editor data filter for a grid's unit price cell. For expense rows it formats the decimal with
 * the configured number of decimal digits, for other activity methods it shows an empty cell, and
 * typed text is parsed back with the implied-decimal parser.
 */
using TelveTro.Common;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
	public class TimeEntryUnitPriceDataFilter : IEditorDataFilter
	{

		//****************************************************************************
		public TimeEntryUnitPriceDataFilter(int numberOfDecimalDigits)
		{
			_numberOfDecimalDigits = numberOfDecimalDigits;
		}

		private readonly int _numberOfDecimalDigits;

		/// <summary>
		/// The EditorDataFilterConvertArgs provides the conversion direction, the context (parameter), and other information. 
		///	</summary>
		public object Convert(EditorDataFilterConvertArgs conversionArgs)
		{
			UltraGridCell cell = conversionArgs.Context as UltraGridCell;

			if (cell != null)
			{
				switch (conversionArgs.Direction)
				{
					case ConversionDirection.EditorToDisplay:
						// Only expense rows show a price; every other activity method is shown as
						// an empty string.
						if (TimeImpliedDecimalDataFilter.GetActivityMethod(cell) == ActivityMethod.Expense)
						{
							decimal? unitPrice = cell.Value as decimal?;

							if (unitPrice.HasValue)
							{
								conversionArgs.Handled = true;
								return Formatter.Format(unitPrice.Value, TelveTro.Common.NumberStyle.Number, Formatter.CurrentCulture, _numberOfDecimalDigits, true);
							}
						}
						else
						{
							conversionArgs.Handled = true;
							return string.Empty;
						}
						// An expense row with no decimal value falls through, and the value is
						// returned unchanged.
						break;

					case ConversionDirection.DisplayToEditor:
						string value = conversionArgs.Value as string;

						if (value != null)
						{
							conversionArgs.Handled = true;
							decimal? result = TimeImpliedDecimalDataFilter.ParseDecimalImpliedDecimal(value, TelveTro.Common.NumberStyle.Number, _numberOfDecimalDigits);
							if (!result.HasValue)
							{
								// Text that does not parse is stored as DBNull rather than zero.
								return DBNull.Value;
							}
							return result.GetValueOrDefault();
						}
						break;
				}
			}
			return conversionArgs.Value;      // Otherwise, dont fiddle with the value
		}

	}
}
