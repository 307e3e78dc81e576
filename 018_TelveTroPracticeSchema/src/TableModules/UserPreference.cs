using System.Data;

namespace TelveTro.PracticeSchema.TableModules
{
    public class UserPreference : TableModuleBase
    {

        /// <summary>
        /// Binds this module to the "User_Preference" table of the given data set and data service.
        /// </summary>
        public UserPreference(DataSet data, IDataService dataService) :
            base(data, "User_Preference", dataService)
        {
        }
    }
}
