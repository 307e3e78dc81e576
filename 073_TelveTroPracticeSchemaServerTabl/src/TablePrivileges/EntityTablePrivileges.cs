/*
 * Sets privileges for the EntityEntity table, with CSP first and CSP_Setup_Groupings in the other
 * three slots of the basic base class.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class EntityTablePrivileges : BasicTablePrivilegesBase
    {
        public static EntityTablePrivileges Instance => instance;
        public EntityTablePrivileges()
            : base(EntityEntity.Instance, Privileges.CSP, Privileges.CSP_Setup_Groupings, Privileges.CSP_Setup_Groupings, Privileges.CSP_Setup_Groupings)
        { }
        private static readonly EntityTablePrivileges instance = new EntityTablePrivileges();
    }
}
