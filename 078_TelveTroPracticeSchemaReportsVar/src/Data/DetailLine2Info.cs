/*
 * Decides whether a second detail line is selected and builds one IF-formula template per detail
 * line, each with a placeholder for the formula's value. Once a template is built, a formula
 * placed in it yields its value only on that line and 0 elsewhere. The caller must run
 * PrepareIfVariableFormulas while IsSelected is true before GetDetailLine1Formula or
 * GetDetailLine2Formula, because the templates stay null until then. Templates come from a
 * detail-line column in the primary table, else from paired date filters, else pass the value
 * through unchanged.
 */
using JetBrains.Annotations;
using System;
using TelveTro.Common;

namespace TelveTro.PracticeSchema.Reports.Variables.Data
{
	public class DetailLine2Info
	{
		private string _detailLine1IfVariableFormula;
		private string _detailLine2IfVariableFormula;

		public bool IsAllowed { get; private set; }
		public bool IsSelected { get; private set; }
		public bool IsDetailLineColumnSource { get; private set; }

		//-----

		internal DetailLine2Info()
			: this(false, null)
		{
		}

		public DetailLine2Info(bool isAllowed, [CanBeNull] UserReportOptions userOptions)
		{
			IsAllowed = isAllowed;
			// Selected only when allowed, options are given and the second line's date range is
			// not None; with null options it stays false.
			IsSelected = isAllowed && userOptions != null && userOptions.DetailLine2.DateRange != DataEnumerations.DetailDateRange.None;
		}

		//-----

		public void PrepareIfVariableFormulas([NotNull] ReportSourceData sourceData)
		{
			if (!IsSelected)
				throw new InvalidOperationException();

			if (sourceData == null)
				throw new ArgumentNullException("sourceData");

			//-----

			var source = sourceData.PrimaryTable == "Accounts_Receivable_Detail" ? "Accounts Receivable Detail"
						: sourceData.PrimaryTable == "Production_And_Billing_Posted" ? "Production And Billing Posted" : null;

			if (source != null)
			{
				var pattern = StringFormatter.Format("[IF({0} detail line({0}) = {{0}}, ##_IF_VALUE_##, 0)]", source);
				IsDetailLineColumnSource = true;
				_detailLine1IfVariableFormula = InvariantCulture.Format(pattern, 1);
				_detailLine2IfVariableFormula = InvariantCulture.Format(pattern, 2);
				return;
			}

			// Without a detail-line column, the date filters for both lines separate them; both
			// must be present, or neither is used.
			var sourceDataFilters = sourceData.AdditionalSourceData.SourceDataFilters;
			var detailLine1Filter = sourceDataFilters.FindFieldValue("Detail Line Date From(1)");
			var detailLine2Filter = sourceDataFilters.FindFieldValue("Detail Line Date From(2)");
			if (detailLine1Filter != null && detailLine2Filter != null)
			{
				_detailLine1IfVariableFormula = GetDetailLineIfVariableFormula(detailLine1Filter);
				_detailLine2IfVariableFormula = GetDetailLineIfVariableFormula(detailLine2Filter);
				return;
			}

			// No way to tell the lines apart, so both templates simply pass the value through.
			_detailLine1IfVariableFormula = _detailLine2IfVariableFormula = "[##_IF_VALUE_##]";
		}

		public string GetDetailLine1Formula(string formulaText)
		{
			return GetDetailLineFormula(formulaText, _detailLine1IfVariableFormula);
		}

		public string GetDetailLine2Formula(string formulaText)
		{
			return GetDetailLineFormula(formulaText, _detailLine2IfVariableFormula);
		}

		private static string GetDetailLineIfVariableFormula(SourceDataFilter dateFromFilter)
		{
			// The to-date filter hangs off the from-date filter, so the IF tests both bounds of
			// one line's date range.
			var dateToFilter = dateFromFilter.AdditionalFilter;
			return StringFormatter.Format("[IF({0} {1} {2} AND {3} {4} {5}, ##_IF_VALUE_##, 0)]",
					dateFromFilter.FieldName, dateFromFilter.ComparisonOperator, PracticeFormulaUtility.StripBrackets(dateFromFilter.FieldValue),
					dateToFilter.FieldName, dateToFilter.ComparisonOperator, PracticeFormulaUtility.StripBrackets(dateToFilter.FieldValue));
		}

		private static string GetDetailLineFormula(string formulaText, string detailLineIfVariableFormula)
		{
			// The formula text goes through StripBrackets before replacing the placeholder, since
			// the template supplies its own outer brackets.
			return detailLineIfVariableFormula.Replace("##_IF_VALUE_##", PracticeFormulaUtility.StripBrackets(formulaText));
		}
	}
}
