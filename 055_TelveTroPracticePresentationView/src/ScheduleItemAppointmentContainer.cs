/*
 * Holds the identifying values of one schedule item: its item key, optional entry key, item type,
 * date type and owner key. The constructor sets all of them once, and none can change afterwards.
 * ScheduleItemDeleteClickMultipleArgs carries a sequence of these containers.
 */
#region

using TelveTro.PracticeSchema.Enumerations;

#endregion

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    public class ScheduleItemAppointmentContainer
    {
        private readonly int _scheduleItemKey;
        private readonly int? _scheduleEntryKey;
        private readonly ScheduleItemType _scheduleItemType;
        private readonly ScheduleItemDateType _dateType;
        private readonly string _ownerKey;

        /// <summary>
        /// Values are stored as given with no checks, so a null ownerKey stays null.
        /// </summary>
        public ScheduleItemAppointmentContainer(int scheduleItemKey, int? scheduleEntryKey, ScheduleItemType scheduleItemType,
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
