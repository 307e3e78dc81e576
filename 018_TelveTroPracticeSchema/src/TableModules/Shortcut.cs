/*
 * Three table modules for the "Client_Shortcut", "Staff_Shortcut" and "Firm_Shortcut" tables; each
 * adds nothing to the base class except the table name it passes along with the DataSet and data
 * service.
 */
using System.Data;


namespace TelveTro.PracticeSchema.TableModules
{

    public class ClientShortcut : TableModuleBase
    {
        public ClientShortcut(DataSet data, IDataService dataService)
            : base(data, "Client_Shortcut", dataService)
        { }
    }

    public class StaffShortcut : TableModuleBase
    {
        public StaffShortcut(DataSet data, IDataService dataService)
            : base(data, "Staff_Shortcut", dataService)
        { }
    }

    public class FirmShortcut : TableModuleBase
    {
        public FirmShortcut(DataSet data, IDataService dataService)
            : base(data, "Firm_Shortcut", dataService)
        { }
    }
}
