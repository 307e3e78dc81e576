/*
 * Sets interaction table privileges with four distinct privileges passed to the base:
 * CSP_Data_Interact_View, Add, Edit and Delete, in that order.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class InteractionTablePrivileges : BasicTablePrivilegesBase
    {
        public InteractionTablePrivileges()
            : base(InteractionEntity.Instance, Privileges.CSP_Data_Interact_View, Privileges.CSP_Data_Interact_Add, Privileges.CSP_Data_Interact_Edit, Privileges.CSP_Data_Interact_Delete)
        { }
        public static InteractionTablePrivileges Instance => instance;
        private static readonly InteractionTablePrivileges instance = new InteractionTablePrivileges();
    }
}
