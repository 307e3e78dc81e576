/*
 * A formula engine whose Options can be reshaped with Adjust to a given number of blank report
 * groups and up to two detail lines. Each part of Options is rebuilt only when its requested value
 * differs from the current one, so calling Adjust again with the same arguments leaves Options
 * unchanged.
 */
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;

namespace TelveTro.PracticeSchema.Reports.Variables.DataVariables
{
    /// <summary>
    /// Report formula engine whose report groups and detail lines can be adjusted to match a report.
    /// </summary>
    public class PracticeReportMinimalEngine : PracticeReportFormulaEngine
    {
        /// <summary>
        /// Holds the detail line count last applied by Adjust, used to skip rebuilding the detail
        /// lines.
        /// </summary>
        private int _detailLineCount;

        public PracticeReportMinimalEngine(IDataService dataService)
            : base(dataService)
        {
            ResetEngineData();
        }

        public void Adjust(int groupByCount, int detailLineCount, string detailLineBasedOn)
        {
            if (Options.ReportGroups.Count != groupByCount)
            {
                // When the count differs, all existing groups are replaced by blank ones, and any
                // settings on them are lost.
                Options.ReportGroups.Clear();

                for (int i = 0; i < groupByCount; ++i)
                {
                    Options.AddBlankReportGroup();
                }
            }

            // -1 is treated as 0. Counts above 2 still create only two detail lines, but the value
            // is stored as given.
            detailLineCount = (detailLineCount == -1) ? 0 : detailLineCount;
            if (_detailLineCount != detailLineCount)
            {
                _detailLineCount = detailLineCount;
                Options.DetailLine1 = detailLineCount >= 1 ? new DetailLineOption() : null;
                Options.DetailLine2 = detailLineCount >= 2 ? new DetailLineOption() : null;
            }

            if (Options.DetailLineBasedOn != detailLineBasedOn)
            {
                Options.DetailLineBasedOn = detailLineBasedOn;
                // Only detail lines that exist get a default date range basis; null lines are
                // skipped in SetDateRangeBasedOn.
                SetDateRangeBasedOn(Options.DetailLine1, detailLineBasedOn);
                SetDateRangeBasedOn(Options.DetailLine2, detailLineBasedOn);
            }
        }

        private static void SetDateRangeBasedOn(DetailLineOption detailLineOption, string detailLineBasedOn)
        {
            if (detailLineOption != null)
            {
                detailLineOption.DateRangeBasedOn = DateRangeBasedOnOptions.GetDefault(detailLineBasedOn);
            }
        }
    }
}
