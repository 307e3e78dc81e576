/*
 * Holds dated migration steps that rewrite one custom report layout held in the shared
 * _customLayout field, often using the shared FormulaEngine. Each step checks the layout's report
 * definition GUID, report type or main/subreport role, then changes sorts, filters, subreport
 * links, drill-down types, summary properties or formula text. Steps that touch controls pass a
 * callback to ForeachTextBox or ForeachControl, which apply it to each matching control. Several
 * steps also hand work to ReportFormulaUpdater and ReplaceFormulasUtility.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.CustomLayout
{
	internal partial class CustomReportLayoutUpdater
	{
		/// <summary>
		/// Only layouts whose primary table is Schedule_Item are changed, and their additional sort
		/// string is overwritten rather than appended to.
		/// </summary>
		private void LayoutUpdate_2012_1_0_1()
		{
			if (_customLayout.SourceData.PrimaryTable == "Schedule_Item")
			{
				_customLayout.SourceData.AdditionalSorts = "[Schedule Item Target Start Date(Schedule Item)]#~[Priority sort(Schedule Item priority(Schedule Item))]#[Key(Schedule Item)]";
			}
		}

		private void LayoutUpdate_2012_1_0_2()
		{
			ForeachTextBox(LayoutUpdate_2012_1_0_2_ForeachTextBox);
		}

		/// <summary>
		/// Decides whether a text box keeps its summary properties. They are kept when they already
		/// validate, when no data type is found, or when a non-referencing formula contains a
		/// compose description variable. Referencing and Boolean formulas lose them. Otherwise the
		/// text is parsed: a lone real-number literal or a lone non-empty formula is kept. A sign
		/// followed by a numeric conventional formula is rewritten. Anything else has its summaries
		/// cleared.
		/// </summary>
		private void LayoutUpdate_2012_1_0_2_ForeachTextBox(TextBox textBox)
		{
			// The text box Tag carries the formula text, which every check below reads.
			string formula = (string)textBox.Tag;
			bool isReferencingFormula = CustomFormula.ContainsReferencingFormula(formula);

			CustomFormulaDataType? dataType = PracticeFormulaUtility.GetFormulaDataType(formula, FormulaEngine, false);

			// ValidateSummaryProperties runs first, even when dataType is null, because of the
			// short-circuit order.
			if (textBox.ValidateSummaryProperties(dataType) || !dataType.HasValue ||
				(!isReferencingFormula && PracticeFormulaUtility.ContainsComposeDescriptionVariable(formula, FormulaEngine)))
			{
				return;
			}

			if (isReferencingFormula || dataType == CustomFormulaDataType.Boolean)
			{
				textBox.ClearSummaryProperties();
				return;
			}

			// The using block disposes the parsed TextWithFormulas on every return path, including
			// the early returns.
			using (var textWithFormulas = new TextWithFormulas(formula, FormulaEngine))
			{
				if (textWithFormulas.TextAndFormulas.Length == 1)
				{
					string originalText = textWithFormulas.TextAndFormulas[0] as string;
					var originalFormula = textWithFormulas.TextAndFormulas[0] as Formula;
					// Leading whitespace is trimmed before the number test, so text like " 12.5"
					// counts as a number and keeps its summaries.
					if ((originalText != null && StringTools.IsRealNumber(originalText.TrimStart())) ||
						(originalFormula != null && originalFormula.OriginalFormulaString.Length > 0))
					{
						return;
					}
				}
				else if (textWithFormulas.TextAndFormulas.Length == 2)
				{
					string originalText = textWithFormulas.TextAndFormulas[0] as string;
					var originalFormula = textWithFormulas.TextAndFormulas[1] as Formula;
					if (originalText != null && originalFormula != null && originalFormula.ParsedFormula.Count > 0)
					{
						var trimmedText = originalText.TrimStart();
						string originalFormulaString = originalFormula.OriginalFormulaString;

						// Trimmed text of length 1 means the text part is a single character, such
						// as "+" or "-". Trailing spaces make it longer, so "- " does not qualify.
						if (trimmedText.Length == 1 && CustomFormula.IsConventionalFormula(originalFormulaString))
						{
							// "+" keeps the formula as is. "-" strips the outer brackets with
							// Substring(1, Length - 2) and negates the rest: "[Amount]" becomes
							// "[-1 * (Amount)]". Any other character gives null and falls through
							// to clearing.
							var newFormula = trimmedText[0] == '+'
												 ? originalFormulaString
												 : trimmedText[0] == '-'
													   ? "[-1 * (" + originalFormulaString.Substring(1, originalFormulaString.Length - 2) + ")]"
													   : null;
							if (newFormula != null && PracticeFormulaUtility.FormulaIsNumericDataType(newFormula, FormulaEngine, false))
							{
								// The whole original text, sign included, is replaced by the new
								// formula, so the summaries now apply to a purely numeric formula.
								ReplaceFormulaExactly(textBox, formula, newFormula);
								return;
							}
						}
					}
				}

				// Reached for more than two parts, or for one- or two-part text that matched none
				// of the kept shapes above.
				textBox.ClearSummaryProperties();
			}
		}

		private void LayoutUpdate_2012_1_0_3()
		{
			// The per-formula rewrite for this step is done by ReportFormulaUpdater, and
			// UpdateFormulas applies it.
			UpdateFormulas(ReportFormulaUpdater.LayoutUpdate_2012_1_0_3);
		}

		private void LayoutUpdate_2012_1_0_4()
		{
			if (!IsReportLayout(_customLayout))
			{
				return;
			}

			// The utility is built from the layout and its ForeachControl method is the callback.
			// No parameter object is needed, so null is passed.
			var drillDownUtility = new LayoutUpdate_2012_1_0_4_DrillDownUtility(_customLayout);

			ForeachControl(drillDownUtility.ForeachControl, null);
		}

		private void LayoutUpdate_2012_1_0_5()
		{
			if (!IsReportLayout(_customLayout))
			{
				return;
			}

			// Some definitions clear the drill-down only for the main layout and others only for
			// the subreport, so the subreport flag is read once for all the conditions below.
			bool isSubReportLayout = _customLayout.IsSubReport;
			Guid reportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;
			if (reportDefinitionGuid.Equals(ReportDefinition.BilledTaxSummaryGuid) ||
				reportDefinitionGuid.Equals(ReportDefinition.CollectionSummaryGuid) ||
				(reportDefinitionGuid.Equals(ReportDefinition.InvoiceJournalGuid) && isSubReportLayout) ||
				reportDefinitionGuid.Equals(ReportDefinition.PeriodReconciliationGuid) ||
				(reportDefinitionGuid.Equals(ReportDefinition.StaffAssignedSummaryGuid) && !isSubReportLayout) ||
				reportDefinitionGuid.Equals(ReportDefinition.StaffBenefitsSummaryGuid) ||
				(reportDefinitionGuid.Equals(ReportDefinition.StaffBillingRatesGuid) && isSubReportLayout) ||
				(reportDefinitionGuid.Equals(ReportDefinition.StaffScheduleSummaryGuid) && !isSubReportLayout))
			{
				// An empty drill-down type removes drill-down for the whole layout.
				_customLayout.Options.DrillDownType = string.Empty;
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.TimeExpenseJournalGuid) || reportDefinitionGuid.Equals(ReportDefinition.TimeExpenseListingGuid))
			{
				// Only the named Detail controls that exist are changed. A missing control is
				// skipped instead of failing.
				var detailSection = _customLayout.Sections["Detail"];
				var drillDownControlNames = new List<string> { "SE_Project_PM", "SE_Activity_PM", "SE_Type_PM", "SE_Date_PM", "SE_Rate_PM", "SE_Class_PM" };
				foreach (var controlName in drillDownControlNames)
				{
					var control = detailSection.Controls[controlName];
					if (control != null)
					{
						control.DrillDownType = "DrillDownToScreen";
					}
				}
			}
		}

		/// <summary>
		/// Sets subreport link keys and key filtering per definition. The else-if chain stops at
		/// the first match, so the report-type branches take precedence over every GUID branch
		/// after them, and branch order matters when adding cases.
		/// </summary>
		private void LayoutUpdate_2012_1_0_6()
		{
			var reportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;
			if (reportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableApplicationsGuid))
			{
				if (_customLayout.IsSubReport)
				{
					// Existing subreport filters are all dropped and replaced by a single
					// parameter filter.
					_customLayout.SourceData.SourceDataFilters.Clear();
					_customLayout.SourceData.AddFilterAsParameter("is_accounts_receivable_applications_report", "true");
				}
				SetSubReportLink("[Key(Ledger Entry)]", "[Key(Ledger Entry Application to  ledger entry(Ledger Entry Application))]");
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableLedgerGuid) || reportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableSummaryGuid))
			{
				_customLayout.SourceData.IsSubReportFilteredByKeys = true;
				SetSubReportLink("[Key(Client)]", "[Key(Ledger Entry client(Ledger Entry))]");
			}
			else if (_customLayout.ReportType == ReportType.TimeExpenseDetails)
			{
				// Which client-key filter is removed depends on whether this layout is the
				// subreport or the main report.
				RemoveSourceDataFilter(_customLayout.SourceData.SourceDataFilters, _customLayout.IsSubReport ? "Key(Ledger Entry Client(Ledger Entry))" : "Key(Client)");
				_customLayout.SourceData.IsSubReportFilteredByKeys = true;
				SetSubReportLink("[Key(Client)]", "[Key(Ledger Entry client(Ledger Entry))]");
			}
			else if (_customLayout.ReportType == ReportType.UnpostedInvoice)
			{
				// For the main report the invoice key filter is removed. For a subreport it is the
				// ledger-entry client key filter on the AR ledger subreport, and the plain client
				// key filter otherwise.
				RemoveSourceDataFilter(_customLayout.SourceData.SourceDataFilters, !_customLayout.IsSubReport ? "Key(Billing Decision Invoice(Billing Decision))" : (IsInvoiceARLedgerSubReport(_customLayout) ? "Key(Ledger Entry Client(Ledger Entry))" : "Key(Client)"));
				_customLayout.SourceData.IsSubReportFilteredByKeys = true;
				SetSubReportLinkForClient("[Key(Invoice client(Billing Decision invoice(Billing Decision)))]", IsInvoiceARLedgerSubReport(_customLayout));
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.BillingWorksheetGuid))
			{
				if (!_customLayout.IsSubReport)
				{
					_customLayout.SourceData.CreateAdditionalSourceDataWithUseOr();
				}
				else
                {
					// The matching pairs are copied into a list first, so the removal loop below
					// does not change the collection it is enumerating. A pair is removed when its
					// actual filter base variable is empty.
					var deletePairs = _customLayout.SourceData.FilterBasePairs
                                        .Cast<FilterBasePair>()
                                        .Where(deletePair => deletePair.ActualFilterBaseVariable.Length == 0)
                                        .ToList();

					foreach (var deletePair in deletePairs)
					{
						_customLayout.SourceData.FilterBasePairs.Remove(deletePair);
					}
				}

				_customLayout.SourceData.IsSubReportFilteredByKeys = true;
				// The ledger-entry link is used unless this is the billing worksheet client
				// subreport.
				SetSubReportLinkForClient("[Key(Billing Worksheet client(Billing Worksheet))]", !_customLayout.IsBillingWorksheetClientSubReport());
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.InvoiceJournalGuid))
			{
				if (!_customLayout.IsSubReport)
				{
					// The main layout is expected to have at least one predefined report group,
					// whose sort is cleared.
					_customLayout.Options.PredefinedReportGroups[0].SortOn = string.Empty;
				}
				SetSubReportLink("[Key(Invoice)]", "[Key(Billing Decision invoice(Billing Decision))]");
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.ProjectListingGuid) || reportDefinitionGuid.Equals(ReportDefinition.RoutingSheetGuid))
			{
				SetSubReportLink("[Key(Project)]", "[Key(Task project(Task))]");
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.ScheduleItemDetailGuid))
			{
				SetSubReportLink("[Key(Schedule Item)]", "[Key(Schedule Entry schedule item(Schedule Entry))]");
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.StaffAssignedSummaryGuid))
			{
				SetSubReportLink("[Key(Staff)]", "[Key(Schedule Item staff(Schedule Item))]");
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.StaffBenefitsSummaryGuid))
			{
				_customLayout.SourceData.IsSubReportFilteredByKeys = true;
				SetSubReportLink("[Key(Staff Benefit)]", "[Key(Staff Benefit Entry staff benefit(Staff Benefit Entry))]");
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.StaffBillingRatesGuid))
			{
				_customLayout.SourceData.IsSubReportFilteredByKeys = true;
				SetSubReportLink("[Key(Staff Rate Table As Of Date(Staff, Report Date))]", "[Key(Staff Billing Rate staff rate table(Staff Billing Rate))]");
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.StaffScheduleSummaryGuid))
			{
				SetSubReportLink("[Key(Staff)]", "[Key(Schedule Entry staff(Schedule Entry))]");
			}
		}

		/// <summary>
		/// The same call on a main layout and its subreport gives the parent key to the main layout
		/// and the child key to the subreport, so both sides of one link are written by one call.
		/// </summary>
		private void SetSubReportLink(string parentReportLink, string childReportLink)
		{
			_customLayout.SourceData.SubReportLink = _customLayout.IsSubReport
														 ? childReportLink
														 : parentReportLink;
		}

		/// <summary>
		/// The flag picks the child-side key: the ledger entry client key or the plain client key.
		/// </summary>
		private void SetSubReportLinkForClient(string parentReportLink, bool isLedgerEntrySubReport)
		{
			SetSubReportLink(parentReportLink,
							 isLedgerEntrySubReport
								 ? "[Key(Ledger Entry client(Ledger Entry))]"
								 : "[Key(Client)]");
		}

		/// <summary>
		/// Invoice and statement layouts are left untouched.
		/// </summary>
		private void LayoutUpdate_2012_1_9_1()
		{
			if (!IsInvoiceOrStatement(_customLayout))
			{
				ForeachControl(LayoutUpdate_2012_1_9_1_ForeachControl, null);
			}
		}

		/// <summary>
		/// Only title text boxes named CoverSheet_ReportTitle or PageHeader_ReportTitle get the
		/// Description output override. Both the name and the exact title text must match.
		/// </summary>
		private static void LayoutUpdate_2012_1_9_1_ForeachControl(ReportControl csControl, object parameter)
		{
			if (csControl.ControlType == ReportControlType.TextBox)
			{
				if (LayoutUpdate_2012_1_9_1_IsTitle((TextBox)csControl.Control))
				{
					if (csControl.Name == "CoverSheet_ReportTitle" ||
						csControl.Name == "PageHeader_ReportTitle")
					{
						csControl.OutputOverride = OutputOverride.Description;
					}
				}
			}
		}

		/// <summary>
		/// Uses exact, case-sensitive string equality, so a title whose formula text has been
		/// edited in any way, even by whitespace, is not treated as a title.
		/// </summary>
		private static bool LayoutUpdate_2012_1_9_1_IsTitle(TextBox textBox)
		{
			var formula = (string)textBox.Tag;

			return formula == "Accounts Receivable Recap" ||
				   formula == "List of [Singular Term(Activity)] [Plural Term(Activity:Category)]" ||
				   formula == "List of [Plural Term(Activity)]" ||
				   formula == "Accounts Receivable Applications" ||
				   formula == "Accounts Receivable Ledger" ||
				   formula == "Accounts Receivable Summary" ||
				   formula == "Billed Tax Summary" ||
				   formula == "Billing Analysis" ||
				   formula == "Billing Worksheet" ||
				   formula == "Calendar Listing" ||
				   formula == "List of [Singular Term(Client)]/[Plural Term(Engagement)]" ||
				   formula == "List of [Singular Term(Client)] Groupings" ||
				   formula == "[Singular Term(Client)] Investment Analysis" ||
				   formula == "List of [Plural Term(Client)]" ||
				   formula == "[Plural Term(Client)]/Prospects Lost" ||
				   formula == "[Plural Term(Client)] Won" ||
				   formula == "Collection Summary" ||
				   formula == "[Singular Term(Contact)] Listing" ||
				   formula == "[Singular Term(Schedule Item:CPE Course)] Cost Analysis" ||
				   formula == "[Singular Term(Schedule Item:CPE Course)] Credit Listing" ||
				   formula == "List of [Plural Term(Staff:Department)]" ||
				   formula == "List of [Singular Term(Engagement)] [Plural Term(Engagement:Category)]" ||
				   formula == "List of [Singular Term(Engagement)] Templates" ||
				   formula == "List of [Plural Term(Client:Entity)]" ||
				   formula == "[Singular Term(Interaction)] Listing" ||
				   formula == "Invoice Journal" ||
				   formula == "Invoice Receipts Analysis" ||
				   formula == "Period Reconciliation" ||
				   formula == "Production Analysis" ||
				   formula == "[Singular Term(Project)] Budget to Actual" ||
				   formula == "[Singular Term(Project)] Listing" ||
				   formula == "List of [Singular Term(Project)] Templates" ||
				   formula == "[Singular Term(Project)] Tracking" ||
				   formula == "Receipt & Adjustment Journal" ||
				   formula == "Routing Sheet" ||
				   formula == "[Singular Term(Schedule Item)] Detail" ||
				   formula == "[Singular Term(Schedule Item)] Listing" ||
				   formula == "[Singular Term(Firm:Service Charge)] Journal" ||
				   formula == "[Singular Term(Staff)] [Singular Term(Project:Assigned)] Summary" ||
				   formula == "[Singular Term(Staff)] [Plural Term(Firm:Benefit)] Summary" ||
				   formula == "List of [Singular Term(Staff)] Billing Rates" ||
				   formula == "[Singular Term(Staff)] Capacity Analysis" ||
				   formula == "List of [Singular Term(Staff)] Groupings" ||
				   formula == "List of [Singular Term(Staff)] [Plural Term(Staff:Level)]" ||
				   formula == "[Singular Term(Staff)] Schedule Summary" ||
				   formula == "[Singular Term(Staff)] Target Summary" ||
				   formula == "List of Standard Text" ||
				   formula == "[Singular Term(Schedule Item:Project:Task)] Budget to Actual" ||
				   formula == "[Singular Term(Project:Task)] Tracking" ||
				   formula == "Time & Expense Journal" ||
				   formula == "Time and Expense Listing" ||
				   formula == "Timesheet Exception" ||
				   formula == "Work-in-Process Summary";
		}

		private void LayoutUpdate_2012_1_9_2()
		{
			// Compose variables are removed from all of the layout's formulas through
			// ReportFormulaUpdater, with the flag set to true.
			ReportFormulaUpdater.RemoveComposeVariables(_customLayout, FormulaEngine, true);
		}

		/// <summary>
		/// In the main statement layout, the two period subreports are shrunk only when the current
		/// one starts exactly where the prior one ends. For example, prior Top 1.0 and Height 0.5
		/// with current Top 1.5. Both heights drop by CanShrinkVerticalSpacingOffset and neither
		/// Top moves. Any gap or overlap leaves them unchanged.
		/// </summary>
		private void LayoutUpdate_2012_1_10_1()
		{
			if (_customLayout.IsMainStatementLayout())
			{
				var prior = _customLayout.GetReportControl("Detail", "SubReport_PeriodPrior");
				var current = _customLayout.GetReportControl("Detail", "SubReport_PeriodCurrent");

				if (current != null && prior != null)
				{
					// The comparison is exact equality on the computed bottom edge, so a position
					// off by any small amount does not match.
					if (current.Control.Top.Equals(prior.Control.Top + prior.Control.Height))
					{
						prior.Control.Height -= CanShrinkVerticalSpacingOffset;
						current.Control.Height -= CanShrinkVerticalSpacingOffset;
					}
				}
			}
		}

		private void LayoutUpdate_2012_1_10_2()
		{
			// Only invoice layouts are updated.
			if (!IsInvoiceLayout(_customLayout))
			{
				return;
			}

			const string dateToFormula = "Detail Line Date To(1)";
			var isMainInvoiceLayout = _customLayout.IsMainInvoiceLayout();
			var isInvoiceARLedgerSubReport = IsInvoiceARLedgerSubReport(_customLayout);
			// Starts from the replacement list built for the 2010_2_0_6 step, using the same date
			// formula, and then adds the entries below.
			var replaceFormulasUtility = LayoutUpdate_2010_2_0_6_GetReplaceFormulasUtility(isMainInvoiceLayout, isInvoiceARLedgerSubReport, dateToFormula);
			// Each added entry turns a ", Report Date" argument into ", Detail Line Date To(1)"
			// inside formulas with the given prefix. For example, "Client WIP Aging(x, Report
			// Date)" becomes "Client WIP Aging(x, Detail Line Date To(1))".
			var normalDateToFormula = ", " + dateToFormula;

			if (isMainInvoiceLayout)
			{
				// Only the main invoice layout has the invoice client formulas. The forms ending
				// in ")" and in "," cover Report Date as the last argument and as a middle
				// argument.
				replaceFormulasUtility.AddToList("Invoice client(Billing Decision invoice(Billing Decision))", ", Report Date)", normalDateToFormula + ")");
				replaceFormulasUtility.AddToList("Invoice client(Billing Decision invoice(Billing Decision))", ", Report Date,", normalDateToFormula + ",");
			}
			replaceFormulasUtility.AddToList("Client Last Ledger Entry Date(", ", Report Date,", normalDateToFormula + ",");
			replaceFormulasUtility.AddToList("Client Last Ledger Entry Amount(", ", Report Date,", normalDateToFormula + ",");
			replaceFormulasUtility.AddToList("Client WIP Aging", ", Report Date)", normalDateToFormula + ")");
			replaceFormulasUtility.AddToList("Service Charge Past Due(", ", Report Date)", normalDateToFormula + ")");
			replaceFormulasUtility.AddToList("Staff Scheduled Hours(", ", Report Date)", normalDateToFormula + ")");
			replaceFormulasUtility.AddToList("Staff Has Scheduled Detail(", ", Report Date)", normalDateToFormula + ")");
			replaceFormulasUtility.AddToList("Staff Rate Table As Of Date(", ", Report Date)", normalDateToFormula + ")");

			ForeachControl(replaceFormulasUtility.ForeachControl, null);
		}

		private void LayoutUpdate_2012_1_10_3()
		{
			// Each text box gets its print-when condition set for the project extension number by
			// the layout itself.
			ForeachTextBox(textBox => _customLayout.SetPrintWhenForProjectExtensionNumber(textBox, FormulaEngine));
		}

		private void LayoutUpdate_2011_1_0_1()
		{
			var layout = _customLayout;

			if (layout.IsMainReportLayout())
			{
				if (layout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.BillingWorksheetGuid))
				{
					// The client filter is found by position. The main billing worksheet layout is
					// expected to have at least six filters, with the client filter at index 5.
					var clientFilter = layout.SourceData.SourceDataFilters[5];
					clientFilter.IsCheckForNull = true;
					clientFilter.ComparisonOperator = "=";
					// The extra IN filter compares the billing worksheet client key with a
					// placeholder token passed as written.
					clientFilter.AdditionalFilter = new SourceDataFilter("Key(Billing Worksheet Client(Billing Worksheet))", "IN", "##FieldValue_Project_Null_Client_Keys##");
				}
			}
		}

		private void LayoutUpdate_2011_1_0_2()
		{
			if (_customLayout.IsMainReportLayout())
			{
				if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.BillingWorksheetGuid))
				{
					// The additional source data combined with OR must exist before filters can be
					// moved into it.
					_customLayout.SourceData.CreateAdditionalSourceDataWithUseOr();

					var filters = _customLayout.SourceData.SourceDataFilters;
					// Each of the four passes reads index 2 because removing a filter shifts the
					// next one into that slot. Filters A B C D E F G become A B G here, with C D E
					// F moved in order.
					for (int i = 1; i <= 4; i++)
					{
						SourceDataFilter filter = filters[2];
						_customLayout.SourceData.AdditionalSourceData.SourceDataFilters.Add(filter);
						filters.Remove(filter);
					}
					// The early return also skips the label-layout step below for billing
					// worksheets.
					return;
				}
			}

			if (_customLayout.IsLabelLayout())
			{
				// Label layouts also get additional source data combined with OR.
				_customLayout.SourceData.CreateAdditionalSourceDataWithUseOr();
			}
		}

		private void LayoutUpdate_2011_1_0_3()
		{
			if (!IsReportLayout(_customLayout))
			{
				return;
			}

			// Each definition sets its additional sorts for only the main report, only the
			// subreport, or both, as below.
			Guid reportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;
			bool isMainReportLayout = !_customLayout.IsSubReport;
			if (reportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableApplicationsGuid))
			{
				if (isMainReportLayout)
				{
					_customLayout.Options.DetailBy = "Ledger Entry Client(Ledger Entry)";
					_customLayout.SourceData.AdditionalSorts = "[Detail Group ID]#[Ledger Entry entry date(Ledger Entry)]#[Ledger Entry entry number(Ledger Entry)]";
				}
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.CollectionSummaryGuid) ||
					 reportDefinitionGuid.Equals(ReportDefinition.PeriodReconciliationGuid))
			{
				if (isMainReportLayout)
				{
					_customLayout.SourceData.AdditionalSorts = "[Detail Group ID]#[ID(Client)]";
				}
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.StaffAssignedSummaryGuid))
			{
				if (isMainReportLayout)
				{
					_customLayout.SourceData.AdditionalSorts = "[Detail Group ID]";
				}
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.StaffBenefitsSummaryGuid))
			{
				if (isMainReportLayout)
				{
					_customLayout.SourceData.AdditionalSorts = "[Detail Group Description]";
				}
				else
				{
					_customLayout.SourceData.AdditionalSorts = "[Staff Benefit Entry entry date(Staff Benefit Entry)]#[Key(Staff Benefit Entry)]";
				}
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.RoutingSheetGuid))
			{
				if (!isMainReportLayout)
				{
					_customLayout.SourceData.AdditionalSorts = "[Task Completion Order(Task)]#[Task Target Complete Date(Task)]#[Key(Task)]";
				}
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.TimesheetExceptionGuid))
			{
				if (isMainReportLayout)
				{
					_customLayout.SourceData.AdditionalSorts = "[Detail Group ID]";
				}
			}
		}

		private void LayoutUpdate_2011_1_0_4()
		{
			// Runs for report layouts and for subreports. It rewrites filters in both the primary
			// and the additional source data, and the helper skips the additional source data when
			// it is null.
			if (IsReportLayout(_customLayout) || _customLayout.IsSubReport)
			{
				LayoutUpdate_2011_1_0_4_ReplaceSourceDataFilters(_customLayout.SourceData);
				LayoutUpdate_2011_1_0_4_ReplaceSourceDataFilters(_customLayout.SourceData.AdditionalSourceData);
			}

			// The remaining changes apply only to report layouts.
			if (!IsReportLayout(_customLayout))
			{
				return;
			}

			bool isMainReportLayout = !_customLayout.IsSubReport;
			Guid reportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;
			// Stays null when the definition needs no control pass, and the pass below is then
			// skipped.
			List<string> parameterList = null;
			if (reportDefinitionGuid.Equals(ReportDefinition.CPECourseCostAnalysisGuid))
			{
				parameterList = new List<string> { "_CostPerCredit" };
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.InvoiceJournalGuid))
			{
				if (!isMainReportLayout)
				{
					parameterList = new List<string> {"TotalCarryover"};
				}
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.ProductionAnalysisGuid))
			{
				parameterList = new List<string> { "_BillablePct", "_TotalHoursPct", "_BillableAmtPct", "_CostPct", "_Margin", "_MarginPct" };
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.StaffAssignedSummaryGuid))
			{
				if (isMainReportLayout)
				{
					parameterList = new List<string> {"_RemainingHours", "_WorkLoad"};
				}
			}

			if (parameterList != null)
			{
				// The list travels as the untyped callback parameter and is cast back inside the
				// callback.
				ForeachControl(LayoutUpdate_2011_1_0_4_ForeachControl, parameterList);
			}

			if (reportDefinitionGuid.Equals(ReportDefinition.ClientInvestmentAnalysisGuid) &&
				!_customLayout.IsOldCalendarizedActivityWithCollectedLibraryReport)
			{
				// Every text box in GroupFooter4 loses its summaries, unless the layout is flagged
				// as the old calendarized report.
				var footerSection = _customLayout.Sections["GroupFooter4"];
				foreach (ReportControl reportControl in footerSection.Controls)
				{
					if (reportControl.ControlType == ReportControlType.TextBox)
					{
						((TextBox)reportControl.Control).ClearSummaryProperties();
					}
				}
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.BillingWorksheetGuid) && isMainReportLayout)
			{
				var replaceFormulasUtility = new ReplaceFormulasUtility();
				// Builds replacements for periods 1 to 23. For i = 3 the INV formula is "AR
				// Activity(Key(...), Report Date Period Start(-3), Report Date Period End(-3),
				// Report Date, INV)". The COLL formula uses "AR Activity Negated" with COLL as its
				// last argument.
				for (int i = 1; i <= 23; i++)
				{
					string inv = InvariantCulture.Format("AR Activity{0}(Key(Billing Worksheet Client(Billing Worksheet)), Report Date Period Start(-{1}), Report Date Period End(-{1}), Report Date, {2})", string.Empty, i, "INV");
					string col = InvariantCulture.Format("AR Activity{0}(Key(Billing Worksheet Client(Billing Worksheet)), Report Date Period Start(-{1}), Report Date Period End(-{1}), Report Date, {2})", " Negated", i, "COLL");

					LayoutUpdate_2011_1_0_4_AddToList(replaceFormulasUtility, inv, col);

					// Periods 11 and 23 also get a variant whose end date is Report Date or Report
					// Date Period End(-12) instead of that period's own end, and it is replaced
					// the same way.
					if (i == 11)
					{
						LayoutUpdate_2011_1_0_4_AddToList(replaceFormulasUtility, inv, col, "Report Date Period End(-11)", "Report Date");
					}
					else if (i == 23)
					{
						LayoutUpdate_2011_1_0_4_AddToList(replaceFormulasUtility, inv, col, "Report Date Period End(-23)", "Report Date Period End(-12)");
					}
				}

				ForeachControl(replaceFormulasUtility.ForeachControl, null);
			}
		}

		private static void LayoutUpdate_2011_1_0_4_AddToList(ReplaceFormulasUtility replaceFormulasUtility, string inv, string col)
		{
			// Maps each formula to the same text without the "Report Date, " argument, for example
			// "..., Report Date Period End(-3), INV)".
			replaceFormulasUtility.AddToList(inv, inv.Replace("Report Date, INV", "INV"));
			replaceFormulasUtility.AddToList(col, col.Replace("Report Date, COLL", "COLL"));
		}

		private static void LayoutUpdate_2011_1_0_4_AddToList(ReplaceFormulasUtility replaceFormulasUtility, string inv, string col, string oldDate, string newDate)
		{
			// The end date is swapped in both formulas before the shared overload drops the Report
			// Date argument.
			inv = inv.Replace(oldDate, newDate);
			col = col.Replace(oldDate, newDate);
			LayoutUpdate_2011_1_0_4_AddToList(replaceFormulasUtility, inv, col);
		}

		private static void LayoutUpdate_2011_1_0_4_ReplaceSourceDataFilters(ReportSourceData sourceData)
		{
			if (sourceData != null)
			{
				// Only a filter value equal to the whole old text is replaced. Values containing
				// it as part of longer text stay unchanged.
				ReplaceSourceDataFilterFieldValueExactly(sourceData.SourceDataFilters, "[Add Days(Detail Line Date From(1), 0)]", "[Detail Line Date From(1)]");
			}
		}

		private static void LayoutUpdate_2011_1_0_4_ForeachControl(ReportControl csControl, object parameter)
		{
			var parameterList = (List<string>)parameter;
			foreach (string name in parameterList)
			{
				// A control matches when its name ends with one of the listed suffixes, compared
				// ordinally. A match is cast to TextBox, so only text boxes are expected to carry
				// these names.
				if (StringOrdinal.EndsWith(csControl.Name, name))
				{
					var textBox = ((TextBox)csControl.Control);
					// Summaries are cleared only for referencing formulas that still have them.
					// The loop stops after the first matching suffix.
					if (CustomFormula.ContainsReferencingFormula((string)textBox.Tag) && !textBox.HasNoSummaryProperties())
					{
						textBox.ClearSummaryProperties();
					}
					break;
				}
			}
		}

		private void LayoutUpdate_2011_1_0_5()
		{
			var reportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;
			// Applies to main layouts and subreports alike. The sort becomes the detail group ID
			// and DetailBy is cleared.
			if (reportDefinitionGuid.Equals(ReportDefinition.BilledTaxSummaryGuid) || reportDefinitionGuid.Equals(ReportDefinition.StaffTargetSummaryGuid))
			{
				_customLayout.SourceData.AdditionalSorts = "[Detail Group ID]";
				_customLayout.Options.DetailBy = string.Empty;
			}
		}

		private void LayoutUpdate_2011_1_0_6()
		{
			var reportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;

			bool isAr = reportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableRecapGuid);
			if (isAr || reportDefinitionGuid.Equals(ReportDefinition.InvoiceReceiptsAnalysisGuid))
			{
				// Accounts receivable recap keeps the footer option at index 2 and invoice
				// receipts analysis keeps it at index 1.
				int footerOptionsCollectionIndex = isAr ? 2 : 1;
				var section = _customLayout.Sections["GroupHeader5"];
				section.PrintWhen = _customLayout.Sections["GroupFooter5"].PrintWhen;
				// The old sort string is read before it is overwritten on the next line. "[Detail
				// Group ID]#[ID(Client)]" leaves "[ID(Client)]" as the option formula.
				_customLayout.Options.CustomReportOptions[footerOptionsCollectionIndex].Formula = _customLayout.SourceData.AdditionalSorts.Replace("[Detail Group ID]#", string.Empty);
				_customLayout.SourceData.AdditionalSorts = "[Detail Group ID]";
			}
		}
	}
}
