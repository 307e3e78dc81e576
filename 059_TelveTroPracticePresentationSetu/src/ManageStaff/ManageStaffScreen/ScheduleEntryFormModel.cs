/*
 * Wraps a schedule entry model so an edit form can bind to it. It derives hour totals from the
 * entry's scheduled time, the item's remaining hours and other future entries for the same item.
 * It also raises change notifications for the dependent totals. The static factory builds all of
 * this from one batched query. Row-backed values go through the inner model, while the hour
 * figures are plain fields set by the factory.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.Common.Models;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    /// <summary>
    /// Owns the inner entry model, which it creates itself and releases in Dispose.
    /// </summary>
    public sealed class ScheduleEntryFormModel : SimpleModelBase, IDisposable
    {
        private readonly ScheduleEntryModel _entryModel;
        private decimal _remainingHours;
        private decimal _otherScheduledHours;
        private decimal _scheduledHoursInFuture;
        /// <summary>
        /// True when the entry's Scheduled value is kept apart from its Duration rather than copied
        /// from it.
        /// </summary>
        private bool _isLooselyScheduled;

        public ScheduleEntryFormModel()
        {
            _entryModel = new ScheduleEntryModel();
        }

        public ICommonDataService DataService
        {
            get => _entryModel.DataService;
            set => _entryModel.DataService = value;
        }

        public DataRow? DataRowClient { get; set; }

        public DataRow? DataRowScheduleEntry
        {
            get => _entryModel.DataSourceRow;
            set
            {
                _entryModel.DataSourceRow = value;
                // Loading a row whose Scheduled already differs from its Duration marks it as
                // loose, so later start or end edits do not overwrite that stored Scheduled value.
                _isLooselyScheduled = _entryModel.Duration != _entryModel.Scheduled;
            }
        }

        private static decimal MinutesToHours(int minutes)
        {
            // Rounds to two places with ties away from zero; for example, 50 minutes gives 0.8333
            // and becomes 0.83, while 90 minutes gives 1.5.
            return Math.Round(Convert.ToDecimal(minutes) / 60, 2, MidpointRounding.AwayFromZero);
        }

        public string ScheduleItemDescription { get; private set; } = null!;

        public string StaffIdAndDescription => StringFormatter.Format(SetupStrings.ScheduleEntryFormModel_StaffIDAndDescription, StaffId, StaffDescription);

        public int ScheduleEntryKey { get; set; }

        public int ScheduleItemKey { get; set; }

        public int ScheduleItemTypeKey { get; set; }

        public ScheduleItemType ScheduleItemType => (ScheduleItemType)ScheduleItemTypeKey;

        public string ScheduleItemTypeDescription => EnumCache.GetTranslatedEnumDescription(ScheduleItemType);

        public decimal RemainingHours
        {
            // A negative stored value reads as zero, but the raw value is kept.
            get => _remainingHours < 0 ? 0 : _remainingHours;
            set
            {
                _remainingHours = value;
                // Only UnscheduledHours is announced here, not RemainingHours itself.
                OnPropertyChanged(nameof(UnscheduledHours));
            }
        }

        public decimal OtherScheduledHours
        {
            get => _otherScheduledHours;
            set
            {
                _otherScheduledHours = value;
                OnPropertyChanged(nameof(OtherScheduledHours), nameof(TotalScheduledHours));
                OnPropertyChanged(nameof(UnscheduledHours));
            }
        }

        public int OtherScheduledMinutes
        {
            // Converting back to minutes rounds to the nearest integer, so 0.83 hours gives 49.8
            // and reads as 50. A round trip can therefore shift the minutes slightly.
            get => Convert.ToInt32(OtherScheduledHours * 60);
            set => OtherScheduledHours = MinutesToHours(value);
        }

        public decimal ScheduledHours
        {
            get => _entryModel.ScheduledHours;
            set
            {
                _entryModel.ScheduledHours = value;
                OnPropertyChanged(nameof(ScheduledHours), nameof(TotalScheduledHours));
                OnPropertyChanged(nameof(UnscheduledHours));
            }
        }

        /// <summary>
        /// Copies Duration into Scheduled unless the entry is loose. It then announces every total
        /// that depends on ScheduledHours, even when nothing was copied.
        /// </summary>
        private void CalculateScheduledHours()
        {
            if (!_isLooselyScheduled)
            {
                _entryModel.Scheduled = _entryModel.Duration;
            }
            OnPropertyChanged(nameof(ScheduledHours), nameof(TotalScheduledHours));
            OnPropertyChanged(nameof(UnscheduledHours));
        }

        public decimal ScheduledHoursInFuture
        {
            get => _scheduledHoursInFuture;
            set
            {
                _scheduledHoursInFuture = value;
                OnPropertyChanged(nameof(ScheduledHoursInFuture));
            }
        }

        public decimal TotalScheduledHours
        {
            get => OtherScheduledHours + ScheduledHours;
        }

        public decimal UnscheduledHours
        {
            // Can go negative even though RemainingHours cannot; for example, 10 remaining minus 6
            // other and 5 scheduled gives -1.
            get { return RemainingHours - TotalScheduledHours; }
        }

        public DateTime StartLocal
        {
            get => _entryModel.StartLocal;
            set 
            { 
                // The time is stored before recalculating, so the copy into Scheduled uses the
                // entry's Duration after this change.
                _entryModel.StartLocal = value; 
                CalculateScheduledHours(); 
                OnPropertyChanged(nameof(StartLocal));
            }
        }

        public DateTime EndLocal
        {
            get => _entryModel.EndLocal;
            set    
            { 
                _entryModel.EndLocal = value; 
                CalculateScheduledHours(); 
                OnPropertyChanged(nameof(EndLocal));
            }
        }

        [UsedImplicitly]
        public bool IsLooselyScheduled
        {
            get => _isLooselyScheduled;
            set 
            { 
                _isLooselyScheduled = value; 
                // Switching the flag off immediately copies Duration into Scheduled; switching it
                // on leaves the current value in place.
                CalculateScheduledHours();
            }
        }

        public int StaffKey { get; set; }

        /// <summary>
        /// Disposes only the inner entry model; the data rows and service it refers to are not
        /// released here.
        /// </summary>
        public void Dispose()
        {
            _entryModel.Dispose();
            GC.SuppressFinalize(this);
        }

        [CanBeNull]
        [SuppressMessage("Usage", "CA1508:Avoid dead conditional code")]
        [SuppressMessage("Style", "IDE0060:Remove unused parameter")]
        public static ScheduleEntryFormModel? GetScheduleEntryFormData([NotNull] ICommonDataService dataService, int scheduleEntryKey, int scheduleItemKey)
        {
            #region Build Expressions

            // The query window starts now, taken from the date override instance and converted to
            // UTC, and runs to a fixed far-future end.
            DateTime now = TrainingDateOverride.Instance.Now.ToUniversalTime();
            DateTimeRange dateRangeScheduledOrFuture = new DateTimeRange(now, new DateTime(2100, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            // Sums the within-range scheduled value of the other entries for the same item,
            // excluding the entry being edited. It yields at most one row per item key, and the
            // factory reads that sum as minutes.
            var expOtherScheduledMinutes = Expression.Constant(
                Expression.Varying(Entities.ScheduleEntryWithinRange(now, dateRangeScheduledOrFuture))
                    .Restrict(Fields.ScheduleEntryKey != Expression.Varying(scheduleEntryKey))
                    .Restrict(Fields.ScheduleItemKey == Expression.Varying(scheduleItemKey))
                    .SummarizeBy(new FieldReference[] { Fields.ScheduleItemKey },
                        Fields.ScheduleEntryScheduledWithinRange.DefinedAs(Expression.Sum(Fields.ScheduleEntryScheduledWithinRange))));

            // The remaining-hours lookup uses the same instant in local time. Negative remaining
            // hours are replaced by zero before the result is restricted to this item.
            DateTimeRange dateRangeFuture = new DateTimeRange(now.ToLocalTime(), new DateTime(2100, 1, 1, 0, 0, 0, DateTimeKind.Local));
            var expRemainingHoursUntilCommitted = Expression.Constant(
                Expression.Varying(Entities.ScheduleItemWithinRangeOrOpenBefore(now.ToLocalTime(), dateRangeFuture))
                    .DropAllBut(new FieldReference[] { Fields.ScheduleItemKey, Fields.RemainingHours })
                    .Redefine(Fields.RemainingHours, Expression.IfThenElse(Fields.RemainingHours > 0, Fields.RemainingHours, 0M))
                    .Restrict(Fields.ScheduleItemKey == Expression.Varying(scheduleItemKey)));

            // Provides the item's description and type key; the factory reads both from the first
            // row of the same result table.
            Expression expItemDescription = Entities.ScheduleItem
                .Restrict(Fields.ScheduleItemKey == scheduleItemKey)
                .DropAllBut(new FieldReference[] { Fields.Description, Fields.ScheduleItemTypeKey });

            // Joins the entry's staff key to the staff table, keeps the ID and description, and
            // then drops the key.
            Expression expOtherEntryFields = Expression.Constant(Entities.ScheduleEntry.Restrict(Fields.ScheduleEntryKey == scheduleEntryKey)
                .DropAllBut(new FieldReference[] { Fields.StaffKey })
                .Join(Entities.Staff.DropAllBut(new FieldReference[] { Fields.StaffKey, Fields.Description, Fields.StaffId }), new FieldReference[] { Fields.StaffKey })
                .Drop(new FieldReference[] { Fields.StaffKey }));

            #endregion

            #region Query and process apparent results

            // Table names pair with the expressions by position, so both arrays must stay in the
            // same order and length.
            DataSet data = dataService.QueryTables(
                new [] { "Schedule_Entry", "Client", "otherScheduledMinutes", "remainingHours", "scheduleItemDescription", "staffIdAndDescription" },
                new []
                {
                    Expression.Constant(
                        Entities.ScheduleEntry.DropAllBut(ScheduleEntryEntity.Instance.ColumnsAsFieldReferences(true))
                            .Restrict(Fields.ScheduleEntryKey == Expression.Varying(scheduleEntryKey))),
                    Expression.Constant(
                        Entities.ScheduleEntry
                            .Restrict(Fields.ScheduleEntryKey == Expression.Varying(scheduleEntryKey))
                            .DropAllBut(new FieldReference[] { Fields.ScheduleItemKey })
                            .Join(Entities.ScheduleItem, new FieldReference[] { Fields.ScheduleItemKey })
                            .DropAllBut(new FieldReference[] { Fields.ClientKey })
                            .Join(Entities.Client, new FieldReference[] { Fields.ClientKey })
                            .DropAllBut(new FieldReference[] { Fields.ClientId, Fields.Description })),
                    expOtherScheduledMinutes,
                    expRemainingHoursUntilCommitted,
                    expItemDescription,
                    expOtherEntryFields
                });

            // The entry entity schema is loaded first so the merged Schedule_Entry rows take the
            // typed columns before being wrapped.
            DataSet dataResults = new DataSet {Locale = System.Globalization.CultureInfo.InvariantCulture};
            ScheduleEntryEntity.Instance.FillSchema(dataResults, false);
            dataResults.Merge(data);

            DataRowCollection rows = dataResults.Tables["Schedule_Entry"].Rows;
            // With no row for the key, no model is built and callers receive null.
            if (rows.Count == 0)
            {
                return null;
            }

            // Properties are assigned in the order written, so DataService is set on the inner
            // model before the row is attached. This also means the loose flag is computed from
            // the loaded row.
            var model = new ScheduleEntryFormModel
            {
                DataService = dataService,
                ScheduleEntryKey = scheduleEntryKey,
                DataRowScheduleEntry = rows[0],
                RemainingHours = GetValue(dataResults, "remainingHours", Fields.RemainingHours.Name, 0M),
                OtherScheduledMinutes = GetValue(dataResults, "otherScheduledMinutes", Fields.ScheduleEntryScheduledWithinRange.Name, 0),
                ScheduleItemDescription = GetValue(dataResults, "scheduleItemDescription", Fields.Description.Name, string.Empty),
                ScheduleItemTypeKey = GetValue(dataResults, "scheduleItemDescription", Fields.ScheduleItemTypeKey.Name, 0),
                ScheduleItemKey = scheduleItemKey,
                StaffId = GetValue(dataResults, "staffIdAndDescription", Fields.StaffId.Name, string.Empty),
                StaffDescription = GetValue(dataResults, "staffIdAndDescription", Fields.Description.Name, string.Empty),
                StaffKey = GetValue(dataResults, "Schedule_Entry", Fields.StaffKey.Name, default(int)),
            };

            return model;

            #endregion
        }

        private string StaffDescription { get; set; } = null!;
        private string StaffId { get; set; } = null!;

        /// <summary>
        /// Returns the default when the table is absent or empty. Otherwise it casts the first
        /// row's column directly to the requested type, so the column's stored type must match
        /// TData.
        /// </summary>
        private static TData GetValue<TData>(DataSet dataSet, string tableName, string columnName, TData defaultValue)
        {
            DataTable table = dataSet.Tables[tableName];
            return table == null || table.Rows.Count == 0
                ? defaultValue
                : (TData)table.Rows[0][columnName];
        }
    }
}
