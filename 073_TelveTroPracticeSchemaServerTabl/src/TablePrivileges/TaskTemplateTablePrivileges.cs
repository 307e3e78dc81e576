/*
 * Sets task template table privileges with CSP first and CSP_Setup_Templates_TempProj in the other
 * three slots, the same as project templates.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class TaskTemplateTablePrivileges : BasicTablePrivilegesBase
    {
        public TaskTemplateTablePrivileges()
            : base(TaskTemplateEntity.Instance, Privileges.CSP, Privileges.CSP_Setup_Templates_TempProj, Privileges.CSP_Setup_Templates_TempProj, Privileges.CSP_Setup_Templates_TempProj)
        { }
        public static TaskTemplateTablePrivileges Instance => instance;
        private static readonly TaskTemplateTablePrivileges instance = new TaskTemplateTablePrivileges();
    }
}
