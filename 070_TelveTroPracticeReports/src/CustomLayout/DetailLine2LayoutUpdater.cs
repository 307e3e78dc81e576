using System;
using System.Collections.Generic;
using System.Drawing;
using DataDynamics.ActiveReports;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.Resources.Reports;
using TelveTro.Practice.Reports.Custom;

namespace TelveTro.Practice.Reports.CustomLayout
{
	/// <summary>
	/// A utility class for updating the layout of a <see cref="CustomReport"/>
	/// to support the conventional "Detail Line 2".
	/// </summary>
	internal class DetailLine2LayoutUpdater
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DetailLine2LayoutUpdater"/> class.
		/// </summary>
		/// <param name="customLayout">The <see cref="CustomReportLayout"/>
		/// containing the layout to be changed.</param>
		/// <param name="customReportLayoutUpdater">The <see cref="CustomReportLayoutUpdater"/>
		/// used to adjust the layout.</param>
		internal DetailLine2LayoutUpdater(CustomReportLayout customLayout,
			CustomReportLayoutUpdater customReportLayoutUpdater)
		{
			_customLayout = customLayout;
			_customReportLayoutUpdater = customReportLayoutUpdater;
		} // constructor

		#endregion Constructors

		#region Properties

		private string TotalsPlainText
		{
			get
			{
				// Cached after the first lookup; a null result from the resource lookup is not
				// cached, so the lookup repeats on each access.
				return (_totalsPlainText != null)
					? _totalsPlainText
					: (_totalsPlainText = _customReportLayoutUpdater.GetVariableStringResource(
						VariableStrings.DataOutput_Totals));
			} // get
		} // property TotalsPlainText

		#endregion Properties

		#region Methods

		/// <summary>
		/// Replaces formula text used in the layout to reference the "Detail Line 1"
		/// with text that references the "Detail Line 2" field.
		/// </summary>
		/// <param name="customReport">The <see cref="CustomReport"/> to
		/// make the adjustments on.</param>
		internal void MakeOutputAdjustmentsForDetailLine2(
			[NotNull] CustomReport customReport)
		{
			ValidateForConventionalDetailLine2();

			if (customReport == null)
				throw new ArgumentNullException("customReport");

			DetailLine2Info detailLine2Info = customReport.DetailLine2Info;
			if (detailLine2Info == null)
				throw new ArgumentException("detailLine2Info == null");

			// Filters are adjusted for every report definition; only the formula rewriting below
			// depends on the report type.
			MakeFilterAdjustmentsForDetailLine2(detailLine2Info);

			// Only the four date-range reports plus AR Recap and WIP Summary get their total
			// formulas rewritten; every other report stops here.
			if (!WillNeedToApplyIfVariableFormulas())
				return;
			UserReportOptions userReportOptions = customReport.UserOptions;
			string sortOn = userReportOptions.DetailGroup.SortOn;
			// IsAggregateSort may alter sortOn through ref, so the line-1 formula is built from
			// the adjusted value and prefixed with "$".
			if (ReportSortBy.IsAggregateSort(ref sortOn))
				userReportOptions.DetailGroup.SortOn
					= "$" + detailLine2Info.GetDetailLine1Formula(sortOn);

			foreach (ReportSection reportSection in _customLayout.Sections)
			{
				if (!CustomReportLayoutUpdater.IsDataOutputSection(reportSection))
					continue;
				foreach (ReportControl reportControl in reportSection.Controls)
				{
					var textBox = reportControl.Control as TextBox;
					if (textBox == null)
						continue;
					string formulaText = (string)textBox.Tag;
					if (CustomFormula.ContainsReferencingFormula(formulaText))
						continue;
					// Only SubTotal and GrandTotal textboxes are rewritten; detail values keep
					// their formulas.
					if (textBox.SummaryType != SummaryType.SubTotal
								&& textBox.SummaryType != SummaryType.GrandTotal)
						continue;
					// When the column source is not the detail line, a formula that already names
					// a line-1/line-2 date function or is plain text is left alone; see
					// NeedToReplaceFormulas for the plain-text rule.
					if (!detailLine2Info.IsDetailLineColumnSource
								&& ReplacedFormulas(formulaText))
						continue;
					// Controls tagged "DetailLine2" (the added copies) get the line-2 formula; all
					// others, including the originals, get the line-1 formula.
					textBox.Tag = (reportControl.RequiredOption == "DetailLine2")
						? detailLine2Info.GetDetailLine2Formula(formulaText)
						: detailLine2Info.GetDetailLine1Formula(formulaText);
				} // foreach
			} // foreach
		} // method MakeOutputAdjustmentsForDetailLine2

