/*
 * Imports firm settings, firm date (Year and Period) records, grouping codes, bank accounts,
 * projects, staff assignments and project extensions from the conversion tables in `global` into
 * the practice database. Firm, firm date, grouping and bank account rows are saved as they are
 * imported, through `_dataService` or `DataCage.Update`. Project, schedule item, assignment and
 * extension rows are only added to a DataSet the caller passes in, and each is recorded against
 * its source row in `BatchCommitData`. Before that set is saved, `PrepareScheduleItemSeriesTable`
 * links each schedule item to a series row. Most row importers catch exceptions and append them to
 * the source row's `RowError` rather than letting them propagate.
 */
namespace TelveTro.Practice.Presentation.Main.Import
{
    #region Using directives

    using System;
    using System.Collections;
    using System.Data;
    using System.Globalization;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.Common.ProgressDialog;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;
    using TelveTro.PracticeSchema.TableModules;
    using TelveTro.PracticeSchema.TableModules.Models;
    using Properties;

    #endregion Using directives

    /// <summary>
    ///     Manages importing data into the database from conversion files.
    /// </summary>
    internal partial class ConversionDataImportFacade: AsyncOperation
    {
        #region Private methods
        /// <summary>
        /// Removes the database's Year and Period firm date records one at a time, calling Update
        /// after each single delete.
        /// </summary>
        private void DeleteAllFirmDateRecords()
        {
            var empty = FirmDateEntity.Instance.GetEmpty();
            ICommonDataAdapter adapter = _dataService.CreateDataAdapter(empty, FirmDateEntity._TableName);
            // Only Period and Year records are loaded, so firm date records of any other type stay
            // in the database.
            adapter.Fill(empty, Fields.FirmDateTypeKey.In(FirmDateType.Period, FirmDateType.Year));
            DataTable dt = empty.Tables[FirmDateEntity._TableName];

            // The while condition is read from the table in the set that Update returned, so the
            // loop ends only when that table is empty.
            while (dt.Rows.Count > 0)
            {
                // Rows are ordered by type key, then ending date, both descending; only the first
                // row of each pass is deleted.
                var rows = dt.Select(Environment.NewLine, 
                    "firm_date_type_KEY DESC, ending_date DESC");

                for (int i = 0; i < rows.Length; i++)
                {
                    DataRow row = rows[i];
                    row.Delete();
                    // Update returns a set that replaces `empty`, so `dt` is re-read from it
                    // before the next pass.
                    empty = _dataService.Update(empty);
                    dt = empty.Tables[FirmDateEntity._TableName];
                    // With no errors the pass ends here; with errors, AcceptChanges is called on
                    // the returned set first, and the pass still handles only this one row.
                    if (!empty.HasErrors)
                    {
                        break;
                    }
                    empty.AcceptChanges();
                    break;
                }
            }
        }

