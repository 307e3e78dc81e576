/*
 * Holds one report formula and the value it yields for a row. Its static helpers treat a null
 * parameter, or one without a formula, as absent, so callers can pass optional parameters without
 * checking them.
 */
using TelveTro.Practice.Reports.Custom;

namespace TelveTro.Practice.Reports.DrillDown
{
	#region File Summary
	//=======================================================
	//
	//
	// Class: LinkInfoParameter
	//
	// Summary: This class contains code for evaluating parameter
	//=======================================================
	#endregion
	class LinkInfoParameter
	{
		private readonly string _formula;

		internal object Value { get; set; }

		internal LinkInfoParameter(string formula = null)
		{
			this._formula = formula;
		}

		/// <summary>
		/// Copies only the formula, and Value is left empty for the next evaluation.
		/// </summary>
		internal static LinkInfoParameter Clone(LinkInfoParameter param)
		{
			return param != null ? new LinkInfoParameter(param._formula) : null;
		}

		internal static void AddFormula(LinkInfoParameter param, CustomReport customReport)
		{
			if (param != null && param._formula != null)
			{
				customReport.Engine_AddFieldFormula(param._formula);
			}
		}

		internal static void EvaluateFormula(LinkInfoParameter param, CustomReport customReport)
		{
			if (param != null && param._formula != null)
			{
				// Overwrites Value with the engine's result for the report's current data row.
				param.Value = customReport.Engine_EvaluateTextForCurrentDataRow(param._formula);
			}
		}
	}
}
