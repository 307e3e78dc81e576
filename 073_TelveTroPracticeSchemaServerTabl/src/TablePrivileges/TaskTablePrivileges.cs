/*
 * Gives the task table CSP in all four privilege slots of the basic base class, exposing one
 * shared Instance.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class TaskTablePrivileges : BasicTablePrivilegesBase
    {
        public TaskTablePrivileges()
            : base(TaskEntity.Instance, Privileges.CSP, Privileges.CSP, Privileges.CSP, Privileges.CSP)
        { }
        public static TaskTablePrivileges Instance => instance;
        private static readonly TaskTablePrivileges instance = new TaskTablePrivileges();
    }
}
