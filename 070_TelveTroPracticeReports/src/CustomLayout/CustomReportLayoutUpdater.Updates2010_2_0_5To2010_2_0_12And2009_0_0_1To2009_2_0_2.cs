/*
 * Migrates a stored custom report layout, held in _customLayout, through a series of per-version
 * update steps. Each step checks the layout's report definition GUID and kind (main invoice, main
 * statement, A/R ledger sub report, main report, and so on), then rewrites formula text, source
 * data filters, options, control names or textbox geometry in place. Most formula steps load a
 * ReplaceFormulasUtility with search/replace entries and pass its ForeachControl to
 * ForeachControl. Other steps pass a per-control callback, plus an optional parameter object, to
 * ForeachControl or ForeachTextBox. Some steps undo earlier ones, so they must run in version
 * order: 2010_2_0_10 reverts the "Invoice Activity Upper Date" changes from 2010_2_0_8, and
 * 2010_2_0_12 removes the filter that 2010_2_0_11 adds.
 */
using System;

using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.TableModules;

using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.CustomLayout
{
	internal partial class CustomReportLayoutUpdater
	{
		// ************************************************************

		static void LayoutUpdate_2010_2_0_4_ForeachControl(ReportControl csControl, object parameter)
		{
			// Only sub report controls are touched. The old ReportName is moved into
			// SubReportGuid, and then ReportName is set to the control's own Name.
			if (csControl.ControlType == ReportControlType.SubReport)
			{
				var subReport = (SubReport)csControl.Control;
				// This must be read before the next line overwrites ReportName, or the stored
				// value would be lost.
				csControl.SubReportGuid = subReport.ReportName;
				subReport.ReportName = subReport.Name;
			}
		}

		void LayoutUpdate_2010_2_0_5()
		{
			// For the receipts analysis definition, the old filter value list is swapped for one
			// that also includes 11.
			if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.InvoiceReceiptsAnalysisGuid))
			{
				ReplaceSourceDataFilterFieldValueExactly(_customLayout.SourceData.SourceDataFilters, "(4, 8, 9, 6)", "(4,6,8,9,11)");
			}
			else if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.InteractionListingGuid))
			{
				if (ReportDefinition.IsCustomLayout(_customLayout.ReportType))
				{
					// The Count check guards the [0] index on an empty filter list. Only the first
					// filter is inspected, so the flag filter is added unless it already sits at
					// position 0.
					if ((_customLayout.SourceData.SourceDataFilters.Count == 0) || (_customLayout.SourceData.SourceDataFilters[0].FieldName != "is_interaction_listing_report"))
					{
						_customLayout.SourceData.AddFilterAsParameter("is_interaction_listing_report", "true");
					}
				}
			}
		}

		// ************************************************************

		void LayoutUpdate_2010_2_0_6()
		{
			if (_customLayout.IsMainStatementLayout())
			{
				// The utility is built with both invoice flags false, so its entity is "Client".
				// Its new date is "Detail Line Date To(1)", which also turns on the Report Date
				// aging/period rewrites.
				ForeachControl(LayoutUpdate_2010_2_0_6_ForeachControl, LayoutUpdate_2010_2_0_6_GetReplaceFormulasUtility(false, false, "Detail Line Date To(1)"));
			}
		}

		// ************************************************************

		void LayoutUpdate_2010_2_0_6_ForeachControl(ReportControl csControl, object parameter)
		{
			// The zero-day Add Days wrapper is collapsed to plain Report Date first. The shared
			// utility passed as the parameter then applies its list to the same control.
			ReplaceFormulaExactly(csControl, "[Add Days(Report Date, 0)]", "[Report Date]");
			((ReplaceFormulasUtility)parameter).ReplaceFormulas(csControl);
		}

		// ************************************************************

		ReplaceFormulasUtility LayoutUpdate_2010_2_0_6_GetReplaceFormulasUtility(bool isMainInvoiceLayout, bool isARLedgerSubReport, string newDate)
		{
			// Shared by 2010_2_0_6 (statements) and 2010_2_0_8 (invoices). Each caller picks the
			// entity text through the two flags and the date expression that replaces ", Report
			// Date".
			var replaceFormulaUtility = new ReplaceFormulasUtility();
			// The main-invoice flag wins over the ledger flag. Example: (false, true) gives
			// "Ledger Entry Client(Ledger Entry)", so entityKey becomes "Key(Ledger Entry
			// Client(Ledger Entry)),". (false, false) gives "Client".
			var entity = (isMainInvoiceLayout ? "Ledger Entry Client(Billing Decision Ledger Entry(Billing Decision))" : isARLedgerSubReport ? "Ledger Entry Client(Ledger Entry)" : "Client");
			// dunningMessage has no closing parenthesis, so the entity is followed directly by ",
			// Report Date)" in the pattern built below.
			var dunningMessage = "Client Dunning Message(" + entity;
			var entityKey = "Key(" + entity + "),";

			// Prefixing the separator lets newDate stand in for ", Report Date". For example, with
			// entity "Client", "AR Aging(Key(Client), …, Report Date)" ends in ", Invoice Activity
			// Upper Date)" after the invoice call.
			newDate = ", " + newDate;
			replaceFormulaUtility.AddToList("AR Aging(" + entityKey, ", Report Date)", newDate + ")");
			// The Activity and Negated entries match ", Report Date," with a trailing comma, while
			// the others match ", Report Date)". Each entry only touches its own argument
			// position.
			replaceFormulaUtility.AddToList("AR Activity(" + entityKey, ", Report Date,", newDate + ",");
			replaceFormulaUtility.AddToList("AR Activity Negated(" + entityKey, ", Report Date,", newDate + ",");
			replaceFormulaUtility.AddToList("AR Activity Debits(" + entityKey, ", Report Date)", newDate + ")");
			replaceFormulaUtility.AddToList("AR Activity Credits(" + entityKey, ", Report Date)", newDate + ")");
			replaceFormulaUtility.AddToList("AR Activity Adjustments(" + entityKey, ", Report Date)", newDate + ")");
			// Example with entity "Client": "Client Dunning Message(Client, Report Date)" becomes
			// "Client Dunning Message(Client, Detail Line Date To(1))".
			replaceFormulaUtility.AddToList(dunningMessage + ", Report Date)", dunningMessage + newDate + ")");

			// Compares against the prefixed value, because newDate was already changed above. Of
			// the two calls in this class, only the statement call passes "Detail Line Date
			// To(1)", so the invoice call skips these entries.
			if (newDate == ", Detail Line Date To(1)")
			{
				// Example: "Report Date Aging Period(0, first)" becomes "Detail Line Aging
				// Period(1, 0, first)", which adds a leading detail-line argument of 1.
				replaceFormulaUtility.AddToList("Report Date Aging Exists(", "Detail Line Aging Exists(1, ");
				replaceFormulaUtility.AddToList("Report Date Aging Period(", "Detail Line Aging Period(1, ");
				replaceFormulaUtility.AddToList("Report Date Period Start(", "Detail Line Period Start(1, ");
				replaceFormulaUtility.AddToList("Report Date Period End(", "Detail Line Period End(1, ");

				// The utility gets a reference back to this updater only in the branches that add
				// aging/period rewrites.
				replaceFormulaUtility.AbbreviateTextUpdater = this;
			}

			return replaceFormulaUtility;
		}

		// ************************************************************

		void LayoutUpdate_2010_2_0_7()
		{
			if (_customLayout.IsMainInvoiceLayout())
			{
				// Applies to every main invoice layout, whatever DetailLineBasedOn held before.
				_customLayout.Options.DetailLineBasedOn = "Invoice Date";
			}
		}

		// ************************************************************

		void LayoutUpdate_2010_2_0_8()
		{
			var reportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;

			// Three invoice shapes share the utility built with "Invoice Activity Upper Date":
			// main invoice, A/R ledger sub report, and any other invoice sub report. Each adds its
			// own extra changes before the single pass at the end.
			if (IsInvoiceLayout(_customLayout))
			{
				bool isMainInvoiceLayout = _customLayout.IsMainInvoiceLayout();
				bool isARLedgerSubReport = IsInvoiceARLedgerSubReport(_customLayout);

				var replaceFormulaUtility = LayoutUpdate_2010_2_0_6_GetReplaceFormulasUtility(isMainInvoiceLayout, isARLedgerSubReport, "Invoice Activity Upper Date");

				if (isMainInvoiceLayout)
				{
					// no additional updates required for main invoice layout
				}
				else if (isARLedgerSubReport)
				{
					// 2010_2_0_10 reverts both of these edits, changing the filter and footer back
					// to Report Date.
					ReplaceSourceDataFilterFieldValueExactly(_customLayout.SourceData.SourceDataFilters, "[Add Days(Report Date, 1)]", "[Add Days(Invoice Activity Upper Date, 1)]");
					ReplaceFormulaInSection("ReportFooter", false, "Date Format(Report Date, MM/dd/yy)", "Ledger Entry entry date(Ledger Entry)");
				}
				else
				{
					// The textbox is looked up by its old formula, so this must happen before the
					// ForeachControl pass below replaces that formula. A format is only added when
					// none is set.
					var aging0PeriodDateTextBox = _customLayout.GetTextBoxWithFormula("Detail", "AgingPeriod0Date", "[Report Date Aging Period(0, first)]");
					if ((aging0PeriodDateTextBox != null) && (aging0PeriodDateTextBox.OutputFormat.Length == 0))
					{
						// 2010_2_0_10 clears this format only if it still equals exactly
						// "MM/dd/yyyy", so a format the user set afterwards survives.
						aging0PeriodDateTextBox.OutputFormat = "MM/dd/yyyy";
					}

					replaceFormulaUtility.AddToList("[Report Date Aging Period(0, first)]", "[Client Last Ledger Entry Date(Client, Invoice Activity Upper Date, ALL)]");
					replaceFormulaUtility.AbbreviateTextUpdater = this;
				}

				// The parameter is null because the utility carries its own replacement list.
				ForeachControl(replaceFormulaUtility.ForeachControl, null);
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.EntityListGuid))
			{
				ForeachControl(LayoutUpdate_2010_2_0_8_ForeachControl_EntityList, null);
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.PeriodReconciliationGuid))
			{
				// Here the old text equals the full formula, so a box still showing its raw
				// formula gets the short label "[Client WIP Total Invoiced]". A box whose text was
				// edited is left alone. The same change is made in two group footers and the
				// report footer.
				LayoutUpdate_2010_2_0_8_CorrectTextBoxText("GroupFooter2", "GroupFooter2_BS_InvTotalAmt", "[Client WIP Total Invoiced(Client, Detail Line Date From(1), Detail Line Date To(1))]", "[Client WIP Total Invoiced(Client, Detail Line Date From(1), Detail Line Date To(1))]", "[Client WIP Total Invoiced]");
				LayoutUpdate_2010_2_0_8_CorrectTextBoxText("GroupFooter1", "GroupFooter1_BS_InvTotalAmt", "[Client WIP Total Invoiced(Client, Detail Line Date From(1), Detail Line Date To(1))]", "[Client WIP Total Invoiced(Client, Detail Line Date From(1), Detail Line Date To(1))]", "[Client WIP Total Invoiced]");
				LayoutUpdate_2010_2_0_8_CorrectTextBoxText("ReportFooter", "ReportFooter_BS_InvTotalAmt", "[Client WIP Total Invoiced(Client, Detail Line Date From(1), Detail Line Date To(1))]", "[Client WIP Total Invoiced(Client, Detail Line Date From(1), Detail Line Date To(1))]", "[Client WIP Total Invoiced]");
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.ProjectTemplateListGuid))
			{
				// The box is matched by its full formula but by shorter display text, so only the
				// untouched default label is changed.
				LayoutUpdate_2010_2_0_8_CorrectTextBoxText("Detail", "TemplateDepartment", "[Department description(Project Template department(Project Template))]", "[Description(Project Template department)]", "[Department description]");
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.RoutingSheetGuid) && _customLayout.IsMainReportLayout())
			{
				// Only the main routing sheet layout is changed; other layouts of that definition
				// fall through with no change.
				LayoutUpdate_2010_2_0_8_CorrectTextBoxText("GroupHeader3", "ProjectDepartment_Value", "[Department description(Project department(Project))]", "[Description(Project department)]", "[Department description]");
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.WorkInProcessSummaryGuid) || reportDefinitionGuid.Equals(ReportDefinition.ClientInvestmentAnalysisGuid))
			{
				// Both definitions share one textbox callback, which abbreviates detail aging
				// period boxes.
				ForeachTextBox(LayoutUpdate_2010_2_0_8_ForeachTextBox);
			}
		}

		// ************************************************************

		void LayoutUpdate_2010_2_0_8_ForeachControl_EntityList(ReportControl csControl, object parameter)
		{
			// Replaces the fixed word "Entity" in the title and count lines with term lookups. A
			// line whose text differs in any way is left alone.
			ReplaceFormulaExactly(csControl, "List of Entities", "List of [Plural Term(Client:Entity)]");
			ReplaceFormulaExactly(csControl, "Entity count = [Count(Key(Entity))]", "[Singular Term(Client:Entity)] count = [Count(Key(Entity))]");
		}

		// ************************************************************

		void LayoutUpdate_2010_2_0_8_CorrectTextBoxText(string sectionName, string controlName, string formulaText, string oldText, string newText)
		{
			// Does nothing if the textbox is missing, its formula differs, or its visible text was
			// changed from oldText.
			var textBox = _customLayout.GetTextBoxWithFormula(sectionName, controlName, formulaText);
			if ((textBox != null) && (textBox.Text == oldText))
			{
				textBox.Text = newText;
			}
		}

		// ************************************************************

		void LayoutUpdate_2010_2_0_8_ForeachTextBox(TextBox textBox)
		{
			// A box is abbreviated only when its Text is the short aging label and its Tag, cast
			// to string, starts with the DetailLine2 IF expression.
			if (textBox.Text == "[Detail Line Aging Period(1)]")
			{
				if (StringOrdinal.StartsWith((string)textBox.Tag, "[IF(Report Option Equals(DetailLine2, true), Detail Line Aging Period(1, "))
				{
					AbbreviateTextBoxTextProperty(textBox);
				}
			}
		}

		// ************************************************************

		void LayoutUpdate_2010_2_0_9()
		{
			// Statement layouts get only the contact rename below. Invoice layouts also get
			// branch-specific entries.
			if (!IsInvoiceOrStatement(_customLayout))
			{
				return;
			}

			var replaceFormulaUtility = new ReplaceFormulasUtility();
			replaceFormulaUtility.AddToList("(Client Contact(", "(Client billing  contact(");

			if (IsInvoiceLayout(_customLayout))
			{
				if (_customLayout.IsMainInvoiceLayout())
				{
					// These control names come from the renames done in 2009_0_0_2, so that step
					// must already have run on this layout.
					LayoutUpdate_2010_2_0_9_InvoiceParentReportLink("InvoiceFooter", "SubReport_Recap");
					LayoutUpdate_2010_2_0_9_InvoiceParentReportLink("ReportFooter", "SubReport_Ledger");
					LayoutUpdate_2010_2_0_9_InvoiceParentReportLink("ReportFooter", "SubReport_Aging");

					// Switches the client reference from the ledger entry path to the invoice
					// path. The ParentReportLink set on the sub reports uses the same path.
					replaceFormulaUtility.AddToList("Ledger Entry Client(Billing Decision Ledger Entry(Billing Decision))", "Invoice client(Billing Decision invoice(Billing Decision))");
				}
				else if (IsInvoiceARLedgerSubReport(_customLayout))
				{
					// Example: the opening aging end date "Report Date Period End(-1)" becomes
					// "Add Days(Report Date Period Start(0), -1)", the day before the current
					// period starts. The new text also uses lowercase "client".
					replaceFormulaUtility.AddToList("AR Aging(Key(Ledger Entry Client(Ledger Entry)), Minimum Date, Report Date Period End(-1))", "AR Aging(Key(Ledger Entry client(Ledger Entry)), Minimum Date, Add Days(Report Date Period Start(0), -1))");
				}
				else
				{
					replaceFormulaUtility.AddToList("AR Aging(Key(Client), Minimum Date, Report Date Period End(-1))", "AR Aging(Key(Client), Minimum Date, Add Days(Report Date Period Start(0), -1))");
				}
			}

			ForeachControl(replaceFormulaUtility.ForeachControl, null);
		}

		// ************************************************************

		void LayoutUpdate_2010_2_0_9_InvoiceParentReportLink(string sectionName, string controlName)
		{
			// Does nothing if the control is missing or is not a sub report.
			var reportControl = _customLayout.GetReportControl(sectionName, controlName);

			if ((reportControl != null) && (reportControl.ControlType == ReportControlType.SubReport))
			{
				reportControl.ParentReportLink = "[Key(Invoice client(Billing Decision invoice(Billing Decision)))]";
			}
		}

		// ************************************************************

		void LayoutUpdate_2010_2_0_10()
		{
			if (IsInvoiceLayout(_customLayout))
			{
				var replaceFormulaUtility = new ReplaceFormulasUtility();

				bool isMainInvoiceLayout = _customLayout.IsMainInvoiceLayout();
				bool isARLedgerSubReport = IsInvoiceARLedgerSubReport(_customLayout);

				if (isMainInvoiceLayout)
				{
					// Only the "Unlimited Date" value is remapped; every other setting is kept.
					if (_customLayout.Options.DetailLineBasedOn == "Unlimited Date")
					{
						_customLayout.Options.DetailLineBasedOn = "Last A/R Entry Date";
					}
				}
				else if (isARLedgerSubReport)
				{
					// Restores the filter and footer values that 2010_2_0_8 replaced for the A/R
					// ledger sub report.
					ReplaceSourceDataFilterFieldValueExactly(_customLayout.SourceData.SourceDataFilters, "[Add Days(Invoice Activity Upper Date, 1)]", "[Add Days(Report Date, 1)]");
					ReplaceFormulaInSection("ReportFooter", false, "Ledger Entry entry date(Ledger Entry)", "Report Date");
				}
				else
				{
					// This looks up the box by the formula 2010_2_0_8 wrote, and removes the
					// format that step added. The formula itself goes back through the entry
					// below.
					var aging0PeriodDateTextBox = _customLayout.GetTextBoxWithFormula("Detail", "AgingPeriod0Date", "[Client Last Ledger Entry Date(Client, Invoice Activity Upper Date, ALL)]");
					if ((aging0PeriodDateTextBox != null) && (aging0PeriodDateTextBox.OutputFormat == "MM/dd/yyyy"))
					{
						aging0PeriodDateTextBox.OutputFormat = string.Empty;
					}

					replaceFormulaUtility.AddToList("[Client Last Ledger Entry Date(Client, Invoice Activity Upper Date, ALL)]", "[Report Date Aging Period(0, first)]");
					replaceFormulaUtility.AbbreviateTextUpdater = this;
				}

				// Added for every invoice shape. It turns the remaining "Invoice Activity Upper
				// Date" text from 2010_2_0_8's shared utility back into "Report Date".
				replaceFormulaUtility.AddToList("Invoice Activity Upper Date", "Report Date");
				ForeachControl(replaceFormulaUtility.ForeachControl, null);
			}
		}

		// ************************************************************

		void LayoutUpdate_2010_2_0_11()
		{
			if (IsInvoiceARLedgerSubReport(_customLayout) || IsInvoiceARRecapSubReport(_customLayout))
			{
				// Only the A/R ledger and recap sub reports get this flag. 2010_2_0_12 removes it
				// again from all non-main invoice layouts.
				_customLayout.SourceData.AddFilterAsParameter("use_invoice_date_for_period_start", "true");
			}
		}

		// ************************************************************

		void LayoutUpdate_2010_2_0_12()
		{
			if (!IsInvoiceLayout(_customLayout))
			{
				return;
			}

			// Main invoice layouts skip the filter edits but still go through the formula
			// replacements below.
			if (!_customLayout.IsMainInvoiceLayout())
			{
				RemoveSourceDataFilter(_customLayout.SourceData.SourceDataFilters, "use_invoice_date_for_period_start");

				if (IsInvoiceARLedgerSubReport(_customLayout))
				{
					var sourceDataFilters = _customLayout.SourceData.SourceDataFilters;
					// Runs after 2010_2_0_10 has restored "[Add Days(Report Date, 1)]". The
					// ledger's date bounds move from the report period to the detail line range,
					// and the header and footer formulas follow them.
					ReplaceSourceDataFilterFieldValueExactly(sourceDataFilters, "[Report Date Period Start(0)]", "[Detail Line Date From(1)]");
					ReplaceSourceDataFilterFieldValueExactly(sourceDataFilters, "[Add Days(Report Date, 1)]", "[Add Days(Detail Line Date To(1), 1)]");
					ReplaceFormulaInSection("ReportHeader", true, "[Report Date Period Start(0)]", "[Detail Line Date From(1)]");
					ReplaceFormulaInSection("ReportFooter", true, "[Report Date]", "[Detail Line Date To(1)]");
				}
			}

			var replaceFormulaUtility = new ReplaceFormulasUtility();
			// Example: the text 2010_2_0_9 produced, "AR Aging(Key(Client), Minimum Date, Add
			// Days(Report Date Period Start(0), -1))", becomes "… Add Days(Detail Line Date
			// From(1), -1))".
			replaceFormulaUtility.AddToList("AR Aging(", ", Minimum Date, Add Days(Report Date Period Start(0), -1))", ", Minimum Date, Add Days(Detail Line Date From(1), -1))");
			// The prefixes "AR Activity" and "AR Activity " differ by a trailing space and cover
			// the two argument endings: a comma after Report Date, or a closing parenthesis.
			replaceFormulaUtility.AddToList("AR Activity", ", Report Date Period Start(0), Report Date,", ", Detail Line Date From(1), Detail Line Date To(1),");
			replaceFormulaUtility.AddToList("AR Activity ", ", Report Date Period Start(0), Report Date)", ", Detail Line Date From(1), Detail Line Date To(1))");

			// The WIP, collection and staff entries make the same period-to-detail-line swap for
			// other functions that take a date range.
			replaceFormulaUtility.AddToList("Client WIP Aging", ", Minimum Date, Add Days(Report Date Period Start(0), -1))", ", Minimum Date, Add Days(Detail Line Date From(1), -1))");
			replaceFormulaUtility.AddToList("Client WIP ", ", Report Date Period Start(0), Report Date)", ", Detail Line Date From(1), Detail Line Date To(1))");
			replaceFormulaUtility.AddToList("Client Collection ", ", Report Date Period Start(0), Report Date)", ", Detail Line Date From(1), Detail Line Date To(1))");

			replaceFormulaUtility.AddToList("Staff Production ", ", Report Date Period Start(0), Report Date)", ", Detail Line Date From(1), Detail Line Date To(1))");
			replaceFormulaUtility.AddToList("Staff Assigned Hours(", ", Report Date Period Start(0), Report Date)", ", Detail Line Date From(1), Detail Line Date To(1))");
			replaceFormulaUtility.AddToList("Staff Has Assigned Detail(", ", Report Date Period Start(0), Report Date)", ", Detail Line Date From(1), Detail Line Date To(1))");

			ForeachControl(replaceFormulaUtility.ForeachControl, null);
		}

		// ************************************************************

		void LayoutUpdate_2009_0_0_1()
		{
			// use old logic to determine if custom layout is a sub report or not

			if
			(
				!IsMailingLayout(_customLayout) &&
				!IsMainReportLayout_OLD(_customLayout) &&
				!IsMainInvoiceLayout_OLD2(_customLayout) &&
				!IsMainStatementLayout_OLD(_customLayout)
			)
			{
				// Uses the older detection checks. A layout is marked as a sub report only when
				// all four checks fail; this step never sets IsSubReport to false.
				_customLayout.IsSubReport = true;
			}

			// **

			// standardize page and section coordinates and dimensions

			var standardizer = new ReportControlStandardizer(_customLayout);
			// The standardizer is built once for the layout and passed as the parameter, so every
			// control is adjusted through the same object.
			ForeachControl(LayoutUpdate_2009_0_0_1_ForeachControl, standardizer);
		}

		// ************************************************************

		static void LayoutUpdate_2009_0_0_1_ForeachControl(ReportControl csControl, object parameter)
		{
			var control = csControl.Control;

			((ReportControlStandardizer)parameter).StandardizeCoordinatesAndDimensions(control);
		}

		// ************************************************************

		void LayoutUpdate_2009_0_0_2()
		{
			var isMainInvoiceLayout = _customLayout.IsMainInvoiceLayout();
			if (isMainInvoiceLayout || _customLayout.IsMainStatementLayout())
			{
				// Only TextBox controls with one of the two wizard tags get CanShrink; all other
				// header controls are unchanged.
				foreach (var reportControl in _customLayout.Sections["ReportHeader"].Controls)
				{
					if (reportControl.ControlType == ReportControlType.TextBox)
					{
						if ((reportControl.WizardTag == "heading_firm_name_2") || (reportControl.WizardTag == "heading_client_name_2"))
						{
							((TextBox)reportControl.Control).CanShrink = true;
						}
					}
				}

				if (isMainInvoiceLayout)
				{
					// custom report options

					_customLayout.Options.CustomReportOptions = new CustomReportOptionsCollection();

					// sub reports

					var invoiceFooter = _customLayout.Sections["InvoiceFooter"];
					// InvoiceFooter and ReportFooter are used below for the sub report and dunning
					// message controls.
					var reportFooter = _customLayout.Sections["ReportFooter"];

					// Each call gives a positional control a descriptive name and a tag. Later
					// steps such as 2010_2_0_9 find the sub reports by these new names.
					RenameControl(invoiceFooter, "SubReport1", "SubReport_Recap", "ar_recap");
					RenameControl(reportFooter, "SubReport5", "SubReport_Ledger", "ar_ledger");
					RenameControl(reportFooter, "SubReport4", "SubReport_Aging", "ar_aging");
					RenameControl(reportFooter, "TextBox3", "DunningMessages", "dunning_messages");
				}
				else
				{
					var detail = _customLayout.Sections["Detail"];

					// On statements, the ledger sub report sits in the Detail section rather than
					// the report footer.
					RenameControl(detail, "SubReport4", "SubReport_Ledger", "ar_ledger");
				}
			}
		}

		// ************************************************************

		void LayoutUpdate_2009_1_0_1()
		{
			// The align-decimals check runs for every layout, before the main-report-only changes
			// below.
			ForeachControl(LayoutUpdate_2009_1_0_1_ForeachControl, null);

			// **

			if (!_customLayout.IsMainReportLayout())
			{
				return;
			}

			var reportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;

			if (reportDefinitionGuid.Equals(ReportDefinition.ProjectTemplateListGuid))
			{
				// Turns fixed column headings and description formulas into term-based and
				// department-based forms for each listed definition.
				ReplaceFormulaInSection("PageHeader", true, "Department", "[Singular Term(Staff:Department)]");
				ReplaceFormulaInSection("Detail", false, "[Description(Project Template department(Project Template))]", "[Department description(Project Template department(Project Template))]");
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.ProjectListingGuid))
			{
				ReplaceFormulaInSection("GroupHeader4B", true, "[Singular Term(Staff)]", "[Singular Term(Schedule Item:Assigned)]");
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.RoutingSheetGuid))
			{
				ReplaceFormulaInSection("GroupHeader4", true, "[Singular Term(Staff)] Sort Name", "[Singular Term(Schedule Item:Assigned)]");
				ReplaceFormulaInSection("GroupHeader3", false, "[Description(Project department(Project))]", "[Department description(Project department(Project))]");
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.TaskTrackingGuid))
			{
				ReplaceFormulaInSection("PageHeader", true, "[Singular Term(Staff)]", "[Singular Term(Schedule Item:Assigned)]");
			}
			else if (reportDefinitionGuid.Equals(ReportDefinition.TaskBudgetToActualGuid))
			{
				ReplaceFormulaInSection("PageHeader", true, "[Singular Term(Staff)]", "[Singular Term(Schedule Item:Assigned)]");

				ReplaceFormulaInSection("PageHeader", true, "Task Budget to Actual", "[Singular Term(Schedule Item:Project:Task)] Budget to Actual");
				ReplaceFormulaInSection("ReportHeader", true, "Task Budget to Actual", "[Singular Term(Schedule Item:Project:Task)] Budget to Actual");

				// Example: a box at left 0.0625 with width 2.5625 ends at 2.625. After the change
				// it starts at 0 with width 2.625, so its right edge stays the same and it gains
				// the left margin.
				LayoutUpdate_2009_1_0_1_AdjustTextBox("GroupHeader1", "GroupHeader1_DescOnly", 0.0625f, 2.5625f, 0f, 2.625f);
				LayoutUpdate_2009_1_0_1_AdjustTextBox("GroupHeader2", "GroupHeader2_DescOnly", 0.0625f, 2.5625f, 0f, 2.625f);
				LayoutUpdate_2009_1_0_1_AdjustTextBox("GroupHeader3", "GroupHeader3_DescOnly", 0.0625f, 2.5625f, 0f, 2.625f);
			}

			// **

			// adjust page header textboxes for 8-inch printable width (only for main layouts)

			if (_customLayout.Report.PrintWidth.Equals(8.0f))
			{
				// On an 8-inch width, the title spanning 2 to 6 is widened to span 1 to 7.
				LayoutUpdate_2009_1_0_1_AdjustTextBox("PageHeader", "PageHeader_ReportTitle", 2f, 4f, 1f, 6f);
				LayoutUpdate_2009_1_0_1_AdjustTextBox("PageHeader", "PageHeader_ReportDate", 2f, 4f, 1f, 6f);
			}
			else if ((_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.ReceiptAdjustmentJournalGuid)) || (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.TimeExpenseJournalGuid)))
			{
				// A box spanning 2 to 9 becomes 2.25 to 8.25.
				LayoutUpdate_2009_1_0_1_AdjustTextBox("PageHeader", "PageHeader_ReportTitle", 2f, 7f, 2.25f, 6f);
				LayoutUpdate_2009_1_0_1_AdjustTextBox("PageHeader", "PageHeader_ReportDate", 2f, 7f, 2.25f, 6f);
			}
			else if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.TimeExpenseListingGuid))
			{
				// A box spanning 1.5 to 9 becomes 2.25 to 8.25.
				LayoutUpdate_2009_1_0_1_AdjustTextBox("PageHeader", "PageHeader_ReportTitle", 1.5f, 7.5f, 2.25f, 6f);
				LayoutUpdate_2009_1_0_1_AdjustTextBox("PageHeader", "PageHeader_ReportDate", 1.5f, 7.5f, 2.25f, 6f);
			}
			else
			{
				// A box spanning 3.25 to 7.25 becomes 2.25 to 8.25. The two extra date boxes are
				// only changed if they exist with that geometry.
				LayoutUpdate_2009_1_0_1_AdjustTextBox("PageHeader", "PageHeader_ReportTitle", 3.25f, 4f, 2.25f, 6f);
				LayoutUpdate_2009_1_0_1_AdjustTextBox("PageHeader", "PageHeader_ReportDate", 3.25f, 4f, 2.25f, 6f);
				LayoutUpdate_2009_1_0_1_AdjustTextBox("PageHeader", "PageHeader_ReportDate_1", 3.25f, 4f, 2.25f, 6f);
				LayoutUpdate_2009_1_0_1_AdjustTextBox("PageHeader", "PageHeader_ReportDate_2", 3.25f, 4f, 2.25f, 6f);
			}
		}

		// ************************************************************

		void LayoutUpdate_2009_1_0_1_AdjustTextBox(string sectionName, string controlName, float oldLeft, float oldWidth, float newLeft, float newWidth)
		{
			// The box is moved only when it exists and both Left and Width exactly equal the old
			// values. A box the user moved or resized is kept.
			var textBox = _customLayout.GetTextBox(sectionName, controlName);
			if (textBox != null)
			{
				if (textBox.Left.Equals(oldLeft))
				{
					if (textBox.Width.Equals(oldWidth))
					{
						textBox.Left = newLeft;
						textBox.Width = newWidth;
					}
				}
			}
		}

		// ************************************************************

		static void LayoutUpdate_2009_1_0_1_ForeachControl(ReportControl csControl, object parameter)
		{
			// Clears AlignDecimals on text boxes that fail the check. Boxes that pass, and
			// non-text controls, are unchanged.
			if (csControl.ControlType == ReportControlType.TextBox && csControl.AlignDecimals)
			{
				// Example: a right-aligned box with format "#,##0.00;(#,##0.00)" keeps alignment,
				// since "0.00)" is found past index 0. A box with format "#,##0.00", or one that
				// is left-aligned, loses it.
				if (!LayoutUpdate_2009_1_0_1_ValidateAlignDecimals((TextBox)csControl.Control))
				{
					csControl.AlignDecimals = false;
				}
			}
		}

		// ************************************************************

		static bool LayoutUpdate_2009_1_0_1_ValidateAlignDecimals(TextBox arTextBox)
		{
			// if Right aligned AND contains a "0.00)" in the OutputFormat then return true
			// otherwise we don't want to align decimals
			return (arTextBox.Alignment == TextAlignment.Right) && !string.IsNullOrEmpty(arTextBox.OutputFormat) && (StringOrdinal.IndexOf(arTextBox.OutputFormat, "0.00)") > 0);
		}

		// ************************************************************

		void LayoutUpdate_2009_1_0_2()
		{
			if (_customLayout.IsMainInvoiceLayout() || _customLayout.IsMainStatementLayout())
			{
				// The same change is made for main invoice and main statement layouts.
				SetTextBoxCanShrink("ReportHeader", "FirmPrimaryAddressLine2", true);
			}
		}

		// ************************************************************

		void LayoutUpdate_2009_1_0_3()
		{
			// change "Project assigned  staff(Project)" [extra space between "assigned  staff"]
			// to "Project assigned staff id list(Project)" and "Project assigned staff list(Project)"

			string primaryTable = _customLayout.SourceData.PrimaryTable;
			// Only Project and Task primary tables are scanned; layouts on any other table are
			// left unchanged.
			if (primaryTable == "Project")
			{
				ForeachTextBox(LayoutUpdate_2009_1_0_3_ForeachTextBox_Project);
			}
			else if (primaryTable == "Task")
			{
				ForeachTextBox(LayoutUpdate_2009_1_0_3_ForeachTextBox_Task);
			}
		}

		// ************************************************************

		static void LayoutUpdate_2009_1_0_3_ForeachTextBox_Project(TextBox textBox)
		{
			LayoutUpdate_2009_1_0_3_ReplaceFormulas(textBox, "Project assigned  staff(Project)", "Project assigned staff id list(Project)", "Project assigned staff list(Project)");
		}

		// ************************************************************

		static void LayoutUpdate_2009_1_0_3_ForeachTextBox_Task(TextBox textBox)
		{
			LayoutUpdate_2009_1_0_3_ReplaceFormulas(textBox, "Task staff(Task)", "Task assigned staff id list(Task)", "Task assigned staff list(Task)");
			LayoutUpdate_2009_1_0_3_ReplaceFormulas(textBox, "Project assigned  staff(Task project(Task))", "Project assigned staff id list(Task project(Task))", "Project assigned staff list(Task project(Task))");
		}

		// ************************************************************

		static void LayoutUpdate_2009_1_0_3_ReplaceFormulas(TextBox textBox, string staffFormula, string idFormula, string descriptionFormula)
		{
			// Both the qualified and bare id patterns map to the id list formula, and both
			// description patterns map to the list formula. Example: "ID(Task staff(Task))"
			// becomes "Task assigned staff id list(Task)".
			ReplaceFormula(textBox, "Staff staff id(" + staffFormula + ")", idFormula);
			ReplaceFormula(textBox, "ID(" + staffFormula + ")", idFormula);
			ReplaceFormula(textBox, "Staff description(" + staffFormula + ")", descriptionFormula);
			ReplaceFormula(textBox, "Description(" + staffFormula + ")", descriptionFormula);
		}

		// ************************************************************

		void LayoutUpdate_2009_1_0_4()
		{
			if (_customLayout.IsMainReportLayout())
			{
				if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.AccountsReceivableSummaryGuid))
				{
					// The early return means the service charge check below is skipped for this
					// layout.
					_customLayout.Options.CustomReportOptions[2].DisableIfSelected = "DetailLine2";
					return;
				}
			}

			if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.ServiceChargeJournalGuid))
			{
				// This applies to any layout of the service charge journal, main or not.
				_customLayout.Options.CustomReportOptions[1].Hide(true);
			}
		}

		// ************************************************************

		void LayoutUpdate_2009_1_0_5()
		{
			if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.ProjectTemplateListGuid))
			{
				// Unlike most steps, this has no main-layout check, so every layout of the
				// definition has its headings replaced.
				ReplaceFormulaInSection("PageHeader", true, "Assigned", "[Singular Term(Schedule Item:Assigned)]");
				ReplaceFormulaInSection("PageHeader", true, "Responsible", "[Singular Term(Schedule Item:Project:Responsible)]");
			}
		}

		// ************************************************************

		void LayoutUpdate_2009_2_0_1()
		{
			// The main billing worksheet layout is deliberately left unchanged here; other layouts
			// of that definition fall to the next test.
			if (_customLayout.IsMainReportLayout() && _customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.BillingWorksheetGuid))
			{
				// no changes, handled in application
			}
			else if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.InteractionListingGuid))
			{
				foreach (SourceDataFilter sourceDataFilter in _customLayout.SourceData.SourceDataFilters)
				{
					// The first filter on the day before Detail Line Date From(1) is changed to
					// compare ">=" against that date itself, and the loop stops after it.
					if (sourceDataFilter.FieldValue == "[Add Days(Detail Line Date From(1), -1)]")
					{
						sourceDataFilter.FieldValue = "[Add Days(Detail Line Date From(1), 0)]";
						sourceDataFilter.ComparisonOperator = ">=";
						break;
					}
				}
			}
		}

		// ************************************************************

		void LayoutUpdate_2009_2_0_2()
		{
			var reportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;

			// ********************************************************
			// clear firm coalesce values from A/R filters at report level
			// ********************************************************
			if (reportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableSummaryGuid) ||
				reportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableApplicationsGuid))
			{
				// Report-level filters are passed to the clear helper one by one for the two
				// listed A/R definitions.
				foreach (SourceDataFilter filter in _customLayout.SourceData.SourceDataFilters)
				{
					LayoutUpdate_2009_2_0_2_ClearCoalesceValue(filter);
				}
			}

			if (_customLayout.IsMainReportLayout())
			{
				// ********************************************************
				// clear firm coalesce values from A/R filters at sub report level
				// ********************************************************
				if (reportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableSummaryGuid) ||
					reportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableLedgerGuid) ||
					reportDefinitionGuid.Equals(ReportDefinition.ClientInvestmentAnalysisGuid) ||
					reportDefinitionGuid.Equals(ReportDefinition.CollectionSummaryGuid) ||
					reportDefinitionGuid.Equals(ReportDefinition.PeriodReconciliationGuid) ||
					reportDefinitionGuid.Equals(ReportDefinition.StaffBenefitsSummaryGuid) ||
					reportDefinitionGuid.Equals(ReportDefinition.WorkInProcessSummaryGuid))
				{
					// For main layouts of the seven listed definitions, the AdditionalSourceData
					// filters go through the same helper. A main A/R summary layout is handled at
					// both levels.
					foreach (SourceDataFilter filter in _customLayout.SourceData.AdditionalSourceData.SourceDataFilters)
					{
						LayoutUpdate_2009_2_0_2_ClearCoalesceValue(filter);
					}
				}
			}
		}

		// ************************************************************
	}
}
