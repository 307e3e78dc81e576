using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

using JetBrains.Annotations;


namespace TelveTro.PracticeSchema.Server.TableModules.Constraints {
    /// <summary> Ensures any updates to the Schedule_Item_Generation_Date table (i.e., to a schedule or items recurrence settings, expiration dates, etc.) is validated. </summary>
    [ContainsConstraintSchedulers]
    [UsedImplicitly]
    class ScheduleItemGenerationDateConstraints {
        #region Methods
        /// <summary> Constructs and inserts the least number of rows into [Schedule_Item_Generation_Date] to reflect the new expected values that would occur as a result of this save.
        /// I.E.: appends new rows when generation hasn't occurred to the expected next dates, and removes rows where recurrence has completed or expired. 
        /// Does not alter any existing rows, including by time stamping, unless they will come to have different expired status</summary>
        [SchedulesTestOf("Client")]
        [SchedulesTestOf("Schedule_Item")]
        [SchedulesTestOf("Schedule_Item_Series")]
        [MayScheduleChangesTo("Schedule_Item_Generation_Date")]
        [UsedImplicitly]
        static public void CheckForGenerationChanges(CommonRequestContext context, DataSet changes) {
            // With a null change set the restriction stays null and the check still runs. With
            // changes that touch nothing generation-related, the check is skipped.
            var restriction = changes is null ? null : GetRestriction(context, changes);
            if (changes != null && restriction is null) { return; }

            var findViolations =
                Entities.ScheduleItemLastInSeries // calculates date a series should have next been generated on (based on the days after the date the last item was to be generated on).
                    .FullOuterJoinAlternative( // expression with columns APPEARANCE_KEY, DueDateKey, SortOrder, TargetDate, CreatedOnUtc, CreatedByKey, UpdatedOnUtc, UpdatedByKey, Sequence, sisKey, generation_dateKey, next_generation_date
                        Entities.ScheduleItemGenerationDate.DropAllBut(Fields.ScheduleItemSeriesKey, Fields.NextGenerationDate), // compares the item's next_generation_date to the expected next_generation_date. Drops key so we don't end up with two columns containing the key (since FKs are often just aliased).
                        Fields.ScheduleItemSeriesKey)
                    .Restrict(restriction); // narrow down evaluation to just the series needed.

            // The query is deferred as an integrity test rather than run here.
            context.AddIntegrityConstraintTest(() => {
                var t = context.DataService.QueryTable(findViolations);

                var updates = ProcessViolations(t);

                if (updates != null) {
                    // Corrections are queued as a triggered action. If they fail, the first error
                    // of the passed data set is raised as an InvalidOperationException.
                    context.AddTriggeredAction(updates, (DataSet ds) => {
                        var s = StringFormatter.Format(ServerStrings.ScheduleItemGenerationDateConstraints_UpdateNextGenerationDateError(context.DataService.LanguageProvider.Language), "<ScheduleItem>", ds.GetFirstError());
                        throw new InvalidOperationException(s);
                    });
                }
            });
        }

