/*
 * Binds the generic table module to the "Client_Shortcut_Group" table, adding no column rules of
 * its own.
 */
using System.Data;

namespace TelveTro.PracticeSchema.TableModules
{
    public class ClientShortcutGroup : TableModuleBase
    {

        public ClientShortcutGroup(DataSet data, IDataService dataService) :
            base(data, "Client_Shortcut_Group", dataService)
        {
        }
    }
}
