/*
 * Sets report category table privileges with CSP first and CSP_Setup_Groupings in the other three
 * slots, matching the other grouping tables here.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class ReportCategoryTablePrivileges : BasicTablePrivilegesBase
    {
        public ReportCategoryTablePrivileges()
            : base(ReportCategoryEntity.Instance, Privileges.CSP, Privileges.CSP_Setup_Groupings, Privileges.CSP_Setup_Groupings, Privileges.CSP_Setup_Groupings)
        { }

        public static ReportCategoryTablePrivileges Instance => instance;
        private static readonly ReportCategoryTablePrivileges instance = new ReportCategoryTablePrivileges();
    }
}