        /// <summary>
        /// Fills gaps in the source firm dates so that the Year and Period records cover each
        /// other, replaces the database's Year and Period records, then imports the source rows
        /// with years first.
        /// </summary>
        private void ImportFirmDateRows()
        {
            if (global.FirmDate.Table.Rows.Count == 0)
            {
                return; // ---EARLY EXIT---
            }

            DateTime minimumRealYearDate = DateTime.MaxValue;
            DateTime maximumRealYearDate = DateTime.MinValue;
            DateTime minimumRealPeriodDate = DateTime.MaxValue;
            DateTime maximumRealPeriodDate = DateTime.MinValue;
            var yearsToImport = new ArrayList();
            var periodsToImport = new ArrayList();
            // Every row with a type other than "Year" is counted as a period here, including
            // values that ImportFirmDateRow later rejects.
            foreach (DataRow oldDateRow in global.FirmDate.Table.Rows)
            {
                // Rows without a date or type are skipped here; ImportFirmDateRow marks them with
                // an error.
                if (oldDateRow.IsNull(global.FirmDate.Columns.ending_date) ||
                    oldDateRow.IsNull(global.FirmDate.Columns.firm_date_type))
                {
                    continue;
                }
                var date = (DateTime) oldDateRow[global.FirmDate.Columns.ending_date];
                string type = (string) oldDateRow[global.FirmDate.Columns.firm_date_type];
                if (type == "Year")
                {
                    yearsToImport.Add(date);

                    if (date > maximumRealYearDate)
                    {
                        maximumRealYearDate = date;
                    }
                    if (date < minimumRealYearDate)
                    {
                        minimumRealYearDate = date;
                    }
                }
                else
                {
                    periodsToImport.Add(date);

                    if (date > maximumRealPeriodDate)
                    {
                        maximumRealPeriodDate = date;
                    }
                    if (date < minimumRealPeriodDate)
                    {
                        minimumRealPeriodDate = date;
                    }
                }
            }

            // Holds the rows returned by AddPeriodRow and AddYearRow, so they can be flagged as
            // created once they are imported.
            var newlyAddedRows = new ArrayList();
            DateTime today = DateTime.Today;
            // This is the last day of the current month, taken from DaysInMonth; in a February of
            // a leap year it is the 29th.
            DateTime thisMonthsLastDay = new DateTime(today.Year, today.Month, DateTime.DaysInMonth(today.Year, today.Month));

            // Last day of the previous month
            DateTime previousMonthLastDay = new DateTime(today.Year, today.Month, 1).AddDays(-1);
            // The minimum and maximum period dates are always updated together, so with no source
            // periods both tests pass. Two periods are then added, ending on the last day of the
            // previous month and of the current month; in March, these are the end of February and
            // the end of March.
            if (minimumRealPeriodDate == DateTime.MaxValue)
            {
                minimumRealPeriodDate = previousMonthLastDay;
                periodsToImport.Add(minimumRealPeriodDate);
                // Add a period to be saved to firm_date
                newlyAddedRows.Add(global.FirmDate.AddPeriodRow(minimumRealPeriodDate));
            }
            if (maximumRealPeriodDate == DateTime.MinValue)
            {
                maximumRealPeriodDate = thisMonthsLastDay;
                periodsToImport.Add(maximumRealPeriodDate);
                // Add a period to be saved to firm_date
                newlyAddedRows.Add(global.FirmDate.AddPeriodRow(maximumRealPeriodDate));
            }
            // With no source years, minimumRealYearDate is still MaxValue, so a year ending on the
            // earliest period date is added. The same holds for the maximum test below.
            if (minimumRealYearDate > minimumRealPeriodDate)
            {
                minimumRealYearDate = minimumRealPeriodDate;
                yearsToImport.Add(minimumRealYearDate);
                // Add a year to be saved
                newlyAddedRows.Add(global.FirmDate.AddYearRow(minimumRealYearDate));
            }
            // Makes the latest year end reach at least the latest period end, adding a year row at
            // that date when needed.
            if (maximumRealYearDate < maximumRealPeriodDate)
            {
                maximumRealYearDate = maximumRealPeriodDate;
                yearsToImport.Add(maximumRealYearDate);
                // Add a year to be saved
                newlyAddedRows.Add(global.FirmDate.AddYearRow(maximumRealYearDate));
            }
            // Each year end except the latest also needs a period ending on the same date. Years
            // ending at the close of two consecutive years add a period only for the earlier one,
            // unless one is already listed; the list also holds years added above. Contains on the
            // boxed dates compares values.
            foreach (DateTime date in yearsToImport)
            {
                if (date != maximumRealYearDate && !periodsToImport.Contains(date))
                {
                    periodsToImport.Add(date);
                    // Add a period to be saved
                    newlyAddedRows.Add(global.FirmDate.AddPeriodRow(date));
                }
            }
            // Runs after the gap filling, so the database's Year and Period records are removed
            // only once the full set of source rows is known.
            DeleteAllFirmDateRecords();
            // We import Year and then Period and within the groups, we import
            // in ascending order.
            var sortBy = StringFormatter.Format("{0} DESC, {1} ASC",
                global.FirmDate.Columns.firm_date_type.ColumnName, global.FirmDate.Columns.ending_date.ColumnName);
            foreach (DataRow row in global.FirmDate.Table.Select(string.Empty, sortBy))
            {
                ImportFirmDateRow(row);
                // The created-row note is appended after ImportFirmDateRow, so it follows any
                // error that call recorded.
                if (newlyAddedRows.Contains(row))
                {
                    row.RowError += MainStrings.ConversionDataImportFacade__ImportCreatedRow;
                }
                IndicateProgress(row);
            }
        }

