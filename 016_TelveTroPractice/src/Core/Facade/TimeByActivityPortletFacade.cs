/*
 * Fills a two-column table of activity descriptions and total units for one staff member from the
 * portlet data source. It also exposes the sheet date read from the first result row.
 */
using System;
using System.Data;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Core.Facade
{
    public class TimeByActivityPortletFacade : DataTable
    {
        public TimeByActivityPortletFacade()
        {
            SetSchema();
        }

        private void SetSchema()
        {
            TableName = "TimeByActivity";

            Columns.Add("ActivityDescription");
            Columns.Add("TotalUnits", typeof(decimal));
        }

        /// <summary>
        /// Rows and the date are reset before the query, so a missing result table or an empty
        /// result leaves the table empty and LatestSheetDate at DateTime.MinValue.
        /// </summary>
        public void Load(int staffKey)
        {
            Rows.Clear();
            _latestSheetDate = DateTime.MinValue;
            IDataService dataService = ServiceManager.CurrentDataService;
            DataSet data =
                    dataService.GetByKey("Staff_Time_By_Activity_Portlet_Data",
                                         "staff_KEY",
                                         staffKey);
            if (!data.Tables.Contains("Staff_Time_By_Activity_Portlet_Data"))
            {
                return;
            }
            DataTable timeByActivity =
                    data.Tables["Staff_Time_By_Activity_Portlet_Data"];
            if (timeByActivity.Rows.Count == 0)
            {
                return;
            }
            _latestSheetDate = (DateTime) timeByActivity.Rows[0]["sheet_date"];
            foreach (DataRow thisRow in timeByActivity.Rows)
            {
                DataRow newRow = NewRow();
                newRow["ActivityDescription"] = thisRow["activity__description"];
                // The cast needs total_units to hold a decimal, so a null value throws here.
                newRow["TotalUnits"] = (decimal) thisRow["total_units"];
                Rows.Add(newRow);
            }
        }

        public DateTime LatestSheetDate => _latestSheetDate;

        private DateTime _latestSheetDate = DateTime.MinValue;
    }
}
