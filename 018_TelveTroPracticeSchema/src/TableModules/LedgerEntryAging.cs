/*
 * Binds the shared table-module base to the "Ledger_Entry_Aging" table and adds no descriptors,
 * validation or methods of its own.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;

namespace TelveTro.PracticeSchema.TableModules
{
    public class LedgerEntryAging : TableModuleBase
    {

        #region constructor
        public LedgerEntryAging(DataSet data, IDataService dataService) : base(data, "Ledger_Entry_Aging", dataService)
        {
        }
        #endregion

    }
}
