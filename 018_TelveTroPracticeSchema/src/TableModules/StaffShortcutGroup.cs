/*
 * Binds the generic table module to the "Staff_Shortcut_Group" table, adding no column rules of
 * its own.
 */
using System.Data;

namespace TelveTro.PracticeSchema.TableModules
{
    public class StaffShortcutGroup : TableModuleBase
    {

        public StaffShortcutGroup(DataSet data, IDataService dataService) :
            base(data, "Staff_Shortcut_Group", dataService)
        {
        }
    }
}
