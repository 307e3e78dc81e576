// Missing extension, written from its callers (046 ClientTask/ContactTask, 059 ClientSetupControl,
// EducationCoursePresenter, ScheduleItemCustomFields): QueryTables with the queries listed as arguments.
using System.Collections.Generic;
using System.Data;

namespace TelveTro.Common.DataService
{
    public static class CommonDataServiceExtensions
    {
        /// <summary>
        /// Runs the given queries together and returns one data set with a table per query.
        /// </summary>
        public static DataSet QueryTables(this ICommonDataService dataService, params TableQuery[] queries)
        {
            return dataService.QueryTables((IEnumerable<TableQuery>)queries);
        }
    }
}
