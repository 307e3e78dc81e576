/*
 * Migrates a saved set of user report options forward, one version step at a time, until its
 * Version string equals CorrectVersion. UpdatedOptions calls UpdateOptions once per known step in
 * a fixed order. A step runs only when the stored Version equals its old version, and it then
 * stamps the new version, so the next call in the chain sees it. Most steps branch on the report
 * definition GUID read in the constructor. They rewrite GroupBy and SortOn formula strings on
 * report groups, custom option values, detail line date ranges or filter rows. Shared helpers do
 * the exact or substring replacements and map group levels to groups.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Settings;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables.Data
{
    /// <summary>
    /// Every step writes straight into the options object handed to the constructor, so the caller
    /// sees the migrated values through that same object after UpdatedOptions returns.
    /// </summary>
    internal class UserReportOptionsUpdater
    {
        /// <summary>
        /// Target version, and also the new version stamped by the last step in the chain, so
        /// options that complete the chain match it and are skipped by later calls to
        /// UpdatedOptions.
        /// </summary>
        internal const string CorrectVersion = "2014.2.0.1";

        private readonly TelveTro.Common.DataService.ICommonDataService _dataService;
        private readonly UserReportOptions _reportOptions;
        /// <summary>
        /// Selects which report-specific branches run in each step. Guid.Empty means no definition
        /// row was given, and UpdatedOptions then changes nothing.
        /// </summary>
        private readonly Guid _licenseReportDefinitionGuid;

        internal UserReportOptionsUpdater(
            [NotNull] UserReportOptions reportOptions,
            [NotNull] TelveTro.Common.DataService.ICommonDataService dataService,
            [CanBeNull] DataRow reportDefinitionRow)
        {
            // Both dependencies are required; the report definition row is the only optional
            // input.
            if (reportOptions == null) throw new ArgumentNullException("reportOptions");
            if (dataService == null) throw new ArgumentNullException("dataService");

            _dataService = dataService;
            _reportOptions = reportOptions;
            // A missing row maps to Guid.Empty. When a row is given, its
            // license__report_definition_guid column must hold a Guid, because a DBNull there
            // would make the unboxing cast throw.
            _licenseReportDefinitionGuid = reportDefinitionRow == null
                ? Guid.Empty
                : (Guid)reportDefinitionRow["license__report_definition_guid"];
        }

        /// <summary>
        /// Returns false without touching the options when they are already at CorrectVersion or
        /// when no report definition GUID is known. Otherwise it runs the whole chain and returns
        /// true, even if the stored Version matched no step and nothing changed.
        /// </summary>
        internal bool UpdatedOptions()
        {
            if ((_reportOptions.Version == CorrectVersion) ||
                _licenseReportDefinitionGuid.Equals(Guid.Empty))
            {
                return false;
            }

            // The calls must stay in this order, because each step's new version is the next
            // step's old version, so options at any listed version walk through every later step
            // in one pass. For example, Version "2012.2.0.2" matches only the call that moves it
            // to "2013.1.0.3", then the three calls after that in turn, ending at CorrectVersion.
            UpdateOptions("1", "2", OptionsUpdate_version_02);
            UpdateOptions("2", "3", OptionsUpdate_version_03);
            UpdateOptions("3", "4", OptionsUpdate_version_04);
            UpdateOptions("4", "2008.1.0.1", OptionsUpdate_2008_1_0_1);
            UpdateOptions("2008.1.0.1", "2008.1.0.2", OptionsUpdate_2008_1_0_2);
            UpdateOptions("2008.1.0.2", "2008.1.0.3", OptionsUpdate_2008_1_0_3);
            UpdateOptions("2008.1.0.3", "2008.1.0.4", OptionsUpdate_2008_1_0_4);
            UpdateOptions("2008.1.0.4", "2008.2.0.1", OptionsUpdate_2008_2_0_1);
            UpdateOptions("2008.2.0.1", "2008.2.0.2", OptionsUpdate_2008_2_0_2);
            UpdateOptions("2008.2.0.2", "2008.2.0.3", OptionsUpdate_2008_2_0_3);
            UpdateOptions("2008.2.0.3", "2009.1.0.1", OptionsUpdate_2009_1_0_1);
            UpdateOptions("2009.1.0.1", "2009.1.0.2", OptionsUpdate_2009_1_0_2);
            UpdateOptions("2009.1.0.2", "2009.2.0.1", OptionsUpdate_2009_2_0_1);
            UpdateOptions("2009.2.0.1", "2009.2.0.2", OptionsUpdate_2009_2_0_2);
            UpdateOptions("2009.2.0.2", "2009.2.0.3", OptionsUpdate_2009_2_0_3);
            UpdateOptions("2009.2.0.3", "2010.1.0.1", OptionsUpdate_2010_1_0_1);
            UpdateOptions("2010.1.0.1", "2010.1.0.2", OptionsUpdate_2010_1_0_2);
            UpdateOptions("2010.1.0.2", "2010.1.0.3", OptionsUpdate_2010_1_0_3);
            UpdateOptions("2010.1.0.3", "2011.1.0.1", OptionsUpdate_2011_1_0_1);
            UpdateOptions("2011.1.0.1", "2011.1.0.2", OptionsUpdate_2011_1_0_2);
            UpdateOptions("2011.1.0.2", "2011.1.0.3", OptionsUpdate_2011_1_0_3);
            UpdateOptions("2011.1.0.3", "2011.1.0.4", OptionsUpdate_2011_1_0_4);
            UpdateOptions("2011.1.0.4", "2012.1.0.1", OptionsUpdate_2012_1_0_1);
            UpdateOptions("2012.1.0.1", "2012.1.0.2", OptionsUpdate_2012_1_0_2);
            UpdateOptions("2012.1.0.2", "2012.1.0.3", OptionsUpdate_2012_1_0_3);
            UpdateOptions("2012.1.0.3", "2012.1.0.4", OptionsUpdate_2012_1_0_4);
            UpdateOptions("2012.1.0.4", "2012.1.0.5", OptionsUpdate_2012_1_0_5);
            UpdateOptions("2012.1.0.5", "2012.2.0.1", OptionsUpdate_2012_2_0_1);
            UpdateOptions("2012.2.0.1", "2012.2.0.2", OptionsUpdate_2012_2_0_2);
            // This step moves 2012.2.0.2 straight to 2013.1.0.3; no call handles any version
            // between them.
            UpdateOptions("2012.2.0.2", "2013.1.0.3", OptionsUpdate_2013_1_0_3);
            UpdateOptions("2013.1.0.3", "2013.1.0.4", OptionsUpdate_2013_1_0_4);
            UpdateOptions("2013.1.0.4", "2013.1.0.5", OptionsUpdate_2013_1_0_5);
            // A new step must be chained after this call, with this call's new version as its old
            // one, and CorrectVersion raised to match. Otherwise the early return in
            // UpdatedOptions, which compares against CorrectVersion, would skip it.
            UpdateOptions("2013.1.0.5", CorrectVersion, OptionsUpdate_2014_2_0_1);

            return true;
        }

        /// <summary>
        /// Runs one step only when the stored Version equals oldVersion. The update runs before the
        /// version is stamped, so if it throws, Version stays at oldVersion and the later steps in
        /// the chain no longer match.
        /// </summary>
        private void UpdateOptions(string oldVersion, string newVersion, Action optionsUpdate)
        {
            if (_reportOptions.Version != oldVersion)
            {
                return;
            }

            optionsUpdate();
            _reportOptions.Version = newVersion;
        }

        /// <summary>
        /// For Billing Worksheet, rewrites one exact detail group SortOn. For Production Analysis,
        /// moves group formulas and filters from sheet entry links to the posted production and
        /// billing ones.
        /// </summary>
        private void OptionsUpdate_version_02()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.BillingWorksheetGuid))
            {
                ReplaceSortOnExactly(0,
                    "[Billing Worksheet Engagement Template ID(Billing Worksheet)]",
                    "[Billing Worksheet Engagement ID(Billing Worksheet)]");
                return;
            }

            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ProductionAnalysisGuid))
            {
                UpdatedProductionReportsForClientFamily();
            }
        }

        private void OptionsUpdate_version_03()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.WorkInProcessSummaryGuid))
            {
                UpdatedProductionReportsForClientFamily();
            }
        }

        /// <summary>
        /// For Invoice Journal, moves the current detail grouping into a new report group and
        /// regroups the detail by billing decision sheet entry, sorted by entry date ascending.
        /// </summary>
        private void OptionsUpdate_version_04()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.InvoiceJournalGuid))
            {
                // reportGroup refers to the detail group object itself (ReportGroup must be a
                // class, since foreach loops below assign to its properties), so the edits below
                // change the detail group.
                var reportGroup = _reportOptions.DetailGroup;

                // The new group takes the detail group's GroupBy and SortOn before they are
                // overwritten below, so this call must come first.
                _reportOptions.AddReportGroup(reportGroup.GroupBy, reportGroup.SortOn);
                // Index 3 is the fourth group, so this expects the add above to have appended it
                // after exactly three existing groups. The old detail sort direction is carried
                // over to the new group.
                _reportOptions.ReportGroups[3].SortDirection = reportGroup.SortDirection;

                _reportOptions.DetailGroupForSubReport = "SubReport_Detail";
                reportGroup.GroupBy =
                    "[Key(Billing Decision Sheet Entry(Billing Decision))]";
                reportGroup.SortOn =
                    "[Sheet Entry Entry Date(Billing Decision Sheet Entry(Billing Decision))]";
                reportGroup.SortDirection = DataEnumerations.SortDirection.Ascending;
            }
        }

        /// <summary>
        /// For Billing Worksheet, changes the detail units sort, then renames the engagement and
        /// project ID sorts on group levels 4 and up.
        /// </summary>
        private void OptionsUpdate_2008_1_0_1()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.BillingWorksheetGuid))
            {
                ReplaceSortOnExactly(0,
                    "[Billing Worksheet Units(Billing Worksheet)]",
                    "[Billing Worksheet live open units(Billing Worksheet)]");

                // Levels run from 4 to ReportGroups.Count inclusive because GetReportGroup maps
                // level i to ReportGroups[i - 1]. With 5 groups this visits ReportGroups[3] and
                // ReportGroups[4]; with 3 or fewer groups the body never runs.
                for (int i = 4; i <= _reportOptions.ReportGroups.Count; i++)
                {
                    ReplaceSortOnExactly(i,
                        "[ID(Billing Worksheet Engagement(Billing Worksheet))]",
                        "[Billing Worksheet engagement id(Billing Worksheet)]");

                    ReplaceSortOnExactly(i,
                        "[ID(Billing Worksheet Project(Billing Worksheet))]",
                        "[Billing Worksheet project id(Billing Worksheet)]");
                }
            }
        }

        /// <summary>
        /// Collapses the repeat-data custom options into a single boolean FullPageOfTheSameLabel
        /// option.
        /// </summary>
        private void OptionsUpdate_2008_1_0_2()
        {
            foreach (UserCustomOption customOption in _reportOptions.CustomOptions)
            {
                if (customOption.Name == "RepeatData_x_20" ||
                    customOption.Name == "RepeatData_x_30")
                {
                    // The whole custom option collection is replaced, so every other custom option
                    // is dropped. Only the value of the first matching option survives, as
                    // FullPageOfTheSameLabel.
                    _reportOptions.CustomOptions = new UserCustomOptionsCollection();
                    _reportOptions.AddCustomOption("FullPageOfTheSameLabel", customOption.ValueAsBoolean);
                    // Returning at once ends the loop at the first match, so the new option is
                    // added only once and no further items of the old collection are read.
                    return;
                }
            }
        }

        /// <summary>
        /// For Billed Tax Summary with exactly one report group, grows it to three groups and fills
        /// the third with the client office, then regroups the detail by taxing authority. The
        /// count check keeps options that already have more groups from gaining two more.
        /// </summary>
        private void OptionsUpdate_2008_1_0_3()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.BilledTaxSummaryGuid) &&
                _reportOptions.ReportGroups.Count == 1)
            {
                _reportOptions.AddBlankReportGroup();
                _reportOptions.AddBlankReportGroup(); // will become 3rd updated grouping

                const string newSortOn = "[ID(Client Office(Sheet Entry Client(Billing Decision Sheet Entry(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority)))))]";
                // Strips the leading "[ID(" (4 characters) and the trailing ")]" (2 characters) to
                // get the inner link path. For example, "[ID(X)]" has length 7, so this gives
                // Substring(4, 1) = "X".
                _reportOptions.ReportGroups[2].GroupBy = newSortOn.Substring(4, newSortOn.Length - 4 - 2);
                _reportOptions.ReportGroups[2].SortOn = newSortOn;

                const string newDetailGroupBy = "Billing Decision Taxing Authority taxing authority(Billing Decision Taxing Authority)";
                const string newDetailSortOn = "[Description(Billing Decision Taxing Authority taxing authority(Billing Decision Taxing Authority))]";
                _reportOptions.DetailGroup.GroupBy = newDetailGroupBy;
                _reportOptions.DetailGroup.SortOn = newDetailSortOn;
            }
        }

        /// <summary>
        /// For Billing Worksheet, rewrites the exact SortOn of group level 3, which is
        /// ReportGroups[2]; old and new text differ only in their spacing.
        /// </summary>
        private void OptionsUpdate_2008_1_0_4()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.BillingWorksheetGuid))
            {
                ReplaceSortOnExactly(3,
                    "[Billing Worksheet Client Description(Billing Worksheet)]",
                    "[Billing Worksheet Client  Description(Billing Worksheet)]");
            }
        }

        /// <summary>
        /// Applies to every report: the filter data set is replaced by the result of clearing its
        /// permanent system filter records.
        /// </summary>
        private void OptionsUpdate_2008_2_0_1()
        {
            _reportOptions.FilterDataSet = UserReportOptions.ClearPermanentSystemFilterRecords(
                _reportOptions.FilterDataSet);
        }

        private void OptionsUpdate_2008_2_0_2()
        {
            if (TableModules.ReportDefinition.GotDetailLine2_2008_2_0_2(_licenseReportDefinitionGuid))
            {
                _reportOptions.DefaultDetailLine2FromDetailLine1(FirmSettings);
            }
        }

        /// <summary>
        /// For Billing Worksheet, builds the default date ranges, then adds the visible-detail flag
        /// as a further sort key on group level 3 (ReportGroups[2]).
        /// </summary>
        private void OptionsUpdate_2008_2_0_3()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.BillingWorksheetGuid))
            {
                _reportOptions.BuildBillingWorksheetDefaultDateRanges(FirmSettings);
                // SortOn can hold several bracketed formulas joined by "##", as later steps also
                // show; appending keeps the existing keys first. The key is added unconditionally,
                // so this relies on the version chain running it only once.
                _reportOptions.ReportGroups[2].SortOn += "##[Billing Worksheet Is Visible Detail(Billing Worksheet)]";
            }
        }

        /// <summary>
        /// Bases the four project reports' detail line on Project, then gives any report that has a
        /// detail line basis but no date range basis the project current due date.
        /// </summary>
        private void OptionsUpdate_2009_1_0_1()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ProjectBudgetToActualGuid) ||
                _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ProjectListingGuid) ||
                _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ProjectTrackingGuid) ||
                _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.RoutingSheetGuid))
            {
                _reportOptions.DetailLineBasedOn = "Project";
            }

            // This check is not limited to the four reports above: any report with a non-empty
            // DetailLineBasedOn and a DateRangeBasedOn of None is changed.
            if (_reportOptions.DetailLineBasedOn.Length > 0 &&
                _reportOptions.DetailLine1.DateRangeBasedOn == DataEnumerations.DateRangeBasedOn.None)
            {
                _reportOptions.DetailLine1.DateRangeBasedOn = DataEnumerations.DateRangeBasedOn.ProjectCurrentDueDate;
            }
        }

        /// <summary>
        /// Converts staff-based groupings to assigned staff ID list formulas, with each report
        /// using its own link path to the project or task. Project Template List instead only
        /// renames its assigned and responsible sorts: unbracketed text is matched on level 1 and
        /// bracketed text on the detail group.
        /// </summary>
        private void OptionsUpdate_2009_1_0_2()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ProjectTemplateListGuid))
            {
                ReplaceSortOnExactly(1,
                    "Translate Terms(Project Template Assigned(Project Template))",
                    "[Project Template Assigned(Project Template)]");

                ReplaceSortOnExactly(1,
                    "Translate Terms(Project Template Responsible(Project Template))",
                    "[Project Template Responsible(Project Template)]");

                ReplaceSortOnExactly(0,
                    "[Translate Terms(Project Template Assigned(Project Template))]",
                    "[Project Template Assigned(Project Template)]");

                ReplaceSortOnExactly(0,
                    "[Translate Terms(Project Template Responsible(Project Template))]",
                    "[Project Template Responsible(Project Template)]");
            }
            else if (
                _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ProjectBudgetToActualGuid) ||
                _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ProjectListingGuid) ||
                _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ProjectTrackingGuid) ||
                _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.RoutingSheetGuid))
            {
                // Covers report groups only (updateDetail false). For some of these reports, the
                // detail group sort is handled by the exact replacements that follow.
                UpdateGroupsForAssigned(
                    "Project Assigned  Staff(Project)",
                    "[Project assigned staff id list(Project)]",
                    false);

                if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ProjectBudgetToActualGuid) ||
                    _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ProjectListingGuid))
                {
                    ReplaceSortOnExactly(0,
                        "[ID(Project Assigned  Staff(Project))]",
                        "[Project assigned staff id list(Project)]");
                }
                else if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.RoutingSheetGuid))
                {
                    ReplaceSortOnExactly(0,
                        "[Description(Task Staff(Task))]",
                        "[Task assigned staff id list(Task)]");
                }
            }
            else if (
                _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.TaskBudgetToActualGuid) ||
                _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.TaskTrackingGuid))
            {
                // Project staff and task staff groupings are both converted on report groups. The
                // detail group changes only through the exact task staff ID sort replaced at the
                // end of this branch.
                UpdateGroupsForAssigned(
                    "Project Assigned  Staff(Task project(Task))",
                    "[Project assigned staff id list(Task project(Task))]",
                    false);

                UpdateGroupsForAssigned(
                    "Project Assigned  Staff(Task project(Task))",
                    "[Project assigned staff id list(Task project(Task))]",
                    false);

                UpdateGroupsForAssigned(
                    "Task staff(Task)",
                    "[Task assigned staff id list(Task)]",
                    false);

                UpdateGroupsForAssigned(
                    "Task staff(Task)",
                    "[Task assigned staff id list(Task)]",
                    false);

                ReplaceSortOnExactly(0,
                    "[ID(Task staff(Task))]",
                    "[Task assigned staff id list(Task)]");
            }
            else if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.BilledTaxSummaryGuid))
            {
                UpdateGroupsForAssigned(
                    "Project Assigned  Staff(Sheet Entry Project(Billing Decision Sheet Entry(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority))))",
                    "[Project assigned staff id list(Sheet Entry Project(Billing Decision Sheet Entry(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority))))]",
                    false);
            }
            else if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.BillingAnalysisGuid))
            {
                // Billing Analysis also converts the detail group, as the production reports
                // further down do.
                UpdateGroupsForAssigned(
                    "Project Assigned  Staff(Sheet Entry Project(Billing Decision Sheet Entry(Billing Decision)))",
                    "[Project assigned staff id list(Sheet Entry Project(Billing Decision Sheet Entry(Billing Decision)))]",
                    true);
            }
            else if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.BillingWorksheetGuid))
            {
                UpdateGroupsForAssigned(
                    "Billing Worksheet Project  Assigned  Staff(Billing Worksheet)",
                    "[Project assigned staff id list(Billing Worksheet Project(Billing Worksheet))]",
                    false);
            }
            else if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ProductionAnalysisGuid) ||
                     _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.WorkInProcessSummaryGuid))
            {
                UpdateGroupsForAssigned(
                    "Project Assigned  Staff(Production And Billing Posted sheet entry  project(Production And Billing Posted))",
                    "[Project assigned staff id list(Production And Billing Posted sheet entry  project(Production And Billing Posted))]",
                    true);
            }
            else if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.TimeExpenseListingGuid) ||
                     _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.TimeExpenseJournalGuid))
            {
                UpdateGroupsForAssigned(
                    "Project Assigned  Staff(Sheet Entry Project(Sheet Entry))",
                    "[Project assigned staff id list(Sheet Entry Project(Sheet Entry))]",
                    false);
            }
        }

        /// <summary>
        /// Removes the doubled parentheses from two detail sorts, then switches priority and
        /// tracking sorts from ID to Description.
        /// </summary>
        private void OptionsUpdate_2009_2_0_1()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ProjectTemplateListGuid))
            {
                ReplaceSortOnExactly(0,
                    "[Description((Project Template engagement template(Project Template))]",
                    "[Description(Project Template engagement template(Project Template))]");

                UpdateGroupsForPriorityTracking(
                    "Project Template priority(Project Template)",
                    "Project Template tracking description(Project Template)",
                    false);
            }
            else if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.TaskBudgetToActualGuid) ||
                     _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.TaskTrackingGuid))
            {
                ReplaceSortOnExactly(0,
                    "[Description((Task tracking description(Task)))]",
                    "[Description(Task tracking description(Task))]");

                // Task reports pass an empty priority formula, so the priority replacement only
                // matches a SortOn of exactly "[ID()]"; the tracking replacement does the real
                // work.
                UpdateGroupsForPriorityTracking(
                    string.Empty,
                    "Task tracking description(Task)",
                    false);
            }

            // A second pass runs for every report that has a project link path, including those
            // handled above. For "Project" it looks for "[ID(Project Priority(Project))]" and
            // "[ID(Project Tracking Description(Project))]". The detail group is included only
            // where GotProjectDetailGroup is true.
            string projectFormula = ProjectFormula;
            if (projectFormula != null)
            {
                UpdateGroupsForPriorityTracking(
                    "Project Priority(" + projectFormula + ")",
                    "Project Tracking Description(" + projectFormula + ")",
                    GotProjectDetailGroup);
            }
        }

        /// <summary>
        /// For Project Budget To Actual and Project Listing, changes the capitalization of the
        /// engagement client description sort on the detail group.
        /// </summary>
        private void OptionsUpdate_2009_2_0_2()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ProjectBudgetToActualGuid) ||
                _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ProjectListingGuid))
            {
                ReplaceSortOnExactly(0,
                    "[Description(Engagement Client(Project Engagement(Project)))]",
                    "[Description(Engagement client(Project engagement(Project)))]");
            }
        }

        /// <summary>
        /// For Billing Worksheet levels 4 and up, repoints the entry date in both GroupBy and
        /// SortOn to the sheet entry's entry date, wherever GroupBy contains the old text.
        /// </summary>
        private void OptionsUpdate_2009_2_0_3()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.BillingWorksheetGuid))
            {
                for (int i = 4; i <= _reportOptions.ReportGroups.Count; i++)
                {
                    ReplaceGroupBySortOn(GetReportGroup(i),
                        "Billing Worksheet Entry Date(Billing Worksheet)",
                        "Sheet Entry Entry Date(Billing Worksheet sheet entry(Billing Worksheet))");
                }
            }
        }

        /// <summary>
        /// For Billing Worksheet, lowercases the engagement ID detail sort. On levels 4 and up, it
        /// adds the project key after project ID or project description sorts.
        /// </summary>
        private void OptionsUpdate_2010_1_0_1()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.BillingWorksheetGuid))
            {
                ReplaceSortOnExactly(0,
                    "[Billing Worksheet Engagement ID(Billing Worksheet)]",
                    "[Billing Worksheet engagement id(Billing Worksheet)]");

                for (int i = 4; i <= _reportOptions.ReportGroups.Count; i++)
                {
                    // The "##" joins the project key on as a second sort key behind the existing
                    // one.
                    ReplaceSortOnExactly(i,
                        "[Billing Worksheet project id(Billing Worksheet)]",
                        "[Billing Worksheet project id(Billing Worksheet)]##[Key(Billing Worksheet Project(Billing Worksheet))]");

                    ReplaceSortOnExactly(i,
                        "[Description(Billing Worksheet Project(Billing Worksheet))]",
                        "[Description(Billing Worksheet Project(Billing Worksheet))]##[Key(Billing Worksheet Project(Billing Worksheet))]");
                }
            }
        }

        /// <summary>
        /// Service Charge Journal's detail is regrouped by ledger entry key and sorted by amount;
        /// Invoice Journal's detail is sorted by billing decision WIP units.
        /// </summary>
        private void OptionsUpdate_2010_1_0_2()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ServiceChargeJournalGuid))
            {
                _reportOptions.DetailGroup.GroupBy = "[Key(Ledger Entry)]";
                ReplaceSortOnExactly(0,
                    "[Key(Client Service Charge(Ledger Entry Client(Ledger Entry)))]",
                    "[Ledger Entry amount(Ledger Entry)]");
            }
            else if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.InvoiceJournalGuid))
            {
                ReplaceSortOnExactly(0,
                    "[Sheet Entry Units(Billing Decision Sheet Entry(Billing Decision))]",
                    "[Billing Decision WIP Units(Billing Decision)]");
            }
        }

        /// <summary>
        /// For Client Engagement List, converts one filter type and the listed base type IDs
        /// throughout the filter data set.
        /// </summary>
        private void OptionsUpdate_2010_1_0_3()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ClientEngagementListGuid))
            {
                var filterTypeIds = new System.Collections.Generic.Dictionary<int,int>{
                    { 110, 45 }, // Client ID          --> FormulaType
                    { 112, 105 }, // Client Address 1   --> FormulaType
                    { 113, 106 }, // Client Address 2   --> FormulaType
                    { 114, 108 }, // Client City        --> FormulaType
                    { 115, 109 }, // Client State       --> FormulaType
                    { 116, 107 }, // Client Postal Code --> FormulaType
                    { 181, 176 }, // Client Keyword     --> FormulaType
                    { 255, 256 }, // Assigned Staff Keyword
                    { 258, 259 }, // Client Authority's Client Status
                    { 261, 262 }, // Client Authority
                    { 264, 265 }, // Client Authority's Authorizing Staff
                    { 266, 267 }, // Client Billing's Client Status
                    { 269, 270 }, // Billing Staff
                    { 272, 273 }, // Client Billing's Billing Code
                    { 275, 276 }, // Client Billing's Client Rate Table
                    { 278, 279 }, // Engagement Client Status
                    { 281, 282 }, // Responsible Staff's Keyword
                    { 284, 285 }, // Responsible Staff's Assigned Office
                    { 287, 288 }, // Responsible Staff's Billing Staff
                    { 290, 291 }, // Assigned Staff's Status
                    { 293, 294 }  // Responsible Staff's Status
                };
                // Every filter, subfilter or base type row whose type is 21 becomes 5. Filter
                // lines whose base type is a key in the table take its value, and base types not
                // listed are left alone.
                ConvertFilterType(_reportOptions.FilterDataSet, 21, 5, filterTypeIds);
            }
        }

        /// <summary>
        /// For Staff Benefits Summary, regroups and sorts the detail by the staff benefit's
        /// benefit.
        /// </summary>
        private void OptionsUpdate_2011_1_0_1()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.StaffBenefitsSummaryGuid))
            {
                _reportOptions.DetailGroup.GroupBy = "Staff Benefit benefit(Staff Benefit)";
                _reportOptions.DetailGroup.SortOn = "[Description(Staff Benefit benefit(Staff Benefit))]";
            }
        }

        /// <summary>
        /// Runs only when the detail group is grouped by Client. It converts the first detail
        /// SortOn that matches one of each report's known totals into an aggregate sum formula at
        /// amount index 0.
        /// </summary>
        private void OptionsUpdate_2011_1_0_2()
        {
            if (_reportOptions.DetailGroup.GroupBy != "Client")
            {
                return;
            }

            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.AccountsReceivableSummaryGuid))
            {
                var oldSortOnList = new System.Collections.Generic.List<string> {
                    "[AR Activity Adjustments(Key(Client), Detail Line Date From(1), Detail Line Date To(1))]",
                    "[AR Aging(Key(Client), Minimum Date, Add Days(Detail Line Date From(1), -1))]",
                    "[AR Aging(Key(Client), Minimum Date, Detail Line Date To(1))]",
                    "[AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), INV)]",
                    "[AR Activity Negated(Key(Client), Detail Line Date From(1), Detail Line Date To(1), REC)]",
                    "[AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), SC)]"
                };
                OptionsUpdate_2011_1_0_2_ReplaceGalsaVeltailSortOn(oldSortOnList);
            }
            else if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.CollectionSummaryGuid))
            {
                // Collection Summary first tries the average-days ratio; only if that exact SortOn
                // is absent does it try the amount list below.
                var oldSortOn1 = "[Client Collection Collect Day Count(Client, Detail Line Date From(1), Detail Line Date To(1)) / (1.0 * Client Collection Applied Count(Client, Detail Line Date From(1), Detail Line Date To(1)))]";
                var newSortOn1 = AggregateFunctionVariable.DetailRatioOfIntegerSums(
                    "Client Collection Collect Day Count(Client, Detail Line Date From(1), Detail Line Date To(1))",
                    "Client Collection Applied Count(Client, Detail Line Date From(1), Detail Line Date To(1))",
                    0);
                // ReplaceSortOnExactly returns true only when it changed the SortOn, which is what
                // lets this branch fall back.
                if (!ReplaceSortOnExactly(_reportOptions.DetailGroup, oldSortOn1, newSortOn1))
                {
                    var oldSortOnList = new System.Collections.Generic.List<string> {
                        "[Client Collection Applied Debit Memo Amount(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                        "[Client Collection Applied Invoice Amount(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                        "[Client Collection Applied Service Charge Amount(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                        "[Client Collection Collected Amount(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                        "[Client Collection Unapplied Amount(Client, Detail Line Date From(1), Detail Line Date To(1))]"
                    };
                    OptionsUpdate_2011_1_0_2_ReplaceGalsaVeltailSortOn(oldSortOnList);
                }
            }
            else if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.PeriodReconciliationGuid))
            {
                var oldSortOnList = new System.Collections.Generic.List<string> {
                    "[AR Aging(Key(Client), Minimum Date, Add Days(Detail Line Date From(1), -1))]",
                    "[AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), CCR)]",
                    "[AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), CM)]",
                    "[AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), DM)]",
                    "[AR Aging(Key(Client), Minimum Date, Detail Line Date To(1))]",
                    "[AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), INV)]",
                    "[AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), NSF)]",
                    "[AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), REC)]",
                    "[AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), SC)]",
                    "[AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), WO)]",
                    "[Client WIP Discount(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                    "[Client WIP Progress(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                    "[Client WIP Sales Tax(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                    "[Client WIP Service Tax(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                    "[Client WIP Surcharge(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                    "[Client WIP Standard(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                    "[Client WIP Billed(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                    "[Client WIP Progress Plus Billed(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                    "[Client WIP Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                    "[Client WIP Total Invoiced(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                    "[Client WIP Aging(Client, Minimum Date, Add Days(Detail Line Date From(1), -1))]",
                    "[Client WIP Produced(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                    "[Client WIP Aging(Client, Minimum Date, Detail Line Date To(1))]"
                };
                OptionsUpdate_2011_1_0_2_ReplaceGalsaVeltailSortOn(oldSortOnList);
            }
        }

        /// <summary>
        /// Each old SortOn is stripped of its brackets and passed to
        /// AggregateFunctionVariable.FormatSum with amount index 0. The detail group has one
        /// SortOn, so at most one entry can match, and the loop stops at the first that does.
        /// </summary>
        private void OptionsUpdate_2011_1_0_2_ReplaceGalsaVeltailSortOn(
            System.Collections.Generic.List<string> oldSortOnList)
        {
            const int amountIndex = 0;

            ReportGroup reportGroup = _reportOptions.DetailGroup;
            foreach (string oldSortOn in oldSortOnList)
            {
                var oldTotalFormula = PracticeFormulaUtility.StripBrackets(oldSortOn);
                var newSortOn = AggregateFunctionVariable.FormatSum(oldTotalFormula, amountIndex);
                if (ReplaceSortOnExactly(reportGroup, oldSortOn, newSortOn))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// For AR Recap and Invoice Receipts Analysis, sets the formula of the
        /// IncludeAccountsReceivableDetail and IncludeReceiptsDetail custom options. Every option
        /// is checked against both names, with no early exit.
        /// </summary>
        private void OptionsUpdate_2011_1_0_3()
        {
            // The local names only one of the two report checks below; nothing else reads it.
            bool installingAccountsReceivableRecapOverride =
                _licenseReportDefinitionGuid.Equals(
                    TableModules.ReportDefinition.AccountsReceivableRecapGuid);

            if (installingAccountsReceivableRecapOverride ||
                _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.InvoiceReceiptsAnalysisGuid))
            {
                foreach (UserCustomOption customOption in _reportOptions.CustomOptions)
                {
                    if (customOption.Name == "IncludeAccountsReceivableDetail")
                    {
                        // The formula lists three bracketed formulas separated by a single "#",
                        // unlike the "##" used between group SortOn keys.
                        customOption.Formula = "[Ledger Entry entry date(Accounts Receivable Detail ledger entry(Accounts Receivable Detail))]#[Ledger Entry Description(Accounts Receivable Detail ledger entry(Accounts Receivable Detail))]#[Key(Accounts Receivable Detail ledger entry(Accounts Receivable Detail))]";
                    }
                    else if (customOption.Name == "IncludeReceiptsDetail")
                    {
                        customOption.Formula = "[Ledger Entry entry date(Billing Decision Collection collection source  ledger entry(Billing Decision Collection))]#[Ledger Entry Description(Billing Decision Collection collection source  ledger entry(Billing Decision Collection))]#[Key(Billing Decision Collection collection source  ledger entry(Billing Decision Collection))]";
                    }
                }
            }
        }

        /// <summary>
        /// Sets the level argument of aggregate sum sorts on the detail group: level 4 for AR
        /// Summary and Collection Summary, level 2 for Period Reconciliation.
        /// </summary>
        private void OptionsUpdate_2011_1_0_4()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.AccountsReceivableSummaryGuid))
            {
                OptionsUpdate_2011_1_0_4_ReplaceGalsaVeltailSortOn(4);
            }
            else if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.CollectionSummaryGuid))
            {
                // Collection Summary's ratio sort is moved to level 4 by building both old and new
                // strings through the same helper rather than by text replacement. If the ratio is
                // not the current SortOn, the plain sum replacement runs instead.
                var oldSortOn1 =
                    AggregateFunctionVariable.DetailRatioOfIntegerSums(
                        "Client Collection Collect Day Count(Client, Detail Line Date From(1), Detail Line Date To(1))",
                        "Client Collection Applied Count(Client, Detail Line Date From(1), Detail Line Date To(1))",
                        0);
                var newSortOn1 =
                    AggregateFunctionVariable.DetailRatioOfIntegerSums(
                        "Client Collection Collect Day Count(Client, Detail Line Date From(1), Detail Line Date To(1))",
                        "Client Collection Applied Count(Client, Detail Line Date From(1), Detail Line Date To(1))",
                        4);

                if (!(ReplaceSortOnExactly(_reportOptions.DetailGroup, oldSortOn1, newSortOn1)))
                {
                    OptionsUpdate_2011_1_0_4_ReplaceGalsaVeltailSortOn(4);
                }
            }
            else if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.PeriodReconciliationGuid))
            {
                OptionsUpdate_2011_1_0_4_ReplaceGalsaVeltailSortOn(2);
            }
        }

        /// <summary>
        /// Acts only when the detail SortOn starts with "[Aggregate Function(Sum, ", and then
        /// replaces every ", 0)]" in it. For example, "[Aggregate Function(Sum, X, 0)]" with level
        /// 4 becomes "[Aggregate Function(Sum, X, 4)]"; any other SortOn is left unchanged.
        /// </summary>
        private void OptionsUpdate_2011_1_0_4_ReplaceGalsaVeltailSortOn(int groupLevel)
        {
            ReportGroup reportGroup = _reportOptions.DetailGroup;

            if (StringOrdinal.StartsWith(reportGroup.SortOn, "[Aggregate Function(Sum, "))
            {
                reportGroup.SortOn = reportGroup.SortOn.Replace(
                    ", 0)]",
                    InvariantCulture.Format(", {0})]", groupLevel));
            }
        }

        /// <summary>
        /// Replaces priority groupings with their sortable formula. Project Template List converts
        /// report groups and the detail SortOn. The schedule item reports pass null, so only their
        /// detail SortOn (level 0) changes. Other reports use their project link path.
        /// </summary>
        private void OptionsUpdate_2012_1_0_1()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ProjectTemplateListGuid))
            {
                UpdateGroupForPriority(
                    "Project Template priority(Project Template)",
                    "Priority sort(Project Template priority(Project Template))",
                    false, 0);
            }
            else if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ScheduleItemDetailGuid) ||
                     _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ScheduleItemListGuid))
            {
                UpdateGroupForPriority(
                    "Schedule Item priority(Schedule Item)",
                    "Priority sort(Schedule Item priority(Schedule Item))",
                    null, 0);
            }
            else
            {
                string projectFormula = ProjectFormula;
                if (projectFormula != null)
                {
                    // firstGroupLevel stays null for link paths other than "Project", which makes
                    // UpdateGroupForPriority skip its exact SortOn replacement.
                    int? firstGroupLevel = null;
                    if (projectFormula == "Project")
                    {
                        // The tracking description fix and the priority SortOn fix target level 3
                        // for Routing Sheet and level 0, the detail group, for the other
                        // Project-based reports.
                        firstGroupLevel = _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.RoutingSheetGuid) ? 3 : 0;
                        ReplaceSortOnExactly(firstGroupLevel.Value,
                            "[Description(Tracking Description(Project))]",
                            "[Description(Project tracking description(Project))]");
                    }

                    string priorityFormula = "Project Priority(" + projectFormula + ")";
                    // The sort formula has a non-breaking space followed by a normal space, as in
                    // "Project priority" + NBSP + " sort(Project)". Exact matches against it
                    // elsewhere must reproduce both characters.
                    string sortFormula = "Project priority" + StringOrdinal.NonBreakingSpace + " sort(" + projectFormula + ")";
                    UpdateGroupForPriority(
                        priorityFormula,
                        sortFormula,
                        GotProjectDetailGroup,
                        firstGroupLevel);
                }
            }
        }

        private void OptionsUpdate_2012_1_0_2()
        {
            if (_reportOptions.DetailLine1 == null)
            {
                return;
            }

            // FirmSettings is resolved from the service container on each access, so it is read
            // once here and shared by both detail lines.
            FirmSettings firmSettings = FirmSettings;
            var actualDate = _reportOptions.GetActualReportDate(firmSettings);

            if (!_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.BillingWorksheetGuid))
            {
                if (_reportOptions.DetailLine1.DateRange == DataEnumerations.DetailDateRange.None ||
                    _reportOptions.DetailLine1.DateRange == DataEnumerations.DetailDateRange.NoBalanceForward)
                {
                    _reportOptions.DetailLine1.DateRange = DataEnumerations.DetailDateRange.Custom;
                    _reportOptions.DetailLine1.SetActualDateRange(actualDate, firmSettings);
                }
            }

            if (_reportOptions.DetailLine2 != null &&
                _reportOptions.DetailLine2.DateRange == DataEnumerations.DetailDateRange.NoBalanceForward)
            {
                _reportOptions.DetailLine2.DateRange = DataEnumerations.DetailDateRange.Custom;
                _reportOptions.DetailLine2.SetActualDateRange(actualDate, firmSettings);
            }
        }

        /// <summary>
        /// For Calendar List and the schedule item reports, shortens the schedule item client link
        /// path in every report group. The schedule item reports also get an exact detail SortOn
        /// fix.
        /// </summary>
        private void OptionsUpdate_2012_1_0_3()
        {
            bool installingCalendarListOverride =
                _licenseReportDefinitionGuid.Equals(
                    TableModules.ReportDefinition.CalendarListGuid);

            if (installingCalendarListOverride ||
                _licenseReportDefinitionGuid.Equals(
                    TableModules.ReportDefinition.ScheduleItemDetailGuid) ||
                _licenseReportDefinitionGuid.Equals(
                    TableModules.ReportDefinition.ScheduleItemListGuid))
            {
                if (!installingCalendarListOverride)
                {
                    ReplaceSortOnExactly(_reportOptions.DetailGroup,
                        "[Description(Schedule Item Client client(Schedule Item Schedule Item Client(Schedule Item)))]",
                        "[Description(Schedule Item client(Schedule Item))]");
                }

                // The link path differs by report. For the schedule item reports, the old formula
                // is "Schedule Item Client client(Schedule Item Schedule Item Client(Schedule
                // Item))" and the new one is "Schedule Item client(Schedule Item)".
                string scheduleEntryFormula = installingCalendarListOverride
                    ? "Schedule Entry schedule item(Schedule Entry)" :
                    "Schedule Item";

                string oldFormula = "Schedule Item Client client(Schedule Item Schedule Item Client(" +
                    scheduleEntryFormula + "))";

                string newFormula = "Schedule Item client(" +
                    scheduleEntryFormula + ")";

                // ReplaceGroupBySortOn fires only when GroupBy contains the old path, and then
                // rewrites it in both GroupBy and SortOn. The detail group is reached separately
                // through DetailGroup, as GetReportGroup shows.
                foreach (ReportGroup group in _reportOptions.ReportGroups)
                {
                    ReplaceGroupBySortOn(group, oldFormula, newFormula);
                }
            }
        }

        /// <summary>
        /// Sets GroupBy back from the priority sort formula to a priority formula, with a lowercase
        /// "priority" in the project case. SortOn keeps the sort formula.
        /// </summary>
        private void OptionsUpdate_2012_1_0_4()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ProjectTemplateListGuid))
            {
                UpdateGroupForPriority2(
                    "Project Template priority(Project Template)",
                    "Priority sort(Project Template priority(Project Template))",
                    false);
            }
            else
            {
                string projectFormula = ProjectFormula;
                if (projectFormula != null)
                {
                    string priorityFormula = "Project priority(" + projectFormula + ")";
                    string sortFormula = "Project priority" + StringOrdinal.NonBreakingSpace + " sort(" + projectFormula + ")";
                    UpdateGroupForPriority2(
                        priorityFormula,
                        sortFormula,
                        GotProjectDetailGroup);
                }
            }
        }

        /// <summary>
        /// For Billing Worksheet level 3, lowercases the client ID sort. For the client description
        /// sort, it adds client ID as a second key ahead of the visible-detail flag.
        /// </summary>
        private void OptionsUpdate_2012_1_0_5()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.BillingWorksheetGuid))
            {
                ReplaceSortOnExactly(3,
                    "[Billing Worksheet Client ID(Billing Worksheet)]##[Billing Worksheet Is Visible Detail(Billing Worksheet)]",
                    "[Billing Worksheet client id(Billing Worksheet)]##[Billing Worksheet Is Visible Detail(Billing Worksheet)]");

                ReplaceSortOnExactly(3,
                    "[Billing Worksheet Client" + StringOrdinal.NonBreakingSpace + " Description(Billing Worksheet)]##[Billing Worksheet Is Visible Detail(Billing Worksheet)]",
                    "[Billing Worksheet client" + StringOrdinal.NonBreakingSpace + " description(Billing Worksheet)]##[Billing Worksheet client id(Billing Worksheet)]##[Billing Worksheet Is Visible Detail(Billing Worksheet)]");
            }
        }

        /// <summary>
        /// For the CPE course reports, repoints education course fields to the matching schedule
        /// item fields. The keys are formula prefixes ending in an open parenthesis and are matched
        /// as substrings, so whatever follows them is kept.
        /// </summary>
        private void OptionsUpdate_2012_2_0_1()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.CPECourseCostAnalysisGuid))
            {
                var mapping = new System.Collections.Generic.Dictionary<string, string>
                {
                    {
                        "Education Course education delivery format(Staff Education Cost education course(",
                        "Schedule Item education delivery format(Staff Education Cost schedule item("
                    },
                    {
                        "Education Course education sponsor(Staff Education Cost education course(",
                        "Schedule Item education sponsor(Staff Education Cost schedule item(" },
                    {
                        "Education Course location(Staff Education Cost education course(",
                        "Schedule Item location(Staff Education Cost schedule item("
                    },
                    {
                        "Education Course cost(Staff Education Cost education course(",
                        "Schedule Item cost(Staff Education Cost schedule item("
                    }
                };
                // Passed as detailGroupBy, so the detail group's SortOn changes only when its
                // GroupBy is exactly this link formula.
                string sortOnLinkFormula = "Staff Education Cost schedule item(Staff Education Cost)";

                UpdateGroups(mapping, sortOnLinkFormula);
            }
            else if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.CPECourseCreditListGuid))
            {
                var mapping = new System.Collections.Generic.Dictionary<string, string>
                {
                    {
                        "Education Course education delivery format(Staff Education Credit education course(",
                        "Schedule Item education delivery format(Staff Education Credit schedule item("
                    },
                    {
                        "Education Course education sponsor(Staff Education Credit education course(",
                        "Schedule Item education sponsor(Staff Education Credit schedule item("
                    },
                    {
                        "Education Course location(Staff Education Credit education course(",
                        "Schedule Item location(Staff Education Credit schedule item("
                    }
                };
                string sortOnLinkFormula = "Staff Education Credit schedule item(Staff Education Credit)";

                UpdateGroups(mapping, sortOnLinkFormula);
            }
        }

        /// <summary>
        /// For Calendar List groups whose GroupBy starts with "Week of  [Date Format(Week Begin
        /// Date(", swaps the leading literal for a string resource token.
        /// </summary>
        private void OptionsUpdate_2012_2_0_2()
        {
            if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.CalendarListGuid))
            {
                foreach (ReportGroup reportGroup in _reportOptions.ReportGroups)
                {
                    if (StringOrdinal.StartsWith(reportGroup.GroupBy, "Week of  [Date Format(Week Begin Date("))
                    {
                        // Substring(7) drops exactly "Week of" (seven characters) and keeps the
                        // two spaces and the rest, so the result starts
                        // "<VariableStrings.OptionRange_WeekOf>  [Date Format(".
                        reportGroup.GroupBy = "<VariableStrings.OptionRange_WeekOf>" + reportGroup.GroupBy.Substring(7);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces quoted date format patterns inside Date Format groupings with output format
        /// names. Calendar List gets three specific mappings. Every report then has "MMMM d, yyyy"
        /// changed to the interim name YearLongMonthNameDay.
        /// </summary>
        private void OptionsUpdate_2013_1_0_3()
        {
            foreach (ReportGroup reportGroup in _reportOptions.ReportGroups)
            {
                if (StringOrdinal.Contains(reportGroup.GroupBy, "Date Format("))
                {
                    if (_licenseReportDefinitionGuid.Equals(
                        TableModules.ReportDefinition.CalendarListGuid))
                    {
                        // Enum ToString gives the member name, so the group text holds names such
                        // as RegionalMonthDay instead of the quoted patterns. The patterns are
                        // matched including their quotes and doubled spaces.
                        reportGroup.GroupBy = reportGroup.GroupBy
                            .Replace("\"dddd,  M/d\"", DataEnumerations
                                    .OutputFormatDate.RegionalMonthDayLongDayName.ToString())
                            .Replace("\"M/d\"", DataEnumerations
                                    .OutputFormatDate.RegionalMonthDay.ToString())
                            .Replace("\"MMMM  yyyy\"", DataEnumerations
                                    .OutputFormatDate.RegionalYearLongMonthName.ToString());
                    }
                    reportGroup.GroupBy = reportGroup.GroupBy
                        .Replace("\"MMMM d, yyyy\"", "YearLongMonthNameDay");
                }
            }
        }

        /// <summary>
        /// Turns the interim YearLongMonthNameDay from the previous step into the
        /// RegionalYearLongMonthNameDay member name, so these two steps only work in this order.
        /// </summary>
        private void OptionsUpdate_2013_1_0_4()
        {
            foreach (ReportGroup reportGroup in _reportOptions.ReportGroups)
            {
                if (StringOrdinal.Contains(reportGroup.GroupBy, "Date Format("))
                {
                    reportGroup.GroupBy = reportGroup.GroupBy
                        .Replace("YearLongMonthNameDay", 
                        DataEnumerations.OutputFormatDate.RegionalYearLongMonthNameDay.ToString());
                }
            }
        }

        /// <summary>
        /// For AR Applications, maps the first LedgerEntryDebitCredit option's value to a name:
        /// "Debit items" becomes DebitItems, and any other value becomes CreditItems.
        /// </summary>
        private void OptionsUpdate_2013_1_0_5()
        {
            if (_licenseReportDefinitionGuid.Equals(
                TableModules.ReportDefinition.AccountsReceivableApplicationsGuid))
            {
                foreach (UserCustomOption customOption in _reportOptions.CustomOptions)
                {
                    if (customOption.Name == "LedgerEntryDebitCredit")
                    {
                        // The value is set through SetValue, and the break stops at the first
                        // option with this name.
                        customOption.SetValue(customOption.Value == "Debit items"
                                                  ? "DebitItems"
                                                  : "CreditItems");
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// For Billed Tax Summary, replaces the detail sort's bill amount minus discount plus
        /// surcharge expression with the single taxable amount formula.
        /// </summary>
        private void OptionsUpdate_2014_2_0_1()
        {
            if (_licenseReportDefinitionGuid.Equals(
                TableModules.ReportDefinition.BilledTaxSummaryGuid))
            {
                var oldSortOn = "$[Billing Decision bill amount(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority)) - Billing Decision discount(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority)) + Billing Decision surcharge(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority))]";

                var newSortOn = "$[Billing Decision Taxable Amount(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority))]";

                ReplaceSortOnExactly(
                    _reportOptions.DetailGroup, oldSortOn, newSortOn);
            }
        }

        #region UpdatedProductionReportsForClientFamily

        /// <summary>
        /// Moves production reports from sheet entry link paths to the posted production and
        /// billing ones. Group formulas are updated first; then the stored filter is set to type 25
        /// and its line base type IDs are remapped through the table.
        /// </summary>
        private void UpdatedProductionReportsForClientFamily()
        {
            var mapFormulaUpdates =
                new System.Collections.Generic.Dictionary<string,string>
                {
                    { "Sheet Entry Activity(Sheet Entry)", "Production And Billing Posted sheet entry  activity(Production And Billing Posted)" },
                    { "Sheet Entry Client(Sheet Entry)", "Production And Billing Posted sheet entry  client(Production And Billing Posted)" },
                    { "Sheet Entry Engagement(Sheet Entry)", "Production And Billing Posted sheet entry  engagement(Production And Billing Posted)" },
                    { "Sheet Entry Project(Sheet Entry)", "Production And Billing Posted sheet entry  project(Production And Billing Posted)" },
                    { "Sheet Entry Staff(Sheet Entry)", "Production And Billing Posted sheet entry  staff(Production And Billing Posted)" }
                };
            UpdateGroups(mapFormulaUpdates);

            // Keys are the old base type IDs and values the new ones, as the table comments label
            // them. UpdateFilters compares each filter line's base type against every key.
            var mapFilterUpdates = new System.Collections.Generic.Dictionary<int, int>
            {
                { 29, 158 }, // Production And Billing Posted sheet entry  activity --> Overall firm total
                { 30, 159 }, // Production And Billing Posted sheet entry  client --> Overall firm total
                { 31, 160 }, // Production And Billing Posted sheet entry  client  contact --> Overall firm total
                { 33, 161 }, // Production And Billing Posted sheet entry  client's client status --> Overall firm total
                { 34, 162 }, // Production And Billing Posted sheet entry  client's group mode --> Overall firm total
                { 35, 163 }, // Production And Billing Posted sheet entry  client's parent office --> Overall firm total
                { 36, 164 }, // Production And Billing Posted sheet entry  engagement --> Overall firm total
                { 37, 165 }, // Production And Billing Posted sheet entry  project --> Overall firm total
                { 155, 166 }, // Production And Billing Posted sheet entry  staff --> Overall firm total
            };
            UpdateFilters(25, mapFilterUpdates);
        }

        /// <param name="mapUpdateGroups">Each Key contains an old formula that will be replaced by its corresponding Value, which contains a new formula.</param>
        /// <param name="detailGroupBy">Provide this "GroupBy" formula when formulas only need updating in the Detail Group.</param>
        private void UpdateGroups(
            System.Collections.Generic.Dictionary<string, string> mapUpdateGroups,
            string detailGroupBy = null)
        {
            // Each report group gets at most one mapping, because UpdateReportGroupText stops at
            // the first key found in the GroupBy.
            foreach (ReportGroup reportGroup in _reportOptions.ReportGroups)
            {
                UpdateReportGroupText(reportGroup, mapUpdateGroups);
            }

            // When the detail is by firm, the detail group is left alone.
            if (_reportOptions.IsDetailByFirm())
            {
                return;
            }

            ReportGroup reportGroupDetail = _reportOptions.DetailGroup;
            // With no detailGroupBy, the detail group gets the same GroupBy and SortOn update as
            // the report groups.
            if (detailGroupBy == null)
            {
                UpdateReportGroupText(reportGroupDetail, mapUpdateGroups);
                return;
            }

            // With a detailGroupBy, only SortOn changes, only when the detail GroupBy equals it
            // exactly, and only the first mapping key found in SortOn is applied.
            if (reportGroupDetail.GroupBy == detailGroupBy)
            {
                foreach (System.Collections.Generic.KeyValuePair<string, string> map
                    in mapUpdateGroups)
                {
                    if (ReplaceSortOn(reportGroupDetail, map.Key, map.Value))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The first key found in GroupBy wins, so if a GroupBy contained several keys, the
        /// dictionary's enumeration order would decide which one is used.
        /// </summary>
        private static void UpdateReportGroupText(
            ReportGroup reportGroup,
            System.Collections.Generic.Dictionary<string, string> mapUpdateGroups)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, string> map in mapUpdateGroups)
            {
                if (ReplaceGroupBySortOn(reportGroup, map.Key, map.Value))
                {
                    break;
                }
            }
        }

        private void UpdateFilters(
            int newFilterTypeKey,
            System.Collections.Generic.Dictionary<int, int> mapUpdateFilters)
        {
            // Permanent system filter records are merged back in from the data service before the
            // filter lookup.
            UserReportOptions.MergePermanentSystemFilterRecords(
                _reportOptions.FilterDataSet, _dataService);

            // Looks up the report's own filter by FilterKey. When it is absent, nothing is
            // remapped, but the data set is still accepted below.
            FilterConfigurationDataSet.FilterRow filter =
                _reportOptions.FilterDataSet.Filter.FindByFilterID(
                    _reportOptions.FilterKey);

            if (filter != null)
            {
                // The filter's type becomes the new key. Each line whose base type ID is in the
                // map gets the mapped ID; lines with a null base type are skipped, and unmatched
                // IDs stay as they are.
                filter.FilterTypeID = newFilterTypeKey;
                foreach (FilterConfigurationDataSet.FilterLineRow filterLine
                    in filter.GetFilterLineRowsByFilterFilterLine())
                {
                    if (filterLine.IsFilterBaseTypeIDNull())
                    {
                        continue;
                    }
                    foreach (System.Collections.Generic.KeyValuePair<int, int> map in mapUpdateFilters)
                    {
                        // The first matching key wins, and the break moves on to the next line, so
                        // a remapped ID is not mapped again in the same pass.
                        if (filterLine.FilterBaseTypeID == map.Key)
                        {
                            filterLine.FilterBaseTypeID = map.Value;
                            break;
                        }
                    }
                }
            }

            // AcceptChanges commits every pending row edit in the data set, so its rows report
            // Unchanged afterwards.
            _reportOptions.FilterDataSet.AcceptChanges();
        }

        #endregion UpdatedProductionReportsForClientFamily

        #region UpdateGroupsForAssigned

        /// <summary>
        /// Runs UpdateGroupForAssigned on each report group and, when updateDetail is true, on the
        /// detail group too.
        /// </summary>
        private void UpdateGroupsForAssigned(
            string staffFormula,
            string idFormula,
            bool updateDetail)
        {
            foreach (ReportGroup reportGroup in _reportOptions.ReportGroups)
            {
                UpdateGroupForAssigned(reportGroup, staffFormula, idFormula);
            }
            if (updateDetail)
            {
                UpdateGroupForAssigned(_reportOptions.DetailGroup, staffFormula, idFormula);
            }
        }

        /// <summary>
        /// Only groups whose GroupBy is exactly staffFormula change. An ID sort sets both GroupBy
        /// and SortOn to the ID list formula. A Description sort keeps GroupBy on the ID list but
        /// sorts on the name list, so "[Project assigned staff id list(Project)]" becomes "[Project
        /// assigned staff list(Project)]". Any other SortOn leaves the group untouched.
        /// </summary>
        private static void UpdateGroupForAssigned(
            ReportGroup reportGroup,
            string staffFormula,
            string idFormula)
        {
            if (reportGroup.GroupBy != staffFormula)
            {
                return;
            }

            if (reportGroup.SortOn == "[ID(" + staffFormula + ")]")
            {
                reportGroup.GroupBy = idFormula;
                reportGroup.SortOn = idFormula;
            }
            else if (reportGroup.SortOn == "[Description(" + staffFormula + ")]")
            {
                reportGroup.GroupBy = idFormula;
                reportGroup.SortOn = idFormula.Replace("assigned staff id list", "assigned staff list");
            }
        }

        #endregion UpdateGroupsForAssigned

        #region UpdateGroupsForPriority

        /// <summary>
        /// A null updateDetail skips all report groups, false converts report groups only, and true
        /// adds the detail group. When groupLevel is given, that level's exact
        /// "[Description(priority)]" SortOn is also swapped for "[sort]".
        /// </summary>
        private void UpdateGroupForPriority(
            string priorityFormula,
            string sortFormula,
            bool? updateDetail,
            int? groupLevel)
        {
            if (updateDetail.HasValue)
            {
                foreach (ReportGroup reportGroup in _reportOptions.ReportGroups)
                {
                    UpdateGroupForPriority(reportGroup, priorityFormula, sortFormula);
                }
                if (updateDetail.Value)
                {
                    UpdateGroupForPriority(_reportOptions.DetailGroup, priorityFormula, sortFormula);
                }
            }
            if (groupLevel.HasValue)
            {
                ReplaceSortOnExactly(groupLevel.Value,
                    "[Description(" + priorityFormula + ")]",
                    "[" + sortFormula + "]");
            }
        }

        /// <summary>
        /// A group grouped exactly by the priority formula is regrouped by the sort formula and
        /// sorted on it in brackets.
        /// </summary>
        private static void UpdateGroupForPriority(
            ReportGroup reportGroup,
            string priorityFormula,
            string sortFormula)
        {
            if (reportGroup.GroupBy == priorityFormula)
            {
                reportGroup.GroupBy = sortFormula;
                reportGroup.SortOn = "[" + sortFormula + "]";
            }
        }

        /// <summary>
        /// Levels start at 0 (the detail group) when updateDetail is true and at 1 otherwise,
        /// running through ReportGroups.Count. Only GroupBy is changed.
        /// </summary>
        private void UpdateGroupForPriority2(
            string priorityFormula,
            string sortFormula,
            bool updateDetail)
        {
            for (int i = updateDetail ? 0 : 1; i <= _reportOptions.ReportGroups.Count; i++)
            {
                ReportGroup reportGroup = GetReportGroup(i);
                if (reportGroup.GroupBy == sortFormula)
                {
                    reportGroup.GroupBy = priorityFormula;
                }
            }
        }

        #endregion UpdateGroupsForPriority

        /// <summary>
        /// Uses the same level range as UpdateGroupForPriority2: 0 or 1 through ReportGroups.Count.
        /// On each level, an exact "[ID(f)]" SortOn becomes "[Description(f)]", for both the
        /// priority and the tracking formula.
        /// </summary>
        private void UpdateGroupsForPriorityTracking(
            string priorityFormula,
            string trackingFormula,
            bool updateDetail)
        {
            for (int i = updateDetail ? 0 : 1; i <= _reportOptions.ReportGroups.Count; i++)
            {
                ReplaceSortOnExactly(i,
                    "[ID(" + priorityFormula + ")]",
                    "[Description(" + priorityFormula + ")]");

                ReplaceSortOnExactly(i,
                    "[ID(" + trackingFormula + ")]",
                    "[Description(" + trackingFormula + ")]");
            }
        }

        #region Helper Methods

        /// <summary>
        /// Level 0 is the detail group and level n is ReportGroups[n - 1]. The success flag is
        /// dropped here.
        /// </summary>
        private void ReplaceSortOnExactly(int groupLevel, string oldSortOn, string newSortOn)
        {
            var group = GetReportGroup(groupLevel);
            ReplaceSortOnExactly(group, oldSortOn, newSortOn);
        }

        /// <summary>
        /// The comparison uses string ==, which is ordinal. It returns whether it replaced, which
        /// callers use to chain fallbacks or to stop loops.
        /// </summary>
        private static bool ReplaceSortOnExactly(ReportGroup reportGroup, string oldSortOn, string newSortOn)
        {
            if (reportGroup.SortOn == oldSortOn)
            {
                reportGroup.SortOn = newSortOn;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tests for a substring, then replaces every occurrence of oldFormula in SortOn; GroupBy
        /// is not touched.
        /// </summary>
        private static bool ReplaceSortOn(ReportGroup reportGroup, string oldFormula, string newFormula)
        {
            if (StringOrdinal.Contains(reportGroup.SortOn, oldFormula))
            {
                reportGroup.SortOn = reportGroup.SortOn.Replace(oldFormula, newFormula);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set both the GroupBy and SortOn whenever the GroupBy contains <paramref name="oldFormula"/>
        /// </summary>
        private static bool ReplaceGroupBySortOn(
            ReportGroup reportGroup, string oldFormula, string newFormula)
        {
            // Only GroupBy is tested. SortOn is rewritten too, but it may not contain the old
            // text, in which case Replace leaves it as it is.
            if (StringOrdinal.Contains(reportGroup.GroupBy, oldFormula))
            {
                reportGroup.GroupBy = reportGroup.GroupBy.Replace(oldFormula, newFormula);
                reportGroup.SortOn = reportGroup.SortOn.Replace(oldFormula, newFormula);
                return true;
            }
            return false;
        }

        /// <summary>
        /// groupLevel must be between 0 and ReportGroups.Count; for example, level 4 returns
        /// ReportGroups[3].
        /// </summary>
        private ReportGroup GetReportGroup(int groupLevel)
        {
            return groupLevel == 0
                       ? _reportOptions.DetailGroup
                       : _reportOptions.ReportGroups[groupLevel - 1];
        }

        /// <summary>
        /// Rewrites filter type oldId to newId in the filter line type, filter base type and filter
        /// tables. It then remaps base type IDs on every filter line through the dictionary,
        /// leaving unmapped IDs alone.
        /// </summary>
        private static void ConvertFilterType(
            FilterConfigurationDataSet filterData,
            int oldId, int newId,
            System.Collections.Generic.IDictionary<int, int> filterBaseTypeIds)
        {
            foreach (FilterConfigurationDataSet.FilterLineTypeRow row in filterData.FilterLineType)
            {
                row.SubfilterFilterTypeID = ConvertFilterTypeId(oldId, newId, row.SubfilterFilterTypeID);
            }

            foreach (FilterConfigurationDataSet.FilterBaseTypeRow row in filterData.FilterBaseType)
            {
                row.FilterTypeID = ConvertFilterTypeId(oldId, newId, row.FilterTypeID);
            }

            foreach (FilterConfigurationDataSet.FilterRow row in filterData.Filter)
            {
                row.FilterTypeID = ConvertFilterTypeId(oldId, newId, row.FilterTypeID);
            }

            foreach (FilterConfigurationDataSet.FilterLineRow row in filterData.FilterLine)
            {
                if (!row.IsFilterBaseTypeIDNull())
                {
                    int newBaseId;
                    // oldId is reused here to hold the line's base type ID; the type ID
                    // conversions above have already finished with its original value.
                    oldId = row.FilterBaseTypeID;
                    row.FilterBaseTypeID = filterBaseTypeIds.TryGetValue(oldId, out newBaseId) ? newBaseId : oldId;
                }
            }

            filterData.AcceptChanges();
        }

        /// <summary>
        /// With oldId 21 and newId 5, a filterTypeId of 21 returns 5 and a filterTypeId of 30
        /// returns 30.
        /// </summary>
        private static int ConvertFilterTypeId(int oldId, int newId, int filterTypeId)
        {
            return (filterTypeId == oldId) ? newId : filterTypeId;
        }

        #endregion Helper Methods

        #region Properties

        /// <summary>
        /// Resolved through the data service's service container on every read.
        /// </summary>
        private FirmSettings FirmSettings
        {
            get { return _dataService.Services.GetInstance<FirmSettings>(); }
        }

        /// <summary>
        /// Gives the link path from each report's root entity to its project, used to build project
        /// priority and tracking formulas. It is null for reports without one, and callers then
        /// skip their project updates.
        /// </summary>
        private string ProjectFormula
        {
            get
            {
                if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ProjectBudgetToActualGuid) ||
                    _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ProjectListingGuid) ||
                    _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ProjectTrackingGuid) ||
                    _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.RoutingSheetGuid))
                {
                    return "Project";
                }

                if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.TaskBudgetToActualGuid) ||
                    _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.TaskTrackingGuid))
                {
                    return "Task project(Task)";
                }

                if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.AccountsReceivableRecapGuid))
                {
                    return "Accounts Receivable Detail project(Accounts Receivable Detail)";
                }

                if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.BilledTaxSummaryGuid))
                {
                    return "Sheet Entry Project(Billing Decision Sheet Entry(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority)))";
                }

                if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.BillingAnalysisGuid))
                {
                    return "Sheet Entry Project(Billing Decision Sheet Entry(Billing Decision))";
                }

                if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.BillingWorksheetGuid))
                {
                    return "Billing Worksheet Project(Billing Worksheet)";
                }

                if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.InvoiceReceiptsAnalysisGuid))
                {
                    return "Sheet Entry project(Billing Decision Collection sheet entry(Billing Decision Collection))";
                }

                if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.ProductionAnalysisGuid) ||
                    _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.WorkInProcessSummaryGuid))
                {
                    return "Production And Billing Posted sheet entry  project(Production And Billing Posted)";
                }

                if (_licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.TimeExpenseListingGuid) ||
                    _licenseReportDefinitionGuid.Equals(TableModules.ReportDefinition.TimeExpenseJournalGuid))
                {
                    return "Sheet Entry Project(Sheet Entry)";
                }

                return null;
            }
        }

        /// <summary>
        /// True for the five reports whose project priority and tracking updates also reach the
        /// detail group; passed as the updateDetail argument.
        /// </summary>
        private bool GotProjectDetailGroup
        {
            get
            {
                return _licenseReportDefinitionGuid.Equals(
                    TableModules.ReportDefinition.AccountsReceivableRecapGuid) ||
                       _licenseReportDefinitionGuid.Equals(
                           TableModules.ReportDefinition.BillingAnalysisGuid) ||
                       _licenseReportDefinitionGuid.Equals(
                           TableModules.ReportDefinition.InvoiceReceiptsAnalysisGuid) ||
                       _licenseReportDefinitionGuid.Equals(
                           TableModules.ReportDefinition.ProductionAnalysisGuid) ||
                       _licenseReportDefinitionGuid.Equals(
                           TableModules.ReportDefinition.WorkInProcessSummaryGuid);
            }
        }

        #endregion Properties
    }
}
