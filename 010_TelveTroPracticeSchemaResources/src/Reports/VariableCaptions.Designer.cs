namespace TelveTro.PracticeSchema.Resources.Reports {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("StaticResourceFileGenerator.Code", "1.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class VariableCaptions {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TelveTro.PracticeSchema.Resources.Reports.VariableCaptions", typeof(VariableCaptions).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        public static string Client_Activity_AllAdjustments(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Client_Activity_AllAdjustments", currentCulture);
        }
        
        public static string Client_Activity_AllCollections(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Client_Activity_AllCollections", currentCulture);
        }
        
        public static string Client_Activity_AllCredits(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Client_Activity_AllCredits", currentCulture);
        }
        
        public static string Client_Activity_AllDebits(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Client_Activity_AllDebits", currentCulture);
        }
        
        public static string Client_Activity_AllReceipts(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Client_Activity_AllReceipts", currentCulture);
        }
        
        public static string Client_Activity_FirstPeriod(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Client_Activity_FirstPeriod", currentCulture);
        }
        
        public static string Client_Activity_FirstSubtotal(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Client_Activity_FirstSubtotal", currentCulture);
        }
        
        public static string Client_Activity_InnerPeriod(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Client_Activity_InnerPeriod", currentCulture);
        }
        
        public static string Client_Activity_LastSubtotal(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Client_Activity_LastSubtotal", currentCulture);
        }
        
        public static string Client_Aging_BeginningBalance(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Client_Aging_BeginningBalance", currentCulture);
        }
        
        public static string Client_Aging_EndingBalance(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Client_Aging_EndingBalance", currentCulture);
        }
        
        public static string Client_Aging_FirstPeriod(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Client_Aging_FirstPeriod", currentCulture);
        }
        
        public static string Client_Aging_InnerPeriod(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Client_Aging_InnerPeriod", currentCulture);
        }
        
        public static string Client_Aging_LastPeriod(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Client_Aging_LastPeriod", currentCulture);
        }
        
        public static string Count_Count(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Count_Count", currentCulture);
        }
        
        public static string Count_DistinctCount(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Count_DistinctCount", currentCulture);
        }
        
        public static string Count_PageCount(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Count_PageCount", currentCulture);
        }
        
        public static string Count_PageNumber(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("Count_PageNumber", currentCulture);
        }
        
        public static string DateDecimal_DateSpan(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateDecimal_DateSpan", currentCulture);
        }
        
        public static string DateDecimal_Day(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateDecimal_Day", currentCulture);
        }
        
        public static string DateDecimal_DayOfWeek(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateDecimal_DayOfWeek", currentCulture);
        }
        
        public static string DateDecimal_DayOfYear(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateDecimal_DayOfYear", currentCulture);
        }
        
        public static string DateDecimal_DaysInMonth(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateDecimal_DaysInMonth", currentCulture);
        }
        
        public static string DateDecimal_Month(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateDecimal_Month", currentCulture);
        }
        
        public static string DateDecimal_TimeSpan(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateDecimal_TimeSpan", currentCulture);
        }
        
        public static string DateDecimal_Year(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateDecimal_Year", currentCulture);
        }
        
        public static string DateFunction_AddDays(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateFunction_AddDays", currentCulture);
        }
        
        public static string DateFunction_AddMonths(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateFunction_AddMonths", currentCulture);
        }
        
        public static string DateFunction_Date(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateFunction_Date", currentCulture);
        }
        
        public static string DateFunction_DateFormat(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateFunction_DateFormat", currentCulture);
        }
        
        public static string DateFunction_DateFormat_Time(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateFunction_DateFormat_Time", currentCulture);
        }
        
        public static string DateFunction_DateTimeNow(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateFunction_DateTimeNow", currentCulture);
        }
        
        public static string DateFunction_MaximumDate(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateFunction_MaximumDate", currentCulture);
        }
        
        public static string DateFunction_MinimumDate(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateFunction_MinimumDate", currentCulture);
        }
        
        public static string DateFunction_TodaysDate(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DateFunction_TodaysDate", currentCulture);
        }
        
        public static string DecimalFunction_Abs(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DecimalFunction_Abs", currentCulture);
        }
        
        public static string DecimalFunction_Max(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DecimalFunction_Max", currentCulture);
        }
        
        public static string DecimalFunction_Min(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DecimalFunction_Min", currentCulture);
        }
        
        public static string DecimalFunction_NumberFormat(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DecimalFunction_NumberFormat", currentCulture);
        }
        
        public static string DecimalFunction_NumberFormat_Currency(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DecimalFunction_NumberFormat_Currency", currentCulture);
        }
        
        public static string DecimalFunction_NumberFormat_Percentage(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DecimalFunction_NumberFormat_Percentage", currentCulture);
        }
        
        public static string DecimalFunction_Round(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DecimalFunction_Round", currentCulture);
        }
        
        public static string DecimalFunction_Truncate(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("DecimalFunction_Truncate", currentCulture);
        }
        
        public static string FirmDateFunction_Format_FirmYearBegin(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmDateFunction_Format_FirmYearBegin", currentCulture);
        }
        
        public static string FirmDateFunction_Format_FirmYearEnd(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmDateFunction_Format_FirmYearEnd", currentCulture);
        }
        
        public static string FirmDateFunction_MonthBeginDate(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmDateFunction_MonthBeginDate", currentCulture);
        }
        
        public static string FirmDateFunction_MonthEndDate(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmDateFunction_MonthEndDate", currentCulture);
        }
        
        public static string FirmDateFunction_PeriodAgingFirst(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmDateFunction_PeriodAgingFirst", currentCulture);
        }
        
        public static string FirmDateFunction_PeriodAgingHeader(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmDateFunction_PeriodAgingHeader", currentCulture);
        }
        
        public static string FirmDateFunction_PeriodAgingLast(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmDateFunction_PeriodAgingLast", currentCulture);
        }
        
        public static string FirmDateFunction_PeriodBeginDate(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmDateFunction_PeriodBeginDate", currentCulture);
        }
        
        public static string FirmDateFunction_PeriodEndDate(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmDateFunction_PeriodEndDate", currentCulture);
        }
        
        public static string FirmDateFunction_WeekBeginDate(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmDateFunction_WeekBeginDate", currentCulture);
        }
        
        public static string FirmDateFunction_WeekEndDate(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmDateFunction_WeekEndDate", currentCulture);
        }
        
        public static string FirmDateFunction_YearBeginDate(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmDateFunction_YearBeginDate", currentCulture);
        }
        
        public static string FirmDateFunction_YearEndDate(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("FirmDateFunction_YearEndDate", currentCulture);
        }
        
        public static string GroupingString_DetailGroupDescription(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("GroupingString_DetailGroupDescription", currentCulture);
        }
        
        public static string GroupingString_DetailGroupID(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("GroupingString_DetailGroupID", currentCulture);
        }
        
        public static string GroupingString_Format_GroupDescription(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("GroupingString_Format_GroupDescription", currentCulture);
        }
        
        public static string GroupingString_Format_GroupID(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("GroupingString_Format_GroupID", currentCulture);
        }
        
        public static string LoggedInStaff_Format_StaffDateTimeStamp(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("LoggedInStaff_Format_StaffDateTimeStamp", currentCulture);
        }
        
        public static string ReportOptionDate_Format_DetailLineColumnDateFrom(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionDate_Format_DetailLineColumnDateFrom", currentCulture);
        }
        
        public static string ReportOptionDate_Format_DetailLineColumnDateTo(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionDate_Format_DetailLineColumnDateTo", currentCulture);
        }
        
        public static string ReportOptionDate_Format_DetailLineDateFrom(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionDate_Format_DetailLineDateFrom", currentCulture);
        }
        
        public static string ReportOptionDate_Format_DetailLineDateTo(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionDate_Format_DetailLineDateTo", currentCulture);
        }
        
        public static string ReportOptionDate_ReportDate(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionDate_ReportDate", currentCulture);
        }
        
        public static string ReportOptionString_DetailByDirection(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionString_DetailByDirection", currentCulture);
        }
        
        public static string ReportOptionString_DetailBySelection(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionString_DetailBySelection", currentCulture);
        }
        
        public static string ReportOptionString_DetailBySortOn(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionString_DetailBySortOn", currentCulture);
        }
        
        public static string ReportOptionString_DetailByText(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionString_DetailByText", currentCulture);
        }
        
        public static string ReportOptionString_DetailLineBasedOnHeader(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionString_DetailLineBasedOnHeader", currentCulture);
        }
        
        public static string ReportOptionString_DetailLineBasedOnOption(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionString_DetailLineBasedOnOption", currentCulture);
        }
        
        public static string ReportOptionString_DetailLineHeader(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionString_DetailLineHeader", currentCulture);
        }
        
        public static string ReportOptionString_DetailLineLabel(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionString_DetailLineLabel", currentCulture);
        }
        
        public static string ReportOptionString_DetailLineOption(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionString_DetailLineOption", currentCulture);
        }
        
        public static string ReportOptionString_FilterOptionMethod(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionString_FilterOptionMethod", currentCulture);
        }
        
        public static string ReportOptionString_FilterOptionRange(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionString_FilterOptionRange", currentCulture);
        }
        
        public static string ReportOptionString_FilterOptionSelection(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionString_FilterOptionSelection", currentCulture);
        }
        
        public static string ReportOptionString_GroupByDirection(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionString_GroupByDirection", currentCulture);
        }
        
        public static string ReportOptionString_GroupByPageBreaks(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionString_GroupByPageBreaks", currentCulture);
        }
        
        public static string ReportOptionString_GroupBySelection(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionString_GroupBySelection", currentCulture);
        }
        
        public static string ReportOptionString_GroupBySortOn(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionString_GroupBySortOn", currentCulture);
        }
        
        public static string ReportOptionString_GroupByText(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionString_GroupByText", currentCulture);
        }
        
        public static string ReportOptionString_ReportDateHeader(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionString_ReportDateHeader", currentCulture);
        }
        
        public static string ReportOptionString_ReportDateOption(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("ReportOptionString_ReportDateOption", currentCulture);
        }
        
        public static string String_Description(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("String_Description", currentCulture);
        }
        
        public static string String_ID(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("String_ID", currentCulture);
        }
        
        public static string String_Key_OrderEntered(System.Globalization.CultureInfo currentCulture) {
            return ResourceManager.GetString("String_Key_OrderEntered", currentCulture);
        }
    }
}
