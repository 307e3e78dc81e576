/*
 * Sets office table privileges with four distinct privileges: CSP_Data_Office_View, Add, Edit and
 * Delete, passed in that order to the basic base class.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class OfficeTablePrivileges : BasicTablePrivilegesBase
    {
        public OfficeTablePrivileges()
            : base(OfficeEntity.Instance, Privileges.CSP_Data_Office_View, Privileges.CSP_Data_Office_Add, Privileges.CSP_Data_Office_Edit, Privileges.CSP_Data_Office_Delete)
        { }

        public static OfficeTablePrivileges Instance => instance;
        private static readonly OfficeTablePrivileges instance = new OfficeTablePrivileges();
    }
}
