/*
 * Rewrites custom report layouts in place. ReplaceFormulasUtility holds an ordered list of
 * (filter, old text, new text) replacements and applies them to each control's PrintWhen condition
 * and text box formula. The drill-down utility derives one drill-down type from a layout's primary
 * table and license report definition, then writes it to the layout options and to the controls
 * that qualify. The static helpers localize chart text, shift controls, drop whichever of two
 * alternate controls a license or option rules out, and point a mailing layout at a different
 * primary table. Methods named ForeachControl take a second parameter argument that their bodies
 * ignore. Several helpers finish with RefreshReportLayout so the edits reach an instantiated
 * report.
 */
namespace TelveTro.Practice.Reports.CustomLayout
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using TelveTro.Common;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.License;
    using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
    using TelveTro.PracticeSchema.TableModules;
    using DataDynamics.ActiveReports;
    using DataDynamics.ActiveReports.Chart;
    using DataDynamics.ActiveReports.Document;
    using JetBrains.Annotations;
    using Enumerations = TelveTro.PracticeSchema.Enumerations;

    internal partial class CustomReportLayoutUpdater
    {
        /// <summary>
        /// Replacements are first collected with the AddToList variants and then applied to one
        /// control at a time. The substring-filtered mode is ForeachControl or ReplaceFormulas, and
        /// the exact mode is ForeachControlExactly or ReplaceFormulasExactly. Entries are applied
        /// in the order they were added.
        /// </summary>
        private class ReplaceFormulasUtility
        {
            /// <summary>
            /// Marker stored in a tuple's filter slot; ReplaceFormulasExactly compares the slot
            /// against it with == to find the entries added by AddToListPrintWhenExactly.
            /// </summary>
            private const string PrintWhenExactly = "PrintWhenExactly";
            /// <summary>
            /// Marker in the filter slot for entries added by AddToListTextBoxExactly;
            /// ReplaceFormulasExactly sends these entries to the updater's exact text box
            /// replacement.
            /// </summary>
            private const string TextBoxExactly = "TextBoxExactly";
            /// <summary>
            /// Each tuple is (filter, old text, new text). A null filter means the entry applies to
            /// every control without any check.
            /// </summary>
            private readonly List<Tuple<string, string, string>> _replaceFormulasList;

            /// <summary>
            /// When this is set, text box formulas are changed through this updater's
            /// abbreviate-text or exact replacement methods instead of the static ReplaceFormula.
            /// ReplaceFormulasExactly cannot run without it, and only this class can read it
            /// because the getter is private.
            /// </summary>
            internal CustomReportLayoutUpdater AbbreviateTextUpdater
            {
                private get;
                set;
            }

            internal ReplaceFormulasUtility()
            {
                _replaceFormulasList = new List<Tuple<string, string, string>>();
            }

            internal void AddToList(string oldText, string newText)
            {
                // Adds an entry with a null filter, so ReplaceFormulas applies it to every
                // control.
                AddToList(null, oldText, newText);
            }

            /// <summary>
            /// compareText may be null for no filter, a substring filter for ReplaceFormulas, or
            /// one of the two exact markers for ReplaceFormulasExactly.
            /// </summary>
            internal void AddToList(string compareText, string oldText, string newText)
            {
                _replaceFormulasList.Add(new Tuple<string, string, string>(compareText, oldText, newText));
            }

            internal void AddToListPrintWhenExactly(string oldText, string newText)
            {
                AddToList(PrintWhenExactly, oldText, newText);
            }

            internal void AddToListTextBoxExactly(string oldText, string newText)
            {
                AddToList(TextBoxExactly, oldText, newText);
            }

            /// <summary>
            /// Per-control callback; the parameter argument is not used.
            /// </summary>
            internal void ForeachControl(ReportControl csControl, object parameter)
            {
                ReplaceFormulas(csControl);
            }


            /// <summary>
            /// For each entry, the PrintWhen condition and the text box formula are tested on their
            /// own, so one entry can change one of them, both or neither. Example: with entry
            /// ("Total", "[A]", "[B]") on a text box whose PrintWhen lacks "Total" but whose Tag
            /// contains "total", only the formula is rewritten, because the check ignores case.
            /// </summary>
            internal void ReplaceFormulas(ReportControl csControl)
            {
                foreach (Tuple<string, string, string> tuple in _replaceFormulasList)
                {
                    string compareText = tuple.Item1;

                    // A null filter skips the check; otherwise the PrintWhen text must contain the
                    // filter, ignoring case.
                    if (compareText == null || 
                        StringOrdinal.ContainsIgnoreCase(csControl.PrintWhen, compareText))
                    {
                        ReplacePrintWhen(csControl, tuple.Item2, tuple.Item3);
                    }

                    // Only text boxes carry a formula, so other control types receive only the
                    // PrintWhen pass.
                    if (csControl.ControlType == ReportControlType.TextBox)
                    {
                        // The formula lives in the text box Tag, which is cast to string for the
                        // filter test.
                        TextBox textBox = (TextBox)csControl.Control;
                        
                        if (compareText == null ||
                            StringOrdinal.ContainsIgnoreCase((string)textBox.Tag, compareText))
                        {
                            // Without an updater the plain static replacement is used; with one,
                            // the updater's abbreviate-text replacement is used.
                            if (AbbreviateTextUpdater == null)
                            {
                                ReplaceFormula(textBox, tuple.Item2, tuple.Item3);
                            }
                            else
                            {
                                AbbreviateTextUpdater.ReplaceFormulaAbbreviateText(textBox, tuple.Item2, tuple.Item3);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Per-control callback for exact mode; the parameter argument is not used.
            /// </summary>
            internal void ForeachControlExactly(ReportControl csControl, object parameter)
            {
                ReplaceFormulasExactly(csControl);
            }


            /// <summary>
            /// Exact mode changes each control at most once per kind. A PrintWhen condition is
            /// replaced only when it equals the old text exactly, and the updater's
            /// ReplaceFormulaExactly decides whether a text box matched. The loop stops as soon as
            /// both kinds have been changed.
            /// </summary>
            internal void ReplaceFormulasExactly(ReportControl csControl)
            {
                // Exact text box matching goes through the updater, so this throws when no updater
                // is set, even for controls that are not text boxes.
                if (AbbreviateTextUpdater == null)
                {
                    throw new InvalidOperationException();
                }

                // These flags stay true until their kind has been replaced once; after that, later
                // entries of that kind are skipped.
                bool printWhenExactlyEnabled = true;
                bool textBoxExactlyEnabled = true;

                foreach (Tuple<string, string, string> tuple in _replaceFormulasList)
                {
                    string compare = tuple.Item1;

                    // Entries added through plain AddToList carry other filters and are ignored
                    // here. Example: with PrintWhenExactly entries "[X]"→"[Y]" and then
                    // "[Y]"→"[Z]", a control whose condition is "[X]" ends with "[Y]". It does not
                    // chain on to "[Z]", because the flag is cleared after the first match.
                    if (compare == PrintWhenExactly &&
                        printWhenExactlyEnabled &&
                        csControl.PrintWhen == tuple.Item2)
                    {
                        csControl.PrintWhen = tuple.Item3;
                        printWhenExactlyEnabled = false;

                        // Stops early only when the text box has already been handled too;
                        // otherwise later TextBoxExactly entries are still checked.
                        if (!textBoxExactlyEnabled)
                        {
                            break;
                        }
                    }
                    else if (compare == TextBoxExactly &&
                            textBoxExactlyEnabled &&
                            csControl.ControlType == ReportControlType.TextBox)
                    {
                        TextBox textBox = (TextBox)csControl.Control;

                        // A false result means this entry did not match, so the flag stays set and
                        // later TextBoxExactly entries are tried.
                        if (AbbreviateTextUpdater.ReplaceFormulaExactly(textBox, tuple.Item2, tuple.Item3))
                        {
                            textBoxExactlyEnabled = false;

                            if (!printWhenExactlyEnabled)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        private partial class LayoutUpdate_2012_1_0_4_DrillDownUtility
        {
            /// <summary>
            /// License report definition GUID of the layout; it singles out specific report
            /// definitions for the drill-down rules below.
            /// </summary>
            private readonly Guid _licenseGuid;
            private readonly string _primaryTable;
            /// <summary>
            /// The constructor sets these three flags only when the primary table matches. For any
            /// other table they stay false, which keeps them out of IsDrillDownToLedgerEntry and
            /// IsDrillDownToScreen.
            /// </summary>
            private readonly bool _primaryTableIsClientAndDrillDownToScreen;
            private readonly bool _primaryTableIsLedgerEntryAndDrillDownToLedgerEntry;
            private readonly bool _primaryTableIsStaffAndDrillDownToScreen;
            private List<string> _validDrillDownToReportList;
            /// <summary>
            /// Names of controls that receive the layout's drill-down type whatever value they
            /// hold; null when the layout has no such list.
            /// </summary>
            private readonly List<string> _setDrillDownTypeForControlNameList;
            /// <summary>
            /// The one drill-down type chosen for the whole layout, or empty when no rule matches.
            /// </summary>
            private readonly string _drillDownType;

            /// <summary>
            /// Order matters here: the three flags must be set before _drillDownType is computed,
            /// because the IsDrillDownTo properties read them. A layout that fails IsReportLayout
            /// is rejected before anything is read.
            /// </summary>
            internal LayoutUpdate_2012_1_0_4_DrillDownUtility(
                CustomReportLayout customLayout)
            {
                if (!IsReportLayout(customLayout))
                {
                    throw new InvalidOperationException();
                }

                _licenseGuid = customLayout.LicenseReportDefinitionGuidValue;

                _primaryTable = customLayout.SourceData.PrimaryTable;

                // Client layouts drill to a screen except for the three listed definitions.
                // Example: a Client layout for Collection Summary matches none of the rules and
                // gets an empty type, while Accounts Receivable Summary is caught later by
                // IsDrillDownToReport.
                if (_primaryTable == "Client")
                {
                    _primaryTableIsClientAndDrillDownToScreen =
                        (_licenseGuid.Equals(ReportDefinition.AccountsReceivableSummaryGuid) == false &&
                         _licenseGuid.Equals(ReportDefinition.CollectionSummaryGuid) == false &&
                         _licenseGuid.Equals(ReportDefinition.PeriodReconciliationGuid) == false);
                }
                else if (_primaryTable == "Ledger_Entry")
                {
                    // For the two excluded journals the flag is false, and IsDrillDownToScreen's
                    // first clause then picks them up instead.
                    _primaryTableIsLedgerEntryAndDrillDownToLedgerEntry =
                        (_licenseGuid.Equals(ReportDefinition.ServiceChargeJournalGuid) == false &&
                         _licenseGuid.Equals(ReportDefinition.ReceiptAdjustmentJournalGuid) == false);
                }
                else if (_primaryTable == "Staff")
                {
                    // Staff Capacity Analysis and Timesheet Exception are also in
                    // IsDrillDownToReport, so those layouts drill to a report. The other two
                    // excluded definitions end up with an empty type.
                    _primaryTableIsStaffAndDrillDownToScreen =
                        (_licenseGuid.Equals(ReportDefinition.StaffCapacityAnalysisGuid) == false &&
                         _licenseGuid.Equals(ReportDefinition.TimesheetExceptionGuid) == false &&
                         _licenseGuid.Equals(ReportDefinition.StaffAssignedSummaryGuid) == false &&
                         _licenseGuid.Equals(ReportDefinition.StaffScheduleSummaryGuid) == false);
                }

                _setDrillDownTypeForControlNameList = SetDrillDownTypeForControlNameList;

                // The first true test wins, so the order sets precedence. Example: a Staff layout
                // for Staff Capacity Analysis fails the dialog, invoice and ledger entry tests,
                // passes IsDrillDownToReport, and gets "DrillDownToReport".
                _drillDownType = (IsDrillDownToDialog)? "DrillDownToDialog" :
                                (IsDrillDownToInvoice)? "DrillDownToInvoice" :
                                (IsDrillDownToLedgerEntry)? "DrillDownToLedgerEntry" :
                                (IsDrillDownToReport)? "DrillDownToReport" :
                                (IsDrillDownToScreen)? "DrillDownToScreen" : string.Empty;
                // Written to the layout options even when empty.
                customLayout.Options.DrillDownType = _drillDownType;
            }


            /// <summary>
            /// Named controls are overwritten without any check. Other controls that have a
            /// drill-down type must hold one of the forms accepted for the layout's type, and are
            /// then reduced to the bare type. Any other non-empty value throws, and controls with
            /// an empty type are left alone.
            /// </summary>
            internal void ForeachControl(ReportControl csControl, object parameter)
            {
                // List<string>.Contains matches names by exact, case-sensitive comparison.
                if (_setDrillDownTypeForControlNameList != null &&
                    _setDrillDownTypeForControlNameList.Contains(csControl.Name))
                {
                    csControl.DrillDownType = _drillDownType;
                }
                else if (csControl.DrillDownType.Length > 0)
                {
                    // Each IsValidDrillDownTo method first requires _drillDownType to equal its
                    // own kind, so a value is accepted only in the form that belongs to the
                    // layout's type.
                    if (IsValidDrillDownToDialog(csControl) ||
                        IsValidDrillDownToInvoice(csControl) ||
                        IsValidDrillDownToLedgerEntry(csControl) ||
                        IsValidDrillDownToReport(csControl) ||
                        IsValidDrillDownToScreen(csControl))
                    {
                        // Example: "DrillDownToScreen.StaffSetupScreen.Staff" on a Staff layout
                        // becomes just "DrillDownToScreen".
                        csControl.DrillDownType = _drillDownType;
                    }
                    else
                    {
                        // The message includes the control's unrecognized drill-down type.
                        throw new InvalidOperationException(
                            StringFormatter.Format(DoNotTranslate.ErrorFormat_InvalidDrillDownType, csControl.DrillDownType));
                    }
                }
            }

            /// <summary>
            /// Primary tables whose rows drill into a dialog; the GUID plays no part here.
            /// </summary>
            private bool IsDrillDownToDialog
            {
                get
                {
                    return (_primaryTable == "Contact" ||
                            _primaryTable == "Interaction" ||
                            _primaryTable == "Project" ||
                            _primaryTable == "Task" ||
                            _primaryTable == "Schedule_Entry" ||
                            _primaryTable == "Schedule_Item" ||
                            _primaryTable == "Staff_Education_Cost" ||
                            _primaryTable == "Staff_Education_Credit");
                }
            }

            private bool IsDrillDownToInvoice
            {
                get
                {
                    return (_primaryTable == "Invoice");
                }
            }

            /// <summary>
            /// Ledger_Entry takes part only through its flag; the other three tables always drill
            /// to a ledger entry.
            /// </summary>
            private bool IsDrillDownToLedgerEntry
            {
                get
                {
                    return (_primaryTableIsLedgerEntryAndDrillDownToLedgerEntry ||
                            _primaryTable == "Ledger_Entry_Application" ||
                            _primaryTable == "Accounts_Receivable_Detail" ||
                            _primaryTable == "Billing_Decision_Collection");
                }
            }

            /// <summary>
            /// Depends only on the license GUID, so a report drill-down applies whatever the
            /// primary table is, unless a dialog, invoice or ledger entry rule matched first.
            /// </summary>
            private bool IsDrillDownToReport
            {
                get
                {
                    return (_licenseGuid.Equals(ReportDefinition.AccountsReceivableSummaryGuid) ||
                            _licenseGuid.Equals(ReportDefinition.BillingAnalysisGuid) ||
                            _licenseGuid.Equals(ReportDefinition.ProductionAnalysisGuid) ||
                            _licenseGuid.Equals(ReportDefinition.StaffCapacityAnalysisGuid) ||
                            _licenseGuid.Equals(ReportDefinition.StaffTargetSummaryGuid) ||
                            _licenseGuid.Equals(ReportDefinition.TimesheetExceptionGuid) ||
                            _licenseGuid.Equals(ReportDefinition.WorkInProcessSummaryGuid));
                }
            }

            /// <summary>
            /// The first clause mirrors the ledger flag, so a Ledger_Entry layout always resolves
            /// to either a ledger entry or a screen drill-down.
            /// </summary>
            private bool IsDrillDownToScreen
            {
                get
                {
                    return ((_primaryTable == "Ledger_Entry" && _primaryTableIsLedgerEntryAndDrillDownToLedgerEntry == false) ||
                            _primaryTable == "Sheet_Entry" ||
                            _primaryTable == "Billing_Worksheet" ||
                            _primaryTable == "Activity" ||
                            _primaryTable == "Activity_Category" ||
                            _primaryTableIsClientAndDrillDownToScreen ||
                            _primaryTable == "Entity" ||
                            _primaryTable == "Engagement" ||
                            _primaryTable == "Engagement_Type" ||
                            _primaryTable == "Project_Template" ||
                            _primaryTable == "Department" ||
                            _primaryTableIsStaffAndDrillDownToScreen ||
                            _primaryTable == "Staff_Level" ||
                            _primaryTable == "Standard_Text");
                }
            }

            /// <summary>
            /// Returns names only for Client and Ledger_Entry layouts. For a Billing Worksheet
            /// definition, Client layouts get the contact columns and Ledger_Entry layouts get the
            /// entry columns. For other definitions, either table gets the client column names only
            /// for the four listed definitions, and null otherwise. Each read builds a new list.
            /// </summary>
            private List<string> SetDrillDownTypeForControlNameList
            {
                get
                {
                    bool primaryTableClient = (_primaryTable == "Client");

                    if (primaryTableClient || _primaryTable == "Ledger_Entry")
                    {
                        bool isLicenseReportDefinitionBillingWorksheet =
                            (_licenseGuid.Equals(ReportDefinition.BillingWorksheetGuid));

                        if (!isLicenseReportDefinitionBillingWorksheet || primaryTableClient)
                        {
                            if (!isLicenseReportDefinitionBillingWorksheet)
                            {
                                if (_licenseGuid.Equals(ReportDefinition.AccountsReceivableLedgerGuid))
                                {
                                    return new List<string>
                                           {
                                               "ClientID",
                                               "GalsaVelsc"
                                           };
                                }

                                if (_licenseGuid.Equals(ReportDefinition.ClientInvestmentAnalysisGuid))
                                {
                                    return new List<string>
                                           {
                                               "Detail_ClientID",
                                               "Detail_GalsaVelsc"
                                           };
                                }

                                if (_licenseGuid.Equals(ReportDefinition.ClientsLostGuid))
                                {
                                    return new List<string>
                                           {
                                               "ClientID",
                                               "GalsaVelsc",
                                               "ClientOffice",
                                               "ClientPartner",
                                               "ClientStartDate",
                                               "ClientLostDate",
                                               "ClientLossReason",
                                               "ClientLostTo"
                                           };
                                }

                                if (_licenseGuid.Equals(ReportDefinition.ClientsWonGuid))
                                {
                                    return new List<string>
                                           {
                                               "ClientID",
                                               "GalsaVelsc",
                                               "ClientOffice",
                                               "ClientPartner",
                                               "ClientWonDate",
                                               "ClientWonReason",
                                               "ClientReferredBy"
                                           };
                                }
                            }
                            else
                            {
                                return new List<string>
                                       {
                                           "ContactName",
                                           "ContactAddress1",
                                           "ContactAddress2",
                                           "ContactCityStateZip",
                                           "ContactPhoneNumber",
                                           "ContactEmail"
                                       };
                            }
                        }
                        else
                        {
                            return new List<string>
                                   {
                                       "EntryDate",
                                       "EntryDescription",
                                       "EntryReference",
                                       "EntryDueDate",
                                       "EntryAmount",
                                       "EntryOpen"
                                   };
                        }
                    }

                    // Any other primary table, or an unlisted definition, has no forced control
                    // names.
                    return null;
                }
            }

            /// <summary>
            /// Accepts the fully qualified dialog form that belongs to the layout's primary table.
            /// Example: on a Task layout, "DrillDownToDialog.Task" is accepted, but
            /// "DrillDownToDialog.Contact" is not, and ForeachControl then throws.
            /// </summary>
            private bool IsValidDrillDownToDialog(ReportControl csControl)
            {
                string drillDownTypeToCompare = "DrillDownToDialog";

                return _drillDownType == drillDownTypeToCompare &&
                        (IsValidDrillDown(csControl, "Contact", drillDownTypeToCompare + ".Contact") ||
                         IsValidDrillDown(csControl, "Interaction", drillDownTypeToCompare + ".Interaction") ||
                         IsValidDrillDown(csControl, "Project", drillDownTypeToCompare + ".Project") ||
                         IsValidDrillDown(csControl, "Task", drillDownTypeToCompare + ".Task") ||
                         IsValidDrillDown(csControl, "Schedule_Entry", drillDownTypeToCompare + ".Schedule_Item.Schedule Entry schedule item(Schedule Entry)") ||
                         IsValidDrillDown(csControl, "Schedule_Item", drillDownTypeToCompare + ".Schedule_Item") ||
                         IsValidDrillDown(csControl, "Staff_Education_Cost", drillDownTypeToCompare + ".Schedule_Item.Staff Education Cost schedule item(Staff Education Cost)") ||
                         IsValidDrillDown(csControl, "Staff_Education_Credit", drillDownTypeToCompare + ".Schedule_Item.Staff Education Credit schedule item(Staff Education Credit)"));
            }

            private bool IsValidDrillDownToInvoice(ReportControl csControl)
            {
                string drillDownTypeToCompare = "DrillDownToInvoice";

                return _drillDownType == drillDownTypeToCompare &&
                       IsValidDrillDown(csControl, "Invoice", drillDownTypeToCompare);
            }

            private bool IsValidDrillDownToLedgerEntry(ReportControl csControl)
            {
                string drillDownTypeToCompare = "DrillDownToLedgerEntry";

                // The Application form is accepted both as written and after DrillDownTypeUpdater
                // is applied to it. The last two forms pass hasDetailLine2, so values with a
                // DetailLine2 suffix are accepted as well.
                return _drillDownType == drillDownTypeToCompare &&
                        (IsValidDrillDown(csControl, "Ledger_Entry", drillDownTypeToCompare) ||
                         IsValidDrillDown(csControl, "Ledger_Entry_Application", drillDownTypeToCompare + ".Application") ||
                         IsValidDrillDown(csControl, "Ledger_Entry_Application", DrillDownTypeUpdater(drillDownTypeToCompare + ".Application")) ||
                         IsValidDrillDown(csControl, "Accounts_Receivable_Detail", drillDownTypeToCompare + ".Accounts Receivable Detail.ledger entry", true) ||
                         IsValidDrillDown(csControl, "Billing_Decision_Collection", drillDownTypeToCompare + ".Billing Decision Collection.collection source  ledger entry", true));
            }

            private bool IsValidDrillDownToReport(ReportControl csControl)
            {
                // Checks the control's string against the string overload of
                // IsValidDrillDownToReport; no primary table test is made.
                return _drillDownType == "DrillDownToReport" && IsValidDrillDownToReport(csControl.DrillDownType);
            }

            private bool IsValidDrillDownToScreen(ReportControl csControl)
            {
                string drillDownTypeToCompare = "DrillDownToScreen";

                // The first two forms match on the license GUID rather than the table, which
                // covers the Ledger_Entry journals excluded from ledger entry drill-down.
                return _drillDownType == drillDownTypeToCompare &&
                        (IsValidDrillDown(csControl, ReportDefinition.ServiceChargeJournalGuid, drillDownTypeToCompare + ".AssessServiceChargesScreen") ||
                         IsValidDrillDown(csControl, ReportDefinition.ReceiptAdjustmentJournalGuid, drillDownTypeToCompare + ".ReceiptEntryScreen") ||
                         IsValidDrillDown(csControl, "Sheet_Entry", drillDownTypeToCompare + ".TimeAndExpenseEntryScreen.Sheet Entry") ||
                         IsValidDrillDown(csControl, "Billing_Worksheet", drillDownTypeToCompare + ".TimeAndExpenseEntryScreen.Billing Worksheet") ||
                         IsValidDrillDown(csControl, "Activity", drillDownTypeToCompare + ".ActivitySetupScreen.Activity") ||
                         IsValidDrillDown(csControl, "Activity_Category", drillDownTypeToCompare + ".ActivityCategorySetupScreen.Activity Category") ||
                         IsValidDrillDown(csControl, "Client", drillDownTypeToCompare + ".ClientSetupScreen.Client") ||
                         IsValidDrillDown(csControl, "Entity", drillDownTypeToCompare + ".ClientEntitySetupScreen.Entity") ||
                         IsValidDrillDown(csControl, "Engagement", drillDownTypeToCompare + ".ClientSetupScreen.Engagement Client(Engagement)") ||
                         IsValidDrillDown(csControl, "Engagement_Type", drillDownTypeToCompare + ".EngagementCategorySetupScreen.Engagement Type") ||
                         IsValidDrillDown(csControl, "Project_Template", drillDownTypeToCompare + ".ProjectTemplateSetupScreen.Project Template") ||
                         IsValidDrillDown(csControl, "Department", drillDownTypeToCompare + ".StaffDepartmentSetupScreen.Department") ||
                         IsValidDrillDown(csControl, "Staff", drillDownTypeToCompare + ".StaffSetupScreen.Staff") ||
                         IsValidDrillDown(csControl, "Staff_Level", drillDownTypeToCompare + ".StaffLevelSetupScreen.Staff Level") ||
                         IsValidDrillDown(csControl, "Standard_Text", drillDownTypeToCompare + ".StandardTextSetupScreen.Standard Text"));
            }

            /// <summary>
            /// Requires both the layout's primary table and an exact ordinal string match. Example
            /// with hasDetailLine2: "DrillDownToLedgerEntry.Accounts Receivable Detail.ledger
            /// entry...DetailLine2" ends with ".DetailLine2"; once "...DetailLine2" is removed it
            /// equals the expected form.
            /// </summary>
            private bool IsValidDrillDown(ReportControl csControl, string primaryTable, string drillDownType, bool hasDetailLine2 = false)
            {
                string csControlDrillDownType = csControl.DrillDownType;

                if (hasDetailLine2 && StringOrdinal.EndsWith(csControlDrillDownType, ".DetailLine2"))
                {
                    csControlDrillDownType = csControlDrillDownType.Replace("...DetailLine2", string.Empty);
                }

                return (_primaryTable == primaryTable && drillDownType == csControlDrillDownType);
            }

            /// <summary>
            /// GUID variant: the layout's primary table is not checked, only its license report
            /// definition and the exact drill-down string.
            /// </summary>
            private bool IsValidDrillDown(ReportControl csControl, Guid licenseGuid, string drillDownType)
            {
                return (_licenseGuid.Equals(licenseGuid) && drillDownType == csControl.DrillDownType);
            }
        }

        /// <summary>
        /// Passes the control, formula engine and resource map straight to
        /// StringExternalizerUtility.
        /// </summary>
        internal static void UpdateTextResource(ReportControl csControl,
            PracticeReportFormulaEngine formulaEngine, Dictionary<string, string> resourceToText)
        {
            StringExternalizerUtility.UpdateTextResourceForReportControl(csControl, formulaEngine, resourceToText);
        }

        /// <summary>
        /// Replaces chart text with strings resolved for languageInfo and returns true if any
        /// visible text changed. Series are named through their own text resources. Slot 0 of the
        /// options' resource list sets the legend header, and slot n from 1 up sets title n-1.
        /// Resources that cannot be found are cleared so later loads skip them.
        /// </summary>
        internal static bool LoadedChartResources(
            [NotNull] ChartControl chartControl, 
            [NotNull] CultureInfo languageInfo)
        {
            ChartControlOptions chartControlOptions = ChartControlOptions.Deserialize(chartControl);

            List<string> textResourceList = chartControlOptions.TextResourceList;

            // With an empty list the method returns at once: series names are not refreshed and
            // the Tag is not rewritten, even if some series carry resources.
            if (textResourceList.Count == 0)
            {
                return false;
            }

            string text;
            bool isChanged = false;

            foreach (Series chartSeries in chartControl.Series)
            {
                string textResource = CustomChartControl.GetTextResource(chartSeries);

                // A series without a resource keeps its current name.
                if (textResource != null)
                {
                    if (!StringExternalizerUtility.GotLayoutStringResource(textResource, 
                        languageInfo, out text))
                    {
                        // Clears the series' resource name, so later loads leave this series
                        // alone.
                        CustomChartControl.SetTextResource(chartSeries, null);
                    }
                    else if (chartSeries.Name != text)
                    {
                        chartSeries.Name = text;
                        isChanged = true;
                    }
                }
            }

            for (int index = 0; index < textResourceList.Count; ++index)
            {
                string textResource = textResourceList[index];

                if (textResource != null)
                {
                    if (!StringExternalizerUtility.GotLayoutStringResource(textResource,
                        languageInfo, out text))
                    {
                        // Null marks the slot as unresolved; the index is kept so that later slots
                        // still map to the same title.
                        textResourceList[index] = null;
                    }
                    else if (index == 0)
                    {
                        // Slot 0 always targets the first legend's header.
                        Legend legend = chartControl.Legends[index];

                        if (legend.Header.Text != text)
                        {
                            legend.Header.Text = text;
                            isChanged = true;
                        }
                    }
                    else
                    {
                        // Example: with three slots, slot 1 sets Titles[0] and slot 2 sets
                        // Titles[1], so the chart needs a title for each found slot after the
                        // first.
                        Title title = chartControl.Titles[index - 1];

                        if (title.Text != text)
                        {
                            title.Text = text;
                            isChanged = true;
                        }
                    }
                }
            }

            // Serialized back into the Tag whether or not text changed, so any cleared resources
            // are kept.
            chartControl.Tag = chartControlOptions.Serialize();

            return isChanged;
        }

        /// <summary>
        /// Moves a control down by topAdjust (up when topAdjust is negative) if its top is at or
        /// below topMinimum. Lines get some slack: a line whose top plus
        /// CanShrinkVerticalSpacingOffset reaches topMinimum also moves. Example: a line at 0.9
        /// with topMinimum 1.0 moves when the offset is at least 0.1.
        /// </summary>
        internal static void AdjustControlPosition(
            [NotNull] ReportControl reportControl, 
            float topMinimum, 
            float topAdjust)
        {
            if (reportControl.Control.Top >= topMinimum ||
                (reportControl.ControlType == ReportControlType.Line &&
                reportControl.Control.Top + CanShrinkVerticalSpacingOffset >= topMinimum))
            {
                // Lines are moved through SetLineTop instead of by setting Top directly.
                if (reportControl.Control is Line line)
                {
                    SetLineTop(line, reportControl.Control.Top + topAdjust);
                }
                else
                {
                    reportControl.Control.Top += topAdjust;
                }
            }
        }

        /// <summary>
        /// Works backwards so removing a control does not shift the indexes still to be visited.
        /// </summary>
        internal static void RemoveAllControls(ReportSection reportSection)
        {
            for (int index = reportSection.Controls.Count - 1; index >= 0; --index)
            {
                RemoveControl(reportSection, reportSection.Controls[index]);
            }
        }

        /// <summary>
        /// Only for custom report layouts. For each text box whose condition names an
        /// ID/description, license or past-due choice, one of two overlapping alternates is kept by
        /// clearing its condition, which makes it always print, and the other is removed. Text
        /// boxes with empty conditions and other control types are left as they are.
        /// </summary>
        internal static void RemoveOverlappingControlsForAddCustomReport(
            CustomReportLayout customReportLayout, IDataService dataService)
        {
            if (customReportLayout.ReportType != Enumerations.ReportType.Custom)
            {
                throw new InvalidOperationException();
            }

            bool layoutChanged = false;

            // The license flags are read once before the loop, so every section is judged against
            // the same license state.
            PracticeLicenseData practiceLicenseData = dataService.License;

            bool isProjectManagementEnabled = practiceLicenseData.IsProjectManagementEnabled;
            bool isStaffManagementEnabled = practiceLicenseData.IsStaffManagementEnabled;
            bool isLicenseReportDefinitionServiceChargeJournal =
                customReportLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.ServiceChargeJournalGuid);

            foreach (ReportSection reportSection in customReportLayout.Sections)
            {
                // Iterate through the report section's controls backwards so when a control is removed,
                // the next index has already been passed and we do not have to update the index counter.

                for (int index = reportSection.Controls.Count - 1; index >= 0; --index)
                {
                    ReportControl reportControl = reportSection.Controls[index];

                    string printWhen = reportControl.PrintWhen;

                    if (reportControl.ControlType == ReportControlType.TextBox && printWhen.Length > 0)
                    {
                        // Diff and Same alternates overlap; the Diff one is kept and the Same one
                        // removed.
                        bool matchedIdsDescriptionDiff =
                            StringOrdinal.StartsWith(printWhen, "[Group ID Description Diff(") ||
                            printWhen == "[Detail Group ID Description Diff]";

                        if (matchedIdsDescriptionDiff ||
                            StringOrdinal.StartsWith(printWhen, "[Group ID Description Same(") ||
                            printWhen == "[Detail Group ID Description Same]")
                        {
                            layoutChanged = RemoveOverlappingControlOrClearPrintWhen(
                                reportSection, reportControl, matchedIdsDescriptionDiff);
                        }
                        else if (StringOrdinal.StartsWith(
                                    printWhen, "[Project Management Licensed("))
                        {
                            // Keeps a control whose true or false suffix matches the license.
                            // Example: with project management disabled, the "(true)" control
                            // gives false == true, which is false, so it is removed; the "(false)"
                            // control is kept and always prints.
                            layoutChanged = RemoveOverlappingControlOrClearPrintWhen(
                                reportSection,
                                reportControl,
                                isProjectManagementEnabled ==
                                    (printWhen == "[Project Management Licensed(true)]"));
                        }
                        else if (StringOrdinal.StartsWith(
                                    printWhen, "[Staff Management Licensed("))
                        {
                            // Same rule as project management, applied to the staff management
                            // license flag.
                            layoutChanged = RemoveOverlappingControlOrClearPrintWhen(
                                reportSection,
                                reportControl,
                                isStaffManagementEnabled ==
                                    (printWhen == "[Staff Management Licensed(true)]"));
                        }
                        else if (isLicenseReportDefinitionServiceChargeJournal &&
                                    StringOrdinal.StartsWith(
                                        printWhen, "[Report Option Equals(DisplayARPastDue, "))
                        {
                            // Only in the Service Charge Journal layout: the "false" variant is
                            // kept, and any other DisplayARPastDue variant is removed.
                            layoutChanged = RemoveOverlappingControlOrClearPrintWhen(
                                reportSection,
                                reportControl,
                                printWhen == "[Report Option Equals(DisplayARPastDue, false)]");
                        }
                    }
                }
            }

            // Refreshes only when at least one control was cleared or removed.
            if (layoutChanged)
            {
                customReportLayout.RefreshReportLayout();
            }
        }

        /// <summary>
        /// Returns true in both branches so the caller can record that the layout changed either
        /// way.
        /// </summary>
        private static bool RemoveOverlappingControlOrClearPrintWhen(
            ReportSection csSection, ReportControl csControl, bool clearPrintWhen)
        {
            if (clearPrintWhen)
            {
                csControl.PrintWhen = string.Empty;
            }
            else
            {
                RemoveControl(csSection, csControl);
            }

            return true;
        }
        
        /// <summary>
        /// Only for mailing layouts. Retargets a layout built on Client at Contact, Firm, Office or
        /// Staff by rewriting its options, groups, bookmark and Detail text box formulas. Any other
        /// table throws ArgumentException after FilterBase has already been set to -1.
        /// </summary>
        internal static void ConfigurePrimaryTableForAddCustomMailing(
            CustomReportLayout customReportLayout, IDataService dataService, string primaryTable)
        {
            if (customReportLayout.ReportType != Enumerations.ReportType.Mailing)
            {
                throw new InvalidOperationException();
            }

            // Nothing to do for Client, because the replacements below all rewrite Client-based
            // formulas.
            if (primaryTable == "Client")
            {
                return;
            }

            bool primaryTableContact = (primaryTable == "Contact");
            bool primaryTableFirm = (primaryTable == "Firm");
            bool primaryTableOffice = (primaryTable == "Office");
            bool primaryTableStaff = (primaryTable == "Staff");

            // Update the report's filter base property.
            customReportLayout.Options.FilterBase =
                (primaryTableContact) ? FilterBase.Contact :
                (primaryTableFirm) ? FilterBase.Firm :
                (primaryTableOffice) ? FilterBase.Office :
                (primaryTableStaff) ? FilterBase.Staff : -1;

            // -1 is the fallback from the chain above and means the table was not one of the four
            // accepted ones.
            if (customReportLayout.Options.FilterBase == -1)
            {
                throw new ArgumentException(primaryTable);
            }

            // Example: for Office, the detail-by value becomes "[Key(Office)]".
            customReportLayout.SourceData.PrimaryTable = primaryTable;

            // For the Contacts layout, the detail by is empty.
            customReportLayout.Options.DetailBy =
                (primaryTableContact) ? string.Empty :
                StringFormatter.Format("[Key({0})]", primaryTable);

            // For the Contacts layout, the detail base is Contact.
            customReportLayout.Options.DetailBase = 
                (primaryTableContact) ? "Contact" : string.Empty;

            // When the primary table is a contact or staff, use the contact or staff table for
            // the detail group justification.
            if (primaryTableContact || primaryTableStaff)
            {
                // Change the detail group's group base property to contact or staff.
                customReportLayout.Options.OptionsGroups[0].GroupBase = primaryTable;
            }
            else
            {
                // Remove the detail group and its group header and footer sections.
                customReportLayout.Options.GroupByCount = 0;
                // The new empty collection matches GroupByCount 0; GroupHeader1 and GroupFooter1
                // must exist to be removed.
                customReportLayout.Options.OptionsGroups = new OptionsGroupsCollection();

                customReportLayout.RemoveSection(customReportLayout.Sections["GroupHeader1"]);
                customReportLayout.RemoveSection(customReportLayout.Sections["GroupFooter1"]);
            }

            // The bookmark becomes "[ID(Staff)]" for Staff; Firm layouts get no bookmark.
            ReportSection csSectionDetail = customReportLayout.Sections["Detail"];

            // Update the report's detail section's bookmark field property.
            csSectionDetail.BookmarkField =
                (primaryTableFirm) ? string.Empty :
                StringFormatter.Format("[ID({0})]", primaryTable);

            // Row path that takes the place of the Client contact path. Example: for Office,
            // "[Contact name(Client contact(Client))]" becomes "[Contact name(Office
            // contact(Office))]".
            string contactRowParameter = 
                (primaryTableFirm) ? "(Office contact(Firm office(Firm)))" : 
                (primaryTableOffice) ? "(Office contact(Office))" : 
                (primaryTableStaff) ? "(Staff contact(Staff))" : "(Contact)";

            // When making a letter layout, additional updates need to happen.
            bool isLetterLayout =
                ReportDefinition.IsLetterLayout(customReportLayout.LicenseReportDefinitionGuidValue);

            // Works on the instantiated report's Detail controls rather than the layout's
            // ReportControl wrappers, and touches only text boxes.
            foreach (ARControl arControl in customReportLayout.Report.Sections["Detail"].Controls)
            {
                TextBox textBox = arControl as TextBox;

                if (textBox != null)
                {
                    if (isLetterLayout)
                    {
                        ConfigureTextBoxForAddCustomLetter(textBox, primaryTableStaff, contactRowParameter, dataService);
                    }
                    else if (textBox.Name != "LabelLine2") // Not a letter layout
                    {
                        // Formulas that do not contain the Client contact path are left unchanged
                        // by Replace.
                        textBox.Tag = ((string) textBox.Tag).Replace(
                            "(Client contact(Client))", contactRowParameter);
                    }
                    else
                    {
                        // LabelLine2 shows the contact's company, or the firm's second name for
                        // Firm layouts.
                        textBox.Text = (primaryTableFirm)
                            ? "[Firm name 2]"
                            : "[Contact company]";
                        textBox.Tag = (primaryTableFirm) ?
                            "[Firm name 2(Firm)]" :
                            StringFormatter.Format("[Contact company{0}]", contactRowParameter);
                    }
                }
            }

            // Refresh the report if it has already been instantiated.
            customReportLayout.RefreshReportLayout();
        }

        /// <summary>
        /// Rewrites the letter fields by name. Staff recipients use staff names and staff contact
        /// paths; other recipients use the contact row path. Text boxes with other names are left
        /// unchanged.
        /// </summary>
        private static void ConfigureTextBoxForAddCustomLetter(
            TextBox textBox, bool isStaff, string contactRowParameter, IDataService dataService)
        {
            if (textBox.Name == "RecipientName")
            {
                textBox.Text = (isStaff)
                    ? "[Staff first name] [Staff last name]"
                    : "[Contact name]";

                textBox.Tag = (isStaff) ? 
                    "[Staff first name(Staff)] [Staff last name(Staff)]" :
                    StringFormatter.Format("[Contact name{0}]", contactRowParameter);
            }
            else if (textBox.Name == "RecipientAddress")
            {
                string recipientName = (isStaff)
                    ? "[Staff first name(Staff)] [Staff last name(Staff)]"
                    : StringFormatter.Format("[Contact name{0}]", contactRowParameter);

                // Swaps the client name for the recipient name and the preferred contact path for
                // the new row path.
                string recipientAddressFormula = ((string)textBox.Tag)
                    .Replace("[Client name 1(Client)]", recipientName)
                    .Replace("(Client preferred  contact(Client))", contactRowParameter);

                // For non-staff recipients, removes the term that adds a line break and the
                // contact's attention name whenever the contact name is not empty.
                if (!isStaff)
                {
                    recipientAddressFormula = recipientAddressFormula.Replace(
                        StringFormatter.Format("[IF(Contact name{0} = \"\", \"\", \"\r\n\" + Contact Attention Name{0})]", contactRowParameter), 
                        string.Empty);
                }

                // Unlike the other fields, the address formula is set through SetFormula with a
                // formula engine built on dataService, not by writing Text and Tag directly.
                ReportExtensionMethods.SetFormula(textBox, recipientAddressFormula, 
                    new PracticeReportFormulaEngine(dataService));
            }
            else if (textBox.Name == "RecipientSalutation" || 
                    textBox.Name == "RecipientAddress1" || 
                    textBox.Name == "RecipientAddress2" || 
                    textBox.Name == "RecipientCityStateZip")
            {
                // A staff salutation is rebuilt from the staff contact's salutation and the staff
                // names; all other fields here only swap in the new contact path.
                if (isStaff && textBox.Name == "RecipientSalutation")
                {
                    textBox.Text = StringFormatter.Format(
                        "Dear [Contact salutation] {0}:", 
                        "[Staff first name] [Staff last name]");

                    textBox.Tag = StringFormatter.Format(
                        "Dear [Contact salutation(Staff contact(Staff))] {0}:", 
                        "[Staff first name(Staff)] [Staff last name(Staff)]");
                }
                else
                {
                    textBox.Tag = ((string)textBox.Tag)
                        .Replace("(Client contact(Client))", contactRowParameter)
                        .Replace("(Client preferred  contact(Client))", contactRowParameter);
                }
            }
            else if (textBox.Name == "AuthorName")
            {
                // For staff, the author is the staff member's supervisor. Otherwise the author is
                // always the firm office contact, whatever contactRowParameter is.
                textBox.Text = (isStaff)
                    ? "[Staff first name] [Staff last name]"
                    : "[Contact name]";

                textBox.Tag = (isStaff) ?
                    "[Staff first name(Staff supervisor  staff(Staff))] [Staff last name(Staff supervisor  staff(Staff))]" :
                    "[Contact name(Office contact(Firm office(Firm)))]";
            }
        }
    }
}
