/*
 * Maps columns of the Firm table to view and edit privilege pairs and hands them to the base. The
 * base also receives the table name and CSP_Setup_Firm for both table-level privileges. Four
 * ColumnPrivileges objects are built once and shared. Most columns use the firm data pair. The
 * four period and year date columns use CSP_Actions_EditPeriod. this_data_path uses
 * CSP_Setup_SysConfig. gofileroom_configuration uses CSP_Setup_SysConfig_GoFileRoom_IndexMap.
 */
using System.Collections.Generic;

namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public class FirmTablePrivileges : TablePrivilegesBase
    {
        public static FirmTablePrivileges Instance => instance;
        public FirmTablePrivileges()
            : base("Firm", Privileges.CSP_Setup_Firm, Privileges.CSP_Setup_Firm, GetColumnPrivileges())
        { }

        /// <summary>
        /// Static because it is evaluated as a base-constructor argument. alwaysEdit is the only
        /// pair built from two different privileges, CSP_Data_Firm_View and CSP_Data_Firm_Edit. The
        /// other three pairs repeat a single privilege in both slots.
        /// </summary>
        private static Dictionary<string, ColumnPrivileges> GetColumnPrivileges()
        {
            ColumnPrivileges alwaysEdit = new ColumnPrivileges(Privileges.CSP_Data_Firm_View, Privileges.CSP_Data_Firm_Edit);
            // One privilege fills both slots, so CSP_Actions_EditPeriod alone governs both halves
            // of the pair for period_begin_date, period_end_date, year_begin_date and
            // year_end_date.
            ColumnPrivileges periodEdit = new ColumnPrivileges(Privileges.CSP_Actions_EditPeriod, Privileges.CSP_Actions_EditPeriod);
            ColumnPrivileges systemConfigEdit = new ColumnPrivileges(Privileges.CSP_Setup_SysConfig, Privileges.CSP_Setup_SysConfig);
            ColumnPrivileges gofileroomIndexEdit = new ColumnPrivileges(Privileges.CSP_Setup_SysConfig_GoFileRoom_IndexMap, Privileges.CSP_Setup_SysConfig_GoFileRoom_IndexMap);
            // The collection initializer calls Add for each entry. Adding a column means adding
            // one entry, and listing the same column name twice throws and prevents the type from
            // initializing.
            return new Dictionary<string, ColumnPrivileges>
            {
            { "firm_KEY", alwaysEdit },
            { "update__staff_KEY", alwaysEdit },
            { "update_date_utc", alwaysEdit },
            { "ZENLELIX_firm_ID", alwaysEdit },
            { "firm_alias", alwaysEdit },
            { "security_enabled", alwaysEdit },
            { "remember_logon_allowed", alwaysEdit },
            { "office_KEY", alwaysEdit },
            { "name_1", alwaysEdit },
            { "name_2", alwaysEdit },
            { "currency_symbol", alwaysEdit },
            { "currency_decimal_digits", alwaysEdit },
            { "federal_tin", alwaysEdit },
            { "days_to_due_date", alwaysEdit },
            { "assess_service_charge", alwaysEdit },
            { "service_charge_KEY", alwaysEdit },
            { FirmEntity.SeparateZeroInvoiceNumbering, alwaysEdit },
            { "require_sheet_approval", alwaysEdit },
            { "require_billing_approval", alwaysEdit },
            { "require_receipt_approval", alwaysEdit },
            { "require_entry_project", alwaysEdit },
            { "accounts_receivable_dunning_1", alwaysEdit },
            { "accounts_receivable_dunning_2", alwaysEdit },
            { "accounts_receivable_dunning_3", alwaysEdit },
            { "accounts_receivable_dunning_4", alwaysEdit },
            { "accounts_receivable_dunning_5", alwaysEdit },
            { "accounts_receivable_terms", alwaysEdit },
            { "invoice__report_definition_KEY", alwaysEdit },
            { "statement__report_definition_KEY", alwaysEdit },
            { "enable_credit_card_processing", alwaysEdit },
            { "index_email", alwaysEdit },
            { "invoice_email_subject", alwaysEdit },
            { "statement_email_subject", alwaysEdit },
            { "invoice_email_body", alwaysEdit },
            { "statement_email_body", alwaysEdit },
            { "benefit_year_begin_date", alwaysEdit },
            { "benefit_year_end_date", alwaysEdit },
            { "online_bill_pay_enabled", alwaysEdit },
            { "enable_ach_processing", alwaysEdit },
            { "invoice_reference_number_layout", alwaysEdit },
            { "create_portals_for_new_clients", alwaysEdit },
            { "create_portals_for_new_prospects", alwaysEdit },
            { "create_portals_for_new_staff", alwaysEdit },
            { "create_file_cabinet_folder_for_new_clients", alwaysEdit },
            { "file_cabinet_data_location_for_new_clients", alwaysEdit },
            { "relieve_nonbillable_wip", alwaysEdit },
            { "phone_number_format", alwaysEdit },

            { "period_begin_date", periodEdit },
            { "period_end_date", periodEdit },
            { "year_begin_date", periodEdit },
            { "year_end_date", periodEdit },

            { "this_data_path", systemConfigEdit },
            { "digita_integration_config", alwaysEdit },
            { "digita_using_continuous_supply", alwaysEdit },

            { "gofileroom_configuration", gofileroomIndexEdit },

            };
        }

        /// <summary>
        /// Created by the static initializer before the type is first used. An exception from
        /// GetColumnPrivileges would surface as a TypeInitializationException when Instance is
        /// read.
        /// </summary>
        private static readonly FirmTablePrivileges instance = new FirmTablePrivileges();
    }
}
