/*
 * Gives the interaction phone number table the same four privileges as the other interaction
 * tables: CSP_Data_Interact_View, Add, Edit and Delete, each in its own slot.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class InteractionPhoneNumberTablePrivileges : BasicTablePrivilegesBase
    {
        public InteractionPhoneNumberTablePrivileges()
            : base(InteractionPhoneNumberEntity.Instance, Privileges.CSP_Data_Interact_View, Privileges.CSP_Data_Interact_Add, Privileges.CSP_Data_Interact_Edit, Privileges.CSP_Data_Interact_Delete)
        { }
        public static InteractionPhoneNumberTablePrivileges Instance => instance;
        private static readonly InteractionPhoneNumberTablePrivileges instance = new InteractionPhoneNumberTablePrivileges();
    }
}
