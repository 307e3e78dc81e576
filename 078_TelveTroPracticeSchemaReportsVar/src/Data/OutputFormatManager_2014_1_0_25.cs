/*
 * Maps raw masks and date format patterns back to output format type names, reversing the numeric
 * map and asking OutputFormatDates for date names. It also supplies a formula update that rewrites
 * the first Date Format parameter from a pattern into a date type name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables.Data
{
	public static class OutputFormatManager_2014_1_0_25
	{
		/// <summary>
		/// Built on first use from the provider-free numeric map, so its masks use comma, dot and
		/// "$" whatever the culture.
		/// </summary>
		private static Dictionary<string, string> _outputFormatToNumericFormatType;

		public static ReadOnlyCollection<IUpdateFormula> ConvertDateFormatPatternToOutputFormatDate
		{
			get
			{
				Func<ParameterItemBase, ParameterItemBase> modifier = parameter =>
				{
					var stringParameter = parameter as StringParameter;
					// A parameter that is neither StringParameter nor StringInQuotes throws
					// InvalidCastException at this cast.
					string text = stringParameter != null ? stringParameter.Text : ((StringInQuotes) parameter).Text;
					DataEnumerations.OutputFormatDate? outputFormatDate = GetOutputFormatDate(text);
					// A recognized pattern is replaced by the date type's name; anything else is
					// returned unchanged.
					if (outputFormatDate != null)
						return new StringParameter(outputFormatDate.Value.ToString());
					return parameter;
				};

				return new List<IUpdateFormula> { PracticeFormulaUtility.ReplaceParameter("Date Format", 1, modifier) }.AsReadOnly();
			}
		}

		public static string GetOutputFormatType(string outputFormat)
		{
			if (String.IsNullOrEmpty(outputFormat))
				return null;

			if (_outputFormatToNumericFormatType == null)
			{
				_outputFormatToNumericFormatType = OutputFormatManager.MapNumericFormatTypeToPattern().ToDictionary(entry => entry.Value, entry => entry.Key); // Reverse meaning of dictionary keys and values
			}

			string outputFormatType;
			if (_outputFormatToNumericFormatType.TryGetValue(outputFormat, out outputFormatType))
			{
				// Percentage "x-" becomes ",-", so "0.00%" maps to "Percentage.2x-" then
				// "Percentage.2,-"; a trailing 'p' becomes ')', so "#,##0.00;(#,##0.00)" gives
				// "Number.2,)".
				if (StringOrdinal.StartsWith(outputFormatType, "Percentage."))
					outputFormatType = outputFormatType.Replace("x-", ",-");
				else if (StringOrdinal.EndsWith(outputFormatType, "p"))
					outputFormatType = outputFormatType.Replace("xp", "x)").Replace(",p", ",)");
				return outputFormatType;
			}

			DataEnumerations.OutputFormatDate? dateOutputFormat = GetOutputFormatDate(outputFormat);
			// A mask that is neither numeric nor a known date pattern is reported as "Custom".
			return dateOutputFormat == null ? OutputFormatManager.CustomOutputFormatType : dateOutputFormat.Value.ToString();
		}

		private static DataEnumerations.OutputFormatDate? GetOutputFormatDate(string outputFormat)
		{
			return DataEnumerations.OutputFormatDates.GetOutputFormatDate_2014_1_0_25(outputFormat);
		}
	}
}
