/*
 * Binds the shared description-table base to the "Lost_To" table, adding nothing beyond its
 * constructor.
 */
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules
{
    public class LostTo : DescriptionTableModule
    {

        #region constructor
        public LostTo(DataSet data, IDataService dataService) : base(data, "Lost_To", dataService)
        {
        }
        #endregion

    }
}
