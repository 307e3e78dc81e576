/*
 * Holds one schedule item of a week-grouped view as a bindable model. RefreshDetails copies values
 * from a DataRow, touching only properties whose columns appear in the supplied column-name set,
 * and builds the UTC range when both entry ends have values; the local-time, hour and day-and-time
 * properties are computed on read from those stored values. PropertyNameToDatabaseField works the
 * other way, turning changed property names back into the DataTable column names they come from.
 * WeekModel links the entry to the group that holds it, and a few setters raise PropertyChanged so
 * bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.Dates;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    public class GroupByWeekEntryModel : IScheduleItemKeyModel
    {
        /// <summary>
        /// Callers pass the set of column names present in the row's table. A property whose column
        /// is missing keeps its current value, so a refresh from a narrower query updates only what
        /// that query returns. This method handles the hour, time and activity fields, then hands
        /// the rest to RefreshDetailsContinued.
        /// </summary>
        public void RefreshDetails([NotNull] DataRow row, [NotNull] HashSet<string> availableColumns)
        {
            if (availableColumns.Contains(Fields.ScheduleEntryKey.Name))
            {
                // Nullable Field<int?> reads leave the key null when the cell is DBNull.
                ScheduleEntryKey = row.Field<int?>(ScheduleEntryEntity.ScheduleEntryKey);
            }

            if (availableColumns.Contains(Fields.ScheduleEntryScheduled.Name))
            {
                // Stored through the private minutes setter, which raises PropertyChanged for
                // ScheduledHours rather than for the minutes property itself.
                ScheduleEntryScheduledMinutes = row.Field<int?>(Fields.ScheduleEntryScheduled.Name);
            }

            if (availableColumns.Contains(Fields.ScheduleEntryScheduledWithinRange.Name))
            {
                ScheduleEntryScheduledWithinRangeMinutes = row.Field<int?>(Fields.ScheduleEntryScheduledWithinRange.Name);
            }

            if (availableColumns.Contains(Fields.ScheduleItemAssignmentAssignedHours.Name))
            {
                // Read as a non-nullable decimal although the property is nullable, so the cell
                // must hold a value; DataRow.Field<decimal> throws on DBNull.
                AssignedHours = row.Field<decimal>(Fields.ScheduleItemAssignmentAssignedHours.Name);
            }

            if (availableColumns.Contains(Fields.ScheduleEntryStartUtc.Name))
            {
                // Both ends are read before the range is built further down, so that step sees the
                // values from this row.
                ScheduleEntryStartUtc = row.Field<DateTime?>(Fields.ScheduleEntryStartUtc.Name);
            }

            if (availableColumns.Contains(Fields.ScheduleEntryEndUtc.Name))
            {
                ScheduleEntryEndUtc = row.Field<DateTime?>(Fields.ScheduleEntryEndUtc.Name);
            }

            // This column name is written as a literal. PropertyNameToDatabaseField does not
            // return it; it maps TargetStartDateLocal to the UTC target column instead.
            if (availableColumns.Contains("target_start_date_local"))
            {
                TargetStartDateLocal = row.Field<DateTime?>("target_start_date_local");
            }

            if (availableColumns.Contains("target_complete_date_local"))
            {
                TargetCompleteDateLocal = row.Field<DateTime?>("target_complete_date_local");
            }

            // The range step runs whenever either end column is present, but a range is only
            // assigned when both ends have values. If either end is null, the earlier
            // DateTimeRangeUtc is kept as it was, not cleared.
            if (availableColumns.Contains(Fields.ScheduleEntryStartUtc.Name) ||
                availableColumns.Contains(Fields.ScheduleEntryEndUtc.Name))
            {
                if (ScheduleEntryStartUtc.HasValue && ScheduleEntryEndUtc.HasValue)
                {
                    DateTimeRangeUtc = new DateTimeRange(ScheduleEntryStartUtc.Value, ScheduleEntryEndUtc.Value);
                }
            }

            if (availableColumns.Contains(Fields.ActivityDescription.Name))
            {
                ActivityDescription = row.Field<string>(Fields.ActivityDescription.Name);
            }

            if (availableColumns.Contains(ActivityEntity.ActivityId))
            {
                ActivityId = row.Field<string>(ActivityEntity.ActivityId);
            }

            if (availableColumns.Contains(ScheduleItemEntity.RemainingHours))
            {
                // Read as a non-nullable decimal, so this column must not be DBNull.
                RemainingHours = row.Field<decimal>(ScheduleItemEntity.RemainingHours);
            }

            // The remaining staff, client, engagement, note and type fields are copied in the
            // second half.
            RefreshDetailsContinued(row, availableColumns);
        }

        /// <summary>
        /// Second half of RefreshDetails and follows the same rule: a column absent from
        /// availableColumns leaves its property unchanged.
        /// </summary>
        private void RefreshDetailsContinued([NotNull] DataRow row, [NotNull] HashSet<string> availableColumns)
        {
            if (availableColumns.Contains(Fields.AssignedStaffIdList.Name))
            {
                AssignedStaffIdList = row.Field<string>(Fields.AssignedStaffIdList.Name);
            }

            if (availableColumns.Contains(Fields.AssignedStaffList.Name))
            {
                AssignedStaffList = row.Field<string>(Fields.AssignedStaffList.Name);
            }

            // The literal "client_id" is repeated in PropertyNameToDatabaseField, so both places
            // must change together.
            if (availableColumns.Contains("client_id"))
            {
                ClientId = row.Field<string>("client_id");
            }

            if (availableColumns.Contains(Fields.GalsaVelscription.Name))
            {
                GalsaVelscription = row.Field<string>(Fields.GalsaVelscription.Name);
            }


            if (availableColumns.Contains(Fields.Complexity.Name))
            {
                ClientComplexity = row.Field<int?>(Fields.Complexity.Name);
            }


            if (availableColumns.Contains(ScheduleItemEntity.Description))
            {
                Description = row.Field<string>(ScheduleItemEntity.Description);
            }

            if (availableColumns.Contains(Fields.EngagementDescription.Name))
            {
                EngagementDescription = row.Field<string>(Fields.EngagementDescription.Name);
            }

            if (availableColumns.Contains(Fields.EngagementTemplateEngagementTemplateId.Name))
            {
                EngagementId = row.Field<string>(Fields.EngagementTemplateEngagementTemplateId.Name);
            }

            if (availableColumns.Contains(Fields.ScheduleItemNote.Name))
            {
                Note = row.Field<string>(Fields.ScheduleItemNote.Name);
            }

            if (availableColumns.Contains(Fields.PriorityDescription.Name))
            {
                PriorityDescription = row.Field<string>(Fields.PriorityDescription.Name);
            }

            if (availableColumns.Contains(Fields.ScheduleItemTypeKey.Name))
            {
                // Field<T> casts the stored value to the enum, so the column's values must unbox
                // to ScheduleItemType.
                ScheduleItemType = row.Field<ScheduleItemType>(Fields.ScheduleItemTypeKey.Name);
            }

            if (availableColumns.Contains("schedule_item_type_description"))
            {
                // The raw column text is passed through the glossary translation before it is
                // stored, so the property holds the translated text, not the column value. The
                // same literal column name appears again in PropertyNameToDatabaseField.
                ScheduleItemTypeDescription = GlossaryTerms.Instance.Translate(
                    row.Field<string>("schedule_item_type_description"));
            }

            if (availableColumns.Contains(Fields.TrackingDescriptionDescription.Name))
            {
                TrackingDescription = row.Field<string>(Fields.TrackingDescriptionDescription.Name);
            }
        }

        /// <summary>
        /// Maps property names, compared ignoring case, to the DataTable columns that back them. It
        /// is an iterator, so nothing runs until the result is enumerated, and a null argument only
        /// throws at that point. One name can yield several columns, and a name matching no branch
        /// yields none. The output can repeat a column: passing TargetStartDateLocal and
        /// TargetCompleteDateLocal together yields IsAllDayEvent twice.
        /// </summary>
        [NotNull]
        public static IEnumerable<string> PropertyNameToDatabaseField([NotNull] IEnumerable<string> propertyNames)
        {
            // It returns each DataTable fields that needs to be filter once the Property has changed
            foreach (var propertyName in propertyNames)
            {
                if (propertyName.Equals(nameof(AssignedHours), StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.ScheduleItemAssignmentAssignedHours.Name;
                }

                // Both the Local property name and the name TargetStartDateUtc are accepted.
                // Either one maps to the UTC target column together with the all-day flag column.
                if (propertyName.Equals("TargetStartDateUtc", StringComparison.OrdinalIgnoreCase) ||
                    propertyName.Equals(nameof(TargetStartDateLocal), StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.TargetStartDateUtc.Name;
                    yield return Fields.IsAllDayEvent.Name;
                }

                if (propertyName.Equals("TargetCompleteDateUtc", StringComparison.OrdinalIgnoreCase) ||
                    propertyName.Equals(nameof(TargetCompleteDateLocal), StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.TargetCompleteDateUtc.Name;
                    yield return Fields.IsAllDayEvent.Name;
                }

                // The Local properties are computed from the UTC ones, so both names map to the
                // same UTC column.
                if (propertyName.Equals(nameof(ScheduleEntryStartUtc), StringComparison.OrdinalIgnoreCase) ||
                    propertyName.Equals(nameof(ScheduleEntryStartLocal), StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.ScheduleEntryStartUtc.Name;
                }

                if (propertyName.Equals(nameof(ScheduleEntryEndUtc), StringComparison.OrdinalIgnoreCase) ||
                    propertyName.Equals(nameof(ScheduleEntryEndLocal), StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.ScheduleEntryEndUtc.Name;
                }

                if (propertyName.Equals(nameof(ActivityDescription), StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.ActivityDescription.Name;
                }

                if (propertyName.Equals(nameof(ActivityId), StringComparison.OrdinalIgnoreCase))
                {
                    yield return ActivityEntity.ActivityId;
                }
                
                if (propertyName.Equals(nameof(EngagementDescription), StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.EngagementDescription.Name;
                }

                if (propertyName.Equals(nameof(EngagementId), StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.EngagementTemplateEngagementTemplateId.Name;
                }

                if (propertyName.Equals(nameof(AssignedStaffIdList), StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.AssignedStaffIdList.Name;
                }

                if (propertyName.Equals(nameof(AssignedStaffList), StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.AssignedStaffList.Name;
                }

                if (propertyName.Equals(nameof(ClientId), StringComparison.OrdinalIgnoreCase))
                {
                    yield return "client_id";
                }

                if (propertyName.Equals(nameof(GalsaVelscription), StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.GalsaVelscription.Name;
                }

                if (propertyName.Equals(nameof(ClientComplexity), StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.Complexity.Name;
                }

                if (propertyName.Equals(nameof(Description), StringComparison.OrdinalIgnoreCase))
                {
                    yield return ScheduleItemEntity.Description;
                }

                if (propertyName.Equals(nameof(Note), StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.ScheduleItemNote.Name;
                }

                if (propertyName.Equals(nameof(PriorityDescription), StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.PriorityDescription.Name;
                }

                if (propertyName.Equals(nameof(ScheduleItemType), StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.ScheduleItemTypeKey.Name;
                }

                if (propertyName.Equals(nameof(ScheduleItemTypeDescription), StringComparison.OrdinalIgnoreCase))
                {
                    yield return "schedule_item_type_description";
                }

                if (propertyName.Equals(nameof(RemainingHours), StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.RemainingHours.Name;
                }

                if (propertyName.Equals(nameof(TrackingDescription), StringComparison.OrdinalIgnoreCase))
                {
                    yield return Fields.TrackingDescriptionDescription.Name;
                }
            }
        }

        /// <summary>
        /// RefreshDetails assigns neither StaffKey nor ScheduleItemKey; they keep whatever value is
        /// set on them directly.
        /// </summary>
        public int StaffKey { get; set; }

        public int ScheduleItemKey { get; set; }

        private decimal? _assignedHours;

        /// <summary>
        /// Of the public setters, only this one raises PropertyChanged. Others, such as
        /// ScheduleEntryStartUtc or DateTimeRangeUtc, change without notifying bound views.
        /// </summary>
        public decimal? AssignedHours
        {
            get => _assignedHours;
            set
            {
                _assignedHours = value;
                OnPropertyChanged(nameof(AssignedHours));
            }
        }

        private int? _scheduleEntryScheduledMinutes;

        /// <summary>
        /// Private and set only from RefreshDetails. Its setter announces ScheduledHours, the
        /// public value derived from it, instead of its own name.
        /// </summary>
        private int? ScheduleEntryScheduledMinutes
        {
            get => _scheduleEntryScheduledMinutes;
            set
            {
                _scheduleEntryScheduledMinutes = value;
                OnPropertyChanged(nameof(ScheduledHours));
            }
        }

        public decimal RemainingHours { get; set; }

        public decimal? ScheduledHours
        {
            get
            {
                if (!ScheduleEntryScheduledMinutes.HasValue)
                {
                    return null;
                }

                // The cast to decimal comes before the division, so 90 minutes gives 1.5 hours;
                // dividing the int first would give 1.
                return (decimal) ScheduleEntryScheduledMinutes.Value / 60;
            }
        }

        private int? _scheduleEntryScheduledWithinRangeMinutes;

        private int? ScheduleEntryScheduledWithinRangeMinutes
        {
            get => _scheduleEntryScheduledWithinRangeMinutes;
            set
            {
                _scheduleEntryScheduledWithinRangeMinutes = value;
                OnPropertyChanged(nameof(ScheduledWithinRangeHours));
            }
        }

        public decimal? ScheduledWithinRangeHours
        {
            get
            {
                if (!ScheduleEntryScheduledWithinRangeMinutes.HasValue)
                {
                    return null;
                }

                // Same conversion as ScheduledHours: 45 minutes within range gives 0.75.
                return (decimal) ScheduleEntryScheduledWithinRangeMinutes.Value / 60;
            }
        }

        /// <summary>
        /// RefreshDetails sets this only when both entry ends are known. IsScheduled and
        /// DateTimeRangeLocal are derived from it.
        /// </summary>
        public DateTimeRange? DateTimeRangeUtc { get; set; }

        public DateTimeRange? DateTimeRangeLocal
        {
            get
            {
                if (DateTimeRangeUtc == null)
                {
                    return DateTimeRangeUtc;
                }

                // ToLocalTime treats a value of unspecified kind as UTC and leaves a Local-kind
                // value unchanged. Both ends are converted the same way as in the individual Local
                // properties.
                return new DateTimeRange(DateTimeRangeUtc.Value.LowerInclusive.ToLocalTime(),
                    DateTimeRangeUtc.Value.UpperExclusive.ToLocalTime());
            }
        }

        /// <summary>
        /// Depends only on the range, not on ScheduleEntryKey. An entry whose range was never set
        /// is not scheduled, even if it has a key.
        /// </summary>
        public bool IsScheduled => DateTimeRangeUtc != null;

        public int? ScheduleEntryKey { get; set; }

        [NotNull]
        public string Description { get; set; }
        
        [CanBeNull]
        public string ClientId { get; private set; }

        [CanBeNull]
        public string GalsaVelscription { get; private set; }

        [CanBeNull]
        public int? ClientComplexity { get; private set; }

        [CanBeNull]
        public string PriorityDescription { get; private set; }

        [CanBeNull]
        public string TrackingDescription { get; private set; }

        public DateTime? TargetStartDateLocal { get; set; }

        public DateTime? ScheduleEntryStartUtc { get; set; }

        public DateTime? ScheduleEntryStartLocal
        {
            get
            {
                if (!ScheduleEntryStartUtc.HasValue)
                {
                    return ScheduleEntryStartUtc;
                }

                return ScheduleEntryStartUtc.Value.ToLocalTime();
            }
        }

        [CanBeNull]
        public string ScheduleEntryStartDayOfWeekAndTimeLocal =>
            ScheduleEntryStartLocal == null ? null : ToDayOfWeekAndTime(ScheduleEntryStartLocal.Value);

        [CanBeNull]
        public string ScheduleEntryEndDayOfWeekAndTimeLocal =>
            ScheduleEntryEndLocal == null ? null : ToDayOfWeekAndTime(ScheduleEntryEndLocal.Value);

        /// <summary>
        /// Fills the resource format string with the culture's abbreviated weekday name first and
        /// the short-time text second, both taken from Formatter.CurrentCulture. With an en-US
        /// culture, a Tuesday at 14:30 supplies "Tue" and "2:30 PM".
        /// </summary>
        private static string ToDayOfWeekAndTime(DateTime dateTime)
        {
            return StringFormatter.Format(SetupStrings.ManageStaff_GroupByWeekEntryModel_DayAndTime,
                Formatter.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(dateTime.DayOfWeek),
                dateTime.ToString(Formatter.CurrentCulture.DateTimeFormat.ShortTimePattern,
                    Formatter.CurrentCulture));
        }

        public DateTime? ScheduleEntryEndUtc { get; set; }

        public DateTime? ScheduleEntryEndLocal
        {
            get
            {
                if (!ScheduleEntryEndUtc.HasValue)
                {
                    return ScheduleEntryEndUtc;
                }

                return ScheduleEntryEndUtc.Value.ToLocalTime();
            }
        }

        public DateTime? TargetCompleteDateLocal { get; set; }

        [CanBeNull]
        public string ActivityId { get; private set; }

        [CanBeNull]
        public string ActivityDescription { get; private set; }

        [NotNull]
        public string EngagementId { get; private set; }

        [NotNull]
        public string EngagementDescription { get; private set; }

        [NotNull]
        public string Note { get; private set; }


        [NotNull]
        public string AssignedStaffList { get; private set; }

        [NotNull]
        public string AssignedStaffIdList { get; private set; }

        public ScheduleItemType ScheduleItemType { get; private set; }

        [NotNull]
        public string ScheduleItemTypeDescription { get; private set; }

        /// <summary>
        /// GroupByWeekGroupModel assigns this when the entry is added to its Entries list; it is
        /// null until then.
        /// </summary>
        [CanBeNull]
        public GroupByWeekGroupModel WeekModel { get; set; }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached. Otherwise it raises one event per name, in the
        /// order given.
        /// </summary>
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
        /// Names of the bound properties, used as grid column keys.
        /// </summary>
        public static class PropertyName
        {
            /// <summary>
            /// nameof keeps each key equal to its property name, so a rename updates the grid key
            /// with it.
            /// </summary>
            public const string ActivityDescription = nameof(GroupByWeekEntryModel.ActivityDescription);
            public const string ActivityId = nameof(GroupByWeekEntryModel.ActivityId);
            public const string ClientComplexity = nameof(GroupByWeekEntryModel.ClientComplexity);
            public const string ClientId = nameof(GroupByWeekEntryModel.ClientId);
            public const string Description = nameof(GroupByWeekEntryModel.Description);
            public const string EngagementDescription = nameof(GroupByWeekEntryModel.EngagementDescription);
            public const string EngagementId = nameof(GroupByWeekEntryModel.EngagementId);
            public const string GalsaVelscription = nameof(GroupByWeekEntryModel.GalsaVelscription);
            public const string Note = nameof(GroupByWeekEntryModel.Note);
            public const string PriorityDescription = nameof(GroupByWeekEntryModel.PriorityDescription);
            // No property of this name exists, so a column with this key is never bound.
            public const string Rank = "Rank";
            public const string RemainingHours = nameof(GroupByWeekEntryModel.RemainingHours);
            public const string ScheduleEntryEndDayOfWeekAndTimeLocal = nameof(GroupByWeekEntryModel.ScheduleEntryEndDayOfWeekAndTimeLocal);
            public const string ScheduleEntryEndLocal = nameof(GroupByWeekEntryModel.ScheduleEntryEndLocal);
            public const string ScheduleEntryStartDayOfWeekAndTimeLocal = nameof(GroupByWeekEntryModel.ScheduleEntryStartDayOfWeekAndTimeLocal);
            public const string ScheduleEntryStartLocal = nameof(GroupByWeekEntryModel.ScheduleEntryStartLocal);
            public const string ScheduleItemType = nameof(GroupByWeekEntryModel.ScheduleItemType);
            public const string ScheduleItemTypeDescription = nameof(GroupByWeekEntryModel.ScheduleItemTypeDescription);
            public const string ScheduledHours = nameof(GroupByWeekEntryModel.ScheduledHours);
            public const string ScheduledWithinRangeHours = nameof(GroupByWeekEntryModel.ScheduledWithinRangeHours);
            public const string TargetCompleteDateLocal = nameof(GroupByWeekEntryModel.TargetCompleteDateLocal);
            public const string TargetStartDateLocal = nameof(GroupByWeekEntryModel.TargetStartDateLocal);
            public const string TrackingDescription = nameof(GroupByWeekEntryModel.TrackingDescription);
        }
    }
}
