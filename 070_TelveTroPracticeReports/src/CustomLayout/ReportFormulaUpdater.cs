/*
 * Rewrites the formula text stored in a custom report layout. Static properties build read-only
 * lists of IUpdateFormula steps. UpdateFormulas walks the layout (optionally the sorts, then each
 * section's PrintWhen, each control's PrintWhen, TextBox Tag formulas and chart series formulas)
 * and passes each text with a list to PracticeFormulaUtility.UpdateTextWithFormulas.
 * NormalizeFormulas normalizes text in the same places, and TestFormulas throws unless those
 * places are already normalized. Chart formulas go through UpdateChartControlFormulas, and
 * RemoveComposeVariables uses the DetailLine2TurnOffAutomatic option to decide when the compose
 * update is applied.
 */
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Chart;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.Common.Log;
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using System.Collections.ObjectModel;

namespace TelveTro.Practice.Reports.CustomLayout
	{
	public static class ReportFormulaUpdater
		{
		private const string CurrentOldVariableName1 = "Date Format";

		/// <summary>
		/// Each of these properties builds a new list on every get and wraps it with AsReadOnly, so
		/// callers receive a collection they cannot add to or change.
		/// </summary>
		public static ReadOnlyCollection<IUpdateFormula> LayoutUpdate_2011_1_0_10
			{
			get
				{
				return new List<IUpdateFormula>
					{
					PracticeFormulaUtility.PrependVariable("Project Generation Method description", "Description", "Project Template project generation method", "Translate Terms"),
					// 2011.1.0.10
					PracticeFormulaUtility.ReplaceVariable("Staff staff id", "ID", "Project Template assigned  staff", "Project Template assigned staff id list"),
					PracticeFormulaUtility.ReplaceVariable("Staff description", "Description", "Project Template assigned  staff", "Project Template assigned staff list"),
					// 2011.1.0.10
					PracticeFormulaUtility.ReplaceVariable("Staff staff id", "ID", "Project assigned  staff", "Project assigned staff id list"),
					PracticeFormulaUtility.ReplaceVariable("Staff description", "Description", "Project assigned  staff", "Project assigned staff list"),
					// 2011.1.0.10
					PracticeFormulaUtility.ReplaceVariable("Staff staff id", "ID", "Task staff", "Task assigned staff id list"),
					PracticeFormulaUtility.ReplaceVariable("Staff description", "Description", "Task staff", "Task assigned staff list"),
					}.AsReadOnly();
				}
			}

		public static ReadOnlyCollection<IUpdateFormula> LayoutUpdate_2012_1_0_3
			{
			get
				{
				return new List<IUpdateFormula>
					{
					PracticeFormulaUtility.ReplaceVariable("Schedule Item Activity activity", null, "Schedule Item schedule item activity", "Schedule Item activity"),
					// 2012.1.0.3
					PracticeFormulaUtility.ReplaceVariable("Schedule Item Client client", null, "Schedule Item schedule item client", "Schedule Item client"),
					PracticeFormulaUtility.ReplaceVariable("Schedule Item Engagement engagement", null, "Schedule Item schedule item engagement", "Schedule Item engagement"),
					PracticeFormulaUtility.ReplaceVariable("Schedule Item Tracking Description tracking description", null, "Schedule Item schedule item tracking description", "Schedule Item tracking description"),
					}.AsReadOnly();
				}
			}

		public static ReadOnlyCollection<IUpdateFormula> LayoutUpdate_2012_1_9_2
			{
			get
				{
				// Used by RemoveComposeVariables, which pairs it with
				// VerifyUpdateForRemoveComposeVariables to log any compose variable still left
				// after the update.
				return new List<IUpdateFormula>
					{
					PracticeFormulaUtility.ExtractParameter("Compose Description", "Compose Sort"),
					}.AsReadOnly();
				}
			}

		public static ReadOnlyCollection<IUpdateFormula> LayoutUpdate_2012_2_0_5
			{
			get
				{
				return new List<IUpdateFormula>
					{
					// 2012.2.0.5
					PracticeFormulaUtility.ReplaceVariable("Staff Education Cost education course", null, null, "Staff Education Cost schedule item"),
					PracticeFormulaUtility.ReplaceVariable("Staff Education Credit education course", null, null, "Staff Education Credit schedule item"),
					PracticeFormulaUtility.ReplaceVariable("Education Course education delivery format", null, null, "Schedule Item education delivery format"),
					PracticeFormulaUtility.ReplaceVariable("Education Course education sponsor", null, null, "Schedule Item education sponsor"),
					PracticeFormulaUtility.ReplaceVariable("Education Course location", null, null, "Schedule Item location"),
					PracticeFormulaUtility.ReplaceVariable("Education Course instructor", null, null, "Schedule Item instructor"),
					PracticeFormulaUtility.ReplaceVariable("Education Course cost", null, null, "Schedule Item cost"),
					}.AsReadOnly();
				}
			}

		public static ReadOnlyCollection<IUpdateFormula> LayoutUpdate_2012_2_0_6
			{
			get
				{
				// Starts from a copy of the LayoutUpdate_2012_2_0_5 entries and appends one more,
				// so applying this list also applies every replacement in that list.
				return new List<IUpdateFormula>(LayoutUpdate_2012_2_0_5)
					{
					// 2012.2.0.6
					PracticeFormulaUtility.ReplaceVariable("Sheet Entry education course", null, null, "Sheet Entry education course  schedule item"),
					}.AsReadOnly();
				}
			}

		public static ReadOnlyCollection<IUpdateFormula> LayoutUpdate_2013_1_0_11
			{
			get
				{
				return new List<IUpdateFormula>
					{
					PracticeFormulaUtility.ReplaceVariable("Activity activity rate description", null, null, "Activity Billing Rate Description"),
					}.AsReadOnly();
				}
			}

		public static ReadOnlyCollection<IUpdateFormula> LayoutUpdate_2013_1_0_13
			{
			get
				{
				// Casts the parameter to StringInQuotes, so the parameter at the replaced position
				// must be quoted text or an InvalidCastException is thrown. Its text is kept and
				// re-wrapped as a StringParameter.
				Func<ParameterItemBase, ParameterItemBase> convertParameterToStringParameter = delegate(ParameterItemBase parameter)
					{
					return new StringParameter(((StringInQuotes)parameter).Text);
					};

				return new List<IUpdateFormula>
					{
					PracticeFormulaUtility.ReplaceParameter("CheckBox Option", 0, convertParameterToStringParameter),
					PracticeFormulaUtility.RemoveParameter("CheckBox Option", 1),
					PracticeFormulaUtility.ReplaceParameter("ComboBox Option", 0, convertParameterToStringParameter),
					PracticeFormulaUtility.RemoveParameter("ComboBox Option", 1),
					PracticeFormulaUtility.ReplaceParameter("CheckComboNumeric Option", 0, convertParameterToStringParameter),
					PracticeFormulaUtility.RemoveParameter("CheckComboNumeric Option", 1),
					}.AsReadOnly();
				}
			}

		public static ReadOnlyCollection<IUpdateFormula> LayoutUpdate_2013_1_0_17
			{
			get
				{
				return new List<IUpdateFormula>
					{
					PracticeFormulaUtility.ReplaceVariable("Custom Field CheckBox", null, null, "Custom Field CheckBox Description"),
					}.AsReadOnly();
				}
			}

		public static ReadOnlyCollection<IUpdateFormula> LayoutUpdate_2014_1_0_20
			{
			get
				{
				Func<ParameterItemBase, ParameterItemBase> convertParameterToStringParameter = delegate(ParameterItemBase parameter)
					{
					// Same conversion as the 2013_1_0_13 converter, but it also strips hyphens and
					// spaces, so quoted text "Work - Main" becomes "WorkMain". It is applied to
					// parameter 1.
					return new StringParameter(((StringInQuotes)parameter).Text.Replace("-", string.Empty).Replace(" ", string.Empty));
					};

				return new List<IUpdateFormula>
					{
					PracticeFormulaUtility.ReplaceParameter("Address Type", 1, convertParameterToStringParameter),
					PracticeFormulaUtility.ReplaceParameter("Email Type", 1, convertParameterToStringParameter),
					PracticeFormulaUtility.ReplaceParameter("Phone Type", 1, convertParameterToStringParameter),
					}.AsReadOnly();
				}
			}

		public static ReadOnlyCollection<IUpdateFormula> LayoutUpdate_2014_1_0_22
			{
			get
				{
				return new List<IUpdateFormula>
					{
					PracticeFormulaUtility.ReplaceVariable("Activity Billing Rate Description", null, null, "Activity Rate Description Or Fixed Rate"),
					PracticeFormulaUtility.ReplaceVariable("Benefit recurrence rule text", null, null, "Benefit Accrual Description"),
					PracticeFormulaUtility.ReplaceVariable("Sheet Entry sheet entry rate description", null, null, "Sheet Entry Rate Description Or Expense Rate"),
					}.AsReadOnly();
				}
			}

		public static ReadOnlyCollection<IUpdateFormula> LayoutUpdate_2014_1_0_25
			{
			get
				{
				// Returns a list defined by OutputFormatManager_2014_1_0_25 instead of building
				// one here.
				return OutputFormatManager_2014_1_0_25.ConvertDateFormatPatternToOutputFormatDate;
				}
			}

		public static void InitializeDebugOutput()
			{
			}

		public static void FinalizeDebugOutput()
			{
			}

		/// <summary>
		/// Reads the chart's options from the control, passes each series' non-empty formula
		/// through updateFormula, and stores the result with SetFormula, which also receives the
		/// options and engine. Series with an empty formula are skipped. The options are serialized
		/// back into chartControl.Tag after the loop even when no series had a formula.
		/// </summary>
		public static void UpdateChartControlFormulas(ChartControl chartControl, PracticeReportFormulaEngine formulaEngine, Func<string, string> updateFormula)
			{
			ChartControlOptions customProperties = ChartControlOptions.Deserialize(chartControl);
			foreach (Series series in chartControl.Series)
				{
				string formula = CustomChartControl.GetFormula(series);
				if (formula.Length > 0)
					{
					formula = updateFormula(formula);
					CustomChartControl.SetFormula(series, formula, customProperties, formulaEngine);
					}
				}

			chartControl.Tag = customProperties.Serialize();
			}

		/// <summary>
		/// There are four cases. A Compose layout during a layout update only sets
		/// DetailLine2TurnOffAutomatic and returns false. A Compose layout outside an update
		/// applies LayoutUpdate_2012_1_9_2 only if that option is set, then clears it, refreshes
		/// the layout and returns true. A non-Compose layout applies the list only during an update
		/// and returns false. Otherwise nothing happens. The option therefore postpones the compose
		/// rewrite to a later call made with isLayoutUpdate false.
		/// </summary>
		public static bool RemoveComposeVariables(CustomReportLayout customLayout, PracticeReportFormulaEngine formulaEngine, bool isLayoutUpdate)
			{
			bool isCompose = customLayout.ReportType == ReportType.Compose;
			if (isCompose && isLayoutUpdate)
				{
				customLayout.Options.DetailLine2TurnOffAutomatic = true;
				}
			else if (isCompose ? customLayout.Options.DetailLine2TurnOffAutomatic : isLayoutUpdate)
				{
				// Sorts are rewritten only for a Compose layout that is not a subreport. Compose
				// variables that remain are logged, not rejected.
				UpdateFormulas(customLayout, formulaEngine, LayoutUpdate_2012_1_9_2, VerifyUpdateForRemoveComposeVariables, isCompose && !customLayout.IsSubReport);
				if (isCompose)
					{
					// Cleared before RefreshReportLayout runs, so a later non-update call on this
					// layout returns false without rewriting again.
					customLayout.Options.DetailLine2TurnOffAutomatic = false;

					customLayout.RefreshReportLayout();

					return true;
					}
				}
			return false;
			}

		/// <summary>
		/// Replaces each formula with its normalized form in the same places UpdateFormulas visits,
		/// except the sort formulas, which are not touched. A TextBox's formula lives in its Tag;
		/// its displayed Text is not changed here, although TestFormulas expects Text to match the
		/// abbreviated formula.
		/// </summary>
		internal static void NormalizeFormulas(CustomReportLayout customLayout, PracticeReportFormulaEngine formulaEngine)
			{
			foreach (ReportSection section in customLayout.Sections)
				{
				section.PrintWhen = NormalizeFormula(section.PrintWhen, formulaEngine);

				foreach (ReportControl control in section.Controls)
					{
					control.PrintWhen = NormalizeFormula(control.PrintWhen, formulaEngine);

					if (control.ControlType == ReportControlType.TextBox)
						{
						var textBox = (TextBox)control.Control;
						textBox.Tag = NormalizeFormula((string)textBox.Tag, formulaEngine);
						}
					else if (control.ControlType == ReportControlType.Chart)
						{
						var chartControl = (ChartControl)control.Control;
						UpdateChartControlFormulas(chartControl, formulaEngine, delegate(string formula)
							{
							return NormalizeFormula(formula, formulaEngine);
							});
						}
					}
				}
			}

		/// <summary>
		/// When verifyUpdate is given, it sees each rewritten text together with a label naming its
		/// property, such as "ReportSection.PrintWhen". With updateSorts, the layout's
		/// AdditionalSorts and each predefined group's SortOn are updated first, before the
		/// sections.
		/// </summary>
		internal static void UpdateFormulas(CustomReportLayout customLayout, PracticeReportFormulaEngine formulaEngine,
			ReadOnlyCollection<IUpdateFormula> updateFormulaList, Action<string, PracticeFormulaEngine, string> verifyUpdate = null, bool updateSorts = false)
			{
			if (updateSorts)
				{
				customLayout.SourceData.AdditionalSorts = UpdateFormula(customLayout.SourceData.AdditionalSorts, formulaEngine,
					updateFormulaList, verifyUpdate, "ReportSourceData.AdditionalSorts");

				foreach (PredefinedReportGroup group in customLayout.Options.PredefinedReportGroups)
					{
					group.SortOn = UpdateFormula(group.SortOn, formulaEngine, updateFormulaList, verifyUpdate, "PredefinedReportGroup.SortOn");
					}
				}

			foreach (ReportSection section in customLayout.Sections)
				{
				section.PrintWhen = UpdateFormula(section.PrintWhen, formulaEngine, updateFormulaList, verifyUpdate, "ReportSection.PrintWhen");

				foreach (ReportControl control in section.Controls)
					{
					control.PrintWhen = UpdateFormula(control.PrintWhen, formulaEngine, updateFormulaList, verifyUpdate, "ReportControl.PrintWhen");

					if (control.ControlType == ReportControlType.TextBox)
						{
						var textBox = (TextBox)control.Control;
						textBox.Tag = UpdateFormula((string)textBox.Tag, formulaEngine, updateFormulaList, verifyUpdate, "TextBox.OutputValue");
						}
					else if (control.ControlType == ReportControlType.Chart)
						{
						var chartControl = (ChartControl)control.Control;
						UpdateChartControlFormulas(chartControl, formulaEngine, delegate(string formula)
							{
							return UpdateFormula(formula, formulaEngine, updateFormulaList, verifyUpdate, "ChartControl.Series.Formula");
							});
						}
					}
				}
			}

		/// <summary>
		/// Throws InvalidOperationException at the first formula that normalization would change,
		/// or at the first TextBox whose Text differs from its formula as abbreviated by
		/// AbbreviateTextWithFormulas. Sort formulas are not checked.
		/// </summary>
		internal static void TestFormulas(CustomReportLayout customLayout, PracticeReportFormulaEngine formulaEngine)
			{
			foreach (ReportSection section in customLayout.Sections)
				{
				VerifyNormalizedFormula(section.PrintWhen, formulaEngine, section.Name + ".PrintWhen");

				foreach (ReportControl control in section.Controls)
					{
					VerifyNormalizedFormula(control.PrintWhen, formulaEngine, control.Name + ".PrintWhen");

					if (control.ControlType == ReportControlType.TextBox)
						{
						var textBox = (TextBox)control.Control;
						string formula = (string)textBox.Tag;
						VerifyNormalizedFormula(formula, formulaEngine, control.Name + ".Tag");

						if (textBox.Text != PracticeFormulaUtility.AbbreviateTextWithFormulas(formula, formulaEngine))
							{
							throw new InvalidOperationException(control.Name + ".Text is not in sync with its formula.");
							}
						}
					else if (control.ControlType == ReportControlType.Chart)
						{
						var chartControl = (ChartControl)control.Control;
						// The delegate returns each formula unchanged, but
						// UpdateChartControlFormulas still calls SetFormula on each series and
						// rewrites the chart's Tag from the deserialized options.
						UpdateChartControlFormulas(chartControl, formulaEngine, delegate(string formula)
							{
							VerifyNormalizedFormula(formula, formulaEngine, "ChartControl.Series.Formula");

							return formula;
							});
						}
					}
				}
			}

		private static string NormalizeFormula(string rawText, PracticeFormulaEngine formulaEngine)
			{
			string normalizedFormula = PracticeFormulaUtility.NormalizeTextWithFormulas(rawText, formulaEngine);
			return normalizedFormula;
			}

		/// <summary>
		/// Runs the whole update list over the text with UpdateTextWithFormulas, then hands the
		/// result to verifyUpdate if one was given. The verifier cannot change the returned text.
		/// </summary>
		private static string UpdateFormula(string rawText, PracticeFormulaEngine formulaEngine, ReadOnlyCollection<IUpdateFormula> updateFormulaList,
			[CanBeNull] Action<string, PracticeFormulaEngine, string> verifyUpdate, string propertyName)
			{
			string updatedText = PracticeFormulaUtility.UpdateTextWithFormulas(rawText, formulaEngine, updateFormulaList);

			if (verifyUpdate != null)
				{
				verifyUpdate(updatedText, formulaEngine, propertyName);
				}

			return updatedText;
			}

		/// <summary>
		/// A formula counts as normalized when normalizing it again yields the identical string.
		/// The property name only labels the exception message.
		/// </summary>
		private static void VerifyNormalizedFormula(string rawText, PracticeFormulaEngine formulaEngine, string propertyName)
			{
			if (rawText != PracticeFormulaUtility.NormalizeTextWithFormulas(rawText, formulaEngine))
				{
				throw new InvalidOperationException(propertyName + " is not a normalized formula.");
				}
			}

		/// <summary>
		/// Matches the verifyUpdate signature of UpdateFormulas. A leftover compose variable is
		/// only logged as a warning, so the update still completes.
		/// </summary>
		private static void VerifyUpdateForRemoveComposeVariables(string updatedText, PracticeFormulaEngine formulaEngine, string propertyName)
			{
			if (PracticeFormulaUtility.ContainsAnyComposeVariable(updatedText, formulaEngine))
				{
				Logger.Warning(StringFormatter.Format("ComposeDescriptionVariable found in {0} = {1}", propertyName, updatedText));
				}
			}

		private static void OutputList(Dictionary<string, string> distinctList, int formulaCount, string listName)
			{
			}
		}
	}
