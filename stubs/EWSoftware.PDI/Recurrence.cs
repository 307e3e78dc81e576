// Stand-in for the outside library EWSoftware.PDI (not served by any registry): written from this program's calls.
// An iCalendar (RFC 5545) recurrence rule: read from and written to its RRULE text, and expanded into dates.
// The callers set no start date, so the first date of a search is the rule's start: periods (years, months,
// weeks, days) are counted from the one that holds it, and its day, month and time stand in for missing parts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace EWSoftware.PDI
{
    public class Recurrence
    {
        private static readonly string[] DayCodes = { "SU", "MO", "TU", "WE", "TH", "FR", "SA" };
        private int _interval = 1;

        public Recurrence() { }

        /// <summary>Reads RRULE text without its "RRULE:" prefix, e.g. "FREQ=MONTHLY;INTERVAL=2;BYMONTHDAY=-1".</summary>
        public Recurrence(string recurrence)
        {
            foreach (string part in (recurrence ?? string.Empty).Split(';'))
            {
                if (part.Trim().Length == 0) continue;
                int eq = part.IndexOf('=');
                if (eq <= 0) throw new ArgumentException("Invalid recurrence rule part: " + part);
                string name = part.Substring(0, eq).Trim().ToUpperInvariant(), value = part.Substring(eq + 1).Trim();
                switch (name)
                {
                    case "FREQ":
                        RecurFrequency freq;
                        // Only yearly, monthly, weekly and daily frequencies exist in this stub,
                        // so FREQ=HOURLY, MINUTELY or SECONDLY fails to parse and throws here,
                        // while the library also supports those frequencies.
                        if (!Enum.TryParse(value, true, out freq) || freq == RecurFrequency.Undefined)
                            throw new ArgumentException("Unsupported recurrence frequency: " + value);
                        Frequency = freq;
                        break;
                    case "INTERVAL": Interval = ParseInt(value); break;
                    case "COUNT": MaximumOccurrences = ParseInt(value); break;
                    case "UNTIL": RecurUntil = ParseUntil(value); break;
                    case "WKST": WeekStart = ParseDay(value); break;
                    case "BYMONTH": ByMonth.AddRange(ParseList(value)); break;
                    case "BYMONTHDAY": ByMonthDay.AddRange(ParseList(value)); break;
                    case "BYSETPOS": BySetPos.AddRange(ParseList(value)); break;
                    case "BYDAY":
                        foreach (string day in value.Split(','))
                        {
                            string d = day.Trim();
                            if (d.Length < 2) throw new ArgumentException("Invalid BYDAY value: " + value);
                            ByDay.Add(d.Length > 2 ? ParseInt(d.Substring(0, d.Length - 2)) : 0, ParseDay(d.Substring(d.Length - 2)));
                        }
                        break;
                    // Parts this stub does not know throw here, including BYWEEKNO, BYYEARDAY,
                    // BYHOUR, BYMINUTE and BYSECOND, which the library reads.
                    default: throw new ArgumentException("Unsupported recurrence rule part: " + part);
                }
            }
        }

        public RecurFrequency Frequency { get; set; }

        public int Interval
        {
            get { return _interval; }
            set { _interval = value < 1 ? 1 : value; }
        }

        public UniqueIntegerCollection ByMonth { get; } = new UniqueIntegerCollection();
        public UniqueIntegerCollection ByMonthDay { get; } = new UniqueIntegerCollection();
        public UniqueIntegerCollection BySetPos { get; } = new UniqueIntegerCollection();
        public DayInstanceCollection ByDay { get; } = new DayInstanceCollection();

        // Read from and written back to RRULE text only (COUNT, UNTIL, WKST).
        private int MaximumOccurrences { get; set; }
        private DateTime? RecurUntil { get; set; }
        private DayOfWeek WeekStart { get; set; } = DayOfWeek.Monday;

        /// <summary>The rule as RRULE text without the "RRULE:" prefix; empty for a rule with no frequency.</summary>
        public override string ToString()
        {
            if (Frequency == RecurFrequency.Undefined) return string.Empty;
            var sb = new StringBuilder("FREQ=" + Frequency.ToString().ToUpperInvariant());
            if (Interval != 1) sb.Append(";INTERVAL=").Append(Interval.ToString(CultureInfo.InvariantCulture));
            if (MaximumOccurrences > 0) sb.Append(";COUNT=").Append(MaximumOccurrences.ToString(CultureInfo.InvariantCulture));
            if (RecurUntil != null) sb.Append(";UNTIL=").Append(RecurUntil.Value.ToString(RecurUntil.Value.TimeOfDay == TimeSpan.Zero ? "yyyyMMdd" : "yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture));
            if (WeekStart != DayOfWeek.Monday) sb.Append(";WKST=").Append(DayCodes[(int)WeekStart]);
            if (ByMonth.Count > 0) sb.Append(";BYMONTH=").Append(Join(ByMonth));
            if (ByMonthDay.Count > 0) sb.Append(";BYMONTHDAY=").Append(Join(ByMonthDay));
            if (ByDay.Count > 0)
                sb.Append(";BYDAY=").Append(string.Join(",", ByDay.Select(d => (d.Instance != 0 ? d.Instance.ToString(CultureInfo.InvariantCulture) : "") + DayCodes[(int)d.DayOfWeek])));
            if (BySetPos.Count > 0) sb.Append(";BYSETPOS=").Append(Join(BySetPos));
            return sb.ToString();
        }

        /// <summary>A plain English description of the rule, e.g. "Every 2 months on day 15".</summary>
        public string ToDescription()
        {
            if (Frequency == RecurFrequency.Undefined) return "No recurrence";
            string unit = Frequency == RecurFrequency.Daily ? "day" : Frequency == RecurFrequency.Weekly ? "week" : Frequency == RecurFrequency.Monthly ? "month" : "year";
            var sb = new StringBuilder(Interval == 1 ? "Every " + unit : "Every " + Interval.ToString(CultureInfo.CurrentCulture) + " " + unit + "s");
            if (ByMonth.Count > 0)
                sb.Append(" in ").Append(string.Join(", ", ByMonth.Select(m => m >= 1 && m <= 12 ? CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(m) : m.ToString(CultureInfo.CurrentCulture))));
            if (ByMonthDay.Count > 0)
                sb.Append(" on ").Append(string.Join(", ", ByMonthDay.Select(d => d == -1 ? "the last day" : "day " + d.ToString(CultureInfo.CurrentCulture))));
            if (ByDay.Count > 0)
                sb.Append(" on ").Append(string.Join(", ", ByDay.Select(d => (d.Instance != 0 ? Ordinal(d.Instance) + " " : "") + CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(d.DayOfWeek))));
            if (BySetPos.Count > 0)
                sb.Append(", taking the ").Append(string.Join(", ", BySetPos.Select(Ordinal))).Append(" of those days");
            if (MaximumOccurrences > 0) sb.Append(", ").Append(MaximumOccurrences.ToString(CultureInfo.CurrentCulture)).Append(" times");
            if (RecurUntil != null) sb.Append(", until ").Append(RecurUntil.Value.ToString("d", CultureInfo.CurrentCulture));
            return sb.ToString();
        }

        /// <summary>Every date of the rule from fromDate to toDate (both included), in order.</summary>
        public DateTimeCollection InstancesBetween(DateTime fromDate, DateTime toDate)
        {
            var result = new DateTimeCollection();
            if (Frequency == RecurFrequency.Undefined || toDate < fromDate) return result;
            DateTime start = fromDate.Date, time = fromDate;
            int produced = 0;
            for (int period = 0; period < 100000; period++)
            {
                DateTime periodStart = PeriodStart(start, checked(period * Interval));
                if (periodStart > toDate.Date) break;
                List<DateTime> dates = Candidates(start, periodStart);
                foreach (DateTime day in ApplySetPos(dates))
                {
                    DateTime instance = day + time.TimeOfDay;
                    if (instance < fromDate) continue;
                    if (instance > toDate || (RecurUntil != null && instance > RecurUntil.Value)) return result;
                    if (MaximumOccurrences > 0 && produced++ >= MaximumOccurrences) return result;
                    result.Add(instance);
                }
            }
            return result;
        }

        private DateTime PeriodStart(DateTime start, int offset)
        {
            switch (Frequency)
            {
                case RecurFrequency.Yearly: return new DateTime(start.Year, 1, 1).AddYears(offset);
                case RecurFrequency.Monthly: return new DateTime(start.Year, start.Month, 1).AddMonths(offset);
                case RecurFrequency.Weekly: return start.AddDays(-(((int)start.DayOfWeek - (int)WeekStart + 7) % 7) + 7 * offset);
                default: return start.AddDays(offset);
            }
        }

        // The days of one period that the rule's BY parts give, sorted, before BYSETPOS.
        private List<DateTime> Candidates(DateTime start, DateTime periodStart)
        {
            var days = new List<DateTime>();
            switch (Frequency)
            {
                case RecurFrequency.Yearly:
                    if (ByMonth.Count == 0 && ByMonthDay.Count == 0 && ByDay.Count > 0)
                    {
                        var yearDays = Enumerable.Range(0, DateTime.IsLeapYear(periodStart.Year) ? 366 : 365).Select(i => periodStart.AddDays(i)).ToList();
                        days.AddRange(yearDays.Where(d => MatchesByDay(d, yearDays)));
                    }
                    else
                    {
                        IEnumerable<int> months = ByMonth.Count > 0 ? ByMonth.Where(m => m >= 1 && m <= 12)
                            : ByMonthDay.Count > 0 || ByDay.Count > 0 ? Enumerable.Range(1, 12) : new[] { start.Month };
                        foreach (int month in months)
                            days.AddRange(MonthCandidates(new DateTime(periodStart.Year, month, 1), start));
                    }
                    break;
                case RecurFrequency.Monthly:
                    if (ByMonth.Count == 0 || ByMonth.Contains(periodStart.Month))
                        days.AddRange(MonthCandidates(periodStart, start));
                    break;
                case RecurFrequency.Weekly:
                    for (int i = 0; i < 7; i++)
                    {
                        DateTime d = periodStart.AddDays(i);
                        bool dayMatch = ByDay.Count > 0 ? ByDay.Any(x => x.DayOfWeek == d.DayOfWeek) : d.DayOfWeek == start.DayOfWeek;
                        if (dayMatch && (ByMonth.Count == 0 || ByMonth.Contains(d.Month))) days.Add(d);
                    }
                    break;
                case RecurFrequency.Daily:
                    if ((ByMonth.Count == 0 || ByMonth.Contains(periodStart.Month))
                        && (ByMonthDay.Count == 0 || MonthDays(periodStart).Contains(periodStart))
                        && (ByDay.Count == 0 || ByDay.Any(x => x.DayOfWeek == periodStart.DayOfWeek)))
                        days.Add(periodStart);
                    break;
            }
            return days.Distinct().OrderBy(d => d).ToList();
        }

        // The days of one month: its BYMONTHDAY days (limited by BYDAY), else its BYDAY days, else the start's day.
        private IEnumerable<DateTime> MonthCandidates(DateTime monthStart, DateTime start)
        {
            var monthDays = Enumerable.Range(0, DateTime.DaysInMonth(monthStart.Year, monthStart.Month)).Select(i => monthStart.AddDays(i)).ToList();
            if (ByMonthDay.Count > 0)
                return MonthDays(monthStart).Where(d => ByDay.Count == 0 || MatchesByDay(d, monthDays));
            if (ByDay.Count > 0)
                return monthDays.Where(d => MatchesByDay(d, monthDays));
            return start.Day <= monthDays.Count ? new[] { monthStart.AddDays(start.Day - 1) } : new DateTime[0];
        }

        private IEnumerable<DateTime> MonthDays(DateTime anyDayOfMonth)
        {
            int count = DateTime.DaysInMonth(anyDayOfMonth.Year, anyDayOfMonth.Month);
            foreach (int day in ByMonthDay)
            {
                int d = day < 0 ? count + day + 1 : day;
                if (d >= 1 && d <= count) yield return new DateTime(anyDayOfMonth.Year, anyDayOfMonth.Month, d);
            }
        }

        // Whether the day is one of the BYDAY days; a numbered one (2MO, -1FR) counts within the given span.
        private bool MatchesByDay(DateTime day, List<DateTime> span)
        {
            foreach (DayInstance d in ByDay)
            {
                if (d.DayOfWeek != day.DayOfWeek) continue;
                if (d.Instance == 0) return true;
                var same = span.Where(x => x.DayOfWeek == d.DayOfWeek).ToList();
                int index = d.Instance > 0 ? d.Instance - 1 : same.Count + d.Instance;
                if (index >= 0 && index < same.Count && same[index] == day) return true;
            }
            return false;
        }

        private IEnumerable<DateTime> ApplySetPos(List<DateTime> dates)
        {
            if (BySetPos.Count == 0) return dates;
            var picked = new List<DateTime>();
            foreach (int pos in BySetPos)
            {
                int index = pos > 0 ? pos - 1 : dates.Count + pos;
                if (index >= 0 && index < dates.Count) picked.Add(dates[index]);
            }
            return picked.Distinct().OrderBy(d => d);
        }

        private static string Join(IEnumerable<int> values) => string.Join(",", values.Select(v => v.ToString(CultureInfo.InvariantCulture)));

        private static string Ordinal(int n)
        {
            if (n == -1) return "last";
            if (n < 0) return Ordinal(-n) + " from last";
            string suffix = (n % 100) / 10 == 1 ? "th" : n % 10 == 1 ? "st" : n % 10 == 2 ? "nd" : n % 10 == 3 ? "rd" : "th";
            return n.ToString(CultureInfo.CurrentCulture) + suffix;
        }

        private static int ParseInt(string value)
        {
            int result;
            if (!int.TryParse(value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out result))
                throw new ArgumentException("Invalid number in recurrence rule: " + value);
            return result;
        }

        private static IEnumerable<int> ParseList(string value) => value.Split(',').Select(v => ParseInt(v.Trim())).ToList();

        private static DayOfWeek ParseDay(string code)
        {
            int index = Array.IndexOf(DayCodes, code.Trim().ToUpperInvariant());
            if (index < 0) throw new ArgumentException("Invalid day in recurrence rule: " + code);
            return (DayOfWeek)index;
        }

        private static DateTime ParseUntil(string value)
        {
            DateTime result;
            if (DateTime.TryParseExact(value, new[] { "yyyyMMdd", "yyyyMMdd'T'HHmmss", "yyyyMMdd'T'HHmmss'Z'" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                return result;
            throw new ArgumentException("Invalid UNTIL date in recurrence rule: " + value);
        }
    }
}
