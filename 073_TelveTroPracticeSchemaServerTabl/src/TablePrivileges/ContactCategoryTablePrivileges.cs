/*
 * Gives the contact category table its privileges through the basic base class. CSP comes first,
 * and CSP_Setup_Groupings fills the other three slots.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class ContactCategoryTablePrivileges : BasicTablePrivilegesBase
    {
        public ContactCategoryTablePrivileges()
            : base(ContactCategoryEntity.Instance, Privileges.CSP, Privileges.CSP_Setup_Groupings, Privileges.CSP_Setup_Groupings, Privileges.CSP_Setup_Groupings)
        { }
        public static ContactCategoryTablePrivileges Instance => instance;
        private static readonly ContactCategoryTablePrivileges instance = new ContactCategoryTablePrivileges();
    }
}