		/// <summary>
		/// Changes the Sections of <see cref="_customLayout"/> to include controls for 
		/// "Detail Line 2" when the Report option "Detail Line 2" is checked.
		/// </summary>
		internal void AddLayoutControlsForDetailLine2()
		{
			ValidateForConventionalDetailLine2();

			// Thrown without a message, before any section is touched.
			if (_customLayout.Options.DetailLine2TurnOffAutomatic)
			{
				throw new InvalidOperationException(); // The DetailLine2TurnOffAutomatic setting should never be true when the UserReportOptions DetailLine2 is true.
			} // if

			bool willNeedToApplyIfVariableFormulas = WillNeedToApplyIfVariableFormulas();

			var controlName1ToName2 = new Dictionary<string, string>();
			foreach (ReportSection reportSection in _customLayout.Sections)
			{
				if (!CustomReportLayoutUpdater.IsDataOutputSection(reportSection))
					continue;

				float spacerTop = 0;
				// Keyed by Top, holding the Height of the first textbox found at that Top; the
				// ContainsKey check below keeps Add from throwing on duplicate tops.
				var distinctTops = new SortedDictionary<float, float>();
				// Go through the Visible textboxes first so that
				// spacerTop will be as "low" as necessary.
				for (int i = 1; i >= 0; i--)
				{
					// First pass (i = 1) takes visible textboxes, so a visible height wins over a
					// hidden one at the same Top. Only visible textboxes raise spacerTop. Example:
					// visible rows at 0/0.2 and 0.25/0.2 give spacerTop 0.45; a hidden box at Top
					// 1.0 adds a key but leaves spacerTop at 0.45.
					bool visibleOnly = (i == 1);
					foreach (ReportControl reportControl in reportSection.Controls)
					{
						var textBox = reportControl.Control as TextBox;
						if (textBox == null)
							continue;
						if (textBox.Visible != visibleOnly)
							continue;
						if (distinctTops.ContainsKey(textBox.Top))
							continue;
						if (textBox.Visible)
						{
							spacerTop = Math.Max(spacerTop,
								textBox.Top + textBox.Height);
						} // if
						distinctTops.Add(textBox.Top, textBox.Height);
					} // foreach
				} // for

				bool addedControls = false;
				foreach (KeyValuePair<float, float> distinctTop in distinctTops)
				{
					var controlName1ToFormula2
						= BuildControlName1ToFormula2List(reportSection,
							distinctTop.Key, controlName1ToName2,
							willNeedToApplyIfVariableFormulas);

					if (controlName1ToFormula2.Count > 0)
					{
						AddTextBoxControls(reportSection,
							"DetailLine2", new KeyValuePair<float, float>(
							spacerTop, distinctTop.Value),
							true, controlName1ToName2, controlName1ToFormula2);
						addedControls = true;
						spacerTop += distinctTop.Value;
					} // if
				} // foreach

				// Font, spacer and hidden-box fixes run only for sections that actually received
				// line-2 controls.
				if (addedControls)
					MakeAdjustmentsForDetailLine2Controls(reportSection);
			} // foreach section
		} // method AddLayoutControlsForDetailLine2

		/// <summary>
		/// A single name map is shared by both calls, so names stay unique across the report header
		/// and page header. A null topHeight makes each call place its copies below the first
		/// source control it finds.
		/// </summary>
		internal void AddCoverSheetAndPageHeaderControls(
			Dictionary<string, string> coverSheet_controlName1ToFormula2,
			Dictionary<string, string> pageHeader_controlName1ToFormula2)
		{
			var controlName1ToName2 = new Dictionary<string, string>();
			AddTextBoxControls(_customLayout.Sections["ReportHeader"], "PrintCoverSheet",
				null, true, controlName1ToName2, coverSheet_controlName1ToFormula2);
			AddTextBoxControls(_customLayout.Sections["PageHeader"], string.Empty,
				null, true, controlName1ToName2, pageHeader_controlName1ToFormula2);
		} // method AddCoverSheetAndPageHeaderControls

