/*
 * Sets project template table privileges through the basic base class. CSP comes first, and
 * CSP_Setup_Templates_TempProj fills the other three slots, as it does for task templates.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class ProjectTemplateTablePrivileges : BasicTablePrivilegesBase
    {
        public ProjectTemplateTablePrivileges()
            : base(ProjectTemplateEntity.Instance, Privileges.CSP, Privileges.CSP_Setup_Templates_TempProj, Privileges.CSP_Setup_Templates_TempProj, Privileges.CSP_Setup_Templates_TempProj)
        { }

        public static ProjectTemplateTablePrivileges Instance => instance;
        private static readonly ProjectTemplateTablePrivileges instance = new ProjectTemplateTablePrivileges();
    }
}
