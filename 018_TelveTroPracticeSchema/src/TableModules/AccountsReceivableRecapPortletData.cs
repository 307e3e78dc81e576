using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;


namespace TelveTro.PracticeSchema.TableModules
{

    /// <summary>
    /// This table module is used to aggregate data for a portlet.
    /// </summary>

    public class AccountsReceivableRecapPortletData : TableModuleBase
    {
        /// <summary>
        /// Binds this module to the Accounts_Receivable_Recap_Portlet_Data table; it declares no
        /// column descriptors of its own.
        /// </summary>
        public AccountsReceivableRecapPortletData(DataSet data, IDataService dataService)
            : base(data, "Accounts_Receivable_Recap_Portlet_Data", dataService)
        { }

    }
}
