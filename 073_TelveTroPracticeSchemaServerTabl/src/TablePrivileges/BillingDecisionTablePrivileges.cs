/*
 * Grants access to the Billing_Decision table by name through a per-column map. Every privilege in
 * this file is CSP_Actions_Billing, both at table level and in the one pair shared by every listed
 * column.
 */
using System.Collections.Generic;

namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class BillingDecisionTablePrivileges : TablePrivilegesBase
    {
        public static BillingDecisionTablePrivileges Instance => instance;
        public BillingDecisionTablePrivileges()
            : base("Billing_Decision", Privileges.CSP_Actions_Billing, Privileges.CSP_Actions_Billing, GetColumnPrivileges())
        { }

        /// <summary>
        /// Static because it is called inside the base-constructor argument list, where instance
        /// members cannot be used. The collection initializer calls Add for each entry, so a
        /// repeated column name throws while the static instance is being built.
        /// </summary>
        private static Dictionary<string, ColumnPrivileges> GetColumnPrivileges()
        {
            ColumnPrivileges alwaysEdit = new ColumnPrivileges(Privileges.CSP_Actions_Billing, Privileges.CSP_Actions_Billing);
            return new Dictionary<string, ColumnPrivileges>
            {
            { "billing_decision_KEY", alwaysEdit },
            { "update__staff_KEY", alwaysEdit },
            { "update_date_utc", alwaysEdit },
            { "billing_decision_guid", alwaysEdit },
            { "invoice_KEY", alwaysEdit },
            { "sheet_entry_KEY", alwaysEdit },
            { "bill_amount", alwaysEdit },
            { "adjustment", alwaysEdit },
            { "units_closed", alwaysEdit },
            { "surcharge", alwaysEdit },
            { "discount", alwaysEdit },
            { BillingDecisionEntity.SalesTax.ColumnName, alwaysEdit },
            { BillingDecisionEntity.ServiceTax.ColumnName, alwaysEdit },
            { BillingDecisionEntity.RecurringBill, alwaysEdit },
            };
        }

        private static readonly BillingDecisionTablePrivileges instance = new BillingDecisionTablePrivileges();
    }
}