		/// <summary>
		/// adjustControlPositions decides whether the section grows and existing controls shift.
		/// Entries whose key names no control in the section are skipped.
		/// </summary>
		internal void AddTextBoxControls(ReportSection reportSection,
			string requiredOption, KeyValuePair<float, float>? topHeight,
			bool adjustControlPositions,
			Dictionary<string, string> controlName1ToName2,
			Dictionary<string, string> controlName1ToFormula2)
		{
			bool addedBlankControls = false;
			bool foundVisible = false;
			foreach (var controlName1ToFormula2Item in controlName1ToFormula2)
			{
				ReportControl reportControl =
					reportSection.Controls[controlName1ToFormula2Item.Key];
				if (reportControl == null)
					continue;
				var textBox1 = (TextBox)reportControl.Control;
				string controlName2 = GetDetailLine2ControlName(textBox1.Name, controlName1ToName2);
				// topHeight is set once, from the first control found, so every copy in this call
				// shares that Top. Example: a source at Top 0.5 with Height 0.2 puts copies at
				// 0.7125 with Height 0.2.
				if (topHeight == null)
				{
					addedBlankControls = true;
					topHeight = new KeyValuePair<float, float>(
						textBox1.Top + textBox1.Height + 0.0125f, textBox1.Height);
				} // if

				_customReportLayoutUpdater.AddTextControl(reportSection, controlName2,
					reportControl, requiredOption, textBox1, textBox1.Left, textBox1.Width,
					topHeight.Value.Key, topHeight.Value.Value,
					addedBlankControls, controlName1ToFormula2Item.Value);

				// Copies the text resource so the line-2 copy shows the same localized text as its
				// source.
				if (reportControl.HasTextResource)
				{
					var controlName2AsReportControl = reportSection.Controls[controlName2];
					controlName2AsReportControl.TextResource = reportControl.TextResource;
				} // if
				foundVisible |= textBox1.Visible;
			} // foreach

			// Returns before topHeight.Value is read, which also covers the case where no listed
			// control exists and topHeight is still null.
			if (!(foundVisible && adjustControlPositions)) return;

			float formulaTextBoxSpacedTop = topHeight.Value.Key;
			// Example: a derived placement with Height 0.2 gives yOffset 0.2125, and the section
			// grows by that amount.
			float yOffset = topHeight.Value.Value
				+ (addedBlankControls ? 0.0125f : 0);
			reportSection.Section.Height += yOffset;
			// Every visible control except the line-2 copies goes to AdjustControlPosition with
			// the new row's Top and the offset.
			foreach (ReportControl ctl in reportSection.Controls)
			{
				if (!ctl.Control.Visible)
					continue;
				if (IsDetailLine2ControlName(ctl.Name, controlName1ToName2))
					continue;
				CustomReportLayoutUpdater.AdjustControlPosition(ctl,
					formulaTextBoxSpacedTop, yOffset);
			} // foreach
		} // method AddTextBoxControls

		/// <summary>
		/// True only for the Billed Tax Summary, Billing Analysis, Invoice Receipts Analysis and
		/// Production Analysis definitions.
		/// </summary>
		internal static bool GotDetailLine2AndDateRangeSourceDataFilter(
			CustomReportLayout customLayout)
		{
			return customLayout.LicenseReportDefinitionGuidValue.Equals(
				ReportDefinition.BilledTaxSummaryGuid)
						|| customLayout.LicenseReportDefinitionGuidValue.Equals(
							ReportDefinition.BillingAnalysisGuid)
						|| customLayout.LicenseReportDefinitionGuidValue.Equals(
							ReportDefinition.InvoiceReceiptsAnalysisGuid)
						|| customLayout.LicenseReportDefinitionGuidValue.Equals(
							ReportDefinition.ProductionAnalysisGuid);
		} // method GotDetailLine2AndDateRangeSourceDataFilter

		private void ValidateForConventionalDetailLine2()
		{
			if (!_customLayout.GotConventionalDetailLine2())
				throw new InvalidOperationException();
		} // method ValidateForConventionalDetailLine2

		private bool WillNeedToApplyIfVariableFormulas()
		{
			return GotDetailLine2AndDateRangeSourceDataFilter(_customLayout)
				|| _customLayout.LicenseReportDefinitionGuidValue.Equals(
					ReportDefinition.AccountsReceivableRecapGuid)
				|| _customLayout.LicenseReportDefinitionGuidValue.Equals(
					ReportDefinition.WorkInProcessSummaryGuid);
		} // method WillNeedToApplyIfVariableFormulas

