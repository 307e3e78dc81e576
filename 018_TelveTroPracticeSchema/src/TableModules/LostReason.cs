/*
 * Binds the shared description-table base to the "Lost_Reason" table and adds nothing beyond its
 * constructor.
 */
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules
{
    public class LostReason : DescriptionTableModule
    {

        #region constructor
        public LostReason(DataSet data, IDataService dataService) : base(data, "Lost_Reason", dataService)
        {
        }
        #endregion

    }
}
