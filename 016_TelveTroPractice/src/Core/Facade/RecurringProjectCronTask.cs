using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.License;
using TelveTro.Common.Log;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.Practice.Core.Facade
{
    /// <summary>
    /// A background task that generates a project that occurs regularly.
    /// </summary>
    [PublicAPI]
    public sealed class RecurringProjectCronTask : AppLockCronTask
    {
        /// <summary>
        /// True until the missing-generation-date view returns nothing; after that the scan reads
        /// the computed view, which is restricted to items whose next generation date is on or
        /// before today.
        /// </summary>
        private bool _findMissingGenerationDate;
        private readonly int _previousFirmId;
        private readonly ProjectSetupFacade _projectFacade;
        /// <summary>
        /// Together with _scheduleItemKey, this is the cursor of the last item handled. Zero in
        /// either key restarts the scan from the lowest series key.
        /// </summary>
        private int _scheduleItemSeriesKey;
        private int _scheduleItemKey;
        private readonly DataSet _scheduleItemDataSet;
        private readonly FieldReference[] _projectFields;
        private readonly int _lockDelaySeconds;
        private readonly int _delaySeconds;

        /// <summary>
        /// Construct an instance.
        /// </summary>
        /// <param name="dataService">A data service that is configured with user permissions.</param>
        public RecurringProjectCronTask([NotNull] IDataService dataService) : base(dataService, "ProjectGeneration for ")
        {
            // The firm id is captured once here. TaskAction compares it against the live license
            // and stops the task for good when they differ.
            var license = (CommonLicenseData)DataService.License;
            _previousFirmId = license.FirmId;
            ResetProjectData();
            // The fallback is 30*60 = 1800 seconds, i.e. 30 minutes. A zero or negative setting
            // also falls back to it, so a lost lock never causes an immediate retry loop.
            _lockDelaySeconds = AppConfigFile.GetKeyData("ProjectGenerationLockDelaySeconds", 30*60);
            if (_lockDelaySeconds <= 0)
            {
                _lockDelaySeconds = 30*60;
            }
            // Zero is allowed and means the next item is taken up right away. Only a negative
            // value falls back to 1 second.
            _delaySeconds = AppConfigFile.GetKeyData("ProjectGenerationDelaySeconds", 1);
            if (_delaySeconds < 0)
            {
                _delaySeconds = 1;
            }
            var initialDelay = AppConfigFile.GetKeyData("ProjectGenerationInitialDelaySeconds", 10);
            if (initialDelay >= 0)
            {
                NextFireTime = DateTime.Now.AddSeconds(initialDelay);
            }
            else
            {
                // Most of the time when this background task is initialized, it will be set to be
                // run at midnight.  However, we need to support the case where this task needs to
                // be enabled on demand.  Therefore, by setting the initial delay to -1 we are
                // effectively saying that this task is to be run on demand only.  Logically this
                // should be DateTime.MinValue, but I have found that sometimes a race condition occurs
                // where this task might be scheduled to be run before we are able to cancel it.
                // This will instead ensure that the cancellation occurs first.
                //
                NextFireTime = DateTime.MaxValue;
            }
            _projectFacade = new ProjectSetupFacade();
            // Existing relations are cleared and then rebuilt from the data service so they match
            // this connection's schema.
            _projectFacade.Relations.Clear();
            EntityTools.AddRelations(dataService, _projectFacade);
            // The "import_in_progress" flag is set on the project table of both data sets that
            // generation writes through.
            _projectFacade.Tables[ProjectEntity._TableName].ExtendedProperties.Add("import_in_progress", true);

            _projectFields = Project.GetProjectFieldsForGeneration();
            _scheduleItemDataSet = ScheduleItem.CreateGeneralDataSet(dataService);
            _scheduleItemDataSet.Tables[ProjectEntity._TableName].ExtendedProperties.Add("import_in_progress", true);
        }

        // NOTE: In theory, we should have to do this because this is part of a background task.
        // I anticipate instantiating a new instance each time, but there are cases in the
        // instance where the task hangs around somewhere else that we need this code.
        //
        private void ResetProjectData()
        {
            _scheduleItemSeriesKey = 0;
            _scheduleItemKey = 0;
            _findMissingGenerationDate = true;
        }

        // HACK: Lots of knowledge of internal tables, but for performance...
        //
        private static DataRow GetNextScheduleItemCandidate(ICommonDataService dataService, int previousScheduleItemSeriesKey, int previousScheduleItemKey, DateTime targetDate, bool findMissingGenerationDate)
        {
            string view;
            // No more than two entries are ever added: the date restriction and the resume cursor.
            // The where-clause builder below depends on that.
            var restrictions = new List<string>();
            if (findMissingGenerationDate)
            {
                view = "Recurring_Schedule_Item_Generation_Missing_Candidate_View";
            }
            else
            {
                view = "Recurring_Schedule_Item_Generation_Computed_Candidate_View";
                restrictions.Add(string.Format(CultureInfo.InvariantCulture, "(next_generation_date <= {0})", Entities.GetSqlFormattedDate(targetDate)));
            }
            // Resuming is done by the compound key (series, item). A row qualifies when it is in a
            // later series, or in the same series with a higher item key. For example, after (5,
            // 12) the scan accepts (5, 13) and (6, 1) but not (5, 12).
            if (previousScheduleItemSeriesKey != 0 && previousScheduleItemKey != 0)
            {
                restrictions.Add(string.Format(CultureInfo.InvariantCulture, @"(
	(schedule_item_series_KEY = {0} AND schedule_item_KEY > {1}) 
OR 
	schedule_item_series_KEY > {0}
)", previousScheduleItemSeriesKey, previousScheduleItemKey));
            }

            string whereClause;
            if (restrictions.Count > 0)
            {
                // HACK: This is a little kludgey, but we currently only need to deal with two restrictions.
                //
                whereClause = "WHERE " + restrictions[0];
                if (restrictions.Count > 1)
                {
                    whereClause = whereClause + " AND " + restrictions[1];
                }
            }
            else
            {
                whereClause = string.Empty;
            }

            var fields = new[]
            {
                Fields.ScheduleItemSeriesKey,
                Fields.ScheduleItemKey,
                Fields.TargetDate,
                Fields.GenerationDateBasedOnFiscalYearEnd,
                Fields.GenerationDateMustOccurOnWeekdays,
                Fields.GenerationDay,
                Fields.GenerationMonth,
                Fields.RecurrenceGenerationMethodKey,
                Fields.RecurrenceRule,
                Fields.ExpirationDateUtc,
                Fields.ExpirationOccurrences,
                Fields.GenerateDescriptionsFromProject,
                Fields.GenerateEngagementFromProject,
                Fields.GenerateGroupingsFromProject,
                Fields.GenerateAssignedFromProject,
                Fields.GenerateNotesFromProject,
                Fields.GenerateLinksFromProject,
                Fields.GenerateCustomValuesFromProject,
                Fields.GenerateTasksFromProject,
                Fields.GenerateCalendarEntriesFromProject,
                Fields.GenerateDescriptionsFromTask,
                Fields.GenerateAssignedFromTask,
                Fields.GenerateCalendarEntriesFromTask,
                Fields.GenerateNotesFromTask,
                Fields.GenerateLinksFromTask,
                Fields.GenerateCustomValuesFromTask,
                Fields.BudgetGenerationKey,
                Fields.GenerateBudgetedHoursFactor,
                Fields.GenerateBudgetedAmountFactor,
                Fields.FiscalYearEndMonth,
                Fields.TargetStartDay,
                Fields.TargetStartMonth,
                Fields.StartTargetDateMethodKey,
                Fields.TargetCompleteDay,
                Fields.TargetCompleteMonth,
                Fields.CompleteTargetDateMethodKey
            };

            // Only one row is fetched per call, so each timer tick handles at most one item. The
            // cursor above is what walks the scan forward.
            var candidateSql = StringFormatter.Format(
                @"SELECT TOP 1 * 
FROM dbo.{0}
{1}
ORDER BY schedule_item_series_KEY", view, whereClause);
            Expression candidateExpression = new QueryReference(candidateSql, fields);
            return dataService.QueryRow(candidateExpression);
        }

        private static void SetProjectGenerationDate(ICommonDataService dataService, int scheduleItemSeriesKey, DateTime nextGenerationDate)
        {
            // Fetch any existing record.
            //
            var dataSet = (ScheduleItemGenerationDateEntity.Instance).GetEmpty();
            var table = dataSet.Tables[ScheduleItemGenerationDateEntity._TableName];
            // The query is restricted to this series key, and the result is projected down to the
            // columns of the empty table so the Merge lines up.
            Expression expression = Entities.ScheduleItemGenerationDate.Restrict(Fields.ScheduleItemSeriesKey == scheduleItemSeriesKey).DropAllBut(FieldReference.FromDataTable(table));
            var existing = dataService.QueryTable(ScheduleItemGenerationDateEntity._TableName, expression);
            dataSet.Merge(existing);

            // If there is a record, update it. (This should never happen, but it is safer to overwrite.)
            // If there is not a record, create it.
            //
            DataRow dataRow;
            if (table.Rows.Count > 0)
            {
                dataRow = table.Rows[0];
                // The value is written only when it differs, so an unchanged row leaves HasChanges
                // false and no update is sent.
                if (dataRow[(string) ScheduleItemGenerationDateEntity.NextGenerationDate] as DateTime? != nextGenerationDate)
                {
                    dataRow[(string) ScheduleItemGenerationDateEntity.NextGenerationDate] = nextGenerationDate;
                }
            }
            else
            {
                dataRow = table.NewRow();
                dataRow[(string)ScheduleItemGenerationDateEntity.ScheduleItemSeriesKey] = scheduleItemSeriesKey;
                dataRow[(string)ScheduleItemGenerationDateEntity.NextGenerationDate] = nextGenerationDate;
                table.Rows.Add(dataRow);
            }
            if (dataSet.HasChanges())
            {
                dataService.Update2(dataSet);
                if (dataSet.HasErrors)
                {
                    // This logging might be unnecessary.  If the project generation date table update
                    // fails, the next candidate for the same schedule item series key will cause this
                    // tasks to quit executing.
                    //
                    Logger.Warning("Could not update the project generation date table. Errors: " + dataSet.GetFirstError());
                }
            }
        }

        /// <summary>
        /// Execute the task.
        /// </summary>
        protected override void TaskAction()
        {
            var license = (CommonLicenseData)ServiceManager.CurrentDataService.License;
            // Once NextFireTime is MaxValue the task never fires again. The lock is not taken and
            // no data is touched.
            if (_previousFirmId != license.FirmId)
            {
                // The firm has changed since this task was created, so stop running it.
                //
                NextFireTime = DateTime.MaxValue;
            }
            else if (GetExclusiveAppLock())
            {
                GenerateNextProject(DataService);
            }
            else
            {
                // NOTE: If another process holds the lock, we will not try this item again until
                // after our safety delay has expired.
                //
                Reset();
            }
        }

        /// <summary>
        /// Reset the next fire time.
        /// </summary>
        private void Reset()
        {
            ResetProjectData();
            // Clearing the cursor means the next run starts a full scan again, beginning with the
            // missing-date view.
            NextFireTime = DateTime.Now.AddSeconds(_lockDelaySeconds);
        }

        private void GenerateNextProject(IDataService dataService)
        {
            var today = DateTime.Today;
            // The cursor and mode carry over from the previous tick, so successive ticks walk
            // through the candidates one at a time.
            var candidateRow = GetNextScheduleItemCandidate(dataService, _scheduleItemSeriesKey, _scheduleItemKey, today, _findMissingGenerationDate);
            if (candidateRow == null)
            {
                // The computed view is queried only after the missing view is exhausted, and with
                // a cleared cursor, so it too starts from the lowest key.
                if (_findMissingGenerationDate)
                {
                    ResetProjectData();
                    _findMissingGenerationDate = false;
                    candidateRow = GetNextScheduleItemCandidate(dataService, _scheduleItemSeriesKey, _scheduleItemKey, today, _findMissingGenerationDate);
                }
                if (candidateRow == null)
                {
                    // Nothing is left to generate, so run again at the next 2 AM.
                    // This also prevents the scan from executing repeatedly if there is a problem with data
                    // integrity.
                    //
                    ResetProjectData();
                    var now = DateTime.Now;
                    var next = now.Date;
                    // Example: at 01:30 the next run is at 02:00 today; at 02:00 or later it is at
                    // 02:00 tomorrow.
                    if (now.Hour >= 2)
                    {
                        next = next.AddDays(1);
                    }
                    NextFireTime = next.AddHours(2);
                    return;
                }
            }
            _scheduleItemSeriesKey = candidateRow.Field<int>((string)ScheduleItemLastInSeriesEntity.ScheduleItemSeriesKey);
            _scheduleItemKey = candidateRow.Field<int>((string)ScheduleItemLastInSeriesEntity.ScheduleItemKey);
            var scheduleItemType = candidateRow.Field<ScheduleItemType>((string)ScheduleItemLastInSeriesEntity.ScheduleItemTypeKey);
            var targetDate = candidateRow.Field<DateTime>((string)ScheduleItemLastInSeriesEntity.TargetDate);

            // Get the next generation date
            var nextGenerationDate = Project.GetNextGenerationDate(candidateRow,
                candidateRow["fiscal_year_end_month"] as int?, targetDate.AddDays(1));
            // When the next date is still in the future, nothing is generated. The date is only
            // recorded so the item drops out of the missing-date view, and the scan moves on after
            // the short delay.
            if (nextGenerationDate.HasValue && nextGenerationDate.Value > today)
            {
                // Our underlying tasks really want to have a complete set of information in
                // order to generate an item.  Therefore, we have a special system table which
                // we populate with the next tentative generation date.  I believe this is good
                // enough to keep the Generation Service to generate this item too early.
                //
                SetProjectGenerationDate(dataService, _scheduleItemSeriesKey, nextGenerationDate.Value);
                NextFireTime = DateTime.Now.AddSeconds(_delaySeconds);
                return;
            }

            // There are two different kinds of generation that could happen.  We need to support
            // both until we change over to the newer one.
            //
            Tuple<GenerationErrorType, string> error;
            if (scheduleItemType == ScheduleItemType.Project)
            {
                DataSetTools.Clear(_projectFacade);
                var result = dataService.QueryTables(new[]
                {
                    new TableQuery(ProjectEntity._TableName,
                        Entities.Project.Restrict(Fields.ScheduleItemKey == _scheduleItemKey)
                            .DropAllBut(_projectFields)
                            .Drop(Fields.AssignedStaffList)
                            .Extend(Fields.AssignedStaffList, string.Empty))
                });
                var projectTable = result.Tables[ProjectEntity._TableName];

                // This assumes the query returned at least one project row for the schedule item
                // key. With zero rows the indexer throws.
                var project = projectTable.Rows[0];

                // We lock the "next" item to generate for the remainder of the code.
                //
                if (!GetExclusiveAppLock())
                {
                    Reset();
                    return;
                }
                var projectDataSet = new DataSet {Locale = CultureInfo.InvariantCulture};
                var projectModule = new Project(projectDataSet, dataService);
                var projectTemplateKey = project[(string)ProjectEntity.ProjectTemplateKey];
                var clientKey = project[(string)ProjectEntity.EngagementClientKey];
                error = projectModule.Generate(projectTemplateKey, clientKey, targetDate, null, true, project, candidateRow, true,  _projectFacade, false);
            }
            else
            {
                if (!GetExclusiveAppLock())
                {
                    Reset();
                    return;
                }
                // The shared data set is cleared so rows from the previous item are not saved
                // again with this one.
                DataSetTools.Clear(_scheduleItemDataSet);
                error = ScheduleItem.Generate(dataService, _scheduleItemKey, targetDate, null, true, candidateRow, true, _scheduleItemDataSet);
            }
            // A failed generation is only logged. The cursor has already moved past this item, so
            // the scan continues rather than retrying it.
            if (!string.IsNullOrEmpty(error.Item2))
            {
                var message = string.Format(CultureInfo.InvariantCulture, "Item of type {0} not generated for schedule_item_series_KEY = {1}, schedule item key = {2}, current_due_date = {3}: {4} ",
                    scheduleItemType, _scheduleItemSeriesKey, _scheduleItemKey, targetDate, error.Item2);
                Logger.Warning(message);
            }
            // Both branches reschedule after the short delay so that the next candidate gets
            // processed.
            NextFireTime = DateTime.Now.AddSeconds(_delaySeconds);
        }
    }
}
