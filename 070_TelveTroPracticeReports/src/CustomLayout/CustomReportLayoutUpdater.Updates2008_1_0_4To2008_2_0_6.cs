/*
 * Brings saved custom report layouts forward through successive schema versions, each private step
 * editing the layout held in the shared _customLayout field in place. The steps rename formula
 * functions inside source data filters, text box formulas, print-when conditions and group sort
 * keys. Some of them also add cover-sheet controls to the report header, fix positions, heights,
 * fonts and line styles, or add a second detail line. Later steps look for names that earlier ones
 * create, such as CoverSheet_DetailLine_Label, Detail Line Date From(1) and a DetailLineCount of
 * 2, so they only find work after the earlier steps have run. Most steps return at once unless
 * IsMainReportLayout_OLD (or, for the last step, IsMainInvoiceLayout_OLD2) accepts the layout.
 */
#region Namespaces, Enumerations, Constants and Structures

using System;
using System.Collections.Generic;
using System.Drawing;
using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;
using JetBrains.Annotations;
using Line = DataDynamics.ActiveReports.Line;
using TextBox = DataDynamics.ActiveReports.TextBox;

#endregion

namespace TelveTro.Practice.Reports.CustomLayout
{
  #region Public Types

  /// <summary>
  ///   Used to update layouts when the Practice Schema has changed.
  /// </summary>
  /// <remarks>
  ///   Do not call any PublicLibrary classes. These classes should be usable by Report Designer.
  /// </remarks>
  internal partial class CustomReportLayoutUpdater
  {
    #region Private Properties and Methods

    #region 8.1.0.4 Latest Version implementations

    /// <summary>
    ///   Implements all fetures for version 2008.1.4 (i.e. 8.1.0.4).
    /// </summary>
    private void LayoutUpdate_2008_1_0_4()
    {
      // Local alias for the shared field; every edit below lands on the same layout object.
      CustomReportLayout layout = _customLayout;

      // Mailing and detail layouts are left untouched by this whole step, including the
      // cover-sheet build at the end.
      if (IsMailingLayout(layout) || layout.ReportType == ReportType.Detail)
        return;

      // AdditionalSourceData can be null, and only then are its filters skipped; the main filters
      // below are always visited.
      if (layout.SourceData.AdditionalSourceData != null)
      {
        Guid reportDefinitionGuid = layout.LicenseReportDefinitionGuidValue;
        // True only for these three report definitions when the primary table is Client; only
        // those get the period start/end renames in the additional filters.
        bool clientPeriodReport =
          (reportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableSummaryGuid) ||
           reportDefinitionGuid.Equals(ReportDefinition.ClientInvestmentAnalysisGuid) ||
           reportDefinitionGuid.Equals(ReportDefinition.PeriodReconciliationGuid)) &&
          layout.SourceData.PrimaryTable == "Client";

        foreach (SourceDataFilter sourceDataFilter in layout.SourceData.AdditionalSourceData.SourceDataFilters)
        {
          if (clientPeriodReport)
          {
            // The old name is matched up to its opening parenthesis and the new one inserts a
            // leading 1 argument, so the existing arguments follow it: Detail Date Period Start(2)
            // would read Detail Line Period Start(1, 2).
            ReplaceSourceDataFilterFieldName(sourceDataFilter, "Detail Date Period Start(",
                                             "Detail Line Period Start(1, ");
            ReplaceSourceDataFilterFieldName(sourceDataFilter, "Detail Date Period End(",
                                             "Detail Line Period End(1, ");
          }

          ReplaceSourceDataFilterFieldName(sourceDataFilter, "Detail Line From Date", "Detail Line Date From(1)");
          ReplaceSourceDataFilterFieldName(sourceDataFilter, "Detail Line To Date", "Detail Line Date To(1)");
        }
      }

      // An empty DetailLineBasedOn string means the option is unused, and the "Based On" renames
      // below are skipped.
      bool detailLineBasedOn = layout.Options.DetailLineBasedOn.Length > 0;

      // Main filters get both their field name and their field value rewritten, whereas the
      // additional filters above only have their field name rewritten.
      foreach (SourceDataFilter sourceDataFilter in layout.SourceData.SourceDataFilters)
      {
        ReplaceSourceDataFilterFieldName(sourceDataFilter, "Detail Line From Date", "Detail Line Date From(1)");
        ReplaceSourceDataFilterFieldValue(sourceDataFilter, "Detail Line From Date", "Detail Line Date From(1)");

        ReplaceSourceDataFilterFieldName(sourceDataFilter, "Detail Line To Date", "Detail Line Date To(1)");
        ReplaceSourceDataFilterFieldValue(sourceDataFilter, "Detail Line To Date", "Detail Line Date To(1)");

        if (detailLineBasedOn)
        {
          ReplaceSourceDataFilterFieldName(sourceDataFilter, "Detail Date Range Based On",
                                           "Detail Line Based On(1)");
        }
      }

