/*
 * Sets privileges for the lost-to table, with CSP first and CSP_Setup_Retention_LostTo repeated in
 * the remaining three slots.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class LostToTablePrivileges : BasicTablePrivilegesBase
    {
        public LostToTablePrivileges()
            : base(LostToEntity.Instance, Privileges.CSP, Privileges.CSP_Setup_Retention_LostTo, Privileges.CSP_Setup_Retention_LostTo, Privileges.CSP_Setup_Retention_LostTo)
        { }
        public static LostToTablePrivileges Instance => instance;
        private static readonly LostToTablePrivileges instance = new LostToTablePrivileges();
    }
}
