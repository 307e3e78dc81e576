/*
 * Binds the generic table module to the "Firm_Shortcut_Group" table, adding no column rules of its
 * own.
 */
using System.Data;

namespace TelveTro.PracticeSchema.TableModules
{
    public class FirmShortcutGroup : TableModuleBase
    {

        public FirmShortcutGroup(DataSet data, IDataService dataService) :
            base(data, "Firm_Shortcut_Group", dataService)
        {
        }
    }
}
