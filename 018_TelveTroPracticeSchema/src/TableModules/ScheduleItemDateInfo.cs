/*
 * Converts schedule item dates between UTC and local time and between inclusive and exclusive end
 * dates, and decides whether an open item is late or pushed. All-day values are passed to
 * DateTimeTools.TruncateToDate with the target kind instead of being shifted by time zone.
 * ResolveDates first calls IsPushed with today's date and ResolveLateness with the current time.
 * It then picks a start and an end through fallback chains on the target start, target complete
 * and current due dates, and packs the result into ScheduleItemResolvedDates.
 */
using System;

using TelveTro.Common;
using TelveTro.Common.Dates;

using TelveTro.PracticeSchema.Enumerations;

using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules {
    public class ScheduleItemDateInfo {
        public static DateTime? ToLocal(DateTime? utc, bool isAllDayEvent) {
            if (!utc.HasValue) {
                return null;
            }
            return isAllDayEvent
                       ? DateTimeTools.TruncateToDate(utc.Value, DateTimeKind.Local)
                       : utc.Value.ToLocalTime();
        }
        public static DateTime? ToUtc(DateTime? local, bool isAllDayEvent) {
            if (!local.HasValue) {
                return null;
            }
            return isAllDayEvent
                       ? DateTimeTools.TruncateToDate(local.Value, DateTimeKind.Utc)
                       : local.Value.ToUniversalTime();
        }

        /// <summary>
        /// Maps null to DBNull.Value so the result can be stored directly in a DataRow field.
        /// </summary>
        public static object ToDBObject(DateTime? value) {
            return value.HasValue ? value.Value : DBNull.Value;
        } 

        /// <summary>
        /// All-day end dates move one day later, so a complete date of day 10 becomes day 11; timed
        /// values already mark the exact end and pass through unchanged. ToInclusive undoes this
        /// with AddDays(-1).
        /// </summary>
        public static DateTime? ToExclusive(DateTime? targetOrCompleteDate, bool isAllDayEvent) {
            if (!targetOrCompleteDate.HasValue) {
                return null;
            }


            return isAllDayEvent
                       ? targetOrCompleteDate.Value.AddDays(1)
                       : targetOrCompleteDate.Value;
        }
        public static DateTime? ToInclusive(DateTime? targetOrCompleteDate, bool isAllDayEvent) {
            if (!targetOrCompleteDate.HasValue) {
                return null;
            }

            return isAllDayEvent
                       ? targetOrCompleteDate.Value.AddDays(-1)
                       : targetOrCompleteDate.Value;
        }

        public static ScheduleItemLateness ResolveLateness(DateTime? targetStartDateUtc, DateTime? targetCompleteDateExclusiveUtc, DateTime currentDueDateExclusiveUtc,
                                                           bool isAllDayEvent,
                                                           bool isOpen, DateTime nowLocal) {
            ScheduleItemLateness lateness = ScheduleItemLateness.None;
            // A closed item is never late and returns None without any kind checks.
            if (isOpen) {
                DateTimeTools.RequireDateTimeKind(nowLocal, DateTimeKind.Local);
                DateTimeTools.RequireDateTimeKind(targetStartDateUtc, DateTimeKind.Utc);
                DateTimeTools.RequireDateTimeKind(targetCompleteDateExclusiveUtc, DateTimeKind.Utc);
                DateTimeTools.RequireDateTimeKind(currentDueDateExclusiveUtc, DateTimeKind.Utc);

                DateTime? endDate = ToLocal(currentDueDateExclusiveUtc, isAllDayEvent);
                if (endDate < nowLocal) {
                    lateness |= ScheduleItemLateness.PastCurrentDue;
                }

                // The target complete check falls back to start and then due, while the target
                // start check below tries start first; with no targets, all three flags come from
                // the same due date. For example, if ToLocal gives 00:00 on day 11 and now is
                // 09:00 on day 11, the item is past that end.
                endDate = targetCompleteDateExclusiveUtc ?? targetStartDateUtc ?? currentDueDateExclusiveUtc;
                endDate = ToLocal(endDate, isAllDayEvent);
                if (endDate < nowLocal) {
                    lateness |= ScheduleItemLateness.PastTargetComplete;
                }

                endDate = targetStartDateUtc ?? targetCompleteDateExclusiveUtc ?? currentDueDateExclusiveUtc;
                endDate = ToLocal(endDate, isAllDayEvent);
                if (endDate < nowLocal) {
                    lateness |= ScheduleItemLateness.PastTargetStart;
                }
            }
            return lateness;
        }

        public static bool IsPushed(DateTime? targetStartDateUtc, DateTime? targetCompleteDateExclusiveUtc, DateTime currentDueDateExclusiveUtc,
                                    bool isAllDayEvent,
                                    bool isOpen, DateTime todayLocal) {
            if (isOpen) {
                DateTimeTools.RequireDateTimeKind(todayLocal, DateTimeKind.Local);
                // Only the date matters here, so any time of day is dropped before comparing.
                todayLocal = todayLocal.Date;

                bool isExclusive;
                DateTime endDateLocal;
                if (isAllDayEvent) {
                    // An all-day item with a target start compares against that start as an
                    // inclusive day; otherwise it uses the exclusive complete or due date. Timed
                    // items use complete, then start, then due, and count as inclusive only when
                    // start is the sole target.
                    if (targetStartDateUtc.HasValue) {
                        endDateLocal = targetStartDateUtc.Value;
                        isExclusive = false;
                    }
                    else {
                        endDateLocal = targetCompleteDateExclusiveUtc ?? currentDueDateExclusiveUtc;
                        isExclusive = true;
                    }
                }
                else {
                    endDateLocal = targetCompleteDateExclusiveUtc ?? targetStartDateUtc ?? currentDueDateExclusiveUtc;
                    isExclusive = targetCompleteDateExclusiveUtc.HasValue || !targetStartDateUtc.HasValue;
                }

                DateTime endDateTodayEndOfDay = ToLocal(endDateLocal, isAllDayEvent).Value; 

                // An exclusive end at 00:00 on day 11 counts as pushed once today is day 11, while
                // an inclusive end on day 11 counts as pushed only from day 12.
                return isExclusive ? endDateTodayEndOfDay <= todayLocal : endDateTodayEndOfDay < todayLocal;
            }
            return false;
        }

        public static ScheduleItemResolvedDates ResolveDates(DateTime? targetStartDateUtc, DateTime? targetCompleteDateExclusiveUtc, DateTime currentDueDateExclusiveUtc,
                                                             bool isAllDayEvent,
                                                             bool isOpen, DateTime nowLocal) {
            DateTime todayLocal = nowLocal.Date;

            // IsPushed gets the date only, while ResolveLateness gets the full time, so lateness
            // can change during a day on which the pushed result stays the same.
            bool isPushed = IsPushed(targetStartDateUtc, targetCompleteDateExclusiveUtc, currentDueDateExclusiveUtc, isAllDayEvent, isOpen, todayLocal);
            ScheduleItemLateness lateness = ResolveLateness(targetStartDateUtc, targetCompleteDateExclusiveUtc, currentDueDateExclusiveUtc, isAllDayEvent, isOpen, nowLocal);

            DateTime endDateLocal;
            DateTime startDateLocal;
            bool resolvedIsAllDayEvent;
            // A pushed item is shown as an all-day range starting today; if it is also past its
            // target complete, the end becomes tomorrow so the range still covers today.
            if (isPushed) {
                resolvedIsAllDayEvent = true;
                startDateLocal = todayLocal;
                endDateLocal = targetCompleteDateExclusiveUtc ?? targetStartDateUtc ?? currentDueDateExclusiveUtc;
                // Converts with the item's own all-day flag, not the resolved flag set above.
                endDateLocal = ToLocal(endDateLocal, isAllDayEvent).Value;
                if ((lateness & ScheduleItemLateness.PastTargetComplete) != 0) {
                    endDateLocal = todayLocal.AddDays(1);
                }
            }
            else {
                resolvedIsAllDayEvent = isAllDayEvent;
                startDateLocal = targetStartDateUtc ?? targetCompleteDateExclusiveUtc ?? currentDueDateExclusiveUtc;
                endDateLocal = targetCompleteDateExclusiveUtc ?? targetStartDateUtc ?? currentDueDateExclusiveUtc;
                endDateLocal = ToLocal(endDateLocal, isAllDayEvent).Value;
                startDateLocal = ToLocal(startDateLocal, isAllDayEvent).Value;
            }
            return new ScheduleItemResolvedDates(nowLocal, startDateLocal,
                                                 endDateLocal,
                                                 resolvedIsAllDayEvent, isPushed,
                                                 lateness,
                                                 isOpen);
        }

        /// <summary>
        /// Adds a DateTime column and fills it with ToLocal of each row's UTC value; rows with a
        /// null UTC value keep a null. Every row with a UTC value must hold a bool in the all-day
        /// column, and Columns.Add throws if the new name already exists in the table.
        /// </summary>
        public static void AddLocalTimeColumn([NotNull] System.Data.DataColumn existingUtcColumn, [NotNull] System.Data.DataColumn existingIsAllDayEventColumn, [NotNull] string newColumnName) {
            existingUtcColumn.Table.Columns.Add(newColumnName, typeof(DateTime));
            foreach (System.Data.DataRow row in existingUtcColumn.Table.Rows) {
                if (!row.IsNull(existingUtcColumn)) {
                    DateTime utc = (DateTime)row[existingUtcColumn];
                    bool isAllDayEvent = (bool)row[existingIsAllDayEventColumn];
                    row[newColumnName] = ToLocal(utc, isAllDayEvent);
                }
            }
        }
    }
}
