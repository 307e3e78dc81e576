/*
 * Gives chart-specific names to the shared custom-node presenter's load, add, update and delete
 * operations, bound to the custom chart entity. Each change returns the base class's first error
 * text, or null on success.
 */
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

using System.Data;

namespace TelveTro.Practice.Reports.Design {
    internal class CustomChartPresenter : CustomNodePresenter {
        internal CustomChartPresenter(ICommonDataService dataService, bool updateCharts)
            : base(CustomChartEntity.Instance, dataService, updateCharts) {
        }

        internal DataRowCollection CustomChartRows { get { return Rows; } }

        internal void LoadCustomCharts(string ownerTableName) {
            LoadRows(ownerTableName);
        }

        internal string AddCustomChart(out int customChartKey, string description, string chart) {
            // The type key is always the chart value, so every chart row added or updated through
            // this class gets the same type.
            return AddRow(out customChartKey, description, chart, CustomChartType.Chart);
        }

        internal string UpdateCustomChart(int customChartKey, string description, string chart) {
            return UpdateRow(customChartKey, description, chart, CustomChartType.Chart);
        }

        internal string DeleteCustomChart(int customChartKey) {
            return DeleteRow(customChartKey);
        }
    }
}
