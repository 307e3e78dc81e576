/*
 * Models one staff member on a screen that groups scheduled work by week, and exposes the results
 * as bindable properties. The constructor sums the member's target-hour rows and builds a fixed
 * list of groups: an unscheduled group, then five week groups that start on Saturday, each with
 * its own target hours. AddEntry places each entry in one group, and RefreshTotals then rolls the
 * counts and hours up from entries to groups to this model. Callers set LoadingEntries to true
 * while adding many entries, then set it to false so the totals are rebuilt and change events fire
 * once. Update copies descriptive fields from any data row that has the matching columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Dates;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    /// <summary>
    /// Wraps a staff member row from a <see cref="StaffInfoDataTable" />.
    /// </summary>
    public class GroupByWeekStaffModel : INotifyPropertyChanged, IEquatable<GroupByWeekStaffModel>
    {
        // the total target hours will not change while the screen is open, as it is based on date ranges from local now
        private readonly decimal _targetHours;

        /// <summary>
        /// Both times must carry the stated DateTimeKind, and the checks run before any state is
        /// set. All target-hour rows are summed into the overall target, whatever their date. The
        /// list-changed handler is attached before CreateWeekModels fills the list.
        /// </summary>
        public GroupByWeekStaffModel(
            DateTime          nowUtc,
            DateTime          nowLocal,
            [NotNull] IList<DataRow> staffTargetHourRows
        )
        {
            DateTimeTools.RequireDateTimeKind(nowUtc, DateTimeKind.Utc);
            DateTimeTools.RequireDateTimeKind(nowLocal, DateTimeKind.Local);

            // This sum covers every row passed in, including rows dated outside the five week
            // groups, so TargetHours can be larger than the sum of the groups' targets.
            _targetHours     = staffTargetHourRows.Sum(x => x.Field<decimal>(StaffTargetHoursEntity.TargetHours));
            NowUtc           = nowUtc;
            NowLocal         = nowLocal;
            _groups = new BindingList<GroupByWeekGroupModel>();
            _groups.ListChanged += _groups_ListChanged;

            // The groups are built from NowLocal, so NowLocal must be assigned before this call.
            CreateWeekModels(staffTargetHourRows);
        }

        /// <summary>
        /// Copies only the columns the row's table actually has, so a row with fewer columns leaves
        /// the other properties at their earlier values. For example, a row with only staff_id and
        /// description updates those two and nothing else. No PropertyChanged event is raised here.
        /// </summary>
        public void Update([NotNull] DataRow row)
        {
            DataColumnCollection columns = row.Table.Columns;
            if (columns.Contains(@"description"))
            {
                StaffDescription = row.Field<string>(@"description");
            }

            if (columns.Contains(@"staff_id"))
            {
                StaffId = row.Field<string>(@"staff_id");
            }

            if (columns.Contains(Fields.OfficeDescription.Name))
            {
                OfficeDescription = row.Field<string>(Fields.OfficeDescription.Name);
            }

            if (columns.Contains(Fields.OfficeId.Name))
            {
                OfficeId = row.Field<string>(Fields.OfficeId.Name);
            }

            if (columns.Contains(Fields.StaffLevelId.Name))
            {
                StaffLevelId = row.Field<string>(Fields.StaffLevelId.Name);
            }

            if (columns.Contains(@"staff_level_description"))
            {
                StaffLevelDescription =
                    row.Field<string>(@"staff_level_description");
            }

            if (columns.Contains(@"supervisor__description"))
            {
                SupervisorDescription =
                    row.Field<string>(@"supervisor__description");
            }

            if (columns.Contains(@"supervisor__staff_id"))
            {
                SupervisorId = row.Field<string>(@"supervisor__staff_id");
            }

            if (columns.Contains(@"department_description"))
            {
                DepartmentDescription =
                    row.Field<string>(@"department_description");
            }

            if (columns.Contains(Fields.DepartmentId.Name))
            {
                DepartmentId = row.Field<string>(Fields.DepartmentId.Name);
            }

            if (columns.Contains(Fields.ScheduleItemAssignmentAssignedHours.Name))
            {
                // The value is read as a non-null decimal, so a DBNull in this column would make
                // Field<decimal> throw rather than store null.
                AssignedHoursTotal = row.Field<decimal>(Fields.ScheduleItemAssignmentAssignedHours.Name);
            }
        }

        /// <summary>
        /// Maps bound property names to the column names that Update reads, ignoring case, so
        /// "staffid" yields "staff_id". Names with no mapping, such as AssignedHoursTotal or
        /// EntryCount, yield nothing. The output can therefore be shorter than the input, and it
        /// keeps the input order.
        /// </summary>
        [NotNull]
        public static IEnumerable<string> PropertyNameToDatabaseField(
            [NotNull]IEnumerable<string> propertyNames
        )
        {
            // Results are produced lazily, so this loop only runs when the caller enumerates them.
            foreach (string propertyName in propertyNames)
            {
                if (propertyName.Equals(@"StaffDescription", StringComparison.OrdinalIgnoreCase))
                {
                    yield return @"description";
                }
                if (propertyName.Equals(@"StaffId", StringComparison.OrdinalIgnoreCase))
                {
                    yield return @"staff_id";
                }
                if (propertyName.Equals(@"StaffLevelId", StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.StaffLevelId.Name;
                }
                if (propertyName.Equals(@"StaffLevelDescription", StringComparison.OrdinalIgnoreCase))
                {
                    yield return @"staff_level_description";
                }
                if (propertyName.Equals(@"SupervisorDescription", StringComparison.OrdinalIgnoreCase))
                {
                    yield return @"supervisor__description";
                }
                if (propertyName.Equals(@"SupervisorId", StringComparison.OrdinalIgnoreCase))
                {
                    yield return @"supervisor__staff_id";
                }
                if (propertyName.Equals(@"DepartmentDescription", StringComparison.OrdinalIgnoreCase))
                {
                    yield return @"department_description";
                }
                if (propertyName.Equals(@"DepartmentId", StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.DepartmentId.Name;
                }
                if (propertyName.Equals(@"OfficeId", StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.OfficeId.Name;
                }
                if (propertyName.Equals(@"OfficeDescription", StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.OfficeDescription.Name;
                }
            }
        }

        private bool                         _loadingEntries;
        private bool                         _isQualified;
        /// <summary>
        /// Names the count and hour totals in one call, because they all change together whenever
        /// the entries are reloaded or a group changes.
        /// </summary>
        private void FirePropertyChanged()
        {
            // count totals change when entries load
            OnPropertyChanged(
                @"AssignedHoursTotal",
                @"ScheduledHoursTotal",
                @"UnscheduledHoursTotal",
                @"UnscheduledCount",
                @"ScheduledCount",
                @"EntryCount"
            );
        }

        /// <summary>
        /// While this is true, item changes coming from the groups are ignored. Setting it to false
        /// recomputes all totals first and then tells each group to raise its own events, so
        /// listeners only ever see the finished numbers. Setting it to true does nothing more than
        /// store the flag.
        /// </summary>
        public bool LoadingEntries
        {
            get { return _loadingEntries; }
            set
            {
                // Assigning the same value twice does nothing, so repeated false assignments do
                // not recompute the totals.
                if (_loadingEntries == value)
                {
                    return;
                }
                _loadingEntries = value;
                if (!_loadingEntries)
                {
                    RefreshTotals();
                    foreach (GroupByWeekGroupModel groupModel in Groups)
                    {
                        groupModel.FirePropertyChanged();
                    }
                }
            }
        }

        #region Notify property changed -----------------------------------------------------------------------

        /// <summary>
        /// Reacts only to ItemChanged, meaning a group reported a change. Adds, removes and resets
        /// of the list itself raise no totals events here.
        /// </summary>
        private void _groups_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (LoadingEntries)
            {
                return;
            }
            if (e.ListChangedType == ListChangedType.ItemChanged)
            {
                FirePropertyChanged();
            }
        }

        public DateTime NowUtc { get; private set; } // DateTimeKind.Utc
        public DateTime NowLocal { get; private set; } // DateTimeKind.Local

        /// <summary>
        /// Represents a staff_key key of a staff member.
        /// </summary>
        public int StaffKey { get; set; }

        /// <summary>
        /// Raises an event for the display text as well, because that text is derived from this
        /// flag.
        /// </summary>
        public bool IsQualified
        {
            get { return _isQualified; }
            set
            {
                if (_isQualified == value)
                {
                    return;
                }
                _isQualified = value;
                OnPropertyChanged(@"IsQualified", @"IsQualifiedDisplayText");
            }
        }

        /// <summary>
        /// Returns one of two resource strings, and it changes only when IsQualified changes.
        /// </summary>
        public string IsQualifiedDisplayText
        {
            get
            {
                return IsQualified
                           ? SetupStrings.GroupByWeekStaffModel_Qualified
                           : SetupStrings.GroupByWeekStaffModel_NotQualified;
            }
        }

        /// <summary>
        /// Represents the description staff member.
        /// </summary>
        [NotNull]
        public string StaffDescription { get; private set; }

        /// <summary>
        /// Represents the unique staff_id assigned to a staff member.
        /// </summary>
        [NotNull]
        public string StaffId { get; private set; }

        /// <summary>
        /// Represents a staff level_id.
        /// </summary>
        [CanBeNull]
        public string StaffLevelId { get; set; }

        /// <summary>
        /// Represents a staff level description.
        /// </summary>
        [CanBeNull]
        public string StaffLevelDescription { get; set; }

        ///<summary>
        /// Represents the description of the supervisor that this staff member is again supervised by.
        ///</summary>
        [CanBeNull]
        public string SupervisorDescription { get; set; }

        ///<summary>
        /// Represents the staff_id field of a parent entry, forming a hierarchical staff supervisor relationship.
        ///</summary>
        [CanBeNull]
        public string SupervisorId { get; set; }

        /// <summary>
        /// Represents a department description.
        /// </summary>
        [CanBeNull]
        public string DepartmentDescription { get; set; }

        /// <summary>
        /// Represents a department_id.
        /// </summary>
        [CanBeNull]
        public string DepartmentId { get; set; }

        /// <summary>
        /// Represents an office_id.
        /// </summary>
        [CanBeNull]
        public string OfficeId { get; set; }

        /// <summary>
        /// Represents an office description.
        /// </summary>
        [CanBeNull]
        public string OfficeDescription { get; set; }

        /// <summary>
        /// Represents a count of contained entries.
        /// </summary>
        public int? EntryCount { get; private set; }

        /// <summary>
        /// Represents a count of contained entries that are scheduled.
        /// </summary>
        public int? ScheduledCount { get; private set; }

        /// <summary>
        /// Represents a count of contained entries that are unscheduled.
        /// </summary>
        public int? UnscheduledCount { get; private set; }

        /// <summary>
        /// Represents a total of contained entries entered-hours.
        /// </summary>
        public decimal? AssignedHoursTotal { get; set; }

        /// <summary>
        /// Represents a total of contained entries scheduled-hours.
        /// </summary>
        public decimal? ScheduledHoursTotal { get; private set; }

        /// <summary>
        /// Represents a total of contained entries scheduled-within-range-hours.
        /// </summary>
        public decimal? ScheduledWithinRangeHoursTotal { get; private set; }

        // ReSharper disable once InconsistentNaming
        private readonly BindingList<GroupByWeekGroupModel> _groups;

        /// <summary>
        /// This value is fixed for the life of the object, since it is computed once in the
        /// constructor.
        /// </summary>
        public decimal TargetHours
        {
            get { return _targetHours; }
        }

        /// <summary>
        /// Represents target hours - scheduled hours within date range.
        /// </summary>
        public decimal AvailableHours
        {
            // Subtracting a nullable decimal lifts the result to a nullable decimal, and the ??
            // operator turns null into zero.
            get { return (TargetHours - ScheduledWithinRangeHoursTotal) ?? default(decimal); }
        }

        /// <summary>
        /// Rebuilds the counts and hour totals from nothing, first per group from its entries and
        /// then for this model from the groups. AssignedHoursTotal is not touched here; only Update
        /// sets it.
        /// </summary>
        public void RefreshTotals()
        {
            EntryCount              = 0;
            ScheduledCount          = 0;
            UnscheduledCount        = 0;
            ScheduledHoursTotal     = 0;
            ScheduledWithinRangeHoursTotal = 0;
            foreach (GroupByWeekGroupModel group in Groups)
            {
                // Each group is reset to zero before its entries are counted, so calling this
                // again gives the same result instead of doubling the totals.
                group.EntryCount          = 0;
                group.ScheduledCount      = 0;
                group.UnscheduledCount    = 0;
                group.ScheduledHoursTotal = 0;
                group.ScheduledWithinRangeHoursTotal = 0;
                group.UnscheduledHoursTotal = 0;
                foreach (GroupByWeekEntryModel entry in group.Entries)
                {
                    // For example, a group with entries scheduled for 4 hours, scheduled with null
                    // hours, and unscheduled with null hours ends with EntryCount 3,
                    // ScheduledCount 2, UnscheduledCount 1 and ScheduledHoursTotal 4.
                    group.EntryCount = group.EntryCount + 1;
                    if (entry.IsScheduled)
                    {
                        group.ScheduledCount = group.ScheduledCount + 1;
                    }
                    else
                    {
                        group.UnscheduledCount = group.UnscheduledCount + 1;
                    }

                    // Entries with null hours still add to the counts but add nothing to the hour
                    // totals.
                    if (entry.ScheduledHours != null)
                    {
                        group.ScheduledHoursTotal = group.ScheduledHoursTotal + entry.ScheduledHours.Value;
                    }

                    if (entry.ScheduledWithinRangeHours != null)
                    {
                        group.ScheduledWithinRangeHoursTotal = group.ScheduledWithinRangeHoursTotal + entry.ScheduledWithinRangeHours.Value;
                    }
                }
                // The model's totals start at 0, not null, so adding the group values keeps them
                // non-null. The unscheduled group's totals are added in as well.
                EntryCount = EntryCount + group.EntryCount;
                ScheduledCount = ScheduledCount + group.ScheduledCount;
                UnscheduledCount = UnscheduledCount + group.UnscheduledCount;
                ScheduledHoursTotal = ScheduledHoursTotal + group.ScheduledHoursTotal;
                ScheduledWithinRangeHoursTotal = ScheduledWithinRangeHoursTotal + group.ScheduledWithinRangeHoursTotal;
            }
        }

        /// <summary>
        /// This group is created first and has no date range, so AddEntry's date search skips it.
        /// </summary>
        public GroupByWeekGroupModel UnassignedGroup { get; set; }

        /// <summary>
        /// Builds the six groups in a fixed order: the unscheduled group, then this week and the
        /// four weeks after it. AddEntry and Entries depend on this order.
        /// </summary>
        private void CreateWeekModels(IEnumerable<DataRow> staffTargetHourRows)
        {
            UnassignedGroup = new GroupByWeekGroupModel(this, GroupByWeekGroupKind.Unscheduled, null, decimal.Zero);
            _groups.Add(UnassignedGroup);

            const DayOfWeek startDayOfWeek = DayOfWeek.Saturday;
            // Each week range is computed from NowLocal using a week that starts on Saturday. Each
            // later call moves the input date forward by another 7 days.
            var effectiveRangeCalculator = new RelativeWeekCalculator(0, string.Empty, string.Empty);

            // current week
            DateRange? dateRange = effectiveRangeCalculator.Calculate(NowLocal, startDayOfWeek, null);
            // Sums the target hours of the rows whose target date falls within the half-open
            // range. For a range from one Saturday up to the next, a row dated on the second
            // Saturday is left out here and is counted in the following week's group.
            Func < DateRange,
                decimal > calculateStaffTargetHourSum = range =>
                    {
                        IEnumerable < decimal > result =
                            from row in staffTargetHourRows
                            select new
                                   {
                                       row,
                                       date = row.Field<DateTime>(
                                           StaffTargetHoursEntity.TargetDate
                                           )
                                   }
                            into a
                            where a.date >= range.LowerInclusive
                                && a.date < range.UpperExclusive
                            select a.row.Field < decimal > (
                                StaffTargetHoursEntity.TargetHours
                                );
                        return result.Sum();
                    };
            // Value is read without a null check, so a calculator result of null would throw here.
            _groups.Add(
                new GroupByWeekGroupModel(
                    this,
                    GroupByWeekGroupKind.ThisWeek,
                    ToDateTimeRange(dateRange.Value),
                    calculateStaffTargetHourSum(dateRange.Value)
                )
            );

            // next week
            dateRange = effectiveRangeCalculator.Calculate(NowLocal.AddDays(7), startDayOfWeek, null);
            _groups.Add(
                new GroupByWeekGroupModel(
                    this,
                    GroupByWeekGroupKind.NextWeek,
                    ToDateTimeRange(dateRange.Value),
                    calculateStaffTargetHourSum(dateRange.Value)
                )
            );

            // two weeks away
            dateRange = effectiveRangeCalculator.Calculate(NowLocal.AddDays(7 * 2), startDayOfWeek, null);
            _groups.Add(
                new GroupByWeekGroupModel(
                    this,
                    GroupByWeekGroupKind.TwoWeeksAway,
                    ToDateTimeRange(dateRange.Value),
                    calculateStaffTargetHourSum(dateRange.Value)
                )
            );

            // three weeks away
            dateRange = effectiveRangeCalculator.Calculate(NowLocal.AddDays(7 * 3), startDayOfWeek, null);
            _groups.Add(
                new GroupByWeekGroupModel(
                    this,
                    GroupByWeekGroupKind.ThreeWeeksAway,
                    ToDateTimeRange(dateRange.Value),
                    calculateStaffTargetHourSum(dateRange.Value)
                )
            );

            // four weeks away
            dateRange = effectiveRangeCalculator.Calculate(NowLocal.AddDays(7 * 4), startDayOfWeek, null);
            _groups.Add(
                new GroupByWeekGroupModel(
                    this,
                    GroupByWeekGroupKind.FourWeeksAway,
                    ToDateTimeRange(dateRange.Value),
                    calculateStaffTargetHourSum(dateRange.Value)
                )
            );
        }

        /// <summary>
        /// Copies the lower and upper bounds of a date range into a DateTimeRange and keeps the
        /// inclusive and exclusive meaning of each bound.
        /// </summary>
        private static DateTimeRange ToDateTimeRange(DateRange dateRange)
        {
            return new DateTimeRange(dateRange.LowerInclusive, dateRange.UpperExclusive);
        }

        /// <summary>
        /// Adds entries one at a time. Wrapping the call in LoadingEntries set to true and then
        /// false keeps totals and events from being raised for each item.
        /// </summary>
        public void AddEntries([NotNull] IEnumerable<GroupByWeekEntryModel> entries)
        {
            foreach (GroupByWeekEntryModel entry in entries)
            {
                AddEntry(entry);
            }
        }

        /// <summary>
        /// Entries that are not scheduled go to the unscheduled group. A scheduled entry goes to
        /// the first week whose range contains its start time. A scheduled entry that starts before
        /// this week or after the last week is added to no group.
        /// </summary>
        public void AddEntry([NotNull] GroupByWeekEntryModel entryModel)
        {
            if (!entryModel.IsScheduled)
            {
                UnassignedGroup.Entries.Add(entryModel);
                return;
            }

            // The groups are checked in ascending week order. Any week that begins after the
            // entry's start is skipped, and the first week whose end is later than that start
            // takes the entry; break stops further checks. For example, an entry starting on a
            // Monday goes into the Saturday-based week that contains that Monday.
            foreach (GroupByWeekGroupModel groupModel in _groups.Where(group => group.DateRangeLocal != null))
            {
                // The entry's range Value is read directly, so a scheduled entry is expected to
                // always have a local date range.
                if (entryModel.DateTimeRangeLocal.Value.LowerInclusive < groupModel.DateRangeLocal.Value.LowerInclusive)
                {
                    continue;
                }
                if (entryModel.DateTimeRangeLocal.Value.LowerInclusive < groupModel.DateRangeLocal.Value.UpperExclusive)
                {
                    groupModel.Entries.Add(entryModel);
                    break;
                }
            }
        }

        /// <summary>
        /// Lists every entry across all groups in group order, starting with the unscheduled
        /// group's entries, and rebuilds the list each time it is enumerated. It is hidden from
        /// data binding.
        /// </summary>
        [NotNull, Browsable(false), Bindable(false)]
        public IEnumerable<GroupByWeekEntryModel> Entries
        {
            get { return (from groupModel in Groups from entryModel in groupModel.Entries select entryModel); }
        }

        /// <summary>
        /// Returns the same list object that this model watches for changes, so items changed
        /// through it are seen by the ListChanged handler.
        /// </summary>
        [NotNull]
        public BindingList<GroupByWeekGroupModel> Groups
        {
            get { return _groups; }
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises one event for each name in the order given. If there are no subscribers, it does
        /// nothing.
        /// </summary>
        private void OnPropertyChanged([NotNull] params string[] propertyNames)
        {
            if (PropertyChanged != null)
            {
                foreach (string propertyName in propertyNames)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <summary>
        /// Two models are equal when their StaffKey values match, whatever their other fields hold.
        /// The argument must not be null, since its StaffKey is read without a check.
        /// </summary>
        public bool Equals([NotNull] GroupByWeekStaffModel other)
        {
            return StaffKey == other.StaffKey;
        }

        /// <summary>
        /// Names of the bound properties, used as grid column keys.
        /// </summary>
        public static class PropertyName
        {
            /// <summary>
            /// Each constant comes from nameof, so renaming a property updates the column key too,
            /// and a missing property would fail to compile.
            /// </summary>
            public const string AssignedHoursTotal = nameof(GroupByWeekStaffModel.AssignedHoursTotal);
            public const string AvailableHours = nameof(GroupByWeekStaffModel.AvailableHours);
            public const string DepartmentDescription = nameof(GroupByWeekStaffModel.DepartmentDescription);
            public const string DepartmentId = nameof(GroupByWeekStaffModel.DepartmentId);
            public const string EntryCount = nameof(GroupByWeekStaffModel.EntryCount);
            public const string IsQualifiedDisplayText = nameof(GroupByWeekStaffModel.IsQualifiedDisplayText);
            public const string OfficeDescription = nameof(GroupByWeekStaffModel.OfficeDescription);
            public const string OfficeId = nameof(GroupByWeekStaffModel.OfficeId);
            public const string ScheduledCount = nameof(GroupByWeekStaffModel.ScheduledCount);
            public const string ScheduledHoursTotal = nameof(GroupByWeekStaffModel.ScheduledHoursTotal);
            public const string ScheduledWithinRangeHoursTotal = nameof(GroupByWeekStaffModel.ScheduledWithinRangeHoursTotal);
            public const string StaffDescription = nameof(GroupByWeekStaffModel.StaffDescription);
            public const string StaffId = nameof(GroupByWeekStaffModel.StaffId);
            public const string StaffLevelDescription = nameof(GroupByWeekStaffModel.StaffLevelDescription);
            public const string StaffLevelId = nameof(GroupByWeekStaffModel.StaffLevelId);
            public const string SupervisorDescription = nameof(GroupByWeekStaffModel.SupervisorDescription);
            public const string SupervisorId = nameof(GroupByWeekStaffModel.SupervisorId);
            public const string TargetHours = nameof(GroupByWeekStaffModel.TargetHours);
            public const string UnscheduledCount = nameof(GroupByWeekStaffModel.UnscheduledCount);
        }
    }
}
