/*
 * Binds the grouping table module to the "Department" table, adding no rules of its own.
 */
using System.Data;

namespace TelveTro.PracticeSchema.TableModules
{
    public class Department : GroupingTableModule
    {

        public Department(DataSet data, IDataService dataService) :
            base(data, "Department", dataService)
        {
        }
    }
}