      foreach (ReportSection section in layout.Sections)
      {
        foreach (ReportControl reportControl in section.Controls)
        {
          // The cast below relies on ControlType matching the actual control; other control types
          // keep their formulas.
          if (reportControl.ControlType == ReportControlType.TextBox)
          {
            ReplacePrintWhen(reportControl, "Detail Date Aging Exists(", "Detail Line Aging Exists(1, ");

            TextBox textBox = (TextBox) reportControl.Control;

            ReplaceFormula(textBox, "Detail Date Aging Exists(", "Detail Line Aging Exists(1, ");
            ReplaceFormula(textBox, "Detail Date Aging Period(", "Detail Line Aging Period(1, ");
            ReplaceFormula(textBox, "Detail Date Period Start(", "Detail Line Period Start(1, ");
            ReplaceFormula(textBox, "Detail Date Period End(", "Detail Line Period End(1, ");

            ReplaceFormula(textBox, "Detail Line From Date", "Detail Line Date From(1)");
            ReplaceFormula(textBox, "Detail Line To Date", "Detail Line Date To(1)");

            if (detailLineBasedOn)
            {
              // The longer "Based On Header" name must be replaced before "Based On", because the
              // shorter text is a prefix of it and would otherwise leave a trailing " Header"
              // behind.
              ReplaceFormula(textBox, "Detail Date Range Based On Header", "Detail Line Based On Header(1)");
              ReplaceFormula(textBox, "Detail Date Range Based On", "Detail Line Based On(1)");
            }

            // Runs last because "Detail Date Range" is a prefix of both names above; running it
            // first would break them.
            ReplaceFormula(textBox, "Detail Date Range", "Detail Line Header(1)");

            AbbreviateTextBoxTextProperty(textBox);
          }
        }
      }

      // The control renames and the cover sheet are built only for main report layouts.
      if (!IsMainReportLayout_OLD(layout))
        return;

      ReportSection header = layout.Sections["ReportHeader"];
      ReportSection pageHeader = layout.Sections["PageHeader"];

      // Client list layouts use different page header names; renaming them first lets the lookup
      // of PageHeader_ReportTitle below find the control.
      if (layout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.ClientListGuid))
      {
        RenameControl(pageHeader, "PageHeader_Title", "PageHeader_ReportTitle");
        RenameControl(pageHeader, "PageHeader_Range", "PageHeader_ReportDate");
      }

      ReportOptions options = layout.Options;
      ReportControl pageHeader_ReportTitle = pageHeader.Controls["PageHeader_ReportTitle"];

      Color separatorLineColor = Color.DarkGray;
      bool portrait = !layout.Report.IsLandscape();
      float width = layout.Report.PrintWidth;

      // Worked example for portrait with a print width of 7.5: label 0.25 wide 2.5, type at 2.75
      // wide 2.5, range at 5.25 wide 2.0, fourth column at 6.5 wide 1.25, so the range column ends
      // at 7.25 and leaves a right margin equal to labelLeft.
      float labelLeft = portrait ? 0.25f : 0.75f;
      float columnWidth = portrait ? 1.25f : 1.5f;
      float labelWidth = columnWidth * 2;

      float typeLeft = labelLeft + labelWidth;
      float typeWidth = columnWidth * 2;
      float range1Left = typeLeft + typeWidth;
      float range1Width = columnWidth;
      float range2Width = width - labelLeft - labelWidth - typeWidth - labelLeft;
      float range4Left = range1Left + range1Width;
      float range4Width = columnWidth;

      // The first option row starts here, below the title (0 to 0.375), the "Options Selected"
      // text (0.6875 to 0.9375) and the separator line at 1.0.
      float outputSelectedTop = 1.1f;

      // The cover title reuses the Tag of the page header title, so both show the same formula
      // text.
      AddTextControl(header, "CoverSheet_ReportTitle", "PrintCoverSheet", "Tahoma", 14, 0, width,
                     0.375f, 0.3125f, (string) pageHeader_ReportTitle.Control.Tag, "Center");
      AddTextControl(header, "CoverSheet_OptionsSelected", "PrintCoverSheet", "Tahoma", 12, 0, width,
                     0.3125f + 0.375f, 0.25f, "Report Options Selected", "Center");
      AddLineControl(header, "CoverSheet_Line", "PrintCoverSheet", separatorLineColor, 2, 0, width,
                     0.625f + 0.375f);

      AddTextControl(header, "CoverSheet_ReportDate_Label", "PrintCoverSheet", "Tahoma", 10,
                     labelLeft, labelWidth, outputSelectedTop, 0.1875f, "Report Date:");
      AddTextControl(header, "CoverSheet_ReportDate_Type", "PrintCoverSheet", "Tahoma", 10, typeLeft,
                     typeWidth, outputSelectedTop, 0.1875f, "[Report Date Option]");
      AddTextControl(header, "CoverSheet_ReportDate_Header", "PrintCoverSheet", "Tahoma", 10,
                     range1Left, range2Width, outputSelectedTop, 0.1875f, "[Report Date Header]");
      // Each row advances by 0.2, which leaves 0.0125 between rows of height 0.1875.
      outputSelectedTop += 0.2f;

