/*
 * Sets the calendar category key on one schedule entry and returns the first update error as a
 * string, or an empty string when nothing failed.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    internal static class CalendarCategoryUpdater
    {
        public static string UpdateScheudleEntryCategoryKey(ICommonDataService dataService, int scheduleEntryKey, object calendarCategoryKeyValue)
        {
            var retrievalQuery = PracticeSchema.Entities.ScheduleEntry.Restrict(PracticeSchema.Fields.ScheduleEntryKey == scheduleEntryKey);
            DataTable entryTable = PracticeSchema.ServiceManager.CurrentDataService.QueryTable("Schedule_Entry", retrievalQuery);
            // Only an exact single match is edited; zero or several matching rows skip the update
            // and still return an empty string, so the caller reports no error.
            if (entryTable.Rows.Count == 1)
            {
                var dataSet = PracticeSchema.ScheduleEntryEntity.Instance.GetEmpty();
                // Merging into the entity's empty data set gives the row that set's schema before
                // the update; the assigned value may be a key or DBNull to clear the category.
                dataSet.Merge(entryTable);
                dataSet.Tables["Schedule_Entry"].Rows[0][PracticeSchema.ScheduleEntryEntity.CalendarCategoryKey] = calendarCategoryKeyValue;

                var modifiedData = dataService.Update(dataSet);
                if (modifiedData.HasErrors)
                {
                    return modifiedData.GetFirstError();
                }
            }
            return string.Empty;
        }
    }
}
