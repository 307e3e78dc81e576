/*
 * Maps Staff_Rate_Table columns, named by StaffRateTableEntity constants, to privilege pairs and
 * passes them with CSP_Data_Staff_Rates_Edit in both table-level slots. The effective dates and
 * hourly cost use the rates view and edit pair. StaffKey uses staff view with rates edit. The key
 * and update columns pair CSP with CSP_Data_Staff_View.
 */
using System.Collections.Generic;

namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class StaffRateTableTablePrivileges : TablePrivilegesBase
    {
        public static StaffRateTableTablePrivileges Instance => instance;
        public StaffRateTableTablePrivileges()
            : base("Staff_Rate_Table", Privileges.CSP_Data_Staff_Rates_Edit, Privileges.CSP_Data_Staff_Rates_Edit, GetColumnPrivileges())
        { }

        private static Dictionary<string, ColumnPrivileges> GetColumnPrivileges()
        {
            // Unlike the alwaysEdit pair in the staff billing rate class, which uses
            // CSP_Data_Staff_Rates_Edit as its second privilege, this one uses
            // CSP_Data_Staff_View.
            ColumnPrivileges alwaysEdit = new ColumnPrivileges(Privileges.CSP, Privileges.CSP_Data_Staff_View);
            ColumnPrivileges ratesViewRatesEdit = new ColumnPrivileges(Privileges.CSP_Data_Staff_Rates_View, Privileges.CSP_Data_Staff_Rates_Edit);
            ColumnPrivileges staffViewRatesEdit = new ColumnPrivileges(Privileges.CSP_Data_Staff_View, Privileges.CSP_Data_Staff_Rates_Edit);
            return new Dictionary<string, ColumnPrivileges>
            {

            { StaffRateTableEntity.StaffRateTableKey, alwaysEdit },
            { StaffRateTableEntity.UpdateStaffKey, alwaysEdit },
            { StaffRateTableEntity.UpdateDateUtc, alwaysEdit },

            { StaffRateTableEntity.EffectiveDate, ratesViewRatesEdit },
            { StaffRateTableEntity.HourlyCost, ratesViewRatesEdit },
            { StaffRateTableEntity.PriorEffectiveDate, ratesViewRatesEdit },
            { StaffRateTableEntity.NextEffectiveDate, ratesViewRatesEdit },

            { StaffRateTableEntity.StaffKey, staffViewRatesEdit },

            };
        }

        private static readonly StaffRateTableTablePrivileges instance = new StaffRateTableTablePrivileges();
    }
}
