/*
 * Maps OutputOverride values to display strings and back. Only None and Description are handled,
 * and any other value throws NotSupportedException in both directions.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace TelveTro.Practice.Reports.CustomLayout
{
	public static class OutputOverrides
	{
		/// <summary>
		/// noneNull picks what None yields: null when true, the angle-bracket none text when false.
		/// </summary>
		private static string GetDescription(OutputOverride outputOverride, bool noneNull)
		{
			if (outputOverride == OutputOverride.None)
			{
				return !noneNull ? ReportUtility.AngleBrackets_None : null;
			}

			if (outputOverride == OutputOverride.Description)
			{
				return ReportStrings.Report_Description;
			}

			throw new NotSupportedException();
		}

		public static OutputOverride GetValue(string description)
		{
			if (description == ReportUtility.AngleBrackets_None)
			{
				return OutputOverride.None;
			}

			if (description == ReportStrings.Report_Description)
			{
				return OutputOverride.Description;
			}

			throw new NotSupportedException();
		}

		public static string GetDisplay(OutputOverride outputOverride)
		{
			return GetDescription(outputOverride, true);
		}

		/// <summary>
		/// Builds a fresh list on each get. None appears as the angle-bracket text, which GetValue
		/// maps back. Any enum member other than the two handled ones makes this getter throw.
		/// </summary>
		public static ReadOnlyCollection<string> Descriptions
		{
			get { return Enumerable.Cast<OutputOverride>(System.Enum.GetValues(typeof (OutputOverride))).Select(outputOverride => GetDescription(outputOverride, false)).ToList().AsReadOnly(); }
		}
	}
}
