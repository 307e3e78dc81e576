/*
 * Shows remaining hours with negatives clamped to zero, formatted at the scale of BudgetedHours.
 * Every other direction passes the value through unchanged.
 */
using TelveTro.Common;
using TelveTro.Practice.Controls.DataFilters;
using TelveTro.PracticeSchema;
using Infragistics.Win;

namespace TelveTro.Practice.Presentation.DataFilters {
    public class RemainingHoursDataFilter : IEditorDataFilter {
        public object Convert(EditorDataFilterConvertArgs conversionArgs) {
            switch (conversionArgs.Direction) {
                case ConversionDirection.OwnerToEditor: {
                        // The as-cast gives null for a null or non-decimal value, which is left
                        // unhandled.
                        decimal? value = conversionArgs.Value as decimal?;
                        if (value != null ) {
                            conversionArgs.Handled = true;
                            // For example, -3.5 displays as zero and 12 displays as 12, both
                            // formatted at the BudgetedHours scale.
                            return Formatter.FormatNumber(System.Math.Max(value.Value, 0m), Formatter.CurrentCulture, ScheduleItemEntity.BudgetedHours.Scale);
                        }
                        break;
                    }
                default:
                    break;
            }
            return conversionArgs.Value;
        }
    }
}
