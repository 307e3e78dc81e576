/*
 * Restores a timeline interval control's interval count and unit from saved string-keyed settings,
 * keeping the control's own defaults for anything not stored.
 */
using System;
using System.Linq;
using TelveTro.Common.Settings.Client;
using Infragistics.Win.UltraWinSchedule;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    public static class CalendarControlExtensions
    {
        /// <summary>
        /// The date and time keys hold the unit under two different enum types, while the plain
        /// interval key holds the count.
        /// </summary>
        private const string TimelineHeaderIntervalTimeKey	= "TimelineHeader.IntervalTime";
        private const string TimelineHeaderIntervalDateKey	= "TimelineHeader.IntervalDate";
        private const string TimelineHeaderIntervalKey		= "TimelineHeader.Interval";

        /// <summary>
        ///		Restores the interval key / unit values using the values from the passed settings dictionary.
        /// </summary>
        /// <param name="timelineIntervalControl">	The timeLineTimelineIntervalControl header to set values for.	    </param>
        /// <param name="settings">					The local settings to key values from.	                            </param>
        public static void RestoreIntervalAndUnitValues(this TimelineIntervalControl timelineIntervalControl, CommonStringKeyValueSettings settings)
        {
            Enum defaultUnit = timelineIntervalControl.DefaultUnit;

            DateIntervalUnits? dateIntervalUnits = settings.GetEnumeration<DateIntervalUnits>(TimelineHeaderIntervalDateKey);
            // A stored date unit wins; the time unit is read only when no date unit is saved, so
            // if both exist the time unit is ignored.
            if (dateIntervalUnits.HasValue)
            {
                defaultUnit = dateIntervalUnits.Value;
            }
            else
            {
                TimeIntervalUnits? timeIntervalUnits = settings.GetEnumeration<TimeIntervalUnits>(TimelineHeaderIntervalTimeKey);
                if (timeIntervalUnits.HasValue)
                {
                    defaultUnit = timeIntervalUnits.Value;
                }
            }

            int defaultInterval = timelineIntervalControl.DefaultInterval;

            // Example: with the interval key set to 15 and neither unit key stored, the control is
            // restored to 15 with its DefaultUnit.
            int? intervalValue = settings.GetInt32(TimelineHeaderIntervalKey);
            if (intervalValue != null) 
            {
                defaultInterval = intervalValue.Value;
            }

            // Both values go in one call, after either or both may have fallen back to the
            // control's defaults.
            timelineIntervalControl.RestoreValues(defaultInterval, defaultUnit);
        }
    }
}
