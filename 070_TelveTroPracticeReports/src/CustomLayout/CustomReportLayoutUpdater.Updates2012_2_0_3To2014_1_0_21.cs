/*
 * Applies one group of numbered upgrade steps to a saved custom report layout held in the shared
 * _customLayout, each step making targeted edits to controls, formulas, text resources or options.
 * Most layout steps follow one pattern: look up text boxes by band and control name, check them
 * with MatchesCriteria against their expected original text and size, and only then rewrite them
 * with SetFormulaAndCoordinates. Many steps branch on the licensed report definition GUID, so a
 * given edit touches only the reports it names. Other steps hand the work to ReportFormulaUpdater
 * rule sets, StringExternalizerUtility resource sets, ReplaceFormulasUtility exact-text swaps, or
 * earlier-numbered update methods.
 */
using System;
using System.Collections.Generic;

using JetBrains.Annotations;

using DataDynamics.ActiveReports;

using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Resources;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Reports.CustomLayout
{
	internal partial class CustomReportLayoutUpdater
	{
		/// <summary>
		/// Rewrites one page header text box as a multi-line header, but only when it still matches
		/// its expected text and width and reaches far enough below the horizontal
		/// PageHeader_Line2. If the line is missing or not horizontal, the box is left unchanged. A
		/// null newText is passed through to SetFormulaAndCoordinates unchanged.
		/// </summary>
		private void LayoutUpdate_2012_2_0_2_ReplacePageHeaderMultiLine([NotNull] string controlName, [NotNull] string oldText, [CanBeNull] string newText, float minimumWidth, int adjustWidthFactor = 0)
		{
			var textBox = _customLayout.GetTextBox("PageHeader", controlName);
			if (MatchesCriteria(textBox, oldText, minimumWidth, 8, true))
			{
				// The rounded bottom less 0.325 must be at least the line's top plus 0.05, so the
				// box must extend at least 0.375 below the line's top. For example, top 0.5 and
				// height 0.5 give 0.675; a line at top 0.6 needs 0.65, so the box qualifies.
				var bottom = CustomReportLayout.FloatRound4(textBox.Top + textBox.Height - 0.325f);
				var line = _customLayout.GetLine("PageHeader", "PageHeader_Line2");
				if (line != null)
				{
					// Only a horizontal rule serves as the reference; the endpoints are compared
					// for exact float equality.
					if (line.Y1.Equals(line.Y2))
					{
						if (bottom >= CustomReportLayout.FloatRound4(line.Top + 0.05f))
						{
							SetFormulaAndCoordinates(textBox, oldText, newText, adjustWidthFactor, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Top-aligns a page header box only if it is no taller than 0.1875; taller boxes and
		/// missing controls are left alone.
		/// </summary>
		private void LayoutUpdate_2012_2_0_2_SetPageHeaderVerticalAlignment(string controlName)
		{
			var textBox = _customLayout.GetTextBox("PageHeader", controlName);
			if (textBox != null)
			{
				if (textBox.Height <= 0.1875f)
				{
					textBox.VerticalAlignment = VerticalTextAlignment.Top;
				}
			}
		}

		/// <summary>
		/// All-or-nothing update: the six billing worksheet boxes must each still hold their
		/// expected text and width before any of them is changed. If one has been customised, the
		/// whole group is skipped and the layout is not left half converted.
		/// </summary>
		private void LayoutUpdate_2012_2_0_2_HandleBillingWorksheet()
		{
			var textBox_ClientHeader_Rate = _customLayout.GetTextBox("GroupHeader3B", "ClientHeader_Rate");
			var textBox_ClientHeader_Units = _customLayout.GetTextBox("GroupHeader3B", "ClientHeader_Units");
			var textBox_ClientBegBal_Units = _customLayout.GetTextBox("GroupHeader3C", "ClientBegBal_Units");
			var textBox_SE_Units = _customLayout.GetTextBox("Detail", "SE_Units");
			var textBox_SE_Rate_Time = _customLayout.GetTextBox("Detail", "SE_Rate_Time");
			var textBox_SE_Rate_Expense = _customLayout.GetTextBox("Detail", "SE_Rate_Exp");
			if (MatchesCriteria(textBox_ClientHeader_Rate, "Rate", 1.1875f, 8f))
			{
				if (MatchesCriteria(textBox_ClientHeader_Units, "Hrs/Units", 0.5f, 8f))
				{
					if (MatchesCriteria(textBox_ClientBegBal_Units, "[Billing Worksheet wip balance forward units(Billing Worksheet)]", 0.5f, 8f))
					{
						if (MatchesCriteria(textBox_SE_Units, "[Billing Worksheet wip detail live open units(Billing Worksheet)]", 0.5f, 8f))
						{
							if (MatchesCriteria(textBox_SE_Rate_Time, "Time: [Billing Worksheet live calculated rate(Billing Worksheet)]/hr", 1.1875f, 8f))
							{
								if (MatchesCriteria(textBox_SE_Rate_Expense, "Exp: [Billing Worksheet live calculated rate(Billing Worksheet)]/unit", 1.1875f, 8f))
								{
									// The signed last argument is the adjustWidthFactor for each
									// box; the label boxes lose their embedded rate formula here,
									// and it moves into the new SE_Rate column below.
									SetFormulaAndCoordinates(textBox_ClientHeader_Rate, "Rate", "Rate per Hour/Unit", -3);
									SetFormulaAndCoordinates(textBox_ClientHeader_Units, "Hrs/Units", "Hours/Units", 3);
									SetFormulaAndCoordinates(textBox_ClientBegBal_Units, "[Billing Worksheet wip balance forward units(Billing Worksheet)]", null, 3);
									SetFormulaAndCoordinates(textBox_SE_Units, "[Billing Worksheet wip detail live open units(Billing Worksheet)]", null, 3);
									SetFormulaAndCoordinates(textBox_SE_Rate_Time, "Time: [Billing Worksheet live calculated rate(Billing Worksheet)]/hr", "Time:", -11);
									SetFormulaAndCoordinates(textBox_SE_Rate_Expense, "Exp: [Billing Worksheet live calculated rate(Billing Worksheet)]/unit", "Expense:", -11);

									// Read after the two rate boxes have been resized, so the new
									// column starts at the rate-time box's new right edge. For
									// example, a right edge at 4.0 and SE_Units at left 4.5 give a
									// new box 0.5 wide.
									var textBoxStack_Left = textBox_SE_Rate_Time.Left + textBox_SE_Rate_Time.Width;

									var reportSection_Detail = _customLayout.Sections["Detail"];

									// The new SE_Rate box fills the gap between the stack and
									// SE_Units and carries the live rate formula that was taken
									// out of the "Time:" and "Expense:" labels.
									AddTextControl(reportSection_Detail, "SE_Rate", reportSection_Detail.Controls["SE_Units"], textBox_SE_Units,
										textBoxStack_Left, textBox_SE_Units.Left - textBoxStack_Left,
										"[Billing Worksheet live calculated rate(Billing Worksheet)]", string.Empty);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Only the main report layout is handled; other layouts return unchanged. The licensed
		/// report GUID selects at most one branch, and an unlisted report gets no edits. Each
		/// branch either merges stacked two-line headers with ReplaceHeaderPair or rewraps single
		/// headers with AdjustToMultiLine.
		/// </summary>
		private void LayoutUpdate_2012_2_0_3()
		{
			if (!_customLayout.IsMainReportLayout())
			{
				return;
			}

			var licenseGuid = _customLayout.LicenseReportDefinitionGuidValue;

			if (licenseGuid.Equals(ReportDefinition.BillingAnalysisGuid))
			{
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_OriginalRate", "Original", "Rate", 0.5f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_ActualRate", "Actual", "Rate", 0.5f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_RealPercent", "Real", "%", 0.4375f, -1);
				// The explicit last argument replaces the default joined text "Progress Bill Amt"
				// with "Progress Bill Amount".
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_ProgressBill", "Progress", "Bill Amt", 0.6875f, 0, "Progress Bill Amount");
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_BilledTotal", "Total", "Billed", 0.75f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_DirectCost", "Direct", "Cost", 0.75f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_PercentTotal", "%", "Total", 0.5f, -2);
			}
			else if (licenseGuid.Equals(ReportDefinition.CollectionSummaryGuid))
			{
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_CollAmt", "Collected", "Amount", 1f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_AvgDays", "Avg Days", "To Collect", 0.75f, 0, "Average Days To Collect");
			}
			else if (licenseGuid.Equals(ReportDefinition.InvoiceJournalGuid))
			{
				// AdjustToMultiLine keeps the existing text and only converts the box to the
				// multi-line form.
				LayoutUpdate_2012_2_0_3_AdjustToMultiLine("PageHeader_ClientID", "[Singular Term(Client)]", 0.75f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_NetProgress", "Net", "Progress", 0.75f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_SalesTax", "Sales", "Tax", 0.6875f, 0, "[Singular Term(Firm:Sales Tax)]");
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_ServiceTax", "Service", "Tax", 0.6875f, 0, "[Singular Term(Firm:Service Tax)]");
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_Amount", "Invoice", "Amount", 0.75f);
			}
			else if (licenseGuid.Equals(ReportDefinition.InvoiceReceiptsAnalysisGuid))
			{
				LayoutUpdate_2012_2_0_3_AdjustToMultiLine("PageHeader_SalesTax", "[Singular Term(Firm:Sales Tax)]", 0.6875f);
				LayoutUpdate_2012_2_0_3_AdjustToMultiLine("PageHeader_ServiceTax", "[Singular Term(Firm:Service Tax)]", 0.6875f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_Collected", "Total", "Collected", 0.75f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_HoursAmount", "Time", "Amount", 0.75f, -2);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_UnitsAmount", "Expense", "Amount", 0.75f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_Progress", "Progress", "Amount", 0.75f);
			}
			else if (licenseGuid.Equals(ReportDefinition.ProductionAnalysisGuid))
			{
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_BillablePct", "Billable", "%", 0.4375f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_TotalHours", "Total", "Hrs/Units", 0.625f, 0, "Total Hours/Units");
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_TotalHoursPct", "%", "Total", 0.4375f, -1);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_BillableAmtPct", "%", "Total", 0.4375f, -1);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_CostPct", "%", "Total", 0.4375f, -1);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_MarkUpFactor", "M/U", "Fact.", 0.4375f, 0, "Markup Factor");
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_MarginPct", "%", "Total", 0.4375f, -1);
			}
			else if (licenseGuid.Equals(ReportDefinition.ProjectBudgetToActualGuid))
			{
				LayoutUpdate_2012_2_0_3_AdjustToMultiLineForResponsible(1f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_TargetComplete", "Target", "Complete", 0.5625f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_ActualComplete", "Actual", "Complete", 0.5625f);
			}
			else if (licenseGuid.Equals(ReportDefinition.ProjectListingGuid))
			{
				LayoutUpdate_2012_2_0_3_AdjustToMultiLineForResponsible(0.875f);
				LayoutUpdate_2012_2_0_3_AdjustToMultiLine("PageHeader_Assigned", "[Singular Term(Project:Assigned)]", 0.875f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_Hours", "Budget", "Hours", 0.75f, -1);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_Amount", "Budget", "Amount", 0.75f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_StartDate", "Target", "Start", 0.5625f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_DueDate", "Current", "Due Date", 0.5625f);
			}
			else if (licenseGuid.Equals(ReportDefinition.ProjectTrackingGuid))
			{
				LayoutUpdate_2012_2_0_3_AdjustToMultiLineForResponsible(0.75f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_TargetStart", "Target", "Start", 0.5625f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_TargetComplete", "Target", "Complete", 0.5625f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_ActualStart", "Actual", "Start", 0.5625f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_ActualComplete", "Actual", "Complete", 0.5625f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_DueDate", "Current", "Due Date", 0.5625f);
			}
			else if (licenseGuid.Equals(ReportDefinition.RoutingSheetGuid))
			{
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("TaskHeader_TargetStart", "Target", "Start", 0.5625f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("TaskHeader_BudgetHours", "Budget", "Hours", 0.75f, -1);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("TaskHeader_TargetComplete", "Target", "Complete", 0.5625f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("TaskHeader_ActualStart", "Actual", "Start", 0.5625f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("TaskHeader_ActualComplete", "Actual", "Complete", 0.5625f);
			}
			else if (licenseGuid.Equals(ReportDefinition.ScheduleItemDetailGuid))
			{
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_RemainingHours", "Remaining", "Hours", 0.75f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_ScheduledHours", "Scheduled", "Hours", 0.75f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_UnscheduledHours", "Unscheduled", "Hours", 0.75f);
			}
			else if (licenseGuid.Equals(ReportDefinition.ServiceChargeJournalGuid))
			{
				// For this report ReplaceHeaderPair uses a line height value of 10 instead of 8,
				// and the merged box is narrowed by a factor of -7.
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_TotalAR", "Total", "A/R", 1f, -7);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_PastDue", "Past Due", "Amount", 1f);
			}
			else if (licenseGuid.Equals(ReportDefinition.TaskBudgetToActualGuid))
			{
				// The first part is a term formula, so the merged text keeps the formula and
				// appends "Number" in place of "No.".
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_ProjectNumber", "[Singular Term(Project)]", "No.", 0.4375f, 0, "[Singular Term(Project)] Number");
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_TargetComplete", "Target", "Complete", 0.5625f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_ActualComplete", "Actual", "Complete", 0.5625f);
			}
			else if (licenseGuid.Equals(ReportDefinition.TaskTrackingGuid))
			{
				LayoutUpdate_2012_2_0_3_AdjustToMultiLine("PageHeader_Staff", "[Singular Term(Schedule Item:Assigned)]", 0.875f);
				LayoutUpdate_2012_2_0_3_AdjustToMultiLine("PageHeader_Activity", "[Singular Term(Activity)]", 0.875f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_TargetStart", "Target", "Start", 0.5625f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_TargetComplete", "Target", "Complete", 0.5625f);
			}
			else if (licenseGuid.Equals(ReportDefinition.TimeExpenseListingGuid))
			{
				LayoutUpdate_2012_2_0_3_AdjustToMultiLine("PageHeader_StaffID", "[Singular Term(Staff)]", 0.8125f);
				LayoutUpdate_2012_2_0_3_AdjustToMultiLine("PageHeader_Client", "[Singular Term(Client)]", 0.8125f);
				LayoutUpdate_2012_2_0_3_AdjustToMultiLine("PageHeader_Engagement", "[Singular Term(Engagement)]", 0.8125f);
				LayoutUpdate_2012_2_0_3_AdjustToMultiLine("PageHeader_Project_PM", "[Singular Term(Project)]", 0.8125f);
				LayoutUpdate_2012_2_0_3_AdjustToMultiLine("PageHeader_Activity_PM", "[Singular Term(Activity)]", 0.8125f);
				LayoutUpdate_2012_2_0_3_AdjustToMultiLine("PageHeader_Activity", "[Singular Term(Activity)]", 0.8125f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_SheetDate", "Sheet", "Date", 0.5625f);
				LayoutUpdate_2012_2_0_3_ReplaceHeaderPair("PageHeader_EntryDate", "Entry", "Date", 0.5625f, -1);
			}
		}

		/// <summary>
		/// Several project reports share the Responsible column, and they differ only in the
		/// minimum width required.
		/// </summary>
		private void LayoutUpdate_2012_2_0_3_AdjustToMultiLineForResponsible(float minimumWidth)
		{
			LayoutUpdate_2012_2_0_3_AdjustToMultiLine("PageHeader_Responsible", "[Singular Term(Project:Responsible)]", minimumWidth);
		}

		/// <summary>
		/// Passes a null new text and the default width factor of 0, so only the multi-line
		/// conversion applies.
		/// </summary>
		private void LayoutUpdate_2012_2_0_3_AdjustToMultiLine([NotNull] string controlName, [NotNull] string oldText, float minimumWidth)
		{
			LayoutUpdate_2012_2_0_2_ReplacePageHeaderMultiLine(controlName, oldText, null, minimumWidth);
		}

		/// <summary>
		/// Merges a header stored as two stacked boxes, name + "1" over name + "2", into the second
		/// box alone. Both boxes must match their expected text and width, and the second must sit
		/// directly beneath the first. The first box is removed only when
		/// ValidateSelectedForDeletionAndRemoveControls agrees, and only then is the second box
		/// given the combined text.
		/// </summary>
		private void LayoutUpdate_2012_2_0_3_ReplaceHeaderPair([NotNull] string name, [NotNull] string text1, [NotNull] string text2, float minimumWidth, int adjustWidthFactor = 0, string newText = null)
		{
			var licenseGuid = _customLayout.LicenseReportDefinitionGuidValue;

			// On the routing sheet these headers live in GroupHeader3B rather than the page header
			// band.
			var bandName_PageHeader = licenseGuid.Equals(ReportDefinition.RoutingSheetGuid) ? "GroupHeader3B" : "PageHeader";
			var lineHeightAdjust = licenseGuid.Equals(ReportDefinition.ServiceChargeJournalGuid) ? 10f : 8f;

			var textBox_Text1 = _customLayout.GetTextBox(bandName_PageHeader, name + "1");
			var textBox_Text2 = _customLayout.GetTextBox(bandName_PageHeader, name + "2");
			// If the top box no longer matches, the bottom box is not checked either.
			if (MatchesCriteria(textBox_Text1, text1, minimumWidth, lineHeightAdjust))
			{
				if (MatchesCriteria(textBox_Text2, text2, minimumWidth, lineHeightAdjust, true))
				{
					var bottom = textBox_Text1.Top + textBox_Text1.Height;
					// Vertical adjacency allows 0.025 either way. For example, top 0.5 and height
					// 0.15 put the bottom at 0.65, so a second box at top 0.66 is accepted and one
					// at 0.68 is not.
					if (((bottom - 0.025f) <= textBox_Text2.Top) && (textBox_Text2.Top <= (bottom + 0.025f)))
					{
						// The two boxes must also share a left edge within 0.025, meaning one is
						// stacked on the other.
						if (((textBox_Text1.Left - 0.025f) <= textBox_Text2.Left) && (textBox_Text2.Left <= (textBox_Text1.Left + 0.025f)))
						{
							var controlList = new List<TextBox>()
							{
								textBox_Text1
							};

							// The bottom box is rewritten only after the top box is really
							// removed. This keeps the header from showing both the old first line
							// and the merged text.
							if (ValidateSelectedForDeletionAndRemoveControls(_customLayout, controlList))
							{
								// With no explicit text, the parts are joined with a space, for
								// example "Original" and "Rate" give "Original Rate".
								newText = newText ?? text1 + " " + text2;
								SetFormulaAndCoordinates(textBox_Text2, text2, newText, adjustWidthFactor, true);
							}
						}
					}
				}
			}
		}

		private void LayoutUpdate_2012_2_0_4() // Update some texts.
		{
			// Applies the resource set keyed to this step to the whole layout.
			StringExternalizerUtility.ApplyTextResources(this, StringExternalizerUtility.LayoutUpdate_2012_2_0_4);
		}

		/// <summary>
		/// Runs only for the two CPE course reports. Step 2012_2_0_6 is its exact complement, so
		/// every layout gets exactly one of the two formula sets.
		/// </summary>
		private void LayoutUpdate_2012_2_0_5()
		{
			if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.CPECourseCostAnalysisGuid)
				|| _customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.CPECourseCreditListGuid))
			{
				UpdateFormulas(ReportFormulaUpdater.LayoutUpdate_2012_2_0_5);
			}
		}

		/// <summary>
		/// Nested negations: every report except the two CPE course reports gets this formula set.
		/// </summary>
		private void LayoutUpdate_2012_2_0_6()
		{
			if (!_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.CPECourseCostAnalysisGuid))
			{
				if (!_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.CPECourseCreditListGuid))
				{
					UpdateFormulas(ReportFormulaUpdater.LayoutUpdate_2012_2_0_6);
				}
			}
		}

		/// <summary>
		/// Invoice and statement layouts are skipped; all other layouts have every control visited.
		/// </summary>
		private void LayoutUpdate_2012_2_0_7()
		{
			if (!IsInvoiceOrStatement(_customLayout))
			{
				ForeachControl(LayoutUpdate_2012_2_0_7_ForeachControl, null);
			}
		}

		/// <summary>
		/// Only the two report-title controls whose text resource key starts with "Title_" switch
		/// to output the description. Other title-resourced controls keep their override.
		/// </summary>
		private void LayoutUpdate_2012_2_0_7_ForeachControl(ReportControl csControl, object parameter)
		{
			if (csControl.HasTextResource)
			{
				if (StringOrdinal.StartsWith(csControl.TextResource, "Title_"))
				{
					if (csControl.Name == "CoverSheet_ReportTitle")
					{
						csControl.OutputOverride = OutputOverride.Description;
					}
					else if (csControl.Name == "PageHeader_ReportTitle")
					{
						csControl.OutputOverride = OutputOverride.Description;
					}
				}
			}
		}

		private void LayoutUpdate_2013_1_0_8()
		{
			LayoutUpdate_2012_1_9_2();
		}

		private void LayoutUpdate_2013_1_0_9()
		{
			ForeachTextBox(LayoutUpdate_2013_1_0_9_ForeachTextBox);
		}

		/// <summary>
		/// The Tag holds the box's formula. When the formula is a single date variable with a
		/// format, the tuple supplies a reduced formula and the format, which moves into
		/// OutputFormat.
		/// </summary>
		private void LayoutUpdate_2013_1_0_9_ForeachTextBox(TextBox textBox)
		{
			var formula = (string)textBox.Tag;
			var tuple = DateFunctionVariable.GetSingleDateFormatDateVariableParameters(formula, FormulaEngine);
			if (tuple != null)
			{
				SetFormulaAndSyncText(textBox, formula, tuple.Item1);
				textBox.OutputFormat = tuple.Item2;
			}
			// Checked after the date step, which may already have replaced OutputFormat. Only
			// hidden grand-total boxes formatted "0.00" gain thousands separators.
			if (textBox.OutputFormat == "0.00")
			{
				if (!textBox.Visible)
				{
					if (textBox.SummaryType == SummaryType.GrandTotal)
					{
						textBox.OutputFormat = "#,##0.00";
					}
				}
			}
		}

		private void LayoutUpdate_2013_1_0_10()
		{
			// The contact-name formula rewrites apply only to layouts whose source data's primary
			// table is Client. Keep the literal formulas exactly as written, including the doubled
			// space in "preferred  contact".
			if (_customLayout.SourceData.PrimaryTable == "Client")
			{
				LayoutUpdate_2012_2_0_1_ReplaceFormulas("\"\r\nAttn: \" + Contact name(Client preferred  contact(Client))", "\"\r\n\" + Contact Attention Name(Client preferred  contact(Client))", "[IF(Contact salutation(Client preferred  contact(Client)) = \"\", \"\", Contact salutation(Client preferred  contact(Client)) + \" \")][Contact name(Client preferred  contact(Client))]", "[Contact Salutation Name(Client preferred  contact(Client))]");
			}
			// The text resources are applied to every layout, whatever its primary table.
			StringExternalizerUtility.ApplyTextResources(this, StringExternalizerUtility.LayoutUpdate_2013_1_0_10);
			if (_customLayout.IsLabelLayout())
			{
				var textBox = _customLayout.GetTextBox("Detail", "LabelLine1");
				if (textBox != null)
				{
					// Exact float comparison: only a first label line placed at the very top may
					// shrink when it is empty.
					if (textBox.Top == 0f)
					{
						textBox.CanShrink = true;
					}
				}
			}
		}

		/// <summary>
		/// The formula set applies to every layout, while the bookmark change is limited to the
		/// interaction listing's GroupHeader4.
		/// </summary>
		private void LayoutUpdate_2013_1_0_11()
		{
			UpdateFormulas(ReportFormulaUpdater.LayoutUpdate_2013_1_0_11);
			if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.InteractionListingGuid))
			{
				var section = _customLayout.Sections["GroupHeader4"];
				section.BookmarkField = "[Translate Terms(Description(Interaction interaction type(Interaction)))] - [Date Format(Interaction entry date(Interaction), FullShortestDate)]";
			}
		}

		/// <summary>
		/// The exact-text swaps and the resource set run for every layout, including subreports.
		/// Only the report-specific fixes after the early return are limited to main layouts.
		/// AbbreviateTextUpdater is set before the control walk so the utility can call back into
		/// this updater.
		/// </summary>
		private void LayoutUpdate_2013_1_0_12()
		{
			var instance = new ReplaceFormulasUtility();
			instance.AddToListTextBoxExactly("Sort Name", "Description");
			instance.AddToListTextBoxExactly("Comment / Biller Note (*Biller:)", "Comments / Biller Note (*Biller:)");
			instance.AddToListTextBoxExactly("Comment: [Billing Worksheet comment(Billing Worksheet)]", "Comments: [Billing Worksheet comment(Billing Worksheet)]");
			instance.AbbreviateTextUpdater = this;
			ForeachControl(instance.ForeachControlExactly, null);

			StringExternalizerUtility.ApplyTextResources(this, StringExternalizerUtility.LayoutUpdate_2013_1_0_12);

			if (!_customLayout.IsMainReportLayout())
			{
				return;
			}

			var licenseGuid = _customLayout.LicenseReportDefinitionGuidValue;

			if (licenseGuid.Equals(ReportDefinition.TimeExpenseJournalGuid) || licenseGuid.Equals(ReportDefinition.ReceiptAdjustmentJournalGuid))
			{
				// The two journals pass different offset pairs to ReplaceTextResource, while the
				// interaction listing below passes none.
				var offsets = licenseGuid.Equals(ReportDefinition.TimeExpenseJournalGuid) ? Tuple.Create(8.3125f, 2.1875f) : Tuple.Create(8.125f, 2.375f);
				ReplaceTextResource("PageHeader", "PageHeader_Comment", "Header_Comment", "Header_Comments", 0.6875f, 8, offsets);
			}
			else if (licenseGuid.Equals(ReportDefinition.InteractionListingGuid))
			{
				ReplaceTextResource("GroupFooter4", "HeaderComment", "Header_Comment_", "Header_Comments_", 0.6875f, 8, null);
			}
			else if (licenseGuid.Equals(ReportDefinition.BillingWorksheetGuid))
			{
				// The Available header is moved only if it still has its original geometry:
				// right-aligned, left 3.375, top 0, width 3.5 and height 0.1875.
				var textBox = _customLayout.GetTextBox("GroupHeader3B", "ClientHeader_Available");
				if (textBox != null)
				{
					if (textBox.Alignment == TextAlignment.Right)
					{
						if (textBox.Left.Equals(3.375f))
						{
							if (textBox.Top == 0f)
							{
								if (textBox.Width.Equals(3.5f))
								{
									if (textBox.Height.Equals(0.1875f))
									{
										// Setting Left to the width moves the box from 3.375 to
										// 3.5, a 0.125 shift to the right, without changing its
										// size.
										textBox.Left = textBox.Width;
									}
								}
							}
						}
					}
				}
			}
		}

		private void LayoutUpdate_2013_1_0_13()
		{
			UpdateFormulas(ReportFormulaUpdater.LayoutUpdate_2013_1_0_13);
		}

		/// <summary>
		/// Swaps the literal "Office" label for the configurable office term in every control that
		/// matches exactly.
		/// </summary>
		private void LayoutUpdate_2013_1_0_14()
		{
			var instance = new ReplaceFormulasUtility();
			instance.AddToListTextBoxExactly("Office", "[Singular Term(Office)]");
			instance.AbbreviateTextUpdater = this;
			ForeachControl(instance.ForeachControlExactly, null);
			// On the main accounts receivable applications report, the second custom option (index
			// 1) now defaults to "DebitItems"; subreports keep their value.
			if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.AccountsReceivableApplicationsGuid))
			{
				if (!_customLayout.IsSubReport)
				{
					_customLayout.Options.CustomReportOptions[1].DefaultValue = "DebitItems";
				}
			}
		}

		private void LayoutUpdate_2013_1_0_15()
		{
			// Each chart control is upgraded with the current language info before this step's
			// text resources are applied.
			ForeachChartControl(chartControl => CustomChartControl.LayoutUpdate_2013_1_0_15(chartControl, _languageInfo));
			StringExternalizerUtility.ApplyTextResources(this, StringExternalizerUtility.LayoutUpdate_2013_1_0_15);
		}

		private void LayoutUpdate_2013_1_0_16()
		{
			// Same exact-match swap pattern as step 2013_1_0_14, here turning "Partner" into the
			// client partner term.
			var instance = new ReplaceFormulasUtility();
			instance.AddToListTextBoxExactly("Partner", "[Singular Term(Client:Partner)]");
			instance.AbbreviateTextUpdater = this;
			ForeachControl(instance.ForeachControlExactly, null);
		}

		private void LayoutUpdate_2013_1_0_17()
		{
			UpdateFormulas(ReportFormulaUpdater.LayoutUpdate_2013_1_0_17);
		}

		/// <summary>
		/// This numbered step repeats an earlier-numbered update method so it runs again at this
		/// point in the sequence.
		/// </summary>
		private void LayoutUpdate_2013_1_0_18()
		{
			LayoutUpdate_2012_1_10_1();
		}

		private void LayoutUpdate_2014_1_0_19()
		{
			LayoutUpdate_2012_1_10_2();
		}

		private void LayoutUpdate_2014_1_0_20()
		{
			// A formula-only step: the rule set keyed to this step is applied through
			// UpdateFormulas.
			UpdateFormulas(ReportFormulaUpdater.LayoutUpdate_2014_1_0_20);
		}

		private void LayoutUpdate_2014_1_0_21()
		{
			// Also repeats an earlier-numbered update method.
			LayoutUpdate_2012_1_10_3();
		}
	}
}
