/*
 * Sets custom field table privileges with CSP_Setup_CustFields in all four slots. Unlike most
 * sibling classes, CSP is not passed as the first argument.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class CustomFieldTablePrivileges : BasicTablePrivilegesBase
    {
        public CustomFieldTablePrivileges()
            : base(CustomFieldEntity.Instance, Privileges.CSP_Setup_CustFields, Privileges.CSP_Setup_CustFields, Privileges.CSP_Setup_CustFields, Privileges.CSP_Setup_CustFields)
        { }
        public static CustomFieldTablePrivileges Instance => instance;
        private static readonly CustomFieldTablePrivileges instance = new CustomFieldTablePrivileges();
    }
}
