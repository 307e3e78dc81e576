/*
 * Represents one bucket of schedule entries in a week-grouped view: either the unscheduled bucket,
 * or a week identified by GroupKind and an optional local date range. Any entry added to its
 * BindingList gets its WeekModel pointed back at this group. The count and hour totals are plain
 * settable values filled from outside. The unscheduled bucket takes target and available hours
 * from its StaffModel, while a week bucket computes availability from its own target and its
 * within-range total. After setting the totals, callers refresh bindings with FirePropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TelveTro.Common.Dates;
using TelveTro.Practice.Resources;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    public class GroupByWeekGroupModel : INotifyPropertyChanged
    {
        private readonly decimal _targetHours;
        private readonly BindingList<GroupByWeekEntryModel> _entries;

        /// <summary>
        /// targetHours defaults to 0 and is ignored for the unscheduled kind. dateRange is stored
        /// as DateRangeLocal, has an exclusive upper bound and may be null.
        /// </summary>
        public GroupByWeekGroupModel([NotNull] GroupByWeekStaffModel staffModel,
            GroupByWeekGroupKind groupByWeekGroupKind, DateTimeRange? dateRange,
            decimal targetHours = 0m)
        {
            _targetHours = targetHours;
            StaffModel = staffModel;
            GroupKind = groupByWeekGroupKind;
            DateRangeLocal = dateRange;
            _entries = new BindingList<GroupByWeekEntryModel>();
            // Subscribed before any entry exists, so every later addition is seen.
            _entries.ListChanged += _entries_ListChanged;
        }

        /// <summary>
        /// Only additions set the back-reference; removing an entry from the list leaves its
        /// WeekModel unchanged.
        /// </summary>
        private void _entries_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                _entries[e.NewIndex].WeekModel = this;
            }
        }

        public GroupByWeekStaffModel StaffModel { get; private set; }

        public GroupByWeekGroupKind GroupKind { get; private set; }

        public decimal TargetHours
        {
            get
            {
                if (IsUnscheduledGroup)
                {
                    return StaffModel.TargetHours;
                }

                return _targetHours;
            }
        }

        public decimal AvailableHours
        {
            get
            {
                if (IsUnscheduledGroup)
                {
                    return StaffModel.AvailableHours;
                }

                // A missing within-range total counts as zero. A target of 40 with 32.5 scheduled
                // gives 7.5, and 45 scheduled gives -5.
                return TargetHours - ScheduledWithinRangeHoursTotal.GetValueOrDefault();
            }
        }

        [NotNull]
        public string GroupDescription
        {
            get
            {
                // Any kind without a case here falls to the unknown-week text.
                switch (GroupKind)
                {
                    case GroupByWeekGroupKind.Unscheduled:
                        return Strings.ManageStaff_ContextMenuItem_GroupByWeekUnscheduled;
                    case GroupByWeekGroupKind.ThisWeek:
                        return Strings.ManageStaff_ContextMenuItem_GroupByWeekRecheduleThisWeek;
                    case GroupByWeekGroupKind.NextWeek:
                        return Strings.ManageStaff_ContextMenuItem_GroupByWeekRecheduleNextWeek;
                    case GroupByWeekGroupKind.TwoWeeksAway:
                        return Strings.ManageStaff_ContextMenuItem_GroupByWeekRecheduleTwoWeeksAway;
                    case GroupByWeekGroupKind.ThreeWeeksAway:
                        return Strings.ManageStaff_ContextMenuItem_GroupByWeekRecheduleThreeWeeksAway;
                    case GroupByWeekGroupKind.FourWeeksAway:
                        return Strings.ManageStaff_ContextMenuItem_GroupByWeekRecheduleFourWeeksAway;
                    default:
                        return Strings.ManageStaff_ContextMenuItem_GroupByWeekRecheduleUnknownWeek;
                }
            }
        }

        public bool IsUnscheduledGroup => GroupKind == GroupByWeekGroupKind.Unscheduled;

        public DateTimeRange? DateRangeLocal { get; private set; }

        public DateTime? DateRangeLowerInclusive => DateRangeLocal?.LowerInclusive;

        /// <summary>
        /// Turns the exclusive end into the last included day: a range ending at the 8th gives the
        /// 7th, with the same time of day.
        /// </summary>
        public DateTime? DateRangeUpperInclusive => DateRangeLocal?.UpperExclusive.AddDays(-1);

        public int? EntryCount { get; set; }

        public int? ScheduledCount { get; set; }

        public int? UnscheduledCount { get; set; }

        public decimal? AssignedHoursTotal { get; set; }

        public decimal? UnscheduledHoursTotal { get; set; }

        public decimal? ScheduledHoursTotal { get; set; }

        public decimal? ScheduledWithinRangeHoursTotal { get; set; }

        /// <summary>
        /// Returns the same list instance, so adding through it triggers the back-reference
        /// handler.
        /// </summary>
        public BindingList<GroupByWeekEntryModel> Entries => _entries;

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([NotNull] params string[] propertyNames)
        {
            if (PropertyChanged != null)
            {
                foreach (var name in propertyNames)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }
        }

        #endregion INotifyPropertyChanged

        /// <summary>
        /// The totals are plain auto-properties that raise no events, so whoever sets them must
        /// call this afterwards to refresh bound views.
        /// </summary>
        internal void FirePropertyChanged()
        {
            // AvailableHours is listed because it is derived from ScheduledWithinRangeHoursTotal;
            // TargetHours is not raised here.
            OnPropertyChanged(nameof(GroupDescription),
                nameof(EntryCount),
                nameof(ScheduledCount),
                nameof(UnscheduledCount),
                nameof(AssignedHoursTotal),
                nameof(UnscheduledHoursTotal),
                nameof(ScheduledHoursTotal),
                nameof(ScheduledWithinRangeHoursTotal),
                nameof(AvailableHours));
        }

        /// <summary>
        /// Names of the bound properties, used as grid column keys.
        /// </summary>
        public static class PropertyName
        {
            public const string AvailableHours = nameof(GroupByWeekGroupModel.AvailableHours);
            public const string DateRangeLowerInclusive = nameof(GroupByWeekGroupModel.DateRangeLowerInclusive);
            public const string DateRangeUpperInclusive = nameof(GroupByWeekGroupModel.DateRangeUpperInclusive);
            public const string EntryCount = nameof(GroupByWeekGroupModel.EntryCount);
            public const string GroupDescription = nameof(GroupByWeekGroupModel.GroupDescription);
            public const string ScheduledHoursTotal = nameof(GroupByWeekGroupModel.ScheduledHoursTotal);
            public const string ScheduledWithinRangeHoursTotal = nameof(GroupByWeekGroupModel.ScheduledWithinRangeHoursTotal);
            public const string TargetHours = nameof(GroupByWeekGroupModel.TargetHours);
        }
    }
}
