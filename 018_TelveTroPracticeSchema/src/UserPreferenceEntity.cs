/*
 * Describes the User_Preference table as a single shared entity object: one static descriptor per
 * column (SQL type, size and scale, collation, default value and nullability), foreign-key
 * relation name constants, and the table, key and read-source names the EntityBase overrides
 * return. Callers reach the entity only through Instance, since the constructor is private.
 * AddRelations links this table, as the child, to its lookup parent tables inside a caller's
 * DataSet. ColumnDescriptors builds its collection from the static descriptors on the first get
 * and returns that same collection on later gets.
 */
using System;
using System.Data;

namespace TelveTro.PracticeSchema {
/// <summary>
/// One instance stands for the whole User_Preference table, and each static descriptor field stands
/// for one column. CLSCompliant(false) matters because the public constant _TableName starts with
/// an underscore, and a leading underscore breaks the CLS naming rules. Without the attribute, a
/// compliant assembly would warn about that name.
/// </summary>
[System.CLSCompliant(false)]public class UserPreferenceEntity : EntityBase {
/// <summary>
/// AddRelations passes this name as the child table in each relation, and TableName and ReadSource
/// both return it. Renaming it therefore changes where rows are read from as well as how the
/// relations are keyed.
/// </summary>
public const string _TableName = "User_Preference";
/// <summary>
/// The relation names follow FK_&lt;child&gt;__&lt;parent&gt;__&lt;column prefix&gt;_KEY. The
/// suffix tells apart two keys that point at the same parent. Here Activity is reached both through
/// entry_expense__activity_KEY and through entry_time__activity_KEY, so this constant and the next
/// one differ only in that part.
/// </summary>
public const string RelationToActivityByEntryExpenseActivityKey = "FK_User_Preference__Activity__entry_expense__activity_KEY";
public const string RelationToActivityByEntryTimeActivityKey = "FK_User_Preference__Activity__entry_time__activity_KEY";
/// <summary>
/// The two Bank_Account names are told apart only by receipt_entry_adjustment versus receipt_entry.
/// They match the descriptors ReceiptEntryAdjustmentBankAccountKey and ReceiptEntryBankAccountKey
/// further down.
/// </summary>
public const string RelationToBankAccountByReceiptEntryAdjustmentBankAccountKey = "FK_User_Preference__Bank_Account__receipt_entry_adjustment__bank_account_KEY";
public const string RelationToBankAccountByReceiptEntryBankAccountKey = "FK_User_Preference__Bank_Account__receipt_entry__bank_account_KEY";
public const string RelationToBillingMethodByBillingBillingMethodKey = "FK_User_Preference__Billing_Method__billing__billing_method_KEY";
/// <summary>
/// The time and expense rate-type keys each get their own Billing_Rate_Type relation name,
/// following the same pattern as the two Activity names above.
/// </summary>
public const string RelationToBillingRateTypeByEntryExpenseBillingRateTypeKey = "FK_User_Preference__Billing_Rate_Type__entry_expense__billing_rate_type_KEY";
public const string RelationToBillingRateTypeByEntryTimeBillingRateTypeKey = "FK_User_Preference__Billing_Rate_Type__entry_time__billing_rate_type_KEY";
public const string RelationToClientByEntryClientKey = "FK_User_Preference__Client__entry__client_KEY";
public const string RelationToEngagementTemplateByEntryEngagementTemplateKey = "FK_User_Preference__Engagement_Template__entry__engagement_template_KEY";
public const string RelationToLedgerEntryTypeByReceiptEntryLedgerEntryTypeKey = "FK_User_Preference__Ledger_Entry_Type__receipt_entry__ledger_entry_type_KEY";
/// <summary>
/// Rounding_Method is referenced twice, by billing_standard__rounding_method_KEY and by
/// entry__rounding_method_KEY. AddRelations wires both of these columns.
/// </summary>
public const string RelationToRoundingMethodByBillingStandardRoundingMethodKey = "FK_User_Preference__Rounding_Method__billing_standard__rounding_method_KEY";
public const string RelationToRoundingMethodByEntryRoundingMethodKey = "FK_User_Preference__Rounding_Method__entry__rounding_method_KEY";
/// <summary>
/// This is the only relation name here with no column suffix. It matches the staff_KEY column,
/// which is the single column pointing at Staff.
/// </summary>
public const string RelationToStaff = "FK_User_Preference__Staff";
public const string RelationToTimeStyleByEntryTimeStyleKey = "FK_User_Preference__Time_Style__entry__time_style_KEY";
/// <summary>
/// The three default-date lookup tables (entry, sheet and invoice/wip) are each referenced from
/// more than one section. The section prefix in the name, entry or receipt_entry or billing, keeps
/// every name unique.
/// </summary>
public const string RelationToUserPreferenceDefaultEntryDateByEntryUserPreferenceDefaultEntryDateKey = "FK_User_Preference__User_Preference_Default_Entry_Date__entry__user_preference_default_entry_date_KEY";
public const string RelationToUserPreferenceDefaultEntryDateByReceiptEntryUserPreferenceDefaultEntryDateKey = "FK_User_Preference__User_Preference_Default_Entry_Date__receipt_entry__user_preference_default_entry_date_KEY";
public const string RelationToUserPreferenceDefaultInvoiceDateByBillingUserPreferenceDefaultInvoiceDateKey = "FK_User_Preference__User_Preference_Default_Invoice_Date__billing__user_preference_default_invoice_date_KEY";
public const string RelationToUserPreferenceDefaultSheetDateByEntryUserPreferenceDefaultSheetDateKey = "FK_User_Preference__User_Preference_Default_Sheet_Date__entry__user_preference_default_sheet_date_KEY";
public const string RelationToUserPreferenceDefaultSheetDateByReceiptEntryUserPreferenceDefaultSheetDateKey = "FK_User_Preference__User_Preference_Default_Sheet_Date__receipt_entry__user_preference_default_sheet_date_KEY";
public const string RelationToUserPreferenceDefaultWipDateByBillingUserPreferenceDefaultWipDateKey = "FK_User_Preference__User_Preference_Default_Wip_Date__billing__user_preference_default_wip_date_KEY";
/// <summary>
/// The constructor is private, so _instance is the only object of this class. It must stay free of
/// work that reads the static descriptors, for the reason given on _instance.
/// </summary>
private UserPreferenceEntity() {
}
/// <summary>
/// Static field initializers run in textual order, so this line runs before the descriptor fields
/// below are assigned. Today that is harmless because the constructor is empty. If the constructor
/// came to read UserPreferenceKey or any other descriptor, it would see null.
/// </summary>
private static readonly UserPreferenceEntity _instance = new UserPreferenceEntity();
/// <summary>
/// This cache starts as null and is filled on the first read of ColumnDescriptors. Because it is
/// static and the class has one instance, the collection it holds is shared by every caller.
/// </summary>
private static Common.DataService.DataColumnDescriptorCollection _columnDescriptors;
/// <summary>
/// Each call adds one relation per listed foreign-key column, with the parent table name first and
/// User_Preference as the child. The parent key comes from the parent entity's descriptor, and the
/// child column comes from this class's descriptor. Every parent table named here has to exist in
/// ds along with this table for AddRelation to have both ends to link.
/// </summary>
public override void AddRelations(System.Data.DataSet ds) {
// The explicit string casts turn a descriptor into the column name that AddRelation expects. The
// literal "client_KEY" used in the same argument position a few lines down shows this. Activity
// appears twice because the time and expense entry columns each point at it.
Common.DataSetTools.AddRelation(ds ,"Activity" ,(string)ActivityEntity.ActivityKey ,_TableName ,(string)EntryExpenseActivityKey);
Common.DataSetTools.AddRelation(ds ,"Activity" ,(string)ActivityEntity.ActivityKey ,_TableName ,(string)EntryTimeActivityKey);
// Billing_Rate_Type is the parent of two columns, the expense rate type and the time rate type. So
// two relations share the same parent column and differ only in the child column.
Common.DataSetTools.AddRelation(ds ,"Billing_Rate_Type" ,(string)BillingRateTypeEntity.BillingRateTypeKey ,_TableName ,(string)EntryExpenseBillingRateTypeKey);
Common.DataSetTools.AddRelation(ds ,"Billing_Rate_Type" ,(string)BillingRateTypeEntity.BillingRateTypeKey ,_TableName ,(string)EntryTimeBillingRateTypeKey);
// The parent key is written as the literal "client_KEY" here, not taken from a Client entity
// descriptor. If the Client table's key column is ever renamed, this string must change by hand.
Common.DataSetTools.AddRelation(ds ,"Client" ,"client_KEY" ,_TableName ,(string)EntryClientKey);
Common.DataSetTools.AddRelation(ds ,"Engagement_Template" ,(string)EngagementTemplateEntity.EngagementTemplateKey ,_TableName ,(string)EntryEngagementTemplateKey);
// Only the receipt-entry ledger-entry-type column links to Ledger_Entry_Type. The relation joins
// on LedgerEntryTypeEntity's key column.
Common.DataSetTools.AddRelation(ds ,"Ledger_Entry_Type" ,(string)LedgerEntryTypeEntity.LedgerEntryTypeKey ,_TableName ,(string)ReceiptEntryLedgerEntryTypeKey);
// Two Rounding_Method relations are added, one for the billing standard rounding key and one for
// the entry rounding key. Both child columns are declared without AllowDBNull, with a default of
// 1.
Common.DataSetTools.AddRelation(ds ,"Rounding_Method" ,(string)RoundingMethodEntity.RoundingMethodKey ,_TableName ,(string)BillingStandardRoundingMethodKey);
Common.DataSetTools.AddRelation(ds ,"Rounding_Method" ,(string)RoundingMethodEntity.RoundingMethodKey ,_TableName ,(string)EntryRoundingMethodKey);
// Staff is keyed by the literal "staff_KEY" on both sides of the join. The child column is the
// nullable StaffKey, so a row whose staff_KEY is DBNull has no parent row in this relation.
Common.DataSetTools.AddRelation(ds ,"Staff" ,"staff_KEY" ,_TableName ,(string)StaffKey);
Common.DataSetTools.AddRelation(ds ,"Time_Style" ,(string)TimeStyleEntity.TimeStyleKey ,_TableName ,(string)EntryTimeStyleKey);
// The entry and receipt-entry default-entry-date keys both point at
// User_Preference_Default_Entry_Date, which gives two relations to the same parent. Their
// descriptors default to 2, not DBNull.
Common.DataSetTools.AddRelation(ds ,"User_Preference_Default_Entry_Date" ,(string)UserPreferenceDefaultEntryDateEntity.UserPreferenceDefaultEntryDateKey ,_TableName ,(string)EntryUserPreferenceDefaultEntryDateKey);
Common.DataSetTools.AddRelation(ds ,"User_Preference_Default_Entry_Date" ,(string)UserPreferenceDefaultEntryDateEntity.UserPreferenceDefaultEntryDateKey ,_TableName ,(string)ReceiptEntryUserPreferenceDefaultEntryDateKey);
// The invoice-date key is nullable with a DBNull default. The wip-date key on the last line is
// declared non-nullable with a default of 1, so only the wip-date relation gives each row a parent
// from the start.
Common.DataSetTools.AddRelation(ds ,"User_Preference_Default_Invoice_Date" ,(string)UserPreferenceDefaultInvoiceDateEntity.UserPreferenceDefaultInvoiceDateKey ,_TableName ,(string)BillingUserPreferenceDefaultInvoiceDateKey);
// The sheet-date lookup is also reached from both the entry section and the receipt-entry section.
// Both keys are nullable with DBNull defaults.
Common.DataSetTools.AddRelation(ds ,"User_Preference_Default_Sheet_Date" ,(string)UserPreferenceDefaultSheetDateEntity.UserPreferenceDefaultSheetDateKey ,_TableName ,(string)EntryUserPreferenceDefaultSheetDateKey);
Common.DataSetTools.AddRelation(ds ,"User_Preference_Default_Sheet_Date" ,(string)UserPreferenceDefaultSheetDateEntity.UserPreferenceDefaultSheetDateKey ,_TableName ,(string)ReceiptEntryUserPreferenceDefaultSheetDateKey);
Common.DataSetTools.AddRelation(ds ,"User_Preference_Default_Wip_Date" ,(string)UserPreferenceDefaultWipDateEntity.UserPreferenceDefaultWipDateKey ,_TableName ,(string)BillingUserPreferenceDefaultWipDateKey);
}
/// <summary>
/// This is the only way to obtain the entity, because the constructor is private. It returns the
/// object built when the class was initialized.
/// </summary>
public static UserPreferenceEntity Instance =>_instance;
/// <summary>
/// The descriptor arguments are, in order: the column name, the SQL type, the size or precision,
/// the scale, the collation (null for non-text columns), the default value, and the options. For
/// int, 10 and 0 match SQL Server's reported precision and scale. The key has no AllowDBNull flag,
/// yet its default is DBNull.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor UserPreferenceKey = new Common.DataService.DataColumnDescriptor("user_preference_KEY", SqlDbType.Int, 10, 0, null, Convert.DBNull, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The update staff key and the UTC update time are both nullable. DateTime with 23 and 3 matches
/// SQL Server datetime, which shows 23 characters with 3 fractional-second digits.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor UpdateStaffKey = new Common.DataService.DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, Convert.DBNull, Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
public static readonly Common.DataService.DataColumnDescriptor UpdateDateUtc = new Common.DataService.DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, Convert.DBNull, Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
/// <summary>
/// staff_KEY allows DBNull and defaults to it. It is the child column of the Staff relation added
/// in AddRelations.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor StaffKey = new Common.DataService.DataColumnDescriptor("staff_KEY", SqlDbType.Int, 10, 0, null, Convert.DBNull, Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
/// <summary>
/// Bit columns use size 1 and a bool default. AlternateRowColor defaults to true, while EnterAsTab
/// on the next line defaults to false.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor AlternateRowColor = new Common.DataService.DataColumnDescriptor("alternate_row_color", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EnterAsTab = new Common.DataService.DataColumnDescriptor("enter_as_tab", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// StartupWindow is nvarchar(100) with the case-insensitive, accent-sensitive Latin1_General_CI_AS
/// collation. Its default is a non-empty text value, unlike the startup-tab columns further down,
/// which default to "". string.Intern makes every descriptor that uses the same collation name
/// share one string object.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor StartupWindow = new Common.DataService.DataColumnDescriptor("startup_window", SqlDbType.NVarChar, 100, 0, string.Intern("Latin1_General_CI_AS"), "ViewHomeDD", Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// Nullable lookup keys like this one default to Convert.DBNull. A new row therefore has no
/// sheet-date choice until one is set.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor EntryUserPreferenceDefaultSheetDateKey = new Common.DataService.DataColumnDescriptor("entry__user_preference_default_sheet_date_KEY", SqlDbType.Int, 10, 0, null, Convert.DBNull, Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
public static readonly Common.DataService.DataColumnDescriptor EntryClientKey = new Common.DataService.DataColumnDescriptor("entry__client_KEY", SqlDbType.Int, 10, 0, null, Convert.DBNull, Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
/// <summary>
/// From here, most lookup choices come with a Skip and a Hide bit pair. Both bits default to false
/// and are declared non-nullable.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor EntryClientSkip = new Common.DataService.DataColumnDescriptor("entry_client_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryClientHide = new Common.DataService.DataColumnDescriptor("entry_client_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryEngagementTemplateKey = new Common.DataService.DataColumnDescriptor("entry__engagement_template_KEY", SqlDbType.Int, 10, 0, null, Convert.DBNull, Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
public static readonly Common.DataService.DataColumnDescriptor EntryEngagementTemplateSkip = new Common.DataService.DataColumnDescriptor("entry_engagement_template_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryEngagementTemplateHide = new Common.DataService.DataColumnDescriptor("entry_engagement_template_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The time-entry and expense-entry activity choices are stored in separate columns. Each is
/// nullable and each has its own Skip and Hide pair, and AddRelations links both columns to
/// Activity.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor EntryTimeActivityKey = new Common.DataService.DataColumnDescriptor("entry_time__activity_KEY", SqlDbType.Int, 10, 0, null, Convert.DBNull, Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
public static readonly Common.DataService.DataColumnDescriptor EntryTimeActivitySkip = new Common.DataService.DataColumnDescriptor("entry_time_activity_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryTimeActivityHide = new Common.DataService.DataColumnDescriptor("entry_time_activity_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryExpenseActivityKey = new Common.DataService.DataColumnDescriptor("entry_expense__activity_KEY", SqlDbType.Int, 10, 0, null, Convert.DBNull, Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
public static readonly Common.DataService.DataColumnDescriptor EntryExpenseActivitySkip = new Common.DataService.DataColumnDescriptor("entry_expense_activity_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryExpenseActivityHide = new Common.DataService.DataColumnDescriptor("entry_expense_activity_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// Unlike the other nullable lookup keys, this column defaults to 2 rather than DBNull, while still
/// allowing DBNull. A new row therefore starts with a default-entry-date key already set.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor EntryUserPreferenceDefaultEntryDateKey = new Common.DataService.DataColumnDescriptor("entry__user_preference_default_entry_date_KEY", SqlDbType.Int, 10, 0, null, 2, Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
public static readonly Common.DataService.DataColumnDescriptor EntryDateSkip = new Common.DataService.DataColumnDescriptor("entry_date_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryDateHide = new Common.DataService.DataColumnDescriptor("entry_date_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The time and expense billing-rate-type keys are both nullable with DBNull defaults, and each is
/// followed by a RateSkip and RateHide pair.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor EntryTimeBillingRateTypeKey = new Common.DataService.DataColumnDescriptor("entry_time__billing_rate_type_KEY", SqlDbType.Int, 10, 0, null, Convert.DBNull, Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
public static readonly Common.DataService.DataColumnDescriptor EntryTimeRateSkip = new Common.DataService.DataColumnDescriptor("entry_time_rate_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryTimeRateHide = new Common.DataService.DataColumnDescriptor("entry_time_rate_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryExpenseBillingRateTypeKey = new Common.DataService.DataColumnDescriptor("entry_expense__billing_rate_type_KEY", SqlDbType.Int, 10, 0, null, Convert.DBNull, Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
public static readonly Common.DataService.DataColumnDescriptor EntryExpenseRateSkip = new Common.DataService.DataColumnDescriptor("entry_expense_rate_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryExpenseRateHide = new Common.DataService.DataColumnDescriptor("entry_expense_rate_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryTimerSkip = new Common.DataService.DataColumnDescriptor("entry_timer_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryTimerHide = new Common.DataService.DataColumnDescriptor("entry_timer_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// A size of 1073741823 (2^30 - 1 characters) is the figure SQL Server reports for nvarchar(max).
/// The default is "", so a new row holds an empty comment rather than DBNull.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor EntryComment = new Common.DataService.DataColumnDescriptor("entry_comment", SqlDbType.NVarChar, 1073741823, 0, string.Intern("Latin1_General_CI_AS"), "", Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryCommentSkip = new Common.DataService.DataColumnDescriptor("entry_comment_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryCommentHide = new Common.DataService.DataColumnDescriptor("entry_comment_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The biller note uses the same unbounded nvarchar, the same CI_AS collation and the same ""
/// default as the entry comment, followed by its own Skip and Hide pair.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor EntryBillerNote = new Common.DataService.DataColumnDescriptor("entry_biller_note", SqlDbType.NVarChar, 1073741823, 0, string.Intern("Latin1_General_CI_AS"), "", Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryBillerNoteSkip = new Common.DataService.DataColumnDescriptor("entry_biller_note_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryBillerNoteHide = new Common.DataService.DataColumnDescriptor("entry_biller_note_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The entry rounding method key is declared non-nullable with a default of 1. Unlike the nullable
/// keys above, a new row already points at a Rounding_Method row.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor EntryRoundingMethodKey = new Common.DataService.DataColumnDescriptor("entry__rounding_method_KEY", SqlDbType.Int, 10, 0, null, 1, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// Decimal with precision 4 and scale 2 leaves two integer digits, so values run up to 99.99. The
/// default 0.25 fits, and a value such as 100.00 would be out of range.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor EntryRoundingIncrement = new Common.DataService.DataColumnDescriptor("entry_rounding_increment", SqlDbType.Decimal, 4, 2, null, 0.25, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// This flag defaults to false and sits next to the rounding method and increment columns.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor EntryAccumulateTimeBeforeRounding = new Common.DataService.DataColumnDescriptor("entry_accumulate_time_before_rounding", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The time style key is non-nullable with a default of 1. It is the child column of the Time_Style
/// relation.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor EntryTimeStyleKey = new Common.DataService.DataColumnDescriptor("entry__time_style_KEY", SqlDbType.Int, 10, 0, null, 1, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryImpliedDecimal = new Common.DataService.DataColumnDescriptor("entry_implied_decimal", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// EntryDisplayBilled defaults to true. The display flags around it default to false.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor EntryDisplayBilled = new Common.DataService.DataColumnDescriptor("entry_display_billed", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryDisplayHashTotals = new Common.DataService.DataColumnDescriptor("entry_display_hash_totals", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryNewRowAtTop = new Common.DataService.DataColumnDescriptor("entry_new_row_at_top", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryAllowSimultaneousTimers = new Common.DataService.DataColumnDescriptor("entry_allow_simultaneous_timers", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The startup tab is nvarchar(100) with a "" default, so an unset tab is stored as empty text
/// rather than DBNull.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor EntryStartupTab = new Common.DataService.DataColumnDescriptor("entry_startup_tab", SqlDbType.NVarChar, 100, 0, string.Intern("Latin1_General_CI_AS"), "", Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryDisplayTaskSelection = new Common.DataService.DataColumnDescriptor("entry_display_task_selection", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryDisplayCustomFields = new Common.DataService.DataColumnDescriptor("entry_display_custom_fields", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// These two receipt-entry display flags sit in the middle of the entry columns. The
/// ColumnDescriptors list keeps the same position for them.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryDisplayLinks = new Common.DataService.DataColumnDescriptor("receipt_entry_display_links", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryDisplayCustomFields = new Common.DataService.DataColumnDescriptor("receipt_entry_display_custom_fields", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryDisplayEducationCourseSelection = new Common.DataService.DataColumnDescriptor("entry_display_education_course_selection", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// EntryAutoFillFromLast defaults to true. EntryStartProjectTimers on the next line defaults to
/// false.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor EntryAutoFillFromLast = new Common.DataService.DataColumnDescriptor("entry_auto_fill_from_last", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryStartProjectTimers = new Common.DataService.DataColumnDescriptor("entry_start_project_timers", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryProjectTemplateSkip = new Common.DataService.DataColumnDescriptor("entry_project_template_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryProjectTemplateHide = new Common.DataService.DataColumnDescriptor("entry_project_template_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryTaskSkip = new Common.DataService.DataColumnDescriptor("entry_task_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryTaskHide = new Common.DataService.DataColumnDescriptor("entry_task_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryTaskSelectionButtonSkip = new Common.DataService.DataColumnDescriptor("entry_task_selection_button_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryTaskSelectionButtonHide = new Common.DataService.DataColumnDescriptor("entry_task_selection_button_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// This Hide flag and the description Hide flags after it default to true, unlike the Skip and Hide
/// pairs above, which default to false.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor EntryGalsaVelscriptionHide = new Common.DataService.DataColumnDescriptor("entry_galsavelscription_hide", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryEngagementDescriptionHide = new Common.DataService.DataColumnDescriptor("entry_engagement_description_hide", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryProjectDescriptionHide = new Common.DataService.DataColumnDescriptor("entry_project_description_hide", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryStaffDescriptionHide = new Common.DataService.DataColumnDescriptor("entry_staff_description_hide", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryActivityDescriptionHide = new Common.DataService.DataColumnDescriptor("entry_activity_description_hide", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The custom-field and link Skip and Hide pairs for entry and receipt entry all default to false.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor EntryCustomFieldsSkip = new Common.DataService.DataColumnDescriptor("entry_custom_fields_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryCustomFieldsHide = new Common.DataService.DataColumnDescriptor("entry_custom_fields_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryCustomFieldsSkip = new Common.DataService.DataColumnDescriptor("receipt_entry_custom_fields_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryCustomFieldsHide = new Common.DataService.DataColumnDescriptor("receipt_entry_custom_fields_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryLinksSkip = new Common.DataService.DataColumnDescriptor("receipt_entry_links_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryLinksHide = new Common.DataService.DataColumnDescriptor("receipt_entry_links_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The solution-button pairs are declared with Hide before Skip, the reverse of most pairs.
/// ColumnDescriptors lists them in this same order.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor EntryProjectSolutionButtonHide = new Common.DataService.DataColumnDescriptor("entry_project_solution_button_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryProjectSolutionButtonSkip = new Common.DataService.DataColumnDescriptor("entry_project_solution_button_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryTaskSolutionButtonHide = new Common.DataService.DataColumnDescriptor("entry_task_solution_button_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryTaskSolutionButtonSkip = new Common.DataService.DataColumnDescriptor("entry_task_solution_button_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryEducationCourseSelectionSkip = new Common.DataService.DataColumnDescriptor("entry_education_course_selection_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryEducationCourseSelectionHide = new Common.DataService.DataColumnDescriptor("entry_education_course_selection_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The four dashboard layout columns are unbounded nvarchar with the case-sensitive
/// Latin1_General_CS_AS collation. SQL Server therefore compares their text with case mattering,
/// unlike the CI_AS text columns. Each defaults to "".
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor StaffDashboardLayout = new Common.DataService.DataColumnDescriptor("staff_dashboard_layout", SqlDbType.NVarChar, 1073741823, 0, string.Intern("Latin1_General_CS_AS"), "", Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor HomeDashboardLayout = new Common.DataService.DataColumnDescriptor("home_dashboard_layout", SqlDbType.NVarChar, 1073741823, 0, string.Intern("Latin1_General_CS_AS"), "", Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ClientDashboardLayout = new Common.DataService.DataColumnDescriptor("client_dashboard_layout", SqlDbType.NVarChar, 1073741823, 0, string.Intern("Latin1_General_CS_AS"), "", Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor FirmDashboardLayout = new Common.DataService.DataColumnDescriptor("firm_dashboard_layout", SqlDbType.NVarChar, 1073741823, 0, string.Intern("Latin1_General_CS_AS"), "", Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The billing method key is non-nullable with a default of 2. It is declared in the Billing_Method
/// relation name but is not among the columns AddRelations links.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor BillingBillingMethodKey = new Common.DataService.DataColumnDescriptor("billing__billing_method_KEY", SqlDbType.Int, 10, 0, null, 2, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// This flag defaults to true, while the implied-decimal flag on the next line defaults to false.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor BillingShowWipDuringSelection = new Common.DataService.DataColumnDescriptor("billing_show_wip_during_selection", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor BillingImpliedDecimal = new Common.DataService.DataColumnDescriptor("billing_implied_decimal", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor BillingStartupTab = new Common.DataService.DataColumnDescriptor("billing_startup_tab", SqlDbType.NVarChar, 100, 0, string.Intern("Latin1_General_CI_AS"), "", Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The default invoice date key is nullable with a DBNull default. It is the child column of the
/// User_Preference_Default_Invoice_Date relation.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor BillingUserPreferenceDefaultInvoiceDateKey = new Common.DataService.DataColumnDescriptor("billing__user_preference_default_invoice_date_KEY", SqlDbType.Int, 10, 0, null, Convert.DBNull, Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
public static readonly Common.DataService.DataColumnDescriptor BillingStandardRoundingMethodKey = new Common.DataService.DataColumnDescriptor("billing_standard__rounding_method_KEY", SqlDbType.Int, 10, 0, null, 1, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// This has the same decimal(4,2) shape as EntryRoundingIncrement, so the range again ends at
/// 99.99. Here the default is 1.0 instead of 0.25.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor BillingStandardRoundingIncrement = new Common.DataService.DataColumnDescriptor("billing_standard_rounding_increment", SqlDbType.Decimal, 4, 2, null, 1.0, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The receipt-entry sheet date key has only a Skip flag after it, with no Hide flag in this table.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryUserPreferenceDefaultSheetDateKey = new Common.DataService.DataColumnDescriptor("receipt_entry__user_preference_default_sheet_date_KEY", SqlDbType.Int, 10, 0, null, Convert.DBNull, Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntrySheetDateSkip = new Common.DataService.DataColumnDescriptor("receipt_entry_sheet_date_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The receipt-entry bank account key is nullable with a DBNull default, and its Skip and Hide pair
/// follows.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryBankAccountKey = new Common.DataService.DataColumnDescriptor("receipt_entry__bank_account_KEY", SqlDbType.Int, 10, 0, null, Convert.DBNull, Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryBankSkip = new Common.DataService.DataColumnDescriptor("receipt_entry_bank_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryBankHide = new Common.DataService.DataColumnDescriptor("receipt_entry_bank_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// Like the entry section's matching column, this key defaults to 2 while allowing DBNull.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryUserPreferenceDefaultEntryDateKey = new Common.DataService.DataColumnDescriptor("receipt_entry__user_preference_default_entry_date_KEY", SqlDbType.Int, 10, 0, null, 2, Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryEntryDateSkip = new Common.DataService.DataColumnDescriptor("receipt_entry_entry_date_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryEntryDateHide = new Common.DataService.DataColumnDescriptor("receipt_entry_entry_date_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The receipt-entry ledger entry type key is nullable. Only a Skip flag follows it here, and it is
/// the child column of the Ledger_Entry_Type relation.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryLedgerEntryTypeKey = new Common.DataService.DataColumnDescriptor("receipt_entry__ledger_entry_type_KEY", SqlDbType.Int, 10, 0, null, Convert.DBNull, Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryLedgerEntryTypeSkip = new Common.DataService.DataColumnDescriptor("receipt_entry_ledger_entry_type_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryReferenceSkip = new Common.DataService.DataColumnDescriptor("receipt_entry_reference_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryReferenceHide = new Common.DataService.DataColumnDescriptor("receipt_entry_reference_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The receipt-entry comment matches the entry comment: unbounded nvarchar, CI_AS collation and a
/// "" default.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryComment = new Common.DataService.DataColumnDescriptor("receipt_entry_comment", SqlDbType.NVarChar, 1073741823, 0, string.Intern("Latin1_General_CI_AS"), "", Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryCommentSkip = new Common.DataService.DataColumnDescriptor("receipt_entry_comment_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryCommentHide = new Common.DataService.DataColumnDescriptor("receipt_entry_comment_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// Both invoice-search flags default to true. That sets this pair apart from the other Skip and
/// Hide pairs, which start false.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryInvoiceSearchSkip = new Common.DataService.DataColumnDescriptor("receipt_entry_invoice_search_skip", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryInvoiceSearchHide = new Common.DataService.DataColumnDescriptor("receipt_entry_invoice_search_hide", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The receipt-entry behaviour and display flags from here to the startup tab all default to false.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryAutoApplyToOldest = new Common.DataService.DataColumnDescriptor("receipt_entry_auto_apply_to_oldest", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryDisplayAppliedAmountsScreen = new Common.DataService.DataColumnDescriptor("receipt_entry_display_applied_amounts_screen", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryImpliedDecimal = new Common.DataService.DataColumnDescriptor("receipt_entry_implied_decimal", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryDisplayHashTotals = new Common.DataService.DataColumnDescriptor("receipt_entry_display_hash_totals", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryStartupTab = new Common.DataService.DataColumnDescriptor("receipt_entry_startup_tab", SqlDbType.NVarChar, 100, 0, string.Intern("Latin1_General_CI_AS"), "", Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The three receipt-entry description Hide flags default to true, like the entry-side description
/// flags.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryGalsaVelscriptionHide = new Common.DataService.DataColumnDescriptor("receipt_entry_galsavelscription_hide", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryBankDescriptionHide = new Common.DataService.DataColumnDescriptor("receipt_entry_bank_description_hide", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryTypeDescriptionHide = new Common.DataService.DataColumnDescriptor("receipt_entry_type_description_hide", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntrySheetDateSkip = new Common.DataService.DataColumnDescriptor("entry_sheet_date_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// This statement flag defaults to true and is followed by a balance threshold and an age
/// threshold.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor StatementIncludeDebits = new Common.DataService.DataColumnDescriptor("statement_include_debits", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// Decimal with precision 17 and scale 2 leaves 15 integer digits, so a value like
/// 123456789012345.67 fits. The default is 0.0.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor StatementIncludeDebitsOverBalance = new Common.DataService.DataColumnDescriptor("statement_include_debits_over_balance", SqlDbType.Decimal, 17, 2, null, 0.0, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The age threshold is an int with a default of 0 and is non-nullable.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor StatementIncludeDebitsOverAge = new Common.DataService.DataColumnDescriptor("statement_include_debits_over_age", SqlDbType.Int, 10, 0, null, 0, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// Of the remaining statement flags, StatementExcludeCurrentInvoiceActivityClients defaults to true
/// and the other two default to false.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor StatementIncludeCredits = new Common.DataService.DataColumnDescriptor("statement_include_credits", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor StatementIncludeZeroBalanceWithCurrentActivity = new Common.DataService.DataColumnDescriptor("statement_include_zero_balance_with_current_activity", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor StatementExcludeCurrentInvoiceActivityClients = new Common.DataService.DataColumnDescriptor("statement_exclude_current_invoice_activity_clients", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// Both open-credit billing flags default to true. The two billing flags after them default to
/// false.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor BillingAutoApplyOpenCredits = new Common.DataService.DataColumnDescriptor("billing_auto_apply_open_credits", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor BillingPromptToApplyOpenCredits = new Common.DataService.DataColumnDescriptor("billing_prompt_to_apply_open_credits", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor BillingAutoSelectChildClients = new Common.DataService.DataColumnDescriptor("billing_auto_select_child_clients", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor BillingMarkZeroInvoiceAsPrinted = new Common.DataService.DataColumnDescriptor("billing_mark_zero_invoice_as_printed", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// Desktop alerts default to on. Showing notifications until closed and signing out upon exit
/// default to off.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor EnableDesktopAlertsForNotifications = new Common.DataService.DataColumnDescriptor("enable_desktop_alerts_for_notifications", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ShowDesktopNotificationsUntilClosed = new Common.DataService.DataColumnDescriptor("show_desktop_notifications_until_closed", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor AutomaticallySignOutUponExit = new Common.DataService.DataColumnDescriptor("automatically_sign_out_upon_exit", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryStartPhoneTimers = new Common.DataService.DataColumnDescriptor("entry_start_phone_timers", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// Remote time entry is off by default, and the filter key that goes with it is nullable with a
/// DBNull default.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor EntryRemoteTimeEntryEnabled = new Common.DataService.DataColumnDescriptor("entry_remote_time_entry_enabled", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor EntryRemoteTimeEntryFilterKey = new Common.DataService.DataColumnDescriptor("entry_remote_time_entry__filter_KEY", SqlDbType.Int, 10, 0, null, Convert.DBNull, Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
/// <summary>
/// The adjustment bank account key is nullable. Its Skip and Hide flags default to false, and its
/// description Hide flag defaults to true.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryAdjustmentBankAccountKey = new Common.DataService.DataColumnDescriptor("receipt_entry_adjustment__bank_account_KEY", SqlDbType.Int, 10, 0, null, Convert.DBNull, Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryAdjustmentBankSkip = new Common.DataService.DataColumnDescriptor("receipt_entry_adjustment_bank_skip", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryAdjustmentBankHide = new Common.DataService.DataColumnDescriptor("receipt_entry_adjustment_bank_hide", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryAdjustmentBankDescriptionHide = new Common.DataService.DataColumnDescriptor("receipt_entry_adjustment_bank_description_hide", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The billing description and note Hide flags up to BillingBillerNoteHide all default to true.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor BillingGalsaVelscriptionHide = new Common.DataService.DataColumnDescriptor("billing_galsavelscription_hide", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor BillingEngagementDescriptionHide = new Common.DataService.DataColumnDescriptor("billing_engagement_description_hide", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor BillingProjectDescriptionHide = new Common.DataService.DataColumnDescriptor("billing_project_description_hide", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor BillingActivityDescriptionHide = new Common.DataService.DataColumnDescriptor("billing_activity_description_hide", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor BillingCommentHide = new Common.DataService.DataColumnDescriptor("billing_comment_hide", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor BillingBillerNoteHide = new Common.DataService.DataColumnDescriptor("billing_biller_note_hide", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// Unlike the invoice-date key, this key is declared non-nullable with a default of 1, so every new
/// row starts with a wip-date choice.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor BillingUserPreferenceDefaultWipDateKey = new Common.DataService.DataColumnDescriptor("billing__user_preference_default_wip_date_KEY", SqlDbType.Int, 10, 0, null, 1, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// SmallDateTime with 16 and 0 matches SQL Server smalldatetime, which stores values to the minute.
/// The column is nullable with a DBNull default.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor BillingCustomWipDate = new Common.DataService.DataColumnDescriptor("billing__custom_wip_date", SqlDbType.SmallDateTime, 16, 0, null, Convert.DBNull, Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
/// <summary>
/// The urgent filter key is nullable. The urgent bit flags after it default to false, except
/// UrgentPastDue.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor UrgentFilterKey = new Common.DataService.DataColumnDescriptor("urgent__filter_KEY", SqlDbType.Int, 10, 0, null, Convert.DBNull, Common.DataService.DataColumnDescriptorOptions.AllowDBNull);
public static readonly Common.DataService.DataColumnDescriptor UrgentDueWithinUnassigned = new Common.DataService.DataColumnDescriptor("urgent_due_within_unassigned", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// Each DueWithin bit is paired with an int day count that defaults to 0 and is non-nullable.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor UrgentDueWithinUnassignedDays = new Common.DataService.DataColumnDescriptor("urgent_due_within_unassigned_days", SqlDbType.Int, 10, 0, null, 0, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor UrgentDueWithinUnscheduled = new Common.DataService.DataColumnDescriptor("urgent_due_within_unscheduled", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor UrgentDueWithinUnscheduledDays = new Common.DataService.DataColumnDescriptor("urgent_due_within_unscheduled_days", SqlDbType.Int, 10, 0, null, 0, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor UrgentHighPriorityUnscheduled = new Common.DataService.DataColumnDescriptor("urgent_high_priority_unscheduled", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor UrgentHighPriorityUnassigned = new Common.DataService.DataColumnDescriptor("urgent_high_priority_unassigned", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// UrgentPastDue is the only flag in the urgent group that defaults to true.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor UrgentPastDue = new Common.DataService.DataColumnDescriptor("urgent_past_due", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor UrgentTargetStartPastUnassigned = new Common.DataService.DataColumnDescriptor("urgent_target_start_past_unassigned", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor UrgentTargetStartPastUnscheduled = new Common.DataService.DataColumnDescriptor("urgent_target_start_past_unscheduled", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor UrgentOverscheduled = new Common.DataService.DataColumnDescriptor("urgent_overscheduled", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor UrgentTabEnabled = new Common.DataService.DataColumnDescriptor("urgent_tab_enabled", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor BillingStaffDescriptionHide = new Common.DataService.DataColumnDescriptor("billing_staff_description_hide", SqlDbType.Bit, 1, 0, null, true, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// The three auto spell-check flags, for entry, billing and receipt entry, all default to false.
/// </summary>
public static readonly Common.DataService.DataColumnDescriptor EntryAutoCheckSpelling = new Common.DataService.DataColumnDescriptor("entry_auto_check_spelling", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor BillingAutoCheckSpelling = new Common.DataService.DataColumnDescriptor("billing_auto_check_spelling", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
public static readonly Common.DataService.DataColumnDescriptor ReceiptEntryAutoCheckSpelling = new Common.DataService.DataColumnDescriptor("receipt_entry_auto_check_spelling", SqlDbType.Bit, 1, 0, null, false, Common.DataService.DataColumnDescriptorOptions.None);
/// <summary>
/// ColumnDescriptors is built lazily from the static fields above, after they have all been
/// initialized, so none of the entries is null. The list mirrors the order in which the fields are
/// declared. A descriptor that is declared but left out of this array is not part of the
/// collection.
/// </summary>
public override Common.DataService.DataColumnDescriptorCollection ColumnDescriptors {
get {
// Only the first read finds null and builds the collection. Later reads skip the block and reuse
// the cached object.
if((_columnDescriptors==null)) {
// TelveTro.Common.DataService and Common.DataService name the same namespace here, because the
// code sits inside the TelveTro namespace, so the array and its elements share a type.
_columnDescriptors = new Common.DataService.DataColumnDescriptorCollection(new TelveTro.Common.DataService.DataColumnDescriptor[] {
UserPreferenceKey,
UpdateStaffKey,
UpdateDateUtc,
StaffKey,
AlternateRowColor,
EnterAsTab,
StartupWindow,
EntryUserPreferenceDefaultSheetDateKey,
EntryClientKey,
EntryClientSkip,
EntryClientHide,
EntryEngagementTemplateKey,
EntryEngagementTemplateSkip,
EntryEngagementTemplateHide,
EntryTimeActivityKey,
EntryTimeActivitySkip,
EntryTimeActivityHide,
EntryExpenseActivityKey,
EntryExpenseActivitySkip,
EntryExpenseActivityHide,
EntryUserPreferenceDefaultEntryDateKey,
EntryDateSkip,
EntryDateHide,
EntryTimeBillingRateTypeKey,
EntryTimeRateSkip,
EntryTimeRateHide,
EntryExpenseBillingRateTypeKey,
EntryExpenseRateSkip,
EntryExpenseRateHide,
EntryTimerSkip,
EntryTimerHide,
EntryComment,
EntryCommentSkip,
EntryCommentHide,
EntryBillerNote,
EntryBillerNoteSkip,
EntryBillerNoteHide,
EntryRoundingMethodKey,
EntryRoundingIncrement,
EntryAccumulateTimeBeforeRounding,
EntryTimeStyleKey,
EntryImpliedDecimal,
EntryDisplayBilled,
EntryDisplayHashTotals,
EntryNewRowAtTop,
EntryAllowSimultaneousTimers,
EntryStartupTab,
EntryDisplayTaskSelection,
EntryDisplayCustomFields,
ReceiptEntryDisplayLinks,
ReceiptEntryDisplayCustomFields,
EntryDisplayEducationCourseSelection,
EntryAutoFillFromLast,
EntryStartProjectTimers,
EntryProjectTemplateSkip,
EntryProjectTemplateHide,
EntryTaskSkip,
EntryTaskHide,
EntryTaskSelectionButtonSkip,
EntryTaskSelectionButtonHide,
EntryGalsaVelscriptionHide,
EntryEngagementDescriptionHide,
EntryProjectDescriptionHide,
EntryStaffDescriptionHide,
EntryActivityDescriptionHide,
EntryCustomFieldsSkip,
EntryCustomFieldsHide,
ReceiptEntryCustomFieldsSkip,
ReceiptEntryCustomFieldsHide,
ReceiptEntryLinksSkip,
ReceiptEntryLinksHide,
EntryProjectSolutionButtonHide,
EntryProjectSolutionButtonSkip,
EntryTaskSolutionButtonHide,
EntryTaskSolutionButtonSkip,
EntryEducationCourseSelectionSkip,
EntryEducationCourseSelectionHide,
StaffDashboardLayout,
HomeDashboardLayout,
ClientDashboardLayout,
FirmDashboardLayout,
BillingBillingMethodKey,
BillingShowWipDuringSelection,
BillingImpliedDecimal,
BillingStartupTab,
BillingUserPreferenceDefaultInvoiceDateKey,
BillingStandardRoundingMethodKey,
BillingStandardRoundingIncrement,
ReceiptEntryUserPreferenceDefaultSheetDateKey,
ReceiptEntrySheetDateSkip,
ReceiptEntryBankAccountKey,
ReceiptEntryBankSkip,
ReceiptEntryBankHide,
ReceiptEntryUserPreferenceDefaultEntryDateKey,
ReceiptEntryEntryDateSkip,
ReceiptEntryEntryDateHide,
ReceiptEntryLedgerEntryTypeKey,
ReceiptEntryLedgerEntryTypeSkip,
ReceiptEntryReferenceSkip,
ReceiptEntryReferenceHide,
ReceiptEntryComment,
ReceiptEntryCommentSkip,
ReceiptEntryCommentHide,
ReceiptEntryInvoiceSearchSkip,
ReceiptEntryInvoiceSearchHide,
ReceiptEntryAutoApplyToOldest,
ReceiptEntryDisplayAppliedAmountsScreen,
ReceiptEntryImpliedDecimal,
ReceiptEntryDisplayHashTotals,
ReceiptEntryStartupTab,
ReceiptEntryGalsaVelscriptionHide,
ReceiptEntryBankDescriptionHide,
ReceiptEntryTypeDescriptionHide,
EntrySheetDateSkip,
StatementIncludeDebits,
StatementIncludeDebitsOverBalance,
StatementIncludeDebitsOverAge,
StatementIncludeCredits,
StatementIncludeZeroBalanceWithCurrentActivity,
StatementExcludeCurrentInvoiceActivityClients,
BillingAutoApplyOpenCredits,
BillingPromptToApplyOpenCredits,
BillingAutoSelectChildClients,
BillingMarkZeroInvoiceAsPrinted,
EnableDesktopAlertsForNotifications,
ShowDesktopNotificationsUntilClosed,
AutomaticallySignOutUponExit,
EntryStartPhoneTimers,
EntryRemoteTimeEntryEnabled,
EntryRemoteTimeEntryFilterKey,
ReceiptEntryAdjustmentBankAccountKey,
ReceiptEntryAdjustmentBankSkip,
ReceiptEntryAdjustmentBankHide,
ReceiptEntryAdjustmentBankDescriptionHide,
BillingGalsaVelscriptionHide,
BillingEngagementDescriptionHide,
BillingProjectDescriptionHide,
BillingActivityDescriptionHide,
BillingCommentHide,
BillingBillerNoteHide,
BillingUserPreferenceDefaultWipDateKey,
BillingCustomWipDate,
UrgentFilterKey,
UrgentDueWithinUnassigned,
UrgentDueWithinUnassignedDays,
UrgentDueWithinUnscheduled,
UrgentDueWithinUnscheduledDays,
UrgentHighPriorityUnscheduled,
UrgentHighPriorityUnassigned,
UrgentPastDue,
UrgentTargetStartPastUnassigned,
UrgentTargetStartPastUnscheduled,
UrgentOverscheduled,
UrgentTabEnabled,
BillingStaffDescriptionHide,
EntryAutoCheckSpelling,
BillingAutoCheckSpelling,
ReceiptEntryAutoCheckSpelling});
}
// The same cached collection is returned on every call after the first.
return _columnDescriptors;
}
}
/// <summary>
/// The table name comes from the _TableName constant that AddRelations also uses.
/// </summary>
public override string TableName =>_TableName;
/// <summary>
/// The primary key name is the column name of UserPreferenceKey, obtained through the same string
/// cast that AddRelations uses.
/// </summary>
public override string PrimaryKeyName =>(string)UserPreferenceKey;
/// <summary>
/// This returns true unconditionally for User_Preference.
/// </summary>
public override bool PersistChanges =>true;
/// <summary>
/// Rows are read from the same table whose name TableName returns, not from a separate source.
/// </summary>
public override string ReadSource =>_TableName;
}
}
