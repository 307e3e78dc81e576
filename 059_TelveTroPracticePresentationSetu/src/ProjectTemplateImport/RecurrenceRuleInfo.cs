/*
 * Turns the recurrence rule stored on a project template definition row into two display strings:
 * a localized name of the recurrence type and a detail text. The constructor copies the row's rule
 * text and fiscal-year-end flag into a ProjectRecurrence and assigns it a set of localized format
 * delegates. Both properties are recomputed on every read. Periodic rules are rendered from their
 * month and day lists by CreatePeriodicText, and every other type uses the trimmed Description of
 * the ProjectRecurrence.
 */
using System;
using System.Linq;
using TelveTro.Common;
using TelveTro.Practice.Presentation.Setup.ProjectTemplateImport;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{   
    internal class RecurrenceRuleInfo
    {
        private readonly ProjectTemplateImportDataSet.Project_Template_DefinitionRow _projectTemplateDefinitionRow;
        /// <summary>
        /// This is filled only in Initialize, from the row passed to the constructor.
        /// </summary>
        private readonly ProjectRecurrence _projectRecurrence = new ProjectRecurrence();

        public RecurrenceRuleInfo(ProjectTemplateImportDataSet.Project_Template_DefinitionRow projectTemplateDefinitionRow)
        {
            _projectTemplateDefinitionRow = projectTemplateDefinitionRow;
            Initialize();
        }

        public string TypeDescription
        {
            get { return CreateTypeDescription(); }
        }

        public string DetailDescription
        {
            get { return CreateDetailDescription(); }
        }

        private void Initialize()
        {
            _projectRecurrence.Value = _projectTemplateDefinitionRow.recurrence_rule;
            _projectRecurrence.BasedOnFiscalYearEnd = _projectTemplateDefinitionRow.due_date_based_on_fiscal_year_end;
            InitializeFormatProperties(_projectRecurrence);
        }

        /// <summary>
        /// The method is public and static so that any ProjectRecurrence can get the same
        /// formatting. Each delegate picks its resource text under the UI culture, pluralized by
        /// interval where Pluralizer is used. It formats numbers with the current culture rather
        /// than the UI culture. It then fills the template through a new RecurrenceFormatProvider,
        /// which string.Format consults for each argument.
        /// </summary>
        public static void InitializeFormatProperties(ProjectRecurrence projectRecurrence)
        {
            // Example: an interval of 2 makes Pluralizer choose the RecurrenceRuleInfo_DailyFormat
            // variant for 2, and the template's first placeholder receives the formatted 2.
            projectRecurrence.DailyFormat =
                interval => string.Format(new RecurrenceFormatProvider(Formatter.CurrentUICulture),
                          Pluralizer.Pluralize(SetupStrings.ResourceManager, interval, "RecurrenceRuleInfo_DailyFormat",
                                               Formatter.CurrentUICulture),
                          Formatter.FormatInteger(interval, Formatter.CurrentCulture, true));

            projectRecurrence.WeeklyFormat1 =
                interval => string.Format(new RecurrenceFormatProvider(Formatter.CurrentUICulture),
                          Pluralizer.Pluralize(SetupStrings.ResourceManager, interval, "RecurrenceRuleInfo_WeeklyFormat1",
                                               Formatter.CurrentUICulture),
                          Formatter.FormatInteger(interval, Formatter.CurrentCulture, true));

            projectRecurrence.WeeklyFormat2 =
                (interval, days) => string.Format(new RecurrenceFormatProvider(Formatter.CurrentUICulture),
                                   Pluralizer.Pluralize(SetupStrings.ResourceManager, interval,
                                                        "RecurrenceRuleInfo_WeeklyFormat2",
                                                        Formatter.CurrentUICulture),
                                   Formatter.FormatInteger(interval, Formatter.CurrentCulture, true), days);

            // The semi-monthly texts take no arguments and are returned straight from the
            // resources.
            projectRecurrence.SemiMonthlyFormat1 = () => SetupStrings.RecurrenceRuleInfo_SemiMonthlyFormat1;
            projectRecurrence.SemiMonthlyFormat2 = () => SetupStrings.RecurrenceRuleInfo_SemiMonthlyFormat2;

            // Only the interval drives the plural choice. dayOfMonth is formatted with false as
            // the last FormatInteger argument while interval uses true, and the template receives
            // them as placeholders 0 and 1.
            projectRecurrence.MonthlyFormat1 =
                (dayOfMonth, interval) => string.Format(new RecurrenceFormatProvider(Formatter.CurrentUICulture),
                                              Pluralizer.Pluralize(SetupStrings.ResourceManager, interval,
                                                                   "RecurrenceRuleInfo_MonthlyFormat1",
                                                                   Formatter.CurrentUICulture),
                                              Formatter.FormatInteger(dayOfMonth, Formatter.CurrentCulture, false),
                                              Formatter.FormatInteger(interval, Formatter.CurrentCulture, true));

            // weekInterval and dayOfWeek are passed unformatted, so their text comes from the
            // RecurrenceFormatProvider or from their own ToString.
            projectRecurrence.MonthlyFormat2 =
                (weekInterval, dayOfWeek, interval) =>
                string.Format(new RecurrenceFormatProvider(Formatter.CurrentUICulture),
                              Pluralizer.Pluralize(SetupStrings.ResourceManager, interval,
                                                   "RecurrenceRuleInfo_MonthlyFormat2",
                                                   Formatter.CurrentUICulture), weekInterval, dayOfWeek,
                              Formatter.FormatInteger(interval, Formatter.CurrentCulture, true));

            // The quarterly and yearly templates are fixed resource strings with no plural choice,
            // even where an interval-like place value is passed.
            projectRecurrence.QuarterlyFormat1 =
                (dayOfMonth, quarterlyPlace) =>
                string.Format(new RecurrenceFormatProvider(Formatter.CurrentUICulture),
                              SetupStrings.RecurrenceRuleInfo_QuarterlyFormat1,
                              Formatter.FormatInteger(dayOfMonth, Formatter.CurrentCulture, false),
                              quarterlyPlace);

            projectRecurrence.QuarterlyFormat2 =
                (monthlyPlace, daysOfWeek, quarterlyPlace) => string.Format(
                    new RecurrenceFormatProvider(Formatter.CurrentUICulture),
                    SetupStrings.RecurrenceRuleInfo_QuarterlyFormat2, monthlyPlace, daysOfWeek, quarterlyPlace);

            projectRecurrence.QuarterlyFormat3 =
                (dayOfMonth, quarterlyPlace) =>
                string.Format(new RecurrenceFormatProvider(Formatter.CurrentUICulture),
                              SetupStrings.RecurrenceRuleInfo_QuarterlyFormat3,
                              Formatter.FormatInteger(dayOfMonth, Formatter.CurrentCulture, false),
                              quarterlyPlace);

            projectRecurrence.QuarterlyFormat4 =
                (monthlyPlace, daysOfWeek, quarterlyPlace) => string.Format(
                    new RecurrenceFormatProvider(Formatter.CurrentUICulture),
                    SetupStrings.RecurrenceRuleInfo_QuarterlyFormat4, monthlyPlace, daysOfWeek, quarterlyPlace);

            projectRecurrence.YearlyFormat1 =
                (monthOfYear, dayOfMonth) =>
                string.Format(new RecurrenceFormatProvider(Formatter.CurrentUICulture),
                              SetupStrings.RecurrenceRuleInfo_YearlyFormat1, monthOfYear,
                              Formatter.FormatInteger(dayOfMonth, Formatter.CurrentCulture, false));

            projectRecurrence.YearlyFormat2 =
                (monthOfYear, day) =>
                string.Format(new RecurrenceFormatProvider(Formatter.CurrentUICulture),
                              SetupStrings.RecurrenceRuleInfo_YearlyFormat2, monthOfYear,
                              Formatter.FormatInteger(day, Formatter.CurrentCulture, false));

            projectRecurrence.YearlyFormat3 =
                (monthlyPlace, daysOfWeek, yearlyPlace) =>
                string.Format(new RecurrenceFormatProvider(Formatter.CurrentUICulture),
                              SetupStrings.RecurrenceRuleInfo_YearlyFormat3, monthlyPlace, daysOfWeek, yearlyPlace);

            projectRecurrence.YearlyFormat4 =
                (monthlyPlace, daysOfWeek, monthOfYear) =>
                string.Format(new RecurrenceFormatProvider(Formatter.CurrentUICulture),
                              SetupStrings.RecurrenceRuleInfo_YearlyFormat4, monthlyPlace, daysOfWeek, monthOfYear);
        }

        /// <summary>
        /// The type name is the enum description of RecurrenceType under the UI culture.
        /// </summary>
        private string CreateTypeDescription()
        {
            return EnumerationExtensions.GetEnumDescription(Formatter.CurrentUICulture, _projectRecurrence.RecurrenceType);
        }

        private string CreateDetailDescription()
        {
            // Periodic rules get the month-day text. For every other type, the Description
            // produced by ProjectRecurrence is trimmed of surrounding whitespace.
            return _projectRecurrence.RecurrenceType == RecurrenceType.Periodic ? CreatePeriodicText() : _projectRecurrence.Description.Trim();
        }

        private static string GetMonthDayText(EWSoftware.PDI.Recurrence recurrence,
                                              RecurrenceFormatProvider recurrenceFormatProvider)
        {
            // Only the first month and the first month day are used; a rule missing either of them
            // yields an empty string.
            if (recurrence.ByMonth.Count == 0 || recurrence.ByMonthDay.Count == 0)
            {
                return string.Empty;
            }

            var month = recurrence.ByMonth[0];
            var day = recurrence.ByMonthDay[0];

            // In iCalendar rules, a month day of -1 counts back from the end of the month, and it
            // is shown here as 31. Example: ByMonth [2] and ByMonthDay [-1] give month 2 as a
            // MonthOfYear with day 31.
            if (day == -1)
            {
                day = 31;
            }

            return string.Format(recurrenceFormatProvider, "{0} {1}", (MonthOfYear) month,
                                 Formatter.FormatInteger(day, Formatter.CurrentCulture, false));
        }

        private string CreatePeriodicText()
        {
            // With no recurrences, nothing is shown, not even the fiscal-year-end wording.
            if (_projectRecurrence.Recurrences.Length == 0)
            {
                return string.Empty;
            }

            var recurrenceFormatProvider = new RecurrenceFormatProvider(Formatter.CurrentUICulture);

            // With a fiscal-year-end basis, the month-day texts are wrapped in a resource
            // template; otherwise "{0}" passes them through unchanged.
            var formatString = _projectRecurrence.BasedOnFiscalYearEnd ? SetupStrings.RecurrenceRuleInfo_ShortPeriodicRecurrenceTextBasedOnFiscalYearEnd : "{0}";

            // The whole sequence of month-day texts is the single argument and is formatted
            // through the same provider that each item used.
            return string.Format(recurrenceFormatProvider, formatString, _projectRecurrence.Recurrences
                                                                                 .Select(recurrence =>
                                                                                         GetMonthDayText(recurrence,
                                                                                                         recurrenceFormatProvider)));
        }
    }
}
