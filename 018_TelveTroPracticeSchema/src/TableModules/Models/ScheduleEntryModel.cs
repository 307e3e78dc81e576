/*
 * Models one schedule entry row whose start is stored in UTC and whose length is stored as a whole
 * number of minutes. The end is derived as start plus duration, and the stored end column is a
 * copy that is rewritten whenever StartUtc or Duration is set. The local and time-zone views of
 * start and end all convert to and from StartUtc and EndUtc. The two time zones are kept as short
 * keys that the data service turns into TimeZoneInfo values. AllDayEvent is computed from local
 * midnights, and setting it reshapes start and duration so that the getter agrees.
 */
using System;
using System.Data;
using System.Globalization;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.Models;
using Microsoft.VisualBasic;
using static System.TimeZoneInfo;
using static System.Data.DataRowExtensions;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using Math = TelveTro.Common.MathTools;

namespace TelveTro.PracticeSchema.TableModules.Models
{
    public class ScheduleEntryModel : ModelBase
    {
        private const int MinutesPerDay = 1440;

        public int ScheduleEntryKey
        {
            get => GetValue_Int(ScheduleEntryEntity.ScheduleEntryKey);
            set => SetValue_Int(ScheduleEntryEntity.ScheduleEntryKey, value);
        }

        public int ScheduleItemKey
        {
            get => GetValue_Int(ScheduleEntryEntity.ScheduleItemKey);
            set => SetValue_Int(ScheduleEntryEntity.ScheduleItemKey, value);
        }

        public int StaffKey
        {
            get => GetValue_Int(ScheduleEntryEntity.StaffKey);
            set => SetValue_Int(ScheduleEntryEntity.StaffKey, value);
        }

        public DateTime StartInStartTimeZone
        {
            get
            {
                DateTime startUtc = StartUtc;
                TimeZoneInfo startTimeZone = StartTimeZone;
                DateTime result = ConvertTimeFromUtc(startUtc, startTimeZone);
                DateTimeTools.RequireDateTimeKind(result, DateTimeKind.Unspecified);
                return result;
            }
            // Converts a wall-clock time in the entry's start zone to UTC. Duration is kept, so
            // the end moves with the start.
            set => StartUtc = ConvertTimeToUtc(value, StartTimeZone);
        }

        public DateTime StartLocal
        {
            get
            {
                DateTime result = StartUtc.ToLocalTime();
                DateTimeTools.RequireDateTimeKind(result, DateTimeKind.Local);
                return result;
            }
            set
            {
                // Only Local-kind values are accepted. After the move the start zone is reset to
                // the machine's local zone, so the zone views match the value given.
                DateTimeTools.RequireDateTimeKind(value, DateTimeKind.Local);

                StartUtc = value.ToUniversalTime();
                StartTimeZone = Local;
            }
        }

        public DateTime StartUtc
        {
            // The stored value is re-marked as UTC without any conversion, because the column
            // holds UTC whatever kind the row hands back.
            get => GetValue_DateTime(ScheduleEntryEntity.ScheduleEntryStartUtc).ChangeKind(DateTimeKind.Utc);
            set
            {
                // The value passes through TruncateToMinute before it is stored. The end column is
                // then rewritten from the unchanged duration; for example, moving the start from
                // 09:00 to 10:00 with Duration 60 stores an end of 11:00.
                SetValue_DateTime(ScheduleEntryEntity.ScheduleEntryStartUtc, value.TruncateToMinute());
                DataSourceRow[ScheduleEntryEntity.ScheduleEntryEndUtc] = EndUtc;
            }
        }

        public DateTime EndInEndTimeZone
        {
            get
            {
                DateTime result = ConvertTimeFromUtc(EndUtc, EndTimeZone);
                DateTimeTools.RequireDateTimeKind(result, DateTimeKind.Unspecified);
                return result;
            }
            set => EndUtc = ConvertTimeToUtc(value, EndTimeZone);
        }

        public DateTime EndLocal
        {
            get
            {
                DateTime result = EndUtc.ToLocalTime();
                DateTimeTools.RequireDateTimeKind(result, DateTimeKind.Local);
                return result;
            }
            set
            {
                DateTimeTools.RequireDateTimeKind(value, DateTimeKind.Local);

                EndUtc = value.ToUniversalTime();
                EndTimeZone = Local;
            }
        }

        public DateTime EndUtc
        {
            get => StartUtc.AddMinutes(Duration);
            // Setting the end changes only Duration, using the minute difference that
            // DateAndTime.DateDiff counts from StartUtc. For example, a start of 09:00 and an end
            // of 10:30 give 90, and an end before the start gives a negative duration.
            set => Duration = Convert.ToInt32(DateAndTime.DateDiff(DateInterval.Minute, StartUtc, value));
        }

