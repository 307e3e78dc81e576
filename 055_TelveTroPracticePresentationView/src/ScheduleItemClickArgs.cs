/*
 * Event data for a click on a schedule item. The item key, entry key, item type, date type and
 * owner key are fixed at construction, and Cancel is the only value that can be changed
 * afterwards.
 */
using System;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    public class ScheduleItemClickArgs : EventArgs
    {
        private readonly int _scheduleItemKey;
        private readonly int? _scheduleEntryKey;
        private readonly ScheduleItemType _scheduleItemType;
        private readonly ScheduleItemDateType _dateType;
        private readonly string _ownerKey;

        /// <summary>
        /// Values are stored as given with no checks, so a null ownerKey stays null.
        /// </summary>
        public ScheduleItemClickArgs(int scheduleItemKey, int? scheduleEntryKey, ScheduleItemType scheduleItemType,
            ScheduleItemDateType dateType, string ownerKey)
        {
            _scheduleItemKey = scheduleItemKey;
            _scheduleEntryKey = scheduleEntryKey;
            _scheduleItemType = scheduleItemType;
            _dateType = dateType;
            _ownerKey = ownerKey;
        }

        public int? ScheduleEntryKey
        {
            get { return _scheduleEntryKey; }
        }

        public bool Cancel { get; set; }

        public string OwnerKey
        {
            get { return _ownerKey; }
        }

        public ScheduleItemDateType DateType
        {
            get { return _dateType; }
        }

        public ScheduleItemType ScheduleItemType
        {
            get { return _scheduleItemType; }
        }

        public int ScheduleItemKey
        {
            get { return _scheduleItemKey; }
        }
    }
}
