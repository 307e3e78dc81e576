/*
 * Holds chart settings that travel as a string stored in the chart control's Tag and are read and
 * written through ReportUtility serialization. Deserialize throws InvalidOperationException when
 * the Tag is empty or parsing yields null, so callers get either an instance or an exception.
 * AdjustGroupLevel clamps a group level to the formula engine's summary grouping list.
 */
using System;
using System.Collections.Generic;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using DataDynamics.ActiveReports;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.CustomLayout
{
	public class ChartControlOptions
	{
		public List<string> TextResourceList { get; set; }

		public List<int> AggregateFunctionGroupLevelList { get; set; }

		public int GroupLevel { get; set; }

		public bool IsPivoted { get; set; }

		public bool UseDescriptions { get; set; }

		internal ChartControlData ChartControlData { get; set; }

		[NotNull]
		public static ChartControlOptions Deserialize([NotNull] ChartControl chartControl)
		{
			// A Tag that is not a string throws InvalidCastException here.
			string serializedChartOptions = (string) chartControl.Tag;

			if (String.IsNullOrEmpty(serializedChartOptions))
			{
				throw new InvalidOperationException("chartOptions");
			}
			ChartControlOptions chartControlOptions = ReportUtility.Deserialize<ChartControlOptions>(serializedChartOptions);

			if (chartControlOptions == null)
			{
				throw new InvalidOperationException("chartControlOptions");
			}
			return chartControlOptions;
		}

		[NotNull]
		public string Serialize()
		{
			return ReportUtility.Serialize(this);
		}

		public void InspectGroupLevel([NotNull] CustomReportLayout customLayout, int maxGroupLevel)
		{
			if (!PracticeReportFormulaEngine.IsLeadReportDeveloperDebugMachine())
			{
				return;
			}

			int adjustedGroupLevel = GroupLevel + (customLayout.IsMainInvoiceLayout() ? 2 : 1);
		}

		/// <summary>
		/// With 3 summary groupings, level 5 becomes 2 and level 1 stays 1. A subreport always gets
		/// the last index, Count - 1, and an empty list gives -1.
		/// </summary>
		public static int AdjustGroupLevel(int groupLevel, [NotNull] PracticeReportFormulaEngine formulaEngine)
		{
			var summaryGroupingList = formulaEngine.SummaryGroupingList;

			if (groupLevel >= summaryGroupingList.Count || formulaEngine.IsSubReport)
			{
				return summaryGroupingList.Count - 1;
			}
			return groupLevel;
		}
	}
}
