/*
 * Editor data filter that shows stored dates in local time: on the way to display, DateTime values
 * not already Local are treated as UTC and converted; other directions, nulls and non-DateTime
 * values pass through unchanged.
 */
using System;
using Infragistics.Win;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    public class DateUtcToLocalTimeDataFilter : IEditorDataFilter
    {
        public object Convert( EditorDataFilterConvertArgs conversionArgs )
        {
            if ( conversionArgs.Direction == ConversionDirection.EditorToDisplay )
            {
                conversionArgs.Handled = true;

                if ( conversionArgs.Value != null )
                {
                    var nullableDateTime = conversionArgs.Value as DateTime?;
                    if ( nullableDateTime != null )
                    {
                        if ( nullableDateTime.Value.Kind == DateTimeKind.Local )
                        {
                            return nullableDateTime.Value;
                        }

                        return ConvertToLocalTime( nullableDateTime.Value );
                    }
                }
            }

            return conversionArgs.Value;
        }

        /// <summary>
        /// SpecifyKind relabels the value as UTC without shifting it, so Unspecified input counts
        /// as UTC.
        /// </summary>
        public static DateTime ConvertToLocalTime( DateTime dateUtc )
        {
            return DateTime.SpecifyKind( dateUtc, DateTimeKind.Utc ).ToLocalTime();
        }
    }
}
