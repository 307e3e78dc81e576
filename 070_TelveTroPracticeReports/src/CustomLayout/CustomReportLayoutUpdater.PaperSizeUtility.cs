/*
 * Adjusts the page settings of one custom report layout held in _customLayout, using orientation,
 * parent layout and description from _updaterInfo. LayoutUpdate_2014_1_0_30 rewrites orientation,
 * print widths, margins and paper sizes that match exact values for known report definitions.
 * ChangedPaperSizePerBrand either converts a Letter layout to A4 or pins it to an explicit Letter
 * kind. The A4 conversion refits margins and calls DecreasePrintWidth to narrow the report and
 * move its controls. Subreports then copy paper, margins and Default orientation from the parent
 * layout as it stands at call time. ValidateIfTesting checks the outcome in test runs, and the
 * Verify helpers and DecreasePrintWidth throw in designer runs when a value differs from the one
 * expected.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using TelveTro.Practice.Reports.ReportOutput;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using Margins = DataDynamics.ActiveReports.Document.Margins;

namespace TelveTro.Practice.Reports.CustomLayout
{
	internal partial class CustomReportLayoutUpdater
	{
		private partial class PaperSizeUtility
		{
			/// <summary>
			/// Rewrites widths, margins and paper sizes only when they equal one exact float for a
			/// known report definition, so any layout whose values differ even slightly is left
			/// untouched. Label layouts are skipped entirely.
			/// </summary>
			internal void LayoutUpdate_2014_1_0_30()
			{
				if (_customLayout.IsLabelLayout())
				{
					return;
				}
				var report = _customLayout.Report;
				var pageSettings = report.PageSettings;
				var margins = pageSettings.Margins;
				// The resolved orientation is read once here; pageSettings.Orientation may be
				// overwritten just below, but every later branch still tests this earlier value.
				var pageOrientation = _updaterInfo.PageOrientationResolved;
				var isSubReport = _customLayout.IsSubReport;
				if (!isSubReport)
				{
					if (pageOrientation == PageOrientation.Default)
					{
						// Only top-level reports get an explicit orientation: a page width of
						// exactly 8.5 gives Portrait, exactly 11 gives Landscape, and any other
						// width, e.g. 8.75, stays Default.
						var reportWidth = CalculatePageWidth(report);
						// ReSharper disable once CompareOfFloatsByEqualityOperator
						pageSettings.Orientation = reportWidth == 8.5f ? PageOrientation.Portrait :
							// ReSharper disable once CompareOfFloatsByEqualityOperator
							reportWidth == 11f ? PageOrientation.Landscape : PageOrientation.Default;
					}
					if (IsInvoiceOrStatement(_customLayout) && MarginsEqual(margins, 0.5f))
					{
						// ReSharper disable once CompareOfFloatsByEqualityOperator
						if (report.PrintWidth == 7.46875f || report.PrintWidth == 7.4895835f || report.PrintWidth == 7.4583335f || report.PrintWidth == 7.4479165f)
						{
							// Invoices and statements whose margins match 0.5 have four near-7.5
							// print widths snapped to exactly 7.5; any other width is kept.
							report.PrintWidth = 7.5f;
						}
					}
				}
				// Reference margins used only by the time-expense listing branch, compared through
				// MarginsEqual.
				var defaultMargins = new Margins(0.25f, 0.25f, 0.15f, 0.25f);
				var licenseReportDefinitionGuidValue = _customLayout.LicenseReportDefinitionGuidValue;
				// At most one of the branches below runs, chosen by the report definition GUID.
				if (licenseReportDefinitionGuidValue.Equals(ReportDefinition.TimeExpenseListingGuid))
				{
					if (pageOrientation == PageOrientation.Landscape)
					{
						// ReSharper disable once CompareOfFloatsByEqualityOperator
						if (MarginsEqual(margins, defaultMargins) && report.PrintWidth == 10.510417f)
						{
							// Snaps the width down by 0.010417 to 10.5 and sets the right margin
							// to 0.25.
							report.PrintWidth = 10.5f;
							margins.Right = 0.25f;
						}
					}
				}
				else if (licenseReportDefinitionGuidValue.Equals(ReportDefinition.StaffCapacityAnalysisGuid))
				{
					if (pageOrientation == PageOrientation.Landscape)
					{
						// ReSharper disable once CompareOfFloatsByEqualityOperator
						if (MarginsEqual(margins, 0.25f) && report.PrintWidth == 10.493167f)
						{
							// Snaps the width up by 0.006833 to 10.5; margins are not changed in
							// this branch.
							report.PrintWidth = 10.5f;
						}
					}
				}
				else if (licenseReportDefinitionGuidValue.Equals(ReportDefinition.InvoiceJournalGuid) && isSubReport)
				{
					if (pageOrientation == PageOrientation.Landscape)
					{
						// ReSharper disable once CompareOfFloatsByEqualityOperator
						if (MarginsEqual(margins, 0.25f) && report.PrintWidth == 41.0625f)
						{
							// Invoice journal subreports are changed only while still on default
							// Letter: ChangedPaperKind switches to Custom, keeps the current paper
							// width and sets the height to 42.
							if (IsDefaultLetter)
							{
								ChangedPaperKind(PaperKind.Custom, pageSettings.PaperWidth, 42f);
							}
						}
					}
				}
				else if (licenseReportDefinitionGuidValue.Equals(ReportDefinition.ContactListGuid))
				{
					if (pageOrientation == PageOrientation.Landscape)
					{
						// ReSharper disable once CompareOfFloatsByEqualityOperator
						if (MarginsEqual(margins, 0.25f) && report.PrintWidth == 96.02598f)
						{
							// Same pattern as the invoice journal, but the new custom height is
							// 100.
							if (IsDefaultLetter)
							{
								ChangedPaperKind(PaperKind.Custom, pageSettings.PaperWidth, 100f);
							}
						}
					}
				}
				else if (licenseReportDefinitionGuidValue.Equals(ReportDefinition.ClientListGuid))
				{
					if (pageOrientation == PageOrientation.Landscape)
					{
						// ReSharper disable once CompareOfFloatsByEqualityOperator
						if (MarginsEqual(margins, 0.25f) && report.PrintWidth == 21.895834f)
						{
							// Unlike the two branches above, this one requires the paper kind to
							// already be Custom rather than default Letter; the height becomes
							// 22.5 while the width is kept.
							if (pageSettings.PaperKind == PaperKind.Custom)
							{
								ChangedPaperKind(PaperKind.Custom, pageSettings.PaperWidth, 22.5f);
							}
						}
					}
				}
				else if (licenseReportDefinitionGuidValue.Equals(ReportDefinition.BillingWorksheetGuid))
				{
					if (pageOrientation == PageOrientation.Portrait)
					{
						// The expected margin depends on the layout: 0.5 for the billing worksheet
						// client subreport, 1 for other subreports and 0.25 for the main report.
						if (MarginsEqual(margins, isSubReport ? _customLayout.IsBillingWorksheetClientSubReport() ? 0.5f : 1f : 0.25f))
						{
							// ReSharper disable once CompareOfFloatsByEqualityOperator
							if (report.PrintWidth == (isSubReport ? 8.010417f : 7.9791665f))
							{
								// Two near-8 and two near-7.5 widths are recognized, one of each
								// pair for subreports; a match snaps the width and resets all four
								// margins to 0.25.
								report.PrintWidth = 8f;
								margins.Right = margins.Left = margins.Top = margins.Bottom = 0.25f;
							}
							// ReSharper disable once CompareOfFloatsByEqualityOperator
							else if (report.PrintWidth == (isSubReport ? 7.46875f : 7.458833f))
							{
								report.PrintWidth = 7.5f;
								margins.Right = margins.Left = margins.Top = margins.Bottom = 0.25f;
							}
						}
					}
				}

				// ReSharper disable once CompareOfFloatsByEqualityOperator
				if (MarginsEqual(margins, 1f) && report.PrintWidth == 7.5f && isSubReport)
				{
					// ReSharper disable once CompareOfFloatsByEqualityOperator
					if (_updaterInfo.ParentLayout.Report.PrintWidth == 7.5f)
					{
						// Applies to every report definition: a subreport with margins of 1 and
						// print width 7.5 under a parent whose print width is also 7.5 gets 0.5 on
						// all sides.
						margins.Right = margins.Left = margins.Top = margins.Bottom = 0.5f;
					}
				}
			}

			/// <summary>
			/// Checks layout rules only while tests are running. The Garrirel brand must never reach
			/// this check, and three named portlets may have margins below 0.25.
			/// </summary>
			internal void ValidateIfTesting()
			{
				// Returns at once unless ReportGeneratorTester.IsTesting is set, so every check
				// below can throw only during tests.
				if (!ReportGeneratorTester.IsTesting)
				{
					return;
				}
				if (ReportUtility.IsDigitaPracticeManagement)
				{
					throw new InvalidOperationException("unexpected product brand");
				}
				// The parent layout is fetched for all layouts but only used in the subreport
				// branch.
				var parentLayout = _updaterInfo.ParentLayout;
				var layoutDescription = _updaterInfo.LayoutDescriptionResolved;
				var report = _customLayout.Report;
				var pageSettings = report.PageSettings;
				var margins = pageSettings.Margins;
				// Label layouts are exempt from the minimum; every other layout needs all four
				// margins at 0.25 or more.
				if (!_customLayout.IsLabelLayout())
				{
					if (margins.Top < 0.25f || margins.Bottom < 0.25f || margins.Left < 0.25f || margins.Right < 0.25f)
					{
						if (layoutDescription != "ClientMgmt-InteractionListing-PhonePortlet.cfx" && layoutDescription != "ClientMgmt-InteractionListing-Portlet.cfx" && layoutDescription != "ProjMgmt-ProjectTrackingNotesPortlet.cfx")
						{
							throw new InvalidOperationException(layoutDescription + " : Margins < 0.25");
						}
					}
				}
				var defaultOrientation = pageSettings.Orientation == PageOrientation.Default;
				// Top-level layouts must carry an explicit orientation, while subreports must stay
				// Default and match the parent's margins and paper settings. That is the state
				// ChangedPaperSizePerBrand leaves a changed subreport in.
				if (!_customLayout.IsSubReport)
				{
					if (defaultOrientation)
					{
						throw new InvalidOperationException(layoutDescription + " : Orientation == Default");
					}
				}
				else
				{
					if (!defaultOrientation)
					{
						throw new InvalidOperationException(layoutDescription + " : Orientation != Default");
					}
					var parentReport = parentLayout.Report;
					var parentPageSettings = parentReport.PageSettings;
					if (!MarginsEqual(margins, parentPageSettings.Margins))
					{
						throw new InvalidOperationException(layoutDescription + " : Margins != parentReport.Margins");
					}
					if (pageSettings.DefaultPaperSize != parentPageSettings.DefaultPaperSize || pageSettings.PaperKind != parentPageSettings.PaperKind || !pageSettings.PaperWidth.Equals(parentPageSettings.PaperWidth) || !pageSettings.PaperHeight.Equals(parentPageSettings.PaperHeight))
					{
						throw new InvalidOperationException(layoutDescription + " : PageSettings != parentReport.PageSettings");
					}
					// A subreport may be wider than its parent only for the three listed layout
					// descriptions.
					if (report.PrintWidth > parentReport.PrintWidth)
					{
						if (layoutDescription != "A R Recap only.cfx subreport: Open Items Detail" && layoutDescription != "ProjMgmt-ProjectLabels.cfx subreport: Task Detail" && layoutDescription != "StaffMgmt-StaffSchedule-Chart.cfx subreport: Calendar Entry Detail")
						{
							throw new InvalidOperationException(layoutDescription + " : PrintWidth > parentReport.PrintWidth");
						}
					}
				}
				var portrait = _updaterInfo.PageOrientationResolved == PageOrientation.Portrait;
				// Any layout that ShouldHaveCustomPaperKind flags throws here unless it is one of
				// the same three exempt subreports. The message names PaperKind != Custom first,
				// and otherwise the width comparison for the resolved orientation.
				if (ShouldHaveCustomPaperKind(report, portrait, CalculatePageWidth(report)))
				{
					if (layoutDescription != "A R Recap only.cfx subreport: Open Items Detail" && layoutDescription != "ProjMgmt-ProjectLabels.cfx subreport: Task Detail" && layoutDescription != "StaffMgmt-StaffSchedule-Chart.cfx subreport: Calendar Entry Detail")
					{
						if (pageSettings.PaperKind != PaperKind.Custom)
						{
							throw new InvalidOperationException(layoutDescription + " : PaperKind != Custom");
						}
						string kindOfWidth = portrait ? "PaperWidth < PageWidth" : "PaperHeight < PageWidth";
						throw new InvalidOperationException(layoutDescription + " : " + kindOfWidth);
					}
				}
			}

			/// <summary>
			/// Changes the paper size of the layout according to the product brand; subreports follow the paper size and margins of their parent layout.
			/// </summary>
			internal bool ChangedPaperSizePerBrand()
			{
				// Reports whether the paper kind or size was altered; for subreports it also
				// decides whether the parent's margins and orientation are copied.
				var isChanged = false;
				bool isSubReport = _customLayout.IsSubReport;
				if (ReportUtility.IsDigitaPracticeManagement)
				{
					// Under this brand, label layouts keep their paper and report no change,
					// including label subreports.
					if (_customLayout.IsLabelLayout())
					{
						return false;
					}

					// Content removal follows only a successful conversion, so layouts already off
					// Letter keep their controls.
					isChanged = ConvertLetterToA4();
					if (isChanged)
					{
						RemoveNonGarrirelContent();
					}
				}
				else if (IsDefaultLetter && !isSubReport)
				{
					// Under other brands, a top-level default Letter layout is pinned to an
					// explicit Letter kind, which clears DefaultPaperSize; any other layout is
					// left as is.
					isChanged = ChangedPaperKind(PaperKind.Letter);
				}
				if (isSubReport)
				{
					var parentLayout = _updaterInfo.ParentLayout;
					var parentPageSettings = parentLayout.Report.PageSettings;
					// Subreports always adopt the parent's paper kind and size, and the |= keeps a
					// change already reported by the A4 conversion.
					isChanged |= ChangedPaperKind(parentPageSettings.PaperKind, parentPageSettings.PaperWidth, parentPageSettings.PaperHeight);
					if (isChanged)
					{
						// On any change the subreport takes the parent's margins and drops back to
						// Default orientation, matching what ValidateIfTesting expects of
						// subreports.
						_customLayout.Report.PageSettings.Margins = (Margins) parentLayout.Report.PageSettings.Margins.Clone();
						_customLayout.Report.PageSettings.Orientation = PageOrientation.Default;
					}
				}
				return isChanged;
			}

			/// <summary>
			/// Switches a Letter layout to A4 and refits its margins and print width. Returns false
			/// only when the layout is neither default Letter nor of Letter kind, and true
			/// otherwise, even when no width fitting happens.
			/// </summary>
			private bool ConvertLetterToA4()
			{
				var report = _customLayout.Report;
				var pageSettings = report.PageSettings;

				if (!IsDefaultLetter && pageSettings.PaperKind != PaperKind.Letter)
				{
					return false;
				}

				var orientation = _updaterInfo.PageOrientationResolved;
				var isPortrait = orientation == PageOrientation.Portrait;

				var pageWidth = CalculatePageWidth(report);
				// Decided before any change, so the check sees the Letter page width; layouts it
				// flags return right after the paper switch.
				var shouldHaveCustomPaperKind = ShouldHaveCustomPaperKind(report, isPortrait, pageWidth);

				var margins = pageSettings.Margins;
				// adjust PageFooter height down a tiny amount to match Letter
				if (!AdjustedPeriodReconciliationPageFooterHeight(orientation))
				{
					// When the period reconciliation footer was not shrunk, fixed top and bottom
					// margins are set instead; when it was, the existing 0.25 margins stay.
					margins.Top = 0.472441f;
					margins.Bottom = 0.393701f;
				}
				// Only the paper kind is set here; the width and height it then reports are
				// checked by AdjustPageSettingsForA4 in designer and test runs.
				ChangedPaperKind(PaperKind.A4);
				AdjustPageSettingsForA4(pageSettings);

				if (shouldHaveCustomPaperKind)
				{
					return true;
				}
				// Default-orientation layouts stop after the paper switch, with no margin or width
				// fitting.
				if (orientation == PageOrientation.Default)
				{
					return true;
				}
				if (_customLayout.IsSubReport)
				{
					if (isPortrait)
					{
						// A portrait subreport is narrowed only by the amount it exceeds its
						// parent's print width; e.g. parent 7.25 and subreport 7.5 give -0.25.
						float adjustPrintWidth = _updaterInfo.ParentLayout.Report.PrintWidth - report.PrintWidth;
						if (adjustPrintWidth < 0)
						{
							DecreasePrintWidth(_customLayout, orientation, adjustPrintWidth);
						}
					}
				}
				else if (isPortrait)
				{
					// fit the page width to the A4 paper width
					float adjustMargins = (pageSettings.PaperWidth - pageWidth) / 2;
					// Both side margins take half the difference between the A4 paper width and
					// the page width. E.g. a page width of 8.5 gives (8.267716 - 8.5) / 2 =
					// -0.116142 each, so 0.25 margins drop to 0.133858.
					margins.Left += adjustMargins;
					margins.Right += adjustMargins;
					// Margins are clamped to at least 0.25, so the example above returns both to
					// 0.25; any right margin above 0.25 is moved to the left, leaving the right at
					// exactly 0.25.
					margins.Left = Math.Max(0.25f, margins.Left);
					margins.Right = Math.Max(0.25f, margins.Right);
					var remainder = margins.Right - 0.25f;
					if (remainder > 0)
					{
						margins.Right = 0.25f;
						margins.Left += remainder;
					}

					var isInvoiceOrStatement = IsInvoiceOrStatement(_customLayout);

					// Designer runs expect -0.25 for standard reports and no adjustment at all for
					// invoices and statements.
					float verifyAdjustment = isInvoiceOrStatement ? 0f : -0.25f;
					float adjustPrintWidth = pageSettings.PaperWidth - CalculatePageWidth(report);
					// The page width is recomputed after the margin moves; a difference of exactly
					// -0.23228359 is treated as -0.25.
					adjustPrintWidth = VerifyPrintWidthAdjustment(adjustPrintWidth, -0.23228359f, verifyAdjustment);
					if (adjustPrintWidth < 0f)
					{
						DecreasePrintWidth(_customLayout, orientation, adjustPrintWidth);
					}

					// Invoices and statements are expected to end with a larger left margin, and
					// every verified layout expects a right margin of 0.25.
					float expectedMargin = isInvoiceOrStatement ? 0.5177164f : 0.25f;
					VerifyStandardReportAdjustMargins(margins, adjustMargins, -0.116141796f, expectedMargin, 0.25f);
				}
				else
				{
					// fit the page width to the A4 paper height
					float adjustMargins = (pageSettings.PaperHeight - 0.00393701f - pageWidth) / 2;
					// In landscape the page width is fitted to the A4 height minus a small
					// allowance, split over both sides. E.g. a page width of 11 gives (11.692914 -
					// 0.00393701 - 11) / 2 = 0.344489, so 0.25 margins become 0.594489.
					margins.Left += adjustMargins;
					margins.Right += adjustMargins;
					// ReSharper disable once CompareOfFloatsByEqualityOperator
					bool wideLandscape = CalculatePageWidth(report) == 11.688977f;
					// wideLandscape holds only when the recomputed page width is exactly
					// 11.688977; designer runs throw when it is false.
					VerifyStandardReportAdjustMargins(margins, adjustMargins, 0.3444885f, 0.5944885f, 0.5944885f, wideLandscape);
				}
				return true;
			}

			/// <summary>
			/// True only when the paper size is still the default and reads as Letter at 8.5 by 11;
			/// a Letter layout with DefaultPaperSize cleared does not count.
			/// </summary>
			private bool IsDefaultLetter
			{
				get
				{
					var pageSettings = _customLayout.Report.PageSettings;
					return pageSettings.DefaultPaperSize && pageSettings.PaperKind == PaperKind.Letter && pageSettings.PaperWidth.Equals(8.5f) && pageSettings.PaperHeight.Equals(11f);
				}
			}

			/// <summary>
			/// Sets the paper kind, clears DefaultPaperSize and returns whether anything changed;
			/// the size arguments apply only to PaperKind.Custom. No change is reported only when
			/// the size is already explicit, the kind matches and, for Custom, width and height
			/// match exactly. E.g. explicit Custom 8.5 by 11 asked for 8.5 by 42 is rewritten and
			/// returns true.
			/// </summary>
			private bool ChangedPaperKind(PaperKind paperKind, float customWidth = 8.5f, float customHeight = 11f)
			{
				var pageSettings = _customLayout.Report.PageSettings;
				if (!pageSettings.DefaultPaperSize && pageSettings.PaperKind == paperKind && (paperKind != PaperKind.Custom || pageSettings.PaperWidth.Equals(customWidth) && pageSettings.PaperHeight.Equals(customHeight)))
				{
					return false;
				}
				pageSettings.PaperKind = paperKind;
				pageSettings.DefaultPaperSize = false;
				if (paperKind == PaperKind.Custom)
				{
					pageSettings.PaperWidth = customWidth;
					pageSettings.PaperHeight = customHeight;
				}
				return true;
			}

			/// <summary>
			/// Shrinks the page footer to 0.3125 for landscape period reconciliation layouts with
			/// top and bottom margins of 0.25. It does so only if every section has its expected
			/// height and no page footer control reaches below 0.3125; otherwise nothing changes
			/// and false is returned.
			/// </summary>
			private bool AdjustedPeriodReconciliationPageFooterHeight(PageOrientation orientation)
			{
				var report = _customLayout.Report;
				var margins = report.PageSettings.Margins;
				if (!_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.PeriodReconciliationGuid) || orientation != PageOrientation.Landscape || (!margins.Top.Equals(0.25f) || !margins.Bottom.Equals(0.25f)))
				{
					return false;
				}
				foreach (Section section in report.Sections)
				{
					var isPageFooter = section is PageFooter;
					// Expected height per section type; -1 marks a type that is not checked, so
					// its height may be anything.
					var measureHeight = section is PageHeader ? 0.9375f :
						(section is GroupHeader ? 0f :
							(section is Detail ? 0f :
								(section is GroupFooter ? 6.5f :
									(!isPageFooter ? -1f : 0.375f))));
					if (!measureHeight.Equals(-1f) && !measureHeight.Equals(section.Height))
					{
						return false;
					}
					if (!isPageFooter)
					{
						continue;
					}
					// A footer control reaching past 0.3125, e.g. top 0.25 with height 0.125,
					// would end below the shrunk footer, so the method gives up.
					if (!section.Controls.Cast<ARControl>().Any(control => control.Top + control.Height > 0.3125f))
					{
						continue;
					}
					return false;
				}
				// Reached only after every section passed the height and control checks above.
				report.Sections["PageFooter"].Height = 0.3125f;
				return true;
			}

			/// <summary>
			/// Collects fixed text boxes, each looked up by section, control name and formula, for
			/// four report definitions; invoice journal subreports are excluded.
			/// </summary>
			private void RemoveNonGarrirelContent()
			{
				var removeControls = new List<TextBox>();

				var licenseReportDefinitionGuidValue = _customLayout.LicenseReportDefinitionGuidValue;
				if (licenseReportDefinitionGuidValue.Equals(ReportDefinition.ClientGroupingsGuid))
				{
					AddToList(removeControls, "PageHeader", "PageHeader_Industry", "[Singular Term(Client:Industry Code)]");
					AddToList(removeControls, "Detail", "Detail_Industry", "[Client industry code(Client)]");
				}
				else if (licenseReportDefinitionGuidValue.Equals(ReportDefinition.InvoiceJournalGuid) && !_customLayout.IsSubReport)
				{
					AddToList(removeControls, "PageHeader", "PageHeader_ServiceTax2", "[Singular Term(Firm:Service Tax)]");
					AddToList(removeControls, "GroupHeader4A", "InvoiceServiceTax", "[Invoice service tax(Invoice)]");
					AddToList(removeControls, "GroupFooter3", "GroupFooter3_ServiceTax", "[Invoice service tax(Invoice)]");
					AddToList(removeControls, "GroupFooter2", "GroupFooter2_ServiceTax", "[Invoice service tax(Invoice)]");
					AddToList(removeControls, "GroupFooter1", "GroupFooter1_ServiceTax", "[Invoice service tax(Invoice)]");
					AddToList(removeControls, "ReportFooter", "ReportFooter_ServiceTax", "[Invoice service tax(Invoice)]");
				}
				else if (licenseReportDefinitionGuidValue.Equals(ReportDefinition.InvoiceReceiptsAnalysisGuid))
				{
					AddToList(removeControls, "PageHeader", "PageHeader_ServiceTax", "[Singular Term(Firm:Service Tax)]");
					AddToList(removeControls, "GroupHeader4", "Detail_ServiceTax", "[Billing Decision Collection service tax collected(Billing Decision Collection)]");
					AddToList(removeControls, "GroupFooter5", "EntryServiceTax", "[Billing Decision Collection service tax collected(Billing Decision Collection)]");
					AddToList(removeControls, "GroupFooter3", "GroupFooter3_ServiceTax", "[Billing Decision Collection service tax collected(Billing Decision Collection)]");
					AddToList(removeControls, "GroupFooter2", "GroupFooter2_ServiceTax", "[Billing Decision Collection service tax collected(Billing Decision Collection)]");
					AddToList(removeControls, "GroupFooter1", "GroupFooter1_ServiceTax", "[Billing Decision Collection service tax collected(Billing Decision Collection)]");
					AddToList(removeControls, "ReportFooter", "ReportFooter_ServiceTax", "[Billing Decision Collection service tax collected(Billing Decision Collection)]");
				}
				else if (licenseReportDefinitionGuidValue.Equals(ReportDefinition.PeriodReconciliationGuid))
				{
					AddToList(removeControls, "GroupFooter2", "GroupFooter2_BS_SrvcTaxText", "[Plural Term(Firm:Service Tax)]");
					AddToList(removeControls, "GroupFooter2", "GroupFooter2_BS_SrvcTaxAmt", "[Client WIP Service Tax(Client, Detail Line Date From(1), Detail Line Date To(1))]");
					AddToList(removeControls, "GroupFooter1", "GroupFooter1_BS_SrvcTaxText", "[Plural Term(Firm:Service Tax)]");
					AddToList(removeControls, "GroupFooter1", "GroupFooter1_BS_SrvcTaxAmt", "[Client WIP Service Tax(Client, Detail Line Date From(1), Detail Line Date To(1))]");
					AddToList(removeControls, "ReportFooter", "ReportFooter_BS_SrvcTaxText", "[Plural Term(Firm:Service Tax)]");
					AddToList(removeControls, "ReportFooter", "ReportFooter_BS_SrvcTaxAmt", "[Client WIP Service Tax(Client, Detail Line Date From(1), Detail Line Date To(1))]");
				}
				// Removal is all or nothing: if any lookup returned null, none of the listed
				// controls is removed.
				if (removeControls.Count > 0)
				{
					if (removeControls.All(textBox => textBox != null))
					{
						ValidateSelectedForDeletionAndRemoveControls(_customLayout, removeControls);
					}
				}
			}

			/// <summary>
			/// Adds the lookup result even when it is null, so the caller can detect a missing
			/// control.
			/// </summary>
			private void AddToList(List<TextBox> removeControls, string sectionName, string controlName, string formulaText)
			{
				removeControls.Add(_customLayout.GetTextBoxWithFormula(sectionName, controlName, formulaText));
			}

			/// <summary>
			/// Changes nothing. In designer and test runs it checks that the paper, after the
			/// switch to A4, reads the expected width and height, and throws otherwise.
			/// </summary>
			private static void AdjustPageSettingsForA4(DataDynamics.ActiveReports.PageSettings pageSettings)
			{
				if (IsInternalReportDesignerApplication || ReportGeneratorTester.IsTesting)
				{
					if (!pageSettings.PaperWidth.Equals(8.267716f))
					{
						throw new InvalidOperationException("PaperWidth != expected");
					}
					if (!pageSettings.PaperHeight.Equals(11.692914f))
					{
						throw new InvalidOperationException("PaperHeight != expected");
					}
				}
			}

			/// <summary>
			/// Maps one known difference to -0.25, checks it in designer runs against the value
			/// expected for the report kind, and returns the result through
			/// CustomReportLayout.FloatRound5.
			/// </summary>
			private static float VerifyPrintWidthAdjustment(float adjustPrintWidth, float expectedAdjustment, float verifyAdjustment)
			{
				if (adjustPrintWidth.Equals(expectedAdjustment))
				{
					adjustPrintWidth = -0.25f;
				}
				// ReSharper disable once CompareOfFloatsByEqualityOperator
				if (IsInternalReportDesignerApplication && adjustPrintWidth != verifyAdjustment)
				{
					throw new InvalidOperationException("adjustPrintWidth != verifyAdjustment");
				}
				return CustomReportLayout.FloatRound5(adjustPrintWidth);
			}

			/// <summary>
			/// Acts only in designer runs, throwing on the first mismatch in adjustment, left
			/// margin, right margin or the landscape width flag; in other runs it does nothing.
			/// </summary>
			private static void VerifyStandardReportAdjustMargins(Margins margins, float adjustMargins, float expectedAdjustment, float expectedLeft, float expectedRight, bool verifiedLandscapeSafePageWidth = true)
			{
				if (IsInternalReportDesignerApplication)
				{
					if (!adjustMargins.Equals(expectedAdjustment))
					{
						throw new InvalidOperationException("adjustMargins != expectedAdjustment");
					}
					if (!margins.Left.Equals(expectedLeft))
					{
						throw new InvalidOperationException("margins.Left != expectedLeft");
					}
					if (!margins.Right.Equals(expectedRight))
					{
						throw new InvalidOperationException("margins.Right != expectedRight");
					}
					if (!verifiedLandscapeSafePageWidth)
					{
						throw new InvalidOperationException("verifiedLandscapeSafePageWidth != true");
					}
				}
			}

			/// <summary>
			/// decreases report.PrintWidth and moves and narrows the controls so the layout fits the narrower paper
			/// </summary>
			private static void DecreasePrintWidth(CustomReportLayout customLayout, PageOrientation orientation, float adjustPrintWidth)
			{
				// Accepts only negative adjustments in portrait; any other call throws.
				if (orientation != PageOrientation.Portrait || adjustPrintWidth >= 0)
				{
					throw new InvalidOperationException();
				}
				// In designer runs the only allowed decrease is -0.25, and the checks below throw
				// on unexpected control moves or overlaps.
				var preventDecrease = IsInternalReportDesignerApplication;
				// ReSharper disable once CompareOfFloatsByEqualityOperator
				if (preventDecrease && adjustPrintWidth != -0.25f)
				{
					throw new InvalidOperationException("adjustPrintWidth != -0.25");
				}
				// Column boundaries are taken before and after narrowing, so GetColumnBoundaryInfo
				// can give each control its column's new left edge and its shift.
				var beforeColumnBoundaryList = customLayout.BuildDetailSectionColumnBoundaryList();
				customLayout.Report.PrintWidth += adjustPrintWidth;
				var afterColumnBoundaryList = customLayout.BuildDetailSectionColumnBoundaryList();

				var isRoutingSheet = customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.RoutingSheetGuid);
				var controlSizes = new Dictionary<string, Tuple<float, float>>();
				foreach (Section section in customLayout.Report.Sections)
				{
					var overlapChecks = new Dictionary<float, List<ARControl>>();
					foreach (ARControl control in section.Controls)
					{
						var key = control.SectionNameDotControlName();
						if (isRoutingSheet)
						{
							// For routing sheets, the first size seen per section.control key is
							// recorded, and a later control with the same key is skipped without
							// moving.
							if (controlSizes.ContainsKey(key))
							{
								continue;
							}
							controlSizes.Add(key, Tuple.Create(control.Left, control.Width));
						}

						var columnBoundary = GetColumnBoundaryInfo(section, control, adjustPrintWidth, beforeColumnBoundaryList, afterColumnBoundaryList);
						var columnLeft = columnBoundary.Item1;
						var adjustControlLeft = columnBoundary.Item2;
						// A negative overflow means the shifted control would start left of its
						// column, so the shift shrinks and the width narrows by the overflow. E.g.
						// left 2, shift -0.25 and column left 1.9 give an overflow of -0.15, a
						// shift of -0.1, and width 1 becomes 0.85.
						var leftOverflow = control.Left + adjustControlLeft - columnLeft;
						if (leftOverflow < 0f)
						{
							adjustControlLeft -= leftOverflow;
							if (preventDecrease)
							{
								if (!adjustControlLeft.Equals(0f) && columnLeft.Equals(0f))
								{
									// A control whose column starts at 0 must not move, except the
									// two listed report footer counts, which may move by exactly
									// -0.0625.
									if (!adjustControlLeft.Equals(-0.0625f) || key != "ReportFooter.ReportFooter_Count" && key != "ReportFooter.ReportFooter_ClientCount")
									{
										throw new InvalidOperationException("adjustControlLeft != 0");
									}
								}
								if (customLayout.GetReportControl(control).OutputFormatType != null)
								{
									throw new InvalidOperationException("OutputFormatType != null");
								}
							}
							var adjustedWidth = control.Width + leftOverflow;
							// This step never narrows a control below 0.6875. E.g. width 0.75 with
							// overflow -0.15 gives 0.6, so the width becomes 0.6875; a width
							// already under 0.6875 is kept.
							var belowMinimumWidth = adjustedWidth < 0.6875f;
							control.Width = belowMinimumWidth ? Math.Min(0.6875f, control.Width) : adjustedWidth;
							if (isRoutingSheet && belowMinimumWidth)
							{
								// When a routing sheet control hits the minimum, the overflow and
								// the recorded original sizes are passed on for its adjacent text
								// boxes.
								ShiftAndShrinkAdjacentTextBoxesForRoutingSheet(customLayout, control, controlSizes, leftOverflow);
							}
						}
						control.Left += adjustControlLeft;
						if (preventDecrease)
						{
							List<ARControl> lineControls;
							// Controls are grouped by their exact Top value, so only controls on
							// the same line are compared for overlap.
							if (!overlapChecks.TryGetValue(control.Top, out lineControls))
							{
								lineControls = new List<ARControl>();
								overlapChecks.Add(control.Top, lineControls);
							}
							lineControls.Add(control);
						}
					}
					if (preventDecrease)
					{
						// overlap checks for controls on the same line
						var groupLines = new List<string>
						                 {
						                 	"GroupHeader1",
						                 	"GroupHeader2",
						                 	"GroupHeader3",
						                 	"GroupFooter3",
						                 	"GroupFooter2",
						                 	"GroupFooter1"
						                 };
						var detailLines = new List<string> {"Detail"};
						var pageHeaderLines = new List<string> {"PageHeader"};
						var pageHeaderAndDetail = new List<string> {"PageHeader", "Detail"};
						// Staff is the one prefix that ControlNamesMatch maps to the Detail
						// section.
						var unusualOverlaps = new List<string> {"PageHeader", "Staff", "GroupFooter3", "GroupFooter2", "GroupFooter1", "ReportFooter"};
						foreach (var overlapList in overlapChecks.Values)
						{
							foreach (var testControl in overlapList)
							{
								var testControlRight = testControl.Left + testControl.Width;
								foreach (var testOtherControl in overlapList)
								{
									if (ReferenceEquals(testControl, testOtherControl))
									{
										continue;
									}
									// Two controls overlap when the other starts at or right of
									// this one's left edge and before its right edge. Only pairs
									// that fit a listed name pattern are allowed; any other pair
									// throws.
									if (testControl.Left <= testOtherControl.Left && testOtherControl.Left < testControlRight)
									{
										var firstName = testControl.SectionNameDotControlName();
										var secondName = testOtherControl.SectionNameDotControlName();
										if (!ControlNamesMatch(firstName, secondName, "_DescOnly", "_Desc", groupLines) && !ControlNamesMatch(firstName, secondName, "_DescOnly", "_ID", groupLines, true) && !ControlNamesMatch(firstName, secondName, "_RateDesc", "_Rate", detailLines, true)
										    && !ControlNamesMatch(firstName, secondName, "_BlankSpacer", "_Line3", pageHeaderLines, true) && !ControlNamesMatch(firstName, secondName, "_PastDue", "_Date", pageHeaderAndDetail, true) && !ControlNamesMatch(firstName, secondName, "_PastDue2", "_Date", pageHeaderAndDetail, true) && !ControlNamesMatch(firstName, secondName, "_NonBill", "_Admin_SM", unusualOverlaps, false)
										    && !ControlNamesMatch(firstName, secondName, "_Nonbill", "_Admin_SM", unusualOverlaps, false) && !ControlNamesMatch(firstName, secondName, "_Admin", "_Comp_SM", unusualOverlaps, false) && !ControlNamesMatch(firstName, secondName, "_Total", "_Net_SM", unusualOverlaps, false) && !ControlNamesMatch(firstName, secondName, "_NonBill_SM", "_NonBill", unusualOverlaps, false) && !ControlNamesMatch(firstName, secondName, "_Nonbill_SM", "_Nonbill", unusualOverlaps, false) && !ControlNamesMatch(firstName, secondName, "_Total_SM", "_Admin", unusualOverlaps, false)
										    && !ControlNamesMatch(firstName, secondName, "_Net_SM", "_Total", unusualOverlaps, false))
										{
											throw new InvalidOperationException("overlapping != known");
										}
									}
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// True when the two section.control names fit the pattern for some prefix, where the
			/// prefix serves as both section and name start, except Staff, which is looked up in
			/// Detail. E.g. prefix GroupHeader1 with _DescOnly and _Desc matches
			/// GroupHeader1.GroupHeader1_DescOnly as nameA and GroupHeader1.GroupHeader1_Desc as
			/// nameB; checkReverse also accepts them swapped.
			/// </summary>
			private static bool ControlNamesMatch(string nameA, string nameB, string suffixA, string suffixB, List<string> prefixList, bool checkReverse = false)
			{
				foreach (var prefixName in prefixList)
				{
					var sectionName = prefixName == "Staff" ? "Detail" : prefixName;
					var controlNameA = sectionName + "." + prefixName + suffixA;
					var controlNameB = sectionName + "." + prefixName + suffixB;
					if (nameA == controlNameA && nameB == controlNameB || checkReverse && nameA == controlNameB && nameB == controlNameA)
					{
						return true;
					}
				}
				return false;
			}
		}
	}
}
