/*
 * Fills Infragistics data-row collections with the grouping choices for a report options screen.
 * Each grouping row holds a caption in "Description" and a formula in "Variable", and its child
 * rows in the sort band hold that grouping's sort choices. LoadDetailBy and LoadGroupBy each
 * create a short-lived instance bound to one row collection, switch on the report's base table
 * name, and call a tree of Add* helpers that build formulas by nesting path text. DefaultOptions
 * picks default formulas that pair with those rows. After InitializeForTests sets the shared
 * static engine, every added formula and caption is also checked, and a failed check throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.License;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.Resources.Reports;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win.UltraWinDataSource;
using JetBrains.Annotations;
using GoFileRoomUtilities = TelveTro.Practice.Integration.GoFileRoom.Utilities;
using ProjectTemplateEntity = TelveTro.PracticeSchema.ProjectTemplateEntity;

namespace TelveTro.Practice.Reports.PrintScreen
{
    /// <summary>
    /// Each instance lives only for one LoadDetailBy or LoadGroupBy call, and the constructor is
    /// private, so outside code reaches this class only through its static members. The instance
    /// carries the target rows, the sort band name, the license flags and the custom-field table,
    /// so the many Add* helpers do not have to pass them along.
    /// </summary>
    public class ReportOptionFormulas
    {
        /// <summary>
        /// Formula paths from each primary table to its principal client.
        /// GetFilterFieldNameForClientFamily wraps them in Key(...) for filtering. The Billing
        /// Decision, Collection, Production and Accounts Receivable Detail helpers pass them
        /// unwrapped as the family group formula. The doubled spaces are part of the formula text,
        /// so keep every character exactly as written.
        /// </summary>
        const string PrincipalClient_AccountsReceivableDetail =
            "Accounts Receivable Detail principal  client(Accounts Receivable Detail)";
        const string PrincipalClient_BillingDecision =
            "Ledger Entry client(Billing Decision ledger entry(Billing Decision))";
        const string PrincipalClient_BillingDecisionCollection =
            "Ledger Entry client(Billing Decision Collection collection source  ledger entry(Billing Decision Collection))";
        const string PrincipalClient_BillingDecisionTaxingAuthority =
            "Ledger Entry client(Billing Decision ledger entry(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority)))";
        const string PrincipalClient_BillingWorksheet =
            "Billing Worksheet client  principal  client(Billing Worksheet)";
        const string PrincipalClient_Client =
            "Client principal  client(Client)";
        const string PrincipalClient_Engagement =
            "Client principal  client(Engagement client(Engagement))";
        const string PrincipalClient_ProductionAndBillingPosted =
            "Production And Billing Posted principal  client(Production And Billing Posted)";
        /// <summary>
        /// The Engagement, Project and Task paths extend the Client path one hop at a time, with
        /// each hop wrapping the previous one in parentheses. For example, Task goes through task
        /// project, project engagement and engagement client to reach the principal client.
        /// </summary>
        const string PrincipalClient_Project =
            "Client principal  client(Engagement client(Project engagement(Project)))";
        const string PrincipalClient_SheetEntry =
            "Client principal  client(Sheet Entry client(Sheet Entry))";
        const string PrincipalClient_Task =
            "Client principal  client(Engagement client(Project engagement(Task project(Task))))";

        /// <summary>
        /// Collection that receives the grouping rows. Each new row gets sort children under
        /// _sortBandName. The string overload of AppendSortingRows also scans this collection to
        /// find an existing grouping row by its formula.
        /// </summary>
        readonly UltraDataRowsCollection _dataRows;
        /// <summary>
        /// Name of the child band that holds the sort rows. It is passed to GetChildRows for every
        /// grouping row, so it must name a band that exists under the rows' own band.
        /// </summary>
        readonly string _sortBandName;
        /// <summary>
        /// License flags decide which optional rows appear. Client-management rows in
        /// AddGroupingRowsForClient need IsClientManagementEnabled. All project and task rows need
        /// IsProjectManagementEnabled.
        /// </summary>
        readonly PracticeLicenseData _license;
        /// <summary>
        /// Custom-field definitions. AddGroupingRowsForCustomFields filters them with
        /// DataTable.Select on the owner table key column to find the fields that belong to an
        /// entity.
        /// </summary>
        readonly DataTable _customFields;
        /// <summary>
        /// Pending amount sort options, set by AppendSortingRowsToAllGroupingRows. They are read
        /// only when the test engine exists: the next AddGroupingRow appends them to the first row
        /// matching its formula and then clears this field. Without the engine the field is written
        /// but never read.
        /// </summary>
        List<Tuple<string, string>> _appendSortingRowsToAllGroupingRows;

        /// <summary>
        /// Shared by every instance and every call in the process, and null in normal use. Once
        /// InitializeForTests sets it, AppendSortingRows and AddGroupingRow test each formula, and
        /// AddDataRow rejects captions containing '&lt;'. TestUserOptionsAndFilterFormulas refuses
        /// to run without it.
        /// </summary>
        static PracticeReportMinimalEngine FormulaEngineForTests;

        /// <summary>
        /// Only stores its arguments. The static loaders create one instance per call and discard
        /// it, so pending sort state never carries over from one load to the next.
        /// </summary>
        ReportOptionFormulas(UltraDataRowsCollection dataRows, string sortBandName, PracticeLicenseData license, DataTable customFields)
        {
            _dataRows = dataRows;
            _sortBandName = sortBandName;
            _license = license;
            _customFields = customFields;
        }

        /// <summary>
        /// Test entry point that checks one layout's option formulas and filter formulas against
        /// the shared engine. It throws InvalidOperationException unless InitializeForTests ran
        /// first. Engine reset, option loading and filter testing must happen in this order, as the
        /// comments below explain.
        /// </summary>
        public static void TestUserOptionsAndFilterFormulas(ReportOptionsControl reportOptionsControl, CustomReportLayout customLayout)
        {
            if (FormulaEngineForTests == null)
            {
                throw new InvalidOperationException();
            }

            // ==== Some of these formulas rely on data, which is generated when the options are loaded.
            CustomReportLayout.MinimalEngine.Reset(customLayout, FormulaEngineForTests);
            
            var options = ReportOptionsControl.BuildDefaultOptions(customLayout);
            reportOptionsControl.LoadUserOptions(customLayout, options, null);

            // ==== Now that the data are available, we can test the filter formulas with certainty.
            
            ReportOptionFilterFormulas.TestFilterFormulas(customLayout, FormulaEngineForTests);
        }

        /// <summary>
        /// Maps a primary table name to a filter field for its principal client's key. For example,
        /// "Client" gives "Key(Client principal  client(Client))". Unlike the grouping formulas,
        /// the result has no square brackets. Tables not listed, such as Invoice or Ledger_Entry,
        /// return String.Empty, so an empty result means no client-family field exists for that
        /// table.
        /// </summary>
        internal static string GetFilterFieldNameForClientFamily(string primaryTable)
        {
            switch (primaryTable)
            {
                case "Accounts_Receivable_Detail":
                    return "Key(" + PrincipalClient_AccountsReceivableDetail + ")";
                case "Billing_Decision":
                    return "Key(" + PrincipalClient_BillingDecision + ")";
                case "Billing_Decision_Collection":
                    return "Key(" + PrincipalClient_BillingDecisionCollection + ")";
                case "Billing_Decision_Taxing_Authority":
                    return "Key(" + PrincipalClient_BillingDecisionTaxingAuthority + ")";
                case "Billing_Worksheet":
                    return "Key(" + PrincipalClient_BillingWorksheet + ")";
                case "Client":
                    return "Key(" + PrincipalClient_Client + ")";
                case "Engagement":
                    return "Key(" + PrincipalClient_Engagement + ")";
                case "Production_And_Billing_Posted":
                    return "Key(" + PrincipalClient_ProductionAndBillingPosted + ")";
                case "Project":
                    return "Key(" + PrincipalClient_Project + ")";
                case "Sheet_Entry":
                    return "Key(" + PrincipalClient_SheetEntry + ")";
                case "Task":
                    return "Key(" + PrincipalClient_Task + ")";
                // The empty string is the only result for unmapped tables; no exception is raised.
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Creates the static test engine from the given data service. From then on, every formula
        /// the loaders add in this process is validated, and captions containing '&lt;' throw.
        /// </summary>
        internal static void InitializeForTests(PracticeSchema.IDataService dataService)
        {
            FormulaEngineForTests = new PracticeReportMinimalEngine(dataService);
        }

        /// <summary>
        /// Fills a new options object with defaults for the layout's detail base: the report date
        /// becomes today, and a detail GroupBy and SortOn pair is chosen. In most cases that pair
        /// equals a grouping row formula and one of its sort formulas registered by LoadDetailBy
        /// for the same base, so the default is one of the offered choices. Some bases also preset
        /// outer ReportGroups through DefaultGroupBy. An unlisted detail base leaves DetailGroup
        /// unchanged.
        /// </summary>
        internal static void DefaultOptions(UserReportOptions options, CustomReportLayout customLayout)
        {
            options.ReportDateOption = ReportDateOption.Today;
            // DateTime.Today is the local date at midnight, taken when the defaults are built.
            options.ReportDate = DateTime.Today;

            // The layout's explicit DetailBase wins. An empty one falls back to the source data's
            // primary table, so one switch serves both kinds of layout.
            var detailBase = GetDetailBase(customLayout);
            switch (detailBase)
            {
                case "Activity":
                    options.DetailGroup.GroupBy = "[Key(Activity)]";
                    options.DetailGroup.SortOn = "[ID(Activity)]";
                    break;
                case "Activity_Category":
                    options.DetailGroup.GroupBy = "[Key(Activity Category)]";
                    options.DetailGroup.SortOn = "[ID(Activity Category)]";
                    break;
                case "Client":
                    options.DetailGroup.GroupBy = "[Key(Client)]";
                    options.DetailGroup.SortOn = "[ID(Client)]";
                    break;
                case "Department":
                    options.DetailGroup.GroupBy = "[Key(Department)]";
                    options.DetailGroup.SortOn = "[ID(Department)]";
                    break;
                case "Engagement":
                    options.DetailGroup.GroupBy = "[Key(Engagement)]";
                    // Two bracketed formulas joined by ## form one SortOn value: the client ID
                    // followed by the engagement template ID. This is the same value LoadDetailBy
                    // offers as the ID sort for this base.
                    options.DetailGroup.SortOn = "[ID(Engagement Client(Engagement))]##[ID(Engagement Template(Engagement))]";
                    break;
                case "Engagement_Template":
                    // A bare entity formula, with no brackets and no Key(...) wrapper. It matches,
                    // character for character, the groupByFormula LoadDetailBy uses for
                    // Engagement_Template.
                    options.DetailGroup.GroupBy = "Engagement Template";
                    options.DetailGroup.SortOn = "[ID(Engagement Template)]";
                    break;
                case "Engagement_Type":
                    options.DetailGroup.GroupBy = "[Key(Engagement Type)]";
                    options.DetailGroup.SortOn = "[ID(Engagement Type)]";
                    break;
                case "Entity":
                    options.DetailGroup.GroupBy = "[Key(Entity)]";
                    options.DetailGroup.SortOn = "[ID(Entity)]";
                    break;
                case "Office":
                    options.DetailGroup.GroupBy = "[Key(Office)]";
                    options.DetailGroup.SortOn = "[ID(Office)]";
                    break;
                case "Staff":
                    options.DetailGroup.GroupBy = "[Key(Staff)]";
                    options.DetailGroup.SortOn = "[ID(Staff)]";
                    break;
                case "Staff_Level":
                    options.DetailGroup.GroupBy = "[Key(Staff Level)]";
                    options.DetailGroup.SortOn = "[ID(Staff Level)]";
                    break;
                case "Standard_Text":
                    options.DetailGroup.GroupBy = "[Key(Standard Text)]";
                    options.DetailGroup.SortOn = "[ID(Standard Text)]";
                    break;
                // For each of these bases, LoadDetailBy's list starts with the Firm row, whose
                // formula is String.Empty and which has no sorts. Empty GroupBy and SortOn
                // therefore correspond to that firm-wide row.
                case "Firm":
                case "Staff_Firm":
                case "Client_AR":
                case "Accounts_Receivable_Detail":
                case "Production_And_Billing_Posted":
                case "Billing_Decision_Collection":
                case "Billing_Decision":
                    // The one exception is Client_AR when the layout's DetailBy is "Client". It
                    // defaults to the bare "Client" formula, which is the Variable of the family
                    // row AddGroupingRowsForClient adds for FamilyIsClient, with "[ID(Client)]" as
                    // that row's ID sort. The break skips the empty defaults below.
                    if (detailBase == "Client_AR" && customLayout.Options.DetailBy == "Client")
                    {
                        options.DetailGroup.GroupBy = "Client";
                        options.DetailGroup.SortOn = "[ID(Client)]";
                        break;
                    }
                    options.DetailGroup.GroupBy = String.Empty;
                    options.DetailGroup.SortOn = String.Empty;
                    break;
                case "Billing_Decision_Taxing_Authority":
                    // The taxing authority grouping uses an unbracketed path and sorts by the
                    // authority's description, matching the description-only row LoadDetailBy adds
                    // for this base.
                    options.DetailGroup.GroupBy = "Billing Decision Taxing Authority taxing authority(Billing Decision Taxing Authority)";
                    options.DetailGroup.SortOn = "[Description(Billing Decision Taxing Authority taxing authority(Billing Decision Taxing Authority))]";
                    break;
                case "Ledger_Entry_Taxing_Authority_Summary":
                    options.DetailGroup.GroupBy = "Ledger Entry Taxing Authority Summary taxing authority(Ledger Entry Taxing Authority Summary)";
                    // SortOn chains the detail sort order with the taxing authority description.
                    // This is the single sort option LoadDetailBy registers on the taxing
                    // authority summary row.
                    options.DetailGroup.SortOn = "[Ledger Entry Taxing Authority Summary detail sort order(Ledger Entry Taxing Authority Summary)]##[Description(Ledger Entry Taxing Authority Summary taxing authority(Ledger Entry Taxing Authority Summary))]";
                    break;
                case "Invoice_Detail":
                    // Invoice_Detail also presets the fourth report group (index 3) to group by
                    // invoice key and sort on invoice date. DefaultGroupBy throws if the options
                    // hold fewer than four groups.
                    options.DetailGroup.GroupBy = "[Key(Billing Decision Sheet Entry(Billing Decision))]";
                    options.DetailGroup.SortOn = "[Sheet Entry Entry Date(Billing Decision Sheet Entry(Billing Decision))]";
                    DefaultGroupBy(options, 3, "[Key(Invoice)]", "[Invoice Invoice Date(Invoice)]");
                    break;
                case "Ledger_Entry":
                    options.DetailGroup.GroupBy = "[Key(Ledger Entry)]";
                    options.DetailGroup.SortOn = "[Ledger Entry Entry Date(Ledger Entry)]";
                    break;
                case "Client_Ledger_Entry":
                    options.DetailGroup.GroupBy = "Ledger Entry Client(Ledger Entry)";
                    options.DetailGroup.SortOn = "[ID(Ledger Entry Client(Ledger Entry))]";
                    break;
                case "Service_Charge_Journal":
                    options.DetailGroup.GroupBy = "[Key(Ledger Entry)]";
                    options.DetailGroup.SortOn = "[ID(Ledger Entry Client(Ledger Entry))]";
                    break;
                case "Sheet_Entry":
                case "Sheet_Entry_Detail":
                    options.DetailGroup.GroupBy = "[Key(Sheet Entry)]";
                    options.DetailGroup.SortOn = "[Sheet Entry Entry Date(Sheet Entry)]";
                    break;
                case "Billing_Worksheet_Detail":
                    options.DetailGroup.GroupBy = "[Key(Billing Worksheet)]";
                    options.DetailGroup.SortOn = "[Billing Worksheet Entry Date(Billing Worksheet)]";
                    // Presets two outer groups: index 3 gets the worksheet engagement and index 2
                    // the worksheet client. The client sort appends the Is Visible Detail flag
                    // after the client ID with ##. Both calls require at least four groups.
                    DefaultGroupBy(options, 3, "Billing Worksheet Engagement(Billing Worksheet)", "[Billing Worksheet engagement id(Billing Worksheet)]");
                    DefaultGroupBy(options, 2, "[Key(Billing Worksheet Client(Billing Worksheet))]", "[Billing Worksheet client id(Billing Worksheet)]##[Billing Worksheet Is Visible Detail(Billing Worksheet)]");
                    break;
                case "Project_Listing":
                case "Project_Tracking":
                    options.DetailGroup.GroupBy = "[Key(Project)]";
                    options.DetailGroup.SortOn = "[Project Project Number(Project)]";
                    break;
                case "Project_Routing_Tasks":
                    options.DetailGroup.GroupBy = "[Key(Task)]";
                    options.DetailGroup.SortOn = "[Task Completion Order(Task)]";
                    // Project_Routing_Tasks also groups index 2 by project key, sorted on project
                    // number, so the options need at least three groups.
                    DefaultGroupBy(options, 2, "[Key(Project)]", "[Project Project Number(Project)]");
                    break;
                case "Project_Template_Listing":
                    options.DetailGroup.GroupBy = "[Key(Project Template)]";
                    options.DetailGroup.SortOn = "[ID(Project Template)]";
                    break;
                case "Task_Tracking":
                    options.DetailGroup.GroupBy = "[Key(Task)]";
                    // Task_Tracking sorts by the task's assigned staff id list by default. This is
                    // one of the sorts LoadDetailBy registers on the "[Key(Task)]" row.
                    options.DetailGroup.SortOn = "[Task assigned staff id list(Task)]";
                    break;
                case "Contact":
                    options.DetailGroup.GroupBy = "Contact file as(Contact)";
                    options.DetailGroup.SortOn = "[Contact file as(Contact)]";
                    break;
                case "Interaction":
                    options.DetailGroup.GroupBy = "[Key(Interaction)]";
                    options.DetailGroup.SortOn = "[Interaction entry date(Interaction)]";
                    break;
                case "Schedule_Entry":
                    options.DetailGroup.GroupBy = "Schedule Entry schedule entry start utc(Schedule Entry)";
                    options.DetailGroup.SortOn = "[Schedule Entry schedule entry start utc(Schedule Entry)]";
                    break;
                case "Schedule_Item":
                    options.DetailGroup.GroupBy = "Schedule Item";
                    options.DetailGroup.SortOn = "[Description(Schedule Item)]";
                    break;
                case "Staff_Benefit_Detail":
                    options.DetailGroup.GroupBy = "Staff Benefit benefit(Staff Benefit)";
                    options.DetailGroup.SortOn = "[Description(Staff Benefit benefit(Staff Benefit))]";
                    // The staff of each benefit goes into group index 2 by default, sorted on
                    // staff ID, while the detail level groups by benefit.
                    DefaultGroupBy(options, 2, "Staff Benefit staff(Staff Benefit)", "[ID(Staff Benefit staff(Staff Benefit))]");
                    break;
                case "Staff_Education_Cost":
                    options.DetailGroup.GroupBy = "Staff Education Cost schedule item(Staff Education Cost)";
                    options.DetailGroup.SortOn = "[Schedule Item Target Complete Date(Staff Education Cost schedule item(Staff Education Cost))]";
                    break;
                case "Staff_Education_Credit":
                    options.DetailGroup.GroupBy = "Staff Education Credit schedule item(Staff Education Credit)";
                    options.DetailGroup.SortOn = "[Schedule Item Target Complete Date(Staff Education Credit schedule item(Staff Education Credit))]";
                    break;
                case "Staff_Target":
                    options.DetailGroup.GroupBy = "Staff Target staff(Staff Target)";
                    options.DetailGroup.SortOn = "[ID(Staff Target staff(Staff Target))]";
                    break;
            }
        }

        /// <summary>
        /// Writes one outer group's GroupBy and SortOn by zero-based index. ReportGroups must hold
        /// more than groupIndex entries: index 3 needs at least four groups. With fewer, it throws
        /// InvalidOperationException before changing either value.
        /// </summary>
        static void DefaultGroupBy(UserReportOptions options, int groupIndex, string groupBy, string sortOn)
        {
            if (options.ReportGroups.Count <= groupIndex)
            {
                throw new InvalidOperationException();
            }

            options.ReportGroups[groupIndex].GroupBy = groupBy;
            options.ReportGroups[groupIndex].SortOn = sortOn;
        }

        /// <summary>
        /// Fills dataRows with the detail-level grouping choices for the layout's detail base, in
        /// the order each case calls the helpers. Sorts added afterwards locate their row by exact
        /// formula text, so every such append must come after the call that created that row. An
        /// unlisted base adds nothing, not even the Firm row.
        /// </summary>
        internal static void LoadDetailBy(CustomReportLayout customLayout, UltraDataRowsCollection dataRows, string sortBandName, PracticeLicenseData license, DataTable customFields)
        {
            // The instance belongs to this call only, so any pending sort list it holds is dropped
            // when the method returns.
            var reportOptionsFormulaGenerator = new ReportOptionFormulas(dataRows, sortBandName, license, customFields);
            var detailBase = GetDetailBase(customLayout);
            switch (detailBase)
            {
                case "Activity":
                    reportOptionsFormulaGenerator.AddGroupingRowForKeyDesc("Activity");
                    break;
                case "Activity_Category":
                    reportOptionsFormulaGenerator.AddGroupingRowForKeyDesc("Activity_Category");
                    break;
                case "Client":
                    reportOptionsFormulaGenerator.AddGroupingRowForKeyDesc("Client");
                    break;
                case "Department":
                    reportOptionsFormulaGenerator.AddGroupingRowForKeyDesc("Department");
                    break;
                case "Engagement":
                    // The Client caption for the current UI culture, plus a space, is prefixed to
                    // the EngagementKey column caption. The engagement row's description therefore
                    // starts with the localized word for Client.
                    string clientAndSpace = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Client") + " ";
                    reportOptionsFormulaGenerator.AddGroupingRow("Engagement", EngagementEntity.EngagementKey, "[Key(Engagement)]", clientAndSpace, new List<Tuple<string, string>>
                    {
                        CreateSortOption("[ID(Engagement Client(Engagement))]##[ID(Engagement Template(Engagement))]", isID: true),
                        CreateSortOption("[Description(Engagement Client(Engagement))]##[Description(Engagement)]", isID: false),
                    });
                    break;
                case "Engagement_Template":
                    // The group formula is the bare "Engagement Template". The last five sort
                    // captions come from Engagement columns, while their formulas read the
                    // template's office, engagement type and staff descriptions.
                    reportOptionsFormulaGenerator.AddGroupingRow("Engagement_Template", isPlural: false, groupByFormula: "Engagement Template", sortOnInfo: new List<Tuple<string, string>>
                    {
                        CreateSortOption("[ID(Engagement Template)]", isID: true),
                        CreateSortOption("[Description(Engagement Template)]", isID: false),
                        CreateSortOption("Engagement", EngagementEntity.OfficeKey, "[Engagement Template Office Description(Engagement Template)]"),
                        CreateSortOption("Engagement", EngagementEntity.EngagementTypeKey, "[Description(Engagement engagement type(Engagement Template engagement(Engagement Template)))]"),
                        CreateSortOption("Engagement", EngagementEntity.BillerStaffKey, "[Engagement Template Biller Staff Description(Engagement Template)]"),
                        CreateSortOption("Engagement", EngagementEntity.ReviewerStaffKey, "[Engagement Template Reviewer Staff Description(Engagement Template)]"),
                        CreateSortOption("Engagement", EngagementEntity.ManagerStaffKey, "[Engagement Template Manager Staff Description(Engagement Template)]"),
                    });
                    break;
                case "Engagement_Type":
                    reportOptionsFormulaGenerator.AddGroupingRowForKeyDesc("Engagement_Type");
                    break;
                case "Entity":
                    reportOptionsFormulaGenerator.AddGroupingRowForKeyDesc("Entity");
                    break;
                case "Office":
                    reportOptionsFormulaGenerator.AddGroupingRowForKeyDesc("Office");
                    break;
                case "Staff":
                    reportOptionsFormulaGenerator.AddGroupingRowForKeyDesc("Staff");
                    // Must run after the Staff row exists, because it appends to the row whose
                    // Variable is "[Key(Staff)]". Which extra sorts appear depends on the license
                    // report definition, and an unlisted definition adds none.
                    reportOptionsFormulaGenerator.AppendSortingRowsForStaff(customLayout.LicenseReportDefinitionGuidValue, license.IsStaffManagementEnabled);
                    break;
                case "Staff_Level":
                    reportOptionsFormulaGenerator.AddGroupingRowForKeyDesc("Staff_Level");
                    break;
                case "Standard_Text":
                    reportOptionsFormulaGenerator.AddGroupingRow("Standard_Text", isPlural: false, groupByFormula: "[Key(Standard Text)]", sortOnInfo: new List<Tuple<string, string>>
                    {
                        CreateSortOption("[ID(Standard Text)]", isID: true),
                        CreateSortOption("[Standard Text Long Description(Standard Text)]", isID: false),
                    });
                    break;
                case "Firm":
                    // Firm offers only the empty-formula firm row, with no sort choices.
                    reportOptionsFormulaGenerator.AddGroupingRowForDetailByFirm();
                    break;
                case "Staff_Firm":
                    reportOptionsFormulaGenerator.AddGroupingRowForDetailByFirm();
                    // The firm row first, then the staff row itself, followed by office,
                    // department, supervisor, level, address and custom-field groupings of that
                    // staff.
                    reportOptionsFormulaGenerator.AddGroupingRowsForStaff("Staff", addStaff: true);
                    break;
                case "Client_AR":
                    // Must come before the first grouping row is added. Under the test engine, the
                    // stored amount sorts are attached to the next grouping row, here the Firm row
                    // with its empty formula. If the license definition is not one of the three
                    // handled, nothing is stored.
                    reportOptionsFormulaGenerator.SetAmountSortOptionsForSummarizedClientReport(customLayout, dataRows);
                    reportOptionsFormulaGenerator.AddGroupingRowForDetailByFirm();
                    reportOptionsFormulaGenerator.AddGroupingRowsForClient("Client", ClientFamilyGroupingType.FamilyIsClient);
                    // Appends to the row whose Variable is exactly "Client". With FamilyIsClient,
                    // that is the client family row added just above. The sorts it adds are
                    // receivables-ledger or investment-analysis amounts.
                    reportOptionsFormulaGenerator.AppendSortingRowsForClient(customLayout.LicenseReportDefinitionGuidValue);
                    break;
                case "Accounts_Receivable_Detail":
                    // Amount sorts come from GetAmountSortOptionsForSummarizedDetailReport. It
                    // throws NotSupportedException for any license definition it does not list,
                    // and it may also throw from the group level check.
                    reportOptionsFormulaGenerator.SetAmountSortOptionsForSummarizedDetailReport(customLayout, dataRows);
                    reportOptionsFormulaGenerator.AddGroupingRowForDetailByFirm();
                    reportOptionsFormulaGenerator.AddGroupingRowsForAccountsReceivableDetail();
                    break;
                case "Production_And_Billing_Posted":
                    // Same sequence as the receivables detail case: amount sorts first, then the
                    // Firm row, then the production groupings over the posted rows.
                    reportOptionsFormulaGenerator.SetAmountSortOptionsForSummarizedDetailReport(customLayout, dataRows);
                    reportOptionsFormulaGenerator.AddGroupingRowForDetailByFirm();
                    reportOptionsFormulaGenerator.AddGroupingRowsForProduction();
                    break;
                case "Ledger_Entry_Taxing_Authority_Summary":
                    // For one license definition only, a ledger entry row keyed through the
                    // summary's ledger entry is added first, with entry date and entry number
                    // sorts. The taxing authority row follows in every case.
                    if (customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.Digita_VATDetailGuid))
                    {
                        reportOptionsFormulaGenerator.AddGroupingRow("Ledger_Entry", isPlural: true, groupByFormula: "[Key(Ledger Entry Taxing Authority Summary ledger entry(Ledger Entry Taxing Authority Summary))]", sortOnInfo: new List<Tuple<string, string>>
                        {
                            CreateSortOption("Ledger_Entry", "entry_date", "[Ledger Entry entry date(Ledger Entry Taxing Authority Summary ledger entry(Ledger Entry Taxing Authority Summary))]"),
                            CreateSortOption("Ledger_Entry", "entry_number", "[Ledger Entry entry number(Ledger Entry Taxing Authority Summary ledger entry(Ledger Entry Taxing Authority Summary))]"),
                        });
                    }
                    // With groupByPrefix null, the caption is just the TaxingAuthorityKey column
                    // caption. The single sort is the detail sort order followed by the authority
                    // description.
                    reportOptionsFormulaGenerator.AddGroupingRow("Ledger_Entry_Taxing_Authority_Summary", LedgerEntryTaxingAuthoritySummaryEntity.TaxingAuthorityKey, "Ledger Entry Taxing Authority Summary taxing authority(Ledger Entry Taxing Authority Summary)", groupByPrefix: null, sortOnInfo: new List<Tuple<string, string>>
                    {
                        CreateSortOption("[Ledger Entry Taxing Authority Summary detail sort order(Ledger Entry Taxing Authority Summary)]##[Description(Ledger Entry Taxing Authority Summary taxing authority(Ledger Entry Taxing Authority Summary))]", isID: false),
                    });
                    break;
                case "Billing_Decision_Collection":
                    // The collection groupings follow the firm row; their client attribute rows
                    // read the principal client path, as AddGroupingRowsForSheetEntry explains.
                    reportOptionsFormulaGenerator.SetAmountSortOptionsForSummarizedDetailReport(customLayout, dataRows);
                    reportOptionsFormulaGenerator.AddGroupingRowForDetailByFirm();
                    reportOptionsFormulaGenerator.AddGroupingRowsForBillingDecisionCollection();
                    break;
                case "Billing_Decision":
                    // detailBase is "Billing_Decision" here, so AddGroupingRowsForBillingDecision
                    // takes the plain billing decision path.
                    reportOptionsFormulaGenerator.SetAmountSortOptionsForSummarizedDetailReport(customLayout, dataRows);
                    reportOptionsFormulaGenerator.AddGroupingRowForDetailByFirm();
                    reportOptionsFormulaGenerator.AddGroupingRowsForBillingDecision(detailBase);
                    break;
                case "Billing_Decision_Taxing_Authority":
                    // An invoice row reached through the billing decision of each taxing authority
                    // line, then the taxing authority row with its tax and taxable amount sums.
                    reportOptionsFormulaGenerator.AddGroupingRowForInvoice("Billing Decision invoice(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority))");
                    reportOptionsFormulaGenerator.AddGroupingRowForBillingDecisionTaxingAuthority();
                    break;
                case "Invoice_Detail":
                    // The sheet-entry row reached through the billing decision gets the standard
                    // sheet-entry sorts first. These billing decision amount sorts and the
                    // order-entered key are then appended to the same row, which is found by its
                    // "[Key(...)]" formula.
                    reportOptionsFormulaGenerator.AddGroupingRowForSheetEntry("Billing Decision Sheet Entry(Billing Decision)", new List<Tuple<string, string>>
                    {
                        CreateSortOption("Billing_Decision", "WIP_Units", "[Billing Decision WIP Units(Billing Decision)]"),
                        CreateSortOption("Billing_Decision", "WIP_Amount", "[Billing Decision WIP Amount(Billing Decision)]"),
                        CreateSortOption("Billing_Decision", "bill_amount", "[Billing Decision bill amount(Billing Decision)]"),
                        CreateSortOption("Billing_Decision", "adjustment", "[Billing Decision adjustment(Billing Decision)]"),
                        CreateSortOptionOrderEntered("[Key(Billing Decision Sheet Entry(Billing Decision))]"),
                    });
                    break;
                case "Ledger_Entry":
                    // Captions come from Ledger_Entry and Client columns. The last two sorts read
                    // each entry's live closed and open amounts, and order entered sorts on the
                    // entry key.
                    reportOptionsFormulaGenerator.AddGroupingRow("Ledger_Entry", isPlural: true, groupByFormula: "[Key(Ledger Entry)]", sortOnInfo: new List<Tuple<string, string>>
                    {
                        CreateSortOption("Ledger_Entry", "entry_date", "[Ledger Entry Entry Date(Ledger Entry)]"),
                        CreateSortOption("Ledger_Entry", "client__client_id", "[ID(Ledger Entry Client(Ledger Entry))]"),
                        CreateSortOption("Ledger_Entry", "client__description", "[Description(Ledger Entry Client(Ledger Entry))]"),
                        CreateSortOption("Ledger_Entry", "ledger_entry_type_KEY", "[ID(Ledger Entry Ledger Entry Type(Ledger Entry))]"),
                        CreateSortOption("Ledger_Entry", "bank_account_KEY", "[ID(Ledger Entry Bank Account(Ledger Entry))]"),
                        CreateSortOption("Ledger_Entry", "reference", "[Ledger Entry Reference(Ledger Entry)]"),
                        CreateSortOption("Ledger_Entry", "amount", "[Ledger Entry Amount(Ledger Entry)]"),
                        CreateSortOption("Client", "Total_Ledger_Entry_Posted_Closed", "[Ledger Entry Live Closed Amount(Ledger Entry)]"),
                        CreateSortOption("Client", "Total_Ledger_Entry_Posted_Open", "[Ledger Entry Live Open Amount(Ledger Entry)]"),
                        CreateSortOptionOrderEntered("[Key(Ledger Entry)]"),
                    });
                    break;
                case "Client_Ledger_Entry":
                    // Groups by the ledger entry's client under the Client_Family caption. The
                    // next call finds this row by the same unbracketed formula and adds client
                    // totals over the detail line date range.
                    reportOptionsFormulaGenerator.AddGroupingRowForIdDesc("Client", "Client_Family", "Ledger Entry Client(Ledger Entry)");
                    reportOptionsFormulaGenerator.AppendSortingRows("Ledger Entry Client(Ledger Entry)", new List<Tuple<string, string>>
                    {
                        CreateSortOption("Client", "Total_Ledger_Entry_Posted_Amount", "[Client Total Ledger Entry Posted Amount(Ledger Entry Client(Ledger Entry), Detail Line Date From(1), Detail Line Date To(1))]"),
                        CreateSortOption("Client", "Total_Ledger_Entry_Posted_Closed", "[Client Total Ledger Entry Posted Closed(Ledger Entry Client(Ledger Entry), Detail Line Date From(1), Detail Line Date To(1))]"),
                        CreateSortOption("Client", "Total_Ledger_Entry_Posted_Open", "[Client Total Ledger Entry Posted Open(Ledger Entry Client(Ledger Entry), Detail Line Date From(1), Detail Line Date To(1))]"),
                    });
                    break;
                case "Service_Charge_Journal":
                    // The caption is the plural caption of Service_Charge, while the grouping is
                    // over each ledger entry key.
                    reportOptionsFormulaGenerator.AddGroupingRow("Service_Charge", isPlural: true, groupByFormula: "[Key(Ledger Entry)]", sortOnInfo: new List<Tuple<string, string>>
                    {
                        CreateSortOption("Ledger_Entry", "entry_date", "[Ledger Entry entry date(Ledger Entry)]"),
                        CreateSortOption("Ledger_Entry", "client__client_id", "[ID(Ledger Entry Client(Ledger Entry))]"),
                        CreateSortOption("Ledger_Entry", "client__description", "[Description(Ledger Entry Client(Ledger Entry))]"),
                        CreateSortOption("Ledger_Entry", "amount", "[Ledger Entry amount(Ledger Entry)]"),
                    });
                    break;
                case "Sheet_Entry":
                    // Sheet_Entry adds only units and order entered. Sheet_Entry_Detail below also
                    // adds amount, cost and period amounts. Both reuse Billing_Decision column
                    // captions for units and amount.
                    reportOptionsFormulaGenerator.AddGroupingRowForSheetEntry("Sheet Entry", new List<Tuple<string, string>>
                    {
                        CreateSortOption("Billing_Decision", "WIP_Units", "[Sheet Entry Units(Sheet Entry)]"),
                        CreateSortOptionOrderEntered("[Key(Sheet Entry)]"),
                    });
                    break;
                case "Sheet_Entry_Detail":
                    reportOptionsFormulaGenerator.AddGroupingRowForSheetEntry("Sheet Entry", new List<Tuple<string, string>>
                    {
                        CreateSortOption("Billing_Decision", "WIP_Units", "[Sheet Entry Units(Sheet Entry)]"),
                        CreateSortOption("Billing_Decision", "WIP_Amount", "[Sheet Entry amount(Sheet Entry)]"),
                        CreateSortOption("Sheet_Entry", "Total_Cost", "[Sheet Entry Total Cost(Sheet Entry)]"),
                        CreateSortOption("Sheet_Entry", "Period_Closed_Amount", "[Sheet Entry Period Closed Amount(Sheet Entry)]"),
                        CreateSortOption("Sheet_Entry", "Period_Open_Amount", "[Sheet Entry Period Open Amount(Sheet Entry)]"),
                        CreateSortOptionOrderEntered("[Key(Sheet Entry)]"),
                    });
                    break;
                case "Billing_Worksheet_Detail":
                    // The caption is the Sheet_Entry plural caption over worksheet lines. The bill
                    // amount sort yields the billing decision's bill amount only when the line is
                    // billed, and 0 otherwise.
                    reportOptionsFormulaGenerator.AddGroupingRow("Sheet_Entry", isPlural: true, groupByFormula: "[Key(Billing Worksheet)]", sortOnInfo: new List<Tuple<string, string>>
                    {
                        CreateSortOption("Sheet_Entry", "engagement_KEY", "[Billing Worksheet engagement id(Billing Worksheet)]"),
                        CreateSortOption("Sheet_Entry", "staff_KEY", "[Billing Worksheet Staff ID(Billing Worksheet)]"),
                        CreateSortOption("Sheet_Entry", "activity_KEY", "[Billing Worksheet Activity ID(Billing Worksheet)]"),
                        CreateSortOption("Sheet_Entry", "entry_date", "[Billing Worksheet Entry Date(Billing Worksheet)]"),
                        CreateSortOption("Billing_Decision", "WIP_Units", "[Billing Worksheet live open units(Billing Worksheet)]"),
                        CreateSortOption("Sheet_Entry", "Total_Cost", "[Billing Worksheet Live Calculated Cost(Billing Worksheet)]"),
                        CreateSortOption("Billing_Decision", "WIP_Amount", "[Billing Worksheet wip detail live open amount(Billing Worksheet)]"),
                        CreateSortOption("Billing_Decision", "bill_amount", "[IF(Billing Worksheet Is Billed Detail(Billing Worksheet), Billing Decision bill amount(Billing Worksheet billing decision(Billing Worksheet)), 0)]"),
                        CreateSortOptionOrderEntered("[Key(Billing Worksheet)]"),
                    });
                    break;
                case "Project_Listing":
                case "Project_Tracking":
                    // Both project bases get the project row. The project budget-to-actual
                    // definition also gets posted actual and variance sorts, appended to
                    // "[Key(Project)]".
                    reportOptionsFormulaGenerator.AddGroupingRowForProject();
                    if (customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.ProjectBudgetToActualGuid))
                    {
                        reportOptionsFormulaGenerator.AppendSortingRows("[Key(Project)]", new List<Tuple<string, string>>
                        {
                            CreateSortOption("Project", ProjectEntity.PostedActualHours, "[Project posted actual hours(Project)]"),
                            CreateSortOption("Project", ProjectEntity.PostedActualAmount, "[Project posted actual amount(Project)]"),
                            CreateSortOption("Project", ProjectEntity.BudgetedHoursVariance, "[Project Budgeted Hours Variance(Project)]"),
                            CreateSortOption("Project", ProjectEntity.BudgetedAmountVariance, "[Project Budgeted Amount Variance(Project)]"),
                        });
                    }
                    break;
                case "Project_Routing_Tasks":
                    // Routing tasks group per task and sort by completion order, activity ID or
                    // assigned staff ids.
                    reportOptionsFormulaGenerator.AddGroupingRow("Task", isPlural: false, groupByFormula: "[Key(Task)]", sortOnInfo: new List<Tuple<string, string>>
                    {
                        CreateSortOption("Task", TaskEntity.CompletionOrder, "[Task Completion Order(Task)]"),
                        CreateSortOption("Task", TaskEntity.ActivityKey, "[ID(Task Activity(Task))]"),
                        CreateSortOption("Task", TaskEntity.AssignedStaffList, "[Task assigned staff id list(Task)]"),
                    });
                    break;
                case "Project_Template_Listing":
                    reportOptionsFormulaGenerator.AddGroupingRow("Project_Template", isPlural: false, groupByFormula: "[Key(Project Template)]", sortOnInfo: new List<Tuple<string, string>>
                    {
                        CreateSortOption("[ID(Project Template)]", isID: true),
                        CreateSortOption("[Description(Project Template)]", isID: false),
                        CreateSortOption("Project_Template", ProjectTemplateEntity.DepartmentKey, "[Description(Project Template department(Project Template))]"),
                        CreateSortOption("Project_Template", ProjectTemplateEntity.PriorityKey, "[Priority sort(Project Template priority(Project Template))]"),
                        CreateSortOption("Project_Template", ProjectTemplateEntity.TrackingDescriptionKey, "[Description(Project Template tracking description(Project Template))]"),
                        CreateSortOption("Project_Template", ProjectTemplateEntity.EngagementTemplateKey, "[Description(Project Template engagement template(Project Template))]"),
                        CreateSortOption("Project_Template", "Responsible", "[Project Template Responsible(Project Template)]"),
                        CreateSortOption("Project_Template", "Assigned", "[Project Template Assigned(Project Template)]"),
                    });
                    break;
                case "Task_Tracking":
                    // Only the task's own columns (activity, assigned staff, tracking description,
                    // dates) get the Task caption prefix. Client, project and budget sorts keep
                    // their plain column captions.
                    string taskAndSpace = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Task") + " ";
                    reportOptionsFormulaGenerator.AddGroupingRow("Task", isPlural: false, groupByFormula: "[Key(Task)]", sortOnInfo: new List<Tuple<string, string>>
                    {
                        CreateSortOption("Task", TaskEntity.ClientClientId, "[ID(Engagement client(Project engagement(Task project(Task))))]"),
                        CreateSortOption("Task", TaskEntity.GalsaVelscription, "[Description(Engagement client(Project engagement(Task project(Task))))]"),
                        CreateSortOption("Task", TaskEntity.ProjectProjectNumber, "[Project project number(Task project(Task))]"),
                        CreateSortOption("Task", TaskEntity.ProjectKey, "[ID(Project project template(Task project(Task)))]"),
                        CreateSortOption("Task", TaskEntity.ProjectDescription, "[Description(Task project(Task))]"),
                        CreateSortOption("Task", TaskEntity.ActivityKey, "[ID(Task activity(Task))]", taskAndSpace),
                        CreateSortOption("Task", TaskEntity.AssignedStaffList, "[Task assigned staff id list(Task)]", taskAndSpace),
                        CreateSortOption("Task", TaskEntity.TrackingDescriptionKey, "[Description(Task tracking description(Task))]", taskAndSpace),
                        CreateSortOption("Task", TaskEntity.TargetStartDate, "[Task target start date(Task)]", taskAndSpace),
                        CreateSortOption("Task", TaskEntity.TargetCompleteDate, "[Task target complete date(Task)]", taskAndSpace),
                        CreateSortOption("Task", TaskEntity.ActualStartDate, "[Task actual start date(Task)]", taskAndSpace),
                        CreateSortOption("Task", TaskEntity.ActualCompleteDate, "[Task actual complete date(Task)]", taskAndSpace),
                        CreateSortOption("Task", TaskEntity.BudgetedHours, "[Task budgeted hours(Task)]"),
                        CreateSortOption("Task", TaskEntity.BudgetedAmount, "[Task budgeted amount(Task)]"),
                    });
                    // For the task budget-to-actual definition, variance sorts subtract posted
                    // actuals from budget inside one bracketed formula, for example budgeted hours
                    // minus posted actual hours.
                    if (customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.TaskBudgetToActualGuid))
                    {
                        reportOptionsFormulaGenerator.AppendSortingRows("[Key(Task)]", new List<Tuple<string, string>>
                        {
                            CreateSortOption("Task", TaskEntity.PostedActualHours, "[Task posted actual hours(Task)]"),
                            CreateSortOption("Task", TaskEntity.PostedActualAmount, "[Task posted actual amount(Task)]"),
                            CreateSortOption("Task", TaskEntity.BudgetedHoursVariance, "[Task budgeted hours(Task) - Task posted actual hours(Task)]"),
                            CreateSortOption("Task", TaskEntity.BudgetedAmountVariance, "[Task budgeted amount(Task) - Task posted actual amount(Task)]"),
                        });
                    }
                    break;
                case "Contact":
                    // Contact groups by its client, captioned from client_KEY, and by its file-as
                    // name. The file-as row sorts on its own formula in brackets.
                    reportOptionsFormulaGenerator.AddGroupingRowForIdDesc("Contact", "client_KEY", "Contact client(Contact)");
                    reportOptionsFormulaGenerator.AddGroupingRowForFileAs("Contact", "contact_KEY", "Contact file as(Contact)");
                    break;
                case "Interaction":
                    reportOptionsFormulaGenerator.AddGroupingRow("Interaction", isPlural: false, groupByFormula: "[Key(Interaction)]", sortOnInfo: new List<Tuple<string, string>>
                    {
                        CreateSortOption("Interaction", InteractionEntity.InteractionTypeKey, "[Translate Terms(Description(Interaction interaction type(Interaction)))]"),
                        CreateSortOption("Interaction", InteractionEntity.IntegrationApplicationKey, "[Description(Interaction integration application(Interaction))]"),
                        CreateSortOption("Interaction", "Entry_Date", "[Interaction entry date(Interaction)]"),
                        CreateSortOption("Interaction", InteractionEntity.ContactList, "[Interaction contact list(Interaction)]"),
                        CreateSortOption("Interaction", InteractionEntity.OfList, "[Interaction of list(Interaction)]"),
                        CreateSortOption("Interaction", InteractionEntity.StaffList, "[Interaction staff list(Interaction)]"),
                    });
                    break;
                case "Schedule_Entry":
                    // The single sort is captioned from the Start_Time column rather than a
                    // generic ID or Description label, and it sorts on the start time formula
                    // itself.
                    reportOptionsFormulaGenerator.AddGroupingRowForOneSort("Schedule_Entry", ScheduleEntryEntity.ScheduleEntryKey, "Schedule Entry schedule entry start utc(Schedule Entry)", groupByPrefix: null, sortResource: "Start_Time", isID: false);
                    break;
                case "Schedule_Item":
                    // Schedule items group on the bare entity formula. The type sort is wrapped in
                    // Translate Terms, and the client description sort borrows an Engagement
                    // column caption.
                    reportOptionsFormulaGenerator.AddGroupingRow("Schedule_Item", isPlural: false, groupByFormula: "Schedule Item", sortOnInfo: new List<Tuple<string, string>>
                    {
                        CreateSortOption("Schedule_Item", ScheduleItemEntity.ScheduleItemTypeKey, "[Translate Terms(Description(Schedule Item schedule item type(Schedule Item)))]"),
                        CreateSortOption("[Description(Schedule Item)]", isID: false),
                        CreateSortOption("Engagement", EngagementEntity.GalsaVelscription, "[Description(Schedule Item client(Schedule Item))]"),
                        CreateSortOption("Schedule_Item", ScheduleItemEntity.AssignedStaffList, "[Schedule Item assigned staff id list(Schedule Item)]"),
                        CreateSortOption("Schedule_Item", ScheduleItemEntity.PriorityKey, "[Priority sort(Schedule Item priority(Schedule Item))]"),
                        CreateSortOption("Schedule_Item", "Target_Start_Date", "[Schedule Item target start date utc(Schedule Item)]"),
                        CreateSortOption("Schedule_Item", "Target_Complete_Date", "[Schedule Item target complete date utc(Schedule Item)]"),
                        CreateSortOption("Schedule_Item", ScheduleItemEntity.BudgetedHours, "[Schedule Item budgeted hours(Schedule Item)]"),
                    });
                    break;
                case "Staff_Benefit_Detail":
                    reportOptionsFormulaGenerator.AddGroupingRow("Benefit", isPlural: false, groupByFormula: "Staff Benefit benefit(Staff Benefit)", sortOnInfo: new List<Tuple<string, string>>
                    {
                        CreateSortOption("[Description(Staff Benefit benefit(Staff Benefit))]", isID: false),
                        CreateSortOption("Staff_Benefit", "Beg_Bal", "[Staff Benefit Beg Bal(Staff Benefit, Detail Line Date From(1), Detail Line Date To(1))]"),
                        CreateSortOption("Staff_Benefit", "Earned", "[Staff Benefit Earned(Staff Benefit, Detail Line Date From(1), Detail Line Date To(1))]"),
                        CreateSortOption("Staff_Benefit", "Used", "[Staff Benefit Used(Staff Benefit, Detail Line Date From(1), Detail Line Date To(1))]"),
                        CreateSortOption("Staff_Benefit", "Balance", "[Staff Benefit Balance(Staff Benefit, Detail Line Date From(1), Detail Line Date To(1))]"),
                    });
                    break;
                case "Staff_Education_Cost":
                    // The caption comes from the Schedule_Item table's Education_Course_Cost
                    // column. The cost-per-credit sort is built by GetArithmeticOperation as
                    // "[Staff Education Cost total cost(Staff Education Cost) / Staff Education
                    // Cost course credits(Staff Education Cost)]".
                    reportOptionsFormulaGenerator.AddGroupingRow("Schedule_Item", "Education_Course_Cost", "Staff Education Cost schedule item(Staff Education Cost)", groupByPrefix: null, sortOnInfo: new List<Tuple<string, string>>
                    {
                        CreateSortOption("[Description(Staff Education Cost schedule item(Staff Education Cost))]", isID: false),
                        CreateSortOption("Schedule_Item", "Education_Assigned_Attendee", "[Description(Schedule Item Assignment staff(Staff Education Cost schedule item assignment(Staff Education Cost)))]"),
                        CreateSortOption("Schedule_Item", ScheduleItemEntity.EducationSponsorKey, "[Description(Schedule Item education sponsor(Staff Education Cost schedule item(Staff Education Cost)))]"),
                        CreateSortOption("Schedule_Item", ScheduleItemEntity.EducationDeliveryFormatKey, "[Description(Schedule Item education delivery format(Staff Education Cost schedule item(Staff Education Cost)))]"),
                        CreateSortOption("Schedule_Item", ScheduleItemEntity.Location, "[Schedule Item location(Staff Education Cost schedule item(Staff Education Cost))]"),
                        CreateSortOption("Schedule_Item", "Target_Start_Date", "[Schedule Item Target Start Date(Staff Education Cost schedule item(Staff Education Cost))]"),
                        CreateSortOption("Schedule_Item", "Target_Complete_Date", "[Schedule Item Target Complete Date(Staff Education Cost schedule item(Staff Education Cost))]"),
                        CreateSortOption("Staff_Education_Cost", StaffEducationCostEntity.CourseCredits, "[Staff Education Cost course credits(Staff Education Cost)]"),
                        CreateSortOption("Schedule_Item", "Education_Course_Cost", "[Schedule Item cost(Staff Education Cost schedule item(Staff Education Cost))]"),
                        CreateSortOption("Staff_Education_Cost", StaffEducationCostEntity.StaffExpense, "[Staff Education Cost staff expense(Staff Education Cost)]"),
                        CreateSortOption("Staff_Education_Cost", StaffEducationCostEntity.StaffCost, "[Staff Education Cost staff cost(Staff Education Cost)]"),
                        CreateSortOption("Staff_Education_Cost", StaffEducationCostEntity.TotalCost, "[Staff Education Cost total cost(Staff Education Cost)]"),
                        CreateSortOption("Schedule_Item", "Education_Cost_Per_Credit",
                            GetArithmeticOperation("[Staff Education Cost total cost(Staff Education Cost)]", " / ", "[Staff Education Cost course credits(Staff Education Cost)]")),
                    });
                    break;
                case "Staff_Education_Credit":
                    // The credit sort reuses Staff_Education_Cost's CourseCredits caption but
                    // reads the education credit amount. The accountancy sorts read through the
                    // row's education credit.
                    reportOptionsFormulaGenerator.AddGroupingRow("Schedule_Item", "Education_Course_Credit", "Staff Education Credit schedule item(Staff Education Credit)", groupByPrefix: null, sortOnInfo: new List<Tuple<string, string>>
                    {
                        CreateSortOption("[Description(Staff Education Credit schedule item(Staff Education Credit))]", isID: false),
                        CreateSortOption("Schedule_Item", "Education_Assigned_Attendee", "[Description(Schedule Item Assignment staff(Staff Education Credit schedule item assignment(Staff Education Credit)))]"),
                        CreateSortOption("Education_Credit", EducationCreditEntity.EducationAccountancyKey, "[Description(Education Credit education accountancy(Staff Education Credit education credit(Staff Education Credit)))]"),
                        CreateSortOption("Education_Credit", EducationCreditEntity.EducationAccountancyCategoryKey, "[Description(Education Credit education accountancy category(Staff Education Credit education credit(Staff Education Credit)))]"),
                        CreateSortOption("Education_Credit", EducationCreditEntity.EducationAccountancyTypeKey, "[Description(Education Credit education accountancy type(Staff Education Credit education credit(Staff Education Credit)))]"),
                        CreateSortOption("Schedule_Item", ScheduleItemEntity.EducationSponsorKey, "[Description(Schedule Item education sponsor(Staff Education Credit schedule item(Staff Education Credit)))]"),
                        CreateSortOption("Schedule_Item", ScheduleItemEntity.EducationDeliveryFormatKey, "[Description(Schedule Item education delivery format(Staff Education Credit schedule item(Staff Education Credit)))]"),
                        CreateSortOption("Schedule_Item", ScheduleItemEntity.Location, "[Schedule Item location(Staff Education Credit schedule item(Staff Education Credit))]"),
                        CreateSortOption("Schedule_Item", "Target_Start_Date", "[Schedule Item Target Start Date(Staff Education Credit schedule item(Staff Education Credit))]"),
                        CreateSortOption("Schedule_Item", "Target_Complete_Date", "[Schedule Item Target Complete Date(Staff Education Credit schedule item(Staff Education Credit))]"),
                        CreateSortOption("Staff_Education_Cost", StaffEducationCostEntity.CourseCredits, "[Education Credit credit(Staff Education Credit education credit(Staff Education Credit))]"),
                    });
                    break;
                case "Staff_Target":
                    reportOptionsFormulaGenerator.AddGroupingRowForIdDesc("Staff_Target", StaffTargetEntity.StaffKey, "Staff Target staff(Staff Target)");
                    // Amount sorts are appended to the staff target row by its unbracketed
                    // formula. GetAmountSortOptionsForSummarizedDetailReport throws
                    // NotSupportedException for any license definition it does not list.
                    reportOptionsFormulaGenerator.AppendSortingRows("Staff Target staff(Staff Target)", GetAmountSortOptionsForSummarizedDetailReport(customLayout));
                    break;
            }
        }

        /// <summary>
        /// Fills dataRows with the grouping choices for one outer report group, chosen by
        /// groupBase. The list always starts with a no-grouping row captioned
        /// ReportUtility.AngleBrackets_None, with an empty formula and no sorts, so an unlisted
        /// groupBase still yields that one row. Unlike LoadDetailBy, this method never stores
        /// pending amount sorts.
        /// </summary>
        internal static void LoadGroupBy(string groupBase, UltraDataRowsCollection dataRows, string sortBandName, PracticeLicenseData license, DataTable customFields)
        {
            var reportOptionsFormulaGenerator = new ReportOptionFormulas(dataRows, sortBandName, license, customFields);
            // Under the test engine, AddDataRow exempts this exact caption from its '<' check.
            reportOptionsFormulaGenerator.AddGroupingRowForNoSort(ReportUtility.AngleBrackets_None);

            switch (groupBase)
            {
                case "Activity":
                    // Activity attribute rows (GL account, method, class, category and custom
                    // fields) without a row for the activity itself.
                    reportOptionsFormulaGenerator.AddGroupingRowsForActivity("Activity", addActivity: false);
                    break;
                case "Client":
                    // Principal-client family row plus all client attribute rows, but no row for
                    // the client itself.
                    reportOptionsFormulaGenerator.AddGroupingRowsForClient("Client", ClientFamilyGroupingType.FamilyIsPrincipal);
                    break;
                case "Engagement":
                    // Client rows are reached through the engagement's client, and the engagement
                    // rows follow them.
                    reportOptionsFormulaGenerator.AddGroupingRowsForClient("Engagement Client(Engagement)", ClientFamilyGroupingType.FamilyIsPrincipal);
                    reportOptionsFormulaGenerator.AddGroupingRowsForEngagement("Engagement");
                    break;
                case "Engagement_Template":
                    // engagementAndSpace prefixes the captions of rows read through the engagement
                    // behind the template. Rows given a null prefix use the bare column caption.
                    string engagementCaption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Engagement");
                    string engagementAndSpace = engagementCaption + " ";
                    reportOptionsFormulaGenerator.AddGroupingRowForIdDesc("Engagement", EngagementEntity.EngagementTemplateKey, "Engagement Template", engagementAndSpace);
                    reportOptionsFormulaGenerator.AddGroupingRowForIdOnly("Engagement", EngagementEntity.GLAccount, "Engagement GL Account(Engagement Template engagement(Engagement Template))", engagementAndSpace);
                    // With a null sortResource and isID false, OneSort gives one sort, labelled
                    // with the generic Description caption, over the same formula in brackets.
                    reportOptionsFormulaGenerator.AddGroupingRowForOneSort("Engagement", EngagementEntity.OfficeKey, "Engagement Template Office Description(Engagement Template)", groupByPrefix: null, sortResource: null, isID: false);
                    reportOptionsFormulaGenerator.AddGroupingRowForIdDesc("Engagement", EngagementEntity.EngagementTypeKey, "Engagement engagement type(Engagement Template engagement(Engagement Template))", groupByPrefix: null);
                    reportOptionsFormulaGenerator.AddGroupingRowForOneSort("Engagement", EngagementEntity.BillerStaffKey, "Engagement Template Biller Staff Description(Engagement Template)", groupByPrefix: null, sortResource: null, isID: false);
                    reportOptionsFormulaGenerator.AddGroupingRowForOneSort("Engagement", EngagementEntity.ReviewerStaffKey, "Engagement Template Reviewer Staff Description(Engagement Template)", groupByPrefix: null, sortResource: null, isID: false);
                    reportOptionsFormulaGenerator.AddGroupingRowForOneSort("Engagement", EngagementEntity.ManagerStaffKey, "Engagement Template Manager Staff Description(Engagement Template)", groupByPrefix: null, sortResource: null, isID: false);
                    // Engagement custom fields are read through the template's engagement, with
                    // the Engagement caption as the prefix of each field description.
                    reportOptionsFormulaGenerator.AddGroupingRowsForCustomFields(EngagementEntity.Instance, "Engagement Template engagement(Engagement Template)", engagementCaption);
                    break;
                case "Staff":
                case "Staff_Firm":
                    // The staff row itself is added only for Staff_Firm. Plain Staff offers only
                    // the attribute rows.
                    reportOptionsFormulaGenerator.AddGroupingRowsForStaff("Staff", addStaff: groupBase == "Staff_Firm");
                    break;
                case "Client_Grouping":
                    reportOptionsFormulaGenerator.AddGroupingRowsForClient("Client", ClientFamilyGroupingType.None);
                    break;
                case "Client_AR":
                    reportOptionsFormulaGenerator.AddGroupingRowsForClient("Client", ClientFamilyGroupingType.FamilyIsClient);
                    break;
                case "Accounts_Receivable_Detail":
                    reportOptionsFormulaGenerator.AddGroupingRowsForAccountsReceivableDetail();
                    break;
                case "Production_And_Billing_Posted":
                    reportOptionsFormulaGenerator.AddGroupingRowsForProduction();
                    break;
                case "Ledger_Entry_Taxing_Authority_Summary":
                    // Rows for the taxing authority by description, then the office, partner and
                    // manager of the ledger entry's client (each staff with its own row and
                    // attributes), then the client rows with the client as family.
                    reportOptionsFormulaGenerator.AddGroupingRowForDescOnly("Ledger_Entry_Taxing_Authority_Summary", LedgerEntryTaxingAuthoritySummaryEntity.TaxingAuthorityKey, "Ledger Entry Taxing Authority Summary taxing authority(Ledger Entry Taxing Authority Summary)", null);
                    reportOptionsFormulaGenerator.AddGroupingRowForIdDesc("Client", "office_KEY", "Client office(Ledger Entry client(Ledger Entry Taxing Authority Summary ledger entry(Ledger Entry Taxing Authority Summary)))");
                    reportOptionsFormulaGenerator.AddGroupingRowsForStaff("Client", "partner__staff_KEY", "Client partner  staff(Ledger Entry client(Ledger Entry Taxing Authority Summary ledger entry(Ledger Entry Taxing Authority Summary)))", addStaff: true);
                    reportOptionsFormulaGenerator.AddGroupingRowsForStaff("Client", "manager__staff_KEY", "Client manager  staff(Ledger Entry client(Ledger Entry Taxing Authority Summary ledger entry(Ledger Entry Taxing Authority Summary)))", addStaff: true);
                    reportOptionsFormulaGenerator.AddGroupingRowsForClient("Ledger Entry client(Ledger Entry Taxing Authority Summary ledger entry(Ledger Entry Taxing Authority Summary))", ClientFamilyGroupingType.FamilyIsClient);
                    break;
                case "Billing_Decision_Collection":
                    reportOptionsFormulaGenerator.AddGroupingRowsForBillingDecisionCollection();
                    break;
                case "Billing_Decision":
                    // groupBase is passed through so that the taxing authority variant can pick
                    // its longer billing decision path; here it is always "Billing_Decision".
                    reportOptionsFormulaGenerator.AddGroupingRowsForBillingDecision(groupBase);
                    break;
                case "Billing_Decision_Taxing_Authority":
                    reportOptionsFormulaGenerator.AddGroupingRowForBillingDecisionTaxingAuthority();
                    // The same sheet-entry tree as Billing_Decision, except that every path starts
                    // from the taxing authority line's billing decision. The family row uses the
                    // taxing authority principal-client path.
                    reportOptionsFormulaGenerator.AddGroupingRowsForBillingDecision(groupBase);
                    break;
                case "Invoice":
                    // An invoice date row, the invoice's custom fields, then the client rows with
                    // the invoice's client as family.
                    reportOptionsFormulaGenerator.AddGroupingRowForDate("Invoice", "invoice_date", "Invoice Invoice Date(Invoice)");
                    reportOptionsFormulaGenerator.AddGroupingRowsForCustomFields(InvoiceEntity.Instance, "Invoice");
                    reportOptionsFormulaGenerator.AddGroupingRowsForClient("Invoice Client(Invoice)", ClientFamilyGroupingType.FamilyIsClient);
                    break;
                case "Invoice_Main":
                    // A single invoice row keyed on "[Key(Invoice)]", with invoice amount, date
                    // and client sorts.
                    reportOptionsFormulaGenerator.AddGroupingRowForInvoice("Invoice");
                    break;
                case "Ledger_Entry":
                    // Control date and entry date rows come before the type, bank account,
                    // custom-field and client rows.
                    reportOptionsFormulaGenerator.AddGroupingRowForDate("Ledger_Entry", "control_date", "Ledger Entry Control Date(Ledger Entry)");
                    reportOptionsFormulaGenerator.AddGroupingRowForDate("Ledger_Entry", "entry_date", "Ledger Entry Entry Date(Ledger Entry)");
                    reportOptionsFormulaGenerator.AddGroupingRowForIdDesc("Ledger_Entry", "ledger_entry_type_KEY", "Ledger Entry Ledger Entry Type(Ledger Entry)");
                    reportOptionsFormulaGenerator.AddGroupingRowForIdDesc("Ledger_Entry", "bank_account_KEY", "Ledger Entry Bank Account(Ledger Entry)");
                    reportOptionsFormulaGenerator.AddGroupingRowsForCustomFields(LedgerEntryEntity.Instance, "Ledger Entry");
                    reportOptionsFormulaGenerator.AddGroupingRowsForClient("Ledger Entry Client(Ledger Entry)", ClientFamilyGroupingType.FamilyIsClient);
                    break;
                case "Client_Ledger_Entry":
                    reportOptionsFormulaGenerator.AddGroupingRowsForClient("Ledger Entry Client(Ledger Entry)", ClientFamilyGroupingType.FamilyIsClient);
                    break;
                case "Service_Charge_Journal":
                    reportOptionsFormulaGenerator.AddGroupingRowForDate("Ledger_Entry", "entry_date", "Ledger Entry Entry Date(Ledger Entry)");
                    reportOptionsFormulaGenerator.AddGroupingRowsForClient("Ledger Entry Client(Ledger Entry)", ClientFamilyGroupingType.FamilyIsClient);
                    break;
                case "Sheet_Entry":
                case "Sheet_Entry_Detail":
                    // A null familyFormula makes AddGroupingRowsForSheetEntry add the entry and
                    // sheet date rows. It also leaves the client and principal-family rows to
                    // AddGroupingRowsForClient.
                    reportOptionsFormulaGenerator.AddGroupingRowsForSheetEntry("Sheet Entry", activityFormula: "Sheet Entry Activity(Sheet Entry)", clientFormula: "Sheet Entry Client(Sheet Entry)", familyFormula: null, clientIsClient: false, engagementFormula: "Sheet Entry Engagement(Sheet Entry)", projectFormula: "Sheet Entry Project(Sheet Entry)", staffFormula: "Sheet Entry Staff(Sheet Entry)", taskFormula: "Sheet Entry Task(Sheet Entry)");
                    break;
                case "Billing_Worksheet_Client_Group":
                    // The client formula "Billing Worksheet" switches AddGroupingRowsForClient to
                    // the worksheet's own client columns. The sheet entry argument adds the
                    // historical partner row.
                    reportOptionsFormulaGenerator.AddGroupingRowsForClient("Billing Worksheet", ClientFamilyGroupingType.FamilyIsPrincipal, "Billing Worksheet sheet entry(Billing Worksheet)");
                    break;
                case "Billing_Worksheet_Client":
                    // A single client row keyed on the worksheet's client. Its sorts append the Is
                    // Visible Detail flag after the ID, or after the description and ID.
                    reportOptionsFormulaGenerator.AddGroupingRow("Client", false, "[Key(Billing Worksheet Client(Billing Worksheet))]", new List<Tuple<string, string>>
                    {
                        CreateSortOption("[Billing Worksheet client id(Billing Worksheet)]##[Billing Worksheet Is Visible Detail(Billing Worksheet)]", isID: true),
                        CreateSortOption("[Billing Worksheet client  description(Billing Worksheet)]##[Billing Worksheet client id(Billing Worksheet)]##[Billing Worksheet Is Visible Detail(Billing Worksheet)]", isID: false),
                    });
                    break;
                case "Billing_Worksheet_Detail":
                    // A null clientFormula skips the client rows. "Billing Worksheet" as the
                    // activity, engagement, project or staff formula selects each helper's
                    // worksheet variant, while the task is still read through the sheet entry.
                    reportOptionsFormulaGenerator.AddGroupingRowsForSheetEntry("Billing Worksheet sheet entry(Billing Worksheet)", activityFormula: "Billing Worksheet", clientFormula: null, familyFormula: null, clientIsClient: false, engagementFormula: "Billing Worksheet", projectFormula: "Billing Worksheet", staffFormula: "Billing Worksheet", taskFormula: "Sheet Entry task(Billing Worksheet sheet entry(Billing Worksheet))");
                    break;
                case "Project_Listing":
                case "Project_Tracking":
                case "Project_Routing_Group":
                    // Client rows with both client and principal-family rows, then project rows
                    // (only when project management is licensed), then engagement rows.
                    reportOptionsFormulaGenerator.AddGroupingRowsForClient("Engagement Client(Project Engagement(Project))", ClientFamilyGroupingType.ClientIsClientAndFamilyIsPrincipal);
                    reportOptionsFormulaGenerator.AddGroupingRowsForProject("Project");
                    reportOptionsFormulaGenerator.AddGroupingRowsForEngagement("Project Engagement(Project)");
                    break;
                case "Project_Routing_Main":
                    // The routing main level offers only the project row, with its long list of
                    // sorts.
                    reportOptionsFormulaGenerator.AddGroupingRowForProject();
                    break;
                case "Project_Template_Listing":
                    reportOptionsFormulaGenerator.AddGroupingRowForOneSort("Project_Template", "Assigned", "Project Template Assigned(Project Template)", groupByPrefix: null, sortResource: null, isID: false);
                    // Staff rows for the template's assigned staff, captioned from
                    // ProjectTemplateEntity.AssignedStaffKey and including the staff row itself.
                    reportOptionsFormulaGenerator.AddGroupingRowsForStaff("Project_Template", ProjectTemplateEntity.AssignedStaffKey, "Project Template assigned  staff(Project Template)", addStaff: true);
                    reportOptionsFormulaGenerator.AddGroupingRowForIdDesc("Project_Template", ProjectTemplateEntity.ProjectTemplateKey, "Project Template", groupByPrefix: null);
                    reportOptionsFormulaGenerator.AddGroupingRowForIdDesc("Project_Template", ProjectTemplateEntity.DepartmentKey, "Project Template department(Project Template)", groupByPrefix: null);
                    // Priority groups on the priority entity but sorts on the separate Priority
                    // sort formula, not the grouping formula.
                    reportOptionsFormulaGenerator.AddGroupingRowForPriority("Project_Template", ProjectTemplateEntity.PriorityKey, "Project Template priority(Project Template)", groupByPrefix: null, sortFormula: "Priority sort(Project Template priority(Project Template))");
                    reportOptionsFormulaGenerator.AddGroupingRowForDescOnly("Project_Template", ProjectTemplateEntity.TrackingDescriptionKey, "Project Template tracking description(Project Template)", groupByPrefix: null);
                    reportOptionsFormulaGenerator.AddGroupingRowForIdDesc("Project_Template", ProjectTemplateEntity.EngagementTemplateKey, "Project Template engagement template(Project Template)", groupByPrefix: null);
                    reportOptionsFormulaGenerator.AddGroupingRowForOneSort("Project_Template", "Responsible", "Project Template Responsible(Project Template)", groupByPrefix: null, sortResource: null, isID: false);
                    break;
                case "Task_Tracking":
                    // Task rows come first. Like project rows, they are skipped entirely when
                    // project management is not licensed.
                    reportOptionsFormulaGenerator.AddGroupingRowsForTask("Task");
                    reportOptionsFormulaGenerator.AddGroupingRowsForClient("Engagement client(Project engagement(Task project(Task)))", ClientFamilyGroupingType.ClientIsClientAndFamilyIsPrincipal);
                    reportOptionsFormulaGenerator.AddGroupingRowsForProject("Task project(Task)");
                    break;
                case "Contact":
                    // ClientIsClient adds the contact's client row itself but no family row.
                    reportOptionsFormulaGenerator.AddGroupingRowsForClient("Contact client(Contact)", ClientFamilyGroupingType.ClientIsClient);
                    reportOptionsFormulaGenerator.AddGroupingRowForFileAs("Contact", "contact_KEY", "Contact file as(Contact)");
                    reportOptionsFormulaGenerator.AddGroupingRowForIdDesc("Contact", ContactEntity.StaffKey, "Contact staff(Contact)");
                    // Contact type is grouped and sorted on its translated description.
                    reportOptionsFormulaGenerator.AddGroupingRowForOneTerm("Contact", "contact_type_KEY", "Contact contact type(Contact)");
                    // An empty prefix leaves the address captions bare, unlike client and staff
                    // address rows, which carry their entity caption.
                    reportOptionsFormulaGenerator.AddGroupingRowsForContactAddresses(String.Empty, "Contact");
                    reportOptionsFormulaGenerator.AddGroupingRowsForCustomFields(ContactEntity.Instance, "Contact");
                    break;
                case "Interaction":
                    reportOptionsFormulaGenerator.AddGroupingRowForOneTerm("Interaction", InteractionEntity.InteractionTypeKey, "Interaction interaction type(Interaction)");
                    reportOptionsFormulaGenerator.AddGroupingRowForDescOnly("Interaction", InteractionEntity.IntegrationApplicationKey, "Interaction integration application(Interaction)");
                    reportOptionsFormulaGenerator.AddGroupingRowForDate("Interaction", "Entry_Date", "Interaction entry date(Interaction)");
                    reportOptionsFormulaGenerator.AddGroupingRowForFileAs("Interaction", InteractionEntity.ForContactKey, "Contact file as(Interaction for  contact(Interaction))");
                    // Uses the overload with an explicit table and column, so the client caption
                    // comes from InteractionEntity.OfClientKey rather than client_KEY.
                    reportOptionsFormulaGenerator.AddGroupingRowsForClient("Interaction", InteractionEntity.OfClientKey, "Interaction of  client(Interaction)", ClientFamilyGroupingType.ClientIsClient);
                    reportOptionsFormulaGenerator.AddGroupingRowForIdDesc("Interaction", InteractionEntity.OfOfficeKey, "Interaction of  office(Interaction)");
                    reportOptionsFormulaGenerator.AddGroupingRowForIdDesc("Interaction", InteractionEntity.OfStaffKey, "Interaction of  staff(Interaction)");
                    reportOptionsFormulaGenerator.AddGroupingRowsForCustomFields(InteractionEntity.Instance, "Interaction");
                    reportOptionsFormulaGenerator.AddGroupingRowsForStaff("Interaction staff(Interaction)", addStaff: true);
                    break;
                case "Schedule_Entry":
                    // The week grouping displays text built from the week-of placeholder token and
                    // the week's begin and end dates with day names. This text is a group formula,
                    // not a description, so AddDataRow's '<' check does not apply to it.
                    string scheduleWeekOf = StringFormatter.Format("{0}  [{1}] - [{2}]", "<VariableStrings.OptionRange_WeekOf>",
                        DateVariable.GetDateFormat("Week Begin Date(Schedule Entry Start Time(Schedule Entry), 0)", OutputFormatDate.DayName),
                        DateVariable.GetDateFormat("Week End Date(Schedule Entry Start Time(Schedule Entry), 0)", OutputFormatDate.DayName));
                    // Day, week and month rows each group on their own formatted text. They sort
                    // on the underlying start time, week end date or month end date formula in
                    // brackets.
                    reportOptionsFormulaGenerator.AddGroupingRowForDate("Schedule_Entry", "Start_Time_Day", "Schedule Entry Start Time(Schedule Entry)", groupByPrefix: null, dateFormatFormula: DateVariable.GetDateFormat("Schedule Entry Start Time(Schedule Entry)", OutputFormatDate.FullShortDate));
                    reportOptionsFormulaGenerator.AddGroupingRowForDate("Schedule_Entry", "Start_Time_Week", "Week End Date(Schedule Entry Start Time(Schedule Entry), 0)", groupByPrefix: null, dateFormatFormula: scheduleWeekOf);
                    reportOptionsFormulaGenerator.AddGroupingRowForDate("Schedule_Entry", "Start_Time_Month", "Month End Date(Schedule Entry Start Time(Schedule Entry), 0)", groupByPrefix: null, dateFormatFormula: DateVariable.GetDateFormat("Month End Date(Schedule Entry Start Time(Schedule Entry), 0)", OutputFormatDate.YearLongMonthNameSpace));
                    // Staff rows for each entry, then schedule item rows through the entry's
                    // schedule item, follow the date rows.
                    reportOptionsFormulaGenerator.AddGroupingRowsForStaff("Schedule Entry staff(Schedule Entry)", addStaff: true);
                    reportOptionsFormulaGenerator.AddGroupingRowsForScheduleItem("Schedule Entry schedule item(Schedule Entry)");
                    break;
                case "Schedule_Item":
                    reportOptionsFormulaGenerator.AddGroupingRowsForScheduleItem("Schedule Item");
                    break;
                case "Staff_Benefit_Group":
                    // Benefit groups offer staff attribute rows without the staff row itself.
                    reportOptionsFormulaGenerator.AddGroupingRowsForStaff("Staff Benefit staff(Staff Benefit)", addStaff: false);
                    break;
                case "Staff_Benefit_Main":
                    // The main benefit level offers only the staff of each benefit, captioned from
                    // StaffBenefitEntity.StaffKey.
                    reportOptionsFormulaGenerator.AddGroupingRowForIdDesc("Staff_Benefit", StaffBenefitEntity.StaffKey, "Staff Benefit staff(Staff Benefit)");
                    break;
                case "Staff_Education_Cost":
                    // Education cost rows start with the attendee staff reached through the
                    // schedule item assignment, followed by sponsor, delivery format and location.
                    reportOptionsFormulaGenerator.AddGroupingRowsForStaff("Schedule Item Assignment staff(Staff Education Cost schedule item assignment(Staff Education Cost))", addStaff: true);
                    reportOptionsFormulaGenerator.AddGroupingRowForIdDesc("Schedule_Item", ScheduleItemEntity.EducationSponsorKey, "Schedule Item education sponsor(Staff Education Cost schedule item(Staff Education Cost))", groupByPrefix: null);
                    reportOptionsFormulaGenerator.AddGroupingRowForDescOnly("Schedule_Item", ScheduleItemEntity.EducationDeliveryFormatKey, "Schedule Item education delivery format(Staff Education Cost schedule item(Staff Education Cost))", groupByPrefix: null);
                    reportOptionsFormulaGenerator.AddGroupingRowForOneSort("Schedule_Item", ScheduleItemEntity.Location, "Schedule Item location(Staff Education Cost schedule item(Staff Education Cost))", groupByPrefix: null, sortResource: null, isID: false);
                    break;
                case "Staff_Education_Credit":
                    reportOptionsFormulaGenerator.AddGroupingRowsForStaff("Schedule Item Assignment staff(Staff Education Credit schedule item assignment(Staff Education Credit))", addStaff: true);
                    reportOptionsFormulaGenerator.AddGroupingRowForDescOnly("Education_Credit", EducationCreditEntity.EducationAccountancyKey, "Education Credit education accountancy(Staff Education Credit education credit(Staff Education Credit))", groupByPrefix: null);
                    reportOptionsFormulaGenerator.AddGroupingRowForDescOnly("Education_Credit", EducationCreditEntity.EducationAccountancyCategoryKey, "Education Credit education accountancy category(Staff Education Credit education credit(Staff Education Credit))", groupByPrefix: null);
                    reportOptionsFormulaGenerator.AddGroupingRowForDescOnly("Education_Credit", EducationCreditEntity.EducationAccountancyTypeKey, "Education Credit education accountancy type(Staff Education Credit education credit(Staff Education Credit))", groupByPrefix: null);
                    reportOptionsFormulaGenerator.AddGroupingRowForIdDesc("Schedule_Item", ScheduleItemEntity.EducationSponsorKey, "Schedule Item education sponsor(Staff Education Credit schedule item(Staff Education Credit))", groupByPrefix: null);
                    reportOptionsFormulaGenerator.AddGroupingRowForDescOnly("Schedule_Item", ScheduleItemEntity.EducationDeliveryFormatKey, "Schedule Item education delivery format(Staff Education Credit schedule item(Staff Education Credit))", groupByPrefix: null);
                    reportOptionsFormulaGenerator.AddGroupingRowForOneSort("Schedule_Item", ScheduleItemEntity.Location, "Schedule Item location(Staff Education Credit schedule item(Staff Education Credit))", groupByPrefix: null, sortResource: null, isID: false);
                    break;
                case "Staff_Target":
                    // Staff target groups offer staff attribute rows without the staff row itself.
                    reportOptionsFormulaGenerator.AddGroupingRowsForStaff("Staff Target staff(Staff Target)", addStaff: false);
                    break;
            }
        }

        /// <summary>
        /// Adds one child sort row per option to sortingRows, in list order. Null entries, which
        /// ExcludeIfDigita returns when its flag is set, are skipped without creating a row. Under
        /// the test engine, each formula is also validated after its row is stored.
        /// </summary>
        internal static void AppendSortingRows(UltraDataRowsCollection sortingRows, List<Tuple<string, string>> sortOnInfo)
        {
            foreach (var tuple in sortOnInfo)
            {
                if (tuple == null)
                {
                    continue;
                }

                string description = tuple.Item1;
                string formula = tuple.Item2;
                AddDataRow(sortingRows, description, formula);

                if (FormulaEngineForTests != null)
                {
                    // IsAggregateSort takes the local formula by ref, so the text tested below is
                    // whatever it leaves there. The row stored above keeps the original string.
                    ReportSortBy.IsAggregateSort(ref formula);
                    // A formula that CustomFormula does not accept as conventional stops the load
                    // with NotSupportedException instead of being tested.
                    if (!CustomFormula.IsConventionalFormula(formula))
                    {
                        throw new NotSupportedException();
                    }

                    PracticeFormulaUtility.TestFormula(formula, FormulaEngineForTests);
                }
            }
        }

        /// <summary>
        /// DetailBase must not be null, because its Length is read. An empty value means the layout
        /// has no override of the source data's primary table.
        /// </summary>
        static string GetDetailBase(CustomReportLayout customLayout)
        {
            var detailBase = customLayout.Options.DetailBase;
            if (detailBase.Length > 0)
            {
                return detailBase;
            }

            return customLayout.SourceData.PrimaryTable;
        }

        /// <summary>
        /// Merges two bracketed formulas into one by replacing every "][" with the operator. For
        /// example, "[A]" and "[B]" with " + " become "[A][B]" and then "[A + B]". A "][" inside
        /// either input would be replaced too, so each input should be a single bracketed term.
        /// </summary>
        private static string GetArithmeticOperation(string formula1, string operation, string formula2)
        {
            return (formula1 + formula2).Replace("][", operation);
        }

        /// <summary>
        /// Returns the column caption in the current UI culture with groupByPrefix in front; a null
        /// prefix adds nothing, because string concatenation treats null as empty. For the five
        /// listed columns, the whole result, prefix included, is title-cased with space as the word
        /// separator.
        /// </summary>
        static string GetCaption(string tableName, string columnName, string groupByPrefix = null)
        {
            var caption = groupByPrefix + DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, tableName, columnName);
            if (columnName == "file_as" || columnName == "lost_reason_KEY" || columnName == "won_date" || columnName == "lost_to_KEY" || columnName == "won_reason_KEY")
            {
                return StringTools.ToTitleCase(caption, ' ', null);
            }

            return caption;
        }

        /// <summary>
        /// Requires the detail group to sit just after the layout's grouping levels: groupLevel 4
        /// passes only when Options.GroupByCount is 3. Any other count throws
        /// InvalidOperationException, so amount sorts are never built for a layout with a different
        /// number of groups.
        /// </summary>
        private static void ValidateDetailGroupLevel(CustomReportLayout customLayout, int groupLevel)
        {
            if (customLayout.Options.GroupByCount + 1 != groupLevel)
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Returns null instead of the option when ReportUtility.IsDigitaPracticeManagement is set.
        /// AppendSortingRows skips null entries, so the option simply does not appear.
        /// </summary>
        [CanBeNull]
        private static Tuple<string, string> ExcludeIfDigita([NotNull] Tuple<string, string> sortOption)
        {
            return ReportUtility.IsDigitaPracticeManagement ? null : sortOption;
        }

        /// <summary>
        /// Item1 is the caption shown to the user and Item2 the formula stored in the Variable
        /// column. A call with two string arguments resolves to this overload, never to the isID
        /// one, which takes a single string plus an optional bool.
        /// </summary>
        static Tuple<string, string> CreateSortOption(string description, string formula)
        {
            return Tuple.Create(description, formula);
        }

        /// <summary>
        /// Captions a key formula with the localized Order Entered label. Callers pass the entity's
        /// "[Key(...)]" formula.
        /// </summary>
        static Tuple<string, string> CreateSortOptionOrderEntered(string formula)
        {
            return CreateSortOption(VariableCaptions.String_Key_OrderEntered(Formatter.CurrentUICulture), formula);
        }

        /// <summary>
        /// Captions the formula with the localized ID label when isID is true, and with the
        /// Description label otherwise. The default is Description.
        /// </summary>
        static Tuple<string, string> CreateSortOption(string formula, bool isID = false)
        {
            return CreateSortOption(isID ? VariableCaptions.String_ID(Formatter.CurrentUICulture) : VariableCaptions.String_Description(Formatter.CurrentUICulture), formula);
        }

        /// <summary>
        /// Captions the formula with the column caption from GetCaption, so an optional prefix and
        /// the five title-cased columns behave here as they do for grouping rows.
        /// </summary>
        static Tuple<string, string> CreateSortOption(string tableName, string columnName, string formula, string prefix = null)
        {
            return CreateSortOption(GetCaption(tableName, columnName, prefix), formula);
        }

        /// <summary>
        /// Wraps the unbracketed formula with AggregateFunctionVariable.FormatSum at precision 2.
        /// It is used for every period reconciliation amount.
        /// </summary>
        static Tuple<string, string> CreateSortOnSum2(string tableName, string columnName, string formula)
        {
            const int defaultPrecision = 2;
            return CreateSortOption(tableName, columnName, AggregateFunctionVariable.FormatSum(formula, defaultPrecision));
        }

        /// <summary>
        /// The same wrapping at precision 4, used by the receivables, collection, recap and invoice
        /// receipts summaries.
        /// </summary>
        static Tuple<string, string> CreateSortOnSum4(string tableName, string columnName, string formula)
        {
            const int increasedPrecision = 4;
            return CreateSortOption(tableName, columnName, AggregateFunctionVariable.FormatSum(formula, increasedPrecision));
        }

        /// <summary>
        /// Prefixes "$" to an already bracketed formula instead of calling FormatSum, for example
        /// "$[Billing Decision Billed(Billing Decision)]". The test path in AppendSortingRows runs
        /// IsAggregateSort on this text before validating it.
        /// </summary>
        static Tuple<string, string> CreateSortForSum(string tableName, string columnName, string formula)
        {
            return CreateSortOption(tableName, columnName, "$" + formula);
        }

        /// <summary>
        /// Appends one row with the caption in "Description" and the formula in "Variable", and
        /// returns it so callers can reach its sort band. Under the test engine, a caption
        /// containing '&lt;' throws InvalidOperationException before any row is added, unless it is
        /// exactly AngleBrackets_None.
        /// </summary>
        static UltraDataRow AddDataRow(UltraDataRowsCollection dataRows, string description, string formula)
        {
            if (FormulaEngineForTests != null && description != ReportUtility.AngleBrackets_None && description.Contains('<'))
            {
                throw new InvalidOperationException();
            }

            var dr = dataRows.Add();
            dr["Description"] = description;
            dr["Variable"] = formula;
            return dr;
        }

        /// <summary>
        /// Adds one ID-and-Description grouping row for each custom field defined on the entity's
        /// owner tables, ordered by translated caption. The fields are selected from _customFields
        /// with an "IN" filter on the owner table keys. If no fields match, nothing is added.
        /// </summary>
        void AddGroupingRowsForCustomFields([NotNull] IEntity entity, [NotNull] string rowVariableFormula, string groupByPrefix = null)
        {
            // Activity, client and staff pass their own table name to GetFormula; every other
            // entity passes null.
            var isOwnerTableDirect =
                entity is ActivityEntity ||
                entity is ClientEntity ||
                entity is StaffEntity;

            var customFieldInfos = new List<CustomFieldInfo>();
            // Each owner table key is formatted by DataSetExpressionFormatter.FormatItem, and the
            // keys are joined with ", " to build the IN list.
            var ownerTableNamesAsList = string.Join(", ",
                CustomFieldInfo.GetOwnerTableNamesForFilter(entity)
                    .Select(ti => DataSetExpressionFormatter.FormatItem(ti.TableInformationKey)));

            var selectText = StringFormatter.Format("{0} IN ({1})",
                CustomFieldEntity.TableInformationKey,
                ownerTableNamesAsList);
            var selectedRows = this._customFields.Select(selectText);

            foreach (var ownedCustomFieldRow in selectedRows)
            {
                // The prefix is passed as an empty string rather than null, so CustomFieldInfo
                // always receives a string.
                customFieldInfos.Add(new CustomFieldInfo(ownedCustomFieldRow, entity, groupByPrefix ?? string.Empty));
            }

            // Each description is translated once through GlossaryTerms, and the translated text
            // serves as both sort key and caption, so the order follows the text the user sees.
            // OrderBy is stable, so equal captions keep their selection order.
            var glossaryTerms = GlossaryTerms.Instance;
            var sortedCustomFieldInfos = customFieldInfos
                .Select(customFieldInfo => new
                {
                    CustomFieldInfo = customFieldInfo,
                    TranslatedGroupByDescription = glossaryTerms.Translate(customFieldInfo.GroupByDescription)
                })
                .OrderBy(extendedFieldInfo => extendedFieldInfo.TranslatedGroupByDescription)
                .ToList();

            foreach (var customFieldInfo in sortedCustomFieldInfos)
            {
                // GetFormula combines rowVariableFormula, the path to the owning row, with the
                // field. The result becomes the row's group formula.
                var validatedFormula = customFieldInfo.CustomFieldInfo.GetFormula(rowVariableFormula, isOwnerTableDirect
                    ? entity.TableName
                    : null);
                var groupByDescription = customFieldInfo.TranslatedGroupByDescription;
                // The ID and Description sorts wrap that formula as "[ID(...)]" and
                // "[Description(...)]".
                AddGroupingRowForIdDesc(groupByDescription, validatedFormula);
            }
        }

        /// <summary>
        /// Takes the caption from a table column plus an optional prefix, then hands off to the
        /// core overload.
        /// </summary>
        void AddGroupingRow(string tableName, string columnName, string groupByFormula, string groupByPrefix, List<Tuple<string, string>> sortOnInfo)
        {
            var groupByDescription = GetCaption(tableName, columnName, groupByPrefix);
            AddGroupingRow(groupByDescription, groupByFormula, sortOnInfo);
        }

        /// <summary>
        /// Takes the caption from the table's singular or plural caption in the current UI culture.
        /// </summary>
        void AddGroupingRow(string tableName, bool isPlural, string groupByFormula, List<Tuple<string, string>> sortOnInfo)
        {
            var culture = Formatter.CurrentUICulture;
            var groupByDescription = isPlural
                ? DesktopEntityExtensions.GetPluralCaption(culture, tableName)
                : DesktopEntityExtensions.GetCaption(culture, tableName);
            AddGroupingRow(groupByDescription, groupByFormula, sortOnInfo);
        }

        /// <summary>
        /// Core of every grouping row: adds the row, then its sort children under _sortBandName.
        /// Under the test engine, it first attaches any pending amount sorts to the first row with
        /// this formula (normally the row just added) and clears them so only one row gets them. It
        /// then points the shared engine's detail group at this formula and tests the four Detail
        /// Group formulas.
        /// </summary>
        void AddGroupingRow(string groupByDescription, string groupByFormula, List<Tuple<string, string>> sortOnInfo)
        {
            var parentRow = AddDataRow(_dataRows, groupByDescription, groupByFormula);
            var sortingRows = parentRow.GetChildRows(_sortBandName);
            AppendSortingRows(sortingRows, sortOnInfo);

            if (FormulaEngineForTests != null)
            {
                if (_appendSortingRowsToAllGroupingRows != null)
                {
                    AppendSortingRows(groupByFormula, _appendSortingRowsToAllGroupingRows);
                    _appendSortingRowsToAllGroupingRows = null;
                }

                // This changes the shared engine's options, and they keep the last grouping
                // formula set after the load finishes.
                FormulaEngineForTests.Options.DetailGroup.GroupBy = groupByFormula;

                PracticeFormulaUtility.TestFormula("[Detail Group Key]", FormulaEngineForTests);
                PracticeFormulaUtility.TestFormula("[Detail Group ID]", FormulaEngineForTests);
                PracticeFormulaUtility.TestFormula("[Detail Group Description]", FormulaEngineForTests);
                PracticeFormulaUtility.TestFormula("[Detail Group ID Description Same]", FormulaEngineForTests);
            }
        }

        /// <summary>
        /// The ID sort is idFormula plus additionalSort, and the description sort is
        /// "[Description(groupByFormula)]" plus the same suffix. For the worksheet project, the
        /// suffix "##[Key(...)]" adds the project key after either value.
        /// </summary>
        void AddGroupingRowForMixedSort(string groupByDescription, string groupByFormula, string idFormula, string additionalSort)
        {
            AddGroupingRow(groupByDescription, groupByFormula, new List<Tuple<string, string>>
            {
                CreateSortOption(idFormula + additionalSort, isID: true),
                CreateSortOption("[Description(" + groupByFormula + ")]" + additionalSort, isID: false),
            });
        }

        /// <summary>
        /// The caption is the Firm table caption. The empty formula and empty sort list make this
        /// the firm-wide, no-grouping choice at detail level.
        /// </summary>
        void AddGroupingRowForDetailByFirm()
        {
            AddGroupingRowForNoSort(DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Firm"));
        }

        /// <summary>
        /// Empty formula and no sorts. Under the test engine, the Detail Group formulas are still
        /// tested with this empty GroupBy.
        /// </summary>
        void AddGroupingRowForNoSort(string groupByDescription)
        {
            AddGroupingRow(groupByDescription, String.Empty, new List<Tuple<string, string>>());
        }

        /// <summary>
        /// The sort caption is always the Contact file_as caption, title-cased by GetCaption,
        /// whatever table the row belongs to. The sort formula is the group formula in brackets.
        /// </summary>
        void AddGroupingRowForFileAs(string tableName, string columnName, string groupByFormula)
        {
            string contactFileAsCaption = GetCaption("Contact", "file_as");
            AddGroupingRowForOneSort(tableName, columnName, groupByFormula, groupByPrefix: null, sortDescription: contactFileAsCaption, sortFormula: groupByFormula);
        }

        /// <summary>
        /// The sort caption is the column caption without the prefix, and the sort formula is a
        /// separate priority-sort expression rather than the group formula.
        /// </summary>
        void AddGroupingRowForPriority(string tableName, string columnName, string groupByFormula, string groupByPrefix, string sortFormula)
        {
            var sortResource = GetCaption(tableName, columnName);
            AddGroupingRowForOneSort(tableName, columnName, groupByFormula, groupByPrefix, sortDescription: sortResource, sortFormula: sortFormula);
        }

        /// <summary>
        /// When sortResource is given, it names a column whose caption becomes the sort caption;
        /// otherwise the caption is the generic ID or Description label. The sort formula is the
        /// group formula in brackets: group "Project is extended(Project)" sorts on "[Project is
        /// extended(Project)]".
        /// </summary>
        void AddGroupingRowForOneSort(string tableName, string columnName, string groupByFormula, string groupByPrefix = null, string sortResource = null, bool isID = false)
        {
            var sortDescription = sortResource != null ? GetCaption(tableName, sortResource) :
                isID ? VariableCaptions.String_ID(Formatter.CurrentUICulture) : VariableCaptions.String_Description(Formatter.CurrentUICulture);
            var sortFormula = groupByFormula;
            AddGroupingRowForOneSort(tableName, columnName, groupByFormula, groupByPrefix, sortDescription, sortFormula);
        }

        /// <summary>
        /// The single sort row wraps sortFormula in brackets, so callers pass it unbracketed.
        /// </summary>
        void AddGroupingRowForOneSort(string tableName, string columnName, string groupByFormula, string groupByPrefix, string sortDescription, string sortFormula)
        {
            AddGroupingRow(tableName, columnName, groupByFormula, groupByPrefix, new List<Tuple<string, string>>
            {
                CreateSortOption(sortDescription, "[" + sortFormula + "]"),
            });
        }

        /// <summary>
        /// Groups and sorts on the translated description: a formula X becomes "Translate
        /// Terms(Description(X))" for the group and "[Translate Terms(Description(X))]" for the
        /// sort.
        /// </summary>
        void AddGroupingRowForOneTerm(string tableName, string columnName, string groupByFormula, string groupByPrefix = null)
        {
            AddGroupingRowForOneSort(tableName, columnName, "Translate Terms(Description(" + groupByFormula + "))", groupByPrefix);
        }

        /// <summary>
        /// tableName serves as both caption key and formula name. "Staff_Level" gives group
        /// "[Key(Staff Level)]" with sorts "[ID(Staff Level)]" and "[Description(Staff Level)]",
        /// captioned from the Staff_Level table.
        /// </summary>
        void AddGroupingRowForKeyDesc(string tableName)
        {
            var tableNameWithSpaces = tableName.Replace("_", " ");
            AddGroupingRow(tableName, false, "[Key(" + tableNameWithSpaces + ")]", new List<Tuple<string, string>>
            {
                CreateSortOption("[ID(" + tableNameWithSpaces + ")]", isID: true),
                CreateSortOption("[Description(" + tableNameWithSpaces + ")]", isID: false),
            });
        }

        /// <summary>
        /// The group formula is used as given, and the sorts wrap it. "Contact staff(Contact)"
        /// gives "[ID(Contact staff(Contact))]" and "[Description(Contact staff(Contact))]".
        /// </summary>
        void AddGroupingRowForIdDesc(string groupByDescription, string groupByFormula)
        {
            AddGroupingRow(groupByDescription, groupByFormula, new List<Tuple<string, string>>
            {
                CreateSortOption("[ID(" + groupByFormula + ")]", isID: true),
                CreateSortOption("[Description(" + groupByFormula + ")]", isID: false),
            });
        }

        /// <summary>
        /// Takes the caption from the column plus an optional prefix; the formulas follow the
        /// overload above.
        /// </summary>
        void AddGroupingRowForIdDesc(string tableName, string columnName, string groupByFormula, string groupByPrefix = null)
        {
            var groupByDescription = GetCaption(tableName, columnName, groupByPrefix);
            AddGroupingRowForIdDesc(groupByDescription, groupByFormula);
        }

        /// <summary>
        /// One sort on the group formula in brackets, labelled with the localized ID caption.
        /// </summary>
        void AddGroupingRowForIdOnly(string tableName, string columnName, string groupByFormula, string groupByPrefix = null)
        {
            AddGroupingRowForOneSort(tableName, columnName, groupByFormula, groupByPrefix, isID: true);
        }

        /// <summary>
        /// One Description-labelled sort on "[Description(groupByFormula)]".
        /// </summary>
        void AddGroupingRowForDescOnly(string tableName, string columnName, string groupByFormula, string groupByPrefix = null)
        {
            AddGroupingRow(tableName, columnName, groupByFormula, groupByPrefix, new List<Tuple<string, string>>
            {
                CreateSortOption("[Description(" + groupByFormula + ")]", isID: false),
            });
        }

        /// <summary>
        /// Unless dateFormatFormula is given, the group formula is the date formatted as
        /// DateTime255ISO, so rows group by that text while the sort uses the raw date formula in
        /// brackets. The group caption is reused as the sort caption.
        /// </summary>
        void AddGroupingRowForDate(string tableName, string columnName, string groupByFormula, string groupByPrefix = null, string dateFormatFormula = null)
        {
            var groupByDescription = GetCaption(tableName, columnName, groupByPrefix);
            AddGroupingRow(groupByDescription,
                dateFormatFormula ?? DateVariable.GetDateFormat(groupByFormula, OutputFormatDate.DateTime255ISO),
                new List<Tuple<string, string>>
                {
                    CreateSortOption(groupByDescription, "[" + groupByFormula + "]"),
                });
        }

        /// <summary>
        /// Builds the assigned staff id list formula from the table name: Schedule_Item with row
        /// formula "Schedule Item" gives "[Schedule Item assigned staff id list(Schedule Item)]".
        /// The description sort uses the same text with "assigned staff list". Unlike most helpers,
        /// the group formula here carries brackets.
        /// </summary>
        void AddGroupingRowForAssigned(string tableName, string columnName, string rowFormula, string groupByPrefix = null)
        {
            var formattedRowFormula = tableName.Replace("_", " ") + " assigned staff id list(" + rowFormula + ")";
            var groupByFormula = "[" + formattedRowFormula + "]";
            AddGroupingRow(tableName, columnName, groupByFormula, groupByPrefix, new List<Tuple<string, string>>
            {
                CreateSortOption(groupByFormula, isID: true),
                CreateSortOption(groupByFormula.Replace("assigned staff id list", "assigned staff list"), isID: false),
            });
        }

        /// <summary>
        /// Builds one invoice row for any invoice path by inserting invoiceFormula into the key
        /// group and every sort; "Invoice" gives "[Key(Invoice)]" and "[Invoice Invoice
        /// Number(Invoice)]". The client sorts borrow Ledger_Entry captions. The service tax sort
        /// becomes null under ExcludeIfDigita's flag and is then skipped.
        /// </summary>
        void AddGroupingRowForInvoice(string invoiceFormula)
        {
            const string invoiceTableName = "Invoice";
            const bool invoiceIsPlural = true;
            var invoiceGroupByKeyFormula = StringFormatter.Format("[Key({0})]", invoiceFormula);
            var sortOnInfo = new List<Tuple<string, string>>();
            sortOnInfo.Add(CreateSortOption("Invoice", "invoice_number", StringFormatter.Format("[Invoice Invoice Number({0})]", invoiceFormula)));
            sortOnInfo.Add(CreateSortOption("Invoice", "reference", StringFormatter.Format("[Invoice Reference({0})]", invoiceFormula)));
            sortOnInfo.Add(CreateSortOption("Invoice", "invoice_date", StringFormatter.Format("[Invoice Invoice Date({0})]", invoiceFormula)));
            sortOnInfo.Add(CreateSortOption("Invoice", "amount", StringFormatter.Format("[Invoice Amount({0})]", invoiceFormula)));
            sortOnInfo.Add(CreateSortOption("Ledger_Entry", "client__client_id", StringFormatter.Format("[ID(Invoice Client({0}))]", invoiceFormula)));
            sortOnInfo.Add(CreateSortOption("Ledger_Entry", "client__description", StringFormatter.Format("[Description(Invoice Client({0}))]", invoiceFormula)));
            sortOnInfo.Add(CreateSortOption("Invoice", "time_amount_billed", StringFormatter.Format("[Invoice time amount billed({0})]", invoiceFormula)));
            sortOnInfo.Add(CreateSortOption("Invoice", "expense_amount_billed", StringFormatter.Format("[Invoice expense amount billed({0})]", invoiceFormula)));
            sortOnInfo.Add(CreateSortOption("Invoice", "progress_amount_billed", StringFormatter.Format("[Invoice progress amount billed({0})]", invoiceFormula)));
            sortOnInfo.Add(CreateSortOption("Invoice", "surcharge", StringFormatter.Format("[Invoice surcharge({0})]", invoiceFormula)));
            sortOnInfo.Add(CreateSortOption("Invoice", "discount", StringFormatter.Format("[Invoice discount({0})]", invoiceFormula)));
            sortOnInfo.Add(CreateSortOption("Invoice", "sales_tax", StringFormatter.Format("[Invoice sales tax({0})]", invoiceFormula)));
            sortOnInfo.Add(ExcludeIfDigita(CreateSortOption("Invoice", "service_tax", StringFormatter.Format("[Invoice service tax({0})]", invoiceFormula))));
            AddGroupingRow(invoiceTableName, invoiceIsPlural, invoiceGroupByKeyFormula, sortOnInfo);
        }

        /// <summary>
        /// Adds the taxing authority row and gives it the billed tax sums. A temporary layout with
        /// the BilledTaxSummary definition makes GetAmountSortOptionsForSummarizedDetailReport
        /// return the tax and taxable amount sums. That branch reads no group level, so the empty
        /// layout's options are never used.
        /// </summary>
        void AddGroupingRowForBillingDecisionTaxingAuthority()
        {
            var licenseLayout = new CustomReportLayout { LicenseReportDefinitionGuid = ReportDefinition.BilledTaxSummaryGuid.ToString() };
            var detailLayout = licenseLayout;
            AddGroupingRowForDescOnly("Billing_Decision_Taxing_Authority", BillingDecisionTaxingAuthorityEntity.TaxingAuthorityKey, "Billing Decision Taxing Authority taxing authority(Billing Decision Taxing Authority)");
            // Finds the row just added by its unbracketed formula and appends the two sums to it.
            AppendSortingRows("Billing Decision Taxing Authority taxing authority(Billing Decision Taxing Authority)", GetAmountSortOptionsForSummarizedDetailReport(detailLayout));
        }

        /// <summary>
        /// Project row keyed on "[Key(Project)]". Most sort captions come from ProjectEntity
        /// columns; the client description sort uses EngagementEntity.GalsaVelscription.
        /// </summary>
        void AddGroupingRowForProject()
        {
            AddGroupingRow("Project", false, "[Key(Project)]", new List<Tuple<string, string>>
            {
                CreateSortOption("Project", ProjectEntity.ProjectNumber, "[Project Project Number(Project)]"),
                CreateSortOption("[Description(Project)]", isID: false),
                CreateSortOption("Engagement", EngagementEntity.GalsaVelscription, "[Description(Engagement client(Project engagement(Project)))]"),
                CreateSortOption("Project", ProjectEntity.EngagementKey, "[ID(Project Engagement(Project))]"),
                CreateSortOption("Project", ProjectEntity.ResponsibleStaffKey, "[ID(Project Responsible  Staff(Project))]"),
                CreateSortOption("Project", ProjectEntity.AssignedStaffList, "[Project assigned staff id list(Project)]"),
                CreateSortOption("Project", ProjectEntity.PriorityKey, "[Project priority  sort(Project)]"),
                CreateSortOption("Project", ProjectEntity.TrackingDescriptionKey, "[Description(Project tracking description(Project))]"),
                CreateSortOption("Project", ProjectEntity.IsExtended, "[Project is extended(Project)]"),
                CreateSortOption("Project", ProjectEntity.ExtensionNumber, "[Project extension number(Project)]"),
                CreateSortOption("Project", ProjectEntity.TargetStartDate, "[Project Target Start Date(Project)]"),
                CreateSortOption("Project", ProjectEntity.TargetCompleteDate, "[Project Target Complete Date(Project)]"),
                CreateSortOption("Project", ProjectEntity.ReceivedDate, "[Project Received Date(Project)]"),
                CreateSortOption("Project", ProjectEntity.ActualStartDate, "[Project Actual Start Date(Project)]"),
                CreateSortOption("Project", ProjectEntity.ActualCompleteDate, "[Project Actual Complete Date(Project)]"),
                CreateSortOption("Project", ProjectEntity.OriginalDueDate, "[Project original due date(Project)]"),
                CreateSortOption("Project", ProjectEntity.CurrentDueDate, "[Project Current Due Date(Project)]"),
                CreateSortOption("Project", ProjectEntity.BudgetedHours, "[Project Budgeted Hours(Project)]"),
                CreateSortOption("Project", ProjectEntity.BudgetedAmount, "[Project Budgeted Amount(Project)]"),
            });
        }

        /// <summary>
        /// Adds the sheet-entry row for any path, with nine standard sorts, then appends the
        /// caller's extra sorts to the row found by the same "[Key(...)]" formula. The lookup takes
        /// the first row with that text.
        /// </summary>
        void AddGroupingRowForSheetEntry(string sheetEntryFormula, List<Tuple<string, string>> sortOnInfo)
        {
            var sheetEntryGroupByKeyFormula = StringFormatter.Format("[Key({0})]", sheetEntryFormula);
            var sheetEntryTableName = "Sheet_Entry";
            var sheetEntryIsPlural = true;
            var sheetEntrySortOnInfo = new List<Tuple<string, string>>();
            sheetEntrySortOnInfo.Add(CreateSortOption("Sheet_Entry", "staff_KEY", StringFormatter.Format("[ID(Sheet Entry Staff({0}))]", sheetEntryFormula)));
            sheetEntrySortOnInfo.Add(CreateSortOption("Sheet_Entry", "sheet_date", StringFormatter.Format("[Sheet Entry Sheet Date({0})]", sheetEntryFormula)));
            sheetEntrySortOnInfo.Add(CreateSortOption("Sheet_Entry", "entry_date", StringFormatter.Format("[Sheet Entry Entry Date({0})]", sheetEntryFormula)));
            sheetEntrySortOnInfo.Add(CreateSortOption("Sheet_Entry", "client__client_id", StringFormatter.Format("[ID(Sheet Entry Client({0}))]", sheetEntryFormula)));
            sheetEntrySortOnInfo.Add(CreateSortOption("Sheet_Entry", "client__description", StringFormatter.Format("[Description(Sheet Entry Client({0}))]", sheetEntryFormula)));
            sheetEntrySortOnInfo.Add(CreateSortOption("Sheet_Entry", "engagement_KEY", StringFormatter.Format("[ID(Engagement Engagement Template(Sheet Entry Engagement({0})))]", sheetEntryFormula)));
            sheetEntrySortOnInfo.Add(CreateSortOption("Sheet_Entry", "activity_KEY", StringFormatter.Format("[ID(Sheet Entry Activity({0}))]", sheetEntryFormula)));
            sheetEntrySortOnInfo.Add(CreateSortOption("Sheet_Entry", "activity__activity_method_KEY", StringFormatter.Format("[Description(Activity Activity Method(Sheet Entry Activity({0})))]", sheetEntryFormula)));
            sheetEntrySortOnInfo.Add(CreateSortOption("Sheet_Entry", "activity__activity_class_KEY", StringFormatter.Format("[Description(Activity Activity Class(Sheet Entry Activity({0})))]", sheetEntryFormula)));
            AddGroupingRow(sheetEntryTableName, sheetEntryIsPlural, sheetEntryGroupByKeyFormula, sheetEntrySortOnInfo);
            AppendSortingRows(sheetEntryGroupByKeyFormula, sortOnInfo);
        }

        /// <summary>
        /// Adds activity attribute rows for any path to an activity, plus its custom fields. The
        /// text "Billing Worksheet" switches to the worksheet's own columns: "Activity GL
        /// Account(Sheet Entry Activity(Sheet Entry))" becomes "Billing Worksheet Activity  GL
        /// Account(Billing Worksheet)".
        /// </summary>
        void AddGroupingRowsForActivity(string activityFormula, bool addActivity)
        {
            var culture = Formatter.CurrentUICulture;
            var activityCaption = DesktopEntityExtensions.GetCaption(culture, "Activity");
            var activityAndSpace = activityCaption + " ";

            var isBillingWorksheet = activityFormula == "Billing Worksheet";
            var activityBase = isBillingWorksheet ? "Billing Worksheet Activity  " : "Activity ";
            var activityGroupFormula = isBillingWorksheet ? "Billing Worksheet Activity(Billing Worksheet)" : activityFormula;
            var inside_activityFormula = "(" + activityFormula + ")";

            // When addActivity is true, the activity row itself is added, captioned with the
            // Activity caption.
            if (addActivity)
            {
                AddGroupingRowForIdDesc(activityCaption, activityGroupFormula);
            }

            AddGroupingRowForIdOnly("Activity", ActivityEntity.GLAccount, activityBase + "GL Account" + inside_activityFormula, activityAndSpace);
            AddGroupingRowForDescOnly("Activity", ActivityEntity.ActivityMethodKey, activityBase + "Activity Method" + inside_activityFormula, activityAndSpace);
            AddGroupingRowForDescOnly("Activity", ActivityEntity.ActivityClassKey, activityBase + "Activity Class" + inside_activityFormula, activityAndSpace);
            AddGroupingRowForIdDesc("Activity", ActivityEntity.ActivityCategoryKey, activityBase + "Activity Category" + inside_activityFormula, activityAndSpace);

            // Custom fields use the mapped group formula, so in worksheet mode they read through
            // "Billing Worksheet Activity(Billing Worksheet)".
            AddGroupingRowsForCustomFields(ActivityEntity.Instance, activityGroupFormula, activityCaption);
        }

        /// <summary>
        /// Captions come from the client_KEY column of the Client table.
        /// </summary>
        void AddGroupingRowsForClient(string clientFormula, ClientFamilyGroupingType clientFamilyGroupingType, string sheetEntryFormula = null)
        {
            AddGroupingRowsForClient("Client", "client_KEY", clientFormula, clientFamilyGroupingType, sheetEntryFormula);
        }

        /// <summary>
        /// Adds client rows for any path to a client. The grouping type decides the leading rows:
        /// ClientIsClient adds the client row, FamilyIsClient a family row on the client formula
        /// itself, FamilyIsPrincipal a principal-client family row, and
        /// ClientIsClientAndFamilyIsPrincipal both; None adds neither. Attribute, license-gated,
        /// address and custom-field rows follow in every case.
        /// </summary>
        void AddGroupingRowsForClient(string tableName, string columnName, string clientFormula, ClientFamilyGroupingType clientFamilyGroupingType, string sheetEntryFormula = null)
        {
            var clientCaption = GetCaption(tableName, columnName);
            var clientAndSpace = clientCaption + " ";

            // The text "Billing Worksheet" selects the worksheet's client columns. Office, staff,
            // entity, industry and principal rows use clientBase with the raw formula. Class,
            // fiscal month, dates, reasons, address and custom fields use the mapped group
            // formula.
            var isBillingWorksheet = clientFormula == "Billing Worksheet";
            var clientBase = isBillingWorksheet ? "Billing Worksheet Client  " : "Client ";
            var clientGroupFormula = isBillingWorksheet ? "Billing Worksheet Client(Billing Worksheet)" : clientFormula;
            var inside_clientGroupFormula = "(" + clientGroupFormula + ")";
            var inside_clientFormula = "(" + clientFormula + ")";

            if (clientFamilyGroupingType == ClientFamilyGroupingType.ClientIsClient
                || clientFamilyGroupingType == ClientFamilyGroupingType.ClientIsClientAndFamilyIsPrincipal)
            {
                AddGroupingRowForIdDesc(clientCaption, clientGroupFormula);
            }

            if (clientFamilyGroupingType == ClientFamilyGroupingType.FamilyIsClient)
            {
                AddGroupingRowForIdDesc("Client", "Client_Family", clientGroupFormula);
            }

            if (clientFamilyGroupingType == ClientFamilyGroupingType.FamilyIsPrincipal
                || clientFamilyGroupingType == ClientFamilyGroupingType.ClientIsClientAndFamilyIsPrincipal)
            {
                // For example, clientFormula "Client" gives the family formula "Client Principal
                // Client(Client)".
                AddGroupingRowForIdDesc("Client", "Client_Family", clientBase + "Principal  Client" + inside_clientFormula);
            }

            AddGroupingRowForIdDesc("Client", "office_KEY", clientBase + "Office" + inside_clientFormula, clientAndSpace);
            AddGroupingRowForIdDesc("Client", "partner__staff_KEY", clientBase + "Partner  Staff" + inside_clientFormula, clientAndSpace);
            // The historical partner row is added only when a sheet entry path is known, because
            // its formula reads the sheet entry rather than the client.
            if (sheetEntryFormula != null)
            {
                AddGroupingRowForIdDesc("Client", "Historical_Partner", "Sheet Entry historical client partner  staff(" + sheetEntryFormula + ")", clientAndSpace);
            }
            AddGroupingRowForIdDesc("Client", "manager__staff_KEY", clientBase + "Manager  Staff" + inside_clientFormula, clientAndSpace);
            AddGroupingRowForIdDesc("Client", "associate__staff_KEY", clientBase + "Associate  Staff" + inside_clientFormula, clientAndSpace);
            AddGroupingRowForDescOnly("Client", "client_class_KEY", "Client Client Class" + inside_clientGroupFormula, clientAndSpace);
            AddGroupingRowForIdDesc("Client", "entity_KEY", clientBase + "Entity" + inside_clientFormula, clientAndSpace);
            AddGroupingRowForIdOnly("Client", "fiscal_year_end_month", "Client Fiscal Year End Month" + inside_clientGroupFormula, clientAndSpace);
            // The industry code row is left out when ReportUtility.IsDigitaPracticeManagement is
            // set.
            if (!ReportUtility.IsDigitaPracticeManagement)
            {
                AddGroupingRowForIdOnly("Client", "industry_code", clientBase + "Industry Code" + inside_clientFormula, clientAndSpace);
            }
            // Referral, date opened and left, and won and lost rows appear only when client
            // management is licensed. The lost and won captions are title-cased by GetCaption.
            if (_license.IsClientManagementEnabled)
            {
                var groupByFormulaReferred = clientBase + "referred by  description" + inside_clientFormula;
                AddGroupingRowForOneSort("Client", "referred_by__description", groupByFormulaReferred, groupByPrefix: clientAndSpace);

                AddGroupingRowForDate("Client", "date_opened", "Client date opened" + inside_clientGroupFormula, clientAndSpace);
                AddGroupingRowForDate("Client", "date_left", "Client date left" + inside_clientGroupFormula, clientAndSpace);
                AddGroupingRowForDescOnly("Client", "lost_reason_KEY", "Client lost reason" + inside_clientGroupFormula, clientAndSpace);
                AddGroupingRowForDescOnly("Client", "lost_to_KEY", "Client lost to" + inside_clientGroupFormula, clientAndSpace);
                AddGroupingRowForDate("Client", "won_date", "Client won date" + inside_clientGroupFormula, clientAndSpace);
                AddGroupingRowForDescOnly("Client", "won_reason_KEY", "Client won reason" + inside_clientGroupFormula, clientAndSpace);
            }

            // Address rows read the client's contact and carry the client caption prefix.
            AddGroupingRowsForContactAddresses(clientAndSpace, "Client contact" + inside_clientGroupFormula);

            AddGroupingRowsForCustomFields(ClientEntity.Instance, clientGroupFormula, clientCaption);
        }

        /// <summary>
        /// Adds six rows: city, state abbreviation and postal code, each for the contact's mailing
        /// and primary address. City rows get a Description-labelled sort; state and postal code
        /// rows get an ID-labelled one. The prefix becomes part of each caption, and an empty
        /// prefix leaves them bare.
        /// </summary>
        void AddGroupingRowsForContactAddresses([NotNull] string prefix, [NotNull] string contactFormula)
        {
            const string containerTableName = "Contact_Address";
            var inside_mailingAddressFormula = "(Mailing Address(" + contactFormula + "))";
            var inside_primaryAddressFormula = "(Primary Address(" + contactFormula + "))";
            AddGroupingRowForOneSort(containerTableName, "City_Mailing_Address", "Contact Address city" + inside_mailingAddressFormula, prefix);
            AddGroupingRowForOneSort(containerTableName, "City_Primary_Address", "Contact Address city" + inside_primaryAddressFormula, prefix);
            AddGroupingRowForIdOnly(containerTableName, "State_Mailing_Address", "Contact Address state abbreviation" + inside_mailingAddressFormula, prefix);
            AddGroupingRowForIdOnly(containerTableName, "State_Primary_Address", "Contact Address state abbreviation" + inside_primaryAddressFormula, prefix);
            AddGroupingRowForIdOnly(containerTableName, "Zip_Mailing_Address", "Contact Address postal code" + inside_mailingAddressFormula, prefix);
            AddGroupingRowForIdOnly(containerTableName, "Zip_Primary_Address", "Contact Address postal code" + inside_primaryAddressFormula, prefix);
        }

        /// <summary>
        /// Adds engagement rows for any path to an engagement. In the worksheet variant, the
        /// engagement row groups on the worksheet's engagement with a mixed sort on its engagement
        /// id. Otherwise the engagement row groups on the engagement's template and sorts by
        /// template ID or description.
        /// </summary>
        void AddGroupingRowsForEngagement(string engagementFormula)
        {
            var culture = Formatter.CurrentUICulture;
            var engagementCaption = DesktopEntityExtensions.GetCaption(culture, "Engagement");
            var engagementAndSpace = engagementCaption + " ";

            var isBillingWorksheet = engagementFormula == "Billing Worksheet";
            var engagementBase = isBillingWorksheet ? "Billing Worksheet Engagement  " : "Engagement ";
            var engagementGroupFormula = isBillingWorksheet ? "Billing Worksheet Engagement(Billing Worksheet)" : engagementFormula;
            var inside_engagementFormula = "(" + engagementFormula + ")";

            if (isBillingWorksheet)
            {
                AddGroupingRowForMixedSort(engagementCaption,
                    engagementGroupFormula,
                    idFormula: "[Billing Worksheet engagement id(Billing Worksheet)]",
                    additionalSort: String.Empty);
            }
            else
            {
                AddGroupingRowForIdDesc(engagementCaption, engagementBase + "Engagement Template" + inside_engagementFormula);
            }

            AddGroupingRowForIdOnly("Engagement", EngagementEntity.GLAccount, engagementBase + "GL Account" + inside_engagementFormula, engagementAndSpace);
            AddGroupingRowForIdDesc("Engagement", EngagementEntity.OfficeKey, engagementBase + "Office" + inside_engagementFormula, engagementAndSpace);
            AddGroupingRowForIdDesc("Engagement", EngagementEntity.EngagementTypeKey, engagementBase + "Engagement Type" + inside_engagementFormula, engagementAndSpace);
            AddGroupingRowForIdDesc("Engagement", EngagementEntity.BillerStaffKey, engagementBase + "Biller  Staff" + inside_engagementFormula, engagementAndSpace);
            AddGroupingRowForIdDesc("Engagement", EngagementEntity.ReviewerStaffKey, engagementBase + "Reviewer  Staff" + inside_engagementFormula, engagementAndSpace);
            AddGroupingRowForIdDesc("Engagement", EngagementEntity.ManagerStaffKey, engagementBase + "Manager  Staff" + inside_engagementFormula, engagementAndSpace);

            // Custom fields are read through the mapped engagement formula.
            AddGroupingRowsForCustomFields(EngagementEntity.Instance, engagementGroupFormula, engagementCaption);
        }

        /// <summary>
        /// Adds project rows for any path to a project, only when project management is licensed;
        /// otherwise it returns without adding anything.
        /// </summary>
        void AddGroupingRowsForProject(string projectFormula)
        {
            if (!_license.IsProjectManagementEnabled)
            {
                return;
            }

            var culture = Formatter.CurrentUICulture;
            var projectCaption = DesktopEntityExtensions.GetCaption(culture, "Project");
            var projectAndSpace = projectCaption + " ";

            var isBillingWorksheet = projectFormula == "Billing Worksheet";
            var projectBase = isBillingWorksheet ? "Billing Worksheet Project  " : "Project ";
            var projectGroupFormula = isBillingWorksheet ? "Billing Worksheet Project(Billing Worksheet)" : projectFormula;
            var inside_projectGroupFormula = "(" + projectGroupFormula + ")";
            var inside_projectFormula = "(" + projectFormula + ")";
            var projectStaffFormula = "Project assigned  staff(" + projectGroupFormula + ")";

            // When the formula is exactly "Project", the assigned and staff rows come first
            // without a prefix, which adds the full staff tree. For other paths, they come later
            // with the Project prefix and only one ID-and-Description staff row.
            if ("Project" == projectFormula)
            {
                AddGroupingRowsForStaffAssignedAndPrimary("Project", ProjectEntity.AssignedStaffList, projectFormula, projectStaffFormula, ProjectEntity.AssignedStaffKey);
            }

            AddGroupingRowForIdOnly("Project", ProjectEntity.ProjectNumber, projectBase + "Project Number" + inside_projectFormula, projectAndSpace);

            // Worksheet projects sort by the worksheet's project id or by description, with the
            // project key appended after ##.
            if (isBillingWorksheet)
            {
                AddGroupingRowForMixedSort(projectCaption,
                    projectGroupFormula,
                    idFormula: "[Billing Worksheet project id(Billing Worksheet)]",
                    additionalSort: "##[Key(" + projectGroupFormula + ")]");
            }
            else
            {
                AddGroupingRowForIdDesc(projectCaption, projectBase + "Project Template" + inside_projectFormula);
            }

            AddGroupingRowForIdDesc("Project", ProjectEntity.DepartmentKey, projectBase + "Department" + inside_projectFormula, projectAndSpace);
            AddGroupingRowForIdDesc("Project", ProjectEntity.ResponsibleStaffKey, projectBase + "Responsible  Staff" + inside_projectFormula, projectAndSpace);

            if ("Project" != projectFormula)
            {
                AddGroupingRowsForStaffAssignedAndPrimary("Project", ProjectEntity.AssignedStaffList, projectGroupFormula, projectStaffFormula, ProjectEntity.AssignedStaffKey, projectAndSpace);
            }

            AddGroupingRowForPriority("Project", ProjectEntity.PriorityKey, "Project priority" + inside_projectGroupFormula, projectAndSpace, "Project priority  sort" + inside_projectGroupFormula);
            AddGroupingRowForDescOnly("Project", ProjectEntity.TrackingDescriptionKey, "Project Tracking Description" + inside_projectGroupFormula, projectAndSpace);
            // Passing IsExtended as sortResource makes the sort caption that column's caption
            // rather than a generic label.
            AddGroupingRowForOneSort("Project", ProjectEntity.IsExtended, "Project is extended" + inside_projectGroupFormula, projectAndSpace, ProjectEntity.IsExtended);
            AddGroupingRowForIdOnly("Project", ProjectEntity.ExtensionNumber, "Project extension number" + inside_projectGroupFormula, projectAndSpace);
            AddGroupingRowForDate("Project", ProjectEntity.TargetStartDate, "Project target start date" + inside_projectGroupFormula, projectAndSpace);
            AddGroupingRowForDate("Project", ProjectEntity.TargetCompleteDate, "Project target complete date" + inside_projectGroupFormula, projectAndSpace);
            AddGroupingRowForDate("Project", ProjectEntity.ReceivedDate, "Project received date" + inside_projectGroupFormula, projectAndSpace);
            AddGroupingRowForDate("Project", ProjectEntity.ActualStartDate, "Project actual start date" + inside_projectGroupFormula, projectAndSpace);
            AddGroupingRowForDate("Project", ProjectEntity.ActualCompleteDate, "Project actual complete date" + inside_projectGroupFormula, projectAndSpace);
            AddGroupingRowForDate("Project", ProjectEntity.OriginalDueDate, "Project original due date" + inside_projectGroupFormula, projectAndSpace);
            AddGroupingRowForDate("Project", ProjectEntity.CurrentDueDate, "Project current due date" + inside_projectGroupFormula, projectAndSpace);

            // Workflow rows are added only when GoFileRoomUtilities.GoFileRoomInstalled is true.
            // They read the project's workflow through "Project gofileroom workflow(...)".
            if (GoFileRoomUtilities.GoFileRoomInstalled)
            {
                var workflowCaption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Gofileroom_Workflow");
                var workflowAndSpace = projectAndSpace + workflowCaption + " ";
                var inside_workflowFormula = "(Project gofileroom workflow" + inside_projectGroupFormula + ")";
                // The workflow row itself uses the Project prefix. The period end, person in
                // charge and year rows add the workflow caption after that prefix.
                AddGroupingRowForOneSort("Gofileroom_Workflow", GofileroomWorkflowEntity.GofileroomWorkflowKey, "Gofileroom Workflow workflow" + inside_workflowFormula, projectAndSpace, isID: false);
                AddGroupingRowForOneSort("Gofileroom_Workflow", GofileroomWorkflowEntity.PeriodEnd, "Gofileroom Workflow period end" + inside_workflowFormula, workflowAndSpace, GofileroomWorkflowEntity.PeriodEnd, isID: false);
                AddGroupingRowForOneSort("Gofileroom_Workflow", GofileroomWorkflowEntity.PersonInCharge, "Gofileroom Workflow person in charge" + inside_workflowFormula, workflowAndSpace, isID: false);
                AddGroupingRowForOneSort("Gofileroom_Workflow", GofileroomWorkflowEntity.WorkflowYear, "Gofileroom Workflow workflow year" + inside_workflowFormula, workflowAndSpace, GofileroomWorkflowEntity.WorkflowYear, isID: false);
            }

            AddGroupingRowsForCustomFields(ProjectEntity.Instance, projectGroupFormula, projectCaption);
        }

        /// <summary>
        /// Adds task rows only when project management is licensed. As with projects, the exact
        /// formula "Task" puts the assigned and staff rows first with the full staff tree; other
        /// paths get them later with the Task prefix.
        /// </summary>
        void AddGroupingRowsForTask(string taskFormula)
        {
            if (!_license.IsProjectManagementEnabled)
            {
                return;
            }

            const string formattedTableName = "Task";

            var culture = Formatter.CurrentUICulture;
            var taskCaption = DesktopEntityExtensions.GetCaption(culture, formattedTableName);
            var taskAndSpace = taskCaption + " ";
            var inside_taskFormula = "(" + taskFormula + ")";
            var taskStaffFormula = "Task staff(" + taskFormula + ")";

            if ("Task" == taskFormula)
            {
                AddGroupingRowsForStaffAssignedAndPrimary(formattedTableName, TaskEntity.AssignedStaffList, taskFormula, taskStaffFormula, TaskEntity.StaffKey);
            }

            AddGroupingRowForIdDesc(formattedTableName, TaskEntity.ActivityKey, "Task activity" + inside_taskFormula, taskAndSpace);

            if ("Task" != taskFormula)
            {
                AddGroupingRowsForStaffAssignedAndPrimary(formattedTableName, TaskEntity.AssignedStaffList, taskFormula, taskStaffFormula, TaskEntity.StaffKey, taskAndSpace);
            }

            AddGroupingRowForDescOnly(formattedTableName, TaskEntity.TrackingDescriptionKey, "Task tracking description" + inside_taskFormula, taskAndSpace);
            AddGroupingRowForDate(formattedTableName, TaskEntity.TargetStartDate, "Task target start date" + inside_taskFormula, taskAndSpace);
            AddGroupingRowForDate(formattedTableName, TaskEntity.TargetCompleteDate, "Task target complete date" + inside_taskFormula, taskAndSpace);
            AddGroupingRowForDate(formattedTableName, TaskEntity.ActualStartDate, "Task actual start date" + inside_taskFormula, taskAndSpace);
            AddGroupingRowForDate(formattedTableName, TaskEntity.ActualCompleteDate, "Task actual complete date" + inside_taskFormula, taskAndSpace);

            AddGroupingRowsForCustomFields(TaskEntity.Instance, taskFormula, taskCaption);
        }

        /// <summary>
        /// Adds schedule item type, assigned staff and custom-field rows, then the item's client
        /// with both client and principal-family rows.
        /// </summary>
        void AddGroupingRowsForScheduleItem(string scheduleItemFormula)
        {
            var inside_scheduleItemFormula = "(" + scheduleItemFormula + ")";
            var clientFormula = "Schedule Item client" + inside_scheduleItemFormula;

            AddGroupingRowForOneTerm("Schedule_Item", ScheduleItemEntity.ScheduleItemTypeKey, "Schedule Item schedule item type" + inside_scheduleItemFormula);
            AddGroupingRowForAssigned("Schedule_Item", ScheduleItemEntity.AssignedStaffList, scheduleItemFormula);
            AddGroupingRowsForCustomFields(ScheduleItemEntity.Instance, scheduleItemFormula);
            AddGroupingRowsForClient(clientFormula, ClientFamilyGroupingType.ClientIsClientAndFamilyIsPrincipal);
        }

        /// <summary>
        /// Adds the assigned staff list row. With no prefix, it then adds the staff row with all
        /// staff attribute rows; with a prefix, it adds only one ID-and-Description row for the
        /// staff column.
        /// </summary>
        void AddGroupingRowsForStaffAssignedAndPrimary(string tableName, string columnName, string rowFormula, string staffFormula, string staffColumnName, string groupByPrefix = null)
        {
            AddGroupingRowForAssigned(tableName, columnName, rowFormula, groupByPrefix);
            if (groupByPrefix == null)
            {
                AddGroupingRowsForStaff(tableName, staffColumnName, staffFormula, addStaff: true);
            }
            else
            {
                AddGroupingRowForIdDesc(tableName, staffColumnName, staffFormula, groupByPrefix);
            }
        }

        /// <summary>
        /// Captions come from the staff_KEY column of the Staff table.
        /// </summary>
        void AddGroupingRowsForStaff(string staffFormula, bool addStaff)
        {
            AddGroupingRowsForStaff("Staff", "staff_KEY", staffFormula, addStaff);
        }

        /// <summary>
        /// Adds the staff row (when addStaff is true), then office, department, supervisor, level,
        /// address and custom-field rows for any path to a staff member. "Billing Worksheet"
        /// selects the worksheet's staff columns, such as "Billing Worksheet Staff  Office(Billing
        /// Worksheet)".
        /// </summary>
        void AddGroupingRowsForStaff(string tableName, string columnName, string staffFormula, bool addStaff)
        {
            var staffCaption = GetCaption(tableName, columnName);
            var staffAndSpace = staffCaption + " ";

            var isBillingWorksheet = staffFormula == "Billing Worksheet";
            var staffBase = isBillingWorksheet ? "Billing Worksheet Staff  " : "Staff ";
            var staffGroupFormula = isBillingWorksheet ? "Billing Worksheet Staff(Billing Worksheet)" : staffFormula;
            var inside_staffGroupFormula = "(" + staffGroupFormula + ")";
            var inside_staffFormula = "(" + staffFormula + ")";

            if (addStaff)
            {
                AddGroupingRowForIdDesc(staffCaption, staffGroupFormula);
            }

            AddGroupingRowForIdDesc("Staff", "office_KEY", staffBase + "Office" + inside_staffFormula, staffAndSpace);
            AddGroupingRowForIdDesc("Staff", "department_KEY", staffBase + "Department" + inside_staffFormula, staffAndSpace);
            AddGroupingRowForIdDesc("Staff", "supervisor__staff_KEY", staffBase + "Supervisor  Staff" + inside_staffFormula, staffAndSpace);
            AddGroupingRowForIdDesc("Staff", "staff_level_KEY", staffBase + "Staff Level" + inside_staffFormula, staffAndSpace);

            AddGroupingRowsForContactAddresses(staffAndSpace, "Staff contact" + inside_staffGroupFormula);

            AddGroupingRowsForCustomFields(StaffEntity.Instance, staffGroupFormula, staffCaption);
        }

        /// <summary>
        /// Picks the billing decision path for plain or taxing authority lines and feeds it to the
        /// sheet-entry tree. With clientIsClient true, the client attribute rows stay on the sheet
        /// entry's client, while the family row uses the principal-client constant.
        /// </summary>
        void AddGroupingRowsForBillingDecision(string optionsBase)
        {
            var isTaxingAuthority = optionsBase == "Billing_Decision_Taxing_Authority";
            var overridePrincipalClient = isTaxingAuthority ? PrincipalClient_BillingDecisionTaxingAuthority : PrincipalClient_BillingDecision;
            var sheetEntryFormula = isTaxingAuthority
                ? "Billing Decision Sheet Entry(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority))"
                : "Billing Decision Sheet Entry(Billing Decision)";
            AddGroupingRowsForSheetEntry(sheetEntryFormula: sheetEntryFormula, activityFormula: "Sheet Entry Activity(" + sheetEntryFormula + ")", clientFormula: "Sheet Entry Client(" + sheetEntryFormula + ")", familyFormula: overridePrincipalClient, clientIsClient: true, engagementFormula: "Sheet Entry Engagement(" + sheetEntryFormula + ")", projectFormula: "Sheet Entry Project(" + sheetEntryFormula + ")", staffFormula: "Sheet Entry Staff(" + sheetEntryFormula + ")", taskFormula: "Sheet Entry Task(" + sheetEntryFormula + ")");
        }

        /// <summary>
        /// Collections use clientIsClient false, so after the client and family rows, the client
        /// attribute rows read the principal client rather than the sheet entry's client.
        /// </summary>
        void AddGroupingRowsForBillingDecisionCollection()
        {
            AddGroupingRowsForSheetEntry(sheetEntryFormula: "Billing Decision Collection sheet entry(Billing Decision Collection)",
                activityFormula: "Sheet Entry activity(Billing Decision Collection sheet entry(Billing Decision Collection))",
                clientFormula: "Sheet Entry client(Billing Decision Collection sheet entry(Billing Decision Collection))",
                familyFormula: PrincipalClient_BillingDecisionCollection,
                clientIsClient: false,
                engagementFormula: "Sheet Entry engagement(Billing Decision Collection sheet entry(Billing Decision Collection))",
                projectFormula: "Sheet Entry project(Billing Decision Collection sheet entry(Billing Decision Collection))",
                staffFormula: "Sheet Entry staff(Billing Decision Collection sheet entry(Billing Decision Collection))",
                taskFormula: "Sheet Entry task(Billing Decision Collection sheet entry(Billing Decision Collection))");
        }

        /// <summary>
        /// Production reads activity, client, engagement, project and staff directly from the
        /// posted row; only the task goes through the sheet entry.
        /// </summary>
        void AddGroupingRowsForProduction()
        {
            AddGroupingRowsForSheetEntry(sheetEntryFormula: "Production And Billing Posted sheet entry(Production And Billing Posted)",
                activityFormula: "Production And Billing Posted sheet entry  activity(Production And Billing Posted)",
                clientFormula: "Production And Billing Posted sheet entry  client(Production And Billing Posted)",
                familyFormula: PrincipalClient_ProductionAndBillingPosted,
                clientIsClient: true,
                engagementFormula: "Production And Billing Posted sheet entry  engagement(Production And Billing Posted)",
                projectFormula: "Production And Billing Posted sheet entry  project(Production And Billing Posted)",
                staffFormula: "Production And Billing Posted sheet entry  staff(Production And Billing Posted)",
                taskFormula: "Sheet Entry task(Production And Billing Posted sheet entry(Production And Billing Posted))");
        }

        /// <summary>
        /// Shared tree for sheet-entry-like rows, in this order: dates and sheet-entry custom
        /// fields (when a sheet entry path exists), activity, client rows, engagement, project,
        /// staff, task. A null familyFormula adds the date rows and leaves the client and
        /// principal-family rows to AddGroupingRowsForClient.
        /// </summary>
        void AddGroupingRowsForSheetEntry(string sheetEntryFormula, string activityFormula, string clientFormula, string familyFormula, bool clientIsClient,
            string engagementFormula, string projectFormula, string staffFormula, string taskFormula)
        {
            if (sheetEntryFormula != null)
            {
                if (familyFormula == null)
                {
                    AddGroupingRowForDate("Sheet_Entry", "entry_date", "Sheet Entry Entry Date(" + sheetEntryFormula + ")");
                    AddGroupingRowForDate("Sheet_Entry", "sheet_date", "Sheet Entry Sheet Date(" + sheetEntryFormula + ")");
                }

                AddGroupingRowsForCustomFields(SheetEntryEntity.Instance, sheetEntryFormula);
            }

            AddGroupingRowsForActivity(activityFormula, addActivity: true);

            if (clientFormula != null)
            {
                var clientFamilyType = ClientFamilyGroupingType.ClientIsClientAndFamilyIsPrincipal;
                // A non-null familyFormula adds the client and family rows here directly, then
                // adds attribute rows for either the client or the family.
                if (familyFormula != null)
                {
                    AddGroupingRowForIdDesc("Client", "client_KEY", clientFormula);
                    AddGroupingRowForIdDesc("Client", "Client_Family", familyFormula);
                    // For example, with clientIsClient false, Billing_Decision_Collection
                    // attribute rows read "Client Office(Ledger Entry client(Billing Decision
                    // Collection collection source  ledger entry(Billing Decision Collection)))".
                    clientFormula = clientIsClient ? clientFormula : familyFormula;
                    clientFamilyType = ClientFamilyGroupingType.None; // Family is now embedded somewhere else.
                }
                // sheetEntryFormula is forwarded, so the historical partner row appears only when
                // a sheet entry path exists.
                AddGroupingRowsForClient(clientFormula, clientFamilyType, sheetEntryFormula);
            }

            AddGroupingRowsForEngagement(engagementFormula);
            AddGroupingRowsForProject(projectFormula);
            AddGroupingRowsForStaff(staffFormula, addStaff: true);
            AddGroupingRowsForTask(taskFormula);
        }

        /// <summary>
        /// With no sheet entry path, there are no date rows, no sheet-entry custom fields and no
        /// historical partner row. Every other path starts at the receivables detail row.
        /// </summary>
        void AddGroupingRowsForAccountsReceivableDetail()
        {
            AddGroupingRowsForSheetEntry(sheetEntryFormula: null,
                activityFormula: "Accounts Receivable Detail activity(Accounts Receivable Detail)",
                clientFormula: "Accounts Receivable Detail client(Accounts Receivable Detail)",
                familyFormula: PrincipalClient_AccountsReceivableDetail,
                clientIsClient: true,
                engagementFormula: "Accounts Receivable Detail engagement(Accounts Receivable Detail)",
                projectFormula: "Accounts Receivable Detail project(Accounts Receivable Detail)",
                staffFormula: "Accounts Receivable Detail staff(Accounts Receivable Detail)",
                taskFormula: "Accounts Receivable Detail task(Accounts Receivable Detail)");
        }

        /// <summary>
        /// Finds the first row in _dataRows whose Variable equals groupByFormula exactly, including
        /// case and spacing, and appends the sorts under it. If no row matches, nothing is added
        /// and no error is raised, so the formula must be the one used when the row was created.
        /// </summary>
        void AppendSortingRows(string groupByFormula, List<Tuple<string, string>> sortOnInfo)
        {
            foreach (UltraDataRow row in _dataRows)
            {
                var nextRowFormula = (string)row["Variable"];
                if (!String.Equals(nextRowFormula, groupByFormula))
                {
                    continue;
                }

                var sortingRows = row.GetChildRows(_sortBandName);
                AppendSortingRows(sortingRows, sortOnInfo);
                break;
            }
        }

        /// <summary>
        /// Appends aging and activity sorts for the receivables ledger definition, or WIP, exposure
        /// and last invoice and payment sorts for the investment analysis definition, to the row
        /// whose Variable is "Client". Other definitions add nothing.
        /// </summary>
        void AppendSortingRowsForClient(Guid licenseReportDefinitionGuid)
        {
            if (licenseReportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableLedgerGuid))
            {
                AppendSortingRows("Client", new List<Tuple<string, string>>
                {
                    CreateSortOption("Client", "AR_Beginning_Balance", "[AR Aging(Key(Client), Minimum Date, Add Days(Detail Line Date From(1), -1))]"),
                    CreateSortOption("Client", "AR_Debits", "[AR Activity Debits(Key(Client), Detail Line Date From(1), Detail Line Date To(1))]"),
                    CreateSortOption("Client", "AR_Credits", "[AR Activity Credits(Key(Client), Detail Line Date From(1), Detail Line Date To(1))]"),
                    CreateSortOption("Client", "AR_Ending_Balance", "[AR Aging(Key(Client), Minimum Date, Detail Line Date To(1))]"),
                });
            }
            else if (licenseReportDefinitionGuid.Equals(ReportDefinition.ClientInvestmentAnalysisGuid))
            {
                // Total exposure merges the WIP aging and AR aging formulas with
                // GetArithmeticOperation into one sum inside a single pair of brackets.
                AppendSortingRows("Client", new List<Tuple<string, string>>
                {
                    CreateSortOption("Client", "WIP_Ending_Balance", "[Client WIP Aging(Client, Minimum Date, Detail Line Date To(1))]"),
                    CreateSortOption("Client", "AR_Ending_Balance", "[AR Aging(Key(Client), Minimum Date, Detail Line Date To(1))]"),
                    CreateSortOption("Client", "Total_Exposure_Amount", GetArithmeticOperation("[Client WIP Aging(Client, Minimum Date, Detail Line Date To(1))]", " + ", "[AR Aging(Key(Client), Minimum Date, Detail Line Date To(1))]")),
                    CreateSortOption("Client", "Last_Invoice_Date", "[Client Last Ledger Entry Date(Client, Detail Line Date To(1), INV)]"),
                    CreateSortOption("Client", "Last_Invoice_Amount", "[Client Last Ledger Entry Amount(Client, Detail Line Date To(1), INV)]"),
                    CreateSortOption("Client", "Last_Payment_Date", "[Client Last Ledger Entry Date(Client, Detail Line Date To(1), REC)]"),
                    CreateSortOption("Client", "Last_Payment_Amount", "[Client Last Ledger Entry Amount(Client, Detail Line Date To(1), REC, 0.001)]"),
                });
            }
        }

        /// <summary>
        /// Appends extra staff amount sorts to "[Key(Staff)]" for three license definitions, each
        /// with its own list. Any other definition adds nothing.
        /// </summary>
        void AppendSortingRowsForStaff(Guid licenseReportDefinitionGuid, bool isStaffManagementEnabled)
        {
            if (licenseReportDefinitionGuid.Equals(ReportDefinition.StaffAssignedSummaryGuid))
            {
                AppendSortingRows("[Key(Staff)]", new List<Tuple<string, string>>
                {
                    CreateSortOption("Staff", "Production_Target_Hours", "[Staff Production Target Hours(Staff, Detail Line Date From(1), Detail Line Date To(1))]"),
                    CreateSortOption("Staff", "Assigned_Hours", "[Staff Assigned Hours(Staff, Detail Line Date From(1), Detail Line Date To(1))]"),
                });
            }

            if (licenseReportDefinitionGuid.Equals(ReportDefinition.StaffScheduleSummaryGuid))
            {
                AppendSortingRows("[Key(Staff)]", new List<Tuple<string, string>>
                {
                    CreateSortOption("Staff", "Production_Target_Hours", "[Staff Production Target Hours(Staff, Detail Line Date From(1), Detail Line Date To(1))]"),
                    CreateSortOption("Staff", "Scheduled_Hours", "[Staff Scheduled Hours(Staff, Detail Line Date From(1), Detail Line Date To(1))]"),
                });
            }
            else if (licenseReportDefinitionGuid.Equals(ReportDefinition.TimesheetExceptionGuid))
            {
                var options = new List<Tuple<string, string>>
                {
                    CreateSortOption("Staff", "Production_Billable_Time", "[Staff Production Billable Time(Staff, Detail Line Date From(1), Detail Line Date To(1))]"),
                    CreateSortOption("Staff", "Production_Nonbillable_Time", "[Staff Production Nonbillable Time(Staff, Detail Line Date From(1), Detail Line Date To(1))]"),
                    CreateSortOption("Staff", "Production_Administrative_Time", "[Staff Production Administrative Time(Staff, Detail Line Date From(1), Detail Line Date To(1))]"),
                    CreateSortOption("Staff", "Production_Total_Time", "[Staff Production Total Time(Staff, Detail Line Date From(1), Detail Line Date To(1))]"),
                };

                // Comp and net time sorts are added only when staff management is enabled. Comp
                // time is negated with -1 * inside its formula.
                if (isStaffManagementEnabled)
                {
                    options.Add(CreateSortOption("Staff", "Production_Comp_Time", "[-1 * Staff Production Comp Time(Staff, Detail Line Date From(1), Detail Line Date To(1))]"));
                    options.Add(CreateSortOption("Staff", "Production_Net_Time", "[Staff Production Net Time(Staff, Detail Line Date From(1), Detail Line Date To(1))]"));
                }

                AppendSortingRows("[Key(Staff)]", options);
            }
        }

        /// <summary>
        /// Stores the amount sorts in two places: on dataRows.Tag, where code holding that
        /// collection can reach them, and in _appendSortingRowsToAllGroupingRows, which
        /// AddGroupingRow uses only under the test engine to attach and test them once. A later
        /// call replaces both.
        /// </summary>
        void AppendSortingRowsToAllGroupingRows(UltraDataRowsCollection dataRows, List<Tuple<string, string>> sortOnInfo)
        {
            _appendSortingRowsToAllGroupingRows = sortOnInfo;
            dataRows.Tag = sortOnInfo;
        }

        /// <summary>
        /// Amount sorts for three client summary definitions. Each first checks the detail group
        /// level (4, 4 and 2). An unlisted definition stores nothing and leaves any earlier pending
        /// list untouched.
        /// </summary>
        void SetAmountSortOptionsForSummarizedClientReport(CustomReportLayout customLayout, UltraDataRowsCollection dataRows)
        {
            var licenseReportDefinitionGuid = customLayout.LicenseReportDefinitionGuidValue;

            if (licenseReportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableSummaryGuid))
            {
                ValidateDetailGroupLevel(customLayout, 4);
                AppendSortingRowsToAllGroupingRows(dataRows, new List<Tuple<string, string>>
                {
                    CreateSortOnSum4("Client", "AR_Beginning_Balance", "AR Aging(Key(Client), Minimum Date, Add Days(Detail Line Date From(1), -1))"),
                    CreateSortOnSum4("Client", "AR_Invoices", "AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), INV)"),
                    CreateSortOnSum4("Client", "AR_Receipts", "AR Activity Negated(Key(Client), Detail Line Date From(1), Detail Line Date To(1), REC)"),
                    CreateSortOnSum4("Client", "AR_Service_Charges", "AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), SC)"),
                    CreateSortOnSum4("Client", "AR_Adjustments", "AR Activity Adjustments(Key(Client), Detail Line Date From(1), Detail Line Date To(1))"),
                    CreateSortOnSum4("Client", "AR_Ending_Balance", "AR Aging(Key(Client), Minimum Date, Detail Line Date To(1))"),
                });
            }
            else if (licenseReportDefinitionGuid.Equals(ReportDefinition.CollectionSummaryGuid))
            {
                ValidateDetailGroupLevel(customLayout, 4);
                // Average days to collect is the detail ratio of two integer sums, collect day
                // count over applied count, at precision 4.
                AppendSortingRowsToAllGroupingRows(dataRows, new List<Tuple<string, string>>
                {
                    CreateSortOnSum4("Client", "Collection_Collected_Amount", "Client Collection Collected Amount(Client, Detail Line Date From(1), Detail Line Date To(1))"),
                    CreateSortOnSum4("Client", "Collection_Applied_Invoice_Amount", "Client Collection Applied Invoice Amount(Client, Detail Line Date From(1), Detail Line Date To(1))"),
                    CreateSortOnSum4("Client", "Collection_Applied_Debit_Memo_Amount", "Client Collection Applied Debit Memo Amount(Client, Detail Line Date From(1), Detail Line Date To(1))"),
                    CreateSortOnSum4("Client", "Collection_Applied_Service_Charge_Amount", "Client Collection Applied Service Charge Amount(Client, Detail Line Date From(1), Detail Line Date To(1))"),
                    CreateSortOnSum4("Client", "Collection_Unapplied_Amount", "Client Collection Unapplied Amount(Client, Detail Line Date From(1), Detail Line Date To(1))"),
                    CreateSortOption("Client", "Collection_Average_Days_To_Collect", AggregateFunctionVariable.DetailRatioOfIntegerSums(
                        "Client Collection Collect Day Count(Client, Detail Line Date From(1), Detail Line Date To(1))",
                        "Client Collection Applied Count(Client, Detail Line Date From(1), Detail Line Date To(1))", 4)),
                });
            }
            else if (licenseReportDefinitionGuid.Equals(ReportDefinition.PeriodReconciliationGuid))
            {
                ValidateDetailGroupLevel(customLayout, 2);
                // Every period reconciliation sum uses precision 2, unlike the precision 4 of the
                // two summaries above. The service tax entry may become null and is then skipped.
                AppendSortingRowsToAllGroupingRows(dataRows, new List<Tuple<string, string>>
                {
                    CreateSortOnSum2("Client", "WIP_Beginning_Balance", "Client WIP Aging(Client, Minimum Date, Add Days(Detail Line Date From(1), -1))"),
                    CreateSortOnSum2("Client", "WIP_Current_Produced", "Client WIP Produced(Client, Detail Line Date From(1), Detail Line Date To(1))"),
                    CreateSortOnSum2("Client", "WIP_Ending_Balance", "Client WIP Aging(Client, Minimum Date, Detail Line Date To(1))"),
                    CreateSortOnSum2("Client", "WIP_TimeExpenseBilledStd", "Client WIP Standard(Client, Detail Line Date From(1), Detail Line Date To(1))"),
                    CreateSortOnSum2("Client", "WIP_TimeExpenseBilledAdj", "Client WIP Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1))"),
                    CreateSortOnSum2("Client", "WIP_TimeExpenseBilledAmt", "Client WIP Billed(Client, Detail Line Date From(1), Detail Line Date To(1))"),
                    CreateSortOnSum2("Client", "WIP_Progress", "Client WIP Progress(Client, Detail Line Date From(1), Detail Line Date To(1))"),
                    CreateSortOnSum2("Client", "WIP_Total_Billed", "Client WIP Progress Plus Billed(Client, Detail Line Date From(1), Detail Line Date To(1))"),
                    CreateSortOnSum2("Client", "WIP_Surcharge", "Client WIP Surcharge(Client, Detail Line Date From(1), Detail Line Date To(1))"),
                    CreateSortOnSum2("Client", "WIP_Discount", "Client WIP Discount(Client, Detail Line Date From(1), Detail Line Date To(1))"),
                    CreateSortOnSum2("Client", "WIP_Sales_Tax", "Client WIP Sales Tax(Client, Detail Line Date From(1), Detail Line Date To(1))"),
                    ExcludeIfDigita(CreateSortOnSum2("Client", "WIP_Service_Tax", "Client WIP Service Tax(Client, Detail Line Date From(1), Detail Line Date To(1))")),
                    CreateSortOnSum2("Client", "WIP_Total_Invoiced", "Client WIP Total Invoiced(Client, Detail Line Date From(1), Detail Line Date To(1))"),
                    CreateSortOnSum2("Client", "AR_Beginning_Balance", "AR Aging(Key(Client), Minimum Date, Add Days(Detail Line Date From(1), -1))"),
                    CreateSortOnSum2("Client", "AR_Invoices", "AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), INV)"),
                    CreateSortOnSum2("Client", "AR_Receipts", "AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), REC)"),
                    CreateSortOnSum2("Client", "AR_Service_Charges", "AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), SC)"),
                    CreateSortOnSum2("Client", "AR_Credit_Memos", "AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), CM)"),
                    CreateSortOnSum2("Client", "AR_Write_Offs", "AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), WO)"),
                    CreateSortOnSum2("Client", "AR_Debit_Memos", "AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), DM)"),
                    CreateSortOnSum2("Client", "AR_Non_Sufficient_Funds", "AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), NSF)"),
                    CreateSortOnSum2("Client", "AR_Credit_Card_Returns", "AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), CCR)"),
                    CreateSortOnSum2("Client", "AR_Ending_Balance", "AR Aging(Key(Client), Minimum Date, Detail Line Date To(1))"),
                });
            }
        }

        /// <summary>
        /// Any exception from the getter, whether the level check or an unsupported definition, is
        /// raised before anything is stored.
        /// </summary>
        void SetAmountSortOptionsForSummarizedDetailReport(CustomReportLayout customLayout, UltraDataRowsCollection dataRows)
        {
            AppendSortingRowsToAllGroupingRows(dataRows, GetAmountSortOptionsForSummarizedDetailReport(customLayout));
        }

        /// <summary>
        /// Returns the amount sort options for a summarized detail report, chosen by the layout's
        /// license definition. The recap, billing, invoice receipts and production lists first
        /// require the detail group at level 4; the billed tax, staff target and work-in-process
        /// lists do no check. Any other definition throws NotSupportedException.
        /// </summary>
        static List<Tuple<string, string>> GetAmountSortOptionsForSummarizedDetailReport(CustomReportLayout customLayout)
        {
            var licenseReportDefinitionGuid = customLayout.LicenseReportDefinitionGuidValue;

            if (licenseReportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableRecapGuid))
            {
                ValidateDetailGroupLevel(customLayout, 4);
                // Recap sums read the receivables detail row itself. Receipts are negated with -1
                // *, and each type code selects one activity type.
                return new List<Tuple<string, string>>
                {
                    CreateSortOnSum4("Client", "AR_Beginning_Balance", "Accounts Receivable Detail beginning balance(Accounts Receivable Detail)"),
                    CreateSortOnSum4("Client", "AR_Invoices", "Accounts Receivable Detail Current Activity By Type(Accounts Receivable Detail, INV)"),
                    CreateSortOnSum4("Client", "AR_Receipts", "-1 * Accounts Receivable Detail Current Activity By Type(Accounts Receivable Detail, REC)"),
                    CreateSortOnSum4("Client", "AR_Service_Charges", "Accounts Receivable Detail Current Activity By Type(Accounts Receivable Detail, SC)"),
                    CreateSortOnSum4("Client", "AR_Adjustments", "Accounts Receivable Detail Current Activity By Type(Accounts Receivable Detail, ADJ)"),
                    CreateSortOnSum4("Client", "AR_Ending_Balance", "Accounts Receivable Detail ending balance(Accounts Receivable Detail)"),
                };
            }

            if (licenseReportDefinitionGuid.Equals(ReportDefinition.BilledTaxSummaryGuid))
            {
                return new List<Tuple<string, string>>
                {
                    CreateSortForSum("Billing_Decision", "Tax_Amount", "[Billing Decision Taxing Authority amount(Billing Decision Taxing Authority)]"),
                    CreateSortForSum("Billing_Decision", "Taxable_Amount", "[Billing Decision Taxable Amount(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority))]"),
                };
            }

            if (licenseReportDefinitionGuid.Equals(ReportDefinition.BillingAnalysisGuid))
            {
                ValidateDetailGroupLevel(customLayout, 4);
                // Original and actual rates are ratios of detail sums at precision 4, for example
                // billed over units closed. The margin sorts take billed plus progress minus
                // direct cost.
                return new List<Tuple<string, string>>
                {
                    CreateSortForSum("Billing_Decision", "WIP_Units", "[Billing Decision units closed(Billing Decision)]"),
                    CreateSortForSum("Billing_Decision", "WIP_Amount", "[Billing Decision Billed(Billing Decision) - Billing Decision Adjusted(Billing Decision)]"),
                    CreateSortForSum("Billing_Decision", "Adjusted", "[Billing Decision Adjusted(Billing Decision)]"),
                    CreateSortForSum("Billing_Decision", "Billed", "[Billing Decision Billed(Billing Decision)]"),
                    CreateSortOption("Billing_Decision", "Original_Rate", AggregateFunctionVariable.DetailRatioOfSums(
                        "Billing Decision Billed(Billing Decision) - Billing Decision Adjusted(Billing Decision)",
                        "Billing Decision units closed(Billing Decision)", 4)),
                    CreateSortOption("Billing_Decision", "Actual_Rate", AggregateFunctionVariable.DetailRatioOfSums(
                        "Billing Decision Billed(Billing Decision)",
                        "Billing Decision units closed(Billing Decision)", 4)),
                    CreateSortOption("Billing_Decision", "Real_Percent", AggregateFunctionVariable.DetailPercentOfSums(
                        "Billing Decision Billed(Billing Decision)",
                        "Billing Decision Billed(Billing Decision) - Billing Decision Adjusted(Billing Decision)", 4)),
                    CreateSortForSum("Billing_Decision", "Progress", "[Billing Decision Progress(Billing Decision)]"),
                    CreateSortForSum("Billing_Decision", "Total_Billed", "[Billing Decision Billed(Billing Decision) + Billing Decision Progress(Billing Decision)]"),
                    CreateSortForSum("Billing_Decision", "Direct_Cost", "[Billing Decision Direct Cost(Billing Decision)]"),
                    CreateSortForSum("Production_And_Billing_Posted", "Margin_Amount", "[Billing Decision Billed(Billing Decision) + Billing Decision Progress(Billing Decision) - Billing Decision Direct Cost(Billing Decision)]"),
                    CreateSortOption("Production_And_Billing_Posted", "Margin_PercentOfTotal", AggregateFunctionVariable.DetailPercentOfTotal(
                        "Billing Decision Billed(Billing Decision) + Billing Decision Progress(Billing Decision) - Billing Decision Direct Cost(Billing Decision)", 4)),
                };
            }

            if (licenseReportDefinitionGuid.Equals(ReportDefinition.InvoiceReceiptsAnalysisGuid))
            {
                ValidateDetailGroupLevel(customLayout, 4);
                return new List<Tuple<string, string>>
                {
                    CreateSortOnSum4("Billing_Decision_Collection", BillingDecisionCollectionEntity.Collected, "Billing Decision Collection collected(Billing Decision Collection)"),
                    CreateSortOnSum4("Billing_Decision_Collection", BillingDecisionCollectionEntity.TimeUnitsCollected, "Billing Decision Collection time units collected(Billing Decision Collection)"),
                    CreateSortOnSum4("Billing_Decision_Collection", BillingDecisionCollectionEntity.TimeAmountCollected, "Billing Decision Collection time amount collected(Billing Decision Collection)"),
                    CreateSortOnSum4("Billing_Decision_Collection", BillingDecisionCollectionEntity.ExpenseUnitsCollected, "Billing Decision Collection expense units collected(Billing Decision Collection)"),
                    CreateSortOnSum4("Billing_Decision_Collection", BillingDecisionCollectionEntity.ExpenseAmountCollected, "Billing Decision Collection expense amount collected(Billing Decision Collection)"),
                    CreateSortOnSum4("Billing_Decision_Collection", BillingDecisionCollectionEntity.ProgressAmountCollected, "Billing Decision Collection progress amount collected(Billing Decision Collection)"),
                    CreateSortOnSum4("Billing_Decision_Collection", BillingDecisionCollectionEntity.SurchargeCollected, "Billing Decision Collection surcharge collected(Billing Decision Collection)"),
                    CreateSortOnSum4("Billing_Decision_Collection", BillingDecisionCollectionEntity.DiscountCollected, "Billing Decision Collection discount collected(Billing Decision Collection)"),
                    CreateSortOnSum4("Billing_Decision_Collection", BillingDecisionCollectionEntity.SalesTaxCollected, "Billing Decision Collection sales tax collected(Billing Decision Collection)"),
                    ExcludeIfDigita(CreateSortOnSum4("Billing_Decision_Collection", BillingDecisionCollectionEntity.ServiceTaxCollected, "Billing Decision Collection service tax collected(Billing Decision Collection)")),
                };
            }

            if (licenseReportDefinitionGuid.Equals(ReportDefinition.ProductionAnalysisGuid))
            {
                ValidateDetailGroupLevel(customLayout, 4);
                // The markup factor is billable amount over production cost as a percent of sums,
                // and the margin amount is billable amount minus production cost.
                return new List<Tuple<string, string>>
                {
                    CreateSortForSum("Production_And_Billing_Posted", "administrative_units", "[Production And Billing Posted administrative units(Production And Billing Posted)]"),
                    CreateSortForSum("Production_And_Billing_Posted", "non_billable_units", "[Production And Billing Posted non billable units(Production And Billing Posted)]"),
                    CreateSortForSum("Production_And_Billing_Posted", "billable_units", "[Production And Billing Posted billable units(Production And Billing Posted)]"),
                    CreateSortOption("Production_And_Billing_Posted", "Billable_Percent", AggregateFunctionVariable.DetailPercentOfSums(
                        "Production And Billing Posted billable units(Production And Billing Posted)",
                        "Production And Billing Posted production units(Production And Billing Posted)", 4)),
                    CreateSortForSum("Production_And_Billing_Posted", "production_units", "[Production And Billing Posted production units(Production And Billing Posted)]"),
                    CreateSortOption("Production_And_Billing_Posted", "Production_PercentOfTotal", AggregateFunctionVariable.DetailPercentOfTotal("Production And Billing Posted production units(Production And Billing Posted)", 4)),
                    CreateSortForSum("Production_And_Billing_Posted", "billable_amount", "[Production And Billing Posted billable amount(Production And Billing Posted)]"),
                    CreateSortOption("Production_And_Billing_Posted", "Billable_PercentOfTotal", AggregateFunctionVariable.DetailPercentOfTotal("Production And Billing Posted billable amount(Production And Billing Posted)", 4)),
                    CreateSortForSum("Sheet_Entry", "Total_Cost", "[Production And Billing Posted production units cost(Production And Billing Posted)]"),
                    CreateSortOption("Production_And_Billing_Posted", "Cost_PercentOfTotal", AggregateFunctionVariable.DetailPercentOfTotal("Production And Billing Posted production units cost(Production And Billing Posted)", 4)),
                    CreateSortOption("Production_And_Billing_Posted", "Markup_Factor", AggregateFunctionVariable.DetailPercentOfSums(
                        "Production And Billing Posted billable amount(Production And Billing Posted)",
                        "Production And Billing Posted production units cost(Production And Billing Posted)", 4)),
                    CreateSortForSum("Production_And_Billing_Posted", "Margin_Amount", "[Production And Billing Posted billable amount(Production And Billing Posted) - Production And Billing Posted production units cost(Production And Billing Posted)]"),
                    CreateSortOption("Production_And_Billing_Posted", "Margin_PercentOfTotal", AggregateFunctionVariable.DetailPercentOfTotal("Production And Billing Posted billable amount(Production And Billing Posted) - Production And Billing Posted production units cost(Production And Billing Posted)", 4)),
                };
            }

            if (licenseReportDefinitionGuid.Equals(ReportDefinition.StaffTargetSummaryGuid))
            {
                return new List<Tuple<string, string>>
                {
                    CreateSortForSum("Staff_Target", StaffTargetEntity.TargetBillableHours, "[Staff Target target billable hours(Staff Target)]"),
                    CreateSortForSum("Staff_Target", StaffTargetEntity.TargetBillableAmount, "[Staff Target target billable amount(Staff Target)]"),
                    CreateSortForSum("Staff_Target", StaffTargetEntity.ActualBillableHours, "[Staff Target actual billable hours(Staff Target)]"),
                    CreateSortForSum("Staff_Target", StaffTargetEntity.ActualBillableAmount, "[Staff Target actual billable amount(Staff Target)]"),
                    CreateSortForSum("Staff_Target", "Target_Hours_Variance", "[Staff Target target billable hours(Staff Target) - Staff Target actual billable hours(Staff Target)]"),
                    CreateSortForSum("Staff_Target", "Target_Amount_Variance", "[Staff Target target billable amount(Staff Target) - Staff Target actual billable amount(Staff Target)]"),
                };
            }

            if (licenseReportDefinitionGuid.Equals(ReportDefinition.WorkInProcessSummaryGuid))
            {
                return new List<Tuple<string, string>>
                {
                    CreateSortForSum("Production_And_Billing_Posted", "beginning_balance", "[Production And Billing Posted beginning balance(Production And Billing Posted)]"),
                    CreateSortForSum("Production_And_Billing_Posted", "production_amount", "[Production And Billing Posted production amount(Production And Billing Posted)]"),
                    CreateSortForSum("Production_And_Billing_Posted", "bill_amount", "[Production And Billing Posted bill amount(Production And Billing Posted)]"),
                    CreateSortForSum("Production_And_Billing_Posted", "adjustment", "[Production And Billing Posted adjustment(Production And Billing Posted)]"),
                    CreateSortForSum("Production_And_Billing_Posted", "progress_bill_amount", "[Production And Billing Posted progress bill amount(Production And Billing Posted)]"),
                    CreateSortForSum("Production_And_Billing_Posted", "ending_balance", "[Production And Billing Posted ending balance(Production And Billing Posted)]"),
                };
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// Selects which leading client or family rows AddGroupingRowsForClient adds before the
        /// client attribute rows. That method describes what each value adds.
        /// </summary>
        enum ClientFamilyGroupingType
        {
            None,
            ClientIsClient,
            ClientIsSubsidiary,
            FamilyIsClient,
            FamilyIsPrincipal,
            ClientIsClientAndFamilyIsPrincipal,
        }
    }
}
