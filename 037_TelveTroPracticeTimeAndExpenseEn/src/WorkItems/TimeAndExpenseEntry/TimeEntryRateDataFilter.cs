using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
	using SheetEntryEntity = TelveTro.PracticeSchema.SheetEntryEntity;

	/// <summary>
	/// If the Rate cell of a time entry is otherwise empty and the entry uses a fixed rate,
	/// then the fixed rate description is displayed in the cell
	/// </summary>
	public class TimeEntryRateDataFilter : IEditorDataFilter
	{

		//****************************************************************************
		public TimeEntryRateDataFilter(bool easyCheckOnly)
		{
			_easyCheckOnly = easyCheckOnly;
		}

		private readonly bool _easyCheckOnly;

		/// <summary>
		/// The EditorDataFilterConvertArgs provides the conversion direction, the context (parameter), and other information. 
		///	</summary>
		public object Convert(EditorDataFilterConvertArgs conversionArgs)
		{
			if (conversionArgs.Direction == ConversionDirection.OwnerToEditor)
			{
				UltraGridCell cellWithTheProposedValue = conversionArgs.Context as UltraGridCell;
				if (cellWithTheProposedValue != null)
				{
					// A substitute is shown only for an empty cell, so a rate already entered is
					// never overridden.
					string value = cellWithTheProposedValue.Value as string;         // Only process when the edit cell is empty/null
					if (string.IsNullOrEmpty(value))                                      // since our dynamically displayed word/description is inserted when this cell is empty
					{
						int? activityMethodKey = cellWithTheProposedValue.Row.Cells[SheetEntryEntity.ActivityActivityMethodKey].Value as int?;
						int? staff_billing_rate_Key = cellWithTheProposedValue.Row.Cells[SheetEntryEntity.StaffBillingRateKey].Value as int?;
						if (activityMethodKey.HasValue)
						{
							if (activityMethodKey == (int)ActivityMethod.Time)
							{
								// A time entry with a missing or zero staff billing rate key is
								// shown as the fixed rate.
								if (!staff_billing_rate_Key.HasValue || staff_billing_rate_Key.Value == 0)
								{
									DataRowView drv = (DataRowView)cellWithTheProposedValue.Row.ListObject;
									// With easyCheckOnly set, the fixed-rate lookup on the row is
									// skipped and Fixed is always shown.
									if ((_easyCheckOnly || Models.TimeEntry_SheetEntryModel.DetermineFixedRate(drv.Row, null, null)))
									{
										conversionArgs.Handled = true;
										return EnumCache.GetTranslatedEnumDescription(RateType.FixedRate);
									}
								}
							}
						}
					}
				}
			}
			return conversionArgs.Value;      // Otherwise, dont fiddle with the value
		}

	}
}