        static private Expression GetRestriction(CommonRequestContext context, DataSet changes) {
            var restriction = new List<Expression>();

            // Only modifications of fiscal_year_end_month matter for clients.
            var clientKeysWithChangesIn_FYE_Month = changes.RowsOfTable("Client").TouchedRows(DataRowState.Modified, "fiscal_year_end_month").Select(row => new Expression(row["client_KEY"])).ToArray();

            // FYE month changes influence the value of generation_date_based_on_fiscal_year_end
            if (clientKeysWithChangesIn_FYE_Month.Length != 0) {
                // Clients are mapped to the series of their items; items without a series are
                // excluded.
                restriction.Add(Entities.ScheduleItem.Restrict(Fields.ScheduleItemSeriesKey.IsNotNull()).Restrict(Fields.ClientKey.In(clientKeysWithChangesIn_FYE_Month)).DropAllBut(Fields.ScheduleItemSeriesKey));
            }

            // NOTE: there's no need to consider 'hours' tables, as a schedule change can only apply to all hours tables within an app, and the hours table can't be saved to, or have rows deleted from, separately from the fees they apply to (and thus won't alter generation).
            var seriesTouched =
                changes.RowsOfTable("Schedule_Item_Series").TouchedRows(
                    DataRowState.Added | DataRowState.Deleted | DataRowState.Modified,
                    (string)ScheduleItemSeriesEntity.RecurrenceMethodKey,
                    (string)ScheduleItemSeriesEntity.RecurrenceRule,
                    (string)ScheduleItemSeriesEntity.GenerationDateBasedOnFiscalYearEnd,
                    (string)ScheduleItemSeriesEntity.GenerationDateMustOccurOnWeekdays,
                    (string)ScheduleItemSeriesEntity.RecurrenceExpirationMethodKey,
                    (string)ScheduleItemSeriesEntity.ExpirationOccurrences,
                    (string)ScheduleItemSeriesEntity.ExpirationDateUtc,
                    (string)ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey,
                    (string)ScheduleItemSeriesEntity.GenerationMonth,
                    (string)ScheduleItemSeriesEntity.GenerationDay
                )
                .Concat(changes.RowsOfTable("Schedule_Item").TouchedRows(
                    DataRowState.Added | DataRowState.Deleted | DataRowState.Modified,
                    (string)ScheduleItemEntity.ScheduleItemSeriesKey
                ))
                .Concat(changes.RowsOfTable("Schedule_Item_Generation_Date").TouchedRows(
                    DataRowState.Added | DataRowState.Deleted | DataRowState.Modified,
                    (string)ScheduleItemGenerationDateEntity.NextGenerationDate
                ));

            // Series keys come from the most recent value of each touched row, and rows without a
            // series key are dropped. Keys are added to this set so duplicates collapse.
            var byOriginals = new HashSet<int>();
            foreach (var i in seriesTouched.Select(row => new { row, sisKey = row.GetMostRecentValue<int?>(Fields.ScheduleItemSeriesKey.Name) }).Where(b => b.sisKey.HasValue).Select(b => b.sisKey.Value)) {
                byOriginals.Add(i);
            }

            // most recent value does not exist for schedule items, only versions, since even though original and updated variants share the same schedule_item_series_KEY they don't necessarily have to. So we fetch the schedule_item_KEY of rows added/updated
            DataRow[] schedulesContainingItemsTouched = changes.RowsOfTable("Schedule_Item").Where(dataRow => ScheduleItemTypes.SupportsRecurrence(dataRow.GetMostRecentValue<ScheduleItemType>((string)ScheduleItemEntity.ScheduleItemTypeKey)))
                .TouchedRows(DataRowState.Added | DataRowState.Deleted | DataRowState.Modified, (string)ScheduleItemEntity.CurrentDueDateExclusiveUtc)
                .Concat(changes.RowsOfTable("Schedule_Item").TouchedRows(DataRowState.Added | DataRowState.Deleted | DataRowState.Modified, (string)ScheduleItemEntity.ClientKey)).ToArray();
            // Deleted rows have no Current version, so only added and modified rows contribute
            // here.
            var currentScheduleItemKeys = schedulesContainingItemsTouched
                .Where(row => row.HasVersion(DataRowVersion.Current))
                .Select(row => (int)row["schedule_item_KEY", DataRowVersion.Current])
                .Distinct().ToDataTable();

            // Added rows have no Original version, so only modified and deleted rows contribute
            // here.
            var originalScheduleItemKeys = schedulesContainingItemsTouched
                .Where(row => row.HasVersion(DataRowVersion.Original))
                .Select(row => (int)row["schedule_item_KEY", DataRowVersion.Original])
                .Distinct().ToDataTable();

            if (currentScheduleItemKeys.Rows.Count > 0) {
                // Current keys stay inside a subquery, which is evaluated together with the check.
                restriction.Add(Entities.ScheduleItem.Physical().Restrict(Fields.ScheduleItemKey.In(new Expression(currentScheduleItemKeys))).DropAllBut(Fields.ScheduleItemSeriesKey));
            }

            if (originalScheduleItemKeys.Rows.Count > 0) {
                // Original keys are looked up now against the stored table. This captures the
                // series an item belonged to before this save.
                var t = context.DataService.QueryTable(Entities.ScheduleItem.Physical().Restrict(Fields.ScheduleItemSeriesKey.IsNotNull()).Restrict(Fields.ScheduleItemKey.In(new Expression(originalScheduleItemKeys))).Distinct(Fields.ScheduleItemSeriesKey));
                foreach (var i in t.AsEnumerable().Select(row => row.Field<int>(Fields.ScheduleItemSeriesKey.Name))) {
                    byOriginals.Add(i);
                }
            }

            if (byOriginals.Any()) {
                var d = byOriginals.ToDataTable();
                restriction.Add(Entities.ScheduleItemSeries.Physical().Restrict(Fields.ScheduleItemSeriesKey.In(new Expression(d))).DropAllBut(Fields.ScheduleItemSeriesKey));
            }

            // Every collected source is unioned, so a series qualifies if any source names it.
            if (restriction.Any()) {
                return Fields.ScheduleItemSeriesKey.In(Expression.Union(restriction));
            }

            // Null tells the caller nothing relevant changed.
            return null;
        }