		private void MakeFilterAdjustmentsForDetailLine2(
			DetailLine2Info detailLine2Info)
		{
			Guid licenseReportDefinitionGuidValue = _customLayout.LicenseReportDefinitionGuidValue;
			// Every report except WIP Summary gets a line-2 copy of each additional filter. The
			// loop walks a clone so it does not enumerate the collection it adds to.
			if (!licenseReportDefinitionGuidValue.Equals(ReportDefinition.WorkInProcessSummaryGuid))
			{
				ReportSourceData additionalSourceData = _customLayout.SourceData.AdditionalSourceData;
				if (additionalSourceData != null)
				{
					var sourceDataFilters = additionalSourceData.SourceDataFilters.Clone();
					foreach (SourceDataFilter sourceDataFilter in sourceDataFilters)
					{
						SourceDataFilter addSourceDataFilter = GetDetailLine2SourceDataFilter(sourceDataFilter);
						additionalSourceData.SourceDataFilters.Add(addSourceDataFilter);
					} // foreach
				} // if
			} // if

			licenseReportDefinitionGuidValue = _customLayout.LicenseReportDefinitionGuidValue;
			// For AR Summary, only the first "ExcludeZeroEndingBalances" filter gets a line-2
			// filter chained as an OR alternative.
			if (licenseReportDefinitionGuidValue.Equals(ReportDefinition.AccountsReceivableSummaryGuid))
			{
				foreach (SourceDataFilter sourceDataFilter in _customLayout.SourceData.SourceDataFilters)
				{
					if (sourceDataFilter.RequiredOption != "ExcludeZeroEndingBalances")
						continue;

					sourceDataFilter.AdditionalFilter = GetDetailLine2SourceDataFilter(sourceDataFilter);
					sourceDataFilter.AdditionalFilterUseOr = true;
					break;
				}
			} // if

			// Runs last, so it sees the source data with the filters already added.
			detailLine2Info.PrepareIfVariableFormulas(_customLayout.SourceData);
		} // method MakeFilterAdjustmentsForDetailLine2

		private void MakeAdjustmentsForDetailLine2Controls(
			ReportSection reportSection)
		{
			Font detailLine1Font = null;
			float detailLine1SpacerTop = 0;
			var notVisibleTextBoxes = new List<ReportControl>();
			foreach (ReportControl reportControl in reportSection.Controls)
			{
				// Lines are brought in front of the textboxes, including the newly added ones.
				var line = reportControl.Control as Line;
				if (line != null)
				{
					line.BringToFront();
					continue;
				} // if

				var textBox = reportControl.Control as TextBox;
				if (textBox == null)
					continue;

				if (!textBox.Visible)
				{
					notVisibleTextBoxes.Add(reportControl);
				}
				else if (reportControl.RequiredOption == "DetailLine2")
				{
					detailLine1Font = textBox.Font;
					detailLine1SpacerTop
						= Math.Max(detailLine1SpacerTop,
							(textBox.Top + textBox.Height) + 0.0625f);
				} // if
			} // foreach

			// CanShrink is set even when no visible line-2 control was found; the remaining steps
			// require one.
			reportSection.Section.CanShrink = true;
			if (detailLine1Font != null)
			{
				if (reportSection.Section.Height < detailLine1SpacerTop)
					reportSection.Section.Height = detailLine1SpacerTop;

				// Non-detail sections get a blank spacer. In GroupHeader4 and GroupFooter4 the
				// spacer is tied to the DetailLine2 option; elsewhere it always prints.
				if (reportSection.Section.Type != SectionType.Detail)
				{
					string requiredOption
						= (reportSection.Name == "GroupHeader4"
						|| reportSection.Name == "GroupFooter4")
						? "DetailLine2" : string.Empty;
					_customReportLayoutUpdater.AddBlankSpacerTextBox(reportSection, requiredOption, detailLine1Font);
				} // if

				// Hidden textboxes move to the section's bottom edge; hidden line-2 ones go 0.1875
				// lower so the two sets do not overlap.
				foreach (ReportControl reportControl in notVisibleTextBoxes)
				{
					reportControl.Control.Top = (reportControl.RequiredOption == "DetailLine2")
						? (reportSection.Section.Height + 0.1875f) : reportSection.Section.Height;
				} // foreach
			} // if
		} // method MakeAdjustmentsForDetailLine2Controls

