/*
 * Maps columns of the Client table to pairs of privileges, so each group of columns can be
 * governed separately: keys and bookkeeping fields, main details, federal_tin columns, billing
 * links and settings, and memo text. The constructor passes the table name, CSP_Data_Client_Add,
 * CSP_Data_GalsaVellete and the map built by GetColumnPrivileges to the base. Many columns share
 * one ColumnPrivileges object, so the map holds only seven distinct pair objects. Changing one
 * shared pair changes it for every column in its group.
 */
using System.Collections.Generic;

namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    public sealed class ClientTablePrivileges : TablePrivilegesBase
    {
        /// <summary>
        /// Instance is the only object this type creates, because the constructor is private and
        /// the class is sealed. It is built once by the static field initializer before first use.
        /// </summary>
        public static ClientTablePrivileges Instance => instance;
        private ClientTablePrivileges()
            : base("Client", Privileges.CSP_Data_Client_Add, Privileges.CSP_Data_GalsaVellete, GetColumnPrivileges())
        { }

        /// <summary>
        /// Static because it runs as a base-constructor argument, before the object exists. Each
        /// call returns a new dictionary. A duplicate column name makes Add throw, which would
        /// surface as a type initialization failure when Instance is first read.
        /// </summary>
        private static Dictionary<string, ColumnPrivileges> GetColumnPrivileges()
        {
            // Pairs CSP with CSP_Data_Client_View and covers client_KEY, update__staff_KEY and
            // ClientEntity.DigitaOutOfDate.
            ColumnPrivileges alwaysEdit = new ColumnPrivileges(Privileges.CSP, Privileges.CSP_Data_Client_View);

            ColumnPrivileges mainViewMainEdit = new ColumnPrivileges(Privileges.CSP_Data_Client_Main_View, Privileges.CSP_Data_Client_Main_Edit);
            ColumnPrivileges mainEINViewMainEINEdit = new ColumnPrivileges(Privileges.CSP_Data_Client_Main_EIN_View, Privileges.CSP_Data_Client_Main_EIN_Edit);
            // Built from the same two privileges as mainViewMainEdit but kept as a separate
            // object, and used for the second block of main columns, from client_id through
            // preferred__contact_KEY.
            ColumnPrivileges mainViewMainEdit2 = new ColumnPrivileges(Privileges.CSP_Data_Client_Main_View, Privileges.CSP_Data_Client_Main_Edit);
            ColumnPrivileges billViewBillEdit = new ColumnPrivileges(Privileges.CSP_Data_Client_Billing_View, Privileges.CSP_Data_Client_Billing_Edit);
            // Differs from billViewBillEdit only in its first privilege, CSP_Data_Client_View
            // instead of CSP_Data_Client_Billing_View. The billing link columns that use it
            // therefore follow the general client view privilege, while editing still needs
            // billing edit.
            ColumnPrivileges clientViewBillEdit = new ColumnPrivileges(Privileges.CSP_Data_Client_View, Privileges.CSP_Data_Client_Billing_Edit);

            ColumnPrivileges memoViewMemoEdit = new ColumnPrivileges(Privileges.CSP_Data_Client_Memo_View, Privileges.CSP_Data_Client_Memo_Edit);

            // Keys mix string literals with ClientEntity constants. The entries are grouped by the
            // shared object they use, in this order: main details, client identity and assignment
            // columns, federal_tin columns, billing links, billing limits and settings, and memo
            // columns.
            return new Dictionary<string, ColumnPrivileges>
            {
            { "client_KEY", alwaysEdit },
            { "update__staff_KEY", alwaysEdit },
            { ClientEntity.DigitaOutOfDate, alwaysEdit },

            { "description", mainViewMainEdit },
            { "name_1", mainViewMainEdit },
            { "name_2", mainViewMainEdit },
            { "individual_first_name", mainViewMainEdit },
            { "individual_last_name", mainViewMainEdit },
            { "individual_date_of_birth", mainViewMainEdit },
            { "spouse_first_name", mainViewMainEdit },
            { "spouse_last_name", mainViewMainEdit },
            { "spouse_date_of_birth", mainViewMainEdit },
            { "fiscal_year_end_month", mainViewMainEdit },
            { "referral_type_KEY", mainViewMainEdit },
            { "referred_by__client_KEY", mainViewMainEdit },
            { "referred_by__contact_KEY", mainViewMainEdit },
            { "referred_by__referral_source_KEY", mainViewMainEdit },
            { "referred_by__staff_KEY", mainViewMainEdit },
            { "won_date", mainViewMainEdit },
            { "won_reason_KEY", mainViewMainEdit },
            { "lost_reason_KEY", mainViewMainEdit },
            { "lost_to_KEY", mainViewMainEdit },
            { "client_guid", mainViewMainEdit },
            { ClientEntity.Complexity, mainViewMainEdit },
            { ClientEntity.ComplexityEventDateUtc, mainViewMainEdit },
            { ClientEntity.ComplexityProductYear, mainViewMainEdit },

            { "client_id", mainViewMainEdit2 },
            { "client_class_KEY", mainViewMainEdit2 },
            { "client_status_KEY", mainViewMainEdit2 },
            { "date_opened", mainViewMainEdit2 },
            { "date_left", mainViewMainEdit2 },
            { "office_KEY", mainViewMainEdit2 },
            { "entity_KEY", mainViewMainEdit2 },
            { "industry_code", mainViewMainEdit2 },
            { "partner__staff_KEY", mainViewMainEdit2 },
            { "manager__staff_KEY", mainViewMainEdit2 },
            { "associate__staff_KEY", mainViewMainEdit2 },
            { "contact_KEY", mainViewMainEdit2 },
            { "preferred__contact_KEY", mainViewMainEdit2 },

            { "federal_tin", mainEINViewMainEINEdit },
            { "spouse_federal_tin", mainEINViewMainEINEdit },

            { "principal__client_KEY", clientViewBillEdit },
            { "invoice__report_definition_KEY", clientViewBillEdit },
            { "statement__report_definition_KEY", clientViewBillEdit },
            { "date_of_last_service_charge", clientViewBillEdit },
            { "service_charge_KEY", clientViewBillEdit },
            { "billing_email_recipients", clientViewBillEdit },
            { "billing__contact_KEY", clientViewBillEdit },

            { "print_statements", billViewBillEdit },
            { "assess_service_charge", billViewBillEdit },
            { "use_wip_limit", billViewBillEdit },
            { "wip_limit", billViewBillEdit },
            { "use_accounts_receivable_limit", billViewBillEdit },
            { "accounts_receivable_limit", billViewBillEdit },
            { "days_to_due_date", billViewBillEdit },
            { "billing_instructions", billViewBillEdit },

            { "comments", memoViewMemoEdit },
            { "client_note_data", memoViewMemoEdit },
            };
        }

        private static readonly ClientTablePrivileges instance = new ClientTablePrivileges();
    }
}