      // Detail line rows are added only when the layout has at least one detail line.
      if (options.DetailLineCount != 0)
      {
        AddTextControl(header, "CoverSheet_DetailLine_Label", "PrintCoverSheet", "Tahoma", 10,
                       labelLeft, labelWidth, outputSelectedTop, 0.1875f, "Detail Line:");
        AddTextControl(header, "CoverSheet_DetailLine_Type", "PrintCoverSheet", "Tahoma", 10, typeLeft,
                       typeWidth, outputSelectedTop, 0.1875f, "[Detail Line Option(1)]");
        AddTextControl(header, "CoverSheet_DetailLine_Range", "PrintCoverSheet", "Tahoma", 10,
                       range1Left, range2Width, outputSelectedTop, 0.1875f, "[Detail Line Header(1)]");
        outputSelectedTop += 0.2f;

        if (options.DetailLineBasedOn.Length > 0)
        {
          AddTextControl(header, "CoverSheet_DetailLine_BasedOn", "PrintCoverSheet", "Tahoma", 10,
                         labelLeft, labelWidth, outputSelectedTop, 0.1875f, "[Detail Line Based On Header(1)]");
          outputSelectedTop += 0.2f;
        }
      }

      // The upper bound is 6 when FilterBase is non-zero and 0 otherwise, so either six filter
      // rows are built or the loop body never runs.
      for (int index = 1; index <= (options.FilterBase == 0 ? 0 : 6); index++, outputSelectedTop += 0.2f)
      {
        // An extra 0.2 gap goes above the first filter row only, so six filters take 0.2 + 6 × 0.2
        // = 1.4.
        outputSelectedTop += index == 1 ? 0.2f : 0;

        string controlName = InvariantCulture.Format("CoverSheet_Filter{0}_", index);

        AddTextControl(header, controlName + "Type", "PrintCoverSheet", "Tahoma", 10,
                       labelLeft, labelWidth, outputSelectedTop, 0.1875f,
                       InvariantCulture.Format("[Filter Option Selection({0})]", index), "CanShrink");
        AddTextControl(header, controlName + "Method", "PrintCoverSheet", "Tahoma", 10, typeLeft,
                       typeWidth, outputSelectedTop, 0.1875f,
                       InvariantCulture.Format("[Filter Option Method({0})]", index), "CanShrink");
        AddTextControl(header, controlName + "Range", "PrintCoverSheet", "Tahoma", 10, range1Left,
                       range2Width, outputSelectedTop, 0.1875f,
                       InvariantCulture.Format("[Filter Option Range({0})]", index), "CanShrink");
      }

      // This gap is added even when no filter rows were written.
      outputSelectedTop += 0.2f;

      // One row per group-by level, in four columns; Direction and PageBreaks use the narrower
      // single-column slots at range1Left and range4Left.
      for (int index = 1; index <= options.GroupByCount; index++, outputSelectedTop += 0.2f)
      {
        string controlName = InvariantCulture.Format("CoverSheet_GroupBy{0}_", index);

        AddTextControl(header, controlName + "Type", "PrintCoverSheet", "Tahoma", 10,
                       labelLeft, labelWidth, outputSelectedTop, 0.1875f,
                       InvariantCulture.Format("[Group By Selection({0})]", index), "CanShrink");
        AddTextControl(header, controlName + "SortOn", "PrintCoverSheet", "Tahoma", 10, typeLeft,
                       typeWidth, outputSelectedTop, 0.1875f,
                       InvariantCulture.Format("[Group By Sort On({0})]", index), "CanShrink");
        AddTextControl(header, controlName + "Direction", "PrintCoverSheet", "Tahoma", 10, range1Left,
                       range1Width, outputSelectedTop, 0.1875f,
                       InvariantCulture.Format("[Group By Direction({0})]", index), "CanShrink");
        AddTextControl(header, controlName + "PageBreaks", "PrintCoverSheet", "Tahoma", 10,
                       range4Left, range4Width, outputSelectedTop, 0.1875f,
                       InvariantCulture.Format("[Group By Page Breaks({0})]", index), "CanShrink");
      }

      // The detail-by row is always written, after any group rows.
      AddTextControl(header, "CoverSheet_DetailBy_Type", "PrintCoverSheet", "Tahoma", 10, labelLeft,
                     labelWidth, outputSelectedTop, 0.1875f, "[Detail By Selection]");
      AddTextControl(header, "CoverSheet_DetailBy_SortOn", "PrintCoverSheet", "Tahoma", 10, typeLeft,
                     typeWidth, outputSelectedTop, 0.1875f, "[Detail By Sort On]");
      AddTextControl(header, "CoverSheet_DetailBy_Direction", "PrintCoverSheet", "Tahoma", 10,
                     range1Left, range1Width, outputSelectedTop, 0.1875f, "[Detail By Direction]");
      outputSelectedTop += 0.2f;

