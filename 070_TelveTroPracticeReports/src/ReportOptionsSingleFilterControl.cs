using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema.Reports.Variables.Data;

namespace TelveTro.Practice.Reports
{
    /// <summary>
    /// A filter line as the report options show it. For a report run it describes the lines of
    /// the chosen filter (what is filtered, the method and the values) for the report's cover
    /// sheet and filter variables.
    /// </summary>
    public class ReportOptionsSingleFilterControl : SingleFilterControl, IFilterReportOptions
    {
        /// <summary>The first open form of the application, or null when none is open.</summary>
        public static Form FirstApplicationOpenForm => Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;

        public List<FilterReportOption> GetFilterReportOptionList(int filterId, FilterConfigurationDataSet filterData, ICommonDataService dataService)
        {
            var list = new List<FilterReportOption>();
            if (filterData == null)
            {
                return list;
            }
            foreach (FilterConfigurationDataSet.FilterLineRow line in filterData.FilterLine.Rows)
            {
                if (line.RowState == System.Data.DataRowState.Deleted || line.FilterID != filterId || !line.IsFilterLineComplete())
                {
                    continue;
                }
                FilterConfigurationDataSet.FilterBaseTypeRow baseType = line.FilterBaseTypeRow;
                string selection = baseType != null ? baseType.Description : InvariantCulture.ToString(line.FilterBaseTypeID);
                string from = line.IsFromValueNull() ? string.Empty : line.FromValue;
                string to = line.IsToValueNull() ? string.Empty : line.ToValue;
                FilterConfigurationDataSet.FilterSelectRow[] selected = line.GetFilterSelectRows();
                FilterMethod method;
                if (FilterMethodHelper.IsValueAnOperator(to))
                {
                    method = FilterMethodHelper.ConvertFromOperator(to);
                    to = string.Empty;
                }
                else
                {
                    method = selected.Length > 0 ? FilterMethod.Selected : to.Length > 0 ? FilterMethod.Range : FilterMethod.Single;
                }
                if (selected.Length > 0)
                {
                    from = string.Join(", ", selected.Select(s => InvariantCulture.ToString(s.Selected)));
                }
                list.Add(new FilterReportOption(selection, method.ToString(), from, to));
            }
            return list;
        }
    }
}