		private bool ReplacedFormulas(string formulaText)
		{
			// Checks keys and values with the plain-text rule on, so text that already holds a
			// line-2 formula also counts.
			return NeedToReplaceFormulas(formulaText,
				ReplaceFormula1ToFormula2.Keys, true)
				|| NeedToReplaceFormulas(formulaText,
					ReplaceFormula1ToFormula2.Values, true);
		} // method ReplacedFormulas

		/// <summary>
		/// formulaText_2 is empty when this returns false. When it returns true, every pair is
		/// applied case-insensitively. Text that matched only the plain-text rule comes back as an
		/// unchanged copy.
		/// </summary>
		internal bool ReplacedFormulas(string formulaText,
			out string formulaText_2,
			Dictionary<string, string> replaceFormula1ToFormula2,
			bool replacePlainText)
		{
			formulaText_2 = string.Empty;
			if (NeedToReplaceFormulas(formulaText, replaceFormula1ToFormula2.Keys, replacePlainText))
			{
				formulaText_2 = formulaText;
				foreach (var replacement in replaceFormula1ToFormula2)
				{
					formulaText_2
						= StringTools.ReplaceIgnoreCase(
							formulaText_2, replacement.Key, replacement.Value);
				} // foreach

				return true;
			} // if
			return false;
		} // method ReplacedFormulas

		private bool NeedToReplaceFormulas(string formulaText,
			IEnumerable<string> formulas, bool replacePlainText)
		{
			// The plain-text rule does not depend on the current formula, so it decides on the
			// first iteration. It returns true when the text has no conventional formula and does
			// not end with the Totals text. An empty formula list always gives false.
			foreach (var formula in formulas)
			{
				if (StringOrdinal.ContainsIgnoreCase(formulaText, formula))
					return true;
				if (replacePlainText
					&& !CustomFormula.ContainsConventionalFormula(formulaText)
					&& !StringOrdinal.EndsWithIgnoreCase(formulaText, TotalsPlainText))
				{
					return true;
				} // if
			} // foreach formula

			return false;
		} // method NeedToReplaceFormulas

		/// <summary>
		/// Collects, for one row Top, each original control's line-2 formula. Controls whose Top
		/// differs even slightly, or that are already line-2 copies, are skipped.
		/// </summary>
		private Dictionary<string, string> BuildControlName1ToFormula2List(
			ReportSection reportSection, float textBoxTop,
			Dictionary<string, string> controlName1ToName2,
			bool willNeedToApplyIfVariableFormulas)
		{
			var controlName1ToFormula2 = new Dictionary<string, string>();
			foreach (ReportControl reportControl in reportSection.Controls)
			{
				var textBox1 = reportControl.Control as TextBox;
				if (textBox1 == null)
					continue;
				if (!textBox1.Top.Equals(textBoxTop))
					continue;
				if (IsDetailLine2ControlName(reportControl.Name, controlName1ToName2))
					continue;

				string formulaText1 = (string)textBox1.Tag;
				// Each {reference} is pointed at the referenced control's line-2 name, which may
				// be created here. Removing the handled brace from plainText lets IndexOf find the
				// next one.
				if (CustomFormula.ContainsReferencingFormula(formulaText1))
				{
					string formulaText2 = formulaText1;
					string plainText = formulaText1;
					int iBrace = plainText.IndexOf("{");
					while (iBrace >= 0)
					{
						string rawText = null;
						string newText = null;
						string referencedControlName = null;
						CustomFormula.GetReferencedNames(plainText, iBrace, out rawText, out newText,
							out referencedControlName);
						string referencedControlName2
							= GetDetailLine2ControlName(referencedControlName,
							controlName1ToName2);
						formulaText2
							= formulaText2.Replace(rawText, newText + "." + referencedControlName2);
						plainText = plainText.Replace("{" + rawText + "}", string.Empty);
						iBrace = plainText.IndexOf("{");
					} // while
					controlName1ToFormula2.Add(reportControl.Name, formulaText2);
					continue;
				} // if

				string formulaText_2;
				// Date-function formulas and plain text get the rewritten copy. Totals in the
				// IF-variable reports keep formula 1, which MakeOutputAdjustmentsForDetailLine2
				// converts later.
				if (ReplacedFormulas(formulaText1, out formulaText_2,
					ReplaceFormula1ToFormula2, true))
				{
					controlName1ToFormula2.Add(reportControl.Name, formulaText_2);
				}
				else if (willNeedToApplyIfVariableFormulas)
				{
					if (textBox1.SummaryType == SummaryType.SubTotal
						|| textBox1.SummaryType == SummaryType.GrandTotal)
					{
						controlName1ToFormula2.Add(reportControl.Name, formulaText1);
					}
				} // if
			} // foreach

			return controlName1ToFormula2;
		} // method BuildControlName1ToFormula2List

