/*
 * Gives the engagement type table CSP first and CSP_Setup_Groupings in the remaining three slots,
 * the same pattern used by several other grouping tables.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class EngagementTypeTablePrivileges : BasicTablePrivilegesBase
    {
        public EngagementTypeTablePrivileges()
            : base(EngagementTypeEntity.Instance, Privileges.CSP, Privileges.CSP_Setup_Groupings, Privileges.CSP_Setup_Groupings, Privileges.CSP_Setup_Groupings)
        { }
        public static EngagementTypeTablePrivileges Instance => instance;
        private static readonly EngagementTypeTablePrivileges instance = new EngagementTypeTablePrivileges();
    }
}
