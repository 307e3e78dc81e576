/*
 * These static helpers guard edits to schedule items held in an ADO.NET DataSet. One finds future
 * schedule entries whose staff member is no longer assigned and, after a prompt, deletes them.
 * Another notices changed recurrence settings on an auto-generating series, asks whether to
 * regenerate, and writes the item key and a suggested starting due date onto the series row. The
 * others merge a server query with rows from the unchanged local DataSet to find due-date bounds.
 * Nothing is kept in static state: every call works only on the rows and services passed in, and a
 * false return means the user cancelled.
 */
namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Windows.Forms;
    using TelveTro.Common;
    using TelveTro.Common.Controls.VistaStyleTaskDialog;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Glossary;
    using TelveTro.Common.Models;
    using TelveTro.Practice.Controls;
    using TelveTro.Practice.Presentation.Setup.ManageProjects;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;
    using TelveTro.PracticeSchema.TableModules;
    using TelveTro.PracticeSchema.TableModules.Models;
    using JetBrains.Annotations;

    public static class ScheduleItemUtilities
    {
        /// <summary>
        /// Returns true when no entries are affected or the user answers Yes or No, and false only
        /// on Cancel. The affected rows are non-deleted entries of this schedule item that start
        /// after the current UTC time and whose staff key matches none of the model's staff
        /// assignments. Only Yes deletes them. The prior dialog results are passed unchanged to the
        /// dialog helper.
        /// </summary>
        public static bool CheckRemoveScheduleEntryOnAssignmentRemoval([NotNull] ThreadSafeControl owner, [NotNull] ScheduleItemModel model, [CanBeNull] Dictionary<string, VistaStyleTaskDialog.TaskDialogResult> priorDialogResults)
        {
            // Start times are stored in UTC, so local now is converted before the strict
            // comparison. Entries that start exactly now, or already started, are kept.
            DateTime nowUtc = DateTime.Now.ToUniversalTime();

            DataTable scheduleEntryTable = model.DataSourceRow.Table.DataSet.Tables[ScheduleEntryEntity._TableName];
            // Deleted rows are skipped first because reading a field of a deleted DataRow throws.
            // Field<int> on the item and staff keys throws if either is DBNull. ToList fixes the
            // set before any row is deleted below.
            var scheduleEntryRows = scheduleEntryTable.AsEnumerable()
                .Where(scheduleEntryRow => scheduleEntryRow.RowState != DataRowState.Deleted
                    && scheduleEntryRow.Field<int>(ScheduleEntryEntity.ScheduleItemKey) == model.ScheduleItemKey
                    && scheduleEntryRow.Field<DateTime>(ScheduleEntryEntity.ScheduleEntryStartUtc) > nowUtc
                    && !model.StaffAssignments.Any(assignmentModel => assignmentModel.StaffKey == scheduleEntryRow.Field<int>(ScheduleEntryEntity.StaffKey)))
                .ToList();

            if (scheduleEntryRows.Count > 0)
            {
                var result = ScheduleItemDialogs.ShowRemoveScheduleEntryOnAssignmentRemovalDialog(owner, priorDialogResults);

                if (result == DialogResult.Yes)
                {
                    foreach (var scheduleEntryRow in scheduleEntryRows)
                    {
                        // Delete removes an Added row from the table at once and only marks other
                        // rows Deleted until changes are accepted or saved.
                        scheduleEntryRow.Delete();
                    }
                }

                // Yes and No both let the caller continue; only Cancel stops it, even though No
                // leaves the orphaned entries in place.
                return result != DialogResult.Cancel;
            }

            return true;
        }

        /// <summary>
        /// The prompt is shown only when the item has a parent series row, that row is Modified,
        /// its generation method supports auto generation, and one of the recurrence rule,
        /// fiscal-year-end basis or weekday columns is reported as modified. Returns false only on
        /// Cancel.
        /// </summary>
        public static bool CheckForRecurrenceRuleChanging(
            [NotNull] IWin32Window parentForm,
            [NotNull] ICommonDataService dataService,
            [NotNull] DataSet originalDataSet,
            [NotNull] ScheduleItemModel scheduleItemModel,
            ScheduleItemType scheduleItemType)
        {
            var seriesRow = scheduleItemModel.DataSourceRow.GetParentRow(ScheduleItemEntity.RelationToScheduleItemSeries);

            if (seriesRow != null)
            {
                var seriesTable = seriesRow.Table;

                var recurrenceGenerationMethodKey = seriesRow.Field<RecurrenceGenerationMethod>(ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey);

                if (seriesRow.RowState == DataRowState.Modified
                    && RecurrenceGenerationMethods.SupportsAutoGeneration(recurrenceGenerationMethodKey)
                    && (seriesRow.IsModified(ScheduleItemSeriesEntity.RecurrenceRule)
                        || seriesRow.IsModified(ScheduleItemSeriesEntity.GenerationDateBasedOnFiscalYearEnd)
                        || seriesRow.IsModified(ScheduleItemSeriesEntity.GenerationDateMustOccurOnWeekdays)))
                {
                    DateTime todayLocal = DateTime.Today;

                    // min dueDate: use The greater of today or the unchanged current due date
                    DateTime? minDueDate = ScheduleItemDateInfo.ToUtc(todayLocal, true);
                    // LINQ Max over nullable DateTime ignores nulls and returns null only when
                    // every value is null. If the current exclusive due date lies three days
                    // ahead, it wins over today.
                    minDueDate = new DateTime?[] { minDueDate, scheduleItemModel.CurrentDueDateExclusiveUtc }.Max();

                    // max dueDate: use the latest due date among all projects in this server side project series, not just those in the local busines spheres, else we could end up with gaps and duplicates accross busines spheres.
                    minDueDate = new DateTime?[] { minDueDate, GetMaxDueDateOther(dataService, originalDataSet, seriesRow.Field<int>(ScheduleItemSeriesEntity.ScheduleItemSeriesKey), minDueDate ?? DateTime.MinValue) }.Max();

                    // By now minDueDate also covers GetMaxDueDateOther. If the latest qualifying
                    // due date of the series falls five days ahead, the suggestion becomes the
                    // midnight after it. Today is used if everything was null.
                    DateTime suggestedStartDateLocal = ScheduleItemDateInfo.ToLocal(minDueDate, scheduleItemModel.IsAllDayEvent) ?? todayLocal;

                    // The suggested start date and today are both passed so the prompt can word
                    // its Yes button as "today" or as a date.
                    var result = ShowRegenerateScheduleItemSeriesPrompt(parentForm, scheduleItemType, suggestedStartDateLocal, todayLocal);

                    if (result == DialogResult.Cancel)
                    {
                        return false;
                    }
                    else if (result == DialogResult.Yes)
                    {
                        // The regeneration columns are added to the whole series table once,
                        // copying only each template column's name and type. This lets the
                        // assignments below succeed on any row of the table.
                        if (!ScheduleItemSeries.ContainsRegenerationColumns(seriesTable))
                        {
                            foreach (DataColumn column in ScheduleItemSeries.RegenerateDataColumns)
                            {
                                seriesTable.Columns.Add(new DataColumn(column.ColumnName, column.DataType));
                            }
                        }

                        // Yes stamps the series row with this item's key, the exclusive starting
                        // due date, and its inclusive form, which depends on whether the item is
                        // an all-day event.
                        seriesRow[ScheduleItemEntity.ScheduleItemKey] = scheduleItemModel.ScheduleItemKey;
                        seriesRow[ScheduleItemEntity.CurrentDueDateExclusiveUtc] = minDueDate;
                        seriesRow[ScheduleItemEntity.CurrentDueDateUtc] = ScheduleItemDateInfo.ToInclusive(minDueDate, scheduleItemModel.IsAllDayEvent);
                    }
                    else if (seriesTable.Columns.Contains(ScheduleItemEntity.ScheduleItemKey))
                    {
                        seriesRow[ScheduleItemEntity.ScheduleItemKey] = DBNull.Value;
                        seriesRow[ScheduleItemEntity.CurrentDueDateExclusiveUtc] = DBNull.Value;
                        seriesRow[ScheduleItemEntity.CurrentDueDateUtc] = DBNull.Value;
                    }
                }
            }

            // Reached when there is no series, no relevant change, or the user chose Yes or No.
            return true;
        }

        /// <summary>
        /// Picks the glossary plural term for the item type, formats the matching resource strings
        /// with it, and delegates to the shared prompt. The result is the dialog's answer.
        /// </summary>
        private static DialogResult ShowRegenerateScheduleItemSeriesPrompt(IWin32Window parentForm, ScheduleItemType scheduleItemType, DateTime displayDate, DateTime todayLocal)
        {
            // Exact DateTime equality decides the Yes wording. Any difference in time of day
            // selects the dated text, with the date formatted in the current culture's short
            // pattern.
            var isToday = displayDate == todayLocal;

            switch (scheduleItemType)
            {
                case ScheduleItemType.Project:
                    {
                        string projectsPlural = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Plural;

                        return ProjectTargetDatesDialogs.ShowRegenerateScheduleItemSeriesPrompt(parentForm,
                            SetupStrings.ScheduleItemUtilities_ShowRegenerateProjectSeriesPrompt_InstructionText.Format(projectsPlural),
                            SetupStrings.ScheduleItemUtilities_ShowRegenerateProjectSeriesPrompt_DetailText.Format(projectsPlural),
                            isToday ? SetupStrings.ScheduleItemUtilities_ShowRegenerateProjectSeriesPrompt_YesButtonTodayText.Format(projectsPlural)
                            : SetupStrings.ScheduleItemUtilities_ShowRegenerateProjectSeriesPrompt_YesButtonDateText.Format(projectsPlural, displayDate.ToString("d", Formatter.CurrentCulture)),
                            SetupStrings.ScheduleItemUtilities_ShowRegenerateProjectSeries_InstructionText.Format(projectsPlural));
                    }

                case ScheduleItemType.Meeting:
                    {
                        string meetingsPlural = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Meeting).Plural;

                        return ProjectTargetDatesDialogs.ShowRegenerateScheduleItemSeriesPrompt(parentForm,
                            SetupStrings.ScheduleItemUtilities_ShowRegenerateMeetingSeriesPrompt_InstructionText.Format(meetingsPlural),
                            SetupStrings.ScheduleItemUtilities_ShowRegenerateMeetingSeriesPrompt_DetailText.Format(meetingsPlural),
                            isToday ? SetupStrings.ScheduleItemUtilities_ShowRegenerateMeetingSeriesPrompt_YesButtonTodayText.Format(meetingsPlural)
                            : SetupStrings.ScheduleItemUtilities_ShowRegenerateMeetingSeriesPrompt_YesButtonDateText.Format(meetingsPlural, displayDate.ToString("d", Formatter.CurrentCulture)),
                            SetupStrings.ScheduleItemUtilities_ShowRegenerateMeetingSeriesPrompt_NoButtonText.Format(meetingsPlural));
                    }

                case ScheduleItemType.ScheduledPhoneCall:
                    {
                        string scheduledPhoneCallsPlural = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ScheduledPhoneCall).Plural;

                        return ProjectTargetDatesDialogs.ShowRegenerateScheduleItemSeriesPrompt(parentForm,
                            SetupStrings.ScheduleItemUtilities_ShowRegenerateScheduledPhoneCallSeriesPrompt_InstructionText.Format(scheduledPhoneCallsPlural),
                            SetupStrings.ScheduleItemUtilities_ShowRegenerateScheduledPhoneCallSeriesPrompt_DetailText.Format(scheduledPhoneCallsPlural),
                            isToday ? SetupStrings.ScheduleItemUtilities_ShowRegenerateScheduledPhoneCallSeriesPrompt_YesButtonTodayText.Format(scheduledPhoneCallsPlural)
                            : SetupStrings.ScheduleItemUtilities_ShowRegenerateScheduledPhoneCallSeriesPrompt_YesButtonDateText.Format(scheduledPhoneCallsPlural, displayDate.ToString("d", Formatter.CurrentCulture)),
                            SetupStrings.ScheduleItemUtilities_ShowRegenerateScheduledPhoneCallSeriesPrompt_NoButtonText.Format(scheduledPhoneCallsPlural));
                    }

                case ScheduleItemType.ToDo:
                    {
                        string todosPlural = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ToDo).Plural;

                        return ProjectTargetDatesDialogs.ShowRegenerateScheduleItemSeriesPrompt(parentForm,
                            SetupStrings.ScheduleItemUtilities_ShowRegenerateTodoSeriesPrompt_InstructionText.Format(todosPlural),
                            SetupStrings.ScheduleItemUtilities_ShowRegenerateTodoSeriesPrompt_DetailText.Format(todosPlural),
                            isToday ? SetupStrings.ScheduleItemUtilities_ShowRegenerateTodoSeriesPrompt_YesButtonTodayText.Format(todosPlural)
                            : SetupStrings.ScheduleItemUtilities_ShowRegenerateTodoSeriesPrompt_YesButtonDateText.Format(todosPlural, displayDate.ToString("d", Formatter.CurrentCulture)),
                            SetupStrings.ScheduleItemUtilities_ShowRegenerateTodoSeriesPrompt_NoButtonText.Format(todosPlural));
                    }

                default:
                    // Any other type throws before a dialog appears, so the caller's series row is
                    // left unchanged.
                    throw new ArgumentException(InvariantCulture.Format("ScheduleItemType {0} not implemented", scheduleItemType), nameof(scheduleItemType));
            }
        }

        /// <summary>
        /// Returns midnight after the latest qualifying due date later than the start for this
        /// series, taken from the server and the unchanged local DataSet. Returns null when neither
        /// source has one.
        /// </summary>
        private static DateTime? GetMaxDueDateOther(ICommonDataService dataService, DataSet originalDataSet, int scheduleItemSeriesKey, DateTime startDateInclusiveUtc)
        {
            // The server query keeps series items due after the start. It left-joins sheet entries
            // on the item key, keeps items that are closed or have a sheet entry, and takes the
            // maximum due date. The "as" cast yields null when the scalar is not a DateTime.
            FieldReference max_due_date = new FieldReference("max_due_date");

            // get the max current due date from the other server side project series contained in the local book business sphere
            var maxDueDateOther = dataService.QueryScalar(
                Entities.ScheduleItem.Restrict(Fields.ScheduleItemSeriesKey == scheduleItemSeriesKey)
                    .Restrict(Fields.CurrentDueDateUtc > startDateInclusiveUtc).DropAllBut(
                            Fields.ScheduleItemKey,
                            Fields.CurrentDueDateUtc,
                            Fields.TrackingDescriptionKey,
                            Fields.IsOpen)
                        .LeftJoin(
                            Entities.SheetEntry
                                .Rename(Fields.ScheduleItemKey.Prefix("project__"), Fields.ScheduleItemKey)
                                .DropAllBut(Fields.ScheduleItemKey, Fields.SheetEntryKey),
                            Fields.ScheduleItemKey).Restrict(Fields.IsOpen == false | Fields.SheetEntryKey.IsNotNull())
                        .SummarizeBy(max_due_date.DefinedAs(Expression.Max(Fields.CurrentDueDateUtc)))) as DateTime?;

            // get max current due dates from projects for the other server side project series in the unchanged local data set
            DataTable scheduleItemTable = originalDataSet.Tables[ScheduleItemEntity._TableName];

            // Without a local schedule item table, only the server value counts.
            if (scheduleItemTable != null)
            {
                // Local rows qualify when they are non-deleted, belong to the series, are closed
                // by their tracking description or are cancelled phone calls, and are due after
                // the start. Sorting descending puts the latest first. Field<DateTime> throws for
                // a qualifying row with a null due date.
                DateTime[] currentDueDates = scheduleItemTable.AsEnumerable()
                    .Where(scheduleItemRow =>
                        scheduleItemRow.RowState != DataRowState.Deleted
                            && scheduleItemRow.Field<int?>(ScheduleItemEntity.ScheduleItemSeriesKey) == scheduleItemSeriesKey)
                    .Select(scheduleItemRow => new
                    {
                        scheduleItemRow,
                        isClosedByTrackingDescription = !scheduleItemRow.IsNull(ScheduleItemEntity.TrackingDescriptionKey)
                            && scheduleItemRow.Field<Enumerations.TrackingDescription>(ScheduleItemEntity.TrackingDescriptionKey).IsClosed()
                    })
                    .Where(a => a.isClosedByTrackingDescription
                        || (ScheduledPhoneCallStatus?)a.scheduleItemRow.Field<int?>(ScheduleItemEntity.ScheduledPhoneCallStatusKey) == ScheduledPhoneCallStatus.Cancelled
                    )
                    .Select(a => new
                    {
                        a,
                        currentDueDateUtc = a.scheduleItemRow.Field<DateTime>(ScheduleItemEntity.CurrentDueDateUtc)
                    })
                    .Where(a => a.currentDueDateUtc > startDateInclusiveUtc)
                    .Select(a => a.currentDueDateUtc)
                    .OrderByDescending(currentDueDateUtc => currentDueDateUtc)
                    .ToArray();

                if (currentDueDates.Length > 0)
                {
                    // Max again ignores a null server value, so the local date alone can supply
                    // the result.
                    maxDueDateOther = new DateTime?[] { maxDueDateOther, currentDueDates[0] }.Max();
                }
            }

            if (maxDueDateOther.HasValue)
            {
                // Truncates to midnight and adds a day, giving an exclusive bound. A due date at
                // 14:30 on day N becomes 00:00 on day N+1, taken on the UTC value.
                maxDueDateOther = maxDueDateOther.Value.Date.AddDays(1);
            }

            return maxDueDateOther;
        }

        /// <summary>
        /// Outputs are null, null and 0 unless found. Series and client queries are sent together
        /// in one QueryTables call. The series bounds are then widened with non-deleted local rows
        /// from the original DataSet, which the server may not hold yet.
        /// </summary>
        public static void GetMinMaxDueDateAndFiscalYearEnd(
            [NotNull] ICommonDataService dataService,
            [NotNull] DataSet originalDataSet,
            int? scheduleItemSeriesKey,
            int? clientKey,
            out DateTime? minDueDate,
            out DateTime? maxDueDate,
            out int fiscalYearEndMonth)
        {
            FieldReference minDueDateField = new FieldReference("min_due_date");
            FieldReference maxDueDateField = new FieldReference("max_due_date");

            minDueDate = null;
            maxDueDate = null;
            fiscalYearEndMonth = 0;

            List<TableQuery> tableQueries = new List<TableQuery>();

            if (scheduleItemSeriesKey.HasValue)
            {
                // Unlike GetMaxDueDateOther, this minimum and maximum cover every item in the
                // series, open or closed.
                tableQueries.Add(new TableQuery(ScheduleItemEntity._TableName,
                    Entities.ScheduleItem.Restrict(Fields.ScheduleItemSeriesKey == scheduleItemSeriesKey.Value)
                        .SummarizeBy(minDueDateField.DefinedAs(Expression.Min(Fields.CurrentDueDateUtc)), maxDueDateField.DefinedAs(Expression.Max(Fields.CurrentDueDateUtc)))));
            }

            if (clientKey.HasValue)
            {
                tableQueries.Add(new TableQuery(ClientEntity._TableName, Entities.Client.Restrict(Fields.ClientKey == clientKey.Value).DropAllBut(Fields.FiscalYearEndMonth)));
            }

            // With neither key supplied, no server round trip is made.
            if (tableQueries.Count > 0)
            {
                var serverData = dataService.QueryTables(tableQueries);

                var serverSideScheduleItemTable = serverData.Tables[ScheduleItemEntity._TableName];

                if (serverSideScheduleItemTable != null && serverSideScheduleItemTable.Rows.Count > 0)
                {
                    var scheduleItemRow = serverSideScheduleItemTable.Rows[0];

                    // When no item matches, the aggregate row carries nulls, so both outputs stay
                    // null.
                    minDueDate = scheduleItemRow.Field<DateTime?>(minDueDateField.Name);
                    maxDueDate = scheduleItemRow.Field<DateTime?>(maxDueDateField.Name);
                }

                var clientTable = serverData.Tables[ClientEntity._TableName];

                if (clientTable != null && clientTable.Rows.Count > 0)
                {
                    // The month is read by its literal column name, and Field<int> throws if the
                    // client's value is DBNull.
                    fiscalYearEndMonth = clientTable.Rows[0].Field<int>("fiscal_year_end_month");
                }
            }

            var localScheduleItemTable = originalDataSet.Tables[ScheduleItemEntity._TableName];

            // Local rows only refine the series bounds. A client key alone never reaches this
            // part.
            if (scheduleItemSeriesKey.HasValue && localScheduleItemTable != null)
            {
                int projectScheduleItemSeriesKey = scheduleItemSeriesKey.Value;

                // Null due dates are dropped and the rest are sorted ascending, so the first
                // element is the local minimum and the last is the local maximum.
                DateTime[] currentDueDatesUtc = localScheduleItemTable.AsEnumerable()
                    .Where(row => row.RowState != DataRowState.Deleted)
                    .Select(scheduleItemRow => new { scheduleItemRow, currentScheduleItemSeriesKey = scheduleItemRow.Field<int?>(ScheduleItemEntity.ScheduleItemSeriesKey) })
                    .Where(a => a.currentScheduleItemSeriesKey == projectScheduleItemSeriesKey)
                    .Select(a => new { a, currentDueDateUtc = a.scheduleItemRow.Field<DateTime?>(ScheduleItemEntity.CurrentDueDateUtc) })
                    .Where(a => a.currentDueDateUtc != null)
                    .Select(a => a.currentDueDateUtc)
                    .OrderBy(currentDueDateUtc => currentDueDateUtc)
                    .Cast<DateTime>()
                    .ToArray();

                if (currentDueDatesUtc.Length > 0)
                {
                    DateTime currentDueDateUtc = currentDueDatesUtc[0];

                    // The local minimum replaces the server one only when it is earlier or the
                    // server had none.
                    if (minDueDate == null || currentDueDateUtc < minDueDate.Value)
                    {
                        minDueDate = currentDueDateUtc;
                    }

                    currentDueDateUtc = currentDueDatesUtc[currentDueDatesUtc.Length - 1];

                    // Likewise, the local maximum replaces the server one only when it is later or
                    // the server had none.
                    if (maxDueDate == null || currentDueDateUtc > maxDueDate.Value)
                    {
                        maxDueDate = currentDueDateUtc;
                    }
                }
            }
        }
    }
}
