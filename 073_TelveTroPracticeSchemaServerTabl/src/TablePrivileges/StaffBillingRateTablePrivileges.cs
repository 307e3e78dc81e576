/*
 * Maps Staff_Billing_Rate columns, named by StaffBillingRateEntity constants, to three shared
 * privilege pairs. These are handed to the base with CSP_Data_Staff_Rates_Edit for both
 * table-level privileges. Key and update columns pair CSP with the rates edit privilege. Rate,
 * effective date and type description columns need the rates view privilege. The rate table, rate
 * type and staff key columns use the general staff view privilege instead.
 */
using System.Collections.Generic;

namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class StaffBillingRateTablePrivileges : TablePrivilegesBase
    {
        public static StaffBillingRateTablePrivileges Instance => instance;
        public StaffBillingRateTablePrivileges()
            : base("Staff_Billing_Rate", Privileges.CSP_Data_Staff_Rates_Edit, Privileges.CSP_Data_Staff_Rates_Edit, GetColumnPrivileges())
        { }

        /// <summary>
        /// Static because it is evaluated in the base-constructor call. Every pair's second
        /// privilege is CSP_Data_Staff_Rates_Edit; only the first privilege differs between the
        /// three pairs.
        /// </summary>
        private static Dictionary<string, ColumnPrivileges> GetColumnPrivileges()
        {
            ColumnPrivileges alwaysEdit = new ColumnPrivileges(Privileges.CSP, Privileges.CSP_Data_Staff_Rates_Edit);
            ColumnPrivileges ratesViewRatesEdit = new ColumnPrivileges(Privileges.CSP_Data_Staff_Rates_View, Privileges.CSP_Data_Staff_Rates_Edit);
            ColumnPrivileges staffViewRatesEdit = new ColumnPrivileges(Privileges.CSP_Data_Staff_View, Privileges.CSP_Data_Staff_Rates_Edit);
            return new Dictionary<string, ColumnPrivileges>
            {
            { StaffBillingRateEntity.StaffBillingRateKey, alwaysEdit },
            { StaffBillingRateEntity.UpdateStaffKey, alwaysEdit },
            { StaffBillingRateEntity.UpdateDateUtc, alwaysEdit },

            { StaffBillingRateEntity.BillableRate, ratesViewRatesEdit },
            { StaffBillingRateEntity.StaffRateTableEffectiveDate, ratesViewRatesEdit },
            { StaffBillingRateEntity.BillingRateTypeDescription, ratesViewRatesEdit },

            { StaffBillingRateEntity.StaffRateTableKey, staffViewRatesEdit },
            { StaffBillingRateEntity.BillingRateTypeKey, staffViewRatesEdit },
            { StaffBillingRateEntity.StaffRateTableStaffKey, staffViewRatesEdit },
            };
        }

        private static readonly StaffBillingRateTablePrivileges instance = new StaffBillingRateTablePrivileges();
    }
}
