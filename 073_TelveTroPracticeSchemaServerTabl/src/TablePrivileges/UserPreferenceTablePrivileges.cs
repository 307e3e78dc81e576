/*
 * Defines the access rules for the User_Preference table: a table name, two table-level privileges
 * and a map from each column name to a ColumnPrivileges object, all handed to TablePrivilegesBase
 * by the constructor. GetColumnPrivileges builds that map by making one ColumnPrivileges per
 * preference area and assigning that same object to every column in the area. The areas are key
 * and update-tracking columns, dashboard layouts, system, scheduling, time entry, billing,
 * receipts, statements and remote time entry. A static readonly field holds one shared instance,
 * created during type initialization and exposed through Instance, so the map is built before
 * Instance first returns it.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.TablePrivileges
{
    using System.Collections.Generic;

    /// <summary>
    /// The class containing the privileges for UserPreferenceEntity.
    /// </summary>
    public class UserPreferenceTablePrivileges : TablePrivilegesBase
    {
        /// <summary>
        /// Gets a static instance of UserPreferenceTablePrivileges.
        /// </summary>
        /// <value>A singleton instance.</value>
        public static UserPreferenceTablePrivileges Instance => instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserPreferenceTablePrivileges" /> class.
        /// </summary>
        public UserPreferenceTablePrivileges()
            : base("User_Preference", Privileges.CSP_Setup_UserPref, Privileges.CSP_Setup_UserPref, GetColumnPrivileges())
        {
        }

        /// <summary>
        /// Builds a new dictionary on every call, so each constructed instance gets its own map
        /// rather than a shared one. The work is in two steps: the twelve locals below each hold
        /// the privilege pair for one area, and the initializer then maps every column name to one
        /// of those locals. To change the rules for a whole area, edit its local here. To move a
        /// single column to another area, change the value in that column's entry.
        /// </summary>
        private static Dictionary<string, ColumnPrivileges> GetColumnPrivileges()
        {
            // Shared by the four key and update-tracking columns (UserPreferenceKey,
            // UpdateStaffKey, UpdateDateUtc and StaffKey). It is the only group built from two
            // different privileges, CSP and CSP_Setup_UserPref. Every other local below passes the
            // same privilege as both arguments.
            ColumnPrivileges userRequiredActionsPrivileges = new ColumnPrivileges(Privileges.CSP, Privileges.CSP_Setup_UserPref);
            // Each dashboard layout column gets its own object tied to the matching view
            // privilege. StaffDashboardLayout is the only column mapped to this one.
            ColumnPrivileges dashboardStaffPrivileges = new ColumnPrivileges(Privileges.CSP_View_StaffDash, Privileges.CSP_View_StaffDash);
            // Used only by HomeDashboardLayout, with CSP_View_HomeDash in both positions.
            ColumnPrivileges dashboardHomePrivileges = new ColumnPrivileges(Privileges.CSP_View_HomeDash, Privileges.CSP_View_HomeDash);
            // Used only by FirmDashboardLayout, with CSP_View_FirmDash in both positions.
            ColumnPrivileges dashboardFirmPrivileges = new ColumnPrivileges(Privileges.CSP_View_FirmDash, Privileges.CSP_View_FirmDash);
            // Used only by ClientDashboardLayout, with CSP_View_ClientDash in both positions.
            ColumnPrivileges dashboardClientPrivileges = new ColumnPrivileges(Privileges.CSP_View_ClientDash, Privileges.CSP_View_ClientDash);
            // Covers the six general system preference columns: row colour, Enter-as-Tab, the two
            // desktop notification flags, StartupWindow and AutomaticallySignOutUponExit.
            ColumnPrivileges preferencesSystemPrivileges = new ColumnPrivileges(Privileges.CSP_Data_UserPref_System, Privileges.CSP_Data_UserPref_System);
            // Covers every Urgent* column, which are the tab switch, the filter key and the
            // due-within, high-priority, past-due, target-start and overscheduled flags and day
            // counts.
            ColumnPrivileges preferencesSchedulingPrivileges = new ColumnPrivileges(Privileges.CSP_Data_UserPref_Scheduling, Privileges.CSP_Data_UserPref_Scheduling);
            // The largest group: nearly every Entry* column, including the four solution-button
            // entries at the end of the initializer that are keyed through ColumnName.
            // EntryRemoteTimeEntryEnabled and EntryRemoteTimeEntryFilterKey are the exception and
            // use the remote-entry object instead.
            ColumnPrivileges preferencesEnterTePrivileges = new ColumnPrivileges(Privileges.CSP_Data_UserPref_EnterTE, Privileges.CSP_Data_UserPref_EnterTE);
            // Covers every Billing* column, including the rounding, WIP date, credit handling and
            // description-hiding settings.
            ColumnPrivileges preferencesBillingPrivileges = new ColumnPrivileges(Privileges.CSP_Data_UserPref_Billing, Privileges.CSP_Data_UserPref_Billing);
            // Covers every ReceiptEntry* column. That includes the six custom-field and link
            // entries near the end of the initializer, which are keyed through ColumnName rather
            // than by the member directly.
            ColumnPrivileges preferencesReceiptsPrivileges = new ColumnPrivileges(Privileges.CSP_Data_UserPref_Receipt, Privileges.CSP_Data_UserPref_Receipt);
            // Covers the six Statement* columns. Their privilege is CSP_File_PrintInv rather than
            // one of the CSP_Data_UserPref_* privileges used by the other preference areas, so
            // changing those privileges leaves these columns unaffected.
            ColumnPrivileges preferencesStatementsPrivileges = new ColumnPrivileges(Privileges.CSP_File_PrintInv, Privileges.CSP_File_PrintInv);
            // Used only by EntryRemoteTimeEntryEnabled and EntryRemoteTimeEntryFilterKey. Despite
            // their Entry prefix, these two columns are not in the time-entry group and follow
            // CSP_Data_SysConfig_RemEntry instead.
            ColumnPrivileges preferencesShareFilterPrivileges = new ColumnPrivileges(Privileges.CSP_Data_SysConfig_RemEntry, Privileges.CSP_Data_SysConfig_RemEntry);

            // The collection initializer calls Add once per entry, so a column listed twice throws
            // ArgumentException. Because this method runs inside the constructor that the static
            // field initializer invokes, such an error would surface as a
            // TypeInitializationException the first time the class is used. The dictionary is
            // created without a comparer, so key lookups are ordinal and case-sensitive. Most
            // entries use the UserPreferenceEntity member directly, which means that member must
            // be a string or convert implicitly to one. The last ten entries read ColumnName
            // instead, so a new column should follow whichever form its member has.
            return new Dictionary<string, ColumnPrivileges>
            {
                { UserPreferenceEntity.UserPreferenceKey, userRequiredActionsPrivileges },
                { UserPreferenceEntity.UpdateStaffKey, userRequiredActionsPrivileges },
                { UserPreferenceEntity.UpdateDateUtc, userRequiredActionsPrivileges },
                { UserPreferenceEntity.StaffKey, userRequiredActionsPrivileges },
                { UserPreferenceEntity.StaffDashboardLayout, dashboardStaffPrivileges },
                { UserPreferenceEntity.HomeDashboardLayout, dashboardHomePrivileges },
                { UserPreferenceEntity.FirmDashboardLayout, dashboardFirmPrivileges },
                { UserPreferenceEntity.ClientDashboardLayout, dashboardClientPrivileges },
                { UserPreferenceEntity.AlternateRowColor, preferencesSystemPrivileges },
                { UserPreferenceEntity.EnterAsTab, preferencesSystemPrivileges },
                { UserPreferenceEntity.EnableDesktopAlertsForNotifications, preferencesSystemPrivileges },
                { UserPreferenceEntity.ShowDesktopNotificationsUntilClosed, preferencesSystemPrivileges },
                { UserPreferenceEntity.StartupWindow, preferencesSystemPrivileges },
                { UserPreferenceEntity.AutomaticallySignOutUponExit, preferencesSystemPrivileges },
                { UserPreferenceEntity.UrgentTabEnabled, preferencesSchedulingPrivileges },
                { UserPreferenceEntity.UrgentFilterKey, preferencesSchedulingPrivileges },
                { UserPreferenceEntity.UrgentDueWithinUnassigned, preferencesSchedulingPrivileges },
                { UserPreferenceEntity.UrgentDueWithinUnassignedDays, preferencesSchedulingPrivileges },
                { UserPreferenceEntity.UrgentDueWithinUnscheduled, preferencesSchedulingPrivileges },
                { UserPreferenceEntity.UrgentDueWithinUnscheduledDays, preferencesSchedulingPrivileges },
                { UserPreferenceEntity.UrgentHighPriorityUnscheduled, preferencesSchedulingPrivileges },
                { UserPreferenceEntity.UrgentHighPriorityUnassigned, preferencesSchedulingPrivileges },
                { UserPreferenceEntity.UrgentPastDue, preferencesSchedulingPrivileges },
                { UserPreferenceEntity.UrgentTargetStartPastUnassigned, preferencesSchedulingPrivileges },
                { UserPreferenceEntity.UrgentTargetStartPastUnscheduled, preferencesSchedulingPrivileges },
                { UserPreferenceEntity.UrgentOverscheduled, preferencesSchedulingPrivileges },
                { UserPreferenceEntity.EntryUserPreferenceDefaultSheetDateKey, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryClientKey, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryClientSkip, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryClientHide, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryEngagementTemplateKey, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryEngagementTemplateSkip, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryEngagementTemplateHide, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryTimeActivityKey, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryTimeActivitySkip, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryTimeActivityHide, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryExpenseActivityKey, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryExpenseActivitySkip, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryExpenseActivityHide, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryUserPreferenceDefaultEntryDateKey, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryDateSkip, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryDateHide, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryTimeBillingRateTypeKey, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryTimeRateSkip, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryTimeRateHide, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryComment, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryCommentSkip, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryCommentHide, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryBillerNote, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryBillerNoteSkip, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryBillerNoteHide, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryRoundingMethodKey, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryRoundingIncrement, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryTimeStyleKey, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryImpliedDecimal, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryDisplayBilled, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryDisplayHashTotals, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryTimerSkip, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryTimerHide, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryNewRowAtTop, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryExpenseBillingRateTypeKey, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryExpenseRateSkip, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryExpenseRateHide, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryAllowSimultaneousTimers, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryStartupTab, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntrySheetDateSkip, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryProjectTemplateSkip, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryProjectTemplateHide, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryTaskSkip, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryTaskHide, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryTaskSelectionButtonSkip, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryTaskSelectionButtonHide, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryStartProjectTimers, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryDisplayTaskSelection, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryStartPhoneTimers, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryGalsaVelscriptionHide, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryEngagementDescriptionHide, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryActivityDescriptionHide, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryProjectDescriptionHide, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryStaffDescriptionHide, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryAccumulateTimeBeforeRounding, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryDisplayCustomFields, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryCustomFieldsSkip, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryCustomFieldsHide, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryDisplayEducationCourseSelection, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryEducationCourseSelectionSkip, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryEducationCourseSelectionHide, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryAutoFillFromLast, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryAutoCheckSpelling, preferencesEnterTePrivileges },
                { UserPreferenceEntity.BillingBillingMethodKey, preferencesBillingPrivileges },
                { UserPreferenceEntity.BillingShowWipDuringSelection, preferencesBillingPrivileges },
                { UserPreferenceEntity.BillingAutoApplyOpenCredits, preferencesBillingPrivileges },
                { UserPreferenceEntity.BillingPromptToApplyOpenCredits, preferencesBillingPrivileges },
                { UserPreferenceEntity.BillingImpliedDecimal, preferencesBillingPrivileges },
                { UserPreferenceEntity.BillingStartupTab, preferencesBillingPrivileges },
                { UserPreferenceEntity.BillingUserPreferenceDefaultInvoiceDateKey, preferencesBillingPrivileges },
                { UserPreferenceEntity.BillingStandardRoundingMethodKey, preferencesBillingPrivileges },
                { UserPreferenceEntity.BillingStandardRoundingIncrement, preferencesBillingPrivileges },
                { UserPreferenceEntity.BillingMarkZeroInvoiceAsPrinted, preferencesBillingPrivileges },
                { UserPreferenceEntity.BillingAutoSelectChildClients, preferencesBillingPrivileges },
                { UserPreferenceEntity.BillingStaffDescriptionHide, preferencesBillingPrivileges },
                { UserPreferenceEntity.BillingGalsaVelscriptionHide, preferencesBillingPrivileges },
                { UserPreferenceEntity.BillingEngagementDescriptionHide, preferencesBillingPrivileges },
                { UserPreferenceEntity.BillingProjectDescriptionHide, preferencesBillingPrivileges },
                { UserPreferenceEntity.BillingActivityDescriptionHide, preferencesBillingPrivileges },
                { UserPreferenceEntity.BillingCommentHide, preferencesBillingPrivileges },
                { UserPreferenceEntity.BillingBillerNoteHide, preferencesBillingPrivileges },
                { UserPreferenceEntity.BillingUserPreferenceDefaultWipDateKey, preferencesBillingPrivileges },
                { UserPreferenceEntity.BillingCustomWipDate, preferencesBillingPrivileges },
                { UserPreferenceEntity.BillingAutoCheckSpelling, preferencesBillingPrivileges },
                { UserPreferenceEntity.ReceiptEntryUserPreferenceDefaultSheetDateKey, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntrySheetDateSkip, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryBankAccountKey, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryBankSkip, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryBankHide, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryUserPreferenceDefaultEntryDateKey, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryEntryDateSkip, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryEntryDateHide, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryLedgerEntryTypeKey, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryLedgerEntryTypeSkip, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryReferenceSkip, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryReferenceHide, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryComment, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryCommentSkip, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryCommentHide, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryAutoApplyToOldest, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryDisplayAppliedAmountsScreen, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryImpliedDecimal, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryDisplayHashTotals, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryStartupTab, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryGalsaVelscriptionHide, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryTypeDescriptionHide, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryBankDescriptionHide, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryAdjustmentBankAccountKey, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryAdjustmentBankSkip, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryAdjustmentBankHide, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryAdjustmentBankDescriptionHide, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryInvoiceSearchSkip, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryInvoiceSearchHide, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryAutoCheckSpelling, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.StatementExcludeCurrentInvoiceActivityClients, preferencesStatementsPrivileges },
                { UserPreferenceEntity.StatementIncludeCredits, preferencesStatementsPrivileges },
                { UserPreferenceEntity.StatementIncludeDebits, preferencesStatementsPrivileges },
                { UserPreferenceEntity.StatementIncludeDebitsOverAge, preferencesStatementsPrivileges },
                { UserPreferenceEntity.StatementIncludeDebitsOverBalance, preferencesStatementsPrivileges },
                { UserPreferenceEntity.StatementIncludeZeroBalanceWithCurrentActivity, preferencesStatementsPrivileges },
                { UserPreferenceEntity.EntryRemoteTimeEntryEnabled, preferencesShareFilterPrivileges },
                { UserPreferenceEntity.EntryRemoteTimeEntryFilterKey, preferencesShareFilterPrivileges },
                { UserPreferenceEntity.ReceiptEntryCustomFieldsSkip.ColumnName, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryCustomFieldsHide.ColumnName, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryDisplayCustomFields.ColumnName, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryLinksSkip.ColumnName, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryLinksHide.ColumnName, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.ReceiptEntryDisplayLinks.ColumnName, preferencesReceiptsPrivileges },
                { UserPreferenceEntity.EntryProjectSolutionButtonHide.ColumnName, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryProjectSolutionButtonSkip.ColumnName, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryTaskSolutionButtonHide.ColumnName, preferencesEnterTePrivileges },
                { UserPreferenceEntity.EntryTaskSolutionButtonSkip.ColumnName, preferencesEnterTePrivileges },
            };
        }

        /// <summary>
        /// Created by the type initializer, which runs the constructor and therefore
        /// GetColumnPrivileges once for this shared object. Instance reads the field only when it
        /// is called, which is after static initialization has finished, so it never sees null even
        /// though the field is declared below the property.
        /// </summary>
        private static readonly UserPreferenceTablePrivileges instance = new UserPreferenceTablePrivileges();
    }
}
