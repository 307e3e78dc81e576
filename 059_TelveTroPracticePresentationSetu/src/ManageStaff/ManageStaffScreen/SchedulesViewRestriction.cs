/*
 * Plain property bag describing how the schedules view should be restricted: a date range, a
 * filter expression, required and extended columns, extra conditions and several Boolean flags; it
 * holds no logic itself.
 */
using System;
using System.Collections.Generic;

using TelveTro.Common.DataService;
using TelveTro.Common.Dates;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    public class SchedulesViewRestriction
    {
        public DateTimeRange DateRange
        {
            get; set;
        }
        public Expression RestrictionExpression
        {
            get; set;
        }
        public IEnumerable<String> RequiredColumnNames
        {
            get; set;
        }
        public IDictionary< String, Expression > ExtendedColumns
        {
            get; set;
        }
        public IEnumerable< Tuple< Expression, String > > Conditions
        {
            get; set;
        }
        public Boolean Open
        {
            get; set;
        }
        public Boolean Unassigned
        { 
            get; set;
        }
        public Boolean Unscheduled
        {
            get; set;
        }

        /// <summary>
        /// Null until set, while the Boolean flags above default to false.
        /// </summary>
        public Int32? RestrictScheduleItemsQualifiedForStaffKey
        {
            get; set;
        }
    }
}