        /// <summary>
        ///     Sets the firm's current year and period begin and end dates
        ///     from the firm date records.
        /// </summary> 
        private void FixSetCurrentPeriodAndYear()
        {
            // Reads every firm date record saved in the database. Unlike the filtered delete, no
            // type filter applies here, so any type key other than Year is counted as a period.
            DataSet dataSet = _dataService.Get(FirmDateEntity._TableName);
            DateTime minimumRealYearDate = DateTime.MaxValue;
            DateTime maximumRealYearDate = DateTime.MinValue;
            DateTime minimumRealPeriodDate = DateTime.MaxValue;
            DateTime maximumRealPeriodDate = DateTime.MinValue;
            var yearsToImport = new ArrayList();
            var periodsToImport = new ArrayList();
            foreach (DataRow row in dataSet.Tables[FirmDateEntity._TableName].Rows)
            {
                var date = (DateTime) row[FirmDateEntity.EndingDate];
                var type = (int) row[FirmDateEntity.FirmDateTypeKey];
                if (type == (int) FirmDateType.Year)
                {
                    yearsToImport.Add(date);

                    if (date > maximumRealYearDate)
                    {
                        maximumRealYearDate = date;
                    }
                    if (date < minimumRealYearDate)
                    {
                        minimumRealYearDate = date;
                    }
                }
                else
                {
                    periodsToImport.Add(date);

                    if (date > maximumRealPeriodDate)
                    {
                        maximumRealPeriodDate = date;
                    }
                    if (date < minimumRealPeriodDate)
                    {
                        minimumRealPeriodDate = date;
                    }
                }
            }
            // previousYear holds the latest period end, and it is written to period_end_date.
            DateTime previousYear = maximumRealPeriodDate;
            DateTime previousPeriod = minimumRealPeriodDate;
            // Finds the latest period end before the maximum, starting from the minimum. With
            // periods ending Jan 31, Feb 28 and Mar 31, it finds Feb 28; one day is then added to
            // give a period beginning on Mar 1.
            foreach (DateTime date in periodsToImport)
            {
                if (date < maximumRealPeriodDate && date > previousPeriod)
                {
                    previousPeriod = date;
                }
            }
            previousPeriod = previousPeriod.AddDays(1);
            DateTime maximumYear = maximumRealYearDate;
            DateTime previousMaximumYear = minimumRealYearDate;

            // The same search over year ends. With years ending on two consecutive Dec 31 dates,
            // the earlier one plus a day becomes year_begin_date, and the later one becomes
            // year_end_date.
            foreach (DateTime date in yearsToImport)
            {
                if (date < maximumRealYearDate && date > previousMaximumYear)
                {
                    previousMaximumYear = date;
                }
            }
            previousMaximumYear = previousMaximumYear.AddDays(1);
            dataSet = _dataService.Get(FirmEntity._TableName);
            // Only the first row of the firm table is updated.
            DataRow firmRow = dataSet.Tables[FirmEntity._TableName].Rows[0];
            firmRow["period_begin_date"] = previousPeriod;
            firmRow["period_end_date"] = previousYear;
            firmRow["year_begin_date"] = previousMaximumYear;
            firmRow["year_end_date"] = maximumYear;
            _dataService.Update(dataSet);
        }

        /// <summary>
        /// Writes one source firm date row to the firm_date table, or updates a matching record.
        /// Failures go to the source row's RowError.
        /// </summary>
        private void ImportFirmDateRow(DataRow globalRow)
        {
            try
            {
                int type;
                if (globalRow[global.FirmDate.Columns.firm_date_type].Equals("Period"))
                {
                    type = (int) FirmDateType.Period;
                }
                else if (globalRow[global.FirmDate.Columns.firm_date_type].Equals("Year"))
                {
                    type = (int) FirmDateType.Year;
                }
                else
                {
                    // This assignment replaces any earlier error text on the row, while the catch
                    // below appends to it.
                    globalRow.RowError = MainStrings.ConversionDataImportFacade_FirmDateTypeInvalidValue;
                    return; // EARLY-RETURN
                }
                // Any exception from this cast, or from the steps after it, is caught below and
                // appended to RowError.
                var endingDate =
                    (DateTime) Coalesce(globalRow[global.FirmDate.Columns.ending_date], null);
                DataSet set = _dataService.Get(FirmDateEntity._TableName);
                DataTable dt = set.Tables[FirmDateEntity._TableName];
                DataRow newFirmDateRow = dt.NewRow();
                // A database row with the same ending date and type key is reused, so a duplicate
                // is updated rather than inserted. If several rows match, the last one wins.
                foreach (DataRow existing in dt.Rows)
                {
                    if (existing[FirmDateEntity.EndingDate].Equals(endingDate) &&
                        existing[FirmDateEntity.FirmDateTypeKey].Equals(type))
                    {
                        newFirmDateRow = existing;
                    }
                }


                newFirmDateRow[FirmDateEntity.FirmDateTypeKey] = type;
                newFirmDateRow[FirmDateEntity.EndingDate] = endingDate;
                // Only the freshly created row is detached; a reused row is already in the table
                // and must not be added again.
                if (newFirmDateRow.RowState == DataRowState.Detached)
                {
                    dt.Rows.Add(newFirmDateRow);
                }

                set = Update(_dataService, globalRow, set);
            }
            catch (Exception ex)
            {
                globalRow.RowError += Environment.NewLine + ex;
            }
        }

