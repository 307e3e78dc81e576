/*
 * Sets interaction contact table privileges through the basic base class, passing four different
 * privileges: CSP_Data_Interact_View, Add, Edit and Delete, in that order.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class InteractionContactTablePrivileges : BasicTablePrivilegesBase
    {
        public InteractionContactTablePrivileges()
            : base(InteractionContactEntity.Instance, Privileges.CSP_Data_Interact_View, Privileges.CSP_Data_Interact_Add, Privileges.CSP_Data_Interact_Edit, Privileges.CSP_Data_Interact_Delete)
        { }
        public static InteractionContactTablePrivileges Instance => instance;
        private static readonly InteractionContactTablePrivileges instance = new InteractionContactTablePrivileges();
    }
}
