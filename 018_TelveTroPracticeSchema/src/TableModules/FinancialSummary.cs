/*
 * Binds the Financial_Summary table and keeps the base class's ColumnDescriptors, adding no column
 * descriptors of its own.
 */
using System.Data;
using TelveTro.Common.Schema;
using TelveTro.Common.DataService;


namespace TelveTro.PracticeSchema.TableModules
{
    public class FinancialSummary : TableModuleBase
    {
        public FinancialSummary(DataSet data, IDataService dataService) : base(data, "Financial_Summary", dataService) { }
    }
}
