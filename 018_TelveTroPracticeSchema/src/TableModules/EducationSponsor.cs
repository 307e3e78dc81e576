using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;


namespace TelveTro.PracticeSchema.TableModules
{
    /// <summary>
    /// Provides access to the Education_Sponsor table.
    /// </summary>
    public class EducationSponsor : GroupingTableModule
    {
        /// <summary>
        /// Initializes a new instance of the EducationSponsor class.
        /// </summary>
        /// <param name="data">The data set that this object will act on.</param>
        /// <param name="dataService">The service used to access data for this module.</param>
        public EducationSponsor(DataSet data, IDataService dataService)
            : base(data, "Education_Sponsor", dataService)
        {
            // Empty.
        }
    }
}