        /// <summary>
        /// Copies the single source firm row into the firm table through a DataCage, applying
        /// defaults for missing values. It then re-reads the saved firm row into `_firmRow`.
        /// </summary>
        private void ImportFirmRow(DataRow globalRow)
        {
            try
            {
                var importData = new DataCage(_dataService, FirmEntity._TableName, globalRow);
                importData.Row["accounts_receivable_dunning_1"] = Coalesce(
                    globalRow[global.Firm.Columns.accounts_receivable_dunning_1], string.Empty);
                importData.Row["accounts_receivable_dunning_2"] = Coalesce(
                    globalRow[global.Firm.Columns.accounts_receivable_dunning_2], string.Empty);
                importData.Row["accounts_receivable_dunning_3"] = Coalesce(
                    globalRow[global.Firm.Columns.accounts_receivable_dunning_3], string.Empty);
                importData.Row["accounts_receivable_dunning_4"] = Coalesce(
                    globalRow[global.Firm.Columns.accounts_receivable_dunning_4], string.Empty);
                importData.Row["accounts_receivable_dunning_5"] = Coalesce(
                    globalRow[global.Firm.Columns.accounts_receivable_dunning_5], string.Empty);
                // Yes/no flags become booleans: only an exact "Y" gives true, and a missing value
                // uses the default shown, so here a missing flag is false.
                importData.Row["assess_service_charge"] = Coalesce(
                    globalRow[global.Firm.Columns.assess_service_charge], "N").Equals("Y");
                // A missing days_to_due_date becomes 30.
                importData.Row["days_to_due_date"] = Coalesce(
                    globalRow[global.Firm.Columns.days_to_due_date], 30);
                importData.Row["federal_tin"] = Coalesce(
                    globalRow[global.Firm.Columns.federal_tin], string.Empty);
                importData.Row["name_1"] = Coalesce(
                    globalRow[global.Firm.Columns.name_1], string.Empty);
                importData.Row["name_2"] = Coalesce(
                    globalRow[global.Firm.Columns.name_2], string.Empty);
                // A missing source date falls back to the value already in the destination row, so
                // the current period and year dates are kept.
                importData.Row["period_begin_date"] = Coalesce(
                    globalRow[global.Firm.Columns.period_begin_date], importData.Row["period_begin_date"]);
                importData.Row["period_end_date"] = Coalesce(
                    globalRow[global.Firm.Columns.period_end_date], importData.Row["period_end_date"]);

                // Unlike the other flags, a missing remember_logon_allowed defaults to "Y", which
                // is true.
                importData.Row["remember_logon_allowed"] = Coalesce(
                    globalRow[global.Firm.Columns.remember_logon_allowed], "Y").Equals("Y");
                importData.Row["require_billing_approval"] = Coalesce(
                    globalRow[global.Firm.Columns.require_billing_approval], "N").Equals("Y");
                importData.Row["require_receipt_approval"] = Coalesce(
                    globalRow[global.Firm.Columns.require_receipt_approval], "N").Equals("Y");
                importData.Row["require_sheet_approval"] = Coalesce(
                    globalRow[global.Firm.Columns.require_sheet_approval], "N").Equals("Y");
                importData.Row["year_begin_date"] = Coalesce(
                    globalRow[global.Firm.Columns.year_begin_date], importData.Row["year_begin_date"]);
                importData.Row["year_end_date"] = Coalesce(
                    globalRow[global.Firm.Columns.year_end_date], importData.Row["year_end_date"]);

                // Office and service charge keys are found by the office id and the service charge
                // description taken from the source row.
                importData.Row["office_KEY"] = _keys.FindKey(OfficeEntity._TableName, OfficeEntity.OfficeId,
                                                                    globalRow[global.Firm.Columns.home_office_id]);
                importData.Row["service_charge_KEY"] =
                    _keys.FindKey(ServiceChargeEntity._TableName, ServiceChargeEntity.Description,
                                 globalRow[global.Firm.Columns.service_charge_description]);
                importData.Update();
                // `_firmRow` is refreshed from the first row of the first table after the update,
                // so later code sees the saved values.
                _firmRow = _dataService.Get(FirmEntity._TableName).Tables[0].Rows[0];
            }
            catch (Exception ex)
            {
                globalRow.RowError += Environment.NewLine + ex;
            }
        }

