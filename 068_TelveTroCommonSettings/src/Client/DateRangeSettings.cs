using System;

namespace TelveTro.Common.Settings.Client
{
    /// <summary>
    /// Defines a component that wraps the dateRange setting for control simple date range.
    /// </summary>
    public class DateRangeSettings 
    {
        private string _startDate;
        private string _endDate;

        /// <summary>
        /// Default constructor
        /// </summary>
        public DateRangeSettings()
        {}
        /// <summary>
        /// Constructs a new instance of <see cref="DateRangeSettings"/> class
        /// </summary>
        /// <param name="startDate">The start date</param>
        /// <param name="endDate">The end date</param>
        public DateRangeSettings(string startDate, string endDate)
        {
            this._startDate = startDate;
            this._endDate = endDate;
        }
        
        /// <summary>
        /// Delegate for DateRangeSettings event
        /// </summary>
        /// <param name="sender">object sending the event.</param>
        /// <param name="e">The event data.</param>
        public delegate void DateRangeSettingsChangedEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Even to show a datetime change.
        /// </summary>
        public event DateRangeSettingsChangedEventHandler DateRangeSettingsChanged; 


        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        public string StartDate
        {
            get
            {
                return this._startDate;
            }
            set
            {
                // Dates are kept as plain strings and compared ordinally, so an equal value raises
                // no change event.
                if (value != this._startDate)
                {
                    this._startDate = value;
                    this.OnDateRangeSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the end date.
        /// </summary>
        public string EndDate
        {
            get
            {
                return this._endDate;
            }
            set
            {
                if (value != this._endDate)
                {
                    this._endDate = value;
                    this.OnDateRangeSettingsChanged();
                }
            }
        }
        private void OnDateRangeSettingsChanged()
        {
            if (DateRangeSettingsChanged != null)
            {
                DateRangeSettingsChanged(this, EventArgs.Empty);
            }
        }
    }
}
