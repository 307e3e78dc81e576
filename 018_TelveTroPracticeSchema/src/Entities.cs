using System.CodeDom.Compiler;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    using System;
    using System.Data;
    using TelveTro.Common;
    using TelveTro.Common.Dates;
    using TelveTro.Common.Schema;
    using TelveTro.Common.DataService;
    using TelveTro.PracticeSchema.TableModules;
    using TelveTro.Common.TypedDataSets;

    [GeneratedCode("make-expression-statics.pl", "1.0.0.0")]
    public static class Entities
    {
        private const string TimeFormat = "yyyy'-'MM'-'dd HH':'mm':'ss";

        private const string DateFormat = "yyyyMMdd";

        private const string ItfClientStatementSelection = "dbo.itf_Client_Statement_Selection";

        private const string ItfScheduleEntryWithinRange = "dbo.itf_Schedule_Entry_Within_Range";

        private const string ItfScheduleItemCompleteInRange = "dbo.itf_Schedule_Item_Complete_In_Range";

        private const string ItfScheduleItemStartInRangeOrOpen = "dbo.itf_Schedule_Item_Start_In_Range_Or_Open";

        private const string ItfScheduleItemStartInRange = "dbo.itf_Schedule_Item_Start_In_Range";

        private const string ItfScheduleItemWithinRangeOrOpenBefore = "dbo.itf_Schedule_Item_Within_Range_Or_Open_Before";

        private const string ItfScheduleItemWithinRange = "dbo.itf_Schedule_Item_Within_Range";

        private const string ItfScheduleItemWithIsOpenNow = "dbo.itf_Schedule_Item_With_Is_Open_Now";

        private const string ItfComputeServiceCharges = "dbo.itf_Compute_Service_Charges";

        private static FieldReference[] ScheduleItemColumnList()
        {
            var columnList = new FieldReference[] {
                Fields.AssignedStaffIdList, Fields.AssignedStaffList, Fields.BudgetedHours, new FieldReference("create_date_utc"),
                Fields.CurrentDueDateUtc, Fields.CurrentDueDateExclusiveUtc, Fields.Description, Fields.IsAllDayEvent,
                Fields.IsOpen, Fields.IsOpenNow, Fields.PriorityKey, Fields.ScheduleItemKey,
                Fields.ScheduleItemNote, Fields.ScheduleItemSeriesKey, Fields.ActivityKey, Fields.ClientKey,
                Fields.EngagementKey, Fields.TrackingDescriptionKey, Fields.ReminderDateUtc, Fields.ScheduledBenefitStatusKey,
                Fields.ApprovedStaffKey, Fields.ApprovedDate, Fields.ScheduledPhoneCallStatusKey, Fields.WithContactKey,
                Fields.OfContactKey, Fields.ScheduleItemTypeKey, Fields.StaffAssignmentMethodKey,
                Fields.TargetCompleteDateUtc, Fields.TargetCompleteDateExclusiveUtc, Fields.TargetStartDateUtc, Fields.UpdateStaffKey,
                Fields.UpdateDateUtc, Fields.StaffQualificationsFilterKey
            };
            return columnList;
        }

        private static void RequireLocalDateTime(DateTime lowerTimeInclusiveLocal, DateTime upperTimeExclusiveLocal)
        {
            TelveTro.Common.DateTimeTools.RequireDateTimeKind(lowerTimeInclusiveLocal, DateTimeKind.Local);
            TelveTro.Common.DateTimeTools.RequireDateTimeKind(upperTimeExclusiveLocal, DateTimeKind.Local);
        }

        private static Expression GetQueryReference(string itfName, DateTime nowTimeUtc, DateTime nowDate, DateTime lowerTimeInclusiveUtc, DateTime upperTimeExclusiveUtc, DateTime lowerDateInclusive, DateTime upperDateExclusive)
        {
            TelveTro.Common.DateTimeTools.RequireDateTimeKind(nowTimeUtc, DateTimeKind.Utc);
            TelveTro.Common.DateTimeTools.RequireDateTimeKind(lowerTimeInclusiveUtc, DateTimeKind.Utc);
            TelveTro.Common.DateTimeTools.RequireDateTimeKind(upperTimeExclusiveUtc, DateTimeKind.Utc);
            return new QueryReference(StringFormatter.Format("SELECT * FROM {0}('{1}', '{2}', '{3}', '{4}', '{5}', '{6}')", itfName, nowTimeUtc.ToString(TimeFormat), nowDate.Date.ToString(DateFormat), lowerTimeInclusiveUtc.ToString(TimeFormat), upperTimeExclusiveUtc.ToString(TimeFormat), lowerDateInclusive.Date.ToString(DateFormat), upperDateExclusive.Date.ToString(DateFormat)), ScheduleItemColumnList());
        }

        public static Expression StaffTimeRecap => SheetEntry.DropAllBut(Fields.ActivityKey, Fields.Units, Fields.StaffKey, Fields.EntryDate).Join(Activity.DropAllBut(Fields.ActivityClassKey, Fields.ActivityKey, Fields.ActivityMethodKey), Fields.ActivityKey).Restrict(Fields.ActivityMethodKey == Enumerations.ActivityMethod.Service).SummarizeBy(new FieldReference[] {Fields.StaffKey, Fields.EntryDate}, Fields.BillableTotal.DefinedAs(Expression.Sum(Expression.Case(Fields.ActivityClassKey == Enumerations.ActivityClass.Billable, Fields.Units, true, 0.0))), Fields.NonbillableTotal.DefinedAs(Expression.Sum(Expression.Case(Fields.ActivityClassKey == Enumerations.ActivityClass.NonBillable, Fields.Units, true, 0.0))), Fields.AdministrativeTotal.DefinedAs(Expression.Sum(Expression.Case(Fields.ActivityClassKey == Enumerations.ActivityClass.Administrative, Fields.Units, true, 0.0))), Fields.TotalHours.DefinedAs(Expression.Sum(Fields.Units))).DropAllBut(Fields.StaffKey, Fields.EntryDate, Fields.BillableTotal, Fields.NonbillableTotal, Fields.AdministrativeTotal, Fields.TotalHours);

        public static String GetSqlFormattedDate(DateTime dateTime) => StringFormatter.Format("'{0}'", dateTime.Date.ToString(DateFormat));

        public static String GetSqlFormattedTime(DateTime dateTime) => StringFormatter.Format("'{0}'", dateTime.ToString(TimeFormat));

        public static Expression ClientStatementSelection(DateTime upperDateExclusive) => new QueryReference(StringFormatter.Format("SELECT * FROM {0}({1})", ItfClientStatementSelection, GetSqlFormattedDate(upperDateExclusive)), Fields.ClientKey, Fields.ClientClientId, Fields.GalsaVelscription, Fields.ClientOfficeOfficeId, Fields.ClientPartnerStaffStaffId, Fields.ClientManagerStaffStaffId, Fields.OpenDate, Fields.PostedOpenAmount, Fields.OldestBalanceDays, Fields.NewestInvoiceDate, Fields.NewestEntryDate);

        private static DateTime ToWholeMinutes(DateTime time)
        {
            if (time.Millisecond == 0 && time.Second == 0)
            {
                return time;
            }
            return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, 0, time.Kind);
        }

        public static Expression ScheduleEntryWithinRange(DateTime nowTimeUtc, DateTimeRange rangeUtc)
        {
            // Efficiency improvement: truncate all dates down to the whole minute before interacting with the database.
            var lowerTimeInclusiveUtc = ToWholeMinutes(rangeUtc.LowerInclusive);
            var upperTimeExclusiveUtc = ToWholeMinutes(rangeUtc.UpperExclusive);
            nowTimeUtc = ToWholeMinutes(nowTimeUtc);

            TelveTro.Common.DateTimeTools.RequireDateTimeKind(nowTimeUtc, DateTimeKind.Utc);
            TelveTro.Common.DateTimeTools.RequireDateTimeKind(lowerTimeInclusiveUtc, DateTimeKind.Utc);
            TelveTro.Common.DateTimeTools.RequireDateTimeKind(upperTimeExclusiveUtc, DateTimeKind.Utc);
            var columnList = new FieldReference[] {
                Fields.CreateChangesetKey, Fields.UpdateChangesetKey, Fields.ScheduleEntryKey, Fields.ScheduleItemKey,
                Fields.StaffKey, Fields.ScheduleEntryStartUtc, Fields.ScheduleEntryDuration, Fields.ScheduleEntryScheduled,
                Fields.ScheduleEntryStartTimeZoneKey, Fields.ScheduleEntryEndTimeZoneKey, Fields.ScheduleEntryEndUtc, Fields.ScheduleEntryScheduledWithinRange,
                Fields.CalendarCategoryKey
            };
            return new QueryReference(StringFormatter.Format("SELECT * FROM {0}('{1}', '{2}', '{3}')", ItfScheduleEntryWithinRange, nowTimeUtc.ToString(TimeFormat), lowerTimeInclusiveUtc.ToString(TimeFormat), upperTimeExclusiveUtc.ToString(TimeFormat)), columnList);
        }

        public static Expression ScheduleItemWithIsOpenNow(DateTime nowLocal)
        {
            TelveTro.Common.DateTimeTools.RequireDateTimeKind(nowLocal, DateTimeKind.Local);
            return ScheduleItemWithIsOpenNow(nowLocal.ToUniversalTime(),  nowLocal.Date);
        }

        private static Expression ScheduleItemWithIsOpenNow(DateTime nowTimeUtc, DateTime nowDate)
        {
            TelveTro.Common.DateTimeTools.RequireDateTimeKind(nowTimeUtc, DateTimeKind.Utc);
            return new QueryReference(StringFormatter.Format("SELECT * FROM {0}('{1}', '{2}')", ItfScheduleItemWithIsOpenNow, nowTimeUtc.ToString(TimeFormat), nowDate.Date.ToString(DateFormat)), ScheduleItemColumnList());
        }

        public static Expression ScheduleItemWithinRange(DateTime nowLocal, DateTimeRange rangeLocal)
        {
            RequireLocalDateTime(nowLocal, rangeLocal.LowerInclusive);
            return ScheduleItemWithinRange(nowLocal.ToUniversalTime(), nowLocal.Date, rangeLocal.LowerInclusive.ToUniversalTime(), rangeLocal.UpperExclusive.ToUniversalTime(),
                rangeLocal.LowerInclusive.Date, rangeLocal.UpperExclusive.Date);
        }

        private static Expression ScheduleItemWithinRange(DateTime nowTimeUtc, DateTime nowDate, DateTime lowerTimeInclusiveUtc, DateTime upperTimeExclusiveUtc, DateTime lowerDateInclusive, DateTime upperDateExclusive)
        {
            return GetQueryReference(ItfScheduleItemWithinRange, nowTimeUtc, nowDate, lowerTimeInclusiveUtc, upperTimeExclusiveUtc, lowerDateInclusive, upperDateExclusive);
        }

        public static Expression ScheduleItemWithinRangeOrOpenBefore(DateTime nowLocal, DateTime lowerTimeInclusiveLocal, DateTime upperTimeExclusiveLocal)
        {
            TelveTro.Common.DateTimeTools.RequireDateTimeKind(nowLocal, DateTimeKind.Local);
            RequireLocalDateTime(lowerTimeInclusiveLocal, upperTimeExclusiveLocal);

            return ScheduleItemWithinRangeOrOpenBefore(nowLocal.ToUniversalTime(), nowLocal.Date, lowerTimeInclusiveLocal.ToUniversalTime(), upperTimeExclusiveLocal.ToUniversalTime(), lowerTimeInclusiveLocal.Date, upperTimeExclusiveLocal.Date);
        }

        public static Expression ScheduleItemWithinRangeOrOpenBefore(DateTime nowLocal, DateTimeRange rangeLocal)
        {
            RequireLocalDateTime(nowLocal, rangeLocal.LowerInclusive);
            return ScheduleItemWithinRangeOrOpenBefore(nowLocal.ToUniversalTime(), nowLocal.Date, rangeLocal.LowerInclusive.ToUniversalTime(), rangeLocal.UpperExclusive.ToUniversalTime(),
                rangeLocal.LowerInclusive.Date, rangeLocal.UpperExclusive.Date);
        }

        private static Expression ScheduleItemWithinRangeOrOpenBefore(DateTime nowTimeUtc, DateTime nowDate, DateTime lowerTimeInclusiveUtc, DateTime upperTimeExclusiveUtc, DateTime lowerDateInclusive, DateTime upperDateExclusive)
        {
            return GetQueryReference(ItfScheduleItemWithinRangeOrOpenBefore, nowTimeUtc, nowDate, lowerTimeInclusiveUtc, upperTimeExclusiveUtc, lowerDateInclusive, upperDateExclusive);
        }

        public static Expression ScheduleItemStartInRange(DateTime lowerTimeInclusiveLocal, DateTime upperTimeExclusiveLocal)
        {
            RequireLocalDateTime(lowerTimeInclusiveLocal, upperTimeExclusiveLocal);

            return ScheduleItemStartInRange(lowerTimeInclusiveLocal.ToUniversalTime(), upperTimeExclusiveLocal.ToUniversalTime(), lowerTimeInclusiveLocal.Date, upperTimeExclusiveLocal.Date);
        }

        private static Expression ScheduleItemStartInRange(DateTime lowerTimeInclusiveUtc, DateTime upperTimeExclusiveUtc, DateTime lowerDateInclusive, DateTime upperDateExclusive)
        {
            DateTime now = DateTime.Now;
            return ScheduleItemStartInRange(now.ToUniversalTime(), now.Date, lowerTimeInclusiveUtc, upperTimeExclusiveUtc, lowerDateInclusive, upperDateExclusive);
        }

        private static Expression ScheduleItemStartInRange(DateTime nowTimeUtc, DateTime nowDate, DateTime lowerTimeInclusiveUtc, DateTime upperTimeExclusiveUtc, DateTime lowerDateInclusive, DateTime upperDateExclusive)
        {
            return GetQueryReference(ItfScheduleItemStartInRange, nowTimeUtc, nowDate, lowerTimeInclusiveUtc, upperTimeExclusiveUtc, lowerDateInclusive, upperDateExclusive);
        }

        public static Expression ScheduleItemStartInRangeOrOpenBefore(DateTime lowerTimeInclusiveLocal, DateTime upperTimeExclusiveLocal)
        {
            RequireLocalDateTime(lowerTimeInclusiveLocal, upperTimeExclusiveLocal);

            return ScheduleItemStartInRangeOrOpenBefore(lowerTimeInclusiveLocal.ToUniversalTime(), upperTimeExclusiveLocal.ToUniversalTime(), lowerTimeInclusiveLocal.Date, upperTimeExclusiveLocal.Date);
        }

        private static Expression ScheduleItemStartInRangeOrOpenBefore(DateTime lowerTimeInclusiveUtc, DateTime upperTimeExclusiveUtc, DateTime lowerDateInclusive, DateTime upperDateExclusive)
        {
            DateTime now = DateTime.Now;
            return ScheduleItemStartInRangeOrOpenBefore(now.ToUniversalTime(), now.Date, lowerTimeInclusiveUtc, upperTimeExclusiveUtc, lowerDateInclusive, upperDateExclusive);
        }

        private static Expression ScheduleItemStartInRangeOrOpenBefore(DateTime nowTimeUtc, DateTime nowDate, DateTime lowerTimeInclusiveUtc, DateTime upperTimeExclusiveUtc, DateTime lowerDateInclusive, DateTime upperDateExclusive)
        {
            return GetQueryReference(ItfScheduleItemStartInRangeOrOpen, nowTimeUtc, nowDate, lowerTimeInclusiveUtc, upperTimeExclusiveUtc, lowerDateInclusive, upperDateExclusive);
        }

        public static Expression ScheduleItemCompleteInRange(DateTime lowerTimeInclusiveLocal, DateTime upperTimeExclusiveLocal)
        {
            RequireLocalDateTime(lowerTimeInclusiveLocal, upperTimeExclusiveLocal);

            return ScheduleItemCompleteInRange(lowerTimeInclusiveLocal.ToUniversalTime(), upperTimeExclusiveLocal.ToUniversalTime(), lowerTimeInclusiveLocal.Date, upperTimeExclusiveLocal.Date);
        }

        private static Expression ScheduleItemCompleteInRange(DateTime lowerTimeInclusiveUtc, DateTime upperTimeExclusiveUtc, DateTime lowerDateInclusive, DateTime upperDateExclusive)
        {
            DateTime now = DateTime.Now;
            return ScheduleItemCompleteInRange(now.ToUniversalTime(), now.Date, lowerTimeInclusiveUtc, upperTimeExclusiveUtc, lowerDateInclusive, upperDateExclusive);
        }

        private static Expression ScheduleItemCompleteInRange(DateTime nowTimeUtc, DateTime nowDate, DateTime lowerTimeInclusiveUtc, DateTime upperTimeExclusiveUtc, DateTime lowerDateInclusive, DateTime upperDateExclusive)
        {
            return GetQueryReference(ItfScheduleItemCompleteInRange, nowTimeUtc, nowDate, lowerTimeInclusiveUtc, upperTimeExclusiveUtc, lowerDateInclusive, upperDateExclusive);
        }

        public static Expression ScheduleItemQualifiedFor([NotNull] ICommonDataService dataService, [NotNull] Expression expression, int staffKey)
        {
            if (dataService == null)
            {
                throw new ArgumentNullException(nameof(dataService));
            }
            if (expression is null)
            {
                throw new ArgumentNullException(nameof(expression));
            }

            var expr = expression.Distinct(Fields.StaffQualificationsFilterKey);
            var rows = dataService.QueryTable(expr).Rows;

            var filterKeys = new System.Collections.Generic.HashSet<int>();
            FilterConfigurationDataSet filterDataSet = null;
            bool anyHasNoKey = false;
            foreach (DataRow row in rows)
            {
                if (row[ScheduleItemEntity.StaffQualificationsFilterKey] is int filterKey)
                {
                    if (filterDataSet == null)
                    {
                        filterDataSet = new FilterConfigurationDataSet();
                        FilterProvider filterProvider = new FilterProvider(dataService.Clone());
                        filterProvider.RefreshFilter(filterDataSet);
                    }

                    FilterConfigurationDataSet.FilterRow filter = filterDataSet.Filter.FindByFilterID(filterKey);
                    var staffKeysInFilter = TableModules.Staff.StaffKeysInFilter(dataService, filter, (Fields.StaffKey == staffKey));
                    if (staffKeysInFilter.Contains(staffKey))
                        filterKeys.Add(filterKey);
                }
                else
                    anyHasNoKey = true;
            }

            var hasNoKey = default(Expression);
            if (anyHasNoKey)
                hasNoKey = Fields.StaffQualificationsFilterKey.IsNull();

            var inKeys = (Expression)false;
            if (filterKeys.Count > 0)
                inKeys = Fields.StaffQualificationsFilterKey.In(Expression.ToArray(filterKeys));

            return expression.Restrict(hasNoKey | inKeys);
        }

        public static Expression LedgerEntryComputeServiceCharges(DateTime serviceChargeDateExclusive)
        {
            String sql = StringFormatter.Format("SELECT * FROM {0}({1})", ItfComputeServiceCharges, GetSqlFormattedDate(serviceChargeDateExclusive));
            var fields = new[] {
                new FieldReference("calculated_amount"),
                new FieldReference("amount"),
                new FieldReference("days_to_charge_for"),
                new FieldReference("days_since_last_service_charge"),
                new FieldReference("days_since_due_date"),
                new FieldReference("days_since_calculate_from_date"),
                new FieldReference("service_charge__ledger_entry_KEY"),
                new FieldReference("past_due__ledger_entry_KEY"),
                new FieldReference("real_amount"),
                new FieldReference("ledger_entry_service_charge_KEY"),
                new FieldReference("open_date"),
                new FieldReference("ledger_entry_KEY"),
                new FieldReference("posted_open_amount"),
                new FieldReference("live_open_amount"),
                new FieldReference("row_version"),
                new FieldReference("update__staff_KEY"),
                new FieldReference("update_date_utc"),
                new FieldReference("bank_account_KEY"),
                new FieldReference("control_date"),
                new FieldReference("ledger_entry_type_KEY"),
                new FieldReference("client_KEY"),
                new FieldReference("entry_date"),
                new FieldReference("entry_number"),
                new FieldReference("reference"),
                new FieldReference("client__client_id"),
                new FieldReference("client__description"),
                new FieldReference("client__office__office_id"),
                new FieldReference("client__partner__staff__staff_id"),
                new FieldReference("client__manager__staff__staff_id"),
                new FieldReference("grace_days"),
                new FieldReference("service_charge_type_KEY"),
                new FieldReference("annual_rate"),
                new FieldReference("minimum_balance"),
                new FieldReference("minimum_charge"),
                new FieldReference("use_maximum_charge"),
                new FieldReference("maximum_charge"),
                new FieldReference("round"),
                new FieldReference("due_date"),
                new FieldReference("date_of_last_service_charge")
            };
            return new QueryReference(sql, fields);
        }

        public static Expression LedgerEntryOpenItemsBySubsidiary(DateTime openDate)
        {
            return new QueryReference(InvariantCulture.Format("SELECT * FROM dbo.itf_Ledger_Entry_Open_Items_By_Subsidiary('{0:yyyy-MM-dd}')", openDate),
                Fields.ClientKey, Fields.LedgerEntryKey, Fields.LedgerEntryTypeKey, Fields.EntryDate, Fields.Reference, Fields.EntryNumber, Fields.SubmittalStatusKey,
                Fields.NormalSign, Fields.Amount, Fields.PostedOpenAmount);
        }

        public static Expression ScheduleItemFirstInSeries
        {
            get
            {
                var sel_1 = ScheduleItem.Restrict(Fields.ScheduleItemSeriesKey.IsNotNull())
                    .DropAllBut(Fields.ScheduleItemSeriesKey, Fields.CurrentDueDateExclusiveUtc)
                    .SummarizeBy(new[] { Fields.ScheduleItemSeriesKey },
                        Fields.CurrentDueDateExclusiveUtc.DefinedAs(Expression.Min(Fields.CurrentDueDateExclusiveUtc)));
                var sel_2 = ScheduleItem.Restrict(Fields.ScheduleItemSeriesKey.IsNotNull())
                    .DropAllBut(Fields.ScheduleItemKey, Fields.CurrentDueDateExclusiveUtc, Fields.ScheduleItemSeriesKey)
                    .SummarizeBy(new[] { Fields.ScheduleItemSeriesKey, Fields.CurrentDueDateExclusiveUtc },
                        Fields.ScheduleItemKey.DefinedAs(Expression.Min(Fields.ScheduleItemKey)));
                return sel_1.Join(sel_2, Fields.ScheduleItemSeriesKey, Fields.CurrentDueDateExclusiveUtc);
            }
        }

        [NotNull]
        public static Expression ProjectsToExtend(int clientStatusEventKey)
        {
            return new QueryReference(InvariantCulture.Format("select * from dbo.itf_Projects_To_Extend({0})", clientStatusEventKey));
        }

        public static readonly TableReference AccountsReceivableDetail = new TableReference("Accounts_Receivable_Detail");

        public static readonly TableReference AccountsReceivableRecapPortletData = new TableReference("Accounts_Receivable_Recap_Portlet_Data");

        public static readonly TableReference AccruableBenefit = new TableReference("Accruable_Benefit");

        public static readonly TableReference AccruableBenefitAllowanceByMonth = new TableReference("Accruable_Benefit_Allowance_By_Month");

        public static readonly TableReference AccruableBenefitAllowanceByStaffLevel = new TableReference("Accruable_Benefit_Allowance_By_Staff_Level");

        public static readonly TableReference ActiveFilter = new TableReference("Active_Filter");

        public static readonly TableReference Activity = new TableReference("Activity");

        public static readonly TableReference ActivityCategory = new TableReference("Activity_Category");

        public static readonly TableReference ActivityClass = new TableReference("Activity_Class");

        public static readonly TableReference ActivityList = new TableReference("Activity_List");

        public static readonly TableReference ActivityMethod = new TableReference("Activity_Method");

        public static readonly TableReference ActivityStatus = new TableReference("Activity_Status");

        public static readonly TableReference ActivitySurchargeMethod = new TableReference("Activity_Surcharge_Method");

        public static readonly TableReference AdditionalContact = new TableReference("Additional_Contact");

        public static readonly TableReference Address = new TableReference("Address");

        public static readonly TableReference AdministrativeActivityType = new TableReference("Administrative_Activity_Type");

        public static readonly TableReference AlertLevel = new TableReference("Alert_Level");

        public static readonly TableReference Attachment = new TableReference("Attachment");

        public static readonly TableReference AttachmentContent = new TableReference("Attachment_Content");

        public static readonly TableReference BackupHistory = new TableReference("Backup_History");

        public static readonly TableReference BankAccount = new TableReference("Bank_Account");

        public static readonly TableReference Benefit = new TableReference("Benefit");

        public static readonly TableReference BenefitEntryType = new TableReference("Benefit_Entry_Type");

        public static readonly TableReference BenefitFactor = new TableReference("Benefit_Factor");

        public static readonly TableReference BenefitType = new TableReference("Benefit_Type");

        public static readonly TableReference BillingDecision = new TableReference("Billing_Decision");

        public static readonly TableReference BillingDecisionCollection = new TableReference("Billing_Decision_Collection");

        public static readonly TableReference BillingDecisionTaxCollection = new TableReference("Billing_Decision_Tax_Collection");

        public static readonly TableReference BillingDecisionTaxingAuthority = new TableReference("Billing_Decision_Taxing_Authority");

        public static readonly TableReference BillingDecisionTaxingAuthorityInvoiceDetailBillingView = new TableReference("Billing_Decision_Taxing_Authority_Invoice_Detail_Billing_View");

        public static readonly TableReference BillingMethod = new TableReference("Billing_Method");

        public static readonly TableReference BillingRateType = new TableReference("Billing_Rate_Type");

        public static readonly TableReference BillingReview = new TableReference("Billing_Review");

        public static readonly TableReference BillingSelectionByClientView = new TableReference("Billing_Selection_By_Client_View");

        public static readonly TableReference BillingSelectionByEngagementView = new TableReference("Billing_Selection_By_Engagement_View");

        public static readonly TableReference BillingSelectionByProjectView = new TableReference("Billing_Selection_By_Project_View");

        public static readonly TableReference BillingSummaryPortlet = new TableReference("Billing_Summary_Portlet");

        public static readonly TableReference BillingWorksheet = new TableReference("Billing_Worksheet");

        public static readonly TableReference BudgetGeneration = new TableReference("Budget_Generation");

        public static readonly TableReference CalendarCategory = new TableReference("Calendar_Category");

        public static readonly TableReference Changeset = new TableReference("Changeset");

        public static readonly TableReference ChangesetActive = new TableReference("Changeset_Active");

        public static readonly TableReference ChangesetModifiedTable = new TableReference("Changeset_Modified_Table");

        public static readonly TableReference Client = new TableReference("Client");

        public static readonly TableReference ClientArBalance = new TableReference("Client_Ar_Balance");

        public static readonly TableReference ClientClass = new TableReference("Client_Class");

        public static readonly TableReference ClientDateCache = new TableReference("Client_Date_Cache");

        public static readonly TableReference ClientFinancialData = new TableReference("Client_Financial_Data");

        public static readonly TableReference ClientFinancialDataDescription = new TableReference("Client_Financial_Data_Description");

        public static readonly TableReference ClientShortcut = new TableReference("Client_Shortcut");

        public static readonly TableReference ClientShortcutGroup = new TableReference("Client_Shortcut_Group");

        public static readonly TableReference ClientStaffGrouping = new TableReference("Client_Staff_Grouping");

        public static readonly TableReference ClientStaffGroupingType = new TableReference("Client_Staff_Grouping_Type");

        public static readonly TableReference ClientStatus = new TableReference("Client_Status");

        public static readonly TableReference ClientStatusEvent = new TableReference("Client_Status_Event");

        public static readonly TableReference Contact = new TableReference("Contact");

        public static readonly TableReference ContactAddress = new TableReference("Contact_Address");

        public static readonly TableReference ContactAddressType = new TableReference("Contact_Address_Type");

        public static readonly TableReference ContactCategory = new TableReference("Contact_Category");

        public static readonly TableReference ContactContactCategory = new TableReference("Contact_Contact_Category");

        public static readonly TableReference ContactEmail = new TableReference("Contact_Email");

        public static readonly TableReference ContactEmailType = new TableReference("Contact_Email_Type");

        public static readonly TableReference ContactPhone = new TableReference("Contact_Phone");

        public static readonly TableReference ContactPhoneType = new TableReference("Contact_Phone_Type");

        public static readonly TableReference ContactType = new TableReference("Contact_Type");

        public static readonly TableReference CreditCard = new TableReference("Credit_Card");

        public static readonly TableReference CreditCardType = new TableReference("Credit_Card_Type");

        public static readonly TableReference CustomChart = new TableReference("Custom_Chart");

        public static readonly TableReference CustomChartType = new TableReference("Custom_Chart_Type");

        public static readonly TableReference CustomField = new TableReference("Custom_Field");

        public static readonly TableReference CustomFieldType = new TableReference("Custom_Field_Type");

        public static readonly TableReference CustomFieldview = new TableReference("Custom_Fieldview");

        public static readonly TableReference CustomFieldviewType = new TableReference("Custom_Fieldview_Type");

        public static readonly TableReference CustomFormula = new TableReference("Custom_Formula");

        public static readonly TableReference CustomFormulaDataType = new TableReference("Custom_Formula_Data_Type");

        public static readonly TableReference CustomGrouping = new TableReference("Custom_Grouping");

        public static readonly TableReference CustomPortlet = new TableReference("Custom_Portlet");

        public static readonly TableReference CustomPortletType = new TableReference("Custom_Portlet_Type");

        public static readonly TableReference CustomValue = new TableReference("Custom_Value");

        public static readonly TableReference DailyTimePortletData = new TableReference("Daily_Time_Portlet_Data");

        public static readonly TableReference DashboardLayout = new TableReference("Dashboard_Layout");

        public static readonly TableReference DashboardLayoutType = new TableReference("Dashboard_Layout_Type");

        public static readonly TableReference DataServerAvailableMedia = new TableReference("Data_Server_Available_Media");

        public static readonly TableReference DataServerBackupFileInfo = new TableReference("Data_Server_Backup_File_Info");

        public static readonly TableReference DataServerBackupLabel = new TableReference("Data_Server_Backup_Label");

        public static readonly TableReference DataServerDirectoryTree = new TableReference("Data_Server_Directory_Tree");

        public static readonly TableReference DatabaseProperty = new TableReference("Database_Property");

        public static readonly TableReference DatasharingApplication = new TableReference("Datasharing_Application");

        public static readonly TableReference DatasharingGroup = new TableReference("Datasharing_Group");

        public static readonly TableReference DatasharingPath = new TableReference("Datasharing_Path");

        public static readonly TableReference Department = new TableReference("Department");

        public static readonly TableReference DepartmentGroupingType = new TableReference("Department_Grouping_Type");

        public static readonly TableReference Digit = new TableReference("Digit");

        public static readonly TableReference DigitaVatPeriod = new TableReference("Digita_Vat_Period");

        public static readonly TableReference EducationAccountancy = new TableReference("Education_Accountancy");

        public static readonly TableReference EducationAccountancyCategory = new TableReference("Education_Accountancy_Category");

        public static readonly TableReference EducationAccountancyType = new TableReference("Education_Accountancy_Type");

        public static readonly TableReference EducationCredit = new TableReference("Education_Credit");

        public static readonly TableReference EducationDeliveryFormat = new TableReference("Education_Delivery_Format");

        public static readonly TableReference EducationSponsor = new TableReference("Education_Sponsor");

        public static readonly TableReference EmailAddress = new TableReference("Email_Address");

        public static readonly TableReference Engagement = new TableReference("Engagement");

        public static readonly TableReference EngagementList = new TableReference("Engagement_List");

        public static readonly TableReference EngagementStatus = new TableReference("Engagement_Status");

        public static readonly TableReference EngagementSurchargeMethod = new TableReference("Engagement_Surcharge_Method");

        public static readonly TableReference EngagementTemplate = new TableReference("Engagement_Template");

        public static readonly TableReference EngagementType = new TableReference("Engagement_Type");

        public static readonly TableReference Entity = new TableReference("Entity");

        public static readonly TableReference EventClassPropertyType = new TableReference("Event_Class_Property_Type");

        public static readonly TableReference EventClassType = new TableReference("Event_Class_Type");

        public static readonly TableReference EventType = new TableReference("Event_Type");

        public static readonly TableReference FeedChannel = new TableReference("Feed_Channel");

        public static readonly TableReference FeedChannelItem = new TableReference("Feed_Channel_Item");

        public static readonly TableReference FeedChannelItemEnclosure = new TableReference("Feed_Channel_Item_Enclosure");

        public static readonly TableReference FeedChannelItemStaffRead = new TableReference("Feed_Channel_Item_Staff_Read");

        public static readonly TableReference FeedPortlet = new TableReference("Feed_Portlet");

        public static readonly TableReference FileTransfer = new TableReference("File_Transfer");

        public static readonly TableReference FileTransferEvent = new TableReference("File_Transfer_Event");

        public static readonly TableReference FileTransferEventType = new TableReference("File_Transfer_Event_Type");

        public static readonly TableReference FileTransferFile = new TableReference("File_Transfer_File");

        public static readonly TableReference FileTransferFileSignatureStatus = new TableReference("File_Transfer_File_Signature_Status");

        public static readonly TableReference FileTransferFileStatus = new TableReference("File_Transfer_File_Status");

        public static readonly TableReference FileTransferStatus = new TableReference("File_Transfer_Status");

        public static readonly TableReference FileTransferType = new TableReference("File_Transfer_Type");

        public static readonly TableReference FinancialSummary = new TableReference("Financial_Summary");

        public static readonly TableReference Firm = new TableReference("Firm");

        public static readonly TableReference FirmDashboardLayout = new TableReference("Firm_Dashboard_Layout");

        public static readonly TableReference FirmDate = new TableReference("Firm_Date");

        public static readonly TableReference FirmDateType = new TableReference("Firm_Date_Type");

        public static readonly TableReference FirmShortcut = new TableReference("Firm_Shortcut");

        public static readonly TableReference FirmShortcutGroup = new TableReference("Firm_Shortcut_Group");

        public static readonly TableReference GLEntryExport = new TableReference("GL_Entry_Export");

        public static readonly TableReference GLEntryExportAccountingMethod = new TableReference("GL_Entry_Export_Accounting_Method");

        public static readonly TableReference GLEntryExportBillAmountBasis = new TableReference("GL_Entry_Export_Bill_Amount_Basis");

        public static readonly TableReference GLEntryExportOption = new TableReference("GL_Entry_Export_Option");

        public static readonly TableReference GLEntryExportTaxBasis = new TableReference("GL_Entry_Export_Tax_Basis");

        public static readonly TableReference GLEntryExportType = new TableReference("GL_Entry_Export_Type");

        public static readonly TableReference GofileroomWorkflow = new TableReference("Gofileroom_Workflow");

        public static readonly TableReference HistoryAction = new TableReference("History_Action");

        public static readonly TableReference IntegrationApplication = new TableReference("Integration_Application");

        public static readonly TableReference IntegrationCustomValue = new TableReference("Integration_Custom_Value");

        public static readonly TableReference IntegrationInvoice = new TableReference("Integration_Invoice");

        public static readonly TableReference IntegrationInvoicePriorPayment = new TableReference("Integration_Invoice_Prior_Payment");

        public static readonly TableReference IntegrationSheetEntry = new TableReference("Integration_Sheet_Entry");

        public static readonly TableReference Interaction = new TableReference("Interaction");

        public static readonly TableReference InteractionAssociation = new TableReference("Interaction_Association");

        public static readonly TableReference InteractionClient = new TableReference("Interaction_Client");

        public static readonly TableReference InteractionContact = new TableReference("Interaction_Contact");

        public static readonly TableReference InteractionContactAssociation = new TableReference("Interaction_Contact_Association");

        public static readonly TableReference InteractionContactAssociationToContact = new TableReference("Interaction_Contact_Association_To_Contact");

        public static readonly TableReference InteractionContactAssociationToOfClient = new TableReference("Interaction_Contact_Association_To_Of_Client");

        public static readonly TableReference InteractionContactAssociationToOfOffice = new TableReference("Interaction_Contact_Association_To_Of_Office");

        public static readonly TableReference InteractionContactAssociationToOfStaff = new TableReference("Interaction_Contact_Association_To_Of_Staff");

        public static readonly TableReference InteractionContactAssociationToStaff = new TableReference("Interaction_Contact_Association_To_Staff");

        public static readonly TableReference InteractionEmailAddress = new TableReference("Interaction_Email_Address");

        public static readonly TableReference InteractionLink = new TableReference("Interaction_Link");

        public static readonly TableReference InteractionPhoneNumber = new TableReference("Interaction_Phone_Number");

        public static readonly TableReference InteractionSubtype = new TableReference("Interaction_Subtype");

        public static readonly TableReference InteractionType = new TableReference("Interaction_Type");

        public static readonly TableReference Invoice = new TableReference("Invoice");

        public static readonly TableReference InvoiceFormatStorageStyle = new TableReference("Invoice_Format_Storage_Style");

        public static readonly TableReference InvoiceOffice = new TableReference("Invoice_Office");

        public static readonly TableReference ItemTags = new TableReference("Item_Tags");

        public static readonly TableReference LastTableModification = new TableReference("Last_Table_Modification");

        public static readonly TableReference LedgerEntry = new TableReference("Ledger_Entry");

        public static readonly TableReference LedgerEntryAging = new TableReference("Ledger_Entry_Aging");

        public static readonly TableReference LedgerEntryApplication = new TableReference("Ledger_Entry_Application");

        public static readonly TableReference LedgerEntryOpenItemForClient = new TableReference("Ledger_Entry_Open_Item_For_Client");

        public static readonly TableReference LedgerEntryRecap = new TableReference("Ledger_Entry_Recap");

        public static readonly TableReference LedgerEntryServiceCharge = new TableReference("Ledger_Entry_Service_Charge");

        public static readonly TableReference LedgerEntrySubmittal = new TableReference("Ledger_Entry_Submittal");

        public static readonly TableReference LedgerEntrySubmittalResult = new TableReference("Ledger_Entry_Submittal_Result");

        public static readonly TableReference LedgerEntrySubtype = new TableReference("Ledger_Entry_Subtype");

        public static readonly TableReference LedgerEntryTaxingAuthoritySummary = new TableReference("Ledger_Entry_Taxing_Authority_Summary");

        public static readonly TableReference LedgerEntryType = new TableReference("Ledger_Entry_Type");

        public static readonly TableReference LegacyContactPortalMapping = new TableReference("Legacy_Contact_Portal_Mapping");

        public static readonly TableReference Link = new TableReference("Link");

        public static readonly TableReference LinkGroup = new TableReference("Link_Group");

        public static readonly TableReference LinkType = new TableReference("Link_Type");

        public static readonly TableReference LostReason = new TableReference("Lost_Reason");

        public static readonly TableReference LostTo = new TableReference("Lost_To");

        public static readonly TableReference MonitoredEvent = new TableReference("Monitored_Event");

        public static readonly TableReference MonitoredEventAction = new TableReference("Monitored_Event_Action");

        public static readonly TableReference MonthInfo = new TableReference("Month_Info");

        public static readonly TableReference ObservedHoliday = new TableReference("Observed_Holiday");

        public static readonly TableReference Office = new TableReference("Office");

        public static readonly TableReference OfficeGroupingType = new TableReference("Office_Grouping_Type");

        public static readonly TableReference OnlineInvoice = new TableReference("Online_Invoice");

        public static readonly TableReference OnlinePayment = new TableReference("Online_Payment");

        public static readonly TableReference OptionList = new TableReference("Option_List");

        public static readonly TableReference OutlookContactSynchronizationFolder = new TableReference("Outlook_Contact_Synchronization_Folder");

        public static readonly TableReference OutlookContactSynchronizationProfile = new TableReference("Outlook_Contact_Synchronization_Profile");

        public static readonly TableReference OutlookIndexFolderFirm = new TableReference("Outlook_Index_Folder_Firm");

        public static readonly TableReference OutlookItem = new TableReference("Outlook_Item");

        public static readonly TableReference OutlookStore = new TableReference("Outlook_Store");

        public static readonly TableReference PortalUser = new TableReference("Portal_User");

        public static readonly TableReference PortalUserType = new TableReference("Portal_User_Type");

        public static readonly TableReference PracticeUser = new TableReference("Practice_User");

        public static readonly TableReference PrintOption = new TableReference("Print_Option");

        public static readonly TableReference Priority = new TableReference("Priority");

        public static readonly TableReference Privilege = new TableReference("Privilege");

        public static readonly TableReference PrivilegeDependency = new TableReference("Privilege_Dependency");

        public static readonly TableReference ProductionAndBillingPosted = new TableReference("Production_And_Billing_Posted");

        public static readonly TableReference Project = new TableReference("Project");

        public static readonly TableReference ProjectExtension = new TableReference("Project_Extension");

        public static readonly TableReference ProjectGenerationMethod = new TableReference("Project_Generation_Method");

        public static readonly TableReference ProjectTemplate = new TableReference("Project_Template");

        public static readonly TableReference ProjectTemplateAssignment = new TableReference("Project_Template_Assignment");

        public static readonly TableReference ProjectTemplateDefinition = new TableReference("Project_Template_Definition");

        public static readonly TableReference ProjectTemplateDefinitionExtension = new TableReference("Project_Template_Definition_Extension");

        public static readonly TableReference ProjectTemplateDefinitionImported = new TableReference("Project_Template_Definition_Imported");

        public static readonly TableReference ProjectTemplateEntity = new TableReference("Project_Template_Entity");

        public static readonly TableReference ProjectTemplateExtension = new TableReference("Project_Template_Extension");

        public static readonly TableReference RateType = new TableReference("Rate_Type");

        public static readonly TableReference ReceiptEntryLedgerEntryApplication = new TableReference("Receipt_Entry_Ledger_Entry_Application");

        public static readonly TableReference RecordedEvent = new TableReference("Recorded_Event");

        public static readonly TableReference RecordedEventNotification = new TableReference("Recorded_Event_Notification");

        public static readonly TableReference RecordedEventNotificationStaffPortlet = new TableReference("Recorded_Event_Notification_Staff_Portlet");

        public static readonly TableReference RecurrenceExpirationMethod = new TableReference("Recurrence_Expiration_Method");

        public static readonly TableReference RecurrenceGenerationMethod = new TableReference("Recurrence_Generation_Method");

        public static readonly TableReference RecurrenceMethod = new TableReference("Recurrence_Method");

        public static readonly TableReference RecurringBill = new TableReference("Recurring_Bill");

        public static readonly TableReference RecurringBillMethod = new TableReference("Recurring_Bill_Method");

        public static readonly TableReference ReferralSource = new TableReference("Referral_Source");

        public static readonly TableReference ReferralType = new TableReference("Referral_Type");

        public static readonly TableReference ReportBasedPortlet = new TableReference("Report_Based_Portlet");

        public static readonly TableReference ReportCategory = new TableReference("Report_Category");

        public static readonly TableReference ReportDefinition = new TableReference("Report_Definition");

        public static readonly TableReference ReportDefinitionPrivilegeDependency = new TableReference("Report_Definition_Privilege_Dependency");

        public static readonly TableReference ReportDefinitionProduct = new TableReference("Report_Definition_Product");

        public static readonly TableReference ReportDefinitionSecurityGroup = new TableReference("Report_Definition_Security_Group");

        public static readonly TableReference ReportImage = new TableReference("Report_Image");

        public static readonly TableReference ReportProfile = new TableReference("Report_Profile");

        public static readonly TableReference ReportProfileReportDefinition = new TableReference("Report_Profile_Report_Definition");

        public static readonly TableReference ReportRequest = new TableReference("ReportRequest");

        public static readonly TableReference ReportType = new TableReference("Report_Type");

        public static readonly TableReference RestrictedClearanceStaff = new TableReference("Restricted_Clearance_Staff");

        public static readonly TableReference ReviewInvoice = new TableReference("Review_Invoice");

        public static readonly TableReference RoundingMethod = new TableReference("Rounding_Method");

        public static readonly TableReference ScheduleEntry = new TableReference("Schedule_Entry");

        public static readonly TableReference ScheduleItem = new TableReference("Schedule_Item");

        public static readonly TableReference ScheduleItemAssignment = new TableReference("Schedule_Item_Assignment");

        public static readonly TableReference ScheduleItemBudgetRemainingEntry = new TableReference("Schedule_Item_Budget_Remaining_Entry");

        public static readonly TableReference ScheduleItemGenerationDate = new TableReference("Schedule_Item_Generation_Date");

        public static readonly TableReference ScheduleItemLastInSeries = new TableReference("Schedule_Item_Last_In_Series");

        public static readonly TableReference ScheduleItemPendingReminder = new TableReference("Schedule_Item_Pending_Reminder");

        public static readonly TableReference ScheduleItemReminderRecordedEvent = new TableReference("Schedule_Item_Reminder_Recorded_Event");

        public static readonly TableReference ScheduleItemSeries = new TableReference("Schedule_Item_Series");

        public static readonly TableReference ScheduleItemType = new TableReference("Schedule_Item_Type");

        public static readonly TableReference ScheduledBenefitStatus = new TableReference("Scheduled_Benefit_Status");

        public static readonly TableReference ScheduledPhoneCallStatus = new TableReference("Scheduled_Phone_Call_Status");

        public static readonly TableReference SecurityGroup = new TableReference("Security_Group");

        public static readonly TableReference ServiceCharge = new TableReference("Service_Charge");

        public static readonly TableReference ServiceChargeType = new TableReference("Service_Charge_Type");

        public static readonly TableReference SheetEntry = new TableReference("Sheet_Entry");

        public static readonly TableReference SheetEntryAging = new TableReference("Sheet_Entry_Aging");

        public static readonly TableReference SheetEntryIntegratedInvoice = new TableReference("Sheet_Entry_Integrated_Invoice");

        public static readonly TableReference SheetEntryOpenValueCache = new TableReference("Sheet_Entry_Open_Value_Cache");

        public static readonly TableReference SheetEntryRecurring = new TableReference("Sheet_Entry_Recurring");

        public static readonly TableReference SheetEntryType = new TableReference("Sheet_Entry_Type");

        public static readonly TableReference SheetsInvoiceDetailBillingView = new TableReference("Sheets_Invoice_Detail_Billing_View");

        public static readonly TableReference SheetsInvoiceDetailSelectionView = new TableReference("Sheets_Invoice_Detail_Selection_View");

        public static readonly TableReference SheetsInvoiceReviewView = new TableReference("Sheets_Invoice_Review_View");

        public static readonly TableReference Staff = new TableReference("Staff");

        public static readonly TableReference StaffAreaRating = new TableReference("Staff_Area_Rating");

        public static readonly TableReference StaffAssignmentMethod = new TableReference("Staff_Assignment_Method");

        public static readonly TableReference StaffBenefit = new TableReference("Staff_Benefit");

        public static readonly TableReference StaffBenefitEntry = new TableReference("Staff_Benefit_Entry");

        public static readonly TableReference StaffBillingRate = new TableReference("Staff_Billing_Rate");

        public static readonly TableReference StaffEducationCost = new TableReference("Staff_Education_Cost");

        public static readonly TableReference StaffEducationCredit = new TableReference("Staff_Education_Credit");

        public static readonly TableReference StaffGroupingType = new TableReference("Staff_Grouping_Type");

        public static readonly TableReference StaffLevel = new TableReference("Staff_Level");

        public static readonly TableReference StaffLocator = new TableReference("Staff_Locator");

        public static readonly TableReference StaffLocatorStatus = new TableReference("Staff_Locator_Status");

        public static readonly TableReference StaffRateTable = new TableReference("Staff_Rate_Table");

        public static readonly TableReference StaffReportDefinition = new TableReference("Staff_Report_Definition");

        public static readonly TableReference StaffSecurityGroup = new TableReference("Staff_Security_Group");

        public static readonly TableReference StaffShortcut = new TableReference("Staff_Shortcut");

        public static readonly TableReference StaffShortcutGroup = new TableReference("Staff_Shortcut_Group");

        public static readonly TableReference StaffSkillArea = new TableReference("Staff_Skill_Area");

        public static readonly TableReference StaffSkillAreaRating = new TableReference("Staff_Skill_Area_Rating");

        public static readonly TableReference StaffSkillRating = new TableReference("Staff_Skill_Rating");

        public static readonly TableReference StaffStatus = new TableReference("Staff_Status");

        public static readonly TableReference StaffTarget = new TableReference("Staff_Target");

        public static readonly TableReference StaffTargetHours = new TableReference("Staff_Target_Hours");

        public static readonly TableReference StaffTargetRange = new TableReference("Staff_Target_Range");

        public static readonly TableReference StaffTimeByActivityPortletData = new TableReference("Staff_Time_By_Activity_Portlet_Data");

        public static readonly TableReference StandardText = new TableReference("Standard_Text");

        public static readonly TableReference StatementSelection = new TableReference("Statement_Selection");

        public static readonly TableReference StatusEvent = new TableReference("Status_Event");

        public static readonly TableReference StatusEventType = new TableReference("Status_Event_Type");

        public static readonly TableReference SubmittalStatus = new TableReference("Submittal_Status");

        public static readonly TableReference TableInformation = new TableReference("Table_Information");

        public static readonly TableReference Tag = new TableReference("Tag");

        public static readonly TableReference TaggedItem = new TableReference("Tagged_Item");

        public static readonly TableReference TargetDateMethod = new TableReference("Target_Date_Method");

        public static readonly TableReference Task = new TableReference("Task");

        public static readonly TableReference TaskTemplate = new TableReference("Task_Template");

        public static readonly TableReference TaskTemplateAssignment = new TableReference("Task_Template_Assignment");

        public static readonly TableReference TaxArea = new TableReference("Tax_Area");

        public static readonly TableReference TaxAreaTaxingAuthority = new TableReference("Tax_Area_Taxing_Authority");

        public static readonly TableReference TaxingAuthority = new TableReference("Taxing_Authority");

        public static readonly TableReference TaxingAuthorityType = new TableReference("Taxing_Authority_Type");

        public static readonly TableReference Term = new TableReference("Term");

        public static readonly TableReference TimeStyle = new TableReference("Time_Style");

        public static readonly TableReference TimeZone = new TableReference("Time_Zone");

        public static readonly TableReference Timer = new TableReference("Timer");

        public static readonly TableReference TrackingDescription = new TableReference("Tracking_Description");

        public static readonly TableReference UpdateDataChangeLog = new TableReference("Update_Data_Change_Log");

        public static readonly TableReference UserPreference = new TableReference("User_Preference");

        public static readonly TableReference UserPreferenceCustomFieldColumn = new TableReference("User_Preference_Custom_Field_Column");

        public static readonly TableReference UserPreferenceDefaultEntryDate = new TableReference("User_Preference_Default_Entry_Date");

        public static readonly TableReference UserPreferenceDefaultInvoiceDate = new TableReference("User_Preference_Default_Invoice_Date");

        public static readonly TableReference UserPreferenceDefaultSheetDate = new TableReference("User_Preference_Default_Sheet_Date");

        public static readonly TableReference UserPreferenceDefaultWipDate = new TableReference("User_Preference_Default_Wip_Date");

        public static readonly TableReference UserSessionStatus = new TableReference("User_Session_Status");

        public static readonly TableReference ValidDate = new TableReference("Valid_Date");

        public static readonly TableReference WebPagePortlet = new TableReference("Web_Page_Portlet");

        public static readonly TableReference WipRecap = new TableReference("Wip_Recap");

        public static readonly TableReference WonReason = new TableReference("Won_Reason");
    }
}
