/*
 * Rewrites a stored custom invoice report layout, one version step per method from 06 through 12.
 * Each step reads the layout held in _customLayout, which the constructor sets. Each step changes
 * the layout only when IsMainInvoiceLayout_OLD accepts it. Most steps rebuild formula strings such
 * as Compose Sort and Compose Description from the layout's group-by count. Where a step edits a
 * text box, it writes the same value to two places: the live ActiveReports section control and the
 * layout's own ReportControl. This keeps the two copies in step. The constructor also prepares a
 * data service, which FormulaEngine uses to build a formula engine on first access.
 */
using System;
using System.Text;
using DataDynamics.ActiveReports;
using TelveTro.Common;

using TelveTro.PracticeSchema.Reports.Variables.DataVariables;

namespace TelveTro.Practice.Reports.CustomLayout
{
    /// <summary>
    /// <para>This class updates invoice report layouts to the latest version.</para>
    /// 
    /// <para>Each "update" method below changes a custom layout to that described by the update's
    /// next version, as indicated by the update's method name.</para>
    /// </summary>
    internal partial class CustomReportLayoutUpdater
    {
        #region update methods

        /// <summary>
        /// Wraps every text box's current text in a Compose Description formula, with
        /// groupingVariables added after the quoted text. For example, text "[X]" with
        /// groupingVariables ", Key(A)" becomes [Compose Description("[X]", Key(A))]. Controls of
        /// other types are left alone.
        /// </summary>
        private static void ConvertInvoiceFormulasToComposeFormulas(
            ReportSection reportSection,
            DataDynamics.ActiveReports.Section section,
            string groupingVariables)
        {
            foreach (ReportControl control in reportSection.Controls)
            {
                if (control.ControlType == ReportControlType.TextBox)
                {
                    // The live section's text box is found by the layout control's name, so both
                    // must carry the same name.
                    DataDynamics.ActiveReports.TextBox textBox =
                        section.Controls[control.Name] as DataDynamics.ActiveReports.TextBox;

                    string currentText = textBox.Text;
                    string replacementText = 
                            StringFormatter.Format(
                                "[Compose Description(\"{0}\"{1})]",
                                currentText,
                                groupingVariables);

                    // change the text in the section
                    textBox.Text = replacementText;

                    // change the text in the layout
                    textBox = control.Control as DataDynamics.ActiveReports.TextBox;
                    // Writing the layout's copy as well keeps the saved layout matching what the
                    // section shows.
                    textBox.Text = replacementText;
                }
            }
        }

        /// <summary>
        /// Makes the main invoice layout produce one detail row per billing decision key.
        /// </summary>
        void LayoutUpdate_version_06()
        {
            CustomReportLayout layout = _customLayout;

            if (IsMainInvoiceLayout_OLD(layout))
            {
                layout.Options.DetailBy = "[Key(Billing Decision)]";
            }
        }

        /// <summary>
        /// Turns each group's sort and the layout's extra sorts into Compose Sort formulas built
        /// from cumulative group keys.
        /// </summary>
        void LayoutUpdate_version_07()
        {
            CustomReportLayout layout = _customLayout;

            if (IsMainInvoiceLayout_OLD(layout))
            {
                // The builder grows as the loop runs, so group i's sort includes the invoice key
                // plus the keys of groups 2 through i.
                StringBuilder builder = new StringBuilder();
                builder.Append(", Key(Billing Decision Invoice(Billing Decision))");
                // Group 1 is never touched: the loop starts at 2 and reads
                // PredefinedReportGroups[i - 1], which is index 1 and up. If GroupByCount is 1 or
                // less, the loop does not run.
                for (int i = 2; i <= layout.Options.GroupByCount; ++i)
                {
                    AppendGroupKey(builder, i);
                    PredefinedReportGroup group = layout.Options.PredefinedReportGroups[i - 1];
                    // Grouping on a raw entry date is swapped for a yyyy.MM.dd formatted date, so
                    // the text value sorts in date order.
                    if (group.GroupBy == "[Sheet Entry Entry Date(Billing Decision Sheet Entry(Billing Decision))]")
                    {
                        group.GroupBy = "[Date Format(Sheet Entry Entry Date(Billing Decision Sheet Entry(Billing Decision)), yyyy.MM.dd)]";
                    }
                    // An empty SortOn stays empty, so groups with no sort get no Compose Sort.
                    if (group.SortOn.Length > 0)
                    {
                        string sortOn = group.SortOn;
                        if (sortOn == "[Sheet Entry Entry Date(Billing Decision Sheet Entry(Billing Decision))]")
                        {
                            sortOn = "[Date Format(Sheet Entry Entry Date(Billing Decision Sheet Entry(Billing Decision)), yyyy.MM.dd)]";
                        }
                        group.SortOn = InvariantCulture.Format("[Compose Sort(\"{0}\"{1})]", sortOn, builder);
                    }
                }
                // The billing decision key goes last, after every group key, so rows stay ordered
                // within the final group.
                builder.Append(", Key(Billing Decision)");
                // With GroupByCount 3 this gives [Compose Sort("[Key(Billing Decision)]",
                // Key(Billing Decision Invoice(Billing Decision))…, Key(Billing Decision))]. The
                // middle holds whatever AppendGroupKey added for groups 2 and 3.
                layout.SourceData.AdditionalSorts = InvariantCulture.Format("[Compose Sort(\"[Key(Billing Decision)]\"{0})]", builder);
            }
        }

