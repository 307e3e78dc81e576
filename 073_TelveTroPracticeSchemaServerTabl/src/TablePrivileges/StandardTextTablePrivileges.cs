/*
 * Sets standard text table privileges with CSP_Setup_StdText in all four slots, exposing one
 * shared Instance.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class StandardTextTablePrivileges : BasicTablePrivilegesBase
    {
        public StandardTextTablePrivileges()
            : base(StandardTextEntity.Instance, Privileges.CSP_Setup_StdText, Privileges.CSP_Setup_StdText, Privileges.CSP_Setup_StdText, Privileges.CSP_Setup_StdText)
        { }
        public static StandardTextTablePrivileges Instance => instance;
        private static readonly StandardTextTablePrivileges instance = new StandardTextTablePrivileges();
    }
}
