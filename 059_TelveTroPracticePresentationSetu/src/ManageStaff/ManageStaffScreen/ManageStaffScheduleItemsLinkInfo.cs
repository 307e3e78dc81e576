/*
 * Carries a date range and two optional filters between screens. Unlike the other link-info
 * classes it does not implement INotifyPropertyChanged, so the equality checks in its setters only
 * skip redundant stores and no listener learns of a change.
 */
using TelveTro.Common.Dates;
using TelveTro.Practice.Controls;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    public sealed class ManageStaffScheduleItemsLinkInfo
    {
        private DateRangeControlData _dateRangeControlData;
        /// <summary>
        /// Nullable, so each filter has a third, unset state besides true and false.
        /// </summary>
        private bool? _unassignedOnly;
        private bool? _openOnly;

        public DateRangeControlData DateRangeControlData
        {
            get { return _dateRangeControlData; }
            set
            {
                if (_dateRangeControlData != value)
                {
                    _dateRangeControlData = value;
                }
            }
        }

        public bool? UnassignedOnly
        {
            get { return _unassignedOnly; }
            set
            {
                if (_unassignedOnly != value)
                {
                    _unassignedOnly = value;
                }
            }
        }

        public bool? OpenOnly
        {
            get { return _openOnly; }
            set
            {
                if (_openOnly != value)
                {
                    _openOnly = value;
                }
            }
        }
    }
}
