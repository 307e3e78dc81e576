/*
 * Checks and rewrites drill-down type strings, and links text-box formulas in custom report
 * layouts to named text resources. The drill-down helper checks a drill-down type against a
 * per-report list that is built once from the license guid, and renames one legacy type. The
 * externalizer turns a resource-name-to-text map around so that a text box whose Tag formula holds
 * literal text can be matched to a resource name. ApplyTextResources and
 * UpdateTextResourceForReportControl assign those names, TestFormulas throws on the first text box
 * that disagrees with the map, and GotLayoutStringResource reads values back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Linq;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;

namespace TelveTro.Practice.Reports.CustomLayout
{
    internal partial class CustomReportLayoutUpdater
    {
        private partial class LayoutUpdate_2012_1_0_4_DrillDownUtility
        {
            /// <summary>
            /// Returns true only when the drill-down type, after its suffix is normalized, is in
            /// the list for the current report. A license guid that matches none of the known
            /// reports leaves the list null, so every type is rejected.
            /// </summary>
            private bool IsValidDrillDownToReport(string drillDownType)
            {
                // Worked out on every call, not cached, because it also picks the bar-number
                // stripping below.
                var isDrillDownToStaffSchedule = _licenseGuid.Equals(ReportDefinition.StaffCapacityAnalysisGuid);
                // The list is filled only on the first call and reused afterwards, so the license
                // guid is assumed not to change over this object's life.
                if (_validDrillDownToReportList == null)
                {
                    if (_licenseGuid.Equals(ReportDefinition.AccountsReceivableSummaryGuid))
                    {
                        _validDrillDownToReportList = new List<string>
                        {
                            "DrillDownToReport.ARLedger.ARSummary.Footer",
                             "DrillDownToReport.ARLedger.ARSummary.Group1",
                             "DrillDownToReport.ARLedger.ARSummary.Group2",
                             "DrillDownToReport.ARLedger.ARSummary.Group3",
                             "DrillDownToReport.ARLedger.ARSummary.Detail"
                        };
                    }
                    else if (_licenseGuid.Equals(ReportDefinition.BillingAnalysisGuid))
                    {
                        _validDrillDownToReportList = new List<string>
                        {
                            "DrillDownToReport.TimeExpenseListing.BillingAnalysis.Footer.WIP Units Closed",
                             "DrillDownToReport.TimeExpenseListing.BillingAnalysis.Footer.WIP Billed",
                             "DrillDownToReport.TimeExpenseListing.BillingAnalysis.Footer.WIP Adjusted",
                             "DrillDownToReport.TimeExpenseListing.BillingAnalysis.Group1.WIP Units Closed",
                             "DrillDownToReport.TimeExpenseListing.BillingAnalysis.Group1.WIP Billed",
                             "DrillDownToReport.TimeExpenseListing.BillingAnalysis.Group1.WIP Adjusted",
                             "DrillDownToReport.TimeExpenseListing.BillingAnalysis.Group2.WIP Units Closed",
                             "DrillDownToReport.TimeExpenseListing.BillingAnalysis.Group2.WIP Billed",
                             "DrillDownToReport.TimeExpenseListing.BillingAnalysis.Group2.WIP Adjusted",
                             "DrillDownToReport.TimeExpenseListing.BillingAnalysis.Group3.WIP Units Closed",
                             "DrillDownToReport.TimeExpenseListing.BillingAnalysis.Group3.WIP Billed",
                             "DrillDownToReport.TimeExpenseListing.BillingAnalysis.Group3.WIP Adjusted",
                             "DrillDownToReport.TimeExpenseListing.BillingAnalysis.Detail.WIP Units Closed",
                             "DrillDownToReport.TimeExpenseListing.BillingAnalysis.Detail.WIP Billed",
                             "DrillDownToReport.TimeExpenseListing.BillingAnalysis.Detail.WIP Adjusted"
                        };
                    }
                    else if (_licenseGuid.Equals(ReportDefinition.ProductionAnalysisGuid))
                    {
                        _validDrillDownToReportList = new List<string>
                        {
                            "DrillDownToReport.TimeExpenseListing.ProductionAnalysis.Footer",
                             "DrillDownToReport.TimeExpenseListing.ProductionAnalysis.Footer.Administrative",
                             "DrillDownToReport.TimeExpenseListing.ProductionAnalysis.Footer.Non-billable",
                             "DrillDownToReport.TimeExpenseListing.ProductionAnalysis.Footer.Billable",
                             "DrillDownToReport.TimeExpenseListing.ProductionAnalysis.Group1",
                             "DrillDownToReport.TimeExpenseListing.ProductionAnalysis.Group1.Administrative",
                             "DrillDownToReport.TimeExpenseListing.ProductionAnalysis.Group1.Non-billable",
                             "DrillDownToReport.TimeExpenseListing.ProductionAnalysis.Group1.Billable",
                             "DrillDownToReport.TimeExpenseListing.ProductionAnalysis.Group2",
                             "DrillDownToReport.TimeExpenseListing.ProductionAnalysis.Group2.Administrative",
                             "DrillDownToReport.TimeExpenseListing.ProductionAnalysis.Group2.Non-billable",
                             "DrillDownToReport.TimeExpenseListing.ProductionAnalysis.Group2.Billable",
                             "DrillDownToReport.TimeExpenseListing.ProductionAnalysis.Group3",
                             "DrillDownToReport.TimeExpenseListing.ProductionAnalysis.Group3.Administrative",
                             "DrillDownToReport.TimeExpenseListing.ProductionAnalysis.Group3.Non-billable",
                             "DrillDownToReport.TimeExpenseListing.ProductionAnalysis.Group3.Billable",
                             "DrillDownToReport.TimeExpenseListing.ProductionAnalysis.Detail",
                             "DrillDownToReport.TimeExpenseListing.ProductionAnalysis.Detail.Administrative",
                             "DrillDownToReport.TimeExpenseListing.ProductionAnalysis.Detail.Non-billable",
                             "DrillDownToReport.TimeExpenseListing.ProductionAnalysis.Detail.Billable"
                        };
                    }
                    else if (isDrillDownToStaffSchedule)
                    {
                        _validDrillDownToReportList = new List<string>
                        {
                            "DrillDownToReport.StaffScheduleSummary.StaffCapacityAnalysis.Footer",
                             "DrillDownToReport.StaffScheduleSummary.StaffCapacityAnalysis.Group1",
                             "DrillDownToReport.StaffScheduleSummary.StaffCapacityAnalysis.Group2",
                             "DrillDownToReport.StaffScheduleSummary.StaffCapacityAnalysis.Group3",
                             "DrillDownToReport.StaffScheduleSummary.StaffCapacityAnalysis.Detail"
                        };
                    }
                    else if (_licenseGuid.Equals(ReportDefinition.StaffTargetSummaryGuid))
                    {
                        _validDrillDownToReportList = new List<string>
                        {
                            "DrillDownToReport.TimeExpenseListing.StaffTargetSummary.Footer",
                             "DrillDownToReport.TimeExpenseListing.StaffTargetSummary.Group1",
                             "DrillDownToReport.TimeExpenseListing.StaffTargetSummary.Group2",
                             "DrillDownToReport.TimeExpenseListing.StaffTargetSummary.Group3",
                             "DrillDownToReport.TimeExpenseListing.StaffTargetSummary.Detail"
                        };
                    }
                    else if (_licenseGuid.Equals(ReportDefinition.TimesheetExceptionGuid))
                    {
                        _validDrillDownToReportList = new List<string>
                        {
                            "DrillDownToReport.TimeExpenseListing.TimesheetException.Footer",
                             "DrillDownToReport.TimeExpenseListing.TimesheetException.Footer.Administrative",
                             "DrillDownToReport.TimeExpenseListing.TimesheetException.Footer.Non-billable",
                             "DrillDownToReport.TimeExpenseListing.TimesheetException.Footer.Billable",
                             "DrillDownToReport.TimeExpenseListing.TimesheetException.Group1",
                             "DrillDownToReport.TimeExpenseListing.TimesheetException.Group1.Administrative",
                             "DrillDownToReport.TimeExpenseListing.TimesheetException.Group1.Non-billable",
                             "DrillDownToReport.TimeExpenseListing.TimesheetException.Group1.Billable",
                             "DrillDownToReport.TimeExpenseListing.TimesheetException.Group2",
                             "DrillDownToReport.TimeExpenseListing.TimesheetException.Group2.Administrative",
                             "DrillDownToReport.TimeExpenseListing.TimesheetException.Group2.Non-billable",
                             "DrillDownToReport.TimeExpenseListing.TimesheetException.Group2.Billable",
                             "DrillDownToReport.TimeExpenseListing.TimesheetException.Group3",
                             "DrillDownToReport.TimeExpenseListing.TimesheetException.Group3.Administrative",
                             "DrillDownToReport.TimeExpenseListing.TimesheetException.Group3.Non-billable",
                             "DrillDownToReport.TimeExpenseListing.TimesheetException.Group3.Billable",
                             "DrillDownToReport.TimeExpenseListing.TimesheetException.Detail",
                             "DrillDownToReport.TimeExpenseListing.TimesheetException.Detail.Administrative",
                             "DrillDownToReport.TimeExpenseListing.TimesheetException.Detail.Non-billable",
                             "DrillDownToReport.TimeExpenseListing.TimesheetException.Detail.Billable"
                        };
                    }
                    else if (_licenseGuid.Equals(ReportDefinition.WorkInProcessSummaryGuid))
                    {
                        _validDrillDownToReportList = new List<string>
                        {
                            "DrillDownToReport.TimeExpenseListing.WIPSummary.Footer",
                             "DrillDownToReport.TimeExpenseListing.WIPSummary.Group1",
                             "DrillDownToReport.TimeExpenseListing.WIPSummary.Group2",
                             "DrillDownToReport.TimeExpenseListing.WIPSummary.Group3",
                             "DrillDownToReport.TimeExpenseListing.WIPSummary.Detail"
                        };
                    }
                }
                // Staff capacity types carry a trailing bar number. For example
                // "DrillDownToReport.StaffScheduleSummary.StaffCapacityAnalysis.Group2.7" has bar
                // 7, which is in range, and is cut to "...Group2" before the lookup. A bar of 19
                // returns false at once.
                if (isDrillDownToStaffSchedule)
                {
                    var dot = StringOrdinal.LastIndexOf(drillDownType, ".");
                    var number = drillDownType.Substring(dot + 1);
                    // Only bars 1 to 18 are accepted. The text after the last dot is parsed as an
                    // integer with the invariant culture.
                    if (InvariantCulture.ToInt32(number) < 1 || InvariantCulture.ToInt32(number) > 18)
                    {
                        return false;
                    }
                    // remove the bar number to make sure we have something that can match against the list.
                    drillDownType = drillDownType.Substring(0, dot);
                }
                else if (StringOrdinal.EndsWith(drillDownType, ".DetailLine2"))
                {
                    // The double-dot form is removed first. On "X..DetailLine2", removing
                    // ".DetailLine2" first would leave "X.", which matches nothing. Either order
                    // turns "ARSummary.Detail.DetailLine2" into "ARSummary.Detail".
                    drillDownType = drillDownType.Replace("..DetailLine2", string.Empty).Replace(".DetailLine2", string.Empty);
                }

                // The null check covers a license guid that matched no report, where no list was
                // ever built.
                return _validDrillDownToReportList != null && _validDrillDownToReportList.Contains(drillDownType);
            }



            /// <summary>
            /// Maps the one legacy name "DrillDownToLedgerEntry.Application" to its new form,
            /// including the double space inside the new string. Every other type is returned
            /// unchanged.
            /// </summary>
            private static string DrillDownTypeUpdater(string drillDownType)
            {
                if (drillDownType == "DrillDownToLedgerEntry.Application")
                {
                    return "DrillDownToLedgerEntry.Ledger Entry Application.from  ledger entry";
                }
                return drillDownType;
            }
        }

        private partial class StringExternalizerUtility
        {
            /// <summary>
            /// Passed to PracticeFormulaUtility.ContainsText to decide whether a formula holds
            /// literal text that could be externalized.
            /// </summary>
            private readonly PracticeReportFormulaEngine _formulaEngine;
            /// <summary>
            /// Reverse of the resourceToText argument: formula text is the key and the resource
            /// name is the value.
            /// </summary>
            private readonly Dictionary<string, string> _textToResource;

            /// <summary>
            /// Formulas that are never given a resource and never reported by TestFormulas. A
            /// formula must equal an entry exactly, with case-sensitive string equality, to be
            /// skipped.
            /// </summary>
            private readonly List<string> _ignoreTextList = new List<string>
            {
                "g", "%", "(A)", "(B)", "(B/A)", "(C)", "(D/A)",
                "(D/B)", "(D=B+C)", "(E)", "(F=D+E)", "(F-G)", "(G)",
                "project count", "task count", "_____________",
                "______________", "_______________", "__________________________", "____________________________________________________", "[Firm currency symbol(Firm)]______________", "GB XXX-XXXX-XX"
            };

            /// <summary>
            /// Builds the reverse map. Two resources with the same text make Dictionary.Add throw
            /// ArgumentException, so the texts in resourceToText must be unique.
            /// </summary>
            private StringExternalizerUtility(PracticeReportFormulaEngine formulaEngine, Dictionary<string, string> resourceToText)
            {
                _formulaEngine = formulaEngine;
                // Sized to the source count, since the reverse map holds exactly one entry per
                // source entry.
                _textToResource = new Dictionary<string, string>(resourceToText.Count);
                foreach (KeyValuePair<string, string> entry in resourceToText)
                {
                    _textToResource.Add(entry.Value, entry.Key);
                }
            }

            /// <summary>
            /// Re-externalizes a single control. TextResource is cleared first because
            /// ForeachControl assigns only when it is null; without the clear, an old name would be
            /// kept even after the formula changed.
            /// </summary>
            internal static void UpdateTextResourceForReportControl(ReportControl csControl, PracticeReportFormulaEngine formulaEngine, Dictionary<string, string> resourceToText)
            {
                csControl.TextResource = null;
                new StringExternalizerUtility(formulaEngine, resourceToText).ForeachControl(csControl, null);
            }

            /// <summary>
            /// Checks the existing resource assignments. The instance TestFormulas is handed to the
            /// updater's ForeachControl as the per-control callback, with a null parameter.
            /// </summary>
            internal static void TestFormulas(CustomReportLayoutUpdater customReportLayoutUpdater, Dictionary<string, string> resourceToText)
            {
                var testerUtility = new StringExternalizerUtility(customReportLayoutUpdater.FormulaEngine, resourceToText);
                customReportLayoutUpdater.ForeachControl(testerUtility.TestFormulas, null);
            }

            /// <summary>
            /// Assigns resource names across the layout. The DebugDump initialize and output calls
            /// bracket the traversal, so any per-control Build and count calls fall between them.
            /// </summary>
            internal static void ApplyTextResources(CustomReportLayoutUpdater customReportLayoutUpdater, Dictionary<string, string> resourceToText)
            {
                DebugDump_2012_2_0_4_Initialize();
                var externalizerUtility = new StringExternalizerUtility(customReportLayoutUpdater.FormulaEngine, resourceToText);
                customReportLayoutUpdater.ForeachControl(externalizerUtility.ForeachControl, null);
                DebugDump_2012_2_0_4_Output();
            }

            /// <summary>
            /// Returns false, with a null value, for names in DeletedAndRenamedResources. Otherwise
            /// it fetches the value for the given culture, restores real line breaks for
            /// Letter_Body, and returns true.
            /// </summary>
            internal static bool GotLayoutStringResource([NotNull] string resourceName, CultureInfo languageInfo, out string resourceValue)
            {
                resourceValue = null;
                if (DeletedAndRenamedResources.Contains(resourceName))
                {
                    return false;
                }
                resourceValue = PracticeFormula.GetLayoutStringResource(resourceName, languageInfo);
                resourceValue = UnescapeCarriageReturns(resourceName, resourceValue);
                return true;
            }

            /// <summary>
            /// Only "Letter_Body" is stored with escaped line breaks. The four characters \r\n
            /// (backslash, r, backslash, n) become a real CR LF pair, and any other resource is
            /// returned as is.
            /// </summary>
            private static string UnescapeCarriageReturns(string resourceName, string formula)
            {
                return resourceName != "Letter_Body"
                    ? formula
                    : formula.Replace("\\r\\n", "\r\n");
            }

            /// <summary>
            /// Inverse of UnescapeCarriageReturns. A real CR LF in Letter_Body becomes the four
            /// characters backslash r backslash n, so the text compares equal to the stored value.
            /// </summary>
            private static string EscapeCarriageReturns(string resourceName, string formula)
            {
                return resourceName != "Letter_Body"
                    ? formula
                    : formula.Replace("\r\n", "\\r\\n");
            }

            /// <summary>
            /// Per-control callback that gives a matching resource name to text boxes that have
            /// none. A control that already has a name is left alone, so running it twice changes
            /// nothing.
            /// </summary>
            private void ForeachControl(ReportControl csControl, object parameter)
            {
                if (csControl.ControlType != ReportControlType.TextBox)
                {
                    return;
                }
                var textBox = (DataDynamics.ActiveReports.TextBox)csControl.Control;
                var formula = (string)textBox.Tag;
                // The formula lives in the text box's Tag. Only formulas that hold literal text,
                // according to the formula engine, are candidates.
                if (csControl.TextResource == null && PracticeFormulaUtility.ContainsText(formula, _formulaEngine))
                {
                    DebugDump_2012_2_0_4_Build(textBox, formula);
                    // Ignored formulas are returned before the lookup, so they keep a null
                    // TextResource even if their text happens to be a key in the map.
                    if (_ignoreTextList.Contains(formula))
                    {
                        return;
                    }
                    // The lookup uses the formula exactly as stored, with no carriage-return
                    // escaping. A missing key leaves resourceName null and the control unchanged.
                    _textToResource.TryGetValue(formula, out var resourceName);
                    if (resourceName == null)
                    {
                        return;
                    }
                    DebugDump_2012_2_0_4_IncrementTextResourceCount();
                    csControl.TextResource = resourceName;
                }
            }

            /// <summary>
            /// Per-control check. It throws when a text box with literal text that is not ignored
            /// has no resource, or when its resource name differs from the one the map gives for
            /// its text.
            /// </summary>
            private void TestFormulas(ReportControl csControl, object parameter)
            {
                if (csControl.ControlType != ReportControlType.TextBox)
                {
                    return;
                }
                var textBox = (DataDynamics.ActiveReports.TextBox)csControl.Control;
                var formula = (string)textBox.Tag;
                if (!PracticeFormulaUtility.ContainsText(formula, _formulaEngine))
                {
                    return;
                }
                // Holds the right-hand side to report. "null" stands for a missing assignment, a
                // resource name for one that does not match, and it stays null when the control is
                // consistent.
                var csCall = (string)null;
                var resourceName = csControl.TextResource;
                if (resourceName == null)
                {
                    if (!_ignoreTextList.Contains(formula))
                    {
                        csCall = "null";
                    }
                }
                else
                {
                    // ensure formula matches the XML
                    formula = EscapeCarriageReturns(resourceName, formula);
                    // The formula is escaped before the lookup so a Letter_Body text with real
                    // line breaks matches the escaped key. An unknown text leaves before null,
                    // which never equals a non-null name, so it is reported.
                    string before;
                    _textToResource.TryGetValue(formula, out before);
                    if (before != resourceName)
                    {
                        csCall = resourceName;
                    }
                }
                if (csCall != null)
                {
                    // The message reads like an assignment, for example
                    // "Detail.txtTitle.TextResource = null for "Total"." The exception propagates
                    // out of this callback at the first mismatch.
                    throw new InvalidOperationException(StringFormatter.Format("{0}.TextResource = {1} for \"{2}\".", textBox.SectionNameDotControlName(), csCall, formula));
                }
            }

            // ReSharper disable UnusedParameter.Global
            // ReSharper disable UnusedMethodReturnValue.Global
            // ReSharper restore UnusedMethodReturnValue.Global
            internal static void DebugDump_2012_2_0_4_Initialize(string layoutDescription = null)
            {
            }

            // ReSharper restore UnusedParameter.Global
            private static void DebugDump_2012_2_0_4_Build(DataDynamics.ActiveReports.TextBox textBox, string formula)
            {
            }

            private static void DebugDump_2012_2_0_4_IncrementTextResourceCount()
            {
            }

            private static void DebugDump_2012_2_0_4_Output()
            {
            }
        }
    }
}
