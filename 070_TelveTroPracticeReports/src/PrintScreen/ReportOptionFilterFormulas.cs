using System;
using System.Collections.Generic;
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;

namespace TelveTro.Practice.Reports.PrintScreen
{
    using CustomLayout;

    /// <summary>
    /// Computes auto-filter formulas for specialty reports (see ReportOptionFormulas).
    /// </summary>
    public static class ReportOptionFilterFormulas
    {
        #region Methods

        #region Filter fields

        /// <summary>
        /// Gets the field to use as the filter for the client data.
        /// - If requested, the field relating to the Client Family is returned when one exists
        /// - Otherwise the field relating to the Client is returned
        /// </summary>
        /// <param name="customLayout">Determines which fields to return</param>
        /// <param name="includeClientFamilyData">
        /// True indicates data related to the Client Family should be searched first
        /// False indicates data related to the Client should be searched without checking the Client Family
        /// </param>
        /// <returns>
        /// Empty string if the data type is not a Client field or no Client field could be calculated.
        /// </returns>
        public static string GetFilterFieldNameForClientKey(CustomReportLayout customLayout, bool includeClientFamilyData)
        {
            // Callers must pass a layout whose SourceData is set; a null SourceData or
            // PrimaryTable throws here rather than returning an empty string.
            string primaryTable = customLayout.SourceData.PrimaryTable;

            // Tables without a key return an empty string before any family or client lookup is
            // tried.
            if (CanFilterReportByClientOrStaff(primaryTable))
            {
                if (includeClientFamilyData)
                {
                    // The client-family field takes priority; when ReportOptionFormulas has none
                    // for this table, control falls through to the plain client field below.
                    string fieldName = ReportOptionFormulas.GetFilterFieldNameForClientFamily(primaryTable);
                    if (fieldName.Length > 0)
                        return fieldName;
                }

                // Each formula walks from the primary table to its client. For example,
                // Billing_Decision_Taxing_Authority goes through billing decision and then sheet
                // entry before reaching the client. Tables absent from this switch return an empty
                // string, which TestFilterFormulas treats as an error unless the table is listed
                // in its exclusion cases.
                switch (primaryTable) {
                    case "Accounts_Receivable_Detail":
                        return "Key(Accounts Receivable Detail client(Accounts Receivable Detail))";
                    case "Billing_Decision":
                        return "Key(Sheet Entry client(Billing Decision sheet entry(Billing Decision)))";
                    case "Billing_Decision_Collection":
                        return "Key(Sheet Entry client(Billing Decision Collection sheet entry(Billing Decision Collection)))";
                    case "Billing_Decision_Taxing_Authority":
                        return "Key(Sheet Entry client(Billing Decision sheet entry(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority))))";
                    case "Billing_Worksheet":
                        return "Key(Billing Worksheet client(Billing Worksheet))";
                    case "Client":
                        return "Key(Client)";
                    case "Contact":
                        return "Key(Contact client(Contact))";
                    case "Engagement":
                        return "Key(Engagement client(Engagement))";
                    case "Interaction":
                        return "Key(Interaction of  client(Interaction))";
                    case "Invoice":
                        return "Key(Invoice client(Invoice))";
                    case "Ledger_Entry":
                        return "Key(Ledger Entry client(Ledger Entry))";
                    case "Ledger_Entry_Taxing_Authority_Summary":
                        return "Key(Ledger Entry client(Ledger Entry Taxing Authority Summary ledger entry(Ledger Entry Taxing Authority Summary)))";
                    case "Production_And_Billing_Posted":
                        return "Key(Production And Billing Posted sheet entry  client(Production And Billing Posted))";
                    case "Project":
                        return "Key(Engagement client(Project engagement(Project)))";
                    case "Schedule_Entry":
                        return "Key(Schedule Item client(Schedule Entry schedule item(Schedule Entry)))";
                    case "Schedule_Item":
                        return "Key(Schedule Item client(Schedule Item))";
                    case "Sheet_Entry":
                        return "Key(Sheet Entry client(Sheet Entry))";
                    case "Task":
                        return "Key(Task engagement  client(Task))";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Get the field to use as the filter for the staff data.
        /// </summary>
        /// <param name="customLayout">The primary table of this layout determines the type of usage for the fields.</param>
        /// <returns>Empty string if no field could be found, otherwise the field name</returns>
        public static string GetFilterFieldNameForStaffKey(CustomReportLayout customLayout)
        {
            string primaryTable = customLayout.SourceData.PrimaryTable;

            if (CanFilterReportByClientOrStaff(primaryTable))
            {
                switch (primaryTable)
                {
                    case "Accounts_Receivable_Detail":
                        return "Key(Accounts Receivable Detail staff(Accounts Receivable Detail))";
                    case "Billing_Decision":
                        return "Key(Sheet Entry staff(Billing Decision sheet entry(Billing Decision)))";
                    case "Billing_Decision_Collection":
                        return "Key(Sheet Entry staff(Billing Decision Collection sheet entry(Billing Decision Collection)))";
                    case "Billing_Decision_Taxing_Authority":
                        return "Key(Sheet Entry staff(Billing Decision sheet entry(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority))))";
                    case "Billing_Worksheet":
                        return "Key(Billing Worksheet staff(Billing Worksheet))";
                    case "Contact":
                        return "Key(Contact staff(Contact))";
                    case "Interaction":
                        return "Key(Interaction of  staff(Interaction))";
                    case "Production_And_Billing_Posted":
                        return "Key(Production And Billing Posted sheet entry  staff(Production And Billing Posted))";
                    case "Project":
                        // Project, Project_Template, Schedule_Item and Task have no single staff
                        // column, so an ANY expression matches rows where any assignment has the
                        // filtered staff. TestAutomaticFilterFormulaForPortletReport passes these
                        // through without wrapping them in brackets.
                        return "ANY:[KEY(Project schedule item(Project))]:EQUALS:[Key(Schedule Item Assignment schedule item(Schedule Item Assignment))]:WHERE:[Key(Schedule Item Assignment staff(Schedule Item Assignment))]";
                    case "Project_Template":
                        return "ANY:[KEY(Project Template)]:EQUALS:[Key(Project Template Assignment project template(Project Template Assignment))]:WHERE:[Key(Project Template Assignment staff(Project Template Assignment))]";
                    case "Schedule_Entry":
                        return "Key(Schedule Entry staff(Schedule Entry))";
                    case "Schedule_Item":
                        return "ANY:[KEY(Schedule Item)]:EQUALS:[Key(Schedule Item Assignment schedule item(Schedule Item Assignment))]:WHERE:[Key(Schedule Item Assignment staff(Schedule Item Assignment))]";
                    case "Sheet_Entry":
                        return "Key(Sheet Entry staff(Sheet Entry))";
                    case "Staff":
                        return "Key(Staff)";
                    // Staff_Benefit and Staff_Target filter on Key(Staff) directly, the same as
                    // the Staff table.
                    case "Staff_Benefit":
                        return "Key(Staff)";
                    case "Staff_Education_Cost":
                        return "Key(Schedule Item Assignment staff(Staff Education Cost schedule item assignment(Staff Education Cost)))";
                    case "Staff_Education_Credit":
                        return "Key(Schedule Item Assignment staff(Staff Education Credit schedule item assignment(Staff Education Credit)))";
                    case "Staff_Target":
                        return "Key(Staff)";
                    case "Task":
                        return "ANY:[KEY(Task schedule item(Task))]:EQUALS:[Key(Schedule Item Assignment schedule item(Schedule Item Assignment))]:WHERE:[Key(Schedule Item Assignment staff(Schedule Item Assignment))]";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets support for a Ledger Entry based report (including portlets) that allows the user to filter data based
        /// on their office security.  Currently this does not take into account whether the ledger entry is a Bill Summary
        /// which actually refers to the engagement, not the payor.  Note that this does not use MOSO because the
        /// Ledger_Entry administration pane does not have office information.
        /// </summary>
        /// <param name="otherOfficePrivilege">
        /// The privilege that, if missing, will cause the office filtering to be used.  The associated privilege must use
        /// the authorization item "All Offices".
        /// </param>
        /// <returns>Support for Ledger_Entry office security.</returns>
        public static ReportSourceData GetReportSourceDataForOfficeSecurityForLedgerEntry(Privilege otherOfficePrivilege)
        {
            var result = new ReportSourceData();
            // The office is taken from the client of the ledger entry. The return value of
            // AddFilterForOfficeSecurity is ignored because no report option depends on it here.
            AddFilterForOfficeSecurity(result, otherOfficePrivilege, "Key(Client office(Ledger Entry client(Ledger Entry)))");
            return result;
        }

        /// <summary>
        /// Gets support for filtering any type of layout by office within the client for the given tables.
        /// </summary>
        /// <param name="customLayout">The layout being run.  Must be a main layout (not a subreport layout).</param>
        /// <param name="reportOptions">
        /// User-specified report options.  If the user has not specified an office, this will be updated with the default
        /// office for the user when needed.  Only need for this is for Billing Worksheet with MOSO_Engagement filtering. 
        /// </param>
        /// <returns>Null if not applicable, otherwise support for office security.</returns>
        public static ReportSourceData GetReportSourceDataForOfficeSecurity(CustomReportLayout customLayout, UserReportOptions reportOptions)
        {
            // Office security is applied only to a main layout. A subreport layout throws, so its
            // rows are filtered only through the main report.
            if (!customLayout.IsMainReportLayout())
                throw new InvalidOperationException();
            
            var security = GetOfficeSecurity(customLayout);
            // Null means the table or report definition has no office security (see
            // GetOfficeSecurity), so nothing is added and the caller receives null rather than an
            // empty source data.
            if (security == null)
                return null;

            var result = new ReportSourceData();
            var otherOfficePrivilege = security.Item1;
            var fieldName = security.Item2;

            //The current method for office security is to add a filter.  Therefore to handle staff reports that
            //implicitly filter to the current staff, we need to check whether the data is for the current staff, or
            //for everyone.  If the data excludes the current staff record, then the office filter must be added to
            //ensure that the user can only view staff records from the acceptable offices.
            if (AddedFilterForCurrentStaffOrForOtherStaff(result, otherOfficePrivilege, fieldName))
                return result;
            
            // A value is returned only when an office filter was actually added, meaning the user
            // lacks the all-offices privilege and has an office.
            var currentOfficeKey = AddFilterForOfficeSecurity(result, otherOfficePrivilege, fieldName);

            // The engagement report requires the EngagementOfficeKey option for its office "data set" selection.
            if (currentOfficeKey.HasValue && customLayout.SourceData.PrimaryTable == "Billing_Worksheet")
                reportOptions.AddCustomOption("FilterByEngagementOfficeKey", currentOfficeKey.Value);

            return result;
        }
        #endregion

        /// <summary>
        /// Exercises the generated filters as if they were entered manually by the user.
        /// </summary>
        /// <param name="customLayout">
        /// The layout to be exercised.  Must have its source data primary table set before calling this method.
        /// </param>
        /// <param name="formulaEngineForTests">The prepared-for-test formula engine to exercise.</param>
        internal static void TestFilterFormulas(CustomReportLayout customLayout, PracticeReportFormulaEngine formulaEngineForTests)
        {
            // TestFilterFormulas must stay in step with the two GetFilterFieldName switches: any
            // table that gets no field must appear in one of the exclusion cases below, or the
            // test throws NotSupportedException.
            string primaryTable = customLayout.SourceData.PrimaryTable;

            // Make sure the formulas are supported by the formula engine.
            if (CanFilterReportByClientOrStaff(primaryTable))
            {
                switch (primaryTable)
                {
                    // These tables are skipped for the client filter. Engagement_Template has no
                    // client or staff field, so it is also skipped in the staff switch below.
                    case "Engagement_Template":
                    case "Project_Template":
                    case "Staff":
                    case "Staff_Benefit":
                    case "Staff_Education_Cost":
                    case "Staff_Education_Credit":
                    case "Staff_Target":
                        // Do not use client or staff filtering.
                        break;
                    default:
                        TestAutomaticFilterFormulaForPortletReport(
                            formulaEngineForTests, 
                            GetFilterFieldNameForClientKey(customLayout, true), 
                            primaryTable,
                            "Client Family");
                        TestAutomaticFilterFormulaForPortletReport(
                            formulaEngineForTests, 
                            GetFilterFieldNameForClientKey(customLayout, false), 
                            primaryTable, 
                            "Client");
                        break;
                }

                switch (primaryTable)
                {
                    // These tables have a client filter but no staff field in
                    // GetFilterFieldNameForStaffKey.
                    case "Client":
                    case "Engagement":
                    case "Engagement_Template":
                    case "Invoice":
                    case "Ledger_Entry":
                    case "Ledger_Entry_Taxing_Authority_Summary":
                        // Do not use staff filtering.
                        break;
                    default:
                        TestAutomaticFilterFormulaForPortletReport(
                            formulaEngineForTests, 
                            GetFilterFieldNameForStaffKey(customLayout), 
                            primaryTable, 
                            "Staff");
                        break;
                }
            }

            //Test the office security filter formula.
            var security = GetOfficeSecurity(customLayout);
            // The office formula is tested as returned, without the bracket wrapping the client
            // and staff fields receive.
            if (security != null)
                PracticeFormulaUtility.TestFormula(security.Item2, formulaEngineForTests);
        }

        private static void TestAutomaticFilterFormulaForPortletReport(
            PracticeReportFormulaEngine formulaEngineForTests,
            string fieldName,
            string primaryTable,
            string dataType)
        {
            // A null engine turns the check into a no-op, so callers without a test engine may
            // pass null.
            if (formulaEngineForTests == null)
                return;

            // Make sure the formulas are supported by the formula engine.
            if (fieldName.Length == 0)
            {
                throw new NotSupportedException(StringFormatter.Format(
                    DoNotTranslate.ErrorFormat_AddFilterFieldNameOrUpdateExclusionList,
                    dataType,
                    primaryTable));
            }

            // A plain field is wrapped in brackets to make a formula reference. An ANY expression
            // already holds bracketed parts and is used as is.
            var formula = StringOrdinal.StartsWith(fieldName, "ANY:") ? fieldName : "[" + fieldName + "]";
            PracticeFormulaUtility.TestFormula(formula, formulaEngineForTests);
        }

        /// <summary>
        /// Any new primary table needs a decision here and a case in each switch; otherwise its
        /// filter fields come back empty.
        /// </summary>
        private static bool CanFilterReportByClientOrStaff(string primaryTable)
        {
            // These tables do not have a key associated, so filtering is not supported.
            // If we add new data types, then code will need to be revisited as well to handle them.
            return primaryTable != "Activity"
                && primaryTable != "Activity_Category"
                && primaryTable != "Department"
                && primaryTable != "Engagement_Type"
                && primaryTable != "Entity"
                && primaryTable != "Staff_Level"
                && primaryTable != "Standard_Text";
        }

        private static bool AddedFilterForCurrentStaffOrForOtherStaff(ReportSourceData sourceData, Privilege otherOfficePrivilege, string fieldName)
        {
            Tuple<Privilege, Privilege> otherAndSelfPrivileges;
            // Only the staff privileges in StaffPrivileges have self and other variants. For any
            // other privilege, false makes the caller apply the ordinary office filter.
            if (!StaffPrivileges.TryGetValue(otherOfficePrivilege, out otherAndSelfPrivileges))
                return false;

            // This wraps the caller's field in Key(...) again. For Sheet_Entry, the field "Sheet
            // Entry staff(Sheet Entry)" becomes "Key(Sheet Entry staff(Sheet Entry))".
            var formula = "Key(" + fieldName + ")";
            var token = ServiceManager.CurrentAuthorization;
            var hasOtherStaffPrivilege = token.Privileges.HasRole(otherAndSelfPrivileges.Item1);
            var hasSelfStaffPrivilege = token.Privileges.HasRole(otherAndSelfPrivileges.Item2);

            // With only the self privilege, the report is limited to the user's own staff key and
            // no office filter is needed, because the user's own record is in view.
            if (hasSelfStaffPrivilege && !hasOtherStaffPrivilege)
            {
                //The user only has permissions to their own data.  Change the report to show the current staff only.
                sourceData.AddFilterForKey(formula, token.StaffKey);
                return true;
            }

            //The user does not have permissions to their own data, so exclude the current staff from the report.
            if (hasSelfStaffPrivilege == false)
                sourceData.AddFilterAsComparison(formula, "<>", InvariantCulture.ToString(token.StaffKey));
            
            //Since the user has permissions to this report minus others' staff, and the report shows others' staff, add
            //an office filter so that the user cannot see staff data from Offices they don't have permissions to see.
            AddFilterForOfficeSecurity(sourceData, otherOfficePrivilege, "Key(Staff office(" + fieldName + "))");
            return true;
        }

        private static int? AddFilterForOfficeSecurity(ReportSourceData sourceData, Privilege otherOfficePrivilege, string fieldName)
        {
            var token = ServiceManager.CurrentAuthorization;
            // A user without an office key gets no office filter even without the all-offices
            // privilege.
            if (!token.Privileges.HasRole(otherOfficePrivilege) && token.OfficeKey != null)
            {
                //If the user Does NOT have a privilege that allows viewing data from ALL Offices,
                //then add a filter to ensure the user can only view data from their Office.
                var officeKey = token.OfficeKey.Value;
                sourceData.AddFilterForOfficeSecurity(fieldName, officeKey);
                return officeKey;
            }
            return null;
        }

        /// <summary>
        /// Gets the client office security.  Currently just an alias for readability.
        /// </summary>
        /// <param name="clientFormula">Formula that determines the client.</param>
        /// <returns>Security for the client in the report.</returns>
        private static Tuple<Privilege, string> GetOfficeSecurityForViewingClients(string clientFormula)
        {
            // The office is taken from the client reached by the formula, so the formula must
            // resolve to a client.
            return new Tuple<Privilege, string>(Privileges.CSP_Data_Client_View_MOSO, "Key(Client office(" + clientFormula + "))");
        }

        /// <summary>
        /// Gets the staff office security.  Currently just an alias for readability.
        /// </summary>
        /// <param name="staffFormula">Formula that determines the staff.</param>
        /// <returns>Security for the staff in the report.</returns>
        private static Tuple<Privilege, string> GetOfficeSecurityForViewingStaff(string staffFormula)
        {
            // Staff formulas are passed through without an office wrapper.
            // AddedFilterForCurrentStaffOrForOtherStaff adds "Staff office(...)" itself, because
            // this privilege is a key in StaffPrivileges.
            return new Tuple<Privilege, string>(Privileges.CSP_Data_Staff_View_Others_MOSO, staffFormula);
        }

        /// <summary>
        /// Gets the staff time entry security.  Currently just an alias for readability.
        /// </summary>
        /// <param name="staffFormula">Formula that determines the staff.</param>
        /// <returns>Security for the staff in the report.</returns>
        private static Tuple<Privilege, string> GetOfficeSecurityForEnteringTime(string staffFormula)
        {
            return new Tuple<Privilege, string>(Privileges.CSP_Data_TEEntry_EnterTE_ForOthers_MOSO, staffFormula);
        }

        /// <summary>
        /// Gets the staff time entry security.  Currently just an alias for readability.
        /// </summary>
        /// <param name="staffFormula">Formula that determines the staff.</param>
        /// <returns>Security for the staff in the report.</returns>
        private static Tuple<Privilege, string> GetOfficeSecurityForReviewingTime(string staffFormula)
        {
            return new Tuple<Privilege, string>(Privileges.CSP_Data_TEEntry_View_ForOthers_MOSO, staffFormula);
        }

        /// <summary>
        /// Gets the billing engagement security.  Currently just an alias for readability.
        /// </summary>
        /// <param name="engagementFormula">Formula that determines the engagement.</param>
        /// <returns>Security for the engagement in the report.</returns>
        private static Tuple<Privilege, string> GetOfficeSecurityForBillingEngagements(string engagementFormula)
        {
            // For billing, the office comes from the engagement rather than from the client.
            return new Tuple<Privilege, string>(Privileges.CSP_Data_Billing_Bill_MOSO, "Key(Engagement office(" + engagementFormula + "))");
        }

        /// <summary>
        /// Gets the invoice office security.  Currently just an alias for readability.
        /// </summary>
        /// <param name="ledgerEntryFormula">Formula that determines the ledger entry billing invoice.</param>
        /// <returns>Security for the invoice in the report.</returns>
        private static Tuple<Privilege, string> GetOfficeSecurityForReviewingInvoices(string ledgerEntryFormula)
        {
            // For invoices, the office comes from the ledger entry's invoice office, so the
            // formula must resolve to a ledger entry.
            return new Tuple<Privilege, string>(Privileges.CSP_Data_Billing_View_MOSO, "Key(Invoice Office office(Ledger Entry invoice office(" + ledgerEntryFormula + ")))");
        }

        /// <summary>
        /// Gets the project schedule item engagement security.  Currently just an alias for readability.
        /// </summary>
        /// <param name="engagementFormula">Formula that determines the engagement.</param>
        /// <returns>Security for the engagement in the report.</returns>
        private static Tuple<Privilege, string> GetOfficeSecurityForProjectEngagements(string engagementFormula)
        {
            return new Tuple<Privilege, string>(Privileges.CSP_Data_SchItem_Project_View_MOSO, "Key(Engagement office(" + engagementFormula + "))");
        }

        private static Tuple<Privilege, string> GetOfficeSecurity(CustomReportLayout customLayout)
        {
            // The report definition is needed because some tables, such as Client, Sheet_Entry and
            // Staff, apply different security depending on the standard report being run.
            var reportDefinitionGuid = customLayout.LicenseReportDefinitionGuidValue;
            Tuple<Privilege, string> result;
            switch (customLayout.SourceData.PrimaryTable) {
                case "Accounts_Receivable_Detail":
                    result = GetOfficeSecurityForViewingClients("Accounts Receivable Detail principal  client(Accounts Receivable Detail)");
                    break;
                case "Billing_Decision":
                    result = GetOfficeSecurityForViewingClients("Sheet Entry client(Billing Decision sheet entry(Billing Decision))");
                    break;
                case "Billing_Decision_Collection":
                    result = GetOfficeSecurityForReviewingInvoices("Billing Decision Collection ledger entry(Billing Decision Collection)");
                    break;
                case "Billing_Decision_Taxing_Authority":
                    result = GetOfficeSecurityForViewingClients("Sheet Entry client(Billing Decision sheet entry(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority)))");
                    break;
                case "Billing_Worksheet":
                    result = GetOfficeSecurityForBillingEngagements("Billing Worksheet engagement(Billing Worksheet)");
                    break;
                case "Client":
                    if (reportDefinitionGuid.Equals(PracticeSchema.TableModules.ReportDefinition.ClientsLostGuid) ||
                        reportDefinitionGuid.Equals(PracticeSchema.TableModules.ReportDefinition.ClientsWonGuid))
                    {
                        //This report uses its own entity selector, it is not possible to filter for office security.
                        result = null;
                    }
                    else
                    {
                        result = GetOfficeSecurityForViewingClients("Client");
                    }

                     break;
                case "Engagement":
                    result = GetOfficeSecurityForViewingClients("Engagement client(Engagement)");
                    break;
                case "Invoice":
                    result = GetOfficeSecurityForReviewingInvoices("Invoice ledger entry(Invoice)");
                    break;
                case "Ledger_Entry":
                    result = GetOfficeSecurityForViewingClients("Ledger Entry client(Ledger Entry)");
                    break;
                case "Ledger_Entry_Taxing_Authority_Summary":
                    result = GetOfficeSecurityForViewingClients("Ledger Entry client(Ledger Entry Taxing Authority Summary ledger entry(Ledger Entry Taxing Authority Summary))");
                    break;
                case "Production_And_Billing_Posted":
                    result = GetOfficeSecurityForViewingClients("Sheet Entry client(Production And Billing Posted sheet entry(Production And Billing Posted))");
                    break;
                case "Project":
                    result = GetOfficeSecurityForProjectEngagements("Project engagement(Project)");
                    break;
                case "Sheet_Entry":
                    // The time and expense listing checks the view-others privilege. Every other
                    // Sheet_Entry report checks the enter-others privilege.
                    if (reportDefinitionGuid.Equals(PracticeSchema.TableModules.ReportDefinition.TimeExpenseListingGuid))
                    {
                        result = GetOfficeSecurityForReviewingTime("Sheet Entry staff(Sheet Entry)");
                    }
                    else
                    {
                        result = GetOfficeSecurityForEnteringTime("Sheet Entry staff(Sheet Entry)");
                    }
                    break;
                case "Staff":
                    if (reportDefinitionGuid.Equals(PracticeSchema.TableModules.ReportDefinition.StaffAssignedSummaryGuid) ||
                        reportDefinitionGuid.Equals(PracticeSchema.TableModules.ReportDefinition.StaffCapacityAnalysisGuid) ||
                        reportDefinitionGuid.Equals(PracticeSchema.TableModules.ReportDefinition.StaffScheduleSummaryGuid))
                    {
                        //This report uses its own department selector, it is not possible to filter for office security.
                        result = null;
                    }
                    else if (reportDefinitionGuid.Equals(PracticeSchema.TableModules.ReportDefinition.StaffBillingRatesGuid) ||
                             reportDefinitionGuid.Equals(PracticeSchema.TableModules.ReportDefinition.TimesheetExceptionGuid))
                    {
                        //This is a special case.  Although this report is about staff, the purpose is to report upon
                        //timesheet related data.  It makes sense that the permissions applies to the staff.
                        result = GetOfficeSecurityForReviewingTime("Staff");
                    }
                    else
                    {
                        result = GetOfficeSecurityForViewingStaff("Staff");
                    }

                    break;
                case "Task":
                    result = GetOfficeSecurityForProjectEngagements("Schedule Item engagement(Task schedule item(Task))");
                    break;
                // Tables not listed here get no office security, and
                // GetReportSourceDataForOfficeSecurity returns null for them.
                default:
                    result = null;
                    break;
            }
            return result;
        }

        /// <summary>
        /// The key is the office privilege. The value holds the "others" privilege first and the
        /// "self" privilege second, as read by AddedFilterForCurrentStaffOrForOtherStaff.
        /// </summary>
        private static readonly Dictionary<Privilege, Tuple<Privilege, Privilege>> StaffPrivileges = 
            new Dictionary<Privilege, Tuple<Privilege, Privilege>>() {
                {Privileges.CSP_Data_Staff_View_Others_MOSO, new Tuple<Privilege, Privilege>(Privileges.CSP_Data_Staff_View_Others, Privileges.CSP_Data_Staff_View_Self) },
                {Privileges.CSP_Data_TEEntry_EnterTE_ForOthers_MOSO, new Tuple<Privilege, Privilege>(Privileges.CSP_Data_TEEntry_EnterTE_ForOthers, Privileges.CSP_Data_TEEntry_EnterTE_ForSelf) },
                {Privileges.CSP_Data_TEEntry_View_ForOthers_MOSO, new Tuple<Privilege, Privilege>(Privileges.CSP_Data_TEEntry_View_ForOthers, Privileges.CSP_Data_TEEntry_View_ForSelf) },
            };

        #endregion
    }
}
