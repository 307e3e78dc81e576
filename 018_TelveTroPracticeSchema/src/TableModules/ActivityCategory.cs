using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;


namespace TelveTro.PracticeSchema.TableModules
{
    /// <summary>
    /// Provides access to the Activity_Category table.
    /// </summary>
    public class ActivityCategory : GroupingTableModule
    {
        /// <summary>
        /// Initializes a new instance of the ActivityCategory class.
        /// </summary>
        /// <param name="data">The data set that this object will act on.</param>
        /// <param name="dataService">The service used to access data for this module.</param>
        public ActivityCategory(DataSet data, IDataService dataService)
            : base(data, "Activity_Category", dataService)
        {
            // Empty.
        }
    }
}
