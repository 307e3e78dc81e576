/*
 * Sets privileges for the CustomFieldviewTypeEntity table through the basic base class. CSP goes
 * first, CSP_Setup fills the three remaining slots, and one shared Instance is exposed.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class CustomFieldviewTypeTablePrivileges : BasicTablePrivilegesBase
    {
        public CustomFieldviewTypeTablePrivileges()
            : base(CustomFieldviewTypeEntity.Instance, Privileges.CSP, Privileges.CSP_Setup, Privileges.CSP_Setup, Privileges.CSP_Setup)
        { }

        public static CustomFieldviewTypeTablePrivileges Instance => instance;
        private static readonly CustomFieldviewTypeTablePrivileges instance = new CustomFieldviewTypeTablePrivileges();
    }
}
