/*
 * Gives the project table CSP in all four privilege slots of the basic base class and exposes one
 * shared Instance.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class ProjectTablePrivileges : BasicTablePrivilegesBase
    {
        public ProjectTablePrivileges()
            : base(ProjectEntity.Instance, Privileges.CSP, Privileges.CSP, Privileges.CSP, Privileges.CSP)
        { }
        public static ProjectTablePrivileges Instance => instance;
        private static readonly ProjectTablePrivileges instance = new ProjectTablePrivileges();
    }
}
