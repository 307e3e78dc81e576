#region Namespace Imports

using System;
using System.Collections.Generic;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.View.CalendarControls;

#endregion

namespace TelveTro.Practice.Presentation.View.CalendarView
{
    /// <summary>
    /// Contains selections for client calendar
    /// </summary>
    public class ClientCalendarViewSelections : CalendarPaneSelections
    {
        /// <summary>
        /// Client Key for Client Calendar
        /// </summary>
        public int ClientKey { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientCalendarViewSelections"/> class.
        /// </summary>
        /// <param name="dataService">The data service.</param>
        /// <param name="startDateLocalTime">The start date local time.</param>
        /// <param name="endDateLocalTime">The end date local time.</param>
        /// <param name="items">The items.</param>
        /// <param name="clientKey">The client key.</param>
        /// <param name="dateType">Type of the date.</param>
        public ClientCalendarViewSelections( IDataService dataService, DateTime startDateLocalTime, DateTime endDateLocalTime, IEnumerable<AppointmentTypeOption> items, int clientKey, ScheduleItemDateType dateType )
            : base( dataService, startDateLocalTime, endDateLocalTime, items, dateType )
        {
            // The client key is the only value this class adds to the base selections; the
            // parameterless constructor leaves it at zero.
            this.ClientKey = clientKey;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientCalendarViewSelections"/> class.
        /// </summary>
        public ClientCalendarViewSelections()
        {
        }
    }
}
