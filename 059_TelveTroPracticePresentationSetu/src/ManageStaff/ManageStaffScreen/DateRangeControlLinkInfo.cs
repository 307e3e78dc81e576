/*
 * Holds a named date range, the day a week ends on, and explicit begin and end dates as a bindable
 * object. Each setter stores a new value and raises PropertyChanged with that property's name only
 * when the value differs, so repeating an assignment raises no event. The four properties are
 * independent: nothing here derives the dates from NamedDateRange or keeps BeginDate before
 * EndDate.
 */
using System;
using System.ComponentModel;
using TelveTro.Common.Dates;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    public class DateRangeControlLinkInfo : INotifyPropertyChanged
    {
        private NamedDateRange _namedDateRange;
        private DayOfWeek _weekEndsOn;
        private DateTime _beginDate;
        private DateTime _endDate;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Protected and virtual, so a subclass can intercept every notification that the four
        /// setters send through here.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // The delegate is copied to a local before the null check, so a handler removed
            // between the check and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public NamedDateRange NamedDateRange
        {
            get { return _namedDateRange; }
            set
            {
                if (_namedDateRange != value)
                {
                    _namedDateRange = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("NamedDateRange"));
                }
            }
        }

        public DayOfWeek WeekEndsOn
        {
            get { return _weekEndsOn; }
            set
            {
                if (_weekEndsOn != value)
                {
                    _weekEndsOn = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("WeekEndsOn"));
                }
            }
        }

        public DateTime BeginDate
        {
            get { return _beginDate; }
            set
            {
                if (_beginDate != value)
                {
                    _beginDate = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("BeginDate"));
                }
            }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                if (_endDate != value)
                {
                    _endDate = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("EndDate"));
                }
            }
        }
    }
}
