/*
 * Holds the signed-in staff member's preferences as a single DataRow and exposes each column as a
 * typed property, almost all of them read-only. Refresh loads that row through the current data
 * service. It tries the staff member's own row first, then the row whose staff key is null, and
 * otherwise falls back to Reset, which points the class at a blank detached row built from an
 * empty schema. Refresh and Reset both raise UserPreferencesChanged, and so does an actual change
 * made through UseAlternateRowColor. All preference getters read the shared _currentRow, so they
 * reflect whatever Refresh or Reset last assigned. Separate helpers keep an ordered list of
 * registered startup windows, look up per-custom-field preference rows in the same DataSet, and
 * work out a billing WIP date from the stored default.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.CustomFieldview;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Settings
{

    /// <summary>
    /// Serves both IEnterAsTabProvider and IUserPreferencesService from the same row, so a Refresh
    /// changes what both interfaces report at once.
    /// </summary>
    public class UserPreferences : IEnterAsTabProvider, IUserPreferencesService
    {
        #region Private Variables

        /// <summary>
        /// Registered startup windows, keyed by "site - order" strings. Each entry pairs a command
        /// name with its menu text, and the SortedList keeps values in key order, which is the
        /// order GetStartupWindows returns.
        /// </summary>
        private readonly SortedList<string, KeyValuePair<string, string>> _startupWindows =
            new SortedList<string, KeyValuePair<string, string>>();
        
        /// <summary>
        /// Custom field privilege flags taken from the authorization token on each Refresh and
        /// handed to each UserPreferenceCustomField that GetCustomFieldDataRow builds; until the
        /// first Refresh both stay false.
        /// </summary>
        private bool HasCustomFieldViewRights;
        private bool HasCustomFieldEditRights;

        /// <summary>
        /// The row every preference getter reads. The constructor's Reset sets it before any getter
        /// can run, and Refresh or Reset replace it with a row in a fresh DataSet, so callers
        /// should re-read values after those calls. Getters that cast with (bool), (int), (decimal)
        /// or (string) throw InvalidCastException if the column holds DBNull, while the
        /// Field&lt;T&gt; getters with nullable or string types return null instead.
        /// </summary>
        private DataRow _currentRow;

        #endregion

        #region Constructors

        /// <summary>
        /// Reset runs here so _currentRow is set from the start; no handler can be attached yet, so
        /// the event Reset raises reaches nobody.
        /// </summary>
        public UserPreferences()
        {
            Reset();
        }
        
        #endregion

        #region Properties

        /// <summary>
        /// Returns the shared instance created by the static initializer of _instance. The
        /// constructor is public, so other instances can exist, each with its own row, startup
        /// window list and event subscribers.
        /// </summary>
        public static UserPreferences Instance {
            get { return _instance; }
        }

        /// <summary>
        /// Static field initializers run in textual order, so this collection exists before
        /// _instance is constructed even though _instance is declared at the end of the class.
        /// </summary>
        [NotNull]
        public static readonly AvailableStartupWindowCollection AvailableStartupWindows = new AvailableStartupWindowCollection();

        #endregion

        #region IUserPreferencesService Members

        /// <summary>
        /// Raised by Refresh after it switches rows, by Reset, and by the UseAlternateRowColor
        /// setter when the value actually changes. Handlers receive EventArgs.Empty, so they must
        /// re-read whichever properties they depend on.
        /// </summary>
        public event UserPreferencesChangedEventHandler UserPreferencesChanged;

        /// <summary>
        /// The only preference with a setter. It writes into the in-memory row alone; nothing in
        /// this class passes the change on to the data service.
        /// </summary>
        public bool UseAlternateRowColor
        {
            get { return (bool) _currentRow[UserPreferenceEntity.AlternateRowColor]; }

            set
            {
                // bool.Equals(object) is false when the column holds DBNull or a non-bool, so such
                // a column is overwritten and the event fires; assigning the value already stored
                // does neither.
                if (!value.Equals(_currentRow[UserPreferenceEntity.AlternateRowColor]))
                {
                    _currentRow[UserPreferenceEntity.AlternateRowColor] = value;

                    if (UserPreferencesChanged != null)
                    {
                        UserPreferencesChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        #endregion

        #region IEnterAsTabProvider Members

        public bool EnterAsTab
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EnterAsTab]; }
        }

        #endregion

        #region User Preferences general

        public string StartupWindow
        {
            // Field<string> turns DBNull into null, so an unset startup window reads as null
            // instead of throwing.
            get { return _currentRow.Field<string>(UserPreferenceEntity.StartupWindow); }
        }

        #endregion

        #region Time Entry Preferences

        /// <summary>
        /// Field&lt;int?&gt; yields null for DBNull and the cast to the nullable enum keeps that
        /// null; a stored number with no matching enum member is returned as that number, since
        /// enum casts do not validate.
        /// </summary>
        public UserPreferenceDefaultSheetDate? EntrySheetDate {
            get { return (UserPreferenceDefaultSheetDate?)_currentRow.Field<int?>(UserPreferenceEntity.EntryUserPreferenceDefaultSheetDateKey); }
        }

        public bool EntrySheetDateSkip {
            get { return (bool)_currentRow[UserPreferenceEntity.EntrySheetDateSkip]; }
        }

        /// <summary>
        /// Returns the raw column value, which is DBNull.Value rather than null when nothing is
        /// stored; the other object-typed key properties below behave the same way, so callers must
        /// test for DBNull.
        /// </summary>
        public object EntryClient
        {
            get { return _currentRow[UserPreferenceEntity.EntryClientKey]; }
        }

        public string EntryStartupTab
        {
            // Unlike StartupWindow this casts directly, so an unset column throws instead of
            // giving null.
            get { return (string)_currentRow[UserPreferenceEntity.EntryStartupTab]; }
        }

        public bool EntryClientSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryClientSkip]; }
        }

        public bool EntryClientHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryClientHide]; }
        }

        public object EntryEngagement
        {
            get { return _currentRow[UserPreferenceEntity.EntryEngagementTemplateKey]; }
        }

        public bool EntryEngagementSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryEngagementTemplateSkip]; }
        }

        public bool EntryEngagementHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryEngagementTemplateHide]; }
        }

        public object EntryTimeActivity
        {
            get { return _currentRow[UserPreferenceEntity.EntryTimeActivityKey]; }
        }

        public bool EntryTimeActivitySkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryTimeActivitySkip]; }
        }

        public bool EntryTimeActivityHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryTimeActivityHide]; }
        }

        public UserPreferenceDefaultEntryDate? EntryDate
        {
            get
            {
                UserPreferenceDefaultEntryDate? value = null;

                // IsNull is checked first because unboxing DBNull to the enum would throw; an
                // unset column returns null. ReceiptEntryUserPreferenceDefaultEntryDate follows
                // the same pattern.
                if (!_currentRow.IsNull(UserPreferenceEntity.EntryUserPreferenceDefaultEntryDateKey))
                {
                    value =
                        (UserPreferenceDefaultEntryDate)
                        _currentRow[UserPreferenceEntity.EntryUserPreferenceDefaultEntryDateKey];
                }

                return value;
            }
        }

        public bool EntryDateSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryDateSkip]; }
        }

        public bool EntryDateHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryDateHide]; }
        }

        public bool EntryTimeRateSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryTimeRateSkip]; }
        }

        /// <summary>
        /// Reads the EntryTimeRateHide column even though the property name leaves out Time.
        /// </summary>
        public bool EntryRateHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryTimeRateHide]; }
        }

        public bool EntryTimerSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryTimerSkip]; }
        }

        public bool EntryTimerHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryTimerHide]; }
        }

        /// <summary>
        /// The project Skip and Hide properties read the EntryProjectTemplate columns.
        /// </summary>
        public bool EntryProjectSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryProjectTemplateSkip]; }
        }

        public bool EntryProjectHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryProjectTemplateHide]; }
        }

        public bool EntryTaskSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryTaskSkip]; }
        }

        public bool EntryTaskHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryTaskHide]; }
        }

        public bool EntryTaskSelectionButtonSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryTaskSelectionButtonSkip]; }
        }

        public bool EntryTaskSelectionButtonHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryTaskSelectionButtonHide]; }
        }

        public bool EntryCustomFieldsSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryCustomFieldsSkip]; }
        }

        public bool EntryCustomFieldsHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryCustomFieldsHide]; }
        }

        public bool ReceiptEntryCustomFieldsSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryCustomFieldsSkip]; }
        }

        public bool ReceiptEntryCustomFieldsHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryCustomFieldsHide]; }
        }

        public bool ReceiptEntryLinksSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryLinksSkip]; }
        }

        public bool ReceiptEntryLinksHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryLinksHide]; }
        }

        public bool EntryProjectSolutionButtonSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryProjectSolutionButtonSkip]; }
        }

        public bool EntryProjectSolutionButtonHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryProjectSolutionButtonHide]; }
        }

        public bool EntryTaskSolutionButtonSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryTaskSolutionButtonSkip]; }
        }

        public bool EntryTaskSolutionButtonHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryTaskSolutionButtonHide]; }
        }

        public bool EntryEducationCourseSelectionSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryEducationCourseSelectionSkip]; }
        }

        public bool EntryEducationCourseSelectionHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryEducationCourseSelectionHide]; }
        }

        public bool EntryGalsaVelscriptionHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryGalsaVelscriptionHide]; }
        }

        public bool EntryEngagementDescriptionHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryEngagementDescriptionHide]; }
        }

        public bool EntryActivityDescriptionHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryActivityDescriptionHide]; }
        }

        public bool EntryProjectDescriptionHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryProjectDescriptionHide]; }
        }

        public bool EntryStaffDescriptionHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryStaffDescriptionHide]; }
        }

        /// <summary>
        /// Reads the EntryStartProjectTimers column, whose word order differs from the property
        /// name.
        /// </summary>
        public bool EntryStartTimerForProjects
        {
            get
            {
                return (bool) _currentRow[UserPreferenceEntity.EntryStartProjectTimers];
            }
        }


        public bool EntryStartPhoneTimers
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryStartPhoneTimers]; }
        }

        public bool EntryDisplayTaskSelection
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryDisplayTaskSelection]; }
        }

        public bool EntryDisplayCustomFields
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryDisplayCustomFields]; }
        }

        public bool ReceiptEntryDisplayCustomFields
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryDisplayCustomFields]; }
        }

        public bool ReceiptEntryDisplayLinks
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryDisplayLinks]; }
        }

        public bool EntryDisplayEducationCourseSelection
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryDisplayEducationCourseSelection]; }
        }

        public bool EntryAutoFillFromLast
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryAutoFillFromLast]; }
        }

        public string EntryComment
        {
            get
            {
                // Returns null for DBNull, as EntryBillerNote does; ReceiptEntryComment casts
                // directly and throws instead.
                return _currentRow.Field<string>(UserPreferenceEntity.EntryComment);
            }
        }

        public bool EntryCommentSkip 
        { 
            get { return (bool) _currentRow[UserPreferenceEntity.EntryCommentSkip]; }
        }

        public bool EntryAllowSimultaneousTimers {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryAllowSimultaneousTimers]; }
        }

        public bool EntryCommentHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryCommentHide]; }
        }

        public string EntryBillerNote
        {
            get
            {
                return _currentRow.Field<string>(UserPreferenceEntity.EntryBillerNote);
            }
        }

        public bool EntryBillerNoteSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryBillerNoteSkip]; }
        }

        public bool EntryBillerNoteHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryBillerNoteHide]; }
        }

        public bool EntryRemoteTimeEntryEnabled
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryRemoteTimeEntryEnabled]; }
        }

        /// <summary>
        /// Raw column value, so DBNull.Value comes back when no filter key is stored.
        /// </summary>
        public object EntryRemoteTimeEntryFilterKey
        {
            get { return _currentRow[UserPreferenceEntity.EntryRemoteTimeEntryFilterKey]; }
        }

        public RoundingMethod TimerRounding
        {
            // An unboxing cast, so it only succeeds when the column holds the enum's underlying
            // integer type; a column of another numeric type would throw.
            get { return (RoundingMethod) _currentRow[UserPreferenceEntity.EntryRoundingMethodKey]; }
        }

        public decimal RoundingIncrement
        {
            // (decimal) on object is also an unboxing cast: a column typed as double or int throws
            // here rather than converting.
            get { return (decimal) _currentRow[UserPreferenceEntity.EntryRoundingIncrement]; }
        }

        public bool EntryAccumulateTimeBeforeRounding
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryAccumulateTimeBeforeRounding]; }
        }

        public TimeStyle TimeEntryMethod
        {
            get { return (TimeStyle) _currentRow[UserPreferenceEntity.EntryTimeStyleKey]; }
        }

        public bool ImpliedDecimal
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryImpliedDecimal]; }
        }

        public bool DisplayBilledEntries
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryDisplayBilled]; }
        }

        public bool DisplayHashTotals
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryDisplayHashTotals]; }
        }

        public bool EntryNewRowAtTop
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryNewRowAtTop]; }
        }

        #endregion

        #region Alerts

        public bool EnableDesktopAlertsForNotifications
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EnableDesktopAlertsForNotifications]; }
        }

        public bool ShowDesktopNotificationsUntilClosed
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ShowDesktopNotificationsUntilClosed]; }
        }

        #endregion

        #region Mail And Security Preferences

        public bool AutomaticallySignOutUponExit
        {
            get { return (bool) _currentRow[UserPreferenceEntity.AutomaticallySignOutUponExit]; }
        }

        public bool EntryAutoCheckSpelling
        {
            get { return (bool) _currentRow[UserPreferenceEntity.EntryAutoCheckSpelling]; }
        }

        public bool BillingAutoCheckSpelling
        {
            get { return (bool) _currentRow[UserPreferenceEntity.BillingAutoCheckSpelling]; }
        }

        public bool ReceiptEntryAutoCheckSpelling
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryAutoCheckSpelling]; }
        }

        #endregion

        #region Dashboard Preferences

        public string StaffDashboardLayout
        {
            // The dashboard layout strings are cast directly, so an unset layout column throws
            // rather than giving null.
            get { return (string) _currentRow[UserPreferenceEntity.StaffDashboardLayout]; }
        }

        public string ClientDashboardLayout
        {
            get { return (string)_currentRow[UserPreferenceEntity.ClientDashboardLayout]; }
        }

        public string FirmDashboardLayout
        {
            get { return (string)_currentRow[UserPreferenceEntity.FirmDashboardLayout]; }
        }

        #endregion

        #region Biller Preferences

        public BillingMethod BillingBillingMethod
        {
            get
            {
                // A stored Workflow method is reported as TransactionBased while the current
                // license has project management disabled. The row itself keeps Workflow, so it is
                // reported again once IsProjectManagementEnabled is true; every other method
                // passes through unchanged.
                BillingMethod billingMethod = (BillingMethod) _currentRow[UserPreferenceEntity.BillingBillingMethodKey];

                // The license is checked on each read, so the result follows the current data
                // service's license without a Refresh.
                if (billingMethod == BillingMethod.Workflow &&
                    !ServiceManager.CurrentDataService.License.IsProjectManagementEnabled)
                {
                    return BillingMethod.TransactionBased;
                }

                return billingMethod;
            }
        }

        public bool BillingShowWIP
        {
            get { return (bool) _currentRow[UserPreferenceEntity.BillingShowWipDuringSelection]; }
        }

        public bool BillingImpliedDecimal
        {
            get { return (bool) _currentRow[UserPreferenceEntity.BillingImpliedDecimal]; }
        }

        public string BillingStartupTab
        {
            get
            {
                string tabName = _currentRow.Field<string>(UserPreferenceEntity.BillingStartupTab);
                // Null or empty falls back to "Summary", so an unset column still yields a tab
                // name.
                return !string.IsNullOrEmpty(tabName) ? tabName : "Summary";
            }
        }

        public UserPreferenceDefaultInvoiceDate BillingDefaultInvoiceDate
        {
            get
            {
                // An unset column reads as Custom instead of throwing.
                return !_currentRow.IsNull(UserPreferenceEntity.BillingUserPreferenceDefaultInvoiceDateKey)
                    ? (UserPreferenceDefaultInvoiceDate) _currentRow[UserPreferenceEntity.BillingUserPreferenceDefaultInvoiceDateKey]
                    : UserPreferenceDefaultInvoiceDate.Custom;
            }
        }

        public UserPreferenceDefaultWipDate BillingDefaultWipDate
        {
            get
            {
                // An unset column reads as InvoiceDate, which makes GetBillingWipDate use the
                // invoice date itself.
                return (UserPreferenceDefaultWipDate?)_currentRow.Field<int?>(UserPreferenceEntity.BillingUserPreferenceDefaultWipDateKey) ?? UserPreferenceDefaultWipDate.InvoiceDate;
            }
        }

        public DateTime? BillingCustomWipDate
        {
            get
            {
                // Null when no custom date is stored; only the CustomDate case of
                // GetBillingWipDate uses it.
                return _currentRow.Field<DateTime?>(UserPreferenceEntity.BillingCustomWipDate);
            }
        }

        public RoundingMethod BillingStandardRoundingMethod
        {
            get { return (RoundingMethod) _currentRow[UserPreferenceEntity.BillingStandardRoundingMethodKey]; }
        }

        public decimal BillingRoundingIncrement
        {
            get { return (decimal) _currentRow[UserPreferenceEntity.BillingStandardRoundingIncrement]; }
        }

        public bool BillingPromptToApplyOpenCredits
        {
            get { return (bool) _currentRow[UserPreferenceEntity.BillingPromptToApplyOpenCredits]; }
        }
    
        public bool BillingAutoApplyOpenCredits
        {
            get { return (bool) _currentRow[UserPreferenceEntity.BillingAutoApplyOpenCredits]; }
        }

        public bool BillingAutoSelectChildClients
        {
            get { return (bool) _currentRow[UserPreferenceEntity.BillingAutoSelectChildClients]; }
        }

        public bool BillingMarkZeroInvoiceAsPrinted
        {
            get { return (bool) _currentRow[UserPreferenceEntity.BillingMarkZeroInvoiceAsPrinted]; }
        }
        #endregion

        #region Receipt Entry Preferences

        public UserPreferenceDefaultSheetDate? ReceiptEntryUserPreferenceDefaultSheetDate
        {
            get
            {
                // Same null handling as EntrySheetDate: DBNull becomes a null enum value.
                return
                    (UserPreferenceDefaultSheetDate?)_currentRow.Field<int?>(
                        UserPreferenceEntity.ReceiptEntryUserPreferenceDefaultSheetDateKey);
            }
        }

        public bool ReceiptEntrySheetDateSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntrySheetDateSkip]; }
        }

        public object ReceiptEntryBankAccountKey
        {
            // Raw value; DBNull.Value when no bank account is stored.
            get { return _currentRow[UserPreferenceEntity.ReceiptEntryBankAccountKey]; }
        }

        public bool ReceiptEntryBankSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryBankSkip]; }
        }

        public bool ReceiptEntryBankHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryBankHide]; }
        }

        public UserPreferenceDefaultEntryDate? ReceiptEntryUserPreferenceDefaultEntryDate
        {
            get
            {
                UserPreferenceDefaultEntryDate? value = null;

                if (!_currentRow.IsNull(UserPreferenceEntity.ReceiptEntryUserPreferenceDefaultEntryDateKey))
                {
                    value =
                        (UserPreferenceDefaultEntryDate)
                        _currentRow[UserPreferenceEntity.ReceiptEntryUserPreferenceDefaultEntryDateKey];
                }

                return value;
            }
        }

        public bool ReceiptEntryEntryDateSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryEntryDateSkip]; }
        }

        public bool ReceiptEntryEntryDateHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryEntryDateHide]; }
        }

        public object ReceiptEntryLedgerEntryTypeKey
        {
            get { return _currentRow[UserPreferenceEntity.ReceiptEntryLedgerEntryTypeKey]; }
        }

        public bool ReceiptEntryLedgerEntryTypeSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryLedgerEntryTypeSkip]; }
        }

        public bool ReceiptEntryReferenceSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryReferenceSkip]; }
        }

        public bool ReceiptEntryReferenceHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryReferenceHide]; }
        }

        public string ReceiptEntryComment
        {
            // Cast directly, so DBNull throws, unlike the Field<string> reads of EntryComment.
            get { return (string) _currentRow[UserPreferenceEntity.ReceiptEntryComment]; }
        }

        public bool ReceiptEntryCommentSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryCommentSkip]; }
        }

        public bool ReceiptEntryCommentHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryCommentHide]; }
        }

        public bool ReceiptEntryAutoApplyToOldest
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryAutoApplyToOldest]; }
        }

        public bool ReceiptEntryDisplayAppliedAmountsScreen
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryDisplayAppliedAmountsScreen]; }
        }

        public bool ReceiptEntryImpliedDecimal
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryImpliedDecimal]; }
        }

        public bool ReceiptEntryDisplayHashTotals
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryDisplayHashTotals]; }
        }

        public string ReceiptEntryStartupTab
        {
            // No fallback name is supplied here, unlike BillingStartupTab; an unset column throws.
            get { return (string) _currentRow[UserPreferenceEntity.ReceiptEntryStartupTab]; }
        }

        public bool ReceiptEntryGalsaVelscriptionHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryGalsaVelscriptionHide]; }
        }

        public bool ReceiptEntryBankDescriptionHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryBankDescriptionHide]; }
        }

        public bool ReceiptEntryTypeDescriptionHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryTypeDescriptionHide]; }
        }

        public bool ReceiptEntryInvoiceSearchSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryInvoiceSearchSkip]; }
        }

        public bool ReceiptEntryInvoiceSearchHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryInvoiceSearchHide]; }
        }

        #endregion

        #region Statement Preferences

        public bool StatementsIncludeDebitBalances
        {
            get { return (bool) _currentRow[UserPreferenceEntity.StatementIncludeDebits]; }
        }

        public decimal StatementsIncludeDebitsOverBalance
        {
            get { return (decimal) _currentRow[UserPreferenceEntity.StatementIncludeDebitsOverBalance]; }
        }

        public int StatementsIncludeDebitsOverAge
        {
            get { return (int) _currentRow[UserPreferenceEntity.StatementIncludeDebitsOverAge]; }
        }

        public bool StatementsIncludeCredits
        {
            get { return (bool) _currentRow[UserPreferenceEntity.StatementIncludeCredits]; }
        }

        public bool StatementsIncludeZeroBalancesWithCurrentActivity
        {
            get { return (bool) _currentRow[UserPreferenceEntity.StatementIncludeZeroBalanceWithCurrentActivity]; }
        }

        /// <summary>
        /// Reads the StatementExcludeCurrentInvoiceActivityClients column.
        /// </summary>
        public bool StatementsExcludeClientsWithInvoices
        {
            get { return (bool) _currentRow[UserPreferenceEntity.StatementExcludeCurrentInvoiceActivityClients]; }
        }

        #endregion

        #region Advanced Receipt Settings

        public object ReceiptEntryAdjustmentBankAccountKey
        {
            // Raw value; DBNull.Value when no adjustment bank account is stored.
            get { return _currentRow[UserPreferenceEntity.ReceiptEntryAdjustmentBankAccountKey]; }
        }

        public bool ReceiptEntryAdjustmentBankSkip
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryAdjustmentBankSkip]; }
        }

        public bool ReceiptEntryAdjustmentBankHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryAdjustmentBankHide]; }
        }

        public bool ReceiptEntryAdjustmentBankDescriptionHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.ReceiptEntryAdjustmentBankDescriptionHide]; }
        }

        #endregion

        #region Advanced Billing Settings

        public bool BillingStaffDescriptionHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.BillingStaffDescriptionHide]; }
        }

        public bool BillingGalsaVelscriptionHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.BillingGalsaVelscriptionHide]; }
        }

        public bool BillingEngagementDescriptionHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.BillingEngagementDescriptionHide]; }
        }

        public bool BillingProjectDescriptionHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.BillingProjectDescriptionHide]; }
        }

        public bool BillingActivityDescriptionHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.BillingActivityDescriptionHide]; }
        }

        public bool BillingCommentHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.BillingCommentHide]; }
        }

        public bool BillingBillerNoteHide
        {
            get { return (bool) _currentRow[UserPreferenceEntity.BillingBillerNoteHide]; }
        }

        #endregion

        #region Urgent Project/Task Preferences

        public int? UrgentFilterKey
        {
            // Field<int?> returns null for DBNull, so an unset filter key reads as null.
            get { return _currentRow.Field<int?>(UserPreferenceEntity.UrgentFilterKey); }
        }

        public bool UrgentDueWithinUnassigned
        {
            get { return (bool)_currentRow[UserPreferenceEntity.UrgentDueWithinUnassigned]; }
        }

        public int UrgentDueWithinUnassignedDays
        {
            get { return (int)_currentRow[UserPreferenceEntity.UrgentDueWithinUnassignedDays]; }
        }

        public bool UrgentDueWithinUnscheduled
        {
            get { return (bool)_currentRow[UserPreferenceEntity.UrgentDueWithinUnscheduled]; }
        }

        public int UrgentDueWithinUnscheduledDays
        {
            get { return (int)_currentRow[UserPreferenceEntity.UrgentDueWithinUnscheduledDays]; }
        }

        public bool UrgentHighPriorityUnassigned
        {
            get { return (bool)_currentRow[UserPreferenceEntity.UrgentHighPriorityUnassigned]; }
        }

        public bool UrgentHighPriorityUnscheduled
        {
            get { return (bool)_currentRow[UserPreferenceEntity.UrgentHighPriorityUnscheduled]; }
        }

        public bool UrgentPastDue
        {
            get { return (bool)_currentRow[UserPreferenceEntity.UrgentPastDue]; }
        }

        public bool UrgentTargetStartPastUnassigned
        {
            get { return (bool)_currentRow[UserPreferenceEntity.UrgentTargetStartPastUnassigned]; }
        }

        public bool UrgentTargetStartPastUnscheduled
        {
            get { return (bool)_currentRow[UserPreferenceEntity.UrgentTargetStartPastUnscheduled]; }
        }

        public bool UrgentOverscheduled
        {
            get { return (bool)_currentRow[UserPreferenceEntity.UrgentOverscheduled]; }
        }

        public bool UrgentTabEnabled
        {
            get { return (bool)_currentRow[UserPreferenceEntity.UrgentTabEnabled]; }
        }

        #endregion

        #region Public Methods
        
        /// <summary>
        /// Finds the row for this preference row and the given custom field key in the
        /// User_Preference_Custom_Field_Column table of _currentRow's own DataSet, and wraps it
        /// together with the current rights flags. Field&lt;int&gt; throws if UserPreferenceKey
        /// holds DBNull.
        /// </summary>
        public UserPreferenceCustomField GetCustomFieldDataRow(int customFieldKey)
        {
            DataRow preference = _currentRow;
            int userPreferenceKey = preference.Field<int>(UserPreferenceEntity.UserPreferenceKey);
            // The table is looked up by name in the DataSet the current row belongs to; Reset and
            // GetPreferenceRow both run FillSchema for the custom field entity on the DataSets
            // they build.
            DataTable preferenceCustomFields = preference.Table.DataSet.Tables["User_Preference_Custom_Field_Column"];

            // The filter requires both key columns to match. For example, preference key 7 with
            // custom field key 12 selects only rows where the preference key column equals 7 and
            // the custom field key column equals 12.
            DataRow[] preferenceCustomFieldRows =
                preferenceCustomFields.Select(
                    string.Format(new DataSetExpressionFormatter(),
                                "{0:@} = {1} AND {2:@} = {3}",
                                UserPreferenceCustomFieldColumnEntity.UserPreferenceKey,
                                userPreferenceKey,
                                UserPreferenceCustomFieldColumnEntity.CustomFieldKey,
                                customFieldKey));
            // With no match a wrapper is still returned, holding a null row, so callers get the
            // rights flags either way; when several rows match, only the first is used.
            if (preferenceCustomFieldRows.Length == 0)
                return new UserPreferenceCustomField(null, HasCustomFieldViewRights, HasCustomFieldEditRights);

            return new UserPreferenceCustomField(preferenceCustomFieldRows[0], HasCustomFieldViewRights, HasCustomFieldEditRights);
        }

        /// <summary>
        /// Repopulates the user preferences with the current staff member's row or the firm row if the staff does not exist. If the firm row does not exist then it resets the preferences.
        /// </summary>
        public void Refresh()
        {
            IDataService dataService = ServiceManager.CurrentDataService;
            AuthorizationToken authorization = dataService.Authorization;

            // Rights are refreshed before the row lookup, so they are updated even when the method
            // ends in Reset.
            HasCustomFieldViewRights = authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_CustFields_View);
            HasCustomFieldEditRights = authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_CustFields_Edit);

            // The staff member's own row is tried first.
            DataRow preferenceRow = GetPreferenceRow(authorization.StaffKey, dataService);

            if (preferenceRow == null)
                preferenceRow = GetPreferenceRow(null, dataService);

            // With neither row found, Reset installs a blank row and raises the event itself, so
            // returning here avoids a second notification.
            if (preferenceRow == null)
            {
                Reset();
                return;
            }

            // The row belongs to a DataSet built for this call alone, so this class no longer
            // references the previous row or its DataSet.
            _currentRow = preferenceRow;
            if (UserPreferencesChanged != null)
            {
                UserPreferencesChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Builds an empty User_Preference DataSet, adds the custom field table schema, and takes a
        /// new detached row from it. The row is never added to its table. NewRow fills columns from
        /// schema defaults and leaves the rest DBNull, so getters that cast directly can throw on
        /// it.
        /// </summary>
        public void Reset()
        {
            DataSet currentSet = UserPreferenceEntity.Instance.GetEmpty();
            UserPreferenceCustomFieldColumnEntity.Instance.FillSchema(currentSet, false);
            _currentRow = currentSet.Tables["User_Preference"].NewRow();
            if (UserPreferencesChanged != null)
            {
                UserPreferencesChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stores the command name and menu text under a key made from the site and the enum's
        /// integer value padded to three digits, so entries sort by site and then by order. For
        /// example, site "Main" with an order value of 5 gives "Main - 005", which comes before
        /// "Main - 012". Values above 999 widen to four digits and then no longer sort numerically
        /// against three-digit ones. SortedList.Add throws ArgumentException if the same site and
        /// order value are registered twice.
        /// </summary>
        public void RegisterStartupWindows(string commandName, string menuText, string uiExtensionSite, Enum order)
        {
            KeyValuePair<string, string> value = new KeyValuePair<string, string>(commandName, menuText);
            // Convert.ToInt32 goes through the enum's IConvertible implementation and throws
            // OverflowException when the underlying value lies outside the int range.
            string key = string.Format(CultureInfo.InvariantCulture, "{0} - {1:000}", uiExtensionSite, Convert.ToInt32(order, CultureInfo.InvariantCulture));
            _startupWindows.Add(key, value);
        }

        public IList<KeyValuePair<string, string>> GetStartupWindows()
        {
            // SortedList.Values is a read-only live view in key order: it reflects later
            // registrations and throws NotSupportedException if a caller tries to modify it.
            return _startupWindows.Values;
        }

        /// <summary>
        /// Resolves the default WIP date for an invoice and caps it at the invoice date: a null
        /// result, or any date after the invoice date, returns the invoice date itself. For
        /// example, with the Today default and an invoice dated three days back, the computed date
        /// lies three days after the invoice, so the invoice date is returned.
        /// </summary>
        public DateTime GetBillingWipDate(DateTime invoiceDate)
        {
            UserPreferenceDefaultWipDate defaultWipDate = BillingDefaultWipDate;

            // BillingCustomWipDate is passed in every case, but only the CustomDate case reads it.
            DateTime? newDate = GetBillingWipDate(defaultWipDate, invoiceDate, BillingCustomWipDate);

            // Catches CustomDate with no stored date, as well as any enum value the switch does
            // not handle, since both come back null.
            if (newDate == null || newDate > invoiceDate)
            {
                return invoiceDate;
            }

            return newDate.Value;
        }

        /// <summary>
        /// Maps a WIP date choice to a date without applying any cap. It reads no instance state,
        /// only DateTime.Today and FirmSettings.Instance, and returns null for an enum value no
        /// case matches. The Today-based cases return midnight, while invoiceDate and customWipDate
        /// come back exactly as passed in.
        /// </summary>
        public static DateTime? GetBillingWipDate(UserPreferenceDefaultWipDate defaultWipDate, DateTime? invoiceDate, DateTime? customWipDate)
        {
            switch (defaultWipDate)
            {
                case UserPreferenceDefaultWipDate.InvoiceDate:
                    return invoiceDate;

                case UserPreferenceDefaultWipDate.Today:
                    return DateTime.Today;

                case UserPreferenceDefaultWipDate.PeriodEndDate:
                    // The period end date is returned as is, while the begin-date case below steps
                    // back one day to the day before the period begins.
                    return FirmSettings.Instance.PeriodEndDate;

                case UserPreferenceDefaultWipDate.PeriodBeginDate:
                    return FirmSettings.Instance.PeriodBeginDate.AddDays(-1);

                case UserPreferenceDefaultWipDate.CurrentMonthEnd:
                    DateTime today = DateTime.Today;
                    // DaysInMonth supplies the last day number, for example 30 in a 30-day month
                    // and 28 or 29 in February.
                    return new DateTime(today.Year, today.Month, DateTime.DaysInMonth(today.Year, today.Month));

                case UserPreferenceDefaultWipDate.CurrentMonthBegin:
                    DateTime now = DateTime.Today;
                    // Day 1 of the current month minus one day is the last day of the previous
                    // month; in January this crosses the year boundary to the end of December.
                    return new DateTime(now.Year, now.Month, 1).AddDays(-1);

                case UserPreferenceDefaultWipDate.CustomDate:
                    // Null when no custom date is stored, which the instance overload turns into
                    // the invoice date.
                    return customWipDate;
            }

            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Loads into a fresh DataSet the preference rows for one staff key, or those whose
        /// StaffKey is null when staffKey has no value, and returns the first row, or null if none
        /// came back. The custom field schema and relations are added before the fill, so the
        /// returned row's DataSet already holds the table that GetCustomFieldDataRow searches.
        /// </summary>
        private static DataRow GetPreferenceRow(int? staffKey, IDataService dataService)
        {
            DataRow staffPreferenceRow = null;
            DataSet dataSet = UserPreferenceEntity.Instance.GetEmpty();
            UserPreferenceCustomFieldColumnEntity.Instance.FillSchema(dataSet, false);

            EntityTools.AddRelations(dataService, dataSet);

            // With no staff key the filter selects rows whose StaffKey is null, which is the
            // fallback lookup Refresh makes.
            dataService.CreateDataAdapter(dataSet, "User_Preference").Fill(dataSet,
                (staffKey.HasValue)
                    ? Fields.StaffKey == staffKey.Value
                    : Expression.IsNull(Fields.StaffKey));

            DataTable preference = dataSet.Tables["User_Preference"];

            // The fill sets no ordering, so if several rows match, whichever was filled first is
            // used.
            if (preference != null && preference.Rows.Count > 0)
            {
                    staffPreferenceRow = preference.Rows[0];
            }

            return staffPreferenceRow;
        }

        #endregion

        #region Singleton

        /// <summary>
        /// Created during type initialization; its constructor runs Reset, so the
        /// UserPreferenceEntity schema calls happen before Instance returns anything.
        /// </summary>
        private static readonly UserPreferences _instance = new UserPreferences();

        #endregion
        
    }
}
