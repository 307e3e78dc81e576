/*
 * Sets security group table privileges with CSP_Setup_Security in all four slots, so CSP is not
 * passed as the first argument here.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class SecurityGroupTablePrivileges : BasicTablePrivilegesBase
    {
        public SecurityGroupTablePrivileges()
            : base(SecurityGroupEntity.Instance, Privileges.CSP_Setup_Security, Privileges.CSP_Setup_Security, Privileges.CSP_Setup_Security, Privileges.CSP_Setup_Security)
        { }
        public static SecurityGroupTablePrivileges Instance => instance;
        private static readonly SecurityGroupTablePrivileges instance = new SecurityGroupTablePrivileges();
    }
}
