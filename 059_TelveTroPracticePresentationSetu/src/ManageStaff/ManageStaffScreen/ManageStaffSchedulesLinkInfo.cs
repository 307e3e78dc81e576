/*
 * Bundles the date range data and three optional filter flags, raising PropertyChanged by property
 * name whenever a setter receives a value that differs from the stored one. A listener can rebuild
 * its view on each event, and assigning the current value again raises nothing. The flags are
 * independent: setting OverAssignedOnly does not clear UnderAssignedOnly or OpenOnly.
 */
using System.ComponentModel;
using TelveTro.Practice.Controls;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    public sealed class ManageStaffSchedulesLinkInfo : INotifyPropertyChanged
    {
        private DateRangeControlData _dateRangeControlData;
        /// <summary>
        /// Null leaves a filter unset, which is distinct from false; the setter compares with the
        /// lifted != operator, so changing null to false still counts as a change and notifies.
        /// </summary>
        private bool? _overAssignedOnly;
        private bool? _underAssignedOnly;
        private bool? _openOnly;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Private rather than protected virtual, because the class is sealed and only its own
        /// setters raise the event.
        /// </summary>
        private void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // The local copy keeps the null check and the call on the same delegate even if a
            // handler unsubscribes concurrently.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler.Invoke(this, e);
            }
        }

        public DateRangeControlData DateRangeControlData
        {
            get { return _dateRangeControlData; }
            set
            {
                if (_dateRangeControlData != value)
                {
                    _dateRangeControlData = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("DateRangeControlData"));
                }
            }
        }

        public bool? OverAssignedOnly
        {
            get { return _overAssignedOnly; }
            set
            {
                if (_overAssignedOnly != value)
                {
                    _overAssignedOnly = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("OverAssignedOnly"));
                }
            }
        }

        public bool? UnderAssignedOnly
        {
            get { return _underAssignedOnly; }
            set
            {
                if (_underAssignedOnly != value)
                {
                    _underAssignedOnly = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("UnderAssignedOnly"));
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
                    OnPropertyChanged(new PropertyChangedEventArgs("OpenOnly"));
                }
            }
        }
    }
}