        /// <summary>
        /// Uses the grouping table's grouping_id and grouping_description as source columns.
        /// </summary>
        private void ImportGroupingRow(DataRow globalRow, string destinationTableName,
                                       string destinationIdColumn, string destinationDescriptionColumn)
        {
            ImportGroupingRow(globalRow, destinationTableName, destinationIdColumn,
                              destinationDescriptionColumn, global.Grouping.Columns.grouping_id.ColumnName,
                              global.Grouping.Columns.grouping_description.ColumnName);
        }

        private void ImportGroupingRow(DataRow globalRow, string destinationTableName,
                                       string destinationIdColumn, string destinationDescriptionColumn,
                                       string sourceIdColumn, string sourceDescriptionColumn)
        {
            try
            {
                // A missing id becomes an empty string, and a missing description becomes the
                // localized no-description text. The DataCage is keyed on the destination id
                // column with this id.
                var key = (string) Coalesce(globalRow[sourceIdColumn], string.Empty);
                var description = (string) Coalesce(globalRow[sourceDescriptionColumn], MainStrings.ConversionDataImportFacade_NoDescription);
                var importData = new DataCage(_dataService, destinationTableName, destinationIdColumn, globalRow, key);

                importData.Row[destinationIdColumn] = key;
                importData.Row[destinationDescriptionColumn] = description;

                importData.Update();
            }
            catch (Exception ex)
            {
                globalRow.RowError += Environment.NewLine + ex;
            }
        }

        /// <summary>
        /// Saves a bank account with the given id and description and returns its bank_account_KEY.
        /// On failure it appends the exception to the given row's RowError and returns -1.
        /// </summary>
        private int AddBankAccount(DataRow globalRowForErrorMessage, string id, string description)
        {
            try
            {
                var importData = new DataCage(_dataService, BankAccountEntity._TableName, BankAccountEntity.BankAccountId, globalRowForErrorMessage, id);

                importData.Row[BankAccountEntity.BankAccountId] = id;
                importData.Row[BankAccountEntity.Description] = description;

                var set = importData.Update();
                // The key is read from the first row of the bank account table in the set that
                // Update returned.
                return (int) set.Tables[BankAccountEntity._TableName].Rows[0][BankAccountEntity.BankAccountKey];
            }
            catch (Exception ex)
            {
                globalRowForErrorMessage.RowError += Environment.NewLine + ex;
            }
            return -1;
        }