        void LayoutUpdate_version_08()
        {
            CustomReportLayout layout = _customLayout;

            if (IsMainInvoiceLayout_OLD(layout))
            {
                foreach (ReportSection section in layout.Sections)
                {
                    // Only an exact, case-sensitive match on the raw date formula is replaced,
                    // which mirrors the group change made in version 07.
                    if (section.Formula == "[Sheet Entry Entry Date(Billing Decision Sheet Entry(Billing Decision))]")
                    {
                        section.Formula = "[Date Format(Sheet Entry Entry Date(Billing Decision Sheet Entry(Billing Decision)), yyyy.MM.dd)]";
                    }
                }
            }
        }

        /// <summary>
        /// Turns on decimal alignment for the units and billed-amount controls in each group header
        /// from 2 through GroupByCount.
        /// </summary>
        void LayoutUpdate_version_09()
        {
            CustomReportLayout layout = _customLayout;

            if (IsMainInvoiceLayout_OLD(layout))
            {
                for (int i = 2; i <= layout.Options.GroupByCount; ++i)
                {
                    ReportSection section = layout.GetInvoiceGroupHeaderSection(i);
                    ReportControl[] controls;
                    // The controls are picked by wizard tag, not by name, so this finds every
                    // control the wizard tagged, whatever its name.
                    controls = section.Controls.FindByWizardTag("show_units");
                    foreach (ReportControl control in controls)
                    {
                        control.AlignDecimals = true;
                    }

                    controls = section.Controls.FindByWizardTag("show_billed_amounts");
                    foreach (ReportControl control in controls)
                    {
                        control.AlignDecimals = true;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds AdditionalSorts in the same form as version 07, but does not touch any group's
        /// GroupBy or SortOn.
        /// </summary>
        void LayoutUpdate_version_10()
        {
            CustomReportLayout layout = _customLayout;

            if (IsMainInvoiceLayout_OLD(layout))
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(", Key(Billing Decision Invoice(Billing Decision))");

                // Each pass adds group i's key after the invoice key, in group order.
                for (int i = 2; i <= layout.Options.GroupByCount; ++i)
                {
                    AppendGroupKey(builder, i);
                }

                builder.Append(", Key(Billing Decision)");
                layout.SourceData.AdditionalSorts
                    = InvariantCulture.Format("[Compose Sort(\"[Key(Billing Decision)]\"{0})]", builder);
            }
        }

        /// <summary>
        /// Resets the Detail section's standard amount and standard units text boxes to Compose
        /// Description formulas. Both formulas carry the same group keys that the sort formulas
        /// use.
        /// </summary>
        void LayoutUpdate_version_11()
        {
            CustomReportLayout layout = _customLayout;

            if (IsMainInvoiceLayout_OLD(layout))
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(", Key(Billing Decision Invoice(Billing Decision))");
                for (int i = 2; i <= layout.Options.GroupByCount; ++i)
                {
                    AppendGroupKey(builder, i);
                }
                builder.Append(", Key(Billing Decision)");

                // The amount shown is the bill amount minus the adjustment. It is wrapped with the
                // invoice key, the keys for groups 2 through GroupByCount, and then the billing
                // decision key.
                string standardAmount = InvariantCulture.Format("[Compose Description(\"{0}\"{1})]", "[Billing Decision Bill Amount(Billing Decision) - Billing Decision Adjustment(Billing Decision)]", builder);
                string standardUnits = InvariantCulture.Format("[Compose Description(\"{0}\"{1})]", "[Billing Decision Units Closed(Billing Decision)]", builder);

                ReportSection section = layout.Sections["Detail"];

                // An empty Detail section is skipped, so no wizard tag search is made.
                if (section.Controls.Count > 0)
                {
                    ReportControl[] controls;
                    controls = section.Controls.FindByWizardTag("StandardAmount");
                    if (controls.Length > 0)
                    {
                        foreach (ReportControl control in controls)
                        {
                            // change the template in the section
                            DataDynamics.ActiveReports.TextBox t = layout.Report.Sections[section.Name].Controls[control.Name]as DataDynamics.ActiveReports.TextBox;
                            t.Text = standardAmount;

                            // The layout's copy gets the same formula, so the stored layout
                            // matches the live section.
                            DataDynamics.ActiveReports.TextBox tt = control.Control as DataDynamics.ActiveReports.TextBox;
                            tt.Text = standardAmount;
                        }
                    }

                    controls = section.Controls.FindByWizardTag("StandardUnits");
                    if (controls.Length > 0)
                    {
                        foreach (ReportControl control in controls)
                        {
                            // change the template in the section
                            DataDynamics.ActiveReports.TextBox t = layout.Report.Sections[section.Name].Controls[control.Name] as DataDynamics.ActiveReports.TextBox;
                            t.Text = standardUnits;

                            DataDynamics.ActiveReports.TextBox tt = control.Control as DataDynamics.ActiveReports.TextBox;
                            tt.Text = standardUnits;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives date values in date-grouped headers a MM/dd/yyyy display format, then swaps
        /// primary address references for mailing address in two report header fields.
        /// </summary>
        void LayoutUpdate_version_12()
        {
            CustomReportLayout layout = _customLayout;

            if (IsMainInvoiceLayout_OLD(layout))
            {
                // The lowercasing does not change the outcome, because the comparison below
                // ignores case.
                string dateSortOnFormula = InvariantCulture.ToLower("[Date Format(Sheet Entry Entry Date(Billing Decision Sheet Entry(Billing Decision)), yyyy.MM.dd)]");

                for (int i = 2; i <= layout.Options.GroupByCount; ++i)
                {
                    ReportSection section = layout.GetInvoiceGroupHeaderSection(i);

                    // Only headers whose grouping formula is the formatted entry date, in any
                    // letter case, are changed.
                    if (TelveTro.Common.StringOrdinal.EqualsIgnoreCase(section.Formula, dateSortOnFormula))
                    {
                        // change the template in the section
                        DataDynamics.ActiveReports.TextBox t;

                        foreach (ReportControl control in section.Controls)
                        {
                            if (control.ControlType == ReportControlType.TextBox)
                            { 
                                t = section.Section.Controls[control.Name] as DataDynamics.ActiveReports.TextBox;

                                // The search ignores case and matches anywhere in the text, so any
                                // text box that uses the raw entry date anywhere gets the new
                                // format.
                                if (TelveTro.Common.StringOrdinal.IndexOfIgnoreCase(t.Text, "[sheet entry entry date(billing decision sheet entry(billing decision))]") >= 0)
                                {
                                    // This sets only the display format; the text box's formula is
                                    // left as it is.
                                    t.OutputFormat = "MM/dd/yyyy";

                                    t = control.Control as DataDynamics.ActiveReports.TextBox;
                                    t.OutputFormat = "MM/dd/yyyy";

                                }
                            }
                        } //foreach
                    } // if
                }

                // This runs for every main invoice layout, whether or not any group header was
                // date-grouped.
                ConvertPrimaryAddressToMailingAddress(layout, "ReportHeader", "heading_firm_primary_address");
                ConvertPrimaryAddressToMailingAddress(layout, "ReportHeader", "heading_client_primary_address");

            }
        }
        /// <summary>
        /// Replaces "Primary Address" with "Mailing Address" in every control in the named section
        /// that carries the given wizard tag. It does nothing if the layout has no section by that
        /// name.
        /// </summary>
        private static void ConvertPrimaryAddressToMailingAddress(CustomReportLayout report,
                string sectionName, string wizardTag)
        {

            ReportSection section = report.Sections[sectionName];
            if (section != null)
            {
                foreach (ReportControl control in section.Controls.FindByWizardTag(wizardTag))
                {
                    // change the template in the section
                    DataDynamics.ActiveReports.TextBox t = report.Report.Sections[sectionName].Controls[control.Name] as DataDynamics.ActiveReports.TextBox;
                    // string.Replace is case-sensitive, so text spelled "primary address" in
                    // lowercase stays unchanged.
                    t.Text = t.Text.Replace("Primary Address", "Mailing Address");
                                       
                    // The layout's copy is edited the same way, so both copies keep the same text.
                    t = control.Control as DataDynamics.ActiveReports.TextBox;
                    t.Text = t.Text.Replace("Primary Address", "Mailing Address");

                } 
            } 
        }
        #endregion

        /// <summary>
        /// Builds the formula engine on first access from the data service set in the constructor.
        /// Later reads reuse the same instance.
        /// </summary>
        private PracticeReportFormulaEngine FormulaEngine
        {
            get
            {
                if(this._formulaEngine == null)
                {
                    this._formulaEngine = new PracticeReportFormulaEngine(this._dataService);
                }
                return this._formulaEngine;
            }
        }

        /// <summary>
        /// Rejects a null layout or null updater info with ArgumentNullException before any field
        /// is set.
        /// </summary>
        internal CustomReportLayoutUpdater(CustomReportLayout customLayout, CustomReportLayoutUpdaterInfo updaterInfo)
        {
            if (customLayout == null)
            {
                throw new ArgumentNullException("customLayout");
            }

            if (updaterInfo == null)
            {
                throw new ArgumentNullException("updaterInfo");
            }

            this._customLayout = customLayout;
            this._updaterInfo = updaterInfo;
            // The data service comes from updaterInfo for this particular layout.
            this._dataService = updaterInfo.TradeCustomLayoutForDataService(customLayout);
            // The UI culture is read once here, so a later change to the current UI culture is not
            // seen by this instance.
            this._languageInfo = TelveTro.Common.Formatter.CurrentUICulture;
        }
    }
}
