/*
 * Sets engagement template table privileges through the basic base class. CSP is first, and
 * CSP_Setup_Templates_TempEngage is repeated in the other three slots.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class EngagementTemplateTablePrivileges : BasicTablePrivilegesBase
    {
        public EngagementTemplateTablePrivileges()
            : base(EngagementTemplateEntity.Instance, Privileges.CSP, Privileges.CSP_Setup_Templates_TempEngage, Privileges.CSP_Setup_Templates_TempEngage, Privileges.CSP_Setup_Templates_TempEngage)
        { }
        public static EngagementTemplateTablePrivileges Instance => instance;
        private static readonly EngagementTemplateTablePrivileges instance = new EngagementTemplateTablePrivileges();
    }
}
