/*
 * Holds the outcome of ScheduleItemDateInfo.ResolveDates as a read-only value: when it was
 * resolved, the local target range, the lateness flags and three booleans. The constructor packs
 * the booleans into the bits of one byte field, and masked properties read them back. The start
 * and exclusive complete dates are read from the stored range.
 */
using System;

using TelveTro.Common;
using TelveTro.Common.Dates;

using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.TableModules {
    public class ScheduleItemResolvedDates {
        /// <summary>
        /// One bit per boolean: pushed is 1, open is 2 and all-day is 4, so a pushed, open, timed
        /// item stores 3.
        /// </summary>
        [Flags]
        private enum Fields : byte {
            IsPushed = 0x1,
            IsOpen = 1 << 1,
            IsAllDayEvent = 1 << 2
        }

        public ScheduleItemResolvedDates(DateTime resolvedLocal, DateTime startLocal, DateTime completeExclusiveLocal,
                                         bool isAllDayEvent, bool isPushed, ScheduleItemLateness lateness,
                                         bool isOpen) {
            ResolvedAsOfLocal = resolvedLocal;
            // The start becomes the inclusive lower bound and the complete date the exclusive
            // upper bound.
            TargetsLocal = new DateTimeRange(startLocal, completeExclusiveLocal);
            if (isOpen) {
                _fields |= Fields.IsOpen;
            }
            if (isPushed) {
                _fields |= Fields.IsPushed;
            }
            if (isAllDayEvent) {
                _fields |= Fields.IsAllDayEvent;
            }
            Lateness = lateness;
        }

        private readonly Fields _fields;

        public bool IsAllDayEvent => (_fields & Fields.IsAllDayEvent) != 0;
        public bool IsOpen => (_fields & Fields.IsOpen) != 0;
        /// <summary>
        /// Derived from Lateness rather than stored in _fields.
        /// </summary>
        public bool IsPastTargetComplete => (Lateness & ScheduleItemLateness.PastTargetComplete) != 0;
        public bool IsPushed => (_fields & Fields.IsPushed) != 0;
        public ScheduleItemLateness Lateness { get; }
        public DateTime ResolvedAsOfLocal { get; }
        public DateTimeRange TargetsLocal { get; }
        public DateTime TargetCompleteDateExclusiveLocal => TargetsLocal.UpperExclusive;
        public DateTime TargetStartDateLocal => TargetsLocal.LowerInclusive;
    }
}