        public bool AllDayEvent
        {
            // This is true only when both the local start and the local end fall on midnight and
            // the end is after the start. A zero-length entry at midnight is therefore not
            // all-day.
            get => StartLocal.TimeOfDay == TimeSpan.Zero && StartUtc < EndUtc && EndLocal.TimeOfDay == TimeSpan.Zero;
            set
            {
                // The early return leaves an entry that is already in the requested state
                // untouched.
                if (AllDayEvent == value)
                    return;

                if (value)
                {
                    DateTime start = StartLocal;
                    int duration = Duration;
                    // The start snaps back to local midnight of its own date. Duration is
                    // unchanged, so the end moves back by the same amount.
                    if (start.TimeOfDay != TimeSpan.Zero)
                        StartLocal = start.Date;
                    // This undoes the 30 minutes added when all-day was switched off: 1470 becomes
                    // 1440 and 2910 becomes 2880. Otherwise the duration is rounded up to whole
                    // days: 90 becomes 1440 and 1500 becomes 2880, while 0 stays 0.
                    if (duration > MinutesPerDay && (duration - 30) % MinutesPerDay == 0)
                        Duration = duration - 30;
                    else
                    {
                        int remainder = duration % MinutesPerDay;
                        if (remainder != 0)
                            Duration = duration + (MinutesPerDay - remainder);
                    }

                    StartTimeZone = Local;
                    EndTimeZone = Local;
                }
                else
                {
                    DateTime start = StartLocal;
                    int duration = Duration;

                    // The entry becomes a timed one at 08:00 local on the same date and is
                    // lengthened by 30 minutes. For example, a one-day entry becomes 08:00 for
                    // 1470 minutes, which the branch above turns back into 1440.
                    StartLocal = start.Date.AddHours(8);
                    Duration = duration + 30;

                    StartTimeZone = Local;
                    EndTimeZone = Local;
                }
            }
        }

        public int Duration
        {
            get => GetValue_Int(ScheduleEntryEntity.ScheduleEntryDuration);
            set
            {
                // Writing the duration also rewrites the stored end column, so that column stays
                // equal to StartUtc plus Duration.
                SetValue_Int(ScheduleEntryEntity.ScheduleEntryDuration, value);
                DataSourceRow[ScheduleEntryEntity.ScheduleEntryEndUtc] = EndUtc;
            }
        }

        public int Scheduled
        {
            get => GetValue_Int(ScheduleEntryEntity.ScheduleEntryScheduled);
            set => SetValue_Int(ScheduleEntryEntity.ScheduleEntryScheduled, value);
        }

        public decimal ScheduledHours
        {
            // Hours are reported only when the scheduled amount is non-zero and the entry has not
            // yet ended. Minutes are divided by 60 and rounded to two places by MathTools, so 100
            // gives 1.67. Setting converts hours back to whole minutes, so 1.25 gives 75.
            get => Scheduled != 0 && EndUtc >= DateTime.UtcNow ? (Math.Round(Convert.ToDecimal(Scheduled) / 60, 2)) : (0m);
            set => Scheduled = Convert.ToInt32((Math.Round(value * 60, 0)));
        }

        public TimeZoneInfo StartTimeZone
        {
            get
            {
                // The stored key is read as an object and converted to short with the invariant
                // culture before the data service resolves it to a zone.
                short timeZoneKey = Convert.ToInt16(GetValue_Object(ScheduleEntryEntity.ScheduleEntryStartTimeZoneKey), CultureInfo.InvariantCulture);
                return OurDataService.GetTimeZoneInfo(timeZoneKey);
            }
            set
            {
                short timeZoneKey = OurDataService.GetTimeZoneKey(value);
                SetValue_Object(ScheduleEntryEntity.ScheduleEntryStartTimeZoneKey, timeZoneKey);
            }
        }

        /// <summary>
        /// The time-zone lookups need the data service as IDataService. The cast throws if
        /// DataService is of another type.
        /// </summary>
        private IDataService OurDataService => (IDataService)DataService;

        public TimeZoneInfo EndTimeZone
        {
            get
            {
                short timeZoneKey = Convert.ToInt16(GetValue_Object(ScheduleEntryEntity.ScheduleEntryEndTimeZoneKey), CultureInfo.InvariantCulture);
                return OurDataService.GetTimeZoneInfo(timeZoneKey);
            }
            set
            {
                short timeZoneKey = OurDataService.GetTimeZoneKey(value);
                SetValue_Object(ScheduleEntryEntity.ScheduleEntryEndTimeZoneKey, timeZoneKey);
            }
        }

        public int? CalendarCategoryKey
        {
            // The category key lives in a column named by CalendarCategoryEntity and may be null.
            get => GetValue_NullableInt(CalendarCategoryEntity.CalendarCategoryKey);
            set => SetValue_NullableInt(CalendarCategoryEntity.CalendarCategoryKey, value);
        }
    }
}
