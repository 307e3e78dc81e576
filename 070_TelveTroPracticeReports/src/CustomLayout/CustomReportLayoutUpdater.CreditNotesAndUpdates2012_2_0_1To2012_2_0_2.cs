/*
 * Upgrades a saved custom report layout in place by rewriting the formula text of named controls,
 * adding and moving controls, and replacing page-header labels with text boxes. All of it works on
 * the shared _customLayout, which every method reads and changes through section names and control
 * names. The two top-level dispatchers pick their edits from the layout's report definition GUID,
 * from whether it is a subreport or main layout, and from its primary table. The credit-note
 * method adds each amount control before calling the adjust helper, because that helper finds the
 * control by name.
 */
using System;
using System.Collections.Generic;
using TelveTro.Common.Reports;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Toc;

namespace TelveTro.Practice.Reports.CustomLayout
{
    partial class CustomReportLayoutUpdater
    {
        /// <summary>
        /// Extends one reconciliation section with a reversals row and a recovered-WIP row, and
        /// rewrites its existing amount formulas so recovered time and expense are taken out. Every
        /// control name is built as sectionName plus a suffix, so the same edits can be applied to
        /// each footer section that carries these controls.
        /// </summary>
        private void LayoutUpdate_2016_2_0_1_AddCreditNoteControlsToPeriodReconciliation(string sectionName)
        {
            // Looked up once because the two AddTextControl calls need the section object, while
            // the other helpers take the section name.
            ReportSection section = _customLayout.Sections[sectionName];

            // Add Credit Notes
            AddTextControl(section, sectionName + "_AR_CN_Text",
               "", "Tahoma", 8, 8, 1.0f, 1.5313f, 0.1875f, "Reversals");
            // The formula negates AR Activity for the INVC type, so the credit-note amount shows
            // with the opposite sign. The argument 140.625f / 15f works out to 9.375.
            AddTextControl(section, sectionName + "_AR_CN_Amt",
               "", "Tahoma", 8, 140.625f / 15f, 1.125f, 1.5313f, 0.1875f, "[-1 * AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), INVC)]", "");
            // Must run after AddTextControl: the adjust helper fetches the control by name and
            // casts it, so it has to exist already.
            LayoutUpdate_2016_2_0_1_AdjustCreditNoteControlInPeriodReconciliation(sectionName, sectionName + "_AR_CN_Amt");

            // Adjust the Invoice Activity to exclude Credit Notes
            this.ReplaceFormulaExactly(sectionName, sectionName + "_AR_InvAmt",
                "[AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), INV)]",
                "[AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), INVD)]");

            // Subtract out the recovered WIP
            ReplaceFormulaExactly(sectionName, sectionName + "_WIP_BillTmExAmt",
                "[Client WIP Standard(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                "[Client WIP Standard(Client, Detail Line Date From(1), Detail Line Date To(1)) - (Client WIP Recovered Time(Client, Detail Line Date From(1), Detail Line Date To(1)) + Client WIP Recovered Expense(Client, Detail Line Date From(1), Detail Line Date To(1)))]");
            // The total is a negated value, so adding the recovered time and expense back takes
            // them out of the positive amount. For example, progress plus standard 1000 and
            // recovered 200 give -1000 + 200 = -800, which is -(1000 - 200).
            ReplaceFormulaExactly(sectionName, sectionName + "_WIP_BillTotalAmt",
                "[-1 * Client WIP Progress Plus Standard(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                "[-1 * Client WIP Progress Plus Standard(Client, Detail Line Date From(1), Detail Line Date To(1)) + (Client WIP Recovered Time(Client, Detail Line Date From(1), Detail Line Date To(1)) + Client WIP Recovered Expense(Client, Detail Line Date From(1), Detail Line Date To(1)))]");

            // The time and expense lines each subtract only their own recovered figure. The
            // combined line below subtracts both.
            ReplaceFormulaExactly(sectionName, sectionName + "_BS_BillTimeAmt",
                "[Client WIP Standard Time(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                "[Client WIP Standard Time(Client, Detail Line Date From(1), Detail Line Date To(1)) - Client WIP Recovered Time(Client, Detail Line Date From(1), Detail Line Date To(1))]");
            ReplaceFormulaExactly(sectionName, sectionName + "_BS_BillExpsAmt",
                "[Client WIP Standard Expense(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                "[Client WIP Standard Expense(Client, Detail Line Date From(1), Detail Line Date To(1)) - Client WIP Recovered Expense(Client, Detail Line Date From(1), Detail Line Date To(1))]");
            // Same replacement as _WIP_BillTmExAmt above, applied to the matching control in the
            // billing-summary block.
            ReplaceFormulaExactly(sectionName, sectionName + "_BS_BillTmExAmt",
                "[Client WIP Standard(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                "[Client WIP Standard(Client, Detail Line Date From(1), Detail Line Date To(1)) - (Client WIP Recovered Time(Client, Detail Line Date From(1), Detail Line Date To(1)) + Client WIP Recovered Expense(Client, Detail Line Date From(1), Detail Line Date To(1)))]");
            // The recovered adjusted time is added here only when it is above zero. The write-down
            // line below adds it only when it is below zero. With recovered adjusted time 50,
            // write-up gains 50 and write-down gains 0. With -30, write-up gains 0 and write-down
            // gains -30. A zero goes to neither.
            ReplaceFormulaExactly(sectionName, sectionName + "_BS_WrUpTimeAmt",
                "[Client WIP Adjusted Time Debit(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                "[Client WIP Adjusted Time Debit(Client, Detail Line Date From(1), Detail Line Date To(1)) + IF([Client WIP Recovered Time Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1))] > 0, Client WIP Recovered Time Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1)), 0)]");
            // Mirror of the write-up formula: it takes the negative part of recovered adjusted
            // time, so each value lands in exactly one of the two lines.
            ReplaceFormulaExactly(sectionName, sectionName + "_BS_WrDnTimeAmt",
                "[Client WIP Adjusted Time Credit(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                "[Client WIP Adjusted Time Credit(Client, Detail Line Date From(1), Detail Line Date To(1)) + IF([Client WIP Recovered Time Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1))] < 0, Client WIP Recovered Time Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1)), 0)]");
            // Same positive/negative split as for time, using the expense debit and credit
            // controls and recovered adjusted expense.
            ReplaceFormulaExactly(sectionName, sectionName + "_BS_WrUpExpsAmt",
                "[Client WIP Adjusted Expense Debit(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                "[Client WIP Adjusted Expense Debit(Client, Detail Line Date From(1), Detail Line Date To(1)) + IF([Client WIP Recovered Expense Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1))] > 0, Client WIP Recovered Expense Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1)), 0)]");
            ReplaceFormulaExactly(sectionName, sectionName + "_BS_WrDnExpsAmt",
                "[Client WIP Adjusted Expense Credit(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                "[Client WIP Adjusted Expense Credit(Client, Detail Line Date From(1), Detail Line Date To(1)) + IF([Client WIP Recovered Expense Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1))] < 0, Client WIP Recovered Expense Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1)), 0)]");
            // The net adjustment adds both recovered adjusted amounts without the sign split, so
            // it equals the sum of what the four write-up/write-down lines gained.
            ReplaceFormulaExactly(sectionName, sectionName + "_BS_BillAdjAmt",
                "[Client WIP Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                "[Client WIP Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1)) + (Client WIP Recovered Time Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1)) + Client WIP Recovered Expense Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1)))]");
            // Subtracts recovered time plus recovered expense, less both recovered adjusted
            // amounts. With time 100, expense 20, adjusted time 10 and adjusted expense 0, the
            // amount drops by 100 + 20 - 10 - 0 = 110.
            ReplaceFormulaExactly(sectionName, sectionName + "_BS_BillAmtAmt",
                "[Client WIP Billed(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                "[Client WIP Billed(Client, Detail Line Date From(1), Detail Line Date To(1)) - (Client WIP Recovered Time(Client, Detail Line Date From(1), Detail Line Date To(1)) + Client WIP Recovered Expense(Client, Detail Line Date From(1), Detail Line Date To(1)) - Client WIP Recovered Time Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1)) - Client WIP Recovered Expense Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1)))]");
            // Uses the same subtracted expression as _BS_BillAmtAmt, so the total moves by the
            // same amount as the billed line.
            ReplaceFormulaExactly(sectionName, sectionName + "_BS_BillTotalAmt",
                "[Client WIP Progress Plus Billed(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                "[Client WIP Progress Plus Billed(Client, Detail Line Date From(1), Detail Line Date To(1)) - (Client WIP Recovered Time(Client, Detail Line Date From(1), Detail Line Date To(1)) + Client WIP Recovered Expense(Client, Detail Line Date From(1), Detail Line Date To(1)) - Client WIP Recovered Time Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1)) - Client WIP Recovered Expense Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1)))]");
            // The invoiced total takes the same deduction, keeping it in step with the two billed
            // totals above.
            ReplaceFormulaExactly(sectionName, sectionName + "_BS_InvTotalAmt",
                "[Client WIP Total Invoiced(Client, Detail Line Date From(1), Detail Line Date To(1))]",
                "[Client WIP Total Invoiced(Client, Detail Line Date From(1), Detail Line Date To(1)) - (Client WIP Recovered Time(Client, Detail Line Date From(1), Detail Line Date To(1)) + Client WIP Recovered Expense(Client, Detail Line Date From(1), Detail Line Date To(1)) - Client WIP Recovered Time Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1)) - Client WIP Recovered Expense Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1)))]");

            // Move the Revenue Amounts Down 3/16ths of an inch
            _customLayout.GetReportControl(sectionName, sectionName + "_WIP_BillExAgUL").Control.Top += (3.0f / 16.0f);  // Excess aging line
            // Each lookup is dereferenced with no null check, so every control listed in this
            // block must already exist in the section. Each one moves down by the same 0.1875 so
            // their spacing stays the same.
            _customLayout.GetReportControl(sectionName, sectionName + "_WIP_BillTmExText").Control.Top += (3.0f / 16.0f);// Before adjustment text
            _customLayout.GetReportControl(sectionName, sectionName + "_WIP_BillTmExAmt").Control.Top += (3.0f / 16.0f); // Before adjustment amount
            _customLayout.GetReportControl(sectionName, sectionName + "_WIP_BillProgText").Control.Top += (3.0f / 16.0f); // Adjustment text
            _customLayout.GetReportControl(sectionName, sectionName + "_WIP_BillProgAmt").Control.Top += (3.0f / 16.0f); // Adjustment amount
            _customLayout.GetReportControl(sectionName, sectionName + "_WIP_BillProgUL").Control.Top += (3.0f / 16.0f); // progress line
            _customLayout.GetReportControl(sectionName, sectionName + "_WIP_BillTotalText").Control.Top += (3.0f / 16.0f); // Revenue Billed text
            _customLayout.GetReportControl(sectionName, sectionName + "_WIP_BillTotalAmt").Control.Top += (3.0f / 16.0f); // Revenue Billed amount
            _customLayout.GetReportControl(sectionName, sectionName + "_WIP_EndBalText").Control.Top += (3.0f / 16.0f); // End WIP text
            _customLayout.GetReportControl(sectionName, sectionName + "_WIP_EndBalAmt").Control.Top += (3.0f / 16.0f); // End WIP Amount
            _customLayout.GetReportControl(sectionName, sectionName + "_WIP_EndBalUL1").Control.Top += (3.0f / 16.0f); // equal aging line
            _customLayout.GetReportControl(sectionName, sectionName + "_WIP_EndBalUL2").Control.Top += (3.0f / 16.0f); // equal aging line
            _customLayout.GetReportControl(sectionName, sectionName + "_WIP_BillTotalUL").Control.Top += (3.0f / 16.0f); // revenue line

            // The expression 1.0f / 64.0f * 96.0f equals 1.5, the same value written as 96f / 64f
            // for the amount control below. The last numeric argument, 3/16, is the same 0.1875 by
            // which the rows above were moved.
            AddTextControl(section, sectionName + "_WIP_RecoverText", "", "Tahoma", 8, 0,
                1.0f / 64.0f * 96.0f, 3.0f, (3.0f / 16.0f), "Recovered WIP");
            // The recovered total is negated, which matches the sign handling of the other negated
            // amounts in this section.
            AddTextControl(section, sectionName + "_WIP_RecoverAmt", "", "Tahoma", 8, 96f / 64f,
                1.125f, 3.0f, (3.0f / 16.0f), "[-1 * (Client WIP Recovered Time(Client, Detail Line Date From(1), Detail Line Date To(1)) + Client WIP Recovered Expense(Client, Detail Line Date From(1), Detail Line Date To(1)))]");
            // Gets the same number format, centering and summary settings as the credit-note
            // amount.
            LayoutUpdate_2016_2_0_1_AdjustCreditNoteControlInPeriodReconciliation(sectionName, sectionName + "_WIP_RecoverAmt");
        }

        /// <summary>
        /// Formats an amount text box and makes it summarize over its section. The control must be
        /// a DataDynamics TextBox, or the cast below throws.
        /// </summary>
        private void LayoutUpdate_2016_2_0_1_AdjustCreditNoteControlInPeriodReconciliation(string sectionName, string controlName)
        {
            ReportControl amtControl = _customLayout.GetReportControl(sectionName, controlName);
            // The format string is passed as given. Decimal alignment is switched on with it.
            amtControl.OutputFormatType = "Number.2,-";
            amtControl.AlignDecimals = true;

            // The cast is needed because the summary properties exist on the ActiveReports
            // TextBox, not on the ReportControl wrapper.
            DataDynamics.ActiveReports.TextBox amtTextbox =
                 (DataDynamics.ActiveReports.TextBox)amtControl.Control;
            amtTextbox.Alignment = TextAlignment.Center;

            // The report footer has no matching group header, so SummaryGroup is left as it is
            // there.
            if (sectionName != "ReportFooter")
            {
                // The footer is tied to its header by name. For example, GroupFooter2 becomes
                // GroupHeader2. Replace changes every occurrence of "Footer" in the name.
                amtTextbox.SummaryGroup = sectionName.Replace("Footer", "Header");
            }

            // Only the report footer gets a grand total. Every other section gets a subtotal over
            // the group set above.
            amtTextbox.SummaryType = sectionName == "ReportFooter"
              ? SummaryType.GrandTotal
              : SummaryType.SubTotal;
        }

        /// <summary>
        /// Runs at most one branch of the GUID chain, whichever matches first. The primary-table
        /// check afterwards is separate and runs for any report whose source table matches.
        /// </summary>
        private void LayoutUpdate_2012_2_0_1()
        {
            // Read once and used in two branches of the chain below.
            bool isSubReport = _customLayout.IsSubReport;

            System.Guid reportID = _customLayout.LicenseReportDefinitionGuidValue;
            // Subreports sharing this definition are skipped, so only the main layout's page
            // header is rebuilt.
            if (reportID.Equals(ReportDefinition.AccountsReceivableApplicationsGuid) && !isSubReport)
            {
                // Each call skips a missing control, so a layout that lacks some of these headers
                // still converts the rest.
                LayoutUpdate_2012_2_0_1_ReplacePageHeaderLabel("PageHeader_ID");
                LayoutUpdate_2012_2_0_1_ReplacePageHeaderLabel("PageHeader_Desc");
                LayoutUpdate_2012_2_0_1_ReplacePageHeaderLabel("PageHeader_Type");
                LayoutUpdate_2012_2_0_1_ReplacePageHeaderLabel("PageHeader_Date");
                LayoutUpdate_2012_2_0_1_ReplacePageHeaderLabel("PageHeader_Reference");
                LayoutUpdate_2012_2_0_1_ReplacePageHeaderLabel("PageHeader_Debit");
                LayoutUpdate_2012_2_0_1_ReplacePageHeaderLabel("PageHeader_Credit");
                LayoutUpdate_2012_2_0_1_ReplacePageHeaderLabel("PageHeader_Applied");
                LayoutUpdate_2012_2_0_1_ReplacePageHeaderLabel("PageHeader_Open");
            }
            else if (reportID.Equals(ReportDefinition.BillingAnalysisGuid))
            {
                // Uses the shared helper that turns "Tot" into "Total".
                LayoutUpdate_2012_2_0_1_ReplacePageHeaderTotal("PageHeader_PercentTotal2");
            }
            else if (reportID.Equals(ReportDefinition.ProductionAnalysisGuid))
            {
                // The old text keeps its exact leading spaces, so only a header still set to that
                // spacing is rewritten to a plain centered "%".
                ReplaceFormulaExactly("PageHeader", "PageHeader_BillablePct2", "  %",
                    "%", 0.4375f, 8, 0, TextAlignment.Center);

                LayoutUpdate_2012_2_0_1_ReplacePageHeaderTotal("PageHeader_BillableAmtPct2");
                LayoutUpdate_2012_2_0_1_ReplacePageHeaderTotal("PageHeader_CostPct2");
                LayoutUpdate_2012_2_0_1_ReplacePageHeaderTotal("PageHeader_MarginPct2");
                LayoutUpdate_2012_2_0_1_ReplacePageHeaderTotal("PageHeader_TotalHoursPct2");
            }
            else if (reportID.Equals(ReportDefinition.RoutingSheetGuid) && !isSubReport)
            {
                // The new text puts a Singular Term lookup in front of " Name" in place of the
                // fixed word "Contact".
                ReplaceFormulaExactly("GroupHeader3A", "ClientContact_Text", "Contact Name",
                    "[Singular Term(Contact)] Name");
            }
            else if (ReportDefinition.IsLetterLayout(reportID))
            {
                // Rebuilds the older body text by putting a space after the period before
                // "\r\n\r\nSincerely,". A layout that still holds that variant gets the current
                // LetterBody. If LetterBody has no such sequence, oldBody equals LetterBody and
                // the replacement changes nothing.
                string oldBody = LetterBody.Replace(".\r\n\r\nSincerely,", ". \r\n\r\nSincerely,");
                ReplaceFormulaExactly("Detail", "LetterBody", oldBody, LetterBody);
            }

            // Swaps two-part name expressions for single combined functions. For Client layouts,
            // the partner's first and last name and the contact's salutation and name are each
            // merged.
            if (_customLayout.SourceData.PrimaryTable == "Client")
            {
                LayoutUpdate_2012_2_0_1_ReplaceFormulas(
                    "[Staff first name(Client partner  staff(Client))] [Staff last name(Client partner  staff(Client))]",
                    "[Staff First Name Last Name(Client partner  staff(Client))]",
                    "[Contact salutation(Client contact(Client))] [Contact name(Client contact(Client))]",
                    "[Contact Salutation Name(Client contact(Client))]");
            }
            else if (_customLayout.SourceData.PrimaryTable == "Billing_Decision")
            {
                // Only one pair is passed here, so the optional second pair stays null and is not
                // added.
                LayoutUpdate_2012_2_0_1_ReplaceFormulas(
                    "[Staff last name(Sheet Entry staff(Billing Decision sheet entry(Billing Decision)))], [Staff first name(Sheet Entry staff(Billing Decision sheet entry(Billing Decision)))]",
                    "[Staff Last Name First Name(Sheet Entry staff(Billing Decision sheet entry(Billing Decision)))]" );
            }
        }

        /// <summary>
        /// Collects one or two old/new formula pairs and applies them to every control through the
        /// class's ForeachControl, which takes the utility's ForeachControl as its callback.
        /// </summary>
        private void LayoutUpdate_2012_2_0_1_ReplaceFormulas(string oldText, string newText, string oldText2 = null, string newText2 = null)
        {
            ReplaceFormulasUtility utility = new ReplaceFormulasUtility();
            utility.AddToList(oldText, newText);
            // The second pair is added only when both of its halves are given. A pair with one
            // null side is dropped.
            if (oldText2 != null && newText2 != null)
            {
                utility.AddToList(oldText2, newText2);
            }
            // Gives the utility a reference back to this updater before the control walk starts.
            utility.AbbreviateTextUpdater = this;
            ForeachControl(utility.ForeachControl);
        }

        /// <summary>
        /// Every call targets the PageHeader section and changes "Tot" to "Total". The remaining
        /// arguments are the same on each call.
        /// </summary>
        private void LayoutUpdate_2012_2_0_1_ReplacePageHeaderTotal(string controlName)
        {
            ReplaceFormulaExactly("PageHeader", controlName, "Tot", "Total", 0.4375f, 8, 0, null);
        }

        /// <summary>
        /// Replaces a page-header Label with a TextBox that keeps its name, geometry and
        /// appearance, and uses the label text as its formula. If the name is not found, nothing is
        /// done. If it is found, the control must be a Label, or the cast throws.
        /// </summary>
        private void LayoutUpdate_2012_2_0_1_ReplacePageHeaderLabel(string controlName)
        {
            ReportControl control = _customLayout.GetReportControl("PageHeader", controlName);
            if (control != null)
            {
                DataDynamics.ActiveReports.Label label = (DataDynamics.ActiveReports.Label)control.Control;

                DataDynamics.ActiveReports.TextBox newTextbox = ReportUtility.CreateTextBox();
                // Copying Name keeps later lookups by the same control name working after the
                // swap.
                newTextbox.Name = label.Name;
                newTextbox.Left = label.Left;
                newTextbox.Width = label.Width;
                newTextbox.Top = label.Top;
                newTextbox.Height = label.Height;
                // The label's text is passed as both arguments of SetFormula.
                newTextbox.SetFormula(label.Text, label.Text);
                newTextbox.Alignment = label.Alignment;
                newTextbox.BackColor = label.BackColor;
                newTextbox.CharacterSpacing = label.CharacterSpacing;
                newTextbox.Font = label.Font;
                newTextbox.ForeColor = label.ForeColor;
                newTextbox.LineSpacing = label.LineSpacing;
                newTextbox.MultiLine = label.MultiLine;
                newTextbox.Padding = label.Padding;
                newTextbox.VerticalAlignment = label.VerticalAlignment;
                newTextbox.Visible = label.Visible;
                newTextbox.WordWrap = label.WordWrap;
                // Strips three style fragments from the new text box's default style if they are
                // present. Replace leaves the string unchanged when a fragment is missing. The
                // first fragment includes its trailing space.
                newTextbox.Style = newTextbox.Style.
                    Replace("color: #000000; ", string.Empty).
                    Replace("; vertical-align: top", string.Empty).
                    Replace("; white-space: inherit", string.Empty);

                // Uses the same PageHeader section the control was found in, so the remove and add
                // act on one control collection.
                Section section = _customLayout.Sections["PageHeader"].Section;
                section.Controls.Remove(label);
                section.Controls.Add(newTextbox);
                // Points the ReportControl wrapper at the new text box, so later code using this
                // wrapper sees the text box, not the removed label.
                control.Control = newTextbox;
            }
        }

        /// <summary>
        /// Applies one report-specific set of header text changes, chosen by GUID, and only for
        /// main report layouts. Other layouts are left untouched.
        /// </summary>
        private void LayoutUpdate_2012_2_0_2()
        {
            if (_customLayout.IsMainReportLayout())
            {
                System.Guid reportID = _customLayout.LicenseReportDefinitionGuidValue;
                if (reportID.Equals(ReportDefinition.AccountsReceivableLedgerGuid))
                {
                    // The AR ledger only expands the beginning-balance header. The recap below
                    // also expands service charge, ending balance and adjustments.
                    ReplaceFormulaExactly("PageHeader", "PageHeader_BegBal", "Beg Bal",
                        "Beginning Balance", 1, 8, 0, null);
                }
                else if (reportID.Equals(ReportDefinition.AccountsReceivableRecapGuid))
                {
                    ReplaceFormulaExactly("PageHeader", "PageHeader_BegBal", "Beg Bal",
                        "Beginning Balance", 1, 8, 0, null);
                    // The service charge header becomes a Plural Term lookup in place of fixed
                    // text.
                    ReplaceFormulaExactly("PageHeader", "PageHeader_SvcChg", "Svc Chg",
                        "[Plural Term(Firm:Service Charge)]", 1, 8, 0, null);
                    ReplaceFormulaExactly("PageHeader", "PageHeader_EndBal", "End Bal",
                        "Ending Balance", 1, 8, 0, null);
                    ReplaceFormulaExactly("PageHeader", "PageHeader_Adjust", "Adj",
                        "Adjustments", 1, 8, 0, null);
                }
                else if (reportID.Equals(ReportDefinition.AccountsReceivableSummaryGuid))
                {
                    ReplaceFormulaExactly("PageHeader", "PageHeader_Adjust", "Adj",
                        "Adjustments", 0.6875f, 8, 0, null);

                    // Also rewrites the beginning- and ending-balance headers, through the shared
                    // helper.
                    LayoutUpdate_2012_2_0_2_ReplacePageHeaderBegEndBal("PageHeader_SvcChg",
                        "Svc Chg", "[Plural Term(Firm:Service Charge)]");
                }
                else if (reportID.Equals(ReportDefinition.BilledTaxSummaryGuid))
                {
                    // Both tax columns get the same vertical alignment change.
                    LayoutUpdate_2012_2_0_2_SetPageHeaderVerticalAlignment("PageHeader_TaxableAmount");
                    LayoutUpdate_2012_2_0_2_SetPageHeaderVerticalAlignment("PageHeader_TaxAmount");
                }
                else if (reportID.Equals(ReportDefinition.BillingAnalysisGuid))
                {
                    // This call passes -1 as its last argument, where most other calls pass
                    // VerticalAlignment.Top cast to int.
                    LayoutUpdate_2012_2_0_2_ReplacePageHeaderMultiLine("PageHeader_BilledAmount1",
                        "Billed Amt", "Billed Amount", 0.75f, -1);

                    // Shared helper for the "Hrs/Units" header. The 0.625f goes in as its
                    // minimumWidth.
                    LayoutUpdate_2012_2_0_2_ReplaceHeaderHoursAndUnits("PageHeader",
                        "PageHeader_Hours1", 0.625f);
                }
                else if (reportID.Equals(ReportDefinition.BillingWorksheetGuid))
                {
                    // The billing worksheet's changes are handled in a separate method.
                    LayoutUpdate_2012_2_0_2_HandleBillingWorksheet();
                }
                else if (reportID.Equals(ReportDefinition.ClientInvestmentAnalysisGuid))
                {
                    // Four headers are changed here. The last three pass null as the new text, and
                    // the calls differ only in their old text.
                    LayoutUpdate_2012_2_0_2_ReplacePageHeaderMultiLine("PageHeader_EndBal",
                        "End Bal", "Ending Balance", 0.75f, (int)VerticalAlignment.Top);
                    LayoutUpdate_2012_2_0_2_ReplacePageHeaderMultiLine("PageHeader_Total",
                        "Total Exposure", null, 0.75f, (int)VerticalAlignment.Top);
                    LayoutUpdate_2012_2_0_2_ReplacePageHeaderMultiLine("PageHeader_LastDate",
                        "Last Inv/Pmt Date", null, 0.75f, (int)VerticalAlignment.Top);
                    LayoutUpdate_2012_2_0_2_ReplacePageHeaderMultiLine("PageHeader_LastAmt",
                        "Last Inv/Pmt Amount", null, 0.75f, (int)VerticalAlignment.Top);

                    // Each footer's AR label is paired with one page-header date control, numbered
                    // 1 to 5 from GroupFooter4 up to ReportFooter.
                    LayoutUpdate_2012_2_0_2_ReplaceHeaderARAndMoveDate("GroupFooter4",
                        "Detail_AR", "PageHeader_Date1");
                    LayoutUpdate_2012_2_0_2_ReplaceHeaderARAndMoveDate("GroupFooter3",
                        "GroupFooter3_AR", "PageHeader_Date2");
                    LayoutUpdate_2012_2_0_2_ReplaceHeaderARAndMoveDate("GroupFooter2",
                        "GroupFooter2_AR", "PageHeader_Date3");
                    LayoutUpdate_2012_2_0_2_ReplaceHeaderARAndMoveDate("GroupFooter1",
                        "GroupFooter1_AR", "PageHeader_Date4");
                    LayoutUpdate_2012_2_0_2_ReplaceHeaderARAndMoveDate("ReportFooter",
                        "ReportFooter_AR", "PageHeader_Date5");
                }
                else if (reportID.Equals(ReportDefinition.InvoiceJournalGuid))
                {
                    // The invoice-number header is expanded here. The hours/units and WIP amount
                    // headers are in GroupHeader4B.
                    LayoutUpdate_2012_2_0_2_ReplacePageHeaderMultiLine("PageHeader_Number", "Inv #",
                        "Invoice Number", 0.5625f, (int)VerticalAlignment.Top);

                    LayoutUpdate_2012_2_0_2_ReplaceHeaderHoursAndUnits("GroupHeader4B",
                        "DetailHeaderUnits", 0.75f);

                    ReplaceFormulaExactly("GroupHeader4B", "DetailHeaderAmount", "WIP Amt",
                        "WIP Amount", 0.75f, 8, 0, null);
                }
                else if (reportID.Equals(ReportDefinition.InvoiceReceiptsAnalysisGuid))
                {
                    // The new text is built from the old text by replacing "Ref:" with
                    // "Reference:", so the ledger-entry expression in brackets stays identical.
                    ReplaceFormulaExactly("GroupFooter5", "EntryReference", "Ref: [Ledger Entry reference(Billing Decision Collection collection source  ledger entry(Billing Decision Collection))]",
                        "Ref: [Ledger Entry reference(Billing Decision Collection collection source  ledger entry(Billing Decision Collection))]".Replace("Ref:", "Reference:"), 1.5f, 8, 0, null);
                }
                else if (reportID.Equals(ReportDefinition.PeriodReconciliationGuid))
                {
                    // Update Time & Exp to Time & Expense, could not use ReplaceFormula here since it is identical for some dropdown options in the parameter and ReplaceFormula would match a 'contains' which would not work
                    this.ReplaceFormulaExactly("GroupFooter2", "GroupFooter2_WIP_BillTmExText", "Time & Exp Billed (std)", "Time & Expense Billed (std)", 1.5f, 8, 0, null);
                    // The _BS_ text controls pass 1.25f and 3 where the _WIP_ ones pass 1.5f and
                    // 0. The same pattern repeats for GroupFooter1 and ReportFooter below.
                    this.ReplaceFormulaExactly("GroupFooter2", "GroupFooter2_BS_BillTmExText", "Time & Exp Billed (std)", "Time & Expense Billed (std)", 1.25f, 8, 3, null);

                    // GroupFooter2 is the WIP Total For, this is WIP for a time period
                    this.ReplaceFormulaExactly("GroupFooter2", "GroupFooter2_BS_BillAmtText", "Time & Exp Billed Amount", "Time & Expense Billed Amount", 1.5f, 8, 1, null);

                    // Update Time & Exp to Time & Expense, could not use ReplaceFormula here since it is identical for some dropdown options in the parameter and ReplaceFormula would match a 'contains' which would not work
                    this.ReplaceFormulaExactly("GroupFooter1", "GroupFooter1_WIP_BillTmExText", "Time & Exp Billed (std)", "Time & Expense Billed (std)", 1.5f, 8, 0, null);
                    // Same two-line change as GroupFooter2, applied to GroupFooter1's controls.
                    this.ReplaceFormulaExactly("GroupFooter1", "GroupFooter1_BS_BillTmExText", "Time & Exp Billed (std)", "Time & Expense Billed (std)", 1.25f, 8, 3, null);

                    // GroupFooter1 is the Revenue Total For, this is revenue for a time period
                    this.ReplaceFormulaExactly("GroupFooter1", "GroupFooter1_BS_BillAmtText", "Time & Exp Billed Amount", "Time & Expense Billed Amount", 1.5f, 8, 1, null);

                    // Update Time & Exp to Time & Expense, could not use ReplaceFormula here since it is identical for some dropdown options in the parameter and ReplaceFormula would match a 'contains' which would not work
                    this.ReplaceFormulaExactly("ReportFooter", "ReportFooter_WIP_BillTmExText", "Time & Exp Billed (std)", "Time & Expense Billed (std)", 1.5f, 8, 0, null);
                    // Same pattern again for the report-level totals.
                    this.ReplaceFormulaExactly("ReportFooter", "ReportFooter_BS_BillTmExText", "Time & Exp Billed (std)", "Time & Expense Billed (std)", 1.25f, 8, 3, null);

                    // ReportFooter is the Totals, this is WIP totals for a time period
                    this.ReplaceFormulaExactly("ReportFooter", "ReportFooter_BS_BillAmtText", "Time & Exp Billed Amount", "Time & Expense Billed Amount", 1.5f, 8, 1, null);
                }
                else if (reportID.Equals(ReportDefinition.ProductionAnalysisGuid))
                {
                    // The old text must match its leading spaces and the irregular "Ho u r s"
                    // spacing exactly. The new text is evenly spaced and centered.
                    ReplaceFormulaExactly("PageHeader", "PageHeader_HoursHeader",
                        "      - - - - Ho u r s / U n i t s - - - -",
                        "- - - - H o u r s / U n i t s - - - -", 1.875f, 8, 0, TextAlignment.Center);
                    LayoutUpdate_2012_2_0_2_ReplacePageHeaderMultiLine("PageHeader_BillableAmt",
                        "Billable Amt", "Billable Amount", 0.8125f, -1);
                }
                else if (reportID.Equals(ReportDefinition.ReceiptAdjustmentJournalGuid))
                {
                    // Uses the short overload with no width, size or alignment arguments.
                    ReplaceFormulaExactly("PageHeader", "PageHeader_Reference",
                        "Reference #", "Reference");
                }
                else if (reportID.Equals(ReportDefinition.StaffBenefitsSummaryGuid))
                {
                    // This section passes 10 where the other calls in this method pass 8.
                    ReplaceFormulaExactly("GroupHeader4B", "DetailHeader_Hours",
                        "Hrs", "Hours", 0.75f, 10, 0, null);
                    ReplaceFormulaExactly("GroupHeader4B", "DetailHeader_RunBal",
                        "Bal", "Balance", 0.75f, 10, 0, null);
                }
                else if (reportID.Equals(ReportDefinition.TaskTrackingGuid))
                {
                    // The project-number header keeps its Singular Term lookup and only changes
                    // the abbreviation after it.
                    LayoutUpdate_2012_2_0_2_ReplacePageHeaderMultiLine("PageHeader_ProjectNumber",
                        "[Singular Term(Project)] No.", "[Singular Term(Project)] Number", 0.9375f, (int)VerticalAlignment.Top);
                    LayoutUpdate_2012_2_0_2_ReplacePageHeaderMultiLine("PageHeader_BudgetHours",
                        "Bdgt Hrs", "Budget Hours", 0.625f, (int)VerticalAlignment.Top);
                }
                else if (reportID.Equals(ReportDefinition.WorkInProcessSummaryGuid))
                {
                    // The Adjusted header gets the middle-column treatment, framed by the
                    // beginning and ending balance rewrites.
                    LayoutUpdate_2012_2_0_2_ReplacePageHeaderBegEndBal("PageHeader_Adjusted",
                        "Billing Adj", "Billing Adjustments");
                }
            }
        }

        /// <summary>
        /// The minimumWidth given by the caller goes into the fifth argument of
        /// ReplaceFormulaExactly. Everything else in the call is fixed.
        /// </summary>
        private void LayoutUpdate_2012_2_0_2_ReplaceHeaderHoursAndUnits(string sectionName, string controlName,
            float minimumWidth)
        {
            ReplaceFormulaExactly(sectionName, controlName, "Hrs/Units", "Hours/Units",
                minimumWidth, 8, 0, null);
        }

        /// <summary>
        /// Moves the paired page-header date control, if there is one, and then renames the
        /// footer's "AR" text to "A/R". A missing date control does not stop the rename.
        /// </summary>
        private void LayoutUpdate_2012_2_0_2_ReplaceHeaderARAndMoveDate(string sectionName, string controlName,
            string dateName)
        {
            ReportControl date = _customLayout.GetReportControl("PageHeader", dateName);
            if (date != null)
            {
                // The two offsets are the same for every date control passed in, so all five move
                // by the same amount.
                AdjustControlPosition(date, 1.2625f, -0.0125f);
            }

            // The footer control is looked up in sectionName, not in PageHeader where the date
            // lives.
            ReplaceFormulaExactly(sectionName, controlName, "AR", "A/R", 0.25f, 8, 0, null);
        }

        /// <summary>
        /// Always rewrites the PageHeader_BegBal and PageHeader_EndBal headers, and also the
        /// caller's middle control with its own old and new text. The balance headers pass 0.75f
        /// and the middle control 0.6875f.
        /// </summary>
        private void LayoutUpdate_2012_2_0_2_ReplacePageHeaderBegEndBal(string controlName,
            string oldText, string newText)
        {
            // Runs first for every caller, so a layout updated through this helper never expands
            // only the middle column.
            LayoutUpdate_2012_2_0_2_ReplacePageHeaderMultiLine("PageHeader_BegBal",
                "Beg Bal", "Beginning Balance", 0.75f, (int)VerticalAlignment.Top);
            LayoutUpdate_2012_2_0_2_ReplacePageHeaderMultiLine(controlName,
                oldText, newText, 0.6875f, (int)VerticalAlignment.Top);
            LayoutUpdate_2012_2_0_2_ReplacePageHeaderMultiLine("PageHeader_EndBal",
                "End Bal", "Ending Balance", 0.75f, (int)VerticalAlignment.Top);

        }
    }
}
