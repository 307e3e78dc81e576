/*
 * Supplies the texts that custom report layouts are brought up to, and a helper that re-spaces a
 * text box and the formula text box beside it within one report section. The texts are tables that
 * map a resource key to its display text. Formula_ and FormulaCount_/FormulaTotal_ values carry
 * bracketed formula text such as [Singular Term(Client)], Header_ values are plain captions, and
 * Title_ values mix both. Each table property builds a new collection on every read. A separate
 * private list holds seven keys, each of which is also defined in the LayoutUpdate_2012_2_0_4
 * table. PaperSizeUtility instances take their layout and updater info from the owning
 * CustomReportLayoutUpdater, while the static helper works only on the layout passed to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.CustomLayout
{
    //-------------------------------------------
    // CLASS: CustomReportLayoutUpdater
    //-------------------------------------------
    internal partial class CustomReportLayoutUpdater
    {
        #region Class StringExternalizerUtility

        private partial class StringExternalizerUtility
        {
            /// <summary>
            /// Largest table: formula texts come first, then Header_ captions, the letter body and
            /// Title_ texts. FormulaCount_ values wrap Count(Key(...)) or Distinct Count(...) in a
            /// caption, and the six FormulaTotal_GroupDescription values differ only in the group
            /// number 1 to 6 passed to Group Description. Keys must be distinct inside one
            /// initializer, because the collection initializer calls Dictionary.Add, which throws
            /// ArgumentException on a repeated key.
            /// </summary>
            internal static Dictionary<string, string> LayoutUpdate_2012_2_0_4
            {
                // Nothing is cached: each read allocates a new dictionary, so a caller that edits
                // the result cannot change what the next read returns.
                get
                {
                    // Letter_Body takes its value from LetterBody rather than from a literal;
                    // every other value here is a string literal. Seven keys in this table
                    // (Header_SortName, Header_Comment_BillerNote_,
                    // Formula_BillingWorksheet_Comment, Header_Office, Header_Partner,
                    // Header_CurrencySymbol_WithUnderline, Header_Extension_Short) are also listed
                    // in DeletedAndRenamedResources.
                    return new Dictionary<string, string>
                        {
                            // Section: CustomFormula
                            
                            {"Formula_Assigned_Attendee", "[Singular Term(Project:Assigned)] Attendee"},
                            {"Formula_Assigned_Hours", "[Singular Term(Project:Assigned)] Hours"},
                            {"Formula_BillingDecisionCollection_Reference", "Reference: [Ledger Entry reference(Billing Decision Collection collection source  ledger entry(Billing Decision Collection))]"},
                            {"Formula_BillingWorksheet_Biller", "*Biller: [Billing Worksheet biller note(Billing Worksheet)]"},
                            {"Formula_BillingWorksheet_Comment", "Comment: [Billing Worksheet comment(Billing Worksheet)]"},
                            {"Formula_GalsaVelarSalutationName", "Dear [Contact Salutation Name(Client contact(Client))]:"},
                            {"Formula_Client_Email", "E-mail: [Contact Email email(Primary Email(Client contact(Client)))]"},
                            {"Formula_Client_ID", "[Singular Term(Client)] ID"},
                            {"Formula_Client_Name", "[Singular Term(Client)] Name"},
                            {"Formula_Contact_Name", "[Singular Term(Contact)] Name"},
                            {"Formula_DetailLineOption_AvailableHours", "Available Hours: [Detail Line Option(1)] by [Detail Line Based On Option(1)]"},
                            {"Formula_Engagement_Description", "[Singular Term(Engagement)] Description"},
                            {"Formula_Engagement_ID", "[Singular Term(Engagement)] ID"},
                            {"Formula_PageNumber", "Page [Page Number]"},
                            {"Formula_PageNumber_PageCount", "Page [Page Number] of [Page Count]"},
                            {"Formula_Project_Description", "[Singular Term(Project)] Description"},
                            {"Formula_Project_Notes", "[Singular Term(Project)] Notes"},
                            {"Formula_Project_Number", "[Singular Term(Project)] Number"},
                            {"Formula_ServiceCharge_Date", "[Singular Term(Firm:Service Charge)] Date"},
                            {"Formula_Staff_Cost", "[Singular Term(Staff)] Cost"},
                            {"Formula_Staff_Description", "[Singular Term(Staff)] Description"},
                            {"Formula_Staff_ID", "[Singular Term(Staff)] ID"},
                            {"Formula_Task_Detail", "[Singular Term(Project:Task)] Detail:"},
                            {"FormulaCount_Activity", "[Singular Term(Activity)] count = [Count(Key(Activity))]"},
                            {"FormulaCount_ActivityCategory", "[Singular Term(Activity)] [Singular Term(Activity:Category)] count = [Count(Key(Activity Category))]"},
                            {"FormulaCount_Client", "[Singular Term(Client)] count = [Count(Key(Client))]"},
                            {"FormulaCount_Department", "[Singular Term(Staff:Department)] count = [Count(Key(Department))]"},
                            {"FormulaCount_Engagement", "[Singular Term(Engagement)] count = [Count(Key(Engagement))]"},
                            {"FormulaCount_Engagement_Client", "[Singular Term(Client)] count = [Distinct Count(Key(Engagement client(Engagement)))]"},
                            {"FormulaCount_EngagementCategory", "[Singular Term(Engagement)] [Singular Term(Engagement:Category)] count = [Count(Key(Engagement Type))]"},
                            {"FormulaCount_EngagementTemplate", "[Singular Term(Engagement)] Template count = [Count(Key(Engagement Template))]"},
                            {"FormulaCount_Entity", "[Singular Term(Client:Entity)] count = [Count(Key(Entity))]"},
                            {"FormulaCount_Project", "Total [Singular Term(Project)] count = [Count(Key(Project))]"},
                            {"FormulaCount_ProjectTemplate", "[Singular Term(Project)] Template count = [Count(Key(Project Template))]"},
                            {"FormulaCount_Staff", "[Singular Term(Staff)] count = [Count(Key(Staff))]"},
                            {"FormulaCount_StaffLevel", "[Singular Term(Staff)] [Singular Term(Staff:Level)] count = [Count(Key(Staff Level))]"},
                            {"FormulaCount_StandardText", "Standard Text count = [Count(Key(Standard Text))]"},
                            {"FormulaCount_Task", "Total [Singular Term(Project:Task)] count = [Count(Key(Task))]"},
                            {"FormulaTotal_AR_GalsaVelscription", "[Description(Ledger Entry client(Ledger Entry))] Totals"},
                            {"FormulaTotal_GalsaVelscription", "[Description(Client)] Totals"},
                            {"FormulaTotal_GroupDescription1", "[Group Description(1)] Totals"},
                            {"FormulaTotal_GroupDescription2", "[Group Description(2)] Totals"},
                            {"FormulaTotal_GroupDescription3", "[Group Description(3)] Totals"},
                            {"FormulaTotal_GroupDescription4", "[Group Description(4)] Totals"},
                            {"FormulaTotal_GroupDescription5", "[Group Description(5)] Totals"},
                            {"FormulaTotal_GroupDescription6", "[Group Description(6)] Totals"},
                            {"FormulaTotal_Project", "[Singular Term(Project)] Totals"},
                            {"FormulaTotal_ServiceCharge", "Total [Plural Term(Firm:Service Charge)]"},

                            // Section: Resource (alphabetically ordered)
                        
                            {"Header_Accountancy", "Accountancy"},
                            {"Header_AccountsReceivableOpenItems", "Accounts Receivable Open Items"},
                            {"Header_Actual", "Actual"},
                            {"Header_ActualComplete", "Actual Complete"},
                            {"Header_ActualRate", "Actual Rate"},
                            {"Header_ActualStart", "Actual Start"},
                            {"Header_Adjusted", "Adjusted"},
                            {"Header_Adjustments", "Adjustments"},
                            {"Header_Adjustments_", "Adjustments:"},
                            {"Header_Administrative_Short", "Admin"},
                            {"Header_AgedExpensesBilled_Standard", "Aged Expenses Billed (std)"},
                            {"Header_AgedTimeBilled_Standard", "Aged Time Billed (std)"},
                            {"Header_AgingWIPAndAR_", "Aging WIP & A/R"},
                            {"Header_Amount", "Amount"},
                            {"Header_AmountDue", "Amount Due"},
                            {"Header_AmountDue_", "Amount Due:"},
                            {"Header_AmountEnclosed_", "Amount Enclosed:"},
                            {"Header_Application", "Application"},
                            {"Header_Applied", "Applied"},
                            {"Header_AR_", "A/R"},
                            {"Header_AR_Aging", "A/R Aging"},
                            {"Header_Associations", "Associations"},
                            {"Header_AvailableHours", "Available Hours"},
                            {"Header_AverageDaysToCollect", "Average Days To Collect"},
                            {"Header_Balance", "Balance"},
                            {"Header_BeginningBalance", "Beginning Balance"},
                            {"Header_BeginningBalance_Short", "Beg Bal"},
                            {"Header_Billable", "Billable"},
                            {"Header_BillableAmount", "Billable Amount"},
                            {"Header_BillablePercent_Short", "Billable %"},
                            {"Header_BillAmount", "Bill Amount"},
                            {"Header_Billed", "Billed"},
                            {"Header_BilledAmount", "Billed Amount"},
                            {"Header_BilledTimeAndExpenses", "Billed Time & Expenses"},
                            {"Header_Biller", "Biller"},
                            {"Header_BillingAdjustments", "Billing Adjustments"},
                            {"Header_BillingInstructions_", "* Billing Instructions:"},
                            {"Header_BillingRate", "Billing Rate"},
                            {"Header_BillingSummary", "Billing Summary"},
                            {"Header_Budget", "Budget"},
                            {"Header_BudgetAmount", "Budget Amount"},
                            {"Header_BudgetAmount_Short", "Bdgt Amount"},
                            {"Header_BudgetHours", "Budget Hours"},
                            {"Header_BudgetHours_Short", "Bdgt Hours"},
                            {"Header_CalendarDetail_", "Calendar Detail:"},
                            {"Header_CardNumber_Short_", "Card #:"},
                            {"Header_CardType_", "Card Type:"},
                            {"Header_Carryover", "Carryover"},
                            {"Header_Class", "Class"},
                            {"Header_Collected", "Collected"},
                            {"Header_CollectedAmount", "Collected Amount"},
                            {"Header_Comment", "Comment"},
                            {"Header_Comment_", "Comment:"},
                            {"Header_Comment_BillerNote_", "Comment / Biller Note (*Biller:)"},
                            {"Header_Compensated_Short", "Comp"},
                            {"Header_Complete", "Complete"},
                            {"Header_Cost", "Cost"},
                            {"Header_CostPerCredit", "Cost Per Credit"},
                            {"Header_CourseCost", "Course Cost"},
                            {"Header_Credit", "Credit"},
                            {"Header_CreditCardReturns", "Credit Card Returns"},
                            {"Header_CreditMemos", "Credit Memos"},
                            {"Header_Credits", "Credits"},
                            {"Header_CurrencySymbol_WithUnderline", "$______________"},
                            {"Header_CurrentDueDate", "Current Due Date"},
                            {"Header_CurrentExpensesBilled_Standard", "Current Expenses Billed (std)"},
                            {"Header_CurrentExpensesProduced", "Current Expenses Produced"},
                            {"Header_CurrentTimeBilled_Standard", "Current Time Billed (std)"},
                            {"Header_CurrentTimeProduced", "Current Time Produced"},
                            {"Header_Date", "Date"},
                            {"Header_Date_", "Date:"},
                            {"Header_Dates", "Dates"},
                            {"Header_DateTime", "Date/Time"},
                            {"Header_Debit", "Debit"},
                            {"Header_DebitMemos", "Debit Memos"},
                            {"Header_DeliveryFormat", "Delivery Format"},
                            {"Header_Description", "Description"},
                            {"Header_Detail_", "Detail:"},
                            {"Header_DetailBy_", "Detail By:"},
                            {"Header_DirectCost", "Direct Cost"},
                            {"Header_Discount", "Discount"},
                            {"Header_Discounts", "Discounts"},
                            {"Header_DueDate", "Due Date"},
                            {"Header_DueDate_", "Due Date:"},
                            {"Header_Earned", "Earned"},
                            {"Header_Email", "E-mail"},
                            {"Header_Email_", "E-mail:"},
                            {"Header_End", "End"},
                            {"Header_EndingBalance", "Ending Balance"},
                            {"Header_EntryDate", "Entry Date"},
                            {"Header_Expense_", "Expense:"},
                            {"Header_ExpenseAmount", "Expense Amount"},
                            {"Header_Expenses", "Expenses"},
                            {"Header_ExpensesBilled_Standard", "Expenses Billed (std)"},
                            {"Header_ExpensesWriteDown", "Expenses Write Down"},
                            {"Header_ExpensesWriteUp", "Expenses Write Up"},
                            {"Header_ExpirationDate_Short_", "Exp Date:"},
                            {"Header_Extension_Short", "Ext"},
                            {"Header_ForProfessionalServiceRendered_", "For professional service rendered as follows:"},
                            {"Header_GroupBy_", "Group By:"},
                            {"Header_GroupTotals", "Group Totals"},
                            {"Header_Hours", "Hours"},
                            {"Header_HoursUnits", "Hours/Units"},
                            {"Header_HoursUnits_Short", "Hrs/Units"},
                            {"Header_HoursUnits_WithDashes", "- - - - H o u r s / U n i t s - - - -"},
                            {"Header_ID", "ID"},
                            {"Header_ID_", "ID:"},
                            {"Header_Initials", "Initials"},
                            {"Header_Invoice_", "Invoice:"},
                            {"Header_InvoiceAmount", "Invoice Amount"},
                            {"Header_Invoiced", "Invoiced"},
                            {"Header_InvoiceNumber", "Invoice Number"},
                            {"Header_Invoices", "Invoices"},
                            {"Header_InvoiceTotal", "Invoice Total"},
                            {"Header_LastInvoice", "Last Invoice"},
                            {"Header_LastInvoiceAndReceipt", "Last Invoice & Receipt"},
                            {"Header_LastInvoicePaymentAmount_Short", "Last Inv/Pmt Amount"},
                            {"Header_LastInvoicePaymentDate_Short", "Last Inv/Pmt Date"},
                            {"Header_LastReceipt", "Last Receipt"},
                            {"Header_LessTotalBilled", "Less Total Billed"},
                            {"Header_Location", "Location"},
                            {"Header_LossReason", "Loss Reason"},
                            {"Header_LostDate", "Lost Date"},
                            {"Header_LostTo", "Lost To"},
                            {"Header_Margin", "Margin"},
                            {"Header_MarkupFactor", "Markup Factor"},
                            {"Header_Name", "Name"},
                            {"Header_NameDescription", "Name/Description"},
                            {"Header_NetProgress", "Net Progress"},
                            {"Header_NetTime", "Net Time"},
                            {"Header_NonBillable_Short", "Non-Bill"},
                            {"Header_NonSufficientFunds", "Non-Sufficient Funds"},
                            {"Header_Of", "Of"},
                            {"Header_Office", "Office"},
                            {"Header_Open", "Open"},
                            {"Header_Order", "Order"},
                            {"Header_OriginalDueDate", "Original Due Date"},
                            {"Header_OriginalRate", "Original Rate"},
                            {"Header_Partner", "Partner"},
                            {"Header_PastDueAmount", "Past Due Amount"},
                            {"Header_PercentTotal_Short", "% Total"},
                            {"Header_Phone_", "Phone:"},
                            {"Header_PleaseReturnThisPortionWithPayment", "Please return this portion with payment."},
                            {"Header_Previous24PeriodHistory", "Previous 24 Period History"},
                            {"Header_PrimaryAddress", "Primary Address"},
                            {"Header_PrimaryPhone", "Primary Phone"},
                            {"Header_Priority", "Priority"},
                            {"Header_Produced", "Produced"},
                            {"Header_Progress", "Progress"},
                            {"Header_ProgressAmount", "Progress Amount"},
                            {"Header_ProgressBillAmount", "Progress Bill Amount"},
                            {"Header_ProgressBilled", "Progress Billed"},
                            {"Header_Rate", "Rate"},
                            {"Header_RateDescription", "Rate Description"},
                            {"Header_RatePerHourUnit", "Rate per Hour/Unit"},
                            {"Header_RateUnitPrice", "Rate/Unit Price"},
                            {"Header_Ready", "Ready"},
                            {"Header_RealPercent_Short", "Real %"},
                            {"Header_Receipts", "Receipts"},
                            {"Header_Received", "Received"},
                            {"Header_Reference", "Reference"},
                            {"Header_Reference_", "Reference:"},
                            {"Header_ReferredBy", "Referred By"},
                            {"Header_Remaining", "Remaining"},
                            {"Header_RemainingHours", "Remaining Hours"},
                            {"Header_ReportDate_", "Report Date:"},
                            {"Header_ReportOptionsSelected", "Report Options Selected"},
                            {"Header_ReportTotals", "Report Totals"},
                            {"Header_Reviewer", "Reviewer"},
                            {"Header_ScheduledHours", "Scheduled Hours"},
                            {"Header_ScheduledHours_Short", "Sch Hours"},
                            {"Header_SheetDate", "Sheet Date"},
                            {"Header_Signature_", "Signature:"},
                            {"Header_SortName", "Sort Name"},
                            {"Header_Source", "Source"},
                            {"Header_Sponsor", "Sponsor"},
                            {"Header_Start", "Start"},
                            {"Header_StartDate", "Start Date"},
                            {"Header_Status", "Status"},
                            {"Header_Subject", "Subject"},
                            {"Header_Surcharge", "Surcharge"},
                            {"Header_Surcharges", "Surcharges"},
                            {"Header_Target", "Target"},
                            {"Header_TargetComplete", "Target Complete"},
                            {"Header_TargetComplete_Short", "Trgt Complete"},
                            {"Header_TargetStart", "Target Start"},
                            {"Header_TargetStart_Short", "Trgt Start"},
                            {"Header_TargetWorkHours", "Target Work Hours"},
                            {"Header_TaxableAmount", "Taxable Amount"},
                            {"Header_TaxAmount", "Tax Amount"},
                            {"Header_TaxingAuthority", "Taxing Authority"},
                            {"Header_Time", "Time"},
                            {"Header_Time_", "Time:"},
                            {"Header_TimeAmount", "Time Amount"},
                            {"Header_TimeAndExpenseBilled_Standard", "Time & Expense Billed (std)"},
                            {"Header_TimeAndExpenseBilledAmount", "Time & Expense Billed Amount"},
                            {"Header_TimeAndExpensesAvailableToBeBilled", "Time & Expenses Available to be billed"},
                            {"Header_TimeBilled_Standard", "Time Billed (std)"},
                            {"Header_TimeWriteDown", "Time Write Down"},
                            {"Header_TimeWriteUp", "Time Write Up"},
                            {"Header_Title", "Title"},
                            {"Header_Total", "Total"},
                            {"Header_TotalAR_", "Total A/R"},
                            {"Header_TotalBilled", "Total Billed"},
                            {"Header_TotalBillingAdjustments", "Total Billing Adjustments"},
                            {"Header_TotalCollected", "Total Collected"},
                            {"Header_TotalCost", "Total Cost"},
                            {"Header_TotalCurrentProduced", "Total Current Produced"},
                            {"Header_TotalExposure", "Total Exposure"},
                            {"Header_TotalHoursUnits", "Total Hours/Units"},
                            {"Header_TotalInvoiced", "Total Invoiced"},
                            {"Header_TotalTime", "Total Time"},
                            {"Header_Tracking", "Tracking"},
                            {"Header_Type", "Type"},
                            {"Header_Unapplied", "Unapplied"},
                            {"Header_Units", "Units"},
                            {"Header_UnscheduledHours", "Unscheduled Hours"},
                            {"Header_Used", "Used"},
                            {"Header_Variance", "Variance"},
                            {"Header_Web_", "Web:"},
                            {"Header_WIP", "WIP"},
                            {"Header_WIPAging", "WIP Aging"},
                            {"Header_WIPAmount", "WIP Amount"},
                            {"Header_WonDate", "Won Date"},
                            {"Header_WonReason", "Won Reason"},
                            {"Header_WorkLoad", "Work Load"},
                            {"Header_WriteOffs", "Write Offs"},
                            {"Letter_Body", LetterBody},
                            {"Title_AccountsReceivableRecap", "Accounts Receivable Recap"},
                            {"Title_ActivityCategoryList", "List of [Singular Term(Activity)] [Plural Term(Activity:Category)]"},
                            {"Title_ActivityList", "List of [Plural Term(Activity)]"},
                            {"Title_ARApplications", "Accounts Receivable Applications"},
                            {"Title_ARLedger", "Accounts Receivable Ledger"},
                            {"Title_ARSummary", "Accounts Receivable Summary"},
                            {"Title_BilledTaxSummary", "Billed Tax Summary"},
                            {"Title_BillingAnalysis", "Billing Analysis"},
                            {"Title_BillingWorksheet", "Billing Worksheet"},
                            {"Title_CalendarList", "Calendar Listing"},
                            {"Title_ClientEngagementList", "List of [Singular Term(Client)]/[Plural Term(Engagement)]"},
                            {"Title_ClientGroupings", "List of [Singular Term(Client)] Groupings"},
                            {"Title_ClientInvestmentAnalysis", "[Singular Term(Client)] Investment Analysis"},
                            {"Title_ClientList", "List of [Plural Term(Client)]"},
                            {"Title_ClientsLost", "[Plural Term(Client)]/Prospects Lost"},
                            {"Title_ClientsWon", "[Plural Term(Client)] Won"},
                            {"Title_CollectionSummary", "Collection Summary"},
                            {"Title_ContactList", "[Singular Term(Contact)] Listing"},
                            {"Title_CPECourseCostAnalysis", "[Singular Term(Schedule Item:CPE Course)] Cost Analysis"},
                            {"Title_CPECourseCreditList", "[Singular Term(Schedule Item:CPE Course)] Credit Listing"},
                            {"Title_DepartmentList", "List of [Plural Term(Staff:Department)]"},
                            {"Title_EngagementCategoryList", "List of [Singular Term(Engagement)] [Plural Term(Engagement:Category)]"},
                            {"Title_EngagementTemplateList", "List of [Singular Term(Engagement)] Templates"},
                            {"Title_EntityList", "List of [Plural Term(Client:Entity)]"},
                            {"Title_InteractionListing", "[Singular Term(Interaction)] Listing"},
                            {"Title_InvoiceJournal", "Invoice Journal"},
                            {"Title_InvoiceReceiptsAnalysis", "Invoice Receipts Analysis"},
                            {"Title_PeriodReconciliation", "Period Reconciliation"},
                            {"Title_ProductionAnalysis", "Production Analysis"},
                            {"Title_ProjectBudgetToActual", "[Singular Term(Project)] Budget to Actual"},
                            {"Title_ProjectListing", "[Singular Term(Project)] Listing"},
                            {"Title_ProjectTemplateList", "List of [Singular Term(Project)] Templates"},
                            {"Title_ProjectTracking", "[Singular Term(Project)] Tracking"},
                            {"Title_ReceiptAdjustmentJournal", "Receipt & Adjustment Journal"},
                            {"Title_RoutingSheet", "Routing Sheet"},
                            {"Title_ScheduleItemDetail", "[Singular Term(Schedule Item)] Detail"},
                            {"Title_ScheduleItemList", "[Singular Term(Schedule Item)] Listing"},
                            {"Title_ServiceChargeJournal", "[Singular Term(Firm:Service Charge)] Journal"},
                            {"Title_StaffAssignedSummary", "[Singular Term(Staff)] [Singular Term(Project:Assigned)] Summary"},
                            {"Title_StaffBenefitsSummary", "[Singular Term(Staff)] [Plural Term(Firm:Benefit)] Summary"},
                            {"Title_StaffBillingRates", "List of [Singular Term(Staff)] Billing Rates"},
                            {"Title_StaffCapacityAnalysis", "[Singular Term(Staff)] Capacity Analysis"},
                            {"Title_StaffGroupings", "List of [Singular Term(Staff)] Groupings"},
                            {"Title_StaffLevelList", "List of [Singular Term(Staff)] [Plural Term(Staff:Level)]"},
                            {"Title_StaffScheduleSummary", "[Singular Term(Staff)] Schedule Summary"},
                            {"Title_StaffTargetSummary", "[Singular Term(Staff)] Target Summary"},
                            {"Title_StandardTextList", "List of Standard Text"},
                            {"Title_TaskBudgetToActual", "[Singular Term(Schedule Item:Project:Task)] Budget to Actual"},
                            {"Title_TaskTracking", "[Singular Term(Project:Task)] Tracking"},
                            {"Title_TimeExpenseJournal", "Time & Expense Journal"},
                            {"Title_TimeExpenseListing", "Time and Expense Listing"},
                            {"Title_TimesheetException", "Timesheet Exception"},
                            {"Title_WIPSummary", "Work-in-Process Summary"},
                        };
                }
            }

            /// <summary>
            /// Two formula texts: a salutation that reads the client's preferred contact instead of
            /// the plain contact used by Formula_GalsaVelarSalutationName, and a firm header line
            /// whose E-mail and Web parts are conditional.
            /// </summary>
            internal static Dictionary<string, string> LayoutUpdate_2013_1_0_10
            {
                get
                {
                    // In Formula_Firm_PhoneEmailWeb_Header each IF tests whether the office
                    // contact's e-mail or URL equals an empty string. The empty case yields
                    // nothing, and otherwise it yields a line break followed by the label. The
                    // Phone: label is unconditional text at the start. The \r\n and \" are C#
                    // escapes, so the stored formula holds real carriage-return and line-feed
                    // characters and plain double quotes.
                    return new Dictionary<string, string>
                        {
                            // Section: CustomFormula
                            {"Formula_GalsaVelarSalutationName_Preferred", "Dear [Contact Salutation Name(Client preferred  contact(Client))]:"},
                            {"Formula_Firm_PhoneEmailWeb_Header", "Phone:[IF(Contact Email email(Primary Email(Office contact(Firm office(Firm)))) = \"\", \"\", \"\r\nE-mail:\")][IF(Contact url(Office contact(Firm office(Firm))) = \"\", \"\", \"\r\nWeb:\")]"},
                        };
                }
            }

            /// <summary>
            /// Comments (plural) forms of the comment captions and the biller-note formula. Their
            /// singular counterparts Header_Comment_BillerNote_ and
            /// Formula_BillingWorksheet_Comment are in DeletedAndRenamedResources, while
            /// Header_Comment and Header_Comment_ are not.
            /// </summary>
            internal static Dictionary<string, string> LayoutUpdate_2013_1_0_12
            {
                get
                {
                    // Header_Description repeats a key of LayoutUpdate_2012_2_0_4 with the
                    // identical text. Because each table is its own dictionary, repeats across
                    // tables raise no error, and only a repeat inside one initializer would throw.
                    return new Dictionary<string, string>
                        {
                            {"Header_Description", "Description"},
                            {"Header_Comments_BillerNote_", "Comments / Biller Note (*Biller:)"},
                            {"Formula_BillingWorksheet_Comments", "Comments: [Billing Worksheet comment(Billing Worksheet)]"},
                            {"Header_Comments", "Comments"},
                            {"Header_Comments_", "Comments:"},
                        };
                }
            }

            /// <summary>
            /// Period-relative aging captions plus Key Totals and Legend headers, all plain literal
            /// text with no formula brackets.
            /// </summary>
            internal static Dictionary<string, string> LayoutUpdate_2013_1_0_15
            {
                get
                {
                    // As in the other tables, a new dictionary is returned on each read.
                    return new Dictionary<string, string>
                        {
                            // Section: Resource (alphabetically ordered)
                            {"Header_1PeriodAgo", "1 Period Ago"},
                            {"Header_2PeriodsAgo", "2 Periods Ago"},
                            {"Header_3PeriodsAgo", "3 Periods Ago"},
                            {"Header_3PlusPeriodsAgo", "3+ Periods Ago"},
                            {"Header_4PlusPeriodsAgo", "4+ Periods Ago"},
                            {"Header_CurrentPeriod", "Current Period"},
                            {"Header_KeyTotals", "Key Totals"},
                            {"Header_Legend", "Legend"},
                        };
                }
            }

            /// <summary>
            /// Two extension captions that differ only by the trailing period (Ext and Ext.), one
            /// per context named in the key. The single Header_Extension_Short of
            /// LayoutUpdate_2012_2_0_4 appears in DeletedAndRenamedResources.
            /// </summary>
            internal static Dictionary<string, string> LayoutUpdate_2014_1_0_27_2
            {
                get
                {
                    return new Dictionary<string, string>
                        {
                            // Section: Resource (alphabetically ordered)
                            {"Header_Extension_Phone_Short", "Ext"},
                            {"Header_Extension_Project_Short", "Ext."},
                        };
                }
            }

            /// <summary>
            /// Header_CreditNotes maps to the text Reversals, so the key and the shown caption do
            /// not match. Lookups go by key, so searching layouts for the words Credit Notes will
            /// not find this entry.
            /// </summary>
            internal static Dictionary<string, string> LayoutUpdate_2016_2_0_1
            {
                get
                {
                    return new Dictionary<string, string>
                        {
                            // Section: Resource (alphabetically ordered)
                            {"Header_CreditNotes", "Reversals"},
                            {"Header_RecoveredWIP", "Recovered WIP"},
                        };
                }
            }

            /// <summary>
            /// Seven keys, every one also defined in LayoutUpdate_2012_2_0_4. It is private, so
            /// only code inside StringExternalizerUtility can read it. Three of them have related
            /// keys with new text in later tables: Header_Comment_BillerNote_ and
            /// Formula_BillingWorksheet_Comment have Comments forms in LayoutUpdate_2013_1_0_12,
            /// and Header_Extension_Short has phone and project forms in
            /// LayoutUpdate_2014_1_0_27_2.
            /// </summary>
            private static List<string> DeletedAndRenamedResources
            {
                get
                {
                    // A new list is built on each read, so removing or adding items in one result
                    // does not carry over. The entries are not in alphabetical order.
                    return new List<string>
                        {
                            "Header_SortName",
                            "Header_Comment_BillerNote_",
                            "Formula_BillingWorksheet_Comment",
                            "Header_Office",
                            "Header_Partner",
                            "Header_CurrencySymbol_WithUnderline",
                            "Header_Extension_Short",
                        };
                }
            }
        }
        
        #endregion

        #region Class PaperSizeUtility

        private partial class PaperSizeUtility
        {
            /// <summary>
            /// Set only in the constructor from the owning updater, and readonly afterwards, so an
            /// instance stays bound to the layout it was created with.
            /// </summary>
            private readonly CustomReportLayout _customLayout;
            /// <summary>
            /// Updater info from the same owning updater, likewise fixed after construction.
            /// </summary>
            private readonly CustomReportLayoutUpdaterInfo _updaterInfo;

            //-------------------------------------------

            #region Constructor

            //-------------------------------------------

            internal PaperSizeUtility(CustomReportLayoutUpdater customReportLayoutUpdater)
            {
                // A nested class may read the outer class's private fields, which is how the
                // updater's layout and info reach this utility. A null customReportLayoutUpdater
                // throws NullReferenceException here.
                _customLayout = customReportLayoutUpdater._customLayout;
                _updaterInfo = customReportLayoutUpdater._updaterInfo;
            }

            #endregion

            //-------------------------------------------

            #region Methods

            //-------------------------------------------

            internal static Tuple<float, float> ShiftAndShrinkAdjacentTextBox(CustomReportLayout customLayout, float minimumWidth, float minimumSpacing, float adjacentSpacing, float adjustControlWidth, string sectionName, string controlNameA, string textResourceOrFormulaText, string controlNameB, string formulaText, Tuple<float, float> originalLeftWidth = null)
            {
                // Widens text box A to minimumWidth and moves the formula box B so it starts just
                // after A, keeping B's right edge where it was plus adjustControlWidth. It returns
                // B's pre-shift Left and Width so a later call can pass them back in as
                // originalLeftWidth. A is found by formula when ContainsConventionalFormula says
                // the text is a formula, and otherwise by resource key, so one parameter serves
                // both kinds of label.
                var textBoxA = CustomFormula.ContainsConventionalFormula(textResourceOrFormulaText) ? customLayout.GetTextBoxWithFormula(sectionName, controlNameA, textResourceOrFormulaText) : customLayout.GetTextBoxWithResource(sectionName, controlNameA, textResourceOrFormulaText);
                // B is always matched by formula text, in the same section as A.
                var textBoxB = customLayout.GetTextBoxWithFormula(sectionName, controlNameB, formulaText);

                // Nothing changes unless both boxes are found and A is no wider than minimumWidth.
                // A missing box or a wider A falls through to return null with both boxes
                // untouched, even when originalLeftWidth was passed in.
                if (textBoxA != null && textBoxB != null && textBoxA.Width <= minimumWidth)
                {
                    // Records B's position at entry, but only on the branch that temporarily moves
                    // B back to originalLeftWidth, so B can be put back if the adjacency test
                    // fails.
                    Tuple<float, float> newLeftWidth = null;

                    // On a first call there is no stored position, so B's current Left and Width
                    // become the original to return. B is not moved here.
                    if (originalLeftWidth == null)
                    {
                        originalLeftWidth = Tuple.Create(textBoxB.Left, textBoxB.Width);
                    }
                    else
                    {
                        // On a later call, remember where B is now, then move B back to the stored
                        // original. This makes the adjacency test below compare A with B's
                        // original placement rather than with the result of an earlier shift.
                        newLeftWidth = Tuple.Create(textBoxB.Left, textBoxB.Width);
                        textBoxB.Left = originalLeftWidth.Item1;
                        textBoxB.Width = originalLeftWidth.Item2;
                    }

                    // Adjacency requires the same Top and B starting exactly adjacentSpacing past
                    // A's right edge. float.Equals compares exactly, so a gap off by any rounding
                    // amount fails. Example with binary-exact values: A.Left 0, A.Width 0.75 and
                    // adjacentSpacing 0.25 require B.Left to be exactly 1.0.
                    if (textBoxB.Top.Equals(textBoxA.Top) && textBoxB.Left.Equals(textBoxA.Left + textBoxA.Width + adjacentSpacing))
                    {
                        // xTemp is B's target right edge: its current right edge plus
                        // adjustControlWidth, read before B moves. Example: minimumWidth 1.0,
                        // B.Left 1.0, B.Width 2.0 and adjustControlWidth 0.5 give xTemp 3.5.
                        float xTemp = textBoxB.Left + textBoxB.Width + adjustControlWidth;

                        // The guard allowed only A.Width <= minimumWidth, so this line widens A or
                        // leaves it unchanged and never narrows it. In the example A grows from
                        // 0.75 to 1.0.
                        textBoxA.Width = minimumWidth;
                        // B's new Left is counted from A.Left (A.Left + minimumWidth +
                        // minimumSpacing). Continuing the example with minimumSpacing 0.05: B.Left =
                        // 1.05.
                        textBoxB.Left = textBoxA.Left + minimumWidth + minimumSpacing;
                        // B's width is set so its right edge lands on xTemp, but never below
                        // minimumWidth. In the example, Width = max(1.0, 3.5 - 1.05) = 2.45, and
                        // the right edge stays at 3.5. If xTemp - B.Left is smaller than
                        // minimumWidth, B keeps minimumWidth and its right edge ends past xTemp.
                        textBoxB.Width = Math.Max(minimumWidth, xTemp - textBoxB.Left);

                        // Returns B's position from before any shift, either captured on this call
                        // or the one passed in, so repeated calls all restore to the same
                        // baseline.
                        return originalLeftWidth;
                    }
                    else if (newLeftWidth != null)
                    {
                        // The test failed after B was moved back to the original, so B returns to
                        // where this call found it and a failed call leaves B unchanged. On a
                        // first call B was never moved, so nothing needs undoing.
                        textBoxB.Left = newLeftWidth.Item1;
                        textBoxB.Width = newLeftWidth.Item2;
                    }
                }

                // null means no shift was made, whether because a box was missing, A was too wide,
                // or the boxes were not adjacent.
                return null;
            }

            internal void LayoutUpdate_2014_1_0_28()
            {
            }
            #endregion
        }
        #endregion
    }
}
