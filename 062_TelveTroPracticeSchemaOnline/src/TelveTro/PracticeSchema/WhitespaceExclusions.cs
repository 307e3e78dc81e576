/*
 * Lists fixed column names, each written as "dbo.Table.column", in two groups split by a blank
 * line. The list is built in code, with no file or database read. The first group holds short
 * values such as names, urls, codes, paths and targets. The second holds longer free text:
 * comments, descriptions, notes, layouts, message bodies and recurrence rules. Callers see both
 * groups as one flat sequence in the order written, so the split only helps a reader. The "dbo"
 * prefix matches the schema that CheckConstraint always sets.
 */
using System.Collections.Generic;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Static and internal, with no fields, so it is visible only inside its assembly and shares no
    /// state between calls.
    /// </summary>
    internal static class WhitespaceExclusions
    {
        /// <summary>
        /// This is an iterator, so a call does no work until the result is enumerated. Each new
        /// enumeration starts again at the first entry. A membership test such as Contains walks
        /// the entries in order each time. Turning the result into a set avoids those repeated
        /// scans. The default string equality is ordinal and case-sensitive, so
        /// "dbo.client.comments" would not match "dbo.Client.comments".
        /// </summary>
        public static IEnumerable<string> GetExclusions()
        {
            // Each entry has three parts split by dots: schema, table, column. Table names are
            // capitalised words joined by underscores, while column names stay lower case.
            yield return "dbo.Client_Shortcut.target";
            yield return "dbo.Client_Status_Event.user_name";
            yield return "dbo.Contact.address_position";
            yield return "dbo.Contact.email_position";
            yield return "dbo.Contact.phone_position";
            yield return "dbo.Credit_Card.billing_name";
            yield return "dbo.Credit_Card.cardholder_name";
            yield return "dbo.Custom_Formula.formula";
            // A table can show up more than once, one line per column. Feed_Channel has title and
            // url here and link in the second group.
            yield return "dbo.Feed_Channel.title";
            yield return "dbo.Feed_Channel.url";
            yield return "dbo.Feed_Channel_Item.title";
            yield return "dbo.Feed_Channel_Item.url";
            yield return "dbo.Feed_Channel_Item_Enclosure.title";
            yield return "dbo.Feed_Channel_Item_Enclosure.type";
            yield return "dbo.Feed_Channel_Item_Enclosure.url";
            yield return "dbo.Filter_Line.from_value";
            yield return "dbo.Filter_Line.to_value";
            yield return "dbo.Filter_Range_Type.description";
            yield return "dbo.Filter_Range_Type.lookup_display_member";
            yield return "dbo.Firm_Shortcut.target";
            yield return "dbo.Integration_Application.description";
            yield return "dbo.Integration_Invoice.client_id";
            yield return "dbo.Integration_Invoice.entity";
            yield return "dbo.Integration_Invoice.invoice_number";
            yield return "dbo.Integration_Invoice.reference";
            yield return "dbo.Integration_Invoice.tin";
            yield return "dbo.Integration_Invoice.user_name";
            yield return "dbo.Integration_Invoice_Prior_Payment.description";
            yield return "dbo.Ledger_Entry_Submittal.order_number";
            // These six column names, such as approvalcode and responsecode, are all lower case
            // with no underscores. An entry must match this spelling to be listed.
            yield return "dbo.Ledger_Entry_Submittal_Result.approvalcode";
            yield return "dbo.Ledger_Entry_Submittal_Result.errorcode";
            yield return "dbo.Ledger_Entry_Submittal_Result.errordesc";
            yield return "dbo.Ledger_Entry_Submittal_Result.response";
            yield return "dbo.Ledger_Entry_Submittal_Result.responsecode";
            yield return "dbo.Ledger_Entry_Submittal_Result.transactionid";
            yield return "dbo.Legacy_Contact_Portal_Mapping.login";
            yield return "dbo.Monitored_Event_Action.field_name";
            yield return "dbo.Monitored_Event_Action.lookup_table_name";
            // The same plain three-part format holds whatever a column stores. There is no flag or
            // extra field for any entry.
            yield return "dbo.Practice_User.password_hash";
            yield return "dbo.Practice_User.salt";
            yield return "dbo.Print_Option.fcs_data_location";
            yield return "dbo.Print_Option.file_destination";
            yield return "dbo.Print_Option.label_printer_name";
            yield return "dbo.Print_Option.printer_name";
            // Project, Project_Template, Task and Task_Template each list the same three columns:
            // completion_event, solution_type_name and target. Each pair is written out on its own
            // line.
            yield return "dbo.Project.completion_event";
            yield return "dbo.Project.solution_type_name";
            yield return "dbo.Project.target";
            yield return "dbo.Project_Template.completion_event";
            yield return "dbo.Project_Template.solution_type_name";
            yield return "dbo.Project_Template.target";
            yield return "dbo.Recorded_Event.computer";
            yield return "dbo.Report_Definition.default_report_layout";
            yield return "dbo.Report_Image.file_path";
            yield return "dbo.Report_Image.hash_code";
            yield return "dbo.Security_Group.privilege_data";
            yield return "dbo.Staff_Shortcut.target";
            yield return "dbo.Status_Event.description";
            yield return "dbo.Status_Event.status_event_code";
            yield return "dbo.Status_Event_Type.description";
            yield return "dbo.Task.completion_event";
            yield return "dbo.Task.solution_type_name";
            yield return "dbo.Task.target";
            yield return "dbo.Task_Template.completion_event";
            yield return "dbo.Task_Template.solution_type_name";
            yield return "dbo.Task_Template.target";
            yield return "dbo.Timer.integration_application_name";
            yield return "dbo.Timer.user_name";
            // The Update_Data_ tables give several entries each. Update_Data_Change_Log also adds
            // change in the second group, so one table can span both groups.
            yield return "dbo.Update_Data_Change_Log.user_visible";
            yield return "dbo.Update_Data_Change_Log.version";
            yield return "dbo.Update_Data_Version_History.client_application_name";
            yield return "dbo.Update_Data_Version_History.host_name";
            yield return "dbo.Update_Data_Version_History.previous_version";
            yield return "dbo.Update_Data_Version_History.server_application_name";
            yield return "dbo.Update_Data_Version_History.user_name";
            yield return "dbo.Update_Data_Version_History.version";
            yield return "dbo.Update_Data_Version_History.windows_user_name";
            yield return "dbo.User_Preference.billing_startup_tab";
            yield return "dbo.User_Preference.entry_startup_tab";
            yield return "dbo.User_Preference.receipt_entry_startup_tab";
            yield return "dbo.User_Preference.startup_window";
            yield return "dbo.User_Session_Pattern.client_application_name";
            yield return "dbo.User_Session_Pattern.host_name";
            yield return "dbo.User_Session_Pattern.privilege_data";
            yield return "dbo.User_Session_Pattern.server_application_name";
            yield return "dbo.User_Session_Pattern.windows_user_name";
            yield return "dbo.Web_Page_Portlet.url";

            // The second group starts here. Its entries use the same format and are joined to the
            // first group's sequence with no marker between them.
            yield return "dbo.Activity.long_description";
            yield return "dbo.Benefit.recurrence_rule";
            yield return "dbo.Client.billing_instructions";
            yield return "dbo.Client.client_note_data";
            yield return "dbo.Client.comments";
            yield return "dbo.Client_Status_Event.comments";
            yield return "dbo.Dashboard_Layout.layout";
            yield return "dbo.Database_Property.property_value";
            yield return "dbo.Engagement.long_description";
            yield return "dbo.Feed_Channel.link";
            yield return "dbo.Feed_Channel_Item.content";
            // The numbered dunning columns 1 to 5 are each listed by name. The method does no
            // pattern matching, so a sixth column would need its own line.
            yield return "dbo.Firm.accounts_receivable_dunning_1";
            yield return "dbo.Firm.accounts_receivable_dunning_2";
            yield return "dbo.Firm.accounts_receivable_dunning_3";
            yield return "dbo.Firm.accounts_receivable_dunning_4";
            yield return "dbo.Firm.accounts_receivable_dunning_5";
            yield return "dbo.Firm.accounts_receivable_terms";
            yield return "dbo.Firm.digita_integration_config";
            yield return "dbo.Firm.gofileroom_configuration";
            yield return "dbo.Firm.invoice_email_body";
            yield return "dbo.Firm.statement_email_body";
            // Ledger_Entry comes before Integration_Invoice here, so this group is not strictly in
            // alphabetical order. Nothing in the method depends on the order.
            yield return "dbo.Ledger_Entry.comments";
            yield return "dbo.Ledger_Entry.internal_comments";
            yield return "dbo.Integration_Invoice.comments";
            yield return "dbo.Interaction.body";
            yield return "dbo.Integration_Sheet_Entry.biller_note";
            yield return "dbo.Integration_Sheet_Entry.comment";
            yield return "dbo.Invoice.invoice_format";
            yield return "dbo.Link.comment";
            yield return "dbo.Monitored_Event.details";
            yield return "dbo.Monitored_Event.last_check_state";
            yield return "dbo.Monitored_Event.recurrence_rule";
            yield return "dbo.Print_Option.email_recipients";
            yield return "dbo.Project.long_description";
            yield return "dbo.Project_Template.long_description";
            yield return "dbo.Project_Template_Definition.long_description";
            yield return "dbo.Project_Template_Definition.recurrence_rule";
            yield return "dbo.Recorded_Event.details";
            yield return "dbo.Recorded_Event.text";
            yield return "dbo.Report_Definition.custom_report_layout";
            yield return "dbo.Report_Definition.long_description";
            yield return "dbo.Report_Profile_Report_Definition.report_options";
            yield return "dbo.Schedule_Item.schedule_item_note";
            yield return "dbo.Schedule_Item_Series.recurrence_rule";
            yield return "dbo.Sheet_Entry.comment";
            yield return "dbo.Sheet_Entry.biller_note";
            yield return "dbo.Staff.comments";
            yield return "dbo.Staff_Benefit_Entry.comments";
            yield return "dbo.Staff_Locator.comments";
            yield return "dbo.Staff_Report_Definition.default_options";
            yield return "dbo.Standard_Text.long_description";
            yield return "dbo.Task_Template.comments";
            yield return "dbo.Update_Data_Change_Log.change";
            // User_Preference has entries in both groups: startup tabs and windows above, and
            // dashboard layouts and default entry texts here.
            yield return "dbo.User_Preference.client_dashboard_layout";
            yield return "dbo.User_Preference.entry_biller_note";
            yield return "dbo.User_Preference.entry_comment";
            yield return "dbo.User_Preference.firm_dashboard_layout";
            yield return "dbo.User_Preference.home_dashboard_layout";
            yield return "dbo.User_Preference.receipt_entry_comment";
            yield return "dbo.User_Preference.staff_dashboard_layout";
        }
    }
}
