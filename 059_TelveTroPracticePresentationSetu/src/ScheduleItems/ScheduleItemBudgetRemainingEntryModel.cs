/*
 * Wraps rows of the Schedule_Item_Budget_Remaining_Entry table as models linked backwards into a
 * chain, so that each entry can report a running balance of hours. CreateEntryModels builds the
 * chain for one schedule item: first a head model with no row that holds the budgeted hours, then
 * one model per kept row in date order, each pointing at the model before it. RunningBalance walks
 * that chain back to the head, and PreviousModel skips over predecessors whose rows have since
 * been deleted or detached. LoadRemainingEntries fills the table from the data service for groups
 * whose entries are not yet loaded. The error members report row and column errors stored on the
 * underlying DataRow.
 */
using TelveTro.Common;
using TelveTro.Common.Models;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;
using JetBrains.Annotations;
using System;
using System.Data;
using System.Linq;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    [UsedImplicitly]
    public class ScheduleItemBudgetRemainingEntryModel : ModelBase, System.ComponentModel.IDataErrorInfo, IValidateModel
    {
        /// <summary>
        /// When false, RunningBalance reports null; only the RunningBalance setter changes it.
        /// </summary>
        private bool _hasRunningBalance = true;
        /// <summary>
        /// Predecessor in the chain; null for the head model, which is how Description and
        /// RunningBalance recognise it.
        /// </summary>
        private ScheduleItemBudgetRemainingEntryModel _previousModel;

        public int BudgetRemainingEntryKey
        {
            get { return GetValue_Int(ScheduleItemBudgetRemainingEntryEntity.ScheduleItemBudgetRemainingEntryKey); }
            set { SetValue_Int(ScheduleItemBudgetRemainingEntryEntity.ScheduleItemBudgetRemainingEntryKey, value); }
        }

        public string StaffId
        {
            get { return GetValue_String(ScheduleItemBudgetRemainingEntryEntity.UpdateStaffId); }
            set { SetValue_String(ScheduleItemBudgetRemainingEntryEntity.UpdateStaffId, value); }
        }

        public int? PostedStaffKey
        {
            // Read-only; Description uses it to tell posted from unposted entered time.
            get { return GetValue_NullableInt(ScheduleItemBudgetRemainingEntryEntity.PostedStaffKey); }
        }

        public DateTime? EntryDate
        {
            get { return GetValue_NullableDateTime(ScheduleItemBudgetRemainingEntryEntity.EntryDate); }
            set { SetValue_NullableDateTime(ScheduleItemBudgetRemainingEntryEntity.EntryDate, value); }
        }

        public string Description
        {
            get
            {
                var culture = DataService.LanguageProvider.Language;
                // Head model (no predecessor) is the budgeted hours; an entry with a sheet entry
                // key is entered time, posted or unposted by PostedStaffKey; any other entry is an
                // estimated-remaining adjustment.
                return PreviousModel == null
                    ? PracticeSchemaStrings.ScheduleItemBudgetRemainingEntryModel_Description_BudgetedHours(culture)
                    : SheetEntryKey.HasValue
                        ? PostedStaffKey.HasValue
                            ? PracticeSchemaStrings.ScheduleItemBudgetRemainingEntryModel_Description_TimeEntered(culture)
                            : PracticeSchemaStrings.ScheduleItemBudgetRemainingEntryModel_Description_TimeEnteredUnposted(culture)
                        : PracticeSchemaStrings.ScheduleItemBudgetRemainingEntryModel_Description_EstimatedTimeRemainingAdj(culture);
            }
        }

        public int? SheetEntryKey
        {
            get { return GetValue_NullableInt(ScheduleItemBudgetRemainingEntryEntity.SheetEntryKey); }
            set { SetValue_NullableInt(ScheduleItemBudgetRemainingEntryEntity.SheetEntryKey, value); }
        }

        public int ScheduleItemKey
        {
            get { return GetValue_Int(ScheduleItemBudgetRemainingEntryEntity.ScheduleItemKey); }
            set { SetValue_Int(ScheduleItemBudgetRemainingEntryEntity.ScheduleItemKey, value); }
        }

        public string Comments
        {
            get { return GetValue_String(ScheduleItemBudgetRemainingEntryEntity.Comments); }
            set { SetValue_String(ScheduleItemBudgetRemainingEntryEntity.Comments, value); }
        }

        public decimal Hours
        {
            get { return GetValue_Decimal(ScheduleItemBudgetRemainingEntryEntity.Hours); }
            set { SetValue_Decimal(ScheduleItemBudgetRemainingEntryEntity.Hours, value); }
        }

        public ScheduleItemBudgetRemainingEntryModel()
            : this(ServiceManager.CurrentDataService)
        {
        }

        /// <summary>
        /// Passing previousModel links the new model into a chain; the parameterless constructor
        /// uses the current data service and makes a head model.
        /// </summary>
        public ScheduleItemBudgetRemainingEntryModel(ICommonDataService dataService, ScheduleItemBudgetRemainingEntryModel previousModel = null)
        {
            DataService = dataService;
            PreviousModel = previousModel;
        }

        public decimal? RunningBalance
        {
            get
            {
                // Recursive sum back to the head, with a null predecessor balance counted as 0: a
                // budget of 40 followed by entries of -5 and -3 gives balances 40, 35 and 32.
                return _hasRunningBalance
                    ? Hours + (PreviousModel?.RunningBalance ?? 0m)
                    : (decimal?)null;
            }
            set
            {
                // Setting null only switches the balance off and leaves Hours as it was.
                _hasRunningBalance = value != null;
                if (value != null)
                    Hours = (decimal)value - (PreviousModel == null ? 0m : (PreviousModel.RunningBalance ?? 0m));
            }
        }

        private ScheduleItemBudgetRemainingEntryModel PreviousModel
        {
            get
            {
                // Only a predecessor with a row can be skipped, so the rowless head model always
                // stays in place.
                if (_previousModel?.DataSourceRow != null)
                {
                    if (_previousModel.DataSourceRow.RowState == DataRowState.Deleted || _previousModel.DataSourceRow.RowState == DataRowState.Detached)
                    {
                        // Relinks past the removed predecessor for good, then re-reads through the
                        // property so several removed rows in a row are skipped one after another.
                        _previousModel = _previousModel.PreviousModel;
                        return PreviousModel;
                    }
                }

                return _previousModel;
            }
            set { _previousModel = value; }
        }

        public static ModelList<ScheduleItemBudgetRemainingEntryModel> CreateEntryModels(ICommonDataService dataService, DataSet dataSet, int scheduleItemKey, decimal budgetedHours)
        {
            var entryTable = dataSet.Tables["Schedule_Item_Budget_Remaining_Entry"];

            if (entryTable == null)
            {
                throw new ArgumentException("The data did not contain Project Budget Remaining Entry information.", nameof(dataSet));
            }

            // Filters to this schedule item and sorts by EntryDate then entry key, so the chain is
            // chronological with the key breaking ties between entries on the same date.
            var entries = entryTable.Select(
                string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", (string)ScheduleItemBudgetRemainingEntryEntity.ScheduleItemKey, scheduleItemKey),
                StringFormatter.Format("{0} ASC, {1} ASC", new string[] { ScheduleItemBudgetRemainingEntryEntity.EntryDate, ScheduleItemBudgetRemainingEntryEntity.ScheduleItemBudgetRemainingEntryKey }));

            var models = new ModelList<ScheduleItemBudgetRemainingEntryModel>
            {
                new ScheduleItemBudgetRemainingEntryModel(dataService)
                {
                    // Head model has no predecessor, so setting its balance stores budgetedHours
                    // as its Hours.
                    RunningBalance = budgetedHours
                }
            };

            foreach (var entry in entries)
            {
                // Rows with a sheet entry key and zero hours are left out; rows without a sheet
                // entry key are kept even at zero.
                if (entry.IsNull(ScheduleItemBudgetRemainingEntryEntity.SheetEntryKey) || entry.Field<decimal>(ScheduleItemBudgetRemainingEntryEntity.Hours) != 0m)
                {
                    // Each new model points at the last one added, which extends the chain in
                    // sorted order.
                    models.Add(new ScheduleItemBudgetRemainingEntryModel(dataService, models[models.Count - 1])
                    {
                        DataSourceRow = entry
                    });
                }
            }
            return models;
        }

        /// <summary>
        /// Maps bound property names to column errors; two cases match raw column names, and any
        /// other name is tried through GetDataPropertyName if that column exists, else an empty
        /// string is returned, as it is when there is no row.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (DataSourceRow != null)
                {
                    switch (columnName)
                    {
                        case "ScheduleItemBudgetRemainingEntryKey":
                            return DataSourceRow.GetColumnError(ScheduleItemBudgetRemainingEntryEntity.ScheduleItemBudgetRemainingEntryKey);
                        case "UpdateStaffKey":
                            return DataSourceRow.GetColumnError(ScheduleItemBudgetRemainingEntryEntity.UpdateStaffKey);
                        case nameof(StaffId):
                            return DataSourceRow.GetColumnError(ScheduleItemBudgetRemainingEntryEntity.UpdateStaffId);
                        case nameof(EntryDate):
                            return DataSourceRow.GetColumnError(ScheduleItemBudgetRemainingEntryEntity.EntryDate);
                        case nameof(Comments):
                            return DataSourceRow.GetColumnError(ScheduleItemBudgetRemainingEntryEntity.Comments);
                        case nameof(Hours):
                            return DataSourceRow.GetColumnError(ScheduleItemBudgetRemainingEntryEntity.Hours);
                        default:
                            if (DataSourceRow.Table.Columns.Contains(GetDataPropertyName(columnName)))
                            {
                                return DataSourceRow.GetColumnError(GetDataPropertyName(columnName));
                            }
                            break;
                    }
                }
                return string.Empty;
            }
        }

        public string Error
        {
            get
            {
                if (DataSourceRow != null && DataSourceRow.HasErrors)
                {
                    // A row-level error takes precedence; otherwise the first column in error
                    // supplies the message.
                    if (DataSourceRow.RowError.Length > 0)
                    {
                        return DataSourceRow.RowError;
                    }
                    return DataSourceRow.GetColumnError(DataSourceRow.GetColumnsInError()[0].ColumnName);
                }
                return string.Empty;
            }
        }

        public void ClearErrors()
        {
            DataSourceRow?.ClearErrors();
        }

        public bool Validate()
        {
            // A model with no row, such as the head model, always counts as valid.
            return DataSourceRow == null || !DataSourceRow.HasErrors;
        }

        public static void LoadRemainingEntries(ICommonDataService dataService, params ScheduleItemGroupModel[] models)
        {
            // Keeps only groups whose row is not newly added and that have no entry rows in the
            // data set yet, matched by the most recent key value.
            var workingModels = models.Where(model => model.DataSourceRow.RowState != DataRowState.Added &&
                                                      !model.DataSourceRow.Table.DataSet.Tables["Schedule_Item_Budget_Remaining_Entry"].AsEnumerable()
                                                          .Any(dataRow => dataRow.GetMostRecentValue<int>(ScheduleItemBudgetRemainingEntryEntity.ScheduleItemKey) == model.ScheduleItemKey));

            var firstModel = workingModels.FirstOrDefault();
            if (firstModel != null)
            {
                Expression typeExpression = null;

                // The type restriction is added only when every working group shares one schedule
                // item type; otherwise typeExpression stays null.
                if (workingModels.All(model => model.ScheduleItemType == firstModel.ScheduleItemType))
                {
                    typeExpression = Fields.ScheduleItemTypeKey == firstModel.ScheduleItemType;
                }

                var remainingEntryTable = firstModel.DataSourceRow.Table.DataSet.Tables["Schedule_Item_Budget_Remaining_Entry"];

                // Restricts the query to the working groups' keys and drops every field that the
                // local table does not have, so the result lines up with its columns for the
                // merge.
                var remainingEntryExpression = Entities.ScheduleItemBudgetRemainingEntry.Restrict(typeExpression).Restrict(Fields.ScheduleItemKey.In(workingModels.Select(model => new Expression(model.ScheduleItemKey))))
                                                       .DropAllBut(FieldReference.FromDataTable(remainingEntryTable));

                var results = dataService.QueryTable("Schedule_Item_Budget_Remaining_Entry", remainingEntryExpression);
                
                // The merge runs inside a constraint-violation check that uses the data service's
                // current language.
                DataSetToolsInPractice.RunWithConstraintViolationCheck(() => { remainingEntryTable.DataSet.Merge(results); }, remainingEntryTable.DataSet, dataService.LanguageProvider.Language);
            }
        }
    }
}
