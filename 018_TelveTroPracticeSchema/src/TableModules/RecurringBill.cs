/*
 * Binds the recurring bill entity's table in the supplied DataSet to the behaviour inherited from
 * DescriptionTableModule, adding no members of its own.
 */
using System.Data;

using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema.TableModules
{
    public class RecurringBill : DescriptionTableModule
    {
        public RecurringBill( DataSet data, IDataService dataService )
            : base( data, Entities.RecurringBill.Name, dataService )
        {
        }
    }
}