        /// <summary>
        /// Stages one source project into `ds` as a schedule item row and a project row sharing a
        /// newly allocated schedule item key. It also adds staff assignment rows and records every
        /// row it adds against `globalRow` in `data`. Nothing is saved here.
        /// </summary>
        private void ImportProjectRow(DataRow globalRow, DataSet ds, 
                            int projectKey, out DateTime? currentDueDate,
                            out int scheduleItemKey,
                            SortedXmlFileEnumerator staffAssignment,
                            int clientKey, int engagementKey, BatchCommitData data)
        {
            // The out values are set before the try, so a caller still gets values when an
            // exception is caught. After a late failure, scheduleItemKey may already hold the
            // allocated key.
            scheduleItemKey = 0;
            currentDueDate = null;
            try
            {
                var project = global.Project.Columns;
                var projectTemplateKey = (int) _keys.FindProjectTemplateKey(CoalesceToDefault(globalRow, project.project_template_id));
                var projectNumber = (int) CoalesceToDefault(globalRow, project.project_number);
                var staffKey = _keys.FindStaffKey(CoalesceToDefault(globalRow, project.assigned_staff_id));
                // The current due date is converted to UTC as an all-day date and also returned to
                // the caller through the out parameter.
                currentDueDate = ScheduleItemDateInfo.ToUtc(CoalesceToDefault(globalRow, project.current_due_date) as DateTime?, true);
                

                // Even if this is just a Project, not a Task, do a Schedule_Item and a Project
                //
                scheduleItemKey = _dataService.AllocateUniqueIdentifier(ScheduleItemEntity.Instance);
                // The schedule item row is added before the project row that refers to it through
                // the shared ScheduleItemKey.
                DataTable scheduleItemTable = ds.Tables[ScheduleItemEntity._TableName];
                DataRow scheduleItemRow = scheduleItemTable.NewRow();
                scheduleItemRow[ScheduleItemEntity.ScheduleItemKey] = scheduleItemKey;
                scheduleItemRow[ScheduleItemEntity.ScheduleItemTypeKey] = (int)ScheduleItemType.Project;
                scheduleItemRow[ScheduleItemEntity.IsAllDayEvent] = true;
                scheduleItemTable.Rows.Add(scheduleItemRow);
                scheduleItemRow.EndEdit();
                
                var projectTable = ds.Tables[ProjectEntity._TableName];
                var projectRow = projectTable.NewRow();
                projectRow[ProjectEntity.ScheduleItemKey] = scheduleItemKey;
                projectRow[ProjectEntity.ProjectKey] = projectKey;
                projectRow.EndEdit();
                projectTable.Rows.Add(projectRow);

                // The ProjectModel wraps the new project row, so the property setters below write
                // into that row.
                var projectBO = new ProjectModel(_dataService) {DataSourceRow = projectRow};
                projectBO.ActualCompleteDate = ScheduleItemDateInfo.ToUtc(CoalesceToDefault(globalRow, project.actual_complete_date) as DateTime?, projectBO.IsAllDayEvent);
                projectBO.ActualStartDate = ScheduleItemDateInfo.ToUtc(CoalesceToDefault(globalRow, project.actual_start_date) as DateTime?, projectBO.IsAllDayEvent);
                projectBO.BudgetedAmount = (decimal) CoalesceToDefault(globalRow, project.budgeted_amount);
                projectBO.BudgetedBasedOnTasks = CoalesceToDefault(globalRow, project.budgeted_based_on_tasks).Equals("Y");
                projectBO.BudgetedHours = (decimal) CoalesceToDefault(globalRow, project.budgeted_hours);
                projectBO.ScheduleItemNote = CoalesceToDefault(globalRow, project.comments).ToString().Trim();
                projectBO.CompletionEvent = CoalesceToDefault(globalRow, project.completion_event).ToString();
                // The completion event recorded date is converted with false rather than with
                // IsAllDayEvent, unlike the other project dates.
                projectBO.CompletionEventRecordedDateUtc = ScheduleItemDateInfo.ToUtc(CoalesceToDefault(globalRow, project.completion_event_recorded_date) as DateTime?, false);
                projectBO.CurrentDueDate = currentDueDate;
                projectBO.DepartmentKey = _keys.FindDepartmentKey(CoalesceToDefault(globalRow, project.department_id)) as int?;
                projectBO.Description = CoalesceToDefault(globalRow, project.description).ToString();
                projectBO.EngagementClientKey = clientKey;
                projectBO.EngagementKey = engagementKey;
                projectBO.ExtensionNumber = (int) CoalesceToDefault(globalRow, project.extension_number);
                projectBO.LongDescription = CoalesceToDefault(globalRow, project.long_description).ToString();
                // OriginalDueDate and ReceivedDate are stored as read, with no UTC conversion.
                projectBO.OriginalDueDate = CoalesceToDefault(globalRow, project.original_due_date) as DateTime?;
                projectBO.PercentComplete = (decimal) CoalesceToDefault(globalRow, project.percent_complete);
                projectBO.PriorityKey = (int) KeyCache.FindPriorityKey(CoalesceToDefault(globalRow, project.priority));
                projectBO.ProjectNumber = projectNumber;
                projectBO.ProjectTemplateKey = projectTemplateKey;
                projectBO.ReceivedDate = CoalesceToDefault(globalRow, project.recieved_date) as DateTime?;
                projectBO.ResponsibleStaffKey = _keys.FindStaffKey(CoalesceToDefault(globalRow, project.responsible_staff_id)) as int?;
                projectBO.SolutionTypeName = CoalesceToDefault(globalRow, project.solution_type_name).ToString();
                projectBO.Target = CoalesceToDefault(globalRow, project.target).ToString();
                projectBO.TargetCompleteDateUtc = ScheduleItemDateInfo.ToUtc(CoalesceToDefault(globalRow, project.target_complete_date) as DateTime?, projectBO.IsAllDayEvent);
                projectBO.TargetStartDateUtc = ScheduleItemDateInfo.ToUtc(CoalesceToDefault(globalRow, project.target_start_date) as DateTime?, projectBO.IsAllDayEvent);
                projectBO.TrackingDescriptionKey = _keys.FindTrackingDescriptionKey(CoalesceToDefault(globalRow, project.tracking_description)) as int?;

                // should not be set until after ProjectTasks are added
                projectBO.BudgetedAmountIsCalculated = false;


                // An assignment row is added only when FindStaffKey returns an int, and it uses
                // the project's own budgeted hours.
                if (staffKey is int)
                {
                    var staffHours = CoalesceToDefault(globalRow, global.Project.Columns.budgeted_hours);
                    AddStaffRecord(ds, (int) staffKey, scheduleItemKey, staffHours, globalRow, data);
                }


                // The same enumerator is shared across calls, so it must be positioned at or
                // before this project's assignments.
                if (staffAssignment != null)
                {
                    ImportStaffAssignment(ds, scheduleItemKey, staffAssignment, projectNumber, globalRow, data);
                }
                // The schedule item and project rows are recorded against the source row after any
                // assignment rows added above.
                data.AppendToCurrentRowSet(globalRow, scheduleItemRow);
                data.AppendToCurrentRowSet(globalRow, projectRow);
            }
            catch (Exception ex)
            {
                globalRow.RowError += Environment.NewLine + ex;
            }
        }