		/// <summary>
		/// Maps both spellings of each line-1 call, with and without a space before the
		/// parenthesis, to the unspaced line-2 form. The Period keys end in ", " so they match only
		/// calls with a further argument.
		/// </summary>
		internal static readonly Dictionary<string, string> ReplaceFormula1ToFormula2
			= new Dictionary<string, string>
			{
				{
					"Detail Line Date From(1)",
					"Detail Line Date From(2)"
				},
				{
					"Detail Line Date To(1)",
					"Detail Line Date To(2)"
				},
				{
					"Detail Line Period Start(1, ",
					"Detail Line Period Start(2, "
				},
				{
					"Detail Line Period End(1, ",
					"Detail Line Period End(2, "
				},
				{
					"Detail Line Date From (1)",
					"Detail Line Date From(2)"
				},
				{
					"Detail Line Date To (1)",
					"Detail Line Date To(2)"
				},
				{
					"Detail Line Period Start (1, ",
					"Detail Line Period Start(2, "
				},
				{
					"Detail Line Period End (1, ",
					"Detail Line Period End(2, "
				}
			};

		/// <summary>
		/// Example: "Amount" becomes "Amount_2", or "Amount_2_2" if ValidateControlName rejects the
		/// first name or it is already a line-2 name. The result is cached so later references
		/// reuse it.
		/// </summary>
		private string GetDetailLine2ControlName(string controlName1,
			Dictionary<string, string> controlName1ToName2)
		{
			string controlName2;
			if (!controlName1ToName2.TryGetValue(controlName1, out controlName2))
			{
				controlName2 = controlName1 + "_2";
				while (!ReportExtensionMethods.ValidateControlName(
					_customLayout.Report, controlName2)
					|| IsDetailLine2ControlName(controlName2, controlName1ToName2))
				{
					controlName2 += "_2";
				} // while
				controlName1ToName2.Add(controlName1, controlName2);
			} // if
			return controlName2;
		} // method GetDetailLine2ControlName

		private static bool IsDetailLine2ControlName(string controlName2,
			Dictionary<string, string> controlName1ToName2)
		{
			return controlName1ToName2.ContainsValue(controlName2);
		} // method IsDetailLine2ControlName

		private static SourceDataFilter GetDetailLine2SourceDataFilter(
			SourceDataFilter sourceDataFilter)
		{
			// Edits the new filter and then follows its AdditionalFilter chain. Fields containing
			// " detail line(" get the value "2"; other fields have the formula table substituted
			// into both name and value.
			var addSourceDataFilter = new SourceDataFilter(sourceDataFilter);
			var addedSourceDataFilter = addSourceDataFilter;
			for (; addedSourceDataFilter != null;
				addedSourceDataFilter = addedSourceDataFilter.AdditionalFilter)
			{
				if (addedSourceDataFilter.FieldName.Contains(" detail line("))
				{
					addedSourceDataFilter.FieldValue = "2";
				}
				else
				{
					foreach (var replaceFormula1ToFormula2
						in ReplaceFormula1ToFormula2)
					{
						addedSourceDataFilter.FieldName
							= addedSourceDataFilter.FieldName.Replace(
								replaceFormula1ToFormula2.Key,
								replaceFormula1ToFormula2.Value);
						addedSourceDataFilter.FieldValue
							= addedSourceDataFilter.FieldValue.Replace(
								replaceFormula1ToFormula2.Key,
								replaceFormula1ToFormula2.Value);
					} // foreach
				} // if
			} // for

			return addSourceDataFilter;
		} // method GetDetailLine2SourceDataFilter

		#endregion Methods

		#region Fields

		/// <summary>
		/// Backing store for TotalsPlainText; null until first read.
		/// </summary>
		private string _totalsPlainText;

		private readonly CustomReportLayout _customLayout;
		/// <summary>
		/// Supplies string resources, text-control creation, spacer creation and control
		/// repositioning.
		/// </summary>
		private readonly CustomReportLayoutUpdater _customReportLayoutUpdater;

		#endregion Fields

	} // class DetailLine2LayoutUpdater

} // namespace TelveTro.Practice.Reports.CustomLayout
