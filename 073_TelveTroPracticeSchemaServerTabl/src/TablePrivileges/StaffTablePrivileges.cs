/*
 * Maps Staff table columns to four shared privilege pairs and passes them to the base with the
 * table name, CSP_Data_Staff_Add and CSP_Data_Staff_Delete. Personal, hiring and certification
 * columns need the staff main view privilege. Assignment keys such as office, department and
 * supervisor need only general staff view. Comments use the memo pair. The key and update columns
 * pair CSP with staff view.
 */
using System.Collections.Generic;

namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class StaffTablePrivileges : TablePrivilegesBase
    {
        public static StaffTablePrivileges Instance => instance;
        public StaffTablePrivileges()
            : base("Staff", Privileges.CSP_Data_Staff_Add, Privileges.CSP_Data_Staff_Delete, GetColumnPrivileges())
        { }

        /// <summary>
        /// Static because it is called while the base constructor's arguments are evaluated, before
        /// any instance exists. Each call returns a new dictionary holding references to the four
        /// pairs below, and a duplicate key would make Add throw.
        /// </summary>
        private static Dictionary<string, ColumnPrivileges> GetColumnPrivileges()
        {
            ColumnPrivileges alwaysEdit = new ColumnPrivileges(Privileges.CSP, Privileges.CSP_Data_Staff_View);
            ColumnPrivileges mainViewMainEdit = new ColumnPrivileges(Privileges.CSP_Data_Staff_Main_View, Privileges.CSP_Data_Staff_Main_Edit);
            // Shares CSP_Data_Staff_Main_Edit with mainViewMainEdit but not its view privilege, so
            // the assignment columns are viewable with CSP_Data_Staff_View alone.
            ColumnPrivileges mainView2MainEdit = new ColumnPrivileges(Privileges.CSP_Data_Staff_View, Privileges.CSP_Data_Staff_Main_Edit);
            ColumnPrivileges memoViewMemoEdit = new ColumnPrivileges(Privileges.CSP_Data_Staff_Memo_View, Privileges.CSP_Data_Staff_Memo_Edit);
            return new Dictionary<string, ColumnPrivileges>
            {
            { "staff_KEY", alwaysEdit },
            { "update__staff_KEY", alwaysEdit},
            { "update_date_utc", alwaysEdit},

            { "staff_id", mainViewMainEdit },
            { "user_name", mainViewMainEdit },
            { "photograph", mainViewMainEdit },
            { "description", mainViewMainEdit },
            { "first_name", mainViewMainEdit },
            { "middle_name", mainViewMainEdit },
            { "last_name", mainViewMainEdit },
            { "social_security_number", mainViewMainEdit },
            { "date_hired", mainViewMainEdit },
            { "date_left", mainViewMainEdit },
            { "date_education_met", mainViewMainEdit },
            { "date_exam_passed", mainViewMainEdit },
            { "date_experience_met", mainViewMainEdit },
            { "date_certified", mainViewMainEdit },
            { "certification_number", mainViewMainEdit },

            { "staff_status_KEY", mainView2MainEdit },
            { "office_KEY", mainView2MainEdit },
            { "department_KEY", mainView2MainEdit },
            { "supervisor__staff_KEY", mainView2MainEdit },
            { "staff_level_KEY", mainView2MainEdit },
            { "contact_KEY", mainView2MainEdit },

            { "comments", memoViewMemoEdit },
            };
        }

        private static readonly StaffTablePrivileges instance = new StaffTablePrivileges();
    }
}
