/*
 * Holds the settings, caches and date-range rules used while a report runs. ReportEngineInfo and
 * SummaryGrouping carry values fixed at construction, and CachedReportData is a shared cache that
 * starts empty. ReportBatchManager decides whether a long run should stop, either because it was
 * flagged or because the user session changed. DetailLineOption is serialized as XML attributes;
 * at run time it turns its chosen DateRange into concrete from and to dates, using the report
 * date, firm date tables, VAT settings or the current training-aware day.
 * FilterBasePairsCollection stores name pairs that FilterBasePair.Translate uses to rewrite
 * variable references inside filter formulas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Xml.Serialization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using DataVariables = TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using JetBrains.Annotations;
using static TelveTro.Common.DataService.Expression;

namespace TelveTro.PracticeSchema.Reports.Variables.Data
{
    /// <summary>
    /// Bundles the flags and shared objects for one report run so they travel together; every field
    /// is internal and readonly, so once built the set cannot change.
    /// </summary>
    public class ReportEngineInfo
    {
        internal readonly bool ApplyWipAmountSecurity;
        internal readonly bool AggregatesEnabled;
        internal readonly bool SummarizeDetailGroup;
        internal readonly bool SummarizeDetailGroupForDetailByFirm;
        internal readonly bool SummarizeDetailGroupKnownUnitTestFailure;
        /// <summary>
        /// The ReadOnlyCollection wrapper stops callers from adding or removing groupings through
        /// this field, but it does not copy the list it wraps.
        /// </summary>
        internal readonly ReadOnlyCollection<SummaryGrouping> SummaryGroupingList;
        internal readonly ReportType ReportType;
        internal readonly DetailLine2Info DetailLine2Info;
        internal readonly CachedReportData CachedReportData;

        /// <summary>
        /// Each argument is stored as given, with no null checks, so the grouping list,
        /// DetailLine2Info and CachedReportData may be null if the caller passes null.
        /// </summary>
        public ReportEngineInfo(bool applyWipAmountSecurity, bool aggregatesEnabled, bool summarizeDetailGroup,
            bool summarizeDetailGroupForDetailByFirm, bool summarizeDetailGroupKnownUnitTestFailure, 
            ReadOnlyCollection<SummaryGrouping> summaryGroupingList,
            ReportType reportType, DetailLine2Info detailLine2Info, CachedReportData cachedReportData)
        {
            ApplyWipAmountSecurity = applyWipAmountSecurity;
            AggregatesEnabled = aggregatesEnabled;
            SummarizeDetailGroup = summarizeDetailGroup;
            SummarizeDetailGroupForDetailByFirm = summarizeDetailGroupForDetailByFirm;
            SummarizeDetailGroupKnownUnitTestFailure = summarizeDetailGroupKnownUnitTestFailure;
            SummaryGroupingList = summaryGroupingList;
            ReportType = reportType;
            DetailLine2Info = detailLine2Info;
            CachedReportData = cachedReportData;
        }
    }

    /// <summary>
    /// A per-run cache object that is shared by reference, for example through ReportEngineInfo, so
    /// every holder sees the same values.
    /// </summary>
    public class CachedReportData
    {
        public CachedReportData()
        {
            // Created here and exposed with a private setter, so the dictionary is never null and
            // callers can add entries without checking first.
            ResultTableSortedRows = new Dictionary<string, Dictionary<int, List<DataRow>>>();
        }

        public string PoundError { get; internal set; }
        public string Unspecified { get; internal set; }

        /// <summary>
        /// Not stored: each read calls ReportDataManager.GotMainTableSelectWithFilter with this
        /// cache and false, so the value can change between reads.
        /// </summary>
        public bool BuildingMainTableSelectWithFilter => ReportDataManager.GotMainTableSelectWithFilter(this, false);
        public string MainTableSelectWithFilter { get; set; }

        public Dictionary<string, Dictionary<int, List<DataRow>>> ResultTableSortedRows { get; private set; }
    }

    /// <summary>
    /// Pairs a grouping name with its three formula strings, all fixed at construction; only
    /// IsSubReportGroupLevel can be changed later.
    /// </summary>
    public class SummaryGrouping
    {
        /// <summary>
        /// The value is the text of the Name property's name, so the two stay matched only while
        /// that property keeps its name.
        /// </summary>
        public static readonly string DisplayMember = "Name";

        public string Name { get; private set; }
        public string Formula { get; private set; }
        public string IdFormula { get; private set; }
        public string DescriptionFormula { get; private set; }

        public bool IsSubReportGroupLevel { get; set; }

        public SummaryGrouping(string name, string formula, string idFormula, string descriptionFormula)
        {
            Name = name;
            Formula = formula;
            IdFormula = idFormula;
            DescriptionFormula = descriptionFormula;
        }
    }

    /// <summary>
    /// Lets a long report loop poll whether it should stop. A stop comes from an explicit flag, or
    /// from the user session having changed since the manager was built.
    /// </summary>
    public class ReportBatchManager
    {
        private bool _cancelSession;
        /// <summary>
        /// Captured once in the constructor; it stays Guid.Empty when no token was available then.
        /// </summary>
        private readonly Guid _userSessionGuid;
        [NotNull]
        private readonly Func<AuthorizationToken> _getCurrentAuthorization;

        public ReportBatchManager([NotNull]Func<AuthorizationToken> getCurrentAuthorization)
        {
            // A missing delegate fails here at construction, not later during the first
            // cancellation check.
            _getCurrentAuthorization = getCurrentAuthorization ?? throw new ArgumentNullException(nameof(getCurrentAuthorization));

            // Only the session seen at construction is remembered; later checks compare fresh
            // tokens against it.
            var authorizationToken = _getCurrentAuthorization();
            if (authorizationToken != null)
            {
                _userSessionGuid = authorizationToken.UserSessionGuid;
            }
        }

        /// <summary>
        /// The flag is sticky: nothing clears it, so every later CancelSession call returns true.
        /// </summary>
        public void SetCancelSession()
        {
            _cancelSession = true;
        }

        /// <summary>
        /// Passes 0, which is a multiple of 1000, so this overload always goes on to the
        /// authorization check when the flag is not set.
        /// </summary>
        public bool CancelSession()
        {
            return CancelSession(0);
        }

        /// <summary>
        /// Throttles the authorization call to one in every 1000 rows. For example, rowCount 2500
        /// leaves remainder 500 and returns false without calling the delegate, while 3000 leaves
        /// remainder 0 and does the check.
        /// </summary>
        public bool CancelSession(int rowCount)
        {
            if (_cancelSession)
                return true;

            int remainder;
            Math.DivRem(rowCount, 1000, out remainder);
            if (remainder != 0)
                return false;

            // With no current token, or with no session captured at construction, the run is
            // treated as cancelled; a manager built without a token therefore stops at the first
            // checked row.
            AuthorizationToken newAuthorizationToken = _getCurrentAuthorization();
            if (newAuthorizationToken == null || _userSessionGuid.Equals(Guid.Empty))
                return true;

            // Cancels only when the current session guid differs from the one captured at
            // construction.
            return _userSessionGuid != newAuthorizationToken.UserSessionGuid;
        }
    }

    #region DetailLineOption class
    /// <summary>
    /// An XML-serializable detail-line date setting. DateRange picks the rule. FromDate and ToDate
    /// are read back only for NoBalanceForward and for values the switches do not list, and
    /// SetActualDateRange overwrites them with the computed range.
    /// </summary>
    public class DetailLineOption
    {
        #region Field definitions
        private DataEnumerations.DetailDateRange _detailDateRange;
        private DateTime _fromDate;
        private DateTime _toDate;
        private DataEnumerations.DateRangeBasedOn _dateRangeBasedOn;
        /// <summary>
        /// The initializer must match the DefaultValue attribute on WeekEndsOn, because
        /// XmlSerializer omits an attribute equal to its DefaultValue and then relies on the field
        /// already holding that value.
        /// </summary>
        private DayOfWeek _weekEndsOn = DayOfWeek.Saturday;

        #endregion

        #region Constructors
        /// <summary>
        /// The parameterless constructor is what XmlSerializer uses; PeriodToDate here matches the
        /// DefaultValue attribute on DateRange for the same reason as above.
        /// </summary>
        public DetailLineOption()
        {
            _detailDateRange = DataEnumerations.DetailDateRange.PeriodToDate;
        }

        /// <summary>
        /// WeekEndsOn keeps its Saturday initializer and DateRangeBasedOn stays None; set them
        /// separately if needed.
        /// </summary>
        public DetailLineOption(DataEnumerations.DetailDateRange detailDateRange, DateTime fromDate, DateTime toDate)
        {
            _detailDateRange = detailDateRange;
            _fromDate = fromDate;
            _toDate = toDate;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds a minimal engine holding only the data service and the given options, so that the
        /// variable utility can compute the range for one column number. A null result becomes
        /// InvalidOperationException, so callers always receive a range.
        /// </summary>
        [NotNull]
        public Tuple<DateTime, DateTime> GetColumnDateRange(int detailLineColumnNumber, UserReportOptions userOptions, IDataService dataService)
        {
            var stubbedReportEngine = new DataVariables.PracticeReportMinimalEngine(dataService) { Options = userOptions };
            var variableUtility = new DataVariables.PracticeReportVariableUtility(stubbedReportEngine);
            Tuple<DateTime, DateTime> columnDateRange = variableUtility.DetailLineColumnDateRange(this, detailLineColumnNumber, null);

            if (columnDateRange == null)
                throw new InvalidOperationException();
            return columnDateRange;
        }

        /// <summary>
        /// Both ends are worked out from the same report date and the same Firm_Date table, so the
        /// two halves of the range always share one anchor.
        /// </summary>
        [NotNull]
        public Tuple<DateTime, DateTime> GetActualDateRange(DateTime reportDate, FirmSettings firmSettings)
        {
            DataTable firmDates = firmSettings.FirmData.Tables["Firm_Date"];
            DateTime fromDate = GetActualFromDate(reportDate, firmDates, firmSettings);
            DateTime toDate = GetActualToDate(reportDate, firmDates, firmSettings);

            return Tuple.Create(fromDate, toDate);
        }

        /// <summary>
        /// A throwaway instance with MinValue dates is used, so a range that falls back to the
        /// stored dates (NoBalanceForward or an unlisted value) is built from DateTime.MinValue
        /// passed through GetValidSqlDate.
        /// </summary>
        [NotNull]
        public static Tuple<DateTime, DateTime> GetActualDateRange(
            DateTime reportDate,
            FirmSettings firmSettings,
            DataEnumerations.DetailDateRange detailDateRange,
            DataEnumerations.DateRangeBasedOn dateRangeBasedOn = DataEnumerations.DateRangeBasedOn.None,
            DayOfWeek weekEndsOn = DayOfWeek.Saturday)
        {
            var detailLineOption = new DetailLineOption(detailDateRange, DateTime.MinValue, DateTime.MinValue) { DateRangeBasedOn = dateRangeBasedOn, WeekEndsOn = weekEndsOn };
            return detailLineOption.GetActualDateRange(reportDate, firmSettings);
        }

        /// <summary>
        /// Accepts only positive integers: "3" returns 3, while "0", "-2" or "abc" throw the
        /// exception object the caller supplied.
        /// </summary>
        public static int GetValidColumnNumber([NotNull]string columnNumber, [NotNull]NotSupportedException exception)
        {
            int columnNumberToUse;
            if (InvariantCulture.TryParseToInt32(columnNumber, out columnNumberToUse) && columnNumberToUse > 0)
                return columnNumberToUse;

            throw exception;
        }
        #endregion

        #region Properties
        /// <summary>
        /// With this DefaultValue, XmlSerializer leaves the attribute out when the range is
        /// PeriodToDate and restores it through the constructor.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(DataEnumerations.DetailDateRange.PeriodToDate)]
        public DataEnumerations.DetailDateRange DateRange
        {
            get { return _detailDateRange; }
            set { _detailDateRange = value; }
        }

        /// <summary>
        /// FromDate and ToDate have no DefaultValue, so they are always written, even when the
        /// range rule ignores them.
        /// </summary>
        [XmlAttribute]
        public DateTime FromDate
        {
            get { return _fromDate; }
            set { _fromDate = value; }
        }

        [XmlAttribute]
        public DateTime ToDate
        {
            get { return _toDate; }
            set { _toDate = value; }
        }

        [XmlAttribute]
        [DefaultValue(DataEnumerations.DateRangeBasedOn.None)]
        public DataEnumerations.DateRangeBasedOn DateRangeBasedOn
        {
            get { return _dateRangeBasedOn; }
            set { _dateRangeBasedOn = value; }
        }

        [XmlAttribute]
        [DefaultValue(DayOfWeek.Saturday)]
        public DayOfWeek WeekEndsOn
        {
            get { return _weekEndsOn; }
            set { _weekEndsOn = value; }
        }
        #endregion

        /// <summary>
        /// Overwrites the stored dates with the computed ones. After this call, NoBalanceForward
        /// and unlisted ranges read these new values, not the ones set by the user.
        /// </summary>
        internal void SetActualDateRange(DateTime reportDate, FirmSettings firmSettings)
        {
            Tuple<DateTime, DateTime> actualDateRange = GetActualDateRange(reportDate, firmSettings);
            _fromDate = actualDateRange.Item1;
            _toDate = actualDateRange.Item2;
        }

        /// <summary>
        /// Four groups of rules apply. PreviousWeek through CurrentYear use today's date and ignore
        /// reportDate. Week through TwelveMonths anchor on reportDate and pass through
        /// SchedulingDate. The to-date ranges use firm or calendar starts. The VAT ranges ask
        /// firmSettings. For a report date on the 15th, Month gives the 1st of that month.
        /// </summary>
        internal DateTime GetActualFromDate(DateTime reportDate, DataTable firmDates, FirmSettings firmSettings)
        {
            switch (_detailDateRange)
            {
                case DataEnumerations.DetailDateRange.PreviousWeek:
                    return GetPreviousWeek(_weekEndsOn).Item1;

                case DataEnumerations.DetailDateRange.CurrentWeek:
                    return GetCurrentWeek(_weekEndsOn).Item1;

                case DataEnumerations.DetailDateRange.CurrentMonth:
                    return GetCurrentMonth().Item1;

                case DataEnumerations.DetailDateRange.CurrentYear:
                    return GetCurrentYear().Item1;

                // Week and TwoWeeks always use weeks ending on Saturday, not the WeekEndsOn
                // setting.
                case DataEnumerations.DetailDateRange.Week:
                    return SchedulingDate(reportDate, GetWeeks(reportDate, 0).Item1);

                case DataEnumerations.DetailDateRange.TwoWeeks:
                    return SchedulingDate(reportDate, GetWeeks(reportDate, 1).Item1);

                case DataEnumerations.DetailDateRange.Period:
                    return SchedulingDate(reportDate, Firm.FindPeriodStart(reportDate, firmDates));

                case DataEnumerations.DetailDateRange.Month:
                    return SchedulingDate(reportDate, GetMonths(reportDate, 0).Item1);

                case DataEnumerations.DetailDateRange.ThreeMonths:
                    return SchedulingDate(reportDate, GetMonths(reportDate, 2).Item1);

                case DataEnumerations.DetailDateRange.SixMonths:
                    return SchedulingDate(reportDate, GetMonths(reportDate, 5).Item1);

                case DataEnumerations.DetailDateRange.NineMonths:
                    return SchedulingDate(reportDate, GetMonths(reportDate, 8).Item1);

                case DataEnumerations.DetailDateRange.TwelveMonths:
                    return SchedulingDate(reportDate, GetMonths(reportDate, 11).Item1);

                // NoBalanceForward takes the stored FromDate, just like the default branch.
                case DataEnumerations.DetailDateRange.NoBalanceForward:
                    return UserReportOptions.GetValidSqlDate(_fromDate);

                case DataEnumerations.DetailDateRange.PeriodToDate:
                    return Firm.FindPeriodStart(reportDate, firmDates);

                // MonthToDate uses the calendar month, while the Period, Quarter and Year cases
                // use the firm's own dates.
                case DataEnumerations.DetailDateRange.MonthToDate:
                    return new DateTime(reportDate.Year, reportDate.Month, 1);

                case DataEnumerations.DetailDateRange.QuarterToDate:
                    return Firm.FindQuarterStart(reportDate, firmDates);

                case DataEnumerations.DetailDateRange.YearToDate:
                    return Firm.FindYearStart(reportDate, firmDates);

                case DataEnumerations.DetailDateRange.PreviousYearPeriodToDate:
                    return Firm.FindPeriodStart(reportDate, firmDates).AddYears(-1);

                case DataEnumerations.DetailDateRange.PreviousYearMonthToDate:
                    return new DateTime(reportDate.Year - 1, reportDate.Month, 1);

                case DataEnumerations.DetailDateRange.PreviousYearQuarterToDate:
                    return Firm.FindQuarterStart(reportDate, firmDates).AddYears(-1);

                case DataEnumerations.DetailDateRange.PreviousYearYearToDate:
                    return Firm.FindYearStart(reportDate, firmDates).AddYears(-1);

                case DataEnumerations.DetailDateRange.CurrentVATPeriod:
                    return firmSettings.GetCurrentVATPeriodStartDate(reportDate);

                case DataEnumerations.DetailDateRange.PreviousVATPeriod:
                    return firmSettings.GetPriorVATPeriodStartDate(reportDate);

                default:
                    return UserReportOptions.GetValidSqlDate(_fromDate);
            }
        }

        /// <summary>
        /// Must cover the same DateRange values as GetActualFromDate, or the two ends of a range
        /// follow different rules. Every to-date range ends at reportDate, and each previous-year
        /// range ends at reportDate.AddYears(-1), which moves a 29 February report date to 28
        /// February.
        /// </summary>
        internal DateTime GetActualToDate(DateTime reportDate, DataTable firmDates, FirmSettings firmSettings)
        {
            switch (_detailDateRange)
            {
                case DataEnumerations.DetailDateRange.PreviousWeek:
                    return GetPreviousWeek(_weekEndsOn).Item2;

                case DataEnumerations.DetailDateRange.CurrentWeek:
                    return GetCurrentWeek(_weekEndsOn).Item2;

                case DataEnumerations.DetailDateRange.CurrentMonth:
                    return GetCurrentMonth().Item2;

                case DataEnumerations.DetailDateRange.CurrentYear:
                    return GetCurrentYear().Item2;

                // Only the from side goes through SchedulingDate, so with column-by-day or
                // column-by-week reporting the range runs from reportDate to the end of the
                // Saturday-ending week.
                case DataEnumerations.DetailDateRange.Week:
                    return GetWeeks(reportDate, 0).Item2;

                case DataEnumerations.DetailDateRange.TwoWeeks:
                    return GetWeeks(reportDate, 1).Item2;

                case DataEnumerations.DetailDateRange.Period:
                    return Firm.FindPeriodEnd(reportDate, firmDates);

                case DataEnumerations.DetailDateRange.Month:
                    return GetMonths(reportDate, 0).Item2;

                case DataEnumerations.DetailDateRange.ThreeMonths:
                    return GetMonths(reportDate, 2).Item2;

                case DataEnumerations.DetailDateRange.SixMonths:
                    return GetMonths(reportDate, 5).Item2;

                case DataEnumerations.DetailDateRange.NineMonths:
                    return GetMonths(reportDate, 8).Item2;

                case DataEnumerations.DetailDateRange.TwelveMonths:
                    return GetMonths(reportDate, 11).Item2;

                case DataEnumerations.DetailDateRange.NoBalanceForward:
                case DataEnumerations.DetailDateRange.PeriodToDate:
                case DataEnumerations.DetailDateRange.MonthToDate:
                case DataEnumerations.DetailDateRange.QuarterToDate:
                case DataEnumerations.DetailDateRange.YearToDate:
                    return reportDate;

                case DataEnumerations.DetailDateRange.PreviousYearPeriodToDate:
                case DataEnumerations.DetailDateRange.PreviousYearMonthToDate:
                case DataEnumerations.DetailDateRange.PreviousYearQuarterToDate:
                case DataEnumerations.DetailDateRange.PreviousYearYearToDate:
                    return reportDate.AddYears(-1);

                case DataEnumerations.DetailDateRange.CurrentVATPeriod:
                    return firmSettings.GetCurrentVATPeriodEndDate(reportDate);

                case DataEnumerations.DetailDateRange.PreviousVATPeriod:
                    return firmSettings.GetPriorVATPeriodEndDate(reportDate);

                default:
                    return UserReportOptions.GetValidSqlDate(_toDate);
            }
        }

        /// <summary>
        /// The time of day is dropped and the true month length is used; February in a leap year
        /// ends on the 29th.
        /// </summary>
        internal static DateTime GetMonthEndDate(DateTime date)
        {
            return new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
        }

        /// <summary>
        /// Finds the earliest firm period ending whose value is later than one day before the date,
        /// which for a midnight date means the first period ending on or after it.
        /// DateTime.MaxValue stands for no such period.
        /// </summary>
        internal static DateTime GetPeriodEndDate(DateTime date, IDataService dataService)
        {
            DateTime? endDate = dataService.QueryScalar(Entities.FirmDate
                .Restrict(
                    Fields.FirmDateTypeKey == Constant(FirmDateType.Period) &
                    Fields.EndingDate > date.AddDays(-1))
                .DropAllBut(
                    Fields.EndingDate)
                .SummarizeBy(
                    Fields.EndingDate.DefinedAs(Min(Fields.EndingDate)))) as DateTime?;

            if (!endDate.HasValue)
                return DateTime.MaxValue;

            // Debug.Assert only runs in debug builds; release builds return the value unchecked.
            Debug.Assert(date <= endDate.GetValueOrDefault());
            return endDate.GetValueOrDefault();
        }

        /// <summary>
        /// Takes the latest ledger entry date for the client. reportDate does not limit the query;
        /// it is only returned when the client has no entries.
        /// </summary>
        internal static DateTime GetLastEntryDate(DateTime reportDate, int clientKey, IDataService dataService)
        {
            DateTime? lastEntryDate = dataService.QueryScalar(Entities.LedgerEntry
                .Restrict(Fields.ClientKey == clientKey)
                .DropAllBut(Fields.EntryDate)
                .SummarizeBy(Fields.EntryDate.DefinedAs(Max(Fields.EntryDate)))) as DateTime?;

            if (!lastEntryDate.HasValue)
                return reportDate;

            Debug.Assert(reportDate <= lastEntryDate.GetValueOrDefault());
            return lastEntryDate.GetValueOrDefault();
        }

        /// <summary>
        /// Counts days forward from the date's weekday to weekEndsOn, from 0 to 6, then sets the
        /// end that many days later and the start six days before the end. For a Wednesday with
        /// weeks ending Saturday, the count is 3, so the range runs from the previous Sunday to
        /// that Saturday. A date already on weekEndsOn ends its own week.
        /// </summary>
        internal static Tuple<DateTime, DateTime> GetThisWeek(DateTime dateInWeek, DayOfWeek weekEndsOn)
        {
            var fromStartCount = 0;
            for (DayOfWeek day = dateInWeek.DayOfWeek; day != weekEndsOn; ++fromStartCount)
            {
                switch (day)
                {
                    case DayOfWeek.Sunday:
                        day = DayOfWeek.Monday;
                        break;

                    case DayOfWeek.Monday:
                        day = DayOfWeek.Tuesday;
                        break;

                    case DayOfWeek.Tuesday:
                        day = DayOfWeek.Wednesday;
                        break;

                    case DayOfWeek.Wednesday:
                        day = DayOfWeek.Thursday;
                        break;

                    case DayOfWeek.Thursday:
                        day = DayOfWeek.Friday;
                        break;

                    case DayOfWeek.Friday:
                        day = DayOfWeek.Saturday;
                        break;

                    case DayOfWeek.Saturday:
                        day = DayOfWeek.Sunday;
                        break;
                }
            }

            // Using .Date drops any time of day, so both ends fall at midnight.
            return Tuple.Create(dateInWeek.Date.AddDays(fromStartCount - 6), dateInWeek.Date.AddDays(fromStartCount));
        }

        internal static Tuple<DateTime, DateTime> GetThisMonth(DateTime dateInMonth)
        {
            return Tuple.Create(new DateTime(dateInMonth.Year, dateInMonth.Month, 1), GetMonthEndDate(dateInMonth));
        }

        /// <summary>
        /// This is the calendar year, not the firm year that Firm.FindYearStart uses.
        /// </summary>
        internal static Tuple<DateTime, DateTime> GetThisYear(DateTime dateInYear)
        {
            return Tuple.Create(new DateTime(dateInYear.Year, 1, 1), new DateTime(dateInYear.Year, 12, 31));
        }

        /// <summary>
        /// In column-by-day and column-by-week reporting, the range starts at the report date
        /// itself rather than at the start of its week, month or period.
        /// </summary>
        private DateTime SchedulingDate(DateTime reportDate, DateTime fromDate)
        {
            switch (_dateRangeBasedOn)
            {
                case DataEnumerations.DateRangeBasedOn.ReportColumnsByDay:
                case DataEnumerations.DateRangeBasedOn.ReportColumnsByWeek:
                    return reportDate;

                default:
                    return fromDate;
            }
        }

        /// <summary>
        /// Steps back seven days and takes the week around that day, so the result is the full week
        /// before the current one.
        /// </summary>
        private static Tuple<DateTime, DateTime> GetPreviousWeek(DayOfWeek weekEndsOn)
        {
            return GetThisWeek(TrainingDateOverride.Instance.Today.AddDays(-7), weekEndsOn);
        }

        private static Tuple<DateTime, DateTime> GetCurrentWeek(DayOfWeek weekEndsOn)
        {
            return GetThisWeek(TrainingDateOverride.Instance.Today, weekEndsOn);
        }

        private static Tuple<DateTime, DateTime> GetCurrentMonth()
        {
            return GetThisMonth(TrainingDateOverride.Instance.Today);
        }

        private static Tuple<DateTime, DateTime> GetCurrentYear()
        {
            return GetThisYear(TrainingDateOverride.Instance.Today);
        }

        /// <summary>
        /// Starts on the 1st of the report month and ends on the last day of the month extraMonths
        /// later; ThreeMonths passes 2, so a January report date gives January 1 through March 31.
        /// The month end is recomputed after AddMonths, so day clamping there does not matter.
        /// </summary>
        private static Tuple<DateTime, DateTime> GetMonths(DateTime reportDate, int extraMonths)
        {
            Tuple<DateTime, DateTime> dateRange = GetThisMonth(reportDate);

            if (extraMonths > 0)
            {
                dateRange = Tuple.Create(dateRange.Item1, GetThisMonth(reportDate.AddMonths(extraMonths)).Item2);
            }

            return dateRange;
        }

        /// <summary>
        /// Takes the Saturday-ending week around reportDate and pushes only its end out by seven
        /// days for each extra week; TwoWeeks passes 1, which gives fourteen days starting on a
        /// Sunday.
        /// </summary>
        private static Tuple<DateTime, DateTime> GetWeeks(DateTime reportDate, int extraWeeks)
        {
            Tuple<DateTime, DateTime> dateRange = GetThisWeek(reportDate, DayOfWeek.Saturday);

            if (extraWeeks > 0)
            {
                dateRange = Tuple.Create(dateRange.Item1, dateRange.Item2.AddDays(extraWeeks * 7));
            }

            return dateRange;
        }
    }
    #endregion

    #region FilterBasePair class
    /// <summary>
    /// One substitution rule: references to the original variable in a filter formula are rewritten
    /// to the actual variable.
    /// </summary>
    public class FilterBasePair
    {
        private string _originalFilterBaseVariable;
        private string _actualFilterBaseVariable;

        #region Properties
        [XmlAttribute]
        public string OriginalFilterBaseVariable
        {
            get { return _originalFilterBaseVariable; }
            set { _originalFilterBaseVariable = value; }
        }

        [XmlAttribute]
        public string ActualFilterBaseVariable
        {
            get { return _actualFilterBaseVariable; }
            set { _actualFilterBaseVariable = value; }
        }
        #endregion

        /// <summary>
        /// Unless noParentheses is set, both the searched text and its replacement are wrapped in
        /// parentheses. With Original X and Actual Y, "(X)" is searched for and becomes "(Y)", and
        /// a bare X is left as it is; the replacement itself is done by
        /// StringTools.ReplaceIgnoreCase.
        /// </summary>
        internal string Translate(string filterFormula, bool noParentheses)
        {
            var openParen = noParentheses ? string.Empty : "(";
            var closeParen = noParentheses ? string.Empty : ")";
            return StringTools.ReplaceIgnoreCase(filterFormula, openParen + OriginalFilterBaseVariable + closeParen, openParen + ActualFilterBaseVariable + closeParen);
        }
    }
    #endregion

    #region FilterBasePairsCollection class
    /// <summary>
    /// A non-generic ICollection over an ArrayList that keeps pairs in insertion order and allows
    /// duplicates.
    /// </summary>
    public class FilterBasePairsCollection : ICollection
    {
        private readonly ArrayList _filterBasePairs = new ArrayList();

        #region Indexer property
        public FilterBasePair this[int index]
        {
            // The as cast returns the stored pair, or null if a null pair was added; an index out
            // of range throws from ArrayList.
            get { return _filterBasePairs[index] as FilterBasePair; }
        }

        #endregion

        #region ICollection interface properties
        public bool IsSynchronized => false;

        public int Count => _filterBasePairs.Count;

        /// <summary>
        /// SyncRoot is the collection itself and IsSynchronized is false; nothing in the class
        /// takes a lock.
        /// </summary>
        public object SyncRoot => this;

        #endregion

        #region Normal (non-interface) methods
        /// <summary>
        /// Each pair is rebuilt from its two strings, so changing a pair in the clone does not
        /// affect the original collection.
        /// </summary>
        public FilterBasePairsCollection Clone()
        {
            var filterBasePairs = new FilterBasePairsCollection();
            foreach (FilterBasePair item in _filterBasePairs)
            {
                filterBasePairs.Add(item.OriginalFilterBaseVariable, item.ActualFilterBaseVariable);
            }
            return filterBasePairs;
        }

        /// <summary>
        /// Adds a new pair with no check for an existing one; Translate behaviour with repeated
        /// pairs depends on the order the caller applies them.
        /// </summary>
        public void Add(string originalFilterBaseVariable, string actualFilterBaseVariable)
        {
            _filterBasePairs.Add(new FilterBasePair { OriginalFilterBaseVariable = originalFilterBaseVariable, ActualFilterBaseVariable = actualFilterBaseVariable });
        }

        public void Add(FilterBasePair filterBasePair)
        {
            _filterBasePairs.Add(filterBasePair);
        }

        public void Clear()
        {
            _filterBasePairs.Clear();
        }

        /// <summary>
        /// ArrayList.Remove removes the first item that Equals the argument; FilterBasePair does
        /// not override Equals, so only that same instance matches, and an unknown pair is ignored.
        /// </summary>
        public void Remove(FilterBasePair filterBasePair)
        {
            _filterBasePairs.Remove(filterBasePair);
        }

        public void RemoveAt(int index)
        {
            _filterBasePairs.RemoveAt(index);
        }

        #endregion

        #region ICollection interface

        public void CopyTo(Array array, int index)
        {
            _filterBasePairs.CopyTo(array, index);
        }

        #endregion

        #region IEnumerable interface
        /// <summary>
        /// The non-generic interface forwards to the public method, and foreach binds to the public
        /// one, so loop variables get the typed Current without a cast.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }
        #endregion

        #region Enumerator subclass definition
        /// <summary>
        /// Walks the live collection by index on each step, so changes made during a loop show up
        /// at the positions they shift to.
        /// </summary>
        public class Enumerator : IEnumerator
        {
            private readonly FilterBasePairsCollection _filterBasePairs;
            /// <summary>
            /// Starts before the first item; reading Current before MoveNext indexes -1 and throws.
            /// </summary>
            private int _position = -1;

            public Enumerator(FilterBasePairsCollection filterBasePairs)
            {
                _filterBasePairs = filterBasePairs;
            }

            #region IEnumerator Interface Implementation
            public FilterBasePair Current => _filterBasePairs[_position];

            object IEnumerator.Current => _filterBasePairs[_position];

            public void Reset()
            {
                _position = -1;
            }

            /// <summary>
            /// Advances only while another item exists; for an empty collection Count - 1 is -1, so
            /// the first call returns false.
            /// </summary>
            public bool MoveNext()
            {
                if (_position < _filterBasePairs.Count - 1)
                {
                    ++_position;
                    return true;
                }
                return false;
            }
            #endregion
        }
        #endregion
    }
    #endregion

}
