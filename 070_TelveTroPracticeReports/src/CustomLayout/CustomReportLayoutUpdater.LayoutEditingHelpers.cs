/*
 * Upgrades the instance's `_customLayout` report layout in place. It rewrites text-box formulas,
 * which live in each `TextBox.Tag` and are replaced through `FormulaEngine`, and it swaps text
 * resources, resizes boxes, and adds, renames or removes controls and sections. It also edits
 * source-data filters and sort formulas, and strips project grouping from invoices, renumbering
 * the remaining groups. Each control lives twice: a `ReportControl` wrapper in
 * `ReportSection.Controls` and the ActiveReports control in `Section.Controls`. The add, remove
 * and rename helpers change both so the two lists stay in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.Security;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;
using JetBrains.Annotations;
using StringOrdinal = TelveTro.Common.StringOrdinal;

namespace TelveTro.Practice.Reports.CustomLayout
{
	internal partial class CustomReportLayoutUpdater
	{
		/// <summary>
		/// A section name that isn't found is ignored. With `exactly` set, only text boxes whose
		/// whole formula equals `oldText` are rewritten. Otherwise every text box with a
		/// conventional formula gets a case-insensitive substring replacement. Controls that are
		/// not text boxes are skipped in both branches.
		/// </summary>
		private void ReplaceFormulaInSection(string sectionName, bool exactly, string oldText, string newText)
		{
			ReportSection reportSection = _customLayout.Sections[sectionName];
			if (reportSection != null)
			{
				foreach (ReportControl reportControl in reportSection.Controls)
				{
					if (exactly)
					{
						ReplaceFormulaExactly(reportControl, oldText, newText);
					}
					else if (reportControl.ControlType == ReportControlType.TextBox)
					{
						ReplaceFormulaAbbreviateText((TextBox) reportControl.Control, oldText, newText);
					}
				}
			}
		}

		/// <summary>
		/// The box is left untouched unless its formula is conventional and the replacement really
		/// changed it. The whole old formula is handed on as the text to replace, so the sync step
		/// sees the full before and after strings.
		/// </summary>
		private void ReplaceFormulaAbbreviateText(TextBox textBox, string oldText, string newText)
		{
			var formulaText = (string)textBox.Tag;
			if (!CustomFormula.ContainsConventionalFormula(formulaText))
			{
				return;
			}

			var formulaTextReplaced = StringTools.ReplaceIgnoreCase(formulaText, oldText, newText);
			if (formulaTextReplaced == formulaText)
			{
				return;
			}

			SetFormulaAndSyncText(textBox, formulaText, formulaTextReplaced);
		}

		/// <summary>
		/// Acts only when `MatchesCriteria` holds: the box exists, its whole formula equals
		/// `oldText`, it is at least `minimumWidth` wide, and its font is Tahoma at `fontSize`. The
		/// width then changes by `adjustWidthFactor` steps of 0.0625, so a factor of 2 adds 0.125.
		/// Alignment is set only when one is passed.
		/// </summary>
		private void ReplaceFormulaExactly(string sectionName, string controlName, string oldText, string newText, float minimumWidth, float fontSize = 8, int adjustWidthFactor = 0, TextAlignment? alignment = null)
		{
			TextBox textBox = _customLayout.GetTextBox(sectionName, controlName);
			if (MatchesCriteria(textBox, oldText, minimumWidth, fontSize))
			{
				SetFormulaAndCoordinates(textBox, oldText, newText, adjustWidthFactor);
				if (alignment.HasValue)
				{
					textBox.Alignment = alignment.Value;
				}
			}
		}

		/// <summary>
		/// Looks up the box by section and control name and does nothing when no such text box
		/// exists.
		/// </summary>
		private void ReplaceFormulaExactly(string sectionName, string controlName, string oldText, string newText)
		{
			TextBox textBox = _customLayout.GetTextBox(sectionName, controlName);
			if (textBox != null)
			{
				ReplaceFormulaExactly(textBox, oldText, newText);
			}
		}

		/// <summary>
		/// Non-text-box controls are ignored, so this can run over every control in a section.
		/// </summary>
		private void ReplaceFormulaExactly(ReportControl reportControl, string oldText, string newText)
		{
			if (reportControl.ControlType == ReportControlType.TextBox)
			{
				var textBox = (TextBox)reportControl.Control;
				ReplaceFormulaExactly(textBox, oldText, newText);
			}
		}

		/// <summary>
		/// The string comparison is ordinal and case-sensitive, so the box changes only when its
		/// entire formula is exactly `oldText`. The bool result lets callers run follow-up edits
		/// only on boxes that really changed.
		/// </summary>
		private bool ReplaceFormulaExactly([NotNull] TextBox textBox, [NotNull] string oldText, [NotNull] string newText)
		{
			var formulaText = (string) textBox.Tag;
			if (formulaText != oldText)
			{
				return false;
			}
			SetFormulaAndSyncText(textBox, oldText, newText);
			return true;
		}

		/// <summary>
		/// The old resource is first resolved to its layout string, and that string is what the
		/// box's formula must equal. On a match, the wrapper is pointed at the new resource name
		/// and the formula text is synced to the new resource's string.
		/// </summary>
		private void ReplaceTextResource([NotNull] string sectionName, [NotNull] string controlName, [NotNull] string oldTextResource, [CanBeNull] string newTextResource, float minimumWidth, float fontSize = 8, Tuple<float, float> leftWidth = null)
		{
			TextBox textBox = _customLayout.GetTextBox(sectionName, controlName);
			string oldText = GetLayoutStringResource(oldTextResource);
			if (MatchesCriteria(textBox, oldText, minimumWidth, fontSize))
			{
				_customLayout.GetReportControl(textBox).TextResource = newTextResource;
				SetFormulaAndSyncText(textBox, oldText, GetLayoutStringResource(newTextResource));
				if (leftWidth != null)
				{
					// special case where the 'Date of Report' textbox changed from a center aligned to a left aligned
					if (textBox.Alignment == TextAlignment.Center && textBox.Left.Equals(leftWidth.Item1) && textBox.Top.Equals(1f) && textBox.Width.Equals(leftWidth.Item2) && textBox.Height.Equals(0.1875f))
					{
						// `leftWidth` carries the left and width the box must have exactly,
						// together with a top of 1 and a height of 0.1875. The `float.Equals`
						// checks are exact, so a box moved even slightly stays centered.
						textBox.Alignment = TextAlignment.Left;
					}
				}
			}
		}

		/// <summary>
		/// Returns false on a null box, a formula other than `formulaText`, a width below
		/// `minimumWidth`, a font other than Tahoma, or a different size. With `adjustToMultiLine`
		/// set, it also requires top vertical alignment, zero padding, and a height of at most
		/// 0.375 for 10pt or 0.325 otherwise. A box already converted by `SetFormulaAndCoordinates`
		/// has bottom alignment, so it won't match again.
		/// </summary>
		private static bool MatchesCriteria([CanBeNull] TextBox textBox, [NotNull] string formulaText, float minimumWidth, float fontSize = 8, bool adjustToMultiLine = false)
		{
			if (textBox == null || (string) textBox.Tag != formulaText || textBox.Width < minimumWidth || textBox.Font.Name != "Tahoma" || !textBox.Font.Size.Equals(fontSize))
			{
				return false;
			}

			if (!adjustToMultiLine)
			{
				return true;
			}

			float expectedTextBoxHeight = fontSize.Equals(10f) ? 0.375f : 0.325f;
			return textBox.VerticalAlignment == VerticalTextAlignment.Top && textBox.Padding.All == 0 && textBox.Height <= expectedTextBoxHeight;
		}

		/// <summary>
		/// A null `newText` keeps the formula and only the geometry changes.
		/// </summary>
		private void SetFormulaAndCoordinates([NotNull] TextBox textBox, [NotNull] string oldText, [CanBeNull] string newText, int adjustWidthFactor, bool adjustToMultiLine = false)
		{
			if (newText != null)
			{
				SetFormulaAndSyncText(textBox, oldText, newText);
			}
			if (adjustWidthFactor != 0)
			{
				// The growth is `adjustWidthFactor` × 0.0625, rounded by `FloatRound4`, and a
				// negative factor shrinks the box.
				float addToWidth = CustomReportLayout.FloatRound4(adjustWidthFactor * 0.0625f);
				// Right-aligned boxes move left by the same amount so their right edge stays put.
				// With a factor of 3, a box at Left 5 and Width 1 becomes Left 4.8125 and Width
				// 1.1875, and its right edge is still 6.
				if (textBox.Alignment == TextAlignment.Right)
				{
					textBox.Left -= addToWidth;
				}
				textBox.Width += addToWidth;
			}
			if (adjustToMultiLine)
			{
				float fontSize = textBox.Font.Size;
				int fontSizePaddingHeight = fontSize.Equals(10f) ? 0 : 2;
				float multiLineHeight = fontSize.Equals(10f) ? 0.375f : 0.325f;
				// The new top is worked out from the old height before the height is replaced,
				// which keeps the bottom edge fixed. For 8pt at Top 1 and Height 0.1875, the new
				// top is 1.1875 − 0.325 = 0.8625.
				float multiLineTop = CustomReportLayout.FloatRound4(textBox.Top + textBox.Height - multiLineHeight);
				textBox.VerticalAlignment = VerticalTextAlignment.Bottom;
				textBox.Padding = new PaddingEx(0, 0, 0, fontSizePaddingHeight); // @ 0, 0, 0, n - increase the bottom padding to provide a visible blank row below a multi-line textbox
				textBox.Height = multiLineHeight;
				textBox.Top = multiLineTop;
			}
		}

		/// <summary>
		/// Replaces whatever formula the box currently has, since its own `Tag` is passed as the
		/// old text. The text resource is cleared afterwards, so the box is then driven by the
		/// formula alone.
		/// </summary>
		private void SetFormulaForTextBoxWithResource(string sectionName, string controlName, [NotNull] string textResource, [NotNull] string newText)
		{
			TextBox textBox = _customLayout.GetTextBoxWithResource(sectionName, controlName, textResource);
			if (textBox != null)
			{
				SetFormulaAndSyncText(textBox, (string) textBox.Tag, newText);
				_customLayout.GetReportControl(textBox).TextResource = null;
			}
		}

		/// <summary>
		/// Every formula rewrite in the instance methods goes through here so the shared
		/// `FormulaEngine` is always used.
		/// </summary>
		private void SetFormulaAndSyncText([NotNull] TextBox textBox, [NotNull] string oldText, [NotNull] string newText)
		{
			textBox.SetFormulaAndSyncText(oldText, newText, FormulaEngine);
		}

		/// <summary>
		/// Acts only on a visible text box with an empty `PrintWhen` whose formula exactly equals
		/// `oldFormula`. It then adds a second box over the same area carrying the overlap formula,
		/// output format and print-when.
		/// </summary>
		private void MoveIncompatibleDataTypeIntoOverlappingTextBox(string sectionName, string controlName, string overlapName, string oldFormula, string newFormula, string newPrintWhen, string newOutputFormat, string overlapFormula, string overlapPrintWhen, string overlapOutputFormat)
		{
			ValidateUse(_customLayout, "2014.1.0.21", "MoveIncompatibleDataTypeIntoOverlappingTextBox", "LayoutUpdate_2014_1_0_22");
			ReportSection reportSection = _customLayout.Sections[sectionName];
			ReportControl reportControl = reportSection?.Controls[controlName];
			if (reportControl != null && reportControl.ControlType == ReportControlType.TextBox &&
				reportControl.PrintWhen.Length == 0 && reportControl.Control.Visible)
			{
				var textBox = (TextBox)reportControl.Control;
				if (ReplaceFormulaExactly(textBox, oldFormula, newFormula))
				{
					// The box's own output format wins over `newOutputFormat` when it has one. It
					// is read here because the next line overwrites it.
					newOutputFormat = string.IsNullOrEmpty(textBox.OutputFormat) ? newOutputFormat : textBox.OutputFormat;
					// The overlap values are put on the original box and wrapper only for the
					// moment, because the copying `AddTextControl` clones output format and
					// `PrintWhen` from them. They are replaced with the new values right after the
					// clone is made.
					textBox.OutputFormat = overlapOutputFormat;
					reportControl.PrintWhen = overlapPrintWhen;
					AddTextControl(reportSection, overlapName, reportControl, textBox, textBox.Left, textBox.Width, overlapFormula, string.Empty);
					textBox.OutputFormat = newOutputFormat;
					reportControl.PrintWhen = newPrintWhen;
				}
			}
		}

		/// <summary>
		/// Fills the formula and print-when templates with `rowVariableParameter` through
		/// `StringFormatter.Format`. Output formats are passed through unformatted. The box's
		/// current formula is used as the old formula, so the exact-match step compares against
		/// what the box really holds.
		/// </summary>
		private void MoveIncompatibleDataTypeIntoOverlappingTextBox(TextBox textBox, string rowVariableParameter, string overlapName, string newFormula, string newPrintWhen, string newOutputFormat, string overlapFormula, string overlapPrintWhen, string overlapOutputFormat)
		{
			string textBoxFormula = (string) textBox.Tag;
			newFormula = StringFormatter.Format(newFormula, rowVariableParameter);
			newPrintWhen = StringFormatter.Format(newPrintWhen, rowVariableParameter);
			overlapFormula = StringFormatter.Format(overlapFormula, rowVariableParameter);
			overlapPrintWhen = StringFormatter.Format(overlapPrintWhen, rowVariableParameter);
			MoveIncompatibleDataTypeIntoOverlappingTextBox(textBox.SectionName(), textBox.Name, overlapName, textBoxFormula, newFormula, newPrintWhen, newOutputFormat, overlapFormula, overlapPrintWhen, overlapOutputFormat);
		}

		private static bool IsReportLayout(CustomReportLayout customReportLayout)
		{
			return ReportDefinition.IsReportLayout(customReportLayout.ReportType);
		}

		private static bool IsMailingLayout(CustomReportLayout customReportLayout)
		{
			return ReportDefinition.IsMailingLayout(customReportLayout.ReportType);
		}

		private static bool IsInvoiceLayout(CustomReportLayout customReportLayout)
		{
			return customReportLayout.ReportType == ReportType.Invoice;
		}

		/// <summary>
		/// True for invoice layouts whose source data's primary table is `Ledger_Entry`.
		/// </summary>
		private static bool IsInvoiceARLedgerSubReport(CustomReportLayout customReportLayout)
		{
			return IsInvoiceLayout(customReportLayout) &&
			       customReportLayout.SourceData.PrimaryTable == "Ledger_Entry";
		}

		private static bool IsInvoiceARRecapSubReport(CustomReportLayout customReportLayout)
		{
			return IsInvoiceClientSubReport(customReportLayout, "Recap");
		}

		private static bool IsInvoiceARAgingSubReport(CustomReportLayout customReportLayout)
		{
			return IsInvoiceClientSubReport(customReportLayout, "Aging");
		}

		/// <summary>
		/// The prefixes are matched with `StartsWith`, so a control named with "ARAging" satisfies
		/// this check but not the "Aging" one.
		/// </summary>
		private static bool IsInvoiceARAgingSubReport_OLD(CustomReportLayout customReportLayout)
		{
			return IsInvoiceClientSubReport(customReportLayout, "ARAging");
		}

		/// <summary>
		/// Requires an invoice layout, the `Client` primary table, and at least one Detail control
		/// whose name starts ordinally with `startsWith`.
		/// </summary>
		private static bool IsInvoiceClientSubReport(CustomReportLayout customReportLayout, string startsWith)
		{
			return IsInvoiceLayout(customReportLayout) &&
			       customReportLayout.SourceData.PrimaryTable == "Client" &&
			       customReportLayout.Sections["Detail"].Controls.Cast<ReportControl>().Any(reportControl => StringOrdinal.StartsWith(reportControl.Name, startsWith));
		}

		private static bool IsInvoiceOrStatement(CustomReportLayout customReportLayout)
		{
			return ReportDefinition.IsInvoiceOrStatement(customReportLayout.ReportType);
		}

		/// <summary>
		/// Walks group levels 2 to `GroupByCount`; level 1 is the main invoice and has no
		/// `PredefinedReportGroup`, so level n maps to index n − 1. Groups keyed on the project
		/// formula lose their header and footer, and later groups are renumbered down into the
		/// gaps. For example, with a count of 4 and group 2 being the project group, groups 3 and 4
		/// become 2 and 3. Returns whether anything changed.
		/// </summary>
		private static bool HandledInvoiceProjectManagementLicensing(CustomReportLayout invoice)
		{
			// The group records are gathered first and removed only after the loop, because the
			// loop indexes `PredefinedReportGroups` by the original group numbers.
			ArrayList legacyProjectGroupsToRemove = new ArrayList();
			bool layoutChanged = false;
			int oldGroupbyCount = invoice.Options.GroupByCount;
			// `newGroupNumber` is the next compacted level to hand out. It moves ahead only for
			// groups that are kept.
			int newGroupNumber = 2; // initialize with the first value of GroupNumber for PredefinedReportGroups

			for (int groupNumber = 2; groupNumber <= oldGroupbyCount; groupNumber++)
			{
				ReportSection groupHeader = invoice.GetInvoiceGroupHeaderSection(groupNumber);
				ReportSection groupFooter = invoice.GetInvoiceGroupFooterSection(groupNumber);
				if (groupHeader.Formula == "[Key(Sheet Entry Project(Billing Decision Sheet Entry(Billing Decision)))]")
				{
					legacyProjectGroupsToRemove.Add(invoice.Options.PredefinedReportGroups[groupNumber - 1]); // GroupLevel 1 doesn't have a PredefinedReportGroup record
					invoice.RemoveSection(groupHeader);
					invoice.RemoveSection(groupFooter);
					layoutChanged = true;
				}
				else
				{
					// Renumbering only happens once at least one group has been dropped, because
					// only then does the old number run ahead of the new one.
					if (groupNumber > newGroupNumber)
					{
						// layout has changed already and we are no longer aligned
						// update all the legacy section and control formulas that reference the group
						UpdateInvoiceSectionForRemovedGroups(groupHeader, newGroupNumber, groupNumber);
						UpdateInvoiceSectionForRemovedGroups(groupFooter, newGroupNumber, groupNumber);
					}
					newGroupNumber++;
				}
			}

			if (layoutChanged)
			{
				for (int i = 0; i < legacyProjectGroupsToRemove.Count; i++)
				{
					invoice.Options.PredefinedReportGroups.Remove(legacyProjectGroupsToRemove[i] as PredefinedReportGroup);
				}

				// update the GroupByCount to the PredefinedReportGroups.Count instead of modifying with calculations based on the Project sections removed from the layout
				invoice.Options.GroupByCount = invoice.Options.PredefinedReportGroups.Count;
				// After removal, the record at index level − 1 is the one now holding that level.
				// Its sort text is trimmed using its previous `GroupLevel` before the new level is
				// stored.
				for (int newPredefinedGroupLevel = 2; newPredefinedGroupLevel <= invoice.Options.GroupByCount; newPredefinedGroupLevel++)
				{
					PredefinedReportGroup predefinedReportGroup = invoice.Options.PredefinedReportGroups[newPredefinedGroupLevel - 1]; // group 1 isn't included because it is the Main Invoice
					predefinedReportGroup.SortOn = UpdateInvoiceSortForRemovedGroups(predefinedReportGroup.SortOn, newPredefinedGroupLevel, predefinedReportGroup.GroupLevel);
					predefinedReportGroup.GroupLevel = newPredefinedGroupLevel;
				}
			}

			// remove Project textboxes from the Detail section
			ReportSection detailSection = invoice.Sections["Detail"];
			// The loop runs backwards so that removing a control doesn't shift an unvisited one
			// into the current index.
			for (int controlIndex = detailSection.Controls.Count - 1; controlIndex >= 0; controlIndex--)
			{
				ReportControl reportControl = detailSection.Controls[controlIndex];
				if (reportControl.ControlType == ReportControlType.TextBox && reportControl.WizardTag == "Project")
				{
					RemoveControl(detailSection, reportControl);
					layoutChanged = true;
				}
			}

			if (layoutChanged)
			{
				// This is the last level handed out. If no group was removed and the old count was
				// 2 or more, it equals the old count, so no group keys are stripped.
				int newGroupLevel = newGroupNumber - 1;
				UpdateInvoiceSectionForRemovedGroups(detailSection, newGroupLevel, oldGroupbyCount);
				invoice.SourceData.AdditionalSorts = UpdateInvoiceSortForRemovedGroups(invoice.SourceData.AdditionalSorts, newGroupLevel, oldGroupbyCount);
			}

			return layoutChanged;
		}

		/// <summary>
		/// Only group headers and footers are renamed, to `Group{n}Header` or `Group{n}Footer`;
		/// other sections such as Detail keep their name. The keys for levels new + 1 through old
		/// are built as one run and removed together. New 2 and old 4 give ", Group Key(3), Group
		/// Key(4)".
		/// </summary>
		private static void UpdateInvoiceSectionForRemovedGroups(ReportSection reportSection, int newGroupNumber, int oldGroupNumber)
		{
			string type = reportSection.Section.Type == SectionType.GroupHeader ? "Header" : reportSection.Section.Type == SectionType.GroupFooter ? "Footer" : string.Empty;
			if (type.Length > 0)
			{
				RenameSection(reportSection, InvariantCulture.Format("Group{0}{1}", newGroupNumber, type));
			}
			if (reportSection.Controls.Count > 0)
			{
				var groupKey = new StringBuilder();
				for (int i = newGroupNumber + 1; i <= oldGroupNumber; i++)
				{
					AppendGroupKey(groupKey, i);
				}
				UpdateInvoiceControlsForRemovedGroups(reportSection, new List<string>{groupKey.ToString()}, true);
			}
		}

		/// <summary>
		/// Group keys are stripped only from legacy compose-description formulas. `ReplaceFormula`
		/// further limits this to conventional formulas.
		/// </summary>
		private static void UpdateInvoiceControlsForRemovedGroups(ReportSection reportSection, List<string> groupKeys, bool updateSummaryGroup)
		{
			foreach (ReportControl reportControl in reportSection.Controls)
			{
				if (reportControl.ControlType == ReportControlType.TextBox)
				{
					var textBox = (TextBox)reportControl.Control;
					if (ComposeDescriptionVariable.IsLegacyComposeDescription((string)textBox.Tag))
					{
						foreach (string groupKey in groupKeys)
						{
							ReplaceFormula(textBox, groupKey, string.Empty);
						}
					}

					if (updateSummaryGroup && !string.IsNullOrEmpty(textBox.SummaryGroup) &&
						(reportSection.Section.Type == SectionType.GroupHeader || reportSection.Section.Type == SectionType.GroupFooter))
					{
						// Summaries in a group section are pointed at the group header's current
						// name so they follow the rename above.
						textBox.SummaryGroup = reportSection.Section.Type == SectionType.GroupFooter ? reportSection.Name.Replace("Footer", "Header") : reportSection.Name;
					}
				}
			}
		}

		/// <summary>
		/// Changes nothing unless the sort is a legacy compose sort and the level really dropped.
		/// The stripped text must appear as the exact consecutive run built here.
		/// </summary>
		private static string UpdateInvoiceSortForRemovedGroups(string sortFormula, int newGroupNumber, int oldGroupNumber)
		{
			if (ComposeDescriptionVariable.IsLegacyComposeSort(sortFormula) && newGroupNumber < oldGroupNumber)
			{
				var groupKey = new StringBuilder();
				for (int i = newGroupNumber + 1; i <= oldGroupNumber; i++)
				{
					AppendGroupKey(groupKey, i);
				}

				sortFormula = sortFormula.Replace(groupKey.ToString(), string.Empty);
			}

			return sortFormula;
		}

		/// <summary>
		/// Uses the invariant culture so the number is written the same everywhere. An `i` of 3
		/// appends ", Group Key(3)".
		/// </summary>
		private static void AppendGroupKey(StringBuilder sb, int i)
		{
			InvariantCulture.AppendFormat(sb, ", Group Key({0})", i);
		}

		private static void AddFilterBasePair(CustomReportLayout customReportLayout, string originalVariable, string actualVariable)
		{
			customReportLayout.SourceData.FilterBasePairs.Add(originalVariable, actualVariable);
		}

		/// <summary>
		/// `string.Replace` is ordinal and case-sensitive and replaces every occurrence.
		/// </summary>
		private static void ReplaceSourceDataFilterFieldName(SourceDataFilter sourceDataFilter, string oldText, string newText)
		{
			sourceDataFilter.FieldName = sourceDataFilter.FieldName.Replace(oldText, newText);
		}

		private static void ReplaceSourceDataFilterFieldValue(SourceDataFilter sourceDataFilter, string oldText, string newText)
		{
			sourceDataFilter.FieldValue = sourceDataFilter.FieldValue.Replace(oldText, newText);
		}

		/// <summary>
		/// Only the first filter whose value matches is changed.
		/// </summary>
		private static void ReplaceSourceDataFilterFieldValueExactly(SourceDataFiltersCollection sourceDataFilters, string oldText, string newText)
		{
			foreach (SourceDataFilter sourceDataFilter in sourceDataFilters)
			{
				if (sourceDataFilter.FieldValue == oldText)
				{
					sourceDataFilter.FieldValue = newText;
					return;
				}
			}
		}

		/// <summary>
		/// Renames only the first filter with that field name.
		/// </summary>
		private static void RenameSourceDataFilter(SourceDataFiltersCollection sourceDataFilters, string oldFieldName, string newFieldName)
		{
			foreach (SourceDataFilter sourceDataFilter in sourceDataFilters)
			{
				if (sourceDataFilter.FieldName == oldFieldName)
				{
					sourceDataFilter.FieldName = newFieldName;
					return;
				}
			}
		}

		/// <summary>
		/// Returning right after the removal means the loop never continues over the collection it
		/// just changed.
		/// </summary>
		private static void RemoveSourceDataFilter(SourceDataFiltersCollection sourceDataFilters, string fieldName)
		{
			foreach (SourceDataFilter sourceDataFilter in sourceDataFilters)
			{
				if (sourceDataFilter.FieldName == fieldName)
				{
					sourceDataFilters.Remove(sourceDataFilter);
					return;
				}
			}
		}

		private static void ReplacePredefinedReportGroupSortOn(PredefinedReportGroup predefinedReportGroup, string oldText, string newText)
		{
			predefinedReportGroup.SortOn = predefinedReportGroup.SortOn.Replace(oldText, newText);
		}

		/// <summary>
		/// Setting both ends to the same y keeps the line horizontal at `top`.
		/// </summary>
		private static void SetLineTop(Line line, float top)
		{
			line.Y1 = line.Y2 = top;
		}

		/// <summary>
		/// Height 0 and weight 1 give a plain horizontal rule. This overload tags the wrapper with
		/// a wizard tag, while the next one sets a required option and a color instead.
		/// </summary>
		private static void AddLineControl(ReportSection reportSection, string controlName, string controlWizardTag, float left, float width, float top)
		{
			var line = new Line
			{
				Name = controlName,
				LineWeight = 1f,
				Left = left, Width = width, Top = top, Height = 0
			};
			AddReportControl(reportSection, line).WizardTag = controlWizardTag;
		}

		private static void AddLineControl(ReportSection reportSection, string controlName, string requiredOption, Color lineColor, float lineWeight, float left, float width, float top)
		{
			var line = new Line
			{
				Name = controlName,
				LineColor = lineColor,
				LineWeight = lineWeight,
				Left = left, Width = width, Top = top, Height = 0
			};
			AddReportControl(reportSection, line).RequiredOption = requiredOption;
		}

		/// <summary>
		/// `extraOption` picks one extra: "Center" centers the text and "CanShrink" lets the box
		/// shrink. Any other value, or null, gives a left-aligned box that can't shrink. The
		/// formula goes through `FormulaEngine`, and the required option is stored on the new
		/// wrapper.
		/// </summary>
		internal void AddTextControl(ReportSection reportSection, string controlName, string requiredOption, string fontName, float fontSize, float left, float width, float top, float height, string formulaText, string extraOption = null)
		{
			TextBox textBox = ReportUtility.CreateTextBox();
			textBox.Name = controlName;
			textBox.Font = new Font(fontName, fontSize);
			textBox.ForeColor = Color.Black;
			textBox.Alignment = extraOption == "Center" ? TextAlignment.Center : TextAlignment.Left;
			textBox.CanShrink = extraOption == "CanShrink";
			textBox.Left = left;
			textBox.Width = width;
			textBox.Top = top;
			textBox.Height = height;
			textBox.SetFormula(formulaText, FormulaEngine);
			AddReportControl(reportSection, textBox).RequiredOption = requiredOption;
		}

		/// <summary>
		/// Builds a box with the copied font, then finds the new wrapper again by `controlName` and
		/// copies the rest from `copyTextBox`. The copied alignment replaces the left alignment the
		/// basic overload sets.
		/// </summary>
		internal void AddTextControl(ReportSection reportSection, string controlName, ReportControl copyControl, string requiredOption, TextBox copyTextBox,
			float left, float width, float top, float height, bool forceCanShrink, string formulaText)
		{
			AddTextControl(reportSection, controlName, requiredOption, copyTextBox.Font.Name, copyTextBox.Font.Size, left, width, top, height, formulaText);

			ReportControl reportControl = reportSection.Controls[controlName];
			var textBox = (TextBox)reportControl.Control;
			textBox.Alignment = copyTextBox.Alignment;
			textBox.CanGrow = copyTextBox.CanGrow;
			// `forceCanShrink` can only turn shrinking on, never off.
			textBox.CanShrink = copyTextBox.CanShrink | forceCanShrink;
			textBox.OutputFormat = copyTextBox.OutputFormat;
			textBox.Visible = copyTextBox.Visible;
			textBox.CopySummaryProperties(copyTextBox);

			// Output format type, drill-down and `PrintWhen` are copied only when a source wrapper
			// is given.
			if (copyControl != null)
			{
				reportControl.OutputFormatType = copyControl.OutputFormatType;
				reportControl.DrillDownType = copyControl.DrillDownType;
				reportControl.PrintWhen = copyControl.PrintWhen;
			}
		}

		/// <summary>
		/// The new box takes the copied box's top and height and is never forced to shrink.
		/// </summary>
		private void AddTextControl(ReportSection reportSection, string controlName, ReportControl copyControl, TextBox copyTextBox,
			float left, float width, string formulaText, string requiredOption = "")
		{
			AddTextControl(reportSection, controlName, copyControl, requiredOption, copyTextBox, left, width, copyTextBox.Top,
				copyTextBox.Height, false, formulaText);
		}

		/// <summary>
		/// The chart string is split on '_' and '.' and its second token becomes the name suffix,
		/// so "Chart_3.xml" yields "ChartControl_3". The string therefore needs at least one of
		/// those separators.
		/// </summary>
		private static void AddChartControl(ReportSection reportSection, string chart, float left, float width, float top, float height)
		{
			ChartControl myChart = CustomChartControl.DeserializeToEnglish(chart);
			string index = chart.Split('_', '.')[1];
			myChart.Name = "ChartControl_" + index;
			myChart.Left = left;
			myChart.Width = width;
			myChart.Top = top;
			myChart.Height = height;
			AddReportControl(reportSection, myChart).RequiredOption = "PrintCharts";
		}

		/// <summary>
		/// Adds the control to both the ActiveReports section and the wrapper list. The wrapper is
		/// returned so the caller can set its tag or required option.
		/// </summary>
		private static ReportControl AddReportControl(ReportSection reportSection, ARControl arControl)
		{
			var reportControl = new ReportControl{Control = arControl};
			reportSection.Section.Controls.Add(arControl);
			reportSection.Controls.Add(reportControl);
			return reportControl;
		}

		/// <summary>
		/// `top` is passed by reference and moves down past the new control. With top 1, spacing
		/// 0.2 and `prependSpace` set, the control sits at 1.2 and `top` comes back as 1.4.
		/// </summary>
		private void AddCoverSheetTextControl(ReportSection reportHeader, CustomReportOption customOption,
			bool prependSpace, float verticalSpacing, float left, float width, ref float top, float height, bool isOldversion = false)
		{
			string optionName = customOption.OptionName;
			string optionFormula = customOption.OptionFormula;
			if (isOldversion)
			{
				ValidateUse(_customLayout, "2011.1.0.10", "AddCoverSheetTextControl", "LayoutUpdate_2011_1_0_11");
				// Each occurrence of the option name in the formula becomes the quoted name
				// followed by an empty-string argument.
				optionFormula = optionFormula.Replace(optionName, StringFormatter.Format("\"{0}\", \"\"", optionName));
			}

			top += prependSpace ? verticalSpacing : 0;
			AddTextControl(reportHeader, string.Concat("CoverSheet_", optionName), "PrintCoverSheet", "Tahoma", 10, left, width, top, height, optionFormula, "CanShrink");
			top += verticalSpacing;
		}

		/// <summary>
		/// Renames both the wrapper and the ActiveReports section so later lookups by name find
		/// either one.
		/// </summary>
		private static void RenameSection(ReportSection reportSection, string newName)
		{
			reportSection.Name = newName;
			reportSection.Section.Name = newName;
		}

		/// <summary>
		/// A missing control is ignored. The inner control is renamed only when one is attached.
		/// </summary>
		private static void RenameControl(ReportSection reportSection, string oldName, string newName)
		{
			ReportControl reportControl = reportSection.Controls[oldName];
			if (reportControl != null)
			{
				reportControl.Name = newName;
				if (reportControl.Control != null)
				{
					reportControl.Control.Name = newName;
				}
			}
		}

		/// <summary>
		/// Renames the control only if it also carries `wizardTag`, and stops at the first match.
		/// </summary>
		private static void RenameControl(ReportSection reportSection, string oldName, string newName, string wizardTag)
		{
			foreach (ReportControl reportControl in reportSection.Controls.FindByWizardTag(wizardTag))
			{
				if (reportControl.Name == oldName)
				{
					RenameControl(reportSection, oldName, newName);
					return;
				}
			}
		}

		/// <summary>
		/// A null result from `ValidateSelectedForDeletion` means nothing blocks the deletion. Then
		/// every selected box is removed; otherwise none is, and false is returned.
		/// </summary>
		private static bool ValidateSelectedForDeletionAndRemoveControls([NotNull] CustomReportLayout customLayout, [NotNull] List<TextBox> arTextBoxSelections)
		{
			if (customLayout.Report.ValidateSelectedForDeletion(customLayout, arTextBoxSelections.AsReadOnly(), null) == null)
			{
				foreach (TextBox textBox in arTextBoxSelections)
				{
					ReportSection reportSection = customLayout.Sections[textBox.SectionName()];
					RemoveControl(reportSection, reportSection.Controls[textBox.Name]);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Null section or control is ignored. The wrapper is removed first, then the ActiveReports
		/// control from the section if both exist.
		/// </summary>
		private static void RemoveControl(ReportSection reportSection, ReportControl reportControl)
		{
			if (reportSection != null && reportControl != null)
			{
				reportSection.Controls.Remove(reportControl);
				Section section = reportSection.Section;
				if (section != null && reportControl.Control != null)
				{
					section.Controls.Remove(reportControl.Control);
				}
			}
		}

		/// <summary>
		/// Removes the controls from last to first.
		/// </summary>
		private static void RemoveAllControls(ReportSection reportSection, ReportControl[] reportControls)
		{
			for (int i = reportControls.Length - 1; i >= 0; i--)
			{
				RemoveControl(reportSection, reportControls[i]);
			}
		}

		/// <summary>
		/// Only conventional print-when formulas are changed, with case-insensitive matching.
		/// </summary>
		private static void ReplacePrintWhen(ReportControl csControl, string oldText, string newText)
		{
			string printWhen = csControl.PrintWhen;
			if (CustomFormula.ContainsConventionalFormula(printWhen))
			{
				csControl.PrintWhen = StringTools.ReplaceIgnoreCase(printWhen, oldText, newText);
			}
		}

		/// <summary>
		/// For main invoice or statement layouts, the formula-plus-parameters form is rewritten
		/// first. The bare-name pass with `clearNext` then handles the occurrences that are left.
		/// </summary>
		private static void ReplaceFormula(TextBox textBox, bool isMainInvoiceOrStatementLayout,
			string oldFormula, string oldParameters, string newFormula, string newParameters, string clearNext)
		{
			if (isMainInvoiceOrStatementLayout)
			{
				ReplaceFormula(textBox, oldFormula + oldParameters, newFormula + newParameters);
			}
			ReplaceFormula(textBox, oldFormula, newFormula, clearNext);
		}

		/// <summary>
		/// Changes only conventional formulas, replacing every occurrence regardless of case.
		/// </summary>
		private static void ReplaceFormula(TextBox textBox, string oldText, string newText)
		{
			var formulaText = (string) textBox.Tag;
			if (CustomFormula.ContainsConventionalFormula(formulaText))
			{
				textBox.Tag = StringTools.ReplaceIgnoreCase(formulaText, oldText, newText);
			}
		}

		private static void ReplaceFormula(TextBox textBox, string oldText, string newText, string clearNext)
		{
			var formulaText = (string) textBox.Tag;
			if (CustomFormula.ContainsConventionalFormula(formulaText))
			{
				textBox.Tag = ReplaceIgnoreCase(formulaText, oldText, newText, clearNext);
			}
		}

		/// <summary>
		/// Replaces each case-insensitive match of `oldText`. After each one, it keeps the text up
		/// to the next `clearNext` and drops that `clearNext` itself. For "A(x) B" with old "A(",
		/// new "C(" and clearNext ")", the result is "C(x B". An empty `clearNext` turns this into
		/// a plain replace-all.
		/// </summary>
		private static string ReplaceIgnoreCase(string text, string oldText, string newText, string clearNext)
		{
			int index = StringOrdinal.IndexOfIgnoreCase(text, oldText);
			if (index == -1)
			{
				return text;
			}
			int oldLength = oldText.Length;
			var sb = new StringBuilder();
			do {
				sb.Append(text.Substring(0, index));
				sb.Append(newText);
				text = text.Substring(index + oldLength);

				if (clearNext.Length > 0)
				{
					int nextIndex = StringOrdinal.IndexOfIgnoreCase(text, clearNext);
					if (nextIndex != -1)
					{
						sb.Append(text.Substring(0, nextIndex));
						text = text.Substring(nextIndex + clearNext.Length);
					}
				}
				// Searching resumes after any dropped `clearNext`, so text already copied to the
				// builder is never rescanned.
				index = StringOrdinal.IndexOfIgnoreCase(text, oldText);
			} while (index != -1);
			sb.Append(text);
			return sb.ToString();
		}

		/// <summary>
		/// True for detail and group sections and for the report footer.
		/// </summary>
		internal static bool IsDataOutputSection(ReportSection reportSection)
		{
			Section section = reportSection.Section;
			return section.IsDetailOrGroupSection() || section.Type == SectionType.ReportFooter;
		}
	}
}
