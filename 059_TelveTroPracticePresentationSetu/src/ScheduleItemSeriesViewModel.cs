/*
 * Wraps one schedule item series DataRow as bindable properties, reading and writing its columns
 * through the base class GetValue and SetValue. Bool "Is" properties stand for the options of an
 * enum key column: each getter compares the key with one member, and each setter writes that
 * member only when given true. Changing the recurrence rule, the weekday or fiscal-year-end flags,
 * or the expiration choice keeps the ExpirationOccurrences and ExpirationDateUtc columns in step
 * through ScheduleItemSeries, with _seriesEndDate holding the latest end date as an input. Derived
 * ReadOnly and Enabled flags are computed from those columns, and the constructor registers each
 * property against columns it depends on. Choosing the project template option copies the other
 * columns from a row the caller supplies.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq.Expressions;
using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Holds no column values of its own; the only state outside the row is the fixed construction
    /// inputs, the mutable _seriesEndDate and the SupportsGenerationOnCompletion flag.
    /// </summary>
    public class ScheduleItemSeriesViewModel : SimpleModelBase
    {
        /// <summary>
        /// Fixed at construction and exposed through ReadOnly, which feeds every ReadOnly and
        /// Enabled flag below.
        /// </summary>
        private readonly bool _readOnly;
        /// <summary>
        /// Stored date-truncated and never changed; it is the start bound passed to every
        /// ScheduleItemSeries occurrence and expiration-date calculation.
        /// </summary>
        private readonly DateTime? _seriesStartDate;
        /// <summary>
        /// Not readonly: it is overwritten whenever an expiration date is computed or entered, and
        /// SetDefaultExpirationOccurrences uses it as the end bound when it counts occurrences.
        /// </summary>
        private DateTime _seriesEndDate;
        /// <summary>
        /// Applied only through ClientFyeOffset, so it has no effect while
        /// GenerationDateBasedOnFiscalYearEnd is false.
        /// </summary>
        private readonly int _clientFyeOffset;
        private readonly DataRow _scheduleItemSeriesRow;
        /// <summary>
        /// May be null; RecurrenceMethodIsUseProjectTemplate calls it only when set, and reads the
        /// returned row by column name.
        /// </summary>
        private readonly Func<DataRow> _getProjectTemplateSeriesRow;

        /// <summary>
        /// Chains to the full constructor with no template callback, so selecting the project
        /// template option here only writes the method key and copies nothing.
        /// </summary>
        public ScheduleItemSeriesViewModel(bool readOnly, DateTime? seriesStartDate, DateTime seriesEndDate, int clientFyeOffset, [NotNull] DataRow scheduleItemSeriesRow) : this(readOnly, seriesStartDate, seriesEndDate, clientFyeOffset, scheduleItemSeriesRow, null) { }

        /// <summary>
        /// Starts true to agree with the DefaultValue attribute below; that attribute does not set
        /// the field itself.
        /// </summary>
        private bool _supportsGenerationOnCompletion = true;

        [DefaultValue(true)]
        public bool SupportsGenerationOnCompletion
        {
            get => _supportsGenerationOnCompletion;
            // Raises a change notification only on a real change.
            // RecurrenceExpirationMethodIsNoEndDate reads this flag to choose which generation
            // method replaces GenerateAll.
            set
            {
                if (_supportsGenerationOnCompletion == value) return;
                _supportsGenerationOnCompletion = value;
                OnPropertyChanged(nameof(SupportsGenerationOnCompletion));
            }
        }

        public ScheduleItemSeriesViewModel(bool readOnly, DateTime? seriesStartDate, DateTime seriesEndDate, int clientFyeOffset, [NotNull] DataRow scheduleItemSeriesRow, 
            [CanBeNull] Func<DataRow> getProjectTemplateSeriesRow)
        {
            _readOnly = readOnly;
            // Each date is passed along with its own Kind; for a null start date the kind falls
            // back to default(DateTimeKind), which is DateTimeKind.Unspecified.
            _seriesStartDate = DateTimeTools.TruncateToDate(seriesStartDate, seriesStartDate?.Kind ?? default(DateTimeKind));
            _seriesEndDate = DateTimeTools.TruncateToDate(seriesEndDate, seriesEndDate.Kind);
            _clientFyeOffset = clientFyeOffset;
            _scheduleItemSeriesRow = scheduleItemSeriesRow;
            _getProjectTemplateSeriesRow = getProjectTemplateSeriesRow;
            //-----------------------------------------
            AddPropertyColumnMapping(() => RecurrenceMethodIsNone, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceMethodKey);
            AddPropertyColumnMapping(() => RecurrenceMethodIsUseSpecificRule, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceMethodKey);
            AddPropertyColumnMapping(() => RecurrenceMethodIsUseProjectTemplate, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceMethodKey);
            AddPropertyColumnMapping(() => RecurrenceRule, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceRule);
            AddPropertyColumnMapping(() => TargetStartDay, scheduleItemSeriesRow, ScheduleItemSeriesEntity.TargetStartDay);
            AddPropertyColumnMapping(() => TargetStartMonth, scheduleItemSeriesRow, ScheduleItemSeriesEntity.TargetStartMonth);
            AddPropertyColumnMapping(() => StartTargetDateMethodKey, scheduleItemSeriesRow, ScheduleItemSeriesEntity.StartTargetDateMethodKey);
            AddPropertyColumnMapping(() => TargetCompleteDay, scheduleItemSeriesRow, ScheduleItemSeriesEntity.TargetCompleteDay);
            AddPropertyColumnMapping(() => TargetCompleteMonth, scheduleItemSeriesRow, ScheduleItemSeriesEntity.TargetCompleteMonth);
            AddPropertyColumnMapping(() => CompleteTargetDateMethodKey, scheduleItemSeriesRow, ScheduleItemSeriesEntity.CompleteTargetDateMethodKey);
            AddPropertyColumnMapping(() => GenerationDateBasedOnFiscalYearEnd, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerationDateBasedOnFiscalYearEnd);
            AddPropertyColumnMapping(() => GenerationDateMustOccurOnWeekdays, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerationDateMustOccurOnWeekdays);
            AddPropertyColumnMapping(() => RecurrenceExpirationMethodIsNoEndDate, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceExpirationMethodKey);
            AddPropertyColumnMapping(() => RecurrenceExpirationMethodIsEndAfterCount, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceExpirationMethodKey);
            AddPropertyColumnMapping(() => RecurrenceExpirationMethodIsEndByDate, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceExpirationMethodKey);
            AddPropertyColumnMapping(() => ExpirationOccurrences, scheduleItemSeriesRow, ScheduleItemSeriesEntity.ExpirationOccurrences);
            // The local-time property is paired with the UTC column, because its getter converts
            // the stored UTC value.
            AddPropertyColumnMapping(() => ExpirationDateLocal, scheduleItemSeriesRow, ScheduleItemSeriesEntity.ExpirationDateUtc);
            AddPropertyColumnMapping(() => RecurrenceGenerationMethodIsCompletion, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey);
            AddPropertyColumnMapping(() => RecurrenceGenerationMethodIsSpecified, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey);
            AddPropertyColumnMapping(() => RecurrenceGenerationMethodIsManually, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey);
            AddPropertyColumnMapping(() => RecurrenceGenerationMethodIsGenerateAll, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey);
            AddPropertyColumnMapping(() => GenerationMonth, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerationMonth);
            AddPropertyColumnMapping(() => GenerationDay, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerationDay);
            //-----------------------------------------
            AddPropertyColumnMapping(() => ReadOnlyBecauseNotUseSpecific, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceMethodKey, false);
            AddPropertyColumnMapping(() => EnabledBecauseUseSpecific, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceMethodKey, false);
            AddPropertyColumnMapping(() => ReadOnlyBecauseNoRecurrenceRule, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceRule, false);
            AddPropertyColumnMapping(() => EnabledBecauseRecurrenceRule, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceRule, false);
            AddPropertyColumnMapping(() => EnabledBecauseRecurring, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceMethodKey, false);
            AddPropertyColumnMapping(() => EnabledBecauseRecurring, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceRule, false);
            AddPropertyColumnMapping(() => ReadOnlyRecurrenceExpirationMethodEndAfterCount, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceMethodKey, false);
            AddPropertyColumnMapping(() => ReadOnlyRecurrenceExpirationMethodEndAfterCount, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceRule, false);
            AddPropertyColumnMapping(() => ReadOnlyRecurrenceExpirationMethodEndAfterCount, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceExpirationMethodKey, false);
            AddPropertyColumnMapping(() => ReadOnlyRecurrenceExpirationMethodEndByDate, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceMethodKey, false);
            AddPropertyColumnMapping(() => ReadOnlyRecurrenceExpirationMethodEndByDate, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceRule, false);
            AddPropertyColumnMapping(() => ReadOnlyRecurrenceExpirationMethodEndByDate, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceExpirationMethodKey, false);
            AddPropertyColumnMapping(() => ReadOnlyRecurrenceGenerationMethodSpecified, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceMethodKey, false);
            AddPropertyColumnMapping(() => ReadOnlyRecurrenceGenerationMethodSpecified, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceRule, false);
            AddPropertyColumnMapping(() => ReadOnlyRecurrenceGenerationMethodSpecified, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey, false);
            AddPropertyColumnMapping(() => EnabledRecurrenceGenerationMethodGenerateAll, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceMethodKey, false);
            AddPropertyColumnMapping(() => EnabledRecurrenceGenerationMethodGenerateAll, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceRule, false);
            AddPropertyColumnMapping(() => EnabledRecurrenceGenerationMethodGenerateAll, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceExpirationMethodKey, false);
            //--
            // Project-based information:
            AddPropertyColumnMapping(() => GenerateDescriptionsFromProject, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateDescriptionsFromProject);
            AddPropertyColumnMapping(() => GenerateEngagementFromProject, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateEngagementFromProject);
            AddPropertyColumnMapping(() => GenerateGroupingsFromProject, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateGroupingsFromProject);
            AddPropertyColumnMapping(() => GenerateAssignedFromProject, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateAssignedFromProject);
            AddPropertyColumnMapping(() => GenerateCalendarEntriesFromProject, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateCalendarEntriesFromProject);
            AddPropertyColumnMapping(() => GenerateNotesFromProject, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateNotesFromProject);
            AddPropertyColumnMapping(() => GenerateTasksFromProject, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateTasksFromProject);
            AddPropertyColumnMapping(() => GenerateCustomValuesFromProject, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateCustomValuesFromProject);
            AddPropertyColumnMapping(() => GenerateLinksFromProject, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateLinksFromProject);
            // GenerateBudgetInformationFromProject has no column of its own; its getter tests
            // BudgetGenerationKey, so it is paired with that column.
            AddPropertyColumnMapping(() => GenerateBudgetInformationFromProject, scheduleItemSeriesRow, ScheduleItemSeriesEntity.BudgetGenerationKey, false);
            AddPropertyColumnMapping(() => BudgetGenerationKey, scheduleItemSeriesRow, ScheduleItemSeriesEntity.BudgetGenerationKey);
            AddPropertyColumnMapping(() => GenerateBudgetedHoursFactor, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateBudgetedHoursFactor);
            AddPropertyColumnMapping(() => GenerateBudgetedAmountFactor, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateBudgetedAmountFactor);
            // Dependencies:
            AddPropertyColumnMapping(() => ReadOnlyGenerateBudgetInformationFromProject, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceMethodKey, false);
            AddPropertyColumnMapping(() => ReadOnlyGenerateBudgetInformationFromProject, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceRule, false);
            AddPropertyColumnMapping(() => ReadOnlyGenerateBudgetInformationFromProject, scheduleItemSeriesRow, ScheduleItemSeriesEntity.BudgetGenerationKey, false);
            AddPropertyColumnMapping(() => GenerateCalendarEntriesEnabled, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateAssignedFromProject, false);
            AddPropertyColumnMapping(() => GenerateCalendarEntriesEnabled, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceMethodKey, false);
            AddPropertyColumnMapping(() => GenerateCalendarEntriesEnabled, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceRule, false);
            AddPropertyColumnMapping(() => EnabledFromTasks, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateTasksFromProject, false);
            AddPropertyColumnMapping(() => EnabledFromTasks, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceMethodKey, false);
            AddPropertyColumnMapping(() => EnabledFromTasks, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceRule, false);
            AddPropertyColumnMapping(() => GenerateCalendarEntriesFromTaskEnabled, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateAssignedFromTask, false);
            AddPropertyColumnMapping(() => GenerateCalendarEntriesFromTaskEnabled, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceMethodKey, false);
            AddPropertyColumnMapping(() => GenerateCalendarEntriesFromTaskEnabled, scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceRule, false);
            //--
            // Task-based information:
            AddPropertyColumnMapping(() => GenerateDescriptionsFromTask, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateDescriptionsFromTask);
            AddPropertyColumnMapping(() => GenerateAssignedFromTask, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateAssignedFromTask);
            AddPropertyColumnMapping(() => GenerateCalendarEntriesFromTask, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateCalendarEntriesFromTask);
            AddPropertyColumnMapping(() => GenerateNotesFromTask, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateNotesFromTask);
            AddPropertyColumnMapping(() => GenerateCustomValuesFromTask, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateCustomValuesFromTask);
            AddPropertyColumnMapping(() => GenerateLinksFromTask, scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateLinksFromTask);
        }

        [UsedImplicitly]
        public bool RecurrenceMethodIsNone
        {
            // A false assignment does nothing, so the key changes only when some option is set to
            // true. The same pattern holds for the other RecurrenceMethod options.
            get => GetValue<RecurrenceMethod>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceMethodKey) == RecurrenceMethod.None;
            set { if (value) SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceMethodKey, RecurrenceMethod.None); }
        }

        [UsedImplicitly]
        public bool RecurrenceMethodIsUseSpecificRule
        {
            get => GetValue<RecurrenceMethod>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceMethodKey) == RecurrenceMethod.UseSpecificRule;
            set { if (value) SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceMethodKey, RecurrenceMethod.UseSpecificRule); }
        }

        [UsedImplicitly]
        public bool RecurrenceMethodIsUseProjectTemplate
        {
            get => GetValue<RecurrenceMethod>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceMethodKey) == RecurrenceMethod.UseProjectTemplate;
            set
            {
                // Unselecting this option writes nothing and copies nothing.
                if (!value) return;
                // The key is written before the copy, and the copy skips this column, so the key
                // stays UseProjectTemplate whatever the template row holds.
                SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceMethodKey, RecurrenceMethod.UseProjectTemplate);

                if (_getProjectTemplateSeriesRow == null) return;

                var scheduleItemSeriesRow = _getProjectTemplateSeriesRow();

                // Every column of this row is read by name from the template row; the DataRow
                // string indexer throws ArgumentException when the template row lacks a column.
                // Values go through SetValue, not the property setters, so no expiration
                // recalculation or cascading flag updates run during the copy.
                foreach (var columnName in GetColumnNames(_scheduleItemSeriesRow))
                {
                    if (columnName == ScheduleItemSeriesEntity.RecurrenceMethodKey) continue;
                    SetValue(_scheduleItemSeriesRow, columnName, scheduleItemSeriesRow[columnName]);
                }
            }
        }

        [UsedImplicitly]
        public string RecurrenceRule
        {
            get => GetValue<string>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceRule);
            set
            {
                // An unchanged value is ignored, as is the exact ordinal string ControlHasErrors,
                // which is never stored.
                if (RecurrenceRule != value && !String.Equals(value, "ControlHasErrors", StringComparison.Ordinal))
                {
                    // The rule is stored first because UpdateExpiration and the read-only flags
                    // read RecurrenceRule from the row.
                    SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceRule, value);

                    // A null or empty rule switches the generation method to Manually.
                    // ReadOnlyBecauseNoRecurrenceRule is also true then, so the other generation
                    // options become read-only.
                    if (String.IsNullOrEmpty(value))
                        RecurrenceGenerationMethodIsManually = true;

                    UpdateExpiration();
                }
            }
        }

        [UsedImplicitly]
        public bool GenerationDateBasedOnFiscalYearEnd
        {
            get => GetValue<bool>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerationDateBasedOnFiscalYearEnd);
            set
            {
                // Stored before UpdateExpiration because ClientFyeOffset reads this flag; e.g.
                // turning it on with an offset of 3 makes the recalculation use 3 instead of 0.
                if (GenerationDateBasedOnFiscalYearEnd != value)
                {
                    SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerationDateBasedOnFiscalYearEnd, value);
                    UpdateExpiration();
                }
            }
        }

        [UsedImplicitly]
        public bool GenerationDateMustOccurOnWeekdays
        {
            get => GetValue<bool>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerationDateMustOccurOnWeekdays);
            set
            {
                // Stored before UpdateExpiration, which passes this flag to the ScheduleItemSeries
                // calculations.
                if (GenerationDateMustOccurOnWeekdays != value)
                {
                    SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerationDateMustOccurOnWeekdays, value);
                    UpdateExpiration();
                }
            }
        }

        /// <summary>
        /// This property and the five plain int properties after it pass values straight to and
        /// from their columns, with no range checks or side effects.
        /// </summary>
        [UsedImplicitly]
        public int TargetStartDay
        {
            get => GetValue<int>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.TargetStartDay);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.TargetStartDay, value);
        }

        [UsedImplicitly]
        public int TargetStartMonth
        {
            get => GetValue<int>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.TargetStartMonth);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.TargetStartMonth, value);
        }

        [UsedImplicitly]
        public int StartTargetDateMethodKey
        {
            get => GetValue<int>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.StartTargetDateMethodKey);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.StartTargetDateMethodKey, value);
        }

        [UsedImplicitly]
        public int TargetCompleteDay
        {
            get => GetValue<int>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.TargetCompleteDay);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.TargetCompleteDay, value);
        }

        [UsedImplicitly]
        public int TargetCompleteMonth
        {
            get => GetValue<int>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.TargetCompleteMonth);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.TargetCompleteMonth, value);
        }

        [UsedImplicitly]
        public int CompleteTargetDateMethodKey
        {
            get => GetValue<int>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.CompleteTargetDateMethodKey);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.CompleteTargetDateMethodKey, value);
        }

        [UsedImplicitly]
        public bool RecurrenceExpirationMethodIsNoEndDate
        {
            get => GetValue<RecurrenceExpirationMethod>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceExpirationMethodKey) == RecurrenceExpirationMethod.NoEndDate;
            set
            {
                // Unselecting writes nothing, as with the other option properties.
                if (!value) return;
                SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceExpirationMethodKey, RecurrenceExpirationMethod.NoEndDate);

                // Keeps the current expiration date as _seriesEndDate, so switching back to a
                // count can recount up to that date.
                var expirationDateLocal = ExpirationDateLocal;
                if (expirationDateLocal != null)
                    _seriesEndDate = expirationDateLocal.Value;

                // Goes through the ExpirationOccurrences setter: if the count was non-zero, the
                // setter stores 0 and rewrites ExpirationDateUtc with whatever GetExpirationDate
                // returns for 0; if it was already 0, nothing happens.
                ExpirationOccurrences = 0;

                // GenerateAll is not allowed without an end date
                // (EnabledRecurrenceGenerationMethodGenerateAll is false under NoEndDate), so it
                // is replaced by Completion when supported, otherwise by Specified.
                if (RecurrenceGenerationMethodIsGenerateAll)
                {
                    if (SupportsGenerationOnCompletion)
                        RecurrenceGenerationMethodIsCompletion = true;
                    else
                        RecurrenceGenerationMethodIsSpecified = true;
                }
            }
        }

        [UsedImplicitly]
        public bool RecurrenceExpirationMethodIsEndAfterCount
        {
            get => GetValue<RecurrenceExpirationMethod>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceExpirationMethodKey) == RecurrenceExpirationMethod.EndAfterCount;
            set
            {
                // The key is written before SetDefaultExpirationOccurrences so that any later
                // UpdateExpiration sees EndAfterCount. An existing non-zero count is kept.
                if (!value) return;
                SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceExpirationMethodKey, RecurrenceExpirationMethod.EndAfterCount);
                SetDefaultExpirationOccurrences();
            }
        }

        [UsedImplicitly]
        public bool RecurrenceExpirationMethodIsEndByDate
        {
            get => GetValue<RecurrenceExpirationMethod>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceExpirationMethodKey) == RecurrenceExpirationMethod.EndByDate;
            set
            {
                // Same defaulting as EndAfterCount: a count of 0 is replaced by one counted up to
                // _seriesEndDate, and that count also sets the expiration date.
                if (!value) return;
                SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceExpirationMethodKey, RecurrenceExpirationMethod.EndByDate);
                SetDefaultExpirationOccurrences();
            }
        }

        /// <summary>
        /// Example: with an offset of 3, the result is 3 when GenerationDateBasedOnFiscalYearEnd is
        /// true and 0 when it is false.
        /// </summary>
        private int ClientFyeOffset => GenerationDateBasedOnFiscalYearEnd ? _clientFyeOffset : 0;

        private void SetDefaultExpirationOccurrences()
        {
            // An existing non-zero count is treated as the user's choice and kept.
            if (ExpirationOccurrences != 0)
                return;

            // Counts occurrences from the start date up to _seriesEndDate, which holds the last
            // known end date.
            var expirationOccurrences = ScheduleItemSeries.GetExpirationOccurrences(_seriesStartDate, RecurrenceRule, GenerationDateMustOccurOnWeekdays, ClientFyeOffset, _seriesEndDate);

            // A zero count becomes 1, so the stored count is never left at 0 by this method. For
            // example, a series whose end bound lies before its first date gets a count of 1
            // instead of 0.
            if (expirationOccurrences == 0)
                expirationOccurrences = 1;

            // Assigned through the property, so the changed count also recomputes and stores the
            // expiration date.
            ExpirationOccurrences = expirationOccurrences;
        }

        [UsedImplicitly]
        public int ExpirationOccurrences
        {
            get => GetValue<int>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.ExpirationOccurrences);
            set
            {
                // The equality guard skips both the write and the date recalculation when the
                // count is unchanged.
                if (ExpirationOccurrences == value) return;
                SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.ExpirationOccurrences, value);
                SetExpirationDateByOccurrences(value);
            }
        }

        private void SetExpirationDateByOccurrences(int expirationOccurrences)
        {
            // Derives the date from the count, the reverse of SetExpirationOccurrenceByDate.
            var expirationDateUtc = ScheduleItemSeries.GetExpirationDate(_seriesStartDate, RecurrenceRule, GenerationDateMustOccurOnWeekdays, ClientFyeOffset, expirationOccurrences);

            // When GetExpirationDate returns null, _seriesEndDate keeps its previous value, yet
            // the null is still passed to SetValue for the UTC column.
            if (expirationDateUtc != null)
                _seriesEndDate = expirationDateUtc.Value;

            SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.ExpirationDateUtc, expirationDateUtc);
        }

        private void UpdateExpiration()
        {
            // The current expiration method decides which value is kept. EndAfterCount keeps the
            // count and recomputes the date; e.g. with a count of 5 and a changed rule, the date
            // moves to match five occurrences of the new rule. EndByDate keeps the stored date and
            // recounts. NoEndDate changes nothing.
            if (RecurrenceExpirationMethodIsEndAfterCount)
            {
                SetExpirationDateByOccurrences(ExpirationOccurrences);
                return;
            }

            if (RecurrenceExpirationMethodIsEndByDate)
            {
                // Reads the raw UTC column, not ExpirationDateLocal, because
                // SetExpirationOccurrenceByDate expects the stored UTC value.
                var expirationDateUtc = GetValue<DateTime?>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.ExpirationDateUtc);
                SetExpirationOccurrenceByDate(expirationDateUtc);
                return;
            }
        }

        [UsedImplicitly]
        public DateTime? ExpirationDateLocal
        {
            // The row stores UTC; this property converts it to local time for display and back to
            // UTC on assignment.
            get => ScheduleItemDateInfo.ToLocal(GetValue<DateTime?>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.ExpirationDateUtc), true);
            set
            {
                if (ExpirationDateLocal != value)
                {
                    // The converted value updates _seriesEndDate, the stored date and the count,
                    // in that order; a null conversion leaves _seriesEndDate unchanged but is
                    // still stored.
                    var expirationDateUtc = ScheduleItemDateInfo.ToUtc(value, true);

                    if (expirationDateUtc != null)
                        _seriesEndDate = expirationDateUtc.Value;

                    SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.ExpirationDateUtc, expirationDateUtc);
                    SetExpirationOccurrenceByDate(expirationDateUtc);
                }
            }
        }

        private void SetExpirationOccurrenceByDate(DateTime? expirationDateUtc)
        {
            // Counts occurrences from the start date up to the given expiration date, using the
            // current rule, weekday flag and offset.
            var expirationOccurrences = ScheduleItemSeries.GetExpirationOccurrences(_seriesStartDate, RecurrenceRule, GenerationDateMustOccurOnWeekdays, ClientFyeOffset, expirationDateUtc);
            // Written with SetValue, not the ExpirationOccurrences property, because the property
            // setter would recompute the date from the count and could replace the date just
            // entered.
            SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.ExpirationOccurrences, expirationOccurrences);
        }

        [UsedImplicitly]
        public bool RecurrenceGenerationMethodIsCompletion
        {
            // Same option pattern as the recurrence method: false assignments are ignored, and
            // each true assignment writes one RecurrenceGenerationMethod member.
            get => GetValue<RecurrenceGenerationMethod>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey) == RecurrenceGenerationMethod.Completion;
            set { if (value) SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey, RecurrenceGenerationMethod.Completion); }
        }

        [UsedImplicitly]
        public bool RecurrenceGenerationMethodIsSpecified
        {
            get => GetValue<RecurrenceGenerationMethod>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey) == RecurrenceGenerationMethod.Specified;
            set { if (value) SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey, RecurrenceGenerationMethod.Specified); }
        }

        [UsedImplicitly]
        public bool RecurrenceGenerationMethodIsManually
        {
            get => GetValue<RecurrenceGenerationMethod>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey) == RecurrenceGenerationMethod.Manually;
            set { if (value) SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey, RecurrenceGenerationMethod.Manually); }
        }

        [UsedImplicitly]
        public bool RecurrenceGenerationMethodIsGenerateAll
        {
            get => GetValue<RecurrenceGenerationMethod>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey) == RecurrenceGenerationMethod.GenerateAll;
            set { if (value) SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey, RecurrenceGenerationMethod.GenerateAll); }
        }

        [UsedImplicitly]
        public int GenerationMonth
        {
            get => GetValue<int>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerationMonth);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerationMonth, value);
        }

        [UsedImplicitly]
        public int GenerationDay
        {
            get => GetValue<int>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerationDay);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerationDay, value);
        }

        [UsedImplicitly]
        public bool GenerateDescriptionsFromProject
        {
            get => GetValue<bool>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateDescriptionsFromProject);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateDescriptionsFromProject, value);
        }

        [UsedImplicitly]
        public bool GenerateEngagementFromProject
        {
            get => GetValue<bool>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateEngagementFromProject);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateEngagementFromProject, value);
        }

        [UsedImplicitly]
        public bool GenerateGroupingsFromProject
        {
            get => GetValue<bool>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateGroupingsFromProject);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateGroupingsFromProject, value);
        }

        [UsedImplicitly]
        public bool GenerateAssignedFromProject
        {
            get => GetValue<bool>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateAssignedFromProject);
            set
            {
                // There is no equality guard. A false value also clears
                // GenerateCalendarEntriesFromProject, while true leaves it as it was;
                // GenerateCalendarEntriesEnabled uses the same dependency.
                SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateAssignedFromProject, value);
                if (!value) GenerateCalendarEntriesFromProject = false;
            }
        }


        [UsedImplicitly]
        public bool GenerateNotesFromProject
        {
            get => GetValue<bool>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateNotesFromProject);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateNotesFromProject, value);
        }

        [UsedImplicitly]
        public bool GenerateTasksFromProject
        {
            get => GetValue<bool>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateTasksFromProject);
            set
            {
                // Cascades the value to all six task-level flags in both directions, overwriting
                // any individual task choices. GenerateAssignedFromTask runs before
                // GenerateCalendarEntriesFromTask, so with true the calendar flag ends true even
                // though false assigned-from-task would have cleared it.
                SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateTasksFromProject, value);
                GenerateDescriptionsFromTask = value;
                GenerateAssignedFromTask = value;
                GenerateCalendarEntriesFromTask = value;
                GenerateNotesFromTask = value;
                GenerateLinksFromTask = value;
                GenerateCustomValuesFromTask = value;
            }
        }

        #region Project-based information

        /// <summary>
        /// Task-level options can be edited only when the series recurs under a specific rule and
        /// tasks are generated from the project.
        /// </summary>
        public bool EnabledFromTasks => EnabledBecauseRecurring && GenerateTasksFromProject;

        #endregion

        #region Only Project-based information is not dependent upon series recurring

        [UsedImplicitly]
        public bool GenerateCustomValuesFromProject
        {
            // Per the region title, these two flags have no derived enabled flag tied to
            // recurrence.
            get => GetValue<bool>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateCustomValuesFromProject);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateCustomValuesFromProject, value);
        }

        [UsedImplicitly]
        public bool GenerateLinksFromProject
        {
            get => GetValue<bool>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateLinksFromProject);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateLinksFromProject, value);
        }

        #endregion

        [UsedImplicitly]
        public bool GenerateCalendarEntriesFromProject
        {
            get => GetValue<bool>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateCalendarEntriesFromProject);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateCalendarEntriesFromProject, value);
        }

        /// <summary>
        /// Calendar entries from the project need a recurring series with assignments taken from
        /// the project; the GenerateAssignedFromProject setter clears the flag in the same case.
        /// </summary>
        public bool GenerateCalendarEntriesEnabled => EnabledBecauseRecurring && GenerateAssignedFromProject;

        [UsedImplicitly]
        public bool GenerateBudgetInformationFromProject
        {
            // The key value 1000 counts as off and any other value as on. Example: a key of 5
            // reads true; setting false writes 1000; setting true then writes 999, while setting
            // true on a key of 5 keeps 5.
            get => BudgetGenerationKey != 1000;
            set
            {
                if (value)
                {
                    if (BudgetGenerationKey == 1000)
                        BudgetGenerationKey = 999;
                }
                else
                    BudgetGenerationKey = 1000;
            }
        }

        [UsedImplicitly]
        public int BudgetGenerationKey
        {
            // Also drives GenerateBudgetInformationFromProject and
            // ReadOnlyGenerateBudgetInformationFromProject, both registered against this column.
            get => GetValue<int>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.BudgetGenerationKey);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.BudgetGenerationKey, value);
        }

        [UsedImplicitly]
        public decimal GenerateBudgetedHoursFactor
        {
            get => GetValue<decimal>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateBudgetedHoursFactor);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateBudgetedHoursFactor, value);
        }

        [UsedImplicitly]
        public decimal GenerateBudgetedAmountFactor
        {
            get => GetValue<decimal>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateBudgetedAmountFactor);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateBudgetedAmountFactor, value);
        }

        #region Task-based information

        [UsedImplicitly]
        public bool GenerateDescriptionsFromTask
        {
            get => GetValue<bool>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateDescriptionsFromTask);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateDescriptionsFromTask, value);
        }

        [UsedImplicitly]
        public bool GenerateAssignedFromTask
        {
            get => GetValue<bool>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateAssignedFromTask);
            set
            {
                SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateAssignedFromTask, value);
                // Turning assignments off also clears calendar entries from tasks; turning them on
                // leaves that flag unchanged.
                if (!value) GenerateCalendarEntriesFromTask = false;
            }
        }

        [UsedImplicitly]
        public bool GenerateCalendarEntriesFromTask
        {
            get => GetValue<bool>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateCalendarEntriesFromTask);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateCalendarEntriesFromTask, value);
        }

        /// <summary>
        /// True only when the series recurs under a specific rule, tasks come from the project, and
        /// assignments come from tasks; EnabledFromTasks already includes EnabledBecauseRecurring.
        /// </summary>
        public bool GenerateCalendarEntriesFromTaskEnabled => EnabledBecauseRecurring && EnabledFromTasks && GenerateAssignedFromTask;

        [UsedImplicitly]
        public bool GenerateNotesFromTask
        {
            get => GetValue<bool>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateNotesFromTask);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateNotesFromTask, value);
        }

        [UsedImplicitly]
        public bool GenerateLinksFromTask
        {
            get => GetValue<bool>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateLinksFromTask);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateLinksFromTask, value);
        }

        [UsedImplicitly]
        public bool GenerateCustomValuesFromTask
        {
            get => GetValue<bool>(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateCustomValuesFromTask);
            set => SetValue(_scheduleItemSeriesRow, ScheduleItemSeriesEntity.GenerateCustomValuesFromTask, value);
        }

        #endregion

        [UsedImplicitly]
        public bool ReadOnly => _readOnly;

        [UsedImplicitly]
        public bool Enabled => !ReadOnly;

        /// <summary>
        /// Example: with ReadOnly false and the method UseSpecificRule this is false; switching to
        /// None or UseProjectTemplate makes it true.
        /// </summary>
        [UsedImplicitly]
        public bool ReadOnlyBecauseNotUseSpecific => ReadOnly || !RecurrenceMethodIsUseSpecificRule;

        [UsedImplicitly]
        public bool EnabledBecauseUseSpecific => !ReadOnlyBecauseNotUseSpecific;

        /// <summary>
        /// Does not include ReadOnly; the combined flags below add it through
        /// ReadOnlyBecauseNotUseSpecific.
        /// </summary>
        [UsedImplicitly]
        public bool ReadOnlyBecauseNoRecurrenceRule => String.IsNullOrEmpty(RecurrenceRule);

        [UsedImplicitly]
        public bool EnabledBecauseRecurrenceRule => !ReadOnlyBecauseNoRecurrenceRule;

        /// <summary>
        /// The base condition for most recurrence options: the instance is editable, the method is
        /// UseSpecificRule and the rule is non-empty.
        /// </summary>
        [UsedImplicitly]
        public bool EnabledBecauseRecurring => EnabledBecauseUseSpecific && EnabledBecauseRecurrenceRule;

        /// <summary>
        /// Read-only unless the series recurs under a non-empty specific rule and this expiration
        /// option is selected. Example: EndByDate selected with a rule makes this flag true and the
        /// EndByDate flag false.
        /// </summary>
        [UsedImplicitly]
        public bool ReadOnlyRecurrenceExpirationMethodEndAfterCount => ReadOnlyBecauseNotUseSpecific || ReadOnlyBecauseNoRecurrenceRule || !RecurrenceExpirationMethodIsEndAfterCount;

        [UsedImplicitly]
        public bool ReadOnlyRecurrenceExpirationMethodEndByDate => ReadOnlyBecauseNotUseSpecific || ReadOnlyBecauseNoRecurrenceRule || !RecurrenceExpirationMethodIsEndByDate;

        /// <summary>
        /// Follows the same pattern as the expiration flags, but for the Specified generation
        /// option.
        /// </summary>
        [UsedImplicitly]
        public bool ReadOnlyRecurrenceGenerationMethodSpecified => ReadOnlyBecauseNotUseSpecific || ReadOnlyBecauseNoRecurrenceRule || !RecurrenceGenerationMethodIsSpecified;

        /// <summary>
        /// GenerateAll is available only for a recurring series that has an expiration, by count or
        /// by date.
        /// </summary>
        [UsedImplicitly]
        public bool EnabledRecurrenceGenerationMethodGenerateAll => EnabledBecauseRecurring && !RecurrenceExpirationMethodIsNoEndDate;

        /// <summary>
        /// Follows the same pattern, keyed on the budget flag: with the budget key at 1000 this is
        /// always true.
        /// </summary>
        [UsedImplicitly]
        public bool ReadOnlyGenerateBudgetInformationFromProject => ReadOnlyBecauseNotUseSpecific || ReadOnlyBecauseNoRecurrenceRule || !GenerateBudgetInformationFromProject;
    }
}
