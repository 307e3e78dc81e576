/*
 * Copies converted source rows (the @global tables) into practice schema tables: tasks with their
 * schedule items and staff, project templates with their recurrence series, template entity links,
 * template extensions, offices and service charges. Every import method catches its own exceptions
 * and appends them to the source row's RowError, so one bad row does not stop the run.
 * ImportTaskRow only adds rows to a caller-supplied DataSet and records them in the batch data,
 * while the template, office and service charge methods load or create their rows and save them at
 * once. ImportTaskStaffAssignment advances through a staff assignment stream in step with the task
 * rows, so it needs both to come in ascending project and task number order.
 */
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Settings;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Common.Windows.CopyData;
using TelveTro.PracticeSchema.TableModules;
using ProjectTemplateEntity = TelveTro.PracticeSchema.ProjectTemplateEntity;
using System;
using System.Data;
using System.Linq;
using System.Globalization;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Main.Import
{
    internal partial class ConversionDataImportFacade : AsyncOperation
    {
        /// <summary>
        /// Creates a Schedule_Item row and a Task row that share one newly allocated schedule item
        /// key, fills the task through TaskModel, then adds staff records from the task's own
        /// staff_id and from the assignment stream. Nothing is saved here; each new row is recorded
        /// against globalRow in the batch data.
        /// </summary>
        private void ImportTaskRow(DataSet ds, DataRow globalRow, int projectKey, DateTime? currentDueDate, SortedXmlFileEnumerator staffAssignment, object clientKey, object engagementKey, int taskKey, BatchCommitData data)
        {
            try
            {
                Global.TaskTable.Definition columns = @global.Task.Columns;
                // The key is allocated before any row exists because the Schedule_Item row, the
                // Task row and every staff record made below all refer to it.
                var scheduleItemKey = _dataService.AllocateUniqueIdentifier(ScheduleItemEntity.Instance);

                DataTable table = ds.Tables["Schedule_Item"];
                DataRow r = table.NewRow();
                r[ScheduleItemEntity.ScheduleItemKey] = scheduleItemKey;
                r[ScheduleItemEntity.ScheduleItemTypeKey] = (int)ScheduleItemType.Task;
                r[ScheduleItemEntity.IsAllDayEvent] = true;
                table.Rows.Add(r);

                // Records the schedule item row against its source row in the batch's current row
                // set, next to the task and staff rows added later.
                data.AppendToCurrentRowSet(globalRow, r);

                r.EndEdit();

                table = ds.Tables["Task"];
                var taskRow = table.NewRow();
                taskRow[TaskEntity.TaskKey] = taskKey;
                taskRow[TaskEntity.ScheduleItemKey] = scheduleItemKey;
                taskRow[TaskEntity.ProjectKey] = projectKey;
                taskRow.EndEdit();
                table.Rows.Add(taskRow);

                // The Task row goes into the same row set as its schedule item, so both belong to
                // one source row.
                data.AppendToCurrentRowSet(globalRow, taskRow);

                // The model wraps taskRow, so each property set below writes into the Task row already
                // added to the table.
                var m = new TaskModel(_dataService) { DataSourceRow = taskRow };
                
                // The lookup result is read with "as int?", so any result that is not a boxed int
                // leaves ActivityKey null instead of throwing.
                m.ActivityKey = _keys.FindActivityKey(CoalesceToDefault(globalRow, columns.activity_id)) as int?;
                // Source dates pass through ToUtc with the task's all-day flag; only
                // CompletionEventRecordedDateUtc further down always passes false.
                m.ActualCompleteDate = ScheduleItemDateInfo.ToUtc(CoalesceToDefault(globalRow, columns.actual_complete_date) as DateTime?, m.IsAllDayEvent);
                m.ActualStartDate = ScheduleItemDateInfo.ToUtc(CoalesceToDefault(globalRow, columns.actual_start_date) as DateTime?, m.IsAllDayEvent);
                // These are hard casts, so a value or column default of another type throws, and
                // the catch at the end turns that into a row error for this task.
                m.BudgetedAmount = (decimal)CoalesceToDefault(globalRow, columns.budgeted_amount);
                m.BudgetedHours = (decimal)CoalesceToDefault(globalRow, columns.budgeted_hours);
                m.Comments = CoalesceToDefault(globalRow, columns.comments).ToString();
                m.CompletionEvent = CoalesceToDefault(globalRow, columns.completion_event).ToString();
                m.CompletionEventRecordedDateUtc = ScheduleItemDateInfo.ToUtc(CoalesceToDefault(globalRow, columns.completion_event_recorded_date) as DateTime?, false);
                m.CompletionOrder = (int)CoalesceToDefault(globalRow, columns.completion_order);
                // The due date comes from the caller, not from the source row.
                m.CurrentDueDate = currentDueDate;
                // clientKey and engagementKey arrive as objects; anything that is not a boxed int
                // becomes null.
                m.EngagementClientKey = clientKey as int?;
                m.EngagementKey = engagementKey as int?;
                m.SolutionTypeName = CoalesceToDefault(globalRow, columns.solution_type_name).ToString();
                m.Target = CoalesceToDefault(globalRow, columns.target).ToString();
                m.TargetCompleteDateUtc = ScheduleItemDateInfo.ToUtc(CoalesceToDefault(globalRow, columns.target_complete_date) as DateTime?, m.IsAllDayEvent);
                m.TargetStartDateUtc = ScheduleItemDateInfo.ToUtc(CoalesceToDefault(globalRow, columns.target_start_date) as DateTime?, m.IsAllDayEvent);
                m.TaskNumber = (int)CoalesceToDefault(globalRow, columns.task_number);
                m.TrackingDescriptionKey = _keys.FindTrackingDescriptionKey(CoalesceToDefault(globalRow, columns.tracking_description)) as int?;
                // Set to false so the imported budgeted amount is kept as given.
                m.BudgetedAmountIsCalculated = false;

                // The task's primary staff member comes from its own staff_id column, with the
                // task-level budgeted hours passed through unconverted.
                int? staffKey = _keys.FindStaffKey(CoalesceToDefault(globalRow, @global.Task.Columns.staff_id)) as int?;
                var budgetedHours = CoalesceToDefault(globalRow, @global.Task.Columns.budgeted_hours);

                // With no matching staff key, no primary staff record is added, but assignments
                // from the stream are still processed.
                if (staffKey != null)
                {
                    AddStaffRecord(ds, (int)staffKey, scheduleItemKey, budgetedHours, globalRow, data);
                }

                if (staffAssignment != null)
                {
                    ImportTaskStaffAssignment(ds, globalRow, scheduleItemKey, staffAssignment, data);
                }
            }
            catch (Exception exception)
            {
                // Appends rather than overwrites, so earlier messages on the same source row are
                // kept.
                globalRow.RowError += Environment.NewLine + exception;
            }
        }

        /// <summary>
        /// Merge-joins the sorted assignment stream against the current task: lower-numbered
        /// assignments are skipped and marked, matching ones become staff records, and the first
        /// higher one stays current for the next task. For example, with the task at project 5,
        /// task 3, assignments (4,9) and (5,1) are skipped, two (5,3) rows are added, and (5,4) is
        /// left waiting.
        /// </summary>
        private void ImportTaskStaffAssignment(DataSet scheduleItem, DataRow globalRow, int scheduleItemKey, SortedXmlFileEnumerator staffAssignment, BatchCommitData data)
        {
            // Direct casts, so the source row must hold int values in project_number and
            // task_number.
            int projectNumber = (int)globalRow["project_number"];
            int taskNumber = (int)globalRow["task_number"];

            if (staffAssignment != null)
            {
                // Starts from whatever record the stream currently holds, which may be one left
                // over from an earlier task.
                DataRow staffAssignmentRow = staffAssignment.CurrentDataRow();

                if (staffAssignmentRow != null)
                {
                    // skip past task staff assignment records with project numbers less than the one we're looking for,
                    // or with project numbers equal to the one we're looking for but with task numbers less than the one we're looking for.
                    while (staffAssignmentRow != null &&
                           (Convert.ToInt32(staffAssignmentRow[@global.TaskStaffAssignment.Columns.project_number], CultureInfo.InvariantCulture) < projectNumber ||
                            (Convert.ToInt32(staffAssignmentRow[@global.TaskStaffAssignment.Columns.project_number], CultureInfo.InvariantCulture) == projectNumber &&
                             Convert.ToInt32(staffAssignmentRow[@global.TaskStaffAssignment.Columns.task_number], CultureInfo.InvariantCulture) < taskNumber)))
                    {
                        // Lets a cancel request stop a long run of skipped records.
                        CheckAbort();

                        // A skipped assignment never gets another chance to match, so it is
                        // flagged as not imported.
                        staffAssignmentRow.RowError = RowErrorNotImported;

                        // The global assignment table is emptied before each advance, the same
                        // step the matching loop below takes.
                        @global.TaskStaffAssignment.Table.Clear();
                        staffAssignmentRow = staffAssignment.NextCurrent();
                    }

                    // Stops at the first record that differs in either number, leaving it current
                    // for the next call.
                    while (staffAssignmentRow != null && Convert.ToInt32(staffAssignmentRow[@global.TaskStaffAssignment.Columns.project_number], CultureInfo.InvariantCulture) == projectNumber && Convert.ToInt32(staffAssignmentRow[@global.TaskStaffAssignment.Columns.task_number], CultureInfo.InvariantCulture) == taskNumber)
                    {
                        CheckAbort();

                        // Each assignment resolves its own staff_id; one that matches no staff key
                        // is passed over without any error.
                        int? staffKey = _keys.FindStaffKey(CoalesceToDefault(staffAssignmentRow, @global.TaskStaffAssignment.Columns.staff_id)) as int?;
                        var budgetedHours = CoalesceToDefault(staffAssignmentRow, @global.TaskStaffAssignment.Columns.budgeted_hours);

                        if (staffKey != null)
                        {
                            // Uses the assignment's budgeted hours, not the task-level value used
                            // for the primary staff record.
                            AddStaffRecord(scheduleItem, (int)staffKey, scheduleItemKey, budgetedHours, globalRow, data);
                        }

                        @global.TaskStaffAssignment.Table.Clear();
                        staffAssignmentRow = staffAssignment.NextCurrent();
                    }
                }
            }
        }

        /// <summary>
        /// Loads or creates the Project_Template row matched on project_template_id, together with
        /// its entity and extension tables, builds a new recurrence series row in the same DataSet,
        /// fills the template and saves everything with one Update.
        /// </summary>
        private void ImportProjectTemplateRow(DataRow globalRow)
        {
            try
            {
                Global.ProjectTemplateTable.Definition columns = @global.ProjectTemplate.Columns;

                var cage = new DataCage(_dataService,
                                        "Project_Template",
                                        globalRow,
                                        RelatedTableInfo.BuildArray(new[] { "Project_Template_Entity", "Project_Template_Extension" }),
                                        NameValuePair.Build(ProjectTemplateEntity.ProjectTemplateId,
                                                            Coalesce(globalRow[columns.project_template_id],
                                                                     Environment.NewLine)));

                // The series table is added to the cage's DataSet so the series row is saved
                // together with the template.
                ScheduleItemSeriesEntity.Instance.FillSchema(cage.DataSet, false);

                // A new series key is allocated on every import, so re-importing an existing
                // template points it at a freshly created series.
                var seriesKey = _dataService.AllocateUniqueIdentifier(ScheduleItemSeriesEntity.Instance);

                DataTable table = cage.DataSet.Tables["Schedule_Item_Series"];
                DataRow scheduleItemSeries = table.NewRow();

                scheduleItemSeries[ScheduleItemSeriesEntity.ScheduleItemSeriesKey] = seriesKey;

                scheduleItemSeries.SetField(ScheduleItemSeriesEntity.RecurrenceMethodKey, RecurrenceMethod.UseSpecificRule);
                // Only the exact string "Y" gives true; any other value, including the column
                // default, gives false.
                scheduleItemSeries[ScheduleItemSeriesEntity.GenerationDateBasedOnFiscalYearEnd] = CoalesceToDefault(globalRow, columns.due_date_based_on_fiscal_year_end).Equals("Y");
                scheduleItemSeries[ScheduleItemSeriesEntity.GenerationDateMustOccurOnWeekdays] = CoalesceToDefault(globalRow, columns.due_date_must_occur_on_weekdays).Equals("Y");
                scheduleItemSeries[ScheduleItemSeriesEntity.GenerationDay] = CoalesceToDefault(globalRow, columns.generation_day);
                scheduleItemSeries[ScheduleItemSeriesEntity.GenerationMonth] = CoalesceToDefault(globalRow, columns.generation_month);
                // Descriptions in the source are turned into keys through KeyCache lookups.
                scheduleItemSeries[ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey] = KeyCache.FindProjectGenerationMethodKey(CoalesceToDefault(globalRow, columns.project_generation_method_description));
                // Strips every space and tab from the rule and ends it with CRLF; for example
                // "FREQ=YEARLY; BYMONTH=4 " becomes "FREQ=YEARLY;BYMONTH=4\r\n". The string cast
                // throws if the value is not a string.
                scheduleItemSeries[ScheduleItemSeriesEntity.RecurrenceRule] = ((string)CoalesceToDefault(globalRow, columns.recurrence_rule)).Trim().Replace(" ", "").Replace("\t", "") + "\r\n";
                scheduleItemSeries[ScheduleItemSeriesEntity.TargetStartDay] = CoalesceToDefault(globalRow, columns.target_start_day);
                scheduleItemSeries[ScheduleItemSeriesEntity.TargetStartMonth] = CoalesceToDefault(globalRow, columns.target_start_month);
                scheduleItemSeries[ScheduleItemSeriesEntity.StartTargetDateMethodKey] = KeyCache.FindTargetDateMethodKey(CoalesceToDefault(globalRow, columns.start_target_date_method_description));
                scheduleItemSeries[ScheduleItemSeriesEntity.TargetCompleteDay] = CoalesceToDefault(globalRow, columns.target_complete_day);
                scheduleItemSeries[ScheduleItemSeriesEntity.TargetCompleteMonth] = CoalesceToDefault(globalRow, columns.target_complete_month);
                scheduleItemSeries[ScheduleItemSeriesEntity.CompleteTargetDateMethodKey] = KeyCache.FindTargetDateMethodKey(CoalesceToDefault(globalRow, columns.complete_target_date_method_description));

                // The series row is added to its table before EndEdit, and it must exist before
                // the template row refers to its key below.
                table.Rows.Add(scheduleItemSeries);

                scheduleItemSeries.EndEdit();

                // Grouping types go through KeyCache by description, while staff, department,
                // engagement and tracking keys go through _keys by id.
                cage.Row[ProjectTemplateEntity.AssignedStaffGroupingTypeKey] = KeyCache.FindStaffGroupingTypeKey(CoalesceToDefault(globalRow, columns.assigned_staff_grouping_type_description));
                cage.Row[ProjectTemplateEntity.AssignedStaffKey] = _keys.FindStaffKey(CoalesceToDefault(globalRow, @global.ProjectTemplate.Columns.assigned_staff_id));
                cage.Row[ProjectTemplateEntity.BudgetedAmount] = CoalesceToDefault(globalRow, columns.budgeted_amount);
                cage.Row[ProjectTemplateEntity.BudgetedBasedOnTasks] = CoalesceToDefault(globalRow, columns.budgeted_based_on_tasks).Equals("Y");
                cage.Row[ProjectTemplateEntity.BudgetedHours] = CoalesceToDefault(globalRow, columns.budgeted_hours);
                cage.Row[ProjectTemplateEntity.CompletionEvent] = CoalesceToDefault(globalRow, columns.completion_event);
                cage.Row[ProjectTemplateEntity.DepartmentGroupingTypeKey] = KeyCache.FindDepartmentGroupingTypeKey(CoalesceToDefault(globalRow, columns.department_grouping_type_description));
                cage.Row[ProjectTemplateEntity.DepartmentKey] = _keys.FindDepartmentKey(CoalesceToDefault(globalRow, columns.department_id));
                cage.Row[ProjectTemplateEntity.Description] = CoalesceToDefault(globalRow, columns.description);
                cage.Row[ProjectTemplateEntity.EngagementTemplateKey] = _keys.FindEngagementTemplateKey(CoalesceToDefault(globalRow, columns.engagement_id));
                cage.Row[ProjectTemplateEntity.LongDescription] = CoalesceToDefault(globalRow, columns.long_description);
                cage.Row[ProjectTemplateEntity.PriorityKey] = KeyCache.FindPriorityKey(CoalesceToDefault(globalRow, columns.priority));
                cage.Row[ProjectTemplateEntity.ProjectTemplateId] = CoalesceToDefault(globalRow, columns.project_template_id);
                cage.Row[ProjectTemplateEntity.ResponsibleStaffGroupingTypeKey] = KeyCache.FindStaffGroupingTypeKey(CoalesceToDefault(globalRow, columns.responsible_staff_grouping_type_description));
                cage.Row[ProjectTemplateEntity.ResponsibleStaffKey] = _keys.FindStaffKey(CoalesceToDefault(globalRow, columns.responsible_staff_id));
                cage.Row[ProjectTemplateEntity.SolutionTypeName] = CoalesceToDefault(globalRow, columns.solution_type_name);
                // Links the template to the series row created above.
                cage.Row[ProjectTemplateEntity.ScheduleItemSeriesKey] = seriesKey;
                cage.Row[ProjectTemplateEntity.Target] = CoalesceToDefault(globalRow, columns.target);
                cage.Row[ProjectTemplateEntity.TrackingDescriptionKey] = _keys.FindTrackingDescriptionKey(CoalesceToDefault(globalRow, columns.tracking_description));
                // An existing template keeps its key; a key is allocated only for a new row.
                if (cage.Row.IsNull(ProjectTemplateEntity.ProjectTemplateKey))
                {
                    cage.Row[ProjectTemplateEntity.ProjectTemplateKey] = _dataService.AllocateUniqueIdentifier(ProjectTemplateEntity.Instance);
                }
                // Marks the budgeted amount as imported rather than calculated.
                cage.Row[ProjectTemplateEntity.BudgetedAmountIsCalculated] = false;

                // Saves the template row and the new series row from the cage's DataSet.
                cage.Update();
            }
            catch (Exception exception)
            {
                globalRow.RowError += Environment.NewLine + exception;
            }
        }

        /// <summary>
        /// Adds or updates the link between a project template and an entity, both found by their
        /// source ids, and saves it immediately.
        /// </summary>
        private void ImportProjectTemplateEntityRow(DataRow globalRow)
        {
            try
            {
                Global.ProjectTemplateEntityTable.Definition columns = @global.ProjectTemplateEntity.Columns;

                var projectTemplateKey = _keys.FindProjectTemplateKey(globalRow[columns.project_template_id]);
                var entityKey = _keys.FindEntityKey(globalRow[columns.entity_id]);

                // Loads every existing link for this template so a link to the same entity can be
                // reused.
                DataSet projectTemplateEntities = _dataService.Get("Project_Template_Entity", null, NameValuePair.Build(ProjectTemplateEntityEntity.ProjectTemplateKey, projectTemplateKey));
                DataTable data = projectTemplateEntities.Tables["Project_Template_Entity"];
                DataRow[] rows = data.Select(string.Format(new DataSetExpressionFormatter(), "{0:@}={1}", ProjectTemplateEntityEntity.EntityKey, entityKey));
                // Exactly one match is reused; no match, or more than one, gives a new detached
                // row.
                DataRow r = rows.Length == 1 ? rows[0] : data.NewRow();

                r[ProjectTemplateEntityEntity.EntityKey] = entityKey;
                r[ProjectTemplateEntityEntity.ProjectTemplateKey] = projectTemplateKey;

                try
                {
                    // A detached row is a new one and must be added to the table before Update can
                    // save it.
                    if (r.RowState == DataRowState.Detached)
                    {
                        data.Rows.Add(r);
                    }

                    Update(_dataService, globalRow, projectTemplateEntities);
                }
                catch (Exception exception)
                {
                    // This inner catch replaces any earlier RowError text, while the outer catch
                    // appends to it.
                    globalRow.RowError = exception.ToString();
                }
            }
            catch (Exception exception)
            {
                globalRow.RowError += Environment.NewLine + exception;
            }
        }

        /// <summary>
        /// Adds or updates one extension of a project template, matched on extension_number within
        /// that template, and saves it immediately.
        /// </summary>
        private void ImportProjectTemplateExtensionRow(DataRow globalRow)
        {
            try
            {
                Global.ProjectTemplateExtensionTable.Definition columns = @global.ProjectTemplateExtension.Columns;
                object projectTemplateKey = _keys.FindProjectTemplateKey(globalRow[columns.project_template_id]);
                DataSet extensions = _dataService.Get("Project_Template_Extension", null, NameValuePair.Build(ProjectTemplateExtensionEntity.ProjectTemplateKey, projectTemplateKey));
                DataTable data = extensions.Tables["Project_Template_Extension"];
                // The filter uses the raw source extension number, and the same value is stored in
                // the row, so a later import of the same number finds this row.
                DataRow[] rows = data.Select(string.Format(new DataSetExpressionFormatter(), "{0:@}={1}", ProjectTemplateExtensionEntity.ExtensionNumber, globalRow[columns.extension_number]));
                DataRow r = rows.Length == 1 ? rows[0] : data.NewRow();

                // Day and month fall back to column defaults, but the extension number is copied
                // as is.
                r[ProjectTemplateExtensionEntity.ExtensionDay] = CoalesceToDefault(globalRow, columns.extension_day);
                r[ProjectTemplateExtensionEntity.ExtensionMonth] = CoalesceToDefault(globalRow, columns.extension_month);
                r[ProjectTemplateExtensionEntity.ExtensionNumber] = globalRow[columns.extension_number];
                r[ProjectTemplateExtensionEntity.ProjectTemplateKey] = projectTemplateKey;

                try
                {
                    if (r.RowState == DataRowState.Detached)
                    {
                        data.Rows.Add(r);
                    }

                    Update(_dataService, globalRow, extensions);
                }
                catch (Exception exception)
                {
                    // Replaces rather than appends, unlike the outer catch.
                    globalRow.RowError = exception.ToString();
                }
            }
            catch (Exception exception)
            {
                globalRow.RowError += Environment.NewLine + exception;
            }
        }

        /// <summary>
        /// Reads a source cell and hands the column's own DefaultValue to Coalesce as the fallback;
        /// the task and template imports use it for most fields.
        /// </summary>
        private static object CoalesceToDefault(DataRow globalRow, DataColumn column)
        {
            return Coalesce(globalRow[column], column.DefaultValue);
        }

        /// <summary>
        /// Loads or creates the Office row matched on office_id, fills id and description, creates
        /// or updates its contact in the same DataSet and saves it all with one Update.
        /// </summary>
        private void ImportOfficeRow(DataRow globalRow)
        {
            try
            {
                var cage = new DataCage(_dataService, "Office", OfficeEntity.OfficeId, globalRow, Coalesce(globalRow[@global.Office.Columns.office_id], Environment.NewLine));

                var id = Coalesce(globalRow[@global.Office.Columns.office_id], Environment.NewLine).ToString();
                var description = (string)Coalesce(globalRow[@global.Office.Columns.description], String.Empty);

                // An empty or missing description takes the office id instead, so the office and
                // its contact always get a non-empty name.
                if (String.IsNullOrEmpty(description))
                {
                    description = id;
                }

                // An existing office keeps its key; a key is allocated only for a new row.
                if (cage.Row.IsNull(OfficeEntity.OfficeKey))
                {
                    cage.Row[OfficeEntity.OfficeKey] = _dataService.AllocateUniqueIdentifier(OfficeEntity.Instance);
                }
                cage.Row[OfficeEntity.OfficeId] = id;
                cage.Row[OfficeEntity.Description] = description;

                // Passes the current contact key so an existing contact can be updated, and stores
                // the key that ImportContactRow returns; the FileAs text is truncated to fit the
                // contact column's precision.
                cage.Row[OfficeEntity.ContactKey] = ImportContactRow(cage.DataSet, globalRow, cage.Row[OfficeEntity.ContactKey], ContactType.Office, StringTools.Truncate(description, ContactEntity.FileAsColumnDescriptor.Precision));

                // Relations are added to the DataSet before Update so the office and contact rows
                // are saved as related rows.
                EntityTools.AddRelations(_dataService, cage.DataSet);

                cage.Update();
            }
            catch (Exception exception)
            {
                globalRow.RowError += Environment.NewLine + exception;
            }
        }

        /// <summary>
        /// Loads or creates the Service_Charge row matched on description and fills it, using zero
        /// for missing amounts and false for missing flags.
        /// </summary>
        private void ImportServiceChargeRow(DataRow globalRow)
        {
            try
            {
                var cage = new DataCage(_dataService,
                                        "Service_Charge",
                                        ServiceChargeEntity.Description,
                                        globalRow,
                                        Coalesce(globalRow[@global.ServiceCharge.Columns.description], String.Empty));

                cage.Row[ServiceChargeEntity.AnnualRate] = Coalesce(globalRow[@global.ServiceCharge.Columns.annual_rate], 0.00M);
                // Flags default to "N" when missing, and only an exact "Y" gives true.
                cage.Row[ServiceChargeEntity.Compound] = Coalesce(globalRow[@global.ServiceCharge.Columns.compound], "N").Equals("Y");
                // The stored description falls back to Environment.NewLine, while the lookup above
                // falls back to an empty string.
                cage.Row[ServiceChargeEntity.Description] = Coalesce(globalRow[@global.ServiceCharge.Columns.description], Environment.NewLine);
                cage.Row[ServiceChargeEntity.GraceDays] = Coalesce(globalRow[@global.ServiceCharge.Columns.grace_days], 0);
                cage.Row[ServiceChargeEntity.MaximumCharge] = Coalesce(globalRow[@global.ServiceCharge.Columns.maximum_charge], 0);
                cage.Row[ServiceChargeEntity.MinimumBalance] = Coalesce(globalRow[@global.ServiceCharge.Columns.minimum_balance], 0);
                cage.Row[ServiceChargeEntity.MinimumCharge] = Coalesce(globalRow[@global.ServiceCharge.Columns.minimum_charge], 0);
                cage.Row[ServiceChargeEntity.Round] = Coalesce(globalRow[@global.ServiceCharge.Columns.round], "N").Equals("Y");
                // The charge type is found by its description, and a missing type falls back to
                // "Invoice Date".
                cage.Row[ServiceChargeEntity.ServiceChargeTypeKey] = _keys.FindKey("Service_Charge_Type", ServiceChargeTypeEntity.Description, Coalesce(globalRow[@global.ServiceCharge.Columns.service_charge_type], "Invoice Date"));
                cage.Row[ServiceChargeEntity.UseMaximumCharge] = Coalesce(globalRow[@global.ServiceCharge.Columns.use_maximum_charge], "N").Equals("Y");

                cage.Update();
            }
            catch (Exception exception)
            {
                globalRow.RowError += Environment.NewLine + exception;
            }
        }
    }
}
