/*
 * Converts grid cell values between stored decimal hours and the text an Infragistics editor shows
 * and accepts. When the filter is built with translateToMinutes, the user prefers minute entry and
 * the row's activity method is Time, the display shows whole minutes (hours times 60) and typed
 * minutes are divided by 60 on the way back. In every other case values are formatted or parsed
 * with the configured decimal places. The activity method comes from an optional override
 * function, falling back to GetActivityMethod, which looks in the bound row, then the dataset's
 * Activity table, then a service query. All parsing goes through ParseDecimalImpliedDecimal, which
 * honours the user's implied-decimal preference.
 */
using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
	public class TimeImpliedDecimalDataFilter : IEditorDataFilter
	{
		private readonly int _decimalNumber;
		private readonly NumberStyle _numberStyle;
		private readonly bool _translateToMinutes;
		private readonly Func<UltraGridCell, ActivityMethod?> _getActivityMethodFunc;

		/// <summary>
		/// Returns null when the cell or row is missing, when the row's list object is not a type
		/// handled here, or when no activity row can be found.
		/// </summary>
		internal static ActivityMethod? GetActivityMethod(UltraGridCell cell)
		{
			if ((cell != null) && (cell.Row != null))
			{
				if (cell.Row.ListObject is DataRowView)
				{
					var dataRow = ((DataRowView)cell.Row.ListObject).Row;

					// if method is populated, save the db call
                    var activityMethod = (ActivityMethod?)dataRow.Field<int?>("activity__activity_method_KEY");

					// The cached method is only trusted while activity_KEY is unchanged, because a
					// newly chosen activity may carry a different method.
					if (activityMethod.HasValue && !DataSetTools.IsModified(dataRow, "activity_KEY"))
						return activityMethod;

					var activityKey = dataRow.Field<int?>("activity_KEY");

					if (activityKey.HasValue)
					{
						// The dataset's local Activity table is searched first; only on a miss is
						// the service queried, fetching just the method key column.
						var activityRow = dataRow.Table.DataSet.Tables["Activity"].Rows.Find(activityKey.Value) ?? ServiceManager.CurrentDataService.QueryRow(Entities.Activity.Restrict(Fields.ActivityKey == activityKey.Value).DropAllBut(Fields.ActivityMethodKey));

						if (activityRow != null)
							return (ActivityMethod?)activityRow.Field<int?>(ActivityEntity.ActivityMethodKey);
					}
				}
                else if (cell.Row.ListObject is Models.TimeEntry_SheetEntrySummaryModel) // only used in approval
					return ActivityMethod.Time;
				else if (cell.Row.ListObject is Models.TimeEntry_SheetEntryModel)
				{
					var sheetEntryModel = (Models.TimeEntry_SheetEntryModel)cell.Row.ListObject;

					// if method is populated, save the findrow call
					if (sheetEntryModel.Activity_activityMethodKEY.HasValue && !DataSetTools.IsModified(sheetEntryModel.DataSourceRow, "activity_KEY"))
						return (ActivityMethod?)sheetEntryModel.Activity_activityMethodKEY;

					// default to method on the sheet entry if present
					if (Enum.IsDefined(typeof(ActivityMethod), sheetEntryModel.SheetEntryActivityMethod.GetValueOrDefault()))
						return sheetEntryModel.SheetEntryActivityMethod;
				}
			}

			return null;
		}

		public TimeImpliedDecimalDataFilter(int decimalNumber, NumberStyle numberStyle, bool translateToMinutes, Func<UltraGridCell, ActivityMethod?> getActivityMethodOverrideFunc = null)
		{
            _decimalNumber = decimalNumber;
            _numberStyle = numberStyle;
            _translateToMinutes = translateToMinutes;
            // The override wins when it returns a value; a null from it, or no override at all,
            // falls back to GetActivityMethod.
            _getActivityMethodFunc = (cell) => getActivityMethodOverrideFunc?.Invoke(cell) ?? GetActivityMethod(cell);
        }

        public object Convert(EditorDataFilterConvertArgs conversionArgs)
		{
			// Null and DBNull skip all conversion and are handed back unchanged.
			if ((conversionArgs.Value != null) && (conversionArgs.Value != DBNull.Value))
			{
				if (_translateToMinutes && UserPreferences.Instance.TimeEntryMethod == TimeStyle.Minutes)
				{
					var activityMethod = _getActivityMethodFunc(conversionArgs.Context as UltraGridCell);

					if (activityMethod == ActivityMethod.Time)
						switch (conversionArgs.Direction)
						{
							case ConversionDirection.EditorToDisplay:  // db value (hours) to display value (minutes)

								if (!(conversionArgs.Value is string)) // we're assuming strings aren't format safe, but if not indexes off
								{
									conversionArgs.Handled = true;
									var dblValue = System.Convert.ToDecimal(conversionArgs.Value, Formatter.CurrentCulture);
									// Example: 1.25 hours becomes 75 minutes and 0.0083 hours
									// becomes 0.498, which rounds to 0, both formatted with no
									// decimals.
									return Formatter.Format(Math.Round(60 * dblValue, MidpointRounding.AwayFromZero), _numberStyle, Formatter.CurrentCulture, 0, true);
								}

								// A string here falls through the switch, and the general
								// EditorToDisplay branch also skips strings, so it comes back
								// unchanged.
								break;
							case ConversionDirection.DisplayToEditor:  // display value (minutes) to db value (hours)

								conversionArgs.Handled = true;

								// convert the value to a display value
								object value = conversionArgs.Value;

								// A decimal is formatted first so it takes the same string parsing
								// path as typed text.
								if (value is decimal)
									value = Formatter.Format((decimal)value, _numberStyle, Formatter.CurrentCulture, 0, true);

								var parsedValue = ParseDecimalImpliedDecimal(System.Convert.ToString(value, Formatter.CurrentCulture), _numberStyle, 0); // ensure int value

								if (parsedValue != null)
									return Math.Round(parsedValue.Value / 60, _decimalNumber, MidpointRounding.AwayFromZero);

								return DBNull.Value;
						}
				}

				// Reached when minute translation is off, when the method is not Time, or when a
				// string was passed in minutes display mode.
				if (conversionArgs.Direction == ConversionDirection.EditorToDisplay)
				{
					if (!(conversionArgs.Value is string)) // we're assuming strings aren't format safe, but if not indexes off
					{
						conversionArgs.Handled = true;

						return Formatter.Format(System.Convert.ToDecimal(conversionArgs.Value, Formatter.CurrentCulture), _numberStyle, Formatter.CurrentCulture, _decimalNumber, false);
					}
				}
				else if (conversionArgs.Direction == ConversionDirection.DisplayToEditor)
				{
					var stringValue = conversionArgs.Value as string;

					if (stringValue != null)
					{
						conversionArgs.Handled = true;

						var result = ParseDecimalImpliedDecimal(stringValue, _numberStyle, _decimalNumber);

						if (result == null)
							return DBNull.Value;

						return result.GetValueOrDefault();
					}
				}
			}
			
			return conversionArgs.Value;
		}

		public static decimal? ParseDecimalImpliedDecimal(string parseText, NumberStyle numberStyle, int decimalPlaces)
		{
			// With the ImpliedDecimal preference on, 0 is passed as the place count; otherwise
			// decimalPlaces is used. Either way, a parsed value is then rounded to decimalPlaces.
			// On a failed parse, whatever the out value holds is returned.
			if (Formatter.TryParseFractionImpliedDecimal(parseText, numberStyle, UserPreferences.Instance.ImpliedDecimal ? 0 : decimalPlaces, Formatter.CurrentCulture, out decimal? value))
				if (value != null)
					return Math.Round(value.Value, decimalPlaces, MidpointRounding.AwayFromZero);

			return value;
		}
	}
}