        /// <summary> Converts expression result into necessary generation date actions. </summary>
        /// <returns> Null when all rows are as expected, or a complete data set of generation date rows that must be inserted/updated. </returns>
        static private DataSet ProcessViolations(DataTable violations) {
            if (violations.Rows.Count > 0) {
                // The result is built in an empty generation-date data set so it can be saved as
                // ordinary changes.
                var ds = ScheduleItemGenerationDateEntity.Instance.GetEmpty();
                var table = ds.Tables[0];

                foreach (DataRow row in violations.Rows) {
                    // Rows whose recurrence method key equals 998 are never corrected.
                    if (!row[(string)ScheduleItemSeriesEntity.RecurrenceMethodKey].Equals(998)) {
                        var actual = row[(string)ScheduleItemGenerationDateEntity.NextGenerationDate] as DateTime?;

                        var targetDate = row.Field<DateTime?>((string)ScheduleItemLastInSeriesEntity.TargetDate);
                        // The search starts the day after the last item's target date; for
                        // example, a target of 31 March starts from 1 April. Without a target date
                        // the expected value is null.
                        var ofLastItemPlusRecurrenceRule = targetDate.HasValue
                            ? Project.GetNextGenerationDate(row, row.Field<int>("fiscal_year_end_month"), targetDate.Value.AddDays(1))
                            : null;

                        // Only rows that already hold a stored date which differs from the
                        // expected one are corrected.
                        if (actual != ofLastItemPlusRecurrenceRule && actual.HasValue) {
                            var insert = table.NewRow();
                            foreach (DataColumn col in table.Columns) { insert[col] = row[col.ColumnName]; }
                            table.Rows.Add(insert);
                            // Accepting the copied values marks the row as existing. The edit or
                            // delete below then saves as an update or delete instead of an insert.
                            insert.AcceptChanges();

                            // When no further generation is expected, the stored row is removed.
                            if (ofLastItemPlusRecurrenceRule == null) {
                                insert.Delete();
                            } else {
                                insert[(string)ScheduleItemGenerationDateEntity.NextGenerationDate] = ofLastItemPlusRecurrenceRule;
                            }
                        }
                    }
                }

                // Null is returned when no row needed correcting.
                return table.DataSet.HasChanges() ? ds : null;
            }

            return null;
        }
        #endregion Methods
    }
}