        /// <summary>
        /// Links every project's schedule item in `updateSet` to a schedule item series for its
        /// pair of project template key and EngagementClientKey. It creates series keys when the
        /// key cache has none.
        /// </summary>
        private void PrepareScheduleItemSeriesTable(DataSet updateSet, BatchCommitData unused)
        {
            // Constraints are off while series rows are rebuilt and schedule items are pointed at
            // them, and they are turned back on at the end.
            updateSet.EnforceConstraints = false;
            DataTable scheduleItemSeriesTable = updateSet.Tables[ScheduleItemSeriesEntity._TableName];
            // Rows.Clear removes the rows outright instead of marking them Deleted, so no delete
            // is sent for them.
            scheduleItemSeriesTable.Rows.Clear(); // Removes any previously used raw conversion table rows
            
            // Cache of combination of ProjectTemplateKey and EngagementClientKey
            var projectTemplateClientKeys = new System.Collections.Generic.Dictionary<Tuple<int, int>, DataRow>();
            foreach (var projectRow in updateSet.Tables[ProjectEntity._TableName].AsEnumerable())
            {
                var scheduleItemRow =
                    projectRow.GetParentRow("FK_Project__Schedule_Item");
                
                var projectTemplateKey = projectRow.Field<int>(ProjectEntity.ProjectTemplateKey);
                var engagementKey = projectRow.Field<int>(ProjectEntity.EngagementClientKey);
                
                // The key cache persists across calls. A pair met for the first time gets a newly
                // allocated key, marked pending, and is stored for later lookups.
                var scheduleItemSeriesKeys = _keys.FindScheduleItemSeriesKey(projectTemplateKey, engagementKey);
                if (scheduleItemSeriesKeys == null)
                {
                    scheduleItemSeriesKeys = new KeyCache.KeyInfo
                        {
                            Key =
                                _dataService.AllocateUniqueIdentifier(
                                    ScheduleItemSeriesEntity.Instance),
                            IsPending = true
                        };
                    _keys.AddScheduleItemSeriesKey(projectTemplateKey, engagementKey,
                                                          scheduleItemSeriesKeys);
                }
                DataRow scheduleItemSeriesRow;
                // This dictionary is local to the call, so each pair gets a single series row in
                // this set however many projects share it.
                if (!projectTemplateClientKeys.TryGetValue(Tuple.Create(projectTemplateKey, engagementKey), out scheduleItemSeriesRow))
                {
                    scheduleItemSeriesRow = scheduleItemSeriesTable.NewRow();
                    scheduleItemSeriesRow.SetField(ScheduleItemSeriesEntity.ScheduleItemSeriesKey,
                                                   scheduleItemSeriesKeys.Key);
                    scheduleItemSeriesRow.SetField(
                        ScheduleItemSeriesEntity.RecurrenceMethodKey,
                        RecurrenceMethod.UseProjectTemplate);
                    scheduleItemSeriesTable.Rows.Add(scheduleItemSeriesRow);
                    
                    // The series is already in the database, so mark the row as unchanged.
                    if (!scheduleItemSeriesKeys.IsPending)
                    {
                        scheduleItemSeriesRow.AcceptChanges();
                    }
                    projectTemplateClientKeys.Add(Tuple.Create(projectTemplateKey, engagementKey), scheduleItemSeriesRow);
                }
                // The schedule item takes the series key from the row found or created for its
                // pair.
                scheduleItemRow.SetField(ScheduleItemEntity.ScheduleItemSeriesKey,
                                         scheduleItemSeriesRow.Field<int>(ScheduleItemSeriesEntity.ScheduleItemSeriesKey));
            }
            // Re-enabling constraints checks every row in the set, and a violation throws
            // ConstraintException.
            updateSet.EnforceConstraints = true;
        }

