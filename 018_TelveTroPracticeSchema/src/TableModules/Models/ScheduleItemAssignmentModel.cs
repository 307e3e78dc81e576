/*
 * Wraps one schedule item assignment row, which links a staff member to a schedule item, and
 * exposes the Schedule_Entry rows for that staff and item pair. ScheduleEntries builds its list of
 * ScheduleEntryModel wrappers once and caches it. AddScheduleEntry inserts a row into the
 * Schedule_Entry table and appends its model to that cache, so the two stay in step only while
 * entries are added through this model. DataSourceRow and DataService must be set before entries
 * are read or added, since new keys come from the service. The static helpers create or delete
 * assignment rows directly in a given table.
 */
namespace TelveTro.PracticeSchema.TableModules.Models {
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Models;
    using System;
    using System.Data;
    using System.Linq;

    public class ScheduleItemAssignmentModel : ModelBaseWithNotification {
        private ModelList<ScheduleEntryModel> _scheduleEntries;

        public ScheduleItemAssignmentModel() {
            RegisterForFieldChanges = true;
            MapFromAttributes = true;
        }

        [FieldPropertyMapping("schedule_item_assignment_KEY")]
        public int ScheduleItemAssignmentKey {
            get {
                return GetValue_Int(ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey);
            }
            set {
                SetValue_Int(ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey, value);
            }
        }

        [FieldPropertyMapping("staff_KEY")]
        public int StaffKey {
            get {
                return GetValue_Int(ScheduleItemAssignmentEntity.StaffKey);
            }
            set {
                SetValue_Int(ScheduleItemAssignmentEntity.StaffKey, value);
            }
        }

        [FieldPropertyMapping("schedule_item_KEY")]
        public int ScheduleItemKey {
            get {
                return GetValue_Int(ScheduleItemAssignmentEntity.ScheduleItemKey);
            }
            set {
                SetValue_Int(ScheduleItemAssignmentEntity.ScheduleItemKey, value);
            }
        }

        [FieldPropertyMapping("budgeted_hours")]
        public int BudgetedHours {
            get {
                return GetValue_Int(ScheduleItemAssignmentEntity.BudgetedHours);
            }
            set {
                SetValue_Int(ScheduleItemAssignmentEntity.BudgetedHours, value);
            }
        }

        /// <summary>
        /// Built on first read and then cached: later changes to the Schedule_Entry table, or to
        /// StaffKey or ScheduleItemKey, are not reflected unless they go through AddScheduleEntry.
        /// Field&lt;int&gt; throws if a scanned row has DBNull in either key column.
        /// </summary>
        public ModelList<ScheduleEntryModel> ScheduleEntries {
            get {
                if (_scheduleEntries == null) {
                    var rows = from row in DataSourceRow.Table.DataSet.Tables["Schedule_Entry"].AsEnumerable()
                               where (row.Field<int>(ScheduleEntryEntity.StaffKey) == StaffKey)
                               && (row.Field<int>(ScheduleEntryEntity.ScheduleItemKey) == ScheduleItemKey)
                               select row;
                    ModelList<ScheduleEntryModel> scheduleEntryList = new ModelList<ScheduleEntryModel>();
                    // wrap each row in a model
                    foreach (DataRow scheduleEntryRow in rows) {
                        // Each wrapper shares this model's DataService.
                        scheduleEntryList.Add(new ScheduleEntryModel() { DataSourceRow = scheduleEntryRow, DataService = this.DataService });
                    }
                    _scheduleEntries = scheduleEntryList;
                }
                return _scheduleEntries;
            }
        }

        public bool IsPrimaryAssignment {
            get {
                return GetValue_Bool(ScheduleItemAssignmentEntity.IsPrimaryAssignment);
            }
            set {
                SetValue_Bool(ScheduleItemAssignmentEntity.IsPrimaryAssignment, value);
            }
        }

        /// <summary>
        /// Adds a Schedule_Entry row for this staff member and schedule item, spanning startDateUtc
        /// to endDateExclusiveUtc, with a key allocated by DataService, and returns the new entry's
        /// model.
        /// </summary>
        public ScheduleEntryModel AddScheduleEntry(DateTime startDateUtc, DateTime endDateExclusiveUtc, int scheduleEntryScheduled) {
            DataTable scheduleEntryTable = this.DataSourceRow.Table.DataSet.Tables["Schedule_Entry"];
            DataRow dataRow = scheduleEntryTable.NewRow();

            // The initializer runs its setters in order on the still-detached row, so
            // DataSourceRow must come first for the later values to land in that row.
            var model = new ScheduleEntryModel() {
                DataSourceRow = dataRow,
                DataService = this.DataService,
                ScheduleEntryKey = this.DataService.AllocateUniqueIdentifier(ScheduleEntryEntity.Instance),
                ScheduleItemKey = this.ScheduleItemKey,
                StaffKey = this.StaffKey,
                Scheduled = scheduleEntryScheduled,
                StartUtc = startDateUtc,
                EndUtc = endDateExclusiveUtc
            };

            // Ends any pending edit on the row before it joins the table.
            dataRow.EndEdit();
            // Load the cache from the table before the new row joins it, so it holds the existing
            // entries and the new one is not listed twice.
            var scheduleEntries = ScheduleEntries;
            scheduleEntryTable.Rows.Add(dataRow);

            // Appends to the cache, which was loaded from the table above.
            scheduleEntries.Add(model);
            return model;
        }

        /// <summary>
        /// Adds one assignment row with a newly allocated key. The object arguments are stored as
        /// given, so they must suit the column types or the DataRow indexer throws.
        /// </summary>
        public static void CreateScheduleItemRow(ICommonDataService dataService, DataTable scheduleItemAssignmentTable, object scheduleItemKey, object assignedStaffKey, object isPrimaryAssignment) {
            // Create row in assignment table for assigned staff
            DataRow newRow = scheduleItemAssignmentTable.NewRow();
            newRow[ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey] = dataService.AllocateUniqueIdentifier(ScheduleItemAssignmentEntity.Instance);
            newRow[ScheduleItemAssignmentEntity.ScheduleItemKey] = scheduleItemKey;
            newRow[ScheduleItemAssignmentEntity.StaffKey] = assignedStaffKey;
            newRow[ScheduleItemAssignmentEntity.IsPrimaryAssignment] = isPrimaryAssignment;
            scheduleItemAssignmentTable.Rows.Add(newRow);
        }

        /// <summary>
        /// Select returns an array, so deleting inside the loop does not disturb iteration. Delete
        /// removes rows that were added but never accepted, and marks the rest Deleted until
        /// changes are accepted.
        /// </summary>
        public static void DeleteAssignments(DataTable scheduleItemAssignmentTable, object scheduleItemKey) {
            string deleteExpression = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ScheduleItemAssignmentEntity.ScheduleItemKey, scheduleItemKey);
            var rows = scheduleItemAssignmentTable.Select(deleteExpression);
            // ReSharper disable once LoopCanBeConvertedToQuery
            foreach (DataRow row in rows) {
                row.Delete();
            }
        }
    }
}
