/*
 * Represents a serializable appointment for a schedule item, carrying its key, type, date type, an
 * optional entry key, scheduled minutes and a calendar category. The internal constructor records
 * the original inclusive span in minutes and a separate exclusive end; ExclusiveEndDate compares
 * the current span with that original span to decide whether the end is still inclusive.
 * GetObjectData writes the extra values under fixed names, and the serialization constructor reads
 * them back by the same names, so renaming a key on only one side loses that value when the object
 * is loaded.
 */
#region

using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Shared.Serialization;
using Infragistics.Win.UltraWinSchedule;

#endregion

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    [Serializable]
    public class ScheduleItemAppointment : Appointment
    {
        private readonly ScheduleItemType _scheduleItemType;
        private readonly DateTime _orignalEndDateExclusive;
        private readonly string _description;
        private readonly int _originalDurationInMinutes;
        /// <summary>
        /// Stays null unless a value is given; the property's setter skips assigning an equal
        /// value.
        /// </summary>
        private int? _scheduleEntryScheduledMinutes;

        // In Infragistics 2008 serialization for UltraCalendars is broken
        // http://www.infragistics.com/forumdata/Forum_17926_2009_10_14_2_42_8.aspx
        public ScheduleItemAppointment(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Only the custom values written by GetObjectData are restored here; other entries
            // are ignored in this loop.
            foreach (SerializationEntry entry in info)
            {
                // Each restored value is matched by entry name, and entries with any other name
                // fall through the switch untouched.
                Console.WriteLine(entry.Name);
                // Skips the base object default deserialization
                switch (entry.Name)
                {
                    case "ScheduleItemDateType":
                        ScheduleItemDateType =
                            (ScheduleItemDateType) Utils.DeserializeProperty(entry, typeof (ScheduleItemDateType),
                                                                             ScheduleItemDateType);
                        break;
                    case "ScheduleItemKey":
                        ScheduleItemKey = (int) Utils.DeserializeProperty(entry, typeof (int), ScheduleItemKey);
                        break;
                    case "ScheduleItemType":
                        _scheduleItemType =
                            (ScheduleItemType) Utils.DeserializeProperty(entry, typeof (ScheduleItemType),
                                                                         _scheduleItemType);
                        break;
                    case "OriginalDurationInMinutes":
                        _originalDurationInMinutes =
                            (int) Utils.DeserializeProperty(entry, typeof (int), _originalDurationInMinutes);
                        break;
                    // This key must match the one GetObjectData writes, character for character.
                    case "OrignalEndDateExclusive":
                        _orignalEndDateExclusive =
                            (DateTime) Utils.DeserializeProperty(entry, typeof (DateTime), _orignalEndDateExclusive);
                        break;
                    // Unboxing straight to int? keeps a stored null as null and a stored int as
                    // its value.
                    case "ScheduleEntryKey":
                        ScheduleEntryKey = (int?) entry.Value;
                        break;
                    case "ScheduleEntryScheduledMinutes":
                        ScheduleEntryScheduledMinutes = (int?) entry.Value;
                        break;
                    case "CalendarCategoryKey":
                        CalendarCategoryKey = (int?) entry.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// The base appointment gets the inclusive end, and the exclusive end is kept only for
        /// OrignalEndDateExclusive. The span is truncated to whole minutes; for example, 09:00 to
        /// 09:59 gives 59.
        /// </summary>
        internal ScheduleItemAppointment(DateTime startDateLocalTime, DateTime endDateInclusiveLocalTime,
                                         DateTime endDateExlusiveLocalTime, bool isAllDayEvent, ScheduleItemType type,
                                         string description, int scheduleItemKey, ScheduleItemDateType scheduleItemDateType,
                                         int? scheduleEntryKey,
                                         int? scheduleEntryScheduledMinutes, int? calendarCategoryKey)
            : base(startDateLocalTime, endDateInclusiveLocalTime)
        {
            _orignalEndDateExclusive = endDateExlusiveLocalTime;
            _description = description;
            base.Subject = description;
            ScheduleEntryScheduledMinutes = scheduleEntryScheduledMinutes;
            _originalDurationInMinutes = (int) (endDateInclusiveLocalTime - startDateLocalTime).TotalMinutes;

            _scheduleItemType = type;
            ScheduleItemKey = scheduleItemKey;
            ScheduleItemDateType = scheduleItemDateType;

            base.AllDayEvent = isAllDayEvent;
            ScheduleEntryKey = scheduleEntryKey;
            CalendarCategoryKey = calendarCategoryKey;
        }

        public DateTime OrignalEndDateExclusive
        {
            get { return _orignalEndDateExclusive; }
        }

        public int? ScheduleEntryScheduledMinutes
        {
            get { return _scheduleEntryScheduledMinutes; }
            set
            {
                if (value == _scheduleEntryScheduledMinutes)
                    return;

                _scheduleEntryScheduledMinutes = value;
            }
        }

        /// <summary>
        /// While the span still equals the original minutes, the end is treated as inclusive and
        /// one minute is added. For example, an appointment created as 09:00 to 09:59 returns
        /// 10:00. If it is resized to end at 10:30, the span of 90 no longer equals 59, so 10:30 is
        /// returned. Moving it without resizing keeps the span and so keeps the added minute.
        /// </summary>
        public DateTime ExclusiveEndDate
        {
            get
            {
                if ((int) (EndDateTime - StartDateTime).TotalMinutes - _originalDurationInMinutes == 0)
                {
                    return EndDateTime.AddMinutes(1);
                }
                return EndDateTime;
            }
        }

        public ScheduleItemType ScheduleItemType
        {
            get { return _scheduleItemType; }
        }

        /// <summary>
        /// Set only by the constructors.
        /// </summary>
        public int ScheduleItemKey { get; private set; }
        public int? ScheduleEntryKey { get; internal set; }

        public ScheduleItemDateType ScheduleItemDateType { get; set; }

        public int? CalendarCategoryKey { get; set; }

        /// <summary>
        /// Base data is written first, then the extra values under the names the serialization
        /// constructor looks for.
        /// </summary>
        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("ScheduleItemDateType", ScheduleItemDateType);
            info.AddValue("ScheduleItemKey", ScheduleItemKey);
            info.AddValue("ScheduleItemType", _scheduleItemType);
            info.AddValue("OriginalDurationInMinutes", _originalDurationInMinutes);
            info.AddValue("OrignalEndDateExclusive", _orignalEndDateExclusive);
            info.AddValue("ScheduleEntryKey", ScheduleEntryKey);
            info.AddValue("ScheduleEntryScheduledMinutes", ScheduleEntryScheduledMinutes);
            info.AddValue("CalendarCategoryKey", CalendarCategoryKey);
        }
    }
}