      // The option collection is rebuilt so the PrintCoverSheet check box comes first, followed by
      // the existing options in their original order.
      CustomReportOptionsCollection customReportOptions = options.CustomReportOptions;
      options.CustomReportOptions = new CustomReportOptionsCollection();

      options.CustomReportOptions.AddCheckBox("PrintCoverSheet");

      const bool hideIfDefault = true;
      const float spacerHeight = 0.2f;
      const float controlHeight = 0.1875f;

      foreach (CustomReportOption customReportOption in customReportOptions)
      {
        options.CustomReportOptions.Add(customReportOption);
        // After the check box the count is 1, so Count == 2 is true only while the first existing
        // option is handled; outputSelectedTop is passed by ref so each call moves the next row
        // down.
        AddCoverSheetTextControl(header, customReportOption, options.CustomReportOptions.Count == 2, spacerHeight,
                                 labelLeft, labelWidth, ref outputSelectedTop, controlHeight, hideIfDefault);
      }

      header.Section.CanShrink = true;
      // The header ends 0.2 below the last row written.
      header.Section.Height = outputSelectedTop + 0.2f;
    }

    /// <summary>
    ///   Implements all fetures for version 2008.2 (i.e. 8.2.0.1).
    /// </summary>
    private void LayoutUpdate_2008_2_0_1()
    {
      // Only summary layouts get these print-when renames; the null argument reaches the callback,
      // which ignores it.
      if (_customLayout.ReportType == ReportType.Summary)
        ForeachControl(LayoutUpdate_2008_2_0_1_ForeachControl, null);
    }

    /// <summary>
    ///   Performs the actions defined in method "LayoutUpdate_2008_2_0_1" for each control in a report layout.
    /// </summary>
    /// <param name="csControl">
    ///   The <see cref="ReportControl"/> instance from the <see cref="CustomReportLayout"/> being examined by the <see cref="ForeachControlDelegate"/> delegate.
    /// </param>
    /// <param name="parameter">
    ///   Not used.
    /// </param>
    private static void LayoutUpdate_2008_2_0_1_ForeachControl(ReportControl csControl, object parameter)
    {
      // The earlier step renamed these functions only in formulas and filters and changed
      // print-when text only for Aging Exists; this catches the remaining print-when conditions.
      ReplacePrintWhen(csControl, "Detail Date Aging Period(", "Detail Line Aging Period(1, ");
      ReplacePrintWhen(csControl, "Detail Date Period Start(", "Detail Line Period Start(1, ");
      ReplacePrintWhen(csControl, "Detail Date Period End(", "Detail Line Period End(1, ");

      ReplacePrintWhen(csControl, "Detail Line From Date", "Detail Line Date From(1)");
      ReplacePrintWhen(csControl, "Detail Line To Date", "Detail Line Date To(1)");
    }

    /// <summary>
    ///   Implements all fetures for version 2008.2.2.
    /// </summary>
    private void LayoutUpdate_2008_2_0_2()
    {
      if (!IsMainReportLayout_OLD(_customLayout))
        return;

      ReportSection header = _customLayout.Sections["ReportHeader"];
      // This control exists only if the earlier step added detail line rows to the cover sheet;
      // otherwise the lookup gives null and the label is left alone.
      ReportControl cover_LabelControl = header.Controls["CoverSheet_DetailLine_Label"];

      if (cover_LabelControl != null)
      {
        TextBox labelTextBox = (TextBox) cover_LabelControl.Control;

        // Replaces the fixed "Detail Line:" caption with a formula so the label follows the detail
        // line option.
        labelTextBox.SetFormula("[Detail Line Label(1)]", FormulaEngine);
      }

      // In Billed Tax Summary the description-only control in group header 3 switches its
      // print-when condition from the Diff check to the Same check.
      if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.BilledTaxSummaryGuid))
      {
        ReportControl descOnlyTextControl = _customLayout.Sections["GroupHeader3"].Controls["GroupHeader3_DescOnly"];

        if (descOnlyTextControl != null)
          ReplacePrintWhen(descOnlyTextControl, "Group ID Description Diff(3)", "Group ID Description Same(3)");
      }

      // Only formulas that match the old text exactly are changed, turning each group 1–3 footer
      // and report footer "Total" caption into "Totals".
      ReplaceFormulaExactly("GroupFooter3", "GroupFooter3_Desc", "[Group Description(3)] Total",
                            "[Group Description(3)] Totals");
      ReplaceFormulaExactly("GroupFooter2", "GroupFooter2_Desc", "[Group Description(2)] Total",
                            "[Group Description(2)] Totals");
      ReplaceFormulaExactly("GroupFooter1", "GroupFooter1_Desc", "[Group Description(1)] Total",
                            "[Group Description(1)] Totals");
      ReplaceFormulaExactly("ReportFooter", "ReportFooter_Desc", "Report Total", "Report Totals");

      // Report definitions without a second detail line stop here, so their DetailLineCount is
      // left as it was.
      if (!ReportDefinition.GotDetailLine2_2008_2_0_2(_customLayout.LicenseReportDefinitionGuidValue))
        return;

      _customLayout.Options.DetailLineCount = 2;

      // The from/to date filters are moved out of the main filters: "from" goes into the OR-based
      // additional source data and "to" is chained to it as AdditionalFilter. If either one is
      // missing, neither is moved, although the additional source data has already been created.
      if (DetailLine2LayoutUpdater.GotDetailLine2AndDateRangeSourceDataFilter(_customLayout))
      {
        _customLayout.SourceData.CreateAdditionalSourceDataWithUseOr();

        SourceDataFiltersCollection filters = _customLayout.SourceData.SourceDataFilters;
        SourceDataFilter from = filters.FindFieldValue("Detail Line Date From(1)");
        SourceDataFilter to = filters.FindFieldValue("Detail Line Date To(1)");

        if (from != null && to != null)
        {
          filters.Remove(from);
          filters.Remove(to);

          _customLayout.SourceData.AdditionalSourceData.SourceDataFilters.Add(from);
          from.AdditionalFilter = to;
        }
      }

      DetailLine2LayoutUpdater updater = new DetailLine2LayoutUpdater(_customLayout, this);

      updater.AddCoverSheetAndPageHeaderControls(
        new Dictionary<string, string>
          {
            {"CoverSheet_DetailLine_Label", "[Detail Line Label(2)]"},
            {"CoverSheet_DetailLine_Type", "[Detail Line Option(2)]"},
            {"CoverSheet_DetailLine_Range", "[Detail Line Header(2)]"}
          },
        new Dictionary<string, string> {{"PageHeader_ReportDate", "[Detail Line Header(2)]"}});

      ForeachTextBox(LayoutUpdate_2008_2_0_2_ForeachTextBox);
    }

    /// <summary>
    ///   Performs the actions defined in method "LayoutUpdate_2008_2_0_2" for each text box in a report layout.
    /// </summary>
    /// <param name="textBox">
    ///   The <see cref="TextBox"/> instance that is being examined by the <see cref="ForeachTextBoxDelegate"/> delegate.
    /// </param>
    private static void LayoutUpdate_2008_2_0_2_ForeachTextBox([NotNull] TextBox textBox)
    {
      // Float values are compared exactly, so only tops stored at exactly these values are nudged
      // down by 0.0005: 0.063 becomes 0.0625, 0.188 becomes 0.1875 and 0.3755 becomes 0.375.
      if (textBox.Top.Equals(0.063f) || textBox.Top.Equals(0.188f) || textBox.Top.Equals(0.3755f))
        textBox.Top -= 0.0005f;

      if (textBox.Top.Equals(0.376f)) // Due to this already being too close to the border
        textBox.Top -= 0.001f;

      // Heights of 0.188 become 0.1875; any other height is left as it is.
      if (textBox.Height.Equals(0.188f))
        textBox.Height -= 0.0005f;
    }

    /// <summary>
    ///   Implements all fetures for version 2008.2.3.
    /// </summary>
    private void LayoutUpdate_2008_2_0_3()
    {
      if (!IsMainReportLayout_OLD(_customLayout))
        return;
      Guid reportDefinitionGuid;

      reportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;

      // Only the AR summary report gets drill-down types, set on data output text boxes whose tag
      // is exactly this aging formula, ignoring case.
      if (reportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableSummaryGuid))
      {
        // Update drill-down expression.
        foreach (ReportSection section in _customLayout.Sections)
        {
          if (IsDataOutputSection(section))
          {
            foreach (ReportControl reportControl in section.Controls)
            {
              TextBox textBox = reportControl.Control as TextBox;

              if (textBox != null)
              {
                var tag = (string) textBox.Tag;

                if (StringOrdinal.EqualsIgnoreCase(tag, "[AR Aging(Key(Client), Minimum Date, Detail Line Date To(1))]"))
                {
                  var sectionControl = section.Section;
                  string sectionType;

                  // Section naming example: a section named GroupFooter1 of type GroupFooter gives
                  // "Group1". This relies on each group section's name starting with its type
                  // name.
                  if (sectionControl.Type == SectionType.Detail || section.UseDetailGroup)
                  {
                    sectionType = "Detail";
                  }
                  else if (sectionControl.Type == SectionType.ReportFooter)
                  {
                    sectionType = "Footer";
                  }
                  else
                  {
                    sectionType = "Group" + sectionControl.Name.Substring(sectionControl.Type.ToString().Length);
                  }
                  // For example, this gives DrillDownToReport.ARLedger.ARSummary.Group1 or
                  // ...ARSummary.Detail.
                  reportControl.DrillDownType = "DrillDownToReport.ARLedger.ARSummary." + sectionType;
                }
              }
            }
          }
        }
      }

      ReportSection pageHeader = _customLayout.Sections["PageHeader"];

      ReportControl firmControl = pageHeader.Controls["PageHeader_Firm"];

      // The firm box is widened to 4 only if it still has height 0.1875 at left 0 and top 0; the
      // nested ifs act as one combined condition.
      if (firmControl != null)
        if (firmControl.Control.Height.Equals(0.1875f))
          if (firmControl.Control.Left.Equals(0))
            if (firmControl.Control.Top.Equals(0))
              firmControl.Control.Width = 4f;

      // This reads the same property again, so the value does not change.
      reportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;

      // The Production Analysis report date is enlarged only if it still matches every listed
      // property exactly: Tahoma 10, left 3.25, top 0.6875, width 4, height 0.1875.
      if (reportDefinitionGuid.Equals(ReportDefinition.ProductionAnalysisGuid))
      {
        ReportControl control1 = pageHeader.Controls["PageHeader_ReportDate"];

        if (control1 != null)
        {
          TextBox textBox1 = (TextBox) control1.Control;
          Font font = textBox1.Font;

          if (font.Name == "Tahoma")
          {
            if (font.Size.Equals(10))
            {
              if (textBox1.Left.Equals(3.25f))
              {
                if (textBox1.Top.Equals(0.6875f))
                {
                  if (textBox1.Width.Equals(4))
                  {
                    if (textBox1.Height.Equals(0.1875f))
                    {
                      // This lookup expects PageHeader_ReportDate_2 to exist whenever the first
                      // date box matches.
                      TextBox textBox2 = (TextBox) pageHeader.Controls["PageHeader_ReportDate_2"].Control;

                      Font newFont = new Font("Tahoma", 12);

                      textBox1.Font = newFont;
                      textBox1.Height = 0.25f;
                      textBox1.Top = 0.625f;

                      textBox2.Font = newFont;
                      textBox2.Height = 0.25f;
                      // The second date sits at 0.625 + 0.25 + 0.0125 = 0.8875, just below the
                      // enlarged first date.
                      textBox2.Top = 0.8875f;
                      pageHeader.Section.Height += 0.0625f;

                      // Every page header control, including the two date boxes just placed, goes
                      // through AdjustControlPosition with the same 0.0625 that the section grew
                      // by.
                      foreach (ReportControl control2 in pageHeader.Controls)
                        AdjustControlPosition(control2, 1, 0.0625f);
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    ///   Implements all fetures for version 2008.2.4.
    /// </summary>
    private void LayoutUpdate_2008_2_0_4()
    {
      if (!IsMainReportLayout_OLD(_customLayout))
        return;

      foreach (ReportSection reportSection in _customLayout.Sections)
      {
        Section section = reportSection.Section;

        // Keep-together is set on every non-detail section and on detail sections with neither
        // SubReport_Detail nor SubReport_Tasks; detail sections hosting either subreport are left
        // as they were.
        if (!(section is Detail) || (reportSection.Controls["SubReport_Detail"] == null &&
                                     reportSection.Controls["SubReport_Tasks"] == null))
          section.SetKeepTogether(true);
      }
    }

    /// <summary>
    ///   Implements all fetures for version 2008.2.5.
    /// </summary>
    private void LayoutUpdate_2008_2_0_5()
    {
      if (!IsMainReportLayout_OLD(_customLayout))
        return;

      Guid reportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;

      // These flags are computed once so each section and control below only tests booleans.
      bool invoiceJournalGuid = reportDefinitionGuid.Equals(ReportDefinition.InvoiceJournalGuid);
      bool timeExpenseJournalGuid = reportDefinitionGuid.Equals(ReportDefinition.TimeExpenseJournalGuid);
      bool receiptAdjustmentJournalGuid = reportDefinitionGuid.Equals(ReportDefinition.ReceiptAdjustmentJournalGuid);
      bool taskTrackingGuid = reportDefinitionGuid.Equals(ReportDefinition.TaskTrackingGuid);
      bool productionAnalysisGuid = reportDefinitionGuid.Equals(ReportDefinition.ProductionAnalysisGuid);
      bool interactionListingGuid = reportDefinitionGuid.Equals(ReportDefinition.InteractionListingGuid);

      foreach (ReportSection reportSection in _customLayout.Sections)
      {
        if (IsDataOutputSection(reportSection))
        {
          Section section = reportSection.Section;
          float sectionHeight = section.Height;

          // Data sections whose height is exactly this stored value are set to 0.3125; others keep
          // their height.
          if (sectionHeight.Equals(0.30208334f))
            section.Height = 0.3125f;

          // In the invoice journal, every group footer has its Line1 controls renamed to Line and
          // its Line2 controls removed, for all three group levels.
          if (invoiceJournalGuid && section is GroupFooter)
          {
            RenameControl(reportSection, "GroupFooter3_Line1", "GroupFooter3_Line");
            RenameControl(reportSection, "GroupFooter2_Line1", "GroupFooter2_Line");
            RenameControl(reportSection, "GroupFooter1_Line1", "GroupFooter1_Line");
            RemoveControl(reportSection, reportSection.Controls["GroupFooter3_Line2"]);
            RemoveControl(reportSection, reportSection.Controls["GroupFooter2_Line2"]);
            RemoveControl(reportSection, reportSection.Controls["GroupFooter1_Line2"]);
          }

          bool reportFooterSection = section is ReportFooter;

          foreach (ReportControl reportControl in reportSection.Controls)
          {
            Line line = reportControl.Control as Line;

            if (line != null)
            {
              // Every line in a data section is moved to the front of its section's drawing order.
              line.BringToFront();

              // In the footers of these three journals, the two underline positions expected
              // differ per report. For example, in the time/expense journal UL1 at 0.313 moves to
              // 0.25 and UL2 at 0.375 moves to 0.3125; sectionHeight is reused here to hold the
              // line top.
              if ((timeExpenseJournalGuid | receiptAdjustmentJournalGuid | taskTrackingGuid) && reportFooterSection)
              {
                if (line.Name == "ReportFooter_UL1")
                {
                  sectionHeight = line.Top;

                  if (sectionHeight.Equals(timeExpenseJournalGuid
                                   ? 0.313f
                                   : receiptAdjustmentJournalGuid ? 0.3125f : 0.2875f))
                  {
                    SetLineTop(line, 0.25f);
                  }
                }
                else if (line.Name == "ReportFooter_UL2")
                {
                  sectionHeight = line.Top;

                  if (sectionHeight.Equals(timeExpenseJournalGuid
                                   ? 0.375f
                                   : receiptAdjustmentJournalGuid ? 0.3654999f : 0.325f))
                  {
                    SetLineTop(line, 0.3125f);
                  }
                }

                // The footer height becomes 0.375 for each line visited in these footers, whether
                // or not the line itself moved.
                section.Height = 0.375f;
              }
              else if (productionAnalysisGuid)
              {
                // Production Analysis lines drawn at weight 2 in dark gray become weight 1 black;
                // ARGB values are compared so the Color names do not matter.
                sectionHeight = line.LineWeight;

                if (sectionHeight.Equals(2f) && line.LineColor.ToArgb() == Color.DarkGray.ToArgb())
                {
                  line.LineWeight = 1;
                  line.LineColor = Color.Black;
                }
              }
            }
            else if (productionAnalysisGuid || interactionListingGuid || reportFooterSection)
            {
              TextBox textBox = reportControl.Control as TextBox;

              if (textBox != null)
              {
                sectionHeight = textBox.Font.Size;
                // Only 8.25 and 8.074766 point fonts are reduced to 8; other sizes skip to the
                // next control.
                if (!(sectionHeight.Equals(8.25f) || sectionHeight.Equals(8.074766f)))
                  continue;

                Font oldFont = textBox.Font;
                FontStyle newFontStyle = FontStyle.Regular;

                // The style is rebuilt flag by flag so bold, italic, strikeout and underline all
                // carry over to the 8-point font, along with the name, unit and GDI settings.
                if (oldFont.Bold)
                  newFontStyle = newFontStyle | FontStyle.Bold;

                if (oldFont.Italic)
                  newFontStyle = newFontStyle | FontStyle.Italic;

                if (oldFont.Strikeout)
                  newFontStyle = newFontStyle | FontStyle.Strikeout;

                if (oldFont.Underline)
                  newFontStyle = newFontStyle | FontStyle.Underline;

                textBox.Font = new Font(oldFont.Name, 8, newFontStyle, oldFont.Unit, oldFont.GdiCharSet,
                                        oldFont.GdiVerticalFont);

                // A report footer whose only control is the count box gets that box at top 0.125
                // and a section height of 0.375.
                if (reportFooterSection && section.Controls.Count == 1 &&
                    textBox.Name == "ReportFooter_Count")
                {
                  textBox.Top = 0.125f;
                  section.Height = 0.375f;
                }
              }
            }
          }
        }
      }

      // Only layouts that have two detail lines, for example as set by the 2008.2.2 step, go on to
      // the page header rework.
      if (_customLayout.Options.DetailLineCount != 2)
        return;

      DetailLine2LayoutUpdater updater = new DetailLine2LayoutUpdater(_customLayout, this);
      Dictionary<string, string> controlNamePairs = new Dictionary<string, string>();
      Dictionary<string, string> newTextValues = new Dictionary<string, string>();

      // A copy is made so that adding the aging-period pair does not change the updater's shared
      // ReplaceFormula1ToFormula2 map.
      Dictionary<string, string> replaceFormula1ToFormula2 =
        new Dictionary<string, string>(DetailLine2LayoutUpdater.ReplaceFormula1ToFormula2);

      replaceFormula1ToFormula2.Add("Detail Line Aging Period(1, ", "Detail Line Aging Period(2, ");

      Font companyFont = null;
      TextBox recentDateReplacedTextBox = null;
      // Tracks the topmost page header box that is not right-aligned and has no conventional
      // formula; its font is used for the spacer added at the end.
      float csStartingTop = float.MaxValue;
      ReportSection pageHeader = _customLayout.Sections["PageHeader"];

      foreach (ReportControl reportControl in pageHeader.Controls)
      {
        TextBox textControl = reportControl.Control as TextBox;

        if (textControl != null)
        {
          string tagText = (string) textControl.Tag;
          string newText;

          // For a tag [A] whose line-2 form is [B], the original box becomes IF(DetailLine2 is
          // true, A, "") and the new value is IF(DetailLine2 is true, B, A). With the option off,
          // the original box shows nothing and the new box shows A; with it on, they show A and B.
          if (updater.ReplacedFormulas(tagText, out newText, replaceFormula1ToFormula2, false))
          {
            tagText = PracticeFormulaUtility.StripBrackets(tagText);
            newText = PracticeFormulaUtility.StripBrackets(newText);

            textControl.Tag =
              StringFormatter.Format("[IF(Report Option Equals(DetailLine2, true), {0}, {1})]", tagText, "\"\"");
            tagText =
              StringFormatter.Format("[IF(Report Option Equals(DetailLine2, true), {0}, {1})]", newText, tagText);

            newTextValues.Add(reportControl.Name, tagText);
            // Only the last replaced box is kept, and it decides where the new boxes go.
            recentDateReplacedTextBox = textControl;
          }
          else if (!CustomFormula.ContainsConventionalFormula(tagText))
          {
            if (textControl.Alignment != TextAlignment.Right)
            {
              if (textControl.Top < csStartingTop)
              {
                companyFont = textControl.Font;
                csStartingTop = textControl.Top;
              }
            }
          }
        }
      }

      if (recentDateReplacedTextBox != null)
      {
        // The smaller of the two tops is used. If no plain box was found, csStartingTop stays
        // float.MaxValue, so the difference is negative and canShrink is true.
        float maxTop = Math.Min(recentDateReplacedTextBox.Top, csStartingTop);
        bool canShrink = recentDateReplacedTextBox.Top - csStartingTop < 0.125f;

        updater.AddTextBoxControls(pageHeader, string.Empty,
                                   new KeyValuePair<float, float>(maxTop, recentDateReplacedTextBox.Height),
                                   canShrink, controlNamePairs, newTextValues);

        // For each pair filled in by the updater, the first control is made shrinkable and the two
        // controls swap locations.
        foreach (KeyValuePair<string, string> controlNamePair in controlNamePairs)
        {
          ARControl control1 = pageHeader.Controls[controlNamePair.Key].Control;
          ARControl control2 = pageHeader.Controls[controlNamePair.Value].Control;

          ((TextBox) control1).CanShrink = true;

          PointF tempLocation = control1.Location;

          control1.Location = control2.Location;
          control2.Location = tempLocation;
        }
      }

      pageHeader.Section.CanShrink = true;

      // The spacer is added only when a plain page header box supplied a font.
      if (companyFont != null)
        AddBlankSpacerTextBox(pageHeader, string.Empty, companyFont);
    }

    /// <summary>
    ///   Implements all fetures for version 2008.2.6.
    /// </summary>
    private void LayoutUpdate_2008_2_0_6()
    {
      // Only main invoice layouts are changed; other layouts keep their group sort keys and
      // formulas.
      if (!IsMainInvoiceLayout_OLD2(_customLayout))
        return;

      foreach (PredefinedReportGroup predefinedReportGroup in _customLayout.Options.PredefinedReportGroups)
      {
        // Only the Activity and Engagement sort keys are renamed for groups, while the text box
        // pass below also covers projects, templates, sheet entries and ledger entries.
        ReplacePredefinedReportGroupSortOn(predefinedReportGroup, "Activity Long Description(",
                                           "Activity Long Description Evaluated(");
        ReplacePredefinedReportGroupSortOn(predefinedReportGroup, "Engagement Long Description(",
                                           "Engagement Long Description Evaluated(");
      }

      ForeachTextBox(LayoutUpdate_2008_2_0_6_ForeachTextBox);
    }

    /// <summary>
    ///   Performs the actions defined in method "LayoutUpdate_2008_2_0_6" for each text box in a report layout.
    /// </summary>
    /// <param name="textBox">
    ///   The <see cref="TextBox"/> instance that is being examined by the <see cref="ForeachTextBoxDelegate"/> delegate.
    /// </param>
    private static void LayoutUpdate_2008_2_0_6_ForeachTextBox([NotNull] TextBox textBox)
    {
      // Each old name is matched up to its opening parenthesis, so any arguments are kept and only
      // the function name gains "Evaluated".
      ReplaceFormula(textBox, "Activity Long Description(", "Activity Long Description Evaluated(");
      ReplaceFormula(textBox, "Engagement Long Description(", "Engagement Long Description Evaluated(");
      ReplaceFormula(textBox, "Project Long Description(", "Project Long Description Evaluated(");
      ReplaceFormula(textBox, "Project Template Long Description(", "Project Template Long Description Evaluated(");
      ReplaceFormula(textBox, "Sheet Entry Biller Note(", "Sheet Entry Biller Note Evaluated(");
      ReplaceFormula(textBox, "Sheet Entry Comment(", "Sheet Entry Comment Evaluated(");
      ReplaceFormula(textBox, "Ledger Entry Comments(", "Ledger Entry Comments Evaluated(");
    }

    #endregion

    #endregion
  }

  #endregion
}