        /// <summary>
        /// Reads the staff assignments for one project from an enumerator sorted by project number.
        /// Rows with a lower number are skipped and marked not imported. The enumerator is left on
        /// the first row with a higher number. With projects 5 then 7 and assignments numbered 3,
        /// 5, 5, 6, 7: the call for 5 marks 3, adds both 5s and stops at 6; the call for 7 marks 6
        /// and adds 7.
        /// </summary>
        private void ImportStaffAssignment(DataSet scheduleItem, int scheduleItemKey,
                                           SortedXmlFileEnumerator staffAssignment, int projectNumber,
                                           DataRow globalRow, BatchCommitData data)
        {
            if (staffAssignment != null)
            {
                var current = staffAssignment.CurrentDataRow();
                // Skips and marks the rows for project numbers below this one; these can never be
                // matched once the projects are imported in ascending order.
                while(current != null)
                {
                    if (Convert.ToInt32(current[global.ProjectStaffAssignment.Columns.project_number],
                        CultureInfo.InvariantCulture) >= projectNumber)
                    {
                        break;
                    }
                    CheckAbort();
                    current.RowError = RowErrorNotImported;
                    global.ProjectStaffAssignment.Table.Clear();
                    current = staffAssignment.NextCurrent();
                }

                // Handles every consecutive row with this exact project number and stops at the
                // first different number, or at the end.
                while (current != null && Convert.ToInt32(current[global.ProjectStaffAssignment.Columns.project_number],
                     CultureInfo.InvariantCulture) == projectNumber)
                {
                    CheckAbort();
                    var staffKey =
                        _keys.FindStaffKey(
                            CoalesceToDefault(current, global.ProjectStaffAssignment.Columns.staff_id)) as
                        int?;
                    var budgetedHours =
                        CoalesceToDefault(current, global.ProjectStaffAssignment.Columns.budgeted_hours);
                    // Assignments whose staff id has no key are skipped without setting a row
                    // error.
                    if (staffKey.HasValue)
                    {

                        AddStaffRecord(scheduleItem, staffKey.Value, scheduleItemKey, budgetedHours, globalRow, data);
                    }

                    global.ProjectStaffAssignment.Table.Clear();
                    current = staffAssignment.NextCurrent();
                }
            }
        }

        /// <summary>
        /// Adds one schedule item assignment row with a newly allocated key and records it against
        /// the source row. No exception is caught here, so failures reach the caller's catch.
        /// </summary>
        private void AddStaffRecord(DataSet scheduleItem, int staffKey, int scheduleItemKey, object budgetedHours, DataRow globalRow, BatchCommitData data)
        {
            DataTable assignmentTable = scheduleItem.Tables[ScheduleItemAssignmentEntity._TableName];
            DataRow assignmentRow = assignmentTable.NewRow();
            assignmentRow[ScheduleItemAssignmentEntity.StaffKey] = staffKey;
            assignmentRow[ScheduleItemAssignmentEntity.BudgetedHours] = budgetedHours;
            assignmentRow[ScheduleItemAssignmentEntity.ScheduleItemKey] = scheduleItemKey;
            var assignmentKey = _dataService.AllocateUniqueIdentifier(ScheduleItemAssignmentEntity.Instance);
            assignmentRow[ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey] = assignmentKey;
            assignmentTable.Rows.Add(assignmentRow);
            data.AppendToCurrentRowSet(globalRow, assignmentRow);
        }

        /// <summary>
        /// Stages one project extension row for the given project and extension keys in `ds` and
        /// records it against the source row. The due dates and extension number are copied as
        /// read; failures go to the source row's RowError.
        /// </summary>
        private void ImportProjectExtensionRow(DataSet ds, DataRow globalRow, int projectKey, 
            int projectExtensionKey, BatchCommitData data)
        {
            try
            {
                var projExt = global.ProjectExtension.Columns;
                var projExtTable = ds.Tables[ProjectExtensionEntity._TableName];
                var projExtRow = projExtTable.NewRow();
                projExtRow[ProjectExtensionEntity.ProjectKey] = projectKey;
                projExtRow[ProjectExtensionEntity.ProjectExtensionKey] = projectExtensionKey;
                projExtRow[ProjectExtensionEntity.DueDate] = CoalesceToDefault(globalRow, projExt.due_date);
                projExtRow[ProjectExtensionEntity.ExtensionNumber] = CoalesceToDefault(globalRow, projExt.extension_number);
                projExtRow[ProjectExtensionEntity.OriginalDueDate] = CoalesceToDefault(globalRow, projExt.original_due_date);
                projExtTable.Rows.Add(projExtRow);
                data.AppendToCurrentRowSet(globalRow, projExtRow);
            }
            catch (Exception ex)
            {
                globalRow.RowError += Environment.NewLine + ex;
            }
        }

        #endregion
    }
}
