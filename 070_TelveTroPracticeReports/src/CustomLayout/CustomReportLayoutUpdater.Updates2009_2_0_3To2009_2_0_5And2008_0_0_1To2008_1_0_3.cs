/*
 * Brings saved custom report layouts forward to newer formula and layout conventions by editing
 * the shared _customLayout in place. Each update method first narrows its work by the layout's
 * report definition GUID, its kind (main, sub-report, mailing, old invoice or statement) and its
 * primary table. It then edits section flags, control positions, filters, bookmarks, print
 * conditions or the formula text of text boxes. Text box work goes through ForeachTextBox with a
 * per-text-box callback, which skips boxes whose Tag holds no conventional formula, applies
 * ReplaceFormula pairs of old and new text, and ends with AbbreviateTextBoxTextProperty.
 */
using System;

using TelveTro.Common;

using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.Reports.Variables.Data;

using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.CustomLayout
{
    internal partial class CustomReportLayoutUpdater
    {
        // Remove unnecessary Coalesce Values.
        /// <summary>
        ///  A SourceDataFilter  with FieldValue = 0, ComparisonOperator = <>, and CoalesceValue = 0 will cause a null field value to be
        ///  included in the report so that the OLE DB provider will not throw an exception. This CoalesceValue is only needed if the
        ///  FieldValue property is used; it is never needed if the FieldName property is used instead. We can omit those conditions of CoalesceValue = 0
        /// </summary>
        private static void LayoutUpdate_2009_2_0_2_ClearCoalesceValue(SourceDataFilter sourceDataFilter)
        {
            // The three values are compared as strings, so only the exact text "0" matches; a
            // FieldValue of "0.0" or a CoalesceValue of "00" leaves the filter unchanged.
            if (sourceDataFilter.FieldValue == "0" && sourceDataFilter.ComparisonOperator == "<>" && sourceDataFilter.CoalesceValue == "0")
            { 
                sourceDataFilter.CoalesceValue = String.Empty; 
            }
        }

        /// <summary>
        /// Returns at once for mailing, invoice, statement and sub-report layouts; the rest are
        /// split into main and non-main layouts, and each part is changed only for one report
        /// definition.
        /// </summary>
        private void LayoutUpdate_2009_2_0_3()
        {
            if (IsMailingLayout(_customLayout) || IsInvoiceOrStatement(_customLayout) || _customLayout.ReportType == ReportType.SubReport)
            { return; }

            Guid guid = _customLayout.LicenseReportDefinitionGuidValue;
            // For a non-main layout, only the invoice journal branch below changes anything; every
            // other GUID passes through with no edits.
            if (_customLayout.IsMainReportLayout())
            {   // Main Report
                if (guid.Equals(ReportDefinition.BillingWorksheetGuid))
                {
                    // On the billing worksheet, only the page header is changed; it is allowed to
                    // shrink.
                    SetSectionCanShrink("PageHeader", true);
                }
                else if (guid.Equals(ReportDefinition.ClientListGuid))
                {
                    // A missing control makes its variable null, and the nested checks below then
                    // skip the whole move.
                    ReportSection section = _customLayout.Sections["Detail"];
                    ReportControl client_address_2_control = section.Controls["ClientAddress2"];
                    ReportControl client_city_state_zip_control = section.Controls["ClientCityStateZip"];
                    ReportControl client_blank_spacer_control = section.Controls["ClientBlankSpacer"];
                    // The three tops are moved only while they still sit at their starting spacing
                    // of 0.1875 (0.1875, 0.375, 0.5625) and the address line can shrink. Any
                    // change to one of them leaves all three as they are. The cast below expects
                    // ClientAddress2 to be a TextBox.
                    if (client_address_2_control != null)
                        if (((float)client_address_2_control.Control.Top).Equals(0.1875F))
                            if (client_city_state_zip_control != null)
                                if (((float)client_city_state_zip_control.Control.Top).Equals(0.375F))
                                    if (client_blank_spacer_control != null)
                                        if (((float)client_blank_spacer_control.Control.Top).Equals(0.5625F))
                                            if (((TextBox)client_address_2_control.Control).CanShrink)
                                            {
                                                client_address_2_control.Control.Top = 0.2F;
                                                client_city_state_zip_control.Control.Top =0.4F;
                                                client_blank_spacer_control.Control.Top = 0.5875F;
                                                // The height is only raised to 0.65 and never
                                                // lowered; a section that is already taller stays
                                                // the same.
                                                if (section.Section.Height < 0.65F)
                                                {
                                                    section.Section.Height = 0.65F;
                                                }
                                            }
                }
            }
            else
            {   // SubReport

                // Shrinking is turned off for both description text boxes and for the Detail
                // section itself, so these rows keep their designed height.
                if (guid.Equals(ReportDefinition.InvoiceJournalGuid))
                {
                    SetTextBoxCanShrink("Detail", "SE_Description", false);
                    SetTextBoxCanShrink("Detail", "SE_Description_PM", false);
                    SetSectionCanShrink("Detail", false); 
                }
            }
        }

        private void LayoutUpdate_2009_2_0_4()
        {
            if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.TimeExpenseListingGuid))
            { ForeachControl(LayoutUpdate_2009_2_0_4_ForeachControl, null); }
        }
        private static void LayoutUpdate_2009_2_0_4_ForeachControl(ReportControl csControl, object parameter)
        {
        }
        private void LayoutUpdate_2009_2_0_5()
        {
            // Both checks must pass: the layout must be an invoice journal and a sub-report. Main
            // invoice journal layouts are not touched.
            if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.InvoiceJournalGuid))
            {
                if (_customLayout.IsSubReport)
                {
                    ForeachTextBox(LayoutUpdate_2009_2_0_5_ForeachTextBox);
                }
            }
        }
        /// <summary>
        /// Only the four amount and unit boxes, total and detail, are changed. Each of them swaps
        /// the sheet entry formulas for the billing decision WIP formulas and is then abbreviated.
        /// </summary>
        private void LayoutUpdate_2009_2_0_5_ForeachTextBox(TextBox textBox)
        {
            if (textBox.Name == "SE_Amount" || textBox.Name == "TotalAmount" || textBox.Name == "SE_Units" || textBox.Name == "TotalUnits")
            {
                ReplaceFormula(textBox, "Sheet Entry Amount(Billing Decision Sheet Entry(Billing Decision))", "Billing Decision WIP Amount(Billing Decision)");
                ReplaceFormula(textBox, "Sheet Entry Units(Billing Decision Sheet Entry(Billing Decision))", "Billing Decision WIP Units(Billing Decision)");
                AbbreviateTextBoxTextProperty(textBox);
            }
        }

        /// <summary>
        /// LayoutUpdate_version_24 runs first, whatever the kind of layout; the sub-report renaming
        /// after it applies only to old main invoice or statement layouts.
        /// </summary>
        private void LayoutUpdate_2008_0_0_1()
        {
			LayoutUpdate_version_24();

            CustomReportLayout layout = _customLayout;
            if (IsMainInvoiceLayout_OLD(layout) || IsMainStatementLayout_OLD(layout))
            {
                foreach (ReportSection controlOwner in layout.Sections)
                {
                    foreach (ReportControl reportControl in controlOwner.Controls)
                    {
                        // The cast below relies on a SubReport control type always carrying a
                        // SubReport control.
                        if (reportControl.ControlType == ReportControlType.SubReport)
                        {
                            SubReport subReport = (SubReport) reportControl.Control;
                            // The null check keeps ToUpperInvariant from being called on a missing
                            // name. The invariant culture gives the same result on any machine
                            // locale; for example "InvoiceDetail" becomes "INVOICEDETAIL".
                            if (subReport.ReportName != null)
                            { 
                                subReport.ReportName = subReport.ReportName.ToUpperInvariant(); 
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the old main invoice layout gets a new primary table; all other layouts are left
        /// alone.
        /// </summary>
        private void LayoutUpdate_2008_0_0_2()
        {
            CustomReportLayout layout = _customLayout;
            if (IsMainInvoiceLayout_OLD(layout))
            {
                layout.SourceData.PrimaryTable = "Billing_Decision";
            }
        }

		/// <summary>
		/// Runs the abbreviation on every text box in the layout, with no filter on GUID or layout
		/// kind.
		/// </summary>
		private void LayoutUpdate_2008_1_0_1()
		{
			ForeachTextBox(LayoutUpdate_2008_1_0_1_ForeachTextBox);
		}

		private void LayoutUpdate_2008_1_0_1_ForeachTextBox(TextBox textBox)
		{
			AbbreviateTextBoxTextProperty(textBox);
		}

        /// <summary>
        /// Walks every text box. The callback below filters on formula content and layout kind.
        /// </summary>
        private void LayoutUpdate_2008_1_0_2()
        {
            ForeachTextBox(LayoutUpdate_2008_1_0_2_ForeachTextBox);
        }

        private void LayoutUpdate_2008_1_0_2_ForeachTextBox(TextBox textBox)
        {
            // Tag is cast to string, so a non-string Tag would throw here, while a null Tag is
            // passed on as null. Boxes whose Tag holds no conventional formula are left completely
            // untouched, abbreviation included.
            if (!CustomFormula.ContainsConventionalFormula((string)textBox.Tag))
            { return; }

            CustomReportLayout layout = _customLayout;
            // Both flags are worked out once per text box, before any replacement. They only
            // decide the two conditional replacements further down, the Dunning Message one and
            // the Next Invoice Number one.
            bool isOldMainInvoice = IsMainInvoiceLayout_OLD2(layout);
            bool isOldMainStatement = IsMainStatementLayout_OLD(layout);

            #region ReplaceFormula 
            ReplaceFormula(textBox, "Activity Rate(", "Activity activity rate description(");
            ReplaceFormula(textBox, "Invoice Beginning Balance(", "Billing Decision Invoice Beginning Balance(");
            // The calls whose old text ends in "Key(" also pass ")" as a further string. The new
            // text drops the Key( wrapper and puts the argument directly into the renamed
            // function.
            ReplaceFormula(textBox, "Coll Recap App Count(Key(", "Client Collection Applied Count(", ")");
            ReplaceFormula(textBox, "Coll Recap DM(Key(", "Client Collection Applied Debit Memo Amount(", ")");
            ReplaceFormula(textBox, "Coll Recap INV(Key(", "Client Collection Applied Invoice Amount(", ")");
            ReplaceFormula(textBox, "Coll Recap SC(Key(", "Client Collection Applied Service Charge Amount(", ")");
            ReplaceFormula(textBox, "Coll Recap Day Count(Key(", "Client Collection Collect Day Count(", ")");
            ReplaceFormula(textBox, "Coll Recap Collected(Key(", "Client Collection Collected Amount(", ")");
            ReplaceFormula(textBox, "Coll Recap Unapplied(Key(", "Client Collection Unapplied Amount(", ")");
            ReplaceFormula(textBox, "Last Ledger Entry Amount(Key(", "Client Last Ledger Entry Amount(", ")");
            ReplaceFormula(textBox, "Last Ledger Entry Date(Key(", "Client Last Ledger Entry Date(", ")");

            // A statement layout always uses the Client-keyed argument form. Any other layout
            // passes isOldMainInvoice as the condition, together with the longer argument that
            // goes through the billing decision ledger entry.
            if (isOldMainStatement)
            {
                ReplaceFormula(textBox, true, "Dunning Message(Key(" , "Client), Report Date)"
                    , "Client Dunning Message(" , "Client, Report Date)", ")");
            }
            else
            {
                ReplaceFormula(textBox, isOldMainInvoice, "Dunning Message(Key(" , "Ledger Entry Client(Billing Decision Ledger Entry(Billing Decision))), Report Date)"
                    , "Client Dunning Message("  , "Ledger Entry client(Billing Decision ledger entry(Billing Decision)), Report Date)", ")");
            }

            // The address, phone and email shortcuts are rewritten only when Client is the primary
            // table, because every new expression reads through Client contact(Client).
            if (layout.SourceData.PrimaryTable == "Client")
            {
                ReplaceFormula(textBox, "Client Mailing Address Line 1", "Contact Address address 1(Mailing Address(Client contact(Client)))");
                ReplaceFormula(textBox, "Client Mailing Address Line 2", "Contact Address address 2(Mailing Address(Client contact(Client)))");
                ReplaceFormula(textBox, "Client Mailing City State Zip", "Mailing City State Zip(Client contact(Client))");
                ReplaceFormula(textBox, "Client Phone: Primary Number", "Contact Primary Phone Type Number(Client contact(Client))");
                ReplaceFormula(textBox, "Client Primary Address1", "Contact Address address 1(Primary Address(Client contact(Client)))");
                ReplaceFormula(textBox, "Client Primary Address2", "Contact Address address 2(Primary Address(Client contact(Client)))");
                ReplaceFormula(textBox, "Client Primary City State Zip", "Primary City State Zip(Client contact(Client))");
                ReplaceFormula(textBox, "Client Primary Phone", "Contact Phone phone(Primary Phone(Client contact(Client)))");
                ReplaceFormula(textBox, "Client Primary Email", "Contact Email email(Primary Email(Client contact(Client)))");
            }

            // This Client WIP group runs before the plain WIP group near the end. Each old
            // fragment in that later group also occurs inside one of the longer "Client WIP
            // ...(Key(" fragments here.
            ReplaceFormula(textBox, "Client WIP Adjusted(Key(", "Client WIP Adjusted(", ")");
            ReplaceFormula(textBox, "Client WIP Adjusted Expense Credit(Key(", "Client WIP Adjusted Expense Credit(", ")");
            ReplaceFormula(textBox, "Client WIP Adjusted Expense Debit(Key(", "Client WIP Adjusted Expense Debit(", ")");
            ReplaceFormula(textBox, "Client WIP Adjusted Time Credit(Key(", "Client WIP Adjusted Time Credit(", ")");
            ReplaceFormula(textBox, "Client WIP Adjusted Time Debit(Key(", "Client WIP Adjusted Time Debit(", ")");
            ReplaceFormula(textBox, "Client WIP Aged Expense(Key(", "Client WIP Aged Expense(", ")");
            ReplaceFormula(textBox, "Client WIP Aged Time(Key(", "Client WIP Aged Time(", ")");
            ReplaceFormula(textBox, "Client WIP Current Expense(Key(", "Client WIP Current Expense(", ")");
            ReplaceFormula(textBox, "Client WIP Current Time(Key(", "Client WIP Current Time(", ")");
            ReplaceFormula(textBox, "Client WIP Produced(Key(", "Client WIP Produced(", ")");
            ReplaceFormula(textBox, "Client WIP Produced Expense(Key(", "Client WIP Produced Expense(", ")");
            ReplaceFormula(textBox, "Client WIP Produced Time(Key(", "Client WIP Produced Time(", ")");
            ReplaceFormula(textBox, "Client WIP Progress(Key(", "Client WIP Progress(", ")");
            ReplaceFormula(textBox, "Client WIP Progress Plus Billed(Key(", "Client WIP Progress Plus Billed(", ")");
            ReplaceFormula(textBox, "Client WIP Progress Plus Standard(Key(", "Client WIP Progress Plus Standard(", ")");
            ReplaceFormula(textBox, "Client WIP Standard(Key(", "Client WIP Standard(", ")");
            ReplaceFormula(textBox, "Client WIP Standard Expense(Key(", "Client WIP Standard Expense(", ")");
            ReplaceFormula(textBox, "Client WIP Standard Time(Key(", "Client WIP Standard Time(", ")");
            ReplaceFormula(textBox, "Client WIP Billed(Key(", "Client WIP Billed(", ")");
            ReplaceFormula(textBox, "Client WIP Discount(Key(", "Client WIP Discount(", ")");
            ReplaceFormula(textBox, "Client WIP Sales Tax(Key(", "Client WIP Sales Tax(", ")");
            ReplaceFormula(textBox, "Client WIP Service Tax(Key(", "Client WIP Service Tax(", ")");
            ReplaceFormula(textBox, "Client WIP Surcharge(Key(", "Client WIP Surcharge(", ")");
            ReplaceFormula(textBox, "Client WIP Aging(Key(", "Client WIP Aging(", ")");

            // This call depends on the old main invoice flag and passes an empty string where the
            // Key( calls pass ")".
            ReplaceFormula(textBox, isOldMainInvoice, "Next Invoice Number(", "Billing Decision Ledger Entry(Billing Decision))"
                , "Invoice Next Number(", "Billing Decision invoice(Billing Decision))", string.Empty);

            ReplaceFormula(textBox, "Project Amount Variance(", "Project Budgeted Amount Variance(");
            ReplaceFormula(textBox, "Project Hours Variance(", "Project Budgeted Hours Variance(");
            ReplaceFormula(textBox, "Current Rate Table(", "Staff Rate Table As Of Date(");
            ReplaceFormula(textBox, "Sheet Entry Rate(", "Sheet Entry sheet entry rate description(");
            ReplaceFormula(textBox, "Sheet Entry Calc Billed(", "Sheet Entry Live Closed Amount(");
            ReplaceFormula(textBox, "Sheet Entry Calc Cost(", "Sheet Entry Total Cost(");
            
            // These run after the Client WIP group above. For example, "WIP Produced(Key(" occurs
            // inside "Client WIP Produced(Key(", which has already been handled.
            ReplaceFormula(textBox, "WIP Aging(Key(", "Sheet Entry WIP Aging(", ")");
            ReplaceFormula(textBox, "WIP Produced(Key(", "Sheet Entry WIP Produced(", ")");
            ReplaceFormula(textBox, "WIP Progress(Key(", "Sheet Entry WIP Progress(", ")");
            ReplaceFormula(textBox, "WIP Adjusted(Key(", "Sheet Entry WIP Adjusted(", ")");
            ReplaceFormula(textBox, "WIP Billed(Key(", "Sheet Entry WIP Billed(", ")");
            ReplaceFormula(textBox, "WIP Units Closed(Key(", "Sheet Entry WIP Units Closed(", ")");
            ReplaceFormula(textBox, "WIP Amount Closed(Key(", "Sheet Entry WIP Amount Closed(", ")");

            #endregion ReplaceFormula 
            // Abbreviation runs last, once every replacement has been applied to this text box.
            AbbreviateTextBoxTextProperty(textBox);
        }

        /// <summary>
        /// Returns early unless the layout is a report layout, then takes exactly one branch of the
        /// else-if chain, picked by the report definition GUID. Some branches check the primary
        /// table before editing filters, print conditions, bookmarks or formulas. Some also run the
        /// text box pass below, which checks the same GUID again.
        /// </summary>
        private void LayoutUpdate_2008_1_0_3()
        {
            CustomReportLayout layout = _customLayout;
            if (!IsReportLayout(layout))
            { return; }

            string primaryTable = layout.SourceData.PrimaryTable;
            // The Detail section is looked up once here; the AR summary, client engagement, staff
            // rates and time listing branches all use it.
            ReportSection detail = layout.Sections["Detail"];

            Guid guid = layout.LicenseReportDefinitionGuidValue;
            
            #region LayoutUpdate_2008_1_0_3_bodyAccountsReceivableSummaryGuid
            if (guid.Equals(ReportDefinition.AccountsReceivableSummaryGuid))
            {
                if (primaryTable == "Client")
                {
                    foreach (SourceDataFilter filter in layout.SourceData.AdditionalSourceData.SourceDataFilters)
                    {
                        // Only the first additional filter that starts with "-AR Activity(" is
                        // renamed; the break stops the loop, so any later matching filters keep
                        // their old name.
                        if (StringOrdinal.StartsWith(filter.FieldName, "-AR Activity("))
                        {
                            ReplaceSourceDataFilterFieldName(filter, "-AR Activity(", "AR Activity Negated(");
                            break;
                        }
                    }
                    // With Client as the primary table, text box formulas get the same "-AR
                    // Activity(" rename as the filter above.
                    ForeachTextBox(LayoutUpdate_2008_1_0_3_ForeachTextBox);
                }
                else
                {
                    foreach (ReportControl control in detail.Controls)
                    {
                        // For any other primary table, the print condition of each Detail control
                        // keeps the old prefix and gains "Ledger Entry, " as a new leading
                        // argument.
                        ReplacePrintWhen(control, "Ledger Entry Is In Aging Period(", "Ledger Entry Is In Aging Period(Ledger Entry, ");
                    }
                }
            }
            #endregion LayoutUpdate_2008_1_0_3_bodyAccountsReceivableSummaryGuid
            #region LayoutUpdate_2008_1_0_3_bodyBillingWorksheetGuid
            else if (guid.Equals(ReportDefinition.BillingWorksheetGuid))
            {
                // With Billing_Worksheet as the primary table, only the text box pass runs. With
                // any other primary table, filter base pairs are added instead and no formulas are
                // changed.
                if (primaryTable == "Billing_Worksheet")
                {
                    ForeachTextBox(LayoutUpdate_2008_1_0_3_ForeachTextBox);
                }
                else
                {
                    // A client sub-report of the billing worksheet reaches the principal client
                    // directly through Client. Other layouts reach it through the ledger entry's
                    // client.
                    string filterValue = layout.IsBillingWorksheetClientSubReport() ? "Client Principal  Client(Client)" : "Client Principal  Client(Ledger Entry Client(Ledger Entry))";
                    AddFilterBasePair(layout, "Billing Worksheet Client  Principal  Client(Billing Worksheet)", filterValue);
                    // The activity, engagement, project, staff and engagement template keys are
                    // added with an empty value, unlike the principal client pair above.
                    AddFilterBasePair(layout, "[Key(Billing Worksheet Activity(Billing Worksheet))]", string.Empty);
                    AddFilterBasePair(layout, "[Key(Billing Worksheet Engagement(Billing Worksheet))]", string.Empty);
                    AddFilterBasePair(layout, "[Key(Billing Worksheet Project(Billing Worksheet))]", string.Empty);
                    AddFilterBasePair(layout, "[Key(Billing Worksheet Staff(Billing Worksheet))]", string.Empty);

                    AddFilterBasePair(layout, "[Key(Engagement Engagement Template(Billing Worksheet Engagement(Billing Worksheet)))]", string.Empty);
                }
            }
            #endregion LayoutUpdate_2008_1_0_3_bodyBillingWorksheetGuid
            #region LayoutUpdate_2008_1_0_3_bodyClientEngagementListGuid
            else if (guid.Equals(ReportDefinition.ClientEngagementListGuid))
            {
                detail.BookmarkField = "[Engagement Client ID Template ID(Engagement)]";
            }
            #endregion LayoutUpdate_2008_1_0_3_bodyClientEngagementListGuid
            #region LayoutUpdate_2008_1_0_3_bodyClientInvestmentAnalysisGuid
            else if (guid.Equals(ReportDefinition.ClientInvestmentAnalysisGuid))
            {
                foreach (SourceDataFilter filter in layout.SourceData.AdditionalSourceData.SourceDataFilters)
                {
                    // The Key( wrapper is removed from the filter's field name, so "Client WIP
                    // Aging(Key(Client)" becomes "Client WIP Aging(Client".
                    ReplaceSourceDataFilterFieldName(filter, "Client WIP Aging(Key(Client)", "Client WIP Aging(Client");
                }
            }
            #endregion LayoutUpdate_2008_1_0_3_bodyClientInvestmentAnalysisGuid
            #region LayoutUpdate_2008_1_0_3_bodyClientListGuid
            else if (guid.Equals(ReportDefinition.ClientListGuid))
            {
                // Clears the primary source data filters. The additional source data filters are
                // not touched.
                layout.SourceData.SourceDataFilters.Clear();
            }
            #endregion LayoutUpdate_2008_1_0_3_bodyClientListGuid
            #region LayoutUpdate_2008_1_0_3_bodyCollectionSummaryGuid
            else if (guid.Equals(ReportDefinition.CollectionSummaryGuid))
            {
                // Each filter is offered all six renames; these old prefixes are distinct, so at
                // most one of them can apply to a given field name.
                foreach (SourceDataFilter filter in layout.SourceData.AdditionalSourceData.SourceDataFilters)
                {
                    ReplaceSourceDataFilterFieldName(filter, "Coll Recap Collected(Key(Client)", "Client Collection Collected Amount(Client");
                    ReplaceSourceDataFilterFieldName(filter, "Coll Recap INV(Key(Client)", "Client Collection Applied Invoice Amount(Client");
                    ReplaceSourceDataFilterFieldName(filter, "Coll Recap DM(Key(Client)", "Client Collection Applied Debit Memo Amount(Client");
                    ReplaceSourceDataFilterFieldName(filter, "Coll Recap SC(Key(Client)", "Client Collection Applied Service Charge Amount(Client");
                    ReplaceSourceDataFilterFieldName(filter, "Coll Recap Unapplied(Key(Client)", "Client Collection Unapplied Amount(Client");
                    ReplaceSourceDataFilterFieldName(filter, "Coll Recap App Count(Key(Client)", "Client Collection Applied Count(Client");
                }
            }
            #endregion LayoutUpdate_2008_1_0_3_bodyCollectionSummaryGuid
            #region LayoutUpdate_2008_1_0_3_bodyInvoiceJournalGuid
            else if (guid.Equals(ReportDefinition.InvoiceJournalGuid))
            {
                // The bookmark is set only when Invoice is the primary table, and it uses the
                // GroupHeader4A section.
                if (primaryTable == "Invoice")
                {
                    layout.Sections["GroupHeader4A"].BookmarkField = "[Invoice Number - Date(Invoice)]";
                }
            }
            #endregion LayoutUpdate_2008_1_0_3_bodyInvoiceJournalGuid
            #region LayoutUpdate_2008_1_0_3_bodyPeriodReconciliationGuid
            else if (guid.Equals(ReportDefinition.PeriodReconciliationGuid))
            {
                // Each filter is offered all eighteen Client WIP renames, each of which strips the
                // Key(Client) wrapper down to Client. After that, the text box pass below adjusts
                // the negated progress formula.
                foreach (SourceDataFilter filter in layout.SourceData.AdditionalSourceData.SourceDataFilters)
                {
                    ReplaceSourceDataFilterFieldName(filter, "Client WIP Aging(Key(Client)", "Client WIP Aging(Client");
                    ReplaceSourceDataFilterFieldName(filter, "Client WIP Produced Time(Key(Client)", "Client WIP Produced Time(Client"); 
                    ReplaceSourceDataFilterFieldName(filter, "Client WIP Produced Expense(Key(Client)", "Client WIP Produced Expense(Client"); 
                    ReplaceSourceDataFilterFieldName(filter, "Client WIP Current Time(Key(Client)", "Client WIP Current Time(Client"); 
                    ReplaceSourceDataFilterFieldName(filter, "Client WIP Aged Time(Key(Client)", "Client WIP Aged Time(Client"); 
                    ReplaceSourceDataFilterFieldName(filter, "Client WIP Current Expense(Key(Client)", "Client WIP Current Expense(Client"); 
                    ReplaceSourceDataFilterFieldName(filter, "Client WIP Aged Expense(Key(Client)", "Client WIP Aged Expense(Client");
                    ReplaceSourceDataFilterFieldName(filter, "Client WIP Progress(Key(Client)", "Client WIP Progress(Client");
                    ReplaceSourceDataFilterFieldName(filter, "Client WIP Standard Time(Key(Client)", "Client WIP Standard Time(Client");
                    ReplaceSourceDataFilterFieldName(filter, "Client WIP Standard Expense(Key(Client)", "Client WIP Standard Expense(Client");
                    ReplaceSourceDataFilterFieldName(filter, "Client WIP Adjusted Time Debit(Key(Client)", "Client WIP Adjusted Time Debit(Client");
                    ReplaceSourceDataFilterFieldName(filter, "Client WIP Adjusted Time Credit(Key(Client)", "Client WIP Adjusted Time Credit(Client");
                    ReplaceSourceDataFilterFieldName(filter, "Client WIP Adjusted Expense Debit(Key(Client)", "Client WIP Adjusted Expense Debit(Client");
                    ReplaceSourceDataFilterFieldName(filter, "Client WIP Adjusted Expense Credit(Key(Client)", "Client WIP Adjusted Expense Credit(Client");
                    ReplaceSourceDataFilterFieldName(filter, "Client WIP Surcharge(Key(Client)", "Client WIP Surcharge(Client");
                    ReplaceSourceDataFilterFieldName(filter, "Client WIP Discount(Key(Client)", "Client WIP Discount(Client");
                    ReplaceSourceDataFilterFieldName(filter, "Client WIP Sales Tax(Key(Client)", "Client WIP Sales Tax(Client");
                    ReplaceSourceDataFilterFieldName(filter, "Client WIP Service Tax(Key(Client)", "Client WIP Service Tax(Client");
                }
                ForeachTextBox(LayoutUpdate_2008_1_0_3_ForeachTextBox);
            }
            #endregion LayoutUpdate_2008_1_0_3_bodyPeriodReconciliationGuid
            #region LayoutUpdate_2008_1_0_3_bodyProjectTemplateListGuid
            else if (guid.Equals(ReportDefinition.ProjectTemplateListGuid))
            {
                ForeachTextBox(LayoutUpdate_2008_1_0_3_ForeachTextBox);
            }
            #endregion LayoutUpdate_2008_1_0_3_bodyProjectTemplateListGuid
            #region LayoutUpdate_2008_1_0_3_bodyStaffBillingRatesGuid
            else if (guid.Equals(ReportDefinition.StaffBillingRatesGuid))
            {
                if (primaryTable == "Staff")
                {
                    // The group header formula and the sub-report's parent link are given the same
                    // rate-table expression, so grouping and linking use one key. Both are changed
                    // only when Staff is the primary table.
                    layout.Sections["GroupHeader2"].Formula = "[Key(Staff Rate Table As Of Date(Staff, Report Date))]";
                    detail.Controls["SubReport_Detail"].ParentReportLink = "[Key(Staff Rate Table As Of Date(Staff, Report Date))]";
                }
            }
            #endregion LayoutUpdate_2008_1_0_3_bodyStaffBillingRatesGuid
            #region LayoutUpdate_2008_1_0_3_bodyTimeExpenseJournalGuid
            else if (guid.Equals(ReportDefinition.TimeExpenseJournalGuid))
            {
                ForeachTextBox(LayoutUpdate_2008_1_0_3_ForeachTextBox);
            }
            #endregion LayoutUpdate_2008_1_0_3_bodyTimeExpenseJournalGuid
            #region LayoutUpdate_2008_1_0_3_bodyTimeExpenseListingGuid
            else if (guid.Equals(ReportDefinition.TimeExpenseListingGuid))
            {
                // Both print conditions gain an explicit (Sheet Entry) argument. "Is Time" is not
                // part of "Is Expense", so the order of the two calls does not matter.
                foreach (ReportControl control in detail.Controls)
                {
                    ReplacePrintWhen(control, "Sheet Entry Activity Method Is Time", "Sheet Entry Activity Method Is Time(Sheet Entry)");
                    ReplacePrintWhen(control, "Sheet Entry Activity Method Is Expense", "Sheet Entry Activity Method Is Expense(Sheet Entry)");
                }
                ForeachTextBox(LayoutUpdate_2008_1_0_3_ForeachTextBox);
            }
            #endregion LayoutUpdate_2008_1_0_3_bodyTimeExpenseListingGuid
        }
        /// <summary>
        /// Callback for the ForeachTextBox calls in LayoutUpdate_2008_1_0_3. It skips boxes with no
        /// conventional formula, reads the GUID again, applies only that report's formula renames
        /// and then abbreviates. GUIDs with no branch here still get the abbreviation.
        /// </summary>
        private void LayoutUpdate_2008_1_0_3_ForeachTextBox(TextBox textBox)
        {
            if (!CustomFormula.ContainsConventionalFormula((string)textBox.Tag))
            { return; }
            CustomReportLayout layout = _customLayout;

            #region LayoutUpdate_2008_1_0_3_bodyAccountsReceivableSummaryGuid
            Guid guid = layout.LicenseReportDefinitionGuidValue;
            if (guid.Equals(ReportDefinition.AccountsReceivableSummaryGuid))
            {
                ReplaceFormula(textBox, "-AR Activity(", "AR Activity Negated(");
            }
            #endregion LayoutUpdate_2008_1_0_3_bodyAccountsReceivableSummaryGuid
            #region LayoutUpdate_2008_1_0_3_bodyBillingWorksheetGuid
            else if (guid.Equals(ReportDefinition.BillingWorksheetGuid))
            {
                // The billing worksheet gets the same AR negation rename as the AR summary. It
                // also gets client field renames, some of which change a bare field name into a
                // call with a Billing Worksheet argument.
                ReplaceFormula(textBox, "-AR Activity(", "AR Activity Negated(");
                ReplaceFormula(textBox, "Billing Worksheet Client Description(", "Billing Worksheet Client  Description(");
                ReplaceFormula(textBox, "Billing Worksheet Client Associate: ID", "Billing Worksheet Client Associate ID(Billing Worksheet)");
                ReplaceFormula(textBox, "Billing Worksheet Client Manager: ID", "Billing Worksheet Client Manager ID(Billing Worksheet)");
                ReplaceFormula(textBox, "Billing Worksheet Client Office: ID", "Billing Worksheet Client Office ID(Billing Worksheet)");
                ReplaceFormula(textBox, "Billing Worksheet Client Partner: ID", "Billing Worksheet Client Partner ID(Billing Worksheet)");
                ReplaceFormula(textBox, "Billing Worksheet Client Totals Description", "Billing Worksheet Client Totals Description(Billing Worksheet)");
            }
            #endregion LayoutUpdate_2008_1_0_3_bodyBillingWorksheetGuid
            #region LayoutUpdate_2008_1_0_3_bodyPeriodReconciliationGuid
            else if (guid.Equals(ReportDefinition.PeriodReconciliationGuid))
            {
                // A leading unary minus becomes an explicit multiplication, so "-Client WIP
                // Progress Plus Standard(" turns into "-1 * Client WIP Progress Plus Standard(".
                ReplaceFormula(textBox, "-Client WIP Progress Plus Standard(", "-1 * Client WIP Progress Plus Standard(");
            }
            #endregion LayoutUpdate_2008_1_0_3_bodyPeriodReconciliationGuid
            #region LayoutUpdate_2008_1_0_3_bodyProjectTemplateListGuid
            else if (guid.Equals(ReportDefinition.ProjectTemplateListGuid))
            {
                // An empty new prefix together with ")" removes the Translate Terms( wrapper and
                // leaves only the inner expression.
                ReplaceFormula(textBox, "Translate Terms(", string.Empty, ")");
            }
            #endregion LayoutUpdate_2008_1_0_3_bodyProjectTemplateListGuid
            #region LayoutUpdate_2008_1_0_3_bodyTimeExpenseJournalGuid
            else if (guid.Equals(ReportDefinition.TimeExpenseJournalGuid))
            {
                // The bare abbreviation field gets an explicit (Sheet Entry) argument, the same
                // rename the time listing branch uses below.
                ReplaceFormula(textBox, "Sheet Entry Activity Method Abbrev", "Sheet Entry Activity Method Abbrev(Sheet Entry)");
            }
            #endregion LayoutUpdate_2008_1_0_3_bodyTimeExpenseJournalGuid
            #region LayoutUpdate_2008_1_0_3_bodyTimeExpenseListingGuid
            else if (guid.Equals(ReportDefinition.TimeExpenseListingGuid))
            {
                ReplaceFormula(textBox, "Sheet Entry Activity Method Abbrev", "Sheet Entry Activity Method Abbrev(Sheet Entry)");
                ReplaceFormula(textBox, "Sheet Entry Activity Class Abbrev", "Sheet Entry Activity Class Abbrev(Sheet Entry)");
                // Period Closed and Period Open are renamed to their Amount forms; the bracket and
                // any arguments after it are kept as they were.
                ReplaceFormula(textBox, "Sheet Entry Period Closed(", "Sheet Entry Period Closed Amount(");
                ReplaceFormula(textBox, "Sheet Entry Period Open(", "Sheet Entry Period Open Amount(");
            }
            #endregion LayoutUpdate_2008_1_0_3_bodyTimeExpenseListingGuid
            // Abbreviation runs last here too, after any renames for this report.
            AbbreviateTextBoxTextProperty(textBox);
        }
    }
}
