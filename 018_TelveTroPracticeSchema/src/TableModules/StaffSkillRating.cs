using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;


namespace TelveTro.PracticeSchema.TableModules
{
    /// <summary>
    /// Provides access to the Staff_Skill_Rating table.
    /// </summary>
    public class StaffSkillRating : DescriptionTableModule
    {
        /// <summary>
        /// Initializes a new instance of the StaffSkillRating class.
        /// </summary>
        /// <param name="data">The data set that this object will act on.</param>
        /// <param name="dataService">The service used to access data for this module.</param>
        public StaffSkillRating(DataSet data, IDataService dataService)
            : base(data, "Staff_Skill_Rating", dataService)
        {
            // Empty.
        }
    }
}
