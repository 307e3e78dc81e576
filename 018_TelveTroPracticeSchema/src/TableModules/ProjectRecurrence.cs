/*
 * Keeps a project's recurrence both as a text value and as a parsed array of PDI Recurrence rules,
 * and keeps the two in step. The Set...Recurrence methods build rules, store the matching
 * RecurrenceType and call SetValue. SetValue writes a type line followed by one RRULE line per
 * rule into Value and raises ValueChanged. Assigning Value goes the other way through
 * SetRecurrence, which also shifts months by ClientFyeOffset. FirstInstance and
 * NextInstanceBetween turn the parsed rules into the next due date, optionally moved off a
 * weekend, and Description renders text through format delegates supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using TelveTro.Common;
using TelveTro.PracticeSchema.Enumerations;
using EWSoftware.PDI;
using Microsoft.VisualBasic;
using DateInterval = Microsoft.VisualBasic.DateInterval;

namespace TelveTro.PracticeSchema.TableModules
{
    public class ProjectRecurrence
    {
        /// <summary>
        /// Prefix of the line that names the RecurrenceType; SetValue writes it first, and
        /// SetRecurrence requires it in any non-empty Value.
        /// </summary>
        public const string RecurrenceTypeToken = "X-VALDARA-RECURRENCETYPE:";
        /// <summary>
        /// Prefix of each rule line; the text after it is handed to the Recurrence constructor when
        /// parsing.
        /// </summary>
        public const string RecurrenceRuleToken = "RRULE:";

        /// <summary>
        /// Every format delegate starts as a function returning an empty string, so the typed
        /// descriptions are empty until a caller assigns them, and text by default comes only from
        /// paths that call Recurrence.ToDescription, such as Custom rules. BasedOnFiscalYearEnd
        /// starts true, which selects the fiscal-year variants of the quarterly and yearly formats.
        /// </summary>
        public ProjectRecurrence()
        {
            BasedOnFiscalYearEnd = true;
            DailyFormat = _ => string.Empty;
            NoneFormat = () => string.Empty;
            YearlyFormatUndefinedFrequency = () => string.Empty;
            QuarterlyFormat1 = (_, __) => string.Empty;
            QuarterlyFormat2 = (_, __, ___) => string.Empty;
            QuarterlyFormat3 = (_, __) => string.Empty;
            QuarterlyFormat4 = (_, __, ___) => string.Empty;
            WeeklyFormat1 = _ => string.Empty;
            WeeklyFormat2 = (_, __) => string.Empty;
            SemiMonthlyFormat1 = () => string.Empty;
            SemiMonthlyFormat2 = () => string.Empty;
            MonthlyFormat1 = (_, __) => string.Empty;
            MonthlyFormat2 = (_, __, ___) => string.Empty;
            YearlyFormat1 = (_, __) => string.Empty;
            YearlyFormat2 = (_, __) => string.Empty;
            YearlyFormat3 = (_, __, ___) => string.Empty;
            YearlyFormat4 = (_, __, ___) => string.Empty;
        }

        /// <summary>
        /// Before Value is first assigned, the type reads Custom with no rules. The first
        /// assignment of any string, even an empty one, differs from the initial null _value and so
        /// triggers parsing.
        /// </summary>
        private RecurrenceType _recurrenceType = RecurrenceType.Custom;
        /// <summary>
        /// Replaced as a whole by each setter and by parsing; SetValue writes the rules in this
        /// order.
        /// </summary>
        private Recurrence[] _recurrences = new Recurrence[0];
        /// <summary>
        /// Format delegates used by Description; each receives the pieces that the matching
        /// Get...Description method pulls out of a rule, e.g. WeeklyFormat2 gets the interval plus
        /// one single-day DaysOfWeek per ByDay entry.
        /// </summary>
        public Func<string> NoneFormat { get; set; }
        public Func<int, string> DailyFormat { get; set; }
        public Func<int, string> WeeklyFormat1 { get; set; }
        public Func<int, IEnumerable<DaysOfWeek>, string> WeeklyFormat2 { get; set; }
        public Func<string> SemiMonthlyFormat1 { get; set; }
        public Func<string> SemiMonthlyFormat2 { get; set; }
        public Func<int, int, string> MonthlyFormat1 { get; set; }
        public Func<MonthlyPlace, DaysOfWeek, int, string> MonthlyFormat2 { get; set; }
        public Func<YearlyPlace, int, string> YearlyFormat1 { get; set; }
        public Func<MonthOfYear, int, string> YearlyFormat2 { get; set; }
        public Func<MonthlyPlace, DaysOfWeek, YearlyPlace, string> YearlyFormat3 { get; set; }
        public Func<MonthlyPlace, DaysOfWeek, MonthOfYear, string> YearlyFormat4 { get; set; }
        public Func<string> YearlyFormatUndefinedFrequency { get; set; }

        /// <summary>
        /// QuarterlyFormat1 and QuarterlyFormat2 are used when BasedOnFiscalYearEnd is false,
        /// QuarterlyFormat3 and QuarterlyFormat4 when it is true; each pair takes the same
        /// arguments.
        /// </summary>
        public Func<int, QuarterlyPlace, string> QuarterlyFormat1 { get; set; }
        public Func<MonthlyPlace, DaysOfWeek, QuarterlyPlace, string> QuarterlyFormat2 { get; set; }

        public Func<int, QuarterlyPlace, string> QuarterlyFormat3 { get; set; }
        public Func<MonthlyPlace, DaysOfWeek, QuarterlyPlace, string> QuarterlyFormat4 { get; set; }

        public static ValueDescriptionEntry[] GetMonthNameValues(IFormatProvider formatProvider)
        {
            // Passes the culture's MonthNames array together with the bounds 1 and 12 to
            // BuildEntries.
            return ValueDescriptionEntry.BuildEntries(GetDateTimeFormatInfo(formatProvider).MonthNames, 1, 12);
        }

        public static string GetMonthNameDescription(int month, IFormatProvider formatProvider)
        {
            return GetDateTimeFormatInfo(formatProvider).GetMonthName(month);
        }

        public static ValueDescriptionEntry[] GetRecurrenceTypeValues(CultureInfo languageInfo, CultureInfo currentCulture)
        { 
            // Lists all nine RecurrenceType values in this fixed order.
            // GetAccruableRecurrenceTypeValues offers a four-member subset that includes
            // AccruableYearly, which this list lacks.
            return ValueDescriptionEntry.BuildEntries(CharacterCasing.Normal, languageInfo, currentCulture, false,
                                RecurrenceType.None, RecurrenceType.Daily, RecurrenceType.Weekly, 
                                RecurrenceType.SemiMonthly, RecurrenceType.Monthly, RecurrenceType.Quarterly,
                                RecurrenceType.Yearly, RecurrenceType.Periodic, RecurrenceType.Custom);
        }

        public static ValueDescriptionEntry[] GetAccruableRecurrenceTypeValues(CultureInfo languageInfo, CultureInfo currentCulture)
        {
            return ValueDescriptionEntry.BuildEntries(CharacterCasing.Normal, languageInfo, currentCulture, false,
                                RecurrenceType.None, RecurrenceType.Weekly, RecurrenceType.Monthly, RecurrenceType.AccruableYearly);
        }

        public static ValueDescriptionEntry[] GetMonthlyPlaceValues(CultureInfo language, IFormatProvider formatProvider)
        {
            return ValueDescriptionEntry.BuildEntries(typeof(MonthlyPlace), CharacterCasing.Lower, language, formatProvider, false);
        }

        public static ValueDescriptionEntry[] GetQuarterlyPlaceValues(CultureInfo language, IFormatProvider formatProvider)
        {
            return ValueDescriptionEntry.BuildEntries(typeof(QuarterlyPlace), CharacterCasing.Lower, language, formatProvider, false);
        }

        public static ValueDescriptionEntry[] GetYearlyPlaceValues(CultureInfo language, IFormatProvider formatProvider)
        {
            return ValueDescriptionEntry.BuildEntries(typeof(YearlyPlace), CharacterCasing.Lower, language, formatProvider, true);
        }

        public static ValueDescriptionEntry[] GetDaysOfWeekValues(CultureInfo language, IFormatProvider formatProvider)
        {
            // The three combined masks come first, then single days from Sunday to Saturday. Each
            // label comes from GetDaysOfWeekDescription, so the combined entries get localized
            // strings and the single days get the culture's day names.
            return new[]
                {
                    new ValueDescriptionEntry(DaysOfWeek.EveryDay, GetDaysOfWeekDescription(DaysOfWeek.EveryDay, language, formatProvider)),
                    new ValueDescriptionEntry(DaysOfWeek.Weekdays, GetDaysOfWeekDescription(DaysOfWeek.Weekdays, language, formatProvider)),
                    new ValueDescriptionEntry(DaysOfWeek.Weekends, GetDaysOfWeekDescription(DaysOfWeek.Weekends, language, formatProvider)),
                    new ValueDescriptionEntry(DaysOfWeek.Sunday, GetDaysOfWeekDescription(DaysOfWeek.Sunday, language, formatProvider)),
                    new ValueDescriptionEntry(DaysOfWeek.Monday, GetDaysOfWeekDescription(DaysOfWeek.Monday, language, formatProvider)),
                    new ValueDescriptionEntry(DaysOfWeek.Tuesday, GetDaysOfWeekDescription(DaysOfWeek.Tuesday, language, formatProvider)),
                    new ValueDescriptionEntry(DaysOfWeek.Wednesday, GetDaysOfWeekDescription(DaysOfWeek.Wednesday, language, formatProvider)),
                    new ValueDescriptionEntry(DaysOfWeek.Thursday, GetDaysOfWeekDescription(DaysOfWeek.Thursday, language, formatProvider)),
                    new ValueDescriptionEntry(DaysOfWeek.Friday, GetDaysOfWeekDescription(DaysOfWeek.Friday, language, formatProvider)),
                    new ValueDescriptionEntry(DaysOfWeek.Saturday, GetDaysOfWeekDescription(DaysOfWeek.Saturday, language, formatProvider))
                };
        }

        /// <summary>
        /// Tests run from the broadest mask to single days, and the first match wins, so a mask
        /// holding all bits of EveryDay returns the every-day text even if it also matches
        /// Weekdays. A mask of several single days that fills no combined mask names only the
        /// earliest day in Sunday-to-Saturday order, so Monday|Wednesday yields Monday's name. With
        /// no bit set, the none text is returned.
        /// </summary>
        public static string GetDaysOfWeekDescription(DaysOfWeek daysOfWeek, CultureInfo language, IFormatProvider formatProvider)
        {
            if ((daysOfWeek & DaysOfWeek.EveryDay) == DaysOfWeek.EveryDay)
            { 
                return PracticeSchemaStrings.ProjectRecurrence_DaysOfWeek_EveryDay(language);
            }
            if ((daysOfWeek & DaysOfWeek.Weekdays) == DaysOfWeek.Weekdays)
            {
                return PracticeSchemaStrings.ProjectRecurrence_DaysOfWeek_WeekDay(language);
            }
            if ((daysOfWeek & DaysOfWeek.Weekends) == DaysOfWeek.Weekends)
            {
                return PracticeSchemaStrings.ProjectRecurrence_DaysOfWeek_WeekendDay(language);
            }
            if ((daysOfWeek & DaysOfWeek.Sunday) != DaysOfWeek.None)
            {
                return GetDateTimeFormatInfo(formatProvider).GetDayName(System.DayOfWeek.Sunday);
            }
            if ((daysOfWeek & DaysOfWeek.Monday) != DaysOfWeek.None)
            {
                return GetDateTimeFormatInfo(formatProvider).GetDayName(System.DayOfWeek.Monday);
            }
            if ((daysOfWeek & DaysOfWeek.Tuesday) != DaysOfWeek.None)
            {
                return GetDateTimeFormatInfo(formatProvider).GetDayName(System.DayOfWeek.Tuesday);
            }
            if ((daysOfWeek & DaysOfWeek.Wednesday) != DaysOfWeek.None)
            {
                return GetDateTimeFormatInfo(formatProvider).GetDayName(System.DayOfWeek.Wednesday);
            }
            if ((daysOfWeek & DaysOfWeek.Thursday) != DaysOfWeek.None)
            {
                return GetDateTimeFormatInfo(formatProvider).GetDayName(System.DayOfWeek.Thursday);
            }
            if ((daysOfWeek & DaysOfWeek.Friday) != DaysOfWeek.None)
            {
                return GetDateTimeFormatInfo(formatProvider).GetDayName(System.DayOfWeek.Friday);
            }
            if ((daysOfWeek & DaysOfWeek.Saturday) != DaysOfWeek.None)
            {
                return GetDateTimeFormatInfo(formatProvider).GetDayName(System.DayOfWeek.Saturday);
            }
            return PracticeSchemaStrings.ProjectRecurrence_DayOfWeek_None(language);
        }

        private static DateTimeFormatInfo GetDateTimeFormatInfo(IFormatProvider provider)
        {
            // DateTimeFormatInfo.GetInstance falls back to the current culture's format info when
            // the provider is null or supplies none.
            return DateTimeFormatInfo.GetInstance(provider);
        }

        /// <summary>
        /// Adds one DayInstance per set day, in Sunday-to-Saturday order, all sharing the same
        /// instance number. Setters pass 0 for plain day lists and the MonthlyPlace value for
        /// nth-weekday quarterly rules; combined masks come out as their separate days.
        /// </summary>
        public static DayInstanceCollection ToDayInstanceCollection(int instance, DaysOfWeek daysOfWeek)
        {
            var dayInstanceCollection = new DayInstanceCollection();
            if ((daysOfWeek & DaysOfWeek.Sunday) != DaysOfWeek.None)
            {
                dayInstanceCollection.Add(instance, DateUtils.ToDayOfWeek(DaysOfWeek.Sunday));
            }
            if ((daysOfWeek & DaysOfWeek.Monday) != DaysOfWeek.None)
            {
                dayInstanceCollection.Add(instance, DateUtils.ToDayOfWeek(DaysOfWeek.Monday));
            }
            if ((daysOfWeek & DaysOfWeek.Tuesday) != DaysOfWeek.None)
            {
                dayInstanceCollection.Add(instance, DateUtils.ToDayOfWeek(DaysOfWeek.Tuesday));
            }
            if ((daysOfWeek & DaysOfWeek.Wednesday) != DaysOfWeek.None)
            {
                dayInstanceCollection.Add(instance, DateUtils.ToDayOfWeek(DaysOfWeek.Wednesday));
            }
            if ((daysOfWeek & DaysOfWeek.Thursday) != DaysOfWeek.None)
            {
                dayInstanceCollection.Add(instance, DateUtils.ToDayOfWeek(DaysOfWeek.Thursday));
            }
            if ((daysOfWeek & DaysOfWeek.Friday) != DaysOfWeek.None)
            {
                dayInstanceCollection.Add(instance, DateUtils.ToDayOfWeek(DaysOfWeek.Friday));
            }
            if ((daysOfWeek & DaysOfWeek.Saturday) != DaysOfWeek.None)
            {
                dayInstanceCollection.Add(instance, DateUtils.ToDayOfWeek(DaysOfWeek.Saturday));
            }

            return dayInstanceCollection;
        }

        /// <summary>
        /// Maps one System.DayOfWeek to its single flag; any value outside Sunday to Saturday maps
        /// to None.
        /// </summary>
        public static DaysOfWeek ToDaysOfWeek(DayOfWeek dayOfWeek)
        {
            switch (dayOfWeek)
            {
                case System.DayOfWeek.Sunday:
                    return DaysOfWeek.Sunday;
                case System.DayOfWeek.Monday:
                    return DaysOfWeek.Monday;
                case System.DayOfWeek.Tuesday:
                    return DaysOfWeek.Tuesday;
                case System.DayOfWeek.Wednesday:
                    return DaysOfWeek.Wednesday;
                case System.DayOfWeek.Thursday:
                    return DaysOfWeek.Thursday;
                case System.DayOfWeek.Friday:
                    return DaysOfWeek.Friday;
                case System.DayOfWeek.Saturday:
                    return DaysOfWeek.Saturday;
            }
            return DaysOfWeek.None;
        }

        /// <summary>
        /// ORs the flags of every DayInstance and ignores their instance numbers, so first Monday
        /// plus first Tuesday gives Monday|Tuesday; an empty collection gives None.
        /// </summary>
        public static DaysOfWeek ToDaysOfWeek(DayInstanceCollection dayInstanceCollection)
        {
            var daysOfWeek = DaysOfWeek.None;
            foreach (DayInstance dayInstance in dayInstanceCollection)
            {
                daysOfWeek |= ToDaysOfWeek(dayInstance.DayOfWeek);
            }
            return daysOfWeek;
        }

        /// <summary>
        /// The quarter place is the first month, and the same month of each later quarter is added,
        /// so a place whose integer value is 2 yields 2, 5, 8 and 11. ToQuarterlyPlace reverses
        /// this.
        /// </summary>
        public static UniqueIntegerCollection ToByMonthCollection(QuarterlyPlace quarterlyPlace)
        {
            checked
            {
                var collection = new UniqueIntegerCollection();
                var instance = (int) quarterlyPlace;
                collection.Add(instance);
                collection.Add(instance + 3);
                collection.Add(instance + 6);
                collection.Add(instance + 9);

                return collection;
            }
        }

        /// <summary>
        /// Accepts exactly four months that all share the same position inside their quarter,
        /// computed as (month - 1) % 3, and returns that position plus one. Months 2, 5, 8 and 11
        /// each give remainder 1, so the result is the place with value 2. Months shifted by
        /// ClientFyeOffset still match, because all four move by the same amount modulo 12: 1, 4,
        /// 7, 10 shifted by 2 become 3, 6, 9, 12 and give place 3.
        /// </summary>
        public static QuarterlyPlace ToQuarterlyPlace(UniqueIntegerCollection byMonth)
        {
            checked
            {
                if (byMonth.Count == 4)
                {
                    var first = -1;
                    foreach (int month in byMonth)
                    {
                        if (first == -1)
                        {
                            first = (month - 1)%3;
                        }
                        else
                        {
                            if ((month - 1)%3 != first)
                            {
                                throw new ArgumentException(message: "ByMonth did not match quarterly pattern");
                            }
                        }
                    }

                    return (QuarterlyPlace) (first + 1);
                }
                // Any count other than four also throws, so callers must check the count first or
                // expect ArgumentException.
                throw new ArgumentException(message: "ByMonth did not match quarterly pattern");
            }
        }

        public static DateTime GetNextWeekday(DateTime startDate)
        {
            // Rolls a Saturday forward two days and a Sunday (DayOfWeek value 0) one day, both
            // landing on Monday; a weekday comes back unchanged.
            while (startDate.DayOfWeek == DayOfWeek.Saturday || startDate.DayOfWeek == 0)
            {
                startDate = startDate.AddDays(1);
            }

            return startDate;
        }

        /// <summary>
        /// Stores one empty rule with type None, yet SetValue writes empty text for None. Once that
        /// text is parsed back through Value, the rule array is empty rather than one element long.
        /// </summary>
        public void ClearRecurrence()
        {
            var recurrence = new Recurrence();

            _recurrenceType = RecurrenceType.None;
            _recurrences = new[] {recurrence};

            SetValue();
        }

        /// <summary>
        /// One daily rule every interval days. FirstInstance ignores the interval for the first
        /// date, while NextInstanceBetween uses it through GetNextDailyDay.
        /// </summary>
        public void SetDailyRecurrence(int interval)
        {
            var recurrence = new Recurrence();

            recurrence.Frequency = RecurFrequency.Daily;
            recurrence.Interval = interval;

            _recurrenceType = RecurrenceType.Daily;
            _recurrences = new[] {recurrence};

            SetValue();
        }

        public void SetWeeklyRecurrence(int interval, DaysOfWeek daysOfWeek)
        {
            var recurrence = new Recurrence();

            recurrence.Frequency = RecurFrequency.Weekly;
            recurrence.Interval = interval;
            // Days are stored with instance 0, the form that ToDaysOfWeek and GetNextWeeklyDay
            // read back.
            recurrence.ByDay.AddRange(ToDayInstanceCollection(instance: 0, daysOfWeek: daysOfWeek));

            _recurrenceType = RecurrenceType.Weekly;
            _recurrences = new[] {recurrence};

            SetValue();
        }

        /// <summary>
        /// The given days become month days of one monthly rule, with no interval set and stored
        /// exactly as passed. GetSemiMonthlyDescription recognises only the ordered pairs 1,15 and
        /// 15,-1; anything else is described through Recurrence.ToDescription.
        /// </summary>
        public void SetSemiMonthlyRecurrence(int[] days)
        {
            var recurrence = new Recurrence();

            recurrence.Frequency = RecurFrequency.Monthly;
            foreach (var day in days)
            {
                recurrence.ByMonthDay.Add(day);
            }

            _recurrenceType = RecurrenceType.SemiMonthly;
            _recurrences = new[] {recurrence};

            SetValue();
        }

        public void SetMonthlyRecurrence(int day, int interval)
        {
            var recurrence = new Recurrence();

            recurrence.Frequency = RecurFrequency.Monthly;
            recurrence.Interval = interval;
            // Day 31 is stored as -1, the RRULE form for a month's last day, so shorter months
            // still produce an instance: day 31 with interval 2 becomes month day -1 every second
            // month. Descriptions turn -1 back into 31, and IsEndOfMonth reports it.
            if (day == 31)
            {
                day = -1;
            }
            recurrence.ByMonthDay.Add(day);

            _recurrenceType = RecurrenceType.Monthly;
            _recurrences = new[] {recurrence};

            SetValue();
        }

        /// <summary>
        /// The weekday set is stored without an ordinal, and the place goes into BySetPos, which
        /// picks one entry from each month's matching days. For example, place 1 with Monday|Friday
        /// takes whichever of the first Monday and first Friday comes earlier.
        /// </summary>
        public void SetMonthlyRecurrence(int place, DaysOfWeek daysOfWeek, int interval)
        {
            var recurrence = new Recurrence();

            recurrence.Frequency = RecurFrequency.Monthly;
            recurrence.Interval = interval;
            recurrence.ByDay.AddRange(ToDayInstanceCollection(instance: 0, daysOfWeek: daysOfWeek));
            recurrence.BySetPos.Add(place);

            _recurrenceType = RecurrenceType.Monthly;
            _recurrences = new[] {recurrence};

            SetValue();
        }

        /// <summary>
        /// The argument order differs from the overload it calls: this one takes month then day,
        /// and forwards them as day then month with type Yearly.
        /// </summary>
        public void SetYearlyRecurrence(int month, int day)
        {
            SetYearlyRecurrence(RecurrenceType.Yearly, day, month);
        }

        /// <summary>
        /// One yearly rule on a fixed month and day, with 31 stored as -1 for the month's last day.
        /// The caller's type is stored as given, so the same rule shape serves whichever type is
        /// passed in.
        /// </summary>
        public void SetYearlyRecurrence(RecurrenceType recurrenceType, int day, int month)
        {
            var recurrence = new Recurrence
                                 {
                                     Frequency = RecurFrequency.Yearly
                                 };

            if (day == 31)
            {
                day = -1;
            }

            recurrence.ByMonth.Add(month);
            recurrence.ByMonthDay.Add(day);

            _recurrenceType = recurrenceType;
            _recurrences = new[] {recurrence};

            SetValue();
        }

        public void SetYearlyRecurrence(MonthlyPlace monthlyPlace, DaysOfWeek daysOfWeek, int month)
        {
            SetYearlyRecurrence(RecurrenceType.Yearly, monthlyPlace, daysOfWeek, month);
        }

        /// <summary>
        /// The weekday set has no ordinal, and the MonthlyPlace value becomes the set position
        /// inside the chosen month, as in the weekday-place monthly overload.
        /// </summary>
        public void SetYearlyRecurrence(RecurrenceType recurrenceType, MonthlyPlace monthlyPlace, DaysOfWeek daysOfWeek, int month)
        {
            var recurrence = new Recurrence();

            recurrence.Frequency = RecurFrequency.Yearly;
            recurrence.ByMonth.Add(month);
            recurrence.ByDay.AddRange(ToDayInstanceCollection(instance: 0, daysOfWeek: daysOfWeek));
            recurrence.BySetPos.Add((int) monthlyPlace);

            _recurrenceType = recurrenceType;
            _recurrences = new[] {recurrence};

            SetValue();
        }

        /// <summary>
        /// A monthly-frequency rule limited to the four quarter months from ToByMonthCollection; 31
        /// becomes -1, so a quarter month ending on day 30 still counts. GetQuarterlyDescription
        /// tells this shape apart from the place form by its Monthly frequency.
        /// </summary>
        public void SetQuarterlyRecurrence(int day, QuarterlyPlace quarterlyPlace)
        {
            var recurrence = new Recurrence
                                 {
                                     Frequency = RecurFrequency.Monthly
                                 };

            if (day == 31)
            {
                day = -1;
            }

            recurrence.ByMonthDay.Add(day);
            recurrence.ByMonth.AddRange(ToByMonthCollection(quarterlyPlace));

            _recurrenceType = RecurrenceType.Quarterly;
            _recurrences = new[] {recurrence};

            SetValue();
        }

        /// <summary>
        /// Built on a yearly frequency over the four quarter months. With no weekdays, the place's
        /// integer value itself becomes the month day; otherwise every chosen weekday carries the
        /// place as its ordinal.
        /// </summary>
        public void SetQuarterlyRecurrence(MonthlyPlace monthlyPlace, DaysOfWeek daysOfWeek, QuarterlyPlace quarterlyPlace)
        {
            checked
            {
                var recurrence = new Recurrence();

                recurrence.Frequency = RecurFrequency.Yearly;
                if (daysOfWeek.Equals(DaysOfWeek.None))
                {
                    recurrence.ByMonthDay.Add((int) monthlyPlace);
                }
                else
                {
                    recurrence.ByDay.AddRange(ToDayInstanceCollection((int) monthlyPlace, daysOfWeek));
                }
                recurrence.ByMonth.AddRange(ToByMonthCollection(quarterlyPlace));
                // With several weekdays, each of the four months yields one candidate per weekday,
                // and the set positions keep one per month. With five weekdays and a first place,
                // the twenty candidates are sorted by date, and positions 1, 6, 11 and 16 take the
                // earliest of each month's group of five. For Last, dir is -1, and positions -1,
                // -6, -11 and -16 take the latest of each group, counting back from the year's
                // end.
                if (recurrence.ByDay.Count > 1)
                {
                    int dir;
                    if (monthlyPlace == MonthlyPlace.Last)
                    {
                        dir = -1;
                    }
                    else
                    {
                        dir = 1;
                    }

                    recurrence.BySetPos.Add(dir);
                    var nextPos = 1 + recurrence.ByDay.Count;
                    recurrence.BySetPos.Add(dir*nextPos);
                    nextPos += recurrence.ByDay.Count;
                    recurrence.BySetPos.Add(dir*nextPos);
                    nextPos += recurrence.ByDay.Count;
                    recurrence.BySetPos.Add(dir*nextPos);
                }

                _recurrenceType = RecurrenceType.Quarterly;
                _recurrences = new[] {recurrence};

                SetValue();
            }
        }

        /// <summary>
        /// Accepts only rule lines. The text is split on each newline character, and empty pieces,
        /// including those between a carriage return and a line feed, are skipped. Any other line
        /// without the RRULE: prefix throws ArgumentException, so a type line is rejected here.
        /// Text with no rule lines stores Custom with no rules, and a null string fails at Split.
        /// </summary>
        public void SetCustomRecurrence(string customRecurrence)
        {
            checked
            {
                var recurrences = new Recurrence[0];
                var recurrenceType = RecurrenceType.Custom;
                var lines = customRecurrence.Split(Environment.NewLine.ToCharArray());
                var index = 0;
                var tempRecurrences = new Recurrence[lines.Length];

                foreach (var line in lines)
                {
                    if (line.StartsWith(RecurrenceRuleToken, StringComparison.Ordinal))
                    {
                        var pos = RecurrenceRuleToken.Length;
                        var ruleDef = line.Substring(pos);
                        tempRecurrences[index] = new Recurrence(ruleDef);
                        index++;
                        continue;
                    }

                    if (line.Length > 0)
                    {
                        throw new ArgumentException(message: "Invalid custom recurrence string.");
                    }
                }

                // The temporary array was sized for every line, so only the filled slots are
                // copied into an array of exact length.
                recurrences = new Recurrence[index];
                for (var index2 = 0; index2 < index; index2++)
                {
                    recurrences[index2] = tempRecurrences[index2];
                }
                _recurrenceType = recurrenceType;
                _recurrences = recurrences;

                SetValue();
            }
        }

        /// <summary>
        /// Only a Periodic recurrence fills the table; any other type returns it with the Month and
        /// Day columns and no rows. Each rule with exactly one month and one month day becomes a
        /// row, with -1 shown as 31, and AcceptChanges leaves every row in the Unchanged state.
        /// </summary>
        public DataTable BuildPeriodicRecurrenceTable()
        {
            var table = InvariantCulture.NewDataTable("Periodic_Recurrences");

            var monthColumn = new DataColumn("Month", typeof(int));
            table.Columns.Add(monthColumn);
            var dayColumn = new DataColumn("Day", typeof(int));
            table.Columns.Add(dayColumn);

            if (_recurrenceType == RecurrenceType.Periodic)
            {
                foreach (var recurrence in _recurrences)
                {
                    if (recurrence.ByMonth.Count == 1 && recurrence.ByMonthDay.Count == 1)
                    {
                        var month = recurrence.ByMonth[0];
                        var day = recurrence.ByMonthDay[0];
                        if (day == -1)
                        {
                            day = 31;
                        }

                        var row = table.NewRow();
                        row[monthColumn] = month;
                        row[dayColumn] = day;
                        table.Rows.Add(row);
                    }
                }
                table.AcceptChanges();
            }
            return table;
        }

        /// <summary>
        /// Validates every row and commits only when the table ends with no errors. Earlier row
        /// errors and Month/Day column errors are cleared first, but errors on other columns stay
        /// and still block the commit. Month must be an int from 1 to 12 and day an int from 1 to
        /// 31, with 31 stored as -1. HasErrors covers the whole table, so after one row fails no
        /// later row is added, but checking goes on so each bad cell gets its own message. On
        /// failure, the current rules and Value stay as they were.
        /// </summary>
        public void SetPeriodicRecurrences(DataTable periodicRecurrences, CultureInfo language)
        {
            var index = 0;
            var recurrences = new Recurrence[periodicRecurrences.Rows.Count];
            var monthColumn = periodicRecurrences.Columns["Month"];
            var dayColumn = periodicRecurrences.Columns["Day"];

            foreach (var row in periodicRecurrences.GetErrors())
            {
                row.RowError = string.Empty;
                row.SetColumnError(monthColumn, string.Empty);
                row.SetColumnError(dayColumn, string.Empty);
            }
            foreach (DataRow row in periodicRecurrences.Rows)
            {
                var recurrence = new Recurrence();
                var month = 0;
                var day = 0;

                var monthValue = row[monthColumn];
                if (monthValue is int == false)
                {
                    row.SetColumnError(monthColumn, PracticeSchemaStrings.ProjectRecurrence_InvalidMonthError(language));
                }
                else
                {
                    month = (int) monthValue;
                    if (month < 1 || month > 12)
                    {
                        row.SetColumnError(monthColumn, PracticeSchemaStrings.ProjectRecurrence_InvalidMonthError(language));
                    }
                }

                var dayValue = row[dayColumn];
                if (dayValue is int == false)
                {
                    row.SetColumnError(dayColumn, PracticeSchemaStrings.ProjectRecurrence_InvalidDayError(language));
                }
                else
                {
                    day = (int) dayValue;
                    if (day < 1 || day > 31)
                    {
                        row.SetColumnError(dayColumn, PracticeSchemaStrings.ProjectRecurrence_InvalidDayError(language));
                    }
                    if (day == 31)
                    {
                        day = -1;
                    }
                }

                if (!periodicRecurrences.HasErrors)
                {
                    recurrence.Frequency = RecurFrequency.Yearly;
                    recurrence.ByMonth.Add(month);
                    recurrence.ByMonthDay.Add(day);
                    recurrences[index] = recurrence;
                    index++;
                }
            }

            if (!periodicRecurrences.HasErrors)
            {
                _recurrenceType = RecurrenceType.Periodic;
                _recurrences = recurrences;
                SetValue();
            }
        }

        public bool ResolveMustOccurOnWeekdays(bool mustOccurOnWeekdays)
        {
            // && binds tighter than ||, so this reads Requires || (flag && Allows). A rule whose
            // days are exactly Weekdays forces true; otherwise the caller's flag counts only when
            // the type allows weekday shifting.
            return RequiresMustOccurOnWeekdays || mustOccurOnWeekdays && AllowsMustOccurOnWeekdays;
        }

        /// <summary>
        /// Finds the first due date from startingDate on. Daily returns the starting date itself,
        /// marked UTC and moved past a weekend when asked, ignores the interval, and reports the
        /// same shifted date as the original. Weekly searches on a copy built from Value with its
        /// first rule's interval forced to 1. This keeps the first matching day from being pushed
        /// ahead by GetNextWeeklyDay's interval step and leaves this object's own rule unchanged.
        /// Other types search from startingDate to one year and ten days later.
        /// </summary>
        public void FirstInstance(DateTime startingDate, bool mustOccurOnWeekdays, out DateTime? nextDueDate, out DateTime? nextOriginalDueDate)
        {
            switch (RecurrenceType)
            {
                case RecurrenceType.Daily:
                    startingDate = DateTimeTools.ChangeKind(startingDate, DateTimeKind.Utc);
                    if (mustOccurOnWeekdays)
                    {
                        nextDueDate = GetNextWeekday(startingDate);
                    }
                    else
                    {
                        nextDueDate = startingDate;
                    }
                    nextOriginalDueDate = nextDueDate;
                    break;
                case RecurrenceType.Weekly:
                    var tempRecurrence = new ProjectRecurrence{Value = Value};
                    tempRecurrence.Recurrences[0].Interval = 1;
                    tempRecurrence.NextInstanceBetween(startingDate, startingDate.AddYears(1).AddDays(10), mustOccurOnWeekdays,
                                                       out nextDueDate, out nextOriginalDueDate);
                    break;
                default:
                    NextInstanceBetween(startingDate, startingDate.AddYears(1).AddDays(10), mustOccurOnWeekdays,
                                        out nextDueDate, out nextOriginalDueDate);
                    break;
            }
        }

        /// <summary>
        /// Takes the earliest qualifying date across all rules, or leaves both outputs null. Each
        /// rule's candidates come from GetNextWeeklyDay, GetNextDailyDay, GetNextAnniversary (for
        /// an AccruableYearly rule of Undefined frequency) or Recurrence.InstancesBetween. Each
        /// candidate is moved to Monday when weekday shifting is both requested and allowed. The
        /// first shifted candidate on or after startingDate that beats the best so far ends that
        /// rule's scan. nextOriginalDueDate keeps the unshifted date, so a Saturday candidate gives
        /// a Monday due date and a Saturday original, both marked UTC.
        /// </summary>
        public void NextInstanceBetween(DateTime startingDate, DateTime endingDate,
                                        bool mustOccurOnWeekdays,
                                        out DateTime? nextDueDate, out DateTime? nextOriginalDueDate)
        {
            nextDueDate = null;
            nextOriginalDueDate = null;

            var first = startingDate;
            var last = endingDate;
            // temp starts at MaxValue so that the first qualifying candidate always wins; a later
            // rule replaces it only with a strictly earlier date.
            var temp = DateTime.MaxValue;

            foreach (var recur in Recurrences)
            {
                DateTimeCollection nextInstances;

                switch (recur.Frequency)
                {
                    case RecurFrequency.Weekly:
                        nextInstances = GetNextWeeklyDay(first, last, recur);
                        break;
                    case RecurFrequency.Daily:
                        nextInstances = GetNextDailyDay(startingDate: first, endingDate: last, recurrence: recur);
                        break;
                    case RecurFrequency.Undefined:
                        if (_recurrenceType == RecurrenceType.AccruableYearly)
                        {
                            nextInstances = GetNextAnniversary(first, last);
                        }
                        else
                        {
                            nextInstances = recur.InstancesBetween(first, last);
                        }
                        break;
                    default:
                        nextInstances = recur.InstancesBetween(first, last);
                        break;
                }

                if (nextInstances.Count > 0)
                {
                    foreach (DateTime instance in nextInstances)
                    {
                        var tempInstance = instance;
                        var originalDueDate = instance;
                        if (mustOccurOnWeekdays && AllowsMustOccurOnWeekdays)
                        {
                            tempInstance = GetNextWeekday(tempInstance);
                        }
                        if (tempInstance >= startingDate && tempInstance < temp)
                        {
                            temp = tempInstance;
                            nextDueDate = DateTimeTools.ChangeKind(temp, DateTimeKind.Utc);
                            nextOriginalDueDate = DateTimeTools.ChangeKind(originalDueDate, DateTimeKind.Utc);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores AccruableYearly with one rule left at its default settings. When that rule's
        /// frequency is Undefined, due dates come from StaffAnniversary through GetNextAnniversary
        /// and the description comes from YearlyFormatUndefinedFrequency.
        /// </summary>
        public void SetAnniversaryRecurrence()
        {
            var recurrence = new Recurrence();

            _recurrenceType = RecurrenceType.AccruableYearly;
            _recurrences = new[] {recurrence};

            SetValue();
        }

        public RecurrenceType RecurrenceType
        {
            get { return _recurrenceType; }
        }

        /// <summary>
        /// Recurrence types to which the client fiscal year offset is applied.
        /// </summary>
        public bool AllowsClientFyeAdjustments
        {
            // Read while SetRecurrence parses rule lines, so it reflects the parsed type only when
            // the type line comes before the rules, as SetValue writes them.
            get
            {
                switch (_recurrenceType)
                {
                    case RecurrenceType.Quarterly:
                    case RecurrenceType.Yearly:
                    case RecurrenceType.Periodic:
                        return true;
                }
                return false;
            }
        }

        public bool AllowsMustOccurOnWeekdays
        {
            get
            {
                // Weekday shifting starts allowed for every type except None and Weekly. Any rule
                // that names days in ByDay, such as a monthly first-Monday rule, turns it off.
                var result = _recurrenceType != RecurrenceType.None && _recurrenceType != RecurrenceType.Weekly;

                foreach (var recurrence in Recurrences)
                {
                    if (recurrence.ByDay.Count > 0)
                    {
                        result = false;
                        break;
                    }
                }

                return result;
            }
        }

        public bool RequiresMustOccurOnWeekdays
        {
            get
            {
                // True when any rule's days, ORed together, equal exactly the Weekdays mask; a
                // different or larger mask does not count.
                foreach (var recurrence in Recurrences)
                {
                    if (ToDaysOfWeek(recurrence.ByDay) == DaysOfWeek.Weekdays)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Chooses between the fiscal (YearlyPlace) and plain (MonthOfYear) variants of the
        /// quarterly and yearly formats in Description; it has no effect on date calculation.
        /// </summary>
        public bool BasedOnFiscalYearEnd { get; set; }

        /// <summary>
        /// True when any rule holds -1 in ByMonthDay or BySetPos. The setters write -1 for day 31
        /// and for a Last place in the multi-weekday quarterly form.
        /// </summary>
        public bool IsEndOfMonth
        {
            get
            {
                var result = false;
                foreach (var recurrence in _recurrences)
                {
                    foreach (int day in recurrence.ByMonthDay)
                    {
                        if (day == -1)
                        {
                            result = true;
                            break;
                        }
                    }
                    foreach (int setPosition in recurrence.BySetPos)
                    {
                        if (setPosition == -1)
                        {
                            result = true;
                            break;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// The live array is returned, so a caller can change a rule in place, as FirstInstance
        /// does on its copy; such changes do not rewrite Value.
        /// </summary>
        public Recurrence[] Recurrences
        {
            get { return _recurrences; }
        }

        /// <summary>
        /// Raised by the Value setter after parsing and by SetValue when the generated text
        /// differs; a change to ClientFyeOffset does not raise it.
        /// </summary>
        public event EventHandler ValueChanged;

        private string _value;

        /// <summary>
        /// Null becomes empty text, and assigning the current text does nothing. Otherwise the text
        /// is stored and parsed by SetRecurrence, which can throw on a bad or missing type line,
        /// and then ValueChanged is raised.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                if (value != _value)
                {
                    _value = value;
                    SetRecurrence();
                    DoValueChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Builds one line per rule with the helper for the current type. Yearly, Periodic and
        /// AccruableYearly share the yearly helper, and Custom uses Recurrence.ToDescription. None
        /// always gives a single line from NoneFormat, and a periodic value holding three dates
        /// gives three lines.
        /// </summary>
        public string Description
        {
            get
            {
                var sb = new StringBuilder();
                var crlf = Environment.NewLine;
                switch (_recurrenceType)
                {
                    case RecurrenceType.None:
                        sb.Append(GetNoneDescription());
                        sb.Append(crlf);
                        break;
                    case RecurrenceType.Daily:
                        foreach (var recurrence in _recurrences)
                        {
                            sb.Append(GetDailyDescription(recurrence));
                            sb.Append(crlf);
                        }
                        break;
                    case RecurrenceType.Weekly:
                        foreach (var recurrence in _recurrences)
                        {
                            sb.Append(GetWeeklyDescription(recurrence));
                            sb.Append(crlf);
                        }
                        break;
                    case RecurrenceType.SemiMonthly:
                        foreach (var recurrence in _recurrences)
                        {
                            sb.Append(GetSemiMonthlyDescription(recurrence));
                            sb.Append(crlf);
                        }
                        break;
                    case RecurrenceType.Monthly:
                        foreach (var recurrence in _recurrences)
                        {
                            sb.Append(GetMonthlyDescription(recurrence));
                            sb.Append(crlf);
                        }
                        break;
                    case RecurrenceType.Quarterly:
                        foreach (var recurrence in _recurrences)
                        {
                            sb.Append(GetQuarterlyDescription(recurrence));
                            sb.Append(crlf);
                        }
                        break;
                    case RecurrenceType.Yearly:
                    case RecurrenceType.Periodic:
                    case RecurrenceType.AccruableYearly:
                        foreach (var recurrence in _recurrences)
                        {
                            sb.Append(GetYearlyDescription(recurrence));
                            sb.Append(crlf);
                        }
                        break;
                    case RecurrenceType.Custom:
                        foreach (var recurrence in _recurrences)
                        {
                            sb.Append(recurrence.ToDescription());
                            sb.Append(crlf);
                        }
                        break;
                }

                // A separator was appended after every line, so removing the final one leaves
                // separators only between lines.
                if (sb.Length > 0)
                {
                    sb.Remove(checked(sb.Length - crlf.Length), crlf.Length);
                }

                return sb.ToString();
            }
        }

        private int _clientFyeOffset;

        /// <summary>
        /// Changing the offset re-parses the stored text, so each adjustable rule's months shift by
        /// it. Value keeps the unshifted text, and ValueChanged is not raised.
        /// </summary>
        public int ClientFyeOffset
        {
            get { return _clientFyeOffset; }

            set
            {
                if (_clientFyeOffset != value)
                {
                    _clientFyeOffset = value;
                    SetRecurrence();
                }
            }
        }

        /// <summary>
        /// Base date for AccruableYearly due dates; while it is null, GetNextAnniversary yields
        /// nothing.
        /// </summary>
        public DateTime? StaffAnniversary { get; set; }

        /// <summary>
        /// Parses _value back into the type and rules; empty text means None with no rules. The
        /// value is split on each newline character: type lines set the type, rule lines are parsed
        /// by Recurrence, and other lines are ignored. A type name that Enum.Parse rejects throws
        /// ArgumentException wrapping the parse error. A non-empty value with no type line throws
        /// InvalidOperationException once every line has been read.
        /// </summary>
        private void SetRecurrence()
        {
            if (String.IsNullOrEmpty(_value))
            {
                _recurrenceType = RecurrenceType.None;
                _recurrences = new Recurrence[0];
                return;
            }

            var lines = _value.Split(Environment.NewLine.ToCharArray());
            var typeDefFound = false;
            var index = 0;
            var recurrences = new Recurrence[lines.Length];

            foreach (var line in lines)
            {
                if (line.StartsWith(RecurrenceTypeToken, StringComparison.Ordinal))
                {
                    var pos = RecurrenceTypeToken.Length;
                    var typeDef = line.Substring(pos);
                    try
                    {
                        _recurrenceType = (RecurrenceType) Enum.Parse(typeof (RecurrenceType), typeDef, ignoreCase: true);
                        typeDefFound = true;
                    }
                    catch (Exception ex)
                    {
                        throw new ArgumentException(message: "Invalid X-VALDARA-RECURRENCETYPE:", innerException: ex);
                    }
                    continue;
                }

                if (line.StartsWith(RecurrenceRuleToken, StringComparison.Ordinal))
                {
                    var pos = RecurrenceRuleToken.Length;
                    var ruleDef = line.Substring(pos);
                    var recurrence = new Recurrence(ruleDef);
                    // Months shift only when the offset is non-zero, the type allows fiscal
                    // adjustment and the rule has months. With offset 3, month 11 gives 14 % 12 =
                    // 2, and month 9 gives 12 % 12 = 0, which is mapped to 12.
                    if (_clientFyeOffset != 0 && AllowsClientFyeAdjustments && recurrence.ByMonth.Count > 0)
                    {
                        var results = new int[recurrence.ByMonth.Count];
                        var resultIndex = 0;
                        foreach (int monthOfYear in recurrence.ByMonth)
                        {
                            checked
                            {
                                var month = (monthOfYear + _clientFyeOffset)%12;
                                if (month == 0)
                                {
                                    month = 12;
                                }

                                // Quarterly rules keep all four shifted months in order; the other
                                // adjustable types write slot 0, matching the single month their
                                // setters store.
                                if (_recurrenceType == RecurrenceType.Quarterly)
                                {
                                    results[resultIndex++] = month;
                                }
                                else
                                {
                                    results[0] = month;
                                }
                            }
                        }
                        // The shifted months replace the originals only in the parsed rule; the
                        // text in _value is not rewritten.
                        recurrence.ByMonth.Clear();
                        recurrence.ByMonth.AddRange(results);
                    }

                    recurrences[index] = recurrence;
                    checked
                    {
                        index++;
                    }
                }
            }

            if (lines.Length == 0)
            {
                if (index <= 0)
                {
                    throw new InvalidOperationException(message: "Missing RRULE:");
                }
            }
            else
            {
                if (!typeDefFound)
                {
                    throw new InvalidOperationException(message: "Missing X-VALDARA-RECURRENCETYPE:");
                }
            }

            // The working array was sized for every line, so only the parsed rules are copied into
            // an array of exact length.
            _recurrences = new Recurrence[index];
            for (var index2 = 0; index2 <= checked(index - 1); index2++)
            {
                _recurrences[checked(index2)] = recurrences[checked(index2)];
            }
        }

        /// <summary>
        /// Serializes the current type and rules: the type line first, then one RRULE line per rule
        /// in each rule's string form, every line ending with Environment.NewLine. None gives empty
        /// text whatever rules are held. _value is set directly without re-parsing, so the rules
        /// built by the setter stay in place, and ValueChanged is raised only when the text
        /// actually changed.
        /// </summary>
        private void SetValue()
        {
            var sb = new StringBuilder();
            string result;

            if (RecurrenceType != RecurrenceType.None)
            {
                sb.Append(RecurrenceTypeToken);
                // The enum's name is written, which Enum.Parse in SetRecurrence reads back
                // case-insensitively.
                sb.Append(_recurrenceType);
                sb.Append(Environment.NewLine);
                foreach (var rule in _recurrences)
                {
                    sb.Append(RecurrenceRuleToken);
                    sb.Append(rule);
                    sb.Append(Environment.NewLine);
                }
            }

            result = sb.ToString();
            if (result != _value)
            {
                _value = result;
                DoValueChanged(EventArgs.Empty);
            }
        }

        private void DoValueChanged(EventArgs e)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null invocation.
            var valueChanged = ValueChanged;
            if (valueChanged != null)
            {
                valueChanged(this, e);
            }
        }

        private string GetNoneDescription()
        {
            return NoneFormat();
        }

        private string GetDailyDescription(Recurrence recurrence)
        {
            return DailyFormat(recurrence.Interval);
        }

        /// <summary>
        /// With days present, each ByDay entry is passed as its single-day flag in stored order;
        /// without days, only the interval is passed.
        /// </summary>
        private string GetWeeklyDescription(Recurrence recurrence)
        {
            if (recurrence.ByDay.Count > 0)
            {
                return WeeklyFormat2(recurrence.Interval, recurrence.ByDay.Cast<DayInstance>().Select(d => ToDaysOfWeek(d.DayOfWeek)));
            }
            return WeeklyFormat1(recurrence.Interval);
        }

        /// <summary>
        /// Only exactly two month days, in the order 1,15 or 15,-1, get the semi-monthly wording;
        /// any other shape falls back to Recurrence.ToDescription.
        /// </summary>
        private string GetSemiMonthlyDescription(Recurrence recurrence)
        {
            if (recurrence.ByMonthDay.Count == 2)
            {
                var day = recurrence.ByMonthDay[0];
                var day2 = recurrence.ByMonthDay[1];

                if (day == 1 && day2 == 15)
                {
                    return SemiMonthlyFormat1();
                }
                if (day == 15 && day2 == -1)
                {
                    return SemiMonthlyFormat2();
                }
            }
            return recurrence.ToDescription();
        }

        /// <summary>
        /// A single set position means the place-and-weekday form, with its integer cast straight
        /// to MonthlyPlace. Otherwise a single month day gives the day form, with -1 shown as 31;
        /// any other shape falls back to ToDescription.
        /// </summary>
        private string GetMonthlyDescription(Recurrence recurrence)
        {
            if (recurrence.BySetPos.Count == 1 )
            {
                var place = (MonthlyPlace) recurrence.BySetPos[0];
                var daysOfWeek = ToDaysOfWeek(recurrence.ByDay);
                var interval = recurrence.Interval;

                return MonthlyFormat2(place, daysOfWeek, interval);
            }
            if (recurrence.ByMonthDay.Count == 1)
            {
                var interval = recurrence.Interval;
                var day = recurrence.ByMonthDay[0];
                if (day == -1)
                {
                    day = 31;
                }
                return MonthlyFormat1(day, interval);
            }
            return recurrence.ToDescription();
        }

        /// <summary>
        /// Only four-month rules get quarterly wording, and ToQuarterlyPlace throws if those months
        /// do not share a quarter position, so Description can throw for such a rule. Weekday rules
        /// take the place from the first day's ordinal. A single month day under Monthly frequency
        /// is a day of the month. Under any other frequency it is the place written by the place
        /// overload with no weekdays, and it is described as EveryDay.
        /// </summary>
        private string GetQuarterlyDescription(Recurrence recurrence)
        {
            if (recurrence.ByMonth.Count == 4)
            {
                var quarterlyPlace = ToQuarterlyPlace(recurrence.ByMonth);
                if (recurrence.ByDay.Count > 0)
                {
                    var monthlyPlace = (MonthlyPlace) recurrence.ByDay[0].Instance;
                    var daysOfWeek = ToDaysOfWeek(recurrence.ByDay);

                    if (BasedOnFiscalYearEnd)
                    {
                        return QuarterlyFormat4(monthlyPlace, daysOfWeek, quarterlyPlace);
                    }
                    return QuarterlyFormat2(monthlyPlace, daysOfWeek, quarterlyPlace);
                }
                if (recurrence.ByMonthDay.Count == 1)
                {
                    var day = recurrence.ByMonthDay[0];
                    if (recurrence.Frequency == RecurFrequency.Monthly)
                    {
                        if (day == -1)
                        {
                            day = 31;
                        }
                        if (BasedOnFiscalYearEnd)
                        {
                            return QuarterlyFormat3(day, quarterlyPlace);
                        }
                        return QuarterlyFormat1(day, quarterlyPlace);
                    }
                    if (BasedOnFiscalYearEnd)
                    {
                        return QuarterlyFormat4((MonthlyPlace) day, DaysOfWeek.EveryDay, quarterlyPlace);
                    }
                    return QuarterlyFormat2((MonthlyPlace) day, DaysOfWeek.EveryDay, quarterlyPlace);
                }
            }
            return recurrence.ToDescription();
        }

        /// <summary>
        /// Undefined frequency, as left by SetAnniversaryRecurrence, gets its own text. Otherwise a
        /// one-month rule uses the set-position form or the month-day form, with -1 shown as 31.
        /// The month is cast to YearlyPlace for fiscal-year wording or to MonthOfYear otherwise.
        /// </summary>
        private string GetYearlyDescription(Recurrence recurrence)
        {
            if (recurrence.Frequency == RecurFrequency.Undefined)
            {
                return YearlyFormatUndefinedFrequency();
            }
            if (recurrence.ByMonth.Count == 1)
            {
                if (recurrence.BySetPos.Count == 1)
                {
                    var place = (MonthlyPlace) recurrence.BySetPos[0];
                    var daysOfWeek = ToDaysOfWeek(recurrence.ByDay);
                    var month = recurrence.ByMonth[0];

                    if (BasedOnFiscalYearEnd)
                    {
                        return YearlyFormat3(place, daysOfWeek, (YearlyPlace) month);
                    }
                    return YearlyFormat4(place, daysOfWeek, (MonthOfYear) month);
                }
                if (recurrence.ByMonthDay.Count == 1)
                {
                    var month = recurrence.ByMonth[0];
                    var day = recurrence.ByMonthDay[0];
                    if (day == -1)
                    {
                        day = 31;
                    }
                    if (BasedOnFiscalYearEnd)
                    {
                        return YearlyFormat1((YearlyPlace) month, day);
                    }
                    return YearlyFormat2((MonthOfYear) month, day);
                }
            }
            return recurrence.ToDescription();
        }

        /// <summary>
        /// Returns a single date, Interval - 1 days after the start: interval 1 gives the start
        /// itself, and interval 3 from a Monday gives Wednesday. Returns nothing when that date
        /// lands after endingDate.
        /// </summary>
        private static DateTimeCollection GetNextDailyDay(DateTime startingDate, DateTime endingDate, Recurrence recurrence)
        {
            var dateTimeCollection = new DateTimeCollection();
            var nextDate = startingDate.AddDays(checked(recurrence.Interval - 1));
            if (nextDate <= endingDate)
            {
                dateTimeCollection.Add(nextDate);
            }
            return dateTimeCollection;
        }

        /// <summary>
        /// Walks day by day from startingDate and keeps only the first day whose weekday is in the
        /// rule's set. If that weekday comes earlier in the Sunday-first week than the start's, the
        /// match lies in the next week, so for intervals above one it is pushed (Interval - 1)
        /// weeks on. From a Thursday with Monday and interval 2, the first Monday is 4 days away,
        /// and 7 more days make 11. A rule with no days, or a pushed date past endingDate, gives an
        /// empty collection.
        /// </summary>
        private static DateTimeCollection GetNextWeeklyDay(DateTime startingDate, DateTime endingDate, Recurrence recurrence)
        {
            var dateTimeCollection = new DateTimeCollection();

            var searchDays = ToDaysOfWeek(recurrence.ByDay);
            if (searchDays != DaysOfWeek.None)
            {                                                                                
                for (var date = startingDate; date <= endingDate; date = date.AddDays(1))
                {
                    checked
                    {
                        if ((ToDaysOfWeek(date.DayOfWeek) & searchDays) != DaysOfWeek.None)
                        {
                            if (startingDate.DayOfWeek.CompareTo(date.DayOfWeek) > 0 && recurrence.Interval > 1)
                            {
                                var interval = (recurrence.Interval - 1)*7;
                                date = date.AddDays(interval);
                            }
                            if (date > endingDate)
                            {
                                break;
                            }
                            dateTimeCollection.Add(date);
                            break;
                        }
                    }
                }
            } 
            return dateTimeCollection;
        }

        /// <summary>
        /// Finds StaffAnniversary's anniversary within the range. DateDiff by year counts
        /// calendar-year boundaries, so AddYears lands the anniversary in the start date's year,
        /// and one more year is added if that is before the start. An anniversary in March with a
        /// start in June gives March of the start's year, which is earlier, so March of the next
        /// year is returned if it is not after endingDate. A leap-day anniversary moves to the last
        /// day of February in other years, following DateTime.AddYears.
        /// </summary>
        private DateTimeCollection GetNextAnniversary(DateTime fyeStartingDate, DateTime endingDate)
        {
            var instances = new DateTimeCollection();
            if (StaffAnniversary != null)
            {
                checked
                {
                    var startDate = StaffAnniversary.Value;
                    var interval = (int)DateAndTime.DateDiff(DateInterval.Year, startDate, fyeStartingDate, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                    var nextAnniversary = startDate.AddYears(interval);
                    if (nextAnniversary < fyeStartingDate)
                    {
                        nextAnniversary = nextAnniversary.AddYears(1);
                    }
                    if (nextAnniversary >= fyeStartingDate && nextAnniversary <= endingDate)
                    {
                        instances.Add(nextAnniversary);
                    }
                }
            }
            return instances;
        }
    }
}
