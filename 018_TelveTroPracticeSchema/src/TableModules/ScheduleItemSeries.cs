namespace TelveTro.PracticeSchema.TableModules
{
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Glossary;
    using TelveTro.PracticeSchema.Enumerations;
    using JetBrains.Annotations;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Definition of the Schedule_Item_Series table.
    /// </summary>
    public class ScheduleItemSeries : TableModuleBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduleItemSeries"/> class.
        /// </summary>
        /// <param name="data">
        /// The <see cref="System.Data.DataSet"/> containing the Schedule_Item_Series table.
        /// </param>
        /// <param name="dataService">
        /// The <see cref="IDataService"/> context object.
        /// </param>
        public ScheduleItemSeries([NotNull] DataSet data, [NotNull] IDataService dataService)
            : base(data, "Schedule_Item_Series", dataService) {}

        #endregion // Constructors

        #region Public Properties

        /// <summary>
        /// Provides a keyed column definition for <see cref="ScheduleItemSeriesEntity.RecurrenceMethodKey"/>.
        /// </summary>
        [NotNull]
        public static KeyColumnDescriptor RecurrenceMethodKeyColumnDescriptor
        {
            get
            {
                if (_recurrenceMethodKeyColumnDescriptor == null)
                {
                    _recurrenceMethodKeyColumnDescriptor = new KeyColumnDescriptor(ScheduleItemSeriesEntity.RecurrenceMethodKey, false, false, false, "Recurrence_Method");
                }

                return _recurrenceMethodKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a string column definition for <see cref="ScheduleItemSeriesEntity.RecurrenceRule"/>.
        /// </summary>
        [NotNull]
        public static StringColumnDescriptor RecurrenceRuleColumnDescriptor
        {
            get
            {
                if (_recurrenceRuleColumnDescriptor == null)
                {
                    _recurrenceRuleColumnDescriptor = new StringColumnDescriptor(ScheduleItemSeriesEntity.RecurrenceRule, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }

                return _recurrenceRuleColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a boolean column definition for <see cref="ScheduleItemSeriesEntity.GenerationDateBasedOnFiscalYearEnd"/>.
        /// </summary>
        [NotNull]
        public static BooleanColumnDescriptor GenerationDateBasedOnFiscalYearEndColumnDescriptor
        {
            get
            {
                if (_generationDateBasedOnFiscalYearEndColumnDescriptor == null)
                {
                    _generationDateBasedOnFiscalYearEndColumnDescriptor = new BooleanColumnDescriptor(ScheduleItemSeriesEntity.GenerationDateBasedOnFiscalYearEnd, false, false);
                }

                return _generationDateBasedOnFiscalYearEndColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a boolean column definition for <see cref="ScheduleItemSeriesEntity.GenerationDateMustOccurOnWeekdays"/>.
        /// </summary>
        [NotNull]
        public static BooleanColumnDescriptor GenerationDateMustOccurOnWeekdaysColumnDescriptor
        {
            get
            {
                if (_generationDateMustOccurOnWeekdaysColumnDescriptor == null)
                {
                    _generationDateMustOccurOnWeekdaysColumnDescriptor = new BooleanColumnDescriptor(ScheduleItemSeriesEntity.GenerationDateMustOccurOnWeekdays, false, false);
                }

                return _generationDateMustOccurOnWeekdaysColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a keyed column definition for <see cref="ScheduleItemSeriesEntity.RecurrenceExpirationMethodKey"/>.
        /// </summary>
        [NotNull]
        public static KeyColumnDescriptor RecurrenceExpirationMethodKeyColumnDescriptor
        {
            get
            {
                if (_recurrenceExpirationMethodKeyColumnDescriptor == null)
                {
                    _recurrenceExpirationMethodKeyColumnDescriptor = new KeyColumnDescriptor(ScheduleItemSeriesEntity.RecurrenceExpirationMethodKey, false, false, false, "Recurrence_Expiration_Method");
                }

                return _recurrenceExpirationMethodKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a keyed column definition for <see cref="ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey"/>.
        /// </summary>
        [NotNull]
        public static KeyColumnDescriptor RecurrenceGenerationMethodKeyColumnDescriptor
        {
            get
            {
                if (_recurrenceGenerationMethodKeyColumnDescriptor == null)
                {
                    _recurrenceGenerationMethodKeyColumnDescriptor = new KeyColumnDescriptor(ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey, false, false, false, "Recurrence_Generation_Method");
                }

                return _recurrenceGenerationMethodKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a date/time column definition for <see cref="ScheduleItemSeriesEntity.ExpirationDateUtc"/>.
        /// </summary>
        [NotNull]
        public static DateTimeColumnDescriptor ExpirationDateColumnDescriptor
        {
            get
            {
                if (_expirationDateColumnDescriptor == null)
                {
                    _expirationDateColumnDescriptor = new DateTimeColumnDescriptor(ScheduleItemSeriesEntity.ExpirationDateUtc, false, false);
                }

                return _expirationDateColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides an integer column definition for <see cref="ScheduleItemSeriesEntity.GenerationMonth"/>.
        /// </summary>
        [NotNull]
        public static IntegerColumnDescriptor GenerationMonthColumnDescriptor
        {
            get
            {
                if (_generationMonthColumnDescriptor == null)
                {
                    // The generation month ranges from 0 to 99, which is wider than a calendar
                    // month because the value is an offset.
                    _generationMonthColumnDescriptor = new IntegerColumnDescriptor(ScheduleItemSeriesEntity.GenerationMonth, false, false, 0, 99);
                }

                return _generationMonthColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides an integer column definition for <see cref="ScheduleItemSeriesEntity.GenerationDay"/>.
        /// </summary>
        [NotNull]
        public static IntegerColumnDescriptor GenerationDayColumnDescriptor
        {
            get
            {
                if (_generationDayColumnDescriptor == null)
                {
                    // The generation day ranges from 0 to 999 days.
                    _generationDayColumnDescriptor = new IntegerColumnDescriptor(ScheduleItemSeriesEntity.GenerationDay, false, false, 0, 999);
                }

                return _generationDayColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a boolean column definition for <see cref="ScheduleItemSeriesEntity.GenerateDescriptionsFromProject"/>.
        /// </summary>
        [NotNull]
        public static BooleanColumnDescriptor GenerateDescriptionsFromProjectColumnDescriptor
        {
            get
            {
                if (_generateDescriptionsFromProjectColumnDescriptor == null)
                {
                    _generateDescriptionsFromProjectColumnDescriptor = new BooleanColumnDescriptor(ScheduleItemSeriesEntity.GenerateDescriptionsFromProject, false, false);
                }

                return _generateDescriptionsFromProjectColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a boolean column definition for <see cref="ScheduleItemSeriesEntity.GenerateEngagementFromProject"/>.
        /// </summary>
        [NotNull]
        public static BooleanColumnDescriptor GenerateEngagementFromProjectColumnDescriptor
        {
            get
            {
                if (_generateEngagementFromProjectColumnDescriptor == null)
                {
                    _generateEngagementFromProjectColumnDescriptor = new BooleanColumnDescriptor(ScheduleItemSeriesEntity.GenerateEngagementFromProject, false, false);
                }

                return _generateEngagementFromProjectColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a boolean column definition for <see cref="ScheduleItemSeriesEntity.GenerateGroupingsFromProject"/>.
        /// </summary>
        [NotNull]
        public static BooleanColumnDescriptor GenerateGroupingsFromProjectColumnDescriptor
        {
            get
            {
                if (_generateGroupingsFromProjectColumnDescriptor == null)
                {
                    _generateGroupingsFromProjectColumnDescriptor = new BooleanColumnDescriptor(ScheduleItemSeriesEntity.GenerateGroupingsFromProject, false, false);
                }

                return _generateGroupingsFromProjectColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a boolean column definition for <see cref="ScheduleItemSeriesEntity.GenerateAssignedFromProject"/>.
        /// </summary>
        [NotNull]
        public static BooleanColumnDescriptor GenerateAssignedFromProjectColumnDescriptor
        {
            get
            {
                if (_generateAssignedFromProjectColumnDescriptor == null)
                {
                    _generateAssignedFromProjectColumnDescriptor = new BooleanColumnDescriptor(ScheduleItemSeriesEntity.GenerateAssignedFromProject, false, false);
                }

                return _generateAssignedFromProjectColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a boolean column definition for <see cref="ScheduleItemSeriesEntity.GenerateNotesFromProject"/>.
        /// </summary>
        [NotNull]
        public static BooleanColumnDescriptor GenerateNotesFromProjectColumnDescriptor
        {
            get
            {
                if (_generateNotesFromProjectColumnDescriptor == null)
                {
                    _generateNotesFromProjectColumnDescriptor = new BooleanColumnDescriptor(ScheduleItemSeriesEntity.GenerateNotesFromProject, false, false);
                }

                return _generateNotesFromProjectColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a boolean column definition for <see cref="ScheduleItemSeriesEntity.GenerateTasksFromProject"/>.
        /// </summary>
        [NotNull]
        public static BooleanColumnDescriptor GenerateTasksFromProjectColumnDescriptor
        {
            get
            {
                if (_generateTasksFromProjectColumnDescriptor == null)
                {
                    _generateTasksFromProjectColumnDescriptor = new BooleanColumnDescriptor(ScheduleItemSeriesEntity.GenerateTasksFromProject, false, false);
                }

                return _generateTasksFromProjectColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a boolean column definition for <see cref="ScheduleItemSeriesEntity.GenerateCustomValuesFromProject"/>.
        /// </summary>
        [NotNull]
        public static BooleanColumnDescriptor GenerateCustomValuesFromProjectColumnDescriptor
        {
            get
            {
                if (_generateCustomValuesFromProjectColumnDescriptor == null)
                {
                    _generateCustomValuesFromProjectColumnDescriptor = new BooleanColumnDescriptor(ScheduleItemSeriesEntity.GenerateCustomValuesFromProject, false, false);
                }

                return _generateCustomValuesFromProjectColumnDescriptor;
            }
        }

        /// <summary> Provides a boolean column definition for <see cref="ScheduleItemSeriesEntity.GenerateLinksFromProject"/>. </summary>
        [NotNull]
        public static BooleanColumnDescriptor GenerateLinksFromProjectColumnDescriptor
        {
            get
            {
                if (_generateLinksFromProjectColumnDescriptor == null)
                {
                    _generateLinksFromProjectColumnDescriptor = new BooleanColumnDescriptor(ScheduleItemSeriesEntity.GenerateLinksFromProject, false, false);
                }
                return _generateLinksFromProjectColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a keyed column definition for <see cref="ScheduleItemSeriesEntity.BudgetGenerationKey"/>.
        /// </summary>
        [NotNull]
        public static KeyColumnDescriptor BudgetGenerationKeyColumnDescriptor
        {
            get
            {
                if (_budgetGenerationKeyColumnDescriptor == null)
                {
                    _budgetGenerationKeyColumnDescriptor = new KeyColumnDescriptor(ScheduleItemSeriesEntity.BudgetGenerationKey, false, false, false, "Budget_Generation");
                }

                return _budgetGenerationKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a decimal column definition for <see cref="ScheduleItemSeriesEntity.GenerateBudgetedHoursFactor"/>.
        /// </summary>
        [NotNull]
        public static DecimalColumnDescriptor GenerateBudgetedHoursFactorColumnDescriptor
        {
            get
            {
                if (_generateBudgetedHoursFactorColumnDescriptor == null)
                {
                    // The budget factors range from 0 to 99.
                    _generateBudgetedHoursFactorColumnDescriptor = new DecimalColumnDescriptor(ScheduleItemSeriesEntity.GenerateBudgetedHoursFactor, false, false, 0m, 99m, false);
                }

                return _generateBudgetedHoursFactorColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a decimal column definition for <see cref="ScheduleItemSeriesEntity.GenerateBudgetedAmountFactor"/>.
        /// </summary>
        [NotNull]
        public static DecimalColumnDescriptor GenerateBudgetedAmountFactorColumnDescriptor
        {
            get
            {
                if (_generateBudgetedAmountFactorColumnDescriptor == null)
                {
                    _generateBudgetedAmountFactorColumnDescriptor = new DecimalColumnDescriptor(ScheduleItemSeriesEntity.GenerateBudgetedAmountFactor, false, false, 0m, 99m, false);
                }

                return _generateBudgetedAmountFactorColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides an integer column definition for <see cref="ScheduleItemSeriesEntity.TargetStartMonth"/>.
        /// </summary>
        [NotNull]
        public static IntegerColumnDescriptor TargetStartMonthColumnDescriptor
        {
            get
            {
                if (_targetStartMonthColumnDescriptor == null)
                {
                    // Target offsets range from 0 to 12 months and from 0 to 31 days, and
                    // ValidateDates adds them to today.
                    _targetStartMonthColumnDescriptor = new IntegerColumnDescriptor(ScheduleItemSeriesEntity.TargetStartMonth, false, false, 0, 12);
                }

                return _targetStartMonthColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides an integer column definition for <see cref="ScheduleItemSeriesEntity.TargetStartDay"/>.
        /// </summary>
        [NotNull]
        public static IntegerColumnDescriptor TargetStartDayColumnDescriptor
        {
            get
            {
                if (_targetStartDayColumnDescriptor == null)
                {
                    _targetStartDayColumnDescriptor = new IntegerColumnDescriptor(ScheduleItemSeriesEntity.TargetStartDay, false, false, 0, 31);
                }

                return _targetStartDayColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a keyed column definition for <see cref="ScheduleItemSeriesEntity.StartTargetDateMethodKey"/>.
        /// </summary>
        [NotNull]
        public static KeyColumnDescriptor StartTargetDateMethodKeyColumnDescriptor
        {
            get
            {
                if (_startTargetDateMethodKeyColumnDescriptor == null)
                {
                    _startTargetDateMethodKeyColumnDescriptor = new KeyColumnDescriptor(ScheduleItemSeriesEntity.StartTargetDateMethodKey, false, false, false, "Target_Date_Method");
                }

                return _startTargetDateMethodKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides an integer column definition for <see cref="ScheduleItemSeriesEntity.TargetCompleteMonth"/>.
        /// </summary>
        [NotNull]
        public static IntegerColumnDescriptor TargetCompleteMonthColumnDescriptor
        {
            get
            {
                if (_targetCompleteMonthColumnDescriptor == null)
                {
                    _targetCompleteMonthColumnDescriptor = new IntegerColumnDescriptor(ScheduleItemSeriesEntity.TargetCompleteMonth, false, false, 0, 12);
                }

                return _targetCompleteMonthColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides an integer column definition for <see cref="ScheduleItemSeriesEntity.TargetCompleteDay"/>.
        /// </summary>
        [NotNull]
        public static IntegerColumnDescriptor TargetCompleteDayColumnDescriptor
        {
            get
            {
                if (_targetCompleteDayColumnDescriptor == null)
                {
                    _targetCompleteDayColumnDescriptor = new IntegerColumnDescriptor(ScheduleItemSeriesEntity.TargetCompleteDay, false, false, 0, 31);
                }

                return _targetCompleteDayColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a keyed column definition for <see cref="ScheduleItemSeriesEntity.CompleteTargetDateMethodKey"/>.
        /// </summary>
        [NotNull]
        public static KeyColumnDescriptor CompleteTargetDateMethodKeyColumnDescriptor
        {
            get
            {
                if (_completeTargetDateMethodKeyColumnDescriptor == null)
                {
                    _completeTargetDateMethodKeyColumnDescriptor = new KeyColumnDescriptor(ScheduleItemSeriesEntity.CompleteTargetDateMethodKey, false, false, false, "Target_Date_Method");
                }

                return _completeTargetDateMethodKeyColumnDescriptor;
            }
        }

        /// <summary> Provides a boolean column definition for <see cref="ScheduleItemSeriesEntity.GenerateCalendarEntriesFromProject"/>. </summary>
        [NotNull]
        public static BooleanColumnDescriptor GenerateCalendarEntriesFromProjectColumnDescriptor
        {
            get
            {
                if (_generateCalendarEntriesFromProjectColumnDescriptor == null)
                {
                    _generateCalendarEntriesFromProjectColumnDescriptor = new BooleanColumnDescriptor(ScheduleItemSeriesEntity.GenerateCalendarEntriesFromProject, false, false);
                }
                return _generateCalendarEntriesFromProjectColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a boolean column definition for <see cref="ScheduleItemSeriesEntity.GenerateDescriptionsFromTask"/>.
        /// </summary>
        [NotNull]
        public static BooleanColumnDescriptor GenerateDescriptionsFromTaskColumnDescriptor
        {
            get
            {
                if (_generateDescriptionsFromTaskColumnDescriptor == null)
                {
                    _generateDescriptionsFromTaskColumnDescriptor = new BooleanColumnDescriptor(ScheduleItemSeriesEntity.GenerateDescriptionsFromTask, false, false);
                }

                return _generateDescriptionsFromTaskColumnDescriptor;
            }
        }

        /// <summary> Provides a boolean column definition for <see cref="ScheduleItemSeriesEntity.GenerateAssignedFromTask"/>. </summary>
        [NotNull]
        public static BooleanColumnDescriptor GenerateAssignedFromTaskColumnDescriptor
        {
            get
            {
                if (_generateAssignedFromTaskColumnDescriptor == null)
                {
                    _generateAssignedFromTaskColumnDescriptor = new BooleanColumnDescriptor(ScheduleItemSeriesEntity.GenerateAssignedFromTask, false, false);
                }
                return _generateAssignedFromTaskColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a boolean column definition for <see cref="ScheduleItemSeriesEntity.GenerateCalendarEntriesFromTask"/>.
        /// </summary>
        [NotNull]
        public static BooleanColumnDescriptor GenerateCalendarEntriesFromTaskColumnDescriptor
        {
            get
            {
                if (_generateCalendarEntriesFromTaskColumnDescriptor == null)
                {
                    _generateCalendarEntriesFromTaskColumnDescriptor = new BooleanColumnDescriptor(ScheduleItemSeriesEntity.GenerateCalendarEntriesFromTask, false, false);
                }

                return _generateCalendarEntriesFromTaskColumnDescriptor;
            }
        }

        /// <summary> Provides a boolean column definition for <see cref="ScheduleItemSeriesEntity.GenerateNotesFromTask"/>. </summary>
        [NotNull]
        public static BooleanColumnDescriptor GenerateNotesFromTaskColumnDescriptor
        {
            get
            {
                if (_generateNotesFromTaskColumnDescriptor == null)
                {
                    _generateNotesFromTaskColumnDescriptor = new BooleanColumnDescriptor(ScheduleItemSeriesEntity.GenerateNotesFromTask, false, false);
                }

                return _generateNotesFromTaskColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a boolean column definition for <see cref="ScheduleItemSeriesEntity.GenerateLinksFromTask"/>.
        /// </summary>
        [NotNull]
        public static BooleanColumnDescriptor GenerateLinksFromTaskColumnDescriptor
        {
            get
            {
                if (_generateLinksFromTaskColumnDescriptor == null)
                {
                    _generateLinksFromTaskColumnDescriptor = new BooleanColumnDescriptor(ScheduleItemSeriesEntity.GenerateLinksFromTask, false, false);
                }
                return _generateLinksFromTaskColumnDescriptor;
            }
        }

        /// <summary>
        /// Provides a boolean column definition for <see cref="ScheduleItemSeriesEntity.GenerateCustomValuesFromTask"/>.
        /// </summary>
        [NotNull]
        public static BooleanColumnDescriptor GenerateCustomValuesFromTaskColumnDescriptor
        {
            get
            {
                if (_generateCustomValuesFromTaskColumnDescriptor == null)
                {
                    _generateCustomValuesFromTaskColumnDescriptor = new BooleanColumnDescriptor(ScheduleItemSeriesEntity.GenerateCustomValuesFromTask, false, false);
                }
                return _generateCustomValuesFromTaskColumnDescriptor;
            }
        }

        /// <summary>
        /// Gets the <see cref="ColumnDescriptorCollection"/> for the table.
        /// </summary>
        [NotNull]
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // The collection is built on first access and shared by all instances. The
                    // array order is the order in which the columns are listed.
                    _columnDescriptors = new ColumnDescriptorCollection(
                        new IColumnDescriptor[]
                        {
                            RecurrenceMethodKeyColumnDescriptor,
                            RecurrenceRuleColumnDescriptor,
                            GenerationDateBasedOnFiscalYearEndColumnDescriptor,
                            GenerationDateMustOccurOnWeekdaysColumnDescriptor,
                            RecurrenceExpirationMethodKeyColumnDescriptor,
                            ExpirationDateColumnDescriptor,
                            RecurrenceGenerationMethodKeyColumnDescriptor,
                            GenerationMonthColumnDescriptor,
                            GenerationDayColumnDescriptor,
                            GenerateDescriptionsFromProjectColumnDescriptor,
                            GenerateEngagementFromProjectColumnDescriptor,
                            GenerateGroupingsFromProjectColumnDescriptor,
                            GenerateAssignedFromProjectColumnDescriptor,
                            GenerateNotesFromProjectColumnDescriptor,
                            GenerateTasksFromProjectColumnDescriptor,
                            GenerateCustomValuesFromProjectColumnDescriptor,
                            GenerateLinksFromProjectColumnDescriptor,
                            BudgetGenerationKeyColumnDescriptor,
                            GenerateBudgetedHoursFactorColumnDescriptor,
                            GenerateBudgetedAmountFactorColumnDescriptor,
                            TargetStartMonthColumnDescriptor,
                            TargetStartDayColumnDescriptor,
                            StartTargetDateMethodKeyColumnDescriptor,
                            TargetCompleteMonthColumnDescriptor,
                            TargetCompleteDayColumnDescriptor,
                            CompleteTargetDateMethodKeyColumnDescriptor,
                            GenerateCalendarEntriesFromProjectColumnDescriptor,
                            GenerateDescriptionsFromTaskColumnDescriptor,
                            GenerateAssignedFromTaskColumnDescriptor,
                            GenerateCalendarEntriesFromTaskColumnDescriptor,
                            GenerateNotesFromTaskColumnDescriptor,
                            GenerateLinksFromTaskColumnDescriptor,
                            GenerateCustomValuesFromTaskColumnDescriptor
                        });
                }
                return _columnDescriptors;
            }
        }

        #endregion // Public Properties

        #region Public Methods

        /// <summary>
        /// Returns the expiration date for the series.
        /// </summary>
        /// <param name="seriesStartDate">
        /// The start date from which to generate schedule items.
        /// </param>
        /// <param name="recurrenceRule">
        /// The recurrence rule for the series.
        /// </param>
        /// <param name="generationDateMustOccurOnWeekdays">
        /// True if the generation date must fall on a weekday (Monday - Friday); False if not.
        /// </param>
        /// <param name="clientFyeOffset">
        /// The client's fiscal year adjustment value.  This is zero if the client's fiscal year end
        /// date is December 31, non-zero otherwise.
        /// </param>
        /// <param name="expirationOccurrences">
        /// The number of occurrences at which the series will be expired.  Set to 0 for infinite
        /// generation, never expired (or, set the expiration date explicitly).  Set to 1 to generate
        /// one schedule item only.
        /// </param>
        /// <returns>
        /// Returns the expiration date based upon the start date, recurrence rule and expiration
        /// occurrences.
        /// </returns>
        public static DateTime? GetExpirationDate(DateTime? seriesStartDate, string recurrenceRule, bool generationDateMustOccurOnWeekdays, int clientFyeOffset, int expirationOccurrences)
        {
            DateTime? expirationDate = null;

            if (expirationOccurrences != 0)
            {
                ProjectRecurrence lhRecurrence = new ProjectRecurrence {ClientFyeOffset = clientFyeOffset, Value = recurrenceRule};
                DateTime? generationDate = null;
                DateTime? dueDate;

                // FirstInstance is only consulted when no start date is given. A supplied start
                // date is used as the first generation date as it stands, even if the rule would
                // not produce that date.
                if (seriesStartDate == null)
                {
                    seriesStartDate = DateTime.Today;
                    lhRecurrence.FirstInstance((DateTime) seriesStartDate, generationDateMustOccurOnWeekdays, out generationDate, out dueDate);
                }
                if (generationDate == null)
                {
                    generationDate = seriesStartDate;
                }

                expirationDate = generationDate;
                // The pre-decrement counts the first generation date as one occurrence. For
                // example, 3 occurrences runs the loop twice and returns the third generated date,
                // and 1 occurrence returns the first date unchanged. A negative count also skips
                // the loop and returns the first date.
                while (--expirationOccurrences > 0)
                {
                    // Note: We are just generating now, no need to prime a 'generate-from date'
                    //  anticipating they intent to regenerate multiple times beyond that point.
                    //  We just need to generate dates incrementally until we've met the termination
                    //  condition.  The system catches generation errors ... meaning, we'll
                    //  eventually 'break' out ... and the client is just told we can't meet the
                    //  request based on their current recurrence parameters.
                    lhRecurrence.NextInstanceBetween(((DateTime)generationDate).AddDays(1.0), ((DateTime)generationDate).AddYears(1).AddDays(10.0), generationDateMustOccurOnWeekdays, out generationDate, out dueDate);
                    if (generationDate == null)
                    {
                        // Stopping here returns the last date actually generated, so the result
                        // can be earlier than the requested occurrence count implies.
                        break;
                    }
                    expirationDate = generationDate;
                }
            }

            return expirationDate;
        }

        /// <summary>
        /// Returns the expiration occurrences required to reach the specified expiration date.
        /// </summary>
        /// <param name="seriesStartDate">
        /// The start date from which to generate schedule items.
        /// </param>
        /// <param name="recurrenceRule">
        /// The recurrence rule for the series.
        /// </param>
        /// <param name="generationDateMustOccurOnWeekdays">
        /// True if the generation date must fall on a weekday (Monday - Friday); False if not.
        /// </param>
        /// <param name="clientFyeOffset">
        /// The client's fiscal year adjustment value.  This is zero if the client's fiscal year end
        /// date is December 31, non-zero otherwise.
        /// </param>
        /// <param name="expirationDate">
        /// The date on which all schedule items prior to will be generated.
        /// </param>
        /// <returns>
        /// Returns the number of occurrences from the series start date to the series expiration
        /// date.
        /// </returns>
        [NotNull]
        public static int GetExpirationOccurrences(DateTime? seriesStartDate, string recurrenceRule, bool generationDateMustOccurOnWeekdays, int clientFyeOffset, DateTime? expirationDate)
        {
            // The count starts at 1 because the first generation date counts as an occurrence. A
            // null expiration date therefore returns 1 rather than 0.
            int expirationOccurrences = 1;

            if (expirationDate != null)
            {
                ProjectRecurrence lhRecurrence = new ProjectRecurrence { ClientFyeOffset = clientFyeOffset, Value = recurrenceRule };
                DateTime? generationDate = null;
                DateTime? dueDate;

                if (seriesStartDate == null)
                {
                    seriesStartDate = DateTime.Today;
                    lhRecurrence.FirstInstance((DateTime)seriesStartDate, generationDateMustOccurOnWeekdays, out generationDate, out dueDate);
                }
                if (generationDate == null)
                {
                    generationDate = seriesStartDate;
                }

                while (true)
                {
                    // The search is bounded by the expiration date itself, so the loop counts each
                    // later occurrence up to that date and stops when none remains.
                    lhRecurrence.NextInstanceBetween(((DateTime)generationDate).AddDays(1.0), (DateTime)expirationDate, generationDateMustOccurOnWeekdays, out generationDate, out dueDate);
                    if (generationDate == null)
                    {
                        break;
                    }
                    ++expirationOccurrences;
                }
            }

            return expirationOccurrences;
        }

        /// <summary>
        /// Resets the series to the specified template.  Only resets column values pertaining to a
        /// reset process that exist in the template.
        /// </summary>
        /// <param name="templateScheduleItemSeriesRecord">
        /// The template data row.
        /// </param>
        /// <param name="seriesStartDate">
        /// The start date of the series.
        /// </param>
        /// <param name="clientFyeOffset">
        /// The client's fiscal year adjustment value.  This is zero if the client's fiscal year end
        /// date is December 31, non-zero otherwise.
        /// </param>
        /// <param name="projectScheduleItemSeriesRecord">
        /// The data row to be reset to a template.
        /// </param>
        public static void ResetScheduleItemSeriesToTemplate(DataRow templateScheduleItemSeriesRecord, DateTime? seriesStartDate, int clientFyeOffset, DataRow projectScheduleItemSeriesRecord)
        {
            IEnumerable<string> regenerationColumnNames;
            // When the table carries the regeneration columns, they are excluded from the copy so
            // their current values survive a normal reset.
            if (ContainsRegenerationColumns(projectScheduleItemSeriesRecord.Table))
            {
                // Extract just the column names to make comparisons easier
                regenerationColumnNames = RegenerateDataColumns.Select(dataColumn => dataColumn.ColumnName).ToArray();
            }
            else
            {
                // Nothing special about regeneration
                regenerationColumnNames = Enumerable.Empty<string>();
            }

            // Now figure out what column values to transfer
            foreach (DataColumn dataColumn in projectScheduleItemSeriesRecord.Table.Columns)
            {
                // Ignore readonly rows ...
                if (!dataColumn.ReadOnly &&
                    // ... also ignore the key row ...
                    dataColumn.ColumnName != ScheduleItemSeriesEntity.ScheduleItemSeriesKey &&
                    // ... also ignore the recurrence method key ...
                    dataColumn.ColumnName != ScheduleItemSeriesEntity.RecurrenceMethodKey &&
                    // ... if we are doing a normal reset, just ignore regeneration columns.
                    //     Catching the regeneration columns specifically here provides a way to do
                    //     a more-detailed reset (as opposed to just a series regen) where we want
                    //     default behavior.
                    !regenerationColumnNames.Contains(dataColumn.ColumnName))
                {
                    // Only perform the assignment if it's different and from template (some
                    // columns will be readonly anyway and still referenced by the .Contains() method.
                    object templateColumnValue = templateScheduleItemSeriesRecord[dataColumn.ColumnName];
                    // Assigning only on a difference avoids marking an unchanged row as Modified.
                    // DBNull values compare equal to each other through Equals.
                    if (!templateColumnValue.Equals(projectScheduleItemSeriesRecord[dataColumn]))
                    {
                        projectScheduleItemSeriesRecord[dataColumn] = templateColumnValue;
                    }
                }
            }
            
            // The expiration date is recomputed after the copy, so it reflects the recurrence
            // settings just taken from the template.
            ResetScheduleItemSeriesToTemplate(seriesStartDate, clientFyeOffset, projectScheduleItemSeriesRecord);
        }

        /// <summary>
        /// Resets the series to the specified 'template' columns.  The 'template' columns are
        /// prefixed and, therefore, won't match up with the primary table's columns by name.
        /// </summary>
        /// <param name="seriesProjectFieldsToCopy">
        /// List of field reference names copied from the template.
        /// </param>
        /// <param name="templateColumnPrefix">
        /// The column prefix used in the derived template fetching refschema.
        /// </param>
        /// <param name="seriesStartDate">
        /// The start date of the series.
        /// </param>
        /// <param name="clientFyeOffset">
        /// The client's fiscal year adjustment value.  This is zero if the client's fiscal year end
        /// date is December 31, non-zero otherwise.
        /// </param>
        /// <param name="scheduleItemSeriesRecord">
        /// The data row to be reset to a template.
        /// </param>
        public static void ResetScheduleItemSeriesToTemplate(string templateColumnPrefix, [NotNull] IEnumerable<FieldReference> seriesProjectFieldsToCopy, DateTime seriesStartDate, int clientFyeOffset, DataRow scheduleItemSeriesRecord)
        {
            foreach (FieldReference projectField in seriesProjectFieldsToCopy)
            {
                // The template value comes from the same row, under the prefixed column name. The
                // field name without the prefix names the target column.
                object templateColumnValue = scheduleItemSeriesRecord[templateColumnPrefix + projectField.Name];

                DataColumn dataColumn = scheduleItemSeriesRecord.Table.Columns[projectField.Name];
                
                if (!templateColumnValue.Equals(scheduleItemSeriesRecord[dataColumn]))
                {
                    scheduleItemSeriesRecord[dataColumn] = templateColumnValue;
                }
            }

            // The expiration date is recomputed after the copied fields are in place.
            ResetScheduleItemSeriesToTemplate((DateTime?)seriesStartDate, clientFyeOffset, scheduleItemSeriesRecord);
        }

        /// <summary>
        /// Recalculates the series expiration date from the series start date and the row's
        /// recurrence settings.
        /// </summary>
        /// <param name="seriesStartDate">
        /// The start date of the series.
        /// </param>
        /// <param name="clientFyeOffset">
        /// The client's fiscal year adjustment value.  This is zero if the client's fiscal year end
        /// date is December 31, non-zero otherwise.
        /// </param>
        /// <param name="scheduleItemSeriesRecord">
        /// The data row to be reset to a template.
        /// </param>
        private static void ResetScheduleItemSeriesToTemplate(DateTime? seriesStartDate, int clientFyeOffset, DataRow scheduleItemSeriesRecord)
        {
            // If the generation date isn't based on fiscal year ... force the generation date FYE to zero ...
            if (!scheduleItemSeriesRecord.Field<bool>(ScheduleItemSeriesEntity.GenerationDateBasedOnFiscalYearEnd))
            {
                // The fiscal-year offset only applies when the row says generation is based on
                // fiscal year end. Otherwise dates are calculated as if the year ended on December
                // 31.
                clientFyeOffset = 0;
            }

            DateTime? seriesExpirationDate = GetExpirationDate(seriesStartDate, scheduleItemSeriesRecord.Field<string>(ScheduleItemSeriesEntity.RecurrenceRule), scheduleItemSeriesRecord.Field<bool>(ScheduleItemSeriesEntity.GenerationDateMustOccurOnWeekdays), clientFyeOffset, scheduleItemSeriesRecord.Field<int>(ScheduleItemSeriesEntity.ExpirationOccurrences));
            
            // The computed date keeps its value and is only relabelled as UTC before it is stored
            // in the UTC column.
            DateTime? seriesExpirationDateUtc = DateTimeTools.ChangeKind(seriesExpirationDate, DateTimeKind.Utc);

            if (!scheduleItemSeriesRecord.Field<DateTime?>(ScheduleItemSeriesEntity.ExpirationDateUtc).Equals(seriesExpirationDate))
            {
                // Setting the column only when the value differs avoids needless row changes.
                scheduleItemSeriesRecord.SetField(ScheduleItemSeriesEntity.ExpirationDateUtc, seriesExpirationDateUtc);
            }
        }

        /// <summary>
        /// Validates the row before update or delete.
        /// </summary>
        /// <param name="row">
        /// The row to validate.
        /// </param>
        /// <returns>
        /// Returns true when all validation tests pass successfully; otherwise, returns false.
        /// </returns>
        public override bool DataValidation(DataRow row)
        {
            // The non-short-circuit & makes every validator run even after one fails, so each can
            // record its own row or column error. Order still matters: the later validators skip
            // their checks once row.HasErrors is true, so an error set by ValidateDates or
            // ValidateRecurrenceRule hides the remaining expiration and generation-method checks.
            return base.DataValidation(row) &
                   ValidateDates(row) &
                   ValidateRecurrenceRule(row) &
                   ValidateExpirationDate(row) &
                   ValidateExpirationOccurrences(row) &
                   ValidateRecurrrenceExpirationMethod(row) &
                   ValidateRecurrenceRuleGenerationMethod(row);
        }

        /// <summary>
        /// Gets the special columns used when saving regeneration values back to the database.
        /// </summary>
        public static IEnumerable<DataColumn> RegenerateDataColumns
        {
            get
            {
                if (_regenerateDataColumns == null)
                {
                    // Set up the columns for existing to detect in any operation later.
                    _regenerateDataColumns = new[]
                                             {
                                                 new DataColumn(ScheduleItemEntity.ScheduleItemKey, typeof(int)),
                                                 new DataColumn(ScheduleItemEntity.CurrentDueDateExclusiveUtc, typeof(DateTime)),
                                                 new DataColumn(ScheduleItemEntity.CurrentDueDateUtc, typeof(DateTime))
                                             };
                }

                return _regenerateDataColumns;
            }
        }

        /// <summary>
        /// Validates if the <see cref="RegenerateDataColumns"/> would work for the table.
        /// </summary>
        /// <param name="scheduleItemSeriesTable">The data table involved.</param>
        /// <returns>Returns true if it has the columns as if from the support query selecting them.</returns>
        public static bool ContainsRegenerationColumns(DataTable scheduleItemSeriesTable)
        {
            // Only the first regeneration column, the schedule item key, is checked. Its presence
            // is taken to mean that all three regeneration columns are present.
            return scheduleItemSeriesTable != null && scheduleItemSeriesTable.Columns.Contains(RegenerateDataColumns.First().ColumnName);
        }

        #endregion // Public Methods

        #region Private Methods

        /// <summary>
        /// Validates the dates.
        /// </summary>
        /// <param name="row">
        /// The row.
        /// </param>
        /// <returns>
        /// Returns true if no errors are encountered; otherwise, returns false.
        /// </returns>
        private bool ValidateDates(DataRow row)
        {
            bool passedValidation = true;

            if ((row.RowState == DataRowState.Added) || (row.RowState == DataRowState.Modified))
            {
                DataColumn startTargetDateMethodKeyColumn = row.Table.Columns[ScheduleItemSeriesEntity.StartTargetDateMethodKey];
                DataColumn completeTargetDateMethodKeyColumn = row.Table.Columns[ScheduleItemSeriesEntity.CompleteTargetDateMethodKey];
                DataColumn targetStartMonthColumn = row.Table.Columns[ScheduleItemSeriesEntity.TargetStartMonth];
                DataColumn targetStartDayColumn = row.Table.Columns[ScheduleItemSeriesEntity.TargetStartDay];
                DataColumn targetCompleteMonthColumn = row.Table.Columns[ScheduleItemSeriesEntity.TargetCompleteMonth];
                DataColumn targetCompleteDayColumn = row.Table.Columns[ScheduleItemSeriesEntity.TargetCompleteDay];

                // The comparison only runs when none of the six columns already carries an error.
                // This keeps the casts below from working on values already flagged as bad.
                if ((row.GetColumnError(startTargetDateMethodKeyColumn).Length == 0) &&
                   (row.GetColumnError(completeTargetDateMethodKeyColumn).Length == 0) &&
                   (row.GetColumnError(targetStartMonthColumn).Length == 0) &&
                   (row.GetColumnError(targetStartDayColumn).Length == 0) &&
                   (row.GetColumnError(targetCompleteMonthColumn).Length == 0) &&
                   (row.GetColumnError(targetCompleteDayColumn).Length == 0))
                {
                    DateTime targetDateRangeStart = DateTime.Today;
                    object startMethod = row[startTargetDateMethodKeyColumn];
                    // Both dates are offsets from today, months first and then days. For example,
                    // month 1 and day 5 on 10 January gives 15 February.
                    DateTime startDate = targetDateRangeStart.AddMonths((int)row[targetStartMonthColumn]).AddDays((int)row[targetStartDayColumn]);

                    // The start and complete offsets are only compared when both use the same
                    // target date method. Offsets under different methods are not measured against
                    // the same base, so they are not checked here.
                    if (startMethod.Equals(row[completeTargetDateMethodKeyColumn]))
                    {
                        // If both methods are the same ..
                        DateTime completeDate = targetDateRangeStart.AddMonths((int)row[targetCompleteMonthColumn]).AddDays((int)row[targetCompleteDayColumn]);
                        int compareTo = startDate.CompareTo(completeDate);

                        if (startMethod.Equals((int)TargetDateMethod.Repetition))
                        {
                            // If the comparison shows it's start after complete, or equal, that's
                            // wrong, too, because we'd expect strictly less than when repeating ...
                            compareTo = 0 - compareTo;
                        }
                        if (compareTo > 0)
                        {
                            // The error text is built in the data service's current language.
                            CultureInfo culture = DataService.LanguageProvider.Language;

                            // Format the error message accordingly ...
                            string completeTargetDateCaption = DataService.GetCaption("Project", ProjectEntity.TargetCompleteDate, row);
                            string startTargetDateCaption = DataService.GetCaption("Project", ProjectEntity.TargetStartDate, row);
                            // The caption order follows the inverted comparison, so the message
                            // names the fields in the order the rule requires.
                            if (startMethod.Equals((int)TargetDateMethod.Repetition))
                            {
                                row.RowError = StringFormatter.Format(PracticeSchemaStrings.ErrorMessage_ValidateLessOrEqualError(culture), new[] { completeTargetDateCaption, startTargetDateCaption });
                            }
                            else
                            {
                                row.RowError = StringFormatter.Format(PracticeSchemaStrings.ErrorMessage_ValidateLessOrEqualError(culture), new[] { startTargetDateCaption, completeTargetDateCaption });
                            }
                            passedValidation = false;
                        }
                    }
                }
            }

            return passedValidation;
        }

        /// <summary>
        /// Validates the recurrence rule.
        /// </summary>
        /// <param name="row">
        /// The row.
        /// </param>
        /// <returns>
        /// Always returns true so it doesn't halt the default batch update process, however, it does
        /// fire off errors to the row to indicate a problem has occurred.
        /// </returns>
        private bool ValidateRecurrenceRule(DataRow row)
        {
            if ((row.RowState == DataRowState.Added) || (row.RowState == DataRowState.Modified))
            {
                DataColumn recurrenceRuleKeyColumn = row.Table.Columns[ScheduleItemSeriesEntity.RecurrenceRule];
                if (row.GetColumnError(recurrenceRuleKeyColumn).Length == 0)
                {
                    object originalRecurrenceRule;
                    if (row.RowState == DataRowState.Added)
                    {
                        // A new row has no original version to read. Treating its original rule as
                        // empty means any non-empty rule on a new row is validated.
                        originalRecurrenceRule = string.Empty;
                    }
                    else
                    {
                        originalRecurrenceRule = row[recurrenceRuleKeyColumn, DataRowVersion.Original];
                    }
                    object currentRecurrenceRule = row[recurrenceRuleKeyColumn];
                    // The rule is only re-validated when it has changed, so an unchanged stored
                    // rule is never re-parsed on update.
                    if ((!originalRecurrenceRule.Equals(currentRecurrenceRule)) && (currentRecurrenceRule != DBNull.Value))
                    {
                        // Record changed ...
                        string recurrenceRule = (string)currentRecurrenceRule;
                        // A weekly rule with no BYDAY part is reported as having no days selected.
                        // This check is text-based and case-insensitive.
                        if ((recurrenceRule.IndexOf("FREQ=WEEKLY", StringComparison.OrdinalIgnoreCase) >= 0) &&
                            (recurrenceRule.IndexOf("BYDAY=", StringComparison.OrdinalIgnoreCase) < 0))
                        {
                            // Need to inform the user that the error is they selected NOTHING
                            // but they requested a WEEKLY production without specifying which
                            // days within the production days appliy ...
                            row.SetColumnError(recurrenceRuleKeyColumn, PracticeSchemaStrings.ScheduleItemSeries_MustSelectAtLeastOneDay(this.DataService.LanguageProvider.Language));
                        }

                        # region Evaluate the recurrence rule validity on its own.
                        try
                        {
                            ProjectRecurrence lhRecurrence = new ProjectRecurrence();
                            // Assigning Value parses the rule. Any exception from parsing is
                            // turned into an invalid-rule column error rather than escaping
                            // validation.
                            lhRecurrence.Value = recurrenceRule;
                        }
                        catch
                        {
                            // Need to inform the user that the rule is invalid ...
                            row.SetColumnError(recurrenceRuleKeyColumn, PracticeSchemaStrings.ScheduleItemSeries_InvalidRecurrenceRule(this.DataService.LanguageProvider.Language));
                        }
                        #endregion
                    }
                }
            }

            // This always returns true. Problems are reported as column errors instead, and those
            // still make row.HasErrors true, which suppresses the later expiration checks.
            return true;
        }

        /// <summary>
        /// Validates the recurrence expiration date.
        /// </summary>
        /// <param name="row">
        /// The row.
        /// </param>
        /// <returns>
        /// Returns true if no errors are encountered; otherwise, returns false.
        /// </returns>
        private bool ValidateExpirationDate(DataRow row)
        {
            // This is skipped once any earlier error is on the row, so only the first failing rule
            // reports.
            if (!row.HasErrors)
            {
                if ((row.RowState == DataRowState.Added) || (row.RowState == DataRowState.Modified))
                {
                    RecurrenceExpirationMethod recurrenceExpirationMethodKey = row.Field<RecurrenceExpirationMethod>(ScheduleItemSeriesEntity.RecurrenceExpirationMethodKey);
                    DateTime? expirationDate = row.Field<DateTime?>(ScheduleItemSeriesEntity.ExpirationDateUtc);

                    // Under the UseDate method, a series must carry an expiration date, or it
                    // would have no end point.
                    if ((recurrenceExpirationMethodKey.Equals(RecurrenceExpirationMethod.EndByDate)) && (expirationDate == null))
                    {
                        row.RowError = PracticeSchemaStrings.ScheduleItemSeries_SeriesMustHaveExpirationDate(this.DataService.LanguageProvider.Language);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Validates the recurrence expiration occurrences.
        /// </summary>
        /// <param name="row">
        /// The row.
        /// </param>
        /// <returns>
        /// Returns true if no errors are encountered; otherwise, returns false.
        /// </returns>
        private bool ValidateExpirationOccurrences(DataRow row)
        {
            if (!row.HasErrors)
            {
                if ((row.RowState == DataRowState.Added) || (row.RowState == DataRowState.Modified))
                {
                    RecurrenceExpirationMethod recurrenceExpirationMethodKey = row.Field<RecurrenceExpirationMethod>(ScheduleItemSeriesEntity.RecurrenceExpirationMethodKey);
                    int expirationOccurrences = row.Field<int>(ScheduleItemSeriesEntity.ExpirationOccurrences);

                    // Zero or negative occurrences are rejected here because GetExpirationDate
                    // treats 0 as never expiring.
                    if ((recurrenceExpirationMethodKey.Equals(RecurrenceExpirationMethod.EndAfterCount)) && (expirationOccurrences <= 0))
                    {
                        row.RowError = PracticeSchemaStrings.ScheduleItemSeries_SeriesMustHaveExpirationOccurrences(this.DataService.LanguageProvider.Language);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Validates that a no-expiration/no-generation isn't a possibility.
        /// </summary>
        /// <param name="row">
        /// The row.
        /// </param>
        /// <returns>
        /// Returns true if no errors are encountered; otherwise, returns false.
        /// </returns>
        private bool ValidateRecurrrenceExpirationMethod(DataRow row)
        {
            if (!row.HasErrors)
            {
                if ((row.RowState == DataRowState.Added) || (row.RowState == DataRowState.Modified))
                {
                    RecurrenceExpirationMethod recurrenceExpirationMethodKey = row.Field<RecurrenceExpirationMethod>(ScheduleItemSeriesEntity.RecurrenceExpirationMethodKey);
                    RecurrenceGenerationMethod recurrenceGenerationMethodKey = row.Field<RecurrenceGenerationMethod>(ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey);

                    // A series with no expiration that generates by date would have no end, so the
                    // combination is rejected.
                    if ((recurrenceExpirationMethodKey.Equals(RecurrenceExpirationMethod.NoEndDate)) && (recurrenceGenerationMethodKey.Equals(RecurrenceGenerationMethod.GenerateDate)))
                    {
                        row.RowError = PracticeSchemaStrings.ScheduleItemSeries_SeriesNeedsExpiration(this.DataService.LanguageProvider.Language);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Validates that a series without a recurrence rule is generated just once.
        /// </summary>
        /// <param name="row">
        /// The row.
        /// </param>
        /// <returns>
        /// Returns true if no errors are encountered; otherwise, returns false.
        /// </returns>
        private bool ValidateRecurrenceRuleGenerationMethod(DataRow row)
        {
            if (!row.HasErrors)
            {
                if ((row.RowState == DataRowState.Added) || (row.RowState == DataRowState.Modified))
                {
                    string recurrenceRule = row.Field<string>(ScheduleItemSeriesEntity.RecurrenceRule);
                    RecurrenceGenerationMethod recurrenceGenerationMethodKey = row.Field<RecurrenceGenerationMethod>(ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey);

                    // A null or empty rule can only be used with GenerateJustOnce, because there
                    // is no recurrence to produce further dates.
                    if ((string.IsNullOrEmpty(recurrenceRule)) && (!recurrenceGenerationMethodKey.Equals(RecurrenceGenerationMethod.GenerateJustOnce)))
                    {
                        CultureInfo culture = this.DataService.LanguageProvider.Language;
                        GlossaryTerms glossaryTerms = this.DataService.GetGlossaryTerms();
                        row.RowError = StringFormatter.Format(PracticeSchemaStrings.ScheduleItemSeries_Error(culture), new[] { glossaryTerms.GetGlossaryTerm(CustomTerm.ScheduleItems).Plural, EnumerationExtensions.GetDescription(culture, RecurrenceGenerationMethod.GenerateJustOnce) });
                        return false;
                    }
                }
            }

            return true;
        }

        #endregion // Private Methods

        #region Private Instance Data

        private static KeyColumnDescriptor _recurrenceMethodKeyColumnDescriptor;
        private static StringColumnDescriptor _recurrenceRuleColumnDescriptor;
        private static BooleanColumnDescriptor _generationDateBasedOnFiscalYearEndColumnDescriptor;
        private static BooleanColumnDescriptor _generationDateMustOccurOnWeekdaysColumnDescriptor;
        private static KeyColumnDescriptor _recurrenceExpirationMethodKeyColumnDescriptor;
        private static KeyColumnDescriptor _recurrenceGenerationMethodKeyColumnDescriptor;
        private static DateTimeColumnDescriptor _expirationDateColumnDescriptor;
        private static IntegerColumnDescriptor _generationMonthColumnDescriptor;
        private static IntegerColumnDescriptor _generationDayColumnDescriptor;
        private static BooleanColumnDescriptor _generateDescriptionsFromProjectColumnDescriptor;
        private static BooleanColumnDescriptor _generateEngagementFromProjectColumnDescriptor;
        private static BooleanColumnDescriptor _generateGroupingsFromProjectColumnDescriptor;
        private static BooleanColumnDescriptor _generateAssignedFromProjectColumnDescriptor;
        private static BooleanColumnDescriptor _generateNotesFromProjectColumnDescriptor;
        private static BooleanColumnDescriptor _generateTasksFromProjectColumnDescriptor;
        private static BooleanColumnDescriptor _generateCustomValuesFromProjectColumnDescriptor;
        private static BooleanColumnDescriptor _generateLinksFromProjectColumnDescriptor;
        private static KeyColumnDescriptor _budgetGenerationKeyColumnDescriptor;
        private static DecimalColumnDescriptor _generateBudgetedHoursFactorColumnDescriptor;
        private static DecimalColumnDescriptor _generateBudgetedAmountFactorColumnDescriptor;
        private static IntegerColumnDescriptor _targetStartMonthColumnDescriptor;
        private static IntegerColumnDescriptor _targetStartDayColumnDescriptor;
        private static KeyColumnDescriptor _startTargetDateMethodKeyColumnDescriptor;
        private static IntegerColumnDescriptor _targetCompleteMonthColumnDescriptor;
        private static IntegerColumnDescriptor _targetCompleteDayColumnDescriptor;
        private static KeyColumnDescriptor _completeTargetDateMethodKeyColumnDescriptor;
        private static BooleanColumnDescriptor _generateCalendarEntriesFromProjectColumnDescriptor;
        private static BooleanColumnDescriptor _generateDescriptionsFromTaskColumnDescriptor;
        private static BooleanColumnDescriptor _generateAssignedFromTaskColumnDescriptor;
        private static BooleanColumnDescriptor _generateCalendarEntriesFromTaskColumnDescriptor;
        private static BooleanColumnDescriptor _generateNotesFromTaskColumnDescriptor;
        private static BooleanColumnDescriptor _generateLinksFromTaskColumnDescriptor;
        private static BooleanColumnDescriptor _generateCustomValuesFromTaskColumnDescriptor;
        private static ColumnDescriptorCollection _columnDescriptors;
        private static IEnumerable<DataColumn> _regenerateDataColumns;

        #endregion // Private Instance Data
    }
}
